/*
 * Drives the CPS screen end to end through the main menu with xUnit. Each test builds an input
 * workbook with the Workbook helpers, opens the module through FormDriver, fills its file and
 * folder dialogs, and clicks buttons. It then checks the captured message boxes, the fixed-width
 * Payment.txt and Invoice.txt, the optional .xls report and the day's log. Payment and Invoice
 * build the 15-cell input rows, Edited derives broken copies of the template, and LastLog isolates
 * the latest run within a log that a whole day's runs share.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using Xunit;

namespace EvneRel.Tests
{
    public class CPSTests
    {
        const string Sheet = "CPS";
        /// <summary>
        /// Fixed dates keep the date fields predictable. 15 June 2026 appears as 150626 in
        /// Payment.txt and as 15/06/2026 in the report; 2 May 2026 appears as 020526 in Invoice.txt
        /// and as 02/05/2026 in the report.
        /// </summary>
        static readonly DateTime ValueDate = new DateTime(2026, 6, 15), InvDate = new DateTime(2026, 5, 2);

        /// <summary>
        /// A payment row of 15 cells: reference, amount, value date, beneficiary name, four address
        /// cells, mail1 at index 8, three empty cells, then invoice date, reference and amount at
        /// indexes 12 to 14. Tests overwrite single cells by these indexes.
        /// </summary>
        static object[] Payment(string payRef, double amount, string name, string mail1, string invRef, double invAmount)
        {
            return new object[] { payRef, amount, ValueDate, name, "No 1 Jalan A", "Taman B", "Kuala Lumpur", "50000", mail1, null, null, null, InvDate, invRef, invAmount };
        }

        /// <summary>
        /// An invoice-only row with cells 0 to 11 empty. The module files it under the payment
        /// above it, which is how INV-2 ends up under PAY001 in Invoice.txt.
        /// </summary>
        static object[] Invoice(string invRef, double invAmount)
        {
            return new object[] { null, null, null, null, null, null, null, null, null, null, null, null, InvDate, invRef, invAmount };
        }

        // Opens the screen from the menu and picks the input workbook and the output folder in their dialogs.
        static Form Open(Form menu, string input, string output, bool report = false)
        {
            var form = FormDriver.OpenModule(menu, "CPSMenu");
            if (input != null)
            {
                FormDriver.Field<OpenFileDialog>(form, "openFileDialog1").FileName = input;
                // Click returns each message box shown as caption|text. Dropping the dialog's own
                // Open| entry makes this assert fail on any error box that browsing raised.
                Assert.Empty(FormDriver.Click(form, "cmdBrowseFile", "Open").Where(b => !b.StartsWith("Open|")));
            }
            if (output != null)
            {
                FormDriver.Field<FolderBrowserDialog>(form, "folderBrowserDialog1").SelectedPath = output;
                FormDriver.Click(form, "cmdBrowseFolder");
            }
            // Set on every open, false by default, so only tests that pass report: true expect an
            // .xls report.
            FormDriver.Field<CheckBox>(form, "chkExcelReport").Checked = report;
            return form;
        }

        // A copy of the template changed through NPOI (what a user's older or edited workbook holds).
        static string Edited(Action<HSSFWorkbook> edit)
        {
            string path = Path.Combine(Workbook.NewFolder(), "edited.xls");
            HSSFWorkbook wb;
            // The template is read into memory and its stream is closed before anything is
            // written, so the edit changes only the copy in the new folder.
            using (var fs = File.OpenRead(Workbook.Template)) wb = new HSSFWorkbook(fs);
            edit(wb);
            using (var fs = File.Create(path)) wb.Write(fs);
            return path;
        }

        static string LastLog(string name)
        {
            string text = Workbook.Log(name);
            // Several runs on the same day append to one log, so only the text after the last
            // Start Time: belongs to the latest run. Stripping \r lets the expected strings use
            // \n. A log without that marker makes LastIndexOf return -1 and Substring throw.
            return text.Substring(text.LastIndexOf("Start Time:", StringComparison.Ordinal)).Replace("\r", "");
        }

        static string Address(string name, string mail1)
        {
            // Expected address block: name, three address lines and postcode padded to 40, 40, 40,
            // 40 and 10, then 30 blank columns. After that comes mail1 padded to 40 (blank when
            // null), then 90 trailing blanks.
            return name.PadRight(40) + "No 1 Jalan A".PadRight(40) + "Taman B".PadRight(40) + "Kuala Lumpur".PadRight(40) + "50000".PadRight(10)
                + new string(' ', 30) + (mail1 ?? "").PadRight(40) + new string(' ', 90);
        }

        [Fact]
        public void GenerateWritesPaymentInvoiceReportAndLog()
        {
            string input = Workbook.Filled(Sheet, 5, new[]
            {
                Payment("PAY001", 1000.0, "Ali Bin Abu", null, "INV-1", 600.0),
                Invoice("INV-2", 400.0),
                Payment("PAY002", 250.5, "Siti Aminah", "PO Box 12", "INV-3", 250.5),
            });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output, report: true);
                Assert.Equal("Choice Payment Service (CPS)", FormDriver.Field<Label>(form, "lblTitle").Text);

                var boxes = FormDriver.Click(form, "cmdGenerate");

                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, boxes);
                // Each payment line starts with the run day as ddMMyy, so only that prefix is
                // checked against today and the rest is compared from offset 12.
                string today = DateTime.Now.ToString("ddMMyy");
                var payments = File.ReadAllLines(Path.Combine(output, "Payment.txt"));
                Assert.Equal(2, payments.Length);
                Assert.StartsWith(today, payments[0]);
                // Layout after the 12-character prefix: 20 blanks, the reference in 20, the fixed
                // 11, the amount in cents in 15 digits (1000.0 gives 100000, 250.5 gives 25050),
                // the value date 150626, then the address block.
                Assert.Equal(new string(' ', 20) + "PAY001".PadRight(20) + "11" + "000000000100000" + "150626" + Address("Ali Bin Abu", null), payments[0].Substring(12));
                Assert.Equal(new string(' ', 20) + "PAY002".PadRight(20) + "11" + "000000000025050" + "150626" + Address("Siti Aminah", "PO Box 12"), payments[1].Substring(12));
                // Invoice lines hold the payment reference in 20, the invoice date, the invoice
                // reference in 20 and the amount in cents in 15. The INV-2 row carries PAY001
                // because its payment cells were empty, and 600 plus 400 equals PAY001's 1000.
                Assert.Equal(new[]
                {
                    "PAY001".PadRight(20) + "020526" + "INV-1".PadRight(20) + "000000000060000",
                    "PAY001".PadRight(20) + "020526" + "INV-2".PadRight(20) + "000000000040000",
                    "PAY002".PadRight(20) + "020526" + "INV-3".PadRight(20) + "000000000025050",
                }, File.ReadAllLines(Path.Combine(output, "Invoice.txt")));

                // The report is named CPS plus ddMMyy; Workbook.Cell reads it by row and column.
                // Row 9 shows PAY001 together with its second invoice, INV-2.
                string xls = Path.Combine(output, "CPS" + today + ".xls");
                Assert.Equal("CPS", Workbook.Cell(xls, null, 3, 6));
                Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), Workbook.Cell(xls, null, 5, 6));
                Assert.Equal("Payment Reference", Workbook.Cell(xls, null, 7, 1));
                Assert.Equal(new[] { "PAY001", "15/06/2026", "Ali Bin Abu", "02/05/2026", "INV-2", "400.00" },
                    Enumerable.Range(1, 6).Select(c => Workbook.Cell(xls, null, 9, c)));
                Assert.Equal("PAY002", Workbook.Cell(xls, null, 10, 1));
                // The total 1,250.50 is 1000 + 250.5. The count of 3 below it matches the three
                // invoice rows, not the two payments.
                Assert.Equal(new[] { "TOTAL AMOUNT :", "1,250.50" }, new[] { 5, 6 }.Select(c => Workbook.Cell(xls, null, 12, c)));
                Assert.Equal("3", Workbook.Cell(xls, null, 13, 6));
                Assert.Equal("*** End of Report ***", Workbook.Cell(xls, null, 15, 1));

                Assert.Contains("Successful! There are no error/warning found!", LastLog("CPS" + today));
                menu.Dispose();
            }
        }

        [Fact]
        public void FieldLengthsAndDayFirstDatesTypedAsTextAreRead()
        {
            var payment = Payment("PAY001", 1000.0, "Ali Bin Abu", null, "INV-1", 1000.0);
            // Dates typed as text are read day first, so 5/3/2026 must become 050326, that is 5
            // March rather than 3 May.
            payment[2] = "5/3/2026";
            payment[12] = "5/3/2026";
            string input = Workbook.Filled(Sheet, 5, new[] { payment }), output = Workbook.NewFolder();
            // Rewrites the sheet's field-length cells as text, so the run has to accept lengths
            // stored that way.
            Workbook.LengthsAsText(input, Sheet);
            using (var menu = FormDriver.StartMenu())
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(Open(menu, input, output), "cmdGenerate"));
            // Offset 69 is 12 prefix + 20 blanks + 20 reference + 2 + 15 amount, which is where
            // the value date starts.
            Assert.Equal("050326", File.ReadAllLines(Path.Combine(output, "Payment.txt"))[0].Substring(69, 6));
            Assert.Equal("PAY001".PadRight(20) + "050326", File.ReadAllLines(Path.Combine(output, "Invoice.txt"))[0].Substring(0, 26));
        }

        [Fact]
        public void RepeatedReferenceAndRowErrorsAreLoggedAndNoFileIsWritten()
        {
            var missingName = Payment("PAY003", 10.0, null, null, "INV-5", 10.0);
            var orphan = Invoice("INV-6", 5.0);
            string input = Workbook.Filled(Sheet, 5, new[]
            {
                Payment("PAY001", 1000.0, "Ali Bin Abu", null, "INV-1", 600.0),
                Payment("PAY001", 20.0, "Ah Kow", null, "INV-4", 20.0),
                missingName,
                new object[] { "PAY004", 10.0, ValueDate, "Muthu", "A1", "A2", "A3", "11900" },
                orphan,
            });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var boxes = FormDriver.Click(Open(menu, input, output), "cmdGenerate");

                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log" }, boxes);
                // Errors in any row stop every output, so neither text file nor the report is
                // written.
                Assert.Empty(Directory.GetFiles(output));
                string log = LastLog("CPS" + DateTime.Now.ToString("ddMMyy"));
                // Messages are numbered in the order they were found, 1 to 3 here, each under its
                // sheet and line.
                Assert.Contains("Sheet :CPS, line 6\n1    One Payment with reference no.:PAY001 already exists.", log);
                Assert.Contains("Sheet :CPS, line 7\n2    Validation Summary:\n\t1. Beneficiary Name is empty.", log);
                Assert.Contains("Sheet :CPS, line 8\n3    The first payment detail is empty.", log);
                menu.Dispose();
            }
        }

        [Fact]
        public void BrowseChecksTheBnmCodeSheet()
        {
            string noBnm = Edited(wb => wb.RemoveSheetAt(wb.GetSheetIndex("BNM Code")));
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, Workbook.Template, Workbook.NewFolder());
                // The plain template passes the browse check and enables Generate, which gives a
                // known state before the bad workbook is tried.
                Assert.True(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);

                FormDriver.Field<OpenFileDialog>(form, "openFileDialog1").FileName = noBnm;
                var boxes = FormDriver.Click(form, "cmdBrowseFile", "Open");

                Assert.Equal(new[] { "Open|", "Invalid Excel Template|BNM Code sheet cannot found. Please download the updated template." }, boxes);
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
                Assert.Contains("Sheet :, line 0\n2    BNM Code sheet cannot found.", LastLog("CPS" + DateTime.Now.ToString("yyyyMMdd")));
                menu.Dispose();
            }
        }

        [Fact]
        public void GenerateChecksTheSheet()
        {
            string output = Workbook.NewFolder();
            string failed = "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log";
            // Removes the cells at zero-based columns 13 and 14 from rows 0 and 3, leaving those
            // rows 13 cells wide.
            string narrow = Edited(wb => { foreach (int r in new[] { 0, 3 }) { var row = wb.GetSheet(Sheet).GetRow(r); row.RemoveCell(row.GetCell(14)); row.RemoveCell(row.GetCell(13)); } });
            string noSheet = Edited(wb => wb.RemoveSheetAt(wb.GetSheetIndex(Sheet)));
            using (var menu = FormDriver.StartMenu())
            {
                // The untouched template has no data rows, so the run fails and the log gives the
                // reason. The narrow and missing-sheet cases put their reason straight into the
                // box instead of pointing to the log.
                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log" },
                    FormDriver.Click(Open(menu, Workbook.Template, output), "cmdGenerate"));
                Assert.Contains("No transaction found in the file.", LastLog("CPS" + DateTime.Now.ToString("ddMMyy")));
                Assert.Equal(new[] { "Convert Summary|The columns of the sheet is less than 15." }, FormDriver.Click(Open(menu, narrow, output), "cmdGenerate"));
                Assert.Equal(new[] { "Convert Summary|Excel sheet (CPS) could not found!" }, FormDriver.Click(Open(menu, noSheet, output), "cmdGenerate"));
                Assert.Empty(Directory.GetFiles(output));

                // A folder already holds the name the payment file gets, so writing it fails.
                string blocked = Workbook.NewFolder();
                Directory.CreateDirectory(Path.Combine(blocked, "Payment.txt"));
                string input = Workbook.Filled(Sheet, 5, new[] { Payment("PAY001", 10.0, "Ali Bin Abu", null, "INV-1", 10.0) });
                Assert.Equal(new[] { failed }, FormDriver.Click(Open(menu, input, blocked), "cmdGenerate"));

                // The report's name taken: the text files are written, the report is not, and the log says why.
                blocked = Workbook.NewFolder();
                Directory.CreateDirectory(Path.Combine(blocked, "CPS" + DateTime.Now.ToString("ddMMyy") + ".xls"));
                var boxes = FormDriver.Click(Open(menu, input, blocked, report: true), "cmdGenerate");
                // The report error box comes first and the general failure box last. Exactly two
                // .txt files show that the text output finished before the report write failed.
                Assert.StartsWith("Excel Report Error|Unexpected Error: ", boxes[0]);
                Assert.Equal(failed, boxes.Last());
                Assert.Equal(2, Directory.GetFiles(blocked, "*.txt").Length);
                // The exception text shown in the box is also written to the log.
                Assert.Contains(boxes[0].Substring("Excel Report Error|".Length), LastLog("CPS" + DateTime.Now.ToString("ddMMyy")));
                menu.Dispose();
            }
        }

        [Fact]
        public void CloseOpensTheMainPage()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "CPSMenu");
                FormDriver.Click(form, "cmdClose");
                // Closing the module brings back a visible main page and records it in
                // frmMenu.frmLoaded by its lowercase name.
                Assert.Contains(menu.MdiChildren, f => f is frmMainPage && f.Visible);
                Assert.Equal("frmmainpage", frmMenu.frmLoaded);
                menu.Dispose();
            }
        }
    }
}
