/*
 * Drives the OSPOS screen. Browse loads a workbook whose CompanyInfo sheet fills the company combo
 * box. ChooseOutput then sets the folder, the company and the payment date, and Generate writes a
 * fixed-width upload file named by the OutputName field, plus a report when chkReport is ticked.
 * The tests check the header, detail and trailer records, the report cells, encryption and
 * checksum round trips, template and row validation, the order of the input checks, field lengths
 * read from text cells, failed writes, and closing back to the main page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace EvneRel.Tests
{
    public class OSPOSTests
    {
        /// <summary>
        /// Windows-1252 is used to read the encrypted file and to total its checksum bytes,
        /// matching the encoding passed to EncryptText.
        /// </summary>
        static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);

        /// <summary>
        /// A CompanyInfo row is 21 columns. The name goes in column 1, the sponsor in column 20 and
        /// the code in column 21; all other columns stay null.
        /// </summary>
        static object[] CompanyRow(string name, string sponsor, string code)
        {
            var row = new object[21];
            row[0] = name; row[19] = sponsor; row[20] = code;
            return row;
        }

        /// <summary>
        /// The combo box shows this single company as "Acme Sponsor (AS01)", which is the sponsor
        /// followed by the code in brackets.
        /// </summary>
        static readonly object[][] Acme = { CompanyRow("Acme College Sdn Bhd", "Acme Sponsor", "AS01") };

        /// <summary>
        /// OSPOS columns in order: name, reference, ID, three address lines, account, currency,
        /// amount, SWIFT code, bank, country and phone. Only the first two characters of the
        /// country text are carried into the record.
        /// </summary>
        static readonly object[] RowA = { "Ali bin Abu", "STU001", "A1234567", "1 Jalan Satu", "Taman Dua", "Kuala Lumpur", "1234567890", "MYR", 1500.5, "MBBEMYKL", "Maybank", "MY - Malaysia", 60123456789.0 };
        static readonly object[] RowB = { "Siti Aminah", "STU002", null, "2 Jalan Tiga", null, null, "9876543210", "USD", 250.0, "CIBBMYKL", "CIMB Bank", "SG - Singapore", null };

        /// <summary>
        /// The detail record is "21" followed by padded fields, 364 characters in all. The amount
        /// is in cents with 15 digits (1500.5 gives 150050), and the phone number read as a double
        /// prints as "60123456789".
        /// </summary>
        static string DetailA = "21" + "STU001".PadRight(20) + "Ali bin Abu".PadRight(40) + "A1234567".PadRight(20) + "1 Jalan Satu".PadRight(35)
            + "Taman Dua".PadRight(35) + "Kuala Lumpur".PadRight(35) + "1234567890".PadRight(20) + "MYR" + "150050".PadLeft(15, '0') + "01" + "AC"
            + "Maybank".PadRight(35) + "MBBEMYKL".PadRight(11) + "MY" + " " + "".PadRight(71) + "60123456789".PadRight(15);
        /// <summary>
        /// Null cells become blanks of the field's full width. The currency is carried over as
        /// "USD", and 250.0 becomes 25000 cents.
        /// </summary>
        static string DetailB = "21" + "STU002".PadRight(20) + "Siti Aminah".PadRight(40) + "".PadRight(20) + "2 Jalan Tiga".PadRight(35)
            + "".PadRight(35) + "".PadRight(35) + "9876543210".PadRight(20) + "USD" + "25000".PadLeft(15, '0') + "01" + "AC"
            + "CIMB Bank".PadRight(35) + "CIBBMYKL".PadRight(11) + "SG" + " " + "".PadRight(71) + "".PadRight(15);

        /// <summary>Opens OSPOS from the menu and browses the workbook as the file dialog would hand it over.</summary>
        static Form Open(Form menu, string workbook, out List<string> boxes)
        {
            var form = FormDriver.OpenModule(menu, "OSPOSMenu");
            boxes = Browse(form, workbook);
            return form;
        }

        /// <summary>Browse, with the file dialog answered Open on the given file; returns the other boxes.</summary>
        static List<string> Browse(Form form, string workbook)
        {
            // The dialog's file name is set before the click, so answering "Open" hands this
            // workbook to the screen.
            FormDriver.Field<OpenFileDialog>(form, "openFileDialog1").FileName = workbook;
            // The file dialog itself is captured as an "Open|" entry, which is dropped so only
            // real message boxes remain.
            return FormDriver.Click(form, "cmdBrowseFile", "Open").Where(b => b != "Open|").ToList();
        }

        /// <summary>
        /// Selecting the company fills lblOrgCode. A payment date of tomorrow is used because the
        /// date two days back is refused.
        /// </summary>
        static void ChooseOutput(Form form, string folder, int company = 0)
        {
            FormDriver.SetField(form, "OutputFolder", new DirectoryInfo(folder));
            FormDriver.Field<TextBox>(form, "txtOutputPath").Text = folder;
            FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = company;
            FormDriver.Field<DateTimePicker>(form, "dtpPaymentDate").Value = DateTime.Today.AddDays(1);
        }

        /// <summary>
        /// The log name follows the last OutputName, so it reads the log of the most recent
        /// generate or browse on this form.
        /// </summary>
        static string Log(Form form)
        {
            return Workbook.Log(FormDriver.Field<string>(form, "OutputName"));
        }

        [Fact]
        public void GenerateWritesUploadFileReportAndLog()
        {
            string input = Workbook.Filled("CompanyInfo", 5, Acme, "OSPOS", 5, new[] { RowA, RowB });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                List<string> boxes;
                var form = Open(menu, input, out boxes);
                Assert.Empty(boxes);
                Assert.Equal("OSPOS", form.Text);
                Assert.Equal(new object[] { "Acme Sponsor (AS01)" }, FormDriver.Field<ComboBox>(form, "comboCompanyCode").Items.Cast<object>());
                ChooseOutput(form, output);
                // The organisation code label shows the code part of the chosen combo entry.
                Assert.Equal("AS01", FormDriver.Field<Label>(form, "lblOrgCode").Text);
                FormDriver.Field<CheckBox>(form, "chkReport").Checked = true;

                boxes = FormDriver.Click(form, "cmdGenerate");

                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, boxes);
                string name = FormDriver.Field<string>(form, "OutputName");
                // OutputName is "OSPOS" followed by a 14-digit stamp, and both the upload file and
                // the report use it.
                Assert.Matches(@"^OSPOS\d{14}$", name);
                var lines = File.ReadAllLines(Path.Combine(output, name + ".txt"));
                // The header holds today's date, the payment date, the code and the sponsor padded
                // to 35. The trailer holds the count as 6 digits, the total in cents as 15 digits
                // (1500.50 + 250.00 = 1750.50 gives 175050) and ten zeros.
                Assert.Equal(new[]
                {
                    "01" + DateTime.Today.ToString("yyyyMMdd") + DateTime.Today.AddDays(1).ToString("yyyyMMdd") + "AS01" + "Acme Sponsor".PadRight(35),
                    DetailA, DetailB,
                    "99" + "000002" + "175050".PadLeft(15, '0') + "0000000000",
                }, lines);

                string report = Path.Combine(output, name + ".xls");
                Assert.Equal("OSPOS", Workbook.Cell(report, null, 3, 11));
                Assert.Equal("Acme College Sdn Bhd (OSPOS Sponsor Code - AS01)", Workbook.Cell(report, null, 9, 3));
                // The "For Period" label and value sit in columns 9 and 11 of row 9, and the value
                // shows the payment date, not today.
                Assert.Equal("For Period :|" + DateTime.Today.AddDays(1).ToString("dd/MM/yyyy"), Workbook.Cell(report, null, 9, 9) + "|" + Workbook.Cell(report, null, 9, 11));
                using (var fs = File.OpenRead(report))
                {
                    var wb = new NPOI.HSSF.UserModel.HSSFWorkbook(fs);
                    // GetRow(8) is zero-based, so it is the same row 9 that Cell addresses from 1.
                    var row9 = wb.GetSheetAt(0).GetRow(8);
                    Assert.True(row9.GetCell(0).CellStyle.GetFont(wb).IsBold);
                    Assert.True(row9.GetCell(8).CellStyle.GetFont(wb).IsBold);
                }
                Assert.Equal(new[] { "Student Reference No.", "Student Name", "Account No.", "Amount" }, new[] { 1, 4, 8, 11 }.Select(c => Workbook.Cell(report, null, 11, c)));
                // Report amounts use a thousands separator, so 1500.5 shows as "1,500.50".
                Assert.Equal(new[] { "STU001", "Ali bin Abu", "1234567890", "1,500.50" }, new[] { 1, 4, 8, 11 }.Select(c => Workbook.Cell(report, null, 12, c)));
                Assert.Equal(new[] { "STU002", "Siti Aminah", "9876543210", "250.00" }, new[] { 1, 4, 8, 11 }.Select(c => Workbook.Cell(report, null, 13, c)));
                // Totals sit two rows below the last detail row, with the label in column 9 and
                // the value in column 11.
                Assert.Equal("TOTAL AMOUNT :|1,750.50", Workbook.Cell(report, null, 14, 9) + "|" + Workbook.Cell(report, null, 14, 11));
                Assert.Equal("TOTAL PAYMENTS :|2", Workbook.Cell(report, null, 15, 9) + "|" + Workbook.Cell(report, null, 15, 11));
                Assert.Equal("*** End of Report ***", Workbook.Cell(report, null, 17, 1));
                Assert.Contains("Successful! There are no error/warning found!", Log(form));
                // A successful run disables Generate, so the same input cannot be converted twice
                // by accident.
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
            }
        }

        [Fact]
        public void EncryptionWritesWhatEncryptTextMakesAndDecryptGivesTheTextBack()
        {
            // Encryption replaces the plain upload file and writes no report, so exactly one file
            // is expected.
            string input = Workbook.Filled("CompanyInfo", 5, Acme, "OSPOS", 5, new[] { RowA, RowB });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                List<string> boxes;
                var form = Open(menu, input, out boxes);
                ChooseOutput(form, output);
                FormDriver.Field<CheckBox>(form, "chkEncryption").Checked = true;

                boxes = FormDriver.Click(form, "cmdGenerate");

                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, boxes);
                // The plain text joins the four records with "\n" and ends with "\n". The written
                // file must differ from this, and EncryptText on this exact text must reproduce
                // the file.
                string plain = string.Join("\n", new[]
                {
                    "01" + DateTime.Today.ToString("yyyyMMdd") + DateTime.Today.AddDays(1).ToString("yyyyMMdd") + "AS01" + "Acme Sponsor".PadRight(35),
                    DetailA, DetailB, "99" + "000002" + "175050".PadLeft(15, '0') + "0000000000",
                }) + "\n";
                var file = Directory.GetFiles(output).Single();
                Assert.Equal(FormDriver.Field<string>(form, "OutputName") + ".txt", Path.GetFileName(file));
                string written = File.ReadAllText(file, Cp1252);
                Assert.NotEqual(plain, written);

                // The middle argument is the checksum passed by reference. After the reflective
                // call, args[1] holds the value the method wrote back.
                var args = new object[] { plain, 0L, Cp1252 };
                Assert.Equal(FormDriver.Call(form, "EncryptText", args), written);
                // EncryptText leaves the same checksum in the form's chksum field as it hands back
                // through the argument.
                Assert.Equal(args[1], FormDriver.Field<long>(form, "chksum"));
                args = new object[] { written, 0L, Cp1252 };
                // DecryptOSPOSText must return exactly the plain text, which includes the final
                // newline.
                Assert.Equal(plain, FormDriver.Call(form, "DecryptOSPOSText", args));
                Assert.Equal(args[1], FormDriver.Field<long>(form, "chksum"));
                // Decryption's checksum is the plain sum of the Windows-1252 bytes of the
                // decrypted text.
                Assert.Equal((long)Cp1252.GetBytes(plain).Sum(b => b), (long)args[1]);
            }
        }

        [Fact]
        public void RowWithEmptyMandatoryFieldIsLoggedAndNoFileIsWritten()
        {
            var bad = (object[])RowB.Clone();
            bad[6] = null;
            string input = Workbook.Filled("CompanyInfo", 5, Acme, "OSPOS", 5, new[] { RowA, bad });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                List<string> boxes;
                var form = Open(menu, input, out boxes);
                ChooseOutput(form, output);
                FormDriver.Field<CheckBox>(form, "chkReport").Checked = true;

                boxes = FormDriver.Click(form, "cmdGenerate");

                // Any row error blocks every output, even with the report ticked.
                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + @"\Log" }, boxes);
                Assert.Empty(Directory.GetFiles(output));
                string log = Log(form);
                Assert.Contains("Sheet :OSPOS, line 6", log);
                Assert.Contains("Account No is empty.", log);
            }
        }

        [Fact]
        public void GenerateChecksItsInputsFirst()
        {
            string input = Workbook.Filled("CompanyInfo", 5, Acme, "OSPOS", 5, new[] { RowA });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                // Browse runs without ChooseOutput, so no company is selected when Generate is
                // first clicked.
                var form = FormDriver.OpenModule(menu, "OSPOSMenu");
                FormDriver.SetField(form, "OutputFolder", new DirectoryInfo(output));
                FormDriver.Field<TextBox>(form, "txtOutputPath").Text = output;
                Assert.Empty(Browse(form, input));
                // The company check comes before the date check and before any file is written.
                Assert.Equal(new[] { "Invalid Company Code|Please select a company code to proceed." }, FormDriver.Click(form, "cmdGenerate"));

                ChooseOutput(form, output);
                // The company is now chosen and only the date is moved two days back, so the date
                // check alone fails.
                FormDriver.Field<DateTimePicker>(form, "dtpPaymentDate").Value = DateTime.Today.AddDays(-2);
                Assert.Equal(new[] { "Invalid Date|You are not allowed to select back date one day before." }, FormDriver.Click(form, "cmdGenerate"));
                Assert.Empty(Directory.GetFiles(output));
            }
        }

        [Fact]
        public void BrowseRejectsAWorkbookWithoutCompanyInfoAndLogsBadSponsorRows()
        {
            // A workbook with an OSPOS sheet but no CompanyInfo sheet.
            string noCompany = Path.Combine(Workbook.NewFolder(), "other.xls");
            using (var fs = File.Create(noCompany))
            {
                var wb = new NPOI.HSSF.UserModel.HSSFWorkbook();
                wb.CreateSheet("OSPOS");
                wb.Write(fs);
            }
            // The second company row has no code. It is logged and skipped, while the first row
            // still fills the combo box.
            string badRow = Workbook.Filled("CompanyInfo", 5, new[] { Acme[0], CompanyRow("Beta College", "Beta Sponsor", null) });
            using (var menu = FormDriver.StartMenu())
            {
                List<string> boxes;
                var form = Open(menu, noCompany, out boxes);
                // Generate stays disabled after a rejected workbook.
                Assert.Equal(new[] { "Invalid Excel Template|CompanyInfo sheet cannot found. Please download the updated template." }, boxes);
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);

                boxes = Browse(form, badRow);
                Assert.Equal(new[] { "Invalid Excel Template|There is few errors detected. Please check log file." }, boxes);
                Assert.Equal(new object[] { "Acme Sponsor (AS01)" }, FormDriver.Field<ComboBox>(form, "comboCompanyCode").Items.Cast<object>());
                string log = Log(form);
                Assert.Contains("Sheet :CompanyInfo, line 6", log);
                Assert.Contains("Sponsor Code is empty.", log);

                var length = new object[21];
                length[20] = "x";
                boxes = Browse(form, Workbook.Filled("CompanyInfo", 1, new[] { length }, "CompanyInfo", 5, Acme));
                Assert.Equal(new[] { "Invalid Excel Template|One of the field name or length is empty!" }, boxes);
                log = Log(form);
                // The bad length is reported by its column, counted from 1, on the sheet's first
                // line.
                Assert.Contains("Sheet :CompanyInfo, line 1" + Environment.NewLine + "1    Field length at column 21 not a valid numeric.", log);

                // A workbook rejected after a good one leaves Generate disabled.
                var generate = FormDriver.Field<Button>(form, "cmdGenerate");
                // An output path is typed first, so the good workbook can enable Generate.
                FormDriver.Field<TextBox>(form, "txtOutputPath").Text = Workbook.NewFolder();
                Assert.Empty(Browse(form, Workbook.Filled("CompanyInfo", 5, Acme)));
                Assert.True(generate.Enabled);
                // The workbook without CompanyInfo disables Generate again, even though an earlier
                // browse had enabled it.
                Assert.Equal(new[] { "Invalid Excel Template|CompanyInfo sheet cannot found. Please download the updated template." }, Browse(form, noCompany));
                Assert.False(generate.Enabled);
            }
        }

        [Fact]
        public void FieldLengthsStoredAsTextAreRead()
        {
            // Text "4" in column 21 gives the code length as text; it matches the width of "AS01".
            var companyLength = new object[21];
            companyLength[20] = "4";
            string input = Workbook.Filled("CompanyInfo", 1, new[] { companyLength }, "CompanyInfo", 5, Acme,
                "OSPOS", 1, new[] { new object[] { "40" } }, "OSPOS", 5, new[] { RowA, RowB });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                List<string> boxes;
                var form = Open(menu, input, out boxes);
                Assert.Empty(boxes);
                ChooseOutput(form, output);

                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));
                var lines = File.ReadAllLines(Path.Combine(output, FormDriver.Field<string>(form, "OutputName") + ".txt"));
                // The header is skipped, and only the two detail records are compared.
                Assert.Equal(new[] { DetailA, DetailB }, lines.Skip(1).Take(2));
            }
        }

        [Fact]
        public void AFailedWriteIsReportedAsAnError()
        {
            string input = Workbook.Filled("CompanyInfo", 5, Acme, "OSPOS", 5, new[] { RowA });
            string output = Workbook.NewFolder();
            string failed = "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + @"\Log";
            // Folders in the way of the upload file names of the next seconds.
            Workbook.BlockStamped(output, "OSPOS", ".txt");
            using (var menu = FormDriver.StartMenu())
            {
                List<string> boxes;
                var form = Open(menu, input, out boxes);
                ChooseOutput(form, output);

                // With the upload name blocked, the write fails and the run reports failure
                // instead of success.
                Assert.Equal(new[] { failed }, FormDriver.Click(form, "cmdGenerate"));
                Assert.Empty(Directory.GetFiles(output));
                Assert.Contains("Sheet :OSPOS, line 0", Log(form));

                // The report's name taken: the upload file is written, the report is not, and the log says why.
                output = Workbook.NewFolder();
                Workbook.BlockStamped(output, "OSPOS", ".xls");
                form = Open(menu, input, out boxes);
                ChooseOutput(form, output);
                FormDriver.Field<CheckBox>(form, "chkReport").Checked = true;
                boxes = FormDriver.Click(form, "cmdGenerate");
                // The report error comes first and the overall failure last; in between the upload
                // file has already been written.
                Assert.StartsWith("Excel Report Error|Unexpected Error: ", boxes[0]);
                Assert.Equal(failed, boxes.Last());
                Assert.Single(Directory.GetFiles(output, "*.txt"));
                // The text after the caption prefix is the exception message, and the log must
                // contain it too.
                Assert.Contains(boxes[0].Substring("Excel Report Error|".Length), Log(form));
            }
        }

        [Fact]
        public void CloseOpensTheMainPage()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "OSPOSMenu");
                // Generate starts disabled until a workbook is browsed.
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
                FormDriver.Click(form, "cmdClose");
                Assert.Contains(menu.MdiChildren, f => f is frmMainPage && f.Visible);
                // Closing records the main page's lower-case name in the menu's static frmLoaded
                // field.
                Assert.Equal("frmmainpage", frmMenu.frmLoaded);
            }
        }
    }
}
