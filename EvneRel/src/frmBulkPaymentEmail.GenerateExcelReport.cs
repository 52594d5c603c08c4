/*
 * Builds a bulk payment report as an Excel workbook from a table of payment rows and saves it as
 * an .xls file under OutputPath. GenerateExcelReport starts Excel through ExcelStartUp and then
 * works on the form fields xlsApp, xlsWB, thisSheet and xlsWSs. It writes logos, a header block
 * with company and crediting date, one line per payment and a totals footer, then protects and
 * saves the sheet. KillExcel is called on both the success and the exception path, and the bool
 * result with _status tells the caller how it went.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;


using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System.Data.OleDb;

using System.Data.Common;

using System.Security.Principal;

using System.Net.Sockets;
using System.Security.Cryptography;


namespace EvneRel
{
    public partial class frmBulkPaymentEmail : Form
    {
        #region GenerateExcelReport(DataTable _dt, string _filename, out string _status)
        /// <summary>
        /// Returns true once the file is saved. _status starts as "Success" and is replaced with an
        /// error message only on the two failure paths.
        /// </summary>
        private bool GenerateExcelReport(DataTable _dt, string _filename, out string _status)
        {
            ShowStatus("Generating Excel File");
            _status = "Success";
            StatusMessage = string.Empty;

            // A startup failure increments errCount, logs through errorMessageExcel with "0" as
            // the row value and returns. KillExcel is not called here because no try block has
            // been entered yet.
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                errCount++;
                errorMessageExcel(errCount.ToString(), _filename, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                return false;
            }
            else
            {
                xlsApp.StandardFont = "Arial";
                xlsApp.StandardFontSize = 11;

                List<string> companyInfo = GetCompanyCode();
                var _CompanyName = string.Empty;
                var _OrgCode = string.Empty;

                // The first two entries are read only when the list has at least
                // ExcelCompanyColumn entries, so indexing entry 1 assumes that value is at least
                // 2. With a shorter list both fields stay empty and the header reads "(Org Code -
                // )".
                if (!(companyInfo.Count < ExcelCompanyColumn))
                {
                    _CompanyName = companyInfo[0];
                    _OrgCode = companyInfo[1];
                }

                try
                {
                    // Text format is set before any values are written, so reference and account
                    // numbers stay as typed text. Excel then does not turn them into numbers,
                    // strip leading zeros or show them in scientific notation.
                    thisSheet.Columns["A"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["B"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["C"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["D"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["E"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["F"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["G"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["H"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["I"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["J"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["K"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["L"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["M"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["N"].NumberFormat = "@"; //Text format
                    thisSheet.Columns["P"].NumberFormat = "@"; //Text format

                    #region Clear Cell From Top to Row 12
                    for (var i = 1; i < 13; i++)
                    {
                        thisSheet.Cells[i, 1] = string.Empty;
                    }
                    #endregion

                    #region Pic CALDANO Logo and CALDANO E statement Logo
                    #region New Picture
                    // Both images are loaded from a Resources folder under the startup path. A
                    // missing file makes AddPicture throw, which is handled by the catch below.
                    thisSheet.Shapes.AddPicture(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Resources", "ATT00287.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 0, 00, 165, 46);
                    thisSheet.Shapes.AddPicture(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Resources", "ATT00290.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 150, 00, 207, 42);
                    #endregion
                    #endregion

                    #region Bank Header New
                    var titleFont = thisSheet.Cells[2, 11].Font;
                    titleFont.Bold = true;
                    thisSheet.Cells[2, 11].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                    thisSheet.Cells[2, 11] = "CALDANO BizConverter";

                    var subtitleFont = thisSheet.Cells[3, 11].Font;
                    subtitleFont.Bold = true;
                    thisSheet.Cells[3, 11].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                    thisSheet.Cells[3, 11] = "BULK PAYMENT";

                    // The bottom border under A7:P7 separates the logo and title block from the
                    // company details.
                    Excel.Range range = thisSheet.get_Range("A7", "P7");
                    Excel.Borders border = range.Borders;
                    border[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                    border[Excel.XlBordersIndex.xlEdgeBottom].Weight = "2";
                    #endregion

                    #region Table Credit
                    var companyLabelFont = thisSheet.Cells[9, 1].Font;
                    companyLabelFont.Bold = true;
                    thisSheet.Cells[9, 1] = "Company Name :";
                    thisSheet.Cells[9, 3] = _CompanyName + " (Org Code - " + _OrgCode + ")";

                    var dateLabelFont = thisSheet.Cells[9, 8].Font;
                    dateLabelFont.Bold = true;
                    thisSheet.Cells[9, 8] = "Crediting Date :";
                    // The date is written as day-month-year with dashes into column J, which is
                    // text-formatted, so Excel keeps it as a string.
                    thisSheet.Cells[9, 10] = PaymentDate.ToString("dd-MM-yyyy");

                    var refNoHeaderFont = thisSheet.Cells[11, 1].Font;
                    refNoHeaderFont.Bold = true;
                    refNoHeaderFont.Underline = true;
                    thisSheet.Cells[11, 1] = "Transaction Ref No";

                    var nameHeaderFont = thisSheet.Cells[11, 4].Font;
                    nameHeaderFont.Bold = true;
                    nameHeaderFont.Underline = true;
                    thisSheet.Cells[11, 4] = "Beneficiary Name";

                    var accountHeaderFont = thisSheet.Cells[11, 8].Font;
                    accountHeaderFont.Bold = true;
                    accountHeaderFont.Underline = true;
                    thisSheet.Cells[11, 8] = "Account Number";

                    var amountHeaderFont = thisSheet.Cells[11, 10].Font;
                    amountHeaderFont.Bold = true;
                    amountHeaderFont.Underline = true;
                    thisSheet.Cells[11, 10] = "Payment Amount";
                    // Column 15 is column O.
                    thisSheet.Columns[15].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                    #endregion

                    #region Insert Excel Data
                    // The first data row is the one below the last used row, so it depends on the
                    // header rows written above; moving or adding header cells shifts where
                    // payments start.
                    var rowNo = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;

                    // Each row needs TRANSREFNO, BENENAME, ACCNO and PAYAMOUNT columns, and a
                    // missing column throws into the catch. An empty table still produces the
                    // totals footer directly under the headers.
                    foreach (DataRow row in _dt.Rows)
                    {
                        thisSheet.Cells[rowNo, 1] = row["TRANSREFNO"].ToString();
                        thisSheet.Cells[rowNo, 4] = row["BENENAME"].ToString();
                        thisSheet.Cells[rowNo, 8] = row["ACCNO"].ToString();

                        // PAYAMOUNT is stored in hundredths, so "123456" becomes 1234.56. An empty
                        // or non-numeric value throws FormatException and ends in the catch.
                        var amt = Convert.ToDecimal(row["PAYAMOUNT"].ToString()) / 100M;
                        thisSheet.Cells[rowNo, 10] = clsCom.FormatDecimaltoString(amt.ToString(), 2, true);
                        rowNo++;
                    }

                    // The totals come from the TotalAmount and totalDetails fields, not from
                    // summing _dt. They match the listed rows only if the caller kept those fields
                    // in step with the table.
                    thisSheet.Cells[rowNo, 8] = "TOTAL AMOUNT :";
                    var numTot = Convert.ToDecimal(TotalAmount) / 100M;
                    thisSheet.Cells[rowNo, 10] = clsCom.FormatDecimaltoString(numTot.ToString(), 2, true);
                    rowNo++;
                    thisSheet.Cells[rowNo, 8] = "TOTAL PAYMENTS :";
                    thisSheet.Cells[rowNo, 10] = totalDetails.ToString();
                    rowNo++;
                    // The second increment leaves one blank row between the totals and the end
                    // marker.
                    rowNo++;
                    thisSheet.Cells[rowNo, 1] = "*** End of Report ***";

                    #endregion

                    // Protection is applied only after every cell is written, because writing to
                    // locked cells on a protected sheet fails.
                    thisSheet.Protect("<EXCEL_SHEET_PASSWORD>");

                    string finalpath = Path.Combine(OutputPath, _filename + ".xls");
                    // xlWorkbookNormal matches the .xls extension added to _filename.
                    xlsWB.SaveAs(finalpath, Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal);

                    // StatusMessage is overwritten by KillExcel's result, while _status keeps
                    // "Success".
                    KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                    return true;

                }
                catch (Exception ex)
                {
                    // Any failure while building or saving is shown to the user and returned in
                    // _status.
                    MessageBox.Show("Unexpected Error: " + ex.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // KillExcel runs here too, so the Excel objects opened by ExcelStartUp are
                    // handed back even when the failure happens partway through writing.
                    KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                    _status = "Unexpected Error: " + ex.Message;
                    return false;
                }
            }
        }
        #endregion
    }
}
