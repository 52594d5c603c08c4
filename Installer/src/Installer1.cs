/*
 * Carries three files across an uninstall and a later reinstall by parking them in a backup folder
 * on the system drive root. Uninstall copies them out of the install folder into that backup, and
 * Install copies them back into the new target folder and then deletes the backup's parent folder.
 * A restore only happens if an Uninstall has run first. Both steps log progress through
 * WriteLogTemp. Each catches its own exceptions, writing them to the event log and through
 * WriteLog, and does not rethrow them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Security.Permissions;
using System.Diagnostics;

namespace Installer
{
    [RunInstaller(true)]
    public partial class Installer1 : System.Configuration.Install.Installer
    {
        public Installer1()
        {
            InitializeComponent();
        }

        [SecurityPermission(SecurityAction.Demand)]
        public override void Install(IDictionary stateSaver)
        {

            // The base installation runs first, so the restore below happens after it and still
            // runs if the restore fails.
            base.Install(stateSaver);
            string targetDir = Context.Parameters["targetdir"];
            WriteLogTemp("targetdir");
            WriteLogTemp("assemblypath");
            // Drops the last character of the target directory, for example "C:\App\" becomes
            // "C:\App". This runs outside the try, so a missing or empty parameter throws to the
            // installer instead of being logged.
            targetDir = targetDir.Remove(targetDir.Length - 1, 1);

            string oriDirectory = "EvneRel";
            string backupDirectory = "EvneRel/backup";
            string[] backupFile = { "App.config", "EvneRel.exe.config", "CompanySeq.txt" };
            try
            {
                WriteLogTemp("Start Program");

                // The backup lives under the root of the system drive, for example
                // "C:\EvneRel/backup", outside the install folder that the uninstall
                // removes.
                string pathBackup = Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), backupDirectory);
                string pathOriginal = Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), oriDirectory);

                // Without a backup folder nothing is restored and the existing "EvneRel" folder is
                // left alone.
                if (Directory.Exists(pathBackup))
                {
                    foreach (var item in backupFile)
                    {
                        if (File.Exists(Path.Combine(pathBackup, item)))
                        {
                            // Overwrite is on, so a backed-up file replaces the copy the new
                            // install just placed. Names missing from the backup are skipped.
                            File.Copy(Path.Combine(pathBackup, item), Path.Combine(targetDir, item), true);
                        }
                    }

                    if (Directory.Exists(pathOriginal))
                    {
                        // Deleting the parent also removes the backup inside it, so a backup is
                        // restored at most once.
                        Directory.Delete(pathOriginal, true);
                    }
                }


                WriteLogTemp("End Program");
                WriteLogTemp("");
            }
            catch (Exception ex)
            {
                // Falls back to the base exception's text when the message is empty, and sends the
                // same text to the log file in the target folder.
                EventLog.WriteEntry("source", !string.IsNullOrEmpty(ex.Message) ? ex.Message : ex.GetBaseException().ToString());
                WriteLog(!string.IsNullOrEmpty(ex.Message) ? ex.Message : ex.GetBaseException().ToString(), targetDir);
            }
        }

        [SecurityPermission(SecurityAction.Demand)]
        public override void Uninstall(IDictionary stateSaver)
        {
            base.Uninstall(stateSaver);
            string targetDir = Context.Parameters["targetdir"];
            WriteLogTemp("targetdir");
            WriteLogTemp("assemblypath");
            // Same trimming as in Install, and likewise outside the try.
            targetDir = targetDir.Remove(targetDir.Length - 1, 1);

            string backupDirectory = "EvneRel/backup";
            string[] backupFile = { "App.config", "EvneRel.exe.config", "CompanySeq.txt" };
            try
            {

                WriteLogTemp("Start before uninstall Program");
                WriteLogTemp("originDir : " + targetDir);

                string pathBackup = Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), backupDirectory);

                // Deleting and recreating the folder leaves only files copied by this uninstall,
                // so stale files from an earlier run can't be restored later.
                if (Directory.Exists(pathBackup))
                { 
                    Directory.Delete(pathBackup, true);
                }
                if (!Directory.Exists(pathBackup)) 
                {
                    Directory.CreateDirectory(pathBackup);
                }


                foreach (var item in backupFile)
                {
                    // Files absent from the install folder are skipped, and a later Install then
                    // leaves the new copies in place.
                    if (File.Exists(Path.Combine(targetDir, item)))
                    {
                        File.Copy(Path.Combine(targetDir, item), Path.Combine(pathBackup, item), true);
                    }
                }
                 
                WriteLogTemp("End before uninstall Program");
                WriteLogTemp("");
            }
            catch (Exception ex)
            { 
                EventLog.WriteEntry("source", !string.IsNullOrEmpty(ex.Message) ? ex.Message : ex.GetBaseException().ToString());
                WriteLog(!string.IsNullOrEmpty(ex.Message) ? ex.Message : ex.GetBaseException().ToString(), targetDir); 
            }
        }

        /// <summary>
        /// Appends a timestamped line, formatted as day/month/year and 24-hour time, to a daily
        /// file in a "log" subfolder of the given directory. It creates the folder if needed and
        /// echoes the line to the console.
        /// </summary>
        private static void WriteLog(string text, string fileDirectory)
        {
            DateTime moment = DateTime.Now;
            string fileFolder = Path.Combine(fileDirectory, "log");
            string fileName = "CALDANO_BIZ_Converter" + moment.ToString("yyyyMMdd") + ".txt";
            string fileLocation = Path.Combine(fileFolder, fileName);

            if (!Directory.Exists(fileFolder))
            {
                Directory.CreateDirectory(fileFolder);
            }

            using (StreamWriter writer = new StreamWriter(fileLocation, true))
            {
                Console.WriteLine(moment.ToString("dd/MM/yyyy HH:mm:ss") + " " + text);
                writer.WriteLine(moment.ToString("dd/MM/yyyy HH:mm:ss") + " " + text);
            }

        }

        /// <summary>
        /// Same as WriteLog, but the folder is the relative path "installer\log", which resolves
        /// against the installer process's current working directory.
        /// </summary>
        private static void WriteLogTemp(string text)
        {
            DateTime moment = DateTime.Now;

            string fileFolder = Path.Combine("installer", "log");
            // One file per day, for example "CALDANO_BIZ_Converter20240131.txt"; runs on the same
            // day append to it.
            string fileName = "CALDANO_BIZ_Converter" + moment.ToString("yyyyMMdd") + ".txt";
            string fileLocation = Path.Combine(fileFolder, fileName);

            if (!Directory.Exists(fileFolder))
            {
                Directory.CreateDirectory(fileFolder);
            }

            using (StreamWriter writer = new StreamWriter(fileLocation, true))
            {
                Console.WriteLine(moment.ToString("dd/MM/yyyy HH:mm:ss") + " " + text);
                writer.WriteLine(moment.ToString("dd/MM/yyyy HH:mm:ss") + " " + text);
            }

        }
    }
}
