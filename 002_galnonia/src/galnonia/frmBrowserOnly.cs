/*
 * A fixed-size window holding only a web browser, which is sent to the given URL as soon as the
 * window is built, with script errors suppressed; the caller's width and height replace the
 * designer's size.
 */
namespace galnonia
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class frmBrowserOnly : Form
    {
        private IContainer components;
        private WebBrowser webBrowser1;
        private Form owner;

        public frmBrowserOnly(string url, string Header, int intWidth, int intHeight, Form owner)
        {
            this.InitializeComponent();
            this.owner = owner;
            this.Text = Header + " - " + Program.strHeadLine;
            this.Width = intWidth;
            this.Height = intHeight;
            this.webBrowser1.Navigate(url);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmBrowserOnly));
            this.webBrowser1 = new WebBrowser();
            base.SuspendLayout();
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Location = new Point(0, 0);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.Size = new Size(484, 362);
            this.webBrowser1.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.AutoScroll = true;
            base.ClientSize = new Size(484, 362);
            base.Controls.Add(this.webBrowser1);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            this.MinimumSize = new Size(6, 300);
            base.Name = "frmBrowserOnly";
            this.Text = "RalvaRen";
            base.ResumeLayout(false);
        }
    }
}
