/*
 * Writes a ZAKAT payment listing to an Excel sheet from a DataTable, starting a new classification
 * block each time PAYCLASS changes. It first starts Excel and fills the shared header area. If
 * either step fails, it increments ExcelError and logs through errorMessageExcel instead of going
 * on. On success it writes company and period lines, column headings, one line per row and totals
 * from the ZAKATAmount and ZAKATCount fields. It then protects the sheet, saves into OutputPath
 * and closes Excel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Excel = Microsoft.Office.Interop.Excel;


namespace EvneRel
{
    public partial class frmStatutory : Form
    {
        /// <summary>
        /// _dt must hold PAYCLASS, AMOUNT, OLDIC, ICNO and NAME columns. Rows are grouped only in
        /// the order given, so an unsorted _dt gets a repeated heading for a class. _filename gets
        /// ".xls" appended.
        /// </summary>
        private void GenerateZAKATReport(DataTable _dt, string _filename)
        {
            StatusMessage = string.Empty;

            if (!ExcelStartUp(null, null, out StatusMessage)) // start new Excel instance
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
            }
            else
            {
                StatusMessage = string.Empty;
                if (!ExcelReportHeader("ZAKAT", out StatusMessage)) // fill in header area
                {
                    ExcelError++;
                    errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                }
                else
                {
                    // Get Company details
                    List<string> companyInfo = GetCompanyCode();

                    try
                    {
                        thisSheet.Cells[9, 1].Font.Bold = true;
                        thisSheet.Cells[9, 1] = "Company Name :";
                        // companyInfo is read by position: index 0 as the name and index 8 as the
                        // employer reference. A list shorter than nine entries throws here into
                        // the catch below.
                        thisSheet.Cells[9, 3] = companyInfo[0] + " (Zakat Employer Ref - " + companyInfo[8] + ")";

                        thisSheet.Cells[9, 9].Font.Bold = true;
                        thisSheet.Cells[9, 9] = "For Period :";
                        // Month and four-digit year of PaymentDate, joined by a dash.
                        thisSheet.Cells[9, 11] = PaymentDate.ToString("MM-yyyy");

                        thisSheet.Cells[11, 1].Font.Bold = true;
                        thisSheet.Cells[11, 1].Font.Underline = true;
                        thisSheet.Cells[11, 1] = "Old IC.";
                        thisSheet.Columns[3].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                        thisSheet.Cells[11, 3].Font.Bold = true;
                        thisSheet.Cells[11, 3].Font.Underline = true;
                        thisSheet.Cells[11, 3] = "New IC.";
                        thisSheet.Columns[5].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                        thisSheet.Cells[11, 5].Font.Bold = true;
                        thisSheet.Cells[11, 5].Font.Underline = true;
                        thisSheet.Cells[11, 5] = "Staff Name";

                        thisSheet.Cells[11, 9].Font.Bold = true;
                        thisSheet.Cells[11, 9].Font.Underline = true;
                        thisSheet.Cells[11, 9] = "Payment Amount";
                        thisSheet.Columns[8].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                        // UsedRange.Row is the top used row, so adding Rows.Count gives the first
                        // row below the used area. For example, used rows 1 to 11 give 1 + 11 =
                        // 12.
                        int ixRow = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;
                        string sPayClass = string.Empty;
                        decimal zakatAmt;

                        foreach (DataRow dtRow in _dt.Rows)
                        {
                            // A heading is written for the first row (sPayClass still empty) and
                            // whenever PAYCLASS differs from the previous row. Starting at 12, the
                            // heading lands on 13 and data begins at 15, leaving rows 12 and 14
                            // blank.
                            if (string.IsNullOrEmpty(sPayClass) || sPayClass != dtRow["PAYCLASS"].ToString())
                            {
                                ixRow++;
                                sPayClass = dtRow["PAYCLASS"].ToString();

                                thisSheet.Cells[ixRow, 1].Font.Bold = true;
                                thisSheet.Cells[ixRow, 1] = "Classification:";
                                thisSheet.Cells[ixRow, 3] = sPayClass;

                                ixRow++; ixRow++;
                            }

                            // AMOUNT is parsed from its string form, so an empty (DBNull) or
                            // non-numeric value throws and ends the report through the catch.
                            zakatAmt = Convert.ToDecimal(dtRow["AMOUNT"].ToString());

                            thisSheet.Cells[ixRow, 1] = dtRow["OLDIC"].ToString();
                            thisSheet.Cells[ixRow, 3] = dtRow["ICNO"].ToString();
                            thisSheet.Cells[ixRow, 5] = dtRow["NAME"].ToString();
                            thisSheet.Cells[ixRow, 9] = clsCom.FormatDecimaltoString(zakatAmt.ToString(), 2, true);
                            ixRow++;
                        }

                        //Invoice Total Amount
                        zakatAmt = Convert.ToDecimal(ZAKATAmount);
                        // Totals come from the ZAKATAmount and ZAKATCount fields rather than from
                        // summing the lines above. They match the listing only if those fields
                        // were filled from the same data.
                        thisSheet.Cells[ixRow, 7] = "TOTAL AMOUNT :";
                        thisSheet.Cells[ixRow, 9] = clsCom.FormatDecimaltoString(zakatAmt.ToString(), 2, true);
                        ixRow++;

                        // Total payments
                        thisSheet.Cells[ixRow, 7] = "TOTAL PAYMENTS :";
                        thisSheet.Cells[ixRow, 9] = ZAKATCount.ToString();
                        ixRow++;
                        // The second increment leaves one blank row before the end marker.
                        ixRow++;
                        thisSheet.Cells[ixRow, 1] = "*** End of Report ***";

                        ((Excel._Worksheet)thisSheet).Protect("<SHEET_PROTECTION_PASSWORD>");

                        // Saved in the older Excel workbook format to match the .xls extension.
                        string sFilename = Path.Combine(OutputPath, _filename + ".xls");
                        xlsWB.SaveAs(sFilename, Excel.XlFileFormat.xlWorkbookNormal);

                        // Excel is shut down on success as well, so the instance is not left
                        // running after the save.
                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                    }
                    catch (Exception vErr)
                    {
                        MessageBox.Show("Unexpected Error: " + vErr.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        // Excel is shut down before logging so a failed report does not leave the
                        // instance open.
                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                        ExcelError++;
                        errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", "Unexpected Error: " + vErr.Message);
                    }
                }
            }
        }

    }
}
