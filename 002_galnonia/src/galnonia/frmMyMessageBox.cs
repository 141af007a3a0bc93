/*
 * Shows a fixed-size dialog with an icon chosen from a text key, a message, an optional link and
 * an OK button, all filled by the constructor from its arguments. Clicking the link calls the
 * owner's OpenPayment and closes the box, but only when the link type is 1 and the owner is a
 * frmMain. However the box is closed, the FormClosed handler reports a message id above -1 as
 * viewed once, using the current user's session.
 */
namespace galnonia
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The program's own message box: the "Subscribe now" notice for arbs over the free limit,
    /// and the messages the server holds for the user (GetUserMessage).
    /// </summary>
    public class frmMyMessageBox : Form
    {
        private IContainer components;
        private PictureBox pbIcon;
        private Label lblMessage;
        private LinkLabel llblLink;
        private Button btnOK;
        private Form owner;
        private int intLinkType;
        private int intIdMessage;

        /// <param name="IconType">Exclamation, Information, Stop or Question (the server's icon type).</param>
        /// <param name="LinkText">Text of the link under the message; "" shows no link.</param>
        /// <param name="LinkType">What the link opens: 1 = the subscription page (owner's OpenPayment), -1 = nothing.</param>
        /// <param name="MessageType">The server's type of the message (the fourth value of GetUserMessage), -1 for the program's own notices.</param>
        /// <param name="IdMessage">The server's id of the message, marked read when the box closes; -1 for the program's own notices.</param>
        public frmMyMessageBox(string IconType, Form owner, string Message, string LinkText, int LinkType, int MessageType, int IdMessage)
        {
            this.InitializeComponent();
            this.owner = owner;
            this.intLinkType = LinkType;
            this.intIdMessage = IdMessage;
            // Set after InitializeComponent so it replaces the fixed title the designer code
            // assigns.
            this.Text = Program.strHeadLine;
            this.pbIcon.Image = GetIcon(IconType).ToBitmap();
            this.lblMessage.Text = Message;
            this.llblLink.Text = LinkText;
            // A visible link does nothing unless the link type allows it, so a link with type -1
            // can be shown yet inert.
            this.llblLink.Visible = LinkText != null && LinkText.Length > 0;
        }

        private static Icon GetIcon(string IconType)
        {
            // The key is trimmed and lower-cased, so " Warning " gets the exclamation icon; null,
            // empty or unknown keys fall to the info icon.
            switch ((IconType == null) ? "" : IconType.Trim().ToLower())
            {
                case "exclamation":
                case "warning":
                    return Properties.Resources.exclamation24;
                case "stop":
                case "error":
                    return Properties.Resources.stopicon;
                case "question":
                    return Properties.Resources.help;
                default:
                    return Properties.Resources.info;
            }
        }

        private void llblLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Any other case leaves the box open, because Close is called only inside this branch.
            if (this.intLinkType == 1 && this.owner is frmMain)
            {
                ((frmMain) this.owner).OpenPayment();
                base.Close();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Runs on every way out: OK, Escape (CancelButton is also btnOK), the link, or the
        /// title-bar close button.
        /// </summary>
        private void frmMyMessageBox_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.intIdMessage > -1)
            {
                DorreVia.ServerProxy.SetViewedMessage(DorreVia.User.SessionID, this.intIdMessage);
                // Cleared so a repeated closing event cannot report the same message twice.
                this.intIdMessage = -1;
            }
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
            this.llblLink = new LinkLabel();
            this.btnOK = new Button();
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
            this.lblMessage.Size = new Size(310, 70);
            this.lblMessage.TabIndex = 1;
            this.llblLink.AutoSize = true;
            this.llblLink.Location = new Point(54, 88);
            this.llblLink.Name = "llblLink";
            this.llblLink.Size = new Size(80, 13);
            this.llblLink.TabIndex = 2;
            this.llblLink.TabStop = true;
            this.llblLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llblLink_LinkClicked);
            this.btnOK.Location = new Point(289, 108);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnOK;
            base.ClientSize = new Size(376, 143);
            base.Controls.Add(this.pbIcon);
            base.Controls.Add(this.lblMessage);
            base.Controls.Add(this.llblLink);
            base.Controls.Add(this.btnOK);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = Properties.Resources.favIcon;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmMyMessageBox";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "RalvaRen";
            base.FormClosed += new FormClosedEventHandler(this.frmMyMessageBox_FormClosed);
            ((ISupportInitialize) this.pbIcon).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
