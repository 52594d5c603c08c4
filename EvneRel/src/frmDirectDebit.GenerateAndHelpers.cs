/*
 * Drives the direct-debit conversion for the form. The Generate button checks the inputs, resets
 * the shared counters and buffers, and converts either the mandate or the billing worksheet. It
 * then writes a fixed-width text file, can add a report, and ends by appending a log. Conversion
 * errors collect in the shared strReadErr buffer through errorMessageExcel, and OutputLog writes
 * them out and clears them. The billing path takes a batch serial from the application settings
 * with GetAppSetting and stores it back with SetAppSetting only after the text file is written.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Configuration;
using System.Collections.Generic;
using System.Text;

namespace EvneRel
{
    public partial class frmDirectDebit : Form
    {
        // start-up Excel
        private bool ExcelStartUp(string _filename, string _sheetname, out string _status)
        {
            // Leaves the Excel application, workbook, worksheet collection and chosen sheet in the
            // form's shared xls fields for later calls. Any exception becomes a false return with
            // its message in _status instead of propagating.
            try
            {
                // open an Excel file
                xlsApp = new Microsoft.Office.Interop.Excel.Application();

                // make Excel invisible to the user
                if (xlsApp == null)
                {
                    _status = "EXCEL could not be started. Check that your office installation and project references are correct.";
                    return false;
                }
                else
                {
                    xlsApp.Visible = false;
                }

                // A non-empty file name opens that workbook; an empty one creates a new workbook
                // holding a single worksheet.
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
                // With a sheet name, each sheet is compared by exact name, the match is fetched by
                // name and its used range is kept in xlsRange. Without one, the first sheet is
                // taken by Excel's 1-based index and xlsRange is not touched.
                if (!string.IsNullOrEmpty(_sheetname))
                {
                    foreach (Microsoft.Office.Interop.Excel.Worksheet wss in xlsWSs)
                    {
                        if (wss.Name == _sheetname)
                            thisSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlsWSs[_sheetname];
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
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }

            // _status becomes Success only after every step above has passed.
            _status = "Success";
            return true;
        }

        /// <summary>
        /// Returns the next serial after the number stored under _appkey, wrapping back to 1 past
        /// _maxno. With _maxno 99, a stored 98 gives 99, while a stored 99 gives 100, fails the
        /// test and yields 1. A missing or non-numeric value also yields 1. The setting itself is
        /// not changed here.
        /// </summary>
        private string GetAppSetting(string _appkey, int _maxno)
        {
            string _Val = "1";
            string _BillingSerialNumber = ConfigurationManager.AppSettings[_appkey];
            string strErr = String.Empty;
            if (clsCom.isNumeric(_BillingSerialNumber, false, out strErr))
            {
                int nextNum = Convert.ToInt32(_BillingSerialNumber) + 1;
                if (nextNum < _maxno + 1)
                {
                    _Val = nextNum.ToString();
                }
                else
                {
                    _Val = "1";
                }
            }
            else
            {
                _Val = "1";
            }

            return _Val;
        }

        /// <summary>
        /// Writes _val into the existing appSettings key of the executable's config file and saves
        /// it; a null or empty value leaves the key as it was but the file is still saved.
        /// </summary>
        private void SetAppSetting(string _appkey, string _val)
        {
            Configuration Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (!String.IsNullOrEmpty(_val))
            {
                Config.AppSettings.Settings[_appkey].Value = _val;
            }
            Config.Save(ConfigurationSaveMode.Full);
            // Without this refresh, ConfigurationManager.AppSettings would keep serving the cached
            // section, so the next GetAppSetting call would not see the new value.
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// Returns every column of the dtCompany row whose COMPNAME matches the selected combo text
        /// with its trailing " (" part removed. The list is rebuilt for each matching row, so with
        /// several matches the last one's values come back. With no match, or after a Select error
        /// shown in a message box, the list is empty. The selected text must contain " (";
        /// otherwise LastIndexOf gives -1 and Substring throws.
        /// </summary>
        private List<string> GetCompanyCode()
        {
            List<string> lstCompany = new List<string>();
            string _CompName = comboCompanyCode.SelectedItem.ToString();
            _CompName = _CompName.Substring(0, _CompName.LastIndexOf(" ("));
            if (!string.IsNullOrEmpty(_CompName))
            {
                try
                {
                    // SQLEncode doubles single quotes so the name stays inside the quoted literal
                    // of the DataTable filter expression.
                    DataRow[] dr = dtCompany.Select("COMPNAME = '" + SQLEncode(_CompName) + "'");
                    if (dr.Length > 0)
                    {
                        foreach (DataRow _dr in dr)
                        {
                            lstCompany = new List<string>();
                            for (int i = 0; i < dtCompany.Columns.Count; i++)
                            {
                                lstCompany.Add(_dr[i].ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            return lstCompany;
        }

        /// <summary>
        /// Each character in _oldchars is replaced in turn by _newchar, so "a-b/c" with '-' and '/'
        /// mapped to ' ' becomes "a b c"; null or empty input is returned unchanged.
        /// </summary>
        private string ReplaceSpecialCharacter(string _val, char[] _oldchars, char _newchar)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                if (_oldchars.Length > 0)
                {
                    foreach (char c in _oldchars)
                    {
                        _val = _val.Replace(c, _newchar);
                    }
                }
            }
            return _val;
        }

        /// <summary>
        /// Doubling single quotes lets a value such as it's be placed inside a quoted filter
        /// literal as it''s; null or empty input comes back unchanged.
        /// </summary>
        private string SQLEncode(string _val)
        {
            if (!string.IsNullOrEmpty(_val))
                return _val.Replace("'", "''");
            return _val;
        }

        /// <summary>
        /// WinForms labels treat a single ampersand as a mnemonic marker, so doubling it makes "A
        /// &amp; B" display literally; null or empty input comes back unchanged.
        /// </summary>
        private string UIEncode(string _val)
        {
            if (!string.IsNullOrEmpty(_val))
                return _val.Replace("&", "&&");
            return _val;
        }

        /// <summary>
        /// Writes one run's section of the log, creating the folder first. The start time is the
        /// run's ConvertDate and the end time is the moment of writing. The collected strReadErr
        /// text is written and then cleared so the next run starts empty; when there are no errors
        /// a success line is written instead.
        /// </summary>
        private void OutputLog(string _logpath, string _fileName)
        {
            if (!Directory.Exists(_logpath))
            {
                Directory.CreateDirectory(_logpath);
            }
            // The path is joined with a backslash and the file is opened for appending, so runs
            // that share a name add sections to one file.
            using (StreamWriter sr = new StreamWriter(_logpath + @"\Log" + _fileName + ".txt", true))
            {
                sr.WriteLine("Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));
                sr.WriteLine("".PadRight(70, '-'));
                sr.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
                sr.WriteLine("".PadRight(70, '-'));
                sr.WriteLine();
                if (strReadErr.Length > 0)
                {
                    sr.Write(strReadErr.ToString());
                    strReadErr.Clear();
                }
                else
                {
                    sr.WriteLine("         Successful! There are no error/warning found!            ");
                }
                sr.WriteLine();
                sr.WriteLine("".PadRight(70, '-'));
                sr.WriteLine("End Time: " + DateTime.Now.ToString("dd MMM yyyy HH:mm:ss"));
                sr.WriteLine();
                //*** flush the stream to fill the file
                sr.Flush();
            }
        }

        /// <summary>
        /// Adds one entry to strReadErr for OutputLog: a timestamped line naming the file, sheet
        /// and row, then the error number padded to five characters followed by the message, then a
        /// blank line.
        /// </summary>
        private void errorMessageExcel(string _errCount, string _file, string _sheet, string _LineCount, string _strMessage)
        {
            strReadErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss") + " File :" + _file + ", Sheet :" + _sheet
                + ", line " + _LineCount);
            strReadErr.AppendLine(_errCount.PadRight(5) + _strMessage);
            strReadErr.AppendLine(string.Empty);
        }

        #region Form Event

        /// <summary>
        /// Shows the company's second column in lblOrgCode once the list has at least
        /// ExcelCompanyColumn entries. Generate is enabled only when both the output path and the
        /// input file are filled in, which lets it be used again after a run disables it.
        /// </summary>
        private void comboCompanyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> lstCompany = GetCompanyCode();
            if (lstCompany.Count >= ExcelCompanyColumn)
            {
                lblOrgCode.Text = lstCompany[1];
            }
            if (!string.IsNullOrEmpty(txtOutputPath.Text) && !string.IsNullOrEmpty(txtInputFile.Text))
            {
                cmdGenerate.Enabled = true;
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and each failure shows a message, focuses the offending
        /// control and returns before any shared state is reset.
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

            // The full date-time values are compared, so the cutoff is exactly 24 hours before now
            // and any payment date at or before it is rejected.
            if (dtpPaymentDate.Value <= DateTime.Now - new TimeSpan(1, 0, 0, 0))
            {
                MessageBox.Show("You are not allowed to select back date one day before.", "Invalid Date", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dtpPaymentDate.Focus();
                return;
            }

            if (!rdoBilling.Checked && !rdoMandate.Checked)
            {
                MessageBox.Show("Please select one of the output.", "Invalid Output", MessageBoxButtons.OK, MessageBoxIcon.Error);
                rdoMandate.Focus();
                return;
            }

            if (!CompanyTab)
            {
                MessageBox.Show("CompanyInfo Sheet cannot found. Please download the updated template.", "Invalid Template", MessageBoxButtons.OK, MessageBoxIcon.Error);
                cmdBrowseFile.Focus();
                return;
            }

            ShowStatus("Reading Company Info");
            // Each run starts with fresh detail and error buffers and zeroed totals, because the
            // conversion and the trailer below build on these shared fields. ConvertDate fixes one
            // timestamp for the output name and the log.
            strDetail = new StringBuilder();
            TotalCount = 0;
            TotalAmount = 0;
            HashTotal = 0;
            ReadError = 0;
            strReadErr = new StringBuilder();
            ExcelError = 0;
            ConvertDate = DateTime.Now;
            PaymentDate = dtpPaymentDate.Value;

            // OutputPath keeps its earlier value when OutputFolder is null, and the folder is
            // created if it is missing.
            if (OutputFolder != null) OutputPath = OutputFolder.FullName;

            if (!Directory.Exists(OutputPath))
                Directory.CreateDirectory(OutputPath);

            StatusMessage = string.Empty;

            string strBatch = string.Empty;
            string strTrailler = string.Empty;
            // Read once here so both branches use the same company values; the billing header
            // takes positions 0 to 2.
            List<string> lstCompany = GetCompanyCode();
            string _StatusMessage = string.Empty;

            ShowStatus("Validating Source File");
            #region Direct Debit - CALDANO (Mandate)
            if (rdoMandate.Checked)
            {
                #region Data Table Columns
                // The table is rebuilt on each run with eleven columns, matching
                // OutputColumnCount, and is handed to the report generator only after the text
                // file succeeds.
                dtMandate = new DataTable();
                dtMandate.Columns.Add("RECTYPE");
                dtMandate.Columns.Add("ACCNO");
                dtMandate.Columns.Add("ORGCODE");
                dtMandate.Columns.Add("NAME");
                dtMandate.Columns.Add("LIMITAMOUNT");
                dtMandate.Columns.Add("FIXEDAMOUNT");
                dtMandate.Columns.Add("REFNO");
                dtMandate.Columns.Add("ICNO");
                dtMandate.Columns.Add("FREQ");
                dtMandate.Columns.Add("FREQLIMIT");
                dtMandate.Columns.Add("FILLER");
                #endregion

                // These layout values are stored in shared fields before ConvertMandateExcel is
                // called. The mandate sheet has seven source columns, field names on row 3 and
                // data from row 4.
                ExcelColumnCount = 7;
                sheetname = "Direct Debit-CALDANO(Mandate)";
                fieldlengthrow = 1;
                fieldnamerow = 3;
                topfieldrow = 3;
                excelstartread = 4;
                usedcol = 7;
                OutputColumnCount = 11;
                StatusMessage = string.Empty;

                if (!ConvertMandateExcel(sheetname, out StatusMessage))
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                    _StatusMessage = StatusMessage;
                }
                else
                {
                    _StatusMessage = "Converted Successfully.";
                    // The name ends in the run's timestamp to the second, so it is DDCIMBMandate
                    // plus 14 digits, and the same name is used for the report and the log file.
                    OutputName = "DDCIMBMandate" + ConvertDate.ToString("yyyyMMddHHmmss");

                    //** if got any error, not allow to create the file.
                    if (ReadError > 0)
                    {
                        // ReadError can already be above zero here even though the conversion
                        // returned true, and any count keeps the output file from being created.
                        _StatusMessage = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath);
                    }
                    else
                    {
                        // The mandate file holds only detail lines, so the header and trailer are
                        // passed as null.
                        if (!CreateOutputFile(OutputPath, OutputName, null, strDetail, null, out StatusMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                        }
                        else    //***** generate excel file
                        {
                            // The report is produced only after the text file was written, and
                            // only when the report box is ticked.
                            if (chkReport.Checked)
                            {
                                StatusMessage = string.Empty;
                                if (!GenerateMandateReport(dtMandate, OutputName, out StatusMessage))
                                {
                                    ReadError++;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                                }
                            }
                        }
                        // A failed write or report was counted in ReadError and logged, so the
                        // summary points to the log instead of reporting success.
                        if (ReadError > 0) _StatusMessage = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath);
                    }
                }
            }
            #endregion

            #region Direct Debit - CALDANO (Billing)
            else if (rdoBilling.Checked)
            {
                #region Data Table Columns
                dtBilling = new DataTable();
                dtBilling.Columns.Add("RECTYPE");
                dtBilling.Columns.Add("BATCHNO");
                dtBilling.Columns.Add("REFNO");
                dtBilling.Columns.Add("CUSTID");
                dtBilling.Columns.Add("NAME");
                dtBilling.Columns.Add("ACCNO");
                dtBilling.Columns.Add("AMOUNT");
                dtBilling.Columns.Add("FILLER1");
                dtBilling.Columns.Add("FILLER2");
                dtBilling.Columns.Add("FILLER3");
                dtBilling.Columns.Add("FILLER4");
                #endregion

                // The billing sheet has five source columns and the same row layout as the mandate
                // sheet.
                ExcelColumnCount = 5;
                sheetname = "Direct Debit-CALDANO(Billing)";
                fieldlengthrow = 1;
                fieldnamerow = 3;
                topfieldrow = 3;
                excelstartread = 4;
                usedcol = 5;
                OutputColumnCount = 11;
                StatusMessage = string.Empty;
                // The serial is read here but saved only after the text file is written, so a run
                // that writes no file reuses the same number next time.
                SerialNumber = GetAppSetting("BillingSerialNumber", 99);
                // BatchNum is six date digits followed by the serial padded to two, so serial 7
                // ends it in 07 and the batch number is eight characters long.
                BatchNum = PaymentDate.ToString("ddMMyy") + SerialNumber.PadLeft(2, '0');

                //***** Separate the processing of file into 2 steps, so we can know the hash total before creating the output file.
                if (!ConvertBillingExcel(sheetname, out StatusMessage))
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                    _StatusMessage = StatusMessage;
                }
                else
                {
                    _StatusMessage = "Converted Successfully.";
                    OutputName = "DDCIMBBilling" + ConvertDate.ToString("yyyyMMddHHmmss");

                    //** if got any error, not allow to create the file.
                    if (ReadError > 0)
                    {
                        _StatusMessage = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath);
                    }
                    else
                    {
                        ShowStatus("Generating Text File");

                        string _HashTotal = string.Empty;
                        // Only the rightmost 15 digits are kept so the value fits the 15-character
                        // trailer field. A 17-digit total loses its first two digits, while
                        // shorter ones are zero-padded below.
                        if (HashTotal.ToString().Length > 15)
                        {
                            _HashTotal = HashTotal.ToString().Substring(HashTotal.ToString().Length - 15);
                        }
                        else
                        {
                            _HashTotal = HashTotal.ToString();
                        }

                        // Header and trailer come out at 200 characters when every value fits: the
                        // header is 2+8+4+40+8+10+128 and the trailer 2+8+6+15+42+15+112. PadRight
                        // and PadLeft never cut, so a longer company field or total makes the line
                        // longer.
                        strBatch = "01" + BatchNum + lstCompany[1].PadRight(4, ' ') + lstCompany[0].PadRight(40) + PaymentDate.ToString("ddMMyyyy") + lstCompany[2].PadRight(10) + "".PadRight(128);
                        strTrailler = "03" + BatchNum + TotalCount.ToString().PadLeft(6, '0') + TotalAmount.ToString().PadLeft(15, '0') + "".PadRight(42) + _HashTotal.PadLeft(15, '0') + "".PadRight(112);

                        // The header, the details and the trailer are only written after
                        // conversion has finished, because the trailer needs the final count,
                        // amount and hash total.
                        if (!CreateOutputFile(OutputPath, OutputName, strBatch, strDetail, strTrailler, out StatusMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                        }
                        else    //***** generate excel file
                        {
                            if (chkReport.Checked)
                            {
                                StatusMessage = string.Empty;
                                ShowStatus("Generating Excel File");
                                if (!GenerateBillingReport(dtBilling, OutputName, out StatusMessage))
                                {
                                    ReadError++;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                                }
                            }

                            // Saved once the file is written, even if the report failed, so the
                            // serial moves on for every billing file written.
                            SetAppSetting("BillingSerialNumber", SerialNumber);
                        }
                        // A failed write or report was counted in ReadError and logged, so the
                        // summary points to the log instead of reporting success.
                        if (ReadError > 0) _StatusMessage = string.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath);
                    }
                }
            } 
            #endregion

            // OutputLog runs after either branch and writes out the collected errors. Generate is
            // then disabled until the company combo handler enables it again.
            ShowStatus("Finished Converting");
            OutputLog(LogPath, OutputName);
            MessageBox.Show(_StatusMessage, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
            cmdGenerate.Enabled = false;
        }

        #endregion Form Event
    }
}
