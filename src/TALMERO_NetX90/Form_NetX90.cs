/*
 * Watches and simulates fieldbus traffic between a NetX90 side and one of two device types over
 * serial ports, in one of three modes: monitor, simulated NetX90 or simulated device.
 * NetX90RxHandler queues received messages per port name, and each StmTimer tick takes at most one
 * message per connected port, parses it into the selected device's fieldbus structure and shows it
 * in the PLC or device half of the form. In device simulation, every parsed frame from the NetX90
 * port is answered with a reply built from the form's inputs and a small table of test parameters.
 * In NetX90 simulation, one frame built from the inputs goes to the device port each time Send is
 * pressed. The device must be chosen before the mode, because the device choice lays out the
 * cyclic controls and enables the mode list.
 */
namespace CYBERA
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    public partial class Form_NetX90 : Form
    {
        /// <summary>
        /// Key under which Settings stores this window's bounds and reopen flag; the constructor
        /// sets it to "NetX90".
        /// </summary>
        private string windowName;
        ///<summary>
        /// reference to main Window
        ///</summary>
        private Form_Main mw;
        private Settings settings = Settings.Instance;
        /// <summary>
        /// Shared port manager; the constructor closes all of its ports before reading the port
        /// list.
        /// </summary>
        private ComManager ComMgr = ComManager.Instance;
        /// <summary>
        /// Parses received messages into fieldbus structures, builds messages from them and sends
        /// frames; it gets a write handler when either port connects.
        /// </summary>
        private TalmeroProtocol Interface;
        private Devices devices;
        /// <summary>
        /// Port names read once in the constructor and copied into both port lists; they are not
        /// refreshed later.
        /// </summary>
        private List<string> comList;
        /// <summary>
        /// One first-in-first-out queue of received messages per port name, created on the first
        /// message from that port; filled by NetX90RxHandler and drained one message per tick by
        /// GetRxMsg.
        /// </summary>
        private Dictionary<string, Queue<MsgData>> rxMsg = new Dictionary<string, Queue<MsgData>>();

        /// <summary>
        /// Status bytes a simulated SP01075 device can report. The combobox index picks the entry,
        /// so list order, not value, sets the mapping: F8_SCAN (111) sits at index 12, ahead of
        /// F9_BUS_MODUL (108) at index 13.
        /// </summary>
        private List<DevStatus> devStatusList = new List<DevStatus>()
        {
            new DevStatus() { val = 0,      desc = "NOT_READY" },
            new DevStatus() { val = 2,      desc = "LOCK"   },
            new DevStatus() { val = 3,      desc = "READY"  },
            new DevStatus() { val = 10,     desc = "RELEASE"},
            new DevStatus() { val = 11,     desc = "SCAN"   },
            new DevStatus() { val = 101,    desc = "F1_UV"          }, 
            new DevStatus() { val = 102,    desc = "F2_OV"          },  
            new DevStatus() { val = 103,    desc = "F3_OT"          },  
            new DevStatus() { val = 104,    desc = "F4_OC"          },
            new DevStatus() { val = 105,    desc = "F5_OUTSTAGE"    },
            new DevStatus() { val = 106,    desc = "F6_TIMEOUT"     },
            new DevStatus() { val = 107,    desc = "F7_VIB_SENS"    },
            new DevStatus() { val = 111,    desc = "F8_SCAN"        },
            new DevStatus() { val = 108,    desc = "F9_BUS_MODUL"   },
            new DevStatus() { val = 109,    desc = "F10_FREQUENCY"  },
        };

        /// <summary>
        /// PLC mode bits for SP01262 in checklist order: checklist item i is read from and written
        /// to plcModeList[i].msk, so the two must stay in step.
        /// </summary>
        private List<SP01262_Mode> plcModeList = new List<SP01262_Mode>()
        {
            new SP01262_Mode() { desc = "1=Regulation Release", msk = TalmeroProtocol.SP01262_MODE.RELEASE          },
            new SP01262_Mode() { desc = "1=Resonance Search",   msk = TalmeroProtocol.SP01262_MODE.SEARCH           },
            new SP01262_Mode() { desc = "1=Failure Reset",      msk = TalmeroProtocol.SP01262_MODE.FAIL_RESET       },
            new SP01262_Mode() { desc = "1=DCP-Signal",         msk = TalmeroProtocol.SP01262_MODE.DCP_SIGNAL       },
            new SP01262_Mode() { desc = "1=Fieldbus Error",     msk = TalmeroProtocol.SP01262_MODE.FIELDBUS_ERROR   },
        };

        /// <summary>
        /// Device status bits for SP01262, matched by index to the device checklist items when a
        /// reply is built.
        /// </summary>
        private List<SP01262_Status> deviceStatusList = new List<SP01262_Status>()
        {
            new SP01262_Status() { desc = "1=Release Status P7040", msk = TalmeroProtocol.SP01262_STATUS.RELEASE_P7040         },
            new SP01262_Status() { desc = "1=Release Status P7050", msk = TalmeroProtocol.SP01262_STATUS.RELEASE_P7050         },
            new SP01262_Status() { desc = "1=STO Status",           msk = TalmeroProtocol.SP01262_STATUS.STO                   },
            new SP01262_Status() { desc = "1=Intern. Timeout",      msk = TalmeroProtocol.SP01262_STATUS.INTERN_TIMEOUT        },
        };

        /// <summary>
        /// Test parameters by address, used by the simulated device to answer reads and writes.
        /// Both device types share the table, and it is filled only in the constructor, so written
        /// values last across device and mode changes.
        /// </summary>
        private Dictionary<int, ParData> parData = new Dictionary<int, ParData>();
        /// <summary>
        /// One test parameter: whether writes to it are refused, and its value, held as uint to fit
        /// the 32-bit SP01262 data words; SP01075 reads cut it to 16 bits.
        /// </summary>
        private class ParData
        {
            public bool readOnly;
            public uint value;
            public ParData(bool r, uint v)
            {
                readOnly = r;
                value = v;
            }
        }

        /// <summary>
        /// Tick period in milliseconds. Each tick handles at most one queued message per port, so
        /// each port shows at most 20 frames a second and any surplus waits in its queue.
        /// </summary>
        private const int STM_TIME_INTERVAL = 50;
        private const int CYC_SIMULATION_INTERVAL = 1000;
        /// <summary>
        /// Baud rates chosen when either port connects: 250000 when SP01262 is selected, 19200
        /// otherwise.
        /// </summary>
        private const int SP01075_NETX_UART_BAUDRATE = 19200;
        private const int SP01262_NETX_UART_BAUDRATE = 250000;
        /// <summary>
        /// Addresses the form uses in frames it starts itself: NETX_BUS_ADR for the NetX90 side and
        /// DEVICE_BUS_ADR for the device side.
        /// </summary>
        private const byte NETX_BUS_ADR = 144;
        private const int DEVICE_BUS_ADR = 1;

        /// <summary>
        /// Frame type of fieldbus frames; the tick dequeues frames of any other type and drops
        /// them.
        /// </summary>
        private const byte FRAME_TYPE_FIELDBUS = 80;
        /// <summary>
        /// SP01075 cycle ids: 10 marks frames from the PLC side and 11 frames from the device; the
        /// show methods reject any other id.
        /// </summary>
        private const byte SP01075_CYC_ID_PLC = 10;
        private const byte SP01075_CYC_ID_DEV = 11;
        /// <summary>
        /// SP01075 control codes are compared as whole byte values, not as bits.
        /// </summary>
        private const byte SP01075_CTRL_SET_VALUE = 0;
        private const byte SP01075_CTRL_PAR_READ = 60;
        private const byte SP01075_CTRL_PAR_WRITE = 231;
        private const byte SP01075_CTRL_PING = 85;
        /// <summary>
        /// SP01075 mode bits are set and tested as masks (PLC side 1 and 4, device side 16 and
        /// 128), so several can share one mode byte.
        /// </summary>
        private const byte SP01075_PLC_MODE_OPERATING = 1;
        private const byte SP01075_PLC_MODE_REGULATION = 4;
        private const byte SP01075_DEV_MODE_STATUS_REGULATION = 16;
        private const byte SP01075_DEV_MODE_OPERATING = 128;

        /// <summary>
        /// Selected device type and mode, each set by casting the index of its combobox.
        /// </summary>
        private SimDevice simDevice;
        private SimMode simMode;
        /// <summary>
        /// Flipped before each simulated NetX90 frame, so consecutive frames carry toggle 1, 0, 1
        /// and so on.
        /// </summary>
        private bool simToggleBit = false;
        /// <summary>
        /// Set by the Send button and cleared by the next tick that handles the device port, so
        /// each click yields at most one frame.
        /// </summary>
        private bool simCycData = false;

        /// <summary>
        /// Frames of the simulated NetX90, kept between sends; each send rewrites the fields the
        /// Simulate methods set.
        /// </summary>
        private TalmeroProtocol.TALMERO_FIELDBUS_SP01075 fbNetxSimDataSP01075 = new TalmeroProtocol.TALMERO_FIELDBUS_SP01075();
        private TalmeroProtocol.TALMERO_FIELDBUS_SP01262 fbNetxSimDataSP01262 = new TalmeroProtocol.TALMERO_FIELDBUS_SP01262();

        /// <summary>
        /// Controls created in code rather than in the designer; InitCyclicControls places them in
        /// the cyclic table only for SP01262.
        /// </summary>
        private Button button_PlcConsoleMode = new Button();
        private Label label_DevMessage = new Label();
        private TextBox textBox_DevMessage = new TextBox();


        /// <summary>
        /// Device and mode can come from args[1] and args[2]. Setting a combobox index raises its
        /// SelectedIndexChanged handler, so the device choice lays out the controls before the mode
        /// choice sets which inputs are enabled.
        /// </summary>
        public Form_NetX90(string[] args, Form_Main mainWnd)
        {
            this.InitializeComponent();

            this.mw = mainWnd;
            this.windowName = "NetX90";

            Serilog.Log.Information("NetX90:Open:" + this.Text);
            devices = Devices.Instance;
            Interface = new TalmeroProtocol();
            // Verbose logging also turns on port traffic logging in the port manager.
            if (settings.LogLevel == LOGLEVEL.VERBOSE)
            {
                ComManager.Instance.LogCom(true, string.Empty);
            }

            mw.Text = "NetX90 Monitor";
            // These stay disabled until a device is chosen: the device handler enables the mode
            // list, and the mode handler enables the port controls that fit the mode.
            this.comboBox_ModeSelection.Enabled = false;
            this.comboBox_ComNetx.Enabled = false;
            this.comboBox_ComDevice.Enabled = false;
            this.checkBox_ConnectNetX.Enabled = false;
            this.checkBox_ConnectDevice.Enabled = false;

            this.tableLayoutPanel_CycData.Visible = false;

            // DEBUG Settings
            if (args.Length > 1)
            {
                // Matching is case-insensitive; indexes 0 and 1 map to SimDevice.SP01075 and
                // SimDevice.SP01262 when cast in the selection handler.
                switch (args[1].ToLower())
                {
                    case "sp01075":
                        this.comboBox_DeviceSelection.SelectedIndex = 0;
                        break;
                    case "sp01262":
                        this.comboBox_DeviceSelection.SelectedIndex = 1;
                        break;
                }
            }

            if (args.Length > 2)
            {
                // Indexes 1 and 2 are SimNetX and SimDevice; any other word given as the third
                // argument picks Monitor.
                switch (args[2].ToLower())
                {
                    case "simnetx":
                        this.comboBox_ModeSelection.SelectedIndex = 1;
                        break;
                    case "simdev":
                        this.comboBox_ModeSelection.SelectedIndex = 2;
                        break;
                    default:
                        this.comboBox_ModeSelection.SelectedIndex = 0;
                        break;
                }
            }


            // Ports are closed first, so both lists start with nothing connected.
            this.ComMgr.CloseAllPorts();
            this.comList = this.ComMgr.GetPortList();
            foreach (string port in this.comList)
            {
                this.comboBox_ComNetx.Items.Add(port);
                this.comboBox_ComDevice.Items.Add(port);
            }

            // Init Test-Parameters
            this.parData.Clear();
            // Eight test parameters: 100 to 103 writable and 200 to 203 read-only, each starting
            // with its own address as its value, so a read of 102 returns 102 until it is written.
            this.parData.Add(100, new ParData(false, 100));
            this.parData.Add(101, new ParData(false, 101));
            this.parData.Add(102, new ParData(false, 102));
            this.parData.Add(103, new ParData(false, 103));
            this.parData.Add(200, new ParData(true, 200));
            this.parData.Add(201, new ParData(true, 201));
            this.parData.Add(202, new ParData(true, 202));
            this.parData.Add(203, new ParData(true, 203));

            ToolTip toolTip1 = new ToolTip();
            string strParListForTooltip = "Test-Parameter:\n";
            // Builds one tooltip line per parameter, for example "100:Rd/Wr" or "200:ReadOnly".
            foreach (KeyValuePair<int, ParData> par in this.parData)
            {
                strParListForTooltip += par.Key.ToString() + ":" + (par.Value.readOnly ? "ReadOnly" : "Rd/Wr") + "\n";
            }

            toolTip1.SetToolTip(this.label_PlcData0ParAdr, strParListForTooltip);

            toolTip1.ShowAlways = true;

            // Number boxes start at "0" so the Convert calls in the simulate methods parse before
            // anything is typed; an emptied box throws FormatException, which StmTimer_Tick
            // catches.
            this.textBox_PlcSetValue.Text = "0";
            this.textBox_PlcParAdr.Text = "0";
            this.textBox_PlcParValue.Text = "0";
            this.textBox_DevActCurrent.Text = "0";
            this.textBox_DevActVibration.Text = "0";
            this.textBox_DevParAdr.Text = "0";
            this.textBox_DevParValue.Text = "0";
            this.textBox_DevMessage.Text = "0";
            this.comboBox_DeviceSelection.Focus();

            // Init Timer
            StmTimer.Interval = STM_TIME_INTERVAL;
        }

        /// <summary>
        /// Lays out cyclic-data controls in table rows 6 to 8 for the selected device and fills its
        /// lists. The lists are cleared first, so changing the device doesn't pile up items.
        /// SP01075 gets fixed checklist labels whose positions the simulate methods turn into bits;
        /// SP01262 takes its labels from plcModeList and deviceStatusList.
        /// </summary>
        private void InitCyclicControls()
        {
            this.comboBox_DevStatusByte.Items.Clear();          // filled again for the selected device
            this.checkedListBox_PlcMode.Items.Clear();
            this.checkedListBox_DevMode.Items.Clear();
            switch (this.simDevice)
            {
                case SimDevice.SP01075:

                    // SP01075 layout: status combobox in row 6, mode text boxes in row 7,
                    // checklists in row 8.
                    this.tableLayoutPanel_CycData.Controls.Add(this.label_DevStatus, 2, 6);
                    this.tableLayoutPanel_CycData.Controls.Add(this.comboBox_DevStatusByte, 3, 6);
                    foreach (DevStatus status in this.devStatusList)
                    {
                        this.comboBox_DevStatusByte.Items.Add(status.desc);
                    }
                    // DropDownList style plus index 0 (NOT_READY) keeps a valid index for the
                    // devStatusList lookup in SimulateDevice.
                    this.comboBox_DevStatusByte.DropDownStyle = ComboBoxStyle.DropDownList;
                    this.comboBox_DevStatusByte.SelectedIndex = 0;
                    this.tableLayoutPanel_CycData.Controls.Add(this.label_PlcMode, 0, 7);
                    this.tableLayoutPanel_CycData.Controls.Add(this.textBox_PlcMode, 1, 7);
                    this.tableLayoutPanel_CycData.Controls.Add(this.label_DevMode, 2, 7);
                    this.tableLayoutPanel_CycData.Controls.Add(this.textBox_DevMode, 3, 7);

                    // Positions matter: SimulateNetX90_SP01075 maps item 0 to the regulation bit,
                    // item 1 to parameter read and item 2 to parameter write.
                    this.checkedListBox_PlcMode.Items.AddRange(new object[] { "1=Regulation Release",
                                                                              "1=Parameter Mode",
                                                                              "1=Parameter Write"});

                    // SimulateDevice turns item 0 into mode bit 16 and item 1 into mode bit 128.
                    this.checkedListBox_DevMode.Items.AddRange(new object[] { "1=Regulation Status",
                                                                              "1=Set Console Mode"});

                    this.tableLayoutPanel_CycData.Controls.Add(this.checkedListBox_PlcMode, 1, 8);
                    this.tableLayoutPanel_CycData.Controls.Add(this.checkedListBox_DevMode, 3, 8);

                    this.tableLayoutPanel_CycData.Visible = true;
                    break;

                case SimDevice.SP01262:

                    // SP01262 layout: mode boxes in row 6, where textBox_DevMode shows device
                    // status as hex and is disabled because SimulateDevice writes it; console
                    // button and message box in row 7.
                    this.tableLayoutPanel_CycData.Controls.Add(this.label_PlcMode, 0, 6);
                    this.tableLayoutPanel_CycData.Controls.Add(this.textBox_PlcMode, 1, 6);
                    this.tableLayoutPanel_CycData.Controls.Add(this.label_DevStatus, 2, 6);
                    this.tableLayoutPanel_CycData.Controls.Add(this.textBox_DevMode, 3, 6);
                    this.textBox_DevMode.Enabled = false;

                    this.button_PlcConsoleMode.Text = "Console Mode";
                    this.button_PlcConsoleMode.Dock = DockStyle.Fill;
                    this.button_PlcConsoleMode.Click -= new System.EventHandler(this.button_ConsoleMode_Click);     // once, whenever the device is selected
                    this.button_PlcConsoleMode.Click += new System.EventHandler(this.button_ConsoleMode_Click);
                    this.label_DevMessage.Text = "Message:";
                    this.label_DevMessage.Anchor = AnchorStyles.Left;
                    this.label_DevMessage.TextAlign = ContentAlignment.MiddleLeft;
                    this.textBox_DevMessage.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                    this.textBox_DevMessage.TextAlign = HorizontalAlignment.Right;

                    this.tableLayoutPanel_CycData.Controls.Add(this.button_PlcConsoleMode, 1, 7);
                    this.tableLayoutPanel_CycData.Controls.Add(this.label_DevMessage, 2, 7);
                    this.tableLayoutPanel_CycData.Controls.Add(this.textBox_DevMessage, 3, 7);

                    // Init Check-Boxes
                    foreach(SP01262_Mode smode in this.plcModeList)
                    {
                        this.checkedListBox_PlcMode.Items.Add(smode.desc);
                    }
                    this.checkedListBox_PlcMode.Dock = DockStyle.Fill;
                    foreach (SP01262_Status smode in this.deviceStatusList)
                    {
                        this.checkedListBox_DevMode.Items.Add(smode.desc);
                    }
                    this.checkedListBox_DevMode.Dock = DockStyle.Fill;

                    this.tableLayoutPanel_CycData.Controls.Add(this.checkedListBox_PlcMode, 1, 8);
                    this.tableLayoutPanel_CycData.Controls.Add(this.checkedListBox_DevMode, 3, 8);

                    this.tableLayoutPanel_CycData.Visible = true;
                    break;
            }
        }
        /// <summary>
        /// Restores the saved window bounds; Rectangle.Empty means none are saved, and the default
        /// placement stays.
        /// </summary>
        private void Form_NetX90_Shown(object sender, EventArgs e)
        {
            FormWindowState windowState;
            Rectangle bounds = this.settings.Bounds(WndType.Device, this.windowName, out windowState);
            if (bounds != Rectangle.Empty)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.DesktopBounds = bounds;
            }
        }

        /// <summary>
        /// Handles the NetX90 port first, then the device port. A message that isn't a fieldbus
        /// frame, or fails to parse, is still taken off its queue and is lost.
        /// </summary>
        private void StmTimer_Tick(object sender, System.EventArgs e)
        {
            // Checked is true only after a port was selected and connected, because the connect
            // handler unchecks the box otherwise, so SelectedItem is not null here.
            if (this.checkBox_ConnectNetX.Checked)
            {
                MsgData netxRxData = this.GetRxMsg(this.comboBox_ComNetx.SelectedItem.ToString());
                // Null means no message is waiting for this port.
                if (netxRxData != null && netxRxData.talmero.ftype == FRAME_TYPE_FIELDBUS)
                {
                    switch (this.simDevice)
                    {
                        case SimDevice.SP01075:
                            TalmeroProtocol.TALMERO_FIELDBUS_SP01075 fbSP01075;
                            if (Interface.ParseFieldBusdata(netxRxData, out fbSP01075))
                            {
                                this.ShowNetxData(netxRxData, fbSP01075);

                                // In device simulation each parsed NetX90 frame is answered at
                                // once. The frame's source address goes in as the reply's
                                // destination and its destination as the reply's source, so the
                                // reply goes back the way it came.
                                if (this.simMode == SimMode.SimDevice)
                                {
                                    try
                                    {
                                        SimulateDevice(netxRxData.talmero.src, netxRxData.talmero.dst, fbSP01075);
                                    }
                                    catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                                    {
                                        this.label_rawDeviceData.Text = ex.Message;     // a value box holds no number of the frame's size: no answer
                                    }
                                }

                            };

                            break;
                        case SimDevice.SP01262:
                            TalmeroProtocol.TALMERO_FIELDBUS_SP01262 fbSP01262;
                            if (Interface.ParseFieldBusdata(netxRxData, out fbSP01262))
                            {
                                this.ShowNetxData(netxRxData, fbSP01262);

                                if (this.simMode == SimMode.SimDevice)
                                {
                                    try
                                    {
                                        SimulateDevice(netxRxData.talmero.src, netxRxData.talmero.dst, fbSP01262);
                                    }
                                    catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                                    {
                                        this.label_rawDeviceData.Text = ex.Message;     // a value box holds no number of the frame's size: no answer
                                    }
                                }

                            };
                            break;
                    }
                }
            }

            if (this.checkBox_ConnectDevice.Checked)
            {
                // In NetX90 simulation, one frame is sent per Send click: simCycData is cleared
                // after the attempt whether or not it threw.
                if (this.simMode == SimMode.SimNetX && this.simCycData)
                {
                    try
                    {
                        switch (this.simDevice)
                        {
                            case SimDevice.SP01075:
                                SimulateNetX90_SP01075();
                                break;
                            case SimDevice.SP01262:
                                SimulateNetX90_SP01262();
                                break;
                        }
                    }
                    catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                    {
                        this.label_rawPlcData.Text = ex.Message;        // a value box holds no number of the frame's size: nothing sent
                        this.simToggleBit = !this.simToggleBit;         // the next frame sent keeps the toggle turning
                    }

                    this.simCycData = false;
                }

                // Reads the device port only when one is selected; otherwise
                // SelectedItem.ToString() would have nothing to act on.
                if (this.comboBox_ComDevice.SelectedIndex != -1)
                {
                    MsgData deviceRxData = this.GetRxMsg(this.comboBox_ComDevice.SelectedItem.ToString());
                    if (deviceRxData != null && deviceRxData.talmero.ftype == FRAME_TYPE_FIELDBUS)
                    {
                        switch (this.simDevice)
                        {
                            case SimDevice.SP01075:
                                TalmeroProtocol.TALMERO_FIELDBUS_SP01075 fbSP01075;
                                if (Interface.ParseFieldBusdata(deviceRxData, out fbSP01075))
                                {
                                    this.ShowDeviceData(deviceRxData, fbSP01075);
                                };
                                break;
                            case SimDevice.SP01262:
                                TalmeroProtocol.TALMERO_FIELDBUS_SP01262 fbSP01262;
                                if (Interface.ParseFieldBusdata(deviceRxData, out fbSP01262))
                                {
                                    this.ShowDeviceData(deviceRxData, fbSP01262);
                                };
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a PLC frame from the checklist and number boxes, sends it on the device port with
        /// DEVICE_BUS_ADR as destination and NETX_BUS_ADR as source, then shows it in the PLC half.
        /// A FormatException or OverflowException from a box leaves before anything is sent, with
        /// simToggleBit already flipped.
        /// </summary>
        private void SimulateNetX90_SP01075()
        {
            this.fbNetxSimDataSP01075.cycId = SP01075_CYC_ID_PLC;
            this.simToggleBit = !this.simToggleBit;
            this.fbNetxSimDataSP01075.toggle = (byte)(this.simToggleBit ? 1 : 0);
            this.fbNetxSimDataSP01075.control = 0;
            this.fbNetxSimDataSP01075.mode = 0;

            // Worked case: items 0 and 1 checked give mode 4|1 = 5 and control 60. Item 2 is
            // handled after item 1, so with items 1 and 2 checked the control ends as 231 (write)
            // while mode keeps bit 1.
            for (int i = 0; i <= this.checkedListBox_PlcMode.Items.Count - 1; i++)
            {
                if (this.checkedListBox_PlcMode.GetItemChecked(i))
                {
                    switch (i)
                    {
                        case 0:
                            this.fbNetxSimDataSP01075.mode |= SP01075_PLC_MODE_REGULATION;
                            break;
                        case 1:
                            this.fbNetxSimDataSP01075.control = SP01075_CTRL_PAR_READ;
                            this.fbNetxSimDataSP01075.mode |= SP01075_PLC_MODE_OPERATING;
                            break;
                        case 2:
                            this.fbNetxSimDataSP01075.control = SP01075_CTRL_PAR_WRITE;
                            break;
                        default:
                            break;
                    }
                }
            }

            // Fills the data words by control: a setpoint uses the setpoint box, a read the
            // address box, a write the address and value boxes. ToUInt16 throws OverflowException
            // outside 0 to 65535, for example "70000" or "-1".
            switch (this.fbNetxSimDataSP01075.control)
            {
                case SP01075_CTRL_SET_VALUE:
                    this.fbNetxSimDataSP01075.data0 = Convert.ToUInt16(this.textBox_PlcSetValue.Text);
                    this.fbNetxSimDataSP01075.data1 = 0;
                    break;
                case SP01075_CTRL_PAR_READ:
                    this.fbNetxSimDataSP01075.data0 = Convert.ToUInt16(this.textBox_PlcParAdr.Text);
                    this.fbNetxSimDataSP01075.data1 = 0;
                    break;
                case SP01075_CTRL_PAR_WRITE:
                    this.fbNetxSimDataSP01075.data0 = Convert.ToUInt16(this.textBox_PlcParAdr.Text);
                    this.fbNetxSimDataSP01075.data1 = Convert.ToUInt16(this.textBox_PlcParValue.Text);
                    break;
                default:
                    this.fbNetxSimDataSP01075.data0 = 0; //setpoint value
                    this.fbNetxSimDataSP01075.data1 = 0; //for future expansion
                    break;
            }

            this.fbNetxSimDataSP01075.status = 0;

            // Turns the structure into a message before sending, so the same message object is
            // both sent and shown.
            MsgData netxTxData = Interface.Fieldbus2MsgData(this.fbNetxSimDataSP01075);

            Interface.SendFieldBusFrame(this.comboBox_ComDevice.SelectedItem.ToString(), Form_NetX90.DEVICE_BUS_ADR, Form_NetX90.NETX_BUS_ADR, netxTxData);

            // Shows the frame just sent, so the PLC half echoes outgoing data. This also writes
            // the parsed numbers back into the input boxes, so "007" becomes "7".
            ShowNetxData(netxTxData, this.fbNetxSimDataSP01075);

        }

        /// <summary>
        /// SP01262 form of the NetX90 simulation: 32-bit data words, and mode_status built from
        /// plcModeList masks. It needs the PLC checklist filled for SP01262, which
        /// InitCyclicControls does when that device is selected.
        /// </summary>
        private void SimulateNetX90_SP01262()
        {
            this.simToggleBit = !this.simToggleBit;
            this.fbNetxSimDataSP01262.toggle = (byte)(this.simToggleBit ? 1 : 0);
            this.fbNetxSimDataSP01262.control = (byte)TalmeroProtocol.SP01262_CTRL.SET_VALUE;
            this.fbNetxSimDataSP01262.mode_status = 0;

            // Each checked item ORs in its mask; with items 0 and 2 checked, mode_status holds
            // RELEASE and FAIL_RESET together.
            for (int i = 0; i < this.plcModeList.Count; i++)
            {
                if (this.checkedListBox_PlcMode.GetItemChecked(i))
                {
                    this.fbNetxSimDataSP01262.mode_status |= (ushort)this.plcModeList[i].msk;
                }
            }

            // Control was set to SET_VALUE just above, so this takes the setpoint branch: data0
            // from the setpoint box and data1 zero; ToUInt32 accepts 0 to 4294967295.
            switch ((TalmeroProtocol.SP01262_CTRL)this.fbNetxSimDataSP01262.control)
            {
                case TalmeroProtocol.SP01262_CTRL.SET_VALUE:
                    this.fbNetxSimDataSP01262.data0 = Convert.ToUInt32(this.textBox_PlcSetValue.Text);
                    this.fbNetxSimDataSP01262.data1 = 0;
                    break;
                case TalmeroProtocol.SP01262_CTRL.PAR_READ:
                    this.fbNetxSimDataSP01262.data0 = Convert.ToUInt32(this.textBox_PlcParAdr.Text);
                    this.fbNetxSimDataSP01262.data1 = 0;
                    break;
                case TalmeroProtocol.SP01262_CTRL.PAR_WRITE:
                    this.fbNetxSimDataSP01262.data0 = Convert.ToUInt32(this.textBox_PlcParAdr.Text);
                    this.fbNetxSimDataSP01262.data1 = Convert.ToUInt32(this.textBox_PlcParValue.Text);
                    break;
                default:
                    this.fbNetxSimDataSP01262.data0 = 0; //setpoint value
                    this.fbNetxSimDataSP01262.data1 = 0; //for future expansion
                    break;
            }

            this.fbNetxSimDataSP01262.message = 0;

            MsgData netxTxData = Interface.Fieldbus2MsgData(this.fbNetxSimDataSP01262);

            Interface.SendFieldBusFrame(this.comboBox_ComDevice.SelectedItem.ToString(), Form_NetX90.DEVICE_BUS_ADR, Form_NetX90.NETX_BUS_ADR, netxTxData);

            ShowNetxData(netxTxData, this.fbNetxSimDataSP01262);
        }

        /// <summary>
        /// Shows an SP01075 frame from the NetX90 side. Only the first payloadLength bytes go into
        /// the raw line, each as two hex digits after a dash, so bytes 0x0A and 0x01 print as
        /// "-0A-01".
        /// </summary>
        private void ShowNetxData(MsgData netxRxData, TalmeroProtocol.TALMERO_FIELDBUS_SP01075 fbData)
        {
            string strPayload = "";
            for (int i = 0; i < netxRxData.talmero.payloadLength; i++)
            {
                strPayload += "-" + netxRxData.talmero.payload[i].ToString("X02");
            }

            this.label_rawPlcData.Text = strPayload;

            // For any other cycle id, only the raw line is replaced with a message, and the fields
            // keep what the last good frame showed.
            if (fbData.cycId == SP01075_CYC_ID_PLC)
            {

                // Green marks toggle 1, so alternating frames make the box blink.
                this.textBox_PlcControl.BackColor = (fbData.toggle == 0) ? SystemColors.Window : Color.LightGreen;
                this.textBox_PlcControl.Text = "";
                switch (fbData.control)
                {
                    case SP01075_CTRL_SET_VALUE:
                        this.textBox_PlcControl.Text = "Setpoint Value";
                        this.textBox_PlcSetValue.Text = fbData.data0.ToString();
                        break;
                    case SP01075_CTRL_PAR_READ:
                        this.textBox_PlcControl.Text = "Parameter Read";
                        this.textBox_PlcParAdr.Text = fbData.data0.ToString();
                        this.textBox_PlcParValue.Text = fbData.data1.ToString();
                        break;
                    case SP01075_CTRL_PAR_WRITE:
                        this.textBox_PlcControl.Text = "Parameter Write";
                        this.textBox_PlcParAdr.Text = fbData.data0.ToString();
                        this.textBox_PlcParValue.Text = fbData.data1.ToString();
                        break;
                    case SP01075_CTRL_PING:
                        this.textBox_PlcControl.Text = "PING";
                        break;
                    default:
                        this.textBox_PlcControl.Text = "unknown control value!";
                        break;
                }

                // Builds two words from the mode bits: mode 5 reads "Param-Mode Reg-Release ", and
                // mode 0 reads "Reg-Mode Reg-Lock ".
                this.textBox_PlcMode.Text  = ((fbData.mode & SP01075_PLC_MODE_OPERATING) == 0) ? "Reg-Mode " : "Param-Mode ";
                this.textBox_PlcMode.Text += ((fbData.mode & SP01075_PLC_MODE_REGULATION) == 0) ? "Reg-Lock " : "Reg-Release ";

            }
            else
            {
                this.label_rawPlcData.Text = String.Format("Unknown CycId: {0}", fbData.cycId);
            }
        }

        /// <summary>
        /// SP01262 form of the NetX90 display. It has no cycle id check, and it also sets the PLC
        /// checklist from the received mode_status.
        /// </summary>
        private void ShowNetxData(MsgData netxRxData, TalmeroProtocol.TALMERO_FIELDBUS_SP01262 fbData)
        {
            string strPayload = "";
            for (int i = 0; i < netxRxData.talmero.payloadLength; i++)
            {
                strPayload += "-" + netxRxData.talmero.payload[i].ToString("X02");
            }

            this.label_rawPlcData.Text = strPayload;

            this.textBox_PlcControl.BackColor = (fbData.toggle == 0) ? SystemColors.Window : Color.LightGreen;
            switch ((TalmeroProtocol.SP01262_CTRL)fbData.control)
            {
                case TalmeroProtocol.SP01262_CTRL.SET_VALUE:
                    this.textBox_PlcControl.Text = "Setpoint Value";
                    this.textBox_PlcSetValue.Text = fbData.data0.ToString();
                    break;
                case TalmeroProtocol.SP01262_CTRL.PAR_READ:
                    this.textBox_PlcControl.Text = "Parameter Read";
                    this.textBox_PlcParAdr.Text = fbData.data0.ToString();
                    this.textBox_PlcParValue.Text = fbData.data1.ToString();
                    break;
                case TalmeroProtocol.SP01262_CTRL.PAR_WRITE:
                    this.textBox_PlcControl.Text = "Parameter Write";
                    this.textBox_PlcParAdr.Text = fbData.data0.ToString();
                    this.textBox_PlcParValue.Text = fbData.data1.ToString();
                    break;
                case TalmeroProtocol.SP01262_CTRL.PING:
                    this.textBox_PlcControl.Text = "PING";
                    break;
                default:
                    this.textBox_PlcControl.Text = "unknown control value!";
                    break;
            }

            // Four hex digits, for example mode_status 18 shows as "0x0012".
            this.textBox_PlcMode.Text = "0x" + (fbData.mode_status).ToString("X04");
            // Each checkbox is set from its mask bit, so the checklist always mirrors the last
            // frame shown, including frames the form sent itself.
            for (int i = 0; i < this.plcModeList.Count; i++)
            {
                this.checkedListBox_PlcMode.SetItemChecked(i, (((ushort)this.plcModeList[i].msk & fbData.mode_status) != 0));
            }
        }
        /// <summary>
        /// Swaps the two bytes and prints the result in decimal: 0x0102 (258) becomes 0x0201 and
        /// prints "513".
        /// </summary>
        private string BigEndianToString(ushort data)
        {
            return ((ushort)(((data & 0x00ff) << 8) + ((data & 0xff00) >> 8))).ToString();
        }

        /// <summary>
        /// Shows an SP01075 frame from the device side. In setpoint replies data0 and data1 fill
        /// the actual current and vibration boxes.
        /// </summary>
        private void ShowDeviceData(MsgData deviceRxData, TalmeroProtocol.TALMERO_FIELDBUS_SP01075 fbData)
        {
            
            string strPayload = "";
            for (int i = 0; i < deviceRxData.talmero.payloadLength; i++)
            {
                strPayload += "-" + deviceRxData.talmero.payload[i].ToString("X02");
            }

            this.label_rawDeviceData.Text = strPayload;

            if (fbData.cycId == SP01075_CYC_ID_DEV)
            {

                this.textBox_DevControl.BackColor = (fbData.toggle == 0) ? SystemColors.Window : Color.LightGreen;
                this.textBox_DevControl.Text = "";
                switch (fbData.control)
                {
                    case SP01075_CTRL_SET_VALUE:
                        this.textBox_DevControl.Text = "Setpoint Value";
                        this.textBox_DevActCurrent.Text = fbData.data0.ToString();
                        this.textBox_DevActVibration.Text = fbData.data1.ToString();
                        break;
                    case SP01075_CTRL_PAR_READ:
                        this.textBox_DevControl.Text = "Parameter Read";
                        this.textBox_DevParAdr.Text = fbData.data0.ToString();
                        this.textBox_DevParValue.Text = fbData.data1.ToString();
                        break;
                    case SP01075_CTRL_PAR_WRITE:
                        this.textBox_DevControl.Text = "Parameter Write";
                        this.textBox_DevParAdr.Text = fbData.data0.ToString();
                        this.textBox_DevParValue.Text = fbData.data1.ToString();
                        break;
                    case SP01075_CTRL_PING:
                        this.textBox_DevControl.Text = "PING";
                        break;
                    default:
                        this.textBox_DevControl.Text = "unknown control value!";
                        break;
                }

                // Mode is shown as a plain decimal number: 16 when only the regulation status bit
                // is set, 144 when both device bits are set.
                this.textBox_DevMode.Text = fbData.mode.ToString();

            }
            else
            {
                this.label_rawDeviceData.Text = String.Format("Unknown CycId: {0}", fbData.cycId);
            }
        }

        /// <summary>
        /// SP01262 form of the device display. It also covers the PAR_NOTEXIST and CONSOLE_MODE
        /// replies; mode_status and message are not shown here.
        /// </summary>
        private void ShowDeviceData(MsgData deviceRxData, TalmeroProtocol.TALMERO_FIELDBUS_SP01262 fbData)
        {
            string strPayload = "";
            for (int i = 0; i < deviceRxData.talmero.payloadLength; i++)
            {
                strPayload += "-" + deviceRxData.talmero.payload[i].ToString("X02");
            }

            this.label_rawDeviceData.Text = strPayload;

            this.textBox_DevControl.BackColor = (fbData.toggle == 0) ? SystemColors.Window : Color.LightGreen;
            switch ((TalmeroProtocol.SP01262_CTRL)fbData.control)
            {
                case TalmeroProtocol.SP01262_CTRL.SET_VALUE:
                    this.textBox_DevControl.Text = "Setpoint Value";
                    this.textBox_DevActCurrent.Text = fbData.data0.ToString();
                    this.textBox_DevActVibration.Text = fbData.data1.ToString();
                    break;
                case TalmeroProtocol.SP01262_CTRL.PAR_READ:
                    this.textBox_DevControl.Text = "Parameter Read";
                    this.textBox_DevParAdr.Text = fbData.data0.ToString();
                    this.textBox_DevParValue.Text = fbData.data1.ToString();
                    break;
                case TalmeroProtocol.SP01262_CTRL.PAR_WRITE:
                    this.textBox_DevControl.Text = "Parameter Write";
                    this.textBox_DevParAdr.Text = fbData.data0.ToString();
                    this.textBox_DevParValue.Text = fbData.data1.ToString();
                    break;
                case TalmeroProtocol.SP01262_CTRL.PAR_NOTEXIST:
                    this.textBox_DevControl.Text = "Parameter Not Exist";
                    this.textBox_DevParAdr.Text = fbData.data0.ToString();
                    this.textBox_DevParValue.Text = fbData.data1.ToString();
                    break;
                case TalmeroProtocol.SP01262_CTRL.PING:
                    this.textBox_DevControl.Text = "PING";
                    break;
                case TalmeroProtocol.SP01262_CTRL.CONSOLE_MODE:
                    this.textBox_DevControl.Text = "Console Mode";
                    break;
                default:
                    this.textBox_DevControl.Text = "unknown control value!";
                    break;
            }
        }
        /// <summary>
        /// Builds and sends the simulated SP01075 device reply: cycle id 11, the request's toggle
        /// echoed back, mode bits from the device checklist and the status byte from the combobox.
        /// The reply's data depends on the request's control.
        /// </summary>
        private void SimulateDevice(byte dst, byte src, TalmeroProtocol.TALMERO_FIELDBUS_SP01075 fbRxData)
        {
            TalmeroProtocol.TALMERO_FIELDBUS_SP01075 fbData = new TalmeroProtocol.TALMERO_FIELDBUS_SP01075();

            fbData.cycId = SP01075_CYC_ID_DEV;
            fbData.toggle = fbRxData.toggle;
            fbData.mode = 0;

            // With both items checked the mode is 16|128 = 144.
            for (int i = 0; i <= this.checkedListBox_DevMode.Items.Count - 1; i++)
            {
                if (this.checkedListBox_DevMode.GetItemChecked(i))
                {
                    switch (i)
                    {
                        case 0:
                            fbData.mode |= SP01075_DEV_MODE_STATUS_REGULATION;
                            break;
                        case 1:
                            fbData.mode |= SP01075_DEV_MODE_OPERATING;
                            break;
                        default:
                            break;
                    }
                }
            }

            // The combobox index picks the byte: index 2 gives 3 (READY) and index 12 gives 111
            // (F8_SCAN).
            fbData.status = this.devStatusList[this.comboBox_DevStatusByte.SelectedIndex].val;

            bool isValid = true;

            switch (fbRxData.control)
            {
                case SP01075_CTRL_SET_VALUE:

                    fbData.control = SP01075_CTRL_SET_VALUE;
                    fbData.data0 = Convert.ToUInt16(this.textBox_DevActCurrent.Text);
                    fbData.data1 = Convert.ToUInt16(this.textBox_DevActVibration.Text);

                    break;
                case SP01075_CTRL_PAR_READ:
                case SP01075_CTRL_PAR_WRITE:

                    // Parameter requests set the reply's address, value and control through the
                    // ref arguments.
                    this.SimulateParameterAccess_SP01075(fbRxData.data0, fbRxData.data1, fbRxData.control, ref fbData.data0, ref fbData.data1, ref fbData.control);

                    break;

                case SP01075_CTRL_PING:

                    fbData.control = SP01075_CTRL_PING;
                    fbData.data0 = 0;
                    fbData.data1 = 0;

                    break;

                // An unknown control still builds the reply and shows it, but sends nothing.
                default:
                    this.textBox_DevControl.Text = "unknown control value!";
                    isValid = false;
                    break;
            }

            MsgData devTxData = Interface.Fieldbus2MsgData(fbData);

            if (isValid)
            {
                // The reply goes out the NetX90 port, the only port enabled in device simulation.
                Interface.SendFieldBusFrame(this.comboBox_ComNetx.SelectedItem.ToString(), dst, src, devTxData);
            }

            ShowDeviceData(devTxData, fbData);
        }

        /// <summary>
        /// SP01262 form of the device reply. The message word comes from its box (16 bits),
        /// mode_status comes from the checked status items and is also shown as hex, and
        /// CONSOLE_MODE requests are answered too.
        /// </summary>
        private void SimulateDevice(byte dst, byte src, TalmeroProtocol.TALMERO_FIELDBUS_SP01262 fbRxData)
        {
            TalmeroProtocol.TALMERO_FIELDBUS_SP01262 fbData = new TalmeroProtocol.TALMERO_FIELDBUS_SP01262();

            fbData.toggle = fbRxData.toggle;
            // ToUInt16 throws FormatException or OverflowException for a box that doesn't hold 0
            // to 65535; StmTimer_Tick catches both.
            fbData.message = Convert.ToUInt16(this.textBox_DevMessage.Text);
            fbData.mode_status = 0;
            for (int i = 0; i < this.deviceStatusList.Count; i++)
            {
                if (this.checkedListBox_DevMode.GetItemChecked(i))
                {
                    fbData.mode_status |= (ushort)this.deviceStatusList[i].msk;
                }
            }
            this.textBox_DevMode.Text = "0x" + fbData.mode_status.ToString("X4");

            bool isValid = true;

            switch ((TalmeroProtocol.SP01262_CTRL)fbRxData.control)
            {
                case TalmeroProtocol.SP01262_CTRL.SET_VALUE:

                    fbData.control = (byte)TalmeroProtocol.SP01262_CTRL.SET_VALUE;
                    fbData.data0 = Convert.ToUInt32(this.textBox_DevActCurrent.Text);
                    fbData.data1 = Convert.ToUInt32(this.textBox_DevActVibration.Text);

                    break;

                case TalmeroProtocol.SP01262_CTRL.PAR_READ:
                case TalmeroProtocol.SP01262_CTRL.PAR_WRITE:

                    this.SimulateParameterAccess_SP01262(fbRxData.data0, fbRxData.data1, fbRxData.control, ref fbData.data0, ref fbData.data1, ref fbData.control);

                    break;

                case TalmeroProtocol.SP01262_CTRL.PING:

                    fbData.control = (byte)TalmeroProtocol.SP01262_CTRL.PING;
                    fbData.data0 = 0;
                    fbData.data1 = 0;

                    break;

                // A console mode request is answered with console mode and zero data words.
                case TalmeroProtocol.SP01262_CTRL.CONSOLE_MODE:
                    fbData.control = (byte)TalmeroProtocol.SP01262_CTRL.CONSOLE_MODE;
                    fbData.data0 = 0;
                    fbData.data1 = 0;

                    break;

                default:
                    this.textBox_DevControl.Text = "unknown control value!";
                    isValid = false;
                    break;
            }

            MsgData devTxData = Interface.Fieldbus2MsgData(fbData);

            if (isValid)
            {
                Interface.SendFieldBusFrame(this.comboBox_ComNetx.SelectedItem.ToString(), dst, src, devTxData);
            }

            ShowDeviceData(devTxData, fbData);
        }

        /// <summary>
        /// Answers an SP01075 parameter request from parData and OR-s the result code into the
        /// control value the reply already holds. Writing 5 to 100 stores 5 and replies (100, 5)
        /// with the write code; writing to 200 changes nothing and replies (200, 0) with the read
        /// code.
        /// </summary>
        private void SimulateParameterAccess_SP01075(ushort parAdr, ushort parValue, byte control, ref ushort parAdrOut, ref ushort parValueOut, ref byte controlOut)
        {
            if (this.parData.ContainsKey(parAdr))
            {
                if (control == SP01075_CTRL_PAR_WRITE)
                {
                    if (this.parData[parAdr].readOnly)
                    {
                        parAdrOut = parAdr;
                        parValueOut = 0;
                        // A read-only parameter refuses the write: the address is echoed, the
                        // value is 0 and the code is read, not write.
                        controlOut = (byte)(controlOut | SP01075_CTRL_PAR_READ);
                    }
                    else
                    {
                        this.parData[parAdr].value = parValue;
                        parAdrOut = parAdr;
                        parValueOut = parValue;
                        controlOut = (byte)(controlOut | SP01075_CTRL_PAR_WRITE);
                    }
                }
                else
                {
                    parAdrOut = parAdr;
                    // The stored value is cut to 16 bits: 70000, written through SP01262, would
                    // read back here as 4464.
                    parValueOut = (ushort)this.parData[parAdr].value;
                    controlOut = (byte)(controlOut | SP01075_CTRL_PAR_READ);
                }
            }
            else
            {
                // An unknown address replies with address 0, value 0 and the read code.
                parAdrOut = 0;
                parValueOut = 0;
                controlOut = (byte)(controlOut | SP01075_CTRL_PAR_READ);
            }

        }

        /// <summary>
        /// SP01262 form of the parameter simulation. Control codes are assigned rather than OR-ed,
        /// and an unknown address replies with PAR_NOTEXIST, address 0 and value 0.
        /// </summary>
        private void SimulateParameterAccess_SP01262(uint parAdr, uint parValue, byte control, ref uint parAdrOut, ref uint parValueOut, ref byte controlOut)
        {
            if (this.parData.ContainsKey((int)parAdr))
            {
                if (control == (byte)TalmeroProtocol.SP01262_CTRL.PAR_WRITE)
                {
                    if (this.parData[(int)parAdr].readOnly)
                    {
                        parAdrOut = parAdr;
                        parValueOut = 0;
                        controlOut = (byte)TalmeroProtocol.SP01262_CTRL.PAR_READ;
                    }
                    else
                    {
                        this.parData[(int)parAdr].value = parValue;
                        parAdrOut = parAdr;
                        parValueOut = parValue;
                        controlOut = (byte)TalmeroProtocol.SP01262_CTRL.PAR_WRITE;
                    }
                }
                else
                {
                    parAdrOut = parAdr;
                    parValueOut = this.parData[(int)parAdr].value;
                    controlOut = (byte)TalmeroProtocol.SP01262_CTRL.PAR_READ;
                }
            }
            else
            {
                parAdrOut = 0;
                parValueOut = 0;
                controlOut = (byte)TalmeroProtocol.SP01262_CTRL.PAR_NOTEXIST;
            }

        }

        /// <summary>
        /// On close, queued messages are dropped, the window's bounds and state are stored, and the
        /// window is marked not to reopen.
        /// </summary>
        private void Form_NetX90_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.rxMsg.Clear();

            this.settings.Bounds(WndType.Device, this.windowName, this.DesktopBounds, this.WindowState);
            this.settings.ReOpen(this.windowName, false);
            Serilog.Log.Information("Form_NetX90:Close");
        }

        /// <summary>
        /// Both port checkboxes register this handler, and the queue per port name keeps their
        /// messages apart until the timer tick reads them.
        /// </summary>
        public void NetX90RxHandler(string comPort, MsgData msgData)
        {
            Serilog.Log.Debug(comPort + "[{srcAdr}]NetX90RxHandler[{msgLen}]", msgData.talmero.src, msgData.talmero.frameLength);

            if (!this.rxMsg.ContainsKey(comPort))
            {
                this.rxMsg.Add(comPort, new Queue<MsgData>());
            }

            this.rxMsg[comPort].Enqueue(msgData);
        }

        /// <summary>
        /// Takes the oldest message for the port, or null when the port has no queue or its queue
        /// is empty.
        /// </summary>
        private MsgData GetRxMsg(string comPort)
        {
            if (this.rxMsg.ContainsKey(comPort))
            {
                if (this.rxMsg[comPort].Count > 0)
                {
                    return this.rxMsg[comPort].Dequeue();
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Connects the NetX90 port at the selected device's baud rate. With no port selected, or a
        /// failed connect, the box is unchecked again, so the tick never reads a port that isn't
        /// connected. Success gives Interface the port manager's Write method for the frames it
        /// sends.
        /// </summary>
        private void checkBox_ConnectNetX_Click(object sender, EventArgs e)
        {
            if (this.checkBox_ConnectNetX.Checked)
            {
                int baudrate = (this.simDevice == SimDevice.SP01262) ? Form_NetX90.SP01262_NETX_UART_BAUDRATE : Form_NetX90.SP01075_NETX_UART_BAUDRATE;
                if (this.comboBox_ComNetx.SelectedItem == null || !this.ComMgr.ConnectPort(this.comboBox_ComNetx.SelectedItem.ToString(), PROTOCOL.TALMERO, this.NetX90RxHandler, baudrate))
                {
                    this.checkBox_ConnectNetX.Checked = false;
                }
                else
                {
                    this.Interface.SetComWriteHandler(ComManager.Instance.Write);
                }
            }
            else
            {
                // Releases with the same handler it registered, so the port manager can match the
                // registration.
                this.ComMgr.ReleasePort(this.comboBox_ComNetx.SelectedItem.ToString(), this.NetX90RxHandler);
            }
            // The caption names the next action the box will take.
            this.checkBox_ConnectNetX.Text = this.checkBox_ConnectNetX.Checked ? "Disconnect" : "Connect";

        }

        /// <summary>
        /// Same connect and release steps as the NetX90 port, for the device port; the baud rate
        /// also follows the selected device.
        /// </summary>
        private void checkBox_ConnectDevice_Click(object sender, EventArgs e)
        {

            if (this.checkBox_ConnectDevice.Checked)
            {
                int baudrate = (this.simDevice == SimDevice.SP01262) ? Form_NetX90.SP01262_NETX_UART_BAUDRATE : Form_NetX90.SP01075_NETX_UART_BAUDRATE;
                if (this.comboBox_ComDevice.SelectedItem == null || !this.ComMgr.ConnectPort(this.comboBox_ComDevice.SelectedItem.ToString(), PROTOCOL.TALMERO, this.NetX90RxHandler, baudrate))
                {
                    this.checkBox_ConnectDevice.Checked = false;
                }
                else
                {
                    this.Interface.SetComWriteHandler(ComManager.Instance.Write);
                }
            }
            else
            {
                this.ComMgr.ReleasePort(this.comboBox_ComDevice.SelectedItem.ToString(), this.NetX90RxHandler);
            }
            this.checkBox_ConnectDevice.Text = this.checkBox_ConnectDevice.Checked ? "Disconnect" : "Connect";

        }

        /// <summary>
        /// Casts the index to SimDevice, enables the mode list and rebuilds the cyclic controls. It
        /// runs on every change, and each run refills the lists.
        /// </summary>
        private void comboBox_DeviceSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.simDevice = (SimDevice)this.comboBox_DeviceSelection.SelectedIndex;

            Serilog.Log.Debug($"SimDevice: {this.simDevice}");

            this.comboBox_ModeSelection.Enabled = true;

            this.InitCyclicControls();
        }

        /// <summary>
        /// Casts the index to SimMode, clears both raw-data lines and sets which ports and inputs
        /// are usable, so only the side the form plays can be edited.
        /// </summary>
        private void comboBox_ModeSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.simMode = (SimMode)this.comboBox_ModeSelection.SelectedIndex;

            Serilog.Log.Debug($"SimMode: {this.simMode}");

            // Clear Text
            this.label_rawPlcData.Text = "";
            this.label_rawDeviceData.Text = "";

            switch (this.simMode)
            {
                // Monitor: both ports can connect, and the data fields only display.
                case SimMode.Monitor: //-------------------------------------//
                    mw.Text = "NetX90 Monitor";
                    this.label_ActiveMode.Text = "Monitor Mode";
                    this.comboBox_ComNetx.Enabled = true;
                    this.checkBox_ConnectNetX.Enabled = true;
                    this.comboBox_ComDevice.Enabled = true;
                    this.checkBox_ConnectDevice.Enabled = true;

                    // PLC-Frame
                    this.label_PLC.Text = "Data from NetX90:";
                    this.textBox_PlcControl.Enabled = false;
                    this.textBox_PlcSetValue.Enabled = false;
                    this.textBox_PlcParAdr.Enabled = false;
                    this.textBox_PlcParValue.Enabled = false;
                    this.button_Send.Enabled = false;
                    this.checkedListBox_PlcMode.Enabled = false;

                    // Device-Frame
                    this.label_Device.Text = "Data from DEVICE:";
                    this.textBox_DevControl.Enabled = false;
                    this.comboBox_DevStatusByte.Enabled = false;
                    this.textBox_DevActCurrent.Enabled = false;
                    this.textBox_DevActVibration.Enabled = false;
                    this.textBox_DevParAdr.Enabled = false;

                    break;

                // The form plays the NetX90: only the device port connects, and the PLC inputs and
                // Send are enabled.
                case SimMode.SimNetX: //-------------------------------------//
                    mw.Text = "NetX90 Simulation";
                    this.label_ActiveMode.Text = "NetX90";
                    this.comboBox_ComNetx.Enabled = false;
                    this.checkBox_ConnectNetX.Enabled = false;
                    this.comboBox_ComDevice.Enabled = true;
                    this.checkBox_ConnectDevice.Enabled = true;

                    // PLC-Frame
                    this.label_PLC.Text = "Data to DEVICE:";
                    this.textBox_PlcControl.Enabled = false;
                    this.textBox_PlcSetValue.Enabled = true;
                    this.textBox_PlcParAdr.Enabled = true;
                    this.textBox_PlcParValue.Enabled = true;
                    this.button_Send.Enabled = true;
                    this.checkedListBox_PlcMode.Enabled = true;

                    // Device-Frame
                    this.label_Device.Text = "Data from DEVICE:";
                    this.textBox_DevControl.Enabled = false;
                    this.comboBox_DevStatusByte.Enabled = false;
                    this.textBox_DevActCurrent.Enabled = false;
                    this.textBox_DevActVibration.Enabled = false;
                    this.textBox_DevParAdr.Enabled = false;
                    this.textBox_DevParValue.Enabled = false;
                    this.textBox_DevMessage.Enabled = false;

                    break;

                // The form plays the device: only the NetX90 port connects, device inputs are
                // enabled, and the title carries the device name, for example "SP01262
                // Simulation".
                case SimMode.SimDevice: //-------------------------------------//
                    mw.Text = $"{this.simDevice} Simulation";
                    this.label_ActiveMode.Text = $"{this.simDevice}";
                    this.comboBox_ComNetx.Enabled = true;
                    this.checkBox_ConnectNetX.Enabled = true;
                    this.comboBox_ComDevice.Enabled = false;
                    this.checkBox_ConnectDevice.Enabled = false;

                    // PLC-Frame
                    this.label_PLC.Text = "Data from NetX90:";
                    this.textBox_PlcControl.Enabled = false;
                    this.textBox_PlcSetValue.Enabled = false;
                    this.textBox_PlcParAdr.Enabled = false;
                    this.textBox_PlcParValue.Enabled = false;
                    this.textBox_PlcMode.Enabled = false;
                    this.button_Send.Enabled = false;
                    this.checkedListBox_PlcMode.Enabled = false;

                    // Device-Frame
                    this.label_Device.Text = "Data to NetX90:";
                    this.textBox_DevControl.Enabled = false;
                    this.comboBox_DevStatusByte.Enabled = true;
                    this.textBox_DevActCurrent.Enabled = true;
                    this.textBox_DevActVibration.Enabled = true;
                    this.textBox_DevParAdr.Enabled = true;
                    this.textBox_DevParValue.Enabled = true;

                    break;
            }
        }

        /// <summary>
        /// Only sets the flag; the next tick with the device port connected in NetX90 simulation
        /// sends one frame.
        /// </summary>
        private void button_Send_Click(object sender, EventArgs e)
        {
            this.simCycData = true;
        }

        /// <summary>
        /// In SP01262 device simulation, runs SimulateDevice on a request whose control is
        /// CONSOLE_MODE, so a console mode reply goes out the NetX90 port with NETX_BUS_ADR as
        /// destination and DEVICE_BUS_ADR as source. Any other device or mode does nothing.
        /// </summary>
        private void button_ConsoleMode_Click(object sender, EventArgs e)
        {
            if (this.simDevice == SimDevice.SP01262 && this.simMode == SimMode.SimDevice)
            {
                TalmeroProtocol.TALMERO_FIELDBUS_SP01262 fbData = new TalmeroProtocol.TALMERO_FIELDBUS_SP01262();
                fbData.control = (byte)TalmeroProtocol.SP01262_CTRL.CONSOLE_MODE;
                SimulateDevice(Form_NetX90.NETX_BUS_ADR, Form_NetX90.DEVICE_BUS_ADR, fbData);
            }
        }

        /// <summary>
        /// A status byte paired with the label shown in the status combobox.
        /// </summary>
        public class DevStatus
        {
            public byte val { get; set; }
            public string desc { get; set; }
        }

        /// <summary>
        /// A checklist label paired with its SP01262 PLC mode bit mask.
        /// </summary>
        public class SP01262_Mode
        {
            public string desc { get; set; }
            public TalmeroProtocol.SP01262_MODE msk { get; set; }
        }

        /// <summary>
        /// A checklist label paired with its SP01262 device status bit mask.
        /// </summary>
        public class SP01262_Status
        {
            public string desc { get; set; }
            public TalmeroProtocol.SP01262_STATUS msk { get; set; }
        }

        /// <summary>
        /// Values must match the item order in comboBox_DeviceSelection, since the handler casts
        /// the selected index.
        /// </summary>
        private enum SimDevice
        {
            SP01075 = 0,
            SP01262 = 1,
        }

        /// <summary>
        /// Values must match the item order in comboBox_ModeSelection, since the handler casts the
        /// selected index.
        /// </summary>
        private enum SimMode
        {
            Monitor = 0,
            SimNetX = 1,
            SimDevice = 2,
        }

    }
}
