/*
 * Provides a labelled text box that edits one numeric filter value of a fixed type for a
 * DataGridView column. Empty text stands for the default value. Other text is parsed with
 * Convert.ChangeType into the numeric type, and text that cannot be parsed is reverted to the last
 * accepted value. Accepted edits reach the base class through OnFilterFieldChanged. FilterValue
 * and ResetFilterValue set the value from code and rewrite the text, which re-enters the same
 * TextChanged path, and FilterFieldChangedEventArgs pairs a column with a filter value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorreVia.Windows.Forms
{
    internal class NumericFilter : FilterControl
    {
        private System.ComponentModel.IContainer components;
        private TextBox txtFilter;
        private Label lblFilterText;
        /// <summary>
        /// Exact runtime type every value must have; a boxed int is rejected when this is double.
        /// </summary>
        private Type numericType;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtFilter = new System.Windows.Forms.TextBox();
            this.lblFilterText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtFilter
            // 
            this.txtFilter.Location = new System.Drawing.Point(79, 2);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Size = new System.Drawing.Size(118, 20);
            this.txtFilter.TabIndex = 0;
            this.txtFilter.TextChanged += new System.EventHandler(this.txtFilter_TextChanged);
            // 
            // lblFilterText
            // 
            this.lblFilterText.AutoSize = true;
            this.lblFilterText.Location = new System.Drawing.Point(0, 6);
            this.lblFilterText.Name = "lblFilterText";
            this.lblFilterText.Size = new System.Drawing.Size(35, 13);
            this.lblFilterText.TabIndex = 1;
            this.lblFilterText.Text = "label1";
            // 
            // NumericFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblFilterText);
            this.Controls.Add(this.txtFilter);
            this.Name = "NumericFilter";
            this.Load += new System.EventHandler(this.NumericFilter_Load);
            this.Resize += new System.EventHandler(this.NumericFilter_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        internal NumericFilter(DataGridViewColumn Column, object DefaultValue, Type NumericType, string Text)
        {
            if (DefaultValue == null)
            {
                throw new ArgumentNullException("DefaultValue for NumericFilter can't be null.");
            }
            // The check is exact, so a default of 0 (an int) with NumericType double throws here.
            if (DefaultValue.GetType() != NumericType)
            {
                throw new ArgumentException("DefaultValue is not of type " + NumericType.ToString());
            }
            InitializeComponent();
            this.Column = Column;
            this.objDefaultValue = DefaultValue;
            this.objCurrentValue = this.objDefaultValue;
            this.numericType = NumericType;
            this.lblFilterText.Text = Text.Trim();
            // An empty or whitespace title hides the label, which lets the text box take the whole
            // width.
            if (string.IsNullOrEmpty(this.lblFilterText.Text))
            {
                this.lblFilterText.Visible = false;
            }
            this.Resize += new EventHandler(NumericFilter_Resize);
            this.LostFocus += new EventHandler(NumericFilter_LostFocus);
        }

        private void SetLocationsAndSize()
        {
            // With the label visible at width 35 and the control 200 wide, the box starts at 37
            // and is 200 - 37 - 2 = 161 wide; with the label hidden, it starts at 0 and is 198
            // wide.
            int intTextBoxLeft = 0;
            if (this.lblFilterText.Visible)
            {
                intTextBoxLeft = this.lblFilterText.Width + 2;
            }
            this.txtFilter.Location = new Point(intTextBoxLeft, this.txtFilter.Location.Y);
            this.txtFilter.Width = this.Width - intTextBoxLeft - 2;
        }

        private void NumericFilter_Resize(object sender, EventArgs e)
        {
            SetLocationsAndSize();
        }

        private void NumericFilter_LostFocus(object sender, EventArgs e)
        {
            // Shows the stored value in its ToString form, or empty text when it equals the
            // default, replacing whatever was typed.
            if (IsEqualValues(this.objCurrentValue, this.objDefaultValue))
            {
                this.txtFilter.Text = "";
            }
            else
            {
                this.txtFilter.Text = this.objCurrentValue.ToString();
            }
        }

        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            // objNew is replaced in both branches; the stored current value is not changed here,
            // only handed on through OnFilterFieldChanged.
            object objNew = this.objCurrentValue;
            if (string.IsNullOrEmpty(this.txtFilter.Text.Trim()))
            {
                objNew = this.objDefaultValue;
            }
            else
            {
                try
                {
                    // Parsing uses the current culture; for example, "1.5" into an int type throws
                    // and lands in the catch.
                    objNew = Convert.ChangeType(this.txtFilter.Text, this.numericType);
                }
                catch
                {
                    // Setting Text here raises TextChanged again with the restored text, which is
                    // then handled as a normal edit.
                    if (IsEqualValues(this.objCurrentValue, this.objDefaultValue))
                    {
                        this.txtFilter.Text = "";
                    }
                    else
                    {
                        this.txtFilter.Text = this.objCurrentValue.ToString();
                    }
                    if (this.txtFilter.Focused)
                    {
                        // Moves the caret to the end so typing continues after the restored text.
                        this.txtFilter.SelectionStart = this.txtFilter.Text.Length;
                    }
                    return;
                }
            }
            OnFilterFieldChanged(objNew);
        }

        internal override object FilterValue
        {
            get
            {
                return this.objCurrentValue;
            }
            set
            {
                // The type must match exactly, and an equal value is ignored, which leaves the
                // text and caret alone.
                if (value.GetType() == this.numericType)
                {
                    if (!IsEqualValues(this.objCurrentValue, value))
                    {
                        this.objCurrentValue = value;
                        // Changing txtFilter.Text raises TextChanged, so a value set from code is
                        // also reported through OnFilterFieldChanged when the text actually
                        // changes.
                        if (IsEqualValues(this.objDefaultValue, value))
                        {
                            this.txtFilter.Text = "";
                        }
                        else
                        {
                            this.txtFilter.Text = this.objCurrentValue.ToString();
                        }
                        if (this.txtFilter.Focused)
                        {
                            this.txtFilter.SelectionStart = this.txtFilter.Text.Length;
                        }
                    }
                }
                else
                {
                    throw new ArgumentException("Set type must be of type " + numericType.ToString());
                }
            }
        }

        public override string Text
        {
            get
            {
                return this.lblFilterText.Text;
            }
            set
            {
                this.lblFilterText.Text = value;
                // Lays the controls out again because the text box position depends on the label's
                // width; label visibility set by the constructor is not changed here.
                SetLocationsAndSize();
            }
        }

        internal override void ResetFilterValue()
        {
            // The value is reset before the text is cleared, so the TextChanged raised by clearing
            // reports the default value.
            this.objCurrentValue = this.objDefaultValue;
            this.txtFilter.Text = "";
        }

        private void NumericFilter_Load(object sender, EventArgs e)
        {
            SetLocationsAndSize();
        }
    }

    /// <summary>
    /// Read-only carrier of the column and value passed with a filter change.
    /// </summary>
    internal class FilterFieldChangedEventArgs : EventArgs
    {
        private DataGridViewColumn dgvc;
        private object objFilterValue;

        internal FilterFieldChangedEventArgs(DataGridViewColumn Column, object FilterValue)
        {
            this.dgvc = Column;
            this.objFilterValue = FilterValue;
        }

        internal DataGridViewColumn Column
        {
            get
            {
                return this.dgvc;
            }
        }

        internal object FilterValue
        {
            get
            {
                return this.objFilterValue;
            }
        }
    }

}
