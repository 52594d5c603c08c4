/*
 * Reads an Excel workbook through Interop and checks that its "BNM Code" and "CompanyInfo" sheets
 * are present and well formed. It loads their rows into dtBNM, dtCompany and the company combo
 * box. Each data row goes through clsCom.ValidationField and then clsCom.ReformatData, driven by
 * parallel per-column rule lists held in form fields, where index i of every list describes field
 * i. Rows that fail are numbered by ReadError and reported through errorMessageExcel. Each return
 * path after ExcelStartUp calls KillExcel, and the result is true only when both sheet flags end
 * up set.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using System.Data.OleDb;
using Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmBillPayment : Form
    {

        /// <summary>
        /// Returns false with the reason in _status when Excel cannot be opened, a header is bad,
        /// or either required sheet was not accepted; otherwise returns true.
        /// </summary>
        private bool CheckExcelTab(List<string> _tablist, out string _status)
        {
            // Both flags are reset on entry so a result from an earlier call cannot make this
            // workbook pass the final sheet checks.
            BNMTab = false;
            SetupTab = false;
            // CompanyInfo rows are appended to the combo box, so it is emptied first to avoid
            // duplicates from a previous load.
            comboCompanyCode.Items.Clear();
            _status = string.Empty;
            // Callers pass StatusMessage as _status, so an early release reports here instead.
            string killmessage;
            // ExcelStartUp fills _status itself on failure; KillExcel then releases whatever it
            // managed to open, and its own message is discarded so _status keeps the start-up
            // reason.
            if (!ExcelStartUp(ExcelFile.FullName, null, out _status))
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }
            else
            {
                try
                {
                    // Every sheet in the workbook is visited, and both name checks below run for
                    // each one, so sheet order does not matter.
                    foreach (Worksheet ws in xlsWSs)
                    {

                        Range usedRange = ws.UsedRange;
                        // A sheet is processed only if its exact name appears in _tablist; a
                        // correctly named sheet missing from the list is skipped and its flag
                        // stays false.
                        if (_tablist.Any(en => ws.Name == en))
                        {
                            if (ws.Name == "BNM Code")
                            {
                                // The rule lists are rebuilt here so entries left by another sheet
                                // do not shift the indexes; exactly two fields are described
                                // below.
                                fieldname = new List<string>();
                                needvalidate = new List<bool>();
                                mandatorycheck = new List<bool>();
                                datatype = new List<string>();
                                onlypositive = new List<bool>();
                                needconvert = new List<bool>();
                                dataformat = new List<string>();
                                validatelength = new List<bool>();
                                fieldlength = new List<int>();
                                truncate = new List<bool>();
                                regexPattern = new List<string>();
                                // Field 0 is the BNM code: mandatory, numeric, and length-checked
                                // against 2.
                                fieldname.Add("BNM Code");
                                needvalidate.Add(true);
                                mandatorycheck.Add(true);
                                datatype.Add("NUMERIC");
                                onlypositive.Add(false);
                                needformat.Add(true);
                                needconvert.Add(false);
                                dataformat.Add("-1");
                                validatelength.Add(true);
                                fieldlength.Add(2);
                                truncate.Add(false);
                                regexPattern.Add("NONE");

                                // Field 1 is the bank name: mandatory, alphanumeric, and
                                // length-checked against 100.
                                fieldname.Add("Bank Name");
                                needvalidate.Add(true);
                                mandatorycheck.Add(true);
                                datatype.Add("ALPHANUMERIC");
                                onlypositive.Add(false);
                                needformat.Add(true);
                                needconvert.Add(false);
                                dataformat.Add("NONE");
                                validatelength.Add(true);
                                fieldlength.Add(100);
                                truncate.Add(false);
                                regexPattern.Add("NONE");

                                // The else branch below is taken only when the used range has no
                                // columns at all.
                                if (usedRange.Columns.Count >= 1) //perform scanning on Column A
                                {
                                    // Row 1 is treated as a header, so at least one data row is
                                    // needed. A sheet holding only a header never sets BNMTab, and
                                    // the method then fails with the "cannot found" message.
                                    if (usedRange.Rows.Count >= 2)
                                    {
                                        BNMTab = true;
                                        for (int row = 2; row <= usedRange.Rows.Count; row++)
                                        {
                                            // A fresh list per row keeps values from the previous
                                            // row out of the next validation.
                                            txtvalue = new List<string>();
                                            // no data or blank row, end loop
                                            if (usedRange.Cells[row, 1].Value == null) { break; }

                                            string valueTXT = usedRange.Cells[row, 1].Value.ToString().Trim().ToString();
                                            // The cell holds code and name joined by '-': "12-Some
                                            // Bank" gives ["12","Some Bank"], "12" gives
                                            // ["12",""], and "12-A-B" keeps only "12" and "A".
                                            string[] values = valueTXT.Split('-');
                                            txtvalue.Add(values[0]);
                                            if (values.Length > 1)
                                            {
                                                txtvalue.Add(values[1]);
                                            }
                                            else
                                            {
                                                txtvalue.Add(string.Empty);
                                            }

                                            // StatusMessage is cleared before each call so the
                                            // message logged belongs to this row.
                                            StatusMessage = string.Empty;
                                            if (!clsCom.ValidationField(ExcelBNMColumn, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, null, out StatusMessage))
                                            {
                                                // Rows that fail validation are counted and logged
                                                // but not added to dtBNM.
                                                ReadError++;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, row.ToString(), StatusMessage);
                                            }
                                            else
                                            {
                                                StatusMessage = string.Empty;
                                                if (!clsCom.ReformatData(ExcelBNMColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                                                {
                                                    ReadError++;
                                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, row.ToString(), StatusMessage);
                                                }
                                                // The row is added after the ReformatData call
                                                // whatever its result, using txtvalue as it stands
                                                // after that call.
                                                DataRow dr = dtBNM.NewRow();
                                                dr["BNMCODE"] = txtvalue[0];
                                                dr["BANKNAME"] = txtvalue[1];
                                                dtBNM.Rows.Add(dr);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    ReadError++;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, "0", "BNM Tab has invalid column.");
                                }
                            }
                            // The rule lists below describe two columns: index 0 is an
                            // alphanumeric value stored as COMPNAME, and index 1 is a numeric
                            // value stored as ORGCODE. Field names and lengths are not fixed here;
                            // they are read from the sheet's own header rows.
                            if (ws.Name == "CompanyInfo")
                            {
                                // This counts only the header errors in rows 1 and 4. Any such
                                // error releases Excel and stops the whole method at the check
                                // below.
                                int errorCount = 0;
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
                                datatype.Add("NUMERIC");
                                onlypositive.Add(false);
                                needformat.Add(true);
                                needconvert.Add(false);
                                dataformat.Add("-1");
                                validatelength.Add(true);
                                truncate.Add(false);
                                regexPattern.Add("NONE");
                                // ReadError restarts at zero, so the error numbers passed to
                                // errorMessageExcel for this sheet start again from 1.
                                ReadError = 0;
                                // column count cannot be less then 2
                                if (usedRange.Columns.Count >= ExcelCompanyColumn) //perform scanning on Column A and B
                                {
                                    // SetupTab is set before the row count is checked; a sheet
                                    // with too few rows returns early instead.
                                    SetupTab = true;
                                    // row cannot be less then 4
                                    if (usedRange.Rows.Count >= topfieldrow) //perform scanning on Column A and B
                                    {
                                        //check first 2 column at field length row and field name row make sure have data.
                                        fieldname = new List<string>();
                                        // fieldname and fieldlength get one entry per header
                                        // column that passes its check, and any failure stops the
                                        // method below, so later validation only runs with
                                        // complete lists.
                                        fieldlength = new List<int>();
                                        string converted = string.Empty;
                                        // All header columns are checked before stopping, so every
                                        // bad length or name cell is logged in one pass.
                                        for (int col = 1; col <= ExcelCompanyColumn; col++)
                                        {
                                            //field length is at row 1
                                            if (usedRange.Cells[fieldlengthrow, col].Value != null)
                                            {

                                                // The cell text is checked as numeric first, and the
                                                // cell value is then converted to int.
                                                bool lengthIsNumeric = clsCom.isNumeric(usedRange.Cells[fieldlengthrow, col].Value.ToString().Trim().ToString(), false, out converted);
                                                if (lengthIsNumeric)
                                                {
                                                    fieldlength.Add(Convert.ToInt32(usedRange.Cells[fieldlengthrow, col].Value));
                                                }
                                                else
                                                {
                                                    // error happen and total no of error increase
                                                    ReadError++;
                                                    errorCount++;
                                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length at column " + col.ToString() + " not a valid numeric.");
                                                }
                                            }
                                            else
                                            {
                                                // error happenand total no of error increase
                                                ReadError++;
                                                errorCount++;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length at column " + col.ToString() + " is empty.");
                                            }

                                            if (usedRange.Cells[fieldnamerow, col].Value != null)
                                            {
                                                fieldname.Add(usedRange.Cells[fieldnamerow, col].Value.ToString().Trim().ToString());
                                            }
                                            else
                                            {
                                                // error happenand total no of error increase
                                                ReadError++;
                                                errorCount++;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field Name at column " + col.ToString() + " is empty.");
                                            }
                                        }
                                        // This return leaves before the shared KillExcel after the
                                        // try block, so Excel has to be released here.
                                        if (errorCount > 0)
                                        {
                                            _status = "One or more field length or field name is empty!";
                                            KillExcel(xlsApp, xlsWB, xlsWSs, out killmessage);
                                            return false;
                                        }

                                        // Data rows start at excelstartread, and reading stops at
                                        // the first row whose company columns are all empty.
                                        for (int row = excelstartread; row <= usedRange.Rows.Count; row++)
                                        {
                                            // no data or blank row, end loop
                                            bool rowHasData = false;
                                            // A row counts as data if any one of the first
                                            // ExcelCompanyColumn cells has a value; a row with
                                            // only column B filled is still read.
                                            for (int col = 1; col <= ExcelCompanyColumn; col++)
                                            {
                                                if (usedRange.Cells[row, col].Value != null)
                                                {
                                                    // rowHasData is set to true when the
                                                    // row has data.
                                                    rowHasData = true;
                                                    break;
                                                }
                                            }
                                            if (!rowHasData)
                                            {
                                                break;
                                            }
                                            txtvalue = new List<string>();
                                            for (int col = 1; col <= ExcelCompanyColumn; col++)
                                            {
                                                if (usedRange.Cells[row, col].Value != null)
                                                {
                                                    txtvalue.Add(usedRange.Cells[row, col].Value.ToString().Trim().ToString());
                                                }
                                                else
                                                {
                                                    // Empty cells become empty strings so txtvalue
                                                    // always has ExcelCompanyColumn entries and the
                                                    // indexes used below exist.
                                                    txtvalue.Add(string.Empty);
                                                }
                                            }
                                            StatusMessage = string.Empty;
                                            // Unlike the BNM sheet, this call passes regexPattern
                                            // rather than null.
                                            if (!clsCom.ValidationField(ExcelCompanyColumn, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                                            {
                                                // Rows that fail validation are logged but added
                                                // neither to dtCompany nor to the combo box.
                                                ReadError++;
                                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, row.ToString(), StatusMessage);
                                            }
                                            else
                                            {
                                                StatusMessage = string.Empty;
                                                if (!clsCom.ReformatData(ExcelCompanyColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                                                {
                                                    ReadError++;
                                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, row.ToString(), StatusMessage);
                                                }
                                                DataRow dr = dtCompany.NewRow();
                                                dr["COMPNAME"] = txtvalue[0];
                                                dr["ORGCODE"] = txtvalue[1];
                                                dtCompany.Rows.Add(dr);
                                                // The combo entry joins both values, for example
                                                // "Acme" and "1234" give "Acme (1234)".
                                                string cv = txtvalue[0] + " (" + txtvalue[1] + ")";
                                                comboCompanyCode.Items.Add(cv);
                                            }
                                        }
                                        // The prompt text is set after all rows are added, and it
                                        // is set even when no data row was read.
                                        comboCompanyCode.Text = "Company Code - (Org. Code)";
                                    }
                                    else
                                    {
                                        // Reached when the used range has fewer rows than
                                        // topfieldrow, so the header rows cannot all be present;
                                        // Excel is released here because this return skips the
                                        // shared clean-up.
                                        _status = ws.Name + " tab detected error at top three rows. Please download the updated template.";
                                        KillExcel(xlsApp, xlsWB, xlsWSs, out killmessage);
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is shown and swallowed, so control goes on to release Excel
                    // and check the flags. The result then depends on which flags were set before
                    // the failure.
                    MessageBox.Show("Unexpected Error: " + ex.Message, "Unexpected Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                ///---------------------------------------- common and clean up all excel variable from memory to avoid memory leak------------------------------
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

                // The BNM sheet is checked first, so when both sheets are missing only the BNM
                // message is reported.
                if (!BNMTab)
                {
                    ReadError++;
                    _status = "BNM Code sheet cannot found. Please download the updated template.";
                    return false;
                }
                else if (!SetupTab)
                {
                    ReadError++;
                    _status = "CompanyInfo sheet cannot found. Please download the updated template.";
                    return false;
                }
                else
                {
                    // True means both sheets were accepted, even if some individual rows were
                    // logged as errors through ReadError.
                    return true;
                }
                ///----------------------------------end ------common and clean up all excel variable-----end----------------------------------
            }
        }
    }
}
