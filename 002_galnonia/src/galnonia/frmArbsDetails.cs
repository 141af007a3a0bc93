/*
 * A window that shows arbitrage details in closable tabs, one tab per arb. AddNewTab is the entry
 * point: it reuses the tab whose detail control already has the arb's EventBetSignature, or
 * otherwise appends a tab hosting a new ucArbDetails. In both cases it brings the window back from
 * minimized. Closing a tab header removes that page, but closing the last page closes the whole
 * form.
 */
namespace galnonia
{
    using galnonia.Class;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class frmArbsDetails : Form
    {
        private IContainer components;
        private frmMain owner;
        private TabCtlEx tabControl1;

        public frmArbsDetails(frmMain owner)
        {
            this.InitializeComponent();
            // Replaces the title set in InitializeComponent, so the designer text never shows.
            this.Text = "Arb details - " + Program.strHeadLine;
            this.owner = owner;
        }

        public void AddNewTab(DorreVia.Arb arb, ArrayList alForbiddenSites)
        {
            if (arb != null)
            {
                bool blnFound = false;
                // The cast relies on each page holding a ucArbDetails as its first control, as the
                // pages added below do.
                foreach (TabPageEx tpArb in tabControl1.Controls)
                {
                    if (((ucArbDetails)tpArb.Controls[0]).EventBetSignature == arb.EventBetSignature)
                    {
                        blnFound = true;
                        tabControl1.SelectTab(tpArb);
                        // A match ends the loop either way; a minimized window is first restored
                        // to Normal.
                        if (base.WindowState != FormWindowState.Minimized)
                        {
                            break;
                        }
                        base.WindowState = FormWindowState.Normal;
                        break;
                    }
                }
                if (!blnFound)
                {
                    TabPageEx page = new TabPageEx {
                        AutoScroll = true,
                        BorderStyle = BorderStyle.Fixed3D
                    };
                    // Inserting at TabCount appends the page after all existing tabs.
                    this.tabControl1.TabPages.Insert(this.tabControl1.TabCount, page);
                    ucArbDetails details = new ucArbDetails(page, arb, alForbiddenSites, this) {
                        Dock = DockStyle.Fill
                    };
                    details.SetArb();
                    page.Controls.Add(details);
                    this.tabControl1.SelectTab(page);
                    this.tabControl1.Focus();
                    page.Text = "Retreiving data";
                    if (this.WindowState == FormWindowState.Minimized)
                    {
                        this.WindowState = FormWindowState.Normal;
                    }
                }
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

        private ucArbDetails getCurrentArb()
        {
            // Needs a selected tab, and casts that page's first control the same way AddNewTab's
            // search does.
            return (ucArbDetails) this.tabControl1.SelectedTab.Controls[0];
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmArbsDetails));
            this.tabControl1 = new TabCtlEx();
            base.SuspendLayout();
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.tabControl1.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tabControl1.ItemSize = new Size(30, 18);
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(1164, 605);
            this.tabControl1.TabIndex = 2;
            this.tabControl1.TabStop = false;
            this.tabControl1.OnClose += new TabCtlEx.OnHeaderCloseDelegate(this.tabControl1_OnClose);
            base.AutoScaleDimensions = new SizeF(7f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(1164, 605);
            base.Controls.Add(this.tabControl1);
            this.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            this.MinimumSize = new Size(1180, 591);
            base.Name = "frmArbsDetails";
            this.Text = "Arb details - RalvaRen - Ultimate Arbitrage Tool";
            base.ResumeLayout(false);
        }

        private void tabControl1_OnClose(object sender, CloseEventArgs e)
        {
            // With more than one page, only the clicked page is removed; closing the only page
            // closes the form rather than leaving it open with no tabs.
            if (this.tabControl1.TabPages.Count > 1)
            {
                this.tabControl1.Controls.Remove(this.tabControl1.TabPages[e.TabIndex]);
            }
            else
            {
                base.Close();
            }
        }

        public frmMain OwnerForm
        {
            get
            {
                return this.owner;
            }
        }
    }
}
