/*
 * Tracks the single logged-in user in static state. Login sends the credentials together with the
 * application's id and session to the server, parses its reply into session id, activation, trial
 * flag, expiry, profit limits and e-mail, and reports the outcome as an integer code. Logout ends
 * the session on the server, while _UserLoggedOut clears it locally, stops synchronisation and
 * raises UserLoggedOut on a separate thread. FullAccess, derived from the expiry time and
 * remaining trial count, overrides both profit limits.
 */
using System;

namespace DorreVia
{
    internal class LogoutEventArgs : EventArgs
    {
        private string strMessage = "";

        internal LogoutEventArgs(string Message)
        {
            this.strMessage = Message;
        }

        internal string Message
        {
            get { return strMessage; }
        }
    }

    internal class UserLoggedOutException : Exception
    {
        internal UserLoggedOutException()
            : base("User is logged out.")
        {
        }

        internal UserLoggedOutException(string Message)
            : base("User is logged out. Message is: " + Message)
        {
        }
    }

    internal static class User
    {
        internal delegate void LoguoutDelegate(LogoutEventArgs e);

        private static string strSessionID = "";
        /// <summary>
        /// Until Login replaces it, this default alone decides UserValidTo_Remaining and so the
        /// time half of FullAccess.
        /// </summary>
        private static DateTime dtValidTo = new DateTime(2008, 04, 01);
        /// <summary>
        /// Written only when the login reply has a ninth field; otherwise the previous count is
        /// kept.
        /// </summary>
        internal static int TrialArbs_Remaining = 0;
        private static bool isUserActivated = false;
        private static bool isTrial = false;
        private static string strEMail = "";
        private static string strUsername = "";
        private static double dblMinProfitLimit = 0;
        private static double dblMaxProfitLimit = 0;

        internal static event LoguoutDelegate UserLoggedOut;

        internal static int Login(string Username, string Password)
        {
            // First check if the user is already logged in
            if (strSessionID != "")
            {
                // A second Login without a Logout in between always throws.
                throw new Exception("User is already logged in.");
            }

            // Reading Application.AppSessionID may call the server and throws ServerException when
            // it can't reach it, before this login request is sent.
            string[] result = ServerProxy.UserLogin(Application.ID, Application.AppSessionID, Application.AppVersion, Username, Password);
            
            // check if network connection exists
            if (!ServerProxy.IsConnected)
                return -100; 

            // check if something other than error is returned
            if (result.Length < 8)
                return -5;
                        
            // Reply fields: 0 session id, 1 activated, 2 trial, 3 valid-to, 4 and 5 profit limits,
            // 6 server time, 7 e-mail, 8 optional trial count.
            if (result.Length > 8)
            {
                TrialArbs_Remaining = Convert.ToInt32(result[8]);
            }

            // Server time is set first because the valid-to conversion below depends on it.
            TimeConverter.SetServerTime(TimeConverter.DateFromString(result[6]));

            // Uses a dot separator regardless of the machine's culture, so "12.5" is read as 12.5
            // even where a comma is the local decimal mark.
            System.Globalization.NumberFormatInfo numInfo = new System.Globalization.NumberFormatInfo();
            numInfo.NumberDecimalSeparator = ".";

            strSessionID = result[0].Trim();
            isUserActivated = Convert.ToBoolean(result[1]);
            isTrial = Convert.ToBoolean(result[2]);
            dtValidTo = TimeConverter.GetLocalTimeFromServerTime(TimeConverter.DateFromString(result[3]), true);
            dblMinProfitLimit = Convert.ToDouble(result[4], numInfo);
            dblMaxProfitLimit = Convert.ToDouble(result[5], numInfo);
            strEMail = result[7].Trim();
            strUsername = Username;

            // All state, including the session id, is already stored here, so after a -2 result a
            // new Login throws until Logout clears it.
            if (!isUserActivated)
                return -2;

            if (strSessionID == "")
                return -1;

            return 1;
        }

        internal static void Logout()
        {
            // First check if the user is already logged in
            if (strSessionID == "")
            {
                throw new Exception("User is not logged in.");
            }

            // The local id is cleared only after the server call returns; if that call throws, the
            // user still counts as logged in.
            ServerProxy.UserLogout(strSessionID);

            strSessionID = "";
        }

        internal static void _UserLoggedOut(string strMessage)
        {
            if (UserLoggedOut != null)
            {
                // Handlers run on a new thread, so they may run before or after ArbSync.Stop and
                // the clearing of the session below.
                System.Threading.Thread th = new System.Threading.Thread(_UserLoggedOut_Thread);
                th.Start(strMessage);
                
            }
            ArbSync.Stop();
            strSessionID = "";
        }

        private static void _UserLoggedOut_Thread(object objMessage)
        {
            UserLoggedOut(new LogoutEventArgs((string)objMessage));
        }

        internal static bool IsUserActivated
        {
            get { return isUserActivated; }
        }

        internal static bool FullAccess
        {
            // Either condition is enough: a subscription that has run out still gives full access
            // while, say, three trial arbs remain.
            get { return UserValidTo_Remaining.TotalSeconds > 0 ||
                         TrialArbs_Remaining > 0; }
        }

        internal static DateTime UserValidTo_LocalTime
        {
            get { return dtValidTo; }
        }

        internal static TimeSpan UserValidTo_Remaining
        {
            get { return dtValidTo - DateTime.Now; }
        }

        internal static string SessionID
        {
            get { return strSessionID; }
        }

        internal static double MinProfitLimit
        {
            get
            {
                // With full access both limits become Double.MaxValue, so the stored values only
                // matter without it.
                if (FullAccess)
                {
                    return Double.MaxValue;
                }

                return dblMinProfitLimit;
            }
        }

        internal static double MaxProfitLimit
        {
            get
            {
                if (FullAccess)
                {
                    return Double.MaxValue;
                }

                return dblMaxProfitLimit;
            }
        }

        internal static string EMail
        {
            get
            {
                // strUsername is set only by Login, even when it returns -2, and Logout leaves it,
                // so this keeps answering after a logout.
                if (strUsername == "")
                {
                    throw new Exception("Not logged in.");
                }
                return strEMail;
            }
        }

        internal static string Username
        {
            get
            {
                if (strUsername == "")
                {
                    throw new Exception("Not logged in.");
                }
                return strUsername;
            }
        }
    }
}
