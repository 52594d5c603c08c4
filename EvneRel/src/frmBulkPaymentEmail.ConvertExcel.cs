/*
 * Reads one worksheet of a bulk-payment workbook through Excel and turns its data rows into
 * fixed-width payment records and a summary DataTable. ExcelStartUp runs first and the method then
 * reads xlsRange and thisSheet, checking rows 1 and 3 for field lengths and names before walking
 * data from row 4. Columns 1 to ExcelColumnCount1 hold a main payment row and columns 10 to
 * ExcelColumnCount2 hold an extra row. Each group is validated and reformatted by clsCom, then
 * passed to clsCom.GenerateDetail with strDetail. Row problems are logged through
 * errorMessageExcel with a running errCount and do not stop the loop; every exit path calls
 * KillExcel.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmBulkPaymentEmail : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns false only when the sheet cannot be opened, its header rows are unusable, or
        /// Excel fails to shut down; per-row errors leave the result true.
        /// </summary>
        private bool ConvertExcel(string _tabname, out string _status)
        {
            // A fresh table is built on each call, and rows are filled by position at the end of
            // each valid main row, so the order of these seven columns must match the order of
            // excelrow.
            dtexcel = new DataTable();
            dtexcel.Columns.Add("TRANSREFNO");
            dtexcel.Columns.Add("BENEIC");
            dtexcel.Columns.Add("BENENAME");
            dtexcel.Columns.Add("ACCNO");
            dtexcel.Columns.Add("BANKCODE");
            dtexcel.Columns.Add("PAYTYPE");
            dtexcel.Columns.Add("PAYAMOUNT");

            _status = string.Empty;
            // On failure _status keeps ExcelStartUp's message, and KillExcel's own status is
            // discarded with out _ so that message is not overwritten.
            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status))
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }

            int ecolumns = xlsRange.Columns.Count;
            // The header checks and the extra-group loops read columns up to ExcelColumnCount2, so
            // a sheet narrower than that is rejected here.
            if (ecolumns < ExcelColumnCount2)
            {
                // KillExcel reports into StatusMessage here so _status can carry the column
                // message set on the next line.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "The columns of the sheet is less than " + ExcelColumnCount2.ToString() + ".";
                return false;
            }
            emailregex = "^[A-Za-z0-9._%+-]+@(?:[A-Za-z0-9-]+\\.)+[A-Za-z]{2,4}$";
            // These ten lists run in parallel: index k in every list describes main column k+1, so
            // each block below must add exactly one entry to every list, or the columns fall out
            // of step.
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
            // This pattern matches any single character outside the printable ASCII range from
            // space to tilde; clsCom.ValidationField decides how a match is treated.
            regexPattern.Add("(?![ -~]).");

            // Column 2 is optional, and its pattern matches any character that is not an ASCII
            // letter or digit.
            needvalidate.Add(true);
            mandatorycheck.Add(false);
            datatype.Add("ALPHANUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(false);
            dataformat.Add("NONE");
            validatelength.Add(true);
            truncate.Add(false);
            regexPattern.Add("(?![a-zA-Z0-9]).");

            // Columns 3 and 4 are mandatory numeric fields sharing the same settings.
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

            // Column 5 is the only main column with needconvert set; it later feeds TotalAmount
            // through Convert.ToInt64, so after ReformatData it must be integer text or that call
            // throws.
            needvalidate.Add(true);
            mandatorycheck.Add(true);
            datatype.Add("NUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(true);
            dataformat.Add("100");
            validatelength.Add(true);
            truncate.Add(false);
            regexPattern.Add("NONE");

            needvalidate.Add(true);
            mandatorycheck.Add(false);
            datatype.Add("ALPHANUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(false);
            dataformat.Add("NONE");
            validatelength.Add(true);
            truncate.Add(false);
            // The class [-//] holds '-' and '/', the slash being listed twice; column 6 is
            // optional.
            regexPattern.Add("[-//]");

            // Column 7 is mandatory and is checked against the email pattern built above.
            needvalidate.Add(true);
            mandatorycheck.Add(true);
            datatype.Add("ALPHANUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(false);
            dataformat.Add("NONE");
            validatelength.Add(true);
            truncate.Add(false);
            regexPattern.Add(emailregex);

            // Column 8 is mandatory and column 9 optional, and neither has a pattern.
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
            mandatorycheck.Add(false);
            datatype.Add("ALPHANUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(false);
            dataformat.Add("NONE");
            validatelength.Add(true);
            truncate.Add(false);
            regexPattern.Add("NONE");

            // The extra group has its own parallel lists with four entries, for columns 10 to 13,
            // matching the literal 4 passed to ValidationField and ReformatData below.
            needvalidateext = new List<bool>();
            mandatorycheckext = new List<bool>();
            datatypeext = new List<string>();
            onlypositiveext = new List<bool>();
            needformatext = new List<bool>();
            needconvertext = new List<bool>();
            dataformatext = new List<string>();
            validatelengthext = new List<bool>();
            truncateext = new List<bool>();
            regexPatternext = new List<string>();
            needvalidateext.Add(true);
            mandatorycheckext.Add(true);
            datatypeext.Add("ALPHANUMERIC");
            onlypositiveext.Add(false);
            needformatext.Add(true);
            needconvertext.Add(false);
            dataformatext.Add("NONE");
            validatelengthext.Add(true);
            truncateext.Add(false);
            regexPatternext.Add("NONE");

            needvalidateext.Add(true);
            mandatorycheckext.Add(true);
            datatypeext.Add("DATETIME");
            onlypositiveext.Add(false);
            needformatext.Add(true);
            needconvertext.Add(true);
            // Accepted input date formats are listed before '>' and the output format after it,
            // for example 5/3/2024 (d/M/yyyy) is rewritten as 05032024.
            dataformatext.Add("dd/MM/yy|dd/MM/yyyy|d/M/yy|d/M/yyyy>ddMMyyyy");
            // The date column is the only entry in either group with validatelength off.
            validatelengthext.Add(false);
            truncateext.Add(false);
            regexPatternext.Add("NONE");

            needvalidateext.Add(true);
            mandatorycheckext.Add(true);
            datatypeext.Add("ALPHANUMERIC");
            onlypositiveext.Add(false);
            needformatext.Add(true);
            needconvertext.Add(false);
            dataformatext.Add("NONE");
            validatelengthext.Add(true);
            truncateext.Add(false);
            regexPatternext.Add("NONE");

            // Column 13 is numeric and converted with the same "100" format as main column 5.
            needvalidateext.Add(true);
            mandatorycheckext.Add(true);
            datatypeext.Add("NUMERIC");
            onlypositiveext.Add(false);
            needformatext.Add(true);
            needconvertext.Add(true);
            dataformatext.Add("100");
            validatelengthext.Add(true);
            truncateext.Add(false);
            regexPatternext.Add("NONE");

            int rows = xlsRange.Rows.Count;
            // Rows 1 to 3 are header rows (row 1 lengths, row 3 field names) and data starts at
            // row 4, so fewer than three rows means no usable template.
            if (rows < 3)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = thisSheet.Name + " tab detected error at top three rows. Please download the updated template.";
                return false;
            }

            // chkLength stays true only when every row-1 cell is filled; an
            // empty cell sets it to false.
            bool chkLength = true;
            // Value is tested for null before ToString, because an empty cell gives a null Value
            // and calling ToString on it would throw.
            for (int i = 1; i <= ExcelColumnCount2; i++) if (xlsRange.Cells[1, i].Value == null || string.IsNullOrEmpty(xlsRange.Cells[1, i].Value.ToString()))
                {
                    chkLength = false;
                    break;
                }

            // Same scan over row 3, which holds the field names.
            bool chkFieldname = true;
            for (int i = 1; i <= ExcelColumnCount2; i++) if (xlsRange.Cells[3, i].Value == null || string.IsNullOrEmpty(xlsRange.Cells[3, i].Value.ToString()))
                {
                    chkFieldname = false;
                    break;
                }

            // Both problems are logged separately, each with its own errCount step and sheet row
            // ("1" or "3"), before the single early return.
            if (!chkLength || !chkFieldname)
            {
                 if (!chkLength)
                {
                    errCount = errCount + 1;
                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, "1", "There is missing field length.");
                }

                if (!chkFieldname)
                {
                    errCount = errCount + 1;
                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, "3", "There is missing field name.");
                }

                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Either field name or field length is empty. Please download the latest template.";
                return false;
            }

            char[] strseparator = { '\n', '\t' };
            char strpad = ' ';

            // fieldname index i-1 holds column i, and fieldnameext index i-10 holds column i; the
            // error messages below depend on these offsets.
            fieldname = new List<string>();
            for (int i = 1; i <= ExcelColumnCount1; i++)
                fieldname.Add(ReplaceSpecialCharacter(xlsRange.Cells[3, i].Value.ToString().Trim(), strseparator, strpad));

            fieldnameext = new List<string>();
            for (int i = 10; i <= ExcelColumnCount2; i++)
                fieldnameext.Add(ReplaceSpecialCharacter(xlsRange.Cells[3, i].Value.ToString().Trim(), strseparator, strpad));

            // chkLength is reused so that every non-numeric length is logged before the method
            // stops, letting the user see all bad columns in one pass.
            fieldlength = new List<int>();
            chkLength = true;
            string errValue = string.Empty;
            for (int i = 1; i <= ExcelColumnCount1; i++)
            {
                // isNumeric is checked on the trimmed text first, so the cell value, a number or
                // text, is converted only when it is numeric.
                if (clsCom.isNumeric(xlsRange.Cells[1, i].Value.ToString().Trim(), false, out errValue))
                {
                    // Convert.ToInt32 on a double cell value rounds to the nearest integer (ties
                    // to even), so a length typed as 12 yields 12.
                    fieldlength.Add(Convert.ToInt32(xlsRange.Cells[1, i].Value));
                }
                else
                {
                    chkLength = false;
                    errCount = errCount + 1;
                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length of " + fieldname[i - 1] + " not a valid numeric.");
                }
            }

            fieldlengthext = new List<int>();
            for (int i = 10; i <= ExcelColumnCount2; i++)
            {
                if (clsCom.isNumeric(xlsRange.Cells[1, i].Value.ToString().Trim(), false, out errValue))
                {
                    fieldlengthext.Add(Convert.ToInt32(xlsRange.Cells[1, i].Value));
                }
                else
                {
                    chkLength = false;
                    errCount = errCount + 1;
                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length of " + fieldnameext[i - 10] + " not a valid numeric.");
                }
            }

            // Returning here also protects the fixed indexes below: a skipped length leaves
            // fieldlength short, and fieldlength[8] would then be out of range.
            if (!chkLength)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "One or more field length not valid numeric.";
                return false;
            }

            // These carry state across rows: valid tells whether the latest main row produced a
            // record, and fdetail whether a main row has been seen since the last extra row.
            bool valid = false, fdetail = false;
            strlength = new List<int>();
            strpattern = new List<char>();
            strpadding = new List<string>();
            strpadspace = new List<bool>();
            strlength.Add(2);
            strpattern.Add('0');
            strpadding.Add("LEFT");
            strpadspace.Add(false);
            strlength.Add(7);
            strpattern.Add('0');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);
            strlength.Add(fieldlength[3]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);
            strlength.Add(fieldlength[0]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);
            strlength.Add(fieldlength[4]);
            strpattern.Add('0');
            strpadding.Add("LEFT");
            strpadspace.Add(false);
            strlength.Add(fieldlength[5]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);
            strlength.Add(fieldlength[1]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);
            strlength.Add(1);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);
            strlength.Add(fieldlength[6]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);
            strlength.Add(fieldlength[7]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);
            strlength.Add(fieldlength[8]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);

            // Layout of the 7-field record for an extra row: "00", main column 8 at
            // fieldlength[7], then columns 10, 12, 13 and 11 at their own row-1 lengths, and a
            // final 10-wide field.
            strlengthext = new List<int>();
            strpatternext = new List<char>();
            strpaddingext = new List<string>();
            strpadspaceext = new List<bool>();
            strlengthext.Add(2);
            strpatternext.Add('0');
            strpaddingext.Add("LEFT");
            strpadspaceext.Add(false);
            strlengthext.Add(fieldlength[7]);
            strpatternext.Add(' ');
            strpaddingext.Add("RIGHT");
            strpadspaceext.Add(false);
            strlengthext.Add(fieldlengthext[0]);
            strpatternext.Add(' ');
            strpaddingext.Add("RIGHT");
            strpadspaceext.Add(false);
            strlengthext.Add(fieldlengthext[2]);
            strpatternext.Add(' ');
            strpaddingext.Add("RIGHT");
            strpadspaceext.Add(false);
            strlengthext.Add(fieldlengthext[3]);
            strpatternext.Add('0');
            strpaddingext.Add("LEFT");
            strpadspaceext.Add(false);
            strlengthext.Add(fieldlengthext[1]);
            strpatternext.Add(' ');
            strpaddingext.Add("RIGHT");
            strpadspaceext.Add(false);
            strlengthext.Add(10);
            strpatternext.Add(' ');
            strpaddingext.Add("RIGHT");
            strpadspaceext.Add(false);

            // Rows are read from 4 onward, and the loop ends at the first row with nothing in
            // either column group, so anything below a blank row is ignored.
            for (int j = 4; j <= rows; j++)
            {
                bool hasvalue = false;
                for (int i = 1; i <= ExcelColumnCount1; i++)
                {
                    // Only a null Value counts as empty, so a cell holding just spaces still marks
                    // the row as having data.
                    if (xlsRange.Cells[j, i].Value != null)
                    {
                        hasvalue = true;
                        break;
                    }
                }

                bool hasvalueext = false;
                for (int i = 10; i <= ExcelColumnCount2; i++)
                {
                    if (xlsRange.Cells[j, i].Value != null)
                    {
                        hasvalueext = true;
                        break;
                    }
                }

                if (!hasvalue && !hasvalueext) // empty row
                {
                    break;
                }
                else
                {
                    // A row may fill both groups; the main group is handled first so the extra
                    // group in the same row can use its txtvalue.
                    if (hasvalue)
                    {
                        fdetail = true;

                        txtvalue = new List<string>();
                        for (int i = 1; i <= ExcelColumnCount1; i++)
                        {
                            if (xlsRange.Cells[j, i].Value != null) // not empty
                            {
                                // For any column whose header contains BNM in any case, only the
                                // text before the first '-' is kept, e.g. "1234-ABC" becomes
                                // "1234".
                                if (fieldname[i - 1].ToUpper().IndexOf("BNM") > -1)
                                {
                                    var value = xlsRange.Cells[j, i].Value.ToString().Trim().Split('-')[0];

                                    txtvalue.Add(value);
                                }
                                else
                                    txtvalue.Add(xlsRange.Cells[j, i].Value.ToString().Trim());
                            }
                            else
                            {
                                txtvalue.Add(string.Empty);
                            }
                        }

                        StatusMessage = string.Empty;
                        if (!clsCom.ValidationField(ExcelColumnCount1, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                        {
                            // Clearing valid stops a following extra row from writing its "00"
                            // record against this failed main row.
                            valid = false;
                            errCount = errCount + 1;
                            errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, j.ToString(), StatusMessage);
                        }
                        else
                        {
                            StatusMessage = string.Empty;
                            // A reformat failure is logged, but processing goes on with txtvalue
                            // as it then stands.
                            if (!clsCom.ReformatData(ExcelColumnCount1, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                            {
                                errCount = errCount + 1;
                                errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, j.ToString(), StatusMessage);
                            }

                            StatusMessage = string.Empty;
                            // The bank-code check runs on the reformatted column 3 value, and only
                            // a passing value lets the row produce output.
                            if (!CheckBMNCode(txtvalue[2], out StatusMessage))
                            {
                                errCount = errCount + 1;
                                errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, j.ToString(), StatusMessage);
                            }
                            else
                            {
                                valid = true;

                                // Element order must follow the strlength layout, with fixed
                                // values "02" and "2" at positions 1 and 8.
                                strvalue = new List<string>();
                                strvalue.Add("02");
                                strvalue.Add(txtvalue[2]);
                                strvalue.Add(txtvalue[3]);
                                strvalue.Add(txtvalue[0]);
                                strvalue.Add(txtvalue[4]);
                                strvalue.Add(txtvalue[5]);
                                strvalue.Add(txtvalue[1]);
                                strvalue.Add("2");
                                strvalue.Add(txtvalue[6]);
                                strvalue.Add(txtvalue[7]);
                                strvalue.Add(txtvalue[8]);
                                StatusMessage = string.Empty;
                                if (!clsCom.GenerateDetail(11, strDetail, strvalue, strlength, strpattern, strpadding, strpadspace, out StatusMessage))
                                {
                                    errCount = errCount + 1;
                                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, j.ToString(), StatusMessage);
                                }

                                // The row is counted and its amount added even when GenerateDetail
                                // reports an error.
                                totalDetails++;
                                TotalAmount = TotalAmount + Convert.ToInt64(txtvalue[4]);

                                // Maps columns into dtexcel's order: TRANSREFNO from column 6,
                                // BENEIC from 2, BENENAME from 1, ACCNO from 4, BANKCODE from 3,
                                // PAYTYPE fixed "2", and PAYAMOUNT from 5.
                                excelrow = new List<string>();
                                excelrow.Add(txtvalue[5]);
                                excelrow.Add(txtvalue[1]);
                                excelrow.Add(txtvalue[0]);
                                excelrow.Add(txtvalue[3]);
                                excelrow.Add(txtvalue[2]);
                                excelrow.Add("2");
                                excelrow.Add(txtvalue[4]);
                                DataRow drexcel = dtexcel.NewRow();
                                for (int i = 0; i < excelrow.Count; i++)
                                {
                                    drexcel[i] = excelrow[i];
                                }

                                dtexcel.Rows.Add(drexcel);
                            }
                        }
                    }

                    // After a main row with no extra data on the same row, the next row is
                    // checked: if its columns 1 to 8 are empty but something appears from column
                    // ExcelColumnCount1 to 12, the missing first payment detail is logged against
                    // row j.
                    if (fdetail && !hasvalueext)
                    {
                        bool firstcolvalue = false;
                        for (int i = 1; i <= 8; i++)
                        {
                            if (xlsRange.Cells[j + 1, i].Value != null)
                            {
                                firstcolvalue = true;
                                break;
                            }
                        }

                        bool othercolvalue = false;
                        for (int i = ExcelColumnCount1; i <= 12; i++)
                        {
                            if (xlsRange.Cells[j + 1, i].Value != null)
                            {
                                othercolvalue = true;
                                break;
                            }
                        }

                        if (!firstcolvalue && othercolvalue)
                        {
                            errCount = errCount + 1;
                            errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, j.ToString(), "The first payment detail is empty.");
                        }
                    }

                    if (hasvalueext)
                    {
                        // Resetting fdetail means the next-row check runs only after a main row
                        // that has not yet been followed by an extra row.
                        fdetail = false;

                        txtvalueext = new List<string>();
                        for (int i = 10; i <= ExcelColumnCount2; i++)
                        {
                            if (xlsRange.Cells[j, i].Value != null)
                            {
                                txtvalueext.Add(xlsRange.Cells[j, i].Value.ToString().Trim());
                            }
                            else
                            {
                                txtvalueext.Add(string.Empty);
                            }
                        }

                        StatusMessage = string.Empty;
                        if (!clsCom.ValidationField(4, txtvalueext, fieldnameext, needvalidateext, mandatorycheckext, datatypeext, onlypositiveext, dataformatext, validatelengthext, fieldlengthext, regexPatternext, out StatusMessage))
                        {
                            errCount = errCount + 1;
                            errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, j.ToString(), StatusMessage);
                        }
                        else
                        {
                            StatusMessage = string.Empty;
                            if (!clsCom.ReformatData(4, txtvalueext, needformatext, datatypeext, needconvertext, dataformatext, fieldlengthext, truncateext, out StatusMessage))
                            {
                                errCount = errCount + 1;
                                errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, j.ToString(), StatusMessage);
                            }

                            // The "00" record is written only when the latest main row passed; it
                            // takes main column 8 from that row's txtvalue, which may come from an
                            // earlier sheet row.
                            if (valid)
                            {
                                strvalue = new List<string>();
                                strvalue.Add("00");
                                strvalue.Add(txtvalue[7]);
                                strvalue.Add(txtvalueext[0]);
                                strvalue.Add(txtvalueext[2]);
                                strvalue.Add(txtvalueext[3]);
                                strvalue.Add(txtvalueext[1]);
                                strvalue.Add(" ");
                                StatusMessage = string.Empty;
                                if (!clsCom.GenerateDetail(7, strDetail, strvalue, strlengthext, strpatternext, strpaddingext, strpadspaceext, out StatusMessage))
                                {
                                    errCount = errCount + 1;
                                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, j.ToString(), StatusMessage);
                                }
                            }
                        }
                    }
                }
            }

            // A sheet with no counted main rows is logged against row "0", but the method still
            // goes on to shut Excel down.
            if (totalDetails == 0)
            {
                errCount = errCount + 1;
                errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
            }

            _status = "Success";
            // The final _status and the return value come from KillExcel alone; row errors show up
            // only through errCount and errorMessageExcel.
            if (!KillExcel(xlsApp, xlsWB, xlsWSs, out _status))
                return false;
            else
                return true;
        }
    }
}
