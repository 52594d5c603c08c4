/*
 * Holds form helpers that drive Excel through COM interop, write an error log, keep a counter in
 * the application config file, and stamp a text file with a checksum by running an external helper
 * from a generated batch file. Errors found while reading a workbook build up in the shared
 * strReadErr builder through errorMessageExcel, and OutputLog then empties them into an appended
 * log file. ExcelStartUp fills the xlsApp, xlsWB, xlsWSs, thisSheet and xlsRange fields, and
 * KillExcel takes such objects to close Excel and release its COM references. The remaining
 * methods move focus between numeric text boxes and build the fixed column-name list and the
 * header field rules.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmBulkTT : Form
    {
        /// <summary>
        /// Appends one run block to the log: a start stamp, a 70-character ruled header, the text
        /// gathered by errorMessageExcel (or a success line if none was gathered), and an end
        /// stamp. The folder is created on demand, so a first run into a new path does not fail.
        /// </summary>
        void OutputLog(string _logpath, string _fileName)
        {
            if (!(Directory.Exists(_logpath)))
            {
                Directory.CreateDirectory(_logpath);
            }

            // The name is built by plain concatenation, so _logpath must not end in a backslash to
            // avoid a doubled separator; for example "C:\logs" and "0412" give
            // "C:\logs\Log0412.txt". The true flag appends, so repeated runs with the same name
            // stack blocks in one file.
            using (StreamWriter log = new StreamWriter(_logpath + @"\Log" + _fileName + ".txt", true))
            {
                log.WriteLine("Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));

                log.WriteLine("".PadRight(70, '-'));
                log.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
                log.WriteLine("".PadRight(70, '-'));
                log.WriteLine();

                // An empty builder is the only signal that no error or warning was recorded since
                // the last log was written.
                if (strReadErr.Length > 0)
                {
                    log.Write(strReadErr);
                    // Clearing after writing keeps these entries out of the next OutputLog call,
                    // which reads the same shared builder.
                    strReadErr.Clear();
                }
                else
                {
                    log.WriteLine("         Successful! There are no error/warning found!            ");
                }

                log.WriteLine();
                log.WriteLine("".PadRight(70, '-'));
                // The start stamp comes from the ConvertDate field, but the end stamp is the
                // current clock time, so the two bracket the work done between them.
                log.WriteLine("End Time: " + System.DateTime.Now.ToString("dd MMM yyyy HH:mm:ss"));
                log.WriteLine();
                log.Flush();
            }
        }

        /// <summary>
        /// Adds one three-line entry to strReadErr: a stamp with file, sheet and line, then the
        /// error number left-padded into a 5-wide column followed by the message, then a blank
        /// separator line. Nothing is written to disk until OutputLog runs.
        /// </summary>
        void errorMessageExcel(string _errCount, string _file, string _sheet, string _LineCount, string _strMessage)
        {
            strReadErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss") + " File :" + _file + ", Sheet :" + _sheet + ", line " + (_LineCount));
            strReadErr.AppendLine(_errCount.PadRight(5) + _strMessage);
            strReadErr.AppendLine(string.Empty);
        }
        /// <summary>
        /// Starts a hidden Excel instance and selects a workbook and sheet into the form's fields,
        /// returning false with a reason in _status on any failure. A false return can still leave
        /// xlsApp holding a running Excel instance, so cleanup through KillExcel is needed on that
        /// path too.
        /// </summary>
        bool ExcelStartUp(string _filename, string _sheetname, out string _status)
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

                // With a file name the existing workbook is opened; with none, a new workbook
                // holding one worksheet is created instead.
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

                // thisSheet is reset first so that a failed name search below is detected as null
                // rather than leaving a sheet from an earlier call.
                thisSheet = null;
                xlsWSs = xlsWB.Worksheets;
                if (!string.IsNullOrEmpty(_sheetname))
                {
                    // The name comparison is exact and case-sensitive; a sheet named "data" does
                    // not match "Data", and that path ends with the not-found status.
                    foreach (Microsoft.Office.Interop.Excel.Worksheet item in xlsWSs)
                    {
                        if (item.Name == _sheetname)
                        {
                            thisSheet = xlsWSs[_sheetname];
                        }
                    }

                    if (thisSheet == null)
                    {
                        _status = string.Format("Excel sheet ({0}) could not found!", _sheetname);
                        return false;
                    }

                    // UsedRange is taken only when a sheet is named; in the default-sheet branch
                    // xlsRange keeps whatever value it held before.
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
                // Any COM or file error lands here, so the method reports failure instead of
                // throwing to the caller.
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }

            _status = "Success";
            return true;
        }
        /// <summary>
        /// Closes the workbook and Excel, then releases the COM wrappers so the hidden Excel
        /// process can exit. Any exception is turned into false plus a message, and the release
        /// steps after the failing line are then skipped.
        /// </summary>
        bool KillExcel(Microsoft.Office.Interop.Excel.Application _xlsapp, Microsoft.Office.Interop.Excel.Workbook _workbook, Microsoft.Office.Interop.Excel.Sheets _worksheets, out string _message)
        {
            try
            {
                // A workbook that failed to open is null and is not closed; DisplayAlerts is
                // turned off first so Close does not stop on a save prompt.
                if (_xlsapp != null)
                {
                    _xlsapp.DisplayAlerts = false;
                    if (_workbook != null) _workbook.Close();
                    _xlsapp.Workbooks.Close();
                    _xlsapp.Quit();
                }
                // Release runs from the innermost object out, sheets, then workbook, then
                // application, and IsComObject guards the call so a non-COM object is not passed
                // to FinalReleaseComObject.
                if (_worksheets != null && System.Runtime.InteropServices.Marshal.IsComObject(_worksheets)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_worksheets);
                if (_workbook != null && System.Runtime.InteropServices.Marshal.IsComObject(_workbook)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_workbook);
                if (_xlsapp != null && System.Runtime.InteropServices.Marshal.IsComObject(_xlsapp)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_xlsapp);

                _worksheets = null;
                _workbook = null;
                _xlsapp = null;

                // The collections let the runtime finalize any remaining interop wrappers still
                // referencing Excel, which would otherwise keep the process alive.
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
        /// Returns the next value of a counter stored under _appkey, wrapping back to "1" past
        /// _maxno; the stored value itself is not changed here. For example, with a stored value of
        /// "4" and _maxno 9 it returns "5".
        /// </summary>
        string GetAppSetting(string _appkey, int _maxno)
        {
            string sno = "1";

            string oldNo = System.Configuration.ConfigurationManager.AppSettings[_appkey];
            string message = string.Empty;

            if (clsCom.isNumeric(oldNo, false, out message))
            {
                int nextno = Convert.ToInt32(oldNo) + 1;
                // With a stored value of "9" and _maxno 9, nextno is 10, which is not less than
                // 10, so sno keeps its initial "1".
                if (nextno < (_maxno + 1))
                {
                    sno = nextno.ToString();
                }
            }
            else
            {
                // A missing or non-numeric stored value also restarts the counter at "1".
                sno = "1";
            }

            return sno;
        }
        /// <summary>
        /// Writes a value into the executable's config file. An empty or null _val skips the
        /// assignment, but the file is still saved.
        /// </summary>
        void SetAppSetting(string _appkey, string _val)
        {
            System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            if (!string.IsNullOrEmpty(_val))
            {
                // The key must already exist in appSettings, because the indexer returns null for
                // a missing key and the Value assignment then throws.
                config.AppSettings.Settings[_appkey].Value = _val;
            }

            config.Save(System.Configuration.ConfigurationSaveMode.Full);
            // Refreshing drops the cached section, so later ConfigurationManager.AppSettings
            // reads, such as in GetAppSetting, see the saved value.
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
        }
        /// <summary>
        /// Copies outputpath\filename.txt into the lib folder, runs the _createSum command through
        /// a batch file to write a checksummed copy into the out folder, then copies that result
        /// back over the original. Failures are reported through message rather than thrown, apart
        /// from what happens before the try block.
        /// </summary>
        void GenerateCrcCheckSum(string outputpath, string filename, string pin, out string message)
        {
            if (!Directory.Exists(outputpath))
            {
                Directory.CreateDirectory(outputpath);
            }

            if (!Directory.Exists(Path.Combine(Application.StartupPath, "out")))
            {
                Directory.CreateDirectory(Path.Combine(Application.StartupPath, "out"));
            }

            message = "";
            bool isDebug = false;
            // IsDebug is parsed before the try block, so a value other than True or False throws
            // to the caller instead of being reported through message.
            string flagDebug = GetAppSetting("IsDebug");

            if (!string.IsNullOrEmpty(flagDebug))
            {
                isDebug = Convert.ToBoolean(flagDebug);
            }

            filename = filename + ".txt";
            try
            {
                string preJar = Path.Combine(Application.StartupPath, "lib", "ext.jar");
                string inputFile = Path.Combine(outputpath, filename);
                string targetFile = Path.Combine(Application.StartupPath, "lib", filename);
                string outputFile = Path.Combine(Application.StartupPath, "out", filename);
                string batFile = Path.Combine(Application.StartupPath, "batchfile.bat");

                // If either the input file or lib\ext.jar is missing, nothing is run and message
                // stays empty.
                if ((File.Exists(inputFile)) && (File.Exists(preJar)))
                {
                    // Overwrite is allowed, so a copy left in lib by an earlier run does not stop
                    // this one.
                    File.Copy(inputFile, targetFile, true);

                    if (File.Exists(batFile)) File.Delete(batFile);

                    string cmdline = "@echo off" + Environment.NewLine;
                    // The PIN is the only argument passed through QuoteBatchArgument; the two
                    // paths are the lib and out copies relative to the application folder, and
                    // backslashes become forward slashes for the external helper.
                    cmdline += _createSum + @" " + Path.Combine("lib", filename).Replace(@"\", @"/") + " " + Path.Combine("out", filename).Replace(@"\", @"/") + " " + QuoteBatchArgument(pin) + Environment.NewLine;
                    // In debug mode the pause keeps the console open, and the visible window style
                    // below lets it be seen.
                    if (isDebug)
                    {
                        cmdline += "pause" + Environment.NewLine;
                    }

                    using (StreamWriter log = new StreamWriter(batFile, false))
                    {
                        log.Write(cmdline);
                        log.Flush();
                    }

                    ProcessStartInfo processInfo = new ProcessStartInfo();
                    // The lib and out paths in the batch file are relative, so the working
                    // directory is pinned to the application folder for the helper process.
                    processInfo.WorkingDirectory = Application.StartupPath;
                    processInfo.FileName = batFile;
                    processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    if (isDebug) processInfo.WindowStyle = ProcessWindowStyle.Normal;

                    // WaitForExit blocks the UI thread until the batch file ends, so the out file
                    // is only checked after the helper has finished.
                    Process process = Process.Start(processInfo);

                    process.WaitForExit();

                    if (File.Exists(outputFile))
                    {
                        // The helper's result replaces the original input file, so on success
                        // outputpath holds the checksummed version under the same name.
                        File.Copy(outputFile, inputFile, true);
                        File.Delete(outputFile);
                    }
                    else
                    {
                        message = "Checksum could not be generated for " + filename + ".";
                    }

                    // The lib copy and the batch file are deleted whether or not a checksum was
                    // produced, so each run starts clean.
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
        /// Wraps a value in double quotes for a batch command line. Embedded quotes are removed so
        /// the argument cannot close early, and each % is doubled so cmd does not expand it as a
        /// variable. For example, ab%c"d becomes "ab%%cd", and null becomes "".
        /// </summary>
        static string QuoteBatchArgument(string value)
        {
            return "\"" + (value ?? "").Replace("\"", "").Replace("%", "%%") + "\"";
        }


        /// <summary>
        /// Keeps only whole-number text: text that does not parse as an int (including empty, "12a"
        /// or a value beyond the int range) is cleared, and valid text such as "42" or "-5" sends
        /// focus to the next box.
        /// </summary>
        private static void CheckDigitAndGoNext(TextBox txtbox1)
        {
            int result = 0;
            if (int.TryParse(txtbox1.Text, out result) == false)
            {
                txtbox1.Text = "";
            }
            else
            {
                GoToNextControl(txtbox1.Parent, txtbox1, true);
            }
        }

        /// <summary>
        /// Moves focus to the control whose TabIndex is exactly one higher and whose runtime type
        /// matches the current control; with nextcontrol false it does nothing.
        /// </summary>
        static void GoToNextControl(Control form, Control currentcontrol, bool nextcontrol = false)
        {
            if (nextcontrol == false) return;

            int tabIndex = currentcontrol.TabIndex + 1;
            Type nametype = currentcontrol.GetType();

            // Only direct children of the given parent are searched, not nested containers. If a
            // TextBox has TabIndex 3, a Button at TabIndex 4 is skipped and focus stays put unless
            // a TextBox also has TabIndex 4.
            foreach (Control c in form.Controls)
            {
                if (c.TabIndex != tabIndex) continue;
                if ((c.TabIndex == tabIndex) && (c.GetType() == nametype))
                {
                    c.Focus();
                    break;
                }
            }
        }
        /// <summary>
        /// Returns the raw appSettings value, or null when the key is absent.
        /// </summary>
        string GetAppSetting(string _appkey)
        {
            return System.Configuration.ConfigurationManager.AppSettings[_appkey];
        }
        /// <summary>
        /// Returns the 54 column names in a fixed order; callers that index by position depend on
        /// this order.
        /// </summary>
        List<string> InitDataTableColumn()
        {
            List<string> fieldname = new List<string>();

            fieldname.Add("RECORDTYPE");
            fieldname.Add("CURRENCY");
            fieldname.Add("REMITAMT");
            fieldname.Add("BENEACC");
            fieldname.Add("BENENAME");
            fieldname.Add("BENEADD1");
            fieldname.Add("BENEADD2");
            fieldname.Add("BENEADD3");
            fieldname.Add("BENCOUNTRY");
            fieldname.Add("BENEID");
            fieldname.Add("BENERES");
            fieldname.Add("CHARGEDETAIL");
            fieldname.Add("RATETYPE");
            fieldname.Add("PAYPURPOSE");
            fieldname.Add("BENEBANK");
            fieldname.Add("BENEBANKADD1");
            fieldname.Add("BENEBANKADD2");
            fieldname.Add("BENEBANKADD3");
            fieldname.Add("BENBANKCOUNTRY");
            fieldname.Add("BENEBANKSWIFT");
            fieldname.Add("CONTRACT1");
            fieldname.Add("CONTRACT2");
            fieldname.Add("CONTRACT3");
            fieldname.Add("CONTRACT4");
            fieldname.Add("CONTRACT5");
            fieldname.Add("BUYAMOUNT1");
            fieldname.Add("BUYAMOUNT2");
            fieldname.Add("BUYAMOUNT3");
            fieldname.Add("BUYAMOUNT4");
            fieldname.Add("BUYAMOUNT5");
            fieldname.Add("BUYRATE1");
            fieldname.Add("BUYRATE2");
            fieldname.Add("BUYRATE3");
            fieldname.Add("BUYRATE4");
            fieldname.Add("BUYRATE5");
            fieldname.Add("DEALERNAME");
            fieldname.Add("REMARK1");
            fieldname.Add("REMARK2");
            fieldname.Add("REMARK3");
            fieldname.Add("REMARK4");
            fieldname.Add("BENECONTACT");
            fieldname.Add("BENEEMAIL");
            fieldname.Add("CUSTREF");
            fieldname.Add("TTSTATUS");
            fieldname.Add("TTREMARK");
            fieldname.Add("TTEXRATE");
            fieldname.Add("LOCALAMOUNT");
            fieldname.Add("BNMAPPOVALREF");
            fieldname.Add("INTBANKSWIFTCODE");
            fieldname.Add("NCCVALUE");
            fieldname.Add("PAYDETAIL1");
            fieldname.Add("PAYDETAIL2");
            fieldname.Add("PAYDETAIL3");
            fieldname.Add("FILLER");

            return fieldname;
        }
        /// <summary>
        /// Builds six header field rules from the first six entries of each list, so all three
        /// lists need at least six items or indexing throws. The Index values run from 1 to 6, one
        /// ahead of the list positions used.
        /// </summary>
        List<FieldInfoValidation> InitFieldInfoHeader(List<string> fieldname, List<int> fieldlength, List<string> fieldvalue)
        {

            List<FieldInfoValidation> listheader = new List<FieldInfoValidation>();

            // Only entries 1, 2 and 5 are marked mandatory; every entry is validated and
            // length-checked, none is truncated, and the NUMERIC entries carry DataFormat "-1".
            listheader.Add(new FieldInfoValidation()
            {
                FieldName = fieldname[0],
                Value = fieldvalue[0],
                FieldLength = fieldlength[0],
                Validate = true,
                MandatoryCheck = true,
                PositiveOnly = false,
                NeedFormat = true,
                NeedConvert = false,
                ValidateLength = true,
                Truncate = false,
                Index = 1,
                DataType = "ALPHANUMERIC",
                DataFormat = "NONE",
                RegexPattern = "NONE",
                RefName = "CompanyName",
            });

            listheader.Add(new FieldInfoValidation()
            {
                FieldName = fieldname[1],
                Value = fieldvalue[1],
                FieldLength = fieldlength[1],
                Validate = true,
                MandatoryCheck = true,
                PositiveOnly = false,
                NeedFormat = true,
                NeedConvert = false,
                ValidateLength = true,
                Truncate = false,
                Index = 2,
                DataType = "NUMERIC",
                DataFormat = "-1",
                RegexPattern = "NONE",
                RefName = "BulkTTOrgCode",
            });

            listheader.Add(new FieldInfoValidation() { FieldName = fieldname[2], Value = fieldvalue[2], FieldLength = fieldlength[2], Validate = true, MandatoryCheck = false, PositiveOnly = false, NeedFormat = true, NeedConvert = false, ValidateLength = true, Truncate = false, Index = 3, DataType = "ALPHANUMERIC", DataFormat = "NONE", RegexPattern = "NONE", RefName = "BulkTTAccountName", });
            listheader.Add(new FieldInfoValidation() { FieldName = fieldname[3], Value = fieldvalue[3], FieldLength = fieldlength[3], Validate = true, MandatoryCheck = false, PositiveOnly = false, NeedFormat = true, NeedConvert = false, ValidateLength = true, Truncate = false, Index = 4, DataType = "NUMERIC", DataFormat = "-1", RegexPattern = "NONE", RefName = "BulkTTAccountNo", });

            listheader.Add(new FieldInfoValidation() { FieldName = fieldname[4], Value = fieldvalue[4], FieldLength = fieldlength[4], Validate = true, MandatoryCheck = true, PositiveOnly = false, NeedFormat = true, NeedConvert = false, ValidateLength = true, Truncate = false, Index = 5, DataType = "ALPHANUMERIC", DataFormat = "NONE", RegexPattern = "NONE", RefName = "BulkTTContactName", });
            listheader.Add(new FieldInfoValidation() { FieldName = fieldname[5], Value = fieldvalue[5], FieldLength = fieldlength[5], Validate = true, MandatoryCheck = false, PositiveOnly = false, NeedFormat = true, NeedConvert = false, ValidateLength = true, Truncate = false, Index = 6, DataType = "NUMERIC", DataFormat = "-1", RegexPattern = "NONE", RefName = "BulkTTContactNumber", });


            return listheader;
        }
    }
}
