namespace CYBERA
{
    partial class Form_ParameterSetImport_PD32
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
            this.ParaDataGridView = new System.Windows.Forms.DataGridView();
            this.buttonDeselectAll = new System.Windows.Forms.Button();
            this.buttonSelectAll = new System.Windows.Forms.Button();
            this.buttonWriteToDevice = new System.Windows.Forms.Button();
            this.WriteTimer = new System.Windows.Forms.Timer(this.components);
            this.buttonClose = new System.Windows.Forms.Button();
            this.lblParameterFile = new System.Windows.Forms.Label();
            this.buttonSelectParameterFile = new System.Windows.Forms.Button();
            this.buttonSelectDefault = new System.Windows.Forms.Button();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.ParaDataGridView)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ParaDataGridView
            // 
            this.ParaDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ParaDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.ParaDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tableLayoutPanel.SetColumnSpan(this.ParaDataGridView, 6);
            this.ParaDataGridView.Location = new System.Drawing.Point(3, 48);
            this.ParaDataGridView.MultiSelect = false;
            this.ParaDataGridView.Name = "ParaDataGridView";
            this.ParaDataGridView.Size = new System.Drawing.Size(685, 350);
            this.ParaDataGridView.TabIndex = 0;
            this.ParaDataGridView.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ParaDataGridView_CellMouseUp);
            // 
            // buttonDeselectAll
            // 
            this.buttonDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDeselectAll.Location = new System.Drawing.Point(118, 404);
            this.buttonDeselectAll.Name = "buttonDeselectAll";
            this.buttonDeselectAll.Size = new System.Drawing.Size(109, 34);
            this.buttonDeselectAll.TabIndex = 6;
            this.buttonDeselectAll.Text = "Select None";
            this.buttonDeselectAll.UseVisualStyleBackColor = true;
            this.buttonDeselectAll.Click += new System.EventHandler(this.ButtonDeselectAll_Click);
            // 
            // buttonSelectAll
            // 
            this.buttonSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectAll.Location = new System.Drawing.Point(3, 404);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new System.Drawing.Size(109, 34);
            this.buttonSelectAll.TabIndex = 5;
            this.buttonSelectAll.Text = "Select All";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new System.EventHandler(this.ButtonSelectAll_Click);
            // 
            // buttonWriteToDevice
            // 
            this.buttonWriteToDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonWriteToDevice.Location = new System.Drawing.Point(463, 404);
            this.buttonWriteToDevice.Name = "buttonWriteToDevice";
            this.buttonWriteToDevice.Size = new System.Drawing.Size(109, 34);
            this.buttonWriteToDevice.TabIndex = 4;
            this.buttonWriteToDevice.Text = "Write to Device";
            this.buttonWriteToDevice.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.buttonWriteToDevice.UseVisualStyleBackColor = true;
            this.buttonWriteToDevice.Click += new System.EventHandler(this.ButtonLoad_Click);
            // 
            // WriteTimer
            // 
            this.WriteTimer.Interval = 50;
            this.WriteTimer.Tick += new System.EventHandler(this.WriteTimer_Tick);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(578, 404);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(110, 34);
            this.buttonClose.TabIndex = 7;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // lblParameterFile
            // 
            this.lblParameterFile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.SetColumnSpan(this.lblParameterFile, 3);
            this.lblParameterFile.Location = new System.Drawing.Point(233, 3);
            this.lblParameterFile.Margin = new System.Windows.Forms.Padding(3);
            this.lblParameterFile.Name = "lblParameterFile";
            this.lblParameterFile.Size = new System.Drawing.Size(339, 39);
            this.lblParameterFile.TabIndex = 8;
            this.lblParameterFile.Text = "Parameter File";
            this.lblParameterFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonSelectParameterFile
            // 
            this.buttonSelectParameterFile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.SetColumnSpan(this.buttonSelectParameterFile, 2);
            this.buttonSelectParameterFile.Location = new System.Drawing.Point(3, 3);
            this.buttonSelectParameterFile.Name = "buttonSelectParameterFile";
            this.buttonSelectParameterFile.Size = new System.Drawing.Size(224, 39);
            this.buttonSelectParameterFile.TabIndex = 9;
            this.buttonSelectParameterFile.Text = "Select Parameter File";
            this.buttonSelectParameterFile.UseVisualStyleBackColor = true;
            this.buttonSelectParameterFile.Click += new System.EventHandler(this.button_SelectParameterFile_Click);
            // 
            // buttonSelectDefault
            // 
            this.buttonSelectDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectDefault.Location = new System.Drawing.Point(233, 404);
            this.buttonSelectDefault.Name = "buttonSelectDefault";
            this.buttonSelectDefault.Size = new System.Drawing.Size(109, 34);
            this.buttonSelectDefault.TabIndex = 6;
            this.buttonSelectDefault.Text = "Select Default";
            this.buttonSelectDefault.UseVisualStyleBackColor = true;
            this.buttonSelectDefault.Click += new System.EventHandler(this.buttonSelectDefault_Click);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 6;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel.Controls.Add(this.buttonSelectParameterFile, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.buttonWriteToDevice, 4, 2);
            this.tableLayoutPanel.Controls.Add(this.buttonClose, 5, 2);
            this.tableLayoutPanel.Controls.Add(this.buttonSelectDefault, 2, 2);
            this.tableLayoutPanel.Controls.Add(this.buttonDeselectAll, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.buttonSelectAll, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.lblParameterFile, 2, 0);
            this.tableLayoutPanel.Controls.Add(this.ParaDataGridView, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.progressBar, 5, 0);
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.MinimumSize = new System.Drawing.Size(664, 441);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10.26895F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 80.92909F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.046454F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(691, 441);
            this.tableLayoutPanel.TabIndex = 10;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(578, 11);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(110, 23);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 10;
            this.progressBar.Visible = false;
            // 
            // Form_ParameterSetImport_PD32
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(691, 441);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_ParameterSetImport_PD32";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import Parameter Set";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_ParameterSetImport_FormClosed);
            this.Shown += new System.EventHandler(this.Form_LoadParameterSet_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.ParaDataGridView)).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView ParaDataGridView;
        private System.Windows.Forms.Button buttonDeselectAll;
        private System.Windows.Forms.Button buttonSelectAll;
        private System.Windows.Forms.Button buttonWriteToDevice;
        private System.Windows.Forms.Timer WriteTimer;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label lblParameterFile;
        private System.Windows.Forms.Button buttonSelectParameterFile;
        private System.Windows.Forms.Button buttonSelectDefault;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.ProgressBar progressBar;
    }
}
