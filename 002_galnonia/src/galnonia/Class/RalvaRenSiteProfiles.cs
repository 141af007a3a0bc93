/*
 * Stores and reads named login profiles under the current user's registry, one subkey per profile
 * holding a user name, a password and an auto-login flag. Save creates any missing keys and
 * encrypts the password with DPAPI for the current Windows user; GetProfile fills the public
 * fields from one profile and reports whether it was found.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace galnonia.Class
{
    class RalvaRenSiteProfiles
    {
        public bool _mbpAutoLogin;
        public string _mbpSite = string.Empty;

        public string _mbpUser = string.Empty;
        public string _mbpPwd = string.Empty;

        public RalvaRenSiteProfiles()
        { }

        /// <summary>
        /// User and password are cleared first, but _mbpAutoLogin is not, so it keeps its earlier
        /// value when the profile is missing or has no flag.
        /// </summary>
        public bool GetProfile(string _Profile)
        {
            bool readstatus = false;
            _mbpUser = string.Empty; 
            _mbpPwd = string.Empty;

            if (ReadProfile(_Profile))
            {
                readstatus = true;
            }

            return readstatus;
        }

        private bool ReadProfile(string _Profile)
        {
            bool readstatus = false;
            _mbpUser = string.Empty;
            _mbpPwd = string.Empty;  
            try
            {
                RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\RalvaRen", true);

                // Each parent key is checked in turn; a missing one returns false with the fields
                // left empty.
                if (regkey == null) return readstatus;
                regkey.Close();

                regkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\RalvaRen\Profiles", true);

                if (regkey == null) return readstatus;
                regkey.Close();

                // The profile name is joined into the path as it is, so a name containing a
                // backslash addresses a nested key.
                regkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\RalvaRen\Profiles\" + _Profile, true);

                if (regkey == null) return readstatus;

                if (regkey.GetValue("mbpu") != null) _mbpUser = (string)regkey.GetValue("mbpu");
                // Save stores the password protected for this user; a plain one saved before is read as it is.
                if (regkey.GetValue("mbpw") is byte[]) _mbpPwd = Encoding.UTF8.GetString(ProtectedData.Unprotect((byte[])regkey.GetValue("mbpw"), null, DataProtectionScope.CurrentUser));
                else if (regkey.GetValue("mbpw") != null) _mbpPwd  = (string)regkey.GetValue("mbpw");

                if (regkey.GetValue("mbal") != null)
                    _mbpAutoLogin = Convert.ToBoolean(regkey.GetValue("mbal"));
                regkey.Close();

                // Any exception, such as a password that cannot be decrypted for this user,
                // returns false, although the user name may already be filled.
                readstatus = true;
            }
            catch
            {
            }

            return readstatus;
        }

        public void Save(string _Profile, string upass, string uname, bool alogin)
        {
            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\RalvaRen", true);

            if (regkey == null)
            {
                // Registry key names ignore case, so this creates the same key the line above
                // tried to open.
                regkey = Registry.CurrentUser.CreateSubKey(@"Software\RalvaRen");
            }
            regkey.Close();

            regkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\RalvaRen\Profiles", true);

            if (regkey == null)
            {
                regkey = Registry.CurrentUser.CreateSubKey(@"Software\RalvaRen\Profiles");
            }
            regkey.Close();

            regkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\RalvaRen\Profiles\" + _Profile, true);

            if (regkey == null)
            {
                regkey = Registry.CurrentUser.CreateSubKey(@"Software\RalvaRen\Profiles\" + _Profile);
            }

            // The flag is stored as the text "True" or "False", which ReadProfile turns back into
            // a bool with Convert.ToBoolean.
            regkey.SetValue("mbal", Convert.ToString(alogin));
            regkey.SetValue("mbpu", uname);
            // Stored as a byte array, which is how ReadProfile tells it apart from an older
            // plain-text value.
            regkey.SetValue("mbpw", ProtectedData.Protect(Encoding.UTF8.GetBytes(upass), null, DataProtectionScope.CurrentUser));
            regkey.Close();
        }
    }
}
