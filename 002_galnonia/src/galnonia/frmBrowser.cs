/*
 * Keeps one tab per site id. addNewTab looks for a TabPageEx with that IdSite. If there is none,
 * it creates the page with a ucBrowser, the site's saved login and the site's icon. It then
 * retitles, relinks and selects the page and passes the bets to the page's browser. The toolbar
 * acts on the selected tab's ucBrowser, and closing the last tab closes the window.
 * SetCheckBetList must be called before SetArbInfo, which writes statuses into that list.
 */
namespace galnonia
{
    using galnonia.Class;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Bookmaker pages in tabs, one tab per site; the window of an arb's bets is found again by
    /// its EventBetSignature.
    /// </summary>
    public class frmBrowser : Form
    {
        private IContainer components;
        private ToolStrip toolStrip1;
        internal ToolStripButton btnBack;
        internal ToolStripButton btnForward;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnPlaceBets;
        private TabCtlEx tabControl1;
        /// <summary>
        /// Fixed at construction; other code finds this window again through it.
        /// </summary>
        private string strEventBetSignature;
        /// <summary>
        /// Window title, also passed to each tab's browser with that tab's own title.
        /// </summary>
        private string strTitle;
        /// <summary>
        /// Null until SetCheckBetList; SetArbInfo iterates it.
        /// </summary>
        private List<SiteBetCheck> liCheckBets;

        public frmBrowser(string EventBetSignature, string Title)
        {
            this.InitializeComponent();
            this.strEventBetSignature = EventBetSignature;
            this.strTitle = Title;
            this.Text = Title;
        }

        public string EventBetSignature
        {
            get
            {
                return this.strEventBetSignature;
            }
        }

        public void addNewTab(string Url, string Title)
        {
            // Uses site id 0, no bets and no working flag. Every such call reuses the same tab,
            // the one with IdSite 0.
            this.addNewTab(Url, Title, null, 0, false);
        }

        /// <summary>
        /// Opens Link in the site's tab, made with the site's saved login the first time and
        /// reused after; the tab's description lists the bets to check there.
        /// </summary>
        public void addNewTab(string Link, string Title, List<BetSiteData> liBetOnSite, int IdSite, bool IsWorking)
        {
            ucBrowser browser = this.GetTab(IdSite);
            TabPageEx page;
            if (browser == null)
            {
                // IdSite is set when the page is created, so GetTab finds this page on later calls
                // for the same site.
                page = new TabPageEx();
                page.IdSite = IdSite;
                this.tabControl1.TabPages.Add(page);
                string strUserName = "";
                string strPassword = "";
                // Find uses the table's primary key, so this looks up the login row by site id.
                DataRow dr = Settings.GetLoginData().Tables[0].Rows.Find(IdSite);
                // The login is handed to the steps only when the user chose automatic login.
                if (dr != null && dr["AutoLogin"].Equals(true))
                {
                    strUserName = dr["UserName"].ToString();
                    strPassword = dr["Password"].ToString();
                }
                browser = new ucBrowser(this, IdSite, strUserName, strPassword, IsWorking, page);
                browser.Dock = DockStyle.Fill;
                page.Controls.Add(browser);
                DorreVia.BookieSite site;
                // A site missing from the start data gets a tab with no image.
                if (DorreVia.ArbSync.AllSites.TryGetValue(IdSite, out site))
                {
                    page.Image = site.Icon;
                }
            }
            else
            {
                // The browser is added straight onto its page, so its Parent is the TabPageEx.
                page = (TabPageEx)browser.Parent;
            }
            // Title and link are overwritten on every call, so the tab shows the last bets opened
            // there.
            page.Text = Title;
            page.Link = Link;
            this.tabControl1.SelectTab(page);
            browser.AddDescription(Link, liBetOnSite, this.strTitle, Title);
        }

        public ucBrowser GetTab(int IdSite)
        {
            foreach (TabPageEx page in this.tabControl1.TabPages)
            {
                if (page.IdSite == IdSite)
                {
                    // Controls[0] is the ucBrowser, the only control this form adds to a page.
                    return (ucBrowser)page.Controls[0];
                }
            }
            return null;
        }

        /// <summary>
        /// The arb's bets to check (IdSiteEventOdds, site, bet); SetArbInfo records each one's
        /// result.
        /// </summary>
        internal void SetCheckBetList(List<SiteBetCheck> liCheckBets)
        {
            this.liCheckBets = liCheckBets;
        }

        internal void SetArbInfo(long IdSiteEventOdds, int Status)
        {
            // Every entry with this key gets the status, not only the first; other entries keep
            // theirs.
            foreach (SiteBetCheck check in this.liCheckBets)
            {
                if (check.Key == IdSiteEventOdds)
                {
                    check.Value = Status;
                }
            }
        }

        private WebBrowser getCurrentBrowser()
        {
            // Looks only at the direct children of the selected tab's ucBrowser; returns null when
            // none is a WebBrowser.
            foreach (Control control in this.tabControl1.SelectedTab.Controls[0].Controls)
            {
                if (control is WebBrowser)
                {
                    return (WebBrowser)control;
                }
            }
            return null;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.getCurrentBrowser().GoBack();
        }

        private void btnForward_Click(object sender, EventArgs e)
        {
            this.getCurrentBrowser().GoForward();
        }

        private void btnPlaceBets_Click(object sender, EventArgs e)
        {
            // A tab without steps or without a loaded page has nothing to click.
            try
            {
                ((ucBrowser)this.tabControl1.SelectedTab.Controls[0]).PlaceBet();
            }
            catch (Exception exception)
            {
                // Logged and swallowed, so a failed click leaves the window and its tabs as they
                // were.
                DorreVia.Log.LogError("frmBrowser.btnPlaceBets_Click", exception);
            }
        }

        private void tabControl1_OnClose(object sender, CloseEventArgs e)
        {
            // With more than one tab, only the closed page is removed; closing the last tab closes
            // the whole window instead.
            if (this.tabControl1.TabPages.Count > 1)
            {
                this.tabControl1.Controls.Remove(this.tabControl1.TabPages[e.TabIndex]);
            }
            else
            {
                base.Close();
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

        /// <summary>
        /// btnBack and btnForward start disabled and are internal, so code outside the form can
        /// enable them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolStrip1 = new ToolStrip();
            this.btnBack = new ToolStripButton();
            this.btnForward = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.btnPlaceBets = new ToolStripButton();
            this.tabControl1 = new TabCtlEx();
            this.toolStrip1.SuspendLayout();
            base.SuspendLayout();
            this.toolStrip1.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.btnBack, this.btnForward, this.toolStripSeparator1, this.btnPlaceBets });
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(928, 25);
            this.toolStrip1.TabIndex = 0;
            this.btnBack.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnBack.Enabled = false;
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(42, 22);
            this.btnBack.Text = "< Back";
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            this.btnForward.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnForward.Enabled = false;
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new Size(58, 22);
            this.btnForward.Text = "Forward >";
            this.btnForward.Click += new EventHandler(this.btnForward_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 25);
            this.btnPlaceBets.Image = Properties.Resources.PlaceBets1;
            this.btnPlaceBets.ImageTransparentColor = Color.Magenta;
            this.btnPlaceBets.Name = "btnPlaceBets";
            this.btnPlaceBets.Size = new Size(80, 22);
            this.btnPlaceBets.Text = "Place bets";
            this.btnPlaceBets.Click += new EventHandler(this.btnPlaceBets_Click);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.tabControl1.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tabControl1.ItemSize = new Size(30, 18);
            this.tabControl1.Location = new Point(0, 25);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(928, 611);
            this.tabControl1.TabIndex = 1;
            this.tabControl1.TabStop = false;
            this.tabControl1.OnClose += new TabCtlEx.OnHeaderCloseDelegate(this.tabControl1_OnClose);
            base.AutoScaleDimensions = new SizeF(7f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(928, 636);
            base.Controls.Add(this.tabControl1);
            base.Controls.Add(this.toolStrip1);
            this.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.Icon = Properties.Resources.favIcon;
            base.Name = "frmBrowser";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "RalvaRen";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
