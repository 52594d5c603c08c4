/*
 * Reads the CompanyInfo worksheet of the opened workbook into a DataTable and adds the first value
 * of each accepted row to the company-code combo box. It opens Excel through ExcelStartUp, builds
 * ten parallel per-column rule lists, and reads field lengths and names from two header rows. It
 * then walks the data rows, passing each one through clsCom.ValidationField and then
 * clsCom.ReformatData. Problems are logged through errorMessageExcel, with the shared ReadError
 * counter as the sequence number. KillExcel runs before every return once startup has been
 * attempted, so the Excel objects are released on success, on failure and on exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using System.Data;

namespace EvneRel
{
    public partial class frmStatutory : Form
    {
        /// <summary>
        /// Returns true only when a CompanyInfo sheet named in _tablist has at least companyusedcol
        /// used columns and comptopfieldrow used rows, and complete header rows. Failed data rows
        /// never make it return false; they are only logged. _status carries ExcelStartUp's
        /// message, the header error, the exception text or the missing-sheet text.
        /// </summary>
        private bool CheckExcelTab(List<string> _tablist, System.Data.DataTable _dt, out string _status)
        {
            // CompanyTab and the combo are reset first, so nothing from an earlier call remains.
            // CompanyTab becomes true only after the sheet passes the size checks below.
            CompanyTab = false;
            comboCompanyCode.Items.Clear();
            _status = string.Empty;
            if (!ExcelStartUp(ExcelFile.FullName, null, out _status))
            {
                // Discarding KillExcel's message keeps the _status text that ExcelStartUp
                // returned.
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }
            try
            {
                foreach (Worksheet ws in xlsWSs)
                {
                    // Sheets not named in _tablist are skipped. Of the listed sheets, only one
                    // named CompanyInfo is read here.
                    if (_tablist.Any(en => ws.Name == en))
                    {
                        if (ws.Name == "CompanyInfo")
                        {
                            checktab = "CompanyInfo";
                            Range range = ws.UsedRange;
                            // errlimit counts header-row problems for this sheet only. ReadError
                            // keeps growing across every logged error and numbers each message.
                            int errlimit = 0;

                            // Accepts a local part of letters, digits and ._%+- followed by @.
                            // After that come one or more domain labels, each ending in a dot, and
                            // a last label of two to four letters. A last label of five or more
                            // letters fails.
                            emailregex = "^[A-Za-z0-9._%+-]+@(?:[A-Za-z0-9-]+\\.)+[A-Za-z]{2,4}$";

                            // Entry i of each of the ten lists describes the same read column.
                            // Every block below must therefore add exactly one value to all ten
                            // lists, in this order.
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

                            // Company Code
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

                            // SIC
                            needvalidate.Add(true);
                            mandatorycheck.Add(true);
                            datatype.Add("NUMERIC");
                            onlypositive.Add(false);
                            needformat.Add(true);
                            needconvert.Add(false);
                            dataformat.Add("-1");
                            validatelength.Add(true);
                            truncate.Add(false);
                            regexPattern.Add("NONE");

                            // Email Address
                            needvalidate.Add(true);
                            mandatorycheck.Add(true);
                            datatype.Add("ALPHANUMERIC");
                            onlypositive.Add(false);
                            needformat.Add(true);
                            needconvert.Add(false);
                            dataformat.Add("NONE");
                            validatelength.Add(true);
                            truncate.Add(false);
                            // Only this slot, index 2, carries a real pattern. Every other column
                            // passes "NONE" to ValidationField.
                            regexPattern.Add(emailregex);

                            // Authorised Mobile Number
                            needvalidate.Add(true);
                            mandatorycheck.Add(true);
                            datatype.Add("NUMERIC");
                            onlypositive.Add(false);
                            needformat.Add(true);
                            needconvert.Add(false);
                            dataformat.Add("-1");
                            validatelength.Add(true);
                            truncate.Add(false);
                            regexPattern.Add("NONE");

                            // Self Service Category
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

                            // Business Phone country code
                            needvalidate.Add(true);
                            mandatorycheck.Add(true);
                            datatype.Add("NUMERIC");
                            onlypositive.Add(false);
                            needformat.Add(true);
                            needconvert.Add(false);
                            dataformat.Add("-1");
                            validatelength.Add(true);
                            truncate.Add(false);
                            regexPattern.Add("NONE");

                            // Business Phone 1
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

                            // Business Phone 2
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

                            // Business Phone 3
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
                            // A sheet narrower than companyusedcol is logged against row "0" and
                            // leaves CompanyTab false. The method then also ends with the
                            // missing-sheet status.
                            if (range.Columns.Count >= companyusedcol)
                            {
                                // With fewer than comptopfieldrow used rows nothing is logged, and
                                // CompanyTab stays false, which again yields the missing-sheet
                                // status. Indices into range.Cells count from UsedRange's top-left
                                // cell, which matches sheet coordinates only when the used area
                                // starts at A1.
                                if (range.Rows.Count >= comptopfieldrow)
                                {
                                    CompanyTab = true;
                                    fieldname = new List<string>();
                                    fieldlength = new List<int>();
                                    string numericMessage = string.Empty;
                                    // Column 2 is skipped in every loop, so column 1 maps to list
                                    // index 0 (Company Code), column 3 to index 1 (SIC) and column
                                    // 4 to index 2 (Email). With companyusedcol at 10, the nine
                                    // read columns line up with the nine rule slots.
                                    for (int m = 1; m <= companyusedcol; m++)
                                    {
                                        if (m != 2) // Ignore second column
                                        {
                                            if (range.Cells[compfieldengthrow, m].Value != null)
                                            {
                                                // The text is checked as numeric, then the raw cell
                                                // value is converted to int.
                                                if (clsCom.isNumeric(range.Cells[compfieldengthrow, m].Value.ToString().Trim(), false, out numericMessage))
                                                {
                                                    // Excel hands numeric cells back as double. A length
                                                    // cell holding 12 gives the text "12", passes the
                                                    // numeric test and converts to 12.
                                                    fieldlength.Add(Convert.ToInt32(range.Cells[compfieldengthrow, m].Value));
                                                }
                                                else
                                                {
                                                    ReadError += 1;
                                                    errlimit += 1;
                                                    // Header errors are reported against row "1",
                                                    // whatever the actual header row numbers are.
                                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length at column " + m + " not a valid numeric.");
                                                }

                                            }
                                            else
                                            {
                                                ReadError += 1;
                                                errlimit += 1;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length at column " + m + " is empty.");
                                            }

                                            if (range.Cells[compfieldnamerow, m].Value != null)
                                            {
                                                fieldname.Add(range.Cells[compfieldnamerow, m].Value.ToString().Trim());
                                            }
                                            else
                                            {
                                                ReadError += 1;
                                                errlimit += 1;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field Name at column " + m + " is empty.");
                                            }
                                        }
                                    }
                                    // Any header error leaves fieldlength or fieldname shorter
                                    // than the rule lists. Stopping here keeps rows from being
                                    // validated against misaligned lists.
                                    if (errlimit > 0)
                                    {
                                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                                        _status = "One of the field name or length is empty!";
                                        return false;
                                    }

                                    // Reading ends at the first row whose read columns are all
                                    // empty. For example, if compexcelstartread is 5, rows 5 to 7
                                    // are filled and row 8 is blank, then rows 9 and later are
                                    // never read, even if they hold data.
                                    for (int k = compexcelstartread; k <= range.Rows.Count; k++)
                                    {
                                        bool rowHasValue = false;
                                        for (int m = 1; m <= companyusedcol; m++)
                                        {
                                            if (m != 2) // Ignore second column
                                            {
                                                // A value only in column 2 does not count, because
                                                // that column is left out of this test.
                                                if (range.Cells[k, m].Value != null)
                                                {
                                                    rowHasValue = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if (!rowHasValue)
                                        {
                                            break;
                                        }
                                        // Empty cells become empty strings, so txtvalue always has
                                        // one entry per read column and stays aligned with
                                        // fieldname and the rule lists.
                                        txtvalue = new List<string>();
                                        for (int m = 1; m <= companyusedcol; m++)
                                        {
                                            if (m != 2) // Ignore second column
                                            {

                                                if (range.Cells[k, m].Value != null)
                                                {
                                                    txtvalue.Add(range.Cells[k, m].Value.ToString().Trim());
                                                }
                                                else
                                                {
                                                    txtvalue.Add(string.Empty);
                                                }

                                            }
                                        }
                                        StatusMessage = string.Empty;
                                        // A row that fails validation is logged with its sheet row
                                        // number k and left out of both _dt and the combo. Reading
                                        // still continues with the next row.
                                        if (!clsCom.ValidationField(ExcelCompanyColumn, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                                        {
                                            ReadError += 1;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, k.ToString(), StatusMessage);
                                        }
                                        else
                                        {
                                            StatusMessage = string.Empty;
                                            // A reformat failure is logged, but the row is still
                                            // added below, using txtvalue as it stands after
                                            // ReformatData returns.
                                            if (!clsCom.ReformatData(ExcelCompanyColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                                            {
                                                ReadError += 1;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, k.ToString(), StatusMessage);
                                            }
                                            DataRow dr = _dt.NewRow();
                                            // Values are copied by position, so _dt needs at least
                                            // as many columns as txtvalue has entries, in the
                                            // order of the read columns.
                                            for (int j = 0; j < txtvalue.Count; j++)
                                            {
                                                dr[j] = txtvalue[j];
                                            }
                                            _dt.Rows.Add(dr);
                                            // txtvalue[0] comes from column 1, the Company Code
                                            // slot.
                                            comboCompanyCode.Items.Add(txtvalue[0]);
                                        }
                                    }
                                    // The combo text is set once after the loop, whether or not
                                    // any row was added.
                                    comboCompanyCode.Text = "Company Name";
                                }
                            }
                            else
                            {
                                ReadError += 1;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, "0", ws.Name + " Sheet has invalid column.");
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {

                // KillExcel's message goes to StatusMessage, so _status carries only the exception
                // text.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

                _status = "Unexpected Error: " + ex.Message;
                return false;
            }
            // Excel is released on the normal path before the result is decided. The check below
            // uses only the CompanyTab flag, which was set while reading.
            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

            // CompanyTab is false when no CompanyInfo sheet was both in the workbook and in
            // _tablist, or when that sheet failed the column or row size check. This path also
            // adds one to ReadError.
            if (!CompanyTab)
            {
                ReadError += 1;
                _status = "CompanyInfo sheet cannot found. Please download the updated template.";
                return false;
            }
            else return true;


        }
    }
}
