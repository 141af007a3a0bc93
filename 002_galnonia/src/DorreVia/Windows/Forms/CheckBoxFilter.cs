/*
 * Presents a single check box as a column filter. The constructor stores the column and the
 * boolean default, centres the box and checks it to match the default. Every change of the checked
 * state is passed on through OnFilterFieldChanged, so setting FilterValue or calling
 * ResetFilterValue reports a change only when the state actually flips.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorreVia.Windows.Forms
{
    internal class CheckBoxFilter : FilterControl
    {
        internal CheckBoxFilter(DataGridViewColumn Column, string Text, bool DefaultValue)
        {
            InitializeComponent();
            this.Column = Column;
            objDefaultValue = DefaultValue;

            chkFilter.Text = Text;
            // Centres the box horizontally when it fits: a width of 200 with a box width of 80
            // gives x = 60. A box at least as wide as the control is pinned to the left edge.
            if (this.Width > chkFilter.Width)
            {
                chkFilter.Location = new System.Drawing.Point((this.Width - chkFilter.Width) / 2, chkFilter.Location.Y);
            }
            else
            {
                chkFilter.Location = new System.Drawing.Point(0, chkFilter.Location.Y);
            }
            // The CheckedChanged handler is already wired by InitializeComponent, so a true
            // default reports a filter change during construction.
            chkFilter.Checked = (bool)objDefaultValue;
        }

        internal override object FilterValue
        {
            set
            {
                // Only bool values are accepted; anything else, including null, throws
                // ArgumentException.
                if (value is Boolean)
                {
                    chkFilter.Checked = (bool)value;
                }
                else
                {
                    throw (new ArgumentException("FilterValue for CheckBoxFilter must be of bool type."));
                }
            }
            get
            {
                return chkFilter.Checked;
            }
        }
        public override string Text
        {
            set
            {
                chkFilter.Text = value;
                // Re-centred as in the constructor, because AutoSize makes the box width follow
                // the new text.
                if (this.Width > chkFilter.Width)
                {
                    chkFilter.Location = new System.Drawing.Point((this.Width - chkFilter.Width) / 2, chkFilter.Location.Y);
                }
                else
                {
                    chkFilter.Location = new System.Drawing.Point(0, chkFilter.Location.Y);
                }
            }
            get
            {
                return chkFilter.Text;
            }
        }

        internal override void ResetFilterValue()
        {
            // Restores the default passed to the constructor; a change is reported only if the box
            // was not already in that state.
            chkFilter.Checked = (bool)objDefaultValue;
        }

        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            OnFilterFieldChanged(chkFilter.Checked);
        }

        #region Control Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkFilter;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            this.chkFilter = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // chkFilter
            // 
            this.chkFilter.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkFilter.AutoSize = true;
            this.chkFilter.Location = new System.Drawing.Point(60, 4);
            this.chkFilter.Name = "chkFilter";
            this.chkFilter.Size = new System.Drawing.Size(80, 17);
            this.chkFilter.TabIndex = 0;
            this.chkFilter.Text = "checkBox1";
            this.chkFilter.UseVisualStyleBackColor = true;
            this.chkFilter.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // CheckBoxFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkFilter);
            this.Name = "CheckBoxFilter";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
