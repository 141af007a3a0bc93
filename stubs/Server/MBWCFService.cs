// Stand-in for the real server's service: implements the contract DorreVia.MBWCF.IMBWCF (from galnonia's
// assembly) from the data file and from what clients sent before. Reply formats: stubs/README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using DorreVia.MBWCF;

namespace Stubs.Server
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MBWCFService : IMBWCF
    {
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        internal const string ReplacedMessage = "You have been logged in from another computer.";
        internal const string UnknownMessage = "Your session has expired. Please log in again.";

        private class Session
        {
            internal string User;
            internal string LoggedOutMessage;
            internal Dictionary<long, long> SentParents = new Dictionary<long, long>();
        }

        private class UserState
        {
            internal List<DataFilter> Filters;
            internal List<string> Deleted = new List<string>(), Favorites = new List<string>();
            internal int MarksVersion = 1;
            internal HashSet<int> ReadMessages = new HashSet<int>();
            internal DateTime PaidUntil = DateTime.MinValue;
            internal int TrialArbs = -1;
        }

        private readonly object objLock = new object();
        private readonly string strDataFile;
        private DateTime dtDataWritten;
        private DataFile data;
        private readonly string strIconsLink;
        private readonly string strSessionsFile;
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly Dictionary<string, UserState> users = new Dictionary<string, UserState>(StringComparer.OrdinalIgnoreCase);

        /// <summary>What clients reported that nothing replies to: arb errors, odds changes, application starts and ends.</summary>
        public readonly List<string> Reports = new List<string>();

        public MBWCFService(string DataFile, string IconsLink)
        {
            strDataFile = Path.GetFullPath(DataFile);
            strIconsLink = IconsLink;
            dtDataWritten = File.GetLastWriteTimeUtc(strDataFile);
            data = Server.DataFile.Load(strDataFile);
            // Live sessions are kept beside the data file ("id user" lines), so a restarted stand-in
            // still knows them, as the real server does: the program goes on without logging in again.
            strSessionsFile = strDataFile + ".sessions";
            if (File.Exists(strSessionsFile))
                foreach (string[] p in File.ReadAllLines(strSessionsFile).Select(x => x.Split(new[] { ' ' }, 2)).Where(x => x.Length == 2))
                    sessions[p[0]] = new Session { User = p[1] };
        }

        private void SaveSessions()
        {
            File.WriteAllLines(strSessionsFile, sessions.Where(x => x.Value.LoggedOutMessage == null).Select(x => x.Key + " " + x.Value.User));
        }

        /// <summary>The current data; read again when the file has changed (a file that fails to load keeps the old data).</summary>
        public DataFile Data
        {
            get
            {
                lock (objLock)
                {
                    DateTime dt = File.GetLastWriteTimeUtc(strDataFile);
                    if (dt != dtDataWritten)
                    {
                        try
                        {
                            data = Server.DataFile.Load(strDataFile);
                            dtDataWritten = dt;
                        }
                        catch (Exception ex)
                        {
                            Console.Error.WriteLine("data file not loaded: " + ex.Message);
                        }
                    }
                    return data;
                }
            }
        }

        /// <summary>For tests only (not on the contract): the user's next logins answer full access until ValidToUtc.</summary>
        public void MakePaid(string Username, DateTime ValidToUtc)
        {
            lock (objLock)
                State(Username).PaidUntil = ValidToUtc;
        }

        /// <summary>For tests only (not on the contract): GetArbData of the user answers with the trial count ("N$"), one
        /// arb less each time; at 0 the bare "0$" (trial used up). -1: no trial count.</summary>
        public void SetTrialArbs(string Username, int Count)
        {
            lock (objLock)
                State(Username).TrialArbs = Count;
        }

        private UserState State(string user)
        {
            UserState us;
            if (!users.TryGetValue(user, out us))
            {
                DataUser du = Data.User(user);
                us = new UserState { Filters = du == null ? new List<DataFilter>() : du.Filters.ToList() };
                users.Add(user, us);
            }
            return us;
        }

        /// <summary>The session's user, or null with the message of a "logout" reply.</summary>
        private string SessionUser(string SessionID, out string LogoutMessage)
        {
            Session s;
            LogoutMessage = UnknownMessage;
            if (SessionID == null || !sessions.TryGetValue(SessionID, out s))
                return null;
            LogoutMessage = s.LoggedOutMessage;
            return s.LoggedOutMessage == null ? s.User : null;
        }

        private static string N(double d)
        {
            return d.ToString("0.####", DataFile.Inv);
        }

        #region Start and sign-in
        public string[] GetStartData(string ApplicationID)
        {
            DataFile d = Data;
            List<string> rv = new List<string> { strIconsLink, d.EventTypes.Count.ToString() };
            rv.AddRange(d.EventTypes.Select(x => x.Id + "!" + x.IdDisplay + "!" + x.Name + "!" + x.NameDisplay + "!" + x.Icon));
            rv.Add(d.Sites.Count.ToString());
            rv.AddRange(d.Sites.Select(x => x.Id + "!" + x.Name + "!" + x.Link + "!" + x.Icon));
            rv.Add(d.BetGroups.Count.ToString());
            rv.AddRange(d.BetGroups.Select(x => x.Id + "!" + x.IdEventType + "!" + x.Name + "!" + x.ShortName + "!" + N(x.Min) + "!" + N(x.Max) + "!" + N(x.Increment) + "!" + x.MappingType));
            return rv.ToArray();
        }

        public string AppStart(string ApplicationID, string OSVersion, string AppVersion, string ComputerName)
        {
            lock (objLock)
                Reports.Add("AppStart " + ApplicationID + " " + AppVersion + " " + ComputerName);
            return Guid.NewGuid().ToString("N");
        }

        public void AppEnd(string ApplicationID)
        {
            lock (objLock)
                Reports.Add("AppEnd " + ApplicationID);
        }

        public void ApplicationID_Old(string ApplicationID, string ApplicationID_Old1)
        {
            lock (objLock)
                Reports.Add("ApplicationID_Old " + ApplicationID + " " + ApplicationID_Old1);
        }

        public string[] UserLogin_New(string ApplicationID, string AppSessionID, string AppVersion, string Username, string Password)
        {
            DateTime now = DateTime.UtcNow;
            DataUser du = Data.User(Username);
            // A wrong password answers as an unknown user does.
            if (du != null && du.Password != Password) du = null;
            string strSession = "";
            string strValidTo = now.AddDays(-1).ToString(DateFormat, DataFile.Inv);
            if (du != null && du.Activated)
            {
                lock (objLock)
                {
                    // A second login of the same user logs the older sessions out.
                    foreach (Session old in sessions.Values.Where(x => x.User == du.Name && x.LoggedOutMessage == null))
                        old.LoggedOutMessage = ReplacedMessage;
                    strSession = Guid.NewGuid().ToString("N");
                    sessions.Add(strSession, new Session { User = du.Name });
                    SaveSessions();
                    UserState us = State(du.Name);
                    if (us.PaidUntil > now)
                        strValidTo = us.PaidUntil.ToString(DateFormat, DataFile.Inv);
                }
            }
            // Free access: arbs up to 1 % profit; no trial arbs.
            return new string[] { strSession, (du == null || du.Activated).ToString(), false.ToString(), strValidTo,
                "1", "1", now.ToString(DateFormat, DataFile.Inv), du == null ? "" : du.EMail, "0" };
        }

        public void UserLogout(string strSessionID)
        {
            lock (objLock)
            {
                sessions.Remove(strSessionID);
                SaveSessions();
            }
        }
        #endregion

        #region Arbs, events and bets
        public string[] GetArbs(string strSessionId, long lngIdArbServerSession_Prev, long[] lngSIdArb_Last, int[] intSVersionId_Prev, int intMaxBets, int intMaxArbs)
        {
            DataFile d = Data;
            lock (objLock)
            {
                string msg;
                if (SessionUser(strSessionId, out msg) == null)
                    return new string[] { "logout", msg };
                Session s = sessions[strSessionId];
                long[] held = lngSIdArb_Last ?? new long[0];
                int[] versions = intSVersionId_Prev ?? new int[0];

                List<DataArb> current = d.Arbs.Where(x => x.Bets.Count <= intMaxBets).Take(intMaxArbs).ToList();
                Dictionary<long, DataArb> byId = current.ToDictionary(x => x.Id);
                List<long> remove = new List<long>();
                HashSet<long> kept = new HashSet<long>();
                if (lngIdArbServerSession_Prev != d.ArbSessionId)
                {
                    // The client's arbs come from another session: none of them can be trusted.
                    remove.AddRange(held);
                    s.SentParents.Clear();
                }
                else
                {
                    for (int i = 0; i < held.Length; i++)
                    {
                        DataArb a;
                        if (byId.TryGetValue(held[i], out a) && i < versions.Length && a.Version == versions[i])
                            kept.Add(held[i]);
                        else
                            remove.Add(held[i]);
                    }
                }

                Dictionary<long, List<long>> changes = new Dictionary<long, List<long>>();
                foreach (long id in kept)
                {
                    long parent;
                    if (s.SentParents.TryGetValue(id, out parent) && parent != byId[id].IdParent)
                    {
                        if (!changes.ContainsKey(byId[id].IdParent))
                            changes.Add(byId[id].IdParent, new List<long>());
                        changes[byId[id].IdParent].Add(id);
                        s.SentParents[id] = byId[id].IdParent;
                    }
                }

                List<string> rv = new List<string> { d.ArbSessionId.ToString(), string.Join(",", remove),
                    string.Join("|", changes.Select(x => x.Key + ":" + string.Join(",", x.Value))) };
                foreach (DataArb a in current.Where(x => !kept.Contains(x.Id)))
                {
                    rv.Add(a.Id + "|" + a.IdParent + "|" + a.IdEvent + "|" + a.Version + "|" + N(a.MinProfit) + "|" + N(a.MaxProfit) + "|" + a.BetSignature + "|" + StandIn.ArbMath.Signature(a.IdEvent, a.MathArb.Legs));
                    s.SentParents[a.Id] = a.IdParent;
                }
                return rv.ToArray();
            }
        }

        public string GetEvent(long lngIdEvent)
        {
            DataEvent e = Data.Event(lngIdEvent);
            if (e == null)
                return "error";
            return e.Id + "!" + e.IdEventType + "!" + e.Name + "!" + e.Path + "!" + e.Starts.ToString(DateFormat, DataFile.Inv);
        }

        public string[] GetBets(int[] intSIdBets)
        {
            DataFile d = Data;
            return (intSIdBets ?? new int[0]).Select(id => d.Bet(id)).Where(b => b != null)
                .Select(b => b.Id + "!" + b.IdBetGroup + "!" + b.Name + "!" + N(b.ValueFrom) + "!" + N(b.ValueTo)).ToArray();
        }

        public string[] GetArbData(string strSessionID, long lngIdEvent, string strBetSignature)
        {
            DataFile d = Data;
            string msg;
            int trial;
            lock (objLock)
            {
                string user = SessionUser(strSessionID, out msg);
                if (user == null)
                    return new string[] { "logout", msg };
                UserState us = State(user);
                if (us.TrialArbs == 0)
                    return new string[] { "0$" };
                trial = us.TrialArbs > 0 ? --us.TrialArbs : -1;
            }
            return StandIn.ArbMath.GetArbData(lngIdEvent, strBetSignature, d.ArbsOf(lngIdEvent, strBetSignature).Select(x => x.MathArb), d.MathBets, d.MathGroups, trial);
        }

        public double[] GetStakes(string strSessionID, int[] intSBets, double[] dblSOdds, int intVersionForced, double dblTotalStake, int intIdOutgoForced)
        {
            DataFile d = Data;
            string msg;
            lock (objLock)
                if (SessionUser(strSessionID, out msg) == null)
                    return null;
            return StandIn.ArbMath.GetStakes(intSBets, dblSOdds, intVersionForced, dblTotalStake, intIdOutgoForced, d.MathBets, d.MathGroups);
        }

        public string[] GetRegularTemplate(int IdBetGroup, string BetName)
        {
            DataFile d = Data;
            List<int[]> results = d.BetGroup(IdBetGroup).EventType.Results.Select(r => new[] { r.H, r.A, r.HH, r.HA }).ToList();
            return StandIn.ArbMath.GetRegularTemplate(IdBetGroup, BetName, results, d.MathBets, d.MathGroups);
        }

        /// <summary>From autologin.xml beside the data file (else beside the server).</summary>
        public System.Data.DataSet GetAutoLoginSteps(int IdSite)
        {
            string strFile = Path.Combine(Path.GetDirectoryName(strDataFile), "autologin.xml");
            if (!File.Exists(strFile))
                strFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "autologin.xml");
            return global::Server.AutoLoginSteps.GetAutoLoginSteps(strFile, IdSite);
        }

        public void MarkArbError(string strSessionID, long lngIdArb, string strComment)
        {
            lock (objLock)
            {
                string msg;
                string user = SessionUser(strSessionID, out msg);
                if (user != null)
                    Reports.Add("MarkArbError " + user + " " + lngIdArb + " " + strComment);
            }
        }

        public void OddsChanged(string SessionID, long IdSiteEventOdds, double Odds)
        {
            lock (objLock)
            {
                string msg;
                string user = SessionUser(SessionID, out msg);
                if (user != null)
                    Reports.Add("OddsChanged " + user + " " + IdSiteEventOdds + " " + N(Odds));
            }
        }
        #endregion

        #region Favourites and hidden arbs
        public string[] GetFavoritesAndDeleted(string strSessionID)
        {
            lock (objLock)
            {
                string msg;
                string user = SessionUser(strSessionID, out msg);
                if (user == null)
                    return new string[] { "logout", msg };
                UserState us = State(user);
                List<string> rv = new List<string> { us.Deleted.Count + "," + us.MarksVersion };
                rv.AddRange(us.Deleted);
                rv.AddRange(us.Favorites);
                return rv.ToArray();
            }
        }

        public void MarkArbFavorite(string strSessionID, long lngIdEvent, string strBetSignature, bool isFavorite)
        {
            Mark(strSessionID, lngIdEvent + ";" + strBetSignature, isFavorite, true);
        }

        public void MarkArbDeleted(string strSessionID, long lngIdEvent, string strBetSignature, bool isDeleted)
        {
            Mark(strSessionID, lngIdEvent + ";" + strBetSignature, isDeleted, false);
        }

        /// <summary>Favourite and hidden exclude each other, as in ArbDictionary.</summary>
        private void Mark(string SessionID, string EventBetSignature, bool isSet, bool isFavorite)
        {
            lock (objLock)
            {
                string msg;
                string user = SessionUser(SessionID, out msg);
                if (user == null)
                    return;
                UserState us = State(user);
                List<string> col = isFavorite ? us.Favorites : us.Deleted;
                List<string> other = isFavorite ? us.Deleted : us.Favorites;
                col.Remove(EventBetSignature);
                if (isSet)
                {
                    col.Add(EventBetSignature);
                    other.Remove(EventBetSignature);
                }
                us.MarksVersion++;
            }
        }
        #endregion

        #region Saved filters
        public string[] UserFilterGet(string SessionID)
        {
            lock (objLock)
            {
                string msg;
                string user = SessionUser(SessionID, out msg);
                if (user == null)
                    return new string[] { "logout" };
                return State(user).Filters.Select(f => f.Name + "!" + f.IsDefault + "!" + f.Forbidden + "!" + f.MustHave + "!" + f.StartOffset + "!" + f.MaxBets + "!" + N(f.MinProfit) + "!" + N(f.MaxProfit)).ToArray();
            }
        }

        /// <summary>A filter of the same name (ignoring case) is replaced in place.</summary>
        public void UserFilterAdd(string SessionID, string FilterName, bool IsDefault, string ForbiddenBookies, string MustHaveBookies, int StartOffset, int MaxNoOfBets, double MinProfit, double MaxProfit)
        {
            lock (objLock)
            {
                string msg;
                string user = SessionUser(SessionID, out msg);
                if (user == null)
                    return;
                List<DataFilter> filters = State(user).Filters;
                DataFilter f = new DataFilter { Name = FilterName.Trim(), IsDefault = IsDefault, Forbidden = ForbiddenBookies ?? "", MustHave = MustHaveBookies ?? "", StartOffset = StartOffset, MaxBets = MaxNoOfBets, MinProfit = MinProfit, MaxProfit = MaxProfit };
                int i = filters.FindIndex(x => string.Equals(x.Name, f.Name, StringComparison.OrdinalIgnoreCase));
                if (i >= 0)
                    filters[i] = f;
                else
                    filters.Add(f);
            }
        }

        public void UserFilterDelete(string SessionID, string FilterName)
        {
            lock (objLock)
            {
                string msg;
                string user = SessionUser(SessionID, out msg);
                if (user != null)
                    State(user).Filters.RemoveAll(x => string.Equals(x.Name, FilterName.Trim(), StringComparison.OrdinalIgnoreCase));
            }
        }
        #endregion

        #region Messages
        /// <summary>The user's first unread message: { id, text, icon type, message type }; null when none.</summary>
        public object[] GetUserMessage(string SessionID)
        {
            DataFile d = Data;
            lock (objLock)
            {
                string msg;
                string user = SessionUser(SessionID, out msg);
                DataUser du = user == null ? null : d.User(user);
                if (du == null)
                    return null;
                UserState us = State(user);
                DataMessage m = du.Messages.FirstOrDefault(x => !us.ReadMessages.Contains(x.Id));
                return m == null ? null : new object[] { m.Id, m.Text, m.Icon, m.Type };
            }
        }

        public void SetViewedMessage(string SessionID, int intId)
        {
            lock (objLock)
            {
                string msg;
                string user = SessionUser(SessionID, out msg);
                if (user != null)
                    State(user).ReadMessages.Add(intId);
            }
        }
        #endregion

        #region Operations the program doesn't call
        public DateTime ServerTime() { throw new NotSupportedException(); }
        public object[] GetArbCacheInfo(string AdminKey) { throw new NotSupportedException(); }
        public void RestartArbCache(string AdminKey) { throw new NotSupportedException(); }
        public string[] GetStats() { throw new NotSupportedException(); }
        public string[] UserLogin(string ApplicationID, string Username, string Password) { throw new NotSupportedException(); }
        public void Log(string strApplicationID, string strMessage) { throw new NotSupportedException(); }
        public void LogOld(string strFileName, byte[] btSMessage) { throw new NotSupportedException(); }
        public int Error(string AppID, string Error1, int TL, int SI, byte[] Data) { throw new NotSupportedException(); }
        public byte[] ErrorLogger(string SessionID) { throw new NotSupportedException(); }
        #endregion
    }
}
