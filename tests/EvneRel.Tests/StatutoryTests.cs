/*
 * Drives the Statutory Payments module end to end through its Windows Forms controls. Each test
 * builds an input workbook with the Workbook helpers and opens the module from a started menu with
 * FormDriver. It then sets dialogs, combos, check boxes and text boxes, clicks buttons, and checks
 * the message boxes, fixed-width text files, .xls reports, log and sequence file that are left
 * behind. Input, Browse, Folder, Ready and EpfChoices do the shared setup in the order the form
 * needs: workbook, company, agencies, output folder, EPF choices, then PIN digits. Output names
 * end in the form's ConvertDate as yyyyMMddHHmmss, which each test reads back after clicking
 * Generate.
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
    public class StatutoryTests
    {
        /// <summary>
        /// Company row as the outputs below read it: index 0 is the company name, 2 the LHDN
        /// employer number, 3 the email, 4 the EPF employer number, 5 the contact name, 6 the
        /// phone, 7 the SOCSO code, 8 the second SOCSO field, and 9 the ZAKAT reference.
        /// </summary>
        static readonly object[] Company = { "ACME SDN BHD", "ACME1", "1234567890", "payroll@acme.my", "12345678", "Ali Bin Abu", "0312345678", "A1234567", "123456-A", "Z001" };

        // Name, staff id, old IC, new IC, passport, tax no, country, CP38, wife, PCB, EPF no, wages, EPF employee,
        // EPF employer, SOCSO id, SOCSO amount, SOCSO date, SOCSO status, ZAKAT amount, ZAKAT pay class.
        static readonly object[] Ahmad = { "AHMAD BIN ALI", "S001", null, "850101105555", null, "1234567", null, 50.0, "0", 120.5, "11111111", 3000.0, 330.0, 390.0, "850101105555", 14.75, new DateTime(2015, 2, 1), "A", 50.0, "01" };
        /// <summary>
        /// Siti has a null CP38 and null zakat fields, so she is left out of the ZAKAT file but
        /// still appears in the SOCSO and LHDN outputs.
        /// </summary>
        static readonly object[] Siti = { "SITI BINTI OMAR", "S002", null, "900202025678", null, "7654321", null, null, "0", 200.0, "22222222", 4000.0, 440.0, 520.0, "900202025678", 19.75, new DateTime(2018, 3, 15), "A", null, null };
        /// <summary>
        /// Zaki has a null wife field, no SOCSO fields and a zero PCB. So he is missing from the
        /// SOCSO file, gets a blank instead of "0" after his LHDN tax number, and is not counted
        /// among the PCB records.
        /// </summary>
        static readonly object[] Zaki = { "ZAKI BIN HASSAN", "S003", null, "880303033333", null, "5555555", null, null, null, 0.0, "33333333", 2500.0, 275.0, 325.0, null, null, null, null, 25.0, "02" };

        /// <summary>
        /// Stores one line per company and payment month with the last sequence number used. The
        /// tests that read it delete it first so the suggested number starts at 00.
        /// </summary>
        static string SeqFile { get { return Path.Combine(Workbook.StartupPath, "CompanySeq.txt"); } }

        static string Input(params object[][] rows)
        {
            return Workbook.Filled("CompanyInfo", 5, new[] { Company }, "Statutory Payments", 5, rows);
        }

        /// <summary>
        /// FormDriver.Click returns the message boxes as "Title|Text" strings. The first entry is
        /// dropped, so an empty result means the workbook loaded without any complaint.
        /// </summary>
        static List<string> Browse(Form form, string path)
        {
            FormDriver.Field<OpenFileDialog>(form, "openFileDialog1").FileName = path;
            return FormDriver.Click(form, "cmdBrowseFile", "Open").Skip(1).ToList();
        }

        static void Folder(Form form, string folder)
        {
            FormDriver.Field<FolderBrowserDialog>(form, "folderBrowserDialog1").SelectedPath = folder;
            FormDriver.Click(form, "cmdBrowseFolder");
        }

        /// <summary>
        /// Ready needs a valid workbook first, because the Browse assertion fails otherwise. The
        /// six txtFCP boxes receive the PIN digits 1 to 6; clearing any one of them later produces
        /// the Security PIN error.
        /// </summary>
        static Form Ready(Form menu, string input, string folder, params string[] agencies)
        {
            var form = FormDriver.OpenModule(menu, "StatutoryMenu");
            Assert.Empty(Browse(form, input));
            FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
            foreach (var a in agencies) FormDriver.Field<CheckBox>(form, a).Checked = true;
            Folder(form, folder);
            EpfChoices(form);
            for (int i = 1; i <= 6; i++) FormDriver.Field<TextBox>(form, "txtFCP" + i).Text = i.ToString();
            return form;
        }

        /// <summary>
        /// The indexes are only positions in the combos. Generate clears these choices, so the
        /// tests call this again, after Folder, before each further run.
        /// </summary>
        static void EpfChoices(Form form)
        {
            FormDriver.Field<ComboBox>(form, "cmbStateCode").SelectedIndex = 9;
            FormDriver.Field<ComboBox>(form, "comboEPFTesting").SelectedIndex = 1;
            FormDriver.Field<ComboBox>(form, "comboPaymentIndicator").SelectedIndex = 0;
        }

        /// <summary>
        /// The module writes each agency file as &lt;agency&gt;&lt;stamp&gt;.txt, with the report
        /// beside it as .xls.
        /// </summary>
        static string[] Lines(string folder, string name)
        {
            return File.ReadAllLines(Path.Combine(folder, name + ".txt"));
        }

        [Fact]
        public void OpensFromMenuAndCloseReopensMainPage()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "StatutoryMenu");
                Assert.Equal("Statutory Payments", form.Text);
                // A freshly opened form has no workbook yet, so the EPF box and Generate both
                // start disabled.
                Assert.Equal(16, FormDriver.Field<ComboBox>(form, "cmbStateCode").Items.Count);
                Assert.False(FormDriver.Field<CheckBox>(form, "chk1EPF").Enabled);
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
                FormDriver.Click(form, "cmdClose");
                Assert.Contains(menu.MdiChildren, f => f is frmMainPage);
            }
        }

        [Fact]
        public void GenerateWritesTheFourAgencyFilesReportsLogAndSequence()
        {
            // Deleting the sequence file makes the form suggest 00, which the EPF header is then
            // checked against.
            File.Delete(SeqFile);
            string folder = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Ready(menu, Input(Ahmad, Siti, Zaki), folder, "chk1EPF", "chk2SOCSO", "chk3LHDN", "chk4ZAKAT", "chkReport");
                // The label gathers the four employer codes from Company indexes 4, 7, 2 and 9.
                Assert.Equal("EPF Employer No: 12345678, SOCSO Employer Code: A1234567, LHDN Employer No: 1234567890, ZAKAT EmployerRef: Z001",
                    FormDriver.Field<Label>(form, "lblOrgCode").Text);
                Assert.Equal("00", FormDriver.Field<TextBox>(form, "txtSequenceNo").Text);

                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));

                // Both dates are read from private fields after the run, because the file names
                // and month fields depend on the moment of conversion.
                var ts = FormDriver.Field<DateTime>(form, "ConvertDate");
                var pd = FormDriver.Field<DateTime>(form, "PaymentDate");
                string stamp = ts.ToString("yyyyMMddHHmmss");

                var epf = Lines(folder, "EPF" + stamp);
                // The EPF file holds a header, one detail line per employee and a trailer: 1 + 3 +
                // 1 = 5 lines.
                Assert.Equal(5, epf.Length);
                Assert.Equal("01" + "EPF MONTHLY FORM A  " + "12345678".PadLeft(19, '0') + pd.ToString("MMyyyy") + "ITB000000003010" + "Ali Bin Abu".PadRight(40)
                    + "0312345678".PadRight(20) + "N00" + ts.ToString("yyyyMMdd") + ts.ToString("HHmmss") + "00" + stamp + "00" + "N", epf[0]);
                // Amounts are written in cents with no point, employer share before employee share
                // before wages: 390.00 becomes 39000, 330.00 becomes 33000 and 3000.00 becomes
                // 300000, each zero-padded to 15.
                Assert.Equal("02" + "11111111".PadLeft(19, '0') + "850101105555   " + "AHMAD BIN ALI".PadRight(80) + "S001".PadRight(20)
                    + "39000".PadLeft(15, '0') + "33000".PadLeft(15, '0') + "300000".PadLeft(15, '0'), epf[1]);
                // Trailer fields are the record count 3, the employer total 390 + 520 + 325 =
                // 1235.00, the employee total 330 + 440 + 275 = 1045.00, and the sum of the EPF
                // numbers 11111111 + 22222222 + 33333333 = 66666666, padded to 21.
                Assert.Equal("99" + "0000003" + "123500".PadLeft(15, '0') + "104500".PadLeft(15, '0') + "66666666".PadLeft(21, '0'), epf[4]);

                var socso = Lines(folder, "SOCSO" + stamp);
                // The SOCSO file has no header or trailer, and only rows with SOCSO data appear.
                // Each amount is in cents (14.75 becomes 1475) and each date is ddMMyyyy followed
                // by the status.
                Assert.Equal(new[]
                {
                    "A1234567".PadRight(12) + "123456-A".PadRight(20) + "850101105555" + "AHMAD BIN ALI".PadRight(150) + pd.ToString("MMyyyy") + "1475".PadLeft(14, '0') + "01022015A",
                    "A1234567".PadRight(12) + "123456-A".PadRight(20) + "900202025678" + "SITI BINTI OMAR".PadRight(150) + pd.ToString("MMyyyy") + "1975".PadLeft(14, '0') + "15032018A",
                }, socso);

                var zakat = Lines(folder, "ZAKAT" + stamp);
                // Unlike EPF, zakat amounts keep their decimal point. The header total is 50.00 +
                // 25.00 = 75.00.
                Assert.Equal(new[]
                {
                    "H" + "ACME SDN BHD".PadRight(50) + pd.ToString("MMyyyy") + "75.00".PadLeft(15, '0') + "Z001      ",
                    "D" + "".PadRight(14) + "850101105555  " + "AHMAD BIN ALI".PadRight(40) + "50.00".PadLeft(15, '0') + "01 ",
                    "D" + "".PadRight(14) + "880303033333  " + "ZAKI BIN HASSAN".PadRight(40) + "25.00".PadLeft(15, '0') + "02 ",
                }, zakat);

                // Siti has PCB but no CP38: her row is kept with a zero CP38; Zaki's PCB is zero.
                var lhdn = Lines(folder, "LHDN" + stamp);
                // Header totals are in cents padded to 10, each followed by a count of non-zero
                // rows. PCB is 120.50 + 200.00 + 0 = 320.50 over 2 rows, and CP38 is 50.00 over 1
                // row. Each detail line holds the tax number padded to 10, the wife field, blanks
                // for the old IC, and 14 blanks for passport and country. After those come PCB
                // then CP38 in cents at 8 digits each.
                Assert.Equal(new[]
                {
                    "H" + "".PadRight(10) + "1234567890" + pd.ToString("yyyyMM") + "0000032050" + "00002" + "0000005000" + "00001"
                        + "payroll@acme.my".PadRight(40) + "0312345678".PadRight(15) + "Ali Bin Abu".PadRight(25),
                    "D00012345670" + "AHMAD BIN ALI".PadRight(60) + "".PadRight(12) + "850101105555" + "".PadRight(14) + "0001205000005000" + "S001      ",
                    "D00076543210" + "SITI BINTI OMAR".PadRight(60) + "".PadRight(12) + "900202025678" + "".PadRight(14) + "0002000000000000" + "S002      ",
                    "D0005555555 " + "ZAKI BIN HASSAN".PadRight(60) + "".PadRight(12) + "880303033333" + "".PadRight(14) + "0000000000000000" + "S003      ",
                }, lhdn);

                string r = Path.Combine(folder, "EPF" + stamp + ".xls");
                Assert.Equal("ACME SDN BHD (Employer No. - 12345678)", Workbook.Cell(r, null, 9, 3));
                Assert.Equal(pd.ToString("MM-yyyy"), Workbook.Cell(r, null, 9, 11));
                Assert.Equal("Employee Wages", Workbook.Cell(r, null, 11, 7));
                // Row 12 is the first employee, Ahmad. The report shows employer before employee,
                // matching the text file.
                Assert.Equal(new[] { "11111111", "AHMAD BIN ALI", "3,000.00", "390.00", "330.00" },
                    new[] { 1, 3, 7, 9, 12 }.Select(c => Workbook.Cell(r, null, 12, c)));
                // Report totals match the text trailer. Wages are 3000 + 4000 + 2500 = 9,500.00,
                // and the record count of 3 is one row below.
                Assert.Equal(new[] { "TOTAL AMOUNT :", "9,500.00", "1,235.00", "1,045.00" }, new[] { 5, 7, 9, 12 }.Select(c => Workbook.Cell(r, null, 15, c)));
                Assert.Equal("3", Workbook.Cell(r, null, 16, 7));
                Assert.Equal("*** End of Report ***", Workbook.Cell(r, null, 18, 1));

                r = Path.Combine(folder, "SOCSO" + stamp + ".xls");
                Assert.Equal("ACME SDN BHD (SOCSO Employer Code - A1234567)", Workbook.Cell(r, null, 9, 3));
                Assert.Equal(new[] { "900202025678", "SITI BINTI OMAR", "19.75" }, new[] { 1, 4, 8 }.Select(c => Workbook.Cell(r, null, 13, c)));
                // Siti is the second SOCSO row. The total is 14.75 + 19.75 = 34.50 over 2 records.
                Assert.Equal(new[] { "34.50", "2" }, new[] { 14, 15 }.Select(row => Workbook.Cell(r, null, row, 8)));

                r = Path.Combine(folder, "ZAKAT" + stamp + ".xls");
                // Zakat rows are grouped under a classification heading: class 01 from row 13,
                // class 02 from row 17, where Zaki sits at row 19.
                Assert.Equal(new[] { "Classification:", "01", "Classification:", "02" },
                    new[] { Workbook.Cell(r, null, 13, 1), Workbook.Cell(r, null, 13, 3), Workbook.Cell(r, null, 17, 1), Workbook.Cell(r, null, 17, 3) });
                Assert.Equal(new[] { "880303033333", "ZAKI BIN HASSAN", "25.00" }, new[] { 3, 5, 9 }.Select(c => Workbook.Cell(r, null, 19, c)));
                Assert.Equal(new[] { "75.00", "2" }, new[] { 20, 21 }.Select(row => Workbook.Cell(r, null, row, 9)));

                r = Path.Combine(folder, "LHDN" + stamp + ".xls");
                Assert.Equal(new[] { "7654321", "900202025678", "SITI BINTI OMAR", "0.00", "200.00" },
                    new[] { 1, 3, 5, 9, 11 }.Select(c => Workbook.Cell(r, null, 13, c)));
                Assert.Equal(new[] { "TOTAL AMOUNT :", "50.00", "320.50" }, new[] { 7, 9, 11 }.Select(c => Workbook.Cell(r, null, 15, c)));
                // As in the text header, the counts skip zero amounts: one CP38 record and two PCB
                // records out of three employees.
                Assert.Equal(new[] { "TOTAL Records :", "1", "2" }, new[] { 7, 9, 11 }.Select(c => Workbook.Cell(r, null, 16, c)));

                Assert.Contains("Successful! There are no error/warning found!",
                    Workbook.Log("Statutory" + stamp));
                // The sequence line is company name, payment month and the number used. Afterward
                // the form suggests the next number and disables Generate until a new folder is
                // chosen.
                Assert.Equal(new[] { "ACME SDN BHD|" + pd.ToString("MMyyyy") + "|0" }, File.ReadAllLines(SeqFile));
                Assert.Equal("01", FormDriver.Field<TextBox>(form, "txtSequenceNo").Text);
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
            }
        }

        [Fact]
        public void SecondEpfRunForTheSameMonthAsksBeforeRegenerating()
        {
            File.Delete(SeqFile);
            string folder = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Ready(menu, Input(Ahmad, Siti), folder, "chk1EPF");
                // The first run stores sequence 0 for this month. The test then forces 00 again to
                // reach the regeneration question.
                FormDriver.Click(form, "cmdGenerate");
                string month = FormDriver.Field<DateTime>(form, "PaymentDate").ToString("MMyyyy");
                string question = "Regeneration of Sequence No|Sequence No - 00 has been generated before, are you sure you want to regenerate this file?";

                Folder(form, folder);
                EpfChoices(form);
                FormDriver.Field<TextBox>(form, "txtSequenceNo").Text = "00";
                // Only the EPF text file exists, because chkReport is off. Removing it lets the
                // two assertions below prove that answering No writes nothing.
                File.Delete(Directory.GetFiles(folder).Single());
                Assert.Equal(new[] { question }, FormDriver.Click(form, "cmdGenerate", "No"));
                Assert.Empty(Directory.GetFiles(folder));

                // Answering Yes goes on with the same number, and the sequence file still holds
                // one line with 0 rather than a duplicate.
                Assert.Equal(new[] { question, "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate", "Yes"));
                Assert.Contains("N00", Lines(folder, "EPF" + FormDriver.Field<DateTime>(form, "ConvertDate").ToString("yyyyMMddHHmmss"))[0]);
                Assert.Equal(new[] { "ACME SDN BHD|" + month + "|0" }, File.ReadAllLines(SeqFile));

                // The suggested next number goes through without the question and is stored.
                Folder(form, folder);
                EpfChoices(form);
                Assert.Equal("01", FormDriver.Field<TextBox>(form, "txtSequenceNo").Text);
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));
                // The stored line for the same company and month is replaced, not appended: 0
                // becomes 1.
                Assert.Equal(new[] { "ACME SDN BHD|" + month + "|1" }, File.ReadAllLines(SeqFile));
            }
        }

        [Fact]
        public void GenerateChecksItsChoicesInOrder()
        {
            using (var menu = FormDriver.StartMenu())
            {
                // No agency is checked, so the first check hit is the output choice. Each later
                // step repairs the fault just reported so that the next check is reached.
                var form = Ready(menu, Input(Ahmad), Workbook.NewFolder());
                Assert.Equal(new[] { "Invalid Output|Please select one of the output." }, FormDriver.Click(form, "cmdGenerate"));

                FormDriver.Field<CheckBox>(form, "chk1EPF").Checked = true;
                FormDriver.Field<TextBox>(form, "txtFCP3").Text = "";
                Assert.Equal(new[] { "Invalid Input File|Please Insert Security PIN." }, FormDriver.Click(form, "cmdGenerate"));

                FormDriver.Field<TextBox>(form, "txtFCP3").Text = "3";
                FormDriver.Field<ComboBox>(form, "cmbStateCode").SelectedIndex = -1;
                Assert.Equal(new[] { "Invalid State Code|Please select a state code to proceed." }, FormDriver.Click(form, "cmdGenerate"));

                // EpfChoices puts the state code back to index 9 and also resets the other two EPF
                // combos.
                EpfChoices(form);
                FormDriver.Field<TextBox>(form, "txtSequenceNo").Text = "A1";
                Assert.Equal(new[] { "Invalid sequence No|Please key in a valid number for sequence number" }, FormDriver.Click(form, "cmdGenerate"));

                FormDriver.Field<TextBox>(form, "txtSequenceNo").Text = "-1";
                Assert.Equal(new[] { "Invalid sequence No|Sequence No. must between 0-99." }, FormDriver.Click(form, "cmdGenerate"));

                FormDriver.Field<DateTimePicker>(form, "dtpPaymentDate").Value = DateTime.Now.AddMonths(-2);
                Assert.Equal(new[] { "Invalid Date|You are not allowed to select back date one month before." }, FormDriver.Click(form, "cmdGenerate"));
            }
        }

        [Fact]
        public void RowWithEmptyNameIsLoggedAndNoFileIsWritten()
        {
            string folder = Workbook.NewFolder();
            // Clone copies the array so the shared Siti row used by other tests stays intact.
            var noName = (object[])Siti.Clone();
            noName[0] = null;
            using (var menu = FormDriver.StartMenu())
            {
                var form = Ready(menu, Input(Ahmad, noName), folder, "chk1EPF", "chk3LHDN");
                var boxes = FormDriver.Click(form, "cmdGenerate");
                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at "
                    + Workbook.StartupPath + "\\Log" }, boxes);
                // A single bad row stops every checked agency, here both EPF and LHDN, from
                // writing a file.
                Assert.Empty(Directory.GetFiles(folder));
                string log = Workbook.Log("Statutory" + FormDriver.Field<DateTime>(form, "ConvertDate").ToString("yyyyMMddHHmmss"));
                Assert.Contains("File :input.xls, Sheet :Statutory Payments, line 6", log);
                Assert.Contains("1    Validation Summary:\r\n\t1. Employee Name is empty.", log);
            }
        }

        [Fact]
        public void OutputFileThatCannotBeWrittenIsReportedAsAnError()
        {
            string folder = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Ready(menu, Input(Ahmad), folder, "chk2SOCSO");
                // A folder already holds the name of the SOCSO file for every second of the coming minute.
                Workbook.BlockStamped(folder, "SOCSO", ".txt");
                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at "
                    + Workbook.StartupPath + "\\Log" }, FormDriver.Click(form, "cmdGenerate"));
                // Directory.GetFiles lists only files, so the blocking folders do not count and
                // the failed write leaves nothing behind.
                Assert.Empty(Directory.GetFiles(folder));
            }
            // The same for the report: the text file is written, the report save fails.
            folder = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Ready(menu, Input(Ahmad), folder, "chk2SOCSO", "chkReport");
                Workbook.BlockStamped(folder, "SOCSO", ".xls");
                // Last is used because the click may show other boxes before the summary. Only the
                // final one is checked here.
                Assert.Equal("Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at "
                    + Workbook.StartupPath + "\\Log", FormDriver.Click(form, "cmdGenerate").Last());
            }
        }

        [Fact]
        public void FieldLengthsAndDayFirstDateTypedAsTextAreRead()
        {
            string folder = Workbook.NewFolder();
            var ahmad = (object[])Ahmad.Clone();
            // A day-first string typed as text; the expected SOCSO date 05032015 shows it is read
            // as 5 March rather than 3 May.
            ahmad[16] = "5/3/2015";
            string input = Input(ahmad);
            // The length cells in both sheets are rewritten as text, and conversion must still
            // succeed.
            Workbook.LengthsAsText(input, "CompanyInfo", "Statutory Payments");
            using (var menu = FormDriver.StartMenu())
            {
                var form = Ready(menu, input, folder, "chk2SOCSO");
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));
                Assert.EndsWith("05032015A", Lines(folder, "SOCSO" + FormDriver.Field<DateTime>(form, "ConvertDate").ToString("yyyyMMddHHmmss"))[0]);
            }
        }

        [Fact]
        public void CountryColumnWhoseNameStartsWithCountryKeepsTheCode()
        {
            string folder = Workbook.NewFolder();
            // The country column is renamed and given 3 characters.
            var length = new object[7];
            length[6] = 3.0;
            var header = new object[7];
            header[6] = "Country of Passport";
            var ahmad = (object[])Ahmad.Clone();
            ahmad[6] = "MY-Malaysia";
            using (var menu = FormDriver.StartMenu())
            {
                string input = Workbook.Filled("CompanyInfo", 5, new[] { Company }, "Statutory Payments", 1, new[] { length }, "Statutory Payments", 4, new[] { header, ahmad });
                var form = Ready(menu, input, folder, "chk3LHDN");
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));
                // The default 14 blanks become 12 for the passport plus "MY " for the country.
                // Only the code before the hyphen in "MY-Malaysia" is kept and padded to the 3
                // characters set above.
                Assert.Equal("D00012345670" + "AHMAD BIN ALI".PadRight(60) + "".PadRight(12) + "850101105555" + "".PadRight(12) + "MY " + "0001205000005000" + "S001      ",
                    Lines(folder, "LHDN" + FormDriver.Field<DateTime>(form, "ConvertDate").ToString("yyyyMMddHHmmss"))[1]);
            }
        }

        [Fact]
        public void BrowseRejectsWorkbookWithoutCompanyInfoAndSkipsBadCompanyRows()
        {
            string bare = Path.Combine(Workbook.NewFolder(), "bare.xls");
            // A workbook that has the Statutory Payments sheet but no CompanyInfo sheet.
            var wb = new HSSFWorkbook();
            wb.CreateSheet("Statutory Payments");
            using (var fs = File.Create(bare)) wb.Write(fs);
            // Each bad company row is a clone of Company with a new name and one bad field. These
            // are a non-numeric LHDN number and an email with no @.
            var badLhdn = (object[])Company.Clone();
            badLhdn[0] = "BETA SDN BHD";
            badLhdn[2] = "NOT A NUMBER";
            var badEmail = (object[])Company.Clone();
            badEmail[0] = "CHARLIE SDN BHD";
            badEmail[3] = "payroll.acme.my";
            using (var menu = FormDriver.StartMenu())
            {
                // A valid workbook and folder enable Generate; each later workbook with errors disables it.
                var form = Ready(menu, Input(Ahmad), Workbook.NewFolder());
                var generate = FormDriver.Field<Button>(form, "cmdGenerate");
                Assert.True(generate.Enabled);
                Assert.Equal(new[] { "Invalid Excel Template|CompanyInfo sheet cannot found. Please download the updated template." }, Browse(form, bare));
                Assert.False(generate.Enabled);

                string input = Workbook.Filled("CompanyInfo", 5, new[] { Company, badLhdn, badEmail });
                // Browsing a valid workbook re-enables Generate without picking the folder again.
                // This proves the next rejection is what disables it.
                Assert.Empty(Browse(form, Input(Ahmad)));
                Assert.True(generate.Enabled);
                Assert.Equal(new[] { "Invalid Excel Template|There is few errors detected. Please check log file." }, Browse(form, input));
                Assert.False(generate.Enabled);
                // Only the valid company reaches the combo. The two bad rows are skipped and
                // logged.
                Assert.Equal(new object[] { "ACME SDN BHD" }, FormDriver.Field<ComboBox>(form, "comboCompanyCode").Items.Cast<object>());
                string log = Workbook.Log(FormDriver.Field<string>(form, "OutputName"));
                Assert.Contains("Sheet :CompanyInfo, line 6", log);
                Assert.Contains(" not Numeric.", log);
                Assert.Contains("Sheet :CompanyInfo, line 7", log);
                Assert.Contains("LHDN Email not a valid Email.", log);
            }
        }
    }
}
