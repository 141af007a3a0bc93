/*
 * Asks a fixed yes-or-no question under the info icon and keeps no state of its own. The caller
 * reads the answer from DialogResult, which the Yes and No buttons set; Enter means Yes and Escape
 * means No.
 */
namespace galnonia
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Asked by the login window when UpdateList.xml names a newer program or updater:
    /// Yes updates now, No goes on without updating.
    /// </summary>
    public class frmNewVersion : Form
    {
        private IContainer components;
        private PictureBox pbIcon;
        private Label lblMessage;
        private Button btnYes;
        private Button btnNo;

        public frmNewVersion()
        {
            this.InitializeComponent();
            this.Text = "New version - " + Program.strHeadLine;
            this.pbIcon.Image = Properties.Resources.info.ToBitmap();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pbIcon = new PictureBox();
            this.lblMessage = new Label();
            this.btnYes = new Button();
            this.btnNo = new Button();
            ((ISupportInitialize) this.pbIcon).BeginInit();
            base.SuspendLayout();
            this.pbIcon.Location = new Point(12, 12);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new Size(32, 32);
            this.pbIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pbIcon.TabIndex = 0;
            this.pbIcon.TabStop = false;
            this.lblMessage.Location = new Point(54, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(270, 45);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.Text = "A new version of RalvaRen is available. Do you want to update now?";
            this.btnYes.DialogResult = DialogResult.Yes;
            this.btnYes.Location = new Point(168, 66);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(75, 23);
            this.btnYes.TabIndex = 2;
            this.btnYes.Text = "Yes";
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnNo.DialogResult = DialogResult.No;
            this.btnNo.Location = new Point(249, 66);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(75, 23);
            this.btnNo.TabIndex = 3;
            this.btnNo.Text = "No";
            this.btnNo.UseVisualStyleBackColor = true;
            base.AcceptButton = this.btnYes;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnNo;
            base.ClientSize = new Size(336, 101);
            base.Controls.Add(this.pbIcon);
            base.Controls.Add(this.lblMessage);
            base.Controls.Add(this.btnYes);
            base.Controls.Add(this.btnNo);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = Properties.Resources.favIcon;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmNewVersion";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "RalvaRen";
            ((ISupportInitialize) this.pbIcon).EndInit();
            base.ResumeLayout(false);
        }
    }
}
