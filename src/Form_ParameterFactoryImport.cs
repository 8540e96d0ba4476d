/*
 * A dialog that writes a parameter set from an encrypted .mps file to the first device in the
 * device list whose protocol is PROTOCOL.TALMERO. It can also write up to three factory values:
 * serial number, hardware version and hardware variant. A WinForms timer drives a state machine:
 * Connect refreshes the device label and the write button, Start checks the factory inputs, and
 * then NextParam and WaitResponse alternate until Completed or a failure reaches End, which
 * returns to Connect. Device replies reach a handler registered with ComManager, which only queues
 * them, and the tick takes them off that queue. Factory values are typed in, or collected from
 * scanner keystrokes and matched against serial-number patterns after a short pause.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using System.Timers;
using System.Threading;
using System.Diagnostics;
using Serilog;



namespace CYBERA
{
    public class Form_ParameterFactoryImport : Form
    {
        /// <summary>
        /// Key under which Settings stores and restores this window's bounds and its reopen flag.
        /// </summary>
        string windowName;

        /// <summary>
        /// Debounce timer for scanner input: each keystroke calls Set with the scan delay, and the
        /// tick parses scanData once TimeOver reports true.
        /// </summary>
        private TimeoutClass snParseTime = new TimeoutClass();
        /// <summary>
        /// Name of the selected device entry; compared with the device name in the loaded file and
        /// with "SP" plus the name part of a scanned label.
        /// </summary>
        String deviceName;
        /// <summary>
        /// Name part captured by the last matching scan pattern; it is left empty by patterns that
        /// carry none.
        /// </summary>
        String deviceNameLabel;
        TalmeroProtocol Interface;
        /// <summary>
        /// Port and bus address of the selected device, passed to every protocol write, response
        /// read and connection query.
        /// </summary>
        string deviceComPort;
        byte busAdr;
        /// <summary>
        /// Characters collected from the scanner since the last successful parse or clear.
        /// </summary>
        string scanData = "";

        /// <summary>
        /// Counts shown in the file info label; par2bWritten is the default count plus the factory
        /// count and becomes the progress bar maximum.
        /// </summary>
        private int parSetCount;
        private int parDefaultCount;
        private int parFactCount;
        private int par2bWritten;

        /// <summary>
        /// parWriteCnt counts writes sent in the current transfer; parWrIdx is the parSet index of
        /// the entry being written or the next one to examine.
        /// </summary>
        private int parWriteCnt;
        private int parWrIdx;

        /// <summary>
        /// Starts at 0, so entering 0 as the first serial number also brings up the repeat prompt
        /// in CheckFactoryParameter.
        /// </summary>
        private uint lastSN; // Auto-Write last Serial Number
        private const int SERIAL_NUMBER_SCAN_DELAY = 200; // [ms] waiting for end of scan string
        /// <summary>
        /// Set true only by a successful pattern match, and reset on every scanner keystroke.
        /// </summary>
        private bool scanDataValid = false;
        /// <summary>
        /// Set by key presses so that the next checkbox change is undone or the next button click
        /// is ignored; whichever handler consumes it clears it again.
        /// </summary>
        private bool lockSpaceEvent = false;
        private bool lastChkBoxState = false;

        // Label for scanner serial number
        private const string TGL_BTN_SN_MANUAL = "Seriennummer (manuell):";
        /// <summary>
        /// The manual label is shown while the mode toggle is checked, and the scanner label while
        /// it is unchecked.
        /// </summary>
        private const string TGL_BTN_SN_SCAN = "Seriennummer (Scanner):";

        // Factory parameter addresses
        private const int HW_VERSION_INDEX = 0x20;
        /// <summary>
        /// These addresses are also the checkbox Tags and the case labels in WriteNextParameter, so
        /// any change must keep all three in step.
        /// </summary>
        private const int HW_VARIANT_INDEX = 0x21;
        private const int SERIAL_NUMBER_INDEX = 0x30;

        Settings settings = Settings.Instance;
        /// <summary>
        /// Replaced by each successful file load; WriteNextParameter overwrites its factory entries
        /// with text box values before sending them.
        /// </summary>
        XmlParamData xmlParamData = new XmlParamData();
        private Devices devices;
        /// <summary>
        /// Addresses of the checked factory checkboxes, kept by CheckBox_CheckStateChanged; a file
        /// entry with one of these addresses is written even if it is not a default-import entry.
        /// </summary>
        private List<Int32> factParList = new List<Int32>();
        /// <summary>
        /// Guards against nested ticks: a message box opened inside the tick pumps messages, and
        /// the timer can fire again before the first tick returns.
        /// </summary>
        private bool MuteWriteTimer = false;
        private ToolTip mpsToolTip = new ToolTip();

        Color COLOR_TEST_PASS = Color.Lime;
        Color COLOR_TEST_RUN = Color.Orange;
        Color COLOR_TEST_FAIL = Color.Red;

        /// <summary>
        /// Orange marks an empty required text box or a scan that is incomplete or unmatched.
        /// </summary>
        Color BACKCOLOR_WARN = Color.Orange;
        Color BACKCOLOR_DEFAULT = SystemColors.Window;
        // Serielle-Message-Queue
        private Queue<MsgData> rxMsg = new Queue<MsgData>();
        /// <summary>
        /// Shared port manager; the port is connected in SelectDevice and released when the form
        /// closes.
        /// </summary>
        private ComManager ComMgr = ComManager.Instance;

        /// <summary>
        /// State machine tick periods in milliseconds: the slower one between transfers, the faster
        /// one while a transfer runs.
        /// </summary>
        private const Int32 CONNNECT_INTERVAL = 500;
        private const Int32 WRITE_INTERVAL = 10;
        /// <summary>
        /// Idle is the initial value and stays in place when SelectDevice finds no device, because
        /// only the Connect step enables the write button.
        /// </summary>
        private enum StmState
        {
            Idle,
            Connect,
            Start,
            NextParam,
            WaitResponse,
            Completed,
            End
        }
        private StmState stmState;
        /// <summary>
        /// Incremented on every tick and reset when a write is sent, so in WaitResponse it counts
        /// the ticks spent waiting for the reply.
        /// </summary>
        private UInt32 stmTimeTick;

        #region Form_ParameterFactoryImport_Load
        // *****************
        // * Form-Funktion *
        // *****************
        public Form_ParameterFactoryImport()
        {
            // Must run first, because every following line uses controls created by the designer
            // code.
            InitializeComponent();

            windowName = "FactoryImport";

            Serilog.Log.Information("Form_ParameterFactoryImport:Open:" + this.Text);

            // Clears the designer placeholder texts until a file is loaded and a device is found.
            lblParameterFile.Text = "";
            lblDevice.Text = "no Device !";
            lblParFileInfo.Text = "";
            lblResult.Text = "";
            SetPassFailLabel("", SystemColors.Control);

            devices = Devices.Instance;

            Interface = new TalmeroProtocol();
            // Stays disabled until CheckWriteEnabled, run on each Connect tick, allows a write.
            buttonWriteToDevice.Enabled = false;

            // Init Tool_Tip Object
            mpsToolTip.AutomaticDelay = 0;
            // The tooltip on the file label shows the loaded file's details at once and keeps them
            // for 10 seconds.
            mpsToolTip.AutoPopDelay = 10000;
            mpsToolTip.InitialDelay = 0;
            mpsToolTip.ReshowDelay = 0;
            mpsToolTip.ShowAlways = true; // even if window is deselected
        }
        #endregion


        /// <summary>
        /// Runs after construction, once the window is visible: it restores the saved bounds, sets
        /// up the factory checkboxes and selects the device.
        /// </summary>
        private void Form_ParameterFactoryImport_Shown(object sender, EventArgs e)
        {
            FormWindowState windowState;
            // setup window	size and position
            System.Drawing.Rectangle bounds = settings.Bounds(WndType.Device, windowName, out windowState);

            // if a valid rectangle found -> set the bounds
            if (bounds != System.Drawing.Rectangle.Empty)
            {
                // Manual start position is needed, otherwise the designer's CenterParent setting
                // would override the restored DesktopBounds.
                base.StartPosition = FormStartPosition.Manual;
                DesktopBounds = bounds;
            }

            checkBox_SN.Text = "[" + SERIAL_NUMBER_INDEX.ToString("X04") + "] Serial Number";
            // The Tag must be set before checking the box, because the resulting CheckStateChanged
            // adds this Tag address to factParList.
            checkBox_SN.Tag = SERIAL_NUMBER_INDEX;
            checkBox_SN.CheckState = CheckState.Checked;     // raises CheckStateChanged under Mono too

            checkBox_HwVersion.Text = "[" + HW_VERSION_INDEX.ToString("X04") + "] HW Version";
            checkBox_HwVersion.Tag = HW_VERSION_INDEX;
            checkBox_HwVersion.CheckState = CheckState.Checked;     // raises CheckStateChanged under Mono too

            checkBox_HwVariant.Text = "[" + HW_VARIANT_INDEX.ToString("X04") + "] HW Variant";
            checkBox_HwVariant.Tag = HW_VARIANT_INDEX;
            checkBox_HwVariant.CheckState = CheckState.Checked;     // raises CheckStateChanged under Mono too

            textBox_SN.Tag = SERIAL_NUMBER_INDEX;
            textBox_HwVersion.Tag = HW_VERSION_INDEX;
            textBox_HwVariant.Tag = HW_VARIANT_INDEX;

            // Connects the port and moves the state machine to Connect, or shows a message and
            // leaves it Idle.
            SelectDevice();

            // enforce trigger event for debugging controls
            checkBox_ScanMode.Checked = true;
            // Toggling both ways runs both branches of the mode handler, and the form ends in
            // scanner mode with the text boxes disabled.
            checkBox_ScanMode.Checked = false;
        }




        #region Form_ParameterFactoryImport_Close
        /// <summary>
        /// Releases the port with the same handler given to ConnectPort, drops any unread replies
        /// and saves the window bounds.
        /// </summary>
        private void Form_ParameterFactoryImport_FormClosed(object sender, FormClosedEventArgs e)
        {
            ComMgr.ReleasePort(deviceComPort, ParameterFactoryImportRxHandler);
            rxMsg.Clear();
            settings.Bounds(WndType.Device, windowName, DesktopBounds, WindowState);
            settings.ReOpen(windowName, false);
            Serilog.Log.Information("Form_ParameterSetImport:Close");
        }
        #endregion


        #region Parameterset
        /// <summary>
        /// The first device entry with the TALMERO protocol is used and any later ones are ignored;
        /// with none, the state remains Idle.
        /// </summary>
        private void SelectDevice()
        {
            for (int i = 0; i < devices.devices.Count(); i++)
            {
                if (devices.devices[i].protocolType == PROTOCOL.TALMERO)
                {
                    deviceName = devices.devices[i].name;
                    deviceComPort = devices.devices[i].port;
                    busAdr = devices.devices[i].adr;
                    // Registers ParameterFactoryImportRxHandler, so replies from this port are
                    // queued into rxMsg.
                    ComMgr.ConnectPort(deviceComPort, PROTOCOL.TALMERO, ParameterFactoryImportRxHandler, 0);

                    lblDevice.Text = devices.devices[i].desc;

                    // The first Connect tick runs 500 ms later, which gives the serial connection
                    // time to come up.
                    StmTimer.Interval = 500;    // [ms] serial connect delay
                    stmState = StmState.Connect;

                    return;
                }
            }
            TalmeroMessageBox.Show("No TALMERO device connected", "Import Factory Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }


        /// <summary>
        /// Lets the user pick an .mps file, decrypts and parses it, and hands the result to
        /// LoadData; cancelling the dialog changes nothing.
        /// </summary>
        private void LoadParameterSet()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            // A DialogResult of None keeps the form open.
            DialogResult = DialogResult.None;
            fileDialog.Filter = "Parameter Set|*.mps";
            fileDialog.Title = "Import Parameter Set";
            fileDialog.InitialDirectory = settings.ParameterPath;

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // Remembers the folder so the next file dialog opens there.
                settings.ParameterPath = Path.GetDirectoryName(fileDialog.FileName);
                lblParameterFile.Text = fileDialog.FileName;
                // Null when the file could not be opened, decrypted or parsed.
                xmlParamData = DecryptAndDeserialize<XmlParamData>(fileDialog.FileName, TalmeroMPS.encryptionKey);
                if (xmlParamData == null)
                {
                    TalmeroMessageBox.Show("Import Error:\n\nprobably corrupt *.mps file", "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // An unreadable file closes the whole dialog, not just the load.
                    this.Close();
                }
                else
                {
                    LoadData();
                }
            }

            // Focus returns to the serial number box whether or not a file was chosen.
            textBox_SN.Focus();
        }

        /// <summary>
        /// Builds a DES decryptor with the key from TalmeroMPS.cipherKey and the second argument as
        /// the initialization vector, decrypts the file as a stream and XML-deserializes the plain
        /// text. Any exception, such as a missing file, a wrong key length, bad padding or an XML
        /// mismatch, is logged and default(T) is returned, which is null for class types.
        /// </summary>
        private T DecryptAndDeserialize<T>(string filename, string encryptionKey)
        {
            try
            {
                var des = new DESCryptoServiceProvider();
                ICryptoTransform decryptor = des.CreateDecryptor(Encoding.ASCII.GetBytes(TalmeroMPS.cipherKey), Encoding.ASCII.GetBytes(encryptionKey));

                // FileShare.Read lets other readers open the file at the same time, and the using
                // blocks dispose both streams even when deserialization throws.
                using (FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (CryptoStream cs = new CryptoStream(fs, decryptor, CryptoStreamMode.Read))
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(T));
                    return (T)deserializer.Deserialize(cs);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error("Import-Error:" + ex.Message);
            }
            return default(T);
        }

        /////////////////////////////////////////////////////////////////////////
        private void LoadData()
        {
            // Rejects a file made for another device or in an unexpected format before any counts
            // change.
            if (xmlParamData.device != deviceName)
            {
                TalmeroMessageBox.Show("Parameterset does not match the device", "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            else if (!xmlParamData.CheckFormat())
            {
                TalmeroMessageBox.Show("wrong MPS format", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            mpsToolTip.SetToolTip(this.lblParameterFile, this.xmlParamData.ToolTip());
            // The total includes headline and undefined entries, which are never written.
            parSetCount = xmlParamData.parSet.Count();
            // Check Default Parameters
            parDefaultCount = 0;
            // The filter must match the default-import half of the selection test in
            // WriteNextParameter, otherwise the progress maximum and the number of writes differ.
            for (int i = 0; i < xmlParamData.parSet.Count(); i++)
            {
                if ((xmlParamData.parSet[i].ControlElement != CElement.UNDEFINED) &&
                    (xmlParamData.parSet[i].DataType != DType.GroupHeadline) &&
                     (xmlParamData.parSet[i].DataType != DType.UNDEFINED) &&
                    xmlParamData.parSet[i].DefaultImport)
                {
                    parDefaultCount++;
                }
            }

            ShowParameterInfo();
        }

        private void ShowParameterInfo()
        {
            // For example, 40 default entries and 3 checked factory boxes give 43 as the progress
            // bar maximum.
            par2bWritten = parDefaultCount + parFactCount;

            lblParFileInfo.Text = string.Format("{0} Elements loaded\r\n", parSetCount) +
            string.Format("{0} Default Parameter\r\n", parDefaultCount) +
            string.Format("{0} Factory Parameter", parFactCount);
        }

        private void WriteTimer_Tick(object sender, EventArgs e)
        {
            // Zugriffe verhindern wenn schreiben der MPS-Datei noch nicht funktionalen Abschluss hat
            if (MuteWriteTimer) return;

            MuteWriteTimer = true;
            // ScanData-Parsing
            if (snParseTime.TimeOver(true)) ParseSerialNumberFormat(scanData, true);

            // Timeout-Timer-HandlerCtrl
            this.stmTimeTick++;

            // Each tick runs exactly one state step; state changes made here or by the write
            // button take effect on the next tick.
            switch (stmState)
            {
                case StmState.Connect:
                    // Shown bold while the device reports connected and struck through otherwise,
                    // checked on every tick.
                    lblDevice.Font = new Font(SystemFonts.DefaultFont, devices.GetDeviceInfo(deviceComPort, busAdr).connected ? FontStyle.Bold : FontStyle.Strikeout);
                    // Evaluated on every Connect tick, so edits to the text boxes or checkboxes
                    // update the button, colours and counts within one interval.
                    buttonWriteToDevice.Enabled = CheckWriteEnabled();
                    break;
                case StmState.Start:
                    // Validation may show a message box; if it fails, the machine goes back to
                    // Connect without writing anything.
                    if (CheckFactoryParameter() == true)
                    {
                        // The file button and the factory group stay locked so neither the file
                        // nor the selected addresses can change during the transfer.
                        buttonSelectParameterFile.Enabled = false;
                        grpBoxFactoryParameter.Enabled = false;
                        parWrIdx = 0;
                        parWriteCnt = 0;
                        progressBar.Maximum = this.par2bWritten;
                        progressBar.Value = 0;

                        SetPassFailLabel("Parameter Transfer", COLOR_TEST_RUN);
                        // Ticks every 10 ms while parameters are transferred.
                        StmTimer.Interval = 10;    // [ms] serial io delay
                        stmState = StmState.NextParam;
                    }
                    else
                    {
                        stmState = StmState.Connect;
                    }
                    break;

                case StmState.NextParam:
                    // Resetting the tick counter here starts the reply timeout at the moment of
                    // the send.
                    this.stmState = this.WriteNextParameter();
                    this.stmTimeTick = 0;
                    break;

                case StmState.WaitResponse:
                    DType dType;
                    byte bPara;
                    Int32 iVal;
                    byte[] aVal;
                    Int32 iTimout;
                    // Returns 1 for a positive reply, -1 for a protocol error and 0 while no reply
                    // is complete; GetRxMsg lets it pull replies from the queue.
                    Int32 result = this.Interface.WriteParaValueResponse(this.deviceComPort, this.busAdr,
                                                                       out bPara,
                                                                       out iVal,
                                                                       out dType,
                                                                       out aVal,
                                                                       out iTimout,
                                                                       this.GetRxMsg);

                    // Weiter mit nächstem Datensatz
                    switch (result)
                    {
                        case 1:
                            // positive Antwort erhalten
                            parWrIdx++;
                            // Progress shows parWriteCnt, which counts writes already sent,
                            // including the one just acknowledged.
                            progressBar.Value = parWriteCnt;
                            lblResult.Text = string.Format("{0} of {1} Parameter written", progressBar.Value, progressBar.Maximum);
                            stmState = StmState.NextParam;
                            break;

                        case -1:
                            // Error im RS232-Protokoll
                            SetPassFailLabel("FAIL (Receive-Error)", COLOR_TEST_FAIL);
                            stmState = StmState.End;
                            break;

                        case 0:
                            // Timeout - event. mehrmals warten bis Error gesetzt wird
                            if (stmTimeTick > 4)
                            {
                                SetPassFailLabel("FAIL (Receive-Timeout)", COLOR_TEST_FAIL);
                                stmState = StmState.End;
                            }
                            break;
                    }
                    break;

                case StmState.Completed:
                    // Reached only when WriteNextParameter finds no further entry to write.
                    SetPassFailLabel("PASS", COLOR_TEST_PASS);
                    stmState = StmState.End;
                    break;

                case StmState.End:
                    // Unlocks the controls and restores the slow interval; the PASS or FAIL label
                    // stays until the next transfer or scan changes it.
                    buttonSelectParameterFile.Enabled = true;
                    grpBoxFactoryParameter.Enabled = true;
                    progressBar.Value = 0;
                    StmTimer.Interval = CONNNECT_INTERVAL;
                    stmState = StmState.Connect;
                    break;

                case StmState.Idle:
                default:
                    // Idle and any unknown value stay Idle, so nothing is written.
                    stmState = StmState.Idle;
                    break;
            }

            // Cleared at the end of every tick that got past the guard.
            MuteWriteTimer = false;
        }

        /// <summary>
        /// Checks only the checked factory fields and returns false after showing a message, except
        /// when the HW version is empty, which fails without one.
        /// </summary>
        private Boolean CheckFactoryParameter()
        {
            UInt32 value;

            // SN
            if (this.checkBox_SN.Checked == true)
            {
                try
                {
                    // ToUInt32 throws on empty, non-digit, negative or too-large text, which lands
                    // in the catch; a scanned "0000000042" parses to 42.
                    value = Convert.ToUInt32(this.textBox_SN.Text);     // Formatcheck
                    // Compares with the last serial number sent by this form instance; answering
                    // No cancels the start.
                    if ((lastSN == value) && (DialogResult.Yes != TalmeroMessageBox.Show("Write same serial number as before?", "Set Factory Parameter", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)))
                    {
                        return false;
                    }
                }
                catch
                {
                    TalmeroMessageBox.Show("Wrong format", "Serial Number", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
            }

            // HW Variant
            if (this.checkBox_HwVariant.Checked == true)
            {
                try
                {
                    value = Convert.ToUInt32(textBox_HwVariant.Text);       // Formatcheck
                    // "0007" parses to 7 and passes; "12345" is rejected as too large.
                    if (value > 9999)
                    {
                        TalmeroMessageBox.Show("Value too large", "HW Variant", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }
                catch
                {
                    TalmeroMessageBox.Show("Wrong Format", "HW Variant", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
            }

            // HW Version
            if ((this.checkBox_HwVersion.Checked == true) && (this.textBox_HwVersion.Text.Length == 0))
            {
                // The HW version is written as a string, so only non-empty text is required, and
                // the check fails silently.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recomputes whether a write may start and updates the text box colours and the factory
        /// count on every Connect tick.
        /// </summary>
        private Boolean CheckWriteEnabled()
        {
            bool state = true;
            int factPar = 0;


            // Nothing can be written until a file with at least one default entry is loaded and
            // the device reports connected.
            if ((this.parDefaultCount == 0) || (devices.GetDeviceInfo(deviceComPort, busAdr).connected == false)) state = false;

            if (checkBox_SN.Checked == true)
            {
                factPar += 1;
                this.textBox_SN.BackColor = (this.textBox_SN.Text.Length == 0) ? BACKCOLOR_WARN : BACKCOLOR_DEFAULT;
                if (textBox_SN.Text.Length == 0) state = false;
            }
            else
            {
                this.textBox_SN.BackColor = BACKCOLOR_DEFAULT;
            }

            if (checkBox_HwVariant.Checked == true)
            {
                factPar += 1;
                this.textBox_HwVariant.BackColor = (this.textBox_HwVariant.Text.Length == 0) ? BACKCOLOR_WARN : BACKCOLOR_DEFAULT;
                if (textBox_HwVariant.Text.Length == 0) state = false;
            }
            else
            {
                this.textBox_HwVariant.BackColor = BACKCOLOR_DEFAULT;
            }

            if (checkBox_HwVersion.Checked == true)
            {
                factPar += 1;
                this.textBox_HwVersion.BackColor = (this.textBox_HwVersion.Text.Length == 0) ? BACKCOLOR_WARN : BACKCOLOR_DEFAULT;
                if (textBox_HwVersion.Text.Length == 0) state = false;
            }
            else
            {
                this.textBox_HwVersion.BackColor = BACKCOLOR_DEFAULT;
            }

            // The factory count is the number of checked boxes, whether or not their text boxes
            // are filled.
            this.parFactCount = factPar;

            ShowParameterInfo();

            return state;
        }


        /// <summary>
        /// Shared by the three factory checkboxes: it keeps factParList in step with which boxes
        /// are checked.
        /// </summary>
        private void CheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            CheckBox chb = (CheckBox)sender;

            Serilog.Log.Debug(string.Format("CheckBox_CheckStateChanged :{0}", chb.Checked));

            if (chb.Checked)
            {
                // The Tag holds a boxed Int32 address set in the Shown handler; a Tag of any other
                // type would make this cast throw.
                this.factParList.Add((Int32)chb.Tag);
            }
            else
            {
                this.factParList.Remove((Int32)chb.Tag);
            }
        }

        /// <summary>
        /// Finds the next entry from parWrIdx onward that should be written, puts in any factory
        /// value, sends it and returns the next state.
        /// </summary>
        private StmState WriteNextParameter()
        {
            StmState nextState = StmState.Completed;
            Boolean nextOk = false;

            while (this.parWrIdx < this.xmlParamData.parSet.Count())
            {
                // Because && binds tighter than ||, an entry is chosen if it is a valid
                // default-import entry or if its address is in factParList; an entry at 0x30 with
                // DefaultImport false is still written when the serial number box is checked.
                if (((this.xmlParamData.parSet[this.parWrIdx].ControlElement != CElement.UNDEFINED) &&
                     (this.xmlParamData.parSet[this.parWrIdx].DataType != DType.GroupHeadline) &&
                     (this.xmlParamData.parSet[this.parWrIdx].DataType != DType.UNDEFINED) &&
                     (this.xmlParamData.parSet[this.parWrIdx].DefaultImport) ||
                     (this.factParList.Contains(this.xmlParamData.parSet[this.parWrIdx].ParAddr))))
                {
                    nextOk = true;
                    break;
                }
                else this.parWrIdx++;
            }

            // verbliebende Parameter späteit schreiben
            if (nextOk == true)
            {
                Serilog.Log.Debug("WriteNextParameter::" + this.xmlParamData.parSet[this.parWrIdx].ParAddr.ToString("X02"));

                // Factory entries take their value from the text boxes just before sending, which
                // replaces the value stored in the file.
                switch (this.xmlParamData.parSet[this.parWrIdx].ParAddr)
                {
                    case HW_VERSION_INDEX:
                        this.xmlParamData.parSet[this.parWrIdx].ValueString = this.textBox_HwVersion.Text;
                        break;

                    case HW_VARIANT_INDEX:
                        this.xmlParamData.parSet[this.parWrIdx].ValueU32 = Convert.ToUInt32(this.textBox_HwVariant.Text);
                        break;

                    case SERIAL_NUMBER_INDEX:
                        // lastSN is updated when the serial number is sent, before the device has
                        // acknowledged it.
                        this.lastSN = Convert.ToUInt32(this.textBox_SN.Text);
                        this.xmlParamData.parSet[this.parWrIdx].ValueU32 = this.lastSN;
                        break;
                }

                // "OK" means only that the write command was issued; the device reply is checked
                // later in WaitResponse.
                if ("OK" == WriteParameter(xmlParamData.parSet[parWrIdx]))
                {
                    this.parWriteCnt++;

                    Serilog.Log.Debug(string.Format("parWriteCnt::{0}", this.parWriteCnt));

                    nextState = StmState.WaitResponse;
                }
                else
                {
                    // An entry that could not be sent leads straight back to NextParam, without
                    // waiting for a reply.
                    nextState = StmState.NextParam;
                }
            }
            else
            {
                Serilog.Log.Debug("WriteNextParameter::End");
                nextState = StmState.Completed;
            }

            return nextState;
        }

        /////////////////////////////////////////////////////////////////////////
        private string WriteParameter(ParSet ps)
        {
            // Sends one write command typed by the entry's DataType and returns "OK" once it is
            // issued, or an error text for types that have no write call.
            string rslt = "OK";

            switch (ps.DataType)
            {
                case DType.U32:
                    Interface.WriteParaValue_U32(deviceComPort, busAdr, true, ps.ParAddr, ps.ValueU32);
                    break;

                case DType.I32:
                    Interface.WriteParaValue_I32(deviceComPort, busAdr, true, ps.ParAddr, ps.ValueI32);
                    break;

                case DType.F32:
                    Interface.WriteParaValue_F32(deviceComPort, busAdr, true, ps.ParAddr, (float)ps.ValueF32);
                    break;

                case DType.String:
                    Interface.WriteParaValue_String(deviceComPort, busAdr, true, ps.ParAddr, ps.ValueString);
                    break;

                case DType.Bool:
                    Interface.WriteParaValue_Bool(deviceComPort, busAdr, true, ps.ParAddr, ps.ValueBool);
                    break;

                case DType.Enum:
                    Interface.WriteParaValue_Enum(deviceComPort, busAdr, true, ps.ParAddr, ps.ValueEnum);
                    break;

                // Headlines, undefined entries and any other type have no write call.
                default:
                    rslt = "Error Datatype";
                    break;
            }
            return rslt;
        }

        /// <summary>
        /// Shows a status text and colour in the PASS/FAIL label that spans the form.
        /// </summary>
        private void SetPassFailLabel(String s, Color col)
        {
            this.lblPassFail.Text = s;
            this.lblPassFail.BackColor = col;
        }


        #endregion

        #region RX-Buffer

        //
        // Serieller Receive-Handler
        //
        public void ParameterFactoryImportRxHandler(string comPort, MsgData msgData)
        {
            // Only queues the reply; WaitResponse consumes it through GetRxMsg on a later tick.
            rxMsg.Enqueue(msgData);
        }
        #endregion
        /// <summary>
        /// Returns the oldest queued reply, or null when nothing has been queued.
        /// </summary>
        private MsgData GetRxMsg()
        {
            if (rxMsg.Count > 0)
            {
                return rxMsg.Dequeue();
            }
            return null;
        }

        #region Event_Handler
        private void Button_SelectParameterFile_Click(object sender, EventArgs e)
        {
            // A pending lock means the click came from a Space press, so it is consumed and
            // ignored.
            if (lockSpaceEvent)
            {
                lockSpaceEvent = false;
                return;
            }

            LoadParameterSet();
        }

        private void Button_WriteToDevice_Click(object sender, EventArgs e)
        {
            if (lockSpaceEvent)
            {
                lockSpaceEvent = false;
                return;
            }

            // Only requests a start; the next tick runs the validation and the transfer.
            stmState = StmState.Start;
        }

        // --------------------   QR-Code-Scanner Mode   ---------------------
        // Toggle (Scan/Handeingabe)
        private void checkBox_ScanMode_CheckStateChanged(object sender, EventArgs e)
        {
            // Switches between manual entry (toggle checked, text boxes enabled) and scanner mode
            // (unchecked, text boxes disabled and keystrokes collected by the form).
            Log.Debug("checkBox_ScanMode_CheckStateChanged");

            if (checkBox_ScanMode.Checked == true)
            {
                checkBox_ScanMode.Text = TGL_BTN_SN_MANUAL;
                textBox_ScanData.BackColor = BACKCOLOR_DEFAULT;
                textBox_ScanData.Enabled = false;
                textBox_SN.Enabled = true;
                textBox_HwVersion.Enabled = true;
                textBox_HwVariant.Enabled = true;
            }
            else
            {
                checkBox_ScanMode.Text = TGL_BTN_SN_SCAN;
                textBox_ScanData.Enabled = false;
                textBox_SN.Enabled = false;
                textBox_HwVersion.Enabled = false;
                textBox_HwVariant.Enabled = false;
            }
            // Clearing the collected data and parsing the empty text turns the scan box orange in
            // scanner mode and does nothing in manual mode.
            scanData = ""; textBox_ScanData.Text = "";
            ParseSerialNumberFormat(textBox_ScanData.Text, false);
        }

        private void textBox_ScanData_TextChanged(object sender, EventArgs e)
        {
            Log.Debug("textChanged:" + textBox_ScanData.Text);
        }

        // SpaceBar on toggle switch suppression
        private void checkBox_ScanMode_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key on the toggle, not only Space, sets the lock and records the current state,
            // so the change that follows is undone.
            lockSpaceEvent = true;
            lastChkBoxState = checkBox_ScanMode.Checked;
        }

        private void checkBox_ScanMode_CheckedChanged(object sender, EventArgs e)
        {
            if (lockSpaceEvent)
            {
                // Restoring raises CheckedChanged again while the lock is still set; the inner
                // call assigns the same value and causes no further change, so the state ends
                // unchanged although CheckStateChanged runs twice.
                checkBox_ScanMode.Checked = lastChkBoxState;
                lockSpaceEvent = false;
            }
        }



        // Spacebar on checkbox suppression
        // SN
        private void checkBox_SN_KeyDown(object sender, KeyEventArgs e)
        {
            // Same lock as on the mode toggle; restoring the box also undoes the matching
            // factParList change, because CheckStateChanged adds and then removes, or removes and
            // then adds, the address.
            lockSpaceEvent = true;
            lastChkBoxState = checkBox_SN.Checked;
        }
        private void checkBox_SN_CheckedChanged(object sender, EventArgs e)
        {
            if (lockSpaceEvent)
            {
                checkBox_SN.Checked = lastChkBoxState;
                lockSpaceEvent = false;
            }
        }

        // HwVersion
        private void checkBox_HwVersion_KeyDown(object sender, KeyEventArgs e)
        {
            lockSpaceEvent = true;
            lastChkBoxState = checkBox_HwVersion.Checked;
        }
        private void checkBox_HwVersion_CheckedChanged(object sender, EventArgs e)
        {
            if (lockSpaceEvent)
            {
                checkBox_HwVersion.Checked = lastChkBoxState;
                lockSpaceEvent = false;
            }
        }

        // HwVariant
        private void checkBox_HwVariant_KeyDown(object sender, KeyEventArgs e)
        {
            lockSpaceEvent = true;
            lastChkBoxState = checkBox_HwVariant.Checked;
        }
        private void checkBox_HwVariant_CheckedChanged(object sender, EventArgs e)
        {
            if (lockSpaceEvent)
            {
                checkBox_HwVariant.Checked = lastChkBoxState;
                lockSpaceEvent = false;
            }
        }


        private void Form_ParameterFactoryImport_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                // With KeyPreview on, the form sees Space before the focused control, so the
                // following button Click is ignored.
                lockSpaceEvent = true;
            }
        }




        // Scanner-Datenerfassung
        private void Form_ParameterFactoryImport_KeyPress(object sender, KeyPressEventArgs e)
        {
            Log.Debug("Form_ParameterFactoryImport_KeyPress");
            // Only in scanner mode; with KeyPreview on, every typed character reaches this
            // handler, whichever control has focus.
            if (CHECKBOX_SN_SCAN())
            {
                scanData += e.KeyChar; // Scannte Daten sammeln

                Log.Debug("Scan:" + scanData);

                textBox_ScanData.Text = scanData; // Einlesevorgang anzeigen
                Log.Debug("ScanTxtBox:" + textBox_ScanData.Text);
                textBox_ScanData.BackColor = BACKCOLOR_WARN;
                // Each character re-arms the debounce timer, so the scan is parsed only after
                // input pauses for the scan delay.
                scanDataValid = false; snParseTime.Set(SERIAL_NUMBER_SCAN_DELAY);
            }
        }

        /// <summary>
        /// Scanner mode is the unchecked state of the mode toggle; the manual helper below is its
        /// inverse.
        /// </summary>
        private bool CHECKBOX_SN_SCAN()
        {
            return (checkBox_ScanMode.Checked == false);
        }
        private bool CHECKBOX_SN_MANUAL()
        {
            return (checkBox_ScanMode.Checked == true);
        }
        
        /// <summary>
        /// Tries each scan pattern in order, fills the text boxes from the first match, checks the
        /// device name and marks the scan box; in manual mode it does nothing.
        /// </summary>
        private void ParseSerialNumberFormat(String sn, bool clrText)
        {
            List<String> snPattern = new List<String>();

            Int32 patNr = 0;

            Log.Debug(string.Format("ParseSerialNumberFormat: {0},{1}", sn, clrText));

            if (CHECKBOX_SN_SCAN())
            {
                // The order matters: the first match wins and its position in the list selects the
                // case below, so a label starting with "SN…Typ" is caught by the second pattern
                // before the plain "SN" one.
                snPattern.Add(@"^SP([0-9]{5})_([0-9]{4})[_ ]SN([0-9]{10})");
                snPattern.Add(@"^SN([0-9]{10})TypSP([0-9]{5})H([0-9]{3})");
                snPattern.Add(@"SP([0-9]{5})_SN([0-9]{10})");
                snPattern.Add(@"^SN([0-9]{10})");
                // The only pattern that must match the whole string, here exactly twelve digits.
                snPattern.Add(@"(^[0-9]{12}$)"); // new parser

                scanDataValid = false;
                foreach (String pat in snPattern)
                {
                    Regex rgx = new Regex(pat);
                    Match m = rgx.Match(sn);
                    if (m.Success)
                    {
                        // Pattern gefunden
                        Log.Debug(string.Format("ParseBarCodeScan Success:Pattern[{0}] {1}", patNr, sn));
                        // Reset so that patterns without a name part leave it empty.
                        deviceNameLabel = "";
                        switch (patNr)
                        {
                            // For example, "SP12345_0007 SN0000000042" gives the name "12345", HW
                            // variant "0007" and serial number "0000000042".
                            case 0:             //  SP85060_0001_SN0000000250
                                deviceNameLabel = m.Groups[1].Value;
                                textBox_HwVariant.Text = m.Groups[2].Value;
                                textBox_SN.Text = m.Groups[3].Value;
                                break;

                            // For example, "SN0000000042TypSP12345H003" gives the serial number,
                            // the name "12345" and HW version "003"; only this case sets the HW
                            // version.
                            case 1:             // SN0000000251TypSP85060H001
                                textBox_SN.Text = m.Groups[1].Value;
                                deviceNameLabel = m.Groups[2].Value;
                                textBox_HwVersion.Text = m.Groups[3].Value;
                                break;

                            case 2:             // SP85060_SN0000000253
                                deviceNameLabel = m.Groups[1].Value;
                                textBox_SN.Text = m.Groups[2].Value;
                                break;

                            // These set only the serial number; deviceNameLabel stays empty, so
                            // the device check compares plain "SP" with deviceName.
                            case 3:
                            case 4:             // SN0000000253
                                textBox_SN.Text = m.Groups[1].Value;
                                break;
                        }
                        // A match clears the collected characters, marks the scan valid and stops
                        // trying further patterns.
                        scanData = ""; scanDataValid = true; break;
                    }
                    patNr++;
                }
                // Device-Filter
                if (scanDataValid)
                {
                    textBox_ScanData.BackColor = BACKCOLOR_DEFAULT;
                    // Check if there is an attached COM device that matches
                    if (("SP" + deviceNameLabel).Equals(deviceName) == false)
                    {
                        SetPassFailLabel("FAIL (device does not match)", COLOR_TEST_FAIL);
                    }
                    else
                    {
                        SetPassFailLabel("", SystemColors.Control);
                    }
                }
                else
                {
                    if (clrText)
                    {
                        // The tick passes true, so an unmatched scan is discarded and the next
                        // scan starts from empty.
                        textBox_ScanData.Text = ""; scanData = "";
                    }
                    textBox_ScanData.BackColor = BACKCOLOR_WARN;
                }
            }
            return;
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer components container, which owns StmTimer, before the base form is
        /// disposed.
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
        /// Designer-built layout; it enables StmTimer at 50 ms to drive WriteTimer_Tick, turns on
        /// KeyPreview for the form's key handlers and wires each factory checkbox to its own key
        /// and change handlers and to the shared CheckBox_CheckStateChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonWriteToDevice = new System.Windows.Forms.Button();
            this.StmTimer = new System.Windows.Forms.Timer(this.components);
            this.lblParameterFile = new System.Windows.Forms.Label();
            this.buttonSelectParameterFile = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblDevice = new System.Windows.Forms.Label();
            this.lblResult = new System.Windows.Forms.Label();
            this.lblParFileInfo = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.grpBoxFactoryParameter = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_FactPara = new System.Windows.Forms.TableLayoutPanel();
            this.checkBox_SN = new System.Windows.Forms.CheckBox();
            this.checkBox_HwVersion = new System.Windows.Forms.CheckBox();
            this.checkBox_HwVariant = new System.Windows.Forms.CheckBox();
            this.textBox_SN = new System.Windows.Forms.TextBox();
            this.textBox_HwVersion = new System.Windows.Forms.TextBox();
            this.textBox_HwVariant = new System.Windows.Forms.TextBox();
            this.lblPassFail = new System.Windows.Forms.Label();
            this.checkBox_ScanMode = new System.Windows.Forms.CheckBox();
            this.textBox_ScanData = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.grpBoxFactoryParameter.SuspendLayout();
            this.tableLayoutPanel_FactPara.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonWriteToDevice
            // 
            this.buttonWriteToDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonWriteToDevice.Location = new System.Drawing.Point(3, 303);
            this.buttonWriteToDevice.Name = "buttonWriteToDevice";
            this.buttonWriteToDevice.Size = new System.Drawing.Size(214, 50);
            this.buttonWriteToDevice.TabIndex = 4;
            this.buttonWriteToDevice.TabStop = false;
            this.buttonWriteToDevice.Text = "Write to Device";
            this.buttonWriteToDevice.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.buttonWriteToDevice.UseVisualStyleBackColor = true;
            this.buttonWriteToDevice.Click += new System.EventHandler(this.Button_WriteToDevice_Click);
            // 
            // StmTimer
            // 
            this.StmTimer.Enabled = true;
            this.StmTimer.Interval = 50;
            this.StmTimer.Tick += new System.EventHandler(this.WriteTimer_Tick);
            // 
            // lblParameterFile
            // 
            this.lblParameterFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblParameterFile.AutoSize = true;
            this.lblParameterFile.Location = new System.Drawing.Point(222, 0);
            this.lblParameterFile.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblParameterFile.Name = "lblParameterFile";
            this.lblParameterFile.Size = new System.Drawing.Size(74, 53);
            this.lblParameterFile.TabIndex = 8;
            this.lblParameterFile.Text = "Parameter File";
            this.lblParameterFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonSelectParameterFile
            // 
            this.buttonSelectParameterFile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectParameterFile.Location = new System.Drawing.Point(3, 3);
            this.buttonSelectParameterFile.Name = "buttonSelectParameterFile";
            this.buttonSelectParameterFile.Size = new System.Drawing.Size(214, 47);
            this.buttonSelectParameterFile.TabIndex = 9;
            this.buttonSelectParameterFile.TabStop = false;
            this.buttonSelectParameterFile.Text = "Select Parameter File";
            this.buttonSelectParameterFile.UseVisualStyleBackColor = true;
            this.buttonSelectParameterFile.Click += new System.EventHandler(this.Button_SelectParameterFile_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 53);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 28);
            this.label1.TabIndex = 10;
            this.label1.Text = "Selected Device:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.29948F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40.96447F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.73605F));
            this.tableLayoutPanel1.Controls.Add(this.buttonSelectParameterFile, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonWriteToDevice, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.lblParameterFile, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblDevice, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblResult, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.lblParFileInfo, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.progressBar, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.grpBoxFactoryParameter, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblPassFail, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.checkBox_ScanMode, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.textBox_ScanData, 1, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 38F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(662, 356);
            this.tableLayoutPanel1.TabIndex = 11;
            // 
            // lblDevice
            // 
            this.lblDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDevice.AutoSize = true;
            this.lblDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDevice.Location = new System.Drawing.Point(223, 53);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.Size = new System.Drawing.Size(19, 28);
            this.lblDevice.TabIndex = 10;
            this.lblDevice.Text = "xx";
            this.lblDevice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblResult
            // 
            this.lblResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblResult.AutoSize = true;
            this.lblResult.Location = new System.Drawing.Point(223, 300);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(25, 56);
            this.lblResult.TabIndex = 10;
            this.lblResult.Text = "Info";
            this.lblResult.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblParFileInfo
            // 
            this.lblParFileInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblParFileInfo.AutoSize = true;
            this.lblParFileInfo.Location = new System.Drawing.Point(494, 0);
            this.lblParFileInfo.Name = "lblParFileInfo";
            this.lblParFileInfo.Size = new System.Drawing.Size(25, 53);
            this.lblParFileInfo.TabIndex = 10;
            this.lblParFileInfo.Text = "Info";
            this.lblParFileInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.progressBar, 3);
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar.Location = new System.Drawing.Point(3, 247);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(656, 22);
            this.progressBar.TabIndex = 11;
            // 
            // grpBoxFactoryParameter
            // 
            this.grpBoxFactoryParameter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.grpBoxFactoryParameter, 3);
            this.grpBoxFactoryParameter.Controls.Add(this.tableLayoutPanel_FactPara);
            this.grpBoxFactoryParameter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpBoxFactoryParameter.Location = new System.Drawing.Point(3, 119);
            this.grpBoxFactoryParameter.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.grpBoxFactoryParameter.Name = "grpBoxFactoryParameter";
            this.grpBoxFactoryParameter.Size = new System.Drawing.Size(656, 115);
            this.grpBoxFactoryParameter.TabIndex = 12;
            this.grpBoxFactoryParameter.TabStop = false;
            this.grpBoxFactoryParameter.Text = "Factory Parameter";
            // 
            // tableLayoutPanel_FactPara
            // 
            this.tableLayoutPanel_FactPara.ColumnCount = 2;
            this.tableLayoutPanel_FactPara.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.07692F));
            this.tableLayoutPanel_FactPara.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 66.92308F));
            this.tableLayoutPanel_FactPara.Controls.Add(this.checkBox_SN, 0, 0);
            this.tableLayoutPanel_FactPara.Controls.Add(this.checkBox_HwVersion, 0, 1);
            this.tableLayoutPanel_FactPara.Controls.Add(this.checkBox_HwVariant, 0, 2);
            this.tableLayoutPanel_FactPara.Controls.Add(this.textBox_SN, 1, 0);
            this.tableLayoutPanel_FactPara.Controls.Add(this.textBox_HwVersion, 1, 1);
            this.tableLayoutPanel_FactPara.Controls.Add(this.textBox_HwVariant, 1, 2);
            this.tableLayoutPanel_FactPara.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_FactPara.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel_FactPara.Name = "tableLayoutPanel_FactPara";
            this.tableLayoutPanel_FactPara.RowCount = 3;
            this.tableLayoutPanel_FactPara.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel_FactPara.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel_FactPara.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel_FactPara.Size = new System.Drawing.Size(650, 96);
            this.tableLayoutPanel_FactPara.TabIndex = 0;
            // 
            // checkBox_SN
            // 
            this.checkBox_SN.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBox_SN.AutoSize = true;
            this.checkBox_SN.Location = new System.Drawing.Point(3, 7);
            this.checkBox_SN.Name = "checkBox_SN";
            this.checkBox_SN.Size = new System.Drawing.Size(41, 17);
            this.checkBox_SN.TabIndex = 0;
            this.checkBox_SN.TabStop = false;
            this.checkBox_SN.Text = "SN";
            this.checkBox_SN.UseVisualStyleBackColor = true;
            this.checkBox_SN.CheckedChanged += new System.EventHandler(this.checkBox_SN_CheckedChanged);
            this.checkBox_SN.CheckStateChanged += new System.EventHandler(this.CheckBox_CheckStateChanged);
            this.checkBox_SN.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkBox_SN_KeyDown);
            // 
            // checkBox_HwVersion
            // 
            this.checkBox_HwVersion.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBox_HwVersion.AutoSize = true;
            this.checkBox_HwVersion.Location = new System.Drawing.Point(3, 38);
            this.checkBox_HwVersion.Name = "checkBox_HwVersion";
            this.checkBox_HwVersion.Size = new System.Drawing.Size(83, 17);
            this.checkBox_HwVersion.TabIndex = 0;
            this.checkBox_HwVersion.TabStop = false;
            this.checkBox_HwVersion.Text = "HW Version";
            this.checkBox_HwVersion.UseVisualStyleBackColor = true;
            this.checkBox_HwVersion.CheckedChanged += new System.EventHandler(this.checkBox_HwVersion_CheckedChanged);
            this.checkBox_HwVersion.CheckStateChanged += new System.EventHandler(this.CheckBox_CheckStateChanged);
            this.checkBox_HwVersion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkBox_HwVersion_KeyDown);
            // 
            // checkBox_HwVariant
            // 
            this.checkBox_HwVariant.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBox_HwVariant.AutoSize = true;
            this.checkBox_HwVariant.Location = new System.Drawing.Point(3, 71);
            this.checkBox_HwVariant.Name = "checkBox_HwVariant";
            this.checkBox_HwVariant.Size = new System.Drawing.Size(81, 17);
            this.checkBox_HwVariant.TabIndex = 0;
            this.checkBox_HwVariant.TabStop = false;
            this.checkBox_HwVariant.Text = "HW Variant";
            this.checkBox_HwVariant.UseVisualStyleBackColor = true;
            this.checkBox_HwVariant.CheckedChanged += new System.EventHandler(this.checkBox_HwVariant_CheckedChanged);
            this.checkBox_HwVariant.CheckStateChanged += new System.EventHandler(this.CheckBox_CheckStateChanged);
            this.checkBox_HwVariant.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkBox_HwVariant_KeyDown);
            // 
            // textBox_SN
            // 
            this.textBox_SN.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_SN.Location = new System.Drawing.Point(217, 5);
            this.textBox_SN.Name = "textBox_SN";
            this.textBox_SN.Size = new System.Drawing.Size(430, 20);
            this.textBox_SN.TabIndex = 1;
            // 
            // textBox_HwVersion
            // 
            this.textBox_HwVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_HwVersion.Location = new System.Drawing.Point(217, 37);
            this.textBox_HwVersion.Name = "textBox_HwVersion";
            this.textBox_HwVersion.Size = new System.Drawing.Size(430, 20);
            this.textBox_HwVersion.TabIndex = 1;
            // 
            // textBox_HwVariant
            // 
            this.textBox_HwVariant.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_HwVariant.Location = new System.Drawing.Point(217, 69);
            this.textBox_HwVariant.Name = "textBox_HwVariant";
            this.textBox_HwVariant.Size = new System.Drawing.Size(430, 20);
            this.textBox_HwVariant.TabIndex = 1;
            // 
            // lblPassFail
            // 
            this.lblPassFail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPassFail.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.lblPassFail, 3);
            this.lblPassFail.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPassFail.Location = new System.Drawing.Point(3, 275);
            this.lblPassFail.Margin = new System.Windows.Forms.Padding(3);
            this.lblPassFail.Name = "lblPassFail";
            this.lblPassFail.Size = new System.Drawing.Size(656, 22);
            this.lblPassFail.TabIndex = 13;
            this.lblPassFail.Text = "PASS / FAIL";
            this.lblPassFail.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // checkBox_ScanMode
            // 
            this.checkBox_ScanMode.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBox_ScanMode.AutoSize = true;
            this.checkBox_ScanMode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_ScanMode.Location = new System.Drawing.Point(3, 84);
            this.checkBox_ScanMode.Name = "checkBox_ScanMode";
            this.checkBox_ScanMode.Size = new System.Drawing.Size(214, 22);
            this.checkBox_ScanMode.TabIndex = 26;
            this.checkBox_ScanMode.Text = "Serial Number (Scanner)";
            this.checkBox_ScanMode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_ScanMode.UseVisualStyleBackColor = true;
            this.checkBox_ScanMode.CheckedChanged += new System.EventHandler(this.checkBox_ScanMode_CheckedChanged);
            this.checkBox_ScanMode.CheckStateChanged += new System.EventHandler(this.checkBox_ScanMode_CheckStateChanged);
            this.checkBox_ScanMode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkBox_ScanMode_KeyDown);
            // 
            // textBox_ScanData
            // 
            this.textBox_ScanData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_ScanData.Enabled = false;
            this.textBox_ScanData.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_ScanData.Location = new System.Drawing.Point(224, 85);
            this.textBox_ScanData.Margin = new System.Windows.Forms.Padding(4);
            this.textBox_ScanData.Name = "textBox_ScanData";
            this.textBox_ScanData.Size = new System.Drawing.Size(263, 20);
            this.textBox_ScanData.TabIndex = 27;
            this.textBox_ScanData.TextChanged += new System.EventHandler(this.textBox_ScanData_TextChanged);
            // 
            // Form_ParameterFactoryImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(662, 368);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_ParameterFactoryImport";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Factory Parameter";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_ParameterFactoryImport_FormClosed);
            this.Shown += new System.EventHandler(this.Form_ParameterFactoryImport_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_ParameterFactoryImport_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Form_ParameterFactoryImport_KeyPress);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.grpBoxFactoryParameter.ResumeLayout(false);
            this.tableLayoutPanel_FactPara.ResumeLayout(false);
            this.tableLayoutPanel_FactPara.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonWriteToDevice;
        /// <summary>
        /// Drives WriteTimer_Tick on the UI thread, so every state step and scan parse runs there.
        /// </summary>
        private System.Windows.Forms.Timer StmTimer;
        private System.Windows.Forms.Label lblParameterFile;
        private System.Windows.Forms.Button buttonSelectParameterFile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblDevice;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.Label lblParFileInfo;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.GroupBox grpBoxFactoryParameter;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_FactPara;
        private System.Windows.Forms.Label lblPassFail;
        private System.Windows.Forms.CheckBox checkBox_SN;
        private System.Windows.Forms.CheckBox checkBox_HwVersion;
        private System.Windows.Forms.CheckBox checkBox_HwVariant;
        private System.Windows.Forms.TextBox textBox_SN;
        private System.Windows.Forms.TextBox textBox_HwVersion;
        private System.Windows.Forms.TextBox textBox_HwVariant;
        private System.Windows.Forms.CheckBox checkBox_ScanMode;
        private System.Windows.Forms.TextBox textBox_ScanData;

    }// Class EOF
}// Namespace EOF
