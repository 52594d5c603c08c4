/*
 * Closes the bill payment form by opening the main page inside the same MDI parent, maximized and
 * without window buttons.
 */
using System;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmBillPayment : System.Windows.Forms.Form
    {
        #region Event Handlers

        private void cmdClose_Click(object sender, EventArgs e)
        {
            var mainPage = new frmMainPage();
            // Stores the main page's lowercased name in frmMenu.frmLoaded before the page is
            // shown.
            frmMenu.frmLoaded = mainPage.Name.ToLower();
            mainPage.MdiParent = this.MdiParent;
            mainPage.ControlBox = false;
            mainPage.MaximizeBox = false;
            mainPage.MinimizeBox = false;
            mainPage.WindowState = FormWindowState.Maximized;
            mainPage.Show();
            this.Close();
        }

        private void txtFCP1_TextChanged(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
