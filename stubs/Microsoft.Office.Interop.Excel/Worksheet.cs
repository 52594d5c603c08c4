// Stands in for Excel's interop assembly (Excel is a host program that is not here): a worksheet and its pictures,
// held as an NPOI sheet.
using System;
using System.Drawing.Imaging;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS;
using NPOI.SS.UserModel;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>The worksheet members the callers reach through a cast to _Worksheet.</summary>
    public interface _Worksheet
    {
        void Protect(object Password = null, object DrawingObjects = null, object Contents = null, object Scenarios = null,
            object UserInterfaceOnly = null, object AllowFormattingCells = null, object AllowFormattingColumns = null,
            object AllowFormattingRows = null, object AllowInsertingColumns = null, object AllowInsertingRows = null,
            object AllowInsertingHyperlinks = null, object AllowDeletingColumns = null, object AllowDeletingRows = null,
            object AllowSorting = null, object AllowFiltering = null, object AllowUsingPivotTables = null);
    }

    /// <summary>A worksheet; its ranges count rows and columns from 1.</summary>
    public class Worksheet : _Worksheet
    {
        internal readonly Workbook wb;
        internal readonly ISheet sheet;

        internal Worksheet(Workbook wb, ISheet sheet)
        {
            this.wb = wb;
            this.sheet = sheet;
            Shapes = new Shapes(this);
        }

        public string Name { get { return sheet.SheetName; } }

        public Shapes Shapes { get; private set; }

        /// <summary>From the first to the last row and column that hold a value or a format of their own, as in Excel:
        /// a blank cell in its column's plain format (a cell set to "") does not count.</summary>
        public Range UsedRange
        {
            get
            {
                int top = 0, left = 0, rows = 1, cols = 1;
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null) continue;
                    foreach (ICell cell in row)
                    {
                        ICellStyle plain = sheet.GetColumnStyle(cell.ColumnIndex);
                        if (cell.CellType == CellType.Blank && cell.CellStyle.Index == (plain != null ? plain.Index : wb.book is HSSFWorkbook ? 15 : 0)) continue;
                        if (top == 0) top = r + 1;
                        rows = r + 1;
                        left = left == 0 ? cell.ColumnIndex + 1 : Math.Min(left, cell.ColumnIndex + 1);
                        cols = Math.Max(cols, cell.ColumnIndex + 1);
                    }
                }
                return top == 0 ? new Range(this, 1, 1, 1, 1, RangeKind.Cells) : new Range(this, top, left, rows, cols, RangeKind.Cells);
            }
        }

        /// <summary>Every cell of the sheet.</summary>
        public Range Cells { get { return Whole(RangeKind.Cells); } }

        /// <summary>Every column of the sheet; Columns[n] or Columns["A"] is one column.</summary>
        public Range Columns { get { return Whole(RangeKind.Columns); } }

        /// <summary>The whole sheet, indexed by addresses: Range["A7", "P7"], Range["A1:B2"].</summary>
        public Range Range { get { return Whole(RangeKind.Address); } }

        public Range get_Range(object Cell1, object Cell2 = null) { return Range[Cell1, Cell2]; }

        /// <summary>Protects the sheet with the password; the other arguments are accepted and not used.</summary>
        public void Protect(object Password = null, object DrawingObjects = null, object Contents = null, object Scenarios = null,
            object UserInterfaceOnly = null, object AllowFormattingCells = null, object AllowFormattingColumns = null,
            object AllowFormattingRows = null, object AllowInsertingColumns = null, object AllowInsertingRows = null,
            object AllowInsertingHyperlinks = null, object AllowDeletingColumns = null, object AllowDeletingRows = null,
            object AllowSorting = null, object AllowFiltering = null, object AllowUsingPivotTables = null)
        {
            sheet.ProtectSheet(Password is string ? (string)Password : "");
        }

        Range Whole(RangeKind kind)
        {
            SpreadsheetVersion v = wb.book is HSSFWorkbook ? SpreadsheetVersion.EXCEL97 : SpreadsheetVersion.EXCEL2007;
            return new Range(this, 1, 1, v.MaxRows, v.MaxColumns, kind);
        }
    }

    /// <summary>The pictures of a worksheet.</summary>
    public class Shapes
    {
        readonly Worksheet ws;

        internal Shapes(Worksheet ws) { this.ws = ws; }

        /// <summary>Embeds the picture file at Left/Top with Width/Height, all in points; a picture that is neither PNG nor
        /// JPEG (the GIF logos) is embedded as PNG, since the workbook formats take no GIF.</summary>
        public void AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
        {
            byte[] data = File.ReadAllBytes(Filename);
            PictureType type = PictureType.PNG;
            if (data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8) type = PictureType.JPEG;
            else if (!(data.Length > 1 && data[0] == 0x89 && data[1] == 0x50))
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(new MemoryStream(data)))
                using (MemoryStream png = new MemoryStream())
                {
                    img.Save(png, ImageFormat.Png);
                    data = png.ToArray();
                }
            int index = ws.wb.book.AddPicture(data, type);
            IClientAnchor a = ws.wb.book.GetCreationHelper().CreateClientAnchor();
            int i, d;
            Place(Left, true, out i, out d); a.Col1 = i; a.Dx1 = d;
            Place(Left + Width, true, out i, out d); a.Col2 = i; a.Dx2 = d;
            Place(Top, false, out i, out d); a.Row1 = i; a.Dy1 = d;
            Place(Top + Height, false, out i, out d); a.Row2 = i; a.Dy2 = d;
            (ws.sheet.DrawingPatriarch ?? ws.sheet.CreateDrawingPatriarch()).CreatePicture(a, index);
        }

        /// <summary>The 0-based column (or row) where <paramref name="points"/> falls, and the offset into it in the
        /// anchor's units (1/1024 of the column and 1/256 of the row in .xls, EMU in .xlsx).</summary>
        void Place(float points, bool column, out int index, out int offset)
        {
            for (index = 0; ; index++)
            {
                IRow row = column ? null : ws.sheet.GetRow(index);
                float size = column ? (float)ws.sheet.GetColumnWidthInPixels(index) * 0.75f
                                    : row != null ? row.HeightInPoints : (float)ws.sheet.DefaultRowHeightInPoints;
                if (points < size)
                {
                    offset = ws.wb.book is HSSFWorkbook ? (int)(points / size * (column ? 1023 : 255)) : (int)(points * 12700);
                    return;
                }
                points -= size;
            }
        }
    }
}
