namespace CYBERA
{
    partial class Form_Connections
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
            this.DeviceListTimer = new System.Windows.Forms.Timer(this.components);
            this.lblInfo = new System.Windows.Forms.Label();
            this.ReloadDeviceListButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel_Connections = new System.Windows.Forms.TableLayoutPanel();
            this.progressBar_BusScan = new System.Windows.Forms.ProgressBar();
            this.deviceListPanel = new System.Windows.Forms.TableLayoutPanel();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.timerProgress = new System.Windows.Forms.Timer(this.components);
            this.button_Disconnect = new System.Windows.Forms.Button();
            this.flowLayoutPanel_Protocols = new System.Windows.Forms.FlowLayoutPanel();
            this.checkBoxProtTalmero = new System.Windows.Forms.CheckBox();
            this.checkBoxProtPD16 = new System.Windows.Forms.CheckBox();
            this.checkBoxProtPD32 = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel_Connections.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // DeviceListTimer
            // 
            this.DeviceListTimer.Enabled = true;
            this.DeviceListTimer.Interval = 5;
            this.DeviceListTimer.Tick += new System.EventHandler(this.DeviceListTimer_Tick);
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(202, 8);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(5);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(186, 11);
            this.lblInfo.TabIndex = 13;
            this.lblInfo.Text = "Info";
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReloadDeviceListButton
            // 
            this.ReloadDeviceListButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReloadDeviceListButton.Location = new System.Drawing.Point(96, 6);
            this.ReloadDeviceListButton.Name = "ReloadDeviceListButton";
            this.ReloadDeviceListButton.Padding = new System.Windows.Forms.Padding(5);
            this.tableLayoutPanel_Connections.SetRowSpan(this.ReloadDeviceListButton, 2);
            this.ReloadDeviceListButton.Size = new System.Drawing.Size(98, 36);
            this.ReloadDeviceListButton.TabIndex = 11;
            this.ReloadDeviceListButton.Text = "Refresh";
            this.ReloadDeviceListButton.UseVisualStyleBackColor = true;
            this.ReloadDeviceListButton.Click += new System.EventHandler(this.ReloadDeviceListButton_Click);
            // 
            // tableLayoutPanel_Connections
            // 
            this.tableLayoutPanel_Connections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel_Connections.ColumnCount = 3;
            this.tableLayoutPanel_Connections.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.07692F));
            this.tableLayoutPanel_Connections.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 26.66667F));
            this.tableLayoutPanel_Connections.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_Connections.Controls.Add(this.progressBar_BusScan, 2, 1);
            this.tableLayoutPanel_Connections.Controls.Add(this.ReloadDeviceListButton, 1, 0);
            this.tableLayoutPanel_Connections.Controls.Add(this.lblInfo, 2, 0);
            this.tableLayoutPanel_Connections.Controls.Add(this.deviceListPanel, 0, 3);
            this.tableLayoutPanel_Connections.Controls.Add(this.button_Disconnect, 0, 0);
            this.tableLayoutPanel_Connections.Controls.Add(this.flowLayoutPanel_Protocols, 0, 2);
            this.tableLayoutPanel_Connections.SetColumnSpan(this.flowLayoutPanel_Protocols, 3);
            this.tableLayoutPanel_Connections.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel_Connections.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_Connections.Name = "tableLayoutPanel_Connections";
            this.tableLayoutPanel_Connections.Padding = new System.Windows.Forms.Padding(3);
            this.tableLayoutPanel_Connections.RowCount = 4;
            this.tableLayoutPanel_Connections.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableLayoutPanel_Connections.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableLayoutPanel_Connections.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel_Connections.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 90F));
            this.tableLayoutPanel_Connections.Size = new System.Drawing.Size(396, 429);
            this.tableLayoutPanel_Connections.TabIndex = 14;
            // 
            // flowLayoutPanel_Protocols
            // 
            this.flowLayoutPanel_Protocols.Controls.Add(this.checkBoxProtTalmero);
            this.flowLayoutPanel_Protocols.Controls.Add(this.checkBoxProtPD16);
            this.flowLayoutPanel_Protocols.Controls.Add(this.checkBoxProtPD32);
            this.flowLayoutPanel_Protocols.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel_Protocols.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel_Protocols.Name = "flowLayoutPanel_Protocols";
            // 
            // checkBoxProtTalmero, checkBoxProtPD16, checkBoxProtPD32
            // 
            this.checkBoxProtTalmero.AutoSize = true;
            this.checkBoxProtTalmero.Name = "checkBoxProtTalmero";
            this.checkBoxProtTalmero.Tag = "TALMERO";
            this.checkBoxProtTalmero.Text = "TALMERO";
            this.checkBoxProtTalmero.CheckedChanged += new System.EventHandler(this.checkBoxProt_CheckedChanged);
            this.checkBoxProtPD16.AutoSize = true;
            this.checkBoxProtPD16.Name = "checkBoxProtPD16";
            this.checkBoxProtPD16.Tag = "PD16";
            this.checkBoxProtPD16.Text = "PD16";
            this.checkBoxProtPD16.CheckedChanged += new System.EventHandler(this.checkBoxProt_CheckedChanged);
            this.checkBoxProtPD32.AutoSize = true;
            this.checkBoxProtPD32.Name = "checkBoxProtPD32";
            this.checkBoxProtPD32.Tag = "PD32";
            this.checkBoxProtPD32.Text = "PD32";
            this.checkBoxProtPD32.CheckedChanged += new System.EventHandler(this.checkBoxProt_CheckedChanged);
            // 
            // progressBar_BusScan
            // 
            this.progressBar_BusScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar_BusScan.Location = new System.Drawing.Point(200, 29);
            this.progressBar_BusScan.Name = "progressBar_BusScan";
            this.progressBar_BusScan.Size = new System.Drawing.Size(190, 11);
            this.progressBar_BusScan.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar_BusScan.TabIndex = 15;
            // 
            // deviceListPanel
            // 
            this.deviceListPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.deviceListPanel.ColumnCount = 5;
            this.tableLayoutPanel_Connections.SetColumnSpan(this.deviceListPanel, 3);
            this.deviceListPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 14F));
            this.deviceListPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.deviceListPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.deviceListPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22F));
            this.deviceListPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22F));
            this.deviceListPanel.Location = new System.Drawing.Point(6, 48);
            this.deviceListPanel.Name = "deviceListPanel";
            this.deviceListPanel.RowCount = 1;
            this.deviceListPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.deviceListPanel.Size = new System.Drawing.Size(384, 375);
            this.deviceListPanel.TabIndex = 0;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelProgress,
            this.toolStripStatusLabel});
            this.statusStrip.Location = new System.Drawing.Point(3, 432);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(396, 26);
            this.statusStrip.TabIndex = 15;
            this.statusStrip.Text = "statusStrip1";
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
            this.toolStripStatusLabel.AutoSize = false;
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(200, 21);
            this.toolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timerProgress
            // 
            this.timerProgress.Tick += new System.EventHandler(this.timerProgress_Tick);
            // 
            // button_Disconnect
            // 
            this.button_Disconnect.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Disconnect.Location = new System.Drawing.Point(6, 6);
            this.button_Disconnect.Name = "button_Disconnect";
            this.button_Disconnect.Padding = new System.Windows.Forms.Padding(5);
            this.tableLayoutPanel_Connections.SetRowSpan(this.button_Disconnect, 2);
            this.button_Disconnect.Size = new System.Drawing.Size(84, 36);
            this.button_Disconnect.TabIndex = 11;
            this.button_Disconnect.Text = "Disconnect";
            this.button_Disconnect.UseVisualStyleBackColor = true;
            this.button_Disconnect.Click += new System.EventHandler(this.button_Disconnect_Click);
            // 
            // Form_Connections
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(402, 461);
            this.ControlBox = false;
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.tableLayoutPanel_Connections);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Connections";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "Connections";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Connections_FormClosing);
            this.Shown += new System.EventHandler(this.Form_Connections_Shown);
            this.tableLayoutPanel_Connections.ResumeLayout(false);
            this.tableLayoutPanel_Connections.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Timer DeviceListTimer;
        private System.Windows.Forms.Button ReloadDeviceListButton;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Connections;
        private System.Windows.Forms.ProgressBar progressBar_BusScan;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.Timer timerProgress;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelProgress;
        private System.Windows.Forms.TableLayoutPanel deviceListPanel;
        private System.Windows.Forms.Button button_Disconnect;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_Protocols;
        private System.Windows.Forms.CheckBox checkBoxProtTalmero;
        private System.Windows.Forms.CheckBox checkBoxProtPD16;
        private System.Windows.Forms.CheckBox checkBoxProtPD32;
    }
}
