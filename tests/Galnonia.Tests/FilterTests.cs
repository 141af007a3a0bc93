/*
 * Tests the arb grid's filters and the filter rules behind them. The Jobs tests log in and fill
 * ArbSync.AllArbs through one call of ArbSync's private Refresh. They bind ArbsGridViewVithFilter
 * to it, drive the header filter controls, and compare the grid's rows with the basic arbs a
 * predicate admits. Because the program saves marks and filters on its own threads, AssertStored
 * and AssertMarked poll the server until its lists settle. The Rules tests check ArbFilter,
 * Arb.CheckBookieFilter, the default rule of BookieFilters, the filter row's sort order,
 * FDBindingList and FilterControl's value comparison. Most of the arbs there are built locally by
 * NewArb. Each test runs on a new instance, whose constructor initializes ArbSync and whose
 * Dispose logs out if a session is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using DorreVia;
using DorreVia.Windows.Forms;
using galnonia;
using Xunit;

namespace Galnonia.Tests
{
    // Issue 4: the grid's header filters, favourite and hidden arbs, the bookie filter and saved filters, through
    // the grid, ArbDictionary and BookieFilters logged in to the in-process stand-in as demo; then their rules.
    // Marks and filters a test makes on the stand-in are taken back before it ends.
    [Collection("Server")]
    public class FilterTests : IDisposable
    {
        public FilterTests()
        {
            // The log folder is ApplicationData joined with LogDir from the config file.
            // Initialize must return true.
            Assert.True(ArbSync.Initialize(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + ConfigurationManager.AppSettings["LogDir"]));
        }

        public void Dispose()
        {
            // An empty SessionID means no session is open, so a test that already logged out is
            // not logged out again.
            if (User.SessionID != "")
                User.Logout();
        }

        // As frmMain starts after the login: the arb dictionary and saved filters, one refresh (ArbSync's timer callback).
        private static void LogIn(string Name)
        {
            // The password is the user name. Login returns 1 on success.
            Assert.Equal(1, User.Login(Name, Name));
            new ArbSync(new System.ComponentModel.Container()).Initialize(60, 60, 500, AppType.NewGrid);
            // Refresh is private and static. It is invoked once with a null state, as a timer
            // callback would be, so the arbs load without starting the sync timer.
            typeof(ArbSync).GetMethod("Refresh", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null });
        }

        private static ArbsGridViewVithFilter Grid()
        {
            LogIn("demo");
            ArbsGridViewVithFilter g = new ArbsGridViewVithFilter();
            // Without the new-row line, the only extra row is the filter row at index 0, which
            // AssertRows skips.
            g.AllowUserToAddRows = false;
            g.DataSource = ArbSync.AllArbs;
            Pump();
            return g;
        }

        // As Program.Main: server calls from a thread with windows on it (see UISynchronizationContext).
        private static void NoWindowContext()
        {
            galnonia.Class.UISynchronizationContext.Install();
        }

        // The grid marshals its changes through its dispatcher: let them run.
        private static void Pump()
        {
            // Ten passes of DoEvents, 20 ms apart, about 200 ms in all.
            for (int i = 0; i < 10; i++, Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();
            // Creating controls and pumping messages can install Windows Forms' own
            // synchronization context on this thread; installing again puts the program's context
            // back.
            NoWindowContext();
        }

        // The program saves filters on threads of their own: the stand-in's list settles.
        private static void AssertStored(params string[] Expected)
        {
            string[] got = null;
            // Polls up to 100 × 50 ms = 5 s until the stored list equals Expected in order. The
            // final assert shows the last list read. Each entry reads
            // name!default!forbidden!must-have!start offset!max bets!min profit!max profit, e.g.
            // "Main!True!5!!-1!3!0!100".
            for (int i = 0; i < 100 && !(got = ServerProxy.UserFilterGet(User.SessionID)).SequenceEqual(Expected); i++)
                Thread.Sleep(50);
            Assert.Equal(Expected, got);
        }

        // The program marks arbs on threads of its own: the stand-in's marks settle.
        private static void AssertMarked(int Hidden, int Favourites)
        {
            string[] got = null;
            for (int i = 0; i < 100; i++, Thread.Sleep(50))
            {
                got = ServerProxy.GetFavoritesAndDeleted(User.SessionID);
                // The first element starts with the hidden count and a comma, and the rest hold
                // one element per marked arb. For AssertMarked(1, 1), the first element must start
                // with "1," and 1 + 1 + 1 = 3 elements must be returned.
                if (got[0].StartsWith(Hidden + ",") && got.Length - 1 - Hidden == Favourites) return;
            }
            // On timeout, this fails with the expected "hidden,favourites" against the last first
            // element and element count read.
            Assert.Equal(Hidden + "," + Favourites, got[0] + " " + (got.Length - 1));
        }

        private static T Inner<T>(ArbsGridViewVithFilter g, string Column, string Name) where T : Control
        {
            // GetByColumnName returns the column's header filter control, and the named part is
            // found anywhere inside it.
            return (T)g.GetByColumnName(Column).Controls.Find(Name, true)[0];
        }

        // The grid's rows are exactly the basic arbs that Keep admits, and the count says so.
        private static void AssertRows(ArbsGridViewVithFilter g, Func<Arb, bool> Keep)
        {
            Pump();
            // Both sides are sorted by id, so the grid's row order doesn't matter, and row 0, the
            // filter row, is left out.
            Assert.Equal(ArbSync.AllArbs.GetBasicArbs().Where(Keep).Select(a => a.IdArb).OrderBy(x => x),
                g.Rows.Cast<DataGridViewRow>().Skip(1).Select(r => g.GetByRow(r).IdArb).OrderBy(x => x));
            // FilteredCount must equal the arb rows, excluding the filter row.
            Assert.Equal(g.Rows.Count - 1, g.FilteredCount);
        }

        #region Jobs
        [Fact]
        public void HeaderFiltersNarrowTheGridAndResetClearsThem()
        {
            using (ArbsGridViewVithFilter g = Grid())
            {
                int filtered = 0;
                // Counts GridFiltered events, which must fire at least once while the filters
                // change.
                g.GridFiltered += () => filtered++;
                AssertRows(g, a => true);
                // "GREEN" keeps the Greenville events, so the name filter matches a prefix
                // regardless of case.
                Inner<TextBox>(g, "EventName", "txtFilter").Text = "GREEN";
                AssertRows(g, a => a.EventName.StartsWith("Greenville"));
                // The header's Text mirrors the text typed into its filter.
                Assert.Equal("GREEN", g.GetByColumnName("EventName").Text);
                Inner<TextBox>(g, "Path", "txtFilter").Text = "Primera";
                Inner<TextBox>(g, "MinProfit", "txtFrom").Text = "1.2";
                AssertRows(g, a => a.EventName.StartsWith("Greenville") && a.MinProfit >= 1.2);
                Assert.True(filtered > 0);

                ((LinkButton)g.GetByColumnName("IsAvailable")).llCommand_LinkClicked(null, null);
                AssertRows(g, a => true);
                Assert.Equal(new[] { "", "", "" }, new[] { Inner<TextBox>(g, "EventName", "txtFilter").Text,
                    Inner<TextBox>(g, "Path", "txtFilter").Text, Inner<TextBox>(g, "MinProfit", "txtFrom").Text });

                // Event type 2 leaves only the one arb of that type.
                g.GetByColumnName("EventTypeIcon").FilterValue = ArbSync.AllEventTypes.GetById(2);
                AssertRows(g, a => a.EventName == "A. Server - B. Volley");
                g.GetByColumnName("EventTypeIcon").ResetFilterValue();
                Inner<ComboBox>(g, "Starts", "cbDDLFilter").SelectedIndex = 1; // Next 24 hours
                AssertRows(g, a => a.Starts < DateTime.Now.AddDays(1));
                // This checkbox keeps middles only, as the final rows show.
                Inner<CheckBox>(g, "MaxProfit", "chkFilter").Checked = true;
                Inner<TextBox>(g, "MinProfit", "txtTo").Text = "2";
                // A lone "-" is accepted in both bound boxes, so a negative number can be typed.
                Inner<TextBox>(g, "MinProfit", "txtFrom").Text = "-"; // a negative bound is typed sign first
                Inner<TextBox>(g, "MinProfit", "txtTo").Text = "-";
                Assert.Equal(new[] { "-", "-" }, new[] { Inner<TextBox>(g, "MinProfit", "txtFrom").Text, Inner<TextBox>(g, "MinProfit", "txtTo").Text });
                Inner<TextBox>(g, "MinProfit", "txtTo").Text = "2";
                Inner<TextBox>(g, "MinProfit", "txtFrom").Text = "-0.5";
                Pump();
                // The typed -0.5 reaches the filter as a number after the pump.
                Assert.Equal(-0.5, g.Filter.MinProfit);
                Inner<TextBox>(g, "NoOfBets", "txtFilter").Text = "x"; // a letter is refused
                Assert.Equal("", Inner<TextBox>(g, "NoOfBets", "txtFilter").Text);
                // -1 is the unset value here, so the refused letter leaves no bet limit.
                Assert.Equal(-1, g.Filter.MaxNoOfBets);
                ((LinkButton)g.GetByColumnName("IsAvailable")).llCommand_LinkClicked(null, null);
                Inner<CheckBox>(g, "MaxProfit", "chkFilter").Checked = true;
                Inner<TextBox>(g, "MinProfit", "txtTo").Text = "2";
                Inner<TextBox>(g, "NoOfBets", "txtFilter").Text = "2";
                AssertRows(g, a => a.IsMiddle && a.MinProfit <= 2 && a.NoOfBets <= 2);
                // The combined filter must keep some rows, so the row check above is not met by an
                // empty grid alone.
                Assert.NotEmpty(g.Rows.Cast<DataGridViewRow>().Skip(1));
            }
        }

        [Fact]
        public void FavouriteAndHiddenMarksFilterTheGridAndSurviveARestart()
        {
            using (ArbsGridViewVithFilter g = Grid())
            {
                // As frmMain's CellClick on the Favorite and Delete cells.
                Arb fav = g.GetByRowIndex(1), hid = g.GetByRowIndex(2);
                try
                {
                    // Each mark is toggled from its current state, so the test works whatever
                    // marks the arbs had.
                    ArbSync.AllArbs.MarkArbAsFavorite(fav, !fav.IsFavorite);
                    ArbSync.AllArbs.MarkArbAsDeleted(hid, !hid.IsDeleted);
                    Pump();
                    AssertMarked(1, 1);
                    Assert.True((bool)g.Rows.Cast<DataGridViewRow>().Skip(1).Single(r => g.GetByRow(r) == fav).Cells["IsFavorite"].Value);
                    // A hidden arb leaves the grid while no mark filter is set.
                    AssertRows(g, a => a != hid);
                    // frmMain's tips on the mark cells; the pointer can reach row 0, the filter row with no marks,
                    // while the grid refills.
                    frmMain owner = (frmMain)FormatterServices.GetUninitializedObject(typeof(frmMain));
                    // The private grid field of the unconstructed frmMain is pointed at this grid,
                    // so its CellMouseEnter handler reads this grid.
                    typeof(frmMain).GetField("arbsGridViewVithFilter1", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, g);
                    MethodInfo enter = typeof(frmMain).GetMethod("arbsGridViewVithFilter1_CellMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance);
                    DataGridViewCell favCell = g.Rows.Cast<DataGridViewRow>().Skip(1).Single(r => g.GetByRow(r) == fav).Cells["IsFavorite"];
                    enter.Invoke(owner, new object[] { g, new DataGridViewCellEventArgs(favCell.ColumnIndex, favCell.RowIndex) });
                    Assert.Equal("Remove from favorites", favCell.ToolTipText);
                    // The pointer on row 0 must not throw. No assert follows; a thrown exception
                    // fails the test.
                    enter.Invoke(owner, new object[] { g, new DataGridViewCellEventArgs(favCell.ColumnIndex, 0) });
                    Inner<CheckBox>(g, "IsFavorite", "chkFilter").Checked = true;
                    AssertRows(g, a => a == fav);
                    // Checking hidden-only unchecks favourites-only, so the two filters never
                    // apply together.
                    Inner<CheckBox>(g, "IsDeleted", "chkFilter").Checked = true;
                    Assert.False(Inner<CheckBox>(g, "IsFavorite", "chkFilter").Checked);
                    AssertRows(g, a => a == hid);
                    // Making the hidden arb a favourite clears its hidden mark. Hidden-only then
                    // shows nothing, and the server holds 0 hidden and 2 favourites.
                    ArbSync.AllArbs.MarkArbAsFavorite(hid, true); // a favourite is no longer hidden
                    AssertRows(g, a => false);
                    AssertMarked(0, 2);

                    User.Logout();
                    // Logging in again reloads the marks from the server, showing they were saved.
                    LogIn("demo");
                    Assert.True(ArbSync.AllArbs[fav.IdArb].IsFavorite);
                    Assert.True(ArbSync.AllArbs[hid.IdArb].IsFavorite);
                    // Hiding a favourite clears its favourite mark: after the next login, it reads
                    // not favourite but hidden.
                    ArbSync.AllArbs.MarkArbAsDeleted(ArbSync.AllArbs[hid.IdArb], true);
                    AssertMarked(1, 1);
                    User.Logout();
                    LogIn("demo");
                    Assert.Equal(new[] { false, true }, new[] { ArbSync.AllArbs[hid.IdArb].IsFavorite, ArbSync.AllArbs[hid.IdArb].IsDeleted });
                }
                finally
                {
                    // The arbs are looked up again by id because the logins replaced the instances
                    // in AllArbs.
                    ArbSync.AllArbs.MarkArbAsFavorite(ArbSync.AllArbs[fav.IdArb], false);
                    ArbSync.AllArbs.MarkArbAsDeleted(ArbSync.AllArbs[hid.IdArb], false);
                    AssertMarked(0, 0);
                }
            }
        }

        [Fact]
        public void BookieFilterPicksEachRootsBasicArbAnew()
        {
            using (ArbsGridViewVithFilter g = Grid())
            {
                // FullCount is the number of basic arbs before the header filters: 9 without a
                // bookie filter.
                Assert.Equal(9, g.FullCount);
                // As frmMain's Apply: unchecked sites are forbidden, checked ones must be in the arb.
                ArbSync.AllArbs.SetBookieFilter(new ArrayList { 5 }, new ArrayList { 1 });
                Pump();
                Assert.Equal(6, g.FullCount);
                // Forbidding sites 1 and 5 leaves 3. AssertRows with every arb admitted checks
                // that the grid shows exactly the new basic arbs.
                ArbSync.AllArbs.SetBookieFilter(new ArrayList { 1, 5 }, null);
                AssertRows(g, a => true);
                Assert.Equal(3, g.FullCount);
                Assert.Equal(2, ArbSync.AllArbs[1].BasicArb.IdArb); // arb 1 has site 1; its child 2 has not
                // With every site forbidden, no arb has an allowed site for each bet, so none
                // remains.
                ArbSync.AllArbs.SetBookieFilter(new ArrayList { 1, 2, 3, 4, 5 }, new ArrayList());
                Pump();
                Assert.Equal(0, g.FullCount);
                ArbSync.AllArbs.SetBookieFilter(null, null);
                Pump();
                Assert.Equal(9, g.FullCount);
                // Clearing both lists brings back all 9, and arb 1 is its own basic arb again.
                Assert.Equal(1, ArbSync.AllArbs[1].BasicArb.IdArb);
            }
        }

        private static void ClickOk(Form F)
        {
            // btnOK_Click is private and is invoked with null sender and args. Then the program's
            // context is reinstalled.
            typeof(frmSave).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F, new object[] { null, null });
            NoWindowContext();
        }

        [Fact]
        public void SavedFiltersLoadSaveThroughFrmSaveAndDelete()
        {
            LogIn("demo");
            // The demo user has one saved filter, Main, as the stored entry
            // "Main!True!5!!-1!3!0!100" says.
            BookieFilter main = ArbSync.BookieFilters.DefaultFilter;
            Assert.Equal(new object[] { "Main", 1, 5, 3, 0.0, 100.0 }, new object[] { main.Name, ArbSync.BookieFilters.Count,
                main.ForbiddenBookies[0], main.MaxNoOfBets, main.MinProfit, main.MaxProfit });

            frmMain owner = (frmMain)FormatterServices.GetUninitializedObject(typeof(frmMain));
            // The dialog receives site 2 as forbidden and site 1 as must-have, which appear in the
            // saved entry.
            using (frmSave frm = new frmSave(new ArrayList { 2 }, new ArrayList { 1 }, owner))
            {
                NoWindowContext();
                // An empty name: the warning (closed here as soon as it shows) and nothing stored.
                string warning = null;
                // A Windows Forms timer still ticks while the warning's modal loop runs. Every 100
                // ms it looks for the window titled "Warning" and closes it so that ClickOk can
                // return.
                System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
                t.Tick += (s, e) =>
                {
                    foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                        if (f.Text == "Warning") { warning = f.Text; t.Stop(); f.Close(); }
                };
                t.Start();
                ClickOk(frm);
                t.Dispose();
                Assert.Equal("Warning", warning);
                AssertStored("Main!True!5!!-1!3!0!100");

                // The name is trimmed to "Mine", and "1,5" is read as 1.5. Index 2 of cbStarts is
                // saved as start offset 3.
                frm.Controls.Find("txtName", true)[0].Text = " Mine ";
                frm.Controls.Find("txtMinProfit", true)[0].Text = "1,5";
                frm.Controls.Find("txtMaxBets", true)[0].Text = "2";
                ((ComboBox)frm.Controls.Find("cbStarts", true)[0]).SelectedIndex = 2;
                ClickOk(frm);
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            // OK records the saved name in the owner's private strLastSelectedFilter.
            Assert.Equal("Mine", typeof(frmMain).GetField("strLastSelectedFilter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner));
            try
            {
                AssertStored("Main!True!5!!-1!3!0!100", "Mine!False!2!1!3!2!1.5!-1");
                // A new BookieFilters loads the filters from the server, and GetByName finds
                // "Mine" from "MINE", so names match regardless of case.
                BookieFilter mine = new BookieFilters().GetByName("MINE");
                Assert.Equal(new object[] { 2, 1, 3, 2, 1.5, -1.0 }, new object[] { mine.ForbiddenBookies[0], mine.MustHaveBookies[0],
                    mine.StartOffset, mine.MaxNoOfBets, mine.MinProfit, mine.MaxProfit });
            }
            finally
            {
                // Removing "mine" deletes the saved "Mine", which leaves only Main stored.
                ArbSync.BookieFilters.Remove("mine");
            }
            AssertStored("Main!True!5!!-1!3!0!100");
            Assert.Same(main, ArbSync.BookieFilters.DefaultFilter);
        }
        #endregion

        #region Rules
        /// <summary>
        /// Event id 101 matches the first field of NewArb's signature.
        /// </summary>
        private static readonly Event Ev = new Event(null, 101, null, "Redford - Blueton", "England / Premier League", DateTime.Now);

        // An arb on bets 11, 12 and 13; Sites gives each bet's sites, e.g. "1/2,3/4".
        private static Arb NewArb(string Sites, double MinProfit = 2, double MaxProfit = 2, Event E = null)
        {
            string[] s = Sites.Split('/');
            string sig = "101;11,2.1," + s[0] + ";12,3.6," + s[1] + ";13,4.5," + s[2];
            return new Arb(1, 0, E ?? Ev, sig, "11,12,13", MinProfit, MaxProfit, false);
        }

        [Fact]
        public void ArbFilterPutsFavouritesOverHiddenAndTestsProfitBoundsAndDays()
        {
            Arb a = NewArb("1/2/3");
            ArbFilter f = new ArbFilter();
            a.IsDeleted = true;
            a.IsFavorite = true;
            // The arb is both hidden and a favourite.
            Assert.False(f.IsSatisfies(a)); // hidden arbs leave the grid
            f.OnlyFavorites = true;
            Assert.True(f.IsSatisfies(a)); // ... unless favourites only
            // Setting OnlyDeleted clears OnlyFavorites, so the hidden favourite passes as hidden.
            // Once it is not hidden, hidden-only rejects it.
            f.OnlyDeleted = true;
            Assert.False(f.OnlyFavorites);
            Assert.True(f.IsSatisfies(a));
            a.IsDeleted = false;
            Assert.False(f.IsSatisfies(a));

            f.Reset();
            // Both bounds are tested against MinProfit: 2 to 3 keeps a 2 % arb whose middle reaches 50 %.
            Arb m = NewArb("1/2/3", 2, 50);
            f.MinProfit = 2;
            f.MaxProfit = 3;
            Assert.True(f.IsSatisfies(m));
            // A lower bound of 2.01 is above MinProfit 2, so the arb fails. An upper bound of 1.99
            // is below 2, so it fails too.
            f.MinProfit = 2.01;
            Assert.False(f.IsSatisfies(m));
            f.MinProfit = -1;
            f.MaxProfit = 1.99;
            Assert.False(f.IsSatisfies(m));

            f.Reset();
            // StartsOffset is in days: events 2.5 days away fail, while events 1.9 days away or
            // already started an hour ago pass.
            f.StartsOffset = 2;
            Assert.False(f.IsSatisfies(NewArb("1/2/3", E: new Event(null, 101, null, "A", "B", DateTime.Now.AddDays(2.5)))));
            Assert.True(f.IsSatisfies(NewArb("1/2/3", E: new Event(null, 101, null, "A", "B", DateTime.Now.AddDays(1.9)))));
            Assert.True(f.IsSatisfies(NewArb("1/2/3", E: new Event(null, 101, null, "A", "B", DateTime.Now.AddHours(-1)))));
        }

        [Fact]
        public void CheckBookieFilterNeedsAnAllowedSitePerBetAndEveryMustHaveSite()
        {
            Arb a = NewArb("1/2,3/4");
            Assert.True(a.CheckBookieFilter(new ArrayList { 2 }, null)); // bet 12 still has site 3
            // Forbidding sites 2 and 3 leaves bet 12 with no site, so the arb fails. The result is
            // also kept in IsBookieFilter.
            Assert.False(a.CheckBookieFilter(new ArrayList { 2, 3 }, null));
            Assert.False(a.IsBookieFilter);
            // Sites 4 and 1 are both in the arb, so the must-have list is met. Site 5 is in no
            // bet, so it fails.
            Assert.True(a.CheckBookieFilter(null, new ArrayList { 4, 1 }));
            Assert.False(a.CheckBookieFilter(null, new ArrayList { 1, 5 }));
            ArrayList must = new ArrayList { 3 };
            Assert.True(a.CheckBookieFilter(new ArrayList { 3 }, must)); // a forbidden site still counts as present
            // The must-have list passed in is not changed by the check.
            Assert.Equal(new object[] { 3 }, must.ToArray());
        }

        [Fact]
        public void BookieFiltersKeepOneDefault()
        {
            LogIn("second"); // no saved filters
            BookieFilters bfs = new BookieFilters();
            try
            {
                // Arguments after the name: forbidden and must-have sites, two -1 values, the
                // default flag, then two more -1 values.
                BookieFilter a = bfs.Add("A", null, null, -1, -1, false, -1, -1);
                Assert.True(a.IsDefault); // the first filter
                AssertStored("A!True!!!-1!-1!-1!-1"); // stored before its demotion below, which would race with it
                // Adding B as default demotes A, and both are saved again.
                BookieFilter b = bfs.Add("B", null, null, -1, -1, true, -1, -1);
                Assert.Same(b, bfs.DefaultFilter);
                Assert.False(a.IsDefault);
                AssertStored("A!False!!!-1!-1!-1!-1", "B!True!!!-1!-1!-1!-1");

                // Writes A as default directly on the server, which leaves two stored defaults for
                // the next load.
                ServerProxy.UserFilterAdd(User.SessionID, "A", true, "", "", -1, -1, -1, -1);
                AssertStored("A!True!!!-1!-1!-1!-1", "B!True!!!-1!-1!-1!-1");
                bfs = new BookieFilters(); // two defaults stored: the second is demoted
                // A, the first default, stays default, and B is demoted.
                Assert.Equal(new[] { true, false }, bfs.Select(f => f.IsDefault));
                // Loading saves B back, and its demotion saves it again, each on a thread of its own: the
                // stored flag is the one that lands last. Both land before the next step.
                Thread.Sleep(1000);

                // Removing the default makes the remaining filter B the default.
                bfs.Remove(bfs.DefaultFilter);
                Assert.Equal("B", bfs.DefaultFilter.Name);
                AssertStored("B!True!!!-1!-1!-1!-1");

                BookieFilter c = bfs.Add("C", null, null, -1, -1, false, -1, -1);
                AssertStored("B!True!!!-1!-1!-1!-1", "C!False!!!-1!-1!-1!-1");
                // "b" replaces B because names match regardless of case. It is saved not as
                // default, so C, the other filter, becomes the default.
                bfs.Add("b", null, null, -1, -1, false, -1, -1); // the default saved again, not as default
                Assert.Same(c, bfs.DefaultFilter);
                Assert.True(c.IsDefault);
                AssertStored("b!False!!!-1!-1!-1!-1", "C!True!!!-1!-1!-1!-1");
            }
            finally
            {
                // Deletes every stored filter by its name, the first '!' field, so the second user
                // ends with none.
                foreach (string f in ServerProxy.UserFilterGet(User.SessionID))
                    ServerProxy.UserFilterDelete(User.SessionID, f.Split('!')[0]);
                AssertStored();
            }
        }

        [Fact]
        public void FilterRowSortsFirstAndANewSourceLetsTheOldOneGo()
        {
            using (ArbsGridViewVithFilter g = Grid())
            {
                // Mono's grid sorts without asking OnSortCompare: it is asked here as .NET's grid asks it,
                // which turns the answer round for a descending sort.
                MethodInfo compare = typeof(ArbsGridViewVithFilter).GetMethod("OnSortCompare", BindingFlags.NonPublic | BindingFlags.Instance);
                DataGridViewColumn profit = g.Columns["MinProfit"];
                foreach (var d in new[] { System.ComponentModel.ListSortDirection.Ascending, System.ComponentModel.ListSortDirection.Descending })
                {
                    g.Sort(profit, d);
                    // As a header click sorts: the filter row stays first, the arbs follow in order (1 before 1.11).
                    Assert.Throws<KeyNotFoundException>(() => g.GetByRow(g.Rows[0]));
                    double[] profits = g.Rows.Cast<DataGridViewRow>().Skip(1).Select(r => g.GetByRow(r).MinProfit).ToArray();
                    // 1.11 must be present so that the check tells numeric order from text order.
                    Assert.Contains(1.11, profits);
                    Assert.Equal(d == System.ComponentModel.ListSortDirection.Ascending ? profits.OrderBy(p => p) : profits.OrderByDescending(p => p), profits);
                    int turn = d == System.ComponentModel.ListSortDirection.Ascending ? 1 : -1;
                    // The filter row has a null value at row index 0, the arb a value of 2.5 at
                    // index 3. The two calls swap the sides.
                    DataGridViewSortCompareEventArgs first = new DataGridViewSortCompareEventArgs(profit, null, 2.5, 0, 3);
                    DataGridViewSortCompareEventArgs second = new DataGridViewSortCompareEventArgs(profit, 2.5, null, 3, 0);
                    compare.Invoke(g, new object[] { first });
                    compare.Invoke(g, new object[] { second });
                    Assert.True(first.Handled && second.Handled);
                    // Multiplying by turn undoes the reversal of a descending sort. So in both
                    // directions the null side sorts first (-1) and the arb side after (1), which
                    // keeps the filter row on top.
                    Assert.Equal(new[] { -1, 1 }, new[] { first.SortResult * turn, second.SortResult * turn });
                }

                ArbDictionary old = ArbSync.AllArbs;
                // After the grid is bound to a new, empty dictionary, changes in the old one must
                // not reach it.
                g.DataSource = new ArbDictionary();
                Pump();
                old.SetBookieFilter(new ArrayList { 1, 5 }, null); // new basic arbs in the old source
                Pump();
                // Only the filter row remains, with no arbs.
                Assert.Equal(0, g.FullCount);
                Assert.Equal(1, g.Rows.Count);
            }
        }

        [Fact]
        public void BindingListKeepsRemovedArbsOutTheSortOrderAndItsBindingsTold()
        {
            LogIn("demo");
            // Keeps one arb per distinct MinProfit, in ascending order, so the list's sort order
            // has one answer to compare with.
            List<Arb> arbs = ArbSync.AllArbs.GetBasicArbs().GroupBy(a => a.MinProfit).Select(a => a.First()).OrderBy(a => a.MinProfit).ToList();
            // The list is keyed by the IdArb property.
            FDBindingList<long, Arb> l = new FDBindingList<long, Arb>("IdArb");
            l.ApplySort("MinProfit", System.ComponentModel.ListSortDirection.Ascending);
            arbs.ForEach(l.Add);
            l.SetFilter(a => !a.IsFavorite);
            // Changing a property of an arb in the list re-applies the filter at once, so the arb
            // drops out.
            arbs[1].IsFavorite = true;
            Assert.DoesNotContain(arbs[1], l);
            // It passes again and returns at its sorted place, so the list equals the sorted
            // input.
            arbs[1].IsFavorite = false; // passes again: back at its sorted place
            Assert.Equal(arbs, l.ToList());

            arbs[1].IsFavorite = true;
            l.Remove(arbs[1]);
            // Remove takes the arb out even while it is filtered out. Passing the filter later
            // does not bring it back.
            arbs[1].IsFavorite = false; // removed: stays out
            Assert.DoesNotContain(arbs[1], l);

            int resets = 0;
            l.ListChanged += (s, e) => { if (e.ListChangedType == System.ComponentModel.ListChangedType.Reset) resets++; };
            l.RemoveSort();
            l.ResetFilter();
            // RemoveSort and ResetFilter together raise exactly one Reset.
            Assert.Equal(1, resets);
            // All arbs but the removed one remain.
            Assert.Equal(arbs.Count - 1, l.Count);
        }

        private class Probe : FilterControl
        {
            /// <summary>
            /// Exposes the protected IsEqualValues for the test.
            /// </summary>
            internal bool Equal(object A, object B) { return IsEqualValues(A, B); }
        }

        [Fact]
        public void FilterValuesCompareArraysByElement()
        {
            using (Probe p = new Probe())
            {
                // Arrays compare element by element. A length mismatch or an array against a
                // single value is unequal, two nulls are equal, and null elements compare by
                // position.
                Assert.True(p.Equal(new object[] { 1.0, -1.0 }, new object[] { 1.0, -1.0 }));
                Assert.False(p.Equal(new object[] { 1.0, -1.0 }, new object[] { 1.0, 2.0 }));
                Assert.False(p.Equal(new object[] { 1.0 }, new object[] { 1.0, -1.0 }));
                Assert.False(p.Equal(new object[] { 1.0 }, 1.0));
                Assert.True(p.Equal(null, null));
                Assert.False(p.Equal(new object[] { null, 1.0 }, new object[] { 1.0, 1.0 }));
                Assert.True(p.Equal(new object[] { null, 1.0 }, new object[] { null, 1.0 }));
            }
        }
        #endregion
    }
}
