using System.Windows.Forms;

namespace DorreVia.Windows.Forms
{
    partial class LinkButton
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.llCommand = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();

            // 
            // llCommand
            // 
            this.llCommand.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.llCommand.AutoSize = true;
            this.llCommand.Location = new System.Drawing.Point(73, 6);
            this.llCommand.Name = "llCommand";
            this.llCommand.Size = new System.Drawing.Size(55, 13);
            this.llCommand.TabIndex = 0;
            this.llCommand.TabStop = true;
            this.llCommand.Text = "linkLabel1";
            this.llCommand.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llCommand_LinkClicked);
            // 
            // LinkButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.llCommand);
            this.Name = "LinkButton";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private LinkLabel llCommand;
    }
}
