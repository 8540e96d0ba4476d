/*
 * Runs a firmware update of a device on a serial port from an MDI child window, for the TALMERO,
 * PD16 and PD32 bus protocols and the PD16_FREESCALE variant that PD16 can switch to while
 * running. The designer's 10 ms timer drives a state machine in BtlTimer_Tick. It first asks the
 * running application for its info and, if none answers, pings the bootloader. It then idles with
 * a keep-alive ping until a button posts a command. An update puts the device into its bootloader,
 * checks its identity, erases flash, writes the numbered FwFile blocks and starts the application.
 * The nested BtlComInterface queues received messages and offers send/receive pairs whose integer
 * results the machine polls on each tick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Serilog;


namespace CYBERA
{
    public partial class Form_Bootloader : Form
    {
        private Form_Main MainForm;

        public string windowName; //Key-Name for Load/Save Position
        /// <summary>
        /// Set when a flashing cycle starts (BTL_INIT_PROG_CYCLE with flashProg true). This form
        /// only ever sets it and never clears it.
        /// </summary>
        public bool refreshDeviceConnectionRequest;

        /// <summary>
        /// True from the start of a firmware update until the application is started or the error
        /// state runs. While it is set, FormClosing cancels every close, and the window's
        /// ControlBox is hidden at the same time.
        /// </summary>
        private bool programmingProcessBusy;

        /// <summary>
        /// States of the timer-driven update machine. Most request states send one message and arm
        /// Timeout, and their _REPLY partner polls the interface on later ticks until a result or a
        /// timeout moves it on. BTL_STATE_NONE and BTL_STATE_IDLE are resting states, and errors
        /// normally arrive through SetBtlErrorState.
        /// </summary>
        enum BtlStmState
        {
            BTL_STATE_NONE = 0,
            BTL_STATE_INIT, // Initialisierung
            BTL_STATE_IDLE,
            BTL_STATE_CONNECTION_MODE, // Connection Mode
            BTL_STATE_CHECK_APPL_CONNECT, // Check Application Connection
            BTL_STATE_CHECK_APPL_CONNECT_REPLY, // Check Application Connection Reply
            BTL_STATE_PING_BTL,
            BTL_STATE_WAIT_BTL_PING,
            BTL_STATE_EXC_PROTOCOL_INFO, // Exchange Protocol Info
            BTL_STATE_EXC_PROTOCOL_INFO_REPLY, // Exchange Protocol Info Reply
            BTL_STATE_CHECK_BTL_INFO,
            BTL_STATE_CHECK_BTL_INFO_REPLY,
            BTL_STATE_START_FW_UPDATE, // Firmware-Update-Button pressed
            BTL_STATE_START_BTL, // Device reset to Bootloader mode
            BTL_STATE_START_BTL_REPLY,
            BTL_STATE_WAIT_START_BTL,
            BTL_STATE_INFO,
            BTL_STATE_INFO_REPLY,
            BTL_STATE_DEVICE_NAME, // Check if MFW matches DeviceType
            BTL_STATE_DEVICE_NAME_REPLY, // Check if MFW matches DeviceType Reply
            BTL_INIT_PROG_CYCLE,      // prepare programming cycle
            BTL_STATE_ERASE, // Erase Nvm
            BTL_STATE_ERASE_REPLY, // Erase Nvm Reply
            BTL_STATE_FLASH, // Flash Write
            BTL_STATE_FLASH_REPLY, // Flash Write Reply
            BTL_STATE_COMPLETE, // Complete Transfer
            BTL_STATE_COMPLETE_REPLY, // Complete Transfer Reply
            BTL_STATE_WAIT_START_APP, // Start Application
            BTL_STATE_ERROR // MBTL Error
        }

        /// <summary>
        /// Which side of the device answered last: the running application, the bootloader or
        /// neither. It decides which ping the idle loop sends, which of the Start BTL / Start APP
        /// buttons is enabled, and whether an update must first switch the device into its
        /// bootloader.
        /// </summary>
        enum DeviceConnect
        {
            Disconnected = 0,
            AppConnected = 1,
            BtlConnected = 2
        }

        /// <summary>
        /// Sub-states of the keep-alive ping, which runs only while the main machine sits in
        /// BTL_STATE_IDLE with a device connected. Other states set Start or Stop to turn it on or
        /// off. Idle, SendPing and WaitResponse form the repeating cycle.
        /// </summary>
        enum CycPingState
        {
            Stop,
            Start,
            Idle,
            SendPing,
            WaitResponse
        }

        private ToolTip DeviceToolTip = new ToolTip();
        private ToolTip FilePathToolTip = new ToolTip();
        /// <summary>
        /// Key/value pairs that SetDeviceInfoLabels parses from the last device-info reply, such as
        /// DEVICE_NAME, PROJECT_NAME, BUILD_CFG or ID. CheckControls compares them with the loaded
        /// firmware file to decide whether an update is allowed.
        /// </summary>
        private Dictionary<string, string> deviceInfo = new Dictionary<string, string>();
        private string deviceComPort;
        private string deviceName;

        /// <summary>
        /// Application and bootloader bus addresses, first set by the constructor's protocol
        /// mapping. btlAdr is later overwritten by the address that a bootloader ping or a
        /// start-bootloader reply reports.
        /// </summary>
        private byte deviceAdr;
        private byte btlAdr;
        private string deviceInfoReply;
        private string btlErrorText;

        /// <summary>
        /// Result of the last bootloader command: 0 means success, and any other value is used as
        /// an index into TalmeroProtocol.BtlRet2String for the error text. deviceRetState holds the
        /// status bits shown in lblBtlState.
        /// </summary>
        private byte btlRetCode;
        private byte deviceRetState;

        /// <summary>
        /// Holds -1 until the first erase progress reply arrives. After that it holds the total
        /// number of erase steps, which sizes the progress bar and is shown as 'done / total'.
        /// </summary>
        private int btlEraseStep;

        private DeviceConnect deviceConnected;

        /// <summary>
        /// Serves as the wait for a bootloader ping reply, as the one-second progress tick during a
        /// PD32 erase, and as the initial delay of the device tooltip.
        /// </summary>
        private const int PING_TIMEOUT_ms = 1000;

        /// <summary>
        /// Reply timeout shared by every request/reply state pair. Each request state re-arms it,
        /// so only one exchange is timed at a time, and reply states that receive code 4 re-arm it
        /// again.
        /// </summary>
        private TimeoutClass Timeout = new TimeoutClass();

        /// <summary>
        /// Separate one-second timer used only during the erase wait, so the progress bar can
        /// advance while the 20 s reply timeout in Timeout keeps running.
        /// </summary>
        private TimeoutClass EraseTime = new TimeoutClass();

        /// <summary>
        /// REPLY_TIMEOUT is also read inside BtlComInterface, where four times it (2000 ms) bounds
        /// a PD16 flash write. RECONNECT_DELAY is how long the device is given to restart after
        /// switching into the bootloader or back to the application.
        /// </summary>
        private const int REPLY_TIMEOUT = 500; //msec
        private const int RECONNECT_DELAY = 3000; //msec

        /// <summary>
        /// btlStmState is the current state. btlStmStateOld exists only so that each transition is
        /// logged once. btlStmCmd is a request posted by a button; BTL_STATE_IDLE consumes it and
        /// resets it to BTL_STATE_NONE.
        /// </summary>
        private BtlStmState btlStmState;
        private BtlStmState btlStmStateOld;
        private BtlStmState btlStmCmd;

        private FwFile fwFile;
        /// <summary>
        /// True when the current command should erase and write flash. The Start BTL and Start APP
        /// buttons clear it, so the same states only switch mode, and a successful completion
        /// clears it again.
        /// </summary>
        private bool flashProg;

        private Settings settings;

        private BtlComInterface Interface;

        private PROTOCOL ifcMode;
        private PROTOCOL ifcSubMode;

        string FilePath;

        /// <summary>
        /// Keep-alive ping period in milliseconds; the same value also bounds the wait for each
        /// ping reply. cycPingTimeoutCnt counts consecutive missed replies, so a timeout and the
        /// reconnect that follows are each logged once. cycAdr records the address last pinged for
        /// the status strip.
        /// </summary>
        const int CYCLIC_PING_TIME = 500;
        private TimeoutClass cycPingTime = new TimeoutClass();
        private CycPingState cycPingState;
        int cycPingTimeoutCnt;
        byte cycAdr;

        int btlTime = 0;

        /// <summary>
        /// Index of the next firmware block to write. It is reset to 0 when a programming cycle
        /// starts, advanced after each acknowledged block, and sent with the completion message as
        /// the number of blocks written.
        /// </summary>
        private UInt32 SequenceNumber;

        /// <summary>
        /// Maps the caller's single address onto an application address and a bootloader address
        /// for the chosen protocol, builds the window key and title, and opens the port through
        /// BtlComInterface. The state machine does not start here: btlStmState stays BTL_STATE_NONE
        /// until the Shown handler moves it on. CheckControls runs while deviceConnected is still
        /// Disconnected, so it only disables the update button.
        /// </summary>
        public Form_Bootloader(string comPort, byte Address, string devName, PROTOCOL protocolMode)
        {
            InitializeComponent();
            deviceComPort = comPort;
            deviceName = devName;

            Log.Information("Form_Bootloader:Open:" + comPort + "," + Address.ToString() + "," + devName + "," + protocolMode.ToString());

            // Key for saved bounds and reopen state. For example, port COM3 with address 5 gives
            // the key "COM3,5,BTL".
            windowName = string.Join(",", new string[] { deviceComPort, Address.ToString(), "BTL" });
            
            settings = Settings.Instance;

            switch (protocolMode)
            {
                case PROTOCOL.TALMERO:
                    ifcMode = PROTOCOL.TALMERO;
                    // TALMERO addresses of 224 and above are taken as bootloader addresses, 1 to
                    // 223 as application addresses, and 0 as unknown. BTL_STATE_CONNECTION_MODE
                    // branches on the same split. For example, 230 gives btlAdr 230 and deviceAdr
                    // 0, while 12 gives deviceAdr 12 and btlAdr 0.
                    if (Address >= 224)
                    {
                        btlAdr = Address;
                        deviceAdr = 0;
                    }
                    else if (Address > 0)
                    {
                        btlAdr = 0;
                        deviceAdr = Address;
                    }
                    else
                    {
                        btlAdr = 0;
                        deviceAdr = 0;
                    }
                    break;
                case PROTOCOL.PD16:
                case PROTOCOL.PD16_232:
                case PROTOCOL.PD16_485:
                case PROTOCOL.PD16_BTL:

                    // All PD16 variants share one interface mode, and the given variant is kept in
                    // ifcSubMode. The bootloader address is fixed at 1 whatever address was passed
                    // in.
                    ifcMode = PROTOCOL.PD16;
                    ifcSubMode = protocolMode;
                    deviceAdr = Address;
                    btlAdr = 1;
                    break;
                case PROTOCOL.PD32:
                    // PD32 reaches the application and the bootloader at the same bus address.
                    ifcMode = PROTOCOL.PD32;
                    btlAdr = Address;
                    deviceAdr = Address;
                    break;
            }

            this.Text = "[" + deviceComPort + ":" + Address.ToString() + "] " + deviceName + " (" + ifcMode.ToString() + "-Bootloader)";

            // The interface copies both addresses into its own properties once. Its PD16
            // bootloader commands use that stored btlAdr rather than their address argument, so
            // later changes to the form's btlAdr do not reach them.
            Interface = new BtlComInterface(deviceComPort, ifcMode);
            Interface.applAdr = deviceAdr;
            Interface.btlAdr = btlAdr;

            fwFile = new FwFile();

            CheckControls();
        }

        /// <summary>
        /// Restores the saved window bounds and marks the window to be reopened. It then starts the
        /// state machine by moving it from BTL_STATE_NONE to BTL_STATE_CONNECTION_MODE; the timer
        /// is already running but does nothing in BTL_STATE_NONE until then. The Start BTL / Start
        /// APP buttons are shown only when the developer string contains "devbtl".
        /// </summary>
        private void Form_Bootloader_Shown(object sender, EventArgs e)
        {
            MainForm = (Form_Main)this.MdiParent;
            FormWindowState state;
            Rectangle rc = settings.Bounds(WndType.Device, windowName, out state);

            // An empty rectangle means no bounds were saved for this key, so the default start
            // position is kept.
            if (rc != Rectangle.Empty)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.DesktopBounds = rc;
            }

            settings.ReOpen(windowName, true); //Save Reopen-State as true

            if (btlStmState == BtlStmState.BTL_STATE_NONE)
            {
                btlStmState = BtlStmState.BTL_STATE_CONNECTION_MODE;
            }

            if (settings.CYBERA_DEV_String.Contains("devbtl"))
            {
                btnStartBtl.Visible = true;
                btnStartApp.Visible = true;
            }

        }

        /// <summary>
        /// Sets up the device-info tooltip: it appears after PING_TIMEOUT_ms (1000 ms) and stays up
        /// for 10 s. SetDeviceInfoLabels later fills in its text.
        /// </summary>
        private void Form_Bootloader_Load(object sender, EventArgs e)
        {
            DeviceToolTip.AutomaticDelay = 0;
            DeviceToolTip.AutoPopDelay = 10000;
            DeviceToolTip.InitialDelay = PING_TIMEOUT_ms;
            DeviceToolTip.ReshowDelay = 0;
            DeviceToolTip.ShowAlways = false;
        }

        /// <summary>
        /// Lets the user pick a firmware file, with a filter that depends on the protocol, and
        /// loads it into a new FwFile whose result text goes to the log. The old file object is
        /// replaced even if loading fails. CheckControls runs at the end, even when the dialog is
        /// cancelled, and enables the update button only for a loaded file that matches the
        /// connected device.
        /// </summary>
        private void btnSelectFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog
            {
                Title = "Load Firmware File",
                InitialDirectory = settings.MfwPath,
            };

            switch (ifcMode)
            {
                case PROTOCOL.TALMERO:
                    openFileDialog1.Filter = "Jalnolio Firmware|*.mfw";
                    break;
                case PROTOCOL.PD32:
                    openFileDialog1.Filter = "Jalnolio Firmware|*.bin*";
                    break;
                default:
                    openFileDialog1.Filter = "Jalnolio Firmware|*.mfw;*.hex;*.S";
                    break;
            }

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Remembers the chosen folder so the next dialog opens there.
                settings.MfwPath = Path.GetDirectoryName(openFileDialog1.FileName);
                FilePath = openFileDialog1.FileName;
                label_File.Text = "File: " + Path.GetFileName(FilePath);
                fwFile = new FwFile();
                AddLogText(fwFile.LoadFile(FilePath));

                if (fwFile.fwFileLoaded)
                {
                    lblFileState.Text = "File-Info: ";
                    // For PD32 the label shows the ID and version from the binary header, and the
                    // tooltip lists every header pair on its own line. For example, ID=7 and
                    // VERS=1.3 give "File-Info: FW7 / V 1.3".
                    if (ifcMode == PROTOCOL.PD32)
                    {
                        lblFileState.Text += "FW" + fwFile.binHdrInfo["ID"] + " / ";
                        lblFileState.Text += "V " + fwFile.binHdrInfo["VERS"];
                        string tipTxt = "";
                        foreach (KeyValuePair<string, string> pair in fwFile.binHdrInfo)
                        {
                            tipTxt += pair.Key + "=" + pair.Value + "\n";
                        }

                        FilePathToolTip.SetToolTip(lblFileState, tipTxt);
                        FilePathToolTip.ShowAlways = true;
                    }
                    else
                    {
                        if (fwFile.fwProjectName != null)
                        {
                            lblFileState.Text += fwFile.fwProjectName + " / ";
                        }

                        if (fwFile.fwDevice != null)
                        {
                            lblFileState.Text += fwFile.fwDevice + " / ";
                        }

                        // Variant 0 is treated as absent. Other variants are shown with two
                        // digits, so 2 becomes "V02".
                        if (fwFile.fwVariant != 0)
                        {
                            lblFileState.Text += "V" + fwFile.fwVariant.ToString("D2");
                        }
                    }
                }

                // The file-name tooltip shows the full path and the file's creation and
                // last-access times as FwFile reports them.
                string tip = FilePath + "\n";
                tip += "created: " + fwFile.GetFirmwareFileCreationTime() + "\n";
                tip += "last change: " + fwFile.GetFirmwareFileLastAccessTime() + "\n";
                FilePathToolTip.SetToolTip(label_File, tip);
                FilePathToolTip.ShowAlways = true;
            }

            CheckControls();
        }

        /// <summary>
        /// Only posts the command. BTL_STATE_IDLE takes it up on a later tick once no ping reply is
        /// awaited, so a click made in another state waits until the machine is next idle.
        /// </summary>
        private void btnStartFwUpdate_Click(object sender, EventArgs e)
        {
            flashProg = true;
            btlStmCmd = BtlStmState.BTL_STATE_START_FW_UPDATE;
        }

        /// <summary>
        /// Switches the device into its bootloader without flashing. With flashProg false, the
        /// cycle ends at BTL_INIT_PROG_CYCLE, which goes back to idle with the ping running.
        /// </summary>
        private void btnStartBtl_Click(object sender, EventArgs e)
        {
            AddLogText("DEV:Start Bootloader...");
            flashProg = false;
            btlStmCmd = BtlStmState.BTL_STATE_START_BTL;
        }

        /// <summary>
        /// Jumps straight to the completion exchange, which makes the bootloader start the
        /// application. With flashProg false, the "Flash Complete" log line and the full progress
        /// bar are not shown.
        /// </summary>
        private void btnStartApp_Click(object sender, EventArgs e)
        {
            AddLogText("DEV:Start Application...");
            flashProg = false;
            btlStmCmd = BtlStmState.BTL_STATE_COMPLETE;
        }
        /// <summary>
        /// Refuses to close while an update runs. Otherwise it releases the port handler, saves the
        /// bounds and stores the reopen flag as false, so the window is not restored next time.
        /// </summary>
        private void Form_Bootloader_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (programmingProcessBusy == true)
            {
                e.Cancel = true;
                return; //FW-Update requested, cannot close!
            }

            Interface.ReleasePort();
            settings.Bounds(WndType.Device, windowName, this.DesktopBounds, this.WindowState);
            settings.ReOpen(windowName, false);
            Log.Information("Form_Bootloader:Close:" + this.Text);
        }

        /// <summary>
        /// Runs once per timer interval (10 ms in the designer) and moves the state machine by at
        /// most one state per call, so a send and the poll of its reply always fall on different
        /// ticks. Before the switch, it blinks the activity cell of the status strip when messages
        /// were taken from the receive queue, and logs each state change once.
        /// </summary>
        private void BtlTimer_Tick(object sender, EventArgs e)
        {
            byte value;
            string txt;
            byte vMin, vMaj;
            byte[] data;

            btlTime += BtlTimer.Interval;

            // rxCnt counts the messages the protocol parsers took from the queue since the last
            // tick. Any activity flips the cell between lime green and the control colour, and the
            // counter then starts again from zero.
            if (Interface.rxCnt > 0)
            {
                toolStripStatusLabelProgress.BackColor = toolStripStatusLabelProgress.BackColor == Color.LimeGreen ? SystemColors.Control : Color.LimeGreen;
                Interface.rxCnt = 0;
            }

            if (btlStmStateOld != btlStmState)
            {
                Log.Debug(string.Format("FrmBtl[{0}]{1}:{2} -> {3}", deviceComPort, deviceName, btlStmStateOld, btlStmState));
                btlStmStateOld = btlStmState;
            }

            switch (btlStmState)
            {
                // Common landing state after a connection attempt. It ends any programming
                // session, brings back the close box and checks the update button again against
                // the device info just read.
                case BtlStmState.BTL_STATE_INIT:
                    programmingProcessBusy = false;
                    ControlBox = true;
                    CheckControls();
                    btlStmState = BtlStmState.BTL_STATE_IDLE;
                    break;

                // Runs the keep-alive ping while a device is connected and, between pings, hands a
                // posted button command to the main machine.
                case BtlStmState.BTL_STATE_IDLE:
                    switch (deviceConnected)
                    {
                        // While disconnected no ping is sent, but the command check below still
                        // runs.
                        case DeviceConnect.Disconnected:

                            break;
                        case DeviceConnect.AppConnected:
                        case DeviceConnect.BtlConnected:

                            switch (cycPingState)
                            {
                                // Stop disables the ping timer and leaves the ping cycle halted
                                // until another state sets Start.
                                case CycPingState.Stop:
                                    cycPingTime.Disable();
                                    break;
                                case CycPingState.Start:
                                    cycPingState = CycPingState.Idle;
                                    break;
                                // Idle arms the period timer, and SendPing waits for it to run
                                // out, so pings are spaced CYCLIC_PING_TIME (500 ms) apart.
                                case CycPingState.Idle:
                                    cycPingTime.Set(CYCLIC_PING_TIME);
                                    cycPingState = CycPingState.SendPing;
                                    break;
                                case CycPingState.SendPing:

                                    if (cycPingTime.TimeOver(true))
                                    {
                                        // The ping goes to the connected side: an application ping
                                        // to deviceAdr or a bootloader ping to btlAdr. The buttons
                                        // are set so that only a switch to the other side can be
                                        // requested.
                                        if (deviceConnected == DeviceConnect.AppConnected)
                                        {
                                            btnStartApp.Enabled = false;
                                            btnStartBtl.Enabled = true;
                                            Interface.SendAddressPing(deviceAdr);
                                            cycAdr = deviceAdr;
                                        }
                                        else if (deviceConnected == DeviceConnect.BtlConnected)
                                        {
                                            btnStartApp.Enabled = true;
                                            btnStartBtl.Enabled = false;
                                            Interface.SendBtlPing(btlAdr);
                                            cycAdr = btlAdr;
                                        }

                                        // The same timer now bounds the wait for this ping's
                                        // reply.
                                        cycPingTime.Set(CYCLIC_PING_TIME);
                                        cycPingState = CycPingState.WaitResponse;
                                    }
                                    break;
                                case CycPingState.WaitResponse:
                                    // Any ping reply from the side in use counts as a reply. The
                                    // first reply after one or more misses logs a reconnect.
                                    if ( ((deviceConnected == DeviceConnect.AppConnected) && (Interface.RecvAdressPing(out value)))
                                         || ((deviceConnected == DeviceConnect.BtlConnected) && (Interface.RecvBtlPing(out value))))
                                    {
                                        if(cycPingTimeoutCnt > 0) AddLogText("Device Communication Reconnect");
                                        cycPingTimeoutCnt = 0;
                                        cycPingState = CycPingState.Idle;
                                    }
                                    else
                                    {
                                        // Only the first miss in a run logs "Timeout" and updates
                                        // the status strip; later misses just raise the count.
                                        // Either way the cycle goes back to Idle, so pinging
                                        // carries on.
                                        if (cycPingTime.TimeOver(true))
                                        {
                                            if (cycPingTimeoutCnt == 0)
                                            {
                                                AddLogText("Device Communication Timeout!");
                                                toolStripStatusLabel.Text = string.Format("[{0} : {1}] Timeout", deviceComPort, cycAdr);
                                            }
                                            cycPingTimeoutCnt++;
                                            cycPingState = CycPingState.Idle;
                                        }

                                    }
                                    break;
                            }
                            break;
                    }

                    // A command is taken only when no ping reply is outstanding, so the command's
                    // own exchange never starts while a ping answer may still arrive. The ping is
                    // stopped, and the command becomes the next state. Only the three commands the
                    // buttons post are accepted.
                    if ((cycPingState != CycPingState.WaitResponse) && ((btlStmCmd == BtlStmState.BTL_STATE_START_FW_UPDATE)
                       || (btlStmCmd == BtlStmState.BTL_STATE_START_BTL) || (btlStmCmd == BtlStmState.BTL_STATE_COMPLETE)))
                    {
                        cycPingTime.Disable();
                        cycPingState = CycPingState.Stop;
                        btlStmState = btlStmCmd;
                        btlStmCmd = BtlStmState.BTL_STATE_NONE;
                    }
                    break;

                // First state after the window is shown. TALMERO chooses between a bootloader-only
                // connection and an application probe from the two addresses, while PD16 and PD32
                // always probe the application first.
                case BtlStmState.BTL_STATE_CONNECTION_MODE:
                    Log.Debug(string.Format("BTL_STATE_CONNECTION_MODE : deviceAdr={0} btlAdr={1}", deviceAdr, btlAdr));
                    switch (ifcMode)
                    {
                        case PROTOCOL.TALMERO:

                            if (btlAdr >= 224)
                            {   //only Bootloader-Connection
                                btlStmState = BtlStmState.BTL_STATE_PING_BTL;
                            }
                            else if (deviceAdr > 0)
                            {
                                btlStmState = BtlStmState.BTL_STATE_CHECK_APPL_CONNECT;
                            }
                            else
                            {
                                // With both TALMERO addresses 0 there is nothing to probe, so the
                                // machine rests in BTL_STATE_NONE.
                                AddLogText("unknown device/bootloader addresses");
                                btlStmState = BtlStmState.BTL_STATE_NONE;
                            }
                            break;

                        case PROTOCOL.PD16:
                            btlStmState = BtlStmState.BTL_STATE_CHECK_APPL_CONNECT;
                            break;

                        case PROTOCOL.PD32:
                            btlStmState = BtlStmState.BTL_STATE_CHECK_APPL_CONNECT;
                            break;

                        default:
                            AddLogText("unknown protocol type");
                            btlStmState = BtlStmState.BTL_STATE_ERROR;
                            break;

                    }

                    break;

                // Asks the application for its device info (mode argument 2) and arms the reply
                // timeout.
                case BtlStmState.BTL_STATE_CHECK_APPL_CONNECT:
                    Interface.SendReadDeviceInfo(deviceAdr, 2);
                    Timeout.Set(REPLY_TIMEOUT);
                    btlStmState = BtlStmState.BTL_STATE_CHECK_APPL_CONNECT_REPLY;
                    break;

                // Return codes: -1 fails, 1 delivers the info, 0 means nothing has arrived yet, 2
                // keeps waiting, 3 sends the request again, and 4 means the interface sent a
                // follow-up request itself, so the timeout is armed again. A timeout here is not
                // an error: no application answered, so the bootloader is tried next.
                case BtlStmState.BTL_STATE_CHECK_APPL_CONNECT_REPLY:
                    switch (Interface.ReadDeviceInfo(deviceAdr, out deviceRetState, out deviceInfoReply))
                    {
                        case -1:    //Reply Error
                            SetBtlErrorState("APP ReadDevice: Receive Error!");
                            break;
                        case 1:     //Reply OK
                            SetDeviceInfoLabels(deviceAdr, deviceInfoReply, deviceRetState);
                            AddLogText("Application connected");
                            deviceConnected = DeviceConnect.AppConnected;
                            cycPingState = CycPingState.Start;
                            btlStmState = BtlStmState.BTL_STATE_INIT;
                            break;
                        case 0:     //No Reply
                            if (Timeout.TimeOver(true))
                            {
                                AddLogText("application not running, try connect bootloader");
                                btlStmState = BtlStmState.BTL_STATE_PING_BTL;
                            }
                            break;
                        case 2:     //Reply-Wait OK
                            break;
                        case 3:
                            btlStmState = BtlStmState.BTL_STATE_CHECK_APPL_CONNECT;
                            break;
                        case 4:
                            Timeout.Set(REPLY_TIMEOUT); //wait 500ms for busy replaies
                            break;
                    }
                    break;

                // TALMERO with a known bootloader address skips the ping and reads that
                // bootloader's info directly. Otherwise a ping goes to 224, and the address of the
                // answering bootloader is taken from the reply. PD16 first reopens the port at its
                // bootloader baud rate before pinging.
                case BtlStmState.BTL_STATE_PING_BTL:

                    switch (ifcMode)
                    {
                        case PROTOCOL.TALMERO:
                            if (btlAdr == 0)
                            {
                                Interface.SendBtlPing(224);
                                Timeout.Set(PING_TIMEOUT_ms);
                                btlStmState = BtlStmState.BTL_STATE_WAIT_BTL_PING;
                            }
                            else
                            {
                                btlStmState = BtlStmState.BTL_STATE_CHECK_BTL_INFO;
                            }
                            break;
                        case PROTOCOL.PD16:
                            Interface.SwitchProtocol(RUN_MODE.MODE_BTL);
                            Interface.SendBtlPing(224); //BtlPing to Node-Adr=0 (new active bus adr)
                            Timeout.Set(PING_TIMEOUT_ms);
                            btlStmState = BtlStmState.BTL_STATE_WAIT_BTL_PING;
                            break;

                        case PROTOCOL.PD32:
                            Interface.SendBtlPing(deviceAdr);
                            Timeout.Set(PING_TIMEOUT_ms);
                            btlStmState = BtlStmState.BTL_STATE_WAIT_BTL_PING;
                            break;

                        default:
                            SetBtlErrorState("BTL Ping BTL: unknown protocol type");
                            break;
                    }

                    break;

                // Checks for a reply only once the full ping timeout has run out, so one check
                // after 1000 ms decides. The address in the reply replaces btlAdr.
                case BtlStmState.BTL_STATE_WAIT_BTL_PING:
                    if (Timeout.TimeOver(true))
                    {
                        if (Interface.RecvBtlPing(out value))
                        {
                            btlAdr = value;
                            Log.Debug(string.Format("BTL-Ping reply: {0}", btlAdr));
                            btlStmState = BtlStmState.BTL_STATE_CHECK_BTL_INFO;
                        }
                        else
                        {
                            SetBtlErrorState("BTL Ping Error!");
                        }
                    }
                    break;

                // Same request pattern as the application probe, but sent to the bootloader
                // address.
                case BtlStmState.BTL_STATE_CHECK_BTL_INFO:
                    Interface.BtlSendReadDeviceInfo(btlAdr, 2);
                    Timeout.Set(REPLY_TIMEOUT);
                    btlStmState = BtlStmState.BTL_STATE_CHECK_BTL_INFO_REPLY;
                    break;

                // Here a timeout means nothing answered at all, so the machine settles in idle
                // with the keep-alive ping stopped.
                case BtlStmState.BTL_STATE_CHECK_BTL_INFO_REPLY:
                    switch (Interface.BtlRecvDeviceInfo(btlAdr, out deviceRetState, out deviceInfoReply))
                    {
                        case -1:
                            SetBtlErrorState("BTL ReadDevice: Receive Error!");
                            break;
                        case 1:
                            SetDeviceInfoLabels(btlAdr, deviceInfoReply, deviceRetState);
                            AddLogText("Bootloader connected");
                            deviceConnected = DeviceConnect.BtlConnected;
                            cycPingState = CycPingState.Start;
                            btlStmState = BtlStmState.BTL_STATE_INIT;
                            break;
                        case 0:
                            if (Timeout.TimeOver(true))
                            {
                                AddLogText("no device connected");
                                cycPingState = CycPingState.Stop;
                                btlStmState = BtlStmState.BTL_STATE_INIT;
                            }
                            break;
                        case 2:     //Reply-Wait OK
                            break;
                        case 3:
                            btlStmState = BtlStmState.BTL_STATE_CHECK_BTL_INFO;
                            break;
                    }
                    break;

                // Entry point of an update; without a loaded file it goes back to INIT. Otherwise
                // it locks the window (busy flag set, close box and buttons off), rewinds the
                // block reader and chooses the path. A running application must first be switched
                // into its bootloader. A connected bootloader is read for its info, except in
                // PD16_FREESCALE mode, which goes straight to programming.
                case BtlStmState.BTL_STATE_START_FW_UPDATE:
                    if (fwFile.fwFileLoaded)
                    {
                        programmingProcessBusy = true;
                        ControlBox = false;
                        
                        btlProgress.Value = 0;
                        fwFile.SetupMachineCodeReader();
                        btnSelectFile.Enabled = false;
                        btnStartFwUpdate.Enabled = false;
                        if (deviceConnected == DeviceConnect.AppConnected)
                        {
                            btlStmState = BtlStmState.BTL_STATE_START_BTL;
                        }
                        else
                        {
                            if(Interface.BootloaderMode == PROTOCOL.PD16_FREESCALE)
                            {
                                btlStmState = BtlStmState.BTL_INIT_PROG_CYCLE; //no additional ReadDevice for Freescale-BTL
                            }
                            else
                            {
                                btlStmState = BtlStmState.BTL_STATE_INFO; //read Device-Info, then start write data
                            }
                        }
                    }
                    else
                    {
                        AddLogText("no firmware file loaded!");
                        btlStmState = BtlStmState.BTL_STATE_INIT;
                    }
                    break;
                                   
                // Tells the application to restart into its bootloader. BTL_STATE_WAIT_START_BTL
                // later rewrites the log line added here as a countdown.
                case BtlStmState.BTL_STATE_START_BTL:
                    Interface.SendBtlStart(deviceAdr);
                    Timeout.Set(REPLY_TIMEOUT);
                    AddLogText(string.Format("Start Bootloader: wait {0}ms", REPLY_TIMEOUT));
                    btlStmState = BtlStmState.BTL_STATE_START_BTL_REPLY;
                    break;

                // A successful reply carries the bootloader address to use next: PD32 returns the
                // device address and the PD16 variants return 0. Code 4 re-arms the timeout while
                // the PD16 interface spaces out its "PENDING" and "START" commands, so the reply
                // timeout cannot run out during that delay.
                case BtlStmState.BTL_STATE_START_BTL_REPLY:
                    switch (Interface.RecvBtlStart(deviceAdr, out value))
                    {
                        case -1:
                            SetBtlErrorState("Start Bootloader: Receive Error!");
                            break;
                        case 1:
                            btlAdr = value;
                            Timeout.Set(RECONNECT_DELAY);
                            btlStmState = BtlStmState.BTL_STATE_WAIT_START_BTL;
                            break;
                        case 0:
                            if (Timeout.TimeOver(true))
                            {
                                SetBtlErrorState("Start Bootloader: Timeout!");
                            }
                            break;
                        case 2:     //Reply-Wait OK
                        case 3:
                            break;
                        case 4:
                            Timeout.Set(REPLY_TIMEOUT); //wait 500ms for busy replaies
                            break;
                    }
                    break;

                // Gives the device RECONNECT_DELAY (3000 ms) to restart. The log shows the
                // remaining time rounded down to 100 ms by integer division, so 2870 ms shows as
                // 2800ms. Once the transmit queue is empty, the protocol switch is tried on every
                // tick, but it does real work only the first time: SwitchProtocol returns true at
                // once when the mode already matches.
                case BtlStmState.BTL_STATE_WAIT_START_BTL:
                    OverwriteLogText(string.Format("Start Bootloader: wait {0}ms", Timeout.GetRemainingTime() / 100 * 100));
                    if (!ComManager.Instance.IsTxQueueEmpty(deviceComPort))
                    {
                        //wait until the start command is sent, switching releases the port with its queue
                    }
                    else if (!Interface.SwitchProtocol(RUN_MODE.MODE_BTL))
                    {
                        SetBtlErrorState("SwitchProtocol: Error!");
                    }
                    else if (Timeout.TimeOver(true))
                    {
                        OverwriteLogText("Start Bootloader: OK");
                        btlStmState = BtlStmState.BTL_STATE_INFO;
                    }
                    break;

                // Reads the bootloader's info, whether it was just started or was already running.
                case BtlStmState.BTL_STATE_INFO:
                    Interface.BtlSendReadDeviceInfo(btlAdr, 2);
                    Timeout.Set(REPLY_TIMEOUT);
                    btlStmState = BtlStmState.BTL_STATE_INFO_REPLY;
                    break;

                // The interface's bootloader mode decides the next step, and it may have become
                // PD16_FREESCALE while the application was read. Only TALMERO exchanges protocol
                // versions; PD16 and PD32 go on to the device-name check, and PD16_FREESCALE goes
                // straight to programming. Unlike the connection probe, a timeout here is an
                // error.
                case BtlStmState.BTL_STATE_INFO_REPLY:
                    switch (Interface.BtlRecvDeviceInfo(btlAdr, out deviceRetState, out deviceInfoReply))
                    {
                        case -1:
                            SetBtlErrorState("BTL ReadDeviceInfo: Receive Error!");
                            break;
                        case 1:
                            SetDeviceInfoLabels(btlAdr, deviceInfoReply, deviceRetState);

                            switch (Interface.BootloaderMode)
                            {
                                case PROTOCOL.TALMERO:
                                    btlStmState = BtlStmState.BTL_STATE_EXC_PROTOCOL_INFO;
                                    break;

                                //static communication setup, skip Exchange Protocol Info
                                case PROTOCOL.PD16:
                                    btlStmState = BtlStmState.BTL_STATE_DEVICE_NAME;
                                    break;

                                case PROTOCOL.PD16_FREESCALE:
                                    AddLogText("Waiting for S-record file...");
                                    btlStmState = BtlStmState.BTL_INIT_PROG_CYCLE;    //skip protocol-exc, device-name, reset-protection
                                    break;

                                case PROTOCOL.PD32:
                                    btlStmState = BtlStmState.BTL_STATE_DEVICE_NAME;
                                    break;
                                default:
                                    SetBtlErrorState("BTL ReadBtlDeviceInfo: unknown protocol type");
                                    break;
                            }

                            break;

                        case 0:
                            if (Timeout.TimeOver(true))
                            {
                                SetBtlErrorState("BTL ReadDeviceInfo: Timeout!");
                            }
                            break;
                        case 2:     //Reply-Wait OK
                            break;
                        case 3:
                            btlStmState = BtlStmState.BTL_STATE_INFO;
                            break;
                    }
                    break;

                // Sent only in TALMERO bootloader mode, the one mode whose interface creates a
                // TALMERO protocol object.
                case BtlStmState.BTL_STATE_EXC_PROTOCOL_INFO:
                    Interface.ExchangeProtocolVersion(btlAdr);
                    Timeout.Set(REPLY_TIMEOUT);
                    btlStmState = BtlStmState.BTL_STATE_EXC_PROTOCOL_INFO_REPLY;
                    break;

                // On success both version pairs are logged. With no answer, the exchange counts as
                // unsupported rather than failed, but only once the timeout has passed and the
                // port is free; the update then goes on with the device-name check.
                case BtlStmState.BTL_STATE_EXC_PROTOCOL_INFO_REPLY:
                    switch (Interface.RecvProtocolVersion(btlAdr, out txt, out vMaj, out vMin))
                    {
                        case -1:
                            SetBtlErrorState("BTL Protocol exchange: Receive Error!");
                            break;
                        case 1:
                            AddLogText(string.Format("Protocol: BTL {0}.{1} / PC {2}.{3}", vMaj, vMin, ProtocolVersion.MAJOR, ProtocolVersion.MINOR));
                            btlStmState = BtlStmState.BTL_STATE_DEVICE_NAME;
                            break;
                        case 0:
                            if (Timeout.TimeOver(false) && Interface.IsPortFree())
                            {
                                Timeout.Disable();
                                AddLogText("BTL Protocol exchange not supported"); //do not exit, continue with firmware update
                                btlStmState = BtlStmState.BTL_STATE_DEVICE_NAME;
                            }
                            break;
                        case 2:     //Reply-Wait OK
                        case 3:
                            break;
                    }
                    break;

                // Sends the firmware file's device name for the bootloader to check. PD32 instead
                // asks for its bootloader info into the shared pd32DeviceData, whose
                // btlInfo.applStartAdr the erase and write commands use.
                case BtlStmState.BTL_STATE_DEVICE_NAME:
                    if (fwFile.fwFileLoaded)
                    {
                        Interface.SendBtlCheckDevice(btlAdr, fwFile.fwDevice);
                        Timeout.Set(REPLY_TIMEOUT);
                        btlStmState = BtlStmState.BTL_STATE_DEVICE_NAME_REPLY;
                    }
                    else //if no file is loaded, start application instead
                    {
                        // Reached after Start BTL when no file is loaded: the bootloader is left
                        // running and kept alive by the ping, except in PD16_FREESCALE mode, where
                        // no ping is sent.
                        deviceConnected = DeviceConnect.BtlConnected;
                        cycPingState = (Interface.BootloaderMode == PROTOCOL.PD16_FREESCALE) ? CycPingState.Stop : CycPingState.Start;
                        btlStmState = BtlStmState.BTL_STATE_IDLE;
                    }
                    break;

                case BtlStmState.BTL_STATE_DEVICE_NAME_REPLY:
                    // The bootloader answers 0 when the file's device name matches. Any other code
                    // is looked up to get the error text.
                    switch (Interface.RecvBtlCheckDevice(btlAdr, out btlRetCode))
                    {
                        case -1:
                            SetBtlErrorState("Device-Check: Receive Error!");
                            break;
                        case 1:
                            if (btlRetCode == 0)
                            {
                                AddLogText("Device-Check: OK");
                                btlStmState = BtlStmState.BTL_INIT_PROG_CYCLE;
                            }
                            else
                            {
                                SetBtlErrorState("Device-Check: " + TalmeroProtocol.BtlRet2String[btlRetCode]);
                            }
                            break;
                        case 0:
                            if (Timeout.TimeOver(true))
                            {
                                SetBtlErrorState("Device-Check: Timeout!");
                            }
                            break;
                        case 2:     //Reply-Wait OK
                        case 3:
                            break;
                    }
                    break;

                // Common start of programming: the device is from now on treated as
                // bootloader-connected, and the block counter restarts. With flashProg false
                // (Start BTL button) nothing is written and the machine goes back to idle with the
                // ping on. TALMERO, PD16 and PD32 erase first. PD16_FREESCALE has no erase step
                // and sizes the bar as the block count plus 5.
                case BtlStmState.BTL_INIT_PROG_CYCLE:
                    deviceConnected = DeviceConnect.BtlConnected;
                    SequenceNumber = 0;
                    if (flashProg)
                    {
                        refreshDeviceConnectionRequest = true;
                        switch (Interface.BootloaderMode)
                        {
                            case PROTOCOL.TALMERO:
                            case PROTOCOL.PD16:
                                btlStmState = BtlStmState.BTL_STATE_ERASE;
                                break;
                            case PROTOCOL.PD16_FREESCALE:
                                btlProgress.Maximum = fwFile.MachineCodeBlockCount + 5;
                                btlProgress.Step = 1;
                                AddLogText($"Write Flash: {SequenceNumber} / {fwFile.MachineCodeBlockCount}");
                                btlStmState = BtlStmState.BTL_STATE_FLASH;
                                break;
                            case PROTOCOL.PD32:
                                btlStmState = BtlStmState.BTL_STATE_ERASE;
                                break;
                            default:
                                SetBtlErrorState("BTL_INIT_PROG_CYCLE: unknown protocol type");
                                break;
                        }
                    }
                    else
                    {
                        cycPingState = CycPingState.Start;
                        btlStmState = BtlStmState.BTL_STATE_IDLE;
                    }
                    break;

                // Starts the erase with a 20 s reply timeout and a 1 s progress tick; btlEraseStep
                // set to -1 marks that no step count is known yet. The bar is first sized as the
                // block count plus 10 and is resized when the first progress reply arrives.
                case BtlStmState.BTL_STATE_ERASE:
                    Interface.SendBtlFlashErase(btlAdr);
                    Timeout.Set(20000); // 20sec for eraseing (needed for type T17 devives over RS485 bus)
                    EraseTime.Set(PING_TIMEOUT_ms); // 1sec for eraseing (needed for led blinking in case of long erase time (type T17 devives)))
                    btlStmState = BtlStmState.BTL_STATE_ERASE_REPLY;
                    btlEraseStep = -1;
                    AddLogText("Erase Flash: ...");
                    btlProgress.Maximum = fwFile.MachineCodeBlockCount + 10;
                    btlProgress.Step = 1;
                    break;

                case BtlStmState.BTL_STATE_ERASE_REPLY:
                    switch (Interface.RecvBtlFlashErase(btlAdr, out btlRetCode))
                    {
                        case -1:
                            SetBtlErrorState("Erase Flash: Receive Error!");
                            break;
                        // A final 0 ends the erase. "Write Flash: 0 / N" is added as a new log
                        // line, which the write loop then rewrites in place.
                        case 1:
                            if (btlRetCode == 0)
                            {
                                btlProgress.PerformStep();
                                OverwriteLogText("Erase Flash: OK");
                                AddLogText($"Write Flash: {SequenceNumber} / {fwFile.MachineCodeBlockCount}");
                                btlStmState = BtlStmState.BTL_STATE_FLASH;
                            }
                            else
                            {
                                SetBtlErrorState("ERROR: " + TalmeroProtocol.BtlRet2String[btlRetCode]);
                            }
                            break;
                        // Code 2 is a progress report whose btlRetCode counts the remaining steps.
                        // The first report sets the total to that value plus 1 and resizes the
                        // bar; later reports show done/total. Example: a first report of 7 gives a
                        // total of 8 and shows "1 / 8", and a later report of 5 shows "3 / 8".
                        case 2:    //erase progress
                            if (btlEraseStep == -1)
                            {
                                btlEraseStep = btlRetCode + 1;
                                btlProgress.Maximum = (int)(btlEraseStep + fwFile.MachineCodeBlockCount + 5);
                                btlProgress.Step = 1;
                                OverwriteLogText($"Erase Flash: 1 / {btlEraseStep}");
                            }
                            else
                            {
                                OverwriteLogText($"Erase Flash: {btlEraseStep - btlRetCode} / {btlEraseStep}");
                            }
                            btlProgress.PerformStep();
                            break;
                        case 0:
                            // PD32 sends no progress replies, so the bar moves one step for each
                            // elapsed second instead. The 20 s timeout still ends the wait.
                            if((Interface.BootloaderMode == PROTOCOL.PD32) && (EraseTime.TimeOver(true)))
                            {
                                btlProgress.PerformStep();
                                EraseTime.Set(PING_TIMEOUT_ms);
                            }

                            if (Timeout.TimeOver(true))
                            {
                                SetBtlErrorState("Erase Flash: Timeout!");
                            }
                            break;
                        case 3:
                            break;
                       }
                    break;

                // Fetches block SequenceNumber from the reader. When none is left, the write is
                // finished and the completion exchange begins. Each block gets 5 s for its reply.
                case BtlStmState.BTL_STATE_FLASH:
                    if (fwFile.GetNextDataRecordBlock(SequenceNumber, out data))
                    {
                        Interface.SendBtlFlashWrite(btlAdr, SequenceNumber, data);
                        Timeout.Set(5000);
                        btlStmState = BtlStmState.BTL_STATE_FLASH_REPLY;
                    }
                    else
                    {
                        OverwriteLogText("Write Flash: OK");
                        btlStmState = BtlStmState.BTL_STATE_COMPLETE;
                    }
                    break;

                case BtlStmState.BTL_STATE_FLASH_REPLY:
                    // Code 0 moves on to the next block. Codes 1 and 2 keep waiting without
                    // touching the timeout, so the 5 s limit still applies. Any code not handled
                    // here aborts with its error text.
                    switch (Interface.RecvBtlFlashWrite(btlAdr, out btlRetCode))
                    {
                        case -1:
                            SetBtlErrorState("Flash Write: Receive Error!");
                            break;
                        case 1:
                            switch (btlRetCode)
                            {
                                case 0:
                                    SequenceNumber++;
                                    btlProgress.PerformStep();
                                    OverwriteLogText($"Write Flash: {SequenceNumber} / {fwFile.MachineCodeBlockCount}");
                                    btlStmState = BtlStmState.BTL_STATE_FLASH;
                                    break;
                                case 1:
                                case 2:
                                    break;
                                case 3:                       
                                    SequenceNumber++;
                                    btlProgress.PerformStep();
                                    OverwriteLogText($"Write Flash: {SequenceNumber} / {fwFile.MachineCodeBlockCount}"); //found at backup file, maybe the sequence number was not received, continue with the rest
                                    btlStmState = BtlStmState.BTL_STATE_FLASH;
                                    break;
                                default:
                                    SetBtlErrorState("ERROR: " + TalmeroProtocol.BtlRet2String[btlRetCode]);
                                    break;
                            }
                            break;
                        case 0:
                            if (Timeout.TimeOver(true))
                            {
                                SetBtlErrorState("Flash Write: Timeout!");
                            }
                            break;
                        case 2:     //Reply-Wait OK
                        case 3:
                            break;
                      
                    }
                    break;

                // Reports the number of blocks written. On the Start APP path no cycle has reset
                // SequenceNumber, so whatever value it holds is sent.
                case BtlStmState.BTL_STATE_COMPLETE:
                    Interface.SendBtlFlashComplete(btlAdr, SequenceNumber);
                    Timeout.Set(REPLY_TIMEOUT);
                    btlStmState = BtlStmState.BTL_STATE_COMPLETE_REPLY;
                    break;

                case BtlStmState.BTL_STATE_COMPLETE_REPLY:
                    // On success this re-enables the file and update buttons, clears the device
                    // labels with an empty info string and gives the application RECONNECT_DELAY
                    // to start. PD32 reaches success only after two replies, because its interface
                    // answers the verify reply with a start-application request.
                    switch (Interface.RecvBtlFlashComplete(btlAdr, out btlRetCode))
                    {
                        case -1:
                            SetBtlErrorState("Flash Complete: Receive Error!");
                            break;
                        case 1:
                            if (btlRetCode == 0)
                            {
                                if (flashProg)
                                {
                                    AddLogText("Flash Complete: OK");
                                    btlProgress.Value = btlProgress.Maximum;
                                }
                                AddLogText("Start Application");

                                btnSelectFile.Enabled = true;
                                btnStartFwUpdate.Enabled = true;

                                flashProg = false;

                                SetDeviceInfoLabels(0, "", 0);

                                Timeout.Set(RECONNECT_DELAY);
                                btlStmState = BtlStmState.BTL_STATE_WAIT_START_APP;
                            }
                            else
                            {
                                SetBtlErrorState("ERROR: " + TalmeroProtocol.BtlRet2String[btlRetCode]);
                            }
                            break;
                        case 0:
                            if (Timeout.TimeOver(true))
                            {
                                SetBtlErrorState("Flash Complete: Timeout!");
                            }
                            break;
                        case 2:     //Reply-Wait OK
                        case 3:
                            break;
                    }
                    break;

                // Runs on every tick until the delay ends. It clears the busy flag and switches
                // the interface back to application mode; plain PD16 reopens the port at 9600 baud
                // and sends its finish command. It then probes the application again as at
                // startup. A TALMERO session opened on a bootloader-only address has no
                // application address, so it stops in BTL_STATE_NONE.
                case BtlStmState.BTL_STATE_WAIT_START_APP:
                    programmingProcessBusy = false;
                    ControlBox = true;
                    OverwriteLogText(string.Format("Start Application: wait {0}ms", Timeout.GetRemainingTime() / 100 * 100));
                    if (!Interface.SwitchProtocol(RUN_MODE.MODE_APP))
                    {
                        SetBtlErrorState("SwitchProtocol: Error!");
                    }
                    else if (Timeout.TimeOver(true))
                    {
                        switch (ifcMode)
                        {
                            case PROTOCOL.TALMERO:
                                if (deviceAdr > 0)
                                {
                                    OverwriteLogText("Start Application: OK");
                                    btlStmState = BtlStmState.BTL_STATE_CHECK_APPL_CONNECT;
                                }
                                else
                                {
                                    AddLogText("unknown application address, use \"Refresh\" button");
                                    btlStmState = BtlStmState.BTL_STATE_NONE;
                                }
                                break;
                            case PROTOCOL.PD16:
                            case PROTOCOL.PD32:
                                OverwriteLogText("Start Application: OK");
                                btlStmState = BtlStmState.BTL_STATE_CHECK_APPL_CONNECT;
                                break;
                            default:
                                SetBtlErrorState("BTL_STATE_WAIT_START_APP: unknown protocol type");
                                break;
                        }
                    }
                    break;

                // Logs the stored error text and unlocks the window. In PD16_FREESCALE mode, if
                // the bootloader still reports that it waits for an S-record file, the machine
                // rests in idle with an empty firmware file so another file can be chosen.
                // Otherwise the device is marked disconnected, both buttons are disabled and the
                // machine stops in BTL_STATE_NONE, where later ticks do nothing.
                case BtlStmState.BTL_STATE_ERROR:
                    Log.Error(">>> BTL_STATE_ERROR: " + btlErrorText + " <<<");
                    AddLogText("Bootloader Error");
                    this.programmingProcessBusy = false;
                    ControlBox = true;
                    if (Interface.IsBtlWaiting())
                    {
                        btnSelectFile.Enabled = true;
                        btnStartFwUpdate.Enabled = false;

                        fwFile = new FwFile();

                        btlStmState = BtlStmState.BTL_STATE_IDLE;   //don't search, wait here until Btl File is loaded
                    }
                    else
                    {
                        deviceConnected = DeviceConnect.Disconnected;
                        btnSelectFile.Enabled = false;
                        btnStartFwUpdate.Enabled = false;

                        btlStmState = BtlStmState.BTL_STATE_NONE;
                    }
                    break;

                case BtlStmState.BTL_STATE_NONE:
                    break;
            }

        }

        /// <summary>
        /// Stores the text for the error state's log entry, shows it in the list box and switches
        /// state. The error state itself runs on the next tick.
        /// </summary>
        private void SetBtlErrorState(string txt)
        {
            btlErrorText = txt;
            AddLogText(btlErrorText);
            btlStmState = BtlStmState.BTL_STATE_ERROR;
        }

        /// <summary>
        /// Parses "key=value;" pairs into deviceInfo and builds the summary label. It prefers
        /// PROJECT_NAME over DEVICE_NAME over NAME, and APP_INFO over BTL_INFO. For
        /// "DEVICE_NAME=X;BUILD_CFG=BTL;APP_INFO=115200 Bd;" the label reads "Device-Info: X / BTL
        /// / 115200 Bd" and the title becomes "[port : adr] X (mode)". An empty string empties the
        /// dictionary and leaves just "Device-Info: ".
        /// </summary>
        private void SetDeviceInfoLabels(byte adr, string devInfo, byte devRetState)
        {
            deviceInfo.Clear();
            string[] kvp = devInfo.Split(';');
            foreach (string x in kvp)
            {
                if(x.Length >0)
                {
                    // Only the text between the first and second '=' becomes the value, so "A=b=c"
                    // is stored as A=b.
                    string[] k = x.Split('=');
                    deviceInfo.Add(k[0], k[1]);
                }
            }

            try
            {
                lblDeviceInfo.Text = "Device-Info: ";
                if (deviceInfo.ContainsKey("PROJECT_NAME"))
                {
                    lblDeviceInfo.Text += deviceInfo["PROJECT_NAME"];
                }
                else if (deviceInfo.ContainsKey("DEVICE_NAME"))
                {
                    lblDeviceInfo.Text += deviceInfo["DEVICE_NAME"];
                }
                else if (deviceInfo.ContainsKey("NAME")) //PD32?
                {
                    // A NAME entry is copied to DEVICE_NAME so that the window title below and
                    // CheckControls find it under that key.
                    deviceInfo.Add("DEVICE_NAME", deviceInfo["NAME"]);
                    lblDeviceInfo.Text += deviceInfo["DEVICE_NAME"];
                }


                if (deviceInfo.ContainsKey("BUILD_CFG"))
                {
                    lblDeviceInfo.Text += " / " + deviceInfo["BUILD_CFG"];
                }


                if (deviceInfo.ContainsKey("APP_INFO"))
                {
                    lblDeviceInfo.Text += " / " + deviceInfo["APP_INFO"];
                }
                else if (deviceInfo.ContainsKey("BTL_INFO"))
                {
                    lblDeviceInfo.Text += " / " + deviceInfo["BTL_INFO"];
                }


                DeviceToolTip.SetToolTip(lblDeviceInfo, devInfo.Replace(";", "\n"));
                DeviceToolTip.ShowAlways = true;

                // Status bits are shown only for TALMERO replies that include BTL_INFO. For
                // example, devRetState 0x03 gives "BTL-State: SW-Reset,valid NVM-Mark,no
                // ApplAdr,".
                if (ifcMode == PROTOCOL.TALMERO)
                {
                    if (deviceInfo.ContainsKey("BTL_INFO"))
                    {
                        lblBtlState.Text = "BTL-State: ";
                        lblBtlState.Text += ((devRetState & 0x01) == 0 ? "no SW-Reset," : "SW-Reset,");
                        lblBtlState.Text += ((devRetState & 0x02) == 0 ? "no NVM-Mark," : "valid NVM-Mark,");
                        lblBtlState.Text += ((devRetState & 0x04) == 0 ? "no ApplAdr," : "ApplAdr,");
                        lblBtlState.Text += ((devRetState & 0x80) == 0 ? "" : "ERROR,");
                    }
                    else
                    {
                        lblBtlState.Text = "";
                    }
                }
                else
                {
                    lblBtlState.Text = "";
                }
                
                if (deviceInfo.ContainsKey("DEVICE_NAME"))
                {
                    this.Text = "[" + deviceComPort + " : " + adr.ToString() + "] " + deviceInfo["DEVICE_NAME"] + " (" + ifcMode + ")";
                }
            }
            catch  
            {
                // If building the labels throws, simpler fallback texts replace them and the
                // tooltip is cleared.
                lblDeviceInfo.Text = "Detected Device:";
                DeviceToolTip.SetToolTip(lblDeviceInfo, "");
                DeviceToolTip.ShowAlways = true;

                lblBtlState.Text = "";
            }
        }

        /// <summary>
        /// Enables the update button only when a device is connected, a file is loaded and the file
        /// matches the device info. The file's variant chooses the test: 1 and 100 compare device
        /// names, 2 needs a matching project name or a device name equal to both, and 101 compares
        /// numeric IDs. Any other variant is accepted only on a PD16 bootloader, after a warning. A
        /// loaded file that fails its test logs a mismatch and shows a warning box.
        /// </summary>
        private void CheckControls()
        {
            btnStartFwUpdate.Enabled = false;
            if (deviceConnected != DeviceConnect.Disconnected) //update active only if device connected
            {

                if (fwFile.fwFileLoaded)
                {
                    switch (fwFile.fwVariant)
                    {
                        case 1: // BTL: check "Device" only, case sensitive
                            if (fwFile.fwDevice == deviceInfo["DEVICE_NAME"])
                            {
                                btnStartFwUpdate.Enabled = true;
                            }
                            break;
                        case 2: // APPL: check options described in Firmware file name 
                            if (deviceInfo.ContainsKey("PROJECT_NAME") && ((fwFile.fwProjectName == deviceInfo["PROJECT_NAME"]) || //Project name must be unique
                                (deviceInfo.ContainsKey("DEVICE_NAME") && (fwFile.fwDevice == deviceInfo["DEVICE_NAME"]) && (deviceInfo["DEVICE_NAME"] == deviceInfo["PROJECT_NAME"]))))    //invalid Build-Cfg if PROJECT_NAME is missing!
                            {
                                btnStartFwUpdate.Enabled = true;
                            }

                            break;
                        case 100: // BSL Freescale (HC908)
                            if (fwFile.fwDevice == deviceInfo["DEVICE_NAME"])
                            {
                                btnStartFwUpdate.Enabled = true;
                            }
                            break;

                        case 101: //BSL PD32
                            // Both IDs are converted to numbers before the comparison, so "007"
                            // from the header matches "7" from the device.
                            if (Convert.ToUInt32(fwFile.binHdrInfo["ID"]) == Convert.ToUInt32(deviceInfo["ID"]))
                            {
                                btnStartFwUpdate.Enabled = true;
                            }

                            break;

                        default:

                            if ((ifcMode == PROTOCOL.PD16) && (deviceInfo["BUILD_CFG"] == "BTL"))
                            {
                                AddLogText("Selected firmware must be verified with bootloader!");
                                TalmeroMessageBox.Show("Selected firmware must be verified with bootloader", "FW-Update", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                btnStartFwUpdate.Enabled = true;
                            }
                            break;
                    }

                    if (btnStartFwUpdate.Enabled == false)
                    {
                        btnStartFwUpdate.Enabled = false;
                        AddLogText("Firmware does not match the device!");
                        TalmeroMessageBox.Show("Firmware does not match the device", "FW-Update", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Appends a line and scrolls so the newest entry stays visible.
        /// </summary>
        private void AddLogText(string Text)
        {
            listBox_Log.Items.Add(Text);
            listBox_Log.TopIndex = listBox_Log.Items.Count - 1;
        }

        /// <summary>
        /// Replaces the last line instead of adding one, so counters such as "Write Flash: n / N"
        /// update in place. It needs at least one existing entry.
        /// </summary>
        private void OverwriteLogText(string Text)
        {
            listBox_Log.Items[listBox_Log.Items.Count - 1] = Text;
            listBox_Log.TopIndex = listBox_Log.Items.Count - 1;
        }

        /// <summary>
        /// Protocol adapter owned by the form. The constructor creates the handler object for the
        /// chosen protocol and registers BootloaderRxHandler with ComManager. Received messages
        /// wait in btlRxMsg until a parser pulls them through GetRxMsg. Application commands
        /// dispatch on protocolMode, and several bootloader steps dispatch on bootloaderMode, which
        /// starts equal to it and becomes PD16_FREESCALE for a PD16 device without an MBTL01
        /// bootloader.
        /// </summary>
        class BtlComInterface
        {
            TalmeroProtocol talmeroIfc;
            PD16Protocol pd16Ifc;
            PD32Protocol pd32Ifc;

            PROTOCOL protocolMode;
            PROTOCOL bootloaderMode;
            /// <summary>
            /// Records whether the port is on the application or the bootloader side for
            /// SwitchProtocol. Only the PD16 constructor path sets it to MODE_APP explicitly.
            /// </summary>
            RUN_MODE runMode;

            ComManager ComMgr = ComManager.Instance;
            
            string comPort;
            /// <summary>
            /// deviceId comes from PD16 parameter 1. deviceName starts as "Unidentified" and is
            /// reused when PD16 bootloader info is built. asciiResp keeps the last ASCII bootloader
            /// reply, which the check, erase and write receivers and IsBtlWaiting all read.
            /// </summary>
            int deviceId;
            int currentBaudrate;
            string deviceName = "Unidentified";
            string pd16DeviceInfo = "";
            string asciiResp = "";

            /// <summary>
            /// Replaced with a fresh object before each PD32 ping or detect request, and filled by
            /// the PD32 parsers. Its btlInfo.applStartAdr sets where erase and write begin.
            /// </summary>
            PD32Protocol.P32DeviceData pd32DeviceData = new PD32Protocol.P32DeviceData();

            /// <summary>
            /// Looked up from the PD16 device id in ReadDeviceInfo. It supplies the baud rate and
            /// the start parameter number used in PD16_FREESCALE mode.
            /// </summary>
            BtlDeviceProperties.BtlDeviceProp btlDeviceProp;

            private const string STR_FREESCALE_WAITING = "Waiting for S-record file";
            private const string STR_FREESCALE_COMPLETE = "Download Complete";
            private const string STR_FREESCALE_ERROR = "Error: ";
            private const ushort ERR_SREC_CKSUM = 0x01;
            private const ushort ERR_SREC_TYPE = 0x02;
            private const ushort ERR_HFM_ACCERR = 0x04;
            private const ushort ERR_HFM_PVIOL = 0x08;
            private const ushort ERR_HFM_PROG = 0x10;
            private const ushort ERR_START_ADDR = 0x20;
            private const ushort ERR_SCI_RX = 0x40;

            public byte applAdr { get; set; }
            public byte btlAdr { get; set; }

            public PROTOCOL BootloaderMode
            {
                get
                {
                    return this.bootloaderMode;
                }
            }

            Queue<MsgData> btlRxMsg = new Queue<MsgData>();

            /// <summary>
            /// Raised for every message handed to a parser. The form's tick reads it to blink the
            /// activity cell and resets it to 0.
            /// </summary>
            public int rxCnt;

            /// <summary>
            /// Opens the port for the chosen protocol with this object's receive handler. PD16
            /// starts at 9600 baud in application mode, while TALMERO and PD32 pass 0 as the rate.
            /// For any other mode no protocol object is created and no port is opened.
            /// </summary>
            public BtlComInterface(string com, PROTOCOL mode)
            {
                comPort = com;
                protocolMode = mode;
                bootloaderMode = mode;
                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        talmeroIfc = new TalmeroProtocol();
                        ComMgr.ConnectPort(comPort, PROTOCOL.TALMERO, BootloaderRxHandler, 0);
                        break;
                    case PROTOCOL.PD16:
                        pd16Ifc = new PD16Protocol();
                        ComMgr.ConnectPort(comPort, PROTOCOL.PD16, BootloaderRxHandler, 9600);
                        currentBaudrate = 9600;
                        runMode = RUN_MODE.MODE_APP;
                        break;
                    case PROTOCOL.PD32:
                        pd32Ifc = new PD32Protocol();
                        ComMgr.ConnectPort(comPort, PROTOCOL.PD32, BootloaderRxHandler, 0);
                        break;

                    default:
                        break;
                }
            }

            private void BtlComIfcLog(string s)
            {
                Log.Debug("BtlComIfc[" + comPort + "]:" + s);
            }

            /// <summary>
            /// Moves the port between the application side and the bootloader side. It returns true
            /// at once when already in the requested mode, so callers may repeat it on every tick.
            /// TALMERO and PD32 only record the mode. Plain PD16 reopens at 9600 (application) or
            /// 115200 (bootloader) and sends "BTL FINISHED" when leaving the bootloader.
            /// PD16_FREESCALE reopens only if its target rate differs from the current one. A
            /// failed reconnect returns false and leaves the mode unchanged.
            /// </summary>
            public bool SwitchProtocol(RUN_MODE newMode)
            {
                bool ret = false;

                if (runMode != newMode)
                {
                    int baud;
                    switch (protocolMode)
                    {
                        case PROTOCOL.TALMERO:
                            runMode = newMode; //dummy switch, no timeout required for connect
                            ret = true;
                            break;

                        case PROTOCOL.PD16:
                            switch (bootloaderMode)
                            {
                                case PROTOCOL.PD16:

                                    baud = (newMode == RUN_MODE.MODE_APP) ? 9600 : 115200;
                                    ComMgr.ReleasePort(comPort, BootloaderRxHandler);
                                    if (ComMgr.ConnectPort(comPort, PROTOCOL.PD16, BootloaderRxHandler, baud) == true)
                                    {
                                        BtlComIfcLog($"Switch PROTOCOL.PD16 to {baud}");
                                        runMode = newMode;

                                        if (runMode == RUN_MODE.MODE_APP)
                                        {
                                            //exit bootloader, exec software reset
                                            pd16Ifc.SendAsciiCmd(comPort, 0, "BTL", "FINISHED", 300);
                                        }

                                        ret = true;
                                    }

                                    break;

                                case PROTOCOL.PD16_FREESCALE:
                                    baud = (newMode == RUN_MODE.MODE_APP) ? 9600 : btlDeviceProp.baudrate;
                                    if (baud != currentBaudrate)
                                    {
                                        ComMgr.ReleasePort(comPort, BootloaderRxHandler);
                                        if (ComMgr.ConnectPort(comPort, PROTOCOL.PD16, BootloaderRxHandler, baud) == true)
                                        {
                                            BtlComIfcLog($"Switch PROTOCOL.PD16_FREESCALE to {baud}");
                                            runMode = newMode;
                                            currentBaudrate = baud;
                                            ret = true;
                                        }
                                    }
                                    else
                                    {
                                        BtlComIfcLog($"Stay PROTOCOL.PD16_FREESCALE at {baud}");
                                        runMode = newMode;
                                        currentBaudrate = baud;
                                        ret = true;
                                    }

                                    break;

                                default:
                                    //no action
                                    break;
                            }
                            break;

                        case PROTOCOL.PD32:
                            runMode = newMode; //dummy switch, no timeout required for connect
                            ret = true;
                            break;

                        default:
                            break;
                    }

                }
                else
                {
                    ret = true;
                }

                return ret;
            }

            /// <summary>
            /// Receive targets for out/ref values these methods do not need, shared by several
            /// receivers.
            /// </summary>
            byte dmyB;
            string dmyS;
            /// <summary>
            /// Returns false outside PD16_FREESCALE mode. In that mode it polls a reply through
            /// RecvBtlFlashWrite, which updates asciiResp, and then looks for the bootloader's
            /// "Waiting for S-record file" banner.
            /// </summary>
            public bool IsBtlWaiting()
            {
                bool ret = false;

                if (bootloaderMode == PROTOCOL.PD16_FREESCALE)
                {
                    RecvBtlFlashWrite(0, out dmyB);
                    if ((asciiResp.Contains(STR_FREESCALE_WAITING)))
                    {
                        ret = true;
                    }
                }

                return ret;
            }

            public void ReleasePort()
            {
                ComMgr.ReleasePort(comPort, BootloaderRxHandler);
            }

            public bool IsPortFree()
            {
                return ComMgr.IsPortFree(comPort);
            }

            /*********************** Check Device/Normal Mode ******************/
            public void SendAddressPing(byte adr)
            {
                // PD16 has no separate ping, so it reads parameter 1 from applAdr and ignores the
                // address argument. PD32 clears its device data and sends a check-device request.
                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        talmeroIfc.SendAddressPing(comPort, adr);
                        break;
                    case PROTOCOL.PD16:
                        pd16Ifc.SendReadParaValue(comPort, applAdr, PD16Protocol.PD16.MODE_16BIT, 1, 300);
                        break;
                    case PROTOCOL.PD32:
                        pd32DeviceData = new PD32Protocol.P32DeviceData();
                        pd32Ifc.SendCheckDevice(comPort, adr);
                        break;
                }
            }

            /// <summary>
            /// True when a reply of the ping's kind was parsed. Only the TALMERO parser fills in
            /// the address; the other protocols leave it at 0.
            /// </summary>
            public bool RecvAdressPing(out byte DeviceAddress)
            {
                DeviceAddress = 0;
                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        return talmeroIfc.RecvAdressPing(comPort, out DeviceAddress, GetRxMsg);
                    case PROTOCOL.PD16:
                        return (pd16Ifc.ParsePD16Response(comPort, out PD16Data RxData, GetRxMsg) == 1);
                    case PROTOCOL.PD32:
                        return (pd32Ifc.ParseConfigResponse(comPort, DeviceAddress, ref pd32DeviceData, GetRxMsg) == 1);

                    default:
                        return false;
                }
            }

            /*********************** Check Device/Bootloader Mode ******************/
            public void SendBtlPing(byte adr)
            {
                // The PD16 bootloader ping is command 0x01 with an empty payload, sent to the
                // stored btlAdr; the same command serves as the PD16 bootloader info request.
                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        talmeroIfc.SendBtlPing(comPort, adr);
                        break;
                    case PROTOCOL.PD16:
                        byte[] data = { };
                        pd16Ifc.SendBtlCmd(comPort, btlAdr, 0x01, data, 300);
                        break;

                    case PROTOCOL.PD32:
                        pd32DeviceData = new PD32Protocol.P32DeviceData();
                        pd32Ifc.SendCheckDevice(comPort, adr);
                        break;
                }
            }

            /// <summary>
            /// For PD32, only a detect reply whose services field has bit 0x02 set counts as a
            /// bootloader, and its bus address is returned.
            /// </summary>
            public bool RecvBtlPing(out byte DeviceAddress)
            {
                DeviceAddress = 0;
                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        return talmeroIfc.RecvBtlPing(comPort, out DeviceAddress, GetRxMsg);
                    case PROTOCOL.PD16:
                        return (pd16Ifc.RecvBtlResponse(comPort, out dmyB, ref dmyS, GetRxMsg) == 1);
                    case PROTOCOL.PD32:
                        if ((pd32Ifc.ParseConfigResponse(comPort, DeviceAddress, ref pd32DeviceData, GetRxMsg) == 1)
                            && (pd32DeviceData.cfgCmd == PD32Protocol.CFG_CMD.CFG_DETECT_REPLY)
                            && ((pd32DeviceData.services & 0x02) == 0x02)) //Bootloader connected
                        {
                            DeviceAddress = pd32DeviceData.busAdr;
                            return true;
                        }
                        return false;
                    default:
                        return false;
                }
            }

            /****************** Read Device Info ********************/
            public void SendReadDeviceInfo(byte DeviceAddress, byte mode)
            {
                // For PD16 this restarts the multi-step read at REQ_DEV_ID, which ReadDeviceInfo
                // then walks through.
                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        talmeroIfc.SendReadDeviceInfo(comPort, DeviceAddress, mode);
                        break;
                    case PROTOCOL.PD16:
                        pd16DeviceStep = PD16Step.REQ_DEV_ID;
                        pd16Ifc.SendReadParaValue(comPort, applAdr, PD16Protocol.PD16.MODE_16BIT, 1, 300);
                        break;
                    case PROTOCOL.PD32:
                        pd32DeviceData = new PD32Protocol.P32DeviceData();
                        pd32Ifc.SendDetectDevice(comPort, DeviceAddress, 500);
                        break;
                }
            }

            private enum PD16Step
            {
                NUL,
                REQ_DEV_ID,
                REQ_FW,
                REQ_HW,
                REQ_ASCII_DEV,
                REQ_ASCII_FW,
                ASCII_BTL_PEND,
                ASCII_BTL_START,
                FREESCALE_BTL_START,
                FREESCALE_BTL_INIT
            }

            private PD16Step pd16DeviceStep = PD16Step.NUL;
            private int pd16Delay;

            /// <summary>
            /// Returns -1 for an unknown protocol, 0 while waiting, 4 after sending the next
            /// request of a multi-step read, and 1 with the assembled "key=value;" string. PD16
            /// reads the device id (parameter 1) and looks up the device's properties. An MBTL01
            /// device then answers ASCII DEVICENAME and FWVERSION queries; any other device
            /// switches to PD16_FREESCALE mode and gives firmware and hardware info from parameters
            /// 2 and 3.
            /// </summary>
            public int ReadDeviceInfo(byte DeviceAddress, out byte deviceState, out string deviceInfo)
            {
                int ret = 0;
                deviceState = 0;
                deviceInfo = "";

                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        ret = talmeroIfc.ReadDeviceInfo(comPort, DeviceAddress, out deviceState, out deviceInfo, GetRxMsg);
                        break;

                    case PROTOCOL.PD16:

                        switch (pd16DeviceStep)
                        {
                            case PD16Step.REQ_DEV_ID:
                                if (pd16Ifc.ParsePD16Response(comPort, out PD16Data RxData, GetRxMsg) == 1)
                                {
                                    deviceId = (int)RxData.parValue;

                                    btlDeviceProp = new BtlDeviceProperties().GetDeviceInfo(deviceId);
                                    BtlComIfcLog($"connected to " + btlDeviceProp.deviceName + " Base:" + btlDeviceProp.hexFileBaseName);

                                    if (btlDeviceProp.deviceName.Contains("MBTL01")) //MBTL01
                                    {
                                        pd16Ifc.SendAsciiCmd(comPort, btlAdr, "GET", "DEVICENAME", 300);
                                        pd16DeviceStep = PD16Step.REQ_ASCII_DEV;
                                        ret = 4;
                                    }
                                    else
                                    {
                                        BtlComIfcLog("Device with Freescale Bootloader");
                                        bootloaderMode = PROTOCOL.PD16_FREESCALE;
                                        deviceName = btlDeviceProp.hexFileBaseName;

                                        // Builds the info string in the same form as TALMERO
                                        // replies. A device id of 42 contributes "DEVICE_ID=42;",
                                        // and the REQ_FW and REQ_HW steps append APP_INFO and
                                        // HW_INFO.
                                        pd16DeviceInfo = "DEVICE_NAME=" + btlDeviceProp.hexFileBaseName + ";";
                                        pd16DeviceInfo += string.Format("DEVICE_ID={0};", deviceId);
                                        pd16DeviceInfo += "BUILD_CFG=APP;";

                                        pd16Ifc.SendReadParaValue(comPort, applAdr, PD16Protocol.PD16.MODE_16BIT, 2, 300);
                                        pd16DeviceStep = PD16Step.REQ_FW;
                                        ret = 4;
                                    }
                                }
                                break;

                            case PD16Step.REQ_ASCII_DEV:
                                if (pd16Ifc.RecvAsciiResponse(comPort, out deviceInfo, GetRxMsg) == 1)
                                {
                                    deviceName = deviceInfo;

                                    pd16DeviceInfo = "DEVICE_NAME=" + deviceInfo + ";";
                                    pd16DeviceInfo += "BUILD_CFG=APP;";

                                    pd16Ifc.SendAsciiCmd(comPort, btlAdr, "GET", "FWVERSION", 300);
                                    pd16DeviceStep = PD16Step.REQ_ASCII_FW;
                                    ret = 4;
                                }
                                break;

                            case PD16Step.REQ_ASCII_FW:
                                if (pd16Ifc.RecvAsciiResponse(comPort, out deviceInfo, GetRxMsg) == 1)
                                {
                                    pd16DeviceInfo += "APP_INFO=V" + deviceInfo + ";";
                                    deviceInfo = pd16DeviceInfo;
                                    pd16DeviceStep = PD16Step.NUL;
                                    ret = 1;
                                }
                                break;

                            case PD16Step.REQ_FW:
                                if (pd16Ifc.ParsePD16Response(comPort, out RxData, GetRxMsg) == 1)
                                {
                                    pd16DeviceInfo += string.Format("APP_INFO={0};", RxData.parValue);

                                    pd16Ifc.SendReadParaValue(comPort, applAdr, PD16Protocol.PD16.MODE_16BIT, 3, 300);
                                    pd16DeviceStep = PD16Step.REQ_HW;
                                    ret = 4;
                                }
                                break;

                            case PD16Step.REQ_HW:
                                if (pd16Ifc.ParsePD16Response(comPort, out RxData, GetRxMsg) == 1)
                                {
                                    pd16DeviceInfo += string.Format("HW_INFO={0};", RxData.parValue);
                                    deviceInfo = pd16DeviceInfo;
                                    pd16DeviceStep = PD16Step.NUL;
                                    ret = 1;
                                }
                                break;

                        }
                        break;

                    // A detect reply from a bootloader returns 0, so the form's application probe
                    // times out and falls back to the bootloader ping. An application is asked for
                    // its image header. That reply gives the info string, with NUL separators
                    // turned into ';' and every ':' removed.
                    case PROTOCOL.PD32:
                        if (pd32Ifc.ParseConfigResponse(comPort, DeviceAddress, ref pd32DeviceData, GetRxMsg) == 1)
                        {
                            switch (pd32DeviceData.cfgCmd)
                            {
                                case PD32Protocol.CFG_CMD.CFG_DETECT_REPLY:

                                    if ((pd32DeviceData.services & 0x02) == 0x02) //Bootloader connected
                                    {
                                        ret = 0; //no reply
                                    }
                                    else
                                    {
                                        pd32Ifc.SendGetImgHeader(comPort, DeviceAddress);
                                        ret = 4; //request imgInfo
                                    }
                                    break;
                                case PD32Protocol.CFG_CMD.CFG_IMG_HEADER:
                                    deviceInfo = "BUILD_CFG=APP;";
                                    string device;

                                    device = pd32Ifc.GetDetectionListDeviceName(uint.Parse(pd32DeviceData.imgHeaderDict["ID"]), int.Parse(pd32DeviceData.imgHeaderDict["IMG"]));
                                    if (device != null)
                                    {
                                        deviceInfo += "DEVICE_NAME=" + device + ";";
                                    }

                                    deviceInfo += "APP_INFO=V" + pd32DeviceData.imgHeaderDict["VERS"] + ";";
                                    deviceInfo += pd32DeviceData.imgHeader.Replace("\0", ";");
                                    deviceInfo = deviceInfo.Replace(":", "");
                                    ret = 1;
                                    break;
                            }
                        }
                        break;

                    default:
                        return -1; //Error
                }

                return ret;
            }

            /****************** STEERING Bootloader drive (Switch_to_Bootloader) ********************/
            public void SendBtlStart(byte DeviceAddress)
            {
                // Plain PD16 sends "BTL PENDING" to address 0 and resets the delay counter that
                // RecvBtlStart counts up. PD16_FREESCALE writes 1 to the device's start parameter
                // and, at 9600 baud, also sends an empty raw frame.
                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        talmeroIfc.SendBtlStart(comPort, DeviceAddress);
                        break;

                    case PROTOCOL.PD16:

                        switch (bootloaderMode)
                        {
                            case PROTOCOL.PD16:
                                pd16Ifc.SendAsciiCmd(comPort, 0, "BTL", "PENDING", 0);
                                pd16Delay = 0;
                                pd16DeviceStep = PD16Step.ASCII_BTL_PEND;
                                break;
                            case PROTOCOL.PD16_FREESCALE:
                                //No reply
                                pd16Ifc.SendWriteParaValue(comPort, applAdr, PD16Protocol.PD16.MODE_16BIT, (ushort)btlDeviceProp.btlStartParNr, 1);
                                if (btlDeviceProp.baudrate == 9600)
                                {
                                    BtlComIfcLog("switch to PROTOCOL.PD16_FREESCALE protocol");
                                    pd16Ifc.SendFreescale(comPort, "");
                                }
                                break;
                        }
                        break;

                    case PROTOCOL.PD32:
                        pd32Ifc.SendBtlStart(comPort, DeviceAddress);
                        break;
                }
            }

            /// <summary>
            /// For plain PD16, once more than 10 polls have passed (the 11th tick, about 110 ms at
            /// 10 ms), this sends "BTL START" and reports success; before that it returns 4.
            /// PD16_FREESCALE and PD32 report success at once, and PD32 returns the device address
            /// as the bootloader address.
            /// </summary>
            public int RecvBtlStart(byte deviceAddr, out byte btlRetCode)
            {
                int ret = 0;
                btlRetCode = 0;
                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        ret = talmeroIfc.RecvBtlStart(comPort, deviceAddr, out btlRetCode, GetRxMsg);
                        break;

                    case PROTOCOL.PD16:
                        switch (bootloaderMode)
                        {
                            case PROTOCOL.PD16:
                                if (pd16DeviceStep == PD16Step.ASCII_BTL_PEND)
                                {
                                    pd16Delay++;
                                    if (pd16Delay > 10)
                                    {
                                        pd16Ifc.SendAsciiCmd(comPort, btlAdr, "BTL", "START", 0);
                                        ret = 1;
                                    }
                                    else
                                    {
                                        ret = 4;
                                    }
                                }
                                break;
                            case PROTOCOL.PD16_FREESCALE: //Start-Bit was sent before in "SendBtlStart"
                                ret = 1;
                                break;
                        }
                        break;

                    case PROTOCOL.PD32:

                        btlRetCode = deviceAddr; //use Info-Field for deviceAddr
                        ret = 1;
                        break;
                }

                return ret;
            }

            /****************** Read Bootloader Info ********************/
            public void BtlSendReadDeviceInfo(byte adr, byte mode)
            {
                // In PD16_FREESCALE mode at 115200 baud an "f" is sent. At 9600 nothing is sent,
                // and BtlRecvDeviceInfo just waits for the bootloader's own output. PD32 asks for
                // the image header.
                switch (bootloaderMode)
                {
                    case PROTOCOL.TALMERO:
                        talmeroIfc.SendReadDeviceInfo(comPort, adr, mode);
                        break;
                    case PROTOCOL.PD16:
                        byte[] dummyData = { };
                        pd16Ifc.SendBtlCmd(comPort, btlAdr, 0x01, dummyData, 300);
                        break;
                    case PROTOCOL.PD16_FREESCALE:
                        pd16Delay = 0;
                        if (btlDeviceProp.baudrate == 115200)
                        {
                            pd16Ifc.SendFreescale(comPort, "f");
                            Log.Verbose("-> 115200:send 'f'");
                        }
                        else
                        {
                            Log.Verbose("-> 9600: send nothing");
                        }
                        break;
                    case PROTOCOL.PD32:
                        pd32Ifc.SendGetImgHeader(comPort, adr);
                        break;
                }
            }

            /// <summary>
            /// Plain PD16 reuses the name from the earlier application read and keeps the text
            /// before the first '(' as APP_INFO, so "1.2(ab)" gives "1.2". PD16_FREESCALE returns 0
            /// on the first 10 calls, then accepts a reply with state 1. PD32 builds the info as in
            /// the application read but marks BUILD_CFG=BTL.
            /// </summary>
            public int BtlRecvDeviceInfo(byte adr, out byte deviceState, out string deviceInfo)
            {
                int ret = 0;
                deviceState = 0;
                deviceInfo = "";

                switch (bootloaderMode)
                {
                    case PROTOCOL.TALMERO:
                        ret = talmeroIfc.ReadDeviceInfo(comPort, adr, out deviceState, out deviceInfo, GetRxMsg);
                        break;
                    case PROTOCOL.PD16:
                        ret = pd16Ifc.RecvBtlResponse(comPort, out dmyB, ref deviceInfo, GetRxMsg);

                        if (ret == 1) //build deviceInfo in TALMERO style
                        {
                            pd16DeviceInfo = "DEVICE_NAME=" + deviceName + ";";
                            pd16DeviceInfo += "BUILD_CFG=BTL;";

                            pd16DeviceInfo += "APP_INFO=" + deviceInfo.Split('(')[0] + ";";
                            deviceInfo = pd16DeviceInfo;

                        }
                        break;

                    case PROTOCOL.PD16_FREESCALE:
                        pd16Delay++;
                        if (pd16Delay > 10)
                        {
                            if (pd16Ifc.RecvBtlResponse(comPort, out deviceState, ref deviceInfo, GetRxMsg) == 1)
                            {
                                if (deviceState == 1)
                                {
                                    deviceInfo = deviceInfo.Replace("\n", " ");
                                    deviceInfo = deviceInfo.Replace("\r", string.Empty);
                                    string[] x = deviceInfo.Split(' ');
                                    // Line breaks become spaces before splitting. At 115200 the
                                    // name is the first word, at 9600 the second, so "X ready\r\n"
                                    // at 115200 gives DEVICE_NAME=X.
                                    if (btlDeviceProp.baudrate == 115200)
                                    {
                                        pd16DeviceInfo = "DEVICE_NAME=" + x[0] + ";";
                                        pd16DeviceInfo += "BUILD_CFG=BTL;";
                                        pd16DeviceInfo += string.Format("APP_INFO={0} Bd;", 115200);
                                        deviceInfo = pd16DeviceInfo;
                                    }
                                    else
                                    {
                                        pd16DeviceInfo = "DEVICE_NAME=" + x[1] + ";";
                                        pd16DeviceInfo += "BUILD_CFG=BTL;";
                                        pd16DeviceInfo += string.Format("APP_INFO={0} Bd;", 9600);
                                        deviceInfo = pd16DeviceInfo;
                                    }
                                    ret = 1;
                                }
                            }
                        }
                        break;

                    case PROTOCOL.PD32:
                        //check response class only, do not compare at BtlRecvDeviceInfo!
                        if (pd32Ifc.ParseConfigResponse(comPort, adr, ref pd32DeviceData, GetRxMsg) == 1)
                        {
                            deviceInfo = "BUILD_CFG=BTL;";

                            string device = pd32Ifc.GetDetectionListDeviceName(uint.Parse(pd32DeviceData.imgHeaderDict["ID"]), int.Parse(pd32DeviceData.imgHeaderDict["IMG"]));
                            if (device != null)
                            {
                                deviceInfo += "DEVICE_NAME=" + device + ";";
                            }

                            deviceInfo += "APP_INFO=V" + pd32DeviceData.imgHeaderDict["VERS"] + ";";

                            deviceInfo += pd32DeviceData.imgHeader.Replace("\0", ";");
                            deviceInfo = deviceInfo.Replace(":", "");

                            ret = 1;
                        }
                        break;
                    default:
                        return -1; //Error
                }

                return ret;
            }

            /// <summary>
            /// These two methods use the TALMERO protocol object only. The form calls them only
            /// when the bootloader mode is TALMERO, the one mode that creates that object.
            /// </summary>
            public void ExchangeProtocolVersion(byte DeviceAddress)
            {
                talmeroIfc.ExchangeProtocolVersion(comPort, DeviceAddress);
            }

            public int RecvProtocolVersion(byte DeviceAddress, out string vProt, out byte vMaj, out byte vMin)
            {
                return talmeroIfc.RecvProtocolVersion(comPort, DeviceAddress, out vProt, out vMaj, out vMin, GetRxMsg);
            }

            /// <summary>
            /// PD16 sends command 0x02 with the device name as ASCII bytes. PD32 asks for its
            /// bootloader info instead of comparing a name.
            /// </summary>
            public void SendBtlCheckDevice(byte deviceAddr, string mfwDevice)
            {
                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        talmeroIfc.SendBtlCheckDevice(comPort, deviceAddr, mfwDevice);
                        break;
                    case PROTOCOL.PD16:
                        pd16Ifc.SendBtlCmd(comPort, btlAdr, 0x02, System.Text.Encoding.ASCII.GetBytes(mfwDevice), 300);
                        break;
                    case PROTOCOL.PD32:
                        pd32Ifc.SendReadBtlInfo(comPort, btlAdr);
                        break;
                }
            }

            /*************** Check Device-Info ***********/
            public int RecvBtlCheckDevice(byte deviceAddr, out byte btlRetCode)
            {
                int ret = 0;
                btlRetCode = 128;

                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        ret = talmeroIfc.RecvBtlCheckDevice(comPort, deviceAddr, out btlRetCode, GetRxMsg);
                        break;
                    case PROTOCOL.PD16:
                        ret = pd16Ifc.RecvBtlResponse(comPort, out dmyB, ref asciiResp, GetRxMsg);
                        if (ret == 1)
                        {
                            if (asciiResp.Contains("OK"))
                            {
                                btlRetCode = 0;
                            }
                            else
                            {
                                btlRetCode = Convert.ToByte(asciiResp.Split(' ')[1]);
                            }
                        }
                        break;
                    case PROTOCOL.PD32:
                        if (pd32Ifc.ParseBtlResponse(comPort, deviceAddr, ref pd32DeviceData, GetRxMsg) == 1)
                        {
                            btlRetCode = 0;
                            ret = 1;
                        }
                        break;
                    default:
                        ret = -1;
                        break;
                }
                return ret;
            }
            /*************** write Nvm ***********/
            public void SetPD32FlashConfig()
            {
            }

            /// <summary>
            /// PD16 uses command 0x03 with no payload. PD32 erases from the application start
            /// address held in pd32DeviceData.
            /// </summary>
            public void SendBtlFlashErase(byte deviceAddr)
            {
                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        talmeroIfc.SendBtlFlashErase(comPort, deviceAddr);
                        break;
                    case PROTOCOL.PD16:
                        pd16Ifc.SendBtlCmd(comPort, btlAdr, 0x03, new byte[0], 300);
                        break;
                    case PROTOCOL.PD32:
                        pd32Ifc.SendBtlEraseFlash(comPort, btlAdr, pd32DeviceData.btlInfo.applStartAdr);
                        break;

                }
            }

            /// <summary>
            /// Maps replies the same way as RecvBtlCheckDevice. Only a receiver that returns 2
            /// produces the erase progress reports the form counts; the PD16 and PD32 paths here
            /// never return 2.
            /// </summary>
            public int RecvBtlFlashErase(byte deviceAddr, out byte btlRetCode)
            {
                int ret = 0;
                btlRetCode = 128;

                switch (protocolMode)
                {
                    case PROTOCOL.TALMERO:
                        ret = talmeroIfc.RecvBtlFlashErase(comPort, deviceAddr, out btlRetCode, GetRxMsg);
                        break;
                    case PROTOCOL.PD16:
                        ret = pd16Ifc.RecvBtlResponse(comPort, out dmyB, ref asciiResp, GetRxMsg);
                        if (ret == 1)
                        {
                            if (asciiResp.Contains("OK"))
                            {
                                btlRetCode = 0;
                            }
                            else
                            {
                                btlRetCode = Convert.ToByte(asciiResp.Split(' ')[1]);
                            }
                        }
                        break;
                    case PROTOCOL.PD32:
                        if (pd32Ifc.ParseBtlResponse(comPort, deviceAddr, ref pd32DeviceData, GetRxMsg) == 1)
                        {
                            btlRetCode = 0;
                            ret = 1;
                        }

                        break;
                    default:
                        ret = -1;
                        break;
                }
                return ret;
            }

            /********** Putting One Machine Code Data Record **********/
            public void SendBtlFlashWrite(byte deviceAddr, uint seqNr, byte[] hexData)
            {
                // PD16 payload is the sequence number as 4 bytes in host byte order (little-endian
                // on common PCs), followed by the block; block 2 with 3 data bytes becomes 02 00
                // 00 00 d0 d1 d2. PD32 writes to start address + seqNr × 512, so block 3 goes to
                // start + 1536. PD16_FREESCALE first clears asciiResp so an old reply is not read
                // again.
                switch (bootloaderMode)
                {
                    case PROTOCOL.TALMERO:
                        talmeroIfc.SendBtlFlashWrite(comPort, deviceAddr, seqNr, hexData);
                        break;
                    case PROTOCOL.PD16:
                        byte[] data = new byte[4 + hexData.Length];
                        Array.Copy(BitConverter.GetBytes(seqNr), 0, data, 0, 4);
                        Array.Copy(hexData, 0, data, 4, hexData.Length);
                        pd16Ifc.SendBtlCmd(comPort, this.btlAdr, 0x04, data, REPLY_TIMEOUT * 4);
                        break;
                    case PROTOCOL.PD16_FREESCALE:
                        asciiResp = "";
                        pd16Ifc.SendFreescale(comPort, hexData);
                        break;
                    case PROTOCOL.PD32:
                        UInt32 addr = pd32DeviceData.btlInfo.applStartAdr + (seqNr * 512u);
                        pd32Ifc.SendBtlWriteFlash(comPort, this.btlAdr, addr, hexData);
                        break;
                }
            }

            /// <summary>
            /// PD16_FREESCALE: a non-empty reply without "Download Complete" but with "Error: " has
            /// the 4 hex digits after it masked to the low byte. The first set bit among 0x01,
            /// 0x02, 0x04 and 0x10 chooses the code. "Error: 0012" gives 0x12, where 0x02 is the
            /// first set bit, so the code is 61. PD32 reports a parser failure (-1) as a reply with
            /// code btlError + 70.
            /// </summary>
            public int RecvBtlFlashWrite(byte deviceAddr, out byte btlRetCode)
            {
                int ret = 0;
                btlRetCode = 128;

                switch (bootloaderMode)
                {
                    case PROTOCOL.TALMERO:
                        ret = talmeroIfc.RecvBtlFlashWrite(comPort, deviceAddr, out btlRetCode, GetRxMsg);
                        break;
                    case PROTOCOL.PD16:
                        ret = pd16Ifc.RecvBtlResponse(comPort, out dmyB, ref asciiResp, GetRxMsg);
                        if (ret == 1)
                        {
                            if (asciiResp.Contains("OK"))
                            {
                                btlRetCode = 0;
                            }
                            else
                            {
                                btlRetCode = Convert.ToByte(asciiResp.Split(' ')[1]);
                            }
                        }
                        break;
                    case PROTOCOL.PD16_FREESCALE:
                        ret = pd16Ifc.RecvBtlResponse(comPort, out btlRetCode, ref asciiResp, GetRxMsg);

                        if ((asciiResp.Length > 0) && (!(asciiResp.Contains(STR_FREESCALE_COMPLETE))))
                        {
                            if (asciiResp.Contains(STR_FREESCALE_ERROR))
                            {
                                int i = asciiResp.IndexOf(STR_FREESCALE_ERROR);
                                ushort flashErr = Convert.ToUInt16(asciiResp.Substring(i + STR_FREESCALE_ERROR.Length, 4), 16);
                                flashErr &= 0xFF;

                                if ((flashErr & 0x01) == 0x01)
                                {
                                    btlRetCode = 60; // Checksum error
                                }
                                else if ((flashErr & 0x02) == 0x02)
                                {
                                    btlRetCode = 61; // Record Type failure
                                }
                                else if ((flashErr & 0x04) == 0x04) //HC908 FACCERR=FLASH ACCESSS ERROR toggle error
                                {
                                    btlRetCode = 62;
                                }
                                else if ((flashErr & 0x010) == 0x10) // Out of Bounds
                                {
                                    btlRetCode = 44;
                                }
                                else
                                {
                                    btlRetCode = 63; // FlashError or PVIOL
                                }
                            }
                        }
                        break;
                    case PROTOCOL.PD32:
                        switch (pd32Ifc.ParseBtlResponse(comPort, deviceAddr, ref pd32DeviceData, GetRxMsg))
                        {
                            case 1:
                                btlRetCode = 0;
                                ret = 1;
                                break;
                            case -1:    //abort bootloader, falsh error
                                btlRetCode = (byte)((byte)pd32DeviceData.btlError + 70);
                                ret = 1;
                                break;
                        }
                        break;
                    default:
                        ret = -1;
                        break;
                }

                return ret;
            }

            public void SendBtlFlashComplete(byte deviceAddr, uint seqNr)
            {
                // PD16 sends command 0x05 with the 4-byte block count. PD32 asks for a verify.
                // PD16_FREESCALE sends nothing, and its receiver reports success at once.
                switch (bootloaderMode)
                {
                    case PROTOCOL.TALMERO:
                        talmeroIfc.SendBtlFlashComplete(comPort, deviceAddr, seqNr);
                        break;
                    case PROTOCOL.PD16:
                        byte[] data;
                        data = BitConverter.GetBytes(seqNr);
                        pd16Ifc.SendBtlCmd(comPort, this.btlAdr, 0x05, data, 300);
                        break;
                    case PROTOCOL.PD32:
                        pd32Ifc.SendBtlVerifyFlash(comPort, deviceAddr);
                        break;
                    case PROTOCOL.PD16_FREESCALE:
                        //no FlashComplete message needed
                        break;
                }
            }

            /// <summary>
            /// PD32 needs two replies: a verify reply makes this method send a start-application
            /// request and return 0, and only the start-application reply returns success.
            /// </summary>
            public int RecvBtlFlashComplete(byte deviceAddr, out byte btlRetCode)
            {
                int ret = 0;
                btlRetCode = 128;

                switch (bootloaderMode)
                {
                    case PROTOCOL.TALMERO:
                        ret = talmeroIfc.RecvBtlFlashComplete(comPort, deviceAddr, out btlRetCode, GetRxMsg);
                        break;
                    case PROTOCOL.PD16:
                        if (pd16Ifc.RecvBtlResponse(comPort, out dmyB, ref dmyS, GetRxMsg) == 1)
                        {
                            btlRetCode = 0;
                            ret = 1;
                        }
                        break;
                    case PROTOCOL.PD16_FREESCALE:
                        btlRetCode = 0;
                        ret = 1;
                        break;
                    case PROTOCOL.PD32:
                        switch (pd32Ifc.ParseBtlResponse(comPort, deviceAddr, ref pd32DeviceData, GetRxMsg))
                        {
                            case 1:
                                switch (pd32DeviceData.btlCmd)
                                {
                                    case PD32Protocol.BL_CMD.BL_VERIFY:
                                        pd32Ifc.SendBtlStartApplication(comPort, deviceAddr);
                                        break;

                                    case PD32Protocol.BL_CMD.BL_START_APP:
                                        btlRetCode = 0;
                                        ret = 1;
                                        break;
                                }
                                break;

                            case -1:    //abort bootloader, falsh error
                                btlRetCode = (byte)((byte)pd32DeviceData.btlError + 70);
                                ret = 1;
                                break;
                        }
                        break;
                }

                return ret;
            }

            /********** Receive Routine **********/
            public void BootloaderRxHandler(string comPort, MsgData msgData)
            {
                btlRxMsg.Enqueue(msgData);
            }

            /// <summary>
            /// Overload with the signature the protocol parsers take. The port name is ignored
            /// because each interface serves a single port.
            /// </summary>
            private MsgData GetRxMsg(string comPort)
            {
                return GetRxMsg();
            }

            /// <summary>
            /// Returns null when the queue is empty, and otherwise the oldest message, counting it
            /// in rxCnt for the activity cell.
            /// </summary>
            private MsgData GetRxMsg()
            {
                if (btlRxMsg.Count > 0)
                {
                    MsgData retMessage = btlRxMsg.Dequeue();
                    rxCnt++;
                    return retMessage;
                }
                return null;
            }

            private void ClearRxMsg()
            {
                btlRxMsg.Clear();
            }
        }

    }
}
