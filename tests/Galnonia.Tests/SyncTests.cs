/*
 * Runs login, arb refreshes, connection loss and return, forced logout and error logging through
 * the program's static classes against the in-process server from ServerFixture. It then tests
 * ArbDictionary, the bookie filter, bet lookups and TimeConverter directly. xUnit builds one
 * instance per test, so the constructor's ArbSync.Initialize runs before each test and Dispose
 * closes any session left open. LogIn logs in, builds the arb dictionary and does one Refresh.
 * Refresh runs ArbSync's private timer callback on a worker thread while the test thread pumps
 * messages. Data changes go through WriteData, and each test restores the original text in a
 * finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using DorreVia;
using DorreVia.MBWCF;
using DorreVia.Windows.Forms;
using Xunit;

namespace Galnonia.Tests
{
    // Issue 3: login, the live arb list and its refresh, the connection, the server's logout and the log,
    // through the program's classes against the in-process stand-in; then the rules they rest on.
    [Collection("Server")]
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// The collection fixture, so every test here shares one server and one copy of the data
        /// file.
        /// </summary>
        private readonly ServerFixture fx;
        /// <summary>
        /// Static so timestamps keep rising across tests: each write lands one minute later than
        /// the one before, at now + 1, + 2, and so on.
        /// </summary>
        private static int edits;

        public SyncTests(ServerFixture Fixture)
        {
            fx = Fixture;
            // As frmLogin starts: the log folder and the start data (sports, bookmakers, bet groups).
            Assert.True(ArbSync.Initialize(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + ConfigurationManager.AppSettings["LogDir"]));
        }

        /// <summary>
        /// An empty SessionID means no session is open, so Logout runs only after a successful
        /// login.
        /// </summary>
        public void Dispose()
        {
            if (User.SessionID != "")
                User.Logout();
        }

        // ArbSync's timer callback, run once off the test thread as the timer runs it, while this thread
        // pumps messages as the program's UI thread does (a grid made here gives it a WinForms context).
        private static void Refresh()
        {
            Exception error = null;
            Thread t = new Thread(() =>
            {
                // Reflection wraps the callback's exceptions in TargetInvocationException. It is
                // caught here because an unhandled exception on a worker thread ends the process
                // instead of failing the test. The null is the timer state argument.
                try { typeof(ArbSync).GetMethod("Refresh", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null }); }
                catch (Exception ex) { error = ex; }
            });
            t.Start();
            // Joining in 20 ms slices with DoEvents between runs anything the callback posts to
            // this thread while the test waits.
            while (!t.Join(20))
                System.Windows.Forms.Application.DoEvents();
            Assert.Null(error);
        }

        // As frmMain starts after the login: the arb dictionary, then one refresh.
        private static void LogIn()
        {
            Assert.Equal(1, User.Login("demo", "demo"));
            new ArbSync(new Container()).Initialize(60, 60, 500, AppType.NewGrid);
            Refresh();
        }

        private static ArbsGridViewVithFilter Grid()
        {
            ArbsGridViewVithFilter g = new ArbsGridViewVithFilter();
            // Without the new-row placeholder, the grid holds only the filter row and data rows.
            g.AllowUserToAddRows = false;
            g.DataSource = ArbSync.AllArbs;
            // Descending MinProfit is the order AssertGridShowsBasicArbs checks.
            g.Sort(g.Columns["MinProfit"], ListSortDirection.Descending);
            return g;
        }

        // The grid (row 0 holds the filter controls) shows each root's basic arb once, by profit, with its availability.
        private static void AssertGridShowsBasicArbs(ArbsGridViewVithFilter g)
        {
            // Ten pumps 20 ms apart let pending grid updates land before rows are read.
            for (int i = 0; i < 10; i++, Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();
            List<DataGridViewRow> rows = g.Rows.Cast<DataGridViewRow>().Skip(1).ToList();
            // Each arb becomes one string of name, profit and availability, and both sides are
            // sorted, so this compares contents only; order is checked separately below.
            Assert.Equal(ArbSync.AllArbs.GetBasicArbs().Select(a => a.EventName + a.MinProfit + a.IsAvailable).OrderBy(x => x),
                rows.Select(r => "" + r.Cells["EventName"].Value + r.Cells["MinProfit"].Value + r.Cells["IsAvailable"].Value).OrderBy(x => x));
            List<double> profits = rows.Select(r => (double)r.Cells["MinProfit"].Value).ToList();
            Assert.Equal(profits.OrderByDescending(p => p), profits);
        }

        private void WriteData(string Text)
        {
            File.WriteAllText(fx.DataFile, Text);
            // Moving the timestamp into the future guarantees a changed write time even for two
            // writes within the same clock tick.
            File.SetLastWriteTimeUtc(fx.DataFile, DateTime.UtcNow.AddMinutes(++edits));
        }

        /// <summary>
        /// Shared by every NewArb, so all of them belong to event 101.
        /// </summary>
        private static readonly Event Ev = new Event(null, 101, null, "A - B", "League", DateTime.Now);

        // An arb of event 101 on bets 11 and 12 at the sites "a/b".
        private static Arb NewArb(long IdArb, long IdParent, string Sites, double Profit)
        {
            string[] s = Sites.Split('/');
            // Profit is passed as both minimum and maximum profit.
            return new Arb(IdArb, IdParent, Ev, "101;11,2.1," + s[0] + ";12,2.2," + s[1], "11,12", Profit, Profit, false);
        }

        #region Jobs
        [Fact]
        public void LoginOpensASessionOnlyForTheRightPasswordOfAnActivatedUser()
        {
            // A wrong password gives -1 and a user who is not activated gives -2; neither opens a
            // session.
            Assert.Equal(-1, User.Login("demo", "wrong"));
            Assert.Equal(-2, User.Login("newbie", "newbie"));
            Assert.Equal("", User.SessionID);
            Assert.Equal(1, User.Login("demo", "demo"));
            Assert.NotEqual("", User.SessionID);
        }

        [Fact]
        public void GridListsEachRootsBasicArbByProfitOverTheFreeLimitUnavailable()
        {
            LogIn();
            List<Arb> basic = ArbSync.AllArbs.GetBasicArbs();
            // The copied data file holds nine root arbs.
            Assert.Equal(9, ArbSync.AllArbs.RootArbsCount);
            Assert.All(basic, a => Assert.True(a.IsRootArb));
            // An arb is available exactly when its minimum profit is at most 1 and its maximum is
            // NaN or at most 1, matching the limit of 1 that ServerTests shows for this unpaid
            // user.
            Assert.All(basic, a => Assert.Equal(a.MinProfit <= 1 && (double.IsNaN(a.MaxProfit) || a.MaxProfit <= 1), a.IsAvailable));
            // The data must contain both kinds, or the availability rule above would pass
            // trivially.
            Assert.Contains(basic, a => a.IsAvailable);
            Assert.Contains(basic, a => !a.IsAvailable);
            using (ArbsGridViewVithFilter g = Grid())
                AssertGridShowsBasicArbs(g);
        }

        [Fact]
        public void DataFileChangeShowsInTheGridAtTheNextRefresh()
        {
            LogIn();
            string data = File.ReadAllText(fx.DataFile);
            double profit4 = ArbSync.AllArbs[4].MinProfit;
            using (ArbsGridViewVithFilter g = Grid())
            {
                try
                {
                    // Arb 8 removed, arb 4's odds raised, child 12 made a root, arb 14 added.
                    int from = data.IndexOf("<arb id=\"8\""), to = data.IndexOf("<arb id=\"9\"");
                    // Cutting from arb 8's tag to arb 9's tag removes arb 8 whole. Bet 22 going
                    // from 2.02 to 2.10 raises arb 4's profit, and dropping arb 12's parent
                    // attribute makes it a root.
                    WriteData(data.Remove(from, to - from).Replace("<bet id=\"22\" odds=\"2.02\"", "<bet id=\"22\" odds=\"2.10\"")
                        .Replace("<arb id=\"12\" parent=\"11\"", "<arb id=\"12\"")
                        .Replace("</arbs>", "<arb id=\"14\" event=\"104\"><bet id=\"11\" odds=\"2.2\" sites=\"1\" /><bet id=\"12\" odds=\"3.9\" sites=\"2\" /><bet id=\"13\" odds=\"4.6\" sites=\"3\" /></arb></arbs>"));
                    Refresh();
                    Assert.Null(ArbSync.AllArbs.Find(8));
                    Assert.True(ArbSync.AllArbs[4].MinProfit > profit4);
                    Assert.True(ArbSync.AllArbs[12].IsRootArb);
                    Assert.True(ArbSync.AllArbs[14].IsRootArb);
                    // Arb 8 being a root, the count goes 9 − 1 + 1 (arb 12) + 1 (arb 14) = 10.
                    Assert.Equal(10, ArbSync.AllArbs.RootArbsCount);
                    AssertGridShowsBasicArbs(g);
                }
                finally
                {
                    // The rewrite bumps the timestamp again, so the server reads the original data
                    // back.
                    WriteData(data);
                }
            }
        }

        [Fact]
        public void StoppedServerTurnsTheConnectionOffAndItsRestartBackOnWithTheSession()
        {
            LogIn();
            Arb first = ArbSync.AllArbs[1];
            ManualResetEvent lost = new ManualResetEvent(false), back = new ManualResetEvent(false);
            // The events may fire on another thread, so the handlers only set wait handles, which
            // the test waits on for up to five seconds.
            ServerProxy.NoArgsDelegate onLost = () => lost.Set(), onBack = () => back.Set();
            ServerProxy.ServerConnectionLost += onLost;
            ServerProxy.ServerConnectionEstablished += onBack;
            try
            {
                // With the server stopped, the next Refresh fails its call; the assertions expect
                // the proxy to go disconnected and raise ServerConnectionLost.
                fx.Server.Stop();
                try
                {
                    Refresh();
                    Assert.False(ServerProxy.IsConnected);
                    Assert.True(lost.WaitOne(5000));
                }
                finally
                {
                    // Restarted in a finally so later tests in the collection still find a server
                    // when an assertion here fails.
                    fx.Start();
                }
                Refresh();
                Assert.True(ServerProxy.IsConnected);
                Assert.True(back.WaitOne(5000));
                // Still logged in; the restarted server's new arb session sent every arb again.
                Assert.NotEqual("", User.SessionID);
                // A different object for arb 1 shows the arbs were rebuilt from a full resend, not
                // kept.
                Assert.NotSame(first, ArbSync.AllArbs[1]);
                Assert.Equal(9, ArbSync.AllArbs.RootArbsCount);
            }
            finally
            {
                // The events are static, so the handlers are removed to keep them from outliving
                // the test.
                ServerProxy.ServerConnectionLost -= onLost;
                ServerProxy.ServerConnectionEstablished -= onBack;
            }
        }

        [Fact]
        public void LoginElsewhereLogsThisSessionOutAtTheNextRefresh()
        {
            LogIn();
            // Logs the same user in directly on the server's service under another application id,
            // which ends this session at the next Refresh.
            fx.Server.Service.UserLogin_New("elsewhere", "", "", "demo", "demo");
            string message = null;
            ManualResetEvent raised = new ManualResetEvent(false);
            User.LoguoutDelegate handler = e => { message = e.Message; raised.Set(); };
            User.UserLoggedOut += handler;
            try
            {
                Refresh();
                Assert.True(raised.WaitOne(5000));
                Assert.Equal("You have been logged in from another computer.", message);
                Assert.Equal("", User.SessionID);
            }
            finally
            {
                User.UserLoggedOut -= handler;
            }
        }

        [Fact]
        public void ErrorsAreWrittenToTheLogFolder()
        {
            string mark = Guid.NewGuid().ToString("N");
            // The unique mark picks out this call's entry in a daily file that other runs may
            // share.
            Log.LogError(mark, new InvalidOperationException("boom"));
            string text = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "RalvaRen", "Log", "Error_" + DateTime.Now.ToString("yyyyMMdd") + ".log"));
            Assert.Contains(mark, text);
            Assert.Contains("InvalidOperationException: boom", text);
        }
        #endregion

        #region Rules
        // A server that answers the login with too few fields.
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
        public class ShortLoginService : Stubs.Server.MBWCFService, IMBWCF
        {
            /// <summary>
            /// Reads the same data file as the fixture's server, with an empty second argument.
            /// </summary>
            public ShortLoginService(string DataFile) : base(DataFile, "") { }

            /// <summary>
            /// The class lists IMBWCF itself, so the interface maps to this hiding method, not the
            /// base one, and the login reply has a single field.
            /// </summary>
            public new string[] UserLogin_New(string ApplicationID, string AppSessionID, string AppVersion, string Username, string Password)
            {
                return new string[] { "" };
            }
        }

        [Fact]
        public void LoginWithoutServerIsMinus100AndWithAShortReplyMinus5()
        {
            // With nothing listening, Login answers -100.
            fx.Server.Stop();
            try
            {
                Assert.Equal(-100, User.Login("demo", "demo"));
                // Hosts the short-reply service on the fixture's own address so the program's
                // proxy reaches it unchanged.
                ServiceHost host = new ServiceHost(new ShortLoginService(fx.DataFile));
                host.AddServiceEndpoint(typeof(IMBWCF), new BasicHttpBinding(), fx.Server.WcfAddress);
                host.Open();
                try
                {
                    Assert.Equal(-5, User.Login("demo", "demo"));
                }
                finally
                {
                    host.Close();
                }
                // Neither failed login may leave a session behind.
                Assert.Equal("", User.SessionID);
            }
            finally
            {
                fx.Start();
            }
        }

        [Fact]
        public void UpdateParksOrphansUntilTheirRootComesAndMovesArbsToNewParents()
        {
            ArbDictionary d = new ArbDictionary();
            List<Arb> added = new List<Arb>(), deleted = new List<Arb>();
            d.BasicArbsChanged += (s, e) => { added.AddRange(e.NewBasicArbs); deleted.AddRange(e.BasicArbsToDelete); };
            // Arb 2 names parent 1, which is unknown yet, so it waits in dctOrphans under 1 and
            // counts as no root.
            d.Update(null, new Collection<Arb> { NewArb(2, 1, "1/2", 2) }, null);
            Assert.Equal(0, d.RootArbsCount);
            Assert.Equal(2, d.dctOrphans[1].Single().IdArb);

            Arb root = NewArb(1, 0, "1/2", 3);
            // Root 1 adopts the waiting arb 2. Its children sort by profit descending: 5 (2.5), 2
            // (2), 3 (1). Only the root's basic arb is reported as added.
            d.Update(null, new Collection<Arb> { root, NewArb(3, 1, "3/4", 1), NewArb(5, 1, "3/4", 2.5) }, null);
            Assert.False(d.dctOrphans.ContainsKey(1));
            Assert.Equal(new long[] { 5, 2, 3 }, root.Children.Select(a => a.IdArb));
            Assert.Equal(new[] { root }, added);

            // 3 becomes a root (its own id), 2 moves under it.
            d.Update(null, null, new Dictionary<long, ArrayList> { { 3, new ArrayList { 3L, 2L } } });
            // The roots are now 1 and 3, and the new root's basic arb is the latest one added.
            Assert.Equal(2, d.RootArbsCount);
            Assert.Equal(new long[] { 2 }, d[3].Children.Select(a => a.IdArb));
            Assert.Equal(new long[] { 5 }, root.Children.Select(a => a.IdArb));
            Assert.Same(d[3], added.Last());

            // A removed root leaves its children waiting; the root sent again adopts them.
            d.Update(new Collection<long> { 3 }, null, null);
            Assert.Equal(3, deleted.Single().IdArb);
            Assert.Equal(2, d.dctOrphans[3].Single().IdArb);
            // Arb 3 sent again as a root picks up the waiting arb 2.
            d.Update(null, new Collection<Arb> { NewArb(3, 0, "3/4", 1) }, null);
            Assert.Same(d[3], d[2].ParentArb);
            Assert.Equal(2, d.RootArbsCount);

            // A root moved under another leaves the roots and its basic arb goes; its children wait under its id.
            Arb three = d[3];
            d.Update(null, null, new Dictionary<long, ArrayList> { { 1, new ArrayList { 3L } } });
            Assert.Equal(1, d.RootArbsCount);
            Assert.Contains(three, root.Children);
            Assert.Same(three, deleted.Last());
            Assert.Equal(2, d.dctOrphans[3].Single().IdArb);

            // An arb passes on its event's changes, which are made when listeners hear of them.
            Event ev = new Event(null, 102, null, "C - D", "League", DateTime.Now);
            Arb onEv = new Arb(9, 0, ev, "102;11,2.1,1;12,2.2,2", "11,12", 1, 1, false);
            string heard = null;
            onEv.PropertyChanged += (s, e) => heard = e.PropertyName + " " + onEv.EventName;
            ev.Name = "C - E";
            Assert.Equal("EventName C - E", heard);
        }

        [Fact]
        public void BasicArbIsTheRootOrElseTheBestChildPassingTheBookieFilter()
        {
            ArbDictionary d = new ArbDictionary();
            // The root is at sites 1 and 2 with profit 3, the child at 3 and 4 with profit 2, and
            // low at 1 and 5 with profit 1.
            Arb root = NewArb(1, 0, "1/2", 3), child = NewArb(2, 1, "3/4", 2), low = NewArb(3, 1, "1/5", 1);
            d.Update(null, new Collection<Arb> { root, low, child }, null);
            Assert.Same(root, root.BasicArb);
            // The first list forbids sites and the second requires them. Forbidding 1 drops root
            // and low, leaving the child. Requiring 5 leaves only low. Forbidding and requiring 5
            // leaves nothing, because low's bet at site 5 has no other site.
            d.SetBookieFilter(new ArrayList { 1 }, null);
            Assert.Same(child, root.BasicArb);
            d.SetBookieFilter(null, new ArrayList { 5 });
            Assert.Same(low, root.BasicArb);
            d.SetBookieFilter(new ArrayList { 5 }, new ArrayList { 5 });
            Assert.Null(root.BasicArb);
            Assert.Empty(d.GetBasicArbs());

            // Clearing reports the basic arbs shown, not their roots.
            d.SetBookieFilter(new ArrayList { 1 }, null);
            List<Arb> gone = new List<Arb>();
            d.BasicArbsChanged += (s, e) => gone.AddRange(e.BasicArbsToDelete);
            d.Clear();
            Assert.Equal(new[] { child }, gone);

            // A bet passes with one allowed site; a must-have site counts even when forbidden.
            Arb a = new Arb(4, 0, Ev, "101;11,2.1,1,2;13,2.2,3", "11,13", 1, 1, false);
            // Bet 11 is at sites 1 and 2, bet 13 at site 3. Forbidding 1 still leaves site 2 for
            // bet 11, but forbidding 1 and 2 leaves it none. Requiring 4, which no bet has, fails.
            Assert.True(a.CheckBookieFilter(new ArrayList { 1 }, null));
            Assert.False(a.CheckBookieFilter(new ArrayList { 1, 2 }, null));
            Assert.True(a.CheckBookieFilter(new ArrayList { 1 }, new ArrayList { 1, 3 }));
            Assert.False(a.CheckBookieFilter(null, new ArrayList { 4 }));
        }

        [Fact]
        public void BetRecordsNeedFiveFieldsAKnownGroupAndAKnownId()
        {
            // An empty collection throws for any id, and the loaded collection throws for an id
            // the data lacks.
            Assert.Throws<KeyNotFoundException>(() => new BetCollection().FindById(12));
            Assert.Throws<KeyNotFoundException>(() => ArbSync.Bets.FindById(999));
            string data = File.ReadAllText(fx.DataFile);
            try
            {
                // An extra '!' in bet 21's name changes its record's field count, so FindById
                // throws InvalidOperationException instead of returning the bet.
                WriteData(data.Replace("name=\"Over 2.5\"", "name=\"Over!2.5\""));
                Assert.Throws<InvalidOperationException>(() => ArbSync.Bets.FindById(21));
            }
            finally
            {
                WriteData(data);
            }
        }

        [Fact]
        public void ServerTimesAreReadAndShiftedByTheClocksDifference()
        {
            // Surrounding spaces are ignored and the yyyy-MM-dd HH:mm:ss form parses, while a
            // dotted day-first form throws FormatException.
            DateTime t = TimeConverter.DateFromString(" 2024-03-05 17:45:10 ");
            Assert.Equal(new DateTime(2024, 3, 5, 17, 45, 10), t);
            Assert.Throws<FormatException>(() => TimeConverter.DateFromString("05.03.2024 17:45"));
            // Sets the server clock 127 minutes behind local. With false, times shift by whole
            // hours (127 → 120); with true, by the exact difference, allowing for time passing
            // during the test.
            TimeConverter.SetServerTime(DateTime.Now.AddMinutes(-127));
            try
            {
                Assert.Equal(t.AddMinutes(120), TimeConverter.GetLocalTimeFromServerTime(t, false));
                Assert.InRange((TimeConverter.GetLocalTimeFromServerTime(t, true) - t).TotalMinutes, 126.9, 127.1);
            }
            finally
            {
                // TimeConverter's offset is static, so it is set back to no difference for later
                // tests.
                TimeConverter.SetServerTime(DateTime.Now);
            }
        }
        #endregion
    }
}
