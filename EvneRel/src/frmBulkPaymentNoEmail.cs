/*
 * Turns a payment spreadsheet into a fixed-width text file and can also produce an Excel report
 * and a checksum. Browsing for the workbook checks its "BNM Code" and "CompanyInfo" sheets and
 * starts a new run: it resets the error count and the output name, and the Generate button is
 * enabled once both the file and the output folder are chosen. Generate first checks the inputs
 * and the six PIN boxes, then calls ConvertExcel. If no errors were counted, it writes a header
 * record, the detail lines and a tail record, then the report and the checksum. Every finished run
 * writes the log under the same timestamped name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmBulkPaymentNoEmail : Form
    {

        /// <summary>
        /// Excel interop handles for the application, workbook, sheet collection, one sheet and a
        /// range.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application xlsApp;
        private Microsoft.Office.Interop.Excel.Workbook xlsWB;
        private Microsoft.Office.Interop.Excel.Sheets xlsWSs;
        private Microsoft.Office.Interop.Excel.Worksheet thisSheet;
        private Microsoft.Office.Interop.Excel.Range xlsRange;

        private FileInfo ExcelFile;
        private DirectoryInfo OutputFolder;

        private string StatusMessage;
        private String OutputPath;
        private String OutputName;

        private DataTable dtBNM;
        private DataTable dtCompany;
        private DataTable dtexcel;

        private List<string> excelrow;
        private List<string> txtvalue;
        private List<string> fieldname;
        private List<bool> needvalidate;
        private List<bool> mandatorycheck;
        private List<string> datatype;
        private List<bool> onlypositive;
        private List<bool> needformat;
        private List<bool> needconvert;
        private List<string> dataformat;
        private List<bool> validatelength;
        private List<int> fieldlength;
        private List<bool> truncate;
        private List<string> regexPattern;
        private List<string> strvalue;
        private List<int> strlength;
        private List<char> strpattern;
        private List<string> strpadding;
        private List<bool> strpadspace;

        /// <summary>
        /// ConvertDate is the run's timestamp and sets OutputName; PaymentDate comes from the
        /// picker and goes into the header as ddMMyyyy.
        /// </summary>
        private DateTime ConvertDate;
        private DateTime PaymentDate;

        /// <summary>
        /// strErr and strDetail are replaced with new builders on each run; strDetail becomes the
        /// body of the text file, between the header and the tail.
        /// </summary>
        private StringBuilder strErr;
        private StringBuilder strDetail;
        /// <summary>
        /// Counts errors in the current run; any value above zero turns the summary into a failure
        /// message, and each increment becomes the sequence number passed to errorMessageExcel.
        /// </summary>
        private int errCount;
        private int totalDetails;
        private long TotalAmount;

        private String _createSum = "java -Djava.net.preferIPv4Stack=true -Duser.timezone=GMT+8 -Dfile.encoding=UTF-8 -Xms128m -Xmx1024m -XX:+UseParallelGC -cp lib/ext.jar com.caldano.tbcb.tools.CreateChecksum";

        /// <summary>
        /// BNMTab and SetupTab must both be true before Generate will convert; encryptcheck is
        /// reset to false at the start of each run.
        /// </summary>
        bool encryptcheck;
        bool BNMTab;
        bool SetupTab;

        private System.Windows.Forms.DateTimePicker dtpPaymentDate;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblOrgCode;
        private System.Windows.Forms.Button cmdGenerate;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button cmdBrowseFolder;
        private System.Windows.Forms.TextBox txtOutputPath;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboCompanyCode;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button cmdBrowseFile;
        private System.Windows.Forms.TextBox txtInputFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkExcelReport;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.TextBox txtFCP2;
        private System.Windows.Forms.TextBox txtFCP3;
        private System.Windows.Forms.TextBox txtFCP4;
        private System.Windows.Forms.TextBox txtFCP5;
        private System.Windows.Forms.TextBox txtFCP6;
        private System.Windows.Forms.TextBox txtFCP1;
        private System.Windows.Forms.Label label1;

        private System.ComponentModel.IContainer components = null;

        public frmBulkPaymentNoEmail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The label is hidden on load, so each status update also makes it visible again.
        /// </summary>
        private void ShowStatus(String _message)
        {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }

        private void frmBulkPayNoEmail_Load(object sender, EventArgs e)
        {
            lblStatus.Visible = false;
            this.Text = sheetname;
            lblTitle.Text = sheetname;
            frmMenu.ApplyTheme(this);
            string s = clsCom.EncryptData("0123111ABC Sdn Bhd                             270320140000000000000000  |", Encoding.GetEncoding(1252));
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "Excel File(*.xls,*.xlsx)|*.xls;*.xlsx";
            folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Desktop;
            folderBrowserDialog1.ShowNewFolderButton = true;

            // The picker allows dates from one year back to 36500 days ahead, while Generate
            // further rejects anything more than a day in the past.
            dtpPaymentDate.MinDate = DateTime.Now - (new System.TimeSpan(365, 0, 0, 0));
            dtpPaymentDate.MaxDate = DateTime.Now + (new System.TimeSpan(36500, 0, 0, 0));
            // Default output folder under the startup path, used unless a folder is picked,
            // because Generate only overrides it when OutputFolder is set.
            OutputPath = System.Windows.Forms.Application.StartupPath + "\\Output";
            // Generate stays disabled until the file and folder handlers enable it.
            cmdGenerate.Enabled = false;
            lblOrgCode.Text = string.Empty;
        }

        private void cmdBrowseFile_Click(object sender, EventArgs e)
        {
            ShowStatus("Browsing File");
            lblOrgCode.Text = string.Empty;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // This reads the dialog's CheckFileExists setting, under which the dialog itself
                // rejects names of missing files; it does not test the chosen path.
                if (openFileDialog1.CheckFileExists)
                {
                    ShowStatus("Reading Company Info");
                    ConvertDate = DateTime.Now;
                    strErr = new StringBuilder();
                    // "AP" followed by a 14-digit timestamp: year, month, day, 24-hour hour,
                    // minute and second, so two runs in the same second share a name.
                    OutputName = "AP" + ConvertDate.ToString("yyyyMMddHHmmss");
                    txtInputFile.Text = openFileDialog1.FileName;
                    ExcelFile = new FileInfo(openFileDialog1.FileName);
                    StatusMessage = string.Empty;
                    errCount = 0;
                    // A fresh two-column table is created for each browsed file, so codes from an
                    // earlier workbook do not carry over.
                    dtBNM = new DataTable();
                    dtBNM.Columns.Add("BNMCODE");
                    dtBNM.Columns.Add("BANKNAME");

                    List<string> strExcelTab = new List<string>();
                    strExcelTab.Add("BNM Code");
                    strExcelTab.Add("CompanyInfo");

                    ShowStatus("Validating Company Info");
                    // On a missing sheet the failure is logged under the new OutputName and the
                    // method returns without changing the Generate button.
                    if (!CheckExcelTab(strExcelTab, out StatusMessage))
                    {
                        errCount++;
                        errorMessageExcel(errCount.ToString(), ExcelFile.Name, "", "0", StatusMessage);
                        OutputLog(LogPath, OutputName);
                        MessageBox.Show(StatusMessage, "Invalid Excel Template"
                        , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // The count was zeroed above and the failure path returned, so a nonzero count
                    // here comes from errors recorded during CheckExcelTab.
                    if (errCount > 0)
                    {
                        OutputLog(LogPath, OutputName);
                        MessageBox.Show("There is few errors detected. Please check log file."
                        , "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    } else
                    {
                        // Generate is enabled here only if a folder was already chosen; otherwise
                        // the folder handler enables it later.
                        if (!String.IsNullOrEmpty(txtOutputPath.Text))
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
                    // The folder handler also requires company codes in the combo box and a chosen
                    // input file before enabling Generate.
                    if (comboCompanyCode.Items.Count > 0 && !String.IsNullOrEmpty(txtInputFile.Text))
                    {
                        cmdGenerate.Enabled = true;
                    }
                }

            }
        }

        private void cmdGenerate_Click(object sender, EventArgs e)
        {
            // ExcelFile is assigned by the browse handler together with the read-only input box,
            // so it is set whenever the box holds text.
            if (txtInputFile.Text == string.Empty ||
                string.IsNullOrEmpty(ExcelFile.FullName) ||
                !File.Exists(ExcelFile.FullName))
            {
                MessageBox.Show("Please select an excel file to proceed.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                txtInputFile.Focus();
                return;
            }

            if (comboCompanyCode.SelectedIndex <= -1)
            {
                MessageBox.Show("Please select a company code to proceed.", "Invalid Company Code", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                comboCompanyCode.Focus();
                return;
            }

            // The || short-circuits, so OutputFolder is read only when the box holds text.
            if (txtOutputPath.Text == string.Empty ||
                string.IsNullOrEmpty(OutputFolder.FullName))
            {
                MessageBox.Show("Please select a valid output folder to proceed.", "Invalid Output Folder", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                txtOutputPath.Focus();
                return;
            }

            // Rejects values at or before this moment minus 24 hours; at 10:00 the cutoff is 10:00
            // the previous day, so 09:59 that day fails and 10:01 passes.
            if (dtpPaymentDate.Value <= (DateTime.Now - (new System.TimeSpan(1, 0, 0, 0))))
            {
                MessageBox.Show("You are not allowed to select back date one day before.", "Invalid Date"
                    , MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            if (!BNMTab)
            {
                MessageBox.Show("BNM Code Sheet cannot found. Please download the updated template."
                    , "Invalid Template", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                cmdBrowseFile.Focus();
                return;
            }
            if (!SetupTab)
            {
                MessageBox.Show("CompanyInfo Sheet cannot found. Please download the updated template."
                    , "Invalid Template", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                cmdBrowseFile.Focus();
                return;
            }

            // All six PIN boxes must be filled; they are joined in order 1 to 6 into the checksum
            // PIN below.
            if (txtFCP1.Text == string.Empty ||
                txtFCP2.Text == string.Empty ||
                txtFCP3.Text == string.Empty ||
                txtFCP4.Text == string.Empty ||
                txtFCP5.Text == string.Empty ||
                txtFCP6.Text == string.Empty )
            {
                MessageBox.Show("Please Insert Security PIN.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                txtInputFile.Focus();
                return;
            } 

            encryptcheck = false;

            ShowStatus("Reading Source File");
            // Run totals are reset before conversion and are then read, as they stand after
            // ConvertExcel, to build the tail record.
            totalDetails = 0;
            TotalAmount = 0;
            errCount = 0;
            strErr = new StringBuilder();
            strDetail = new StringBuilder();
            ConvertDate = DateTime.Now;
            PaymentDate = dtpPaymentDate.Value;
            OutputName = "AP" + ConvertDate.ToString("yyyyMMddHHmmss");
            // Without a picked folder the default path set on load is used.
            if (this.OutputFolder != null)
            {
                OutputPath = this.OutputFolder.FullName;
            }

            string _result = string.Empty;
            StatusMessage = string.Empty;
            ShowStatus("Validating Source File");
            // If ConvertExcel fails, its StatusMessage is logged and shown as the summary; if it
            // succeeds but errCount rose, nothing is written.
            if (ConvertExcel(sheetname, out StatusMessage))
            {
                if (errCount > 0)
                {
                    _result = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", System.Windows.Forms.Application.StartupPath);
                }
                else
                {
                    ShowStatus("Generating Text File");

                    //get company code and name
                    List<string> _company = GetCompanyCode();
                    string _companyName = string.Empty;
                    string _companyCode = string.Empty;
                    // Index 0 is the name and index 1 the code; with a shorter list both stay
                    // empty and the header carries only padding in those places.
                    if (_company.Count >= ExcelCompanyColumn)
                    {
                        _companyName = _company[0];
                        _companyCode = _company[1];
                    }

                    //prepare header footer
                    string HeaderRecord = "01" + _companyCode.PadRight(5, ' ') + _companyName.PadRight(40, ' ') + PaymentDate.ToString("ddMMyyyy") + 
                        "".PadRight(16, '0') + "  ";
                    // Tail: "03", detail count padded to 6 digits, total padded to 13; for example
                    // 12 details totalling 150075 give "03000012" followed by "0000000150075".
                    string TailRecord = "03" + totalDetails.ToString().PadLeft(6, '0') + TotalAmount.ToString().PadLeft(13, '0');

                    StatusMessage = string.Empty;
                    // The report and the checksum depend on this file, so a write failure skips
                    // both and is logged as an error.
                    if (!CreateOutputFile(OutputPath, OutputName, HeaderRecord, strDetail, TailRecord, out StatusMessage))
                    {                        
                        errCount++;
                        errorMessageExcel(errCount.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                    }
                    else
                    {
                        ShowStatus("Generating Excel File");
                        // A failed Excel report is counted in errCount and logged; the checksum
                        // is still created.
                        if (chkExcelReport.Checked && !GenerateExcelReport(dtexcel, OutputName, out StatusMessage))
                        {
                            errCount++;
                            errorMessageExcel(errCount.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                        }

                        string pin = txtFCP1.Text + txtFCP2.Text + txtFCP3.Text + txtFCP4.Text + txtFCP5.Text + txtFCP6.Text;
                        string checksumMessage = string.Empty;
                        // Runs only after the text file was written, since the checksum is made
                        // over that output. A failure is counted and logged.
                        GenerateCrcCheckSum(OutputPath, OutputName, pin, out checksumMessage);
                        if (!string.IsNullOrEmpty(checksumMessage))
                        {
                            errCount++;
                            errorMessageExcel(errCount.ToString(), ExcelFile.Name, sheetname, "0", checksumMessage);
                        }
                    }

                    // After a generation attempt, the button is enabled again only by browsing for
                    // a file or a folder; a failed conversion in the other branch leaves it as it
                    // was.
                    cmdGenerate.Enabled = false;
                    _result = errCount > 0 ? string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", System.Windows.Forms.Application.StartupPath) : "Converted Successfully.";
                }
                
            }
            else
            {
                errCount++;
                errorMessageExcel(errCount.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _result = StatusMessage;
            }

            ShowStatus("Finished Converting");
            //write log
            OutputLog(LogPath, OutputName);
            MessageBox.Show(_result, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
