/*
 * A Windows Forms dialog prepares a direct debit run from an Excel workbook. Browsing for a
 * workbook stamps a run name, then checks its CompanyInfo tab and loads the rows into a
 * three-column company table, logging and warning on failure. Browsing for a folder records the
 * output location. The Generate button is enabled only after a workbook and an output folder have
 * both been chosen, so the two browse handlers each check whether the other step is done.
 */
using System;
using System.Collections.Generic;


using System.IO;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using System.Text;
using System.Data;
using EvneRel;


namespace EvneRel {
    public partial class frmDirectDebit : Form {

        /// <summary>
        /// Excel interop handles for the application, workbook, sheets, current sheet and current
        /// range.
        /// </summary>
        Excel.Application xlsApp = null;
        Excel.Workbook xlsWB;
        Excel.Sheets xlsWSs;
        Excel.Worksheet thisSheet;
        Excel.Range xlsRange = null;

        /// <summary>
        /// Parallel per-field lists: the entry at one index in each list describes the same field.
        /// </summary>
        List<string> txtvalue;
        List<string> fieldname, datatype, dataformat, strvalue, regexPattern, strpadding;
        List<bool> needvalidate, mandatorycheck, truncate, validatelength, onlypositive, needformat, needconvert, strpadspace;
        List<int> fieldlength, strlength;
        List<char> strpattern;

        DateTime ConvertDate, PaymentDate;
        FileInfo ExcelFile;
        DirectoryInfo OutputFolder;

        string StatusMessage, OutputPath, OutputName, SerialNumber, BatchNum, sheetname, checktab;
        /// <summary>
        /// Counters for errors and totals, and row or column positions within the workbook.
        /// </summary>
        int ReadError, ExcelError, TotalCount, ExcelColumnCount,
                OutputColumnCount, fieldlengthrow, fieldnamerow, topfieldrow, excelstartread, usedcol;
        /// <summary>
        /// Kept as long so that sums over many rows have more room than int.
        /// </summary>
        long TotalAmount, HashTotal;

        StringBuilder strReadErr, strExcelErr, strDetail;

        DataTable dtCompany, dtMandate, dtBilling;

        bool CompanyTab;

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.DateTimePicker dtpPaymentDate;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button cmdBrowseFile;
        private System.Windows.Forms.TextBox txtInputFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblOrgCode;
        private System.Windows.Forms.ComboBox comboCompanyCode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button cmdBrowseFolder;
        private System.Windows.Forms.TextBox txtOutputPath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.RadioButton rdoMandate;
        private System.Windows.Forms.RadioButton rdoBilling;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.Button cmdGenerate;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.CheckBox chkReport;
        private System.Windows.Forms.Label lblStatus;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public frmDirectDebit() {
            InitializeComponent();
        }

        /// <summary>
        /// Makes the status label visible as well as setting its text, because the load handler
        /// hides it.
        /// </summary>
        private void ShowStatus(string _message) {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }

        private void frmDirectDebit_Load(object sender, EventArgs e) {
            lblStatus.Visible = false;
            this.Text = "Direct Debit - CALDANO";
            lblTitle.Text = "Direct Debit - CALDANO";
            frmMenu.ApplyTheme(this);
            // Default output location beside the executable, used until a folder is browsed.
            OutputPath = System.Windows.Forms.Application.StartupPath + "\\Output";
            // Generate stays disabled until a workbook has been checked and an output folder
            // chosen.
            cmdGenerate.Enabled = false;
            lblOrgCode.Text = string.Empty;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "Excel File(*.xls,*.xlsx)|*.xls;*.xlsx";
        }

        private void cmdBrowseFile_Click(object sender, EventArgs e) {
            ShowStatus("Browsing File");
            lblOrgCode.Text = string.Empty;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                if (openFileDialog1.CheckFileExists) {
                    ShowStatus("Reading Company Info");
                    // The time of the browse is captured once so that the run name and any log
                    // written for this browse share the same stamp.
                    ConvertDate = DateTime.Now;
                    strReadErr = new StringBuilder();
                    // The run name is DD followed by 14 digits for year, month, day, hour, minute
                    // and second, so two browses within the same second produce the same name.
                    OutputName = "DD" + ConvertDate.ToString("yyyyMMddHHmmss");

                    txtInputFile.Text = openFileDialog1.FileName;
                    ExcelFile = new FileInfo(openFileDialog1.FileName);

                    StatusMessage = string.Empty;
                    // Reset for each browse so that errors from an earlier workbook are not
                    // counted again.
                    ReadError = 0;


                    #region create datatable

                    // A new table is built on every browse, so rows from a previously chosen
                    // workbook are dropped.
                    dtCompany = new DataTable();
                    dtCompany.Columns.Add("COMPNAME");
                    dtCompany.Columns.Add("ORGCODE");
                    dtCompany.Columns.Add("SECCODE");

                    #endregion create datatable

                    #region read company info

                    // The check takes a list of tab names, and this browse passes only the company
                    // tab.
                    List<string> AddCompanyTabname = new List<string>();
                    AddCompanyTabname.Add("CompanyInfo");

                    ShowStatus("Validating Company Info");
                    // A missing or malformed CompanyInfo tab stops the browse here: the error is
                    // logged under this run's output name and Generate is disabled.
                    if (!CheckExcelTab(AddCompanyTabname, dtCompany, out StatusMessage)) {
                        cmdGenerate.Enabled = false;
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, checktab, "0", StatusMessage);
                        OutputLog(LogPath, OutputName);
                        MessageBox.Show(StatusMessage, "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    #endregion

                    // Any errors recorded during the browse are written to the log under this
                    // run's name before the user is warned.
                    if (ReadError > 0) {
                        OutputLog(LogPath, OutputName);
                        MessageBox.Show("There is few errors detected. Please check log file.", "Invalid Excel Template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    } else {
                        // The workbook is valid, but Generate is enabled only if an output folder
                        // was already chosen; otherwise the folder browse enables it later.
                        if (!string.IsNullOrEmpty(txtOutputPath.Text)) { cmdGenerate.Enabled = true; }
                    }
                    ShowStatus("Finished Validating");
                }
            }
        }

        private void cmdBrowseFolder_Click(object sender, EventArgs e) {
            DialogResult result = folderBrowserDialog1.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK) {
                // The chosen path must exist before it is kept as the output folder.
                if (Directory.Exists(folderBrowserDialog1.SelectedPath)) {
                    OutputFolder = new DirectoryInfo(folderBrowserDialog1.SelectedPath);
                    txtOutputPath.Text = folderBrowserDialog1.SelectedPath;
                    // Mirrors the check in the workbook browse: Generate is enabled only when a
                    // workbook has been chosen and the company code list has at least one entry.
                    if (comboCompanyCode.Items.Count > 0 && !string.IsNullOrEmpty(txtInputFile.Text)) {
                        cmdGenerate.Enabled = true;
                    }
                }
            }

        }
    }

}
