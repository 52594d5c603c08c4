/*
 * Builds an LHDN tax report in Excel from a DataTable of staff rows. It starts Excel and writes
 * the standard header, then adds a company and period line and column headings. Each data row gets
 * a tax reference, IC, name, and CP38 and PCB amounts, followed by totals taken from form fields.
 * The sheet is then protected, saved as an .xls file and Excel is closed. Errors bump the shared
 * ExcelError counter and are logged through errorMessageExcel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace EvneRel
{
   public partial class frmStatutory : Form
   {
      private void GenerateLHDNReport(DataTable _dt, string _filename)
      {
         // StatusMessage is cleared before each step so a logged message belongs to the step that
         // failed.
         StatusMessage = string.Empty;
         // If startup or the header fails, the method returns before touching thisSheet, so
         // nothing is saved.
         if (!ExcelStartUp(null, null, out StatusMessage))
         {
            ExcelError++;
            errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
            return;
         }
         StatusMessage = string.Empty;
         if (!ExcelReportHeader("LHDN", out StatusMessage))
         {
            ExcelError++;
            errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
            return;
         }

         List<string> getCompCode = GetCompanyCode();

         try
         {
            thisSheet.Cells[9, 1].Font.Bold = true;
            thisSheet.Cells[9, 1] = "Company Name :";
            thisSheet.Cells[9, 3] = getCompCode[0] + " (LHDN Employer No - " + getCompCode[1] + ")";
            thisSheet.Cells[9, 9].Font.Bold = true;
            thisSheet.Cells[9, 9] = "For Period :";
            thisSheet.Cells[9, 11] = PaymentDate.ToString("MM-yyyy");

            thisSheet.Cells[11, 1].Font.Bold = true;
            thisSheet.Cells[11, 1].Font.Underline = true;
            thisSheet.Cells[11, 1] = "Tax Reference No.";
            thisSheet.Cells[11, 3].Font.Bold = true;
            thisSheet.Cells[11, 3].Font.Underline = true;
            thisSheet.Cells[11, 3] = "New IC";
            thisSheet.Columns[8].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            thisSheet.Cells[11, 5].Font.Bold = true;
            thisSheet.Cells[11, 5].Font.Underline = true;
            thisSheet.Cells[11, 5] = "Staff Name";
            thisSheet.Cells[11, 9].Font.Bold = true;
            thisSheet.Cells[11, 9].Font.Underline = true;
            thisSheet.Cells[11, 9] = "CP38 Amount";
            thisSheet.Columns[8].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            thisSheet.Cells[11, 11].Font.Bold = true;
            thisSheet.Cells[11, 11].Font.Underline = true;
            thisSheet.Cells[11, 11] = "PCB Amount";
            thisSheet.Columns[8].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            // Data starts on the first row below the used range. For example, a used range
            // starting at row 1 with 11 rows gives i = 12, just under the headings in row 11.
            int i = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;

            decimal pcbAmt = 0, cp38Amt;

            foreach (DataRow thisRow in _dt.Rows)
            {
               // Source amounts are whole hundredths, so "12345" becomes 123.45. A non-numeric or
               // empty value throws and is handled by the catch.
               pcbAmt = Convert.ToDecimal(thisRow[9].ToString()) / 100;
               cp38Amt = Convert.ToDecimal(thisRow[10].ToString()) / 100;

               // Source columns map as follows: 1 is the tax reference, 6 is the IC and 3 is the
               // name. Column 9 holds CP38 from field 10, and column 11 holds PCB from field 9.
               thisSheet.Cells[i, 1] = thisRow[1].ToString();
               thisSheet.Cells[i, 3] = thisRow[6].ToString();
               thisSheet.Cells[i, 5] = thisRow[3].ToString();

               thisSheet.Cells[i, 9] = clsCom.FormatDecimaltoString(cp38Amt.ToString(), 2, true);
               thisSheet.Cells[i, 11] = clsCom.FormatDecimaltoString(pcbAmt.ToString(), 2, true);
               i++;
            }

            // Totals are not summed from the rows above. They come from the form-level PCBAmount
            // and CP38Amount, scaled the same way.
            pcbAmt = Convert.ToDecimal(PCBAmount) / 100;
            cp38Amt = Convert.ToDecimal(CP38Amount) / 100;

            thisSheet.Cells[i, 7] = "TOTAL AMOUNT :";
            thisSheet.Cells[i, 9] = clsCom.FormatDecimaltoString(cp38Amt.ToString(), 2, true);
            thisSheet.Cells[i, 11] = clsCom.FormatDecimaltoString(pcbAmt.ToString(), 2, true);

            i++;

            thisSheet.Cells[i, 7] = "TOTAL Records :";
            thisSheet.Cells[i, 9] = CP38Count.ToString();
            thisSheet.Cells[i, 11] = PCBCount.ToString();

            // Two increments leave one blank row before the end marker.
            i++;
            i++;

            thisSheet.Cells[i, 1] = "*** End of Report ***";

            // Protection comes after every cell write, since a protected sheet blocks edits to
            // locked cells.
            thisSheet.Protect("<sheet-protection-password>");

            string ReportTo = System.IO.Path.Combine(OutputPath, _filename + ".xls");
            // xlWorkbookNormal matches the .xls extension added to the file name.
            xlsWB.SaveAs(ReportTo, Excel.XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
         }
         catch (Exception ex)
         {
            MessageBox.Show("Unexpected Error: " + ex.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Excel is released here as well, so a failure partway through still closes the
            // workbook before the error is counted.
            KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
            ExcelError++;
            errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", "Unexpected Error: " + ex.Message);
         }
      }
   }
}
