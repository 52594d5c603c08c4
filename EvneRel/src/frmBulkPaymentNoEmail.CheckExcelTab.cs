/*
 * Opens the workbook in Excel, walks its worksheets and loads the two setup sheets named in
 * _tablist: bank codes go into dtBNM, and company names with their codes go into dtCompany and the
 * company combo box. Each data row becomes a list of strings, which clsCom.ValidationField checks
 * against parallel rule lists held in form fields and clsCom.ReformatData then normalizes before
 * the row is stored. Row errors are numbered through the shared errCount and reported through
 * errorMessageExcel without stopping the read. Header problems, exceptions and missing sheets
 * return false with a reason in _status. ExcelStartUp is called first, and KillExcel runs on every
 * exit path after it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmBulkPaymentNoEmail : Form
    {
        /// <summary>
        /// Returns true only when both the "BNM Code" and "CompanyInfo" sheets gave usable content;
        /// row-level validation failures do not change the result, they are only counted in
        /// errCount and logged. When it returns false, _status holds the reason.
        /// </summary>
        private bool CheckExcelTab(List<string> _tablist, out string _status)
        {
            // Both flags start false on each call and are set only inside the sheet handlers, so a
            // sheet that is absent, not listed in _tablist, or too small leaves its flag false and
            // is reported as missing at the end.
            BNMTab = false;
            SetupTab = false;
            // Clearing here means the combo lists only companies from the workbook being read now.
            comboCompanyCode.Items.Clear();
            _status = string.Empty;
            // On a startup failure _status holds the startup message; Excel is closed and nothing
            // below runs.
            if(!ExcelStartUp(ExcelFile.FullName, null,out _status))
            {
                // The message from closing is discarded, so _status keeps the startup failure
                // text.
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }
            try
            {
                // Sheets are visited in workbook order, which matters because the CompanyInfo
                // handler resets errCount, so the numbering of errors depends on which sheet comes
                // first.
                foreach (Microsoft.Office.Interop.Excel.Worksheet ws in xlsWSs)
                {
                    // Cell indices used below are relative to the top-left cell of this used
                    // range, as Range.Cells indexing works in Excel interop.
                    Microsoft.Office.Interop.Excel.Range range = ws.UsedRange;
                    // Names are compared exactly with ==, so a tab whose name differs in case or
                    // has extra spaces is skipped and never sets its flag.
                    if (_tablist.Any(en => ws.Name == en))
                    {
                        if (ws.Name == "BNM Code")
                        {
                            // The validation rules are parallel lists read by column position: the
                            // first block describes the code (mandatory, numeric, length 2) and
                            // the second the bank name (mandatory, alphanumeric, length 100).
                            needvalidate = new List<bool>();
                            fieldname = new List<string>();
                            mandatorycheck = new List<bool>();
                            datatype = new List<string>();
                            onlypositive = new List<bool>();
                            needformat = new List<bool>();
                            needconvert = new List<bool>();
                            dataformat = new List<string>();
                            validatelength = new List<bool>();
                            fieldlength = new List<int>();
                            truncate = new List<bool>();
                            regexPattern = new List<string>();
                            needvalidate.Add(true);
                            fieldname.Add("BNM Code");
                            mandatorycheck.Add(true);
                            datatype.Add("NUMERIC");
                            onlypositive.Add(false);
                            needformat.Add(true);
                            onlypositive.Add(false);
                            needformat.Add(true);
                            needconvert.Add(false);
                            dataformat.Add("-1");
                            validatelength.Add(true);
                            fieldlength.Add(2);
                            truncate.Add(false);
                            regexPattern.Add("NONE");
                            needvalidate.Add(true);
                            fieldname.Add("Bank Name");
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

                            // A sheet with no used columns is logged as an error with record "0";
                            // BNMTab stays false, so the final check also reports the sheet as
                            // missing.
                            if (range.Columns.Count >= 1)
                            {
                                if (range.Rows.Count >= 2)
                                {
                                    // The flag is set once there is a header row plus at least one
                                    // more row, before any row is validated, so a sheet whose rows
                                    // all fail still counts as present.
                                    BNMTab = true;
                                    // Row 1 is treated as the header; data starts at row 2.
                                    for (int ExcelRecord = 2; ExcelRecord <= range.Rows.Count; ExcelRecord++)
                                    {
                                        txtvalue =new List<string>();
                                        // The first empty cell in column 1 ends the read, so rows
                                        // below a gap are never loaded.
                                        if (range.Cells[ExcelRecord, 1].Value == null)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            // The whole cell is trimmed before splitting, so the
                                            // parts keep any spaces around the dash: "12 - Some
                                            // Bank" gives "12 " and " Some Bank". Every dash
                                            // splits, so "12-Bank-East" keeps only "12" and
                                            // "Bank".
                                            string[] arrBNM = range.Cells[ExcelRecord, 1].Value.ToString().Trim().Split('-');
                                            txtvalue.Add(arrBNM[0]);
                                            // A cell with no dash yields a single value, and
                                            // txtvalue then has no bank name entry.
                                            if (arrBNM.Length >= 2)
                                            {
                                                txtvalue.Add(arrBNM[1]);
                                            }
                                            StatusMessage = string.Empty;
                                            // A row that fails is logged with its sheet row number
                                            // and not stored; the loop moves on to the next row.
                                            // No regex list is passed for this sheet.
                                            if (!clsCom.ValidationField(ExcelBNMColumn, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, null, out StatusMessage))
                                            {
                                                errCount = errCount + 1;
                                                errorMessageExcel((errCount).ToString(), ExcelFile.Name, ws.Name, ExcelRecord.ToString(), StatusMessage);
                                            }
                                            else
                                            {
                                                StatusMessage = string.Empty;
                                                // A reformat failure is logged, and the row is still
                                                // added below with the values then held in txtvalue.
                                                if (!clsCom.ReformatData(ExcelBNMColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                                                {
                                                    errCount = errCount + 1;
                                                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, ws.Name, ExcelRecord.ToString(), StatusMessage);
                                                }
                                                // dtBNM is not recreated in this method, so rows are
                                                // appended to what it already holds, and it must
                                                // already have the BNMCODE and BANKNAME columns.
                                                DataRow dr = dtBNM.NewRow();
                                                dr["BNMCODE"] = txtvalue[0];
                                                dr["BANKNAME"] = txtvalue[1];
                                                dtBNM.Rows.Add(dr);
                                            }


                                        }


                                    }
                                }
                            }
                            else
                            {
                                // The error is logged with record "0" because it concerns the
                                // sheet as a whole rather than one row.
                                errCount = errCount + 1;
                                errorMessageExcel((errCount).ToString(), ExcelFile.Name, ws.Name, "0", "BNM Tab has invalid column.");
                            }
                        }

                        // The two sheet names differ, so at most one handler runs for any sheet.
                        if (ws.Name == "CompanyInfo")
                        {
                            // errorRecordField counts only header problems in rows 1 and 4, apart
                            // from errCount, and decides whether the load aborts.
                            int errorRecordField = 0;
                            // dtCompany is rebuilt on each call, unlike dtBNM, so its rows come
                            // only from this workbook.
                            dtCompany = new DataTable();
                            dtCompany.Columns.Add("COMPNAME");
                            dtCompany.Columns.Add("ORGCODE");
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
                            // Rule block for column 1, the company name: mandatory and
                            // alphanumeric. Field names and lengths are not set here; they are
                            // read from the sheet's header rows below.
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

                            // Rule block for column 2, the organisation code: mandatory and
                            // numeric.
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
                            // Resetting errCount restarts error numbering at 1 for this sheet, so
                            // numbers already given to errors from a BNM sheet read earlier are
                            // used again.
                            errCount = 0;

                            // A sheet with fewer used columns than ExcelCompanyColumn is passed
                            // over with no message and leaves SetupTab false, which the final
                            // check reports as a missing sheet.
                            if (range.Columns.Count >= ExcelCompanyColumn)
                            {
                                SetupTab = true;
                                if (range.Rows.Count >= 3)
                                {
                                    fieldname = new List<string>();
                                    fieldlength = new List<int>();
                                    string errValue = string.Empty;
                                    // Header block: row 1 holds each column's maximum length and
                                    // row 4 its name; rows 2 and 3 are not read. All columns are
                                    // checked before any return, so every header error is logged
                                    // in one pass.
                                    for (int ExcelField = 1; ExcelField <= ExcelCompanyColumn; ExcelField++)
                                    {
                                        if (range.Cells[1, ExcelField].Value != null)
                                        {
                                            if (clsCom.isNumeric(range.Cells[1, ExcelField].Value.ToString().Trim(), false, out errValue))
                                            {
                                                // The cell value is converted, so a length held as
                                                // a number or as text is read alike.
                                                fieldlength.Add(Convert.ToInt32(range.Cells[1, ExcelField].Value));
                                            }
                                            else
                                            {
                                                errCount = errCount + 1;
                                                errorRecordField = errorRecordField + 1;
                                                errorMessageExcel((errCount).ToString(), ExcelFile.Name, ws.Name, "1", "Field length at column " + ExcelField.ToString() + " not a valid numeric.");
                                            }


                                        }
                                        else
                                        {
                                            errCount = errCount + 1;
                                            errorRecordField = errorRecordField + 1;
                                            errorMessageExcel((errCount).ToString(), ExcelFile.Name, ws.Name, "1", "Field length at column " + ExcelField.ToString() + " is empty.");
                                        }

                                        // A missing name is logged against record "1" like the
                                        // length errors, although the name is read from row 4.
                                        if (range.Cells[4, ExcelField].Value != null)
                                        {
                                            fieldname.Add(range.Cells[4, ExcelField].Value.ToString().Trim());
                                        }
                                        else
                                        {
                                            errCount = errCount + 1;
                                            errorRecordField = errorRecordField + 1;
                                            errorMessageExcel((errCount).ToString(), ExcelFile.Name, ws.Name, "1", "Field Name at column " + ExcelField.ToString() + " is empty.");
                                        }

                                    }
                                    // Any header error aborts the whole load here, because the row
                                    // checks below need one length and one name per column.
                                    if (errorRecordField > 0)
                                    {
                                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                                        _status = "One or more field length or field name is empty!";
                                        return false;
                                    }
                                    // Data rows start at 5, below the header block.
                                    for (int ExcelRecord = 5; ExcelRecord <= range.Rows.Count; ExcelRecord++)
                                    {
                                        bool _exists = false;
                                        // _exists is true when the row has data; a row with both
                                        // cells empty ends the read, so rows after a blank row are
                                        // ignored.
                                        for (int ExcelField = 1; ExcelField <= ExcelCompanyColumn; ExcelField++)
                                        {
                                            if (range.Cells[ExcelRecord, ExcelField].Value != null)
                                            {
                                                _exists = true;
                                                break;
                                            }
                                        }
                                        if (!_exists)
                                        {
                                            break;
                                        }
                                        // Empty cells become "" rather than null, so txtvalue
                                        // always has ExcelCompanyColumn entries and stays aligned
                                        // with the rule lists.
                                        txtvalue = new List<string>();
                                        for (int ExcelField = 1; ExcelField <= ExcelCompanyColumn; ExcelField++)
                                        {
                                            if (range.Cells[ExcelRecord, ExcelField].Value != null)
                                            {

                                                txtvalue.Add(range.Cells[ExcelRecord, ExcelField].Value.ToString().Trim());
                                            }
                                            else
                                            {
                                                txtvalue.Add(string.Empty);
                                            }
                                        }
                                        StatusMessage = string.Empty;
                                        // Unlike the BNM sheet, the regexPattern list is passed
                                        // here; both of its entries are "NONE".
                                        if (!clsCom.ValidationField(ExcelCompanyColumn, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                                        {
                                            errCount = errCount + 1;
                                            errorMessageExcel((errCount).ToString(), ExcelFile.Name, ws.Name, ExcelRecord.ToString(), StatusMessage);
                                        }
                                        else
                                        {

                                            StatusMessage = string.Empty;
                                            // As with the BNM sheet, a reformat failure is logged
                                            // but the row is still stored.
                                            if (!clsCom.ReformatData(ExcelCompanyColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                                            {
                                                errCount = errCount + 1;
                                                errorMessageExcel(errCount.ToString(), ExcelFile.Name, ws.Name, ExcelRecord.ToString(), StatusMessage);
                                            }
                                            DataRow dr = dtCompany.NewRow();
                                            dr["COMPNAME"] = txtvalue[0];
                                            dr["ORGCODE"] = txtvalue[1];
                                            dtCompany.Rows.Add(dr);

                                            // The combo entry is built from the raw cell values,
                                            // not from txtvalue after reformatting: cells "ABC"
                                            // and "1001" give "ABC (1001)".
                                            comboCompanyCode.Items.Add(range.Cells[ExcelRecord, 1].Value.ToString().Trim() + " (" + range.Cells[ExcelRecord, 2].Value.ToString().Trim() + ")");
                                        }
                                    }
                                    // The placeholder text is set after the loop, even when no
                                    // company row was added.
                                    comboCompanyCode.Text = "Company Code - (Org. Code)";
                                }
                                else
                                {
                                    // Fewer than three used rows means the header block in rows 1
                                    // to 4 cannot be complete.
                                    KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                                    _status = ws.Name + " tab detected error at top three rows. Please download the updated template.";
                                    return false;
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure inside the loop is shown to the user; Excel is closed and the method
                // returns false, since the sheets were loaded only in part.
                MessageBox.Show("Unexpected Error: " + e.Message, "Unexpected Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Unexpected Error: " + e.Message;
                return false;
            }

            // Closing runs here after the loop, so the workbook is released before the final
            // checks.
            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

            // These checks run only after Excel is released; each one adds to errCount, and when
            // both sheets are missing only the BNM message is returned.
            if (!BNMTab)
            {
                errCount = errCount + 1;
                _status = "BNM Code sheet cannot found. Please download the updated template.";
                return false;
            }
            if (!SetupTab)
            {
                errCount = errCount + 1;
                _status = "CompanyInfo sheet cannot found. Please download the updated template.";
                return false;
            }

            // Reached only when both flags are set; errCount may still be non-zero from logged row
            // errors.
            return true;
        }
    }
}
