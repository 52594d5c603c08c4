/*
 * Drives a hidden Excel instance through COM to open a workbook, or create a blank one, and pick a
 * worksheet, then shuts it down and releases its COM objects. It also gathers read errors in a
 * text buffer and appends them to a log file, and runs an external checksum command through a
 * generated batch file. ExcelStartUp stores the application, workbook, sheets collection, chosen
 * sheet and used range in form fields; these are the kinds of objects KillExcel takes as
 * arguments. errorMessageExcel fills strReadErr and OutputLog writes and then clears it, so errors
 * must be recorded before the log is written.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmBillPayment : Form
    {
        /// <summary>
        /// Returns true with _status "Success" when a workbook and sheet are ready. Every failure,
        /// including a thrown COM exception, returns false with a message in _status instead of
        /// throwing. An empty _filename creates a new workbook with one worksheet rather than
        /// opening a file.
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
                    // Missing.Value fills each optional Open parameter so Excel uses its defaults,
                    // and only the path is passed.
                    xlsWB = xlsApp.Workbooks.Open(_filename, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                                            Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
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
                // With a sheet name, the sheet is matched by exact string comparison, and an
                // unknown name fails with that name in the message. Without a name, the first
                // worksheet is taken, since Excel collections start at 1.
                if (!String.IsNullOrEmpty(_sheetname))
                {
                    //Get sheet by sheet name.                    
                    foreach (Excel.Worksheet worksheet in xlsWSs)
                    {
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
                    // UsedRange spans from the first to the last cell that holds content or
                    // formatting on the sheet.
                    xlsRange = thisSheet.UsedRange;
                }
                else
                {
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
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }

            _status = "Success";
            return true;
        }

        /// <summary>
        /// Closes the workbook without saving and quits Excel. It then releases the sheets
        /// collection, the workbook and the application in that order, children before their
        /// parent. FinalReleaseComObject drops each wrapper's reference count to zero, and the two
        /// GC.Collect calls let finalizers free leftover wrappers so the Excel process can end.
        /// Returns false with the exception message if any step throws.
        /// </summary>
        private bool KillExcel(Excel.Application _xlsapp, Excel.Workbook _workbook, Excel.Sheets _worksheets, out string _message)
        {
            try
            {
                if (_xlsapp != null)
                {
                    _xlsapp.DisplayAlerts = false;
                    // DisplayAlerts is turned off first so closing without saving raises no prompt
                    // on the hidden instance. The workbook is null when Excel could not open the file.
                    if (_workbook != null) _workbook.Close(null, null, null);
                    // Closes any other workbooks still open in the same instance before Quit.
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
            catch (Exception ex)
            {
                _message = "Unexpected Error: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Adds a three-line entry to strReadErr: a timestamp with file, sheet and line, then the
        /// error count padded to five characters and the message, then a blank line. For example,
        /// "3" becomes "3    " before the message.
        /// </summary>
        private void errorMessageExcel(string _errCount, string _file, string _sheet, string _LineCount, string _strMessage)
        {
            strReadErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss") + " File :" + _file + ", Sheet :" + _sheet + ", line " + _LineCount);
            strReadErr.AppendLine(_errCount.PadRight(5) + _strMessage);
            strReadErr.AppendLine(string.Empty);
        }

        /// <summary>
        /// Appends to Log&lt;_fileName&gt;.txt under _logpath and creates the folder first if
        /// needed. The start time comes from ConvertDate, while the end time is the current clock.
        /// Buffered errors are written and then cleared so the next log starts empty. With no
        /// errors, a success line is written instead.
        /// </summary>
        private void OutputLog(string _logpath, string _fileName)
        {
            if (!Directory.Exists(_logpath))
            {
                Directory.CreateDirectory(_logpath);
            }

            // The second argument, true, opens the file for appending rather than overwriting it.
            using (StreamWriter myfile = new StreamWriter(_logpath + "\\Log" + _fileName + ".txt", true))
            {
                myfile.WriteLine("Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));
                myfile.WriteLine("".PadRight(70, '-'));
                myfile.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
                myfile.WriteLine("".PadRight(70, '-'));
                myfile.WriteLine();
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

        /// <summary>
        /// Copies outputpath\filename.txt into lib and writes a batch file that runs the _createSum
        /// command with that copy, a path under out, and the pin. It runs the batch, waits for it,
        /// copies the result back over the input file and deletes the temporary files. Nothing
        /// happens unless both the input file and lib\ext.jar exist. Exceptions are reported in
        /// message, which otherwise stays empty.
        /// </summary>
        private void GenerateCrcCheckSum(string outputpath, string filename, string pin, out string message)
        {
            if (!Directory.Exists(outputpath))
            {
                Directory.CreateDirectory(outputpath);
            }
            if (!Directory.Exists("out"))
            {
                Directory.CreateDirectory("out");
            }
            message = "";
            var isDebug = false;
            // When the IsDebug setting is present, it must read "true" or "false" for
            // Convert.ToBoolean; this runs before the try.
            var appSetting = GetAppSetting("IsDebug");
            if (!string.IsNullOrEmpty(appSetting))
            {
                isDebug = Convert.ToBoolean(appSetting);
            }
            filename += ".txt";
            try
            {
                string preJar = Path.Combine("lib", "ext.jar");
                string inputFile = Path.Combine(outputpath, filename);
                string targetFile = Path.Combine("lib", filename);
                string outputFile = Path.Combine("out", filename);
                string batFile = Path.Combine("batchfile.bat");
                if (File.Exists(inputFile) && File.Exists(preJar))
                {
                    File.Copy(inputFile, targetFile, true);
                    if (File.Exists(batFile))
                    {
                        File.Delete(batFile);
                    }
                    string cmdline = "@echo off" + Environment.NewLine;
                    // Each argument is quoted so paths with spaces stay one argument, and
                    // backslashes become forward slashes. For example, lib\a.txt is written as
                    // "lib/a.txt".
                    cmdline = cmdline + _createSum + " \"" + targetFile.Replace("\\", "/") + "\" \"" + outputFile.Replace("\\", "/") + "\" \"" + pin + "\"" + Environment.NewLine;
                    // In debug mode, the batch ends with pause and its window is shown, so the
                    // command's output can be read before it closes.
                    if (isDebug)
                    {
                        cmdline = cmdline + "pause" + Environment.NewLine;
                    }
                    using (var streamWriter = new StreamWriter(batFile, false))
                    {
                        streamWriter.Write(cmdline);
                        streamWriter.Flush();
                    }
                    var processInfo = new ProcessStartInfo();
                    // The batch runs from the application folder, while the relative lib and out
                    // paths above resolve against the current directory.
                    processInfo.WorkingDirectory = Application.StartupPath;
                    processInfo.FileName = batFile;
                    processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    if (isDebug)
                    {
                        processInfo.WindowStyle = ProcessWindowStyle.Normal;
                    }
                    Process process = Process.Start(processInfo);
                    // Blocks the calling thread until the batch ends, so the output file exists
                    // before it is checked.
                    process.WaitForExit();
                    // If the command produced no output file, the input file is left unchanged.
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
            catch (Exception ex)
            {
                message = ex.Message;
            }
        }

        /// <summary>
        /// Returns null when the key is absent from appSettings.
        /// </summary>
        private string GetAppSetting(string _appkey)
        {
            return ConfigurationManager.AppSettings[_appkey];
        }
    }
}
