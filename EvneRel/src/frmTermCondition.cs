/*
 * A form holding only a bold "Terms & Conditions" title label.
 */
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmTermCondition : Form
    {
        public frmTermCondition()
        {
            InitializeComponent();
        }
    }
}
