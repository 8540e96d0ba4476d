/*
 * Shows and edits the parameters of one device on a serial port through the protocol interface, in
 * a window that is an MDI child of the main form. A background thread marshals StateMachine onto
 * the GUI thread about every 10 ms, and each call performs one step. The steps first read the
 * protocol version, device info, counts, enum strings and parameter properties, building one
 * hidden table per parameter group plus the group list, then loop between periodic value reads and
 * write acknowledgements. Replies arrive on the port manager's thread in DevicePanelRxHandler, are
 * queued under rxDataLock and are taken out by GetRxMsg, which the protocol calls receive as a
 * delegate. User edits change ParameterArray and are sent by WriteParaValueToModule, which pauses
 * cyclic reads until the write reply comes back, while watch and scope windows are fed from the
 * same parameter data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Serilog;


namespace CYBERA
{
    public partial class Form_DevicePanel : Form
    {
        /// <summary>
        /// Taken from MdiParent in the Shown handler and used as MdiParent for the watch and scope
        /// windows, so it is still null until the form has been shown.
        /// </summary>
        Form_Main MainForm;
        Settings settings;

        // Protocol Interface
        string deviceComPort;
        /// <summary>
        /// Bus address of the device on deviceComPort; it goes into every protocol call, so the
        /// reply parser can match messages to this panel's device.
        /// </summary>
        byte deviceAddress;
        /// <summary>
        /// Protocol encoder and decoder for this panel. Each Send call writes a request, and the
        /// matching Recv or Read call parses replies pulled from rxMsg through GetRxMsg.
        /// </summary>
        TalmeroProtocol Interface;

        // Device Data
        string deviceName;
        /// <summary>
        /// Comma-joined port, address and device name; it is the key this window uses in Settings
        /// for bounds, the reopen flag and the stored watch list.
        /// </summary>
        public string windowName;
        /// <summary>
        /// Counts consecutive cyclic-read timeouts. It is reset to 0 on every successful cyclic
        /// reply, and the fourth timeout in a row ends the session.
        /// </summary>
        int timeoutRetryCount = 0;
        int deviceProtocolVersion = 0;
        /// <summary>
        /// Status byte from the device info reply. CreateButtons checks bit value 8 to decide
        /// whether the scope button is added.
        /// </summary>
        byte deviceState = 0;
        /// <summary>
        /// Parameter index of the first parameter in the selected group. Cyclic reads start here
        /// while no watch window is open, so the device reports from the visible group onward.
        /// </summary>
        int groupParamStartIdx = 0;
        /// <summary>
        /// Set only in the ReplyTimeout state just before Close, so the code that opened this panel
        /// can tell a timeout close from a user close through CloseReasonTimeout.
        /// </summary>
        bool closeReasonTimeout = false;

        // Parameter State Machine
        public const int MAIN_TIMER_INTERVAL_INIT = 10;
        /// <summary>
        /// Value given to CyclicUpdateTimer after each finished cyclic or write reply, spacing out
        /// the periodic read requests.
        /// </summary>
        public const int CYCLICUPDATE_INTERVAL = 200;
        /// <summary>
        /// Size of ParamTable, so at most 50 visible groups can get a table; a 51st headline would
        /// index past the array in GenerateParameterTable.
        /// </summary>
        public const int MAX_PARAM_TABLES_COUNT = 50;
        public const int MAX_PARAM_COUNT = 500;
        /// <summary>
        /// Current step of StateMachine. It starts at the enum's default value Start, and Reload
        /// forces it back to Start.
        /// </summary>
        ParaState State;
        /// <summary>
        /// tmpIdx is the running index while enum strings or parameter properties are read in
        /// several requests; the counts come from the device's replies.
        /// </summary>
        int ParameterCount = 0, EnumCount = 0, MaxParaStringLength = 0, tmpIdx;
        /// <summary>
        /// CyclicUpdateEnabled gates the periodic read requests and is cleared while the import or
        /// export dialog runs. Reload is set after a successful import and restarts the whole read
        /// sequence on the next step.
        /// </summary>
        bool CyclicUpdateEnabled = false, Reload = false;
        
        // Parameter Table
        TableLayoutPanel[] ParamTable = new TableLayoutPanel[MAX_PARAM_TABLES_COUNT];
        /// <summary>
        /// These per-parameter control arrays are indexed by the parameter's ParIdx, and later code
        /// reaches them by position in ParameterArray, so both numbers must agree for every
        /// parameter.
        /// </summary>
        Label[] ParamNumberLabel = new Label[MAX_PARAM_COUNT];
        Label[] ParamNameLabel = new Label[MAX_PARAM_COUNT];
        Label[] ParamUnitLabel = new Label[MAX_PARAM_COUNT];
        TextBox[] ParamValueTextBox = new TextBox[MAX_PARAM_COUNT];
        ComboBox[] ParamValueComboBox = new ComboBox[MAX_PARAM_COUNT];
        CheckBox[] ParamValueCheckBox = new CheckBox[MAX_PARAM_COUNT];
        Button[] ParamValueButton = new Button[MAX_PARAM_COUNT];
        ToolTip[] ParamToolTip = new ToolTip[MAX_PARAM_COUNT];
        /// <summary>
        /// Filled by ReadParaProperties as the device's parameter descriptions arrive. The same
        /// array is handed to the scope, import and export windows, and cyclic reads write new
        /// values straight into it.
        /// </summary>
        Parameter[] ParameterArray = new Parameter[MAX_PARAM_COUNT];
        /// <summary>
        /// Texts for all enum values of the device, looked up by number; drop-down items and Enum
        /// display text both index into this list.
        /// </summary>
        List<string> EnumStrings = new List<string>();
        /// <summary>
        /// Index of the last table created during loading; -1 means no group headline has been seen
        /// yet.
        /// </summary>
        int TableIndex;
        /// <summary>
        /// True while a writable value text box has focus; the hover handlers then leave focus
        /// alone so that typing is not interrupted.
        /// </summary>
        bool AnyTextBoxFocused = false;

        // Communication Buffer
        Queue<MsgData> rxMsg = new Queue<MsgData>();
        /// <summary>
        /// Number of messages taken from rxMsg since the last timer tick; timer_Tick uses it to
        /// blink the activity indicator and then resets it.
        /// </summary>
        int rxCnt = 0;
        /// <summary>
        /// Shared port manager; the constructor registers DevicePanelRxHandler with it and
        /// FormClosing releases the port again.
        /// </summary>
        ComManager ComMgr = ComManager.Instance;

        // Watch Window
        Button btnWatchWindow;
        readonly string openWatch = "Open Watch";
        readonly string closeWatch = "Close Watch";
        Form_WatchWindow watchWindow = null;
        /// <summary>
        /// Watched parameters keyed by parameter index, kept sorted by that index; the values are
        /// the same Parameter entries that are held in ParameterArray.
        /// </summary>
        SortedList<int, Parameter> watchList = new SortedList<int, Parameter>();

        // Data Record
        Button btnScope;
        readonly string openScope = "Open Scope";
        readonly string closeScope = "Close Scope";
        /// <summary>
        /// Open scope window or null; btnScope.Tag holds the matching open flag for the button.
        /// </summary>
        Form_DataRec dataRecWindow = null;

        // Communication Thread
        readonly object rxDataLock = new object();
        /// <summary>
        /// Loop thread that drives StateMachine; it runs as a background thread and stops after
        /// rxThreadRun turns false.
        /// </summary>
        Thread rxThread;
        bool rxThreadRun;

        // Group Display
        bool showGroup = true;

        // load time measurement
        Stopwatch T1 = new Stopwatch();

        

        // Cyclic Update Timeout
        TimeoutClass CyclicUpdateTimer = new TimeoutClass();

        // Reply Timeout
        TimeoutClass ReplyTimeout = new TimeoutClass();

        // Message text of reply timeout
        string timeoutMessage = "";

        // reply timeout messages
        readonly string MSG_RD_PROT_VERSION = "Read Protocol Version";
        /// <summary>
        /// These texts name the request that timed out and are shown in the timeout message box;
        /// only MSG_CYC_TIMEOUT closes the panel without a box.
        /// </summary>
        readonly string MSG_RD_DEVICE_INFO = "Read Device Info";
        readonly string MSG_RD_PAR_COUNT = "Read Parameter Count";
        readonly string MSG_RD_ENUM_COUNT = "Read Enum Count";
        readonly string MSG_RD_STR_LEN = "Read Max String Length";
        readonly string MSG_RD_ENUM_STR = "Read Enum Strings";
        readonly string MSG_RD_PROPS = "Read Properties";
        readonly string MSG_WR_PAR_TIMEOUT = "Write Parameter Timeout";
        readonly string MSG_CYC_TIMEOUT = "Cyclic Timeout";

        // Write Reply Timeout
        TimeoutClass WriteReplyTimeout = new TimeoutClass();


        /// <summary>
        /// Opens one device panel. The port must be connected before the RX thread starts, because
        /// the first step already sends a request whose reply reaches this panel only through the
        /// registered handler.
        /// </summary>
        public Form_DevicePanel(string comPort, byte Address, string devName)
        {
            InitializeComponent();

            deviceComPort = comPort;
            deviceAddress = Address;
            deviceName = devName;
            Interface = new TalmeroProtocol();
            settings = Settings.Instance;

            // Registers DevicePanelRxHandler for this port, so every message received on it is
            // queued in rxMsg.
            ComMgr.ConnectPort(deviceComPort, PROTOCOL.TALMERO, DevicePanelRxHandler, 0);

            // Example: port COM3, address 5 and name Pump give the settings key "COM3,5,Pump" and
            // the title "[COM3 : 5] Pump".
            windowName = string.Join(",", deviceComPort, deviceAddress.ToString(), deviceName);
            Text = "[" + deviceComPort + " : " + deviceAddress.ToString("d") + "] " + deviceName;

            // restore window position and size
            Log.Information("Form_DevicePanel:Open:" + this.Text);

            FormWindowState wndState;
            // An empty rectangle means no stored bounds, and the default start position is kept in
            // that case.
            Rectangle wndRect = settings.Bounds(WndType.Device, windowName, out wndState);
            if (wndRect != Rectangle.Empty)
            {
                StartPosition = FormStartPosition.Manual;
                DesktopBounds = wndRect;
            }
            // Marks this panel as open in the settings; FormClosing clears the mark again.
            settings.ReOpen(windowName, true);

            // The designer timer only blinks the receive indicator; parameter work is driven by
            // rxThread.
            timer.Start();
            rxThreadRun = true;
            // Background thread, so an unfinished loop does not keep the process alive after the
            // main form exits.
            rxThread = new Thread(RxThread) { Name = "RX-Thread:" + windowName, IsBackground = true };
            rxThread.Start();
        }

        /// <summary>
        /// MdiParent is set by whoever creates the panel, so it can only be read once the form is
        /// shown.
        /// </summary>
        private void Form_DevicePanel_Shown(object sender, EventArgs e)
        {
            // get mainform
            MainForm = (Form_Main)MdiParent;
        }

        /// <summary>
        /// Runs every step of StateMachine on the GUI thread through a blocking Invoke, then sleeps
        /// MAIN_TIMER_INTERVAL_INIT milliseconds before the next step.
        /// </summary>
        private void RxThread()
        {
            Log.Verbose(string.Format("start {0}: ID {1}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));
            while (rxThreadRun)
            {
                try
                {  // control is closing, handle occurs synchronously
                    // Invoke waits until the step has finished on the GUI thread, so steps never
                    // overlap and controls are only touched from their own thread.
                    Invoke((MethodInvoker)(() => // Main GUI-Thread
                    {
                        StateMachine();
                    }));
                }
                catch { }
                // The sleep comes after the step, so the interval between steps is the step's run
                // time plus 10 ms.
                Thread.Sleep(MAIN_TIMER_INTERVAL_INIT);
            }
            Log.Verbose(string.Format("exit {0}: ID {1}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));
        }

        /// <summary>
        /// Adds the scope and watch buttons into the button row after loading and shows Import and
        /// Export. The null checks keep a reload from adding the same button twice.
        /// </summary>
        private void CreateButtons()
        {
            int col = 0;
            // device supports scope
            if ((deviceState & 8) > 0 && btnScope == null)
            {
                // add scope button
                btnScope = new Button();
                btnScope.Dock = DockStyle.Fill;
                btnScope.Text = openScope;
                btnScope.UseVisualStyleBackColor = true;
                btnScope.Click += new EventHandler(btnScope_Click);
                btnScope.Visible = true;
                btnScope.Tag = false;
                // The scope button takes column 0 and col moves to 1, so the watch button is
                // placed to its right; without a scope the watch button takes column 0.
                tableLayoutPanel_Buttons.Controls.Add(btnScope, col++, 0);

            }

            if (btnWatchWindow == null)
            {
                // add watch window button
                btnWatchWindow = new Button();
                btnWatchWindow.Dock = DockStyle.Fill;
                btnWatchWindow.Name = "btnWatchWindow";
                btnWatchWindow.Text = openWatch;
                btnWatchWindow.UseVisualStyleBackColor = true;
                btnWatchWindow.Click += new EventHandler(btnWatchWindow_Click);
                btnWatchWindow.Visible = watchList.Count > 0;
                // Import and Export already sit in columns 4 and 5 from the designer, so these
                // dynamic buttons only use the first two columns.
                tableLayoutPanel_Buttons.Controls.Add(btnWatchWindow, col, 0);
            }

            // Import/Export
            btnImportParameter.Visible = ((int)settings.UserLevel > 0);
            btnExportParameter.Visible = true;
        }

        /// <summary>
        /// Disposes every created parameter control and resets the read counters, so a reload or
        /// close starts from an empty view.
        /// </summary>
        private void ClearAll()
        {
            // Dispose all control elements
            for (int i = 0; i < MAX_PARAM_TABLES_COUNT; i++) if (ParamTable[i] != null) ParamTable[i].Dispose();
            for (int i = 0; i < MAX_PARAM_COUNT; i++)
            {
                if (ParamNumberLabel[i] != null) ParamNumberLabel[i].Dispose();
                if (ParamNameLabel[i] != null) ParamNameLabel[i].Dispose();
                if (ParamUnitLabel[i] != null) ParamUnitLabel[i].Dispose();
                if (ParamValueTextBox[i] != null) ParamValueTextBox[i].Dispose();
                if (ParamValueComboBox[i] != null) ParamValueComboBox[i].Dispose();
                if (ParamValueCheckBox[i] != null) ParamValueCheckBox[i].Dispose();
                if (ParamValueButton[i] != null) ParamValueButton[i].Dispose();
                if (ParamToolTip[i] != null) ParamToolTip[i].Dispose();
            }

            // empty vars
            ParameterCount = 0;
            EnumCount = 0;
            // A new list is created instead of clearing the old one, so windows that were handed
            // the old list keep their texts.
            EnumStrings = new List<string>();
            MaxParaStringLength = 0;
            ListBoxGroupSelector.Items.Clear();
        }

        /// <summary>
        /// Performs one step per call and keeps all progress in fields. Send states issue a
        /// request, arm a timeout and move to their Wait state; Wait states poll for the reply and
        /// stay put until it arrives, the port closes, or the timeout ends the session.
        /// </summary>
        private void StateMachine()
        {
            string tmpName;
            byte tmpMajor, tmpMinor;
            string devName;
            int ParCount, paraNum;


            // reload
            if (Reload)
            {
                // The flag is cleared first, so one import restarts the sequence only once.
                Reload = false;
                State = ParaState.Start;
            }

            // parameter update loop
            switch (State)
            {
                // Clears the old view and disables group selection while tables are rebuilt, so
                // selection events cannot reach tables that do not exist yet.
                case ParaState.Start:
                    ClearAll();
                    tmpIdx = 0;
                    TableIndex = -1;
                    ListBoxGroupSelector.Enabled = false;
                    T1.Start();
                    toolStripStatusLabel.Text = "collecting data...";
                    State = ParaState.CheckProtocol;
                    break;

                case ParaState.CheckProtocol:
                    Interface.SendProtocolVersion(deviceComPort, deviceAddress);
                    // Arms the reply timeout with MAX_PARAM_COUNT (500); each initial request uses
                    // this value, the enum string and property reads use 1000.
                    ReplyTimeout.Set(MAX_PARAM_COUNT);
                    State = ParaState.WaitProtocol;
                    break;

                case ParaState.WaitProtocol:
                    // The Recv call parses any queued reply; MSG_TIMEOUT here means no matching
                    // reply yet, and only TimeOver decides when waiting ends.
                    switch ( Interface.RecvProtocolVersion(deviceComPort, deviceAddress, out tmpName, out tmpMajor, out tmpMinor, GetRxMsg) )
                    {
                        case MSG_RESULT.MSG_OK:
                            // Example: major 2 and minor 1 give 201, which passes the version 200
                            // check; major 1 gives 100 to 199 and is refused.
                            deviceProtocolVersion = tmpMajor * 100 + tmpMinor;
                            if(tmpName == "TALMERO" && deviceProtocolVersion >= 200)
                            {
                                Log.Information("ProtocolVersion Response V{0}", deviceProtocolVersion);
                                State = ParaState.ReadDeviceInfo;
                            }
                            else
                            {
                                // Shows both versions in a message box and closes the panel, which
                                // runs FormClosing and stops the loop thread.
                                TalmeroMessageBox.Show(
                                    string.Format("Protocol is not supported\n") +
                                    string.Format("Application: {0} V{1}.{2}\n", "TALMERO", 2, 1) +
                                    string.Format("Device: {0} V{1}.{2}\n",tmpName, tmpMajor, tmpMinor),
                                    "Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                Close();
                            }
                            break;
                        case MSG_RESULT.MSG_COM_CLOSED:
                            Close();
                            break;
                        case MSG_RESULT.MSG_TIMEOUT:
                            // TimeOver only returns true once the armed time has passed; until
                            // then each step just polls again.
                            if (ReplyTimeout.TimeOver(true))
                            {
                                timeoutMessage = MSG_RD_PROT_VERSION;
                                State = ParaState.ReplyTimeout;
                            }
                            break;
                    }
                    break;

                case ParaState.ReadDeviceInfo:
                    Interface.SendReadDeviceInfo_Name(deviceComPort, deviceAddress);
                    ReplyTimeout.Set(MAX_PARAM_COUNT);
                    State = ParaState.WaitReadDeviceInfo;
                    break;

                case ParaState.WaitReadDeviceInfo:
                    // Reads deviceState here; CreateButtons checks it later to decide on the scope
                    // button.
                    switch (Interface.ReadDeviceInfo(deviceComPort, deviceAddress, out deviceState, out devName, GetRxMsg) )
                    {
                        case MSG_RESULT.MSG_OK:
                            Log.Information(string.Format("DeviceInfo: {0}[{1}] {2},0x{3}", deviceComPort, deviceAddress, devName, deviceState.ToString("X")));
                            State = ParaState.ReadParaCounts;
                            break;
                        case MSG_RESULT.MSG_COM_CLOSED:
                            Close();
                            break;
                        case MSG_RESULT.MSG_TIMEOUT:
                            if (ReplyTimeout.TimeOver(true))
                            {
                                timeoutMessage = MSG_RD_DEVICE_INFO;
                                State = ParaState.ReplyTimeout;
                            }
                            break;
                    }
                    break;

                case ParaState.ReadParaCounts:
                    Interface.SendReadParaCount(deviceComPort, deviceAddress);
                    ReplyTimeout.Set(MAX_PARAM_COUNT);
                    State = ParaState.WaitReadParaCounts;
                    break;

                case ParaState.WaitReadParaCounts:
                    // Reads how many parameters the device has; ParameterCount limits every later
                    // loop over ParameterArray.
                    switch( Interface.ReadParaCount(deviceComPort, deviceAddress, out ParCount, GetRxMsg) )
                    {
                        case MSG_RESULT.MSG_OK:
                            // A count of 0 leaves the state unchanged, so the next step polls
                            // again until another reply or the timeout.
                            if(ParCount == 0)
                            {
                                break;
                            }
                            ParameterCount = ParCount;
                            State = ParaState.ReadEnumCounts;
                            break;
                        case MSG_RESULT.MSG_COM_CLOSED:
                            Close();
                            break;
                        case MSG_RESULT.MSG_TIMEOUT:
                            if (ReplyTimeout.TimeOver(true))
                            {
                                timeoutMessage = MSG_RD_PAR_COUNT;
                                State = ParaState.ReplyTimeout;
                            }
                            break;
                    }
                    break;

                case ParaState.ReadEnumCounts:
                    Interface.SendReadEnumCount(deviceComPort, deviceAddress);
                    ReplyTimeout.Set(MAX_PARAM_COUNT);
                    State = ParaState.WaitReadEnumCounts;
                    break;

                case ParaState.WaitReadEnumCounts:
                    switch ( Interface.ReadEnumCount(deviceComPort, deviceAddress, out EnumCount, GetRxMsg) )
                    {
                        case MSG_RESULT.MSG_OK:
                            // An enum count of 0 keeps the state at WaitReadEnumCounts, so the
                            // sequence goes on only when the device reports at least one enum
                            // string.
                            if(EnumCount == 0)
                            {
                                break;
                            }
                            State = ParaState.ReadMaxStrLen;
                            break;
                        case MSG_RESULT.MSG_COM_CLOSED:
                            Close();
                            break;
                        case MSG_RESULT.MSG_TIMEOUT:
                            if (ReplyTimeout.TimeOver(true))
                            {
                                timeoutMessage = MSG_RD_ENUM_COUNT;
                                State = ParaState.ReplyTimeout;
                            }
                            break;
                    }
                    break;

                case ParaState.ReadMaxStrLen:
                    Interface.SendReadMaxParaStringLength(deviceComPort, deviceAddress);
                    ReplyTimeout.Set(MAX_PARAM_COUNT);
                    State = ParaState.WaitReadMaxStrLen;
                    break;

                case ParaState.WaitReadMaxStrLen:
                    // Stores the maximum string length in bytes; TextChanged later cuts typed text
                    // to it.
                    switch (Interface.ReadMaxParaStringLength(deviceComPort, deviceAddress, out MaxParaStringLength, GetRxMsg) )
                    {
                        case MSG_RESULT.MSG_OK:
                            Log.Information("ParCount={0} EnumCount={1} StrLen={2}",
                                ParameterCount, EnumCount, MaxParaStringLength);
                            // The same zero check as before keeps the state unchanged here too,
                            // since the next step reads enum strings and needs at least one.
                            if(EnumCount == 0)
                            {
                                break;
                            }
                            tmpIdx = 0;
                            EnumStrings.Clear();
                            State = ParaState.ReadEnumStrings;
                            T1.Start();
                            break;
                        case MSG_RESULT.MSG_COM_CLOSED:
                            Close();
                            break;
                        case MSG_RESULT.MSG_TIMEOUT:
                            if (ReplyTimeout.TimeOver(true))
                            {
                                timeoutMessage = MSG_RD_STR_LEN;
                                State = ParaState.ReplyTimeout;
                            }
                            break;
                    }
                    break;

                case ParaState.ReadEnumStrings:
                    // Requests one enum string at position tmpIdx; the protocol version is passed
                    // so the request can be built for the device's protocol.
                    Interface.SendReadEnumString(deviceComPort, deviceAddress, tmpIdx, deviceProtocolVersion);
                    // Per-item reads arm the timeout with 1000 instead of 500.
                    ReplyTimeout.Set(1000);
                    State = ParaState.WaitEnumStrings;
                    break;

                case ParaState.WaitEnumStrings:
                    // The reply appends to EnumStrings and may adjust tmpIdx through the ref
                    // parameter before it is moved on below.
                    switch (Interface.ReadEnumString(deviceComPort, deviceAddress, ref tmpIdx, ref EnumStrings, GetRxMsg))
                    {
                        case MSG_RESULT.MSG_OK:
                            // Example: with EnumCount 3, replies for 0, 1 and 2 move tmpIdx to 3
                            // and the state to ReadParameters.
                            tmpIdx++;
                            if (tmpIdx < EnumCount)
                            {
                                State = ParaState.ReadEnumStrings;
                                break;
                            }
                            tmpIdx = 0;
                            State = ParaState.ReadParameters;
                            Log.Information("ReadEnumTime:{0}", T1.Elapsed.ToString());
                            break;
                        case MSG_RESULT.MSG_COM_CLOSED:
                            Close();
                            break;
                        case MSG_RESULT.MSG_TIMEOUT:
                            if (ReplyTimeout.TimeOver(true))
                            {
                                timeoutMessage = MSG_RD_ENUM_STR;
                                State = ParaState.ReplyTimeout;
                            }
                            break;
                    }
                    break;

                case ParaState.ReadParameters:
                    // Requests the properties of the parameters starting at tmpIdx; one reply may
                    // describe several parameters.
                    Interface.SendReadParaProperties(deviceComPort, deviceAddress, tmpIdx, deviceProtocolVersion);
                    ReplyTimeout.Set(1000);
                    State = ParaState.WaitReadParameters;
                    break;

                case ParaState.WaitReadParameters:
                    // On success paraNum tells how many entries from tmpIdx onward the reply
                    // filled in ParameterArray.
                    switch (Interface.ReadParaProperties(deviceComPort, deviceAddress, tmpIdx, ref ParameterArray, out paraNum, GetRxMsg) )
                    {
                        case MSG_RESULT.MSG_OK:
                            Log.Information("ReadParaProperties: {0} [{1}]", tmpIdx, paraNum);
                            // Each described parameter gets its group, read and write rights and,
                            // where visible, a row in its group's table; tmpIdx moves past all of
                            // them.
                            for (int i = 0; i < paraNum; i++)
                            {
                                // create Parameter entrys and GUI parameter rows
                                ParameterArray[tmpIdx].grpSelectionIdx = TableIndex;
                                // Rights come from the parameter's access field checked against
                                // the user level, so the view depends on who is logged in.
                                ParameterArray[tmpIdx].viewPermission = Form_UserSetting.UserLevelViewPermission(ParameterArray[tmpIdx].parData.AccessRights);
                                ParameterArray[tmpIdx].writePermission = Form_UserSetting.UserLevelWritePermission(ParameterArray[tmpIdx].parData.AccessRights);

                                // A visible headline starts a new table and list entry; a hidden
                                // one sets showGroup false, which hides all parameters up to the
                                // next headline.
                                if (ParameterArray[tmpIdx].parData.DataType == DType.GroupHeadline)
                                {
                                    if (ParameterArray[tmpIdx].viewPermission)
                                    {
                                        TableIndex++;
                                        GenerateParameterTable(TableIndex, ParameterArray[tmpIdx].parData.Name);
                                        showGroup = true;
                                    }
                                    else showGroup = false;
                                }
                                else
                                {
                                    // Example: Headline A (visible), P1, Headline B (hidden), P2
                                    // gives table 0 named A holding P1, while P2 has
                                    // viewPermission false and no row.
                                    if (showGroup)
                                    {
                                        if (ParameterArray[tmpIdx].viewPermission)
                                        {
                                            // A visible parameter before any headline still has
                                            // group -1, so a table named "???" is made for it;
                                            // later parameters join that table because TableIndex
                                            // is now 0.
                                            if (ParameterArray[tmpIdx].grpSelectionIdx == -1)
                                            {
                                                TableIndex++;
                                                GenerateParameterTable(TableIndex, "???");
                                                ParameterArray[tmpIdx].grpSelectionIdx = TableIndex;
                                            }
                                            GenerateParameterLine(ParameterArray[tmpIdx]);
                                        }
                                    }
                                    else
                                        ParameterArray[tmpIdx].viewPermission = false;
                                }
                                tmpIdx++;
                            }
                            
                            // More parameters remain, so a new request starts at the new tmpIdx.
                            if(tmpIdx < ParameterCount)
                            {
                                State = ParaState.ReadParameters;
                                break;
                            }
                            tmpIdx = 0;
                            Log.Information("LoadTime:{0}", T1.Elapsed.ToString());

                            // Selecting the first group shows its table through
                            // SelectedIndexChanged; all tables are hidden while they are being
                            // filled.
                            ListBoxGroupSelector.SelectedIndex = 0;
                            ListBoxGroupSelector.Enabled = true;
                            EnableControlsAndAddEventHandlers();

                            // Restores the stored watch list; an index that is already present or
                            // lies outside ParameterArray throws and is only logged.
                            foreach (var item in settings.WatchList(windowName))
                            {
                                try
                                {
                                    watchList.Add(item, ParameterArray[item]);
                                    Log.Debug("restore watch={0}", item);
                                }
                                catch
                                {
                                    Log.Debug("restore watch exception={0}", item);
                                }
                            }

                            // Buttons are added after the watch list restore, so the watch button
                            // can start visible when stored entries exist.
                            CreateButtons();
                            State = ParaState.CyclicUpdate;
                            break;
                        case MSG_RESULT.MSG_COM_CLOSED:
                            Close();
                            break;
                        case MSG_RESULT.MSG_TIMEOUT:
                            if (ReplyTimeout.TimeOver(true))
                            {
                                timeoutMessage = MSG_RD_PROPS;
                                State = ParaState.ReplyTimeout;
                            }
                            break;
                    }
                    break;

                case ParaState.CyclicUpdate:
                    // Starts the idle loop with both reply timeouts off and the first cyclic read
                    // delayed by CYCLICUPDATE_INTERVAL.
                    CyclicUpdateEnabled = true;
                    CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
                    WriteReplyTimeout.Disable();
                    ReplyTimeout.Disable();
                    toolStripStatusLabel.Text = "";
                    State = ParaState.CyclicUpdateIdle;
                    break;

                case ParaState.CyclicUpdateIdle:
                    // A running write timeout means a write reply is due; while it runs only that
                    // reply is handled and cyclic reading waits.
                    if (WriteReplyTimeout.IsRunning())
                    {
                        byte flags;
                        int addr, textLen;
                        DType dType;
                        byte[] data;
                        // The reply echoes the stored value, so the display shows what the device
                        // really kept, which may differ from what was typed.
                        switch (Interface.WriteParaValueResponse(deviceComPort, deviceAddress, out flags, out addr, out dType, out data, out textLen, GetRxMsg))
                        {
                            case MSG_RESULT.MSG_OK:
                                Log.Debug("WriteParamResponse");
                                // With flag bit 1 set, addr is a device address and is turned into
                                // an array position by searching ParAddr; if none matches, addr
                                // stays as received.
                                if((flags & 1) == 1)
                                {
                                    for (int i = 0; i < ParameterCount; i++)
                                    {
                                        if (ParameterArray[i].parData.ParAddr == addr)
                                        {
                                            addr = i;
                                            break;
                                        }
                                    }
                                }
                                // Decodes the returned bytes by data type; U32 and Time share the
                                // unsigned field.
                                switch (dType)
                                {
                                    case DType.U32:
                                    case DType.Time:
                                        ParameterArray[addr].parData.ValueU32 = BitConverter.ToUInt32(data, 0);
                                        break;
                                    case DType.I32:
                                        ParameterArray[addr].parData.ValueI32 = BitConverter.ToInt32(data, 0);
                                        break;
                                    case DType.F32:
                                        ParameterArray[addr].parData.ValueF32 = BitConverter.ToSingle(data, 0);
                                        break;
                                    case DType.Bool:
                                        ParameterArray[addr].parData.ValueBool = BitConverter.ToBoolean(data, 0);
                                        break;
                                    case DType.Enum:
                                        ParameterArray[addr].parData.ValueEnum = BitConverter.ToUInt16(data, 0);
                                        break;
                                    case DType.String:
                                        ParameterArray[addr].parData.ValueString = Interface.ArrayToUTF8String(data, 0, textLen);
                                        break;
                                }
                                // Shows the confirmed value, then restarts cyclic reads after the
                                // usual interval.
                                UpdateDisplayedValue(ParameterArray[addr]);
                                WriteReplyTimeout.Disable();
                                CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
                                break;
                            case MSG_RESULT.MSG_COM_CLOSED:
                                Close();
                                break;
                            case MSG_RESULT.MSG_TIMEOUT:
                                if (WriteReplyTimeout.TimeOver(true))
                                {
                                    timeoutMessage = MSG_WR_PAR_TIMEOUT;
                                    State = ParaState.ReplyTimeout;
                                }
                                break;
                        }
                        break;
                    }

                    // A running ReplyTimeout means a cyclic read is pending; otherwise the timer
                    // below decides when to send the next one.
                    if (ReplyTimeout.IsRunning())
                    {
                        // The reply writes new values into ParameterArray; MSG_NEXTPART means more
                        // data follows and paraNum is the index the next request starts from.
                        switch (Interface.ReadCyclicUpdatedParameters(deviceComPort, deviceAddress, ref ParameterArray, ParameterCount, 0, out paraNum, GetRxMsg) )
                        {
                            case MSG_RESULT.MSG_OK:
                                for (int i = 0; i < ParameterCount; i++)
                                {
                                    if (ParameterArray[i].viewPermission && ParameterArray[i].CyclicUpdate)
                                    {
                                        if (ParameterArray[i].ControlIsFocused == FocusState.False)
                                        {
                                            UpdateDisplayedValue(ParameterArray[i]);
                                            UpdateWatchListEntry(ParameterArray[i]);
                                        }
                                    }
                                }
                                // update watch window
                                UpdateWatchListValues();
                                timeoutRetryCount = 0;
                                ReplyTimeout.Disable();
                                CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
                                break;
                            case MSG_RESULT.MSG_NEXTPART:
                                // Asks for the next part at once and rearms the timeout; the
                                // second flag is 1 while no watch window is open, 0 otherwise.
                                Interface.SendReadCyclicParameterUpdate(deviceComPort, deviceAddress, paraNum, (watchWindow == null) ? 1 : 0);
                                ReplyTimeout.Set(MAX_PARAM_COUNT);
                                break;
                            case MSG_RESULT.MSG_COM_CLOSED:
                                Close();
                                break;
                            case MSG_RESULT.MSG_TIMEOUT:
                                if (ReplyTimeout.TimeOver(true))
                                {
                                    timeoutRetryCount++;
                                    // The fourth timeout in a row ends the session; earlier ones
                                    // only wait one interval and send the next cyclic request.
                                    if (timeoutRetryCount > 3)
                                    {
                                        Log.Warning(string.Format("{0}[{1}]Timeout: read cyclic update", deviceComPort, deviceAddress));
                                        timeoutMessage = MSG_CYC_TIMEOUT;
                                        State = ParaState.ReplyTimeout;
                                    }
                                    else
                                    {
                                        Log.Warning(string.Format("{0}[{1}]Timeout: {2} try again", deviceComPort, deviceAddress, timeoutRetryCount));
                                        CyclicUpdateTimer.Set(CYCLICUPDATE_INTERVAL);
                                    }
                                }
                                break;
                        }
                    }
                    else if (CyclicUpdateEnabled && CyclicUpdateTimer.TimeOver(true))
                    {
                        CyclicUpdateTimer.Disable();
                        // Without a watch window only values from the selected group onward are
                        // asked for; with one, reading starts at index 0 so watched values from
                        // every group are updated.
                        Interface.SendReadCyclicParameterUpdate(deviceComPort, deviceAddress, (watchWindow == null) ? groupParamStartIdx : 0, (watchWindow == null) ? 1 : 0);
                        ReplyTimeout.Set(MAX_PARAM_COUNT);
                    }
                    break;

                case ParaState.ReplyTimeout:
                    // A cyclic timeout closes the panel without a message box; every other timeout
                    // names the failed request first.
                    if ((string) timeoutMessage.Clone() != MSG_CYC_TIMEOUT)
                    {
                        TalmeroMessageBox.Show("Device communication timeout:\n\n" + timeoutMessage, (string)Text.Clone() + " Timeout", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    // The flag is set before Close, so it is already true when closing handlers
                    // run.
                    closeReasonTimeout = true;
                    Close();
                    break;
            }
        }

        /// <summary>
        /// Stops the cyclic timer and any pending cyclic reply wait before arming the write
        /// timeout, so the idle step handles only the write reply.
        /// </summary>
        private void SetWriteReplyTimeout()
        {
            CyclicUpdateTimer.Disable();
            ReplyTimeout.Disable();
            WriteReplyTimeout.Set(MAX_PARAM_COUNT);
        }

        /// <summary>
        /// Creates the empty four-column table for one group in cell (1,0) of the main layout and
        /// adds its list entry. All group tables share that cell, and SelectVisibleParamTable shows
        /// one at a time.
        /// </summary>
        private void GenerateParameterTable(int TableIndex, string Name)
        {
            // Create Table Panel and Layout
            ParamTable[TableIndex] = new TableLayoutPanel();
            // Every table is placed in the same cell; only Visible and child order decide which
            // one appears.
            TableLayoutPanelMain.Controls.Add(ParamTable[TableIndex], 1, 0);
            ParamTable[TableIndex].Dock = DockStyle.Fill;
            ParamTable[TableIndex].AutoScroll = true;
            ParamTable[TableIndex].RowCount = 1;
            ParamTable[TableIndex].ColumnCount = 4;
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190));
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            ParamTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            ParamTable[TableIndex].Padding = new System.Windows.Forms.Padding(0, 4, 4, 0);
            ParamTable[TableIndex].MouseHover += new System.EventHandler(ParamTable_MouseHover);

            // Add Menu Entry
            ListBoxGroupSelector.Items.Add(Name);
            // The list entry index equals TableIndex because tables and entries are added in the
            // same order, and selecting it fires SelectedIndexChanged.
            ListBoxGroupSelector.SelectedIndex = TableIndex;
        }

        /// <summary>
        /// Shows only the chosen group's table and sets groupParamStartIdx from the first parameter
        /// of that group, which changes where cyclic reads start.
        /// </summary>
        private void SelectVisibleParamTable(int TableIndex)
        {
            // Disable all tables
            for (int i = 0; i < MAX_PARAM_TABLES_COUNT; i++) if (ParamTable[i] != null) ParamTable[i].Visible = false;

            // Enable selected one
            ParamTable[TableIndex].Visible = true;
            TableLayoutPanelMain.Controls.SetChildIndex(ParamTable[TableIndex], 0);    // first to take cell (1,0): Mono's layout keeps cells for hidden tables

            // get start parameter of group
            for (int i = 0; i < ParameterCount; i++)
            {
                // The first match in array order is the group's first parameter, since parameters
                // are stored in device order.
                if (ParameterArray[i] != null && ParameterArray[i].grpSelectionIdx == TableIndex)
                {
                    Log.Debug("Group:" + ParameterArray[i].parData.Name);
                    groupParamStartIdx = ParameterArray[i].parData.ParIdx;
                    break;
                }
            }
        }

        /// <summary>
        /// A negative index occurs while the list is empty or cleared and is ignored.
        /// </summary>
        private void ListBoxGroupSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ListBoxGroupSelector.SelectedIndex < 0)
            {
                return;
            }
            SelectVisibleParamTable(ListBoxGroupSelector.SelectedIndex);
        }

        /// <summary>
        /// Builds one row of number, name, value control and unit for a parameter in its group's
        /// table, sets the tooltip and shows the current value. The row index comes from the
        /// table's RowCount, which grows by one per call.
        /// </summary>
        private void GenerateParameterLine(Parameter Para)
        {
            // create local objects
            Control valueControl = null;
            string controlTooltip = "";
            bool isTextBoxUsed = false;
            // A new table has RowCount 1, so its first parameter goes into row 0.
            int currentRow = ParamTable[Para.grpSelectionIdx].RowCount - 1;

            // change control to label, if not writeable
            switch (Para.parData.ControlElement)
            {
                // Edit controls without write rights become read-only labels; the change is stored
                // in the parameter itself, so UpdateDisplayedValue and
                // EnableControlsAndAddEventHandlers treat it as a label too.
                case CElement.TextBox:
                    if (!Para.writePermission) Para.parData.ControlElement = CElement.Label;
                    break;
                case CElement.DropDownList:
                    if (!Para.writePermission) Para.parData.ControlElement = CElement.Label;
                    break;
            }

            // Create labels
            ParamNumberLabel[Para.parData.ParIdx] = new Label
            {
                Text = Para.parData.ParAddr.ToString("X04"),
                TextAlign = ContentAlignment.MiddleLeft,
                Dock = DockStyle.Fill,
                Margin = new System.Windows.Forms.Padding(0)
            };
            // Example: ParAddr 0x1A3 is shown as "01A3", four upper-case hex digits.
            ParamNumberLabel[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableLabel_MouseHover);
            ParamNameLabel[Para.parData.ParIdx] = new Label
            {
                Text = Para.parData.Name,
                TextAlign = ContentAlignment.MiddleLeft,
                Dock = DockStyle.Fill
            };
            ParamNameLabel[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableLabel_MouseHover);
            ParamUnitLabel[Para.parData.ParIdx] = new Label
            {
                Text = Para.parData.Unit,
                TextAlign = ContentAlignment.MiddleLeft,
                Dock = DockStyle.Fill
            };
            ParamUnitLabel[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableLabel_MouseHover);
            // Only cyclically updated parameters get blue labels and the context menu entry, since
            // only their values would change in a watch window.
            if (Para.CyclicUpdate)
            {
                ParamNameLabel[Para.parData.ParIdx].ForeColor = Color.Blue;
                ParamNumberLabel[Para.parData.ParIdx].ForeColor = Color.Blue;
                // The menu item's Tag holds ParIdx, and ParamLabel_Context reads it to add this
                // parameter to the watch list.
                ContextMenu mnu = new ContextMenu();
                MenuItem Menu_AddToWatchWindow = new MenuItem("add to Watch Window", ParamLabel_Context);
                Menu_AddToWatchWindow.Tag = Para.parData.ParIdx;
                mnu.Tag = Para.parData.ParIdx;
                mnu.MenuItems.Add(Menu_AddToWatchWindow);
                ParamNameLabel[Para.parData.ParIdx].ContextMenu = mnu;
            }

            // Create value control element
            switch (Para.parData.ControlElement)
            {
                // Labels and colour indicators are shown in a read-only text box; for a colour
                // indicator only its background is used.
                case CElement.Label:
                case CElement.ColorIndicator:
                    ParamValueTextBox[Para.parData.ParIdx] = new TextBox
                    {
                        Dock = DockStyle.Fill,
                        ReadOnly = true
                    };
                    ParamValueTextBox[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableTextBox_MouseHover);
                    valueControl = ParamValueTextBox[Para.parData.ParIdx];
                    switch (Para.parData.DataType)
                    {
                        case DType.U32:
                        case DType.I32:
                        case DType.F32:
                        case DType.Time:
                            ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Right;
                            break;
                        default:
                            ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Left;
                            break;
                    }
                    break;
                // The edit box starts disabled and gets its handlers only after loading finishes,
                // so typing cannot start during the read sequence.
                case CElement.TextBox:
                    ParamValueTextBox[Para.parData.ParIdx] = new TextBox
                    {
                        Enabled = false,
                        Dock = DockStyle.Fill,
                        Tag = Para.parData.ParIdx
                    };
                    ParamValueTextBox[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableTextBox_MouseHover);   
                    valueControl = ParamValueTextBox[Para.parData.ParIdx];
                    isTextBoxUsed = true;
                    switch (Para.parData.DataType)
                    {
                        case DType.U32:
                        case DType.I32:
                        case DType.F32:
                        case DType.Time:
                            ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Right;
                            break;
                        default:
                            ParamValueTextBox[Para.parData.ParIdx].TextAlign = HorizontalAlignment.Left;
                            break;
                    }
                    break;
                case CElement.DropDownList:
                    ParamValueComboBox[Para.parData.ParIdx] = new ComboBox
                    {
                        Enabled = false,
                        Dock = DockStyle.Fill,
                        DropDownStyle = ComboBoxStyle.DropDownList,
                        DrawMode = DrawMode.OwnerDrawFixed,
                        FlatStyle = FlatStyle.Standard
                    };
                    // EnumValues lists the enum string numbers this parameter accepts; the item
                    // order here is the order that SelectedIndex maps back through EnumValues.
                    foreach (uint idx in Para.parData.EnumValues)
                    {
                        int i = (int)idx;
                        ParamValueComboBox[Para.parData.ParIdx].Items.Add(EnumStrings[i]);
                    }
                    ParamValueComboBox[Para.parData.ParIdx].Tag = Para.parData.ParIdx;
                    ParamValueComboBox[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableComboBox_MouseHover);
                    valueControl = ParamValueComboBox[Para.parData.ParIdx];
                    break;
                // Drawn as a button-style check box whose own look is replaced in
                // ParamValueCheckBox_Paint.
                case CElement.CheckBox:
                    ParamValueCheckBox[Para.parData.ParIdx] = new CheckBox
                    {
                        Enabled = false,
                        Dock = DockStyle.Fill,
                        Tag = Para.parData.ParIdx,
                        Appearance = Appearance.Button,
                        TextAlign = ContentAlignment.MiddleRight,

                        FlatStyle = FlatStyle.Flat,
                        FlatAppearance =
                        {
                            BorderSize = 0,
                            MouseOverBackColor = SystemColors.Control,
                            MouseDownBackColor = SystemColors.Control,
                            CheckedBackColor = SystemColors.Control
                        },
                        AutoSize = false,
                        BackColor = SystemColors.Control
                    };
                    ParamValueCheckBox[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableCheckBox_MouseHover);
                    ParamValueCheckBox[Para.parData.ParIdx].Paint += ParamValueCheckBox_Paint;
                    valueControl = ParamValueCheckBox[Para.parData.ParIdx];
                    break;
                // An action button shows the parameter name; a click writes true to the parameter.
                case CElement.Button:
                    ParamValueButton[Para.parData.ParIdx] = new Button
                    {
                        Enabled = false,
                        Dock = DockStyle.Fill,
                        Text = Para.parData.Name,
                        Tag = Para.parData.ParIdx,
                        BackColor = Color.White,
                        FlatStyle = FlatStyle.Standard
                    };
                    ParamValueButton[Para.parData.ParIdx].MouseHover += new System.EventHandler(ParamTableButton_MouseHover);
                    valueControl = ParamValueButton[Para.parData.ParIdx];
                    break;
            }
            
            // create tooltips
            controlTooltip = "Index: " + Para.parData.ParIdx.ToString() + Environment.NewLine;
            // Min and max are shown only for editable text boxes, where the user can type a value
            // out of range.
            switch (Para.parData.DataType)
            {
                case DType.U32:
                case DType.Time:
                    controlTooltip += "DataType: " + Para.parData.DataType.ToString() + Environment.NewLine;

                    if (isTextBoxUsed)
                    {
                        controlTooltip += "MIN: " + Para.parData.MinValueU32.ToString() + Para.parData.Unit + Environment.NewLine;
                        controlTooltip += "MAX: " + Para.parData.MaxValueU32.ToString() + Para.parData.Unit + Environment.NewLine;
                    }
                    controlTooltip += "NVM: " + (Para.parData.SaveToNVM ? "Yes" : "No");
                    break;
                case DType.I32:
                    controlTooltip += "DataType: " + Para.parData.DataType.ToString() + Environment.NewLine;
                    if (isTextBoxUsed)
                    {
                        controlTooltip += "MIN: " + Para.parData.MinValueI32.ToString() + Para.parData.Unit + Environment.NewLine;
                        controlTooltip += "MAX: " + Para.parData.MaxValueI32.ToString() + Para.parData.Unit + Environment.NewLine;
                    }
                    controlTooltip += "NVM: " + (Para.parData.SaveToNVM ? "Yes" : "No");
                    break;
                case DType.F32:
                    controlTooltip += "DataType: " + Para.parData.DataType.ToString() + Environment.NewLine;
                    if (isTextBoxUsed)
                    {
                        controlTooltip += "MIN: " + ValueConversion.F32ToString(Para.parData.MinValueF32, Para.parData.DecimalDigits) + Para.parData.Unit + Environment.NewLine;
                        controlTooltip += "MAX: " + ValueConversion.F32ToString(Para.parData.MaxValueF32, Para.parData.DecimalDigits) + Para.parData.Unit + Environment.NewLine;
                    }
                    controlTooltip += "NVM: " + (Para.parData.SaveToNVM ? "Yes" : "No");
                    break;
                case DType.Bool:
                    controlTooltip += "DataType: " + Para.parData.DataType.ToString() + Environment.NewLine;
                    controlTooltip += "NVM: " + (Para.parData.SaveToNVM ? "Yes" : "No");
                    break;
                case DType.Enum:
                    controlTooltip += "DataType: " + Para.parData.DataType.ToString() + Environment.NewLine;
                    controlTooltip += "NVM: " + (Para.parData.SaveToNVM ? "Yes" : "No");
                    break;
                case DType.String:
                    controlTooltip += "DataType: " + Para.parData.DataType.ToString() + Environment.NewLine;
                    if (isTextBoxUsed)
                    {
                        // The limit is in UTF-8 bytes, so characters needing several bytes lower
                        // the count of characters.
                        controlTooltip += "Max. " + MaxParaStringLength.ToString() + " Character (with special characters less)" + Environment.NewLine;
                    }
                    controlTooltip += "NVM: " + (Para.parData.SaveToNVM ? "Yes" : "No");
                    break;
                default:
                    TalmeroMessageBox.Show("Unknown data type", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
            }
            // Zero delays show the tooltip at once; it stays for 5000 ms and is set only on the
            // number and name labels.
            ParamToolTip[Para.parData.ParIdx] = new ToolTip
            {
                AutomaticDelay = 00,	// Default=500
                AutoPopDelay = 5000,
                InitialDelay = 0,		// Default=500
                ReshowDelay = 0,		// Default=100
                ShowAlways = true
            };
            ParamToolTip[Para.parData.ParIdx].SetToolTip(ParamNumberLabel[Para.parData.ParIdx], controlTooltip);
            ParamToolTip[Para.parData.ParIdx].SetToolTip(ParamNameLabel[Para.parData.ParIdx], controlTooltip);

            // Show actual value
            UpdateDisplayedValue(Para);

            // Add labels and control to special parameter table
            ParamTable[Para.grpSelectionIdx].Visible = false;
            // Columns: 0 number, 1 name, 2 value control, 3 unit, matching the column widths set
            // in GenerateParameterTable.
            ParamTable[Para.grpSelectionIdx].Controls.Add(ParamNumberLabel[Para.parData.ParIdx], 0, currentRow);
            ParamTable[Para.grpSelectionIdx].Controls.Add(ParamNameLabel[Para.parData.ParIdx], 1, currentRow);
            ParamTable[Para.grpSelectionIdx].Controls.Add(valueControl, 2, currentRow);
            ParamTable[Para.grpSelectionIdx].Controls.Add(ParamUnitLabel[Para.parData.ParIdx], 3, currentRow);
            // Each row is 28 pixels high; RowCount then grows so the next parameter takes the next
            // row.
            ParamTable[Para.grpSelectionIdx].RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            ParamTable[Para.grpSelectionIdx].RowCount++;
        }

        /// <summary>
        /// Hovering moves focus to the table so the mouse wheel scrolls it, unless a value box is
        /// being edited.
        /// </summary>
        private void ParamTable_MouseHover(object sender, EventArgs e)
        {
            if (!AnyTextBoxFocused) ((TableLayoutPanel)sender).Focus();
        }

        private void ParamTableLabel_MouseHover(object sender, EventArgs e)
        {
            if (!AnyTextBoxFocused) ((Label)sender).Focus();
        }

        /// <summary>
        /// Focus goes to the table, not to the text box, so hovering never starts an edit.
        /// </summary>
        private void ParamTableTextBox_MouseHover(object sender, EventArgs e)
        {
            if (!AnyTextBoxFocused) ((TextBox)sender).Parent.Focus();
        }

        /// <summary>
        /// Only logs, so hovering a drop-down never takes focus from it.
        /// </summary>
        private void ParamTableComboBox_MouseHover(object sender, EventArgs e)
        {
            Log.Debug("MouseHover");
        }

        private void ParamTableCheckBox_MouseHover(object sender, EventArgs e)
        {
            if (!AnyTextBoxFocused) ((CheckBox)sender).Focus();
        }

        private void ParamTableButton_MouseHover(object sender, EventArgs e)
        {
            if (!AnyTextBoxFocused) ((Button)sender).Focus();
        }

        /// <summary>
        /// Run once after all parameters are loaded; it wires edit handlers and enables the
        /// controls of writable visible parameters. The loop uses the array position i, so it
        /// relies on ParIdx matching the position.
        /// </summary>
        private void EnableControlsAndAddEventHandlers()
        {
            for (int i = 0; i < ParameterCount; i++)
            {
                // Invisible parameters have no controls, so they must be skipped here.
                if (ParameterArray[i].viewPermission)
                {
                    switch (ParameterArray[i].parData.ControlElement)
                    {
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
                                ParamValueTextBox[i].Enabled = false;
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
                                ParamValueComboBox[i].Enabled = false;
                            break;
                        case CElement.CheckBox:
                            if (ParameterArray[i].writePermission)
                            {
                                ParamValueCheckBox[i].MouseClick += new MouseEventHandler(ParamValueCheckBox_MouseClick);
                                ParamValueCheckBox[i].Enabled = true;
                            }
                            else
                                ParamValueCheckBox[i].Enabled = false;
                            break;
                        case CElement.Button:
                            if (ParameterArray[i].writePermission)
                            {
                                ParamValueButton[i].MouseClick += new MouseEventHandler(ParamValueButton_MouseClick);
                                ParamValueButton[i].Enabled = true;
                            }
                            else
                                ParamValueButton[i].Enabled = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Clamps numeric values to the parameter's range, sends the write request and arms the
        /// write reply wait, then shows the clamped value right away. Example: max 100 and typed
        /// 150 send and show 100.
        /// </summary>
        private void WriteParaValueToModule(ref Parameter Para)
        {
            // Time parameters have no case here, so no write request is sent for them and only the
            // display is refreshed.
            switch (Para.parData.DataType)
            {
                case DType.U32:
                    // Only one bound can be broken at a time, so an else-if is enough.
                    if (Para.parData.ValueU32 > Para.parData.MaxValueU32) Para.parData.ValueU32 = Para.parData.MaxValueU32;
                    else if (Para.parData.ValueU32 < Para.parData.MinValueU32) Para.parData.ValueU32 = Para.parData.MinValueU32;
                    Interface.WriteParaValue_U32(deviceComPort, deviceAddress, false, Para.parData.ParIdx, Para.parData.ValueU32);
                    SetWriteReplyTimeout();
                    break;
                case DType.I32:
                    if (Para.parData.ValueI32 > Para.parData.MaxValueI32) Para.parData.ValueI32 = Para.parData.MaxValueI32;
                    else if (Para.parData.ValueI32 < Para.parData.MinValueI32) Para.parData.ValueI32 = Para.parData.MinValueI32;
                    Interface.WriteParaValue_I32(deviceComPort, deviceAddress, false, Para.parData.ParIdx, Para.parData.ValueI32);
                    SetWriteReplyTimeout();
                    break;
                case DType.F32:
                    if (Para.parData.ValueF32 > Para.parData.MaxValueF32) Para.parData.ValueF32 = Para.parData.MaxValueF32;
                    else if (Para.parData.ValueF32 < Para.parData.MinValueF32) Para.parData.ValueF32 = Para.parData.MinValueF32;
                    Interface.WriteParaValue_F32(deviceComPort, deviceAddress, false, Para.parData.ParIdx, Para.parData.ValueF32);
                    SetWriteReplyTimeout();
                    break;
                case DType.Bool:
                    Interface.WriteParaValue_Bool(deviceComPort, deviceAddress, false, Para.parData.ParIdx, Para.parData.ValueBool);
                    SetWriteReplyTimeout();
                    break;
                case DType.Enum:
                    Interface.WriteParaValue_Enum(deviceComPort, deviceAddress, false, Para.parData.ParIdx, Para.parData.ValueEnum);
                    SetWriteReplyTimeout();
                    break;
                case DType.String:
                    Interface.WriteParaValue_String(deviceComPort, deviceAddress, false, Para.parData.ParIdx, Para.parData.ValueString);
                    SetWriteReplyTimeout();
                    break;
                case DType.GroupHeadline:
                    break;
            }
            // The device's reply later replaces this display with the value it really stored.
            UpdateDisplayedValue(Para);
        }

        /// <summary>
        /// Formats the parameter's value by data type and writes it into the control chosen for it.
        /// Values that cannot be formatted show "???".
        /// </summary>
        private void UpdateDisplayedValue(Parameter Para)
        {
            string ValueStr = "???";
            uint rest, Hours, Minutes, Seconds;

            // prepare value output
            switch (Para.parData.DataType)
            {
                case DType.U32:
                    ValueStr = Para.parData.ValueU32.ToString();
                    break;
                case DType.Time:
                    // Example: 3725 seconds is 1 hour, 125 seconds left, 2 minutes and 5 seconds.
                    rest = Para.parData.ValueU32;
                    Hours = rest / 3600;
                    rest = rest % 3600;
                    Minutes = rest / 60;
                    rest = rest % 60;
                    Seconds = rest;
                    // Minutes and seconds are padded to two digits, so 3725 gives "1h 02m 05s".
                    ValueStr = $"{Hours}h {Minutes,2:00}m {Seconds,2:00}s";
                    break;
                case DType.I32:
                    ValueStr = Para.parData.ValueI32.ToString();
                    break;
                case DType.F32:
                    ValueStr = ValueConversion.F32ToString(Para.parData.ValueF32, Para.parData.DecimalDigits);
                    break;
                case DType.String:
                    ValueStr = Para.parData.ValueString;
                    break;
                case DType.Bool:
                    ValueStr = Para.parData.ValueBool.ToString();
                    break;
                case DType.Enum:
                    // A value beyond the known strings shows "???" instead of throwing.
                    if (Para.parData.ValueEnum < EnumStrings.Count)
                        ValueStr = EnumStrings[(int)Para.parData.ValueEnum];
                    else
                        ValueStr = "???";
                    break;
            }

            // write to correct control
            switch (Para.parData.ControlElement)
            {
                case CElement.Label:
                    ParamValueTextBox[Para.parData.ParIdx].Text = ValueStr;
                    break;
                case CElement.TextBox:
                    ParamValueTextBox[Para.parData.ParIdx].Text = ValueStr;
                    break;
                case CElement.DropDownList:
                    // The list position of the value in EnumValues is the combo item index; a
                    // value that is not listed gives -1, which clears the selection.
                    ParamValueComboBox[Para.parData.ParIdx].SelectedIndex = Para.parData.EnumValues.IndexOf(Para.parData.ValueEnum);
                    break;
                case CElement.CheckBox:
                    ParamValueCheckBox[Para.parData.ParIdx].Checked = Para.parData.ValueBool;
                    break;
                case CElement.ColorIndicator:
                    // show value as RGB color
                    int R = (int)Para.parData.ValueU32 & 0xFF;
                    // The low byte is red, the next green and the third blue; example 0x336699
                    // gives R 0x99, G 0x66, B 0x33.
                    int G = ((int)Para.parData.ValueU32 & 0xFF00) >> 8;
                    int B = ((int)Para.parData.ValueU32 & 0xFF0000) >> 16;
                    ParamValueTextBox[Para.parData.ParIdx].BackColor = Color.FromArgb(R, G, B);
                    break;
                case CElement.Button:
                    break;
            }
        }

        /// <summary>
        /// Every writable value text box uses this handler, and its Tag holds the parameter's index
        /// into ParameterArray.
        /// </summary>
        private void ParamValueTextBox_Enter(object sender, EventArgs e)
        {
            // Marking the parameter focused makes the cyclic update skip it, so values coming in
            // cannot overwrite text being typed.
            int idx = (int)(sender as TextBox).Tag;
            // block cyclic update while control is focused
            ParameterArray[idx].ControlIsFocused = FocusState.True;
            AnyTextBoxFocused = true;
        }

        private void ParamValueTextBox_MouseUp(object sender, MouseEventArgs e)
        {
            // On the first click into the textbox select the whole text; later clicks keep the user's selection.
            // https://stackoverflow.com/questions/8779963/select-text-in-textbox-on-mouseclick
            int idx = (int)(sender as TextBox).Tag;
            // Select all only on the first click, and only when the user has not dragged a
            // selection.
            if (ParameterArray[idx].ControlIsFocused != FocusState.True_DoNotSelectAll && ParamValueTextBox[idx].SelectionLength == 0)
            {
                ParamValueTextBox[idx].SelectAll();
            }
            ParameterArray[idx].ControlIsFocused = FocusState.True_DoNotSelectAll;
        }

        /// <summary>
        /// Leaving the box drops unsent edits: focus state and hover handling are reset and the
        /// stored value is shown again.
        /// </summary>
        private void ParamValueTextBox_Leave(object sender, EventArgs e)
        {
            int idx = (int)(sender as TextBox).Tag;
            // re-activate cyclic update; reset control text if not written
            ParameterArray[idx].ControlIsFocused = FocusState.False;
            AnyTextBoxFocused = false;
            // Must come after the focus reset, since the display would not be refreshed while the
            // parameter still counts as focused.
            UpdateDisplayedValue(ParameterArray[idx]);

            // Clears the orange edit marker set by KeyDown.
            ParamValueTextBox[idx].BackColor = SystemColors.Window;
            ParamValueTextBox[idx].Select(0, 0);
        }

        /// <summary>
        /// Enter parses and writes the text, Escape drops focus, which runs Leave and restores the
        /// value, and any other key marks the box orange as edited but unsent.
        /// </summary>
        private void ParamValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            int idx = (int)(sender as TextBox).Tag;
            switch (e.KeyCode)
            {
                // On a parse error the catch leaves the stored value unchanged, so the previous
                // value is written again and shown.
                case Keys.Enter:
                    switch (ParameterArray[idx].parData.DataType)
                    {
                        case DType.U32:
                            try
                            {
                                // Integer text is parsed with the current culture after dots are
                                // replaced by commas.
                                ParameterArray[idx].parData.ValueU32 = Convert.ToUInt32(ParamValueTextBox[idx].Text.Replace(".", ","));
                            }
                            catch
                            {
                            }
                            break;
                        case DType.I32:
                            try
                            {
                                ParameterArray[idx].parData.ValueI32 = Convert.ToInt32(ParamValueTextBox[idx].Text.Replace(".", ","));
                            }
                            catch
                            {
                            }
                            break;
                        case DType.F32:
                            try
                            {
                                // Commas become dots and the invariant culture is used, so "3,5"
                                // and "3.5" both give 3.5.
                                ParameterArray[idx].parData.ValueF32 = Convert.ToSingle(ParamValueTextBox[idx].Text.Replace(",", "."), CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                            break;
                        case DType.String:
                            ParameterArray[idx].parData.ValueString = ParamValueTextBox[idx].Text;
                            break;
                        case DType.GroupHeadline:
                            // do nothing
                            break;
                    }
                    // Sends and clamps the new value, then clears ActiveControl so Leave runs and
                    // the box stops blocking cyclic updates.
                    WriteParaValueToModule(ref ParameterArray[idx]);
                    ActiveControl = null;
                    break;
                case Keys.Escape:
                    ActiveControl = null;
                    break;
                default:
                    // Orange shows the text differs from the device value until Enter or leaving
                    // the box.
                    ParamValueTextBox[idx].BackColor = Color.Orange;
                    break;
            }
        }

        /// <summary>
        /// Limits the text to MaxParaStringLength UTF-8 bytes for every writable text box by going
        /// back to the last accepted text. LastText holds that text between calls.
        /// </summary>
        private void ParamValueTextBox_TextChanged(object sender, EventArgs e)
        {
            // string parameter too long?
            int Index = (int)(sender as TextBox).Tag;
            // Example: with a limit of 4 bytes, "abc" is 3 bytes and is kept, and typing "ä" after
            // it makes 5 bytes and is reverted.
            if (UTF8StringToArray(ParamValueTextBox[Index].Text).Length > MaxParaStringLength)
            {
                // The caret is put one position before where it was, which undoes the cursor move
                // of the refused character.
                int pos = ParamValueTextBox[Index].SelectionStart;
                ParamValueTextBox[Index].Text = ParameterArray[Index].LastText;
                ParamValueTextBox[Index].Select(pos - 1, 0);
            }
            ParameterArray[Index].LastText = ParamValueTextBox[Index].Text;
        }

        /// <summary>
        /// Opening the list blocks cyclic updates for this parameter until a choice is committed.
        /// </summary>
        private void ParamValueComboBox_DropDown(object sender, EventArgs e)
        {
            int idx = (int)(sender as ComboBox).Tag;
            ParameterArray[idx].ControlIsFocused = FocusState.True;
        }

        /// <summary>
        /// The wheel is consumed while the list is closed, so scrolling the page cannot change a
        /// value and send it to the device.
        /// </summary>
        private void ParamValueComboBox_MouseWheel(object sender, EventArgs e)
        {
            // Disable the possibility to use the scrolling wheel to change the combobox.
            ComboBox cb = sender as ComboBox;
            if (!cb.DroppedDown)
            {
                ((HandledMouseEventArgs)e).Handled = true;
            }
        }

        /// <summary>
        /// Maps the chosen item back to its enum number through EnumValues, writes it and lets
        /// cyclic updates reach this parameter again.
        /// </summary>
        private void ParamValueComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            int idx = (int)(sender as ComboBox).Tag;
            // Example: EnumValues [4, 7, 9] and the second item chosen store 7.
            ParameterArray[idx].parData.ValueEnum = ParameterArray[idx].parData.EnumValues[ParamValueComboBox[idx].SelectedIndex];
            WriteParaValueToModule(ref ParameterArray[idx]);
            ParameterArray[idx].ControlIsFocused = FocusState.False;
        }

        /// <summary>
        /// Owner draws each drop-down item so its text can be drawn in its own colour; the combo
        /// boxes use DrawMode.OwnerDrawFixed for this.
        /// </summary>
        void ParamValueComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // By using Sender, one method could handle multiple ComboBox objects.
            var senderComboBox = (ComboBox)sender;

            // The colour given by the system for the item's state is kept unless the item has
            // focus.
            Color fontColor = e.ForeColor;

            // Draw the background unless the item has focus; a focused item gets black text.
            if ((e.State & DrawItemState.Focus) != DrawItemState.Focus)
            {
                e.DrawBackground();
            }
            else
            {
                // The focused item keeps the old background and is drawn in black.
                fontColor = Color.Black;
            }
            // This focus rectangle will be drawn only if we have focus.
            e.DrawFocusRectangle();

            // Check index.
            int index = e.Index;
            // Index -1 occurs when the box paints with no selected item; nothing is drawn then
            // beyond background and focus.
            if (index < 0 || index >= senderComboBox.Items.Count)
            {
                return;
            }

            // Get text to draw.
            var item = senderComboBox.Items[index];
            var text = item == null ? "(null)" : item.ToString();

            // Draw text.
            using (SolidBrush brush = new SolidBrush(fontColor))
            {
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(text, e.Font, brush, e.Bounds);
            }

            

        }

        /// <summary>
        /// Runs after the click has toggled Checked, so the new state is what gets written.
        /// </summary>
        private void ParamValueCheckBox_MouseClick(object sender, MouseEventArgs e)
        {
            int Idx = (int)(sender as CheckBox).Tag;
            ParameterArray[Idx].parData.ValueBool = ParamValueCheckBox[Idx].Checked;
            WriteParaValueToModule(ref ParameterArray[Idx]);
        }

        /// <summary>
        /// A button press is written as a true bool value; the write happens before ValueU32 is
        /// reset to 0.
        /// </summary>
        private void ParamValueButton_MouseClick(object sender, MouseEventArgs e)
        {
            int Idx = (int)(sender as Button).Tag;
            ParameterArray[Idx].parData.ValueBool = true;
            WriteParaValueToModule(ref ParameterArray[Idx]);
            ParameterArray[Idx].parData.ValueU32 = 0;
        }

        /// <summary>
        /// Draws a 15 by 15 box at the top-left corner: white when enabled, the control colour when
        /// disabled, a Wingdings glyph when checked, and a black border.
        /// </summary>
        private void ParamValueCheckBox_Paint(object sender, PaintEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            Point ThreeDCheckboxPoint = new Point(cb.ClientRectangle.Left, cb.ClientRectangle.Top);
            Rectangle ThreeDCheckboxRectangle1 = new Rectangle(ThreeDCheckboxPoint, new Size(15, 15));
            Brush disabled = new SolidBrush(SystemColors.Control);
            // The disabled brush is only needed for disabled boxes; enabled ones use the stock
            // white brush.
            e.Graphics.FillRectangle(cb.Enabled ? Brushes.White : disabled, ThreeDCheckboxRectangle1);
            if (cb.Checked)
            {
                using (Font wingdings = new Font("Wingdings", 12))
                {
                    // The glyph text is drawn into the same square as the box.
                    e.Graphics.DrawString("ü", wingdings, Brushes.Black, ThreeDCheckboxRectangle1);
                }
            }
            // The border is drawn last so it stays on top of the fill and the glyph.
            e.Graphics.DrawRectangle(Pens.Black, ThreeDCheckboxRectangle1);
        }

        /// <summary>
        /// Gives the UTF-8 byte form of a string, used to measure text against MaxParaStringLength.
        /// </summary>
        private byte[] UTF8StringToArray(string String)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetBytes(String);
        }

        #region Watch Window
        /// <summary>
        /// Toggles the watch window; it opens only when at least one parameter is watched, and
        /// closing it through the button resets the button text.
        /// </summary>
        private void btnWatchWindow_Click(object sender, EventArgs e)
        {
            Log.Information("btnWatchWindow_Click");
            if (watchWindow == null)
            {
                if (watchList.Count > 0)
                {
                    // The window gets the same EnumStrings list, so it can show enum values by
                    // name.
                    watchWindow = new Form_WatchWindow(deviceComPort, deviceAddress, deviceName, EnumStrings);
                    watchWindow.MdiParent = MainForm;
                    watchWindow.FormClosed += new FormClosedEventHandler(WatchWindow_FormClosed);
                    watchWindow.Show();
                    btnWatchWindow.Text = closeWatch;
                }
            }
            else if (watchWindow != null)
            {
                watchWindow.Close();
                watchWindow = null;
                btnWatchWindow.Text = openWatch;
            }
        }

        /// <summary>
        /// Adds the parameter from the menu item's Tag to the watch list; one already in it is
        /// ignored, and the watch button is shown on the first entry.
        /// </summary>
        private void ParamLabel_Context(object sender, EventArgs e)
        {
            int idx = (int)((MenuItem)sender).Tag;
            if (!watchList.ContainsKey(idx))
            {
                watchList.Add(idx, ParameterArray[idx]);
                Log.Debug("add watch={0}", idx);
                if(!btnWatchWindow.Visible)
                {
                    btnWatchWindow.Text = openWatch;
                    btnWatchWindow.Visible = true;
                }
            }
        }

        /// <summary>
        /// Puts the fresh Parameter for an index already watched back into the watch list; called
        /// only for cyclic parameters that are shown and not being edited.
        /// </summary>
        private void UpdateWatchListEntry(Parameter Para)
        {
            if (watchList.ContainsKey(Para.parData.ParIdx))
            {
                watchList[Para.parData.ParIdx] = Para;
            }
        }

        /// <summary>
        /// Sends the watch list to the open window after each cyclic reply; the window returns an
        /// index to remove, or -1.
        /// </summary>
        private void UpdateWatchListValues()
        {
            if (watchWindow != null)
            {
                // The list is passed by reference, so the window works on the same SortedList.
                int idx = watchWindow.Update_WatchWindow(ref watchList);
                if (idx != -1)
                {
                    Log.Debug("remove {0}", idx);
                    watchList.Remove(idx);
                    // Removing the last entry closes the window and hides the button, since an
                    // empty watch window shows nothing.
                    if (watchList.Count == 0)
                    {
                        // close WatchWindow and hide the button
                        watchWindow.Close();
                        watchWindow = null;
                        btnWatchWindow.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs however the watch window closes; it stores the watched indices under windowName so
        /// they come back at the next load.
        /// </summary>
        private void WatchWindow_FormClosed(object sender, EventArgs e)
        {
            Log.Information("WatchWindow_FormClosed");
            settings.WatchList(windowName, watchList.Keys);
            watchWindow = null;
            btnWatchWindow.Text = openWatch;
        }
        #endregion

        #region Data record (Scope)
        /// <summary>
        /// Opens or closes this device's scope. btnScope.Tag marks whether this panel's scope is
        /// open, and the title search allows only one scope in the whole application.
        /// </summary>
        private void btnScope_Click(object sender, EventArgs e)
        {
            FormCollection fc = Application.OpenForms;
            bool scopeAlreadyOpen = false;

            Log.Information("btnScope_Click");
            // When the tag says open, only the window is closed here; DataRecWindow_FormClosed
            // resets the tag.
            if ((bool) btnScope.Tag == true)
            {
                if (dataRecWindow != null)
                {
                    dataRecWindow.Close();
                    btnScope.Text = openScope;
                }
            }
            else
            {
                // check for another scope already open
                foreach (Form frm in fc)
                {
                    Log.Debug("OpenForms: " + frm.Text);
                    // Any open form whose title contains "Scope" counts as a scope, whichever
                    // device it belongs to.
                    if (frm.Text.Contains("Scope")) scopeAlreadyOpen = true;    
                }
                if (scopeAlreadyOpen)
                {
                    TalmeroMessageBox.Show("Scope can only be opened once!", "Open Scope Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // open new one
                dataRecWindow = new Form_DataRec(deviceComPort, deviceAddress, deviceName, ParameterArray);
                // The scope gets the full ParameterArray, so it sees the same parameter entries as
                // this panel.
                dataRecWindow.MdiParent = MainForm;
                dataRecWindow.FormClosed += new FormClosedEventHandler(DataRecWindow_FormClosed);
                dataRecWindow.Show();
                btnScope.Text = closeScope;
                btnScope.Tag = true;
            }
        }

        /// <summary>
        /// Clears the reference and the open flag, so the button can open a new scope.
        /// </summary>
        private void DataRecWindow_FormClosed(object sender, EventArgs e)
        {
            Log.Information("DataRecWindow_FormClosed");
            dataRecWindow = null;
            btnScope.Text = openScope;
            btnScope.Tag = false;
        }
        #endregion

        /// <summary>
        /// Exports the parameter set while cyclic reads are paused; developers get the export
        /// dialog, other users save the file directly.
        /// </summary>
        private void btnStoreParameter_Click(object sender, EventArgs e)
        {
            Log.Information("btnStoreParameter_Click");
            // Clearing the flag keeps the idle step from sending new cyclic requests while the
            // dialog runs.
            CyclicUpdateEnabled = false;
            Form_ParameterSetExport formStoreParameter = new Form_ParameterSetExport(deviceName, ref ParameterArray, ref EnumStrings, ParameterCount);
            if (Form_UserSetting.UserLevel() == USERLEVEL_E.UL_DEVELOPER)
                formStoreParameter.ShowDialog();
            else
                formStoreParameter.SaveXmlParameterFile();
            // Replies received while paused are dropped, so stale data does not reach the next
            // parse.
            rxMsg.Clear();
            CyclicUpdateEnabled = true;
        }

        /// <summary>
        /// Runs the import dialog with the protocol interface. OK reloads the whole parameter set
        /// through Reload, and Cancel just resumes cyclic reads.
        /// </summary>
        private void btnLoadParameter_Click(object sender, EventArgs e)
        {
            Log.Information("btnLoadParameter_Click");
            CyclicUpdateEnabled = false;
            Form_ParameterSetImport formLoadParameter = new Form_ParameterSetImport(deviceName, Interface, deviceComPort, deviceAddress, ref ParameterArray, ref EnumStrings, ParameterCount);
            // Other dialog results neither reload nor set CyclicUpdateEnabled back to true.
            switch (formLoadParameter.ShowDialog())
            {
                case DialogResult.OK:
                    // Cyclic reads stay off until the reload has run through to the CyclicUpdate
                    // state, which sets them on again.
                    Reload = true;
                    break;
                case DialogResult.Cancel:
                    CyclicUpdateEnabled = true;
                    break;
            }

            // Drops replies from the import traffic so the reload or next cyclic read starts with
            // an empty queue.
            rxMsg.Clear();
        }
        /// <summary>
        /// Tears down in order: controls, child windows, then the loop flag and port registration,
        /// and finally stores bounds and the reopen flag.
        /// </summary>
        private void Form_DevicePanel_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Disposing controls first means no later step can write into them.
            ClearAll();
            if (watchWindow != null)
            {
                watchWindow.Close();
                watchWindow = null;
            }
            if (dataRecWindow != null)
            {
                dataRecWindow.Close();
                dataRecWindow = null;
            }
            // The RX thread ends after its current sleep; steps that are still queued fail inside
            // the swallowed Invoke.
            rxThreadRun = false;

            // After release no more messages are queued for this panel.
            ComMgr.ReleasePort(deviceComPort, DevicePanelRxHandler);

            // save window position and size
            settings.Bounds(WndType.Device, windowName, DesktopBounds, WindowState);
            // Stored as closed, so this panel is not reopened.
            settings.ReOpen(windowName, false);
            Log.Information("Form_DevicePanel_FormClosing:" + this.Text);
        }

        /// <summary>
        /// Tells callers whether the last close came from a reply timeout.
        /// </summary>
        public bool CloseReasonTimeout()
        {
            return (closeReasonTimeout);
        }

        /// <summary>
        /// Blinks the progress label between lime green and the control colour on each tick with
        /// received traffic, and leaves it unchanged when none arrived.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (rxCnt > 0)
            {
                // rxCnt is set back to 0 after the toggle, so each tick reflects only new traffic.
                toolStripStatusLabelProgress.BackColor = ((toolStripStatusLabelProgress.BackColor == Color.LimeGreen) ? SystemColors.Control : Color.LimeGreen);
                rxCnt = 0;
            }
        }

        #region rx-channel
        // called from ComManager datareceived-thread
        public void DevicePanelRxHandler(string comPort, MsgData msgData)
        {
            // The lock keeps the queue consistent between the port manager's thread and GetRxMsg
            // on the GUI thread.
            lock (rxDataLock)
            {
                rxMsg.Enqueue(msgData);
            }
        }

        /// <summary>
        /// The protocol calls pass a port, but this panel has one queue, so the argument is
        /// ignored.
        /// </summary>
        private MsgData GetRxMsg(string comPort)
        {
            return GetRxMsg();
        }

        /// <summary>
        /// Takes the oldest queued message, or returns null when the queue is empty, which the
        /// protocol calls handle as no reply yet.
        /// </summary>
        private MsgData GetRxMsg()
        {
            lock (rxDataLock)
            {
                if (rxMsg.Count > 0)
                {
                    // Counts taken messages for the activity blink in timer_Tick.
                    rxCnt++;
                    return rxMsg.Dequeue();
                }
                else
                    return null;
            }
        }
        #endregion

        /// <summary>
        /// Steps of StateMachine: each Send state is followed by its Wait state, the reads run in
        /// this order from Start to CyclicUpdateIdle, and ReplyTimeout ends the session.
        /// </summary>
        private enum ParaState
        {
            Start,
            CheckProtocol,
            WaitProtocol,
            ReadDeviceInfo,
            WaitReadDeviceInfo,
            ReadParaCounts,
            WaitReadParaCounts,
            ReadEnumCounts,
            WaitReadEnumCounts,
            ReadMaxStrLen,
            WaitReadMaxStrLen,
            ReadEnumStrings,
            WaitEnumStrings,
            ReadParameters,
            WaitReadParameters,
            CyclicUpdate,
            CyclicUpdateIdle,
            ReplyTimeout
        }
    }
}
