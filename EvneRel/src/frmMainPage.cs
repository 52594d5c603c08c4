/*
 * A form holding only a bold "Welcome" title, built by InitializeComponent.
 */
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmMainPage : Form
    {
        public frmMainPage()
        {
            InitializeComponent();
        }
    }
}
