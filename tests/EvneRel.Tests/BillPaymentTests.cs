/*
 * Drives the Bulk Bill Payment screen through the real menu: each test builds an input workbook,
 * opens the screen with Open, clicks buttons through FormDriver, and checks the message boxes, the
 * output folder and the log. FormDriver.Click returns the boxes it saw as "caption|text" strings,
 * so one Assert.Equal checks both the caption and the wording. Output files and log entries share
 * the name from Name, so every test computes it the same way.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EvneRel.Tests
{
    public class BillPaymentTests
    {
        /// <summary>
        /// Used both as the input sheet's name and as the title the report must show.
        /// </summary>
        const string Sheet = "Bulk Bill Payment";

        /// <summary>
        /// Nine columns per row, in sheet order; nulls are empty cells. Amount is last, and the
        /// other fields come out as fixed-width text of 40, 20, then five of 30, then 20
        /// characters.
        /// </summary>
        static readonly object[][] TwoPayments =
        {
            new object[] { "TNB", 1234567890.0, "ACC-001", "INV 9", null, null, null, "R1", 1500.5 },
            new object[] { "Syabas", 9876.0, "A2", null, null, null, "B5", null, 20.0 },
        };

        /// <summary>
        /// Today's date as ddMMyy after the prefix, matching the name the screen gives the text
        /// file, the report and the log.
        /// </summary>
        static string Name(string prefix) { return prefix + DateTime.Now.ToString("ddMMyy"); }

        // Opens the screen from the menu and picks the input workbook and the output folder in their dialogs.
        static Form Open(Form menu, string input, string output, string pin = "123456", bool report = false)
        {
            // The pin defaults to six digits, one per box; a shorter pin leaves the later boxes
            // unfilled.
            var form = FormDriver.OpenModule(menu, "BillPaymentMenu");
            if (input != null)
            {
                FormDriver.Field<OpenFileDialog>(form, "openFileDialog1").FileName = input;
                // Picking the file may show boxes captioned "Open"; any other box means the file
                // was refused and fails the test.
                Assert.Empty(FormDriver.Click(form, "cmdBrowseFile", "Open").Where(b => !b.StartsWith("Open|")));
            }
            if (output != null)
            {
                FormDriver.Field<FolderBrowserDialog>(form, "folderBrowserDialog1").SelectedPath = output;
                FormDriver.Click(form, "cmdBrowseFolder");
            }
            // Boxes are named txtFCP1 upward, so pin[0] goes to txtFCP1.
            for (int i = 0; i < pin.Length; i++) FormDriver.Field<TextBox>(form, "txtFCP" + (i + 1)).Text = pin[i].ToString();
            FormDriver.Field<CheckBox>(form, "chkExcelReport").Checked = report;
            return form;
        }

        static string LastLog(string name)
        {
            string text = Workbook.Log(name);
            // Several runs append to the same log, so only the text from the last "Start Time:" is
            // checked; a log without that marker makes Substring throw.
            return text.Substring(text.LastIndexOf("Start Time:", StringComparison.Ordinal));
        }

        [Fact]
        public void GenerateWritesUploadFileReportAndLog()
        {
            string input = Workbook.Filled(Sheet, 5, TwoPayments), output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output, report: true);
                Assert.Equal("Bulk Bill Payment", FormDriver.Field<Label>(form, "lblTitle").Text);
                Assert.True(FormDriver.Field<TextBox>(form, "txtInputFile").ReadOnly);

                var boxes = FormDriver.Click(form, "cmdGenerate");

                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, boxes);
                // A successful run disables Generate until new input is chosen.
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
                string name = Name("BillPymt");
                var lines = File.ReadAllLines(Path.Combine(output, name + ".txt"));
                // The amount becomes cents, zero-padded to 15 digits: 1500.5 gives 150050, padded
                // as 000000000150050. Three empty 30-wide fields give the 90 spaces.
                Assert.Equal(new[]
                {
                    "TNB".PadRight(40) + "1234567890".PadRight(20) + "ACC-001".PadRight(30) + "INV 9".PadRight(30) + new string(' ', 90) + "R1".PadRight(20) + "000000000150050",
                    "Syabas".PadRight(40) + "9876".PadRight(20) + "A2".PadRight(30) + new string(' ', 90) + "B5".PadRight(30) + new string(' ', 20) + "000000000002000",
                }, lines);

                string xls = Path.Combine(output, name + ".xls");
                // Report cells are read as (row, column) on the first sheet; amounts are text with
                // thousands separators and two decimals.
                Assert.Equal("Bulk Bill Payment", Workbook.Cell(xls, null, 3, 8));
                Assert.Equal("Creditng Date :", Workbook.Cell(xls, null, 5, 7));
                Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), Workbook.Cell(xls, null, 5, 8));
                Assert.Equal(new[] { "Biller Name", "Source Account", "Biller Reference ID 1", "Amount" },
                    new[] { 1, 2, 3, 8 }.Select(c => Workbook.Cell(xls, null, 7, c)));
                Assert.Equal(new[] { "TNB", "1234567890", "ACC-001", "INV 9", "", "1,500.50" },
                    new[] { 1, 2, 3, 4, 7, 8 }.Select(c => Workbook.Cell(xls, null, 8, c)));
                Assert.Equal("20.00", Workbook.Cell(xls, null, 9, 8));
                Assert.Equal("TOTAL AMOUNT :", Workbook.Cell(xls, null, 11, 7));
                Assert.Equal("1,520.50", Workbook.Cell(xls, null, 11, 8));
                Assert.Equal("2", Workbook.Cell(xls, null, 12, 8));
                Assert.Equal("*** End of Report ***", Workbook.Cell(xls, null, 14, 1));

                Assert.Contains("Successful! There are no error/warning found!", LastLog(name));
                menu.Dispose();
            }
        }

        [Fact]
        public void RowErrorsAreLoggedAndNoFileIsWritten()
        {
            string input = Workbook.Filled(Sheet, 5, new[]
            {
                TwoPayments[0],
                new object[] { "Syabas", "12AB", null, null, null, null, null, null, 20.0 },
            });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var boxes = FormDriver.Click(Open(menu, input, output), "cmdGenerate");

                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log" }, boxes);
                Assert.Empty(Directory.GetFiles(output));
                string log = LastLog(Name("BillPymt"));
                Assert.Contains("Sheet :Bulk Bill Payment, line 6", log);
                Assert.Contains("Biller Reference ID 1 is empty.", log);
                Assert.Contains("Source Account", log);
                Assert.DoesNotContain("line 5", log);
                menu.Dispose();
            }
        }

        [Fact]
        public void GenerateChecksInputPinAndTemplate()
        {
            string output = Workbook.NewFolder();
            string gone = Workbook.Filled(Sheet, 5, TwoPayments);
            string noName = Workbook.Filled(Sheet, 4, new[] { new object[] { "Biller Name", "" } });
            using (var menu = FormDriver.StartMenu())
            {
                // With no input chosen, Generate stays disabled.
                Assert.False(FormDriver.Field<Button>(Open(menu, null, output), "cmdGenerate").Enabled);
                var form = Open(menu, gone, output);
                Assert.True(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
                // The file is removed after it was picked, so the check happens again when
                // Generate is clicked.
                File.Delete(gone);
                Assert.Equal(new[] { "Invalid Input File|Please select an excel file to proceed." }, FormDriver.Click(form, "cmdGenerate"));
                // Five digits are one short of a full PIN.
                Assert.Equal(new[] { "Invalid Input File|Please Insert Security PIN." }, FormDriver.Click(Open(menu, Workbook.Template, output, "12345"), "cmdGenerate"));

                Assert.Equal(new[] { "Convert Summary|Either field name or field length is empty. Please download the latest template." }, FormDriver.Click(Open(menu, noName, output), "cmdGenerate"));
                Assert.Contains("line 4\n1    There is missing field name.", LastLog(Name("BillPymt")).Replace("\r", ""));
                // The bare template has headers but no data rows, so nothing is written.
                FormDriver.Click(Open(menu, Workbook.Template, output), "cmdGenerate");
                Assert.Contains("No transaction found in the file.", LastLog(Name("BillPymt")));
                Assert.Empty(Directory.GetFiles(output));
                menu.Dispose();
            }
        }

        [Fact]
        public void FieldLengthTypedAsTextIsRead()
        {
            string input = Workbook.Filled(Sheet, 1, new[] { new object[] { "40" } }, Sheet, 5, TwoPayments), output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(Open(menu, input, output), "cmdGenerate"));
                Assert.StartsWith("TNB".PadRight(40) + "1234567890", File.ReadAllLines(Path.Combine(output, Name("BillPymt") + ".txt"))[0]);
                menu.Dispose();
            }
        }

        [Fact]
        public void FailedWritesAreNotReportedAsSuccess()
        {
            string input = Workbook.Filled(Sheet, 5, TwoPayments), name = Name("BillPymt");
            string failed = "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log";
            using (var menu = FormDriver.StartMenu())
            {
                // A folder already holds the text file's name, so the text file cannot be written.
                string output = Workbook.NewFolder();
                Directory.CreateDirectory(Path.Combine(output, name + ".txt"));
                Assert.Equal(new[] { failed }, FormDriver.Click(Open(menu, input, output), "cmdGenerate"));

                // The same for the Excel report: the text file is written, the report is not.
                output = Workbook.NewFolder();
                Directory.CreateDirectory(Path.Combine(output, name + ".xls"));
                var boxes = FormDriver.Click(Open(menu, input, output, report: true), "cmdGenerate");
                // The report failure is shown first, with the exception's message, and the general
                // failure summary follows.
                Assert.StartsWith("Excel Report Error|Unexpected Error: ", boxes[0]);
                Assert.Equal(failed, boxes[1]);
                // The same exception message must also reach the log.
                Assert.Contains(boxes[0].Substring("Excel Report Error|Unexpected Error: ".Length), LastLog(name));
                // The text file is written before the report, so it survives the report's failure.
                Assert.True(File.Exists(Path.Combine(output, name + ".txt")));
                menu.Dispose();
            }
        }

        [Fact]
        public void CloseOpensTheMainPage()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "BillPaymentMenu");
                // Close hands control back to the main page and drops this screen from the menu's
                // MDI children.
                FormDriver.Click(form, "cmdClose");
                Assert.Contains(menu.MdiChildren, f => f is frmMainPage && f.Visible);
                // frmLoaded holds the lower-case name of the form now shown.
                Assert.Equal("frmmainpage", frmMenu.frmLoaded);
                Assert.DoesNotContain(form, menu.MdiChildren);
                menu.Dispose();
            }
        }
    }
}
