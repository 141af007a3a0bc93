/*
 * Drives frmArbsDetails and its ucArbDetails tabs in-process against the shared server from
 * ServerFixture. The constructor must run in this order: install the UI context, initialise
 * ArbSync, log in the demo user, load the arbs once with a short sync run, and make a frmMain that
 * is never constructed to act as the owner. Tests open arbs through AddNewTab, wait for the tab's
 * background load, and then read and set private controls by reflection through F, Call and Cell
 * to check stakes, incomes and profits. A second class checks GetArbDetails' parsing and the
 * server's error replies without any window. Dispose logs out after each test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DorreVia;
using galnonia;
using Xunit;

namespace Galnonia.Tests
{
    // The arb-details window as frmMain opens it (demo, unpaid: arbs up to 1 %), against the in-process
    // stand-in. Data: arb 4 (+ child 5) Over/Under 2.5 at 2.02/2.02 (5: Under at 2.00, site 5), arb 9 correct
    // score 0-0 + Over 0.5, arb 10 half time/full time.
    [Collection("Server")]
    public class ArbDetailsTests : IDisposable
    {
        /// <summary>
        /// Both classes here are in the "Server" collection, so xunit does not run them at the same
        /// time and they share one server instance.
        /// </summary>
        private readonly ServerFixture fx;
        private readonly frmMain main;
        /// <summary>
        /// Made by the first Open and reused for later tabs; Dispose disposes it.
        /// </summary>
        private frmArbsDetails frm;

        public ArbDetailsTests(ServerFixture fx)
        {
            this.fx = fx;
            // Invariant culture so that texts such as "2.02 x 50" and "62.4" below use a dot.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // As Program.Main: server calls from a thread with windows on it (see UISynchronizationContext).
            galnonia.Class.UISynchronizationContext.Install();
            Assert.True(ArbSync.Initialize(Path.GetTempPath()));
            // These tests expect 1 from a successful demo login; everything below needs that
            // session.
            Assert.Equal(1, User.Login("demo", "demo"));
            // As frmMain starts the arbs after the login. The window itself is only the owner the details
            // ask about the subscription (unpaid: nothing to do), left unmade so that none of its handlers
            // stays on ServerProxy's events after the test.
            LoadArbs();
            // GetUninitializedObject makes a frmMain without running its constructor, so it has no
            // controls or handlers; SuppressFinalize stops the finalizer from running on that
            // half-made object.
            main = (frmMain)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(frmMain));
            GC.SuppressFinalize(main);
        }

        private static void LoadArbs()
        {
            // A fresh ArbSync is started and then stopped once the first arbs have arrived, so
            // each test sees a fixed set of arbs.
            new ArbSync(new System.ComponentModel.Container()).Initialize(60, 60, 500, AppType.NewGrid);
            ArbSync.Start();
            // Asked under the dictionary's lock, as the sync thread fills it meanwhile; one refresh adds all.
            Pump(() => ArbSync.AllArbs.GetBasicArbs().Count > 0);
            ArbSync.Stop();
        }

        /// <summary>
        /// xunit calls this after each test; closing the window and logging out lets the next
        /// constructor log in afresh.
        /// </summary>
        public void Dispose()
        {
            if (frm != null) frm.Dispose();
            User.Logout();
        }

        /// <summary>
        /// Polls up to 400 times, 25 ms apart (about 10 s plus the time the events take), and runs
        /// the WinForms message loop each time so that handlers and Invoke calls on this thread can
        /// proceed; the final assert fails the test on a timeout.
        /// </summary>
        private static void Pump(Func<bool> Done)
        {
            for (int i = 0; i < 400 && !Done(); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(25);
            }
            Assert.True(Done());
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and the
        /// call throw, and a wrong T makes the cast throw.
        /// </summary>
        private static T F<T>(object o, string Name)
        {
            return (T)o.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static void Call(object o, string Name, params object[] Args)
        {
            // Runs a private instance method; any exception it throws comes back wrapped in a
            // TargetInvocationException.
            o.GetType().GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, Args);
        }

        /// <summary>Runs a that shows a modal box; closes the box and returns its message.</summary>
        private static string Dialog(Action a)
        {
            // The timer is started before a runs because a modal box blocks a inside its own
            // message loop. The timer ticks on this thread within that loop, reads the text from
            // the box's msgbox_text field or else from a control named lblMessage, and closes the
            // box, which lets a return. Pump then waits in case a returned before any tick.
            string text = null;
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                Form box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (box == null) return;
                FieldInfo fi = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                text = fi != null ? (string)fi.GetValue(box) : box.Controls.Find("lblMessage", true)[0].Text;
                box.Close();
            };
            t.Start();
            a();
            Pump(() => text != null);
            t.Dispose();
            return text;
        }

        /// <summary>
        /// Read again on every use from frm's private tabControl1.
        /// </summary>
        private TabCtlEx Tabs { get { return F<TabCtlEx>(frm, "tabControl1"); } }

        /// <summary>
        /// Makes and shows the window on the first call, adds a tab for the arb, takes the
        /// ucArbDetails from the selected tab, and waits until its bwData worker has finished
        /// loading.
        /// </summary>
        private ucArbDetails Open(Arb a)
        {
            // Again in the test method, where xunit has put its own context in place.
            galnonia.Class.UISynchronizationContext.Install();
            if (frm == null)
            {
                frm = new frmArbsDetails(main);
                frm.Show();
            }
            frm.AddNewTab(a, null);
            ucArbDetails uc = (ucArbDetails)Tabs.SelectedTab.Controls[0];
            Pump(() => !F<System.ComponentModel.BackgroundWorker>(uc, "bwData").IsBusy);
            // Extra passes of the message loop let the updates posted after the load reach the
            // controls before the test reads them.
            for (int i = 0; i < 10; i++) System.Windows.Forms.Application.DoEvents();
            return uc;
        }

        private static Control Cell(ucArbDetails uc, int Col, int Row)
        {
            TableLayoutPanel tlp = F<TableLayoutPanel>(uc, "tlpArb");
            // A negative column counts from the right: with 6 columns, -1 gives 5 and -3 gives 3.
            return tlp.GetControlFromPosition(Col < 0 ? tlp.ColumnCount + Col : Col, Row);
        }

        private static string[] Texts(ucArbDetails uc, string Field)
        {
            // Texts of the controls in a private array field, in array order.
            return F<Control[]>(uc, Field).Select(c => c.Text).ToArray();
        }

        [Fact]
        public void TabsShowTheArbAndItsOutcomesAndClose()
        {
            ucArbDetails uc = Open(ArbSync.AllArbs[4]);
            // The tab title is the arb's profit.
            Assert.Equal("1%", Tabs.TabPages[0].Text.Trim());
            Assert.Equal("Greenville - Whitecastle", F<Label>(uc, "lblEvent").Text);
            Assert.Equal("Total goals\r\nOver 2.5", Cell(uc, 2, 0).Text);
            ComboBox under = (ComboBox)Cell(uc, 3, 1);
            // The Under box lists both sites' bets, best odds first: arb 4's 2.02, then child arb
            // 5's 2.00.
            Assert.Equal(new[] { 2.02, 2.00 }, under.Items.Cast<ArbBetSite>().Select(s => s.Owner.Odds).ToArray());
            Assert.Equal(new[] { "50", "50" }, Texts(uc, "nudSBetStakes"));
            // Rows 8 and 9 hold the two total-goals outcomes; on "≤2" only the Under bet pays,
            // 2.02 × 50.
            Assert.Equal(new[] { "\u22642", "\u22653" }, new[] { Cell(uc, 1, 8).Text, Cell(uc, 1, 9).Text });
            Assert.Equal(new[] { "", "2.02 x 50" }, new[] { Cell(uc, 2, 8).Text, Cell(uc, 3, 8).Text });
            // 2.02 × 50 = 101 on each outcome against 100 staked, so both profits are 1 %.
            Assert.Equal(new[] { "101", "101" }, Texts(uc, "lblSIncomes"));
            Assert.Equal(new[] { "1 %", "1 %" }, Texts(uc, "lblSProfits"));

            Open(ArbSync.AllArbs[9]);
            Open(ArbSync.AllArbs[4]);
            // Opening arb 4 a second time selects its existing tab rather than adding a third one.
            Assert.Equal(2, Tabs.TabCount);
            Assert.Equal(0, Tabs.SelectedIndex);
            Call(frm, "tabControl1_OnClose", Tabs, new CloseEventArgs(0));
            Assert.Equal(1, Tabs.TabCount);
            // Closing the last tab closes or hides the window.
            Call(frm, "tabControl1_OnClose", Tabs, new CloseEventArgs(0));
            Assert.True(frm.IsDisposed || !frm.Visible);

            // A double click on a header, with no row selected, opens nothing.
            using (DorreVia.Windows.Forms.ArbsGridViewVithFilter grid = new DorreVia.Windows.Forms.ArbsGridViewVithFilter())
            {
                // OpenDetails runs against an empty grid put into frmMain's field; the test only
                // needs it not to throw.
                typeof(frmMain).GetField("arbsGridViewVithFilter1", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, grid);
                Call(main, "OpenDetails");
            }
        }

        [Fact]
        public void StakesFollowTheTotalOneStakeAndRounding()
        {
            ucArbDetails uc = Open(ArbSync.AllArbs[4]);
            // The total stake is third from the right on row 5; at equal odds of 2.02, 200 splits
            // as 100/100, and each income is 2.02 × 100 = 202.
            Cell(uc, -3, 5).Text = "200";
            Assert.Equal(new[] { "100", "100" }, Texts(uc, "nudSBetStakes"));
            Assert.Equal(new[] { "202", "202" }, Texts(uc, "lblSIncomes"));

            // Changing one stake keeps the other at 100, so the total becomes 162.4 and the
            // rounding box shows Custom; 62.4 × 2.02 = 126.048, shown as 126.05.
            F<NumericUpDown[]>(uc, "nudSBetStakes")[0].Text = "62.4";
            Assert.Equal(162.4m, ((NumericUpDown)Cell(uc, -3, 5)).Value);
            Assert.Equal("Custom", Cell(uc, -2, 5).Text);
            Assert.Equal(new[] { "202", "126.05" }, Texts(uc, "lblSIncomes"));

            ((ComboBox)Cell(uc, -2, 5)).SelectedIndex = 3;   // 5
            // Rounding to 5 turns 62.4 into 60 and keeps 100, so the total becomes 160.
            Assert.Equal(new[] { 60m, 100m }, Texts(uc, "nudSBetStakes").Select(decimal.Parse).ToArray());
            Assert.Equal(160m, decimal.Parse(Cell(uc, -3, 5).Text));

            // Typed key by key, the window drawn in between: Mono's Value then lags the stakes shown.
            uc = Open(ArbSync.AllArbs[13]);
            // Each step is set and then followed by passes of the message loop, as when a user
            // types.
            foreach (string typed in new[] { "2", "20", "200" })
            {
                Cell(uc, -3, 5).Text = typed;
                for (int i = 0; i < 10; i++) System.Windows.Forms.Application.DoEvents();
            }
            ((ComboBox)Cell(uc, -2, 5)).SelectedIndex = 2;   // 1
            // Arb 13 has three bets, and the total of 200 with rounding 1 splits as 80/59/61.
            Assert.Equal(new[] { 80m, 59m, 61m }, Texts(uc, "nudSBetStakes").Select(decimal.Parse).ToArray());

            // Only a sign typed so far: nothing is worked out, and the next text still is.
            uc = Open(ArbSync.AllArbs[4]);
            Cell(uc, -3, 5).Text = "-";
            Cell(uc, -3, 5).Text = "300";
            // 300 at equal odds splits as 150/150.
            Assert.Equal(new[] { "150", "150" }, Texts(uc, "nudSBetStakes"));
        }

        [Fact]
        public void AnotherBookmakerNarrowsTheArbsAndSetsOddsAndStakes()
        {
            ucArbDetails uc = Open(ArbSync.AllArbs[4]);
            ComboBox under = (ComboBox)Cell(uc, 3, 1);
            Assert.True(under.DropDownWidth > 20);   // the list shows its sites (none measured yet under Mono)
            // Picks the second site's bet (site 5, odds 2.00), and the odds cell on row 4 shows
            // "2".
            under.SelectedIndex = 1;
            Assert.Equal("2", Cell(uc, 3, 4).Text);
            Assert.Equal("102;21,22", uc.EventBetSignature);   // one arb left: arb 5
            // Stakes that even out the incomes: 49.75 × 2.02 = 100.495 and 50.25 × 2.00 = 100.5,
            // both shown as 100.5.
            Assert.Equal(new[] { "49.75", "50.25" }, Texts(uc, "nudSBetStakes"));
            Assert.Equal(new[] { "100.5", "100.5" }, Texts(uc, "lblSIncomes"));
        }

        [Fact]
        public void ForcingAnOutcomeAsksTheStakesAndClearGoesBack()
        {
            ucArbDetails uc = Open(ArbSync.AllArbs[4]);
            ((RadioButton)Cell(uc, -1, 8)).Checked = true;
            Assert.Equal(new[] { "49.5", "50.5" }, Texts(uc, "nudSBetStakes"));
            Assert.Equal(new[] { "2 %", "0 %" }, Texts(uc, "lblSProfits"));

            // Clearing removes the forced outcome and goes back to even stakes with a total of
            // 100.
            Call(uc, "btnClear_Click", null, EventArgs.Empty);
            Assert.False(((RadioButton)Cell(uc, -1, 8)).Checked);
            Assert.Equal(new[] { "50", "50" }, Texts(uc, "nudSBetStakes"));
            Assert.Equal(100m, ((NumericUpDown)Cell(uc, -3, 5)).Value);
        }

        [Fact]
        public void TypedResultsAreExplainedOrRefused()
        {
            ucArbDetails uc = Open(ArbSync.AllArbs[9]);
            Control cell = Cell(uc, 1, 7);
            Button explain = cell.Controls.OfType<Button>().Single();
            // With no score typed, the explain button refuses with a message box.
            Assert.Equal("Please enter Correct score", Dialog(explain.PerformClick));
            cell.Controls.Find("txtFT1", true)[0].Text = "0";
            cell.Controls.Find("txtFT2", true)[0].Text = "0";
            explain.PerformClick();
            // After 0-0, row 9 shows the bet at 10.07 × 10 in column 2, nothing in column 3, an
            // income of 100.7 and a profit of 0.7 %.
            Assert.Equal(new[] { "10 x 10.07", "", "100.7", "0.7 %" }, new[] { 2, 3, -3, -2 }.Select(c => Cell(uc, c, 9).Text).ToArray());

            // arb 10's best outcome pays far over the free limit: a paid login opens it
            fx.Server.Service.MakePaid("demo", DateTime.UtcNow.AddDays(1));
            User.Logout();
            // The login happens while the account is paid, so the session gets full access; the
            // paid date is reset right after so that later tests on the shared server see an
            // unpaid account again.
            Assert.Equal(1, User.Login("demo", "demo"));
            fx.Server.Service.MakePaid("demo", DateTime.MinValue);
            // Reloaded under the paid session so that arb 10 is among the loaded arbs.
            LoadArbs();
            main.IsValidPrevious = User.FullAccess;   // as frmMain's subscription box after this login
            uc = Open(ArbSync.AllArbs[10]);
            cell = Cell(uc, 1, 7);
            explain = cell.Controls.OfType<Button>().Single();
            // Fills the half-time and full-time score boxes of the explain cell.
            Action<string, string, string, string> type = (ht1, ht2, ft1, ft2) =>
            {
                cell.Controls.Find("txtHT1", true)[0].Text = ht1;
                cell.Controls.Find("txtHT2", true)[0].Text = ht2;
                cell.Controls.Find("txtFT1", true)[0].Text = ft1;
                cell.Controls.Find("txtFT2", true)[0].Text = ft2;
            };
            // 2-0 at half time cannot end 1-0, so the box refuses it.
            type("2", "0", "1", "0");
            Assert.Equal("Invalid entry! This result is not posible.", Dialog(explain.PerformClick));
            type("0", "0", "9", "9");
            Assert.Equal("Invalid entry! The result you have entered is implausible.", Dialog(explain.PerformClick));
            type("1", "0", "2", "1");   // 1/1 wins
            explain.PerformClick();
            // Row 9 shows the typed result as "HT | FT", and the winning bet is priced at 3.3.
            Assert.Equal("1-0 | 2-1", Cell(uc, 1, 9).Text);
            Assert.StartsWith("3.3 x ", Cell(uc, 2, 9).Text);
        }

        [Fact]
        public void FavouriteAndDeleteButtonsMarkTheArb()
        {
            ucArbDetails uc = Open(ArbSync.AllArbs[4]);
            F<Button>(uc, "btnFavorite").PerformClick();
            // The favourite flag is set locally at once, while the server learns of it later; the
            // poll below waits for the arb's signature to appear there.
            Assert.True(ArbSync.AllArbs[4].IsFavorite);
            Pump(() => fx.Server.Service.GetFavoritesAndDeleted(User.SessionID).Contains("102;21,22"));
            F<Button>(uc, "btnDelete").PerformClick();
            // Deleting also clears the favourite mark, and the server's first entry changes to a
            // record starting "1,".
            Assert.True(ArbSync.AllArbs[4].IsDeleted);
            Assert.False(ArbSync.AllArbs[4].IsFavorite);
            Pump(() => fx.Server.Service.GetFavoritesAndDeleted(User.SessionID)[0].StartsWith("1,"));   // sent off the UI thread
            F<Button>(uc, "btnDelete").PerformClick();
            // A second delete undoes the first, and the server list goes back to a single entry.
            Assert.False(ArbSync.AllArbs[4].IsDeleted);
            Pump(() => fx.Server.Service.GetFavoritesAndDeleted(User.SessionID).Length == 1);
        }

        [Fact]
        public void AnArbTheServerNoLongerHasHasExpired()
        {
            // Id 99 with bet 24 is unknown to the server, so opening it shows the expired box.
            Arb a = new Arb(99, 99, ArbSync.AllArbs[4].Event, "102;21,2.02,2;24,2.02,3", "21,24", 0.5, 0.5, false);
            Assert.Equal("This arb has expired", Dialog(() => Open(a)));
        }
    }

    // GetArbDetails' reply parsing and error replies, without the window.
    [Collection("Server")]
    public class ArbDetailsRepliesTests
    {
        private readonly ServerFixture fx;

        public ArbDetailsRepliesTests(ServerFixture fx)
        {
            this.fx = fx;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // No login here; each test logs in itself and logs out in finally.
            Assert.True(ArbSync.Initialize(Path.GetTempPath()));
        }

        private static Arb Arb4()
        {
            // Arb 4 rebuilt from event 102 with bets 21 and 22 at 2.02, marked available.
            Arb a = new Arb(4, 4, ArbSync.AllArbs.Events.FindByIdEvent(102, true), "102;21,2.02,2;22,2.02,3", "21,22", 1, 1, false);
            a.IsAvailable = true;
            return a;
        }

        [Fact]
        public void SectionsBecomeArbsStakesSitesAndTheExplanation()
        {
            Assert.Equal(1, User.Login("demo", "demo"));
            try
            {
                new ArbSync(new System.ComponentModel.Container()).Initialize(60, 60, 500, AppType.WindowsForms);
                ArbExplanation ae;
                // The result is keyed by arb id (arb 4 and its child 5), and the explanation comes
                // back through ae.
                Dictionary<long, Arb> arbs = ArbSync.AllArbs.GetArbDetails(Arb4(), out ae);
                Assert.Equal(new long[] { 4, 5 }, arbs.Keys.ToArray());
                Assert.Equal(2.00, arbs[5].ArbBets[22].Odds);
                Assert.Equal(new[] { 49.75, 50.25 }, arbs[5].ArbBets.Values.Select(b => b.Stake).ToArray());
                Assert.Equal(new[] { 5 }, arbs[5].ArbBets[22].Sites.Keys.ToArray());
                // Site links point at the server's HTTP port 8734 under sites/5/.
                Assert.StartsWith("http://127.0.0.1:8734/sites/5/", arbs[5].ArbBets[22].Sites[5].Link);
                Assert.Equal(new[] { 2 }, ae.DeterminismRows.Select(r => r.BetGroup.IdBetGroup).ToArray());
                Assert.Equal(new[] { "\u22642", "\u22653" }, ae.DeterminismMatrixRows.Select(r => r.BetName).ToArray());
                Assert.Equal(new[] { 1, 2 }, ae.OutgoRows.Select(r => r.IdOutgo).ToArray());
                Assert.Equal(new[] { 22, 21 }, ae.OutgoMatrixRows.Select(r => r.Bet.IdBet).ToArray());
            }
            finally
            {
                User.Logout();
            }
        }

        [Fact]
        public void ErrorLogoutAndTrialCountReplies()
        {
            Assert.Equal(1, User.Login("demo", "demo"));
            try
            {
                new ArbSync(new System.ComponentModel.Container()).Initialize(60, 60, 500, AppType.WindowsForms);
                ArbExplanation ae;
                Arb gone = new Arb(99, 99, ArbSync.AllArbs.Events.FindByIdEvent(102, true), "102;21,2.02,2;24,2.02,3", "21,24", 0.5, 0.5, false);
                // For an unknown arb, both the result and the explanation are null.
                Assert.Null(ArbSync.AllArbs.GetArbDetails(gone, out ae));   // "error"
                Assert.Null(ae);

                // With 2 trial arbs, each reply lowers TrialArbs_Remaining by one (1, then 0), and
                // the third call gets nothing.
                fx.Server.Service.SetTrialArbs("demo", 2);
                Assert.NotNull(ArbSync.AllArbs.GetArbDetails(Arb4(), out ae));   // "1$1,..."
                Assert.Equal(1, User.TrialArbs_Remaining);
                Assert.NotNull(ArbSync.AllArbs.GetArbDetails(Arb4(), out ae));
                Assert.Equal(0, User.TrialArbs_Remaining);
                Assert.Null(ArbSync.AllArbs.GetArbDetails(Arb4(), out ae));      // "0$": trial used up
                fx.Server.Service.SetTrialArbs("demo", -1);

                // After a logout on the server side, the next call returns null and clears the
                // local SessionID.
                fx.Server.Service.UserLogout(User.SessionID);
                Assert.Null(ArbSync.AllArbs.GetArbDetails(Arb4(), out ae));      // "logout"
                Assert.Equal("", User.SessionID);
            }
            finally
            {
                // Restored in finally so that a failed assert leaves no trial limit for other
                // tests; logs out only if a session is still open.
                fx.Server.Service.SetTrialArbs("demo", -1);
                if (User.SessionID != "") User.Logout();
            }
        }
    }
}
