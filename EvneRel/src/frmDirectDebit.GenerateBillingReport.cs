/*
 * Builds a Direct Debit billing report in Excel from a DataTable and saves it as an .xls file in
 * OutputPath. It starts Excel and writes the header, then fills the company and period lines, the
 * column titles, one row per record and the totals. Then it protects the sheet, saves it and
 * releases Excel. Excel state lives in the form's shared fields (thisSheet, xlsWB, xlsApp,
 * xlsWSs), so ExcelStartUp must run before any cell is written. KillExcel must run on both success
 * and failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;
using System.Threading;
using Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmDirectDebit : Form
    {
        /// <summary>
        /// Returns true when the file was saved; on failure _status carries the error text,
        /// otherwise it stays "Success".
        /// </summary>
        private bool GenerateBillingReport(DataTable _dt, string _filename, out string _status)
        {
            StatusMessage = string.Empty;
            _status = "Success";
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                // ExcelError is a running counter, so each failure is logged with the next
                // sequence number.
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                return false;
            }
            StatusMessage = string.Empty;
            // The value 13 goes only to the header routine; _r is recomputed from the used range
            // before data is written, so it does not fix where data rows start.
            int _r = 13;
            if (!ExcelReportHeader("Direct Debit-CALDANO Billing", _r, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                return false;
            }
            // This call is outside the try, but indexing _co is inside it, so a list with fewer
            // than two entries is caught below.
            List<string> _co = GetCompanyCode();
            try
            {
                thisSheet.Cells[9, 1].Font.Bold = true;
                thisSheet.Cells[9, 1] = "Company Name :";
                thisSheet.Cells[9, 3] = _co[0] + " (Direct Debit Org Code - " + _co[1] + ")";

                thisSheet.Cells[9, 9].Font.Bold = true;
                thisSheet.Cells[9, 9] = "For Period :";
                thisSheet.Cells[9, 11] = PaymentDate.ToString("dd/MM/yyyy");

                thisSheet.Cells[11, 1].Font.Bold = true;
                thisSheet.Cells[11, 1].Font.Underline = true;
                thisSheet.Cells[11, 1] = "Reference No.";
                // Alignment is set on the whole column, so it also covers the data and total rows
                // written later.
                thisSheet.Columns[1].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                thisSheet.Cells[11, 3].Font.Bold = true;
                thisSheet.Cells[11, 3].Font.Underline = true;
                thisSheet.Cells[11, 3] = "Customer ID No.";
                thisSheet.Columns[3].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                thisSheet.Cells[11, 5].Font.Bold = true;
                thisSheet.Cells[11, 5].Font.Underline = true;
                thisSheet.Cells[11, 5] = "Customer Name";
                thisSheet.Columns[5].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                thisSheet.Cells[11, 9].Font.Bold = true;
                thisSheet.Cells[11, 9].Font.Underline = true;
                thisSheet.Cells[11, 9] = "Account No.";
                thisSheet.Columns[9].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                thisSheet.Cells[11, 11].Font.Bold = true;
                thisSheet.Cells[11, 11].Font.Underline = true;
                thisSheet.Cells[11, 11] = "Debit Amount";
                thisSheet.Columns[11].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                // Data starts below the last used row, which is row 12 when the titles in row 11
                // are the last used row.
                _r = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;
                decimal _am;

                foreach (DataRow _row in _dt.Rows)
                {
                    // AMOUNT is stored in hundredths: "12345" becomes 123.45. A non-numeric value
                    // throws and ends in the catch block.
                    _am = (Convert.ToDecimal(_row["AMOUNT"].ToString()) / 100);

                    thisSheet.Cells[_r, 1] = _row["REFNO"].ToString();
                    thisSheet.Cells[_r, 3] = _row["CUSTID"].ToString();
                    thisSheet.Cells[_r, 5] = _row["NAME"].ToString();
                    thisSheet.Cells[_r, 9] = _row["ACCNO"].ToString();
                    thisSheet.Cells[_r, 11] = clsCom.FormatDecimaltoString(_am.ToString(), 2, true);
                    _r++;
                }
                // TotalAmount uses the same hundredths scaling as each row's AMOUNT.
                _am = (Convert.ToDecimal(TotalAmount) / 100);
                thisSheet.Cells[_r, 9] = "TOTAL AMOUNT :";
                thisSheet.Cells[_r, 11] = clsCom.FormatDecimaltoString(_am.ToString(), 2, true);

                _r++;
                thisSheet.Cells[_r, 9] = "TOTAL COLLECTIONS :";
                thisSheet.Cells[_r, 11] = TotalCount.ToString();
                // The second increment leaves one blank row before the end marker. Example: three
                // records in rows 12 to 14 put the total in 15, the count in 16 and the marker in
                // 18.
                _r++;
                _r++;
                thisSheet.Cells[_r, 1] = "*** End of Report ***";
                // Lock the sheet
                thisSheet.Protect("<SHEET_PROTECTION_PASSWORD>", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // Save the file and Kill Excel Objects.
                string excelfilename = System.IO.Path.Combine(OutputPath, _filename + ".xls");
                // xlWorkbookNormal matches the .xls extension added to the file name above.
                xlsWB.SaveAs(excelfilename, XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // StatusMessage is overwritten by the cleanup, and true is returned whatever
                // KillExcel reports.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                return true;
            }
            catch (Exception _e)
            {
                MessageBox.Show("Unexpected Error: " + _e.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Excel is released here too, so a failed run does not leave the Excel objects
                // held.
                KillExcel(xlsApp, xlsWB, xlsWSs,out StatusMessage);
                _status = "Unexpected Error: " + _e.Message;
                return false;
            }

        }
    }
}
