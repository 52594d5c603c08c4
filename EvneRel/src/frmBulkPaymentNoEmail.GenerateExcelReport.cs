/*
 * Writes a bulk payment report from a data table into an Excel worksheet and saves it as an .xls
 * file under OutputPath. ExcelStartUp must succeed before the shared xlsApp, xlsWB and thisSheet
 * fields are used. The sheet is then filled with a header block, one row per payment and a totals
 * block. Amounts are read in hundredths and divided by 100 before formatting. Failures increment
 * errCount, are logged through errorMessageExcel and are reported through the _status out
 * parameter; once startup has succeeded, both the success and error paths call KillExcel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Hashtable = System.Collections.Hashtable;

namespace EvneRel
{
    public partial class frmBulkPaymentNoEmail : Form
    {
        /// <summary>
        /// Returns true when the file is saved, and _status then stays "Success"; otherwise _status
        /// holds the error text. Each row of _dt must provide the TRANSREFNO, BENENAME, ACCNO and
        /// PAYAMOUNT columns.
        /// </summary>
        private bool GenerateExcelReport(System.Data.DataTable _dt, string _filename, out string _status)
        {
            _status = "Success";
            StatusMessage = string.Empty;
            // A startup failure is logged with "0" as the row value, and its message is returned
            // as _status.
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                errCount++;
                errorMessageExcel(errCount.ToString(), _filename, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                return false;
            }
            xlsApp.StandardFont = "Arial";
            xlsApp.StandardFontSize = 11;

            List<string> Company = GetCompanyCode();
            string _CompanyName = string.Empty;
            string _OrgCode = string.Empty;
            // The name and org code are taken from the first two entries only when the list holds
            // at least ExcelCompanyColumn items; otherwise both stay empty and the header shows
            // just " (Org Code - )".
            if (Company.Count >= ExcelCompanyColumn)
            {
                _CompanyName = Company[0];
                _OrgCode = Company[1];
            }

            try
            {
                // The "@" format makes Excel treat these columns as text, so values such as
                // account numbers keep their leading zeros and are not converted to numbers.
                thisSheet.Columns["A"].NumberFormat = "@";
                thisSheet.Columns["B"].NumberFormat = "@";
                thisSheet.Columns["C"].NumberFormat = "@";
                thisSheet.Columns["D"].NumberFormat = "@";
                thisSheet.Columns["E"].NumberFormat = "@";
                thisSheet.Columns["F"].NumberFormat = "@";
                thisSheet.Columns["G"].NumberFormat = "@";
                thisSheet.Columns["H"].NumberFormat = "@";
                thisSheet.Columns["I"].NumberFormat = "@";
                thisSheet.Columns["J"].NumberFormat = "@";
                thisSheet.Columns["K"].NumberFormat = "@";
                thisSheet.Columns["L"].NumberFormat = "@";
                thisSheet.Columns["M"].NumberFormat = "@";
                thisSheet.Columns["N"].NumberFormat = "@";
                thisSheet.Columns["P"].NumberFormat = "@";

                // Writing empty strings into A1 to A12 clears those cells.
                for (int i = 1; i < 13; i++)
                {
                    thisSheet.Cells[i, 1] = string.Empty;
                }
                // Both images sit at the top of the sheet over the rows cleared above, with
                // position and size given in points.
                thisSheet.Shapes.AddPicture(Path.Combine(Application.StartupPath, "Resources\\ATT00287.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 0, 0, 165, 46);
                thisSheet.Shapes.AddPicture(Path.Combine(Application.StartupPath, "Resources\\ATT00290.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 150, 0, 207, 42);
                thisSheet.Cells[2, 11].Font.Bold = true;
                thisSheet.Cells[2, 11].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[2, 11] = "CALDANO BizConverter";
                thisSheet.Cells[3, 11].Font.Bold = true;
                thisSheet.Cells[3, 11].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[3, 11] = "BULK PAYMENT";
                // A continuous bottom border across A7:P7 separates the heading from the company
                // details.
                Excel.Range range = thisSheet.Range["A7", "P7"];
                Excel.Borders border = range.Borders;
                border[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                border[Excel.XlBordersIndex.xlEdgeBottom].Weight = 2;
                thisSheet.Cells[9, 1].Font.Bold = true;
                thisSheet.Cells[9, 1] = "Company Name :";
                thisSheet.Cells[9, 3] = _CompanyName + " (Org Code - " + _OrgCode + ")";
                thisSheet.Cells[9, 8].Font.Bold = true;
                thisSheet.Cells[9, 8] = "Crediting Date :";
                thisSheet.Cells[9, 10] = PaymentDate.ToString("dd-MM-yyyy");
                thisSheet.Cells[11, 1].Font.Bold = true;
                thisSheet.Cells[11, 1].Font.Underline = true;
                thisSheet.Cells[11, 1] = "Transaction Ref No";
                thisSheet.Cells[11, 4].Font.Bold = true;
                thisSheet.Cells[11, 4].Font.Underline = true;
                thisSheet.Cells[11, 4] = "Beneficiary Name";
                thisSheet.Cells[11, 8].Font.Bold = true;
                thisSheet.Cells[11, 8].Font.Underline = true;
                thisSheet.Cells[11, 8] = "Account Number";
                thisSheet.Cells[11, 10].Font.Bold = true;
                thisSheet.Cells[11, 10].Font.Underline = true;
                thisSheet.Cells[11, 10] = "Payment Amount";
                thisSheet.Columns[15].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                // The first data row is the one just below the used range. For example, a used
                // range that starts at row 1 and spans 11 rows puts the first payment on row 12,
                // directly under the column headings.
                int rowpos = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;

                foreach (System.Data.DataRow dr in _dt.Rows)
                {
                    thisSheet.Cells[rowpos, 1] = dr["TRANSREFNO"].ToString();
                    thisSheet.Cells[rowpos, 4] = dr["BENENAME"].ToString();
                    thisSheet.Cells[rowpos, 8] = dr["ACCNO"].ToString();
                    // PAYAMOUNT holds the amount in hundredths, so "12345" becomes 123.45 before
                    // it is formatted to two decimals.
                    decimal pyamt = Convert.ToDecimal(dr["PAYAMOUNT"].ToString()) / 100;                    
                    thisSheet.Cells[rowpos, 10] = clsCom.FormatDecimaltoString(pyamt.ToString(), 2, true);

                    rowpos++;
                }

                // The totals follow straight after the last payment row; if _dt has no rows, they
                // land where the first payment would have gone.
                thisSheet.Cells[rowpos, 8] = "TOTAL AMOUNT :";
                // TotalAmount is scaled the same way as each PAYAMOUNT.
                decimal numTot = Convert.ToDecimal(TotalAmount) / 100;
                thisSheet.Cells[rowpos, 10] = clsCom.FormatDecimaltoString(numTot.ToString(), 2, true);
                rowpos++;
                thisSheet.Cells[rowpos, 8] = "TOTAL PAYMENTS :";
                thisSheet.Cells[rowpos, 10] = totalDetails.ToString();
                rowpos++;
                rowpos++;
                thisSheet.Cells[rowpos, 1] = "*** End of Report ***";

                // Protection is applied before saving, so the written file opens with the sheet
                // locked against edits.
                thisSheet.Protect("<sheet-protection-password>");
                string sSavePath = Path.Combine(OutputPath, _filename + ".xls");
                // xlWorkbookNormal matches the .xls extension used in the path.
                xlsWB.SaveAs(sSavePath, Excel.XlFileFormat.xlWorkbookNormal);

                // KillExcel overwrites StatusMessage, but _status keeps "Success".
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

                return true;
            }
            catch (Exception err)
            {
                errCount++;
                // The exception text is logged, returned in _status and written to the debug output.
                errorMessageExcel(errCount.ToString(), _filename, sheetname, "0", "Unexpected Error: " + err.Message);
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Unexpected Error: " + err.Message;
                Debug.Write(err.ToString());
                return false;
            }
        }
    }
}
