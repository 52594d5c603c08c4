/*
 * Converts an Excel workbook of bulk telegraphic transfer instructions into a pipe-delimited text
 * file made of a header record, detail records and a trailer record. Browsing for a workbook first
 * checks its CompanyInfo sheet into dtCompany. Choosing a company code and an output folder then
 * enables Generate. Generate re-checks every input, rebuilds dtBulkTT, converts the sheet, writes
 * the file, optionally writes an Excel report, and then creates a checksum keyed on the PIN typed
 * across six boxes. Form-level fields such as ReadError, ConvertDate, OutputName, strDetail and
 * TotalCount carry state between these steps, and every run ends by writing a log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;


namespace EvneRel
{
    public partial class frmBulkTT : System.Windows.Forms.Form
    {
        /// <summary>
        /// Excel interop objects are held at form level so that cmdClose_Click can hand them to
        /// KillExcel when the user leaves this screen.
        /// </summary>
        Microsoft.Office.Interop.Excel.Application xlsApp;
        Microsoft.Office.Interop.Excel.Workbook xlsWB;
        Microsoft.Office.Interop.Excel.Sheets xlsWSs;
        Microsoft.Office.Interop.Excel.Worksheet thisSheet;
        Microsoft.Office.Interop.Excel.Range xlsRange;
        /// <summary>
        /// Java command line for a checksum tool, with a fixed GMT+8 timezone, UTF-8 file encoding
        /// and a heap of 128 MB to 1024 MB.
        /// </summary>
        string _createSum = "java -Djava.net.preferIPv4Stack=true -Duser.timezone=GMT+8 -Dfile.encoding=UTF-8 -Xms128m -Xmx1024m -XX:+UseParallelGC -cp lib/ext.jar com.caldano.tbcb.tools.CreateChecksum";
        string emailregex;
        private List<string> txtvalue, fieldname, fieldvalidationtype;
        private List<int> fieldlength;
        private List<int> outfieldlength;
        /// <summary>
        /// ConvertDate is stamped on each browse and on each generate; it names the output through
        /// OutputName and fills the header creation date. PaymentDate takes the picker value at
        /// generate time.
        /// </summary>
        private DateTime ConvertDate, PaymentDate;
        private FileInfo ExcelFile;
        private DirectoryInfo OutputFolder;
        /// <summary>
        /// OutputPath starts as the Output folder under the startup path and is replaced by the
        /// chosen folder when Generate runs.
        /// </summary>
        string StatusMessage, OutputPath, OutputName;
        /// <summary>
        /// ReadError counts the errors of the current run. Each error is logged with the running
        /// count as its number, and any nonzero value makes the summary report failure.
        /// </summary>
        private int ReadError;
        private int ExcelError;
        private StringBuilder strReadErr;
        private StringBuilder strExcelErr;
        private StringBuilder strDetail;
        /// <summary>
        /// TotalCount is reset before conversion and becomes the count field of the trailer record.
        /// </summary>
        private int TotalCount;
        private decimal TotalAmount;
        private DataTable dtCompany, dtBulkTT;
        /// <summary>
        /// Must be true for Generate to continue; otherwise the user is told the CompanyInfo sheet
        /// was not found.
        /// </summary>
        bool CompanyTab;
        private string checktab;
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
        private OpenFileDialog openFileDialog1;
        private FolderBrowserDialog folderBrowserDialog1;
        private CheckBox chkReport;
        private Label label1;
        private TextBox txtFileBatch;
        private Label lblStatus;
        private TextBox txtFCP2;
        private TextBox txtFCP3;
        private TextBox txtFCP4;
        private TextBox txtFCP5;
        private TextBox txtFCP6;
        private TextBox txtFCP1;
        private Label label11;
        private System.ComponentModel.IContainer components = null;

        public frmBulkTT()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Generate stays disabled until a workbook, a company code and an output folder have been
        /// supplied through the handlers below.
        /// </summary>
        private void frmBulkTT_Load(object sender, EventArgs e)
        {
            lblStatus.Visible = false;
            this.Text = "Bulk Telegraphic Transfers";
            lblTitle.Text = "Bulk Telegraphic Transfers";
            frmMenu.ApplyTheme(this);
            OutputPath = Application.StartupPath + @"\Output";
            cmdGenerate.Enabled = false;

            lblOrgCode.Text = string.Empty;

            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "Excel File(*.xls,*.xlsx)|*.xls;*.xlsx";
        }

        /// <summary>
        /// Opens a new maximized main page in the same MDI parent and records it in
        /// frmMenu.frmLoaded. It then passes the Excel objects to KillExcel so they are released.
        /// </summary>
        private void cmdClose_Click(object sender, EventArgs e)
        {
            frmMainPage mainPage = new frmMainPage();
            frmMenu.frmLoaded = mainPage.Name.ToLower();
            mainPage.MdiParent = this.MdiParent;
            mainPage.ControlBox = false;
            mainPage.MaximizeBox = false;
            mainPage.MinimizeBox = false;
            mainPage.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            mainPage.Show();
            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
        }

        private void cmdBrowseFile_Click(object sender, EventArgs e)
        {
            ShowStatus("Browsing File");
            lblOrgCode.Text = string.Empty;
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (openFileDialog1.CheckFileExists)
                {
                    ShowStatus("Reading Company Info");
                    ConvertDate = DateTime.Now;
                    strReadErr = new StringBuilder();
                    // The format yyyyMMddHHmmss yields 14 digits, so log and output names read
                    // BULKTT followed by 14 digits and differ for runs in different seconds.
                    OutputName = "BULKTT" + ConvertDate.ToString("yyyyMMddHHmmss");
                    txtInputFile.Text = openFileDialog1.FileName;
                    ExcelFile = new System.IO.FileInfo(openFileDialog1.FileName);
                    StatusMessage = string.Empty;
                    ReadError = 0;
                    // The six columns are added in this order before CheckExcelTab fills the table
                    // from the CompanyInfo sheet.
                    dtCompany = new DataTable();
                    dtCompany.Columns.Add("COMPNAME");
                    dtCompany.Columns.Add("ORGCODE");
                    dtCompany.Columns.Add("ACCNAME");
                    dtCompany.Columns.Add("ACCNO");
                    dtCompany.Columns.Add("CONTACT");
                    dtCompany.Columns.Add("CONTACTNO");
                    var checktabs = new List<string>();
                    checktabs.Add("CompanyInfo");
                    ShowStatus("Validating Company Info");
                    // On failure the error is logged with row "0", the log is written, a warning
                    // is shown, and the handler returns with Generate left as it was.
                    if (!CheckExcelTab(checktabs, dtCompany, out StatusMessage))
                    {
                        ReadError += 1;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, checktab, "0",StatusMessage);
                        OutputLog(LogPath, OutputName);
                        MessageBox.Show(StatusMessage, "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (ReadError > 0)
                    {
                        OutputLog(LogPath, OutputName);
                        MessageBox.Show("There is few errors detected. Please check log file.","Invalid Excel Template",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // Generate is enabled here only if an output folder is already set;
                        // otherwise cmdBrowseFolder_Click can enable it later.
                        if (!string.IsNullOrEmpty(txtOutputPath.Text))
                        {
                            cmdGenerate.Enabled = true;
                        }
                    }
                    ShowStatus("Finished Validating");
                }
            }
        }

        /// <summary>
        /// Element 1 of the GetCompanyCode list is shown as the organisation code, but only when
        /// the list has at least ExcelCompanyColumn entries. Elements 1 to 5 are reused in the
        /// header.
        /// </summary>
        private void comboCompanyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            var CompanyCode = GetCompanyCode();
            if (CompanyCode.Count >= ExcelCompanyColumn)
            {
                lblOrgCode.Text = CompanyCode[1];
            }
            if (!string.IsNullOrEmpty(txtOutputPath.Text) && !string.IsNullOrEmpty(txtInputFile.Text))
            {
                cmdGenerate.Enabled = true;
            }
        }

        private void cmdBrowseFolder_Click(object sender, EventArgs e)
        {
            DialogResult result = folderBrowserDialog1.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Only a folder that exists at selection time is accepted. Generate needs both an
                // input file and at least one company in the combo box, though not a selected one,
                // so cmdGenerate_Click checks SelectedIndex again.
                if (Directory.Exists(folderBrowserDialog1.SelectedPath))
                {
                    OutputFolder = new DirectoryInfo(folderBrowserDialog1.SelectedPath);
                    txtOutputPath.Text = folderBrowserDialog1.SelectedPath;
                    if (comboCompanyCode.Items.Count > 0 && !string.IsNullOrEmpty(txtInputFile.Text))
                    {
                        cmdGenerate.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, which shows a message and moves
        /// focus to the control at fault.
        /// </summary>
        private void cmdGenerate_Click(object sender, EventArgs e)
        {
            // The workbook must still exist on disk when Generate runs, not only when it was
            // browsed.
            if (txtInputFile.Text == string.Empty || string.IsNullOrEmpty(ExcelFile.FullName) || !File.Exists(ExcelFile.FullName))
            {
                MessageBox.Show("Please select an excel file to proceed.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
                return;
            }

            if (comboCompanyCode.SelectedIndex <= -1)
            {
                MessageBox.Show("Please select a company code to proceed.", "Invalid Company Code", MessageBoxButtons.OK, MessageBoxIcon.Error);
                comboCompanyCode.Focus();
                return;
            }

            if (txtOutputPath.Text == string.Empty || string.IsNullOrEmpty(OutputFolder.FullName))
            {
                MessageBox.Show("Please select a valid output folder to proceed.", "Invalid Output Folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtOutputPath.Focus();
                return;
            }

            // The cutoff is exactly 24 hours before now, including the time of day. At 10:00, a
            // picker value of 09:59 yesterday is rejected and 10:01 yesterday is allowed.
            if (dtpPaymentDate.Value <= DateTime.Now - new TimeSpan(1, 0, 0, 0))
            {
                MessageBox.Show("You are not allowed to select back date one day before.", "Invalid Date", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dtpPaymentDate.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtFileBatch.Text))
            {
                MessageBox.Show("Please key in file batch number.", "Empty Feild", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtFileBatch.Focus();
                return;
            }

            if (!CompanyTab)
            {
                MessageBox.Show("CompanyInfo Sheet cannot found. Please download the updated template.", "Invalid Template", MessageBoxButtons.OK, MessageBoxIcon.Error);
                cmdBrowseFile.Focus();
                return;
            }
            // All six PIN boxes must be filled; they are later joined in order from box 1 to box
            // 6.
            if (txtFCP1.Text == string.Empty || txtFCP2.Text == string.Empty || txtFCP3.Text == string.Empty || txtFCP4.Text == string.Empty || txtFCP5.Text == string.Empty || txtFCP6.Text == string.Empty)
            {
                MessageBox.Show("Please Insert Security PIN.", "Invalid Key Pin", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
                return;
            }


            if (OutputFolder != null)
            {
                OutputPath = OutputFolder.FullName;
            }

            ShowStatus("Reading Source File");
            // Per-run state is reset here so that a second Generate does not add to the previous
            // run's details, totals or errors.
            strDetail = new StringBuilder();
            TotalCount = 0;
            TotalAmount = 0;
            ReadError = 0;

            strReadErr = new StringBuilder();

            ExcelError = 0;
            ConvertDate = DateTime.Now;
            PaymentDate = dtpPaymentDate.Value;
            StatusMessage = string.Empty;

            string OutputHdr = string.Empty;
            string OutputTrl = string.Empty;

            var getcompanycode = GetCompanyCode();

            // dtBulkTT is rebuilt on every run, with one column for each name returned by
            // InitDataTableColumn, in that order.
            dtBulkTT = new DataTable();
            var mappingcolumns = InitDataTableColumn();

            foreach(string maps in mappingcolumns)
            {
                dtBulkTT.Columns.Add(maps);
            }

            string summaryMessage = string.Empty;

            StatusMessage = string.Empty;
            ShowStatus("Validating Source File");
            // If conversion of the sheet fails, one error is counted and its message becomes the
            // summary, and no output file is written.
            if (!ConvertBULKTTExcel(sheetname, out StatusMessage))
            {
                ReadError++;
                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                summaryMessage = StatusMessage;
            }
            else
            {
                // OutputName is stamped again with this run's ConvertDate, so the text file, the
                // report, the checksum and the log share one name.
                OutputName = "BULKTT" + ConvertDate.ToString("yyyyMMddHHmmss");
                // Any error counted since the reset, even when conversion returned true, stops the
                // text file from being written.
                if (ReadError > 0)
                {
                    summaryMessage = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath);
                }
                else
                {
                    ShowStatus("Generating Text File");
                    // The header has ten fields: "01", the creation date as ddMMyyyy, the trimmed
                    // batch number, the payment date as ddMMyyyy, company-code elements 3, 4, 5, 1
                    // and 2, and a closing "01". Fields are joined with "|".
                    List<string> HEADER = new List<string>();
                    List<string> TRAILER = new List<string>();
                    HEADER.Add("01");
                    HEADER.Add(ConvertDate.ToString("ddMMyyyy"));
                    HEADER.Add(txtFileBatch.Text.Trim());
                    HEADER.Add(PaymentDate.ToString("ddMMyyyy"));
                    HEADER.Add(getcompanycode[3]);
                    HEADER.Add(getcompanycode[4]);
                    HEADER.Add(getcompanycode[5]);
                    HEADER.Add(getcompanycode[1]);
                    HEADER.Add(getcompanycode[2]);
                    HEADER.Add("01");

                    // With a TotalCount of 25, the trailer reads "03|25".
                    TRAILER.Add("03");
                    TRAILER.Add(TotalCount.ToString());

                    OutputHdr = string.Join("|", HEADER);
                    OutputTrl = string.Join("|", TRAILER);

                    // The report and the checksum are produced only after the text file has been
                    // written successfully.
                    if (!CreateOutputFile(OutputPath, OutputName, OutputHdr, strDetail, OutputTrl, out StatusMessage))
                    {
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                    }
                    else
                    {
                        // A failed report adds an error, but the checksum step still runs.
                        if (chkReport.Checked)
                        {
                            StatusMessage = string.Empty;
                            ShowStatus("Generating Excel File");

                            if (!GenerateBulkTTReport(dtBulkTT, OutputName, out StatusMessage))
                            {
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                            }
                        }


                        // Boxes holding 1, 2, 3, 4, 5 and 6 give the PIN "123456".
                        string pin = txtFCP1.Text + txtFCP2.Text + txtFCP3.Text + txtFCP4.Text + txtFCP5.Text + txtFCP6.Text;
                        string checksumMessage = string.Empty;
                        // Failure is detected only through a non-empty checksumMessage.
                        GenerateCrcCheckSum(OutputPath, OutputName, pin, out checksumMessage);
                        if (!string.IsNullOrEmpty(checksumMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", checksumMessage);
                        }
                    }

                    // Any error in the report or checksum steps makes the summary report failure,
                    // even though the text file was already written.
                    summaryMessage = ReadError > 0 ? string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath) : "Converted Successfully.";
                }
            }
            ShowStatus("Finished Converting");
            // The log is written on every path through the handler, using the OutputName current
            // at that point.
            OutputLog(LogPath, OutputName);
            MessageBox.Show(summaryMessage, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Generate is disabled after every run; choosing a file, a company code or an output
            // folder can enable it again.
            cmdGenerate.Enabled = false;

            
        }

        /// <summary>
        /// Each PIN box passes itself to CheckDigitAndGoNext on key release, so all six boxes are
        /// handled the same way.
        /// </summary>
        private void txtFCP1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //test for string number or character
            CheckDigitAndGoNext(txtFCP1);
            return;

        }

        private void txtFCP2_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //test for string number or character
            CheckDigitAndGoNext(txtFCP2);
            return;
        }

        private void txtFCP3_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //test for string number or character
            CheckDigitAndGoNext(txtFCP3);
            return;
        }

        private void txtFCP4_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //test for string number or character
            CheckDigitAndGoNext(txtFCP4);
            return;
        }

        private void txtFCP5_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //test for string number or character
            CheckDigitAndGoNext(txtFCP5);
            return;
        }

        /// <summary>
        /// The last PIN box makes the same call as the other five.
        /// </summary>
        private void txtFCP6_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //test for string number or character
            CheckDigitAndGoNext(txtFCP6);
            return;
        }
    }
}
