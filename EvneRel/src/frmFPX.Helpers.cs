/*
 * Helper routines for the form that build report output and clean up text. One formats the header
 * of an Excel worksheet through the form's shared xlsApp and thisSheet objects, so those must
 * already point at an open application and sheet. Another writes a header, a detail body and a
 * footer to a flat text file. The remaining helpers look up the selected company's row in
 * dtCompany and escape or replace characters in strings for filter expressions and on-screen
 * labels.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmFPX : Form
    {
        #region Utils

        /// <summary>
        /// Returns false with the exception text in _message when any sheet call fails. The font
        /// defaults are set outside the try, so a failure there is not turned into a false result.
        /// </summary>
        private bool ExcelReportHeader(string _title, int _lastrow, out string _message)
        {
            _message = "Success";

            xlsApp.StandardFont = "Arial";
            xlsApp.StandardFontSize = 11;

            try
            {
                // Text format ("@") makes Excel keep values written into these columns as typed,
                // without turning them into numbers or dates.
                thisSheet.Columns["A"].NumberFormat = "@";
                thisSheet.Columns["B"].NumberFormat = "@";
                thisSheet.Columns["C"].NumberFormat = "@";
                thisSheet.Columns["D"].NumberFormat = "@";
                thisSheet.Columns["E"].NumberFormat = "@";
                thisSheet.Columns["F"].NumberFormat = "@";
                thisSheet.Columns["G"].NumberFormat = "@";
                thisSheet.Columns["H"].NumberFormat = "@";
                thisSheet.Columns["I"].NumberFormat = "@";
                thisSheet.Columns["J"].NumberFormat = "@";
                thisSheet.Columns["K"].NumberFormat = "@";
                thisSheet.Columns["L"].NumberFormat = "@";
                thisSheet.Columns["M"].NumberFormat = "@";
                thisSheet.Columns["N"].NumberFormat = "@";
                thisSheet.Columns["P"].NumberFormat = "@";

                // Blanks column A of rows 1 to _lastrow - 1; with _lastrow = 7, cells A1 to A6 are
                // cleared.
                for (int r = 1; r < _lastrow; r++)
                {
                    thisSheet.Cells[r, 1] = string.Empty;
                }

                // The two pictures sit side by side along the top edge, with position and size
                // given in points.
                thisSheet.Shapes.AddPicture(Path.Combine(System.Windows.Forms.Application.StartupPath, "Resources\\ATT00287.gif"), MsoTriState.msoFalse, MsoTriState.msoCTrue, 0, 0, 165, 46);
                thisSheet.Shapes.AddPicture(Path.Combine(System.Windows.Forms.Application.StartupPath, "Resources\\ATT00290.gif"), MsoTriState.msoFalse, MsoTriState.msoCTrue, 150, 0, 207, 42);

                thisSheet.Cells[2, 11].Font.Bold = true;
                thisSheet.Cells[2, 11].HorizontalAlignment = XlHAlign.xlHAlignRight;
                thisSheet.Cells[2, 11] = "CALDANO BizConverter";

                thisSheet.Cells[3, 11].Font.Bold = true;
                thisSheet.Cells[3, 11].HorizontalAlignment = XlHAlign.xlHAlignRight;
                thisSheet.Cells[3, 11] = _title;

                // The bottom border of A7:P7 draws a rule under the header block.
                Range rng = thisSheet.get_Range("A7", "P7");
                Borders borders = rng.Borders;

                borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                borders[XlBordersIndex.xlEdgeBottom].Weight = "2";

                return true;
            }
            catch (Exception ex)
            {
                _message = ex.Message;
                return false;
            }
        }

        private bool CreateOutputFile(string _outputpath, string _filename, string _header, StringBuilder _detail, string _footer, out string _message)
        {
            // The directory is created outside the try, so an error here reaches the caller as an
            // exception and not as a false result.
            if (!Directory.Exists(_outputpath))
            {
                Directory.CreateDirectory(_outputpath);
            }

            _message = "success";
            string ext = ".dat";

            try
            {
                // The file lands under _outputpath with a ".dat" extension and overwrites any
                // existing file.
                using (StreamWriter sw = new StreamWriter(_outputpath + "\\" + _filename + ext, false))
                {
                    // The header and footer are written with WriteLine, but the detail is written
                    // as-is, so the builder must supply its own line breaks.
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

        /// <summary>
        /// The company name is the text before the last " (" of the selected combo item; "Name
        /// (X1)" gives "Name". If the selected text has no " (", Substring throws, and that call is
        /// outside the try.
        /// </summary>
        private List<string> GetCompanyCode()
        {
            List<string> listCompany = new List<string>();

            string selectedText = comboCompanyCode.SelectedItem.ToString();
            string compName = selectedText.Substring(0, selectedText.LastIndexOf(" ("));

            if (!string.IsNullOrEmpty(compName))
            {
                try
                {
                    DataRow[] dr = dtCompany.Select("COMPNAME = '" + this.SQLEncode(compName) + "'");

                    if (dr.Length > 0)
                    {
                        foreach (DataRow row in dr)
                        {
                            // The list is rebuilt for each matching row, so when several rows
                            // match, only the last row's column values are returned.
                            listCompany = new List<string>();

                            for (int i = 0; i < dtCompany.Columns.Count; i++)
                            {
                                listCompany.Add(row[i].ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            return listCompany;
        }

        /// <summary>
        /// The replacements run one character at a time; "a/b\c" with '/' and '\' mapped to '_'
        /// becomes "a_b_c". A null or empty value comes back unchanged.
        /// </summary>
        private string ReplaceSpecialCharacter(string _val, char[] _oldchars, char _newchar)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                if (_oldchars.Length > 0)
                {
                    foreach (char oldChar in _oldchars)
                    {
                        _val = _val.Replace(oldChar, _newchar);
                    }
                }
            }

            return _val;
        }

        /// <summary>
        /// Doubling single quotes keeps a name such as O'Neil inside the quoted literal of a
        /// DataTable.Select filter.
        /// </summary>
        private string SQLEncode(string _val)
        {
            return (!string.IsNullOrEmpty(_val)) ? _val.Replace("'", "''") : _val;
        }

        /// <summary>
        /// Windows Forms reads a single '&amp;' as a mnemonic marker, so doubling it makes a
        /// literal ampersand appear in labels.
        /// </summary>
        private string UIEncode(string _val)
        {
            return (!string.IsNullOrEmpty(_val)) ? _val.Replace("&", "&&") : _val;
        }

        #endregion Utils
    }
}
