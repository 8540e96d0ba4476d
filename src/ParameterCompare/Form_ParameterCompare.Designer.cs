namespace CYBERA
{
    partial class Form_ParameterCompare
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.checkedListBox_Filter = new System.Windows.Forms.CheckedListBox();
            this.lblLeftParameterFile = new System.Windows.Forms.Label();
            this.buttonSelectLeftParameterFile = new System.Windows.Forms.Button();
            this.buttonSelectRightParameterFile = new System.Windows.Forms.Button();
            this.lblRightParameterFile = new System.Windows.Forms.Label();
            this.lbl_InfoLeft = new System.Windows.Forms.Label();
            this.lbl_InfoRight = new System.Windows.Forms.Label();
            this.ParaDataGridView = new System.Windows.Forms.DataGridView();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ParaDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.Controls.Add(this.checkedListBox_Filter, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblLeftParameterFile, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonSelectLeftParameterFile, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonSelectRightParameterFile, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblRightParameterFile, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.lbl_InfoLeft, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lbl_InfoRight, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.ParaDataGridView, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(5, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(724, 401);
            this.tableLayoutPanel1.TabIndex = 10;
            // 
            // checkedListBox_Filter
            // 
            this.checkedListBox_Filter.BackColor = System.Drawing.SystemColors.Control;
            this.checkedListBox_Filter.CheckOnClick = true;
            this.checkedListBox_Filter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBox_Filter.FormattingEnabled = true;
            this.checkedListBox_Filter.Items.AddRange(new object[] {
            "Show Different Names",
            "Show Different Values",
            "Show Matches",
            "Show ReadOnly Param."});
            this.checkedListBox_Filter.Location = new System.Drawing.Point(292, 3);
            this.checkedListBox_Filter.Name = "checkedListBox_Filter";
            this.tableLayoutPanel1.SetRowSpan(this.checkedListBox_Filter, 2);
            this.checkedListBox_Filter.Size = new System.Drawing.Size(138, 70);
            this.checkedListBox_Filter.TabIndex = 22;
            this.checkedListBox_Filter.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_Filter_ItemCheck);
            // 
            // lblLeftParameterFile
            // 
            this.lblLeftParameterFile.AutoSize = true;
            this.lblLeftParameterFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLeftParameterFile.Location = new System.Drawing.Point(2, 45);
            this.lblLeftParameterFile.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLeftParameterFile.Name = "lblLeftParameterFile";
            this.lblLeftParameterFile.Size = new System.Drawing.Size(285, 31);
            this.lblLeftParameterFile.TabIndex = 13;
            // 
            // buttonSelectLeftParameterFile
            // 
            this.buttonSelectLeftParameterFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonSelectLeftParameterFile.FlatAppearance.BorderSize = 3;
            this.buttonSelectLeftParameterFile.Location = new System.Drawing.Point(3, 3);
            this.buttonSelectLeftParameterFile.Name = "buttonSelectLeftParameterFile";
            this.buttonSelectLeftParameterFile.Size = new System.Drawing.Size(283, 39);
            this.buttonSelectLeftParameterFile.TabIndex = 10;
            this.buttonSelectLeftParameterFile.Text = "Select Left Parameter File";
            this.buttonSelectLeftParameterFile.UseVisualStyleBackColor = true;
            this.buttonSelectLeftParameterFile.Click += new System.EventHandler(this.buttonSelectLeftParameterFile_Click);
            // 
            // buttonSelectRightParameterFile
            // 
            this.buttonSelectRightParameterFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonSelectRightParameterFile.Location = new System.Drawing.Point(436, 3);
            this.buttonSelectRightParameterFile.Name = "buttonSelectRightParameterFile";
            this.buttonSelectRightParameterFile.Size = new System.Drawing.Size(285, 39);
            this.buttonSelectRightParameterFile.TabIndex = 12;
            this.buttonSelectRightParameterFile.Text = "Select Right Parameter File";
            this.buttonSelectRightParameterFile.UseVisualStyleBackColor = true;
            this.buttonSelectRightParameterFile.Click += new System.EventHandler(this.buttonSelectRightParameterFile_Click);
            // 
            // lblRightParameterFile
            // 
            this.lblRightParameterFile.AutoSize = true;
            this.lblRightParameterFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRightParameterFile.Location = new System.Drawing.Point(435, 45);
            this.lblRightParameterFile.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRightParameterFile.Name = "lblRightParameterFile";
            this.lblRightParameterFile.Size = new System.Drawing.Size(287, 31);
            this.lblRightParameterFile.TabIndex = 11;
            // 
            // lbl_InfoLeft
            // 
            this.lbl_InfoLeft.AutoSize = true;
            this.lbl_InfoLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_InfoLeft.Location = new System.Drawing.Point(3, 76);
            this.lbl_InfoLeft.Name = "lbl_InfoLeft";
            this.lbl_InfoLeft.Size = new System.Drawing.Size(283, 32);
            this.lbl_InfoLeft.TabIndex = 18;
            // 
            // lbl_InfoRight
            // 
            this.lbl_InfoRight.AutoSize = true;
            this.lbl_InfoRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_InfoRight.Location = new System.Drawing.Point(436, 76);
            this.lbl_InfoRight.Name = "lbl_InfoRight";
            this.lbl_InfoRight.Size = new System.Drawing.Size(285, 32);
            this.lbl_InfoRight.TabIndex = 19;
            // 
            // ParaDataGridView
            // 
            this.ParaDataGridView.AllowUserToResizeColumns = false;
            this.ParaDataGridView.AllowUserToResizeRows = false;
            this.ParaDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ParaDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tableLayoutPanel1.SetColumnSpan(this.ParaDataGridView, 3);
            this.ParaDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ParaDataGridView.Location = new System.Drawing.Point(3, 111);
            this.ParaDataGridView.MultiSelect = false;
            this.ParaDataGridView.Name = "ParaDataGridView";
            this.ParaDataGridView.MouseHover += new System.EventHandler(this.ParamTable_MouseHover);
            this.ParaDataGridView.Size = new System.Drawing.Size(718, 287);
            this.ParaDataGridView.TabIndex = 16;
            // 
            // Form_ParameterCompare
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(734, 411);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(750, 1000);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(750, 450);
            this.Name = "Form_ParameterCompare";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.ShowIcon = false;
            this.Text = "Compare Parameter Set";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_ParameterCompare_FormClosing);
            this.Load += new System.EventHandler(this.Form_ParameterCompare_Load);
            this.Shown += new System.EventHandler(this.Form_ParameterCompare_Shown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ParaDataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblLeftParameterFile;
        private System.Windows.Forms.Button buttonSelectLeftParameterFile;
        private System.Windows.Forms.Button buttonSelectRightParameterFile;
        private System.Windows.Forms.Label lblRightParameterFile;
        private System.Windows.Forms.DataGridView ParaDataGridView;
        private System.Windows.Forms.Label lbl_InfoLeft;
        private System.Windows.Forms.Label lbl_InfoRight;
        private System.Windows.Forms.CheckedListBox checkedListBox_Filter;
    }
}
