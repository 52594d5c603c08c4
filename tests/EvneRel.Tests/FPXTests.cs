/*
 * Drives the FPX direct-debit module end to end through FormDriver. Each test builds a workbook
 * with Workbook helpers, opens the module from a fresh menu, fills the form's controls and clicks
 * its buttons. It then checks the message boxes, the fixed-width .dat file, the optional .xls
 * report, the log, and the FileID and FPXSerialNumber counters in the test assembly's config.
 * Tests that let a run succeed change those counters, so they read them first and write them back
 * in finally. Store saves through the config file, and Reload makes the running process see the
 * saved values. FormDriver's assembly attribute turns off test parallelization, so no two tests
 * touch the counters at once.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using Xunit;

namespace EvneRel.Tests
{
    public class FPXTests
    {
        /// <summary>
        /// Name of the debit sheet in the input workbook; the log quotes it back when it reports a
        /// failing row.
        /// </summary>
        const string Sheet = "Direct Debit-CALDANO(Paynet DD)";

        // CompanyInfo: name (col 1), seller id (col 18), exchange id (col 19).
        static object[] Company(string name, string sellerId)
        {
            // Nineteen cells, so the exchange id lands in the last one; the AR line of the .dat
            // file repeats that exchange id.
            var row = new object[19];
            row[0] = name; row[17] = sellerId; row[18] = "EX00000001";
            return row;
        }

        // Buyer bank id (a dropdown "code - bank"), order no, buyer id, buyer name, account no, branch code, amount, IBAN.
        static object[] Debit(string order, string name, string amount)
        {
            // The bank id is given as the dropdown text, but the .dat file keeps only the code
            // before " - ", e.g. "MBB0228"; the IBAN cell stays null.
            return new object[] { "MBB0228 - Maybank", order, "BUYER01", name, "1122334455", "14", amount, null };
        }

        static string Input(params object[][] debits)
        {
            return Workbook.Filled("CompanyInfo", 5, new[] { Company("ACME SDN BHD", "SELL000001") }, Sheet, 4, debits);
        }

        // Opens FPX from the menu, browses the workbook and the output folder through their dialogs, picks the company.
        static Form Open(Form menu, string input, string output)
        {
            // Each call opens a new module screen, so one menu can run the module twice.
            var form = FormDriver.OpenModule(menu, "FPXMenu");
            // The paths are set on the dialogs before their buttons are clicked, so when
            // AnswerBoxes presses Open or OK the dialog hands these values to the form's handler.
            FormDriver.Field<OpenFileDialog>(form, "openFileDialog1").FileName = input;
            // The file dialog shows as a form captioned "Open" with no message text; seeing only
            // that box means the workbook loaded without a template error.
            Assert.Equal(new[] { "Open|" }, FormDriver.Click(form, "cmdBrowseFile", "Open"));
            FormDriver.Field<FolderBrowserDialog>(form, "folderBrowserDialog1").SelectedPath = output;
            Assert.Equal(new[] { "Browse For Folder|" }, FormDriver.Click(form, "cmdBrowseFolder", "OK"));
            return form;
        }

        // The counters in the file the code saves them to (SetAppSetting: OpenExeConfiguration(None), here the test
        // assembly's config, the one ConfigurationManager.AppSettings reads).
        static string Stored(string key)
        {
            // Reads the file anew on each call instead of ConfigurationManager.AppSettings, so it
            // shows what the program saved even while AppSettings still holds older values.
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key].Value;
        }

        static void Store(string key, string value)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Settings[key] is null for a key not in the file, so only keys already present,
            // FileID and FPXSerialNumber here, can be stored.
            config.AppSettings.Settings[key].Value = value;
            config.Save(ConfigurationSaveMode.Full);
            // Saving alone leaves AppSettings with its earlier values; Reload makes the program's
            // next read see the new one.
            Reload();
        }

        // Mono's ConfigurationManager.RefreshSection does nothing and AppSettings keeps the values it read first, so
        // the saved counters reach AppSettings only at the next start; this drops mono's cached configuration as a
        // restart (or RefreshSection on .NET) does.
        static void Reload()
        {
            // Where the reflected fields below are not found, the ?. chain stops and only
            // RefreshSection has acted.
            ConfigurationManager.RefreshSection("appSettings");
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            // Nulling the cached configuration makes the next AppSettings read load the file
            // again.
            system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);
        }

        [Fact]
        public void GenerateWritesDatFileReportLogAndCountersAndNextRunTakesNextSerial()
        {
            // Counter values before the test, written back in finally so later tests keep the same
            // starting point.
            string fileId = Stored("FileID"), serial = Stored("FPXSerialNumber");
            string input = Input(Debit("ORD001", "ALI BIN ABU", "150.5"), Debit("ORD002", "TAN AH KOW", "99"));
            // Tomorrow at 09:30 passes the back-date check and makes the time appear as "093000"
            // in the batch line.
            DateTime pay = DateTime.Today.AddDays(1).AddHours(9).AddMinutes(30);
            try
            {
                // FileID 41 and serial 7 lead to the expected 42 and 0008, because the run
                // increments each counter and uses the new value.
                Store("FileID", "41");
                Store("FPXSerialNumber", "7");
                using (var menu = FormDriver.StartMenu())
                {
                    string output = Workbook.NewFolder();
                    var form = Open(menu, input, output);
                    // The combo lists each company as "name (seller id)", and choosing one shows
                    // the seller id in lblOrgCode.
                    Assert.Equal(new[] { "ACME SDN BHD (SELL000001)" }, FormDriver.Field<ComboBox>(form, "comboCompanyCode").Items.Cast<string>());
                    FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
                    Assert.Equal("SELL000001", FormDriver.Field<Label>(form, "lblOrgCode").Text);
                    FormDriver.Field<DateTimePicker>(form, "dtpPaymentDate").Value = pay;
                    FormDriver.Field<CheckBox>(form, "chkReport").Checked = true;

                    Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));

                    // The name is built from the seller id, today's date as yyyyMMdd, and serial 7
                    // + 1 = 8, zero-padded to four digits.
                    string dat = Assert.Single(Directory.GetFiles(output, "*.dat"));
                    string name = Path.GetFileNameWithoutExtension(dat);
                    Assert.Equal("SELL000001." + DateTime.Now.ToString("yyyyMMdd") + ".0008", name);
                    string[] lines = File.ReadAllLines(dat);
                    // Five lines: a header, a batch line, one detail line per debit and a trailer.
                    Assert.Equal(5, lines.Length);
                    // Header: PTRCOL, FileID 42 padded to four digits, today's date, six digits
                    // the pattern leaves open, and the record count 002.
                    Assert.Matches(@"^PTRCOL0042" + DateTime.Now.ToString("ddMMyyyy") + @"\d{6}002$", lines[0]);
                    // Batch line: exchange id, payment date and 09:30:00 from pay, then a 40-wide
                    // reference built from bank code, seller id, short payment date and file id.
                    Assert.Equal("AR  04" + "EX00000001" + pay.ToString("ddMMyyyy") + "093000" + ("MBB0228" + "SELL000001" + pay.ToString("ddMMyy") + "0042").PadRight(40), lines[1]);
                    string tail = "1122334455".PadRight(20);
                    // Detail: three-digit sequence, then order no 20 wide, seller id, bank code
                    // 10, buyer id 20, branch 5, 34 blanks, account 20, name 40 and currency. The
                    // amount is twelve characters with two decimals, so 150.5 is written as
                    // "000000150.50".
                    Assert.Equal("001" + "ORD001".PadRight(20) + "SELL000001" + "MBB0228   " + "BUYER01".PadRight(20) + "14   " + "".PadRight(34) + tail + "ALI BIN ABU".PadRight(40) + "    MYR" + "000000150.50", lines[2]);
                    Assert.Equal("002" + "ORD002".PadRight(20) + "SELL000001" + "MBB0228   " + "BUYER01".PadRight(20) + "14   " + "".PadRight(34) + tail + "TAN AH KOW".PadRight(40) + "    MYR" + "000000099.00", lines[3]);
                    // Trailer: count 0002, then the total 150.50 + 99.00 = 249.50 as twelve digits
                    // without the point, "000000024950".
                    Assert.Equal("0002" + "000000024950", lines[4]);
                    // Both counters advance after the successful write: 41 → 42 and 7 → 8.
                    Assert.Equal("42", Stored("FileID"));
                    Assert.Equal("8", Stored("FPXSerialNumber"));

                    // The report takes the .dat file's base name with .xls.
                    string xls = Path.Combine(output, name + ".xls");
                    Assert.Equal("Direct Debit-CALDANO(FPX)", Workbook.Cell(xls, null, 3, 11));
                    Assert.Equal("ACME SDN BHD (FPX Seller ID - SELL000001)", Workbook.Cell(xls, null, 9, 3));
                    Assert.Equal("For Period :", Workbook.Cell(xls, null, 9, 9));
                    Assert.True(Workbook.Bold(xls, 9, 9));
                    Assert.Equal(pay.ToString("dd/MM/yyyy"), Workbook.Cell(xls, null, 9, 11));
                    // Columns 1, 5 and 8 of the header row line up with buyer name, account and
                    // amount in each detail row; amounts show two decimals, so 99 becomes "99.00".
                    Assert.Equal(new[] { "Buyer's Name", "Buyer's Account No", "Amount" }, new[] { 1, 5, 8 }.Select(c => Workbook.Cell(xls, null, 11, c)));
                    Assert.Equal(new[] { "ALI BIN ABU", "1122334455", "150.50" }, new[] { 1, 5, 8 }.Select(c => Workbook.Cell(xls, null, 12, c)));
                    Assert.Equal(new[] { "TAN AH KOW", "99.00" }, new[] { 1, 8 }.Select(c => Workbook.Cell(xls, null, 13, c)));
                    Assert.Equal(new[] { "TOTAL AMOUNT :", "249.50" }, new[] { 6, 8 }.Select(c => Workbook.Cell(xls, null, 14, c)));
                    Assert.Equal(new[] { "TOTAL PAYMENTS :", "2" }, new[] { 6, 8 }.Select(c => Workbook.Cell(xls, null, 15, c)));
                    Assert.Equal("*** End of Report ***", Workbook.Cell(xls, null, 17, 1));
                    Assert.Contains("Successful! There are no error/warning found!", Workbook.Log(name));
                    // Generate turns itself off after a successful run, so the second run below
                    // gets a fresh screen from Open.
                    Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);

                    // A second run (after a restart on mono) takes the next file id and serial number.
                    Reload();
                    output = Workbook.NewFolder();
                    form = Open(menu, Input(Debit("ORD003", "LEE", "1")), output);
                    FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
                    Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));
                    dat = Assert.Single(Directory.GetFiles(output, "*.dat"));
                    // 8 + 1 = 9 and 42 + 1 = 43 confirm that the second run started from the saved
                    // counters.
                    Assert.Equal("SELL000001." + DateTime.Now.ToString("yyyyMMdd") + ".0009.dat", Path.GetFileName(dat));
                    Assert.StartsWith("PTRCOL0043", File.ReadAllLines(dat)[0]);
                    Assert.Equal("43", Stored("FileID"));
                    Assert.Equal("9", Stored("FPXSerialNumber"));
                }
            }
            finally { Store("FileID", fileId); Store("FPXSerialNumber", serial); }
        }

        [Fact]
        public void GenerateAsksForCompanyThenRejectsRowWithEmptyMandatoryFieldAndKeepsCounters()
        {
            // The second debit lacks a buyer name and has the non-numeric amount "9x", so both
            // errors belong to one row.
            string input = Input(Debit("ORD001", "ALI BIN ABU", "150.5"), Debit("ORD002", null, "9x"));
            string output = Workbook.NewFolder();
            // These values are read only to compare: a failed run must leave the counters as they
            // were, so nothing is restored here.
            string fileId = Stored("FileID"), serial = Stored("FPXSerialNumber");
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                // Generate checks the company first, and none is chosen yet after browsing.
                Assert.Equal(new[] { "Invalid Company Code|Please select a company code to proceed." }, FormDriver.Click(form, "cmdGenerate"));
                FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
                var date = FormDriver.Field<DateTimePicker>(form, "dtpPaymentDate");
                // A date two days back raises the back-date message; setting it to now on the next
                // step lets the run go on.
                date.Value = DateTime.Now.AddDays(-2);
                Assert.Equal(new[] { "Invalid Date|You are not allowed to select back date one day before." }, FormDriver.Click(form, "cmdGenerate"));
                date.Value = DateTime.Now;

                // Any bad row stops the whole output: no .dat or report is written, and the
                // message points to the Log folder under StartupPath.
                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log" },
                    FormDriver.Click(form, "cmdGenerate"));
                Assert.Empty(Directory.GetFiles(output));
                Assert.Equal(fileId, Stored("FileID"));
                Assert.Equal(serial, Stored("FPXSerialNumber"));
                // No output file exists to take its name from, so the log is found through the
                // form's OutputName field.
                string log = Workbook.Log(FormDriver.Field<string>(form, "OutputName"));
                Assert.Contains("File :input.xls, Sheet :" + Sheet + ", line 5", log);
                Assert.Contains("Buyer Name is empty.", log);
                Assert.Contains("Amount not Numeric.", log);
                Assert.DoesNotContain("line 4", log);
            }
        }

        [Fact]
        public void FieldLengthsTypedAsTextAreRead()
        {
            string serial = Stored("FPXSerialNumber"), fileId = Stored("FileID"), output = Workbook.NewFolder();
            string input = Input(Debit("ORD001", "ALI BIN ABU", "150.5"));
            // Rewrites the field-length cells on both sheets as text; the run must still read them
            // and succeed.
            Workbook.LengthsAsText(input, "CompanyInfo", Sheet);
            // A successful run advances the counters, hence the restore in finally.
            try
            {
                using (var menu = FormDriver.StartMenu())
                {
                    var form = Open(menu, input, output);
                    FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
                    Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));
                    Assert.Single(Directory.GetFiles(output, "*.dat"));
                }
            }
            finally { Store("FPXSerialNumber", serial); Store("FileID", fileId); }
        }

        [Fact]
        public void GenerateReportsAFailedWrite()
        {
            string serial = Stored("FPXSerialNumber"), fileId = Stored("FileID"), output = Workbook.NewFolder();
            string failed = "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log";
            try
            {
                // Serial 7 makes the next name .0008, the name the folder below blocks.
                Store("FPXSerialNumber", "7");
                // A folder already holds the name the .dat file gets, so writing it fails.
                Directory.CreateDirectory(Path.Combine(output, "SELL000001." + DateTime.Now.ToString("yyyyMMdd") + ".0008.dat"));
                using (var menu = FormDriver.StartMenu())
                {
                    var form = Open(menu, Input(Debit("ORD001", "ALI BIN ABU", "150.5")), output);
                    FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
                    Assert.Equal(new[] { failed }, FormDriver.Click(form, "cmdGenerate"));
                    // The failed write leaves the serial at 7, so the second run again aims at
                    // .0008, which is why its blocking folder uses the same number.
                    Assert.Equal("7", Stored("FPXSerialNumber"));

                    // The report's name taken: the .dat file is written, the report is not, and the log says why.
                    output = Workbook.NewFolder();
                    Directory.CreateDirectory(Path.Combine(output, "SELL000001." + DateTime.Now.ToString("yyyyMMdd") + ".0008.xls"));
                    form = Open(menu, Input(Debit("ORD001", "ALI BIN ABU", "150.5")), output);
                    FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
                    FormDriver.Field<CheckBox>(form, "chkReport").Checked = true;
                    // With the report on and its name blocked, the report error box comes first
                    // and the failure summary last, while the .dat file written before it stays in
                    // the folder.
                    var boxes = FormDriver.Click(form, "cmdGenerate");
                    Assert.StartsWith("Excel Report Error|Unexpected Error: ", boxes[0]);
                    Assert.Equal(failed, boxes.Last());
                    Assert.Single(Directory.GetFiles(output, "*.dat"));
                    // The error text in the box, after its caption, also appears in the log.
                    Assert.Contains(boxes[0].Substring("Excel Report Error|".Length), Workbook.Log(FormDriver.Field<string>(form, "OutputName")));
                }
            }
            finally { Store("FPXSerialNumber", serial); Store("FileID", fileId); }
        }

        [Fact]
        public void BrowseSkipsCompanyWithoutSellerIdAndRejectsWorkbookWithoutCompanyInfo()
        {
            // This workbook has CompanyInfo only and no debit sheet, so browsing reads just the
            // company list; the second company has no seller id.
            string input = Workbook.Filled("CompanyInfo", 5, new[] { Company("ACME SDN BHD", "SELL000001"), Company("NO SELLER BHD", null) });
            string bare = Path.Combine(Workbook.NewFolder(), "bare.xls");
            // A workbook whose only sheet is Sheet1, for the case where CompanyInfo is missing.
            var wb = new HSSFWorkbook();
            wb.CreateSheet("Sheet1");
            using (var fs = File.Create(bare)) wb.Write(fs);
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "FPXMenu");
                var dialog = FormDriver.Field<OpenFileDialog>(form, "openFileDialog1");
                var combo = FormDriver.Field<ComboBox>(form, "comboCompanyCode");

                dialog.FileName = input;
                // The bad company row makes browsing report a template error, yet the valid
                // company still fills the combo.
                Assert.Equal(new[] { "Open|", "Invalid Excel Template|There is few errors detected. Please check log file." },
                    FormDriver.Click(form, "cmdBrowseFile", "Open"));
                Assert.Equal(new[] { "ACME SDN BHD (SELL000001)" }, combo.Items.Cast<string>());
                string log = Workbook.Log(FormDriver.Field<string>(form, "OutputName"));
                // The second company sits on row 6, one after the first company at row 5.
                Assert.Contains("Sheet :CompanyInfo, line 6", log);
                Assert.Contains("Seller ID is empty.", log);
                FormDriver.Field<FolderBrowserDialog>(form, "folderBrowserDialog1").SelectedPath = Workbook.NewFolder();
                FormDriver.Click(form, "cmdBrowseFolder", "OK");
                // Generate is enabled once a file and a folder are chosen, even though a company
                // was skipped.
                Assert.True(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);

                dialog.FileName = bare;
                Assert.Equal(new[] { "Open|", "Invalid Excel Template|Company Info Sheet cannot found. Please download the updated template." },
                    FormDriver.Click(form, "cmdBrowseFile", "Open"));
                // A workbook without CompanyInfo empties the combo and turns Generate off again
                // after the earlier browse had enabled it.
                Assert.Empty(combo.Items);
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
            }
        }

        [Fact]
        public void CloseOpensMainPage()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "FPXMenu");
                Assert.Equal("Direct Debit - CALDANO (Paynet DD)", form.Text);
                // Generate starts disabled on a fresh screen.
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
                // Close shows no box, leaves frmMainPage as the last MDI child and sets
                // frmMenu.frmLoaded to that form's lowercase name.
                Assert.Empty(FormDriver.Click(form, "cmdClose"));
                Assert.IsType<frmMainPage>(menu.MdiChildren.Last());
                Assert.Equal("frmmainpage", frmMenu.frmLoaded);
            }
        }
    }
}
