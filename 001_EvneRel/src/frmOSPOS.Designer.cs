namespace EvneRel
{
    partial class frmOSPOS
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
       
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOSPOS));
            this.button1 = new System.Windows.Forms.Button();
            this.btnConvert = new System.Windows.Forms.Button();
            this.lblConvert = new System.Windows.Forms.Label();
            this.txtConvert = new System.Windows.Forms.TextBox();
            this.txtSave = new System.Windows.Forms.TextBox();
            this.lblSave = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtSource = new System.Windows.Forms.TextBox();
            this.openFile1 = new System.Windows.Forms.OpenFileDialog();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.lblStatus = new System.Windows.Forms.Label();
            this.txtExcelTab = new System.Windows.Forms.TextBox();
            this.lblDataWorksheet = new System.Windows.Forms.Label();
            this.chkUseOldFile = new System.Windows.Forms.CheckBox();
            this.btnFileLogs = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(64, 52);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 85;
            this.button1.Text = "Convert";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            // 
            // btnConvert
            // 
            this.btnConvert.BackColor = System.Drawing.Color.YellowGreen;
            this.btnConvert.Font = new System.Drawing.Font("Calibri", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConvert.Location = new System.Drawing.Point(169, 10);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(95, 23);
            this.btnConvert.TabIndex = 84;
            this.btnConvert.Text = "Convert";
            this.btnConvert.UseVisualStyleBackColor = false;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // lblConvert
            // 
            this.lblConvert.AutoSize = true;
            this.lblConvert.BackColor = System.Drawing.Color.OliveDrab;
            this.lblConvert.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConvert.ForeColor = System.Drawing.Color.White;
            this.lblConvert.Location = new System.Drawing.Point(1, 15);
            this.lblConvert.Name = "lblConvert";
            this.lblConvert.Size = new System.Drawing.Size(160, 13);
            this.lblConvert.TabIndex = 82;
            this.lblConvert.Text = "Please select the Batch file: ";
            // 
            // txtConvert
            // 
            this.txtConvert.BackColor = System.Drawing.SystemColors.GrayText;
            this.txtConvert.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtConvert.Location = new System.Drawing.Point(305, 10);
            this.txtConvert.Name = "txtConvert";
            this.txtConvert.ReadOnly = true;
            this.txtConvert.Size = new System.Drawing.Size(158, 23);
            this.txtConvert.TabIndex = 83;
            // 
            // txtSave
            // 
            this.txtSave.BackColor = System.Drawing.SystemColors.GrayText;
            this.txtSave.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSave.Location = new System.Drawing.Point(347, 63);
            this.txtSave.Name = "txtSave";
            this.txtSave.ReadOnly = true;
            this.txtSave.Size = new System.Drawing.Size(161, 23);
            this.txtSave.TabIndex = 94;
            // 
            // lblSave
            // 
            this.lblSave.AutoSize = true;
            this.lblSave.BackColor = System.Drawing.Color.OliveDrab;
            this.lblSave.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSave.ForeColor = System.Drawing.Color.White;
            this.lblSave.Location = new System.Drawing.Point(1, 47);
            this.lblSave.Name = "lblSave";
            this.lblSave.Size = new System.Drawing.Size(200, 13);
            this.lblSave.TabIndex = 92;
            this.lblSave.Text = "Please select the Output destination: ";
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.YellowGreen;
            this.btnSave.Font = new System.Drawing.Font("Calibri", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.Location = new System.Drawing.Point(211, 63);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(135, 23);
            this.btnSave.TabIndex = 93;
            this.btnSave.Text = "Save as";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.IndianRed;
            this.btnCancel.Font = new System.Drawing.Font("Calibri", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(602, 77);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 100;
            this.btnCancel.Text = "Exit";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.OliveDrab;
            this.label1.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(3, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(202, 13);
            this.label1.TabIndex = 98;
            this.label1.Text = "Please select the Output source folder:";
            // 
            // txtSource
            // 
            this.txtSource.BackColor = System.Drawing.SystemColors.GrayText;
            this.txtSource.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSource.Location = new System.Drawing.Point(347, 96);
            this.txtSource.Name = "txtSource";
            this.txtSource.ReadOnly = true;
            this.txtSource.Size = new System.Drawing.Size(161, 23);
            this.txtSource.TabIndex = 99;
            // 
            // openFile1
            // 
            this.openFile1.Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(11, 75);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(68, 23);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 89;
            this.pictureBox1.TabStop = false;
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblStatus.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.ForeColor = System.Drawing.Color.Black;
            this.lblStatus.Location = new System.Drawing.Point(0, -2);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(713, 25);
            this.lblStatus.TabIndex = 13;
            this.lblStatus.Text = "ready...";
            // 
            // txtExcelTab
            // 
            this.txtExcelTab.BackColor = System.Drawing.SystemColors.GrayText;
            this.txtExcelTab.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtExcelTab.Location = new System.Drawing.Point(520, 10);
            this.txtExcelTab.Name = "txtExcelTab";
            this.txtExcelTab.ReadOnly = true;
            this.txtExcelTab.Size = new System.Drawing.Size(160, 23);
            this.txtExcelTab.TabIndex = 101;
            this.txtExcelTab.Visible = false;
            // 
            // lblDataWorksheet
            // 
            this.lblDataWorksheet.AutoSize = true;
            this.lblDataWorksheet.BackColor = System.Drawing.Color.OliveDrab;
            this.lblDataWorksheet.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataWorksheet.ForeColor = System.Drawing.Color.White;
            this.lblDataWorksheet.Location = new System.Drawing.Point(487, 15);
            this.lblDataWorksheet.Name = "lblDataWorksheet";
            this.lblDataWorksheet.Size = new System.Drawing.Size(33, 13);
            this.lblDataWorksheet.TabIndex = 102;
            this.lblDataWorksheet.Text = "Tab: ";
            this.lblDataWorksheet.Visible = false;
            // 
            // chkUseOldFile
            // 
            this.chkUseOldFile.AutoSize = true;
            this.chkUseOldFile.BackColor = System.Drawing.Color.Transparent;
            this.chkUseOldFile.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkUseOldFile.Location = new System.Drawing.Point(520, 67);
            this.chkUseOldFile.Name = "chkUseOldFile";
            this.chkUseOldFile.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkUseOldFile.Size = new System.Drawing.Size(82, 17);
            this.chkUseOldFile.TabIndex = 103;
            this.chkUseOldFile.Text = "Use old file";
            this.chkUseOldFile.UseVisualStyleBackColor = false;
            // 
            // btnFileLogs
            // 
            this.btnFileLogs.BackColor = System.Drawing.Color.YellowGreen;
            this.btnFileLogs.Font = new System.Drawing.Font("Calibri", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFileLogs.Location = new System.Drawing.Point(210, 94);
            this.btnFileLogs.Name = "btnFileLogs";
            this.btnFileLogs.Size = new System.Drawing.Size(136, 25);
            this.btnFileLogs.TabIndex = 96;
            this.btnFileLogs.Text = "Select folder...";
            this.btnFileLogs.UseVisualStyleBackColor = false;
            this.btnFileLogs.Click += new System.EventHandler(this.btnFileLogs_Click);
            // 
            // frmOSPOS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.AntiqueWhite;
            this.ClientSize = new System.Drawing.Size(713, 152);
            this.Controls.Add(this.lblDataWorksheet);
            this.Controls.Add(this.chkUseOldFile);
            this.Controls.Add(this.txtExcelTab);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.txtSource);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtSave);
            this.Controls.Add(this.lblSave);
            this.Controls.Add(this.btnFileLogs);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.lblConvert);
            this.Controls.Add(this.txtConvert);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmOSPOS";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Click += new System.EventHandler(this.btnCancel_Click);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.Label lblConvert;
        private System.Windows.Forms.TextBox txtConvert;
        private System.Windows.Forms.TextBox txtSave;
        private System.Windows.Forms.Label lblSave;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtSource;
        private System.Windows.Forms.OpenFileDialog openFile1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.TextBox txtExcelTab;
        private System.Windows.Forms.Label lblDataWorksheet;
        private System.Windows.Forms.CheckBox chkUseOldFile;
        private System.Windows.Forms.Button btnFileLogs;
    }
}
