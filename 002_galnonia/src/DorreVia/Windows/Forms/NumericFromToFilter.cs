/*
 * A two-box numeric range filter for a grid column: txtFrom holds the lower bound, txtTo the
 * upper, and an optional label sits between them. Its value is a two-element array of numericType,
 * and the default array doubles as "no limit", shown as an empty box. Typing raises TextChanged,
 * which parses the text and passes an unchanged or new array to OnFilterFieldChanged. LostFocus
 * rewrites each box from objCurrentValue. The FilterValue setter and ResetFilterValue work by
 * setting box text, which re-enters the same handlers. Layout is recomputed on Load, on Resize and
 * when the label text changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace DorreVia.Windows.Forms
{
    internal class NumericFromToFilter : FilterControl
    {
        //------------------------------------
        //
        //  Internal Constuctors
        //
        //------------------------------------
        #region Internal Constuctors
        internal NumericFromToFilter(DataGridViewColumn Column, object[] DefaultValueS, System.Type NumericType, string Text)
        {

            // The defaults must be exactly two values whose runtime type is numericType itself,
            // because GetType must match exactly. For example, a boxed int 5 is refused when
            // NumericType is typeof(double). A null element throws NullReferenceException on
            // GetType.
            if (DefaultValueS == null)
            {
                throw new ArgumentNullException("DefaultValue for NumericFilter can't be null.");
            }
            if (DefaultValueS.Length != 2)
            {
                throw new ArgumentException("Length of DefaultValueS must be 2.");
            }
            if (DefaultValueS[0].GetType() != NumericType || DefaultValueS[1].GetType() != NumericType)
            {
                throw new ArgumentException("Both of DefaultValueS elements must be of type " + NumericType.ToString());
            }

            InitializeComponent();

            this.Column = Column;
            this.objDefaultValue = DefaultValueS;
            // Current and default start out as the same array instance.
            this.objCurrentValue = this.objDefaultValue;
            this.numericType = NumericType;
            // Text that is blank or only whitespace hides the label, and SetLocationsAndSize then
            // splits the width between the two boxes alone. A null Text throws on Trim.
            lblTo.Text = Text.Trim();
            if (string.IsNullOrEmpty(lblTo.Text))
                lblTo.Visible = false;
            this.Resize += new System.EventHandler(NumericFromToFilter_Resize);
            txtFrom.LostFocus += new System.EventHandler(this.txtFrom_LostFocus);
            txtTo.LostFocus += new System.EventHandler(this.txtTo_LostFocus);


        }
        #endregion
        //--------------------------------------
        //
        //  Private Members
        //
        //--------------------------------------
        #region Private Members


        private IContainer components = null;
        private TextBox txtFrom;
        private TextBox txtTo;
        private Label lblTo;

        private System.Type numericType;



        private void NumericFromToFilter_Resize(object sender, EventArgs e)
        {

            SetLocationsAndSize();
        }

        private void SetLocationsAndSize()
        {
            // The boxes get equal widths with a 2-pixel margin at each outer edge. With Width 200
            // and a visible 35-pixel label: (200-35-8)/2 = 78, the label sits at x 83, txtFrom
            // spans 2–80 and txtTo spans 120–198. Without the label: (200-6)/2 = 97, txtFrom spans
            // 2–99 and txtTo spans 101–198.
            int intBoxWidth = (this.Width - 6) / 2;
            if (lblTo.Visible)
            {
                intBoxWidth = (this.Width - lblTo.Width - 8) / 2;
                lblTo.Location = new Point(5 + intBoxWidth, lblTo.Location.Y);
            }
            txtFrom.Location = new Point(2, txtFrom.Location.Y);
            txtFrom.Width = intBoxWidth;
            txtTo.Location = new Point(this.Width - intBoxWidth - 2, txtTo.Location.Y);
            txtTo.Width = intBoxWidth;

        }


        /// <summary>
        /// On leaving the box, its text is rewritten from objCurrentValue, or left blank when that
        /// equals the default. So for an int type, a typed "007" shows as "7" once the current
        /// value holds 7. Setting Text here raises txtTo_TextChanged again, which reparses the same
        /// value.
        /// </summary>
        private void txtTo_LostFocus(object sender, System.EventArgs e)
        {
            if (((object[])objDefaultValue)[1].Equals(((object[])objCurrentValue)[1]))
            {
                txtTo.Text = "";
            }
            else
            {
                txtTo.Text = ((object[])objCurrentValue)[1].ToString();
            }
        }

        /// <summary>
        /// Same as txtTo_LostFocus, but for the lower bound at index 0.
        /// </summary>
        private void txtFrom_LostFocus(object sender, System.EventArgs e)
        {
            if (((object[])objDefaultValue)[0].Equals(((object[])objCurrentValue)[0]))
            {
                txtFrom.Text = "";
            }
            else
            {
                txtFrom.Text = ((object[])objCurrentValue)[0].ToString();
            }
        }

        private void NumericFromToFilter_Load(object sender, System.EventArgs e)
        {
            // The designer positions set in InitializeComponent are replaced here once the control
            // has its real size.
            SetLocationsAndSize();

        }

        private void txtFrom_TextChanged(object sender, System.EventArgs e)
        {
            object objValue = ((object[])objCurrentValue)[0];
            // Empty text stands for the default lower bound. Otherwise Convert.ChangeType parses
            // with the current culture into numericType, so "1.5" fails for an int type.
            if (string.IsNullOrEmpty(txtFrom.Text.Trim()))
            {
                objValue = ((object[])objDefaultValue)[0];
            }
            else
            {
                try
                {
                    objValue = Convert.ChangeType(txtFrom.Text, numericType);
                }
                catch
                {
                    // A lone minus sign starts a negative number: it stays, and the value with it.
                    if (txtFrom.Text.Trim() == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign)
                    {
                        return;
                    }
                    //If Invalid input revert back the input to currentvalue
                    if (((object[])objCurrentValue)[0].Equals(((object[])objDefaultValue)[0]))
                    {
                        // Setting Text here re-enters this handler with the restored text, which
                        // then parses cleanly. For example, with current 12, typing "12a" throws,
                        // the box goes back to "12", and the nested call finds 12 equal to the
                        // current value. The caret then moves to the end so typing continues after
                        // the restored text.
                        txtFrom.Text = "";
                    }
                    else
                    {
                        txtFrom.Text = ((object[])objCurrentValue)[0].ToString();
                    }
                    if (txtFrom.Focused)
                    {
                        txtFrom.SelectionStart = txtFrom.Text.Length;
                    }
                    return;
                }
            }
            object[] objNewValues = null;
            //if  value is unchanged do not update filter value
            if (objValue.Equals(((object[])objCurrentValue)[0]))
            {
                // OnFilterFieldChanged is still called here, but with the same array instance.
                objNewValues = (object[])objCurrentValue;
            }
            else
            {
                // A new array carries the untouched upper bound: with current [3, 9], typing 5
                // passes [5, 9]. The existing array is never modified in place.
                objNewValues = new object[] { objValue, ((object[])this.objCurrentValue)[1] };
            }

            OnFilterFieldChanged(objNewValues);
        }

        private void txtTo_TextChanged(object sender, EventArgs e)
        {

            // Mirrors txtFrom_TextChanged for index 1. Blank text means the default upper bound, a
            // lone negative sign is left alone, invalid text is reverted, and any new array copies
            // the lower bound.
            object objValue = ((object[])objCurrentValue)[1];
            if (string.IsNullOrEmpty(txtTo.Text.Trim()))
            {
                objValue = ((object[])objDefaultValue)[1];
            }
            else
            {
                try
                {
                    objValue = Convert.ChangeType(txtTo.Text, numericType);

                }
                catch
                {
                    // A lone minus sign starts a negative number: it stays, and the value with it.
                    if (txtTo.Text.Trim() == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign)
                    {
                        return;
                    }
                    //If Invalid input revert back the input to currentvalue
                    if (((object[])objCurrentValue)[1].Equals(((object[])objDefaultValue)[1]))
                    {
                        txtTo.Text = "";
                    }
                    else
                    {
                        txtTo.Text = ((object[])objCurrentValue)[1].ToString();
                    }
                    if (txtTo.Focused)
                    {
                        txtTo.SelectionStart = txtTo.Text.Length;
                    }
                    return;
                }
            }
            object[] objNewValues = null;
            //if  value is unchanged do not update filter value
            if (objValue.Equals(((object[])this.objCurrentValue)[1]))
            {
                objNewValues = (object[])objCurrentValue;
            }
            else
            {
                objNewValues = new object[] { ((object[])this.objCurrentValue)[0], objValue };
            }

            OnFilterFieldChanged(objNewValues);
        }

        /// <summary>
        /// The TextChanged handlers are wired here, so they fire on every Text assignment in this
        /// class, including those made by FilterValue, LostFocus and ResetFilterValue. lblTo
        /// auto-sizes, so its Width follows the text that SetLocationsAndSize measures.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtFrom = new System.Windows.Forms.TextBox();
            this.txtTo = new System.Windows.Forms.TextBox();
            this.lblTo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtFrom
            // 
            this.txtFrom.Location = new System.Drawing.Point(0, 2);
            this.txtFrom.Name = "txtFrom";
            this.txtFrom.Size = new System.Drawing.Size(64, 20);
            this.txtFrom.TabIndex = 0;
            this.txtFrom.TextChanged += new System.EventHandler(this.txtFrom_TextChanged);
            // 
            // txtTo
            // 
            this.txtTo.Location = new System.Drawing.Point(119, 2);
            this.txtTo.Name = "txtTo";
            this.txtTo.Size = new System.Drawing.Size(76, 20);
            this.txtTo.TabIndex = 1;
            this.txtTo.TextChanged += new System.EventHandler(this.txtTo_TextChanged);
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(76, 6);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(35, 13);
            this.lblTo.TabIndex = 2;
            this.lblTo.Text = "label1";
            // 
            // NumericFromToFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.txtTo);
            this.Controls.Add(this.txtFrom);
            this.Name = "NumericFromToFilter";
            this.Load += new System.EventHandler(this.NumericFromToFilter_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        //--------------------------------------
        //
        //  Overrided Public Properties
        //
        //--------------------------------------
        #region Overrided Public Properties
        public override string Text
        {
            get { return lblTo.Text; }
            // The setter lays the control out again for the new label width but leaves Visible as
            // it is, so a label hidden by a blank constructor text stays hidden.
            set
            {
                lblTo.Text = value;
                SetLocationsAndSize();
            }
        }

        #endregion
        //--------------------------------------
        //
        //  Overrided Internal Properties
        //
        //--------------------------------------
        #region Overrided Internal Properties

        internal override object FilterValue
        {

            get { return objCurrentValue; }
            set
            {
                // Only an object[] is accepted. Null and every other type fall to the else branch
                // and raise ArgumentException, as do a wrong length or a wrong element type.
                if (value is object[])
                {
                    object[] objValues = (object[])value;
                    if (objValues.Length != 2)
                        throw new System.ArgumentException("FilterValue must be an array of length 2.");
                    if (objValues[0].GetType() != this.numericType || objValues[1].GetType() != this.numericType)
                        throw new System.ArgumentException("FilterValue must be " + numericType.ToString() + " array of length 2.");

                    //updates to current value only changed
                    if (!objValues[0].Equals(((object[])objCurrentValue)[0]))
                    {
                        // A value equal to the default is shown as an empty box, matching
                        // TextChanged, which reads an empty box as the default. The Text
                        // assignment raises TextChanged, and that is how the new value reaches
                        // OnFilterFieldChanged.
                        if (objValues[0].Equals(((object[])objDefaultValue)[0]))
                        {
                            txtFrom.Text = "";
                        }
                        else
                        {
                            txtFrom.Text = objValues[0].ToString();
                        }
                        if (txtFrom.Focused)
                        {
                            txtFrom.SelectionStart = txtFrom.Text.Length;
                        }
                    }
                    // Each end is compared on its own, so only a box whose value differs is
                    // rewritten.
                    if (!objValues[1].Equals(((object[])objCurrentValue)[1]))
                    {
                        if (objValues[1].Equals(((object[])objDefaultValue)[1]))
                        {
                            txtTo.Text = "";

                        }
                        else
                        {
                            txtTo.Text = objValues[1].ToString();

                        }
                        if (txtTo.Focused)
                            txtTo.SelectionStart = txtTo.Text.Length;
                    }
                }
                else
                {
                    throw new System.ArgumentException("FilterValue must be an array of length 2.");
                }
            }


        }
        #endregion


        internal override void ResetFilterValue()
        {
            // The current value is reset before the boxes are cleared, so each TextChanged finds
            // its default equal to the current value and passes the default array on. Take current
            // [3, 9] and default [0, 100]: clearing txtFrom first would instead report [0, 9].
            this.objCurrentValue = objDefaultValue;
            txtFrom.Text = "";
            txtTo.Text = "";
        }
    }

}
