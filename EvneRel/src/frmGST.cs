/*
 * Reads the "GST Manager" worksheet of a chosen Excel workbook through Office interop, checks and
 * reformats each data row, and writes the rows as fixed-width lines to a text file named GSTPymt
 * plus ddMMyy in the chosen output folder. cmdGenerate_Click drives the run: ConvertGSTExcel opens
 * the workbook via ExcelStartUp, takes field lengths from row 1 and field names from row 3, then
 * turns rows from row 4 onward into padded lines in strDetail, running totals and rows of dtGST.
 * The text file is written only when no error was counted, and GenerateGSTReport then builds a
 * protected .xls summary from dtGST if the Report box is ticked. Errors gathered by
 * errorMessageExcel in strReadErr are appended to a log file by OutputLog at the end of every run.
 * The Excel COM objects sit in shared fields, so ExcelStartUp must run before any sheet access,
 * and KillExcel is called to quit Excel and release them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Globalization;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public class frmGST : Form
    {
        #region Object Initialization
        /// <summary>
        /// The Excel fields are shared by ExcelStartUp, ConvertGSTExcel, GenerateGSTReport and
        /// KillExcel. Each ExcelStartUp call overwrites them, so the report run reuses these same
        /// fields after the input workbook has been released.
        /// </summary>
        private Excel.Application xlsApp = null;
        private Excel.Workbook xlsWB = null;
        private Excel.Sheets xlsWSs = null;
        private Excel.Worksheet thisSheet = null;
        /// <summary>
        /// Set only when ExcelStartUp is given a sheet name. It is the input sheet's used range,
        /// and every cell read in ConvertGSTExcel goes through it.
        /// </summary>
        private Excel.Range xlsRange = null;
        /// <summary>
        /// ExcelFile is set by the file browse button and OutputFolder by the folder browse button.
        /// cmdGenerate_Click reads both, and it is only enabled once both text boxes are filled.
        /// </summary>
        private FileInfo ExcelFile = null;
        private DirectoryInfo OutputFolder = null;
        #endregion

        #region Variable Declaration
        /// <summary>
        /// OutputLog creates this folder if it is missing.
        /// </summary>
        private static string LogPath = Application.StartupPath + @"\Log";
        private string StatusMessage = String.Empty;
        private string OutputPath = String.Empty;
        private string OutputName = String.Empty;
        private DataTable dtBNM;
        private DataTable dtCompany;
        private DataTable dtGST;
        /// <summary>
        /// ReadError counts every error logged in the current run, and any value above zero stops
        /// the text file from being written. ExcelError numbers report failures and is not reset by
        /// cmdGenerate_Click, so its numbering continues across runs.
        /// </summary>
        private int ReadError = 0;
        private int ExcelError = 0;
        private int TotalCount = 0;
        /// <summary>
        /// Holds amounts in hundredths: the report divides it by 100 before showing it.
        /// </summary>
        private long TotalAmount = 0;
        /// <summary>
        /// The run's start time. It gives the output file name, the time stamp on every log entry
        /// and the date cell of the report.
        /// </summary>
        private DateTime ConvertDate = new DateTime();
        private DateTime PaymentDate = new DateTime();
        /// <summary>
        /// strReadErr collects log entries until OutputLog writes and clears them. strDetail
        /// collects the fixed-width lines that CreateOutputFile writes.
        /// </summary>
        private StringBuilder strReadErr = new StringBuilder();
        private StringBuilder strDetail = new StringBuilder();
        private StringBuilder strExcelErr = new StringBuilder();
        private string emailregex = "^([0-9a-zA-Z]([-\\.\\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\\w]*[0-9a-zA-Z]\\.)+[a-zA-Z]{2,9})$";
        private bool encryptcheck = false;
        private bool BNMTab = false;
        private bool SetupTab = false;
        private List<string> excelrow;
        private List<string> txtvalue;
        /// <summary>
        /// From fieldname to regexPattern the lists run in parallel: index i describes input column
        /// i+1 (A to H). ConvertGSTExcel rebuilds them on each run and passes them to
        /// clsCom.ValidationField and clsCom.ReformatData.
        /// </summary>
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
        /// <summary>
        /// strvalue and strlength to strpadspace run in parallel over the nine output fields, in
        /// output order. Index 0 is the biller name and the last index is the amount.
        /// </summary>
        private List<string> strvalue;
        private List<int> strlength;
        private List<char> strpattern;
        private List<string> strpadding;
        private List<bool> strpadspace;
        private List<int> strlengthext;
        private List<char> strpatternext;
        private List<string> strpaddingext;
        private List<bool> strpadspaceext;
        private static string sheetname = "GST Manager";
        /// <summary>
        /// The template layout: eight input columns, nine output fields once the biller name is
        /// added, field lengths in row 1, field names in row 3 and data from row 4. topfieldrow is
        /// the least number of used rows accepted.
        /// </summary>
        private static int ExcelColumnCount = 8;
        private static int OutputColumnCount = 9;
        private static int fieldlengthrow = 1;
        private static int topfieldrow = 3;
        private static int fieldnamerow = 3;
        private static int excelstartread = 4;
        /// <summary>
        /// Serves both as the text box limit and as the width of the first field of each output
        /// line.
        /// </summary>
        private const int BillerNameLength = 100;
        #endregion

        #region Controls
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.CheckBox chkExcelReport;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblOrgCode;
        private System.Windows.Forms.DateTimePicker dtpPaymentDate;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.Button cmdGenerate;
        private System.Windows.Forms.Button cmdBrowseFolder;
        private System.Windows.Forms.TextBox txtOutputPath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboCompanyCode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button cmdBrowseFile;
        private System.Windows.Forms.TextBox txtInputFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TextBox txtBillerName;
        private System.ComponentModel.IContainer components = null;
        #endregion

        public frmGST()
        {
            InitializeComponent();
        }

        private void ShowStatus(string _message)
        {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }

        /// <summary>
        /// The title, dialog settings and starting state are set here rather than in the designer
        /// code.
        /// </summary>
        private void frmGST_Load(object sender, EventArgs e)
        {
            lblStatus.Visible = false;
            this.Text = sheetname;
            lblTitle.Text = sheetname;
            frmMenu.ApplyTheme(this);

            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "Excel File(*.xls,*.xlsx)|*.xls;*.xlsx"; 
            folderBrowserDialog1.RootFolder = Environment.SpecialFolder.Desktop;
            folderBrowserDialog1.ShowNewFolderButton = true;

            // The picker accepts dates from one year back to about a hundred years ahead of the
            // day the form loads.
            dtpPaymentDate.MinDate = DateTime.Now.AddDays(-365);
            dtpPaymentDate.MaxDate = DateTime.Now.AddDays(36500);
            OutputPath = System.Windows.Forms.Application.StartupPath + @"\Output";
            // Generate stays disabled until both an input file and an output folder have been
            // chosen.
            cmdGenerate.Enabled = false;
            lblOrgCode.Text = string.Empty;
            // Restores the biller name that cmdGenerate_Click saved at the end of the last run.
            txtBillerName.Text = GetAppSetting("GSTBillerName");
            txtBillerName.MaxLength = BillerNameLength;
        }

        private void cmdBrowseFile_Click(object sender, EventArgs e)
        {
            ShowStatus("Browsing File");
            // The organisation label is cleared on each browse, even if the dialog is cancelled.
            lblOrgCode.Text = string.Empty;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (openFileDialog1.CheckFileExists)
                {
                    txtInputFile.Text = openFileDialog1.FileName;
                    ExcelFile = new FileInfo(openFileDialog1.FileName);
                    // Generate is enabled only when both paths are present, so the order in which
                    // the two browse buttons are used does not matter.
                    if (!string.IsNullOrEmpty(txtInputFile.Text) && !string.IsNullOrEmpty(txtOutputPath.Text))
                    {
                        cmdGenerate.Enabled = true;
                    }
                    ShowStatus("Finished Reading");
                }
            }
        }

        private void cmdBrowseFolder_Click(object sender, EventArgs e)
        {
            DialogResult dr = folderBrowserDialog1.ShowDialog();
            if (dr == DialogResult.OK)
            {
                // Only a folder that exists is kept. OutputFolder and OutputPath are updated
                // together, so the later checks and the output location agree.
                if (System.IO.Directory.Exists(folderBrowserDialog1.SelectedPath) == true)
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

        private void cmdGenerate_Click(object sender, EventArgs e)
        {
            string msg;

            // The checks run in order: input file, output folder, empty biller name, biller name
            // length. The first one that fails shows a message, moves focus to its field and ends
            // the handler.
            if (txtInputFile.Text == string.Empty || string.IsNullOrEmpty(ExcelFile.FullName) || !File.Exists(ExcelFile.FullName))
            {
                MessageBox.Show("Please select an excel file to proceed.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                txtInputFile.Focus();
                return;
            }
            else if (txtOutputPath.Text == string.Empty || string.IsNullOrEmpty(OutputFolder.FullName))
            {
                MessageBox.Show("Please select a valid output folder to proceed.", "Invalid Output Folder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                txtOutputPath.Focus();
                return;
            }
            else if (txtBillerName.Text.Trim() == string.Empty)
            {
                MessageBox.Show("Please enter Biller Name.", "Empty Biller Name", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                txtBillerName.Focus();
                return;
            }
            else if (txtBillerName.Text.Trim().Length > BillerNameLength)
            {
                MessageBox.Show("Biller Name cannot more than " + BillerNameLength.ToString() + " character.", "Biller Name Exceed Length", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                txtBillerName.Focus();
                return;
            }
            else
            {
                // A folder deleted after browsing is created again here, so CreateOutputFile and
                // the report have a place to write.
                if ((OutputFolder != null))
                {
                    OutputPath = OutputFolder.FullName;
                }
                if (Directory.Exists(OutputPath) == false)
                {
                    Directory.CreateDirectory(OutputPath);
                }
                ShowStatus("Reading Source File");
                // Resets the per-run state so that a second click does not carry over detail
                // lines, totals or errors from the run before.
                strDetail = new System.Text.StringBuilder();
                TotalCount = 0;
                TotalAmount = 0;
                ReadError = 0;
                strReadErr = new System.Text.StringBuilder();
                ConvertDate = System.DateTime.Now;
                StatusMessage = String.Empty;
                msg = String.Empty;
                // ddMMyy gives six digits (day, month, two-digit year), so every run on the same
                // day writes to the same output and log names.
                OutputName = "GSTPymt" + ConvertDate.ToString("ddMMyy");

                // The column order matches the order of strvalue, because ConvertGSTExcel fills
                // each row by index. The amount therefore comes last.
                dtGST = new DataTable();
                dtGST.Columns.Add("BillerName");
                dtGST.Columns.Add("SourceAccount");
                dtGST.Columns.Add("GSTNo");
                dtGST.Columns.Add("FilingPeriod");
                dtGST.Columns.Add("MediaNo");
                dtGST.Columns.Add("Filler1");
                dtGST.Columns.Add("Filler2");
                dtGST.Columns.Add("Filler3");
                dtGST.Columns.Add("Amount");

                ShowStatus("Validating Source File");
                // A false result means the workbook or template could not be used. A true result
                // can still leave row errors counted in ReadError.
                if (!ConvertGSTExcel(sheetname, out StatusMessage))
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                    msg = StatusMessage;
                }
                else
                {
                    OutputName = "GSTPymt" + ConvertDate.ToString("ddMMyy");
                    // A single row error means no text file is produced at all.
                    if (ReadError > 0)
                    {
                        msg = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath);
                    }
                    else
                    {
                        ShowStatus("Generating Text File");
                        // No header or footer is passed, so the file holds only the detail lines.
                        if (!CreateOutputFile(OutputPath, OutputName, null, strDetail, null, out StatusMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                        }
                        else
                        {
                            // The report is built only after the text file has been written.
                            if (chkExcelReport.Checked == true)
                            {
                                StatusMessage = String.Empty;
                                ShowStatus("Generating Excel File");
                                if (!GenerateGSTReport(dtGST, OutputName, out StatusMessage))
                                {
                                    ReadError++;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                                }
                            }
                        }
                        msg = ReadError > 0 ? string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath) : "Converted Successfully.";
                    }
                }
                ShowStatus("Finished Converting");
                // The log is written on every run, including runs that stopped at the template
                // checks.
                OutputLog(LogPath, OutputName);
                MessageBox.Show(msg, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The biller name is saved after every run, whatever the result. The trimmed value
                // cannot be empty here, so SetAppSetting always updates the setting.
                SetAppSetting("GSTBillerName", txtBillerName.Text.Trim());
                // A new run needs the file or folder browse button to enable Generate again.
                cmdGenerate.Enabled = false;
            }
        }

        private bool ConvertGSTExcel(string _tabname, out string _status)
        {
            // Returns false only for workbook, template or Excel shutdown problems. A row that
            // fails is logged, counted in ReadError and skipped, and the method still returns
            // true.
            _status = string.Empty;

            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status))
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }

            // Columns.Count is the width of the used range, not of the whole sheet.
            if (xlsRange.Columns.Count < ExcelColumnCount)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _status = "The columns of the sheet is less than " + ExcelColumnCount.ToString() + ".";
                return false;
            }

            #region EXCEL STYLE DECLARE 
            //EXCEL COLUMNS
            //A               B       C              D        E         F         G         H
            // SourceAccount | GSTNo | FilingPeriod | Amount | MediaNo | Filler1 | Filler2 | Filler3
            needvalidate = new List<bool>() { true, true, true, true, true, true, true, true };
            // Column C (FilingPeriod) is the only optional DATETIME field. Its format string is
            // passed unchanged to clsCom, and the report later parses the result as yyyyMMdd.
            // Column D (Amount) has format "100" and is later read as an integer in hundredths: a
            // reformatted value of 12345 shows as 123.45 in the report.
            mandatorycheck = new List<bool>() { true, true, false, true, false, false, false, false };
            datatype = new List<string>() { "ALPHANUMERIC", "NUMERIC", "DATETIME", "NUMERIC", "ALPHANUMERIC", "ALPHANUMERIC", "ALPHANUMERIC", "ALPHANUMERIC" };
            onlypositive = new List<bool>() { false, false, false, false, false, false, false, false };
            needformat = new List<bool>() { false, false, true, true, false, false, false, false };
            needconvert = new List<bool>() { true, false, true, true, false, false, false, true };
            dataformat = new List<string>() { "NONE", "0", "dd/MM/yy|dd/MM/yyyy|d/M/yy|d/M/yyyy>yyyyMMdd", "100", "NONE", "NONE", "NONE", "NONE" };
            validatelength = new List<bool>() { true, true, true, true, true, true, true, true };
            truncate = new List<bool>() { false, false, false, false, false, false, false, false };
            regexPattern = new List<string>() { "NONE", "NONE", "NONE", "NONE", "NONE", "NONE", "NONE", "NONE" };
            #endregion


            // Fewer than three used rows means the length and name rows of the template are
            // missing.
            if (xlsRange.Rows.Count < topfieldrow)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _status = thisSheet.Name + " tab detected error at top three rows. Please download the updated template.";
                return false;
            }

            // All eight columns are checked before anything is reported, so a missing length and a
            // missing name each produce their own log entry.
            bool chkfieldname = true;
            bool chkfieldlength = true;
            for (int x = 1; x <= ExcelColumnCount; x++)
            {
                if (xlsRange.Cells[fieldlengthrow, x] == null || xlsRange.Cells[fieldlengthrow, x].Value == null)
                {
                    chkfieldlength = false;
                }
                else if (string.IsNullOrEmpty(xlsRange.Cells[fieldlengthrow, x].Value.ToString()))
                {
                    chkfieldlength = false;
                }
                if (xlsRange.Cells[fieldnamerow, x] == null || xlsRange.Cells[fieldnamerow, x].Value == null)
                {
                    chkfieldname = false;
                }
                else if (string.IsNullOrEmpty(xlsRange.Cells[fieldnamerow, x].Value.ToString()))
                {
                    chkfieldname = false;
                }
            }//end for
            if (!chkfieldlength || !chkfieldname)
            {
                if (!chkfieldlength)
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(CultureInfo.InvariantCulture), ExcelFile.Name, thisSheet.Name, fieldlengthrow.ToString(CultureInfo.InvariantCulture), "There is missing field length.");
                }
                if (!chkfieldname)
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(CultureInfo.InvariantCulture), ExcelFile.Name, thisSheet.Name, fieldnamerow.ToString(CultureInfo.InvariantCulture), "There is missing field name.");
                }
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _status = "Either field name or field length is empty. Please download the latest template.";
                return false;
            }

            //Trim Value
            char[] charspace = new char[] { '\n', '\t' };
            char replacechar = ' ';
            fieldname = new List<string>();
            for (int x = 1; x <= ExcelColumnCount; x++)
            {
                fieldname.Add(ReplaceSpecialCharacter(xlsRange.Cells[fieldnamerow, x].Value.ToString().Trim(), charspace, replacechar));
            }
            //Field length row
            fieldlength = new List<int>();
            chkfieldname = true;
            string validationmessage = String.Empty;
            // Every field length is tested before the method fails, so each bad length is logged
            // under its field name.
            for (int x = 1; x <= ExcelColumnCount; x++)
            {
                if (clsCom.isNumeric(xlsRange.Cells[fieldlengthrow, x].Value.ToString().Trim(), false, out validationmessage))
                {
                    fieldlength.Add(Convert.ToInt32(xlsRange.Cells[fieldlengthrow, x].Value));
                }
                else
                {
                    chkfieldname = false;
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(CultureInfo.InvariantCulture), ExcelFile.Name, thisSheet.Name, fieldlengthrow.ToString(CultureInfo.InvariantCulture), "Field length of " + fieldname[x - 1] + " not a valid numeric.");
                }
            }
            if (!chkfieldname)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _status = "One or more field length not valid numeric.";
                return false;
            }


            #region  Output definition

            // Text fields get their width from row 1 of the sheet and are given a space and
            // "RIGHT". The biller name instead has the fixed width of 100. The amount takes column
            // D's width, a '0' and "LEFT", and comes last, so strlength uses fieldlength[3] at the
            // end rather than in sheet order.
            strlength = new List<int>();
            strpattern = new List<char>();
            strpadding = new List<string>();
            strpadspace = new List<bool>();

            //BillerName Length
            strlength.Add(BillerNameLength);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);

            //SourceAccount Length
            strlength.Add(fieldlength[0]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);

            //GSTNo Length
            strlength.Add(fieldlength[1]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);

            //FilingPeriod Length
            strlength.Add(fieldlength[2]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);

            //MediaNo Length
            strlength.Add(fieldlength[4]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);

            //Filler1 Length
            strlength.Add(fieldlength[5]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);

            //Filler2 Length
            strlength.Add(fieldlength[6]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);

            //Filler3 Length
            strlength.Add(fieldlength[7]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);

            //Amount Length
            strlength.Add(fieldlength[3]);
            strpattern.Add('0');
            strpadding.Add("LEFT");
            strpadspace.Add(false);

            #endregion


            // Reading stops at the first row whose eight cells are all empty, or at the end of the
            // used range. Rows below a blank row are never read.
            for (int a = excelstartread; a <= xlsRange.Rows.Count; a++)
            {
                bool hasvalue = false;
                for (int x = 1; x <= ExcelColumnCount; x++)
                {
                    if (xlsRange.Cells[a, x].Value != null)
                    {
                        hasvalue = true;
                        break;
                    }
                }
                if (!hasvalue)
                {
                    break;
                }
                txtvalue = new List<string>();
                for (int x = 1; x <= ExcelColumnCount; x++)
                {
                    // An empty cell becomes an empty string. Other values are trimmed.
                    txtvalue.Add((xlsRange.Cells[a, x].Value != null) ? xlsRange.Cells[a, x].Value.ToString().Trim() : string.Empty);
                } //end for
                StatusMessage = string.Empty;
                // The row number logged is the sheet row a, so a user can find the bad row in the
                // workbook.
                if (!clsCom.ValidationField
                    (ExcelColumnCount, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, a.ToString(), StatusMessage);
                    continue;
                }
                StatusMessage = string.Empty;
                // Later steps read txtvalue after this call, so the output line and the totals use
                // whatever ReformatData leaves in it.
                if (!clsCom.ReformatData
                    (ExcelColumnCount, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, a.ToString(), StatusMessage);
                    continue;
                }

                //Process Here After Success Validation
                strvalue = new List<string>() { 
                    txtBillerName.Text.Trim(), 
                    txtvalue[0], 
                    txtvalue[1], 
                    txtvalue[2],
                    txtvalue[4],
                    txtvalue[5],
                    txtvalue[6],
                    txtvalue[7],
                    txtvalue[3]
                };

                // strvalue, built just above, puts the row in output order and moves the amount
                // (column D) to the end, so its indices line up with strlength and the dtGST
                // columns.
                StatusMessage = string.Empty;
                // On success GenerateDetail appends this row's line to strDetail.
                if (!clsCom.GenerateDetail
                    (OutputColumnCount, strDetail, strvalue, strlength, strpattern, strpadding, strpadspace, out StatusMessage))
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, a.ToString(), StatusMessage);
                    continue;
                }
                // A row is counted and totalled only after validation, reformatting and detail
                // generation have all succeeded.
                TotalCount++;
                TotalAmount = TotalAmount + Convert.ToInt64(txtvalue[3]);
                DataRow dr = dtGST.NewRow();
                for (int drc = 0; drc < strvalue.Count; drc++)
                {
                    dr[drc] = strvalue[drc];
                }
                dtGST.Rows.Add(dr);
            }// end xlsrow for
            // A sheet with no good rows is logged as an error. That error stops the text file in
            // the caller, but this method still returns true.
            if (TotalCount == 0)
            {
                ReadError++;
                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
            }

            StatusMessage = string.Empty;
            _status = "Success";
            // If Excel cannot be shut down, the run is treated as failed and KillExcel's message
            // is returned.
            if (!KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage))
            {
                _status = StatusMessage;
                return false;
            }
            return true;
        }

        private bool GenerateGSTReport(DataTable dt, String filename, out string status)
        {
            // Builds the report in a new blank workbook. Header rows 1 to 3 come from
            // ExcelReportHeader, labels go in row 5, column titles in row 7, then the data rows,
            // the totals and an end line. The sheet is protected and saved as an .xls file named
            // like the text file.
            StatusMessage = string.Empty;
            status = "Success";
            // Passing no file name makes ExcelStartUp add a new workbook. Passing no sheet name
            // makes it use the first sheet.
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                status = StatusMessage;
                return false;
            }
            StatusMessage = string.Empty;
            // Row 7 holds the column titles. The same value tells ExcelReportHeader how many rows
            // above it to clear.
            int lastrow = 7; //column header row
            if (!ExcelReportHeader("GST Manager", lastrow, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                status = StatusMessage;
                return false;
            }
            try
            {
                thisSheet.Cells[5, 5].Font.Bold = true;
                thisSheet.Cells[5, 5] = "Creditng Date :";
                // The date shown is the run's ConvertDate, formatted with the en-US culture.
                thisSheet.Cells[5, 6] = ConvertDate.ToString("dd/MM/yyyy", (new CultureInfo("en-US")));
                thisSheet.Cells[lastrow, 1].Font.Bold = true;
                thisSheet.Cells[lastrow, 1] = "Biller Name";
                thisSheet.Columns[1].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                thisSheet.Columns[1].WrapText = true;
                thisSheet.Cells[lastrow, 2].Font.Bold = true;
                thisSheet.Cells[lastrow, 2] = "Source Account";
                thisSheet.Columns[2].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                thisSheet.Columns[2].WrapText = true;
                thisSheet.Cells[lastrow, 3].Font.Bold = true;
                thisSheet.Cells[lastrow, 3] = "GST No";
                thisSheet.Columns[3].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                thisSheet.Columns[3].WrapText = true;
                thisSheet.Cells[lastrow, 4].Font.Bold = true;
                thisSheet.Cells[lastrow, 4] = "Filing Period";
                thisSheet.Columns[4].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                thisSheet.Columns[4].WrapText = false;
                thisSheet.Cells[lastrow, 5].Font.Bold = true;
                thisSheet.Cells[lastrow, 5] = "Media No";
                thisSheet.Columns[5].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                thisSheet.Columns[5].WrapText = true;
                thisSheet.Cells[lastrow, 6].Font.Bold = true;
                thisSheet.Cells[lastrow, 6] = "Amount";
                thisSheet.Columns[6].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Columns[6].WrapText = false;

                // The first data row is taken as one past the last used row, row 8 below the
                // titles.
                lastrow = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count - 1;
                lastrow++;

                foreach (DataRow dr in dt.Rows)
                {
                    // FilingPeriod holds yyyyMMdd text at this point, or nothing when the optional
                    // column was left blank; a blank period stays blank in the report.
                    DateTime filingPeriod = dr["FilingPeriod"].ToString() == string.Empty ? DateTime.MinValue : DateTime.ParseExact(dr["FilingPeriod"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    // Amounts are stored in hundredths. For example "12345" becomes 123.45, shown
                    // with two decimals.
                    decimal inputPaymentAmt = Convert.ToDecimal(dr["Amount"].ToString()) / 100;
                    thisSheet.Cells[lastrow, 1] = dr["BillerName"].ToString();
                    thisSheet.Cells[lastrow, 2] = dr["SourceAccount"].ToString();
                    thisSheet.Cells[lastrow, 3] = dr["GSTNo"].ToString();
                    // DateTime.MinValue marks a blank filing period, so the cell is left empty.
                    thisSheet.Cells[lastrow, 4] = filingPeriod == DateTime.MinValue ? string.Empty : filingPeriod.ToString("dd/MM/yyyy", (new CultureInfo("en-US")));
                    thisSheet.Cells[lastrow, 5] = dr["MediaNo"].ToString();
                    thisSheet.Cells[lastrow, 6] = clsCom.FormatDecimaltoString(inputPaymentAmt.ToString(), 2, true);
                    lastrow++;
                }

                // With two data rows in rows 8 and 9, lastrow is 10 after the loop. The total
                // amount then goes in row 11, the record count in row 12, and the end line in row
                // 14.
                decimal Amount = Convert.ToDecimal(TotalAmount) / 100;
                lastrow++;
                thisSheet.Cells[lastrow, 5] = "TOTAL AMOUNT :";
                thisSheet.Cells[lastrow, 6] = clsCom.FormatDecimaltoString(Amount.ToString(), 2, true);
                lastrow++;
                thisSheet.Cells[lastrow, 5] = "TOTAL RECORDS :";
                thisSheet.Cells[lastrow, 6] = TotalCount.ToString();
                lastrow++;
                lastrow++;
                thisSheet.Cells[lastrow, 1] = "*** End of Report ***";
                thisSheet.Protect("REPLACE_WITH_SHEET_PASSWORD", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // The report sits next to the text file in OutputPath and shares its base name.
                String filePath = Path.Combine(this.OutputPath, filename + ".xls");
                xlsWB.SaveAs(filePath,
                Excel.XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                return true;
            }
            catch (Exception ex)
            {
                // The error is shown at once and also returned in status, which the caller logs.
                MessageBox.Show("Unexpected Error: " + ex.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                status = "Unexpected Error: " + ex.Message;
                return false;
            }
        }

        private bool ExcelReportHeader(string title, int lastrow, out string message)
        {
            // Sets the report's look: application-wide font, text-format columns A to F with fixed
            // widths, two images at the top left, two bold right-aligned labels in F2 and F3, and
            // a line under row 3.
            message = "Success";
            //Setting Header
            xlsApp.StandardFont = "Arial";
            xlsApp.StandardFontSize = 11;
            try
            {
                // The "@" text format keeps values as typed, so account numbers keep their leading
                // zeros.
                thisSheet.Columns["A"].NumberFormat = "@";
                thisSheet.Columns["A"].ColumnWidth = 30;
                thisSheet.Columns["B"].NumberFormat = "@";
                thisSheet.Columns["B"].ColumnWidth = 15;
                thisSheet.Columns["C"].NumberFormat = "@";
                thisSheet.Columns["C"].ColumnWidth = 15;
                thisSheet.Columns["D"].NumberFormat = "@";
                thisSheet.Columns["D"].ColumnWidth = 15;
                thisSheet.Columns["E"].NumberFormat = "@";
                thisSheet.Columns["E"].ColumnWidth = 20;
                thisSheet.Columns["F"].NumberFormat = "@";
                thisSheet.Columns["F"].ColumnWidth = 20;

                // Clears column A above the title row before the images and labels are placed.
                for (int i = 1; i < lastrow; i++)
                {
                    thisSheet.Cells[i, 1] = string.Empty;
                }
                // Both images are loaded from the Resources folder beside the application. A
                // missing image ends up in the catch below and a false result.
                thisSheet.Shapes.AddPicture(Path.Combine(Application.StartupPath, @"Resources\ATT00287.gif"), MsoTriState.msoFalse, MsoTriState.msoCTrue, 0f, 0f, 165, 46);
                thisSheet.Shapes.AddPicture(Path.Combine(Application.StartupPath, @"Resources\ATT00290.gif"), MsoTriState.msoFalse, MsoTriState.msoCTrue, 150f, 0f, 207, 42);
                thisSheet.Cells[2, 6].Font.Bold = true;
                thisSheet.Cells[2, 6].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[2, 6] = "CALDANO BizConverter";
                thisSheet.Cells[3, 6].Font.Bold = true;
                thisSheet.Cells[3, 6].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[3, 6] = title;
                // The bottom border on A3:F3 separates the header block from the rows below.
                Excel.Range titleRange = thisSheet.Range["A3", "F3"];
                Excel.Borders border = titleRange.Borders;
                border[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                border[Excel.XlBordersIndex.xlEdgeBottom].Weight = "2";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            // Opens a new, maximised main page in the same MDI parent and records its lower-case
            // name in frmMenu.frmLoaded. This handler does not close the current form.
            frmMainPage mainPage = new frmMainPage();
            frmMenu.frmLoaded = mainPage.Name.ToLower();
            mainPage.MdiParent = this.MdiParent;
            mainPage.ControlBox = false;
            mainPage.MaximizeBox = false;
            mainPage.MinimizeBox = false;
            mainPage.WindowState = FormWindowState.Maximized;
            mainPage.Show();
        }

        #region Excel
        // Method: ExcelStartUp
        /// <summary>
        /// Start Excel and Get Information of Excel.
        /// </summary>
        /// <param name="_filename"></param>
        /// <param name="_sheetname"></param>
        /// <param name="_status"></param>
        /// <returns></returns>
        private bool ExcelStartUp(string _filename, string _sheetname, out string _status)
        {
            // Excel is started hidden. With a file name the workbook is opened; without one a new
            // workbook with a single worksheet is added. A failure returns false with a message,
            // possibly leaving partly created objects in the fields, so callers call KillExcel.
            try
            {

                // Start Excel
                xlsApp = new Excel.Application();
                if (xlsApp == null)
                {
                    _status = "EXCEL could not be started. Check that your office installation and project references are correct.";
                    return false;
                }

                //hide excel window
                xlsApp.Visible = false;
                xlsWB = null;

                //Open workbook for read
                if (!String.IsNullOrEmpty(_filename))
                {
                    xlsWB = xlsApp.Workbooks.Open(_filename, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                else
                {
                    xlsWB = xlsApp.Workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
                }

                if (xlsWB == null)
                {
                    _status = "Excel file could not found!";
                    return false;
                }


                thisSheet = null;

                xlsWSs = xlsWB.Worksheets;
                if (!String.IsNullOrEmpty(_sheetname))
                {
                    // Sheet names are compared with ==, so the match is exact and case-sensitive.
                    // If no sheet has the name, thisSheet stays null and the method fails.
                    foreach (Excel.Worksheet input in xlsWSs)
                    {
                        if (input.Name == _sheetname)
                        {
                            thisSheet = (Excel.Worksheet)xlsWSs[_sheetname];
                        }
                    }
                    if (thisSheet == null)
                    {
                        _status = String.Format("Excel sheet ({0}) could not found!", _sheetname);
                        return false;
                    }

                    xlsRange = thisSheet.UsedRange;

                }
                else
                {
                    // Without a sheet name, the first sheet is used and xlsRange is left as it
                    // was.
                    thisSheet = (Excel.Worksheet)xlsWB.Worksheets.get_Item(1);
                    if (thisSheet == null)
                    {
                        _status = "Worksheet could not be created. Check that your office installation and project references are correct.";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }
            _status = "Success";
            return true;
        }


        /// <summary>
        /// Method: KillExcel
        /// </summary>
        /// <param name="_xlsapp"></param>
        /// <param name="_workbook"></param>
        /// <param name="_worksheets"></param>
        /// <returns></returns>
        private bool KillExcel(Excel.Application _xlsapp, Excel.Workbook _workbook, Excel.Sheets _worksheets, out string _message)
        {
            // Alerts are turned off so that closing does not prompt to save. The workbooks are
            // closed and Excel is quit, then each COM wrapper is released and the garbage
            // collector runs twice so the hidden Excel process can end.
            try
            {
                if (_xlsapp != null)
                {
                    _xlsapp.DisplayAlerts = false;
                    if (_workbook != null) _workbook.Close(null, null, null);
                    _xlsapp.Workbooks.Close();
                    _xlsapp.Quit();
                }
                if (_worksheets != null && Marshal.IsComObject(_worksheets)) Marshal.FinalReleaseComObject(_worksheets);
                if (_workbook != null && Marshal.IsComObject(_workbook)) Marshal.FinalReleaseComObject(_workbook);
                if (_xlsapp != null && Marshal.IsComObject(_xlsapp)) Marshal.FinalReleaseComObject(_xlsapp);

                _worksheets = null;
                _workbook = null;
                _xlsapp = null;
                GC.Collect();
                GC.Collect();
                _message = "Success";
                return true;
            }
            catch (Exception ex)
            {
                _message = "Unexpected Error: " + ex.Message;
                return false;
            }
        }
        #endregion Excel

        #region Standard functions
        //Standard functions

        /// <summary>
        /// Method: errorMessageExcel
        /// </summary>
        /// <param name="_errCount"></param>
        /// <param name="_file"></param>
        /// <param name="_sheet"></param>
        /// <param name="_LineCount"></param>
        /// <param name="_strMessage"></param>
        private void errorMessageExcel(string _errCount, string _file, string _sheet, string _LineCount, string _strMessage)
        {
            // Each error adds three lines: the time stamp with file, sheet and row, then the error
            // number padded to five characters before the message, then a blank line. Error 3 with
            // message "X" gives "3    X". Every entry of a run carries the same ConvertDate time.
            strReadErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss") + " File :" + _file + ", Sheet :" + _sheet + ", line " + _LineCount);
            strReadErr.AppendLine(_errCount.PadRight(5) + _strMessage);
            strReadErr.AppendLine(string.Empty);
        }

        /// <summary>
        /// Method: OutputLog
        /// </summary>
        /// <param name="_logpath"></param>
        private void OutputLog(String _logpath, String _fileName)
        {
            // Appends to Log<name>.txt in the log folder, so runs on the same day add to one file.
            // Each block holds the start time, column titles, the collected errors or a success
            // line, and the end time.
            if (Directory.Exists(_logpath) == false)
            {
                Directory.CreateDirectory(_logpath);
            }

            using (StreamWriter _logstream = new StreamWriter(_logpath + "\\Log" + _fileName + ".txt", true))
            {
                _logstream.WriteLine("Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));
                _logstream.WriteLine("".PadRight(70, '-'));
                _logstream.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
                _logstream.WriteLine("".PadRight(70, '-'));
                _logstream.WriteLine();
                if (strReadErr.Length > 0)
                {
                    _logstream.Write(strReadErr.ToString());
                    // Clearing the buffer after writing stops the entries from being logged again
                    // on the next run.
                    strReadErr.Clear();
                }
                else {                 
                    _logstream.WriteLine("         Successful! There are no error/warning found!            ");                
                }
                //write summary
                _logstream.WriteLine();
                _logstream.WriteLine("".PadRight(70, '-'));
                _logstream.WriteLine("End Time: " + DateTime.Now.ToString("dd MMM yyyy HH:mm:ss"));
                _logstream.WriteLine();
                _logstream.Flush();
            }
        }

        /// <summary>
        /// Method: CreateOutputFile
        /// </summary>
        /// <param name="_outputpath"></param>
        /// <param name="_filename"></param>
        /// <param name="_header"></param>
        /// <param name="_detail"></param>
        /// <param name="_footer"></param>
        private bool CreateOutputFile(String _outputpath, String _filename, String _header, StringBuilder _detail, String _footer, out string _message)
        {

            // The file is overwritten, not appended. Header and footer are written as whole lines
            // when not null, and the detail is written exactly as built.
            if (Directory.Exists(_outputpath) == false)
            {
                Directory.CreateDirectory(_outputpath);
            }
            _message = "success";
            string _ext = ".txt";
            try
            {
                using (StreamWriter _outputstream = new StreamWriter(_outputpath + "\\" + _filename + _ext, false))
                {
                    if ((_header != null))
                    {
                        _outputstream.WriteLine((_header));
                    }
                    if ((_detail != null))
                    {
                        _outputstream.Write(_detail.ToString());
                    }

                    if ((_footer != null))
                    {
                        _outputstream.WriteLine((_footer));
                    }
                    _outputstream.Flush();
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
        /// Method: GetCompanyCode
        /// </summary>
        /// <returns></returns>
        private List<string> GetCompanyCode()
        {
            // An item such as "X Ltd (07)" gives the name "X Ltd", which is matched against
            // COMPNAME in dtCompany. The values of the last matching row are returned, and an
            // empty list means no match. The item text must contain " (": otherwise LastIndexOf
            // returns -1 and Substring throws before the try is reached.
            List<string> _list = new List<string>();

            String invalue = comboCompanyCode.SelectedItem.ToString();
            String compname = invalue.Substring(0, invalue.LastIndexOf(" ("));

            if (!string.IsNullOrEmpty(compname))
            {
                try
                {
                    DataRow[] drs = dtCompany.Select("COMPNAME = '" + SQLEncode(compname) + "'");
                    if (drs.Length > 0)
                    {
                        foreach (DataRow dr in drs)
                        {
                            _list = new List<string>();
                            for (int drc = 0; drc < dtCompany.Columns.Count; drc++)
                            {
                                _list.Add(dr[drc].ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            return _list;
        }

        /// <summary>
        /// Method: ReplaceSpecialCharacter
        /// Replace each of the given characters with the replacement character.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="oldchars"></param>
        /// <param name="newchar"></param>
        /// <returns></returns>
        private string ReplaceSpecialCharacter(string val, char[] oldchars, char newchar)
        {
            // Null or empty input is returned unchanged.
            if (!string.IsNullOrEmpty(val))
            {
                if (oldchars.Length > 0)
                {
                    foreach (char _chars in oldchars)
                        val = val.Replace(_chars, newchar);
                }
            }
            return val;
        }

        /// <summary>
        /// Method: SQLEncode
        /// </summary>
        /// <param name="_val"></param>
        /// <returns></returns>
        private string SQLEncode(string _val)
        {
            // Doubles single quotes so the value can sit inside a quoted DataTable.Select filter:
            // a'b becomes a''b.
            if (!string.IsNullOrEmpty(_val))
            {
                return _val.Replace("'", "''");
            }
            return _val;
        }

        /// <summary>
        /// Method: GetAppSetting
        /// </summary>
        /// <param name="_appkey"></param>
        /// <returns></returns>
        private String GetAppSetting(String _appkey)
        {
            // Returns null if the key is absent. A TextBox given null shows an empty string.
            return ConfigurationManager.AppSettings[_appkey];
        }

        /// <summary>
        /// Method: SetAppSetting
        /// </summary>
        /// <param name="_appkey"></param>
        /// <param name="_val"></param>

        private void SetAppSetting(String _appkey, String _val)
        {
            // Writes to the executable's own config file. The key must already exist, since
            // Settings[_appkey] is null for an absent key. An empty value leaves the setting
            // unchanged, but the file is still saved, and the section is refreshed so the next
            // GetAppSetting call reads the new value.
            Configuration _config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (!string.IsNullOrEmpty(_val))
            {
                _config.AppSettings.Settings[_appkey].Value = _val;
            }
            _config.Save(ConfigurationSaveMode.Full);
            ConfigurationManager.RefreshSection("appSettings");
        }
        #endregion

        #region Form Layout
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The biller name box, payment date, company list and their labels are
        /// hidden, and nothing shown makes them visible, so the biller name used is normally the
        /// one loaded from the app setting.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblStatus = new System.Windows.Forms.Label();
            this.chkExcelReport = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblOrgCode = new System.Windows.Forms.Label();
            this.dtpPaymentDate = new System.Windows.Forms.DateTimePicker();
            this.label6 = new System.Windows.Forms.Label();
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdGenerate = new System.Windows.Forms.Button();
            this.cmdBrowseFolder = new System.Windows.Forms.Button();
            this.txtOutputPath = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.comboCompanyCode = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmdBrowseFile = new System.Windows.Forms.Button();
            this.txtInputFile = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.txtBillerName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(133, 232);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(45, 16);
            this.lblStatus.TabIndex = 35;
            this.lblStatus.Text = "label1";
            // 
            // chkExcelReport
            // 
            this.chkExcelReport.AutoSize = true;
            this.chkExcelReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkExcelReport.Location = new System.Drawing.Point(16, 202);
            this.chkExcelReport.Name = "chkExcelReport";
            this.chkExcelReport.Size = new System.Drawing.Size(68, 20);
            this.chkExcelReport.TabIndex = 32;
            this.chkExcelReport.Text = "Report";
            this.chkExcelReport.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(342, 59);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(102, 16);
            this.label8.TabIndex = 21;
            this.label8.Text = "(DD/MM/YYYY)";
            this.label8.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(13, 143);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(75, 16);
            this.label5.TabIndex = 27;
            this.label5.Text = "Org. Code :";
            this.label5.Visible = false;
            // 
            // lblOrgCode
            // 
            this.lblOrgCode.AutoSize = true;
            this.lblOrgCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOrgCode.Location = new System.Drawing.Point(133, 143);
            this.lblOrgCode.Name = "lblOrgCode";
            this.lblOrgCode.Size = new System.Drawing.Size(38, 16);
            this.lblOrgCode.TabIndex = 28;
            this.lblOrgCode.Text = "label";
            this.lblOrgCode.Visible = false;
            // 
            // dtpPaymentDate
            // 
            this.dtpPaymentDate.CustomFormat = "dd/MM/yyyy";
            this.dtpPaymentDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpPaymentDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpPaymentDate.Location = new System.Drawing.Point(136, 54);
            this.dtpPaymentDate.Name = "dtpPaymentDate";
            this.dtpPaymentDate.Size = new System.Drawing.Size(200, 22);
            this.dtpPaymentDate.TabIndex = 20;
            this.dtpPaymentDate.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(12, 59);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(78, 16);
            this.label6.TabIndex = 19;
            this.label6.Text = "Biller Name";
            this.label6.Visible = false;
            // 
            // cmdClose
            // 
            this.cmdClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdClose.Location = new System.Drawing.Point(415, 352);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(75, 25);
            this.cmdClose.TabIndex = 33;
            this.cmdClose.Text = "&Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdGenerate
            // 
            this.cmdGenerate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdGenerate.Location = new System.Drawing.Point(541, 352);
            this.cmdGenerate.Name = "cmdGenerate";
            this.cmdGenerate.Size = new System.Drawing.Size(75, 25);
            this.cmdGenerate.TabIndex = 34;
            this.cmdGenerate.Text = "&Generate";
            this.cmdGenerate.UseVisualStyleBackColor = true;
            this.cmdGenerate.Click += new System.EventHandler(this.cmdGenerate_Click);
            // 
            // cmdBrowseFolder
            // 
            this.cmdBrowseFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdBrowseFolder.Location = new System.Drawing.Point(541, 168);
            this.cmdBrowseFolder.Name = "cmdBrowseFolder";
            this.cmdBrowseFolder.Size = new System.Drawing.Size(75, 25);
            this.cmdBrowseFolder.TabIndex = 31;
            this.cmdBrowseFolder.Text = "Browse";
            this.cmdBrowseFolder.UseVisualStyleBackColor = true;
            this.cmdBrowseFolder.Click += new System.EventHandler(this.cmdBrowseFolder_Click);
            // 
            // txtOutputPath
            // 
            this.txtOutputPath.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtOutputPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtOutputPath.Location = new System.Drawing.Point(136, 169);
            this.txtOutputPath.Name = "txtOutputPath";
            this.txtOutputPath.ReadOnly = true;
            this.txtOutputPath.Size = new System.Drawing.Size(399, 22);
            this.txtOutputPath.TabIndex = 30;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(13, 172);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 16);
            this.label4.TabIndex = 29;
            this.label4.Text = "Save As :";
            // 
            // comboCompanyCode
            // 
            this.comboCompanyCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboCompanyCode.FormattingEnabled = true;
            this.comboCompanyCode.Location = new System.Drawing.Point(136, 110);
            this.comboCompanyCode.Name = "comboCompanyCode";
            this.comboCompanyCode.Size = new System.Drawing.Size(399, 24);
            this.comboCompanyCode.TabIndex = 26;
            this.comboCompanyCode.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(12, 113);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 16);
            this.label3.TabIndex = 25;
            this.label3.Text = "Company Name :";
            this.label3.Visible = false;
            // 
            // cmdBrowseFile
            // 
            this.cmdBrowseFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdBrowseFile.Location = new System.Drawing.Point(541, 81);
            this.cmdBrowseFile.Name = "cmdBrowseFile";
            this.cmdBrowseFile.Size = new System.Drawing.Size(75, 25);
            this.cmdBrowseFile.TabIndex = 24;
            this.cmdBrowseFile.Text = "Browse";
            this.cmdBrowseFile.UseVisualStyleBackColor = true;
            this.cmdBrowseFile.Click += new System.EventHandler(this.cmdBrowseFile_Click);
            // 
            // txtInputFile
            // 
            this.txtInputFile.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtInputFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtInputFile.Location = new System.Drawing.Point(136, 82);
            this.txtInputFile.Name = "txtInputFile";
            this.txtInputFile.ReadOnly = true;
            this.txtInputFile.Size = new System.Drawing.Size(399, 22);
            this.txtInputFile.TabIndex = 23;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(13, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 16);
            this.label2.TabIndex = 22;
            this.label2.Text = "Source File :";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(171, 24);
            this.lblTitle.TabIndex = 18;
            this.lblTitle.Text = "GST Bill Payment";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // txtBillerName
            // 
            this.txtBillerName.Location = new System.Drawing.Point(136, 54);
            this.txtBillerName.Name = "txtBillerName";
            this.txtBillerName.Size = new System.Drawing.Size(238, 20);
            this.txtBillerName.TabIndex = 17;
            this.txtBillerName.Visible = false;
            // 
            // frmGST
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 389);
            this.Controls.Add(this.txtBillerName);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.chkExcelReport);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblOrgCode);
            this.Controls.Add(this.dtpPaymentDate);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdGenerate);
            this.Controls.Add(this.cmdBrowseFolder);
            this.Controls.Add(this.txtOutputPath);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboCompanyCode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmdBrowseFile);
            this.Controls.Add(this.txtInputFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblTitle);
            this.Name = "frmGST";
            this.Text = "GST Bill Payment";
            this.Load += new System.EventHandler(this.frmGST_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }

}
