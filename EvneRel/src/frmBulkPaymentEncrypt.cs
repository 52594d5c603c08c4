/*
 * A Windows Forms screen that lets a user pick a text file and pass it to clsCom.EncryptFile, then
 * reports the outcome. Load hides the status label, sets up the file dialog and disables Encrypt.
 * Browse stores the chosen file in fi, resets per-file state and enables Encrypt. Encrypt checks
 * the selection again, splits the path into folder and name for the helper, and shows the result
 * in a message box and the status label. Close opens a fresh main page in the same MDI parent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Data.OleDb;
using Excel = Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public class frmBulkPaymentEncrypt : Form
    {
        /// <summary>
        /// Set to the current time each time a file is picked in the browse handler.
        /// </summary>
        private DateTime ConvertDate;
        private System.Text.StringBuilder strErr;
        /// <summary>
        /// OutputPath and OutputName hold the selected file's folder and bare file name; both are
        /// filled just before the encryption call.
        /// </summary>
        private string OutputPath;
        private string OutputName;
        /// <summary>
        /// Cleared on each browse and overwritten by the helper's out message during encryption.
        /// </summary>
        private string StatusMessage;
        private int errCount;
        /// <summary>
        /// Stays null until the first accepted browse; the encrypt handler tests it for null before
        /// reading FullName.
        /// </summary>
        private FileInfo fi;

        private Button cmdBrowseFile;
        private TextBox txtInputFile;
        private Label label2;
        private Label lblTitle;
        private Button cmdClose;
        private Button cmdEncrypt;
        private OpenFileDialog openFileDialog1;
        private Label lblStatus;
        private IContainer components = null;

        public frmBulkPaymentEncrypt()
        {
            InitializeComponent();

            
        }

        private void readfile(string path)
        {
            //Sample Only
            if (File.Exists(path))
            {
                string[] lines = File.ReadAllLines(path);
            }
        }

        /// <summary>
        /// Every status update goes through here; the label must be made visible because Load hides
        /// it.
        /// </summary>
        private void ShowStatus(string _message)
        {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }

        private void frmBulkPaymentEncrypt_Load(object sender, EventArgs e)
        {
            // Hidden until the first ShowStatus call, so the designer text "label1" is never
            // shown.
            lblStatus.Visible = false;

            // These titles replace the designer default "BulkPaymentEncrypt".
            this.Text = "Bulk Payments Encryption";
            lblTitle.Text = "Bulk Payments Encryption";

            frmMenu.ApplyTheme(this);

            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            // The filter string pairs a description with a pattern, separated by "|", so the
            // dialog lists only .txt files.
            openFileDialog1.Filter = "Text File(*.txt)|*.txt";
            // Encrypt stays disabled until a file has been picked.
            cmdEncrypt.Enabled = false;
        }

        private void cmdBrowseFile_Click(object sender, EventArgs e)
        {
            ShowStatus("Browsing File");

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // CheckFileExists is a dialog setting that defaults to true, not a check of this
                // particular file; the real check happens again before encrypting.
                if (openFileDialog1.CheckFileExists)
                {
                    // A new selection resets the per-file state so nothing carries over from the
                    // previous file.
                    ConvertDate = DateTime.Now;
                    strErr = new StringBuilder();

                    txtInputFile.Text = openFileDialog1.FileName;
                    fi = new FileInfo(openFileDialog1.FileName);

                    StatusMessage = string.Empty;
                    errCount = 0;
                    cmdEncrypt.Enabled = true;
                }                
            }
            // Runs even when the dialog is cancelled, so the label reads "File Selected" after a
            // cancel too.
            ShowStatus("File Selected");
        }

        private void cmdExit_Click(object sender, EventArgs e)
        {
            // Closing opens a new main page in the same MDI parent; this form itself stays open.
            frmMainPage mainPage = new frmMainPage();

            // Records the lowercased name of the form now loaded; ToString on a string returns the
            // same text.
            frmMenu.frmLoaded = mainPage.Name.ToLower().ToString();
            mainPage.MdiParent = this.MdiParent;
            mainPage.ControlBox = false;
            mainPage.MaximizeBox = false;
            mainPage.MinimizeBox = false;
            // The new page fills the MDI parent and has no control box, so the user cannot
            // minimise or close it from its title bar.
            mainPage.WindowState = FormWindowState.Maximized;

            mainPage.Show();
        }

        private void cmdEncrypt_Click(object sender, EventArgs e)
        {
            // Short-circuit order matters: when fi is null the left operand is already true, so
            // File.Exists(fi.FullName) is never reached; the existence check repeats because the
            // file may be moved or deleted after browsing.
            if (!(!string.IsNullOrEmpty(txtInputFile.Text) && (fi != null)) || (File.Exists(fi.FullName) != true))
            {
                MessageBox.Show("Please select a valid file to proceed.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                txtInputFile.Focus();
                return;
            }
            else
            {                
                ShowStatus("Encrypting File");

                // Example: for C:\data\pay.txt, OutputPath becomes "C:\data" and OutputName
                // becomes "pay.txt".
                OutputPath = Path.GetDirectoryName(fi.FullName);
                OutputName = Path.GetFileName(fi.FullName);

                // The helper receives the file's own folder and name, so the encryption works on
                // the selected file where it lies; on failure StatusMessage holds the text shown
                // to the user.
                if (!clsCom.EncryptFile(OutputPath, OutputName, out StatusMessage))
                {
                    MessageBox.Show(StatusMessage, "Status Encrypt File", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                else
                {
                    MessageBox.Show("Success Encrypted File", "Status Encrypt File", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ShowStatus("Finished Encrypting");
                    // Disabled after success so the same file is not encrypted a second time;
                    // browsing a file enables it again.
                    cmdEncrypt.Enabled = false;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose and only when it
            // exists; the base class then releases the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, sets their layout and wires the three Click handlers and Load. The
        /// input text box is read-only, so a path can only come from the dialog. SuspendLayout and
        /// ResumeLayout group the layout work into one pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmdBrowseFile = new Button();
            this.txtInputFile = new TextBox();
            this.label2 = new Label();
            this.lblTitle = new Label();
            this.cmdClose = new Button();
            this.cmdEncrypt = new Button();
            this.openFileDialog1 = new OpenFileDialog();
            this.lblStatus = new Label();
            this.SuspendLayout();
            // 
            // cmdBrowseFile
            // 
            this.cmdBrowseFile.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cmdBrowseFile.Location = new Point(552, 50);
            this.cmdBrowseFile.Name = "cmdBrowseFile";
            this.cmdBrowseFile.Size = new Size(75, 25);
            this.cmdBrowseFile.TabIndex = 3;
            this.cmdBrowseFile.Text = "Browse";
            this.cmdBrowseFile.UseVisualStyleBackColor = true;
            this.cmdBrowseFile.Click += new EventHandler(this.cmdBrowseFile_Click);
            // 
            // txtInputFile
            // 
            this.txtInputFile.BackColor = SystemColors.InactiveCaption;
            this.txtInputFile.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtInputFile.Location = new Point(143, 51);
            this.txtInputFile.Name = "txtInputFile";
            this.txtInputFile.ReadOnly = true;
            this.txtInputFile.Size = new Size(399, 22);
            this.txtInputFile.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(13, 54);
            this.label2.Name = "label2";
            this.label2.Size = new Size(67, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "Input File :";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(201, 24);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "BulkPaymentEncrypt";
            // 
            // cmdClose
            // 
            this.cmdClose.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cmdClose.Location = new Point(426, 352);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new Size(75, 25);
            this.cmdClose.TabIndex = 4;
            this.cmdClose.Text = "&Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new EventHandler(this.cmdExit_Click);
            // 
            // cmdEncrypt
            // 
            this.cmdEncrypt.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cmdEncrypt.Location = new Point(552, 352);
            this.cmdEncrypt.Name = "cmdEncrypt";
            this.cmdEncrypt.Size = new Size(75, 25);
            this.cmdEncrypt.TabIndex = 5;
            this.cmdEncrypt.Text = "&Encrypt";
            this.cmdEncrypt.UseVisualStyleBackColor = true;
            this.cmdEncrypt.Click += new EventHandler(this.cmdEncrypt_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new Point(140, 108);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(45, 16);
            this.lblStatus.TabIndex = 18;
            this.lblStatus.Text = "label1";
            // 
            // frmBulkPaymentEncrypt
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(709, 389);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdEncrypt);
            this.Controls.Add(this.cmdBrowseFile);
            this.Controls.Add(this.txtInputFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblTitle);
            this.Name = "frmBulkPaymentEncrypt";
            this.Text = "BulkPaymentEncrypt";
            this.Load += new EventHandler(this.frmBulkPaymentEncrypt_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
