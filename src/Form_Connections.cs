/*
 * Scans the serial ports for devices on the TALMERO, PD16 and PD32 buses, lists what it finds,
 * opens parameter and bootloader windows for them, and then keeps pinging each listed device to
 * show whether it still answers. All of it runs as one state machine driven by DeviceListTimer:
 * every tick runs the global flag checks and then exactly one case of the state switch, so
 * scanning never blocks the UI thread. Replies reach per-port queues through ConnectionsRxHandler,
 * are read by the protocol parsers through GetRxMsg, and whatever is left is discarded at the end
 * of the tick. ComDeviceList holds the scan result per port; the device table, the control arrays
 * and the deviceForms slots all share one row index built from it. Button clicks and child-form
 * events only set flags or touch row slots, and the state machine acts on the flags at its next
 * tick.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CYBERA
{
    public partial class Form_Connections : Form
    {
        /// <summary>
        /// Cast from MdiParent in Form_Connections_Shown, so it is null until the form has been
        /// shown as an MDI child; the state machine uses it for status text and the child panels
        /// use it as their MdiParent.
        /// </summary>
        private Form_Main MainForm;

        /// <summary>
        /// Shared Settings instance assigned in Form_Connections_Shown; it supplies the protocol
        /// presets (active flag and address range), the user level, window bounds, log level and
        /// the list of windows to reopen.
        /// </summary>
        private Settings settings;

        //Protocol Classes
        private TalmeroProtocol talmeroProtocol;
        /// <summary>
        /// One protocol object per bus type, created in Form_Connections_Shown with
        /// ComManager.Instance.Write as their write handler. They build requests and parse replies;
        /// the receive calls here hand them GetRxMsg to fetch queued messages.
        /// </summary>
        private PD16Protocol pd16Protocol;
        private PD32Protocol pd32Protocol;
        /// <summary>
        /// Filled by ParseConfigResponse during PD32 detection, address setup, image header reads
        /// and the cyclic ping. It carries the name, services, device type and image header of the
        /// last PD32 reply, and the port and address that SetDeviceAdr and the address
        /// acknowledgement work with.
        /// </summary>
        private PD32Protocol.P32DeviceData pd32DeviceData = new PD32Protocol.P32DeviceData();
        /// <summary>
        /// Receives the value of PD32 parameter reads during info collection: the read of parameter
        /// 0 supplies the ID stored in the registry, the read of parameter 1 the firmware value
        /// packed into ComDeviceList.
        /// </summary>
        private PD32Protocol.ParaStruct p32ParaData = new PD32Protocol.ParaStruct();

        //Bus Connections List View Status Machine
        enum StmState
        {
            /// <summary>
            /// Idle state. Nothing happens here until reloadDevices is set by the first show, the
            /// Refresh button, a user level change or a bootloader reconnect request.
            /// </summary>
            Wait,
            /// <summary>
            /// From here to ConnectEnd the scan runs in stages: TALMERO, then the PD16 bootloader
            /// and application sweeps, then PD32. Each stage opens only ports that still hold no
            /// devices and gives back the ones it found nothing on.
            /// </summary>
            CheckOpenComPorts,
            RefreshComPorts,
            TalmeroCheckProtocol,
            TalmeroOpenPort,
            TalmeroAppSendPing,
            TalmeroAppWaitPing,
            TalmeroBtlSendPing,
            TalmeroBtlWaitPing,
            TalmeroReleasePort,
            PD16CheckProtocol,
            PD16BtlOpenPort,
            PD16BtlSendPing,
            PD16BtlWaitPing,
            PD16BtlReleasePort,
            PD16AppOpenPort,
            PD16AppReqDevId,
            PD16AppWaitDevId,
            PD16AppReqFw,
            PD16AppWaitFw,
            PD16AppCheckNext,
            PD16AppReleasePort,
            PD32CheckProtocol,
            PD32OpenPort,
            PD32DetectInit,
            PD32DetectDevice,
            PD32WaitDetectDevice,
            PD32CfgAdrSet,
            PD32CfgAdrAck,
            PD32GetImgHeader,
            PD32GetImgHeaderResponse,
            PD32DetectNext,
            PD32ReleasePorts,
            ConnectEnd,
            /// <summary>
            /// After ConnectEnd the flow continues here and hops, once per found device, into the
            /// PD16CheckAKF, TALMERO info and PD32 info states listed below, which all return to
            /// CollectDeviceInfo.
            /// </summary>
            CollectDeviceInfo,
            PD16CheckAKF,
            TalmeroDeviceInfoNameRequest,
            TalmeroDeviceInfoNameResponse,
            TalmeroDeviceKeyValueRequest,
            TalmeroDeviceKeyValueResponse,
            PD32ReqDevId,
            PD32WaitDevId,
            PD32ReqFw,
            PD32AppWaitFw,
            PD32LoadMCG,
            PD32InfoCollectEnd,
            /// <summary>
            /// Builds the rows once after info collection has finished for every port.
            /// </summary>
            GenerateDeviceList,
            /// <summary>
            /// Repeats until a reload or disconnect request; it is the only state in which the rows
            /// are live.
            /// </summary>
            CyclicPing
        };
        /// <summary>
        /// Number of TALMERO addresses (adrMax - adrMin + 1) reserved in the progress bar by
        /// RefreshComPorts for the device info reads.
        /// </summary>
        private int progressBarTalmeroMax;
        /// <summary>
        /// Starts at 1 and grows by one per TALMERO ping reply; TalmeroReleasePort then turns it
        /// into the share of progressBarTalmeroMax added per device info read. Example: a range of
        /// 31 with 3 replies gives 31 / 4 = 7, so three info reads advance the bar by 21 of the 31
        /// reserved units. Starting at 1 keeps the division defined when nothing answers.
        /// </summary>
        private int progressBarTalmeroStep;
        /// <summary>
        /// Progress units added once for the application ping and once for the bootloader ping;
        /// both are reserved up front in RefreshComPorts.
        /// </summary>
        private const int PROGRESS_STEP_TALMERO_PING = 10;
        //
        private Devices devices;
        //
        private StmState State = StmState.Wait;

        /// <summary>
        /// Set by the Disconnect button and checked at the start of every tick before the state
        /// switch, so it can interrupt any scan state; it also clears reloadDevices, dropping a
        /// pending rescan.
        /// </summary>
        private bool disconnectDevices = false;
        /// <summary>
        /// Rescan request. Wait starts a scan when it sees the flag, and CyclicPing leaves for Wait
        /// when it is set, so a request made during cyclic pinging starts the scan one tick later.
        /// A request made while a scan is running stays pending until the scan reaches CyclicPing
        /// and then starts a new one.
        /// </summary>
        private bool reloadDevices = false;
        /// <summary>
        /// Set while a bootloader form closes and asks for a reconnect; DeviceBtlForm_FormClosed
        /// turns it into reloadDevices only once no bootloader port is active any more.
        /// </summary>
        private bool refreshBtlDeviceConnectionRequest = false;

        /// <summary>
        /// Runs from the start of a scan in Wait until ConnectEnd, where the elapsed time is logged
        /// and the watch stopped.
        /// </summary>
        private Stopwatch connectTime = new Stopwatch();

        //Bus Message handles
        private byte busAdr;
        /// <summary>
        /// Address currently being probed. It is shared by the PD16 address sweep, the PD16
        /// firmware reads and PD32 detection; this works because only one state runs per tick and
        /// each stage sets it before use.
        /// </summary>
        private PD16Data pd16Resp;
        /// <summary>
        /// Text of a PD16 bootloader reply, filled by RecvBtlResponse through ref.
        /// </summary>
        private string asciiResp;
        /// <summary>
        /// One value for all ports: it keeps the text of the last PD16 bootloader reply of the scan
        /// and is put into the info of every PD16 bootloader entry.
        /// </summary>
        private string pd16BtlInfo;
        /// <summary>
        /// Receives an out value of RecvBtlResponse that this form does not read.
        /// </summary>
        private byte dmy;
        /// <summary>
        /// Counts PD32 devices that answered detection at a non-zero address; reset by
        /// PD32DetectInit, so a detection restart after address setup counts from zero again.
        /// </summary>
        private int p32DeviceCount = 0;

        //CyclicPing
        private enum CycPingState
        {
            /// <summary>
            /// Starts a round at the first row.
            /// </summary>
            Start,
            /// <summary>
            /// Arms the pause before the next ping.
            /// </summary>
            Idle,
            /// <summary>
            /// Waits out the pause, then pings the current row's device or marks it gone.
            /// </summary>
            SendPing,
            /// <summary>
            /// Reads replies until one parses or the wait expires.
            /// </summary>
            WaitResponse,
            /// <summary>
            /// Moves on to the next row that has no open form and no bootloader on its port.
            /// </summary>
            Next
        }
        /// <summary>
        /// User level the current device list was built for. DeviceListStateMachine compares it
        /// with settings.UserLevel on every tick and rescans on a change, since the PD32 address
        /// list and button visibility depend on the level.
        /// </summary>
        private USERLEVEL_E currentUserLevel;
        /// <summary>
        /// Tick interval of DeviceListTimer, set in the constructor in place of the 5 from
        /// InitializeComponent. Every state change waits at least one tick, so this bounds how fast
        /// the scan can step.
        /// </summary>
        private const int CONNECT_INTERVAL = 10;
        /// <summary>
        /// Pause armed in CycPingState.Idle before each ping; with 4 rows a full round takes at
        /// least 4 such pauses plus the reply waits.
        /// </summary>
        private const int CYCLIC_PING_DELAY = 250;
        /// <summary>
        /// Row in deviceDataTable, and slot in deviceForms and the control arrays, of the device
        /// currently being pinged.
        /// </summary>
        private int cycPingIdx = 0;
        /// <summary>
        /// Timeouts and disconnects seen in the current round; the status text is cleared at the
        /// end of a round only when it stayed at 0.
        /// </summary>
        private int cycPingTimeoutCnt = 0;
        private CycPingState cycPingState = CycPingState.Idle;
        /// <summary>
        /// Port, protocol and address of the current ping, fixed in SendPing and read by
        /// WaitResponse.
        /// </summary>
        private string cycPingPort;
        private PROTOCOL cycPingProtocol;
        private byte cycPingAdr;
        /// <summary>
        /// Wait timer of the cyclic ping, also reused as the 500 reply timeout while collecting
        /// TALMERO and PD32 device info; the two uses never overlap because collection ends before
        /// CyclicPing begins.
        /// </summary>
        private TimeoutClass cycPingTime = new TimeoutClass();
        /// <summary>
        /// Copy of the pinged address kept for devices.Connected, because the TALMERO receive calls
        /// in WaitResponse overwrite cycPingAdr through their out parameter.
        /// </summary>
        private byte actualPingAdr;
        /// <summary>
        /// One port and address pair to probe during PD32 detection.
        /// </summary>
        public class P32Detection
        {
            public string comPort;
            public byte busAdr;
            public P32Detection(string p, byte b)
            {
                comPort = p;
                busAdr = b;
            }
        }
        /// <summary>
        /// Built in PD32OpenPort as every newly opened PD32 port combined with every address in the
        /// list for the current user level; PD32DetectDevice walks it by p32DetectIdx. Example: 2
        /// ports and 3 addresses give 6 entries, probed one per detection cycle.
        /// </summary>
        private List<P32Detection> pd32DetectionList = new List<P32Detection>();

        /// <summary>
        /// Capacity of every per-row array; deviceDataTable rows index into them, so the list can
        /// hold at most this many devices. The same value is passed to Timeout.Set in
        /// CheckOpenComPorts.
        /// </summary>
        public const int MAX_DEVICE_COUNT = 50;

        /// <summary>
        /// Reply timer of the scan states: each send state arms it and the matching wait state
        /// moves on once it reports the time as over.
        /// </summary>
        private TimeoutClass Timeout = new TimeoutClass();
        /// <summary>
        /// Port and device positions into ComDeviceList used by CollectDeviceInfo. ElementAt on the
        /// dictionaries depends on no entries being added or removed while collection runs; only
        /// values are changed meanwhile.
        /// </summary>
        private int portIdx = 0;
        private int adrIdx = 0;
        /// <summary>
        /// Port and address of the device whose info is being collected.
        /// </summary>
        private string port;
        private byte adr;
        /// <summary>
        /// Port read by the parameterless GetRxMsg; PD32 detection and the cyclic ping set it
        /// before parsing a reply.
        /// </summary>
        private string actualComPort = "";
        /// <summary>
        /// Ports opened by the current PD16 stage; 0 skips the stage's pings and goes on to PD32.
        /// </summary>
        private int pd16Ports;
        /// <summary>
        /// Keys of the form port:address for PD16 devices whose firmware read has been sent, so a
        /// device that did not answer is not asked again and PD16AppReqFw can finish.
        /// </summary>
        private HashSet<string> pd16FwRequested = new HashSet<string>();
        /// <summary>
        /// Index into pd32DetectionList of the pair being probed.
        /// </summary>
        private int p32DetectIdx;

        /// <summary>
        /// Life cycle of a row's child window: Closed means no form open, the ShowParameter states
        /// name the type of parameter panel open, and ShowBtl means a bootloader form is open.
        /// </summary>
        private enum DeviceFormState
        {
            NotConnected,
            Closed,
            ShowParameter,
            ShowParameterPD16,
            ShowParameterPD32,
            ShowBtl,
            Disabled
        }

        /// <summary>
        /// Per-row bookkeeping: which child form is open, whether the row offers parameter and
        /// firmware update access (which also chooses the cyclic ping type), and the port used to
        /// match the row against activeBtlComPorts.
        /// </summary>
        private class DeviceForms
        {
            public DeviceFormState formState;
            public bool paramAvailable;
            public bool btlAvailable;
            public string comPort;
            public Form_DevicePanel DeviceForm;
            public Form_DevicePanel_PD16 DeviceFormPD16;
            public Form_Bootloader DeviceBtlForm;
            public Form_DevicePanel_PD32 DeviceFormPD32;
        }
        /// <summary>
        /// Port names read from ComMgr.GetPortList at the start of a scan; the TALMERO stage tries
        /// to open each of them.
        /// </summary>
        private List<string> comList;

        /// <summary>
        /// Scan result for one port: the protocol found on it and a map from bus address to a
        /// packed value. PD16 and PD32 application devices hold ID * 1000000 plus firmware * 100
        /// once firmware is read; PD16 bootloaders hold 999000000, PD32 bootloaders uint.MaxValue
        /// and TALMERO devices 0. PD32 entries hold their device type until info collection
        /// replaces it.
        /// </summary>
        private class ComPortDevices
        {
            public PROTOCOL protocolType;
            public Dictionary<int, UInt32> devices = new Dictionary<int, UInt32>();
        }

        /// <summary>
        /// Scan result per port. Every listed port starts as UNDEFINED, ports that fail to open for
        /// TALMERO are removed, and ConnectEnd removes ports that found nothing, so after
        /// ConnectEnd every key has at least one device.
        /// </summary>
        Dictionary<string, ComPortDevices> ComDeviceList = new Dictionary<string, ComPortDevices>();
        /// <summary>
        /// Ports with an open bootloader form, listed once per such form. The cyclic ping skips
        /// rows on these ports and RefreshEnabledDeviceFormButtons keeps their buttons disabled.
        /// </summary>
        private List<string> activeBtlComPorts = new List<string>();

        /// <summary>
        /// Incoming messages per port, filled by ConnectionsRxHandler and emptied at the end of
        /// every tick.
        /// </summary>
        Dictionary<string, Queue<MsgData>> portRxMsg = new Dictionary<string, Queue<MsgData>>();

        //Internal Talker
        ComManager ComMgr = ComManager.Instance;

        //Device List
        private DeviceForms[] deviceForms = new DeviceForms[MAX_DEVICE_COUNT];
        /// <summary>
        /// One row per device registered during the scan, with columns ComPort, DeviceAddress,
        /// DeviceName and DeviceState. The row index is the index into deviceForms and all the
        /// arrays below, and the row buttons carry it in their Tag.
        /// </summary>
        DataTable deviceDataTable = new DataTable();
        /// <summary>
        /// Controls and tooltip text for each row, created in GenerateDeviceListPanel.
        /// </summary>
        private Label[] lblDeviceComPort = new Label[MAX_DEVICE_COUNT];
        private Label[] lblDeviceAddress = new Label[MAX_DEVICE_COUNT];
        private Label[] lblDeviceName = new Label[MAX_DEVICE_COUNT];
        private Button[] btnDeviceParameter = new Button[MAX_DEVICE_COUNT];
        private Button[] btnDeviceFwUpdate = new Button[MAX_DEVICE_COUNT];
        private ToolTip[] deviceToolTip = new ToolTip[MAX_DEVICE_COUNT];
        private string[] deviceInfo = new string[MAX_DEVICE_COUNT];




        /// <summary>
        /// Only builds the controls and sets the tick interval; settings, protocols and the first
        /// scan are set up when the form is shown.
        /// </summary>
        public Form_Connections()
        {
            InitializeComponent();
            DeviceListTimer.Interval = CONNECT_INTERVAL;
        }

        //Form Event Handles
        private void Form_Connections_Shown(object sender, EventArgs e)
        {
            //init settings
            MainForm = (Form_Main)MdiParent;

            settings = Settings.Instance;
            currentUserLevel = settings.UserLevel;

            devices = Devices.Instance;
            talmeroProtocol = new TalmeroProtocol();
            pd16Protocol = new PD16Protocol();
            pd32Protocol = new PD32Protocol();

            // Verbose logging switches on ComManager traffic logging before any port is opened by
            // the scan.
            if (settings.LogLevel == LOGLEVEL.VERBOSE)
                ComManager.Instance.LogCom(true, string.Empty); //string.Empty = only active com ports

            talmeroProtocol.SetComWriteHandler(ComManager.Instance.Write);
            pd16Protocol.SetComWriteHandler(ComManager.Instance.Write);
            pd32Protocol.SetComWriteHandler(ComManager.Instance.Write);

            System.Windows.Forms.FormWindowState winState;
            // Restores the stored position of the Connections window; an empty rectangle means
            // none was stored, and then the default start position is kept. The returned window
            // state is not applied.
            Rectangle bounds = settings.Bounds(WndType.Main, "Connections", out winState);
            if (bounds != Rectangle.Empty)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.DesktopBounds = bounds;
            }

            // Each checkbox Tag holds a PROTOCOL name. Setting Checked raises
            // checkBoxProt_CheckedChanged, which writes the same value back into the preset.
            foreach (CheckBox c in flowLayoutPanel_Protocols.Controls)
                c.Checked = settings.ProtocolPreset((PROTOCOL)Enum.Parse(typeof(PROTOCOL), (string)c.Tag)).active;
            // A hidden PD32 box still keeps its preset, so PD32 is scanned whenever that preset is
            // active.
            checkBoxProtPD32.Visible = settings.PD32Visible;

            // The first scan starts on the next timer tick.
            reloadDevices = true;
        }

        private void Form_Connections_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves position and state, then closes child forms, which also marks them for
            // reopening.
            settings.Bounds(WndType.Main, "Connections", DesktopBounds, WindowState);
            CloseAllDeviceForms();
            Log.Information("Form_Connections:Close:" + Text);
        }

        //State Machine Handler
        private void DeviceListTimer_Tick(object sender, EventArgs e)
        {
            DeviceListStateMachine();
        }


        private void ReloadDeviceListButton_Click(object sender, EventArgs e)
        {
            Log.Information("ReloadDeviceListButton_Click");
            // Only sets the flag; the scan starts on a later tick from Wait or by way of
            // CyclicPing, never in the middle of a running scan.
            reloadDevices = true;
        }

        private void button_Disconnect_Click(object sender, EventArgs e)
        {
            // Handled at the top of the next tick, whatever state the machine is in.
            disconnectDevices = true;
        }

        private void timerProgress_Tick(object sender, EventArgs e)
        {
            // One-shot: ShowProgressTick turns the indicator green and starts this timer; its
            // first tick restores the colour and stops it, so each ping gives a short flash.
            toolStripStatusLabelProgress.BackColor = SystemColors.Control;
            timerProgress.Stop();
        }

        /// <summary>
        /// Runs one step per timer tick: the global checks for a user level change and a disconnect
        /// request, then one case of the state switch, then the clearing of all receive queues.
        /// Because the queues are emptied at the end, a reply that the current state does not read
        /// during the tick is lost; wait states therefore drain or parse their queue each time they
        /// run.
        /// </summary>
        private void DeviceListStateMachine()
        {
            // A user level change triggers a rescan, because the PD32 address list and button
            // visibility both depend on the level.
            if (currentUserLevel != settings.UserLevel)
            {
                currentUserLevel = settings.UserLevel;
                reloadDevices = true;
            }

            //Disconnect
            if (disconnectDevices)
            {
                // Disconnect takes precedence over a pending reload and resets the machine from
                // any state.
                disconnectDevices = false;
                reloadDevices = false;

                progressBar_BusScan.Visible = false;

                CloseAllDeviceForms();
                ClearDeviceListPanel();

                ComMgr.ClearMaxTxRxLen();
                // All ports are closed and the device list emptied; the machine then stays in Wait
                // until a new reload request.
                ComMgr.CloseAllPorts();

                MainForm.SetStatusLabel("Disconnected");
                button_Disconnect.Enabled = false;
                State = StmState.Wait;
            }

            //---State Machine
            switch (State)
            {
                case StmState.Wait:

                    if (reloadDevices)
                    {
                        reloadDevices = false;

                        progressBar_BusScan.Visible = false;

                        button_Disconnect.Enabled = false;

                        // Open child forms are closed first, which marks them for reopening, and
                        // then all ports are closed so the new scan starts from free ports.
                        CloseAllDeviceForms();
                        ComMgr.ClearMaxTxRxLen();
                        ComMgr.CloseAllPorts();

                        // With no protocol active the request is dropped and the machine stays in
                        // Wait; the flag is already cleared, so the warning shows once per
                        // request.
                        if (!settings.ProtocolPreset(PROTOCOL.TALMERO).active && !settings.ProtocolPreset(PROTOCOL.PD16).active && !settings.ProtocolPreset(PROTOCOL.PD32).active)
                        {
                            TalmeroMessageBox.Show("No protocol selected", "Connections", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }

                        connectTime.Restart();

                        State = StmState.CheckOpenComPorts;
                    }
                    break;

                case StmState.CheckOpenComPorts:
                    // Arms a short delay before the port list is read, reusing MAX_DEVICE_COUNT
                    // (50) as the value.
                    Timeout.Set(MAX_DEVICE_COUNT);              //wait some time to close ports correctly
                    State = StmState.RefreshComPorts;
                    break;

                case StmState.RefreshComPorts:
                    // Runs once the delay from CheckOpenComPorts is over.
                    if (Timeout.TimeOver(true))
                    {
                        comList = ComMgr.GetPortList();

                        // Every result of the previous scan is dropped before the new port list is
                        // registered; the Devices registry is cleared too, so rows can only come
                        // from this scan.
                        ComDeviceList.Clear();
                        portRxMsg.Clear();
                        //clear last results
                        ClearDeviceListPanel();
                        devices.Clear();

                        // Each listed port starts as UNDEFINED with an empty device map and its
                        // own receive queue; ConnectionsRxHandler can only enqueue for ports
                        // registered here, since the dictionary indexer throws for an unknown key.
                        if (comList.Count() > 0)
                        {
                            foreach (string c in comList)
                            {
                                //ports in message engaging mode
                                ComDeviceList.Add(c, new ComPortDevices());
                                ComDeviceList[c].protocolType = PROTOCOL.UNDEFINED;
                                portRxMsg.Add(c, new Queue<MsgData>());
                            }

                            //
                            progressBar_BusScan.Visible = true;
                            // The progress maximum is the sum of the units each active protocol
                            // will add. Example with TALMERO 1..31, PD16 1..3 and no PD32: 10 + 10
                            // + 31 for TALMERO and 1 + 3 for PD16 give 55.
                            progressBar_BusScan.Step = 1;
                            progressBar_BusScan.Value = 0;
                            progressBar_BusScan.Maximum = 0;
                            progressBarTalmeroMax = 0;
                            progressBarTalmeroStep = 1;

                            if (settings.ProtocolPreset(PROTOCOL.TALMERO).active == true)
                            {
                                progressBar_BusScan.Maximum += PROGRESS_STEP_TALMERO_PING;     //supported
                                progressBar_BusScan.Maximum += PROGRESS_STEP_TALMERO_PING;     //bootloader
                                progressBarTalmeroMax = settings.ProtocolPreset(PROTOCOL.TALMERO).adrMax - settings.ProtocolPreset(PROTOCOL.TALMERO).adrMin + 1;
                                progressBar_BusScan.Maximum += progressBarTalmeroMax;          //found devices
                            }
                            if (settings.ProtocolPreset(PROTOCOL.PD16).active)
                            {
                                progressBar_BusScan.Maximum += 1;
                                progressBar_BusScan.Maximum += (settings.ProtocolPreset(PROTOCOL.PD16).adrMax - settings.ProtocolPreset(PROTOCOL.PD16).adrMin + 1);
                            }
                            if (settings.ProtocolPreset(PROTOCOL.PD32).active)
                            {
                                // One unit per PD32 address probed, counted once whatever the
                                // number of ports.
                                progressBar_BusScan.Maximum += pd32Protocol.GetDeviceAddressList(currentUserLevel).Count;
                            }

                            // The chain of CheckProtocol states starts here; each one skips to the
                            // next stage when its preset is off.
                            State = StmState.TalmeroCheckProtocol;
                        }
                        else
                        {
                            // No ports at all: warn and return to Wait.
                            progressBar_BusScan.Visible = false;
                            MainForm.SetStatusLabel("No com ports available");
                            TalmeroMessageBox.Show("No com ports found", "Connections", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            State = StmState.Wait;
                        }
                    }
                    break;

                case StmState.TalmeroCheckProtocol:
                    if (settings.ProtocolPreset(PROTOCOL.TALMERO).active)
                        State = StmState.TalmeroOpenPort;
                    else
                        State = StmState.PD16CheckProtocol;
                    break;

                case StmState.TalmeroOpenPort:

                    // Tries to open every listed port for TALMERO; ports that cannot be opened are
                    // dropped from both dictionaries so no later stage sends to them. The status
                    // text lists the opened ports, such as "Search: COM1, COM3", with the trailing
                    // separator cut off.
                    string comValids = "Search: ";
                    foreach (string c in comList)
                    {
                        Log.Debug("try open port: " + c);
                        if (ComMgr.ConnectPort(c, PROTOCOL.TALMERO, ConnectionsRxHandler))
                        {
                            comValids += c + ", ";
                        }
                        else
                        {
                            ComDeviceList.Remove(c);
                            portRxMsg.Remove(c);
                        }
                    }
                    if (comValids.EndsWith(", "))
                        comValids = comValids.Remove(comValids.Length - 2);

                    MainForm.SetStatusLabel(comValids);
                    lblInfo.Text = " search TALMERO devices...";
                    State = StmState.TalmeroAppSendPing;
                    break;

                case StmState.TalmeroAppSendPing:
                    //apply application ping
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        // One address ping is sent per port, and the wait state below collects
                        // every reply that arrives on that port.
                        talmeroProtocol.SendAddressPing(keyPair.Key);
                    }
                    // The wait grows with the highest TALMERO address: adrMax 31 gives 31 * 20 +
                    // 100 = 720, which the log prints as ms.
                    Timeout.Set(settings.ProtocolPreset(PROTOCOL.TALMERO).adrMax * 20 + 100);
                    progressBar_BusScan.Increment(PROGRESS_STEP_TALMERO_PING);
                    Log.Debug("set AppPingTimeout:{0}ms", Timeout.Get());
                    State = StmState.TalmeroAppWaitPing;
                    break;

                case StmState.TalmeroAppWaitPing:
                    //analyse application ping request
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        // Drains every queued reply on the port in this tick; only addresses
                        // inside the preset range count as devices and mark the port TALMERO, and
                        // each counted reply adds one to progressBarTalmeroStep.
                        while (portRxMsg[keyPair.Key].Count > 0)
                        {
                            byte talmeroAdr;
                            if (talmeroProtocol.RecvAdressPing(keyPair.Key, out talmeroAdr, GetRxMsg))
                            {
                                Log.Information(string.Format("AppPing Reply: {0} [{1}] {2}ms", keyPair.Key, talmeroAdr, Timeout.GetTime()));
                                if (talmeroAdr >= settings.ProtocolPreset(PROTOCOL.TALMERO).adrMin && talmeroAdr <= settings.ProtocolPreset(PROTOCOL.TALMERO).adrMax)
                                {
                                    progressBarTalmeroStep += 1;
                                    ComDeviceList[keyPair.Key].protocolType = PROTOCOL.TALMERO;
                                    ComDeviceList[keyPair.Key].devices.Add(talmeroAdr, 0);
                                }
                            }
                        }
                    }
                    // Moves to the bootloader ping only after the full wait, so late replies are
                    // still collected.
                    if (Timeout.TimeOver(false))
                    {
                        Timeout.Disable();
                        Log.Debug("ApplPing Timeout");
                        State = StmState.TalmeroBtlSendPing;
                    }
                    break;

                case StmState.TalmeroBtlSendPing:
                    lblInfo.Text = " search TALMERO BTL devices...";
                    Log.Information("TalmeroSendBtlPing");

                    //apply bootloader ping
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        // The bootloader ping goes to every remaining port, including ports that
                        // already answered the application ping.
                        talmeroProtocol.SendBtlPing(keyPair.Key);
                    }
                    // Fixed 250 wait for bootloader replies; unlike the application ping, their
                    // addresses are not checked against the preset range.
                    Timeout.Set(250);
                    progressBar_BusScan.Increment(PROGRESS_STEP_TALMERO_PING);
                    Log.Debug("set BtlPingTimeout:{0}", Timeout.Get());
                    State = StmState.TalmeroBtlWaitPing;
                    break;

                case StmState.TalmeroBtlWaitPing:
                    //analyse bootloader ping request
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        while (portRxMsg[keyPair.Key].Count > 0)
                        {
                            byte talmeroAdr;
                            if (talmeroProtocol.RecvBtlPing(keyPair.Key, out talmeroAdr, GetRxMsg))
                            {
                                Log.Information(string.Format("BtlPing Reply: {0} [{1}] {2}ms", keyPair.Key, talmeroAdr, Timeout.GetTime()));
                                progressBarTalmeroStep += 1;
                                ComDeviceList[keyPair.Key].protocolType = PROTOCOL.TALMERO;
                                ComDeviceList[keyPair.Key].devices.Add(talmeroAdr, 0);
                            }
                        }
                    }
                    if (Timeout.TimeOver(true))
                    {
                        Log.Debug("PingState.WaitForBtlAnswers Timeout");
                        State = StmState.TalmeroReleasePort;
                    }
                    break;

                case StmState.TalmeroReleasePort:
                    //release port if no TALMERO devices found
                    progressBarTalmeroStep = progressBarTalmeroMax / progressBarTalmeroStep;
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        // Ports where TALMERO found nothing are released so the PD16 and PD32
                        // stages can open them with their own protocol; their entries stay in
                        // ComDeviceList as UNDEFINED.
                        if (keyPair.Value.devices.Count == 0)
                        {
                            Log.Debug("no TALMERO devices found on " + keyPair.Key + " -> release port");
                            ComMgr.ReleasePort(keyPair.Key, ConnectionsRxHandler);
                        }
                    }
                    State = StmState.PD16CheckProtocol;
                    break;

                case StmState.PD16CheckProtocol:
                    if (settings.ProtocolPreset(PROTOCOL.PD16).active)
                        State = StmState.PD16BtlOpenPort;
                    else
                        State = StmState.PD32CheckProtocol;
                    break;

                case StmState.PD16BtlOpenPort:
                    lblInfo.Text = " search PD16 BTL devices...";
                    // Opens every port still without devices for PD16, passing 115200 as an extra
                    // argument that the application stage leaves out; the bootloader ping is sent
                    // only if at least one port opened.
                    pd16Ports = 0;

                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        if (keyPair.Value.devices.Count == 0)
                        {
                            Log.Debug("PD16 BTL ConnectPort " + keyPair.Key);
                            if (ComMgr.ConnectPort(keyPair.Key, PROTOCOL.PD16, ConnectionsRxHandler, 115200))
                                pd16Ports += 1;
                        }
                    }
                    if (pd16Ports > 0)
                        State = StmState.PD16BtlSendPing;
                    else
                        State = StmState.PD32CheckProtocol;
                    break;

                case StmState.PD16BtlSendPing:
                    //apply PD16 BTL Ping
                    Log.Debug("PD16 BTL Ping...");
                    // A single bootloader request to address 1 goes to each port that is still
                    // UNDEFINED.
                    progressBar_BusScan.Increment(1);
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        if (keyPair.Value.protocolType == PROTOCOL.UNDEFINED)
                        {
                            Log.Debug(string.Format("PD16 BTL Ping {0}:{1}", keyPair.Key, 1));
                            pd16Protocol.SendBtlCmd(keyPair.Key, 1, 1, new byte[0], 300);
                        }
                    }
                    Timeout.Set(200);
                    State = StmState.PD16BtlWaitPing;
                    break;

                case StmState.PD16BtlWaitPing:
                    //analyse PD16 BTL ping response
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        // One reply per port is read each tick. An OK reply makes the port a PD16
                        // bootloader with address 1 and the 999000000 marker, which
                        // CollectDeviceInfo later turns into the name "PD16 Bootloader".
                        if (keyPair.Value.protocolType == PROTOCOL.UNDEFINED || keyPair.Value.protocolType == PROTOCOL.PD16_485)
                        {
                            int recvResult = pd16Protocol.RecvBtlResponse(keyPair.Key, out dmy, ref asciiResp, GetRxMsg);
                            if (recvResult != (int)PD16Protocol.RECV_RESULT.NO_MSG &&
                                recvResult != (int)PD16Protocol.RECV_RESULT.TIMEOUT &&
                                recvResult == (int)PD16Protocol.RECV_RESULT.OK)
                            {
                                keyPair.Value.devices.Add(1, 999000000);
                                keyPair.Value.protocolType = PROTOCOL.PD16_BTL;
                                pd16BtlInfo = asciiResp;
                                Log.Information(string.Format("{0}[{1}] PD16 BTL {2}ms", keyPair.Key, 1, Timeout.GetTime()));
                            }
                        }
                    }
                    if (Timeout.TimeOver(false))
                    {
                        Log.Debug(string.Format("PD16 BTL Ping Timeout {0} {1}ms", busAdr, Timeout.GetTime()));
                        Timeout.Disable();
                        State = StmState.PD16BtlReleasePort;
                    }
                    break;
                case StmState.PD16BtlReleasePort:
                    //check PD16 port maybe empty
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        // Ports that gave no bootloader reply are released; the application stage
                        // opens them again right after, without the extra argument.
                        if (keyPair.Value.protocolType == PROTOCOL.UNDEFINED)
                        {
                            Log.Debug("PD16BtlReleasePort " + keyPair.Key);
                            ComMgr.ReleasePort(keyPair.Key, ConnectionsRxHandler);
                        }
                    }
                    State = StmState.PD16AppOpenPort;
                    break;


                case StmState.PD16AppOpenPort:
                    lblInfo.Text = " search PD16 devices...";
                    // Only ports still without devices are opened. busAdr starts at 0 and
                    // pd16FwRequested is emptied for the new sweep.
                    pd16Ports = 0;
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        //device list free
                        if (keyPair.Value.devices.Count == 0)
                        {
                            Log.Debug("PD16: open port: {0}", keyPair.Key);
                            if (ComMgr.ConnectPort(keyPair.Key, PROTOCOL.PD16, ConnectionsRxHandler))
                                pd16Ports += 1;
                        }
                    }
                    if (pd16Ports > 0)
                    {
                        busAdr = 0;
                        pd16FwRequested.Clear();
                        State = StmState.PD16AppReqDevId;
                    }
                    else
                        State = StmState.PD32CheckProtocol;
                    break;

                case StmState.PD16AppReqDevId:
                    //apply PD16 ping
                    Log.Debug(string.Format("PD16 ping {0}", busAdr));
                    // One address per cycle: parameter 1 is read from busAdr on every port that is
                    // UNDEFINED or PD16_485. A port whose reply set it to PD16_232 drops out of
                    // the sweep, so only the first device found on it is listed.
                    progressBar_BusScan.Increment(1);
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        if (keyPair.Value.protocolType == PROTOCOL.UNDEFINED || keyPair.Value.protocolType == PROTOCOL.PD16_485)
                        {
                            pd16Protocol.SendReadParaValue(keyPair.Key, busAdr, PD16Protocol.PD16.MODE_16BIT, 1, 200);
                        }
                    }
                    Timeout.Set(200);
                    State = StmState.PD16AppWaitDevId;
                    break;

                case StmState.PD16AppWaitDevId:
                    //analyse PD16 application ping response
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        if (keyPair.Value.protocolType == PROTOCOL.UNDEFINED || keyPair.Value.protocolType == PROTOCOL.PD16_485)
                        {
                            // A reply counts only if it is OK and answers parameter 1. Its value
                            // is stored as ID * 1000000 (ID 12 gives 12000000), and the protocol
                            // type in the reply becomes the port's type.
                            int recvResult = pd16Protocol.ParsePD16Response(keyPair.Key, out pd16Resp, GetRxMsg);
                            if (recvResult != (int)PD16Protocol.RECV_RESULT.NO_MSG &&
                                recvResult != (int)PD16Protocol.RECV_RESULT.TIMEOUT &&
                                (recvResult == (int)PD16Protocol.RECV_RESULT.OK && pd16Resp.parAdr == 1))
                            {
                                Log.Information(string.Format("{0}[{1}] PD16 ID {2} {3}ms", keyPair.Key, busAdr, pd16Resp.parValue, Timeout.GetTime()));
                                keyPair.Value.devices.Add(busAdr, pd16Resp.parValue * 1000000);
                                Log.Information(string.Format("AKF-Value: {0} ", keyPair.Value.devices[busAdr]));
                                keyPair.Value.protocolType = (PROTOCOL)pd16Resp.protocolType;
                            }
                        }
                    }
                    // After each 200 wait the sweep moves on: address 0 first, then adrMin up to
                    // adrMax. Example with range 1..3: addresses 0, 1, 2 and 3 are pinged, then
                    // the firmware reads start.
                    if (Timeout.TimeOver(false))
                    {
                        Log.Debug(string.Format("PD16 Ping Timeout {0} {1}ms", busAdr, Timeout.GetTime()));
                        Timeout.Disable();

                        if (busAdr == 0)
                            busAdr = (byte)settings.ProtocolPreset(PROTOCOL.PD16).adrMin;
                        else
                            busAdr++;

                        if (busAdr <= settings.ProtocolPreset(PROTOCOL.PD16).adrMax)
                            State = StmState.PD16AppReqDevId;
                        else
                            State = StmState.PD16AppReqFw;
                    }
                    break;

                // Sends at most one firmware request per cycle. A value divisible by 1000000 marks
                // a device whose firmware is still missing, and pd16FwRequested.Add returns false
                // for a pair already asked, so each device is asked once even if it never
                // answered. When no device is left, the port release follows.
                case StmState.PD16AppReqFw:
                    //try to identify detected devices
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        // Once a request has been sent, the outer loop stops as well.
                        if (State != StmState.PD16AppReqFw)
                            break;  //stop modification

                        if ((keyPair.Value.protocolType == PROTOCOL.PD16_232) || (keyPair.Value.protocolType == PROTOCOL.PD16_485))
                        {
                            foreach (KeyValuePair<int, UInt32> keyPair2 in keyPair.Value.devices)
                            {
                                //firmware not read yet
                                if (keyPair2.Value % 1000000 == 0 && pd16FwRequested.Add(keyPair.Key + ":" + keyPair2.Key))
                                {
                                    busAdr = (byte)keyPair2.Key;
                                    pd16Protocol.SendReadParaValue(keyPair.Key, busAdr, PD16Protocol.PD16.MODE_16BIT, 2, 200);
                                    Timeout.Set(200);
                                    State = StmState.PD16AppWaitFw;
                                    break;
                                }
                            }
                        }
                    }
                    if (State == StmState.PD16AppReqFw)
                        State = StmState.PD16AppReleasePort;
                    break;

                case StmState.PD16AppWaitFw:
                    //wait for  response
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        // Reads the reply of busAdr, the device asked in PD16AppReqFw.
                        if (keyPair.Value.protocolType == PROTOCOL.PD16_232 || (keyPair.Value.protocolType == PROTOCOL.PD16_485))
                        {
                            int recvResult = pd16Protocol.ParsePD16Response(keyPair.Key, out pd16Resp, GetRxMsg);
                            if (recvResult != (int)PD16Protocol.RECV_RESULT.NO_MSG &&
                                recvResult != (int)PD16Protocol.RECV_RESULT.TIMEOUT &&
                                (recvResult == (int)PD16Protocol.RECV_RESULT.OK && pd16Resp.parAdr == 2))
                            {
                                Log.Information(string.Format("{0}[{1}] PD16 FW {2} {3}ms", keyPair.Key, busAdr, pd16Resp.parValue, Timeout.GetTime()));
                                // Keeps the ID digits and puts the firmware value in the hundreds:
                                // 12000000 / 100000 * 100000 = 12000000, plus firmware 345 * 100
                                // gives 12034500, which is no longer divisible by 1000000. A
                                // firmware value that is a multiple of 10000 keeps it divisible,
                                // and then only pd16FwRequested prevents a second request.
                                keyPair.Value.devices[busAdr] /= 100000;
                                keyPair.Value.devices[busAdr] *= 100000;
                                keyPair.Value.devices[busAdr] += pd16Resp.parValue * 100;
                                Log.Information(string.Format("AKF-Value: {0} ", keyPair.Value.devices[busAdr]));
                            }
                        }
                    }
                    // Answered or not, the state returns to PD16AppReqFw after the full wait to
                    // pick the next device.
                    if (Timeout.TimeOver(true))
                    {
                        Log.Debug("PD16 WaitFw Timeout");
                        State = StmState.PD16AppReqFw;
                    }
                    break;

                // Ports on which neither PD16 stage found anything are released so PD32 can open
                // them.
                case StmState.PD16AppReleasePort:
                    //release empty PD16 port
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        //port empty --> release
                        if (keyPair.Value.devices.Count == 0)
                        {
                            Log.Debug("no PD16 devices found on " + keyPair.Key + " -> release port");
                            ComMgr.ReleasePort(keyPair.Key, ConnectionsRxHandler);
                        }
                    }
                    State = StmState.PD32CheckProtocol;
                    break;

                case StmState.PD32CheckProtocol:
                    if (settings.ProtocolPreset(PROTOCOL.PD32).active)
                        State = StmState.PD32OpenPort;
                    else
                        State = StmState.ConnectEnd;
                    break;

                // Opens every port still without devices for PD32 and queues one detection entry
                // per address for it; a port that fails to open adds no entries.
                case StmState.PD32OpenPort:
                    lblInfo.Text = " search PD32 devices...";
                    pd32DetectionList.Clear();

                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        //device list free
                        if (keyPair.Value.devices.Count == 0)
                        {
                            Log.Debug("PD32: open port: {0}", keyPair.Key);
                            if (ComMgr.ConnectPort(keyPair.Key, PROTOCOL.PD32, ConnectionsRxHandler))
                            {
                                foreach (byte a in pd32Protocol.GetDeviceAddressList(currentUserLevel))
                                    pd32DetectionList.Add(new P32Detection(keyPair.Key, a));
                            }
                        }
                    }

                    if (pd32DetectionList.Count > 0)
                        State = StmState.PD32DetectInit;
                    else
                        State = StmState.ConnectEnd;
                    break;

                // Also the re-entry point after a device received an address, so the whole list is
                // probed again from its first entry.
                case StmState.PD32DetectInit:
                    p32DeviceCount = 0;
                    p32DetectIdx = 0;
                    State = StmState.PD32DetectDevice;
                    break;

                case StmState.PD32DetectDevice:
                    // actualComPort is set to the probed port, which is what the parameterless
                    // GetRxMsg reads from.
                    actualComPort = pd32DetectionList[p32DetectIdx].comPort;
                    busAdr = pd32DetectionList[p32DetectIdx].busAdr;
                    Log.Debug(string.Format("PD32 detect device {0}:{1}", actualComPort, busAdr));
                    progressBar_BusScan.Increment(1);
                    pd32Protocol.SendDetectDevice(actualComPort, busAdr, 200);
                    Timeout.Set(200);
                    State = StmState.PD32WaitDetectDevice;
                    break;

                case StmState.PD32WaitDetectDevice:
                    // An OK reply at address 0 comes from a device without an address and leads to
                    // address setup; at any other address the port becomes PD32 and the image
                    // header is read next. Other results that are neither NO_MSG nor TIMEOUT keep
                    // the state waiting, and it moves on only after the 200 wait.
                    int result = pd32Protocol.ParseConfigResponse(actualComPort, busAdr, ref pd32DeviceData, GetRxMsg);
                    if (result != (int)PD32Protocol.RECV_RESULT.NO_MSG &&
                        result != (int)PD32Protocol.RECV_RESULT.TIMEOUT)
                    {
                        if (result == (int)PD32Protocol.RECV_RESULT.OK)
                        {
                            if (busAdr == 0)
                            {
                                State = StmState.PD32CfgAdrSet;
                                break;
                            }

                            p32DeviceCount++;
                            ComDeviceList[actualComPort].protocolType = PROTOCOL.PD32;
                            State = StmState.PD32GetImgHeader;
                            break;
                        }
                    }
                    else
                    {
                        if (Timeout.TimeOver(false))
                        {
                            Log.Debug(string.Format("PD32 Ping Timeout {0} {1}ms", busAdr, Timeout.GetTime()));
                            Timeout.Disable();
                            State = StmState.PD32DetectNext;
                        }
                    }
                    break;

                case StmState.PD32CfgAdrSet:
                    // SetDeviceAdr works from the data of the reply at address 0; the
                    // acknowledgement is then parsed for the port and address held in
                    // pd32DeviceData.
                    pd32Protocol.SetDeviceAdr(ref pd32DeviceData);
                    Timeout.Set(200);
                    State = StmState.PD32CfgAdrAck;
                    break;

                case StmState.PD32CfgAdrAck:
                    int ret = pd32Protocol.ParseConfigResponse(pd32DeviceData.comPort, pd32DeviceData.busAdr, ref pd32DeviceData, GetRxMsg);
                    if (ret != (int)PD32Protocol.RECV_RESULT.NO_MSG &&
                        ret != (int)PD32Protocol.RECV_RESULT.TIMEOUT)
                    {
                        // On an OK acknowledgement detection starts over so the device is found at
                        // its new address; any other non-empty result keeps waiting.
                        if (ret == (int)PD32Protocol.RECV_RESULT.OK)
                            State = StmState.PD32DetectInit;
                        break;
                    }
                    else
                    {
                        if (Timeout.TimeOver(false))
                        {
                            Log.Debug(string.Format("PD32 Ping Timeout {0} {1}ms", busAdr, Timeout.GetTime()));
                            Timeout.Disable();
                            State = StmState.PD32DetectNext;
                        }
                    }
                    break;

                case StmState.PD32GetImgHeader:
                    progressBar_BusScan.Increment(1);
                    Log.Information(string.Format("PD32 ImgHdr : {0},{1}", actualComPort, busAdr));
                    pd32Protocol.SendGetImgHeader(actualComPort, busAdr);
                    Timeout.Set(200);
                    State = StmState.PD32GetImgHeaderResponse;
                    break;

                case StmState.PD32GetImgHeaderResponse:
                    int ret2 = pd32Protocol.ParseConfigResponse(actualComPort, busAdr, ref pd32DeviceData, GetRxMsg);
                    // On OK the address enters the port map only if it is new, so a device found
                    // again after a detection restart keeps one entry. The device is registered
                    // with its name, services and type, the image header becomes its info, and the
                    // ID is parsed from the header's "ID" entry; a missing key or non-numeric text
                    // throws.
                    if (ret2 != (int)PD32Protocol.RECV_RESULT.NO_MSG)
                    {
                        if (ret2 == (int)PD32Protocol.RECV_RESULT.OK)
                        {
                            if (!ComDeviceList[actualComPort].devices.ContainsKey(busAdr))
                            {
                                ComDeviceList[actualComPort].devices.Add(busAdr, (byte)pd32DeviceData.deviceType);
                            }
                            devices.AddDevice(actualComPort, busAdr, PROTOCOL.PD32, pd32DeviceData.name, pd32DeviceData.services, 0, pd32DeviceData.deviceType);
                            devices.AddInfo(actualComPort, busAdr, pd32DeviceData.imgHeader);
                            devices.SetPd32ID(actualComPort, busAdr, UInt32.Parse(pd32DeviceData.imgHeaderDict["ID"]));
                            State = StmState.PD32DetectNext;
                            break;
                        }
                        // A receive error closes the whole form.
                        if (ret2 == (int)PD32Protocol.RECV_RESULT.ERROR)
                        {
                            Log.Error(string.Format("RxError:  {0},{1}", port, adr));
                            Close();
                            break;
                        }
                    }
                    else
                    {
                        if (Timeout.TimeOver(false))
                        {
                            Log.Debug(string.Format("PD32 Detect Timeout {0} {1}ms", busAdr, Timeout.GetTime()));
                            Timeout.Disable();
                            State = StmState.PD32DetectNext;
                        }
                    }
                    break;

                case StmState.PD32DetectNext:
                    // Advances through pd32DetectionList until every pair has been probed.
                    p32DetectIdx++;
                    if (p32DetectIdx < pd32DetectionList.Count)
                    {
                        State = StmState.PD32DetectDevice;
                        break;
                    }

                    State = StmState.PD32ReleasePorts;
                    break;

                // Same release rule as the other stages: ports still without devices are given
                // back.
                case StmState.PD32ReleasePorts:
                    //release PD32 port if no devices found
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        //port empty --> release
                        if (keyPair.Value.devices.Count == 0)
                        {
                            Log.Debug("no PD32 devices found on " + keyPair.Key + " -> release port");
                            ComMgr.ReleasePort(keyPair.Key, ConnectionsRxHandler);
                        }
                    }

                    State = StmState.ConnectEnd;
                    break;

                case StmState.ConnectEnd:
                    lblInfo.Text = "";

                    // Empty ports are gathered first and removed afterwards, because removing from
                    // a Dictionary while enumerating it throws InvalidOperationException.
                    List<string> emptyPoarts = new List<string>();

                    //remove empty ports
                    foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                    {
                        if (keyPair.Value.devices.Count == 0)
                            emptyPoarts.Add(keyPair.Key);
                    }
                    foreach (string s in emptyPoarts)
                    {
                        Log.Debug("No devices found on " + s + " -> close port");
                        ComDeviceList.Remove(s);
                    }

                    //show devices list for logging
                    ShowComDevices();

                    Log.Debug(string.Format("ConnectTime = {0}ms", connectTime.ElapsedMilliseconds));
                    connectTime.Stop();

                    //show results in status bar
                    string deviceInfoText = "No devices found";
                    string blockedInfo = string.Empty;
                    // Ports held by another process are appended as " (COM4,COM5 blocked by other
                    // process)" to the status line and, when nothing was found, to the warning.
                    List<string> deniedPorts = ComManager.Instance.GetBlockedPorts();
                    if (deniedPorts.Count > 0)
                    {
                        blockedInfo += " (";
                        foreach (string deniedPort in deniedPorts)
                        {
                            blockedInfo += deniedPort + ",";
                        }
                        if (blockedInfo.EndsWith(","))
                            blockedInfo = blockedInfo.Remove(blockedInfo.Length - 1);
                        blockedInfo += " blocked by other process)";
                    }
                    // With at least one port left, info collection starts at the first port and
                    // device and Disconnect is enabled; otherwise the machine returns to Wait and
                    // warns.
                    if (ComDeviceList.Count() > 0)
                    {
                        deviceInfoText = "Connected: ";
                        foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
                        {
                            deviceInfoText += keyPair.Key + ", ";
                        }
                        if (deviceInfoText.EndsWith(", "))
                            deviceInfoText = deviceInfoText.Remove(deviceInfoText.Length - 2);

                        portIdx = 0;
                        adrIdx = 0;
                        button_Disconnect.Enabled = true;
                        State = StmState.CollectDeviceInfo;
                    }
                    else
                    {
                        State = StmState.Wait;
                        lblInfo.Text = "";
                        progressBar_BusScan.Visible = false;
                        string mm = deviceInfoText;
                        if (!string.IsNullOrEmpty(blockedInfo))
                            mm += "\r\n" + blockedInfo;
                        TalmeroMessageBox.Show(mm, "Connections", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    MainForm.SetStatusLabel(deviceInfoText + blockedInfo);
                    break;

                case StmState.CollectDeviceInfo:
                    // Walks ports by portIdx and devices by adrIdx, handing each device to its
                    // protocol's info states, which increment adrIdx and come back here. The break
                    // inside a branch leaves the while loop with the new state set. A port whose
                    // devices are done, or whose protocol has no branch, moves portIdx on and
                    // resets adrIdx; PD16 bootloaders need no bus traffic and are registered
                    // inline in the same tick.
                    while (portIdx < ComDeviceList.Count)
                    {
                        port = ComDeviceList.ElementAt(portIdx).Key;

                        if (ComDeviceList.ElementAt(portIdx).Value.protocolType == PROTOCOL.TALMERO)
                        {
                            if (adrIdx < ComDeviceList[port].devices.Count)
                            {
                                State = StmState.TalmeroDeviceInfoNameRequest;
                                break;
                            }
                        }
                        else if ((ComDeviceList.ElementAt(portIdx).Value.protocolType == PROTOCOL.PD16_232) ||
                             (ComDeviceList.ElementAt(portIdx).Value.protocolType == PROTOCOL.PD16_485))
                        {
                            if (adrIdx < ComDeviceList[port].devices.Count)
                            {
                                State = StmState.PD16CheckAKF;
                                break;
                            }
                        }
                        else if (ComDeviceList.ElementAt(portIdx).Value.protocolType == PROTOCOL.PD16_BTL)
                        {
                            if (adrIdx < ComDeviceList[port].devices.Count)     //btl has only one address = 1
                            {
                                string protVer;
                                // The 999000000 marker from the bootloader ping becomes the name;
                                // any other value is shown as ten digits, for example 12034500 as
                                // "0012034500".
                                if (ComDeviceList[port].devices.ElementAt(adrIdx).Value == 999000000)
                                    protVer = "PD16 Bootloader";
                                else
                                    protVer = ComDeviceList[port].devices.ElementAt(adrIdx).Value.ToString("D10");
                                devices.AddDevice(port, (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key, ComDeviceList[port].protocolType, protVer, 0, ComDeviceList[port].devices.ElementAt(adrIdx).Value, PD32Protocol.DEVICE_TYPE.DEV_TYPE_UNUSED);
                                devices.AddInfo(port, (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key, "Mode: " + ComDeviceList[port].protocolType.ToString() + "\nBTL: " + pd16BtlInfo + "\n");
                                adrIdx++;
                            }
                        }
                        else if (ComDeviceList.ElementAt(portIdx).Value.protocolType == PROTOCOL.PD32)
                        {
                            if (adrIdx < ComDeviceList[port].devices.Count)
                            {
                                State = StmState.PD32ReqDevId;
                                break;
                            }
                        }

                        portIdx++;
                        adrIdx = 0;
                    }

                    if (portIdx >= ComDeviceList.Count)
                        State = StmState.GenerateDeviceList;
                    break;

                case StmState.PD16CheckAKF:
                    Log.Debug(string.Format("Check-AKF: port[{0}]", portIdx));
                    // The AKF lookup is built from the packed value. If it opens, its device name
                    // is used; otherwise the name is the value in ten digits, which starts with
                    // "0" for any value below 1000000000 and makes GenerateDeviceListPanel disable
                    // the Parameter button.
                    PD16AKF pd16Akf = new PD16AKF(ComDeviceList[port].devices.ElementAt(adrIdx).Value);
                    string akfInfo = "";

                    akfInfo += "Mode: " + ComDeviceList[port].protocolType.ToString() + "\n";

                    if (pd16Akf.Open(0))
                    {
                        devices.AddDevice(port, (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key, ComDeviceList[port].protocolType, pd16Akf.DeviceName, 0, ComDeviceList[port].devices.ElementAt(adrIdx).Value, PD32Protocol.DEVICE_TYPE.DEV_TYPE_UNUSED);
                        akfInfo += "AKF: " + pd16Akf.AkfFile + "\n";
                        devices.AddInfo(port, (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key, akfInfo);
                    }
                    else
                    {
                        devices.AddDevice(port, (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key, ComDeviceList[port].protocolType, ComDeviceList[port].devices.ElementAt(adrIdx).Value.ToString("D10"), 0, ComDeviceList[port].devices.ElementAt(adrIdx).Value, PD32Protocol.DEVICE_TYPE.DEV_TYPE_UNUSED);
                        akfInfo += "AKF: no AKF file found\n";
                        devices.AddInfo(port, (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key, akfInfo);
                    }

                    adrIdx++;
                    State = StmState.CollectDeviceInfo;
                    break;

                case StmState.TalmeroDeviceInfoNameRequest:
                    // Address of the current TALMERO device; the name request gets 500 to be
                    // answered in the next state.
                    adr = (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key;

                    lblInfo.Text = " read device info...";
                    progressBar_BusScan.Increment(progressBarTalmeroStep);
                    talmeroProtocol.SendReadDeviceInfo_Name(port, adr);
                    cycPingTime.Set(500);
                    State = StmState.TalmeroDeviceInfoNameResponse;
                    break;

                case StmState.TalmeroDeviceInfoNameResponse:
                    string devInfo;
                    byte devState;

                    // Result 1 registers the device with its name and state, -1 closes the form,
                    // and 0 keeps waiting until the timer runs out. After a name timeout the
                    // device is never registered, so GenerateDeviceListPanel leaves it out,
                    // although its key-value info is still requested.
                    int infoResult = talmeroProtocol.ReadDeviceInfo(port, adr, out devState, out devInfo, GetRxMsg);
                    switch (infoResult)
                    {
                        case 1:
                            Log.Information(string.Format("TALMERO Info: {0},{1},{2}", port, adr, devInfo));
                            devices.AddDevice(port, adr, PROTOCOL.TALMERO, devInfo, devState, 0, PD32Protocol.DEVICE_TYPE.DEV_TYPE_UNUSED);
                            State = StmState.TalmeroDeviceKeyValueRequest;
                            break;
                        case -1:
                            Log.Error(string.Format("RxError:  {0},{1}", port, adr));
                            Close();
                            break;
                        case 0:
                            if (cycPingTime.TimeOver(true))
                            {
                                Log.Error(string.Format("TimeOut:  {0},{1}", port, adr));
                                State = StmState.TalmeroDeviceKeyValueRequest;
                            }
                            break;
                    }
                    break;

                case StmState.TalmeroDeviceKeyValueRequest:
                    talmeroProtocol.SendReadDeviceInfo_Key_Value(port, adr);
                    cycPingTime.Set(500);
                    State = StmState.TalmeroDeviceKeyValueResponse;
                    break;

                case StmState.TalmeroDeviceKeyValueResponse:
                    infoResult = talmeroProtocol.ReadDeviceInfo(port, adr, out devState, out devInfo, GetRxMsg);
                    switch (infoResult)
                    {
                        // Result 3 sends the key-value request again, repeating until 1 or a
                        // timeout; on 1 the semicolon-separated entries become one line each in
                        // the device info.
                        case 3:
                            State = StmState.TalmeroDeviceKeyValueRequest;
                            break;
                        case 1:
                            Log.Information(string.Format("TALMERO Key : {0},{1}", port, adr));
                            devInfo = devInfo.Replace(";", "\n");
                            devices.AddInfo(port, adr, devInfo);
                            //next device
                            adrIdx++;
                            State = StmState.CollectDeviceInfo;
                            break;
                        case -1:
                            Log.Error(string.Format("RxError:  {0},{1}", port, adr));
                            Close();
                            break;
                        case 0:
                            if (cycPingTime.TimeOver(true))
                            {
                                Log.Error(string.Format("TimeOut:  {0},{1}", port, adr));
                                //next device
                                adrIdx++;
                                State = StmState.CollectDeviceInfo;
                            }
                            break;
                    }
                    break;

                case StmState.PD32ReqDevId:
                    // Reads parameter 0 of the PD32 device, answered in the next state within 500.
                    adr = (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key;

                    lblInfo.Text = " read device info...";
                    pd32Protocol.SendReadParaValue(port, adr, 0, 0);
                    cycPingTime.Set(500);
                    State = StmState.PD32WaitDevId;
                    break;

                case StmState.PD32WaitDevId:
                    int scanResult = pd32Protocol.ReceiveParameter(port, adr, ref p32ParaData, GetRxMsg);
                    switch (scanResult)
                    {
                        case (int)PD32Protocol.RECV_RESULT.OK:
                            // A value equal to the constant named in the comment marks a
                            // bootloader: the registry ID and the packed value both become
                            // uint.MaxValue and the firmware read is skipped. Otherwise the value
                            // is stored as ID * 1000000, so 7 gives 7000000.
                            if (p32ParaData.value == 3135156222)      //BTL_DEVICE_ID
                            {
                                devices.SetPd32ID(port, adr, uint.MaxValue);
                                ComDeviceList[port].devices[adr] = uint.MaxValue;
                                State = StmState.PD32LoadMCG;
                            }
                            else
                            {
                                devices.SetPd32ID(port, adr, p32ParaData.value);
                                ComDeviceList[port].devices[adr] = p32ParaData.value * 1000000;
                                State = StmState.PD32ReqFw;
                            }
                            break;
                        case (int)PD32Protocol.RECV_RESULT.ERROR:
                            Log.Error(string.Format("RxError:  {0},{1}", port, adr));
                            Close();
                            break;
                        case (int)PD32Protocol.RECV_RESULT.NO_MSG:
                            // A timeout skips the firmware read and the MCG lookup for this device
                            // and goes on to the next one.
                            if (cycPingTime.TimeOver(true))
                            {
                                Log.Error(string.Format("TimeOut:  {0},{1}", port, adr));
                                State = StmState.PD32InfoCollectEnd;
                            }
                            break;
                    }
                    break;

                case StmState.PD32ReqFw:
                    pd32Protocol.SendReadParaValue(port, adr, 0, 1);
                    cycPingTime.Set(500);
                    State = StmState.PD32AppWaitFw;
                    break;

                case StmState.PD32AppWaitFw:
                    scanResult = pd32Protocol.ReceiveParameter(port, adr, ref p32ParaData, GetRxMsg);
                    switch (scanResult)
                    {
                        case (int)PD32Protocol.RECV_RESULT.OK:
                            // Adds firmware * 100 to the packed value: 7000000 with firmware 210
                            // gives 7021000.
                            ComDeviceList[port].devices[adr] += p32ParaData.value * 100;
                            State = StmState.PD32LoadMCG;
                            break;
                        case (int)PD32Protocol.RECV_RESULT.ERROR:
                            Log.Error(string.Format("RxError:  {0},{1}", port, adr));
                            Close();
                            break;
                        case (int)PD32Protocol.RECV_RESULT.NO_MSG:
                            if (cycPingTime.TimeOver(true))
                            {
                                Log.Error(string.Format("TimeOut:  {0},{1}", port, adr));
                                State = StmState.PD32InfoCollectEnd;
                            }
                            break;
                    }
                    break;

                case StmState.PD32LoadMCG:
                    Log.Debug(string.Format("Check-MCG: port[{0}]", portIdx));
                    string mcgInfo = "";
                    // The uint.MaxValue marker of a PD32 bootloader gets a fixed text; other
                    // devices get either the MCG file that PD32MCG opens for the packed value or
                    // the message it returns.
                    UInt32 idFw = ComDeviceList[port].devices.ElementAt(adrIdx).Value;
                    if (idFw == uint.MaxValue)
                    {
                        mcgInfo += "MCG: no mcg usage \n";
                        devices.AddInfo(port, (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key, mcgInfo);
                    }
                    else
                    {
                        PD32MCG pd32MCG = new PD32MCG(idFw);
                        string message;
                        if (pd32MCG.Open(0, out message))
                        {
                            mcgInfo += "MCG: " + pd32MCG.McgFile + "\n";
                            devices.AddInfo(port, (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key, mcgInfo);
                        }
                        else
                        {
                            mcgInfo += message + "\n";
                            devices.AddInfo(port, (byte)ComDeviceList[port].devices.ElementAt(adrIdx).Key, mcgInfo);
                        }
                    }

                    State = StmState.PD32InfoCollectEnd;
                    break;

                case StmState.PD32InfoCollectEnd:
                    //nexte device
                    adrIdx++;
                    State = StmState.CollectDeviceInfo;
                    break;

                case StmState.GenerateDeviceList:
                    // The bar is shown as full whatever count the steps reached.
                    progressBar_BusScan.Value = progressBar_BusScan.Maximum;
                    lblInfo.Text = "update device list...";
                    // Rows are built before forms are reopened, because ReOpenDeviceForms reads
                    // the table rows and the Enabled state of the Parameter buttons.
                    GenerateDeviceListPanel();
                    ReOpenDeviceForms();
                    lblInfo.Text = "";

                    //switch to cyclic ping
                    cycPingState = CycPingState.Start;
                    progressBar_BusScan.Visible = false;
                    State = StmState.CyclicPing;
                    break;

                case StmState.CyclicPing:
                    // A reload request leaves cyclic pinging; Wait then starts the scan on the
                    // following tick.
                    if (reloadDevices)
                    {
                        State = StmState.Wait;
                        break;
                    }

                    switch (cycPingState)
                    {
                        case CycPingState.Start:
                            cycPingIdx = 0;
                            cycPingState = CycPingState.Idle;
                            break;
                        case CycPingState.Idle:
                            cycPingTime.Set(CYCLIC_PING_DELAY);
                            cycPingState = CycPingState.SendPing;
                            break;

                        case CycPingState.SendPing:
                            // Each round pings one row per pause, in row order. Rows whose slot is
                            // not Closed, because a child form is open, are passed over without a
                            // ping.
                            if (cycPingTime.TimeOver(true))
                            {
                                if (deviceForms[cycPingIdx].formState == DeviceFormState.Closed)
                                {
                                    cycPingPort = (string)deviceDataTable.Rows[cycPingIdx][0];
                                    cycPingProtocol = ComDeviceList[cycPingPort].protocolType;
                                    cycPingAdr = Convert.ToByte(deviceDataTable.Rows[cycPingIdx][1]);
                                    actualPingAdr = cycPingAdr;
                                    // A port missing from ComMgr's current port list is treated as
                                    // gone: its label is struck out, both buttons are disabled and
                                    // the device is marked disconnected, without sending anything.
                                    if (ComMgr.GetPortList().Contains(cycPingPort))
                                    {
                                        ShowProgressTick();

                                        // The ping type follows what the row offers: an
                                        // application ping when parameters are available,
                                        // otherwise a bootloader ping; PD16_485 uses the same
                                        // parameter read either way. A row offering neither sends
                                        // nothing and simply waits out the time.
                                        if (deviceForms[cycPingIdx].paramAvailable)
                                        {
                                            switch (cycPingProtocol)
                                            {
                                                case PROTOCOL.TALMERO:
                                                    talmeroProtocol.SendAddressPing(cycPingPort, cycPingAdr);
                                                    break;
                                                case PROTOCOL.PD16_232:
                                                case PROTOCOL.PD16_485:
                                                    pd16Protocol.SendReadParaValue(cycPingPort, cycPingAdr, PD16Protocol.PD16.MODE_16BIT, 1, 300);
                                                    break;
                                                case PROTOCOL.PD32:
                                                    pd32Protocol.SendCheckDevice(cycPingPort, cycPingAdr);
                                                    break;
                                            }
                                        }
                                        else if (deviceForms[cycPingIdx].btlAvailable)
                                        {
                                            switch (cycPingProtocol)
                                            {
                                                case PROTOCOL.TALMERO:
                                                    talmeroProtocol.SendBtlPing(cycPingPort, cycPingAdr);
                                                    break;
                                                case PROTOCOL.PD16_485:
                                                    pd16Protocol.SendReadParaValue(cycPingPort, cycPingAdr, PD16Protocol.PD16.MODE_16BIT, 1, 300);
                                                    break;
                                                case PROTOCOL.PD16_BTL:
                                                    pd16Protocol.SendBtlCmd(cycPingPort, 1, 1, new byte[0], 300);
                                                    break;
                                                case PROTOCOL.PD32:
                                                    pd32Protocol.SendCheckDevice(cycPingPort, cycPingAdr);
                                                    break;
                                            }
                                        }
                                        // The reply wait is derived from the TALMERO preset for
                                        // every protocol: adrMax 31 gives 31 * 20 + 10 = 630.
                                        cycPingTime.Set(settings.ProtocolPreset(PROTOCOL.TALMERO).adrMax * 20 + 10);
                                        cycPingState = CycPingState.WaitResponse;
                                    }
                                    else
                                    {
                                        ShowProgressTick();

                                        lblDeviceComPort[cycPingIdx].Font = new Font(SystemFonts.DefaultFont, FontStyle.Strikeout);
                                        btnDeviceParameter[cycPingIdx].Enabled = false;
                                        btnDeviceFwUpdate[cycPingIdx].Enabled = false;
                                        devices.Connected(cycPingPort, cycPingAdr, false);
                                        toolStripStatusLabel.Text = "[" + cycPingPort + "] Disconnected";
                                        cycPingTimeoutCnt++;
                                        cycPingState = CycPingState.Next;
                                    }
                                }
                                else
                                    cycPingState = CycPingState.Next;
                            }
                            break;

                        case CycPingState.WaitResponse:
                            actualComPort = cycPingPort;

                            // Drains the port's queue in this tick. A reply that parses OK sets
                            // the label font back to regular, restores the row's own button
                            // availability unless a bootloader holds the port, and marks the
                            // device connected; this also re-enables buttons disabled by an
                            // earlier timeout or by a panel closed for timeout.
                            while (portRxMsg[actualComPort].Count > 0)
                            {
                                bool recvStatus = false;
                                switch (cycPingProtocol)
                                {
                                    case PROTOCOL.TALMERO:
                                        if (deviceForms[cycPingIdx].paramAvailable)
                                            recvStatus = talmeroProtocol.RecvAdressPing(actualComPort, out cycPingAdr, GetRxMsg);
                                        else if (deviceForms[cycPingIdx].btlAvailable)
                                            recvStatus = talmeroProtocol.RecvBtlPing(actualComPort, out cycPingAdr, GetRxMsg);
                                        break;
                                    case PROTOCOL.PD16_232:
                                    case PROTOCOL.PD16_485:
                                        recvStatus = (pd16Protocol.ParsePD16Response(actualComPort, out pd16Resp, GetRxMsg) == (int)PD16Protocol.RECV_RESULT.OK);
                                        break;
                                    case PROTOCOL.PD16_BTL:
                                        if (deviceForms[cycPingIdx].btlAvailable)
                                            recvStatus = (pd16Protocol.RecvBtlResponse(actualComPort, out dmy, ref asciiResp, GetRxMsg) == (int)PD32Protocol.RECV_RESULT.OK);
                                        break;
                                    case PROTOCOL.PD32:
                                        recvStatus = (pd32Protocol.ParseConfigResponse(actualComPort, cycPingAdr, ref pd32DeviceData, GetRxMsg) == (int)PD32Protocol.RECV_RESULT.OK);
                                        break;
                                }

                                if (recvStatus)
                                {
                                    lblDeviceComPort[cycPingIdx].Font = new Font(SystemFonts.DefaultFont, FontStyle.Regular);
                                    if (!activeBtlComPorts.Contains(actualComPort))
                                    {
                                        btnDeviceParameter[cycPingIdx].Enabled = deviceForms[cycPingIdx].paramAvailable;
                                        btnDeviceFwUpdate[cycPingIdx].Enabled = deviceForms[cycPingIdx].btlAvailable;
                                    }
                                    devices.Connected(actualComPort, actualPingAdr, true);
                                    cycPingTime.Disable();
                                    cycPingState = CycPingState.Next;
                                }
                            }
                            // A timeout counts only while ComMgr reports the port as free; until
                            // then the state keeps waiting. On timeout both buttons are disabled
                            // and the device is marked disconnected, but the label keeps its font.
                            if (cycPingTime.TimeOver(false) && ComMgr.IsPortFree(actualComPort))
                            {
                                cycPingTime.Disable();
                                toolStripStatusLabel.Text = string.Format("[{0} : {1}] Timeout", cycPingPort, cycPingAdr);
                                cycPingTimeoutCnt++;
                                btnDeviceParameter[cycPingIdx].Enabled = false;
                                btnDeviceFwUpdate[cycPingIdx].Enabled = false;
                                devices.Connected(actualComPort, actualPingAdr, false);
                                cycPingState = CycPingState.Next;
                            }
                            break;
                        case CycPingState.Next:
                            // Skips rows with an open form or whose port has an active bootloader.
                            // Past the last row the round starts again at row 0, and the status
                            // text is cleared only if that round had no timeouts or disconnects.
                            // Example: with 3 rows and row 1 open, the pings go to rows 0, 2, 0, 2
                            // and so on.
                            cycPingIdx++;
                            while (cycPingIdx < deviceDataTable.Rows.Count)
                            {
                                if (deviceForms[cycPingIdx].formState == DeviceFormState.Closed &&
                                    !activeBtlComPorts.Contains(deviceForms[cycPingIdx].comPort))
                                    break;
                                else
                                    cycPingIdx++;
                            }
                            if (cycPingIdx >= deviceDataTable.Rows.Count)
                            {
                                cycPingIdx = 0;
                                if (cycPingTimeoutCnt == 0)
                                    toolStripStatusLabel.Text = "";
                                cycPingTimeoutCnt = 0;
                            }

                            cycPingState = CycPingState.Idle;
                            break;
                    }
                    break;
            }

            //---SMA End        
            //clear unused messages
            foreach (KeyValuePair<string, Queue<MsgData>> keyPair in portRxMsg)
            {
                // Every message not read in this step is dropped, so replies never carry over into
                // a later tick.
                if (keyPair.Value.Count > 0)
                {
                    keyPair.Value.Clear();
                }
            }
        }

        #region DeviceListGeneration


        /// <summary>
        /// Builds the device table and one row of controls per device from ComDeviceList and the
        /// Devices registry, deciding per protocol which buttons are enabled and visible and
        /// storing that in deviceForms. The columns are added on every call, so
        /// ClearDeviceListPanel must have removed them first, or DataTable throws for a duplicate
        /// column name. Returns false with the panel left hidden when no port is listed.
        /// </summary>
        private bool GenerateDeviceListPanel()
        {
            deviceDataTable.Columns.Add("ComPort", typeof(string));
            deviceDataTable.Columns.Add("DeviceAddress", typeof(uint));
            deviceDataTable.Columns.Add("DeviceName", typeof(string));
            deviceDataTable.Columns.Add("DeviceState", typeof(uint));

            deviceListPanel.Visible = false;
            deviceListPanel.TabIndex = 0;
            deviceListPanel.AutoSize = false;
            deviceListPanel.AutoScroll = true;
            deviceListPanel.MouseHover += new System.EventHandler(DeviceTable_MouseHover);
            deviceListPanel.Padding = new Padding(0, 4, 4, 0);
            deviceListPanel.ResumeLayout(false);
            deviceListPanel.PerformLayout();

            #region fill message datatable

            //detected devices
            if (ComDeviceList.Count == 0)
            {
                return false;
            }

            foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
            {
                foreach (KeyValuePair<int, UInt32> kp in keyPair.Value.devices)
                {
                    // Only devices present in the registry get a row; a TALMERO device whose name
                    // read timed out has none.
                    Device d = devices.GetDeviceInfo(keyPair.Key, (byte)kp.Key);
                    if (d != null)
                    {
                        deviceDataTable.Rows.Add(new object[] { keyPair.Key, kp.Key, d.name, d.state });
                    }
                }
            }
            #endregion

            #region Device Panel
            // Row i owns slot i of deviceForms and of every control array; the buttons carry i in
            // Tag so their click handlers find the row.
            for (int i = 0; i < deviceDataTable.Rows.Count; i++)
            {
                actualComPort = (string)deviceDataTable.Rows[i][0];
                deviceForms[i] = new DeviceForms();
                deviceForms[i].formState = DeviceFormState.Closed;
                deviceForms[i].comPort = actualComPort;
                lblDeviceComPort[i] = new Label();
                lblDeviceComPort[i].Text = (string)deviceDataTable.Rows[i][0];
                lblDeviceComPort[i].Dock = DockStyle.Fill;
                lblDeviceComPort[i].TextAlign = ContentAlignment.MiddleLeft;
                lblDeviceComPort[i].MouseHover += new System.EventHandler(DeviceLabel_MouseHover);

                lblDeviceAddress[i] = new Label();
                // Addresses show at least two digits: 5 becomes "05".
                lblDeviceAddress[i].Text = Convert.ToUInt32(deviceDataTable.Rows[i][1]).ToString("D02");
                lblDeviceAddress[i].Dock = DockStyle.Fill;
                lblDeviceAddress[i].TextAlign = ContentAlignment.MiddleRight;
                lblDeviceAddress[i].MouseHover += new System.EventHandler(DeviceLabel_MouseHover);

                lblDeviceName[i] = new Label();
                lblDeviceName[i].Text = deviceDataTable.Rows[i][2].ToString();
                lblDeviceName[i].Dock = DockStyle.Fill;
                lblDeviceName[i].TextAlign = ContentAlignment.MiddleLeft;
                lblDeviceName[i].MouseHover += new System.EventHandler(DeviceLabel_MouseHover);

                // The name label's tooltip shows the info text gathered during the scan, such as
                // the mode, the AKF or MCG line and key-value lines.
                Device d = devices.GetDeviceInfo(actualComPort, Convert.ToByte(deviceDataTable.Rows[i][1]));
                deviceInfo[i] = d.info;
                deviceToolTip[i] = new System.Windows.Forms.ToolTip();
                deviceToolTip[i].AutomaticDelay = 0;
                deviceToolTip[i].AutoPopDelay = 20000;
                deviceToolTip[i].InitialDelay = 1000;
                deviceToolTip[i].ReshowDelay = 0;
                deviceToolTip[i].ShowAlways = true;
                deviceToolTip[i].SetToolTip(lblDeviceName[i], deviceInfo[i]);

                btnDeviceParameter[i] = new Button();
                btnDeviceParameter[i].Text = "Parameter";
                btnDeviceParameter[i].Tag = i;
                btnDeviceParameter[i].Click += new System.EventHandler(DeviceButton_Click);
                btnDeviceParameter[i].MouseHover += new System.EventHandler(DeviceButton_MouseHover);
                btnDeviceParameter[i].Dock = DockStyle.Fill;

                btnDeviceFwUpdate[i] = new Button();
                btnDeviceFwUpdate[i].Text = "FW-Update";
                btnDeviceFwUpdate[i].Tag = i;
                btnDeviceFwUpdate[i].Click += new System.EventHandler(DeviceBtlButton_Click);
                btnDeviceFwUpdate[i].MouseHover += new System.EventHandler(DeviceButton_MouseHover);
                btnDeviceFwUpdate[i].Dock = DockStyle.Fill;

                uint deviceAddress = Convert.ToUInt32(deviceDataTable.Rows[i][1]);
                switch (ComDeviceList[lblDeviceComPort[i].Text].protocolType)
                {
                    case PROTOCOL.TALMERO:
                        // TALMERO addresses 224 to 239 get firmware update only and no parameters.
                        // Other addresses depend on the state column: 0 gives parameters only, any
                        // other value gives parameters and firmware update. The update button is
                        // visible only above user level 0.
                        if (deviceAddress >= 224 && deviceAddress <= 239)
                        {
                            btnDeviceParameter[i].Enabled = false;
                            deviceForms[i].paramAvailable = false;
                            btnDeviceFwUpdate[i].Enabled = true;
                            btnDeviceFwUpdate[i].Visible = settings.UserLevel > 0;
                            deviceForms[i].btlAvailable = true;
                        }
                        else
                        {
                            if (Convert.ToUInt32(deviceDataTable.Rows[i][3]) == 0)
                            {
                                btnDeviceParameter[i].Enabled = true;
                                deviceForms[i].paramAvailable = true;
                                btnDeviceFwUpdate[i].Enabled = false;
                                btnDeviceFwUpdate[i].Visible = settings.UserLevel > 0;
                                deviceForms[i].btlAvailable = false;
                            }
                            else
                            {
                                btnDeviceParameter[i].Enabled = true;
                                deviceForms[i].paramAvailable = true;
                                btnDeviceFwUpdate[i].Enabled = true;
                                btnDeviceFwUpdate[i].Visible = settings.UserLevel > 0;
                                deviceForms[i].btlAvailable = true;
                            }
                        }
                        break;

                    case PROTOCOL.PD16_232:
                    case PROTOCOL.PD16_485:
                        // The ten-digit fallback name from PD16CheckAKF starts with "0", so rows
                        // without an AKF file get no parameter access; firmware update is offered
                        // for every PD16 application row.
                        if (lblDeviceName[i].Text.StartsWith("0"))
                        {
                            btnDeviceParameter[i].Enabled = false;
                            deviceForms[i].paramAvailable = false;
                        }
                        else
                        {
                            btnDeviceParameter[i].Enabled = true;
                            deviceForms[i].paramAvailable = true;
                        }
                        btnDeviceFwUpdate[i].Enabled = true;
                        btnDeviceFwUpdate[i].Visible = settings.UserLevel > 0;
                        deviceForms[i].btlAvailable = true;
                        break;

                    case PROTOCOL.PD16_BTL:
                        btnDeviceParameter[i].Enabled = false;
                        deviceForms[i].paramAvailable = false;
                        btnDeviceFwUpdate[i].Enabled = true;
                        btnDeviceFwUpdate[i].Visible = settings.UserLevel > 0;
                        deviceForms[i].btlAvailable = true;
                        break;

                    case PROTOCOL.PD32:
                        Device pd32Device = devices.GetDeviceInfo(actualComPort, (byte)deviceAddress);
                        // The PD32 detection entry for the device's ID and its "IMG" info value
                        // gives two user level thresholds: below ulPar the Parameter button is
                        // hidden, below ulBtl the update button. Parameters also need the state
                        // bit with value 4 (state 6 enables them, state 3 does not), and firmware
                        // update needs btlSupport.
                        PD32Protocol.PD32DeviceData pd32Data = pd32Protocol.GetDetectionListDeviceData(pd32Device.pd32ID, int.Parse(pd32Device.infoDict["IMG"]));

                        if (currentUserLevel >= (USERLEVEL_E)pd32Data.ulPar)
                        {
                            bool f = ((pd32Device.state & 4) == 4);
                            btnDeviceParameter[i].Enabled = f;
                            deviceForms[i].paramAvailable = f;
                        }
                        else
                        {
                            btnDeviceParameter[i].Visible = false;
                            btnDeviceParameter[i].Enabled = false;
                            deviceForms[i].paramAvailable = false;
                        }

                        if (currentUserLevel >= (USERLEVEL_E)pd32Data.ulBtl)
                        {
                            btnDeviceFwUpdate[i].Enabled = pd32Data.btlSupport;
                            btnDeviceFwUpdate[i].Visible = true;
                            deviceForms[i].btlAvailable = pd32Data.btlSupport;
                        }
                        else
                        {
                            btnDeviceFwUpdate[i].Enabled = false;
                            btnDeviceFwUpdate[i].Visible = false;
                            deviceForms[i].btlAvailable = false;
                        }
                        break;

                    // Any other protocol gets neither parameters nor firmware update.
                    default:
                        btnDeviceParameter[i].Enabled = false;
                        deviceForms[i].paramAvailable = false;
                        btnDeviceFwUpdate[i].Enabled = false;
                        btnDeviceFwUpdate[i].Visible = settings.UserLevel > 0;
                        deviceForms[i].btlAvailable = false;
                        break;
                }

                deviceListPanel.Controls.Add(lblDeviceComPort[i], 0, i);
                deviceListPanel.Controls.Add(lblDeviceAddress[i], 1, i);
                deviceListPanel.Controls.Add(lblDeviceName[i], 2, i);
                deviceListPanel.Controls.Add(btnDeviceParameter[i], 3, i);
                deviceListPanel.Controls.Add(btnDeviceFwUpdate[i], 4, i);

                // Each row is a fixed 28 high; with AutoScroll set the panel scrolls once the rows
                // outgrow it.
                deviceListPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
                deviceListPanel.RowCount++;
            }
            #endregion

            deviceListPanel.Visible = true;
            return true;
        }

        /// <summary>
        /// Empties the scan result, the device table with its columns, and the panel's rows and
        /// controls, and disposes the name and address labels and Parameter buttons of the previous
        /// list. Called before each scan and on disconnect.
        /// </summary>
        private void ClearDeviceListPanel()
        {
            ComDeviceList.Clear();
            deviceDataTable.Clear();
            deviceDataTable.Columns.Clear();

            for (int i = 0; i < MAX_DEVICE_COUNT; i++)
            {
                deviceListPanel.Controls.Clear();
                deviceListPanel.RowStyles.Clear();
                deviceListPanel.RowCount = 1;
                if (lblDeviceName[i] != null)
                    lblDeviceName[i].Dispose();
                if (lblDeviceAddress[i] != null)
                    lblDeviceAddress[i].Dispose();
                if (btnDeviceParameter[i] != null)
                    btnDeviceParameter[i].Dispose();
            }
        }

        #endregion

        #region Device Messages
        /// <summary>
        /// These hover handlers give focus to the control under the mouse.
        /// </summary>
        private void DeviceTable_MouseHover(object sender, EventArgs e)
        {
            TableLayoutPanel tableLayout = (TableLayoutPanel)sender;
            tableLayout.Focus();
        }

        private void DeviceLabel_MouseHover(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            label.Focus();
        }

        private void DeviceButton_MouseHover(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            button.Focus();
        }

        #region DevicePanel


        /// <summary>
        /// Starts the parameter panel of each row whose window name, port, address and name joined
        /// by commas such as "COM3,5,Name", is marked for reopening in settings, but only when the
        /// row's Parameter button is enabled.
        /// </summary>
        private void ReOpenDeviceForms()
        {
            for (int i = 0; i < deviceDataTable.Rows.Count; i++)
            {
                string cp = (string)deviceDataTable.Rows[i][0];
                byte adr = Convert.ToByte(deviceDataTable.Rows[i][1]);
                string dn = (string)deviceDataTable.Rows[i][2];
                string windowName = String.Join(",", cp, adr, dn);
                Log.Debug("check wnd: {0}", windowName);
                if (settings.ReOpen(windowName))
                {
                    Log.Debug("reopen: {0}", windowName);
                    if (btnDeviceParameter[i].Enabled == true)
                    {
                        StartDeviceForm(i, cp, adr, dn);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the row's parameter panel: with no form open it starts one, an open normal-size
        /// panel is closed, and a minimized or maximized one is brought to front and restored. A
        /// panel that exists but is not visible is started afresh. Rows in ShowParameterPD32 or
        /// ShowBtl only get the button refresh.
        /// </summary>
        private void DeviceButton_Click(object sender, EventArgs e)
        {
            int i = (int)((Button)sender).Tag;
            byte Adr = Convert.ToByte(deviceDataTable.Rows[i][1]);
            string comPort = (string)deviceDataTable.Rows[i][0];
            string deviceName = (string)deviceDataTable.Rows[i][2];

            Log.Information(string.Format("DeviceButton_Click:{0},{1},{2}", comPort, Adr, deviceName));

            // Slots are created by GenerateDeviceListPanel; this covers a row that has none.
            if (deviceForms[i] == null)
                deviceForms[i] = new DeviceForms();

            deviceForms[i].comPort = comPort;
            switch (deviceForms[i].formState)
            {
                case DeviceFormState.NotConnected:
                case DeviceFormState.Closed:
                    StartDeviceForm(i, comPort, Adr, deviceName);
                    break;

                case DeviceFormState.ShowParameter:
                    if (deviceForms[i].DeviceForm.Visible == false)             //from form reopen
                        StartDeviceForm(i, comPort, Adr, deviceName);
                    else
                    {
                        if (deviceForms[i].DeviceForm.WindowState == FormWindowState.Normal)
                        {
                            deviceForms[i].DeviceForm.Close();
                        }
                        else
                        {
                            deviceForms[i].DeviceForm.BringToFront();
                            deviceForms[i].DeviceForm.WindowState = FormWindowState.Normal;
                        }
                    }
                    break;
                case DeviceFormState.ShowParameterPD16:
                    if (deviceForms[i].DeviceFormPD16.Visible == false)             //from form reopen
                        StartDeviceForm(i, comPort, Adr, deviceName);
                    else
                    {
                        if (deviceForms[i].DeviceFormPD16.WindowState == FormWindowState.Normal)
                        {
                            deviceForms[i].DeviceFormPD16.Close();
                        }
                        else
                        {
                            deviceForms[i].DeviceFormPD16.BringToFront();
                            deviceForms[i].DeviceFormPD16.WindowState = FormWindowState.Normal;
                        }
                    }
                    break;
            }
            RefreshEnabledDeviceFormButtons();
        }

        /// <summary>
        /// Opens the parameter panel matching the port's protocol as an MDI child and turns the
        /// Parameter button blue. formState is set before the form is created, and any exception
        /// while creating or showing it is caught and ignored, so state and colour change even
        /// then. Protocols without a case, such as PD16_BTL, open nothing.
        /// </summary>
        private void StartDeviceForm(int i, string comPort, byte Address, string deviceName)
        {
            if (deviceForms[i] == null)
                deviceForms[i] = new DeviceForms();

            PROTOCOL p = ComDeviceList[comPort].protocolType;

            switch (p)
            {
                case PROTOCOL.TALMERO:
                    deviceForms[i].formState = DeviceFormState.ShowParameter;
                    try
                    {
                        deviceForms[i].DeviceForm = new Form_DevicePanel(comPort, Address, deviceName);
                        deviceForms[i].DeviceForm.MdiParent = MainForm;
                        deviceForms[i].DeviceForm.FormClosed += DeviceForm_FormClosed;
                        deviceForms[i].DeviceForm.Show();
                    }
                    catch
                    {

                    }
                    btnDeviceParameter[i].ForeColor = Color.Blue;
                    btnDeviceFwUpdate[i].ForeColor = SystemColors.ControlText;
                    break;

                case PROTOCOL.PD16_232:
                case PROTOCOL.PD16_485:
                    deviceForms[i].formState = DeviceFormState.ShowParameterPD16;
                    try
                    {
                        deviceForms[i].DeviceFormPD16 = new Form_DevicePanel_PD16(comPort, Address, deviceName);
                        deviceForms[i].DeviceFormPD16.MdiParent = MainForm;
                        deviceForms[i].DeviceFormPD16.FormClosed += DeviceForm_FormClosed;
                        deviceForms[i].DeviceFormPD16.Show();
                    }
                    catch
                    {

                    }
                    btnDeviceParameter[i].ForeColor = Color.Blue;
                    btnDeviceFwUpdate[i].ForeColor = SystemColors.ControlText;
                    break;

                case PROTOCOL.PD32:
                    deviceForms[i].formState = DeviceFormState.ShowParameterPD32;
                    try
                    {
                        deviceForms[i].DeviceFormPD32 = new Form_DevicePanel_PD32(comPort, Address, deviceName);
                        deviceForms[i].DeviceFormPD32.MdiParent = MainForm;
                        deviceForms[i].DeviceFormPD32.FormClosed += DeviceForm_FormClosed;
                        deviceForms[i].DeviceFormPD32.Show();
                    }
                    catch
                    {

                    }
                    btnDeviceParameter[i].ForeColor = Color.Blue;
                    btnDeviceFwUpdate[i].ForeColor = SystemColors.ControlText;
                    break;
            }
        }

        /// <summary>
        /// Closes whichever parameter panel the slot has open; the FormClosed handler does the slot
        /// bookkeeping. Bootloader forms are left open, and address and name only feed the log
        /// line.
        /// </summary>
        private void CloseDeviceForm(int i, string comPort, byte Address, string deviceName)
        {
            Log.Information(string.Format("CloseDeviceForm:{0},{1},{2}", comPort, Address, deviceName));

            switch (deviceForms[i].formState)
            {
                case DeviceFormState.ShowParameter:
                    deviceForms[i].DeviceForm.Close();
                    break;
                case DeviceFormState.ShowParameterPD16:
                    deviceForms[i].DeviceFormPD16.Close();
                    break;
                case DeviceFormState.ShowParameterPD32:
                    deviceForms[i].DeviceFormPD32.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Finds the slot whose open panel has the same type and windowName as the closing one,
        /// sets it back to Closed and restores the button colour. If the panel reports a timeout as
        /// the close reason, both row buttons are disabled until a later cyclic ping reply
        /// re-enables them.
        /// </summary>
        private void DeviceForm_FormClosed(object sender, EventArgs e)
        {
            for (int i = 0; i < deviceForms.Length; i++)
            {
                if (deviceForms[i] != null)
                {
                    if ((sender is Form_DevicePanel) == true && deviceForms[i].formState == DeviceFormState.ShowParameter)
                    {
                        if (((Form_DevicePanel)sender).windowName == deviceForms[i].DeviceForm.windowName)
                        {
                            Log.Debug("DeviceForm_FormClosed:" + deviceForms[i].DeviceForm.windowName);
                            if (deviceForms[i].DeviceForm.CloseReasonTimeout() == true)
                            {
                                Log.Debug("CloseReasonTimeout");
                                btnDeviceParameter[i].Enabled = false;
                                btnDeviceFwUpdate[i].Enabled = false;
                            }
                            btnDeviceParameter[i].ForeColor = SystemColors.ControlText;
                            deviceForms[i].formState = DeviceFormState.Closed;
                            deviceForms[i].DeviceForm = null;
                            RefreshEnabledDeviceFormButtons();
                            break;
                        }
                    }
                    else if ((sender is Form_DevicePanel_PD16) == true && deviceForms[i].formState == DeviceFormState.ShowParameterPD16)
                    {
                        if (((Form_DevicePanel_PD16)sender).windowName == deviceForms[i].DeviceFormPD16.windowName)
                        {
                            Log.Debug("DeviceForm_FormClosed PD16:" + deviceForms[i].DeviceFormPD16.windowName);

                            if (deviceForms[i].DeviceFormPD16.CloseReasonTimeout() == true)
                            {
                                Log.Debug("CloseReasonTimeout");
                                btnDeviceParameter[i].Enabled = false;
                                btnDeviceFwUpdate[i].Enabled = false;
                            }

                            btnDeviceParameter[i].ForeColor = SystemColors.ControlText;
                            deviceForms[i].formState = DeviceFormState.Closed;
                            deviceForms[i].DeviceFormPD16 = null;
                            RefreshEnabledDeviceFormButtons();
                            break;
                        }
                    }
                    else if ((sender is Form_DevicePanel_PD32) == true && deviceForms[i].formState == DeviceFormState.ShowParameterPD32)
                    {
                        if (((Form_DevicePanel_PD32)sender).windowName == deviceForms[i].DeviceFormPD32.windowName)
                        {
                            Log.Debug("DeviceForm_FormClosed PD32:" + deviceForms[i].DeviceFormPD32.windowName);

                            if (deviceForms[i].DeviceFormPD32.CloseReasonTimeout() == true)
                            {
                                Log.Debug("CloseReasonTimeout");
                                btnDeviceParameter[i].Enabled = false;
                                btnDeviceFwUpdate[i].Enabled = false;
                            }
                            btnDeviceParameter[i].ForeColor = SystemColors.ControlText;
                            deviceForms[i].formState = DeviceFormState.Closed;
                            deviceForms[i].DeviceFormPD32 = null;
                            RefreshEnabledDeviceFormButtons();
                            break;
                        }
                    }
                }
            }
        }

        #endregion

        #region BTL Device
        /// <summary>
        /// Closes any parameter panel of the row, then starts a bootloader form or restores the
        /// visible one.
        /// </summary>
        private void DeviceBtlButton_Click(object sender, EventArgs e)
        {
            int i = (int)((Button)sender).Tag;
            byte Adr = Convert.ToByte(deviceDataTable.Rows[i][1]);
            string comPort = (string)deviceDataTable.Rows[i][0];
            string deviceName = (string)deviceDataTable.Rows[i][2];

            Log.Information(string.Format("DeviceBtlButton_Click:{0},{1}", comPort, Adr));

            deviceForms[i].comPort = comPort;
            CloseDeviceForm(i, comPort, Adr, deviceName);

            if (deviceForms[i].DeviceBtlForm == null)
                StartBtlDeviceForm(i, comPort, Adr, deviceName);
            else
            {
                if (deviceForms[i].DeviceBtlForm.Visible == false)
                    StartBtlDeviceForm(i, comPort, Adr, deviceName);
                else
                {
                    deviceForms[i].DeviceBtlForm.BringToFront();
                    deviceForms[i].DeviceBtlForm.WindowState = FormWindowState.Normal;
                }
            }
            RefreshEnabledDeviceFormButtons();
        }

        /// <summary>
        /// Marks the row ShowBtl and its port active before creating the bootloader form, so the
        /// cyclic ping and RefreshEnabledDeviceFormButtons stop using the port. PD16 ports are
        /// first released from this form's receive handler; TALMERO and PD32 ports stay connected.
        /// The update button turns blue.
        /// </summary>
        private void StartBtlDeviceForm(int i, string comPort, byte Address, string deviceName)
        {
            if (deviceForms[i] == null)
                deviceForms[i] = new DeviceForms();

            if (deviceForms[i].formState == DeviceFormState.ShowParameter)
                deviceForms[i].DeviceForm.Close();

            deviceForms[i].formState = DeviceFormState.ShowBtl;
            // A port gets one entry per bootloader form opened on it, and DeviceBtlForm_FormClosed
            // removes one per close, so the port stays active until all of them are closed.
            activeBtlComPorts.Add(comPort);

            switch (ComDeviceList[comPort].protocolType)
            {
                case PROTOCOL.TALMERO:
                    deviceForms[i].DeviceBtlForm = new Form_Bootloader(comPort, Address, deviceName, PROTOCOL.TALMERO);
                    break;

                case PROTOCOL.PD16_232:
                case PROTOCOL.PD16_485:
                case PROTOCOL.PD16_BTL:
                    ComMgr.ReleasePort(comPort, ConnectionsRxHandler);
                    deviceForms[i].DeviceBtlForm = new Form_Bootloader(comPort, Address, deviceName, ComDeviceList[comPort].protocolType);
                    break;

                case PROTOCOL.PD32:
                    deviceForms[i].DeviceBtlForm = new Form_Bootloader(comPort, Address, deviceName, PROTOCOL.PD32);
                    break;
            }
            deviceForms[i].DeviceBtlForm.MdiParent = MainForm;

            deviceForms[i].DeviceBtlForm.FormClosing += new System.Windows.Forms.FormClosingEventHandler(DeviceBtlForm_FormClosing);
            deviceForms[i].DeviceBtlForm.FormClosed += DeviceBtlForm_FormClosed;
            deviceForms[i].DeviceBtlForm.Show();

            btnDeviceFwUpdate[i].ForeColor = Color.Blue;
            btnDeviceParameter[i].ForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// Reads the bootloader's reconnect request while the slot still refers to the form, before
        /// DeviceBtlForm_FormClosed clears it.
        /// </summary>
        private void DeviceBtlForm_FormClosing(object sender, EventArgs e)
        {
            for (int i = 0; i < deviceForms.Length; i++)
            {
                if ((deviceForms[i] != null) && (sender is Form_Bootloader) && (deviceForms[i].DeviceBtlForm != null))
                {
                    if (((Form_Bootloader)sender).windowName == deviceForms[i].DeviceBtlForm.windowName)
                    {
                        Log.Debug("DeviceBtlForm_FormClosing");
                        if (deviceForms[i].DeviceBtlForm.refreshDeviceConnectionRequest)
                        {
                            Log.Information("reload request from DeviceBtlForm");
                            refreshBtlDeviceConnectionRequest = true;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the slot back to Closed, removes one entry for its port from activeBtlComPorts and,
        /// for PD16, connects the port again with this form's receive handler, passing 0 as the
        /// extra argument. Once no bootloader remains and one asked for a reconnect, a rescan is
        /// requested.
        /// </summary>
        private void DeviceBtlForm_FormClosed(object sender, EventArgs e)
        {
            for (int i = 0; i < deviceForms.Length; i++)
            {
                if ((deviceForms[i] != null) && (sender is Form_Bootloader) && (deviceForms[i].DeviceBtlForm != null))
                {
                    if (((Form_Bootloader)sender).windowName == deviceForms[i].DeviceBtlForm.windowName)
                    {
                        Log.Debug("DeviceBtlForm_FormClosed");
                        btnDeviceFwUpdate[i].ForeColor = SystemColors.ControlText;
                        deviceForms[i].formState = DeviceFormState.Closed;
                        deviceForms[i].DeviceBtlForm = null;

                        activeBtlComPorts.Remove(deviceForms[i].comPort);

                        switch (ComDeviceList[deviceForms[i].comPort].protocolType)
                        {
                            case PROTOCOL.PD16_232:
                            case PROTOCOL.PD16_485:
                            case PROTOCOL.PD16_BTL:
                                ComMgr.ConnectPort(deviceForms[i].comPort, PROTOCOL.PD16, ConnectionsRxHandler, 0);
                                break;
                            case PROTOCOL.TALMERO:
                                break;
                        }
                        RefreshEnabledDeviceFormButtons();

                        if (activeBtlComPorts.Count == 0 && refreshBtlDeviceConnectionRequest == true)
                        {
                            refreshBtlDeviceConnectionRequest = false;
                            reloadDevices = true;
                        }
                        break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// While any bootloader is open, disables Refresh and, for each row on a bootloader port,
        /// closes its parameter panel and disables its Parameter button; such rows without an open
        /// form also lose the update button. With no bootloader open only Refresh is enabled again;
        /// row buttons come back through cyclic ping replies.
        /// </summary>
        private void RefreshEnabledDeviceFormButtons()
        {
            if (activeBtlComPorts.Count > 0)
            {
                ReloadDeviceListButton.Enabled = false;
                for (int i = 0; i < deviceForms.Length; i++)
                {
                    if ((deviceForms[i] != null) && activeBtlComPorts.Contains(deviceForms[i].comPort))
                    {
                        switch (deviceForms[i].formState)
                        {
                            case DeviceFormState.ShowParameter:
                            case DeviceFormState.ShowParameterPD16:
                            case DeviceFormState.ShowParameterPD32:
                                CloseDeviceForm(i, deviceForms[i].comPort, 0, "");
                                break;
                            case DeviceFormState.ShowBtl:
                                break;
                            default:
                                btnDeviceFwUpdate[i].Enabled = false;
                                break;
                        }
                        btnDeviceParameter[i].Enabled = false;
                    }
                }
            }
            else
            {
                ReloadDeviceListButton.Enabled = true;
            }
        }

        /// <summary>
        /// Closes every child form of every slot and stores each windowName with
        /// settings.ReOpen(name, true), which ReOpenDeviceForms checks after the next scan.
        /// windowName is read before Close because the FormClosed handlers set the slot's form
        /// field to null.
        /// </summary>
        private void CloseAllDeviceForms()
        {
            for (int i = 0; i < MAX_DEVICE_COUNT; i++)
            {
                if (deviceForms[i] != null)
                {
                    string windowName;

                    if (deviceForms[i].DeviceForm != null)
                    {
                        windowName = deviceForms[i].DeviceForm.windowName;
                        deviceForms[i].DeviceForm.Close();
                        settings.ReOpen(windowName, true);
                    }

                    if (deviceForms[i].DeviceBtlForm != null)
                    {
                        windowName = deviceForms[i].DeviceBtlForm.windowName;
                        deviceForms[i].DeviceBtlForm.Close();
                        settings.ReOpen(windowName, true);

                    }

                    if (deviceForms[i].DeviceFormPD16 != null)
                    {
                        windowName = deviceForms[i].DeviceFormPD16.windowName;
                        deviceForms[i].DeviceFormPD16.Close();
                        settings.ReOpen(windowName, true);
                    }

                    if (deviceForms[i].DeviceFormPD32 != null)
                    {
                        windowName = deviceForms[i].DeviceFormPD32.windowName;
                        deviceForms[i].DeviceFormPD32.Close();
                        settings.ReOpen(windowName, true);
                    }

                }
            }
        }

        #endregion


        //Log
        private void ShowComDevices()
        {
            // Logs the scan result per port. It runs at ConnectEnd, before info collection, so
            // PD32 values are still device types and are logged by name; TALMERO entries log only
            // the address, and ports of types without a case log no device lines.
            Log.Information("---DeviceList---");
            foreach (KeyValuePair<string, ComPortDevices> keyPair in ComDeviceList)
            {
                Log.Information(string.Format("{0}: {1}", keyPair.Key.PadRight(6), keyPair.Value.protocolType));
                if (keyPair.Value.devices.Count == 0)
                {
                    Log.Information(" - no devices");
                }
                else
                {
                    foreach (KeyValuePair<int, UInt32> kp in keyPair.Value.devices)
                    {
                        switch (keyPair.Value.protocolType)
                        {
                            case PROTOCOL.TALMERO:
                                Log.Information(" [" + kp.Key.ToString().PadLeft(3) + "]");
                                break;
                            case PROTOCOL.PD16:
                            case PROTOCOL.PD16_232:
                            case PROTOCOL.PD16_485:
                                Log.Information(string.Format(" [{0}] {1}", kp.Key.ToString().PadLeft(3), kp.Value));
                                break;
                            case PROTOCOL.PD32:
                                Log.Information(string.Format(" [{0}] {1}", kp.Key.ToString().PadLeft(3), (PD32Protocol.DEVICE_TYPE)kp.Value));
                                break;
                        }
                    }
                }
            }
            Log.Information("----------------");

        }

        #region Message QueueFunctions
        /// <summary>
        /// Called by ComManager for each message on a port connected with this handler; the port
        /// needs a queue in portRxMsg, otherwise the indexer throws KeyNotFoundException.
        /// </summary>
        public void ConnectionsRxHandler(string comPort, MsgData msgData)
        {
            portRxMsg[comPort].Enqueue(msgData);
        }

        /// <summary>
        /// Reads from actualComPort, for parsers that take no port argument.
        /// </summary>
        private MsgData GetRxMsg()
        {
            return GetRxMsg(actualComPort);
        }
        /// <summary>
        /// Returns the oldest queued message, or null when the port has no queue or the queue is
        /// empty.
        /// </summary>
        private MsgData GetRxMsg(string comPort)
        {
            if (portRxMsg.ContainsKey(comPort))
            {
                if (portRxMsg[comPort].Count > 0)
                {
                    return portRxMsg[comPort].Dequeue();
                }
                else
                    return null;
            }
            else
                return null;
        }



        #endregion
        #region Cyclic Ping

        /// <summary>
        /// Turns the status indicator green for one 125 interval of timerProgress each time a ping
        /// is sent or a port is found gone.
        /// </summary>
        private void ShowProgressTick()
        {
            toolStripStatusLabelProgress.BackColor = Color.LimeGreen;
            timerProgress.Interval = 125;
            timerProgress.Start();
        }

        /// <summary>
        /// Writes the checkbox state into the active flag of the preset whose type matches the Tag.
        /// The change takes effect with the next scan; a running scan or cyclic ping is not
        /// restarted. FindIndex returns -1 for a type without a preset, and indexing the list with
        /// it throws.
        /// </summary>
        private void checkBoxProt_CheckedChanged(object sender, EventArgs e)
        {
            PROTOCOL p;
            if (Enum.TryParse((string)((CheckBox)sender).Tag, out p))
            {
                int pIdx = settings.ProtocolPreset().FindIndex(n => n.type == p);
                settings.ProtocolPreset()[pIdx].active = ((CheckBox)sender).Checked;
            }

        }
        #endregion
    }
}
