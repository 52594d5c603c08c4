/*
 * Writes a fixed header into the Excel worksheet held in the form's shared thisSheet field before
 * report rows are written. It sets the application-wide standard font on xlsApp, formats most
 * columns as text, places two logo images, writes a caption and the given title, and draws a line
 * under row 7. Failures inside the try are reported through the bool result and the out message
 * instead of being thrown.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;


namespace EvneRel
{
    public partial class frmStatutory : Form
    {
        #region Common Function
        /// <summary>
        /// Returns true with _message "Success", or false with the exception's message; xlsApp and
        /// thisSheet must already be set, and the font lines run outside the try, so errors there
        /// propagate to the caller.
        /// </summary>
        private bool ExcelReportHeader(string _title, out string _message)
        {
            _message = "Success";
            xlsApp.StandardFont = "Arial";
            xlsApp.StandardFontSize = 11;

            try
            {
                // Text format "@" stops Excel from reinterpreting later values, such as dropping
                // leading zeros or turning codes into dates; it is applied to columns A through N
                // and P.
                thisSheet.Columns["A", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["B", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["C", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["D", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["E", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["F", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["G", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["H", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["I", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["J", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["K", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["L", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["M", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["N", Type.Missing].NumberFormat = "@";
                thisSheet.Columns["P", Type.Missing].NumberFormat = "@";

                // Blanks A1 through A12, since i runs from 1 to 12.
                for (int i = 1; i < 13; i++)
                {
                    thisSheet.Cells[i, 1] = string.Empty;
                }

                // The images are embedded in the workbook rather than linked; this one sits at the
                // top-left corner, 165 by 46 points.
                thisSheet.Shapes.AddPicture(Path.Combine(Application.StartupPath, @"Resources\ATT00287.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, (float)0, (float)0, (float)165, (float)46);
                // Placed 150 points from the left edge, 207 by 42 points.
                thisSheet.Shapes.AddPicture(Path.Combine(Application.StartupPath, @"Resources\ATT00290.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, (float)150, (float)0, (float)207, (float)42);

                // Column 11 is K: a bold, right-aligned caption in K2, with the title below it in
                // K3.
                thisSheet.Cells[2, 11].Font.Bold = true;
                thisSheet.Cells[2, 11].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[2, 11] = "CALDANO BizConverter";


                thisSheet.Cells[3, 11].Font.Bold = true;
                thisSheet.Cells[3, 11].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[3, 11] = _title;

                Microsoft.Office.Interop.Excel.Range _range;
                // A continuous bottom edge across A7:P7 separates the header rows from the report
                // data that follows.
                _range = thisSheet.get_Range("A7", "P7");
                Microsoft.Office.Interop.Excel.Borders _borders = _range.Borders;
                _borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                _borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = "2";

                return true;
            }
            catch (Exception ex)
            {
                _message = ex.Message;
                return false;
            }
        }
        #endregion
    }
}
