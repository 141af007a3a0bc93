using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;

namespace DorreVia
{
    internal static class Application
    {
        private static string strAppID = "";
        private static string strAppVersion = "";
        private static string strAppSessionID = "";
        private static bool isOldAppIDExists = true;

        /// <summary>
        /// MachineGuid is read from the 64-bit registry view first and from the 32-bit view only if
        /// that key is missing. An exception here surfaces as a TypeInitializationException on
        /// first use of this class.
        /// </summary>
        static Application()
        {
            RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            rk = rk.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography", false);

            if (rk != null)
            {
                strAppID = rk.GetValue("MachineGuid").ToString();
                rk.Close();
            }
            else
            {
                rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                rk = rk.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography", false);
                strAppID = rk.GetValue("MachineGuid").ToString();
                rk.Close();
            }

            strAppVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Any open user session is logged out before the server is told the application has ended.
        /// </summary>
        internal static void End()
        {
            if (!string.IsNullOrEmpty(User.SessionID))
            {
                User.Logout();
            }

            ServerProxy.AppEnd(strAppID);
        }

        /// <summary>
        /// Reading the ID needs a server connection, because it starts the application session
        /// first and throws ServerException without one.
        /// </summary>
        internal static string ID
        {
            get
            {
                LoadAppSessionID();

                // Check if there was an old ID that needs deletion
                RegOldApp();

                return Application.strAppID;
            }
        }

        internal static string AppVersion
        {
            get { return strAppVersion; }
        }

        internal static string OSVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }

        internal static string AppSessionID
        {
            get
            {
                LoadAppSessionID();
                return strAppSessionID;
            }
        }

        internal static string ComputerName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// The flag is cleared only once the file is found absent. A failed read or a missing
        /// connection leaves the file in place, so the next call tries again.
        /// </summary>
        private static void RegOldApp()
        {
            // First check if it isn't checked before
            if (!isOldAppIDExists)
                return;

            string strDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Ralvaren\data.key";

            // Check if there are any files that indicate an old ID
            if (!File.Exists(strDataPath))
            {
                // There is no old ID. set this boolean to false so the method won't check again in the future.
                isOldAppIDExists = false;
                return;
            }
            else // There is an old ID
            {
                // Get the old ID
                string strOldID = "";

                // Load the IDs
                try
                {
                    strOldID = File.ReadAllText(strDataPath);
                }
                catch
                {
                    return;
                }

                // Register the old ID with the server
                ServerProxy.ApplicationID_Old(strAppID, strOldID.Trim());

                // If this method was called not during a proper netwrok connection
                // Exit the method leaving the old files alone and wait until we have connection
                if (!ServerProxy.IsConnected)
                {
                    return;
                }

                // If we have a proper reply from the server, we can delete the old file
                try
                {
                    File.Delete(strDataPath);
                }
                catch { }
                return;
            }
        }

        /// <summary>
        /// Only a non-empty session ID is cached, so an empty reply makes the next call ask the
        /// server again. The reply is stored before the connection check.
        /// </summary>
        private static void LoadAppSessionID()
        {
            // If there already is an Application Session ID, return it
            if (!string.IsNullOrEmpty(strAppSessionID))
            {
                return;
            }

            strAppSessionID = ServerProxy.AppStart(strAppID, OSVersion, strAppVersion, ComputerName);

            if (!ServerProxy.IsConnected)
            {
                throw new ServerException();
            }
        }
    }
}
