/*
 * Exercises the Direct Debit module through the main menu. Input builds a workbook with one
 * company on CompanyInfo and data rows on a Mandate or Billing sheet; Open browses to it and an
 * output folder; Choose picks the company, the output and the report. Generate is then clicked,
 * and the 200-character upload file, the .xls report, the log and the message boxes are checked.
 * Billing runs advance a serial kept in the application config, so tests that can reach it save
 * the file's value first and put it back in finally.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using Xunit;

namespace EvneRel.Tests
{
    public class DirectDebitTests
    {
        /// <summary>
        /// Both sheet names appear verbatim after Sheet : in the log.
        /// AFailedWriteIsReportedAsAnError rebuilds them from Direct Debit-CALDANO( plus Mandate or
        /// Billing plus ).
        /// </summary>
        const string Mandate = "Direct Debit-CALDANO(Mandate)";
        const string Billing = "Direct Debit-CALDANO(Billing)";

        // CompanyInfo: name (col 1), the bulk payment org code (col 2), Direct Debit org code (col 16), suspense limit (col 17).
        static object[] Company(string name, string orgCode)
        {
            // Seventeen cells so that the suspense limit at index 16 exists. Its 50000.0 reappears
            // as 50000 padded to 10 in the billing header. A null orgCode gives a row that the
            // browse check logs and leaves out of the company list.
            var row = new object[17];
            row[0] = name; row[1] = "ORG01"; row[15] = orgCode; row[16] = 50000.0;
            return row;
        }

        static string Input(string sheet, params object[][] rows)
        {
            return Workbook.Filled("CompanyInfo", 5, new[] { Company("ACME SDN BHD", "AB12") }, sheet, 4, rows);
        }

        // Opens Direct Debit from the menu, browses the workbook and the output folder through their dialogs.
        static Form Open(Form menu, string input, string output)
        {
            var form = FormDriver.OpenModule(menu, "DirectDebitMenu");
            FormDriver.Field<OpenFileDialog>(form, "openFileDialog1").FileName = input;
            // Exactly the dialog's own entry and nothing else, so browsing raised no error box.
            Assert.Equal(new[] { "Open|" }, FormDriver.Click(form, "cmdBrowseFile", "Open"));
            FormDriver.Field<FolderBrowserDialog>(form, "folderBrowserDialog1").SelectedPath = output;
            // Same check for the folder dialog, answered with OK.
            Assert.Equal(new[] { "Browse For Folder|" }, FormDriver.Click(form, "cmdBrowseFolder", "OK"));
            return form;
        }

        static void Choose(Form form, string output)
        {
            // Index 0 is the only company that Input supplies.
            FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
            FormDriver.Field<RadioButton>(form, output).Checked = true;
            FormDriver.Field<CheckBox>(form, "chkReport").Checked = true;
        }

        // The serial the code reads (ConfigurationManager.AppSettings, loaded once per process: mono's
        // RefreshSection does not reload it) and the one it writes back (the config file itself).
        static string StoredSerial()
        {
            return ConfigurationManager.AppSettings["BillingSerialNumber"];
        }

        static string FileSerial()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["BillingSerialNumber"].Value;
        }

        static void StoreSerial(string value)
        {
            // Writes the value into the executable's config file and saves all of its settings.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["BillingSerialNumber"].Value = value;
            config.Save(ConfigurationSaveMode.Full);
        }

        [Fact]
        public void MandateWritesDetailRecordsReportAndLog()
        {
            string input = Input(Mandate,
                new object[] { "REF001", "ALI BIN ABU", "850101145678", "12345678901234", 1500.5, "3-Monthly", 12.0 },
                new object[] { "REF002", "TAN AH KOW", null, "98765432109876", 200.0, "1-Daily", 5.0 });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                Assert.Equal(new[] { "ACME SDN BHD (AB12)" }, FormDriver.Field<ComboBox>(form, "comboCompanyCode").Items.Cast<string>());
                Choose(form, "rdoMandate");
                Assert.Equal("AB12", FormDriver.Field<Label>(form, "lblOrgCode").Text);

                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));

                // Exactly one upload file, named DDCIMBMandate plus 14 digits; the report and the
                // log share that base name.
                string txt = Assert.Single(Directory.GetFiles(output, "DDCIMBMandate*.txt"));
                string name = Path.GetFileNameWithoutExtension(txt);
                Assert.Matches(@"^DDCIMBMandate\d{14}$", name);
                // Each detail record is 2+14+4+30+14+14+20+12+2+3+85 = 200 characters. The fields
                // are 50, account 14, org code 4, name 30, limit in cents in 14 (1500.5 gives
                // 150050), 14 zeros and reference 20. Then come customer ID 12 (zeros when empty),
                // the number before the frequency's dash in 2 (3-Monthly gives 03), the count in 3
                // (12.0 gives 012), and 85 blanks.
                Assert.Equal(new[]
                {
                    "50" + "12345678901234" + "AB12" + "ALI BIN ABU".PadRight(30) + "00000000150050" + "00000000000000"
                        + "REF001".PadRight(20) + "850101145678" + "03" + "012" + "".PadRight(85),
                    "50" + "98765432109876" + "AB12" + "TAN AH KOW".PadRight(30) + "00000000020000" + "00000000000000"
                        + "REF002".PadRight(20) + "000000000000" + "01" + "005" + "".PadRight(85),
                }, File.ReadAllLines(txt));
                Assert.Equal(200, File.ReadAllLines(txt)[0].Length);

                string xls = Path.Combine(output, name + ".xls");
                Assert.Equal("Direct Debit-CALDANO Mandate", Workbook.Cell(xls, null, 3, 11));
                Assert.Equal("Company Name :", Workbook.Cell(xls, null, 9, 1));
                Assert.Equal("ACME SDN BHD (Direct Debit Org Code - AB12)", Workbook.Cell(xls, null, 9, 3));
                Assert.Equal("For Period :", Workbook.Cell(xls, null, 9, 9));
                Assert.True(Workbook.Bold(xls, 9, 9));
                Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), Workbook.Cell(xls, null, 9, 11));
                Assert.Equal(new[] { "Reference No.", "Customer ID No.", "Customer Name", "Account No.", "Limit Amount" },
                    new[] { 1, 3, 5, 9, 11 }.Select(c => Workbook.Cell(xls, null, 11, c)));
                Assert.Equal(new[] { "REF001", "850101145678", "ALI BIN ABU", "12345678901234", "1,500.50" },
                    new[] { 1, 3, 5, 9, 11 }.Select(c => Workbook.Cell(xls, null, 12, c)));
                // The empty customer ID is blank in the report, although the upload file holds
                // twelve zeros for it.
                Assert.Equal(new[] { "REF002", "", "TAN AH KOW", "98765432109876", "200.00" },
                    new[] { 1, 3, 5, 9, 11 }.Select(c => Workbook.Cell(xls, null, 13, c)));
                Assert.Equal("TOTAL RECORDS :", Workbook.Cell(xls, null, 15, 9));
                Assert.Equal("2", Workbook.Cell(xls, null, 15, 11));
                Assert.Equal("*** End of Report ***", Workbook.Cell(xls, null, 17, 1));

                Assert.Contains("Successful! There are no error/warning found!", Workbook.Log(name));
                // Generate is disabled after a successful run.
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
            }
        }

        [Fact]
        public void BillingWritesHeaderDetailsTrailerWithNextBatchNumberAndStoresIt()
        {
            string before = FileSerial();
            // The expected serial is one past the value the running code loaded, and it is
            // formatted in two digits in the batch number.
            int serial = int.Parse(StoredSerial()) + 1;
            string input = Input(Billing,
                new object[] { "BIL001", "SITI AMINAH", "C001", "1234567890", 250.75 },
                new object[] { "BIL002", "TAN AH KOW", "C002", "9876543210", 1000.0 });
            string output = Workbook.NewFolder();
            try
            {
                using (var menu = FormDriver.StartMenu())
                {
                    var form = Open(menu, input, output);
                    Choose(form, "rdoBilling");

                    Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));

                    string txt = Assert.Single(Directory.GetFiles(output, "DDCIMBBilling*.txt"));
                    string name = Path.GetFileNameWithoutExtension(txt);
                    // The batch is ddMMyy plus the serial, so serial 7 on 15 June 2026 gives
                    // 15062607. It follows the record type in every line.
                    string batch = DateTime.Now.ToString("ddMMyy") + serial.ToString("00");
                    string filler = "".PadRight(77);
                    // Header 01: org code 4, company name 40, ddMMyyyy date, limit 10, 128 blanks.
                    // Details 02: reference 20, customer ID 24, name 40, account 14, amount in
                    // cents 15, 77 blanks. Trailer 03: count 6, then the total 125075 (250.75 +
                    // 1000.00 in cents) in 15, then 42 blanks. Next comes 11111236175, the account
                    // numbers 1234567890 + 9876543210 = 11111111100 plus that total, then 112
                    // blanks.
                    Assert.Equal(new[]
                    {
                        "01" + batch + "AB12" + "ACME SDN BHD".PadRight(40) + DateTime.Now.ToString("ddMMyyyy") + "50000".PadRight(10) + "".PadRight(128),
                        "02" + batch + "BIL001".PadRight(20) + "C001".PadRight(24) + "SITI AMINAH".PadRight(40) + "1234567890".PadRight(14) + "000000000025075" + filler,
                        "02" + batch + "BIL002".PadRight(20) + "C002".PadRight(24) + "TAN AH KOW".PadRight(40) + "9876543210".PadRight(14) + "000000000100000" + filler,
                        "03" + batch + "000002" + "000000000125075" + "".PadRight(42) + "000011111236175" + "".PadRight(112),
                    }, File.ReadAllLines(txt));
                    Assert.All(File.ReadAllLines(txt), l => Assert.Equal(200, l.Length));
                    // A successful billing run writes the new serial back to the config file.
                    Assert.Equal(serial.ToString(), FileSerial());

                    string xls = Path.Combine(output, name + ".xls");
                    Assert.Equal("Direct Debit-CALDANO Billing", Workbook.Cell(xls, null, 3, 11));
                    Assert.Equal("ACME SDN BHD (Direct Debit Org Code - AB12)", Workbook.Cell(xls, null, 9, 3));
                    Assert.True(Workbook.Bold(xls, 9, 9));
                    Assert.Equal("Debit Amount", Workbook.Cell(xls, null, 11, 11));
                    Assert.Equal(new[] { "BIL001", "C001", "SITI AMINAH", "1234567890", "250.75" },
                        new[] { 1, 3, 5, 9, 11 }.Select(c => Workbook.Cell(xls, null, 12, c)));
                    Assert.Equal("1,000.00", Workbook.Cell(xls, null, 13, 11));
                    Assert.Equal(new[] { "TOTAL AMOUNT :", "1,250.75" }, new[] { 9, 11 }.Select(c => Workbook.Cell(xls, null, 14, c)));
                    Assert.Equal(new[] { "TOTAL COLLECTIONS :", "2" }, new[] { 9, 11 }.Select(c => Workbook.Cell(xls, null, 15, c)));
                    Assert.Equal("*** End of Report ***", Workbook.Cell(xls, null, 17, 1));
                    Assert.Contains("Successful! There are no error/warning found!", Workbook.Log(name));
                }
            }
            finally { StoreSerial(before); }
        }

        [Fact]
        public void BillingRowWithEmptyFieldIsLoggedAndNeitherFileNorSerialIsWritten()
        {
            string before = FileSerial();
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, Input(Billing,
                    new object[] { "BIL001", "SITI AMINAH", "C001", "1234567890", 250.75 },
                    new object[] { "BIL002", "TAN AH KOW", null, "9876543210", 10.0 }), output);
                Choose(form, "rdoBilling");
                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log" },
                    FormDriver.Click(form, "cmdGenerate"));
                // A failing row leaves no file and keeps the config file's serial unchanged.
                Assert.Empty(Directory.GetFiles(output));
                Assert.Equal(before, FileSerial());
                // The log name is rebuilt from the form's ConvertDate as yyyyMMddHHmmss, the same
                // stamp the output names use.
                string log = Workbook.Log("DDCIMBBilling" + FormDriver.Field<DateTime>(form, "ConvertDate").ToString("yyyyMMddHHmmss"));
                Assert.Contains("File :input.xls, Sheet :" + Billing + ", line 5", log);
                Assert.Contains("Customer ID No. is empty.", log);
            }
        }

        [Fact]
        public void MandateRowWithEmptyOrWrongFieldIsLoggedAndNoFileIsWritten()
        {
            string input = Input(Mandate,
                new object[] { "REF001", "ALI BIN ABU", "850101145678", "12345678901234", 1500.5, "3-Monthly", 12.0 },
                new object[] { "REF002", null, null, "98765432109876", 200.0, "1-Daily", 5.0 },
                new object[] { "REF003", "LIM", null, "12AB", 200.0, "1-Daily", 5.0 });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                Choose(form, "rdoMandate");
                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log" },
                    FormDriver.Click(form, "cmdGenerate"));
                Assert.Empty(Directory.GetFiles(output));

                string log = Workbook.Log("DDCIMBMandate" + FormDriver.Field<DateTime>(form, "ConvertDate").ToString("yyyyMMddHHmmss"));
                Assert.Contains("File :input.xls, Sheet :" + Mandate + ", line 5", log);
                Assert.Contains("Customer Name is empty.", log);
                Assert.Contains("File :input.xls, Sheet :" + Mandate + ", line 6", log);
                Assert.Contains("Account No. not Numeric.", log);
                Assert.DoesNotContain("line 4", log);
            }
        }

        [Fact]
        public void GenerateChecksCompanyDateAndOutputChoiceFirst()
        {
            string input = Input(Mandate, new object[] { "REF001", "ALI BIN ABU", "850101145678", "12345678901234", 1500.5, "3-Monthly", 12.0 });
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                // The checks run in a fixed order: company, then payment date, then output choice.
                // Each one stops Generate with its own box and writes no file.
                Assert.Equal(new[] { "Invalid Company Code|Please select a company code to proceed." }, FormDriver.Click(form, "cmdGenerate"));
                FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
                var date = FormDriver.Field<DateTimePicker>(form, "dtpPaymentDate");
                // A date two days back is refused; the current time passes.
                date.Value = DateTime.Now.AddDays(-2);
                Assert.Equal(new[] { "Invalid Date|You are not allowed to select back date one day before." }, FormDriver.Click(form, "cmdGenerate"));
                date.Value = DateTime.Now;
                Assert.Equal(new[] { "Invalid Output|Please select one of the output." }, FormDriver.Click(form, "cmdGenerate"));
                Assert.Empty(Directory.GetFiles(output));
            }
        }

        [Fact]
        public void BrowseSkipsCompanyWithoutOrgCodeAndRejectsWorkbookWithoutCompanyInfo()
        {
            string input = Workbook.Filled("CompanyInfo", 5, new[] { Company("ACME SDN BHD", "AB12"), Company("NO CODE BHD", null) });
            string bare = Path.Combine(Workbook.NewFolder(), "bare.xls");
            // A workbook holding only Sheet1, so CompanyInfo is missing.
            var wb = new HSSFWorkbook();
            wb.CreateSheet("Sheet1");
            using (var fs = File.Create(bare)) wb.Write(fs);
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "DirectDebitMenu");
                var dialog = FormDriver.Field<OpenFileDialog>(form, "openFileDialog1");
                var combo = FormDriver.Field<ComboBox>(form, "comboCompanyCode");

                dialog.FileName = input;
                Assert.Equal(new[] { "Open|", "Invalid Excel Template|There is few errors detected. Please check log file." },
                    FormDriver.Click(form, "cmdBrowseFile", "Open"));
                Assert.Equal(new[] { "ACME SDN BHD (AB12)" }, combo.Items.Cast<string>());
                string log = Workbook.Log(FormDriver.Field<string>(form, "OutputName"));
                Assert.Contains("Sheet :CompanyInfo, line 6", log);
                Assert.Contains("Direct Debit Org Code is empty.", log);

                dialog.FileName = bare;
                Assert.Equal(new[] { "Open|", "Invalid Excel Template|CompanyInfo sheet cannot found. Please download the updated template." },
                    FormDriver.Click(form, "cmdBrowseFile", "Open"));
                // A rejected workbook empties the company list even after an earlier load filled
                // it.
                Assert.Empty(combo.Items);
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);

                // A workbook rejected after a good one leaves Generate disabled.
                FormDriver.Field<TextBox>(form, "txtOutputPath").Text = Workbook.NewFolder();
                dialog.FileName = Workbook.Filled("CompanyInfo", 5, new[] { Company("ACME SDN BHD", "AB12") });
                Assert.Equal(new[] { "Open|" }, FormDriver.Click(form, "cmdBrowseFile", "Open"));
                Assert.True(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
                dialog.FileName = bare;
                Assert.Equal(new[] { "Open|", "Invalid Excel Template|CompanyInfo sheet cannot found. Please download the updated template." },
                    FormDriver.Click(form, "cmdBrowseFile", "Open"));
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
            }
        }

        [Fact]
        public void FieldLengthsStoredAsTextAreRead()
        {
            string before = FileSerial();
            // Length row: CompanyInfo row 1 holds 4 as text at index 15, the org code's column.
            // Row 1 of each data sheet holds 20 as text for the reference column.
            var companyLength = new object[16];
            companyLength[15] = "4";
            string input = Workbook.Filled("CompanyInfo", 1, new[] { companyLength }, "CompanyInfo", 5, new[] { Company("ACME SDN BHD", "AB12") },
                Mandate, 1, new[] { new object[] { "20" } }, Mandate, 4, new[] { new object[] { "REF001", "ALI BIN ABU", "850101145678", "12345678901234", 1500.5, "3-Monthly", 12.0 } },
                Billing, 1, new[] { new object[] { "20" } }, Billing, 4, new[] { new object[] { "BIL001", "SITI AMINAH", "C001", "1234567890", 250.75 } });
            try
            {
                // Each output runs in a fresh menu and folder, so the single .txt in the folder is
                // that run's upload file.
                foreach (string output in new[] { "rdoMandate", "rdoBilling" })
                    using (var menu = FormDriver.StartMenu())
                    {
                        string folder = Workbook.NewFolder();
                        var form = Open(menu, input, folder);
                        Choose(form, output);
                        Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));
                        Assert.Contains(output == "rdoMandate" ? "REF001".PadRight(20) : "BIL001".PadRight(20), File.ReadAllText(Directory.GetFiles(folder, "*.txt").Single()));
                    }
            }
            finally { StoreSerial(before); }
        }

        [Fact]
        public void AFailedWriteIsReportedAsAnError()
        {
            string before = FileSerial();
            string input = Workbook.Filled("CompanyInfo", 5, new[] { Company("ACME SDN BHD", "AB12") },
                Mandate, 4, new[] { new object[] { "REF001", "ALI BIN ABU", "850101145678", "12345678901234", 1500.5, "3-Monthly", 12.0 } },
                Billing, 4, new[] { new object[] { "BIL001", "SITI AMINAH", "C001", "1234567890", 250.75 } });
            string failed = "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log";
            foreach (string output in new[] { "Mandate", "Billing" })
                using (var menu = FormDriver.StartMenu())
                {
                    string folder = Workbook.NewFolder();
                    // Folders in the way of the upload file names of the next seconds.
                    Workbook.BlockStamped(folder, "DDCIMB" + output, ".txt");
                    var form = Open(menu, input, folder);
                    Choose(form, "rdo" + output);
                    Assert.Equal(new[] { failed }, FormDriver.Click(form, "cmdGenerate"));
                    Assert.Empty(Directory.GetFiles(folder));
                    Assert.Contains("Sheet :Direct Debit-CALDANO(" + output + "), line 0", Workbook.Log(FormDriver.Field<string>(form, "OutputName")));
                }
            // Checked once after both runs, confirming that the failed billing run wrote no
            // serial.
            Assert.Equal(before, FileSerial());

            // The report's name taken: the upload file is written, the report is not, and the log says why.
            try
            {
                foreach (string output in new[] { "Mandate", "Billing" })
                    using (var menu = FormDriver.StartMenu())
                    {
                        string folder = Workbook.NewFolder();
                        // Only the report names are blocked, so the upload file is still written
                        // and exactly one .txt remains.
                        Workbook.BlockStamped(folder, "DDCIMB" + output, ".xls");
                        var form = Open(menu, input, folder);
                        Choose(form, "rdo" + output);
                        var boxes = FormDriver.Click(form, "cmdGenerate");
                        Assert.StartsWith("Excel Report Error|Unexpected Error: ", boxes[0]);
                        Assert.Equal(failed, boxes.Last());
                        Assert.Single(Directory.GetFiles(folder, "*.txt"));
                        // The exception text shown in the box is also in the log named by the
                        // form's OutputName.
                        Assert.Contains(boxes[0].Substring("Excel Report Error|".Length), Workbook.Log(FormDriver.Field<string>(form, "OutputName")));
                    }
            }
            finally { StoreSerial(before); }
        }

        [Fact]
        public void CloseOpensMainPage()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "DirectDebitMenu");
                Assert.Equal("Direct Debit - CALDANO", form.Text);
                // Closing shows no message box and leaves the main page as the last MDI child.
                Assert.Empty(FormDriver.Click(form, "cmdClose"));
                Assert.IsType<frmMainPage>(menu.MdiChildren.Last());
                Assert.Equal("frmmainpage", frmMenu.frmLoaded);
            }
        }
    }
}
