using System;
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace EvneRel.Tests
{
    /// <summary>Filled copies of the shipped template, made as a user fills them in.</summary>
    public static class Workbook
    {
        public static string Template
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "CALDANO_BizConverter_v0.1.xls"); }
        }

        /// <summary>A new empty folder under the temp folder.</summary>
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "evnerel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Copies the template into a new folder and writes rows into sheets: each entry is a sheet name,
        /// the 1-based row of the first line, then the lines (cell values: string, double, DateTime or null).
        /// </summary>
        public static string Filled(params object[] sheetsRowsAndLines)
        {
            string path = Path.Combine(NewFolder(), "input.xls");
            File.Copy(Template, path);
            IWorkbook wb;
            using (var fs = File.OpenRead(path)) wb = new HSSFWorkbook(fs);
            for (int i = 0; i < sheetsRowsAndLines.Length; i += 3)
            {
                ISheet sheet = wb.GetSheet((string)sheetsRowsAndLines[i]) ?? wb.CreateSheet((string)sheetsRowsAndLines[i]);
                int r = (int)sheetsRowsAndLines[i + 1] - 1;
                foreach (object[] line in (object[][])sheetsRowsAndLines[i + 2])
                {
                    IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
                    for (int c = 0; c < line.Length; c++)
                    {
                        if (line[c] == null) continue;
                        ICell cell = row.GetCell(c) ?? row.CreateCell(c);
                        if (line[c] is double) cell.SetCellValue((double)line[c]);
                        else if (line[c] is DateTime)
                        {
                            cell.SetCellValue((DateTime)line[c]);
                            var style = wb.CreateCellStyle();
                            style.DataFormat = wb.CreateDataFormat().GetFormat("dd/mm/yyyy");
                            cell.CellStyle = style;
                        }
                        else cell.SetCellValue(line[c].ToString());
                    }
                    r++;
                }
            }
            using (var fs = File.Create(path)) wb.Write(fs);
            return path;
        }

        /// <summary>Rewrites the numbers in the first row of each sheet as text, as a user who typed the field lengths into text cells leaves them.</summary>
        public static void LengthsAsText(string path, params string[] sheets)
        {
            IWorkbook wb;
            using (var fs = File.OpenRead(path)) wb = new HSSFWorkbook(fs);
            foreach (string name in sheets)
                foreach (ICell cell in wb.GetSheet(name).GetRow(0))
                    if (cell.CellType == CellType.Numeric) cell.SetCellValue(cell.NumericCellValue.ToString());
            using (var fs = File.Create(path)) wb.Write(fs);
        }

        /// <summary>The cells of a sheet of a written report, as text ("" for an empty cell), 1-based.</summary>
        public static string Cell(string path, string sheetName, int row, int col)
        {
            IWorkbook wb;
            using (var fs = File.OpenRead(path)) wb = WorkbookFactory.Create(fs);
            ISheet sheet = sheetName == null ? wb.GetSheetAt(0) : wb.GetSheet(sheetName);
            ICell cell = sheet.GetRow(row - 1)?.GetCell(col - 1);
            return cell == null ? "" : new DataFormatter().FormatCellValue(cell);
        }

        /// <summary>Whether a cell (1-based) of the first sheet of a written .xls report is bold.</summary>
        public static bool Bold(string xls, int row, int col)
        {
            using (var fs = File.OpenRead(xls))
            {
                var wb = new HSSFWorkbook(fs);
                return wb.GetSheetAt(0).GetRow(row - 1).GetCell(col - 1).CellStyle.GetFont(wb).IsBold;
            }
        }

        /// <summary>
        /// Puts a folder in the way of prefix + time stamp (yyyyMMddHHmmss) + extension in folder for every second
        /// from two seconds ago to the end of the coming minute, so a file named from the clock cannot be written.
        /// </summary>
        public static void BlockStamped(string folder, string prefix, string extension)
        {
            for (int s = -2; s < 60; s++)
                Directory.CreateDirectory(Path.Combine(folder, prefix + DateTime.Now.AddSeconds(s).ToString("yyyyMMddHHmmss") + extension));
        }

        /// <summary>The program's log Log&lt;name&gt;.txt in the Log folder beside the exe.</summary>
        public static string Log(string name)
        {
            return File.ReadAllText(Path.Combine(StartupPath, "Log", "Log" + name + ".txt"));
        }

        /// <summary>The exe's folder (under the test host, the host's), where Log, Output and Resources are.</summary>
        public static string StartupPath { get { return Application.StartupPath; } }
    }
}
