/*
 * Reads the workbook named by ExcelFile through Excel interop and loads two lookup sheets: BNM
 * codes go into dtBNM, and company name and org code pairs go into dtCompany and comboCompanyCode.
 * Only sheets whose names appear in _tablist are read. For each data row, the form-level rule
 * lists are passed with the row values to clsCom.ValidationField, and rows that pass then go
 * through clsCom.ReformatData before being stored. Row faults are numbered through errCount and
 * logged with errorMessageExcel instead of ending the read. KillExcel is called on every return
 * path, and the result is true only when both the BNM Code and CompanyInfo sheets were found in a
 * usable shape.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmBulkPaymentEmail : Form
    {
        /// <summary>
        /// Returns false with _status set in these cases: Excel cannot start, the CompanyInfo
        /// header is faulty or short, an exception occurs, or either required sheet was not
        /// flagged. A true result says nothing about row faults, which are only counted in errCount
        /// and written through errorMessageExcel.
        /// </summary>
        private bool CheckExcelTab(List<string> _tablist, out string _status)
        {
            // Both flags are set only inside the sheet loop, so they must be cleared first;
            // otherwise a result left from an earlier call would let a workbook with a missing
            // sheet pass.
            BNMTab = false;
            SetupTab = false;
            // Cleared so that company entries from an earlier workbook don't remain alongside the
            // ones added from this workbook.
            comboCompanyCode.Items.Clear();

            _status = string.Empty;
            bool _rst = default;

            // If start-up fails, Excel is closed and the method returns at once, so the flags stay
            // false and the missing-sheet checks at the end are never reached.
            if (ExcelStartUp(ExcelFile.FullName, null, out _status) == false){
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _rst = false;
                return _rst;
            }

            try
            {
                // Sheets are visited in workbook order and the two known names are handled
                // independently, so either sheet may come first.
                foreach (Worksheet ws in xlsWSs)
                {
                    // UsedRange gives the row and column counts tested below, and the Cells
                    // indexes used on it start at 1.
                    Range range = ws.UsedRange;

                    // A sheet whose name is not in _tablist is skipped even if it is one of the
                    // two known names, which leaves its flag false and makes the method fail at
                    // the end.
                    if (_tablist.Any(en => ws.Name == en))
                    {
                        if (ws.Name == "BNM Code")
                        {
                            // The rule lists are form-level fields shared with the CompanyInfo
                            // block, so they are rebuilt here. Index k of every list describes the
                            // k-th value placed in txtvalue.
                            fieldname = new List<string>();
                            needvalidate = new List<bool>();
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

                            //BNM
                            fieldname.Add("BNM Code");
                            needvalidate.Add(true);                             //NEED VALIDATE
                            mandatorycheck.Add(true);                           //MAND
                            datatype.Add("NUMERIC");                            //DATATYPE
                            onlypositive.Add(false);                            //ONLY POSITIVE
                            needformat.Add(true);                               //NEED FORMATTING
                            needconvert.Add(false);                             //NEED CONVERT
                            dataformat.Add("-1");                               //DATAFORMAT PASSING VALUE
                            validatelength.Add(true);                           //VALIDATE LENGTH
                            // For this sheet the lengths are fixed in code: 2 for the code and 100
                            // for the bank name. CompanyInfo instead reads its lengths from the
                            // sheet's first row.
                            fieldlength.Add(2);                                 //LENGTH
                            truncate.Add(false);                                // TRUNCATE
                            regexPattern.Add("NONE");                           // REGEX

                            fieldname.Add("Bank Name");
                            needvalidate.Add(true);                             //NEED VALIDATE
                            mandatorycheck.Add(true);                           //MAND
                            datatype.Add("ALPHANUMERIC");                       // DATA TYPE
                            onlypositive.Add(false);                            // ONLY POSITIVE ?
                            needformat.Add(true);                               // NEED FORMATTING
                            needconvert.Add(false);                             // NEED CONVERT ?
                            dataformat.Add("NONE");                             // DATAFORMAT PASSING VALUE
                            validatelength.Add(true);                           // VALIDATE LENGTH ?
                            fieldlength.Add(100);                                 // LENGTH
                            truncate.Add(false);                                // TRUNCATE
                            regexPattern.Add("NONE");                           // REGEX

                            // If the used range has no columns, the sheet is logged as invalid,
                            // and because BNMTab stays false it is also reported as not found at
                            // the end.
                            if (range.Columns.Count >= 1)
                            {
                                // Row 1 is a header, so at least one data row is needed. A sheet
                                // holding only the header leaves BNMTab false and is reported at
                                // the end as not found, with no row error logged.
                                if (range.Rows.Count >= 2)
                                {
                                    BNMTab = true;

                                    // Reading stops at the first row whose first cell is empty, so
                                    // any rows below that gap are ignored.
                                    for (int i = 2; i <= range.Rows.Count; i++)
                                    {
                                        // A fresh list for each row keeps values from the previous
                                        // row out of this one.
                                        txtvalue = new List<string>();

                                        // Empty Row, exit and continue to field validation
                                        if (range.Cells[i, 1].Value == null)
                                        {
                                            break;
                                        }

                                        string strBNM = range.Cells[i, 1].Value.ToString().Trim().ToString();
                                        // Each cell holds code and name joined by a hyphen, e.g.
                                        // "12-Some Bank" gives ["12", "Some Bank"]. The parts are
                                        // not trimmed, so "12 - Some Bank" gives "12 " and " Some
                                        // Bank". Only the first two parts are used, so
                                        // "12-Some-Bank" keeps just "Some" as the name.
                                        string[] arrBNM = strBNM.Split('-');

                                        txtvalue.Add(arrBNM[0]);
                                        if (arrBNM.Length > 1)
                                        {
                                            txtvalue.Add(arrBNM[1]);
                                        }

                                        StatusMessage = string.Empty;
                                        // Null is passed in place of the regex list for this
                                        // sheet, whereas the CompanyInfo rows pass regexPattern.
                                        if (clsCom.ValidationField(ExcelBNMColumn,
                                                                    txtvalue,
                                                                    fieldname,
                                                                    needvalidate,
                                                                    mandatorycheck,
                                                                    datatype,
                                                                    onlypositive,
                                                                    dataformat,
                                                                    validatelength,
                                                                    fieldlength,
                                                                    null,
                                                                    out StatusMessage) == false)
                                        {
                                            // A failed row is logged with its sheet row number and
                                            // is not added to dtBNM; reading goes on with the next
                                            // row.
                                            errCount++;
                                            errorMessageExcel(errCount.ToString(),
                                                              ExcelFile.Name,
                                                              ws.Name,
                                                              i.ToString(),
                                                              StatusMessage);
                                        }
                                        else
                                        {
                                            StatusMessage = string.Empty;
                                            // txtvalue is handed to ReformatData, and whatever it
                                            // holds after the call is what gets stored.
                                            if (clsCom.ReformatData(ExcelBNMColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage) == false)
                                            {
                                                errCount++;
                                                errorMessageExcel(errCount.ToString(), ExcelFile.Name, ws.Name, i.ToString(), StatusMessage);
                                            }

                                            // The row is added even when ReformatData reported a
                                            // fault, so dtBNM can hold a row that also appears in
                                            // the error log.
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
                                // Row "0" marks a sheet-level fault rather than a data row.
                                errCount++;
                                errorMessageExcel(errCount.ToString(),
                                                    ExcelFile.Name,
                                                    ws.Name,
                                                    "0",
                                                    "BNM Tab has invalid column.");
                            }
                        }
                        // This is not an else branch, but a sheet has only one name, so at most
                        // one of the two blocks runs for each sheet.
                        if (ws.Name == "CompanyInfo")
                        {
                            // err counts only this sheet's header faults, separately from
                            // errCount, so the header check can stop the method regardless of
                            // errors logged earlier.
                            int err = 0;
                            // Only the per-field rules are set here. fieldname and fieldlength are
                            // taken from the sheet's own header rows below.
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

                            //CompanyName
                            needvalidate.Add(true); //NEED VALIDATE
                            mandatorycheck.Add(true); //MAND
                            datatype.Add("ALPHANUMERIC"); // DATA TYPE
                            onlypositive.Add(false); // ONLY POSITIVE ?
                            needformat.Add(true); // NEED FORMATTING
                            needconvert.Add(false); // NEED CONVERT ?
                            dataformat.Add("NONE"); // DATAFORMAT PASSING VALUE
                            validatelength.Add(true); // VALIDATE LENGTH ?
                            truncate.Add(false); // TRUNCATE
                            regexPattern.Add("NONE"); // REGEX

                            //OrgCode
                            needvalidate.Add(true); //NEED VALIDATE
                            mandatorycheck.Add(true); //MAND
                            datatype.Add("NUMERIC"); //DATATYPE
                            onlypositive.Add(false); //ONLY POSITIVE
                            needformat.Add(true); //NEED FORMATTING
                            needconvert.Add(false); //NEED CONVERT
                            dataformat.Add("-1"); //DATAFORMAT PASSING VALUE
                            validatelength.Add(true); //VALIDATE LENGTH
                            truncate.Add(false); // TRUNCATE
                            regexPattern.Add("NONE"); // REGEX

                            // errCount is reset here, so error numbering restarts at 1 for this
                            // sheet and any count from a BNM Code sheet read earlier is dropped.
                            // If BNM Code comes after this sheet, its errors continue this count.
                            errCount = 0;

                            // With fewer used columns than ExcelCompanyColumn, nothing is logged
                            // and SetupTab stays false, so the outcome is the not-found message at
                            // the end.
                            if (range.Columns.Count >= ExcelCompanyColumn)
                            {
                                SetupTab = true;

                                // Row 1 gives each column's length rule and row 4 its field name,
                                // and data starts at row 5. Rows 2 and 3 are not read here.
                                if (range.Rows.Count >= 4)
                                {
                                    fieldname = new List<string>();
                                    fieldlength = new List<int>();

                                    string errValue = string.Empty;
                                    // Every header column is checked before the method stops, so
                                    // all missing or non-numeric entries are logged in a single
                                    // pass.
                                    for (int i = 1; i <= ExcelCompanyColumn; i++)
                                    {
                                        if (range.Cells[1, i].Value != null)
                                        {
                                            // A non-numeric length is logged but not added, which
                                            // would make fieldlength shorter than the column
                                            // count; the err check after the loop keeps such a
                                            // list from being used.
                                            if (clsCom.isNumeric(range.Cells[1, i].Value.ToString().Trim(), false, out errValue) == true)
                                            {
                                                // The cell value is converted, so a length held as
                                                // a number (50.0) or as text ("50") is read alike.
                                                fieldlength.Add(Convert.ToInt32(range.Cells[1, i].Value));
                                            }
                                            else
                                            {
                                                errCount++;
                                                err++;
                                                errorMessageExcel(errCount.ToString(),
                                                                    ExcelFile.Name,
                                                                    ws.Name,
                                                                    "1",
                                                                    "Field length at column " + i.ToString() + " not a valid numeric.");
                                            }
                                        }
                                        else
                                        {
                                            errCount++;
                                            err++;
                                            errorMessageExcel(errCount.ToString(),
                                                                ExcelFile.Name,
                                                                ws.Name,
                                                                "1",
                                                                "Field length at column " + i.ToString() + " is empty.");
                                        }

                                        if (range.Cells[4, i].Value != null)
                                        {
                                            // Names come from row 4 and are passed to
                                            // ValidationField for the value at the same index.
                                            fieldname.Add(range.Cells[4, i].Value.ToString().Trim());
                                        }
                                        else
                                        {
                                            errCount++;
                                            err++;
                                            // A missing name is also reported against row "1",
                                            // even though the names sit in row 4.
                                            errorMessageExcel(errCount.ToString(),
                                                              ExcelFile.Name,
                                                              ws.Name,
                                                              "1",
                                                              "Field Name at column " + i.ToString() + " is empty.");
                                        }
                                    }

                                    // Any header fault closes Excel and stops the method here,
                                    // before the BNM and CompanyInfo flags are checked.
                                    if (err > 0)
                                    {
                                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                                        _status = "One or more field length or field name is empty!";
                                        _rst = false;
                                        return _rst;
                                    }

                                    // Data rows are read from row 5 until the first row whose
                                    // cells in columns 1 to ExcelCompanyColumn are all empty; rows
                                    // after it are ignored.
                                    for (int i = 5; i <= range.Rows.Count; i++)
                                    {
                                        // A row with data in any one column counts as present, so
                                        // a row missing only some values is still read and left to
                                        // validation.
                                        bool _exists = false;

                                        //check all are empty
                                        for (int j = 1; j <= ExcelCompanyColumn; j++)
                                        {
                                            if (range.Cells[i, j].Value != null)
                                            {
                                                _exists = true;
                                                break;
                                            }
                                        }
                                        
                                        if (_exists == false)
                                        {
                                            break;
                                        }

                                        // Empty cells become empty strings so that each value
                                        // keeps its column index; for example, a row with only an
                                        // org code gives ["", "1234"], and the org code stays at
                                        // index 1.
                                        txtvalue = new List<string>();
                                        for (int j = 1; j <= ExcelCompanyColumn; j++)
                                        {
                                            if (range.Cells[i, j].Value != null)
                                            {
                                                txtvalue.Add(range.Cells[i, j].Value.ToString().Trim());
                                            }
                                            else
                                            {
                                                txtvalue.Add(string.Empty);
                                            }
                                        }

                                        StatusMessage = string.Empty;
                                        // Here the regex list is passed, and fieldname and
                                        // fieldlength are the ones read from the header rows.
                                        if (clsCom.ValidationField(ExcelCompanyColumn,
                                                                   txtvalue,
                                                                   fieldname,
                                                                   needvalidate,
                                                                   mandatorycheck,
                                                                   datatype,
                                                                   onlypositive,
                                                                   dataformat,
                                                                   validatelength,
                                                                   fieldlength,
                                                                   regexPattern,
                                                                   out StatusMessage) == false)
                                        {
                                            // A failing row is logged and skipped, so it reaches
                                            // neither dtCompany nor the combo box.
                                            errCount++;
                                            errorMessageExcel(errCount.ToString(),
                                                              ExcelFile.Name,
                                                              ws.Name,
                                                              i.ToString(),
                                                              StatusMessage);
                                        }
                                        else
                                        {
                                            StatusMessage = string.Empty;
                                            if (clsCom.ReformatData(ExcelCompanyColumn, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage) == false)
                                            {
                                                errCount++;
                                                errorMessageExcel(errCount.ToString(), ExcelFile.Name, ws.Name, i.ToString(), StatusMessage);
                                            }

                                            // As in the BNM block, the row is stored even when
                                            // ReformatData reported a fault.
                                            DataRow dr = dtCompany.NewRow();
                                            dr["COMPNAME"] = txtvalue[0];
                                            dr["ORGCODE"] = txtvalue[1];
                                            dtCompany.Rows.Add(dr);

                                            // The combo entry joins name and org code, e.g. "ABC
                                            // Trading (1234)". Only the first two values are used
                                            // here.
                                            string _val = txtvalue[0] + " (" + txtvalue[1] + ")";
                                            comboCompanyCode.Items.Add(_val);
                                        }
                                    }

                                    // Set once all rows are loaded, as the text shown before the
                                    // user picks an entry.
                                    comboCompanyCode.Text = "Company Code - (Org. Code)";
                                }
                                else
                                {
                                    // Too few rows means the header is incomplete. Unlike the
                                    // column check, this stops the method at once with its own
                                    // message.
                                    KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                                    _status = ws.Name + " tab detected error at top three rows. Please download the updated template.";
                                    _rst = false;
                                    return _rst;
                                }
                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the sheet loop. The message is shown to the user, Excel is
                // closed and the method returns false, since the sheets were only partly read.
                MessageBox.Show("Unexpected Error: " + ex.Message,
                                "Unexpected Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Unexpected Error: " + ex.Message;
                _rst = false;
                return _rst;
            }

            // Excel is closed on every path that reaches this line.
            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

            // BNM Code is checked first, so when both sheets are missing only its message is
            // returned.
            if (BNMTab == false)
            {
                // errCount is raised so the count covers the missing sheet, but no entry for it is
                // written through errorMessageExcel.
                errCount++;
                _status = "BNM Code sheet cannot found. Please download the updated template.";
                _rst = false;
            }
            else if (SetupTab == false)
            {
                errCount++;
                _status = "CompanyInfo sheet cannot found. Please download the updated template.";
                _rst = false;
            }
            else
            {
                // True means both sheets were found, not that every row passed; failed rows were
                // logged and left out of the tables.
                _rst = true;
            }

            return _rst;
        }
    }
}
