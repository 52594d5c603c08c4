/*
 * Converts one bulk TT worksheet into rows of dtBulkTT. ExcelStartUp opens the sheet, and the
 * method then reads xlsRange and thisSheet. It checks that the field-length and field-name header
 * rows are filled for all ExcelColumnCount columns, then reads data rows until the first blank
 * one. Each row is normalised, then validated and reformatted by clsCom, then turned into a
 * pipe-separated detail line, and its output values are stored. A bad row is logged through
 * errorMessageExcel under an incremented ReadError and skipped. KillExcel runs before every
 * return, and its failure makes the method return false.
 */
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmBulkTT : Form
    {
        /// <summary>
        /// Returns false when startup, header checks or Excel shutdown fail, with the reason in
        /// _status; row-level problems go to the error log instead.
        /// </summary>
        private bool ConvertBULKTTExcel(string _tabname, out string _status)
        {
            _status = string.Empty;

            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status))
            {
                // _status already holds the reason from ExcelStartUp, so the status from KillExcel
                // is discarded here and in the other early exits.
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }

            // Every later loop indexes columns 1 to ExcelColumnCount, so a narrower used range is
            // rejected before any cell is read.
            if (xlsRange.Columns.Count < ExcelColumnCount)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _status = "The columns of the sheet is less than " + ExcelColumnCount + ".";
                return false;
            }

            //This is to check the file is containing header field
            if (xlsRange.Rows.Count < topfieldrow)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _status = thisSheet.Name + " tab detected error at the header. Please download the updated template.";
                return false;
            }

            #region Initial Check Fields (field length/field name)
            bool isTopValidated = true;
            bool isTopFieldValidated = true;

            // Length is tested before name in each column, and the loop stops at the first gap; if
            // column 3 lacks its length, only the length error is logged and names from column 3
            // on go unchecked.
            for (int i = 1; i <= ExcelColumnCount; i++)
            {
                if (xlsRange.Cells[fieldlengthrow, i].Value == null || string.IsNullOrEmpty(xlsRange.Cells[fieldlengthrow, i].Value.ToString()))
                {
                    isTopValidated = false;
                    break;
                }

                if (xlsRange.Cells[fieldnamerow, i].Value == null || string.IsNullOrEmpty(xlsRange.Cells[fieldnamerow, i].Value.ToString()))
                {
                    isTopFieldValidated = false;
                    break;
                }
            }

            if (!isTopValidated || !isTopFieldValidated)
            {
                if (!isTopValidated)
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "There is missing field length.");
                }

                if (!isTopFieldValidated)
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "4", "There is missing field name.");
                }

                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _status = "Either field name or field length is empty. Please download the latest template.";
                return false;
            }
            #endregion

            #region Get Field Name formatting
            char[] charRemovalArray = { '\n', '\t' };
            char charToSpace = ' ';

            fieldname = new List<string>();

            for (int i = 1; i <= ExcelColumnCount; i++)
            {
                // Surrounding whitespace is trimmed first, then the newline and tab characters are
                // passed with a space as the replacement, so the stored names are single-line.
                fieldname.Add(ReplaceSpecialCharacter(xlsRange.Cells[fieldnamerow, i].Value.ToString().Trim(), charRemovalArray, charToSpace));
            }
            #endregion

            #region Get Field Length formatting
            fieldlength = new List<int>();

            isTopValidated = true;
            string errFormat = string.Empty;

            // Unlike the presence check, this loop does not stop early, so every non-numeric
            // length gets its own log entry; fieldname[i - 1] maps the 1-based Excel column to the
            // 0-based list.
            for (int i = 1; i <= ExcelColumnCount; i++)
            {
                if (clsCom.isNumeric(xlsRange.Cells[fieldlengthrow, i].Value.ToString().Trim(), false, out errFormat))
                {
                    // The raw cell value is converted, so a length held as text reads as well as
                    // a number.
                    fieldlength.Add(Convert.ToInt32(xlsRange.Cells[fieldlengthrow, i].Value));
                }
                else
                {
                    isTopValidated = false;
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, fieldlengthrow.ToString(), "Field length of " + fieldname[i - 1] + " not a valid numeric.");
                }
            }

            if (!isTopValidated)
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _status = "One or more field length not valid numeric.";
                return false;
            }
            #endregion

            #region Loop Each Row
            try
            {
                // Reading starts at excelstartread and ends at the first row whose cells are all
                // null, so rows below a fully blank row are never read.
                for (int r = excelstartread; r <= xlsRange.Rows.Count; r++)
                {
                    bool hasData = false;

                    for (int j = 1; j <= ExcelColumnCount; j++)
                    {
                        if (xlsRange.Cells[r, j].Value != null)
                        {
                            hasData = true;
                            break;
                        }
                    }

                    if (!hasData)
                    {
                        break;
                    }

                    txtvalue = new List<string>();
                    fieldvalidationtype = new List<string>();

                    #region Add value to list
                    for (int c = 1; c <= ExcelColumnCount; c++)
                    {
                        // A cell with list validation is tagged DROPDOWN and any other cell
                        // FREETEXT; the tag drives the value trimming below.
                        dynamic cell = xlsRange.Cells[r, c];
                        string fieldType = "FREETEXT";

                        if (cell.Validation != null && cell.Validation.Type != null)
                        {
                            if ((Microsoft.Office.Interop.Excel.XlDVType)cell.Validation.Type == Microsoft.Office.Interop.Excel.XlDVType.xlValidateList)
                                fieldType = "DROPDOWN";
                        }

                        fieldvalidationtype.Add(fieldType);

                        if (xlsRange.Cells[r, c].Value != null)
                            txtvalue.Add(xlsRange.Cells[r, c].Value.ToString().Trim());
                        else {
                            txtvalue.Add(string.Empty);
                        }
                    }
                    #endregion

                    List<FieldInfoValidation> data = InitFieldInfoDetail(fieldname, fieldlength, fieldvalidationtype, txtvalue);

                    for (int m = 0; m < data.Count; m++)
                    {
                        // Dropdown entries keep only the text before the first hyphen, so
                        // "01-Savings" becomes "01" and "A-B-C" becomes "A".
                        if (data[m].FieldType == "DROPDOWN" && data[m].Value.Contains("-"))
                        {
                            string[] arrValue = data[m].Value.Split('-');
                            data[m].Value = arrValue[0];
                        }

                        // The comparison ignores case, and an empty remark is replaced with "N/A"
                        // before validation runs.
                        if (data[m].RefName.ToLower() == "RemittanceRemark1".ToLower())
                        {
                            if (string.IsNullOrEmpty(data[m].Value))
                            {
                                data[m].Value = "N/A";
                            }
                        }
                    }

                    #region Validation
                    StatusMessage = string.Empty;
                    // A failure in validation, reformatting or detail generation logs the Excel
                    // row number r and skips the row, so it adds nothing to the totals or the
                    // table.
                    if (!clsCom.ValidationField(ExcelColumnCount, data, out StatusMessage))
                    {
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                        continue;
                    }
                    #endregion

                    #region Reformatting Field
                    StatusMessage = string.Empty;
                    if (!clsCom.ReformatData(ExcelColumnCount, data, out StatusMessage))
                    {
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                        continue;
                    }
                    #endregion

                    // txtvalue is rebuilt in Index order from the adjusted data, so the output
                    // detail uses the trimmed, defaulted and reformatted values rather than the
                    // raw cells.
                    txtvalue = data.OrderBy(o => o.Index).Select(s => s.Value).ToList();

                    List<string> companycode = GetCompanyCode();

                    #region Start forming the detail and followed by seperator if any
                    List<FieldInfoOutput> dataOutput = InitFieldInfoOutputDetail(this.fieldname, this.fieldlength, this.txtvalue);

                    StatusMessage = string.Empty;
                    // The detail is built with "|" as separator over OutputColumnCount output
                    // columns.
                    if (!clsCom.GenerateDetailSeperator(OutputColumnCount, strDetail, dataOutput, "|", out StatusMessage))
                    {
                        ReadError++;
                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                        continue;
                    }
                    #endregion

                    TotalCount++;
                    // The amount is taken from the seventh value in Index order; text that
                    // Convert.ToDecimal cannot parse throws into the catch below, which ends
                    // reading of all remaining rows.
                    TotalAmount += Convert.ToDecimal(txtvalue[6]);

                    DataRow drow = dtBulkTT.NewRow();

                    List<string> val = dataOutput.OrderBy(o => o.Index).Select(s => s.Value).ToList();

                    for (int i = 0; i < val.Count; i++)
                    {
                        // Values are placed by position, so dtBulkTT needs at least val.Count
                        // columns in the same order as the output fields.
                        drow[i] = val[i];
                    }

                    dtBulkTT.Rows.Add(drow);
                }

                // When no row passes, the problem is logged, but _status still becomes "Success";
                // it shows only through ReadError and the error log.
                if (TotalCount == 0)
                {
                    ReadError++;
                    errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "0", "No transaction found in the file.");
                }

                StatusMessage = string.Empty;
                _status = "Success";
            }
            catch (Exception ex)
            {
                // Any exception from the row loop is logged against row "0", and _status is not
                // set to "Success" on this path.
                ReadError++;
                errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "0", ex.Message);
            }
            #endregion

            // The status from KillExcel replaces _status only when shutdown fails.
            if (!KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage))
            {
                _status = StatusMessage; return false;
            }

            return true;
        }
    }
}
