namespace EvneRel
{
    partial class frmJomPay
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.lblStatus = new System.Windows.Forms.Label();
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdGenerate = new System.Windows.Forms.Button();
            this.cmdBrowseFolder = new System.Windows.Forms.Button();
            this.txtOutputPath = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmdBrowseFile = new System.Windows.Forms.Button();
            this.txtInputFile = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.chkExcelReport = new System.Windows.Forms.CheckBox();
            this.txtFCP2 = new System.Windows.Forms.TextBox();
            this.txtFCP3 = new System.Windows.Forms.TextBox();
            this.txtFCP4 = new System.Windows.Forms.TextBox();
            this.txtFCP5 = new System.Windows.Forms.TextBox();
            this.txtFCP6 = new System.Windows.Forms.TextBox();
            this.txtFCP1 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(133, 252);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(44, 16);
            this.lblStatus.TabIndex = 53;
            this.lblStatus.Text = "label1";
            // 
            // cmdClose
            // 
            this.cmdClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdClose.Location = new System.Drawing.Point(415, 352);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(75, 25);
            this.cmdClose.TabIndex = 51;
            this.cmdClose.Text = "&Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdGenerate
            // 
            this.cmdGenerate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdGenerate.Location = new System.Drawing.Point(541, 352);
            this.cmdGenerate.Name = "cmdGenerate";
            this.cmdGenerate.Size = new System.Drawing.Size(75, 25);
            this.cmdGenerate.TabIndex = 52;
            this.cmdGenerate.Text = "&Generate";
            this.cmdGenerate.UseVisualStyleBackColor = true;
            this.cmdGenerate.Click += new System.EventHandler(this.cmdGenerate_Click);
            // 
            // cmdBrowseFolder
            // 
            this.cmdBrowseFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdBrowseFolder.Location = new System.Drawing.Point(541, 168);
            this.cmdBrowseFolder.Name = "cmdBrowseFolder";
            this.cmdBrowseFolder.Size = new System.Drawing.Size(75, 25);
            this.cmdBrowseFolder.TabIndex = 49;
            this.cmdBrowseFolder.Text = "Browse";
            this.cmdBrowseFolder.UseVisualStyleBackColor = true;
            this.cmdBrowseFolder.Click += new System.EventHandler(this.cmdBrowseFolder_Click);
            // 
            // txtOutputPath
            // 
            this.txtOutputPath.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtOutputPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtOutputPath.Location = new System.Drawing.Point(136, 169);
            this.txtOutputPath.Name = "txtOutputPath";
            this.txtOutputPath.ReadOnly = true;
            this.txtOutputPath.Size = new System.Drawing.Size(399, 22);
            this.txtOutputPath.TabIndex = 48;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(13, 172);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 16);
            this.label4.TabIndex = 47;
            this.label4.Text = "Save As :";
            // 
            // cmdBrowseFile
            // 
            this.cmdBrowseFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdBrowseFile.Location = new System.Drawing.Point(541, 81);
            this.cmdBrowseFile.Name = "cmdBrowseFile";
            this.cmdBrowseFile.Size = new System.Drawing.Size(75, 25);
            this.cmdBrowseFile.TabIndex = 42;
            this.cmdBrowseFile.Text = "Browse";
            this.cmdBrowseFile.UseVisualStyleBackColor = true;
            this.cmdBrowseFile.Click += new System.EventHandler(this.cmdBrowseFile_Click);
            // 
            // txtInputFile
            // 
            this.txtInputFile.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtInputFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtInputFile.Location = new System.Drawing.Point(136, 82);
            this.txtInputFile.Name = "txtInputFile";
            this.txtInputFile.ReadOnly = true;
            this.txtInputFile.Size = new System.Drawing.Size(399, 22);
            this.txtInputFile.TabIndex = 41;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(13, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 16);
            this.label2.TabIndex = 40;
            this.label2.Text = "Source File :";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(83, 24);
            this.lblTitle.TabIndex = 36;
            this.lblTitle.Text = "JomPay";
            // 
            // chkExcelReport
            // 
            this.chkExcelReport.AutoSize = true;
            this.chkExcelReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkExcelReport.Location = new System.Drawing.Point(16, 227);
            this.chkExcelReport.Name = "chkExcelReport";
            this.chkExcelReport.Size = new System.Drawing.Size(67, 20);
            this.chkExcelReport.TabIndex = 54;
            this.chkExcelReport.Text = "Report";
            this.chkExcelReport.UseVisualStyleBackColor = true;
            // 
            // txtFCP2
            // 
            this.txtFCP2.Location = new System.Drawing.Point(164, 208);
            this.txtFCP2.MaxLength = 1;
            this.txtFCP2.Name = "txtFCP2";
            this.txtFCP2.Size = new System.Drawing.Size(21, 20);
            this.txtFCP2.TabIndex = 57;
            this.txtFCP2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtFCP2_KeyUp);
            // 
            // txtFCP3
            // 
            this.txtFCP3.Location = new System.Drawing.Point(191, 208);
            this.txtFCP3.MaxLength = 1;
            this.txtFCP3.Name = "txtFCP3";
            this.txtFCP3.Size = new System.Drawing.Size(21, 20);
            this.txtFCP3.TabIndex = 58;
            this.txtFCP3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtFCP3_KeyUp);
            // 
            // txtFCP4
            // 
            this.txtFCP4.Location = new System.Drawing.Point(218, 208);
            this.txtFCP4.MaxLength = 1;
            this.txtFCP4.Name = "txtFCP4";
            this.txtFCP4.Size = new System.Drawing.Size(21, 20);
            this.txtFCP4.TabIndex = 59;
            this.txtFCP4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtFCP4_KeyUp);
            // 
            // txtFCP5
            // 
            this.txtFCP5.Location = new System.Drawing.Point(245, 208);
            this.txtFCP5.MaxLength = 1;
            this.txtFCP5.Name = "txtFCP5";
            this.txtFCP5.Size = new System.Drawing.Size(21, 20);
            this.txtFCP5.TabIndex = 60;
            this.txtFCP5.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtFCP5_KeyUp);
            // 
            // txtFCP6
            // 
            this.txtFCP6.Location = new System.Drawing.Point(272, 208);
            this.txtFCP6.MaxLength = 1;
            this.txtFCP6.Name = "txtFCP6";
            this.txtFCP6.Size = new System.Drawing.Size(21, 20);
            this.txtFCP6.TabIndex = 61;
            this.txtFCP6.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtFCP6_KeyUp);
            // 
            // txtFCP1
            // 
            this.txtFCP1.Location = new System.Drawing.Point(137, 208);
            this.txtFCP1.MaxLength = 1;
            this.txtFCP1.Name = "txtFCP1";
            this.txtFCP1.Size = new System.Drawing.Size(21, 20);
            this.txtFCP1.TabIndex = 56;
            this.txtFCP1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtFCP1_KeyUp);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(13, 208);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(80, 16);
            this.label11.TabIndex = 55;
            this.label11.Text = "Security PIN";
            // 
            // frmJomPay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 389);
            this.Controls.Add(this.txtFCP2);
            this.Controls.Add(this.txtFCP3);
            this.Controls.Add(this.txtFCP4);
            this.Controls.Add(this.txtFCP5);
            this.Controls.Add(this.txtFCP6);
            this.Controls.Add(this.txtFCP1);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.chkExcelReport);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdGenerate);
            this.Controls.Add(this.cmdBrowseFolder);
            this.Controls.Add(this.txtOutputPath);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmdBrowseFile);
            this.Controls.Add(this.txtInputFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblTitle);
            this.Name = "frmJomPay";
            this.Text = "JomPay";
            this.Load += new System.EventHandler(this.frmJomPay_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.Button cmdGenerate;
        private System.Windows.Forms.Button cmdBrowseFolder;
        private System.Windows.Forms.TextBox txtOutputPath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button cmdBrowseFile;
        private System.Windows.Forms.TextBox txtInputFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.CheckBox chkExcelReport;
        private System.Windows.Forms.TextBox txtFCP2;
        private System.Windows.Forms.TextBox txtFCP3;
        private System.Windows.Forms.TextBox txtFCP4;
        private System.Windows.Forms.TextBox txtFCP5;
        private System.Windows.Forms.TextBox txtFCP6;
        private System.Windows.Forms.TextBox txtFCP1;
        private System.Windows.Forms.Label label11;
    }
}
