/*
 * Shows a live view of a PD32 operation unit on one COM port and bus address, and sends it
 * commands. The constructor registers OpUnitRxHandler with the port, which queues matching
 * messages under rxDataLock. A background thread marshals OpUnitReceiver onto the UI thread every
 * 10 ms; it drains that queue through OU_ParseResponse and writes the results into opUnitType,
 * opUnitData and the controls. The opUnitTimer tick runs a small state machine: it asks for the
 * unit type, waits for the receiver to set it, then sends cyclic requests. Each request is guarded
 * by responseTimeout, which the receiver disables whenever a valid response arrives. Combo boxes,
 * check boxes and buttons build command bytes from their Tag values and send them straight through
 * pd32Ifc.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CYBERA
{
    public partial class Form_OperationUnit_PD32 : Form
    {
        /// <summary>
        /// Shared settings object, used for window bounds and to show developer-only controls by
        /// user level.
        /// </summary>
        private Settings settings;
        private string deviceComPort;
        private byte deviceAddress;
        private string deviceName;
        public string windowName;
        /// <summary>
        /// Messages accepted by OpUnitRxHandler, waiting to be parsed; every access goes through
        /// rxDataLock.
        /// </summary>
        private Queue<MsgData> rxMsg = new Queue<MsgData>();

        /// <summary>
        /// Port manager singleton; the constructor connects the device port through it in PD32
        /// mode.
        /// </summary>
        private ComManager ComMgr = ComManager.Instance;
        /// <summary>
        /// Builds the outgoing requests and parses responses; every send passes deviceComPort and
        /// deviceAddress.
        /// </summary>
        private PD32Protocol pd32Ifc;

        private Thread rxThread;
        /// <summary>
        /// Loop condition of RxThread; FormClosing clears it so the thread ends after its current
        /// 10 ms sleep.
        /// </summary>
        private bool rxThreadRun;
        /// <summary>
        /// Number of messages taken from the queue since the last timer tick; the tick uses it to
        /// blink the activity indicator and then resets it.
        /// </summary>
        private int rxCnt;
        /// <summary>
        /// Guards rxMsg between OpUnitRxHandler, which enqueues, and GetRxMsg, which dequeues
        /// during parsing.
        /// </summary>
        private readonly object rxDataLock = new object();

        /// <summary>
        /// The check box caption names the action the next click will do, so the checked state
        /// shows the stop text and the unchecked state the start text.
        /// </summary>
        private const string CHKBOX_CYC_REQ_START = "Start Cyclic Requests";
        private const string CHKBOX_CYC_REQ_STOP = "Stop Cyclic Requests";

        /// <summary>
        /// States of the timer-driven polling sequence; opUnitTimer_Tick moves between them one
        /// step per tick.
        /// </summary>
        private enum OpUnitStmState
        {
            /// <summary>
            /// Starting state; the first tick only moves on to OU_INIT.
            /// </summary>
            OU_NONE,
            /// <summary>
            /// Clears the known type, sends the type request and arms the response timeout.
            /// </summary>
            OU_INIT,
            /// <summary>
            /// Waits for the receiver to fill in a type, or for the timeout.
            /// </summary>
            OU_IDLE,
            /// <summary>
            /// Sends one cyclic request at a time whenever no response is pending.
            /// </summary>
            OU_CYCLIC,
            /// <summary>
            /// Shows a timeout in the status bar and restarts from OU_INIT.
            /// </summary>
            OU_TIMEOUT,

        }

        /// <summary>
        /// Set only by OpUnitReceiver from a type response whose value is a key of
        /// OpUnitType2String; OU_INIT resets it to OUT_NONE.
        /// </summary>
        private PD32Protocol.OperationUnitType opUnitType = PD32Protocol.OperationUnitType.OUT_NONE;
        private OpUnitStmState opUnitState = OpUnitStmState.OU_NONE;
        /// <summary>
        /// Filled by OU_ParseResponse through a ref argument; buttonDTPF_Click replaces it with a
        /// fresh instance before each type plate request.
        /// </summary>
        private PD32Protocol.P32OpUnitData opUnitData = new PD32Protocol.P32OpUnitData();
        /// <summary>
        /// Number of missed cyclic responses; any valid response resets it to 0, and a fourth miss
        /// in a row switches to OU_TIMEOUT.
        /// </summary>
        private int opUnitTimeoutCnt;
        /// <summary>
        /// Set while checkBox_Out_CheckStateChanged copies the OUT ALL state to the four outputs,
        /// so their own handlers return without sending.
        /// </summary>
        private bool chkbLock;
        /// <summary>
        /// Set while comboBox_KeyLed_SelectedIndexChanged copies the master selection to the twelve
        /// key LED boxes, so their handlers return without sending.
        /// </summary>
        private bool cbLock;

        /// <summary>
        /// Data sources for the combo boxes, filled in the Shown handler; one list can back several
        /// boxes because each box gets its own BindingContext.
        /// </summary>
        List<LightSwitchMode> lightSwitchMode = new List<LightSwitchMode>();
        List<LightSwitchColor> lightSwitchColor = new List<LightSwitchColor>();
        List<KeyLedMode> keyLedMode = new List<KeyLedMode>();

        /// <summary>
        /// Display name and command bits for one light switch mode; the combo boxes bind Name for
        /// display and Value as SelectedValue.
        /// </summary>
        public class LightSwitchMode
        {
            public string Name { get; set; } // name to display
            public byte Value { get; set; } // value
            public LightSwitchMode(string n, byte v)
            {
                this.Name = n;
                this.Value = v;
            }
        }

        /// <summary>
        /// Display name and colour bit for the light switch; bound like LightSwitchMode.
        /// </summary>
        public class LightSwitchColor
        {
            public string Name { get; set; } // name to display
            public byte Value { get; set; } // value
            public LightSwitchColor(string n, byte v)
            {
                this.Name = n;
                this.Value = v;
            }
        }

        /// <summary>
        /// Display name and mode bits for a key LED; bound like LightSwitchMode.
        /// </summary>
        public class KeyLedMode
        {
            public string Name { get; set; } // name to display
            public byte Value { get; set; } // value
            public KeyLedMode(string n, byte v)
            {
                this.Name = n;
                this.Value = v;
            }
        }

        /// <summary>
        /// Tracks the reply to the last type or cyclic request; the timer arms and checks it, and
        /// the receiver disables it on any valid response.
        /// </summary>
        TimeoutClass responseTimeout = new TimeoutClass();

        public Form_OperationUnit_PD32(string comPort, byte Address, string devName,
            Action<int, bool> watchChangedHandler = null, PROTOCOL prot = PROTOCOL.PD16)
        {
            // Controls must exist before the thread starts, since RxThread invokes onto this form
            // straight away.
            InitializeComponent();
            this.deviceComPort = comPort;
            this.deviceAddress = Address;
            this.deviceName = devName;
            this.settings = Settings.Instance;
            // Joined with commas, so port "COM3", address 5 and name "X" give
            // "COM3,5,X,OperationUnit"; this string is the thread name and the key for saved
            // window bounds.
            this.windowName = String.Join(",", deviceComPort, deviceAddress.ToString(), deviceName, "OperationUnit");

            this.pd32Ifc = new PD32Protocol();
            // From here on OpUnitRxHandler gets every message for the port and filters it down to
            // this device.
            ComMgr.ConnectPort(deviceComPort, PROTOCOL.PD32, OpUnitRxHandler);

            rxThreadRun = true;
            rxThread = new Thread(RxThread);
            rxThread.Name = windowName;
            // Background thread, so it does not keep the process alive if the loop has not yet
            // seen rxThreadRun go false.
            rxThread.IsBackground = true;
            rxThread.Start();
        }

        private void Form_OperationUnit_PD32_Shown(object sender, EventArgs e)
        {
            this.Text = "[" + deviceComPort + " : " + deviceAddress.ToString() + "] " + deviceName + " OperationUnit";
            Log.Information("Form_OperationUnit_PD32:Open:" + this.Text);
            FormWindowState state;
            // Restores bounds saved under windowName; an empty rectangle means none were saved and
            // the default position stays.
            Rectangle r = settings.Bounds(WndType.Device, windowName, out state);
            if (r != Rectangle.Empty)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.DesktopBounds = r;
            }
            // Type plate fields show "?" until a response fills them in.
            this.labelDTPF_CompType.Text = "?";
            this.labelDTPF_CompSerial.Text = "?";
            this.labelDTPF_HwVersion.Text = "?";
            this.labelDTPF_FwVersion.Text = "?";
            this.labelDTPF_BtlVersion.Text = "?";
            this.labelDTPF_CheckDate.Text = "?";
            this.labelDTPF_CheckTime.Text = "?";

            // to store a list of types for comboBox
            lightSwitchMode.Add(new LightSwitchMode("OFF", 0));
            // Mode values are multiples of 8 (0 to 32) and the colour uses 64, so mode, colour and
            // the box's Tag of 1 or 2 can be OR'ed into one byte without overlap.
            lightSwitchMode.Add(new LightSwitchMode("ON", 8));
            lightSwitchMode.Add(new LightSwitchMode("Flash 1Hz", 16));
            lightSwitchMode.Add(new LightSwitchMode("Flash 2Hz", 24));
            lightSwitchMode.Add(new LightSwitchMode("Flash 5Hz", 32));
            lightSwitchColor.Add(new LightSwitchColor("Green", 0));
            lightSwitchColor.Add(new LightSwitchColor("Red", 64));
            // bind to a DataSource with ValueMember
            comboBox_CobLsMode.BindingContext = new BindingContext();
            comboBox_CobLsMode.DataSource = lightSwitchMode;
            comboBox_CobLsMode.DisplayMember = "Name";
            comboBox_CobLsMode.ValueMember = "Value";
            // Tag 1 marks the COB pair and Tag 2 the ECOB pair;
            // comboBoxLightSwitch_SelectedIndexChanged uses it both as the selector and as the low
            // bits of the command.
            comboBox_CobLsMode.Tag = (byte)1;
            comboBox_CobLsMode.SelectedIndex = 0;
            // Subscribed only after SelectedIndex is set to 0, so that the initial selection does
            // not send a light switch command.
            comboBox_CobLsMode.SelectedIndexChanged += new EventHandler(comboBoxLightSwitch_SelectedIndexChanged);

            comboBox_CobLsColor.BindingContext = new BindingContext();
            comboBox_CobLsColor.DataSource = lightSwitchColor;
            comboBox_CobLsColor.DisplayMember = "Name";
            comboBox_CobLsColor.ValueMember = "Value";
            comboBox_CobLsColor.Tag = (byte)1;
            comboBox_CobLsColor.SelectedIndex = 0;
            comboBox_CobLsColor.SelectedIndexChanged += new EventHandler(comboBoxLightSwitch_SelectedIndexChanged);

            comboBox_EcobLsMode.BindingContext = new BindingContext();
            comboBox_EcobLsMode.DataSource = lightSwitchMode;
            comboBox_EcobLsMode.DisplayMember = "Name";
            comboBox_EcobLsMode.ValueMember = "Value";
            comboBox_EcobLsMode.Tag = (byte)2;
            comboBox_EcobLsMode.SelectedIndex = 0;
            comboBox_EcobLsMode.SelectedIndexChanged += new EventHandler(comboBoxLightSwitch_SelectedIndexChanged);

            comboBox_EcobLsColor.BindingContext = new BindingContext();
            comboBox_EcobLsColor.DataSource = lightSwitchColor;
            comboBox_EcobLsColor.DisplayMember = "Name";
            comboBox_EcobLsColor.ValueMember = "Value";
            comboBox_EcobLsColor.Tag = (byte)2;
            comboBox_EcobLsColor.SelectedIndex = 0;
            comboBox_EcobLsColor.SelectedIndexChanged += new EventHandler(comboBoxLightSwitch_SelectedIndexChanged);

            // Key LED values are multiples of 16 (0 to 64), leaving the low nibble for the LED
            // number 0 to 12 that each box carries in its designer Tag.
            keyLedMode.Add(new KeyLedMode("OFF", 0));
            keyLedMode.Add(new KeyLedMode("ON", 16));
            keyLedMode.Add(new KeyLedMode("Flash 1Hz", 32));
            keyLedMode.Add(new KeyLedMode("Flash 2Hz", 48));
            keyLedMode.Add(new KeyLedMode("Flash 5Hz", 64));

            // Box 0 is the "All Key-LEDs" master; choosing in it copies the selection to boxes 1
            // to 12.
            comboBox_KeyLed0.BindingContext = new BindingContext();
            comboBox_KeyLed0.DataSource = keyLedMode;
            comboBox_KeyLed0.DisplayMember = "Name";
            comboBox_KeyLed0.ValueMember = "Value";
            comboBox_KeyLed0.SelectedIndex = 0;
            comboBox_KeyLed0.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed1.BindingContext = new BindingContext();
            comboBox_KeyLed1.DataSource = keyLedMode;
            comboBox_KeyLed1.DisplayMember = "Name";
            comboBox_KeyLed1.ValueMember = "Value";
            comboBox_KeyLed1.SelectedIndex = 0;
            comboBox_KeyLed1.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed2.BindingContext = new BindingContext();
            comboBox_KeyLed2.DataSource = keyLedMode;
            comboBox_KeyLed2.DisplayMember = "Name";
            comboBox_KeyLed2.ValueMember = "Value";
            comboBox_KeyLed2.SelectedIndex = 0;
            comboBox_KeyLed2.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed3.BindingContext = new BindingContext();
            comboBox_KeyLed3.DataSource = keyLedMode;
            comboBox_KeyLed3.DisplayMember = "Name";
            comboBox_KeyLed3.ValueMember = "Value";
            comboBox_KeyLed3.SelectedIndex = 0;
            comboBox_KeyLed3.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed4.BindingContext = new BindingContext();
            comboBox_KeyLed4.DataSource = keyLedMode;
            comboBox_KeyLed4.DisplayMember = "Name";
            comboBox_KeyLed4.ValueMember = "Value";
            comboBox_KeyLed4.SelectedIndex = 0;
            comboBox_KeyLed4.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed5.BindingContext = new BindingContext();
            comboBox_KeyLed5.DataSource = keyLedMode;
            comboBox_KeyLed5.DisplayMember = "Name";
            comboBox_KeyLed5.ValueMember = "Value";
            comboBox_KeyLed5.SelectedIndex = 0;
            comboBox_KeyLed5.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed6.BindingContext = new BindingContext();
            comboBox_KeyLed6.DataSource = keyLedMode;
            comboBox_KeyLed6.DisplayMember = "Name";
            comboBox_KeyLed6.ValueMember = "Value";
            comboBox_KeyLed6.SelectedIndex = 0;
            comboBox_KeyLed6.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed7.BindingContext = new BindingContext();
            comboBox_KeyLed7.DataSource = keyLedMode;
            comboBox_KeyLed7.DisplayMember = "Name";
            comboBox_KeyLed7.ValueMember = "Value";
            comboBox_KeyLed7.SelectedIndex = 0;
            comboBox_KeyLed7.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed8.BindingContext = new BindingContext();
            comboBox_KeyLed8.DataSource = keyLedMode;
            comboBox_KeyLed8.DisplayMember = "Name";
            comboBox_KeyLed8.ValueMember = "Value";
            comboBox_KeyLed8.SelectedIndex = 0;
            comboBox_KeyLed8.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed9.BindingContext = new BindingContext();
            comboBox_KeyLed9.DataSource = keyLedMode;
            comboBox_KeyLed9.DisplayMember = "Name";
            comboBox_KeyLed9.ValueMember = "Value";
            comboBox_KeyLed9.SelectedIndex = 0;
            comboBox_KeyLed9.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed10.BindingContext = new BindingContext();
            comboBox_KeyLed10.DataSource = keyLedMode;
            comboBox_KeyLed10.DisplayMember = "Name";
            comboBox_KeyLed10.ValueMember = "Value";
            comboBox_KeyLed10.SelectedIndex = 0;
            comboBox_KeyLed10.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed11.BindingContext = new BindingContext();
            comboBox_KeyLed11.DataSource = keyLedMode;
            comboBox_KeyLed11.DisplayMember = "Name";
            comboBox_KeyLed11.ValueMember = "Value";
            comboBox_KeyLed11.SelectedIndex = 0;
            comboBox_KeyLed11.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            comboBox_KeyLed12.BindingContext = new BindingContext();
            comboBox_KeyLed12.DataSource = keyLedMode;
            comboBox_KeyLed12.DisplayMember = "Name";
            comboBox_KeyLed12.ValueMember = "Value";
            comboBox_KeyLed12.SelectedIndex = 0;
            comboBox_KeyLed12.SelectedIndexChanged += new EventHandler(comboBox_KeyLed_SelectedIndexChanged);

            // OUT ALL has Tag 0 and X2 to X5 have Tags 1 to 4; the shared handler ORs the tag with
            // the on bit.
            checkBox_OutAll.CheckStateChanged += new EventHandler(checkBox_Out_CheckStateChanged);
            checkBox_X2.CheckStateChanged += new EventHandler(checkBox_Out_CheckStateChanged);
            checkBox_X3.CheckStateChanged += new EventHandler(checkBox_Out_CheckStateChanged);
            checkBox_X4.CheckStateChanged += new EventHandler(checkBox_Out_CheckStateChanged);
            checkBox_X5.CheckStateChanged += new EventHandler(checkBox_Out_CheckStateChanged);

            // The tick interval is also the cyclic polling period; the up-down control allows 20
            // to 2000 in steps of 20 and starts at 100, and its change handler updates the
            // interval.
            opUnitTimer.Enabled = true;
            opUnitTimer.Interval = (int)numericUpDownCyclicTime.Value;

            // Writing the check date or time is offered only from developer level upwards.
            button_SetCheckDate.Visible = (((int)settings.UserLevel) >= (int)USERLEVEL_E.UL_DEVELOPER) ? true : false;
            button_SetCheckTime.Visible = (((int)settings.UserLevel) >= (int)USERLEVEL_E.UL_DEVELOPER) ? true : false;

            // Setting Checked to true from false fires CheckedChanged, which replaces this start
            // text with the stop text, so cyclic polling is on when the window opens.
            checkBox_CyclicRequest.Text = CHKBOX_CYC_REQ_START;
            checkBox_CyclicRequest.Checked = true;
            checkBox_CyclicRequest.Visible = (((int)settings.UserLevel) >= (int)USERLEVEL_E.UL_DEVELOPER) ? true : false;
            button_RequestType.Visible = (((int)settings.UserLevel) >= (int)USERLEVEL_E.UL_DEVELOPER) ? true : false;
            // The single request button is shown exactly when the type request button is.
            button_CycRequest.Visible = button_RequestType.Visible;
        }

        /// <summary>
        /// Returns the comma-joined key built in the constructor.
        /// </summary>
        public string WindowName()
        {
            return windowName;
        }

        private void Form_OperationUnit_PD32_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Lets RxThread leave its loop; bounds are saved under the same key the Shown handler
            // reads.
            rxThreadRun = false;
            settings.Bounds(WndType.Device, windowName, this.DesktopBounds, this.WindowState);
            Log.Information("Form_OperationUnit_PD32:Close:" + this.Text);
        }

        private void opUnitTimer_Tick(object sender, EventArgs e)
        {
            // Toggles the indicator between green and the normal colour at most once per tick, and
            // only if something was dequeued since the last tick.
            if (rxCnt > 0)
            {
                toolStripStatusLabelProgress.BackColor = (toolStripStatusLabelProgress.BackColor == Color.LimeGreen) ? SystemColors.Control : Color.LimeGreen;
                rxCnt = 0;
            }
            switch (this.opUnitState)
            {
                case OpUnitStmState.OU_NONE:
                    opUnitState = OpUnitStmState.OU_INIT;
                    break;
                case OpUnitStmState.OU_INIT:
                    // Clears the type before asking, so OU_IDLE waits until the receiver has
                    // stored a new answer.
                    this.opUnitType = PD32Protocol.OperationUnitType.OUT_NONE;
                    this.labelOpUnit.Text = this.pd32Ifc.OpUnitType2String[this.opUnitType];
                    this.pd32Ifc.OU_RequestOpUnitType(this.deviceComPort, this.deviceAddress);
                    responseTimeout.Set(500);
                    opUnitState = OpUnitStmState.OU_IDLE;
                    break;
                case OpUnitStmState.OU_IDLE:
                    // OpUnitReceiver sets opUnitType on the UI thread when the type reply arrives;
                    // this check picks that up on a later tick.
                    if (this.opUnitType != PD32Protocol.OperationUnitType.OUT_NONE)
                    {
                        if (this.opUnitType == PD32Protocol.OperationUnitType.OUT_ECOB)
                        {
                            // For an ECOB the display text and backlight are preset once on each
                            // entry into cyclic mode.
                            LcdPreset();
                        }
                        opUnitState = OpUnitStmState.OU_CYCLIC;
                    }
                    // Also checked after a type has arrived; the receiver disables the timeout on
                    // that reply, so a timely answer should not end up here.
                    if (responseTimeout.TimeOver(true))
                    {
                        opUnitState = OpUnitStmState.OU_TIMEOUT;
                    }
                    break;
                case OpUnitStmState.OU_CYCLIC:
                    // A known type is required for cyclic requests; without one the state drops
                    // back to waiting.
                    if (this.opUnitType == PD32Protocol.OperationUnitType.OUT_NONE)
                    {
                        opUnitState = OpUnitStmState.OU_IDLE;
                    }
                    else if(responseTimeout.IsRunning())
                    {
                        if (responseTimeout.TimeOver(true))
                        {
                            Log.Information("PD32 OU timeout");
                            // Pre-increment: misses 1 to 3 only log; the fourth in a row triggers
                            // a full restart from the type request.
                            if (++opUnitTimeoutCnt > 3)
                            {
                                opUnitState = OpUnitStmState.OU_TIMEOUT;
                            }
                        }
                    }
                    else if (this.checkBox_CyclicRequest.Checked)
                    {
                        this.pd32Ifc.OU_CyclicRequest(this.deviceComPort, this.deviceAddress);
                        responseTimeout.Set(500);
                    }
                    break;
                case OpUnitStmState.OU_TIMEOUT:
                    // The message stays in the status bar until the next valid response clears it.
                    toolStripStatusLabel.Text = string.Format("[{0} : {1}] Timeout", this.deviceComPort, this.deviceAddress);
                    opUnitState = OpUnitStmState.OU_INIT;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Keeps only the tab that fits the detected unit; other types leave both tabs. The removed
        /// tab is not added back if the type later changes.
        /// </summary>
        private void ShowControls(PD32Protocol.OperationUnitType type)
        {
            switch (type)
            {
                case PD32Protocol.OperationUnitType.OUT_COB:
                    this.tabControl_OpUnit.TabPages.Remove(tabECOB);
                    break;
                case PD32Protocol.OperationUnitType.OUT_ECOB:
                    this.tabControl_OpUnit.TabPages.Remove(tabCOB);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Bit 0 lights S1, bit 2 lights S2 and bit 1 lights S3, so the bit order differs from the
        /// button order. For example 0x25 lights S1 and S2 and shows S4 as left.
        /// </summary>
        private void SetCobKeys(byte keyCode)
        {
            this.buttonS1.BackColor = ((keyCode & 0x01) == 0x01) ? Color.LimeGreen : SystemColors.Control;
            this.buttonS2.BackColor = ((keyCode & 0x04) == 0x04) ? Color.LimeGreen : SystemColors.Control;
            this.buttonS3.BackColor = ((keyCode & 0x02) == 0x02) ? Color.LimeGreen : SystemColors.Control;
            // S4 is a three-position switch on two contacts: 0x20 alone is left, 0x10 alone is
            // right, both set is reported as an error, and neither is center.
            switch (keyCode & 0x30)
            {
                case 0x20:
                    this.buttonS4.BackColor = Color.LimeGreen;
                    this.labelS4.Text = "Position Left";
                    break;
                case 0x10:
                    this.buttonS4.BackColor = Color.GreenYellow;
                    this.labelS4.Text = "Position Right";
                    break;
                case 0x30:
                    this.buttonS4.BackColor = Color.Red;
                    this.labelS4.Text = "ERROR: both contacts closed!";
                    break;
                default:
                    this.buttonS4.BackColor = SystemColors.Control;
                    this.labelS4.Text = "Position Center";
                    break;
            }
            this.buttonS5.BackColor = ((keyCode & 0x40) == 0x40) ? Color.LimeGreen : SystemColors.Control;
        }

        /// <summary>
        /// Bit 0 is ES18, bits 1 to 5 are ES13 to ES17, bits 6 to 17 are ES1 to ES12 and bits 18 to
        /// 21 are X10 to X13; for example 0x41 lights ES18 and ES1. Higher bits are ignored.
        /// </summary>
        private void SetEcobKeys(UInt32 keyCode)
        {
            this.buttonES18.BackColor = ((keyCode & 0x01) == 0x01) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES13.BackColor = ((keyCode & 0x02) == 0x02) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES14.BackColor = ((keyCode & 0x04) == 0x04) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES15.BackColor = ((keyCode & 0x08) == 0x08) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES16.BackColor = ((keyCode & 0x10) == 0x10) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES17.BackColor = ((keyCode & 0x20) == 0x20) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES1.BackColor = ((keyCode & 0x40) == 0x40) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES2.BackColor = ((keyCode & 0x80) == 0x80) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES3.BackColor = ((keyCode & 0x100) == 0x100) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES4.BackColor = ((keyCode & 0x200) == 0x200) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES5.BackColor = ((keyCode & 0x400) == 0x400) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES6.BackColor = ((keyCode & 0x800) == 0x800) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES7.BackColor = ((keyCode & 0x1000) == 0x1000) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES8.BackColor = ((keyCode & 0x2000) == 0x2000) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES9.BackColor = ((keyCode & 0x4000) == 0x4000) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES10.BackColor = ((keyCode & 0x8000) == 0x8000) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES11.BackColor = ((keyCode & 0x10000) == 0x10000) ? Color.LimeGreen : SystemColors.Control;
            this.buttonES12.BackColor = ((keyCode & 0x20000) == 0x20000) ? Color.LimeGreen : SystemColors.Control;
            this.buttonX10.BackColor = ((keyCode & 0x40000) == 0x40000) ? Color.LimeGreen : SystemColors.Control;
            this.buttonX11.BackColor = ((keyCode & 0x80000) == 0x80000) ? Color.LimeGreen : SystemColors.Control;
            this.buttonX12.BackColor = ((keyCode & 0x100000) == 0x100000) ? Color.LimeGreen : SystemColors.Control;
            this.buttonX13.BackColor = ((keyCode & 0x200000) == 0x200000) ? Color.LimeGreen : SystemColors.Control;
        }

        private void RxThread()
        {
            Log.Verbose(string.Format("start {0}: ID {1}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));
            while (rxThreadRun)
            {
                try
                {
                    // Invoke blocks until OpUnitReceiver has run on the UI thread, so parsing and
                    // all control updates stay on that thread.
                    this.Invoke(new MethodInvoker(() => OpUnitReceiver()));
                }
                catch
                {

                }
                // Sets the polling rate at about 100 receive passes per second, apart from the
                // time each pass takes.
                Thread.Sleep(10);
            }
            Log.Verbose(string.Format("DevPD32:RxThread:exit {0}: ID {1}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));
        }

        private void OpUnitReceiver()
        {
            // Parses the next queued message, taken through GetRxMsg, into opUnitData; a code of 1
            // means a valid response, and every other code changes nothing.
            int rxCode = pd32Ifc.OU_ParseResponse(deviceComPort, deviceAddress, ref opUnitData, GetRxMsg);
            switch (rxCode)
            {
                case 1:
                    // Any valid response, of any request type, resets the miss counter used by the
                    // cyclic state.
                    opUnitTimeoutCnt = 0;
                    switch (opUnitData.requestType)
                    {
                        case PD32Protocol.RequestType.RT_KindOfOperationUnit:
                            // Unknown type values are ignored, so opUnitType stays OUT_NONE and
                            // the state machine keeps waiting or times out.
                            if (pd32Ifc.OpUnitType2String.ContainsKey(opUnitData.opUnit))
                            {
                                this.opUnitType = this.opUnitData.opUnit;
                                labelOpUnit.Text = this.pd32Ifc.OpUnitType2String[this.opUnitType];
                                ShowControls(this.opUnitType);
                            }
                            break;
                        case PD32Protocol.RequestType.RT_CyclicRequest:
                            switch (this.opUnitData.opUnit)
                            {
                                case PD32Protocol.OperationUnitType.OUT_COB:
                                    // The bar keeps its default range of 0 to 100, so potiValue
                                    // must stay within that; a value outside it would throw, and
                                    // RxThread would swallow the error.
                                    this.progressBarPoti.Value = (int)this.opUnitData.cycCob.potiValue;
                                    this.labelPotiValue.Text = string.Format("Poti-Value: {0}%", this.opUnitData.cycCob.potiValue);
                                    SetCobKeys(this.opUnitData.cycCob.keyCode);
                                    break;
                                case PD32Protocol.OperationUnitType.OUT_ECOB:
                                    SetEcobKeys(opUnitData.cycEcob.keyCode);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case PD32Protocol.RequestType.RT_ReadDigitalTypePlate:
                            // A reply to "all fields" fills every label; a reply for one field
                            // fills only its label. dtpfData indexes 1 to 7 match the Tag values
                            // of the request buttons.
                            if((opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_Field_All) ||
                                (opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_ComponentType))
                            {
                                // The component type is shown by name when it is a known operation
                                // unit type, otherwise as its raw value.
                                if (pd32Ifc.OpUnitType2String.ContainsKey((PD32Protocol.OperationUnitType)(int)opUnitData.dtpfData[1]))
                                {
                                    this.labelDTPF_CompType.Text = pd32Ifc.OpUnitType2String[(PD32Protocol.OperationUnitType)(int)opUnitData.dtpfData[1]];
                                }
                                else
                                {
                                    this.labelDTPF_CompType.Text = "Unknown Operation Unit: " + opUnitData.dtpfData[1].ToString();
                                }
                            }
                            if ((opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_Field_All) ||
                                (opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_ComponentSerial))
                            {
                                this.labelDTPF_CompSerial.Text = opUnitData.dtpfData[2].ToString();
                            }

                            if ((opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_Field_All) ||
                                (opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_HardwareVersion))
                            {
                                this.labelDTPF_HwVersion.Text = opUnitData.dtpfData[3].ToString();
                            }

                            if ((opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_Field_All) ||
                                (opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_FirmwareVersion))
                            {
                                this.labelDTPF_FwVersion.Text = opUnitData.dtpfData[4].ToString();
                            }
                            if ((opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_Field_All) ||
                                (opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_BootloaderVersion))
                            {
                                this.labelDTPF_BtlVersion.Text = opUnitData.dtpfData[5].ToString();
                            }

                            if ((opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_Field_All) ||
                                (opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_CheckDate))
                            {
                                this.labelDTPF_CheckDate.Text = opUnitData.dtpfData[6].ToString();
                            }

                            if ((opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_Field_All) ||
                                (opUnitData.dtpfTypeResponse == PD32Protocol.DigitalTypePlateField.DTPF_CheckTime))
                            {
                                this.labelDTPF_CheckTime.Text = opUnitData.dtpfData[7].ToString();
                            }
                            break;
                        default:
                            break;
                    }
                    // Any valid response ends the wait, so the timer may send the next cyclic
                    // request on its following tick.
                    responseTimeout.Disable();
                    toolStripStatusLabel.Text = "";
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Called by the port manager for each message on the port; keeps only those for this port
        /// and bus address whose service, in the low four bits, is the RS485 operation unit
        /// service.
        /// </summary>
        public void OpUnitRxHandler(string comPort, MsgData msgData)
        {
            lock (rxDataLock)
            {
                if ((comPort == deviceComPort) && /* check for correct com-port only */
                    (msgData.pd32.busAdr == deviceAddress) && /* check for correct device address only */
                    ((msgData.pd32.service & 0x0F) == PD32Protocol.SERVICE.SERVICE_RS485_OU)) /* check for correct service */
                {
                    rxMsg.Enqueue(msgData);
                }
            }
        }
        /// <summary>
        /// Matches the delegate signature OU_ParseResponse expects; the port argument is not needed
        /// because the queue holds only this device's messages.
        /// </summary>
        private MsgData GetRxMsg(string comPort)
        {
            return GetRxMsg();
        }
        /// <summary>
        /// Returns null when the queue is empty; each dequeued message counts toward the activity
        /// indicator.
        /// </summary>
        private MsgData GetRxMsg()
        {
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

        private void buttonDTPF_Click(object sender, EventArgs e)
        {
            // The sender's Tag selects the field: 0 asks for all fields, 1 to 7 for a single one,
            // in the same order as the labels.
            Button sndr = (Button)sender;
            this.labelDTPF_CompType.Text = "?";
            this.labelDTPF_CompSerial.Text = "?";
            this.labelDTPF_HwVersion.Text = "?";
            this.labelDTPF_FwVersion.Text = "?";
            this.labelDTPF_BtlVersion.Text = "?";
            this.labelDTPF_CheckDate.Text = "?";
            this.labelDTPF_CheckTime.Text = "?";
            // A fresh data object stops fields from an earlier reply from being shown again.
            opUnitData = new PD32Protocol.P32OpUnitData();
            this.pd32Ifc.OU_RequestDigTypePlateField(this.deviceComPort, this.deviceAddress, (PD32Protocol.DigitalTypePlateField)System.Convert.ToInt32(sndr.Tag));
        }

        private void comboBoxLightSwitch_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Tag, 1 for COB or 2 for ECOB, picks which mode and colour pair to read and also
            // forms the low bits of the command. For example ECOB with "Flash 2Hz" (24) and "Red"
            // (64) gives 2 | 24 | 64 = 90.
            Byte m = System.Convert.ToByte(((ComboBox)sender).Tag);
            Byte o = m;
            switch (m)
            {
                case 1:
                    o |= (byte)comboBox_CobLsMode.SelectedValue;
                    o |= (byte)comboBox_CobLsColor.SelectedValue;
                    break;
                case 2:
                    o |= (byte)comboBox_EcobLsMode.SelectedValue;
                    o |= (byte)comboBox_EcobLsColor.SelectedValue;
                    break;
                default:
                    // Any other tag sends nothing.
                    return;
            }

            this.pd32Ifc.OU_SetLightSwitch(this.deviceComPort, this.deviceAddress, o);
        }

        private void numericUpDownCyclicTime_ValueChanged(object sender, EventArgs e)
        {
            // Takes effect at once for the polling state machine and the activity indicator.
            this.opUnitTimer.Interval = (int)numericUpDownCyclicTime.Value;
        }

        private void buttonSetCheckDate_Click(object sender, EventArgs e)
        {
            // The six digits of the "yyMMdd" string are sent as one decimal number, so a leading
            // zero does not appear in the value; parameter 0x06 matches the check date field
            // number of the type plate buttons.
            string DateValue = DateTime.Now.ToString("yyMMdd");
            this.pd32Ifc.SendWriteParaValue(this.deviceComPort, this.deviceAddress, 0x0A, 0x06, System.Convert.ToUInt32(DateValue));
        }

        private void buttonSetCheckTime_Click(object sender, EventArgs e)
        {
            // "HHmm" is sent as a decimal number, so 09:05 becomes 905; parameter 0x07 matches the
            // check time field number.
            string TimeValue = DateTime.Now.ToString("HHmm");
            this.pd32Ifc.SendWriteParaValue(this.deviceComPort, this.deviceAddress, 0x0A, 0x07, System.Convert.ToUInt32(TimeValue));
        }

        private void comboBox_KeyLed_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            Byte m = System.Convert.ToByte(cb.Tag);
            // Returns while the master box is copying its selection, so those copies do not each
            // send a command.
            if (cbLock)
            {
                return;
            }
            // Box 0 is the master: its selection is copied to all twelve boxes, and a single
            // command with LED number 0 is sent for all of them.
            if (m == 0)
            {
                cbLock = true;
                comboBox_KeyLed1.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed2.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed3.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed4.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed5.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed6.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed7.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed8.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed9.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed10.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed11.SelectedIndex = cb.SelectedIndex;
                comboBox_KeyLed12.SelectedIndex = cb.SelectedIndex;
            }
            // LED number in the low bits plus mode bits; for example box 5 set to "Flash 1Hz"
            // gives 5 | 32 = 37.
            m |= (byte)cb.SelectedValue;
            this.pd32Ifc.OU_SetKeyLed(this.deviceComPort, this.deviceAddress, m);
            // Cleared after the send; when the lock was already set the handler returned earlier
            // and this line does not run.
            cbLock = false;
        }

        private void checkBox_Out_CheckStateChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            Byte m = System.Convert.ToByte(cb.Tag);
            // Returns while OUT ALL is copying its state, so the four outputs do not send their
            // own commands.
            if (chkbLock)
            {
                return;
            }
            if (m == 0)
            {
                chkbLock = true;
                checkBox_X2.Checked = cb.Checked;
                checkBox_X3.Checked = cb.Checked;
                checkBox_X4.Checked = cb.Checked;
                checkBox_X5.Checked = cb.Checked;
            }
            // Bit 0x10 is the on flag beside the output number; for example X4 (Tag 3) checked
            // gives 0x13, and OUT ALL unchecked gives 0x00.
            m |= (Byte)(cb.Checked ? 0x10 : 0x00);
            Log.Debug("set DigOut");
            this.pd32Ifc.OU_SetDigOut(this.deviceComPort, this.deviceAddress, m);
            chkbLock = false;
        }

        private void LcdPreset()
        {
            byte controlCode = 0x02;
            string line1 = String.Empty;
            string line2 = String.Empty;
            // The texts are set before the backlight box, so if checking it fires its handler,
            // that handler sends these same lines with code 0x04 before the preset command goes
            // out.
            this.textBoxLcd1.Text = "Hello ECOB";
            this.textBoxLcd2.Text = "1234567890123456";
            controlCode |= 0x04;
            // PadRight fills up to 16 characters and does not truncate; the text boxes limit
            // typing to 16, so each line is normally exactly 16 characters.
            line1 = this.textBoxLcd1.Text.PadRight(16);
            line2 = this.textBoxLcd2.Text.PadRight(16);
            this.checkBox_LcdBacklight.Checked = true;
            this.pd32Ifc.OU_SetLcd(this.deviceComPort, this.deviceAddress, controlCode, line1, line2);
        }

        private void button_LcdSend_Click(object sender, EventArgs e)
        {
            byte controlCode = System.Convert.ToByte(((Button)sender).Tag);
            string line1 = String.Empty;
            string line2 = String.Empty;
            if (checkBox_LcdBacklight.Checked)
            {
                controlCode |= 0x04;
            }
            line1 = this.textBoxLcd1.Text.PadRight(16);
            line2 = this.textBoxLcd2.Text.PadRight(16);
            this.pd32Ifc.OU_SetLcd(this.deviceComPort, this.deviceAddress, controlCode, line1, line2);
        }

        private void checkBox_LcdBacklight_CheckedChanged(object sender, EventArgs e)
        {
            // No line selection bits, only the backlight bit (0x04 when checked); the current
            // padded texts go along with it.
            byte controlCode = 0x00;
            string line1 = String.Empty;
            string line2 = String.Empty;
            if (checkBox_LcdBacklight.Checked)
            {
                controlCode |= 0x04;
            }
            line1 = this.textBoxLcd1.Text.PadRight(16);
            line2 = this.textBoxLcd2.Text.PadRight(16);
            this.pd32Ifc.OU_SetLcd(this.deviceComPort, this.deviceAddress, controlCode, line1, line2);
        }

        private void button_RequestType_Click(object sender, EventArgs e)
        {
            // Sends the type request and arms the timeout without changing the state; a valid
            // reply still updates opUnitType and the visible tabs.
            this.pd32Ifc.OU_RequestOpUnitType(this.deviceComPort, this.deviceAddress);
            responseTimeout.Set(500);
        }

        private void button_CycRequest_Click(object sender, EventArgs e)
        {
            // Sends one cyclic request without arming the timeout, so the state machine's
            // pending-reply check does not see it.
            this.pd32Ifc.OU_CyclicRequest(this.deviceComPort, this.deviceAddress);
        }

        private void checkBox_CyclicRequest_CheckedChanged(object sender, EventArgs e)
        {
            // The caption always names the opposite action, which is the one the next click does.
            if(checkBox_CyclicRequest.Checked)
            {
                checkBox_CyclicRequest.Text = CHKBOX_CYC_REQ_STOP;
            }
            else
            {
                checkBox_CyclicRequest.Text = CHKBOX_CYC_REQ_START;
            }
        }
    }
}
