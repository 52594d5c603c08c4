/*
 * Windows Forms screen for a direct debit run that takes an Excel workbook chosen by the user,
 * checks its CompanyInfo sheet through CheckExcelTab, and only then lets the Generate button be
 * used. Loading the form sets the titles and the default output folder, and turns Generate off.
 * Picking a file resets the per-run state before validating: the timestamp, the output name, the
 * error count and buffer, and the company table. Failures are written through OutputLog under that
 * run's output name and shown in a warning box. Closing opens a new maximized main page in the
 * same MDI parent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmFPX : Form
    {
        private Excel.Application xlsApp;
        private Excel.Workbook xlsWB;
        private Excel.Sheets xlsWSs;
        private Excel.Worksheet thisSheet;
        private Excel.Range xlsRange;
        private List<String> txtvalue;
        private List<String> fieldname;
        private List<bool> needvalidate, mandatorycheck, needformat, needconvert, inquery, validatelength, truncate, strpadspace;
        private List<String> datatype, dataformat, strvalue, strpadding, regexPattern;
        private List<Int32> fieldlength, fieldindex, strlength;
        private List<bool> onlypositive;
        private List<char> strpattern;
        private DateTime ConvertDate;
        private DateTime PaymentDate;
        private FileInfo ExcelFile;
        private DirectoryInfo OutputFolder;
        /// <summary>
        /// OutputPath is set once at load; OutputName is rebuilt on every file pick and is the name
        /// the log is written under.
        /// </summary>
        private String StatusMessage, OutputPath, OutputName;
        /// <summary>
        /// ReadError counts problems found in the currently chosen file and is zeroed each time a
        /// file is picked.
        /// </summary>
        private Int32 ReadError,ExcelError;
        private StringBuilder strReadErr, strExcelErr,strDetail;
        private Int32 TotalCount;
        private decimal TotalAmount;
        private DataTable dtCompany, dtFPX;
        private bool CompanyTab;
        private String checktab,FileID,SerialNumber,SellerBankCode;
        private Label lblTitle;
        private Button cmdBrowseFolder;
        private TextBox txtOutputPath;
        private Label label4;
        private Label label5;
        private Label lblOrgCode;
        private ComboBox comboCompanyCode;
        private Label label3;
        private Button cmdBrowseFile;
        private TextBox txtInputFile;
        private Label label2;
        private Button cmdClose;
        private Button cmdGenerate;
        private OpenFileDialog openFileDialog1;
        private FolderBrowserDialog folderBrowserDialog1;
        private CheckBox chkReport;
        private Label label8;
        private DateTimePicker dtpPaymentDate;
        private Label label6;
        private Label lblStatus;
        private System.ComponentModel.IContainer components = null;

        public frmFPX()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The status label is hidden at load, so every status update also has to make it visible.
        /// </summary>
        private void ShowStatus(String _message)
        {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }

        private void frmFPX_Load(object sender, EventArgs e)
        {
            lblStatus.Visible = false;
            this.Text = "Direct Debit - CALDANO (Paynet DD)";
            lblTitle.Text = "Direct Debit - CALDANO (Paynet DD)";
            frmMenu.ApplyTheme(this);
            // The default output folder is the Output subfolder of the folder the application
            // started from.
            OutputPath = System.Windows.Forms.Application.StartupPath + "\\Output";
            // Generate stays off until a chosen file passes the sheet check.
            cmdGenerate.Enabled = false;
            lblOrgCode.Text = string.Empty;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "Excel File(*.xls,*.xlsx)|*.xls;*.xlsx";
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            frmMainPage mainPage = new frmMainPage();
            // Records the newly shown page's lowercase form name in frmMenu.frmLoaded as the form
            // now loaded.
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
            ShowStatus("Browsing File");
            lblOrgCode.Text = string.Empty;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (openFileDialog1.CheckFileExists)
                {
                    ShowStatus("Reading Company Info");
                    // One timestamp is taken per file pick, so the output name and anything else
                    // built from ConvertDate agree.
                    ConvertDate = DateTime.Now;
                    strReadErr = new StringBuilder();
                    // The format gives "DDFPX" followed by 14 digits from year down to seconds, so
                    // two picks within the same second produce the same name.
                    OutputName = "DDFPX" + ConvertDate.ToString("yyyyMMddHHmmss");
                    txtInputFile.Text = openFileDialog1.FileName;
                    ExcelFile = new System.IO.FileInfo(openFileDialog1.FileName);
                    StatusMessage = string.Empty;
                    // Clearing the message and error count here keeps results from an earlier file
                    // out of this run.
                    ReadError = 0;

                    // A fresh table with three text columns is handed to CheckExcelTab, so company
                    // rows from a previously chosen file are not kept.
                    dtCompany = new DataTable();
                    dtCompany.Columns.Add("COMPNAME");
                    dtCompany.Columns.Add("SELLERID");
                    dtCompany.Columns.Add("EXCHANGEID");
                    // Only the CompanyInfo sheet is named for checking at this step.
                    List<String> _checktab = new List<String>();
                    _checktab.Add("CompanyInfo");
                    ShowStatus("Validating Company Info");
                    // A failed sheet check stops here: the error is counted, logged under this
                    // run's output name and shown, and Generate is turned off.
                    if (!CheckExcelTab(_checktab, dtCompany, out StatusMessage))
                    {
                         ReadError++;
                         errorMessageExcel(ReadError.ToString(), ExcelFile.Name, this.checktab, "0", StatusMessage);
                         OutputLog(LogPath, OutputName);
                         MessageBox.Show(StatusMessage, "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                         cmdGenerate.Enabled = false;
                         return;
                    }
                    // This path runs only when the sheet check succeeded but the error count is
                    // still above zero; the log is written and Generate is left as it was.
                    if (ReadError > 0)
                    {
                        OutputLog(LogPath, OutputName);
                        MessageBox.Show("There is few errors detected. Please check log file.", "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // Even a file without errors leaves Generate off while the output path
                        // text box is empty.
                        if (!String.IsNullOrEmpty(txtOutputPath.Text))
                        {
                            cmdGenerate.Enabled = true;
                        }
                    }
                    ShowStatus("Finished Validating");
                }
            }

        }
    }
}
