/*
 * Reads one worksheet of a bill-payment Excel workbook into rows of dtBillPayment and detail
 * records built by clsCom.GenerateDetail. ExcelStartUp opens the sheet, then the method checks the
 * column count and the two header rows that hold field names and field lengths. It builds
 * per-column rule lists that clsCom.ValidationField and clsCom.ReformatData read by index, and
 * padding lists for GenerateDetail. Each data row goes through validation, reformatting and
 * generation in that order; a failing step logs one numbered error through errorMessageExcel and
 * skips the row. Each return path calls KillExcel, and any setup failure returns false with a
 * message in _status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using System.Globalization;

namespace EvneRel
{
    public partial class frmBillPayment : Form
    {

//==================================== Preocessing Branch ===================================================

        private bool ConvertBillExcel(String _tabname, out String _status)
        {
            // An out parameter has to be assigned before any return, and ExcelStartUp overwrites
            // this value with its own message.
            _status = string.Empty;
            // Callers pass StatusMessage as _status, so an early release reports here instead.
            string killmessage;

            // The later steps read xlsRange and thisSheet, which this method never assigns, so the
            // sheet must open first. On failure the startup message stays in _status, and
            // KillExcel's own message is discarded into killmessage.
            if (!ExcelStartUp (ExcelFile.FullName, _tabname, out _status)) { KillExcel(xlsApp, xlsWB, xlsWSs, out killmessage); return (false); }

            // Every column loop below runs from 1 to ExcelColumnCount, so a narrower sheet is
            // rejected here. Columns to the right of ExcelColumnCount are never read.
            if (xlsRange.Columns.Count < ExcelColumnCount)
            {
                _status = "The columns of the sheet is less than " + ExcelColumnCount.ToString() + ".";
                KillExcel(xlsApp, xlsWB, xlsWSs, out killmessage);
                return (false);
            }

            // These named flags only make the rule rows below readable. Each rule list gets one
            // entry per column in column order, so index i in every list describes sheet column
            // i+1, and the nine groups below set that up for nine columns.
            const Boolean FIELD_MANDATORY = true;
            const Boolean FIELD_NONMANDATORY = false;
            const Boolean NEED_VALIDATE = true;
            const Boolean NEED_FORMAT = true;
            const Boolean NEED_CONVERT = true;
            const Boolean NOT_CONVERT = false;
            const Boolean ONLY_POSITIVE = true;
            const Boolean CONTAIN_NEGATIVE = false;
            const Boolean VALIDATE_LENGTH = true;
            const Boolean NOT_VALIDATE_LENGTH = false;
            const Boolean NEED_TRUNCATE = true;
            const Boolean NO_TRUNCATE = false;
            const string DATATYPE_TEXT = "ALPHANUMERIC";
            const string DATATYPE_NUMERIC = "NUMERIC";
            const string DATAFORMAT_NONE = "NONE";

            // The rule lists are fields rather than locals and are recreated on each call, so
            // entries from an earlier sheet never pile up.
            needvalidate = new List<Boolean>();
            mandatorycheck = new List<bool>();
            datatype = new List<string>();
            onlypositive = new List<Boolean>();
            needformat = new List<Boolean>();
            needconvert = new List<Boolean>();
            dataformat = new List<string>();
            validatelength = new List<Boolean>();
            truncate = new List<Boolean>();
            regexPattern = new List<string>();


            // Column 1 is mandatory text with its length checked; !NEED_FORMAT is simply false, so
            // ReformatData leaves it alone.
            needvalidate.Add(NEED_VALIDATE); mandatorycheck.Add(FIELD_MANDATORY); datatype.Add(DATATYPE_TEXT); onlypositive.Add(CONTAIN_NEGATIVE);  
            needformat.Add(!NEED_FORMAT); needconvert.Add(NOT_CONVERT); dataformat.Add(DATAFORMAT_NONE); validatelength.Add(VALIDATE_LENGTH) ; truncate.Add(NO_TRUNCATE); regexPattern.Add("NONE");
 
            // Column 2 is mandatory and numeric, with no formatting or conversion.
            needvalidate.Add(NEED_VALIDATE) ; mandatorycheck.Add(FIELD_MANDATORY); datatype.Add(DATATYPE_NUMERIC);  onlypositive.Add(CONTAIN_NEGATIVE);
            needformat.Add(!NEED_FORMAT); needconvert.Add(NOT_CONVERT); dataformat.Add(DATAFORMAT_NONE); validatelength.Add(VALIDATE_LENGTH) ; truncate.Add(NO_TRUNCATE); regexPattern.Add("NONE");

            // Column 3 is mandatory text that is formatted but not converted.
            needvalidate.Add(NEED_VALIDATE) ; mandatorycheck.Add(FIELD_MANDATORY); datatype.Add(DATATYPE_TEXT); onlypositive.Add(CONTAIN_NEGATIVE);
            needformat.Add(NEED_FORMAT); needconvert.Add(NOT_CONVERT); dataformat.Add(DATAFORMAT_NONE); validatelength.Add(VALIDATE_LENGTH) ; truncate.Add(NO_TRUNCATE); regexPattern.Add("NONE");

            // Columns 4 to 8 share this optional-text rule: formatted and length-checked, but
            // allowed to be empty.
            needvalidate.Add(NEED_VALIDATE) ; mandatorycheck.Add(FIELD_NONMANDATORY); datatype.Add(DATATYPE_TEXT); onlypositive.Add(CONTAIN_NEGATIVE);
            needformat.Add(NEED_FORMAT); needconvert.Add(NOT_CONVERT); dataformat.Add(DATAFORMAT_NONE); validatelength.Add(VALIDATE_LENGTH) ; truncate.Add(NO_TRUNCATE); regexPattern.Add("NONE");

            needvalidate.Add(NEED_VALIDATE) ; mandatorycheck.Add(FIELD_NONMANDATORY); datatype.Add(DATATYPE_TEXT); onlypositive.Add(CONTAIN_NEGATIVE);
            needformat.Add(NEED_FORMAT); needconvert.Add(NOT_CONVERT); dataformat.Add(DATAFORMAT_NONE); validatelength.Add(VALIDATE_LENGTH); truncate.Add(NO_TRUNCATE); regexPattern.Add("NONE");

            needvalidate.Add(NEED_VALIDATE) ; mandatorycheck.Add(FIELD_NONMANDATORY); datatype.Add(DATATYPE_TEXT); onlypositive.Add(CONTAIN_NEGATIVE);
            needformat.Add(NEED_FORMAT); needconvert.Add(NOT_CONVERT); dataformat.Add(DATAFORMAT_NONE); validatelength.Add(VALIDATE_LENGTH); truncate.Add(NO_TRUNCATE); regexPattern.Add("NONE");

            needvalidate.Add(NEED_VALIDATE) ; mandatorycheck.Add(FIELD_NONMANDATORY); datatype.Add(DATATYPE_TEXT); onlypositive.Add(CONTAIN_NEGATIVE);
            needformat.Add(NEED_FORMAT); needconvert.Add(NOT_CONVERT); dataformat.Add(DATAFORMAT_NONE); validatelength.Add(VALIDATE_LENGTH); truncate.Add(NO_TRUNCATE); regexPattern.Add("NONE");

            needvalidate.Add(NEED_VALIDATE) ; mandatorycheck.Add(FIELD_NONMANDATORY); datatype.Add(DATATYPE_TEXT); onlypositive.Add(CONTAIN_NEGATIVE);
            needformat.Add(NEED_FORMAT); needconvert.Add(NOT_CONVERT); dataformat.Add(DATAFORMAT_NONE); validatelength.Add(VALIDATE_LENGTH); truncate.Add(NO_TRUNCATE); regexPattern.Add("NONE");

            // Column 9 is mandatory numeric and the only converted column, with dataformat "100"
            // handed to ReformatData. Its text after ReformatData is later summed with
            // Convert.ToInt64, so that text has to be a whole number.
            needvalidate.Add(NEED_VALIDATE) ; mandatorycheck.Add(FIELD_MANDATORY); datatype.Add(DATATYPE_NUMERIC);  onlypositive.Add(CONTAIN_NEGATIVE);
            needformat.Add(NEED_FORMAT); needconvert.Add(NEED_CONVERT); dataformat.Add("100"); validatelength.Add(VALIDATE_LENGTH); truncate.Add(NO_TRUNCATE); regexPattern.Add("NONE");
         

            // The name and length rows read next must lie inside the used range, and a sheet with
            // fewer than topfieldrow rows is rejected as a bad template.
            if (xlsRange.Rows.Count < topfieldrow)
            {
                _status = thisSheet.Name + " tab detected error at top three rows. Please download the updated template.";
                KillExcel(xlsApp, xlsWB, xlsWSs, out killmessage);
                return (false);
            }

            Boolean allokay = true;

            // Both header rows are scanned in full before anything is reported, so a sheet missing
            // both a name and a length logs two errors.
            for (int colx = 1; colx <= ExcelColumnCount; colx++)
            {
                if (xlsRange.Cells[fieldlengthrow, colx].Value == null)
                {
                    allokay = false;
                }
                else if (string.IsNullOrEmpty(xlsRange.Cells[fieldlengthrow, colx].Value.ToString()))
                {
                    allokay = false;
                }
            }

            Boolean allokay2 = true;
            for (int colx = 1; colx <= ExcelColumnCount; colx++)
            {
                if (xlsRange.Cells[fieldnamerow, colx].Value == null)
                {
                    allokay2 = false;
                }
                else if (string.IsNullOrEmpty(xlsRange.Cells[fieldnamerow, colx].Value.ToString()))
                {
                    allokay2 = false;
                }
            }

           

            if (!allokay || !allokay2)
            {
                if (!allokay)
                {
                    // ReadError is a running counter shared with the row loop below, so each
                    // logged message gets the next number in sequence.
                    ReadError = ReadError + 1;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, fieldlengthrow.ToString(CultureInfo.InvariantCulture), "There is missing field length.");
                 }

                if (!allokay2)
                {
                    ReadError = ReadError + 1;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, fieldnamerow.ToString(CultureInfo.InvariantCulture), "There is missing field name.");
                    
                }

                // A single status covers both cases, while the separate log entries above say
                // which header row was at fault.
                _status = "Either field name or field length is empty. Please download the latest template.";
                KillExcel(xlsApp, xlsWB, xlsWSs, out killmessage);
                return (false);

            }

            // The null checks above make Value.ToString() safe here. Each trimmed header name is
            // passed to ReplaceSpecialCharacter with newline and tab as the characters to handle
            // and a space as the replacement, and the names feed the messages from ValidationField
            // and the length check below.
            char[] charsToTrim = { '\n', '\t' };
            char charsToReplace = ' ';
            fieldname = new List<string>();
            for (int colx = 1; colx <= ExcelColumnCount; colx++)
            {
                fieldname.Add(ReplaceSpecialCharacter(xlsRange.Cells[fieldnamerow, colx].Value.ToString().Trim(), charsToTrim, charsToReplace));
            }

            fieldlength = new List<int>();
            Boolean allokay1 = true;
            String tmpval = string.Empty;


            for (int colx = 1; colx <= ExcelColumnCount; colx++)
            {

                // A non-numeric length does not stop the loop, so every bad column is logged.
                // fieldlength then has fewer entries than there are columns, which is why the
                // method returns at allokay1 before anything indexes it.
                if (clsCom.isNumeric(xlsRange.Cells[fieldlengthrow, colx].Value.ToString().Trim(), false, out tmpval))
                {
                    // Converted, not cast, so a length typed into a text cell is read as well.
                    fieldlength.Add(Convert.ToInt32(xlsRange.Cells[fieldlengthrow, colx].Value));
                }
                else
                {
                    allokay1 = false;
                    ReadError = ReadError + 1;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length of " + fieldname[colx - 1] +  " not a valid numeric.");
                }
           }

            if (!allokay1)
            {
                _status = "One or more field length not valid numeric.";
                KillExcel(xlsApp, xlsWB, xlsWSs, out killmessage);
                 return (false);
            }

//==================================  Generation PART ==================================================            
                  
                strlength = new List<int>();
                // Entry i of these lists gives GenerateDetail the length taken from the sheet's
                // length row, plus the pad character and pad side for output field i.
                strpattern = new List<char>();
                strpadding = new List<string>();
                strpadspace = new List<Boolean>();

                // Columns 1 to 8 are padded on the right with a space, which is charsToReplace.
                strlength.Add(fieldlength[0]); strpattern.Add(charsToReplace); strpadding.Add("RIGHT"); strpadspace.Add(false);
                strlength.Add(fieldlength[1]); strpattern.Add(charsToReplace); strpadding.Add("RIGHT"); strpadspace.Add(false);
                strlength.Add(fieldlength[2]); strpattern.Add(charsToReplace); strpadding.Add("RIGHT"); strpadspace.Add(false);
                strlength.Add(fieldlength[3]); strpattern.Add(charsToReplace); strpadding.Add("RIGHT"); strpadspace.Add(false);
                strlength.Add(fieldlength[4]); strpattern.Add(charsToReplace); strpadding.Add("RIGHT"); strpadspace.Add(false);
                strlength.Add(fieldlength[5]); strpattern.Add(charsToReplace); strpadding.Add("RIGHT"); strpadspace.Add(false);
                strlength.Add(fieldlength[6]); strpattern.Add(charsToReplace); strpadding.Add("RIGHT"); strpadspace.Add(false);
                strlength.Add(fieldlength[7]); strpattern.Add(charsToReplace); strpadding.Add("RIGHT"); strpadspace.Add(false);
                // The last field, the column summed into TotalAmount, is padded on the left with
                // '0' instead.
                strlength.Add(fieldlength[8]); strpattern.Add('0'); strpadding.Add("LEFT"); strpadspace.Add(false);
 
               
                    // write for detail
                 for (int rowx = excelstartread; rowx <= xlsRange.Rows.Count; rowx++)
                 {
                    // rowHasData becomes true when any
                    // cell in the row holds a value; a row with every cell null stops the whole
                    // read, so rows after the first blank row are never processed.
                    Boolean rowHasData = false;
                    for (int colx = 1; colx <= ExcelColumnCount; colx++ )
                    {
                        if (xlsRange.Cells[rowx, colx].Value != null )
                        {
                            rowHasData = true;
                            break;
                        }
                    }

                    if (!rowHasData)
                    {
                        break;
                    }

                    // Null cells become empty strings and the rest are trimmed, so ValidationField
                    // sees "" for a blank optional cell instead of null.
                    txtvalue = new List<String>();
                    for (int colx = 1; colx <= ExcelColumnCount; colx++)
                    {
                        txtvalue.Add((xlsRange.Cells[rowx, colx].Value == null) ? string.Empty : xlsRange.Cells[rowx, colx].Value.ToString().Trim());
                    }

                     StatusMessage = string.Empty;
                     // Validation runs on the trimmed raw text before ReformatData touches it. A
                     // row that fails here is logged with its sheet row number and adds nothing to
                     // the output or the totals.
                     if (!clsCom.ValidationField(ExcelColumnCount, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                     {
                         ReadError = ReadError + 1;
                         errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, rowx.ToString(), StatusMessage);
                     }
                     else
                     {
                        StatusMessage = string.Empty;
                        // ReformatData gets the same txtvalue list, and the values read from it
                        // afterwards are the ones that go into strvalue and TotalAmount.
                        if (!clsCom.ReformatData(ExcelColumnCount, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                        {
                            ReadError = ReadError + 1;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, rowx.ToString(), StatusMessage);
                        }
                        else
                        {
                            // Only the first nine values are copied, matching the nine entries in
                            // strlength, strpattern, strpadding and strpadspace. Their positions
                            // also map straight onto dtBillPayment's columns below.
                            strvalue = new List<string> { txtvalue[0], txtvalue[1], txtvalue[2], txtvalue[3], txtvalue[4], txtvalue[5], txtvalue[6], txtvalue[7], txtvalue[8] };
                                
                            StatusMessage = string.Empty;

                            if (!clsCom.GenerateDetail(OutputColumnCount, strDetail, strvalue, strlength, strpattern, strpadding, strpadspace, out StatusMessage)   )
                            {
                                ReadError = ReadError + 1;
                                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, rowx.ToString(), StatusMessage);
                            }
                            else
                            {
                                // Totals change only after all three steps succeed, so they match
                                // the rows added to the table. For example, two good rows whose
                                // column 9 reads "1500" and "250" add 2 to TotalCount and 1750 to
                                // TotalAmount, on top of any earlier values, since this method
                                // never resets either total.
                                TotalCount++;
                                TotalAmount = TotalAmount + Convert.ToInt64(txtvalue[8]);
           
                                DataRow dr = dtBillPayment.NewRow();
                                // dr[j] fills table columns by position, so dtBillPayment's first
                                // nine columns must follow the same order as the sheet columns.
                                for (int j = 0; j < strvalue.Count; j++)
                                {
                                    dr[j] = strvalue[j];
                                }
                                dtBillPayment.Rows.Add(dr);


                             }
                        }
                    }

                 }
                   

            // An empty result is logged like any row error, and _status is still set to Success
            // below; the return value does not depend on ReadError.
            if (TotalCount == 0)
            {
                ReadError = ReadError + 1;
                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
               }

            // Success is set before Excel is released, so a failed KillExcel replaces it with its
            // own message and turns the result false.
            StatusMessage = string.Empty;
            _status = "Success";
            if (!KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage))
            {
                _status = StatusMessage;
                return false;
            }
                  
            return (true);
        }

    }
}
