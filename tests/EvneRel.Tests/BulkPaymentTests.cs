/*
 * Runs the bulk payment modules (With Email, Without Email, Encryption) end to end through the
 * menu and checks their output byte for byte. Most tests build an input workbook from the static
 * row tables with Workbook.Filled. They open a module through Open, then fill the folder, company
 * and PIN through Generate. Last they read back the upload text file, the .xls report that shares
 * its name, and the log. FormDriver.Click returns the message boxes it saw as "caption|text"
 * strings, so whole dialogs are compared as string arrays. Tests that need bad data clone the
 * static rows first, so the shared tables stay unchanged for the other tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using Xunit;

namespace EvneRel.Tests
{
    /// <summary>Bulk Payments With Email, Without Email and Encryption, driven from the menu.</summary>
    public class BulkPaymentTests
    {
        /// <summary>
        /// Sheet names in the input workbook, which are also the titles the two forms show, as
        /// asserted after opening.
        /// </summary>
        const string WithEmail = "Bulk Payments - With Email", NoEmail = "Bulk Payments - Without Email";

        /// <summary>
        /// One CompanyInfo row of name and org code; the numeric 12345.0 appears as "12345" in the
        /// combo item, the label and the upload header.
        /// </summary>
        static readonly object[][] Company = { new object[] { "ABC SDN BHD", 12345.0 } };

        // Main columns 1-9 (name, ID, bank, account, amount, ref, e-mail, payment ref, description),
        // extension columns 10-13 (invoice no, date, description, amount).
        static readonly object[][] EmailRows =
        {
            new object[] { "ALI BIN ABU", "850101145678", "27-MALAYAN BANKING BERHAD", "512345678901", 1500.5, "TRX0001", "ali@example.com", "PAY0001", "MARCH FEES", "INV1001", "05/03/2024", "CONSULTING FEE", 1500.5 },
            new object[] { null, null, null, null, null, null, null, null, null, "INV1002", new DateTime(2024, 3, 6), "TRAVEL CLAIM", 20.0 },
            new object[] { "SITI AMINAH", null, "35-CIMB BANK BERHAD", "8001234567", 250.0, "TRX0002", "siti@example.com,hr@example.com", "PAY0002" },
        };

        /// <summary>
        /// Seven main columns only; the second row's bank cell "35" has no description yet still
        /// becomes "3500000", and its null ID becomes 20 blanks.
        /// </summary>
        static readonly object[][] NoEmailRows =
        {
            new object[] { "ALI BIN ABU", "850101145678", "27-MALAYAN BANKING BERHAD", "512345678901", 1500.5, "TRX0001", "MARCH FEES" },
            new object[] { "SITI AMINAH", null, "35", "8001234567", 250.0, "TRX0002" },
        };

        /// <summary>Opens the module from the menu and loads the workbook through the Browse button.</summary>
        static Form Open(Form menu, string item, string input, out List<string> boxes)
        {
            Form form = FormDriver.OpenModule(menu, item);
            FormDriver.Field<OpenFileDialog>(form, "openFileDialog1").FileName = input;
            // The file dialog's own "Open" entry is dropped, so the caller sees only boxes raised
            // by the module's template checks, which is empty for a good workbook.
            boxes = FormDriver.Click(form, "cmdBrowseFile", "Open").Where(b => !b.StartsWith("Open")).ToList();
            return form;
        }

        /// <summary>Picks the output folder through the Browse button's folder dialog.</summary>
        static void Folder(Form form, string output)
        {
            FormDriver.Field<FolderBrowserDialog>(form, "folderBrowserDialog1").SelectedPath = output;
            // Picking a folder must raise only the folder dialog and copy the chosen path into
            // txtOutputPath; Generate relies on that text.
            Assert.Equal(new[] { "Browse For Folder|" }, FormDriver.Click(form, "cmdBrowseFolder"));
            Assert.Equal(output, FormDriver.Field<TextBox>(form, "txtOutputPath").Text);
        }

        /// <summary>Picks the folder and the company, types the PIN, sets the Report box, then Generates.</summary>
        static List<string> Generate(Form form, string output, bool report = true)
        {
            Folder(form, output);
            FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
            // The six PIN boxes each hold one digit, "1" to "6"; Generate refuses to run while any
            // is empty.
            for (int i = 1; i <= 6; i++) FormDriver.Field<TextBox>(form, "txtFCP" + i).Text = i.ToString();
            FormDriver.Field<CheckBox>(form, "chkExcelReport").Checked = report;
            return FormDriver.Click(form, "cmdGenerate");
        }

        static string Header()
        {
            // Header record: "01", the five-character org code, the company name padded to 40,
            // today as ddMMyyyy, 16 zeros, then two spaces.
            return "01" + "12345" + "ABC SDN BHD".PadRight(40) + DateTime.Now.ToString("ddMMyyyy") + new string('0', 16) + "  ";
        }

        [Fact]
        public void WithEmailWritesUploadFileReportAndLog()
        {
            string input = Workbook.Filled("CompanyInfo", 5, Company, WithEmail, 4, EmailRows), output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                List<string> browse;
                Form form = Open(menu, "BulkPaymentEmailMenu", input, out browse);
                Assert.Empty(browse);
                Assert.Equal(WithEmail, form.Text);
                Assert.Equal("ABC SDN BHD (12345)", FormDriver.Field<ComboBox>(form, "comboCompanyCode").Items[0]);

                // Generate with the Report box ticked produces exactly one box when it works.
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, Generate(form, output));
                Assert.Equal("12345", FormDriver.Field<Label>(form, "lblOrgCode").Text);

                string txt = Assert.Single(Directory.GetFiles(output, "*.txt"));
                string name = Path.GetFileNameWithoutExtension(txt);
                // The upload file is named "AP" plus a 14-digit stamp; the report and the log are
                // found by this same name.
                Assert.Matches(@"^AP\d{14}$", name);
                // Amounts are in cents, zero-filled to 13 digits: 1500.5 gives 0000000150050, 20.0
                // gives 0000000002000. The bank code before '-' is right-filled with zeros to 7
                // ("27" gives "2700000"). Invoice lines start "00" and repeat the preceding
                // payment's ref "PAY0001", and the extension-only row belongs to ALI. The trailer
                // "03" carries the payment count 000002 and the total 1500.50 + 250.00 = 1750.50
                // as 0000000175050; invoice lines are not counted.
                Assert.Equal(new[]
                {
                    Header(),
                    "02" + "2700000" + "512345678901".PadRight(16) + "ALI BIN ABU".PadRight(40) + "0000000150050" + "TRX0001".PadRight(20)
                        + "850101145678".PadRight(20) + "2" + "ali@example.com".PadRight(50) + "PAY0001".PadRight(20) + "MARCH FEES".PadRight(20),
                    "00" + "PAY0001".PadRight(20) + "INV1001".PadRight(20) + "CONSULTING FEE".PadRight(40) + "0000000150050" + "05032024" + new string(' ', 10),
                    "00" + "PAY0001".PadRight(20) + "INV1002".PadRight(20) + "TRAVEL CLAIM".PadRight(40) + "0000000002000" + "06032024" + new string(' ', 10),
                    "02" + "3500000" + "8001234567".PadRight(16) + "SITI AMINAH".PadRight(40) + "0000000025000" + "TRX0002".PadRight(20)
                        + new string(' ', 20) + "2" + "siti@example.com,hr@example.com".PadRight(50) + "PAY0002".PadRight(20) + new string(' ', 20),
                    "03" + "000002" + "0000000175050",
                }, File.ReadAllLines(txt));

                // The report takes the upload file's name with .xls; the cell coordinates below
                // are the ones Workbook.Cell reads, with a null sheet argument.
                string xls = Path.Combine(output, name + ".xls");
                Assert.Equal("CALDANO BizConverter", Workbook.Cell(xls, null, 2, 11));
                Assert.Equal("BULK PAYMENT", Workbook.Cell(xls, null, 3, 11));
                Assert.Equal("ABC SDN BHD (Org Code - 12345)", Workbook.Cell(xls, null, 9, 3));
                Assert.Equal(DateTime.Now.ToString("dd-MM-yyyy"), Workbook.Cell(xls, null, 9, 10));
                Assert.Equal("Payment Amount", Workbook.Cell(xls, null, 11, 10));
                Assert.True(Workbook.Bold(xls, 9, 1) && Workbook.Bold(xls, 11, 10));
                // Columns 1, 4, 8 and 10 of report row 12 hold the first payment's reference,
                // name, account and amount, with the amount formatted with a thousands separator.
                Assert.Equal(new[] { "TRX0001", "ALI BIN ABU", "512345678901", "1,500.50" },
                    new[] { 1, 4, 8, 10 }.Select(c => Workbook.Cell(xls, null, 12, c)));
                Assert.Equal(new[] { "TRX0002", "SITI AMINAH", "8001234567", "250.00" },
                    new[] { 1, 4, 8, 10 }.Select(c => Workbook.Cell(xls, null, 13, c)));
                // The totals rows sit two rows under the last payment row and count only the two
                // payments.
                Assert.Equal("TOTAL AMOUNT :|1,750.50", Workbook.Cell(xls, null, 14, 8) + "|" + Workbook.Cell(xls, null, 14, 10));
                Assert.Equal("TOTAL PAYMENTS :|2", Workbook.Cell(xls, null, 15, 8) + "|" + Workbook.Cell(xls, null, 15, 10));
                Assert.Equal("*** End of Report ***", Workbook.Cell(xls, null, 17, 1));
                Assert.Contains("Successful! There are no error/warning found!", Workbook.Log(name));

                // Unticked Report: the upload file only.
                Directory.Delete(output, true);
                // The folder is recreated empty so that Assert.Single below sees only the file
                // written with Report unticked.
                Directory.CreateDirectory(output);
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, Generate(form, output, false));
                Assert.Single(Directory.GetFiles(output));
            }
        }

        [Fact]
        public void WithEmailRowErrorsAreLoggedAndNoFileIsWritten()
        {
            // Each row array is cloned, so changing a cell here leaves the shared EmailRows
            // untouched; the cell values themselves are strings, numbers or dates, so a shallow
            // copy is enough.
            var rows = EmailRows.Select(r => (object[])r.Clone()).ToArray();
            rows[2][2] = "99-NO SUCH BANK";
            rows[0][6] = "ali.example.com";
            string input = Workbook.Filled("CompanyInfo", 5, Company, WithEmail, 4, rows), output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                List<string> browse;
                Form form = Open(menu, "BulkPaymentEmailMenu", input, out browse);
                var boxes = Generate(form, output);
                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at "
                    + Application.StartupPath + "\\Log" }, boxes);
                // Any row error stops the upload file, so the output folder stays empty.
                Assert.Empty(Directory.GetFiles(output));
                // The log is found through the form's OutputName field, because no upload file
                // exists to take the name from.
                string log = Workbook.Log(FormDriver.Field<string>(form, "OutputName"));
                Assert.Contains("Sheet :" + WithEmail + ", line 4", log);
                Assert.Contains("Beneficiary Email not a valid Email.", log);
                Assert.Contains("Sheet :" + WithEmail + ", line 6", log);
                Assert.Contains("Not valid BNM Code", log);
            }
        }

        /// <summary>A filled copy of the template changed through NPOI (a sheet removed, a cell emptied).</summary>
        static string Edited(Action<HSSFWorkbook> edit)
        {
            // Fills only CompanyInfo, so the workbook keeps the template's other sheets; the edit
            // then removes or blanks one part of the template.
            string path = Workbook.Filled("CompanyInfo", 5, Company);
            HSSFWorkbook wb;
            // The workbook is read fully into memory and the stream is closed before the same path
            // is rewritten by File.Create.
            using (var fs = File.OpenRead(path)) wb = new HSSFWorkbook(fs);
            edit(wb);
            using (var fs = File.Create(path)) wb.Write(fs);
            return path;
        }

        [Fact]
        public void BrowseChecksTemplateSheets()
        {
            // Removing the "BNM Code" sheet must fail the template check before any data is read.
            string noBnm = Edited(wb => wb.RemoveSheetAt(wb.GetSheetIndex("BNM Code")));
            string noLength = Edited(wb => wb.GetSheet("CompanyInfo").GetRow(0).RemoveCell(wb.GetSheet("CompanyInfo").GetRow(0).GetCell(1)));
            using (var menu = FormDriver.StartMenu())
            {
                foreach (string item in new[] { "BulkPaymentEmailMenu", "BulkPaymentNoEmailMenu" })
                {
                    List<string> boxes;
                    Form form = Open(menu, item, noBnm, out boxes);
                    // A failed template check leaves Generate disabled, so no conversion can start
                    // from that workbook.
                    Assert.Equal(new[] { "Invalid Excel Template|BNM Code sheet cannot found. Please download the updated template." }, boxes);
                    Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);

                    // Both bad workbooks are checked in both modules, so the template check is the
                    // same for With Email and Without Email.
                    form = Open(menu, item, noLength, out boxes);
                    Assert.Equal(new[] { "Invalid Excel Template|One or more field length or field name is empty!" }, boxes);
                    string log = Workbook.Log(FormDriver.Field<string>(form, "OutputName"));
                    Assert.Contains("Sheet :CompanyInfo, line 1", log);
                    Assert.Contains("Field length at column 2 is empty.", log);
                }
            }
        }

        [Fact]
        public void WithEmailPinBoxesTakeDigitsAndGenerateChecksPinAndDate()
        {
            string input = Workbook.Filled("CompanyInfo", 5, Company, WithEmail, 4, EmailRows);
            using (var menu = FormDriver.StartMenu())
            {
                List<string> boxes;
                Form form = Open(menu, "BulkPaymentEmailMenu", input, out boxes);
                var pin1 = FormDriver.Field<TextBox>(form, "txtFCP1");
                pin1.Text = "x";
                // The KeyUp handler is called directly because setting Text raises no key events;
                // a non-digit is cleared.
                FormDriver.Call(form, "txtFCP1_KeyUp", pin1, new KeyEventArgs(Keys.X));
                Assert.Equal("", pin1.Text);
                // The box gets focus first, so the move of ActiveControl to txtFCP2 after a digit
                // is the handler's own doing.
                pin1.Focus();
                pin1.Text = "7";
                FormDriver.Call(form, "txtFCP1_KeyUp", pin1, new KeyEventArgs(Keys.D7));
                Assert.Same(FormDriver.Field<TextBox>(form, "txtFCP2"), form.ActiveControl);

                Folder(form, Workbook.NewFolder());
                FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
                // All PIN boxes are still empty here, so this box shows the PIN check.
                Assert.Equal(new[] { "Invalid Input File|Please Insert Security PIN." }, FormDriver.Click(form, "cmdGenerate"));
                FormDriver.Field<DateTimePicker>(form, "dtpPaymentDate").Value = DateTime.Now.AddDays(-2);
                // The PIN is still empty, yet the date message appears, so the back-date check
                // runs before the PIN check; two days back is past the one day allowed.
                Assert.Equal(new[] { "Invalid Date|You are not allowed to select back date one day before." }, FormDriver.Click(form, "cmdGenerate"));
            }
        }

        [Fact]
        public void NoEmailWritesUploadFileReportAndLog()
        {
            // Same flow as the With Email test, but the sheet has no e-mail, payment ref or
            // invoice columns, so no "00" lines can appear.
            string input = Workbook.Filled("CompanyInfo", 5, Company, NoEmail, 4, NoEmailRows), output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                List<string> browse;
                Form form = Open(menu, "BulkPaymentNoEmailMenu", input, out browse);
                Assert.Empty(browse);
                Assert.Equal(NoEmail, form.Text);
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, Generate(form, output));
                Assert.Equal("12345", FormDriver.Field<Label>(form, "lblOrgCode").Text);

                string txt = Assert.Single(Directory.GetFiles(output, "*.txt"));
                string name = Path.GetFileNameWithoutExtension(txt);
                Assert.Matches(@"^AP\d{14}$", name);
                // The detail records lack the e-mail and payment ref fields, so the description
                // follows the "2" flag directly; the trailer totals match the With Email test.
                Assert.Equal(new[]
                {
                    Header(),
                    "02" + "2700000" + "512345678901".PadRight(16) + "ALI BIN ABU".PadRight(40) + "0000000150050" + "TRX0001".PadRight(20)
                        + "850101145678".PadRight(20) + "2" + "MARCH FEES".PadRight(20),
                    "02" + "3500000" + "8001234567".PadRight(16) + "SITI AMINAH".PadRight(40) + "0000000025000" + "TRX0002".PadRight(20)
                        + new string(' ', 20) + "2" + new string(' ', 20),
                    "03" + "000002" + "0000000175050",
                }, File.ReadAllLines(txt));

                string xls = Path.Combine(output, name + ".xls");
                Assert.Equal("ABC SDN BHD (Org Code - 12345)", Workbook.Cell(xls, null, 9, 3));
                Assert.Equal(new[] { "TRX0001", "ALI BIN ABU", "512345678901", "1,500.50" },
                    new[] { 1, 4, 8, 10 }.Select(c => Workbook.Cell(xls, null, 12, c)));
                Assert.Equal("TOTAL AMOUNT :|1,750.50", Workbook.Cell(xls, null, 14, 8) + "|" + Workbook.Cell(xls, null, 14, 10));
                Assert.Equal("TOTAL PAYMENTS :|2", Workbook.Cell(xls, null, 15, 8) + "|" + Workbook.Cell(xls, null, 15, 10));
                Assert.Equal("*** End of Report ***", Workbook.Cell(xls, null, 17, 1));
                Assert.Contains("Successful! There are no error/warning found!", Workbook.Log(name));
            }
        }

        [Fact]
        public void NoEmailEmptyMandatoryFieldIsLoggedAndNoFileIsWritten()
        {
            var rows = NoEmailRows.Select(r => (object[])r.Clone()).ToArray();
            rows[1][3] = null;
            string input = Workbook.Filled("CompanyInfo", 5, Company, NoEmail, 4, rows), output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                List<string> browse;
                Form form = Open(menu, "BulkPaymentNoEmailMenu", input, out browse);
                Assert.StartsWith("Convert Summary|There are some errors found and the file is not generated successfully.", Generate(form, output).Single());
                Assert.Empty(Directory.GetFiles(output));
                string log = Workbook.Log(FormDriver.Field<string>(form, "OutputName"));
                Assert.Contains("Sheet :" + NoEmail + ", line 5", log);
                Assert.Contains("Beneficiary Account No is empty.", log);
            }
        }

        [Fact]
        public void EncryptTurnsUploadFileIntoDat()
        {
            string input = Workbook.Filled("CompanyInfo", 5, Company, NoEmail, 4, NoEmailRows), output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                List<string> browse;
                // Report unticked, so only the upload text file is written, and Single below finds
                // it.
                Generate(Open(menu, "BulkPaymentNoEmailMenu", input, out browse), output, false);
                string txt = Directory.GetFiles(output, "*.txt").Single();
                string[] lines = File.ReadAllLines(txt);

                Form form = FormDriver.OpenModule(menu, "BulkPaymentEncryptionMenu");
                Assert.Equal("Bulk Payments Encryption", form.Text);
                // Encrypt stays disabled until a file has been browsed.
                Assert.False(FormDriver.Field<Button>(form, "cmdEncrypt").Enabled);
                FormDriver.Field<OpenFileDialog>(form, "openFileDialog1").FileName = txt;
                Assert.Equal(new[] { "Status Encrypt File|Success Encrypted File" },
                    FormDriver.Click(form, "cmdBrowseFile", "Open").Where(b => !b.StartsWith("Open")).Concat(FormDriver.Click(form, "cmdEncrypt")));
                // A successful encryption deletes the source text file and writes a .dat with the
                // same base name.
                Assert.False(File.Exists(txt));

                // Each line padded to 149, every byte but the newline shifted by 3, 11, 1, 29, 10, 34, 7, 10 in turn.
                int[] shift = { 10, 3, 11, 1, 29, 10, 34, 7 };
                var expected = new List<byte>();
                foreach (string line in lines)
                {
                    byte[] b = Encoding.ASCII.GetBytes(line.PadRight(149));
                    // The table index is (k + 1) % 8, so byte 0 takes shift[1] = 3 and byte 7
                    // takes shift[0] = 10; k restarts at 0 on every line, so each line begins the
                    // cycle again. The sums are cast to byte, so any value over 255 wraps.
                    for (int k = 0; k < b.Length; k++) expected.Add((byte)(b[k] + shift[(k + 1) % 8]));
                    expected.Add((byte)'\n');
                }
                // The expected bytes end each line with a bare '\n', so the .dat holds no '\r'
                // even though the text file was read line by line.
                Assert.Equal(expected.ToArray(), File.ReadAllBytes(Path.ChangeExtension(txt, ".dat")));

                // Encrypt is off after success; clicked again (as if still on), the file is gone.
                Assert.False(FormDriver.Field<Button>(form, "cmdEncrypt").Enabled);
                // The button is re-enabled by hand to reach the check that runs when the chosen
                // file no longer exists.
                FormDriver.Field<Button>(form, "cmdEncrypt").Enabled = true;
                Assert.Equal(new[] { "Invalid Input File|Please select a valid file to proceed." }, FormDriver.Click(form, "cmdEncrypt"));
            }
        }

        [Fact]
        public void FailedWriteIsReportedAsError()
        {
            // The workbook holds both payment sheets, so the same file serves both modules in the
            // loop.
            string input = Workbook.Filled("CompanyInfo", 5, Company, WithEmail, 4, EmailRows, NoEmail, 4, NoEmailRows);
            string failed = "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Application.StartupPath + "\\Log";
            using (var menu = FormDriver.StartMenu())
            {
                foreach (string item in new[] { "BulkPaymentEmailMenu", "BulkPaymentNoEmailMenu" })
                {
                    List<string> browse;
                    Form form = Open(menu, item, input, out browse);
                    // The picked folder is replaced by a file before Generate, so the upload file cannot be written.
                    string output = Path.Combine(Workbook.NewFolder(), "out");
                    // The folder must exist while it is picked, because Folder asserts the dialog
                    // result; afterwards the path is turned into a file.
                    Directory.CreateDirectory(output);
                    Folder(form, output);
                    Directory.Delete(output);
                    // An empty file now occupies the folder's path, so writing the upload file
                    // inside it fails and Generate reports the general error box.
                    File.WriteAllText(output, "");
                    FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
                    for (int i = 1; i <= 6; i++) FormDriver.Field<TextBox>(form, "txtFCP" + i).Text = i.ToString();
                    Assert.Equal(new[] { failed }, FormDriver.Click(form, "cmdGenerate"));
                }

                // With Email, the report's name taken: the upload file is written, the report is not, and the log says why.
                List<string> none;
                Form email = Open(menu, "BulkPaymentEmailMenu", input, out none);
                string folder = Workbook.NewFolder();
                // Occupies the report's name ahead of time, so the text file can be written but
                // the .xls cannot.
                Workbook.BlockStamped(folder, "AP", ".xls");
                var boxes = Generate(email, folder);
                // With Email shows its own report error first and then the general failure box,
                // even though the text file was written.
                Assert.StartsWith("Excel Report Error|Unexpected Error: ", boxes[0]);
                Assert.Equal(failed, boxes.Last());
                Assert.Single(Directory.GetFiles(folder, "AP*.txt"));
                // The text after the caption must appear in the log, so the same error is both
                // shown and logged.
                Assert.Contains(boxes[0].Substring("Excel Report Error|".Length), Workbook.Log(FormDriver.Field<string>(email, "OutputName")));

                // Without Email shows no box of its own; its log says why.
                Form noEmail = Open(menu, "BulkPaymentNoEmailMenu", input, out none);
                folder = Workbook.NewFolder();
                Workbook.BlockStamped(folder, "AP", ".xls");
                Assert.Equal(new[] { failed }, Generate(noEmail, folder));
                Assert.Single(Directory.GetFiles(folder, "AP*.txt"));
                string log = Workbook.Log(FormDriver.Field<string>(noEmail, "OutputName"));
                // Only the part of the log from the last "Start Time:" on is searched, so the
                // assertion checks the latest run's entries.
                Assert.Contains("Unexpected Error: ", log.Substring(log.LastIndexOf("Start Time:")));
            }
        }

        [Fact]
        public void FieldLengthsHeldAsTextAreRead()
        {
            // Row 1 of each sheet is overwritten with the field lengths as text instead of
            // numbers: CompanyInfo gets 40 and 5, the widths of the header's name and org code;
            // With Email gets 13 lengths and Without Email 7, one per column.
            string input = Workbook.Filled("CompanyInfo", 1, new[] { new object[] { "40", "5" } }, "CompanyInfo", 5, Company,
                WithEmail, 1, new[] { new object[] { "40", "20", "2", "16", "13", "20", "50", "20", "20", "20", "8", "40", "13" } }, WithEmail, 4, EmailRows,
                NoEmail, 1, new[] { new object[] { "40", "20", "2", "16", "13", "20", "20" } }, NoEmail, 4, NoEmailRows);
            using (var menu = FormDriver.StartMenu())
            {
                foreach (string item in new[] { "BulkPaymentEmailMenu", "BulkPaymentNoEmailMenu" })
                {
                    List<string> browse;
                    Form form = Open(menu, item, input, out browse);
                    Assert.Empty(browse);
                    string output = Workbook.NewFolder();
                    Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, Generate(form, output, false));
                    // A header identical to the one built from numeric lengths shows that the text
                    // lengths were read as the same widths.
                    Assert.Equal(Header(), File.ReadAllLines(Assert.Single(Directory.GetFiles(output)))[0]);
                }
            }
        }

        [Fact]
        public void DayFirstInvoiceDateTypedAsTextIsRead()
        {
            var rows = new[] { (object[])EmailRows[0].Clone() };
            // The invoice date cell now holds text instead of a date value, written day first.
            rows[0][10] = "5/3/2024";
            string input = Workbook.Filled("CompanyInfo", 5, Company, WithEmail, 4, rows), output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                List<string> browse;
                Form form = Open(menu, "BulkPaymentEmailMenu", input, out browse);
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, Generate(form, output, false));
                // The text is read day first, so the upload file shows the same ddMMyyyy date,
                // right after the 1500.50 amount, as the original date cell gave.
                Assert.Contains("0000000150050" + "05032024", File.ReadAllText(Assert.Single(Directory.GetFiles(output))));
            }
        }

        [Fact]
        public void CloseReopensMainPage()
        {
            using (var menu = FormDriver.StartMenu())
            {
                foreach (string item in new[] { "BulkPaymentEmailMenu", "BulkPaymentNoEmailMenu", "BulkPaymentEncryptionMenu" })
                {
                    Form form = FormDriver.OpenModule(menu, item);
                    // The MDI children are noted before closing, so the check below finds only the
                    // child that the Close button added.
                    var before = menu.MdiChildren.ToList();
                    FormDriver.Field<Button>(form, "cmdClose").PerformClick();
                    // Closing any of the three modules must open a fresh main page as a new MDI
                    // child.
                    Assert.IsType<frmMainPage>(menu.MdiChildren.Except(before).Single());
                }
            }
        }
    }
}
