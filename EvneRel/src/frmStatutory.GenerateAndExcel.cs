/*
 * Turns a selected Excel workbook into fixed-width statutory text files for EPF, SOCSO, Zakat and
 * LHDN, with optional Excel reports, checksum files and an error log. cmdBrowseFolder_Click and
 * cmdGenerate_Click check the form inputs, reset the shared counters, detail builders and error
 * buffer, and then call ConvertExcel. After it returns, each section with a nonzero count builds
 * its header and footer, writes them through CreateOutputFile, and calls the report and checksum
 * helpers. Errors collect in the shared strReadErr buffer through errorMessageExcel and are
 * written once per run by OutputLog. ConvertDate is taken once per run, so every output and log
 * name carries the same timestamp.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;

using System.Data.SqlClient;
using System.Data;

using Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmStatutory : Form
    {
        /// <summary>
        /// Adds one entry to the run's error buffer. The entry is a timestamped line with file,
        /// sheet and line, then the padded error number and message, then a blank line. Callers
        /// raise ReadError first and pass it as _errCount, so entries are numbered 1, 2, 3 in
        /// order. Note the 12-hour "hh" format here, unlike the 24-hour "HH" used in OutputLog.
        /// </summary>
        private void errorMessageExcel(string _errCount, string _file, string _sheet, string _LineCount, string _strMessage)
        {
            strReadErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss") + " File :" + _file + ", Sheet :" + _sheet + ", line " + _LineCount);
            // PadRight(5) lines messages up under the "No." column of the log header; for example
            // "3" becomes "3    ".
            strReadErr.AppendLine(_errCount.PadRight(5) + _strMessage);
            strReadErr.AppendLine(string.Empty);
        }

        /// <summary>
        /// Appends one run's block to Log&lt;_fileName&gt;.txt and creates the folder first if
        /// needed. The block holds a header, every buffered error or a success line, and the end
        /// time. It must run after all sections have logged their errors, because it prints and
        /// then empties strReadErr.
        /// </summary>
        private void OutputLog(string _logpath, string _fileName)
        {
            if (!Directory.Exists(_logpath))
            {
                Directory.CreateDirectory(_logpath);
            }
            // Append mode (true) keeps earlier runs in the same file. The name is built from
            // ConvertDate to the second, so two runs only share a file when they start within the
            // same second.
            using (StreamWriter sw = new StreamWriter(_logpath + @"\Log" + _fileName + ".txt", true))
            {
                // The start time is the run's ConvertDate and the end time is the current clock,
                // so the pair brackets the whole generate run.
                sw.WriteLine("Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));
                sw.WriteLine(string.Empty.PadRight(70, '-'));
                sw.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
                sw.WriteLine(string.Empty.PadRight(70, '-'));
                sw.WriteLine();
                if (strReadErr.Length > 0)
                {
                    sw.Write(strReadErr.ToString());
                    // The buffer is cleared after writing, so the next run's log starts empty even
                    // if cmdGenerate_Click were skipped.
                    strReadErr.Clear();
                }
                else
                {
                    sw.WriteLine("         Successful! There are no error/warning found!            ");
                }
                sw.WriteLine();
                sw.WriteLine(string.Empty.PadRight(70, '-'));
                sw.WriteLine("End Time: " + DateTime.Now.ToString("dd MMM yyyy HH:mm:ss"));
                sw.WriteLine();
                sw.Flush();
            }
        }

        /// <summary>
        /// Starts a hidden Excel instance and opens _filename, or creates a new one-sheet workbook
        /// when the name is empty. It then picks a sheet and sets the xlsApp, xlsWB, xlsWSs and
        /// thisSheet fields that the rest of the class reads. Returns false with a reason in
        /// _status on any failure, including exceptions. Only the named-sheet path sets xlsRange.
        /// </summary>
        private Boolean ExcelStartUp(string _filename, string _sheetname, out string _status)
        {

            try
            {

                xlsApp = new Microsoft.Office.Interop.Excel.Application();

                if (xlsApp == null)
                {
                    _status = "EXCEL could not be started. Check that your office installation and project references are correct.";
                    return false;
                }

                xlsApp.Visible = false;
                // The workbook and sheet fields are nulled first so that a failed open cannot
                // leave a previous run's objects in place for the null checks below.
                xlsWB = null;

                if (!string.IsNullOrEmpty(_filename))
                {
                    xlsWB = xlsApp.Workbooks.Open(_filename);
                }
                else
                {
                    xlsWB = xlsApp.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
                }

                if (xlsWB == null)
                {
                    _status = "Excel file could not found!";
                    return false;
                }

                thisSheet = null;

                xlsWSs = xlsWB.Worksheets;

                if (!string.IsNullOrEmpty(_sheetname))
                {
                    // Every sheet is scanned and the name match is exact and case-sensitive. If
                    // names repeat, the last match wins, but it is looked up by name through the
                    // indexer anyway.
                    foreach (Worksheet sheet in xlsWSs)
                    {
                        if (sheet.Name == _sheetname)
                        {
                            thisSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlsWSs[_sheetname];
                        }
                    }

                    if (thisSheet == null)
                    {
                        _status = string.Format("Excel sheet ({0}) could not found!", _sheetname);
                        return false;
                    }

                    // UsedRange covers only the cells Excel counts as used, so the range may start
                    // below row 1 or right of column A.
                    xlsRange = thisSheet.UsedRange;
                }
                else
                {
                    // Excel collections are 1-based, so index 1 is the first worksheet.
                    thisSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlsWB.Worksheets[1];

                    if (thisSheet == null)
                    {
                        _status = "Worksheet could not be created. Check that your office installation and project references are correct.";
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {

                // Exceptions from COM or file access are turned into a status string, so callers
                // only need to check the return value.
                _status = "Unexpected Error: " + ex.Message;

                return false;

            }

            _status = "Success";

            return true;

        }

        /// <summary>
        /// Stores the chosen output folder. It enables Generate only when company codes are loaded
        /// and an input file name is already shown. Choosing the folder last can therefore enable
        /// the button, but choosing it first leaves it to the other handlers.
        /// </summary>
        private void cmdBrowseFolder_Click(object sender, EventArgs e)
        {
            DialogResult result = folderBrowserDialog1.ShowDialog();

            if (result == DialogResult.OK)
            {
                if (Directory.Exists(folderBrowserDialog1.SelectedPath))
                {
                    OutputFolder = new DirectoryInfo(folderBrowserDialog1.SelectedPath);
                    txtOutputPath.Text = folderBrowserDialog1.SelectedPath;

                    if (comboCompanyCode.Items.Count > 0 && !string.IsNullOrEmpty(txtInputFile.Text))
                    {
                        // SetOrgCode is only called when a company is actually selected, since the
                        // list may hold items with nothing chosen.
                        if (comboCompanyCode.SelectedIndex > -1) SetOrgCode();

                        cmdGenerate.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Generate runs in stages. First a chain of checks stops at the first failure, shows a
        /// message and focuses the offending control. Next come extra EPF-only checks. Then the run
        /// state is reset, the workbook is converted, and each section with data writes its text
        /// file, optional report and checksum. Last, the log is written and the form is reset.
        /// </summary>
        private void cmdGenerate_Click(object sender, EventArgs e)
        {
            if (txtInputFile.Text == string.Empty || string.IsNullOrEmpty(ExcelFile.FullName) || File.Exists(ExcelFile.FullName) == false)
            {
                MessageBox.Show("Please select an excel file to proceed.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
            }
            else if (comboCompanyCode.SelectedIndex <= -1)
            {
                MessageBox.Show("Please select a company code to proceed.", "Invalid Company Code", MessageBoxButtons.OK, MessageBoxIcon.Error);
                comboCompanyCode.Focus();
            }
            else if (txtOutputPath.Text == string.Empty || string.IsNullOrEmpty(OutputFolder.FullName))
            {
                MessageBox.Show("Please select a valid output folder to proceed.", "Invalid Output Folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtOutputPath.Focus();
            }
            else if (dtpPaymentDate.Value <= DateTime.Now.AddMonths(-1))
            {
                MessageBox.Show("You are not allowed to select back date one month before.", "Invalid Date", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dtpPaymentDate.Focus();
            }
            else if (!CompanyTab)
            {
                MessageBox.Show("Company Setup Sheet cannot found. Please download the updated template.", "Invalid Template", MessageBoxButtons.OK, MessageBoxIcon.Error);
                cmdBrowseFile.Focus();
            }
            else if (!chk1EPF.Checked && !chk2SOCSO.Checked && !chk3LHDN.Checked && !chk4ZAKAT.Checked)
            {
                MessageBox.Show("Please select one of the output.", "Invalid Output", MessageBoxButtons.OK, MessageBoxIcon.Error);
                chk1EPF.Focus();
            }
            else if (txtFCP1.Text == string.Empty || txtFCP2.Text == string.Empty || txtFCP3.Text == string.Empty || txtFCP4.Text == string.Empty || txtFCP5.Text == string.Empty || txtFCP6.Text == string.Empty)
            {
                MessageBox.Show("Please Insert Security PIN.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
            }
            else
            {

                int SeqNo = 0;
                // The state, testing, payment indicator and sequence checks apply only when EPF
                // output is ticked, because only the EPF header uses those values.
                if (chk1EPF.Checked)
                {
                    if (cmbStateCode.SelectedIndex <= -1)
                    {
                        MessageBox.Show("Please select a state code to proceed.", "Invalid State Code", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        cmbStateCode.Focus();
                        return;
                    }

                    if (comboEPFTesting.SelectedIndex <= -1)
                    {
                        MessageBox.Show("Please select EPF testing file.", "Invalid EPF Testing", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        comboEPFTesting.Focus();
                        return;
                    }

                    if (comboPaymentIndicator.SelectedIndex <= -1)
                    {
                        MessageBox.Show("Please select Payment Indicator.", "Invalid Payment Indicator", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        comboPaymentIndicator.Focus();
                        return;
                    }

                    string strMessage = string.Empty;

                    if (!clsCom.isNumeric(txtSequenceNo.Text, false, out strMessage))
                    {
                        MessageBox.Show("Please key in a valid number for sequence number", "Invalid sequence No", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        txtSequenceNo.Focus();
                        return;
                    }

                    SeqNo = Convert.ToInt32(txtSequenceNo.Text);

                    // The range 0–99 matches the two-digit slot in the EPF header, where SeqNo is
                    // left-padded to 2 places; for example 7 becomes "07".
                    if (SeqNo < 0 || SeqNo > 99)
                    {
                        MessageBox.Show("Sequence No. must between 0-99.", "Invalid sequence No", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        txtSequenceNo.Focus();
                        return;
                    }

                    // Judging by the prompt, a false result means this sequence number was used
                    // before. The user can still go ahead by answering Yes.
                    if (!CheckSequenceNo())
                    {
                        if (MessageBox.Show("Sequence No - " + txtSequenceNo.Text.Trim() + " has been generated before, are you sure you want to regenerate this file?", "Regeneration of Sequence No", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                        {
                            txtSequenceNo.Focus();
                            return;
                        }
                    }

                }

                if (!CompanyTab)
                {
                    MessageBox.Show("CompanyInfo Sheet cannot found. Please download the updated template.", "Invalid Template", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    cmdBrowseFile.Focus();
                }
                else
                {

                    ShowStatus("Reading Source File");

                    //EPF
                    strEPFDetail = new StringBuilder();

                    // Every counter, amount and detail builder is reset before ConvertExcel runs.
                    // The sections below therefore produce output only if something during this
                    // run raised their counts or filled their builders.
                    EPFCount = 0;
                    EPFEAmount = 0;
                    WagesAmount = 0;
                    EPFRAmount = 0;
                    EPFHashTotal = 0;

                    //Zakat
                    strZAKATDetail = new StringBuilder();
                    ZAKATCount = 0;
                    ZAKATAmount = 0;

                    //SOCSO
                    strSOCSODetail = new StringBuilder();

                    SOCSOCount = 0;
                    SOCSOAmount = 0;

                    //LHDN
                    strLHDNDetail = new StringBuilder();

                    PCBCount = 0;
                    CP38Count = 0;
                    PCBAmount = 0;
                    CP38Amount = 0;
                    ZeroPCBCount = 0;

                    ReadError = 0;
                    strReadErr = new StringBuilder();

                    ExcelError = 0;

                    // ConvertDate is captured once, so the EPF, SOCSO, ZAKAT, LHDN and log names
                    // all share the same yyyyMMddHHmmss suffix and differ only by prefix.
                    ConvertDate = DateTime.Now;
                    PaymentDate = dtpPaymentDate.Value;

                    if (OutputFolder != null)
                    {
                        // If no folder was browsed, OutputPath keeps whatever value it already
                        // had.
                        OutputPath = OutputFolder.FullName;
                    }

                    if (!Directory.Exists(OutputPath))
                    {
                        Directory.CreateDirectory(OutputPath);
                    }

                    string convertStatus = string.Empty;
                    StatusMessage = string.Empty;

                    try
                    {
                        ShowStatus("Validating Source File");

                        if (ConvertExcel(sheetname, out StatusMessage))
                        {             

                            // Any read error stops all file generation. The user is pointed at the
                            // log, and nothing is written except the log itself.
                            if (ReadError > 0)
                            {
                                convertStatus = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", System.Windows.Forms.Application.StartupPath) ;
                            }
                            else
                            {

                                string pin = txtFCP1.Text + txtFCP2.Text + txtFCP3.Text + txtFCP4.Text + txtFCP5.Text + txtFCP6.Text;
                                string checksumMessage = string.Empty;

                                // The company values are used by position below: [0] in the
                                // sequence row and Zakat header, [1], [2], [4] and [5] in the LHDN
                                // header, [3], [4] and [5] in the EPF header, and [8] in the Zakat
                                // header. Each section guards those reads with the Count >=
                                // ExcelCompanyColumn comparison.
                                List<string> strCompanyCode = GetCompanyCode();

                                string HeaderLine = string.Empty;
                                string FooterLine = string.Empty;

                                //EPF
                                if (EPFCount > 0 && chk1EPF.Checked)
                                {
                                    string StrPaymentIndicator;
                                    string EPFTesting = "N";

                                    // txtEPFIndex gives the 1-based row of this company's entry in
                                    // dtCompSeq. A value of 0 or less means no row exists yet and
                                    // one is added below.
                                    int SeqNoIndex = Convert.ToInt32(txtEPFIndex.Text);

                                    // The state item is expected to read "code-name". The text
                                    // before the first '-' becomes StateCode and the text after it
                                    // becomes StateName.
                                    string[] words = cmbStateCode.SelectedItem.ToString().Split('-');
                                    StateCode = words[0];
                                    StateName = words[1];

                                    if (comboEPFTesting.SelectedItem.ToString().ToUpper() == "YES")
                                    {
                                        EPFTesting = "Y";
                                    }

                                    StrPaymentIndicator = comboPaymentIndicator.SelectedItem.ToString();

                                    OutputName = "EPF" + ConvertDate.ToString("yyyyMMddHHmmss");

                                    if (strCompanyCode.Count >= ExcelCompanyColumn)
                                    {
                                        ShowStatus("Generating Text File");
                                        //Generate Header
                                        HeaderLine = "01" + "EPF MONTHLY FORM A".PadRight(20) + strCompanyCode[3].PadLeft(19, '0')
                                        + PaymentDate.ToString("MMyyyy") + "ITB" + "03".PadLeft(9, '0')
                                        + StateCode.PadLeft(3, '0') + strCompanyCode[4].PadRight(40) + strCompanyCode[5].PadRight(20)
                                        + StrPaymentIndicator + SeqNo.ToString().PadLeft(2, '0') + ConvertDate.ToString("yyyyMMdd") + ConvertDate.ToString("HHmmss").PadRight(8, '0')
                                        + ConvertDate.ToString("yyyyMMddHHmmss").PadRight(16, '0') + EPFTesting;

                                        //Generate Footer
                                        FooterLine = "99" + EPFCount.ToString().PadLeft(7, '0') + EPFRAmount.ToString().PadLeft(15, '0')
                                        + EPFEAmount.ToString().PadLeft(15, '0') + EPFHashTotal.ToString().PadLeft(21, '0');

                                        StatusMessage = string.Empty;
                                        if (!CreateOutputFile(OutputPath, OutputName, HeaderLine, strEPFDetail, FooterLine, out StatusMessage))
                                        {
                                            // A write failure is logged against line "0" because
                                            // it concerns the whole file, not a sheet row.
                                            ReadError++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                                        }

                                        if (SeqNoIndex > 0)
                                        {
                                            // Column 3 of dtCompSeq holds the sequence number, so
                                            // only the sequence is overwritten for the existing
                                            // row.
                                            dtCompSeq.Rows[SeqNoIndex - 1][3] = SeqNo.ToString();
                                        }
                                        else
                                        {
                                            List<string> AddCompSeq = new List<string>();
                                            // The new row follows the same column order: running
                                            // number (row count + 1), company code, MMyyyy period
                                            // and sequence number.
                                            AddCompSeq.Add((dtCompSeq.Rows.Count + 1).ToString());
                                            AddCompSeq.Add(strCompanyCode[0]);
                                            AddCompSeq.Add(PaymentDate.ToString("MMyyyy"));
                                            AddCompSeq.Add(SeqNo.ToString());
                                            AddEPFInfo(AddCompSeq);
                                        }
                                        // Both refresh calls run after the sequence table changes,
                                        // so the form's EPF and organisation details show the
                                        // number just used.
                                        SetEPFInfo();
                                        SetOrgCode();
                                    }

                                    if (chkReport.Checked)
                                    {
                                        ShowStatus("Generating Excel File");

                                        GenerateEPFReport(dtEPF, OutputName);
                                    }

                                    // The checksum runs even when the text file was skipped by the
                                    // company-column guard; it is given the same path, name and
                                    // the joined PIN.
                                    GenerateCrcCheckSum(OutputPath, OutputName, pin, out checksumMessage);
                                }

                                //SOCSO
                                if (SOCSOCount > 0 && chk2SOCSO.Checked)
                                {
                                    OutputName = "SOCSO" + ConvertDate.ToString("yyyyMMddHHmmss");

                                    // Sorting through DefaultView and replacing dtSOCSO with
                                    // ToTable leaves the table itself in NAME order. Both the
                                    // detail lines and the SOCSO report then follow that order.
                                    dtSOCSO.DefaultView.Sort = "NAME ASC";
                                    dtSOCSO = dtSOCSO.DefaultView.ToTable();

                                    for (int i = 0; i < dtSOCSO.Rows.Count; i++)
                                    {
                                        DataRow drSocso = dtSOCSO.Rows[i];
                                        List<string> rowList = new List<string>();

                                        // The loop stops at Count - 2, so the last column of
                                        // dtSOCSO is never passed to GenerateDetail.
                                        for (int j = 0; j <= dtSOCSO.Columns.Count - 2; j++)
                                        {
                                            rowList.Add(drSocso[j].ToString());
                                        }

                                        StatusMessage = string.Empty;
                                        if (!clsCom.GenerateDetail(8, strSOCSODetail, rowList, strSOCSOlength, strSOCSOpattern, strSOCSOpadding, strSOCSOpadspace, out StatusMessage))
                                        {
                                            ReadError++;
                                            // The line number logged is the row's position in the
                                            // sorted table, plus one, not its row in the workbook.
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, (i + 1).ToString(), StatusMessage);
                                        }
                                    }

                                    if (strCompanyCode.Count >= ExcelCompanyColumn)
                                    {
                                        ShowStatus("Generating Text File");
                                        StatusMessage = string.Empty;
                                        // SOCSO is written with detail lines only. Passing null
                                        // for header and footer makes CreateOutputFile skip both.
                                        if (!CreateOutputFile(OutputPath, OutputName, null, strSOCSODetail, null, out StatusMessage))
                                        {
                                            ReadError++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                                        }
                                    }

                                    if (chkReport.Checked)
                                    {
                                        ShowStatus("Generating Excel File");

                                        GenerateSOCSOReport(dtSOCSO, OutputName);
                                    }

                                    GenerateCrcCheckSum(OutputPath, OutputName, pin, out checksumMessage);
                                }
                                //SOCSO Ends

                                //Zakat
                                if (ZAKATCount > 0)
                                {
                                    OutputName = "ZAKAT" + ConvertDate.ToString("yyyyMMddHHmmss");

                                    // The rows are put in PAYCLASS order before formatting, and
                                    // every column is passed on here, unlike the SOCSO loop.
                                    dtZAKAT.DefaultView.Sort = "PAYCLASS ASC";
                                    dtZAKAT = dtZAKAT.DefaultView.ToTable();

                                    for (int i = 0; i < dtZAKAT.Rows.Count; i++)
                                    {
                                        DataRow drZAKAT = dtZAKAT.Rows[i];
                                        List<string> rowList = new List<string>();

                                        for (int j = 0; j <= dtZAKAT.Columns.Count - 1; j++)
                                        {
                                            rowList.Add(drZAKAT[j].ToString());
                                        }

                                        StatusMessage = string.Empty;
                                        if (!clsCom.GenerateDetail(6, strZAKATDetail, rowList, strZAKATlength, strZAKATpattern, strZAKATpadding, strZAKATpadspace, out StatusMessage))
                                        {
                                            ReadError++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, (i + 1).ToString(), StatusMessage);
                                        }
                                    }

                                    if (strCompanyCode.Count >= ExcelCompanyColumn)
                                    {
                                        ShowStatus("Generating Text File");
                                        // The Zakat header is "H", company [0] padded to 50, the
                                        // month and year, the total amount formatted to 2 decimals
                                        // and left-padded to 15 zeros, and company [8] padded to
                                        // 10.
                                        HeaderLine = "H" + strCompanyCode[0].PadRight(50) + PaymentDate.ToString("MM") + PaymentDate.ToString("yyyy") + clsCom.FormatDecimaltoString(ZAKATAmount.ToString(), 2, false).PadLeft(15, '0') + strCompanyCode[8].PadRight(10);

                                        StatusMessage = string.Empty;
                                        if (!CreateOutputFile(OutputPath, OutputName, HeaderLine, strZAKATDetail, null, out StatusMessage))
                                        {
                                            ReadError++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                                        }
                                    }

                                    if (chkReport.Checked)
                                    {
                                        ShowStatus("Generating Excel File");

                                        GenerateZAKATReport(dtZAKAT, OutputName);
                                    }

                                    GenerateCrcCheckSum(OutputPath, OutputName, pin, out checksumMessage);

                                }
                                //Zakat Ends

                                //LHDN Payment
                                if (PCBCount > 0 || ZeroPCBCount > 0)
                                {
                                    OutputName = "LHDN" + ConvertDate.ToString("yyyyMMddHHmmss");

                                    if (strCompanyCode.Count >= ExcelCompanyColumn)
                                    {
                                        ShowStatus("Generating Text File");
                                        // The LHDN header is "H" and 10 spaces, then company [1]
                                        // left-padded to 10 zeros, the yyyyMM period, and PCB
                                        // amount (10) and count (5). CP38 amount (10) and count
                                        // (5) follow, then three space-padded company fields of
                                        // 40, 15 and 25 characters.
                                        HeaderLine = "H" + "".PadRight(10) + strCompanyCode[1].PadLeft(10, '0') + PaymentDate.ToString("yyyyMM")
                                        + PCBAmount.ToString().PadLeft(10, '0') + PCBCount.ToString().PadLeft(5, '0') + CP38Amount.ToString().PadLeft(10, '0') + CP38Count.ToString().PadLeft(5, '0')
                                        + strCompanyCode[2].PadRight(40) + strCompanyCode[5].ToString().PadRight(15) + strCompanyCode[4].ToString().PadRight(25);

                                        StatusMessage = string.Empty;
                                        if (!CreateOutputFile(OutputPath, OutputName, HeaderLine, strLHDNDetail, null, out StatusMessage))
                                        {
                                            ReadError++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                                        }
                                    }

                                    if (chkReport.Checked)
                                    {
                                        ShowStatus("Generating Excel File");

                                        GenerateLHDNReport(dtLHDN, OutputName);
                                    }

                                    GenerateCrcCheckSum(OutputPath, OutputName, pin, out checksumMessage);

                                }
                                //LHDN Payment Ends
                                convertStatus = ReadError + ExcelError > 0 ? string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", System.Windows.Forms.Application.StartupPath) : "Converted Successfully.";
                            }


                        }
                        else
                        {
                            // A false return from ConvertExcel is logged as one error with its
                            // status message, and that message is shown to the user as the
                            // summary.
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                            convertStatus = StatusMessage;
                        }


                        ShowStatus("Finished Converting");
                        // The log is written before the summary box, so the file already exists
                        // when the user is told to read it.
                        OutputLog(LogPath, "Statutory" + ConvertDate.ToString("yyyyMMddHHmmss"));

                        MessageBox.Show(convertStatus, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // Generate is disabled after each run, so another run needs the folder or
                        // other inputs to be chosen again.
                        cmdGenerate.Enabled = false;

                        ResetEPFTestingComboBox();
                        ResetStateCodeComboBox();
                        ResetPaymentIndicatorComboBox();
                    }

                    catch (Exception ex)
                    {
                        // An exception here skips OutputLog, so errors buffered in strReadErr
                        // during this run are not written to the log file.
                        MessageBox.Show(ex.Message, "Generate Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Writes header, detail and footer, in that order, to &lt;name&gt;.txt under the
        /// OutputPath field and replaces any file of that name (append is false). Any null part is
        /// left out. Returns true with "success", or false with the exception message, which
        /// callers log as a run error.
        /// </summary>
        private Boolean CreateOutputFile(string _outputpath, string _filename, string _header, StringBuilder _detail, string _footer, out string _message)
        {
            // The directory is created before the try block, so a failure here throws to the
            // caller instead of being returned as a message.
            if (!Directory.Exists(_outputpath))
            {
                Directory.CreateDirectory(_outputpath);
            }

            _message = "success";
            string _fileext = ".txt";

            try
            {
                using (StreamWriter sw = new StreamWriter(OutputPath + @"\" + _filename + _fileext, false))
                {
                    if (_header != null)
                    {
                        sw.WriteLine(_header);
                    }

                    if (_detail != null)
                    {
                        // Write, not WriteLine, puts the detail text out exactly as built, with no
                        // extra line break before the footer.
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

    }
}
