/*
 * Turns an Excel workbook into a fixed-width text file from a Windows form, with an optional Excel
 * report and an appended run log. cmdGenerate_Click checks the form inputs, resets the per-run
 * counters and buffers, and calls ConvertFPXExcel. On success it builds a header and footer around
 * strDetail and writes them with CreateOutputFile. Every failure goes through errorMessageExcel
 * into strReadErr, which OutputLog writes out and clears at the end of the run. ExcelStartUp and
 * KillExcel open and release the Excel interop objects kept in the form's xlsApp, xlsWB, xlsWSs,
 * thisSheet and xlsRange fields.
 */
namespace EvneRel
{
    using Microsoft.Office.Interop.Excel;
    using System;
    using System.IO;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    public partial class frmFPX : System.Windows.Forms.Form
    {
        /// <summary>
        /// Opens the file in append mode, so each run adds a block to it. For example, _logpath
        /// "C:\App\Log" and _fileName "X" give "C:\App\Log\LogX.txt". The start time is
        /// ConvertDate, captured when generation began, and the end time is the current time, so
        /// the two bracket the run.
        /// </summary>
        private void OutputLog(string _logpath, string _fileName)
        {
            // StreamWriter does not create missing folders, so the folder must exist before the
            // file is opened.
            if (!Directory.Exists(_logpath))
            {
                Directory.CreateDirectory(_logpath);
            }
            using (StreamWriter sw = new StreamWriter(_logpath+"\\Log"+_fileName+".txt",true))
            {
                sw.WriteLine("Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));
                sw.WriteLine("".PadRight(70, '-'));
                sw.WriteLine("No.   Line  " + "Error".PadRight(60,' '));
                sw.WriteLine("".PadRight(70, '-'));
                sw.WriteLine();

                // The buffer is cleared after it is written so a later log does not repeat the
                // same entries. An empty buffer writes the success line instead.
                if (strReadErr.Length > 0)
                {
                    sw.Write(strReadErr.ToString());
                    strReadErr.Clear();
                }
                else
                {
                    sw.WriteLine("         Successful! There are no error/warning found!            ");
                }

                sw.WriteLine();
                sw.WriteLine("".PadRight(70, '-'));
                sw.WriteLine("End Time: " + DateTime.Now.ToString("dd MMM yyyy HH:mm:ss"));
                sw.WriteLine();
                sw.Flush();
            }
        }

        /// <summary>
        /// Adds three lines per error: a timestamp with the file, sheet and line, then the count
        /// padded to five characters before the message, then a blank line. For example, count "1"
        /// gives "1    message". The timestamp uses the 12-hour "hh", while OutputLog uses the
        /// 24-hour "HH".
        /// </summary>
        private void errorMessageExcel(string _errCount,string _file, string _sheet, string _LineCount, string _strMessage)
        {
            this.strReadErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss") + " File :" + _file + ", Sheet :" + _sheet + ", line " + _LineCount);
            this.strReadErr.AppendLine(_errCount.PadRight(5) + _strMessage);
            this.strReadErr.AppendLine(String.Empty);
        }
        /// <summary>
        /// Starts a hidden Excel instance. It opens the named file, or adds a new one-worksheet
        /// workbook when the name is empty. It then picks the sheet with that name, or the first
        /// sheet when no name is given. On failure it returns false with a reason in _status, and
        /// any objects created before the failure stay in the fields.
        /// </summary>
        private bool ExcelStartUp(string _filename, string _sheetname, out string _status)
        {
            try
            {
                this.xlsApp = new Microsoft.Office.Interop.Excel.Application();
                if (this.xlsApp == null)
                {
                    _status = "EXCEL could not be started. Check that your office installation and project references are correct.";
                    return false;
                }
                this.xlsApp.Visible = false;
                this.xlsWB = null;
                if (!string.IsNullOrEmpty(_filename))
                {
                    this.xlsWB = this.xlsApp.Workbooks.Open(_filename, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing);
                }
                else
                {
                    this.xlsWB = this.xlsApp.Workbooks.Add((XlWBATemplate.xlWBATWorksheet));
                }
                if (this.xlsWB == null)
                {
                    _status = "Excel file could not found!";
                    return false;
                }
                this.thisSheet = null;
                this.xlsWSs = this.xlsWB.Worksheets;
                if (!string.IsNullOrEmpty(_sheetname))
                {
                    // The name match is case-sensitive string equality, and the loop keeps
                    // scanning after a match.
                    foreach (Worksheet xw in this.xlsWSs)
                    {
                        if (xw.Name == _sheetname)
                        {
                            this.thisSheet = xw;
                        }
                    }
                    if (this.thisSheet == null)
                    {
                        _status = string.Format("Excel sheet ({0}) could not found!", _sheetname);
                        return false;
                    }
                    // xlsRange is set only on this named-sheet path; the first-sheet path leaves
                    // it unchanged.
                    this.xlsRange = this.thisSheet.UsedRange;
                }
                else
                {
                    // Worksheet indexes in the Excel object model start at 1.
                    this.thisSheet = xlsWB.Worksheets[1];
                    if (this.thisSheet == null)
                    {
                        _status = "Worksheet could not be created. Check that your office installation and project references are correct.";
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                _status = "Unexpected Error: " + e.Message;
                return false;
            }
            _status = "Success";
            return true;
        }
        /// <summary>
        /// With alerts off, Excel closes without prompts and quits. The sheets, the workbook and
        /// then the application are released as COM objects. Setting the parameters to null affects
        /// only the local copies, not the caller's fields. The two GC.Collect calls force
        /// collection so that leftover interop wrappers are cleaned up.
        /// </summary>
        private bool KillExcel(Microsoft.Office.Interop.Excel.Application _xlsapp, Microsoft.Office.Interop.Excel.Workbook _workbook, Microsoft.Office.Interop.Excel.Sheets _worksheets, out string _message)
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
                if (_worksheets != null && System.Runtime.InteropServices.Marshal.IsComObject(_worksheets)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_worksheets);
                if (_workbook != null && System.Runtime.InteropServices.Marshal.IsComObject(_workbook)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_workbook);
                if (_xlsapp != null && System.Runtime.InteropServices.Marshal.IsComObject(_xlsapp)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_xlsapp);
                _worksheets = null;
                _workbook = null;
                _xlsapp = null;
                GC.Collect();
                GC.Collect();
                _message = "Success";
                return true;
            }
            catch (Exception e)
            {
                _message = "Unexpected Error: " + e.Message;
                return false;
            }
        }
        private void comboCompanyCode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            List<string> _cmpInfo = GetCompanyCode();
            // Index 1 is read only when the list has at least ExcelCompanyColumn entries.
            if (_cmpInfo.Count >= ExcelCompanyColumn)
            {
                this.lblOrgCode.Text =_cmpInfo[1];
            }
            // Generate is enabled only when both the output path and the input file are filled in.
            if (!string.IsNullOrEmpty(this.txtOutputPath.Text) && !string.IsNullOrEmpty(this.txtInputFile.Text))
            {
                this.cmdGenerate.Enabled = true;
            }
        }

        private void cmdBrowseFolder_Click(object sender, System.EventArgs e)
        {
            DialogResult result = this.folderBrowserDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                // The chosen path is checked again before it is stored as OutputFolder and shown
                // in the text box.
                if (Directory.Exists(folderBrowserDialog1.SelectedPath))
                {
                    this.OutputFolder = new DirectoryInfo(folderBrowserDialog1.SelectedPath);
                    this.txtOutputPath.Text = folderBrowserDialog1.SelectedPath;
                    if (comboCompanyCode.Items.Count > 0 && !string.IsNullOrEmpty(this.txtInputFile.Text))
                    {
                        this.cmdGenerate.Enabled = true;
                    }
                }
            }
        }

        private void cmdGenerate_Click(object sender, System.EventArgs e)
        {
           // The checks run in order. The first one that fails shows its message, focuses the
           // matching control and stops the run.
           if (this.txtInputFile.Text == string.Empty || string.IsNullOrEmpty(this.ExcelFile.FullName) || !File.Exists(this.ExcelFile.FullName))
            {
                MessageBox.Show("Please select an excel file to proceed.", "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.txtInputFile.Focus();
            }
            else if (this.comboCompanyCode.SelectedIndex <= -1)
            {
                MessageBox.Show("Please select a company code to proceed.", "Invalid Company Code", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.comboCompanyCode.Focus();
            }
            else if (this.txtOutputPath.Text == string.Empty || string.IsNullOrEmpty(this.OutputFolder.FullName))
            {
                MessageBox.Show("Please select a valid output folder to proceed.", "Invalid Output Folder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.txtOutputPath.Focus();
            }
            else if (this.dtpPaymentDate.Value <= (DateTime.Now - new TimeSpan(1, 0, 0, 0)) )
            {
                MessageBox.Show("You are not allowed to select back date one day before.", "Invalid Date", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.dtpPaymentDate.Focus();
            }
            else if (!this.CompanyTab)
            {
                MessageBox.Show("CompanyInfo Sheet cannot found. Please download the updated template.", "Invalid Template", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.cmdBrowseFile.Focus();
            }
            else
            {
                // If OutputFolder is null, OutputPath keeps its earlier value.
                if (this.OutputFolder != null)
                {
                    OutputPath = OutputFolder.FullName;
                }
                if (!Directory.Exists(OutputPath))
                {
                    Directory.CreateDirectory(OutputPath);
                }

                this.ShowStatus("Reading Source File");
                // State is reset for each run, since the conversion, header, footer and log all
                // read these fields. ConvertDate is captured once so the file name, header and log
                // share one timestamp.
                this.strDetail = new StringBuilder();
                this.TotalCount = 0;
                this.TotalAmount = 0;

                this.ReadError = 0;
                this.strReadErr = new StringBuilder();
                this.ExcelError = 0;
                ConvertDate = DateTime.Now;
                this.PaymentDate = dtpPaymentDate.Value;

                this.StatusMessage = string.Empty;
                string strHeader = string.Empty;
                string strFooter = string.Empty;
                
                //Fetch Company Code
                var companyCode = this.GetCompanyCode();
                // Both values are strings, which are padded later. They are written back only
                // after the text file is created.
                this.FileID = this.GetAppSetting("FileID", 9999);
                this.SerialNumber = this.GetAppSetting("FPXSerialNumber", 9999);

                //FPX Dashboard Report
                dtFPX = new System.Data.DataTable();
                dtFPX.Columns.Add("SERIALNO");
                dtFPX.Columns.Add("ORDERNO");
                dtFPX.Columns.Add("SELLERID");
                dtFPX.Columns.Add("BANKCODE");
                dtFPX.Columns.Add("BUYERID");
                dtFPX.Columns.Add("BRANCHCODE");
                dtFPX.Columns.Add("IBAN");
                dtFPX.Columns.Add("ACCNO");
                dtFPX.Columns.Add("BUYERNAME");
                dtFPX.Columns.Add("CHARGETYPE");
                dtFPX.Columns.Add("TXNCURR");
                dtFPX.Columns.Add("TXNAMOUNT");

                string strSummary = string.Empty;
                //Convert & Validate Excel
                this.StatusMessage = string.Empty;
                this.ShowStatus("Validating Source File");
                // A conversion failure is logged as line "0", and its message becomes the summary.
                if (this.ConvertFPXExcel(sheetname, out this.StatusMessage) == false)
                {
                    this.ReadError++;
                    this.errorMessageExcel(this.ReadError.ToString(), this.ExcelFile.Name, sheetname, "0", this.StatusMessage);
                    strSummary = this.StatusMessage;
                }
                else
                {
                    // The output name is the company code, then the date as yyyyMMdd, then the
                    // serial padded to four digits. For example, serial "7" becomes "0007".
                    this.OutputName = companyCode[1] + "." + this.ConvertDate.ToString("yyyyMMdd") + "." + this.SerialNumber.PadLeft(4, '0');
                    // ReadError was reset to 0 above and is raised here only when the conversion
                    // fails. A nonzero value here therefore comes from inside the conversion call,
                    // and no file is written.
                    if (this.ReadError > 0)
                    {
                        strSummary = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", System.Windows.Forms.Application.StartupPath);
                    }
                    else
                    {
                        // Gives the total in cents. For example, 123.45 becomes 12345.
                        // Convert.ToInt64 rounds to the nearest value, with ties going to the even
                        // number.
                        var totalCents = Convert.ToInt64(this.TotalAmount * 100).ToString();
                        // Joins the seller bank code padded to 2, the company code, the payment
                        // date as ddMMyy and the FileID padded to 4. For example, "5", "ABC" and
                        // FileID "12" give "05ABC", then the date, then "0012".
                        var headerRef = SellerBankCode.PadLeft(2, '0') + companyCode[1] + this.PaymentDate.ToString("ddMMyy") + this.FileID.PadLeft(4, '0');

                        // The header has two lines. The first is "PTRCOL", the FileID, the date
                        // and time, and a three-digit record count. The second is "AR" padded to
                        // 4, "04", the company field padded to 10, the payment date and time, and
                        // the reference padded to 40. PadLeft and PadRight never shorten a value,
                        // so a count above 999 makes its field wider.
                        strHeader = "PTRCOL" + this.FileID.PadLeft(4, '0') + this.ConvertDate.ToString("ddMMyyyy") + this.ConvertDate.ToString("HHmmss") + this.TotalCount.ToString().PadLeft(3, '0') + Environment.NewLine + "AR".PadRight(4) + "04" + companyCode[2].PadRight(10) + this.PaymentDate.ToString("ddMMyyyyHHmmss") + headerRef.PadRight(40);
                        
                        // The footer is a four-digit count followed by twelve digits of cents. For
                        // example, 3 records totalling 123.45 give "0003000000012345".
                        strFooter = TotalCount.ToString().PadLeft(4, '0') + totalCents.PadLeft(12, '0') ;

                        this.ShowStatus("Generating Text File");
                        if (this.CreateOutputFile(OutputPath, OutputName, strHeader, strDetail, strFooter, out this.StatusMessage) == false)
                        {
                            ReadError++;
                            this.errorMessageExcel(this.ReadError.ToString(), this.ExcelFile.Name, sheetname, "0", this.StatusMessage);
                        }
                        else
                        {
                            if (this.chkReport.Checked)
                            {
                                this.StatusMessage = string.Empty;
                                //Generate Excel File
                                this.ShowStatus("Generating Excel File");
                                // The report is optional. A failed report is logged, but the
                                // settings below are still saved because the text file was already
                                // written.
                                if (this.GenerateFPXReport(dtFPX,OutputName, out this.StatusMessage) == false)
                                {
                                    ReadError++;
                                    this.errorMessageExcel(this.ReadError.ToString(), this.ExcelFile.Name, sheetname, "0", this.StatusMessage);
                                }
                            }
                            this.SetAppSetting("FileID", this.FileID);
                            this.SetAppSetting("FPXSerialNumber", this.SerialNumber);
                        }
                        // A failed text file or report gives the error summary.
                        strSummary = this.ReadError > 0 ? string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", System.Windows.Forms.Application.StartupPath) : "Converted Successfully.";
                    }
                }
                this.ShowStatus("Finished Converting");
                // The log is written on every path, even after a conversion failure. In that case
                // OutputName keeps whatever value it held before this run, since it is assigned
                // only on success.
                OutputLog(LogPath, OutputName);

                MessageBox.Show(strSummary, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Generate is disabled after every run. It is enabled again by picking a company
                // code or an output folder while the other inputs are filled in.
                this.cmdGenerate.Enabled = false;
            }
        }
    }
}
