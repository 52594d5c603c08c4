/*
 * Shows an about window whose label reads the product name and version.
 */
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmAbout : Form
    {
        public frmAbout()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates lblTitle and sets its placeholder
            // text.
            lblTitle.Text = Application.ProductName + " " + Application.ProductVersion;
        }
    }
}
