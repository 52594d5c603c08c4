/*
 * Lays out the top of the Excel report sheet held in the form's shared xlsApp and thisSheet
 * fields. It sets the default font, formats columns A to H as text with fixed widths, blanks
 * column A above lastrow, places two images from the Resources folder, writes two bold
 * right-aligned titles in column H and underlines row 3. Both fields must already refer to an open
 * sheet before the call. Errors inside the try come back as false plus message, so callers check
 * the result rather than catch.
 */
namespace EvneRel
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Excel = Microsoft.Office.Interop.Excel;

    public partial class frmBillPayment : Form
    {
        #region Excel Report Layout

        private bool ExcelReportHeader(string title, int lastrow, out string message)
        {
            // Preset so the out parameter holds a value on the success path.
            message = "Success";
            // These font settings run outside the try, so a failure here reaches the caller
            // instead of returning false.
            xlsApp.StandardFont = "Arial";
            xlsApp.StandardFontSize = 11;

            try
            {
                //setup column format and width
                thisSheet.Columns["A"].NumberFormat = "@";
                // The "@" format makes Excel keep entries as typed rather than converting them to
                // numbers or dates.
                thisSheet.Columns["A"].ColumnWidth = 30;
                thisSheet.Columns["B"].NumberFormat = "@";
                thisSheet.Columns["B"].ColumnWidth = 20;
                thisSheet.Columns["C"].NumberFormat = "@";
                thisSheet.Columns["C"].ColumnWidth = 20;
                thisSheet.Columns["D"].NumberFormat = "@";
                thisSheet.Columns["D"].ColumnWidth = 20;
                thisSheet.Columns["E"].NumberFormat = "@";
                thisSheet.Columns["E"].ColumnWidth = 20;
                thisSheet.Columns["F"].NumberFormat = "@";
                thisSheet.Columns["F"].ColumnWidth = 20;
                thisSheet.Columns["G"].NumberFormat = "@";
                thisSheet.Columns["G"].ColumnWidth = 20;
                thisSheet.Columns["H"].NumberFormat = "@";
                thisSheet.Columns["H"].ColumnWidth = 20;

                //Delete Row 1 Onwards
                for (int x = 1; x < lastrow; x++)
                {
                    // The loop stops before lastrow, so lastrow 5 clears rows 1 to 4, and only
                    // column A is cleared.
                    thisSheet.Cells[x, 1] = string.Empty;
                }

                thisSheet.Shapes.AddPicture(System.IO.Path.Combine(Application.StartupPath, "Resources\\ATT00287.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue,
            0, 0, 165, 46);

                // Positions are in points from the sheet's top-left corner. This image starts at
                // 150, which is inside the first image's width of 165.
                thisSheet.Shapes.AddPicture(System.IO.Path.Combine(Application.StartupPath, "Resources\\ATT00290.gif"), Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue,
        150, 0, 207, 42);

                // Title CALDANO
                thisSheet.Cells[2, 8].Font.Bold = true;
                thisSheet.Cells[2, 8].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[2, 8] = "CALDANO BizConverter";

                // Title Payment
                thisSheet.Cells[3, 8].Font.Bold = true;
                thisSheet.Cells[3, 8].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                thisSheet.Cells[3, 8] = title;

                Excel.Range r3 = thisSheet.get_Range("A3", "H3");
                Excel.Borders b3 = r3.Borders;

                // The bottom edge of A3:H3 draws one rule under the title row, across the
                // formatted columns.
                b3[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                b3[Excel.XlBordersIndex.xlEdgeBottom].Weight = "2";

                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }
        #endregion
    }
}
