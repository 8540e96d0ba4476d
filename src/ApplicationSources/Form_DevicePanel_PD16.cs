/*
 * Presents a bus device's parameters as grouped, editable tables and keeps them in step with the
 * device over the PD16 protocol. A background thread calls StateMachine on the UI thread roughly
 * every 10 ms. StateMachine loads the device description (akfData), builds one table per group and
 * reads every parameter once. After that it walks cycList to poll watched values and handles one
 * pending write (pd16Write) at a time. Received messages go through DevicePanelRxHandler into the
 * locked rxMsg queue, and the protocol parser takes them out through GetRxMsg. The watch and error
 * child windows share ParameterArray entries and control polling through bit flags in cycList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CYBERA;

namespace CYBERA
{

    public partial class Form_DevicePanel_PD16 : Form
    {
        #region <<< > >>>

        /// <summary>
        /// Decides how ReplyTimeout behaves: a cyclic timeout closes the panel without a message,
        /// while any other text is shown in a message box first.
        /// </summary>
        private string timeoutMessage = "";
        private readonly string MSG_WR_PAR_TIMEOUT = "Write Parameter Timeout";
        private readonly string MSG_CYC_TIMEOUT = "Cyclic Timeout";

        /// <summary>
        /// Taken from MdiParent in the Shown handler and used as the MDI parent of the watch and
        /// error windows.
        /// </summary>
        private Form_Main MainForm;
        private Settings settings;
        private Devices devices;
        private string deviceComPort;
        private byte deviceAddress;
        /// <summary>
        /// Protocol helper that sends read and write requests and parses replies; the same instance
        /// is passed to the import and export dialogs.
        /// </summary>
        private PD16Protocol Interface;
        private string deviceName;
        /// <summary>
        /// Device description loaded in LoadAKF; it supplies groups, parameter sets, enum lists and
        /// flag tests, and converts between raw digits and displayed values.
        /// </summary>
        private PD16AKF akfData;
        /// <summary>
        /// Language index read from settings for this window; it is compared with the language
        /// combo box to decide whether a change needs a reload.
        /// </summary>
        private int akfLangIdx;
        /// <summary>
        /// Port, bus address and device name joined by commas; it is the key for stored bounds,
        /// language and reopen flags, and it is also the worker thread's name.
        /// </summary>
        public  string windowName;
        /// <summary>
        /// Text shown by the Error state just before the panel closes.
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// Counts consecutive cyclic read timeouts; any successful cyclic reply resets it, and
        /// reaching CYCLIC_TIMEOUT_CNT_MAX closes the panel.
        /// </summary>
        private int cyclicTimeoutCnt;
        /// <summary>
        /// Index into cycList of the entry being polled; it is -1 before the first search so that
        /// the search starts at index 0.
        /// </summary>
        private int cycIdx;
        /// <summary>
        /// Number of SearchNextCyclicParam calls since cycList last wrapped around; each wrap
        /// resets it to 0.
        /// </summary>
        private int cycWatchCnt;

        /// <summary>
        /// parIdx of the cycList entry for address 1, added when no real parameter has that
        /// address; its replies are read but never stored in ParameterArray.
        /// </summary>
        private const int CYC_DUMMY_IDX = 999999;
        /// <summary>
        /// An entry is polled while either bit is set: CYCLIC_BIT follows the selected group and
        /// WATCH_BIT follows the open child windows.
        /// </summary>
        private const uint CYCLIC_BIT = 0x00000001;      //1 = cyclik update
        private const uint WATCH_BIT = 0x00000002;      //1 = watchkyklik update

        /// <summary>
        /// One row of the layout read from the description: either a group headline (parAdr 0, type
        /// GroupHeadline) or a parameter with its bus address and data type.
        /// </summary>
        public class AkfList
        {
            public int parAdr;
            public DType dataType;
            public string name = "";

            public AkfList()
            {
            }
            public AkfList(int p, string n, DType dt)
            {
                parAdr = p;
                name = n;
                dataType = dt;
            }
        }
        /// <summary>
        /// Keyed by position, so key order gives the device-name headline (key 0) first, then
        /// groups and parameters in their described order. Add throws if a group key equals a
        /// parameter position.
        /// </summary>
        private SortedList<int, AkfList> akfList = new SortedList<int, AkfList>();
        /// <summary>
        /// Reused by ReadParameters to hold the row being processed.
        /// </summary>
        private AkfList akfListEntry = new AkfList();

        /// <summary>
        /// Tells the initial read which ParameterArray slot a reply belongs to, and whether the
        /// reply carries the high word, the low word or a whole 16-bit value.
        /// </summary>
        public class Adr2IdxList
        {
            public int idx;
            public PD16Protocol.PD16 mode;
            public Adr2IdxList(int i, PD16Protocol.PD16 m)
            {
                idx = i;
                mode = m;
            }
        }

        /// <summary>
        /// One pollable parameter: its bus address, its ParameterArray index and its read mode
        /// (16-bit, or 32-bit starting with the high word).
        /// </summary>
        public class CycList
        {
            public uint watch;      //state:watched parameter
            public int parMod;
            public int parAdr;
            public int parIdx;
            public PD16Protocol.PD16 mode;

            /// <summary>
            /// watch defaults to 0, so a new entry is not polled until one of its bits is set.
            /// </summary>
            public CycList(int a, int i, PD16Protocol.PD16 m, uint w = 0)
            {
                parAdr = a;
                parIdx = i;
                mode = m;
                watch = w;
            }
        }

        /// <summary>
        /// Outstanding initial reads, keyed by the address each reply will carry. A 32-bit
        /// parameter at address n has two keys: n for the high word and n + 1 for the low word.
        /// Keys are removed as replies arrive, so an empty list means the read is complete.
        /// </summary>
        SortedList<int, Adr2IdxList> parAdr2IdxList = new SortedList<int, Adr2IdxList>();
        /// <summary>
        /// Holds every FAILURE or MEASURE parameter, plus the address-1 entry when it is added;
        /// SearchNextCyclicParam walks it in list order.
        /// </summary>
        List<CycList> cycList = new List<CycList>();

        /// <summary>
        /// Address and mode of the current read; during a 32-bit cyclic read, the high-word reply
        /// triggers the low-word read from these values.
        /// </summary>
        private PD16Data pd16Request = new PD16Data();
        private PD16Data pd16Response;
        /// <summary>
        /// A nonzero parAdr means a write is waiting to be sent or waiting for its reply;
        /// completion or a rejected device ID sets it back to 0.
        /// </summary>
        private PD16Data pd16Write = new PD16Data();
        /// <summary>
        /// Read through CloseReasonTimeout: the ReplyTimeout state sets it to true and the Error
        /// state sets it to false.
        /// </summary>
        private bool closeReasonTimeout;

        #endregion

        #region <<< define / variables >>>

        public const int GROUP_HEADLINE_ID_FACTOR =  10000;
        public const int MAIN_TIMER_INTERVAL_INIT = 10;
        /// <summary>
        /// Passed to CyclicUpdateTimer.Set as the pause between one cyclic reply or timeout and the
        /// next poll.
        /// </summary>
        public const int CYCLICUPDATE_INTERVAL = 10;
        /// <summary>
        /// With the pre-increment check in CyclicUpdateIdle, the tenth consecutive cyclic timeout
        /// closes the panel.
        /// </summary>
        public const int CYCLIC_TIMEOUT_CNT_MAX = 10;

        /// <summary>
        /// Upper bounds for the description. There may be at most 50 headlines (the device-name
        /// headline included, since each headline gets a table) and at most 500 akfList rows in
        /// total, because each row indexes the arrays below by its position in akfList.
        /// </summary>
        public  const int MAX_PARAM_TABLES_COUNT = 50;
        public  const int MAX_PARAM_COUNT = 500;
        /// <summary>
        /// Number of akfList rows once the initial read has finished. It stays 0 while the panel is
        /// being built, so SelectVisibleParamTable and EnableControlsAndAddEventHandlers skip the
        /// half-built entries.
        /// </summary>
        private int ParameterCount;
        /// <summary>
        /// The limit counts UTF-8 bytes, not characters, of text typed into a value box.
        /// </summary>
        private const int MaxParaStringLength = 25;
        /// <summary>
        /// One table per group; all of them sit in cell (1,0) of TableLayoutPanelMain and only the
        /// selected one is visible.
        /// </summary>
        private TableLayoutPanel[] ParamTable = new TableLayoutPanel[MAX_PARAM_TABLES_COUNT];
        /// <summary>
        /// These arrays are indexed by ParIdx, the row's position in akfList. Slots for hidden rows
        /// and headline rows stay null.
        /// </summary>
        private Label[] ParamNumberLabel = new Label[MAX_PARAM_COUNT];
        private Label[] ParamNameLabel = new Label[MAX_PARAM_COUNT];
        private Label[] ParamUnitLabel = new Label[MAX_PARAM_COUNT];
        private TextBox[] ParamValueTextBox = new TextBox[MAX_PARAM_COUNT];
        private ComboBox[] ParamValueComboBox = new ComboBox[MAX_PARAM_COUNT];
        private CheckBox[] ParamValueCheckBox = new CheckBox[MAX_PARAM_COUNT];
        private Button[] ParamValueButton = new Button[MAX_PARAM_COUNT];
        private ToolTip[] ParamToolTip = new ToolTip[MAX_PARAM_COUNT];
        /// <summary>
        /// The import and export dialogs receive this array by reference, and the watch and failure
        /// lists hold the same Parameter objects.
        /// </summary>
        private Parameter[] ParameterArray = new Parameter[MAX_PARAM_COUNT];
        /// <summary>
        /// Enum choices keyed by parameter address; only parameters with a non-empty enum list get
        /// an entry.
        /// </summary>
        private Dictionary<int, List<PD16EnumEntry>> EnumDict = new Dictionary<int, List<PD16EnumEntry>>();
        private ComManager ComMgr = ComManager.Instance;
        /// <summary>
        /// While false, no new cyclic read is started, but replies already being awaited are still
        /// handled. The export and import buttons clear it for the length of their work.
        /// </summary>
        private bool CyclicUpdateEnabled;
        /// <summary>
        /// Set by import and by a language change; the next StateMachine call then restarts from
        /// Start and rebuilds the whole panel.
        /// </summary>
        private bool Reload;
        /// <summary>
        /// Counts messages dequeued since the last timer tick; a nonzero count toggles the activity
        /// indicator.
        /// </summary>
        private int rxCnt;

        //Watch window & Failure window
        private Button btnWatchWindow;
        /// <summary>
        /// Created by CreateButtons only when there is something to offer, so they stay null for
        /// devices without watch or failure parameters, or with a single language.
        /// </summary>
        private Button btnFailureWindow;
        private ComboBox cblLanguageSelection;
        private readonly string openWatch = "Open Watch";
        private readonly string closeWatch = "Close Watch";
        private readonly string openFailure = "Open Errors";
        private readonly string closeFailure = "Close Errors";
        /// <summary>
        /// Watch (MEASURE) and failure (FAILURE) parameters keyed by position; a parameter is in at
        /// most one of the two lists. The child windows receive these lists on every refresh.
        /// </summary>
        SortedList<int, Parameter> watchList = new SortedList<int, Parameter>();
        SortedList<int, Parameter> failureList = new SortedList<int, Parameter>();
        /// <summary>
        /// Null while the window is closed; the FormClosed handlers reset them when a window is
        /// closed from its own frame.
        /// </summary>
        Form_WatchWindow_PD16_32 watchWindow = null;
        Form_ErrorWindow_PD16 failureWindow = null;

        /// <summary>
        /// Receives nothing itself: it only calls StateMachine on the UI thread at a fixed pace
        /// until rxThreadRun is cleared.
        /// </summary>
        private Thread rxThread;
        /// <summary>
        /// Guards rxMsg between DevicePanelRxHandler, which enqueues, and GetRxMsg, which dequeues.
        /// </summary>
        private readonly object rxDataLock = new object();
        private Queue<MsgData> rxMsg = new Queue<MsgData>();
        private bool rxThreadRun;

        /// <summary>
        /// Start and WaitProtocol clear the panel, LoadAKF reads the description, ReadParameters
        /// queues one read per parameter, and WaitReadParameters collects the replies.
        /// EnableControls shows the tables, CyclicUpdate prepares polling, and CyclicUpdateIdle
        /// then runs until ReplyTimeout or Error closes the form.
        /// </summary>
        private enum ParaState
        {
            Start,
            LoadAKF,
            WaitProtocol,
            ReadParameters,
            WaitReadParameters,
            EnableControls,
            CyclicUpdate,
            CyclicUpdateIdle,
            ReplyTimeout,
            Error,
            Idle
        }
        private ParaState State;
        /// <summary>
        /// Row counter of ReadParameters; it ends equal to the number of akfList rows, which
        /// EnableControls copies into ParameterCount.
        /// </summary>
        private int tmpIdx;
        /// <summary>
        /// Index of the group table being filled; it starts at -1 so that the first headline makes
        /// it 0.
        /// </summary>
        int TableIndex;
        private int selectedTableIndex = 0;
        /// <summary>
        /// Set while the popup handler rewrites a tooltip, so the handler skips the event raised by
        /// its own change.
        /// </summary>
        private bool _updatingToolTip;
        /// <summary>
        /// True while a writable value text box has focus; the hover handlers then leave focus
        /// where it is.
        /// </summary>
        private bool AnyTextBoxFocused;

        /// <summary>
        /// Measures the time from loading the description to enabling the controls; the result is
        /// logged once.
        /// </summary>
        private Stopwatch T1 = new Stopwatch();
        /// <summary>
        /// During the initial read, measures the time since the last parsed reply; more than 500 ms
        /// without one ends in the Error state.
        /// </summary>
        private Stopwatch CyleTime = new Stopwatch();
        private TimeoutClass Timeout = new TimeoutClass();
        /// <summary>
        /// Pause before the next cyclic read.
        /// </summary>
        private TimeoutClass CyclicUpdateTimer = new TimeoutClass();
        /// <summary>
        /// Wait for a cyclic read reply; it also covers the low-word read of a 32-bit value.
        /// </summary>
        private TimeoutClass CyclicReplyTimeout = new TimeoutClass();
        /// <summary>
        /// Wait for a write reply; while it runs, the idle state handles nothing else.
        /// </summary>
        private TimeoutClass WriteReplyTimeout = new TimeoutClass();

        #endregion

        #region <<< #### Form_DevicePanel #### >>>

        /// <summary>
        /// Registers DevicePanelRxHandler with the port first, then restores saved bounds and sets
        /// this window's reopen flag. Last it starts the indicator timer and the worker thread,
        /// whose first call runs the Start state.
        /// </summary>
        public Form_DevicePanel_PD16(string comPort, byte Address, string devName)
        {
            InitializeComponent();
            deviceComPort = comPort;
            deviceAddress = Address;
            deviceName = devName;
            Interface = new PD16Protocol();
            settings = Settings.Instance;
            devices = Devices.Instance;

            // From here on, messages for this port arrive through DevicePanelRxHandler;
            // FormClosing releases the port with the same handler.
            ComMgr.ConnectPort(deviceComPort, devices.GetDeviceInfo(deviceComPort, deviceAddress).protocolType, DevicePanelRxHandler, 0);

            windowName = string.Join(",", new string[] { deviceComPort, deviceAddress.ToString(), deviceName });

            State = ParaState.Start;

            Text = "[" + deviceComPort + " : " + deviceAddress.ToString() + "] " + deviceName;
            Serilog.Log.Information("Form_DevicePanel_PD16:Open:" + Text);

            FormWindowState state;
            Rectangle rectangle;
            // An empty rectangle means no bounds are stored, so the default start position is
            // kept.
            rectangle = settings.Bounds(WndType.Device, windowName, out state);
            if (rectangle != Rectangle.Empty)
            {
                StartPosition = FormStartPosition.Manual;
                DesktopBounds = rectangle;
            }

            // Sets this window's reopen flag; FormClosing clears it again.
            settings.ReOpen(windowName, true);
            timer.Start();
            rxThreadRun = true;
            // A background thread never keeps the process alive; naming it after windowName ties
            // its log lines to this panel.
            rxThread = new Thread(RxThread) { Name = windowName,  IsBackground = true };
            rxThread.Start();
        }
        private void Form_DevicePanel_PD16_Shown(object sender, EventArgs e)
        {
            // The MDI parent is known only after the form is shown; the child windows use it as
            // their own MDI parent.
            MainForm = (Form_Main)MdiParent;
        }

        #endregion

        #region <<< #### methods #### >>>

        /// <summary>
        /// Every 10 ms or so, runs StateMachine synchronously on the UI thread through Invoke, so
        /// state-machine work and control access stay on the UI thread. Any exception from Invoke
        /// or StateMachine is ignored and the loop goes on. The loop ends after FormClosing clears
        /// rxThreadRun.
        /// </summary>
        private void RxThread()
        {
            Serilog.Log.Verbose(string.Format("start {0}: ID {1}"
                , Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));
            while (rxThreadRun)
            {
                try
                {
                    Invoke((MethodInvoker)delegate  {
                        StateMachine();
                    });
                }
                catch { }
                //
                Thread.Sleep(10);
            }
            Serilog.Log.Verbose(string.Format("DevPD16:RxThread:exit {0}: ID {1}"
                , Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));
        }
        /// <summary>
        /// Adds the optional header controls from the left: a watch button if there are watch
        /// parameters, an error button if there are failure parameters, and a language selector if
        /// the description offers more than one language. The null checks keep the existing
        /// controls after a reload. For example, with only failure parameters the error button
        /// takes column 0. It then reopens the child windows whose reopen flag is set.
        /// </summary>
        private void CreateButtons()
        {
            int panelColumnIndex = 0;

            if (btnWatchWindow == null && watchList.Count > 0)
            {
                btnWatchWindow = new Button();
                btnWatchWindow.Dock = System.Windows.Forms.DockStyle.Fill;
                btnWatchWindow.Name = "btnWatchWindow";
                btnWatchWindow.Text = openWatch;
                btnWatchWindow.UseVisualStyleBackColor = true;
                btnWatchWindow.Click += new System.EventHandler(btnWatchWindow_Click);
                btnWatchWindow.Visible = true;
                tableLayoutPanel_Buttons.Controls.Add(btnWatchWindow, panelColumnIndex++, 0);
            }
            if (btnFailureWindow == null && failureList.Count > 0)
            {
                btnFailureWindow = new Button();
                btnFailureWindow.Dock = System.Windows.Forms.DockStyle.Fill;
                btnFailureWindow.Name = "btnFailureWindow";
                btnFailureWindow.Text = openFailure;
                btnFailureWindow.UseVisualStyleBackColor = true;
                btnFailureWindow.Click += new System.EventHandler(btnFailureWindow_Click);
                btnFailureWindow.Visible = true;
                tableLayoutPanel_Buttons.Controls.Add(btnFailureWindow, panelColumnIndex++, 0);
            }

            // The column index is not advanced here; the language box simply takes the next free
            // column.
            if (cblLanguageSelection == null && akfData.GetLanguages().Count > 1)
            {
                cblLanguageSelection = new ComboBox();
                cblLanguageSelection.DataSource = akfData.GetLanguages();
                tableLayoutPanel_Buttons.Controls.Add(cblLanguageSelection, panelColumnIndex, 0);
                // Falls back to the first language if the stored index is out of range for this
                // description.
                cblLanguageSelection.SelectedIndex = (akfLangIdx < akfData.GetLanguages().Count) ? akfLangIdx : 0;
                cblLanguageSelection.SelectionChangeCommitted += new EventHandler(cblLanguageSelection_SelectionChangeCommitted);
            }
            string table = string.Join(",", new string[] { windowName, "WatchWindow" });
            // If this child window's stored reopen flag is set, the window is opened and the flag
            // cleared, so a later reload does not open it again.
            if (settings.ReOpen(table))
            {
                WatchWindow(true);
                settings.ReOpen(table, false);
            }
            table = string.Join(",", new string[] { windowName, "ErrorWindow" });
            if (settings.ReOpen(table))
            {
                ToggleErrorWindow();
                settings.ReOpen(table, false);
            }
            // Import is offered only above user level 0; export is offered to every user.
            btnImportParameter.Visible = settings.UserLevel > 0;
            btnExportParameter.Visible = true;
        }

        /// <summary>
        /// Disposes every generated table, label, value control and tooltip, and empties the lists
        /// built from the description, so the next build starts from nothing. ParameterArray,
        /// akfList and parAdr2IdxList are left alone because LoadAKF and ReadParameters overwrite
        /// or clear them. It runs on every restart and when the form closes.
        /// </summary>
        private void ClearAll()
        {
            for (int i = 0; i < MAX_PARAM_TABLES_COUNT; i++)
            {
                if (ParamTable[i] != null) ParamTable[i].Dispose();
            }
            for (int i = 0; i < MAX_PARAM_COUNT; i++)
            {
                if (ParamNumberLabel[i] != null) ParamNumberLabel[i].Dispose();
                if (ParamNameLabel[i] != null) ParamNameLabel[i].Dispose();
                if (ParamUnitLabel[i] != null) ParamUnitLabel[i].Dispose();
                if (ParamValueTextBox[i] != null) ParamValueTextBox[i].Dispose();
                if (ParamValueComboBox[i] != null) ParamValueComboBox[i].Dispose();
                if (ParamToolTip[i] != null) ParamToolTip[i].Dispose();
            }
            ParameterCount = 0;
            EnumDict.Clear();
            watchList.Clear();
            failureList.Clear();
            cycList.Clear();
            ListBoxGroupSelector.Items.Clear();
        }

        /// <summary>
        /// Runs one step of the panel's lifecycle per call. Each state does a bounded amount of
        /// work and sets the next state; a few states stay put until their condition holds.
        /// </summary>
        private void StateMachine()
        {
            // An import or a language change requests a full rebuild from any state.
            if (Reload)
            {
                Reload = false;
                State = ParaState.Start;
            }

            switch (State)
            {
                // WaitProtocol takes the same reset path as Start.
                case ParaState.Start:
                case ParaState.WaitProtocol:
                    ClearAll();
                    tmpIdx = 0;
                    TableIndex = -1;
                    ListBoxGroupSelector.Enabled = false;
                    State = ParaState.LoadAKF;
                    break;
                case ParaState.LoadAKF:
                    akfLangIdx = settings.AkfLanguage(windowName);
                    // The description is loaded again on every restart so that a changed language
                    // takes effect.
                    akfData = new PD16AKF(devices.GetDeviceInfo(deviceComPort, deviceAddress).akf);
                    // Opening must succeed and the description must define at least one parameter;
                    // otherwise the Error state shows a message and closes the panel.
                    if (akfData.Open(akfLangIdx) && (akfData.ParameterCount() > 0))
                    {
                        akfList.Clear();
                        // Key 0 holds the device name as the first headline, so any parameter
                        // positioned before the first group ends up in table 0 under the device
                        // name.
                        akfList.Add(0, new AkfList(0, akfData.DeviceName, DType.GroupHeadline));
                        foreach (KeyValuePair<int, String> group in akfData.GetGroupList())
                        {
                            akfList.Add(group.Key, new AkfList(0, group.Value, DType.GroupHeadline));
                        }
                        foreach (KeyValuePair<int, PD16AKF.AkfParSet> para in akfData.GetParameterSet())
                        {
                            // Because rows are keyed by position, the tables show parameters in
                            // described order whatever their addresses are.
                            akfList.Add(para.Value.position, new AkfList(para.Key, para.Value.name, para.Value.dataType));
                        }

                        EnumDict.Clear();
                        List<PD16EnumEntry> values;
                        // Copies each non-empty enum list into a PD16EnumEntry list.
                        // GenerateParameterLine expects an entry here for every Enum-type
                        // parameter.
                        foreach (KeyValuePair<int, PD16AKF.AkfParSet> e in akfData.GetParameterSet())
                        {
                            if (e.Value.enumList.Count() > 0)
                            {
                                values = new List<PD16EnumEntry>();
                                foreach (KeyValuePair<int, string> f in e.Value.enumList)
                                {
                                    values.Add(new PD16EnumEntry((long)f.Key, f.Value));
                                }
                                EnumDict.Add(e.Key, values);
                            }
                        }

                        // ParameterCount stays 0 during the build, so the SelectedIndex changes
                        // made by GenerateParameterTable only switch which table is visible.
                        ParameterCount = 0;
                        TableIndex = -1;
                        tmpIdx = 0;
                        toolStripStatusLabel.Text = "collecting data...";
                        T1.Start();
                        State = ParaState.ReadParameters;
                    }
                    else
                    {
                        errorMessage = string.Format("no AKF data for {0} found", akfData.deviceID);
                        Serilog.Log.Warning(errorMessage);
                        State = ParaState.Error;
                    }
                    break;
                case ParaState.ReadParameters:
                    Serilog.Log.Debug("ParaState.ReadParameters");
                    parAdr2IdxList.Clear();
                    tmpIdx = 0;
                    // Spins until the port's transmit queue is empty before queueing a burst of
                    // reads; the number of spins is logged.
                    while (!ComMgr.IsTxQueueEmpty(deviceComPort))
                    {
                        tmpIdx++;
                    }
                    if (tmpIdx > 0) Serilog.Log.Debug(string.Format("IsTxQueueEmpty: wait {0}", tmpIdx));
                    tmpIdx = 0;

                    PD16AKF.AkfParSet akfParSet;
                    // Walks akfList in position order, with tmpIdx serving as both row number and
                    // ParameterArray index. A headline opens a new table; any other row becomes a
                    // parameter of the most recent table.
                    while (tmpIdx < akfList.Count())
                    {
                        // akfentry
                        akfListEntry = akfList.Values[tmpIdx];
                        if (akfListEntry.dataType == DType.GroupHeadline)
                        {
                            Serilog.Log.Debug("Group:" + akfListEntry.name);
                            TableIndex++;
                            ParameterArray[tmpIdx] = new Parameter();
                            ParameterArray[tmpIdx].parData.ParIdx = tmpIdx;
                            ParameterArray[tmpIdx].parData.DataType = DType.GroupHeadline;
                            ParameterArray[tmpIdx].viewPermission = true;
                            ParameterArray[tmpIdx].writePermission = false;
                            ParameterArray[tmpIdx].parData.Name = akfListEntry.name;
                            // Creating the table also adds the group name to the selector list and
                            // selects it.
                            GenerateParameterTable(TableIndex, ParameterArray[tmpIdx].parData.Name);
                        }
                        else
                        {
                            // akfParSet
                            akfParSet = akfData.GetParameter(akfListEntry.parAdr);

                            // parameter-array
                            ParameterArray[tmpIdx] = new Parameter();
                            ParameterArray[tmpIdx].grpSelectionIdx = TableIndex;
                            ParameterArray[tmpIdx].parData.ParIdx = tmpIdx;
                            ParameterArray[tmpIdx].parData.Name = akfListEntry.name;
                            ParameterArray[tmpIdx].parData.ParAddr = akfListEntry.parAdr;
                            ParameterArray[tmpIdx].parData.Unit = akfParSet.unit;
                            ParameterArray[tmpIdx].parPD16_32.help = akfParSet.help;
                            ParameterArray[tmpIdx].parPD16_32.position = akfParSet.position;
                            // BIT32 in the flags makes this a two-word parameter whose reads start
                            // with the high word.
                            ParameterArray[tmpIdx].parPD16_32.mode = akfData.GetProperties((ushort)akfListEntry.parAdr, (ushort)PD16AKF.AKF_FLAG.BIT32) ? PD16Protocol.PD16.MODE_32BIT_HI : PD16Protocol.PD16.MODE_16BIT;
                            ParameterArray[tmpIdx].parPD16_32.akfFlags = akfParSet.flags;
                            ParameterArray[tmpIdx].viewPermission = true;
                            ParameterArray[tmpIdx].parData.DataType = akfParSet.dataType;

                            GenerateParameterLine(ParameterArray[tmpIdx]);  //sets cyclic
                            // Registers the reply address before sending. Add throws if two
                            // parameters share a key, and a 32-bit parameter also occupies address
                            // + 1.
                            parAdr2IdxList.Add(akfListEntry.parAdr, new Adr2IdxList(tmpIdx, ParameterArray[tmpIdx].parPD16_32.mode));

                            pd16Request.parAdr = (ushort)akfListEntry.parAdr;
                            pd16Request.mode = ParameterArray[tmpIdx].parPD16_32.mode;
                            // Sends at once, so every read for the description is queued within
                            // this single step.
                            Interface.SendReadParaValue(deviceComPort, deviceAddress, pd16Request.mode, pd16Request.parAdr, 300);
                            if (pd16Request.mode == PD16Protocol.PD16.MODE_32BIT_HI)
                            {
                                // The low-word reply is expected under address + 1, even though
                                // the request is sent for the base address.
                                parAdr2IdxList.Add(akfListEntry.parAdr + 1, new Adr2IdxList(tmpIdx, PD16Protocol.PD16.MODE_32BIT_LO));
                                pd16Request.mode = PD16Protocol.PD16.MODE_32BIT_LO;
                                Interface.SendReadParaValue(deviceComPort, deviceAddress, pd16Request.mode, pd16Request.parAdr, 300);
                            }
                        }
                        tmpIdx++;
                    }
                    Serilog.Log.Debug(string.Format("TxQueue filled {0}", parAdr2IdxList.Count));
                    // Starts the reply watchdog that WaitReadParameters checks.
                    CyleTime.Start();
                    State = ParaState.WaitReadParameters;
                    break;
                case ParaState.WaitReadParameters:
                    // Keeps parsing while messages are queued; the parser is given GetRxMsg as its
                    // message source.
                    while (rxMsg.Count > 0)
                    {
                        int response = Interface.ParsePD16Response(deviceComPort, out pd16Response, GetRxMsg);
                        // Only a parsed reply (result 1) is used. Any parsed reply restarts the
                        // watchdog, even one for an unexpected address.
                        if (response == 1)
                        {
                            CyleTime.Restart();
                            if (parAdr2IdxList.ContainsKey((int)pd16Response.parAdr))
                            {
                                Adr2IdxList listEntry = parAdr2IdxList[(int)pd16Response.parAdr];
                                // A 32-bit value is built from two replies: the high word, shifted
                                // left 16 bits, replaces digits, and then the low word is added
                                // and the value shown. Example: high 0x0001 and low 0x0002 give
                                // 0x00010002 = 65538. The high-word reply therefore has to arrive
                                // first.
                                switch (listEntry.mode)
                                {
                                    case PD16Protocol.PD16.MODE_32BIT_HI:
                                        ParameterArray[listEntry.idx].parPD16_32.digits = (pd16Response.parValue << 16);
                                        break;
                                    case PD16Protocol.PD16.MODE_32BIT_LO:
                                        ParameterArray[listEntry.idx].parPD16_32.digits += pd16Response.parValue;
                                        UpdateDisplayedValue(ParameterArray[listEntry.idx]);
                                        break;
                                    case PD16Protocol.PD16.MODE_16BIT:
                                        ParameterArray[listEntry.idx].parPD16_32.digits = (pd16Response.parValue);
                                        UpdateDisplayedValue(ParameterArray[listEntry.idx]);
                                        break;
                                }
                                // Once the key is removed, a repeated reply for the same address
                                // is logged as unexpected.
                                parAdr2IdxList.Remove((int)pd16Response.parAdr);
                            }
                            else
                            {
                                errorMessage = string.Format("PD16 Unexpected Parameter Response {0}", pd16Response.parAdr);
                                Serilog.Log.Information(errorMessage);
                            }
                        }
                    }
                    // 500 ms without any parsed reply ends the read with an error that states how
                    // many replies are missing.
                    if (CyleTime.IsRunning && CyleTime.ElapsedMilliseconds > 50 * 10)
                    {
                        errorMessage = string.Format("PD16 Read Timeout ({0} missing parameter)", parAdr2IdxList.Count);
                        Serilog.Log.Information(errorMessage);
                        State = ParaState.Error;
                    }
                    // This test comes after the timeout test, so a read that completes in the same
                    // step moves on to EnableControls even if the timeout had just set Error.
                    if (parAdr2IdxList.Count == 0)
                    {
                        State = ParaState.EnableControls;
                    }
                    break;
                case ParaState.EnableControls:
                    // From here on ParameterCount covers every row, which enables the loops that
                    // depend on it.
                    ParameterCount = tmpIdx;
                    TableLayoutPanelMain.Visible = true;

                    // Clears any WATCH_BIT, so only the selected group is polled until a child
                    // window opens.
                    PollWatchParameter(false);
                    PollFailureParameter(false);
                    CreateButtons();

                    // Selecting group 0 runs SelectVisibleParamTable, which sets CYCLIC_BIT for
                    // that group's cyclic parameters.
                    ListBoxGroupSelector.SelectedIndex = 0;
                    ListBoxGroupSelector.Enabled = true;
                    // Runs once per build, and the controls are new after every rebuild, so
                    // handlers are never attached twice.
                    EnableControlsAndAddEventHandlers();
                    btnImportParameter.Enabled = true;
                    btnExportParameter.Enabled = true;
                    toolStripStatusLabel.Text = "";
                    if (T1.IsRunning)
                    {
                        Serilog.Log.Debug(string.Format("ConnectionTime: {0}ms for {1} Params", T1.ElapsedMilliseconds, akfList.Count()));
                        T1.Stop();
                    }
                    State = ParaState.CyclicUpdate;
                    break;
                case ParaState.CyclicUpdate:
                    // Prepares polling: finds the first entry with a watch bit (adding the
                    // address-1 entry if needed), starts the poll interval and stops both reply
                    // timers.
                    cycIdx = -1;
                    SearchNextCyclicParam();
                    CyclicUpdateEnabled = true;
                    CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
                    WriteReplyTimeout.Disable();
                    CyclicReplyTimeout.Disable();
                    State = ParaState.CyclicUpdateIdle;
                    break;
                case ParaState.CyclicUpdateIdle:
                    // Handles at most one thing per step, in this order: an awaited write reply,
                    // an awaited cyclic reply, a write waiting to be sent, and then the next
                    // cyclic read once the interval has passed. A write therefore waits until any
                    // cyclic read in flight has been answered or has timed out.
                    if (WriteReplyTimeout.IsRunning())
                    {
                        int response = Interface.ParsePD16Response(deviceComPort, out pd16Response, GetRxMsg);
                        switch (response)
                        {
                            case 1:
                                // Only a reply for the address being written counts; any other
                                // reply is logged and ignored while the write timeout keeps
                                // running.
                                if (pd16Write.parAdr == pd16Response.parAdr)
                                {
                                    // After the high-word reply of a 32-bit write, the low word is
                                    // sent for the same address, and the expected reply address
                                    // moves to address + 1, as with reads.
                                    if (pd16Response.mode == PD16Protocol.PD16.MODE_32BIT_HI)
                                    {
                                        Serilog.Log.Debug(string.Format("32BIT_HI wr resp Par:{0} = {1}", pd16Response.parAdr, pd16Response.parValue));
                                        ParameterArray[pd16Write.parIdx].parPD16_32.digits = (pd16Response.parValue << 16);
                                        pd16Write.mode = PD16Protocol.PD16.MODE_32BIT_LO;
                                        Interface.SendWriteParaValue(deviceComPort, deviceAddress, pd16Write.mode, pd16Write.parAdr, pd16Write.parValue);
                                        pd16Write.parAdr++;
                                        SetWriteReplyTimeout();
                                    }
                                    else
                                    {
                                        // The final reply (low word or 16-bit value) completes
                                        // digits, updates the display, clears the pending write
                                        // and resumes polling.
                                        if (pd16Response.mode == PD16Protocol.PD16.MODE_32BIT_LO)
                                        {
                                            ParameterArray[pd16Write.parIdx].parPD16_32.digits += pd16Response.parValue;
                                        }
                                        else
                                        {
                                            ParameterArray[pd16Write.parIdx].parPD16_32.digits = pd16Response.parValue;
                                        }
                                        UpdateDisplayedValue(ParameterArray[pd16Write.parIdx]);
                                        pd16Write.parAdr = 0;
                                        SetCyclicTimeout();
                                    }
                                }
                                else
                                {
                                    Serilog.Log.Debug(string.Format("Unknown Write Response: WrAdr={0} RespAdr={1}", pd16Write.parAdr, pd16Response.parAdr));
                                }
                                break;
                            case -1:
                                // A parser result of -1 while a write reply is awaited closes the
                                // panel.
                                Close();
                                break;
                            case 0: //timeout:
                                // With result 0, the write fails only once its timeout has passed;
                                // the panel then reports the failure and closes.
                                if (WriteReplyTimeout.TimeOver(true))
                                {
                                    timeoutMessage = MSG_WR_PAR_TIMEOUT;
                                    State = ParaState.ReplyTimeout;
                                }
                                break;
                        }
                    }
                    else if (CyclicReplyTimeout.IsRunning())
                    {
                        // Polls the parser for the reply to the current cycList entry.
                        int response = Interface.ParsePD16Response(deviceComPort, out pd16Response, GetRxMsg);
                        if (response == 1)
                        {
                            // For a 32-bit read, the high word is kept in tmpHighWord and the
                            // low-word read follows for the same address; the stored request
                            // address is then incremented and the reply timeout restarted.
                            if (pd16Response.mode == PD16Protocol.PD16.MODE_32BIT_HI)
                            {
                                ParameterArray[cycList[cycIdx].parIdx].parPD16_32.tmpHighWord = pd16Response.parValue << 16;
                                pd16Request.mode = PD16Protocol.PD16.MODE_32BIT_LO;
                                Interface.SendReadParaValue(deviceComPort, deviceAddress, pd16Request.mode, pd16Request.parAdr, 300);
                                pd16Request.parAdr++;
                                CyclicReplyTimeout.Set(MAX_PARAM_COUNT);
                            }
                            else
                            {
                                //process response
                                if (cycList[cycIdx].parIdx != CYC_DUMMY_IDX)
                                {
                                    // Reached only for real parameters; the address-1 entry's
                                    // reply is skipped here but still counts as a successful poll
                                    // below.
                                    if (pd16Response.mode == PD16Protocol.PD16.MODE_32BIT_LO)
                                    {
                                        ParameterArray[cycList[cycIdx].parIdx].parPD16_32.digits = (ParameterArray[cycList[cycIdx].parIdx].parPD16_32.tmpHighWord + pd16Response.parValue);
                                    }
                                    else
                                    {
                                        ParameterArray[cycList[cycIdx].parIdx].parPD16_32.digits = pd16Response.parValue;
                                    }
                                    // A value being edited (text box entered or combo box dropped
                                    // down) is not overwritten on screen, although its digits are
                                    // still updated.
                                    if (ParameterArray[cycList[cycIdx].parIdx].ControlIsFocused == FocusState.False)
                                    {
                                        UpdateDisplayedValue(ParameterArray[cycList[cycIdx].parIdx]);
                                    }
                                    UpdateChildWindowListEntry(ParameterArray[cycList[cycIdx].parIdx]);
                                }
                                // A successful reply resets the timeout count and moves polling on
                                // to the next watched entry.
                                cyclicTimeoutCnt = 0;
                                SearchNextCyclicParam();
                                CyclicReplyTimeout.Disable();
                                CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
                            }
                        }
                        else if ((response == 0 || response == -1) && CyclicReplyTimeout.TimeOver(false) && ComMgr.IsPortFree(deviceComPort))
                        {
                            // A missing reply counts as a timeout only after the reply time has
                            // passed and ComManager reports the port free; cycIdx is not advanced,
                            // so a retry polls the same entry again.
                            Serilog.Log.Information(string.Format("PD16 read timeout {0}, elapsed:{1}", deviceAddress, CyclicReplyTimeout.GetTime()));
                            CyclicReplyTimeout.Disable();
                            // Ten consecutive timeouts close the panel; fewer than ten retry after
                            // the usual interval.
                            if (++cyclicTimeoutCnt >= CYCLIC_TIMEOUT_CNT_MAX)
                            {
                                timeoutMessage = MSG_CYC_TIMEOUT;
                                State = ParaState.ReplyTimeout;
                            }
                            else
                            {
                                CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
                            }
                        }
                    }
                    else if (pd16Write.parAdr != 0)
                    {
                        // A pending write is sent only when no reply is being awaited. Queued
                        // messages are dropped first so that the next parsed reply belongs to this
                        // write.
                        Serilog.Log.Debug(string.Format("write parameter {0}", pd16Write.parAdr));
                        rxMsg.Clear();
                        Interface.SendWriteParaValue(deviceComPort, deviceAddress, pd16Write.mode, pd16Write.parAdr, pd16Write.parValue);
                        SetWriteReplyTimeout();
                    }
                    else if (CyclicUpdateEnabled && CyclicUpdateTimer.TimeOver(true))
                    {
                        // Reads the current cycList entry; as with writes, the queue is cleared
                        // before sending.
                        CyclicUpdateTimer.Disable();
                        rxMsg.Clear();
                        pd16Request.mode = cycList[cycIdx].mode;
                        pd16Request.parAdr = (ushort)cycList[cycIdx].parAdr;
                        Interface.SendReadParaValue(deviceComPort, deviceAddress, pd16Request.mode, pd16Request.parAdr, 300);
                        CyclicReplyTimeout.Set(MAX_PARAM_COUNT);
                    }
                    break;
                case ParaState.ReplyTimeout:
                    // A cyclic timeout closes the panel without a message; a write timeout is
                    // reported first.
                    if (timeoutMessage.CompareTo(MSG_CYC_TIMEOUT) != 0)
                    {
                        TalmeroMessageBox.Show("Device communication timeout:\n\n" + timeoutMessage, Text + " Timeout", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // Lets the owner tell a communication timeout apart from other closes through
                    // CloseReasonTimeout.
                    closeReasonTimeout = true;
                    Close();
                    break;
                case ParaState.Error:
                    TalmeroMessageBox.Show("Error:\n\n" + errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    closeReasonTimeout = false;
                    Close();
                    break;
                case ParaState.Idle:
                    tmpIdx = 0;
                    break;
            }
        }
        /// <summary>
        /// Moves cycIdx to the next entry with any watch bit set, wrapping to the start of the
        /// list. The address-1 entry is added once if no parameter has that address. At a wrap, if
        /// nothing is watched, that entry's CYCLIC_BIT is set so there is always something to poll.
        /// If more than one call has passed since the previous wrap, that CYCLIC_BIT is cleared
        /// again. Each wrap restarts CyleTime and refreshes the child windows once per round.
        /// </summary>
        private void SearchNextCyclicParam()
        {
            if (!(cycList.Any(x => x.parAdr == 1)))
            {
                cycList.Add(new CycList(1, CYC_DUMMY_IDX, PD16Protocol.PD16.MODE_16BIT));
            }
            // Searches from the entry after the current one; with cycIdx at -1 this means from
            // index 0.
            cycIdx = cycList.FindIndex(cycIdx + 1, x => x.watch != 0);
            cycWatchCnt++;
            if (cycIdx < 0)
            {
                // next loop begin
                cycIdx = cycList.FindIndex(x => x.watch != 0);
                // Example: with nothing watched, only address 1 is polled, and every call is a
                // wrap.
                if (cycIdx < 0)
                {
                    //no watchlist - iterate all parameters
                    cycList.Find(x => x.parAdr == 1).watch |= CYCLIC_BIT;
                    cycIdx = cycList.FindIndex(x => x.watch != 0);
                }
                else if (cycWatchCnt > 1)
                {
                    // watchlist includes the dummy parameter
                    if (cycList.Find(x => x.parAdr == 1).watch > 0)
                    {
                        // Clearing only CYCLIC_BIT keeps a WATCH_BIT that a child window set on
                        // address 1.
                        cycList.Find(x => x.parAdr == 1).watch &= ~CYCLIC_BIT;
                    }
                }

                // Example: with one entry A watched plus address 1, the round polls A and address
                // 1, and the next wrap drops address 1's CYCLIC_BIT.
                CyleTime.Restart();
                cycWatchCnt = 0;

                //update child windows
                RefreshChildWindowValues();
            }
        }

        /// <summary>
        /// Callback handed to the watch window: sets or clears WATCH_BIT for one address, ignoring
        /// addresses that are not in cycList. The change takes effect from the next search.
        /// </summary>
        public void WatchChangedHandler(int parAdr, bool state)
        {
            Serilog.Log.Debug(string.Format("WatchChangedHandler({0},{1})", parAdr, state));
            int idx = cycList.FindIndex(x => x.parAdr == parAdr);
            if (idx >= 0)
            {
                if (state)
                {
                    cycList[idx].watch |= WATCH_BIT;
                }
                else
                {
                    cycList[idx].watch &= ~WATCH_BIT;
                }
            }
        }
        /// <summary>
        /// Sets or clears WATCH_BIT for every watch-list parameter; it runs with true before the
        /// watch window opens and with false when it closes. The two lists never share a parameter,
        /// so the error window's entries are not affected.
        /// </summary>
        private void PollWatchParameter(bool state)
        {
            Serilog.Log.Debug(string.Format("PollWatchParameter({0})", state));
            foreach (var kvp in watchList)
            {
                int idx = cycList.FindIndex(x => x.parAdr == kvp.Value.parData.ParAddr);
                if (idx >= 0)
                {
                    if (state)
                    {
                        cycList[idx].watch |= WATCH_BIT;
                    }
                    else
                    {
                        cycList[idx].watch &= ~WATCH_BIT;
                    }
                }
            }
        }
        /// <summary>
        /// Does for the failure list what PollWatchParameter does for the watch list. In this file
        /// only MEASURE parameters get CyclicUpdate, so failure parameters are polled only through
        /// this WATCH_BIT.
        /// </summary>
        private void PollFailureParameter(bool state)
        {
            Serilog.Log.Debug(string.Format("PollFailureParameter({0})", state));
            foreach (var kvp in failureList)
            {
                int idx = cycList.FindIndex(x => x.parAdr == kvp.Value.parData.ParAddr);
                if (idx >= 0)
                {
                    if (state)
                    {
                        cycList[idx].watch |= WATCH_BIT;
                    }
                    else
                    {
                        cycList[idx].watch &= ~WATCH_BIT;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the idle state wait for a write reply; both cyclic timers are stopped so that no
        /// poll starts in the meantime.
        /// </summary>
        private void SetWriteReplyTimeout()
        {
            CyclicUpdateTimer.Disable();
            CyclicReplyTimeout.Disable();
            WriteReplyTimeout.Set(MAX_PARAM_COUNT);
        }

        /// <summary>
        /// Ends a write: stops the reply timers and schedules the next cyclic poll after the usual
        /// interval.
        /// </summary>
        private void SetCyclicTimeout()
        {
            WriteReplyTimeout.Disable();
            CyclicReplyTimeout.Disable();
            CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
        }

        /// <summary>
        /// Creates one group's table in cell (1,0) of the main panel, with four fixed columns
        /// (number 40, name 190, value 180, unit 40 pixels) and one starting row, then lists and
        /// selects the group. Selecting it runs SelectVisibleParamTable, so the newest table is the
        /// visible one during the build.
        /// </summary>
        private void GenerateParameterTable(int TableIndex, string Name)
        {
            ParamTable[TableIndex] = new TableLayoutPanel();

            TableLayoutPanelMain.Controls.Add(ParamTable[TableIndex], 1, 0);

            ParamTable[TableIndex].Dock = DockStyle.Fill;
            ParamTable[TableIndex].AutoScroll = true;
            ParamTable[TableIndex].RowCount = 1;
            ParamTable[TableIndex].ColumnCount = 4;
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190));
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            ParamTable[TableIndex].Padding = new Padding(0, 4, 4, 0);
            ParamTable[TableIndex].MouseHover += new EventHandler(ParamTable_MouseHover);

            ListBoxGroupSelector.Items.Add(Name);
            ListBoxGroupSelector.SelectedIndex = TableIndex;
        }

        /// <summary>
        /// Shows only the chosen group's table and points cyclic polling at it. CYCLIC_BIT is set
        /// for each cyclic parameter of this group that has view permission, and cleared for every
        /// other cyclic parameter. WATCH_BIT is left alone, so child windows keep receiving values.
        /// ParamTable[TableIndex] must exist.
        /// </summary>
        private void SelectVisibleParamTable(int TableIndex)
        {
            for (int i = 0; i < MAX_PARAM_TABLES_COUNT; i++)
            {
                if (ParamTable[i] != null) ParamTable[i].Visible = false;
            }
            ParamTable[TableIndex].Visible = true;
            TableLayoutPanelMain.Controls.SetChildIndex(ParamTable[TableIndex], 0);    // first to take cell (1,0): Mono's layout keeps cells for hidden tables
            selectedTableIndex = TableIndex;

            int idx;
            for (int i = 0; i < ParameterCount; i++)
            {
                if ((ParameterArray[i] != null) && ParameterArray[i].CyclicUpdate)
                {
                    idx = cycList.FindIndex(x => x.parAdr == ParameterArray[i].parData.ParAddr);
                    if (idx >= 0)
                    {
                        if ((ParameterArray[i].grpSelectionIdx == TableIndex) && ParameterArray[i].viewPermission)
                        {
                            cycList[idx].watch |= CYCLIC_BIT;
                            Serilog.Log.Debug("set CYCLIC_BIT:" + ParameterArray[i].parData.Name);
                        }
                        else
                        {
                            cycList[idx].watch &= ~CYCLIC_BIT;
                        }
                    }
                }
            }
        }

        private void ListBoxGroupSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, for example after the list has been
            // cleared.
            if (ListBoxGroupSelector.SelectedIndex < 0)
            {
                return;
            }
            SelectVisibleParamTable(ListBoxGroupSelector.SelectedIndex);
        }

        /// <summary>
        /// Decides permissions and polling for one parameter. If the parameter is visible, it adds
        /// a row of number, name, value control and unit to its group's table, with a tooltip. At
        /// user level 0 nothing is writable; otherwise READ_ONLY forbids writing. Hidden parameters
        /// get CElement.UNDEFINED, so display updates skip them.
        /// </summary>
        private void GenerateParameterLine(Parameter Para)
        {
            #region <<< #### configuration UI element ####

            Control Control = null;
            string TipText = "";
            bool isNumericValue = false;

            // The row to fill is the table's last, empty row, and RowCount grows by one after each
            // row. Example: a table's first parameter goes into row 0 and leaves RowCount at 2.
            int rowIndex = ParamTable[Para.grpSelectionIdx].RowCount - 1;

            Para.parPD16_32.saveToAPF = ((Para.parPD16_32.akfFlags & PD16AKF.AKF_FLAG.SAVE) != 0);

            if (Form_UserSetting.UserLevel() == 0)
            {
                Para.writePermission = false;
            }
            else
            {
                Para.writePermission = !((Para.parPD16_32.akfFlags & PD16AKF.AKF_FLAG.READ_ONLY) == PD16AKF.AKF_FLAG.READ_ONLY);
            }

            // FAILURE is tested first, so a parameter flagged both FAILURE and MEASURE is handled
            // as a failure parameter only. Failure parameters are hidden from the tables and
            // listed for the error window.
            if ((Para.parPD16_32.akfFlags & PD16AKF.AKF_FLAG.FAILURE) != 0)
            {
                Para.viewPermission = false;
                failureList.Add(Para.parPD16_32.position, Para);
                // Polled as 16-bit unless BIT32 is set; with BIT32, reads start with the high
                // word.
                cycList.Add(new CycList(Para.parData.ParAddr, Para.parData.ParIdx, (((Para.parPD16_32.akfFlags & PD16AKF.AKF_FLAG.BIT32) == 0)
                    ? PD16Protocol.PD16.MODE_16BIT : PD16Protocol.PD16.MODE_32BIT_HI)));
                Serilog.Log.Debug("add cyc fail param={0}", Para.parData.ParAddr);
            }
            else if ((Para.parPD16_32.akfFlags & PD16AKF.AKF_FLAG.MEASURE) != 0)
            {
                Para.CyclicUpdate = true;
                // A measured value appears in the table only when the user may write it; otherwise
                // it is reachable only through the watch list.
                Para.viewPermission = Para.writePermission;
                watchList.Add(Para.parPD16_32.position, Para);
                cycList.Add(new CycList(Para.parData.ParAddr, Para.parData.ParIdx, (((Para.parPD16_32.akfFlags & PD16AKF.AKF_FLAG.BIT32) == 0)
                    ? PD16Protocol.PD16.MODE_16BIT : PD16Protocol.PD16.MODE_32BIT_HI)));
                Serilog.Log.Debug("add cyc watch param={0}", Para.parData.ParAddr);
            }
            
            if (Para.parData.DataType == DType.Enum)
            {
                // Throws if the description has no enum entries for this address.
                Para.parPD16_32.pd16Enums = EnumDict[Para.parData.ParAddr];
                // Read-only values use the Label element, which is in fact a read-only text box.
                Para.parData.ControlElement = Para.writePermission ? CElement.DropDownList : CElement.Label;
            }
            else
            {
                Para.parData.ControlElement = Para.writePermission ? CElement.TextBox : CElement.Label;
            }

            Serilog.Log.Debug(string.Format("{0}:{1}", Para.parData.Name, Para.parData.DataType));
            if (Para.viewPermission)
            {
                ParamNumberLabel[Para.parData.ParIdx] = new Label();
                // The address is shown with four digits; 42, for example, becomes 0042.
                ParamNumberLabel[Para.parData.ParIdx].Text = Para.parData.ParAddr.ToString("D4");
                ParamNumberLabel[Para.parData.ParIdx].TextAlign = ContentAlignment.MiddleLeft;
                ParamNumberLabel[Para.parData.ParIdx].Dock = DockStyle.Fill;
                ParamNumberLabel[Para.parData.ParIdx].MouseHover += new EventHandler(ParamTableLabel_MouseHover);

                ParamNameLabel[Para.parData.ParIdx] = new Label();
                ParamNameLabel[Para.parData.ParIdx].Text = Para.parData.Name;
                ParamNameLabel[Para.parData.ParIdx].TextAlign = ContentAlignment.MiddleLeft;
                ParamNameLabel[Para.parData.ParIdx].Dock = DockStyle.Fill;
                ParamNameLabel[Para.parData.ParIdx].MouseHover += new EventHandler(ParamTableLabel_MouseHover);

                ParamUnitLabel[Para.parData.ParIdx] = new Label();
                ParamUnitLabel[Para.parData.ParIdx].Text = Para.parData.Unit;
                ParamUnitLabel[Para.parData.ParIdx].TextAlign = ContentAlignment.MiddleLeft;
                ParamUnitLabel[Para.parData.ParIdx].Dock = DockStyle.Fill;
                ParamUnitLabel[Para.parData.ParIdx].MouseHover += new EventHandler(ParamTableLabel_MouseHover);

                // Cyclic parameters are marked in blue.
                if (Para.CyclicUpdate)
                {
                    ParamNameLabel[Para.parData.ParIdx].ForeColor = System.Drawing.Color.Blue;
                    ParamNumberLabel[Para.parData.ParIdx].ForeColor = System.Drawing.Color.Blue;
                }

                switch (Para.parData.ControlElement)
                {
                    case CElement.Label:
                        ParamValueTextBox[Para.parData.ParIdx] = new TextBox();
                        ParamValueTextBox[Para.parData.ParIdx].Dock = DockStyle.Fill;
                        ParamValueTextBox[Para.parData.ParIdx].ReadOnly = true;
                        ParamValueTextBox[Para.parData.ParIdx].MouseHover += new EventHandler(ParamTableTextBox_MouseHover);
                        Control = ParamValueTextBox[Para.parData.ParIdx];
                        switch (Para.parData.DataType)
                        {
                            case DType.U32:
                            case DType.I32:
                            case DType.F32:
                                ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Right;
                                break;
                            default:
                                ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Left;
                                break;
                        }
                        break;
                    case CElement.TextBox:
                        ParamValueTextBox[Para.parData.ParIdx] = new TextBox();
                        // Stays disabled until EnableControlsAndAddEventHandlers enables it after
                        // the initial read.
                        ParamValueTextBox[Para.parData.ParIdx].Enabled = false;
                        ParamValueTextBox[Para.parData.ParIdx].Dock = DockStyle.Fill;
                        // The Tag carries the ParIdx so that the shared handlers can find their
                        // parameter.
                        ParamValueTextBox[Para.parData.ParIdx].Tag = Para.parData.ParIdx;
                        ParamValueTextBox[Para.parData.ParIdx].MouseHover += new EventHandler(ParamTableTextBox_MouseHover);
                        Control = ParamValueTextBox[Para.parData.ParIdx];

                        isNumericValue = true;
                        switch (Para.parData.DataType)
                        {
                            case DType.U32:
                            case DType.I32:
                            case DType.F32:
                                ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Right;
                                break;
                            default:
                                ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Left;
                                break;
                        }
                        break;
                    case CElement.DropDownList:
                        ParamValueComboBox[Para.parData.ParIdx] = new ComboBox();
                        ParamValueComboBox[Para.parData.ParIdx].Enabled = true;
                        ParamValueComboBox[Para.parData.ParIdx].Dock = DockStyle.Fill;
                        ParamValueComboBox[Para.parData.ParIdx].DropDownStyle = ComboBoxStyle.DropDownList;
                        ParamValueComboBox[Para.parData.ParIdx].DrawMode = DrawMode.OwnerDrawFixed;
                        ParamValueComboBox[Para.parData.ParIdx].FlatStyle = FlatStyle.Standard;
                        // A separate BindingContext keeps this box's current position independent
                        // of other bindings on the form.
                        ParamValueComboBox[Para.parData.ParIdx].BindingContext = new BindingContext();
                        ParamValueComboBox[Para.parData.ParIdx].DataSource = Para.parPD16_32.pd16Enums;
                        ParamValueComboBox[Para.parData.ParIdx].DisplayMember = "enumStr";
                        ParamValueComboBox[Para.parData.ParIdx].ValueMember = "enumIdx";
                        // Starts on the first choice; the read reply then selects the device's
                        // actual value.
                        ParamValueComboBox[Para.parData.ParIdx].SelectedIndex = 0;
                        ParamValueComboBox[Para.parData.ParIdx].Tag = Para.parData.ParIdx;
                        ParamValueComboBox[Para.parData.ParIdx].MouseHover += new EventHandler(ParamTableComboBox_MouseHover);
                        Control = ParamValueComboBox[Para.parData.ParIdx];
                        break;
                    default:
                        TalmeroMessageBox.Show("Unknown control element", "GenerateParameterLine", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                }

                // The tooltip lists help, data type, min and max for writable numbers, the offset
                // if not 0, the factor if not 1 (always with a dot as decimal separator), the
                // flags and, last, the raw digits. Digits must remain the last line, because the
                // popup handler cuts the text after its last colon.
                TipText = "";
                if (Para.parPD16_32.help.Length > 0)
                {
                    TipText += Para.parPD16_32.help + Environment.NewLine;
                }

                PD16AKF.AkfParSet akfParSet = akfData.GetParameter(Para.parData.ParAddr);
                switch (Para.parData.DataType)
                {
                    case DType.U32:
                    case DType.I32:
                    case DType.F32:
                        TipText += "DataType: " + Para.parData.DataType.ToString() + Environment.NewLine;
                        // Min and max are shown only for writable numeric values.
                        if (isNumericValue)
                        {
                            TipText += "MIN: " + akfParSet.minValue.ToString() + Environment.NewLine;
                            TipText += "MAX: " + akfParSet.maxValue.ToString() + Environment.NewLine;
                        }
                        break;
                    case DType.Enum:
                        TipText += "DataType: " + Para.parData.DataType.ToString() + Environment.NewLine;
                        break;
                    default:
                        TalmeroMessageBox.Show("Unknown data type", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                }
                if (akfParSet.offset != 0)
                {
                    TipText += "Offset: " + akfParSet.offset.ToString() + Environment.NewLine;
                }
                if (akfParSet.factor != 1)
                {
                    TipText += "Factor: " + akfParSet.factor.ToString(CultureInfo.GetCultureInfo("en-US")) + Environment.NewLine;
                }
                TipText += "Flags: " + akfData.GetPropertyString(Para.parData.ParAddr) + Environment.NewLine;
                TipText += "Digits: " + Para.parPD16_32.digits.ToString() + Environment.NewLine;

                // Only the number and name labels carry this tooltip.
                ParamToolTip[Para.parData.ParIdx] = new ToolTip();
                ParamToolTip[Para.parData.ParIdx].AutomaticDelay = 0;
                ParamToolTip[Para.parData.ParIdx].AutoPopDelay = 5000;
                ParamToolTip[Para.parData.ParIdx].InitialDelay = 0;
                ParamToolTip[Para.parData.ParIdx].ReshowDelay = 0;
                ParamToolTip[Para.parData.ParIdx].ShowAlways = true;
                ParamToolTip[Para.parData.ParIdx].Tag = Para.parData.ParIdx;
                ParamToolTip[Para.parData.ParIdx].SetToolTip(ParamNumberLabel[Para.parData.ParIdx], TipText);
                ParamToolTip[Para.parData.ParIdx].SetToolTip(ParamNameLabel[Para.parData.ParIdx], TipText);
                ParamToolTip[Para.parData.ParIdx].Popup += new PopupEventHandler(ToolTip_PopupHandler);

                ParamTable[Para.grpSelectionIdx].Controls.Add(ParamNumberLabel[Para.parData.ParIdx], 0, rowIndex);
                ParamTable[Para.grpSelectionIdx].Controls.Add(ParamNameLabel[Para.parData.ParIdx], 1, rowIndex);
                ParamTable[Para.grpSelectionIdx].Controls.Add(Control, 2, rowIndex);
                ParamTable[Para.grpSelectionIdx].Controls.Add(ParamUnitLabel[Para.parData.ParIdx], 3, rowIndex);
                ParamTable[Para.grpSelectionIdx].RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
                ParamTable[Para.grpSelectionIdx].RowCount++;
            }
            else
            {
                Para.parData.ControlElement = CElement.UNDEFINED;
            }

            #endregion
        }

        /// <summary>
        /// Refreshes the digits line each time a tooltip pops up: it keeps the text up to and
        /// including the last colon and appends the current raw value, read as signed when SIGNED
        /// is set. Example: digits 0xFFFF give -1 for a signed 16-bit parameter and 65535
        /// otherwise; 0xFFFFFFFF gives -1 for a signed 32-bit parameter.
        /// </summary>
        private void ToolTip_PopupHandler(object sender, PopupEventArgs e)
        {
            // Skips calls raised while this handler is itself setting the new text.
            if (_updatingToolTip) return;

            ToolTip clientToolTip = (ToolTip)sender;
            string TipText;
            long valueLong = 0;
            TipText = clientToolTip.GetToolTip(e.AssociatedControl);
            TipText = TipText.Substring(0, TipText.LastIndexOf(":") + 1);
            if ((ParameterArray[(int)clientToolTip.Tag].parPD16_32.akfFlags & PD16AKF.AKF_FLAG.SIGNED) != 0)
            {
                if ((ParameterArray[(int)clientToolTip.Tag].parPD16_32.akfFlags & PD16AKF.AKF_FLAG.BIT32) != 0)
                {
                    valueLong = (int)(ParameterArray[(int)clientToolTip.Tag].parPD16_32.digits);
                }
                else
                {
                    valueLong = (short)(ParameterArray[(int)clientToolTip.Tag].parPD16_32.digits);
                }
            }
            else
            {
                valueLong = (long)ParameterArray[(int)clientToolTip.Tag].parPD16_32.digits;
            }
            TipText += " " + valueLong.ToString();
            _updatingToolTip = true;
            clientToolTip.SetToolTip(e.AssociatedControl, TipText);
            _updatingToolTip = false;
        }

        /// <summary>
        /// Hover moves focus to the table, label or text box parent unless a value text box is
        /// being edited, so an edit in progress keeps focus.
        /// </summary>
        private void ParamTable_MouseHover(object sender, EventArgs e)
        {
            if (!AnyTextBoxFocused) ((TableLayoutPanel)sender).Focus();
        }

        private void ParamTableLabel_MouseHover(object sender, EventArgs e)
        {
            if (!AnyTextBoxFocused) ((Label)sender).Focus();
        }

        private void ParamTableTextBox_MouseHover(object sender, EventArgs e)
        {
            if (!AnyTextBoxFocused) ((TextBox)sender).Parent.Focus();
        }

        /// <summary>
        /// Combo boxes leave focus unchanged on hover.
        /// </summary>
        private void ParamTableComboBox_MouseHover(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// After the initial read, attaches edit handlers to each visible, writable text box and
        /// combo box and enables it; read-only ones are disabled, and Label elements need nothing.
        /// </summary>
        private void EnableControlsAndAddEventHandlers()
        {
            for (int i = 0; i < ParameterCount; i++)
            {
                if (ParameterArray[i].viewPermission)
                {
                    switch (ParameterArray[i].parData.ControlElement)
                    {
                        case CElement.Label:
                            break;

                        case CElement.TextBox:
                            if (ParameterArray[i].writePermission)
                            {
                                ParamValueTextBox[i].Enter += new EventHandler(ParamValueTextBox_Enter);
                                ParamValueTextBox[i].MouseUp += new MouseEventHandler(ParamValueTextBox_MouseUp);
                                ParamValueTextBox[i].Leave += new EventHandler(ParamValueTextBox_Leave);
                                ParamValueTextBox[i].KeyDown += new KeyEventHandler(ParamValueTextBox_KeyDown);
                                ParamValueTextBox[i].TextChanged += new EventHandler(ParamValueTextBox_TextChanged);
                                ParamValueTextBox[i].Enabled = true;
                            }
                            else
                            {
                                ParamValueTextBox[i].Enabled = false;
                            }
                            break;

                        case CElement.DropDownList:
                            if (ParameterArray[i].writePermission)
                            {
                                ParamValueComboBox[i].DropDown += new EventHandler(ParamValueComboBox_DropDown);
                                ParamValueComboBox[i].MouseWheel += new MouseEventHandler(ParamValueComboBox_MouseWheel);
                                ParamValueComboBox[i].SelectionChangeCommitted += new EventHandler(ParamValueComboBox_SelectionChangeCommitted);
                                ParamValueComboBox[i].DrawItem += new DrawItemEventHandler(ParamValueComboBox_DrawItem);
                                ParamValueComboBox[i].Enabled = true;
                            }
                            else
                            {
                                ParamValueComboBox[i].Enabled = false;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Queues a write by filling pd16Write, which the idle state sends on its next step.
        /// Numeric values are turned into raw digits by Value2Digits, enum values are sent
        /// unchanged, and BIT32 selects a two-word write. String and headline rows leave pd16Write
        /// untouched. Writing address 1 is allowed only for a device ID that CheckDeviceId accepts;
        /// otherwise the write is dropped, a message is shown and the text box is reset to the
        /// current ID.
        /// </summary>
        private void WriteParaValueToModule(ref Parameter Para)
        {
            uint paraValue = 0;
            switch (Para.parData.DataType)
            {
                case DType.U32:
                    akfData.Value2Digits(Para.parData.ParAddr, Para.parData.ValueU32.ToString(), out paraValue);
                    pd16Write.parIdx = Para.parData.ParIdx;
                    pd16Write.parAdr = (ushort)Para.parData.ParAddr;
                    pd16Write.parValue = paraValue;
                    pd16Write.mode = akfData.GetProperties((ushort)pd16Write.parAdr, (ushort)PD16AKF.AKF_FLAG.BIT32)
                        ? PD16Protocol.PD16.MODE_32BIT_HI : PD16Protocol.PD16.MODE_16BIT;
                    break;
                case DType.I32:
                    akfData.Value2Digits(Para.parData.ParAddr, Para.parData.ValueI32.ToString(), out paraValue);
                    pd16Write.parIdx = Para.parData.ParIdx;
                    pd16Write.parAdr = (ushort)Para.parData.ParAddr;
                    pd16Write.parValue = paraValue;
                    pd16Write.mode = akfData.GetProperties((ushort)pd16Write.parAdr, (ushort)PD16AKF.AKF_FLAG.BIT32)
                        ? PD16Protocol.PD16.MODE_32BIT_HI : PD16Protocol.PD16.MODE_16BIT;
                    break;
                case DType.F32:
                    akfData.Value2Digits(Para.parData.ParAddr, Para.parData.ValueF32.ToString(), out paraValue);
                    pd16Write.parIdx = Para.parData.ParIdx;
                    pd16Write.parAdr = (ushort)Para.parData.ParAddr;
                    pd16Write.parValue = paraValue;
                    pd16Write.mode = akfData.GetProperties((ushort)pd16Write.parAdr, (ushort)PD16AKF.AKF_FLAG.BIT32)
                        ? PD16Protocol.PD16.MODE_32BIT_HI : PD16Protocol.PD16.MODE_16BIT;
                    break;
                case DType.Enum:
                    pd16Write.parIdx = Para.parData.ParIdx;
                    pd16Write.parAdr = (ushort)Para.parData.ParAddr;
                    pd16Write.parValue = Para.parData.ValueEnum;
                    pd16Write.mode = akfData.GetProperties((ushort)pd16Write.parAdr, (ushort)PD16AKF.AKF_FLAG.BIT32)
                        ? PD16Protocol.PD16.MODE_32BIT_HI : PD16Protocol.PD16.MODE_16BIT;
                    break;
                case DType.String:
                    break;
                case DType.GroupHeadline:
                    break;
            }
            if (pd16Write.parAdr == 1)
            {
                BtlDeviceProperties deviceProperties = new BtlDeviceProperties();
                if (!deviceProperties.CheckDeviceId(akfData.deviceID, (int)pd16Write.parValue))
                {
                    // Clearing the address cancels the queued write.
                    pd16Write.parAdr = 0;
                    Serilog.Log.Debug(string.Format("device ID {0} not allowed", pd16Write.parValue));
                    TalmeroMessageBox.Show(string.Format("new ID {0} not allowed", pd16Write.parValue), "set device ID", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ParamValueTextBox[Para.parData.ParIdx].Text = akfData.deviceID.ToString();
                    return;
                }
                Serilog.Log.Debug(string.Format("set new device ID {0}", pd16Write.parValue));
            }
        }

        /// <summary>
        /// Turns the raw digits into display text (numbers through Digits2Value, enums through the
        /// enum list) and puts it into the parameter's control. Digits that match no enum choice
        /// produce the undefined-enum text and leave a combo box with no selection, because
        /// FindIndex returns -1. For hidden parameters (UNDEFINED) only the stored values change.
        /// </summary>
        private void UpdateDisplayedValue(Parameter Para)
        {
            double result;
            switch (Para.parData.DataType)
            {
                case DType.U32:
                case DType.I32:
                case DType.F32:
                    akfData.Digits2Value(Para.parData.ParAddr, Para.parPD16_32.digits, out result, out Para.parData.ValueString);
                    break;
                case DType.Enum:
                    Para.parData.ValueEnum = Para.parPD16_32.digits;
                    try
                    {
                        // FindIndex returns -1 for an unknown value and indexing with -1 throws;
                        // the catch replaces that with the undefined-enum text.
                        Para.parData.ValueString = Para.parPD16_32.pd16Enums[Para.parPD16_32.pd16Enums.FindIndex(e => e.enumIdx == Para.parData.ValueEnum)].enumStr;
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error("UpdateDisplayedValue: " + ex.Message);
                        Serilog.Log.Error(string.Format(" -> Par-Nr.:{0} Enum-Digits={1}", Para.parData.ParAddr, Para.parPD16_32.digits));
                        Para.parData.ValueString = string.Format("Undefined Enum! : {0}", Para.parData.ValueEnum);
                    }
                    break;
                default:
                    TalmeroMessageBox.Show("Unknown data type", "Update Displayed Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
            }
            switch (Para.parData.ControlElement)
            {
                case CElement.Label:
                case CElement.TextBox:
                    ParamValueTextBox[Para.parData.ParIdx].Text = Para.parData.ValueString;
                    break;
                case CElement.DropDownList:
                    ParamValueComboBox[Para.parData.ParIdx].SelectedIndex = Para.parPD16_32.pd16Enums.FindIndex(e => e.enumIdx == Para.parData.ValueEnum);
                    break;
                case CElement.UNDEFINED:
                    break;
                default:
                    TalmeroMessageBox.Show("Unknown control element", "Update Displayed Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
            }
        }

        /// <summary>
        /// Entering a writable text box stops cyclic screen updates for it and suspends focus
        /// changes on hover.
        /// </summary>
        private void ParamValueTextBox_Enter(object sender, EventArgs e)
        {
            int tag = (int)((TextBox)sender).Tag;

            ParameterArray[tag].ControlIsFocused = FocusState.True;
            AnyTextBoxFocused = true;
        }

        /// <summary>
        /// The first click after entering selects all the text unless the user has already dragged
        /// a selection; later clicks place the caret normally.
        /// </summary>
        private void ParamValueTextBox_MouseUp(object sender, MouseEventArgs e)
        {
            int tag = (int)((TextBox)sender).Tag;

            if (ParameterArray[tag].ControlIsFocused != FocusState.True_DoNotSelectAll && ParamValueTextBox[tag].SelectionLength == 0)
            {
                ParamValueTextBox[tag].SelectAll();
            }
            ParameterArray[tag].ControlIsFocused = FocusState.True_DoNotSelectAll;
        }

        /// <summary>
        /// Leaving ends editing: cyclic screen updates resume, the edit colour is removed and the
        /// selection is cleared. Text that was never sent stays until the next cyclic reply
        /// overwrites it.
        /// </summary>
        private void ParamValueTextBox_Leave(object sender, EventArgs e)
        {
            int tag = (int)((TextBox)sender).Tag;

            ParameterArray[tag].ControlIsFocused = FocusState.False;
            AnyTextBoxFocused = false;

            ParamValueTextBox[tag].BackColor = System.Drawing.SystemColors.Window;
            ParamValueTextBox[tag].Select(0, 0);
        }

        /// <summary>
        /// Return parses the text for the parameter's type, queues a write and drops focus. Escape
        /// only drops focus. Any other key paints the box orange to mark an edit that has not been
        /// sent.
        /// </summary>
        private void ParamValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            int tag = (int)((TextBox)sender).Tag;

            switch (e.KeyCode)
            {
                case Keys.Return:
                    switch (ParameterArray[tag].parData.DataType)
                    {
                        case DType.U32:
                            try
                            {
                                // If the text does not parse, the error is ignored and the value
                                // already stored for this type is written instead.
                                ParameterArray[tag].parData.ValueU32 = Convert.ToUInt32(ParamValueTextBox[tag].Text.Replace(".", ","));
                            }
                            catch
                            {
                            }
                            break;
                        case DType.I32:
                            try
                            {
                                ParameterArray[tag].parData.ValueI32 = Convert.ToInt32(ParamValueTextBox[tag].Text.Replace(".", ","));
                            }
                            catch
                            {
                            }
                            break;
                        case DType.F32:
                            try
                            {
                                // Comma and dot both work as decimal separator; "1,5" and "1.5"
                                // both give 1.5.
                                ParameterArray[tag].parData.ValueF32 = Convert.ToSingle(ParamValueTextBox[tag].Text.Replace(",", "."), CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                            break;
                        case DType.Enum:
                            break;
                        case DType.String:
                            break;
                        case DType.GroupHeadline:
                            break;
                    }
                    Serilog.Log.Debug("WriteParam");
                    WriteParaValueToModule(ref ParameterArray[tag]);
                    // Clearing ActiveControl raises Leave, which restores the normal colour and
                    // cyclic updates.
                    ActiveControl = null;
                    break;
                case Keys.Escape:
                    ActiveControl = null;
                    break;
                default:
                    ParamValueTextBox[tag].BackColor = Color.Orange;
                    break;
            }
        }

        /// <summary>
        /// Keeps the text within MaxParaStringLength UTF-8 bytes: a change that goes over the limit
        /// is undone to LastText, with the caret one place back. Example: a 26-byte text is
        /// reverted, while a 25-byte text is kept.
        /// </summary>
        private void ParamValueTextBox_TextChanged(object sender, EventArgs e)
        {
            int tag = (int)((TextBox)sender).Tag;

            if (UTF8StringToArray(ParamValueTextBox[tag].Text).Length > MaxParaStringLength)
            {
                int selection = ParamValueTextBox[tag].SelectionStart;
                ParamValueTextBox[tag].Text = ParameterArray[tag].LastText;
                ParamValueTextBox[tag].Select(selection - 1, 0);
            }
            ParameterArray[tag].LastText = ParamValueTextBox[tag].Text;
        }

        private void ParamValueComboBox_DropDown(object sender, EventArgs e)
        {
            // Opening the list stops cyclic screen updates for this box until a choice is
            // committed.
            int tag = (int)((ComboBox)sender).Tag;

            ParameterArray[tag].ControlIsFocused = FocusState.True;
        }

        private void ParamValueComboBox_MouseWheel(object sender, EventArgs e)
        {
            // The wheel over a closed box is swallowed, so scrolling past it cannot change, and
            // therefore write, a value.
            if (!((ComboBox)sender).DroppedDown)
            {
                ((HandledMouseEventArgs)e).Handled = true;
            }
        }

        private void ParamValueComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Writes the chosen enum value at once; digits are set to the choice before the write
            // is queued.
            int tag = (int)((ComboBox)sender).Tag;

            ParameterArray[tag].parData.ValueEnum = (uint)ParameterArray[tag].parPD16_32.pd16Enums[ParamValueComboBox[tag].SelectedIndex].enumIdx;
            ParameterArray[tag].parPD16_32.digits = ParameterArray[tag].parData.ValueEnum;
            WriteParaValueToModule(ref ParameterArray[tag]);
            ParameterArray[tag].ControlIsFocused = FocusState.False;
            Serilog.Log.Debug("SelectionChangeCommitted -> Write Value");
        }

        /// <summary>
        /// Draws each choice as its enumStr. The variable backgroundColor actually holds the text
        /// colour: the given fore colour normally, and black for the focused item, whose background
        /// is not repainted.
        /// </summary>
        private void ParamValueComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox cbo = (ComboBox)sender;
            System.Drawing.Color backgroundColor = e.ForeColor;

            if ((e.State & DrawItemState.Focus) != DrawItemState.Focus)
            {
                e.DrawBackground();
            }
            else
            {
                backgroundColor = Color.Black;
            }
            e.DrawFocusRectangle();

            int index = e.Index;
            if (index < 0 || index >= cbo.Items.Count)
            {
                return;
            }
            var item = cbo.Items[index];
            string text = item == null ? "(null)" : ((PD16EnumEntry)item).enumStr;

            using (var brush = new SolidBrush(backgroundColor))
            {
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(text, e.Font, brush, e.Bounds);
            }
        }

        /// <summary>
        /// Byte count is what the length limit uses, so a character such as "ä" counts as 2 bytes.
        /// </summary>
        private byte[] UTF8StringToArray(string String)
        {
            UTF8Encoding Encoding = new UTF8Encoding();
            return Encoding.GetBytes(String);
        }

        private void btnWatchWindow_Click(object sender, EventArgs e)
        {
            // Toggles the watch window according to whether it is open.
            WatchWindow(!WatchWindow());
        }
        private bool WatchWindow()
        {
            return (watchWindow != null);
        }
        /// <summary>
        /// Opening sets WATCH_BIT for all watch parameters and then shows the window as an MDI
        /// child; closing clears the bits and closes the window. Nothing happens if the window is
        /// already in the requested state or if there are no watch parameters.
        /// </summary>
        private void WatchWindow(bool show)
        {
            if (show)
            {
                if (watchWindow == null && watchList.Count > 0)
                {
                    PollWatchParameter(true);   // PollWatchParameter true
                    watchWindow = new Form_WatchWindow_PD16_32(deviceComPort, deviceAddress, deviceName
                        , WatchChangedHandler, PROTOCOL.PD16);
                    watchWindow.MdiParent = MainForm;
                    watchWindow.FormClosed += new FormClosedEventHandler(WatchWindow_FormClosed);
                    watchWindow.Show();
                    btnWatchWindow.Text = closeWatch;
                }
            }
            else
            {
                if (watchWindow != null)
                {
                    PollWatchParameter(false);   // PollWatchParameter false
                    watchWindow.Close();
                    watchWindow = null;
                    btnWatchWindow.Text = openWatch;
                }
            }
        }

        private void btnFailureWindow_Click(object sender, EventArgs e)
        {
            ToggleErrorWindow();
        }
        /// <summary>
        /// Does for the error window what WatchWindow does for the watch window; failure parameters
        /// are polled only while it is open.
        /// </summary>
        private void ToggleErrorWindow()
        {
            if (failureWindow == null)
            {
                if (failureList.Count > 0)
                {
                    PollFailureParameter(true);
                    failureWindow = new Form_ErrorWindow_PD16(deviceComPort, deviceAddress, deviceName);
                    failureWindow.MdiParent = MainForm;
                    failureWindow.FormClosed += new FormClosedEventHandler(FailureWindow_FormClosed);
                    failureWindow.Show();
                    btnFailureWindow.Text = closeFailure;
                }
            }
            else
            {
                if (failureWindow != null)
                {
                    PollFailureParameter(false);
                    failureWindow.Close();
                    failureWindow = null;
                    btnFailureWindow.Text = openFailure;
                }
            }
        }

        /// <summary>
        /// Stores the parameter under its position in the watch or failure list so that the next
        /// refresh passes it on.
        /// </summary>
        private void UpdateChildWindowListEntry(Parameter Para)
        {
            if (watchList.ContainsKey(Para.parPD16_32.position))
            {
                watchList[Para.parPD16_32.position] = Para;
            }
            if (failureList.ContainsKey(Para.parPD16_32.position))
            {
                failureList[Para.parPD16_32.position] = Para;
            }
        }

        /// <summary>
        /// Called once per polling round from SearchNextCyclicParam; the child windows receive the
        /// lists by reference.
        /// </summary>
        private void RefreshChildWindowValues()
        {
            if (watchWindow != null)
            {
                watchWindow.RefreshValues(ref watchList);
            }
            if (failureWindow != null)
            {
                failureWindow.RefreshValues(ref failureList);
            }
        }

        /// <summary>
        /// Runs whether the watch window closes itself or is closed from here; it clears the
        /// reference and stops polling the watch parameters.
        /// </summary>
        private void WatchWindow_FormClosed(object sender, EventArgs e)
        {
            watchWindow = null;
            PollWatchParameter(false);   // PollWatchParameter false
            btnWatchWindow.Text = openWatch;
        }

        private void FailureWindow_FormClosed(object sender, EventArgs e)
        {
            // Same as the watch window handler, for the error window and the failure parameters.
            failureWindow = null;
            PollFailureParameter(false);
            btnFailureWindow.Text = openFailure;
        }

        private void btnStoreParameter_Click(object sender, EventArgs e)
        {
            // Stops new polls while the export runs, then drops messages received in the meantime
            // and resumes polling.
            CyclicUpdateEnabled = false;
            Form_ParameterSetExport_PD16 StoreParameter =
                new Form_ParameterSetExport_PD16(deviceName, Interface, deviceComPort, deviceAddress, ref ParameterArray, ParameterCount, akfData);
            StoreParameter.SaveAPF();
            rxMsg.Clear();
            CyclicUpdateEnabled = true;
        }
        private void btnLoadParameter_Click(object sender, EventArgs e)
        {
            // Stops polling and closes the watch window before showing the import dialog. OK
            // triggers a full reload, which turns polling back on in the CyclicUpdate state;
            // Cancel resumes polling directly.
            CyclicUpdateEnabled = false;
            WatchWindow(false);
            Form_ParameterSetImport_PD16 LoadParameter =
                    new Form_ParameterSetImport_PD16(deviceName, Interface, deviceComPort, deviceAddress, ref ParameterArray, ParameterCount, akfData);

            switch (LoadParameter.ShowDialog())
            {
                case DialogResult.OK:
                    Reload = true;
                    break;
                case DialogResult.Cancel:
                    CyclicUpdateEnabled = true;
                    break;
            }
            rxMsg.Clear();
        }

        private void cblLanguageSelection_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Serilog.Log.Debug(string.Format("Language Change ={0}", cblLanguageSelection.SelectedIndex));
            // A different language is stored, open child windows are flagged for reopening and
            // closed, and a reload rebuilds the panel in the new language.
            if (akfLangIdx != cblLanguageSelection.SelectedIndex)
            {
                settings.AkfLanguage(windowName, cblLanguageSelection.SelectedIndex);
                if (watchWindow != null)
                {
                    settings.ReOpen(watchWindow.WindowName(), true);
                    watchWindow.Close();
                    watchWindow = null;
                }
                if (failureWindow != null)
                {
                    settings.ReOpen(failureWindow.WindowName(), true);
                    failureWindow.Close();
                    failureWindow = null;
                }
                Reload = true;
            }
        }

        private void Form_DevicePanel_PD16_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Tears down in this order: generated controls, child windows, the worker loop flag
            // and the port registration; then it stores the bounds and clears this window's reopen
            // flag. The worker thread leaves its loop the next time it checks rxThreadRun.
            ClearAll();
            if (watchWindow != null)
            {
                watchWindow.Close();
                watchWindow = null;
            }
            if (failureWindow != null)
            {
                failureWindow.Close();
                failureWindow = null;
            }
            rxThreadRun = false;
            ComMgr.ReleasePort(deviceComPort, DevicePanelRxHandler);
            settings.Bounds(WndType.Device, windowName, DesktopBounds, WindowState);
            settings.ReOpen(windowName, false);
            Serilog.Log.Information("Form_DevicePanel_PD16_FormClosing:" + Text);
        }

        public bool CloseReasonTimeout()
        {
            // Tells the owner whether the panel closed because the device stopped answering.
            return closeReasonTimeout;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Runs on the designer timer, whose Interval is not set and so keeps the default of
            // 100 ms. The activity box toggles between green and normal when messages were
            // consumed since the last tick.
            if (rxCnt > 0)
            {
                toolStripStatusLabelProgress.BackColor =
                    toolStripStatusLabelProgress.BackColor == Color.LimeGreen
                    ? System.Drawing.SystemColors.Control : Color.LimeGreen;
                rxCnt = 0;
            }
        }

        public void DevicePanelRxHandler(String comPort, MsgData msgData)
        {
            // Called for each received message through the handler registered with ComManager; it
            // keeps only messages for this panel's port and bus address and queues them under the
            // lock.
            lock (rxDataLock)
            {
                if (comPort == deviceComPort && msgData.pd16.busAdr == deviceAddress)
                {
                    rxMsg.Enqueue(msgData);
                }
            }
        }

        private MsgData GetRxMsg(String comPort)
        {
            // Overload for the parser; the port argument is not needed because the queue holds
            // only this panel's messages.
            return GetRxMsg();
        }

        private MsgData GetRxMsg()
        {
            // Returns the oldest queued message, or null when the queue is empty, and counts each
            // returned message for the activity indicator.
            lock (rxDataLock)
            {
                if (rxMsg.Count > 0)
                {
                    rxCnt++;
                    return rxMsg.Dequeue();
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

    }
}
