using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Resources;

namespace EvneRel
{
	public partial class frmBulkTT : Form
	{
		/// <summary>
		/// The log folder follows the executable's startup folder.
		/// </summary>
		private static string LogPath = Application.StartupPath + "\\Log";

		private static int ExcelColumnCount = 48;

		private static int OutputColumnCount = 52;

		private static int ExcelCompanyColumn = 6;

		private static string sheetname = "Bulk Telegraphic Transfers";

		private static int fieldlengthrow = 1;

		private static int fieldnamerow = 4;

		private static int topfieldrow = 4;

		/// <summary>
		/// Data rows start at row 5, just below the field-name row 4; moving the header row means
		/// moving this too.
		/// </summary>
		private static int excelstartread = 5;

		private static int usedcol = 49;

		private static int compfieldengthrow = 1;

		private static int compfieldnamerow = 4;

		private static int comptopfieldrow = 4;

		private static int compexcelstartread = 5;

		private static int companyusedcol = 15;

		/// <summary>
		/// Each of the six PIN boxes takes one character and has its own KeyUp handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.label8 = new Label();
			this.cmdBrowseFolder = new Button();
			this.txtOutputPath = new TextBox();
			this.label4 = new Label();
			this.label5 = new Label();
			this.lblOrgCode = new Label();
			this.comboCompanyCode = new ComboBox();
			this.label3 = new Label();
			this.cmdBrowseFile = new Button();
			this.txtInputFile = new TextBox();
			this.label2 = new Label();
			this.dtpPaymentDate = new DateTimePicker();
			this.label6 = new Label();
			this.lblTitle = new Label();
			this.cmdClose = new Button();
			this.cmdGenerate = new Button();
			this.openFileDialog1 = new OpenFileDialog();
			this.folderBrowserDialog1 = new FolderBrowserDialog();
			this.chkReport = new CheckBox();
			this.label1 = new Label();
			this.txtFileBatch = new TextBox();
			this.lblStatus = new Label();
			this.txtFCP2 = new TextBox();
			this.txtFCP3 = new TextBox();
			this.txtFCP4 = new TextBox();
			this.txtFCP5 = new TextBox();
			this.txtFCP6 = new TextBox();
			this.txtFCP1 = new TextBox();
			this.label11 = new Label();
			this.SuspendLayout();
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label8.Location = new Point(356, 57);
			this.label8.Name = "label8";
			this.label8.Size = new Size(101, 16);
			this.label8.TabIndex = 3;
			this.label8.Text = "(DD/MM/YYYY)";
			// 
			// cmdBrowseFolder
			// 
			this.cmdBrowseFolder.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.cmdBrowseFolder.Location = new Point(558, 192);
			this.cmdBrowseFolder.Name = "cmdBrowseFolder";
			this.cmdBrowseFolder.Size = new Size(75, 25);
			this.cmdBrowseFolder.TabIndex = 15;
			this.cmdBrowseFolder.Text = "Browse";
			this.cmdBrowseFolder.UseVisualStyleBackColor = true;
			this.cmdBrowseFolder.Click += new EventHandler(this.cmdBrowseFolder_Click);
			// 
			// txtOutputPath
			// 
			this.txtOutputPath.BackColor = SystemColors.InactiveCaption;
			this.txtOutputPath.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.txtOutputPath.Location = new Point(150, 196);
			this.txtOutputPath.Name = "txtOutputPath";
			this.txtOutputPath.ReadOnly = true;
			this.txtOutputPath.Size = new Size(399, 22);
			this.txtOutputPath.TabIndex = 14;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new Point(13, 196);
			this.label4.Name = "label4";
			this.label4.Size = new Size(64, 16);
			this.label4.TabIndex = 13;
			this.label4.Text = "Save As :";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label5.Location = new Point(13, 138);
			this.label5.Name = "label5";
			this.label5.Size = new Size(74, 16);
			this.label5.TabIndex = 9;
			this.label5.Text = "Org. Code :";
			// 
			// lblOrgCode
			// 
			this.lblOrgCode.AutoSize = true;
			this.lblOrgCode.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblOrgCode.Location = new Point(150, 141);
			this.lblOrgCode.Name = "lblOrgCode";
			this.lblOrgCode.Size = new Size(37, 16);
			this.lblOrgCode.TabIndex = 10;
			this.lblOrgCode.Text = "label";
			// 
			// comboCompanyCode
			// 
			this.comboCompanyCode.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.comboCompanyCode.FormattingEnabled = true;
			this.comboCompanyCode.Location = new Point(150, 107);
			this.comboCompanyCode.Name = "comboCompanyCode";
			this.comboCompanyCode.Size = new Size(399, 24);
			this.comboCompanyCode.TabIndex = 8;
			this.comboCompanyCode.SelectedIndexChanged += new EventHandler(this.comboCompanyCode_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new Point(13, 107);
			this.label3.Name = "label3";
			this.label3.Size = new Size(111, 16);
			this.label3.TabIndex = 7;
			this.label3.Text = "Company Name :";
			// 
			// cmdBrowseFile
			// 
			this.cmdBrowseFile.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.cmdBrowseFile.Location = new Point(558, 78);
			this.cmdBrowseFile.Name = "cmdBrowseFile";
			this.cmdBrowseFile.Size = new Size(75, 25);
			this.cmdBrowseFile.TabIndex = 6;
			this.cmdBrowseFile.Text = "Browse";
			this.cmdBrowseFile.UseVisualStyleBackColor = true;
			this.cmdBrowseFile.Click += new EventHandler(this.cmdBrowseFile_Click);
			// 
			// txtInputFile
			// 
			this.txtInputFile.BackColor = SystemColors.InactiveCaption;
			this.txtInputFile.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.txtInputFile.Location = new Point(150, 79);
			this.txtInputFile.Name = "txtInputFile";
			this.txtInputFile.ReadOnly = true;
			this.txtInputFile.Size = new Size(399, 22);
			this.txtInputFile.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new Point(13, 82);
			this.label2.Name = "label2";
			this.label2.Size = new Size(81, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Source File :";
			// 
			// dtpPaymentDate
			// 
			this.dtpPaymentDate.CustomFormat = "dd/MM/yyyy";
			this.dtpPaymentDate.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.dtpPaymentDate.Format = DateTimePickerFormat.Custom;
			this.dtpPaymentDate.Location = new Point(150, 51);
			this.dtpPaymentDate.Name = "dtpPaymentDate";
			this.dtpPaymentDate.Size = new Size(200, 22);
			this.dtpPaymentDate.TabIndex = 2;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label6.Location = new Point(13, 53);
			this.label6.Name = "label6";
			this.label6.Size = new Size(92, 16);
			this.label6.TabIndex = 1;
			this.label6.Text = "Payment Date";
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.Location = new Point(12, 9);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(76, 24);
			this.lblTitle.TabIndex = 32;
			this.lblTitle.Text = "BulkTT";
			// 
			// cmdClose
			// 
			this.cmdClose.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.cmdClose.Location = new Point(432, 352);
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.Size = new Size(75, 25);
			this.cmdClose.TabIndex = 17;
			this.cmdClose.Text = "&Close";
			this.cmdClose.UseVisualStyleBackColor = true;
			this.cmdClose.Click += new EventHandler(this.cmdClose_Click);
			// 
			// cmdGenerate
			// 
			this.cmdGenerate.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.cmdGenerate.Location = new Point(558, 352);
			this.cmdGenerate.Name = "cmdGenerate";
			this.cmdGenerate.Size = new Size(75, 25);
			this.cmdGenerate.TabIndex = 18;
			this.cmdGenerate.Text = "&Generate";
			this.cmdGenerate.UseVisualStyleBackColor = true;
			this.cmdGenerate.Click += new EventHandler(this.cmdGenerate_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// chkReport
			// 
			this.chkReport.AutoSize = true;
			this.chkReport.Location = new Point(150, 254);
			this.chkReport.Name = "chkReport";
			this.chkReport.Size = new Size(58, 17);
			this.chkReport.TabIndex = 16;
			this.chkReport.Text = "Report";
			this.chkReport.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new Point(13, 168);
			this.label1.Name = "label1";
			this.label1.Size = new Size(117, 16);
			this.label1.TabIndex = 11;
			this.label1.Text = "File Batch Number";
			// 
			// txtFileBatch
			// 
			this.txtFileBatch.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.txtFileBatch.Location = new Point(150, 168);
			this.txtFileBatch.MaxLength = 10;
			this.txtFileBatch.Name = "txtFileBatch";
			this.txtFileBatch.Size = new Size(157, 22);
			this.txtFileBatch.TabIndex = 12;
			// 
			// lblStatus
			// 
			this.lblStatus.AutoSize = true;
			this.lblStatus.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblStatus.Location = new Point(147, 288);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new Size(44, 16);
			this.lblStatus.TabIndex = 33;
			this.lblStatus.Text = "label1";
			// 
			// txtFCP2
			// 
			this.txtFCP2.Location = new Point(178, 224);
			this.txtFCP2.MaxLength = 1;
			this.txtFCP2.Name = "txtFCP2";
			this.txtFCP2.Size = new Size(21, 20);
			this.txtFCP2.TabIndex = 52;
			this.txtFCP2.KeyUp += new KeyEventHandler(this.txtFCP2_KeyUp);
			// 
			// txtFCP3
			// 
			this.txtFCP3.Location = new Point(205, 224);
			this.txtFCP3.MaxLength = 1;
			this.txtFCP3.Name = "txtFCP3";
			this.txtFCP3.Size = new Size(21, 20);
			this.txtFCP3.TabIndex = 53;
			this.txtFCP3.KeyUp += new KeyEventHandler(this.txtFCP3_KeyUp);
			// 
			// txtFCP4
			// 
			this.txtFCP4.Location = new Point(232, 224);
			this.txtFCP4.MaxLength = 1;
			this.txtFCP4.Name = "txtFCP4";
			this.txtFCP4.Size = new Size(21, 20);
			this.txtFCP4.TabIndex = 54;
			this.txtFCP4.KeyUp += new KeyEventHandler(this.txtFCP4_KeyUp);
			// 
			// txtFCP5
			// 
			this.txtFCP5.Location = new Point(259, 224);
			this.txtFCP5.MaxLength = 1;
			this.txtFCP5.Name = "txtFCP5";
			this.txtFCP5.Size = new Size(21, 20);
			this.txtFCP5.TabIndex = 55;
			this.txtFCP5.KeyUp += new KeyEventHandler(this.txtFCP5_KeyUp);
			// 
			// txtFCP6
			// 
			this.txtFCP6.Location = new Point(286, 224);
			this.txtFCP6.MaxLength = 1;
			this.txtFCP6.Name = "txtFCP6";
			this.txtFCP6.Size = new Size(21, 20);
			this.txtFCP6.TabIndex = 56;
			this.txtFCP6.KeyUp += new KeyEventHandler(this.txtFCP6_KeyUp);
			// 
			// txtFCP1
			// 
			this.txtFCP1.Location = new Point(151, 224);
			this.txtFCP1.MaxLength = 1;
			this.txtFCP1.Name = "txtFCP1";
			this.txtFCP1.Size = new Size(21, 20);
			this.txtFCP1.TabIndex = 51;
			this.txtFCP1.KeyUp += new KeyEventHandler(this.txtFCP1_KeyUp);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label11.Location = new Point(13, 225);
			this.label11.Name = "label11";
			this.label11.Size = new Size(80, 16);
			this.label11.TabIndex = 50;
			this.label11.Text = "Security PIN";
			// 
			// frmBulkTT
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(709, 389);
			this.Controls.Add(this.txtFCP2);
			this.Controls.Add(this.txtFCP3);
			this.Controls.Add(this.txtFCP4);
			this.Controls.Add(this.txtFCP5);
			this.Controls.Add(this.txtFCP6);
			this.Controls.Add(this.txtFCP1);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.txtFileBatch);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.chkReport);
			this.Controls.Add(this.cmdClose);
			this.Controls.Add(this.cmdGenerate);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.cmdBrowseFolder);
			this.Controls.Add(this.txtOutputPath);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.lblOrgCode);
			this.Controls.Add(this.comboCompanyCode);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cmdBrowseFile);
			this.Controls.Add(this.txtInputFile);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.dtpPaymentDate);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.lblTitle);
			this.Name = "frmBulkTT";
			this.Text = "BulkTT";
			this.Load += new EventHandler(this.frmBulkTT_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
