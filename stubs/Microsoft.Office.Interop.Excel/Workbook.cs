// Stands in for Excel's interop assembly (Excel is a host program that is not here): a workbook and its sheets,
// held as an NPOI workbook.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>The workbook members the callers reach through a cast to _Workbook.</summary>
    public interface _Workbook
    {
        void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null);
    }

    /// <summary>An open workbook.</summary>
    public class Workbook : _Workbook
    {
        internal readonly IWorkbook book;
        readonly Workbooks owner;
        string path;
        readonly Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();

        internal Workbook(Workbooks owner, IWorkbook book, string path)
        {
            this.owner = owner;
            this.book = book;
            this.path = path;
            Worksheets = new Sheets(this);
        }

        public Sheets Worksheets { get; private set; }

        /// <summary>Writes the workbook back to the file it was opened from or last saved as.</summary>
        public void Save()
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                book.Write(fs);
        }

        /// <summary>Writes the workbook to Filename, overwriting it (Excel's answer with DisplayAlerts off);
        /// xlWorkbookNormal or an .xls name needs the .xls format, another name the .xlsx format.</summary>
        public void SaveAs(object Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, object AccessMode = null, object ConflictResolution = null,
            object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            string name = Filename.ToString();
            bool xls = FileFormat is XlFileFormat || name.EndsWith(".xls", StringComparison.OrdinalIgnoreCase);
            if (xls != book is HSSFWorkbook)
                throw new NotSupportedException("The stand-in cannot change a workbook between the .xls and .xlsx formats.");
            path = name;
            Save();
        }

        /// <summary>Closes the workbook without saving.</summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            owner.open.Remove(this);
            book.Close();
        }

        /// <summary>The style that is <paramref name="old"/> with one change, made once per (style, change) pair.</summary>
        internal ICellStyle Restyle(ICellStyle old, string key, Action<ICellStyle> change)
        {
            ICellStyle style;
            key = old.Index + "|" + key;
            if (!styles.TryGetValue(key, out style))
            {
                style = book.CreateCellStyle();
                style.CloneStyleFrom(old);
                change(style);
                styles[key] = style;
            }
            return style;
        }
    }

    /// <summary>The sheets of a workbook, counted from 1 or found by name.</summary>
    public class Sheets : IEnumerable
    {
        readonly List<Worksheet> list = new List<Worksheet>();

        internal Sheets(Workbook wb)
        {
            for (int i = 0; i < wb.book.NumberOfSheets; i++) list.Add(new Worksheet(wb, wb.book.GetSheetAt(i)));
        }

        /// <summary>The sheet by 1-based number or by name (any case); Excel's COM error when there is none.</summary>
        [IndexerName("_Default")]
        public dynamic this[object Index]
        {
            get
            {
                foreach (Worksheet ws in list)
                    if (Index is string ? string.Equals(ws.Name, (string)Index, StringComparison.OrdinalIgnoreCase)
                                        : list.IndexOf(ws) + 1 == Convert.ToInt32(Index))
                        return ws;
                throw new COMException("Invalid index. (Exception from HRESULT: 0x8002000B (DISP_E_BADINDEX))", unchecked((int)0x8002000B));
            }
        }

        public object get_Item(object Index) { return this[Index]; }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }
}
