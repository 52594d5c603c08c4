namespace EvneRel
{
    partial class frmBillPayment
    {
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
            this.lblTitle = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtInputFile = new System.Windows.Forms.TextBox();
            this.cmdBrowseFile = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.label3 = new System.Windows.Forms.Label();
            this.comboCompanyCode = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtOutputPath = new System.Windows.Forms.TextBox();
            this.cmdBrowseFolder = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.cmdGenerate = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.dtpPaymentDate = new System.Windows.Forms.DateTimePicker();
            this.label6 = new System.Windows.Forms.Label();
            this.lblOrgCode = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.chkExcelReport = new System.Windows.Forms.CheckBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.txtFCP1 = new System.Windows.Forms.TextBox();
            this.txtFCP6 = new System.Windows.Forms.TextBox();
            this.txtFCP5 = new System.Windows.Forms.TextBox();
            this.txtFCP4 = new System.Windows.Forms.TextBox();
            this.txtFCP3 = new System.Windows.Forms.TextBox();
            this.txtFCP2 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(182, 24);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Bulk Bill Payment";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(13, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "Source File :";
            // 
            // txtInputFile
            // 
            this.txtInputFile.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtInputFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtInputFile.Location = new System.Drawing.Point(136, 82);
            this.txtInputFile.Name = "txtInputFile";
            this.txtInputFile.ReadOnly = true;
            this.txtInputFile.Size = new System.Drawing.Size(399, 22);
            this.txtInputFile.TabIndex = 5;
            // 
            // cmdBrowseFile
            // 
            this.cmdBrowseFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdBrowseFile.Location = new System.Drawing.Point(541, 81);
            this.cmdBrowseFile.Name = "cmdBrowseFile";
            this.cmdBrowseFile.Size = new System.Drawing.Size(75, 25);
            this.cmdBrowseFile.TabIndex = 6;
            this.cmdBrowseFile.Text = "Browse";
            this.cmdBrowseFile.UseVisualStyleBackColor = true;
            this.cmdBrowseFile.Click += new System.EventHandler(this.cmdBrowseFile_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(12, 113);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(111, 16);
            this.label3.TabIndex = 7;
            this.label3.Text = "Company Name :";
            // 
            // comboCompanyCode
            // 
            this.comboCompanyCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboCompanyCode.FormattingEnabled = true;
            this.comboCompanyCode.Location = new System.Drawing.Point(136, 110);
            this.comboCompanyCode.Name = "comboCompanyCode";
            this.comboCompanyCode.Size = new System.Drawing.Size(399, 24);
            this.comboCompanyCode.TabIndex = 8;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(13, 172);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 16);
            this.label4.TabIndex = 11;
            this.label4.Text = "Save As :";
            // 
            // txtOutputPath
            // 
            this.txtOutputPath.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtOutputPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtOutputPath.Location = new System.Drawing.Point(136, 169);
            this.txtOutputPath.Name = "txtOutputPath";
            this.txtOutputPath.ReadOnly = true;
            this.txtOutputPath.Size = new System.Drawing.Size(399, 22);
            this.txtOutputPath.TabIndex = 12;
            // 
            // cmdBrowseFolder
            // 
            this.cmdBrowseFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdBrowseFolder.Location = new System.Drawing.Point(541, 168);
            this.cmdBrowseFolder.Name = "cmdBrowseFolder";
            this.cmdBrowseFolder.Size = new System.Drawing.Size(75, 25);
            this.cmdBrowseFolder.TabIndex = 13;
            this.cmdBrowseFolder.Text = "Browse";
            this.cmdBrowseFolder.UseVisualStyleBackColor = true;
            this.cmdBrowseFolder.Click += new System.EventHandler(this.cmdBrowseFolder_Click);
            // 
            // cmdGenerate
            // 
            this.cmdGenerate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdGenerate.Location = new System.Drawing.Point(541, 352);
            this.cmdGenerate.Name = "cmdGenerate";
            this.cmdGenerate.Size = new System.Drawing.Size(75, 25);
            this.cmdGenerate.TabIndex = 16;
            this.cmdGenerate.Text = "&Generate";
            this.cmdGenerate.UseVisualStyleBackColor = true;
            this.cmdGenerate.Click += new System.EventHandler(this.cmdGenerate_Click);
            // 
            // cmdClose
            // 
            this.cmdClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdClose.Location = new System.Drawing.Point(415, 352);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(75, 25);
            this.cmdClose.TabIndex = 15;
            this.cmdClose.Text = "&Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // dtpPaymentDate
            // 
            this.dtpPaymentDate.CustomFormat = "dd/MM/yyyy";
            this.dtpPaymentDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpPaymentDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpPaymentDate.Location = new System.Drawing.Point(136, 54);
            this.dtpPaymentDate.Name = "dtpPaymentDate";
            this.dtpPaymentDate.Size = new System.Drawing.Size(200, 22);
            this.dtpPaymentDate.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(12, 59);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(92, 16);
            this.label6.TabIndex = 1;
            this.label6.Text = "Payment Date";
            // 
            // lblOrgCode
            // 
            this.lblOrgCode.AutoSize = true;
            this.lblOrgCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOrgCode.Location = new System.Drawing.Point(133, 143);
            this.lblOrgCode.Name = "lblOrgCode";
            this.lblOrgCode.Size = new System.Drawing.Size(37, 16);
            this.lblOrgCode.TabIndex = 10;
            this.lblOrgCode.Text = "label";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(13, 143);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(74, 16);
            this.label5.TabIndex = 9;
            this.label5.Text = "Org. Code :";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(342, 59);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(101, 16);
            this.label8.TabIndex = 3;
            this.label8.Text = "(DD/MM/YYYY)";
            // 
            // chkExcelReport
            // 
            this.chkExcelReport.AutoSize = true;
            this.chkExcelReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkExcelReport.Location = new System.Drawing.Point(15, 233);
            this.chkExcelReport.Name = "chkExcelReport";
            this.chkExcelReport.Size = new System.Drawing.Size(67, 20);
            this.chkExcelReport.TabIndex = 14;
            this.chkExcelReport.Text = "Report";
            this.chkExcelReport.UseVisualStyleBackColor = true;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(132, 263);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(44, 16);
            this.lblStatus.TabIndex = 17;
            this.lblStatus.Text = "label1";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(13, 202);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(80, 16);
            this.label11.TabIndex = 18;
            this.label11.Text = "Security PIN";
            // 
            // txtFCP1
            // 
            this.txtFCP1.Location = new System.Drawing.Point(138, 202);
            this.txtFCP1.MaxLength = 1;
            this.txtFCP1.Name = "txtFCP1";
            this.txtFCP1.Size = new System.Drawing.Size(21, 20);
            this.txtFCP1.TabIndex = 19;
            this.txtFCP1.TextChanged += new System.EventHandler(this.txtFCP1_TextChanged);
            // 
            // txtFCP6
            // 
            this.txtFCP6.Location = new System.Drawing.Point(273, 202);
            this.txtFCP6.MaxLength = 1;
            this.txtFCP6.Name = "txtFCP6";
            this.txtFCP6.Size = new System.Drawing.Size(21, 20);
            this.txtFCP6.TabIndex = 24;
            // 
            // txtFCP5
            // 
            this.txtFCP5.Location = new System.Drawing.Point(246, 202);
            this.txtFCP5.MaxLength = 1;
            this.txtFCP5.Name = "txtFCP5";
            this.txtFCP5.Size = new System.Drawing.Size(21, 20);
            this.txtFCP5.TabIndex = 23;
            // 
            // txtFCP4
            // 
            this.txtFCP4.Location = new System.Drawing.Point(219, 202);
            this.txtFCP4.MaxLength = 1;
            this.txtFCP4.Name = "txtFCP4";
            this.txtFCP4.Size = new System.Drawing.Size(21, 20);
            this.txtFCP4.TabIndex = 22;
            // 
            // txtFCP3
            // 
            this.txtFCP3.Location = new System.Drawing.Point(192, 202);
            this.txtFCP3.MaxLength = 1;
            this.txtFCP3.Name = "txtFCP3";
            this.txtFCP3.Size = new System.Drawing.Size(21, 20);
            this.txtFCP3.TabIndex = 21;
            // 
            // txtFCP2
            // 
            this.txtFCP2.Location = new System.Drawing.Point(165, 202);
            this.txtFCP2.MaxLength = 1;
            this.txtFCP2.Name = "txtFCP2";
            this.txtFCP2.Size = new System.Drawing.Size(21, 20);
            this.txtFCP2.TabIndex = 20;
            // 
            // frmBillPayment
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
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.chkExcelReport);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblOrgCode);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.dtpPaymentDate);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdGenerate);
            this.Controls.Add(this.cmdBrowseFolder);
            this.Controls.Add(this.txtOutputPath);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboCompanyCode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmdBrowseFile);
            this.Controls.Add(this.txtInputFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblTitle);
            this.Name = "frmBillPayment";
            this.Text = "Bulk Bill Payment";
            this.Load += new System.EventHandler(this.frmBillPayment_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
