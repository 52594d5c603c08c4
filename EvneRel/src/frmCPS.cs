/*
 * Windows Forms screen that turns an Excel workbook into CPS text files. Browsing for a file opens
 * the workbook through Excel interop, checks that a "BNM Code" sheet exists, and loads its rows
 * into dtBNM as code and bank-name pairs. Generate then resets the counters and builders and calls
 * ConvertCPSExcel on the "CPS" sheet. If no errors were counted, it writes Payment.txt from
 * strDetail and Invoice.txt from strPayment, and optionally an Excel report built from dtCPS.
 * ReadError, strReadErr, StatusMessage and OutputName are shared by all handlers, and Generate is
 * enabled only once both an input file and an output folder are chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmCPS : Form
    {                
        // Excel Object
        private Microsoft.Office.Interop.Excel.Application xlsApp;
        /// <summary>
        /// The workbook, its sheets and the current sheet are held as fields so the shared
        /// KillExcel call can release the same objects that ExcelStartUp opened.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Workbook xlsWB;
        private Microsoft.Office.Interop.Excel.Sheets xlsWSs;
        private Microsoft.Office.Interop.Excel.Worksheet thisSheet;
        private Microsoft.Office.Interop.Excel.Range xlsRange;

        //File Type
        private FileInfo ExcelFile = null;
        /// <summary>
        /// Set only by the folder dialog; cmdGenerate_Click takes the output path from it.
        /// </summary>
        private DirectoryInfo OutputFolder = null;

        /// <summary>
        /// StatusMessage is reused as the out target of almost every validation and write call, so
        /// it only holds the message from the latest step.
        /// </summary>
        private string StatusMessage, OutputPath, OutputName;
        private DataTable dtBNM, dtCompany, dtCPS;
        /// <summary>
        /// ReadError counts logged errors and also numbers each entry. Every errorMessageExcel call
        /// passes the value just after incrementing, so the entries run 1, 2, 3 in the log. Any
        /// value above zero stops the text files from being written.
        /// </summary>
        private int ReadError = 0, ExcelError = 0, TotalDetails = 0, TotalInvDetails = 0;
        /// <summary>
        /// Totals are long so that summed amounts do not overflow an int. They are zeroed at the
        /// start of every Generate run.
        /// </summary>
        private long TotalAmount = 0, TotalInvAmount = 0;        
        /// <summary>
        /// ConvertDate stamps output and log names. PaymentDate is read from the date picker once,
        /// when Generate starts.
        /// </summary>
        private System.DateTime ConvertDate, PaymentDate;        

        //Log status
        private StringBuilder strReadErr, strDetail, strPayment, strExcelErr;

        /// <summary>
        /// Set to null here and not given a value in the code shown.
        /// </summary>
        private string emailregex = null;
        private bool encryptcheck = false;
        /// <summary>
        /// BNMTab becomes true only after a "BNM Code" sheet with at least one data row is found.
        /// CheckExcelTab fails without it.
        /// </summary>
        private bool BNMTab, SetupTab;

        //Validation of duplicate payment ref no
        private List<string> paymentRefCheckList;

        /// <summary>
        /// Parallel rule lists indexed by field position: entry n of each list describes field n of
        /// txtvalue. They must all have the same count before being passed to
        /// clsCom.ValidationField and clsCom.ReformatData.
        /// </summary>
        private List<string> txtvalue, fieldname, datatype, dataformat, regexPattern;
        private List<bool> needvalidate, mandatorycheck, onlypositive, needformat, needconvert, validatelength, truncate;
        private List<int> fieldlength;

        /// <summary>
        /// A second set of rule lists with the same types as the ones above. The code shown never
        /// fills them.
        /// </summary>
        private List<string> txtvalueext, fieldnameext, datatypeext, dataformatext, regexPatternext;
        private List<bool> needvalidateext, mandatorycheckext, onlypositiveext, needformatext, needconvertext, validatelengthext, truncateext;
        private List<int> fieldlengthext;

        /// <summary>
        /// Per-field value, length, pattern character, padding text and pad-with-space flag, kept
        /// as parallel lists in field order.
        /// </summary>
        private List<string> strvalue;
        private List<int> strlength;
        private List<char> strpattern;
        private List<string> strpadding;
        private List<bool> strpadspace;

        private List<string> strvalueext;
        private List<int> strlengthext;
        private List<char> strpatternext;
        private List<string> strpaddingext;
        private List<bool> strpadspaceext;

        private Label lblStatus;
        private CheckBox chkExcelReport;
        private Label label8;
        private Label label5;
        private Label lblOrgCode;
        private DateTimePicker dtpPaymentDate;
        private Label label6;
        private Button cmdClose;
        private Button cmdGenerate;
        private Button cmdBrowseFolder;
        private TextBox txtOutputPath;
        private Label label4;
        private ComboBox comboCompanyCode;
        private Label label3;
        private Button cmdBrowseFile;
        private TextBox txtInputFile;
        private Label label2;
        private Label lblTitle;
        private FolderBrowserDialog folderBrowserDialog1;
        private OpenFileDialog openFileDialog1;
        private IContainer components = null;

        /// <summary>
        /// Logs go to a Log folder beside the executable. The error summary shown to the user
        /// points to the same place.
        /// </summary>
        private static string LogPath = Application.StartupPath + @"\Log";
        /// <summary>
        /// Name of the worksheet that ConvertCPSExcel reads and that error entries are tagged with.
        /// </summary>
        private static string sheetname = "CPS";
        private static int ExcelColumnCount1 = 12;
        private static int ExcelColumnCount2 = 15;
        private static int detailColumnCount = 12;
        private static int paymentColumnCount = 3;
        private static int DetailOutPut = 19;
        private static int PaymentOutPut = 4;
        /// <summary>
        /// Number of fields in a BNM Code row (code and bank name). It is passed as the field count
        /// to both clsCom calls.
        /// </summary>
        private static int ExcelBNMColumn = 2;
        private static int fieldlengthrow = 1;
        private static int fieldnamerow = 4;
        private static int topfieldrow = 4;
        private static int excelstartread = 5;

        public frmCPS()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Makes the status label visible the first time any step reports progress. It starts
        /// hidden at form load.
        /// </summary>
        private void ShowStatus(string _message)
        {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }
        /// <summary>
        /// Sets up the dialogs and limits the payment date to between one year ago and 36500 days
        /// ahead. Generate starts disabled, because no input file or output folder has been chosen
        /// yet.
        /// </summary>
        private void frmCPS_Load(object sender, EventArgs e)
        {
            lblStatus.Visible = false;
            this.Text = "Choice Payment Service (CPS)";
            lblTitle.Text = "Choice Payment Service (CPS)";
            frmMenu.ApplyTheme(this);
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "Excel File(*.xls,*.xlsx)|*.xls;*.xlsx";
            folderBrowserDialog1.RootFolder = Environment.SpecialFolder.Desktop;
            folderBrowserDialog1.ShowNewFolderButton = true;
            dtpPaymentDate.MinDate = System.DateTime.Now-TimeSpan.FromDays(365);
            dtpPaymentDate.MaxDate = System.DateTime.Now+ TimeSpan.FromDays(36500);
            // Default output path under the startup folder. Choosing a folder overwrites it.
            OutputPath = Application.StartupPath + @"\Output";            
            cmdGenerate.Enabled = false;
            lblOrgCode.Text = string.Empty;
        }

        /// <summary>
        /// Resets the error state and rebuilds dtBNM each time a file is picked, so rows from a
        /// previously chosen workbook are not carried over.
        /// </summary>
        private void cmdBrowseFile_Click(object sender, EventArgs e)
        {
            ShowStatus("Browsing File");
            lblOrgCode.Text = string.Empty;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (openFileDialog1.CheckFileExists)
                {
                    txtInputFile.Text = openFileDialog1.FileName;
                    ExcelFile = new FileInfo(openFileDialog1.FileName);
                    ConvertDate = DateTime.Now;
                    strReadErr = new StringBuilder();
                    // OutputName is "CPS" followed by the eight-digit year, month and day. It
                    // names the log written if the template check fails.
                    OutputName = "CPS" + ConvertDate.ToString("yyyyMMdd");
                    StatusMessage = string.Empty;
                    ReadError = 0;
                    //Pull out the data from BNM Code tab into DataTable
                    dtBNM = new DataTable();
                    dtBNM.Columns.Add("BNMCODE");
                    dtBNM.Columns.Add("BANKNAME");
                    List<string> tabList = new List<string>()
                        {
                            "BNM Code"
                        };
                    ShowStatus("Validating Company Info");
                    // On failure the problem is logged and written out at once, and Generate is
                    // disabled so an unchecked workbook cannot be converted.
                    if (!CheckExcelTab(tabList, out StatusMessage))
                    {
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, "", "0", StatusMessage);
                        OutputLog(LogPath, OutputName);
                        MessageBox.Show(StatusMessage, "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        cmdGenerate.Enabled = false;
                        return;
                    }                   

                    // Generate is enabled only when both the input and the output boxes hold text.
                    // The folder handler applies the same test, so the order of the two choices
                    // does not matter.
                    if (!string.IsNullOrEmpty(txtInputFile.Text) && !string.IsNullOrEmpty(txtOutputPath.Text))
                    {
                        cmdGenerate.Enabled = true;
                    }
                    ShowStatus("Finished Validating");
                }
            }
        }
        /// <summary>
        /// Opens the workbook, scans every sheet named in _tablist, and for "BNM Code" validates
        /// each row into dtBNM. Excel is released on both the failure and the success path. The
        /// company combo is cleared first and not refilled here.
        /// </summary>
        private bool CheckExcelTab(List<string> _tablist, out string _status)
        {
            BNMTab = false; SetupTab = false;
            comboCompanyCode.Items.Clear();
            _status = string.Empty;
            // If Excel cannot be started or the file cannot be opened, _status keeps
            // ExcelStartUp's message and whatever interop objects exist are released before
            // returning.
            if (!ExcelStartUp(ExcelFile.FullName, null, out _status))
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }
            else
            {
                try
                {

                    // An exception anywhere in this loop ends the scan. The catch only shows a
                    // message, so execution still reaches KillExcel and the BNMTab check below.
                    foreach (Microsoft.Office.Interop.Excel.Worksheet ws in xlsWSs)
                    {
                        Microsoft.Office.Interop.Excel.Range thisRange = ws.UsedRange;
                        if (_tablist.Any(en => ws.Name == en))
                        {
                            if (ws.Name == "BNM Code")
                            {
                                #region variables
                                // Rules for the two BNM fields. The code must be NUMERIC with a
                                // length of 2, and the bank name must be ALPHANUMERIC with a
                                // length of up to 100. Both are mandatory and not truncated.
                                fieldname = new List<string>();
                                needvalidate = new List<bool>();
                                mandatorycheck = new List<bool>();
                                datatype = new List<string>();
                                onlypositive = new List<bool>();
                                needformat = new List<bool>();
                                needconvert = new List<bool>();
                                dataformat = new List<string>();
                                validatelength = new List<bool>();
                                fieldlength = new List<int>();
                                truncate = new List<bool>();
                                regexPattern = new List<string>();

                                fieldname.Add("BNM Code");
                                needvalidate.Add(true);
                                mandatorycheck.Add(true);
                                datatype.Add("NUMERIC");
                                onlypositive.Add(false);
                                needformat.Add(true);
                                needconvert.Add(false);
                                dataformat.Add("-1");
                                validatelength.Add(true);
                                fieldlength.Add(2);
                                truncate.Add(false);
                                regexPattern.Add("NONE");

                                fieldname.Add("Bank Name");
                                needvalidate.Add(true);
                                mandatorycheck.Add(true);
                                datatype.Add("ALPHANUMERIC");
                                onlypositive.Add(false);
                                needformat.Add(true);
                                needconvert.Add(false);
                                dataformat.Add("NONE");
                                validatelength.Add(true);
                                fieldlength.Add(100);
                                truncate.Add(false);
                                regexPattern.Add("NONE");
                                #endregion
                                // A sheet with no columns is logged and skipped, which leaves
                                // BNMTab false unless another matching sheet sets it.
                                if (thisRange.Columns.Count < 1)
                                {
                                    ReadError++;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, "0", "BNM Tab has invalid column.");
                                    continue;
                                }
                                // Row 1 is the header, so a sheet with only one row has no data.
                                // It is skipped without an error and BNMTab stays false.
                                if (thisRange.Rows.Count < 2)
                                    continue;
                                BNMTab = true;
                                // Rows are read from 2 until the first one whose first cell is
                                // empty. Rows after a blank one are ignored.
                                for (int i = 2; i <= thisRange.Rows.Count; i++)
                                {
                                    #region variables
                                    txtvalue = new List<string>();
                                    #endregion
                                    if (thisRange.Cells[i, 1].Value == null)
                                        break;
                                    // Both fields come from column 1, split on hyphens. For
                                    // example, "23-Bank A" gives txtvalue ["23", "Bank A"]. Any
                                    // text after a second hyphen is dropped.
                                    string[] dataArray = ((string)thisRange.Cells[i, 1].Value.ToString().Trim()).Split('-');
                                    txtvalue.Add(dataArray[0]);
                                    if (dataArray.Length > 1)
                                    {
                                        txtvalue.Add(dataArray[1]);
                                    }
                                    StatusMessage = string.Empty;
                                    // A row that fails validation is logged with its sheet row
                                    // number and left out of dtBNM.
                                    if (!clsCom.ValidationField(ExcelBNMColumn, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, null, out StatusMessage))
                                    {
                                        ReadError++;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, i.ToString(), StatusMessage);
                                        continue;
                                    }
                                    StatusMessage = string.Empty;
                                    // A reformat failure is logged, but the row is still added
                                    // below using whatever txtvalue then holds.
                                    if (!clsCom.ReformatData(ExcelBNMColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                                    {
                                        ReadError++;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                                    }
                                    DataRow dr = dtBNM.NewRow();
                                    dr["BNMCODE"] = txtvalue[0];
                                    dr["BANKNAME"] = txtvalue[1];
                                    dtBNM.Rows.Add(dr);

                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Unexpected Error: " + ex.Message, "Unexpected Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                //Clean Up Excel
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                // A workbook without a usable BNM Code sheet fails here, after Excel has been
                // released. Row-level errors do not make the method fail; they are only recorded
                // in the log.
                if (!BNMTab)
                {
                    ReadError++;
                    _status = "BNM Code sheet cannot found. Please download the updated template.";
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Only a folder that exists is accepted. OutputFolder and OutputPath are both updated, so
        /// Generate writes to the folder chosen here.
        /// </summary>
        private void cmdBrowseFolder_Click(object sender, EventArgs e)
        {
            DialogResult dialog = folderBrowserDialog1.ShowDialog();
            if (dialog == DialogResult.OK)
            {
                if (Directory.Exists(folderBrowserDialog1.SelectedPath))
                {
                    OutputFolder = new DirectoryInfo(folderBrowserDialog1.SelectedPath);
                    txtOutputPath.Text = folderBrowserDialog1.SelectedPath; 
                    OutputPath = txtOutputPath.Text;

                    if (!string.IsNullOrEmpty(txtInputFile.Text) && !string.IsNullOrEmpty(txtOutputPath.Text))
                    {
                        cmdGenerate.Enabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// Runs one full conversion: input checks, state reset, sheet conversion, file writes,
        /// optional report, log and summary. Generate is disabled afterwards until the file or
        /// folder is picked again.
        /// </summary>
        private void cmdGenerate_Click(object sender, EventArgs e)
        {
            // Because || short-circuits, ExcelFile is only read after the input box is known to be
            // non-empty.
            if (txtInputFile.Text == string.Empty || string.IsNullOrEmpty(ExcelFile.FullName) || !File.Exists(ExcelFile.FullName))
            {
                MessageBox.Show("Please select an excel file to proceed.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
                return;
            }
            else if (txtOutputPath.Text == string.Empty || string.IsNullOrEmpty(OutputFolder.FullName))
            {
                MessageBox.Show("Please select a valid output folder to proceed.", "Invalid Output Folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtOutputPath.Focus();
                return;
            }
            if (OutputFolder != null)
            {
                OutputPath = OutputFolder.FullName.ToString();
            }

            //Create Directory if not exist
            if (!Directory.Exists(OutputPath))
            {
                Directory.CreateDirectory(OutputPath);
            }                        
            ShowStatus("Reading Source File");
            strDetail = new StringBuilder();
            strPayment = new StringBuilder();
            // Totals, the list used to detect duplicate payment references, the error count and
            // the text builders are all reset, so a second run does not add to the first run's
            // output.
            TotalDetails = 0; TotalAmount = 0;
            TotalInvDetails = 0; TotalInvAmount = 0;
            paymentRefCheckList = new List<string>();
            ReadError = 0;
            ExcelError = 0;
            strReadErr = new StringBuilder();
            ConvertDate = DateTime.Now;
            PaymentDate = dtpPaymentDate.Value;
            StatusMessage = string.Empty;
            StatusMessage = string.Empty;
            OutputName = "CPS" + ConvertDate.ToString("yyyyMMdd");
            // dtCPS is rebuilt empty with 22 columns on each run. It is the table passed to
            // GenerateCPSReport.
            dtCPS = new DataTable();
            dtCPS.Columns.Add("ExtractDate");
            dtCPS.Columns.Add("ExtractTime");
            dtCPS.Columns.Add("Filler");
            dtCPS.Columns.Add("PayRef");
            dtCPS.Columns.Add("PayMode");
            dtCPS.Columns.Add("DeliverMode");
            dtCPS.Columns.Add("Amount");
            dtCPS.Columns.Add("ValueDate");
            dtCPS.Columns.Add("BeneName");
            dtCPS.Columns.Add("BeneAdd1");
            dtCPS.Columns.Add("BeneAdd2");
            dtCPS.Columns.Add("BeneAdd3");
            dtCPS.Columns.Add("BenePostCode");
            dtCPS.Columns.Add("BeneBanker");
            dtCPS.Columns.Add("BeneAccNo");
            dtCPS.Columns.Add("BeneMailAdd1");
            dtCPS.Columns.Add("BeneMailAdd2");
            dtCPS.Columns.Add("BeneMailAdd3");
            dtCPS.Columns.Add("BeneMailPostCode");
            dtCPS.Columns.Add("InvDate");
            dtCPS.Columns.Add("InvRef");
            dtCPS.Columns.Add("InvAmount");
            
            ShowStatus("Validating Source File");
            string summary;
            // If the sheet cannot be converted at all, the text files are not written and the
            // summary is the returned message.
            if (!ConvertCPSExcel(sheetname, out StatusMessage))
            {
                ReadError++;
                errorMessageExcel(ReadError.ToString(System.Globalization.CultureInfo.InvariantCulture), ExcelFile.Name, sheetname, "0", StatusMessage);
                summary = StatusMessage;
            }
            else
            {
                OutputName = "Payment";
                // Errors counted while converting rows block every output file. Only the log and
                // the summary are produced.
                if (ReadError > 0)
                {
                    summary = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath);
                }
                else
                {
                    ShowStatus("Generating Text File");
                    // Payment.txt is written from strDetail. Invoice.txt from strPayment is
                    // attempted only if that succeeded, and the report only if both succeeded and
                    // the box is ticked.
                    if (!CreateOutputFile(OutputPath, OutputName, null, strDetail, null, out StatusMessage))
                    {
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(System.Globalization.CultureInfo.InvariantCulture), ExcelFile.Name, sheetname, "0", StatusMessage);
                    }
                    else if (!CreateOutputFile(OutputPath, "Invoice", null, strPayment, null, out StatusMessage))
                    {
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(System.Globalization.CultureInfo.InvariantCulture), ExcelFile.Name, sheetname, "0", StatusMessage);
                    }
                    else if (chkExcelReport.Checked)
                    {
                        // The report and the log are named "CPS" plus a six-digit day, month and
                        // year, unlike the eight-digit form used when browsing.
                        OutputName = "CPS" + ConvertDate.ToString("ddMMyy");
                        StatusMessage = string.Empty;
                        ShowStatus("Generating Excel File");
                        if (!GenerateCPSReport(this.dtCPS, OutputName, out StatusMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                        }

                    }
                    // A failed write or report step above gives the error summary.
                    summary = ReadError > 0 ? string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath) : "Converted Successfully.";
                }
            }
            ShowStatus("Finished Converting");
            // OutputName was changed to "Payment" above, so it is set again here so the log gets
            // the CPS name whichever branch ran.
            OutputName = "CPS" + ConvertDate.ToString("ddMMyy");
            OutputLog(LogPath, OutputName);
            MessageBox.Show(summary, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
            cmdGenerate.Enabled = false;
        }

        /// <summary>
        /// Writes header, detail and footer to folder\name.txt, replacing any existing file, and
        /// creates the folder if it is missing. A null part is skipped. Header and footer get a
        /// line break, while the detail is written as is, so its own line endings decide the
        /// layout. On an exception it returns false with the exception text in _message; otherwise
        /// _message is "success".
        /// </summary>
        private bool CreateOutputFile(string _outputpath, string _filename, string _header, StringBuilder _detail, string _footer, out string _message)
        {
            if (!Directory.Exists(_outputpath))
            {
                Directory.CreateDirectory(_outputpath);
            }

            _message = "success";
            string fileextension = ".txt";
            try
            {
                using (StreamWriter sw = new StreamWriter(_outputpath + "\\" + _filename + fileextension, false))
                {
                    if (_header != null)
                    {
                        sw.WriteLine(_header);
                    }
                    if (_detail != null)
                    {
                        sw.Write(_detail.ToString());
                    }
                    if (_footer != null)
                    {
                        sw.WriteLine(_footer);
                    }
                    sw.Flush();
                }
                return true;
            }
            catch (Exception ex)
            {
                _message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Replaces each character in oldchars with newchar, one pass per character. For example,
        /// "a/b,c" with {'/', ','} and ' ' gives "a b c". A null or empty val is returned
        /// unchanged, but for any other value oldchars must not be null.
        /// </summary>
        private string ReplaceSpecialCharacter(string val, char[] oldchars, char newchar)
        {
            if (!string.IsNullOrEmpty(val))
            {
                if (oldchars.Length > 0)
                {
                    foreach (char r in oldchars)
                        val = val.Replace(r, newchar);
                }
            }

            return val;
        }
    }
}
