/*
 * Builds an FPX seller status report from a DataTable of transactions as a protected Excel sheet
 * and saves it as an .xls file under OutputPath. The report relies on shared form state:
 * ExcelStartUp must open Excel first, ExcelReportHeader then writes the title, and the thisSheet,
 * xlsWB, xlsApp and xlsWSs members are filled and finally released through KillExcel. The totals
 * come from the TotalAmount and TotalCount members, not from the rows that are written.
 * GetAppSetting computes the next value of a numeric counter in appSettings, wrapping to 1 past a
 * maximum, and SetAppSetting writes a value back to the executable's config file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;

namespace EvneRel
{
    public partial class frmFPX : Form
    {
        #region FPX Seller Status Report

        private bool GenerateFPXReport(System.Data.DataTable _dt, string _filename, out string _status)
        {
            // _status stays "Success" unless a step fails, in which case it carries that step's
            // message and the method returns false.
            StatusMessage = string.Empty;
            _status = "Success";

            if (!ExcelStartUp(null, null, out StatusMessage))
            {
                // ExcelError counts failures across calls and is passed as the error's sequence
                // number.
                ExcelError++;
                errorMessageExcel((ExcelError).ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                return false;
            }
            StatusMessage = string.Empty;

            int currow = 13;
            if (!ExcelReportHeader("Direct Debit-CALDANO(FPX)", currow, out StatusMessage))
            {
                ExcelError++;
                errorMessageExcel((ExcelError).ToString(), ExcelFile.Name, sheetname, "0", StatusMessage);
                _status = StatusMessage;
                return false;
            }

            // The first entry is shown as the company name and the second as the FPX Seller ID, so
            // the list needs at least two items.
            List<string> _compDetail = GetCompanyCode();

            try
            {
                #region Report Main

                thisSheet.Cells[9, 1].Font.Bold = true;
                thisSheet.Cells[9, 1] = "Company Name :";
                thisSheet.Cells[9, 3] = _compDetail[0] + " (FPX Seller ID - " + _compDetail[1] + ")";

                thisSheet.Cells[9, 9].Font.Bold = true;
                thisSheet.Cells[9, 9] = "For Period :";
                thisSheet.Cells[9, 11] = PaymentDate.ToString("dd/MM/yyyy");

                #region Col Header

                thisSheet.Cells[11, 1].Font.Bold = true;
                thisSheet.Cells[11, 1].Font.Underline = true;
                thisSheet.Cells[11, 1] = "Buyer's Name";
                thisSheet.Columns[1].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                thisSheet.Cells[11, 5].Font.Bold = true;
                thisSheet.Cells[11, 5].Font.Underline = true;
                thisSheet.Cells[11, 5] = "Buyer's Account No";
                thisSheet.Columns[5].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                thisSheet.Cells[11, 8].Font.Bold = true;
                thisSheet.Cells[11, 8].Font.Underline = true;
                thisSheet.Cells[11, 8] = "Amount";
                thisSheet.Columns[8].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                #endregion

                // Data rows start below the last used row, so they are placed after the header block
                // and column titles rather than at the fixed row 13.
                currow = thisSheet.UsedRange.Row + thisSheet.UsedRange.Rows.Count;

                decimal _amt;

                #region load data

                foreach (DataRow dr in _dt.Rows)
                {
                    // The amount goes through its string form, so a null or non-numeric TXNAMOUNT
                    // throws and falls into the catch below.
                    _amt = Convert.ToDecimal(dr["TXNAMOUNT"].ToString());

                    thisSheet.Cells[currow, 1] = dr["BUYERNAME"].ToString();
                    thisSheet.Cells[currow, 5] = dr["ACCNO"].ToString();
                    thisSheet.Cells[currow, 8] = clsCom.FormatDecimaltoString(_amt.ToString(), 2, true);

                    currow++;
                }

                #endregion

                // The total row uses the stored TotalAmount, so it matches the data rows only if
                // the caller set it from the same table.
                _amt = Convert.ToDecimal(TotalAmount);
                thisSheet.Cells[currow, 6] = "TOTAL AMOUNT :";
                thisSheet.Cells[currow, 8] = clsCom.FormatDecimaltoString(_amt.ToString(), 2, true);
                currow++;

                thisSheet.Cells[currow, 6] = "TOTAL PAYMENTS :";
                thisSheet.Cells[currow, 8] = TotalCount.ToString();
                currow++;

                // This leaves one blank row between the totals and the end marker.
                currow++;
                thisSheet.Cells[currow, 1] = "*** End of Report ***";

                //Protect Sheet
                thisSheet.Protect("<sheet-protect-password>");

                #endregion

                string _fname = Path.Combine(OutputPath, _filename + ".xls");
                // The format is the legacy binary workbook, which matches the .xls extension added
                // above.
                xlsWB.SaveAs(_fname, XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange);
                // Excel is released only after the save, because SaveAs needs the open workbook.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected Error: " + ex.Message, "Excel Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Excel is released on failure too, so the form does not keep a running Excel
                // instance.
                KillExcel(xlsApp, xlsWB, xlsWSs, out StatusMessage);
                _status = "Unexpected Error: " + ex.Message;
                return false;
            }
        }

        #endregion

        #region App Config Key

        /// <summary>
        /// A missing or non-numeric value restarts at "1". A value of 3 with _maxno 5 gives "4". A
        /// value of 5 gives 6, which fails the test and also returns "1".
        /// </summary>
        private string GetAppSetting(string _appkey, int _maxno)
        {
            string _return = "1";
            string _curval = System.Configuration.ConfigurationManager.AppSettings[_appkey];
            string _errmsg = string.Empty;

            if (clsCom.isNumeric(_curval, false, out _errmsg))
            {
                int _nextval = Convert.ToInt32(_curval) + 1;
                if (_nextval < _maxno + 1)
                {
                    _return = _nextval.ToString();
                }
            }
            else
            {
                _return = "1";
            }

            return _return;
        }

        private void SetAppSetting(string _appkey, string _val)
        {
            System.Configuration.Configuration _conf = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            // An empty value leaves the setting unchanged, but the file is still saved. The key
            // must already exist in the file, because its entry is looked up rather than created.
            if (!string.IsNullOrEmpty(_val))
            {
                _conf.AppSettings.Settings[_appkey].Value = _val;
            }
            _conf.Save(System.Configuration.ConfigurationSaveMode.Full);
            // The refresh makes the next read through AppSettings, such as in GetAppSetting, see
            // the saved value instead of the cached one.
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The form releases its designer components only when called from Dispose(), not from
            // a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
