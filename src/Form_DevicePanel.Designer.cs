namespace CYBERA
{
    partial class Form_DevicePanel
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
            this.components = new System.ComponentModel.Container();
            this.ListBoxGroupSelector = new System.Windows.Forms.ListBox();
            this.TableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.btnImportParameter = new System.Windows.Forms.Button();
            this.btnExportParameter = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_Buttons = new System.Windows.Forms.TableLayoutPanel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.TableLayoutPanelMain.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel_Buttons.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ListBoxGroupSelector
            // 
            this.ListBoxGroupSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ListBoxGroupSelector.FormattingEnabled = true;
            this.ListBoxGroupSelector.Location = new System.Drawing.Point(3, 3);
            this.ListBoxGroupSelector.Name = "ListBoxGroupSelector";
            this.ListBoxGroupSelector.Size = new System.Drawing.Size(194, 359);
            this.ListBoxGroupSelector.TabIndex = 1;
            this.ListBoxGroupSelector.SelectedIndexChanged += new System.EventHandler(this.ListBoxGroupSelector_SelectedIndexChanged);
            // 
            // TableLayoutPanelMain
            // 
            this.TableLayoutPanelMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TableLayoutPanelMain.ColumnCount = 2;
            this.TableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.TableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 500F));
            this.TableLayoutPanelMain.Controls.Add(this.ListBoxGroupSelector, 0, 0);
            this.TableLayoutPanelMain.Location = new System.Drawing.Point(3, 55);
            this.TableLayoutPanelMain.Name = "TableLayoutPanelMain";
            this.TableLayoutPanelMain.RowCount = 1;
            this.TableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanelMain.Size = new System.Drawing.Size(702, 365);
            this.TableLayoutPanelMain.TabIndex = 2;
            this.TableLayoutPanelMain.TabStop = true;
            // 
            // btnImportParameter
            // 
            this.btnImportParameter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImportParameter.Location = new System.Drawing.Point(467, 3);
            this.btnImportParameter.Name = "btnImportParameter";
            this.btnImportParameter.Size = new System.Drawing.Size(110, 22);
            this.btnImportParameter.TabIndex = 3;
            this.btnImportParameter.Text = "Import";
            this.btnImportParameter.UseVisualStyleBackColor = true;
            this.btnImportParameter.Visible = false;
            this.btnImportParameter.Click += new System.EventHandler(this.btnLoadParameter_Click);
            // 
            // btnExportParameter
            // 
            this.btnExportParameter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExportParameter.Location = new System.Drawing.Point(583, 3);
            this.btnExportParameter.Name = "btnExportParameter";
            this.btnExportParameter.Size = new System.Drawing.Size(115, 22);
            this.btnExportParameter.TabIndex = 3;
            this.btnExportParameter.Text = "Export";
            this.btnExportParameter.UseVisualStyleBackColor = true;
            this.btnExportParameter.Visible = false;
            this.btnExportParameter.Click += new System.EventHandler(this.btnStoreParameter_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel_Buttons);
            this.groupBox1.Location = new System.Drawing.Point(0, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 0, 4, 8);
            this.groupBox1.Size = new System.Drawing.Size(709, 49);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel_Buttons
            // 
            this.tableLayoutPanel_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel_Buttons.ColumnCount = 6;
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.Controls.Add(this.btnExportParameter, 5, 0);
            this.tableLayoutPanel_Buttons.Controls.Add(this.btnImportParameter, 4, 0);
            this.tableLayoutPanel_Buttons.Location = new System.Drawing.Point(4, 13);
            this.tableLayoutPanel_Buttons.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_Buttons.Name = "tableLayoutPanel_Buttons";
            this.tableLayoutPanel_Buttons.RowCount = 1;
            this.tableLayoutPanel_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Buttons.Size = new System.Drawing.Size(701, 28);
            this.tableLayoutPanel_Buttons.TabIndex = 4;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelProgress,
            this.toolStripStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 423);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(709, 26);
            this.statusStrip1.TabIndex = 5;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelProgress
            // 
            this.toolStripStatusLabelProgress.AutoSize = false;
            this.toolStripStatusLabelProgress.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelProgress.Font = new System.Drawing.Font("Segoe UI", 5F);
            this.toolStripStatusLabelProgress.Name = "toolStripStatusLabelProgress";
            this.toolStripStatusLabelProgress.Size = new System.Drawing.Size(21, 21);
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(10, 21);
            this.toolStripStatusLabel.Text = " ";
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // Form_DevicePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 449);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.TableLayoutPanelMain);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(725, 1000);
            this.MinimumSize = new System.Drawing.Size(725, 39);
            this.Name = "Form_DevicePanel";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "[COM x: n] SP00000";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_DevicePanel_FormClosing);
            this.Shown += new System.EventHandler(this.Form_DevicePanel_Shown);
            this.TableLayoutPanelMain.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel_Buttons.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox ListBoxGroupSelector;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanelMain;
        private System.Windows.Forms.Button btnImportParameter;
        private System.Windows.Forms.Button btnExportParameter;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Buttons;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelProgress;
    }
}
