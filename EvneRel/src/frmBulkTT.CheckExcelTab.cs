/*
 * Reads the CompanyInfo worksheet of an Excel workbook through Office interop, checks each data
 * row and copies accepted rows into the caller's DataTable while filling the company code combo
 * box. ExcelStartUp opens the workbook into xlsApp, xlsWB and xlsWSs, and each return after that
 * first calls KillExcel to release them. The sheet's header rows give the field lengths and names.
 * Data rows are read until the first blank row, then passed through clsCom.ValidationField and
 * clsCom.ReformatData. Rejected rows raise the shared ReadError count and are logged through
 * errorMessageExcel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;

namespace EvneRel
{
    public partial class frmBulkTT
    {
        /// <summary>
        /// Returns false when Excel cannot start, when a header cell is bad, on any exception, or
        /// when no usable CompanyInfo sheet was found. Bad data rows never make it false; they only
        /// raise ReadError, so the caller must check that count too.
        /// </summary>
        private bool CheckExcelTab(List<string> _tablist, DataTable _dt, out string _status)
        {
            // Reset so a flag or combo items left from an earlier call cannot carry over.
            CompanyTab = false;
            comboCompanyCode.Items.Clear();
            _status = string.Empty;

            // On failure _status is whatever ExcelStartUp reported, and KillExcel still runs to
            // release anything partly opened.
            if (!ExcelStartUp(ExcelFile.FullName, null, out _status))
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }
            try
            {
                DateTime before = DateTime.Now;
                foreach (Microsoft.Office.Interop.Excel.Worksheet ws in xlsWSs)
                {
                    // Only sheets named in _tablist are looked at, so a CompanyInfo sheet missing
                    // from that list is ignored and the call ends with the not-found status.
                    if (!_tablist.Any(en => ws.Name == en)) continue;

                    if (ws.Name == "CompanyInfo")
                    {
                        checktab = "CompanyInfo";

                        // Excel indexes Cells on a used range from that range's top-left cell, so
                        // the row and column numbers below match sheet numbers only when the used
                        // range starts at A1.
                        Microsoft.Office.Interop.Excel.Range usedRange = ws.UsedRange;
                        int Colcount = usedRange.Columns.Count;
                        int Rowcount = usedRange.Rows.Count;

                        int fieldErr = 0;

                        // A sheet with enough columns but fewer than comptopfieldrow rows logs
                        // nothing here and leaves CompanyTab false, which leads to the not-found
                        // status at the end.
                        if (Colcount >= companyusedcol)
                        {
                            if (Rowcount >= comptopfieldrow)
                            {
                                // Column count valid
                                // 11 Aug 2016: CompanyInfo tab was used its own column count
                                CompanyTab = true;


                                // New lists on each call, filled in kept-column order from the
                                // length row and the name row.
                                fieldname = new List<string>();
                                fieldlength = new List<int>();

                                string valuecheck = string.Empty;
                                // Only columns 1 and 11 to 15 are read here and in both row loops
                                // below. This keeps fieldname, fieldlength and txtvalue aligned by
                                // position, which InitFieldInfoHeader depends on. A change to the
                                // skip list must be made in all three loops.
                                for (int c = 1; c <= companyusedcol; c++)
                                {
                                    /*
                                     * Field Column only adding user defined column
                                     * EXCEL_COL_FLD_RULE_ID
                                     */

                                    if (c != 1 && c != 11 && c != 12 && c != 13 && c != 14 && c != 15) continue; //column DISABLE

                                    // An empty cell and a non-numeric cell are logged as separate
                                    // errors. Convert.ToInt32 works on the raw cell value rather
                                    // than the trimmed text checked above.
                                    if (usedRange.Cells[compfieldengthrow, c].Value != null)
                                    {
                                        if (clsCom.isNumeric(usedRange.Cells[compfieldengthrow, c].Value.ToString().Trim(), false, out valuecheck))
                                        {
                                            fieldlength.Add(Convert.ToInt32(usedRange.Cells[compfieldengthrow, c].Value));
                                        }
                                        else
                                        {
                                            ReadError += 1;
                                            fieldErr += 1;
                                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length at column " + c + " not a valid numeric.");
                                        }
                                        
                                    }
                                    else
                                    {
                                        ReadError += 1;
                                        fieldErr += 1;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field length at column " + c + " is empty.");
                                    }
                                    if (usedRange.Cells[compfieldnamerow, c].Value != null)
                                    {
                                        fieldname.Add(usedRange.Cells[compfieldnamerow, c].Value.ToString().Trim());
                                    }
                                    else
                                    {
                                        ReadError += 1;
                                        fieldErr += 1;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, "1", "Field Name at column " + c + " is empty.");
                                    }

                                }

                                // Any bad header cell stops the whole read before a single data
                                // row is taken, because the lists would no longer line up by
                                // position.
                                if (fieldErr > 0)
                                {
                                    KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                                    _status = "One of the field name or length is empty!";
                                    return false;
                                }

                                // Data starts at excelstartread and can run at most to the last
                                // used row.
                                for (int r = excelstartread; r <= usedRange.Rows.Count; r++)
                                {
                                    // A row counts as data if any kept column holds a value.
                                    // Values in skipped columns do not count.
                                    bool IsDataExist = false;
                                    for (int c = 1; c <= companyusedcol; c++)
                                    {
                                        /*
                                         * Field Column only adding user defined column
                                         * EXCEL_COL_FLD_RULE_ID
                                         */
                                        if (c != 1 && c != 11 && c != 12 && c != 13 && c != 14 && c != 15) continue; //column DISABLE

                                        if (usedRange.Cells[r, c].Value != null)
                                        {
                                            IsDataExist = true;
                                            break;
                                        }
                                    }

                                    // The first all-blank row ends reading, so rows below a gap
                                    // are never loaded.
                                    if (!IsDataExist) //Empty Row -> The End
                                    {
                                        break;
                                    }

                                    //IsDataExist Yes -> No blank
                                    //then add to validate

                                    txtvalue = new List<string>();

                                    for (int c = 1; c <= companyusedcol; c++)
                                    {
                                        /*
                                         * Field Column only adding user defined column
                                         * EXCEL_COL_FLD_RULE_ID
                                         */
                                        if (c != 1 && c != 11 && c != 12 && c != 13 && c != 14 && c != 15) continue; //column DISABLE

                                        if (usedRange.Cells[r, c].Value != null)
                                        {
                                            txtvalue.Add(usedRange.Cells[r, c].Value.ToString().Trim());
                                        }
                                        else
                                        {
                                            // An empty cell becomes an empty string rather than
                                            // being skipped, which keeps each value at its field's
                                            // position.
                                            txtvalue.Add(string.Empty);
                                        }

                                    }

                                    StatusMessage = string.Empty;
                                    // InitFieldInfoHeader pairs names, lengths and values by
                                    // index.
                                    List<FieldInfoValidation> listwithfields = InitFieldInfoHeader(fieldname, fieldlength, txtvalue);
                                    // A row that fails validation is logged with its sheet row
                                    // number and skipped. It reaches neither _dt nor the combo
                                    // box.
                                    if (!clsCom.ValidationField(ExcelCompanyColumn, listwithfields, out StatusMessage))
                                    {

                                        ReadError += 1;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, r.ToString(), StatusMessage);

                                        continue;
                                    }

                                    StatusMessage = string.Empty;
                                    // Reformatting may rewrite values inside listwithfields, which
                                    // is why txtvalue is rebuilt from it, in Index order, before
                                    // being stored.
                                    if (!clsCom.ReformatData(ExcelCompanyColumn, listwithfields, out StatusMessage))
                                    {
                                        ReadError += 1;
                                        errorMessageExcel(ReadError.ToString(), ExcelFile.Name, thisSheet.Name, r.ToString(), StatusMessage);
                                        continue;
                                    }

                                    // update the value that has been reformat for beneficiaries tab and insert into datatable for later validation
                                    txtvalue = listwithfields.OrderBy(o => o.Index).Select(s => s.Value).ToList();
                                    // Values go into columns by position, so _dt needs at least as
                                    // many columns as there are kept fields. With the current skip
                                    // list that is six; a shorter table throws, and the catch
                                    // below turns that into an Unexpected Error status.
                                    DataRow row = _dt.NewRow();
                                    for (int j = 0; j < txtvalue.Count; j++)
                                    {
                                        row[j] = txtvalue[j];
                                    }
                                    _dt.Rows.Add(row);
                                    // Index 0 and 1 are sheet columns 1 and 11, the first two kept
                                    // columns. For example, values "ABC" and "123" appear as "ABC
                                    // (123)".
                                    comboCompanyCode.Items.Add(txtvalue[0] + " (" + txtvalue[1] + ")");
                                }
                                // Set after all rows are loaded, as the prompt shown in the box.
                                comboCompanyCode.Text = "Company Name - (org Code)";
                            }
                        }
                        else
                        {
                            // Too few columns is logged against row "0". CompanyTab stays false,
                            // so the call still returns false later.
                            ReadError += 1;
                            errorMessageExcel(ReadError.ToString(), ExcelFile.Name, ws.Name, "0", ws.Name + " Sheet has invalid column.");
                        }
                    }
                }

                DateTime after = DateTime.Now;
                // ToFileTimeUtc counts 100-nanosecond intervals, so the difference is in those
                // units.
                Int64 timeElapsed = after.ToFileTimeUtc() - before.ToFileTimeUtc();
            }
            catch (Exception ex)
            {
                // COM errors from interop calls land here too. Excel is released and the message
                // goes back in _status.
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }

            // 03/05/2016: Close all excel workbook
            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

            // CompanyTab is set only when a listed CompanyInfo sheet met both the column and the
            // row minimums.
            if (!CompanyTab)
            {
                ReadError += 1;
                _status = "CompanyInfo sheet cannot found. Please download the updated template.";
                return false;
            }

            // Reached even when every data row was rejected, in which case _dt and the combo box
            // are empty apart from the prompt text.
            return true;
        }


    }
}
