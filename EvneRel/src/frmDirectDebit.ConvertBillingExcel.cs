/*
 * Converts one sheet of a billing workbook into fixed-width detail records and rows of dtBilling.
 * It opens Excel through ExcelStartUp, checks the header rows for field names and field lengths,
 * and builds per-column validation rules and per-output-field layout rules as parallel lists. Each
 * data row is run through clsCom.ValidationField, then ReformatData, then GenerateDetail, and only
 * rows that pass all three update TotalCount, TotalAmount and HashTotal. Failures are counted in
 * ReadError and logged through errorMessageExcel. Every return path calls KillExcel before
 * leaving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
namespace EvneRel
{
    public partial class frmDirectDebit : Form
    {
        private bool ConvertBillingExcel(string _tabname, out string _status)
        {
            _status = string.Empty;
            // KillExcel runs even when start-up fails so that any Excel objects already opened are
            // released; its status is discarded so _status keeps the start-up message.
            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status)) { KillExcel(xlsApp, xlsWB, xlsWSs, out _); return false; }
            // The sheet must have at least ExcelColumnCount used columns, since every later loop
            // reads columns 1 to ExcelColumnCount by index.
            if (xlsRange.Columns.Count < ExcelColumnCount)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "The columns of the sheet is less than " + ExcelColumnCount.ToString() + ".";
                return false;
            }

            // The ten rule lists are read by position, one entry per input column, so entry 0
            // applies to column 1 and so on; each block below adds exactly one entry to every
            // list, and adding or moving a column means changing all ten lists together.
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

            needvalidate.Add(true); mandatorycheck.Add(true);
            datatype.Add("ALPHANUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false);
            dataformat.Add("NONE"); //beneficiary account number
            validatelength.Add(true); truncate.Add(false);
            regexPattern.Add("NONE");

            needvalidate.Add(true); mandatorycheck.Add(true);
            datatype.Add("ALPHANUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false);
            dataformat.Add("NONE"); //beneficiary name
            validatelength.Add(true); truncate.Add(false);
            regexPattern.Add("NONE");

            needvalidate.Add(true); mandatorycheck.Add(true);
            datatype.Add("ALPHANUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false);
            dataformat.Add("NONE"); //particular reference number
            validatelength.Add(true); truncate.Add(false);
            regexPattern.Add("NONE");

            needvalidate.Add(true); mandatorycheck.Add(true);
            datatype.Add("NUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false);
            // For the collection date, dataformat holds "-1" while needconvert stays false; these
            // values are handed unchanged to ValidationField and ReformatData.
            dataformat.Add("-1"); //collection date
            validatelength.Add(true); truncate.Add(false);
            regexPattern.Add("NONE");

            needvalidate.Add(true); mandatorycheck.Add(true);
            datatype.Add("NUMERIC"); onlypositive.Add(false);
            // The amount is the only column with needconvert set, and its dataformat of "100" goes
            // to ReformatData with it.
            needformat.Add(true); needconvert.Add(true);
            dataformat.Add("100"); //amount
            validatelength.Add(true); truncate.Add(false);
            regexPattern.Add("NONE");

            //start content checking
            if (xlsRange.Rows.Count < topfieldrow)
            {
                // Reached when the used range ends above topfieldrow, so the header rows that hold
                // field names and lengths cannot all be present.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = thisSheet.Name + " tab detected error at top three rows. Please download the updated template.";
                return false;
            }
            bool checknull = true, checkname = true;
            // Every column is scanned before anything is reported, so a sheet missing both a name
            // and a length logs two errors rather than stopping at the first.
            for (int i = 1; i <= ExcelColumnCount; i++)
            {
                if (xlsRange.Cells[fieldlengthrow, i].Value == null) checknull = false;
                else if (String.IsNullOrEmpty(xlsRange.Cells[fieldlengthrow, i].Value.ToString())) checknull = false;
                if (xlsRange.Cells[fieldnamerow, i].Value == null) checkname = false;
                else if (String.IsNullOrEmpty(xlsRange.Cells[fieldnamerow, i].Value.ToString())) checkname = false;
            }
            if (!checknull || !checkname)
            {
                // The row argument passed to errorMessageExcel is a literal here, not a loop
                // index, because these errors concern header rows rather than data rows.
                if (!checknull) { ReadError++; errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "There is missing field length."); }
                if (!checkname) { ReadError++; errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "3", "There is missing field name."); }
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Either field name or field length is empty. Please download the latest template.";
                return false;
            }

            char[] splitter = { '\n', '\t' };
            char replacer = ' ';
            fieldname = new List<string>();
            // Header names are trimmed, and newline and tab are passed with a space as the
            // replacement, so multi-line header cells give single-line names for error messages.
            for (int i = 1; i <= ExcelColumnCount; i++) fieldname.Add(ReplaceSpecialCharacter(xlsRange.Cells[fieldnamerow, i].Value.ToString().Trim(), splitter, replacer));
            fieldlength = new List<int>();

            checknull = true;
            string numericMessage = string.Empty;
            for (int i = 1; i <= ExcelColumnCount; i++)
            {
                // The cell value is converted to int, so a numeric cell and a number stored as
                // text are both read.
                if (clsCom.isNumeric(xlsRange.Cells[fieldlengthrow, i].Value.ToString().Trim(), false, out numericMessage))
                    fieldlength.Add(Convert.ToInt32(xlsRange.Cells[fieldlengthrow, i].Value));
                else
                {
                    // A bad length does not stop the loop, so each non-numeric length is logged
                    // with its field name before the method gives up.
                    checknull = false;
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length of " + fieldname[i - 1] + " not a valid numeric.");
                }
            }
            if (!checknull)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "One or more field length not valid numeric.";
                return false;
            }

            strlength = new List<int>();
            strpattern = new List<char>();
            strpadding = new List<string>();
            strpadspace = new List<bool>();
            //detail
            strlength.Add(2); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
            strlength.Add(8); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
            // The sheet-defined lengths are taken in the order 0, 2, 1, 3, 4 because the output
            // puts particulars before the beneficiary name; this order must stay in step with the
            // strvalue list built for each row.
            strlength.Add(fieldlength[0]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
            strlength.Add(fieldlength[2]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
            strlength.Add(fieldlength[1]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
            strlength.Add(fieldlength[3]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
            // The amount is the only output field set to pad on the left with '0'; all others pad
            // on the right with a space.
            strlength.Add(fieldlength[4]); strpattern.Add('0'); strpadding.Add("LEFT"); strpadspace.Add(false);
            strlength.Add(11); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
            strlength.Add(2); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
            strlength.Add(8); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
            strlength.Add(56); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
            //collection
            for (int i = excelstartread; i <= xlsRange.Rows.Count; i++)
            {
                // Reading starts at excelstartread and ends at the first all-empty row. For
                // example, if rows 5 and 6 hold data, row 7 is blank and row 8 holds data, row 8
                // is never read.
                bool rowHasValue = false;
                for (int j = 1; j <= ExcelColumnCount; j++)
                {
                    if (xlsRange.Cells[i, j].Value != null)
                    {
                        rowHasValue = true;
                        break;
                    }
                }
                // rowHasValue is true when the row has at least one value, so this
                // stops at an all-empty row.
                if (!rowHasValue) break;
                else
                {
                    if (rowHasValue)
                    {
                        // A null cell becomes an empty string, so txtvalue always has
                        // ExcelColumnCount entries and the indexes used later line up with the
                        // columns.
                        txtvalue = new List<string>();
                        for (int j = 1; j <= ExcelColumnCount; j++)
                        {
                            if (xlsRange.Cells[i, j].Value != null)
                                txtvalue.Add(xlsRange.Cells[i, j].Value.ToString().Trim());
                            else
                                txtvalue.Add(string.Empty);
                        }

                        StatusMessage = string.Empty;
                        // A row that fails validation is logged with its sheet row number and
                        // skipped; the loop goes on to the next row.
                        if (!clsCom.ValidationField(ExcelColumnCount, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                        }
                        else
                        {
                            StatusMessage = string.Empty;
                            // ReformatData runs only on rows that passed validation, using the
                            // needformat, needconvert, dataformat and truncate rules.
                            if (!clsCom.ReformatData(ExcelColumnCount, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                            {
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                            }
                            else
                            {
                                List<string> strCompany = GetCompanyCode();
                                strvalue = new List<string>();
                                // strvalue holds the eleven output fields in layout order: a
                                // literal record code, the batch number, account, particulars,
                                // name, the fourth column, the amount, and four single-space
                                // fillers.
                                strvalue.Add("02");
                                strvalue.Add(BatchNum);
                                strvalue.Add(txtvalue[0]); //beneficiary account number
                                strvalue.Add(txtvalue[2]); // particulars
                                strvalue.Add(txtvalue[1]); //beneficiary's name
                                strvalue.Add(txtvalue[3]); //other pay
                                strvalue.Add(txtvalue[4]); //amount
                                strvalue.Add(" ");
                                strvalue.Add(" ");
                                strvalue.Add(" ");
                                strvalue.Add(" ");

                                StatusMessage = string.Empty;
                                // GenerateDetail gets the layout lists together with strDetail,
                                // and its result decides whether the row is counted.
                                if (!clsCom.GenerateDetail(OutputColumnCount, strDetail, strvalue, strlength, strpattern, strpadding, strpadspace, out StatusMessage))
                                {
                                    ReadError++;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                                }
                                else
                                {
                                    // Totals are updated only after all three checks succeed. For
                                    // example, fourth and fifth column values of 150 and 2500 add
                                    // 2500 to TotalAmount and 2650 to HashTotal. Convert.ToInt64
                                    // throws on text that is not an integer.
                                    TotalCount++;
                                    TotalAmount += Convert.ToInt64(txtvalue[4]);
                                    HashTotal += Convert.ToInt64(txtvalue[3]) + Convert.ToInt64(txtvalue[4]);
                                    // Each strvalue entry is written to dtBilling by column
                                    // position, so the table needs at least as many columns as
                                    // strvalue has entries.
                                    DataRow dr = dtBilling.NewRow();
                                    for (int k = 0; k < strvalue.Count; k++)
                                        dr[k] = strvalue[k];
                                    dtBilling.Rows.Add(dr);
                                }
                            }
                        }
                    }
                }
            }
            // A sheet with no accepted rows is logged with row "0", but the method does not return
            // false here.
            if (TotalCount == 0)
            {
                ReadError++;
                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
            }

            StatusMessage = string.Empty;
            // _status becomes "Success" even when rows were rejected; those rejections are
            // recorded only through ReadError and errorMessageExcel.
            _status = "Success";
            // Excel is closed here; the sheet checks above close it before they return false.
            if (!KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage))
            {
                // If closing Excel fails, its message replaces "Success" and the method returns
                // false even though the rows were already processed.
                _status = StatusMessage;
                return false;
            }
            return true;
        }
    }
}
