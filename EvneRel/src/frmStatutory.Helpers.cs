/*
 * Helpers for a Windows Forms statutory screen: they look up the selected company in dtCompany,
 * build an employer-code label from the EPF, SOCSO, LHDN and ZAKAT check boxes, and keep
 * per-company monthly sequence numbers in CompanySeq.txt through the dtCompSeq table. SetOrgCode
 * rebuilds dtCompSeq and reloads the file before GetEPFInfo reads it. AddEPFInfo and SetEPFInfo
 * change the table and write it back. Both lookups depend on comboCompanyCode's selected text and
 * dtpPaymentDate's month. Other helpers clean up Excel COM objects, run an external checksum
 * command through a generated batch file, and move focus between digit boxes.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmStatutory : Form
    {
        /// <summary>
        /// Returns true with "Success" when cleanup finishes, or false with "Unexpected Error: "
        /// plus the exception text if any step throws. Null arguments are skipped.
        /// </summary>
        private bool KillExcel(Microsoft.Office.Interop.Excel.Application _xlsapp
            , Microsoft.Office.Interop.Excel.Workbook _workbook
            , Microsoft.Office.Interop.Excel.Sheets _worksheets, out string _message)
        {
            try
            {
                //Clean up XLS workbooks
                if (_xlsapp != null)
                {
                    // Turning alerts off lets Close and Quit run without Excel asking to save
                    // changes.
                    _xlsapp.DisplayAlerts = false;
                    // A workbook that never opened is null and is not closed.
                    if (_workbook != null) _workbook.Close();
                    // Also closes any other workbooks still open in this Excel instance before the
                    // application quits.
                    _xlsapp.Workbooks.Close();
                    _xlsapp.Quit();
                }
                //Clean up the unmanaged COM resources within excel file/process

                if (_worksheets != null)
                    if (Marshal.IsComObject(_worksheets)) Marshal.FinalReleaseComObject(_worksheets);
                if (_workbook != null)
                    if (Marshal.IsComObject(_workbook)) Marshal.FinalReleaseComObject(_workbook);
                if (_xlsapp != null)
                    if (Marshal.IsComObject(_xlsapp)) Marshal.FinalReleaseComObject(_xlsapp);
                _worksheets = null;
                _workbook = null;
                _xlsapp = null;
                //Force garbadge collection
                GC.Collect();
                GC.Collect();

                _message = "Success";
                return true;
            }
            catch (System.Exception ex)
            {
                _message = "Unexpected Error: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns every column of the dtCompany row whose COMPNAME equals the selected combo text,
        /// as strings in column order. The list is empty when no row matches. SelectedItem must be
        /// non-null or ToString throws.
        /// </summary>
        private List<string> GetCompanyCode()
        {
            List<string> result = new List<string>();
            string val = comboCompanyCode.SelectedItem.ToString();
            if (!string.IsNullOrEmpty(val))
            {
                // Quotes are doubled so a name like O'Neil becomes 'O''Neil' inside the filter
                // expression.
                DataRow[] foundRows = dtCompany.Select("COMPNAME = '" + SQLEncode(val) + "'");

                if (foundRows.Length != 0)
                {
                    foreach (var item in foundRows)
                    {
                        // The list is recreated for each matching row, so when several rows match
                        // only the last one's values are returned.
                        result = new List<string>();

                        for (int i = 0; i < dtCompany.Columns.Count; i++)
                        {
                            result.Add(item[i].ToString());
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces each character in _oldchars with _newchar. For example, "a/b\c" with { '/',
        /// '\\' } and '_' gives "a_b_c". Null or empty input is returned unchanged.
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
        /// Doubles single quotes for DataTable filter strings, so "O'Neil" becomes "O''Neil". Null
        /// and empty pass through.
        /// </summary>
        private string SQLEncode(string _val)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                return _val.Replace("'", "''");
            }
            return _val;
        }

        /// <summary>
        /// WinForms labels treat a single &amp; as a mnemonic prefix. Doubling it, as in "R&amp;D"
        /// becoming "R&amp;&amp;D", shows a literal ampersand.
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
        /// All six txtFCP boxes share CheckDigitAndGoNext: non-numeric text is cleared, and a
        /// number moves focus to the next box.
        /// </summary>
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
        /// Opens a new main page as a maximized MDI child of the same parent, without control-box
        /// buttons. Its lowercase form name is recorded in frmMenu.frmLoaded.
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
        /// Each of the four check boxes recomputes the label and the EPF sequence when toggled.
        /// </summary>
        private void chk1EPF_CheckedChanged(object sender, EventArgs e)
        {
            SetOrgCode();
        }

        private void chk2SOCSO_CheckedChanged(object sender, EventArgs e)
        {
            SetOrgCode();
        }

        private void chk3LHDN_CheckedChanged(object sender, EventArgs e)
        {
            SetOrgCode();
        }

        private void chk4ZAKAT_CheckedChanged(object sender, EventArgs e)
        {
            SetOrgCode();
        }

        /// <summary>
        /// Rebuilds dtCompSeq from CompanySeq.txt on every call, so the sequence reflects the file
        /// rather than earlier in-memory edits. The ret indices 1, 3, 6 and 8 follow dtCompany's
        /// column order. When the matching box is checked, ret must hold at least that many entries
        /// or indexing throws.
        /// </summary>
        private void SetOrgCode()
        {
            var ret = GetCompanyCode();

            if (comboCompanyCode.SelectedIndex > -1)
            {
                // These four columns must exist before LoadEPFInfo fills rows, since it writes by
                // position 0 to 3.
                dtCompSeq = new DataTable();
                dtCompSeq.Columns.Add("NO");
                dtCompSeq.Columns.Add("CONAME");
                dtCompSeq.Columns.Add("MONTH");
                dtCompSeq.Columns.Add("SEQNO");

                LoadEPFInfo();

                lblOrgCode.Text = string.Empty;

                string _orgCode = string.Empty;
                if (chk1EPF.Checked)
                {
                    _orgCode += ", EPF Employer No: " + ret[3];

                    int _no = 0;
                    List<string> list = GetEPFInfo();
                    int _index = -1;
                    if (list.Count > 0)
                    {
                        // list holds NO, CONAME, MONTH and SEQNO of the first matching record.
                        // _index stays -1 when the company has no record for the chosen month.
                        _index = Convert.ToInt32(list[0]);
                        if (dtpPaymentDate.Value.ToString("MMyyyy") == list[2])
                        {
                            // Next number after the stored one. A stored 5 gives "05" then 6,
                            // shown as "06". A stored 99 gives 100, and anything above 99 restarts
                            // at 0. With no record the box shows "00".
                            _no = Convert.ToInt32(list[3]);
                            if (_no > 99) { _no = 0; }
                            else
                            {
                                _no++;
                            }
                        }
                    }

                    txtSequenceNo.Text = _no.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
                    // The row number from LoadEPFInfo, kept so the record can be found again. It
                    // is -1 when none exists.
                    txtEPFIndex.Text = _index.ToString(CultureInfo.InvariantCulture);
                }

                if (chk2SOCSO.Checked)
                {
                    _orgCode += ", SOCSO Employer Code: " + ret[6];
                }
                if (chk3LHDN.Checked)
                {
                    _orgCode += ", LHDN Employer No: " + ret[1];
                }
                if (chk4ZAKAT.Checked)
                {
                    _orgCode += ", ZAKAT EmployerRef: " + ret[8];
                }
                if (!string.IsNullOrEmpty(_orgCode))
                {
                    lblOrgCode.Text = _orgCode.Substring(1).Trim();
                }
            }
        }

        /// <summary>
        /// Returns false only when a record exists for this company and month and the typed number
        /// is not above the stored one. With stored 3, typing 3 fails and typing 4 passes.
        /// Non-numeric text in txtSequenceNo makes Convert.ToInt32 throw.
        /// </summary>
        private bool CheckSequenceNo()
        {

            var list = GetEPFInfo();
            if (list.Count > 0)
            {
                if (dtpPaymentDate.Value.ToString("MMyyyy") == list[2])
                {
                    if (!(Convert.ToInt32(txtSequenceNo.Text) > Convert.ToInt32(list[3])))
                    { return false; }
                }
            }
            return true;
        }

        /// <summary>
        /// EPF fields are editable only while a company is selected.
        /// </summary>
        private void EPFEnabled()
        {
            if (comboCompanyCode.SelectedIndex > -1)
            {
                cmbStateCode.Enabled = true;
                comboEPFTesting.Enabled = true;
                comboPaymentIndicator.Enabled = true;
                txtSequenceNo.Enabled = true;
            }
            else
            {
                cmbStateCode.Enabled = false;
                comboEPFTesting.Enabled = false;
                comboPaymentIndicator.Enabled = false;
                txtSequenceNo.Enabled = false;
            }
        }

        /// <summary>
        /// The four org check boxes follow the same rule as the EPF fields.
        /// </summary>
        private void checkBoxEnabled()
        {
            if (comboCompanyCode.SelectedIndex > -1)
            {
                chk1EPF.Enabled = true;
                chk2SOCSO.Enabled = true;
                chk3LHDN.Enabled = true;
                chk4ZAKAT.Enabled = true;
            }
            else
            {
                chk1EPF.Enabled = false;
                chk2SOCSO.Enabled = false;
                chk3LHDN.Enabled = false;
                chk4ZAKAT.Enabled = false;
            }
        }

        /// <summary>
        /// Reads pipe-separated CONAME|MONTH|SEQNO lines, with MONTH in the MMyyyy form of
        /// dtpPaymentDate. Lines without exactly three fields are skipped. NO is a 1-based count of
        /// kept lines only. A missing file leaves the table empty.
        /// </summary>
        private void LoadEPFInfo()
        {
            int _no = 0;
            string _filename = Path.Combine(Application.StartupPath, "CompanySeq.txt");
            if (File.Exists(_filename))
            {
                using (StreamReader sr = new StreamReader(_filename))
                {
                    while (!sr.EndOfStream)
                    {
                        string _line = sr.ReadLine();
                        string[] _arr = _line.Split('|');
                        if (_arr.Length == 3)
                        {
                            _no++;
                            var row = dtCompSeq.NewRow();
                            row[0] = _no.ToString();
                            for (int i = 0; i < _arr.Length; i++)
                            {
                                row[i + 1] = _arr[i];
                            }
                            dtCompSeq.Rows.Add(row);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts by company name, then replaces dtCompSeq with the sorted copy from ToTable. The
        /// file is deleted and rewritten without the NO column, which LoadEPFInfo renumbers on the
        /// next load.
        /// </summary>
        private void SetEPFInfo()
        {
            string _filename = Path.Combine(Application.StartupPath, "CompanySeq.txt");

            dtCompSeq.DefaultView.Sort = "CONAME ASC";
            dtCompSeq = dtCompSeq.DefaultView.ToTable();

            if (File.Exists(_filename)) { File.Delete(_filename); }
            using (StreamWriter sw = new StreamWriter(_filename))
            {
                for (int i = 0; i < dtCompSeq.Rows.Count; i++)
                {
                    var _dr = dtCompSeq.Rows[i];
                    string val = string.Empty;
                    // Only a table with the expected four columns is written. Otherwise the file
                    // is recreated empty.
                    if (dtCompSeq.Columns.Count == 4)
                    {
                        val = _dr[1]?.ToString() + "|"
                        + _dr[2]?.ToString() + "|"
                        + _dr[3]?.ToString();

                        sw.WriteLine(val);
                    }
                }
            }
        }

        /// <summary>
        /// Expects exactly four values in column order NO, CONAME, MONTH, SEQNO. Any other count is
        /// ignored. The row stays in memory until SetEPFInfo saves it.
        /// </summary>
        private void AddEPFInfo(List<string> _val)
        {
            if (_val.Count == 4)
            {
                var dr = dtCompSeq.NewRow();
                for (int i = 0; i < _val.Count; i++)
                {
                    dr[i] = _val[i];
                }
                dtCompSeq.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Filters by company name and the picker's MMyyyy month. Each matching row appends its
        /// four fields, so callers read the first row's values at indices 0 to 3. The list is empty
        /// when nothing matches.
        /// </summary>
        private List<string> GetEPFInfo()
        {
            List<string> result = new List<string>();
            string _val = comboCompanyCode.SelectedItem.ToString();
            string _month = dtpPaymentDate.Value.ToString("MMyyyy");
            if (!string.IsNullOrEmpty(_val))
            {
                DataRow[] foundRows = dtCompSeq.Select("CONAME = '" + SQLEncode(_val)
                    + "' AND MONTH = '" + SQLEncode(_month) + "'");

                if (foundRows.Length != 0)
                {
                    foreach (var item in foundRows)
                    {
                        result.Add(item["NO"].ToString());
                        result.Add(item["CONAME"].ToString());
                        result.Add(item["MONTH"].ToString());
                        result.Add(item["SEQNO"].ToString());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Enables the controls first, then rebuilds the label and sequence only when an item is
        /// actually selected.
        /// </summary>
        private void comboCompanyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkBoxEnabled();
            EPFEnabled();

            if (comboCompanyCode.SelectedIndex > -1)
                SetOrgCode();
        }

        /// <summary>
        /// Copies outputpath/filename.txt into lib and writes a batch file that runs _createSum on
        /// it with the pin. It runs the batch from the startup folder and waits, then copies the
        /// produced file back over the input. message stays empty on success or when the input or
        /// lib\ext.jar is missing.
        /// </summary>
        private void GenerateCrcCheckSum(string outputpath, string filename, string pin, out string message)
        {
            // Create outpath dir if not there
            if (!Directory.Exists(outputpath))
            {
                Directory.CreateDirectory(outputpath);
            }

            // Create out dir if not there
            if (!Directory.Exists("out"))
            {
                Directory.CreateDirectory("out");
            }

            message = "";
            bool isDebug = false;
            // Read before the try block, so an IsDebug value that Convert.ToBoolean rejects throws
            // to the caller.
            string flagDebug = GetAppSetting("IsDebug");
            if (!string.IsNullOrEmpty(flagDebug))
            {
                isDebug = Convert.ToBoolean(flagDebug);
            }

            // Callers pass the name without extension, for example "Employer File" becomes
            // "Employer File.txt".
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
                    if (File.Exists(batFile)) File.Delete(batFile);

                    // create dynamic bat file
                    String cmdline = "@echo off" + Environment.NewLine;
                    // Backslashes become forward slashes, and each argument is wrapped by
                    // QuoteArgument before it reaches the batch line.
                    cmdline += _createSum + " " + QuoteArgument(targetFile.Replace("\\", "/")) + " " + QuoteArgument(outputFile.Replace("\\", "/")) + " " + QuoteArgument(pin) + Environment.NewLine;

                    // Debug mode adds a pause and a visible window so the tool's console output
                    // stays on screen.
                    if (isDebug)
                    {
                        cmdline += "pause" + Environment.NewLine;
                    }

                    // write bat
                    using (StreamWriter sw2 = new StreamWriter(batFile, false))
                    {
                        sw2.Write(cmdline);
                        sw2.Flush();
                    }

                    // Use ProcessStartInfo class
                    var processInfo = new ProcessStartInfo();
                    processInfo.WorkingDirectory = Application.StartupPath;
                    processInfo.FileName = batFile;
                    processInfo.WindowStyle = ProcessWindowStyle.Hidden;

                    // run cmd
                    // sample:    lib\ext.jar "Employer File.txt" out/outnew.txt 123456 
                    if (isDebug) processInfo.WindowStyle = ProcessWindowStyle.Normal;
                    Process process = System.Diagnostics.Process.Start(processInfo);
                    // Blocks the UI thread until the batch and the tool exit.
                    process.WaitForExit();


                    // move out file to path and delete temp file
                    if (File.Exists(outputFile))
                    {
                        // The original file is only overwritten when the tool produced output;
                        // otherwise inputFile is left unchanged and the temp copy is still removed.
                        File.Copy(outputFile, inputFile, true);
                        File.Delete(outputFile);
                    }
                    // The temporary copy in lib and the batch file are removed whether or not
                    // output was produced.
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
        /// Strips double quotes, percent signs and line breaks, which in a batch file would close
        /// the quoted argument, start variable expansion or begin a new command. It then wraps the
        /// value in quotes. A pin of 12%3 becomes "123", and null becomes "".
        /// </summary>
        private static string QuoteArgument(string _val)
        {
            string _safe = (_val ?? string.Empty).Replace("\"", string.Empty).Replace("%", string.Empty)
                .Replace("\r", string.Empty).Replace("\n", string.Empty);
            return "\"" + _safe + "\"";
        }

        /// <summary>
        /// Int32.TryParse decides the path. "7" or "-1" moves focus onward, while "a" or empty text
        /// leaves the box empty.
        /// </summary>
        private static void CheckDigitAndGoNext(TextBox txtbox1)
        {
            int val = 0;
            if (!Int32.TryParse(txtbox1.Text, out val))
            {
                txtbox1.Text = "";
            }
            else
                GoToNextControl(txtbox1.Parent, txtbox1, true);
        }

        /// <summary>
        /// Searches only the direct children of the given parent for a control of the same runtime
        /// type whose TabIndex is one higher, and focuses the first found. If none exists, focus
        /// stays put.
        /// </summary>
        private static void GoToNextControl(Control form, Control currentcontrol, bool nextcontrol = false)
        {
            if (!nextcontrol) return;
            int nextTabIndex = currentcontrol.TabIndex + 1;
            Type t = currentcontrol.GetType();
            foreach (Control formctrl in form.Controls)
            {
                if (formctrl.TabIndex != nextTabIndex) continue;
                if (formctrl.TabIndex == nextTabIndex && formctrl.GetType() == t)
                {
                    formctrl.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// ConfigurationManager.AppSettings returns null for a missing key, which callers treat
        /// like an empty setting.
        /// </summary>
        private string GetAppSetting(string _appkey)
        {
            return ConfigurationManager.AppSettings[_appkey];
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
