/*
 * Supports a bulk payment form. It starts a hidden Excel instance and stores it in the form's
 * fields (xlsApp, xlsWB, xlsWSs, thisSheet, xlsRange), and KillExcel can later close and release
 * an application, workbook and sheets collection passed to it. It also checks codes against
 * in-memory DataTables, collects read errors in strReadErr and writes them to a log, and writes
 * the payment output file as a header record, detail lines and a footer record. Company details
 * come from the combo box text, parsed by GetCompanyCode; both the output header and the org code
 * label use them.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DataTable = System.Data.DataTable;

namespace EvneRel
{
    public partial class frmBulkPaymentEmail : Form
    {
        /// <summary>
        /// Closes the workbook and any other open workbooks, quits Excel, then releases the COM
        /// references from sheets to workbook to application. Any exception is caught and returned
        /// as false, with the text in _message.
        /// </summary>
        private bool KillExcel(Microsoft.Office.Interop.Excel.Application _xlsapp, Microsoft.Office.Interop.Excel.Workbook _workbook, Microsoft.Office.Interop.Excel.Sheets _worksheets, out string _message)
        {
            try
            {
                if (_xlsapp != null)
                {
                    // Turning alerts off lets the Close and Quit calls below finish without a save
                    // prompt.
                    _xlsapp.DisplayAlerts = false;
                    // The workbook is null when Excel started but opening it failed.
                    if (_workbook != null)
                        _workbook.Close(null, null, null);
                    _xlsapp.Workbooks.Close();
                    _xlsapp.Quit();
                }
                // FinalReleaseComObject drops every reference count on each wrapper, so the Excel
                // process is no longer held open by these objects.
                if (_worksheets != null && System.Runtime.InteropServices.Marshal.IsComObject(_worksheets)) { System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_worksheets); }
                if (_workbook != null && System.Runtime.InteropServices.Marshal.IsComObject(_workbook)) { System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_workbook); }
                if (_xlsapp != null && System.Runtime.InteropServices.Marshal.IsComObject(_xlsapp)) { System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_xlsapp); }

                // The parameters are passed by value, so this clears only the local copies; any
                // form fields passed in still point at the released objects.
                _worksheets = null;
                _workbook = null;
                _xlsapp = null;

                // Two full collections run so that wrappers left unreachable after the release can
                // be reclaimed.
                GC.Collect();
                GC.Collect();

                _message = "Success";
                return true;
            }
            catch (Exception ex)
            {
                _message = string.Concat("Unexpected Error: ", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Starts Excel hidden and opens _filename, or creates a blank workbook when the name is
        /// empty. It then selects the named sheet and takes its used range, or takes the first
        /// sheet when no name is given. Each failure returns false with a reason in _status, and
        /// the fields assigned up to that point remain set.
        /// </summary>
        private bool ExcelStartUp(string _filename, string _sheetname, out string _status)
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

                //check for null filename parameter
                xlsWB = null;
                if (!string.IsNullOrEmpty(_filename))
                {
                    //open the existing workbook
                    xlsWB = xlsApp.Workbooks.Open(_filename, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                else
                {
                    //create a new workbook
                    xlsWB = xlsApp.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
                }

                if (xlsWB == null)
                {
                    _status = "Excel file could not found!";
                    return false;
                }

                thisSheet = null;
                //get a handle for the worksheets
                xlsWSs = xlsWB.Worksheets;
                if (!string.IsNullOrEmpty(_sheetname))
                {
                    // Sheet names are compared with ==, so the match is case-sensitive. When
                    // nothing matches, thisSheet stays null and the check below reports the sheet
                    // as not found.
                    foreach (Microsoft.Office.Interop.Excel.Worksheet sheet in xlsWSs)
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

                    // xlsRange is set only on this branch; the first-sheet branch leaves it
                    // unchanged.
                    xlsRange = thisSheet.UsedRange;
                }
                else
                {
                    // Excel collections are 1-based, so index 1 is the first worksheet.
                    thisSheet = xlsWB.Worksheets[1];
                    if (thisSheet == null)
                    {
                        _status = "Worksheet could not be created. Check that your office installation and project references are correct.";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                _status = string.Concat("Unexpected Error: ", ex.Message);
                return false;
            }

            _status = "Success";
            return true;
        }

        /// <summary>
        /// Succeeds only when _value appears in the BNMCODE column of dtBNM; an empty value is
        /// rejected before any lookup.
        /// </summary>
        private bool CheckBMNCode(string _value, out string _message)
        {
            _message = "Success";
            if (string.IsNullOrEmpty(_value))
            {
                _message = "Empty or null value.";
                return false;
            }

            // SQLEncode doubles quotes, so a value such as AB'C becomes 'AB''C' and stays a single
            // literal in the filter expression.
            DataRow[] rows = dtBNM.Select("BNMCODE = '" + SQLEncode(_value) + "'");
            if (rows.Length == 0)
            {
                _message = "Not valid BNM Code";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a three-line entry to strReadErr: the timestamp with file, sheet and line, then the
        /// error count padded to 5 columns followed by the message, then a blank line. The
        /// timestamp uses ConvertDate with the 12-hour hh pattern.
        /// </summary>
        private void errorMessageExcel(string _errCount, string _file, string _sheet, string _LineCount, string _strMessage)
        {
            strReadErr.AppendLine(string.Concat(ConvertDate.ToString("dd MMM yyyy hh:mm:ss"), " File :", _file, ", Sheet :", _sheet, ", line ", _LineCount));
            strReadErr.AppendLine(string.Concat(_errCount.PadRight(5), _strMessage));
            strReadErr.AppendLine(string.Empty);
        }

        /// <summary>
        /// Appends to Log&lt;fileName&gt;.txt under _logpath and creates the directory if needed.
        /// The start time comes from ConvertDate and the end time from DateTime.Now.
        /// </summary>
        private void OutputLog(string _logpath, string _fileName)
        {
            Directory.CreateDirectory(_logpath);
            using (StreamWriter logWriter = new StreamWriter(string.Concat(_logpath, @"\Log", _fileName, ".txt"), true))
            {
                logWriter.WriteLine(string.Concat("Start Time: ", ConvertDate.ToString("dd MMM yyyy HH:mm:ss")));
                logWriter.WriteLine("".PadRight(70, '-'));
                logWriter.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
                logWriter.WriteLine("".PadRight(70, '-'));
                logWriter.WriteLine();
                if (strReadErr.Length > 0)
                {
                    logWriter.Write(strReadErr.ToString());
                    // Clearing the buffer after it is written keeps the same errors out of the
                    // next log.
                    strReadErr.Clear();
                }
                else
                {
                    logWriter.WriteLine("         Successful! There are no error/warning found!            ");
                }
                logWriter.WriteLine();
                logWriter.WriteLine("".PadRight(70, '-'));
                logWriter.WriteLine(string.Concat("End Time: ", DateTime.Now.ToString("dd MMM yyyy HH:mm:ss")));
                logWriter.WriteLine();
                logWriter.Flush();
            }
        }

        /// <summary>
        /// Overwrites the output file. When encryptcheck is set, the extension is .dat and only the
        /// header and footer pass through EncryptData with code page 1252; strDetail is written
        /// exactly as held. cmdGenerate is disabled once the file is written.
        /// </summary>
        private void CreateOutputFile(string _outputpath, string _filename)
        {
            Directory.CreateDirectory(_outputpath);

            string extension = ".txt";
            if (encryptcheck)
            {
                extension = ".dat";
            }

            using (StreamWriter fileWriter = new StreamWriter(string.Concat(_outputpath, @"\", _filename, extension), false))
            {
                List<string> compList = GetCompanyCode();
                string compName = string.Empty;
                string compNo = string.Empty;

                // Company name and number are filled only when the list has at least
                // ExcelCompanyColumn entries; otherwise the header carries blank padded fields.
                if (compList.Count >= ExcelCompanyColumn)
                {
                    compName = compList[0];
                    compNo = compList[1];
                }

                // Header layout is "01", a 5-character company number, a 40-character name, the
                // ddMMyyyy date, 16 zeros and two spaces. PadRight never truncates, so longer
                // values widen the record.
                string _header = "01" + compNo.PadRight(5, ' ') + compName.PadRight(40, ' ') + PaymentDate.ToString("ddMMyyyy") + "".PadRight(16, '0') + "  ";
                // Footer layout is "03", the detail count left-padded with zeros to 6, then
                // TotalAmount as ToString renders it, padded to 13. For example, 25 details and an
                // amount of 150000 give 030000250000000150000.
                string _footer = "03" + totalDetails.ToString().PadLeft(6, '0') + TotalAmount.ToString().PadLeft(13, '0');

                if (encryptcheck)
                {
                    fileWriter.WriteLine(clsCom.EncryptData(_header, Encoding.GetEncoding(1252)));
                    fileWriter.Write(strDetail.ToString());
                    fileWriter.WriteLine(clsCom.EncryptData(_footer, Encoding.GetEncoding(1252)));
                }
                else
                {
                    fileWriter.WriteLine(_header);
                    fileWriter.Write(strDetail.ToString());
                    fileWriter.WriteLine(_footer);
                }

                fileWriter.Flush();
                cmdGenerate.Enabled = false;
            }
        }

        /// <summary>
        /// Writes whichever of header, detail and footer are non-null, in that order, to a .txt
        /// file that replaces any existing one. An exception returns false with its message.
        /// </summary>
        private bool CreateOutputFile(string _outputpath, string _filename, string _header, StringBuilder _detail, string _footer, out string _message)
        {
            _message = "success";
            string extension = ".txt";
            try
            {
                Directory.CreateDirectory(_outputpath);
                using (StreamWriter fileWriter = new StreamWriter(string.Concat(_outputpath, @"\", _filename, extension), false))
                {
                    if (_header != null)
                    {
                        fileWriter.WriteLine(_header);
                    }
                    if (_detail != null)
                    {
                        fileWriter.Write(_detail.ToString());
                    }
                    if (_footer != null)
                    {
                        fileWriter.WriteLine(_footer);
                    }
                    fileWriter.Flush();
                }
                return true;
            }
            catch (Exception e)
            {
                _message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Applies each replacement in turn. For example, "a-b/c" with '-' and '/' replaced by '_'
        /// gives "a_b_c"; a null or empty value comes back unchanged.
        /// </summary>
        private string ReplaceSpecialCharacter(string _val, char[] _oldchars, char _newchar)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                if (_oldchars.Length > 0)
                {
                    foreach (var _oldchar in _oldchars)
                    {
                        _val = _val.Replace(_oldchar, _newchar);
                    }
                }
            }
            return _val;
        }

        private string SQLEncode(string _val)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                return _val.Replace("'", "''");
            }

            return _val;
        }

        /// <summary>
        /// WinForms labels treat &amp; as a mnemonic prefix, so doubling it displays a literal
        /// ampersand.
        /// </summary>
        private string UIEncode(string _val)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                return _val.Replace("&", "&&");
            }

            return _val;
        }

        /// <summary>
        /// Opens a new main page as a maximized MDI child without window buttons and records its
        /// lowercase name in frmMenu.frmLoaded; this form is not closed here.
        /// </summary>
        private void cmdClose_Click(object sender, EventArgs e)
        {
            frmMainPage mainPage = new frmMainPage();
            frmMenu.frmLoaded = mainPage.Name.ToLower();
            mainPage.MdiParent = MdiParent;
            mainPage.ControlBox = false;
            mainPage.MaximizeBox = false;
            mainPage.MinimizeBox = false;
            mainPage.WindowState = FormWindowState.Maximized;
            mainPage.Show();
        }

        /// <summary>
        /// Shows the selected company's org code. Generate is enabled only when both the output
        /// path and the input file are filled in.
        /// </summary>
        private void comboCompanyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> compList = GetCompanyCode();
            if (compList.Count >= ExcelCompanyColumn)
            {
                lblOrgCode.Text = compList[1];
            }
            if (!string.IsNullOrEmpty(txtOutputPath.Text) && !string.IsNullOrEmpty(txtInputFile.Text))
            {
                cmdGenerate.Enabled = true;
            }
        }

        /// <summary>
        /// Takes the selected item's text up to the last " (" as the company name, so "Alpha
        /// Trading (A01)" yields "Alpha Trading". The result is that name followed by the ORGCODE
        /// of every matching dtCompany row, or an empty list when none match. Text without " ("
        /// makes Substring throw.
        /// </summary>
        private List<string> GetCompanyCode()
        {
            List<string> compList = new List<string>();
            string selectedVal = comboCompanyCode.SelectedItem.ToString();

            string compName = selectedVal.Substring(0, selectedVal.LastIndexOf(" ("));
            string compNo = string.Empty;
            if (!string.IsNullOrEmpty(compName))
            {
                DataRow[] rowItems = dtCompany.Select("COMPNAME = '" + SQLEncode(compName) + "'");

                if (rowItems.Length > 0)
                {
                    compList.Add(compName);
                    foreach (DataRow row in rowItems)
                    {
                        compNo = row["ORGCODE"].ToString();
                        compList.Add(compNo);
                    }
                }
            }
            return compList;
        }
    }
}
