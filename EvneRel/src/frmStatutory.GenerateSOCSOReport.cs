/*
 * Builds a SOCSO payment sheet in Excel from the rows of _dt, then protects the sheet, saves it as
 * an .xls file under OutputPath and closes Excel. ExcelStartUp and then ExcelReportHeader must
 * both succeed before any cell is written; if either fails, ExcelError is incremented,
 * errorMessageExcel is called and no file is saved. The steps share form state: thisSheet, xlsWB,
 * xlsApp, xlsWSs, StatusMessage and the SOCSO totals. KillExcel runs on both the success path and
 * the exception path.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmStatutory
    {
        private void GenerateSOCSOReport(System.Data.DataTable _dt, string _filename)
        {
            StatusMessage = string.Empty;

            // On start-up failure the method returns before the header step; every
            // errorMessageExcel call in this method passes "0" as its fourth argument.
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                return;
            }

            // Cleared again so that a message left over from start-up is not reported as a header
            // failure.
            StatusMessage = string.Empty;

            if (!ExcelReportHeader("SOCSO", out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                return;
            }

            // Called outside the try block, but indexes 0 and 6 are read inside it, so a result
            // that is too short ends in the catch block.
            var CompanyDetails = GetCompanyCode();

            try
            {
                thisSheet.Cells[9, 1].Font.Bold = true;
                thisSheet.Cells[9, 1] = "Company Name :";
                thisSheet.Cells[9, 3] = CompanyDetails[0] + " (SOCSO Employer Code - " + CompanyDetails[6] + ")";

                thisSheet.Cells[9, 9].Font.Bold = true;
                thisSheet.Cells[9, 9] = "For Period :";
                // Writes the payment period as a two-digit month and a four-digit year, joined by
                // a dash.
                thisSheet.Cells[9, 11] = PaymentDate.ToString("MM-yyyy");

                thisSheet.Cells[11, 1].Font.Bold = true;
                thisSheet.Cells[11, 1].Font.Underline = true;
                thisSheet.Cells[11, 1] = "SOCSO No.";
                thisSheet.Columns[8].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                thisSheet.Cells[11, 4].Font.Bold = true;
                thisSheet.Cells[11, 4].Font.Underline = true;
                thisSheet.Cells[11, 4] = "Staff Name";

                thisSheet.Cells[11, 8].Font.Bold = true;
                thisSheet.Cells[11, 8].Font.Underline = true;
                thisSheet.Cells[11, 8] = "Payment Amount";
                thisSheet.Columns[8].HorizontalAlignment = XlHAlign.xlHAlignLeft;



                // The first data row is below the last used row, not a fixed number. Any cell
                // written further down by the header step moves the employee rows down with it.
                int excelRow = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;
                decimal tmpAmt;

                foreach (DataRow _dr in _dt.Rows)
                {
                    // AMT is divided by 100, so a stored value of 12345 is shown as 123.45; an
                    // empty or non-numeric value throws here and goes to the catch block.
                    tmpAmt = Convert.ToDecimal(_dr["AMT"].ToString()) / 100;

                    thisSheet.Cells[excelRow, 1] = _dr["SOCSOID"].ToString();
                    thisSheet.Cells[excelRow, 4] = _dr["NAME"].ToString();
                    thisSheet.Cells[excelRow, 8] = clsCom.FormatDecimaltoString(tmpAmt.ToString(), 2, true);
                    excelRow++;
                }

                // The total comes from SOCSOAmount, not from a sum of the rows written above, and
                // is scaled by 100 in the same way.
                tmpAmt = Convert.ToDecimal(SOCSOAmount) / 100;

                thisSheet.Cells[excelRow, 6] = "TOTAL AMOUNT :";
                thisSheet.Cells[excelRow, 8] = clsCom.FormatDecimaltoString(tmpAmt.ToString(), 2, true);
                excelRow++;

                thisSheet.Cells[excelRow, 6] = "TOTAL PAYMENTS :";
                // The count comes from SOCSOCount, not from _dt.Rows.Count.
                thisSheet.Cells[excelRow, 8] = SOCSOCount.ToString();
                excelRow++;
                excelRow++;

                // If TOTAL PAYMENTS is on row P, the two increments make excelRow P+2, so the
                // marker lands on row P+5 with four blank rows before it.
                thisSheet.Cells[excelRow + 3, 1] = "*** End of Report ***";
                // Protects the sheet with a password; every other option is passed as
                // Type.Missing, so Excel uses its defaults.
                thisSheet.Protect("<SHEET_PROTECTION_PASSWORD>", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // The .xls extension matches the xlWorkbookNormal format used by SaveAs.
                var reportFile = Path.Combine(OutputPath, _filename + ".xls");

                xlsWB.SaveAs(reportFile,
                    XlFileFormat.xlWorkbookNormal,  // FileFormat
                    Type.Missing,                   // Password
                    Type.Missing,                   // WriteResPassword
                    Type.Missing,                   // ReadOnlyRecommended
                    Type.Missing,                   // CreateBackup
                    XlSaveAsAccessMode.xlNoChange,  // AccessMode
                    Type.Missing,                   // ConflictResolution
                    Type.Missing,                   // AddOnToMRU
                    Type.Missing,                   // TextCodePage
                    Type.Missing,                   // TextVisualLayout
                    Type.Missing                    // Local
                    );

                // The StatusMessage returned by KillExcel is not checked after a successful save.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                return;
            }
            catch (Exception ex)
            {
                // Errors here are shown in a message box and counted in ExcelError, like the
                // start-up and header failures.
                MessageBox.Show("Unexpected Error: " + ex.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Excel is closed before the error is recorded, so a failed report does not leave
                // it open.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", "Unexpected Error: " + ex.Message);
                return;
            }
        }
    }
}
