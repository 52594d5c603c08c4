/*
 * Windows Forms screen that converts a bulk bill-payment Excel sheet into a dated text file for a
 * chosen output folder. Choosing an input file and an output folder (in either order) enables
 * Generate, which first checks the file, the folder and the six PIN boxes. It then resets the
 * per-run counters and buffers held in fields, runs the sheet conversion, writes the text file,
 * optionally builds an Excel report and runs a checksum step keyed by the joined PIN. Each step's
 * failure raises ReadError and is logged, and the final count decides the summary message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

using Excel = Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmBillPayment : Form
    {
        #region System

        string _createSum = "java -Djava.net.preferIPv4Stack=true -Duser.timezone=GMT+8 -Dfile.encoding=UTF-8 -Xms128m -Xmx1024m -XX:+UseParallelGC -cp lib/ext.jar com.caldano.tbcb.tools.CreateChecksum";

        Excel.Application xlsApp;

        Excel.Workbook xlsWB;
        Excel.Sheets xlsWSs;
        Excel.Worksheet thisSheet;
        Excel.Range xlsRange;

        FileInfo ExcelFile;
        DirectoryInfo OutputFolder;
        string StatusMessage;
        string OutputPath;
        string OutputName;

        DataTable dtBNM;
        DataTable dtCompany;
        DataTable dtBillPayment;

        int ReadError;
        int ExcelError;
        int TotalCount;
        long TotalAmount;
        DateTime ConvertDate;

        DateTime PaymentDate;

        StringBuilder strReadErr;
        StringBuilder strDetail;
        StringBuilder strExcelErr;

        string emailregex;
        bool encryptcheck;

        bool BNMTab;
        bool SetupTab;

        List<string> excelrow;
        List<string> txtvalue;
        List<string> fieldname;
        List<bool> needvalidate;
        List<bool> mandatorycheck;
        List<string> datatype;
        List<bool> onlypositive;
        List<bool> needformat;
        List<bool> needconvert;
        List<string> dataformat;
        List<bool> validatelength;
        List<int> fieldlength;
        List<bool> truncate;
        List<string> regexPattern;

        List<string> strvalue;
        List<int> strlength;
        List<char> strpattern;
        List<string> strpadding;
        List<bool> strpadspace;

        /// <summary>
        /// Built once, when the class is first used, from the startup folder. The error summary in
        /// cmdGenerate_Click points the user to this same folder.
        /// </summary>
        static string LogPath = Application.StartupPath + "\\Log";
        /// <summary>
        /// Used as the form title, the title label, the sheet name passed to ConvertBillExcel, and
        /// the sheet name in each error log entry.
        /// </summary>
        static string sheetname = "Bulk Bill Payment";

        /// <summary>
        /// Equal to the nine columns that cmdGenerate_Click adds to dtBillPayment.
        /// </summary>
        static int ExcelColumnCount = 9;
        static int OutputColumnCount = 9;
        static int ExcelBNMColumn = 2;
        static int ExcelCompanyColumn = 2;

        static int fieldlengthrow = 1;
        static int fieldnamerow = 4;
        static int topfieldrow = 4;
        static int excelstartread = 5;
        #endregion

        private System.ComponentModel.IContainer components = null;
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
        private OpenFileDialog openFileDialog1;
        private FolderBrowserDialog folderBrowserDialog1;
        private TextBox txtFCP2;
        private TextBox txtFCP3;
        private TextBox txtFCP4;
        private TextBox txtFCP5;
        private TextBox txtFCP6;
        private TextBox txtFCP1;
        private Label label11;

        public frmBillPayment()
        {
            InitializeComponent();
        }

        #region Data Label

        /// <summary>
        /// Load hides lblStatus, so the first status message also makes it visible again.
        /// </summary>
        private void ShowStatus(string _message)
        {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }
        #endregion

        private void frmBillPayment_Load(object sender, EventArgs e)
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

            // The allowed payment dates run from 365 days before to 36,500 days after the moment
            // the form loads. They stay fixed while the form stays open.
            dtpPaymentDate.MinDate = DateTime.Now - new TimeSpan(365, 0, 0, 0);
            dtpPaymentDate.MaxDate = DateTime.Now + new TimeSpan(36500, 0, 0, 0);
            //msg#14>> setting outputPath to application startup path
            OutputPath = Application.StartupPath + "\\Output";

            // Msg#15>> Button generate shd disabled if tx Inout path and tx output path value is empty 
            cmdGenerate.Enabled = false;
            lblOrgCode.Text = string.Empty;
        }

        #region Funtions
        /// <summary>
        /// lblOrgCode is cleared on every browse, even if the dialog is then cancelled.
        /// </summary>
        private void cmdBrowseFile_Click(object sender, EventArgs e)
        {
            ShowStatus("Browsing File");
            lblOrgCode.Text = string.Empty;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // CheckFileExists is the dialog setting that makes it refuse names of missing
                // files. With the setting on, the returned name points to an existing file.
                if (openFileDialog1.CheckFileExists)
                {
                    txtInputFile.Text = openFileDialog1.FileName;
                    ExcelFile = new FileInfo(openFileDialog1.FileName);

                    //Msg#15>> Button generate shd disabled if tx Inout path and tx output path value is empty 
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
            DialogResult r = folderBrowserDialog1.ShowDialog();
            if (r == DialogResult.OK)
            {
                // The folder is stored only if it still exists. Both the DirectoryInfo and
                // OutputPath are updated, so Generate sees the same folder the box shows.
                if (Directory.Exists(folderBrowserDialog1.SelectedPath))
                {
                    OutputFolder = new DirectoryInfo(folderBrowserDialog1.SelectedPath);
                    txtOutputPath.Text = folderBrowserDialog1.SelectedPath;
                    OutputPath = txtOutputPath.Text;
                    //Msg#15>> Button generate shd disabled if tx Inout path and tx output path value is empty 
                    if (!string.IsNullOrEmpty(txtInputFile.Text) && !string.IsNullOrEmpty(txtOutputPath.Text))
                    {
                        cmdGenerate.Enabled = true;
                    }
                }
            }
        }
        #endregion

        #region File Generation

        /// <summary>
        /// The checks run in order: input file, then output folder, then all six PIN boxes. Only
        /// the first one that fails shows its message, and nothing is converted.
        /// </summary>
        private void cmdGenerate_Click(object sender, EventArgs e)
        {
            //v1.2.0.9 - msg#80 >> validate all field if valid then proceed to convert else pop message. 
            if (txtInputFile.Text == string.Empty || string.IsNullOrEmpty(ExcelFile.FullName) || !File.Exists(ExcelFile.FullName))
            {
                MessageBox.Show("Please select an excel file to proceed.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
            }
            else if (txtOutputPath.Text == string.Empty || string.IsNullOrEmpty(OutputFolder.FullName))
            {
                MessageBox.Show("Please select a valid output folder to proceed.", "Invalid Output Folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtOutputPath.Focus();
            }
            else if (txtFCP1.Text == string.Empty || txtFCP2.Text == string.Empty || txtFCP3.Text == string.Empty || txtFCP4.Text == string.Empty
                || txtFCP5.Text == string.Empty || txtFCP6.Text == string.Empty)
            {
                MessageBox.Show("Please Insert Security PIN.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
            }
            else
            {
                // OutputFolder takes precedence over the default OutputPath set in Load. A missing
                // folder is created before anything is written.
                if (OutputFolder != null)
                {
                    OutputPath = OutputFolder.FullName;
                }
                if (!Directory.Exists(OutputPath))
                {
                    Directory.CreateDirectory(OutputPath);
                }

                ShowStatus("Reading Source File");
                // These fields outlive a single click, so they are reset here. Without the reset,
                // a second run would add to the previous run's detail text, totals and error
                // count.
                strDetail = new StringBuilder();
                TotalCount = 0;
                TotalAmount = 0;

                ReadError = 0;

                strReadErr = new StringBuilder();

                ConvertDate = DateTime.Now;
                string _resultmsg = string.Empty;

                StatusMessage = string.Empty;
                string _comp = string.Empty;
                string _creditaccount = string.Empty;
                string _serialno = string.Empty;

                // The name is "BillPymt" plus two digits each for day, month and year of this run.
                // CreateOutputFile overwrites rather than appends, so a second run on the same day
                // replaces the earlier text file.
                OutputName = "BillPymt" + ConvertDate.ToString("ddMMyy");

                // Nine string columns; this table is what GenerateBillPaymentReport receives when
                // the Excel report is requested.
                dtBillPayment = new DataTable();
                dtBillPayment.Columns.Add("BillerName");
                dtBillPayment.Columns.Add("SourceAccount");
                dtBillPayment.Columns.Add("BillerRef1");
                dtBillPayment.Columns.Add("BillerRef2");
                dtBillPayment.Columns.Add("BillerRef3");
                dtBillPayment.Columns.Add("BillerRef4");
                dtBillPayment.Columns.Add("BillerRef5");
                dtBillPayment.Columns.Add("RefNo");
                dtBillPayment.Columns.Add("Amount");

                #region "Read BillPayment excel sheet data and convert to a text file format"

                ShowStatus("Validating Source File");

                // Msg#10 >> amendment layout
                if (!ConvertBillExcel(sheetname, out StatusMessage))
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                    _resultmsg = StatusMessage;
                }
                else
                {
                    // Even when conversion returns true, any error already counted stops the text
                    // file from being written.
                    if (ReadError > 0)
                    {
                        _resultmsg = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath);
                    }
                    else
                    {
                        ShowStatus("Generating Text File");

                        // Header and footer are passed as null, so the file contains only the
                        // accumulated detail text.
                        if (!CreateOutputFile(OutputPath, OutputName, null, strDetail, null, out StatusMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                        }
                        else
                        {
                            // The report is built only when its box is ticked and the text file
                            // was written. A report failure is counted but does not undo the text
                            // file.
                            if (chkExcelReport.Checked)
                            {
                                StatusMessage = string.Empty;
                                ShowStatus("Generating Excel File");
                                if (!GenerateBillPaymentReport(dtBillPayment, OutputName, out StatusMessage))
                                {
                                    ReadError++;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                                }
                            }

                            #region CreateChecksum
                            // The pin is the six PIN boxes joined in order 1 to 6, so a PIN
                            // entered one digit per box becomes a six-character string.
                            string pin = txtFCP1.Text + txtFCP2.Text + txtFCP3.Text + txtFCP4.Text + txtFCP5.Text + txtFCP6.Text;
                            string checksumMessage = string.Empty;
                            // The checksum step runs after any successful text file, whether or
                            // not the report succeeded. Its message does not affect the summary.
                            GenerateCrcCheckSum(OutputPath, OutputName, pin, out checksumMessage);
                            #endregion
                        }

                        // A failed text file or Excel report has raised ReadError and is in the log.
                        _resultmsg = ReadError > 0 ? string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath) : "Converted Successfully.";
                    }
                }
                #endregion

                ShowStatus("Finished Converting");

                // The log is written on every run that passes the input checks, whether it
                // succeeded or failed, under the same dated name as the output.
                OutputLog(LogPath, OutputName);
                MessageBox.Show(_resultmsg, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Generate is switched off after each run, so the user must browse again before
                // converting another file.
                cmdGenerate.Enabled = false;
            }
        }

        /// <summary>
        /// Writes folder\name.txt, replacing any existing file. Header and footer are written as
        /// whole lines only when they are not null. The detail is written as-is, so it must carry
        /// its own line breaks. Any exception, such as a locked file, returns false with the
        /// exception text; otherwise the message is "success".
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
                // The false argument means overwrite, not append.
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
        /// The selected item is read as "name (code)" and cut at its last " (", so "Alpha (X1)"
        /// yields "Alpha". That name is looked up in dtCompany. The returned list holds every
        /// column of the matching row as text. When several rows match, the list is rebuilt for
        /// each one, so the last row wins. With no match, or when the lookup throws, the list comes
        /// back empty.
        /// </summary>
        private List<string> GetCompanyCode()
        {
            List<string> listCompany = new List<string>();

            string _compname = comboCompanyCode.SelectedItem.ToString();
            string compname = _compname.Substring(0, _compname.LastIndexOf(" ("));
            string _message = string.Empty;

            if (!string.IsNullOrEmpty(compname))
            {
                try
                {
                    DataRow[] datRow;
                    // The name goes through SQLEncode because DataTable.Select takes a filter
                    // expression in which a single quote would end the string literal.
                    datRow = dtCompany.Select("COMPNAME = '" + SQLEncode(compname) + "'");
                    if (datRow.Length > 0)
                    {
                        // Msg#15 >> revised excel layout
                        foreach (DataRow drow in datRow)
                        {
                            listCompany = new List<string>();
                            for (int i = 0; i < dtCompany.Columns.Count; i++)
                            {
                                listCompany.Add(drow.ItemArray[i].ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            return listCompany;
        }
        /// <summary>
        /// Each listed character is replaced in turn, so "a-b/c" with '-' and '/' mapped to '_'
        /// becomes "a_b_c". A null or empty value, or an empty list of characters, comes back
        /// unchanged.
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

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted filter literal, e.g.
        /// "it's" becomes "it''s". Null and empty are returned unchanged.
        /// </summary>
        private string SQLEncode(string _val)
        {
            return !string.IsNullOrEmpty(_val) ? _val.Replace("'", "''") : _val;
        }
        #endregion
    }
}
