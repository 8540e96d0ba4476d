namespace CYBERA
{
    partial class Form_NetX90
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
            this.StmTimer = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpBox_CyclicData = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_CycData = new System.Windows.Forms.TableLayoutPanel();
            this.textBox_PlcControl = new System.Windows.Forms.TextBox();
            this.textBox_DevControl = new System.Windows.Forms.TextBox();
            this.label_PlcControl = new System.Windows.Forms.Label();
            this.label_DevControl = new System.Windows.Forms.Label();
            this.label_PLC = new System.Windows.Forms.Label();
            this.label_Device = new System.Windows.Forms.Label();
            this.label_rawPlcData = new System.Windows.Forms.Label();
            this.label_rawDeviceData = new System.Windows.Forms.Label();
            this.button_Send = new System.Windows.Forms.Button();
            this.textBox_PlcSetValue = new System.Windows.Forms.TextBox();
            this.label_PlcData0SetValue = new System.Windows.Forms.Label();
            this.textBox_DevActCurrent = new System.Windows.Forms.TextBox();
            this.label_DevActCurrent = new System.Windows.Forms.Label();
            this.label_DevActVibration = new System.Windows.Forms.Label();
            this.textBox_DevActVibration = new System.Windows.Forms.TextBox();
            this.textBox_DevParAdr = new System.Windows.Forms.TextBox();
            this.label_DevParAdr = new System.Windows.Forms.Label();
            this.label_DevParValue = new System.Windows.Forms.Label();
            this.textBox_DevParValue = new System.Windows.Forms.TextBox();
            this.textBox_PlcParValue = new System.Windows.Forms.TextBox();
            this.label_PlcData1ParValue = new System.Windows.Forms.Label();
            this.textBox_PlcParAdr = new System.Windows.Forms.TextBox();
            this.label_PlcData0ParAdr = new System.Windows.Forms.Label();
            this.groupBox_Settings = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBox_ConnectNetX = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBox_ConnectDevice = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_ModeSelection = new System.Windows.Forms.ComboBox();
            this.comboBox_ComDevice = new System.Windows.Forms.ComboBox();
            this.comboBox_ComNetx = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBox_DeviceSelection = new System.Windows.Forms.ComboBox();
            this.label_ActiveMode = new System.Windows.Forms.Label();
            this.label_DevStatus = new System.Windows.Forms.Label();
            this.textBox_DevMode = new System.Windows.Forms.TextBox();
            this.label_DevMode = new System.Windows.Forms.Label();
            this.label_PlcMode = new System.Windows.Forms.Label();
            this.textBox_PlcMode = new System.Windows.Forms.TextBox();
            this.checkedListBox_DevMode = new System.Windows.Forms.CheckedListBox();
            this.comboBox_DevStatusByte = new System.Windows.Forms.ComboBox();
            this.checkedListBox_PlcMode = new System.Windows.Forms.CheckedListBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.grpBox_CyclicData.SuspendLayout();
            this.tableLayoutPanel_CycData.SuspendLayout();
            this.groupBox_Settings.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // StmTimer
            // 
            this.StmTimer.Enabled = true;
            this.StmTimer.Interval = 50;
            this.StmTimer.Tick += new System.EventHandler(this.StmTimer_Tick);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.grpBox_CyclicData, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox_Settings, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.01933F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 66.98067F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(723, 517);
            this.tableLayoutPanel1.TabIndex = 11;
            // 
            // grpBox_CyclicData
            // 
            this.grpBox_CyclicData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpBox_CyclicData.Controls.Add(this.tableLayoutPanel_CycData);
            this.grpBox_CyclicData.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpBox_CyclicData.Location = new System.Drawing.Point(3, 180);
            this.grpBox_CyclicData.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.grpBox_CyclicData.Name = "grpBox_CyclicData";
            this.grpBox_CyclicData.Size = new System.Drawing.Size(717, 327);
            this.grpBox_CyclicData.TabIndex = 12;
            this.grpBox_CyclicData.TabStop = false;
            this.grpBox_CyclicData.Text = "Cyclic Data";
            // 
            // tableLayoutPanel_CycData
            // 
            this.tableLayoutPanel_CycData.ColumnCount = 4;
            this.tableLayoutPanel_CycData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel_CycData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel_CycData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel_CycData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel_CycData.Controls.Add(this.textBox_PlcControl, 1, 1);
            this.tableLayoutPanel_CycData.Controls.Add(this.textBox_DevControl, 3, 1);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_PlcControl, 0, 1);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_DevControl, 2, 1);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_PLC, 0, 0);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_Device, 2, 0);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_rawPlcData, 1, 0);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_rawDeviceData, 3, 0);
            this.tableLayoutPanel_CycData.Controls.Add(this.button_Send, 0, 8);
            this.tableLayoutPanel_CycData.Controls.Add(this.textBox_PlcSetValue, 1, 2);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_PlcData0SetValue, 0, 2);
            this.tableLayoutPanel_CycData.Controls.Add(this.textBox_DevActCurrent, 3, 2);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_DevActCurrent, 2, 2);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_DevActVibration, 2, 3);
            this.tableLayoutPanel_CycData.Controls.Add(this.textBox_DevActVibration, 3, 3);
            this.tableLayoutPanel_CycData.Controls.Add(this.textBox_DevParAdr, 3, 4);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_DevParAdr, 2, 4);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_DevParValue, 2, 5);
            this.tableLayoutPanel_CycData.Controls.Add(this.textBox_DevParValue, 3, 5);
            this.tableLayoutPanel_CycData.Controls.Add(this.textBox_PlcParValue, 1, 5);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_PlcData1ParValue, 0, 5);
            this.tableLayoutPanel_CycData.Controls.Add(this.textBox_PlcParAdr, 1, 4);
            this.tableLayoutPanel_CycData.Controls.Add(this.label_PlcData0ParAdr, 0, 4);
            this.tableLayoutPanel_CycData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_CycData.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel_CycData.Name = "tableLayoutPanel_CycData";
            this.tableLayoutPanel_CycData.RowCount = 9;
            this.tableLayoutPanel_CycData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.tableLayoutPanel_CycData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.tableLayoutPanel_CycData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.tableLayoutPanel_CycData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.tableLayoutPanel_CycData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.tableLayoutPanel_CycData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.tableLayoutPanel_CycData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.tableLayoutPanel_CycData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.tableLayoutPanel_CycData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 28F));
            this.tableLayoutPanel_CycData.Size = new System.Drawing.Size(711, 308);
            this.tableLayoutPanel_CycData.TabIndex = 0;
            // 
            // textBox_PlcControl
            // 
            this.textBox_PlcControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_PlcControl.Location = new System.Drawing.Point(109, 30);
            this.textBox_PlcControl.Name = "textBox_PlcControl";
            this.textBox_PlcControl.Size = new System.Drawing.Size(242, 20);
            this.textBox_PlcControl.TabIndex = 1;
            // 
            // textBox_DevControl
            // 
            this.textBox_DevControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DevControl.Location = new System.Drawing.Point(463, 30);
            this.textBox_DevControl.Name = "textBox_DevControl";
            this.textBox_DevControl.Size = new System.Drawing.Size(245, 20);
            this.textBox_DevControl.TabIndex = 1;
            // 
            // label_PlcControl
            // 
            this.label_PlcControl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_PlcControl.AutoSize = true;
            this.label_PlcControl.Location = new System.Drawing.Point(3, 34);
            this.label_PlcControl.Name = "label_PlcControl";
            this.label_PlcControl.Size = new System.Drawing.Size(43, 13);
            this.label_PlcControl.TabIndex = 2;
            this.label_PlcControl.Text = "Control:";
            this.label_PlcControl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_DevControl
            // 
            this.label_DevControl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_DevControl.AutoSize = true;
            this.label_DevControl.Location = new System.Drawing.Point(357, 34);
            this.label_DevControl.Name = "label_DevControl";
            this.label_DevControl.Size = new System.Drawing.Size(43, 13);
            this.label_DevControl.TabIndex = 2;
            this.label_DevControl.Text = "Control:";
            this.label_DevControl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_PLC
            // 
            this.label_PLC.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_PLC.AutoSize = true;
            this.label_PLC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_PLC.Location = new System.Drawing.Point(3, 0);
            this.label_PLC.Name = "label_PLC";
            this.label_PLC.Size = new System.Drawing.Size(81, 26);
            this.label_PLC.TabIndex = 2;
            this.label_PLC.Text = "Raw Data from PLC:";
            this.label_PLC.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_Device
            // 
            this.label_Device.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_Device.AutoSize = true;
            this.label_Device.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Device.Location = new System.Drawing.Point(357, 0);
            this.label_Device.Name = "label_Device";
            this.label_Device.Size = new System.Drawing.Size(81, 26);
            this.label_Device.TabIndex = 2;
            this.label_Device.Text = "Raw Data from DEVICE:";
            this.label_Device.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_rawPlcData
            // 
            this.label_rawPlcData.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_rawPlcData.AutoSize = true;
            this.label_rawPlcData.Location = new System.Drawing.Point(109, 7);
            this.label_rawPlcData.Name = "label_rawPlcData";
            this.label_rawPlcData.Size = new System.Drawing.Size(62, 13);
            this.label_rawPlcData.TabIndex = 3;
            this.label_rawPlcData.Text = "rawPlcData";
            this.label_rawPlcData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_rawDeviceData
            // 
            this.label_rawDeviceData.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_rawDeviceData.AutoSize = true;
            this.label_rawDeviceData.Location = new System.Drawing.Point(463, 7);
            this.label_rawDeviceData.Name = "label_rawDeviceData";
            this.label_rawDeviceData.Size = new System.Drawing.Size(81, 13);
            this.label_rawDeviceData.TabIndex = 3;
            this.label_rawDeviceData.Text = "rawDeviceData";
            this.label_rawDeviceData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button_Send
            // 
            this.button_Send.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_Send.Location = new System.Drawing.Point(3, 219);
            this.button_Send.Name = "button_Send";
            this.button_Send.Size = new System.Drawing.Size(100, 86);
            this.button_Send.TabIndex = 4;
            this.button_Send.Text = "Send";
            this.button_Send.UseVisualStyleBackColor = true;
            this.button_Send.Click += new System.EventHandler(this.button_Send_Click);
            // 
            // textBox_PlcSetValue
            // 
            this.textBox_PlcSetValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_PlcSetValue.Location = new System.Drawing.Point(109, 57);
            this.textBox_PlcSetValue.Name = "textBox_PlcSetValue";
            this.textBox_PlcSetValue.Size = new System.Drawing.Size(242, 20);
            this.textBox_PlcSetValue.TabIndex = 1;
            this.textBox_PlcSetValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label_PlcData0SetValue
            // 
            this.label_PlcData0SetValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_PlcData0SetValue.AutoSize = true;
            this.label_PlcData0SetValue.Location = new System.Drawing.Point(3, 61);
            this.label_PlcData0SetValue.Name = "label_PlcData0SetValue";
            this.label_PlcData0SetValue.Size = new System.Drawing.Size(56, 13);
            this.label_PlcData0SetValue.TabIndex = 2;
            this.label_PlcData0SetValue.Text = "Set Value:";
            this.label_PlcData0SetValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_DevActCurrent
            // 
            this.textBox_DevActCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DevActCurrent.Location = new System.Drawing.Point(463, 57);
            this.textBox_DevActCurrent.Name = "textBox_DevActCurrent";
            this.textBox_DevActCurrent.Size = new System.Drawing.Size(245, 20);
            this.textBox_DevActCurrent.TabIndex = 1;
            this.textBox_DevActCurrent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label_DevActCurrent
            // 
            this.label_DevActCurrent.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_DevActCurrent.AutoSize = true;
            this.label_DevActCurrent.Location = new System.Drawing.Point(357, 61);
            this.label_DevActCurrent.Name = "label_DevActCurrent";
            this.label_DevActCurrent.Size = new System.Drawing.Size(77, 13);
            this.label_DevActCurrent.TabIndex = 2;
            this.label_DevActCurrent.Text = "Actual Current:";
            this.label_DevActCurrent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_DevActVibration
            // 
            this.label_DevActVibration.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_DevActVibration.AutoSize = true;
            this.label_DevActVibration.Location = new System.Drawing.Point(357, 88);
            this.label_DevActVibration.Name = "label_DevActVibration";
            this.label_DevActVibration.Size = new System.Drawing.Size(84, 13);
            this.label_DevActVibration.TabIndex = 2;
            this.label_DevActVibration.Text = "Actual Vibration:";
            this.label_DevActVibration.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_DevActVibration
            // 
            this.textBox_DevActVibration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DevActVibration.Location = new System.Drawing.Point(463, 84);
            this.textBox_DevActVibration.Name = "textBox_DevActVibration";
            this.textBox_DevActVibration.Size = new System.Drawing.Size(245, 20);
            this.textBox_DevActVibration.TabIndex = 1;
            this.textBox_DevActVibration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBox_DevParAdr
            // 
            this.textBox_DevParAdr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DevParAdr.Location = new System.Drawing.Point(463, 111);
            this.textBox_DevParAdr.Name = "textBox_DevParAdr";
            this.textBox_DevParAdr.Size = new System.Drawing.Size(245, 20);
            this.textBox_DevParAdr.TabIndex = 1;
            this.textBox_DevParAdr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label_DevParAdr
            // 
            this.label_DevParAdr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_DevParAdr.AutoSize = true;
            this.label_DevParAdr.Location = new System.Drawing.Point(357, 115);
            this.label_DevParAdr.Name = "label_DevParAdr";
            this.label_DevParAdr.Size = new System.Drawing.Size(99, 13);
            this.label_DevParAdr.TabIndex = 2;
            this.label_DevParAdr.Text = "Parameter Address:";
            this.label_DevParAdr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_DevParValue
            // 
            this.label_DevParValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_DevParValue.AutoSize = true;
            this.label_DevParValue.Location = new System.Drawing.Point(357, 142);
            this.label_DevParValue.Name = "label_DevParValue";
            this.label_DevParValue.Size = new System.Drawing.Size(88, 13);
            this.label_DevParValue.TabIndex = 2;
            this.label_DevParValue.Text = "Parameter Value:";
            this.label_DevParValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_DevParValue
            // 
            this.textBox_DevParValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DevParValue.Location = new System.Drawing.Point(463, 138);
            this.textBox_DevParValue.Name = "textBox_DevParValue";
            this.textBox_DevParValue.Size = new System.Drawing.Size(245, 20);
            this.textBox_DevParValue.TabIndex = 1;
            this.textBox_DevParValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBox_PlcParValue
            // 
            this.textBox_PlcParValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_PlcParValue.Location = new System.Drawing.Point(109, 138);
            this.textBox_PlcParValue.Name = "textBox_PlcParValue";
            this.textBox_PlcParValue.Size = new System.Drawing.Size(242, 20);
            this.textBox_PlcParValue.TabIndex = 1;
            this.textBox_PlcParValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label_PlcData1ParValue
            // 
            this.label_PlcData1ParValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_PlcData1ParValue.AutoSize = true;
            this.label_PlcData1ParValue.Location = new System.Drawing.Point(3, 142);
            this.label_PlcData1ParValue.Name = "label_PlcData1ParValue";
            this.label_PlcData1ParValue.Size = new System.Drawing.Size(88, 13);
            this.label_PlcData1ParValue.TabIndex = 2;
            this.label_PlcData1ParValue.Text = "Parameter Value:";
            this.label_PlcData1ParValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_PlcParAdr
            // 
            this.textBox_PlcParAdr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_PlcParAdr.Location = new System.Drawing.Point(109, 111);
            this.textBox_PlcParAdr.Name = "textBox_PlcParAdr";
            this.textBox_PlcParAdr.Size = new System.Drawing.Size(242, 20);
            this.textBox_PlcParAdr.TabIndex = 1;
            this.textBox_PlcParAdr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label_PlcData0ParAdr
            // 
            this.label_PlcData0ParAdr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label_PlcData0ParAdr.AutoSize = true;
            this.label_PlcData0ParAdr.Location = new System.Drawing.Point(3, 115);
            this.label_PlcData0ParAdr.Name = "label_PlcData0ParAdr";
            this.label_PlcData0ParAdr.Size = new System.Drawing.Size(100, 13);
            this.label_PlcData0ParAdr.TabIndex = 2;
            this.label_PlcData0ParAdr.Text = "Parameter Address:";
            this.label_PlcData0ParAdr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox_Settings
            // 
            this.groupBox_Settings.Controls.Add(this.tableLayoutPanel3);
            this.groupBox_Settings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_Settings.Location = new System.Drawing.Point(3, 3);
            this.groupBox_Settings.Name = "groupBox_Settings";
            this.groupBox_Settings.Size = new System.Drawing.Size(717, 164);
            this.groupBox_Settings.TabIndex = 18;
            this.groupBox_Settings.TabStop = false;
            this.groupBox_Settings.Text = "Settings";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 4;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 13.29602F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 19.50132F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.77404F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.42863F));
            this.tableLayoutPanel3.Controls.Add(this.label3, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.checkBox_ConnectNetX, 2, 2);
            this.tableLayoutPanel3.Controls.Add(this.label2, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.checkBox_ConnectDevice, 2, 3);
            this.tableLayoutPanel3.Controls.Add(this.label1, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.comboBox_ModeSelection, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.comboBox_ComDevice, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.comboBox_ComNetx, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.comboBox_DeviceSelection, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.label_ActiveMode, 3, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 4;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(711, 145);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 36);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(37, 36);
            this.label3.TabIndex = 10;
            this.label3.Text = "Mode:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_ConnectNetX
            // 
            this.checkBox_ConnectNetX.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_ConnectNetX.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBox_ConnectNetX.AutoSize = true;
            this.checkBox_ConnectNetX.Location = new System.Drawing.Point(235, 75);
            this.checkBox_ConnectNetX.Name = "checkBox_ConnectNetX";
            this.checkBox_ConnectNetX.Size = new System.Drawing.Size(234, 30);
            this.checkBox_ConnectNetX.TabIndex = 15;
            this.checkBox_ConnectNetX.Text = "Connect";
            this.checkBox_ConnectNetX.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_ConnectNetX.UseVisualStyleBackColor = true;
            this.checkBox_ConnectNetX.Click += new System.EventHandler(this.checkBox_ConnectNetX_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 108);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 37);
            this.label2.TabIndex = 10;
            this.label2.Text = "COM Device:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_ConnectDevice
            // 
            this.checkBox_ConnectDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_ConnectDevice.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBox_ConnectDevice.AutoSize = true;
            this.checkBox_ConnectDevice.Location = new System.Drawing.Point(235, 111);
            this.checkBox_ConnectDevice.Name = "checkBox_ConnectDevice";
            this.checkBox_ConnectDevice.Size = new System.Drawing.Size(234, 31);
            this.checkBox_ConnectDevice.TabIndex = 15;
            this.checkBox_ConnectDevice.Text = "Connect";
            this.checkBox_ConnectDevice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_ConnectDevice.UseVisualStyleBackColor = true;
            this.checkBox_ConnectDevice.Click += new System.EventHandler(this.checkBox_ConnectDevice_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 36);
            this.label1.TabIndex = 10;
            this.label1.Text = "COM NetX90:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_ModeSelection
            // 
            this.comboBox_ModeSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_ModeSelection.FormattingEnabled = true;
            this.comboBox_ModeSelection.Items.AddRange(new object[] {
            "Monitor",
            "NetX90 Simulation",
            "Device Simulation"});
            this.comboBox_ModeSelection.Location = new System.Drawing.Point(97, 43);
            this.comboBox_ModeSelection.Name = "comboBox_ModeSelection";
            this.comboBox_ModeSelection.Size = new System.Drawing.Size(132, 21);
            this.comboBox_ModeSelection.TabIndex = 16;
            this.comboBox_ModeSelection.SelectedIndexChanged += new System.EventHandler(this.comboBox_ModeSelection_SelectedIndexChanged);
            // 
            // comboBox_ComDevice
            // 
            this.comboBox_ComDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_ComDevice.FormattingEnabled = true;
            this.comboBox_ComDevice.Location = new System.Drawing.Point(97, 116);
            this.comboBox_ComDevice.Name = "comboBox_ComDevice";
            this.comboBox_ComDevice.Size = new System.Drawing.Size(132, 21);
            this.comboBox_ComDevice.TabIndex = 17;
            // 
            // comboBox_ComNetx
            // 
            this.comboBox_ComNetx.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_ComNetx.FormattingEnabled = true;
            this.comboBox_ComNetx.Location = new System.Drawing.Point(97, 79);
            this.comboBox_ComNetx.Name = "comboBox_ComNetx";
            this.comboBox_ComNetx.Size = new System.Drawing.Size(132, 21);
            this.comboBox_ComNetx.TabIndex = 17;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 36);
            this.label4.TabIndex = 10;
            this.label4.Text = "Device:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_DeviceSelection
            // 
            this.comboBox_DeviceSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_DeviceSelection.FormattingEnabled = true;
            this.comboBox_DeviceSelection.Items.AddRange(new object[] {
            "SP01075",
            "SP01262"});
            this.comboBox_DeviceSelection.Location = new System.Drawing.Point(97, 7);
            this.comboBox_DeviceSelection.Name = "comboBox_DeviceSelection";
            this.comboBox_DeviceSelection.Size = new System.Drawing.Size(132, 21);
            this.comboBox_DeviceSelection.TabIndex = 16;
            this.comboBox_DeviceSelection.SelectedIndexChanged += new System.EventHandler(this.comboBox_DeviceSelection_SelectedIndexChanged);
            // 
            // label_ActiveMode
            // 
            this.label_ActiveMode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_ActiveMode.AutoSize = true;
            this.label_ActiveMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_ActiveMode.Location = new System.Drawing.Point(475, 0);
            this.label_ActiveMode.Name = "label_ActiveMode";
            this.tableLayoutPanel3.SetRowSpan(this.label_ActiveMode, 2);
            this.label_ActiveMode.Size = new System.Drawing.Size(233, 72);
            this.label_ActiveMode.TabIndex = 10;
            this.label_ActiveMode.Text = "Active Mode";
            this.label_ActiveMode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_DevStatus
            // 
            this.label_DevStatus.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_DevStatus.AutoSize = true;
            this.label_DevStatus.Location = new System.Drawing.Point(358, 182);
            this.label_DevStatus.Name = "label_DevStatus";
            this.label_DevStatus.Size = new System.Drawing.Size(40, 13);
            this.label_DevStatus.TabIndex = 2;
            this.label_DevStatus.Text = "Status:";
            this.label_DevStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_DevMode
            // 
            this.textBox_DevMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DevMode.Location = new System.Drawing.Point(500, 207);
            this.textBox_DevMode.Name = "textBox_DevMode";
            this.textBox_DevMode.Size = new System.Drawing.Size(208, 20);
            this.textBox_DevMode.TabIndex = 1;
            this.textBox_DevMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label_DevMode
            // 
            this.label_DevMode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_DevMode.AutoSize = true;
            this.label_DevMode.Location = new System.Drawing.Point(358, 211);
            this.label_DevMode.Name = "label_DevMode";
            this.label_DevMode.Size = new System.Drawing.Size(37, 13);
            this.label_DevMode.TabIndex = 2;
            this.label_DevMode.Text = "Mode:";
            this.label_DevMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_PlcMode
            // 
            this.label_PlcMode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_PlcMode.AutoSize = true;
            this.label_PlcMode.Location = new System.Drawing.Point(3, 211);
            this.label_PlcMode.Name = "label_PlcMode";
            this.label_PlcMode.Size = new System.Drawing.Size(37, 13);
            this.label_PlcMode.TabIndex = 2;
            this.label_PlcMode.Text = "Mode:";
            this.label_PlcMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_PlcMode
            // 
            this.textBox_PlcMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_PlcMode.Location = new System.Drawing.Point(145, 207);
            this.textBox_PlcMode.Name = "textBox_PlcMode";
            this.textBox_PlcMode.Size = new System.Drawing.Size(207, 20);
            this.textBox_PlcMode.TabIndex = 1;
            this.textBox_PlcMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // checkedListBox_DevMode
            // 
            this.checkedListBox_DevMode.FormattingEnabled = true;
            this.checkedListBox_DevMode.Location = new System.Drawing.Point(500, 235);
            this.checkedListBox_DevMode.Name = "checkedListBox_DevMode";
            this.checkedListBox_DevMode.Size = new System.Drawing.Size(207, 49);
            this.checkedListBox_DevMode.TabIndex = 5;
            // 
            // comboBox_DevStatusByte
            // 
            this.comboBox_DevStatusByte.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_DevStatusByte.FormattingEnabled = true;
            this.comboBox_DevStatusByte.Location = new System.Drawing.Point(500, 177);
            this.comboBox_DevStatusByte.Name = "comboBox_DevStatusByte";
            this.comboBox_DevStatusByte.Size = new System.Drawing.Size(208, 21);
            this.comboBox_DevStatusByte.TabIndex = 6;
            // 
            // checkedListBox_PlcMode
            // 
            this.checkedListBox_PlcMode.FormattingEnabled = true;
            this.checkedListBox_PlcMode.Location = new System.Drawing.Point(145, 235);
            this.checkedListBox_PlcMode.Name = "checkedListBox_PlcMode";
            this.checkedListBox_PlcMode.Size = new System.Drawing.Size(207, 49);
            this.checkedListBox_PlcMode.TabIndex = 5;
            // 
            // Form_NetX90
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(723, 517);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_NetX90";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "NetX90 Monitor/Simulation";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_NetX90_FormClosing);
            this.Shown += new System.EventHandler(this.Form_NetX90_Shown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.grpBox_CyclicData.ResumeLayout(false);
            this.tableLayoutPanel_CycData.ResumeLayout(false);
            this.tableLayoutPanel_CycData.PerformLayout();
            this.groupBox_Settings.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Timer StmTimer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox grpBox_CyclicData;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_CycData;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox_PlcControl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBox_ConnectNetX;
        private System.Windows.Forms.CheckBox checkBox_ConnectDevice;
        private System.Windows.Forms.ComboBox comboBox_ModeSelection;
        private System.Windows.Forms.Label label_DevActCurrent;
        private System.Windows.Forms.ComboBox comboBox_ComNetx;
        private System.Windows.Forms.ComboBox comboBox_ComDevice;
        private System.Windows.Forms.Label label_DevStatus;
        private System.Windows.Forms.TextBox textBox_DevControl;
        private System.Windows.Forms.Label label_PLC;
        private System.Windows.Forms.Label label_Device;
        private System.Windows.Forms.TextBox textBox_DevActCurrent;
        private System.Windows.Forms.Label label_PlcControl;
        private System.Windows.Forms.Label label_DevControl;
        private System.Windows.Forms.GroupBox groupBox_Settings;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label label_PlcData0ParAdr;
        private System.Windows.Forms.Label label_rawPlcData;
        private System.Windows.Forms.Label label_rawDeviceData;
        private System.Windows.Forms.TextBox textBox_DevActVibration;
        private System.Windows.Forms.TextBox textBox_DevParAdr;
        private System.Windows.Forms.TextBox textBox_PlcParAdr;
        private System.Windows.Forms.Label label_ActiveMode;
        private System.Windows.Forms.Label label_PlcData0SetValue;
        private System.Windows.Forms.TextBox textBox_PlcSetValue;
        private System.Windows.Forms.Label label_PlcData1ParValue;
        private System.Windows.Forms.TextBox textBox_PlcParValue;
        private System.Windows.Forms.Label label_DevParAdr;
        private System.Windows.Forms.Label label_DevParValue;
        private System.Windows.Forms.TextBox textBox_DevParValue;
        private System.Windows.Forms.Label label_DevActVibration;
        private System.Windows.Forms.Button button_Send;
        private System.Windows.Forms.CheckedListBox checkedListBox_PlcMode;
        private System.Windows.Forms.Label label_DevMode;
        private System.Windows.Forms.TextBox textBox_DevMode;
        private System.Windows.Forms.Label label_PlcMode;
        private System.Windows.Forms.TextBox textBox_PlcMode;
        private System.Windows.Forms.CheckedListBox checkedListBox_DevMode;
        private System.Windows.Forms.ComboBox comboBox_DevStatusByte;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboBox_DeviceSelection;
    }
}
