namespace EvneRel
{
    public partial class frmOSPOS : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Writes the OSPOS report workbook for _dt. On any failure it returns false and _status
        /// holds the reason; otherwise _status stays "Success".
        /// </summary>
        private bool GenerateOSPOSReport(global::System.Data.DataTable _dt, string _filename, out string _status)
        {
            StatusMessage = string.Empty;
            _status = "Success";
            // A start-up failure is counted in ExcelError and logged against line "0" before any
            // cell is written.
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                return false;
            }
            StatusMessage = string.Empty;
            var linenumber = 13;
            if (!ExcelReportHeader("OSPOS", linenumber, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                return false;
            }

            // Entries 0 and 2 are read below, so fewer than three entries throws inside the try
            // and ends in the error path.
            var _CompanyInfo = GetCompanyCode();

            try
            {
                thisSheet.Cells[9, 1].Font.Bold = true;
                thisSheet.Cells[9, 1] = "Company Name :";
                thisSheet.Cells[9, 3] = _CompanyInfo[0] + " (OSPOS Sponsor Code - " + _CompanyInfo[2] + ")";
                thisSheet.Cells[9, 9].Font.Bold = true;
                thisSheet.Cells[9, 9] = "For Period :";
                thisSheet.Cells[9, 11] = PaymentDate.ToString("dd/MM/yyyy");

                thisSheet.Cells[11, 1].Font.Bold = true;
                thisSheet.Cells[11, 1].Font.Underline = true;
                thisSheet.Cells[11, 1] = "Student Reference No.";
                thisSheet.Columns[1].HorizontalAlignment = global::Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

                thisSheet.Cells[11, 4].Font.Bold = true;
                thisSheet.Cells[11, 4].Font.Underline = true;
                thisSheet.Cells[11, 4] = "Student Name";
                thisSheet.Columns[4].HorizontalAlignment = global::Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

                thisSheet.Cells[11, 8].Font.Bold = true;
                thisSheet.Cells[11, 8].Font.Underline = true;
                thisSheet.Cells[11, 8] = "Account No.";
                thisSheet.Columns[8].HorizontalAlignment = global::Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

                thisSheet.Cells[11, 11].Font.Bold = true;
                thisSheet.Cells[11, 11].Font.Underline = true;
                thisSheet.Cells[11, 11] = "Amount";
                thisSheet.Columns[11].HorizontalAlignment = global::Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

                // Data starts on the row after the used range. If that range begins at row 1 and
                // ends at the header row 11, the first data row is 12.
                linenumber = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;

                decimal _amt;
                foreach (global::System.Data.DataRow row in _dt.Rows)
                {
                    // AMOUNT is held in cents: "150050" becomes 1500.50. A non-numeric value
                    // throws and is handled by the catch.
                    _amt = global::System.Convert.ToDecimal(row["AMOUNT"].ToString()) / 100;

                    thisSheet.Cells[linenumber, 1] = row["REFNO"].ToString();
                    thisSheet.Cells[linenumber, 4] = row["NAME"].ToString();
                    thisSheet.Cells[linenumber, 8] = row["ACCNO"].ToString();
                    thisSheet.Cells[linenumber, 11] = clsCom.FormatDecimaltoString(_amt.ToString(), 2, true);

                    linenumber++;
                }

                // The total comes from TotalAmount, also in cents, and is not summed from the
                // rows, so the caller must keep it in step with _dt.
                _amt = global::System.Convert.ToDecimal(TotalAmount) / 100;
                thisSheet.Cells[linenumber, 9] = "TOTAL AMOUNT :";
                thisSheet.Cells[linenumber, 11] = clsCom.FormatDecimaltoString(_amt.ToString(), 2, true);
                linenumber++;
                thisSheet.Cells[linenumber, 9] = "TOTAL PAYMENTS :";
                thisSheet.Cells[linenumber, 11] = TotalCount.ToString();
                linenumber++;
                linenumber++;
                thisSheet.Cells[linenumber, 1] = "*** End of Report ***";
                // Protection comes after every cell is written, because writes to a protected
                // sheet would fail.
                thisSheet.Protect("<SHEET_PASSWORD>");

                // Save Excel File
                var excelFile = global::System.IO.Path.Combine(OutputPath, _filename + ".xls");
                // xlWorkbookNormal is the legacy binary format that matches the ".xls" extension.
                xlsWB.SaveAs(excelFile, global::Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal);

                //Kill Excel
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                return true;
            }
            catch (global::System.Exception ex)
            {
                global::System.Windows.Forms.MessageBox.Show("Unexpected Error: " + ex.Message, "Excel Report Error", global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Hand);
                // Excel is released on failure as well, so that no instance stays open after the
                // message box.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }
        }
    }
}
