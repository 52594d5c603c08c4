/*
 * Reads the "CompanyInfo" worksheet of the chosen Excel file into a DataTable and fills the
 * company combo box with its entries. Only columns 1, 20 and 21 are read: header rows give each
 * field's name and length, and each data row is then checked by clsCom.ValidationField and
 * reshaped by clsCom.ReformatData against parallel rule lists held in form fields. Problems are
 * numbered through the shared ReadError counter and logged with errorMessageExcel, while _status
 * carries the reason the whole read failed. Excel is started with ExcelStartUp and closed with
 * KillExcel on each way out of the method.
 */
using EvneRel.Properties;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmOSPOS : Form
    {
        /// <summary>
        /// Returns true only when a CompanyInfo sheet with enough columns and rows was found and
        /// its header rows were complete; bad data rows are logged and skipped but do not make it
        /// return false.
        /// </summary>
        private bool CheckExcelTab(List<string> _tablist, System.Data.DataTable _dt, out string _status)
        {
            // Both resets come first, so a failed or repeated read never leaves rows or a found
            // flag from an earlier file.
            CompanyTab = false;
            comboCompanyCode.Items.Clear();

            _status = string.Empty;
            // If Excel cannot be opened, KillExcel is still called to release whatever part of the
            // COM objects was created, and _status keeps ExcelStartUp's message.
            if (!ExcelStartUp(ExcelFile.FullName, null, out _status)) { KillExcel(xlsApp, xlsWB, xlsWSs, out _); return false; }
            try
            {
                foreach (Microsoft.Office.Interop.Excel.Worksheet ws in xlsWSs)
                {
                    // A sheet is read only if its name is in _tablist and is also "CompanyInfo",
                    // so if _tablist lacks that name nothing is read and the method ends with the
                    // not-found message.
                    if (_tablist.Any(en => ws.Name == en))
                    {
                        if (ws.Name == "CompanyInfo")
                        {
                            checktab = "CompanyInfo";

                            Range companyRange = ws.UsedRange;
                            int ErrCount = 0;
                            // These lists are parallel: entry k of each one holds the rules for
                            // the kth value in txtvalue, which is the kth read column in the order
                            // 1, 20, 21.
                            needvalidate = new List<bool>();
                            mandatorycheck = new List<bool>();
                            datatype = new List<string>();
                            onlypositive = new List<bool>();
                            needformat = new List<bool>();
                            needconvert = new List<bool>();
                            dataformat = new List<string>();
                            validatelength = new List<bool>();
                            truncate = new List<bool>();
                            regexPattern = new List<string>();
                            // There are three identical rule sets, one per read column: each field
                            // is mandatory, alphanumeric, length-checked, not converted and not
                            // truncated.
                            needvalidate.Add(true);
                            mandatorycheck.Add(true);
                            datatype.Add("ALPHANUMERIC");
                            onlypositive.Add(false);
                            needformat.Add(true);
                            needconvert.Add(false);
                            dataformat.Add("NONE");
                            validatelength.Add(true);
                            truncate.Add(false);
                            regexPattern.Add("NONE");
                            needvalidate.Add(true);
                            mandatorycheck.Add(true);
                            datatype.Add("ALPHANUMERIC");
                            onlypositive.Add(false);
                            needformat.Add(true);
                            needconvert.Add(false);
                            dataformat.Add("NONE");
                            validatelength.Add(true);
                            truncate.Add(false);
                            regexPattern.Add("NONE");
                            needvalidate.Add(true);
                            mandatorycheck.Add(true);
                            datatype.Add("ALPHANUMERIC");
                            onlypositive.Add(false);
                            needformat.Add(true);
                            needconvert.Add(false);
                            dataformat.Add("NONE");
                            validatelength.Add(true);
                            truncate.Add(false);
                            regexPattern.Add("NONE");
                            // A sheet that is too narrow is logged against row "0", while a sheet
                            // that is too short is not logged at all; either way CompanyTab stays
                            // false and the method ends with the not-found message.
                            if (companyRange.Columns.Count >= companyusedcol)
                            {
                                if (companyRange.Rows.Count >= comptopfieldrow)
                                {
                                    CompanyTab = true;
                                    fieldname = new List<string>();
                                    fieldlength = new List<int>();
                                    string numericMessage = string.Empty;
                                    // The loop runs over every column up to companyusedcol but
                                    // skips all except 1, 20 and 21, so fieldlength and fieldname
                                    // end with at most three entries, in that column order.
                                    for (int i = 1; i <= companyusedcol; i++)
                                    {
                                        if (!(i == 1 || i == 20 || i == 21)) continue;
                                        if (companyRange.Cells[compfieldengthrow, i].Value != null)
                                        {
                                            // The cell is checked as numeric before it is
                                            // converted, so text in the length row is logged rather
                                            // than thrown, and a number stored as text is read.
                                            if (clsCom.isNumeric(companyRange.Cells[compfieldengthrow, i].Value.ToString().Trim(), false, out numericMessage))
                                                fieldlength.Add(Convert.ToInt32(companyRange.Cells[compfieldengthrow, i].Value));
                                            else
                                            {
                                                ReadError++;
                                                ErrCount++;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, "1", "Field length at column " + i + " not a valid numeric.");
                                            }
                                        }
                                        else
                                        {
                                            ReadError++;
                                            ErrCount++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, "1", "Field length at column " + i + " is empty.");
                                        }

                                        if (companyRange.Cells[compfieldnamerow, i].Value != null)
                                        {
                                            fieldname.Add(companyRange.Cells[compfieldnamerow, i].Value.ToString().Trim());
                                        }
                                        else
                                        {
                                            ReadError++;
                                            ErrCount++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, "1", "Field Name at column " + i + " is empty.");
                                        }
                                    }
                                    // ErrCount counts only header faults. Any one of them stops
                                    // the read, because later rows would be checked against a
                                    // missing name or length.
                                    if (ErrCount > 0)
                                    {
                                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                                        _status = "One of the field name or length is empty!";
                                        return false;
                                    }

                                    // Data rows are read from compexcelstartread down to the end
                                    // of the used range, and the first row whose three read cells
                                    // are all empty ends the loop. Rows after that blank row are
                                    // never read.
                                    for (int row = compexcelstartread; row <= companyRange.Rows.Count; row++)
                                    {
                                        bool rowHasValue = false;
                                        for (int i = 1; i <= companyusedcol; i++)
                                        {
                                            // A row counts as data if any one of the three cells
                                            // has a value. For example, cells (empty, "Alpha",
                                            // empty) keep the loop going and become txtvalue ["",
                                            // "Alpha", ""].
                                            if (!(i == 1 || i == 20 || i == 21)) continue;
                                            if (companyRange.Cells[row, i].Value != null)
                                            {
                                                rowHasValue = true;
                                                break;
                                            }
                                        }
                                        if (rowHasValue == false) break;

                                        txtvalue = new List<string>();
                                        for (int i = 1; i <= companyusedcol; i++)
                                        {
                                            if (!(i == 1 || i == 20 || i == 21)) continue;
                                            // Empty cells become empty strings rather than being
                                            // skipped, so txtvalue always has one entry per read
                                            // column and stays aligned with the rule lists.
                                            if (companyRange.Cells[row, i].Value != null) txtvalue.Add(Convert.ToString(companyRange.Cells[row, i].Value).Trim());
                                            else txtvalue.Add(string.Empty);
                                        }

                                        StatusMessage = string.Empty;
                                        // A row that fails validation is logged under its sheet
                                        // row number and is left out of _dt and the combo box.
                                        if (!clsCom.ValidationField(ExcelCompanyColumn, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, null, out StatusMessage))
                                        {
                                            ReadError++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, row.ToString(), StatusMessage);
                                        }
                                        else
                                        {
                                            StatusMessage = string.Empty;
                                            // ReformatData receives txtvalue and may change its
                                            // values, so the values stored below are the
                                            // reformatted ones.
                                            if (!clsCom.ReformatData(ExcelCompanyColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                                            {
                                                ReadError++;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, row.ToString(), StatusMessage);
                                            }
                                            // Values go into _dt by position, so _dt must have at
                                            // least three columns, in the order column 1, 20, 21.
                                            var newRow = _dt.NewRow();
                                            for (int i = 0; i < txtvalue.Count; i++)
                                            {
                                                newRow[i] = txtvalue[i];
                                            }
                                            _dt.Rows.Add(newRow);
                                            // Entries are built from the column 20 and 21 values.
                                            // For example, "Alpha" and "A1" give the entry "Alpha
                                            // (A1)".
                                            comboCompanyCode.Items.Add(txtvalue[1] + " (" + txtvalue[2] + ")");
                                        }
                                    }
                                    // Sets the combo box text to a fixed prompt after all rows are
                                    // added.
                                    comboCompanyCode.Text = "Sponsor Name - (Sponsor Code)";
                                }
                            }
                            else
                            {
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, "0", ws.Name + " Sheet has invalid column.");
                            }
                        }
                    }
                }
            }
            catch (Exception se)
            {
                // Any COM or conversion exception ends the whole read, Excel is closed, and only
                // its message is returned.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Unexpected Error: " + se.Message;
                return false;
            }

            // Reached after every sheet has been checked. Excel is closed here on the normal path,
            // before the result is decided.
            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
            if (CompanyTab == false)
            {
                // ReadError is raised here without a matching errorMessageExcel call, so this
                // failure shows only through _status.
                ReadError++;
                _status = "CompanyInfo sheet cannot found. Please download the updated template.";
                return false;
            }
            else return true;

        }
    }
}
