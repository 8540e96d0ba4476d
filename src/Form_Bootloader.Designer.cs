namespace CYBERA
{
    partial class Form_Bootloader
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnStartFwUpdate = new System.Windows.Forms.Button();
            this.btnSelectFile = new System.Windows.Forms.Button();
            this.BtlTimer = new System.Windows.Forms.Timer(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.lblDeviceInfo = new System.Windows.Forms.Label();
            this.lblBtlState = new System.Windows.Forms.Label();
            this.lblFileState = new System.Windows.Forms.Label();
            this.btlProgress = new System.Windows.Forms.ProgressBar();
            this.btnStartBtl = new System.Windows.Forms.Button();
            this.btnStartApp = new System.Windows.Forms.Button();
            this.label_File = new System.Windows.Forms.Label();
            this.listBox_Log = new System.Windows.Forms.ListBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStartFwUpdate
            // 
            this.btnStartFwUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.btnStartFwUpdate.Location = new System.Drawing.Point(12, 41);
            this.btnStartFwUpdate.Name = "btnStartFwUpdate";
            this.btnStartFwUpdate.Size = new System.Drawing.Size(177, 66);
            this.btnStartFwUpdate.TabIndex = 5;
            this.btnStartFwUpdate.Text = "Firmware Update";
            this.btnStartFwUpdate.UseVisualStyleBackColor = true;
            this.btnStartFwUpdate.Click += new System.EventHandler(this.btnStartFwUpdate_Click);
            // 
            // btnSelectFile
            // 
            this.btnSelectFile.Location = new System.Drawing.Point(12, 12);
            this.btnSelectFile.Name = "btnSelectFile";
            this.btnSelectFile.Size = new System.Drawing.Size(177, 23);
            this.btnSelectFile.TabIndex = 8;
            this.btnSelectFile.Text = "Select Firmware File";
            this.btnSelectFile.UseVisualStyleBackColor = true;
            this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
            // 
            // BtlTimer
            // 
            this.BtlTimer.Enabled = true;
            this.BtlTimer.Interval = 10;
            this.BtlTimer.Tick += new System.EventHandler(this.BtlTimer_Tick);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            // 
            // lblDeviceInfo
            // 
            this.lblDeviceInfo.Location = new System.Drawing.Point(195, 64);
            this.lblDeviceInfo.Name = "lblDeviceInfo";
            this.lblDeviceInfo.Size = new System.Drawing.Size(274, 17);
            this.lblDeviceInfo.TabIndex = 15;
            this.lblDeviceInfo.Text = "DeviceInfo";
            // 
            // lblBtlState
            // 
            this.lblBtlState.Location = new System.Drawing.Point(195, 87);
            this.lblBtlState.Name = "lblBtlState";
            this.lblBtlState.Size = new System.Drawing.Size(274, 17);
            this.lblBtlState.TabIndex = 15;
            this.lblBtlState.Text = "BtlState";
            // 
            // lblFileState
            // 
            this.lblFileState.Location = new System.Drawing.Point(195, 41);
            this.lblFileState.Name = "lblFileState";
            this.lblFileState.Size = new System.Drawing.Size(357, 17);
            this.lblFileState.TabIndex = 16;
            this.lblFileState.Text = "FileState";
            // 
            // btlProgress
            // 
            this.btlProgress.Location = new System.Drawing.Point(12, 113);
            this.btlProgress.Margin = new System.Windows.Forms.Padding(2);
            this.btlProgress.Name = "btlProgress";
            this.btlProgress.Size = new System.Drawing.Size(539, 19);
            this.btlProgress.TabIndex = 17;
            // 
            // btnStartBtl
            // 
            this.btnStartBtl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStartBtl.Location = new System.Drawing.Point(474, 67);
            this.btnStartBtl.Margin = new System.Windows.Forms.Padding(2);
            this.btnStartBtl.Name = "btnStartBtl";
            this.btnStartBtl.Size = new System.Drawing.Size(78, 19);
            this.btnStartBtl.TabIndex = 20;
            this.btnStartBtl.Text = "Start BTL";
            this.btnStartBtl.UseVisualStyleBackColor = true;
            this.btnStartBtl.Visible = false;
            this.btnStartBtl.Click += new System.EventHandler(this.btnStartBtl_Click);
            // 
            // btnStartApp
            // 
            this.btnStartApp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStartApp.Location = new System.Drawing.Point(474, 90);
            this.btnStartApp.Margin = new System.Windows.Forms.Padding(2);
            this.btnStartApp.Name = "btnStartApp";
            this.btnStartApp.Size = new System.Drawing.Size(78, 19);
            this.btnStartApp.TabIndex = 20;
            this.btnStartApp.Text = "Start APP";
            this.btnStartApp.UseVisualStyleBackColor = true;
            this.btnStartApp.Visible = false;
            this.btnStartApp.Click += new System.EventHandler(this.btnStartApp_Click);
            // 
            // label_File
            // 
            this.label_File.Location = new System.Drawing.Point(195, 18);
            this.label_File.Name = "label_File";
            this.label_File.Size = new System.Drawing.Size(357, 17);
            this.label_File.TabIndex = 16;
            this.label_File.Text = "File:";
            // 
            // listBox_Log
            // 
            this.listBox_Log.FormattingEnabled = true;
            this.listBox_Log.Location = new System.Drawing.Point(12, 136);
            this.listBox_Log.Margin = new System.Windows.Forms.Padding(2);
            this.listBox_Log.Name = "listBox_Log";
            this.listBox_Log.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.listBox_Log.Size = new System.Drawing.Size(540, 173);
            this.listBox_Log.TabIndex = 21;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelProgress,
            this.toolStripStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 310);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(564, 26);
            this.statusStrip1.TabIndex = 22;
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
            // Form_Bootloader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(564, 336);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.listBox_Log);
            this.Controls.Add(this.btnStartApp);
            this.Controls.Add(this.btnStartBtl);
            this.Controls.Add(this.btlProgress);
            this.Controls.Add(this.label_File);
            this.Controls.Add(this.lblFileState);
            this.Controls.Add(this.lblBtlState);
            this.Controls.Add(this.lblDeviceInfo);
            this.Controls.Add(this.btnSelectFile);
            this.Controls.Add(this.btnStartFwUpdate);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(580, 375);
            this.MinimumSize = new System.Drawing.Size(580, 375);
            this.Name = "Form_Bootloader";
            this.ShowIcon = false;
            this.Text = "Form_Bootloader";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Bootloader_FormClosing);
            this.Load += new System.EventHandler(this.Form_Bootloader_Load);
            this.Shown += new System.EventHandler(this.Form_Bootloader_Shown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button btnStartFwUpdate;
        private System.Windows.Forms.Button btnSelectFile;
        private System.Windows.Forms.Timer BtlTimer;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblDeviceInfo;
        private System.Windows.Forms.Label lblBtlState;
        private System.Windows.Forms.Label lblFileState;
        private System.Windows.Forms.ProgressBar btlProgress;
        private System.Windows.Forms.Button btnStartBtl;
        private System.Windows.Forms.Button btnStartApp;
        private System.Windows.Forms.Label label_File;
        private System.Windows.Forms.ListBox listBox_Log;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelProgress;
    }
}
