/*
 * Turns the rows of one worksheet into a fixed-width text file, optionally builds an Excel report
 * of the same rows, and then runs an external Java checksum step on the text file using a
 * six-digit PIN. cmdGenerate_Click resets the shared buffers and counters, then calls
 * ConvertExcel, which opens the workbook through ExcelStartUp and reads the field lengths and
 * names from the template header rows. ConvertExcel passes each data row through clsCom
 * validation, reformatting and detail generation, appending lines to strDetail and rows to
 * dtJomPAY. Only when ReadError is still zero does the click handler call CreateOutputFile, then
 * GenerateJomPayReport and GenerateCrcCheckSum. Every problem is numbered through ReadError into
 * strReadErr, which OutputLog writes at the end of the run. Excel COM objects live in shared
 * fields, so each session opened by ExcelStartUp is handed to KillExcel when it is done.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Configuration;
using Excel = Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmJomPay : Form
    {
        #region Declaration
        /// <summary>
        /// Log folder under the program's startup folder; OutputLog appends to one file per output
        /// name inside it.
        /// </summary>
        static String LogPath = Application.StartupPath + @"\Log";

        /// <summary>
        /// Java command prefix; GenerateCrcCheckSum appends the copied text file path, the output
        /// path and the PIN, and runs the result from a batch file whose working directory is the
        /// startup folder, so the relative classpath lib/ext.jar resolves there.
        /// </summary>
        String _createSum = @"java -Djava.net.preferIPv4Stack=true -Duser.timezone=GMT+8 " +
                             @"-Dfile.encoding=UTF-8 -Xms128m -Xmx1024m -XX:+UseParallelGC -cp lib/ext.jar " +
                             @"com.caldano.tbcb.tools.CreateChecksum";

        /// <summary>
        /// StatusMessage is reused as the out target of most helper calls, so its value only means
        /// something right after the call that filled it. OutputName is the literal prefix followed
        /// by the day, month and two-digit year, so runs on the same day overwrite the same text
        /// file and append to the same log.
        /// </summary>
        String StatusMessage, OutputPath, OutputName;
        /// <summary>
        /// Set only by cmdBrowseFile_Click; ConvertExcel and the error entries read its FullName
        /// and Name.
        /// </summary>
        FileInfo ExcelFile;
        /// <summary>
        /// COM objects shared by ExcelStartUp, ConvertExcel, the report methods and KillExcel;
        /// ExcelStartUp overwrites them, so a previous session has to be passed to KillExcel before
        /// a new one starts.
        /// </summary>
        Excel.Application xlsApp = null;
        Excel.Workbook xlsWB = null;
        Excel.Sheets xlsWSs = null;
        Excel.Worksheet thisSheet = null;
        /// <summary>
        /// Used range of the named sheet; ExcelStartUp assigns it only when a sheet name is given,
        /// and ConvertExcel reads every cell through it.
        /// </summary>
        Excel.Range xlsRange = null;
        /// <summary>
        /// Filled by ConvertExcel with one row per accepted line, columns in the same order as
        /// strvalue; GenerateJomPayReport reads it back by column name.
        /// </summary>
        DataTable dtJomPAY;
        DirectoryInfo OutputFolder;
        /// <summary>
        /// ReadError numbers every log entry, and any non-zero value blocks the text output;
        /// TotalCount and TotalAmount include only rows that passed all three clsCom steps.
        /// ExcelError numbers report failures separately.
        /// </summary>
        int ReadError, ExcelError, TotalCount;
        double TotalAmount;
        /// <summary>
        /// Taken once when Generate is pressed; it drives the output name, the log stamps and the
        /// report's crediting date.
        /// </summary>
        DateTime ConvertDate;
        /// <summary>
        /// strReadErr collects log entries until OutputLog writes and clears it; strDetail collects
        /// the detail text written to the output file.
        /// </summary>
        StringBuilder strReadErr, strDetail;

        /// <summary>
        /// Worksheet that must exist in the source workbook; it is also used as the form title and
        /// in log entries.
        /// </summary>
        static String sheetname = "JomPAY Payment";

        /// <summary>
        /// Template layout: row 1 holds each column's field length, row 3 holds the field names and
        /// data starts at row 4. A sheet needs at least topfieldrow used rows and ExcelColumnCount
        /// used columns to be read at all.
        /// </summary>
        static int ExcelColumnCount = 5;
        static int topfieldrow = 3;
        static int fieldnamerow = 3;
        static int fieldlengthrow = 1;
        static int excelstartread = 4;

        /// <summary>
        /// txtvalue holds the current row's five trimmed cell strings; they are passed to
        /// clsCom.ReformatData before being copied into strvalue.
        /// </summary>
        List<string> excelrow, txtvalue,
                     fieldname;
        /// <summary>
        /// Parallel per-column rules: index k applies to spreadsheet column k+1, so every list must
        /// keep exactly ExcelColumnCount entries in the same order. ConvertExcel rebuilds them on
        /// every run.
        /// </summary>
        List<bool> needvalidate,
                   mandatorycheck;
        List<string> datatype;
        List<bool> onlypositive,
                    needformat,
                    needconvert;
        List<string> dataformat;
        List<bool> validatelength;
        List<int> fieldlength;
        List<bool> truncate;
        List<string> regexPattern;

        /// <summary>
        /// Output layout lists, also parallel, with eight entries: the five input values
        /// interleaved with three empty filler fields. strvalue holds one row's values in that
        /// order.
        /// </summary>
        static int OutputColumnCount = 5;
        List<int> strlength;
        List<char> strpattern;
        List<string> strpadding;
        List<bool> strpadspace;
        List<string> strvalue;

        #endregion

        #region Constructor
        public frmJomPay()
        {
            InitializeComponent();
        }

        #endregion

        #region Handle Method

        /// <summary>
        /// Makes the label visible first, because frmJomPay_Load hides it until the first message.
        /// </summary>
        private void ShowStatus(String _message)
        {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }

        /// <summary>
        /// Writes the header line, the detail text and the footer line, skipping any null part,
        /// into &lt;path&gt;\&lt;name&gt;.txt and overwrites an existing file. The detail is
        /// written as it is, so its lines must already end in newlines. Only the write is inside
        /// the try: a failure to create the folder throws to the caller instead of returning false.
        /// Returns true with "success", or false with the exception message.
        /// </summary>
        private Boolean CreateOutputFile(String _outputpath, String _filename, String _header, StringBuilder _detail, String _footer, out String _message)
        {
            if (!Directory.Exists(_outputpath))
            {
                Directory.CreateDirectory(_outputpath);
            }
            _message = "success";

            String _extension = ".txt";
            try
            {
                using (System.IO.StreamWriter _outputstream = new System.IO.StreamWriter(_outputpath + @"\" + _filename + _extension, false))
                {
                    if (_header != null)
                    {
                        _outputstream.WriteLine(_header);
                    }
                    if (_detail != null)
                    {
                        _outputstream.Write(_detail.ToString());
                    }
                    if (_footer != null)
                    {
                        _outputstream.WriteLine(_footer);
                    }
                    _outputstream.Flush();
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
        /// Replaces each listed character with newchar; null or empty input and an empty list
        /// return the value unchanged. ConvertExcel uses it to turn line breaks and tabs in header
        /// cells into spaces, e.g. "Ref\nNo" becomes "Ref No".
        /// </summary>
        private String ReplaceSpecialCharacter(String val, char[] oldchars, char newchar)
        {

            if (!string.IsNullOrEmpty(val))
            {
                if (oldchars.Length > 0)
                {
                    foreach (char s in oldchars)
                        val = val.Replace(s, newchar);

                }
            }
            return val;
        }

        /// <summary>
        /// Doubles single quotes for use inside an SQL string literal, e.g. O'Neil becomes O''Neil;
        /// null and empty values pass through unchanged.
        /// </summary>
        private String SQLEncode(String _val)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                return (_val.Replace("'", "''"));
            }
            else
                return _val;
        }

        /// <summary>
        /// Starts a hidden Excel instance and fills the shared fields: with a file name it opens
        /// that workbook, otherwise it adds a blank one-sheet workbook. With a sheet name it
        /// requires an exact, case-sensitive name match and sets xlsRange to that sheet's used
        /// range; without one it takes the first sheet and leaves xlsRange as it was. On failure
        /// the partly built session stays in the fields, so callers pass them to KillExcel.
        /// </summary>
        private Boolean ExcelStartUp(String _filename, String _sheetname, out String _status)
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

                xlsWB = null;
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
                    // The loop visits every sheet instead of stopping at the match; since sheet
                    // names are unique within a workbook, at most one can match.
                    foreach (Excel.Worksheet worksheet in xlsWSs)
                    {
                        if (worksheet.Name == _sheetname)
                        {
                            thisSheet = (Excel.Worksheet)xlsWSs[_sheetname];
                        }
                    }
                    if (thisSheet == null)
                    {
                        _status = String.Format("Excel sheet ({0}) could not found!", _sheetname);
                        return false;
                    }
                    // Cells of this range are indexed from its top-left corner, so ConvertExcel's
                    // rows 1, 3 and 4 and columns 1 to 5 match the sheet's own rows and columns
                    // only when the used range starts at A1.
                    xlsRange = thisSheet.UsedRange;
                }
                else
                {
                    thisSheet = (Excel.Worksheet)xlsWB.Worksheets.get_Item(1);
                    if (thisSheet == null)
                    {
                        _status = "WorkSheet could not be created. Check that your office installation and project references are correct.";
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
        /// Turns off alert prompts, closes the workbooks, quits Excel, then fully releases the
        /// three COM wrappers passed in. Returns false with the exception text if any step throws;
        /// most callers discard that message.
        /// </summary>
        private Boolean KillExcel(Excel.Application _xlsapp, Excel.Workbook _workbook, Excel.Sheets _worksheets, out String _message)
        {
            try
            {
                if (_xlsapp != null)
                {
                    _xlsapp.DisplayAlerts = false;
                    // A workbook that never opened is skipped, so Excel still quits.
                    if (_workbook != null) _workbook.Close(null, null, null);
                    _xlsapp.Workbooks.Close();
                    _xlsapp.Quit();

                }

                // FinalReleaseComObject drops every reference count of a wrapper at once, in the
                // order sheets, workbook, application.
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
            catch (Exception e)
            {
                _message = "Unexpected Error: " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Appends a three-line entry: a stamp with file, sheet and line, then the running number
        /// padded to five characters in front of the message, then a blank line. For example,
        /// number 3 gives "3    " followed by the text. The stamp comes from ConvertDate, so every
        /// entry of one run carries the same time.
        /// </summary>
        private void errorMessageExcel(string _errCount, String _file, string _sheet, string _LineCount, String _strMessage)
        {
            strReadErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss") + " File :" + _file + ", Sheet :" + _sheet + ", line " + _LineCount);
            strReadErr.AppendLine(_errCount.PadRight(5) + _strMessage);
            strReadErr.AppendLine(String.Empty);
        }
       
        /// <summary>
        /// Appends a block to Log&lt;name&gt;.txt: a start stamp, a column header, then either the
        /// collected entries or a success line, and an end stamp taken at the moment of writing.
        /// Clearing strReadErr after writing keeps a later write from repeating the same entries.
        /// </summary>
        private void OutputLog(String _logpath, String _fileName)
        {
            if (!Directory.Exists(_logpath))
            {
                Directory.CreateDirectory(_logpath);
            }

            using (System.IO.StreamWriter _logstream = new System.IO.StreamWriter(_logpath + @"\Log" + _fileName + ".txt", true))
            {
                _logstream.WriteLine(@"Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));
                _logstream.WriteLine("".PadRight(70, '-'));
                _logstream.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
                _logstream.WriteLine("".PadRight(70, '-'));
                _logstream.WriteLine();
                if (strReadErr.Length > 0)
                {
                    _logstream.Write(strReadErr.ToString());
                    strReadErr.Clear();
                }
                else
                {
                    _logstream.WriteLine("         Successful! There are no error/warning found!            ");
                }
                _logstream.WriteLine();
                _logstream.WriteLine("".PadRight(70, '-'));
                _logstream.WriteLine(@"End Time: " + DateTime.Now.ToString("dd MMM yyyy HH:mm:ss"));
                _logstream.WriteLine();
                _logstream.Flush();
            }
        }

        /// <summary>
        /// Reads the named sheet into strDetail and dtJomPAY. Template problems (too few columns or
        /// rows, blank or non-numeric header cells) return false with a status message. Per-row
        /// problems are only logged and counted in ReadError, and the method still returns true, so
        /// the caller must check ReadError. Every return path after startup passes the Excel
        /// session to KillExcel.
        /// </summary>
        private Boolean ConvertExcel(String _tabname, out String _status)
        {
            _status = String.Empty;
            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status))
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;

            }

            // Counts the used range's columns, so extra columns beyond the fifth are allowed but
            // never read.
            if (xlsRange.Columns.Count >= ExcelColumnCount)
            {
                /*----Customized Validation-------*/
                needvalidate = new List<bool>() { };
                mandatorycheck = new List<bool>() { };
                datatype = new List<string>() { };
                onlypositive = new List<bool>() { };
                needformat = new List<bool>() { };
                dataformat = new List<string>() { };
                needconvert = new List<bool>() { };
                validatelength = new List<bool>() { };
                truncate = new List<bool>() { };
                regexPattern = new List<string>() { };

                // Column 1 rules: mandatory and numeric, with its length checked against the
                // template length.
                needvalidate.Add(true);
                mandatorycheck.Add(true);
                datatype.Add("NUMERIC");
                onlypositive.Add(false);
                needformat.Add(false);
                needconvert.Add(false);
                dataformat.Add("NONE");
                validatelength.Add(true);
                truncate.Add(false);
                regexPattern.Add("NONE");

                // Column 2: the same rules as column 1.
                needvalidate.Add(true);
                mandatorycheck.Add(true);
                datatype.Add("NUMERIC");
                onlypositive.Add(false);
                needformat.Add(false);
                needconvert.Add(false);
                dataformat.Add("NONE");
                validatelength.Add(true);
                truncate.Add(false);
                regexPattern.Add("NONE");

                // Column 3: mandatory, with no type check.
                needvalidate.Add(true);
                mandatorycheck.Add(true);
                datatype.Add("NONE");
                onlypositive.Add(false);
                needformat.Add(false);
                needconvert.Add(false);
                dataformat.Add("NONE");
                validatelength.Add(true);
                truncate.Add(false);
                regexPattern.Add("NONE");

                // Column 4: the only optional column.
                needvalidate.Add(true);
                mandatorycheck.Add(false);
                datatype.Add("NONE");
                onlypositive.Add(false);
                needformat.Add(false);
                needconvert.Add(false);
                dataformat.Add("NONE");
                validatelength.Add(true);
                truncate.Add(false);
                regexPattern.Add("NONE");

                // Column 5: mandatory numeric value that must be positive, with needformat set and
                // format "2"; after clsCom.ReformatData it is stripped of its dot and summed.
                needvalidate.Add(true);
                mandatorycheck.Add(true);
                datatype.Add("NUMERIC");
                onlypositive.Add(true);
                needformat.Add(true);
                needconvert.Add(false);
                dataformat.Add("2");
                validatelength.Add(true);
                truncate.Add(false);
                regexPattern.Add("NONE");

                // A sheet with fewer than three used rows cannot hold both header rows.
                if (xlsRange.Rows.Count >= topfieldrow)
                {
                    bool fieldlengthvalid = true,
                        fieldnamevalid = true;
                    // All five columns are checked before any is read, so one message covers every
                    // missing cell.
                    for (int j = 1; j <= ExcelColumnCount; j++)
                    {
                        if (xlsRange.Cells[fieldlengthrow, j].Value == null)
                        {
                            fieldlengthvalid = false;
                        }
                        else
                            if (String.IsNullOrEmpty(xlsRange.Cells[fieldlengthrow, j].Value.ToString()))
                        {
                            fieldlengthvalid = false;
                        }

                        if (xlsRange.Cells[fieldnamerow, j].Value == null)
                        {
                            fieldnamevalid = false;
                        }
                        else
                            if (String.IsNullOrEmpty(xlsRange.Cells[fieldnamerow, j].Value.ToString()))
                        {
                            fieldnamevalid = false;
                        }
                    }

                    // When both rows have gaps, both errors are logged, each with its own number,
                    // before returning.
                    if (!fieldlengthvalid || !fieldnamevalid)
                    {
                        if (!fieldlengthvalid)
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, fieldlengthrow.ToString(CultureInfo.InvariantCulture), "There is missing field length.");
                        }
                        if (!fieldnamevalid)
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, fieldnamerow.ToString(CultureInfo.InvariantCulture), "There is missing field name.");
                        }
                        KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                        _status = "Either field name or field length is empty. Please download the latest template.";
                        return false;
                    }
                    else
                    {
                        char[] charspace = { '\n', '\t' };
                        char replacechar = ' ';

                        // Field names label clsCom's error messages per column; line breaks and
                        // tabs become spaces and the ends are trimmed.
                        fieldname = new List<string>() { };
                        for (int j = 1; j <= ExcelColumnCount; j++)
                        {
                            fieldname.Add(ReplaceSpecialCharacter(xlsRange.Cells[fieldnamerow, j].Value.ToString().Trim(), charspace, replacechar));
                        }

                        fieldlength = new List<int>();
                        fieldlengthvalid = true;
                        string StatusLengthMessage = String.Empty;
                        // Every column is checked, so all non-numeric lengths are logged in one
                        // run; a bad column adds no list entry, but the method returns before the
                        // lists are used.
                        for (int j = 1; j <= ExcelColumnCount; j++)
                        {
                            if (clsCom.isNumeric(xlsRange.Cells[fieldlengthrow, j].Value.ToString().Trim(), false, out StatusLengthMessage))
                            {
                                int _number = int.Parse(xlsRange.Cells[fieldlengthrow, j].Value.ToString());
                                fieldlength.Add(_number);
                            }
                            else
                            {
                                fieldlengthvalid = false;
                                ReadError++;
                                // The log line is given as "1", the template's length row.
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length of " + fieldname[j - 1] + " not a valid numeric.");
                            }
                        }

                        if (!fieldlengthvalid)
                        {
                            KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                            _status = "One or more field length not valid numeric.";
                            return false;
                        }

                        // Eight output fields in order: column 1, a 92-wide filler, columns 2 and
                        // 3, a 20-wide filler, column 4, a 230-wide filler, then column 5. The
                        // real fields take their widths from row 1 of the template, while the
                        // filler widths are fixed. All but the last use a space pattern with RIGHT
                        // padding; the amount uses '0' with LEFT, so clsCom.GenerateDetail is
                        // asked to zero-fill it from the left.
                        strlength = new List<int>() { };
                        strpattern = new List<char>() { };
                        strpadding = new List<string>() { };
                        strpadspace = new List<bool>() { };
                        strlength.Add(fieldlength[0]);
                        strpattern.Add(' ');
                        strpadding.Add("RIGHT");
                        strpadspace.Add(false);

                        strlength.Add(92);
                        strpattern.Add(' ');
                        strpadding.Add("RIGHT");
                        strpadspace.Add(false);

                        strlength.Add(fieldlength[1]);
                        strpattern.Add(' ');
                        strpadding.Add("RIGHT");
                        strpadspace.Add(false);

                        strlength.Add(fieldlength[2]);
                        strpattern.Add(' ');
                        strpadding.Add("RIGHT");
                        strpadspace.Add(false);

                        strlength.Add(20);
                        strpattern.Add(' ');
                        strpadding.Add("RIGHT");
                        strpadspace.Add(false);

                        strlength.Add(fieldlength[3]);
                        strpattern.Add(' ');
                        strpadding.Add("RIGHT");
                        strpadspace.Add(false);

                        strlength.Add(230);
                        strpattern.Add(' ');
                        strpadding.Add("RIGHT");
                        strpadspace.Add(false);

                        strlength.Add(fieldlength[4]);
                        strpattern.Add('0');
                        strpadding.Add("LEFT");
                        strpadspace.Add(false);

                        // Reads from row 4 until the used range ends or until a row whose five
                        // cells are all empty; filled rows after the first blank row are ignored.
                        for (int i = excelstartread; i <= xlsRange.Rows.Count; i++)
                        {


                            bool hasvalue = false;
                            for (int j = 1; j <= ExcelColumnCount; j++)
                            {
                                if (xlsRange.Cells[i, j].Value != null)
                                {
                                    hasvalue = true;
                                }
                            }

                            if (!hasvalue)
                            {
                                break;
                            }

                            // Empty cells become empty strings, so the clsCom checks see "" rather
                            // than null.
                            txtvalue = new List<string>() { };
                            for (int j = 1; j <= ExcelColumnCount; j++)
                            {
                                txtvalue.Add(xlsRange.Cells[i, j].Value == null ? String.Empty : xlsRange.Cells[i, j].Value.ToString().Trim());
                            }

                            StatusMessage = string.Empty;
                            // A row that fails any of the three steps is logged with its sheet row
                            // number and skipped. Because ReadError is then non-zero, the caller
                            // writes no text file, so one bad row blocks the whole output.
                            if (!clsCom.ValidationField(ExcelColumnCount, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                            {
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                                continue;
                            }

                            //Convert file into text
                            StatusMessage = string.Empty;

                            if (!clsCom.ReformatData(ExcelColumnCount, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                            {
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                                continue;
                            }

                            String _val = "";
                            // Removing the dot from the amount turns a reformatted 12.50 into
                            // 1250; GenerateJomPayReport divides by 100 to show 12.50 again. Empty
                            // strings fill the three filler positions.
                            strvalue = new List<string>() { txtvalue[0], _val, txtvalue[1], txtvalue[2], _val, txtvalue[3], _val, txtvalue[4].Replace(".","") };

                            StatusMessage = string.Empty;
                            // 8 is the number of entries in strvalue and in the layout lists, and
                            // it has to change together with them.
                            if (!clsCom.GenerateDetail(8, strDetail, strvalue, strlength, strpattern, strpadding, strpadspace, out StatusMessage))
                            {
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                                continue;
                            }

                            // The totals include only rows that also produced a detail line;
                            // TotalAmount adds the dotted value, e.g. 12.50, not 1250.
                            TotalCount++;
                            TotalAmount += Convert.ToDouble(txtvalue[4]);

                            // Values go in by position, so the order of strvalue must match the
                            // columns added in cmdGenerate_Click.
                            DataRow dr = dtJomPAY.NewRow();
                            for (int k = 0; k < strvalue.Count; k++)
                            {
                                dr[k] = strvalue[k];
                            }
                            dtJomPAY.Rows.Add(dr);
                        }

                        // An empty data area counts as an error, so no text file is produced for
                        // it.
                        if (TotalCount == 0)
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
                        }
                    }
                }
                else
                {
                    KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                    _status = thisSheet.Name + " tab detected error at top three rows. Please download the updated template.";
                    return false;
                }
            }
            else
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _status = "The columns of the sheet is less than " + ExcelColumnCount.ToString() + ".";
                return false;
            }

            // A successful read releases Excel too; if quitting fails, that message becomes the
            // status and the whole read is reported as failed even though its rows were read.
            StatusMessage = string.Empty;
            _status = "Success";
            if (!KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage))
            {
                _status = StatusMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses each value as hexadecimal and flags any value below 1, e.g. "0A" is 10 and passes
        /// while "00" is flagged. A count mismatch adds one unnumbered entry. A value that is not
        /// hex throws, which adds one entry and ends the loop, so later fields go unchecked.
        /// Returns false with the accumulated summary when anything was flagged.
        /// </summary>
        private bool ValidationHexadecimalField(int _fieldnum, List<string> _txtvalue, List<string> _fieldname, out string _message)
        {
            bool result = true;
            _message = "Validation Summary:";
            int entry = 0;

            if (_txtvalue.Count != _fieldnum)
            {
                entry++;
                _message += "\r\n" + "\t" + "One of the field is missing";
                result = false;
            }
            else
            {
                try
                {
                    for (int i = 0; i <= _txtvalue.Count - 1; i++)
                    {
                        int value = int.Parse(_txtvalue[i], System.Globalization.NumberStyles.HexNumber);
                        if (value < 1f)
                        {
                            entry++;
                            _message += "\r\n" + "\t" + entry + ". " + _txtvalue[i] + " is not allow in " + _fieldname[i];
                        }
                    }
                }
                catch (Exception e)
                {
                    entry++;
                    _message += "\r\n" + "\t" + "Unexpected Error. " + e.Message;
                }
            }

            if (entry > 0)
            {
                result = false;
            }
            return result;
        }
        
        /// <summary>
        /// Builds the report in a new workbook: a header block from ExcelReportHeader, the
        /// crediting date at E5, column headings on row 7, one line per table row, then totals and
        /// an end marker. It then protects the sheet and saves it as .xls in OutputPath under the
        /// same base name as the text file. If Excel cannot start, the failure is logged and
        /// returned without a call to KillExcel.
        /// </summary>
        private Boolean GenerateJomPayReport(DataTable dt, String filename, out String status)
        {
            StatusMessage = String.Empty;
            status = "Success";
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                status = StatusMessage;
                return false;
            }
            StatusMessage = String.Empty;
            // Row 7 is both the heading row and the limit passed to ExcelReportHeader, which
            // clears column A above it.
            int row = 7;
            if (!ExcelReportHeader("JomPAY Payment", row, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                status = StatusMessage;
                return false;
            }
            try
            {
                thisSheet.Cells[5, 4].Font.Bold = true;
                thisSheet.Cells[5, 4] = "Crediting Date :";
                thisSheet.Cells[5, 5] = ConvertDate.ToString("dd/MM/yyyy");


                thisSheet.Cells[row, 1].Font.Bold = true;
                thisSheet.Cells[row, 1] = "Biller Code";
                thisSheet.Columns[1].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                thisSheet.Columns[1].WrapText = true;

                thisSheet.Cells[row, 2].Font.Bold = true;
                thisSheet.Cells[row, 2] = "Source Account";
                thisSheet.Columns[2].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                thisSheet.Columns[2].WrapText = false;

                thisSheet.Cells[row, 3].Font.Bold = true;
                thisSheet.Cells[row, 3] = "Reference 1";
                thisSheet.Columns[3].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                thisSheet.Columns[3].WrapText = true;

                thisSheet.Cells[row, 4].Font.Bold = true;
                thisSheet.Cells[row, 4] = "Reference 2";
                thisSheet.Columns[4].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                thisSheet.Columns[4].WrapText = true;

                thisSheet.Cells[row, 5].Font.Bold = true;
                thisSheet.Cells[row, 5] = "Amount";
                thisSheet.Columns[5].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Columns[5].WrapText = false;

                // The next data row comes from the used range, which ends at the header row 7.
                row = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count - 1;
                // For example, a used range that starts at row 1 and spans 7 rows gives 1 + 7 - 1
                // = 7, so the data begins at row 8.
                row++;
                decimal total;
                foreach (DataRow dr in dt.Rows)
                {
                    // Amount holds the value without its dot, so 1250 divided by 100 prints as
                    // 12.50.
                    total = Convert.ToDecimal(dr["Amount"].ToString()) / 100;

                    // The column headed "Biller Code" is filled from the BillerName column, which
                    // holds spreadsheet column 1.
                    thisSheet.Cells[row, 1] = dr["BillerName"].ToString();
                    thisSheet.Cells[row, 2] = dr["SourceAccount"].ToString();
                    thisSheet.Cells[row, 3] = dr["BillerRef1"].ToString();
                    thisSheet.Cells[row, 4] = dr["BillerRef2"].ToString();
                    thisSheet.Cells[row, 5] = clsCom.FormatDecimaltoString(total.ToString(), 2, true);
                    row++;
                }

                // The total comes from TotalAmount, which was summed from the dotted values, so it
                // is not divided by 100.
                total = Convert.ToDecimal(TotalAmount);
                // One empty row separates the data from the totals, and another comes before the
                // end marker.
                row++;
                thisSheet.Cells[row, 4] = "TOTAL AMOUNT :";
                thisSheet.Cells[row, 5] = clsCom.FormatDecimaltoString(total.ToString(), 2, true);

                row++;
                thisSheet.Cells[row, 4] = "TOTAL RECORDS :";
                thisSheet.Cells[row, 5] = TotalCount.ToString();
                row++;
                row++;
                thisSheet.Cells[row, 1] = "*** End of Report ***";

                // Protection is applied before saving, so the saved report opens with its sheet
                // locked.
                thisSheet.Protect("<SHEET_PROTECTION_PASSWORD>", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                String filePath = Path.Combine(OutputPath, filename + ".xls");
                xlsWB.SaveAs(filePath, Excel.XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                return true;
            }
            catch (Exception exc)
            {
                // The error is shown in a message box and also returned, so the caller logs it as
                // well.
                System.Windows.Forms.MessageBox.Show("Unexpected Error: " + exc.Message, "Excel Report Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                status = "Unexpected Error: " + exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Formats columns A to E as text with fixed widths, clears column A above lastrow, places
        /// two images from the Resources folder under the startup path, writes two bold
        /// right-aligned lines in E2 and E3, and draws a bottom border under A3:E3. The font
        /// settings come before the try, so a failure there propagates instead of returning false.
        /// A missing image file throws inside the try and returns false with its message.
        /// </summary>
        private Boolean ExcelReportHeader(String title, int lastrow, out String message)
        {
            message = "Success";
            xlsApp.StandardFont = "Arial";
            xlsApp.StandardFontSize = 11d;

            try
            {
                // "@" is Excel's text format, so values written later, such as account numbers,
                // keep their leading zeros and are not turned into numbers.
                thisSheet.Columns["A"].NumberFormat = "@";
                thisSheet.Columns["A"].ColumnWidth = 30;

                thisSheet.Columns["B"].NumberFormat = "@";
                thisSheet.Columns["B"].ColumnWidth = 20;

                thisSheet.Columns["C"].NumberFormat = "@";
                thisSheet.Columns["C"].ColumnWidth = 20;

                thisSheet.Columns["D"].NumberFormat = "@";
                thisSheet.Columns["D"].ColumnWidth = 20;

                thisSheet.Columns["E"].NumberFormat = "@";
                thisSheet.Columns["E"].ColumnWidth = 20;

                for (int x = 1; x < lastrow; x++)
                {
                    thisSheet.Cells[x, 1] = String.Empty;
                }

                thisSheet.Shapes.AddPicture(Path.Combine(Application.StartupPath, @"Resources\ATT00287.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 0, 0, 165, 46);
                thisSheet.Shapes.AddPicture(Path.Combine(Application.StartupPath, @"Resources\ATT00290.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 150, 0, 207, 42);

                thisSheet.Cells[2, 5].Font.Bold = true;
                thisSheet.Cells[2, 5].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[2, 5] = "CALDANO BizConverter";
                thisSheet.Cells[3, 5].Font.Bold = true;
                thisSheet.Cells[3, 5].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[3, 5] = title;

                Excel.Range rg = thisSheet.Range["A3", "E3"];
                Excel.Borders brd = rg.Borders;
                brd[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                brd[Excel.XlBordersIndex.xlEdgeBottom].Weight = 2d;
                return true;
            }
            catch (Exception e)
            {
                message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Copies the text file into lib, writes a batch file that runs the Java command on that
        /// copy with an output path under out and the PIN, runs it and waits, then copies the
        /// produced file back over the original text file and deletes the temporary files. A
        /// non-empty message means failure. If the text file or lib\ext.jar is missing, nothing
        /// runs and the message stays empty; if the tool writes no output, the original text is
        /// left as it was and no message is set.
        /// </summary>
        private void GenerateCrcCheckSum(String outputpath, String filename, String pin, out String message)
        {
            if (!Directory.Exists(outputpath))
            {
                Directory.CreateDirectory(outputpath);
            }

            // lib, out and batchfile.bat are relative to the process's current directory, while
            // the batch runs with the startup folder as its working directory, so the two must be
            // the same folder.
            if (!Directory.Exists("out"))
            {
                Directory.CreateDirectory("out");
            }

            message = "";
            // The PIN goes into a command line, so anything other than one or more digits is
            // refused; an empty or null PIN fails as well.
            if (!Regex.IsMatch(pin ?? String.Empty, @"^[0-9]+$"))
            {
                message = "Security PIN must contain digits only.";
                return;
            }

            // IsDebug comes from the app settings; when it is true, the batch pauses and its
            // window is shown. A value that Convert.ToBoolean cannot parse throws here, outside
            // the try.
            Boolean isDebug = false;
            String appSetting = GetAppSetting(@"IsDebug");
            if (!string.IsNullOrEmpty(appSetting))
            {
                isDebug = Convert.ToBoolean(appSetting);
            }

            filename = filename + ".txt";
            try
            {
                String preJar = Path.Combine("lib", "ext.jar");
                String inputFile = Path.Combine(outputpath, filename);
                String targetFile = Path.Combine("lib", filename);
                String outputFile = Path.Combine("out", filename);
                String batFile = Path.Combine("batchfile.bat");
                if (File.Exists(inputFile) && File.Exists(preJar))
                {
                    File.Copy(inputFile, targetFile, true);
                    if (File.Exists(batFile))
                        File.Delete(batFile);
                    String cmdline = @"@echo off" + Environment.NewLine;
                    cmdline = cmdline + _createSum + " " + targetFile.Replace("\\", "/") + " " + outputFile.Replace("\\", "/") + " " + pin + Environment.NewLine;
                    if (isDebug)
                    {
                        cmdline = cmdline + @"pause" + Environment.NewLine;
                    }

                    using (StreamWriter sw = new StreamWriter(batFile, false))
                    {
                        sw.Write(cmdline);
                        sw.Flush();
                    }

                    ProcessStartInfo processInfo = new ProcessStartInfo();
                    processInfo.WorkingDirectory = Application.StartupPath;
                    processInfo.FileName = batFile;
                    processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    if (isDebug)
                        processInfo.WindowStyle = ProcessWindowStyle.Normal;

                    // WaitForExit blocks the UI thread until the batch ends, including any pause
                    // in debug mode.
                    Process process = Process.Start(processInfo);
                    process.WaitForExit();

                    // The checksummed file replaces the original text file in the output folder.
                    if (File.Exists(outputFile))
                    {
                        File.Copy(outputFile, inputFile, true);
                        File.Delete(outputFile);
                    }

                    if (File.Exists(targetFile))
                    {
                        File.Delete(targetFile);
                    }
                    File.Delete(batFile);
                }
            }
            catch (Exception exc)
            {
                message = exc.Message;
            }
        }

        /// <summary>
        /// Runs on every key-up in a PIN box: text that parses as an integer moves focus on, and
        /// anything else is cleared. With MaxLength 1 this allows only one digit, so a lone "-" or
        /// a letter is emptied. Any key release, including Tab or Shift, repeats the check on the
        /// current text.
        /// </summary>
        private static void CheckDigitAndGoNext(TextBox txtbox1)
        {
            int n = 0;

            if (int.TryParse(txtbox1.Text, out n))
            {
                GoToNextControl(txtbox1.Parent, txtbox1, true);
            }
            else
            {
                txtbox1.Text = "";
            }
        }

        /// <summary>
        /// Searches the parent's controls for one with the next tab index and the same type, and
        /// focuses it. The PIN boxes have tab indexes 56 to 61, so txtFCP1 moves to txtFCP2 and so
        /// on; from txtFCP6 no matching control exists, so focus stays. Without nextcontrol set to
        /// true, nothing happens.
        /// </summary>
        private static void GoToNextControl(Control form, Control currentcontrol, Boolean nextcontrol = false)
        {
            if (nextcontrol)
            {
                int _nextTabindex = currentcontrol.TabIndex + 1;

                Type _type = currentcontrol.GetType();

                foreach (Control _cntrl in form.Controls)
                {
                    //Search if next tab is exist
                    if (_cntrl.TabIndex == _nextTabindex)
                    {
                        //Same type TextBox, ComboBox . . .
                        if (_cntrl.TabIndex == _nextTabindex && _cntrl.GetType() == _type)
                        {
                            _cntrl.Focus();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a missing key, which GenerateCrcCheckSum treats as debug off.
        /// </summary>
        private string GetAppSetting(string _appkey)
        {
            return ConfigurationManager.AppSettings[_appkey];
        }

        #endregion

        #region Event

        /// <summary>
        /// Hides the status label, sets both titles from sheetname, applies frmMenu's theme, limits
        /// the file dialog to Excel files, and defaults the output to the Output folder under the
        /// startup folder. Generate stays disabled until both an input file and an output folder
        /// are chosen.
        /// </summary>
        private void frmJomPay_Load(object sender, EventArgs e)
        {
            lblStatus.Visible = false;
            this.Text = sheetname;
            lblTitle.Text = sheetname;
            frmMenu.ApplyTheme(this);

            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "Excel File(*.xls,*.xlsx)|*.xls;*.xlsx";

            folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Desktop;
            folderBrowserDialog1.ShowNewFolderButton = true;

            OutputPath = Application.StartupPath + @"\Output";

            cmdGenerate.Enabled = false;
        }

        /// <summary>
        /// CheckFileExists is a dialog setting, true by default, not a check of the file itself.
        /// Cancelling leaves "Browsing File" on the status label.
        /// </summary>
        private void cmdBrowseFile_Click(object sender, EventArgs e)
        {
            ShowStatus("Browsing File");
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (openFileDialog1.CheckFileExists)
                {
                    txtInputFile.Text = openFileDialog1.FileName;
                    ExcelFile = new FileInfo(@openFileDialog1.FileName);

                    // Generate is enabled only once the output box also has a value.
                    if (!string.IsNullOrEmpty(txtInputFile.Text)
                        && !string.IsNullOrEmpty(txtOutputPath.Text))
                    {
                        cmdGenerate.Enabled = true;
                    }
                    ShowStatus("Finished Reading");
                }
            }
        }

        private void txtFCP1_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP1);
        }

        private void txtFCP2_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP2);
        }

        private void txtFCP3_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP3);
        }

        private void txtFCP4_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP4);
        }

        private void txtFCP5_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP5);
        }

        private void txtFCP6_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP6);
        }

        /// <summary>
        /// A chosen folder that exists becomes OutputFolder, the box text and OutputPath; Generate
        /// is enabled when an input file is set as well.
        /// </summary>
        private void cmdBrowseFolder_Click(object sender, EventArgs e)
        {
            DialogResult result = folderBrowserDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                if (System.IO.Directory.Exists(folderBrowserDialog1.SelectedPath))
                {
                    OutputFolder = new DirectoryInfo(folderBrowserDialog1.SelectedPath);
                    txtOutputPath.Text = folderBrowserDialog1.SelectedPath;
                    OutputPath = txtOutputPath.Text;

                    if (!string.IsNullOrEmpty(txtInputFile.Text)
                        && !string.IsNullOrEmpty(txtOutputPath.Text))
                    {
                        cmdGenerate.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Shows a new main page, maximized and without window buttons, inside the same MDI parent,
        /// and records its lower-case name in frmMenu.frmLoaded.
        /// </summary>
        private void cmdClose_Click(object sender, EventArgs e)
        {
            frmMainPage mainPage = new frmMainPage();
            frmMenu.frmLoaded = mainPage.Name.ToLower();

            mainPage.MdiParent = this.MdiParent;
            mainPage.ControlBox = false;
            mainPage.MaximizeBox = false;
            mainPage.MinimizeBox = false;
            mainPage.WindowState = FormWindowState.Maximized;
            mainPage.Show();
        }

        /// <summary>
        /// Runs the whole conversion: checks the input and the PIN, resets every per-run buffer and
        /// counter, and reads the sheet. Only if no row error was counted does it write the text
        /// file, then the optional report and the checksum. The log is written on every path that
        /// gets past the input checks, and Generate is disabled at the end, so a file or folder
        /// must be picked again.
        /// </summary>
        private void cmdGenerate_Click(object sender, EventArgs e)
        {
            // ExcelFile is set at this point because the button is enabled only after a file has
            // been picked.
            if (String.IsNullOrEmpty(txtInputFile.Text)
                || !File.Exists(ExcelFile.FullName))
            {
                MessageBox.Show("Please select an excel file to proceed.",
                                "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
                return;
            }

            // Each box holds at most one character and the key-up handler clears non-digits, so
            // six filled boxes give a six-digit PIN.
            if (!(txtFCP1.Text != string.Empty && txtFCP2.Text != string.Empty
               && txtFCP3.Text != string.Empty && txtFCP4.Text != string.Empty
               && txtFCP5.Text != string.Empty && txtFCP6.Text != string.Empty))
            {
                MessageBox.Show("Please Insert Security PIN.",
                                "Invalid Input File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtInputFile.Focus();
                return;
            }

            // A browsed folder overrides the default Output folder set on load.
            if (OutputFolder != null)
            {
                OutputPath = OutputFolder.FullName;
            }

            if (!Directory.Exists(OutputPath))
            {
                Directory.CreateDirectory(OutputPath);
            }

            ShowStatus("Reading Source File");
            // These are reset before reading because ConvertExcel and its helpers add to them.
            strDetail = new StringBuilder();
            TotalCount = 0;
            TotalAmount = 0.0;
            ReadError = 0;
            strReadErr = new StringBuilder();
            ConvertDate = DateTime.Now;
            String FinalizedStatusMessage = string.Empty;
            StatusMessage = string.Empty;
            OutputName = "JomPay" + ConvertDate.ToString("ddMMyy");

            // The column order must match strvalue in ConvertExcel, which fills rows by position.
            dtJomPAY = new DataTable();
            dtJomPAY.Columns.Add("BillerName");
            dtJomPAY.Columns.Add("Filler");
            dtJomPAY.Columns.Add("SourceAccount");
            dtJomPAY.Columns.Add("BillerRef1");
            dtJomPAY.Columns.Add("Filler2");
            dtJomPAY.Columns.Add("BillerRef2");
            dtJomPAY.Columns.Add("Filler3");
            dtJomPAY.Columns.Add("Amount");

            ShowStatus("Validating Source File");
            // A false result means a template or Excel failure; row-level errors show up only
            // through ReadError.
            if (!ConvertExcel(sheetname, out StatusMessage))
            {
                ReadError++;
                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                FinalizedStatusMessage = StatusMessage;
            }
            else
            {
                if (ReadError > 0)
                {
                    FinalizedStatusMessage = String.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath);
                }
                else
                {
                    ShowStatus("Generating Text File");
                    if (!CreateOutputFile(OutputPath, OutputName, null, strDetail, null, out StatusMessage))
                    {
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                    }
                    else
                    {
                        // A failed report is logged, but the checksum still runs on the text file.
                        if (chkExcelReport.Checked)
                        {
                            StatusMessage = string.Empty;
                            ShowStatus("Generating Excel File");
                            if (!GenerateJomPayReport(dtJomPAY, OutputName, out StatusMessage))
                            {
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);

                            }
                        }

                        // Joins the six boxes in tab order into the PIN.
                        String pin = txtFCP1.Text + txtFCP2.Text + txtFCP3.Text + txtFCP4.Text + txtFCP5.Text + txtFCP6.Text;
                        String checksumMessage = string.Empty;
                        GenerateCrcCheckSum(OutputPath, OutputName, pin, out checksumMessage);
                        if (!String.IsNullOrEmpty(checksumMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, sheetname, "0", checksumMessage);
                        }
                    }

                    // An error in writing, reporting or the checksum counts here, so the message
                    // reports failure even when the text file exists.
                    FinalizedStatusMessage = ReadError > 0 ? String.Format("There are some errors found and the file is not generated successfully. Please read the log file for details at {0}\\Log", Application.StartupPath) : "Converted Successfully.";
                }
            }
            ShowStatus("Finished Converting");
            // Written after the final message is chosen, so the log holds the errors from every
            // step.
            OutputLog(LogPath, OutputName);
            MessageBox.Show(FinalizedStatusMessage, "Convert Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
            cmdGenerate.Enabled = false;
        }
        #endregion

    }
}
