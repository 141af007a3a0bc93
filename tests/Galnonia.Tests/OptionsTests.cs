/*
 * Exercises the options form, the Settings store, registry site profiles and two frmLogin members.
 * Each file-touching test runs inside WithCleanSettings, so it starts with neither file present
 * and leaves the user's originals as they were. The options tests set the form's controls and call
 * SaveOptions or click Cancel. They then read the result back through Settings and a second form,
 * proving both the write and the load path. frmLogin's private members are reached by reflection
 * on an instance whose constructor never ran, so no window or control tree is built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using galnonia;
using Xunit;

namespace Galnonia.Tests
{
    // Settings keeps settings.xml and LoginData.xml in ApplicationData/RalvaRen (Mono: HOME/.config);
    // each test moves what is there aside and puts it back.
    [Collection("ApplicationData")]
    public class OptionsTests
    {
        /// <summary>
        /// Computed once when the type loads; both file paths hang off it, so they point where
        /// Settings reads only if ApplicationData resolves the same for both.
        /// </summary>
        private static readonly string Dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RalvaRen");
        private static readonly string SettingsFile = Path.Combine(Dir, "settings.xml");
        private static readonly string LoginFile = Path.Combine(Dir, "LoginData.xml");

        private static void WithCleanSettings(Action check)
        {
            // File.Delete and File.Move throw DirectoryNotFoundException on a missing folder, so
            // the folder is made first; it does nothing when it already exists.
            Directory.CreateDirectory(Dir);
            foreach (string f in new[] { SettingsFile, LoginFile })
            {
                // A .bak left by an interrupted run is cleared first, since File.Move throws when
                // its destination already exists.
                File.Delete(f + ".bak");
                if (File.Exists(f)) File.Move(f, f + ".bak");
            }
            try
            {
                check();
            }
            finally
            {
                // Whatever the check wrote is deleted, then the backup, if there was one, is moved
                // back; a file that was absent before ends absent again.
                foreach (string f in new[] { SettingsFile, LoginFile })
                {
                    File.Delete(f);
                    if (File.Exists(f + ".bak")) File.Move(f + ".bak", f);
                }
            }
        }

        /// <summary>
        /// Controls.Find with true searches nested containers too; an unknown name makes [0] throw
        /// IndexOutOfRangeException, and a wrong T makes the cast throw.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void OptionsOkSavesRefreshAutoRunAndLoginsWithPasswordEncrypted()
        {
            // AllSites is static, so it is swapped for exactly two known sites, giving the login
            // grid two rows, and restored in the outer finally.
            Dictionary<int, DorreVia.BookieSite> held = DorreVia.ArbSync.AllSites;
            DorreVia.ArbSync.AllSites = new Dictionary<int, DorreVia.BookieSite>
            {
                { 1, new DorreVia.BookieSite("", "1!Bet One!http://127.0.0.1/") },
                { 2, new DorreVia.BookieSite("", "2!Bet Two!http://127.0.0.1/") },
            };
            try
            {
                WithCleanSettings(() =>
                {
                    using (frmOptions frm = new frmOptions())
                    {
                        // With no files, a fresh form shows a refresh of 1 and AutoRun checked.
                        Assert.Equal(1m, Find<NumericUpDown>(frm, "nudRefresh").Value);
                        Assert.True(Find<CheckBox>(frm, "chkAutoRun").Checked);
                        DataGridView grid = Find<DataGridView>(frm, "dgvLogins");
                        Assert.Equal(2, grid.Rows.Count);
                        Find<NumericUpDown>(frm, "nudRefresh").Value = 5;
                        Find<CheckBox>(frm, "chkAutoRun").Checked = false;
                        // Cells run site name, user, password, AutoLogin, as the read-back below
                        // confirms; only row 0 is filled and row 1 stays blank.
                        grid.Rows[0].Cells[1].Value = "user1";
                        grid.Rows[0].Cells[2].Value = "secret pass";
                        grid.Rows[0].Cells[3].Value = true;
                        // SaveOptions is called directly, so the form never has to be shown or its
                        // OK button clicked.
                        frm.SaveOptions();
                    }

                    // The stored refresh comes back in milliseconds: 5 minutes is 5 × 60000 =
                    // 300000.
                    Assert.Equal(5 * 60000, Settings.GetRefreshTime());
                    Assert.False(Settings.GetAutoRun());
                    // The raw file must not hold the typed password, while GetLoginData must
                    // return it decrypted.
                    Assert.DoesNotContain("secret pass", File.ReadAllText(LoginFile));
                    DataTable dt = Settings.GetLoginData().Tables["Site"];
                    Assert.Single(dt.Rows); // nothing entered for site 2, no row for it
                    Assert.Equal("secret pass", dt.Rows[0]["Password"]);

                    // A second form built after saving proves the form loads what the first one
                    // wrote.
                    using (frmOptions frm = new frmOptions())
                    {
                        DataGridViewRow row = Find<DataGridView>(frm, "dgvLogins").Rows[0];
                        Assert.Equal(5m, Find<NumericUpDown>(frm, "nudRefresh").Value);
                        Assert.False(Find<CheckBox>(frm, "chkAutoRun").Checked);
                        Assert.Equal(new object[] { "Bet One", "user1", "secret pass", true },
                            new[] { row.Cells[0].Value, row.Cells[1].Value, row.Cells[2].Value, row.Cells[3].Value });
                    }
                });
            }
            finally
            {
                DorreVia.ArbSync.AllSites = held;
            }
        }

        // The login window's saved user and a site profile keep their passwords, however long, and not as typed.
        [Fact]
        public void SavedPasswordsComeBackWhateverTheirLengthAndSiteProfilesHideThem()
        {
            WithCleanSettings(() =>
            {
                string pass = "a password long enough to pass fifty bytes once encrypted";
                // The third argument comes back as the text "True" in the middle slot of
                // GetUsersData.
                Settings.SaveUserData("demo", pass, true);
                Assert.Equal(new[] { "demo", "True", pass }, Settings.GetUsersData());
                Settings.ClearPassword();
            });

            // Profiles live under HKCU\Software\RalvaRen\Profiles rather than in the settings
            // folder, so this part runs outside WithCleanSettings and cleans the registry itself.
            galnonia.Class.RalvaRenSiteProfiles profiles = new galnonia.Class.RalvaRenSiteProfiles();
            profiles.Save("TestSite", "site pass", "user1", true);
            try
            {
                // A missing key would make GetValue throw NullReferenceException and fail the
                // test; the raw "mbpw" value must differ from the typed password.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\RalvaRen\Profiles\TestSite"))
                    Assert.NotEqual("site pass", key.GetValue("mbpw"));
                // GetProfile returns true when the profile exists and fills the _mbp fields read
                // below.
                Assert.True(profiles.GetProfile("TestSite"));
                Assert.Equal(new object[] { "user1", "site pass", true }, new object[] { profiles._mbpUser, profiles._mbpPwd, profiles._mbpAutoLogin });
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\RalvaRen\Profiles\TestSite");
            }
        }

        [Fact]
        public void OptionsCancelWritesNothing()
        {
            WithCleanSettings(() =>
            {
                using (frmOptions frm = new frmOptions())
                {
                    // PerformClick only acts on a control that can be selected, which needs the
                    // form shown.
                    frm.Show();
                    Find<NumericUpDown>(frm, "nudRefresh").Value = 3;
                    Find<CheckBox>(frm, "chkAutoRun").Checked = false;
                    Find<Button>(frm, "btnCancel").PerformClick();
                    Assert.Equal(DialogResult.Cancel, frm.DialogResult); // frmMain.Options then keeps its refresh period
                }
                // Both files were moved aside at the start, so either one existing here would mean
                // Cancel wrote it.
                Assert.False(File.Exists(SettingsFile) || File.Exists(LoginFile));
            });
        }

        [Fact]
        public void RefreshTimeAndAutoRunDefaultsAndBadValues()
        {
            WithCleanSettings(() =>
            {
                // With no file the refresh is -1 and AutoRun is on.
                Assert.Equal(-1, Settings.GetRefreshTime());
                Assert.True(Settings.GetAutoRun());

                // Values that do not parse as a number or a boolean fall back to the same defaults
                // instead of throwing.
                File.WriteAllText(SettingsFile, "<Settings><Refresh RefreshDataInterval=\"soon\"/><AutoRun IsAutoRun=\"maybe\"/></Settings>");
                Assert.Equal(-1, Settings.GetRefreshTime());
                Assert.True(Settings.GetAutoRun());

                // The minutes value "2" is stored and read as 2 × 60000 = 120000 ms; the later
                // "two" leaves it unchanged.
                Settings.SetRefreshTime("2");
                Settings.SetRefreshTime("two"); // not a number: nothing is written
                Assert.Equal(120000, Settings.GetRefreshTime());
            });
        }

        [Fact]
        public void LoginDataWithoutFileIsTheResourceSchemaAndEmptyPasswordsRoundTrip()
        {
            WithCleanSettings(() =>
            {
                // Without a file the table still carries its full schema, just no rows.
                DataSet ds = Settings.GetLoginData();
                DataTable dt = ds.Tables["Site"];
                Assert.Equal(0, dt.Rows.Count);
                Assert.Equal(typeof(int), dt.Columns["IdSite"].DataType);
                Assert.Equal(typeof(bool), dt.Columns["AutoLogin"].DataType);
                // IdSite as primary key is what lets Rows.Find(7) locate the row below.
                Assert.Equal("IdSite", dt.PrimaryKey[0].ColumnName);

                // An empty password must survive encryption and decryption as an empty string.
                dt.Rows.Add(7, "u", "", false);
                Settings.SaveLoginData(ds);
                Assert.Equal("", Settings.GetLoginData().Tables["Site"].Rows.Find(7)["Password"]);
            });
        }

        // frmLogin.FileVersionCompare is private and needs no state: call it on an unconstructed form.
        private static string Compare(string v1, string v2)
        {
            // GetUninitializedObject skips the constructor, so no controls or handle exist; this
            // works only because the method reads no fields.
            object login = FormatterServices.GetUninitializedObject(typeof(galnonia.UI.frmLogin));
            MethodInfo m = typeof(galnonia.UI.frmLogin).GetMethod("FileVersionCompare", BindingFlags.NonPublic | BindingFlags.Instance);
            // The result is compared by its ToString text.
            return m.Invoke(login, new object[] { new FileVersionInfoLike(v1), new FileVersionInfoLike(v2) }).ToString();
        }

        [Fact]
        public void FileVersionsCompareAsTheUpdateCheckReadsThem()
        {
            // Parts compare as numbers, not text: 10 > 9 in the fourth part gives Newer, and 2 <
            // 10 in the second gives Older although "2" sorts after "10". A three-part version
            // equals the same version with a trailing .0.
            Assert.Equal("Newer", Compare("1.2.0.10", "1.2.0.9"));
            Assert.Equal("Older", Compare("1.2.3.4", "1.10.0.0"));
            Assert.Equal("Same", Compare("2.0.1.0", "2.0.1"));
        }

        [Fact]
        public void UpdateCheckThatCannotReachItsAddressSaysSo()
        {
            // Only lblStatus is set on the unconstructed form, since that is the field
            // CheckForUpdates writes its outcome to.
            galnonia.UI.frmLogin login = (galnonia.UI.frmLogin)FormatterServices.GetUninitializedObject(typeof(galnonia.UI.frmLogin));
            Label status = new Label();
            typeof(galnonia.UI.frmLogin).GetField("lblStatus", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(login, status);
            login.CheckForUpdates();
            Assert.Equal("Error connecting to server", status.Text);
        }
    }
}
