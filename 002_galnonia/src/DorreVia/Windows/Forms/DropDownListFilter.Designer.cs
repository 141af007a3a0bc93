namespace DorreVia.Windows.Forms
{
    internal partial class DropDownListFilter
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.cbDDLFilter = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cbDDLFilter
            // 
            this.cbDDLFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbDDLFilter.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cbDDLFilter.DropDownHeight = 300;
            this.cbDDLFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDDLFilter.FormattingEnabled = true;
            this.cbDDLFilter.IntegralHeight = false;
            this.cbDDLFilter.Location = new System.Drawing.Point(2, 2);
            this.cbDDLFilter.Name = "cbDDLFilter";
            this.cbDDLFilter.Size = new System.Drawing.Size(196, 21);
            this.cbDDLFilter.TabIndex = 0;
            this.cbDDLFilter.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbDDLFilter_DrawItem);
            // 
            // DropDownListFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbDDLFilter);
            this.Name = "DropDownListFilter";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ComboBox cbDDLFilter;
    }
}
