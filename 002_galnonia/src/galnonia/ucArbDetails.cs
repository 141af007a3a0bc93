/*
 * Shows one arb in a tab. A background worker loads every variant of the arb and its outcome
 * explanation; a TableLayoutPanel is then built with one column per bet, holding its bookmaker
 * combo, odds and stake box, plus a total-stake box, a rounding choice and an outcome table of
 * incomes and profits. Picking a bookmaker narrows colPossibleArbs to the variants that still fit
 * every selection, and colPossibleArbs[0] then supplies the odds, base stakes, header texts and
 * browser signature. Stake edits flow through Recalculate or RecalculateOneColumn, which rewrite
 * the outcome cells, the profit summary and any open browser tabs with the same signature. Boolean
 * flags keep the handlers from re-entering when code itself changes Text and SelectedIndex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Collections.ObjectModel;
using galnonia.Class;
using System.Collections;
using DorreVia;
using Application = System.Windows.Forms.Application;



namespace galnonia
{
	internal partial class ucArbDetails : UserControl
	{
		/// <summary>
		/// Current total stake. Once SetStakes has run, each stake box's Tag holds that bet's
		/// fraction of this total.
		/// </summary>
		private double dblStake;
		/// <summary>
		/// Sum of the first variant's base stakes. SetStakes scales each base stake by dblStake /
		/// dblRefStake.
		/// </summary>
		private double dblRefStake;
		/// <summary>
		/// Every variant of the arb returned by the worker, keyed by id. It is null when the arb
		/// has expired.
		/// </summary>
		private Dictionary<long, Arb> AllArbs;
		/// <summary>
		/// Tab whose Text shows the profit range. Its size also centres the loading animation.
		/// </summary>
		private TabPageEx ownerTab;
		/// <summary>
		/// Set to 1 when there is exactly one version-1 determinism column, which shifts the grid
		/// one column to the right. Bet columns start at DeterminismColumns + intOffset.
		/// </summary>
		private int intOffset;
		/// <summary>
		/// Number of version-1 determinism rows, i.e. the outcome caption columns to the left of
		/// the bet columns.
		/// </summary>
		private int DeterminismColumns;
		/// <summary>
		/// Cast to frmArbsDetails when the worker finishes, to reach the subscription box.
		/// </summary>
		private Form owner;
		/// <summary>
		/// Filled by the worker through GetArbDetails. Whether it has matrix rows decides between
		/// the outcome table and the score-entry template.
		/// </summary>
		private ArbExplanation arbExplain;
		private Arb BasicArb;
		private ArrayList alForbiddenSites;
		/// <summary>
		/// One stake box per bet, in ArbBets order, so index i matches bet column
		/// DeterminismColumns + intOffset + i.
		/// </summary>
		private NumericUpDown[] nudSBetStakes;
		/// <summary>
		/// Outcome cells indexed [outcome row, bet]. A null entry means the bet has no return in
		/// that outcome.
		/// </summary>
		private Label[,] lblSOutgoMatrix;
		private Label[] lblSIncomes;
		private Label[] lblSProfits;
		/// <summary>
		/// Suppresses cb_SelectedIndexChanged. It stays false while the combos are first filled, so
		/// loading them does not filter the variants.
		/// </summary>
		private bool isToFireIndexChanged;
		/// <summary>
		/// Suppresses both stake-box TextChanged handlers while code writes stake texts.
		/// </summary>
		private bool isToFireTextChanged;
		/// <summary>
		/// Largest item size seen by cb_MeasureItem since the last reset. Used to size a combo's
		/// items and its drop-down.
		/// </summary>
		private int intItemHeight;
		private int intItemWidth;
		/// <summary>
		/// Suppresses cbRounding_SelectedIndexChanged while SelectRounding sets the index.
		/// </summary>
		private bool isToFireRoundingChanged = true;
		/// <summary>
		/// Variants still consistent with every combo selection. Index 0 drives the header, stakes,
		/// odds and signature.
		/// </summary>
		private Collection<Arb> colPossibleArbs = new Collection<Arb>();
		private Collection<ComboBox> colSiteBoxes = new Collection<ComboBox>();

		/// <summary>
		/// Keeps the owner tab, the parent form and the forbidden site ids. The arb's details are
		/// loaded later, by SetArb.
		/// </summary>
		internal ucArbDetails( TabPageEx ownerT, Arb arb, ArrayList alForbidden, Form owner ) {
			// Set first: Mono scales the control in InitializeComponent's ResumeLayout, which raises Resize.
			ownerTab = ownerT;
			InitializeComponent();

			this.owner = owner;

			this.BasicArb = arb;
			this.alForbiddenSites = alForbidden;

			// Centres the loading animation in the owner tab; ucArbDetails_Resize repeats this.
			this.pbAnimation.Location = new Point( ownerTab.Width / 2 - this.pbAnimation.Width / 2, ownerTab.Height / 2 - this.pbAnimation.Height / 2 );

			panel3.BackColor = Color.FromArgb( 199, 24, 39 );

			// set initial status of all arbs, favorited or deleted
			if ( arb.IsDeleted ) {
				this.btnDelete.Image = galnonia.Properties.Resources.addarb.ToBitmap();
			}
			else {
				this.btnDelete.Image = galnonia.Properties.Resources.deletearb.ToBitmap();
			}

			if ( arb.IsFavorite ) {
				this.btnFavorite.Image = galnonia.Properties.Resources.favoritearb.ToBitmap();
			}
			else {
				this.btnFavorite.Image = galnonia.Properties.Resources.unfavoritearb.ToBitmap();
			}
		}

		/// <summary>
		/// Turns a new combo into an owner-drawn list of the distinct sites that offer bet intIdBet
		/// in any variant, sorted by odds from highest down, then selects the first site that is
		/// not forbidden. The bet id goes in Tag. With one site or none the combo is disabled.
		/// </summary>
		private void GetCombo(int intIdBet, ComboBox cb) {
			cb.DrawMode = DrawMode.OwnerDrawVariable;
			cb.DropDownStyle = ComboBoxStyle.DropDownList;
			cb.DrawItem += new DrawItemEventHandler(cb_DrawItem);
			cb.MeasureItem += new MeasureItemEventHandler(cb_MeasureItem);
			cb.SelectedIndexChanged += new EventHandler(cb_SelectedIndexChanged);
			cb.IntegralHeight = true;

			cb.Tag = intIdBet;

			Collection<int> colIds = new Collection<int>();
			Collection<ArbBetSite> colAbs = new Collection<ArbBetSite>();

			// A site is listed once, with the ArbBetSite of the first variant that offers it.
			foreach ( Arb arb in AllArbs.Values ) {
				foreach ( ArbBetSite abs in arb.ArbBets[intIdBet].Sites.Values ) {
					if ( !colIds.Contains( abs.IdSite ) ) {
						colIds.Add( abs.IdSite );
						this.InsertItemInCollection( ref colAbs, abs );
					}
				}
			}

			// Reset before adding items, so the sizes kept by cb_MeasureItem belong to this
			// combo's items only.
			intItemWidth = 0;
			intItemHeight = 0;

			foreach ( ArbBetSite abs in colAbs ) {
				cb.Items.Add( abs );
			}

			// Mono raises MeasureItem only when it draws the items, so nothing is measured yet there.
			if ( intItemHeight > 0 ) cb.ItemHeight = intItemHeight;

			cb.Width = 114;

			// The drop-down is as wide as the widest item plus 4 pixels, while the closed combo
			// keeps a fixed width of 114.
			if ( intItemWidth > 0 ) cb.DropDownWidth = intItemWidth + 4;

			this.SelectComboItem( ref cb );

			cb.Enabled = cb.Items.Count > 1;
		}

		/// <summary>
		/// Sizes each item as the site icon's height plus 4, and the icon's width plus the odds
		/// text plus 6, then keeps the largest values in intItemHeight and intItemWidth. Example: a
		/// 16×16 icon and odds text 30 wide give an item 20 high and 52 wide. The temporary Label
		/// only supplies a Graphics to measure with.
		/// </summary>
		private void cb_MeasureItem(object sender, MeasureItemEventArgs e) {
			ArbBetSite abs = (ArbBetSite)((ComboBox)sender).Items[e.Index];
			Label lbl = new Label();
			SizeF strSize = lbl.CreateGraphics().MeasureString( abs.Owner.Odds.ToString(), ((ComboBox)sender).Font );
			lbl.Dispose();
			int intTextWidth = Convert.ToInt32( strSize.Width );

			e.ItemHeight = abs.BookieSite.Icon.Height + 4;
			e.ItemWidth = abs.BookieSite.Icon.Width + intTextWidth + 6;

			if ( this.intItemHeight < e.ItemHeight ) {
				this.intItemHeight = e.ItemHeight;
			}

			if ( this.intItemWidth < e.ItemWidth ) {
				this.intItemWidth = e.ItemWidth;
			}

			lbl.Dispose();
		}

		/// <summary>
		/// Narrows colPossibleArbs to the variants where the chosen site offers this bet, then
		/// rebuilds every other combo from those variants. A combo whose current site still occurs
		/// in some variant keeps that site. The others are rebuilt afterwards and take their first,
		/// highest-odds item. Each rebuild drops more variants that lack the kept or new site, so
		/// later combos see only variants matching all earlier choices.
		/// </summary>
		private void cb_SelectedIndexChanged(object sender, EventArgs e) {
			// filter arbs by the selected site

			if ( !this.isToFireIndexChanged ) {
				return;
			}

			// Both flags are cleared so that the Items and SelectedItem changes below, and the
			// stake writes in SetStakes and Recalculate, do not re-enter these handlers.
			this.isToFireIndexChanged = false;
			this.isToFireTextChanged = false;

			this.colPossibleArbs.Clear();

			ArbBetSite abs = (ArbBetSite)((ComboBox)sender).SelectedItem;
			int intIdBet = abs.Owner.IdBet;

			foreach ( Arb arb in AllArbs.Values ) {
				if ( arb.ArbBets[intIdBet].Sites.ContainsKey( abs.IdSite ) ) {
					this.colPossibleArbs.Add( arb );
				}
			}

			// Combos whose current site no longer fits any variant. They are handled only after
			// the fitting ones have narrowed colPossibleArbs.
			Collection<ComboBox> colCb = new Collection<ComboBox>();

			foreach ( ComboBox cb in this.colSiteBoxes ) {
				if ( cb == sender ) {
					continue;
				}

				ArbBetSite absOld = (ArbBetSite)cb.SelectedItem;

				if ( !IsArbBetSiteContainedInPossibleArbs( absOld ) ) {
					colCb.Add( cb );
					continue;
				}

				int intIdBetKept = absOld.Owner.IdBet;
				int intIdSiteKept = absOld.IdSite;

				// The kept site is matched again by id among the rebuilt items, since those items
				// come from the narrowed variants.
				absOld = null;

				cb.Items.Clear();
				Collection<ArbBetSite> colAbs = new Collection<ArbBetSite>();

				Collection<int> colIds = new Collection<int>();

				foreach ( Arb arb in this.colPossibleArbs ) {
					foreach ( ArbBetSite absFor in arb.ArbBets[intIdBetKept].Sites.Values ) {
						if ( !colIds.Contains( absFor.IdSite ) ) {
							colIds.Add( absFor.IdSite );

							if ( absFor.IdSite == intIdSiteKept ) {
								absOld = absFor;
							}

							InsertItemInCollection( ref colAbs, absFor );
						}
					}
				}

				intItemWidth = 0;
				intItemHeight = 0;

				foreach ( ArbBetSite absFor in colAbs ) {
					cb.Items.Add( absFor );
				}

				if ( intItemHeight > 0 ) cb.ItemHeight = intItemHeight;

				cb.SelectedItem = absOld;

				// Drops variants where this bet is not offered at the kept site. The index steps
				// back after each removal so that no element is skipped.
				for ( int intArb = 0; intArb < this.colPossibleArbs.Count; intArb++ ) {
					Arb arb = this.colPossibleArbs[intArb];

					if ( !arb.ArbBets[intIdBetKept].Sites.ContainsKey( intIdSiteKept ) ) {

						this.colPossibleArbs.Remove( arb );
						intArb--;
					}
				}

				cb.Enabled = cb.Items.Count > 1;
			}

			foreach ( ComboBox cb in colCb ) {

				int intIdBetPref = ((ArbBetSite)cb.SelectedItem).Owner.IdBet;
				cb.Items.Clear();
				Collection<ArbBetSite> colAbs = new Collection<ArbBetSite>();
				Collection<int> colIds = new Collection<int>();

				foreach ( Arb arb in this.colPossibleArbs ) {
					foreach ( ArbBetSite absAdd in arb.ArbBets[intIdBetPref].Sites.Values ) {
						if ( !colIds.Contains( absAdd.IdSite ) ) {
							colIds.Add( absAdd.IdSite );
							this.InsertItemInCollection( ref colAbs, absAdd );
						}
					}
				}

				intItemWidth = 0;
				intItemHeight = 0;

				foreach ( ArbBetSite absAdd in colAbs ) {
					cb.Items.Add( absAdd );
				}

				if ( intItemHeight > 0 ) cb.ItemHeight = intItemHeight;

				// Items are sorted by odds, so index 0 is the site with the highest odds.
				cb.SelectedIndex = 0;

				int intNewId = ((ArbBetSite)cb.SelectedItem).IdSite;

				for ( int intArb = 0; intArb < this.colPossibleArbs.Count; intArb++ ) {
					Arb arb = this.colPossibleArbs[intArb];

					if ( !arb.ArbBets[intIdBetPref].Sites.ContainsKey( intNewId ) ) {

						this.colPossibleArbs.Remove( arb );
						intArb--;
					}
				}

				cb.Enabled = cb.Items.Count > 1;
			}

			// Reloads the base stakes and odds from the first remaining variant. A forced outcome
			// no longer applies to them, so its radio is cleared next.
			this.SetStakes();

			ClearCheckedRB();

			this.Recalculate();

			this.isToFireIndexChanged = true;
			this.isToFireTextChanged = true;
		}

		/// <summary>
		/// True when any remaining variant offers the site's bet at that site; false when
		/// colPossibleArbs is empty.
		/// </summary>
		private bool IsArbBetSiteContainedInPossibleArbs( ArbBetSite abs ) {
			if ( this.colPossibleArbs != null ) {
				foreach ( Arb arb in this.colPossibleArbs ) {
					if ( arb.ArbBets[abs.Owner.IdBet].Sites.ContainsKey( abs.IdSite ) ) {
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Keeps colAbs ordered by odds from highest down. The new item goes before the first item
		/// with lower odds, or at the end, so equal odds land after the existing ones. Example:
		/// [2.10, 1.90] plus 2.00 gives [2.10, 2.00, 1.90].
		/// </summary>
		private void InsertItemInCollection( ref Collection<ArbBetSite> colAbs, ArbBetSite abs ) {
			bool blnAdded = false;

			for ( int intI = 0; intI < colAbs.Count; intI++ ) {
				if ( colAbs[intI].Owner.Odds < abs.Owner.Odds ) {
					colAbs.Insert( intI, abs );
					blnAdded = true;
					break;
				}
			}

			if ( !blnAdded ) {
				colAbs.Add( abs );
			}
		}

		/// <summary>
		/// Draws the site icon 2 pixels in from the item's corner and the odds text after it,
		/// centred vertically. Example: an item 20 high with text 14 high puts the text 3 pixels
		/// below the item's top.
		/// </summary>
		private void cb_DrawItem(object sender, DrawItemEventArgs e) {

			// The index is negative when there is no item to draw, such as in an empty combo.
			if ( e.Index < 0 ) {
				return;
			}

			ArbBetSite abs = (ArbBetSite)((ComboBox)sender).Items[e.Index];
			e.DrawBackground();
			e.DrawFocusRectangle();

			string strOdds = abs.Owner.Odds.ToString();

			Label lbl = new Label();
			Graphics g = lbl.CreateGraphics();
			SizeF strSize = g.MeasureString( abs.Owner.Odds.ToString(), e.Font );
			g.Dispose();
			lbl.Dispose();

			e.Graphics.DrawImage( abs.BookieSite.Icon, new Point( e.Bounds.Left + 2, e.Bounds.Top + 2 ) );

			float fltLeftPos = abs.BookieSite.Icon.Width + 4;
			float fltTopPos = ( e.Bounds.Height - strSize.Height ) / 2 + e.Bounds.Y;

			using ( SolidBrush brush = new SolidBrush( e.ForeColor ) ) {
				e.Graphics.DrawString( strOdds, e.Font, brush, fltLeftPos, fltTopPos );
			}
		}

		/// <summary>
		/// Starts loading on the worker unless a load is already running. The table stays hidden
		/// and the animation shown until bwData_RunWorkerCompleted rebuilds it.
		/// </summary>
		internal void SetArb() {
			if ( bwData.IsBusy ) {
				return;
			}

			this.tlpArb.Visible = false;
			this.bwData.WorkerReportsProgress = false;
			this.bwData.RunWorkerAsync();
			this.pbAnimation.Visible = true;
			this.pbAnimation.BringToFront();
		}

		/// <summary>
		/// Stake box for a grid row: two decimals, step 1, at most 100000. Rows are striped white
		/// and light grey by parity, as in GetLabel and GetLinkLabel.
		/// </summary>
		private NumericUpDown GetNumericUpDown( int intRow ) {

			NumericUpDown nudSBet = new NumericUpDown();
			nudSBet.TextAlign = HorizontalAlignment.Center;
			nudSBet.Text = this.dblStake.ToString( "#####0" );
			nudSBet.Margin = new Padding( 1 );
			nudSBet.BorderStyle = BorderStyle.FixedSingle;
			nudSBet.DecimalPlaces = 2;
			nudSBet.Increment = 1;
			nudSBet.Maximum = 100000;
			if ( (intRow) % 2 == 0 ) {
				nudSBet.BackColor = Color.White;
			}
			else {
				nudSBet.BackColor = Color.WhiteSmoke;
			}

			return nudSBet;
		}

		private Label GetLabel( int intRow ) {
			Label lblCell = new Label();
			lblCell.Margin = new Padding( 1 );
			lblCell.BorderStyle = BorderStyle.FixedSingle;
			lblCell.TextAlign = ContentAlignment.MiddleCenter;

			if ( (intRow) % 2 == 0 ) {
				lblCell.BackColor = Color.White;
			}
			else {
				lblCell.BackColor = Color.WhiteSmoke;
			}

			return lblCell;
		}

		private LinkLabel GetLinkLabel( int intRow ) {
			LinkLabel lblLink = new LinkLabel();
			lblLink.Margin = new Padding( 1 );
			lblLink.BorderStyle = BorderStyle.FixedSingle;
			// Left aligned: Mono draws a centred link's text outside the label.
			lblLink.TextAlign = ContentAlignment.MiddleLeft;

			if ( (intRow) % 2 == 0 ) {
				lblLink.BackColor = Color.White;
			}
			else {
				lblLink.BackColor = Color.WhiteSmoke;
			}
			return lblLink;
		}

		/// <summary>
		/// Selects the first item whose site id is not in alForbiddenSites, or index 0 when all are
		/// forbidden or there is no list. Example: sites 7, 3, 9 with 7 forbidden select index 1.
		/// </summary>
		private void SelectComboItem( ref ComboBox cb ) {
			// select first valid combo item
			int intIdx = 0;
			bool blnFound = false;

			if ( alForbiddenSites != null ) {
				foreach ( ArbBetSite abs in cb.Items ) {
					if ( !alForbiddenSites.Contains( abs.IdSite ) ) {
						blnFound = true;
						break;
					}

					intIdx++;
				}
			}

			if ( blnFound ) {
				cb.SelectedIndex = intIdx;
			}
			else {
				cb.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Builds the table for the loaded arb. With 3 bets, DeterminismColumns 1 and intOffset 1
		/// there are 8 columns: captions in column 1, bets in columns 2 to 4, total stake and
		/// income in 5, rounding and profit in 6, and forced-outcome radios in 7. Rows: 0 bet
		/// names, 1 site combos, 3 check links, 4 odds, 5 stakes, 6 the Explanation banner, 7
		/// outcome headers, then outcome rows from 8 on.
		/// </summary>
		private void FillHeader() {
			// Caption column, just left of the first bet column at DeterminismColumns + intOffset.
			int intDet = DeterminismColumns - 1 + intOffset;

			NumericUpDown nudSBet = null;

			Arb arb = null;

			// Any variant serves for the list of bets; the loop only takes the first.
			foreach ( Arb arbF in AllArbs.Values ) {
				arb = arbF;
				break;
			}

			this.tlpArb.ColumnCount = arb.ArbBets.Count + DeterminismColumns + 3 + intOffset;
			this.tlpArb.RowCount = 8;
			// The profit summary fills column 0 over rows 0 to 5.
			this.tlpArb.Controls.Add( pnlProfits, 0, 0 );
			this.tlpArb.SetRowSpan( pnlProfits, 6 );


			pnlProfits.Dock = DockStyle.Fill;
			pnlProfits.Visible = true;

			Label lblA = GetLabel( 0 );
			lblA.Text = "Bet:";
			this.tlpArb.Controls.Add( lblA, intDet, 0 );
			lblA.TextAlign = ContentAlignment.MiddleLeft;
			lblA.Dock = DockStyle.Fill;

			lblA = GetLabel( 1 );
			lblA.Text = "Bookmakers:";
			this.tlpArb.Controls.Add( lblA, intDet, 1 );
			lblA.TextAlign = ContentAlignment.MiddleLeft;
			lblA.Dock = DockStyle.Fill;

			LinkLabel llb = GetLinkLabel( 3 );
			llb.Text = "Open all";
			llb.Click += btnOpenAll_Click;
			this.tlpArb.Controls.Add( llb, intDet, 3 );
			llb.TextAlign = ContentAlignment.MiddleLeft;
			llb.Dock = DockStyle.Fill;


			lblA = GetLabel( 4 );
			lblA.Text = "Odds:";
			this.tlpArb.Controls.Add( lblA, intDet, 4 );
			lblA.TextAlign = ContentAlignment.MiddleLeft;
			lblA.Dock = DockStyle.Fill;

			lblA = GetLabel( 5 );
			lblA.Text = "Stake:";
			this.tlpArb.Controls.Add( lblA, intDet, 5 );
			lblA.TextAlign = ContentAlignment.MiddleLeft;
			lblA.Dock = DockStyle.Fill;

			this.dblStake = 0;
			// nudSBetStakes and colSiteBoxes follow ArbBets order, the same order used for bet
			// columns everywhere else.
			this.nudSBetStakes = new NumericUpDown[arb.ArbBets.Count];
			int i = 1;

			foreach ( ArbBet arbb in arb.ArbBets.Values ) {

				lblA = GetLabel( 0 );
				lblA.Text = arbb.Bet.BetGroup.Name + "\r\n" + arbb.Bet.Name;
				lblA.Tag = arbb.IdBet;
				lblA.AutoSize = true;

				this.tlpArb.Controls.Add( lblA, i + intDet, 0 );
				lblA.Dock = DockStyle.Fill;

				ComboBox cbSite = new ComboBox();
				this.tlpArb.Controls.Add( cbSite, i + intDet, 1 );
				this.GetCombo( arbb.IdBet, cbSite );

				this.colSiteBoxes.Add( cbSite );

				// Centres a combo under a wider bet name, using a left margin of half the width
				// difference.
				if ( lblA.Width > cbSite.Width ) {
					cbSite.Margin = new Padding( lblA.Width / 2 - cbSite.Width / 2, 0, 0, 0 );
				}


				LinkLabel lblLink = GetLinkLabel( 3 );
				lblLink.LinkClicked += linklbl_LinkClicked;
				lblLink.Text = "check";
				lblLink.Tag = i + intDet;
				lblLink.AutoSize = true;

				this.tlpArb.Controls.Add( lblLink, i + intDet, 3 );
				lblLink.Dock = DockStyle.Fill;

				lblA = GetLabel( 4 );
				lblA.Text = arbb.Odds.ToString();
				lblA.AutoSize = true;

				this.tlpArb.Controls.Add( lblA, i + intDet, 4 );
				lblA.Dock = DockStyle.Fill;

				nudSBet = GetNumericUpDown( 5 );
				nudSBet.AutoSize = true;

				// Tag holds the absolute base stake here. SetStakes later replaces it with the
				// stake's fraction of the reference, which is what Recalculate expects.
				nudSBet.Tag = arbb.Stake;
				nudSBet.Text = arbb.Stake.ToString();

				this.tlpArb.Controls.Add( nudSBet, i + intDet, 5 );
				nudSBet.TextChanged += nud_TextChangedOneColumn;
				nudSBet.Dock = DockStyle.Fill;

				// Without an outcome matrix, single stakes cannot be edited.
				if ( arbExplain.DeterminismMatrixRows.Count == 0 ) {
					nudSBet.Enabled = false;
				}

				this.dblStake += arbb.Stake;
				this.nudSBetStakes[i - 1] = nudSBet;
				i++;
			}

			// The sum of the base stakes becomes the reference that SetStakes scales against;
			// dblStake starts equal to it.
			this.dblRefStake = dblStake;

			// select initial combo box items
			ComboBox cbFirstSite = (ComboBox)this.tlpArb.GetControlFromPosition( intDet + 1, 1 );
			// Set to -1 first so that selecting the first valid item is always a change and raises
			// cb_SelectedIndexChanged. That handler fills colPossibleArbs, which SetArbHeader and
			// the rest of this method depend on.
			cbFirstSite.SelectedIndex = -1;

			// set to true after cb has been loaded
			this.isToFireIndexChanged = true;
			this.SelectComboItem( ref cbFirstSite );

			nudSBet = new NumericUpDown();
			nudSBet.TextAlign = HorizontalAlignment.Center;
			// Set before Text: Mono doesn't read a Text set before them and shows 0 when they are set.
			nudSBet.DecimalPlaces = 2;
			nudSBet.Increment = 1;
			nudSBet.Maximum = 100000;
			nudSBet.Text = this.dblStake.ToString();
			nudSBet.Margin = new Padding( 1 );
			nudSBet.TextChanged += nud_TextChanged;

			// Total-stake box in column ColumnCount - 3, above the Income column. SelectRounding
			// and RecalculateOneColumn find their controls by these positions.
			this.tlpArb.Controls.Add( nudSBet, this.tlpArb.ColumnCount - 3, 5 );
			nudSBet.Dock = DockStyle.Fill;

			// Enabled only now, after all the stake texts above have been written.
			this.isToFireTextChanged = true;


			ComboBox cbRounding = new ComboBox();

			// Item values: -1 None, 0 Custom, and positive values that round each stake to that
			// multiple. SelectRounding picks None or Custom by position, index 0 or 1.
			cbRounding.Items.Add( new ComboItem( "-1", "None" ) );
			cbRounding.Items.Add( new ComboItem( "0", "Custom" ) );
			cbRounding.Items.Add( new ComboItem( "1", "1" ) );
			cbRounding.Items.Add( new ComboItem( "5", "5" ) );
			cbRounding.Items.Add( new ComboItem( "10", "10" ) );

			// The index is set before the handler is attached, so the initial choice runs nothing.
			cbRounding.SelectedIndex = 0;

			cbRounding.SelectedIndexChanged += cbRounding_SelectedIndexChanged;

			this.tlpArb.Controls.Add( cbRounding, this.tlpArb.ColumnCount - 2, 5 );

			cbRounding.Dock = DockStyle.Fill;

			lblA = new Label();
			lblA.Margin = new Padding( 1 );
			lblA.TextAlign = ContentAlignment.MiddleCenter;
			lblA.BackColor = Color.White;
			lblA.Text = "Total stake:";
			lblA.Font = new Font( lblA.Font, FontStyle.Bold );
			this.tlpArb.Controls.Add( lblA, this.tlpArb.ColumnCount - 3, 4 );
			lblA.Dock = DockStyle.Fill;
			this.toolTip1.SetToolTip( lblA, "Fill in desired total stake" );

			lblA = new Label();
			lblA.Margin = new Padding( 1 );
			lblA.TextAlign = ContentAlignment.MiddleCenter;
			lblA.BackColor = Color.White;
			lblA.Text = "Rounding:";
			lblA.Font = new Font( lblA.Font, FontStyle.Bold );
			this.tlpArb.Controls.Add( lblA, this.tlpArb.ColumnCount - 2, 4 );
			lblA.Dock = DockStyle.Fill;
			this.toolTip1.SetToolTip( lblA, "Fill in desired total stake" );

			//Arb Explanation
			lblA = new Label();
			lblA.Text = "Explanation";
			lblA.AutoSize = true;
			lblA.Font = new Font( "Verdana", 12F, FontStyle.Regular );
			lblA.TextAlign = ContentAlignment.MiddleLeft;
			lblA.Padding = new Padding( 0, 5, 0, 5 );
			lblA.Margin = new Padding( 1 );
			lblA.BackColor = Color.FromArgb( 199, 24, 39 );
			lblA.ForeColor = Color.White;

			this.tlpArb.Controls.Add( lblA, this.intOffset, 6 );
			lblA.Dock = DockStyle.Fill;

			// Needs colPossibleArbs, which the combo selection above has filled.
			this.SetArbHeader();




			//Arb Explanation

			if ( arbExplain.DeterminismMatrixRows.Count > 0 ) {
				// With an outcome matrix, the banner leaves the last column free for the New!
				// caption above the radios, and the full outcome table is built. Otherwise the
				// banner spans to the end, rounding is disabled and a score-entry template takes
				// the outcome table's place.
				this.tlpArb.SetColumnSpan( lblA, this.tlpArb.ColumnCount - 1 - this.intOffset );

				lblA = new Label();
				lblA.Text = "New!";
				lblA.AutoSize = true;
				lblA.Font = new Font( "Verdana", 12F, FontStyle.Regular );
				lblA.TextAlign = ContentAlignment.MiddleCenter;
				lblA.Margin = new Padding( 1 );
				lblA.BackColor = Color.FromArgb( 199, 24, 39 );
				lblA.ForeColor = Color.White;

				this.tlpArb.Controls.Add( lblA, tlpArb.ColumnCount - 1, 6 );
				lblA.Dock = DockStyle.Fill;

				this.FillOutgos( 1 );

				LinkLabel lblBtn = new LinkLabel();

				lblBtn.Margin = new Padding( 1 );
				lblBtn.TextAlign = ContentAlignment.MiddleLeft;

				lblBtn.LinkClicked += btnClear_Click;
				lblBtn.Text = "Clear forced";

				// Placed below the last outcome row, at row 8 + number of outcomes.
				this.tlpArb.Controls.Add( lblBtn, this.tlpArb.ColumnCount - 1, 8 + this.lblSIncomes.Length );

				lblBtn.Dock = DockStyle.Fill;
			}
			else {
				this.tlpArb.SetColumnSpan( lblA, this.tlpArb.ColumnCount - this.intOffset );
				cbRounding.Enabled = false;
				this.FillRegularTemplate();
			}

			lblNote.Text = "Note!!! Although RalvaRen is always trying to provide up-to-the-minute and accurate betting information, you should always double-check the odds with bookmakers before placing your bets. ";
		}

		/// <summary>
		/// Header texts come from the first remaining variant. lblStarts is moved to sit 20 pixels
		/// right of the group label, whose width depends on its new text.
		/// </summary>
		private void SetArbHeader() {
			Arb arb = colPossibleArbs[0];

			lblEvent.Text = arb.EventName;
			lblEventGroup.Text = arb.Path;
			lblStarts.Text = arb.Starts.ToString( "ddd dd MMM HH:mm" );

			FillProfitLabel();

			//Location for profits, market etc.
			lblStarts.Location = new Point( lblEventGroup.Location.X + lblEventGroup.Width + 20, lblStarts.Location.Y );
		}

		#region ValueChanges

		/// <summary>
		/// Handles a total stake typed by the user. Rounding switches to None, and a value that
		/// parses is spread over the bets in the base proportions. Example: base stakes 40 and 60
		/// (reference 100) with a typed 250 give 100 and 150.
		/// </summary>
		private void nud_TextChanged(object sender, EventArgs e) {
			if ( !isToFireTextChanged ) {
				return;
			}

			this.isToFireTextChanged = false;

			this.SelectRounding( 0 );

			NumericUpDown nudSBet = (NumericUpDown)sender;

			// An empty field, or one with only a sign or separator so far, leaves the stakes
			// untouched; the user is still typing.
			double dblTyped;
			if ( nudSBet.Text.Trim().Length > 0 && double.TryParse( nudSBet.Text, out dblTyped ) ) {
				this.dblStake = dblTyped;

				ClearCheckedRB();

				// SetStakes restores the base fractions, replacing any forced outcome's
				// distribution; that is why the radio is cleared first.
				this.SetStakes();
				this.Recalculate();
			}

			isToFireTextChanged = true;
		}

		/// <summary>
		/// Sets the rounding combo by position without running its handler. The combo is null
		/// before FillHeader has added it.
		/// </summary>
		private void SelectRounding(int Idx) {
			this.isToFireRoundingChanged = false;
			ComboBox cbxRounding = (ComboBox)this.tlpArb.GetControlFromPosition( this.tlpArb.ColumnCount - 2, 5 );

			if ( cbxRounding != null ) {
				cbxRounding.SelectedIndex = Idx;
			}

			this.isToFireRoundingChanged = true;
		}

		/// <summary>
		/// Handles one stake typed directly. Rounding switches to Custom, and RecalculateOneColumn
		/// takes all the typed stakes as they are, so their sum becomes the new total.
		/// </summary>
		private void nud_TextChangedOneColumn(object sender, EventArgs e) {
			if ( !isToFireTextChanged ) {
				return;
			}

			isToFireTextChanged = false;

			this.SelectRounding( 1 );

			NumericUpDown nUD = (NumericUpDown)sender;
			if ( nUD.Text.Trim().Length > 0 ) {
				ClearCheckedRB();

				// no recalculation of stakes
				this.RecalculateOneColumn();
			}

			isToFireTextChanged = true;
		}

		/// <summary>
		/// A positive value rounds every stake to a multiple of it. Math.Round on decimal rounds
		/// halves to even, so with 5, 37.4 gives 35, 37.5 gives 40 and 32.5 gives 30. The total and
		/// figures then follow the rounded stakes. None and Custom instead recompute the stakes
		/// from the fractions in Tag.
		/// </summary>
		private void cbRounding_SelectedIndexChanged( object sender, EventArgs e ) {
			if ( !isToFireRoundingChanged ) {
				return;
			}

			ComboBox cbR = (ComboBox)sender;
			int RoundingValue = Convert.ToInt32( ( (ComboItem)cbR.SelectedItem ).Value );
			if ( RoundingValue > 0 ) {
				// Stops each stake change from running nud_TextChangedOneColumn once per box; one
				// recalculation follows the loop.
				isToFireTextChanged = false;

				for ( int intNud = 0; intNud < this.nudSBetStakes.Length; intNud++ ) {
					this.nudSBetStakes[intNud].Text = ( Math.Round( Convert.ToDecimal( this.nudSBetStakes[intNud].Text ) / RoundingValue, 0 ) * RoundingValue ).ToString();
				}

				this.RecalculateOneColumn();
				isToFireTextChanged = true;
			}
			else {
				ClearCheckedRB();

				isToFireTextChanged = false;
				this.Recalculate();
				isToFireTextChanged = true;
			}
		}

		/// <summary>
		/// Opens or reuses the browser window for this event and adds a tab for the site chosen in
		/// the clicked column. The tab carries the stake and odds of every bet placed at that site.
		/// The column comes from the link's Tag, and a site with an empty link opens nothing.
		/// </summary>
		private void linklbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {


			// open browser form

			LinkLabel lbl = (LinkLabel)sender;
			int intColumn = Convert.ToInt32( lbl.Tag );

			ComboBox cb = (ComboBox)tlpArb.GetControlFromPosition( intColumn, 1 );

			ArbBetSite abs = (ArbBetSite)cb.SelectedItem;

			if ( abs.Link.Equals( "" ) ) {
				return;
			}

			//Check if already opened
			bool isAlreadyOpened = false;
			frmBrowser otherForm = null;

			// A window is reused only when its signature equals this control's and is not empty.
			// With several variants left the signature is empty, so a new window opens.
			foreach ( Form frm in Application.OpenForms ) {
				if ( frm is frmBrowser ) { // if the form is currently open
					if ( ( (frmBrowser)frm ).EventBetSignature == this.EventBetSignature && this.EventBetSignature.Length != 0 ) { // if the form fullfils other criterias
						isAlreadyOpened = true; // then browser for this event is already opened
						otherForm = (frmBrowser)frm;
						otherForm.SetCheckBetList( GetSiteBetCheckList() );
						break; // end looking along other forms
					}
				}
			}

			// if browser is not open
			if ( !isAlreadyOpened ) {
				otherForm = this.OpenBrowser();
			}

			List<BetSiteData> colBD = new List<BetSiteData>();

			{
				// Unlike GetSiteData, this scans every column, so all bets at the site are
				// gathered whichever column was clicked.
				for ( int intIdx=0; intIdx<this.nudSBetStakes.Length; intIdx++ ) {
					ArbBetSite absBet = this.GetArbBetSite( nudSBetStakes[intIdx] );
					if ( absBet.IdSite == abs.IdSite ) {
						colBD.Add( new BetSiteData( absBet, Convert.ToDouble( this.nudSBetStakes[intIdx].Text ), absBet.Owner.Odds ) );
					}
				}

				// Several bets at one site put their count in the tab title.
				if ( colBD.Count > 1 ) {
					otherForm.addNewTab( abs.Link, abs.BookieSite.Name + " (" + colBD.Count + " bets)", colBD, abs.IdSite, true );
					return;
				}
			}

			otherForm.addNewTab( abs.Link, abs.BookieSite.Name, colBD, abs.IdSite, true );

		}


		/// <summary>
		/// Creates and shows a browser window titled from the first variant's event, path, start
		/// and minimum profit. The check list is set before the window is shown.
		/// </summary>
		private frmBrowser OpenBrowser() {
			Arb arb = colPossibleArbs[0];

			string strTitle = arb.EventName + " || " + arb.Path + " || Starts: " + arb.Starts.ToString( "ddd dd MMM HH:mm" ) + " || Profit: " + arb.MinProfit;

			frmBrowser frm = new frmBrowser( this.EventBetSignature, strTitle );
			frm.SetCheckBetList( GetSiteBetCheckList() );
			frm.Show();

			return frm;
		}

		#endregion

		#region arrays

		/// <summary>
		/// Rewrites each stake box and odds label from the first remaining variant. Each base stake
		/// is scaled to the current total, and its fraction of the reference is stored in Tag.
		/// Example: base 40 of reference 100 at a total of 250 gives text 100 and Tag 0.4.
		/// </summary>
		private void SetStakes() {
			int i = this.DeterminismColumns + this.intOffset;
			NumericUpDown nudSBet;
			Label lbl;
			foreach ( ArbBet arbb in this.colPossibleArbs[0].ArbBets.Values ) {
				nudSBet = (NumericUpDown)tlpArb.GetControlFromPosition( i, 5 );
				lbl = (Label)tlpArb.GetControlFromPosition( i, 4 );
				nudSBet.Text = ( arbb.Stake * this.dblStake / this.dblRefStake ).ToString();
				nudSBet.Tag = arbb.Stake / this.dblRefStake;
				lbl.Text = arbb.Odds.ToString();
				i++;
			}
		}

		/// <summary>
		/// Builds the outcome table for one explanation version: caption columns from the
		/// determinism rows, one row per outgo id in ascending order starting at grid row 8, the
		/// bet cells, and the Income, Profit and forced-outcome columns. A row's income sums its
		/// bets' BetOutgo incomes, and its profit is (income - stake) / stake.
		/// </summary>
		private void FillOutgos( int intVersion ) {

			ArrayList colIdOutgo = new ArrayList();

			foreach ( OutgoRow orr in this.arbExplain.OutgoRows ) {
				if ( orr.Version == intVersion ) {
					colIdOutgo.Add( orr.IdOutgo );
				}
			}

			colIdOutgo.Sort();

			// Eight fixed rows sit above the outcomes.
			this.tlpArb.RowCount = colIdOutgo.Count + 8;

			int intCol = this.intOffset;

			Label lbl;

			foreach ( DeterminismRow d in this.arbExplain.DeterminismRows ) {
				if ( d.Version == intVersion ) {
					lbl = GetLabel( 7 );
					lbl.Text = d.BetGroup.Name;
					lbl.AutoSize = true;
					this.tlpArb.Controls.Add( lbl, intCol, 7 );

					lbl.Dock = DockStyle.Fill;

					// consecutive rows with the same value range share one cell
					int intSameRange = 0;
					List<DeterminismMatrixRow> colRows = new List<DeterminismMatrixRow>();
					foreach ( DeterminismMatrixRow dr in this.arbExplain.DeterminismMatrixRows ) {
						if ( dr.Version == intVersion && dr.BetGroup.IdBetGroup == d.BetGroup.IdBetGroup ) {
							colRows.Add( dr );
						}
					}

					for ( int intRow = 0; intRow < colRows.Count; intRow++ ) {
						DeterminismMatrixRow dr = colRows[intRow];
						DeterminismMatrixRow drNext = null;
						if ( intRow + 1 < colRows.Count ) {
							drNext = colRows[intRow + 1];
						}

						// For value-type groups, a run of consecutive rows with equal ValueFrom
						// and ValueTo is counted and drawn as one label when the run ends.
						if ( drNext != null && d.BetGroup.IsValueType && dr.ValueFrom == drNext.ValueFrom && dr.ValueTo == drNext.ValueTo ) {
							intSameRange++;
						}
						else {
							int intSpan = intSameRange;
							intSameRange = 0;
							int intOutgoIdx = colIdOutgo.IndexOf( dr.IdOutgo );

							// The label starts intSpan rows above the run's last outgo row and
							// spans intSpan + 1 rows. Example: a run at outgo indexes 2, 3 and 4
							// gives span 2, so the label goes at grid row 4 + 8 - 2 = 10 and
							// covers rows 10 to 12. This relies on the run's outgos being
							// consecutive.
							lbl = GetLabel( intOutgoIdx + 8 - intSpan );
							lbl.Width = 120;
							lbl.TextAlign = ContentAlignment.MiddleCenter;
							lbl.Text = dr.BetName;
							lbl.Height = ( intSpan + 1 ) * lbl.Height;

							this.tlpArb.Controls.Add( lbl, intCol, intOutgoIdx + 8 - intSpan );
							this.tlpArb.SetRowSpan( lbl, intSpan + 1 );
							lbl.Dock = DockStyle.Fill;
						}
					}
					intCol++;
				}
			}

			this.lblSOutgoMatrix = new Label[colIdOutgo.Count, this.nudSBetStakes.Length];

			int intBet = 0;
			foreach ( ArbBet arbb in this.colPossibleArbs[0].ArbBets.Values ) {
				foreach ( OutgoMatrixRow omr in this.arbExplain.OutgoMatrixRows ) {
					if ( omr.Version == intVersion && omr.Bet.IdBet == arbb.IdBet ) {
						// A bet with neither coefficient positive gets no cell and stays null in
						// the matrix.
						if ( !( omr.KK <= 0 && omr.KU <= 0 ) ) {
							int intOutgoIdx = colIdOutgo.IndexOf( omr.IdOutgo );

							lbl = GetLabel( intOutgoIdx + 8 );
							lbl.Tag = new BetOutgo( omr.KK, omr.KU, arbb.Odds, arbb.Stake );
							lbl.Text = lbl.Tag.ToString();
							this.lblSOutgoMatrix[intOutgoIdx, intBet] = lbl;
							lbl.AutoSize = true;
							this.tlpArb.Controls.Add( lbl, this.DeterminismColumns + this.intOffset + intBet, intOutgoIdx + 8 );
							lbl.Dock = DockStyle.Fill;
						}
					}
				}
				intBet++;
			}

			lbl = GetLabel( 7 );
			lbl.Text = "Income";
			this.tlpArb.Controls.Add( lbl, this.tlpArb.ColumnCount - 3, 7 );
			lbl.Dock = DockStyle.Fill;

			lbl = GetLabel( 7 );
			lbl.Text = "Profit";
			this.tlpArb.Controls.Add( lbl, this.tlpArb.ColumnCount - 2, 7 );
			lbl.Dock = DockStyle.Fill;

			PictureBox pctForceOutcome = new PictureBox();
			pctForceOutcome.Size = new Size( 110, 20 );
			pctForceOutcome.Image = new Bitmap( galnonia.Properties.Resources.force_outcome );
			pctForceOutcome.SizeMode = PictureBoxSizeMode.StretchImage;
			this.tlpArb.Controls.Add( pctForceOutcome, this.tlpArb.ColumnCount - 1, 7 );
			pctForceOutcome.Dock = DockStyle.Fill;
			this.toolTip1.SetToolTip( pctForceOutcome, "New ! Now you can choose an outcome where profit will be maximized" );

			this.lblSIncomes = new Label[this.lblSOutgoMatrix.GetLength( 0 )];
			this.lblSProfits = new Label[this.lblSIncomes.Length];

			for ( int intY = 0; intY < this.lblSIncomes.Length; intY++ ) {
				double dblIncome = 0;
				for ( int i = 0; i < this.lblSOutgoMatrix.GetLength( 1 ); i++ ) {
					if ( this.lblSOutgoMatrix[intY, i] != null ) {
						dblIncome += ( (BetOutgo)this.lblSOutgoMatrix[intY, i].Tag ).Income;
					}
				}
				lbl = GetLabel( intY + 8 );
				lbl.Text = dblIncome.ToString( "##,##0.##" );
				lbl.AutoSize = true;
				this.tlpArb.Controls.Add( lbl, this.tlpArb.ColumnCount - 3, intY + 8 );
				lbl.Dock = DockStyle.Fill;
				this.lblSIncomes[intY] = lbl;

				// Example: income 105 on a total stake of 100 gives 0.05, shown as 5 % because the
				// % format multiplies by 100.
				dblIncome = ( dblIncome - this.dblStake ) / this.dblStake;

				lbl = GetLabel( intY + 8 );
				lbl.AutoSize = true;
				lbl.Text = dblIncome.ToString( "##,##0.## %" );
				this.tlpArb.Controls.Add( lbl, this.tlpArb.ColumnCount - 2, intY + 8 );
				lbl.Dock = DockStyle.Fill;
				this.lblSProfits[intY] = lbl;

				RadioButton rbForced = new RadioButton();
				rbForced.CheckedChanged += rbOutcomes_CheckedChanged;
				// Outgo id, passed to ArbSync.GetStakes when the radio is checked. All radios
				// share tlpArb, so checking one unchecks the others.
				rbForced.Tag = colIdOutgo[intY];
				rbForced.CheckAlign = ContentAlignment.MiddleCenter;
				this.tlpArb.Controls.Add( rbForced, this.tlpArb.ColumnCount - 1, intY + 8 );
				this.toolTip1.SetToolTip( rbForced, "Check to maximize profit" );

			}

			// Fills the empty cells and re-stripes the outcome area.
			this.SetTableOutgo( false );
		}

		/// <summary>
		/// Derives each stake as its Tag fraction times dblStake and writes it back. Each stake,
		/// with the current odds label, is fed into that bet's outcome cells, and incomes are
		/// summed per outcome row. Without an outcome table only the stake boxes are rewritten. The
		/// profit summary is then redone, and open browser tabs for this event receive the new
		/// stakes.
		/// </summary>
		private void Recalculate() {
			if ( this.lblSIncomes != null ) {
				double[] colIncomes = new double[this.lblSIncomes.Length];

				for ( int intX = 0; intX < this.nudSBetStakes.Length; intX++ ) {
					double dblBetStake = (double)this.nudSBetStakes[intX].Tag * this.dblStake;

					// A NaN stake, for example from a fraction computed against a zero reference
					// stake, is shown as 0.
					if ( !double.IsNaN( dblBetStake ) ) {
						this.nudSBetStakes[intX].Text = dblBetStake.ToString( "###,##0.##" );
					}
					else {
						this.nudSBetStakes[intX].Text = "0";
					}

					Label lblOdd = (Label)tlpArb.GetControlFromPosition( intX + this.DeterminismColumns + this.intOffset, 4 );

					for ( int intY = 0; intY < this.lblSIncomes.Length; intY++ ) {
						if ( this.lblSOutgoMatrix[intY, intX] != null ) {
							( (BetOutgo)this.lblSOutgoMatrix[intY, intX].Tag ).Odds = Convert.ToDouble( lblOdd.Text );
							( (BetOutgo)this.lblSOutgoMatrix[intY, intX].Tag ).Stake = dblBetStake;
							this.lblSOutgoMatrix[intY, intX].Text = this.lblSOutgoMatrix[intY, intX].Tag.ToString();
							colIncomes[intY] += ( (BetOutgo)this.lblSOutgoMatrix[intY, intX].Tag ).Income;
						}
					}
				}

				//Calculate Income and profits
				for ( int intY = 0; intY < this.lblSIncomes.Length; intY++ ) {
					if ( !double.IsNaN( colIncomes[intY] ) ) {
						this.lblSIncomes[intY].Text = colIncomes[intY].ToString( "###,##0.##" );

						// With a zero total and zero income the division gives NaN, and the profit
						// shows '-'.
						colIncomes[intY] = ( colIncomes[intY] - this.dblStake ) / this.dblStake;

						if ( !double.IsNaN( colIncomes[intY] ) ) {
							this.lblSProfits[intY].Text = colIncomes[intY].ToString( "###,##0.## %" );

							if ( colIncomes[intY] >= 0 ) {
								this.lblSProfits[intY].ForeColor = Color.Black;
							}
							else {
								this.lblSProfits[intY].ForeColor = Color.Red;
							}
						}
						else {
							this.lblSProfits[intY].Text = "-";
						}
					}
					else {
						this.lblSProfits[intY].Text = "-";
						this.lblSIncomes[intY].Text = "0";
					}
				}
			}
			else {
				for ( int intX = 0; intX < nudSBetStakes.Length; intX++ ) {
					double stake = (double)this.nudSBetStakes[intX].Tag * this.dblStake;
					nudSBetStakes[intX].Text = stake.ToString( "###,##0.##" );
				}
			}

			FillProfitLabel();

			//Refresh Opened Browsers
			foreach ( Form frm in Application.OpenForms ) {
				if ( frm is frmBrowser ) {
					frmBrowser frmB = frm as frmBrowser;
					if ( frmB.EventBetSignature == this.EventBetSignature && this.EventBetSignature.Length != 0 ) {
						List<int> ids = new List<int>();
						for ( int i = 0; i < nudSBetStakes.Length; i++ ) {
							ArbBetSite abs = this.GetArbBetSite( nudSBetStakes[i] );
							if ( !ids.Contains( abs.IdSite ) ) {
								ids.Add( abs.IdSite );
								ucBrowser brw = frmB.GetTab( abs.IdSite );

								if ( brw != null ) {
									GetSiteData( abs, i, brw );
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Works like Recalculate but takes each stake from its box's text instead of Tag × total.
		/// The sum is written into the total-stake box and dblStake, and profits are computed
		/// against it; the Tags are left as they were. Example: boxes of 40 and 65 give a total of
		/// 105.
		/// </summary>
		private void RecalculateOneColumn() {
			if ( this.lblSIncomes != null ) {
				double[] colIncomes = new double[this.lblSIncomes.Length];

				double dblTotalStake = 0;

				for ( int intX = 0; intX < this.nudSBetStakes.Length; intX++ ) {
					double dblStakeTemp = Convert.ToDouble( this.nudSBetStakes[intX].Text );
					dblTotalStake += dblStakeTemp;

					if ( double.IsNaN( dblStakeTemp ) ) {
						this.nudSBetStakes[intX].Text = "0";
					}

					Label lblOdd = (Label)tlpArb.GetControlFromPosition( intX + this.DeterminismColumns + this.intOffset, 4 );

					for ( int intY = 0; intY < this.lblSIncomes.Length; intY++ ) {
						if ( this.lblSOutgoMatrix[intY, intX] != null ) {
							( (BetOutgo)this.lblSOutgoMatrix[intY, intX].Tag ).Odds = Convert.ToDouble( lblOdd.Text );
							( (BetOutgo)this.lblSOutgoMatrix[intY, intX].Tag ).Stake = dblStakeTemp;
							this.lblSOutgoMatrix[intY, intX].Text = this.lblSOutgoMatrix[intY, intX].Tag.ToString();

							colIncomes[intY] += ( (BetOutgo)this.lblSOutgoMatrix[intY, intX].Tag ).Income;
						}
					}
				}

				// The total box's text changes here. Callers hold isToFireTextChanged false so
				// that nud_TextChanged does not spread this total over the bets again.
				NumericUpDown nudStake = (NumericUpDown)tlpArb.GetControlFromPosition( this.tlpArb.ColumnCount - 3, 5 );
				nudStake.Text = dblTotalStake.ToString();
				this.dblStake = dblTotalStake;

				//Calculate Income and profits
				for ( int intY = 0; intY < this.lblSIncomes.Length; intY++ ) {
					if ( !double.IsNaN( colIncomes[intY] ) ) {
						this.lblSIncomes[intY].Text = colIncomes[intY].ToString( "###,##0.##" );

						//profit for outcomes
						colIncomes[intY] = ( colIncomes[intY] - this.dblStake ) / this.dblStake;

						if ( !double.IsNaN( colIncomes[intY] ) ) {
							this.lblSProfits[intY].Text = colIncomes[intY].ToString( "###,##0.## %" );

							if ( colIncomes[intY] >= 0 ) {
								this.lblSProfits[intY].ForeColor = Color.Black;
							}
							else {
								this.lblSProfits[intY].ForeColor = Color.Red;
							}
						}
						else {
							this.lblSProfits[intY].Text = "-";
						}
					}
					else {
						this.lblSProfits[intY].Text = "-";
						this.lblSIncomes[intY].Text = "0";
					}
				}
			}
			else {
				for ( int intX = 0; intX < this.nudSBetStakes.Length; intX++ ) {
					double dblStakeTemp = (double)this.nudSBetStakes[intX].Tag * this.dblStake;
					this.nudSBetStakes[intX].Text = dblStakeTemp.ToString( "###,##0.##" );
				}
			}

			FillProfitLabel();

			foreach ( Form frm in Application.OpenForms ) {
				if ( frm is frmBrowser ) {
					frmBrowser frmB = frm as frmBrowser;
					if ( frmB.EventBetSignature == this.EventBetSignature && this.EventBetSignature.Length != 0 ) {
						List<int> ids = new List<int>();
						for ( int i = 0; i < this.nudSBetStakes.Length; i++ ) {
							ArbBetSite abs = this.GetArbBetSite( nudSBetStakes[i] );
							if ( !ids.Contains( abs.IdSite ) ) {
								ids.Add( abs.IdSite );
								ucBrowser brw = frmB.GetTab( abs.IdSite );

								if ( brw != null ) {
									GetSiteData( abs, i, brw );
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects the stake and odds of bet i and of every later bet at the same site. It then
		/// either adds a browser tab (frmBrowser) or updates an existing tab's stakes (ucBrowser).
		/// Callers pass the first index that uses the site, so scanning from i + 1 covers all its
		/// bets. Example: bets 0 and 2 at one site give one tab titled with '(2 bets)'.
		/// </summary>
		private void GetSiteData( ArbBetSite abs, int i, object frm ) {
			List<BetSiteData> colBD=new List<BetSiteData>();
			colBD.Add( new BetSiteData( abs, Convert.ToDouble( this.nudSBetStakes[i].Text ), abs.Owner.Odds ) );

			for ( int j = i + 1; j < nudSBetStakes.Length; j++ ) {
				ArbBetSite absTemp = GetArbBetSite( nudSBetStakes[j] );
				if ( absTemp.IdSite == abs.IdSite ) {
					colBD.Add( new BetSiteData( absTemp, Convert.ToDouble( nudSBetStakes[j].Text ), absTemp.Owner.Odds ) );
				}
			}

			if ( frm is frmBrowser ) {
				if ( colBD.Count > 1 ) {

					frmBrowser formBrw = frm as frmBrowser;

					formBrw.addNewTab( abs.Link, abs.BookieSite.Name + " (" + colBD.Count + " bets)", colBD, abs.IdSite, true );
				}
				else {
					( frm as frmBrowser ).addNewTab( abs.Link, abs.BookieSite.Name, colBD, abs.IdSite, true );
				}
			}
			else {
				( frm as ucBrowser ).RecalculateStake( colBD );
			}
		}

		/// <summary>
		/// Returns the site selected in row 1's combo, in the same column as the stake box.
		/// </summary>
		private ArbBetSite GetArbBetSite( NumericUpDown nudStake ) {
			TableLayoutPanelCellPosition cell = tlpArb.GetPositionFromControl( nudStake );
			ComboBox cb = (ComboBox)tlpArb.GetControlFromPosition( cell.Column, 1 );
			return (ArbBetSite)cb.SelectedItem;
		}

		#endregion

		/// <summary>
		/// Used when the explanation has no matrix rows. It puts a panel in row 7, from column 1,
		/// where the user enters a result to explain: half-time and full-time boxes for the
		/// half-time mapping, a single pair otherwise. The boxes are named txtHT1, txtHT2, txtFT1
		/// and txtFT2, which is how btnExplain_Click finds them. Only the first determinism row is
		/// used.
		/// </summary>
		private void FillRegularTemplate() {
			DeterminismRow d = this.arbExplain.DeterminismRows[0];

			ucCell ucC = new ucCell();
			ucC.BackColor = Color.WhiteSmoke;

			int intLeftPos = 5;

			if ( d.BetGroup.MappingType == (int)BetGroup.MappingTypes.DrawHalfTime ) {
				MaskedTextBox mctHT1 = new MaskedTextBox();
				mctHT1.AllowPromptAsInput = false;
				// Mask '0' admits one digit and '00' up to two.
				mctHT1.Mask = "0";

				mctHT1.HidePromptOnLeave = true;
				mctHT1.PromptChar = ' ';

				mctHT1.Width = 30;
				mctHT1.Name = "txtHT1";
				mctHT1.Location = new Point( intLeftPos, 55 ); // eq textbox
				ucC.Controls.Add( mctHT1 );

				Label lblHT = new Label();
				lblHT.Text = "Half time";
				lblHT.AutoSize = true;
				lblHT.Width = 30;
				lblHT.Location = new Point( intLeftPos + 12, 30 ); // eq textbox
				ucC.Controls.Add( lblHT );

				MaskedTextBox mctHT2 = new MaskedTextBox();
				mctHT2.HidePromptOnLeave = true;
				mctHT2.AllowPromptAsInput = false;
				mctHT2.PromptChar = ' ';
				mctHT2.Mask = "0";

				mctHT2.Width = 30;
				mctHT2.Name = "txtHT2";
				mctHT2.Location = new Point( intLeftPos + 40, 55 ); // eq textbox
				ucC.Controls.Add( mctHT2 );

				MaskedTextBox mctFT1 = new MaskedTextBox();
				mctFT1.HidePromptOnLeave = true;
				mctFT1.AllowPromptAsInput = false;
				mctFT1.PromptChar = ' ';
				mctFT1.Mask = "00";

				mctFT1.Width = 30;
				mctFT1.Name = "txtFT1";
				mctFT1.Location = new Point( intLeftPos + 90, 55 ); // eq textbox
				ucC.Controls.Add( mctFT1 );

				Label lblFT = new Label();
				lblFT.Text = "Full time";
				lblFT.Location = new Point( intLeftPos + 103, 30 ); // eq textbox
				ucC.Controls.Add( lblFT );

				MaskedTextBox mctFT2 = new MaskedTextBox();
				mctFT2.HidePromptOnLeave = true;
				mctFT2.PromptChar = ' ';
				mctFT2.AllowPromptAsInput = false;
				mctFT2.Mask = "00";

				mctFT2.Width = 30;
				mctFT2.Name = "txtFT2";
				mctFT2.Location = new Point( intLeftPos + 130, 55 ); // eq textbox
				ucC.Controls.Add( mctFT2 );

				Button btnExplain = new Button();
				btnExplain.Text = "Explain";
				btnExplain.Width = 60;
				btnExplain.Location = new Point( intLeftPos + 180, 55 ); // btn eq textbox
				btnExplain.Click += btnExplain_Click;
				ucC.Controls.Add( btnExplain );

				lblFT = new Label();
				lblFT.AutoSize = true;
				lblFT.Text = "This arb cannot be explained simply. To see which bets win, enter half-time and full-time result.";
				lblFT.Location = new Point( intLeftPos - 5, 5 ); // eq textbox
				ucC.Controls.Add( lblFT );
			}
			else {
				MaskedTextBox mctFT1 = new MaskedTextBox();
				mctFT1.AllowPromptAsInput = false;
				mctFT1.HidePromptOnLeave = true;
				mctFT1.PromptChar = ' ';
				mctFT1.Mask = "00";

				mctFT1.Width = 30;
				mctFT1.Name = "txtFT1";
				mctFT1.Location = new Point( intLeftPos, 55 ); // eq textbox
				ucC.Controls.Add( mctFT1 );

				Label lblFT = new Label();
				lblFT.Text = d.BetGroup.Name;
				lblFT.AutoSize = true;
				lblFT.Location = new Point( intLeftPos + 13, 30 ); // eq textbox
				ucC.Controls.Add( lblFT );


				MaskedTextBox mctFT2 = new MaskedTextBox();
				mctFT2.AllowPromptAsInput = false;
				mctFT2.HidePromptOnLeave = true;
				mctFT2.PromptChar = ' ';
				mctFT2.Mask = "00";

				mctFT2.Width = 30;
				mctFT2.Name = "txtFT2";
				mctFT2.Location = new Point( intLeftPos + 45, 55 ); // eq textbox
				ucC.Controls.Add( mctFT2 );

				Button btnExplain = new Button();
				btnExplain.Text = "Explain";
				btnExplain.Width = 60;
				btnExplain.Location = new Point( intLeftPos + 95, 55 ); // btn eq textbox
				btnExplain.Click += btnExplain_Click;
				ucC.Controls.Add( btnExplain );

				lblFT = new Label();
				lblFT.AutoSize = true;
				lblFT.Text = "This arb cannot be explained simply. To see which bets win, enter " + d.BetGroup.Name;
				lblFT.Location = new Point( intLeftPos - 5, 5 ); // eq textbox
				ucC.Controls.Add( lblFT );
			}

			tlpArb.Controls.Add( ucC, 1, 7 );
			tlpArb.SetColumnSpan( ucC, this.tlpArb.ColumnCount - 1 );

			ucC.Dock = DockStyle.Fill;

			// Passing true keeps row 7 unstriped behind the panel.
			this.SetTableOutgo( true );
		}

		/// <summary>
		/// Validates the entered result, asks the server which bets win under it, and shows a
		/// single outcome row at grid row 9: each bet's cell, the income and profit, and the group
		/// name and result in column 1. lblSOutgoMatrix, lblSIncomes and lblSProfits are replaced
		/// by one-row arrays, so Recalculate then updates this row. Repeated clicks reuse the
		/// labels found at these positions.
		/// </summary>
		private void btnExplain_Click(object sender, EventArgs e) {
			if ( !ServerProxy.IsConnected ) {
				MessageBox.Show( this, "Connection to server lost. Please check your Internet connection.", "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				return;
			}


			DeterminismRow d = this.arbExplain.DeterminismRows[0];

			ucCell ucC = (ucCell)tlpArb.GetControlFromPosition( 1, 7 );

			MaskedTextBox mbFT1 = null;
			MaskedTextBox mbFT2 = null;
			MaskedTextBox mbHT1 = null;
			MaskedTextBox mbHT2 = null;

			Control[] ctrls;

			if ( d.BetGroup.MappingType != (int)BetGroup.MappingTypes.DrawHalfTime ) {
				ctrls = ucC.Controls.Find( "txtFT1", true );
				if ( ctrls.Length > 0 ) {
					mbFT1 = (MaskedTextBox)ctrls[0];
				}

				ctrls = ucC.Controls.Find( "txtFT2", true );
				if ( ctrls.Length > 0 ) {
					mbFT2 = (MaskedTextBox)ctrls[0];
				}
			}
			else {
				ctrls = ucC.Controls.Find( "txtFT1", true );
				if ( ctrls.Length > 0 ) {
					mbFT1 = (MaskedTextBox)ctrls[0];
				}

				ctrls = ucC.Controls.Find( "txtFT2", true );
				if ( ctrls.Length > 0 ) {
					mbFT2 = (MaskedTextBox)ctrls[0];
				}

				ctrls = ucC.Controls.Find( "txtHT1", true );
				if ( ctrls.Length > 0 ) {
					mbHT1 = (MaskedTextBox)ctrls[0];
				}

				ctrls = ucC.Controls.Find( "txtHT2", true );
				if ( ctrls.Length > 0 ) {
					mbHT2 = (MaskedTextBox)ctrls[0];
				}
			}
			string strFilter = "";

			// The result text is 'home-away', e.g. '2-1'. For the half-time mapping it is 'HT |
			// FT', e.g. '1-0 | 2-1'.
			if ( d.BetGroup.MappingType == (int)BetGroup.MappingTypes.CorrectScore || d.BetGroup.MappingType == (int)BetGroup.MappingTypes.Unknown ) {
				if ( mbFT1.Text.Trim() == "" || mbFT2.Text.Trim() == "" ) {
					mbFT1.Text = "";
					mbFT2.Text = "";
					MessageBox.Show( "Please enter " + d.BetGroup.Name, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}
				else {
					strFilter = mbFT1.Text.Trim() + "-" + mbFT2.Text.Trim();
				}
			}
			else if ( d.BetGroup.MappingType == (int)BetGroup.MappingTypes.DrawHalfTime ) {
				if ( mbFT1.Text.Trim() == "" || mbFT2.Text.Trim() == "" ) {
					mbHT1.Text = "";
					mbHT2.Text = "";
					mbFT1.Text = "";
					mbFT2.Text = "";

					MessageBox.Show( "Please enter full time result.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}
				else if ( mbHT1.Text.Trim() == "" || mbHT2.Text.Trim() == "" ) {
					mbHT1.Text = "";
					mbHT2.Text = "";
					mbFT1.Text = "";
					mbFT2.Text = "";

					MessageBox.Show( "Please enter half time result.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}
				else if ( Convert.ToInt32( mbHT1.Text.Trim() ) > Convert.ToInt32( mbFT1.Text.Trim() ) ) {
					mbHT1.Text = "";
					mbHT2.Text = "";
					mbFT1.Text = "";
					mbFT2.Text = "";

					MessageBox.Show( "Invalid entry! This result is not posible.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}
				else if ( Convert.ToInt32( mbHT2.Text.Trim() ) > Convert.ToInt32( mbFT2.Text.Trim() ) ) {
					mbHT1.Text = "";
					mbHT2.Text = "";
					mbFT1.Text = "";
					mbFT2.Text = "";

					MessageBox.Show( "Invalid entry! This result is not posible.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}
				else {
					strFilter = mbHT1.Text.Trim() + "-" + mbHT2.Text.Trim() + " | " + mbFT1.Text.Trim() + "-" + mbFT2.Text.Trim();
				}
			}
			this.panel2.Enabled = false;
			this.tlpArb.Visible = false;
			this.pbAnimation.Visible = true;

			// Called on the UI thread. The table is hidden and the panel disabled until the reply
			// has been laid out.
			Dictionary<int, double[]> colBetWithOutcomes = ArbSync.GetRegularTemplate( d.BetGroup.IdBetGroup, strFilter );
			this.lblSOutgoMatrix = new Label[1, nudSBetStakes.Length];

			string strValue = "";
			Label lbl = null;
			double dblIncome = 0.0;
			int i = 0;
			// A null reply while connected means the server rejected the result. The bet cells are
			// still blanked below.
			if ( colBetWithOutcomes == null && ServerProxy.IsConnected ) {
				MessageBox.Show( "Invalid entry! The result you have entered is implausible.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}


			foreach ( ArbBet arbb in colPossibleArbs[0].ArbBets.Values ) {
				if ( colBetWithOutcomes != null && colBetWithOutcomes.ContainsKey( arbb.IdBet ) ) {
					double[] arrVal = colBetWithOutcomes[arbb.IdBet];

					lbl = (Label)this.tlpArb.GetControlFromPosition( this.DeterminismColumns + 1 + i, 9 );
					if ( lbl == null ) {

						lbl = GetLabel( 9 );
						lbl.AutoSize = true;
						this.tlpArb.Controls.Add( lbl, this.DeterminismColumns + 1 + i, 9 );
						lbl.Dock = DockStyle.Fill;
					}

					double dblBetStake = arbb.Stake * this.dblStake / this.dblRefStake;

					lbl.Tag = new BetOutgo( arrVal[0], arrVal[1], arbb.Odds, dblBetStake );
					lbl.Text = lbl.Tag.ToString();
					this.lblSOutgoMatrix[0, i] = lbl;

					// Income adds arrVal[0] × odds plus arrVal[1], times the stake. Example: [1,
					// 0] with odds 2.10 and stake 50 adds 105; [0, 1] adds 50.
					dblIncome += ( arrVal[0] * arbb.Odds + arrVal[1] ) * dblBetStake;

				}
				else {
					lbl = (Label)this.tlpArb.GetControlFromPosition( this.DeterminismColumns + 1 + i, 9 );
					if ( lbl == null ) {

						lbl = GetLabel( 9 );
						lbl.AutoSize = true;
						this.tlpArb.Controls.Add( lbl, this.DeterminismColumns + 1 + i, 9 );
						lbl.Dock = DockStyle.Fill;
					}

					lbl.Text = "";
				}

				i++;
			}


			lbl = (Label)this.tlpArb.GetControlFromPosition( this.tlpArb.ColumnCount - 3, 8 );
			if ( lbl == null ) {
				lbl = GetLabel( 8 );
				lbl.Text = "Income";
				this.tlpArb.Controls.Add( lbl, this.tlpArb.ColumnCount - 3, 8 );
				lbl.Dock = DockStyle.Fill;
			}

			lbl = (Label)this.tlpArb.GetControlFromPosition( this.tlpArb.ColumnCount - 2, 8 );
			if ( lbl == null ) {
				lbl = GetLabel( 8 );
				lbl.Text = "Profit";
				this.tlpArb.Controls.Add( lbl, this.tlpArb.ColumnCount - 2, 8 );
				lbl.Dock = DockStyle.Fill;
			}

			strValue = dblIncome.ToString( "####0.##" );
			lbl = (Label)this.tlpArb.GetControlFromPosition( this.tlpArb.ColumnCount - 3, 9 );
			if ( lbl == null ) {
				lbl = GetLabel( 9 );
				lbl.Text = strValue;
				this.tlpArb.Controls.Add( lbl, this.tlpArb.ColumnCount - 3, 9 );
				lbl.Dock = DockStyle.Fill;
			}
			else {
				lbl.Text = strValue;
			}

			this.lblSIncomes = new Label[1];
			this.lblSIncomes[0] = lbl;

			// Zero income, as when the reply is null or every coefficient is zero, shows '-'
			// instead of a percentage.
			if ( dblIncome > 0 ) {
				dblIncome = ( dblIncome - this.dblStake ) / this.dblStake;
				strValue = dblIncome.ToString( "####0.## %" );
			}
			else {
				strValue = "-";
			}

			lbl = (Label)this.tlpArb.GetControlFromPosition( this.tlpArb.ColumnCount - 2, 9 );
			if ( lbl == null ) {
				lbl = GetLabel( 9 );
				lbl.Text = strValue;
				this.tlpArb.Controls.Add( lbl, this.tlpArb.ColumnCount - 2, 9 );
				lbl.Dock = DockStyle.Fill;
			}
			else {
				lbl.Text = strValue;
			}

			this.lblSProfits = new Label[1];
			this.lblSProfits[0] = lbl;

			lbl = (Label)this.tlpArb.GetControlFromPosition( 1, 8 );
			if ( lbl == null ) {
				lbl = GetLabel( 9 );
				lbl.Text = d.BetGroup.Name;
				lbl.AutoSize = true;
				this.tlpArb.Controls.Add( lbl, 1, 8 );
				lbl.Dock = DockStyle.Fill;
			}
			else {
				lbl.Text = d.BetGroup.Name;
			}

			lbl = (Label)this.tlpArb.GetControlFromPosition( 1, 9 );
			if ( lbl == null ) {
				lbl = GetLabel( 9 );
				lbl.Text = strFilter;
				this.tlpArb.Controls.Add( lbl, 1, 9 );
				lbl.Dock = DockStyle.Fill;
			}
			else {
				lbl.Text = strFilter;
			}

			this.panel2.Enabled = true;
			this.tlpArb.Visible = true;
			this.pbAnimation.Visible = false;
		}

		/// <summary>
		/// From row 7 down and from the first bet column right, fills every empty cell with a blank
		/// label. Every Label there, LinkLabel included, is striped by row parity, with odd rows
		/// light grey. With IsRegularTemplate, row 7 keeps its colours.
		/// </summary>
		private void SetTableOutgo( bool IsRegularTemplate ) {
			int ColumnCount = this.tlpArb.ColumnCount;
			int RowCount = this.tlpArb.RowCount;

			Label lbl;
			for ( int i = 7; i < RowCount; i++ ) {
				for ( int j = this.DeterminismColumns + this.intOffset; j < ColumnCount; j++ ) {
					object objExisting = this.tlpArb.GetControlFromPosition( j, i );
					if ( objExisting == null ) {
						lbl = GetLabel( i );
						lbl.Text = "";
						this.tlpArb.Controls.Add( lbl, j, i );
						lbl.Dock = DockStyle.Fill;
					}

					object objCell = this.tlpArb.GetControlFromPosition( j, i );
					if ( objCell is Label ) {
						if ( i != 6 && !( i == 7 && IsRegularTemplate ) ) {
							if ( i % 2 != 0 ) {
								( (Label)objCell ).BackColor = Color.WhiteSmoke;
							}
							else {
								( (Label)objCell ).BackColor = Color.White;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread and only stores results; all control work waits for
		/// RunWorkerCompleted on the UI thread.
		/// </summary>
		private void bwData_DoWork( object sender, DoWorkEventArgs e ) {
			AllArbs = ArbSync.AllArbs.GetArbDetails( this.BasicArb, out arbExplain );
		}

		/// <summary>
		/// Rebuilds the table on the UI thread. A null AllArbs means the arb has expired: a message
		/// is shown and the animation stays. DeterminismColumns counts the version-1 determinism
		/// rows, and a single one sets intOffset to 1. An empty result leaves the table empty but
		/// visible.
		/// </summary>
		private void bwData_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e ) {
			this.tlpArb.Controls.Clear();

			// Refreshes the subscription box when the user's time has run out while trial arbs
			// remain, or when the owner form's access state differs from the user's.
			if ( ( User.UserValidTo_Remaining.CompareTo( TimeSpan.Zero ) < 0 && User.TrialArbs_Remaining > 0 )
				|| ( ( (frmArbsDetails)owner ).OwnerForm.IsValidPrevious != User.FullAccess ) ) {
				( (frmArbsDetails)owner ).OwnerForm.SetSubscriptionBox();
			}

			if ( AllArbs != null ) {
				if ( AllArbs.Count > 0 ) {
					this.DeterminismColumns = 0;
					foreach ( DeterminismRow drr in this.arbExplain.DeterminismRows ) {
						if ( drr.Version == 1 ) {
							this.DeterminismColumns++;
						}
					}

					if ( this.DeterminismColumns == 1 ) {
						this.intOffset = 1;
					}

					this.FillHeader();
				}
			}
			else {
				MessageBox.Show( "This arb has expired","Notification",MessageBoxButtons.OK, MessageBoxIcon.Information );
				return;
			}
			this.tlpArb.Visible = true;

			this.pbAnimation.Hide();
		}

		/// <summary>
		/// With more than one outcome row, profits are recomputed from the income labels' text
		/// against dblStake, and the tab title and summary show the minimum and maximum. Example:
		/// incomes 1,050 and 1,020 on a stake of 1000 give 2% - 5%. Otherwise the first variant's
		/// MinProfit and MaxProfit are shown; this includes the single row that btnExplain_Click
		/// leaves.
		/// </summary>
		private void FillProfitLabel() {
			if ( this.lblSIncomes != null && this.lblSIncomes.Length > 1 ) {
				// Sentinels that any real profit replaces.
				double allMinProfit = 10000000;
				double allMaxProfit = -10000000;

				if ( dblStake != 0 ) {
					for ( int i = 0; i < this.lblSIncomes.Length; i++ ) {
						// Percent rounded to 4 places: (income / stake - 1) × 100.
						double dblProfit = Math.Round( ( Convert.ToDouble( this.lblSIncomes[i].Text ) / this.dblStake - 1 ) * 100, 4 );

						if ( dblProfit < allMinProfit ) {
							allMinProfit = dblProfit;
						}

						if ( dblProfit > allMaxProfit ) {
							allMaxProfit = dblProfit;
						}
					}

					// Values equal to two decimals, or a NaN maximum, show a single figure.
					if ( allMinProfit.ToString( "N2" ).Equals( allMaxProfit.ToString( "N2" ) ) || double.IsNaN( allMaxProfit ) ) {
						this.ownerTab.Text = allMinProfit.ToString( "###0.##" ) + "%";
						this.ProfitLabelVisibility( true, allMinProfit, allMinProfit );
					}
					else {
						this.ownerTab.Text = allMinProfit.ToString( "###0.##" ) + "% - " + allMaxProfit.ToString( "###0.##" ) + "%";
						this.ProfitLabelVisibility( false, allMinProfit, allMaxProfit );
					}
				}
				else {
					this.ownerTab.Text = "-";
					this.ProfitLabelVisibility( true, 0, 0 );
				}
			}
			else {
				Arb arb = colPossibleArbs[0];
				if ( arb != null ) {
					if ( double.IsNaN( arb.MaxProfit ) == false && arb.MinProfit.ToString( "N2" ).Equals( arb.MaxProfit.ToString( "N2" ) ) == false ) {
						this.ownerTab.Text = arb.MinProfit.ToString( "###0.##" ) + "%" + " - " + arb.MaxProfit.ToString( "###0.##" ) + "%";
						ProfitLabelVisibility( false, arb.MinProfit, arb.MaxProfit );
					}
					else {
						this.ownerTab.Text = arb.MinProfit.ToString( "###0.##" ) + "%";
						ProfitLabelVisibility( true, arb.MinProfit, arb.MinProfit );
					}
				}
			}
		}

		/// <summary>
		/// Shows either one figure captioned 'Profit:' or a Min/Max pair. Negative figures are red,
		/// and when both are zero each shows '-'.
		/// </summary>
		private void ProfitLabelVisibility( bool IsOnlyMinProfit, double dblMinProfit, double dblMaxProfit ) {
			if ( IsOnlyMinProfit ) {
				this.lblMaxProfit.Visible = false;
				this.lblMaxProfitText.Visible = false;
				this.lblMinProfitText.Text = "Profit:";
			}
			else {
				this.lblMaxProfit.Visible = true;
				this.lblMaxProfitText.Visible = true;
				this.lblMinProfitText.Text = "Min:";
			}

			if ( dblMinProfit < 0 ) {
				this.lblMinProfit.ForeColor = Color.Red;
			}
			else {
				this.lblMinProfit.ForeColor = Color.Black;
			}

			if ( dblMaxProfit < 0 ) {
				this.lblMaxProfit.ForeColor = Color.Red;
			}
			else {
				this.lblMaxProfit.ForeColor = Color.Black;
			}

			if ( dblMinProfit == dblMaxProfit && dblMinProfit == 0 ) {
				this.lblMinProfit.Text = "-";
				this.lblMaxProfit.Text = "-";
			}
			else {
				this.lblMinProfit.Text = dblMinProfit.ToString( "###0.##" ) + "%";
				this.lblMaxProfit.Text = dblMaxProfit.ToString( "###0.##" ) + "%";
			}
		}

		//OPEN ALL
		private List<SiteBetCheck> GetSiteBetCheckList() {
			// Builds one entry per bet column, in column order, with the selected site's odds id,
			// site id and bet id.
			List<SiteBetCheck> siteBetList = new List<SiteBetCheck>();
			Arb arb = colPossibleArbs[0];
			for ( int i = 0; i < arb.ArbBets.Values.Count; i++ ) {

				ComboBox cb = (ComboBox)this.tlpArb.GetControlFromPosition( i + DeterminismColumns + intOffset, 1 );
				ArbBetSite abs = (ArbBetSite)cb.SelectedItem;

				siteBetList.Add( new SiteBetCheck( abs.IdSiteEventOdds, abs.IdSite, abs.Owner.IdBet ) );
			}
			return siteBetList;
		}

		//OPEN ALL
		private void btnOpenAll_Click(object sender, EventArgs e) {
			// Shared by the header button and the 'Open all' link. It reuses or opens the browser
			// window for this event and adds one tab per distinct selected site, with GetSiteData
			// gathering all bets at each site into that tab. Without loaded arbs only a notice
			// appears.
			if ( this.AllArbs != null ) {
				bool isAlreadyOpened = false;
				frmBrowser otherForm = null;

				foreach ( Form frm in Application.OpenForms ) {
					if ( frm is frmBrowser ) { // if the form is currently open
						if ( ( (frmBrowser)frm ).EventBetSignature == this.EventBetSignature && this.EventBetSignature.Length != 0 ) { // if the form fullfils other criterias
							isAlreadyOpened = true; // then form is already opened
							otherForm = (frmBrowser)frm;
							otherForm.SetCheckBetList( GetSiteBetCheckList() );
							break; // end looking along other forms
						}
					}
				}

				if ( !isAlreadyOpened ) {
					otherForm = this.OpenBrowser();
				}

				List<int> ids = new List<int>();
				for ( int i = 0; i < nudSBetStakes.Length; i++ ) {
					ArbBetSite abs = this.GetArbBetSite( nudSBetStakes[i] );
					if ( !ids.Contains( abs.IdSite ) ) {
						ids.Add( abs.IdSite );
						GetSiteData( abs, i, otherForm );
					}
				}
			}
			else {
				MessageBox.Show( "No results found", "Notification", MessageBoxButtons.OK, MessageBoxIcon.Information );
			}
		}

		private void ucArbDetails_Resize( object sender, EventArgs e ) {
			this.pbAnimation.Location = new Point( ownerTab.Width / 2 - this.pbAnimation.Width / 2, ownerTab.Height / 2 - this.pbAnimation.Height / 2 );
		}

		/// <summary>
		/// Runs both when a radio is checked and when one is unchecked, including by
		/// ClearCheckedRB, and each time sets rounding to None. Checking asks the server for stakes
		/// that favour that outcome, given the selected sites' bet ids and odds, the total, and the
		/// outgo id from the radio's Tag.
		/// </summary>
		private void rbOutcomes_CheckedChanged(object sender, EventArgs e) {
			RadioButton rb = (RadioButton)sender;

			SelectRounding( 0 );

			if ( rb.Checked ) {
				if ( !ServerProxy.IsConnected ) {
					MessageBox.Show( this, "Connection to server lost. Please check your Internet connection.", "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
					return;
				}

				isToFireTextChanged = false;
				int BetCntCol = nudSBetStakes.Length;
				double[] BetOdds = new double[BetCntCol];
				int[] BetIDs = new int[BetCntCol];

				for ( int i = 0; i < BetCntCol; i++ ) {
					ComboBox cb = (ComboBox)( tlpArb.GetControlFromPosition( i + DeterminismColumns + intOffset, 1 ) );
					ArbBetSite abs = (ArbBetSite)cb.SelectedItem;
					BetIDs[i] = abs.Owner.IdBet;
					BetOdds[i] = abs.Owner.Odds;
				}

				double[] arrStakes = ArbSync.GetStakes( BetIDs, BetOdds, this.dblStake, 1, Convert.ToInt32( rb.Tag ) );

				// A null reply leaves the stakes unchanged.
				if ( arrStakes != null ) {
					for ( int intBet = 0; intBet < BetCntCol; intBet++ ) {
						NumericUpDown nUD = (NumericUpDown)( tlpArb.GetControlFromPosition( intBet + DeterminismColumns + intOffset, 5 ) );
						double stake = arrStakes[intBet];
						// Tag becomes the returned value over the total, and Recalculate rewrites
						// each box as Tag × total, so the box ends up showing the returned value:
						// 40 with a total of 100 gives Tag 0.4 and text 40.
						nUD.Text = (stake * dblStake).ToString();
						nUD.Tag = stake / dblStake;
					}
					Recalculate();
				}
				isToFireTextChanged = true;
			}
		}

		/// <summary>
		/// Unchecks the forced outcome and returns the stakes to the base proportions at the
		/// current total.
		/// </summary>
		private void btnClear_Click(object sender, EventArgs e) {
			ClearCheckedRB();
			// As in the other handlers that redo the stakes: their Text changes must not run nud_TextChangedOneColumn.
			isToFireTextChanged = false;
			SetStakes();
			Recalculate();
			isToFireTextChanged = true;
		}

		/// <summary>
		/// Unchecks any radio in the last column from row 8 down. Unchecking a checked radio still
		/// runs rbOutcomes_CheckedChanged, which sets rounding to None.
		/// </summary>
		private void ClearCheckedRB() {
			int RowCount = this.tlpArb.RowCount;

			for ( int i = 8; i < RowCount; i++ ) {
				RadioButton rbf = (RadioButton)this.tlpArb.GetControlFromPosition( this.tlpArb.ColumnCount - 1, i );
				if ( rbf != null ) {
					rbf.Checked = false;
				}
			}
		}

		#region social_buttons

		/// <summary>
		/// Toggles the deleted mark on the first variant, on the server first and then locally.
		/// Deleting also clears the favourite mark and its icon. Needs a server connection.
		/// </summary>
		private void btnDelete_Click(object sender, EventArgs e) {
			if ( !ServerProxy.IsConnected ) {
				MessageBox.Show( this, "Connection to server lost. Please check your Internet connection.", "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				return;
			}

			ArbSync.AllArbs.MarkArbAsDeleted( colPossibleArbs[0], !colPossibleArbs[0].IsDeleted );

			colPossibleArbs[0].IsDeleted = !colPossibleArbs[0].IsDeleted;

			if ( colPossibleArbs[0].IsDeleted ) {
				colPossibleArbs[0].IsFavorite = false;

				this.btnFavorite.Image = galnonia.Properties.Resources.unfavoritearb.ToBitmap();
				this.btnDelete.Image = galnonia.Properties.Resources.addarb.ToBitmap();
			}
			else {
				this.btnDelete.Image = galnonia.Properties.Resources.deletearb.ToBitmap();
			}
		}

		/// <summary>
		/// Toggles the favourite mark on the first variant, on the server first and then locally.
		/// Favouriting also clears the deleted mark and its icon. Needs a server connection.
		/// </summary>
		private void btnFavorite_Click(object sender, EventArgs e) {
			if ( !ServerProxy.IsConnected ) {
				MessageBox.Show( this, "Connection to server lost. Please check your Internet connection.", "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				return;
			}

			ArbSync.AllArbs.MarkArbAsFavorite( colPossibleArbs[0], !colPossibleArbs[0].IsFavorite );

			colPossibleArbs[0].IsFavorite = !colPossibleArbs[0].IsFavorite;

			if ( colPossibleArbs[0].IsFavorite ) {
				colPossibleArbs[0].IsDeleted = false;

				this.btnDelete.Image = galnonia.Properties.Resources.deletearb.ToBitmap();
				this.btnFavorite.Image = galnonia.Properties.Resources.favoritearb.ToBitmap();
			}
			else {
				this.btnFavorite.Image = galnonia.Properties.Resources.unfavoritearb.ToBitmap();
			}
		}

		#endregion

		#region properties
		/// <summary>
		/// Returns the first variant's signature only when exactly one variant remains, and
		/// otherwise an empty string, which every browser lookup here treats as no match.
		/// </summary>
		internal string EventBetSignature {
			get {
				if ( this.colPossibleArbs.Count == 1 ) {
					return this.colPossibleArbs[0].EventBetSignature;
				}
				return "";
			}
		}
		#endregion
	}
}
