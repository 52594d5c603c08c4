/*
 * Helper routines for the bulk form: they lay out a report header on an Excel sheet, write header,
 * detail and footer text into a .txt file, look up the selected company's row and escape strings
 * for filter expressions and labels. The Excel helper works on the form's xlsApp and thisSheet
 * fields, so both must be set before it is called. The Excel and file helpers report failure
 * through a false return and an out message rather than by throwing, while the company lookup
 * shows its error in a message box.
 */
namespace EvneRel
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using System.IO;
    using Excel = Microsoft.Office.Interop.Excel;

    public partial class frmBulkTT : Form
    {
        #region Private Method
        /// <summary>
        /// Create ExcelReportHeader
        /// </summary>
        /// <param name="_title">string</param>
        /// <param name="_lastrow">Int</param>
        /// <param name="_message">string</param>
        /// <returns>Bool</returns>
        private bool ExcelReportHeader(string _title, int _lastrow, out string _message)
        {
            _message = "Success";
            // The standard font is set before the try block, so a failure here propagates to the
            // caller instead of coming back through _message.
            xlsApp.StandardFont = "Arial";
            xlsApp.StandardFontSize = 11;

            try
            {
                // The "@" format makes these columns text, so values such as codes with leading
                // zeros are kept as typed rather than turned into numbers.
                this.thisSheet.Columns["A"].NumberFormat = "@";
                this.thisSheet.Columns["B"].NumberFormat = "@";
                this.thisSheet.Columns["C"].NumberFormat = "@";
                this.thisSheet.Columns["D"].NumberFormat = "@";
                this.thisSheet.Columns["E"].NumberFormat = "@";
                this.thisSheet.Columns["F"].NumberFormat = "@";
                this.thisSheet.Columns["G"].NumberFormat = "@";
                this.thisSheet.Columns["H"].NumberFormat = "@";
                this.thisSheet.Columns["I"].NumberFormat = "@";
                this.thisSheet.Columns["J"].NumberFormat = "@";
                this.thisSheet.Columns["K"].NumberFormat = "@";
                this.thisSheet.Columns["L"].NumberFormat = "@";
                this.thisSheet.Columns["M"].NumberFormat = "@";
                this.thisSheet.Columns["N"].NumberFormat = "@";
                this.thisSheet.Columns["P"].NumberFormat = "@";

                // This blanks column A for rows 1 up to _lastrow - 1; for example, _lastrow = 8
                // clears rows 1 to 7 and leaves row 8 untouched.
                for (int i = 1; i < _lastrow; i++)
                {
                    this.thisSheet.Cells[i, 1] = string.Empty;
                }

                // Write Image into each excel Report
                this.thisSheet.Shapes.AddPicture(Path.Combine(System.Windows.Forms.Application.StartupPath, "Resources\\" + "ATT00287.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 0, 0, 165, 46);
                this.thisSheet.Shapes.AddPicture(Path.Combine(System.Windows.Forms.Application.StartupPath, "Resources\\" + "ATT00290.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 150, 0, 207, 42);
                // Formatting is applied to cells K2 and K3 before their values are written; the
                // title passed in lands in K3.
                this.thisSheet.Cells[2, 11].Font.Bold = true;
                this.thisSheet.Cells[2, 11].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                this.thisSheet.Cells[2, 11] = "CALDANO BizConverter";
                this.thisSheet.Cells[3, 11].Font.Bold = true;
                this.thisSheet.Cells[3, 11].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                this.thisSheet.Cells[3, 11] = _title;

                // Draw Border At Row 7
                Excel.Range borderRange = this.thisSheet.get_Range("A7", "P7");
                Excel.Borders borders = borderRange.Borders;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = "2";

                return true;
            }
            catch (Exception ex)
            {
                _message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Create Output File
        /// </summary>
        /// <param name="_outputpath">string</param>
        /// <param name="_filename">string</param>
        /// <param name="_header">string</param>
        /// <param name="_detail">StringBuilder</param>
        /// <param name="_footer">string</param>
        /// <param name="_message">string  out</param>
        /// <returns>Bool</returns>
        private bool CreateOutputFile(string _outputpath, string _filename, string _header, StringBuilder _detail, string _footer, out string _message)
        {
            _message = "success";
            string filetype = ".txt";
            try
            {
                // Creating the folder happens inside the try, so an invalid or inaccessible path
                // returns false with its message.
                if (!Directory.Exists(_outputpath))
                {
                    Directory.CreateDirectory(_outputpath);
                }

                // The path is joined by plain concatenation, so "out" and "batch" give
                // "out\batch.txt"; passing false for append overwrites any existing file with that
                // name.
                using (StreamWriter sw = new StreamWriter(_outputpath + "\\" + _filename + filetype, false))
                {
                    // Header and footer are written with WriteLine, so each ends with a line
                    // break, while the detail is written as it stands and must carry its own line
                    // breaks.
                    if (_header != null)
                    {
                        sw.WriteLine(_header);
                    }

                    if (_detail != null)
                    {
                        sw.Write(_detail.ToString());
                    }

                    if (_footer != null)
                    {
                        sw.WriteLine(_footer);
                    }

                    sw.Flush();
                }

                return true;
            }
            catch (Exception ex)
            {
                _message = ex.Message;
                return false;
            }
        }

        private List<String> GetCompanyCode()
        {
            /*Get Company CODE*/
            List<string> tempReturn = new List<string>();
            // The selected item is expected to read like "Name (Code)"; the text before the last "
            // (" is used as the company name.
            string selectedText = comboCompanyCode.SelectedItem.ToString();
            string companyName = selectedText.Substring(0, selectedText.LastIndexOf(" ("));

            if (!string.IsNullOrEmpty(companyName))
            {
                try
                {
                    // The name is escaped with SQLEncode because it is embedded in a quoted
                    // DataTable.Select filter.
                    DataRow[] dr = dtCompany.Select("COMPNAME = '" + this.SQLEncode(companyName) + "'");
                    if (dr.Length > 0)
                    {
                        foreach (DataRow drv in dr)
                        {
                            // The list is recreated for every matching row, so when several rows
                            // share the name the result holds the columns of the last one.
                            tempReturn = new List<string>();
                            for (int i = 0; i < dtCompany.Columns.Count; i++)
                            {
                                tempReturn.Add(drv[i].ToString());                               
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    /*Error Message*/
                    MessageBox.Show(ex.Message);
                }
            }
            // On no match or a caught error the returned list is empty.
            return tempReturn;
        }

        /// <summary>
        /// Makes the status label visible, since it may be hidden, and shows the message in it.
        /// </summary>
        private void ShowStatus(string _message)
        {
            lblStatus.Visible = true;
            lblStatus.Text = _message;
        }
        /// <summary>
        /// Each listed character is replaced in turn; "a/b:c" with '/' and ':' and '_' gives
        /// "a_b_c". Null or empty input is returned unchanged.
        /// </summary>
        private string ReplaceSpecialCharacter(string _val, char[] _oldchars, char _newchar)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                if (_oldchars.Length > 0)
                {
                    foreach (char c in _oldchars)
                    {
                        _val = _val.Replace(c, _newchar);
                    }
                }
            }

            return _val;
        }
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted filter literal; "O'Neil"
        /// becomes "O''Neil".
        /// </summary>
        private string SQLEncode(string _val)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                return _val.Replace("'", "''");
            }

            return _val;
        }
        /// <summary>
        /// Doubles ampersands so a WinForms label shows them literally instead of treating them as
        /// mnemonic markers; "R&amp;D" becomes "R&amp;&amp;D".
        /// </summary>
        private string UIEncode(string _val)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                return _val.Replace("&", "&&");
            }

            return _val;
        }

        #endregion
    }
}
