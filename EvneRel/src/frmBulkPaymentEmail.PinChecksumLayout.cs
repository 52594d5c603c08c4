/*
 * Collects a six-digit security PIN and passes a saved upload file through an external checksum
 * tool, replacing the file with the tool's output. Each PIN box's KeyUp handler calls
 * CheckDigitAndGoNext, which clears a non-numeric entry or moves focus to the sibling TextBox with
 * the next tab index. GenerateCrcCheckSum copies the file into lib, writes a batch file that runs
 * _createSum with input, output and PIN, waits for it, then copies the output back over the
 * source. The layout's tab indexes and MaxLength values are what the focus-advance depends on.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Configuration;
using System.Drawing;

namespace EvneRel
{
    public partial class frmBulkPaymentEmail : Form
    {
        private static string LogPath = Application.StartupPath + "\\Log";

        private static int ExcelColumnCount1 = 9;

        private static int ExcelColumnCount2 = 13;

        private static int ExcelCompanyColumn = 2;

        private static int ExcelBNMColumn = 2;

        private static string sheetname = "Bulk Payments - With Email";

        private void txtFCP1_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP1);
        }

        private void txtFCP2_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP2);
        }

        private void txtFCP3_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP3);
        }

        private void txtFCP4_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP4);
        }

        private void txtFCP5_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP5);
        }

        private void txtFCP6_KeyUp(object sender, KeyEventArgs e)
        {
            CheckDigitAndGoNext(txtFCP6);
        }

        /// <summary>
        /// Sends the saved upload file through the external checksum tool and writes the result
        /// back over it. Its files are kept under the application folder, which is also the batch
        /// file's working directory, so the tool's relative lib/ext.jar classpath resolves there. On
        /// failure message holds the exception text; if the file or lib\ext.jar is missing it stays
        /// empty and nothing is changed.
        /// </summary>
        private void GenerateCrcCheckSum(string outputpath, string filename, string pin, out string message)
        {
            // A folder created here is empty, so the File.Exists check below fails and the method
            // returns without changes.
            if (!Directory.Exists(outputpath))
            {
                Directory.CreateDirectory(outputpath);
            }
            // The tool writes its result into this out folder, so it must exist before the batch
            // runs.
            if (!Directory.Exists(Path.Combine(Application.StartupPath, "out")))
            {
                Directory.CreateDirectory(Path.Combine(Application.StartupPath, "out"));
            }
            message = "";
            var isDebug = false;
            var appSetting = GetAppSetting("IsDebug");
            if (!string.IsNullOrEmpty(appSetting))
            {
                // This conversion sits outside the try, so an IsDebug value other than true or
                // false throws to the caller instead of filling message.
                isDebug = Convert.ToBoolean(appSetting);
            }
            // The same name is used in all three folders, e.g. "PAY01" becomes PAY01.txt in the
            // output folder, lib and out.
            filename += ".txt";
            try
            {
                string preJar = Path.Combine(Application.StartupPath, "lib", "ext.jar");
                string inputFile = Path.Combine(outputpath, filename);
                string targetFile = Path.Combine(Application.StartupPath, "lib", filename);
                string outputFile = Path.Combine(Application.StartupPath, "out", filename);
                string batFile = Path.Combine(Application.StartupPath, "batchfile.bat");
                if (File.Exists(inputFile) && File.Exists(preJar))
                {
                    // Overwrite is on so a copy left in lib by an interrupted run does not make
                    // File.Copy throw.
                    File.Copy(inputFile, targetFile, true);
                    if (File.Exists(batFile))
                    {
                        File.Delete(batFile);
                    }
                    string cmdline = "@echo off" + Environment.NewLine;
                    // Each argument is quoted so paths with spaces stay single arguments, and
                    // backslashes become forward slashes, e.g. C:\App\lib\PAY01.txt is passed as
                    // "C:/App/lib/PAY01.txt".
                    cmdline = cmdline + _createSum + " \"" + targetFile.Replace("\\", "/") + "\" \"" + outputFile.Replace("\\", "/") + "\" \"" + pin + "\"" + Environment.NewLine;
                    if (isDebug)
                    {
                        // With the window shown below, pause keeps the console open so the tool's
                        // output can be read.
                        cmdline = cmdline + "pause" + Environment.NewLine;
                    }
                    using (var streamWriter = new StreamWriter(batFile, false))
                    {
                        streamWriter.Write(cmdline);
                        streamWriter.Flush();
                    }
                    var processInfo = new ProcessStartInfo();
                    processInfo.WorkingDirectory = Application.StartupPath;
                    processInfo.FileName = batFile;
                    processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    if (isDebug)
                    {
                        processInfo.WindowStyle = ProcessWindowStyle.Normal;
                    }
                    Process process = Process.Start(processInfo);
                    // This blocks the calling thread until the batch exits; the output file must
                    // be complete before it is copied back.
                    process.WaitForExit();
                    // If the tool wrote no output, the source file is left as it was and message
                    // stays empty.
                    if (File.Exists(outputFile))
                    {
                        File.Copy(outputFile, inputFile, true);
                        File.Delete(outputFile);
                    }
                    if (File.Exists(targetFile))
                    {
                        File.Delete(targetFile);
                    }
                    File.Delete(batFile);
                }
            }
            catch (Exception ex)
            {
                // Callers must check message, since no exception escapes from inside the try.
                message = ex.Message;
            }
        }

        private static void CheckDigitAndGoNext(TextBox txtbox1)
        {
            var result = 0;
            // MaxLength is 1, so one digit parses; an empty box, a letter or a minus sign fails
            // and the box is cleared without moving focus.
            if (!int.TryParse(txtbox1.Text, out result))
            {
                txtbox1.Text = "";
                return;
            }
            // Passing the parent limits the search to controls on the same container.
            GoToNextControl(txtbox1.Parent, txtbox1, true);
        }

        private static void GoToNextControl(Control form, Control currentcontrol, bool nextcontrol = false)
        {
            if (!nextcontrol)
            {
                return;
            }
            // For txtFCP1 (19) this looks for 20, which is txtFCP2; for txtFCP6 (24) no TextBox
            // has 25, so focus stays put.
            var tabIndex = currentcontrol.TabIndex + 1;
            var type = currentcontrol.GetType();
            foreach (Control control in form.Controls)
            {
                if (control.TabIndex == tabIndex)
                {
                    // The type check stops focus landing on a label or button that shares the next
                    // tab index.
                    if (control.TabIndex == tabIndex && control.GetType() == type)
                    {
                        control.Focus();
                        break;
                    }
                }
            }
        }

        private string GetAppSetting(string _appkey)
        {
            // Returns null when the key is absent, which the caller treats as debug off.
            return ConfigurationManager.AppSettings[_appkey];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The PIN boxes take tab indexes 19 to 24 from left to right, matching the order in which
        /// focus advances.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            label2 = new Label();
            txtInputFile = new TextBox();
            cmdBrowseFile = new Button();
            openFileDialog1 = new OpenFileDialog();
            label3 = new Label();
            comboCompanyCode = new ComboBox();
            label4 = new Label();
            txtOutputPath = new TextBox();
            cmdBrowseFolder = new Button();
            folderBrowserDialog1 = new FolderBrowserDialog();
            cmdGenerate = new Button();
            cmdClose = new Button();
            dtpPaymentDate = new DateTimePicker();
            label6 = new Label();
            lblOrgCode = new Label();
            label5 = new Label();
            label8 = new Label();
            chkExcelReport = new CheckBox();
            lblStatus = new Label();
            label1 = new Label();
            txtFCP1 = new TextBox();
            txtFCP6 = new TextBox();
            txtFCP5 = new TextBox();
            txtFCP4 = new TextBox();
            txtFCP3 = new TextBox();
            txtFCP2 = new TextBox();
            SuspendLayout();
            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTitle.Location = new Point(12, 9);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(182, 24);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "BulkPaymentEmail";
            label2.AutoSize = true;
            label2.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.Location = new Point(13, 85);
            label2.Name = "label2";
            label2.Size = new Size(81, 16);
            label2.TabIndex = 4;
            label2.Text = "Source File :";
            txtInputFile.BackColor = SystemColors.InactiveCaption;
            txtInputFile.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtInputFile.Location = new Point(136, 82);
            txtInputFile.Name = "txtInputFile";
            txtInputFile.ReadOnly = true;
            txtInputFile.Size = new Size(399, 22);
            txtInputFile.TabIndex = 5;
            cmdBrowseFile.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            cmdBrowseFile.Location = new Point(541, 81);
            cmdBrowseFile.Name = "cmdBrowseFile";
            cmdBrowseFile.Size = new Size(75, 25);
            cmdBrowseFile.TabIndex = 6;
            cmdBrowseFile.Text = "Browse";
            cmdBrowseFile.UseVisualStyleBackColor = true;
            cmdBrowseFile.Click += new EventHandler(cmdBrowse_Click);
            openFileDialog1.FileName = "openFileDialog1";
            label3.AutoSize = true;
            label3.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            label3.Location = new Point(12, 113);
            label3.Name = "label3";
            label3.Size = new Size(111, 16);
            label3.TabIndex = 7;
            label3.Text = "Company Name :";
            comboCompanyCode.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboCompanyCode.FormattingEnabled = true;
            comboCompanyCode.Location = new Point(136, 110);
            comboCompanyCode.Name = "comboCompanyCode";
            comboCompanyCode.Size = new Size(399, 24);
            comboCompanyCode.TabIndex = 8;
            comboCompanyCode.SelectedIndexChanged += new EventHandler(comboCompanyCode_SelectedIndexChanged);
            label4.AutoSize = true;
            label4.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            label4.Location = new Point(13, 172);
            label4.Name = "label4";
            label4.Size = new Size(64, 16);
            label4.TabIndex = 11;
            label4.Text = "Save As :";
            txtOutputPath.BackColor = SystemColors.InactiveCaption;
            txtOutputPath.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtOutputPath.Location = new Point(136, 169);
            txtOutputPath.Name = "txtOutputPath";
            txtOutputPath.ReadOnly = true;
            txtOutputPath.Size = new Size(399, 22);
            txtOutputPath.TabIndex = 12;
            cmdBrowseFolder.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            cmdBrowseFolder.Location = new Point(541, 168);
            cmdBrowseFolder.Name = "cmdBrowseFolder";
            cmdBrowseFolder.Size = new Size(75, 25);
            cmdBrowseFolder.TabIndex = 13;
            cmdBrowseFolder.Text = "Browse";
            cmdBrowseFolder.UseVisualStyleBackColor = true;
            cmdBrowseFolder.Click += new EventHandler(cmdBrowseFolder_Click);
            cmdGenerate.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            cmdGenerate.Location = new Point(541, 352);
            cmdGenerate.Name = "cmdGenerate";
            cmdGenerate.Size = new Size(75, 25);
            cmdGenerate.TabIndex = 16;
            cmdGenerate.Text = "&Generate";
            cmdGenerate.UseVisualStyleBackColor = true;
            cmdGenerate.Click += new EventHandler(cmdGenerate_Click);
            cmdClose.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            cmdClose.Location = new Point(415, 352);
            cmdClose.Name = "cmdClose";
            cmdClose.Size = new Size(75, 25);
            cmdClose.TabIndex = 15;
            cmdClose.Text = "&Close";
            cmdClose.UseVisualStyleBackColor = true;
            cmdClose.Click += new EventHandler(cmdClose_Click);
            dtpPaymentDate.CustomFormat = "dd/MM/yyyy";
            dtpPaymentDate.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dtpPaymentDate.Format = DateTimePickerFormat.Custom;
            dtpPaymentDate.Location = new Point(136, 54);
            dtpPaymentDate.Name = "dtpPaymentDate";
            dtpPaymentDate.Size = new Size(200, 22);
            dtpPaymentDate.TabIndex = 2;
            label6.AutoSize = true;
            label6.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            label6.Location = new Point(12, 59);
            label6.Name = "label6";
            label6.Size = new Size(92, 16);
            label6.TabIndex = 1;
            label6.Text = "Payment Date";
            lblOrgCode.AutoSize = true;
            lblOrgCode.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblOrgCode.Location = new Point(133, 143);
            lblOrgCode.Name = "lblOrgCode";
            lblOrgCode.Size = new Size(37, 16);
            lblOrgCode.TabIndex = 10;
            lblOrgCode.Text = "label";
            label5.AutoSize = true;
            label5.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            label5.Location = new Point(13, 143);
            label5.Name = "label5";
            label5.Size = new Size(74, 16);
            label5.TabIndex = 9;
            label5.Text = "Org. Code :";
            label8.AutoSize = true;
            label8.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            label8.Location = new Point(342, 59);
            label8.Name = "label8";
            label8.Size = new Size(101, 16);
            label8.TabIndex = 3;
            label8.Text = "(DD/MM/YYYY)";
            chkExcelReport.AutoSize = true;
            chkExcelReport.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            chkExcelReport.Location = new Point(15, 233);
            chkExcelReport.Name = "chkExcelReport";
            chkExcelReport.Size = new Size(67, 20);
            chkExcelReport.TabIndex = 14;
            chkExcelReport.Text = "Report";
            chkExcelReport.UseVisualStyleBackColor = true;
            lblStatus.AutoSize = true;
            lblStatus.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblStatus.Location = new Point(132, 263);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(44, 16);
            lblStatus.TabIndex = 17;
            lblStatus.Text = "label1";
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(13, 202);
            label1.Name = "label1";
            label1.Size = new Size(80, 16);
            label1.TabIndex = 18;
            label1.Text = "Security PIN";
            txtFCP1.Location = new Point(138, 202);
            txtFCP1.MaxLength = 1;
            txtFCP1.Name = "txtFCP1";
            txtFCP1.Size = new Size(21, 20);
            txtFCP1.TabIndex = 19;
            txtFCP1.KeyUp += new KeyEventHandler(txtFCP1_KeyUp);
            txtFCP6.Location = new Point(273, 202);
            txtFCP6.MaxLength = 1;
            txtFCP6.Name = "txtFCP6";
            txtFCP6.Size = new Size(21, 20);
            txtFCP6.TabIndex = 24;
            txtFCP6.KeyUp += new KeyEventHandler(txtFCP6_KeyUp);
            txtFCP5.Location = new Point(246, 202);
            txtFCP5.MaxLength = 1;
            txtFCP5.Name = "txtFCP5";
            txtFCP5.Size = new Size(21, 20);
            txtFCP5.TabIndex = 23;
            txtFCP5.KeyUp += new KeyEventHandler(txtFCP5_KeyUp);
            txtFCP4.Location = new Point(219, 202);
            txtFCP4.MaxLength = 1;
            txtFCP4.Name = "txtFCP4";
            txtFCP4.Size = new Size(21, 20);
            txtFCP4.TabIndex = 22;
            txtFCP4.KeyUp += new KeyEventHandler(txtFCP4_KeyUp);
            txtFCP3.Location = new Point(192, 202);
            txtFCP3.MaxLength = 1;
            txtFCP3.Name = "txtFCP3";
            txtFCP3.Size = new Size(21, 20);
            txtFCP3.TabIndex = 21;
            txtFCP3.KeyUp += new KeyEventHandler(txtFCP3_KeyUp);
            txtFCP2.Location = new Point(165, 202);
            txtFCP2.MaxLength = 1;
            txtFCP2.Name = "txtFCP2";
            txtFCP2.Size = new Size(21, 20);
            txtFCP2.TabIndex = 20;
            txtFCP2.KeyUp += new KeyEventHandler(txtFCP2_KeyUp);
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(834, 389);
            Controls.Add(txtFCP2);
            Controls.Add(txtFCP3);
            Controls.Add(txtFCP4);
            Controls.Add(txtFCP5);
            Controls.Add(txtFCP6);
            Controls.Add(txtFCP1);
            Controls.Add(label1);
            Controls.Add(lblStatus);
            Controls.Add(chkExcelReport);
            Controls.Add(label8);
            Controls.Add(label5);
            Controls.Add(lblOrgCode);
            Controls.Add(dtpPaymentDate);
            Controls.Add(label6);
            Controls.Add(cmdClose);
            Controls.Add(cmdGenerate);
            Controls.Add(cmdBrowseFolder);
            Controls.Add(txtOutputPath);
            Controls.Add(label4);
            Controls.Add(comboCompanyCode);
            Controls.Add(label3);
            Controls.Add(cmdBrowseFile);
            Controls.Add(txtInputFile);
            Controls.Add(label2);
            Controls.Add(lblTitle);
            Name = "frmBulkPaymentEmail";
            Text = "BulkPaymentEmail";
            base.Load += new EventHandler(frmBulkPayEmail_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
