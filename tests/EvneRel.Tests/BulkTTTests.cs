/*
 * Runs the Bulk Telegraphic Transfers module from the menu and checks its pipe-separated output,
 * its report and its log. Company and Transfer build full-width rows (15 and 48 columns), and
 * Input writes one company plus the given transfers into a workbook. Open browses the workbook and
 * the output folder, and Fill sets company, batch, PIN and report as a user would. Each test then
 * clicks Generate or Browse and compares the boxes, files and log lines. Errors are found in the
 * log through OutputName or ConvertDate, since a failed run leaves no output file to take the name
 * from.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using Xunit;

namespace EvneRel.Tests
{
    public class BulkTTTests
    {
        /// <summary>
        /// The data sheet's name, which is also the form's title and the name in the "could not
        /// found" message.
        /// </summary>
        const string Sheet = "Bulk Telegraphic Transfers";

        // CompanyInfo: name (col 1), Bulk TT org code, account name, account no, contact name, contact no (cols 11-15).
        static object[] Company(string name, string orgCode)
        {
            var row = new object[15];
            // Only index 0 and indexes 10 to 14 are set; the other CompanyInfo columns stay empty
            // for this module.
            row[0] = name; row[10] = orgCode; row[11] = "ACME TT ACCOUNT"; row[12] = "5140123456"; row[13] = "MR LEE"; row[14] = "0387654321";
            return row;
        }

        // One transfer of the 48 template columns; the dropdown columns (5, 11, 13, 19, 20, 42) hold "code-description".
        static object[] Transfer(string name, string amount, string currency, string remark1)
        {
            // Unset indexes stay null and appear as empty fields between pipes in the detail
            // record.
            var row = new object[48];
            row[0] = name; row[1] = "1-2 HIGH STREET"; row[4] = "GB-United Kingdom"; row[5] = "447700900123"; row[6] = amount;
            row[7] = "INV001"; row[8] = "P1234567"; row[9] = "GB29NWBK60161331926819"; row[10] = "N-No"; row[11] = "pay@example.com";
            row[12] = "SHA-Shared"; row[13] = "NWBKGB2L"; row[14] = "NATWEST"; row[15] = "LONDON"; row[18] = "GB-United Kingdom";
            row[19] = "SPOT-Spot Rate"; row[21] = "FX01"; row[22] = "1000"; row[23] = "5.6"; row[36] = "16110"; row[37] = remark1;
            row[41] = currency; row[42] = "5.61"; row[45] = "GOODS";
            return row;
        }

        static string Input(params object[][] transfers)
        {
            return Workbook.Filled("CompanyInfo", 5, new[] { Company("ACME SDN BHD", "12345") }, Sheet, 5, transfers);
        }

        // Opens Bulk TT from the menu, browses the workbook and the output folder through their dialogs.
        static Form Open(Form menu, string input, string output)
        {
            var form = FormDriver.OpenModule(menu, "BulkTTMenu");
            FormDriver.Field<OpenFileDialog>(form, "openFileDialog1").FileName = input;
            // A good workbook raises no box beyond the file dialog itself.
            Assert.Equal(new[] { "Open|" }, FormDriver.Click(form, "cmdBrowseFile", "Open"));
            FormDriver.Field<FolderBrowserDialog>(form, "folderBrowserDialog1").SelectedPath = output;
            // Unlike the payment forms, the folder dialog here is answered with "OK".
            Assert.Equal(new[] { "Browse For Folder|" }, FormDriver.Click(form, "cmdBrowseFolder", "OK"));
            return form;
        }

        // Company, batch number, the six PIN boxes and the report box, as the user fills them.
        static void Fill(Form form)
        {
            // The combo holds one entry per company with an org code; index 0 is ACME.
            FormDriver.Field<ComboBox>(form, "comboCompanyCode").SelectedIndex = 0;
            FormDriver.Field<TextBox>(form, "txtFileBatch").Text = "B001";
            for (int i = 1; i <= 6; i++) FormDriver.Field<TextBox>(form, "txtFCP" + i).Text = i.ToString();
            FormDriver.Field<CheckBox>(form, "chkReport").Checked = true;
        }


        [Fact]
        public void FieldLengthsTypedAsTextAreRead()
        {
            string input = Input(Transfer("JOHN SMITH", "1500.5", "GBP-Pound Sterling", "INVOICE 7"));
            // The field lengths are rewritten as text, and the module must still produce a header,
            // one detail and a trailer (3 lines).
            Workbook.LengthsAsText(input, "CompanyInfo", Sheet);
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                Assert.Equal(new[] { "ACME SDN BHD (12345)" }, FormDriver.Field<ComboBox>(form, "comboCompanyCode").Items.Cast<string>());
                Fill(form);
                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));
                Assert.Equal(3, File.ReadAllLines(Assert.Single(Directory.GetFiles(output, "BULKTT*.txt"))).Length);
            }
        }

        [Fact]
        public void GenerateWritesHeaderDetailsTrailerReportAndLog()
        {
            string input = Input(Transfer("JOHN SMITH", "1500.5", "GBP-Pound Sterling", "INVOICE 7"), Transfer("MARY JONES", "200", "USD-US Dollar", null));
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                Assert.Equal(new[] { "ACME SDN BHD (12345)" }, FormDriver.Field<ComboBox>(form, "comboCompanyCode").Items.Cast<string>());
                Fill(form);
                Assert.Equal("12345", FormDriver.Field<Label>(form, "lblOrgCode").Text);

                Assert.Equal(new[] { "Convert Summary|Converted Successfully." }, FormDriver.Click(form, "cmdGenerate"));

                string txt = Assert.Single(Directory.GetFiles(output, "BULKTT*.txt"));
                string name = Path.GetFileNameWithoutExtension(txt);
                Assert.Matches(@"^BULKTT\d{14}$", name);
                string today = DateTime.Now.ToString("ddMMyyyy");
                string[] lines = File.ReadAllLines(txt);
                Assert.Equal(4, lines.Length);
                // The name is "BULKTT" plus yyyyMMddHHmmss, so offsets 12, 10 and 6 give dd, MM
                // and yyyy; the header's date comes from the stamp, while a second ddMMyyyy field
                // is today's date. The company fields follow in the order account no, contact
                // name, contact no, org code, account name.
                Assert.Equal("01|" + name.Substring(12, 2) + name.Substring(10, 2) + name.Substring(6, 4) + "|B001|" + today + "|5140123456|MR LEE|0387654321|12345|ACME TT ACCOUNT|01", lines[0]);
                // List-validated cells keep the code before '-'; the free-text address keeps its '-'.
                Assert.Equal("02|GBP|1500.50|GB29NWBK60161331926819|JOHN SMITH|1-2 HIGH STREET|||GB|P1234567|N|SHA|SPOT|16110|NATWEST|LONDON|||NWBKGB2L"
                    + "|FX01|||||1000.00|||||5.60000000|||||" + "|INVOICE 7|||" + "|447700900123|pay@example.com|INV001|||5.61000000|0.00|||" + "|GOODS||", lines[1]);
                // For the second transfer only the field count and chosen fields are checked; 52
                // pieces come from splitting on '|'.
                string[] second = lines[2].Split('|');
                Assert.Equal(52, second.Length);
                Assert.Equal(new[] { "02", "USD", "200.00", "GB29NWBK60161331926819", "MARY JONES" }, second.Take(5));
                // A null first remark becomes "N/A" at field index 35, while the first transfer's
                // remark "INVOICE 7" is kept as typed.
                Assert.Equal("N/A", second[35]);
                // The trailer holds only the record count, 2, with no total.
                Assert.Equal("03|2", lines[3]);

                string xls = Path.Combine(output, name + ".xls");
                Assert.Equal("CALDANO BizConverter", Workbook.Cell(xls, null, 2, 11));
                Assert.Equal("Bulk TT", Workbook.Cell(xls, null, 3, 11));
                // The org code label here reads "Bulk TT Org Code", unlike the payment report's
                // "Org Code".
                Assert.Equal("ACME SDN BHD (Bulk TT Org Code - 12345)", Workbook.Cell(xls, null, 9, 3));
                Assert.Equal("For Period :", Workbook.Cell(xls, null, 9, 9));
                Assert.True(Workbook.Bold(xls, 9, 9));
                Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), Workbook.Cell(xls, null, 9, 11));
                Assert.Equal(new[] { "Beneficiary Name", "Beneficiary Bank Account", "Amount" }, new[] { 1, 5, 8 }.Select(c => Workbook.Cell(xls, null, 11, c)));
                Assert.Equal(new[] { "JOHN SMITH", "GB29NWBK60161331926819", "1,500.50" }, new[] { 1, 5, 8 }.Select(c => Workbook.Cell(xls, null, 12, c)));
                Assert.Equal(new[] { "MARY JONES", "200.00" }, new[] { 1, 8 }.Select(c => Workbook.Cell(xls, null, 13, c)));
                // 1500.50 + 200.00 = 1700.50, shown with a thousands separator.
                Assert.Equal(new[] { "TOTAL AMOUNT :", "1,700.50" }, new[] { 6, 8 }.Select(c => Workbook.Cell(xls, null, 14, c)));
                Assert.Equal(new[] { "TOTAL PAYMENTS :", "2" }, new[] { 6, 8 }.Select(c => Workbook.Cell(xls, null, 15, c)));
                Assert.Equal("*** End of Report ***", Workbook.Cell(xls, null, 17, 1));

                Assert.Contains("Successful! There are no error/warning found!", Workbook.Log(name));
                // Generate turns itself off after a successful run.
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
            }
        }

        [Fact]
        public void GenerateAsksForBatchAndPinThenRejectsRowWithEmptyMandatoryField()
        {
            // The third row's contact number has a letter past its first 18 digits.
            var longContact = Transfer("MARY JONES", "200", "USD-US Dollar", null);
            longContact[5] = "1234567890123456789X";
            string input = Input(Transfer("JOHN SMITH", "1500.5", "GBP-Pound Sterling", null), Transfer(null, "abc", "USD-US Dollar", null), longContact);
            string output = Workbook.NewFolder();
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, output);
                Fill(form);
                FormDriver.Field<TextBox>(form, "txtFileBatch").Text = "";
                // The batch number is checked before the PIN, and each check stops Generate with
                // its own box.
                Assert.Equal(new[] { "Empty Feild|Please key in file batch number." }, FormDriver.Click(form, "cmdGenerate"));
                FormDriver.Field<TextBox>(form, "txtFileBatch").Text = "B001";
                FormDriver.Field<TextBox>(form, "txtFCP4").Text = "";
                Assert.Equal(new[] { "Invalid Key Pin|Please Insert Security PIN." }, FormDriver.Click(form, "cmdGenerate"));
                FormDriver.Field<TextBox>(form, "txtFCP4").Text = "4";

                Assert.Equal(new[] { "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log" },
                    FormDriver.Click(form, "cmdGenerate"));
                Assert.Empty(Directory.GetFiles(output));
                // The log name is "BULKTT" plus the form's ConvertDate stamped as yyyyMMddHHmmss,
                // the same stamp the output file would have used.
                string log = Workbook.Log("BULKTT" + FormDriver.Field<DateTime>(form, "ConvertDate").ToString("yyyyMMddHHmmss"));
                // The log line names the input file and sheet and the 1-based sheet line of the
                // bad row.
                Assert.Contains("File :input.xls, Sheet :" + Sheet + ", line 6", log);
                Assert.Contains("Beneficiary Name is empty.", log);
                Assert.Contains("Payment Amount not Numeric.", log);
                Assert.Contains("Beneficiary Contact No not Numeric.", log);
                Assert.DoesNotContain("line 5", log);

                // A workbook without the Bulk TT sheet: the code's own message, no file.
                string noSheet = Path.Combine(Workbook.NewFolder(), "nosheet.xls");
                HSSFWorkbook wb;
                using (var fs = File.OpenRead(input)) wb = new HSSFWorkbook(fs);
                // Only the data sheet is removed; CompanyInfo stays, so Browse succeeds and the
                // missing sheet is found at Generate.
                wb.RemoveSheetAt(wb.GetSheetIndex(Sheet));
                using (var fs = File.Create(noSheet)) wb.Write(fs);
                form = Open(menu, noSheet, output);
                Fill(form);
                // A missing sheet gives its own summary text instead of the log pointer, and no
                // file is written.
                Assert.Equal(new[] { "Convert Summary|Excel sheet (" + Sheet + ") could not found!" }, FormDriver.Click(form, "cmdGenerate"));
                Assert.Empty(Directory.GetFiles(output));
            }
        }

        [Fact]
        public void GenerateReportsFailureWhenTextFileCannotBeWritten()
        {
            string input = Input(Transfer("JOHN SMITH", "1500.5", "GBP-Pound Sterling", null));
            // Combining onto the input file's path makes a folder path that runs through a file,
            // so nothing can be written there.
            string output = Path.Combine(input, "out");
            string failed = "Convert Summary|There are some errors found and the file is not generated successfully. Please read the log file for details at " + Workbook.StartupPath + "\\Log";
            using (var menu = FormDriver.StartMenu())
            {
                var form = Open(menu, input, Workbook.NewFolder());
                Fill(form);
                // The output folder as the folder dialog's handler sets it, here a path through a file.
                FormDriver.SetField(form, "OutputFolder", new DirectoryInfo(output));
                FormDriver.Field<TextBox>(form, "txtOutputPath").Text = output;

                // A write failure gives the same summary box as row errors.
                Assert.Equal(new[] { failed }, FormDriver.Click(form, "cmdGenerate"));
                Assert.Contains("File :input.xls, Sheet :" + Sheet + ", line 0", Workbook.Log(FormDriver.Field<string>(form, "OutputName")));

                // The report's name is taken: the text file is written, the report is not, and the log says why.
                output = Workbook.NewFolder();
                // Occupies the report's name, so the text file is written while the report fails.
                Workbook.BlockStamped(output, "BULKTT", ".xls");
                form = Open(menu, input, output);
                Fill(form);
                var boxes = FormDriver.Click(form, "cmdGenerate");
                // The report error is shown first, then the general failure box, while the text
                // file is still written.
                Assert.StartsWith("Excel Report Error|Unexpected Error: ", boxes[0]);
                Assert.Equal(failed, boxes.Last());
                Assert.Single(Directory.GetFiles(output, "BULKTT*.txt"));
                Assert.Contains(boxes[0].Substring("Excel Report Error|".Length), Workbook.Log(FormDriver.Field<string>(form, "OutputName")));
            }
        }

        [Fact]
        public void BrowseSkipsCompanyWithoutOrgCodeAndRejectsWorkbookWithoutCompanyInfo()
        {
            string input = Workbook.Filled("CompanyInfo", 5, new[] { Company("ACME SDN BHD", "12345"), Company("NO CODE BHD", null) });
            string bare = Path.Combine(Workbook.NewFolder(), "bare.xls");
            var wb = new HSSFWorkbook();
            wb.CreateSheet("Sheet1");
            using (var fs = File.Create(bare)) wb.Write(fs);
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "BulkTTMenu");
                var dialog = FormDriver.Field<OpenFileDialog>(form, "openFileDialog1");
                var combo = FormDriver.Field<ComboBox>(form, "comboCompanyCode");

                dialog.FileName = input;
                // A company without an org code gives a warning box, yet the workbook still loads
                // with the valid company.
                Assert.Equal(new[] { "Open|", "Invalid Excel Template|There is few errors detected. Please check log file." },
                    FormDriver.Click(form, "cmdBrowseFile", "Open"));
                Assert.Equal(new[] { "ACME SDN BHD (12345)" }, combo.Items.Cast<string>());
                string log = Workbook.Log(FormDriver.Field<string>(form, "OutputName"));
                // The log points at the skipped company's sheet line.
                Assert.Contains("Sheet :CompanyInfo, line 6", log);
                Assert.Contains("Bulk TT Org Code is empty.", log);

                dialog.FileName = bare;
                // A workbook with only "Sheet1" fails on the missing CompanyInfo sheet.
                Assert.Equal(new[] { "Open|", "Invalid Excel Template|CompanyInfo sheet cannot found. Please download the updated template." },
                    FormDriver.Click(form, "cmdBrowseFile", "Open"));
                Assert.Empty(combo.Items);
                // The combo is cleared and Generate stays disabled, so the earlier workbook's
                // company cannot be used.
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
            }
        }

        [Fact]
        public void CloseOpensMainPage()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var form = FormDriver.OpenModule(menu, "BulkTTMenu");
                Assert.Equal("Bulk Telegraphic Transfers", form.Text);
                Assert.False(FormDriver.Field<Button>(form, "cmdGenerate").Enabled);
                // Closing raises no box.
                Assert.Empty(FormDriver.Click(form, "cmdClose"));
                Assert.IsType<frmMainPage>(menu.MdiChildren.Last());
                // The menu's frmLoaded field records the main page as the form now loaded.
                Assert.Equal("frmmainpage", frmMenu.frmLoaded);
            }
        }
    }
}
