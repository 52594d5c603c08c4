/*
 * Reads one worksheet of an Excel file into fixed-width FPX detail records and rows of dtFPX.
 * After ExcelStartUp opens the sheet, the method checks the field-length and field-name header
 * rows and builds eight parallel per-column rule lists. It then reads data rows from
 * excelstartread until the first fully blank row, running each row through clsCom.ValidationField,
 * clsCom.ReformatData and clsCom.GenerateDetail. Each failure bumps the shared ReadError counter
 * and is logged through errorMessageExcel. Accepted rows raise TotalCount and TotalAmount, and
 * KillExcel releases Excel on each return path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace EvneRel
{
    public partial class frmFPX : Form
    {
        /// <summary>
        /// Returns true with _status "Success" once the sheet has been read, even if some rows were
        /// rejected and logged. Returns false with a message in _status when startup, the header
        /// rows, the sheet size or the final Excel release fail.
        /// </summary>
        private bool ConvertFPXExcel(string _tabname, out string _status)
        {
            // sequenceNo is local, so numbering restarts at 1 on every call.
            int sequenceNo = 0, j = 0;
            _status = string.Empty;
            // On startup failure _status keeps ExcelStartUp's message, and KillExcel's own message
            // is discarded.
            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status)) { KillExcel(xlsApp, xlsWB, xlsWSs, out _); return false; }

            // Extra columns beyond ExcelColumnCount are allowed but ignored, because every loop
            // below stops at ExcelColumnCount.
            if (xlsRange.Columns.Count >= ExcelColumnCount)
            {
                //start to define the validation need, adding description
                //validation need, 
                //mandatory check, 
                //field type, 
                //only positive for numeric, 
                //having data format, 
                //need to reformat data type to align with field type, 
                //data format,
                //validate field length,
                //if validate field length >> data exceed length will be truncated, 
                //regex pattern
                needvalidate = new List<bool>(); mandatorycheck = new List<bool>(); datatype = new List<string>();
                // The rule lists are parallel and are indexed by column position. Entry n
                // describes sheet column n+1, so a new column needs one Add on every list in the
                // same order.
                onlypositive = new List<bool>(); needformat = new List<bool>(); needconvert = new List<bool>();
                dataformat = new List<string>(); validatelength = new List<bool>(); truncate = new List<bool>(); regexPattern = new List<string>();

                // Columns one to five share this rule set: mandatory, alphanumeric,
                // length-checked, no truncation and no regex.
                needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("ALPHANUMERIC");
                onlypositive.Add(false); needformat.Add(true); needconvert.Add(false);
                dataformat.Add("NONE"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");

                needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("ALPHANUMERIC");
                onlypositive.Add(false); needformat.Add(true); needconvert.Add(false);
                dataformat.Add("NONE"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");

                needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("ALPHANUMERIC");
                onlypositive.Add(false); needformat.Add(true); needconvert.Add(false);
                dataformat.Add("NONE"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");

                needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("ALPHANUMERIC");
                onlypositive.Add(false); needformat.Add(true); needconvert.Add(false);
                dataformat.Add("NONE"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");

                needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("ALPHANUMERIC");
                onlypositive.Add(false); needformat.Add(true); needconvert.Add(false);
                dataformat.Add("NONE"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");

                // Column six is mandatory numeric with data format "-1". How that format is
                // applied is decided inside clsCom.
                needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("NUMERIC");
                onlypositive.Add(false); needformat.Add(true); needconvert.Add(false);
                dataformat.Add("-1"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");

                // Column seven is mandatory numeric with data format "2". Its reformatted text is
                // later summed into TotalAmount.
                needvalidate.Add(true); mandatorycheck.Add(true); datatype.Add("NUMERIC");
                onlypositive.Add(false); needformat.Add(true); needconvert.Add(false);
                dataformat.Add("2"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");

                // Column eight is the only column whose mandatory check is off, but its length is
                // still validated.
                needvalidate.Add(true); mandatorycheck.Add(false); datatype.Add("ALPHANUMERIC");
                onlypositive.Add(false); needformat.Add(true); needconvert.Add(false);
                dataformat.Add("NONE"); validatelength.Add(true); truncate.Add(false); regexPattern.Add("NONE");
                //end of define the validation need

                if (xlsRange.Rows.Count >= topfieldrow)
                {
                    //to read length of each column and validate the length, 
                    bool isValidFieldLength = true, isValidFieldName = true; int k = 0; char[] charSeparators = new char[] { '\n', '\t' }; char charToSpace = ' ';
                    // This receives the isNumeric message, which is only needed as an out target.
                    string numericMessage = string.Empty;

                    // The flags only ever go from true to false, so one empty header cell in any
                    // column fails the whole check.
                    for (k = 1; k <= ExcelColumnCount; k++)
                    {
                        // A null cell and a cell whose text is empty both count as a missing
                        // length.
                        if (xlsRange.Cells[fieldlengthrow, k].Value == null) { isValidFieldLength = false; }
                        else if (string.IsNullOrEmpty(xlsRange.Cells[fieldlengthrow, k].Value.ToString())) { isValidFieldLength = false; }
                        if (xlsRange.Cells[fieldnamerow, k].Value == null) { isValidFieldName = false; continue; }
                        else if (string.IsNullOrEmpty(xlsRange.Cells[fieldnamerow, k].Value.ToString())) { isValidFieldName = false; continue; }
                    }
                    // Both missing-length and missing-name errors are logged before Excel is shut
                    // down and the method returns, so a sheet with both faults reports two errors.
                    if (!isValidFieldLength || !isValidFieldName) 
                    {
                        // Both faults can be logged before returning. The "1" and "3" sit in the
                        // argument where data rows later pass their row number.
                        if (!isValidFieldLength) 
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "There is missing field length.");
                        }
                        if (!isValidFieldName) 
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "3", "There is missing field name.");
                        }
                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                        // This status is returned to the caller, while the per-field detail goes
                        // only to the error log.
                        _status = "Either field name or field length is empty. Please download the latest template.";
                        return false;
                    }
                    else 
                    {
                        //read field name and remove all special chracter including line break, space
                        fieldname = new List<string>();
                        // Cleaned names are what the error messages show and what the "bank id"
                        // check below searches.
                        for (k = 1; k <= ExcelColumnCount; k++)
                        {
                            fieldname.Add(ReplaceSpecialCharacter(xlsRange.Cells[fieldnamerow, k].Value.ToString().Trim(), charSeparators, charToSpace));
                        }
                        //read field length and make sure data entered are all number
                        fieldlength = new List<int>();
                        // The flag is reset because the earlier loop had already confirmed that
                        // every length cell is non-empty.
                        isValidFieldLength = true; numericMessage = string.Empty;
                        // The loop does not stop at the first bad length, so every non-numeric
                        // length is logged before the single return below.
                        for (j = 1; j <= ExcelColumnCount; j++)
                        {
                            // The text in fieldlengthrow is checked for being numeric, and the
                            // stored length is converted from the same cell.
                            if (clsCom.isNumeric(xlsRange.Cells[fieldlengthrow, j].Value.ToString().Trim(), false, out numericMessage)) fieldlength.Add(Convert.ToInt32(xlsRange.Cells[fieldlengthrow, j].Value));
                            else
                            {
                                isValidFieldLength = false;
                                ReadError++;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length of " + fieldname[j - 1] + " not a valid numeric.");
                            }
                        }
                        // fieldlength is only known to be complete after this check. The output
                        // layout below indexes fieldlength up to 7.
                        if (!isValidFieldLength) { KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage); _status = "One or more field length not valid numeric."; return false; }
                        //end of read field length and make sure data entered are all number

                        //start to define output of details
                        strlength = new List<int>(); strpattern = new List<char>(); strpadding = new List<string>(); strpadspace = new List<bool>();

                        // These are the twelve output slots, in output order, and each pairs with
                        // the same position in strvalue below. Slot 0 is the three-digit sequence,
                        // zero-padded on the left. Slots 1, 3, 4 and 5 take columns 2, 1, 3 and 6.
                        // Slot 2 is a 10-wide company code. Slots 6, 7 and 8 take columns 8, 5 and
                        // 4. Slots 9 and 10 are a 4-wide blank and a 3-wide currency. Slot 11 is
                        // column 7, zero-padded on the left.
                        strlength.Add(03); strpattern.Add('0'); strpadding.Add("LEFT"); strpadspace.Add(false);
                        strlength.Add(fieldlength[1]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
                        strlength.Add(10); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
                        strlength.Add(fieldlength[0]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
                        strlength.Add(fieldlength[2]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
                        strlength.Add(fieldlength[5]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
                        strlength.Add(fieldlength[7]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
                        strlength.Add(fieldlength[4]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
                        strlength.Add(fieldlength[3]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
                        strlength.Add(04); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
                        strlength.Add(03); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false);
                        strlength.Add(fieldlength[6]); strpattern.Add('0'); strpadding.Add("LEFT"); strpadspace.Add(false);
                        //end of define output of details

                        for (int row = excelstartread; row <= xlsRange.Rows.Count; row++)
                        {
                            //if current row is empty then halt the next row
                            bool hasData = false; 
                            // A row counts as having data if any of its first ExcelColumnCount
                            // cells is non-null.
                            for(int col=1; col<=ExcelColumnCount; col++) 
                            {
                                // The flag is set to true when any cell holds a value, so
                                // it means the row has data. The first row with every
                                // column null ends the whole read, so any rows after a blank line
                                // are never processed.
                                if (xlsRange.Cells[row, col].Value != null) { hasData = true; break; }
                            }
                            // The first fully blank row ends the read, so rows after a blank line
                            // are never processed or reported.
                            if (!hasData) { break; }
                            else 
                            {
                                // Null cells become empty strings, so txtvalue always has one
                                // entry per column, aligned with fieldname.
                                txtvalue = new List<string>();
                                for (int col = 1; col <= ExcelColumnCount; col++)
                                {
                                    if (xlsRange.Cells[row, col].Value != null)
                                    {
                                        // The match is case-insensitive on the cleaned header
                                        // name, so any column whose name contains "bank id" gets
                                        // this treatment.
                                        if (fieldname[col - 1].ToLower().IndexOf("bank id") > -1)
                                        {
                                            // Only the text before the first '-' is kept. For
                                            // example, "X1 - Name" becomes "X1", and a value with
                                            // no '-' is kept whole.
                                            string[] splitString = xlsRange.Cells[row, col].Value.ToString().Trim().Split('-');
                                            txtvalue.Add(splitString[0].Trim());
                                        }
                                        else txtvalue.Add(xlsRange.Cells[row, col].Value.ToString().Trim());
                                    }
                                    else txtvalue.Add(string.Empty);
                                }
                                //preparation for data validation and reformat
                                StatusMessage = string.Empty;
                                // A rejected row is logged with its sheet row number and skipped,
                                // and reading continues with the next row.
                                if (!clsCom.ValidationField(ExcelColumnCount, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, 
                                            onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                                {
                                    ReadError++;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, row.ToString(), StatusMessage);
                                }
                                else
                                {
                                    StatusMessage = string.Empty;
                                    // Reformatting runs only on rows that passed validation. The
                                    // same txtvalue list is then used to build the output.
                                    if (!clsCom.ReformatData(ExcelColumnCount, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate,
                            out StatusMessage))
                                    {
                                        ReadError++;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, row.ToString(), StatusMessage);
                                    }
                                    else
                                    {
                                        // The number advances before GenerateDetail runs, so a row
                                        // that fails there still uses a number. After 999 the next
                                        // value is 1, which keeps it within the three-digit slot
                                        // 0.
                                        sequenceNo++; if (sequenceNo >= 1000) { sequenceNo = 1; }
                                        // SellerBankCode is set from column one before the
                                        // parameterless GetCompanyCode call, so this assignment
                                        // must stay ahead of that call.
                                        SellerBankCode = txtvalue[0];
                                        List<string> units = GetCompanyCode(); 
                                        //preparation for data output
                                        strvalue = new List<string>();
                                        // strvalue must follow the slot order of strlength. For
                                        // example, slot 1 gets column 2 (txtvalue[1]) and slot 2
                                        // gets units[1].
                                        strvalue.Add(sequenceNo.ToString()); strvalue.Add(txtvalue[1]); strvalue.Add(units[1].ToString()); strvalue.Add(txtvalue[0]);
                                        strvalue.Add(txtvalue[2]); strvalue.Add(txtvalue[5]); strvalue.Add(txtvalue[7]); strvalue.Add(txtvalue[4]);
                                        // Slot 9 is a single space padded to width 4, and slot 10
                                        // is the fixed currency "MYR".
                                        strvalue.Add(txtvalue[3]); strvalue.Add(" "); strvalue.Add("MYR"); strvalue.Add(txtvalue[6]);

                                        StatusMessage = string.Empty;
                                        // The detail is written into strDetail, which is shared
                                        // form state that this method passes along but does not
                                        // read.
                                        if (!clsCom.GenerateDetail(OutputColumnCount, strDetail, strvalue, strlength, strpattern, strpadding, strpadspace,
                                out StatusMessage))
                                        {
                                            ReadError++;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, row.ToString(), StatusMessage);
                                        }
                                        else
                                        {
                                            // Totals count only rows that produced a detail.
                                            // Column seven must therefore be text that
                                            // Convert.ToDecimal accepts after reformatting.
                                            TotalCount++; TotalAmount += Convert.ToDecimal(txtvalue[6]);
                                            DataRow rowFPX;
                                            rowFPX = dtFPX.NewRow();
                                            // Values are copied by position, so dtFPX needs at
                                            // least as many columns as strvalue has entries, which
                                            // is twelve.
                                            for (int m = 0; m < strvalue.Count; m++)
                                            {
                                                rowFPX[m] = strvalue[m];
                                            }
                                            dtFPX.Rows.Add(rowFPX);
                                        }
                                    }
                                }
                            }
                        }//end for loop to read excel row

                        // An empty result is only logged. The method still goes on to return true
                        // unless KillExcel fails.
                        if (TotalCount == 0) 
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
                        }
                    }
                }
                else
                {
                    // The sheet has fewer rows than topfieldrow, so the header rows cannot all be
                    // present.
                    KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                    _status = _tabname + " tab detected error at top three rows. Please download the updated template."; return false;
                }
            }
            else { KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage); _status = "The columns of the sheet is less than " + ExcelColumnCount.ToString() + "."; return false; }
            

            StatusMessage = string.Empty;
            // "Success" is set before the final release so that a KillExcel failure can replace
            // it.
            _status = "Success";
            // Excel is released here and before each early return above; a failure to release it
            // here replaces the "Success" status.
            if (!KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage)) { _status = StatusMessage; return false; }

            return true;
        }
    }
}
