namespace CYBERA
{
	partial class Form_DataRec
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
			System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
			System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
			System.Windows.Forms.DataVisualization.Charting.Series series3 = new System.Windows.Forms.DataVisualization.Charting.Series();
			System.Windows.Forms.DataVisualization.Charting.Series series4 = new System.Windows.Forms.DataVisualization.Charting.Series();
			System.Windows.Forms.DataVisualization.Charting.Series series5 = new System.Windows.Forms.DataVisualization.Charting.Series();
			System.Windows.Forms.DataVisualization.Charting.Series series6 = new System.Windows.Forms.DataVisualization.Charting.Series();
			System.Windows.Forms.DataVisualization.Charting.Series series7 = new System.Windows.Forms.DataVisualization.Charting.Series();
			System.Windows.Forms.DataVisualization.Charting.Series series8 = new System.Windows.Forms.DataVisualization.Charting.Series();
			this.DataRecTimer = new System.Windows.Forms.Timer(this.components);
			this.button1 = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel_ControlsBottom = new System.Windows.Forms.TableLayoutPanel();
			this.groupBox_Channels = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel_Channels = new System.Windows.Forms.TableLayoutPanel();
			this.groupBox_Trigger = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel_Trigger = new System.Windows.Forms.TableLayoutPanel();
			this.comboBox_SampleRate = new System.Windows.Forms.ComboBox();
			this.comboBox_TrgSlope = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBox_TrgSource = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.textBox_TrgLevel = new System.Windows.Forms.TextBox();
			this.groupBox_Data = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel_Data = new System.Windows.Forms.TableLayoutPanel();
			this.checkBox_History = new System.Windows.Forms.CheckBox();
			this.label_RecData = new System.Windows.Forms.Label();
			this.label_DisplayedData = new System.Windows.Forms.Label();
			this.label_DisplayedDataValue = new System.Windows.Forms.Label();
			this.label_MoveData = new System.Windows.Forms.Label();
			this.hScrollBar_MoveData = new System.Windows.Forms.HScrollBar();
			this.label_ScreenPage = new System.Windows.Forms.Label();
			this.hScrollBar_Pages = new System.Windows.Forms.HScrollBar();
			this.label_RecDataValue = new System.Windows.Forms.Label();
			this.groupBox_File = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel_File = new System.Windows.Forms.TableLayoutPanel();
			this.button_SavePng = new System.Windows.Forms.Button();
			this.button_SaveCsv = new System.Windows.Forms.Button();
			this.button_LoadCsv = new System.Windows.Forms.Button();
			this.checkBox_AutoLogSampleData = new System.Windows.Forms.CheckBox();
			this.label_FileComment = new System.Windows.Forms.Label();
			this.richTextBox_CustomerInfo = new System.Windows.Forms.RichTextBox();
			this.label_LogFileName = new System.Windows.Forms.Label();
			this.groupBox_Device = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel_Device = new System.Windows.Forms.TableLayoutPanel();
			this.label_DeviceName = new System.Windows.Forms.Label();
			this.progressBar_Buffer = new System.Windows.Forms.ProgressBar();
			this.label_SampleBufferInfo = new System.Windows.Forms.Label();
			this.tableLayoutPanel_ControlsRight = new System.Windows.Forms.TableLayoutPanel();
			this.groupBox_Mode = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel_ModeControls = new System.Windows.Forms.TableLayoutPanel();
			this.button_Normal = new System.Windows.Forms.Button();
			this.button_RunStop = new System.Windows.Forms.Button();
			this.button_Auto = new System.Windows.Forms.Button();
			this.button_Roll = new System.Windows.Forms.Button();
			this.button_Single = new System.Windows.Forms.Button();
			this.groupBox_Horizontal = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel_HorizontalControls = new System.Windows.Forms.TableLayoutPanel();
			this.groupBox_Vertical = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel_VerticalControls = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel_View = new System.Windows.Forms.TableLayoutPanel();
			this.chart = new System.Windows.Forms.DataVisualization.Charting.Chart();
			this.label_DataBuf = new System.Windows.Forms.Label();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel_ControlsBottom.SuspendLayout();
			this.groupBox_Channels.SuspendLayout();
			this.groupBox_Trigger.SuspendLayout();
			this.tableLayoutPanel_Trigger.SuspendLayout();
			this.groupBox_Data.SuspendLayout();
			this.tableLayoutPanel_Data.SuspendLayout();
			this.groupBox_File.SuspendLayout();
			this.tableLayoutPanel_File.SuspendLayout();
			this.groupBox_Device.SuspendLayout();
			this.tableLayoutPanel_Device.SuspendLayout();
			this.tableLayoutPanel_ControlsRight.SuspendLayout();
			this.groupBox_Mode.SuspendLayout();
			this.tableLayoutPanel_ModeControls.SuspendLayout();
			this.groupBox_Horizontal.SuspendLayout();
			this.groupBox_Vertical.SuspendLayout();
			this.tableLayoutPanel_View.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chart)).BeginInit();
			this.SuspendLayout();
			// 
			// DataRecTimer
			// 
			this.DataRecTimer.Tick += new System.EventHandler(this.DataRecTimer_Tick);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(0, 0);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoScroll = true;
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel_ControlsBottom, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.groupBox_Device, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel_ControlsRight, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel_View, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(2);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 181F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(1068, 689);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// tableLayoutPanel_ControlsBottom
			// 
			this.tableLayoutPanel_ControlsBottom.ColumnCount = 4;
			this.tableLayoutPanel_ControlsBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanel_ControlsBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanel_ControlsBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanel_ControlsBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanel_ControlsBottom.Controls.Add(this.groupBox_Channels, 0, 0);
			this.tableLayoutPanel_ControlsBottom.Controls.Add(this.groupBox_Trigger, 1, 0);
			this.tableLayoutPanel_ControlsBottom.Controls.Add(this.groupBox_Data, 2, 0);
			this.tableLayoutPanel_ControlsBottom.Controls.Add(this.groupBox_File, 3, 0);
			this.tableLayoutPanel_ControlsBottom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel_ControlsBottom.Location = new System.Drawing.Point(2, 510);
			this.tableLayoutPanel_ControlsBottom.Margin = new System.Windows.Forms.Padding(2);
			this.tableLayoutPanel_ControlsBottom.Name = "tableLayoutPanel_ControlsBottom";
			this.tableLayoutPanel_ControlsBottom.RowCount = 1;
			this.tableLayoutPanel_ControlsBottom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel_ControlsBottom.Size = new System.Drawing.Size(864, 177);
			this.tableLayoutPanel_ControlsBottom.TabIndex = 3;
			// 
			// groupBox_Channels
			// 
			this.groupBox_Channels.Controls.Add(this.tableLayoutPanel_Channels);
			this.groupBox_Channels.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox_Channels.Location = new System.Drawing.Point(2, 2);
			this.groupBox_Channels.Margin = new System.Windows.Forms.Padding(2);
			this.groupBox_Channels.Name = "groupBox_Channels";
			this.groupBox_Channels.Padding = new System.Windows.Forms.Padding(2);
			this.groupBox_Channels.Size = new System.Drawing.Size(212, 173);
			this.groupBox_Channels.TabIndex = 1;
			this.groupBox_Channels.TabStop = false;
			this.groupBox_Channels.Text = "Channels";
			// 
			// tableLayoutPanel_Channels
			// 
			this.tableLayoutPanel_Channels.ColumnCount = 2;
			this.tableLayoutPanel_Channels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 52F));
			this.tableLayoutPanel_Channels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 156F));
			this.tableLayoutPanel_Channels.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel_Channels.Location = new System.Drawing.Point(2, 15);
			this.tableLayoutPanel_Channels.Margin = new System.Windows.Forms.Padding(2);
			this.tableLayoutPanel_Channels.Name = "tableLayoutPanel_Channels";
			this.tableLayoutPanel_Channels.RowCount = 8;
			this.tableLayoutPanel_Channels.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_Channels.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_Channels.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_Channels.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_Channels.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_Channels.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_Channels.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_Channels.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_Channels.Size = new System.Drawing.Size(208, 156);
			this.tableLayoutPanel_Channels.TabIndex = 0;
			// 
			// groupBox_Trigger
			// 
			this.groupBox_Trigger.Controls.Add(this.tableLayoutPanel_Trigger);
			this.groupBox_Trigger.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox_Trigger.Location = new System.Drawing.Point(218, 2);
			this.groupBox_Trigger.Margin = new System.Windows.Forms.Padding(2);
			this.groupBox_Trigger.Name = "groupBox_Trigger";
			this.groupBox_Trigger.Padding = new System.Windows.Forms.Padding(2);
			this.groupBox_Trigger.Size = new System.Drawing.Size(212, 173);
			this.groupBox_Trigger.TabIndex = 2;
			this.groupBox_Trigger.TabStop = false;
			this.groupBox_Trigger.Text = "Trigger";
			// 
			// tableLayoutPanel_Trigger
			// 
			this.tableLayoutPanel_Trigger.ColumnCount = 2;
			this.tableLayoutPanel_Trigger.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
			this.tableLayoutPanel_Trigger.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 128F));
			this.tableLayoutPanel_Trigger.Controls.Add(this.comboBox_SampleRate, 1, 3);
			this.tableLayoutPanel_Trigger.Controls.Add(this.comboBox_TrgSlope, 1, 2);
			this.tableLayoutPanel_Trigger.Controls.Add(this.label1, 0, 3);
			this.tableLayoutPanel_Trigger.Controls.Add(this.comboBox_TrgSource, 1, 0);
			this.tableLayoutPanel_Trigger.Controls.Add(this.label2, 0, 0);
			this.tableLayoutPanel_Trigger.Controls.Add(this.label3, 0, 1);
			this.tableLayoutPanel_Trigger.Controls.Add(this.label4, 0, 2);
			this.tableLayoutPanel_Trigger.Controls.Add(this.textBox_TrgLevel, 1, 1);
			this.tableLayoutPanel_Trigger.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel_Trigger.Location = new System.Drawing.Point(2, 15);
			this.tableLayoutPanel_Trigger.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel_Trigger.Name = "tableLayoutPanel_Trigger";
			this.tableLayoutPanel_Trigger.RowCount = 6;
			this.tableLayoutPanel_Trigger.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Trigger.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Trigger.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Trigger.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Trigger.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Trigger.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Trigger.Size = new System.Drawing.Size(208, 156);
			this.tableLayoutPanel_Trigger.TabIndex = 0;
			// 
			// comboBox_SampleRate
			// 
			this.comboBox_SampleRate.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox_SampleRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_SampleRate.FormattingEnabled = true;
			this.comboBox_SampleRate.Location = new System.Drawing.Point(83, 77);
			this.comboBox_SampleRate.Margin = new System.Windows.Forms.Padding(2);
			this.comboBox_SampleRate.Name = "comboBox_SampleRate";
			this.comboBox_SampleRate.Size = new System.Drawing.Size(124, 21);
			this.comboBox_SampleRate.TabIndex = 8;
			// 
			// comboBox_TrgSlope
			// 
			this.comboBox_TrgSlope.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox_TrgSlope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_TrgSlope.FormattingEnabled = true;
			this.comboBox_TrgSlope.Location = new System.Drawing.Point(83, 52);
			this.comboBox_TrgSlope.Margin = new System.Windows.Forms.Padding(2);
			this.comboBox_TrgSlope.Name = "comboBox_TrgSlope";
			this.comboBox_TrgSlope.Size = new System.Drawing.Size(124, 21);
			this.comboBox_TrgSlope.TabIndex = 11;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(2, 77);
			this.label1.Margin = new System.Windows.Forms.Padding(2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 21);
			this.label1.TabIndex = 5;
			this.label1.Text = "Sampling Rate:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBox_TrgSource
			// 
			this.comboBox_TrgSource.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox_TrgSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_TrgSource.FormattingEnabled = true;
			this.comboBox_TrgSource.Location = new System.Drawing.Point(83, 2);
			this.comboBox_TrgSource.Margin = new System.Windows.Forms.Padding(2);
			this.comboBox_TrgSource.Name = "comboBox_TrgSource";
			this.comboBox_TrgSource.Size = new System.Drawing.Size(124, 21);
			this.comboBox_TrgSource.TabIndex = 8;
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 6);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(44, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Source:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 31);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(36, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "Level:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(3, 56);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(37, 13);
			this.label4.TabIndex = 2;
			this.label4.Text = "Slope:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox_TrgLevel
			// 
			this.textBox_TrgLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_TrgLevel.Location = new System.Drawing.Point(83, 27);
			this.textBox_TrgLevel.Margin = new System.Windows.Forms.Padding(2);
			this.textBox_TrgLevel.Name = "textBox_TrgLevel";
			this.textBox_TrgLevel.Size = new System.Drawing.Size(124, 20);
			this.textBox_TrgLevel.TabIndex = 12;
			this.textBox_TrgLevel.Text = "0,0";
			this.textBox_TrgLevel.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBox_TrgLevel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_TrgLevel_KeyDown);
			// 
			// groupBox_Data
			// 
			this.groupBox_Data.Controls.Add(this.tableLayoutPanel_Data);
			this.groupBox_Data.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox_Data.Location = new System.Drawing.Point(434, 2);
			this.groupBox_Data.Margin = new System.Windows.Forms.Padding(2);
			this.groupBox_Data.Name = "groupBox_Data";
			this.groupBox_Data.Padding = new System.Windows.Forms.Padding(2);
			this.groupBox_Data.Size = new System.Drawing.Size(212, 173);
			this.groupBox_Data.TabIndex = 3;
			this.groupBox_Data.TabStop = false;
			this.groupBox_Data.Text = "Data";
			// 
			// tableLayoutPanel_Data
			// 
			this.tableLayoutPanel_Data.AutoSize = true;
			this.tableLayoutPanel_Data.ColumnCount = 2;
			this.tableLayoutPanel_Data.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55.76923F));
			this.tableLayoutPanel_Data.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 44.23077F));
			this.tableLayoutPanel_Data.Controls.Add(this.checkBox_History, 0, 0);
			this.tableLayoutPanel_Data.Controls.Add(this.label_RecData, 0, 1);
			this.tableLayoutPanel_Data.Controls.Add(this.label_DisplayedData, 0, 2);
			this.tableLayoutPanel_Data.Controls.Add(this.label_DisplayedDataValue, 1, 2);
			this.tableLayoutPanel_Data.Controls.Add(this.label_MoveData, 0, 3);
			this.tableLayoutPanel_Data.Controls.Add(this.hScrollBar_MoveData, 1, 3);
			this.tableLayoutPanel_Data.Controls.Add(this.label_ScreenPage, 0, 4);
			this.tableLayoutPanel_Data.Controls.Add(this.hScrollBar_Pages, 1, 4);
			this.tableLayoutPanel_Data.Controls.Add(this.label_RecDataValue, 1, 1);
			this.tableLayoutPanel_Data.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel_Data.Location = new System.Drawing.Point(2, 15);
			this.tableLayoutPanel_Data.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel_Data.Name = "tableLayoutPanel_Data";
			this.tableLayoutPanel_Data.RowCount = 6;
			this.tableLayoutPanel_Data.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Data.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Data.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Data.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Data.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Data.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_Data.Size = new System.Drawing.Size(208, 156);
			this.tableLayoutPanel_Data.TabIndex = 0;
			// 
			// checkBox_History
			// 
			this.checkBox_History.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.checkBox_History.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkBox_History.AutoSize = true;
			this.tableLayoutPanel_Data.SetColumnSpan(this.checkBox_History, 2);
			this.checkBox_History.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.checkBox_History.Location = new System.Drawing.Point(2, 2);
			this.checkBox_History.Margin = new System.Windows.Forms.Padding(2);
			this.checkBox_History.Name = "checkBox_History";
			this.checkBox_History.Size = new System.Drawing.Size(204, 21);
			this.checkBox_History.TabIndex = 20;
			this.checkBox_History.Text = "HISTORY";
			this.checkBox_History.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.checkBox_History.UseVisualStyleBackColor = true;
			this.checkBox_History.CheckedChanged += new System.EventHandler(this.checkBox_History_CheckedChanged);
			// 
			// label_RecData
			// 
			this.label_RecData.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_RecData.AutoSize = true;
			this.label_RecData.Location = new System.Drawing.Point(3, 31);
			this.label_RecData.Name = "label_RecData";
			this.label_RecData.Size = new System.Drawing.Size(83, 13);
			this.label_RecData.TabIndex = 18;
			this.label_RecData.Text = "Recorded Data:";
			this.label_RecData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label_DisplayedData
			// 
			this.label_DisplayedData.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_DisplayedData.AutoSize = true;
			this.label_DisplayedData.Location = new System.Drawing.Point(3, 56);
			this.label_DisplayedData.Name = "label_DisplayedData";
			this.label_DisplayedData.Size = new System.Drawing.Size(82, 13);
			this.label_DisplayedData.TabIndex = 18;
			this.label_DisplayedData.Text = "Displayed Data:";
			this.label_DisplayedData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label_DisplayedDataValue
			// 
			this.label_DisplayedDataValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_DisplayedDataValue.AutoSize = true;
			this.label_DisplayedDataValue.Location = new System.Drawing.Point(119, 56);
			this.label_DisplayedDataValue.Name = "label_DisplayedDataValue";
			this.label_DisplayedDataValue.Size = new System.Drawing.Size(37, 13);
			this.label_DisplayedDataValue.TabIndex = 23;
			this.label_DisplayedDataValue.Text = "12345";
			// 
			// label_MoveData
			// 
			this.label_MoveData.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_MoveData.AutoSize = true;
			this.label_MoveData.Location = new System.Drawing.Point(3, 81);
			this.label_MoveData.Name = "label_MoveData";
			this.label_MoveData.Size = new System.Drawing.Size(63, 13);
			this.label_MoveData.TabIndex = 9;
			this.label_MoveData.Text = "Move Data:";
			this.label_MoveData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// hScrollBar_MoveData
			// 
			this.hScrollBar_MoveData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.hScrollBar_MoveData.Location = new System.Drawing.Point(120, 79);
			this.hScrollBar_MoveData.Margin = new System.Windows.Forms.Padding(4);
			this.hScrollBar_MoveData.Name = "hScrollBar_MoveData";
			this.hScrollBar_MoveData.Size = new System.Drawing.Size(84, 17);
			this.hScrollBar_MoveData.TabIndex = 10;
			this.hScrollBar_MoveData.ValueChanged += new System.EventHandler(this.hScrollBar_MoveData_ValueChanged);
			// 
			// label_ScreenPage
			// 
			this.label_ScreenPage.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_ScreenPage.AutoSize = true;
			this.label_ScreenPage.Location = new System.Drawing.Point(2, 106);
			this.label_ScreenPage.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label_ScreenPage.Name = "label_ScreenPage";
			this.label_ScreenPage.Size = new System.Drawing.Size(97, 13);
			this.label_ScreenPage.TabIndex = 22;
			this.label_ScreenPage.Text = "Screen Page x of y";
			this.label_ScreenPage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// hScrollBar_Pages
			// 
			this.hScrollBar_Pages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.hScrollBar_Pages.Location = new System.Drawing.Point(120, 104);
			this.hScrollBar_Pages.Margin = new System.Windows.Forms.Padding(4);
			this.hScrollBar_Pages.Name = "hScrollBar_Pages";
			this.hScrollBar_Pages.Size = new System.Drawing.Size(84, 17);
			this.hScrollBar_Pages.TabIndex = 21;
			this.hScrollBar_Pages.ValueChanged += new System.EventHandler(this.hScrollBar_ScreenPages_ValueChanged);
			// 
			// label_RecDataValue
			// 
			this.label_RecDataValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_RecDataValue.AutoSize = true;
			this.label_RecDataValue.Location = new System.Drawing.Point(119, 31);
			this.label_RecDataValue.Name = "label_RecDataValue";
			this.label_RecDataValue.Size = new System.Drawing.Size(37, 13);
			this.label_RecDataValue.TabIndex = 18;
			this.label_RecDataValue.Text = "12345";
			this.label_RecDataValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox_File
			// 
			this.groupBox_File.Controls.Add(this.tableLayoutPanel_File);
			this.groupBox_File.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox_File.Location = new System.Drawing.Point(650, 2);
			this.groupBox_File.Margin = new System.Windows.Forms.Padding(2);
			this.groupBox_File.Name = "groupBox_File";
			this.groupBox_File.Size = new System.Drawing.Size(212, 173);
			this.groupBox_File.TabIndex = 4;
			this.groupBox_File.TabStop = false;
			this.groupBox_File.Text = "File";
			// 
			// tableLayoutPanel_File
			// 
			this.tableLayoutPanel_File.ColumnCount = 2;
			this.tableLayoutPanel_File.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 41.26213F));
			this.tableLayoutPanel_File.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 58.73787F));
			this.tableLayoutPanel_File.Controls.Add(this.button_SavePng, 0, 0);
			this.tableLayoutPanel_File.Controls.Add(this.button_SaveCsv, 0, 1);
			this.tableLayoutPanel_File.Controls.Add(this.checkBox_AutoLogSampleData, 0, 2);
			this.tableLayoutPanel_File.Controls.Add(this.label_FileComment, 0, 3);
			this.tableLayoutPanel_File.Controls.Add(this.richTextBox_CustomerInfo, 1, 3);
			this.tableLayoutPanel_File.Controls.Add(this.label_LogFileName, 0, 4);
			this.tableLayoutPanel_File.Controls.Add(this.button_LoadCsv, 0, 5);
			this.tableLayoutPanel_File.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel_File.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanel_File.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel_File.Name = "tableLayoutPanel_File";
			this.tableLayoutPanel_File.RowCount = 6;
			this.tableLayoutPanel_File.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_File.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_File.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_File.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_File.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_File.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel_File.Size = new System.Drawing.Size(206, 154);
			this.tableLayoutPanel_File.TabIndex = 0;
			// 
			// button_SavePng
			// 
			this.tableLayoutPanel_File.SetColumnSpan(this.button_SavePng, 2);
			this.button_SavePng.Dock = System.Windows.Forms.DockStyle.Fill;
			this.button_SavePng.Location = new System.Drawing.Point(3, 3);
			this.button_SavePng.Name = "button_SavePng";
			this.button_SavePng.Size = new System.Drawing.Size(200, 19);
			this.button_SavePng.TabIndex = 0;
			this.button_SavePng.Text = "Save PNG";
			this.button_SavePng.UseVisualStyleBackColor = true;
			this.button_SavePng.Click += new System.EventHandler(this.button_SavePng_Click);
			// 
			// button_SaveCsv
			// 
			this.tableLayoutPanel_File.SetColumnSpan(this.button_SaveCsv, 2);
			this.button_SaveCsv.Dock = System.Windows.Forms.DockStyle.Fill;
			this.button_SaveCsv.Location = new System.Drawing.Point(2, 27);
			this.button_SaveCsv.Margin = new System.Windows.Forms.Padding(2);
			this.button_SaveCsv.Name = "button_SaveCsv";
			this.button_SaveCsv.Size = new System.Drawing.Size(202, 21);
			this.button_SaveCsv.TabIndex = 4;
			this.button_SaveCsv.Text = "Save CSV";
			this.button_SaveCsv.UseVisualStyleBackColor = true;
			this.button_SaveCsv.Click += new System.EventHandler(this.button_SaveCsv_Click);
			// 
			// button_LoadCsv
			// 
			this.tableLayoutPanel_File.SetColumnSpan(this.button_LoadCsv, 2);
			this.button_LoadCsv.Dock = System.Windows.Forms.DockStyle.Fill;
			this.button_LoadCsv.Margin = new System.Windows.Forms.Padding(2);
			this.button_LoadCsv.Name = "button_LoadCsv";
			this.button_LoadCsv.TabIndex = 6;
			this.button_LoadCsv.Text = "Load CSV";
			this.button_LoadCsv.UseVisualStyleBackColor = true;
			this.button_LoadCsv.Click += new System.EventHandler(this.button_LoadCsv_Click);
			// 
			// checkBox_AutoLogSampleData
			// 
			this.checkBox_AutoLogSampleData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left)));
			this.checkBox_AutoLogSampleData.AutoSize = true;
			this.tableLayoutPanel_File.SetColumnSpan(this.checkBox_AutoLogSampleData, 2);
			this.checkBox_AutoLogSampleData.Location = new System.Drawing.Point(3, 53);
			this.checkBox_AutoLogSampleData.Name = "checkBox_AutoLogSampleData";
			this.checkBox_AutoLogSampleData.Size = new System.Drawing.Size(146, 19);
			this.checkBox_AutoLogSampleData.TabIndex = 1;
			this.checkBox_AutoLogSampleData.Text = "Continuous Data Logging";
			this.checkBox_AutoLogSampleData.UseVisualStyleBackColor = true;
			// 
			// label_FileComment
			// 
			this.label_FileComment.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_FileComment.AutoSize = true;
			this.label_FileComment.Location = new System.Drawing.Point(3, 81);
			this.label_FileComment.Name = "label_FileComment";
			this.label_FileComment.Size = new System.Drawing.Size(73, 13);
			this.label_FileComment.TabIndex = 6;
			this.label_FileComment.Text = "File Comment:";
			// 
			// richTextBox_CustomerInfo
			// 
			this.richTextBox_CustomerInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.richTextBox_CustomerInfo.Location = new System.Drawing.Point(87, 78);
			this.richTextBox_CustomerInfo.Name = "richTextBox_CustomerInfo";
			this.richTextBox_CustomerInfo.Size = new System.Drawing.Size(116, 19);
			this.richTextBox_CustomerInfo.TabIndex = 2;
			this.richTextBox_CustomerInfo.Text = "";
			// 
			// label_LogFileName
			// 
			this.label_LogFileName.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_LogFileName.AutoSize = true;
			this.tableLayoutPanel_File.SetColumnSpan(this.label_LogFileName, 2);
			this.label_LogFileName.Location = new System.Drawing.Point(3, 106);
			this.label_LogFileName.Name = "label_LogFileName";
			this.label_LogFileName.Size = new System.Drawing.Size(69, 13);
			this.label_LogFileName.TabIndex = 3;
			this.label_LogFileName.Text = "LogFileName";
			this.label_LogFileName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox_Device
			// 
			this.groupBox_Device.Controls.Add(this.tableLayoutPanel_Device);
			this.groupBox_Device.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox_Device.Location = new System.Drawing.Point(870, 510);
			this.groupBox_Device.Margin = new System.Windows.Forms.Padding(2);
			this.groupBox_Device.Name = "groupBox_Device";
			this.groupBox_Device.Padding = new System.Windows.Forms.Padding(2);
			this.groupBox_Device.Size = new System.Drawing.Size(196, 177);
			this.groupBox_Device.TabIndex = 4;
			this.groupBox_Device.TabStop = false;
			this.groupBox_Device.Text = "Device";
			// 
			// tableLayoutPanel_Device
			// 
			this.tableLayoutPanel_Device.ColumnCount = 1;
			this.tableLayoutPanel_Device.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel_Device.Controls.Add(this.label_DeviceName, 0, 0);
			this.tableLayoutPanel_Device.Controls.Add(this.progressBar_Buffer, 0, 1);
			this.tableLayoutPanel_Device.Controls.Add(this.label_SampleBufferInfo, 0, 2);
			this.tableLayoutPanel_Device.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel_Device.Location = new System.Drawing.Point(2, 15);
			this.tableLayoutPanel_Device.Margin = new System.Windows.Forms.Padding(2);
			this.tableLayoutPanel_Device.Name = "tableLayoutPanel_Device";
			this.tableLayoutPanel_Device.RowCount = 6;
			this.tableLayoutPanel_Device.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 23.48993F));
			this.tableLayoutPanel_Device.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 17.44967F));
			this.tableLayoutPanel_Device.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.80672F));
			this.tableLayoutPanel_Device.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 42.01681F));
			this.tableLayoutPanel_Device.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel_Device.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel_Device.Size = new System.Drawing.Size(192, 160);
			this.tableLayoutPanel_Device.TabIndex = 0;
			// 
			// label_DeviceName
			// 
			this.label_DeviceName.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_DeviceName.AutoSize = true;
			this.label_DeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label_DeviceName.Location = new System.Drawing.Point(3, 6);
			this.label_DeviceName.Name = "label_DeviceName";
			this.label_DeviceName.Size = new System.Drawing.Size(56, 16);
			this.label_DeviceName.TabIndex = 4;
			this.label_DeviceName.Text = "Device";
			this.label_DeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// progressBar_Buffer
			// 
			this.progressBar_Buffer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar_Buffer.Location = new System.Drawing.Point(3, 31);
			this.progressBar_Buffer.Name = "progressBar_Buffer";
			this.progressBar_Buffer.Size = new System.Drawing.Size(186, 14);
			this.progressBar_Buffer.TabIndex = 3;
			// 
			// label_SampleBufferInfo
			// 
			this.label_SampleBufferInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_SampleBufferInfo.AutoSize = true;
			this.label_SampleBufferInfo.Location = new System.Drawing.Point(3, 51);
			this.label_SampleBufferInfo.Name = "label_SampleBufferInfo";
			this.label_SampleBufferInfo.Size = new System.Drawing.Size(70, 13);
			this.label_SampleBufferInfo.TabIndex = 1;
			this.label_SampleBufferInfo.Text = "SampleBuffer";
			this.label_SampleBufferInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tableLayoutPanel_ControlsRight
			// 
			this.tableLayoutPanel_ControlsRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel_ControlsRight.ColumnCount = 1;
			this.tableLayoutPanel_ControlsRight.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel_ControlsRight.Controls.Add(this.groupBox_Mode, 0, 0);
			this.tableLayoutPanel_ControlsRight.Controls.Add(this.groupBox_Horizontal, 0, 1);
			this.tableLayoutPanel_ControlsRight.Controls.Add(this.groupBox_Vertical, 0, 2);
			this.tableLayoutPanel_ControlsRight.Location = new System.Drawing.Point(871, 3);
			this.tableLayoutPanel_ControlsRight.Name = "tableLayoutPanel_ControlsRight";
			this.tableLayoutPanel_ControlsRight.RowCount = 4;
			this.tableLayoutPanel_ControlsRight.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 115F));
			this.tableLayoutPanel_ControlsRight.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 69F));
			this.tableLayoutPanel_ControlsRight.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 269F));
			this.tableLayoutPanel_ControlsRight.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel_ControlsRight.Size = new System.Drawing.Size(194, 502);
			this.tableLayoutPanel_ControlsRight.TabIndex = 6;
			// 
			// groupBox_Mode
			// 
			this.groupBox_Mode.Controls.Add(this.tableLayoutPanel_ModeControls);
			this.groupBox_Mode.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox_Mode.Location = new System.Drawing.Point(2, 2);
			this.groupBox_Mode.Margin = new System.Windows.Forms.Padding(2);
			this.groupBox_Mode.Name = "groupBox_Mode";
			this.groupBox_Mode.Padding = new System.Windows.Forms.Padding(2);
			this.groupBox_Mode.Size = new System.Drawing.Size(190, 111);
			this.groupBox_Mode.TabIndex = 1;
			this.groupBox_Mode.TabStop = false;
			this.groupBox_Mode.Text = "Mode";
			// 
			// tableLayoutPanel_ModeControls
			// 
			this.tableLayoutPanel_ModeControls.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.tableLayoutPanel_ModeControls.ColumnCount = 2;
			this.tableLayoutPanel_ModeControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel_ModeControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel_ModeControls.Controls.Add(this.button_Normal, 0, 2);
			this.tableLayoutPanel_ModeControls.Controls.Add(this.button_RunStop, 0, 0);
			this.tableLayoutPanel_ModeControls.Controls.Add(this.button_Auto, 0, 1);
			this.tableLayoutPanel_ModeControls.Controls.Add(this.button_Roll, 1, 1);
			this.tableLayoutPanel_ModeControls.Controls.Add(this.button_Single, 1, 2);
			this.tableLayoutPanel_ModeControls.Location = new System.Drawing.Point(2, 15);
			this.tableLayoutPanel_ModeControls.Margin = new System.Windows.Forms.Padding(2);
			this.tableLayoutPanel_ModeControls.Name = "tableLayoutPanel_ModeControls";
			this.tableLayoutPanel_ModeControls.RowCount = 3;
			this.tableLayoutPanel_ModeControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this.tableLayoutPanel_ModeControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanel_ModeControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanel_ModeControls.Size = new System.Drawing.Size(186, 94);
			this.tableLayoutPanel_ModeControls.TabIndex = 0;
			// 
			// button_Normal
			// 
			this.button_Normal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.button_Normal.AutoSize = true;
			this.button_Normal.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.button_Normal.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button_Normal.Location = new System.Drawing.Point(2, 64);
			this.button_Normal.Margin = new System.Windows.Forms.Padding(2);
			this.button_Normal.Name = "button_Normal";
			this.button_Normal.Size = new System.Drawing.Size(89, 28);
			this.button_Normal.TabIndex = 1;
			this.button_Normal.Text = "NORMAL";
			this.button_Normal.UseVisualStyleBackColor = true;
			this.button_Normal.Click += new System.EventHandler(this.button_Normal_Click);
			// 
			// button_RunStop
			// 
			this.button_RunStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.button_RunStop.AutoSize = true;
			this.button_RunStop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel_ModeControls.SetColumnSpan(this.button_RunStop, 2);
			this.button_RunStop.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button_RunStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button_RunStop.Location = new System.Drawing.Point(2, 4);
			this.button_RunStop.Margin = new System.Windows.Forms.Padding(2);
			this.button_RunStop.Name = "button_RunStop";
			this.button_RunStop.Size = new System.Drawing.Size(182, 23);
			this.button_RunStop.TabIndex = 11;
			this.button_RunStop.Text = "START";
			this.button_RunStop.UseVisualStyleBackColor = true;
			this.button_RunStop.Click += new System.EventHandler(this.button_RunStop_Click);
			// 
			// button_Auto
			// 
			this.button_Auto.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.button_Auto.AutoSize = true;
			this.button_Auto.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.button_Auto.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.button_Auto.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button_Auto.Location = new System.Drawing.Point(2, 34);
			this.button_Auto.Margin = new System.Windows.Forms.Padding(2);
			this.button_Auto.Name = "button_Auto";
			this.button_Auto.Size = new System.Drawing.Size(89, 26);
			this.button_Auto.TabIndex = 8;
			this.button_Auto.Text = "AUTO";
			this.button_Auto.UseVisualStyleBackColor = false;
			this.button_Auto.Click += new System.EventHandler(this.button_Auto_Click);
			// 
			// button_Roll
			// 
			this.button_Roll.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.button_Roll.AutoSize = true;
			this.button_Roll.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.button_Roll.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button_Roll.Location = new System.Drawing.Point(95, 34);
			this.button_Roll.Margin = new System.Windows.Forms.Padding(2);
			this.button_Roll.Name = "button_Roll";
			this.button_Roll.Size = new System.Drawing.Size(89, 26);
			this.button_Roll.TabIndex = 13;
			this.button_Roll.Text = "ROLL";
			this.button_Roll.UseVisualStyleBackColor = true;
			this.button_Roll.Click += new System.EventHandler(this.button_Roll_Click);
			// 
			// button_Single
			// 
			this.button_Single.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.button_Single.AutoSize = true;
			this.button_Single.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.button_Single.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button_Single.Location = new System.Drawing.Point(95, 64);
			this.button_Single.Margin = new System.Windows.Forms.Padding(2);
			this.button_Single.Name = "button_Single";
			this.button_Single.Size = new System.Drawing.Size(89, 28);
			this.button_Single.TabIndex = 12;
			this.button_Single.Text = "SINGLE";
			this.button_Single.UseVisualStyleBackColor = true;
			this.button_Single.Click += new System.EventHandler(this.button_Single_Click);
			// 
			// groupBox_Horizontal
			// 
			this.groupBox_Horizontal.AutoSize = true;
			this.groupBox_Horizontal.Controls.Add(this.tableLayoutPanel_HorizontalControls);
			this.groupBox_Horizontal.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox_Horizontal.Location = new System.Drawing.Point(2, 117);
			this.groupBox_Horizontal.Margin = new System.Windows.Forms.Padding(2);
			this.groupBox_Horizontal.Name = "groupBox_Horizontal";
			this.groupBox_Horizontal.Padding = new System.Windows.Forms.Padding(2);
			this.groupBox_Horizontal.Size = new System.Drawing.Size(190, 65);
			this.groupBox_Horizontal.TabIndex = 15;
			this.groupBox_Horizontal.TabStop = false;
			this.groupBox_Horizontal.Text = "Horizontal";
			// 
			// tableLayoutPanel_HorizontalControls
			// 
			this.tableLayoutPanel_HorizontalControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel_HorizontalControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel_HorizontalControls.BackColor = System.Drawing.Color.Olive;
			this.tableLayoutPanel_HorizontalControls.ColumnCount = 2;
			this.tableLayoutPanel_HorizontalControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel_HorizontalControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel_HorizontalControls.Location = new System.Drawing.Point(2, 15);
			this.tableLayoutPanel_HorizontalControls.Margin = new System.Windows.Forms.Padding(2);
			this.tableLayoutPanel_HorizontalControls.Name = "tableLayoutPanel_HorizontalControls";
			this.tableLayoutPanel_HorizontalControls.RowCount = 2;
			this.tableLayoutPanel_HorizontalControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel_HorizontalControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel_HorizontalControls.Size = new System.Drawing.Size(186, 50);
			this.tableLayoutPanel_HorizontalControls.TabIndex = 0;
			this.tableLayoutPanel_HorizontalControls.CellPaint += new System.Windows.Forms.TableLayoutCellPaintEventHandler(this.tableLayoutPanel_HorizontalControls_CellPaint);
			// 
			// groupBox_Vertical
			// 
			this.groupBox_Vertical.AutoSize = true;
			this.groupBox_Vertical.Controls.Add(this.tableLayoutPanel_VerticalControls);
			this.groupBox_Vertical.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox_Vertical.Location = new System.Drawing.Point(2, 186);
			this.groupBox_Vertical.Margin = new System.Windows.Forms.Padding(2);
			this.groupBox_Vertical.Name = "groupBox_Vertical";
			this.groupBox_Vertical.Padding = new System.Windows.Forms.Padding(2);
			this.groupBox_Vertical.Size = new System.Drawing.Size(190, 265);
			this.groupBox_Vertical.TabIndex = 16;
			this.groupBox_Vertical.TabStop = false;
			this.groupBox_Vertical.Text = "Vertical";
			// 
			// tableLayoutPanel_VerticalControls
			// 
			this.tableLayoutPanel_VerticalControls.ColumnCount = 4;
			this.tableLayoutPanel_VerticalControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tableLayoutPanel_VerticalControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel_VerticalControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tableLayoutPanel_VerticalControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel_VerticalControls.Location = new System.Drawing.Point(2, 18);
			this.tableLayoutPanel_VerticalControls.Name = "tableLayoutPanel_VerticalControls";
			this.tableLayoutPanel_VerticalControls.RowCount = 8;
			this.tableLayoutPanel_VerticalControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_VerticalControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_VerticalControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_VerticalControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_VerticalControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_VerticalControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_VerticalControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_VerticalControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.tableLayoutPanel_VerticalControls.Size = new System.Drawing.Size(186, 240);
			this.tableLayoutPanel_VerticalControls.TabIndex = 0;
			this.tableLayoutPanel_VerticalControls.CellPaint += new System.Windows.Forms.TableLayoutCellPaintEventHandler(this.tableLayoutPanel_VerticalControls_CellPaint);
			// 
			// tableLayoutPanel_View
			// 
			this.tableLayoutPanel_View.ColumnCount = 1;
			this.tableLayoutPanel_View.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel_View.Controls.Add(this.chart, 0, 0);
			this.tableLayoutPanel_View.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel_View.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanel_View.Name = "tableLayoutPanel_View";
			this.tableLayoutPanel_View.RowCount = 1;
			this.tableLayoutPanel_View.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel_View.Size = new System.Drawing.Size(862, 502);
			this.tableLayoutPanel_View.TabIndex = 7;
			// 
			// chart
			// 
			this.chart.BackColor = System.Drawing.Color.Gray;
			chartArea1.AxisX.IsLabelAutoFit = false;
			chartArea1.AxisX.LabelStyle.Interval = 0D;
			chartArea1.AxisX.LabelStyle.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisX.MajorGrid.LineColor = System.Drawing.Color.LightGray;
			chartArea1.AxisY.MajorGrid.LineColor = System.Drawing.Color.LightGray;
			chartArea1.BackColor = System.Drawing.Color.Black;
			chartArea1.InnerPlotPosition.Auto = false;
			chartArea1.InnerPlotPosition.Height = 91.67554F;
			chartArea1.InnerPlotPosition.Width = 92.22444F;
			chartArea1.InnerPlotPosition.X = 6.65854F;
			chartArea1.InnerPlotPosition.Y = 2.23404F;
			chartArea1.Name = "ChartArea1";
			chartArea1.Position.Auto = false;
			chartArea1.Position.Height = 94F;
			chartArea1.Position.Width = 94F;
			chartArea1.Position.X = 3F;
			chartArea1.Position.Y = 3F;
			chartArea1.ShadowColor = System.Drawing.SystemColors.ActiveCaption;
			this.chart.ChartAreas.Add(chartArea1);
			this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chart.Location = new System.Drawing.Point(2, 2);
			this.chart.Margin = new System.Windows.Forms.Padding(2);
			this.chart.Name = "chart";
			series1.ChartArea = "ChartArea1";
			series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
			series1.Color = System.Drawing.Color.Yellow;
			series1.LabelForeColor = System.Drawing.Color.Yellow;
			series1.Name = "CH1";
			series2.BackImageTransparentColor = System.Drawing.Color.Transparent;
			series2.BorderColor = System.Drawing.Color.Transparent;
			series2.BorderWidth = 2;
			series2.ChartArea = "ChartArea1";
			series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
			series2.Color = System.Drawing.Color.Red;
			series2.Name = "CH2";
			series3.BorderWidth = 2;
			series3.ChartArea = "ChartArea1";
			series3.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
			series3.Color = System.Drawing.Color.Blue;
			series3.Name = "CH3";
			series4.BorderWidth = 2;
			series4.ChartArea = "ChartArea1";
			series4.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
			series4.Color = System.Drawing.Color.Green;
			series4.Name = "CH4";
			series5.ChartArea = "ChartArea1";
			series5.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
			series5.Name = "CH5";
			series6.ChartArea = "ChartArea1";
			series6.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
			series6.Name = "CH6";
			series7.ChartArea = "ChartArea1";
			series7.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
			series7.Name = "CH7";
			series8.ChartArea = "ChartArea1";
			series8.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
			series8.Name = "CH8";
			this.chart.Series.Add(series1);
			this.chart.Series.Add(series2);
			this.chart.Series.Add(series3);
			this.chart.Series.Add(series4);
			this.chart.Series.Add(series5);
			this.chart.Series.Add(series6);
			this.chart.Series.Add(series7);
			this.chart.Series.Add(series8);
			this.chart.Size = new System.Drawing.Size(858, 498);
			this.chart.TabIndex = 5;
			this.chart.TabStop = false;
			this.chart.Text = "chart";
			// 
			// label_DataBuf
			// 
			this.label_DataBuf.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_DataBuf.AutoSize = true;
			this.label_DataBuf.Location = new System.Drawing.Point(119, 31);
			this.label_DataBuf.Name = "label_DataBuf";
			this.label_DataBuf.Size = new System.Drawing.Size(0, 13);
			this.label_DataBuf.TabIndex = 18;
			this.label_DataBuf.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Form_DataRec
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1068, 689);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "Form_DataRec";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Data Recorder";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_DataRec_FormClosing);
			this.Load += new System.EventHandler(this.Form_DataRec_Load);
			this.Shown += new System.EventHandler(this.Form_DataRec_Shown);
			this.Resize += new System.EventHandler(this.Form_DataRec_Resize);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel_ControlsBottom.ResumeLayout(false);
			this.groupBox_Channels.ResumeLayout(false);
			this.groupBox_Trigger.ResumeLayout(false);
			this.tableLayoutPanel_Trigger.ResumeLayout(false);
			this.tableLayoutPanel_Trigger.PerformLayout();
			this.groupBox_Data.ResumeLayout(false);
			this.groupBox_Data.PerformLayout();
			this.tableLayoutPanel_Data.ResumeLayout(false);
			this.tableLayoutPanel_Data.PerformLayout();
			this.groupBox_File.ResumeLayout(false);
			this.tableLayoutPanel_File.ResumeLayout(false);
			this.tableLayoutPanel_File.PerformLayout();
			this.groupBox_Device.ResumeLayout(false);
			this.tableLayoutPanel_Device.ResumeLayout(false);
			this.tableLayoutPanel_Device.PerformLayout();
			this.tableLayoutPanel_ControlsRight.ResumeLayout(false);
			this.tableLayoutPanel_ControlsRight.PerformLayout();
			this.groupBox_Mode.ResumeLayout(false);
			this.tableLayoutPanel_ModeControls.ResumeLayout(false);
			this.tableLayoutPanel_ModeControls.PerformLayout();
			this.groupBox_Horizontal.ResumeLayout(false);
			this.groupBox_Vertical.ResumeLayout(false);
			this.tableLayoutPanel_View.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.chart)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.GroupBox groupBox_Channels;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Channels;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_ControlsBottom;
		private System.Windows.Forms.GroupBox groupBox_Trigger;
		private System.Windows.Forms.GroupBox groupBox_Device;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Device;
		private System.Windows.Forms.Label label_SampleBufferInfo;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Trigger;
		private System.Windows.Forms.ComboBox comboBox_TrgSlope;
		private System.Windows.Forms.ComboBox comboBox_TrgSource;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBox_TrgLevel;
		private System.Windows.Forms.GroupBox groupBox_Data;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Data;
		private System.Windows.Forms.ComboBox comboBox_SampleRate;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ProgressBar progressBar_Buffer;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_ControlsRight;
		private System.Windows.Forms.GroupBox groupBox_Mode;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_ModeControls;
		private System.Windows.Forms.Button button_Single;
		private System.Windows.Forms.Button button_RunStop;
		private System.Windows.Forms.Button button_Auto;
		private System.Windows.Forms.Button button_Normal;
		private System.Windows.Forms.GroupBox groupBox_Horizontal;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_HorizontalControls;
		private System.Windows.Forms.GroupBox groupBox_Vertical;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_VerticalControls;
		private System.Windows.Forms.GroupBox groupBox_File;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_File;
		private System.Windows.Forms.Button button_SavePng;
		private System.Windows.Forms.Button button_Roll;
		private System.Windows.Forms.Label label_RecData;
		private System.Windows.Forms.Label label_DisplayedData;
		private System.Windows.Forms.CheckBox checkBox_AutoLogSampleData;
		private System.Windows.Forms.RichTextBox richTextBox_CustomerInfo;
		private System.Windows.Forms.Label label_LogFileName;
		private System.Windows.Forms.Label label_MoveData;
		private System.Windows.Forms.HScrollBar hScrollBar_MoveData;
		private System.Windows.Forms.CheckBox checkBox_History;
		private System.Windows.Forms.HScrollBar hScrollBar_Pages;
		private System.Windows.Forms.Label label_ScreenPage;
		private System.Windows.Forms.Button button_SaveCsv;
		private System.Windows.Forms.Button button_LoadCsv;
		private System.Windows.Forms.Label label_DeviceName;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_View;
		private System.Windows.Forms.DataVisualization.Charting.Chart chart;
		private System.Windows.Forms.Label label_FileComment;
		private System.Windows.Forms.Label label_DataBuf;
		private System.Windows.Forms.Label label_DisplayedDataValue;
		private System.Windows.Forms.Label label_RecDataValue;
	}
}
