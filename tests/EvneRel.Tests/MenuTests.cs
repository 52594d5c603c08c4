/*
 * Exercises the menu form: its start-up state, the menu items that open each module screen, the
 * About and Terms dialogs, the GetTemplate item writing copies to the desktop, and the exit
 * confirmations. Boxes raised during an action are captured by FormDriver.AnswerBoxes as
 * "caption|text" strings, optionally answered with a given button.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EvneRel.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartOpensMainPageInsideMenu()
        {
            using (var menu = FormDriver.StartMenu())
            {
                // Straight after start-up the main page must be the only MDI child.
                var page = Assert.Single(menu.MdiChildren);
                Assert.IsType<frmMainPage>(page);
                Assert.Equal(FormWindowState.Maximized, page.WindowState);
                Assert.Equal("Bulk Payments - &With Email", FormDriver.Field<ToolStripMenuItem>(menu, "BulkPaymentEmailMenu").Text);
                Assert.Equal("All rights reserved. Copyright © " + DateTime.Now.Year, FormDriver.Field<ToolStripStatusLabel>(menu, "toolStripStatusLabel5").Text);
            }
        }

        [Fact]
        public void EachModuleItemOpensItsScreen()
        {
            // Pairs each menu item's field name with the form type it must open. All twelve are
            // checked in one menu instance, one after another.
            var items = new[]
            {
                Tuple.Create("BulkPaymentEmailMenu", typeof(frmBulkPaymentEmail)),
                Tuple.Create("BulkPaymentNoEmailMenu", typeof(frmBulkPaymentNoEmail)),
                Tuple.Create("StatutoryMenu", typeof(frmStatutory)),
                Tuple.Create("BulkTTMenu", typeof(frmBulkTT)),
                Tuple.Create("DirectDebitMenu", typeof(frmDirectDebit)),
                Tuple.Create("FPXMenu", typeof(frmFPX)),
                Tuple.Create("OSPOSMenu", typeof(frmOSPOS)),
                Tuple.Create("BulkPaymentEncryptionMenu", typeof(frmBulkPaymentEncrypt)),
                Tuple.Create("GSTMenu", typeof(frmGST)),
                Tuple.Create("BillPaymentMenu", typeof(frmBillPayment)),
                Tuple.Create("CPSMenu", typeof(frmCPS)),
                Tuple.Create("JomPayMenu", typeof(frmJomPay)),
            };
            using (var menu = FormDriver.StartMenu())
            {
                foreach (var item in items)
                {
                    Form screen = null;
                    // Opening a module must raise no message box at all.
                    var boxes = FormDriver.AnswerBoxes(() => screen = FormDriver.OpenModule(menu, item.Item1));
                    Assert.Empty(boxes);
                    Assert.IsType(item.Item2, screen);
                    Assert.Equal(FormWindowState.Maximized, screen.WindowState);
                    // Module screens open maximized with no control box, so they can only be left
                    // through their own buttons.
                    Assert.False(screen.ControlBox);
                }
            }
        }

        [Fact]
        public void HelpAndTermsOpenTheirDialogs()
        {
            using (var menu = FormDriver.StartMenu())
            {
                var about = FormDriver.AnswerBoxes(() => FormDriver.Field<ToolStripMenuItem>(menu, "HelpMenu").PerformClick());
                var terms = FormDriver.AnswerBoxes(() => FormDriver.Field<ToolStripStatusLabel>(menu, "toolStripStatusLabel1").PerformClick());
                // Both dialogs are captured by caption alone; the empty part after the bar means
                // they carry no message text.
                Assert.Equal(new[] { "About|" }, about);
                Assert.Equal(new[] { "Terms & Conditions|" }, terms);
            }
        }

        [Fact]
        public void GetTemplateCopiesWorkbookToDesktopAndNumbersTheSecondCopy()
        {
            // Walks five levels up from the test binaries to the repository's "stubs/bin" folder.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "bin"));
            // Puts the stubs folder ahead of everything else on this process's PATH, so a program
            // looked up by name during the clicks is found there first.
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            Directory.CreateDirectory(desktop);
            // The desktop's existing files are recorded first, so only files made by the two
            // clicks are checked and deleted.
            var before = Directory.GetFiles(desktop);
            using (var menu = FormDriver.StartMenu())
            {
                var item = FormDriver.Field<ToolStripMenuItem>(menu, "GetTemplateMenu");
                item.PerformClick();
                item.PerformClick();
            }
            // Ordering by path length puts an unnumbered name before a numbered one. For example
            // "…v0.1.xls" sorts ahead of "…v0.1(1).xls".
            var made = Directory.GetFiles(desktop).Except(before).OrderBy(f => f.Length).ToList();
            try
            {
                Assert.Equal(2, made.Count);
                // The first copy may already be numbered if an unnumbered copy was on the desktop
                // beforehand. The second copy is always numbered.
                Assert.Matches(@"CALDANO_BizConverter_v0\.1(\(\d+\))?\.xls$", made[0]);
                Assert.Matches(@"CALDANO_BizConverter_v0\.1\(\d+\)\.xls$", made[1]);
                // The copy must be byte-for-byte identical to the template workbook.
                Assert.Equal(File.ReadAllBytes(Workbook.Template), File.ReadAllBytes(made[1]));
            }
            finally { made.ForEach(File.Delete); }
        }

        [Fact]
        public void ExitAndCloseAskFirstAndNoKeepsTheMenuOpen()
        {
            using (var menu = FormDriver.StartMenu())
            {
                // Both prompts are answered "No". The menu must stay visible after the Exit item
                // and after a direct Close.
                var exit = FormDriver.AnswerBoxes(() => FormDriver.Field<ToolStripMenuItem>(menu, "ExitMenu").PerformClick(), "No");
                var close = FormDriver.AnswerBoxes(() => menu.Close(), "No");
                Assert.Equal(new[] { "Confirmation|Are you sure want to exit?" }, exit);
                Assert.Equal(new[] { "Exit|Do You Want To Close This Application?" }, close);
                Assert.True(menu.Visible);
            }
        }
    }
}
