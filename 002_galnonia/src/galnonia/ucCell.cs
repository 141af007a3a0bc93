using System.Windows.Forms;

namespace galnonia
{
    /// <summary>
    /// The cell of an arb's details table that holds the typed-result boxes (txtHT1, txtHT2,
    /// txtFT1, txtFT2), their labels and the Explain button; ucArbDetails fills it and finds the
    /// boxes in it by name.
    /// </summary>
    public partial class ucCell : UserControl
    {
        public ucCell()
        {
            InitializeComponent();
        }
    }
}
