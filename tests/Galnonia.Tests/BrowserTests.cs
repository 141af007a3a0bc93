/*
 * Tests the browser window that opens one tab per bookmaker site for an arb's bets, and the
 * converters that read odds and dates. The first class builds bets with Bet, which registers each
 * site in the shared ArbSync.AllSites on first use. It opens tabs on frmBrowser and reads private
 * fields by reflection. It moves the saved login file aside and puts it back in finally. The
 * second class logs in and fills ArbSync.AllArbs with one sync run. It opens arb 13 in
 * frmArbsDetails and raises clicks on its links by invoking their protected handlers, closing
 * every window it opened at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorreVia;
using galnonia;
using galnonia.Class;
using Xunit;

namespace Galnonia.Tests
{
    // frmBrowser as ucArbDetails drives it. Mono has no web engine: pages don't load, so only what
    // surrounds the page is checked. LoginData.xml (ApplicationData/RalvaRen) is moved aside.
    [Collection("ApplicationData")]
    public class BrowserTests
    {
        /// <summary>
        /// Builds a BetSiteData for one bet on a site. A BookieSite is added to the shared
        /// ArbSync.AllSites only when the id is missing, so repeated calls for 901 reuse the first
        /// entry. Its '!'-separated text gives the id, the name "Site" plus the id (the tab titles
        /// below) and a local address.
        /// </summary>
        private static BetSiteData Bet(int IdSite, long IdSiteEventOdds, string BetName, double Stake, double Odds)
        {
            if (!ArbSync.AllSites.ContainsKey(IdSite))
                ArbSync.AllSites[IdSite] = new BookieSite("", IdSite + "!Site" + IdSite + "!http://127.0.0.1:1/");
            ArbBetSite abs = new ArbBetSite(null, IdSite);
            abs.SetArbBetSiteData(IdSiteEventOdds, BetName, "Match Result", "http://127.0.0.1:1/e", "1", "A v B", "1", "Soccer", "1", "League", "b" + IdSiteEventOdds);
            return new BetSiteData(abs, Stake, Odds);
        }

        /// <summary>
        /// Searches all descendants, not only direct children, and takes the first match. It throws
        /// IndexOutOfRangeException when no control has that name.
        /// </summary>
        private static T Find<T>(Control c, string Name) where T : Control
        {
            return (T)c.Controls.Find(Name, true)[0];
        }

        [Fact]
        public void TabsPerSiteAreReusedShowTheBetsAndTheSavedLogin()
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RalvaRen", "LoginData.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The old backup is deleted first because File.Move fails when the target exists. The
            // user's own logins wait in the .bak file until finally.
            File.Delete(file + ".bak");
            if (File.Exists(file)) File.Move(file, file + ".bak");
            frmBrowser frm = new frmBrowser("5;11,12,13", "A v B || League || Profit: 2");
            try
            {
                DataSet ds = Settings.GetLoginData();
                // Saves a login row for site 901 with the user name "user". The tab for 901 must
                // pick it up, and 902, which has no row, must get "".
                ds.Tables[0].Rows.Add(901, "user", "secret", true);
                Settings.SaveLoginData(ds);
                frm.SetCheckBetList(new List<SiteBetCheck> { new SiteBetCheck(1, 901, 11), new SiteBetCheck(3, 902, 13) });
                frm.Show();
                // Site 901 is opened twice. The tab is captured between the calls to prove that
                // the second call reuses it: it keeps the instance, takes the new title "Site901",
                // replaces its bets so its grid has one row, and becomes the selected tab.
                frm.addNewTab("http://127.0.0.1:1/e", "Site901 (2 bets)", new List<BetSiteData> { Bet(901, 1, "Home", 40, 2.5), Bet(901, 2, "Draw", 30, 3.4) }, 901, true);
                frm.addNewTab("http://127.0.0.1:1/e", "Site902", new List<BetSiteData> { Bet(902, 3, "Away", 30, 3.3) }, 902, true);
                ucBrowser tab = frm.GetTab(901);
                frm.addNewTab("http://127.0.0.1:1/e", "Site901", new List<BetSiteData> { Bet(901, 1, "Home", 50, 2.5) }, 901, true);
                // Lets queued layout and selection messages run before the tab state is read.
                System.Windows.Forms.Application.DoEvents();

                TabCtlEx tabs = Find<TabCtlEx>(frm, "tabControl1");
                // There is one tab per site, not per call.
                Assert.Equal(2, tabs.TabCount);
                Assert.Same(tab, frm.GetTab(901));
                Assert.Same(tab.Parent, tabs.SelectedTab);
                // GetTab returns null for a site that has no tab.
                Assert.Null(frm.GetTab(903));
                Assert.Equal("Site901", tabs.TabPages[0].Text.Trim());
                Assert.Equal("On Site902 check following bets:", Find<Label>(frm.GetTab(902), "label1").Text);
                // The event label shows the title text passed to the frmBrowser constructor.
                Assert.Equal("A v B || League || Profit: 2", Find<Label>(tab, "lblEvent").Text);
                Assert.Equal(1, Find<DataGridView>(tab, "dataGridView1").RowCount);
                // UserName is private, so it is read by reflection.
                Assert.Equal("user", typeof(ucBrowser).GetField("UserName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tab));
                Assert.Equal("", typeof(ucBrowser).GetField("UserName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm.GetTab(902)));
                // No stand-in server here: no steps, so the "Loading..." panel is hidden.
                Assert.False(Find<Panel>(tab, "pnlWorking").Visible);
                Assert.False(frm.btnBack.Enabled);

                // After SetArbInfo(3, 2), the private check list, read by reflection, must hold
                // the values -1 and 2, in the order the checks were set.
                frm.SetArbInfo(3, 2);
                List<SiteBetCheck> checks = (List<SiteBetCheck>)typeof(frmBrowser).GetField("liCheckBets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
                Assert.Equal(new[] { -1, 2 }, checks.ConvertAll(c => c.Value));
            }
            finally
            {
                // Close, then Dispose. The test's login file is deleted before the user's file is
                // moved back.
                frm.Close();
                frm.Dispose();
                File.Delete(file);
                if (File.Exists(file + ".bak")) File.Move(file + ".bak", file);
            }
        }

        /// <summary>
        /// RecalculateStake replaces the tab's bets: the grid is refilled from the new list, and
        /// the description panel resizes to fit its rows.
        /// </summary>
        [Fact]
        public void RecalculateStakeRefillsTheDescriptionGrid()
        {
            frmBrowser frm = new frmBrowser("", "RalvaRen");
            try
            {
                frm.Show();
                frm.addNewTab("about:blank", "Site904", new List<BetSiteData> { Bet(904, 5, "Home", 10, 2) }, 904, false);
                ucBrowser tab = frm.GetTab(904);
                tab.RecalculateStake(new List<BetSiteData> { Bet(904, 5, "Home", 55.5, 2), Bet(904, 6, "Away", 44.5, 2.2) });
                DataGridView grid = Find<DataGridView>(tab, "dataGridView1");
                Assert.Equal(2, grid.RowCount);
                // The stake is stored in the cell as text, so 55.5 is compared with "55.5".
                Assert.Equal("55.5", grid.Rows[0].Cells["Stake"].Value);
                Assert.Equal("Away", grid.Rows[1].Cells["bet"].Value);
                // The panel's height grows 19 per grid row on top of 80. With two rows that is 38
                // + 80 = 118.
                Assert.Equal(19 * 2 + 80, Find<Panel>(tab, "pnlDescription").Height);
            }
            finally
            {
                frm.Close();
                frm.Dispose();
            }
        }

        /// <summary>
        /// Every odds format ends as a decimal quote. "2,10" is read with a decimal comma.
        /// "1.234,5" uses the dot as a thousands separator. American -150 gives 1 + 100/150 = 1.67
        /// after rounding, and +150 or 150 gives 1 + 150/100 = 2.5. Fractional "5/2" or "5-2" gives
        /// 1 + 5/2 = 3.5, and "Evens" gives 2. A fraction without a separator gives 0. Asian 0.85
        /// gives 1 + 0.85. The Bet24 form "185" gives 185/100. Empty text gives 0.
        /// </summary>
        [Fact]
        public void ConverterReadsEveryOddsFormat()
        {
            Assert.Equal(2.1, Converter.ConvertToQuote("2,10"));
            Assert.Equal(1234.5, Converter.ConvertToQuote("1.234,5"));
            Assert.Equal(1.67, Converter.ConvertToQuote("-150"));
            Assert.Equal(2.5, Converter.ConvertToQuote("+150"));
            Assert.Equal(2.5, Converter.ConvertToAmericanQuote("150"));
            Assert.Equal(3.5, Converter.ConvertToQuote("5/2"));
            Assert.Equal(3.5, Converter.ConvertToQuote("5-2"));
            Assert.Equal(2, Converter.ConvertToQuote("Evens"));
            Assert.Equal(0, Converter.ConvertToFractionalQuote("5"));
            Assert.Equal(1.85, Converter.ConvertToAsianQuote("0.85"));
            Assert.Equal(1.85, Converter.ConvertToBet24Quote("185"));
            Assert.Equal(0, Converter.ConvertToQuote(""));
        }

        /// <summary>
        /// The base date supplies what a format leaves out: the year, and the whole date when only
        /// a time is given.
        /// </summary>
        [Fact]
        public void ConverterReadsDatesByFormat()
        {
            DateTime baseDate = new DateTime(2024, 3, 10, 8, 0, 0);
            Assert.Equal(new DateTime(2024, 1, 31, 19, 30, 0), Converter.ConvertToDateTime(baseDate, "31/01/2024 19:30", "dd/MM/yyyy hh:mm"));
            // The ordinal "st" is skipped and "pm" adds 12 hours, so 7:30 pm becomes 19:30. At
            // 12:30 pm no hours are added.
            Assert.Equal(new DateTime(2024, 3, 21, 19, 30, 0), Converter.ConvertToDateTime(baseDate, "21st Mar 7:30 pm", "d MMM h:m"));
            Assert.Equal(new DateTime(2024, 3, 21, 12, 30, 0), Converter.ConvertToDateTime(baseDate, "21st Mar 12:30 pm", "d MMM h:m"));
            // The "H+2" suffix shifts the read time by two hours: 23:00 on March 10 becomes 01:00
            // on March 11.
            Assert.Equal(new DateTime(2024, 3, 11, 1, 0, 0), Converter.ConvertToDateTime(baseDate, "23:00", "hh:mm H+2"));
            // With the "SJ" suffix, "1930" with no colon is read as 19:30 on the base date.
            Assert.Equal(new DateTime(2024, 3, 10, 19, 30, 0), Converter.ConvertToDateTime(baseDate, "1930", "hh:mm SJ"));
            // Text that doesn't parse returns the base date unchanged.
            Assert.Equal(baseDate, Converter.ConvertToDateTime(baseDate, "no date", "dd/MM/yyyy"));
        }
    }

    // Arb details from the in-process stand-in, as frmMain opens them; "Open all" and "check" open frmBrowser.
    [Collection("Server")]
    public class BrowserFromArbDetailsTests
    {
        /// <summary>
        /// Looks the control's type up by full name in the Windows Forms assembly and invokes the
        /// non-public handler (OnClick, OnLinkClicked) with the given arguments. This raises the
        /// event as a real click would. A control type that is not from that assembly makes GetType
        /// return null.
        /// </summary>
        private static void Call(Control c, string Method, EventArgs e)
        {
            typeof(Control).Assembly.GetType(c.GetType().FullName).GetMethod(Method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        [Fact]
        public void OpenAllAndCheckOpenOneWindowWithATabPerSiteAndTheSitesSteps()
        {
            // As Program.Main: server calls from a thread with forms on it (see UISynchronizationContext).
            galnonia.Class.UISynchronizationContext.Install();
            // Login returns 1 on success.
            Assert.Equal(1, User.Login("demo", "demo"));
            frmArbsDetails details = null;
            try
            {
                Assert.True(ArbSync.Initialize(Path.GetTempPath()));
                new ArbSync(new System.ComponentModel.Container()).Initialize(60, 60, 500, AppType.NewGrid);
                ArbSync.Start();
                // Asked under the dictionary's lock, as the sync thread fills it meanwhile; one refresh adds all.
                for (int i = 0; i < 200 && ArbSync.AllArbs.GetBasicArbs().Count == 0; i++) System.Threading.Thread.Sleep(50);
                // Stopping the sync keeps later refreshes from changing the arbs while the test
                // reads them.
                ArbSync.Stop();
                // frmMain only for the subscription check after loading (unpaid: nothing to do).
                frmMain main = (frmMain)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(frmMain));
                GC.SuppressFinalize(main);
                details = new frmArbsDetails(main);
                details.Show();
                details.AddNewTab(ArbSync.AllArbs[13], new System.Collections.ArrayList());
                // Takes the first tab page's first control, the details view of arb 13.
                ucArbDetails uc = (ucArbDetails)details.Controls.Find("tabControl1", true)[0].Controls[0].Controls[0];
                Control table = uc.Controls.Find("tlpArb", true)[0];
                // The arb table shows once the details have loaded. This waits at most 500 × 20 ms
                // = 10 s, pumping messages between checks.
                for (int i = 0; i < 500 && !table.Visible; i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                List<LinkLabel> links = new List<LinkLabel>();
                foreach (Control c in table.Controls) if (c is LinkLabel) links.Add((LinkLabel)c);

                // "Open all" opens a single browser window with a tab for each site of the arb,
                // titled with event, league, start and profit.
                Call(links.Find(l => l.Text == "Open all"), "OnClick", EventArgs.Empty);
                List<frmBrowser> windows = new List<frmBrowser>();
                foreach (Form f in System.Windows.Forms.Application.OpenForms) if (f is frmBrowser) windows.Add((frmBrowser)f);
                Assert.Single(windows);
                frmBrowser frm = windows[0];
                Assert.StartsWith("Redford U21 - Blueton U21 || England / U21 League || Starts: ", frm.Text);
                Assert.EndsWith(" || Profit: 0.29", frm.Text);
                TabCtlEx tabs = (TabCtlEx)frm.Controls.Find("tabControl1", true)[0];
                Assert.Equal(new[] { "Bookie North", "Bookie South", "Bookie East" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text.Trim()));
                // Site 3 has no steps: "Loading..." hides.
                Assert.False(frm.GetTab(3).Controls.Find("pnlWorking", true)[0].Visible);

                // The check link tagged 2 adds a third tab, for Bookie North (site 1), to the same
                // window and selects it.
                Call(links.Find(l => l.Text == "check" && l.Tag.Equals(2)), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null));
                Assert.Equal(3, tabs.TabCount);
                Assert.Same(frm.GetTab(1).Parent, tabs.SelectedTab);
                // Site 1 has steps (autologin.xml): "Loading..." stays for the run that a loaded page starts.
                Assert.True(frm.GetTab(1).Controls.Find("pnlWorking", true)[0].Visible);
                Assert.Equal("On Bookie North check following bets:", frm.GetTab(1).Controls.Find("label1", true)[0].Text);

                // A new total stake in the arb details reaches the open tabs.
                TableLayoutPanel tlp = (TableLayoutPanel)table;
                DataGridView grid = (DataGridView)frm.GetTab(3).Controls.Find("dataGridView1", true)[0];
                object before = grid.Rows[0].Cells["Stake"].Value;
                // Writing 200 into the cell at row 5, third column from the right, changes the
                // stake shown in site 3's grid. The new stake equals the text one column further
                // left in that row.
                tlp.GetControlFromPosition(tlp.ColumnCount - 3, 5).Text = "200";
                Assert.NotEqual(before, grid.Rows[0].Cells["Stake"].Value);
                Assert.Equal(tlp.GetControlFromPosition(tlp.ColumnCount - 4, 5).Text, grid.Rows[0].Cells["Stake"].Value);
            }
            finally
            {
                // OpenForms is copied to a list first because closing a form removes it from the
                // collection during the loop.
                foreach (Form f in new List<Form>(System.Windows.Forms.Application.OpenForms.Cast<Form>())) if (f is frmBrowser) f.Close();
                if (details != null) details.Close();
                User.Logout();
            }
        }
    }
}
