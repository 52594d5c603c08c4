/*
 * Builds a Bulk TT payment report as an Excel workbook: it starts Excel, writes a shared report
 * header, fills company and period lines, column headings, one row per beneficiary from the table,
 * a totals block and an end marker, then protects and saves the sheet. The form's fields
 * thisSheet, xlsWB and StatusMessage are only used after ExcelStartUp and ExcelReportHeader both
 * succeed. KillExcel closes Excel on every exit path, and the outcome is reported both by the
 * return value and through _status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
namespace EvneRel
{
    public partial class frmBulkTT : Form
    {
        /// <summary>
        /// Returns true only after the workbook is saved; _status then stays "Success", and on any
        /// failure it carries the error text.
        /// </summary>
        private bool GenerateBulkTTReport(
          System.Data.DataTable _dt,
          string _filename,
          out string _status)
        {
            StatusMessage = string.Empty;
            _status = "Success";
            // Both startup failures return before the try block and shut Excel down there.
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                ++ExcelError;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }
            StatusMessage = string.Empty;
            // The value 13 is only handed to ExcelReportHeader; data placement is recalculated
            // from the used range further down.
            int _row = 13;
            if (!ExcelReportHeader("Bulk TT", _row, out StatusMessage))
            {
                ++ExcelError;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }
            // Element 0 is shown as the company name and element 1 as the Bulk TT org code on row
            // 9.
            List<string> companyCode = GetCompanyCode();
            try
            {
                // Fixed layout: row 9 holds company and period, row 11 the headings in columns 1,
                // 5 and 8, and those whole columns are left-aligned.
                thisSheet.Cells[9, 1].Font.Bold = (object)true;
                thisSheet.Cells[9, 1] = (object)"Company Name :";
                thisSheet.Cells[9, 3] = (object)(companyCode[0] + " (Bulk TT Org Code - " + companyCode[1] + ")");
                thisSheet.Cells[9, 9].Font.Bold = (object)true;
                thisSheet.Cells[9, 9] = (object)"For Period :";
                thisSheet.Cells[9, 11] = (object)PaymentDate.ToString("dd/MM/yyyy");
                thisSheet.Cells[11, 1].Font.Bold = (object)true;
                thisSheet.Cells[11, 1].Font.Underline = (object)true;
                thisSheet.Cells[11, (object)1] = (object)"Beneficiary Name";
                thisSheet.Columns[1, Type.Missing].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                thisSheet.Cells[11, 5].Font.Bold = (object)true;
                thisSheet.Cells[11, 5].Font.Underline = (object)true;
                thisSheet.Cells[11, (object)5] = (object)"Beneficiary Bank Account";
                thisSheet.Columns[5, Type.Missing].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                thisSheet.Cells[11, 8].Font.Bold = (object)true;
                thisSheet.Cells[11, 8].Font.Underline = (object)true;
                thisSheet.Cells[11, (object)8] = (object)"Amount";
                thisSheet.Columns[8, Type.Missing].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                // Data rows start below the last used row, not a fixed row. With headers on
                // row 11 and nothing below, the first beneficiary goes on row 12.
                _row = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;
                foreach (DataRow row in (InternalDataCollectionBase)_dt.Rows)
                {
                    // REMITAMT is parsed from its string form; a value Convert.ToDecimal rejects
                    // throws into the catch below, so nothing is saved.
                    decimal amount = Convert.ToDecimal(row["REMITAMT"].ToString());
                    thisSheet.Cells[_row, 1] = (object)row["BENENAME"].ToString();
                    thisSheet.Cells[_row, 5] = (object)row["BENEACC"].ToString();
                    thisSheet.Cells[_row, 8] = (object)clsCom.FormatDecimaltoString(amount.ToString(), 2, true);
                    ++_row;
                }
                // Totals come from the form's TotalAmount and TotalCount, not from _dt. With data
                // rows 12 to 14, TOTAL AMOUNT lands on 15, TOTAL PAYMENTS on 16, and the end
                // marker on 18 after a blank row.
                decimal total = Convert.ToDecimal(TotalAmount);
                thisSheet.Cells[_row, 6] = (object)"TOTAL AMOUNT :";
                thisSheet.Cells[_row, 8] = (object)clsCom.FormatDecimaltoString(total.ToString(), 2, true);
                ++_row;
                thisSheet.Cells[_row, 6] = (object)"TOTAL PAYMENTS :";
                thisSheet.Cells[_row, 8] = (object)TotalCount.ToString();
                ++_row;
                ++_row;
                thisSheet.Cells[_row, (object)1] = (object)"*** End of Report ***";
                // The sheet is protected before SaveAs, so the saved file keeps the protection.
                thisSheet.Protect((object)"SHEET_PROTECT_PASSWORD", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // ".xls" is appended here, matching the xlWorkbookNormal format passed to SaveAs.
                string path = Path.Combine(OutputPath, _filename + ".xls");
                xlsWB.SaveAs((object)path, (object)XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // KillExcel's message overwrites StatusMessage, but _status keeps "Success".
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure inside the try is shown to the user, then Excel is closed and the
                // message copied into _status.
                MessageBox.Show("Unexpected Error: " + ex.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }
        }
    }
}
