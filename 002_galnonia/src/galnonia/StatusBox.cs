using System.Drawing;
using System.Windows.Forms;

namespace galnonia
{
    /// <summary>
    /// Lists the auto-login steps of a browser tab, one line per step: its text, then its status.
    /// </summary>
    public class StatusBox : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private FlowLayoutPanel flpSteps;
        private Label lblLastStep;
        private Label lblLastStatus;

        public StatusBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Label of the last step written, null before the first.
        /// </summary>
        public Label LastStep
        {
            get { return lblLastStep; }
        }

        public void CreateStepLabel(string Text)
        {
            if (flpSteps.Controls.Count > 0)
            {
                flpSteps.SetFlowBreak(flpSteps.Controls[flpSteps.Controls.Count - 1], true);
            }
            lblLastStep = NewLabel(Text + ":", SystemColors.ControlText);
            lblLastStatus = null;
        }

        /// <summary>
        /// Writes the status after the last step; green for "Ok", red otherwise. With Replace the
        /// status already written for that step is overwritten, so a step repeated on the next
        /// page adds no second status.
        /// </summary>
        public void CreateStatusLabel(string Status, bool Replace)
        {
            Color color = Status == "Ok" ? Color.Green : Color.Red;
            if (Replace && lblLastStatus != null)
            {
                lblLastStatus.Text = Status;
                lblLastStatus.ForeColor = color;
                return;
            }
            lblLastStatus = NewLabel(Status, color);
        }

        /// <summary>
        /// A failed login: the link opens the options, where the bookmaker's login is entered.
        /// </summary>
        public void CreateLinkLabel()
        {
            LinkLabel lnk = new LinkLabel();
            lnk.AutoSize = true;
            lnk.Margin = new Padding(0);
            lnk.Text = "Login data";
            lnk.LinkClicked += new LinkLabelLinkClickedEventHandler(lnk_LinkClicked);
            flpSteps.Controls.Add(lnk);
        }

        private void lnk_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            frmOptions frmOptions = new frmOptions();
            frmOptions.ShowDialog(this.FindForm());
        }

        private Label NewLabel(string Text, Color ForeColor)
        {
            Label lbl = new Label();
            lbl.AutoSize = true;
            lbl.Margin = new Padding(0, 0, 3, 0);
            lbl.ForeColor = ForeColor;
            lbl.Text = Text;
            flpSteps.Controls.Add(lbl);
            return lbl;
        }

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
            this.flpSteps = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flpSteps
            // 
            this.flpSteps.AutoScroll = true;
            this.flpSteps.BackColor = System.Drawing.Color.Transparent;
            this.flpSteps.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpSteps.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.flpSteps.Location = new System.Drawing.Point(0, 0);
            this.flpSteps.Name = "flpSteps";
            this.flpSteps.Size = new System.Drawing.Size(257, 36);
            this.flpSteps.TabIndex = 0;
            // 
            // StatusBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flpSteps);
            this.Name = "StatusBox";
            this.Size = new System.Drawing.Size(257, 36);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
