/*
 * Extends a WinForms tab page with settable link, site id and image values and a padded header
 * text. Both constructors create the component container, and the one taking an IContainer also
 * registers the page in it.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DorreVia;

namespace galnonia
{
	/// <summary>
	/// Tab page that carries a site link, site id and image.
	/// </summary>
	public class TabPageEx : System.Windows.Forms.TabPage
	{
		
		private System.ComponentModel.Container components;	
		private string strLink;
        private int intIdSite;
        private Image img;

		public TabPageEx(IContainer container)
		{
			// Registering with the container ties this page's disposal to that container.
			container.Add(this);
			InitializeComponent();
		}
        public TabPageEx()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code
		private void InitializeComponent()
		{
		     this.components = new System.ComponentModel.Container();		
		}
        #endregion


        // PUBLIC PROPERTIES -------------------------------------

        // paginate header
        public override string Text
        {
            // The getter pads with trailing spaces while the setter stores the value as given, so
            // writing back a value read here adds the padding again each time.
            get { return base.Text + "                    "; }
            set { base.Text = value; }
        }
        public Image Image
        {
            get { return img; }
            set { img = value; }
        }
        // site link
        public string Link
        {
            get { return strLink; }
            set { strLink = value; }
        }

        public int IdSite
        {
            get { return intIdSite; }
            set { intIdSite = value; }
        }
    }

}
