/*
 * Reads the CompanyInfo worksheet of the selected Excel workbook into a DataTable and fills the
 * company combo box from it. Excel is opened first, each matching sheet is read, and Excel is shut
 * down before every return that comes after a successful start-up. The form's rule lists, field
 * names and lengths are rebuilt here and then passed to clsCom.ValidationField and
 * clsCom.ReformatData for each data row. Problems are logged through errorMessageExcel under the
 * shared ReadError counter, and the result reports whether a usable CompanyInfo sheet was found.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmFPX : Form
    {
        private bool CheckExcelTab(List<string> _tablist, DataTable _dt, out string _status)
        {

            // Reset before reading so the final check reflects only this workbook; it turns true
            // once the CompanyInfo sheet passes the column and row size checks.
            CompanyTab = false;

            // Cleared up front so a new run never keeps company entries from a previous file.
            comboCompanyCode.Items.Clear();
            _status = string.Empty;
            bool isValid;

            // When start-up fails, _status already holds ExcelStartUp's message, and Excel is
            // still killed to release anything it managed to open.
            if (!ExcelStartUp(ExcelFile.FullName, null, out _status))
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                isValid = false;
            }
            else
            {
                try
                {
                    // Sheets whose names are not in _tablist are skipped, and among the listed
                    // ones only "CompanyInfo" is processed.
                    foreach (Worksheet ws in xlsWSs)
                    {

                            if (_tablist.Any(en => ws.Name == en))
                        {
                        
                                if (ws.Name == "CompanyInfo")
                                {
                                    checktab = "CompanyInfo";
                                    Range xlRange = ws.UsedRange;
                                    int Valerror = 0;

                                    // The rule lists are rebuilt for each CompanyInfo sheet, and
                                    // each one gets exactly three entries, one for each kept
                                    // column (1, 18 and 19), matched by position. ValidationField
                                    // and ReformatData pair list entry n with txtvalue[n], so
                                    // adding or removing a column means adding or removing one
                                    // entry in every list.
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

                                    //Not Used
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

                                    //Not Used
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

                                    //Seller ID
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

                                    // The used range must reach at least companyusedcol columns;
                                    // otherwise an error is logged and CompanyTab stays false, so
                                    // the caller later gets the "cannot found" status.
                                    if (xlRange.Columns.Count >= companyusedcol)
                                    {

                                        // A sheet with enough columns but fewer rows than
                                        // comptopfieldrow logs nothing here, yet it also leaves
                                        // CompanyTab false.
                                        if (xlRange.Rows.Count >= comptopfieldrow)
                                    {

                                        // Set before the header rows are checked, so a sheet with
                                        // bad headers still counts as found, but the method
                                        // returns early in that case.
                                        CompanyTab = true;
                                        fieldname = new List<string>();
                                        fieldlength = new List<int>();
                                        string numericMessage = string.Empty;

                                        for (int iCol = 1; iCol <= companyusedcol; iCol++)
                                        {
                                            // Only columns 1, 18 and 19 are read, and in that
                                            // order. With companyusedcol at 19 or more, list index
                                            // 0 comes from column 1, index 1 from column 18 and
                                            // index 2 from column 19.
                                            if (iCol != 1 && iCol != 18 && iCol != 19)
                                                continue;

                                            //Field Length
                                            if (xlRange.Cells[compfieldengthrow, iCol].Value != null)
                                            {
                                                // The length cell must pass clsCom.isNumeric before
                                                // it is converted, so a non-numeric entry is logged
                                                // instead of being added. In either case fieldlength
                                                // misses an entry and Valerror blocks the data read.
                                                if (clsCom.isNumeric(xlRange.Cells[compfieldengthrow, iCol].Value.ToString().Trim(), false, out numericMessage))
                                                {
                                                    fieldlength.Add(Convert.ToInt32(xlRange.Cells[compfieldengthrow, iCol].Value));
                                                }
                                                else
                                                {
                                                    ReadError += 1;
                                                    Valerror += 1;

                                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length at column " + iCol + " not a valid numeric.");
                                                }
                                            }
                                            else
                                            {
                                                ReadError += 1;
                                                Valerror += 1;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length at column " + iCol + " is empty.");
                                            }


                                            //Field Name
                                            if (xlRange.Cells[compfieldnamerow, iCol].Value != null)
                                                fieldname.Add(xlRange.Cells[compfieldnamerow, iCol].Value.ToString().Trim());
                                            else
                                            {
                                                ReadError += 1;
                                                Valerror += 1;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field Name at column " + iCol + " is empty.");
                                            }
                                        } // End Check Field Col Name & Col Length

                                        // Any missing or bad header stops the whole read, because
                                        // the rule lists would no longer line up with the columns.
                                        if (Valerror > 0)
                                        {
                                            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                                            _status = "One of the field name or length is empty!";
                                            return false;
                                        }

                                        // Rows are read from compexcelstartread down to the end of
                                        // the used range. The loop stops at the first row where
                                        // all three kept columns are empty, so any rows below a
                                        // blank row are ignored.
                                        for (int iRow = compexcelstartread; iRow <= xlRange.Rows.Count; iRow++)
                                        {

                                            bool HasValue = false;

                                            //Check Any Field Not Empty
                                            for (int iCol = 1; iCol <= companyusedcol; iCol++)
                                            {
                                                if (iCol != 1 && iCol != 18 && iCol != 19)
                                                    continue;

                                                if (xlRange.Cells[iRow, iCol].Value != null)
                                                {
                                                    HasValue = true;
                                                    break;
                                                }
                                            }

                                            if (!HasValue)
                                                break;

                                            // An empty cell becomes an empty string rather than
                                            // being skipped, which keeps txtvalue at one entry per
                                            // kept column for the positional match.
                                            txtvalue = new List<string>();
                                            for (int iCol = 1; iCol <= companyusedcol; iCol++)
                                            {
                                                if (iCol != 1 && iCol != 18 && iCol != 19)
                                                    continue;

                                                if (xlRange.Cells[iRow, iCol].Value != null)
                                                    txtvalue.Add(xlRange.Cells[iRow, iCol].Value.ToString().Trim());
                                                else
                                                    txtvalue.Add(string.Empty);
                                            }

                                            StatusMessage = string.Empty;
                                            // A row that fails validation is logged with its sheet
                                            // row number and left out of _dt and the combo box.
                                            if (!clsCom.ValidationField(ExcelCompanyColumn, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, null, out StatusMessage))
                                            {
                                                ReadError += 1;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, iRow.ToString(), StatusMessage);
                                                continue;
                                            }
                                            else
                                            {

                                                StatusMessage = string.Empty;
                                                // A reformat failure is logged but the row is still
                                                // added, using whatever values txtvalue holds after
                                                // the call.
                                                if (!clsCom.ReformatData(ExcelCompanyColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                                                {
                                                    ReadError += 1;
                                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, iRow.ToString(), StatusMessage);
                                                }

                                                DataRow drnew = _dt.NewRow();

                                                // Values are written by position, so _dt needs at
                                                // least as many columns as txtvalue has entries,
                                                // ordered as columns 1, 18, 19.
                                                for (int iCol = 0; iCol < txtvalue.Count; iCol++)
                                                    drnew[iCol] = txtvalue[iCol];

                                                _dt.Rows.Add(drnew);

                                                // Each item shows the column 1 value followed by the
                                                // column 18 value in brackets, for example "ABC" and
                                                // "123" give "ABC (123)".
                                                comboCompanyCode.Items.Add(txtvalue[0] + (" (" + txtvalue[1] + ")"));
                                            }

                                        }

                                        // The hint text is set after all rows have been added, and
                                        // only when the sheet passed the size checks.
                                        comboCompanyCode.Text="Company Name - (Seller ID)";

                                    }
                                    }
                                    else
                                    {
                                        // ReadError is shared and is not reset here, so the
                                        // numbers given to errorMessageExcel continue from earlier
                                        // counts. The "0" puts the error against the sheet as a
                                        // whole rather than a data row.
                                        ReadError++;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, "0", ws.Name + " Sheet has invalid column.");
                                    }
                                    
                                }
                        
                        }

                          
                    }


                }
                catch (Exception err)
                {
                    // Excel is shut down and the exception message is returned to the caller in
                    // _status.
                    KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                    _status = "Unexpected Error: " + err.Message;
                    return false;
                }

                // Excel is shut down on the normal path before the result is decided, so no Excel
                // process is left running whichever way the check turns out.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

                // False when no listed sheet was named CompanyInfo, or when that sheet failed the
                // column or row size checks. Either way the message asks for the updated template,
                // and ReadError goes up once more.
                if (!CompanyTab)
                {
                    ReadError += 1;
                    _status = "Company Info Sheet cannot found. Please download the updated template.";
                    isValid = false;
                }
                else
                    isValid = true;
            }

            return isValid;
        }
    }
}
