/*
 * Converts one worksheet of the open Excel workbook into payment and invoice output records,
 * logging errors for each row instead of stopping on them. ConvertCPSExcel first fills
 * index-aligned rule lists for the main and invoice column groups. It then checks the header rows
 * for field names and lengths and builds fixed-width layout lists from those lengths. Data rows
 * are read until the first fully blank row: valid payment rows go to GenerateDetail with
 * DetailOutPut and strDetail, and invoice rows go to GenerateDetail with PaymentOutPut and
 * strPayment, plus one combined dtCPS row each. Counters, totals and lists are frmCPS fields, and
 * KillExcel is called before each return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;

namespace EvneRel
{
    public partial class frmCPS : Form
    {
        /// <summary>
        /// Returns true with _status "Success" when the sheet was read through, even if some rows
        /// were rejected. Row problems only raise ReadError and go to errorMessageExcel, so callers
        /// must check ReadError as well. It returns false with a message in _status in these cases:
        /// startup fails, the sheet is too narrow or short, a header cell is missing or not
        /// numeric, more than 40 payments or invoices are read, or the final KillExcel fails.
        /// </summary>
        private bool ConvertCPSExcel(string _tabname, out string _status)
        {
            // An out parameter must be assigned before any return, and ExcelStartUp supplies its
            // own message through the same variable on failure.
            _status = string.Empty;
            // After a successful start, the code below reads xlsRange, thisSheet, xlsApp, xlsWB
            // and xlsWSs, which are form fields rather than locals.
            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status))
            {
                // Excel is released even when startup fails. The discard drops KillExcel's status,
                // so the startup message in _status is what the caller sees.
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }
            else
            {
                // The header and row reads below index cells up to column ExcelColumnCount2, so a
                // narrower sheet is rejected here without reading any rows.
                if (xlsRange.Columns.Count >= ExcelColumnCount2)
                {
                    // The ten rule lists are parallel: entry k of each describes main column k+1
                    // of the sheet, and the lists are passed together to ValidationField and
                    // ReformatData. Adding or removing a column means changing one entry at the
                    // same position in every list. The lists are rebuilt on each call, so earlier
                    // runs leave nothing behind.
                    this.needvalidate = new List<bool>();
                    this.mandatorycheck = new List<bool>();
                    this.datatype = new List<string>();
                    this.onlypositive = new List<bool>();
                    this.needformat = new List<bool>();
                    this.needconvert = new List<bool>();
                    this.dataformat = new List<string>();
                    this.validatelength = new List<bool>();
                    this.truncate = new List<bool>();
                    this.regexPattern = new List<string>();
                    //FOR MAIN PART - EXACTLY 12 ELEMENTS
                    this.needvalidate.Add(true);
                    // Main column 1 (index 0) is mandatory, alphanumeric, length-checked and
                    // converted. Its text becomes the reference used for duplicate checks and for
                    // linking invoice rows to their payment.
                    this.mandatorycheck.Add(true);
                    this.datatype.Add("ALPHANUMERIC");
                    this.onlypositive.Add(false);
                    this.needformat.Add(false);
                    this.needconvert.Add(true);
                    this.dataformat.Add("NONE");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");
                    this.needvalidate.Add(true);
                    this.mandatorycheck.Add(true);
                    // Column 2 (index 1) is the positive numeric amount. It feeds TotalAmount, and
                    // in the detail layout it is the position with pad character '0' and "LEFT"
                    // padding.
                    this.datatype.Add("NUMERIC");
                    this.onlypositive.Add(true);
                    this.needformat.Add(true);
                    this.needconvert.Add(true);
                    this.dataformat.Add("100");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");
                    this.needvalidate.Add(true);
                    this.mandatorycheck.Add(true);
                    // Column 3 (index 2) is a date with length checking off. The detail layout
                    // writes it into a fixed 6-character slot instead of using its sheet length.
                    // The invoice date column uses the same format string.
                    this.datatype.Add("DATETIME");
                    this.onlypositive.Add(false);
                    this.needformat.Add(true);
                    this.needconvert.Add(true);
                    this.dataformat.Add("dd/MM/yy|dd/MM/yyyy|d/M/yy|d/M/yyyy>ddMMyy");
                    this.validatelength.Add(false);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");
                    this.needvalidate.Add(true);
                    this.mandatorycheck.Add(true);
                    this.datatype.Add("ALPHANUMERIC");
                    this.onlypositive.Add(false);
                    this.needformat.Add(false);
                    this.needconvert.Add(false);
                    this.dataformat.Add("NONE");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    // Column 4 (index 3) is the only main column with a regex other than "NONE",
                    // and it skips conversion.
                    this.regexPattern.Add("(?![ -~]).");
                    this.needvalidate.Add(true);
                    this.mandatorycheck.Add(true);
                    this.datatype.Add("ALPHANUMERIC");
                    this.onlypositive.Add(false);
                    this.needformat.Add(false);
                    this.needconvert.Add(true);
                    this.dataformat.Add("NONE");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");
                    this.needvalidate.Add(true);
                    this.mandatorycheck.Add(true);
                    this.datatype.Add("ALPHANUMERIC");
                    this.onlypositive.Add(false);
                    this.needformat.Add(false);
                    // Columns 6 and 7 (indexes 5 and 6) also skip conversion; every other main
                    // column except column 4 converts.
                    this.needconvert.Add(false);
                    this.dataformat.Add("NONE");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");
                    this.needvalidate.Add(true);
                    this.mandatorycheck.Add(true);
                    this.datatype.Add("ALPHANUMERIC");
                    this.onlypositive.Add(false);
                    this.needformat.Add(false);
                    this.needconvert.Add(false);
                    this.dataformat.Add("NONE");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");
                    this.needvalidate.Add(true);
                    this.mandatorycheck.Add(true);
                    this.datatype.Add("ALPHANUMERIC");
                    this.onlypositive.Add(false);
                    this.needformat.Add(false);
                    this.needconvert.Add(true);
                    this.dataformat.Add("NONE");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");
                    this.needvalidate.Add(true);
                    // Columns 9 to 12 (indexes 8 to 11) are the only optional ones in the main
                    // group; columns 1 to 8 are all mandatory.
                    this.mandatorycheck.Add(false);
                    this.datatype.Add("ALPHANUMERIC");
                    this.onlypositive.Add(false);
                    this.needformat.Add(false);
                    this.needconvert.Add(true);
                    this.dataformat.Add("NONE");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");
                    this.needvalidate.Add(true);
                    this.mandatorycheck.Add(false);
                    this.datatype.Add("ALPHANUMERIC");
                    this.onlypositive.Add(false);
                    this.needformat.Add(false);
                    this.needconvert.Add(true);
                    this.dataformat.Add("NONE");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");
                    this.needvalidate.Add(true);
                    this.mandatorycheck.Add(false);
                    this.datatype.Add("ALPHANUMERIC");
                    this.onlypositive.Add(false);
                    this.needformat.Add(false);
                    this.needconvert.Add(true);
                    this.dataformat.Add("NONE");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");
                    this.needvalidate.Add(true);
                    this.mandatorycheck.Add(false);
                    this.datatype.Add("ALPHANUMERIC");
                    this.onlypositive.Add(false);
                    this.needformat.Add(false);
                    this.needconvert.Add(true);
                    this.dataformat.Add("NONE");
                    this.validatelength.Add(true);
                    this.truncate.Add(false);
                    this.regexPattern.Add("NONE");

                    //FOR 'Invoice Details' -> EXT PART - EXACTLY 3 ELEMENTS
                    this.needvalidateext = new List<bool>();
                    // The invoice group uses the same ten-list scheme. Entry k describes sheet
                    // column ExcelColumnCount1 + 1 + k, and these lists go to the same
                    // ValidationField and ReformatData calls with paymentColumnCount.
                    this.mandatorycheckext = new List<bool>();
                    this.datatypeext = new List<string>();
                    this.onlypositiveext = new List<bool>();
                    this.needformatext = new List<bool>();
                    this.needconvertext = new List<bool>();
                    this.dataformatext = new List<string>();
                    this.validatelengthext = new List<bool>();
                    this.truncateext = new List<bool>();
                    this.regexPatternext = new List<string>();
                    this.needvalidateext.Add(true);
                    this.mandatorycheckext.Add(true);
                    // Invoice column 1 (index 0) is a mandatory date and column 2 is mandatory
                    // alphanumeric. Column 3 is a positive numeric amount that feeds
                    // TotalInvAmount.
                    this.datatypeext.Add("DATETIME");
                    this.onlypositiveext.Add(false);
                    this.needformatext.Add(true);
                    this.needconvertext.Add(true);
                    this.dataformatext.Add("dd/MM/yy|dd/MM/yyyy|d/M/yy|d/M/yyyy>ddMMyy");
                    this.validatelengthext.Add(false);
                    this.truncateext.Add(false);
                    this.regexPatternext.Add("NONE");
                    this.needvalidateext.Add(true);
                    this.mandatorycheckext.Add(true);
                    this.datatypeext.Add("ALPHANUMERIC");
                    this.onlypositiveext.Add(false);
                    this.needformatext.Add(false);
                    this.needconvertext.Add(true);
                    this.dataformatext.Add("NONE");
                    this.validatelengthext.Add(true);
                    this.truncateext.Add(false);
                    this.regexPatternext.Add("NONE");
                    this.needvalidateext.Add(true);
                    this.mandatorycheckext.Add(true);
                    this.datatypeext.Add("NUMERIC");
                    this.onlypositiveext.Add(true);
                    this.needformatext.Add(true);
                    this.needconvertext.Add(true);
                    this.dataformatext.Add("100");
                    this.validatelengthext.Add(true);
                    this.truncateext.Add(false);
                    this.regexPatternext.Add("NONE");
                    // The header rows are read only if the used range reaches topfieldrow;
                    // otherwise the tab is rejected with the template message further down.
                    if (xlsRange.Rows.Count >= topfieldrow)
                    {
                        // The loop only ever clears these flags and never sets them back. One
                        // blank cell anywhere across the ExcelColumnCount2 columns marks that
                        // whole header row bad, and scanning continues so both rows are judged
                        // before anything is reported.
                        bool validfieldlength = true, validfieldname = true;
                        //CHECK FIELD NAME AND FIELD LENGTH NOT EMPTY
                        for (int i = 1; i <= ExcelColumnCount2; i++)
                        {
                            // A cell counts as missing when its Value is null or its text is
                            // empty. The null test must come first, because calling ToString on a
                            // null Value would throw.
                            if (xlsRange.Cells[fieldlengthrow, i].Value == null)
                                validfieldlength = false;
                            else if (string.IsNullOrEmpty(xlsRange.Cells[fieldlengthrow, i].Value.ToString()))
                                validfieldlength = false;
                            if (xlsRange.Cells[fieldnamerow, i].Value == null)
                                validfieldname = false;
                            else if (string.IsNullOrEmpty(xlsRange.Cells[fieldnamerow, i].Value.ToString()))
                                validfieldname = false;
                        }
                        // Each bad header row gets its own numbered error, so a sheet missing both
                        // gets two ReadError increments before the single abort.
                        if (!validfieldlength || !validfieldname)
                        {
                            if (!validfieldlength)
                            {
                                // ReadError doubles as the running error number passed to
                                // errorMessageExcel, so it is incremented before each message.
                                ReadError += 1;
                                errorMessageExcel(ReadError.ToString(CultureInfo.InvariantCulture), ExcelFile.Name, thisSheet.Name, fieldlengthrow.ToString(CultureInfo.InvariantCulture), "There is missing field length.");
                            }
                            if (!validfieldname)
                            {
                                ReadError += 1;
                                errorMessageExcel(ReadError.ToString(CultureInfo.InvariantCulture), ExcelFile.Name, thisSheet.Name, fieldnamerow.ToString(CultureInfo.InvariantCulture), "There is missing field name.");
                            }
                            // KillExcel's message is written to StatusMessage, while _status
                            // receives the template message that the caller sees.
                            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                            _status = "Either field name or field length is empty. Please download the latest template.";
                            return false;
                        }
                        // Field names pass through ReplaceSpecialCharacter with newline, tab and a
                        // space. The result is the column name that ValidationField and the length
                        // errors below receive.
                        char[] arrayAcceptCharacter = new char[] { '\n', '\t' };
                        char replacechar = ' ';
                        //READ MAIN FIELD NAME
                        fieldname = new List<string>();
                        // ToString needs no null test here, because the header check above has
                        // already returned if any name cell was null or empty.
                        for (int i = 1; i <= ExcelColumnCount1; i++)
                        {
                            fieldname.Add(this.ReplaceSpecialCharacter(xlsRange.Cells[fieldnamerow, i].Value.ToString().Trim(), arrayAcceptCharacter, replacechar));
                        }
                        //READ INVOICE FIELD NAME
                        fieldnameext = new List<string>();
                        // Invoice names start at column ExcelColumnCount1 + 1. With 12 main
                        // columns, sheet column 13 becomes fieldnameext[0].
                        for (int i = ExcelColumnCount1 + 1; i <= ExcelColumnCount2; i++)
                        {
                            fieldnameext.Add(this.ReplaceSpecialCharacter(xlsRange.Cells[fieldnamerow, i].Value.ToString().Trim(), arrayAcceptCharacter, replacechar));
                        }
                        //READ MAIN FIELD LENGTH
                        fieldlength = new List<int>();
                        // The flag is reused for a stricter second pass: every length must now be
                        // numeric. Failures from both groups are all logged before the single
                        // abort below.
                        validfieldlength = true;
                        string tempvalue = string.Empty;
                        for (int i = 1; i <= ExcelColumnCount1; i++)
                        {
                            // The length cell is converted to int after the check, whether Excel
                            // hands it back as a double or as text.
                            if (clsCom.isNumeric(xlsRange.Cells[fieldlengthrow, i].Value.ToString().Trim(), false, out tempvalue))
                                fieldlength.Add(Convert.ToInt32(xlsRange.Cells[fieldlengthrow, i].Value));
                            else
                            {
                                validfieldlength = false;
                                ReadError += 1;
                                errorMessageExcel(ReadError.ToString(CultureInfo.InvariantCulture), ExcelFile.Name, thisSheet.Name, fieldlengthrow.ToString(CultureInfo.InvariantCulture), "Field length of " + fieldname[i - 1] + " not a valid numeric.");
                            }
                        }
                        //READ INVOICE FIELD LENGTH
                        fieldlengthext = new List<int>();
                        for (int i = ExcelColumnCount1 + 1; i <= ExcelColumnCount2; i++)
                        {
                            if (clsCom.isNumeric(xlsRange.Cells[fieldlengthrow, i].Value.ToString().Trim(), false, out tempvalue))
                                fieldlengthext.Add(Convert.ToInt32(xlsRange.Cells[fieldlengthrow, i].Value));
                            else
                            {
                                validfieldlength = false;
                                ReadError += 1;
                                // The column name is looked up by offset from the invoice group
                                // start. With 12 main columns, sheet column 14 gives index 14 - 12
                                // - 1 = 1.
                                errorMessageExcel(ReadError.ToString(CultureInfo.InvariantCulture), ExcelFile.Name, thisSheet.Name, fieldlengthrow.ToString(CultureInfo.InvariantCulture), "Field length of " + fieldnameext[i - ExcelColumnCount1 - 1] + " not a valid numeric.");
                            }
                        }
                        // All bad lengths are logged first, then Excel is shut down and the method
                        // stops. strlength indexes fieldlength and fieldlengthext by position, so
                        // they must be complete.
                        if (!validfieldlength)
                        {
                            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                            _status = "One or more field length not valid numeric.";
                            return false;
                        }
                        //END OF READ HEADER

                        //READ DETAILS
                        bool needcreatedetail = false, needcreatepayment = false;

                        //UPDATE MAIN COLUMN LIST
                        strlength = new List<int>();
                        // The four layout lists run parallel to the 19-value strvalue list built
                        // when a payment is written. Position k gets length strlength[k], pad
                        // character strpattern[k] and padding side strpadding[k]. Positions sized
                        // from the sheet take their length from fieldlength; the rest use fixed
                        // numbers.
                        strpattern = new List<char>();
                        strpadding = new List<string>();
                        strpadspace = new List<bool>();
                        // Positions 0 and 1 are 6 wide and receive ConvertDate formatted as ddMMyy
                        // and HHmmss. Position 2 is a 20-wide slot filled with an empty string.
                        strlength.Add(6); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //TRANSATION DATE --
                        strlength.Add(6); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //TRANSATION TIME --
                        strlength.Add(20); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //FUNDS TRANSFER TYPE --
                        // Position 3 takes main column 1's sheet length. Positions 4 and 5 are one
                        // character each and hold the literal "1" values in strvalue.
                        strlength.Add(fieldlength[0]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //APPLICATION REF NO
                        strlength.Add(1); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //APPLICATION ID --
                        strlength.Add(1); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //REC TYPE --
                        // Position 6 is the amount, sized by fieldlength[1]. It is the only main
                        // position with '0' as pad character and "LEFT" padding.
                        strlength.Add(fieldlength[1]); strpattern.Add('0'); strpadding.Add("LEFT"); strpadspace.Add(false); //AMOUNT 
                        // Position 7 receives the date column (txtvalue[2]) and is fixed at 6, so
                        // fieldlength[2] from the sheet is not used in this layout.
                        strlength.Add(6); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //DATE
                        // Positions 8 to 12 take fieldlength[3] to fieldlength[7] for txtvalue[3]
                        // to txtvalue[7], index for index.
                        strlength.Add(fieldlength[3]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //TO ACCOUNT NO --
                        strlength.Add(fieldlength[4]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //NAME --
                        strlength.Add(fieldlength[5]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //TO ACCOUNT TYPE 
                        strlength.Add(fieldlength[6]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //BANK CODE --
                        strlength.Add(fieldlength[7]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //SWIFT CODE             
                        // Positions 13 and 14 (10 and 20 wide) receive empty strings in strvalue,
                        // so they carry no sheet data.
                        strlength.Add(10); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //BLANK
                        strlength.Add(20); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //PAYMENT DETAILS
                        // Positions 15 to 18 take fieldlength[8] to fieldlength[11]. Reading index
                        // 11 requires at least 12 entries in fieldlength.
                        strlength.Add(fieldlength[8]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //EMAIL ADDRESS
                        strlength.Add(fieldlength[9]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); // HANDPHONE NO
                        strlength.Add(fieldlength[10]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //CUSTOMER ID  --
                        strlength.Add(fieldlength[11]); strpattern.Add(' '); strpadding.Add("RIGHT"); strpadspace.Add(false); //REFERENCE
                        //END OF UPDATE MAIN COLUMN LIST

                        //UPDATE EXT COLUMN LIST
                        strlengthext = new List<int>();
                        // The invoice layout has four positions, paired with the strvalue list
                        // built for invoice rows: the payment reference, invoice date, invoice
                        // column 2 and invoice amount.
                        strpatternext = new List<char>();
                        strpaddingext = new List<string>();
                        strpadspaceext = new List<bool>();

                        // The reference reuses main column 1's length because it carries
                        // txtvalue[0], the payment's reference. fieldlengthext[0] is not used,
                        // since the date slot is fixed at 6.
                        strlengthext.Add(fieldlength[0]); strpatternext.Add(' '); strpaddingext.Add("RIGHT"); strpadspaceext.Add(false); //APPLICATION REF NO 
                        strlengthext.Add(6); strpatternext.Add(' '); strpaddingext.Add("RIGHT"); strpadspaceext.Add(false); //DATE
                        strlengthext.Add(fieldlengthext[1]); strpatternext.Add(' '); strpaddingext.Add("RIGHT"); strpadspaceext.Add(false); //INVOICE DETAILS 
                        // Like the payment amount, the invoice amount uses the '0' pad character
                        // and "LEFT" padding, sized from the sheet length of invoice column 3.
                        strlengthext.Add(fieldlengthext[2]); strpatternext.Add('0'); strpaddingext.Add("LEFT"); strpadspaceext.Add(false); //DUE AMOUNT 
                        //END OF UPDATE EXT COLUMN LIST

                        for (int r = excelstartread; r <= xlsRange.Rows.Count; r++) //add for invoice
                        {
                            // Each row is classified by whether any main cell and any invoice cell
                            // is non-null, so a row can carry a payment, an invoice, or both. The
                            // first row with neither ends the scan, and data after a fully blank
                            // row is ignored.
                            bool maincolumnnotempty = false, extcolnotempty = false;
                            for (int i = 1; i <= ExcelColumnCount1; i++)
                            {
                                if (xlsRange.Cells[r, i].Value != null)
                                {
                                    maincolumnnotempty = true;
                                    break;
                                }
                            }
                            extcolnotempty = false;
                            for (int i = ExcelColumnCount1 + 1; i <= ExcelColumnCount2; i++)
                            {
                                if (xlsRange.Cells[r, i].Value != null)
                                {
                                    extcolnotempty = true;
                                    break;
                                }
                            }
                            if (!maincolumnnotempty && !extcolnotempty)
                                break;
                            //SEARCH DATA
                            if (maincolumnnotempty) //READ MAIN DETAIL
                            {
                                // Marks that the current row holds payment data, which the
                                // next-row check below depends on.
                                needcreatepayment = true;
                                //READ VALUE INTO TXTVALUE
                                txtvalue = new List<string>();
                                for (int j = 1; j <= ExcelColumnCount1; j++)
                                {
                                    // Empty cells become empty strings, so txtvalue always has
                                    // ExcelColumnCount1 entries and the index-based access below
                                    // works.
                                    txtvalue.Add(xlsRange.Cells[r, j].Value != null ? xlsRange.Cells[r, j].Value.ToString().Trim() : string.Empty);
                                }
                                //END OF READ VALUE                            

                                // START: VALIDATION
                                StatusMessage = string.Empty;
                                // A rejected payment clears needcreatedetail. Invoice rows that
                                // follow it are then validated but not written until another
                                // payment row passes.
                                if (!clsCom.ValidationField(detailColumnCount, txtvalue, fieldname, needvalidate, mandatorycheck, datatype, onlypositive, dataformat, validatelength, fieldlength, regexPattern, out StatusMessage))
                                {
                                    needcreatedetail = false;
                                    ReadError += 1;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                                }
                                else
                                {
                                    StatusMessage = string.Empty;
                                    // Accepted references are kept in paymentRefCheckList, which
                                    // this method never clears, so a reference accepted in an
                                    // earlier call also counts as a duplicate.
                                    if (paymentRefCheckList.Contains(txtvalue[0]))
                                    {
                                        StatusMessage = "One Payment with reference no.:" + txtvalue[0] + " already exists.";
                                        needcreatedetail = false;
                                        ReadError += 1;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                                    }
                                    else
                                    {
                                        StatusMessage = string.Empty;
                                        if (!clsCom.ReformatData(detailColumnCount, txtvalue, needformat, datatype, needconvert, dataformat, fieldlength, truncate, out StatusMessage))
                                        {
                                            ReadError += 1;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                                        }
                                        // END: VALIDATION
                                        StatusMessage = string.Empty;
                                        needcreatedetail = true;
                                        //START: OVERRIDE PORTION
                                        strvalue = new List<string>() { ConvertDate.ToString("ddMMyy"), ConvertDate.ToString("HHmmss"), string.Empty, txtvalue[0], "1", "1", txtvalue[1], txtvalue[2], txtvalue[3], txtvalue[4], txtvalue[5], txtvalue[6], txtvalue[7], string.Empty, string.Empty, txtvalue[8], txtvalue[9], txtvalue[10], txtvalue[11] };
                                        //END: OVERRIDE PORTION

                                        StatusMessage = string.Empty;
                                        // GenerateDetail receives the output target, strDetail and
                                        // the main layout lists. A failure is counted and logged,
                                        // and the row is still recorded as accepted below.
                                        if (!clsCom.GenerateDetail(DetailOutPut, strDetail, strvalue, strlength, strpattern, strpadding, strpadspace, out StatusMessage))
                                        {
                                            ReadError += 1;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                                        }

                                        // Counting happens after writing, so TotalDetails and
                                        // TotalAmount include this row even if GenerateDetail
                                        // reported an error.
                                        paymentRefCheckList.Add(txtvalue[0].Trim());
                                        TotalDetails += 1;
                                        //txtvalue[1] already validated as numeric
                                        TotalAmount += Convert.ToInt64(txtvalue[1]);
                                        // The limit is checked after the row is added, so the
                                        // abort happens on the 41st payment row. Excel is released
                                        // first, and the error is logged under _tabname.
                                        if (TotalDetails > 40)
                                        {
                                            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                                            _status = "Maximum Payment record is 40 only.";
                                            ReadError += 1;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, _tabname, r.ToString(), _status);
                                            return false;
                                        }

                                    }
                                }
                            }
                            // This block runs only for a row with payment data and no invoice
                            // data. If the next row has invoice cells but no payment cells, this
                            // row is reported and processing goes on. Example: row 5 has only main
                            // cells and row 6 only invoice cells, so row 5 gets the error.
                            if (needcreatepayment && !extcolnotempty) //CHECK IF SHOULD WRITE HEADER
                            {
                                bool valueexist = false, valueexistext = false;
                                for (int i = 1; i <= ExcelColumnCount1; i++)
                                {
                                    if (xlsRange.Cells[r + 1, i].Value != null)
                                    {
                                        valueexist = true;
                                        break;
                                    }
                                }
                                valueexistext = false;
                                for (int i = ExcelColumnCount1 + 1; i <= ExcelColumnCount2; i++)
                                {
                                    if (xlsRange.Cells[r + 1, i].Value != null)
                                    {
                                        valueexistext = true;
                                        break;
                                    }
                                }                                
                                if (!valueexist && valueexistext)
                                {
                                    ReadError += 1;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), "The first payment detail is empty.");
                                }
                            }
                            if (extcolnotempty) //READ EXT DETAIL - add for invoice
                            {
                                needcreatepayment = false; //SET THIS TO FALSE FIRST
                                //READ VALUE INTO TEXT VALUE                            
                                txtvalueext = new List<string>();
                                // Empty invoice cells become empty strings, so txtvalueext always
                                // has one entry per invoice column.
                                for (int j = ExcelColumnCount1 + 1; j <= ExcelColumnCount2; j++)
                                {
                                    txtvalueext.Add(xlsRange.Cells[r, j].Value != null ? xlsRange.Cells[r, j].Value.ToString().Trim() : string.Empty);
                                }
                                //END OF READ VALUE 

                                // START: VALIDATION
                                StatusMessage = string.Empty;
                                // Invoice rows are validated and reformatted even when no payment
                                // is pending, so their errors are still reported. They are written
                                // only when needcreatedetail is true.
                                if (!clsCom.ValidationField(paymentColumnCount, txtvalueext, fieldnameext, needvalidateext, mandatorycheckext, datatypeext, onlypositiveext, dataformatext, validatelengthext, fieldlengthext, regexPatternext, out StatusMessage))
                                {
                                    ReadError += 1;
                                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                                }
                                else
                                {
                                    StatusMessage = string.Empty;
                                    if (!clsCom.ReformatData(paymentColumnCount, txtvalueext, needformatext, datatypeext, needconvertext, dataformatext, fieldlengthext, truncateext, out StatusMessage))
                                    {
                                        ReadError += 1;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                                    }
                                    
                                    // needcreatedetail reflects the last payment row read. An
                                    // invoice-only row below a payment therefore attaches to that
                                    // payment through txtvalue, which keeps its values until the
                                    // next payment row. Invoice rows before any accepted payment
                                    // produce no output.
                                    if (needcreatedetail)
                                    {
                                        // END: VALIDATION
                                        //START: OVERRIDE PORTION
                                        strvalue = new List<string>() { txtvalue[0], txtvalueext[0], txtvalueext[1], txtvalueext[2] };
                                        //END: OVERRIDE PORTION

                                        StatusMessage = string.Empty;
                                        // Invoice records go to PaymentOutPut and strPayment, a
                                        // different target from the one payment records use.
                                        if (!clsCom.GenerateDetail(PaymentOutPut, strPayment, strvalue, strlengthext, strpatternext, strpaddingext, strpadspaceext, out StatusMessage))
                                        {
                                            ReadError += 1;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                                        }

                                        //BEGIN OVERRIDE ORIGINAL PORTION
                                        strvalueext = new List<string>() { ConvertDate.ToString("ddMMyy"), ConvertDate.ToString("HHmmss"), string.Empty, txtvalue[0], "1", "1", txtvalue[1], txtvalue[2], txtvalue[3], txtvalue[4], txtvalue[5], txtvalue[6], txtvalue[7], string.Empty, string.Empty, txtvalue[8], txtvalue[9], txtvalue[10], txtvalue[11], txtvalueext[0], txtvalueext[1], txtvalueext[2] };
                                        //END OVERRIDE ORIGINAL PORTION

                                        TotalInvDetails += 1;
                                        //txtvalueext[2] already validated as numeric
                                        TotalInvAmount += Convert.ToInt64(txtvalueext[2]);

                                        // As with payments, the count is checked after the invoice
                                        // has been written, so the 41st invoice row is the one
                                        // that aborts. TotalInvDetails is not reset here, so
                                        // counts from earlier calls add up too.
                                        if (TotalInvDetails > 40)
                                        {
                                            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                                            _status = "Maximum Invoice record is 40 only.";
                                            ReadError += 1;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, _tabname, r.ToString(), _status);
                                            return false;
                                        }

                                        // strvalueext holds the 19 payment values plus the 3
                                        // invoice values, copied into dtCPS by column index 0 to
                                        // 21, so dtCPS needs at least 22 columns in that order.
                                        // Each invoice adds one row: a payment with three invoices
                                        // appears three times, and a payment without invoices gets
                                        // no row.
                                        DataRow newRow = dtCPS.NewRow();
                                        for (int x = 0; x < strvalueext.Count; x++)
                                        {
                                            newRow[x] = strvalueext[x];
                                        }
                                        dtCPS.Rows.Add(newRow);
                                    }
                                }
                            }
                        }
                        //END OF READ DETAIL
                        //DETAIL NOT FOUND
                        if (TotalDetails == 0)
                        {
                            // TotalDetails is not reset in this method, so this fires only when no
                            // payment has been counted at all. It is logged as row 0 and does not
                            // change the Success result.
                            ReadError += 1;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
                        }
                    }
                    else
                    {
                        // Reached when the used range is shorter than topfieldrow; Excel is
                        // released before returning.
                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                        _status = _tabname + " tab detected error at top three rows. Please download the updated template.";
                        return false;
                    }
                }
                else
                {
                    // Reached when the sheet has fewer than ExcelColumnCount2 columns, and the
                    // message reports that count.
                    KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                    _status = "The columns of the sheet is less than " + ExcelColumnCount2.ToString() + ".";
                    return false;
                }
                //END OF READ FILE
                StatusMessage = string.Empty;
                // _status is set to Success before Excel is released. If KillExcel fails, its
                // message replaces Success and the method returns false even though the rows were
                // read.
                _status = "Success";
                //KILL EXCEL
                if (!KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage))
                {
                    _status = StatusMessage;
                    return false;
                }
                return true;
                //END OF KILL EXCEL
            }
        }
    }
}
