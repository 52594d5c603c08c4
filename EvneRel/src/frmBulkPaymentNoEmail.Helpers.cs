/*
 * Helpers for a form that reads a bulk payment workbook through Excel interop and turns it into a
 * text upload file. ExcelStartUp stores the Excel application, workbook, sheets, chosen sheet and
 * used range in form fields, and KillExcel closes and releases those objects afterwards, so the
 * two calls bracket any reading of the sheet. Row checks such as CheckBMNCode test values against
 * the dtBNM table, and errorMessageExcel collects failures in the shared strErr buffer. OutputLog
 * later writes that buffer to a log and clears it. CreateOutputFile writes the upload file, and
 * GenerateCrcCheckSum then rewrites that file through an external batch step.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EvneRel
{
	using System;
	using System.Windows.Forms;
	using System.Text;
	using System.IO;
	using System.Data.SqlClient;
	using System.Diagnostics;
	using System.Configuration;

public partial class frmBulkPaymentNoEmail : System.Windows.Forms.Form
{
    /// <summary>
    /// Folder passed to OutputLog. Each log file lands inside it as "Log" plus the file name, so a
    /// name of "ABC" gives &lt;startup&gt;\Log\LogABC.txt.
    /// </summary>
    private static string LogPath = Application.StartupPath + "\\Log";

    private static int ExcelColumnCount = 7;

    /// <summary>
    /// Used in comboCompanyCode_SelectedIndexChanged as the minimum size of the GetCompanyCode
    /// list: a company name plus at least one ORGCODE, so that index 1 can be read.
    /// </summary>
    private static int ExcelCompanyColumn = 2;

    private static int ExcelBNMColumn = 2;

    private static string sheetname = "Bulk Payments - Without Email";

    /// <summary>
    /// Turning off DisplayAlerts first stops Excel from raising prompts while the workbook and
    /// application close. The COM wrappers are then released in order: sheets, then workbook, then
    /// application. Returns false with the exception text if any step throws.
    /// </summary>
    private bool KillExcel(
        Microsoft.Office.Interop.Excel.Application _xlsapp,
        Microsoft.Office.Interop.Excel.Workbook _workbook,
        Microsoft.Office.Interop.Excel.Sheets _worksheets,
        out string _message)
    {
        try
        {
            if (_xlsapp != null)
            {
                _xlsapp.DisplayAlerts = false;
                if (_workbook != null)
                    _workbook.Close(null, null, null);
                _xlsapp.Workbooks.Close();
                _xlsapp.Quit();
            }

            if (_worksheets != null && System.Runtime.InteropServices.Marshal.IsComObject(_worksheets))
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_worksheets);

            if (_workbook != null && System.Runtime.InteropServices.Marshal.IsComObject(_workbook))
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_workbook);

            if (_xlsapp != null && System.Runtime.InteropServices.Marshal.IsComObject(_xlsapp))
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_xlsapp);

            _worksheets = null;
            _workbook = null;
            _xlsapp = null;
            // Two collections are run so that runtime callable wrappers no longer referenced can
            // be finalized and Excel can exit.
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
    /// Null or empty input fails before any lookup. Otherwise the code succeeds when at least one
    /// dtBNM row matches, so duplicate rows in the table still pass.
    /// </summary>
    private bool CheckBMNCode(string _value, out string _message)
    {
        _message = "Success";
        if (string.IsNullOrEmpty(_value))
        {
            _message = "Empty or null value.";
            return false;
        }
        else
        {
            // Single quotes are doubled so the value stays one filter literal. For example O'NEIL
            // becomes BNMCODE = 'O''NEIL'.
            DataRow[] rowBNM = this.dtBNM.Select("BNMCODE = '" + SQLEncode(_value) + "'", "");
            if (rowBNM.Length == 0)
            {
                _message = "Not valid BNM Code";
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Adds three lines to strErr: a time stamp with file, sheet and line; then the error number
    /// padded to five characters followed by the message, such as "3    Not valid BNM Code"; then a
    /// blank line. Nothing is written to disk until OutputLog runs.
    /// </summary>
    private void errorMessageExcel(string _errCount, string _file, string _sheet, string _LineCount, string _strMessage)
    {
        strErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss")
                        + " File :" + _file + ", Sheet :" + _sheet + ", line " + _LineCount);
        strErr.AppendLine(_errCount.PadRight(5) + _strMessage);
        strErr.AppendLine(string.Empty);
    }

    private void OutputLog(string _logpath, string _fileName)
    {
        if (!Directory.Exists(_logpath))
        {
            Directory.CreateDirectory(_logpath);
        }

        // Opened in append mode, so repeated runs with the same file name add new blocks to one
        // log.
        using (StreamWriter sw = new StreamWriter(_logpath + "\\Log" + _fileName + ".txt", true))
        {
            sw.WriteLine("Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));
            sw.WriteLine("".PadRight(70, '-'));
            sw.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
            sw.WriteLine("".PadRight(70, '-'));
            sw.WriteLine();

            if (strErr.Length > 0)
            {
                sw.Write(strErr.ToString());
                // Clearing the buffer here keeps errors from one run out of the next log.
                strErr.Clear();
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
    /// Creates the folder if needed and overwrites any existing file. Header and footer each get a
    /// line break, while the detail is written as is, so its own line breaks must come from the
    /// builder. A null part is skipped. Returns false with the exception text on failure.
    /// </summary>
    private bool CreateOutputFile(
        string _outputpath,
        string _filename,
        string _header,
        StringBuilder _detail,
        string _footer,
        out string _message)
    {
        _message = "success";
        string strExt = ".txt";

        try
        {
            if (!Directory.Exists(_outputpath))
            {
                Directory.CreateDirectory(_outputpath);
            }

            using (StreamWriter sw = new StreamWriter(_outputpath + "\\" + _filename + strExt, false))
            {
                if (_header != null)
                {
                    sw.WriteLine(_header);
                }
                if (_detail != null)
                {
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

    /// <summary>
    /// Each character in the list is replaced in turn. For example "a/b\c" with '/' and '\' mapped
    /// to '_' gives "a_b_c". A null or empty value comes back unchanged.
    /// </summary>
    private string ReplaceSpecialCharacter(string _val, char[] _oldchars, char _newchar)
    {
        if (!string.IsNullOrEmpty(_val))
        {
            if (_oldchars.Length != 0)
            {
                foreach (char _oldchar in _oldchars)
                {
                    _val = _val.Replace(_oldchar, _newchar);
                }
            }
        }

        return _val;
    }

    /// <summary>
    /// Doubles single quotes so a value can sit inside a quoted DataTable.Select literal.
    /// </summary>
    private string SQLEncode(string _val)
    {
        if (!string.IsNullOrEmpty(_val))
        {
            return _val.Replace("'", "''");
        }
        else
        {
            return _val;
        }
    }

    /// <summary>
    /// WinForms labels treat a single &amp; as a mnemonic marker. Doubling it makes "A&amp;B"
    /// display literally instead of underlining B.
    /// </summary>
    private string UIEncode(string _val)
    {
        if (!string.IsNullOrEmpty(_val))
        {
            return _val.Replace("&", "&&");
        }
        else
        {
            return _val;
        }
    }

    private void cmdClose_Click(object sender, EventArgs e)
    {
        // Opens a fresh main page as a maximized child of the same MDI parent, and records its
        // lowercase name in frmMenu.frmLoaded.
        frmMainPage mainPage = new frmMainPage();

        frmMenu.frmLoaded = mainPage.Name.ToLower();
        mainPage.MdiParent = this.MdiParent;
        mainPage.ControlBox = false;
        mainPage.MaximizeBox = false;
        mainPage.MinimizeBox = false;
        mainPage.WindowState = FormWindowState.Maximized;
        mainPage.Show();
    }


    private void comboCompanyCode_SelectedIndexChanged(object sender, EventArgs e)
    {
        List<string> compList = this.GetCompanyCode();
        // The list holds the name first and then one ORGCODE per matching row, so index 1 is the
        // first code. A company with no rows gives an empty list, and the label is then left as it
        // was.
        if (!(compList.Count < ExcelCompanyColumn))
        {
            lblOrgCode.Text = compList[1];
        }

        // Generation is enabled only once an output path and an input file are also set.
        if (!string.IsNullOrEmpty(txtOutputPath.Text) && !string.IsNullOrEmpty(txtInputFile.Text))
        {
            cmdGenerate.Enabled = true;
        }
    }

    private List<string> GetCompanyCode()
    {
        List<string> compList = new List<string>();
        // Items are expected to read like "Acme (A1)". The name is the text before the last " (",
        // which here is "Acme". Without " (" LastIndexOf returns -1 and Substring throws.
        string selectedVal = comboCompanyCode.SelectedItem.ToString();
        string _CompName = selectedVal.Substring(0, selectedVal.LastIndexOf(" ("));
        string _CompCode = string.Empty;

        if (!string.IsNullOrEmpty(_CompName))
        {
            DataRow[] rowCompany = this.dtCompany.Select("COMPNAME = '" + SQLEncode(_CompName) + "'");

            if (rowCompany.Length != 0)
            {
                compList.Add(_CompName);
                // Every row with that name adds its ORGCODE, so duplicate names give more than two
                // entries.
                foreach (DataRow row in rowCompany)
                {
                    _CompCode = row["ORGCODE"].ToString();
                    compList.Add(_CompCode);
                }
            }
        }
        return compList;
    }

    /// <summary>
    /// Starts a hidden Excel instance and either opens the named workbook or adds a new one with a
    /// single sheet. On any failure the objects already created stay in the fields, ready for
    /// KillExcel.
    /// </summary>
    private bool ExcelStartUp(string _filename, string _sheetname, out string _status)
    {
        try
        {
            xlsApp = new Microsoft.Office.Interop.Excel.Application();
            if (this.xlsApp == null)
            {
                _status = "EXCEL could not be started. Check that your office installation and project references are correct.";
                return false;
            }

            xlsApp.Visible = false;
            this.xlsWB = null;

            if (!string.IsNullOrEmpty(_filename))
            {
                this.xlsWB = this.xlsApp.Workbooks.Open(_filename, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            else
            {
                this.xlsWB = this.xlsApp.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
            }

            if (this.xlsWB == null)
            {
                _status = "Excel file could not found!";
                return false;
            }

            this.thisSheet = null;
            xlsWSs = this.xlsWB.Worksheets;
            if (!string.IsNullOrEmpty(_sheetname))
            {
                // The name match is an exact, case-sensitive string comparison.
                foreach (Microsoft.Office.Interop.Excel.Worksheet sheet in xlsWSs)
                {
                    if (sheet.Name == _sheetname)
                    {
                        this.thisSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlsWSs[_sheetname];
                    }
                }

                if (this.thisSheet == null)
                {
                    _status = string.Format("Excel sheet ({0}) could not found!", _sheetname);
                    return false;
                }

                // UsedRange is captured only when a sheet name is given. The first-sheet branch
                // below leaves xlsRange as it was.
                this.xlsRange = this.thisSheet.UsedRange;
            }
            else
            {
                // Worksheet indexes are 1-based, so this is the first sheet.
                this.thisSheet = ((Microsoft.Office.Interop.Excel.Worksheet)this.xlsWB.Worksheets[1]);
                if (this.thisSheet == null)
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
    /// Sends the saved upload file through the external checksum tool and writes the result
    /// back over it. Its files are kept under the application folder, which is also the batch
    /// file's working directory, so the tool's relative lib/ext.jar classpath resolves there. On
    /// failure message holds the exception text; if the file or lib\ext.jar is missing it stays
    /// empty and nothing is changed.
    /// </summary>
    private void GenerateCrcCheckSum(string outputpath, string filename, string pin, out string message)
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
        var isDebug = false;
        // A missing key leaves debug off. The value is parsed before the try block, so text other
        // than true or false makes Convert.ToBoolean throw a FormatException to the caller.
        var appSetting = GetAppSetting("IsDebug");
        if (!string.IsNullOrEmpty(appSetting))
        {
            isDebug = Convert.ToBoolean(appSetting);
        }
        // Matches the ".txt" extension that CreateOutputFile appends to the same name.
        filename += ".txt";
        try
        {
            string preJar = Path.Combine(Application.StartupPath, "lib", "ext.jar");
            string inputFile = Path.Combine(outputpath, filename);
            string targetFile = Path.Combine(Application.StartupPath, "lib", filename);
            string outputFile = Path.Combine(Application.StartupPath, "out", filename);
            string batFile = Path.Combine(Application.StartupPath, "batchfile.bat");
            if (File.Exists(inputFile) && File.Exists(preJar))
            {
                // A copy is placed in lib so the tool works on that copy, and the original is
                // untouched until a result exists.
                File.Copy(inputFile, targetFile, true);
                if (File.Exists(batFile))
                {
                    File.Delete(batFile);
                }
                string cmdline = "@echo off" + Environment.NewLine;
                // The command text held in _createSum is followed by the source path, the result
                // path and the pin, each quoted. The paths have their backslashes turned into
                // forward slashes.
                cmdline = cmdline + _createSum + " \"" + targetFile.Replace("\\", "/") + "\" \"" + outputFile.Replace("\\", "/") + "\" \"" + pin + "\"" + Environment.NewLine;
                if (isDebug)
                {
                    // In debug mode a pause keeps the console open until a key is pressed, and the
                    // window is shown instead of hidden.
                    cmdline = cmdline + "pause" + Environment.NewLine;
                }
                using (var streamWriter = new StreamWriter(batFile, false))
                {
                    streamWriter.Write(cmdline);
                    streamWriter.Flush();
                }
                var processInfo = new ProcessStartInfo();
                processInfo.WorkingDirectory = Application.StartupPath;
                processInfo.FileName = batFile;
                processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                if (isDebug)
                {
                    processInfo.WindowStyle = ProcessWindowStyle.Normal;
                }
                Process process = Process.Start(processInfo);
                // Blocks the form's thread until the batch file exits. With the debug pause, that
                // means until someone presses a key.
                process.WaitForExit();
                // The original upload file is replaced only when the tool produced a result.
                // Either way the temporary copy and the batch file are removed.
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
