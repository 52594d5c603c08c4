/*
 * Lets a user pick an Excel workbook, an output folder, a payment date and a six-box security PIN,
 * then turns the workbook into a fixed-width text file framed by a header and a tailer record,
 * with an optional Excel report and a checksum step. Browsing a file resets the run state, builds
 * two empty two-column tables and checks that the required sheets exist. Browsing a folder records
 * where output goes. Generate checks its inputs in a fixed order, resets the counters, converts
 * the sheet, writes the file and runs the extras. Every failure raises errCount and is logged
 * through errorMessageExcel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using System.Security.Cryptography;

namespace EvneRel
{
    public partial class frmBulkPaymentEmail : Form
    {

        /// <summary>
        /// The Excel interop objects are held as fields, so every method of this partial class can
        /// reach the same application, workbook, sheet collection, current sheet and range.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application xlsApp;
        private Workbook xlsWB;
        private Sheets xlsWSs;
        private Worksheet thisSheet;
        private Range xlsRange;

        private FileInfo ExcelFile;
        private DirectoryInfo OutputFolder;
        private string _createSum = "java -Djava.net.preferIPv4Stack=true -Duser.timezone=GMT+8 -Dfile.encoding=UTF-8 -Xms128m -Xmx1024m -XX:+UseParallelGC -cp lib/ext.jar com.caldano.tbcb.tools.CreateChecksum";

        private string StatusMessage;
        private string OutputPath;
        private string OutputName;

        /// <summary>
        /// Both tables are rebuilt empty on every file browse, with two text columns each, so rows
        /// from an earlier workbook do not survive a new selection.
        /// </summary>
        private System.Data.DataTable dtBNM;
        private System.Data.DataTable dtCompany;

        System.Data.DataTable dtexcel;
        /// <summary>
        /// These lists are declared in matching sets, and most have an ext-suffixed twin of the
        /// same element type.
        /// </summary>
        List<string> excelrow = new List<string>();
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
        List<string> txtvalueext = new List<string>();
        List<string> fieldnameext = new List<string>();
        List<bool> needvalidateext = new List<bool>();
        List<bool> mandatorycheckext = new List<bool>();
        List<string> datatypeext = new List<string>();
        List<bool> onlypositiveext = new List<bool>();
        List<bool> needformatext = new List<bool>();
        List<bool> needconvertext = new List<bool>();
        List<string> dataformatext = new List<string>();
        List<bool> validatelengthext = new List<bool>();
        List<int> fieldlengthext = new List<int>();
        List<bool> truncateext = new List<bool>();
        List<string> regexPatternext = new List<string>();
        List<string> strvalue = new List<string>();
        List<int> strlength = new List<int>();
        List<char> strpattern = new List<char>();
        List<string> strpadding = new List<string>();
        List<bool> strpadspace = new List<bool>();
        List<int> strlengthext = new List<int>();
        List<char> strpatternext = new List<char>();
        List<string> strpaddingext = new List<string>();
        List<bool> strpadspaceext = new List<bool>();

        /// <summary>
        /// ConvertDate is stamped with the current time on both browse and generate and drives the
        /// output name. PaymentDate is the date the user picked, and it goes into the header.
        /// </summary>
        private DateTime ConvertDate;
        private DateTime PaymentDate;
        /// <summary>
        /// Both builders are recreated on each generate. strDetail is passed to CreateOutputFile as
        /// the body between the header and the tailer.
        /// </summary>
        private StringBuilder strReadErr;
        private StringBuilder strDetail; 

        /// <summary>
        /// Counts failures in the current run. Each new value numbers a logged entry, passed as
        /// text to errorMessageExcel, and any value above zero turns the summary into the failure
        /// message.
        /// </summary>
        private int errCount = 0;

        private int totalDetails = 0;

        /// <summary>
        /// This total is printed in the tailer, left-padded with zeros to 13 digits. The 64-bit
        /// type gives it far more range than a 32-bit int before it is formatted.
        /// </summary>
        private Int64 TotalAmount = 0;
        
        private string emailregex = "^[a-zA-Z0-9_.]+([-+.'][a-zA-Z0-9_.]+)*@[a-zA-Z0-9_.]+([-.][a-zA-Z0-9_.]+)*\\.[a-zA-Z0-9_.]+([-.][a-zA-Z0-9_.]+)*$";
        
        private bool encryptcheck = false;

        /// <summary>
        /// cmdGenerate_Click refuses to run unless both this flag and SetupTab are true, and it
        /// names the missing sheet in its message.
        /// </summary>
        bool BNMTab = false;

        bool SetupTab = false;

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtInputFile;
        private System.Windows.Forms.Button cmdBrowseFile;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboCompanyCode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtOutputPath;
        private System.Windows.Forms.Button cmdBrowseFolder;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button cmdGenerate;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.DateTimePicker dtpPaymentDate;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblOrgCode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox chkExcelReport;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFCP1;
        private System.Windows.Forms.TextBox txtFCP6;
        private System.Windows.Forms.TextBox txtFCP5;
        private System.Windows.Forms.TextBox txtFCP4;
        private System.Windows.Forms.TextBox txtFCP3;
        private System.Windows.Forms.TextBox txtFCP2;

        private System.ComponentModel.IContainer components = null;

        public frmBulkPaymentEmail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The status label starts hidden on load and becomes visible with the first message shown
        /// here.
        /// </summary>
        private void ShowStatus(string _message)
        {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }

        /// <summary>
        /// Prepares the dialogs, sets the title from sheetname and sets the date limits, and leaves
        /// Generate disabled until a file and a folder have both been chosen.
        /// </summary>
        private void frmBulkPayEmail_Load(object sender, EventArgs e)
        {
            lblStatus.Visible = false;

            this.Text = sheetname;
            lblTitle.Text = sheetname;
            frmMenu.ApplyTheme(this);

            string test = clsCom.EncryptData("0123111ABC Sdn Bhd                             270320140000000000000000  |", Encoding.GetEncoding(1252));

            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "Excel File(*.xls,*.xlsx)|*.xls;*.xlsx";

            folderBrowserDialog1.RootFolder = Environment.SpecialFolder.Desktop;
            folderBrowserDialog1.ShowNewFolderButton = true;


            // The picker itself allows dates from 365 days back to 36500 days ahead. The tighter
            // rule, no earlier than one day back, is enforced only at generate time.
            dtpPaymentDate.MinDate = DateTime.Now - new TimeSpan(365, 0, 0, 0);
            dtpPaymentDate.MaxDate = DateTime.Now + new TimeSpan(36500, 0, 0, 0);

            // This is the default output location under the program folder. Generate replaces it
            // with the chosen folder whenever OutputFolder is set.
            OutputPath = System.Windows.Forms.Application.StartupPath + @"\Output";
            cmdGenerate.Enabled = false;
            lblOrgCode.Text = string.Empty;
        }
        
        /// <summary>
        /// Resets the run state for a newly chosen workbook, then checks that the "BNM Code" and
        /// "CompanyInfo" sheets are present before Generate can be enabled.
        /// </summary>
        private void cmdBrowse_Click(object sender, EventArgs e)
        {
            ShowStatus("Browsing File");
            lblOrgCode.Text = string.Empty;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (openFileDialog1.CheckFileExists == true)
                {
                    ShowStatus("Reading Company Info");
                    ConvertDate = DateTime.Now;
                    strReadErr = new StringBuilder();
                    // A fresh name is made here so a template failure can be logged before
                    // Generate ever runs. It is "AP" followed by the current time as a 14-digit
                    // yyyyMMddHHmmss stamp.
                    OutputName = "AP" + ConvertDate.ToString("yyyyMMddHHmmss");
                    txtInputFile.Text = openFileDialog1.FileName;
                    ExcelFile = new FileInfo(openFileDialog1.FileName);
                    StatusMessage = string.Empty;
                    errCount = 0;
                    dtBNM = new System.Data.DataTable();
                    dtBNM.Columns.Add("BNMCODE");
                    dtBNM.Columns.Add("BANKNAME");
                    dtCompany = new System.Data.DataTable();
                    dtCompany.Columns.Add("COMPNAME");
                    dtCompany.Columns.Add("ORGCODE");

                    List<string> sheetName = new List<string>();
                    sheetName.Add("BNM Code");
                    sheetName.Add("CompanyInfo");
                    ShowStatus("Validating Company Info");
                    // On a missing sheet, the failure is numbered, logged against row "0" and
                    // written to the log at once. The handler then returns without enabling
                    // Generate.
                    if (!CheckExcelTab(sheetName, out StatusMessage))
                    {
                        errCount++;
                        errorMessageExcel(errCount.ToString(), ExcelFile.Name, string.Empty, "0", StatusMessage);
                        OutputLog(LogPath, OutputName);

                        MessageBox.Show(StatusMessage, "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // errCount was reset to zero earlier in this handler, so any count here was
                    // recorded after the tab check started. Such errors only write the log and
                    // leave Generate as it was.
                    if (errCount > 0)
                    {
                        OutputLog(LogPath, OutputName);
                        MessageBox.Show("There is few errors detected. Please check log file."
                                    , "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // Generate is enabled here only if an output folder was already picked. If
                        // the folder is picked afterwards, cmdBrowseFolder_Click enables it
                        // instead.
                        if (!string.IsNullOrEmpty(txtOutputPath.Text))
                        {
                            cmdGenerate.Enabled = true;
                        }
                    }

                    ShowStatus("Finished Validating");
                }
            }
        }

        private void cmdBrowseFolder_Click(object sender, EventArgs e)
        {
            DialogResult result = folderBrowserDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                if (Directory.Exists(folderBrowserDialog1.SelectedPath))
                {
                    OutputFolder = new DirectoryInfo(folderBrowserDialog1.SelectedPath);
                    txtOutputPath.Text = folderBrowserDialog1.SelectedPath;
                    // This is the mirror of the file-browse check. Enabling also needs items in
                    // the company combo and an input file path.
                    if (comboCompanyCode.Items.Count > 0 && !string.IsNullOrEmpty(txtInputFile.Text))
                    {
                        cmdGenerate.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the input path and the company selection and disables Generate, so a new file
        /// must be browsed before the next run.
        /// </summary>
        private void cleardata()
        {
            txtInputFile.Text = string.Empty;
            cmdGenerate.Enabled = false;
            comboCompanyCode.SelectedIndex = -1;
        }

        private void cmdGenerate_Click(object sender, EventArgs e)
        {
            // The input checks run in order and stop at the first failure, focusing the offending
            // control: file, then company selection, then output folder, then date.
            if (txtInputFile.Text == string.Empty || string.IsNullOrEmpty(ExcelFile.FullName) || !System.IO.File.Exists(ExcelFile.FullName))
            {
                MessageBox.Show("Please select an excel file to proceed.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
                return;
            }
            else if (comboCompanyCode.SelectedIndex <= -1)
            {
                MessageBox.Show("Please select a company code to proceed.", "Invalid Company Code", MessageBoxButtons.OK, MessageBoxIcon.Error);
                comboCompanyCode.Focus();
                return;
            }
            else if (txtOutputPath.Text == string.Empty || string.IsNullOrEmpty(OutputFolder.FullName))
            {
                MessageBox.Show("Please select a valid output folder to proceed.", "Invalid Output Folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtOutputPath.Focus();
                return;
            }
            else if (dtpPaymentDate.Value <= DateTime.Now - new TimeSpan(1, 0, 0, 0))
            {
                MessageBox.Show("You are not allowed to select back date one day before.", "Invalid Date", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!BNMTab)
            { 
                MessageBox.Show("BNM Code Sheet cannot found. Please download the updated template.", "Invalid Template", MessageBoxButtons.OK, MessageBoxIcon.Error);
                cmdBrowseFile.Focus();
                return;
            }
            
            if (!SetupTab)
            {
                MessageBox.Show("CompanyInfo Sheet cannot found. Please download the updated template.", "Invalid Template", MessageBoxButtons.OK, MessageBoxIcon.Error);
                cmdBrowseFile.Focus();
                return;
            }
            
            // All six PIN boxes must be non-empty. Their contents are later joined in box order, 1
            // to 6, into one string for the checksum step.
            if (txtFCP1.Text == string.Empty || txtFCP2.Text == string.Empty || txtFCP3.Text == string.Empty || txtFCP4.Text == string.Empty || txtFCP5.Text == string.Empty || txtFCP6.Text == string.Empty)
            {
                MessageBox.Show("Please Insert Security PIN.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
                return;
            }

            ShowStatus("Reading Source File");

            // Counters and buffers are reset before conversion, so an earlier run's values cannot
            // reach this tailer unless they are set again.
            totalDetails = 0;

            TotalAmount = 0;
            errCount = 0;

            strReadErr = new StringBuilder();
            strDetail = new StringBuilder();

            // date for conversion
            ConvertDate = DateTime.Now;
            // get payment date
            PaymentDate = dtpPaymentDate.Value;

            // set output name
            OutputName = "AP" + ConvertDate.ToString("yyyyMMddHHmmss");
            encryptcheck = false;

            if (OutputFolder != null)
            {
                OutputPath = OutputFolder.FullName;
            }

            string msg = string.Empty;
            StatusMessage = string.Empty;
            ShowStatus("Validating Source File");
            // If conversion fails, its message becomes the summary directly. If it succeeds but
            // errors were counted, no output file is written at all.
            if (ConvertExcel(sheetname, out StatusMessage))
            {
                if (errCount > 0)
                {
                    msg = "There are some errors found and the file is not generated successfully. Please read the log file for details at " + System.Windows.Forms.Application.StartupPath + @"\Log";
                }
                else
                {
                    ShowStatus("Generating Text File");

                    List<string> companyInfo = GetCompanyCode();
                    string companyName = string.Empty;
                    string cifCode = string.Empty;

                    // When the company lookup returns too few entries, companyName and cifCode
                    // stay empty, so the header carries 45 spaces in their place.
                    if (companyInfo.Count >= ExcelCompanyColumn)
                    {
                        companyName = companyInfo[0];
                        cifCode = companyInfo[1];
                    }

                    ShowStatus("Generating Text File");
                    // generate output header and footer
                    string strHeader = "01" + cifCode.PadRight(5, ' ') + companyName.PadRight(40, ' ') + PaymentDate.ToString("ddMMyyyy") + "".PadRight(16, '0') + "  ";
                    // The tailer is "03", then the detail count padded to 6 digits and the amount
                    // padded to 13. For example, 12 details totalling 150000 give "03000012"
                    // followed by "0000000150000".
                    string strTailer = "03" + totalDetails.ToString().PadLeft(6, '0') + TotalAmount.ToString().PadLeft(13, '0');

                    StatusMessage = string.Empty;
                    // The report and checksum run only after the text file is written, so a failed
                    // write skips both.
                    if (!CreateOutputFile(OutputPath, OutputName, strHeader, strDetail, strTailer, out StatusMessage))
                    {
                        errCount++;
                        errorMessageExcel(errCount.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                    }
                    else
                    {
                        ShowStatus("Generating Excel File");
                        // The && short-circuits, so the report is built only when the box is
                        // ticked, and only a report that was attempted and failed is counted.
                        if (chkExcelReport.Checked && !GenerateExcelReport(dtexcel, OutputName, out StatusMessage))
                        {
                            errCount++;
                            errorMessageExcel(errCount.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                        }
                        string pin = txtFCP1.Text + txtFCP2.Text + txtFCP3.Text + txtFCP4.Text + txtFCP5.Text + txtFCP6.Text;
                        string checksumMessage = string.Empty;
                        // A checksum failure shows up only as a non-empty message, never as a
                        // return value, so the message is tested here.
                        GenerateCrcCheckSum(OutputPath, OutputName, pin, out checksumMessage);
                        if (!string.IsNullOrEmpty(checksumMessage))
                        {
                            errCount++;
                            errorMessageExcel(errCount.ToString(), ExcelFile.Name, sheetname, "0", checksumMessage);
                        }
                    }

                    // A failure in the report or checksum step also produces the error summary,
                    // even though the text file was already written by then.
                    msg = errCount > 0 ? "There are some errors found and the file is not generated successfully. Please read the log file for details at " + System.Windows.Forms.Application.StartupPath + @"\Log" : "Converted Successfully.";
                    // Generate is disabled after every attempt that gets this far. Another run
                    // needs a new file or folder selection to enable it again.
                    cmdGenerate.Enabled = false;

                    ShowStatus("Finished Converting");
                }
            }
            else
            {
                errCount++;
                errorMessageExcel(errCount.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                msg = StatusMessage;
            }
            
            ShowStatus("Finished Converting");
            // output log
            OutputLog(LogPath, OutputName);


            MessageBox.Show(msg, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
