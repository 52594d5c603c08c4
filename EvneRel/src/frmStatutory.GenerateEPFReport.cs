/*
 * Builds one EPF contribution report as an Excel worksheet from a DataTable of per-employee
 * amounts, then saves it to OutputPath and closes Excel. ExcelStartUp must succeed before
 * ExcelReportHeader writes the common header, and only then are the company line, column titles,
 * data rows and totals written to the shared thisSheet. Failures at either setup stage increase
 * the shared ExcelError counter and are reported through errorMessageExcel with that counter, the
 * file name and sheet name. Any exception while filling or saving the sheet is shown in a message
 * box, Excel is shut down and the error is counted the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmStatutory : Form
    {
        /// <summary>
        /// Each row of _dt must have NAME1, NAME2, EMPRAMT, EMPEAMT and WAGES columns, plus at
        /// least two columns so row[1] exists; _filename is the base name without extension.
        /// </summary>
        private void GenerateEPFReport(DataTable _dt, string _filename)
        {
            StatusMessage = string.Empty;

            // StatusMessage receives the startup error text, which is passed on to
            // errorMessageExcel when startup fails.
            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                // error excel generate
                ExcelError++;
                errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
            }
            else
            {
                StatusMessage = string.Empty;
                // Runs only after a successful startup, so thisSheet is ready before the shared
                // EPF header is written.
                if (!ExcelReportHeader("EPF", out StatusMessage))
                {
                    // error excel generate
                    ExcelError++;
                    errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                }
                else
                {
                    // Entries 0 and 3 are read below; a list with fewer than four entries throws
                    // and is handled by the catch.
                    List<string> ls_comp = GetCompanyCode();

                    try
                    {
                        thisSheet.Cells[9, 1].Font.Bold = true;
                        thisSheet.Cells[9, 1] = "Company Name :";
                        // Company name and the employer number share one cell, for example "ABC
                        // (Employer No. - 123)".
                        thisSheet.Cells[9, 3] = ls_comp[0] + " (Employer No. - " + ls_comp[3] + ")";

                        thisSheet.Cells[9, 9].Font.Bold = true;
                        thisSheet.Cells[9, 9] = "For Period :";
                        // PaymentDate is printed as month and year only, for example March 2024
                        // appears as 03-2024.
                        thisSheet.Cells[9, 11] = PaymentDate.ToString("MM-yyyy");

                        thisSheet.Cells[11, 1].Font.Bold = true;
                        thisSheet.Cells[11, 1].Font.Underline = true;
                        thisSheet.Cells[11, 1] = "EPF No.";
                        thisSheet.Columns[8].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

                        thisSheet.Cells[11, 3].Font.Bold = true;
                        thisSheet.Cells[11, 3].Font.Underline = true;
                        thisSheet.Cells[11, 3] = "Staff Name";

                        thisSheet.Cells[11, 7].Font.Bold = true;
                        thisSheet.Cells[11, 7].Font.Underline = true;
                        thisSheet.Cells[11, 7] = "Employee Wages";
                        thisSheet.Columns[8].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

                        thisSheet.Cells[11, 9].Font.Bold = true;
                        thisSheet.Cells[11, 9].Font.Underline = true;
                        thisSheet.Cells[11, 9] = "Employer Contribution";
                        thisSheet.Columns[10].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

                        thisSheet.Cells[11, 12].Font.Bold = true;
                        thisSheet.Cells[11, 12].Font.Underline = true;
                        thisSheet.Cells[11, 12] = "Employee Contribution";
                        thisSheet.Columns[12].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

                        // Data rows start below the last used row, so the first employee row
                        // follows the last header row (11); header layout changes shift this
                        // start row.
                        int i = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;

                        foreach (DataRow row in _dt.Rows)
                        {
                            // The two name parts are joined with no separator, so any spacing must
                            // already be present in NAME1 or NAME2.
                            string name = row["NAME1"].ToString() + row["NAME2"].ToString();
                            // Amounts are stored as hundredths, so 123456 becomes 1234.56; a value
                            // that is not numeric throws and ends the report in the catch.
                            decimal empramt = Convert.ToDecimal(row["EMPRAMT"].ToString()) / 100;
                            decimal empeamt = Convert.ToDecimal(row["EMPEAMT"].ToString()) / 100;
                            decimal wages = Convert.ToDecimal(row["WAGES"].ToString()) / 100;

                            // Reads the column by its position rather than by name, so the column
                            // order of _dt matters.
                            thisSheet.Cells[i, 1] = row[1].ToString(); // A
                            thisSheet.Cells[i, 3] = name;
                            // Each amount is passed to FormatDecimaltoString as text with two
                            // decimal places.
                            thisSheet.Cells[i, 7] = clsCom.FormatDecimaltoString(wages.ToString(), 2, true);
                            thisSheet.Cells[i, 9] = clsCom.FormatDecimaltoString(empramt.ToString(), 2, true);
                            thisSheet.Cells[i, 12] = clsCom.FormatDecimaltoString(empeamt.ToString(), 2, true);
                            i++;
                        }

                        // total
                        decimal TRamt = Convert.ToDecimal(EPFRAmount) / 100;
                        // Totals come from form-level fields, not from summing the rows above, so
                        // they match the rows only if those fields were filled from the same data.
                        decimal TEamt = Convert.ToDecimal(EPFEAmount) / 100;
                        decimal TWamt = Convert.ToDecimal(WagesAmount) / 100;

                        thisSheet.Cells[i, 5] = "TOTAL AMOUNT :";
                        thisSheet.Cells[i, 7] = clsCom.FormatDecimaltoString(TWamt.ToString(), 2, true);
                        thisSheet.Cells[i, 9] = clsCom.FormatDecimaltoString(TRamt.ToString(), 2, true);
                        thisSheet.Cells[i, 12] = clsCom.FormatDecimaltoString(TEamt.ToString(), 2, true);

                        // count
                        i++;
                        thisSheet.Cells[i, 5] = "TOTAL PAYMENTS :";
                        // EPFCount is also a form-level value rather than _dt.Rows.Count.
                        thisSheet.Cells[i, 7] = EPFCount.ToString();

                        // Advancing twice leaves one empty row before the closing line.
                        i++; i++;
                        thisSheet.Cells[i, 1] = "*** End of Report ***";

                        // Protection is applied before saving, so the saved file opens with the
                        // sheet locked.
                        thisSheet.Protect("<sheet-protection-password>",
                                            System.Type.Missing, System.Type.Missing, System.Type.Missing,
                                            System.Type.Missing, System.Type.Missing, System.Type.Missing,
                                            System.Type.Missing, System.Type.Missing, System.Type.Missing,
                                            System.Type.Missing, System.Type.Missing, System.Type.Missing,
                                            System.Type.Missing, System.Type.Missing, System.Type.Missing);

                        // The .xls extension matches the xlWorkbookNormal format used by SaveAs
                        // below.
                        string reportFile = Path.Combine(OutputPath, _filename + ".xls");

                        xlsWB.SaveAs(reportFile,
                            Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal, System.Type.Missing,
                            System.Type.Missing, System.Type.Missing, System.Type.Missing,
                            Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, System.Type.Missing,
                            System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);

                        // kill process
                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                    }
                    catch (Exception ex)
                    {
                        // Any failure after startup is shown to the user here and counted through
                        // errorMessageExcel, and the workbook is not saved.
                        MessageBox.Show("Unexpected Error: " + ex.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Excel is shut down here too, so a failed report does not leave the Excel
                        // instance running.
                        KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                        ExcelError++;
                        // The same counter and reporting path as the setup failures are used, with
                        // the exception message as the status text.
                        errorMessageExcel(ExcelError.ToString(), ExcelFile.Name, sheetname, "0", "Unexpected Error: " + ex.Message);
                    }
                }
            }
        }
    }
}
