/*
 * A Windows Forms screen for preparing OSPOS output from an Excel workbook, plus helpers that
 * encrypt text in code page 1252 through clsCom. Choosing a workbook resets the read state
 * (ReadError, StatusMessage, OutputName, dtCompany) and then checks its CompanyInfo tab with
 * CheckExcelTab. Generate is enabled only when that check passes, no read errors were counted and
 * an output path is filled in. The encryption path runs from EncryptOSPOSFile to EncryptText,
 * which leaves a byte-sum checksum in the chksum field. Load must run first, because it hides the
 * status label and disables Generate.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmOSPOS : Form
    {
        public frmOSPOS()
        {
            InitializeComponent();
        }

        Microsoft.Office.Interop.Excel.Application xlsApp;
        Workbook xlsWB;
        Sheets xlsWSs;
        Worksheet thisSheet;
        Microsoft.Office.Interop.Excel.Range xlsRange;

        //Variables
        List<string> txtvalue = new List<string>();
        List<string> fieldname = new List<string>();
        List<bool> needvalidate = new List<bool>();
        List<bool> mandatorycheck = new List<bool>();
        List<string> datatype = new List<string>();
        List<bool> onlypositive = new List<bool>();
        List<bool> needformat = new List<bool>();
        List<bool> needconvert = new List<bool>();
        List<string> dataformat = new List<string>();
        List<bool> validatelength = new List<bool>();
        List<int> fieldlength = new List<int>();
        List<bool> truncate = new List<bool>();
        List<string> regexPattern = new List<string>();

        List<string> strvalue = new List<string>();
        List<int> strlength = new List<int>();
        List<char> strpattern = new List<char>();
        List<string> strpadding = new List<string>();
        List<bool> strpadspace = new List<bool>();

        private DateTime ConvertDate = new DateTime();
        private DateTime PaymentDate = new DateTime();

        private FileInfo ExcelFile;
        private DirectoryInfo OutputFolder;
        private string StatusMessage;

        private string OutputPath = string.Empty;
        private string OutputName = string.Empty;
        private int ReadError = 0;
        private int ExcelError = 0;
        private StringBuilder strReadErr;
        private StringBuilder strExcelErr;
        private StringBuilder strDetail;
        int TotalCount = 0;
        long TotalAmount = 0;

        /// <summary>
        /// Holds the plain-text byte sum from the last EncryptOSPOSFile call. displayencoding
        /// declares its own local of the same name, so it never changes this field.
        /// </summary>
        long chksum = 0;

        System.Data.DataTable dtCompany;
        System.Data.DataTable dtOSPOS;
        bool CompanyTab = false;
        string checktab = string.Empty;

        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button cmdBrowseFolder;
        private System.Windows.Forms.TextBox txtOutputPath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblOrgCode;
        private System.Windows.Forms.ComboBox comboCompanyCode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button cmdBrowseFile;
        private System.Windows.Forms.TextBox txtInputFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker dtpPaymentDate;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.Button cmdGenerate;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.CheckBox chkReport;
        private System.Windows.Forms.CheckBox chkEncryption;
        private System.Windows.Forms.Label lblStatus;

        private void displayencoding()
        {
            string EncryptionKey = @"abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!@#$%^&*()_-+={[}]:;""'<,>.?/~`|\";
            EncryptionKey = @"abcdefghijklmnopqrstuvwxyz1234567890";

            // This local hides the chksum field, so the round trip below leaves the form's
            // checksum as it was.
            long chksum = 0;

            // Shows the encrypted text and then the result of decrypting it again, each in its own
            // message box, both in code page 1252.
            string getText = EncryptText(EncryptionKey, out chksum, Encoding.GetEncoding(1252));
            MessageBox.Show(getText);

            getText = DecryptOSPOSText(getText, out chksum, Encoding.GetEncoding(1252));
            MessageBox.Show(getText);

        }

        /// <summary>
        /// Encrypts the upload file in place with EncryptText, in its code page 1252, and keeps
        /// the plain text's checksum in chksum. A file that does not exist is left alone and
        /// gives false.
        /// </summary>
        private bool EncryptOSPOSFile(string _filepath, string _filename)
        {
            string fullpath = Path.Combine(_filepath, _filename);
            if (!File.Exists(fullpath)) return false;
            try
            {
                Encoding _oriencoding = Encoding.GetEncoding(1252);
                // The read and the encryption both finish before anything is written, so an
                // exception in either of them leaves the file unchanged and is reported through
                // StatusMessage.
                string _encrypted = EncryptText(File.ReadAllText(fullpath, _oriencoding), out chksum, _oriencoding);
                File.WriteAllText(fullpath, _encrypted, _oriencoding);
            }
            catch (Exception e)
            {
                StatusMessage = "Unexpected Error: " + e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The checksum is the sum of the plain text's bytes, so EncryptText and DecryptOSPOSText
        /// give the same checksum for the same text.
        /// </summary>
        private string EncryptText(string _data, out long _checksum, Encoding _oriencoding)
        {
            _checksum = 0;
            // Each byte is added as an unsigned value, for example "AB" gives 65 + 66 = 131. The
            // sum depends on the encoding that is passed in, so both sides must use the same one.
            foreach (byte b in _oriencoding.GetBytes(_data)) _checksum += b;
            return clsCom.EncryptData(_data, _oriencoding);
        }

        private string DecryptOSPOSText(string _data, out long _checksum, Encoding _oriencoding)
        {
            // Decrypts first and sums afterwards, so the checksum describes the recovered plain
            // text and not the cipher text.
            string _text = clsCom.DecryptData(_data, _oriencoding);
            _checksum = 0;
            foreach (byte b in _oriencoding.GetBytes(_text)) _checksum += b;
            return _text;
        }

        private void ShowStatus(string _message)
        {
            // Load hides the label, so each message turns it back on before setting its text.
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }

        private void frmOSPOS_Load(object sender, EventArgs e)
        {
            lblStatus.Visible = false;

            this.Text = "OSPOS";
            lblTitle.Text = "OSPOS";
            frmMenu.ApplyTheme(this);

            // Output goes by default into an Output folder under the program's startup folder.
            OutputPath = System.Windows.Forms.Application.StartupPath + "\\Output";

            // Generate stays off until a browsed workbook passes validation.
            cmdGenerate.Enabled = false;
            lblOrgCode.Text = string.Empty;

            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            // Only .xls and .xlsx files are offered in the picker.
            openFileDialog1.Filter = "Excel File(*.xls,*.xlsx)|*.xls;*.xlsx";

            string fileName = "test1 - Copy.txt";
            string filePath = @"D:\CALDANO\CALDANO BizConverter\Code\OSPOS Encryption";

            EncryptOSPOSFile(filePath, fileName);
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            frmMainPage mainPage = new frmMainPage();
            // Records the new page's name in lower case in frmMenu.frmLoaded before it is shown as
            // a maximized child of the same MDI parent.
            frmMenu.frmLoaded = mainPage.Name.ToLower();
            mainPage.MdiParent = this.MdiParent;
            mainPage.ControlBox = false;
            mainPage.MaximizeBox = false;
            mainPage.MinimizeBox = false;
            mainPage.WindowState = FormWindowState.Maximized;
            mainPage.Show();
        }

        private void cmdBrowseFile_Click(object sender, EventArgs e)
        {
            ShowStatus(_message: "Browsing File");
            lblOrgCode.Text = string.Empty;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (openFileDialog1.CheckFileExists)
                {
                    ShowStatus(_message: "Reading Company Info");


                    // The timestamp goes down to the second, so two workbooks chosen within the
                    // same second get the same OutputName.
                    ConvertDate = DateTime.Now;
                    // A new error buffer, together with ReadError reset to zero below, keeps
                    // errors from an earlier workbook out of this read.
                    strReadErr = new StringBuilder();
                    OutputName = "OSPOS" + ConvertDate.ToString(@"yyyyMMddHHmmss");

                    txtInputFile.Text = openFileDialog1.FileName;

                    ExcelFile = new FileInfo(openFileDialog1.FileName);
                    StatusMessage = string.Empty;
                    ReadError = 0;

                    // A fresh three-column table is built for every browse, so no rows from an
                    // earlier workbook are carried over into CheckExcelTab.
                    dtCompany = new System.Data.DataTable();

                    dtCompany.Columns.Add("COMPNAME");
                    dtCompany.Columns.Add("SPONNAME");
                    dtCompany.Columns.Add("SPONCODE");

                    List<string> checktabs = new List<string>();
                    checktabs.Add("CompanyInfo");


                    ShowStatus(_message: "Validating Company Info");
                    // A false result means the workbook does not match the template. The reason
                    // comes back through StatusMessage, and Generate is disabled so that nothing
                    // read from an earlier workbook can be generated.
                    if (!CheckExcelTab(checktabs, dtCompany, out StatusMessage))
                    {
                        cmdGenerate.Enabled = false;
                        ReadError++;
                        // Adds a log entry with the running error number, the workbook name,
                        // checktab, "0" and the template message, and writes the log before the
                        // user is warned.
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, checktab, "0", StatusMessage);
                        OutputLog(LogPath, OutputName);

                        MessageBox.Show(StatusMessage, "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        return;
                    }

                    // ReadError was reset before validation, so a count above zero here comes only
                    // from this workbook. In that case Generate is not turned on and the log is
                    // written.
                    if (ReadError > 0)
                    {
                        OutputLog(LogPath, OutputName);

                        MessageBox.Show("There is few errors detected. Please check log file.", "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // With no output path yet, Generate stays off even for a valid workbook.
                        if (!string.IsNullOrEmpty(txtOutputPath.Text))
                        {
                            cmdGenerate.Enabled = true;
                        }
                    }


                    ShowStatus(_message: "Finished Validating");
                }
            }
        }
    }
}
