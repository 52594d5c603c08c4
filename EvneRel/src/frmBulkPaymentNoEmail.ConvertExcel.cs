/*
 * Turns one worksheet of a bulk payment workbook into fixed-width detail records and a grid table.
 * ConvertExcel opens the sheet and checks its size and its header rows: row 1 holds field lengths
 * and row 3 holds field names. It then builds per-column rule lists and reads data rows from row 4
 * until the first fully blank row. Each row is validated, reformatted, bank-code checked and
 * passed to GenerateDetail, and accepted rows add to totalDetails, TotalAmount and dtexcel. Row
 * errors are logged through errorMessageExcel with a running errCount and do not stop the loop,
 * while header errors end the method with false after KillExcel.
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
        private Boolean ConvertExcel(string _tabname, out string _status)
        {
            // Rebuilt on every call, so a second conversion never appends to an earlier result.
            // Cells are later filled by position with dr[k], so this column order must match the
            // order of excelrow below.
            dtexcel = new DataTable();

            dtexcel.Columns.Add("TRANSREFNO");
            dtexcel.Columns.Add("BENEIC");
            dtexcel.Columns.Add("BENENAME");
            dtexcel.Columns.Add("ACCNO");
            dtexcel.Columns.Add("BANKCODE");
            dtexcel.Columns.Add("PAYTYPE");
            dtexcel.Columns.Add("PAYAMOUNT");

            _status = String.Empty;

            // The KillExcel message is discarded here so that _status keeps the reason given by
            // ExcelStartUp.
            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status)) {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }

            // Checked before any header cell is read, because the loops below address columns 1 to
            // ExcelColumnCount directly.
            if (xlsRange.Columns.Count < ExcelColumnCount) {
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "The columns of the sheet is less than " + ExcelColumnCount.ToString() + ".";
                return false;
            }

            // All ten rule lists are recreated per call. Each following block appends exactly one
            // entry to every list, so the lists stay equal in length and index n across them
            // describes one column in read order.
            needvalidate = new List<Boolean>();
            mandatorycheck = new List<Boolean>();
            datatype = new List<String>();
            onlypositive = new List<Boolean>();
            needformat = new List<Boolean>();
            needconvert = new List<Boolean>();
            dataformat = new List<String>();
            validatelength = new List<Boolean>();
            truncate = new List<Boolean>();
            regexPattern = new List<String>();

            needvalidate.Add(true);
            mandatorycheck.Add(true);
            datatype.Add("ALPHANUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(false);
            dataformat.Add("NONE");
            validatelength.Add(true);
            truncate.Add(false);
            // The pattern matches any single character outside the printable ASCII range from
            // space to tilde.
            regexPattern.Add("(?![ -~]).");

            needvalidate.Add(true);
            mandatorycheck.Add(false);
            datatype.Add("ALPHANUMERIC");
            onlypositive.Add(false);
            needformat.Add(true);
            needconvert.Add(false);
            dataformat.Add("NONE");
            validatelength.Add(true);
            truncate.Add(false);
            // The pattern matches any single character that is not an ASCII letter or digit.
            regexPattern.Add("(?![a-zA-Z0-9]).");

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

            //Amount
            needvalidate.Add(true);
            // The fifth column is the only block with needconvert set to true.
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
            // This character class matches either a hyphen or a slash, and the doubled slash adds
            // nothing.
            regexPattern.Add("[-//]");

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

            // Rows 1 to 3 are header rows, so a range of fewer than three rows cannot contain the
            // header, let alone data.
            if (xlsRange.Rows.Count < 3) {
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = thisSheet.Name + " tab detected error at top three rows. Please download the updated template.";
                return false;
            }

            bool chkLength = true;
            bool chkFieldname = true;
            //check the first row and third row is empty or not, both has to contain data
            for (int i = 1; i <= ExcelColumnCount; i++)
            {
                // A cell counts as missing when its value is null or converts to an empty string.
                // Every column is checked before reporting, so one run logs both kinds of header
                // problem.
                if (xlsRange.Cells[1, i].Value == null) {
                    chkLength = false;
                }
                else if (String.IsNullOrEmpty(xlsRange.Cells[1, i].Value.ToString())) {
                    chkLength = false;
                }
                if (xlsRange.Cells[3, i].Value == null) {
                    chkFieldname = false;
                }
                else if (String.IsNullOrEmpty(xlsRange.Cells[3, i].Value.ToString())) {
                    chkFieldname = false;
                }
            }
            // At most two messages are logged, one for row 1 and one for row 3, no matter how many
            // cells are blank.
            if (!chkLength || !chkFieldname) {
                if (!chkLength) {
                    errCount += 1;
                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, "1", "There is missing field length.");
                }
                if (!chkFieldname) {
                    errCount += 1;
                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, "3", "There is missing field name.");
                }
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Either field name or field length is empty. Please download the latest template.";
                return false;
            }

            // Newlines and tabs inside a header cell, such as a wrapped title, become single
            // spaces before the name is used in messages and validation.
            char[] SpecialChars = new char[] { '\n', '\t' };
            char ReplaceChar = ' ';

            //Handling the data field name received
            fieldname = new List<string>();
            for (int i = 1; i <= ExcelColumnCount; i++)
            {
                // ToString cannot hit a null here, because the check above already returned when
                // any row 3 cell in these columns was null or empty.
                fieldname.Add(ReplaceSpecialCharacter(xlsRange.Cells[3, i].Value.ToString().Trim(), SpecialChars, ReplaceChar));
            }

            //Handling the data field length received
            fieldlength = new List<int>();
            bool chkValue = true;
            string errValue = String.Empty;
            // Names are collected first so that a bad length can be reported by column name. Every
            // column is checked, and each non-numeric cell logs its own error before the single
            // failure return below.
            for (int i = 1; i <= ExcelColumnCount; i++)
            {
                if (clsCom.isNumeric(xlsRange.Cells[1, i].Value.ToString().Trim(), false, out errValue)) {
                    fieldlength.Add(Convert.ToInt32(xlsRange.Cells[1, i].Value));
                }
                else {
                    chkValue = false;
                    errCount += 1;
                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length of " + fieldname[i - 1] + " not a valid numeric.");
                }
            }
            // On success fieldlength has one entry per column, which the indexed reads
            // fieldlength[0] to fieldlength[6] below rely on.
            if (!chkValue) {
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "One or more field length not valid numeric.";
                return false;
            }

            strlength = new List<int>();
            strpattern = new List<char>();
            strpadding = new List<String>();
            strpadspace = new List<Boolean>();

            // These four lists describe the nine slots of a detail record, in the same order as
            // strvalue below. Slot 2 has a fixed width of 7 and holds column 3. The other data
            // slots take their width from the matching column, for example slot 3 holds column 4
            // and uses fieldlength[3].
            strlength.Add(2);  //RecordType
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
            strlength.Add(1); //PaymentType
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);
            strlength.Add(fieldlength[6]);
            strpattern.Add(' ');
            strpadding.Add("RIGHT");
            strpadspace.Add(false);

            //Data starts at row 4
            for (int i = 4; i <= xlsRange.Rows.Count; i++) {
                bool hasvalue = false;
                for (int j = 1; j <= ExcelColumnCount; j++) {
                    if (xlsRange.Cells[i, j].Value != null) {
                        hasvalue = true;
                        break;
                    }
                }
                if (!hasvalue) {
                    break;
                }

                // A fresh list is built per row with exactly one entry per column, and null cells
                // become empty strings, so txtvalue[n] always refers to column n+1.
                txtvalue = new List<string>();

                for (int j = 1; j <= ExcelColumnCount; j++) {
                    if (xlsRange.Cells[i, j].Value != null) {
                        // For columns whose name contains "BNM", only the text before the first
                        // hyphen is kept. The value is trimmed before the split, so "X1 - Bank"
                        // yields "X1 " with its trailing space.
                        if (fieldname[j - 1].IndexOf("BNM") > -1) {
                            string[] strValue = ((xlsRange.Cells[i, j].Value).ToString().Trim()).Split('-');
                            txtvalue.Add(strValue[0]);
                        }
                        else {
                            txtvalue.Add(xlsRange.Cells[i, j].Value.ToString().Trim());
                        }
                    }
                    else {
                        txtvalue.Add(string.Empty);
                    }
                }

                // StatusMessage is cleared before each call so that a message left from an earlier
                // step or row cannot be reported again.
                StatusMessage = String.Empty;
                // A row that fails validation is logged with its sheet row number and skips every
                // later step, so it adds nothing to the totals or the grid.
                if (!clsCom.ValidationField(ExcelColumnCount, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage)) {
                    errCount += 1;
                    errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                }
                else {
                    StatusMessage = String.Empty;
                    if (!clsCom.ReformatData(ExcelColumnCount, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage)) {
                        errCount += 1;
                        errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                    }

                    StatusMessage = String.Empty;
                    // txtvalue[2] is the third column, which is also placed in the fixed 7-wide
                    // slot of the detail record.
                    if (!CheckBMNCode(txtvalue[2], out StatusMessage)) {
                        errCount += 1;
                        errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                    }
                    else {
                        strvalue = new List<string>(); //Detail
                        // Slot order follows strlength: the record type "02" comes first and the
                        // constant "2" fills the one-character slot marked PaymentType.
                        strvalue.Add("02");
                        strvalue.Add(txtvalue[2]);
                        strvalue.Add(txtvalue[3]);
                        strvalue.Add(txtvalue[0]);
                        strvalue.Add(txtvalue[4]);
                        strvalue.Add(txtvalue[5]);
                        strvalue.Add(txtvalue[1]);
                        strvalue.Add("2");
                        strvalue.Add(txtvalue[6]);

                        StatusMessage = String.Empty;
                        // The count of 9 matches the nine entries of strvalue and of each layout
                        // list built above.
                        if (!clsCom.GenerateDetail(9, strDetail, strvalue, strlength, strpattern, strpadding, strpadspace, out StatusMessage)) {
                            errCount += 1;
                            errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, i.ToString(), StatusMessage);
                        }
                        totalDetails += 1;
                        // The amount comes from the fifth column after ReformatData, and
                        // Convert.ToInt64 needs that text to be a whole number.
                        TotalAmount += Convert.ToInt64(txtvalue[4]);

                        //Export to DataGridview
                        excelrow = new List<string>();

                        // The grid order differs from the sheet order: TRANSREFNO gets column 6,
                        // BENEIC column 2, BENENAME column 1, ACCNO column 4, BANKCODE column 3,
                        // PAYTYPE the constant "2" and PAYAMOUNT column 5.
                        excelrow.Add(txtvalue[5]);
                        excelrow.Add(txtvalue[1]);
                        excelrow.Add(txtvalue[0]);
                        excelrow.Add(txtvalue[3]);
                        excelrow.Add(txtvalue[2]);
                        excelrow.Add("2");
                        excelrow.Add(txtvalue[4]);

                        DataRow dr = dtexcel.NewRow();

                        for (int k = 0; k < excelrow.Count; k++) {
                            dr[k] = excelrow[k];
                        }
                        dtexcel.Rows.Add(dr);
                    }
                }
            }

            // A sheet with no accepted rows is only logged, with row "0". The method still goes on
            // to set "Success", and its result then depends only on the KillExcel call below.
            if (totalDetails == 0) {
                errCount += 1;
                errorMessageExcel(errCount.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
            }

            StatusMessage = String.Empty;
            _status = "Success";
            // A failure to close Excel replaces "Success" with that message and returns false.
            if (!KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage)) {
                _status = StatusMessage;
                return false;
            }

            return true;
        }
    }
}
