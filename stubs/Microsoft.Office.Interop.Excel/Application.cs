// Stands in for Excel's interop assembly (Excel is a host program that is not here): the application and its
// workbooks, read and written through NPOI.
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>Excel itself; there is no window, so Visible, DisplayAlerts and the standard font only hold values.</summary>
    public class Application
    {
        public Application() { Workbooks = new Workbooks(); }

        public Workbooks Workbooks { get; private set; }
        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        /// <summary>As in Excel, a new standard font takes effect only after a restart, so it changes no open workbook.</summary>
        public string StandardFont { get; set; }
        public double StandardFontSize { get; set; }

        /// <summary>Closes every workbook without saving.</summary>
        public void Quit() { Workbooks.Close(); }
    }

    /// <summary>The open workbooks.</summary>
    public class Workbooks
    {
        internal readonly List<Workbook> open = new List<Workbook>();

        /// <summary>Reads an .xls or .xlsx file; the other arguments are accepted and not used.</summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
            object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
            object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            IWorkbook book;
            using (FileStream fs = new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                book = WorkbookFactory.Create(fs);
            return Keep(new Workbook(this, book, Filename));
        }

        /// <summary>A new workbook with one sheet, "Sheet1" (kept in the .xls format).</summary>
        public Workbook Add(object Template = null)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            book.CreateSheet("Sheet1");
            return Keep(new Workbook(this, book, null));
        }

        /// <summary>Closes every workbook without saving.</summary>
        public void Close()
        {
            foreach (Workbook wb in open.ToArray()) wb.Close();
        }

        Workbook Keep(Workbook wb)
        {
            open.Add(wb);
            return wb;
        }
    }
}
