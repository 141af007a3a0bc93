namespace galnonia
{
	partial class ucArbDetails
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing ) {
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ucArbDetails ) );
			this.tlpArb = new System.Windows.Forms.TableLayoutPanel();
			this.lblEventGroup = new System.Windows.Forms.Label();
			this.lblStarts = new System.Windows.Forms.Label();
			this.lblEvent = new System.Windows.Forms.Label();
			this.lblNote = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.pnlProfits = new System.Windows.Forms.Panel();
			this.lblMaxProfit = new System.Windows.Forms.Label();
			this.lblMaxProfitText = new System.Windows.Forms.Label();
			this.lblMinProfit = new System.Windows.Forms.Label();
			this.btnOpenAll = new System.Windows.Forms.Button();
			this.lblMinProfitText = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.pbAnimation = new System.Windows.Forms.PictureBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnFavorite = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.bwData = new System.ComponentModel.BackgroundWorker();
			this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
			this.button1 = new System.Windows.Forms.Button();
			this.panel2.SuspendLayout();
			this.panel5.SuspendLayout();
			this.pnlProfits.SuspendLayout();
			this.panel4.SuspendLayout();
			( (System.ComponentModel.ISupportInitialize)( this.pbAnimation ) ).BeginInit();
			this.panel3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpArb
			// 
			this.tlpArb.AutoSize = true;
			this.tlpArb.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.tlpArb.ColumnCount = 2;
			this.tlpArb.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.tlpArb.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.tlpArb.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tlpArb.Location = new System.Drawing.Point( 25, 15 );
			this.tlpArb.Name = "tlpArb";
			this.tlpArb.RowCount = 2;
			this.tlpArb.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.AutoSize ) );
			this.tlpArb.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.AutoSize ) );
			this.tlpArb.Size = new System.Drawing.Size( 481, 212 );
			this.tlpArb.TabIndex = 0;
			// 
			// lblEventGroup
			// 
			this.lblEventGroup.AutoSize = true;
			this.lblEventGroup.BackColor = System.Drawing.Color.Transparent;
			this.lblEventGroup.Font = new System.Drawing.Font( "Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblEventGroup.ForeColor = System.Drawing.Color.White;
			this.lblEventGroup.Location = new System.Drawing.Point( 55, 8 );
			this.lblEventGroup.Name = "lblEventGroup";
			this.lblEventGroup.Size = new System.Drawing.Size( 0, 14 );
			this.lblEventGroup.TabIndex = 3;
			// 
			// lblStarts
			// 
			this.lblStarts.AutoSize = true;
			this.lblStarts.BackColor = System.Drawing.Color.Transparent;
			this.lblStarts.Font = new System.Drawing.Font( "Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblStarts.ForeColor = System.Drawing.Color.White;
			this.lblStarts.Location = new System.Drawing.Point( 165, 8 );
			this.lblStarts.Name = "lblStarts";
			this.lblStarts.Size = new System.Drawing.Size( 0, 14 );
			this.lblStarts.TabIndex = 1;
			// 
			// lblEvent
			// 
			this.lblEvent.AutoSize = true;
			this.lblEvent.BackColor = System.Drawing.Color.Transparent;
			this.lblEvent.Font = new System.Drawing.Font( "Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblEvent.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblEvent.Location = new System.Drawing.Point( 55, 9 );
			this.lblEvent.Name = "lblEvent";
			this.lblEvent.Size = new System.Drawing.Size( 0, 14 );
			this.lblEvent.TabIndex = 0;
			// 
			// lblNote
			// 
			this.lblNote.AutoSize = true;
			this.lblNote.BackColor = System.Drawing.Color.Transparent;
			this.lblNote.Font = new System.Drawing.Font( "Verdana", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblNote.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblNote.Location = new System.Drawing.Point( 37, 15 );
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size( 0, 12 );
			this.lblNote.TabIndex = 4;
			// 
			// panel2
			// 
			this.panel2.AutoScroll = true;
			this.panel2.Controls.Add( this.panel5 );
			this.panel2.Controls.Add( this.panel3 );
			this.panel2.Controls.Add( this.panel1 );
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point( 0, 0 );
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size( 954, 477 );
			this.panel2.TabIndex = 0;
			// 
			// panel5
			// 
			this.panel5.AutoScroll = true;
			this.panel5.AutoSize = true;
			this.panel5.Controls.Add( this.pnlProfits );
			this.panel5.Controls.Add( this.tlpArb );
			this.panel5.Controls.Add( this.panel4 );
			this.panel5.Controls.Add( this.pbAnimation );
			this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel5.Location = new System.Drawing.Point( 0, 58 );
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size( 954, 419 );
			this.panel5.TabIndex = 0;
			// 
			// pnlProfits
			// 
			this.pnlProfits.Controls.Add( this.lblMaxProfit );
			this.pnlProfits.Controls.Add( this.lblMaxProfitText );
			this.pnlProfits.Controls.Add( this.lblMinProfit );
			this.pnlProfits.Controls.Add( this.btnOpenAll );
			this.pnlProfits.Controls.Add( this.lblMinProfitText );
			this.pnlProfits.Location = new System.Drawing.Point( 788, 15 );
			this.pnlProfits.Name = "pnlProfits";
			this.pnlProfits.Size = new System.Drawing.Size( 163, 125 );
			this.pnlProfits.TabIndex = 8;
			this.pnlProfits.Visible = false;
			// 
			// lblMaxProfit
			// 
			this.lblMaxProfit.AutoSize = true;
			this.lblMaxProfit.BackColor = System.Drawing.Color.Transparent;
			this.lblMaxProfit.Font = new System.Drawing.Font( "Verdana", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblMaxProfit.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMaxProfit.Location = new System.Drawing.Point( 60, 73 );
			this.lblMaxProfit.Name = "lblMaxProfit";
			this.lblMaxProfit.Size = new System.Drawing.Size( 70, 18 );
			this.lblMaxProfit.TabIndex = 7;
			this.lblMaxProfit.Text = "0.00 %";
			// 
			// lblMaxProfitText
			// 
			this.lblMaxProfitText.AutoSize = true;
			this.lblMaxProfitText.BackColor = System.Drawing.Color.Transparent;
			this.lblMaxProfitText.Font = new System.Drawing.Font( "Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblMaxProfitText.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMaxProfitText.Location = new System.Drawing.Point( 6, 76 );
			this.lblMaxProfitText.Name = "lblMaxProfitText";
			this.lblMaxProfitText.Size = new System.Drawing.Size( 39, 14 );
			this.lblMaxProfitText.TabIndex = 6;
			this.lblMaxProfitText.Text = "Max:";
			// 
			// lblMinProfit
			// 
			this.lblMinProfit.AutoSize = true;
			this.lblMinProfit.BackColor = System.Drawing.Color.Transparent;
			this.lblMinProfit.Font = new System.Drawing.Font( "Verdana", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblMinProfit.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMinProfit.Location = new System.Drawing.Point( 60, 52 );
			this.lblMinProfit.Name = "lblMinProfit";
			this.lblMinProfit.Size = new System.Drawing.Size( 70, 18 );
			this.lblMinProfit.TabIndex = 5;
			this.lblMinProfit.Text = "0.00 %";
			// 
			// btnOpenAll
			// 
			this.btnOpenAll.FlatAppearance.BorderSize = 0;
			this.btnOpenAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOpenAll.Image = galnonia.Properties.Resources.open_all;
			this.btnOpenAll.Location = new System.Drawing.Point( 14, 1 );
			this.btnOpenAll.Name = "btnOpenAll";
			this.btnOpenAll.Size = new System.Drawing.Size( 101, 40 );
			this.btnOpenAll.TabIndex = 4;
			this.toolTip1.SetToolTip( this.btnOpenAll, "Open all bookies' sites involved in the arb" );
			this.btnOpenAll.UseVisualStyleBackColor = true;
			this.btnOpenAll.Click += new System.EventHandler( this.btnOpenAll_Click );
			// 
			// lblMinProfitText
			// 
			this.lblMinProfitText.AutoSize = true;
			this.lblMinProfitText.BackColor = System.Drawing.Color.Transparent;
			this.lblMinProfitText.Font = new System.Drawing.Font( "Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblMinProfitText.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMinProfitText.Location = new System.Drawing.Point( 6, 55 );
			this.lblMinProfitText.Name = "lblMinProfitText";
			this.lblMinProfitText.Size = new System.Drawing.Size( 35, 14 );
			this.lblMinProfitText.TabIndex = 3;
			this.lblMinProfitText.Text = "Min:";
			// 
			// panel4
			// 
			this.panel4.BackgroundImage = galnonia.Properties.Resources.backgroundfooter;
			this.panel4.Controls.Add( this.lblNote );
			this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel4.Location = new System.Drawing.Point( 0, 354 );
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size( 954, 65 );
			this.panel4.TabIndex = 7;
			// 
			// pbAnimation
			// 
			this.pbAnimation.BackColor = System.Drawing.Color.Transparent;
			this.pbAnimation.Image = galnonia.Properties.Resources.animation;
			this.pbAnimation.Location = new System.Drawing.Point( 512, 6 );
			this.pbAnimation.Name = "pbAnimation";
			this.pbAnimation.Size = new System.Drawing.Size( 250, 239 );
			this.pbAnimation.TabIndex = 4;
			this.pbAnimation.TabStop = false;
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.Transparent;
			this.panel3.Controls.Add( this.lblEventGroup );
			this.panel3.Controls.Add( this.lblStarts );
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point( 0, 28 );
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size( 954, 30 );
			this.panel3.TabIndex = 6;
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = galnonia.Properties.Resources.backgroundheader;
			this.panel1.Controls.Add( this.btnFavorite );
			this.panel1.Controls.Add( this.btnDelete );
			this.panel1.Controls.Add( this.lblEvent );
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point( 0, 0 );
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size( 954, 28 );
			this.panel1.TabIndex = 5;
			// 
			// btnFavorite
			// 
			this.btnFavorite.BackColor = System.Drawing.Color.Transparent;
			this.btnFavorite.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnFavorite.FlatAppearance.BorderSize = 0;
			this.btnFavorite.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnFavorite.ForeColor = System.Drawing.Color.Transparent;
			this.btnFavorite.Image = ( (System.Drawing.Image)( resources.GetObject( "btnFavorite.Image" ) ) );
			this.btnFavorite.Location = new System.Drawing.Point( 25, 2 );
			this.btnFavorite.Name = "btnFavorite";
			this.btnFavorite.Size = new System.Drawing.Size( 26, 23 );
			this.btnFavorite.TabIndex = 2;
			this.btnFavorite.UseVisualStyleBackColor = true;
			this.btnFavorite.Click += new System.EventHandler( this.btnFavorite_Click );
			// 
			// btnDelete
			// 
			this.btnDelete.BackColor = System.Drawing.Color.Transparent;
			this.btnDelete.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnDelete.FlatAppearance.BorderSize = 0;
			this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDelete.ForeColor = System.Drawing.Color.Transparent;
			this.btnDelete.Image = ( (System.Drawing.Image)( resources.GetObject( "btnDelete.Image" ) ) );
			this.btnDelete.Location = new System.Drawing.Point( 3, 2 );
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size( 26, 23 );
			this.btnDelete.TabIndex = 1;
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler( this.btnDelete_Click );
			// 
			// bwData
			// 
			this.bwData.WorkerReportsProgress = true;
			this.bwData.DoWork += new System.ComponentModel.DoWorkEventHandler( this.bwData_DoWork );
			this.bwData.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler( this.bwData_RunWorkerCompleted );
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point( 0, 0 );
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size( 75, 23 );
			this.button1.TabIndex = 0;
			// 
			// ucArbDetails
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 7F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Controls.Add( this.panel2 );
			this.Font = new System.Drawing.Font( "Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.ForeColor = System.Drawing.SystemColors.Control;
			this.Name = "ucArbDetails";
			this.Size = new System.Drawing.Size( 954, 477 );
			this.Resize += new System.EventHandler( this.ucArbDetails_Resize );
			this.panel2.ResumeLayout( false );
			this.panel2.PerformLayout();
			this.panel5.ResumeLayout( false );
			this.panel5.PerformLayout();
			this.pnlProfits.ResumeLayout( false );
			this.pnlProfits.PerformLayout();
			this.panel4.ResumeLayout( false );
			this.panel4.PerformLayout();
			( (System.ComponentModel.ISupportInitialize)( this.pbAnimation ) ).EndInit();
			this.panel3.ResumeLayout( false );
			this.panel3.PerformLayout();
			this.panel1.ResumeLayout( false );
			this.panel1.PerformLayout();
			this.ResumeLayout( false );
		}

		private System.Windows.Forms.TableLayoutPanel tlpArb;
		private System.Windows.Forms.Label lblEvent;
		private System.Windows.Forms.Panel panel2;
		private System.ComponentModel.BackgroundWorker bwData;
		private System.Windows.Forms.Label lblNote;
		private System.Windows.Forms.PictureBox pbAnimation;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label lblEventGroup;
		private System.Windows.Forms.Label lblStarts;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnFavorite;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Panel pnlProfits;
		private System.Windows.Forms.Label lblMaxProfit;
		private System.Windows.Forms.Label lblMaxProfitText;
		private System.Windows.Forms.Label lblMinProfit;
		private System.Windows.Forms.Button btnOpenAll;
		private System.Windows.Forms.Label lblMinProfitText;
	}
}
