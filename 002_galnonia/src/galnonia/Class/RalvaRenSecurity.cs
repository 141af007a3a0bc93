using System;

namespace galnonia.Class
{
    /// <summary>
    /// Holds the saved login in memory; all three values keep their empty or false defaults until
    /// GetSavedUserData finds saved data.
    /// </summary>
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

        public static void GetSavedUserData()
        {
            string[] users = Settings.GetUsersData();
            if (users != null)
            {
                mbsUsername = users[0];
                mbsAutologin = Convert.ToBoolean(users[1]);
                // An empty saved password leaves any earlier password in place instead of clearing
                // it.
                if (users[2] != null && users[2].Length > 0)
                {
                    mbsPassword = users[2];
                }
            }
        }
    }
}
