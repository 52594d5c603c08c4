/*
 * Turns a chosen Excel workbook into a fixed-width text payment file for this form.
 * cmdGenerate_Click checks the form inputs, resets the shared buffers and counters (strDetail,
 * strReadErr, TotalCount, TotalAmount, ReadError), runs the sheet conversion, then writes a
 * header, the detail buffer and a trailer, with an optional report and an optional encryption
 * step. Errors are buffered in strReadErr through errorMessageExcel and written to disk only when
 * OutputLog runs at the end of the click. ExcelStartUp and KillExcel open and release the Excel
 * COM objects held in the form fields xlsApp, xlsWB, xlsWSs, thisSheet and xlsRange.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

#region using directives

using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Excel;
#endregion

namespace EvneRel
{
    public partial class frmOSPOS : Form
    {
        /// <summary>
        /// Appends one block per run to a file named "Log" plus _fileName plus ".txt" inside
        /// _logpath, creating the folder first if needed. For an OutputName of "OSPOS" followed by
        /// a 14-digit timestamp, the file is LogOSPOS&lt;timestamp&gt;.txt. The start time is
        /// ConvertDate, which is set when the run began; the end time is the clock at the moment of
        /// writing.
        /// </summary>
        private void OutputLog(string _logpath, string _fileName)
        {
            if (!Directory.Exists(_logpath))
            {
                Directory.CreateDirectory(_logpath);
            }
            // The second argument is append mode, so a second log call with the same name adds a
            // new block instead of replacing the file.
            using (StreamWriter log = new StreamWriter(_logpath + "\\Log" + _fileName + ".txt", true))
            {

                log.WriteLine("Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));
                log.WriteLine("".PadRight(70, '-'));
                log.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
                log.WriteLine("".PadRight(70, '-'));
                log.WriteLine();
                // Buffered errors are written and then cleared, so a later call does not repeat
                // them. An empty buffer logs the success line instead.
                if (strReadErr.Length > 0)
                {
                    log.Write(strReadErr.ToString());
                    strReadErr.Clear();
                }
                else
                {
                    log.WriteLine("         Successful! There are no error/warning found!            ");
                }
                log.WriteLine();
                log.WriteLine("".PadRight(70, '-'));
                log.WriteLine("End Time: " + DateTime.Now.ToString("dd MMM yyyy HH:mm:ss"));
                log.WriteLine();

                log.Flush();
            }
        }

        /// <summary>
        /// Adds three lines to strReadErr. The first holds the run time, file, sheet and line. The
        /// second holds the error number padded to five columns, followed by the message. The third
        /// is blank and separates entries. This timestamp uses the 12-hour "hh" format, while the
        /// log header uses "HH".
        /// </summary>
        private void errorMessageExcel(string _errCount, string _file, string _sheet, string _LineCount, string _strMessage)
        {
            strReadErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss") + " File :" + _file + ", Sheet :" + _sheet + ", line " + _LineCount);
            strReadErr.AppendLine(_errCount.PadRight(5) + _strMessage);
            strReadErr.AppendLine(string.Empty);
        }

        /// <summary>
        /// Starts a hidden Excel instance and sets the form's COM fields. It opens _filename, or
        /// adds a new workbook with a single worksheet when the name is empty. It then picks the
        /// named sheet, or the first sheet when no name is given. Every failure returns false with
        /// the reason in _status, and success sets _status to "Success".
        /// </summary>
        private bool ExcelStartUp(string _filename, string _sheetname, out string _status)
        {
            try
            {
                xlsApp = new Excel.Application();

                if (xlsApp == null)
                {
                    //status print
                    _status = "EXCEL could not be started. Check that your office installation and project references are correct.";
                    return false;
                }

                xlsApp.Visible = false;

                xlsWB = null;
                if (!string.IsNullOrEmpty(_filename))
                {
                    xlsWB = xlsApp.Workbooks.Open(_filename);
                } else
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
                // The string comparison is exact and case-sensitive. xlsRange is assigned only on
                // this branch, so the default-sheet path leaves whatever xlsRange held before.
                if (!string.IsNullOrEmpty(_sheetname))
                {
                    foreach (Worksheet item in xlsWSs)
                    {
                        if (item.Name == _sheetname)
                            thisSheet = (Worksheet)(xlsWSs[_sheetname]);
                    }
                    if (thisSheet == null)
                    {
                        _status = string.Format("Excel sheet ({0}) could not found!", _sheetname);
                        return false;
                    }
                    xlsRange = thisSheet.UsedRange;
                }
                else
                {
                    // Excel collections are indexed from 1, so index 1 is the first worksheet.
                    thisSheet = (Worksheet)(xlsWB.Worksheets[1]);
                    if (thisSheet == null)
                    {
                        _status = "Worksheet could not be created. Check that your office installation and project references are correct.";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                xlsApp = null;
                xlsWB = null;
                xlsWSs = null;
                thisSheet = null;
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }

            _status = "Success";
            return true;
        }

        /// <summary>
        /// Closes the workbook and Excel with alerts turned off so no prompt blocks the call. It
        /// then releases the COM wrappers from the inner object outward: sheets, workbook,
        /// application. Setting the parameters to null changes only the local copies, so callers
        /// must clear their own fields. Any exception comes back as false, with the message in
        /// _message.
        /// </summary>
        private bool KillExcel(Excel.Application _xlsapp, Excel.Workbook _workbook, Excel.Sheets _worksheets, out string _message)
        {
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

                if (_worksheets != null) _worksheets = null;
                if (_workbook != null) _workbook = null;
                if (_xlsapp != null) _xlsapp = null;

                // Forces garbage collection after the release, so wrappers that are no longer
                // referenced are reclaimed now rather than later.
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

        /// <summary>
        /// Element [2] of GetCompanyCode's list is shown as the org code, and only when the list
        /// has at least ExcelCompanyColumn entries. Generate is enabled once both paths are filled.
        /// This handler never disables it.
        /// </summary>
        private void comboCompanyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> companycode = GetCompanyCode();
            if (companycode.Count >= ExcelCompanyColumn)
            {
                lblOrgCode.Text = companycode[2];
            }

            if (!string.IsNullOrEmpty(txtOutputPath.Text) && !string.IsNullOrEmpty(txtInputFile.Text))
            {
                cmdGenerate.Enabled = true;
            }
        }

        /// <summary>
        /// Only a folder that exists is accepted. It is stored in OutputFolder, which
        /// cmdGenerate_Click later reads as the output location.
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
                        cmdGenerate.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Validates in order: input file, company selection, output folder, payment date, and the
        /// CompanyInfo sheet flag. The first failure shows a message, moves focus to the matching
        /// control, and stops the click.
        /// </summary>
        private void cmdGenerate_Click(object sender, EventArgs e)
        {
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
            // The comparison includes the time of day. At 10:00, a picker value of yesterday at
            // 09:00 is rejected, while yesterday at 11:00 passes.
            if (dtpPaymentDate.Value <= DateTime.Now.AddDays(-1))
            {
                MessageBox.Show("You are not allowed to select back date one day before.", "Invalid Date", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dtpPaymentDate.Focus();
                return;
            }
            if (CompanyTab == false)
            {
                MessageBox.Show("CompanyInfo Sheet cannot found. Please download the updated template.", "Invalid Template", MessageBoxButtons.OK, MessageBoxIcon.Error);
                cmdBrowseFile.Focus();
                return;
            }

            if (OutputFolder != null)
            {
                OutputPath = OutputFolder.FullName;
            }

            if (!Directory.Exists(OutputPath))
            {
                Directory.CreateDirectory(OutputPath);
            }

            ShowStatus("Reading Source File");

            // Per-run accumulators are reset here, and the header and trailer later read
            // TotalCount and TotalAmount after conversion. ConvertDate is fixed here, so the log
            // entries and the output name share one timestamp.
            strDetail = new StringBuilder();
            TotalCount = 0;
            TotalAmount = 0;
            ReadError = 0;
            strReadErr = new StringBuilder();
            ExcelError = 0;

            ConvertDate = DateTime.Now;
            PaymentDate = dtpPaymentDate.Value;
            StatusMessage = string.Empty;
            string headerStr = string.Empty;
            string trailor = string.Empty;

            List<string> companycode = GetCompanyCode();

            // Column order defines the table later passed to GenerateOSPOSReport for the optional
            // Excel report.
            dtOSPOS = new DataTable();
            dtOSPOS.Columns.Add("RECTYPE");
            dtOSPOS.Columns.Add("REFNO");
            dtOSPOS.Columns.Add("NAME");
            dtOSPOS.Columns.Add("PASSPORT");
            dtOSPOS.Columns.Add("ADD1");
            dtOSPOS.Columns.Add("ADD2");
            dtOSPOS.Columns.Add("ADD3");
            dtOSPOS.Columns.Add("ACCNO");
            dtOSPOS.Columns.Add("CURRCODE");
            dtOSPOS.Columns.Add("AMOUNT");
            dtOSPOS.Columns.Add("PAYTYPE");
            dtOSPOS.Columns.Add("PAYMODE");
            dtOSPOS.Columns.Add("BANKNAME");
            dtOSPOS.Columns.Add("BANKCODE");
            dtOSPOS.Columns.Add("COUNTRY");
            dtOSPOS.Columns.Add("ACCTYPE");
            dtOSPOS.Columns.Add("FILLER");
            dtOSPOS.Columns.Add("CONTACT");

            string statusMessage = string.Empty;

            StatusMessage = string.Empty;

            ShowStatus("Validating Source File");

            // A conversion failure is logged as a numbered error with line "0", and its message
            // becomes the summary text.
            if (!ConvertOSPOSExcel(sheetname, out StatusMessage))
            {
                ReadError++;
                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                statusMessage = StatusMessage;
            }
            else
            {
                // Output names take the form "OSPOS" followed by a 14-digit yyyyMMddHHmmss
                // timestamp, which is also the suffix of the log file.
                OutputName = "OSPOS" + ConvertDate.ToString("yyyyMMddHHmmss");

                // ReadError is checked again after a successful conversion, and any count above
                // zero stops the text file from being written.
                if (ReadError > 0)
                {
                    statusMessage = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}{1}", System.Windows.Forms.Application.StartupPath, @"\Log");
                }
                else
                {
                    ShowStatus("Generating Text File");

                    // Header layout: "01", the run date (8 digits), the payment date (8 digits),
                    // companycode[2] padded to 4 characters, then companycode[1] padded to 35.
                    // That is 57 characters when the values fit, because PadRight never truncates.
                    headerStr = "01" + ConvertDate.ToString("yyyyMMdd") + PaymentDate.ToString("yyyyMMdd") + companycode[2].PadRight(4) + companycode[1].PadRight(35);
                    // Trailer layout: "99", the record count zero-padded to 6 (12 becomes
                    // "000012"), the default string form of TotalAmount zero-padded to 15, then
                    // ten zeros.
                    trailor = "99" + TotalCount.ToString().PadLeft(6, '0') + TotalAmount.ToString().PadLeft(15, '0') + string.Empty.PadRight(10, '0');

                    if (!CreateOutputFile(OutputPath, OutputName, headerStr, strDetail, trailor, out StatusMessage))
                    {
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                    }
                    else
                    {
                        // The report is attempted only after the text file was written and only
                        // when the checkbox is ticked. A report failure adds to ReadError, which
                        // turns the summary into the error message.
                        if (chkReport.Checked == true)
                        {
                            StatusMessage = string.Empty;
                            ShowStatus("Generating Excel File");

                            if (!GenerateOSPOSReport(dtOSPOS, OutputName, out StatusMessage))
                            {
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                            }
                        }

                        if (chkEncryption.Checked == true)
                        {
                            // Encryption works on the written .txt file in OutputPath. After it,
                            // the UI thread pauses for two seconds before continuing.
                            EncryptOSPOSFile(OutputPath, OutputName + ".txt");
                            Thread.Sleep(2000);
                        }
                    }
                    // A failure to write the file or build the report was counted in ReadError and
                    // logged, so the summary then points to the log instead of reporting success.
                    statusMessage = ReadError > 0 ? string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}{1}", System.Windows.Forms.Application.StartupPath, @"\Log") : "Converted Successfully.";
                }
            }
            ShowStatus("Finished Converting");
            // The log is written on every run that passes validation, whether it succeeds or
            // fails, and it clears strReadErr.
            OutputLog(LogPath, OutputName);

            MessageBox.Show(statusMessage, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Generate is disabled after each run. Changing the company or browsing for a folder
            // can enable it again.
            cmdGenerate.Enabled = false;
        }
    }
}
