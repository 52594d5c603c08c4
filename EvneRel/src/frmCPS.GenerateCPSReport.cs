/*
 * Builds a CPS payment report in an Excel sheet from a DataTable and saves it as an .xls file
 * under OutputPath. It first calls ExcelStartUp and then ExcelReportHeader. If either fails, it
 * increments ExcelError, logs through errorMessageExcel and returns false with the message in
 * status. It then writes column titles, one line per data row, totals taken from the
 * TotalInvAmount and TotalInvDetails fields, and an end marker. Last, it protects the sheet, saves
 * the workbook and calls KillExcel. State is shared through form fields such as thisSheet, xlsWB
 * and StatusMessage.
 */
using System;
using EvneRel;
using System.IO;
using System.Data;
using System.Globalization;
using System.Net.Mail;
using System.Windows.Forms;
using System.Runtime;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel; //Excel Object
using xl = Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmCPS : Form
    {
        private bool GenerateCPSReport(System.Data.DataTable dt, string filename, out string status)
        {
            StatusMessage = string.Empty;
            // status stays "Success" unless one of the failure paths below replaces it.
            status = "Success";
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                status = StatusMessage;
                return false;
            }

            StatusMessage = string.Empty;
            // The heading row number is passed to ExcelReportHeader and then reused for the column
            // titles.
            int nHRow = 7;
            if (!ExcelReportHeader("CPS", nHRow, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                status = StatusMessage;
                return false;
            }

            try
            {
                // Row 5, columns E and F, carry the crediting date label and ConvertDate in
                // dd/MM/yyyy form.
                thisSheet.Cells[5, 5].Font.Bold = true;
                thisSheet.Cells[5, 5] = "Creditng Date :";
                thisSheet.Cells[5, 6] = ConvertDate.ToString("dd/MM/yyyy", new CultureInfo("en-US"));

                thisSheet.Cells[nHRow, 01].Font.Bold = true;
                thisSheet.Cells[nHRow, 01] = "Payment Reference";
                // Alignment and wrapping are set on whole columns, so the data rows written later
                // inherit them; only the amount column is right-aligned.
                thisSheet.Columns[1].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                thisSheet.Columns[1].WrapText = true;

                thisSheet.Cells[nHRow, 02].Font.Bold = true;
                thisSheet.Cells[nHRow, 02] = "Value Date";
                thisSheet.Columns[2].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                thisSheet.Columns[2].WrapText = false;

                thisSheet.Cells[nHRow, 03].Font.Bold = true;
                thisSheet.Cells[nHRow, 03] = "Beneficiary Name";
                thisSheet.Columns[3].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                thisSheet.Columns[3].WrapText = true;

                thisSheet.Cells[nHRow, 04].Font.Bold = true;
                thisSheet.Cells[nHRow, 04] = "Invoice Date";
                thisSheet.Columns[4].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                thisSheet.Columns[4].WrapText = false;

                thisSheet.Cells[nHRow, 05].Font.Bold = true;
                thisSheet.Cells[nHRow, 05] = "Invoice Reference No";
                thisSheet.Columns[5].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                thisSheet.Columns[5].WrapText = true;

                thisSheet.Cells[nHRow, 06].Font.Bold = true;
                thisSheet.Cells[nHRow, 06] = "Invoice Amount";
                thisSheet.Columns[6].HorizontalAlignment = XlHAlign.xlHAlignRight;
                thisSheet.Columns[6].WrapText = false;

                // nHRow is reset to the last used row, e.g. a UsedRange starting at row 1 with 7
                // rows gives 1 + 7 - 1 = 7, so the data starts at row 8.
                nHRow = thisSheet.UsedRange.Row + ((Excel.Range)thisSheet.UsedRange).Rows.Count - 1;
                nHRow++; //Move to next row

                #region Summary Label
                decimal AmountDec;
                foreach (DataRow dr in dt.Rows)
                {
                    // Both dates arrive as six-digit day, month and two-digit-year text; any other
                    // shape makes ParseExact throw, which lands in the catch below.
                    DateTime ValDate = DateTime.ParseExact(dr["ValueDate"].ToString(), "ddMMyy", System.Globalization.CultureInfo.CurrentCulture);
                    DateTime InvDate = DateTime.ParseExact(dr["InvDate"].ToString(), "ddMMyy", System.Globalization.CultureInfo.CurrentCulture);

                    // Amounts are held in cents, so "123456" becomes 1234.56; non-numeric text
                    // throws here.
                    AmountDec = Convert.ToDecimal(dr["InvAmount"].ToString()) / 100;


                    thisSheet.Cells[nHRow, "A"] = dr["PayRef"].ToString();
                    thisSheet.Cells[nHRow, "B"] = ValDate.ToString("dd/MM/yyyy", new CultureInfo("en-US"));
                    thisSheet.Cells[nHRow, "C"] = dr["BeneName"].ToString();
                    thisSheet.Cells[nHRow, "D"] = InvDate.ToString("dd/MM/yyyy", new CultureInfo("en-US"));
                    thisSheet.Cells[nHRow, "E"] = dr["InvRef"].ToString();
                    thisSheet.Cells[nHRow, "F"] = clsCom.FormatDecimaltoString(AmountDec.ToString(), 2, true);
                    nHRow++; //Move to next row

                }

                // The totals come from form fields rather than being summed from dt, so those
                // fields must be set before this method runs.
                AmountDec = Convert.ToDecimal(TotalInvAmount) / 100;
                // This skips one row, leaving a blank line between the last data row and the
                // totals.
                nHRow++;
                thisSheet.Cells[nHRow, 05] = "TOTAL AMOUNT :";
                thisSheet.Cells[nHRow, 06] = clsCom.FormatDecimaltoString(AmountDec.ToString(), 2, true);
                nHRow++;
                thisSheet.Cells[nHRow, 05] = "TOTAL RECORDS :";
                thisSheet.Cells[nHRow, 06] = TotalInvDetails.ToString();
                nHRow++;

                // Together with the increment above, this leaves a blank row before the end
                // marker.
                nHRow++;
                thisSheet.Cells[nHRow, 01] = "*** End of Report ***";
                #endregion Summary Label


                // Every optional protection argument is left as Type.Missing.
                thisSheet.Protect("<SHEET_PASSWORD>", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                String Temppath;
                // The .xls extension matches the xlWorkbookNormal format used by SaveAs.
                Temppath = System.IO.Path.Combine(OutputPath, filename + ".xls");
                xlsWB.SaveAs(Temppath, XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // KillExcel runs only after SaveAs, and the message it returns is not checked on
                // this path.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                return true;

            }
            catch (Exception exp)
            {
                // The user sees the exception text, and status returns it too.
                MessageBox.Show("Unexpected Error: " + exp.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The failure path also calls KillExcel before reporting, as the success path
                // does.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                // On failure, status carries the same text the message box showed.
                status = "Unexpected Error: " + exp.Message;
                return false;
            }
        }
    }
}
