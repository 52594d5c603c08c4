/*
 * Loads company rows from the CompanyInfo worksheet of an Excel workbook into a caller-supplied
 * DataTable, and lists each loaded company in the company code combo box. It opens Excel through
 * ExcelStartUp and builds per-column rules in form fields shared with clsCom.ValidationField and
 * clsCom.ReformatData. It then reads field names and lengths from header rows, and reads data rows
 * until the first blank one. Row-level problems are logged through errorMessageExcel and the
 * shared ReadError counter, and reading goes on after them. KillExcel runs on every exit path
 * after start-up, and the method returns true only when a CompanyInfo sheet passed the size
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Data.OleDb;

namespace EvneRel
{
    public partial class frmDirectDebit : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns false with _status set when Excel cannot start, a header cell is empty or not
        /// numeric, an exception occurs, or no CompanyInfo sheet passed the size checks. _dt needs
        /// at least three columns, since cells are assigned to it by index.
        /// </summary>
        private bool CheckExcelTab(List<string> _tablist, DataTable _dt, out string _status)
        {
            // Both are reset so that neither a sheet nor the combo entries from an earlier call
            // carry over into this result.
            CompanyTab = false;
            comboCompanyCode.Items.Clear();
            _status = string.Empty;

            // On failure, _status holds the message from ExcelStartUp. The KillExcel status is
            // discarded, so that message is the one returned.
            if (!ExcelStartUp(ExcelFile.FullName, null, out _status))
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }
            try
            {
                foreach (Microsoft.Office.Interop.Excel.Worksheet ws in xlsWSs)
                {
                    // A sheet is only looked at when its name is in _tablist, and of those only
                    // CompanyInfo is read. A _tablist without "CompanyInfo" therefore ends with
                    // the not-found status.
                    if (_tablist.Any(en => ws.Name == en))
                    {
                        if (ws.Name == "CompanyInfo")
                        {
                            checktab = "CompanyInfo";
                            Microsoft.Office.Interop.Excel.Range UserRange = ws.UsedRange;
                            int ErrCount = 0;


                            // The ten rule lists are rebuilt for each CompanyInfo sheet. They hold
                            // one entry per kept column, in kept-column order: index 0 is company
                            // code, 1 is organization code and 2 is suspense maximum limit.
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

                            //companycode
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

                            //organizationcode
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

                            //suspensemaximumlimit
                            needvalidate.Add(true);
                            mandatorycheck.Add(true);
                            datatype.Add("NUMERIC");
                            onlypositive.Add(false);
                            needformat.Add(true);
                            needconvert.Add(false);
                            // The suspense limit is the only NUMERIC column, and its format "0" is
                            // what ReformatData receives for it.
                            dataformat.Add("0");
                            validatelength.Add(true);
                            truncate.Add(false);
                            regexPattern.Add("NONE");

                            // A sheet narrower than companyusedcol is logged and skipped. This
                            // leaves CompanyTab false unless another sheet passes, so the method
                            // then returns the not-found status as well.
                            if (UserRange.Columns.Count < companyusedcol)
                            {
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, "0", ws.Name + " Sheet has invalid column.");
                                continue;
                            }
                            else if (UserRange.Rows.Count < comptopfieldrow)
                            {
                                // A sheet with fewer rows than comptopfieldrow is skipped without
                                // a log entry, and it also leaves CompanyTab false.
                                continue;
                            }
                            else
                            {
                                // CompanyTab is set before the headers are checked, but a header
                                // error still makes the method return false through the ErrCount
                                // branch.
                                CompanyTab = true;
                                fieldname = new List<string>();
                                fieldlength = new List<int>();
                                string numericMessage = string.Empty;
                                for (int iCol = 1; iCol <= companyusedcol; iCol++)
                                {
                                    // Only columns 1, 16 and 17 are kept in every column loop, so
                                    // list positions follow the kept columns only and the rule
                                    // lists above must line up with that order.
                                    if (!(iCol == 1 || iCol == 16 || iCol == 17))
                                        continue;
                                    // Each kept column needs a numeric length in row
                                    // compfieldengthrow and a name in row compfieldnamerow. A
                                    // missing value is logged and counted, and the loop carries on
                                    // so that every header problem is reported in one pass.
                                    if (UserRange.Cells[compfieldengthrow, iCol].Value != null)
                                    {
                                        if (clsCom.isNumeric((UserRange.Cells[compfieldengthrow, iCol].Value.ToString().Trim()), false, out numericMessage))
                                        {
                                            // The raw cell value is converted, so a number stored
                                            // as text is read as well as a numeric cell.
                                            fieldlength.Add(Convert.ToInt32(UserRange.Cells[compfieldengthrow, iCol].Value));
                                        }
                                        else
                                        {
                                            ReadError++;
                                            ErrCount++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length at column " + iCol + " not a valid numeric.");
                                        }
                                    }
                                    else
                                    {
                                        ReadError++;
                                        ErrCount++;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length at column " + iCol + " is empty.");
                                    }

                                    if (UserRange.Cells[compfieldnamerow, iCol].Value != null)
                                        fieldname.Add(UserRange.Cells[compfieldnamerow, iCol].Value.ToString().Trim());
                                    else
                                    {
                                        ReadError++;
                                        ErrCount++;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field Name at column " + iCol + " is empty.");
                                    }
                                }

                                // After any header error, fieldname or fieldlength is shorter than
                                // the three-entry rule lists, so reading stops here before
                                // validation runs with lists of unequal length.
                                if (ErrCount > 0)
                                {
                                    // Excel is closed here too, as the kill step further down
                                    // only runs on the normal path.
                                    KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                                    _status = "One of the field name or length is empty!";
                                    return false;
                                }

                                // Rows run from compexcelstartread to the last used row, but
                                // reading stops at the first row whose kept cells are all empty.
                                // For example, with start row 5, rows 5 to 8 filled and row 9
                                // blank, rows 5 to 8 are read and nothing after row 9 is looked
                                // at.
                                for (int i = compexcelstartread; i <= UserRange.Rows.Count; i++)
                                {
                                    bool rowHasValue = false;

                                    // rowHasValue becomes true when any kept cell
                                    // holds a value, so a row counts as data if even one column is
                                    // filled.
                                    for (int j = 1; j <= companyusedcol; j++)
                                    {
                                        if (!(j == 1 || j == 16 || j == 17))
                                            continue;
                                        if (UserRange.Cells[i, j].Value != null)
                                        {
                                            rowHasValue = true;
                                            break;
                                        }
                                    }

                                    if (!rowHasValue)
                                        break;

                                    //standardization
                                    txtvalue = new List<string>();
                                    // Empty kept cells become empty strings, so txtvalue always
                                    // has three entries that line up with fieldname and the rule
                                    // lists.
                                    for (int j = 1; j <= companyusedcol; j++)
                                    {
                                        if (!(j == 1 || j == 16 || j == 17))
                                            continue;
                                        if (UserRange.Cells[i, j].Value != null)
                                            txtvalue.Add(UserRange.Cells[i, j].Value.ToString().Trim());
                                        else
                                        {
                                            txtvalue.Add(string.Empty);
                                        }
                                    }

                                    //validation
                                    StatusMessage = string.Empty;

                                    // A row that fails validation is logged with its sheet row
                                    // number and is left out of both _dt and the combo box.
                                    if (!clsCom.ValidationField(ExcelCompanyColumn, txtvalue, fieldname, needvalidate, mandatorycheck
                                            , datatype, onlypositive, dataformat, validatelength, fieldlength, null, out StatusMessage))
                                    {
                                        ReadError++;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, i.ToString(), StatusMessage);
                                    }
                                    else
                                    {
                                        StatusMessage = string.Empty;
                                        // A reformatting failure is logged, but the row is still
                                        // added below, using txtvalue as it stands after this
                                        // call.
                                        if (!clsCom.ReformatData(ExcelCompanyColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                                        {
                                            ReadError++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                                        }

                                        // Values go into _dt by position, so its first three
                                        // columns must be company code, organization code and
                                        // suspense limit, in that order.
                                        DataRow dr = _dt.NewRow();

                                        for (int id = 0; id < txtvalue.Count; id++)
                                            dr[id] = txtvalue[id];

                                        _dt.Rows.Add(dr);

                                        // The entry shows the company code with the organization
                                        // code in brackets; for example, "C01" and "ORG9" give
                                        // "C01 (ORG9)".
                                        comboCompanyCode.Items.Add(txtvalue[0] + " (" + txtvalue[1] + ")");
                                    }
                                }

                                // This is set after all rows are read and serves as display text
                                // for the combo box.
                                comboCompanyCode.Text = "Company Name - (Org. Code)";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any Interop or conversion exception ends the whole check; Excel is closed here
                // as the cleanup below is skipped.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }

            // Excel is closed before the CompanyTab check, so the not-found path also releases it.
            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

            if (!CompanyTab)
            {
                // ReadError is raised here too, so the missing sheet counts toward the shared
                // error total.
                ReadError++;
                _status = "CompanyInfo sheet cannot found. Please download the updated template.";
                return false;
            }

            return true;
        }
    }
}
