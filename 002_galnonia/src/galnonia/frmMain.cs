/*
 * Runs the main window of an arb-listing client: it binds a shared arb collection to a filtering
 * grid, shows connection, refresh and subscription status, and lets the user build, save, apply
 * and delete bookie filters. The constructor lays out the header controls, hooks the
 * server-connection and sync events and starts the periodic sync; Load then binds the data, builds
 * one tri-state icon per bookie site, fills the filter list and restores the saved window and
 * column layout. Events from the sync and the server proxy reach the UI through a Dispatcher
 * captured at construction. A bookie filter moves between three places: the site icons, the two
 * site lists, and the arb collection's bookie filter. A user close only hides the window to the
 * tray, and syncing runs only while the window is visible and not minimized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Windows.Threading;
using System.Security.Permissions;
using System.Web;

namespace galnonia
{
    /// <summary>
    /// Main form. It reads and writes the shared Program.IsFormVisible and Program.fwsState, and it
    /// drives the static ArbSync, ServerProxy and User objects.
    /// </summary>
    public class frmMain : System.Windows.Forms.Form
    {
        public frmMain()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            #region Povezivanje linkova
            // Auto-sized labels have their real widths only after InitializeComponent, so the
            // header is laid out here. Each icon and link is placed just right of the control
            // before it, with a 3-pixel gap. For example, pbOption at X 429 with width 16 puts
            // linkLabelOptions at 429 + 16 + 3 = 448.
            int iDistance = 3;

            linkLabelOptions.Location = new System.Drawing.Point(pbOption.Location.X + pbOption.Width + iDistance,
                                                    this.linkLabelOptions.Location.Y);

            pbHelp.Location = new System.Drawing.Point(linkLabelOptions.Location.X + linkLabelOptions.Width + iDistance, pbHelp.Location.Y);
            this.linkLabelHelp.Location = new System.Drawing.Point(pbHelp.Location.X + pbHelp.Width + iDistance,
                                                    this.linkLabelHelp.Location.Y);

            pbLogOut.Location = new System.Drawing.Point(linkLabelHelp.Location.X + linkLabelHelp.Width + iDistance, pbLogOut.Location.Y);
            llblLogout.Location = new System.Drawing.Point(pbLogOut.Location.X + pbLogOut.Width + iDistance, llblLogout.Location.Y);


            this.lblNumberOfArbs.Location = new System.Drawing.Point(lblTotalArbText.Location.X + lblTotalArbText.Width + iDistance, lblNumberOfArbs.Location.Y);

            // The filtered-count caption keeps a wider gap of 110 pixels after the total count, so
            // the two count groups stay apart.
            this.lblFiltersArbs.Location = new System.Drawing.Point(lblNumberOfArbs.Location.X + lblNumberOfArbs.Width + 110, lblFiltersArbs.Location.Y);
            this.lblNumberOfFilteredArbs.Location = new System.Drawing.Point(lblFiltersArbs.Location.X + lblFiltersArbs.Width + iDistance, lblNumberOfFilteredArbs.Location.Y);

            // Right-aligns this caption with the end of lblTotalArbText. With the designer sizes
            // that gives 342 + 107 - 159 = 290, so the two counts below it line up in one column.
            this.lblBookiesArbsText.Location = new System.Drawing.Point(lblTotalArbText.Location.X + lblTotalArbText.Width - lblBookiesArbsText.Width, lblBookiesArbsText.Location.Y);
            this.lblNumberOfBookiesArbs.Location = new System.Drawing.Point(lblBookiesArbsText.Location.X + lblBookiesArbsText.Width + iDistance, lblNumberOfBookiesArbs.Location.Y);

            // These three controls are anchored to the right, so they are placed at fixed offsets
            // from panel2's right edge. For example, label1 lands at 1084 - 115 - 15 = 954 with
            // the designer sizes.
            label1.Location = new System.Drawing.Point(panel2.Width - label1.Width - 15, label1.Location.Y);
            pbChat.Location = new System.Drawing.Point(panel2.Width - pbChat.Width - 37, pbChat.Location.Y);
            lnklblContact.Location = new System.Drawing.Point(panel2.Width - lnklblContact.Width - 30, lnklblContact.Location.Y);

            #endregion

            this.Text = Program.strHeadLine + " " + Application.ProductVersion;
            tsbtnDelete.Image = galnonia.Properties.Resources.deletearb.ToBitmap();
            tsbtnSave.Image = galnonia.Properties.Resources.disketa.ToBitmap();
            pbChat.Image = galnonia.Properties.Resources.Livezzila;

            // The stored refresh time is divided by 1000, so a stored value of 30000 gives a
            // 30-second period. Zero or a negative value falls back to 60.
            int period = Settings.GetRefreshTime();
            if (period <= 0)
                period = 60;
            else
                period = period / 1000;

            #region Server event
            // Connection changes can be raised off the UI thread. The handlers below therefore
            // forward to the UI through dis before touching pbStatus.
            DorreVia.ServerProxy.ServerConnectionEstablished += new DorreVia.ServerProxy.NoArgsDelegate(ServerProxy_ServerConnectionEstablished);
            DorreVia.ServerProxy.ServerConnectionLost += new DorreVia.ServerProxy.NoArgsDelegate(ServerProxy_ServerConnectionLost);

            #endregion

            arbSync1.RefreshStarted += new DorreVia.ArbSync.NoArgsDelegate(arbSync1_RefreshStarted);
            arbSync1.RefreshFinished += new DorreVia.ArbSync.NoArgsDelegate(arbSync1_RefreshFinished);
            // The sync component is initialised before the static ArbSync.Start call. The
            // remaining arguments are passed through as they stand.
            this.arbSync1.Initialize(period, 60, 500, DorreVia.AppType.NewGrid);
            DorreVia.ArbSync.Start();
            // Both grid events recount the three header figures, so the numbers follow both new
            // data and a new filter.
            arbsGridViewVithFilter1.GridFiltered += new DorreVia.Windows.Forms.ArbsGridViewVithFilter.GridFilteredEventHandler(arbsGridViewVithFilter1_GridFiltered);
            arbsGridViewVithFilter1.RowsChanged += new DorreVia.Windows.Forms.ArbsGridViewVithFilter.RowsChangedEventHandler(arbsGridViewVithFilter1_RowsChanged);
            SetSubscriptionBox();
        }


        private void arbsGridViewVithFilter1_RowsChanged()
        {
            RefreshStats();
        }

        private void arbsGridViewVithFilter1_GridFiltered()
        {
            RefreshStats();
        }

        /// <summary>
        /// The current bookie selection as site ids: excluded sites and required sites. Both are
        /// null after PopuniDefaultSetting. After PopuniFilterSetting they are the saved filter's
        /// own lists, and FillBookiesAlist replaces them with new lists. OpenDetails also passes
        /// alUnWantedSites to each new details tab.
        /// </summary>
        private ArrayList alUnWantedSites;
        private ArrayList alMustHaveSites;

        /// <summary>
        /// Holds DorreVia.User.FullAccess as it was when SetSubscriptionBox last ran.
        /// </summary>
        internal bool IsValidPrevious = false;

        /// <summary>
        /// Captured by the field initialiser on the thread that constructs the form. The sync and
        /// server handlers use its synchronous Invoke to run their control updates on that thread,
        /// whatever thread raises the event.
        /// </summary>
        Dispatcher dis = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Write-only. Sets the filter name that tsbtnSave_Click reselects after it rebuilds the
        /// combo box.
        /// </summary>
        public string LastFilter
        {
            set
            {
                strLastSelectedFilter = value;
            }
        }

        /// <summary>
        /// Shows three counts: root arbs in the whole collection, rows the grid holds, and rows
        /// left after the grid's filter.
        /// </summary>
        private void RefreshStats()
        {
            this.lblNumberOfArbs.Text = DorreVia.ArbSync.AllArbs.RootArbsCount.ToString();
            this.lblNumberOfBookiesArbs.Text = arbsGridViewVithFilter1.FullCount.ToString();
            this.lblNumberOfFilteredArbs.Text = arbsGridViewVithFilter1.FilteredCount.ToString();
        }

        /// <summary>
        /// Toggles the window between hidden and shown. The tray icon, its menu and the WM_SHOWME
        /// message all come here.
        /// </summary>
        private void ShowHideForm()
        {
            if (this == null)
            {
                MessageBox.Show("pozz");
                return;
            }
            if (!this.Visible)
            {
                base.Show();
                // Restores the state remembered when the window was hidden, so a maximized window
                // comes back maximized.
                this.WindowState = previusState;
                Program.IsFormVisible = true;
                Program.fwsState = previusState;
            }
            else
            {
                this.Hide();
                // A minimized state is remembered as Normal. Otherwise showing the window again
                // would bring it back minimized, and so still not visible to the user.
                if (this.WindowState == FormWindowState.Minimized)
                    this.previusState = FormWindowState.Normal;
                else
                    this.previusState = this.WindowState;

                Program.IsFormVisible = false;
                Program.fwsState = previusState;
            }
        }

        private FormWindowState previusState;
        /// <summary>
        /// Read only in frmMain_Load, so SetAutoStart has to be called before the form loads to
        /// take effect.
        /// </summary>
        private bool IsAutoStart;

        public void SetAutoStart(bool isAutoStart)
        {
            this.IsAutoStart = isAutoStart;
        }

        /// <summary>
        /// Sets the status light from ServerProxy.IsConnected. This runs on connect, on disconnect
        /// and after every sync refresh, which replaces the refresh icon set by SetStatusImage.
        /// </summary>
        private void ConnectionToServer()
        {
            // Each call makes a new light, so the one it replaces is let go.
            if (pbStatus.Image != null)
                pbStatus.Image.Dispose();
            if (DorreVia.ServerProxy.IsConnected)
            {
                pbStatus.Image = new Bitmap(galnonia.Properties.Resources.traffic_light_green);
                toolTip1.SetToolTip(pbStatus, "Connected");
            }
            else
            {
                pbStatus.Image = new Bitmap(galnonia.Properties.Resources.traffic_light_red);
                toolTip1.SetToolTip(pbStatus, "Not connected");
            }
        }

        /// <summary>
        /// Fills the subscription box from the time and trial arbs the user has left, then centres
        /// the text in panel6. The link is made visible first, so only the 88-days-or-more case
        /// ends up hiding it.
        /// </summary>
        internal void SetSubscriptionBox()
        {
            llblSubscription.Visible = true;
            string day = "";

            IsValidPrevious = DorreVia.User.FullAccess;

            llblSubscription.Location = new System.Drawing.Point(99, 27);
            lblMessage.Location = new System.Drawing.Point(93, 4);


            // TimeSpan.Days drops the partial day, so 10 hours left reads "0 days left" and only
            // exactly one whole day reads "1 day".
            TimeSpan days = DorreVia.User.UserValidTo_Remaining;
            if (days.Days != 1)
                day = "days";
            else
                day = "day";
            pbMessageIcon.Cursor = Cursors.Default;
            pbMessageIcon.Location = new System.Drawing.Point(pbMessageIcon.Location.X, panel6.Height / 2 - pbMessageIcon.Height / 2 - 3);

            llblSubscription.Text = "Subscribe now";
            // Centres a control over panel6, shifted right by 15 pixels for the icon. With panel6
            // at width 263 and a 100-pixel label, the label goes to (293 / 2) - 50 = 96.
            llblSubscription.Location = new System.Drawing.Point(((panel6.Width + 30) / 2) - llblSubscription.Width / 2, llblSubscription.Location.Y);
            // A zero or positive remaining time picks the days message. Between 88 or more days
            // (info icon, link hidden, text also centred vertically), more than 5 days (info icon)
            // and 5 days or fewer (warning icon). A negative time falls through to the trial-arb
            // count, and then to the expired message.
            if (DorreVia.User.UserValidTo_Remaining.CompareTo(TimeSpan.Zero) >= 0)
            {
                lblMessage.Text = DorreVia.User.UserValidTo_Remaining.Days + " " + day + " left";
                if (DorreVia.User.UserValidTo_Remaining.Days >= 88)
                {
                    lblMessage.Location = new System.Drawing.Point(((panel6.Width + 30) / 2) - lblMessage.Width / 2, panel6.Height / 2 - lblMessage.Height / 2 - 3);
                    pbMessageIcon.Image = galnonia.Properties.Resources.info.ToBitmap();
                    llblSubscription.Visible = false;
                }
                else if (DorreVia.User.UserValidTo_Remaining.Days > 5)
                {
                    lblMessage.Location = new System.Drawing.Point(((panel6.Width + 30) / 2) - lblMessage.Width / 2, lblMessage.Location.Y);
                    pbMessageIcon.Image = galnonia.Properties.Resources.info.ToBitmap();

                }
                else
                {
                    lblMessage.Location = new System.Drawing.Point(((panel6.Width + 30) / 2) - lblMessage.Width / 2, lblMessage.Location.Y);
                    pbMessageIcon.Image = galnonia.Properties.Resources.exclamation24.ToBitmap();
                }
            }
            else if (DorreVia.User.TrialArbs_Remaining > 0)
            {
                lblMessage.Text = "You can open " + DorreVia.User.TrialArbs_Remaining + " more arbs";
                pbMessageIcon.Image = galnonia.Properties.Resources.exclamation24.ToBitmap();
            }
            else
            {
                lblMessage.Text = "Your full access has expired";
                pbMessageIcon.Image = galnonia.Properties.Resources.stopicon.ToBitmap();
            }
            // Centres the label again after its text is set in any branch. The label auto-sizes,
            // so its width follows the new text. This keeps the Y chosen by the branch.
            lblMessage.Location = new System.Drawing.Point(((panel6.Width + 30) / 2) - lblMessage.Width / 2, lblMessage.Location.Y);
            llblSubscription.Text = "Subscribe now";
        }


        /// <summary>
        /// Saves 25 integers in a fixed layout. Slots 0–3 hold left, top, width and height. Slot 4
        /// holds 1 if maximized. Slots 5–14 hold the widths and slots 15–24 the display indexes of
        /// the same ten named columns, in the same order. LoadSetting reads the identical layout,
        /// so any change must be made in both.
        /// </summary>
        private void SaveSettings()
        {
            int[] iSettings = new int[25];
            // A minimized form does not report its normal bounds, so fixed values (0, 0, 1100 ×
            // 650) are saved instead.
            if (WindowState == FormWindowState.Minimized)
            {
                iSettings[0] = 0;
                iSettings[1] = 0;
                iSettings[2] = 1100;
                iSettings[3] = 650;
            }
            else
            {
                iSettings[0] = this.Left;
                iSettings[1] = this.Top;
                iSettings[2] = this.Width;
                iSettings[3] = this.Height;
            }
            iSettings[4] = 0;
            if (this.WindowState == FormWindowState.Maximized)
                iSettings[4] = 1;
            //IsAvailable
            iSettings[5] = this.arbsGridViewVithFilter1.Columns["IsAvailable"].Width;
            //EventTypeIcon
            iSettings[6] = this.arbsGridViewVithFilter1.Columns["EventTypeIcon"].Width;
            //IsDeleted
            iSettings[7] = this.arbsGridViewVithFilter1.Columns["IsDeleted"].Width;
            //EventName
            iSettings[8] = this.arbsGridViewVithFilter1.Columns["EventName"].Width;
            //IsFavorite
            iSettings[9] = this.arbsGridViewVithFilter1.Columns["IsFavorite"].Width;
            //Starts
            iSettings[10] = this.arbsGridViewVithFilter1.Columns["Starts"].Width;
            //MinProfit
            iSettings[11] = this.arbsGridViewVithFilter1.Columns["MinProfit"].Width;
            //MaxProfit
            iSettings[12] = this.arbsGridViewVithFilter1.Columns["MaxProfit"].Width;
            //NoOfBets
            iSettings[13] = this.arbsGridViewVithFilter1.Columns["NoOfBets"].Width;
            //Path
            iSettings[14] = this.arbsGridViewVithFilter1.Columns["Path"].Width;

            //IsAvailable
            iSettings[15] = this.arbsGridViewVithFilter1.Columns["IsAvailable"].DisplayIndex;
            //EventTypeIcon
            iSettings[16] = this.arbsGridViewVithFilter1.Columns["EventTypeIcon"].DisplayIndex;
            //IsDeleted
            iSettings[17] = this.arbsGridViewVithFilter1.Columns["IsDeleted"].DisplayIndex;
            //EventName
            iSettings[18] = this.arbsGridViewVithFilter1.Columns["EventName"].DisplayIndex;
            //IsFavorite
            iSettings[19] = this.arbsGridViewVithFilter1.Columns["IsFavorite"].DisplayIndex;
            //Starts
            iSettings[20] = this.arbsGridViewVithFilter1.Columns["Starts"].DisplayIndex;
            //MinProfit
            iSettings[21] = this.arbsGridViewVithFilter1.Columns["MinProfit"].DisplayIndex;
            //MaxProfit
            iSettings[22] = this.arbsGridViewVithFilter1.Columns["MaxProfit"].DisplayIndex;
            //NoOfBets
            iSettings[23] = this.arbsGridViewVithFilter1.Columns["NoOfBets"].DisplayIndex;
            //Path
            iSettings[24] = this.arbsGridViewVithFilter1.Columns["Path"].DisplayIndex;

            Settings.SaveSetting("settings.xml", iSettings);
        }

        /// <summary>
        /// Restores the layout written by SaveSettings, if any. It expects an array of at least 25
        /// entries, and every named column must already exist, which is why Load calls it only
        /// after binding the grid.
        /// </summary>
        private void LoadSetting()
        {
            int[] iSettings = Settings.GetSetting();
            if (iSettings != null)
            {
                this.Left = iSettings[0];
                this.Top = iSettings[1];
                this.Width = iSettings[2];
                this.Height = iSettings[3];
                if (iSettings[4] == 1)
                    WindowState = FormWindowState.Maximized;

                this.arbsGridViewVithFilter1.Columns["IsAvailable"].Width = iSettings[5];
                this.arbsGridViewVithFilter1.Columns["EventTypeIcon"].Width = iSettings[6];
                this.arbsGridViewVithFilter1.Columns["IsDeleted"].Width = iSettings[7];
                this.arbsGridViewVithFilter1.Columns["EventName"].Width = iSettings[8];
                this.arbsGridViewVithFilter1.Columns["IsFavorite"].Width = iSettings[9];
                this.arbsGridViewVithFilter1.Columns["Starts"].Width = iSettings[10];
                this.arbsGridViewVithFilter1.Columns["MinProfit"].Width = iSettings[11];
                this.arbsGridViewVithFilter1.Columns["MaxProfit"].Width = iSettings[12];
                this.arbsGridViewVithFilter1.Columns["NoOfBets"].Width = iSettings[13];
                this.arbsGridViewVithFilter1.Columns["Path"].Width = iSettings[14];


                //IsAvailable
                this.arbsGridViewVithFilter1.Columns["IsAvailable"].DisplayIndex = iSettings[15];
                //EventTypeIcon
                this.arbsGridViewVithFilter1.Columns["EventTypeIcon"].DisplayIndex = iSettings[16];
                //IsDeleted
                this.arbsGridViewVithFilter1.Columns["IsDeleted"].DisplayIndex = iSettings[17];
                //EventName
                this.arbsGridViewVithFilter1.Columns["EventName"].DisplayIndex = iSettings[18];
                //IsFavorite
                this.arbsGridViewVithFilter1.Columns["IsFavorite"].DisplayIndex = iSettings[19];
                //Starts
                this.arbsGridViewVithFilter1.Columns["Starts"].DisplayIndex = iSettings[20];
                //MinProfit
                this.arbsGridViewVithFilter1.Columns["MinProfit"].DisplayIndex = iSettings[21];
                //MaxProfit
                this.arbsGridViewVithFilter1.Columns["MaxProfit"].DisplayIndex = iSettings[22];
                //NoOfBets
                this.arbsGridViewVithFilter1.Columns["NoOfBets"].DisplayIndex = iSettings[23];
                //Path
                this.arbsGridViewVithFilter1.Columns["Path"].DisplayIndex = iSettings[24];
            }

        }

        /// <summary>
        /// Starts the static sync while the window is visible and not minimized, and stops it
        /// otherwise. Resize and VisibleChanged call it.
        /// </summary>
        private void RefreshData()
        {
            if (this.Visible && this.WindowState != FormWindowState.Minimized)
                DorreVia.ArbSync.Start();
            else
                DorreVia.ArbSync.Stop();
        }

        internal void Help()
        {
            frmBrowserOnly frmBo = new frmBrowserOnly("http://www.ralvaren.example/RalvaRenHelp.aspx", "Help", 484, 362, this);
            frmBo.Show(this);
        }

        /// <summary>
        /// Shows the options dialog modally. On OK it re-reads only the refresh time, and the same
        /// /1000 conversion applies: 45000 gives 45 seconds. Unlike the constructor, a zero or
        /// negative value leaves the current period unchanged.
        /// </summary>
        private void Options()
        {
            frmOptions frmOptions = new frmOptions();
            frmOptions.ShowDialog(this);
            if (frmOptions.DialogResult == DialogResult.OK)
            {
                int period = Settings.GetRefreshTime();
                if (period > 0)
                {
                    DorreVia.ArbSync.RefreshPeriodSec = period / 1000;
                }
            }
            frmOptions.Dispose();
        }

        /// <summary>
        /// Selects the collection's default filter by name. If that produces a selected text, it
        /// becomes the name tsbtnSave_Click reselects later.
        /// </summary>
        private void SelectFilter()
        {
            if (cbFilters.Items.Count > 0)
            {
                galnonia.Class.ComboItem.SelectItem(cbFilters, DorreVia.ArbSync.BookieFilters.DefaultFilter.Name);
                if (cbFilters.Text.Length > 0)
                {
                    strLastSelectedFilter = cbFilters.Text;
                }
            }
        }

        private void GetFilters()
        {
            cbFilters.Items.Clear();
            galnonia.Class.ComboItem.SetItems(cbFilters, DorreVia.ArbSync.BookieFilters);
            SelectFilter();
        }

        /// <summary>
        /// Adds one icon per known site to flpSites. Each starts Indeterminate, which
        /// FillBookiesAlist treats as neither excluded nor required.
        /// </summary>
        private void GetSites()
        {
            foreach (DorreVia.BookieSite bookieSite in DorreVia.ArbSync.AllSites.Values)
            {
                CheckImage checkImage = new CheckImage(bookieSite.Icon, bookieSite.IdSite);
                checkImage.CheckedState = CheckState.Indeterminate;
                flpSites.Controls.Add(checkImage);
            }
        }

        /// <summary>
        /// Resets every site icon to the neutral state and passes null lists to the arb
        /// collection's bookie filter.
        /// </summary>
        private void PopuniDefaultSetting()
        {
            alUnWantedSites = null;
            alMustHaveSites = null;

            foreach (Control c in flpSites.Controls)
            {
                if (c is CheckImage)
                {
                    CheckImage checkImage = (CheckImage)c;
                    checkImage.CheckedState = CheckState.Indeterminate;
                }
            }
            DorreVia.ArbSync.AllArbs.SetBookieFilter(alUnWantedSites, alMustHaveSites);
        }

        /// <summary>
        /// Shows a saved filter. Forbidden sites become Unchecked, required sites Checked, and all
        /// others Indeterminate. A site in both lists counts as forbidden, because that test comes
        /// first. The filter's bet-count and profit bounds then go to the grid filter, and its site
        /// lists go to the arb collection.
        /// </summary>
        private void PopuniFilterSetting(DorreVia.BookieFilter bf)
        {
            alUnWantedSites = bf.ForbiddenBookies;
            alMustHaveSites = bf.MustHaveBookies;

            foreach (Control c in flpSites.Controls)
            {
                if (c is CheckImage)
                {
                    CheckImage checkImage = (CheckImage)c;
                    if (alUnWantedSites != null && alUnWantedSites.Contains(checkImage.IdSite))
                    {
                        checkImage.CheckedState = CheckState.Unchecked;
                    }
                    else if (alMustHaveSites != null && alMustHaveSites.Contains(checkImage.IdSite))
                    {
                        checkImage.CheckedState = CheckState.Checked;
                    }
                    else
                    {
                        checkImage.CheckedState = CheckState.Indeterminate;
                    }
                }
            }

            DorreVia.ArbFilter af = new DorreVia.ArbFilter();
            af.MaxNoOfBets = bf.MaxNoOfBets;
            af.MinProfit = bf.MinProfit;
            af.MaxProfit = bf.MaxProfit;

            arbsGridViewVithFilter1.Filter.Set(af);
            DorreVia.ArbSync.AllArbs.SetBookieFilter(alUnWantedSites, alMustHaveSites);
        }

        /// <summary>
        /// Does the reverse of PopuniFilterSetting, reading the icons back into two new lists.
        /// Unchecked adds to the excluded list, Checked to the required list, and Indeterminate to
        /// neither.
        /// </summary>
        private void FillBookiesAlist()
        {
            alUnWantedSites = new ArrayList();
            alMustHaveSites = new ArrayList();

            foreach (Control c in flpSites.Controls)
            {
                if (c is CheckImage)
                {
                    CheckImage checkImage = (CheckImage)c;
                    if (checkImage.CheckedState == CheckState.Unchecked)
                        alUnWantedSites.Add(checkImage.IdSite);
                    else if (checkImage.CheckedState == CheckState.Checked)
                        alMustHaveSites.Add(checkImage.IdSite);
                }
            }
        }

        /// <summary>
        /// Opens the order page modally, with the session id appended as a query value.
        /// </summary>
        internal void OpenPayment()
        {
            string url = "http://www.ralvaren.example/RalvaRenOrder.aspx?idsession=" + DorreVia.User.SessionID;
            frmBrowserOnly f = new frmBrowserOnly(url, "Subscription", 800, 600, this);
            f.ShowDialog();
            f.Close();
            f.Dispose();
        }

        /// <summary>
        /// Opens the selected arb in the details window. The server must be connected and the row's
        /// IsAvailable cell set.
        /// </summary>
        private void OpenDetails()
        {
            if (!DorreVia.ServerProxy.IsConnected)
            {
                MessageBox.Show(this, "Connection to server lost. Please check your Internet connection.", "Connection Lost",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // A double click on a header or an empty grid comes here with no row selected.
            if (this.arbsGridViewVithFilter1.SelectedRows.Count == 0)
                return;

            object o =
                    this.arbsGridViewVithFilter1.SelectedRows[0].Cells["IsAvailable"].Value;

            // A null IsAvailable value ends the method with no message.
            if (o == null)
                return;

            // An unavailable arb shows the unsubscribed prompt instead of details.
            if (o != null && !((bool)o))
            {
                string poruka = Settings.UnsubscribedMessage();
                frmMyMessageBox frm = new frmMyMessageBox("Exclamation", this,
                    poruka,
                    "Subscribe now", 1, -1, -1);

                frm.ShowDialog();
                frm.Close();
                frm.Dispose();
            }
            else
            {

                bool IsAlreadyOpened = false;
                DorreVia.Arb arb = arbsGridViewVithFilter1.GetByRow(arbsGridViewVithFilter1.SelectedRows[0]);
                frmArbsDetails frmDetails = null;
                // Only one details window is kept. The first open frmArbsDetails is reused, and
                // each arb becomes a new tab in it.
                foreach (Form f in Application.OpenForms)
                {
                    if (f is frmArbsDetails)
                    {
                        IsAlreadyOpened = true;
                        frmDetails = (frmArbsDetails)f;
                        break;
                    }
                }

                if (!IsAlreadyOpened)
                {
                    frmDetails = new frmArbsDetails(this);
                    frmDetails.Show();
                }
                frmDetails.AddNewTab(arb, alUnWantedSites);
            }
        }

        private void SetStatusImage()
        {
            pbStatus.Image = galnonia.Properties.Resources.refresh;
            toolTip1.SetToolTip(pbStatus, "Refreshing data");
        }

        /// <summary>
        /// Asks the server for a message for this session and shows it modally when one is
        /// returned. The array is used by position: element 2 first, element 1 as the text, and
        /// elements 3 and 0 as the last two numbers, matching the slots OpenDetails fills for its
        /// prompt. The casts expect strings at 1 and 2 and ints at 0 and 3.
        /// </summary>
        private void CheckMessages()
        {
            object[] result = DorreVia.ServerProxy.GetUserMessage(DorreVia.User.SessionID);

            if (result != null)
            {
                frmMyMessageBox frm = new frmMyMessageBox((string)result[2], this,
                    (string)result[1], "", -1, (int)result[3], (int)result[0]);

                frm.ShowDialog();
                frm.Close();
                frm.Dispose();


            }
        }


        /// <summary>
        /// Window procedure method to override to get messages directed specifically to this form.
        /// </summary>
        /// <param name="m">Message to process.</param>
        protected override void WndProc(ref Message m)
        {
            // The custom WM_SHOWME message toggles the window. The message is then still passed on
            // to base.WndProc.
            if (m.Msg == galnonia.Class.NativeMethods.WM_SHOWME)
            {
                ShowHideForm();
            }
            base.WndProc(ref m);
        }

        private void ServerProxy_ServerConnectionEstablished()
        {
            // Invoke waits until the UI thread has run the handler, so the light is updated before
            // the event returns.
            dis.Invoke(new DorreVia.ServerProxy.NoArgsDelegate(this.ServerProxy_ServerConnectionEstablished_),
                null);
        }
        private void ServerProxy_ServerConnectionEstablished_()
        {
            ConnectionToServer();
        }
        private void ServerProxy_ServerConnectionLost()
        {
            dis.Invoke(new DorreVia.ServerProxy.NoArgsDelegate(this.ServerProxy_ServerConnectionLost_),
                null);

        }
        private void ServerProxy_ServerConnectionLost_()
        {
            ConnectionToServer();
        }

        /// <summary>
        /// The refresh icon shows while data is refreshed. RefreshFinished replaces it with the
        /// connection light.
        /// </summary>
        private void arbSync1_RefreshStarted()
        {
            dis.Invoke(new DorreVia.ServerProxy.NoArgsDelegate(this.SetStatusImage),
                null);
        }

        private void arbSync1_RefreshFinished()
        {
            dis.Invoke(new DorreVia.ServerProxy.NoArgsDelegate(this.ConnectionToServer),
                null);
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // An auto-start with a session id longer than 5 characters starts hidden.
            if (this.IsAutoStart && DorreVia.User.SessionID.Length > 5)
            {
                this.Hide();
                // Mono shows a form in its normal state whatever WindowState says: minimise it once shown.
                this.Shown += delegate { this.BeginInvoke(new MethodInvoker(delegate { this.WindowState = FormWindowState.Minimized; })); };
            }

            // Should not be null. some reports this as a problem - we need to see why.
            if (DorreVia.ArbSync.AllArbs == null)
            {
                DorreVia.Log.LogError("DorreVia.ArbSync.AllArbs is null", new Exception("DorreVia.ArbSync.AllArbs is null"));
            }

            // Binding the data first creates the grid columns. The sort and LoadSetting below look
            // columns up by name, so they must come after the binding.
            this.arbsGridViewVithFilter1.DataSource = DorreVia.ArbSync.AllArbs;
            this.arbsGridViewVithFilter1.Sort(this.arbsGridViewVithFilter1.Columns["MinProfit"], ListSortDirection.Descending);
            GetSites();
            // Filling and selecting the default filter can apply it through
            // cbFilters_SelectedIndexChanged. GetSites must run first, so that the site icons
            // exist to receive the filter's states.
            GetFilters();
            LoadSetting();
            // Runs last, because the message box is modal and blocks until it is dismissed.
            CheckMessages();
        }

        /// <summary>
        /// Replaces the three boolean columns with icons. Each icon shows the action a click in
        /// that column would take, matching CellClick. MaxProfit shows blank text when the value is
        /// NaN.
        /// </summary>
        private void arbsGridViewVithFilter1_CellFormatting(object sender,
            DataGridViewCellFormattingEventArgs e)
        {
            DataGridViewRow row = arbsGridViewVithFilter1.Rows[e.RowIndex];
            switch (arbsGridViewVithFilter1.Columns[e.ColumnIndex].Name)
            {
                case "IsFavorite":
                    {
                        if ((bool)row.Cells["IsFavorite"].Value)
                            e.Value = galnonia.Properties.Resources.favoritearb.ToBitmap();
                        else
                            e.Value = galnonia.Properties.Resources.unfavoritearb.ToBitmap();
                        break;
                    }
                case "IsDeleted":
                    {
                        if ((bool)row.Cells["IsDeleted"].Value)
                            e.Value = galnonia.Properties.Resources.addarb.ToBitmap();
                        else
                            e.Value = galnonia.Properties.Resources.deletearb.ToBitmap();
                        break;
                    }
                case "IsAvailable":
                    {
                        if ((bool)row.Cells["IsAvailable"].Value)
                            e.Value = galnonia.Properties.Resources.lupa;
                        else
                            e.Value = galnonia.Properties.Resources.exclamation;
                        break;
                    }
                case "MaxProfit":
                    {
                        double dblMaxProfit = (double)row.Cells["MaxProfit"].Value;
                        if (Double.IsNaN(dblMaxProfit))
                            e.Value = "";
                        break;
                    }
            }
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowHideForm();
        }

        private void showHideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowHideForm();
        }

        /// <summary>
        /// Application.Exit closes forms with a reason other than UserClosing, so FormClosing takes
        /// its real-close path.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Confirm exit?", "Ralvaren", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            Application.Exit();
        }

        /// <summary>
        /// The layout is saved on every close attempt. A user close is cancelled and only hides the
        /// window, so the app keeps running in the tray. Any other reason removes the tray icon and
        /// logs out, and a failing logout is ignored so the close is not stopped.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            previusState = this.WindowState;
            SaveSettings();
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
            else
            {
                this.notifyIcon1.Visible = false;
                this.notifyIcon1.Dispose();

                try
                {
                    DorreVia.User.Logout();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Reacts only to moves into or out of Minimized. Normal to Maximized does nothing, while
        /// Normal to Minimized stops the sync. The new state is stored in Program.fwsState, which
        /// ShowHideForm also writes.
        /// </summary>
        private void frmMain_Resize(object sender, EventArgs e)
        {
            if (Program.fwsState != this.WindowState)
            {
                if (Program.fwsState == FormWindowState.Minimized || this.WindowState == FormWindowState.Minimized)
                    this.RefreshData();
            }
            Program.fwsState = this.WindowState;
        }

        private void frmMain_VisibleChanged(object sender, EventArgs e)
        {
            Program.IsFormVisible = this.Visible;
            RefreshData();
        }

        private void pbOption_Click(object sender, EventArgs e)
        {
            this.Options();
        }

        private void linkLabelOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Options();
        }

        private void pbHelp_Click(object sender, EventArgs e)
        {
            this.Help();
        }

        private void linkLabelHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Help();
        }

        private void pbLogOut_Click(object sender, EventArgs e)
        {
            Program.LogOut();
        }


        private void llblLogout_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Program.LogOut();
        }

        private void llblSubscription_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.OpenPayment();
        }

        /// <summary>
        /// Deletes the saved filter chosen in the combo box after confirmation, removing it from
        /// both the filter collection and the combo. The default filter is then selected again.
        /// Without a matching saved filter, it only warns.
        /// </summary>
        private void tsbtnDelete_Click(object sender, EventArgs e)
        {
            if (!DorreVia.ServerProxy.IsConnected)
            {
                MessageBox.Show(this, "Connection to server lost. Please check your Internet connection.", "Connection Lost",
                   MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string filterName = galnonia.Class.ComboItem.GetItemValue(cbFilters);
            DorreVia.BookieFilter bf = null;
            if (filterName != null && filterName.Length > 0)
                bf = DorreVia.ArbSync.BookieFilters.GetByName(filterName);

            if (bf != null)
            {
                if (MessageBox.Show("Are you sure you want to delete \"" + cbFilters.SelectedItem.ToString() +
                    "\" ?", "Confirm delete", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    bool deleted = false;

                    DorreVia.ArbSync.BookieFilters.Remove(bf);
                    deleted = true;

                    if (deleted)
                    {
                        cbFilters.Items.RemoveAt(cbFilters.SelectedIndex);
                        cbFilters.Text = "";

                        SelectFilter();
                    }
                }
            }
            else
            {
                MessageBox.Show("Please select one of your filters",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Reads the icon states into the two lists and hands them to the save dialog. On OK it
        /// rebuilds the combo from the filter collection and reselects strLastSelectedFilter.
        /// </summary>
        private void tsbtnSave_Click(object sender, EventArgs e)
        {
            if (!DorreVia.ServerProxy.IsConnected)
            {
                MessageBox.Show(this, "Connection to server lost. Please check your Internet connection.", "Connection Lost",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            FillBookiesAlist();
            frmSave frmS = new frmSave(alUnWantedSites, alMustHaveSites, this);
            frmS.ShowDialog();
            if (frmS.DialogResult == DialogResult.OK)
            {
                cbFilters.Items.Clear();
                galnonia.Class.ComboItem.SetItems(cbFilters, DorreVia.ArbSync.BookieFilters);

                if (cbFilters.Items.Count > 0)
                {
                    galnonia.Class.ComboItem.SelectItem(cbFilters, strLastSelectedFilter);
                }
            }
            frmS.Dispose();
        }

        /// <summary>
        /// Checked sets every site to neutral and unchecked sets every site to excluded. The cast
        /// assumes flpSites holds only CheckImage controls, which are the only controls GetSites
        /// adds.
        /// </summary>
        private void checkBox1_Click(object sender, EventArgs e)
        {
            foreach (Control c in flpSites.Controls)
            {
                CheckImage checkImage = (CheckImage)c;
                if (checkBox1.Checked)
                    checkImage.CheckedState = CheckState.Indeterminate;
                else
                    checkImage.CheckedState = CheckState.Unchecked;
            }
        }

        string strLastSelectedFilter = "";
        /// <summary>
        /// When false, cbFilters_SelectedIndexChanged does nothing. btnApply_Click clears it while
        /// it resets the combo box.
        /// </summary>
        bool IsFireEvent = true;

        private void cbFilters_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!IsFireEvent)
                return;

            // The filter group is disabled while a filter is applied, and the finally block
            // re-enables it even if applying throws.
            this.gbFilters.Enabled = false;
            try
            {
                string filterName = galnonia.Class.ComboItem.GetItemValue(cbFilters);
                DorreVia.BookieFilter bf = null;
                if (filterName != null && filterName.Length > 0)
                    bf = DorreVia.ArbSync.BookieFilters.GetByName(filterName);

                if (bf != null)
                {
                    PopuniFilterSetting(bf);
                }
                else
                {
                    PopuniDefaultSetting();
                }
            }
            finally
            {
                this.gbFilters.Enabled = true;
            }
        }

        /// <summary>
        /// Applies the icon states as they are set, not a saved filter. The grid filter's bet and
        /// profit bounds are left as they were.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            this.gbFilters.Enabled = false;
            // Setting SelectedIndex to -1 raises SelectedIndexChanged. With the guard open,
            // PopuniDefaultSetting would reset every icon to neutral before FillBookiesAlist reads
            // them, and the user's choices would be lost.
            IsFireEvent = false;

            try
            {
                cbFilters.SelectedIndex = -1;
                cbFilters.Text = "";
                this.FillBookiesAlist();
                DorreVia.ArbSync.AllArbs.SetBookieFilter(alUnWantedSites, alMustHaveSites);
            }
            finally
            {

                IsFireEvent = true;
                this.gbFilters.Enabled = true;
            }
        }
        private void lnklblContact_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The e-mail is URL-encoded before it goes into the query string with the session id.
            frmBrowserOnly frmBo = new frmBrowserOnly("http://www.ralvaren.example/RalvaRenContact.aspx?idsession=" + DorreVia.User.SessionID + "&email=" + HttpUtility.UrlEncode(DorreVia.User.EMail), "Contact", 484, 362, this);
            frmBo.Show();
        }

        private void pbChat_Click(object sender, EventArgs e)
        {
            if (!DorreVia.ServerProxy.IsConnected)
            {
                MessageBox.Show(this, "Connection to server lost. Please check your Internet connection.", "Connection Lost",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string url = "";
            // Without a username or e-mail, the chat page opens with no user fields. The host
            // comes from the ChatServer app setting.
            if (DorreVia.User.Username.Length == 0 || DorreVia.User.EMail.Length == 0)
            {
                url = "http://" + System.Configuration.ConfigurationManager.AppSettings["ChatServer"] + "/livezillaRalvaren/livezilla.php";
            }
            else
            {
                Encoding enc = Encoding.UTF8;
                byte[] encodedBytesUsername = enc.GetBytes(DorreVia.User.Username);
                byte[] encodedBytesEmail = enc.GetBytes(DorreVia.User.EMail);
                // The UTF-8 bytes are Base64-encoded, then '=' becomes '_', '+' becomes '-' and
                // '/' becomes ','. The result is URL-encoded. For example, "a" gives "YQ==" and
                // then "YQ__".
                string encodeUserName = HttpUtility.UrlEncode(Convert.ToBase64String(encodedBytesUsername).Replace("=", "_").Replace("+", "-").Replace("/", ","));
                string encodeUserEmail = HttpUtility.UrlEncode(Convert.ToBase64String(encodedBytesEmail).Replace("=", "_").Replace("+", "-").Replace("/", ","));

                url = "http://" + System.Configuration.ConfigurationManager.AppSettings["ChatServer"] + "/livezillaRalvaren/livezilla.php?en=" + encodeUserName + "&ee=" + encodeUserEmail + "&eh=&ec=";
            }


            frmBrowserOnly f = new frmBrowserOnly(url, "Chat", 484, 562, this);
            f.Show(this);
        }

        #region ArbsGridLisner

        /// <summary>
        /// Sets a hand cursor and an action tooltip over the three clickable columns, and the
        /// default cursor elsewhere. The tooltip follows the cell's current value, so it names what
        /// a click would do.
        /// </summary>
        private void arbsGridViewVithFilter1_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 1 || e.ColumnIndex < 0)
            {
                return;
            }

            DataGridViewColumn dgvc = this.arbsGridViewVithFilter1.Columns[e.ColumnIndex];
            DataGridViewCell dgvCell = this.arbsGridViewVithFilter1.Rows[e.RowIndex].Cells[e.ColumnIndex];

            switch (dgvc.Name)
            {
                case "IsAvailable":
                    this.arbsGridViewVithFilter1.Cursor = Cursors.Hand;
                    dgvCell.ToolTipText = "Arb details";
                    break;
                case "IsDeleted":
                    this.arbsGridViewVithFilter1.Cursor = Cursors.Hand;
                    if ((bool)dgvCell.Value)
                        dgvCell.ToolTipText = "Move to active arbs";
                    else
                        dgvCell.ToolTipText = "Delete arb";
                    break;
                case "IsFavorite":
                    this.arbsGridViewVithFilter1.Cursor = Cursors.Hand;
                    if ((bool)dgvCell.Value)
                        dgvCell.ToolTipText = "Remove from favorites";
                    else
                        dgvCell.ToolTipText = "Add to favorites";
                    break;
                default:
                    this.arbsGridViewVithFilter1.Cursor = Cursors.Default;
                    break;
            }
        }

        /// <summary>
        /// Header clicks (row -1) are ignored. IsDeleted and IsFavorite flip the arb's current flag
        /// through the arb collection. IsAvailable opens details only when the row maps to an arb.
        /// </summary>
        private void arbsGridViewVithFilter1_CellClick(object sender, DataGridViewCellEventArgs e)
        {

            if (e.RowIndex >= 0 && e.ColumnIndex > -1)
            {
                if (!DorreVia.ServerProxy.IsConnected)
                {
                    MessageBox.Show(this, "Connection to server lost. Please check your Internet connection.", "Connection Lost",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                DorreVia.Arb arb = this.arbsGridViewVithFilter1.GetByRowIndex(e.RowIndex);
                DataGridViewColumn dgvc = this.arbsGridViewVithFilter1.Columns[e.ColumnIndex];
                switch (dgvc.Name)
                {
                    case "IsAvailable":
                        if (arb == null)
                            break;
                        this.OpenDetails();
                        break;
                    case "IsDeleted":
                        DorreVia.ArbSync.AllArbs.MarkArbAsDeleted(arb, !arb.IsDeleted);
                        break;
                    case "IsFavorite":
                        DorreVia.ArbSync.AllArbs.MarkArbAsFavorite(arb, !arb.IsFavorite);
                        break;
                }
            }
        }

        /// <summary>
        /// Enter opens details for the selected row. See PreviewKeyDown below for why the selection
        /// is still the row that was chosen.
        /// </summary>
        private void arbsGridViewVithFilter1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                if (arbsGridViewVithFilter1.SelectedRows.Count > 0 && arbsGridViewVithFilter1.SelectedRows[0] != null)
                    OpenDetails();
        }

        private void arbsGridViewVithFilter1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            this.OpenDetails();
        }

        /// <summary>
        /// The grid moves to the next row on Enter. Sending Up offsets that move, so KeyUp finds
        /// the row the user was on.
        /// </summary>
        private void arbsGridViewVithFilter1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                SendKeys.Send("{up}");
        }
        #endregion

        /// <summary>
        /// Runs every second (tmrClock.Interval is 1000). The label changes only when the last
        /// refresh is within five months of now; otherwise its text is left as it was. 90 seconds
        /// shows "01:30", and 1 hour 2 minutes 5 seconds shows "1:02:05", because mm counts only
        /// minutes within the hour.
        /// </summary>
        private void tmrClock_Tick(object sender, EventArgs e)
        {
            if (DorreVia.ArbSync.LastRefresh.AddMonths(5) > DateTime.Now)
            {
                // Minutes and seconds, with the hours in front once there are any.
                TimeSpan tsAgo = DateTime.Now - DorreVia.ArbSync.LastRefresh;
                lblLastUpdate.Text = "Last refresh " + (tsAgo.TotalHours >= 1 ? (int)tsAgo.TotalHours + ":" : "") + tsAgo.ToString("mm\\:ss") + " ago";
            }

        }

        /// <summary>
        /// Disposes the components container, which owns the tooltip, tray icon, context menu, sync
        /// component and clock timer created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. The header panel is docked at the top, the status strip at the
        /// bottom and the filter column on the right, and the grid fills what is left. Adding the
        /// grid first and the top panel last makes the docking give the edge panels their space
        /// before the grid fills. It also wires every control event handled above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblBookiesArbsText = new System.Windows.Forms.Label();
            this.lblNumberOfBookiesArbs = new System.Windows.Forms.Label();
            this.pbChat = new System.Windows.Forms.PictureBox();
            this.pbLogOut = new System.Windows.Forms.PictureBox();
            this.pbHelp = new System.Windows.Forms.PictureBox();
            this.pbOption = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lnklblContact = new System.Windows.Forms.LinkLabel();
            this.lblTotalArbText = new System.Windows.Forms.Label();
            this.llblLogout = new System.Windows.Forms.LinkLabel();
            this.linkLabelHelp = new System.Windows.Forms.LinkLabel();
            this.linkLabelOptions = new System.Windows.Forms.LinkLabel();
            this.lblFiltersArbs = new System.Windows.Forms.Label();
            this.lblNumberOfArbs = new System.Windows.Forms.Label();
            this.lblNumberOfFilteredArbs = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.gbFilters = new System.Windows.Forms.GroupBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.flpSites = new System.Windows.Forms.FlowLayoutPanel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.chkExclude = new System.Windows.Forms.CheckBox();
            this.chkCan = new System.Windows.Forms.CheckBox();
            this.chkMust = new System.Windows.Forms.CheckBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbtnDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbtnSave = new System.Windows.Forms.ToolStripButton();
            this.cbFilters = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.gbSubscriptionStatus = new System.Windows.Forms.GroupBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.pbMessageIcon = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.llblSubscription = new System.Windows.Forms.LinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbStatus = new System.Windows.Forms.PictureBox();
            this.lblLastUpdate = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showHideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.arbsGridViewVithFilter1 = new DorreVia.Windows.Forms.ArbsGridViewVithFilter();
            this.arbSync1 = new DorreVia.ArbSync(this.components);
            this.tmrClock = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbChat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbOption)).BeginInit();
            this.panel4.SuspendLayout();
            this.gbFilters.SuspendLayout();
            this.panel5.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.gbSubscriptionStatus.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMessageIcon)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbStatus)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.arbsGridViewVithFilter1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel2.BackgroundImage = global::galnonia.Properties.Resources.mb_win_main;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.lblBookiesArbsText);
            this.panel2.Controls.Add(this.lblNumberOfBookiesArbs);
            this.panel2.Controls.Add(this.pbChat);
            this.panel2.Controls.Add(this.pbLogOut);
            this.panel2.Controls.Add(this.pbHelp);
            this.panel2.Controls.Add(this.pbOption);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.lnklblContact);
            this.panel2.Controls.Add(this.lblTotalArbText);
            this.panel2.Controls.Add(this.llblLogout);
            this.panel2.Controls.Add(this.linkLabelHelp);
            this.panel2.Controls.Add(this.linkLabelOptions);
            this.panel2.Controls.Add(this.lblFiltersArbs);
            this.panel2.Controls.Add(this.lblNumberOfArbs);
            this.panel2.Controls.Add(this.lblNumberOfFilteredArbs);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1084, 102);
            this.panel2.TabIndex = 5;
            // 
            // lblBookiesArbsText
            // 
            this.lblBookiesArbsText.AutoSize = true;
            this.lblBookiesArbsText.BackColor = System.Drawing.Color.Transparent;
            this.lblBookiesArbsText.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBookiesArbsText.ForeColor = System.Drawing.Color.White;
            this.lblBookiesArbsText.Location = new System.Drawing.Point(290, 71);
            this.lblBookiesArbsText.Name = "lblBookiesArbsText";
            this.lblBookiesArbsText.Size = new System.Drawing.Size(159, 13);
            this.lblBookiesArbsText.TabIndex = 23;
            this.lblBookiesArbsText.Text = "Total arbs by bookie filter:";
            // 
            // lblNumberOfBookiesArbs
            // 
            this.lblNumberOfBookiesArbs.AutoSize = true;
            this.lblNumberOfBookiesArbs.BackColor = System.Drawing.Color.Transparent;
            this.lblNumberOfBookiesArbs.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumberOfBookiesArbs.ForeColor = System.Drawing.Color.White;
            this.lblNumberOfBookiesArbs.Location = new System.Drawing.Point(450, 67);
            this.lblNumberOfBookiesArbs.Name = "lblNumberOfBookiesArbs";
            this.lblNumberOfBookiesArbs.Size = new System.Drawing.Size(18, 18);
            this.lblNumberOfBookiesArbs.TabIndex = 24;
            this.lblNumberOfBookiesArbs.Text = "0";
            // 
            // pbChat
            // 
            this.pbChat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbChat.BackColor = System.Drawing.Color.Transparent;
            this.pbChat.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbChat.Location = new System.Drawing.Point(980, 50);
            this.pbChat.Name = "pbChat";
            this.pbChat.Size = new System.Drawing.Size(77, 25);
            this.pbChat.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbChat.TabIndex = 22;
            this.pbChat.TabStop = false;
            this.pbChat.Click += new System.EventHandler(this.pbChat_Click);
            // 
            // pbLogOut
            // 
            this.pbLogOut.BackColor = System.Drawing.Color.Transparent;
            this.pbLogOut.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbLogOut.Image = ((System.Drawing.Image)(resources.GetObject("pbLogOut.Image")));
            this.pbLogOut.Location = new System.Drawing.Point(576, 8);
            this.pbLogOut.Name = "pbLogOut";
            this.pbLogOut.Size = new System.Drawing.Size(16, 16);
            this.pbLogOut.TabIndex = 21;
            this.pbLogOut.TabStop = false;
            this.pbLogOut.Click += new System.EventHandler(this.pbLogOut_Click);
            // 
            // pbHelp
            // 
            this.pbHelp.BackColor = System.Drawing.Color.Transparent;
            this.pbHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbHelp.Image = ((System.Drawing.Image)(resources.GetObject("pbHelp.Image")));
            this.pbHelp.Location = new System.Drawing.Point(515, 7);
            this.pbHelp.Name = "pbHelp";
            this.pbHelp.Size = new System.Drawing.Size(16, 16);
            this.pbHelp.TabIndex = 20;
            this.pbHelp.TabStop = false;
            this.pbHelp.Click += new System.EventHandler(this.pbHelp_Click);
            // 
            // pbOption
            // 
            this.pbOption.BackColor = System.Drawing.Color.Transparent;
            this.pbOption.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbOption.Image = ((System.Drawing.Image)(resources.GetObject("pbOption.Image")));
            this.pbOption.Location = new System.Drawing.Point(429, 8);
            this.pbOption.Name = "pbOption";
            this.pbOption.Size = new System.Drawing.Size(16, 16);
            this.pbOption.TabIndex = 7;
            this.pbOption.TabStop = false;
            this.pbOption.Click += new System.EventHandler(this.pbOption_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(965, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(115, 13);
            this.label1.TabIndex = 18;
            this.label1.Text = "08:00 - 15:00 GMT";
            // 
            // lnklblContact
            // 
            this.lnklblContact.ActiveLinkColor = System.Drawing.Color.LightGray;
            this.lnklblContact.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnklblContact.AutoSize = true;
            this.lnklblContact.BackColor = System.Drawing.Color.Transparent;
            this.lnklblContact.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnklblContact.LinkColor = System.Drawing.Color.White;
            this.lnklblContact.Location = new System.Drawing.Point(974, 76);
            this.lnklblContact.Name = "lnklblContact";
            this.lnklblContact.Size = new System.Drawing.Size(89, 18);
            this.lnklblContact.TabIndex = 17;
            this.lnklblContact.TabStop = true;
            this.lnklblContact.Text = "&Contact us";
            this.lnklblContact.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblContact_LinkClicked);
            // 
            // lblTotalArbText
            // 
            this.lblTotalArbText.AutoSize = true;
            this.lblTotalArbText.BackColor = System.Drawing.Color.Transparent;
            this.lblTotalArbText.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalArbText.ForeColor = System.Drawing.Color.White;
            this.lblTotalArbText.Location = new System.Drawing.Point(342, 46);
            this.lblTotalArbText.Name = "lblTotalArbText";
            this.lblTotalArbText.Size = new System.Drawing.Size(107, 13);
            this.lblTotalArbText.TabIndex = 7;
            this.lblTotalArbText.Text = "Total active arbs:";
            // 
            // llblLogout
            // 
            this.llblLogout.AutoSize = true;
            this.llblLogout.BackColor = System.Drawing.Color.Transparent;
            this.llblLogout.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llblLogout.LinkColor = System.Drawing.Color.White;
            this.llblLogout.Location = new System.Drawing.Point(594, 4);
            this.llblLogout.Name = "llblLogout";
            this.llblLogout.Size = new System.Drawing.Size(60, 18);
            this.llblLogout.TabIndex = 4;
            this.llblLogout.TabStop = true;
            this.llblLogout.Text = "&Logout";
            this.llblLogout.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblLogout_LinkClicked);
            // 
            // linkLabelHelp
            // 
            this.linkLabelHelp.AutoSize = true;
            this.linkLabelHelp.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelHelp.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelHelp.LinkColor = System.Drawing.Color.White;
            this.linkLabelHelp.Location = new System.Drawing.Point(533, 4);
            this.linkLabelHelp.Name = "linkLabelHelp";
            this.linkLabelHelp.Size = new System.Drawing.Size(40, 18);
            this.linkLabelHelp.TabIndex = 2;
            this.linkLabelHelp.TabStop = true;
            this.linkLabelHelp.Text = "Help";
            this.linkLabelHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHelp_LinkClicked);
            // 
            // linkLabelOptions
            // 
            this.linkLabelOptions.AutoSize = true;
            this.linkLabelOptions.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelOptions.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelOptions.LinkColor = System.Drawing.Color.White;
            this.linkLabelOptions.Location = new System.Drawing.Point(447, 5);
            this.linkLabelOptions.Name = "linkLabelOptions";
            this.linkLabelOptions.Size = new System.Drawing.Size(65, 18);
            this.linkLabelOptions.TabIndex = 1;
            this.linkLabelOptions.TabStop = true;
            this.linkLabelOptions.Text = "&Options";
            this.linkLabelOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelOptions_LinkClicked);
            // 
            // lblFiltersArbs
            // 
            this.lblFiltersArbs.AutoSize = true;
            this.lblFiltersArbs.BackColor = System.Drawing.Color.Transparent;
            this.lblFiltersArbs.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFiltersArbs.ForeColor = System.Drawing.Color.White;
            this.lblFiltersArbs.Location = new System.Drawing.Point(560, 46);
            this.lblFiltersArbs.Name = "lblFiltersArbs";
            this.lblFiltersArbs.Size = new System.Drawing.Size(140, 13);
            this.lblFiltersArbs.TabIndex = 10;
            this.lblFiltersArbs.Text = "Arbs with current filter:";
            // 
            // lblNumberOfArbs
            // 
            this.lblNumberOfArbs.AutoSize = true;
            this.lblNumberOfArbs.BackColor = System.Drawing.Color.Transparent;
            this.lblNumberOfArbs.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumberOfArbs.ForeColor = System.Drawing.Color.White;
            this.lblNumberOfArbs.Location = new System.Drawing.Point(450, 42);
            this.lblNumberOfArbs.Name = "lblNumberOfArbs";
            this.lblNumberOfArbs.Size = new System.Drawing.Size(18, 18);
            this.lblNumberOfArbs.TabIndex = 9;
            this.lblNumberOfArbs.Text = "0";
            // 
            // lblNumberOfFilteredArbs
            // 
            this.lblNumberOfFilteredArbs.AutoSize = true;
            this.lblNumberOfFilteredArbs.BackColor = System.Drawing.Color.Transparent;
            this.lblNumberOfFilteredArbs.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumberOfFilteredArbs.ForeColor = System.Drawing.Color.White;
            this.lblNumberOfFilteredArbs.Location = new System.Drawing.Point(699, 42);
            this.lblNumberOfFilteredArbs.Name = "lblNumberOfFilteredArbs";
            this.lblNumberOfFilteredArbs.Size = new System.Drawing.Size(18, 18);
            this.lblNumberOfFilteredArbs.TabIndex = 14;
            this.lblNumberOfFilteredArbs.Text = "0";
            // 
            // panel4
            // 
            this.panel4.AutoScroll = true;
            this.panel4.BackColor = System.Drawing.Color.White;
            this.panel4.Controls.Add(this.gbFilters);
            this.panel4.Controls.Add(this.gbSubscriptionStatus);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(815, 102);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(269, 804);
            this.panel4.TabIndex = 6;
            // 
            // gbFilters
            // 
            this.gbFilters.Controls.Add(this.btnApply);
            this.gbFilters.Controls.Add(this.flpSites);
            this.gbFilters.Controls.Add(this.panel5);
            this.gbFilters.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbFilters.Location = new System.Drawing.Point(0, 67);
            this.gbFilters.Name = "gbFilters";
            this.gbFilters.Size = new System.Drawing.Size(269, 533);
            this.gbFilters.TabIndex = 10;
            this.gbFilters.TabStop = false;
            this.gbFilters.Text = "Bookie filter";
            // 
            // btnApply
            // 
            this.btnApply.AutoSize = true;
            this.btnApply.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnApply.BackColor = System.Drawing.Color.White;
            this.btnApply.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnApply.FlatAppearance.BorderSize = 0;
            this.btnApply.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnApply.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnApply.Location = new System.Drawing.Point(110, 498);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(49, 23);
            this.btnApply.TabIndex = 7;
            this.btnApply.Tag = "";
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = false;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // flpSites
            // 
            this.flpSites.AutoScroll = true;
            this.flpSites.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.flpSites.Dock = System.Windows.Forms.DockStyle.Top;
            this.flpSites.Location = new System.Drawing.Point(3, 119);
            this.flpSites.Name = "flpSites";
            this.flpSites.Size = new System.Drawing.Size(263, 368);
            this.flpSites.TabIndex = 9;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.label2);
            this.panel5.Controls.Add(this.chkExclude);
            this.panel5.Controls.Add(this.chkCan);
            this.panel5.Controls.Add(this.chkMust);
            this.panel5.Controls.Add(this.toolStrip1);
            this.panel5.Controls.Add(this.cbFilters);
            this.panel5.Controls.Add(this.checkBox1);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel5.Location = new System.Drawing.Point(3, 16);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(263, 103);
            this.panel5.TabIndex = 0;
            // 
            // chkExclude
            // 
            this.chkExclude.AutoSize = true;
            this.chkExclude.Enabled = false;
            this.chkExclude.Location = new System.Drawing.Point(184, 77);
            this.chkExclude.Name = "chkExclude";
            this.chkExclude.Size = new System.Drawing.Size(70, 17);
            this.chkExclude.TabIndex = 2;
            this.chkExclude.Text = "Exclude";
            this.chkExclude.ThreeState = true;
            this.toolTip1.SetToolTip(this.chkExclude, "Exclude bookie");
            this.chkExclude.UseVisualStyleBackColor = true;
            // 
            // chkCan
            // 
            this.chkCan.AutoSize = true;
            this.chkCan.Checked = true;
            this.chkCan.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.chkCan.Enabled = false;
            this.chkCan.Location = new System.Drawing.Point(122, 77);
            this.chkCan.Name = "chkCan";
            this.chkCan.Size = new System.Drawing.Size(49, 17);
            this.chkCan.TabIndex = 1;
            this.chkCan.Text = "Can";
            this.chkCan.ThreeState = true;
            this.toolTip1.SetToolTip(this.chkCan, "Can have bookie");
            this.chkCan.UseVisualStyleBackColor = true;
            // 
            // chkMust
            // 
            this.chkMust.AutoSize = true;
            this.chkMust.Checked = true;
            this.chkMust.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMust.Enabled = false;
            this.chkMust.Location = new System.Drawing.Point(57, 77);
            this.chkMust.Name = "chkMust";
            this.chkMust.Size = new System.Drawing.Size(52, 17);
            this.chkMust.TabIndex = 0;
            this.chkMust.Text = "Must";
            this.chkMust.ThreeState = true;
            this.toolTip1.SetToolTip(this.chkMust, "Must have bookie");
            this.chkMust.UseVisualStyleBackColor = true;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnDelete,
            this.tsbtnSave});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip1.Location = new System.Drawing.Point(179, 21);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(47, 23);
            this.toolStrip1.TabIndex = 11;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbtnDelete
            // 
            this.tsbtnDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnDelete.Name = "tsbtnDelete";
            this.tsbtnDelete.Size = new System.Drawing.Size(23, 4);
            this.tsbtnDelete.ToolTipText = "Delete selected filter";
            this.tsbtnDelete.Click += new System.EventHandler(this.tsbtnDelete_Click);
            // 
            // tsbtnSave
            // 
            this.tsbtnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnSave.Image")));
            this.tsbtnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnSave.Name = "tsbtnSave";
            this.tsbtnSave.Size = new System.Drawing.Size(23, 20);
            this.tsbtnSave.ToolTipText = "Save filter";
            this.tsbtnSave.Click += new System.EventHandler(this.tsbtnSave_Click);
            // 
            // cbFilters
            // 
            this.cbFilters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilters.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFilters.FormattingEnabled = true;
            this.cbFilters.Location = new System.Drawing.Point(5, 23);
            this.cbFilters.Name = "cbFilters";
            this.cbFilters.Size = new System.Drawing.Size(158, 21);
            this.cbFilters.TabIndex = 10;
            this.cbFilters.SelectedIndexChanged += new System.EventHandler(this.cbFilters_SelectedIndexChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox1.Location = new System.Drawing.Point(5, 53);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.checkBox1.Size = new System.Drawing.Size(132, 17);
            this.checkBox1.TabIndex = 8;
            this.checkBox1.Text = "Check/Uncheck all";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Click += new System.EventHandler(this.checkBox1_Click);
            // 
            // gbSubscriptionStatus
            // 
            this.gbSubscriptionStatus.Controls.Add(this.panel6);
            this.gbSubscriptionStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbSubscriptionStatus.Location = new System.Drawing.Point(0, 0);
            this.gbSubscriptionStatus.Name = "gbSubscriptionStatus";
            this.gbSubscriptionStatus.Size = new System.Drawing.Size(269, 67);
            this.gbSubscriptionStatus.TabIndex = 25;
            this.gbSubscriptionStatus.TabStop = false;
            this.gbSubscriptionStatus.Text = "Subscription status";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.pbMessageIcon);
            this.panel6.Controls.Add(this.lblMessage);
            this.panel6.Controls.Add(this.llblSubscription);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel6.Location = new System.Drawing.Point(3, 17);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(263, 47);
            this.panel6.TabIndex = 7;
            // 
            // pbMessageIcon
            // 
            this.pbMessageIcon.BackColor = System.Drawing.Color.Transparent;
            this.pbMessageIcon.Cursor = System.Windows.Forms.Cursors.No;
            this.pbMessageIcon.Location = new System.Drawing.Point(5, 12);
            this.pbMessageIcon.Name = "pbMessageIcon";
            this.pbMessageIcon.Size = new System.Drawing.Size(24, 24);
            this.pbMessageIcon.TabIndex = 23;
            this.pbMessageIcon.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.Location = new System.Drawing.Point(93, 7);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(149, 13);
            this.lblMessage.TabIndex = 7;
            this.lblMessage.Text = "You trial period expire at";
            // 
            // llblSubscription
            // 
            this.llblSubscription.AutoSize = true;
            this.llblSubscription.BackColor = System.Drawing.Color.Transparent;
            this.llblSubscription.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llblSubscription.LinkColor = System.Drawing.Color.Black;
            this.llblSubscription.Location = new System.Drawing.Point(99, 25);
            this.llblSubscription.Name = "llblSubscription";
            this.llblSubscription.Size = new System.Drawing.Size(138, 13);
            this.llblSubscription.TabIndex = 23;
            this.llblSubscription.TabStop = true;
            this.llblSubscription.Text = "&Click here to subscribe";
            this.llblSubscription.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblSubscription_LinkClicked);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pbStatus);
            this.panel1.Controls.Add(this.lblLastUpdate);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 906);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1084, 29);
            this.panel1.TabIndex = 8;
            // 
            // pbStatus
            // 
            this.pbStatus.Image = global::galnonia.Properties.Resources.traffic_light_green;
            this.pbStatus.Location = new System.Drawing.Point(12, 7);
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Size = new System.Drawing.Size(14, 15);
            this.pbStatus.TabIndex = 7;
            this.pbStatus.TabStop = false;
            // 
            // lblLastUpdate
            // 
            this.lblLastUpdate.AutoSize = true;
            this.lblLastUpdate.Location = new System.Drawing.Point(32, 9);
            this.lblLastUpdate.Name = "lblLastUpdate";
            this.lblLastUpdate.Size = new System.Drawing.Size(0, 13);
            this.lblLastUpdate.TabIndex = 7;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "RalvaRen - Ultimate Arbitrage Tool";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showHideToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(135, 48);
            // 
            // showHideToolStripMenuItem
            // 
            this.showHideToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showHideToolStripMenuItem.Name = "showHideToolStripMenuItem";
            this.showHideToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.showHideToolStripMenuItem.Text = "Show/Hide";
            this.showHideToolStripMenuItem.Click += new System.EventHandler(this.showHideToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // arbsGridViewVithFilter1
            // 
            this.arbsGridViewVithFilter1.AllowUserToAddRows = false;
            this.arbsGridViewVithFilter1.AllowUserToDeleteRows = false;
            this.arbsGridViewVithFilter1.AllowUserToOrderColumns = true;
            this.arbsGridViewVithFilter1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.arbsGridViewVithFilter1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.arbsGridViewVithFilter1.BackgroundColor = System.Drawing.Color.White;
            this.arbsGridViewVithFilter1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.arbsGridViewVithFilter1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.arbsGridViewVithFilter1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.arbsGridViewVithFilter1.Location = new System.Drawing.Point(0, 102);
            this.arbsGridViewVithFilter1.Name = "arbsGridViewVithFilter1";
            this.arbsGridViewVithFilter1.ReadOnly = true;
            this.arbsGridViewVithFilter1.RowHeadersVisible = false;
            this.arbsGridViewVithFilter1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.arbsGridViewVithFilter1.Size = new System.Drawing.Size(815, 804);
            this.arbsGridViewVithFilter1.TabIndex = 7;
            this.arbsGridViewVithFilter1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.arbsGridViewVithFilter1_CellClick);
            this.arbsGridViewVithFilter1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.arbsGridViewVithFilter1_CellDoubleClick);
            this.arbsGridViewVithFilter1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.arbsGridViewVithFilter1_CellFormatting);
            this.arbsGridViewVithFilter1.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.arbsGridViewVithFilter1_CellMouseEnter);
            this.arbsGridViewVithFilter1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.arbsGridViewVithFilter1_KeyUp);
            this.arbsGridViewVithFilter1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.arbsGridViewVithFilter1_PreviewKeyDown);
            // 
            // tmrClock
            // 
            this.tmrClock.Enabled = true;
            this.tmrClock.Interval = 1000;
            this.tmrClock.Tick += new System.EventHandler(this.tmrClock_Tick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(7, 78);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 13);
            this.label2.TabIndex = 24;
            this.label2.Text = "Help:";
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1084, 935);
            this.Controls.Add(this.arbsGridViewVithFilter1);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1000, 475);
            this.Name = "frmMain";
            this.Text = "frmMain";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.VisibleChanged += new System.EventHandler(this.frmMain_VisibleChanged);
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbChat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbOption)).EndInit();
            this.panel4.ResumeLayout(false);
            this.gbFilters.ResumeLayout(false);
            this.gbFilters.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.gbSubscriptionStatus.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMessageIcon)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbStatus)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.arbsGridViewVithFilter1)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox pbChat;
        private System.Windows.Forms.PictureBox pbLogOut;
        private System.Windows.Forms.PictureBox pbHelp;
        private System.Windows.Forms.PictureBox pbOption;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.LinkLabel lnklblContact;
        private System.Windows.Forms.Label lblTotalArbText;
        private System.Windows.Forms.LinkLabel llblLogout;
        private System.Windows.Forms.LinkLabel linkLabelHelp;
        private System.Windows.Forms.LinkLabel linkLabelOptions;
        private System.Windows.Forms.Label lblFiltersArbs;
        private System.Windows.Forms.Label lblNumberOfArbs;
        private System.Windows.Forms.Label lblNumberOfFilteredArbs;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.GroupBox gbFilters;
        private System.Windows.Forms.Button btnApply;
        /// <summary>
        /// Holds one CheckImage per bookie site. Its tri-state icons are the editable form of the
        /// current bookie filter.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel flpSites;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbtnDelete;
        private System.Windows.Forms.ToolStripButton tsbtnSave;
        private System.Windows.Forms.ComboBox cbFilters;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.GroupBox gbSubscriptionStatus;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.PictureBox pbMessageIcon;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.LinkLabel llblSubscription;
        /// <summary>
        /// The arb grid. It is read-only, selects whole rows and lets the user reorder columns, and
        /// SaveSettings stores that order.
        /// </summary>
        private DorreVia.Windows.Forms.ArbsGridViewVithFilter arbsGridViewVithFilter1;
        /// <summary>
        /// Sync component initialised in the constructor. Its RefreshStarted and RefreshFinished
        /// events drive the status light.
        /// </summary>
        private DorreVia.ArbSync arbSync1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pbStatus;
        private System.Windows.Forms.Label lblLastUpdate;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem showHideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Label lblBookiesArbsText;
        private System.Windows.Forms.Label lblNumberOfBookiesArbs;
        /// <summary>
        /// Three disabled sample boxes that show what each state means: Checked is a required site
        /// (Must), Indeterminate a neutral site (Can), and Unchecked an excluded site (Exclude),
        /// matching FillBookiesAlist.
        /// </summary>
        private System.Windows.Forms.CheckBox chkExclude;
        private System.Windows.Forms.CheckBox chkCan;
        private System.Windows.Forms.CheckBox chkMust;
        /// <summary>
        /// Enabled by the designer with a 1000 ms interval. It ticks from the start and updates the
        /// last-refresh label.
        /// </summary>
        private System.Windows.Forms.Timer tmrClock;
        private System.Windows.Forms.Label label2;
    }
}
