namespace CYBERA
{
    partial class Form_ParameterSetEdit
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
            this.ListBoxGroupSelector = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel_Parameter = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox_Buttons = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_Header = new System.Windows.Forms.TableLayoutPanel();
            this.buttonLoadParameterFile = new System.Windows.Forms.Button();
            this.labelFileName = new System.Windows.Forms.Label();
            this.buttonRevertAll = new System.Windows.Forms.Button();
            this.checkBox_Filter = new System.Windows.Forms.CheckBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_Footer = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel_DevSettings = new System.Windows.Forms.TableLayoutPanel();
            this.label_SN = new System.Windows.Forms.Label();
            this.txtSerialNumbers = new System.Windows.Forms.TextBox();
            this.comboBox_Mode = new System.Windows.Forms.ComboBox();
            this.label_LoadMode = new System.Windows.Forms.Label();
            this.button_Save = new System.Windows.Forms.Button();
            this.button_SaveAs = new System.Windows.Forms.Button();
            this.tableLayoutPanel_Parameter.SuspendLayout();
            this.groupBox_Buttons.SuspendLayout();
            this.tableLayoutPanel_Header.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel_Footer.SuspendLayout();
            this.tableLayoutPanel_DevSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // ListBoxGroupSelector
            // 
            this.ListBoxGroupSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ListBoxGroupSelector.FormattingEnabled = true;
            this.ListBoxGroupSelector.Location = new System.Drawing.Point(3, 3);
            this.ListBoxGroupSelector.Name = "ListBoxGroupSelector";
            this.ListBoxGroupSelector.Size = new System.Drawing.Size(134, 251);
            this.ListBoxGroupSelector.TabIndex = 1;
            this.ListBoxGroupSelector.SelectedIndexChanged += new System.EventHandler(this.ListBoxGroupSelector_SelectedIndexChanged);
            // 
            // tableLayoutPanel_Parameter
            // 
            this.tableLayoutPanel_Parameter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel_Parameter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.tableLayoutPanel_Parameter.ColumnCount = 2;
            this.tableLayoutPanel_Parameter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel_Parameter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Parameter.Controls.Add(this.ListBoxGroupSelector, 0, 0);
            this.tableLayoutPanel_Parameter.Location = new System.Drawing.Point(5, 65);
            this.tableLayoutPanel_Parameter.Margin = new System.Windows.Forms.Padding(5);
            this.tableLayoutPanel_Parameter.Name = "tableLayoutPanel_Parameter";
            this.tableLayoutPanel_Parameter.RowCount = 1;
            this.tableLayoutPanel_Parameter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Parameter.Size = new System.Drawing.Size(674, 261);
            this.tableLayoutPanel_Parameter.TabIndex = 2;
            this.tableLayoutPanel_Parameter.TabStop = true;
            // 
            // groupBox_Buttons
            // 
            this.groupBox_Buttons.Controls.Add(this.tableLayoutPanel_Header);
            this.groupBox_Buttons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_Buttons.Location = new System.Drawing.Point(3, 0);
            this.groupBox_Buttons.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.groupBox_Buttons.Name = "groupBox_Buttons";
            this.groupBox_Buttons.Padding = new System.Windows.Forms.Padding(2, 0, 2, 2);
            this.groupBox_Buttons.Size = new System.Drawing.Size(678, 57);
            this.groupBox_Buttons.TabIndex = 4;
            this.groupBox_Buttons.TabStop = false;
            // 
            // tableLayoutPanel_Header
            // 
            this.tableLayoutPanel_Header.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel_Header.ColumnCount = 5;
            this.tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 325F));
            this.tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_Header.Controls.Add(this.buttonLoadParameterFile, 0, 0);
            this.tableLayoutPanel_Header.Controls.Add(this.labelFileName, 1, 0);
            this.tableLayoutPanel_Header.Controls.Add(this.buttonRevertAll, 3, 0);
            this.tableLayoutPanel_Header.Controls.Add(this.checkBox_Filter, 2, 0);
            this.tableLayoutPanel_Header.Location = new System.Drawing.Point(2, 13);
            this.tableLayoutPanel_Header.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_Header.Name = "tableLayoutPanel_Header";
            this.tableLayoutPanel_Header.RowCount = 1;
            this.tableLayoutPanel_Header.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Header.Size = new System.Drawing.Size(674, 42);
            this.tableLayoutPanel_Header.TabIndex = 4;
            // 
            // buttonLoadParameterFile
            // 
            this.buttonLoadParameterFile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLoadParameterFile.Location = new System.Drawing.Point(3, 3);
            this.buttonLoadParameterFile.Name = "buttonLoadParameterFile";
            this.buttonLoadParameterFile.Size = new System.Drawing.Size(134, 36);
            this.buttonLoadParameterFile.TabIndex = 0;
            this.buttonLoadParameterFile.Text = "Select Parameter File";
            this.buttonLoadParameterFile.UseVisualStyleBackColor = true;
            this.buttonLoadParameterFile.Click += new System.EventHandler(this.buttonLoadParameterFile_Click);
            // 
            // labelFileName
            // 
            this.labelFileName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelFileName.AutoSize = true;
            this.labelFileName.Location = new System.Drawing.Point(143, 14);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(51, 13);
            this.labelFileName.TabIndex = 1;
            this.labelFileName.Text = "FileName";
            // 
            // buttonRevertAll
            // 
            this.buttonRevertAll.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRevertAll.Font = new System.Drawing.Font("Wingdings 3", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonRevertAll.Location = new System.Drawing.Point(608, 3);
            this.buttonRevertAll.Name = "buttonRevertAll";
            this.buttonRevertAll.Size = new System.Drawing.Size(35, 36);
            this.buttonRevertAll.TabIndex = 2;
            this.buttonRevertAll.Text = "\uf04f";
            this.buttonRevertAll.UseVisualStyleBackColor = true;
            this.buttonRevertAll.Click += new System.EventHandler(this.buttonRevertAll_Click);
            // 
            // checkBox_Filter
            // 
            this.checkBox_Filter.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBox_Filter.AutoSize = true;
            this.checkBox_Filter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_Filter.Location = new System.Drawing.Point(468, 3);
            this.checkBox_Filter.Name = "checkBox_Filter";
            this.checkBox_Filter.Size = new System.Drawing.Size(134, 36);
            this.checkBox_Filter.TabIndex = 3;
            this.checkBox_Filter.Text = "Filter";
            this.checkBox_Filter.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_Filter.UseVisualStyleBackColor = true;
            this.checkBox_Filter.Click += new System.EventHandler(this.checkBox_Filter_Click);
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.groupBox_Buttons, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanel_Parameter, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.groupBox1, 0, 2);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(684, 411);
            this.tableLayoutPanel.TabIndex = 5;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel_Footer);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(3, 334);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(678, 74);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel_Footer
            // 
            this.tableLayoutPanel_Footer.ColumnCount = 3;
            this.tableLayoutPanel_Footer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_Footer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel_Footer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel_Footer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_Footer.Controls.Add(this.tableLayoutPanel_DevSettings, 0, 0);
            this.tableLayoutPanel_Footer.Controls.Add(this.button_Save, 1, 0);
            this.tableLayoutPanel_Footer.Controls.Add(this.button_SaveAs, 2, 0);
            this.tableLayoutPanel_Footer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_Footer.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel_Footer.Name = "tableLayoutPanel_Footer";
            this.tableLayoutPanel_Footer.RowCount = 1;
            this.tableLayoutPanel_Footer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Footer.Size = new System.Drawing.Size(672, 55);
            this.tableLayoutPanel_Footer.TabIndex = 0;
            // 
            // tableLayoutPanel_DevSettings
            // 
            this.tableLayoutPanel_DevSettings.ColumnCount = 2;
            this.tableLayoutPanel_DevSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_DevSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_DevSettings.Controls.Add(this.label_SN, 0, 0);
            this.tableLayoutPanel_DevSettings.Controls.Add(this.txtSerialNumbers, 1, 0);
            this.tableLayoutPanel_DevSettings.Controls.Add(this.comboBox_Mode, 1, 1);
            this.tableLayoutPanel_DevSettings.Controls.Add(this.label_LoadMode, 0, 1);
            this.tableLayoutPanel_DevSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_DevSettings.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel_DevSettings.Name = "tableLayoutPanel_DevSettings";
            this.tableLayoutPanel_DevSettings.RowCount = 2;
            this.tableLayoutPanel_DevSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_DevSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_DevSettings.Size = new System.Drawing.Size(330, 49);
            this.tableLayoutPanel_DevSettings.TabIndex = 1;
            this.tableLayoutPanel_DevSettings.Visible = false;
            // 
            // label_SN
            // 
            this.label_SN.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label_SN.AutoSize = true;
            this.label_SN.Location = new System.Drawing.Point(3, 0);
            this.label_SN.Name = "label_SN";
            this.label_SN.Size = new System.Drawing.Size(159, 24);
            this.label_SN.TabIndex = 5;
            this.label_SN.Text = "Serial Numbers\r\n(e.g. \"1, 3, 5 - 10\")";
            this.label_SN.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSerialNumbers
            // 
            this.txtSerialNumbers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSerialNumbers.Location = new System.Drawing.Point(168, 3);
            this.txtSerialNumbers.Name = "txtSerialNumbers";
            this.txtSerialNumbers.Size = new System.Drawing.Size(159, 20);
            this.txtSerialNumbers.TabIndex = 6;
            this.txtSerialNumbers.TextChanged += new System.EventHandler(this.txtSerialNumbers_TextChanged);
            // 
            // comboBox_Mode
            // 
            this.comboBox_Mode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_Mode.FormattingEnabled = true;
            this.comboBox_Mode.Items.AddRange(new object[] {
            "Only Complete",
            "Selectable"});
            this.comboBox_Mode.Location = new System.Drawing.Point(168, 27);
            this.comboBox_Mode.Name = "comboBox_Mode";
            this.comboBox_Mode.Size = new System.Drawing.Size(159, 21);
            this.comboBox_Mode.TabIndex = 7;
            this.comboBox_Mode.SelectedIndexChanged += new System.EventHandler(this.comboBox_Mode_SelectedIndexChanged);
            // 
            // label_LoadMode
            // 
            this.label_LoadMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label_LoadMode.AutoSize = true;
            this.label_LoadMode.Location = new System.Drawing.Point(3, 30);
            this.label_LoadMode.Name = "label_LoadMode";
            this.label_LoadMode.Size = new System.Drawing.Size(159, 13);
            this.label_LoadMode.TabIndex = 8;
            this.label_LoadMode.Text = "Parameter Load Mode";
            this.label_LoadMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button_Save
            // 
            this.button_Save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Save.Location = new System.Drawing.Point(339, 14);
            this.button_Save.Name = "button_Save";
            this.button_Save.Size = new System.Drawing.Size(162, 27);
            this.button_Save.TabIndex = 0;
            this.button_Save.Text = "Save";
            this.button_Save.UseVisualStyleBackColor = true;
            this.button_Save.Visible = false;
            this.button_Save.Click += new System.EventHandler(this.button_Save_Click);
            // 
            // button_SaveAs
            // 
            this.button_SaveAs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.button_SaveAs.Location = new System.Drawing.Point(507, 14);
            this.button_SaveAs.Name = "button_SaveAs";
            this.button_SaveAs.Size = new System.Drawing.Size(162, 27);
            this.button_SaveAs.TabIndex = 0;
            this.button_SaveAs.Text = "Save As ...";
            this.button_SaveAs.UseVisualStyleBackColor = true;
            this.button_SaveAs.Click += new System.EventHandler(this.button_SaveAs_Click);
            // 
            // Form_ParameterSetEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 411);
            this.Controls.Add(this.tableLayoutPanel);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(700, 1000);
            this.MinimumSize = new System.Drawing.Size(700, 39);
            this.Name = "Form_ParameterSetEdit";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Edit Parameter Set";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_ParameterSetEdit_FormClosing);
            this.Shown += new System.EventHandler(this.Form_DevicePanel_Shown);
            this.tableLayoutPanel_Parameter.ResumeLayout(false);
            this.groupBox_Buttons.ResumeLayout(false);
            this.tableLayoutPanel_Header.ResumeLayout(false);
            this.tableLayoutPanel_Header.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel_Footer.ResumeLayout(false);
            this.tableLayoutPanel_DevSettings.ResumeLayout(false);
            this.tableLayoutPanel_DevSettings.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ListBox ListBoxGroupSelector;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Parameter;
        private System.Windows.Forms.GroupBox groupBox_Buttons;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Header;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Button buttonLoadParameterFile;
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.Button buttonRevertAll;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBox_Filter;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Footer;
        private System.Windows.Forms.Button button_Save;
        private System.Windows.Forms.Button button_SaveAs;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_DevSettings;
        private System.Windows.Forms.Label label_SN;
        private System.Windows.Forms.TextBox txtSerialNumbers;
        private System.Windows.Forms.ComboBox comboBox_Mode;
        private System.Windows.Forms.Label label_LoadMode;
    }
}
