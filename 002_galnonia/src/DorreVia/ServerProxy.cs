/*
 * Wraps a WCF service client behind static methods and caches bet, arbitrage and bookie-site data
 * built from its replies. Every ServerProxy call takes one shared lock, goes through a lazily
 * reopened client, and records success or failure in a connected flag. When that flag flips,
 * ServerConnectionLost or ServerConnectionEstablished is raised on a new thread. Write-only calls
 * run on their own thread, so the caller does not wait for the service. BetCollection asks
 * ServerProxy for bets it has not yet cached, and ArbBet and ArbBetSite hold per-bet odds, stakes
 * and site details for an Arb.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using galnonia;
using System.Windows;
using System.Web.Security;

namespace DorreVia
{
    /// <summary>
    /// Static gateway in which all access to the service is serialized through objConnectionLock
    /// and a single client instance. Each method catches every exception, so callers never see
    /// service faults; they get a default return value instead and can read IsConnected.
    /// </summary>
    static class ServerProxy
    {
        /// <summary>
        /// Created on first use and replaced by the MBWCFClient property whenever it is not in the
        /// Opened state; read and replaced only while objConnectionLock is held.
        /// </summary>
        private static DorreVia.MBWCF.MBWCFClient clnt = null;
        /// <summary>
        /// Shared by every call in the class, so at most one service request is in flight at a
        /// time, including those started from background threads.
        /// </summary>
        private static object objConnectionLock = new object();
        /// <summary>
        /// Starts as true, so a first successful call raises no event while a first failure raises
        /// ServerConnectionLost.
        /// </summary>
        private static bool isServerConnection = true;

        internal delegate void NoArgsDelegate();
        internal static event NoArgsDelegate ServerConnectionLost;
        internal static event NoArgsDelegate ServerConnectionEstablished;

        /// <summary>
        /// Events are raised only on a transition. For example, two failures in a row raise
        /// ServerConnectionLost once, and the next success raises ServerConnectionEstablished once.
        /// The flag is written here on the calling thread before the event thread starts, so
        /// IsConnected reflects the new state as soon as this returns.
        /// </summary>
        private static void ServerConnection(bool isServerConnectionNow)
        {
            if (isServerConnection != isServerConnectionNow)
            {
                isServerConnection = isServerConnectionNow;
                // Handlers run on this new thread rather than on the caller's, and the caller does
                // not wait for them.
                System.Threading.Thread th = new System.Threading.Thread(ServerConnectionChanged);
                th.Start();
            }
        }

        /// <summary>
        /// Reads the shared flag when the thread runs, not the value passed to ServerConnection,
        /// and raises whichever event matches it. The null checks skip raising when no handler is
        /// subscribed.
        /// </summary>
        private static void ServerConnectionChanged()
        {
            if (isServerConnection)
            {
                if (ServerConnectionEstablished != null)
                {
                    ServerConnectionEstablished();
                }
            }
            else
            {
                if (ServerConnectionLost != null)
                {
                    ServerConnectionLost();
                }
            }
        }

        private static DorreVia.MBWCF.MBWCFClient MBWCFClient
        {
            get
            {
                // A faulted or closed channel cannot be reused in WCF, so any state other than
                // Opened replaces the client, and the old one is aborted to release it. Callers
                // hold objConnectionLock, which keeps two threads from replacing it at once.
                if (clnt == null || clnt.State != CommunicationState.Opened)
                {
                    if (clnt != null) clnt.Abort();
                    clnt = new DorreVia.MBWCF.MBWCFClient();
                    clnt.Open();
                }

                return clnt;
            }
        }

        /// <summary>
        /// Returns the service's current time. On any failure the result is default(DateTime), that
        /// is DateTime.MinValue.
        /// </summary>
        internal static DateTime ServerTime()
        {
            DateTime dtTime = new DateTime();
            try
            {
                lock (objConnectionLock)
                {
                    dtTime = MBWCFClient.ServerTime();
                }
                // Reported after the lock is released, so the event thread is started without
                // holding objConnectionLock.
                ServerConnection(true);
            }
            catch
            {
                // The bare catch also covers a failure inside the MBWCFClient getter, such as Open
                // throwing, so a service that cannot be reached counts as a lost connection.
                ServerConnection(false);
            }
            return dtTime;
        }

        /// <summary>
        /// Passes all arguments through to the service unchanged and returns its string array, or
        /// null if the call failed.
        /// </summary>
        internal static string[] GetArbs(string strSessionId, long lngIdArbServerSession_Prev, long[] lngSIdArb_Last, int[] intSVersionId_Prev, int intMaxBets, int intMaxArbs)
        {
            string[] strSArbs = null;
            try
            {
                lock (objConnectionLock)
                {
                    strSArbs = MBWCFClient.GetArbs(strSessionId, lngIdArbServerSession_Prev, lngSIdArb_Last, intSVersionId_Prev, intMaxBets, intMaxArbs);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }

            return strSArbs;
        }

        /// <summary>
        /// Returns the service's rows for one event and bet signature, or null on failure.
        /// </summary>
        internal static string[] GetArbData(string strSessionID, long lngIdEvent, string strBetSignature)
        {
            string[] strDataS = null;

            try
            {
                lock (objConnectionLock)
                {
                    strDataS = MBWCFClient.GetArbData(strSessionID, lngIdEvent, strBetSignature);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }

            return strDataS;
        }

        /// <summary>
        /// Returns null on failure, so callers cannot tell a failed call from a null reply without
        /// checking IsConnected.
        /// </summary>
        internal static string[] GetFavoritesAndDeleted(string strSessionID)
        {
            string[] strS = null;

            try
            {
                lock (objConnectionLock)
                {
                    strS = MBWCFClient.GetFavoritesAndDeleted(strSessionID);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }

            return strS;
        }

        /// <summary>
        /// Returns the service's string for the event. An empty string means the call failed.
        /// </summary>
        internal static string GetEvent(long lngIdEvent)
        {
            string str = "";
            try
            {
                lock (objConnectionLock)
                {
                    str = MBWCFClient.GetEvent(lngIdEvent);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
            return str;
        }

        /// <summary>
        /// Used by BetCollection.LoadBets, which treats a null result as a failed call.
        /// </summary>
        internal static string[] GetBets(int[] intSIdBetS)
        {
            string[] strBetS = null;

            try
            {
                lock (objConnectionLock)
                {
                    strBetS = MBWCFClient.GetBets(intSIdBetS);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }

            return strBetS;
        }

        /// <summary>
        /// Returns at once; the service call runs on a new thread. The argument order in the object
        /// array must match the casts in MarkArbDeleted_.
        /// </summary>
        internal static void MarkArbDeleted(string strSessionID, long lngIdEvent, string strBetSignature, bool isDeleted)
        {
            System.Threading.Thread th = new System.Threading.Thread(MarkArbDeleted_);
            th.Start(new object[] { strSessionID, lngIdEvent, strBetSignature, isDeleted });
        }
        /// <summary>
        /// Thread entry point; each element is unboxed by position (string, long, string, bool),
        /// and a mismatched type throws InvalidCastException outside the try block.
        /// </summary>
        private static void MarkArbDeleted_(object objData)
        {
            object[] oSData = (object[])objData;
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.MarkArbDeleted((string)oSData[0], (long)oSData[1], (string)oSData[2], (bool)oSData[3]);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// Same background pattern as MarkArbDeleted, packing the four arguments in the order
        /// MarkArbFavorite_ casts them.
        /// </summary>
        internal static void MarkArbFavorite(string strSessionID, long lngIdEvent, string strBetSignature, bool isFavorite)
        {
            System.Threading.Thread th = new System.Threading.Thread(MarkArbFavorite_);
            th.Start(new object[] { strSessionID, lngIdEvent, strBetSignature, isFavorite });
        }
        private static void MarkArbFavorite_(object objData)
        {
            object[] oSData = (object[])objData;
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.MarkArbFavorite((string)oSData[0], (long)oSData[1], (string)oSData[2], (bool)oSData[3]);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// Runs on a new thread; the long passed here is unboxed as a long in MarkArbError_, so its
        /// type must stay long.
        /// </summary>
        internal static void MarkArbError(string strSessionID, long lngIdArb, string strComment)
        {
            System.Threading.Thread th = new System.Threading.Thread(MarkArbError_);
            th.Start(new object[] { strSessionID, lngIdArb, strComment });
        }
        private static void MarkArbError_(object objData)
        {
            object[] oSData = (object[])objData;
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.MarkArbError((string)oSData[0], (long)oSData[1], (string)oSData[2]);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// Returns the service's stake array, or null when the call failed.
        /// </summary>
        internal static double[] GetStakes(string strSessionID, int[] intSBets, double[] dblSOdds, int intVersionForced, double dblTotalStake, int intIdOutgoForced)
        {
            double[] dblSStakes = null;
            try
            {
                lock (objConnectionLock)
                {
                    dblSStakes = MBWCFClient.GetStakes(strSessionID, intSBets, dblSOdds, intVersionForced, dblTotalStake, intIdOutgoForced);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }

            return dblSStakes;
        }

        /// <summary>
        /// Returns null when the call fails.
        /// </summary>
        internal static string[] GetRegularTemplate(int IdBetGroup, string BetName)
        {
            string[] strS = null;
            try
            {
                lock (objConnectionLock)
                {
                    strS = MBWCFClient.GetRegularTemplate(IdBetGroup, BetName);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
            return strS;
        }

        /// <summary>
        /// Runs on the caller's thread and waits for the service, unlike the Mark* methods; there
        /// is no return value, so only IsConnected shows whether it succeeded.
        /// </summary>
        internal static void OddsChanged(string SessionID, long IdSiteEventOdds, double Odds)
        {
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.OddsChanged(SessionID, IdSiteEventOdds, Odds);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// Returns the DataSet produced by the service, or null on failure.
        /// </summary>
        internal static System.Data.DataSet GetAutoLoginSteps(int intIdSite)
        {
            System.Data.DataSet ds = null;
            try
            {
                lock (objConnectionLock)
                {
                    ds = MBWCFClient.GetAutoLoginSteps(intIdSite);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
            return ds;
        }

        /// <summary>
        /// Returns the service's start-up strings, or null when the call fails.
        /// </summary>
        internal static string[] GetStartData(string ApplicationID)
        {
            string[] strRvS = null;
            try
            {
                lock (objConnectionLock)
                {
                    strRvS = MBWCFClient.GetStartData(ApplicationID);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }

            return strRvS;
        }

        /// <summary>
        /// Forwards to the service operation UserLogin_New and returns its string array, or null if
        /// the call failed.
        /// </summary>
        internal static string[] UserLogin(string strApplicationID, string strAppSessionID, string strAppVersion, string strUsername, string strPassword)
        {
            string[] strRvS = null;
            try
            {
                lock (objConnectionLock)
                {
                    strRvS = MBWCFClient.UserLogin_New(strApplicationID, strAppSessionID, strAppVersion, strUsername, strPassword);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }

            return strRvS;
        }

        /// <summary>
        /// Does not wait for the logout to finish; the session id is passed to the thread as an
        /// object and cast back in UserLogout_.
        /// </summary>
        internal static void UserLogout(string strSessionID)
        {
            System.Threading.Thread th = new System.Threading.Thread(UserLogout_);
            th.Start(strSessionID);
        }

        private static void UserLogout_(object objSessionID)
        {
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.UserLogout((string)objSessionID);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }

        }
       
        /// <summary>
        /// Synchronous; a failed log call only flips the connection state and is otherwise dropped.
        /// </summary>
        internal static void Log(string strApplicationID, string strMessage)
        {
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.Log(strApplicationID, strMessage);
                }

                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// Sends a file name and byte content to the service's LogOld operation on the caller's
        /// thread.
        /// </summary>
        internal static void LogOld(string strFileName, byte[] btSFile)
        {
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.LogOld(strFileName, btSFile);
                }

                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// The nine arguments are boxed into an object array in this exact order; UserFilterAdd_
        /// unboxes them by index, so int and double values must keep those types.
        /// </summary>
        internal static void UserFilterAdd(string SessionID, string FilterName, bool IsDefault, string ForbiddenBookies, string MustHaveBookies, int StartOffset, int MaxNoOfBets, double MinProfit, double MaxProfit)
        {
            System.Threading.Thread th = new System.Threading.Thread(UserFilterAdd_);
            th.Start(new object[] { SessionID, FilterName, IsDefault, ForbiddenBookies, MustHaveBookies, StartOffset, MaxNoOfBets, MinProfit, MaxProfit });
        }

        /// <summary>
        /// Indexes 0 to 8 match the order of UserFilterAdd's parameters.
        /// </summary>
        private static void UserFilterAdd_(object objParams)
        {
            object[] paramS = (object[])objParams;
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.UserFilterAdd((string)paramS[0], (string)paramS[1], (bool)paramS[2], (string)paramS[3], (string)paramS[4], (int)paramS[5], (int)paramS[6], (double)paramS[7], (double)paramS[8]);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// Runs the delete on a new thread and returns at once.
        /// </summary>
        internal static void UserFilterDelete(string SessionID, string FilterName)
        {
            System.Threading.Thread th = new System.Threading.Thread(UserFilterDelete_);
            th.Start(new object[] { SessionID, FilterName });
        }

        private static void UserFilterDelete_(object objParams)
        {
            object[] paramS = (object[])objParams;
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.UserFilterDelete((string)paramS[0], (string)paramS[1]);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// Returns the service's filter strings, or null when the call failed.
        /// </summary>
        internal static string[] UserFilterGet(string SessionID)
        {
            string[] strRv = null;

            try
            {
                lock (objConnectionLock)
                {
                    strRv = MBWCFClient.UserFilterGet(SessionID);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }

            return strRv;
        }

        /// <summary>
        /// Returns the service's reply string. An empty string means the call failed.
        /// </summary>
        internal static string AppStart(string ApplicationID, string OSVersion, string AppVersion, string ComputerName)
        {
            string strRv = "";
            try
            {
                lock (objConnectionLock)
                {
                    strRv = MBWCFClient.AppStart(ApplicationID, OSVersion, AppVersion, ComputerName);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }

            return strRv;
        }

        /// <summary>
        /// Fire-and-forget counterpart of AppStart.
        /// </summary>
        internal static void AppEnd(string ApplicationID)
        {
            // The method group resolves to the AppEnd(object) overload, the only one matching
            // ParameterizedThreadStart; the string argument arrives boxed as object.
            System.Threading.Thread th = new System.Threading.Thread(AppEnd);
            th.Start(ApplicationID);
        }

        private static void AppEnd(object objApplicationID)
        {
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.AppEnd((string)objApplicationID);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// Synchronous call that returns nothing; failures only update the connection state.
        /// </summary>
        internal static void ApplicationID_Old(string ApplicationID, string ApplicationID_Old)
        {
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.ApplicationID_Old(ApplicationID, ApplicationID_Old);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// Unlike the other members, this one is public.
        /// </summary>
        public static int Error(string AppID, string Error, int TL, int SI, byte[] Data)
        {
            // Returned unchanged when the call fails, so -1 signals failure to callers.
            int intRv = -1;
            try
            {
                lock (objConnectionLock)
                {
                    intRv = MBWCFClient.Error(AppID, Error, TL, SI, Data);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
            return intRv;
        }

        /// <summary>
        /// Returns the service's byte array, or null when the call fails.
        /// </summary>
        internal static byte[] ErrorLogger(string AppID)
        {
            byte[] btRv = null;
            try
            {
                lock (objConnectionLock)
                {
                    btRv = MBWCFClient.ErrorLogger(AppID);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
            return btRv;
        }

        /// <summary>
        /// Returns the service's object array, or null if the call failed.
        /// </summary>
        internal static object[] GetUserMessage(string SessionID)
        {
            object[] oRvS = null;
            try
            {
                lock (objConnectionLock)
                {
                    oRvS = MBWCFClient.GetUserMessage(SessionID);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
            return oRvS;
        }

        /// <summary>
        /// Synchronous; only IsConnected shows whether the service recorded the message as viewed.
        /// </summary>
        internal static void SetViewedMessage(string SessionID, int intId)
        {
            try
            {
                lock (objConnectionLock)
                {
                    MBWCFClient.SetViewedMessage(SessionID, intId);
                }
                ServerConnection(true);
            }
            catch
            {
                ServerConnection(false);
            }
        }

        /// <summary>
        /// Reflects only the outcome of the most recent completed call, not a live check. It is
        /// true before any call has been made.
        /// </summary>
        internal static bool IsConnected
        {
            get { return isServerConnection; }
        }
    }

    /// <summary>
    /// The message is fixed and no inner exception or details are attached.
    /// </summary>
    class ServerException : Exception
    {
        internal ServerException()
            : base("Server error. Try again later.")
        {
        }
    }

    /// <summary>
    /// Observable list of bets, backed by a dictionary keyed by IdBet for fast lookup. Bets missing
    /// from the cache are fetched from the server on demand and appended to both the list and the
    /// dictionary.
    /// </summary>
    class BetCollection : System.Collections.ObjectModel.ObservableCollection<Bet>
    {
        /// <summary>
        /// Mirrors the items added through these constructors and LoadBets; two bets with the same
        /// IdBet cannot both be held.
        /// </summary>
        private Dictionary<int, Bet> dctBets = new Dictionary<int, Bet>();
        /// <summary>
        /// Must contain every group id the server may send, because LoadBets looks groups up here
        /// with the indexer.
        /// </summary>
        internal Dictionary<int, BetGroup> BetGroups = new Dictionary<int, BetGroup>();

        #region constructors
        internal BetCollection() { }

        /// <summary>
        /// Copies the bets into the observable list and indexes them. A duplicate IdBet makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        internal BetCollection(List<Bet> bets) : base(bets)
        {
            foreach (Bet b in bets)
            {
                dctBets.Add(b.IdBet, b);
            }
        }

        /// <summary>
        /// Same as the List overload. The sequence is enumerated twice, once by the base
        /// constructor and once here.
        /// </summary>
        internal BetCollection(IEnumerable<Bet> bets) : base(bets)
        {
            foreach (Bet b in bets)
            {
                dctBets.Add(b.IdBet, b);
            }
        }
        #endregion

        /// <summary>
        /// Return the bets which are chasched in the current BetCollection object
        /// and load the new ones from server
        /// </summary>
        /// <param name="IdBetS">Collection of Bet ids</param>
        /// <returns>Return null if server connection is lost</returns>
        internal Dictionary<int, Bet> GetBetsByIdS(System.Collections.IEnumerable IdBetS)
        {
            // Two passes: first collect the distinct ids and those not yet cached. For example, an
            // input of 5, 7, 5 with 5 already cached gives distinctBetIds {5, 7} and toLoad {7}.
            System.Collections.ObjectModel.Collection<int> toLoad = new System.Collections.ObjectModel.Collection<int>();
            System.Collections.ObjectModel.Collection<int> distinctBetIds = new System.Collections.ObjectModel.Collection<int>();
            foreach (int id in IdBetS)
            {
                if (!distinctBetIds.Contains(id))
                {
                    distinctBetIds.Add(id);
                    if (!dctBets.ContainsKey(id))
                        toLoad.Add(id);
                }
            }

            // All missing ids are fetched in one server call rather than one call per id.
            if (toLoad.Count > 0)
            {
                int[] toLoadIds = new int[toLoad.Count];
                toLoad.CopyTo(toLoadIds, 0);
                LoadBets(toLoadIds);
                // ServerConnection updates the flag before GetBets returns, so this check sees the
                // result of the load just made.
                if (!ServerProxy.IsConnected)
                    return null;
            }

            // Each distinct id appears once in the result, even if it was requested several times.
            Dictionary<int, Bet> rv = new Dictionary<int, Bet>();
            foreach (int id in distinctBetIds)
            {
                rv.Add(id, dctBets[id]);
            }

            return rv;
        }

        /// <summary>
        /// Parses each reply string as five '!'-separated fields: bet id, group id, name, payout
        /// and margin. For example, "12!3! Home !1.95!0.05" gives bet 12 in group 3 named "Home",
        /// with payout 1.95 and margin 0.05.
        /// </summary>
        private void LoadBets(int[] intSBetS)
        {
            string[] strBetS = ServerProxy.GetBets(intSBetS);
            
            // A null reply means the call failed; nothing is cached, and callers detect the
            // failure through IsConnected.
            if (strBetS == null)
                return; //doesn't matter what's wrong on the server-side

            // Numbers are parsed with '.' as the decimal separator whatever the current culture,
            // so "1.95" is never read as 195 under a comma-decimal culture.
            System.Globalization.NumberFormatInfo nfiProvider = new System.Globalization.NumberFormatInfo();
            nfiProvider.NumberDecimalSeparator = ".";

            foreach (string strBet in strBetS)
            {
                // A field containing '!' would change the field count and cause the exception
                // below.
                string[] strFieldS = strBet.Split('!');
                if (strFieldS.Length != 5)
                    throw new InvalidOperationException("Invalid input string.");
                int intIdBet = Convert.ToInt32(strFieldS[0]);
                int intIdBetGroup = Convert.ToInt32(strFieldS[1]);
                // Throws KeyNotFoundException if the group has not been loaded into BetGroups
                // before the bets.
                BetGroup bgOwner = this.BetGroups[intIdBetGroup];
                string strName = strFieldS[2].Trim();
                double dblPayout = Convert.ToDouble(strFieldS[3], nfiProvider);
                double dblMargin = Convert.ToDouble(strFieldS[4], nfiProvider);
                Bet b = new Bet(intIdBet, strName, dblPayout, dblMargin, bgOwner);
                // Added to the dictionary and to the observable list, so bound views are notified
                // of each new bet.
                dctBets.Add(b.IdBet, b);
                this.Add(b);

            }
        }

        /// <summary>
        /// Fetches the single bet from the server if it is not cached. If that load fails or
        /// returns no such bet, the indexer throws KeyNotFoundException.
        /// </summary>
        internal Bet FindById(int IdBet)
        {
            if (!dctBets.ContainsKey(IdBet))
                LoadBets(new int[] {IdBet});
            return dctBets[IdBet];
        }

        internal bool Contains(int IdBet)
        {
            return dctBets.ContainsKey(IdBet);
        }
    }

    /// <summary>
    /// One leg of an Arb: a bet, its odds, an assigned stake and the bookie sites offering it,
    /// keyed by site id.
    /// </summary>
    class ArbBet
    {
        #region Fields
        internal Arb Owner;
        private Bet bet;
        private int intIdBet;
        private double dblOdds;
        /// <summary>
        /// Left as a writable field so other code can assign the stake; the Stake property only
        /// reads it.
        /// </summary>
        internal double dblStake = 0;
        internal Dictionary<int, ArbBetSite> Sites = new Dictionary<int, ArbBetSite>();
        #endregion

        #region Constructors
        internal ArbBet(Arb Owner, Bet b, double Odds)
        {
            this.Owner = Owner;
            bet = b;
            intIdBet = b.IdBet;
            dblOdds = Odds;
        }

        /// <summary>
        /// Builds the leg without a Bet object; the Bet getter later borrows it from the parent
        /// arb's leg with the same id.
        /// </summary>
        internal ArbBet(Arb Owner, int IdBet, double Odds)
        {
            this.Owner = Owner;
            intIdBet = IdBet;
            dblOdds = Odds;
        }
        #endregion

        internal void SetBet(Bet b)
        {
            if (bet != null)
                bet = b;
        }

        #region Managing sites
        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same site is added twice to one leg.
        /// </summary>
        internal void AddSite(int IdSite)
        {
            Sites.Add(IdSite, new ArbBetSite(this, IdSite));
        }

        /// <summary>
        /// AddSite must have been called for IdSite first, otherwise the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        internal void UpdateSiteData(int IdSite, long IdSiteEventOdds, string Bet_Site_Raw, string Bet_Group_Site_Raw, string Link, string Event_Site_Id, string Event_Site_Name, string EventType_Site_Id, string EventType_Site_Name, string EventGroup_Site_Id, string EventGroup_Site_Name, string Bet_Site_Id)
        {
            Sites[IdSite].SetArbBetSiteData(IdSiteEventOdds, Bet_Site_Raw, Bet_Group_Site_Raw, Link, Event_Site_Id, Event_Site_Name, EventType_Site_Id, EventType_Site_Name, EventGroup_Site_Id, EventGroup_Site_Name, Bet_Site_Id);
        }
        #endregion

        #region Properties
        internal int IdBet
        {
            get
            {
                return intIdBet;
            }
        }

        internal double Odds
        {
            get
            {
                return dblOdds;
            }
        }

        internal double Stake
        {
            get
            {
                return dblStake;
            }
        }

        /// <summary>
        /// Resolved lazily. If no Bet was given, it is taken from Owner.ParentArb's ArbBets entry
        /// for the same IdBet and cached in the field. It stays null when there is no parent arb.
        /// </summary>
        internal Bet Bet
        {
            get
            {
                // Requires the parent arb's ArbBets to contain this IdBet when the parent exists;
                // otherwise the lookup throws.
                if (bet == null)
                    if (Owner.ParentArb != null)
                        bet = Owner.ParentArb.ArbBets[intIdBet].bet;
                return bet;
            }
        }
        #endregion
    }

    /// <summary>
    /// Site-specific details of one arb leg: the bookie site, the site's own ids and names for the
    /// event, event type and event group, and the raw bet text and link.
    /// </summary>
    class ArbBetSite
    {
        #region Fields
        internal ArbBet Owner;
        internal BookieSite BookieSite;

        private long lngIdSiteEventOdds;
        private string strBet_Site_Raw = "";
        private string strBet_Group_Site_Raw = "";
        private string strLink = "";
        internal EventType_Site EventType_Site;
        internal EventGroup_Site EventGroup_Site;
        internal Event_Site Event_Site;
        private string strBet_Site_Id = "";
        #endregion

        #region Constructors
        /// <summary>
        /// Takes the BookieSite from ArbSync.AllSites by id, so that collection must already hold
        /// the site when the leg adds it.
        /// </summary>
        internal ArbBetSite(ArbBet Owner, int IdSite)
        {
            this.Owner = Owner;
            this.BookieSite = ArbSync.AllSites[IdSite];
        }
        #endregion

        #region Methods
        /// <summary>
        /// Overwrites every stored value in one call; the raw strings and link stay "" until this
        /// runs.
        /// </summary>
        internal void SetArbBetSiteData(long IdSiteEventOdds, string Bet_Site_Raw, string Bet_Group_Site_Raw, string Link, string Event_Site_Id, string Event_Site_Name, string EventType_Site_Id, string EventType_Site_Name, string EventGroup_Site_Id, string EventGroup_Site_Name, string Bet_Site_Id)
        {
            lngIdSiteEventOdds = IdSiteEventOdds;
            strBet_Site_Raw = Bet_Site_Raw;
            strBet_Group_Site_Raw = Bet_Group_Site_Raw;
            strLink = Link;
            // New id and name holders are built on each call, replacing any from an earlier update
            // instead of changing them in place.
            this.EventType_Site = new EventType_Site(EventType_Site_Id, EventType_Site_Name);
            this.EventGroup_Site = new EventGroup_Site(EventGroup_Site_Id, EventGroup_Site_Name);
            this.Event_Site = new Event_Site(Event_Site_Id, Event_Site_Name);
            strBet_Site_Id = Bet_Site_Id;
        }
        #endregion

        #region Properties
        internal long IdSiteEventOdds
        {
            get
            {
                return lngIdSiteEventOdds;
            }
        }

        internal string Bet_Site_Id
        {
            get
            {
                return strBet_Site_Id;
            }
        }

        internal string Bet_Site_Raw
        {
            get
            {
                return strBet_Site_Raw;
            }
        }

        internal string Bet_Group_Site_Raw
        {
            get
            {
                return strBet_Group_Site_Raw;
            }
        }

        internal string Link
        {
            get
            {
                return strLink;
            }
        }

        internal int IdSite
        {
            get
            {
                return BookieSite.IdSite;
            }
        }
        #endregion
    }

    /// <summary>
    /// Read-only pair of the event id and name as given by a bookie site, built by
    /// ArbBetSite.SetArbBetSiteData.
    /// </summary>
    class Event_Site
    {
        private string strEvent_Site_Id = "";
        private string strEvent_Site_Name = "";
        internal Event_Site(string Event_Site_Id, string Event_Site_Name)
        {
            strEvent_Site_Id = Event_Site_Id;
            strEvent_Site_Name = Event_Site_Name;
        }

        internal string Id
        {
            get
            {
                return strEvent_Site_Id;
            }
        }
        internal string Name
        {
            get
            {
                return strEvent_Site_Name;
            }
        }
    }
    /// <summary>
    /// Read-only pair of the event group id and name on a bookie site. A new instance is created on
    /// each site-data update.
    /// </summary>
    class EventGroup_Site
    {
        private string strEventGroup_Site_Id = "";
        private string strEventGroup_Site_Name = "";
        internal EventGroup_Site(string EventGroup_Site_Id, string EventGroup_Site_Name)
        {
            strEventGroup_Site_Id = EventGroup_Site_Id;
            strEventGroup_Site_Name = EventGroup_Site_Name;
        }
        internal string Id
        {
            get
            {
                return strEventGroup_Site_Id;
            }
        }
        internal string Name
        {
            get
            {
                return strEventGroup_Site_Name;
            }
        }

    }
    /// <summary>
    /// Read-only pair of the event type id and name on a bookie site, replaced together with the
    /// other site data.
    /// </summary>
    class EventType_Site
    {
        private string strEventType_Site_Id = "";
        private string strEventType_Site_Name = "";

        internal EventType_Site(string EventType_Site_Id, string EventType_Site_Name)
        {
            strEventType_Site_Id = EventType_Site_Id;
            strEventType_Site_Name = EventType_Site_Name;
        }

        internal string Id
        {
            get
            {
                return strEventType_Site_Id;
            }
        }
        internal string Name
        {
            get
            {
                return strEventType_Site_Name;
            }
        }

    }

}
