/*
 * Helpers for the form's report output: one writes a branded header onto the worksheet held in
 * thisSheet, one writes header, body and footer text to a .txt file, and small string helpers
 * prepare values for DataTable filters and on-screen labels. The Excel and file helpers report
 * failure through a bool result plus an out message instead of throwing. GetCompanyCode reads the
 * combo box selection and looks it up in dtCompany, using SQLEncode to quote the name.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

using System.IO;

namespace EvneRel
{
    public partial class frmOSPOS : Form
    {
        /// <summary>
        /// Relies on the xlsApp and thisSheet fields already pointing to an open workbook and
        /// sheet. It sets text format on the columns, clears column A, then places two logos, two
        /// right-aligned titles in column K and a bottom border under row 7.
        /// </summary>
        bool ExcelReportHeader(string _title, int _lastrow, out string _message)
        {
            _message = "Success";

            // These Application-level font settings are assigned before the try, so an error here
            // is not caught into _message.
            xlsApp.StandardFont = "Arial";
            xlsApp.StandardFontSize = 11;

            try
            {
                // The "@" format makes Excel keep values written later as text, so entries such as
                // codes with leading zeros are not turned into numbers.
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

                // The bound is exclusive, so with _lastrow = 5 only rows 1 to 4 of column A are
                // cleared.
                for (int i = 1; i < _lastrow; i++)
                {
                    thisSheet.Cells[i, 1] = string.Empty;
                }

                //Insert Picture to Excel using Interop.
                thisSheet.Shapes.AddPicture(Path.Combine(Application.StartupPath, @"Resources\ATT00287.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 0, 0, 165, 46);
                thisSheet.Shapes.AddPicture(Path.Combine(Application.StartupPath, @"Resources\ATT00290.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 150, 0, 207, 42);

                thisSheet.Cells[2, 11].Font.Bold = true;
                thisSheet.Cells[2, 11].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[2, 11] = "CALDANO BizConverter";

                thisSheet.Cells[3, 11].Font.Bold = true;
                thisSheet.Cells[3, 11].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[3, 11] = _title;

                // A continuous bottom edge across A7:P7 marks the line between the header block
                // and the rows below it.
                Excel.Range aRange = thisSheet.get_Range("A7", "P7");
                Excel.Borders aBorders = aRange.Borders;
                aBorders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                aBorders[Excel.XlBordersIndex.xlEdgeBottom].Weight = "2";

                return true;
            }
            catch (Exception ex)
            {
                _message = ex.Message;
                return false;
            }

        }
        /// <summary>
        /// Writes to _outputpath\_filename.txt and replaces any existing file. The directory is
        /// created before the try, so an error there is thrown to the caller rather than returned
        /// in _message.
        /// </summary>
        bool CreateOutputFile(string _outputpath, string _filename, string _header, StringBuilder _detail, string _footer, out string _message)
        {
            if (!Directory.Exists(_outputpath))
            {
                Directory.CreateDirectory(_outputpath);
            }
            _message = "success";
            string extension = ".txt";
            try
            {
                using (StreamWriter outputFile = new StreamWriter(_outputpath + "\\" + _filename + extension, false))
                {
                    if (_header != null)
                    {
                        // Header and footer each end with a line break, while the detail text is
                        // written exactly as built, so its lines must already carry their own
                        // breaks. A null part is simply left out.
                        outputFile.WriteLine(_header);
                    }

                    if (_detail != null)
                    {
                        outputFile.Write(_detail.ToString());
                    }

                    if (_footer != null)
                    {
                        outputFile.WriteLine(_footer);
                    }
                    
                    outputFile.Flush();
                }

                return true;
            }
            catch (Exception ex)
            {
                _message = ex.Message;
                return false;
            }
        }

        #region Global Functions
        /// <summary>
        /// The combo item is expected to contain " (" and the sponsor name is the text before the
        /// last one, so "Acme (01)" gives "Acme". The result holds every column value of a matching
        /// dtCompany row, as text.
        /// </summary>
        List<string> GetCompanyCode()
        {
            List<string> codes = new List<string>();
            string selectedItem = comboCompanyCode.SelectedItem.ToString();
            string sponsorName = selectedItem.Substring(0, selectedItem.LastIndexOf(" ("));
            if (!string.IsNullOrEmpty(sponsorName))
            {
                try
                {
                    DataRow[] dr = dtCompany.Select("SPONNAME = '" + SQLEncode(sponsorName) + "'");
                    if (dr.Length > 0)
                    {
                        foreach (DataRow row in dr)
                        {
                            // The list is recreated for each match, so when several rows share the
                            // name only the last row's values are returned. With no match the list
                            // stays empty.
                            codes = new List<string>();
                            for (int y = 0; y < dtCompany.Columns.Count; y++)
                            {
                                codes.Add(row[y].ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }
            return codes;
        }

        /// <summary>
        /// Each listed character is replaced in turn, by a space if no replacement is given. Null
        /// or empty input comes back unchanged.
        /// </summary>
        string ReplaceSpecialCharacter(string _val, char[] _oldchars, char _newchar = ' ')
        {
            if (!string.IsNullOrEmpty(_val))
            {
                if (_oldchars.Length > 0)
                {
                    foreach (char _oldchar in _oldchars)
                    {
                        _val = _val.Replace(_oldchar, _newchar);
                    }
                }
            }
            return _val;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted literal in a DataTable.Select
        /// filter, as in O'Neil becoming O''Neil.
        /// </summary>
        string SQLEncode(string _val)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                return _val.Replace("'", "''");
            }
            else
            {
                return _val;
            }
        }

        /// <summary>
        /// WinForms treats a single &amp; in control text as a mnemonic marker, so doubling it
        /// shows a literal ampersand: "R&amp;D" becomes "R&amp;&amp;D".
        /// </summary>
        string UIEncode(string _val)
        {
            if (!string.IsNullOrEmpty(_val))
            {
                return _val.Replace("&", "&" + "&");
            }
            else
            {
                return _val;
            }
        }
        #endregion
    }
}
