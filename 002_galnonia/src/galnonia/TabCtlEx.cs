using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Windows.Forms.VisualStyles; 
using System.Drawing.Drawing2D;

namespace galnonia
{
	/// <summary>
	/// Summary description for TabCtlEx.
	/// </summary>
	public class TabCtlEx : System.Windows.Forms.TabControl
	{
        private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// A event handler to be implemeted by the Form that uses this control to get infromed about close button presses and collection changes
		/// </summary>
		public delegate void OnHeaderCloseDelegate(object sender, CloseEventArgs e);
        /// <summary>
        /// A event handler to be implemeted by the Form that uses this control to get infromed about close button presses and collection changes
        /// </summary>
        public event OnHeaderCloseDelegate OnClose;

        public TabCtlEx()
        {
            this.InitializeComponent();
            // Keeps the tab strip out of the Tab key order.
            this.TabStop = false; 
        }
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				} 
			}
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
		
		/// <summary>
		/// The event handler that draws the header
		/// </summary>
		/// <param name="e">see MSDN</param>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{  
			// Nothing is painted when the item bounds are empty.
			if (e.Bounds != Rectangle.Empty)
			{
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				RectangleF tabRect = RectangleF.Empty;
			
				// Every header is repainted on each call, not only the item named by e.Index.
				for (int i = 0; i < this.TabCount; ++i)
				{  
					// Unselected tabs get a grey gradient and a grey close box; the selected tab
					// gets a lighter gradient and a red close box.
					if (i != SelectedIndex)
					{ 
						tabRect = GetTabRect(i);			
						GraphicsPath tabPath = new GraphicsPath();
						tabPath.AddRectangle(tabRect);  
					
						using (LinearGradientBrush tabBrush = new LinearGradientBrush(tabRect, SystemColors.Control, SystemColors.ControlLight, LinearGradientMode.Vertical ))
						{

                            // The Colors and Positions arrays assigned next replace the three-slot
                            // blend; both must have the same count, with positions starting at 0
                            // and ending at 1.
                            ColorBlend CBlend = new ColorBlend(3);
							CBlend.Colors = new Color[]{SystemColors.ControlLightLight,Color.FromArgb(0xff, SystemColors.ControlLight) ,SystemColors.ControlDark,SystemColors.ControlLightLight};
							CBlend.Positions = new float[]{0.0f,0.4f,0.5f,1.0f};
							tabBrush.InterpolationColors = CBlend;

							e.Graphics.FillPath(tabBrush,tabPath);
							
							using (Pen borderPen = new Pen(SystemColors.ActiveBorder))
							{
								e.Graphics.DrawPath(borderPen, tabPath);
							}
							// The same brush is reused with a single-colour blend, so the close
							// box is filled flat.
							CBlend.Colors = new Color[]{SystemColors.ActiveBorder,SystemColors.ActiveBorder, SystemColors.ActiveBorder ,SystemColors.ActiveBorder};
							CBlend.Positions = new float[]{0.0f, 0.4f, 0.5f, 1.0f};
							tabBrush.InterpolationColors = CBlend;

							// The close box sits 18 px left of the tab's right edge at y 4 and is
							// sized from the tab height; a 20 px tab gives a 17 by 15 box.
							e.Graphics.FillRectangle(tabBrush,tabRect.X+tabRect.Width-18,4,tabRect.Height-3,tabRect.Height-5);
						
							e.Graphics.DrawRectangle(Pens.White,tabRect.X+tabRect.Width-16,6,tabRect.Height-8,tabRect.Height-9);
						
							using (Pen xPen = new Pen(Color.White,2))
							{
								// The cross is two diagonals from 16 to 6 px left of the right
								// edge, between y 6 and y 14.
								e.Graphics.DrawLine(xPen,tabRect.X+tabRect.Width-16,6,tabRect.X + tabRect.Width - 6,14);
								e.Graphics.DrawLine(xPen,tabRect.X+tabRect.Width-16,14,tabRect.X + tabRect.Width - 6,6);
							}
						}
						tabPath.Dispose();
					}
					else
					{
						tabRect = GetTabRect(i);			
						GraphicsPath tabPath = new GraphicsPath();
						tabPath.AddRectangle(tabRect); 

						LinearGradientBrush tabBrush = new LinearGradientBrush(tabRect, SystemColors.Control, SystemColors.ControlLight, LinearGradientMode.Vertical );

						try
						{
							ColorBlend CBlend = new ColorBlend(3);
							CBlend.Colors = new Color[]{SystemColors.ControlLightLight, Color.FromArgb(0xff, SystemColors.Control) ,SystemColors.ControlLight,SystemColors.Control};
							CBlend.Positions = new float[]{0.0f,0.4f,0.5f,1.0f};
							tabBrush.InterpolationColors = CBlend;

							e.Graphics.FillPath(tabBrush,tabPath);
							using (Pen borderPen = new Pen(SystemColors.ActiveBorder))
							{
								e.Graphics.DrawPath(borderPen, tabPath);
							}
							// Two lighter then two darker red stops give the selected close box
							// its vertical shading.
							CBlend.Colors = new Color[]{Color.FromArgb(0xff,231,164,152), Color.FromArgb(0xff,231,164,152),Color.FromArgb(0xff,197,98,79),Color.FromArgb(0xff,197,98,79)};
							tabBrush.InterpolationColors = CBlend;
							
							e.Graphics.FillRectangle(tabBrush,tabRect.X+tabRect.Width-18,4,tabRect.Height-3,tabRect.Height-5);
						
							e.Graphics.DrawRectangle(Pens.White,tabRect.X+tabRect.Width-16,6,tabRect.Height-8,tabRect.Height-9);
						
							using (Pen xPen = new Pen(Color.White,2))
							{
								e.Graphics.DrawLine(xPen,tabRect.X+tabRect.Width-16,6,tabRect.X + tabRect.Width - 6,14);
								e.Graphics.DrawLine(xPen,tabRect.X+tabRect.Width-16,14,tabRect.X + tabRect.Width - 6,6);
							}
						}
						finally
						{
						    if (tabBrush != null) tabBrush.Dispose();
						}
						tabPath.Dispose();
					}

					// Every page must be a TabPageEx; any other page type throws
					// InvalidCastException here.
					TabPageEx tp = (TabPageEx)TabPages[i];
					{  
						string title = tp.Text; 
						using (StringFormat drawFormat = new StringFormat())
						using (SolidBrush titleBrush = new SolidBrush(tp.ForeColor))
						{
							drawFormat.Alignment = StringAlignment.Center;
							// Title is centred horizontally within the tab rectangle.
							e.Graphics.DrawString(title, this.Font, titleBrush, tabRect, drawFormat);
					
							// The page image is drawn 5 px in from the tab's left edge at y 3.
							if (tp.Image != null) 
								e.Graphics.DrawImage(tp.Image, tabRect.X + 5, 3);
						}
					}
				}
			} 
		}

		/// <summary>
		/// A mouse button event handler overrided to detect close button hits
		/// </summary>
		/// <param name="e">see MSDN</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only the selected tab's close box responds, and never in the designer.
			if (!DesignMode && SelectedIndex >= 0)
			{  
				RectangleF rc = GetTabRect(SelectedIndex);
				// Hit area is the drawn close box, 18 px left of the tab's right edge at y 4; a 20 px
				// tab gives a 17 by 15 area.
				rc = new RectangleF (rc.X+rc.Width-18,4,rc.Height-3,rc.Height-5);
				Point p = new Point(e.X,e.Y);
				if (rc.Contains(p))
					if (OnClose!=null)
					{
						// The handler receives the selected index and decides whether to remove
						// the page.
						OnClose(this, new CloseEventArgs(SelectedIndex));
					}
			}  
		}
	}
}
