namespace EvneRel
{
    partial class frmMenu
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMenu));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.ModuleMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.BulkPaymentEmailMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.BulkPaymentNoEmailMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.StatutoryMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.BulkTTMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.DirectDebitMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.FPXMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.OSPOSMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.BulkPaymentEncryptionMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.GSTMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.BillPaymentMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.CPSMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.JomPayMenu = new System.Windows.Forms.ToolStripMenuItem();

            
            this.GetTemplateMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.ExitMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();

            
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel5 = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ModuleMenu,
            this.GetTemplateMenu,
            this.HelpMenu,
            this.ExitMenu});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(859, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // ModuleMenu
            // 
            this.ModuleMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BulkPaymentEmailMenu,
            this.BulkPaymentNoEmailMenu,
            this.StatutoryMenu,
            this.BulkTTMenu,
            this.DirectDebitMenu,
            this.FPXMenu,
            this.OSPOSMenu,
            this.BulkPaymentEncryptionMenu,
            this.GSTMenu,
            this.BillPaymentMenu,
            this.CPSMenu,
            this.JomPayMenu});
            this.ModuleMenu.Name = "ModuleMenu";
            this.ModuleMenu.Size = new System.Drawing.Size(60, 20);
            this.ModuleMenu.Text = "Module";
            // 
            // DirectDebitMenu
            // 
            this.DirectDebitMenu.Name = "DirectDebitMenu";
            this.DirectDebitMenu.Size = new System.Drawing.Size(227, 22);
            this.DirectDebitMenu.Text = "&Direct Debit-CALDANO";
            this.DirectDebitMenu.Click += new System.EventHandler(this.DirectDebitMenu_Click);
            //
            // BulkPaymentEmailMenu
            //
            this.BulkPaymentEmailMenu.Name = "BulkPaymentEmailMenu";
            this.BulkPaymentEmailMenu.Size = new System.Drawing.Size(227, 22);
            this.BulkPaymentEmailMenu.Text = "Bulk Payment-&With Email";
            this.BulkPaymentEmailMenu.Click += new System.EventHandler(this.AutoPayMenu_Click);
            //
            // BulkPaymentNoEmailMenu
            //
            this.BulkPaymentNoEmailMenu.Name = "BulkPaymentNoEmailMenu";
            this.BulkPaymentNoEmailMenu.Size = new System.Drawing.Size(227, 22);
            this.BulkPaymentNoEmailMenu.Text = "Bulk Payment-With&out Email";
            this.BulkPaymentNoEmailMenu.Click += new System.EventHandler(this.AutopayPayrollMenu_Click);
            //
            // BulkPaymentEncryptionMenu
            //
            this.BulkPaymentEncryptionMenu.Name = "BulkPaymentEncryptionMenu";
            this.BulkPaymentEncryptionMenu.Size = new System.Drawing.Size(227, 22);
            this.BulkPaymentEncryptionMenu.Text = "Bulk Payment &Encryption";
            this.BulkPaymentEncryptionMenu.Click += new System.EventHandler(this.BulkPaymentEncryptionMenu_Click);
            //
            // StatutoryMenu
            //
            this.StatutoryMenu.Name = "StatutoryMenu";
            this.StatutoryMenu.Size = new System.Drawing.Size(227, 22);
            this.StatutoryMenu.Text = "&Statutory Payments";
            this.StatutoryMenu.Click += new System.EventHandler(this.SatutoryMenu_Click);
            //
            // BulkTTMenu
            //
            this.BulkTTMenu.Name = "BulkTTMenu";
            this.BulkTTMenu.Size = new System.Drawing.Size(227, 22);
            this.BulkTTMenu.Text = "Bulk &TT";
            this.BulkTTMenu.Click += new System.EventHandler(this.BulkTTMenu_Click);
            //
            // FPXMenu
            //
            this.FPXMenu.Name = "FPXMenu";
            this.FPXMenu.Size = new System.Drawing.Size(227, 22);
            this.FPXMenu.Text = "Direct Debit-CALDANO(&FPX)";
            this.FPXMenu.Click += new System.EventHandler(this.FPXMenu_Click);
            //
            // OSPOSMenu
            //
            this.OSPOSMenu.Name = "OSPOSMenu";
            this.OSPOSMenu.Size = new System.Drawing.Size(227, 22);
            this.OSPOSMenu.Text = "&OSPOS";
            this.OSPOSMenu.Click += new System.EventHandler(this.OSPOSMenu_Click);
            //
            // GSTMenu
            //
            this.GSTMenu.Name = "GSTMenu";
            this.GSTMenu.Size = new System.Drawing.Size(227, 22);
            this.GSTMenu.Text = "&GST Bill Payment";
            this.GSTMenu.Click += new System.EventHandler(this.GSTMenu_Click);


            //
            // BillPaymentMenu
            //
            this.BillPaymentMenu.Name = "BillPaymentMenu";
            this.BillPaymentMenu.Size = new System.Drawing.Size(227, 22);
            this.BillPaymentMenu.Text = "Bulk Bill &Payment";
            this.BillPaymentMenu.Click += new System.EventHandler(this.BillPaymentMenu_Click);
            //
            // CPSMenu
            //
            this.CPSMenu.Name = "CPSMenu";
            this.CPSMenu.Size = new System.Drawing.Size(227, 22);
            this.CPSMenu.Text = "Cheque Print Service (&CPS)";
            this.CPSMenu.Click += new System.EventHandler(this.CPSMenu_Click);
            // 
            // JomPayMenu

            this.JomPayMenu.Name = "JomPayMenu";
            this.JomPayMenu.Size = new System.Drawing.Size(227, 22);
            this.JomPayMenu.Text = "JomPAY Payment";
            this.JomPayMenu.Click += new System.EventHandler(this.JomPayMenu_Click);


            //
            // GetTemplateMenu            
            this.GetTemplateMenu.Name = "GetTemplateMenu";
            this.GetTemplateMenu.Size = new System.Drawing.Size(88, 20);
            this.GetTemplateMenu.Text = "Get &Template";
            this.GetTemplateMenu.Click += new System.EventHandler(this.GetTemplateMenu_Click);
            //HelpMenu
            this.HelpMenu.Name = "HelpMenu";
            this.HelpMenu.Size = new System.Drawing.Size(44, 20);
            this.HelpMenu.Text = "&Help";
            this.HelpMenu.Click += new System.EventHandler(this.HelpMenu_Click);
            //
            //ExitMenu
            //
            this.ExitMenu.Name = "ExitMenu";
            this.ExitMenu.Size = new System.Drawing.Size(38, 20);
            this.ExitMenu.Text = "E&xit";
            this.ExitMenu.Click += new System.EventHandler(this.ExitMenu_Click);

            // 
            // statusStrip1
            // 
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel4,
            this.toolStripStatusLabel5});
            this.statusStrip1.Location = new System.Drawing.Point(0, 478-28);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(859, 28);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(112, 23);
            this.toolStripStatusLabel1.Text = "Terms && Conditions";
            this.toolStripStatusLabel1.Click += new System.EventHandler(this.toolStripStatusLabel1_Click);
            //
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.AutoSize = false;
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel4.Size = new System.Drawing.Size(510, 23);
            // 
            // toolStripStatusLabel5
            // 
            this.toolStripStatusLabel5.Name = "toolStripStatusLabel5";
            this.toolStripStatusLabel5.Size = new System.Drawing.Size(201, 23);
            this.toolStripStatusLabel5.Text = "All rights reserved. Copyright © 2014";

            // 
            // frmMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(859, 478);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmMenu";
            this.Text = "CALDANO BizConverter";
            this.Load += new System.EventHandler(this.frmMenu_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem GetTemplateMenu;
        private System.Windows.Forms.ToolStripMenuItem HelpMenu;
        private System.Windows.Forms.ToolStripMenuItem ExitMenu;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.ToolStripMenuItem ModuleMenu;
        private System.Windows.Forms.ToolStripMenuItem BulkPaymentEmailMenu;
        private System.Windows.Forms.ToolStripMenuItem StatutoryMenu;
        private System.Windows.Forms.ToolStripMenuItem DirectDebitMenu;
        private System.Windows.Forms.ToolStripMenuItem BulkTTMenu;
        private System.Windows.Forms.ToolStripMenuItem FPXMenu;
        private System.Windows.Forms.ToolStripMenuItem OSPOSMenu;
        private System.Windows.Forms.ToolStripMenuItem BulkPaymentNoEmailMenu;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel5;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripMenuItem BulkPaymentEncryptionMenu;
        private System.Windows.Forms.ToolStripMenuItem BillPaymentMenu;
        private System.Windows.Forms.ToolStripMenuItem GSTMenu;
        private System.Windows.Forms.ToolStripMenuItem CPSMenu;


        private System.Windows.Forms.ToolStripMenuItem JomPayMenu;
    }
}
