/*
 * Fills an existing Excel workbook with randomly generated rows by driving Excel through COM
 * interop. FillExcelData checks its arguments and the file, opens the workbook in a hidden Excel
 * instance, writes to the "AutoPay" sheet and saves. Rows come in blocks: a block's first row gets
 * eight header cells, and every row gets four detail cells. KillExcel closes and releases Excel at
 * the end, after saving on both the success and error paths. randomstring and randomdate supply
 * the cell values.
 */
using System;
using Microsoft.Office.Interop.Excel;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;

namespace EvneRel
{
    class GenExcel
    {
        /// <summary>
        /// Returns true only when every row is written and saved. Otherwise it returns false and
        /// puts the reason in _status.
        /// </summary>
        public static bool FillExcelData(String _path, String _filename, int _linecount, out String _status)
        {
            //create
            _status = "Success";
            if (string.IsNullOrEmpty(_path))
            {
                _status = "Directory empty or null";
                return false;
            }

            if (string.IsNullOrEmpty(_filename))
            {
                _status = "Filename empty or null";
                return false;
            }

            // _linecount is used as an exclusive end row, not as a number of rows to write.
            if (_linecount <= 0)
            {
                _status = "Empty Line";
                return false;
            }

            //load file
            FileInfo excelFile;
            string filePath = Path.Combine(_path, _filename);
            if (!Directory.Exists(_path))
            {
                // directory not exist
                _status = "Directory not exist";
                return false;
            }

            if (!File.Exists(filePath))
            {
                _status = "File not exist";
                return false;
            }
            else
            {
                excelFile = new FileInfo(filePath);
            }

            Microsoft.Office.Interop.Excel.Application xlsapp = new Microsoft.Office.Interop.Excel.Application();

            if (xlsapp == null)
            {
                _status = "EXCEL could not be started. Check that your office installation and project references are correct.";
                return false;
            }

            xlsapp.Visible = false;

            // The workbook is opened with the read-only flag false, so the later Save writes back
            // to the same file.
            Workbook wb = xlsapp.Workbooks.Open(excelFile.FullName, 0, false, 5, "", "", false, XlPlatform.xlWindows, "", true, false, 0, true, false, false);

            if (wb == null)
            {
                _status = "Excel file could not found!";
                return false;
            }

            Sheets workSheets;
            workSheets = wb.Worksheets;
            Worksheet xlWorkSheet = (Worksheet)workSheets["AutoPay"];

            Microsoft.Office.Interop.Excel.Range xlRange = xlWorkSheet.UsedRange;

            // Writing starts at worksheet row 4.
            int HeaderRow = 4;
            List<string> Headertype = new List<string>() { "ALPHANUMERIC", "ALPHANUMERIC", "NUMERIC", "NUMERIC", "NUMERIC", "ALPHANUMERIC", "ALPHANUMERIC", "ALPHANUMERIC" };
            List<string> HeadertypeCT = new List<string>() { "ALPHANUMERIC", "DATETIME", "ALPHANUMERIC", "NUMERIC" };
            // Random.Next excludes its upper bound, so the value is drawn from min up to max minus
            // one. Column 2, for example, gets strings of length 1 to 19. Column 3, where min and
            // max are both 2, always gets exactly 2.
            List<int> minsize = new List<int> { 1, 1, 2, 1, 1, 1, 1, 1 };
            List<int> minsizeCT = new List<int> { 1, 10, 1, 1 };
            List<int> maxsize = new List<int> { 40, 20, 2, 16, 11 , 30, 70, 5};
            List<int> maxsizeCT = new List<int> { 5, 10, 500, 11 };

            Random ran = new Random();
            //40 | 20 | 2 | 16 | 11 | 30 | 70 | 5
            bool inBlock = false;
            int maxblock = 0;
            int maxcounter = 0;
            try
            {
                // Example: with _linecount 10, rows 4 to 9 are written, six rows in all. With
                // _linecount 4 or less no rows are written, but the file is still saved.
                for (int i = HeaderRow; i < _linecount; i++)
                {
                    if (!inBlock)
                    {
                        //create the block
                        maxblock = ran.Next(1, 10);
                        maxcounter = 0;

                        inBlock = true;

                        // Columns 1 to 8 are filled only on a block's first row. The block's later
                        // rows leave those cells untouched, so each header sits above its detail
                        // rows.
                        for (int c = 0; c < 8; c++)
                        {
                            string temValue = string.Empty;
                            if (Headertype[c] == "NUMERIC")
                            {
                                temValue = ran.Next(minsize[c], maxsize[c]).ToString();
                            }
                            else if (Headertype[c] == "DATETIME")
                            {
                                temValue = randomdate("dd/MM/yyyy", ran.Next(2, 50));
                            }
                            else
                            {
                                temValue = randomstring(ran.Next(minsize[c], maxsize[c]));
                            }

                            xlWorkSheet.Cells[i, c + 1] = temValue;
                        }
                    }

                    //Create CT
                    maxcounter += 1;
                    // Columns 9 to 12 are written on every row, including a block's first row.
                    for (int xc = 0; xc < 4; xc++)
                    {
                        string temValue = string.Empty;
                        if (HeadertypeCT[xc] == "NUMERIC")
                        {
                            temValue = ran.Next(minsizeCT[xc], maxsizeCT[xc]).ToString();
                        }
                        else if (HeadertypeCT[xc] == "DATETIME")
                        {
                            // This yields a day/month/year date 2 to 49 days before the current
                            // date.
                            temValue = randomdate("dd/MM/yyyy", ran.Next(2, 50));
                        }
                        else
                        {
                            temValue = randomstring(ran.Next(minsizeCT[xc], maxsizeCT[xc]));
                        }

                        xlWorkSheet.Cells[i, xc + 9] = temValue;
                    }

                    // When the block has reached its drawn size, the next row starts a new block
                    // with fresh header cells.
                    if (maxcounter == maxblock)
                    {
                        inBlock = false;
                    }
                }

                if (wb != null) wb.Save();
            }
            catch (Exception err)
            {
                // On any error the rows already written are saved before Excel is shut down, and the
                // error is returned.
                if (wb != null) wb.Save();
                String temStr = string.Empty;
                KillExcel(xlsapp, wb, workSheets, out temStr);
                //clean up stuffs
                _status = "Unexpected Error: " + err.Message;
                return false;
            }

            String _mess = String.Empty;
            // The result and message of shutting Excel down are ignored.
            KillExcel(xlsapp, wb, workSheets, out _mess);
            return true;
        }

        /// <summary>
        /// Turns off alerts so closing does not wait on a dialog, closes the workbook and quits
        /// Excel. It then fully releases the COM wrappers and forces garbage collection. Failures
        /// are reported through the bool result and _message.
        /// </summary>
        static bool KillExcel(Microsoft.Office.Interop.Excel.Application _xlsapp, Workbook _workbook, Sheets _worksheets, out String _message)
        {
            try
            {
                _xlsapp.DisplayAlerts = false;
                _workbook.Close();

                _xlsapp.Workbooks.Close();
                _xlsapp.Quit();

                // Release runs from the sheets collection to the workbook to the application, and
                // each object is first checked to be a COM object.
                if (Marshal.IsComObject(_worksheets)) Marshal.FinalReleaseComObject(_worksheets);
                if (Marshal.IsComObject(_workbook)) Marshal.FinalReleaseComObject(_workbook);
                if (Marshal.IsComObject(_xlsapp)) Marshal.FinalReleaseComObject(_xlsapp);

                _worksheets = null;
                _workbook = null;
                _xlsapp = null;
                GC.Collect();
                GC.Collect();

                _message = "Success";
                return true;

            }
            catch (Exception err)
            {
                _message = "Unexpected Error: " + err.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds a string of _size characters from random single bytes.
        /// </summary>
        static string randomstring(int _size)
        {
            Random random = new Random();
            Byte[] _byte = new Byte[_size];

            for (int i = 0; i < _size; i++)
            {
                // The values fall between 48 and 125, because the upper bound 126 is excluded.
                _byte[i] = (Byte)random.Next(48, 126);
            }

            // Code page 1252 maps each of these bytes to exactly one character, so the string
            // length equals _size.
            return Encoding.GetEncoding(1252).GetString(_byte);
        }

        /// <summary>
        /// Formats the current local date and time, shifted back _backday days, with the given
        /// format string.
        /// </summary>
        static string randomdate(string _format, int _backday)
        {
            DateTime dt = DateTime.Now;
            dt = dt.AddDays(-_backday);
            return dt.ToString(_format);
        }
    }
}
