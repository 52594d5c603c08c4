/*
 * Builds an Excel report of direct debit mandates from a DataTable and saves it as an .xls file in
 * OutputPath. Excel is started through ExcelStartUp and the title is written by ExcelReportHeader.
 * The code then fills the company and period cells, puts column headings on row 11, writes one row
 * per mandate and ends with a record-count footer. It works on form-level Excel objects
 * (thisSheet, xlsWB, xlsApp, xlsWSs) and the ExcelError counter, so ExcelStartUp must succeed
 * before any cell is written. The boolean result and the _status out parameter carry the outcome
 * back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Reflection;
using XlHAlign = Microsoft.Office.Interop.Excel.XlHAlign;

namespace EvneRel
{
    public partial class frmDirectDebit : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns true with _status left as "Success" only when the workbook is saved. Otherwise
        /// it returns false, and _status holds the message from the step that failed.
        /// </summary>
        private bool GenerateMandateReport(DataTable _dt, string _filename, out string _status)
        {
            StatusMessage = string.Empty;
            _status = "Success";

            //Create Export Excel Sheet Start
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                // A startup failure raises the shared ExcelError counter and logs it before
                // returning, so no sheet is touched.
                ExcelError += 1;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                return false;
            }

            //Write Excel Header
            StatusMessage = string.Empty;
            int currentRow = 13;

            // Row 13 is passed as the title row. The data rows do not depend on this value,
            // because they are placed from UsedRange further down.
            if (!ExcelReportHeader("Direct Debit-CALDANO Mandate", currentRow, out StatusMessage))
            {
                ExcelError += 1;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                return false;
            }
            #region Excel Formatting

            // This call sits outside the try block, so an exception thrown here reaches the caller
            // without the Excel cleanup below. The list needs at least two entries, used as name
            // and org code.
            List<string> lstCompany = GetCompanyCode();

            try
            {
                //Write header
                //Company Name and Billing Profile (str1)
                thisSheet.Cells[9, 1].Font.Bold = true;
                thisSheet.Cells[9, 1] = "Company Name :";
                // A list with fewer than two entries throws here. The catch below then handles it.
                thisSheet.Cells[9, 3] = lstCompany[0] + " (Direct Debit Org Code - " + lstCompany[1] + ")";//Company Name
                
                //For Period (str2)
                thisSheet.Cells[9, 9].Font.Bold = true;
                thisSheet.Cells[9, 9] = "For Period :";
                // Shows PaymentDate in day/month/year form, for example "05/03/2024".
                thisSheet.Cells[9, 11] = PaymentDate.ToString("dd/MM/yyyy");

                thisSheet.Cells[11, 1].Font.Bold = true;
                thisSheet.Cells[11, 1].Font.Underline = true;
                thisSheet.Cells[11, 1] = "Reference No.";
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
                thisSheet.Cells[11, 11] = "Limit Amount";
                thisSheet.Columns[11].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                // Data rows start below the last used row, not at the value 13 given to the
                // header. With headers down to row 11 this is row 12.
                currentRow = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;

                //insert data
                decimal amount;
                foreach (DataRow _dr in _dt.Rows)
                {
                    // LIMITAMOUNT is stored in hundredths, so "12345" becomes 123.45. A value that
                    // cannot be parsed throws, which ends the report through the catch.
                    amount = Convert.ToDecimal(_dr["LIMITAMOUNT"].ToString()) / 100;

                    thisSheet.Cells[currentRow, 1] = _dr["REFNO"].ToString();
                    thisSheet.Cells[currentRow, 3] = _dr["ICNO"].ToString();
                    thisSheet.Cells[currentRow, 5] = _dr["NAME"].ToString();
                    thisSheet.Cells[currentRow, 9] = _dr["ACCNO"].ToString();
                    thisSheet.Cells[currentRow, 11] = clsCom.FormatDecimaltoString(amount.ToString(), 2, true);

                    // Each mandate takes one row, so three rows starting at 12 fill rows 12 to 14
                    // and leave currentRow at 15.
                    currentRow++;
                }

                //Insert Footer (Total count)
                amount = Convert.ToDecimal(TotalAmount) / 100;

                // Leaves one blank row. In the example above, the total goes on row 16 and the end
                // marker on row 18.
                currentRow++;
                thisSheet.Cells[currentRow, 9] = "TOTAL RECORDS :";
                // Writes the TotalCount field, not the number of rows in _dt, so the two can
                // differ.
                thisSheet.Cells[currentRow, 11] = TotalCount.ToString();
                currentRow++;
                currentRow++;
                thisSheet.Cells[currentRow, 1] = "*** End of Report ***";

                // The sheet is protected before saving, so the saved file opens with its cells
                // locked.
                thisSheet.Protect("SHEET_PASSWORD_PLACEHOLDER");//To protect worksheet

                //Save Hist file
                string SaveAsFile = System.IO.Path.Combine(OutputPath, _filename + ".xls");
                // Saves in xlWorkbookNormal format, matching the .xls extension added to
                // _filename.
                xlsWB.SaveAs(SaveAsFile, Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal, Missing.Value,
                    Missing.Value, Missing.Value, Missing.Value, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

                //Destroy Export Excel sheet
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

                return true;
            }
            catch (Exception ex)
            {
                // Shows the error to the user and also returns it in _status.
                MessageBox.Show("Unexpected Error: " + ex.Message, "Excel Report Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                //Destroy Export Excel sheet
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                // StatusMessage may already have been overwritten by KillExcel, so the exception
                // text is returned instead.
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }
            #endregion
        }
    }
}
