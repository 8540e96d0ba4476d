namespace CYBERA
{
    partial class Form_OperationUnit_PD32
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
            this.TableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.tabControl_OpUnit = new System.Windows.Forms.TabControl();
            this.tabCOB = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel_COB = new System.Windows.Forms.TableLayoutPanel();
            this.buttonS1 = new System.Windows.Forms.Button();
            this.progressBarPoti = new System.Windows.Forms.ProgressBar();
            this.buttonS2 = new System.Windows.Forms.Button();
            this.buttonS3 = new System.Windows.Forms.Button();
            this.buttonS4 = new System.Windows.Forms.Button();
            this.buttonS5 = new System.Windows.Forms.Button();
            this.comboBox_CobLsMode = new System.Windows.Forms.ComboBox();
            this.comboBox_CobLsColor = new System.Windows.Forms.ComboBox();
            this.labelPotiValue = new System.Windows.Forms.Label();
            this.labelLightSwitchMode = new System.Windows.Forms.Label();
            this.labelLightSwitchColor = new System.Windows.Forms.Label();
            this.labelS4 = new System.Windows.Forms.Label();
            this.tabECOB = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel_ECOB = new System.Windows.Forms.TableLayoutPanel();
            this.buttonES1 = new System.Windows.Forms.Button();
            this.comboBox_EcobLsColor = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBox_EcobLsMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonES18 = new System.Windows.Forms.Button();
            this.buttonES2 = new System.Windows.Forms.Button();
            this.buttonES13 = new System.Windows.Forms.Button();
            this.buttonES14 = new System.Windows.Forms.Button();
            this.buttonES15 = new System.Windows.Forms.Button();
            this.buttonES16 = new System.Windows.Forms.Button();
            this.buttonES17 = new System.Windows.Forms.Button();
            this.buttonES3 = new System.Windows.Forms.Button();
            this.buttonES5 = new System.Windows.Forms.Button();
            this.buttonES7 = new System.Windows.Forms.Button();
            this.buttonES9 = new System.Windows.Forms.Button();
            this.buttonES11 = new System.Windows.Forms.Button();
            this.buttonES12 = new System.Windows.Forms.Button();
            this.buttonES10 = new System.Windows.Forms.Button();
            this.buttonES8 = new System.Windows.Forms.Button();
            this.buttonES6 = new System.Windows.Forms.Button();
            this.buttonES4 = new System.Windows.Forms.Button();
            this.buttonX11 = new System.Windows.Forms.Button();
            this.buttonX10 = new System.Windows.Forms.Button();
            this.buttonX12 = new System.Windows.Forms.Button();
            this.buttonX13 = new System.Windows.Forms.Button();
            this.comboBox_KeyLed1 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed2 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed3 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed5 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed7 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed9 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed11 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed12 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed10 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed8 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed6 = new System.Windows.Forms.ComboBox();
            this.comboBox_KeyLed4 = new System.Windows.Forms.ComboBox();
            this.checkBox_X3 = new System.Windows.Forms.CheckBox();
            this.checkBox_X2 = new System.Windows.Forms.CheckBox();
            this.checkBox_X4 = new System.Windows.Forms.CheckBox();
            this.checkBox_X5 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_KeyLed0 = new System.Windows.Forms.ComboBox();
            this.checkBox_OutAll = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonLcd1 = new System.Windows.Forms.Button();
            this.buttonLcd2 = new System.Windows.Forms.Button();
            this.buttonLcd1_2 = new System.Windows.Forms.Button();
            this.checkBox_LcdBacklight = new System.Windows.Forms.CheckBox();
            this.textBoxLcd1 = new System.Windows.Forms.TextBox();
            this.textBoxLcd2 = new System.Windows.Forms.TextBox();
            this.tabDTPF = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel_DigTypePlate = new System.Windows.Forms.TableLayoutPanel();
            this.buttonDTPF_All = new System.Windows.Forms.Button();
            this.labelDTPF_CompType = new System.Windows.Forms.Label();
            this.labelDTPF_CompSerial = new System.Windows.Forms.Label();
            this.labelDTPF_HwVersion = new System.Windows.Forms.Label();
            this.labelDTPF_FwVersion = new System.Windows.Forms.Label();
            this.labelDTPF_BtlVersion = new System.Windows.Forms.Label();
            this.labelDTPF_CheckDate = new System.Windows.Forms.Label();
            this.labelDTPF_CheckTime = new System.Windows.Forms.Label();
            this.buttonDTPF_CompType = new System.Windows.Forms.Button();
            this.buttonDTPF_CompSerial = new System.Windows.Forms.Button();
            this.buttonDTPF_HwVersion = new System.Windows.Forms.Button();
            this.buttonDTPF_FwVersion = new System.Windows.Forms.Button();
            this.buttonDTPF_BtlVersion = new System.Windows.Forms.Button();
            this.buttonDTPF_CheckDate = new System.Windows.Forms.Button();
            this.buttonDTPF_CheckTime = new System.Windows.Forms.Button();
            this.button_SetCheckDate = new System.Windows.Forms.Button();
            this.button_SetCheckTime = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_Buttons = new System.Windows.Forms.TableLayoutPanel();
            this.labelOpUnit = new System.Windows.Forms.Label();
            this.numericUpDownCyclicTime = new System.Windows.Forms.NumericUpDown();
            this.labelCyclicTime = new System.Windows.Forms.Label();
            this.button_RequestType = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.opUnitTimer = new System.Windows.Forms.Timer(this.components);
            this.checkBox_CyclicRequest = new System.Windows.Forms.CheckBox();
            this.button_CycRequest = new System.Windows.Forms.Button();
            this.TableLayoutPanelMain.SuspendLayout();
            this.tabControl_OpUnit.SuspendLayout();
            this.tabCOB.SuspendLayout();
            this.tableLayoutPanel_COB.SuspendLayout();
            this.tabECOB.SuspendLayout();
            this.tableLayoutPanel_ECOB.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabDTPF.SuspendLayout();
            this.tableLayoutPanel_DigTypePlate.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel_Buttons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCyclicTime)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // TableLayoutPanelMain
            // 
            this.TableLayoutPanelMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TableLayoutPanelMain.ColumnCount = 1;
            this.TableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanelMain.Controls.Add(this.tabControl_OpUnit, 0, 1);
            this.TableLayoutPanelMain.Controls.Add(this.groupBox1, 0, 0);
            this.TableLayoutPanelMain.Location = new System.Drawing.Point(0, -1);
            this.TableLayoutPanelMain.Name = "TableLayoutPanelMain";
            this.TableLayoutPanelMain.RowCount = 2;
            this.TableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15.75985F));
            this.TableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 84.24015F));
            this.TableLayoutPanelMain.Size = new System.Drawing.Size(384, 533);
            this.TableLayoutPanelMain.TabIndex = 2;
            this.TableLayoutPanelMain.TabStop = true;
            // 
            // tabControl_OpUnit
            // 
            this.tabControl_OpUnit.Controls.Add(this.tabCOB);
            this.tabControl_OpUnit.Controls.Add(this.tabECOB);
            this.tabControl_OpUnit.Controls.Add(this.tabDTPF);
            this.tabControl_OpUnit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_OpUnit.Location = new System.Drawing.Point(3, 87);
            this.tabControl_OpUnit.Name = "tabControl_OpUnit";
            this.tabControl_OpUnit.SelectedIndex = 0;
            this.tabControl_OpUnit.Size = new System.Drawing.Size(378, 443);
            this.tabControl_OpUnit.TabIndex = 0;
            // 
            // tabCOB
            // 
            this.tabCOB.Controls.Add(this.tableLayoutPanel_COB);
            this.tabCOB.Location = new System.Drawing.Point(4, 22);
            this.tabCOB.Name = "tabCOB";
            this.tabCOB.Padding = new System.Windows.Forms.Padding(3);
            this.tabCOB.Size = new System.Drawing.Size(370, 417);
            this.tabCOB.TabIndex = 1;
            this.tabCOB.Text = "COB";
            this.tabCOB.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel_COB
            // 
            this.tableLayoutPanel_COB.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel_COB.ColumnCount = 3;
            this.tableLayoutPanel_COB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel_COB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel_COB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel_COB.Controls.Add(this.buttonS1, 0, 1);
            this.tableLayoutPanel_COB.Controls.Add(this.progressBarPoti, 0, 2);
            this.tableLayoutPanel_COB.Controls.Add(this.buttonS2, 0, 3);
            this.tableLayoutPanel_COB.Controls.Add(this.buttonS3, 0, 4);
            this.tableLayoutPanel_COB.Controls.Add(this.buttonS4, 0, 5);
            this.tableLayoutPanel_COB.Controls.Add(this.buttonS5, 0, 6);
            this.tableLayoutPanel_COB.Controls.Add(this.comboBox_CobLsMode, 1, 1);
            this.tableLayoutPanel_COB.Controls.Add(this.comboBox_CobLsColor, 2, 1);
            this.tableLayoutPanel_COB.Controls.Add(this.labelPotiValue, 1, 2);
            this.tableLayoutPanel_COB.Controls.Add(this.labelLightSwitchMode, 1, 0);
            this.tableLayoutPanel_COB.Controls.Add(this.labelLightSwitchColor, 2, 0);
            this.tableLayoutPanel_COB.Controls.Add(this.labelS4, 1, 5);
            this.tableLayoutPanel_COB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_COB.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel_COB.Name = "tableLayoutPanel_COB";
            this.tableLayoutPanel_COB.RowCount = 8;
            this.tableLayoutPanel_COB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_COB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_COB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_COB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_COB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_COB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_COB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_COB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_COB.Size = new System.Drawing.Size(364, 411);
            this.tableLayoutPanel_COB.TabIndex = 0;
            // 
            // buttonS1
            // 
            this.buttonS1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.buttonS1.Enabled = false;
            this.buttonS1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonS1.Location = new System.Drawing.Point(23, 54);
            this.buttonS1.Name = "buttonS1";
            this.buttonS1.Size = new System.Drawing.Size(75, 45);
            this.buttonS1.TabIndex = 0;
            this.buttonS1.Text = "S1";
            this.buttonS1.UseVisualStyleBackColor = true;
            // 
            // progressBarPoti
            // 
            this.progressBarPoti.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBarPoti.Location = new System.Drawing.Point(3, 117);
            this.progressBarPoti.Name = "progressBarPoti";
            this.progressBarPoti.Size = new System.Drawing.Size(115, 20);
            this.progressBarPoti.Step = 1;
            this.progressBarPoti.TabIndex = 1;
            this.progressBarPoti.Value = 50;
            // 
            // buttonS2
            // 
            this.buttonS2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.buttonS2.Enabled = false;
            this.buttonS2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonS2.Location = new System.Drawing.Point(23, 156);
            this.buttonS2.Name = "buttonS2";
            this.buttonS2.Size = new System.Drawing.Size(75, 45);
            this.buttonS2.TabIndex = 0;
            this.buttonS2.Text = "S2";
            this.buttonS2.UseVisualStyleBackColor = true;
            // 
            // buttonS3
            // 
            this.buttonS3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.buttonS3.Enabled = false;
            this.buttonS3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonS3.Location = new System.Drawing.Point(23, 207);
            this.buttonS3.Name = "buttonS3";
            this.buttonS3.Size = new System.Drawing.Size(75, 45);
            this.buttonS3.TabIndex = 0;
            this.buttonS3.Text = "S3";
            this.buttonS3.UseVisualStyleBackColor = true;
            // 
            // buttonS4
            // 
            this.buttonS4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.buttonS4.Enabled = false;
            this.buttonS4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonS4.Location = new System.Drawing.Point(23, 258);
            this.buttonS4.Name = "buttonS4";
            this.buttonS4.Size = new System.Drawing.Size(75, 45);
            this.buttonS4.TabIndex = 0;
            this.buttonS4.Text = "S4";
            this.buttonS4.UseVisualStyleBackColor = true;
            // 
            // buttonS5
            // 
            this.buttonS5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.buttonS5.Enabled = false;
            this.buttonS5.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonS5.Location = new System.Drawing.Point(23, 309);
            this.buttonS5.Name = "buttonS5";
            this.buttonS5.Size = new System.Drawing.Size(75, 45);
            this.buttonS5.TabIndex = 0;
            this.buttonS5.Text = "S5";
            this.buttonS5.UseVisualStyleBackColor = true;
            // 
            // comboBox_CobLsMode
            // 
            this.comboBox_CobLsMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_CobLsMode.FormattingEnabled = true;
            this.comboBox_CobLsMode.Location = new System.Drawing.Point(124, 66);
            this.comboBox_CobLsMode.Name = "comboBox_CobLsMode";
            this.comboBox_CobLsMode.Size = new System.Drawing.Size(115, 21);
            this.comboBox_CobLsMode.TabIndex = 2;
            // 
            // comboBox_CobLsColor
            // 
            this.comboBox_CobLsColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_CobLsColor.FormattingEnabled = true;
            this.comboBox_CobLsColor.Location = new System.Drawing.Point(245, 66);
            this.comboBox_CobLsColor.Name = "comboBox_CobLsColor";
            this.comboBox_CobLsColor.Size = new System.Drawing.Size(116, 21);
            this.comboBox_CobLsColor.TabIndex = 2;
            // 
            // labelPotiValue
            // 
            this.labelPotiValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPotiValue.AutoSize = true;
            this.labelPotiValue.Location = new System.Drawing.Point(124, 121);
            this.labelPotiValue.Name = "labelPotiValue";
            this.labelPotiValue.Size = new System.Drawing.Size(115, 13);
            this.labelPotiValue.TabIndex = 3;
            this.labelPotiValue.Text = "Poti-Value:";
            // 
            // labelLightSwitchMode
            // 
            this.labelLightSwitchMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLightSwitchMode.AutoSize = true;
            this.labelLightSwitchMode.Location = new System.Drawing.Point(124, 19);
            this.labelLightSwitchMode.Name = "labelLightSwitchMode";
            this.labelLightSwitchMode.Size = new System.Drawing.Size(115, 13);
            this.labelLightSwitchMode.TabIndex = 3;
            this.labelLightSwitchMode.Text = "LightSwitch Mode:";
            // 
            // labelLightSwitchColor
            // 
            this.labelLightSwitchColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLightSwitchColor.AutoSize = true;
            this.labelLightSwitchColor.Location = new System.Drawing.Point(245, 19);
            this.labelLightSwitchColor.Name = "labelLightSwitchColor";
            this.labelLightSwitchColor.Size = new System.Drawing.Size(116, 13);
            this.labelLightSwitchColor.TabIndex = 3;
            this.labelLightSwitchColor.Text = "LightSwitch Color:";
            // 
            // labelS4
            // 
            this.labelS4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelS4.AutoSize = true;
            this.labelS4.Location = new System.Drawing.Point(124, 274);
            this.labelS4.Name = "labelS4";
            this.labelS4.Size = new System.Drawing.Size(115, 13);
            this.labelS4.TabIndex = 4;
            this.labelS4.Text = "S4 Info";
            // 
            // tabECOB
            // 
            this.tabECOB.Controls.Add(this.tableLayoutPanel_ECOB);
            this.tabECOB.Location = new System.Drawing.Point(4, 22);
            this.tabECOB.Name = "tabECOB";
            this.tabECOB.Padding = new System.Windows.Forms.Padding(3);
            this.tabECOB.Size = new System.Drawing.Size(370, 417);
            this.tabECOB.TabIndex = 2;
            this.tabECOB.Text = "ECOB";
            this.tabECOB.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel_ECOB
            // 
            this.tableLayoutPanel_ECOB.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel_ECOB.ColumnCount = 5;
            this.tableLayoutPanel_ECOB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12F));
            this.tableLayoutPanel_ECOB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12F));
            this.tableLayoutPanel_ECOB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11.81319F));
            this.tableLayoutPanel_ECOB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 31.86813F));
            this.tableLayoutPanel_ECOB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32F));
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES1, 0, 3);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_EcobLsColor, 4, 1);
            this.tableLayoutPanel_ECOB.Controls.Add(this.label3, 4, 0);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_EcobLsMode, 3, 1);
            this.tableLayoutPanel_ECOB.Controls.Add(this.label2, 3, 0);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES18, 1, 1);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES2, 2, 3);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES13, 1, 5);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES14, 0, 6);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES15, 1, 6);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES16, 2, 6);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES17, 1, 7);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES3, 0, 8);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES5, 0, 9);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES7, 0, 10);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES9, 0, 11);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES11, 0, 12);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES12, 2, 12);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES10, 2, 11);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES8, 2, 10);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES6, 2, 9);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonES4, 2, 8);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonX11, 0, 14);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonX10, 0, 13);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonX12, 2, 14);
            this.tableLayoutPanel_ECOB.Controls.Add(this.buttonX13, 2, 13);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed1, 3, 3);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed2, 4, 3);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed3, 3, 8);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed5, 3, 9);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed7, 3, 10);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed9, 3, 11);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed11, 3, 12);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed12, 4, 12);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed10, 4, 11);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed8, 4, 10);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed6, 4, 9);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed4, 4, 8);
            this.tableLayoutPanel_ECOB.Controls.Add(this.checkBox_X3, 4, 13);
            this.tableLayoutPanel_ECOB.Controls.Add(this.checkBox_X2, 4, 14);
            this.tableLayoutPanel_ECOB.Controls.Add(this.checkBox_X4, 3, 13);
            this.tableLayoutPanel_ECOB.Controls.Add(this.checkBox_X5, 3, 14);
            this.tableLayoutPanel_ECOB.Controls.Add(this.label1, 3, 2);
            this.tableLayoutPanel_ECOB.Controls.Add(this.comboBox_KeyLed0, 4, 2);
            this.tableLayoutPanel_ECOB.Controls.Add(this.checkBox_OutAll, 4, 6);
            this.tableLayoutPanel_ECOB.Controls.Add(this.groupBox2, 0, 4);
            this.tableLayoutPanel_ECOB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_ECOB.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel_ECOB.Name = "tableLayoutPanel_ECOB";
            this.tableLayoutPanel_ECOB.RowCount = 15;
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 19.26441F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.766828F));
            this.tableLayoutPanel_ECOB.Size = new System.Drawing.Size(364, 411);
            this.tableLayoutPanel_ECOB.TabIndex = 1;
            // 
            // buttonES1
            // 
            this.buttonES1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES1.Enabled = false;
            this.buttonES1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES1.Location = new System.Drawing.Point(3, 72);
            this.buttonES1.Name = "buttonES1";
            this.buttonES1.Size = new System.Drawing.Size(37, 17);
            this.buttonES1.TabIndex = 0;
            this.buttonES1.Text = "S1";
            this.buttonES1.UseVisualStyleBackColor = true;
            // 
            // comboBox_EcobLsColor
            // 
            this.comboBox_EcobLsColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_EcobLsColor.FormattingEnabled = true;
            this.comboBox_EcobLsColor.Location = new System.Drawing.Point(248, 26);
            this.comboBox_EcobLsColor.Name = "comboBox_EcobLsColor";
            this.comboBox_EcobLsColor.Size = new System.Drawing.Size(113, 21);
            this.comboBox_EcobLsColor.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(248, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "LightSwitch Color:";
            // 
            // comboBox_EcobLsMode
            // 
            this.comboBox_EcobLsMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_EcobLsMode.FormattingEnabled = true;
            this.comboBox_EcobLsMode.Location = new System.Drawing.Point(132, 26);
            this.comboBox_EcobLsMode.Name = "comboBox_EcobLsMode";
            this.comboBox_EcobLsMode.Size = new System.Drawing.Size(110, 21);
            this.comboBox_EcobLsMode.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(132, 5);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(110, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "LightSwitch Mode:";
            // 
            // buttonES18
            // 
            this.buttonES18.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES18.Enabled = false;
            this.buttonES18.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES18.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES18.Location = new System.Drawing.Point(46, 26);
            this.buttonES18.Name = "buttonES18";
            this.buttonES18.Size = new System.Drawing.Size(37, 17);
            this.buttonES18.TabIndex = 0;
            this.buttonES18.Text = "S18";
            this.buttonES18.UseVisualStyleBackColor = true;
            // 
            // buttonES2
            // 
            this.buttonES2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES2.Enabled = false;
            this.buttonES2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES2.Location = new System.Drawing.Point(89, 72);
            this.buttonES2.Name = "buttonES2";
            this.buttonES2.Size = new System.Drawing.Size(37, 17);
            this.buttonES2.TabIndex = 0;
            this.buttonES2.Text = "S2";
            this.buttonES2.UseVisualStyleBackColor = true;
            // 
            // buttonES13
            // 
            this.buttonES13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES13.Enabled = false;
            this.buttonES13.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES13.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES13.Location = new System.Drawing.Point(46, 174);
            this.buttonES13.Name = "buttonES13";
            this.buttonES13.Size = new System.Drawing.Size(37, 17);
            this.buttonES13.TabIndex = 0;
            this.buttonES13.Text = "S13";
            this.buttonES13.UseVisualStyleBackColor = true;
            // 
            // buttonES14
            // 
            this.buttonES14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES14.Enabled = false;
            this.buttonES14.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES14.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES14.Location = new System.Drawing.Point(3, 197);
            this.buttonES14.Name = "buttonES14";
            this.buttonES14.Size = new System.Drawing.Size(37, 17);
            this.buttonES14.TabIndex = 0;
            this.buttonES14.Text = "S14";
            this.buttonES14.UseVisualStyleBackColor = true;
            // 
            // buttonES15
            // 
            this.buttonES15.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonES15.Enabled = false;
            this.buttonES15.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES15.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonES15.Location = new System.Drawing.Point(46, 197);
            this.buttonES15.Name = "buttonES15";
            this.buttonES15.Size = new System.Drawing.Size(37, 17);
            this.buttonES15.TabIndex = 0;
            this.buttonES15.Text = "S15";
            this.buttonES15.UseVisualStyleBackColor = true;
            // 
            // buttonES16
            // 
            this.buttonES16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES16.Enabled = false;
            this.buttonES16.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES16.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES16.Location = new System.Drawing.Point(89, 197);
            this.buttonES16.Name = "buttonES16";
            this.buttonES16.Size = new System.Drawing.Size(37, 17);
            this.buttonES16.TabIndex = 0;
            this.buttonES16.Text = "S16";
            this.buttonES16.UseVisualStyleBackColor = true;
            // 
            // buttonES17
            // 
            this.buttonES17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES17.Enabled = false;
            this.buttonES17.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES17.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES17.Location = new System.Drawing.Point(46, 220);
            this.buttonES17.Name = "buttonES17";
            this.buttonES17.Size = new System.Drawing.Size(37, 17);
            this.buttonES17.TabIndex = 0;
            this.buttonES17.Text = "S17";
            this.buttonES17.UseVisualStyleBackColor = true;
            // 
            // buttonES3
            // 
            this.buttonES3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES3.Enabled = false;
            this.buttonES3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES3.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES3.Location = new System.Drawing.Point(3, 243);
            this.buttonES3.Name = "buttonES3";
            this.buttonES3.Size = new System.Drawing.Size(37, 17);
            this.buttonES3.TabIndex = 0;
            this.buttonES3.Text = "S3";
            this.buttonES3.UseVisualStyleBackColor = true;
            // 
            // buttonES5
            // 
            this.buttonES5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES5.Enabled = false;
            this.buttonES5.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES5.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES5.Location = new System.Drawing.Point(3, 266);
            this.buttonES5.Name = "buttonES5";
            this.buttonES5.Size = new System.Drawing.Size(37, 17);
            this.buttonES5.TabIndex = 0;
            this.buttonES5.Text = "S5";
            this.buttonES5.UseVisualStyleBackColor = true;
            // 
            // buttonES7
            // 
            this.buttonES7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES7.Enabled = false;
            this.buttonES7.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES7.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES7.Location = new System.Drawing.Point(3, 289);
            this.buttonES7.Name = "buttonES7";
            this.buttonES7.Size = new System.Drawing.Size(37, 17);
            this.buttonES7.TabIndex = 0;
            this.buttonES7.Text = "S7";
            this.buttonES7.UseVisualStyleBackColor = true;
            // 
            // buttonES9
            // 
            this.buttonES9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES9.Enabled = false;
            this.buttonES9.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES9.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES9.Location = new System.Drawing.Point(3, 312);
            this.buttonES9.Name = "buttonES9";
            this.buttonES9.Size = new System.Drawing.Size(37, 17);
            this.buttonES9.TabIndex = 0;
            this.buttonES9.Text = "S9";
            this.buttonES9.UseVisualStyleBackColor = true;
            // 
            // buttonES11
            // 
            this.buttonES11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES11.Enabled = false;
            this.buttonES11.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES11.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES11.Location = new System.Drawing.Point(3, 335);
            this.buttonES11.Name = "buttonES11";
            this.buttonES11.Size = new System.Drawing.Size(37, 17);
            this.buttonES11.TabIndex = 0;
            this.buttonES11.Text = "S11";
            this.buttonES11.UseVisualStyleBackColor = true;
            // 
            // buttonES12
            // 
            this.buttonES12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES12.Enabled = false;
            this.buttonES12.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES12.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES12.Location = new System.Drawing.Point(89, 335);
            this.buttonES12.Name = "buttonES12";
            this.buttonES12.Size = new System.Drawing.Size(37, 17);
            this.buttonES12.TabIndex = 0;
            this.buttonES12.Text = "S12";
            this.buttonES12.UseVisualStyleBackColor = true;
            // 
            // buttonES10
            // 
            this.buttonES10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES10.Enabled = false;
            this.buttonES10.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES10.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES10.Location = new System.Drawing.Point(89, 312);
            this.buttonES10.Name = "buttonES10";
            this.buttonES10.Size = new System.Drawing.Size(37, 17);
            this.buttonES10.TabIndex = 0;
            this.buttonES10.Text = "S10";
            this.buttonES10.UseVisualStyleBackColor = true;
            // 
            // buttonES8
            // 
            this.buttonES8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES8.Enabled = false;
            this.buttonES8.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES8.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES8.Location = new System.Drawing.Point(89, 289);
            this.buttonES8.Name = "buttonES8";
            this.buttonES8.Size = new System.Drawing.Size(37, 17);
            this.buttonES8.TabIndex = 0;
            this.buttonES8.Text = "S8";
            this.buttonES8.UseVisualStyleBackColor = true;
            // 
            // buttonES6
            // 
            this.buttonES6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES6.Enabled = false;
            this.buttonES6.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES6.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES6.Location = new System.Drawing.Point(89, 266);
            this.buttonES6.Name = "buttonES6";
            this.buttonES6.Size = new System.Drawing.Size(37, 17);
            this.buttonES6.TabIndex = 0;
            this.buttonES6.Text = "S6";
            this.buttonES6.UseVisualStyleBackColor = true;
            // 
            // buttonES4
            // 
            this.buttonES4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonES4.Enabled = false;
            this.buttonES4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonES4.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonES4.Location = new System.Drawing.Point(89, 243);
            this.buttonES4.Name = "buttonES4";
            this.buttonES4.Size = new System.Drawing.Size(37, 17);
            this.buttonES4.TabIndex = 0;
            this.buttonES4.Text = "S4";
            this.buttonES4.UseVisualStyleBackColor = true;
            // 
            // buttonX11
            // 
            this.buttonX11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonX11.Enabled = false;
            this.buttonX11.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonX11.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonX11.Location = new System.Drawing.Point(3, 381);
            this.buttonX11.Name = "buttonX11";
            this.buttonX11.Size = new System.Drawing.Size(37, 27);
            this.buttonX11.TabIndex = 0;
            this.buttonX11.Text = "X11";
            this.buttonX11.UseVisualStyleBackColor = true;
            // 
            // buttonX10
            // 
            this.buttonX10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonX10.Enabled = false;
            this.buttonX10.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonX10.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonX10.Location = new System.Drawing.Point(3, 358);
            this.buttonX10.Name = "buttonX10";
            this.buttonX10.Size = new System.Drawing.Size(37, 17);
            this.buttonX10.TabIndex = 0;
            this.buttonX10.Text = "X10";
            this.buttonX10.UseVisualStyleBackColor = true;
            // 
            // buttonX12
            // 
            this.buttonX12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonX12.Enabled = false;
            this.buttonX12.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonX12.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonX12.Location = new System.Drawing.Point(89, 381);
            this.buttonX12.Name = "buttonX12";
            this.buttonX12.Size = new System.Drawing.Size(37, 27);
            this.buttonX12.TabIndex = 0;
            this.buttonX12.Text = "X12";
            this.buttonX12.UseVisualStyleBackColor = true;
            // 
            // buttonX13
            // 
            this.buttonX13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonX13.Enabled = false;
            this.buttonX13.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonX13.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.buttonX13.Location = new System.Drawing.Point(89, 358);
            this.buttonX13.Name = "buttonX13";
            this.buttonX13.Size = new System.Drawing.Size(37, 17);
            this.buttonX13.TabIndex = 0;
            this.buttonX13.Text = "X13";
            this.buttonX13.UseVisualStyleBackColor = true;
            // 
            // comboBox_KeyLed1
            // 
            this.comboBox_KeyLed1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed1.FormattingEnabled = true;
            this.comboBox_KeyLed1.Location = new System.Drawing.Point(132, 72);
            this.comboBox_KeyLed1.Name = "comboBox_KeyLed1";
            this.comboBox_KeyLed1.Size = new System.Drawing.Size(110, 21);
            this.comboBox_KeyLed1.TabIndex = 2;
            this.comboBox_KeyLed1.Tag = "1";
            // 
            // comboBox_KeyLed2
            // 
            this.comboBox_KeyLed2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed2.FormattingEnabled = true;
            this.comboBox_KeyLed2.Location = new System.Drawing.Point(248, 72);
            this.comboBox_KeyLed2.Name = "comboBox_KeyLed2";
            this.comboBox_KeyLed2.Size = new System.Drawing.Size(113, 21);
            this.comboBox_KeyLed2.TabIndex = 2;
            this.comboBox_KeyLed2.Tag = "2";
            // 
            // comboBox_KeyLed3
            // 
            this.comboBox_KeyLed3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed3.FormattingEnabled = true;
            this.comboBox_KeyLed3.Location = new System.Drawing.Point(132, 243);
            this.comboBox_KeyLed3.Name = "comboBox_KeyLed3";
            this.comboBox_KeyLed3.Size = new System.Drawing.Size(110, 21);
            this.comboBox_KeyLed3.TabIndex = 2;
            this.comboBox_KeyLed3.Tag = "3";
            // 
            // comboBox_KeyLed5
            // 
            this.comboBox_KeyLed5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed5.FormattingEnabled = true;
            this.comboBox_KeyLed5.Location = new System.Drawing.Point(132, 266);
            this.comboBox_KeyLed5.Name = "comboBox_KeyLed5";
            this.comboBox_KeyLed5.Size = new System.Drawing.Size(110, 21);
            this.comboBox_KeyLed5.TabIndex = 2;
            this.comboBox_KeyLed5.Tag = "5";
            // 
            // comboBox_KeyLed7
            // 
            this.comboBox_KeyLed7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed7.FormattingEnabled = true;
            this.comboBox_KeyLed7.Location = new System.Drawing.Point(132, 289);
            this.comboBox_KeyLed7.Name = "comboBox_KeyLed7";
            this.comboBox_KeyLed7.Size = new System.Drawing.Size(110, 21);
            this.comboBox_KeyLed7.TabIndex = 2;
            this.comboBox_KeyLed7.Tag = "7";
            // 
            // comboBox_KeyLed9
            // 
            this.comboBox_KeyLed9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed9.FormattingEnabled = true;
            this.comboBox_KeyLed9.Location = new System.Drawing.Point(132, 312);
            this.comboBox_KeyLed9.Name = "comboBox_KeyLed9";
            this.comboBox_KeyLed9.Size = new System.Drawing.Size(110, 21);
            this.comboBox_KeyLed9.TabIndex = 2;
            this.comboBox_KeyLed9.Tag = "9";
            // 
            // comboBox_KeyLed11
            // 
            this.comboBox_KeyLed11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed11.FormattingEnabled = true;
            this.comboBox_KeyLed11.Location = new System.Drawing.Point(132, 335);
            this.comboBox_KeyLed11.Name = "comboBox_KeyLed11";
            this.comboBox_KeyLed11.Size = new System.Drawing.Size(110, 21);
            this.comboBox_KeyLed11.TabIndex = 2;
            this.comboBox_KeyLed11.Tag = "11";
            // 
            // comboBox_KeyLed12
            // 
            this.comboBox_KeyLed12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed12.FormattingEnabled = true;
            this.comboBox_KeyLed12.Location = new System.Drawing.Point(248, 335);
            this.comboBox_KeyLed12.Name = "comboBox_KeyLed12";
            this.comboBox_KeyLed12.Size = new System.Drawing.Size(113, 21);
            this.comboBox_KeyLed12.TabIndex = 2;
            this.comboBox_KeyLed12.Tag = "12";
            // 
            // comboBox_KeyLed10
            // 
            this.comboBox_KeyLed10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed10.FormattingEnabled = true;
            this.comboBox_KeyLed10.Location = new System.Drawing.Point(248, 312);
            this.comboBox_KeyLed10.Name = "comboBox_KeyLed10";
            this.comboBox_KeyLed10.Size = new System.Drawing.Size(113, 21);
            this.comboBox_KeyLed10.TabIndex = 2;
            this.comboBox_KeyLed10.Tag = "10";
            // 
            // comboBox_KeyLed8
            // 
            this.comboBox_KeyLed8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed8.FormattingEnabled = true;
            this.comboBox_KeyLed8.Location = new System.Drawing.Point(248, 289);
            this.comboBox_KeyLed8.Name = "comboBox_KeyLed8";
            this.comboBox_KeyLed8.Size = new System.Drawing.Size(113, 21);
            this.comboBox_KeyLed8.TabIndex = 2;
            this.comboBox_KeyLed8.Tag = "8";
            // 
            // comboBox_KeyLed6
            // 
            this.comboBox_KeyLed6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed6.FormattingEnabled = true;
            this.comboBox_KeyLed6.Location = new System.Drawing.Point(248, 266);
            this.comboBox_KeyLed6.Name = "comboBox_KeyLed6";
            this.comboBox_KeyLed6.Size = new System.Drawing.Size(113, 21);
            this.comboBox_KeyLed6.TabIndex = 2;
            this.comboBox_KeyLed6.Tag = "6";
            // 
            // comboBox_KeyLed4
            // 
            this.comboBox_KeyLed4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed4.FormattingEnabled = true;
            this.comboBox_KeyLed4.Location = new System.Drawing.Point(248, 243);
            this.comboBox_KeyLed4.Name = "comboBox_KeyLed4";
            this.comboBox_KeyLed4.Size = new System.Drawing.Size(113, 21);
            this.comboBox_KeyLed4.TabIndex = 2;
            this.comboBox_KeyLed4.Tag = "4";
            // 
            // checkBox_X3
            // 
            this.checkBox_X3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.checkBox_X3.AutoSize = true;
            this.checkBox_X3.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_X3.Location = new System.Drawing.Point(272, 358);
            this.checkBox_X3.Name = "checkBox_X3";
            this.checkBox_X3.Size = new System.Drawing.Size(65, 17);
            this.checkBox_X3.TabIndex = 6;
            this.checkBox_X3.Tag = "2";
            this.checkBox_X3.Text = "OUT X3";
            this.checkBox_X3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_X3.UseVisualStyleBackColor = true;
            // 
            // checkBox_X2
            // 
            this.checkBox_X2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.checkBox_X2.AutoSize = true;
            this.checkBox_X2.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_X2.Location = new System.Drawing.Point(272, 381);
            this.checkBox_X2.Name = "checkBox_X2";
            this.checkBox_X2.Size = new System.Drawing.Size(65, 27);
            this.checkBox_X2.TabIndex = 6;
            this.checkBox_X2.Tag = "1";
            this.checkBox_X2.Text = "OUT X2";
            this.checkBox_X2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_X2.UseVisualStyleBackColor = true;
            // 
            // checkBox_X4
            // 
            this.checkBox_X4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.checkBox_X4.AutoSize = true;
            this.checkBox_X4.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_X4.Location = new System.Drawing.Point(154, 358);
            this.checkBox_X4.Name = "checkBox_X4";
            this.checkBox_X4.Size = new System.Drawing.Size(65, 17);
            this.checkBox_X4.TabIndex = 6;
            this.checkBox_X4.Tag = "3";
            this.checkBox_X4.Text = "OUT X4";
            this.checkBox_X4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_X4.UseVisualStyleBackColor = true;
            // 
            // checkBox_X5
            // 
            this.checkBox_X5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.checkBox_X5.AutoSize = true;
            this.checkBox_X5.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_X5.Location = new System.Drawing.Point(154, 381);
            this.checkBox_X5.Name = "checkBox_X5";
            this.checkBox_X5.Size = new System.Drawing.Size(65, 27);
            this.checkBox_X5.TabIndex = 6;
            this.checkBox_X5.Tag = "4";
            this.checkBox_X5.Text = "OUT X5";
            this.checkBox_X5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_X5.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(171, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "All Key-LEDs:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBox_KeyLed0
            // 
            this.comboBox_KeyLed0.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_KeyLed0.FormattingEnabled = true;
            this.comboBox_KeyLed0.Location = new System.Drawing.Point(248, 49);
            this.comboBox_KeyLed0.Name = "comboBox_KeyLed0";
            this.comboBox_KeyLed0.Size = new System.Drawing.Size(113, 21);
            this.comboBox_KeyLed0.TabIndex = 2;
            this.comboBox_KeyLed0.Tag = "0";
            // 
            // checkBox_OutAll
            // 
            this.checkBox_OutAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.checkBox_OutAll.AutoSize = true;
            this.checkBox_OutAll.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_OutAll.Location = new System.Drawing.Point(269, 197);
            this.checkBox_OutAll.Name = "checkBox_OutAll";
            this.checkBox_OutAll.Size = new System.Drawing.Size(71, 17);
            this.checkBox_OutAll.TabIndex = 6;
            this.checkBox_OutAll.Tag = "0";
            this.checkBox_OutAll.Text = "OUT ALL";
            this.checkBox_OutAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_OutAll.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel_ECOB.SetColumnSpan(this.groupBox2, 5);
            this.groupBox2.Controls.Add(this.tableLayoutPanel1);
            this.groupBox2.Location = new System.Drawing.Point(2, 94);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(1, 1, 1, 2);
            this.groupBox2.Size = new System.Drawing.Size(360, 75);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "LC-Display";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.55556F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32.22222F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32.22222F));
            this.tableLayoutPanel1.Controls.Add(this.buttonLcd1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonLcd2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonLcd1_2, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.checkBox_LcdBacklight, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.textBoxLcd1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxLcd2, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(1, 14);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(358, 59);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // buttonLcd1
            // 
            this.buttonLcd1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLcd1.Location = new System.Drawing.Point(130, 4);
            this.buttonLcd1.Name = "buttonLcd1";
            this.buttonLcd1.Size = new System.Drawing.Size(109, 20);
            this.buttonLcd1.TabIndex = 7;
            this.buttonLcd1.Tag = "0";
            this.buttonLcd1.Text = "Set Line 1";
            this.buttonLcd1.UseVisualStyleBackColor = true;
            this.buttonLcd1.Click += new System.EventHandler(this.button_LcdSend_Click);
            // 
            // buttonLcd2
            // 
            this.buttonLcd2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLcd2.Location = new System.Drawing.Point(130, 34);
            this.buttonLcd2.Name = "buttonLcd2";
            this.buttonLcd2.Size = new System.Drawing.Size(109, 20);
            this.buttonLcd2.TabIndex = 8;
            this.buttonLcd2.Tag = "1";
            this.buttonLcd2.Text = "Set Line 2";
            this.buttonLcd2.UseVisualStyleBackColor = true;
            this.buttonLcd2.Click += new System.EventHandler(this.button_LcdSend_Click);
            // 
            // buttonLcd1_2
            // 
            this.buttonLcd1_2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLcd1_2.Location = new System.Drawing.Point(245, 4);
            this.buttonLcd1_2.Name = "buttonLcd1_2";
            this.buttonLcd1_2.Size = new System.Drawing.Size(110, 20);
            this.buttonLcd1_2.TabIndex = 7;
            this.buttonLcd1_2.Tag = "2";
            this.buttonLcd1_2.Text = "Set Line 1+2";
            this.buttonLcd1_2.UseVisualStyleBackColor = true;
            this.buttonLcd1_2.Click += new System.EventHandler(this.button_LcdSend_Click);
            // 
            // checkBox_LcdBacklight
            // 
            this.checkBox_LcdBacklight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.checkBox_LcdBacklight.AutoSize = true;
            this.checkBox_LcdBacklight.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_LcdBacklight.Location = new System.Drawing.Point(253, 32);
            this.checkBox_LcdBacklight.Name = "checkBox_LcdBacklight";
            this.checkBox_LcdBacklight.Size = new System.Drawing.Size(94, 24);
            this.checkBox_LcdBacklight.TabIndex = 6;
            this.checkBox_LcdBacklight.Tag = "";
            this.checkBox_LcdBacklight.Text = "LCD Backlight";
            this.checkBox_LcdBacklight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_LcdBacklight.UseVisualStyleBackColor = true;
            this.checkBox_LcdBacklight.CheckedChanged += new System.EventHandler(this.checkBox_LcdBacklight_CheckedChanged);
            // 
            // textBoxLcd1
            // 
            this.textBoxLcd1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLcd1.Location = new System.Drawing.Point(3, 4);
            this.textBoxLcd1.MaxLength = 16;
            this.textBoxLcd1.Name = "textBoxLcd1";
            this.textBoxLcd1.Size = new System.Drawing.Size(121, 20);
            this.textBoxLcd1.TabIndex = 4;
            // 
            // textBoxLcd2
            // 
            this.textBoxLcd2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLcd2.Location = new System.Drawing.Point(3, 34);
            this.textBoxLcd2.MaxLength = 16;
            this.textBoxLcd2.Name = "textBoxLcd2";
            this.textBoxLcd2.Size = new System.Drawing.Size(121, 20);
            this.textBoxLcd2.TabIndex = 4;
            // 
            // tabDTPF
            // 
            this.tabDTPF.Controls.Add(this.tableLayoutPanel_DigTypePlate);
            this.tabDTPF.Location = new System.Drawing.Point(4, 22);
            this.tabDTPF.Name = "tabDTPF";
            this.tabDTPF.Padding = new System.Windows.Forms.Padding(3);
            this.tabDTPF.Size = new System.Drawing.Size(370, 417);
            this.tabDTPF.TabIndex = 0;
            this.tabDTPF.Text = "DigitalTypePlate";
            this.tabDTPF.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel_DigTypePlate
            // 
            this.tableLayoutPanel_DigTypePlate.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel_DigTypePlate.ColumnCount = 3;
            this.tableLayoutPanel_DigTypePlate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.tableLayoutPanel_DigTypePlate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel_DigTypePlate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.buttonDTPF_All, 0, 0);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.labelDTPF_CompType, 1, 1);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.labelDTPF_CompSerial, 1, 2);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.labelDTPF_HwVersion, 1, 3);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.labelDTPF_FwVersion, 1, 4);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.labelDTPF_BtlVersion, 1, 5);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.labelDTPF_CheckDate, 1, 6);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.labelDTPF_CheckTime, 1, 7);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.buttonDTPF_CompType, 0, 1);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.buttonDTPF_CompSerial, 0, 2);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.buttonDTPF_HwVersion, 0, 3);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.buttonDTPF_FwVersion, 0, 4);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.buttonDTPF_BtlVersion, 0, 5);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.buttonDTPF_CheckDate, 0, 6);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.buttonDTPF_CheckTime, 0, 7);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.button_SetCheckDate, 2, 6);
            this.tableLayoutPanel_DigTypePlate.Controls.Add(this.button_SetCheckTime, 2, 7);
            this.tableLayoutPanel_DigTypePlate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_DigTypePlate.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel_DigTypePlate.Name = "tableLayoutPanel_DigTypePlate";
            this.tableLayoutPanel_DigTypePlate.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel_DigTypePlate.RowCount = 8;
            this.tableLayoutPanel_DigTypePlate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_DigTypePlate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_DigTypePlate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_DigTypePlate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_DigTypePlate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_DigTypePlate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_DigTypePlate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_DigTypePlate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanel_DigTypePlate.Size = new System.Drawing.Size(364, 411);
            this.tableLayoutPanel_DigTypePlate.TabIndex = 0;
            // 
            // buttonDTPF_All
            // 
            this.buttonDTPF_All.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonDTPF_All.Location = new System.Drawing.Point(7, 7);
            this.buttonDTPF_All.Name = "buttonDTPF_All";
            this.buttonDTPF_All.Size = new System.Drawing.Size(154, 44);
            this.buttonDTPF_All.TabIndex = 0;
            this.buttonDTPF_All.Tag = "0";
            this.buttonDTPF_All.Text = "Request All Fields";
            this.buttonDTPF_All.UseVisualStyleBackColor = true;
            this.buttonDTPF_All.Click += new System.EventHandler(this.buttonDTPF_Click);
            // 
            // labelDTPF_CompType
            // 
            this.labelDTPF_CompType.AutoSize = true;
            this.labelDTPF_CompType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDTPF_CompType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDTPF_CompType.Location = new System.Drawing.Point(168, 58);
            this.labelDTPF_CompType.Margin = new System.Windows.Forms.Padding(4);
            this.labelDTPF_CompType.Name = "labelDTPF_CompType";
            this.labelDTPF_CompType.Size = new System.Drawing.Size(134, 42);
            this.labelDTPF_CompType.TabIndex = 1;
            this.labelDTPF_CompType.Text = "label1";
            this.labelDTPF_CompType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDTPF_CompSerial
            // 
            this.labelDTPF_CompSerial.AutoSize = true;
            this.labelDTPF_CompSerial.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDTPF_CompSerial.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDTPF_CompSerial.Location = new System.Drawing.Point(168, 108);
            this.labelDTPF_CompSerial.Margin = new System.Windows.Forms.Padding(4);
            this.labelDTPF_CompSerial.Name = "labelDTPF_CompSerial";
            this.labelDTPF_CompSerial.Size = new System.Drawing.Size(134, 42);
            this.labelDTPF_CompSerial.TabIndex = 1;
            this.labelDTPF_CompSerial.Text = "label1";
            this.labelDTPF_CompSerial.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDTPF_HwVersion
            // 
            this.labelDTPF_HwVersion.AutoSize = true;
            this.labelDTPF_HwVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDTPF_HwVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDTPF_HwVersion.Location = new System.Drawing.Point(168, 158);
            this.labelDTPF_HwVersion.Margin = new System.Windows.Forms.Padding(4);
            this.labelDTPF_HwVersion.Name = "labelDTPF_HwVersion";
            this.labelDTPF_HwVersion.Size = new System.Drawing.Size(134, 42);
            this.labelDTPF_HwVersion.TabIndex = 1;
            this.labelDTPF_HwVersion.Text = "label1";
            this.labelDTPF_HwVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDTPF_FwVersion
            // 
            this.labelDTPF_FwVersion.AutoSize = true;
            this.labelDTPF_FwVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDTPF_FwVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDTPF_FwVersion.Location = new System.Drawing.Point(168, 208);
            this.labelDTPF_FwVersion.Margin = new System.Windows.Forms.Padding(4);
            this.labelDTPF_FwVersion.Name = "labelDTPF_FwVersion";
            this.labelDTPF_FwVersion.Size = new System.Drawing.Size(134, 42);
            this.labelDTPF_FwVersion.TabIndex = 1;
            this.labelDTPF_FwVersion.Text = "label1";
            this.labelDTPF_FwVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDTPF_BtlVersion
            // 
            this.labelDTPF_BtlVersion.AutoSize = true;
            this.labelDTPF_BtlVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDTPF_BtlVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDTPF_BtlVersion.Location = new System.Drawing.Point(168, 258);
            this.labelDTPF_BtlVersion.Margin = new System.Windows.Forms.Padding(4);
            this.labelDTPF_BtlVersion.Name = "labelDTPF_BtlVersion";
            this.labelDTPF_BtlVersion.Size = new System.Drawing.Size(134, 42);
            this.labelDTPF_BtlVersion.TabIndex = 1;
            this.labelDTPF_BtlVersion.Text = "label1";
            this.labelDTPF_BtlVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDTPF_CheckDate
            // 
            this.labelDTPF_CheckDate.AutoSize = true;
            this.labelDTPF_CheckDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDTPF_CheckDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDTPF_CheckDate.Location = new System.Drawing.Point(168, 308);
            this.labelDTPF_CheckDate.Margin = new System.Windows.Forms.Padding(4);
            this.labelDTPF_CheckDate.Name = "labelDTPF_CheckDate";
            this.labelDTPF_CheckDate.Size = new System.Drawing.Size(134, 42);
            this.labelDTPF_CheckDate.TabIndex = 1;
            this.labelDTPF_CheckDate.Text = "label1";
            this.labelDTPF_CheckDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDTPF_CheckTime
            // 
            this.labelDTPF_CheckTime.AutoSize = true;
            this.labelDTPF_CheckTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDTPF_CheckTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDTPF_CheckTime.Location = new System.Drawing.Point(168, 358);
            this.labelDTPF_CheckTime.Margin = new System.Windows.Forms.Padding(4);
            this.labelDTPF_CheckTime.Name = "labelDTPF_CheckTime";
            this.labelDTPF_CheckTime.Size = new System.Drawing.Size(134, 45);
            this.labelDTPF_CheckTime.TabIndex = 1;
            this.labelDTPF_CheckTime.Text = "label1";
            this.labelDTPF_CheckTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonDTPF_CompType
            // 
            this.buttonDTPF_CompType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonDTPF_CompType.Location = new System.Drawing.Point(7, 57);
            this.buttonDTPF_CompType.Name = "buttonDTPF_CompType";
            this.buttonDTPF_CompType.Size = new System.Drawing.Size(154, 44);
            this.buttonDTPF_CompType.TabIndex = 0;
            this.buttonDTPF_CompType.Tag = "1";
            this.buttonDTPF_CompType.Text = "Request Component Type";
            this.buttonDTPF_CompType.UseVisualStyleBackColor = true;
            this.buttonDTPF_CompType.Click += new System.EventHandler(this.buttonDTPF_Click);
            // 
            // buttonDTPF_CompSerial
            // 
            this.buttonDTPF_CompSerial.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonDTPF_CompSerial.Location = new System.Drawing.Point(7, 107);
            this.buttonDTPF_CompSerial.Name = "buttonDTPF_CompSerial";
            this.buttonDTPF_CompSerial.Size = new System.Drawing.Size(154, 44);
            this.buttonDTPF_CompSerial.TabIndex = 0;
            this.buttonDTPF_CompSerial.Tag = "2";
            this.buttonDTPF_CompSerial.Text = "Request Component Serial";
            this.buttonDTPF_CompSerial.UseVisualStyleBackColor = true;
            this.buttonDTPF_CompSerial.Click += new System.EventHandler(this.buttonDTPF_Click);
            // 
            // buttonDTPF_HwVersion
            // 
            this.buttonDTPF_HwVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonDTPF_HwVersion.Location = new System.Drawing.Point(7, 157);
            this.buttonDTPF_HwVersion.Name = "buttonDTPF_HwVersion";
            this.buttonDTPF_HwVersion.Size = new System.Drawing.Size(154, 44);
            this.buttonDTPF_HwVersion.TabIndex = 0;
            this.buttonDTPF_HwVersion.Tag = "3";
            this.buttonDTPF_HwVersion.Text = "Request Hardware Version";
            this.buttonDTPF_HwVersion.UseVisualStyleBackColor = true;
            this.buttonDTPF_HwVersion.Click += new System.EventHandler(this.buttonDTPF_Click);
            // 
            // buttonDTPF_FwVersion
            // 
            this.buttonDTPF_FwVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonDTPF_FwVersion.Location = new System.Drawing.Point(7, 207);
            this.buttonDTPF_FwVersion.Name = "buttonDTPF_FwVersion";
            this.buttonDTPF_FwVersion.Size = new System.Drawing.Size(154, 44);
            this.buttonDTPF_FwVersion.TabIndex = 0;
            this.buttonDTPF_FwVersion.Tag = "4";
            this.buttonDTPF_FwVersion.Text = "Request Firmware Version";
            this.buttonDTPF_FwVersion.UseVisualStyleBackColor = true;
            this.buttonDTPF_FwVersion.Click += new System.EventHandler(this.buttonDTPF_Click);
            // 
            // buttonDTPF_BtlVersion
            // 
            this.buttonDTPF_BtlVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonDTPF_BtlVersion.Location = new System.Drawing.Point(7, 257);
            this.buttonDTPF_BtlVersion.Name = "buttonDTPF_BtlVersion";
            this.buttonDTPF_BtlVersion.Size = new System.Drawing.Size(154, 44);
            this.buttonDTPF_BtlVersion.TabIndex = 0;
            this.buttonDTPF_BtlVersion.Tag = "5";
            this.buttonDTPF_BtlVersion.Text = "Request Bootloader Version";
            this.buttonDTPF_BtlVersion.UseVisualStyleBackColor = true;
            this.buttonDTPF_BtlVersion.Click += new System.EventHandler(this.buttonDTPF_Click);
            // 
            // buttonDTPF_CheckDate
            // 
            this.buttonDTPF_CheckDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonDTPF_CheckDate.Location = new System.Drawing.Point(7, 307);
            this.buttonDTPF_CheckDate.Name = "buttonDTPF_CheckDate";
            this.buttonDTPF_CheckDate.Size = new System.Drawing.Size(154, 44);
            this.buttonDTPF_CheckDate.TabIndex = 0;
            this.buttonDTPF_CheckDate.Tag = "6";
            this.buttonDTPF_CheckDate.Text = "Request Check Date";
            this.buttonDTPF_CheckDate.UseVisualStyleBackColor = true;
            this.buttonDTPF_CheckDate.Click += new System.EventHandler(this.buttonDTPF_Click);
            // 
            // buttonDTPF_CheckTime
            // 
            this.buttonDTPF_CheckTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonDTPF_CheckTime.Location = new System.Drawing.Point(7, 357);
            this.buttonDTPF_CheckTime.Name = "buttonDTPF_CheckTime";
            this.buttonDTPF_CheckTime.Size = new System.Drawing.Size(154, 47);
            this.buttonDTPF_CheckTime.TabIndex = 0;
            this.buttonDTPF_CheckTime.Tag = "7";
            this.buttonDTPF_CheckTime.Text = "Request Check Time";
            this.buttonDTPF_CheckTime.UseVisualStyleBackColor = true;
            this.buttonDTPF_CheckTime.Click += new System.EventHandler(this.buttonDTPF_Click);
            // 
            // button_SetCheckDate
            // 
            this.button_SetCheckDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_SetCheckDate.Location = new System.Drawing.Point(309, 307);
            this.button_SetCheckDate.Name = "button_SetCheckDate";
            this.button_SetCheckDate.Size = new System.Drawing.Size(48, 44);
            this.button_SetCheckDate.TabIndex = 2;
            this.button_SetCheckDate.Text = "SET";
            this.button_SetCheckDate.UseVisualStyleBackColor = true;
            this.button_SetCheckDate.Click += new System.EventHandler(this.buttonSetCheckDate_Click);
            // 
            // button_SetCheckTime
            // 
            this.button_SetCheckTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_SetCheckTime.Location = new System.Drawing.Point(309, 357);
            this.button_SetCheckTime.Name = "button_SetCheckTime";
            this.button_SetCheckTime.Size = new System.Drawing.Size(48, 47);
            this.button_SetCheckTime.TabIndex = 2;
            this.button_SetCheckTime.Text = "SET";
            this.button_SetCheckTime.UseVisualStyleBackColor = true;
            this.button_SetCheckTime.Click += new System.EventHandler(this.buttonSetCheckTime_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel_Buttons);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 0, 4, 8);
            this.groupBox1.Size = new System.Drawing.Size(378, 78);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel_Buttons
            // 
            this.tableLayoutPanel_Buttons.ColumnCount = 3;
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 43.36043F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36.58537F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20.0542F));
            this.tableLayoutPanel_Buttons.Controls.Add(this.labelOpUnit, 0, 0);
            this.tableLayoutPanel_Buttons.Controls.Add(this.numericUpDownCyclicTime, 2, 0);
            this.tableLayoutPanel_Buttons.Controls.Add(this.labelCyclicTime, 1, 0);
            this.tableLayoutPanel_Buttons.Controls.Add(this.button_RequestType, 0, 1);
            this.tableLayoutPanel_Buttons.Controls.Add(this.checkBox_CyclicRequest, 1, 1);
            this.tableLayoutPanel_Buttons.Controls.Add(this.button_CycRequest, 2, 1);
            this.tableLayoutPanel_Buttons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_Buttons.Location = new System.Drawing.Point(4, 13);
            this.tableLayoutPanel_Buttons.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_Buttons.Name = "tableLayoutPanel_Buttons";
            this.tableLayoutPanel_Buttons.RowCount = 2;
            this.tableLayoutPanel_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_Buttons.Size = new System.Drawing.Size(370, 57);
            this.tableLayoutPanel_Buttons.TabIndex = 5;
            // 
            // labelOpUnit
            // 
            this.labelOpUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelOpUnit.AutoSize = true;
            this.labelOpUnit.Location = new System.Drawing.Point(3, 7);
            this.labelOpUnit.Name = "labelOpUnit";
            this.labelOpUnit.Size = new System.Drawing.Size(154, 13);
            this.labelOpUnit.TabIndex = 0;
            this.labelOpUnit.Text = "?";
            // 
            // numericUpDownCyclicTime
            // 
            this.numericUpDownCyclicTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownCyclicTime.Increment = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownCyclicTime.Location = new System.Drawing.Point(298, 4);
            this.numericUpDownCyclicTime.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.numericUpDownCyclicTime.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownCyclicTime.Name = "numericUpDownCyclicTime";
            this.numericUpDownCyclicTime.Size = new System.Drawing.Size(69, 20);
            this.numericUpDownCyclicTime.TabIndex = 1;
            this.numericUpDownCyclicTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownCyclicTime.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownCyclicTime.ValueChanged += new System.EventHandler(this.numericUpDownCyclicTime_ValueChanged);
            // 
            // labelCyclicTime
            // 
            this.labelCyclicTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCyclicTime.AutoSize = true;
            this.labelCyclicTime.Location = new System.Drawing.Point(163, 7);
            this.labelCyclicTime.Name = "labelCyclicTime";
            this.labelCyclicTime.Size = new System.Drawing.Size(129, 13);
            this.labelCyclicTime.TabIndex = 2;
            this.labelCyclicTime.Text = "Cyclic Request Time [ms]";
            this.labelCyclicTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // button_RequestType
            // 
            this.button_RequestType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.button_RequestType.Location = new System.Drawing.Point(3, 31);
            this.button_RequestType.Name = "button_RequestType";
            this.button_RequestType.Size = new System.Drawing.Size(154, 23);
            this.button_RequestType.TabIndex = 3;
            this.button_RequestType.Text = "Request OpUnit Type";
            this.button_RequestType.UseVisualStyleBackColor = true;
            this.button_RequestType.Click += new System.EventHandler(this.button_RequestType_Click);
            // 
            // button_CycRequest
            // 
            this.button_CycRequest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.button_CycRequest.Name = "button_CycRequest";
            this.button_CycRequest.Text = "Single Cyclic Request";
            this.button_CycRequest.UseVisualStyleBackColor = true;
            this.button_CycRequest.Click += new System.EventHandler(this.button_CycRequest_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelProgress,
            this.toolStripStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 535);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(384, 26);
            this.statusStrip1.TabIndex = 4;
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
            // opUnitTimer
            // 
            this.opUnitTimer.Tick += new System.EventHandler(this.opUnitTimer_Tick);
            // 
            // checkBox_CyclicRequest
            // 
            this.checkBox_CyclicRequest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_CyclicRequest.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBox_CyclicRequest.AutoSize = true;
            this.tableLayoutPanel_Buttons.SetColumnSpan(this.checkBox_CyclicRequest, 1);
            this.checkBox_CyclicRequest.Location = new System.Drawing.Point(163, 31);
            this.checkBox_CyclicRequest.Name = "checkBox_CyclicRequest";
            this.checkBox_CyclicRequest.Size = new System.Drawing.Size(204, 23);
            this.checkBox_CyclicRequest.TabIndex = 4;
            this.checkBox_CyclicRequest.Text = "checkBox cycRequest";
            this.checkBox_CyclicRequest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_CyclicRequest.UseVisualStyleBackColor = true;
            this.checkBox_CyclicRequest.CheckedChanged += new System.EventHandler(this.checkBox_CyclicRequest_CheckedChanged);
            // 
            // Form_OperationUnit_PD32
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 561);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.TableLayoutPanelMain);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(400, 600);
            this.MinimumSize = new System.Drawing.Size(400, 600);
            this.Name = "Form_OperationUnit_PD32";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "[COM x: n] SP00000";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_OperationUnit_PD32_FormClosing);
            this.Shown += new System.EventHandler(this.Form_OperationUnit_PD32_Shown);
            this.TableLayoutPanelMain.ResumeLayout(false);
            this.tabControl_OpUnit.ResumeLayout(false);
            this.tabCOB.ResumeLayout(false);
            this.tableLayoutPanel_COB.ResumeLayout(false);
            this.tableLayoutPanel_COB.PerformLayout();
            this.tabECOB.ResumeLayout(false);
            this.tableLayoutPanel_ECOB.ResumeLayout(false);
            this.tableLayoutPanel_ECOB.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tabDTPF.ResumeLayout(false);
            this.tableLayoutPanel_DigTypePlate.ResumeLayout(false);
            this.tableLayoutPanel_DigTypePlate.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel_Buttons.ResumeLayout(false);
            this.tableLayoutPanel_Buttons.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCyclicTime)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TableLayoutPanel TableLayoutPanelMain;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Buttons;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.Timer opUnitTimer;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelProgress;
        private System.Windows.Forms.TabControl tabControl_OpUnit;
        private System.Windows.Forms.TabPage tabDTPF;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_DigTypePlate;
        private System.Windows.Forms.Button buttonDTPF_All;
        private System.Windows.Forms.Label labelDTPF_CompType;
        private System.Windows.Forms.Label labelDTPF_CompSerial;
        private System.Windows.Forms.Label labelDTPF_HwVersion;
        private System.Windows.Forms.Label labelDTPF_FwVersion;
        private System.Windows.Forms.Label labelDTPF_BtlVersion;
        private System.Windows.Forms.Label labelDTPF_CheckDate;
        private System.Windows.Forms.Label labelDTPF_CheckTime;
        private System.Windows.Forms.Button buttonDTPF_CompType;
        private System.Windows.Forms.Button buttonDTPF_CompSerial;
        private System.Windows.Forms.Button buttonDTPF_HwVersion;
        private System.Windows.Forms.Button buttonDTPF_FwVersion;
        private System.Windows.Forms.Button buttonDTPF_BtlVersion;
        private System.Windows.Forms.Button buttonDTPF_CheckDate;
        private System.Windows.Forms.Button buttonDTPF_CheckTime;
        private System.Windows.Forms.TabPage tabCOB;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_COB;
        private System.Windows.Forms.Button buttonS1;
        private System.Windows.Forms.ProgressBar progressBarPoti;
        private System.Windows.Forms.Button buttonS2;
        private System.Windows.Forms.Button buttonS3;
        private System.Windows.Forms.Button buttonS4;
        private System.Windows.Forms.Button buttonS5;
        private System.Windows.Forms.ComboBox comboBox_CobLsMode;
        private System.Windows.Forms.ComboBox comboBox_CobLsColor;
        private System.Windows.Forms.Label labelOpUnit;
        private System.Windows.Forms.NumericUpDown numericUpDownCyclicTime;
        private System.Windows.Forms.Label labelCyclicTime;
        private System.Windows.Forms.Label labelPotiValue;
        private System.Windows.Forms.Label labelLightSwitchMode;
        private System.Windows.Forms.Label labelLightSwitchColor;
        private System.Windows.Forms.Label labelS4;
        private System.Windows.Forms.Button button_SetCheckDate;
        private System.Windows.Forms.Button button_SetCheckTime;
        private System.Windows.Forms.TabPage tabECOB;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_ECOB;
        private System.Windows.Forms.Button buttonES18;
        private System.Windows.Forms.Button buttonES1;
        private System.Windows.Forms.Button buttonES13;
        private System.Windows.Forms.ComboBox comboBox_EcobLsColor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBox_EcobLsMode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonES2;
        private System.Windows.Forms.Button buttonES14;
        private System.Windows.Forms.Button buttonES15;
        private System.Windows.Forms.Button buttonES16;
        private System.Windows.Forms.Button buttonES17;
        private System.Windows.Forms.Button buttonES3;
        private System.Windows.Forms.Button buttonES5;
        private System.Windows.Forms.Button buttonES7;
        private System.Windows.Forms.Button buttonES9;
        private System.Windows.Forms.Button buttonES11;
        private System.Windows.Forms.Button buttonES12;
        private System.Windows.Forms.Button buttonES10;
        private System.Windows.Forms.Button buttonES8;
        private System.Windows.Forms.Button buttonES6;
        private System.Windows.Forms.Button buttonES4;
        private System.Windows.Forms.Button buttonX10;
        private System.Windows.Forms.Button buttonX12;
        private System.Windows.Forms.Button buttonX11;
        private System.Windows.Forms.Button buttonX13;
        private System.Windows.Forms.TextBox textBoxLcd1;
        private System.Windows.Forms.TextBox textBoxLcd2;
        private System.Windows.Forms.ComboBox comboBox_KeyLed1;
        private System.Windows.Forms.ComboBox comboBox_KeyLed2;
        private System.Windows.Forms.ComboBox comboBox_KeyLed0;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox_KeyLed3;
        private System.Windows.Forms.ComboBox comboBox_KeyLed5;
        private System.Windows.Forms.ComboBox comboBox_KeyLed7;
        private System.Windows.Forms.ComboBox comboBox_KeyLed9;
        private System.Windows.Forms.ComboBox comboBox_KeyLed11;
        private System.Windows.Forms.ComboBox comboBox_KeyLed12;
        private System.Windows.Forms.ComboBox comboBox_KeyLed10;
        private System.Windows.Forms.ComboBox comboBox_KeyLed8;
        private System.Windows.Forms.ComboBox comboBox_KeyLed6;
        private System.Windows.Forms.ComboBox comboBox_KeyLed4;
        private System.Windows.Forms.CheckBox checkBox_X3;
        private System.Windows.Forms.CheckBox checkBox_X2;
        private System.Windows.Forms.CheckBox checkBox_X4;
        private System.Windows.Forms.CheckBox checkBox_X5;
        private System.Windows.Forms.CheckBox checkBox_OutAll;
        private System.Windows.Forms.CheckBox checkBox_LcdBacklight;
        private System.Windows.Forms.Button buttonLcd1;
        private System.Windows.Forms.Button buttonLcd1_2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button buttonLcd2;
        private System.Windows.Forms.Button button_RequestType;
        private System.Windows.Forms.Button button_CycRequest;
        private System.Windows.Forms.CheckBox checkBox_CyclicRequest;
    }
}
