/*
 * Pairs a three-state check box with a site image in a small user control that exposes the site id
 * and the check state. SiteBetCheck carries a key, a site id and a bet id, together with a Value
 * that callers can set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace galnonia
{
    public partial class CheckImage : UserControl
    {
        /// <summary>
        /// Holds -1 only until the constructor stores the site passed in.
        /// </summary>
        int intIdSite = -1;

        public CheckImage(Image img, int Site)
        {
            InitializeComponent();

            this.pictureBox1.Image = img;
            this.intIdSite = Site;
        }

        public int IdSite
        {
            get { return this.intIdSite; }
        }

        public CheckState CheckedState
        {
            get { return this.check.CheckState; }
            set { this.check.CheckState = value; }
        }
    }

    class SiteBetCheck
    {
        long key;
        int idsite = -1;
        int idbet = -1;

        /// <summary>
        /// Starts at -1 and changes only through the Value setter.
        /// </summary>
        int value = -1;

        SiteBetCheck()
        {
        }

        internal SiteBetCheck(long id, int intsite, int intidbet)
        {
            key = id;
            idsite = intsite;
            idbet = intidbet;
        }

        internal long Key
        {
            get { return key; }
        }

        internal int IdSite
        {
            get { return idsite; }
        }

        internal int IdBet
        {
            get { return idbet; }
        }

        internal int Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
