/*
 * Partial class of a Windows Forms form that drives a hidden Excel instance through COM interop,
 * checks codes against a lookup table and writes an error log. ExcelStartUp has to run first,
 * because it fills the shared fields xlsApp, xlsWB, xlsWSs and thisSheet, which ExcelReportHeader
 * then formats. KillExcel closes and releases whatever application, workbook and sheets it is
 * handed. Validation messages collect in the shared strReadErr builder through errorMessageExcel,
 * and OutputLog appends them to a text file and empties the builder. Most steps report failure
 * through a false return and an out message.
 */
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Reflection;

namespace EvneRel
{
    public partial class frmCPS : Form
    {

        #region Excel Ready

        /// <summary>
        /// Lays out a report header on thisSheet, so ExcelStartUp must already have set that field.
        /// Columns A to F become text columns of fixed width, column A is blanked, two logos go at
        /// the top left, and a caption and the title go right-aligned in F2 and F3. Any COM error
        /// inside the try, such as a missing logo file, comes back as false with the exception
        /// text.
        /// </summary>
        private bool ExcelReportHeader(string title, int lastrow, out string message)
        {
            message = "Success";
            // StandardFont and StandardFontSize belong to the Excel application, not only to this
            // sheet.
            xlsApp.StandardFont = "Arial";
            xlsApp.StandardFontSize = 11;

            try
            {
                //Write Header Database Table
                thisSheet.Columns["A"].NumberFormat = "@"; //string
                thisSheet.Columns["A"].ColumnWidth = 20;

                thisSheet.Columns["B"].NumberFormat = "@"; //string
                thisSheet.Columns["B"].ColumnWidth = 15;

                thisSheet.Columns["C"].NumberFormat = "@"; //string
                thisSheet.Columns["C"].ColumnWidth = 30;

                thisSheet.Columns["D"].NumberFormat = "@"; //string
                thisSheet.Columns["D"].ColumnWidth = 15;

                thisSheet.Columns["E"].NumberFormat = "@"; //string
                thisSheet.Columns["E"].ColumnWidth = 20;

                thisSheet.Columns["F"].NumberFormat = "@"; //string
                thisSheet.Columns["F"].ColumnWidth = 20;

                // Clears A1 up to the row before lastrow, so lastrow is exclusive: lastrow 5
                // blanks A1 to A4, and lastrow 1 or less blanks nothing.
                for (int i = 1; i < lastrow; i++)
                {
                    thisSheet.Cells[i, 1] = String.Empty;
                }

                //******************************
                //Add Logo
                //*******************************
                thisSheet.Shapes.AddPicture(Path.Combine(System.Windows.Forms.Application.StartupPath, "Resources\\ATT00287.gif"),
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoCTrue,
                               0, 0, 165, 46);

                //******************************
                //Add second Logo
                //*******************************
                thisSheet.Shapes.AddPicture(Path.Combine(System.Windows.Forms.Application.StartupPath, "Resources\\ATT00290.gif"),
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoCTrue,
                               150, 0, 207, 42);

                // Right alignment in column F puts the caption and title at the right edge of the
                // A to F block, away from the logos that start at the left edge.
                thisSheet.Cells[2, 6].Font.Bold = true;
                thisSheet.Cells[2, 6].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[2, 6] = "CALDANO BizConverter";

                thisSheet.Cells[3, 6].Font.Bold = true;
                thisSheet.Cells[3, 6].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[3, 6] = title;

                Excel.Range range;
                Excel.Borders borders;

                // A bottom border along A3:F3 closes off the header rows above the report body.
                range = thisSheet.Range["A3", "F3"];
                borders = range.Borders;
                borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = "2";

                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Starts a hidden Excel, then opens _filename or, when it is empty, adds a new workbook. A
        /// non-empty _sheetname picks that sheet and loads its UsedRange into xlsRange. Otherwise
        /// the first worksheet is used and xlsRange is left as it was.
        /// </summary>
        private bool ExcelStartUp(string _filename, string _sheetname, out string _status)
        {
            try
            {
                xlsApp = new Excel.Application();

                if (xlsApp == null)
                {
                    _status = "EXCEL could not be started. Check that your office installation and project references are correct.";
                    return false;
                }

                xlsApp.Visible = false;

                //Opening Excel File.
                xlsWB = null;
                if (!String.IsNullOrEmpty(_filename))
                {
                    xlsWB = xlsApp.Workbooks.Open(_filename, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                                            Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                }
                else
                {
                    // The xlWBATWorksheet template creates a workbook with a single worksheet,
                    // which the else branch below picks as sheet 1.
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
                    //Get sheet by sheet name.                    
                    foreach (Excel.Worksheet worksheet in xlsWSs)
                    {
                        // The name test is exact string equality. The loop does not stop at a
                        // match, so it still walks every sheet.
                        if (worksheet.Name == _sheetname)
                        {
                            thisSheet = (Excel.Worksheet)xlsWSs[_sheetname];
                        }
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
                    // Excel collections are 1-based, so index 1 is the first worksheet.
                    thisSheet = (Excel.Worksheet)xlsWB.Worksheets.get_Item(1);
                    if (thisSheet == null)
                    {
                        _status = "Worksheet could not be created. Check that your office installation and project references are correct.";
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                // If the exception comes after Excel was created, xlsApp is still set, so the
                // caller can still pass it to KillExcel.
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }

            _status = "Success";
            return true;
        }

        /// <summary>
        /// Shuts Excel down and then drops the COM references. The order is child to parent:
        /// sheets, then workbook, then application. FinalReleaseComObject clears the wrapper's
        /// whole reference count, not just one reference. Null arguments are skipped, so it can
        /// follow a startup that only partly worked.
        /// </summary>
        private bool KillExcel(Excel.Application _xlsapp, Excel.Workbook _workbook, Excel.Sheets _worksheets, out string _message)
        {
            try
            {
                if (_xlsapp != null)
                {
                    _xlsapp.DisplayAlerts = false;
                    // DisplayAlerts is turned off first so closing without saving raises no prompt
                    // on the hidden instance. A null workbook is skipped, so Excel still quits.
                    if (_workbook != null) _workbook.Close(null, null, null);
                    // Closing the whole Workbooks collection also covers any other workbook open
                    // in this instance before Quit is called.
                    _xlsapp.Workbooks.Close();
                    _xlsapp.Quit();
                }

                if (_worksheets != null && System.Runtime.InteropServices.Marshal.IsComObject(_worksheets)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_worksheets);
                if (_workbook != null && System.Runtime.InteropServices.Marshal.IsComObject(_workbook)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_workbook);
                if (_xlsapp != null && System.Runtime.InteropServices.Marshal.IsComObject(_xlsapp)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_xlsapp);

                _worksheets = null;
                _workbook = null;
                _xlsapp = null;

                // A forced collection frees leftover interop wrappers that still point at Excel,
                // so the Excel process can exit.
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

        #endregion

        #region DataRule

        /// <summary>
        /// Accepts _value only if at least one dtBNM row has an equal BNMCODE, so duplicates still
        /// pass. Single quotes are doubled for the filter syntax: O'K becomes 'O''K', so an
        /// apostrophe cannot end the string literal early. Null or empty input is rejected before
        /// the lookup.
        /// </summary>
        private bool CheckBMNCode(string _value, out string _message)
        {
            _message = "Success";

            if (string.IsNullOrEmpty(_value))
            {
                _message = "Empty or null value.";
                return false;
            }

            DataRow[] dr = dtBNM.Select("BNMCODE = '" + _value.Replace("'", "''") + "'");

            if (dr.Length == 0)
            {
                _message = "Not valid BNM Code";
                return false;
            }

            return true;
        }

        #endregion

        #region Logging

        /// <summary>
        /// Each error adds three lines to strReadErr: a line with the timestamp, file, sheet and
        /// line number, then the padded count and message, then a blank line. For example,
        /// _errCount "3" gives "3    " followed by the message.
        /// </summary>
        private void errorMessageExcel(string _errCount, string _file, string _sheet, string _LineCount, string _strMessage)
        {
            strReadErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss") + " File :" + _file + ", Sheet :" + _sheet + ", line " + _LineCount);
            strReadErr.AppendLine(_errCount.PadRight(5) + _strMessage);
            strReadErr.AppendLine(string.Empty);
        }

        /// <summary>
        /// Appends one run's report to Log&lt;_fileName&gt;.txt under _logpath and creates the
        /// folder first if needed. Opening with append set to true keeps earlier runs in the file.
        /// </summary>
        private void OutputLog(string _logpath, string _fileName)
        {
            if (!Directory.Exists(_logpath))
            {
                Directory.CreateDirectory(_logpath);
            }

            using (StreamWriter myfile = new StreamWriter(_logpath + "\\Log" + _fileName + ".txt", true))
            {
                // The start time comes from the shared ConvertDate value, while the end time
                // further down is taken at the moment of writing.
                myfile.WriteLine("Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));
                myfile.WriteLine("".PadRight(70, '-'));
                myfile.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
                myfile.WriteLine("".PadRight(70, '-'));
                myfile.WriteLine();
                // Clearing strReadErr after writing keeps these errors out of the next log. When
                // nothing was recorded, the success line is written instead.
                if (this.strReadErr.Length > 0)
                {
                    myfile.Write(this.strReadErr.ToString());
                    this.strReadErr.Clear();
                }
                else
                {
                    myfile.WriteLine("         Successful! There are no error/warning found!            ");
                }

                myfile.WriteLine();
                myfile.WriteLine("".PadRight(70, '-'));
                myfile.WriteLine("End Time: " + DateTime.Now.ToString("dd MMM yyyy HH:mm:ss"));
                myfile.WriteLine();
                myfile.Flush();

            }

          
        } 

        #endregion

    }
}
