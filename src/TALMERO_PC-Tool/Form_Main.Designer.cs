namespace CYBERA
{
    partial class Form_Main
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
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parameterSetEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parameterCompareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parameterFactoryImportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userSettingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.developerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.akfInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.akfEncryptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcgInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcgEncryptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // menuStrip
            //
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.developerToolStripMenuItem,
            this.windowToolStripMenuItem});
            this.menuStrip.MdiWindowListItem = this.windowToolStripMenuItem;
            this.menuStrip.Name = "menuStrip";
            //
            // fileToolStripMenuItem
            //
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectionsToolStripMenuItem,
            this.parameterSetEditToolStripMenuItem,
            this.parameterCompareToolStripMenuItem,
            this.parameterFactoryImportToolStripMenuItem,
            new System.Windows.Forms.ToolStripSeparator(),
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            this.connectionsToolStripMenuItem.Name = "connectionsToolStripMenuItem";
            this.connectionsToolStripMenuItem.Text = "&Connections";
            this.connectionsToolStripMenuItem.Click += new System.EventHandler(this.connectionsToolStripMenuItem_Click);
            this.parameterSetEditToolStripMenuItem.Name = "parameterSetEditToolStripMenuItem";
            this.parameterSetEditToolStripMenuItem.Text = "Parameter Set &Edit";
            this.parameterSetEditToolStripMenuItem.Click += new System.EventHandler(this.parameterSetEditToolStripMenuItem_Click);
            this.parameterCompareToolStripMenuItem.Name = "parameterCompareToolStripMenuItem";
            this.parameterCompareToolStripMenuItem.Text = "Parameter &Compare";
            this.parameterCompareToolStripMenuItem.Click += new System.EventHandler(this.parameterCompareToolStripMenuItem_Click);
            this.parameterFactoryImportToolStripMenuItem.Name = "parameterFactoryImportToolStripMenuItem";
            this.parameterFactoryImportToolStripMenuItem.Text = "Parameter &Factory Import";
            this.parameterFactoryImportToolStripMenuItem.Click += new System.EventHandler(this.parameterFactoryImportToolStripMenuItem_Click);
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            //
            // settingsToolStripMenuItem
            //
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userSettingToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Text = "&Settings";
            this.userSettingToolStripMenuItem.Name = "userSettingToolStripMenuItem";
            this.userSettingToolStripMenuItem.Text = "&User Settings...";
            this.userSettingToolStripMenuItem.Click += new System.EventHandler(this.userSettingToolStripMenuItem_Click);
            //
            // developerToolStripMenuItem
            //
            this.developerToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.akfInfoToolStripMenuItem,
            this.akfEncryptToolStripMenuItem,
            this.mcgInfoToolStripMenuItem,
            this.mcgEncryptToolStripMenuItem});
            this.developerToolStripMenuItem.Name = "developerToolStripMenuItem";
            this.developerToolStripMenuItem.Text = "&Developer";
            this.developerToolStripMenuItem.Visible = false;
            this.akfInfoToolStripMenuItem.Name = "akfInfoToolStripMenuItem";
            this.akfInfoToolStripMenuItem.Text = "AKF Info";
            this.akfInfoToolStripMenuItem.Click += new System.EventHandler(this.akfInfoToolStripMenuItem_Click);
            this.akfEncryptToolStripMenuItem.Name = "akfEncryptToolStripMenuItem";
            this.akfEncryptToolStripMenuItem.Text = "AKF Encrypt";
            this.akfEncryptToolStripMenuItem.Click += new System.EventHandler(this.akfEncryptToolStripMenuItem_Click);
            this.mcgInfoToolStripMenuItem.Name = "mcgInfoToolStripMenuItem";
            this.mcgInfoToolStripMenuItem.Text = "MCG Info";
            this.mcgInfoToolStripMenuItem.Click += new System.EventHandler(this.mcgInfoToolStripMenuItem_Click);
            this.mcgEncryptToolStripMenuItem.Name = "mcgEncryptToolStripMenuItem";
            this.mcgEncryptToolStripMenuItem.Text = "MCG Encrypt";
            this.mcgEncryptToolStripMenuItem.Click += new System.EventHandler(this.mcgEncryptToolStripMenuItem_Click);
            //
            // windowToolStripMenuItem
            //
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            this.windowToolStripMenuItem.Text = "&Window";
            //
            // statusStrip
            //
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.statusStrip.Name = "statusStrip";
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Text = "";
            //
            // Form_Main
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 700);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "Form_Main";
            this.Text = "TALMERO";
            this.Load += new System.EventHandler(this.Form_Main_Load);
            this.Shown += new System.EventHandler(this.Form_Main_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Main_FormClosed);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem parameterSetEditToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem parameterCompareToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem parameterFactoryImportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userSettingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem developerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem akfInfoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem akfEncryptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcgInfoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcgEncryptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
    }
}
