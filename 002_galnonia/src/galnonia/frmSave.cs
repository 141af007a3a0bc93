/*
 * Collects a filter name, a default flag, a profit range, a bet limit and a start window. On OK it
 * adds a filter to DorreVia.ArbSync.BookieFilters, together with the two site lists the
 * constructor received. It then writes the new filter's name to the owner's LastFilter and closes
 * with OK. An empty name keeps the dialog open with a warning. The site lists are held by
 * reference and passed to Add as they are.
 */
namespace galnonia
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Saves the bookmaker marks of the main window as a named filter of the user
    /// (ArbSync.BookieFilters), with the other values a filter holds.
    /// </summary>
    public class frmSave : Form
    {
        private IContainer components;
        private ArrayList alForbiddenSites;
        private ArrayList alMustHaveSites;
        private frmMain owner;
        private Label lblName;
        private TextBox txtName;
        private CheckBox chkDefault;
        private Label lblProfit;
        private TextBox txtMinProfit;
        private Label lblProfitTo;
        private TextBox txtMaxProfit;
        private Label lblMaxBets;
        private TextBox txtMaxBets;
        private Label lblStarts;
        private ComboBox cbStarts;
        private Button btnOK;
        private Button btnCancel;

        public frmSave(ArrayList ForbiddenSites, ArrayList MustHaveSites, frmMain owner)
        {
            this.InitializeComponent();
            this.Text = "Save filter - " + Program.strHeadLine;
            this.alForbiddenSites = ForbiddenSites;
            this.alMustHaveSites = MustHaveSites;
            this.owner = owner;
            // Same choices as the grid's start filter; -1 is no time limit.
            this.cbStarts.Items.Add(new galnonia.Class.ComboItem("-1", "Any time"));
            this.cbStarts.Items.Add(new galnonia.Class.ComboItem("1", "Next 24 hours"));
            this.cbStarts.Items.Add(new galnonia.Class.ComboItem("3", "Next 3 days"));
            this.cbStarts.Items.Add(new galnonia.Class.ComboItem("7", "Next 7 days"));
            // Selecting the first item means a start value is always chosen, so an untouched combo
            // passes -1.
            this.cbStarts.SelectedIndex = 0;
        }

        // An empty or unreadable box is -1: the value is not set, as in ArbFilter.
        private static double ReadNumber(TextBox txt)
        {
            double dbl;
            // Commas become dots and parsing is culture-invariant: "2,5" gives 2.5, while
            // "1,000.5" turns into "1.000.5", fails, and gives -1 as "" does.
            if (double.TryParse(txt.Text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dbl))
            {
                return dbl;
            }
            return -1;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string strName = this.txtName.Text.Trim();
            // The name is trimmed first, so a name of only spaces counts as empty and nothing is
            // added.
            if (strName.Length == 0)
            {
                MessageBox.Show(this, "Please enter the filter name.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.txtName.Focus();
                return;
            }

            // The bet limit is cast to int, which truncates: "3.7" gives 3, and an empty box stays
            // -1.
            DorreVia.BookieFilter bf = DorreVia.ArbSync.BookieFilters.Add(strName, this.alForbiddenSites, this.alMustHaveSites,
                ReadNumber(this.txtMinProfit), ReadNumber(this.txtMaxProfit), this.chkDefault.Checked,
                Convert.ToInt32(galnonia.Class.ComboItem.GetItemValue(this.cbStarts)), (int) ReadNumber(this.txtMaxBets));

            // The owner gets the name from the filter that Add returned, not the text typed in the
            // box.
            this.owner.LastFilter = bf.Name;
            base.DialogResult = DialogResult.OK;
            base.Close();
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
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.chkDefault = new CheckBox();
            this.lblProfit = new Label();
            this.txtMinProfit = new TextBox();
            this.lblProfitTo = new Label();
            this.txtMaxProfit = new TextBox();
            this.lblMaxBets = new Label();
            this.txtMaxBets = new TextBox();
            this.lblStarts = new Label();
            this.cbStarts = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            base.SuspendLayout();
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(61, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Filter name:";
            this.txtName.Location = new Point(100, 12);
            this.txtName.MaxLength = 50;
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(180, 20);
            this.txtName.TabIndex = 1;
            this.chkDefault.AutoSize = true;
            this.chkDefault.Location = new Point(100, 38);
            this.chkDefault.Name = "chkDefault";
            this.chkDefault.Size = new Size(100, 17);
            this.chkDefault.TabIndex = 2;
            this.chkDefault.Text = "Default filter";
            this.chkDefault.UseVisualStyleBackColor = true;
            this.lblProfit.AutoSize = true;
            this.lblProfit.Location = new Point(12, 66);
            this.lblProfit.Name = "lblProfit";
            this.lblProfit.Size = new Size(58, 13);
            this.lblProfit.TabIndex = 3;
            this.lblProfit.Text = "Profit (%) from:";
            this.txtMinProfit.Location = new Point(100, 63);
            this.txtMinProfit.Name = "txtMinProfit";
            this.txtMinProfit.Size = new Size(70, 20);
            this.txtMinProfit.TabIndex = 4;
            this.lblProfitTo.AutoSize = true;
            this.lblProfitTo.Location = new Point(183, 66);
            this.lblProfitTo.Name = "lblProfitTo";
            this.lblProfitTo.Size = new Size(16, 13);
            this.lblProfitTo.TabIndex = 5;
            this.lblProfitTo.Text = "to";
            this.txtMaxProfit.Location = new Point(210, 63);
            this.txtMaxProfit.Name = "txtMaxProfit";
            this.txtMaxProfit.Size = new Size(70, 20);
            this.txtMaxProfit.TabIndex = 6;
            this.lblMaxBets.AutoSize = true;
            this.lblMaxBets.Location = new Point(12, 92);
            this.lblMaxBets.Name = "lblMaxBets";
            this.lblMaxBets.Size = new Size(58, 13);
            this.lblMaxBets.TabIndex = 7;
            this.lblMaxBets.Text = "Bets up to:";
            this.txtMaxBets.Location = new Point(100, 89);
            this.txtMaxBets.Name = "txtMaxBets";
            this.txtMaxBets.Size = new Size(70, 20);
            this.txtMaxBets.TabIndex = 8;
            this.lblStarts.AutoSize = true;
            this.lblStarts.Location = new Point(12, 118);
            this.lblStarts.Name = "lblStarts";
            this.lblStarts.Size = new Size(40, 13);
            this.lblStarts.TabIndex = 9;
            this.lblStarts.Text = "Starts:";
            this.cbStarts.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbStarts.Location = new Point(100, 115);
            this.cbStarts.Name = "cbStarts";
            this.cbStarts.Size = new Size(180, 21);
            this.cbStarts.TabIndex = 10;
            this.btnOK.Location = new Point(124, 150);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(205, 150);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(294, 185);
            base.Controls.Add(this.lblName);
            base.Controls.Add(this.txtName);
            base.Controls.Add(this.chkDefault);
            base.Controls.Add(this.lblProfit);
            base.Controls.Add(this.txtMinProfit);
            base.Controls.Add(this.lblProfitTo);
            base.Controls.Add(this.txtMaxProfit);
            base.Controls.Add(this.lblMaxBets);
            base.Controls.Add(this.txtMaxBets);
            base.Controls.Add(this.lblStarts);
            base.Controls.Add(this.cbStarts);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = Properties.Resources.disketa;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmSave";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Save filter";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
