using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace DorreVia
{
    /// <summary>
    /// Keeps the program's copy of the server's data: the start data (sports, bookmakers, bet
    /// groups) and, after login, the arbs, refreshed from the server every RefreshPeriodSec seconds
    /// off the UI thread. Handlers of RefreshStarted/RefreshFinished and of the arbs' changes
    /// marshal themselves to the UI thread.
    /// </summary>
    internal class ArbSync : Component
    {
        internal delegate void NoArgsDelegate();

        internal event NoArgsDelegate RefreshStarted;
        internal event NoArgsDelegate RefreshFinished;

        internal static EventTypes AllEventTypes = new EventTypes();
        internal static Dictionary<int, BookieSite> AllSites = new Dictionary<int, BookieSite>();
        internal static BetCollection Bets = new BetCollection();
        internal static ArbDictionary AllArbs;
        internal static BookieFilters BookieFilters;
        internal static DateTime LastRefresh = DateTime.MinValue;

        private static ArbSync current;
        private static int intRefreshPeriodSec = 60;
        private static int intMaxBets = 60;
        private static int intMaxArbs = 500;
        private static AppType appType;
        private static Timer tmrRefresh;
        private static bool isStarted;
        private static object objRefreshLock = new object();

        // The arb session of the server and the version of every arb held, sent back with each
        // refresh so that the server answers with the differences only.
        private static long lngIdArbServerSession;
        private static Dictionary<long, int> dctVersions = new Dictionary<long, int>();

        public ArbSync(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// Sets the log folder and loads the start data; false while the server can't be reached.
        /// </summary>
        internal static bool Initialize(string LogDir)
        {
            Log.LogDir = LogDir;

            string[] arrData = ServerProxy.GetStartData(Application.ID);
            if (arrData == null || !ServerProxy.IsConnected)
            {
                return false;
            }

            string strDownloadLink = arrData[0];
            int i = 1;

            EventTypes eventTypes = new EventTypes();
            int intCount = Convert.ToInt32(arrData[i++]);
            for (int j = 0; j < intCount; j++)
            {
                eventTypes.Add(new EventType(strDownloadLink, arrData[i++]));
            }
            AllEventTypes = eventTypes;

            Dictionary<int, BookieSite> sites = new Dictionary<int, BookieSite>();
            intCount = Convert.ToInt32(arrData[i++]);
            for (int j = 0; j < intCount; j++)
            {
                BookieSite bs = new BookieSite(strDownloadLink, arrData[i++]);
                sites.Add(bs.IdSite, bs);
            }
            AllSites = sites;

            BetCollection bets = new BetCollection();
            intCount = Convert.ToInt32(arrData[i++]);
            for (int j = 0; j < intCount; j++)
            {
                BetGroup bg = new BetGroup(arrData[i++]);
                bets.BetGroups.Add(bg.IdBetGroup, bg);
            }
            Bets = bets;

            return true;
        }

        /// <summary>
        /// After login: makes the arb dictionary (with the user's favourite and hidden arbs) and
        /// the user's saved filters, and sets the refresh period and the limits sent to the server.
        /// </summary>
        internal void Initialize(int RefreshPeriodSec, int MaxBets, int MaxArbs, AppType Type)
        {
            current = this;
            intMaxBets = MaxBets;
            intMaxArbs = MaxArbs;
            appType = Type;

            lock (objRefreshLock)
            {
                lngIdArbServerSession = 0;
                dctVersions.Clear();
                AllArbs = new ArbDictionary();
                BookieFilters = new BookieFilters();
            }
            ArbSync.RefreshPeriodSec = RefreshPeriodSec;
        }

        internal static int RefreshPeriodSec
        {
            get { return intRefreshPeriodSec; }
            set
            {
                intRefreshPeriodSec = value;
                if (isStarted)
                {
                    tmrRefresh.Change(intRefreshPeriodSec * 1000, intRefreshPeriodSec * 1000);
                }
            }
        }

        /// <summary>
        /// Refreshes at once, then every RefreshPeriodSec seconds until Stop.
        /// </summary>
        internal static void Start()
        {
            if (isStarted)
            {
                return;
            }
            isStarted = true;
            if (tmrRefresh == null)
            {
                tmrRefresh = new Timer(Refresh, null, 0, intRefreshPeriodSec * 1000);
            }
            else
            {
                tmrRefresh.Change(0, intRefreshPeriodSec * 1000);
            }
        }

        internal static void Stop()
        {
            isStarted = false;
            if (tmrRefresh != null)
            {
                tmrRefresh.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private static void Refresh(object state)
        {
            // A refresh still running when the timer fires again is not overlapped.
            if (!Monitor.TryEnter(objRefreshLock))
            {
                return;
            }
            ArbSync sync = current;
            try
            {
                if (sync != null && sync.RefreshStarted != null)
                {
                    sync.RefreshStarted();
                }
                if (AllArbs != null && User.SessionID != "")
                {
                    Synchronize();
                }
            }
            finally
            {
                Monitor.Exit(objRefreshLock);
            }
            if (sync != null && sync.RefreshFinished != null)
            {
                sync.RefreshFinished();
            }
        }

        /// <summary>
        /// One exchange with the server: the ids and versions held go out; the reply names the
        /// server's arb session, the arbs to remove, the parent changes and the new arbs, which go
        /// to the arb dictionary in one update.
        /// </summary>
        private static void Synchronize()
        {
            long[] arrIds = new long[dctVersions.Count];
            int[] arrVersions = new int[dctVersions.Count];
            dctVersions.Keys.CopyTo(arrIds, 0);
            dctVersions.Values.CopyTo(arrVersions, 0);

            string[] arrReply = ServerProxy.GetArbs(User.SessionID, lngIdArbServerSession, arrIds, arrVersions, intMaxBets, intMaxArbs);
            if (arrReply == null || arrReply.Length == 0)
            {
                return;
            }
            if (arrReply[0].ToLower() == "logout")
            {
                User._UserLoggedOut(arrReply.Length > 1 ? arrReply[1] : "");
                return;
            }

            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";

            lngIdArbServerSession = Convert.ToInt64(arrReply[0]);

            Collection<long> colArbsToRemove = new Collection<long>();
            foreach (string strId in arrReply[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long lngIdArb = Convert.ToInt64(strId);
                colArbsToRemove.Add(lngIdArb);
                dctVersions.Remove(lngIdArb);
            }

            Dictionary<long, ArrayList> dctChangeParents = new Dictionary<long, ArrayList>();
            foreach (string strChange in arrReply[2].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] arrChange = strChange.Split(':');
                ArrayList alArbs = new ArrayList();
                foreach (string strId in arrChange[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    alArbs.Add(Convert.ToInt64(strId));
                }
                dctChangeParents.Add(Convert.ToInt64(arrChange[0]), alArbs);
            }

            Collection<Arb> colArbsToAdd = new Collection<Arb>();
            for (int i = 3; i < arrReply.Length; i++)
            {
                // IdArb|IdParentArb|IdEvent|Version|MinProfit|MaxProfit|BetSignature|Signature
                string[] arrArb = arrReply[i].Split('|');
                Event e = AllArbs.Events.FindByIdEvent(Convert.ToInt64(arrArb[2]), true);
                if (e == null)
                {
                    // Not held, so the server sends it again at the next refresh.
                    continue;
                }
                Arb a = new Arb(Convert.ToInt64(arrArb[0]), Convert.ToInt64(arrArb[1]), e, arrArb[7], arrArb[6],
                                Convert.ToDouble(arrArb[4], nfi), Convert.ToDouble(arrArb[5], nfi), false);
                colArbsToAdd.Add(a);
                dctVersions[a.IdArb] = Convert.ToInt32(arrArb[3]);
            }

            AllArbs.Update(colArbsToRemove, colArbsToAdd, dctChangeParents);
            LastRefresh = DateTime.Now;
        }

        /// <summary>
        /// The stakes of the given total that maximise the forced outcome's profit, one per bet.
        /// </summary>
        internal static double[] GetStakes(int[] IdBets, double[] Odds, double TotalStake, int VersionForced, int IdOutgoForced)
        {
            return ServerProxy.GetStakes(User.SessionID, IdBets, Odds, VersionForced, TotalStake, IdOutgoForced);
        }

        /// <summary>
        /// Which bets of the group win or are refunded at the typed result: bet id to {KK, KU}.
        /// Null when the server finds the result implausible or can't be reached.
        /// </summary>
        internal static Dictionary<int, double[]> GetRegularTemplate(int IdBetGroup, string Result)
        {
            string[] arrReply = ServerProxy.GetRegularTemplate(IdBetGroup, Result);
            if (arrReply == null || (arrReply.Length == 1 && arrReply[0].ToLower() == "implausible"))
            {
                return null;
            }

            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";

            Dictionary<int, double[]> dctBets = new Dictionary<int, double[]>();
            foreach (string strBet in arrReply)
            {
                // idBet;KK;KU
                string[] arrBet = strBet.Split(';');
                dctBets.Add(Convert.ToInt32(arrBet[0]), new double[] { Convert.ToDouble(arrBet[1], nfi), Convert.ToDouble(arrBet[2], nfi) });
            }
            return dctBets;
        }
    }
}
