/*
 * Hosts the Statutory Payments window, which holds Excel interop objects, typed lists of field
 * settings, fixed-width layout lists for LHDN, EPF, SOCSO and ZAKAT output, running counts and
 * totals, and the form's controls. On load the window applies the theme, fills the state, EPF
 * testing and payment indicator combo boxes, points output at a folder under the startup directory
 * and keeps Generate disabled. Picking an input workbook starts a fresh run. That run stamps an
 * output name, resets the error count, builds an empty company table and passes it with the
 * CompanyInfo tab name to CheckExcelTab. Generate is enabled only when that check reports no
 * errors and an output path is already entered.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmStatutory : Form
    {
        private Microsoft.Office.Interop.Excel.Application xlsApp;
        private Microsoft.Office.Interop.Excel.Workbook xlsWB;
        private Microsoft.Office.Interop.Excel.Sheets xlsWSs;
        private Microsoft.Office.Interop.Excel.Worksheet thisSheet;
        private Microsoft.Office.Interop.Excel.Range xlsRange;
        private string emailregex;
        private System.Collections.Generic.List<string> txtvalue;
        private System.Collections.Generic.List<string> fieldname;
        private System.Collections.Generic.List<bool> needvalidate;
        private System.Collections.Generic.List<bool> mandatorycheck;
        private System.Collections.Generic.List<string> datatype;
        private System.Collections.Generic.List<bool> onlypositive;
        private System.Collections.Generic.List<bool> needformat;
        private System.Collections.Generic.List<bool> needconvert;
        private System.Collections.Generic.List<string> dataformat;
        private System.Collections.Generic.List<bool> validatelength;
        private System.Collections.Generic.List<int> fieldlength;
        private System.Collections.Generic.List<bool> truncate;
        private System.Collections.Generic.List<string> regexPattern;
        /// <summary>
        /// Four groups of five lists share one suffix pattern (value, length, pattern, padding,
        /// padspace), one group each for LHDN, EPF, SOCSO and ZAKAT.
        /// </summary>
        private System.Collections.Generic.List<string> strLHDNvalue;
        private System.Collections.Generic.List<int> strLHDNlength;
        private System.Collections.Generic.List<char> strLHDNpattern;
        private System.Collections.Generic.List<string> strLHDNpadding;
        private System.Collections.Generic.List<bool> strLHDNpadspace;
        private System.Collections.Generic.List<string> strEPFvalue;
        private System.Collections.Generic.List<int> strEPFlength;
        private System.Collections.Generic.List<char> strEPFpattern;
        private System.Collections.Generic.List<string> strEPFpadding;
        private System.Collections.Generic.List<bool> strEPFpadspace;
        private System.Collections.Generic.List<string> strSOCSOvalue;
        private System.Collections.Generic.List<int> strSOCSOlength;
        private System.Collections.Generic.List<char> strSOCSOpattern;
        private System.Collections.Generic.List<string> strSOCSOpadding;
        private System.Collections.Generic.List<bool> strSOCSOpadspace;
        private System.Collections.Generic.List<string> strZAKATvalue;
        private System.Collections.Generic.List<int> strZAKATlength;
        private System.Collections.Generic.List<char> strZAKATpattern;
        private System.Collections.Generic.List<string> strZAKATpadding;
        private System.Collections.Generic.List<bool> strZAKATpadspace;
        private DateTime ConvertDate;
        private DateTime PaymentDate;
        private int ReadError;
        private int ExcelError;
        private StringBuilder strReadErr;
        private StringBuilder strExcelErr;
        private StringBuilder strEPFDetail;
        private StringBuilder strSOCSODetail;
        private StringBuilder strZAKATDetail;
        private StringBuilder strLHDNDetail;
        /// <summary>
        /// Record counts and amount totals per output type; every amount is a long except
        /// ZAKATAmount, which is a decimal.
        /// </summary>
        private int EPFCount;
        private int SOCSOCount;
        private int ZAKATCount;
        private int PCBCount;
        private int CP38Count;
        private int ZeroPCBCount;
        private long EPFRAmount;
        private long EPFEAmount;
        private long WagesAmount;
        private long EPFHashTotal;
        private long SOCSOAmount;
        private long PCBAmount;
        private long CP38Amount;
        private decimal ZAKATAmount;
        /// <summary>
        /// Command line that runs a Java class from lib/ext.jar with IPv4 preferred, a GMT+8 time
        /// zone, UTF-8 file encoding, a heap from 128 MB to 1024 MB and the parallel garbage
        /// collector.
        /// </summary>
        private string _createSum = "java -Djava.net.preferIPv4Stack=true -Duser.timezone=GMT+8 -Dfile.encoding=UTF-8 -Xms128m -Xmx1024m -XX:+UseParallelGC -cp lib/ext.jar com.caldano.tbcb.tools.CreateChecksum";
        private FileInfo ExcelFile;
        private DirectoryInfo OutputFolder;
        private string StatusMessage;
        private string OutputPath;
        private string OutputName;
        /// <summary>
        /// Tables for company data and for each output type; dtCompany is replaced with a new table
        /// on every file browse that gets past the dialog.
        /// </summary>
        private System.Data.DataTable dtCompany;
        private System.Data.DataTable dtEPF;
        private System.Data.DataTable dtSOCSO;
        private System.Data.DataTable dtLHDN;
        private System.Data.DataTable dtZAKAT;
        private System.Data.DataTable dtCompSeq;
        /// <summary>
        /// checktab is passed as it stands to errorMessageExcel when the CompanyInfo check fails.
        /// </summary>
        private bool CompanyTab;
        private string checktab;
        private string StateCode;
        private string StateName;
        private IContainer components = null;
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
        private DateTimePicker dtpPaymentDate;
        private Label label6;
        private Label lblTitle;
        private Label label7;
        private Label label8;
        private CheckBox chk1EPF;
        private CheckBox chk2SOCSO;
        private CheckBox chk3LHDN;
        private CheckBox chk4ZAKAT;
        private Button cmdClose;
        private Button cmdGenerate;
        private OpenFileDialog openFileDialog1;
        private FolderBrowserDialog folderBrowserDialog1;
        private ComboBox cmbStateCode;
        private CheckBox chkReport;
        private ComboBox comboEPFTesting;
        private ComboBox comboPaymentIndicator;
        private Label lblStatus;
        private TextBox txtSequenceNo;
        private ToolTip toolTip1;
        private TextBox txtEPFIndex;
        private Label label1;
        private Label label9;
        private Label label10;
        private TextBox txtFCP2;
        private TextBox txtFCP3;
        private TextBox txtFCP4;
        private TextBox txtFCP5;
        private TextBox txtFCP6;
        private TextBox txtFCP1;
        private Label label11;

        public frmStatutory()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Makes the status label visible, since it starts hidden on load, and replaces its text;
        /// each stage of the file browse calls this with a new message.
        /// </summary>
        private void ShowStatus(string _message)
        {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }

        private void frmStatutory_Load(object sender, EventArgs e)
        {
            lblStatus.Visible = false;
            Text = "Statutory Payments";
            lblTitle.Text = "Statutory Payments";
            frmMenu.ApplyTheme(this);
            ResetStateCodeComboBox();
            ResetEPFTestingComboBox();
            ResetPaymentIndicatorComboBox();
            EPFEnabled();
            checkBoxEnabled();
            // The default output folder is an Output subfolder of the executable's startup
            // directory, joined with a literal backslash.
            OutputPath = System.Windows.Forms.Application.StartupPath + "\\Output";
            // Generate starts off and is switched on only by a file browse that passes validation
            // while an output path is present.
            cmdGenerate.Enabled = false;
            lblOrgCode.Text = string.Empty;
            toolTip1.SetToolTip(txtSequenceNo, "Sequence No.");
            dtpPaymentDate.Format = DateTimePickerFormat.Custom;
            // The custom format shows only month and year, so the day part of the picked date is
            // never shown.
            dtpPaymentDate.CustomFormat = "MM-yyyy";
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            // One filter entry covers both .xls and .xlsx files.
            openFileDialog1.Filter = "Excel File(*.xls,*.xlsx)|*.xls;*.xlsx";
        }

        private void ResetEPFTestingComboBox()
        {
            comboEPFTesting.Text = "EPF Testing";
            comboEPFTesting.Items.Clear();
            comboEPFTesting.Items.Add("YES");
            comboEPFTesting.Items.Add("NO");
            // Index -1 leaves no item selected, so the user must pick YES or NO explicitly.
            comboEPFTesting.SelectedIndex = -1;
        }

        private void ResetPaymentIndicatorComboBox()
        {
            comboPaymentIndicator.Text = "Payment Indicator";
            comboPaymentIndicator.Items.Clear();
            comboPaymentIndicator.Items.Add("N");
            comboPaymentIndicator.Items.Add("S");
            // N and S are the only two choices, and neither is preselected.
            comboPaymentIndicator.SelectedIndex = -1;
        }

        private void ResetStateCodeComboBox()
        {
            cmbStateCode.Text = "State Code";
            // The combo box is refilled with sixteen entries, each a two-digit code, a hyphen and
            // a state or federal territory name, for example 10-Selangor.
            cmbStateCode.Items.Clear();
            cmbStateCode.Items.Add("01-Johor");
            cmbStateCode.Items.Add("02-Kedah");
            cmbStateCode.Items.Add("03-Kelantan");
            cmbStateCode.Items.Add("04-Melaka");
            cmbStateCode.Items.Add("05-Negeri Sembilan");
            cmbStateCode.Items.Add("06-Pahang");
            cmbStateCode.Items.Add("07-Pulau Pinang");
            cmbStateCode.Items.Add("08-Perak");
            cmbStateCode.Items.Add("09-Perlis");
            cmbStateCode.Items.Add("10-Selangor");
            cmbStateCode.Items.Add("11-Terengganu");
            cmbStateCode.Items.Add("12-Sabah");
            cmbStateCode.Items.Add("13-Sarawak");
            cmbStateCode.Items.Add("14-WP Kuala Lumpur");
            cmbStateCode.Items.Add("15-WP Labuan");
            cmbStateCode.Items.Add("16-WP Putrajaya");
            cmbStateCode.SelectedIndex = -1;
        }

        private void cmdBrowseFile_Click(object sender, EventArgs e)
        {
            ShowStatus("Browsing File");
            // The org code label is cleared even when the dialog is cancelled; on cancel Generate
            // keeps whatever enabled state it had before.
            lblOrgCode.Text = string.Empty;
            if (openFileDialog1.ShowDialog() != DialogResult.OK)
                return;
            if (openFileDialog1.CheckFileExists)
            {
                ShowStatus("Reading Company Info");
                // One timestamp per run: OutputName is SP followed by 14 digits of year, month,
                // day, hour, minute and second, so two browses within the same second produce the
                // same name.
                ConvertDate = DateTime.Now;
                // A new builder per browse, so read errors from an earlier file do not carry over.
                strReadErr = new StringBuilder();
                OutputName = "SP" + ConvertDate.ToString("yyyyMMddHHmmss");
                txtInputFile.Text = openFileDialog1.FileName;
                // Generate is turned off before validation so that a previously valid file cannot
                // be generated after a different file has been picked.
                cmdGenerate.Enabled = false;
                ExcelFile = new FileInfo(openFileDialog1.FileName);
                StatusMessage = string.Empty;
                // ReadError is zeroed here so the later checks count only problems raised for this
                // file.
                ReadError = 0;
                // Nine columns are added by name only, so each one is of type string, and the
                // table is handed to CheckExcelTab.
                dtCompany = new System.Data.DataTable();
                dtCompany.Columns.Add("COMPNAME");
                dtCompany.Columns.Add("LHDNEMPNO");
                dtCompany.Columns.Add("LHDNEMAIL");
                dtCompany.Columns.Add("EPFEPYNO");
                dtCompany.Columns.Add("CONTACTPER");
                dtCompany.Columns.Add("CONTACTNO");
                dtCompany.Columns.Add("SOCSOEMPCO");
                dtCompany.Columns.Add("SOCSOCOID");
                dtCompany.Columns.Add("ZAKATREFNO");
                // Only one tab name is listed, so only CompanyInfo is checked at this stage.
                var strTab = new System.Collections.Generic.List<string>();
                strTab.Add("CompanyInfo");
                ShowStatus("Validating Company Info");
                // A false return leaves its message in StatusMessage. That failure is counted as
                // one more error, recorded with the file name, checktab and row "0", written to
                // the log under OutputName and shown to the user, and then the handler returns
                // with Generate still off.
                if (!CheckExcelTab(strTab, dtCompany, out StatusMessage))
                {
                    ++ReadError;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, checktab, "0", StatusMessage);
                    OutputLog(LogPath, OutputName);
                    MessageBox.Show(StatusMessage, "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                else if (ReadError > 0)
                {
                    // Reached when the check returned true but ReadError became nonzero during it.
                    // ReadError is a field that was zeroed above, so only work done inside
                    // CheckExcelTab can have raised it; the log is written and Generate stays
                    // disabled.
                    OutputLog(LogPath, OutputName);
                    MessageBox.Show("There is few errors detected. Please check log file.", "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    // For a clean file, Generate is enabled only if an output folder is already
                    // filled in; otherwise it stays off until further action.
                    if (!string.IsNullOrEmpty(txtOutputPath.Text))
                        cmdGenerate.Enabled = true;
                }
                // This status appears after both the warning path and the clean path, but not
                // after the early return on a failed check.
                ShowStatus("Finished Validating");
            }
        }
    }
}
