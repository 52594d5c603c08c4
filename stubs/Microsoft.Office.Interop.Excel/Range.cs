// Stands in for Excel's interop assembly (Excel is a host program that is not here): ranges of cells, their values
// and formats, read and written in the NPOI sheet.
using System;
using System.Reflection;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>How a range's indexer reads its arguments: cells (row, column), columns (one column) or addresses.</summary>
    internal enum RangeKind { Cells, Columns, Rows, Address }

    /// <summary>A block of cells from row r1, column c1 to row r2, column c2 (1-based, inclusive).</summary>
    public class Range
    {
        internal readonly Worksheet ws;
        internal readonly int r1, c1, r2, c2;
        readonly RangeKind kind;

        internal Range(Worksheet ws, int r1, int c1, int r2, int c2, RangeKind kind)
        {
            this.ws = ws; this.r1 = r1; this.c1 = c1; this.r2 = r2; this.c2 = c2; this.kind = kind;
        }

        /// <summary>Cells[row, column] (column as a number or letters, relative to the range), Columns[n] or
        /// Columns["A"], Range["A7", "P7"] or Range["A1:B2"] or Range[cell, cell]. Setting writes the value.</summary>
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get
            {
                if (kind == RangeKind.Columns)
                {
                    int c = RowIndex is string ? CellReference.ConvertColStringToIndex((string)RowIndex) + 1 : Convert.ToInt32(RowIndex);
                    return new Range(ws, r1, c1 + c - 1, r2, c1 + c - 1, RangeKind.Columns);
                }
                if (RowIndex is Range || kind == RangeKind.Address)
                {
                    Range from = Corner(RowIndex), to = Omitted(ColumnIndex) ? from : Corner(ColumnIndex);
                    return new Range(ws, from.r1, from.c1, to.r2, to.c2, RangeKind.Cells);
                }
                int col = ColumnIndex is string ? CellReference.ConvertColStringToIndex((string)ColumnIndex) + 1 : Convert.ToInt32(ColumnIndex);
                int r = r1 + Convert.ToInt32(RowIndex) - 1;
                col = c1 + col - 1;
                return new Range(ws, r, col, r, col, RangeKind.Cells);
            }
            set { ((Range)this[RowIndex, ColumnIndex]).Value = value; }
        }

        public Range Cells { get { return new Range(ws, r1, c1, r2, c2, RangeKind.Cells); } }
        public Range Rows { get { return new Range(ws, r1, c1, r2, c2, RangeKind.Rows); } }
        public Range Columns { get { return new Range(ws, r1, c1, r2, c2, RangeKind.Columns); } }

        /// <summary>The number of the range's first row.</summary>
        public int Row { get { return r1; } }

        /// <summary>Rows for Rows, columns for Columns, cells otherwise.</summary>
        public int Count
        {
            get
            {
                return kind == RangeKind.Rows ? r2 - r1 + 1 : kind == RangeKind.Columns ? c2 - c1 + 1 : (r2 - r1 + 1) * (c2 - c1 + 1);
            }
        }

        /// <summary>The first cell's value as Excel gives it: null when empty, double, string, bool, DateTime for a
        /// date-formatted number, the cached result of a formula, Excel's error number for an error.
        /// Setting writes it to every cell: a number, a string ("" leaves an empty cell), a bool or a date.</summary>
        public dynamic Value
        {
            get
            {
                IRow row = ws.sheet.GetRow(r1 - 1);
                ICell cell = row == null ? null : row.GetCell(c1 - 1);
                if (cell == null) return null;
                CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
                switch (type)
                {
                    case CellType.Numeric: return DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
                    case CellType.String: return cell.StringCellValue;
                    case CellType.Boolean: return cell.BooleanCellValue;
                    case CellType.Error: return -2146826288 + cell.ErrorCellValue;
                    default: return null;
                }
            }
            set
            {
                object v = value;
                for (int r = r1; r <= r2; r++)
                    for (int c = c1; c <= c2; c++)
                    {
                        ICell cell = Cell(r, c);
                        if (v == null || v as string == "") cell.SetBlank();
                        else if (v is string) cell.SetCellValue((string)v);
                        else if (v is bool) cell.SetCellValue((bool)v);
                        else if (v is DateTime)
                        {
                            cell.SetCellValue((DateTime)v);
                            if (!DateUtil.IsCellDateFormatted(cell)) cell.CellStyle = Restyle(cell.CellStyle, "date", s => s.DataFormat = 14);
                        }
                        else if (v is IConvertible) cell.SetCellValue(Convert.ToDouble(v));
                        else cell.SetCellValue(v.ToString());
                    }
            }
        }

        public Font Font { get { return new Font(this); } }

        public Borders Borders { get { return new Borders(this); } }

        /// <summary>The data validation that covers the first cell.</summary>
        public Validation Validation { get { return new Validation(this); } }

        public object HorizontalAlignment
        {
            set
            {
                HorizontalAlignment h = Convert.ToInt32(value) == (int)XlHAlign.xlHAlignLeft ? NPOI.SS.UserModel.HorizontalAlignment.Left : NPOI.SS.UserModel.HorizontalAlignment.Right;
                Format("align" + h, s => s.Alignment = h);
            }
        }

        public object NumberFormat
        {
            set
            {
                short f = ws.wb.book.CreateDataFormat().GetFormat(value.ToString());
                Format("format" + f, s => s.DataFormat = f);
            }
        }

        public object WrapText
        {
            set
            {
                bool w = Convert.ToBoolean(value);
                Format("wrap" + w, s => s.WrapText = w);
            }
        }

        /// <summary>Width in characters of the standard font, for every column of the range.</summary>
        public object ColumnWidth
        {
            set
            {
                for (int c = c1; c <= c2; c++) ws.sheet.SetColumnWidth(c - 1, (int)(Convert.ToDouble(value) * 256));
            }
        }

        /// <summary>Gives every cell of the range (for whole columns: the column and its existing cells) a copy of its
        /// style with one change.</summary>
        internal void Format(string key, Action<ICellStyle> change)
        {
            if (kind == RangeKind.Columns)
            {
                for (int c = c1; c <= c2; c++)
                {
                    ws.sheet.SetDefaultColumnStyle(c - 1, Restyle(ws.sheet.GetColumnStyle(c - 1) ?? ws.wb.book.GetCellStyleAt(0), key, change));
                    for (int r = ws.sheet.FirstRowNum; r <= ws.sheet.LastRowNum; r++)
                    {
                        ICell cell = ws.sheet.GetRow(r) == null ? null : ws.sheet.GetRow(r).GetCell(c - 1);
                        if (cell != null) cell.CellStyle = Restyle(cell.CellStyle, key, change);
                    }
                }
                return;
            }
            for (int r = r1; r <= r2; r++)
                for (int c = c1; c <= c2; c++)
                {
                    ICell cell = Cell(r, c);
                    cell.CellStyle = Restyle(cell.CellStyle, key, change);
                }
        }

        internal ICellStyle Restyle(ICellStyle old, string key, Action<ICellStyle> change)
        {
            return ws.wb.Restyle(old, key, change);
        }

        /// <summary>The cell at row r, column c, made when missing, with its column's format as Excel gives new cells.</summary>
        internal ICell Cell(int r, int c)
        {
            IRow row = ws.sheet.GetRow(r - 1) ?? ws.sheet.CreateRow(r - 1);
            ICell cell = row.GetCell(c - 1);
            if (cell != null) return cell;
            cell = row.CreateCell(c - 1);
            ICellStyle style = ws.sheet.GetColumnStyle(c - 1);
            if (style != null) cell.CellStyle = style;
            return cell;
        }

        static bool Omitted(object o) { return o == null || o is Missing; }

        /// <summary>A Range given as itself, or an address "A7" / "A1:B2" on this sheet.</summary>
        Range Corner(object o)
        {
            if (o is Range) return (Range)o;
            CellRangeAddress a = CellRangeAddress.ValueOf(o.ToString());
            return new Range(ws, a.FirstRow + 1, a.FirstColumn + 1, a.LastRow + 1, a.LastColumn + 1, RangeKind.Cells);
        }
    }

    /// <summary>The font of a range's cells.</summary>
    public class Font
    {
        readonly Range range;

        internal Font(Range range) { this.range = range; }

        public object Bold { set { bool b = Convert.ToBoolean(value); Change("bold" + b, f => f.IsBold = b); } }

        /// <summary>True gives a single underline.</summary>
        public object Underline
        {
            set
            {
                FontUnderlineType u = Convert.ToBoolean(value) ? FontUnderlineType.Single : FontUnderlineType.None;
                Change("underline" + u, f => f.Underline = u);
            }
        }

        /// <summary>Gives the cells a copy of their font with one change.</summary>
        void Change(string key, Action<IFont> change)
        {
            IWorkbook book = range.ws.wb.book;
            range.Format(key, s =>
            {
                IFont old = s.GetFont(book), f = book.CreateFont();
                f.FontName = old.FontName;
                f.FontHeight = old.FontHeight;
                f.IsBold = old.IsBold;
                f.IsItalic = old.IsItalic;
                f.IsStrikeout = old.IsStrikeout;
                f.Underline = old.Underline;
                f.TypeOffset = old.TypeOffset;
                f.Color = old.Color;
                f.Charset = old.Charset;
                change(f);
                s.SetFont(f);
            });
        }
    }

    /// <summary>The borders of a range, by edge.</summary>
    public class Borders
    {
        readonly Range range;

        internal Borders(Range range) { this.range = range; }

        public Border this[XlBordersIndex Index] { get { return new Border(range); } }
    }

    /// <summary>The bottom edge of a range (the only edge the callers use): the bottom border of its last row's cells.</summary>
    public class Border
    {
        readonly Range range;

        internal Border(Range range) { this.range = range; }

        /// <summary>xlContinuous gives a thin line, Excel's default weight.</summary>
        public object LineStyle { set { Draw(BorderStyle.Thin); } }

        /// <summary>Excel's weights: 1 hairline, 2 thin, -4138 medium, 4 thick; a string such as "2" is read as the number.</summary>
        public object Weight
        {
            set
            {
                int w = Convert.ToInt32(value);
                Draw(w == 1 ? BorderStyle.Hair : w == -4138 ? BorderStyle.Medium : w == 4 ? BorderStyle.Thick : BorderStyle.Thin);
            }
        }

        void Draw(BorderStyle b)
        {
            new Range(range.ws, range.r2, range.c1, range.r2, range.c2, RangeKind.Cells).Format("bottom" + b, s => s.BorderBottom = b);
        }
    }

    /// <summary>The data validation of a range's first cell.</summary>
    public class Validation
    {
        readonly Range range;

        internal Validation(Range range) { this.range = range; }

        /// <summary>Excel's XlDVType number of the validation that covers the cell (3 for a list); null when none does.
        /// (Excel raises a COM error here; the one caller tests for null.)</summary>
        public object Type
        {
            get
            {
                foreach (IDataValidation dv in range.ws.sheet.GetDataValidations())
                    foreach (CellRangeAddress a in dv.Regions.CellRangeAddresses)
                        if (a.IsInRange(range.r1 - 1, range.c1 - 1)) return dv.ValidationConstraint.GetValidationType();
                return null;
            }
        }
    }
}
