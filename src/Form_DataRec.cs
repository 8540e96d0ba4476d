using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Timers;
using System.Runtime.InteropServices;
using Serilog;

namespace CYBERA
{
	public partial class Form_DataRec : Form
	{
		// length of FTYPE_REC_CFG message data, adjust on changes in DataRecConfig
		public const int DATA_REC_CFG_LENGTH = 36;

		#region Constants
		// number of sampling channels
		private const int MAX_REC_CHANNELS = 8;
		// sampling rate get data cycle time
		private const int DATA_REC_TIMEOUT = 500;
		// Max lines for textBox in chart display
		private const int MAX_TEXT_LINES = 1000;
		
		// chart constants
		private const int ALPHA_FULL = 255;
		private const int ALPHA_SHADE = 100;
		private const int X_DIVISIONS = 10;
		private const int Y_DIVISIONS = 4;	// 4 or 5
		private const int V_OFFSET_MIN = -4;
		private const int V_OFFSET_MAX = 4;
		private const int MIN_X_POINTS = 10;
		private const double Y_SCALE_MAX = 800000.0;
		private const double Y_SCALE_PER_DIV = Y_SCALE_MAX/Y_DIVISIONS;
		private const int VALUES_PER_X_DIV = 10;
		private const int SERIES_DATA_LEN = (VALUES_PER_X_DIV * X_DIVISIONS);
		private SeriesChartType MY_CHART_TYPE = SeriesChartType.FastLine;
		private Color HORIZONTAL_COLOR = Color.Olive;
		private Brush HORIZONTAL_BRUSH = Brushes.Olive;

		// Message UI update states
		private const int UPDATE_DUMMY = 1;
		private const int UPDATE_DATA = 2;
		private const int UPDATE_CLOSE = 3;
		private const int UPDATE_RESCALE = 4;
		private const int UPDATE_HISTORY_PAGE = 5;
		private const int UPDATE_HISTORY_DATA = 6;

		// function CheckBox_History control
		private const int HIST_FCT_DISABLE = 1;
		private const int HIST_FCT_ENABLE = 2;
		private const int HIST_FCT_BOTTON = 3;
		private const int HIST_FCT_CLEAR = 4;
		#endregion

		// Talmero Serial Transmission Types
		private const byte FTYPE_REC_ERROR = 0;			// no message or error response
		private const byte FTYPE_REC_CFG = 64;			// data recorder configuration request / response
		private const byte FTYPE_REC_DATA = 65;			// data recorder sampled data poll / response

		private const UInt32 TIMESTAMP_MSK = 0x7FFFFFFF;
		private const UInt32 TIMESTAMP_TRIGGER_BIT = 0x80000000;

		private const string CHK_CH_SELECTION = "chkBox_CH";
		private const string COMBO_CH_SELECTION = "comboBox_CH";

		private const string LABEL_VERT_DIV = "Label_VertDiv_";
		private const string VSCROLL_VERT_DIV = "VScroll_VertDiv_";
		private const string BUTTON_VERT_OFS = "Button_VertOfs_";
		private const string VSCROLL_VERT_OFS = "VScroll_VertOfs_";

		// RX/TX Message List
		private Queue<MsgData> rxMsg = new Queue<MsgData>();

		// Initialize Channel on/off
		private Color[] chBackColorAry = new Color []	{ Color.FromArgb(255, 255, 255, 000), Color.FromArgb(255, 000, 255, 000), Color.FromArgb(255, 070, 070, 255), Color.FromArgb(255, 255, 000, 000),
														  Color.FromArgb(100, 255, 255, 000), Color.FromArgb(100, 000, 255, 000), Color.FromArgb(100, 070, 070, 255), Color.FromArgb(100, 255, 000, 000)};
		private Brush[] chBackBrushAry = new Brush[8];
		private List<ChParam> chParamList = new List<ChParam>();                           // holds parameter data for parameter selection comboBox

		private Form_Main					MainForm;								// reference to main app window
		private readonly object				rxDataLock = new object();				// lock for message receive xQueue
		private ComManager					ComMgr = ComManager.Instance;
		private SharedData					sharedData = new SharedData();			// thread data

		private Thread						dataThread;                             // thread for processing sampling data
		private Thread						comThread;                              // thread for sending and receiving serial data

		private volatile bool        dataThreadRun;                          // controls data thread running
		private volatile bool        comThreadRun;                           // controls com thread running

		private string						deviceComPort;							// my ComPort
		private byte						deviceAddress;							// my client address
		private string						deviceName;								// device name

		private string						windowName;								// my name for settings

		private Settings					settings;                               // application settings singleton instance
		private ScopePreset					presets;								// user and screen size Scope settings

		private TalmeroProtocol				Interface;								// holds methods to call for data exchange

		private Stopwatch					swTx = new Stopwatch();                 // measure TX cycle time
		private Stopwatch					swChart = new Stopwatch();

		private System.Timers.Timer timerScopeRefresh = null;

		private System.Windows.Forms.Timer DataRecTimer;

		private Label label_HorizontalDiv = new Label();							// Display Time in ms, s, ... per Division
		private HScrollBar hScrollBarHorizontal = new HScrollBar();					// time per division, choose from timeScale[hScrollBarHorizontal.Value]

		private Button btnHTrgPos = new Button();
		private HScrollBar hScrollHTrgPos = new HScrollBar();                       // trigger position

		private List<DropDownEntry> sampleRate = new List<DropDownEntry>()			// sampling rates choose from in trigger combo box
													{	new DropDownEntry { val =	  1, desc =   "1 ms", }, new DropDownEntry { val =    2, desc =   "2 ms", }, new DropDownEntry { val =    5, desc =   "5 ms", }, new DropDownEntry { val =   10, desc =  "10 ms", },
														new DropDownEntry { val =   20, desc =  "20 ms", }, new DropDownEntry { val =   50, desc =  "50 ms", }, new DropDownEntry { val =  100, desc = "100 ms", }, new DropDownEntry { val =  200, desc = "200 ms", },
														new DropDownEntry { val =  500, desc = "500 ms", }, new DropDownEntry { val = 1000, desc =   "1 s", }, new DropDownEntry { val = 2000, desc =   "2 s", }, new DropDownEntry { val = 5000, desc =   "5 s", },
														new DropDownEntry { val = 10000, desc =  "10 s", },
													};
		private List<DropDownEntry> trgSlopeList = new List<DropDownEntry>()		// Trigger Slope combo box entries
													{	new DropDownEntry { val = 1, desc = "Up", }, new DropDownEntry { val = -1, desc = "Down", },
													};

		private List<VerticalDivEntry> vDiv = new List<VerticalDivEntry>()			// Vertical division entries as shown in volts
													{	new VerticalDivEntry { div = 0.001, desc = "1", unit = "m", }, new VerticalDivEntry { div = 0.002, desc = "2", unit = "m", },
														new VerticalDivEntry { div = 0.005, desc = "5", unit = "m", }, new VerticalDivEntry { div = 0.010, desc = "10", unit = "m", },
														new VerticalDivEntry { div = 0.020, desc = "20", unit = "m", }, new VerticalDivEntry { div = 0.050, desc = "50", unit = "m", },
														new VerticalDivEntry { div = 0.100, desc = "100", unit = "m", }, new VerticalDivEntry { div = 0.200, desc = "200", unit = "m", },
														new VerticalDivEntry { div = 0.500, desc = "500", unit = "m", }, new VerticalDivEntry { div = 1, desc = "1", unit = "", },
														new VerticalDivEntry { div = 2, desc = "2", unit = "", }, new VerticalDivEntry { div = 5, desc = "5", unit = "", },
														new VerticalDivEntry { div = 10, desc = "10", unit = "", }, new VerticalDivEntry { div = 20, desc = "20", unit = "", },
														new VerticalDivEntry { div = 50, desc = "50", unit = "", }, new VerticalDivEntry { div = 100, desc = "100", unit = "", },
														new VerticalDivEntry { div = 200, desc = "200", unit = "", }, new VerticalDivEntry { div = 500, desc = "500", unit = "", },
														new VerticalDivEntry { div = 1000, desc = "1", unit = "k", }, new VerticalDivEntry { div = 2000, desc = "2", unit = "k", },
														new VerticalDivEntry { div = 5000, desc = "5", unit = "k", }, new VerticalDivEntry { div = 10000, desc = "10", unit = "k", },
														new VerticalDivEntry { div = 20000, desc = "20", unit = "k", }, new VerticalDivEntry { div = 50000, desc = "50", unit = "k", },
														new VerticalDivEntry { div = 100000, desc = "100", unit = "k", },
													};
		private string[] channelUnits = Enumerable.Repeat(string.Empty, 8).ToArray();

		private List<DropDownEntry> hDiv = new List<DropDownEntry>()				// Horizontal division entries
													{	new DropDownEntry { val = 	   1, desc =   "1 ms/Div", xDiv = 	  1, unit = "ms", }, new DropDownEntry { val = 	   2, desc =   "2 ms/Div", xDiv = 	  2, unit = "ms", },
														new DropDownEntry { val = 	   5, desc =   "5 ms/Div", xDiv = 	  5, unit = "ms", }, new DropDownEntry { val = 	  10, desc =  "10 ms/Div", xDiv = 	 10, unit = "ms", },
														new DropDownEntry { val = 	  20, desc =  "20 ms/Div", xDiv = 	 20, unit = "ms", }, new DropDownEntry { val = 	  50, desc =  "50 ms/Div", xDiv = 	 50, unit = "ms", },
														new DropDownEntry { val = 	 100, desc = "100 ms/Div", xDiv = 	100, unit = "ms", }, new DropDownEntry { val = 	 200, desc = "200 ms/Div", xDiv = 	200, unit = "ms", },
														new DropDownEntry { val = 	 500, desc = "500 ms/Div", xDiv = 	500, unit = "ms", }, new DropDownEntry { val = 	1000, desc = "1 s/Div", xDiv = 	  1, unit = "s", },
														new DropDownEntry { val = 	2000, desc = "2 s/Div", xDiv = 	  2, unit = "s", }, new DropDownEntry { val = 	5000, desc =  "5 s/Div", xDiv = 	  5, unit = "s", },
														new DropDownEntry { val = 10000, desc =  "10 s/Div", xDiv = 	 10, unit = "s", }, new DropDownEntry { val = 20000, desc =  "20 s/Div", xDiv = 	 20, unit = "s", },
														new DropDownEntry { val = 50000, desc =  "50 s/Div", xDiv = 	 50, unit = "s", }, new DropDownEntry { val = 100000, desc = "100 s/Div", xDiv = 	100, unit = "s", },
													};
		private List<RecDataSample> recordData = new List<RecDataSample>();                 // all recorded data
		private DataTable dataGridData = new DataTable();                                   // data to show
		private List<ScopePage> scopePages = new List<ScopePage>();                         // page entry for each added page

		// device and channel configuration in EEPROM
		private int[] vDivIdx = new int[8];                         // current vertical division index
		private int[] vOffset = new int[8];                         // vertical offset for device sampling data
		private ChannelSelection[] chSel = new ChannelSelection[8]; // channel selection check box and parameter
		private CsvData csv = new CsvData();                        // Create csv file and stores it as selected

		private int hDivIdx;                                    // current horizontal division index

		private DATA_REC_MODE lastRecMode;                      // record mode of the last started recording
		private int updateChartData;                            // 0 - stop update, 1 - dummyChart, 2 - data changed, 4 - rescale, 5/6 - history
		private double noOfXPoints;                             // number of points in x-direction
		private int noOfShowPoints;                             // Number of points to show in chart
		private int preTriggerSamples;                          // Divided into pre- and post- trigger for normal mode
		private int postTriggerSamples;                         // Total number is sample divisions * 10

		private int lastDataIdx;                                // unfortunately not the same as List<>.Count

		private int updateLogData;                              // 0 = noUpdate, 1 Reopen, 2 = log new data samples, 3 = close log file
		private int logDataCount;                               // number samples already written to log file
		#region DataRecConfig
		/// <summary>
		/// Configure device prior starting data transmit
		/// </summary>
		public struct DataRecConfig
		{
			public byte dst;							// device address to receive; This is set by SendData-Function
			public byte src;							// source address to respond to; This is set by SendData-Function
			public byte ftype;							// type of data; This is set by SendData-Function
			public byte recMode;						// data record mode; 0-Off; 1-Auto; 2-Single; 3-Normal; 4-Roll
			public UInt16 sampleRate;					// data sampling in ms
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_REC_CHANNELS)]
			public UInt16[] chParIndex;					// logging parameter id channel 1; 0 - No Data Logging on channel
			public UInt16 triggerChannel;				// parameter id for trigger on channel; typically ramp, etc triggerChannel = parIndex[n]
			public Int16 triggerEdge;					// 0-No Edge: "up"  -> 1; "down" -> -1
			public UInt16 preTriggerSamples;			// only valid for trigger mode; number of samples to capture prior to trigger detection
			public UInt16 postTriggerSamples;			// only valid for trigger mode; number of samples to capture after trigger detection
			public UInt16 fillWord;						// for 32-Bit field alignment
			public float triggerLevel;					// 0-off; Edge detection on trigger level
			public UInt16 crcDmy;						// placeholder for 16-Bit CRC appended; This is set by SendData-Function
		}
		#endregion DataRecConfig

		private DataRecConfig dataRecConfig;                // struct used to transmit configuration data

		#region CreateFormData
		// Constructor
		public Form_DataRec(string comPort, byte Address, string devName, Parameter[] parameterAry)
		{
			InitializeComponent();

			// Window properties as passed by constructor
			deviceComPort = comPort;
			deviceAddress = Address;
			deviceName = devName;
			windowName = "Scope";		// WIN_SCOPE

			// Everything else defaults in language C#

			this.Text = "[" + deviceComPort + " : " + deviceAddress.ToString() + "] " + deviceName + " " + windowName;
			Log.Information("Form_DataRec:Open:" + this.Text );

			Interface = new TalmeroProtocol();								// Transmit and receive methods

			// Settings
			settings = Settings.Instance;								// Load application settings
			ComMgr.ConnectPort(deviceComPort, PROTOCOL.TALMERO, ScopeComRxHandler, 0 );

			if (settings.CYBERA_DEV_String.Contains("scopepoints"))		// application parameter scopepoints -> MS_CHART_SERIES
				MY_CHART_TYPE = SeriesChartType.FastPoint;

			// screen and user configuration
			presets = settings.ScopePresets( this.Text );
			presets.wndName = this.Text;
			if (presets.device == null)                                 // no preset stored before
			{
				// set initial sampling rate = 10ms and hDiv = 200ms
				presets.sampleRate = 3;
				presets.hDiv = 7;
				for (int i = 0; i < MAX_REC_CHANNELS; i++)				// Vertical units of known parameter list; Conversion factor to make a 32-Bit value to physical value
					presets.vDiv[i] = 12;								// 500mV, 1, 2, 5, 10, 20, 50, 1k, 2k, 5k
			}
			if (presets.vDiv.Length == MAX_REC_CHANNELS)
				vDivIdx = presets.vDiv;
			if (presets.vOfs.Length == MAX_REC_CHANNELS)
				vOffset = presets.vOfs;
			if (presets.channelEnable.Length < MAX_REC_CHANNELS)
				presets.channelEnable = new bool[MAX_REC_CHANNELS];     // All sampling channels off
			if (presets.channelSelection.Length < MAX_REC_CHANNELS)
				presets.channelSelection = new int[MAX_REC_CHANNELS];   // No parameter selected on sampling channel

			sharedData.dataRecMode = (DATA_REC_MODE) presets.mode;      // start in chart display stop mode
			lastRecMode = sharedData.dataRecMode;

			chParamList.Add( new ChParam(0, "---", "", DType.UNDEFINED) ); // None parameter, No data is sampled or logged

			// create all cyclic parameter and their unit text for sampling and charting
			foreach (var par in parameterAry)
			{
				if (par == null)
					break;
				if (par.CyclicUpdate)									// only allow sampling on cyclic parameters
				{
					chParamList.Add(new ChParam((UInt16)par.parData.ParIdx, par.parData.Name, par.parData.Unit, par.parData.DataType ) );
				}
			}

			// Create brushes
			for (int i = 0; i < chBackColorAry.Count(); i++)
				chBackBrushAry[i] = new SolidBrush(chBackColorAry[i]);

			dataRecConfig.chParIndex = new UInt16[(int)MAX_REC_CHANNELS];		// allocate memory to avoid errors in structure conversion

			// start threads to process ADC sampling data
			Log.Verbose( string.Format("GUI:{0}", System.Threading.Thread.CurrentThread.ManagedThreadId) );

			dataThreadRun = true;
			comThreadRun = true;
			dataThread = new Thread(GetData) { Name = "GetData", IsBackground = true };
			dataThread.Start();
			comThread = new Thread(ScopeSerialCom) { Name = "ScopeSerCom", IsBackground = true };
			comThread.Start();
		}
		#endregion CreateFormData

		// OnLoad
		private void Form_DataRec_Load(object sender, EventArgs e)
		{
			#region UI_Create
			label_DeviceName.Text = deviceName;
			label_LogFileName.Text = "";
			label_RecDataValue.Text = "";
			label_DisplayedDataValue.Text = "";
			label_SampleBufferInfo.Text = "";

			// Channel Selection
			tableLayoutPanel_Channels.Controls.Clear();
			tableLayoutPanel_Channels.RowCount = 8;
			tableLayoutPanel_Channels.ColumnCount = 2;
			tableLayoutPanel_Channels.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5F));
			tableLayoutPanel_Channels.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5F));
			tableLayoutPanel_Channels.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5F));
			tableLayoutPanel_Channels.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5F));
			tableLayoutPanel_Channels.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5F));
			tableLayoutPanel_Channels.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5F));
			tableLayoutPanel_Channels.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5F));
			tableLayoutPanel_Channels.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5F));
			for (int i = 0; i < MAX_REC_CHANNELS; i++)
			{
				CheckBox chBox = new CheckBox();
				chBox.Name = CHK_CH_SELECTION + i.ToString();
				chBox.Text = "CH" + ( i + 1 ).ToString();
				chBox.Tag = i;
				chBox.BackColor = System.Drawing.SystemColors.Control;
				chBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
				chBox.Dock = System.Windows.Forms.DockStyle.Fill;
				chBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
				chBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				chBox.Size = new System.Drawing.Size(63, 20);
				chBox.UseVisualStyleBackColor = false;
				chBox.BackColor = chBackColorAry[i];
				chBox.Checked = presets.channelEnable[i];				// sampling channel on or off if last used preset
				chBox.CheckedChanged += checkBox_CHx_CheckedChanged;    // refresh readout on changed
				tableLayoutPanel_Channels.Controls.Add(chBox, 0, i);

				ComboBox cmBox = new ComboBox();
				cmBox.Name = COMBO_CH_SELECTION + i.ToString();
				cmBox.Tag = i;
				cmBox.Dock = DockStyle.Fill;
				cmBox.DropDownStyle = ComboBoxStyle.DropDownList;
				cmBox.FormattingEnabled = true;
				cmBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
				cmBox.BindingContext = new BindingContext();
				cmBox.DataSource = chParamList;
				cmBox.DisplayMember = "parName";
				cmBox.ValueMember = "parIdx";
				cmBox.SelectedIndex = (presets.channelSelection[i] >= cmBox.Items.Count) ? 0 : presets.channelSelection[i];     // last stored selection or none parameter
				cmBox.SelectedIndexChanged += comboBox_CHx_SelectedIndexChanged;    // refresh readout on changed
				tableLayoutPanel_Channels.Controls.Add(cmBox, 1, i);
				chSel[i] = new ChannelSelection();
				chSel[i].chk = chBox;
				chSel[i].cb = cmBox;
			}

			// Trigger configuration
			comboBox_TrgSource.BindingContext = new BindingContext();
			comboBox_TrgSource.DataSource = chParamList;
			comboBox_TrgSource.DisplayMember = "parName";               // inside source parameter selection
			comboBox_TrgSource.ValueMember = "parIdx";                  // send parameter index to device to preconfigure
			comboBox_TrgSlope.DataSource = trgSlopeList;
			comboBox_TrgSlope.DisplayMember = "desc";                   // UP or DOWN
			comboBox_TrgSlope.ValueMember = "val";
			comboBox_SampleRate.DataSource = sampleRate;
			comboBox_SampleRate.DisplayMember = "desc";                 // sampling rate in ms, s, ...
			comboBox_SampleRate.ValueMember = "val";
			comboBox_TrgSource.SelectedIndex = (presets.triggerSource >= comboBox_TrgSource.Items.Count) ? 0 : presets.triggerSource;
			comboBox_TrgSlope.SelectedIndex = (presets.triggerSlope >= comboBox_TrgSlope.Items.Count) ? 0 : presets.triggerSlope;
			textBox_TrgLevel.Text = ValueConversion.F32ToString(presets.triggerLevel, 3);
			comboBox_SampleRate.SelectedIndex = (presets.sampleRate >= comboBox_SampleRate.Items.Count) ? 0 : presets.sampleRate;
			comboBox_SampleRate.SelectedValueChanged += comboBox_SampleRate_SelectedValueChanged;

			// Vertical controls
			this.chart.ChartAreas[0].AxisY.Maximum = Y_SCALE_MAX;
			this.chart.ChartAreas[0].AxisY.Minimum = -Y_SCALE_MAX;
			this.chart.ChartAreas[0].AxisY.Interval = Y_SCALE_PER_DIV;
			this.chart.ChartAreas[0].AxisY.MajorGrid.Interval = Y_SCALE_MAX;				// only border lines, center line handled by first label
			this.chart.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.LightGray;
			this.chart.ChartAreas[0].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
			this.chart.ChartAreas[0].AxisY.MinorGrid.Interval = this.chart.ChartAreas[0].AxisY.Interval;
			this.chart.ChartAreas[0].AxisY.MinorGrid.LineColor = Color.DimGray;
			this.chart.ChartAreas[0].AxisY.MinorGrid.LineDashStyle = ChartDashStyle.Dot;
			this.chart.ChartAreas[0].AxisY.MinorGrid.Enabled = true;
			this.chart.ChartAreas[0].AxisY.LabelStyle.Enabled = true;

			// Horizontal controls, x-scale
			tableLayoutPanel_HorizontalControls.Controls.Clear();
			tableLayoutPanel_HorizontalControls.ColumnCount = 2;
			tableLayoutPanel_HorizontalControls.RowCount = 2;

			// Horizontal division
			label_HorizontalDiv.Name = "label_HorizontalDiv";
			label_HorizontalDiv.AutoSize = true;
			label_HorizontalDiv.Dock = System.Windows.Forms.DockStyle.Fill;
			label_HorizontalDiv.Margin = new System.Windows.Forms.Padding(2);
			label_HorizontalDiv.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label_HorizontalDiv.Text = "10 ms/Div";
			label_HorizontalDiv.BackColor = HORIZONTAL_COLOR;
			label_HorizontalDiv.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			hScrollBarHorizontal.Name = "hScrollBarHorizontal";
			hScrollBarHorizontal.AutoSize = true;
			hScrollBarHorizontal.Dock = DockStyle.Fill;
			hScrollBarHorizontal.Padding = new System.Windows.Forms.Padding(2);
			hScrollBarHorizontal.Margin = new System.Windows.Forms.Padding(0, 4, 4, 2);
			hScrollBarHorizontal.LargeChange = 1;								// Change sampling rate with mouse wheel
			hScrollBarHorizontal.Maximum = hDiv.Count - 1;
			hScrollBarHorizontal.Minimum = 0;
			if (presets.hDiv >= hScrollBarHorizontal.Minimum && presets.hDiv <= hScrollBarHorizontal.Maximum)
				hScrollBarHorizontal.Value = presets.hDiv;						// last stored value
			else
				hScrollBarHorizontal.Value = hScrollBarHorizontal.Maximum / 2;
			hScrollBarHorizontal.ValueChanged += hScrollBarHorizontal_ValueChanged;

			// Horizontal trigger position reset, this button and upper controls are disabled in chart holding modes
			btnHTrgPos.Name = "button_HorizTrgPos";
			btnHTrgPos.BackColor = System.Windows.Forms.Control.DefaultBackColor;
			btnHTrgPos.Dock = DockStyle.Fill;
			btnHTrgPos.Margin = new Padding(2);
			btnHTrgPos.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			btnHTrgPos.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			btnHTrgPos.Click += hTrgPosButton_Click;

			hScrollHTrgPos.Name = "hScrollTrgPos";
			hScrollHTrgPos.AutoSize = true;
			hScrollHTrgPos.Dock = DockStyle.Fill;
			hScrollHTrgPos.Padding = new System.Windows.Forms.Padding(2);
			hScrollHTrgPos.Margin = new System.Windows.Forms.Padding(0, 2, 4, 4);
			hScrollHTrgPos.LargeChange = 1;										// Change sampling rate with mouse wheel
			hScrollHTrgPos.Maximum = 5;										// maximum 50%
			hScrollHTrgPos.Minimum = -5;									// minimum 0 % (no display)
			hScrollHTrgPos.Value = presets.triggerPos;                      // last stored position
			hScrollHTrgPos.ValueChanged += hScrollHTrgPos_ValueChanged;
			btnHTrgPos.Text = "Pos: " + hScrollHTrgPos.Value;

			tableLayoutPanel_HorizontalControls.Controls.Add(label_HorizontalDiv, 0, 0);
			tableLayoutPanel_HorizontalControls.Controls.Add(hScrollBarHorizontal, 1, 0);
			tableLayoutPanel_HorizontalControls.Controls.Add(btnHTrgPos, 0, 1);
			tableLayoutPanel_HorizontalControls.Controls.Add(hScrollHTrgPos, 1, 1);

			// Vertical division and offset controls are chBox and cmBox dependend
			tableLayoutPanel_VerticalControls.Controls.Clear();
			tableLayoutPanel_VerticalControls.RowCount = MAX_REC_CHANNELS;
			tableLayoutPanel_VerticalControls.ColumnCount = 4;
			tableLayoutPanel_VerticalControls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			tableLayoutPanel_VerticalControls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10));
			tableLayoutPanel_VerticalControls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20));
			tableLayoutPanel_VerticalControls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20));
			for (int i = 0; i < MAX_REC_CHANNELS; i++)
			{
				// fix on possibly wrong settings file
				if (vDivIdx[i] < 0 || vDivIdx[i] > vDiv.Count - 1)
					vDivIdx[i] = (vDiv.Count - 1) / 2;
				if (vOffset[i] < V_OFFSET_MIN || vOffset[i] > V_OFFSET_MAX)
					vOffset[i] = 0;

				// display the current vertical division = full chart height devided into 4 units (i.e. 7 labels)
				Label lbl = new Label();
				lbl.Name = LABEL_VERT_DIV + i.ToString();
				lbl.Tag = i;
				lbl.Dock = DockStyle.Fill;
				lbl.Padding = new Padding(0);
				lbl.Margin = new Padding(0, 1, 0, 1);
				lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
				lbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
				lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				lbl.BackColor = chBackColorAry[i];
				tableLayoutPanel_VerticalControls.Controls.Add(lbl, 0, i);

				// Scroll shows the currently selected vDiv entry
				VScrollBar vscrDiv = new VScrollBar();
				vscrDiv.Name = VSCROLL_VERT_DIV + i.ToString();
				vscrDiv.Tag = i;
				vscrDiv.Padding = new Padding(2);
				vscrDiv.Margin = new Padding(0, 2, 2, 2);
				vscrDiv.Anchor = AnchorStyles.Top;
				vscrDiv.LargeChange = 1;							// Mouse wheel to change sampling scale
				vscrDiv.Maximum = vDiv.Count - 1;
				vscrDiv.Minimum = 0;
				vscrDiv.Value = vDivIdx[i];
				vscrDiv.ValueChanged += vScrollBar_VertDiv_ValueChanged;
				tableLayoutPanel_VerticalControls.Controls.Add(vscrDiv, 1, i);

				// vertical offset button / Reset offset to zero
				Button btnOfs = new Button();
				btnOfs.Name = BUTTON_VERT_OFS + i.ToString();
				btnOfs.Tag = i;
				btnOfs.Dock = DockStyle.Fill;
				btnOfs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
				btnOfs.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
				btnOfs.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				btnOfs.Click += vOffsetButton_Click;
				tableLayoutPanel_VerticalControls.Controls.Add(btnOfs, 2, i);

				VScrollBar vscrOfs = new VScrollBar();
				vscrOfs.Name = VSCROLL_VERT_OFS + i.ToString();
				vscrOfs.Tag = i;
				vscrOfs.Anchor = AnchorStyles.Top;
				vscrOfs.LargeChange = 1;							// Mouse wheel to change sampling scale
				vscrOfs.Tag = i;
				vscrOfs.Maximum = V_OFFSET_MAX;
				vscrOfs.Minimum = V_OFFSET_MIN;
				vscrOfs.Value = vOffset[i] * -1;
				vscrOfs.ValueChanged += vScrollBar_VertOfs_ValueChanged;
				tableLayoutPanel_VerticalControls.Controls.Add(vscrOfs, 3, i);

				RefreshVerticalControls(i);
			}

			// Configure the chart
			chart.Legends.Clear();
			chart.Titles.Clear();

			for (int i = 0; i < MAX_REC_CHANNELS; i++)
			{
				chart.Series[i].Color = chBackColorAry[i];
				chart.Series[i].LabelForeColor = chBackColorAry[i];
				chart.Series[i].ChartType = MY_CHART_TYPE;                  // as configured in application.settings
				chart.Series[i].BorderWidth = 1;
				chart.Series[i].IsValueShownAsLabel = false;
			}

			SetDataRecMode(false, sharedData.dataRecMode);                  // no sampling, sampling mode as loaded from last settings

			ScaleHorizontal(sharedData.dataRecMode);                        // force recalculation as last saved condition is not sure

			#endregion UI_Create

			#region Data_Create
			dataGridData.Columns.Add(new DataColumn("Idx", typeof(UInt32)));        // list begin with zero
			dataGridData.Columns.Add(new DataColumn("Time [ms]", typeof(UInt32)));
			dataGridData.Columns.Add(new DataColumn("Trigger", typeof(bool)));      // trigger status
			for (int i = 0; i < MAX_REC_CHANNELS; i++)                              // sampled data or not, not known at this time
				dataGridData.Columns.Add(new DataColumn("CH" + (i + 1).ToString(), typeof(double)));   // for following save to CSV SW structure
			#endregion Data_Create
		}

		// Loaded
		private void Form_DataRec_Shown(object sender, EventArgs e)
		{
			MainForm = (Form_Main)this.MdiParent;

			// no response pending, the first cycle sends the configuration
			sharedData.waitFtypeResponse = ALPHA_FULL;

			// start timer for sampling start trigger
			DataRecTimer.Interval = 10;
			DataRecTimer.Enabled = true;

			HistoryFunctions(HIST_FCT_DISABLE);               // chart display mode is active

			dataRecConfig.src= 0;                           // data records do not require the PC address; to be changed according to Master-Slave address scheme
			dataRecConfig.dst = 0;                          // data records do not need a device address; to be changed according to Master-Slave address scheme
			dataRecConfig.ftype = 0;                        // this is set by SendData-Function
			dataRecConfig.crcDmy = 0;                       // placeholder for 16-Bit CRC appended; This is set by SendData-Function

			// position and size windows
			FormWindowState FormState;
			Rectangle bounds = settings.Bounds(WndType.Scope, windowName, out FormState );
			if ( bounds != Rectangle.Empty )
			{
				StartPosition = FormStartPosition.Manual;
				DesktopBounds = bounds;
			}
			settings.ReOpen(windowName, false);			// force reopen

			updateChartData = UPDATE_DUMMY;                 // update with dummy data
		}

		// User resized data rec window with mouse
		private void Form_DataRec_Resize(object sender, EventArgs e)
		{
			Log.Debug( "Chart-Size:" + chart.Size.ToString() );
			Log.Debug( "Area-PosSize:" + chart.ChartAreas[0].Position.Size.ToString() );
			Log.Debug( "Area-InnerSize:" + chart.ChartAreas[0].InnerPlotPosition.Size.ToString() );
		}

		// Close
		private void Form_DataRec_FormClosing(object sender, FormClosingEventArgs e)
		{
			string ctrlName;

			for (int i = 0; i < MAX_REC_CHANNELS; i++)
			{
				// Save mode selection in algorithm
				ctrlName = COMBO_CH_SELECTION + i.ToString();
				presets.channelSelection[i] = ((ComboBox)(this.Controls.Find(ctrlName, true)[0])).SelectedIndex;

				// Save channel enable
				ctrlName = CHK_CH_SELECTION + i.ToString();
				presets.channelEnable[i] = ((CheckBox)(this.Controls.Find(ctrlName, true)[0])).Checked;
			}

			// Save trigger settings
			presets.triggerSource = comboBox_TrgSource.SelectedIndex;
			presets.triggerSlope = comboBox_TrgSlope.SelectedIndex;
			if (float.TryParse(textBox_TrgLevel.Text.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out float trgLevel))  // Always use decimal point up to ouput
				presets.triggerLevel = trgLevel;
			presets.triggerPos = hScrollHTrgPos.Value;

			// Save sampling rate
			presets.sampleRate = comboBox_SampleRate.SelectedIndex;

			// Save device and other settings
			presets.device = this.deviceName;
			presets.mode = (byte)sharedData.dataRecMode;
			presets.vDiv = vDivIdx;
			presets.hDiv = hScrollBarHorizontal.Value;
			settings.ScopePresets(windowName, presets);

			// save bounds at the end to sort out errors by minimized window
			settings.Bounds(WndType.Scope, windowName, DesktopBounds, WindowState );
			settings.ReOpen(windowName, false);

			// end thread
			dataThreadRun = false;
			comThreadRun = false;
			ComMgr.ReleasePort(deviceComPort, ScopeComRxHandler);				// release handler as this window is no more interested on any messages

			Log.Information("Form_DataRec:Close:" + this.Text );
		}

		// Button Run / Stop
		private void button_RunStop_Click(object sender, EventArgs e)
		{
			SetDataRecMode(!sharedData.dataRecRun, DATA_REC_MODE.NO_CHANGE );
		}

		// Button Auto
		private void button_Auto_Click(object sender, EventArgs e)
		{
			SetDataRecMode( sharedData.dataRecRun, DATA_REC_MODE.AUTO );
		}

		// Button Normal
		private void button_Normal_Click(object sender, EventArgs e)
		{
			SetDataRecMode( sharedData.dataRecRun, DATA_REC_MODE.NORMAL );
		}

		// Button Single
		private void button_Single_Click(object sender, EventArgs e)
		{
			SetDataRecMode( sharedData.dataRecRun, DATA_REC_MODE.SINGLE );
		}

		// Button Roll
		private void button_Roll_Click(object sender, EventArgs e)
		{
			SetDataRecMode( sharedData.dataRecRun, DATA_REC_MODE.ROLL );
		}

		// Change horizontal division scale
		private void hScrollBarHorizontal_ValueChanged(object sender, EventArgs e)
		{
			Serilog.Log.Debug("hScrollBar Value:(OnValueChanged Event) " + hScrollBarHorizontal.Value.ToString());
			ScaleHorizontal( sharedData.dataRecMode );
		}

		// Vertical scale change
		private void vScrollBar_VertDiv_ValueChanged(object sender, EventArgs e)
		{
			RefreshVerticalControls( (int)((VScrollBar)sender).Tag );
		}

		// Reset vertical offset button
		private void vOffsetButton_Click(object sender, EventArgs e)
		{
			Button btn = (Button)sender;
			((VScrollBar)(tableLayoutPanel_VerticalControls.Controls.Find(VSCROLL_VERT_OFS + btn.Tag.ToString(), true)[0])).Value = 0;
		}

		// Vertical offset change
		private void vScrollBar_VertOfs_ValueChanged(object sender, EventArgs e)
		{
			VScrollBar vscr = (VScrollBar)sender;
			vOffset[(int)vscr.Tag] = vscr.Value * -1;   // legacy of Win32 code
			RefreshVerticalControls( (int)vscr.Tag );
		}

		// Channel CheckBox changed
		private void checkBox_CHx_CheckedChanged(object sender, EventArgs e)
		{
			RefreshVerticalControls( (int)((CheckBox)sender).Tag );
		}

		// Channel ComboBox changed
		private void comboBox_CHx_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefreshVerticalControls( (int)((ComboBox)sender).Tag );
		}

		// Vertical controls calculations
		private void RefreshVerticalControls( int chIdx )
		{
			string ctrlChProp = COMBO_CH_SELECTION + chIdx.ToString();
			string ctrlLabelDiv = LABEL_VERT_DIV + chIdx.ToString();
			string ctrlVScrollDiv = VSCROLL_VERT_DIV + chIdx.ToString();
			string ctrlButtonOfs = BUTTON_VERT_OFS + chIdx.ToString();
			string divFullValue;
			int irrelevant = 0;

			channelUnits[chIdx] = this.chParamList[((ComboBox)(tableLayoutPanel_Channels.Controls.Find(ctrlChProp, true)[0])).SelectedIndex].parUnit;
			irrelevant = ((VScrollBar)(tableLayoutPanel_VerticalControls.Controls.Find(ctrlVScrollDiv, true)[0])).Value;
			vDivIdx[chIdx] = (int)irrelevant;
			if (channelUnits[chIdx].Length > 0)
				divFullValue = vDiv[ vDivIdx[chIdx] ].desc + "\n" + vDiv[vDivIdx[chIdx]].unit + channelUnits[chIdx] + "/Div";
			else
				divFullValue = vDiv[ vDivIdx[chIdx] ].div.ToString() + "\n/Div";
			((Label)(tableLayoutPanel_VerticalControls.Controls.Find(ctrlLabelDiv, true)[0])).Text = divFullValue;
			((Button)(tableLayoutPanel_VerticalControls.Controls.Find(ctrlButtonOfs, true)[0])).Text = "Ofs: " + this.vOffset[chIdx];

			CalcVerticalCustomLabels();
			updateChartData = UPDATE_RESCALE;       // x-scale default 1s/Div
		}

		// Vertical background color
		private void tableLayoutPanel_VerticalControls_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
		{
			if (e.Column >= 1)
			{
				Rectangle rectangle = e.CellBounds;
				rectangle.Height = rectangle.Height - 2;
				rectangle.Y += 1;
				e.Graphics.FillRectangle(chBackBrushAry[e.Row], rectangle);
			}
		}

		// Horizontal background color
		private void tableLayoutPanel_HorizontalControls_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
		{
			e.Graphics.FillRectangle(HORIZONTAL_BRUSH, e.CellBounds);       // Olive background
		}

		// Trigger position reset to zero
		private void hTrgPosButton_Click(object sender, EventArgs e)
		{
			hScrollHTrgPos.Value = 0;
		}

		// Trigger position change
		private void hScrollHTrgPos_ValueChanged(object sender, EventArgs e)
		{
			ScaleHorizontal( sharedData.dataRecMode );                  // recalculate horizontal time scale and data points to show
		}

		// Save Chart as Screenshot
		private void button_SavePng_Click(object sender, EventArgs e)
		{
			Bitmap bitmap = new Bitmap(this.Bounds.Width, this.Bounds.Height);
			this.DrawToBitmap( bitmap, new Rectangle( Point.Empty, bitmap.Size ) );
			string fileName = Path.Combine(settings.ScopePngPath, deviceName + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss") + ".png");
			bitmap.Save(fileName);
			TalmeroMessageBox.Show(fileName + " saved", "Save PNG", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		// Enable / Disable history view
		private void checkBox_History_CheckedChanged(object sender, EventArgs e)
		{
			HistoryFunctions(HIST_FCT_BOTTON);
		}

		// Moving active screen page in history mode
		private void hScrollBar_MoveData_ValueChanged(object sender, EventArgs e )
		{
			Log.Debug("hScrollBar_Data {0} of {1}", hScrollBar_MoveData.Value, hScrollBar_MoveData.Maximum);
			this.updateChartData = UPDATE_HISTORY_DATA;                                   // update with selected data
		}

		// Moving active screen page in history mode
		private void hScrollBar_ScreenPages_ValueChanged(object sender, EventArgs e)
		{
			label_ScreenPage.Text = "Screen Page " + (hScrollBar_Pages.Value + 1).ToString() + " of " + scopePages.Count.ToString();
			this.updateChartData = UPDATE_HISTORY_PAGE;                                   // update chart with selected data
		}

		// Store Screen capture as CSV
		private void button_SaveCsv_Click(object sender, EventArgs e)
		{
			string fileName = Path.Combine(settings.ScopeCsvPath, deviceName + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss") + ".csv");
			string[] chNames = new string[8];
			for (int ch = 0; ch < MAX_REC_CHANNELS; ch++)       // list all selected parameter names; a button for read / write index all or none channels may be useful for general use
				chNames[ch] = chParamList[((ComboBox)(tableLayoutPanel_Channels.Controls.Find(COMBO_CH_SELECTION + ch.ToString(), true)[0])).SelectedIndex].parName;
			CsvData saveCsv = new CsvData();
			label_LogFileName.Text = saveCsv.Create(fileName, richTextBox_CustomerInfo.Text, chNames );
			foreach (var data in recordData)
				saveCsv.Write(data);               // structured as recored by system
			saveCsv.Close();
			TalmeroMessageBox.Show(fileName + " saved", "Save CSV", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		// For testing load old CSV file
		private void button_LoadCsv_Click(object sender, EventArgs e)
		{
			CsvData testCsv = new CsvData();

			int noOfData = testCsv.Load(settings.ParameterPath, ref this.recordData, out string statusLine, out string[] fName );
			Log.Debug( "{0} samples loaded", noOfData );
		}

		// Thread to retrieve sampling data from device on Data Rec Cycle and send the sampling config if changed
		private void ScopeSerialCom()
		{
			Log.Verbose( string.Format("start {0}: ID {1}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId) );

			while ( comThreadRun )
			{
				Thread.Sleep(10);                                               // quite instead of Poll(ms): RX and TX are passed to GUI thread

				DataRecReceive( GetRxMsg() );

				switch ( sharedData.waitFtypeResponse )
				{
					case FTYPE_REC_CFG:					// response to new settings sent
					case FTYPE_REC_DATA:				// response to data poll
					case FTYPE_REC_ERROR:				// response to address ping
						if( swTx.ElapsedMilliseconds > DATA_REC_TIMEOUT )
						{
							Log.Debug("reply Timeout: {0}ms, close scope", swTx.ElapsedMilliseconds );
							comThreadRun = false;
						}
						continue;
					case ALPHA_FULL:					// no response pending
						break;
					default:
						continue;
				}

				if ( sharedData.waitSendRecCfg )								// wait SendDataRecConfig() messages confirmation
				{
					SendDataRecConfig();
					sharedData.waitSendRecCfg = false;
				}
				else                                                            // No pending config changes
				{
					if ( sharedData.dataRecRun )								// poll for new sampled data
					{
						if ( ComMgr.IsPortFree( deviceComPort ) )				// inform GUI that registers are being updated to prevent other port access
						{
							Log.Debug( "TX FTYPE_REC_DATA {0}ms", swTx.ElapsedMilliseconds );
							swTx.Restart();
							Interface.SendDataRecPoll( deviceComPort, deviceAddress );
							sharedData.waitFtypeResponse = FTYPE_REC_DATA;
						}
					}
					else                                                    	// request settings only, when not recording data
					{
						if( !swTx.IsRunning )
							swTx.Restart();
						if ( swTx.ElapsedMilliseconds > DATA_REC_TIMEOUT)
						{
							swTx.Restart();
							Interface.SendAddressPing( deviceComPort, deviceAddress );
							sharedData.waitFtypeResponse = FTYPE_REC_ERROR;			// Query
						}
					}
				}
			} // while
			Log.Verbose( string.Format("exit {0}: ID {1}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId) );
		}

		public void DataRecReceive( MsgData msgData )
		{
			switch ( msgData.talmero.ftype )
			{
				// Information about the device's capabilities; stop logging
				case FTYPE_REC_CFG:
					sharedData.dataRecDeviceMode = (DATA_REC_MODE)msgData.talmero.payload[0];
					sharedData.sampleBufMaxSize = BitConverter.ToUInt16(msgData.talmero.payload, 1);
					sharedData.sampleBufFreeSize = sharedData.sampleBufMaxSize;
					sharedData.newData = true;
					Log.Debug("RX FTYPE_REC_CFG DeviceRecMode=>{0}", ((DATA_REC_MODE)sharedData.dataRecDeviceMode));
					sharedData.waitFtypeResponse = ALPHA_FULL;
					break;

				// Transmitted by device after FTYPE_REC_DATA has to be polled; The device stops transmitting these messages in DATA_REC_MODE_STOP state
				case FTYPE_REC_DATA:
					if ( sharedData.waitSendRecCfg == false )		// Discard any left values after config was sent
						ParseRecorderData(msgData.talmero.payload, msgData.talmero.payloadLength);
					sharedData.waitFtypeResponse = ALPHA_FULL;		// wrong port protection
					break;

				// Error response type; No response at all (wrong port) or including CRC or ftype errors
				case FTYPE_REC_ERROR:
					sharedData.waitFtypeResponse = ALPHA_FULL;
					break;
			}
		}

		// Databuffer is filled in GUI
		private void ParseRecorderData(byte[] data, int length)
		{
			sharedData.dataRecDeviceMode = (DATA_REC_MODE)data[0];
			sharedData.deviceTriggerState = (TRIGGER_STATE)data[1];
			UInt16 channels = BitConverter.ToUInt16(data, 3);
			// bufferMaxSize = 0 for old variant of this device
			// buffetFreeSize = power on value once
			sharedData.sampleBufFreeSize = BitConverter.ToUInt16(data, 5);
			UInt16 sampleCount = BitConverter.ToUInt16(data, 7);                // sampled data
			UInt32 sampleDataTypes = BitConverter.ToUInt32(data, 9);
			int payloadIdx = 13;                                              // start of sampled data in response

			Log.Debug( "RX FTYPE_REC_DATA[{5}] M={0},Free={1},Ch={2},SampleCount={3} Trg={4}", sharedData.dataRecDeviceMode, sharedData.sampleBufFreeSize, channels, sampleCount, sharedData.deviceTriggerState, length );

			int sampelChannel = 0;
			for (int sample = 0; sample < sampleCount; sample++)                    // loop data captured between two fetches
			{
				RecDataSample newSample = new RecDataSample();                      // collect one dataset into one "row" of the table
				UInt32 ts = BitConverter.ToUInt32(data, payloadIdx);                // timestamp
				newSample.time = ts & TIMESTAMP_MSK;
				newSample.trigger = ((ts & TIMESTAMP_TRIGGER_BIT) != 0);
				newSample.mode = (byte) sharedData.dataRecMode;
				payloadIdx += sizeof(UInt32);
				for (int ch = 0; ch < channels; payloadIdx += sizeof(UInt32), ch++)  // data values of selected channels, dotNET data types handle conversion
				{
					sampelChannel = GetSampledChannel(ch, sampleDataTypes );	// zero channel for undefined, device reported due to sampled channels data type mask
					DType ST = (DType)((sampleDataTypes >> (4 * sampelChannel)) & (UInt32)15);
					switch (ST)
					{
						case DType.String:
							break;
						case DType.U32:							// No support for U32 / RawAddress
						case DType.Time:
							newSample.ch[sampelChannel] = BitConverter.ToUInt32(data, payloadIdx);
							break;
						case DType.I32:
							newSample.ch[sampelChannel] = BitConverter.ToInt32(data, payloadIdx );
							break;
						case DType.F32:
							newSample.ch[sampelChannel] = BitConverter.ToSingle(data, payloadIdx );
							break;
						case DType.Bool:
							newSample.ch[sampelChannel] = (BitConverter.ToUInt32(data, payloadIdx ) == 0 ? (float)0 : (float)MAX_TEXT_LINES);    // ZERO or MAX
							break;
						case DType.Enum:
							newSample.ch[sampelChannel] = BitConverter.ToUInt32(data, payloadIdx );   // Chart will represent full scale on a readout maximum of a ch
							break;
						default:
							TalmeroMessageBox.Show("Unknown data type [" + ((DType)((sampleDataTypes >> (4 * ch)) & (UInt32)15)).ToString() + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							break;
					}
				}
				recordData.Add(newSample);                          // all data together with timestamps in one List entity
			}
			if ( sampleCount > 0 )
			{
				this.updateChartData =               // update chart with sampled data
				this.updateLogData = UPDATE_DATA;    // send data to file if automatic logging is selected
			}
			else if( (byte) sharedData.dataRecDeviceMode == 0 )
			{
				Log.Debug("stop sampling by Device");
				sharedData.dataRecRun = false;
				sharedData.stopSamplingByDevice = true;
			}

			sharedData.sampleCount = (ushort)sampleCount;
			sharedData.newData = true;
		}

		// Prepare configuration structure and transmit the request
		private void SendDataRecConfig()
		{
			Log.Debug("TX FTYPE_REC_CFG =>{0}",  ((DATA_REC_MODE)dataRecConfig.recMode));

			int size = Marshal.SizeOf(dataRecConfig);                   // get size of sending type
			byte[] cfgData = new byte[size];
			IntPtr ptrCfgData = Marshal.AllocHGlobal(size);             // allocate memory for converting
			Marshal.StructureToPtr(dataRecConfig, ptrCfgData, true );   // convert struct to bytes array covering all under the hood assigned data
			Marshal.Copy(ptrCfgData, cfgData, 0, size);                 // get values to be returned
			Marshal.FreeHGlobal(ptrCfgData);                            // release memory

			swTx.Restart();
			Interface.SendDataRecConfig(deviceComPort, deviceAddress, cfgData, DATA_REC_CFG_LENGTH);
			sharedData.waitFtypeResponse = FTYPE_REC_CFG;             // request / response
		}

		private MsgData GetRxMsg()
		{
			lock (rxDataLock)
			{
				if (rxMsg.Count > 0)
					return rxMsg.Dequeue();
				else
					return new MsgData();
			}
		}

		// Window functions:	GUI timer to monitor sharedData status variables
		private void DataRecTimer_Tick(object sender, EventArgs e)
		{
			UI_Refresh();

			if ( !comThread.IsAlive )		// Device has no response timeout
				Close();
		}

		// Refresh window functions version, device mode, etc.
		private void UI_Refresh()
		{
			if (sharedData.newData)							// Data changed
			{
				sharedData.newData = false;                 // reset Flag
				if (sharedData.stopSamplingByDevice)        // device was set to stop mode by SendDataRecConfig() / ParseData()
				{
					sharedData.stopSamplingByDevice = false;
					if (sharedData.dataRecMode != DATA_REC_MODE.SINGLE)
					{
						SetDataRecMode(false, DATA_REC_MODE.NO_CHANGE);
						TalmeroMessageBox.Show("Recording stopped by device", "Scope", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
				}

				if ( sharedData.dataRecRun )								// Status message while sampling data
				{
					switch ( sharedData.dataRecDeviceMode )					// As reported by device
					{
						case DATA_REC_MODE.STOP:
							button_RunStop.Text = "START";
							break;

						case DATA_REC_MODE.AUTO:
						case DATA_REC_MODE.ROLL:
							button_RunStop.Text = "STOP";
							break;

						case DATA_REC_MODE.NORMAL:
						case DATA_REC_MODE.SINGLE:
							switch ( sharedData.deviceTriggerState  )       // As reported by device
							{
								case TRIGGER_STATE.TRG_STATE_ARMED:
									button_RunStop.Text = "STOP (Armed)";
								break;

								case TRIGGER_STATE.TRG_STATE_TRIGGERED:
									button_RunStop.Text = "STOP (Triggered)";
									break;

								case TRIGGER_STATE.TRG_STATE_WAIT_REARM:
									button_RunStop.Text = "STOP (wait)";
									break;

								case TRIGGER_STATE.TRG_STATE_AUTO:
								default:
									button_RunStop.Text = "STOP";
									break;
							}
							break;
					}
				}

				// only shown on developer user level
				if ( settings.UserLevel == USERLEVEL_E.UL_DEVELOPER )
					label_SampleBufferInfo.Text = "Buff-Free: " + sharedData.sampleBufFreeSize.ToString() + " of " + sharedData.sampleBufMaxSize.ToString();

				progressBar_Buffer.Maximum = (int)((sharedData.sampleBufFreeSize > sharedData.sampleBufMaxSize) ? sharedData.sampleBufFreeSize : sharedData.sampleBufMaxSize );
				progressBar_Buffer.Value = (int)sharedData.sampleBufFreeSize;

				label_RecDataValue.Text = recordData.Count.ToString();
			}
		}

		// Set device sampling mode
		private void SetDataRecMode(bool run, DATA_REC_MODE newMode )
		{
			// device setting
			bool running = run;

			switch ( newMode )
			{
				case DATA_REC_MODE.AUTO:
					button_Auto.BackColor = SystemColors.ActiveCaption;
					button_Normal.BackColor = Control.DefaultBackColor;
					button_Single.BackColor = Control.DefaultBackColor;
					button_Roll.BackColor = Control.DefaultBackColor;
					ClearRecordData();
					HorizontalControls( newMode );
					sharedData.dataRecMode = newMode;
					break;

				case DATA_REC_MODE.NORMAL:
					button_Auto.BackColor = Control.DefaultBackColor;
					button_Normal.BackColor = SystemColors.ActiveCaption;
					button_Single.BackColor = Control.DefaultBackColor;
					button_Roll.BackColor = Control.DefaultBackColor;
					ClearRecordData();
					HorizontalControls( newMode );
					sharedData.dataRecMode = newMode;
					break;

				case DATA_REC_MODE.SINGLE:
					button_Auto.BackColor = Control.DefaultBackColor;
					button_Normal.BackColor = Control.DefaultBackColor;
					button_Single.BackColor = SystemColors.ActiveCaption;
					button_Roll.BackColor = Control.DefaultBackColor;
					ClearRecordData();
					HorizontalControls( newMode );
					sharedData.dataRecMode = newMode;
					break;

				case DATA_REC_MODE.ROLL:
					button_Auto.BackColor = Control.DefaultBackColor;
					button_Normal.BackColor = Control.DefaultBackColor;
					button_Single.BackColor = Control.DefaultBackColor;
					button_Roll.BackColor = SystemColors.ActiveCaption;
					ClearRecordData();
					HorizontalControls( newMode );
					sharedData.dataRecMode = newMode;
					break;
			}

			// UI
			if ( running )										// start chart retrieving sampled data
			{
				Log.Debug("RUN");
				button_RunStop.BackColor = Color.LimeGreen;
				if ( sharedData.dataRecMode != DATA_REC_MODE.SINGLE )
					ClearRecordData();
				this.updateChartData = UPDATE_DUMMY;            // update chart with initial dummy data
				this.updateLogData = UPDATE_DUMMY;              // Reopen log file if logging is selected
				for (int i = 0; i < MAX_REC_CHANNELS; i++)      // No configuration allowed while device is sampling data
				{
					chSel[i].chk.Enabled = ( chSel[i].chk.Checked ? true : false );
					chSel[i].cb.Enabled = false;
				}
				groupBox_Trigger.Enabled = false;               // Disable trigger controls
				HistoryFunctions(HIST_FCT_DISABLE);               // disable history
			}
			else											// stop chart retrieving sampled data
			{
				Log.Debug("STOP");
				button_RunStop.BackColor = Color.Red;
				button_RunStop.Text = "START";
				this.updateLogData = UPDATE_CLOSE;
				for (int i = 0; i < MAX_REC_CHANNELS; i++)      // Configuration allowed while device is not sampling data
				{
					chSel[i].chk.Enabled = true;                // Recorded in last settings
					chSel[i].cb.Enabled = true;
				}
				groupBox_Trigger.Enabled = true;                // Enable trigger controls
				HistoryFunctions(HIST_FCT_ENABLE);
			}

			// send device sampling configuration
			if (running)
			{
				lastRecMode = sharedData.dataRecMode;
				dataRecConfig.recMode = (byte)sharedData.dataRecMode;
			}
			else
				dataRecConfig.recMode = (byte)0;

			dataRecConfig.sampleRate = UInt16.Parse(comboBox_SampleRate.SelectedValue.ToString());
			for (int i = 0; i < MAX_REC_CHANNELS; i++)
				dataRecConfig.chParIndex[i] = chSel[i].chk.Checked ? (UInt16)chSel[i].cb.SelectedValue : (UInt16)0;
			dataRecConfig.triggerChannel = chParamList[comboBox_TrgSource.SelectedIndex].parIdx;
			dataRecConfig.triggerEdge = Int16.Parse(comboBox_TrgSlope.SelectedValue.ToString());
			dataRecConfig.preTriggerSamples = (UInt16)this.preTriggerSamples;
			dataRecConfig.postTriggerSamples = (UInt16)this.postTriggerSamples;
			if (float.TryParse(textBox_TrgLevel.Text.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out float trgLevel))  // Always use decimal point up to ouput
				dataRecConfig.triggerLevel = trgLevel;

			Log.Debug( "Run={2} Samples: pre={0} post={1}", this.preTriggerSamples, this.postTriggerSamples, running );
			sharedData.waitSendRecCfg = true;                   // start transmission by GetData()
			sharedData.dataRecRun = running;
		}

		// Parameter change options
		private void HorizontalControls( DATA_REC_MODE mode )
		{
			switch ( mode )
			{
				case DATA_REC_MODE.AUTO:
				case DATA_REC_MODE.ROLL:
					btnHTrgPos.Enabled = false;
					hScrollHTrgPos.Enabled = false;
					ScaleHorizontal( mode );
					break;

				case DATA_REC_MODE.NORMAL:
				case DATA_REC_MODE.SINGLE:
					btnHTrgPos.Enabled = true;
					hScrollHTrgPos.Enabled = true;
					ScaleHorizontal( mode );
					break;
			}
		}

		// Shortly show DR is in chart printing mode
		private void ShowScopeRefresh()
		{
			button_RunStop.BackColor = Color.Orange;

			if ( timerScopeRefresh == null )
			{
				// Create a one-shot timer with a 200 ms interval.
				timerScopeRefresh = new System.Timers.Timer();
				timerScopeRefresh.AutoReset = false;
				timerScopeRefresh.SynchronizingObject = this;
				timerScopeRefresh.Interval = 200;
				// Hook up the Elapsed event for the timer. 
				timerScopeRefresh.Elapsed += ScopeRefreshReset;
			}

			timerScopeRefresh.Start();
		}

		// Restore run/stop color state
		private void ScopeRefreshReset(Object source, ElapsedEventArgs e)
		{
			button_RunStop.BackColor = (sharedData.dataRecRun) ? Color.LimeGreen : Color.Red;
		}

		// chart must know witch data channel is first/second/...
		private int GetSampledChannel( int idx, UInt32 dataTypes )
		{
			Int32 v = 0;
			for( int b = 0; b < MAX_REC_CHANNELS; b++ )
			{
				if (((dataTypes >> (4 * b)) & (UInt32)15) != (UInt16)DType.UNDEFINED)
				{
					if (idx == v)
						return b;
					v++;
				}
			}
			return 0;
		}

		// Message forwarded from ComManager
		public void ScopeComRxHandler( string comPort, MsgData msgData)
		{
			lock ( rxDataLock )
				rxMsg.Enqueue( msgData );
		}

		// Sampling Thread; Chart Data Background
		private void GetData()
		{
			Log.Verbose( string.Format("start {0}: ID {1}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId) );

			while (dataThreadRun)
			{
				if (updateChartData > 0)
				{
					if (chart.IsHandleCreated)
					{
						try
						{
							this.Invoke((MethodInvoker)delegate { UpdateChart(); });
						}
						catch {}
					}
					updateChartData = 0;
				}
				if (updateLogData > 0)
				{
					try
					{
						this.Invoke((MethodInvoker)delegate { UpdateLogData(); });
					}
					catch { }
					updateLogData = 0;
				}
				Thread.Sleep(20);
			}
			Log.Verbose( string.Format("exit {0}: ID {1}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId) );
		}

		// Called by timer
		private void UpdateChart()
		{
			bool doUpdate = false;
			int firstIdx = 0, lastIdx = 0;

			switch (updateChartData)        // switch for command from underlying functions
			{
				case UPDATE_DUMMY:          // Dummy data
					foreach (var ChSeries in chart.Series)              // clear any data
						ChSeries.Points.Clear();
					chart.Series[0].Points.AddXY( 0, Double.NaN );     // One Dummy NULL value to avoid view shift by default X-axles display 0-2
					break;

				case UPDATE_DATA:			// freshly sampled chart data
					{
						switch( lastRecMode )
						{
							case DATA_REC_MODE.STOP:
								doUpdate = false;
								break;

							case DATA_REC_MODE.AUTO:
							case DATA_REC_MODE.NORMAL:
							case DATA_REC_MODE.SINGLE:
								if ( recordData.Count >= lastDataIdx + noOfShowPoints )
								{
									firstIdx = lastDataIdx;
									lastIdx = firstIdx + noOfShowPoints;
									lastDataIdx = lastIdx;
									ShowScopeRefresh();
									ScopePageAdd( firstIdx, noOfShowPoints );   // prepare history record entry
									doUpdate = true;
								}
								break;

							case DATA_REC_MODE.ROLL:
								if (recordData.Count <= noOfShowPoints )
								{
									firstIdx = 0;
									lastIdx = recordData.Count;
									lastDataIdx = lastIdx;
								}
								else
								{
									firstIdx = recordData.Count - noOfShowPoints;
									lastIdx = recordData.Count;
									lastDataIdx = lastIdx;
								}
								doUpdate = true;
								break;

							default:
								break;
						}
						break;
					}
				case UPDATE_RESCALE:        // displayed chart data after mode or axis setting changed
					{
						if ( !sharedData.dataRecRun && recordData.Count > 0 )           // do not repaint while device is sampling and board is receiving chart data update
						{
							switch ( lastRecMode )
							{
								case DATA_REC_MODE.AUTO:
								case DATA_REC_MODE.ROLL:
									if (lastDataIdx < noOfShowPoints)
									{
										firstIdx = 0;
										lastIdx = lastDataIdx;
									}
									else
									{
										firstIdx = lastDataIdx - noOfShowPoints;
										lastIdx = lastDataIdx;
									}
									doUpdate = true;
									break;

								case DATA_REC_MODE.NORMAL:
								case DATA_REC_MODE.SINGLE:
									{
										// looking for most recent recorded data
										int rightPosIdx = 0;
										rightPosIdx = lastDataIdx - 1;
										for ( ; rightPosIdx > 0 ; rightPosIdx-- )
										{
											if ( recordData[rightPosIdx].trigger == false )
											{
												rightPosIdx++;
												break;
											}
										}

										firstIdx = rightPosIdx - preTriggerSamples;
										lastIdx = firstIdx + noOfShowPoints;
										doUpdate = true;
									}
									break;

								default:
									break;
							}

						}
						break;
					}
				case UPDATE_HISTORY_PAGE:
					firstIdx = scopePages[hScrollBar_Pages.Value].startIdx;
					lastIdx = firstIdx + scopePages[hScrollBar_Pages.Value].noOfPoints;
					doUpdate = true;
					break;

				case UPDATE_HISTORY_DATA:
					firstIdx = hScrollBar_MoveData.Value;
					lastIdx = firstIdx + noOfShowPoints;
					doUpdate = true;
					break;
			}

			if (doUpdate)
			{
				this.swChart.Restart();
				foreach (var chartValues in chart.Series)           // clear sample to be displayed
					chartValues.Points.Clear();
				this.label_DisplayedDataValue.Text = firstIdx.ToString() + "..." + (lastIdx - 1).ToString();

				double val, ofs;
				int xPos = 0;
				while (firstIdx < lastIdx)
				{
					if (firstIdx < 0 || firstIdx >= recordData.Count )  // NaN - Lines are not shown, Points are not sampled
					{
						chart.Series[0].Points.AddXY(xPos, double.NaN);
					}
					else
					{
						for (int ch = 0; ch < MAX_REC_CHANNELS; ch++)
						{
							if (chSel[ch].chk.Checked)
							{
								val = (Y_SCALE_MAX * recordData[firstIdx].ch[ch] / (vDiv[vDivIdx[ch]].div * Y_DIVISIONS));        // scale depending on Div
								ofs = Y_SCALE_PER_DIV * vOffset[ch];                                           // moving center line up/down
								val += ofs;
								chart.Series[ch].Points.AddXY(xPos, val);
							}
						}
					}
					firstIdx++;
					xPos++;
				}
			}
		}

		// Delete log data in List (not in CSV-File)
		private void ClearRecordData()
		{
			recordData.Clear();
			dataGridData.Rows.Clear();
			lastDataIdx = 0;
			logDataCount = 0;
			ScopePageClear();
			HistoryFunctions(HIST_FCT_CLEAR);
		}

		// Log File with cyclic update / continuos data logging checkbox
		private void UpdateLogData()
		{
			if( this.checkBox_AutoLogSampleData.Checked )
			{
				switch (updateLogData)
				{
					case UPDATE_DUMMY:										// Reopen the CSV file with new name
						{
							string[] chNames = new string[8];
							for (int ch = 0; ch < MAX_REC_CHANNELS; ch++)   // list all selected parameter names; a button for read / write index all or none channels may be useful for general use
								chNames[ch] = chParamList[((ComboBox)(tableLayoutPanel_Channels.Controls.Find(COMBO_CH_SELECTION + ch.ToString(), true)[0])).SelectedIndex].parName;
							string fileName = Path.Combine(settings.ScopeCsvPath, deviceName + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss") + ".csv");
							label_LogFileName.Text = csv.Create(fileName, richTextBox_CustomerInfo.Text, chNames );
						}
						break;

					default:
						while( logDataCount < recordData.Count )			// transfer All unstored samples (there may have been a mass transfer in device)
						{
							csv.Write( recordData[ logDataCount ] );		// only unstored new data
							logDataCount++;
						}
						if ( updateLogData == UPDATE_CLOSE )
						{
							csv.Close();
							label_LogFileName.Text = "Logfile closed";
						}
						break;
				}
			}
		}

		// x-scale data sampling rate; deactivate horizontal trigger position
		void ScaleHorizontal(DATA_REC_MODE mode)
		{
			if (hScrollBarHorizontal.Value < 0 || hScrollBarHorizontal.Value >= hDiv.Count)     // shift error in recorderChart.mdb
				hScrollBarHorizontal.Value = 0;

			hDivIdx = hScrollBarHorizontal.Maximum - hScrollBarHorizontal.Value;
			noOfXPoints = X_DIVISIONS * hDiv[hDivIdx].val / int.Parse(comboBox_SampleRate.SelectedValue.ToString());
			if (noOfXPoints < MIN_X_POINTS)
			{
				hScrollBarHorizontal.Value--;
				return; 		// avoid recursion by ValueChanged
			}
			foreach (var ChSeries in chart.Series)					// clear any data
				ChSeries.Points.Clear();
			chart.Series[0].Points.AddXY(0, Double.NaN);             // One Dummy NULL value to void view shift by default X-axles display 0-2

			// trigger possition is at 50% with ±5 step -> multiply by noOfXPoints / X_DIVISIONS to get factor for showing data points left/right
			preTriggerSamples = (UInt16)((hScrollHTrgPos.Value + 5) * (UInt16)(noOfXPoints / X_DIVISIONS));
			noOfShowPoints = (int)noOfXPoints + 1;
			postTriggerSamples = noOfShowPoints - preTriggerSamples;

			label_HorizontalDiv.Text = hDiv[hDivIdx].desc;
			this.chart.ChartAreas[0].AxisX.Minimum = 0;                     // correspond to data[0] and data[1] being value first drawn
			this.chart.ChartAreas[0].AxisX.Maximum = noOfXPoints;			// set new x-axis interval
			this.chart.ChartAreas[0].AxisX.Interval = noOfXPoints / X_DIVISIONS;
			this.chart.ChartAreas[0].AxisX.MajorGrid.Interval = noOfXPoints / 2.0;	// only border lines, center line handled by first label
			this.chart.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.LightGray;
			this.chart.ChartAreas[0].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
			this.chart.ChartAreas[0].AxisX.MajorGrid.Enabled = true;
			this.chart.ChartAreas[0].AxisX.MinorGrid.Interval = noOfXPoints / X_DIVISIONS;
			this.chart.ChartAreas[0].AxisX.MinorGrid.LineColor = Color.DimGray;
			this.chart.ChartAreas[0].AxisX.MinorGrid.LineDashStyle = ChartDashStyle.Dot;
			this.chart.ChartAreas[0].AxisX.MinorGrid.Enabled = true;
			CalcHorizontalCustomLabels( mode );
			Log.Debug("X-Points:{0} Interv:{1} PreTrigger:{2}", noOfXPoints, this.chart.ChartAreas[0].AxisX.Interval, preTriggerSamples);

			updateChartData = UPDATE_RESCALE;
		}

		// Dynamic labels, erase and creat new for every sampling x-scale selection
		public void CalcHorizontalCustomLabels( DATA_REC_MODE mode )
		{
			double pos = this.chart.ChartAreas[0].AxisX.MinorGrid.Interval;
			double left = 0 - (pos / 2);
			double right = 0 + (pos / 2);
			string unit = this.hDiv[hDivIdx].unit;
			double lblVal = hDiv[hDivIdx].xDiv * -5;             // move in stepps of division

			this.chart.ChartAreas[0].AxisX.CustomLabels.Clear();

			for (int i = 0; i <= X_DIVISIONS; i++)          // -5...+5 of X_DIVISIONS
			{
				CustomLabel curLabel = new CustomLabel(left, right, lblVal.ToString() + unit, 0, LabelMarkStyle.None, GridTickTypes.TickMark);
				this.chart.ChartAreas[0].AxisX.CustomLabels.Add(curLabel);
				left += pos;
				right += pos;
				lblVal += this.hDiv[hDivIdx].xDiv;
			}

			switch ( mode )
			{
				case DATA_REC_MODE.NORMAL:
				case DATA_REC_MODE.SINGLE:
					double trgLeftRight = ( this.hScrollHTrgPos.Value + 5 - 0.5 ) * ( this.chart.ChartAreas[0].AxisX.MinorGrid.Interval );
					CustomLabel trgLabel = new CustomLabel( trgLeftRight, trgLeftRight + pos, "-T-", 1, LabelMarkStyle.None );
					trgLabel.ForeColor = Color.White;
					this.chart.ChartAreas[0].AxisX.CustomLabels.Add(trgLabel);

					this.btnHTrgPos.Text = "Trg-Pos: " + this.hScrollHTrgPos.Value;
					break;
			}
		}

		// Dynamic labels, erase and creat new for every sampling x-scale selection
		public void CalcVerticalCustomLabels()
		{
			int numVertLabels = 9;
			int chIdx;
			string[] display = new string[numVertLabels];

			this.chart.ChartAreas[0].AxisY.CustomLabels.Clear();

			for (int i = 0; i < MAX_REC_CHANNELS; i++)
			{
				if(((CheckBox)(tableLayoutPanel_Channels.Controls.Find(CHK_CH_SELECTION + i.ToString(), true)[0])).Checked )
				{
					chIdx = vOffset[i] + 4;							// -4:+4  ->  0:8
					if (display[chIdx] == null)
						display[chIdx] = "";
					if (display[chIdx].Length > 0)
						display[chIdx] += ",";
					display[chIdx] += (i + 1).ToString();
				}
			}
			for (int i = 0; i < numVertLabels; i++)				// -4:+4  ->  0:8
			{
				if (display[i] != null )
				{
					double ofsLeft = -Y_SCALE_MAX + (i * (Y_SCALE_MAX / Y_DIVISIONS)) - (Y_SCALE_PER_DIV / 2);
					CustomLabel curLabel = new CustomLabel(ofsLeft, ofsLeft + Y_SCALE_PER_DIV, "CH " + display[i], 0, LabelMarkStyle.SideMark );
					if (display[i].Length == 1 )
						curLabel.ForeColor = chBackColorAry[Int32.Parse( display[i] ) - 1];     // Same color as selected chBox
					else
						curLabel.ForeColor = Color.White;													// More than one scaled along y-axis
					this.chart.ChartAreas[0].AxisY.CustomLabels.Add(curLabel);
				}
			}
		}

		// Button_History Window functions
		void HistoryFunctions(int mode)
		{
			switch( mode)
			{
				// Disable checkBox_History on starting sampling process
				case HIST_FCT_DISABLE:
					checkBox_History.Checked = false;
					groupBox_Data.Enabled = false;
					HistoryFunctions(HIST_FCT_BOTTON);
					break;

				// Enable checkBox_History on stopping sampling process
				case HIST_FCT_ENABLE:
					if (recordData.Count() > 0)
					{
						groupBox_Data.Enabled = true;
					}
					break;

				// Clear history display
				case HIST_FCT_CLEAR:
					this.label_DisplayedDataValue.Text ="";
					this.label_MoveData.Visible = false;
					this.hScrollBar_MoveData.Visible = false;
					this.label_ScreenPage.Visible = false;
					this.hScrollBar_Pages.Visible = false;
					break;

				// Pressed checkBox_History
				case HIST_FCT_BOTTON:
					if (checkBox_History.Checked)
					{
						this.checkBox_History.BackColor = SystemColors.ActiveCaption;
						this.chart.BackColor = SystemColors.ActiveCaption;
						switch ( (DATA_REC_MODE)(byte)recordData[0].mode )
						{
							case DATA_REC_MODE.AUTO:
							case DATA_REC_MODE.NORMAL:
							case DATA_REC_MODE.SINGLE:
								label_ScreenPage.Visible = true;
								hScrollBar_Pages.Visible = (scopePages.Count > 0);
								break;

							case DATA_REC_MODE.ROLL:
								this.hScrollBar_MoveData.LargeChange = 10;  // scroll 10 sampling points every mouse wheel
								this.hScrollBar_MoveData.Minimum = 0;
								if (recordData.Count() < noOfShowPoints)
								{
									label_MoveData.Visible = false;
									hScrollBar_MoveData.Visible = false;
									hScrollBar_MoveData.Value = 0;
								}
								else
								{
									label_MoveData.Visible = true;
									hScrollBar_MoveData.Visible = true;
									hScrollBar_MoveData.Maximum = recordData.Count() - noOfShowPoints + hScrollBar_MoveData.LargeChange;
									hScrollBar_MoveData.Value = recordData.Count() - noOfShowPoints;
								}
								label_ScreenPage.Visible = false;
								hScrollBar_Pages.Visible = false;
								break;
						}
						button_Auto.Enabled = false;
						button_Normal.Enabled = false;
						button_Single.Enabled = false;
						button_Roll.Enabled = false;
					}
					else
					{
						this.checkBox_History.BackColor = SystemColors.Control;
						this.chart.BackColor = Color.Gray;
						label_MoveData.Visible = false;
						hScrollBar_MoveData.Visible = false;
						button_Auto.Enabled = true;
						button_Normal.Enabled = true;
						button_Single.Enabled = true;
						button_Roll.Enabled = true;
					}
					break;
			}
		}

		// add last screenshot page to history
		void ScopePageAdd( int dataStartIdx, int noOfShowPoints )
		{
			scopePages.Add( new ScopePage(dataStartIdx, noOfShowPoints) );

			hScrollBar_Pages.LargeChange = 1;                                                   // scroll wheel changes one entry
			hScrollBar_Pages.Minimum = 0;
			hScrollBar_Pages.Maximum = scopePages.Count - 1 + hScrollBar_Pages.LargeChange - 1;  // maximum = last page index addable for more than one value at a time
			hScrollBar_Pages.Value = hScrollBar_Pages.Maximum;                                   // indicates page
			label_ScreenPage.Visible = true;
			label_ScreenPage.Text = "Screen Page " + (hScrollBar_Pages.Value + 1).ToString() + " of " + scopePages.Count.ToString();
		}

		// enter on trigger level changes chart
		private void textBox_TrgLevel_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				string temp = textBox_TrgLevel.Text.Replace(",", ".");
				if (!float.TryParse(temp, NumberStyles.Float, CultureInfo.InvariantCulture, out float levelF))
					TalmeroMessageBox.Show("Input format does not match to a number", "Scope", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				textBox_TrgLevel.Text = ValueConversion.F32ToString(levelF, 3);
			}
		}

		// ensure that drop down entry is CorrectValue
		private void comboBox_SampleRate_SelectedValueChanged(object sender, EventArgs e)
		{
			double noOfXPoints = X_DIVISIONS * hDiv[hDivIdx].val / int.Parse(comboBox_SampleRate.SelectedValue.ToString());
			while (noOfXPoints < MIN_X_POINTS)
			{
				hScrollBarHorizontal.Value -= 1;
				hDivIdx++;
				noOfXPoints = X_DIVISIONS * hDiv[hDivIdx].val / int.Parse(comboBox_SampleRate.SelectedValue.ToString());
			}
			ScaleHorizontal( sharedData.dataRecMode );
		}

		// Clear history page entries
		private void ScopePageClear()
		{
			scopePages.Clear();

			hScrollBar_Pages.Minimum = 0;
			hScrollBar_Pages.Maximum = 0;
			hScrollBar_Pages.Value = 0;
			hScrollBar_Pages.Visible = false;
			label_ScreenPage.Text = "";
		}

	} // class

} // namespace
