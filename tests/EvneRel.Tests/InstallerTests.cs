/*
 * Runs the installer's uninstall entry point against a temporary folder that holds a config file
 * and a "CompanySeq.txt" file, with the working directory moved to a second temporary folder. It
 * then checks three things: the start log written under the working folder, the error log written
 * under the target folder, and that both files survive unchanged.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace EvneRel.Tests
{
    public class InstallerTests
    {
        [Fact]
        public void UninstallLogsItsStartThenStopsAtTheSystemDriveAndLeavesTheFolder()
        {
            string folder = Workbook.NewFolder();
            File.WriteAllText(Path.Combine(folder, "EvneRel.exe.config"), "<configuration />");
            File.WriteAllText(Path.Combine(folder, "CompanySeq.txt"), "7");
            string working = Workbook.NewFolder();
            string before = Environment.CurrentDirectory;
            Environment.CurrentDirectory = working;
            // The working directory is switched so the relative "installer/log" path lands in a
            // fresh folder. The finally block puts it back even when Main throws, so later tests
            // keep their own working directory.
            try { Assert.Equal(0, InstallerExample.Program.Main(new[] { "uninstall", folder })); }
            finally { Environment.CurrentDirectory = before; }

            // Each log line is "dd/MM/yyyy HH:mm:ss " and the text.
            string startLog = Assert.Single(Directory.GetFiles(Path.Combine(working, "installer", "log")));
            // Substring(20) cuts off the timestamp prefix: 10 date characters, a space, 8 time
            // characters and a space. For example "05/03/2024 14:07:09 targetdir" leaves
            // "targetdir".
            Assert.Equal(new[] { "targetdir", "assemblypath", "Start before uninstall Program", "originDir : " + folder },
                File.ReadAllLines(startLog).Select(l => l.Substring(20)));
            string errorLog = Assert.Single(Directory.GetFiles(Path.Combine(folder, "log")));
            Assert.Equal(new[] { "The specified path is not of a legal form." }, File.ReadAllLines(errorLog).Select(l => l.Substring(20)));
            // GetFiles lists only top-level files, so the "log" subfolder created by the run is
            // not counted here.
            Assert.Equal(new[] { "CompanySeq.txt", "EvneRel.exe.config" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("7", File.ReadAllText(Path.Combine(folder, "CompanySeq.txt")));
            Assert.Equal("<configuration />", File.ReadAllText(Path.Combine(folder, "EvneRel.exe.config")));
        }
    }
}
