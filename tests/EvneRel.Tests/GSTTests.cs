/*
 * Exercises the GST Manager module through FormDriver. Open fills the input and output boxes and
 * the form's ExcelFile and OutputFolder fields directly, then enables Generate, so no file dialog
 * is involved. Each test builds a workbook with Workbook.Filled and clicks Generate or Close. It
 * then checks the message boxes, the fixed-width GSTPymt text file, the optional .xls report and
 * the day's LogGSTPymt log. LogOf cuts out the part of that shared log one action appended,
 * because earlier runs on the same day leave their text in it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using Xunit;

namespace EvneRel.Tests
{
    public class GSTTests
    {
        /// <summary>
        /// Date part of each file name this module uses, computed once when the class loads; 5
        /// March 2024 gives "050324".
        /// </summary>
        static readonly string Stamp = DateTime.Now.ToString("ddMMyy");

        // Opens GST Manager from the menu and sets what the two Browse dialogs would have set.
        static Form Open(Form menu, string input, string output)
        {
            var form = FormDriver.OpenModule(menu, "GSTMenu");
            FormDriver.Field<TextBox>(form, "txtInputFile").Text = input;
            // Both the text boxes and the FileInfo/DirectoryInfo fields are set, because
            // Generate's empty-input checks react to the text boxes (see
            // GenerateChecksFileFolderBillerNameAndSheet).
            FormDriver.SetField(form, "ExcelFile", new FileInfo(input));
            FormDriver.Field<TextBox>(form, "txtOutputPath").Text = output;
            FormDriver.SetField(form, "OutputFolder", new DirectoryInfo(output));
            // No browse handler runs, so Generate is enabled by hand.
            FormDriver.Field<Button>(form, "cmdGenerate").Enabled = true;
            return form;
        }

        // The day's log is appended to by every run: this gives what the action added to it.
        static string LogOf(Action action)
        {
            // The action must write this file; if it is still missing afterwards, the final read
            // throws FileNotFoundException.
            string path = Path.Combine(Workbook.StartupPath, "Log", "LogGSTPymt" + Stamp + ".txt");
            // Character count already in the log, used as the start of the returned slice; 0 when
            // this is the day's first run.
            int before = File.Exists(path) ? File.ReadAllText(path).Length : 0;
            action();
            return File.ReadAllText(path).Substring(before);
        }

        [Fact]
        public void GenerateWritesUploadFileReportAndLogAndKeepsBillerName()
        {
            // Rows start at sheet row 4 in this cell order: source account, GST no, filing period,
            // amount, then two more text cells that fill the 20- and 60-wide slots.
            string input = Workbook.Filled("GST Manager", 4, new[]
            {
                new object[] { "SA0001", 1234567890.0, "05/03/2024", 1250.5, "MEDIA1" },
                new object[] { "SA0002", 2234567890.0, null, 300.0, null, "F1" },
            });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                Assert.Equal("GST Manager", form.Text);
                // The biller name box already holds "BILLER" when the screen opens, and the test
                // keeps it.
                Assert.Equal("BILLER", FormDriver.Field<TextBox>(form, "txtBillerName").Text);
                FormDriver.Field<CheckBox>(form, "chkExcelReport").Checked = true;

                List<string> boxes = null;
                // boxes is assigned inside the lambda because LogOf returns only the log slice.
                string log = LogOf(() => boxes = FormDriver.Click(form, "cmdGenerate"));

                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, boxes);
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
                Assert.Contains("Successful! There are no error/warning found!", log);
            }
            // Each line holds biller 100, account 20, GST no 15, filing period as yyyyMMdd in 10,
            // fifth cell 20, sixth cell 60, and amount in cents zero-padded to 15. So 1250.5
            // becomes "125050", 300 becomes "30000", and "05/03/2024" is read day first as
            // 20240305. The double 1234567890.0 is written without a decimal part.
            var lines = File.ReadAllLines(Path.Combine(output, "GSTPymt" + Stamp + ".txt"));
            Assert.Equal(new[]
            {
                "BILLER".PadRight(100) + "SA0001".PadRight(20) + "1234567890".PadRight(15) + "20240305".PadRight(10)
                    + "MEDIA1".PadRight(20) + "".PadRight(60) + "125050".PadLeft(15, '0'),
                "BILLER".PadRight(100) + "SA0002".PadRight(20) + "2234567890".PadRight(15) + "".PadRight(10)
                    + "".PadRight(20) + "F1".PadRight(60) + "30000".PadLeft(15, '0'),
            }, lines);

            string report = Path.Combine(output, "GSTPymt" + Stamp + ".xls");
            Assert.Equal("CALDANO BizConverter", Workbook.Cell(report, null, 2, 6));
            Assert.Equal("GST Manager", Workbook.Cell(report, null, 3, 6));
            Assert.Equal("Creditng Date :", Workbook.Cell(report, null, 5, 5));
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), Workbook.Cell(report, null, 5, 6));
            Assert.Equal("Biller Name", Workbook.Cell(report, null, 7, 1));
            Assert.Equal("Amount", Workbook.Cell(report, null, 7, 6));
            // Report rows show the filing period as typed, blanks for empty cells, and amounts
            // with a thousands separator and two decimals.
            Assert.Equal(new[] { "BILLER", "SA0001", "1234567890", "05/03/2024", "MEDIA1", "1,250.50" },
                new[] { 1, 2, 3, 4, 5, 6 }.Select(c => Workbook.Cell(report, null, 8, c)));
            Assert.Equal(new[] { "BILLER", "SA0002", "2234567890", "", "", "300.00" },
                new[] { 1, 2, 3, 4, 5, 6 }.Select(c => Workbook.Cell(report, null, 9, c)));
            Assert.Equal("TOTAL AMOUNT :", Workbook.Cell(report, null, 11, 5));
            // 1,250.50 + 300.00 = 1,550.50 over 2 records.
            Assert.Equal("1,550.50", Workbook.Cell(report, null, 11, 6));
            Assert.Equal("TOTAL RECORDS :", Workbook.Cell(report, null, 12, 5));
            Assert.Equal("2", Workbook.Cell(report, null, 12, 6));
            Assert.Equal("*** End of Report ***", Workbook.Cell(report, null, 14, 1));

            using (var fs = File.OpenRead(report))
            {
                var wb = new HSSFWorkbook(fs);
                // NPOI counts rows and cells from zero; this checks that the title cell's font is
                // bold.
                Assert.True(wb.GetSheetAt(0).GetRow(2).GetCell(5).CellStyle.GetFont(wb).IsBold);
            }

            // The name is written back to the config the program runs with (here the test assembly's).
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The saved config file contains a <clear /> element, and GSTBillerName holds the name
            // the run used.
            Assert.Contains("<clear />", File.ReadAllText(config.FilePath));
            Assert.Equal("BILLER", config.AppSettings.Settings["GSTBillerName"].Value);
        }
    
        [Fact]
        public void RowErrorsAreLoggedAndNoFileIsWritten()
        {
            string input = Workbook.Filled("GST Manager", 4, new[]
            {
                new object[] { "SA0001", 1234567890.0, "05/03/2024", 1250.5 },
                new object[] { "SA0002", "12AB", "05/03/2024", 10.0 },
                new object[] { "SA0003", 3234567890.0, "31/13/2024", 10.0 },
                new object[] { null, 4234567890.0, null, null, "MEDIA1" },
                new object[] { "SA0005", 5234567890.0, null, "12345678901234567" },
                new object[] { "SA0006", "1234567890123456789A", null, 10.0 },
            });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                List<string> boxes = null;
                string log = LogOf(() => boxes = FormDriver.Click(form, "cmdGenerate"));

                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log" }, boxes);
                Assert.Contains("line 5\n1    Validation Summary:\r\n\t1. GST No not Numeric.", log);
                Assert.Contains("line 6\n2    Validation Summary:\r\n\t1. Filing Period invalid date format.", log);
                Assert.Contains("line 7\n3    Validation Summary:\r\n\t1. Source Account is empty.\r\n\t2. Amount is empty.", log);
                // "12345678901234567" has 17 characters, over the 15 allowed for Amount.
                Assert.Contains("line 8\n4    Validation Summary:\r\n\t1. Maximum length of Amount is 15.", log);
                // Twenty characters with a letter break both the numeric rule and the 15-character
                // rule for GST No.
                Assert.Contains("line 9\n5    Validation Summary:\r\n\t1. GST No not Numeric.\r\n\t2. Maximum length of GST No is 15.", log);
                Assert.DoesNotContain("line 4", log);
            }
            // One bad row is enough for nothing to be written, not even the valid first row.
            Assert.Empty(Directory.GetFiles(output));
        }

        [Fact]
        public void DayFirstDateAndTextFieldLengthAreRead()
        {
            // Row 1 of the sheet gets the text "20", which the test name treats as a field length
            // typed as text; the data row still starts at row 4 of the same sheet.
            string input = Workbook.Filled("GST Manager", 1, new[] { new object[] { "20" } },
                "GST Manager", 4, new[] { new object[] { "SA0001", 1234567890.0, "5/3/2024", 10.0 } });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));
            }
            var lines = File.ReadAllLines(Path.Combine(output, "GSTPymt" + Stamp + ".txt"));
            // Offset 135 = 100 biller + 20 account + 15 GST no; "5/3/2024" without leading zeros
            // is still read day first as 5 March.
            Assert.Equal("20240305", lines[0].Substring(135, 8));
        }

        [Fact]
        public void FailedTextFileOrReportIsNotReportedAsSuccess()
        {
            string input = Workbook.Filled("GST Manager", 4, new[] { new object[] { "SA0001", 1234567890.0, null, 10.0 } });
            string failed = "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log";
            string output = Workbook.NewFolder();
            // A folder under the text file's name makes that write fail; the second folder blocks
            // only the report's name.
            Directory.CreateDirectory(Path.Combine(output, "GSTPymt" + Stamp + ".txt"));
            string reportOutput = Workbook.NewFolder();
            Directory.CreateDirectory(Path.Combine(reportOutput, "GSTPymt" + Stamp + ".xls"));
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                // A failed text-file write gives only the failure summary.
                Assert.Equal(new[] { failed }, FormDriver.Click(form, "cmdGenerate"));

                form = Open(menu, input, reportOutput);
                FormDriver.Field<CheckBox>(form, "chkExcelReport").Checked = true;
                var boxes = FormDriver.Click(form, "cmdGenerate");
                // With the report on and its name blocked, exactly two boxes appear: the report
                // error, then the failure summary.
                Assert.Equal(2, boxes.Count);
                Assert.StartsWith("Excel Report Error|Unexpected Error: ", boxes[0]);
                Assert.Equal(failed, boxes[1]);
            }
        }

        [Fact]
        public void GenerateChecksFileFolderBillerNameAndSheet()
        {
            string input = Workbook.Filled("GST Manager", 4, new[] { new object[] { "SA0001", 1.0, null, 1.0 } });
            string noSheet = Path.Combine(Workbook.NewFolder(), "nosheet.xls");
            var wb = new HSSFWorkbook();
            wb.CreateSheet("Sheet1");
            using (var fs = File.Create(noSheet)) wb.Write(fs);
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                var biller = FormDriver.Field<TextBox>(form, "txtBillerName");
                // The checks fire one at a time in this order: input file, output folder, blank
                // biller name, biller name over 100 characters; each is fixed before the next.
                FormDriver.Field<TextBox>(form, "txtInputFile").Text = "";
                Assert.Equal(new[] { "Invalid Input File|Please select an excel file to proceed." }, FormDriver.Click(form, "cmdGenerate"));
                FormDriver.Field<TextBox>(form, "txtInputFile").Text = input;
                FormDriver.Field<TextBox>(form, "txtOutputPath").Text = "";
                Assert.Equal(new[] { "Invalid Output Folder|Please select a valid output folder to proceed." }, FormDriver.Click(form, "cmdGenerate"));
                FormDriver.Field<TextBox>(form, "txtOutputPath").Text = output;
                // A single space counts as an empty name.
                biller.Text = " ";
                Assert.Equal(new[] { "Empty Biller Name|Please enter Biller Name." }, FormDriver.Click(form, "cmdGenerate"));
                // 101 characters is one over the limit.
                biller.Text = new string('B', 101);
                Assert.Equal(new[] { "Biller Name Exceed Length|Biller Name cannot more than 100 character." }, FormDriver.Click(form, "cmdGenerate"));
                biller.Text = "BILLER";

                FormDriver.Field<TextBox>(form, "txtInputFile").Text = noSheet;
                // The text box and ExcelFile both point at a workbook that has no "GST Manager"
                // sheet.
                FormDriver.SetField(form, "ExcelFile", new FileInfo(noSheet));
                List<string> boxes = null;
                string log = LogOf(() => boxes = FormDriver.Click(form, "cmdGenerate"));
                Assert.Equal(new[] { "Convert Summary|Excel sheet (GST Manager) could not found!" }, boxes);
                Assert.Contains("File :nosheet.xls, Sheet :GST Manager, line 0\n1    Excel sheet (GST Manager) could not found!", log);
            }
            // None of these failed checks writes anything to the output folder.
            Assert.Empty(Directory.GetFiles(output));
        }
    
        [Fact]
        public void CloseOpensTheMainPage()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "GSTMenu");
                // Close shows no box; the main page it opens is the last MDI child and is
                // maximized.
                Assert.Empty(FormDriver.Click(form, "cmdClose"));
                Assert.IsType<frmMainPage>(menu.MdiChildren.Last());
                Assert.Equal(FormWindowState.Maximized, menu.MdiChildren.Last().WindowState);
            }
        }
    }
}
