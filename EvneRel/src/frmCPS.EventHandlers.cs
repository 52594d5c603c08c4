/*
 * Handles the close button by opening a new main page form as a maximized, buttonless child of the
 * same MDI parent.
 */
using System;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmCPS : System.Windows.Forms.Form
    {
        #region Event handler
        private void cmdClose_Click(object sender, EventArgs e)
        {
            frmMainPage mainPage = new frmMainPage();
            // Records the new form's lowercased name in frmMenu.frmLoaded before it is shown.
            frmMenu.frmLoaded = mainPage.Name.ToLower();
            // Gives the new form the same MDI container as this form.
            mainPage.MdiParent = this.MdiParent;
            mainPage.ControlBox = false;
            mainPage.MaximizeBox = false;
            mainPage.MinimizeBox = false;
            mainPage.WindowState = FormWindowState.Maximized;
            mainPage.Show();
        }
        #endregion
    }
}
