/*
 * The login window, which also runs the update check and lives in the system tray. Its constructor
 * blocks until the shared log folder is initialised. On load it hides itself if auto-started,
 * checks the server list for newer program or updater builds, then fills in saved credentials and
 * logs in at once when auto login was stored. A successful login saves or clears the password and
 * closes the form, and closing it while no session is held exits the application. The tray icon
 * and a WM_SHOWME window message toggle the form's visibility through ShowHideForm.
 */
namespace galnonia.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Windows.Forms;
    using galnonia.Class;

    public class frmLogin : Form
    {
        /// <summary>
        /// Set from IsLoadingProcessActive and held true while a check runs; CheckForUpdates does
        /// nothing while it is true.
        /// </summary>
        private bool bLoading;
        private IContainer components;
        private ContextMenuStrip contextMenuStrip1;
        /// <summary>
        /// Set by SetAutoStart before the form loads; an auto-started form starts hidden and may
        /// close without asking when updates are found but auto update is off.
        /// </summary>
        private bool IsAutoStart;
        private Label label1;
        private Label label2;
        private Label label3;
        private LinkLabel lnkForgot;
        private LinkLabel lnkRegister;
        private Label lblStatus;
        private NotifyIcon notifyIcon1;
        /// <summary>
        /// The window state remembered across hide and show, so a hidden form comes back maximised
        /// or normal as it was.
        /// </summary>
        private FormWindowState previusState;
        private TextBox txtPassword;
        private TextBox txtUsername;
        private ToolStripMenuItem exitToolStripMenuItem;
        private Button btnOK;
        private ToolStripMenuItem showHideToolStripMenuItem;
        private CheckBox checkBox1;

        public frmLogin()
        {
            this.InitializeComponent();
            AppSettingsReader reader = new AppSettingsReader();
            // Retries DorreVia.ArbSync.Initialize every 100 ms on the application data path plus
            // the LogDir setting, so the constructor does not return until that call succeeds. The
            // setting is appended directly, so it must start with a path separator to name a
            // sub-folder.
            for (string strLogDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + reader.GetValue("LogDir", typeof(string)); !DorreVia.ArbSync.Initialize(strLogDir); Thread.Sleep(100))
            {
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Disabling the form keeps its controls from taking input during the login call; it is
            // re-enabled afterwards even if the login closed it.
            base.Enabled = false;
            this.CheckCredentials(txtUsername.Text.Trim(), txtPassword.Text.Trim(), this.checkBox1.Checked, false);
            base.Enabled = true;
        }

        private void CheckCredentials(string strUserName, string strPassword, bool IsAutoLogin, bool IsStartUp)
        {
            // Only three results are handled: -2 and -1 show a message and leave the form open,
            // and 1 completes the login; any other value falls through and does nothing.
            switch (DorreVia.User.Login(txtUsername.Text.Trim(), txtPassword.Text.Trim()))
            {
                case -2:
                    MessageBox.Show(this, "Your account is not activated. Please activate it by following the link in the RalvaRen Registration e-mail you have received. If you have not received Ralvaren Registration e-mail please check your Junk e-mail folder also. You can request new activation e-mail on www.ralvaren.example.", "Activate Account", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;

                case -1:
                    MessageBox.Show(this, "Invalid username/password combination.", "Invalid Credentials", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;

                case 1:
                    if (IsAutoLogin)
                    {
                        Settings.SaveUserData(strUserName, strPassword, IsAutoLogin);
                    }
                    else
                    {
                        Settings.ClearPassword();
                    }
                    // Program.IsAutoLogin is set only for the start-up login made from
                    // frmLogin_Load.
                    if (IsStartUp)
                    {
                        Program.IsAutoLogin = true;
                    }
                    // Mono doesn't close a disabled form, and btnOK_Click disables it during the login.
                    base.Enabled = true;
                    base.Close();
                    return;
            }
        }

        public void CheckForUpdates()
        {
            // A running loader or updater process, as found by IsLoadingProcessActive, skips the
            // whole check.
            this.bLoading = this.IsLoadingProcessActive();
            if (!this.bLoading)
            {
                this.bLoading = true;
                try
                {
                    DataSet dsUpdateList = new DataSet();
                    WebClient client = new WebClient();
                    // The list is read as XML into a DataSet, and only the first table's rows are
                    // examined, each supplying a Name and a Version.
                    Stream streamFromLink = this.GetStreamFromLink("http://www.ralvaren.example/galnonia/update/UpdateList.xml");
                    dsUpdateList.ReadXml(streamFromLink);
                    streamFromLink.Close();
                    bool bNewProgram = false;
                    bool bNewUpdater = false;
                    foreach (DataRow row in dsUpdateList.Tables[0].Rows)
                    {
                        string strName;
                        if ((strName = row["Name"].ToString()) != null)
                        {
                            FileComparison comparison;
                            // Only the two executables named here are compared; any other row is
                            // skipped.
                            if (!(strName == "galnonia.exe"))
                            {
                                if (strName != "RalvaRenUpdater.exe")
                                {
                                    continue;
                                }
                                FileVersionInfoLike serverVersion = new FileVersionInfoLike(row["Version"].ToString());
                                string fileName = Application.StartupPath + @"/RalvaRenUpdater.exe";
                                // A missing updater file counts as needing the new updater,
                                // without comparing versions.
                                if (!File.Exists(fileName))
                                {
                                    bNewUpdater = true;
                                    continue;
                                }
                                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(fileName);
                                FileVersionInfoLike localVersion = new FileVersionInfoLike(versionInfo.FileVersion);
                                comparison = this.FileVersionCompare(serverVersion, localVersion);
                            }
                            else
                            {
                                FileVersionInfoLike serverVersion = new FileVersionInfoLike(row["Version"].ToString());
                                // The program's own version is the running application's product
                                // version, not the file on disk.
                                FileVersionInfoLike localVersion = new FileVersionInfoLike(Application.ProductVersion);
                                comparison = this.FileVersionCompare(serverVersion, localVersion);
                                if (comparison != FileComparison.Newer)
                                {
                                    continue;
                                }
                                bNewProgram = true;
                                continue;
                            }
                            if (comparison == FileComparison.Newer)
                            {
                                bNewUpdater = true;
                            }
                        }
                    }
                    dsUpdateList.Dispose();
                    client.Dispose();
                    if (bNewProgram || bNewUpdater)
                    {
                        // An auto-started form with auto update turned off closes without asking,
                        // which exits the application through frmLogin_FormClosing if no session
                        // is held.
                        if (this.IsAutoStart && !Settings.GetAutoUpdate())
                        {
                            base.Close();
                        }
                        else
                        {
                            frmNewVersion version = new frmNewVersion();
                            version.ShowDialog();
                            // Yes stores auto update as on and runs the needed updaters one after
                            // another, waiting for each to exit; any other answer stores it as off
                            // and closes the form.
                            if (version.DialogResult == DialogResult.Yes)
                            {
                                Settings.SetAutoUpdate(true);
                                if (bNewUpdater)
                                {
                                    try
                                    {
                                        Process process = new Process {
                                            StartInfo = { FileName = Application.StartupPath + @"\RalvaRenUpdater2.exe" }
                                        };
                                        process.Start();
                                        process.WaitForExit();
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failure to start or run an updater is logged and
                                        // closes the form.
                                        DorreVia.Log.LogError("Update", ex);
                                        base.Close();
                                    }
                                }
                                if (bNewProgram)
                                {
                                    base.Refresh();
                                    try
                                    {
                                        Process process = new Process {
                                            StartInfo = { FileName = Application.StartupPath + @"\RalvaRenUpdater.exe" }
                                        };
                                        process.Start();
                                        process.WaitForExit();
                                    }
                                    catch (Exception ex)
                                    {
                                        DorreVia.Log.LogError("Update", ex);
                                        base.Close();
                                    }
                                }
                            }
                            else
                            {
                                Settings.SetAutoUpdate(false);
                                base.Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure to download or read the list lands here, so loading continues
                    // with only a status line shown.
                    lblStatus.Text = "Error connecting to server";
                    DorreVia.Log.LogError("Update", ex);
                }
                finally
                {
                    this.bLoading = false;
                }
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private FileComparison FileVersionCompare(FileVersionInfoLike file1Version, FileVersionInfoLike file2Version)
        {
            if (file1Version.FileMajorPart > file2Version.FileMajorPart)
            {
                return FileComparison.Newer;
            }
            if (file1Version.FileMajorPart < file2Version.FileMajorPart)
            {
                return FileComparison.Older;
            }
            if (file1Version.FileMinorPart > file2Version.FileMinorPart)
            {
                return FileComparison.Newer;
            }
            if (file1Version.FileMinorPart < file2Version.FileMinorPart)
            {
                return FileComparison.Older;
            }
            if (file1Version.FileBuildPart > file2Version.FileBuildPart)
            {
                return FileComparison.Newer;
            }
            if (file1Version.FileBuildPart < file2Version.FileBuildPart)
            {
                return FileComparison.Older;
            }
            if (file1Version.FilePrivatePart > file2Version.FilePrivatePart)
            {
                return FileComparison.Newer;
            }
            if (file1Version.FilePrivatePart < file2Version.FilePrivatePart)
            {
                return FileComparison.Older;
            }
            return FileComparison.Same;
        }

        /// <summary>
        /// Follows redirects and returns the raw response stream, which the caller must close.
        /// </summary>
        private Stream GetStreamFromLink(string strLink)
        {
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(strLink);
            request.AllowAutoRedirect = true;
            return ((HttpWebResponse) request.GetResponse()).GetResponseStream();
        }

        private bool IsLoadingProcessActive()
        {
            // Checks each running process's name against the two prefixes and returns true at the
            // first match.
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    if (process.ProcessName.StartsWith("mb_loader") || process.ProcessName.StartsWith("RalvaRenUpdater"))
                    {
                        return true;
                    }
                }
                // Under Mono the name is read after the list is made; a process that has ended since
                // throws, and it is no running loader.
                catch (InvalidOperationException) {}
            }
            return false;
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.ShowHideForm();
        }

        private void txtUsername_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape in the username box ends the whole application, not just this form.
            if (e.KeyCode == Keys.Escape)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// The state is stored before hiding and restored after showing, so the window comes back
        /// as it was; Program.IsFormVisible and Program.fwsState mirror each change for code
        /// outside this form.
        /// </summary>
        private void ShowHideForm()
        {
            if (!base.Visible)
            {
                base.Show();
                base.WindowState = this.previusState;
                Program.IsFormVisible = true;
                Program.fwsState = this.previusState;
            }
            else
            {
                base.Hide();
                this.previusState = base.WindowState;
                Program.IsFormVisible = false;
                Program.fwsState = this.previusState;
            }
        }

        private void showHideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ShowHideForm();
        }

        private void ShowMe()
        {
            this.ShowHideForm();
        }

        protected override void WndProc(ref Message m)
        {
            // WM_SHOWME toggles visibility in the same way as the tray menu, and the message is
            // still passed on to the base handler.
            if (m.Msg == NativeMethods.WM_SHOWME)
            {
                this.ShowMe();
            }
            base.WndProc(ref m);
        }

        private void frmLogin_Load(object sender, EventArgs e)
        {
            this.notifyIcon1.Visible = true;
            // An auto-started form hides before the update check, so nothing shows while it runs.
            if (this.IsAutoStart)
            {
                base.Hide();
            }
            // The update check runs first, before saved credentials are read and any auto login is
            // tried.
            this.CheckForUpdates();
            try
            {
                RalvaRenSecurity.GetSavedUserData();
                string userName = RalvaRenSecurity.UserName;
                string password = RalvaRenSecurity.Password;
                bool isAutoLogin = RalvaRenSecurity.IsAutoLogin;
                // When both values were saved, both boxes are filled, and if auto login was stored
                // the login runs at once with IsStartUp true. When only a username was saved, that
                // box is filled and focus moves to the password.
                if ((userName != "") && (password != ""))
                {
                    this.checkBox1.Checked = isAutoLogin;
                    this.txtUsername.Text = userName;
                    this.txtPassword.Text = password;
                    if (isAutoLogin)
                    {
                        this.CheckCredentials(userName, password, isAutoLogin, true);
                    }
                }
                else if (userName != "")
                {
                    this.checkBox1.Checked = isAutoLogin;
                    this.txtUsername.Text = userName;
                    this.txtPassword.Focus();
                }
            }
            catch (Exception exception)
            {
                // Errors reading saved data are logged, and the form stays open for manual entry.
                DorreVia.Log.LogError("frmLogin_Load", exception);
            }
        }

        private void lnkForgot_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Both links open the same page in a new frmBrowser tab; only the tab caption differs.
            frmBrowser browser = new frmBrowser("", "RalvaRen");
            browser.Show();
            browser.addNewTab("http://www.ralvaren.example/LoginOrRegister.aspx", "Forgot password");
        }

        private void lnkRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            frmBrowser browser = new frmBrowser("", "RalvaRen");
            browser.Show();
            browser.addNewTab("http://www.ralvaren.example/LoginOrRegister.aspx", "Registration");
        }

        public void SetAutoStart(bool isAutoStart)
        {
            this.IsAutoStart = isAutoStart;
        }

        private void frmLogin_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A session ID shorter than five characters is taken to mean no login has succeeded,
            // so closing the form then ends the application.
            this.previusState = base.WindowState;
            // Application.Exit raises this event again; .NET ignores that nested Exit, Mono would
            // recurse until the process crashed.
            if (DorreVia.User.SessionID.Length < 5 && e.CloseReason != CloseReason.ApplicationExitCall)
            {
                Application.Exit();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                // The tray icon is hidden before the components are disposed, so it does not stay
                // in the notification area.
                this.notifyIcon1.Visible = false;
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the tray icon and its menu are created on components so that Dispose
        /// releases them, btnOK is the AcceptButton so Enter submits, and the auto login box starts
        /// checked.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmLogin));
            label1 = new Label();
            txtUsername = new TextBox();
            label2 = new Label();
            txtPassword = new TextBox();
            checkBox1 = new CheckBox();
            btnOK = new Button();
            lblStatus = new Label();
            lnkForgot = new LinkLabel();
            lnkRegister = new LinkLabel();
            label3 = new Label();
            notifyIcon1 = new NotifyIcon(components);
            contextMenuStrip1 = new ContextMenuStrip(components);
            showHideToolStripMenuItem = new ToolStripMenuItem();
            exitToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            label1.AutoSize = true;
            label1.Location = new Point(26, 90);
            label1.Name = "label1";
            label1.Size = new Size(58, 13);
            label1.TabIndex = 0;
            label1.Text = "Username:";
            txtUsername.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 238);
            txtUsername.Location = new Point(29, 106);
            txtUsername.Name = "txtUsername";
            txtUsername.Size = new Size(195, 20);
            txtUsername.TabIndex = 0;
            txtUsername.KeyUp += new KeyEventHandler(txtUsername_KeyUp);
            label2.AutoSize = true;
            label2.Location = new Point(26, 141);
            label2.Name = "label2";
            label2.Size = new Size(56, 13);
            label2.TabIndex = 2;
            label2.Text = "Password:";
            txtPassword.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 238);
            txtPassword.Location = new Point(29, 157);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(195, 20);
            txtPassword.TabIndex = 3;
            checkBox1.AutoSize = true;
            checkBox1.Checked = true;
            checkBox1.CheckState = CheckState.Checked;
            checkBox1.Location = new Point(29, 211);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new Size(73, 17);
            checkBox1.TabIndex = 4;
            checkBox1.Text = "Auto login";
            checkBox1.UseVisualStyleBackColor = true;
            btnOK.FlatStyle = FlatStyle.Flat;
            btnOK.Location = new Point(82, 234);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(89, 23);
            btnOK.TabIndex = 5;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);
            lblStatus.AutoSize = true;
            lblStatus.ForeColor = Color.Gray;
            lblStatus.Location = new Point(26, 270);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(0, 13);
            lblStatus.TabIndex = 7;
            lnkForgot.AutoSize = true;
            lnkForgot.Location = new Point(26, 188);
            lnkForgot.Name = "lnkForgot";
            lnkForgot.Size = new Size(85, 13);
            lnkForgot.TabIndex = 8;
            lnkForgot.TabStop = true;
            lnkForgot.Text = "Forgot password";
            lnkForgot.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkForgot_LinkClicked);
            lnkRegister.AutoSize = true;
            lnkRegister.Location = new Point(126, 188);
            lnkRegister.Name = "lnkRegister";
            lnkRegister.Size = new Size(46, 13);
            lnkRegister.TabIndex = 9;
            lnkRegister.TabStop = true;
            lnkRegister.Text = "Register";
            lnkRegister.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkRegister_LinkClicked);
            label3.AutoSize = true;
            label3.Location = new Point(114, 188);
            label3.Name = "label3";
            label3.Size = new Size(9, 13);
            label3.TabIndex = 10;
            label3.Text = "|";
            notifyIcon1.ContextMenuStrip = contextMenuStrip1;
            notifyIcon1.Icon = (Icon) resources.GetObject("notifyIcon1.Icon");
            notifyIcon1.Text = "RalvaRen - Ultimate Arbitrage Tool";
            notifyIcon1.MouseDoubleClick += new MouseEventHandler(notifyIcon1_MouseDoubleClick);
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { showHideToolStripMenuItem, exitToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(135, 48);
            showHideToolStripMenuItem.Font = new Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            showHideToolStripMenuItem.Name = "showHideToolStripMenuItem";
            showHideToolStripMenuItem.Size = new Size(134, 22);
            showHideToolStripMenuItem.Text = "Show/Hide";
            showHideToolStripMenuItem.Click += new EventHandler(showHideToolStripMenuItem_Click);
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.Size = new Size(134, 22);
            exitToolStripMenuItem.Text = "Exit";
            exitToolStripMenuItem.Click += new EventHandler(exitToolStripMenuItem_Click);
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            BackgroundImage = Properties.Resources.mb_win_login;
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = new Size(252, 290);
            Controls.Add(label3);
            Controls.Add(lnkRegister);
            Controls.Add(lnkForgot);
            Controls.Add(btnOK);
            Controls.Add(checkBox1);
            Controls.Add(lblStatus);
            Controls.Add(txtPassword);
            Controls.Add(label2);
            Controls.Add(txtUsername);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon) resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmLogin";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Login";
            FormClosing += new FormClosingEventHandler(frmLogin_FormClosing);
            Load += new EventHandler(frmLogin_Load);
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Result of FileVersionCompare, read from the first argument's side; CheckForUpdates acts
        /// only on Newer.
        /// </summary>
        private enum FileComparison
        {
            Same,
            Newer,
            Older,
            Error
        }
    }
}
