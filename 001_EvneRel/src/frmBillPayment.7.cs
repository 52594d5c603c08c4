using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmBillPayment : Form
    {
    }
}
