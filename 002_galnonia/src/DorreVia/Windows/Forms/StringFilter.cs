using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorreVia.Windows.Forms
{
    /// <summary>
    /// A text box whose text is the filter value (event name, competition).
    /// </summary>
    internal class StringFilter : FilterControl
    {
        private System.ComponentModel.IContainer components;
        private TextBox txtFilter;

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
            this.SuspendLayout();
            // 
            // txtFilter
            // 
            this.txtFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilter.Location = new System.Drawing.Point(2, 2);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Size = new System.Drawing.Size(196, 20);
            this.txtFilter.TabIndex = 0;
            this.txtFilter.TextChanged += new System.EventHandler(this.txtFilter_TextChanged);
            // 
            // StringFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtFilter);
            this.Name = "StringFilter";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        internal StringFilter(DataGridViewColumn Column, string DefaultValue)
        {
            InitializeComponent();
            this.Column = Column;
            this.objDefaultValue = DefaultValue;
            this.objCurrentValue = DefaultValue;
            this.txtFilter.Text = DefaultValue;
        }

        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            OnFilterFieldChanged(this.txtFilter.Text);
        }

        internal override object FilterValue
        {
            get
            {
                return this.objCurrentValue;
            }
            set
            {
                // ArbFilter hands back the typed text in lower case: the text that differs only in case
                // is the same filter and stays as typed (setting it would also move the caret).
                string strValue = value == null ? "" : value.ToString();
                if (!string.Equals(this.txtFilter.Text, strValue, StringComparison.OrdinalIgnoreCase))
                {
                    this.txtFilter.Text = strValue;
                }
            }
        }

        public override string Text
        {
            get
            {
                return this.txtFilter.Text;
            }
            set
            {
                this.txtFilter.Text = value;
            }
        }

        internal override void ResetFilterValue()
        {
            this.txtFilter.Text = (string)this.objDefaultValue;
        }
    }
}
