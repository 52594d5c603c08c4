/*
 * Drives the JomPayMenu screen through the menu form. It fills the input file, output folder and
 * six PIN boxes, clicks Generate and compares the message boxes it raises, captured as
 * "caption|text" strings, with what the run appended to the day's log. The tests cover a
 * successful run with its fixed-width upload file and spreadsheet report, row validation errors,
 * failed writes and a non-digit PIN, the checks made before conversion, PIN box focus handling,
 * and closing back to the main page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using Xunit;

namespace EvneRel.Tests
{
    public class JomPayTests
    {
        /// <summary>
        /// Worked out once when the class is first used; every expected upload, report and log file
        /// name below is built from this day stamp.
        /// </summary>
        static readonly string Stamp = DateTime.Now.ToString("ddMMyy");

        // Opens JomPAY Payment from the menu, sets what the two Browse dialogs would have set and types the PIN.
        static Form Open(Form menu, string input, string output, string pin)
        {
            var form = FormDriver.OpenModule(menu, "JomPayMenu");
            FormDriver.Field<TextBox>(form, "txtInputFile").Text = input;
            // An empty input path stands for "no file chosen", so the field is left null rather
            // than given a FileInfo for an empty name.
            FormDriver.SetField(form, "ExcelFile", input == "" ? null : new FileInfo(input));
            FormDriver.Field<TextBox>(form, "txtOutputPath").Text = output;
            FormDriver.SetField(form, "OutputFolder", new DirectoryInfo(output));
            // Each box takes one character of the PIN, and boxes past its end are cleared. For
            // example "12345" leaves txtFCP6 empty, which is how a short PIN is tested.
            for (int i = 0; i < 6; i++)
                FormDriver.Field<TextBox>(form, "txtFCP" + (i + 1)).Text = i < pin.Length ? pin.Substring(i, 1) : "";
            // Generate is enabled directly, so the click reaches the screen's own checks whatever
            // enabling logic the form applies.
            FormDriver.Field<Button>(form, "cmdGenerate").Enabled = true;
            return form;
        }

        // The day's log is appended to by every run: this gives what the action added to it.
        static string LogOf(Action action)
        {
            string path = Path.Combine(Workbook.StartupPath, "Log", "LogJomPay" + Stamp + ".txt");
            // Only the length is kept, so text appended later by this action can be cut out after
            // it. A missing file counts as zero characters.
            int before = File.Exists(path) ? File.ReadAllText(path).Length : 0;
            action();
            // The read is unconditional, so the action must leave the log file in place.
            return File.ReadAllText(path).Substring(before);
        }

        [Fact]
        public void GenerateWritesUploadFileReportAndLog()
        {
            string input = Workbook.Filled("JomPAY Payment", 4, new[]
            {
                new object[] { 12345.0, 1234567890.0, "INV001", "REF2", 100.5 },
                new object[] { 12345.0, 9876543210.0, "INV002", null, 20.0 },
            });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output, "123456");
                Assert.Equal("JomPAY Payment", form.Text);
                FormDriver.Field<CheckBox>(form, "chkExcelReport").Checked = true;

                List<string> boxes = null;
                // The report checkbox is ticked, so one click produces both the text file and the
                // spreadsheet.
                string log = LogOf(() => boxes = FormDriver.Click(form, "cmdGenerate"));

                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, boxes);
                Assert.Contains("Successful! There are no error/warning found!", log);
            }
            var lines = File.ReadAllLines(Path.Combine(output, "JomPay" + Stamp + ".txt"));
            // Each record is 437 characters wide: widths 10, 92 blank, 20, 20, 20 blank, 30, 230
            // blank and 15. The amount is written in cents with leading zeros, so 100.5 becomes
            // 000000000010050 and 20.0 becomes 000000000002000. A null Reference 2 gives 30
            // spaces.
            Assert.Equal(new[]
            {
                "12345".PadRight(10) + "".PadRight(92) + "1234567890".PadRight(20) + "INV001".PadRight(20) + "".PadRight(20)
                    + "REF2".PadRight(30) + "".PadRight(230) + "10050".PadLeft(15, '0'),
                "12345".PadRight(10) + "".PadRight(92) + "9876543210".PadRight(20) + "INV002".PadRight(20) + "".PadRight(20)
                    + "".PadRight(30) + "".PadRight(230) + "2000".PadLeft(15, '0'),
            }, lines);

            string report = Path.Combine(output, "JomPay" + Stamp + ".xls");
            // Cell is addressed by row then column, both counted from 1.
            Assert.Equal("CALDANO BizConverter", Workbook.Cell(report, null, 2, 5));
            Assert.Equal("JomPAY Payment", Workbook.Cell(report, null, 3, 5));
            Assert.Equal("Crediting Date :", Workbook.Cell(report, null, 5, 4));
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), Workbook.Cell(report, null, 5, 5));
            Assert.Equal(new[] { "Biller Code", "Source Account", "Reference 1", "Reference 2", "Amount" },
                new[] { 1, 2, 3, 4, 5 }.Select(c => Workbook.Cell(report, null, 7, c)));
            // Amounts in the report keep two decimals: 100.5 shows as "100.50", and the null
            // Reference 2 on the next row reads back as "".
            Assert.Equal(new[] { "12345", "1234567890", "INV001", "REF2", "100.50" },
                new[] { 1, 2, 3, 4, 5 }.Select(c => Workbook.Cell(report, null, 8, c)));
            Assert.Equal(new[] { "12345", "9876543210", "INV002", "", "20.00" },
                new[] { 1, 2, 3, 4, 5 }.Select(c => Workbook.Cell(report, null, 9, c)));
            Assert.Equal("TOTAL AMOUNT :", Workbook.Cell(report, null, 11, 4));
            // 100.50 + 20.00 = 120.50.
            Assert.Equal("120.50", Workbook.Cell(report, null, 11, 5));
            Assert.Equal("TOTAL RECORDS :", Workbook.Cell(report, null, 12, 4));
            Assert.Equal("2", Workbook.Cell(report, null, 12, 5));
            Assert.Equal("*** End of Report ***", Workbook.Cell(report, null, 14, 1));
        }
    
        [Fact]
        public void RowErrorsIncludingNegativeAmountAreLoggedAndNoFileIsWritten()
        {
            string input = Workbook.Filled("JomPAY Payment", 4, new[]
            {
                new object[] { 12345.0, 1234567890.0, "INV001", null, 100.5 },
                new object[] { 12345.0, 1234567890.0, "INV002", null, -20.0 },
                new object[] { "AB12", 1234567890.0, null, null, 1.0 },
                new object[] { 12345.0, 1234567890.0, "INV004", new string('R', 31), "12345678901234.56" },
            });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output, "123456");
                List<string> boxes = null;
                string log = LogOf(() => boxes = FormDriver.Click(form, "cmdGenerate"));

                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log" }, boxes);
                // Each block starts with the sheet line, then the error number padded to five
                // characters, then the numbered failures for that row separated by CRLF and a tab.
                Assert.Contains("line 5\n1    Validation Summary:\r\n\t1. Amount not a positive number.", log);
                Assert.Contains("line 6\n2    Validation Summary:\r\n\t1. Biller Code not Numeric.\r\n\t2. Reference 1 is empty.", log);
                // A 31-character Reference 2 is one over its limit of 30, and "12345678901234.56"
                // is 17 characters against the Amount limit of 15. Both failures are reported for
                // the same row.
                Assert.Contains("line 7\n3    Validation Summary:\r\n\t1. Maximum length of Reference 2 is 30.\r\n\t2. Maximum length of Amount is 15.", log);
                Assert.DoesNotContain("line 4", log);
            }
            // A single bad row stops the whole conversion, so even the valid first row produces no
            // output.
            Assert.Empty(Directory.GetFiles(output));
        }

        [Fact]
        public void FailedTextFileReportOrChecksumIsNotReportedAsSuccess()
        {
            string input = Workbook.Filled("JomPAY Payment", 4, new[] { new object[] { 12345.0, 1234567890.0, "INV001", null, 100.5 } });
            string failed = "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log";
            string output = Workbook.NewFolder();
            // A directory with the upload file's exact name makes the text-file write fail. The
            // screen must then report failure instead of success.
            Directory.CreateDirectory(Path.Combine(output, "JomPay" + Stamp + ".txt"));
            string reportOutput = Workbook.NewFolder();
            Directory.CreateDirectory(Path.Combine(reportOutput, "JomPay" + Stamp + ".xls"));
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output, "123456");
                Assert.Equal(new[] { failed }, FormDriver.Click(form, "cmdGenerate"));

                // The second run uses the folder whose report name is blocked, so the text file
                // can still be written.
                form = Open(menu, input, reportOutput, "123456");
                FormDriver.Field<CheckBox>(form, "chkExcelReport").Checked = true;
                List<string> boxes = null;
                string log = LogOf(() => boxes = FormDriver.Click(form, "cmdGenerate"));
                Assert.Equal(2, boxes.Count);
                Assert.StartsWith("Excel Report Error|Unexpected Error: ", boxes[0]);
                Assert.Equal(failed, boxes[1]);
                Assert.Contains("line 0\n1    Unexpected Error: ", log);

                // A pasted letter is not cleared by the PIN box's key handler; the checksum step refuses it.
                form = Open(menu, input, Workbook.NewFolder(), "12345a");
                log = LogOf(() => boxes = FormDriver.Click(form, "cmdGenerate"));
                Assert.Equal(new[] { failed }, boxes);
                Assert.Contains("line 0\n1    Security PIN must contain digits only.", log);
            }
        }

        [Fact]
        public void GenerateChecksFilePinTemplateAndSheet()
        {
            string input = Workbook.Filled("JomPAY Payment", 1, new[] { new object[] { "" } });
            string noSheet = Path.Combine(Workbook.NewFolder(), "nosheet.xls");
            var wb = new HSSFWorkbook();
            wb.CreateSheet("Sheet1");
            using (var fs = File.Create(noSheet)) wb.Write(fs);
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                // The checks run in this order: input file, then PIN, then the template row, then
                // the sheet.
                var form = Open(menu, "", output, "123456");
                Assert.Equal(new[] { "Invalid Input File|Please select an excel file to proceed." }, FormDriver.Click(form, "cmdGenerate"));
                form = Open(menu, input, output, "12345");
                Assert.Equal(new[] { "Invalid Input File|Please Insert Security PIN." }, FormDriver.Click(form, "cmdGenerate"));

                // Filling the sixth box completes the PIN, so the same form now gets past the PIN
                // check to the template check.
                FormDriver.Field<TextBox>(form, "txtFCP6").Text = "6";
                List<string> boxes = null;
                string log = LogOf(() => boxes = FormDriver.Click(form, "cmdGenerate"));
                Assert.Equal(new[] { "Convert Summary|Either field name or field length is empty. Please download the latest template." }, boxes);
                Assert.Contains("Sheet :JomPAY Payment, line 1\n1    There is missing field length.", log);

                // This workbook has only "Sheet1", so looking up the expected sheet fails. The
                // file name is included in the log entry.
                form = Open(menu, noSheet, output, "123456");
                log = LogOf(() => boxes = FormDriver.Click(form, "cmdGenerate"));
                Assert.Equal(new[] { "Convert Summary|Excel sheet (JomPAY Payment) could not found!" }, boxes);
                Assert.Contains("File :nosheet.xls, Sheet :JomPAY Payment, line 0\n1    Excel sheet (JomPAY Payment) could not found!", log);
            }
            // None of these rejected runs may leave a file behind.
            Assert.Empty(Directory.GetFiles(output));
        }

        [Fact]
        public void PinBoxesTakeOneDigitAndMoveOn()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "JomPayMenu");
                var first = FormDriver.Field<TextBox>(form, "txtFCP1");
                first.Focus();
                // The key handler is called directly with a made-up KeyEventArgs after the text is
                // set by hand. This mimics typing without real keyboard input.
                first.Text = "a";
                FormDriver.Call(form, "txtFCP1_KeyUp", first, new KeyEventArgs(Keys.A));
                Assert.Equal("", first.Text);
                Assert.True(first.Focused);
                // A digit is kept, and focus moves to the next box.
                first.Text = "7";
                FormDriver.Call(form, "txtFCP1_KeyUp", first, new KeyEventArgs(Keys.D7));
                Assert.True(FormDriver.Field<TextBox>(form, "txtFCP2").Focused);
            }
        }
    
        [Fact]
        public void CloseOpensTheMainPage()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "JomPayMenu");
                // Closing raises no message box and leaves a maximized main page as the newest MDI
                // child.
                Assert.Empty(FormDriver.Click(form, "cmdClose"));
                Assert.IsType<frmMainPage>(menu.MdiChildren.Last());
                Assert.Equal(FormWindowState.Maximized, menu.MdiChildren.Last().WindowState);
            }
        }
    }
}
