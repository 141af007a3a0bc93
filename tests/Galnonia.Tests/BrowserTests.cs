using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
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
        private static BetSiteData Bet(int IdSite, long IdSiteEventOdds, string BetName, double Stake, double Odds)
        {
            if (!ArbSync.AllSites.ContainsKey(IdSite))
                ArbSync.AllSites[IdSite] = new BookieSite("", IdSite + "!Site" + IdSite + "!http://127.0.0.1:1/");
            ArbBetSite abs = new ArbBetSite(null, IdSite);
            abs.SetArbBetSiteData(IdSiteEventOdds, BetName, "Match Result", "http://127.0.0.1:1/e", "1", "A v B", "1", "Soccer", "1", "League", "b" + IdSiteEventOdds);
            return new BetSiteData(abs, Stake, Odds);
        }

        private static T Find<T>(Control c, string Name) where T : Control
        {
            return (T)c.Controls.Find(Name, true)[0];
        }

        [Fact]
        public void TabsPerSiteAreReusedShowTheBetsAndTheSavedLogin()
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RalvaRen", "LoginData.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Delete(file + ".bak");
            if (File.Exists(file)) File.Move(file, file + ".bak");
            frmBrowser frm = new frmBrowser("5;11,12,13", "A v B || League || Profit: 2");
            try
            {
                DataSet ds = Settings.GetLoginData();
                ds.Tables[0].Rows.Add(901, "user", "secret", true);
                Settings.SaveLoginData(ds);
                frm.SetCheckBetList(new List<SiteBetCheck> { new SiteBetCheck(1, 901, 11), new SiteBetCheck(3, 902, 13) });
                frm.Show();
                frm.addNewTab("http://127.0.0.1:1/e", "Site901 (2 bets)", new List<BetSiteData> { Bet(901, 1, "Home", 40, 2.5), Bet(901, 2, "Draw", 30, 3.4) }, 901, true);
                frm.addNewTab("http://127.0.0.1:1/e", "Site902", new List<BetSiteData> { Bet(902, 3, "Away", 30, 3.3) }, 902, true);
                ucBrowser tab = frm.GetTab(901);
                frm.addNewTab("http://127.0.0.1:1/e", "Site901", new List<BetSiteData> { Bet(901, 1, "Home", 50, 2.5) }, 901, true);
                System.Windows.Forms.Application.DoEvents();

                TabCtlEx tabs = Find<TabCtlEx>(frm, "tabControl1");
                Assert.Equal(2, tabs.TabCount);
                Assert.Same(tab, frm.GetTab(901));
                Assert.Same(tab.Parent, tabs.SelectedTab);
                Assert.Null(frm.GetTab(903));
                Assert.Equal("Site901", tabs.TabPages[0].Text.Trim());
                Assert.Equal("On Site902 check following bets:", Find<Label>(frm.GetTab(902), "label1").Text);
                Assert.Equal("A v B || League || Profit: 2", Find<Label>(tab, "lblEvent").Text);
                Assert.Equal(1, Find<DataGridView>(tab, "dataGridView1").RowCount);
                Assert.Equal("user", typeof(ucBrowser).GetField("UserName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tab));
                Assert.Equal("", typeof(ucBrowser).GetField("UserName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm.GetTab(902)));
                // No stand-in server here: no steps, so the "Loading..." panel is hidden.
                Assert.False(Find<Panel>(tab, "pnlWorking").Visible);
                Assert.False(frm.btnBack.Enabled);

                frm.SetArbInfo(3, 2);
                List<SiteBetCheck> checks = (List<SiteBetCheck>)typeof(frmBrowser).GetField("liCheckBets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
                Assert.Equal(new[] { -1, 2 }, checks.ConvertAll(c => c.Value));
            }
            finally
            {
                frm.Close();
                frm.Dispose();
                File.Delete(file);
                if (File.Exists(file + ".bak")) File.Move(file + ".bak", file);
            }
        }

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
                Assert.Equal("55.5", grid.Rows[0].Cells["Stake"].Value);
                Assert.Equal("Away", grid.Rows[1].Cells["bet"].Value);
                Assert.Equal(19 * 2 + 80, Find<Panel>(tab, "pnlDescription").Height);
            }
            finally
            {
                frm.Close();
                frm.Dispose();
            }
        }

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

        [Fact]
        public void ConverterReadsDatesByFormat()
        {
            DateTime baseDate = new DateTime(2024, 3, 10, 8, 0, 0);
            Assert.Equal(new DateTime(2024, 1, 31, 19, 30, 0), Converter.ConvertToDateTime(baseDate, "31/01/2024 19:30", "dd/MM/yyyy hh:mm"));
            Assert.Equal(new DateTime(2024, 3, 21, 19, 30, 0), Converter.ConvertToDateTime(baseDate, "21st Mar 7:30 pm", "d MMM h:m"));
            Assert.Equal(new DateTime(2024, 3, 11, 1, 0, 0), Converter.ConvertToDateTime(baseDate, "23:00", "hh:mm H+2"));
            Assert.Equal(new DateTime(2024, 3, 10, 19, 30, 0), Converter.ConvertToDateTime(baseDate, "1930", "hh:mm SJ"));
            Assert.Equal(baseDate, Converter.ConvertToDateTime(baseDate, "no date", "dd/MM/yyyy"));
        }
    }
}
