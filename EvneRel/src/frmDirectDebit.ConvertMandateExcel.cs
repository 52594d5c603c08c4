/*
 * Reads one worksheet of a mandate Excel file through Excel interop and turns each data row into a
 * fixed-width detail record plus a row in dtMandate. It opens the workbook with ExcelStartUp,
 * checks the sheet's shape and its field-name and field-length header rows, then builds per-column
 * rules and an eleven-slot output layout in the form's shared list fields. Data rows are read from
 * excelstartread until the first wholly empty row, then validated and reformatted by clsCom and
 * mapped onto the layout for GenerateDetail. Row problems are recorded through errorMessageExcel
 * with a running ReadError count and do not stop the run, while sheet-level problems close Excel
 * and return false with a message in _status.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.Office.Interop.Excel;
using Application = System.Windows.Forms.Application;
using Microsoft.Win32;
using System.Data.SqlClient;

namespace EvneRel
{
    public partial class frmDirectDebit : Form
    {
        /// <summary>
        /// Returns true whenever Excel closes at the end, even if rows failed; it returns false
        /// only for start-up, sheet-shape, header or closing failures, with the reason in _status.
        /// </summary>
        private bool ConvertMandateExcel(string _tabname, out string _status)
        {
            _status = string.Empty;
            // Excel is still killed when start-up fails, to close whatever was opened; KillExcel's
            // own message is discarded, so _status keeps ExcelStartUp's message.
            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status)) { KillExcel(xlsApp, xlsWB, xlsWSs, out _); return false; }
            if (xlsRange.Columns.Count < ExcelColumnCount) { KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage); _status = "The columns of the sheet is less than " + ExcelColumnCount + ".";  return false; }
            // Ten parallel lists describe one sheet column per index, so index i of each list
            // applies to column i+1, and clsCom.ValidationField and ReformatData read them side by
            // side.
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

            // Each two-line pair adds one column's entry to all ten lists, so the pairs must stay
            // in step; columns 1 to 3 are alphanumeric, and only column 3 is optional.
            needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("ALPHANUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false); dataformat.Add("NONE"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");
            needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("ALPHANUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false); dataformat.Add("NONE"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");
            needvalidate.Add(true); mandatorycheck.Add(false); datatype.Add("ALPHANUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false); dataformat.Add("NONE"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");
            // Columns 4 to 8 are numeric and mandatory, and column 5 alone has needconvert set,
            // with format "100".
            needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("NUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false); dataformat.Add("-1"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");
            needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("NUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(true); dataformat.Add("100"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");
            needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("NUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false); dataformat.Add("-1"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");
            needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("NUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false); dataformat.Add("-1"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");
            needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("NUMERIC"); onlypositive.Add(false);
            needformat.Add(true); needconvert.Add(false); dataformat.Add("-1"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");

            if (xlsRange.Rows.Count < topfieldrow) { KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage); _status = thisSheet.Name + " tab detected error at top three rows. Please download the updated template.";
                return false;
            }
            // Both header checks run over every column before anything is reported, so a sheet
            // missing both a length and a name gets two error entries.
            bool lengthcheckOK = true; bool namecheckOK = true;
            for (int f = 1; f <= ExcelColumnCount; f++)
            {
                // A header cell counts as missing when its Value is null or its text is empty.
                if ((xlsRange.Cells[fieldlengthrow, f] as Microsoft.Office.Interop.Excel.Range).Value == null) { lengthcheckOK = false; }
                else if (String.IsNullOrEmpty((xlsRange.Cells[fieldlengthrow, f] as Microsoft.Office.Interop.Excel.Range).Value.ToString())) { lengthcheckOK = false; }
                if ((xlsRange.Cells[fieldnamerow, f] as Microsoft.Office.Interop.Excel.Range).Value == null) { namecheckOK = false; }
                else if (String.IsNullOrEmpty((xlsRange.Cells[fieldnamerow, f] as Microsoft.Office.Interop.Excel.Range).Value.ToString())) { namecheckOK = false; }
            }
            if (!lengthcheckOK || !namecheckOK)
            {
                if (!lengthcheckOK) { ReadError = ReadError + 1;
                    // The row numbers "1" and "3" reported here are fixed text and are not taken
                    // from fieldlengthrow or fieldnamerow.
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "There is missing field length."); }
                if (!namecheckOK) { ReadError = ReadError + 1;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "3", "There is missing field name."); }
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Either field name or field length is empty. Please download the latest template."; return false;
            }
            // Header text is passed to ReplaceSpecialCharacter with newline and tab as the
            // characters to match and a space as the replacement.
            char[] splitter = { '\n', '\t' }; char replacer = ' ';
            fieldname = new List<string>();
            for (int f = 1; f <= ExcelColumnCount; f++) {
                // Value cannot be null here, because the loop above returns on any null or empty
                // name.
                fieldname.Add(ReplaceSpecialCharacter((xlsRange.Cells[fieldnamerow, f] as Microsoft.Office.Interop.Excel.Range).Value.ToString().Trim(), splitter, replacer));
            }
            fieldlength = new List<int>();
            lengthcheckOK = true; string numericMessage = string.Empty;
            for (int f = 1; f <= ExcelColumnCount; f++)
            {
                // The raw cell value is converted to Int32 after the string check, so a numeric
                // cell and numeric text are both read.
                if (clsCom.isNumeric((xlsRange.Cells[fieldlengthrow, f] as Microsoft.Office.Interop.Excel.Range).Value.ToString().Trim(), false, out numericMessage))
                {
                    fieldlength.Add(
                        Convert.ToInt32((xlsRange.Cells[fieldlengthrow, f] as Microsoft.Office.Interop.Excel.Range).Value)
                        );
                }
                else
                {
                    // The loop continues after a bad length, so every non-numeric length is logged
                    // by its field name before the method gives up.
                    lengthcheckOK = false; ReadError = ReadError + 1;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length of " + fieldname[f - 1] +  " not a valid numeric.");
                }
            }

            if (!lengthcheckOK) { KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage); _status = "One or more field length not valid numeric."; 
                return false;
            }
            ///header detail
            strlength = new List<int>();
            strpattern = new List<char>(); 
            strpadding = new List<string>();
            strpadspace = new List<bool>();

            // Each slot has a width, a pad character and a pad side: space-padded slots are marked
            // RIGHT and zero-padded ones LEFT. Slots reorder the sheet columns, so slot 1 takes
            // column 4's length and slot 6 takes column 1's, while slots 0, 2, 5 and 10 have fixed
            // widths of 2, 4, 14 and 85.
            strlength.Add(2); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //0 record identifier
            strlength.Add(fieldlength[3]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //1 drawee name
            strlength.Add(4); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //2 record status
            strlength.Add(fieldlength[1]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //3 drawee id
            strlength.Add(fieldlength[4]); strpattern.Add('0'); strpadding.Add("LEFT"); strpadspace.Add(false); //4 drawee acc no
            strlength.Add(14); strpattern.Add('0'); strpadding.Add("LEFT"); strpadspace.Add(false); //5 drawee amount
            strlength.Add(fieldlength[0]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //6 drawee ref 1
            strlength.Add(fieldlength[2]); strpattern.Add('0'); strpadding.Add("LEFT"); strpadspace.Add(false); //7 frequency
            strlength.Add(fieldlength[5]); strpattern.Add('0'); strpadding.Add("LEFT"); strpadspace.Add(false); //8 first collection date
            strlength.Add(fieldlength[6]); strpattern.Add('0'); strpadding.Add("LEFT"); strpadspace.Add(false); //9 maximum collection amount
            strlength.Add(85); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //10 spaces

            // Reading stops at the first row whose cells are all null across ExcelColumnCount
            // columns, so rows below a blank row are never read.
            for (int r = excelstartread; r <= xlsRange.Rows.Count; r++)
            {
                bool foundAtLeastOneNotEmptyCell = false;
                for (int c = 1; c <= ExcelColumnCount; c++)
                {
                    if ((xlsRange.Cells[r, c] as Microsoft.Office.Interop.Excel.Range).Value != null)
                    {
                        foundAtLeastOneNotEmptyCell = true;
                        break;
                    }
                }
                if (!foundAtLeastOneNotEmptyCell)
                {
                    break;
                }
                if (foundAtLeastOneNotEmptyCell)
                {
                    txtvalue = new List<string>();
                    for (int c = 1; c <= ExcelColumnCount; c++)
                    {
                        if ((xlsRange.Cells[r, c] as Microsoft.Office.Interop.Excel.Range).Value != null)
                        {
                            // A column whose cleaned header contains "frequency" in any letter
                            // case keeps only the text before the first hyphen, so "12-Monthly"
                            // becomes "12", and a value without a hyphen is kept whole.
                            if (fieldname[c - 1].ToLower().IndexOf("frequency") > -1)
                            {
                                string[] txtarraysplit = ((((xlsRange.Cells[r, c] as Microsoft.Office.Interop.Excel.Range).Value).ToString().Trim()).Split('-'));
                                txtvalue.Add(txtarraysplit[0]);
                            }
                            else { txtvalue.Add(((xlsRange.Cells[r, c] as Microsoft.Office.Interop.Excel.Range).Value.ToString()).Trim()); }
                        }
                        else
                        {
                            // Empty cells become empty strings, so txtvalue always has one entry
                            // per column and its indexes line up with the rule lists.
                            txtvalue.Add(string.Empty);
                        }
                    }
                    StatusMessage = string.Empty;
                    // A row that fails validation is logged with its sheet row number r and
                    // skipped, so it is never reformatted or written.
                    if (!clsCom.ValidationField(ExcelColumnCount, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                    {
                        ReadError++; errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                    }
                    else
                    {
                        StatusMessage = string.Empty;
                        if (!clsCom.ReformatData(ExcelColumnCount, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                        }
                        else
                        {
                            //get company code
                            List<string> lstCompany = GetCompanyCode();

                            // strvalue must match strlength slot for slot; the txtvalue entries
                            // used here hold the reformatted values, not the raw cell text.
                            strvalue = new List<string>();
                            strvalue.Add("50"); //0 record identifier
                            strvalue.Add(txtvalue[3]); //1 drawee name
                            strvalue.Add(lstCompany[1]); //2 record status
                            strvalue.Add(txtvalue[1]); //3 drawee id
                            strvalue.Add(txtvalue[4]); //4 drawee acc no
                            strvalue.Add("0"); //5 drawee amount
                            strvalue.Add(txtvalue[0]); //6 drawee ref 1
                            strvalue.Add(txtvalue[2]); //7 frequency
                            strvalue.Add(txtvalue[5]); //8 first collection date
                            strvalue.Add(txtvalue[6]);//9 maximum collection amount
                            strvalue.Add(" "); // 10 spaces
                            
                            StatusMessage = string.Empty;
                            // A row counts only after GenerateDetail succeeds; a failure is logged
                            // with the sheet row and adds nothing to the totals or to dtMandate.
                            if (!clsCom.GenerateDetail(OutputColumnCount, strDetail, strvalue, strlength, strpattern, strpadding, strpadspace, out StatusMessage))
                            {
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                            }
                            else
                            {
                                // TotalCount and TotalAmount are not reset in this method, so they
                                // add onto whatever values they held on entry.
                                TotalCount += 1;
                                // The running total sums the limit amount (column 5, in cents
                                // after reformatting), while the amount field written to the
                                // record is the constant "0" from slot 5.
                                TotalAmount = TotalAmount + Convert.ToInt64(txtvalue[4]);
                                // dtMandate columns are filled by position from strvalue, so the
                                // table needs at least eleven columns in slot order.
                                var row = dtMandate.NewRow();
                                for (int z = 0; z < strvalue.Count; z++)
                                {
                                    row[z] = strvalue[z];
                                }
                                dtMandate.Rows.Add(row);
                            }
                        }
                    }
                }
            }
            // A sheet with no accepted rows is logged as an error at row "0", but this alone does
            // not make the method return false; the caller sees it through ReadError.
            if (TotalCount == 0) { ReadError++;
                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
            }

            // _status is set to "Success" first and is replaced with KillExcel's message only if
            // closing Excel fails.
            StatusMessage = string.Empty; _status = "Success";
            // Excel is released here; the sheet checks above release it before they return false.
            if (!KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage)) { _status = StatusMessage; return false; } return true;
        }
    }
}
