/*
 * Reads one worksheet of an Excel workbook through Excel interop, checks its header rows, then
 * validates, reformats and lays out each data row as a fixed-width detail record.
 * ConvertOSPOSExcel depends on ExcelStartUp to fill the shared fields xlsApp, xlsWB, xlsWSs,
 * xlsRange and thisSheet, and each return path hands them to KillExcel. Two sets of parallel lists
 * act as tables: one rule per input column for clsCom.ValidationField and clsCom.ReformatData, and
 * one layout entry per output field for clsCom.GenerateDetail. Each accepted row raises TotalCount
 * and TotalAmount and is appended to dtOSPOS. Each rejected row raises ReadError, is logged
 * through errorMessageExcel with its sheet row number, and is skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmOSPOS : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns false only for sheet-level problems: startup failure, too few columns or rows,
        /// empty header cells, non-numeric field lengths, or Excel failing to close. Bad data rows,
        /// or no usable rows at all, are reported through ReadError and errorMessageExcel, and the
        /// method still returns true with _status "Success".
        /// </summary>
        private bool ConvertOSPOSExcel(string _tabname, out string _status)
        {
            _status = string.Empty;

            // The startup message stays in _status because the status from KillExcel is discarded
            // on this path.
            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status)) { KillExcel(xlsApp, xlsWB, xlsWSs, out _); return false; }

            // The sheet may have more than ExcelColumnCount (13) columns. Every loop below reads
            // only columns 1 to ExcelColumnCount, so any extra columns are ignored.
            if ((xlsRange.Columns.Count) < ExcelColumnCount)
            {
                // The KillExcel message goes into the shared StatusMessage field, and _status is
                // then set to the column error.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "The columns of the sheet is less than " + ExcelColumnCount.ToString() + ".";
                return false;
            }

            // Each of the ten rule lists holds one entry per sheet column, so index i-1 applies to
            // column i. The thirteen blocks below must stay in column order, and each block must
            // add exactly once to every list. Otherwise rules shift onto the wrong columns or the
            // lists lose step with ExcelColumnCount.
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

            // Columns 1 and 2 are mandatory alphanumeric fields.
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
            datatype.Add("ALPHANUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(false);
            dataformat.Add("NONE");
            validatelength.Add(true);
            truncate.Add(false);
            regexPattern.Add("NONE");

            // Columns 3 to 6 are optional alphanumeric fields.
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

            // Columns 7 to 12 are mandatory. Column 9, below, is the only one of them that is
            // numeric.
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
            datatype.Add("ALPHANUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(false);
            dataformat.Add("NONE");
            validatelength.Add(true);
            truncate.Add(false);
            regexPattern.Add("NONE");

            // Column 9 (index 8) is the only column with needconvert set. Its reformatted text is
            // later summed into TotalAmount, so reformatting has to leave an integer string.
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
            datatype.Add("ALPHANUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(false);
            dataformat.Add("NONE");
            validatelength.Add(true);
            truncate.Add(false);
            regexPattern.Add("NONE");

            // Column 13 is optional and numeric, with its own dataformat value.
            needvalidate.Add(true);
            mandatorycheck.Add(false);
            datatype.Add("NUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(false);
            dataformat.Add("-1");
            validatelength.Add(true);
            truncate.Add(false);
            regexPattern.Add("NONE");

            // The header rows must exist: fieldlengthrow is 1 and fieldnamerow is 4, so at least
            // topfieldrow (4) rows are required.
            if (xlsRange.Rows.Count < topfieldrow)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = thisSheet.Name + " tab detected error at top three rows. Please download the updated template.";
                return false;
            }
            else 
            {

                bool isValid = true, isValidName = true;

                // The loop checks every column without stopping early, so both flags cover the
                // whole header. Each kind of gap is then logged once rather than once per column.
                for (int d = 1; d <= ExcelColumnCount; d++)
                {
                    if ((xlsRange.Cells[fieldlengthrow, d]).Value == null)
                    {
                        isValid = false;
                    }
                    else
                    {
                        // A cell that is not null but converts to an empty string also counts as
                        // missing.
                        if (String.IsNullOrEmpty((xlsRange.Cells[fieldlengthrow, d]).Value.ToString()))
                        {
                            isValid = false;
                        }
                    }

                    if ((xlsRange.Cells[fieldnamerow, d]).Value == null)
                    {
                        isValidName = false;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty((xlsRange.Cells[fieldnamerow, d]).Value.ToString()))
                        {
                            isValidName = false;
                        }
                    }
                }

                if (!isValid || !isValidName)
                {
                    if (!isValid)
                    {
                        ReadError++;
                        // The row argument "1" or "4" points the log entry at the field-length row
                        // or the field-name row.
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "There is missing field length.");
                    }

                    if (!isValidName)
                    {
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "4", "There is missing field name.");
                    }



                    KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                    _status = "Either field name or field length is empty. Please download the latest template.";
                    return false;
                }

                
                // Newlines and tabs inside header names become spaces. The cleaned names are used
                // in error messages and in the "country" check below.
                char[] delimiterChars = { '\n', '\t' };
                char replacer = ' ';

                fieldname = new List<string>();

                for (int y = 1; y <= ExcelColumnCount; y++)
                {
                    // Value.ToString() is reached only after the header check above has returned
                    // on any null name cell.
                    fieldname.Add(ReplaceSpecialCharacter((xlsRange.Cells[fieldnamerow, y]).Value.ToString().Trim(), delimiterChars, replacer));
                }

                fieldlength = new List<int>();
                
        
                 
                isValid = true;
                
                string numericMessage = string.Empty;
                // Every column is checked before returning, so all bad lengths are logged in one
                // pass. fieldlength lines up with the columns only when the whole pass succeeds.
                for (int i=1;i <= ExcelColumnCount;i++)
                {
                    // The cell text is checked as numeric first. Only then is the cell value
                    // converted, so a non-numeric length is logged and a number stored as text is read.
                    if (clsCom.isNumeric((xlsRange.Cells[fieldlengthrow, i]).Value.ToString().Trim(), false, out numericMessage))
                    {
                        // fieldlength[i-1] becomes both the validation length of column i and the
                        // width of the output field that receives it.
                        fieldlength.Add(Convert.ToInt32((xlsRange.Cells[fieldlengthrow, i]).Value));
                    }
                    else
                    {
                        isValid = false;
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length of " + fieldname[i - 1] + " not a valid numeric.");
                    }
                }

                if (!isValid)
                {
                    KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                    _status = "One or more field length not valid numeric.";
                    return false;
                }

                // The four layout lists describe the 18 output fields (OutputColumnCount) in
                // order. Entry n pairs with strvalue[n], which is built per row further down, so
                // adding, removing or reordering an entry here requires the same change there.
                strlength = new List<int>();
                strpattern = new List<char>();
                strpadding = new List<string>();
                strpadspace = new List<bool>();

                // Field 1 has a width of 2 and pattern '0' with LEFT padding. It receives the
                // constant "21".
                strlength.Add(2);
                strpattern.Add('0');
                strpadding.Add("LEFT");
                strpadspace.Add(false);

                // Fields 2 and 3 swap the first two columns: field 2 takes the width and value of
                // column 2, and field 3 takes those of column 1.
                strlength.Add(fieldlength[1]);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                strlength.Add(fieldlength[0]);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                // Fields 4 to 9 carry columns 3 to 8 in order, each with its own header width.
                strlength.Add(fieldlength[2]);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                strlength.Add(fieldlength[3]);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                strlength.Add(fieldlength[4]);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                strlength.Add(fieldlength[5]);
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

                // Field 10 carries column 9 with pattern '0' and LEFT padding, unlike the
                // space-padded text fields.
                strlength.Add(fieldlength[8]);
                strpattern.Add('0');
                strpadding.Add("LEFT");
                strpadspace.Add(false);

                // Fields 11 and 12 have a width of 2 each and receive the constants "01" and "AC".
                strlength.Add(2);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                strlength.Add(2);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                // Fields 13 and 14 swap columns 11 and 10, in the same way fields 2 and 3 swap
                // columns 2 and 1.
                strlength.Add(fieldlength[10]);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                strlength.Add(fieldlength[9]);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                strlength.Add(fieldlength[11]);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                // Fields 16 (width 1) and 17 (width 71) receive empty strings. Field 18 carries
                // column 13.
                strlength.Add(1);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                strlength.Add(71);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                strlength.Add(fieldlength[12]);
                strpattern.Add(' ');
                strpadding.Add("RIGHT");
                strpadspace.Add(false);

                // Reading starts at excelstartread (5). The first row whose 13 cells are all null
                // ends the loop, so any rows after a blank row are never read.
                for (int r = excelstartread; r <= xlsRange.Rows.Count; r++)
                {
                    bool hasValue = false;

                    for (int x = 1; x <= ExcelColumnCount; x++)
                    {
                        if ((xlsRange.Cells[r, x]).Value != null)
                        {
                            hasValue = true;
                            break;
                        }
                    }

                    if (!hasValue)
                    {   
                        break;
                    }

                    if (hasValue)
                    {
                        txtvalue = new List<string>();

                        for (int i = 1; i <= ExcelColumnCount; i++)
                        {
                            if ((xlsRange.Cells[r, i]).Value != null)
                            {
                                // For columns whose header name contains "country" (any case),
                                // only the text before the first '-' is kept. For example, "AB -
                                // Name" becomes "AB", while a value with no '-' is kept whole.
                                if (fieldname[i - 1].ToLower().IndexOf("country") > -1)
                                {
                                    string[] txtarraysplit = (((xlsRange.Cells[r, i]).Value).ToString()).Trim().Split('-');
                                    txtvalue.Add(txtarraysplit[0].Trim());
                                }
                                else
                                {
                                    txtvalue.Add((((xlsRange.Cells[r, i]).Value).ToString()).Trim());
                                }
                            }
                            else
                            {
                                // Null cells become empty strings, so txtvalue always has 13
                                // entries aligned with the columns and the rule lists.
                                txtvalue.Add(string.Empty);
                            }
                        }

                        StatusMessage = string.Empty;

                        // Validation runs before reformatting. A failure at either step logs the
                        // sheet row r and skips the row, so it is not counted or output.
                        if (!clsCom.ValidationField(ExcelColumnCount, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                            continue;
                        }

                        StatusMessage = string.Empty;

                        if (!clsCom.ReformatData(ExcelColumnCount, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                            continue;
                        }

                        List<string> sCompCode = GetCompanyCode();

                        // The values must follow the same order as the layout lists above: the
                        // constants go in positions 1, 11, 12, 16 and 17, and the column values
                        // fill the swapped positions.
                        strvalue = new List<string>();
                        
                        strvalue.Add("21");
                        
                        strvalue.Add(txtvalue[1]);

                        strvalue.Add(txtvalue[0]);

                        strvalue.Add(txtvalue[2]);
                        
                        strvalue.Add(txtvalue[3]);
                        
                        strvalue.Add(txtvalue[4]);
                        
                        strvalue.Add(txtvalue[5]);
                        
                        strvalue.Add(txtvalue[6]);

                        strvalue.Add(txtvalue[7]);
                        
                        strvalue.Add(txtvalue[8]);

                        strvalue.Add("01");

                        strvalue.Add("AC");



                        strvalue.Add(txtvalue[10]);

                        strvalue.Add(txtvalue[9]);

                        strvalue.Add(txtvalue[11]);

                        strvalue.Add("");

                        strvalue.Add("");

                        strvalue.Add(txtvalue[12]);
                        

                        
                        
                        StatusMessage = string.Empty;

                        // A row that fails layout is logged and skipped before the counters
                        // change, so TotalCount and dtOSPOS include only rows that passed all
                        // three steps.
                        if (!clsCom.GenerateDetail(OutputColumnCount, strDetail, strvalue, strlength, strpattern, strpadding, strpadspace, out StatusMessage))
                        {
                            ReadError++;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                            continue;
                        }

                        TotalCount++;
                        // Convert.ToInt64 parses the reformatted column 9 text. For example,
                        // "0001250" adds 1250, but text such as "12.50" throws a FormatException
                        // instead of being logged as a row error.
                        TotalAmount = TotalAmount + Convert.ToInt64(txtvalue[8]);

                        DataRow row = dtOSPOS.NewRow();
                        // Values are copied by position, so dtOSPOS needs at least 18 columns in
                        // the same order as strvalue.
                        for (int p = 0; p < strvalue.Count; p++)
                        {
                            row[p] = strvalue[p];
                        }
                        dtOSPOS.Rows.Add(row);
                    }
                }

                // An empty result is logged with row "0", but it does not change the return value.
                if (TotalCount == 0)
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
                }
            }

            // _status is set to "Success" first and is replaced only if KillExcel reports a
            // failure closing Excel.
            StatusMessage = string.Empty;
            _status = "Success";
            if (!KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage))
            {
                _status = StatusMessage;
                return false;
            }
            
            return true;
        }


    }
}
