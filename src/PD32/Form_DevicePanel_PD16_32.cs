/*
 * Runs a parameter panel window for one device, identified by a serial port and a bus address. It
 * reads the device's identity and firmware values, loads the matching parameter description (MCG)
 * data and reads every parameter value block by block. It then builds one table of labels, text
 * boxes and drop-down lists per parameter group. A background thread marshals StateMachine onto
 * the UI thread about every 10 ms, so every protocol step, timeout check and control update runs
 * there. Replies arrive through DevicePanelRxHandler, which queues matching messages under a lock,
 * and GetRxMsg hands them one at a time to the protocol receive calls. After loading, a
 * round-robin cyclic list polls visible, watched and failure parameters; a single pending write
 * request is sent before the next cyclic read, and the watch, error and operation-unit child
 * windows share the watch lists and watch bits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace CYBERA
{
    /// <summary>
    /// StateMachine and all control event handlers run on the UI thread; the receive queue rxMsg is
    /// the state shared with the receive callback and is guarded by rxDataLock.
    /// </summary>
    public class Form_DevicePanel_PD32 : Form
    {
        /// <summary>
        /// Set from MdiParent in the Shown handler and used as MdiParent for every child window; it
        /// stays null until the form has been shown.
        /// </summary>
        private Form_Main MainForm = null;
        private Settings settings = null;
        private Devices devices = null;
        /// <summary>
        /// Shared device record from the Devices registry. Its akf field is rewritten during
        /// loading: identity reply times 1000000 plus firmware reply times 100, or uint.MaxValue
        /// when the identity reply carries the marker value and dummy parameters are used instead
        /// of MCG files.
        /// </summary>
        private Device deviceInfo = null;

        private string deviceComPort;
        private byte deviceAddress;
        /// <summary>
        /// Builds the read, write and block requests and parses replies pulled from the queue
        /// through GetRxMsg.
        /// </summary>
        private PD32Protocol Interface;
        private string deviceName;
        /// <summary>
        /// Number of the parameter block to request next; reset to 0 before reading and incremented
        /// each time a block reply reports that more blocks follow.
        /// </summary>
        private byte parBlockCnt;

        /// <summary>
        /// Parameter values received from the device, keyed by parameter id.
        /// CheckMatchingMcgParameter trims it to ids that also exist in the MCG data, and its
        /// values become the initial digits of each displayed parameter.
        /// </summary>
        private SortedList<int, PD32Protocol.ParaStruct> parBlock = new SortedList<int, PD32Protocol.ParaStruct>();
        /// <summary>
        /// Parameter description data for the current akf value; it converts digits to display
        /// values and back and supplies names, units, limits, enum texts and flags.
        /// </summary>
        private PD32MCG mcgData;
        /// <summary>
        /// Language index read from the settings for this window; CreateButtons preselects it in
        /// the language box and a different choice triggers a reload.
        /// </summary>
        private int mcgLangIdx;

        /// <summary>
        /// Key "port,address,name" used for stored window bounds, reopen flags, the language
        /// setting and the name of the background thread.
        /// </summary>
        public string windowName;

        private string errorMessage;
        /// <summary>
        /// Reason shown in the ReplyTimeout state; only the write timeout text produces a message
        /// box, while a cyclic timeout closes the window silently.
        /// </summary>
        private string timeoutMessage = "";
        /// <summary>
        /// Consecutive cyclic read timeouts. It is reset by each successful cyclic reply, and
        /// reaching CYCLIC_TIMEOUT_CNT_MAX closes the window.
        /// </summary>
        private int cyclicTimeoutCnt = 0;

        private readonly string MSG_WR_PAR_TIMEOUT = "Write Parameter Timeout";
        private readonly string MSG_CYC_TIMEOUT = "Cyclic Timeout";

        /// <summary>
        /// Index into cycList of the entry being polled. CyclicUpdate sets it to -1 so the first
        /// search starts at the head of the list.
        /// </summary>
        private int cycIdx;
        /// <summary>
        /// Number of searches since the last wrap of the round robin. SearchNextCyclicParam uses it
        /// to decide when the dummy entry's cyclic bit can be dropped.
        /// </summary>
        private int cycWatchCnt;

        /* can have NULL parameter or parIdx 0, so it must be far away */
        private const int CYC_DUMMY_IDX = 999999;

        /* cyclic and watch parameter are watched in same round robin selections list.
        * if cyclicIdx list entry has cyclic or watch bit it will be refreshed without read request.
        * after cycle also non watch parameter in list will shortly displayed.
        * at least on time the dummy paramtater is read.
        */
        private const uint CYCLIC_BIT = 1u << 0;
        /// <summary>
        /// The two bits are independent: CYCLIC_BIT follows the visible group (and marks the
        /// dummy), WATCH_BIT follows the open child windows. An entry is polled while either bit is
        /// set, and clearing one leaves the other intact.
        /// </summary>
        private const uint WATCH_BIT = 1u << 1;

        /// <summary>
        /// Exposed through CloseReasonTimeout so the owner can tell a close caused by a
        /// communication timeout from one caused by an error.
        /// </summary>
        private bool closeReasonTimeout = false;

        /* parameter with header file for device
            offset 0:       parameter id        (10001, ...)
            offset 1-9999:  parameter id        (1001, ...)
            offset ...:     group head id       ((10001/10000) * 10000)
        */
        public const int GROUP_HEADLINE_ID_FACTOR = 10000;

        /* Timer base */
        public const int MAIN_TIMER_INTERVAL_INIT = 10;
        /// <summary>
        /// Pause passed to TimeoutClass.Set between a finished cyclic reply, or a finished write,
        /// and the next cyclic read request.
        /// </summary>
        public const int CYCLICUPDATE_INTERVAL = 100;
        /// <summary>
        /// A cyclic timeout is only counted once the port is free; 10 such timeouts in a row end
        /// the session.
        /// </summary>
        public const int CYCLIC_TIMEOUT_CNT_MAX = 10;

        /// <summary>
        /// Capacity of ParamTable; each group headline in mcgList uses one slot through TableIndex,
        /// so there can be at most 50 groups.
        /// </summary>
        public const int MAX_PARAM_TABLES_COUNT = 50;
        /// <summary>
        /// Capacity of all per-parameter arrays, indexed by position in mcgList including
        /// headlines, so mcgList must stay below 500 entries. The same constant is also passed to
        /// TimeoutClass.Set as the reply timeout for startup, block, cyclic and write reads.
        /// </summary>
        public const int MAX_PARAM_COUNT = 500;
        /// <summary>
        /// Number of ParameterArray slots filled by the last control build; loops over parameters
        /// stop here.
        /// </summary>
        private int ParameterCount = 0;
        /// <summary>
        /// Maximum byte length of a text box entry after UTF-8 encoding, enforced in
        /// ParamValueTextBox_TextChanged.
        /// </summary>
        private const int MaxParaStringLength = 26;

        /// <summary>
        /// Gate for new cyclic read requests. It is cleared while export or import runs and set
        /// again when they finish, when the operation-unit window closes, or when CyclicUpdate
        /// starts polling.
        /// </summary>
        private bool CyclicUpdateEnabled = false;
        /// <summary>
        /// Set by a successful import or a language change; the next StateMachine tick sees it
        /// first and restarts loading from Start.
        /// </summary>
        private bool Reload = false;
        /// <summary>
        /// Messages dequeued since the last timer tick; timer_Tick toggles the status blink only
        /// when this is above zero and then resets it.
        /// </summary>
        private int rxCnt = 0;
        /// <summary>
        /// Round-robin list of parameters that may be polled: failure and cyclic-flag parameters,
        /// plus one dummy entry with parId 0 added by SearchNextCyclicParam.
        /// </summary>
        private List<CycList> cycList = new List<CycList>();

        /* row - colmn - parameter
         *  0       0       parameter name
         *  0       1       devision sign
         *  0       2       group parameter number 1
         *  0       3       group parameter number 2
         *  1       0       parameter name
         *  1       1       devision sign
         *  1       2       group parameter number 1
         *  1       3       group parameter number 2
         */
        private TableLayoutPanel[] ParamTable = new TableLayoutPanel[MAX_PARAM_TABLES_COUNT];

        /// <summary>
        /// This array and the other per-parameter control arrays are indexed by parData.ParIdx,
        /// which equals the parameter's slot in ParameterArray; the text box and combo box Tags
        /// carry the same index back into the event handlers.
        /// </summary>
        private Label[] ParamNumberLabel = new Label[MAX_PARAM_COUNT];
        private Label[] ParamNameLabel = new Label[MAX_PARAM_COUNT];
        private Label[] ParamUnitLabel = new Label[MAX_PARAM_COUNT];

        private TextBox[] ParamValueTextBox = new TextBox[MAX_PARAM_COUNT];
        private ComboBox[] ParamValueComboBox = new ComboBox[MAX_PARAM_COUNT];

        private ToolTip[] ParamToolTip = new ToolTip[MAX_PARAM_COUNT];

        /// <summary>
        /// One slot per mcgList entry in key order, headlines included, so a slot index equals the
        /// entry's position in mcgList. A slot whose MCG parameter is missing keeps a default
        /// Parameter object.
        /// </summary>
        private Parameter[] ParameterArray = new Parameter[MAX_PARAM_COUNT];

        /// <summary>
        /// Display list keyed by MCG key and iterated in key order; that order places each
        /// parameter under the closest preceding headline and so decides its table. Key -10 holds
        /// the device-name headline, which comes first.
        /// </summary>
        private SortedList<int, McgList> mcgList = new SortedList<int, McgList>();

        /// <summary>
        /// Enum texts per parameter, keyed by the parameter-set key. A parameter of enum type
        /// without an entry here is shown as U32.
        /// </summary>
        private Dictionary<int, List<PD16EnumEntry>> EnumDict = new Dictionary<int, List<PD16EnumEntry>>();

        /// <summary>
        /// Shared port manager. The constructor registers DevicePanelRxHandler for this port, and
        /// FormClosing releases it again.
        /// </summary>
        private ComManager ComMgr = ComManager.Instance;

        // Create a queue to hold incoming messages
        private Queue<MsgData> rxMsg = new Queue<MsgData>();

        /* child windows */
        private Button btnWatchWindow;
        /// <summary>
        /// The child-window buttons and the language box are created once by CreateButtons.
        /// ClearAll does not remove them, so after a reload they are kept and not added again.
        /// </summary>
        private Button btnFailureWindow;
        private Button btnOpUnitWindow;
        private ComboBox cblLanguageSelection;

        /// <summary>
        /// Each button toggles between its open and close caption as its child window opens and
        /// closes.
        /// </summary>
        private readonly string openWatch = "Open Watch";
        private readonly string closeWatch = "Close Watch";
        private readonly string openFailure = "Open Errors";
        private readonly string closeFailure = "Close Errors";
        private readonly string openOpUnit = "Open OpUnit";
        private readonly string closeOpUnit = "Close OpUnit";

        /// <summary>
        /// Each child-window field is null while that window is closed; the toggle methods and
        /// FormClosed handlers keep this true.
        /// </summary>
        private Form_WatchWindow_PD16_32 watchWindow;
        private Form_ErrorWindow_PD16 failureWindow;
        private Form_OperationUnit_PD32 opUnitWindow;

        /// <summary>
        /// Parameters with flag 0x0100 that are not failure parameters, keyed by parameter id. This
        /// list is passed by reference to the watch window on every round-robin wrap.
        /// </summary>
        private SortedList<int, Parameter> watchList = new SortedList<int, Parameter>();
        /// <summary>
        /// Parameters with the failure flag, keyed by parameter id. They are hidden from the tables
        /// and are shown only through the error window.
        /// </summary>
        private SortedList<int, Parameter> failureList = new SortedList<int, Parameter>();

        // variables shared between the UI thread and the background threads
        private readonly object rxDataLock = new object();
        /// <summary>
        /// Loops while rxThreadRun is true; FormClosing clears the flag so the loop ends after its
        /// current sleep.
        /// </summary>
        private Thread rxThread; // reference to the background thread
        private bool rxThreadRun; // used to "pause" the rx thread
        /// <summary>
        /// Module and address of the cyclic read just sent, copied from the current cycList entry.
        /// </summary>
        private PD32Protocol.PD32Data pd32Request = new PD32Protocol.PD32Data();
        /// <summary>
        /// Single pending write slot. WriteParaValueToModule fills it and sets request;
        /// CyclicUpdateIdle sends it and clears request on a successful reply. A second edit before
        /// sending overwrites the first.
        /// </summary>
        private PD32Protocol.PD32Data pd32Write = new PD32Protocol.PD32Data();
        /// <summary>
        /// Reply buffer reused by every ReceiveParameter call.
        /// </summary>
        private PD32Protocol.ParaStruct paraData = new PD32Protocol.ParaStruct();

        /* time measurement */
        private Stopwatch T1 = new Stopwatch();
        /// <summary>
        /// T1 measures the loading time logged in EnableControls; CyleTime is restarted at each
        /// wrap of the cyclic round robin.
        /// </summary>
        private Stopwatch CyleTime = new Stopwatch();

        /* timeouts */
        TimeoutClass Timeout = new TimeoutClass();
        /// <summary>
        /// Timeout guards the startup and block reads, CyclicUpdateTimer paces cyclic requests, and
        /// the two reply timers guard the outstanding cyclic and write replies.
        /// SetWriteReplyTimeout and SetCyclicTimeout switch between them so that only one reply
        /// guard is running at a time.
        /// </summary>
        TimeoutClass CyclicUpdateTimer = new TimeoutClass();
        TimeoutClass CyclicReplyTimeout = new TimeoutClass();
        TimeoutClass WriteReplyTimeout = new TimeoutClass();

        /* state machine */
        private enum ParaState
        {
            Start,
            ReqDevId,
            WaitDevId,
            ReqFw,
            AppWaitFw,
            LoadMCG,
            ReadParameterBlock,
            WaitReadParameterBlock,
            CreateParameterControls,
            EnableControls,
            CyclicUpdate,
            CyclicUpdateIdle,
            ReplyTimeout,
            Error,
        }

        private ParaState State = ParaState.Start;
        /// <summary>
        /// Reset to 0 at Start and before control creation; headline slots copy it as their ParIdx.
        /// </summary>
        private int tmpIdx = 0;

        /// <summary>
        /// -1 before the first headline; it is incremented for each headline during control
        /// creation and becomes the grpSelectionIdx of the parameters that follow.
        /// </summary>
        private int TableIndex = 0;
        private int selectedTableIndex = 0;

        /// <summary>
        /// Set while ToolTip_PopupHandler replaces the tooltip text, so a Popup raised by that
        /// replacement returns at once.
        /// </summary>
        private bool _updatingToolTip;

        /// <summary>
        /// True while an editable text box has focus; the hover handlers then leave focus where it
        /// is.
        /// </summary>
        private bool AnyTextBoxFocused = false;

        private IContainer components;
        private ListBox ListBoxGroupSelector;
        private TableLayoutPanel TableLayoutPanelMain;
        private Button btnImportParameter;
        private Button btnExportParameter;
        private GroupBox groupBox1;
        private TableLayoutPanel tableLayoutPanel_Buttons;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.Timer timer;
        private ToolStripStatusLabel toolStripStatusLabelProgress;
        private TableLayoutPanel TableLayoutPanelParameter;

        public Form_DevicePanel_PD32(string comPort, byte Address, string devName)
        {
            // Controls must exist before the timer, the tables and the status strip are used
            // below.
            InitializeComponent();
            Debug.Print("MainParameterPanel()");

            /* store init values */
            deviceComPort = comPort;
            deviceAddress = Address;
            deviceName = devName;

            Interface = new PD32Protocol();
            settings = Settings.Instance;
            devices = Devices.Instance;

            // The device record must exist for this port and address; its protocol type is needed
            // for the port connection and its state and akf fields are read later.
            deviceInfo = devices.GetDeviceInfo(deviceComPort, deviceAddress);

            // From here on replies for this port reach DevicePanelRxHandler, which queues only
            // those for this bus address.
            ComMgr.ConnectPort(deviceComPort, deviceInfo.protocolType, DevicePanelRxHandler, 0);

            // Example: port "COM3", address 5 and name "X" give the key "COM3,5,X".
            windowName = string.Join(",", new string[] { deviceComPort, deviceAddress.ToString(), deviceName });

            State = ParaState.Start;

            Text = "[" + deviceComPort + " : " + deviceAddress.ToString() + "] " + deviceName;

            Serilog.Log.Information("Form_DevicePanel_PD32:Open:" + Text);

            /* restore other window properties */
            FormWindowState oldState;
            // An empty rectangle means no bounds were stored, so the default start position is
            // kept.
            Rectangle b = settings.Bounds(WndType.Device, windowName, out oldState);
            if (!b.Equals(Rectangle.Empty))
            {
                StartPosition = FormStartPosition.Manual;
                DesktopBounds = b;
            }

            // Marks this panel as open in the settings; FormClosing clears the mark again.
            settings.ReOpen(windowName, true);

            /*  start device polling timers after opening is done.
             *  otherwise problems can occur if received reply is handled before main windows is finished.
             *  watch and failure windows can already created and registering causes program crashes.
             *  start tx timer after rx thread is initialized
             */
            timer.Start();

            // The flag must be true before Start, or the loop would exit at once. IsBackground
            // keeps the thread from holding the process open.
            rxThreadRun = true;
            // instantiate a new background thread
            rxThread = new Thread(RxThread)
            {
                Name = windowName,
                IsBackground = true
            };

            // start the background thread
            rxThread.Start();
        }

        /* Called after MainForm is completely loaded */
        private void Form_ParameterPanel_Shown(object sender, EventArgs e)
        {
            // Child windows created later use this as their MDI parent.
            MainForm = (Form_Main)MdiParent;
        }

        /* runs in own thread, the state machine itself is executed in the UI thread */
        private void RxThread()
        {
            // The thread only paces the state machine; Invoke blocks until StateMachine has
            // finished on the UI thread, so two ticks never overlap.
            Serilog.Log.Verbose(string.Format("start {0}: ID {1}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));

            while (rxThreadRun)
            {
                // communication and state machine control done in main thread
                try
                {
                    // Any exception from Invoke or from StateMachine, including those after the
                    // form is gone, is swallowed and the loop goes on with the next tick.
                    Invoke((MethodInvoker)delegate
                    {
                        StateMachine();
                    });
                }
                catch { }

                Thread.Sleep(10);
            }
            Serilog.Log.Verbose(string.Format("DevPD32:RxThread:exit {0}: ID {1}",
                        Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));
        }

        /* create window buttons */
        private void CreateButtons()
        {
            // Column for the next dynamic control; watch, error and op-unit buttons and the
            // language box fill columns from 0 left to right, while import and export sit in
            // columns 4 and 5 from the designer.
            int colCnt = 0;

            // The watch button appears only when at least one parameter was put into watchList
            // during control creation.
            if (btnWatchWindow == null && watchList.Count > 0)
            {
                btnWatchWindow = new Button();
                btnWatchWindow.Dock = DockStyle.Fill;
                btnWatchWindow.Name = "btnWatchWindow";
                btnWatchWindow.Text = openWatch;
                btnWatchWindow.UseVisualStyleBackColor = true;
                btnWatchWindow.Click += new EventHandler(btnWatchWindow_Click);
                btnWatchWindow.Visible = true;

                tableLayoutPanel_Buttons.Controls.Add(btnWatchWindow, colCnt, 0);
                colCnt++;
            }

            // The error button appears only when at least one parameter carries the failure flag.
            if (btnFailureWindow == null && failureList.Count > 0)
            {
                btnFailureWindow = new Button();
                btnFailureWindow.Dock = DockStyle.Fill;
                btnFailureWindow.Name = "btnFailureWindow";
                btnFailureWindow.Text = openFailure;
                btnFailureWindow.UseVisualStyleBackColor = true;
                btnFailureWindow.Click += new EventHandler(btnFailureWindow_Click);
                btnFailureWindow.Visible = true;

                tableLayoutPanel_Buttons.Controls.Add(btnFailureWindow, colCnt, 0);
                colCnt++;
            }

            // The op-unit button needs bit 0x0400 in the device state and a user level of
            // production or higher.
            if (btnOpUnitWindow == null && ((deviceInfo.state & 0x0400) == 0x0400)
                //main window add bit in ConvertListBoMToDeviceList
                && ((int)settings.UserLevel >= (int)USERLEVEL_E.UL_PRODUCTION))
            {
                btnOpUnitWindow = new Button();
                btnOpUnitWindow.Dock = DockStyle.Fill;
                btnOpUnitWindow.Name = "btnOpUnitWindow";
                btnOpUnitWindow.Text = openOpUnit;
                btnOpUnitWindow.UseVisualStyleBackColor = true;
                btnOpUnitWindow.Click += new EventHandler(btnOpUnitWindow_Click);
                btnOpUnitWindow.Visible = true;

                tableLayoutPanel_Buttons.Controls.Add(btnOpUnitWindow, colCnt, 0);
                colCnt++;
            }

            // A language box is shown only when the MCG data offers more than one language.
            if ((cblLanguageSelection == null) && mcgData.GetLanguages().Count > 1)
            {
                cblLanguageSelection = new ComboBox();
                cblLanguageSelection.DataSource = mcgData.GetLanguages();
                tableLayoutPanel_Buttons.Controls.Add(cblLanguageSelection, colCnt, 0);
                // An out-of-range stored index falls back to the first language; for example a
                // stored index of 3 with two languages selects 0.
                cblLanguageSelection.SelectedIndex = ((mcgLangIdx < mcgData.GetLanguages().Count) ? mcgLangIdx : 0);
                cblLanguageSelection.SelectionChangeCommitted += new EventHandler(cblLanguageSelection_SelectionChangeCommitted);
            }

            /* restore child window on error */
            string wn = string.Join(",", new string[] { windowName, "WatchWindow" });
            // The reopen flag for a child window is set when the language changes; the window is
            // reopened here after the reload and the flag is cleared so it opens only once.
            if (settings.ReOpen(wn))
            {
                WatchWindow(true);
                settings.ReOpen(wn, false);
            }
            wn = string.Join(",", new string[] { windowName, "ErrorWindow" });
            if (settings.ReOpen(wn))
            {
                ToggleErrorWindow();
                settings.ReOpen(wn, false);
            }

            // Import and export only for devices with MCG data; the dummy parameter mode (akf
            // equal to uint.MaxValue) keeps both hidden. Import also needs production user level.
            if (deviceInfo.akf != uint.MaxValue)
            {
                btnImportParameter.Visible = ((int)settings.UserLevel >= (int)USERLEVEL_E.UL_PRODUCTION);
                btnExportParameter.Visible = true;
            }
        }

        /* clear paraneter view list */
        private void ClearAll()
        {
            // Removes every dynamic control before a new load; the arrays keep their references,
            // and each control is replaced when its slot is filled again.
            for (int i = 0; i < MAX_PARAM_TABLES_COUNT; i++)
            {
                if (ParamTable[i] != null)
                {
                    ParamTable[i].Dispose();
                }
            }

            for (int i = 0; i < MAX_PARAM_COUNT; i++)
            {
                if (ParamNumberLabel[i] != null)
                {
                    ParamNumberLabel[i].Dispose();
                }

                if (ParamNameLabel[i] != null)
                {
                    ParamNameLabel[i].Dispose();
                }

                if (ParamUnitLabel[i] != null)
                {
                    ParamUnitLabel[i].Dispose();
                }

                if (ParamValueTextBox[i] != null)
                {
                    ParamValueTextBox[i].Dispose();
                }

                if (ParamValueComboBox[i] != null)
                {
                    ParamValueComboBox[i].Dispose();
                }

                if (ParamToolTip[i] != null)
                {
                    ParamToolTip[i].Dispose();
                }
            }
            // Resetting the count keeps loops over ParameterArray from touching entries of the
            // previous load.
            ParameterCount = 0;

            EnumDict.Clear();
            watchList.Clear();
            failureList.Clear();
            // cycList loses its dummy too; SearchNextCyclicParam adds a new one in the
            // CyclicUpdate state.
            cycList.Clear();
            // Removing the items sets the selection to -1, which the selection handler ignores.
            ListBoxGroupSelector.Items.Clear();
        }

        /*  INT8U   parameter_service;  //Parameter services    1   2   2   Not used
            INT32U  parameter_mudules;  //Parameter module      2   2   4
            INT32U  parameter_address;  //Parameter address     3   4   8
            INT32U  parameter_value;    //Parameter value      6   8   4

            INT8U   parameter_service;  //Parameter services    1   2   1
            INT16U  parameter_mudules;  //Parameter module      3   2   2
            INT16U  parameter_address;  //Parameter address     5   2   2
            INT32U  parameter_value;    //Parameter value       7   8   8
*/

        /* state machine */
        private void StateMachine()
        {
            // Checked before the switch, so a reload request takes effect from any state on the
            // next tick.
            if (Reload)
            {
                Reload = false;
                State = ParaState.Start;
            }

            int Result;
            switch (State)
            {
                case ParaState.Start:
                    ClearAll();
                    tmpIdx = 0;
                    TableIndex = -1;
                    ListBoxGroupSelector.Enabled = false;

                    // Starts the load-time measurement that EnableControls logs.
                    T1.Start();
                    State = ParaState.ReqDevId;
                    break;

                case ParaState.ReqDevId:
                    Debug.Print(deviceComPort + ":" + deviceAddress + " rd ID");
                    Serilog.Log.Debug(string.Format("{0}:{1} rd ID", deviceComPort, deviceAddress));

                    // Drops queued replies so only the answer to this request is parsed.
                    rxMsg.Clear();
                    // Module 0 address 0 returns the identity value used to build akf.
                    Interface.SendReadParaValue(deviceComPort, deviceAddress, 0, 0);
                    // The wait states use this guard; it is set again for every request.
                    Timeout.Set(MAX_PARAM_COUNT);
                    State = ParaState.WaitDevId;
                    break;

                case ParaState.WaitDevId:
                    // ReceiveParameter returns -1 for a reply from another node, 0 when no reply
                    // is queued and 1 for a matching reply; -1 and 0 both mean keep waiting.
                    Result = Interface.ReceiveParameter(deviceComPort, deviceAddress, ref paraData, GetRxMsg);

                    if ((Result != -1) && (Result != 0))
                    {
                        /* result 'success' */
                        if (Result == 1)
                        {
                            /* skip not more supported versions */
                            if (paraData.value == 0xBADEAFFEu)
                            {
                                // The marker value skips the firmware read; uint.MaxValue in akf
                                // selects dummy parameters built from the block data instead of
                                // MCG files.
                                deviceInfo.akf = uint.MaxValue;
                                State = ParaState.LoadMCG;
                            }
                            else
                            {
                                // Example: identity 3 gives 3000000, and a firmware reply of 12
                                // then adds 1200 to give akf 3001200.
                                deviceInfo.akf = (paraData.value * 1000000u);
                                State = ParaState.ReqFw;
                            }
                        }
                    }

                    /* check timeout min once */
                    if (Timeout.TimeOver(false) && ComMgr.IsPortFree(deviceComPort))
                    {
                        // The timeout is acted on only when the port manager reports the port
                        // free, so a port still busy elsewhere does not cause a timeout.
                        Timeout.Disable();
                        errorMessage = "PD32 Read Timeout";
                        Serilog.Log.Information(errorMessage);
                        State = ParaState.Error;
                    }
                    break;

                case ParaState.ReqFw:
                    Debug.Print(deviceComPort + ":" + deviceAddress + " rd FW");
                    Serilog.Log.Debug(string.Format("{0}:{1} rd FW", deviceComPort, deviceAddress));

                    // Module 0 address 1 returns the firmware value added to akf.
                    Interface.SendReadParaValue(deviceComPort, deviceAddress, 0, 1);
                    Timeout.Set(MAX_PARAM_COUNT);
                    State = ParaState.AppWaitFw;
                    break;

                case ParaState.AppWaitFw:
                    Result = Interface.ReceiveParameter(deviceComPort, deviceAddress, ref paraData, GetRxMsg);

                    if ((Result != -1) && (Result != 0))
                    {
                        /* result 'success' */
                        if (Result == 1)
                        {
                            // Adds the firmware part in hundreds to the identity part set in
                            // WaitDevId.
                            deviceInfo.akf += (paraData.value * 100u);
                            Timeout.Disable();
                            State = ParaState.LoadMCG;
                        }
                    }

                    /* check timeout min once */
                    if (Timeout.TimeOver(false) && ComMgr.IsPortFree(deviceComPort))
                    {
                        Timeout.Disable();
                        errorMessage = "PD32 Read Timeout";
                        Serilog.Log.Information(errorMessage);
                        State = ParaState.Error;
                    }
                    break;

                case ParaState.LoadMCG:
                    // The akf value selects which MCG data the object uses.
                    mcgData = new PD32MCG(deviceInfo.akf);

                    // Dummy mode needs no MCG files and no language, so block reading starts at
                    // once.
                    if (deviceInfo.akf == uint.MaxValue)
                    {
                        parBlockCnt = 0;
                        parBlock.Clear();
                        toolStripStatusLabel.Text = "collecting data...";
                        State = ParaState.ReadParameterBlock;
                    }
                    else
                    {
                        // The stored language index picks the MCG language; the language box can
                        // change it later.
                        mcgLangIdx = settings.AkfLanguage(windowName);
                        // Loading fails when the files cannot be opened or define no parameters;
                        // the Error state then shows errorMessage and closes the window.
                        if (mcgData.Open(mcgLangIdx, out errorMessage)
                            && (mcgData.ParameterCount() > 0))
                        {
                            // mcgList is rebuilt here and not in ClearAll, so it still holds the
                            // previous load until this point.
                            mcgList.Clear();

                            /* add container for device name */
                            mcgList.Add(-10, new McgList(-10, 0, mcgData.DeviceName,
                                                        DType.GroupHeadline, PD32MCG.MCG_PERMISSION.READ, false));

                            /* trying to add header entries without valid content first.
                             * remove invalid group headers later after 'valid' parameter list is completed
                             * like done in PD16 AKF
                             */
                            foreach (KeyValuePair<int, string> kvp in mcgData.GetGroupList())
                            {
                                // Every group headline is added first, even empty ones;
                                // RemoveUnusedGroupHeadlines drops the empty groups once all
                                // parameters are in.
                                mcgList.Add(kvp.Key, new McgList(kvp.Key, 0, kvp.Value,
                                          DType.GroupHeadline, PD32MCG.MCG_PERMISSION.READ, false));
                            }

                            /* rebuild parameter list with all parBlock items (from node) found in mcg files */
                            foreach (KeyValuePair<int, PD32MCG.McgParSet> kvp in mcgData.GetParameterSet())
                            {
                                /* don't forget trace parameter and common config parameter */
                                if ((kvp.Value.parMod == 0) && ((kvp.Value.parAdr == 0) || (kvp.Value.parAdr == 1)))
                                {
                                    // Module 0 parameters at addresses 0 and 1 are always kept,
                                    // even with NO_VIEW permission. They are the same identity and
                                    // firmware values that the startup states read.
                                    mcgList.Add(kvp.Key, new McgList(kvp.Value.parMod, kvp.Value.parAdr, kvp.Value.name,
                                                        kvp.Value.dataType, kvp.Value.permission, (kvp.Value.flags & 0x0100) == 0x0100));
                                }
                                /* skip not supported or hidden parameters */
                                else if (kvp.Value.permission != PD32MCG.MCG_PERMISSION.NO_VIEW)
                                {
                                    // All other parameters marked NO_VIEW are left out of the
                                    // display list. Flag 0x0100 becomes the watch flag of the
                                    // entry.
                                    mcgList.Add(kvp.Key, new McgList(kvp.Value.parMod, kvp.Value.parAdr, kvp.Value.name,
                                                        kvp.Value.dataType, kvp.Value.permission, (kvp.Value.flags & 0x0100) == 0x0100));
                                }
                            }

                            /* remove unused group head lines */
                            RemoveUnusedGroupHeadlines();

                            // Enum lists are built from every MCG parameter, including those left
                            // out of mcgList; each is kept as a list of index and text entries.
                            EnumDict.Clear();

                            /* create enum entries to all parameters with enum text */
                            foreach (KeyValuePair<int, PD32MCG.McgParSet> kvp in mcgData.GetParameterSet())
                            {
                                if (kvp.Value.enumList.Count() > 0)
                                {
                                    List<PD16EnumEntry> entries = new List<PD16EnumEntry>();
                                    foreach (KeyValuePair<int, string> enumEntry in kvp.Value.enumList)
                                    {
                                        entries.Add(new PD16EnumEntry(enumEntry.Key, enumEntry.Value));
                                    }
                                    EnumDict.Add(kvp.Key, entries);
                                }
                            }

                            // Block reading starts at block 0 with an empty result list.
                            parBlockCnt = 0;
                            parBlock.Clear();
                            toolStripStatusLabel.Text = "collecting data...";
                            State = ParaState.ReadParameterBlock;
                        }
                        else
                        {
                            errorMessage = string.Format("no MCG data for {0} found", deviceInfo.akf);
                            Serilog.Log.Warning(errorMessage);
                            State = ParaState.Error;
                        }
                    }
                    break;

                case ParaState.ReadParameterBlock:
                    Debug.Print("readParameterBlock " + parBlockCnt);
                    Serilog.Log.Debug(string.Format("readParameterBlock {0}", parBlockCnt));

                    rxMsg.Clear();
                    // Requests block parBlockCnt; the reply entries are added to parBlock.
                    Interface.SendReadParaBlock(deviceComPort, deviceAddress, parBlockCnt);
                    // Every block request gets its own reply guard, so a large device does not run
                    // out of time over many blocks.
                    Timeout.Set(MAX_PARAM_COUNT);
                    State = ParaState.WaitReadParameterBlock;
                    break;

                case ParaState.WaitReadParameterBlock:
                    // ReceiveParaBlock adds the received entries to parBlock. It returns 3 when
                    // more blocks follow and 1 for the last block; -1 and 0 mean keep waiting.
                    Result = Interface.ReceiveParaBlock(deviceComPort, deviceAddress, ref parBlock, GetRxMsg);

                    switch (Result)
                    {
                        /* message for other node received or no data */
                        case -1:
                        case 0:
                            break;
                        /* get next block */
                        case 3:
                            // Next block number; the send state clears the queue and requests it.
                            parBlockCnt++;
                            State = ParaState.ReadParameterBlock;
                            break;
                        /* last block received, all data successfully */
                        case 1:
                            // All blocks are in, and the parameter count is logged before controls
                            // are built.
                            Serilog.Log.Debug(string.Format("{0} parameter received", parBlock.Count));
                            State = ParaState.CreateParameterControls;
                            break;
                    }

                    /* check timeout min once */
                    if (Timeout.TimeOver(false) && ComMgr.IsPortFree(deviceComPort))
                    {
                        Timeout.Disable();
                        errorMessage = "PD32 Read Timeout";
                        Serilog.Log.Information(errorMessage);
                        State = ParaState.Error;
                    }
                    break;

                /* create controls to given parameter list */
                case ParaState.CreateParameterControls:
                    // Table and slot counters start fresh for this build.
                    ParameterCount = 0;
                    TableIndex = -1;
                    tmpIdx = 0;

                    if (deviceInfo.akf == uint.MaxValue)
                    {
                        // Dummy mode derives mcgList entries from the received block data.
                        mcgData.CreateDummyParameter(ref mcgList, parBlock);
                    }
                    else
                    {
                        /* check if all parBlock items (received from node) are included in mcg files */
                        CheckMatchingMcgParameter(parBlock);
                    }

                    // Builds every table and row and attaches the group selection handler only at
                    // the end.
                    CreateParameterControlsFromBlockParameter();
                    State = ParaState.EnableControls;
                    break;

                case ParaState.EnableControls:
                    // Clears watch bits, creates buttons (which may reopen child windows and set
                    // watch bits again), selects the first group so its table shows and its cyclic
                    // parameters are marked, and only then enables editing.
                    Serilog.Log.Debug(string.Format("collecting data needs {0} ms", T1.ElapsedMilliseconds));

                    /* checkt first timer entries */
                    PollWatchParameter(false);
                    PollFailureParameter(false);

                    CreateButtons();
                    // Selecting group 0 through the handler attached at the end of control
                    // creation shows the first table and sets CYCLIC_BIT on its cyclic parameters.
                    ListBoxGroupSelector.SelectedIndex = 0;
                    ListBoxGroupSelector.Enabled = true;

                    // Edit handlers are attached only now, so values set during creation raise no
                    // write requests.
                    EnableControlsAndAddEventHandlers();
                    btnImportParameter.Enabled = true;
                    btnExportParameter.Enabled = true;

                    toolStripStatusLabel.Text = "";

                    State = ParaState.CyclicUpdate;
                    break;

                case ParaState.CyclicUpdate:
                    // -1 makes the first search start at the head of cycList.
                    cycIdx = -1;
                    SearchNextCyclicParam();
                    // Re-enabled here because import and language reloads leave it cleared until
                    // polling restarts.
                    CyclicUpdateEnabled = true;
                    // The first cyclic request waits one interval.
                    CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
                    WriteReplyTimeout.Disable();
                    CyclicReplyTimeout.Disable();

                    // All further ticks stay in CyclicUpdateIdle until a timeout, an error or a
                    // reload.
                    State = ParaState.CyclicUpdateIdle;
                    break;

                // Four handlers are checked in priority order: outstanding write reply,
                // outstanding cyclic reply, new write request, new cyclic request. Each active one
                // ends the tick, so at most one request is outstanding at a time.
                case ParaState.CyclicUpdateIdle:
                    /*+++++++++++++++++++++++++++*/
                    /* Handler for write reply   */
                    /*+++++++++++++++++++++++++++*/
                    if (WriteReplyTimeout.IsRunning())
                    {
                        // Only a write reply is pending here, because SetWriteReplyTimeout
                        // disabled the cyclic timers.
                        Result = Interface.ReceiveParameter(deviceComPort, deviceAddress, ref paraData, GetRxMsg);
                        switch (Result)
                        {
                            /* no more data in queue */
                            case 0:
                                // No reply yet; after the write guard expires the window closes
                                // with a timeout message.
                                if (WriteReplyTimeout.TimeOver(true))
                                {
                                    /* shluss */
                                    timeoutMessage = MSG_WR_PAR_TIMEOUT;
                                    State = ParaState.ReplyTimeout;
                                }
                                break;

                            /* success */
                            case 1:
                                // The value in the reply becomes the parameter's digits, so the
                                // display shows what the device holds after the write.
                                ParameterArray[pd32Write.parIdx].parPD16_32.digits = paraData.value;
                                UpdateDisplayedValue(ParameterArray[pd32Write.parIdx]);

                                // Clearing the request frees the write slot; SetCyclicTimeout then
                                // resumes polling after one interval.
                                pd32Write.request = false;
                                SetCyclicTimeout();
                                break;

                            // Unlike the cyclic handler, a reply from another node while a write
                            // is pending closes the window.
                            case -1:
                                /* other node, close window */
                                Close();
                                break;
                        }
                        break;
                    }

                    /*+++++++++++++++++++++++++++*/
                    /* Handler for cyclic update */
                    /*+++++++++++++++++++++++++++*/
                    if (CyclicReplyTimeout.IsRunning())
                    {
                        // Reply handling for the read sent from cycList[cycIdx]; -1 and 0 are
                        // treated alike here.
                        Result = Interface.ReceiveParameter(deviceComPort, deviceAddress, ref paraData, GetRxMsg);
                        switch (Result)
                        {
                            /* no or others data */
                            case -1:
                            case 0:
                                // Timeouts count only while the port is free.
                                if (CyclicReplyTimeout.TimeOver(false) && ComMgr.IsPortFree(deviceComPort))
                                {
                                    Serilog.Log.Information(string.Format("PD16 read timeout {0}, elapsed:{1}",
                                                            deviceAddress, CyclicReplyTimeout.GetTime()));
                                    // cycIdx is not advanced on a timeout, so the same entry is
                                    // requested again after the pause.
                                    CyclicReplyTimeout.Disable();

                                    // Example: with CYCLIC_TIMEOUT_CNT_MAX 10, nine timeouts in a
                                    // row re-request the entry, and the tenth enters ReplyTimeout.
                                    if (++cyclicTimeoutCnt >= CYCLIC_TIMEOUT_CNT_MAX)
                                    {
                                        timeoutMessage = MSG_CYC_TIMEOUT;
                                        State = ParaState.ReplyTimeout;
                                    }
                                    else
                                    {
                                        // or disable cyclic-timer or start match cyclic-timer
                                        // each on do a request otherwise mimomaxi will not send data response
                                        CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
                                    }
                                }
                                break;

                            /* cylic success */
                            case 1:
                                // The dummy entry only keeps the request loop going, so its reply
                                // value is dropped.
                                if (cycList[cycIdx].parIdx != CYC_DUMMY_IDX)
                                {
                                    // Digits are stored even while the control is being edited, so
                                    // the tooltip and child windows see the live value.
                                    ParameterArray[cycList[cycIdx].parIdx].parPD16_32.digits = paraData.value;

                                    /* don't overwrite editbox content if not empty.
                                     * carriage return to edit field updates display in changed event.
                                     * this can cause updating twice if response is within KeyDown handler.
                                     * updating meanwhile checking text complete not possible onFocus is true.
                                     * editing in edit field will not be interrupted by cyclic status update.
                                     */
                                    if (ParameterArray[cycList[cycIdx].parIdx].ControlIsFocused == FocusState.False)
                                    {
                                        // The text is replaced only when the control is not
                                        // focused; typed but unsent text stays until Enter, Escape
                                        // or leaving the box.
                                        UpdateDisplayedValue(ParameterArray[cycList[cycIdx].parIdx]);
                                    }

                                    /* check if this parameter have to update in WatchList or FailureList */
                                    UpdateChildWindowListEntry(ParameterArray[cycList[cycIdx].parIdx]);
                                }
                                // A successful reply ends any run of timeouts.
                                cyclicTimeoutCnt = 0;

                                /* search next parameter and start new timeout guard and display update  */
                                SearchNextCyclicParam();

                                /* ready disable timers and start again: timeoutCounter + currentReadTime */
                                CyclicReplyTimeout.Disable();
                                // The next read is sent after one interval; a write request set
                                // meanwhile is sent first.
                                CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
                                break;
                        }
                        break;
                    }

                    /*+++++++++++++++++++++++++++++*/
                    /* Handler for write request */
                    /*+++++++++++++++++++++++++++*/
                    if (pd32Write.request)
                    {
                        // Stale replies are dropped so the next reply parsed belongs to this
                        // write.
                        rxMsg.Clear();

                        /* send request */
                        Interface.SendWriteParaValue(deviceComPort, deviceAddress,
                                            (ushort)pd32Write.parMod, (ushort)pd32Write.parAdr,
                                                pd32Write.parValue);

                        /* reload time and switch to ParaState.CyclicReplyTimeout */
                        SetWriteReplyTimeout();
                        // Ends the tick; the write reply handler takes over on the next ticks.
                        break;
                    }

                    /*+++++++++++++++++++++++++++++*/
                    /* Handler for cyclic request */
                    /*+++++++++++++++++++++++++++++*/
                    if (CyclicUpdateEnabled && CyclicUpdateTimer.TimeOver(true))
                    {
                        /* stop polling and trying to cancel outstanding request */
                        CyclicUpdateTimer.Disable();
                        // Clearing the queue drops replies to earlier requests, so a late answer
                        // is not taken for this one.
                        rxMsg.Clear();

                        /* if data is used from watch window list or failure window list, parMod and parAdr not valid */
                        pd32Request.parMod = (ushort)cycList[cycIdx].parMod;
                        // The dummy entry has module 0 and address 0, so its request reads the
                        // same value as the identity request.
                        pd32Request.parAdr = (ushort)cycList[cycIdx].parAdr;

                        /* using prepared request data (can be dummy request) */
                        Interface.SendReadParaValue(deviceComPort, deviceAddress, pd32Request.parMod, pd32Request.parAdr);
                        // The reply handler above now runs each tick until a reply or this guard
                        // expires.
                        CyclicReplyTimeout.Set(MAX_PARAM_COUNT);
                        break;
                    }
                    break;

                case ParaState.ReplyTimeout:
                    /* hack: message box with timeout will delay closing message until window get focus */
                    if (timeoutMessage.CompareTo(MSG_CYC_TIMEOUT) != 0)
                    {
                        // A cyclic timeout closes without a message box; only the write timeout
                        // text is shown.
                        TalmeroMessageBox.Show("Device communication timeout:\n\n" + timeoutMessage, Text + " Timeout",
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // Read by the owner through CloseReasonTimeout after the close.
                    closeReasonTimeout = true;
                    Close();
                    break;

                case ParaState.Error:
                    // Shows the reason collected in errorMessage, then closes the window.
                    TalmeroMessageBox.Show("Error:\n\n" + errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Errors are reported as not caused by a timeout.
                    closeReasonTimeout = false;
                    Close();
                    break;
            }
        }

        /* remove group entries with no valid content */
        private void RemoveUnusedGroupHeadlines()
        {
            // Walks mcgList in key order and counts entries that are neither headlines nor watch
            // entries since the last headline. grpStart > 0 keeps headlines with keys of 0 or
            // below, such as the device-name entry at -10.
            int grpStart = 0;
            int grpCount = 0;
            List<int> removeEntry = new List<int>();

            // Example: keys 10000 (headline), 10001 (watch only), 20000 (headline), 20001 (normal)
            // remove 10000 and keep 20000.
            foreach (KeyValuePair<int, McgList> kvp in mcgList)
            {
                if (kvp.Value.dataType == DType.GroupHeadline)
                {
                    /* close last group, remove empty ones */
                    if ((grpStart > 0) && (grpCount == 0))
                    {
                        Serilog.Log.Debug(string.Format("remove group {0}", grpStart));
                        // Keys are collected and removed after the loop, because a SortedList
                        // cannot change while it is enumerated.
                        removeEntry.Add(grpStart);
                    }

                    /* new group starts */
                    grpStart = kvp.Key;
                    grpCount = 0;
                }
                else if (!kvp.Value.watch)
                {
                    grpCount++;
                }
            }

            /* close last group, remove empty one */
            if ((grpStart > 0) && (grpCount == 0))
            {
                Serilog.Log.Debug(string.Format("remove group {0}", grpStart));
                removeEntry.Add(grpStart);
            }

            foreach (int kv in removeEntry)
            {
                mcgList.Remove(kv);
            }
        }

        /*
         * Compare parameters and generate displayed params
         */
        private void CheckMatchingMcgParameter(SortedList<int, PD32Protocol.ParaStruct> p)
        {
            /* remove block parameter entries, not found in mcg parameter */
            List<int> removeEntry = new List<int>();

            /* search read parameter list entry in mcg parameter list and remove if not included */
            for (int idxPar = 0; idxPar < p.Count; idxPar++)
            {
                // Matching is by parId, which McgList computes as module times 1000 plus address.
                bool match = false;
                for (int idxMcg = 0; idxMcg < mcgList.Count; idxMcg++)
                {
                    if (mcgList.Values[idxMcg].parId == p.Values[idxPar].parId)
                    {
                        match = true;
                        break;
                    }
                }
                if (match == false)
                {
                    Serilog.Log.Error(string.Format("MCG-Check: {0} not found", p.Values[idxPar].description));
                    removeEntry.Add(p.Values[idxPar].parId);
                }
            }
            // Removes from parBlock, the list passed in by the only caller, after the scan.
            foreach (int ki in removeEntry)
            {
                parBlock.Remove(ki);
            }
            removeEntry.Clear();

            /* remove mcg parameter entries, not found in read parameter list from node */
            for (int idxMcg = 0; idxMcg < mcgList.Count; idxMcg++)
            {
                /* headlines has negative list index */
                if (mcgList.Keys[idxMcg] > 0)
                {
                    if (mcgList.Values[idxMcg].dataType != DType.GroupHeadline)
                    {
                        // A display entry is dropped when the device sent no value for its parId,
                        // so the later parBlock lookup in control creation cannot miss.
                        if (!p.ContainsKey(mcgList.Values[idxMcg].parId))
                        {
                            Serilog.Log.Error(string.Format("MCG-Check: {0} not found", mcgList.Values[idxMcg].name));
                            removeEntry.Add(mcgList.Keys[idxMcg]);
                        }
                    }
                }
            }
            foreach (int ki in removeEntry)
            {
                mcgList.Remove(ki);
            }
        }

        /// <summary>
        /// Builds one table per headline and one row per parameter in mcgList order. jdx advances
        /// for every entry, headlines included, so a ParameterArray slot equals the entry's
        /// position in mcgList.
        /// </summary>
        private void CreateParameterControlsFromBlockParameter()
        {
            // Example: mcgList with the device headline at -10, a group at 10000 and parameters
            // 10001 and 10002 gives tables 0 and 1, with the parameters in slots 2 and 3 and
            // grpSelectionIdx 1.
            TableIndex = -1;
            int jdx = 0;

            /* don't redraw */
            TableLayoutPanelParameter.Visible = false;

            foreach (KeyValuePair<int, McgList> kvp in mcgList)
            {
                /* mcg parameter */
                ParameterArray[jdx] = new Parameter();

                if (kvp.Value.dataType == DType.GroupHeadline)
                {
                    // Parameters that follow this headline go into the new table.
                    TableIndex++;

                    ParameterArray[jdx].parData.ParIdx = tmpIdx;
                    ParameterArray[jdx].parData.DataType = DType.GroupHeadline;

                    ParameterArray[jdx].viewPermission = true;
                    ParameterArray[jdx].writePermission = false;

                    ParameterArray[jdx].parData.Name = kvp.Value.name;
                    ParameterArray[jdx].parPD16_32.parMod = kvp.Value.parMod;
                    ParameterArray[jdx].parPD16_32.id = kvp.Key;

                    GenerateParameterTable(TableIndex, ParameterArray[jdx].parData.Name);

                    jdx++;
                }
                else
                {
                    // Looked up by parId; an entry missing from the MCG data keeps the default
                    // Parameter made above and gets no row.
                    PD32MCG.McgParSet paraSettings = mcgData.GetParameter(kvp.Value.parId);

                    if (paraSettings != null)
                    {
                        ParameterArray[jdx] = new Parameter();

                        ParameterArray[jdx].grpSelectionIdx = TableIndex;
                        ParameterArray[jdx].parData.ParIdx = jdx;

                        ParameterArray[jdx].parData.Name = kvp.Value.name;
                        ParameterArray[jdx].parData.ParAddr = paraSettings.parAdr;
                        ParameterArray[jdx].parData.Unit = paraSettings.unit;
                        ParameterArray[jdx].parPD16_32.help = paraSettings.help;
                        // parBlock must contain this parId; CheckMatchingMcgParameter or the dummy
                        // builder ensures that.
                        ParameterArray[jdx].parPD16_32.digits = parBlock[kvp.Value.parId].value;
                        ParameterArray[jdx].parPD16_32.akfFlags = paraSettings.flags;

                        ParameterArray[jdx].parPD16_32.parMod = paraSettings.parMod;
                        ParameterArray[jdx].parPD16_32.id = paraSettings.parId;

                        // Permissions come from the MCG entry; GenerateParameterLine can still
                        // hide the parameter or remove write access.
                        ParameterArray[jdx].viewPermission = paraSettings.permission != PD32MCG.MCG_PERMISSION.NO_VIEW;
                        ParameterArray[jdx].writePermission = (paraSettings.permission == PD32MCG.MCG_PERMISSION.WRITE);

                        ParameterArray[jdx].parData.DataType = paraSettings.dataType;

                        GenerateParameterLine(ref ParameterArray[jdx]);
                    }
                    else
                    {
                        Serilog.Log.Debug(string.Format("Parameter-ID {0} not found in MCG!", kvp.Value.parId));
                    }
                    jdx++;
                }
            }

            // Counts slots, not visible rows, since hidden and missing entries also occupy slots.
            ParameterCount = jdx;

            /* enable drop down control events as soon as table creating is ready */
            ListBoxGroupSelector.SelectedIndexChanged += new EventHandler(ListBoxGroupSelector_SelectedIndexChanged);

            /* display again */
            TableLayoutPanelParameter.Visible = true;
        }

        /*
         *  A new parameter structure containing
         *  valid settings in MCG and AKF file.
         */
        public class McgList
        {
            /// <summary>
            /// parId is derived from parMod and parAdr, so ids stay distinct only while addresses
            /// stay below 1000.
            /// </summary>
            public int parId;
            public int parMod;
            public int parAdr;
            public DType dataType;
            public PD32MCG.MCG_PERMISSION permission;
            public bool watch;
            public string name = "";

            /// <summary>
            /// Leaves every field at its default, with an empty name.
            /// </summary>
            public McgList()
            {
            }

            /// <summary>
            /// Example: module 12 and address 7 give parId 12007; headlines built with a key as
            /// module and address 0 get the key times 1000.
            /// </summary>
            public McgList(int m, int p, string n, DType dt, PD32MCG.MCG_PERMISSION perm, bool w)
            {
                parMod = m;
                parAdr = p;
                dataType = dt;
                name = n;

                parId = (parMod * 1000) + parAdr;
                permission = perm;
                watch = w;
            }
        }

        /*
         * Cyclic update list.
         * can have empty parameter, therefore need amount of parAdr
         * watch bit: parameter contained in watch- or failure window
         */
        public class CycList
        {
            /// <summary>
            /// Bitmask of CYCLIC_BIT and WATCH_BIT; zero means the entry is skipped by the round
            /// robin.
            /// </summary>
            public UInt32 watch;
            public int parMod;
            public int parAdr;
            public int parId;
            /// <summary>
            /// Slot in ParameterArray to update from a reply, or CYC_DUMMY_IDX for the dummy entry.
            /// </summary>
            public int parIdx;

            /// <summary>
            /// Entries are created with no bits set; selection of a group or opening a child window
            /// sets them later.
            /// </summary>
            public CycList(int m, int a, int i, UInt32 w = 0)
            {
                parMod = m;
                parAdr = a;
                parIdx = i;
                watch = w;
                // The same derivation as McgList, so lookups by parId match between both lists.
                parId = (parMod * 1000) + parAdr;
            }
        }

        /*
         * Check every entry for readable and enum's for that parameter.
         * Search next parameter in watch or failure window.
         */
        private void SearchNextCyclicParam()
        {
            /* add dummy variable to check there is no entry in watchlist an failerlist */
            if (!cycList.Any(x => x.parId == 0))
            {
                // Exactly one entry with parId 0 is kept; a real parameter at module 0 address 0
                // would count as that entry.
                cycList.Add(new CycList(0, 0, CYC_DUMMY_IDX, 0));
            }

            // search next cyclic or watched parameter
            cycIdx = cycList.FindIndex(cycIdx + 1, x => (x.watch != 0));
            // Counts searches since the last wrap; reset to 0 below.
            cycWatchCnt++;

            /* there are no watched parameter or end of list reached */
            if (cycIdx < 0)
            {
                /* continue search from beginning */
                cycIdx = cycList.FindIndex(x => (x.watch != 0));

                /* there is no watch, set dummy bit and search again */
                if (cycIdx < 0)
                {
                    // With no bits set anywhere, the dummy gets CYCLIC_BIT so requests keep
                    // flowing even when nothing is shown or watched.
                    cycList.Find(x => x.parId == 0).watch |= CYCLIC_BIT;
                    cycIdx = cycList.FindIndex(x => (x.watch != 0));
                }
                /* it is the only 'watched' parameter, clear dummy bit if setbefore */
                else if (cycWatchCnt > 1)
                {
                    /* only one watched parameter. remove dummy bit if was set! */
                    if (cycList.Find(x => x.parId == 0).watch > 0)
                    {
                        cycList.Find(x => x.parId == 0).watch &= ~CYCLIC_BIT;
                    }
                }

                /* only for better protocol debugging look every time that all parameters re checked.
                 * for timing optimization don't reset time every loop and check only non watched parameters
                 */
                CyleTime.Restart();
                // Wrap bookkeeping: the round timer restarts, the count resets and child windows
                // get fresh values once per round.
                cycWatchCnt = 0;

                RefreshChildWindowValues();
            }
        }

        /// <summary>
        /// Passed to the watch window, which calls it to toggle WATCH_BIT for one address. The
        /// first cycList entry with that address is changed, and an unknown address is ignored.
        /// </summary>
        public void WatchChangedHandler(int parAdr, bool state)
        {
            Serilog.Log.Debug(string.Format("WatchChangedHandler({0},{1})", parAdr, state));

            /* set or clear watch bit, dont override cyclic bit */
            int idx = cycList.FindIndex(x => (x.parAdr == parAdr));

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
        /// Sets or clears WATCH_BIT for every watchList parameter found in cycList by id;
        /// CYCLIC_BIT is left unchanged.
        /// </summary>
        private void PollWatchParameter(bool state)
        {
            Serilog.Log.Debug(string.Format("PollWatchParameter({0})", state));

            foreach (KeyValuePair<int, Parameter> kvp in watchList)
            {
                int idx = cycList.FindIndex(x => (x.parId == kvp.Value.parPD16_32.id));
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
        /// Same as PollWatchParameter for failureList entries; used when the error window opens or
        /// closes.
        /// </summary>
        private void PollFailureParameter(bool state)
        {
            Serilog.Log.Debug(string.Format("PollFailureParameter({0})", state));

            foreach (KeyValuePair<int, Parameter> kvp in failureList)
            {
                int idx = cycList.FindIndex(x => (x.parId == kvp.Value.parPD16_32.id));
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
        /// Only the write reply guard runs afterwards, so CyclicUpdateIdle handles nothing but the
        /// write reply until it ends.
        /// </summary>
        private void SetWriteReplyTimeout()
        {
            CyclicUpdateTimer.Disable();
            CyclicReplyTimeout.Disable();
            WriteReplyTimeout.Set(MAX_PARAM_COUNT);
        }

        /// <summary>
        /// Back to polling: both reply guards stop and the next cyclic request waits one interval.
        /// </summary>
        private void SetCyclicTimeout()
        {
            WriteReplyTimeout.Disable();
            CyclicReplyTimeout.Disable();
            CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
        }

        /// <summary>
        /// Creates the table for one group with four fixed columns (70, 190, 170 and 40 pixels for
        /// number, name, value and unit) and a single starting row.
        /// </summary>
        private void GenerateParameterTable(int TableIndex, string Name)
        {
            ParamTable[TableIndex] = new TableLayoutPanel();
            TableLayoutPanelParameter.Controls.Add(ParamTable[TableIndex]);
            ParamTable[TableIndex].Dock = DockStyle.Fill;
            ParamTable[TableIndex].AutoScroll = true;

            // GenerateParameterLine fills row RowCount - 1 and then adds one, so the first
            // parameter lands in row 0.
            ParamTable[TableIndex].RowCount = 1;
            ParamTable[TableIndex].ColumnCount = 4;

            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70));
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190));
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170));
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));

            ParamTable[TableIndex].Padding = new Padding(0, 4, 4, 0);
            ParamTable[TableIndex].MouseHover += new System.EventHandler(ParamTable_MouseHover);

            // The list box item index matches the table index, which is how the selection handler
            // finds the table.
            ListBoxGroupSelector.Items.Add(Name);
            ListBoxGroupSelector.SelectedIndex = TableIndex;
        }

        /// <summary>
        /// Shows one group table and moves it to child index 0 of the host panel so it takes the
        /// host's cell, as the existing note on the next lines says.
        /// </summary>
        private void SelectVisibleParamTable(int TableIndex)
        {
            for (int i = 0; i < MAX_PARAM_TABLES_COUNT; i++)
            {
                if (ParamTable[i] != null)
                {
                    ParamTable[i].Visible = false;
                }
            }
            ParamTable[TableIndex].Visible = true;
            TableLayoutPanelParameter.Controls.SetChildIndex(ParamTable[TableIndex], 0);    // first to take the cell: Mono's layout keeps cells for hidden tables
            selectedTableIndex = TableIndex;

            /* set cyclic bit on all parameter in shown window. clear if not shown
             * .parent is needed for group headline with mcgList.Count
             */
            for (int i = 0; i < ParameterCount; i++)
            {
                if (ParameterArray[i] != null)
                {
                    if (ParameterArray[i].CyclicUpdate)
                    {
                        int idx = cycList.FindIndex(x => (x.parId == ParameterArray[i].parPD16_32.id));
                        if (idx >= 0)
                        {
                            if (ParameterArray[i].grpSelectionIdx == TableIndex)
                            {
                                cycList[idx].watch |= CYCLIC_BIT;
                                Serilog.Log.Debug("set CYCLIC_BIT:" + ParameterArray[i].parData.Name);
                            }
                            else
                            {
                                cycList[idx].watch &= ~CYCLIC_BIT;
                                Serilog.Log.Debug("clr CYCLIC_BIT:" + ParameterArray[i].parData.Name);
                            }
                        }
                    }
                }
            }
        }

        private void ListBoxGroupSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 occurs when the items are cleared before a reload.
            if (ListBoxGroupSelector.SelectedIndex < 0)
            {
                return;
            }
            SelectVisibleParamTable(ListBoxGroupSelector.SelectedIndex);
        }

        /* Formatting Parameter Name and Group Parameter */
        private void GenerateParameterLine(ref Parameter Para)
        {
            Control CurrentParameterControl = null;
            string tooltipMessage = "";
            bool showLimits = false;
            // The current last row of this parameter's group table receives the new controls.
            int NewRow = ParamTable[Para.grpSelectionIdx].RowCount - 1;

            // Flag 0x0200 marks a parameter for saveToAPF.
            Para.parPD16_32.saveToAPF = ((Para.parPD16_32.akfFlags & 0x0200) != 0);

            // A read-only user sees every parameter without write access, which turns text boxes
            // and lists into read-only fields.
            if (Form_UserSetting.UserLevel() == USERLEVEL_E.UL_READONLY)
            {
                Para.writePermission = false;
            }

            /* add cyclic parameter to list. better performance and don't always sending read request */
            if ((Para.parPD16_32.akfFlags & PD32MCG.MCG_FLAG.FAILURE) != 0)
            {
                // The failure flag wins over 0x0100: the parameter leaves the table and is polled
                // only for the error window.
                Para.viewPermission = false;
                failureList.Add(Para.parPD16_32.id, Para);
                cycList.Add(new CycList(Para.parPD16_32.parMod, Para.parData.ParAddr, Para.parData.ParIdx));
            }
            else if ((Para.parPD16_32.akfFlags & 0x0100) != 0)
            {
                // Flag 0x0100 parameters are polled while their group is shown or the watch window
                // is open; read-only ones appear only in the watch window, because view permission
                // follows write permission.
                Para.CyclicUpdate = true;
                Para.viewPermission = Para.writePermission;

                watchList.Add(Para.parPD16_32.id, Para);
                cycList.Add(new CycList(Para.parPD16_32.parMod, Para.parData.ParAddr, Para.parData.ParIdx));
            }

            /* Wenn der Parameter ein Enum ist, wird im Fehlerfall des Auslesens der Liste
             * der Datentyp auf U32 geändert und statt der Labels die Textboxen angezeigt
             */
            if (Para.parData.DataType == DType.Enum)
            {
                /* get available enumerations out of dictionary */
                if (EnumDict.ContainsKey(Para.parPD16_32.id))
                {
                    // With enum texts, a writable parameter gets a drop-down list and a read-only
                    // one a read-only field showing the text.
                    Para.parPD16_32.pd16Enums = EnumDict[Para.parPD16_32.id];

                    if (Para.writePermission)
                    {
                        Para.parData.ControlElement = CElement.DropDownList;
                    }
                    else
                    {
                        Para.parData.ControlElement = CElement.Label;
                    }
                }
                else
                {
                    // Without enum texts the raw value is shown as an unsigned number.
                    Para.parData.DataType = DType.U32;
                    if (Para.writePermission)
                    {
                        Para.parData.ControlElement = CElement.TextBox;
                    }
                    else
                    {
                        Para.parData.ControlElement = CElement.Label;
                    }
                }
            }
            else /* U32, I32 or F32? */
            {
                if (Para.writePermission)
                {
                    Para.parData.ControlElement = CElement.TextBox;
                }
                else
                {
                    Para.parData.ControlElement = CElement.Label;
                }
            }

            if (Para.viewPermission)
            {
                /* ***** First data row of this cell, parameter number, name and unit ***** */
                ParamNumberLabel[Para.parData.ParIdx] = new Label();
                // Example: module 3 address 25 shows "0003/0025".
                ParamNumberLabel[Para.parData.ParIdx].Text = Para.parPD16_32.parMod.ToString("D4") + "/" + Para.parData.ParAddr.ToString("D4");
                ParamNumberLabel[Para.parData.ParIdx].TextAlign = ContentAlignment.MiddleLeft;
                ParamNumberLabel[Para.parData.ParIdx].Dock = DockStyle.Fill;
                ParamNumberLabel[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableLabel_MouseHover);

                ParamNameLabel[Para.parData.ParIdx] = new Label();
                ParamNameLabel[Para.parData.ParIdx].Text = Para.parData.Name;
                ParamNameLabel[Para.parData.ParIdx].TextAlign = ContentAlignment.MiddleLeft;
                ParamNameLabel[Para.parData.ParIdx].Dock = DockStyle.Fill;
                ParamNameLabel[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableLabel_MouseHover);

                ParamUnitLabel[Para.parData.ParIdx] = new Label();
                ParamUnitLabel[Para.parData.ParIdx].Text = Para.parData.Unit;
                ParamUnitLabel[Para.parData.ParIdx].TextAlign = ContentAlignment.MiddleLeft;
                ParamUnitLabel[Para.parData.ParIdx].Dock = DockStyle.Fill;
                ParamUnitLabel[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableLabel_MouseHover);

                /* Parameters with 'T' flag will periodic updated */
                if (Para.CyclicUpdate)
                {
                    // Blue marks parameters refreshed by cyclic polling.
                    ParamNameLabel[Para.parData.ParIdx].ForeColor = Color.Blue;
                    ParamNumberLabel[Para.parData.ParIdx].ForeColor = Color.Blue;
                }

                /* ***** 2nd data row of this cell, parameter number, name and unit ***** */
                /* depending on R/W access draw no box, read only box or dropdown box=> W access
                 * DropDownBox => one entry per value
                 */
                switch (Para.parData.ControlElement)
                {
                    /* Read Only Parameter, No Editing allowed */
                    case CElement.Label:
                        // The read-only case also uses a TextBox, with ReadOnly set, so the value
                        // can be selected and copied.
                        ParamValueTextBox[Para.parData.ParIdx] = new TextBox();
                        ParamValueTextBox[Para.parData.ParIdx].Dock = DockStyle.Fill;
                        ParamValueTextBox[Para.parData.ParIdx].ReadOnly = true;
                        ParamValueTextBox[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableTextBox_MouseHover);
                        if ((Para.parData.DataType == DType.U32) || (Para.parData.DataType == DType.I32)
                            || (Para.parData.DataType == DType.F32))
                        {
                            ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Right;
                        }
                        else
                        {
                            ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Left;
                        }
                        CurrentParameterControl = ParamValueTextBox[Para.parData.ParIdx];
                        break;

                    /* Editable Parameter Inputfield */
                    case CElement.TextBox:
                        ParamValueTextBox[Para.parData.ParIdx] = new TextBox();
                        // Disabled until EnableControlsAndAddEventHandlers attaches the handlers
                        // and enables it.
                        ParamValueTextBox[Para.parData.ParIdx].Enabled = false;
                        ParamValueTextBox[Para.parData.ParIdx].Dock = DockStyle.Fill;
                        // Tag carries the slot index back to the event handlers.
                        ParamValueTextBox[Para.parData.ParIdx].Tag = Para.parData.ParIdx;
                        ParamValueTextBox[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableTextBox_MouseHover);
                        CurrentParameterControl = ParamValueTextBox[Para.parData.ParIdx];
                        showLimits = true;
                        if ((Para.parData.DataType == DType.U32) || (Para.parData.DataType == DType.I32)
                            || (Para.parData.DataType == DType.F32))
                        {
                            ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Right;
                        }
                        else
                        {
                            ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Left;
                        }
                        break;

                    case CElement.DropDownList:
                        ParamValueComboBox[Para.parData.ParIdx] = new ComboBox();
                        ParamValueComboBox[Para.parData.ParIdx].Enabled = true;
                        ParamValueComboBox[Para.parData.ParIdx].Dock = DockStyle.Fill;
                        ParamValueComboBox[Para.parData.ParIdx].DropDownStyle = ComboBoxStyle.DropDownList;
                        ParamValueComboBox[Para.parData.ParIdx].DrawMode = DrawMode.OwnerDrawFixed;
                        ParamValueComboBox[Para.parData.ParIdx].FlatStyle = FlatStyle.Standard;
                        // A separate binding context keeps this combo box's selection off the
                        // form's currency manager for the same list.
                        ParamValueComboBox[Para.parData.ParIdx].BindingContext = new BindingContext();
                        ParamValueComboBox[Para.parData.ParIdx].DataSource = Para.parPD16_32.pd16Enums;
                        ParamValueComboBox[Para.parData.ParIdx].DisplayMember = "enumStr";
                        ParamValueComboBox[Para.parData.ParIdx].ValueMember = "enumIdx";
                        // Placeholder only; UpdateDisplayedValue below selects the entry matching
                        // the current digits.
                        ParamValueComboBox[Para.parData.ParIdx].SelectedIndex = 0;
                        ParamValueComboBox[Para.parData.ParIdx].Tag = Para.parData.ParIdx;
                        ParamValueComboBox[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableComboBox_MouseHover);
                        CurrentParameterControl = ParamValueComboBox[Para.parData.ParIdx];
                        break;

                    default:
                        TalmeroMessageBox.Show("Unknown control element", "GenerateParameterLine",
                                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                }

                /* ***** tooltip content with extended parameter settings ***** */
                tooltipMessage = "";

                // Tooltip lines: help text, data type, limits for editable numbers, offset,
                // factor, flags and digits.
                if (Para.parPD16_32.help.Length > 0)
                {
                    tooltipMessage += Para.parPD16_32.help + Environment.NewLine;
                }

                /* variable was set before, maybe there is a better idea */
                var mcgParameter = mcgData.GetParameter(Para.parPD16_32.id);

                switch (Para.parData.DataType)
                {
                    case DType.U32:
                    case DType.I32:
                    case DType.F32:
                        tooltipMessage += "DataType: " + Para.parData.DataType.ToString() + Environment.NewLine;

                        /* limit acknowledge routine from G1 generated AKF is buggy.
                         * data[i] contain min and max, not data[i-1] and data[i].
                         * all data within 'special' are showing 0x0000 or 0xffff
                         */
                        if (showLimits)
                        {
                            // Limits are listed only for editable numeric fields.
                            tooltipMessage += "MIN: " + mcgParameter.minValue.ToString() + Environment.NewLine;
                            tooltipMessage += "MAX: " + mcgParameter.maxValue.ToString() + Environment.NewLine;
                        }
                        break;

                    case DType.Enum:
                        tooltipMessage += "DataType: " + Para.parData.DataType.ToString() + Environment.NewLine;
                        break;

                    default:
                        TalmeroMessageBox.Show("Unknown data type", "Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                }

                // Offset and factor lines appear only when they differ from the neutral values 0
                // and 1.
                if (mcgParameter.offset != 0.0)
                {
                    tooltipMessage += "Offset: " + mcgParameter.offset.ToString() + Environment.NewLine;
                }

                if (mcgParameter.factor != 1.0)
                {
                    // Invariant format with at least one decimal; for example 0.1 shows "0.1" and
                    // 2 shows "2.0".
                    tooltipMessage += "Factor: " + mcgParameter.factor.ToString("0.0##", CultureInfo.GetCultureInfo("en-US")) + Environment.NewLine;
                }

                /* attribute from property messages */
                tooltipMessage += "Flags: " + mcgData.GetPropertyString(Para.parPD16_32.id) + Environment.NewLine;

                /* hack: storing device family as akf_version == 'uint.MaxValue' to deviceInfo. this can cause duplicate search entries.
                 * so search a result or use ono value as (like in a PD16) absolute digit value.
                 */
                if (deviceInfo.akf == uint.MaxValue)
                {
                    // Example: 42 shows "0x0000002A" in dummy mode and "42" otherwise.
                    tooltipMessage += "Digits: 0x" + Para.parPD16_32.digits.ToString("X8") + Environment.NewLine;
                }
                else
                {
                    tooltipMessage += "Digits: " + Para.parPD16_32.digits.ToString() + Environment.NewLine;
                }

                /* set up tooltip and display it */
                ParamToolTip[Para.parData.ParIdx] = new ToolTip();
                // Zero delays show the tooltip at once; it closes after five seconds.
                ParamToolTip[Para.parData.ParIdx].AutomaticDelay = 0;
                ParamToolTip[Para.parData.ParIdx].AutoPopDelay = 5000;
                ParamToolTip[Para.parData.ParIdx].InitialDelay = 0;
                ParamToolTip[Para.parData.ParIdx].ReshowDelay = 0;
                ParamToolTip[Para.parData.ParIdx].ShowAlways = true;
                // Tag carries the slot index into the Popup handler.
                ParamToolTip[Para.parData.ParIdx].Tag = Para.parData.ParIdx;
                // Only the number and name labels get the tooltip; the value and unit fields do
                // not.
                ParamToolTip[Para.parData.ParIdx].SetToolTip(ParamNumberLabel[Para.parData.ParIdx], tooltipMessage);
                ParamToolTip[Para.parData.ParIdx].SetToolTip(ParamNameLabel[Para.parData.ParIdx], tooltipMessage);
                // hack to add info wich cannot be a tootip on the control itself
                ParamToolTip[Para.parData.ParIdx].Popup += new PopupEventHandler(ToolTip_PopupHandler);

                /* display initial value on controls */
                UpdateDisplayedValue(Para);

                /* ***** add all 4 controls to the row based on control ***** */
                ParamTable[Para.grpSelectionIdx].Controls.Add(ParamNumberLabel[Para.parData.ParIdx], 0, NewRow);
                ParamTable[Para.grpSelectionIdx].Controls.Add(ParamNameLabel[Para.parData.ParIdx], 1, NewRow);
                ParamTable[Para.grpSelectionIdx].Controls.Add(CurrentParameterControl, 2, NewRow);
                ParamTable[Para.grpSelectionIdx].Controls.Add(ParamUnitLabel[Para.parData.ParIdx], 3, NewRow);

                /* ***** add 28px tall rows to put 3 controls in each stacked on top of one-another ***** */
                ParamTable[Para.grpSelectionIdx].RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
                ParamTable[Para.grpSelectionIdx].RowCount += 1;
            }
            else
            {
                // UNDEFINED makes UpdateDisplayedValue skip the control part for hidden
                // parameters.
                Para.parData.ControlElement = CElement.UNDEFINED;
            }
        }

        /// <summary>
        /// Refreshes the digits at the end of a tooltip whenever it pops up, so the value shown is
        /// the latest one read.
        /// </summary>
        private void ToolTip_PopupHandler(object sender, PopupEventArgs e)
        {
            if (_updatingToolTip) return;

            var toolTip = (ToolTip)sender;
            var current = toolTip.GetToolTip(e.AssociatedControl);
            // Keeps the text up to and including the last colon; for example "...Digits: 42"
            // becomes "...Digits:" and then "...Digits: 57" once the digits hold 57.
            current = current.Substring(0, current.LastIndexOf(":") + 1);

            /* same HACK as above
             * this hack fixes nothing more than appended digits
             * parameter which are readable and wonly will disable them self.
             * if no digits are available hex value can be 0
             */
            if (deviceInfo.akf == uint.MaxValue)
            {
                current += " 0x" + ParameterArray[(int)toolTip.Tag].parPD16_32.digits.ToString("X8");
            }
            else
            {
                current += " " + ParameterArray[(int)toolTip.Tag].parPD16_32.digits.ToString();
            }

            // SetToolTip can raise Popup again; the flag makes that nested call return at once.
            _updatingToolTip = true;
            toolTip.SetToolTip(e.AssociatedControl, current);
            _updatingToolTip = false;
        }

        /// <summary>
        /// The hover handlers move focus to the hovered table, label or value field's parent only
        /// while no text box is being edited, so hovering never pulls focus out of an edit.
        /// </summary>
        private void ParamTable_MouseHover(Object sender, EventArgs e)
        {
            if (AnyTextBoxFocused == false)
                ((TableLayoutPanel)sender).Focus();
        }

        private void ParamTableLabel_MouseHover(Object sender, EventArgs e)
        {
            if (AnyTextBoxFocused == false)
                ((Label)sender).Focus();
        }

        private void ParamTableTextBox_MouseHover(Object sender, EventArgs e)
        {
            if (AnyTextBoxFocused == false)
                ((TextBox)sender).Parent.Focus();
        }

        /// <summary>
        /// Combo boxes keep focus on hover; the event is only logged.
        /// </summary>
        private void ParamTableComboBox_MouseHover(Object sender, EventArgs e)
        {
            Serilog.Log.Debug("MouseHover");
        }

        /* enable rw controls after parameter k + h file is loaded and parameter are displayed */
        private void EnableControlsAndAddEventHandlers()
        {
            // Loops up to ParameterCount, and the text box and combo box slots indexed by i match
            // because ParIdx equals the slot index.
            for (int i = 0; i < ParameterCount; i++)
            {
                if (ParameterArray[i].viewPermission)
                {
                    switch (ParameterArray[i].parData.ControlElement)
                    {
                        /* Read Only Parameter, No Editing allowed */
                        case CElement.Label:
                            {
                                break;
                            }

                        /* Editable Parameter Inputfield */
                        case CElement.TextBox:
                            {
                                if (ParameterArray[i].writePermission == false)
                                {
                                    ParamValueTextBox[i].Enabled = false;
                                }
                                else
                                {
                                    // Enter, MouseUp and Leave track focus and selection, KeyDown
                                    // writes on Enter, and TextChanged limits the length.
                                    ParamValueTextBox[i].Enter += new EventHandler(ParamValueTextBox_Enter);
                                    ParamValueTextBox[i].MouseUp += new MouseEventHandler(ParamValueTextBox_MouseUp);
                                    ParamValueTextBox[i].Leave += new EventHandler(ParamValueTextBox_Leave);
                                    ParamValueTextBox[i].KeyDown += new KeyEventHandler(ParamValueTextBox_KeyDown);
                                    ParamValueTextBox[i].TextChanged += new EventHandler(ParamValueTextBox_TextChanged);
                                    /* allow editing as last init step */
                                    ParamValueTextBox[i].Enabled = true;
                                }
                                break;
                            }

                        case CElement.DropDownList:
                            {
                                if (ParameterArray[i].writePermission == false)
                                {
                                    ParamValueComboBox[i].Enabled = false;
                                }
                                else
                                {
                                    // The handlers block cyclic overwrites while the list is open,
                                    // stop the mouse wheel from changing the value, write on a
                                    // committed change and draw the items.
                                    ParamValueComboBox[i].DropDown += new EventHandler(ParamValueComboBox_DropDown);
                                    ParamValueComboBox[i].MouseWheel += new MouseEventHandler(ParamValueComboBox_MouseWheel);
                                    ParamValueComboBox[i].SelectionChangeCommitted += new EventHandler(ParamValueComboBox_SelectionChangeCommitted);
                                    ParamValueComboBox[i].DrawItem += new DrawItemEventHandler(ParamValueComboBox_DrawItem);
                                    /* allow editing as last init step */
                                    ParamValueComboBox[i].Enabled = true;
                                }
                                break;
                            }

                        default:
                            break;
                    }
                }
            }
        }

        /*
          struct {
          char parameter_service;                     // 1
          unsigned short parameter_mudules;           // 3
          unsigned short parameter_address;           // 5
          unsigned long  parameter_value_digital;     // 9
          } __attribute__ ((packed));
        */
        private void WriteParaValueToModule(ref Parameter Para)
        {
            // Fills the single write slot for CyclicUpdateIdle to send. Numeric values become
            // device digits through Value2Digits, and enum values are sent as their index
            // unchanged.
            uint val = 0;

            switch (Para.parData.DataType)
            {
                case DType.U32:
                    // The typed value goes in as its string form; for example ValueU32 100 is
                    // passed as "100".
                    mcgData.Value2Digits(Para.parPD16_32.id, Para.parData.ValueU32.ToString(), out val);
                    pd32Write.parIdx = Para.parData.ParIdx;
                    pd32Write.parMod = (ushort)Para.parPD16_32.parMod;
                    pd32Write.parAdr = (ushort)Para.parData.ParAddr;
                    pd32Write.parValue = val;
                    pd32Write.request = true;
                    break;
                case DType.I32:
                    mcgData.Value2Digits(Para.parPD16_32.id, Para.parData.ValueI32.ToString(), out val);
                    pd32Write.parIdx = Para.parData.ParIdx;
                    pd32Write.parMod = (ushort)Para.parPD16_32.parMod;
                    pd32Write.parAdr = (ushort)Para.parData.ParAddr;
                    pd32Write.parValue = val;
                    pd32Write.request = true;
                    break;
                case DType.F32:
                    mcgData.Value2Digits(Para.parPD16_32.id, Para.parData.ValueF32.ToString(), out val);
                    pd32Write.parIdx = Para.parData.ParIdx;
                    pd32Write.parMod = (ushort)Para.parPD16_32.parMod;
                    pd32Write.parAdr = (ushort)Para.parData.ParAddr;
                    pd32Write.parValue = val;
                    pd32Write.request = true;
                    break;
                case DType.Enum:
                    pd32Write.parIdx = Para.parData.ParIdx;
                    pd32Write.parMod = (ushort)Para.parPD16_32.parMod;
                    pd32Write.parAdr = (ushort)Para.parData.ParAddr;
                    pd32Write.parValue = Para.parData.ValueEnum;
                    pd32Write.request = true;
                    break;
                // String and headline types set no request, so nothing is sent.
                case DType.String:

                    break;
                case DType.GroupHeadline:

                    break;
            }

            /* display value immidiatelly after writing */
            UpdateDisplayedValue(Para);
        }

        /// <summary>
        /// Turns the parameter's digits into display text and puts it into its value control. The
        /// scaled value t is not used.
        /// </summary>
        private void UpdateDisplayedValue(Parameter Para)
        {
            double t;

            switch (Para.parData.DataType)
            {
                case DType.U32:
                    // Digits2Value converts digits to text using the MCG scaling for this
                    // parameter id.
                    mcgData.Digits2Value(Para.parPD16_32.id, Para.parPD16_32.digits, out t, out Para.parData.ValueString);
                    break;
                case DType.I32:
                    mcgData.Digits2Value(Para.parPD16_32.id, Para.parPD16_32.digits, out t, out Para.parData.ValueString);
                    break;
                case DType.F32:
                    mcgData.Digits2Value(Para.parPD16_32.id, Para.parPD16_32.digits, out t, out Para.parData.ValueString);
                    break;
                case DType.Enum:
                    Para.parData.ValueEnum = Para.parPD16_32.digits;
                    try
                    {
                        // FindIndex returns -1 for a value with no enum entry; indexing with it
                        // throws, which leads to the "Undefined Enum!" text with the raw value.
                        Para.parData.ValueString = Para.parPD16_32.pd16Enums[Para.parPD16_32.pd16Enums.FindIndex(e => (e.enumIdx == Para.parData.ValueEnum))].enumStr;
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error("UpdateDisplayedValue: " + ex.Message);
                        Para.parData.ValueString = string.Format("Undefined Enum! : {0}", Para.parData.ValueEnum);
                    }
                    break;
                default:
                    TalmeroMessageBox.Show("Unknown data type", "Update Displayed Value",
                               MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
            }

            switch (Para.parData.ControlElement)
            {
                case CElement.Label:
                case CElement.TextBox:
                    ParamValueTextBox[Para.parData.ParIdx].Text = Para.parData.ValueString;
                    break;

                case CElement.DropDownList:
                    // -1 from FindIndex leaves the combo box with no selection.
                    ParamValueComboBox[Para.parData.ParIdx].SelectedIndex =
                        Para.parPD16_32.pd16Enums.FindIndex(e => (e.enumIdx == Para.parData.ValueEnum));
                    break;

                // Hidden parameters have no value control to update.
                case CElement.UNDEFINED:
                    /* don't alter GroupHeader */
                    break;

                default:
                    TalmeroMessageBox.Show("Unknown control element", "Update Displayed Value",
                               MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
            }
        }

        /* mark textbox as focused */
        private void ParamValueTextBox_Enter(object sender, EventArgs e)
        {
            // Marks the parameter as being edited so cyclic replies stop replacing its text, and
            // stops hover handlers from moving focus.
            ParameterArray[(int)((TextBox)sender).Tag].ControlIsFocused = FocusState.True;
            AnyTextBoxFocused = true;
        }

        /* don't unselect after first click and pasting digits after click released */
        private void ParamValueTextBox_MouseUp(object sender, MouseEventArgs e)
        {
            // The first click after entering selects all text if nothing is selected; later clicks
            // place the cursor normally because the state changes to True_DoNotSelectAll.
            var tag = (int)((TextBox)sender).Tag;

            if (ParameterArray[tag].ControlIsFocused != FocusState.True_DoNotSelectAll)
            {
                if (ParamValueTextBox[tag].SelectionLength == 0)
                {
                    ParamValueTextBox[tag].SelectAll();
                }
            }
            ParameterArray[tag].ControlIsFocused = FocusState.True_DoNotSelectAll;
        }

        /* update value and unselect text box and return focus to groupbox */
        private void ParamValueTextBox_Leave(object sender, EventArgs e)
        {
            // Leaving discards unsent typed text: the device value is shown again, the orange edit
            // mark is removed and the selection is cleared.
            int tag = (int)((TextBox)sender).Tag;

            ParameterArray[tag].ControlIsFocused = FocusState.False;
            AnyTextBoxFocused = false;
            UpdateDisplayedValue(ParameterArray[tag]);
            ParamValueTextBox[tag].BackColor = SystemColors.Window;
            ParamValueTextBox[tag].Select(0, 0);
        }

        /// <summary>
        /// Enter parses the text for the parameter's type and queues a write, Escape drops focus,
        /// and any other key marks the box orange as edited.
        /// </summary>
        private void ParamValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            int tag = (int)((TextBox)sender).Tag;

            switch (e.KeyCode)
            {
                /* write and update value, unselect text box and return focus to groupbox */
                case Keys.Return:
                    switch (ParameterArray[tag].parData.DataType)
                    {
                        case DType.U32:
                            try
                            {
                                /* INT64 - string values can hex or decimal or binary on enter */
                                if (ParamValueTextBox[tag].Text.StartsWith("0x"))
                                {
                                    // Convert accepts the "0x" prefix in base 16; for example
                                    // "0x1F" gives 31.
                                    ParameterArray[tag].parData.ValueU32 = Convert.ToUInt32(ParamValueTextBox[tag].Text, 16);
                                }
                                else if (ParamValueTextBox[tag].Text.StartsWith("0b"))
                                {
                                    // The "0b" prefix is stripped before base-2 parsing; for
                                    // example "0b101" gives 5.
                                    ParameterArray[tag].parData.ValueU32 = Convert.ToUInt32(ParamValueTextBox[tag].Text.Remove(0, 2), 2);
                                }
                                else
                                {
                                    // Points are replaced by commas before parsing; if parsing
                                    // fails, the previous ValueU32 stays and is still written.
                                    ParameterArray[tag].parData.ValueU32 = Convert.ToUInt32(ParamValueTextBox[tag].Text.Replace('.', ','));
                                }
                            }
                            catch
                            {
                            }
                            break;

                        case DType.I32:
                            try
                            {
                                // Points become commas here too, and a failed parse leaves the
                                // previous ValueI32 in place.
                                ParameterArray[tag].parData.ValueI32 = Convert.ToInt32(ParamValueTextBox[tag].Text.Replace('.', ','));
                            }
                            catch
                            {

                            }
                            break;

                        case DType.F32:
                            try
                            {
                                // Commas become points and the invariant culture parses them, so
                                // "1,5" gives 1.5.
                                ParameterArray[tag].parData.ValueF32 = Convert.ToSingle(ParamValueTextBox[tag].Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                            }
                            catch
                            {

                            }
                            break;
                    }
                    Serilog.Log.Debug("WriteParam");
                    // Queues the write; clearing ActiveControl afterwards raises Leave, which
                    // redisplays the stored digits until the reply arrives.
                    WriteParaValueToModule(ref ParameterArray[tag]);
                    /* clear focus */
                    ActiveControl = null;
                    // Suppressing the key stops the Return key from reaching the text box.
                    e.Handled = e.SuppressKeyPress = true;
                    break;
                case Keys.Escape:
                    /* disable content within editbox and clear focus */
                    ActiveControl = null;
                    break;
                default:
                    /* highlight edit-able parameterbox */
                    ParamValueTextBox[tag].BackColor = Color.Orange;
                    break;
            }
        }

        private void ParamValueTextBox_TextChanged(object sender, EventArgs e)
        {
            int tag = (int)((TextBox)sender).Tag;

            /* restrict parameter string length to 26*/
            if (UTF8StringToArray(ParamValueTextBox[tag].Text).Length > MaxParaStringLength)
            {
                int sel = ParamValueTextBox[tag].SelectionStart;
                // An over-long entry is replaced by the last accepted text and the cursor moves
                // one position back.
                ParamValueTextBox[tag].Text = ParameterArray[tag].LastText;
                ParamValueTextBox[tag].Select(sel - 1, 0);
            }

            /* String ist immer gültig */
            ParameterArray[tag].LastText = ParamValueTextBox[tag].Text;
        }

        /* update and unselect filter */
        private void ParamValueComboBox_DropDown(object sender, EventArgs e)
        {
            int tag = (int)((ComboBox)sender).Tag;
            // Marks the combo box as being edited so cyclic replies do not change its selection
            // while the list is open.
            ParameterArray[tag].ControlIsFocused = FocusState.True;
        }

        private void ParamValueComboBox_MouseWheel(object sender, EventArgs e)
        {
            // While the list is closed the wheel event is marked handled, so scrolling over the
            // box does not change the value and start a write.
            if (!((ComboBox)sender).DroppedDown)
            {
                ((System.Windows.Forms.HandledMouseEventArgs)e).Handled = true;
            }
        }

        /* only need for DropDownList */
        private void ParamValueComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            int tag = (int)((ComboBox)sender).Tag;
            // Maps the selected list position to its enum index; digits are set at once so the
            // display and tooltip agree before the reply arrives.
            ParameterArray[tag].parData.ValueEnum = (uint)ParameterArray[tag].parPD16_32.pd16Enums[ParamValueComboBox[tag].SelectedIndex].enumIdx;
            ParameterArray[tag].parPD16_32.digits = ParameterArray[tag].parData.ValueEnum;
            WriteParaValueToModule(ref ParameterArray[tag]);
            // Cyclic updates may change the selection again after the write is queued.
            ParameterArray[tag].ControlIsFocused = FocusState.False;
            Serilog.Log.Debug("SelectionChangeCommitted -> Write Value");
        }

        /* format of drop down list, focused entry is drawn in black */
        private void ParamValueComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            Color textColor = e.ForeColor;

            // Items without focus get the normal background; the focused item keeps its background
            // and is drawn with black text.
            if ((e.State & DrawItemState.Focus) != DrawItemState.Focus)
            {
                /* NOT selected */
                e.DrawBackground();
            }
            else
            {
                /* selected */
                textColor = Color.Black;
            }

            e.DrawFocusRectangle();

            int idx = e.Index;
            // An index of -1 occurs when no item exists or is selected; only the focus rectangle
            // is drawn then.
            if (idx < 0 || idx >= comboBox.Items.Count) return;

            object obj = comboBox.Items[idx];
            string text = obj == null ? "(null)" : ((PD16EnumEntry)obj).enumStr;

            using (SolidBrush brush = new SolidBrush(textColor))
            {
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(text, e.Font, brush, e.Bounds);
            }
        }

        /// <summary>
        /// Returns the UTF-8 bytes of the text; only the length is used, for the input limit.
        /// </summary>
        private byte[] UTF8StringToArray(string String)
        {
            UTF8Encoding TmpEncoding = new UTF8Encoding();
            return TmpEncoding.GetBytes(String);
        }

        /* click event handler for watch button */
        private void btnWatchWindow_Click(object sender, EventArgs e)
        {
            // Toggles the watch window based on whether one is currently open.
            WatchWindow(!WatchWindow());
        }

        private bool WatchWindow()
        {
            return watchWindow != null;
        }

        private void WatchWindow(bool show)
        {
            if (show)
            {
                // Opens only when something can be watched; WATCH_BIT is set first so polling
                // covers the watched parameters from the start.
                if ((watchWindow == null) && watchList.Count > 0)
                {
                    PollWatchParameter(true);
                    // WatchChangedHandler lets the watch window switch polling for single
                    // addresses.
                    watchWindow = new Form_WatchWindow_PD16_32(deviceComPort, deviceAddress, deviceName, WatchChangedHandler, PROTOCOL.PD32);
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
                    // Clearing the watch bits stops polling of watch parameters outside the shown
                    // group.
                    PollWatchParameter(false);
                    watchWindow.Close();
                    watchWindow = null;
                    btnWatchWindow.Text = openWatch;
                }
            }
        }

        /* handle button press on failure window */
        private void btnFailureWindow_Click(object sender, EventArgs e)
        {
            ToggleErrorWindow();
        }

        /* show/hide 'Error/Failure window' and change text of button */
        private void ToggleErrorWindow()
        {
            // Opens the error window only when failure parameters exist, after setting their watch
            // bits; a second call closes it and clears the bits.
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

        /* handle button press on opunit window */
        private void btnOpUnitWindow_Click(object sender, EventArgs e)
        {
            ToggleOpUnitWindow();
        }

        /* show/hide 'OpUnit window' and change text of button */
        private void ToggleOpUnitWindow()
        {
            // Opens or closes the operation-unit window; unlike the other child windows it needs
            // no parameter lists.
            if (opUnitWindow == null)
            {
                opUnitWindow = new Form_OperationUnit_PD32(deviceComPort, deviceAddress, deviceName, null, PROTOCOL.PD16);
                opUnitWindow.MdiParent = MainForm;
                opUnitWindow.FormClosed += new FormClosedEventHandler(OpUnitWindow_FormClosed);
                opUnitWindow.Show();
                btnOpUnitWindow.Text = closeOpUnit;
            }
            else
            {
                if (opUnitWindow != null)
                {
                    opUnitWindow.Close();
                    opUnitWindow = null;
                    btnOpUnitWindow.Text = openOpUnit;
                    // Closing it also re-enables cyclic requests.
                    CyclicUpdateEnabled = true;
                }
            }
        }

        /// <summary>
        /// Stores the freshly read parameter object in the watch or failure list when that list has
        /// an entry under the parameter's position key.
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
        /// Called once per round-robin wrap; open child windows receive the lists by reference and
        /// read the current values from them.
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
        /// Runs when the user closes the watch window directly, so the field, watch bits and
        /// caption match the toggle path.
        /// </summary>
        private void WatchWindow_FormClosed(object sender, EventArgs e)
        {
            watchWindow = null;
            PollWatchParameter(false);
            btnWatchWindow.Text = openWatch;
        }

        /// <summary>
        /// Same cleanup for a directly closed error window.
        /// </summary>
        private void FailureWindow_FormClosed(object sender, EventArgs e)
        {
            failureWindow = null;
            PollFailureParameter(false);
            btnFailureWindow.Text = openFailure;
        }

        /// <summary>
        /// Same cleanup for the operation-unit window, which also re-enables cyclic requests.
        /// </summary>
        private void OpUnitWindow_FormClosed(object sender, EventArgs e)
        {
            opUnitWindow = null;
            btnOpUnitWindow.Text = openOpUnit;
            CyclicUpdateEnabled = true;
        }

        /* process MPR file of dynamic param. Has to be enhanced for multiple windows support */
        private void btnStoreParameter_Click(object sender, EventArgs e)
        {
            // Cyclic requests stop so the export dialog can use the protocol object and port
            // without replies mixing in.
            CyclicUpdateEnabled = false;

            Form_ParameterSetExport_PD32 storeData = new Form_ParameterSetExport_PD32(deviceName, Interface, deviceComPort,
                    deviceAddress, ref ParameterArray, ParameterCount, mcgData);
            storeData.SaveMPR();

            /* clear all to avoid wrong information */
            rxMsg.Clear();
            CyclicUpdateEnabled = true;
        }

        private void btnLoadParameter_Click(object sender, EventArgs e)
        {
            DialogResult Result;
            // Polling stops and the watch window closes before the import dialog runs.
            CyclicUpdateEnabled = false;

            WatchWindow(false);

            Form_ParameterSetImport_PD32 loadData = new Form_ParameterSetImport_PD32(deviceName, Interface, deviceComPort,
                    deviceAddress, ref ParameterArray, ParameterCount, mcgData);
            Result = loadData.ShowDialog();

            switch (Result)
            {
                case DialogResult.OK:
                    // A successful import reloads all values; cyclic requests stay off until
                    // CyclicUpdate turns them on again.
                    Reload = true;
                    break;
                case DialogResult.Cancel:
                    // On Cancel polling resumes at once; any other result leaves it off.
                    CyclicUpdateEnabled = true;
                    break;
            }

            /* clear all to avoid wrong information */
            rxMsg.Clear();
        }

        /* restart window to change language */
        private void cblLanguageSelection_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Serilog.Log.Debug(string.Format("Language Change ={0}", cblLanguageSelection.SelectedIndex));

            // Only a real change stores the index and reloads.
            if (mcgLangIdx != cblLanguageSelection.SelectedIndex)
            {
                /* store language index */
                settings.AkfLanguage(windowName, cblLanguageSelection.SelectedIndex);

                if (watchWindow != null)
                {
                    /* restart watch window on reload. needbefore createParameter to avoid parameter create list mismatch */
                    settings.ReOpen(watchWindow.WindowName(), true);
                    watchWindow.Close();
                    watchWindow = null;
                }
                if (failureWindow != null)
                {
                    /* restart failures window on reload. needbefore createParameter to avoid parameter create list mismatch */
                    settings.ReOpen(failureWindow.WindowName(), true);
                    failureWindow.Close();
                    failureWindow = null;
                }

                // The next StateMachine tick restarts loading with the new language index.
                Reload = true;
            }
        }

        /* close child windows if exist */
        private void Form_DevicePanel_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Disposes the dynamic controls, then closes the child windows, stops the loop,
            // releases the port and stores the bounds.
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
            if (opUnitWindow != null)
            {
                opUnitWindow.Close();
                opUnitWindow = null;
            }

            // The background loop sees this after its current sleep and exits.
            rxThreadRun = false;

            // Unregisters DevicePanelRxHandler so no more replies are queued for this window.
            ComMgr.ReleasePort(deviceComPort, DevicePanelRxHandler);

            settings.Bounds(WndType.Device, windowName, DesktopBounds, WindowState);
            // Clears the open mark set by the constructor.
            settings.ReOpen(windowName, false);

            Serilog.Log.Information("Form_DevicePanel_FormClosing:" + Text);
        }

        /// <summary>
        /// True only when the window closed from the ReplyTimeout state.
        /// </summary>
        public bool CloseReasonTimeout()
        {
            return closeReasonTimeout;
        }

        /// <summary>
        /// Blinks the status box on each tick in which at least one reply was taken from the queue;
        /// the designer sets no interval, so the Timer default applies.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (rxCnt > 0)
            {
                if (toolStripStatusLabelProgress.BackColor == Color.LimeGreen)
                {
                    toolStripStatusLabelProgress.BackColor = SystemColors.Control;
                }
                else
                {
                    toolStripStatusLabelProgress.BackColor = Color.LimeGreen;
                }
                rxCnt = 0;
            }
        }

        // main thread handler used to enquee msg with serial port number string id and unique data handler id to know structure
        public void DevicePanelRxHandler(string comPort, MsgData msgData)
        {
            // get lock to rxMsg areas. thread rx and tx are running at same time and needs access to same list
            // new data comming from main and data processing comming from workerThread
            lock (rxDataLock)
            {
                /* service 0x02: parameter read */
                if ((comPort == deviceComPort) && (msgData.pd32.busAdr == deviceAddress) && ((msgData.pd32.service & 0x000F) == 0x02))
                    rxMsg.Enqueue(msgData);
            }
        }

        /* For UI thread caller function dont require same parameters. This is for thread synchronisation where has no info about the port */
        MsgData GetRxMsg(string comPort)
        {
            return GetRxMsg();
        }

        /// <summary>
        /// Takes the oldest queued reply under the lock and counts it for the status blink; returns
        /// null when the queue is empty.
        /// </summary>
        MsgData GetRxMsg()
        {
            lock (rxDataLock)
            {
                if (rxMsg.Count > 0)
                {
                    rxCnt++;
                    return rxMsg.Dequeue();
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Disposes the designer container, which holds the status blink timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 200 pixel group list and a parameter host side by side, a six-column button
        /// row with import and export hidden and disabled until loading finishes, and a status
        /// strip with the blink box; equal minimum and maximum widths fix the form width.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ListBoxGroupSelector = new System.Windows.Forms.ListBox();
            this.TableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.btnImportParameter = new System.Windows.Forms.Button();
            this.btnExportParameter = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_Buttons = new System.Windows.Forms.TableLayoutPanel();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.TableLayoutPanelParameter = new System.Windows.Forms.TableLayoutPanel();
            this.TableLayoutPanelMain.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel_Buttons.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ListBoxGroupSelector
            // 
            this.ListBoxGroupSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ListBoxGroupSelector.FormattingEnabled = true;
            this.ListBoxGroupSelector.Location = new System.Drawing.Point(3, 3);
            this.ListBoxGroupSelector.Name = "ListBoxGroupSelector";
            this.ListBoxGroupSelector.Size = new System.Drawing.Size(194, 359);
            this.ListBoxGroupSelector.TabIndex = 1;
            // 
            // TableLayoutPanelMain
            // 
            this.TableLayoutPanelMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TableLayoutPanelMain.ColumnCount = 2;
            this.TableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.TableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 502F));
            this.TableLayoutPanelMain.Controls.Add(this.ListBoxGroupSelector, 0, 0);
            this.TableLayoutPanelMain.Controls.Add(this.TableLayoutPanelParameter, 1, 0);
            this.TableLayoutPanelMain.Location = new System.Drawing.Point(3, 55);
            this.TableLayoutPanelMain.Name = "TableLayoutPanelMain";
            this.TableLayoutPanelMain.RowCount = 1;
            this.TableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanelMain.Size = new System.Drawing.Size(702, 365);
            this.TableLayoutPanelMain.TabIndex = 2;
            this.TableLayoutPanelMain.TabStop = true;
            // 
            // btnImportParameter
            // 
            this.btnImportParameter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImportParameter.Enabled = false;
            this.btnImportParameter.Location = new System.Drawing.Point(467, 3);
            this.btnImportParameter.Name = "btnImportParameter";
            this.btnImportParameter.Size = new System.Drawing.Size(110, 22);
            this.btnImportParameter.TabIndex = 3;
            this.btnImportParameter.Text = "Import";
            this.btnImportParameter.UseVisualStyleBackColor = true;
            this.btnImportParameter.Visible = false;
            this.btnImportParameter.Click += new System.EventHandler(this.btnLoadParameter_Click);
            // 
            // btnExportParameter
            // 
            this.btnExportParameter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExportParameter.Enabled = false;
            this.btnExportParameter.Location = new System.Drawing.Point(583, 3);
            this.btnExportParameter.Name = "btnExportParameter";
            this.btnExportParameter.Size = new System.Drawing.Size(115, 22);
            this.btnExportParameter.TabIndex = 3;
            this.btnExportParameter.Text = "Export";
            this.btnExportParameter.UseVisualStyleBackColor = true;
            this.btnExportParameter.Visible = false;
            this.btnExportParameter.Click += new System.EventHandler(this.btnStoreParameter_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel_Buttons);
            this.groupBox1.Location = new System.Drawing.Point(0, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 0, 4, 8);
            this.groupBox1.Size = new System.Drawing.Size(709, 49);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel_Buttons
            // 
            this.tableLayoutPanel_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel_Buttons.ColumnCount = 6;
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanel_Buttons.Controls.Add(this.btnExportParameter, 5, 0);
            this.tableLayoutPanel_Buttons.Controls.Add(this.btnImportParameter, 4, 0);
            this.tableLayoutPanel_Buttons.Location = new System.Drawing.Point(4, 13);
            this.tableLayoutPanel_Buttons.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_Buttons.Name = "tableLayoutPanel_Buttons";
            this.tableLayoutPanel_Buttons.RowCount = 1;
            this.tableLayoutPanel_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Buttons.Size = new System.Drawing.Size(701, 28);
            this.tableLayoutPanel_Buttons.TabIndex = 4;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelProgress,
            this.toolStripStatusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 423);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(709, 26);
            this.statusStrip.TabIndex = 5;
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
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(10, 21);
            this.toolStripStatusLabel.Text = " ";
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // TableLayoutPanelParameter
            // 
            this.TableLayoutPanelParameter.ColumnCount = 1;
            this.TableLayoutPanelParameter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TableLayoutPanelParameter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanelParameter.Location = new System.Drawing.Point(203, 3);
            this.TableLayoutPanelParameter.Name = "TableLayoutPanelParameter";
            this.TableLayoutPanelParameter.RowCount = 1;
            this.TableLayoutPanelParameter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TableLayoutPanelParameter.Size = new System.Drawing.Size(496, 359);
            this.TableLayoutPanelParameter.TabIndex = 2;
            // 
            // Form_DevicePanel_PD32
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 449);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.TableLayoutPanelMain);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(725, 1000);
            this.MinimumSize = new System.Drawing.Size(725, 39);
            this.Name = "Form_DevicePanel_PD32";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "[COM x: n] SP00000";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_DevicePanel_FormClosing);
            this.Shown += new System.EventHandler(this.Form_ParameterPanel_Shown);
            this.TableLayoutPanelMain.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel_Buttons.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
