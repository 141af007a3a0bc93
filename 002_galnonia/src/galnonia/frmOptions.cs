/*
 * Loads the refresh interval, the autorun flag and a login DataSet from Settings, then adds one
 * grid row for each site in ArbSync.AllSites, tagged with the site's id. SaveOptions writes the
 * grid edits back into that same DataSet, matching rows by the tag. It adds rows only for sites
 * where something was entered, then stores all three settings. OK runs SaveOptions and closes with
 * DialogResult.OK; Cancel only sets DialogResult.Cancel, so nothing is written.
 */
namespace galnonia
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The program's options: how often the arbs are refreshed, whether the program starts with
    /// the system (read by the starter), and the user's login for each bookmaker (LoginData.xml).
    /// OK saves them all; Cancel changes nothing.
    /// </summary>
    public class frmOptions : Form
    {
        private IContainer components;
        private DataSet dsLoginData;
        private GroupBox gbGeneral;
        private Label lblRefresh;
        private NumericUpDown nudRefresh;
        private Label lblMinutes;
        private CheckBox chkAutoRun;
        private GroupBox gbLogins;
        private DataGridView dgvLogins;
        private DataGridViewTextBoxColumn colSite;
        private DataGridViewTextBoxColumn colUserName;
        private DataGridViewTextBoxColumn colPassword;
        private DataGridViewCheckBoxColumn colAutoLogin;
        private Button btnOK;
        private Button btnCancel;

        public frmOptions()
        {
            this.InitializeComponent();
            this.Text = "Options - " + Program.strHeadLine;

            // The setting is kept in milliseconds; none yet means the main window's default, a minute.
            int intRefreshTime = Settings.GetRefreshTime();
            // Integer division in milliseconds: 300000 gives 5 and 30000 gives 0. The next line
            // clamps to the spinner's 1 to 60, so 0 becomes 1 and 4000000 (66) becomes 60.
            int intMinutes = (intRefreshTime <= 0) ? 1 : intRefreshTime / 60000;
            this.nudRefresh.Value = Math.Max(this.nudRefresh.Minimum, Math.Min(this.nudRefresh.Maximum, intMinutes));
            this.chkAutoRun.Checked = Settings.GetAutoRun();

            this.dsLoginData = Settings.GetLoginData();
            foreach (DorreVia.BookieSite site in DorreVia.ArbSync.AllSites.Values)
            {
                // Rows.Find needs a primary key on the Site table; it is matched against the site
                // id. A site with no stored row gets empty cells.
                DataRow dr = this.dsLoginData.Tables["Site"].Rows.Find(site.IdSite);
                int i;
                if (dr == null)
                {
                    i = this.dgvLogins.Rows.Add(site.Name, "", "", false);
                }
                else
                {
                    // A stored AutoLogin of DBNull is shown unchecked.
                    i = this.dgvLogins.Rows.Add(site.Name, dr["UserName"].ToString(), dr["Password"].ToString(),
                        dr["AutoLogin"] != DBNull.Value && (bool) dr["AutoLogin"]);
                }
                // The id travels on the row itself, so SaveOptions finds the right DataRow
                // whatever the grid's order.
                this.dgvLogins.Rows[i].Tag = site.IdSite;
            }
        }

        /// <summary>
        /// Writes the refresh interval, the autorun flag and the bookmaker logins to the settings.
        /// A bookmaker gets a login row once something is entered for it.
        /// </summary>
        internal void SaveOptions()
        {
            // Commits the cell still being edited; without this, a value typed but not yet left
            // would be missed below.
            this.dgvLogins.EndEdit();

            Settings.SetRefreshTime(this.nudRefresh.Value.ToString());
            Settings.SetAutoRun(this.chkAutoRun.Checked);

            DataTable dt = this.dsLoginData.Tables["Site"];
            foreach (DataGridViewRow row in this.dgvLogins.Rows)
            {
                string strUserName = Convert.ToString(row.Cells[this.colUserName.Index].Value);
                string strPassword = Convert.ToString(row.Cells[this.colPassword.Index].Value);
                // Empty cells read as "" and false, because Convert.ToString and Convert.ToBoolean
                // turn null into those.
                bool isAutoLogin = Convert.ToBoolean(row.Cells[this.colAutoLogin.Index].Value);

                DataRow dr = dt.Rows.Find(row.Tag);
                if (dr == null)
                {
                    // Skips sites with nothing entered so no blank rows are added. An existing row
                    // is still overwritten, so clearing a login keeps an empty row.
                    if (strUserName.Length == 0 && strPassword.Length == 0 && !isAutoLogin)
                    {
                        continue;
                    }
                    dr = dt.NewRow();
                    dr["IdSite"] = row.Tag;
                    dt.Rows.Add(dr);
                }
                dr["UserName"] = strUserName;
                dr["Password"] = strPassword;
                dr["AutoLogin"] = isAutoLogin;
            }

            Settings.SaveLoginData(this.dsLoginData);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.SaveOptions();
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        // Passwords show as stars, in the cell and while typed.
        private void dgvLogins_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == this.colPassword.Index && e.Value != null)
            {
                // Only the displayed text changes; the cell value keeps the real password, and the
                // star count equals its length, e.g. "abc" shows "***".
                e.Value = new string('*', e.Value.ToString().Length);
                e.FormattingApplied = true;
            }
        }

        private void dgvLogins_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBox txt = e.Control as TextBox;
            if (txt != null)
            {
                // The grid reuses its editing TextBox across columns, so the flag is set on every
                // show, both on and off.
                txt.UseSystemPasswordChar = this.dgvLogins.CurrentCell.ColumnIndex == this.colPassword.Index;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gbGeneral = new GroupBox();
            this.lblRefresh = new Label();
            this.nudRefresh = new NumericUpDown();
            this.lblMinutes = new Label();
            this.chkAutoRun = new CheckBox();
            this.gbLogins = new GroupBox();
            this.dgvLogins = new DataGridView();
            this.colSite = new DataGridViewTextBoxColumn();
            this.colUserName = new DataGridViewTextBoxColumn();
            this.colPassword = new DataGridViewTextBoxColumn();
            this.colAutoLogin = new DataGridViewCheckBoxColumn();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.gbGeneral.SuspendLayout();
            ((ISupportInitialize) this.nudRefresh).BeginInit();
            this.gbLogins.SuspendLayout();
            ((ISupportInitialize) this.dgvLogins).BeginInit();
            base.SuspendLayout();
            this.gbGeneral.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gbGeneral.Controls.Add(this.lblRefresh);
            this.gbGeneral.Controls.Add(this.nudRefresh);
            this.gbGeneral.Controls.Add(this.lblMinutes);
            this.gbGeneral.Controls.Add(this.chkAutoRun);
            this.gbGeneral.Location = new Point(12, 12);
            this.gbGeneral.Name = "gbGeneral";
            this.gbGeneral.Size = new Size(460, 75);
            this.gbGeneral.TabIndex = 0;
            this.gbGeneral.TabStop = false;
            this.gbGeneral.Text = "General";
            this.lblRefresh.AutoSize = true;
            this.lblRefresh.Location = new Point(12, 24);
            this.lblRefresh.Name = "lblRefresh";
            this.lblRefresh.Size = new Size(100, 13);
            this.lblRefresh.TabIndex = 0;
            this.lblRefresh.Text = "Refresh data every";
            this.nudRefresh.Location = new Point(120, 21);
            this.nudRefresh.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
            this.nudRefresh.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudRefresh.Name = "nudRefresh";
            this.nudRefresh.Size = new Size(50, 20);
            this.nudRefresh.TabIndex = 1;
            this.nudRefresh.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.lblMinutes.AutoSize = true;
            this.lblMinutes.Location = new Point(176, 24);
            this.lblMinutes.Name = "lblMinutes";
            this.lblMinutes.Size = new Size(43, 13);
            this.lblMinutes.TabIndex = 2;
            this.lblMinutes.Text = "minutes";
            this.chkAutoRun.AutoSize = true;
            this.chkAutoRun.Location = new Point(15, 48);
            this.chkAutoRun.Name = "chkAutoRun";
            this.chkAutoRun.Size = new Size(200, 17);
            this.chkAutoRun.TabIndex = 3;
            this.chkAutoRun.Text = "Start RalvaRen when the system starts";
            this.chkAutoRun.UseVisualStyleBackColor = true;
            this.gbLogins.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gbLogins.Controls.Add(this.dgvLogins);
            this.gbLogins.Location = new Point(12, 95);
            this.gbLogins.Name = "gbLogins";
            this.gbLogins.Padding = new Padding(8);
            this.gbLogins.Size = new Size(460, 220);
            this.gbLogins.TabIndex = 1;
            this.gbLogins.TabStop = false;
            this.gbLogins.Text = "Bookmaker logins";
            this.dgvLogins.AllowUserToAddRows = false;
            this.dgvLogins.AllowUserToDeleteRows = false;
            this.dgvLogins.AllowUserToResizeRows = false;
            this.dgvLogins.BackgroundColor = SystemColors.Window;
            this.dgvLogins.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLogins.Columns.AddRange(new DataGridViewColumn[] { this.colSite, this.colUserName, this.colPassword, this.colAutoLogin });
            this.dgvLogins.Dock = DockStyle.Fill;
            this.dgvLogins.Location = new Point(8, 21);
            this.dgvLogins.Name = "dgvLogins";
            this.dgvLogins.RowHeadersVisible = false;
            this.dgvLogins.Size = new Size(444, 191);
            this.dgvLogins.TabIndex = 0;
            this.dgvLogins.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgvLogins_CellFormatting);
            this.dgvLogins.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dgvLogins_EditingControlShowing);
            this.colSite.HeaderText = "Bookmaker";
            this.colSite.Name = "colSite";
            this.colSite.ReadOnly = true;
            this.colSite.Width = 130;
            this.colUserName.HeaderText = "User name";
            this.colUserName.Name = "colUserName";
            this.colUserName.Width = 120;
            this.colPassword.HeaderText = "Password";
            this.colPassword.Name = "colPassword";
            this.colPassword.Width = 110;
            this.colAutoLogin.HeaderText = "Auto login";
            this.colAutoLogin.Name = "colAutoLogin";
            this.colAutoLogin.Width = 70;
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(316, 325);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(397, 325);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(484, 360);
            base.Controls.Add(this.gbGeneral);
            base.Controls.Add(this.gbLogins);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = Properties.Resources.options;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmOptions";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Options";
            this.gbGeneral.ResumeLayout(false);
            this.gbGeneral.PerformLayout();
            ((ISupportInitialize) this.nudRefresh).EndInit();
            this.gbLogins.ResumeLayout(false);
            ((ISupportInitialize) this.dgvLogins).EndInit();
            base.ResumeLayout(false);
        }
    }
}
