/*
 * Hosts one browser tab that, for a site with a positive id, replays a server-supplied script of
 * login and odds-checking steps against each loaded page. The constructor fetches the script into
 * dsKoraci; DocumentCompleted then calls DoAutoSurf, either directly or after a five-second
 * BackgroundWorker delay. DoAutoSurf looks up the step numbered intStep, matches the URL and
 * frame, checks login state and runs that step's sub-step commands. Progress carries between page
 * loads in intStep, intPreviousStep, intPreviousType and IsWaitingStatus, so steps advance only as
 * pages complete. Bets passed to AddDescription feed the placeholders in sub-step names and
 * parameters, and odds checks write per-bet status back to the owner form, the server and the tab
 * image.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using galnonia.Class;
using System.Text.RegularExpressions;
using System.Collections.Generic;
namespace galnonia
{
    public partial class ucBrowser : UserControl
    {
        /// <summary>
        /// Id of the current row in the Steps table. DoAutoSurf looks it up on each page load and
        /// advances it, so the script starts at step 1 and resumes where the previous page left
        /// off.
        /// </summary>
        int intStep = 1;
        /// <summary>
        /// Credentials typed by the AUN, FCWU, APW and FCWP commands. If either is empty,
        /// CheckLoggedIn jumps past Type 1 steps instead of inspecting the page.
        /// </summary>
        String UserName = "";
        String Password = "";
        /// <summary>
        /// IsWorking only sets the loading panel's first visibility, and the panel is hidden again
        /// below when no script is loaded. The tab icon starts as the refresh image until
        /// UpdateTabImage replaces it with a result.
        /// </summary>
        public ucBrowser(frmBrowser frBrowser, int intIdSite, String strUserName, String strPassword, bool IsWorking, TabPageEx tab)
        {
            InitializeComponent();
            pnlWorking.Visible = IsWorking;
            UserName = strUserName;
            Password = strPassword;
            IdSite = intIdSite;
            browser.ScriptErrorsSuppressed = true;
            browser.CanGoBackChanged +=new EventHandler(browser_CanGoBackChanged);
            browser.CanGoForwardChanged +=new EventHandler(browser_CanGoForwardChanged);
            pnlDescription.Visible = false;
            owner = frBrowser;
            ownerTab = tab;
            if (ownerTab != null)
            {
                ownerTab.Image = Properties.Resources.refresh;
            }
            if (dsKoraci != null)
            {
                dsKoraci.Dispose();
                dsKoraci = null;
            }
            if (IdSite > 0)
            {
                // A script is fetched only for positive site ids. Otherwise dsKoraci stays null,
                // and DocumentCompleted and DoAutoSurf do no automation.
                dsKoraci = DorreVia.ServerProxy.GetAutoLoginSteps(IdSite);
            }
            // Without steps nothing would later hide the loading panel, so it is hidden here.
            if (dsKoraci == null || dsKoraci.Tables.Count == 0)
            {
                pnlWorking.Visible = false;
            }
        }
        /// <summary>
        /// Rebuilds the bet grid as a four-column string table. Its column names match the designer
        /// columns' DataPropertyName values, so binding fills Betgroup, bet, Stake and Odd. A null
        /// or empty list leaves grid and panel as they were. Heights grow 19 pixels per bet: three
        /// bets give a 137-pixel panel and an 87-pixel grid.
        /// </summary>
        public void RecalculateStake(List<BetSiteData> liBetOnSite)
        {
            if (liBetOnSite != null && liBetOnSite.Count > 0)
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("BetGroupSite", typeof(String));
                dt.Columns.Add("BetSite", typeof(String));
                dt.Columns.Add("Stake", typeof(String));
                dt.Columns.Add("Odd", typeof(String));
                DataRow dr;
                foreach (BetSiteData row in liBetOnSite)
                {
                    dr = dt.NewRow();
                    dr["BetGroupSite"] = row.Bet_Group_Site;
                    dr["BetSite"] = row.Bet_Site;
                    dr["Stake"] = row.Stake;
                    dr["Odd"] = row.Odds;
                    dt.Rows.Add(dr);
                }
                dataGridView1.DataSource = dt;
                pnlDescription.Height = 19 * liBetOnSite.Count + 80;
                dataGridView1.Height = 19 * liBetOnSite.Count + 30;
                dt.Dispose();
            }
        }
        /// <summary>
        /// The bets stored here are what DoAutoSurf, GetName, GetParameters and PlaceBet later read
        /// through liBetData. A null list hides the panel but keeps any earlier liBetData.
        /// </summary>
        public void AddDescription(string page, List<BetSiteData> liBetOnSite, string headline, string tabText)
        {
            if (liBetOnSite != null)
            {
                liBetData = liBetOnSite;
                pnlDescription.Visible = true;
                lblEvent.Text = headline;
                // Drops a parenthesised suffix from the tab caption, so "Home (2)" becomes "Home".
                // The text stays whole when "(" is absent or is its first character.
                int intTo = tabText.IndexOf("(");
                if (intTo > 0)
                {
                    tabText = tabText.Substring(0, intTo).Trim();
                }
                label1.Text = "On " + tabText + " check following bets:";
                RecalculateStake(liBetOnSite);

            }
            else
            {
                pnlDescription.Visible = false;
            }
            // An empty page or about:blank skips navigation and leaves the current page loaded.
            // Otherwise the page is requested with a fixed Referer line passed as the
            // additional-headers argument.
            if (!page.Equals("") && !page.Equals("about:blank"))
            {
                browser.Navigate(page, null, null, "Referer: http://www.google.com\r\n");
            }
        }
        /// <summary>
        /// Navigation-only variant: it hides the bet panel but leaves liBetData untouched.
        /// </summary>
        public void AddDescription(string page)
        {
            pnlDescription.Visible = false;
            if (!page.Equals("") && !page.Equals("about:blank"))
            {
                browser.Navigate(page, null, null, "Referer: http://www.google.com\r\n");
            }
        }
        private void browser_CanGoForwardChanged(object sender, EventArgs e)
        {
            owner.btnForward.Enabled = !owner.btnForward.Enabled;
        }

        private void browser_CanGoBackChanged(object sender, EventArgs e)
        {
            owner.btnBack.Enabled = !owner.btnBack.Enabled;
        }

        /// <summary>
        /// DocumentCompleted can fire once per frame, and e.Url is the document that finished, so
        /// each step's Condition regex decides which of those loads it acts on. Sites 25 and 5
        /// start the worker, whose sleep delays DoAutoSurf until bw_RunWorkerCompleted. If the
        /// worker is already busy the loop body never runs and that load triggers nothing. Other
        /// positive ids run DoAutoSurf at once.
        /// </summary>
        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            lblState.Text = "Done";
            if (IdSite == 25)
            {
                while (!bw.IsBusy)
                {
                    bw.WorkerReportsProgress = false;
                    bw.RunWorkerAsync();
                }
            }

            else if (IdSite == 5)
            {
                while (!bw.IsBusy)
                {
                    bw.WorkerReportsProgress = false;
                    bw.RunWorkerAsync(e.Url.ToString());
                }
            }
            else if (IdSite > 0)
            {
                DoAutoSurf(e.Url.ToString());
            }
            toolStripProgressBar1.Visible = false;
        }
        private int IdSite;
        /// <summary>
        /// Script tables read by name: Steps, SubSteps, OddsSteps, Parameters and, optionally,
        /// Convert.
        /// </summary>
        DataSet dsKoraci;
        /// <summary>
        /// These remember the last step DoAutoSurf ran. IsWaitingStatus marks a step label on the
        /// status boxes that still awaits its status label.
        /// </summary>
        int intPreviousStep = 0;
        int intPreviousType = 0;
        bool IsWaitingStatus = false;
        /// <summary>
        /// Set by AddDescription. The commands that loop over bets, and FIND_CONTROL_ADDSTEP,
        /// expect it to be non-null.
        /// </summary>
        List<BetSiteData> liBetData;
        /// <summary>
        /// Runs one step of the script against the page at strUrl. It finds row intStep and
        /// resolves the target window through the step's Condition and Frame. CheckLoggedIn may
        /// then jump to a later step and window. It updates the status boxes, executes the step's
        /// sub-steps in Id order, and finally advances intStep unless a command cleared IsGoToNext.
        /// An early return leaves intStep unchanged, so the same step is tried again on the next
        /// page load.
        /// </summary>
        private void DoAutoSurf(String strUrl)
        {
            if (dsKoraci == null || dsKoraci.Tables.Count == 0)
            {
                return;
            }
            DataRowCollection drcSteps = dsKoraci.Tables["Steps"].Rows;
            // DataRowCollection.Find searches by primary key, so the Steps table must carry one,
            // with values matching intStep.
            DataRow drStep = drcSteps.Find(intStep);
            //Find out which browser windows to do auto surf
            if (drStep == null)
            {
                return;
            }
            // With IsRegex true, a page whose URL doesn't match the step's Condition yields null
            // and is ignored.
            HtmlWindow win = GetBrowserWindows(drStep, strUrl, true);
            if (win == null)
            {
                return;
            }

            //Search if user is logged in some site (specific for each site)
            String strLoggedIn = "";
            // Captured before CheckLoggedIn, which can swap drStep for a later step. The
            // comparison further down uses this value to detect that swap.
            String strStepComment = drStep["Comment"].ToString();
            // CheckLoggedIn returns 1 or -1; only 1 is reported as Ok.
            int intLoggedIn = CheckLoggedIn(ref win, ref drStep, strUrl);

            if (intLoggedIn == 1)
            {
                strLoggedIn = "Ok";
            }
            else
            {
                strLoggedIn = "Failed";
            }
            //Find next window because this same can differ from first
            if (win == null || drStep == null)
            {
                // A null win or drStep here comes from GoToNextStep. When no step label exists yet
                // and the step type is above 1, one final step/status pair is recorded before
                // stopping.
                if (drStep != null && (int)drStep["Type"] > 1 && statusBox2.LastStep == null)
                {
                    statusBox2.CreateStepLabel(strStepComment);
                    statusBox2.CreateStatusLabel(strLoggedIn, false);
                    statusBox1.CreateStepLabel(strStepComment);
                    statusBox1.CreateStatusLabel(strLoggedIn, false);
                    IsWaitingStatus = false;
                }
                return;
            }

            // intStep may now be the step CheckLoggedIn jumped to, so the sub-steps come from that
            // step.
            DataRow[] drSubSteps = dsKoraci.Tables["SubSteps"].Select("IdStep=" + intStep, "Id asc");
            String strName = "", strPattern = "", strSecondHtmlType = "", strSecondName = "";
            //Needs to go to next step
            bool IsGoToNext = true;
            String status = "";
            // Once a later step of a different type arrives, this closes the pending label from an
            // earlier step using this page's login result. A separate step label is added only
            // when drStep was replaced by a step with a different comment. A failed result after a
            // type 0 or 1 step also gets a link label.
            if (IsWaitingStatus && intPreviousStep < intStep && intPreviousType != (int)drStep["Type"])
            {
                if (strStepComment.Length > 0 && strStepComment != drStep["Comment"].ToString())
                {
                    statusBox2.CreateStepLabel(strStepComment);
                    statusBox1.CreateStepLabel(strStepComment);
                }
                if (intPreviousType == 1 || intPreviousType == 0)
                {
                    if (strLoggedIn == "Failed")
                    {
                        statusBox2.CreateLinkLabel();
                        statusBox1.CreateLinkLabel();
                    }
                }
                statusBox2.CreateStatusLabel(strLoggedIn, false);
                statusBox1.CreateStatusLabel(strLoggedIn, false);
                IsWaitingStatus = false;
            }
            // A commented step reached for the first time opens a new pending label. Revisiting
            // the same intStep on another load adds none, because intPreviousStep then equals
            // intStep.
            if (drStep["Comment"].ToString().Length > 0 && intPreviousStep < intStep)
            {
                statusBox2.CreateStepLabel(drStep["Comment"].ToString());
                statusBox1.CreateStepLabel(drStep["Comment"].ToString());
                IsWaitingStatus = true;
            }
            // Recorded before the commands run, so the recursive call made by GOTOSAMEURL sees
            // this step as the previous one.
            intPreviousStep = intStep;
            intPreviousType = (int)drStep["Type"];
            foreach (DataRow drSub in drSubSteps)
            {
                Object[] arrParams = null;
                switch (drSub["Command"].ToString())
                {
                    // AUN and APW set the user name or password through AddControlAttributeValue
                    // on the control given in Name. FCWU and FCWP use FindControlAndWriteText with
                    // Name and Other instead.
                    case "AUN":
                        Commands.AddControlAttributeValue(UserName, (String)drSub["Name"], win);
                        break;
                    case "FCWU":
                        Commands.FindControlAndWriteText((String)drSub["Name"], drSub["Other"].ToString(), win, UserName);
                        break;
                    case "APW":
                        Commands.AddControlAttributeValue(Password, (String)drSub["Name"], win);
                        break;
                    case "FCWP":
                        Commands.FindControlAndWriteText((String)drSub["Name"], drSub["Other"].ToString(), win, Password);
                        break;
                    case "CLICK":
                        Commands.ClickOnControl((String)drSub["Name"], drSub["Other"].ToString(), win);
                        break;
                    // Starts the five-second worker. Its completion reruns DoAutoSurf only for
                    // sites 5, 50, 32 and 25; for other sites nothing follows the delay. Later
                    // sub-steps of this step still run immediately, and intStep still advances.
                    case "WAIT":
                        while (!bw.IsBusy)
                        {
                            bw.WorkerReportsProgress = false;
                            bw.RunWorkerAsync(strUrl);
                        }
                        break;
                    // Runs the next step at once on the same URL without waiting for a load.
                    // Clearing IsGoToNext stops this call from advancing a second time. Remaining
                    // sub-steps of the current step still run after the recursive call returns.
                    case "GOTOSAMEURL":
                        intStep++;
                        DoAutoSurf(strUrl);
                        IsGoToNext = false;
                        break;
                    // Advances here and again at the end unless a later sub-step clears
                    // IsGoToNext. A step 4 with one ADDSTEP therefore continues at step 6.
                    case "ADDSTEP":
                        intStep++;
                        break;
                    // Placeholders take the first bet's values. With no bets, GetName returns the
                    // name unchanged.
                    case "NAVIGATE":
                        if (liBetData != null)
                        {
                            strName = GetName((String)drSub["Name"], liBetData[0]);
                        }
                        else
                        {
                            strName = GetName((String)drSub["Name"], null);
                        }
                        Commands.Navigate(win, strName);
                        break;
                    // One script call with parameters from the first bet. INVS below makes one
                    // call per bet instead.
                    case "INV":
                        if (liBetData != null)
                        {
                            arrParams = GetParameters(liBetData[0], (int)drSub["Id"]);
                        }
                        else
                        {
                            arrParams = GetParameters(null, (int)drSub["Id"]);
                        }
                        Commands.InvokeScript((String)drSub["Name"], arrParams, win);
                        break;
                    // INVS, ODDCLICK and ODDNAVIGATE repeat their action for every bet in
                    // liBetData.
                    case "INVS":
                        foreach (BetSiteData item in liBetData)
                        {
                            arrParams = GetParameters(item, (int)drSub["Id"]);
                            Commands.InvokeScript((String)drSub["Name"], arrParams, win);
                        }
                        break;
                    case "ODDCLICK":
                        foreach (BetSiteData item in liBetData)
                        {
                            strName = GetName((String)drSub["Name"], item);
                            Commands.ClickOnControl(strName, "", win);
                        }
                        break;
                    case "ODDNAVIGATE":
                        foreach (BetSiteData item in liBetData)
                        {
                            strName = GetName((String)drSub["Name"], item);
                            Commands.Navigate(win, strName);
                        }
                        break;
                    // The FIND_CONTROL variants expand both Name and Other with the first bet
                    // before searching.
                    case "FIND_CONTROL":
                        if (liBetData != null)
                        {
                            strName = GetName((String)drSub["Name"], liBetData[0]);
                            strPattern = GetName(drSub["Other"].ToString(), liBetData[0]);
                        }
                        else
                        {
                            strName = GetName((String)drSub["Name"], null);
                            strPattern = GetName(drSub["Other"].ToString(), null);
                        }
                        Commands.FindControlAndClick(strName, strPattern, win, "");
                        break;
                    case "FIND_CONTROL_SPEC":
                        if (liBetData != null)
                        {
                            strName = GetName((String)drSub["Name"], liBetData[0]);
                            strPattern = GetName(drSub["Other"].ToString(), liBetData[0]);
                        }
                        else
                        {
                            strName = GetName((String)drSub["Name"], null);
                            strPattern = GetName(drSub["Other"].ToString(), null);
                        }
                        Commands.FindSpecificControlAndClick(strName, strPattern, win, "");
                        break;
                    // Checks each bet's odds on the page; the step advances only if some bet
                    // returned a value above -9999. A result of -1 sets Status 2. Any other value
                    // above -9999 sets Status 1 and is sent through OddsChanged. Exactly -9999
                    // sets Status 0 and reports 0, and values below leave Status alone. The status
                    // boxes get the text from the last UpdateTabImage call, or an empty string if
                    // none ran.
                    case "FIND_ODDS_CONTROL_BF":
                        pnlWorking.Visible = true;
                        IsGoToNext = false;
                        foreach (BetSiteData item in liBetData)
                        {
                            strName = GetName((String)drSub["Name"], item);
                            strPattern = GetName(drSub["Other"].ToString(), item);
                            double dblChanged = Commands.FindControlBF(strName, strPattern, drSub["OtherPom"].ToString(), win, dsKoraci.Tables["OddsSteps"],
                                                                          item.Odds, (int)drSub["Id"]);
                            if (dblChanged > -9999)
                            {
                                if (dblChanged == -1)
                                {
                                    item.Status = 2;
                                    status = UpdateTabImage();
                                }
                                else
                                {
                                    item.Status = 1;
                                    status = UpdateTabImage();
                                    DorreVia.ServerProxy.OddsChanged(DorreVia.User.SessionID, item.IdSiteEventOdds, dblChanged);
                                }
                                IsGoToNext = true;
                            }
                            else if (dblChanged == -9999)
                            {
                                item.Status = 0;
                                status = UpdateTabImage();
                                DorreVia.ServerProxy.OddsChanged(DorreVia.User.SessionID, item.IdSiteEventOdds, 0);
                            }

                            owner.SetArbInfo(item.IdSiteEventOdds, item.Status);
                        }
                        statusBox2.CreateStatusLabel(status, true);
                        statusBox1.CreateStatusLabel(status, true);
                        IsWaitingStatus = false;
                        pnlWorking.Visible = false;
                        break;
                    case "FIND_CONTROL_ALL":
                        if (liBetData != null)
                        {
                            strName = GetName((String)drSub["Name"], liBetData[0]);
                            strPattern = GetName(drSub["Other"].ToString(), liBetData[0]);
                        }
                        else
                        {
                            strName = GetName((String)drSub["Name"], null);
                            strPattern = GetName(drSub["Other"].ToString(), null);
                        }
                        Commands.FindAllControlsAndClick(strName, strPattern, win);
                        IsGoToNext = true;
                        break;
                    // intStep moves before the click and IsGoToNext is cleared, so the step
                    // advances by exactly one and the next step waits for the page load the click
                    // may cause.
                    case "FIND_CONTROL_ADDSTEP":
                        strName = GetName((String)drSub["Name"], liBetData[0]);
                        strPattern = GetName(drSub["Other"].ToString(), liBetData[0]);
                        intStep++;
                        Commands.FindControlAndClick(strName, strPattern, win, "");
                        IsGoToNext = false;
                        break;
                    // Uses the same Status mapping as the BF variant, but IsGoToNext is reset for
                    // every bet, so only the last bet decides whether the step advances. With two
                    // bets, where the first is found and the second returns -9999, intStep stays
                    // put.
                    case "FIND_ODDS_CONTROL":
                        pnlWorking.Visible = true;
                        foreach (BetSiteData item in liBetData)
                        {
                            strName = GetName((String)drSub["Name"], item);
                            strPattern = GetName(drSub["Other"].ToString(), item);
                            // A non-empty BetSite column supplies a second lookup, expanded per
                            // bet through GetName; otherwise both second values are empty.
                            if (drSub["BetSite"].ToString().Length > 0)
                            {
                                strSecondHtmlType = GetName(drSub["BetSite"].ToString(), item);
                                strSecondName = GetName(drSub["BetSitePom"].ToString(), item);
                            }
                            else
                            {
                                strSecondHtmlType = "";
                                strSecondName = "";
                            }
                            IsGoToNext = false;

                            double dblChanged = -9999;
                            // Site 38 also gets the bet name with parentheses stripped: "Over
                            // (2.5)" becomes "Over 2.5".
                            if (IdSite == 38)
                            {
                                dblChanged = Commands.FindControl(strName, strPattern, drSub["OtherPom"].ToString(), item.Bet_Site, strSecondHtmlType, strSecondName, drSub["BetSiteData"].ToString(), win, dsKoraci.Tables["OddsSteps"],
                                                                          item.Odds, item.Bet_Site.Replace("(", "").Replace(")", ""), (int)drSub["Id"]);
                            }
                            else
                            {
                                dblChanged = Commands.FindControl(strName, strPattern, drSub["OtherPom"].ToString(), item.Bet_Site, strSecondHtmlType, strSecondName, drSub["BetSiteData"].ToString(), win, dsKoraci.Tables["OddsSteps"],
                                                                          item.Odds, "", (int)drSub["Id"]);
                            }
                            if (dblChanged > -9999)
                            {
                                if (dblChanged == -1)
                                {
                                    item.Status = 2;
                                    status = UpdateTabImage();
                                }
                                else
                                {
                                    item.Status = 1;
                                    status = UpdateTabImage();
                                    DorreVia.ServerProxy.OddsChanged(DorreVia.User.SessionID, item.IdSiteEventOdds, dblChanged);
                                }
                                IsGoToNext = true;
                            }
                            else if (dblChanged == -9999)
                            {
                                item.Status = 0;
                                status = UpdateTabImage();
                                // On -9999, sites 23, 24, 11 and 20 skip the server report. Sites
                                // 24, 11 and 20 then switch the bet to Status 3, which
                                // UpdateTabImage shows as a manual check; site 23 keeps Status 0.
                                if (IdSite != 23 && IdSite != 24 && IdSite != 11 && IdSite != 20)
                                {
                                    DorreVia.ServerProxy.OddsChanged(DorreVia.User.SessionID, item.IdSiteEventOdds, 0);
                                }
                                else if (IdSite == 24 || IdSite == 11 || IdSite == 20)
                                {
                                    item.Status = 3;
                                    status = UpdateTabImage();
                                }
                            }

                            owner.SetArbInfo(item.IdSiteEventOdds, item.Status);
                        }
                        statusBox2.CreateStatusLabel(status, true);
                        statusBox1.CreateStatusLabel(status, true);
                        IsWaitingStatus = false;
                        pnlWorking.Visible = false;
                        break;
                }
            }
            //Needs to visit next HTML or some control didnt found
            if (IsGoToNext)
            {
                intStep++;
            }
            //If its final step then create last status text
            if ((bool)drStep["IsLastStep"])
            {
                pnlWorking.Visible = false;
                // A label still pending here was not closed by any odds command, so it is closed
                // as Ok.
                if (IsWaitingStatus)
                {
                    status = "Ok";
                    statusBox2.CreateStatusLabel(status, false);
                    statusBox1.CreateStatusLabel(status, false);
                }
            }
        }
        /// <summary>
        /// Runs the first Type 3 row that Select returns against the current page, without testing
        /// its Condition (IsRegex false). Every sub-step is applied once per bet in liBetData
        /// through FindControlAndClick. It expects a loaded script and bets from AddDescription,
        /// and leaves intStep and the status boxes untouched.
        /// </summary>
        internal void PlaceBet()
        {
            DataRow[] drsSteps = dsKoraci.Tables["Steps"].Select("Type=3");
            if (drsSteps.Length == 0)
            {
                return;
            }
            DataRow drStep = drsSteps[0];

            HtmlWindow win = GetBrowserWindows(drStep, "", false);
            if (win == null)
            {
                return;
            }

            DataRow[] drSubSteps = dsKoraci.Tables["SubSteps"].Select("IdStep=" + drStep["Id"], "Id asc");
            String strName = "", strPattern = "";
            foreach (DataRow drSub in drSubSteps)
            {
                strName = "";
                strPattern = "";
                foreach (BetSiteData item in liBetData)
                {
                    strName = GetName((String)drSub["Name"], item);
                    strPattern = GetName(drSub["Other"].ToString(), item);
                    // As in FIND_ODDS_CONTROL, site 38 passes the bet name without parentheses as
                    // the extra value.
                    if (IdSite == 38)
                    {
                        Commands.FindControlAndClick(strName, strPattern, win, item.Bet_Site.Replace("(", "").Replace(")", ""));
                    }
                    else
                    {
                        Commands.FindControlAndClick(strName, strPattern, win, "");
                    }
                }
            }
        }
        /// <summary>
        /// Get browser window which needs to be visited
        /// </summary>
        private HtmlWindow GetBrowserWindows(DataRow drStep, String strUrl, bool IsRegex)
        {
            // Regex.Match looks for the Condition anywhere in the URL unless the pattern is
            // anchored, so "sports" matches any URL containing it.
            if (IsRegex)
            {
                Regex reg = new Regex((String)drStep["Condition"]);
                Match match = reg.Match(strUrl);
                if (!match.Success)
                {
                    return null;
                }
            }
            // An empty Frame means the top-level window. A named frame that matches nothing leaves
            // winFrame null, and callers then stop.
            String strFrame = drStep["Frame"].ToString();
            HtmlWindow winFrame = null;
            if (strFrame.Length > 0)
            {
                // Searches named frames two levels deep, matching by frame name or a URL
                // substring. Frames from another domain throw on access and are skipped by the
                // empty catch. The inner loop runs when a frame has children, and its break leaves
                // only the inner loop.
                foreach (HtmlWindow frame in browser.Document.Window.Frames)
                {
                    try
                    {
                        if (frame.Name == strFrame || frame.Url.ToString().IndexOf(strFrame) > -1)
                        {
                            winFrame = frame;
                            break;
                        }
                        else
                        {
                            if (frame.Document.Window.Frames.Count > 0)
                            {
                                foreach (HtmlWindow childFrame in frame.Document.Window.Frames)
                                {
                                    if (childFrame.Name == strFrame || childFrame.Url.ToString().IndexOf(strFrame) > -1)
                                    {
                                        winFrame = childFrame;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                winFrame = browser.Document.Window;
            }
            return winFrame;
        }
        /// <summary>
        /// Summarises every bet's Status into one text and tab image. It scans in order and stops
        /// at the first bet whose Status is 1, 3 or anything other than 2. Traces: [2,2] gives Ok
        /// with a green light, [2,1] Odds changed with red, [2,3] Check odds manualy with the
        /// refresh image, and [2,0] or [-1] Failed with red. An empty list also yields Ok.
        /// </summary>
        private string UpdateTabImage()
        {
            int intStatus = -5;
            bool isAllChecked = true;
            String status = "";
            bool askBookie = false;
            foreach (BetSiteData item in liBetData)
            {
                if (item.Status == -1)
                {
                    isAllChecked = false;
                }
                if (item.Status == 1)
                {
                    intStatus = item.Status;
                    break;
                }
                if (item.Status == 3)
                {
                    askBookie = true;
                    break;
                }
                if (item.Status != 2)
                {
                    intStatus = item.Status;
                    break;
                }
            }
            if (isAllChecked && intStatus == -5)
            {
                if (!askBookie)
                {
                    intStatus = 2;
                }
                else
                {
                    intStatus = 3;
                }
            }
            Image img = null;
            if (intStatus > -5)
            {
                switch (intStatus)
                {
                    case 2:
                        status = "Ok";
                        img = Properties.Resources.traffic_light_green;
                        break;
                    case 1:
                        status = "Odds changed";
                        img = Properties.Resources.traffic_light_red;
                        break;
                    case 3:
                        status = "Check odds manualy";
                        img = Properties.Resources.refresh;
                        break;
                    default:
                        status = "Failed";
                        img = Properties.Resources.traffic_light_red;
                        break;
                }
            }
            // ownerTab may be null, in which case only the text is returned.
            if (ownerTab != null)
            {
                ownerTab.Image = img;
                ownerTab.Text = ownerTab.Text;
            }
            return status;
        }
        /// <summary>
        /// Returns 1 or -1 and may replace win and drStep, through ref, with the first step whose
        /// Type is above 2 (see GoToNextStep). Without both credentials, a Type 1 step jumps ahead
        /// at once and reports -1. A step with no IdElement returns 1 untouched.
        /// </summary>
        private int CheckLoggedIn(ref HtmlWindow win, ref DataRow drStep, String strUrl)
        {
            int intLogIn = 1;
            bool IsLogIn = false;
            if (UserName.Length == 0 || Password.Length == 0)
            {
                if ((int)drStep["Type"] == 1)
                {
                    intLogIn = GoToNextStep(ref win, ref drStep, false, strUrl);
                    IsWaitingStatus = true;
                    return intLogIn;
                }
            }
            //kako proveravamo da li je vec ulogovan
            if (drStep["IdElement"].ToString().Length > 0)
            {
                HtmlElement element = win.Document.GetElementById((String)drStep["IdElement"]);
                if (element != null)
                {
                    String strAttribute = "";
                    // "style" reads the element's inline style text. "OuterHtml" searches the
                    // markup for the user name. Any other non-empty value names an attribute to
                    // read, and an empty Attribute on a Type 1 step counts as logged in. For
                    // OuterHtml strAttribute stays empty, so a non-empty LogInOutCondition also
                    // enters the branch below.
                    if (drStep["Attribute"].ToString() == "style")
                    {
                        if (element.Style != null)
                        {
                            strAttribute = element.Style.ToString();
                        }
                    }
                    else if (drStep["Attribute"].ToString() == "OuterHtml")
                    {
                        if (UserName.Length > 0)
                        {
                            if (element.OuterHtml != null && element.OuterHtml.IndexOf(UserName) > -1)
                            {
                                IsLogIn = true;
                            }
                        }
                        else
                            intLogIn = -1;
                    }
                    else if (drStep["Attribute"].ToString().Length > 0)
                    {
                        strAttribute = element.GetAttribute((String)drStep["Attribute"]);
                    }
                    else if ((int)drStep["Type"] == 1)
                    {
                        IsLogIn = true;
                    }
                    // A Type 1 step here jumps ahead with IsLogged true and reports 1, or -1 if no
                    // later step exists. Other step types report -1.
                    if (IsLogIn || strAttribute != drStep["LogInOutCondition"].ToString())
                    {
                        if ((int)drStep["Type"] == 1)
                        {
                            intLogIn = GoToNextStep(ref win, ref drStep, true, strUrl);
                            IsWaitingStatus = true;
                        }
                        else
                        {
                            intLogIn = -1;
                        }
                    }
                }
                else
                {
                    // A missing element marks Type 1 and Type 2 steps as -1; other types keep 1.
                    if ((int)drStep["Type"] == 2 || (int)drStep["Type"] == 1)
                    {
                        intLogIn = -1;
                    }
                }
            }
            return intLogIn;
        }
        /// <summary>
        /// Moves the script to the lowest-Id step whose Type is above 2, updating intStep, drStep
        /// and win through ref so DoAutoSurf continues with that step. win becomes null when no
        /// such step exists or the URL fails its Condition, which makes DoAutoSurf stop. Returns 1
        /// only when IsLogged.
        /// </summary>
        private int GoToNextStep(ref HtmlWindow win, ref DataRow drStep, bool IsLogged, String strUrl)
        {
            DataRow[] drsSteps = dsKoraci.Tables["Steps"].Select("Type>2", "Id asc");
            if (drsSteps.Length == 0)
            {
                win = null;
                return -1;
            }

            drStep = drsSteps[0];
            intStep = (int)drStep["Id"];
            if (drStep != null)
            {
                win = GetBrowserWindows(drStep, strUrl, true);
            }
            if (IsLogged)
            {
                return 1;
            }
            return -1;
        }
        private Object[] GetParameters(BetSiteData data, int intIdSubstep)
        {
            DataRow[] drsPars = dsKoraci.Tables["Parameters"].Select("IdSubStep=" + intIdSubstep);
            Object[] arrParams = null;
            if (drsPars.Length > 0)
            {
                arrParams = new Object[drsPars.Length];
                int i = 0;
                foreach (DataRow drp in drsPars)
                {
                    switch (drp["Value"].ToString())
                    {
                        case "@Bet_Site_Id":
                            arrParams[i] = data.Bet_Site_Id;
                            break;
                        case "@EventType_Site":
                            arrParams[i] = data.EventType_Site_Id;
                            break;
                        case "@EventGroup_Site":
                            arrParams[i] = data.EventGroup_Site_Id;
                            break;
                        case "@Event_Site":
                            arrParams[i] = data.Event_Site_Id;
                            break;
                        case "@Numerator":
                            arrParams[i] = Convert.ToInt32((data.Odds - 1) * 100);
                            break;
                        case "@Denominator":
                            arrParams[i] = 100;
                            break;
                        case "@Odd":
                            arrParams[i] = data.Odds;
                            break;
                        case "@Bet_Site":
                            arrParams[i] = data.Bet_Site;
                            break;
                        default:
                            arrParams[i] = drp["Value"].ToString();
                            break;
                    }
                    i++;
                }
            }
            return arrParams;
        }
        private String GetName(String strName, BetSiteData data)
        {
            if (data != null)
            {
                String strBetGroupSite = data.Bet_Group_Site;
                // Convert rows rewrite the bet group text before substitution. Only the first row
                // whose OldValue occurs in it applies, and only when the name uses
                // @Bet_Group_Site.
                if (strName.IndexOf("@Bet_Group_Site") > -1 && dsKoraci != null && dsKoraci.Tables.Contains("Convert"))
                {
                    foreach (DataRow drc in dsKoraci.Tables["Convert"].Rows)
                    {
                        if (strBetGroupSite.IndexOf(drc["OldValue"].ToString()) > -1)
                        {
                            strBetGroupSite = strBetGroupSite.Replace(drc["OldValue"].ToString(), drc["NewValue"].ToString());
                            break;
                        }
                    }
                }
                // Only a name of exactly @EventName is handled in the else branch, where spaces
                // become hyphens: "Team A v Team B" turns into "Team-A-v-Team-B".
                if (strName != "@EventName")
                {
                    return strName.Replace("@Bet_Site_Id", data.Bet_Site_Id).Trim()
                        .Replace("@EventType_Site", data.EventType_Site_Id).Trim()
                        .Replace("@EventType_Name", data.EventType_Site_Name).Trim()
                        .Replace("@EventGroup_Site", data.EventGroup_Site_Id).Trim()
                        .Replace("@EventGroup_Name", data.EventGroup_Site_Name).Trim()
                        .Replace("@Event_Site", data.Event_Site_Id).Trim()
                        .Replace("@Bet_Site", data.Bet_Site).Trim()
                        .Replace("@Bet_Group_Site", strBetGroupSite).Trim()
                        .Replace("@Name", data.Event_Site_Name).Trim()
                        .Replace("@Link", data.Link).Trim()
                        .Replace("@Odd", Convert.ToInt32((data.Odds - 1) * 100).ToString() + "/100").Trim();
                }
                else
                {
                    return strName.Replace("@EventName", data.Event_Site_Name).Trim().Replace(" ", "-");
                }
            }
            return strName;
        }

        /// <summary>
        /// Shows raw progress offset by one on the status-bar bar, whose designer Maximum is
        /// 100000. Only values below Maximum take this path, so the result never exceeds it: 99999
        /// becomes 100000. Anything larger resets the bar to Minimum.
        /// </summary>
        private void browser_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            if (e.CurrentProgress < toolStripProgressBar1.Maximum)
            {
                toolStripProgressBar1.Value = (int)e.CurrentProgress + 1;
            }
            else
            {
                toolStripProgressBar1.Value = toolStripProgressBar1.Minimum;
            }
        }

        /// <summary>
        /// The progress bar shown here is hidden again in browser_DocumentCompleted.
        /// </summary>
        private void browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            toolStripProgressBar1.Visible = true;
            lblState.Text = ((WebBrowser)sender).StatusText;
        }

        /// <summary>
        /// Routes a popup into a tab. The owner adds a blank tab under id -3, named after the
        /// current document's domain or "new_window". That tab's browser Application object is
        /// handed back through PPDisp, so the popup opens inside it.
        /// </summary>
        private void browser_NewWindow2(object sender, NewWindow2EventArgs e)
        {
            WebBrowser wb = (WebBrowser)sender;
            String strName = "new_window";
            if (wb.Document.Domain != null)
            {
                strName = wb.Document.Domain;
            }
            owner.addNewTab("about:blank", strName, null, -3, false);
            e.PPDisp = owner.GetTab(-3).browser.Application;
        }

        /// <summary>
        /// Same routing as browser_NewWindow2; this is the handler the designer attaches to the
        /// browser's NewWindow3 event.
        /// </summary>
        private void browser_NewWindow3(object sender, NewWindow3EventArgs e)
        {
            WebBrowser wb = (WebBrowser)sender;
            String strName = "new_window";
            if (wb.Document.Domain != null)
            {
                strName = wb.Document.Domain;
            }
            owner.addNewTab("about:blank", strName, null, -3, false);
            e.PPDisp = owner.GetTab(-3).browser.Application;
        }

        /// <summary>
        /// Runs on a worker thread: it waits five seconds and hands the start argument, a URL or
        /// null, back as Result.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.Sleep(5000);
            e.Result = e.Argument;
        }

        /// <summary>
        /// The worker is started from UI event handlers, so this runs back on the UI thread, where
        /// DoAutoSurf can touch the browser. Site 25 may start the worker without an argument, so
        /// it resumes at a fixed address rather than e.Result. Sites 5, 50 and 32 resume with the
        /// URL passed in.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IdSite == 25)
            {
                DoAutoSurf("http://www.10bet.com/sports/");
            }
            else if (IdSite == 5 || IdSite == 50 || IdSite == 32)
            {
                DoAutoSurf(e.Result.ToString());
            }
        }



        /// <summary>
        /// The owner form supplies the Back and Forward buttons, tab creation and lookup, and
        /// SetArbInfo; ownerTab may be null.
        /// </summary>
        private frmBrowser owner;
        private TabPageEx ownerTab;
    }
}
