/*
 * Writes a bulk bill payment report to an Excel worksheet and saves it as an .xls file under
 * OutputPath. The flow runs through ExcelStartUp, then ExcelReportHeader, then the cell writes on
 * thisSheet, and ends with KillExcel on xlsApp, xlsWB and xlsWSs. Because of that order, both
 * setup calls must succeed before any cell is written. The method writes one row per DataTable
 * record and then a footer taken from the TotalAmount and TotalCount fields. A failure at either
 * setup step increments ExcelError and passes the message to errorMessageExcel.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmBillPayment : Form
    {
        private bool GenerateBillPaymentReport(System.Data.DataTable dt, string filename, out string status)
        {
            // status stays "Success" unless a failure path overwrites it. StatusMessage only
            // carries the out messages of the helper calls.
            StatusMessage = "";
            status = "Success";
            int i = 1;

            // Neither setup failure path reaches the try block, so a startup or header failure
            // returns before any cell is written or any file is saved.
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                status = StatusMessage;
                return false;
            }
            else
            {
                StatusMessage = "";
                // iRow starts as the column-header row and later
                // becomes the next row to write.
                int iRow = 7;

                if (!ExcelReportHeader("Bulk Bill Payment", iRow, out StatusMessage))
                {
                    ExcelError++;
                    errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                    status = StatusMessage;
                    return false;
                }
                else
                {
                    try
                    {
                        //add header
                        thisSheet.Cells[5, i + 6].Font.Bold = true;
                        // The crediting date label and value sit above the table, in cell G5 and
                        // cell H5, formatted as day/month/year.
                        thisSheet.Cells[5, i + 6] = "Creditng Date :";
                        thisSheet.Cells[5, i + 7] = ConvertDate.ToString("dd/MM/yyyy");

                        // The table spans columns A to H. Formats are set on whole columns, so the
                        // data rows written below take the same alignment and wrapping as their
                        // headers.
                        thisSheet.Cells[iRow, i].Font.Bold = true;
                        thisSheet.Cells[iRow, i] = "Biller Name";
                        thisSheet.Columns[i].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        thisSheet.Columns[i].WrapText = true;

                        thisSheet.Cells[iRow, i + 1].Font.Bold = true;
                        thisSheet.Cells[iRow, i + 1] = "Source Account";
                        thisSheet.Columns[i + 1].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        thisSheet.Columns[i + 1].WrapText = false;

                        thisSheet.Cells[iRow, i + 2].Font.Bold = true;
                        thisSheet.Cells[iRow, i + 2] = "Biller Reference ID 1";
                        thisSheet.Columns[i + 2].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        thisSheet.Columns[i + 2].WrapText = true;

                        thisSheet.Cells[iRow, i + 3].Font.Bold = true;
                        thisSheet.Cells[iRow, i + 3] = "Biller Reference ID 2";
                        thisSheet.Columns[i + 3].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        thisSheet.Columns[i + 3].WrapText = true;

                        thisSheet.Cells[iRow, i + 4].Font.Bold = true;
                        thisSheet.Cells[iRow, i + 4] = "Biller Reference ID 3";
                        thisSheet.Columns[i + 4].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        thisSheet.Columns[i + 4].WrapText = true;

                        thisSheet.Cells[iRow, i + 5].Font.Bold = true;
                        thisSheet.Cells[iRow, i + 5] = "Biller Reference ID 4";
                        thisSheet.Columns[i + 5].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        thisSheet.Columns[i + 5].WrapText = true;

                        thisSheet.Cells[iRow, i + 6].Font.Bold = true;
                        thisSheet.Cells[iRow, i + 6] = "Biller Reference ID 5";
                        thisSheet.Columns[i + 6].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        thisSheet.Columns[i + 6].WrapText = true;

                        thisSheet.Cells[iRow, i + 7].Font.Bold = true;
                        thisSheet.Cells[iRow, i + 7] = "Amount";
                        // Amount is the only right-aligned column, so formatted figures line up
                        // under their header.
                        thisSheet.Columns[i + 7].HorizontalAlignment = XlHAlign.xlHAlignRight;
                        thisSheet.Columns[i + 7].WrapText = false;

                        // UsedRange counts rows from the first used row, so its last row is found
                        // from its first. The header row is 7, so data starts at row 8.
                        iRow = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count - 1;
                        // If dt has no rows, the loop is skipped and the footer starts straight
                        // after the header row.
                        iRow += 1;

                        //add data
                        foreach (DataRow row in dt.Rows)
                        {
                            // Stored amounts are divided by 100, so "12345" becomes 123.45. A
                            // non-numeric or empty Amount makes Convert.ToDecimal throw a
                            // FormatException, which lands in the catch block.
                            decimal amount = Convert.ToDecimal(row["Amount"].ToString()) / 100;
                            thisSheet.Cells[iRow, i] = row["BillerName"].ToString();
                            thisSheet.Cells[iRow, i + 1] = row["SourceAccount"].ToString();
                            thisSheet.Cells[iRow, i + 2] = row["BillerRef1"].ToString();
                            thisSheet.Cells[iRow, i + 3] = row["BillerRef2"].ToString();
                            thisSheet.Cells[iRow, i + 4] = row["BillerRef3"].ToString();
                            thisSheet.Cells[iRow, i + 5] = row["BillerRef4"].ToString();
                            thisSheet.Cells[iRow, i + 6] = row["BillerRef5"].ToString();
                            // The cell receives the string returned by
                            // clsCom.FormatDecimaltoString with 2 decimal places, not a numeric
                            // value.
                            thisSheet.Cells[iRow, i + 7] = clsCom.FormatDecimaltoString(amount.ToString(), 2, true);
                            iRow += 1;
                        }

                        // The footer total comes from the TotalAmount field, scaled by 100 like
                        // each row, and is not summed from dt.
                        decimal total = Convert.ToDecimal(TotalAmount) / 100;

                        //add footer
                        iRow += 1;
                        thisSheet.Cells[iRow, i + 6] = "TOTAL AMOUNT :";
                        thisSheet.Cells[iRow, i + 7] = clsCom.FormatDecimaltoString(total.ToString(), 2, true);
                        iRow += 1;

                        thisSheet.Cells[iRow, i + 6] = "TOTAL RECORDS :";
                        thisSheet.Cells[iRow, i + 7] = TotalCount.ToString();
                        iRow += 1;

                        iRow += 1;
                        thisSheet.Cells[iRow, i] = "*** End of Report ***";

                        // The sheet is protected before the save, so the written file carries the
                        // protection.
                        thisSheet.Protect("<sheet-password>");
                        string save_path = Path.Combine(OutputPath, filename + ".xls");
                        // xlWorkbookNormal writes the older binary workbook format, which matches
                        // the .xls extension added to the path.
                        xlsWB.SaveAs(save_path, XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                        // KillExcel writes its message to StatusMessage, but status keeps
                        // "Success" on this path.
                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // The dialog blocks until it is dismissed. After that, status takes
                        // the exception text for the caller to log.
                        MessageBox.Show("Unexpected Error: " + ex.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        // The catch path runs the same KillExcel cleanup, so Excel objects opened
                        // by the setup calls are released after a mid-report exception as well.
                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                        status = ex.Message;
                        return false;
                    }
                }
            }
        }
    }
}
