/*
 * Builds the output of the direct debit form. ExcelReportHeader prepares the worksheet in the
 * xlsApp and thisSheet fields as a report: text-formatted columns, a cleared column A, two logos,
 * a label and title, and a border under row 7. CreateOutputFile writes header, detail and footer
 * text to a .txt file. Both helpers catch exceptions and report them through a bool result and an
 * out message instead of throwing. ExcelReportHeader needs xlsApp and thisSheet to be set before
 * it is called.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmDirectDebit : Form
    {
        private bool ExcelReportHeader(string _title, int _lastrow, out string _message)
        {
            // Stays "Success" unless a step throws, in which case it holds the exception text, so
            // callers should check the bool result.
            _message = "Success";

            // These two lines run outside the try, so a failure here reaches the caller as an
            // exception rather than as a false result.
            this.xlsApp.StandardFont = "Arial";
            this.xlsApp.StandardFontSize = 11;

            try
            {
                // "@" is Excel's text format, so values written later to these columns are kept as
                // typed, such as leading zeros.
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

                //delete the unwanted data which is the file to upload in excel 
                for (int i = 1; i < _lastrow; i++)
                {
                    // Blanks column A for rows 1 to _lastrow - 1; for example, _lastrow 5 clears
                    // A1 through A4, and 1 or less clears nothing.
                    this.thisSheet.Cells[i, 1] = string.Empty;
                }

                //for logo
                this.thisSheet.Shapes.AddPicture(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Resources\ATT00287.gif"),
                    Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 0, 0, 165, 46);

                // Sizes and positions are in points; the second picture starts 150 points from the
                // left edge.
                this.thisSheet.Shapes.AddPicture(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Resources\ATT00290.gif"),
                    Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 150, 0, 207, 42);

                // Bold and right alignment are set first, then the label and title are written to
                // column K, rows 2 and 3.
                this.thisSheet.Cells[2, 11].Font.Bold = true;
                this.thisSheet.Cells[2, 11].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                this.thisSheet.Cells[2, 11] = "CALDANO BizConverter";

                this.thisSheet.Cells[3, 11].Font.Bold = true;
                this.thisSheet.Cells[3, 11].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                this.thisSheet.Cells[3, 11] = _title;

                // The bottom edge of A7:P7 marks where the header block ends.
                var borders = this.thisSheet.get_Range("A7", "P7").Borders;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = "2";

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
            // This runs outside the try, so a directory error propagates to the caller instead of
            // returning false.
            if (Directory.Exists(_outputpath) == false)
            {
                Directory.CreateDirectory(_outputpath);
            }

            _message = "success";
            string format = ".txt";

            try
            {
                // The file is opened in _outputpath, the directory ensured above. Passing false
                // overwrites any existing file of that name.
                using (StreamWriter sw = new StreamWriter(_outputpath + "\\" + _filename + format, false))
                {
                    // A null part is skipped; header and footer get a line terminator, but detail
                    // is written as is, so it must carry its own line breaks.
                    if (_header != null) { sw.WriteLine(_header); }
                    if (_detail != null) { sw.Write(_detail.ToString()); }
                    if (_footer != null) { sw.WriteLine(_footer); }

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

        private void cmdClose_Click(object sender, EventArgs e)
        {
            // A new main page is opened each time as a maximized MDI child of this form's parent,
            // without its window buttons; this form itself is not closed here.
            frmMainPage mainPage = new frmMainPage();

            //To ensure only 1 pop-up will be displayed
            frmMenu.frmLoaded = mainPage.Name.ToLower();
            mainPage.MdiParent = this.MdiParent;
            mainPage.ControlBox = false;
            mainPage.MaximizeBox = false;
            mainPage.MinimizeBox = false;
            mainPage.WindowState = FormWindowState.Maximized;
            mainPage.Show();
        }

        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit dispose, not from the finalizer path.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
