using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using EvneRel.Properties;

namespace EvneRel
{
    public partial class frmMenu : Form
    {
        // Summary :
        // The name of the form that was opened last

        public static string frmLoaded;

        /// <summary>
        /// Supplies the font that DrawCustomStatusBarPanel draws panel text with.
        /// </summary>
        public StatusBar statusbarmain;

        /// <summary>
        /// Settings made after InitializeComponent override the designer's, and the FormClosing
        /// handler is attached here rather than in the designer.
        /// </summary>
        public frmMenu()
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = true;
            this.FormClosing += new FormClosingEventHandler(frmMenu_FormClosing);
        }

        /// <summary>
        /// Application.Exit closes forms with CloseReason.ApplicationExitCall, so
        /// frmMenu_FormClosing does not ask a second time after a Yes here.
        /// </summary>
        private void ExitMenu_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure want to exit?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Only a user-initiated close, such as the title bar X or Alt+F4, prompts, and answering
        /// No sets Cancel to keep the window open. Other reasons pass through without a prompt.
        /// </summary>
        private void frmMenu_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Returns at once on shutdown so a modal prompt cannot hold up Windows logging off.
            if (e.CloseReason == CloseReason.WindowsShutDown) return;

            // Confirm user wants to close
            if (e.CloseReason == CloseReason.UserClosing)
            {
                switch (
                   MessageBox.Show(this, "Do You Want To Close This Application?", "Exit",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    case DialogResult.No:
                        {
                            e.Cancel = true;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Owner-draw handler for a StatusBar panel. It fills the panel with AliceBlue, then draws
        /// the panel text right-aligned and vertically centred in RGB 255,156,145, using
        /// statusbarmain's font.
        /// </summary>
        private void DrawCustomStatusBarPanel(object sender, StatusBarDrawItemEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.AliceBlue, e.Bounds);
            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Far;
            SolidBrush myBrush = new SolidBrush(Color.FromArgb(255, 156, 145));
            e.Graphics.DrawString(e.Panel.Text, statusbarmain.Font, myBrush, new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height), sf);
        }

        /// <summary>
        /// Captions from MenuLink replace the designer's menu texts at load, so labels are edited
        /// in MenuLink. JomPayMenu is not reassigned and keeps its designer caption.
        /// </summary>
        private void frmMenu_Load(object sender, EventArgs e)
        {
            this.Text = "CALDANO BizConverter";

            BulkPaymentEmailMenu.Text = MenuLink.BulkPaymentWithEmail;
            BulkPaymentNoEmailMenu.Text = MenuLink.BulkPaymentWithoutEmail;
            BulkPaymentEncryptionMenu.Text = MenuLink.BulkPaymentEncryption;
            StatutoryMenu.Text = MenuLink.StatutaryPayments;
            BulkTTMenu.Text = MenuLink.BulkTT;
            OSPOSMenu.Text = MenuLink.OSPOS;
            DirectDebitMenu.Text = MenuLink.DirectDebitCALDANO;
            FPXMenu.Text = MenuLink.DirectDebitCIMBFPX;
            GSTMenu.Text = MenuLink.GST;
            BillPaymentMenu.Text = MenuLink.BillPayment;
            CPSMenu.Text = MenuLink.CPS;

            var yr = DateTime.Now.Year;
            toolStripStatusLabel5.Text = @"All rights reserved. Copyright © " + yr;
            // Same red as SetStatusBar and the ApplyTheme button colour.
            statusStrip1.BackColor = Color.FromArgb(220, 36, 31);
            statusStrip1.ForeColor = Color.White;

            // frmMainPage is the first child shown, and frmLoaded starts as its lowercased name.
            frmMainPage newMainForm = new frmMainPage();
            frmLoaded = newMainForm.Name.ToLower();

            // MdiParent is set before Show so the child opens inside this container. With
            // ControlBox off and the Maximized state, the child fills the client area without
            // window buttons.
            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();

        }

        /// <summary>
        /// Shown modally, so the menu window is blocked until the about box closes.
        /// </summary>
        private void HelpMenu_Click(object sender, EventArgs e)
        {
            frmAbout frmAbout = new frmAbout();
            frmAbout.MaximizeBox = false;
            frmAbout.MinimizeBox = false;
            frmAbout.StartPosition = FormStartPosition.CenterScreen;
            frmAbout.ShowDialog();
        }

        /// <summary>
        /// Copies the template workbook from the Resources folder under the executable's directory
        /// to the desktop without overwriting, then opens the copy with Excel. If the source is
        /// missing, File.Copy throws and Excel is not started.
        /// </summary>
        private void GetTemplateMenu_Click(object sender, EventArgs e)
        {
            // Suffix counter, starting at 1 so the first renamed copy ends in "(1)".
            int iter = 1;
            //sSource is address of the Template, we can link it directly to the source file itself
            string sSource = System.IO.Path.Combine(Application.StartupPath, @"Resources\CALDANO_BizConverter_v0.1.xls");

            //sDestination is where the user's local address will be pointing to bring the Template to his/her destop
            string sDestination = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "CALDANO_BizConverter_v0.1.xls");

            //--just incase there has same name file. this will change the file name.
            //--before this, must check if currently the file is exist or not, failure to do that will give an error during copy.
            string FileName = Path.GetFileNameWithoutExtension(sSource);
            // FileName and Extension come from the source path, so renamed copies keep the
            // template's base name and .xls extension.
            string Extension = System.IO.Path.GetExtension(sSource);

            // Tries suffixes in order until a free name is found. With the plain name and "(1)"
            // already on the desktop, the loop tests CALDANO_BizConverter_v0.1(1).xls and stops at
            // CALDANO_BizConverter_v0.1(2).xls.
            while (File.Exists(sDestination))
            {
                //If sDestination exists, change the file name first cause we don't want overwrite
                string numberedFileName = String.Format("{0}({1})", FileName, iter++);
                sDestination = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), numberedFileName + Extension);
            }

            // The target did not exist when last checked, so this non-overwriting File.Copy
            // overload does not meet a name clash from the desktop's earlier files.
            File.Copy(sSource, sDestination);

            Process p = new Process();
            p.StartInfo.FileName = "Excel.exe";
            // The path is quoted so a desktop path containing spaces reaches Excel as one
            // argument.
            p.StartInfo.Arguments = "\"" + sDestination + "\"";
            p.Start();
        }

        /// <summary>
        /// Each module handler builds a new child on every click. Nothing here reuses or closes a
        /// child already open, so repeated clicks open further instances on top.
        /// </summary>
        private void AutoPayMenu_Click(object sender, EventArgs e)
        {
            frmBulkPaymentEmail newMainForm = new frmBulkPaymentEmail();
            // Overwritten with the newest child's lowercased name, so it reflects the last module
            // opened, not necessarily the one in front.
            frmLoaded = newMainForm.Name.ToLower();

            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        /// <summary>
        /// Same child-opening steps as AutoPayMenu_Click, for the Bulk TT item.
        /// </summary>
        private void BulkTTMenu_Click(object sender, EventArgs e)
        {
            frmBulkTT newMainForm = new frmBulkTT();
            frmLoaded = newMainForm.Name.ToLower();

            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        private void DirectDebitMenu_Click(object sender, EventArgs e)
        {
            frmDirectDebit newMainForm = new frmDirectDebit();
            frmLoaded = newMainForm.Name.ToLower();

            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        private void FPXMenu_Click(object sender, EventArgs e)
        {
            frmFPX newMainForm = new frmFPX();
            frmLoaded = newMainForm.Name.ToLower();

            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        private void OSPOSMenu_Click(object sender, EventArgs e)
        {
            frmOSPOS newMainForm = new frmOSPOS();
            frmLoaded = newMainForm.Name.ToLower();

            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        /// <summary>
        /// Bound to StatutoryMenu in the designer under this spelling, so renaming it means
        /// updating the Click wiring too.
        /// </summary>
        private void SatutoryMenu_Click(object sender, EventArgs e)
        {
            frmStatutory newMainForm = new frmStatutory();
            frmLoaded = newMainForm.Name.ToLower();

            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        /// <summary>
        /// Opens the same child type as BulkPaymentEncryptionMenu_Click, with identical settings.
        /// </summary>
        private void AutopayEncryptMenu_Click(object sender, EventArgs e)
        {
            frmBulkPaymentEncrypt newMainForm = new frmBulkPaymentEncrypt();
            frmLoaded = newMainForm.Name.ToLower();

            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        /// <summary>
        /// Wired to BulkPaymentNoEmailMenu and opens frmBulkPaymentNoEmail.
        /// </summary>
        private void AutopayPayrollMenu_Click(object sender, EventArgs e)
        {
            frmBulkPaymentNoEmail newMainForm = new frmBulkPaymentNoEmail();
            frmLoaded = newMainForm.Name.ToLower();

            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        #region Menu Settings Link

        /// <summary>
        /// Captions applied to the module menu in frmMenu_Load. An "&amp;" marks the following
        /// letter as the Alt access key and is not displayed.
        /// </summary>
        public static class MenuLink
        {
            //summary:
            //link description for menu settings
            public const string BulkPaymentWithEmail = "Bulk Payments - &With Email";
            public const string BulkPaymentWithoutEmail = "Bulk Payments - With&out Email";
            public const string BulkPaymentEncryption = "Bulk Payments &Encryption";
            public const string StatutaryPayments = "&Statutory Payments";
            public const string BulkTT = "Bulk &Telegraphic Transfers";
            public const string DirectDebitCALDANO = "&Direct Debit - CALDANO";
            public const string DirectDebitCALDANOMandate = "Direct Debit - CALDANO (&Mandate)";
            public const string DirectDebitCALDANOBillig = "Direct Debit - CALDANO (&Billing)";
            public const string DirectDebitCIMBFPX = "Direct Debit - CALDANO (&FPX)";
            public const string OSPOS = "&OSPOS";
            public const string BillPayment = "Bulk Bill &Payment";
            public const string GST = "&GST Manager";
            public const string CPS = "&Choice Payment Service (CPS)";
        }

        /// <summary>
        /// Worksheet names without "&amp;" markers. Several match a MenuLink caption once its
        /// "&amp;" is dropped, but the FPX entry reads Paynet DD instead.
        /// </summary>
        public static class SheetName
        {
            //summary:
            //link description for excel sheet
            public const string BulkPaymentWithEmail = "Bulk Payments - With Email";
            public const string BulkPaymentWithoutEmail = "Bulk Payments - Without Email";
            public const string BulkPaymentEncryption = "Bulk Payments Encryption";
            public const string StatutaryPayments = "Statutory Payments";
            public const string BulkTT = "Bulk Telegraphic Transfers";
            public const string DirectDebitCALDANO = "Direct Debit - CALDANO";
            public const string DirectDebitCALDANOMandate = "Direct Debit - CALDANO (Mandate)";
            public const string DirectDebitCALDANOBillig = "Direct Debit - CALDANO (Billing)";
            public const string DirectDebitCIMBFPX = "Direct Debit - CALDANO (Paynet DD)";
            public const string OSPOS = "OSPOS";
            public const string CompanyInfo = "CompanyInfo";
            public const string ReadMe = "ReadMe";
            public const string BNMCode = "BNM Code";
            public const string CountryCode = "Country Code";
            public const string FPXBuyerBankIDListing = "Paynet DD Buyer Bank ID Listing";
            public const string BillPayment = "Bulk Bill Payment";
            public const string GST = "GST Manager";
            public const string CPS = "CPS";
            public const string CPSLabel = "Choice Payment Service (CPS)";

            public const string BillerName = "Biller Name";

            /// <summary>
            /// JomPay has a sheet name here but no MenuLink entry.
            /// </summary>
            public const string JomPay = "JomPAY Payment";
        }

        #endregion

        /// <summary>
        /// Collects child controls depth-first into list, adding each control before its own
        /// children. It descends only into controls whose exact type is Panel, so controls inside a
        /// GroupBox, a TabControl or a Panel subclass such as FlowLayoutPanel are not collected.
        /// </summary>
        public static void GetAllControl(Control c, List<Control> list)
        {
            foreach (Control ctrl in c.Controls)
            {
                list.Add(ctrl);
                if (ctrl.GetType() == typeof(Panel))

                    GetAllControl(ctrl, list);
            }
        }

        /// <summary>
        /// Sets f to white and paints every collected control whose exact type is Button red with
        /// white text. Button subclasses and buttons outside the Panel chain keep their colours.
        /// </summary>
        public static void ApplyTheme(Control f)
        {
            f.BackColor = Color.White;
            List<Control> allControls = new List<Control> { };
            GetAllControl(f, allControls);
            foreach (Control c in allControls)
            {
                if (c.GetType() == typeof(Button))
                {
                    c.BackColor = Color.FromArgb(220, 36, 31);
                    c.ForeColor = Color.White;
                }
            }
        }

        /// <summary>
        /// Applies the status strip's red and white to any control, matching frmMenu_Load.
        /// </summary>
        public static void SetStatusBar(Control c)
        {
            c.BackColor = Color.FromArgb(220, 36, 31);
            c.ForeColor = Color.White;
        }

        /// <summary>
        /// Opens the terms dialog from the status label, whose "&amp;&amp;" text shows a single
        /// ampersand.
        /// </summary>
        private void toolStripStatusLabel1_Click(object sender, EventArgs e)
        {
            frmTermCondition frmTermCondition = new frmTermCondition();
            frmTermCondition.MaximizeBox = false;
            frmTermCondition.MinimizeBox = false;
            frmTermCondition.StartPosition = FormStartPosition.CenterScreen;
            frmTermCondition.ShowDialog();
        }

        /// <summary>
        /// Wired to the encryption item in the designer.
        /// </summary>
        private void BulkPaymentEncryptionMenu_Click(object sender, EventArgs e)
        {
            frmBulkPaymentEncrypt newMainForm = new frmBulkPaymentEncrypt();
            frmLoaded = newMainForm.Name.ToLower();

            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        private void BillPaymentMenu_Click(object sender, EventArgs e)
        {
            frmBillPayment newMainForm = new frmBillPayment();
            frmLoaded = newMainForm.Name.ToLower();
            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        /// <summary>
        /// GSTMenu's caption becomes "&amp;GST Manager" at load.
        /// </summary>
        private void GSTMenu_Click(object sender, EventArgs e)
        {
            frmGST newMainForm = new frmGST();
            frmLoaded = newMainForm.Name.ToLower();
            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        /// <summary>
        /// The designer caption "Cheque Print Service (&amp;CPS)" is replaced at load by
        /// MenuLink.CPS.
        /// </summary>
        private void CPSMenu_Click(object sender, EventArgs e)
        {
            frmCPS newMainForm = new frmCPS();
            frmLoaded = newMainForm.Name.ToLower();
            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }

        /// <summary>
        /// JomPayMenu keeps its designer caption "JomPAY Payment", which matches SheetName.JomPay.
        /// </summary>
        private void JomPayMenu_Click(object sender, EventArgs e)
        {
            frmJomPay newMainForm = new frmJomPay();
            frmLoaded = newMainForm.Name.ToLower();
            newMainForm.MdiParent = this;
            newMainForm.ControlBox = false;
            newMainForm.MaximizeBox = false;
            newMainForm.MinimizeBox = false;
            //determine main form width
            newMainForm.WindowState = FormWindowState.Maximized;
            newMainForm.Show();
        }
    }
}
