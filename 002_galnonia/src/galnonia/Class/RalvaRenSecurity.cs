/*
 * Caches saved login settings in static fields: GetSavedUserData loads them from Settings and the
 * read-only properties expose them, holding empty strings and false until it runs.
 */
using System;

namespace galnonia.Class
{
    internal static class RalvaRenSecurity
    {
        private static string mbsUsername = "";
        private static string mbsPassword = "";
        private static bool mbsAutologin = false;

        internal static string UserName
        {
            get
            {
                return mbsUsername;
            }
        }

        internal static string Password
        {
            get
            {
                return mbsPassword;
            }
        }

        internal static bool IsAutoLogin
        {
            get
            {
                return mbsAutologin;
            }
        }

        /// <summary>
        /// Reads entries in the order name, auto-login flag, Password; a null result keeps the
        /// current values, an empty third entry leaves Password unchanged, and Convert.ToBoolean
        /// throws on text other than true or false.
        /// </summary>
        public static void GetSavedUserData()
        {
            string[] arrUserData = Settings.GetUsersData();
            if (arrUserData != null)
            {
                mbsUsername = arrUserData[0];
                mbsAutologin = Convert.ToBoolean(arrUserData[1]);
                if (arrUserData[2] != null && arrUserData[2].Length > 0)
                {
                    mbsPassword = arrUserData[2];
                }
            }
        }
    }
}
