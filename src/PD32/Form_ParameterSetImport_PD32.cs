/*
 * Lets the user pick a parameter file, compare its values with the device's current values, choose
 * rows, and write the chosen values to the device. Once the file opens, LoadData checks that its
 * device name matches, then merges four sources into importList, keyed by parameter id: the MCG
 * groups, the MCG parameters, the caller's device array and the file's parameters. It then copies
 * the result into ParameterTable, which backs the grid, with one header row per group. A 50 ms
 * timer runs a small state machine. It writes one selected row at a time and polls for each reply,
 * which the ComManager callback queues in rxMsg. The port is connected in the constructor and
 * released when the form closes.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace CYBERA
{
    public partial class Form_ParameterSetImport_PD32 : Form
    {
        /// <summary>
        /// Compared with the file's device name by CheckMatchingMcgDeviceName before any rows are
        /// built.
        /// </summary>
        private string deviceName;
        private List<string> EnumStrings = new List<string>();

        /// <summary>
        /// Shared settings object: supplies the starting folder for the file dialog, which is
        /// updated after each pick, and the user level that chooses the selection mode.
        /// </summary>
        private Settings settings = Settings.Instance;
        /// <summary>
        /// Protocol object used for the device-name check, for sending each write and for decoding
        /// each reply.
        /// </summary>
        private PD32Protocol p32Ifc;
        /// <summary>
        /// Port and bus address identify the device for ComManager and for every send and receive
        /// call.
        /// </summary>
        private string deviceComPort;
        private byte deviceAddress;

        private string selectedFile;
        /// <summary>
        /// Caller's array of device parameters, read in LoadData up to the first null entry.
        /// </summary>
        private Parameter[] ParameterArray;
        private int ParameterCount;
        /// <summary>
        /// Index of the row the write loop is working on, shared by WriteNextParameter and the
        /// WaitResponse state. The same index is used for ParameterTable rows and grid rows, which
        /// relies on the grid showing table rows in table order.
        /// </summary>
        private int parWrIdx;

        private Devices devices;
        private ComManager ComMgr = ComManager.Instance;

        const UInt16 VIEW_PERMISSIONS = 0x1111;
        const UInt16 WRITE_PERMISSIONS = 0xAAAA;

        /// <summary>
        /// Columns are added in the constructor; the hidden ones carry group name, permissions,
        /// default-import flag, compare state and header flag for each row.
        /// </summary>
        DataTable ParameterTable = new DataTable();

        /// <summary>
        /// Parameter file contents, replaced each time a file is opened.
        /// </summary>
        PD32MPR mprData;
        /// <summary>
        /// Device description from the caller: group list, parameter set, permission conversion and
        /// digit-to-text conversion.
        /// </summary>
        PD32MCG mcgData;

        /// <summary>
        /// Merged view keyed by parameter id. Because SortedList keeps keys in order, each
        /// parameter falls under the nearest header whose key is smaller. WriteParameter later
        /// expects a key to equal mod*1000+adr. Add throws on a duplicate key.
        /// </summary>
        SortedList<int, ParameterImport_PD32> importList = new SortedList<int, ParameterImport_PD32>();
        DataGridViewCellStyle ErrorCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle WarnCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle OKcellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle DiffDataCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle GroupHeaderStyle = new DataGridViewCellStyle();
        /// <summary>
        /// Paints the Write cell silver on silver. This only changes how the cell looks; the click
        /// handler and the select buttons do their own permission and state checks.
        /// </summary>
        DataGridViewCellStyle CheckBoxLocked = new DataGridViewCellStyle();

        /// <summary>
        /// Guard against a tick starting while an earlier tick handler is still running, for
        /// example through a nested message loop; such a tick returns at once.
        /// </summary>
        private bool MuteWriteTimer;
        /// <summary>
        /// 1 lets the user toggle rows and groups; 0 is block mode, where clicks on the Write
        /// column do nothing. LoadData sets it from the user level.
        /// </summary>
        private int parameterSelectionMode;
        /// <summary>
        /// Set as soon as a write run starts, whatever it writes. It makes Close return
        /// DialogResult.OK.
        /// </summary>
        private bool deviceWritten;

        private enum StmState { Idle, Start, NextParam, WaitResponse, End };
        private StmState stmState;
        /// <summary>
        /// Counts timer ticks since the last send; WaitResponse uses it for its timeout.
        /// </summary>
        private UInt32 stmTimeTick;
        /// <summary>
        /// Number of writes sent in a run; parCheckCnt counts rows skipped because the file and
        /// device values were already equal.
        /// </summary>
        private int parWriteCnt;
        private int parCheckCnt;

        /// <summary>
        /// Shows the file path, the selection mode and the file's info text on the file-name label.
        /// </summary>
        ToolTip mpsToolTip = new ToolTip();

        /// <summary>
        /// Filled by ReceiveParameter, which receives it by ref while a reply is polled.
        /// </summary>
        private PD32Protocol.ParaStruct pd32Para = new PD32Protocol.ParaStruct();
        /// <summary>
        /// Import entry for the current write, looked up by WriteParameter from the row's address.
        /// </summary>
        private ParameterImport_PD32 pd32WritePar = null;
        /// <summary>
        /// Messages pushed by ParameterSetImportRxHandler and pulled by GetRxMsg while
        /// ReceiveParameter polls.
        /// </summary>
        private Queue<MsgData> rxMsg = new Queue<MsgData>();

        /// <summary>
        /// Stores the device context, registers the receive callback on the port, sets up the cell
        /// styles and defines the table schema. The grid stays empty until a file is loaded.
        /// </summary>
        public Form_ParameterSetImport_PD32(string device, PD32Protocol MainInterface, string comPort, byte ModAddress, ref Parameter[] ParamArray, int ParamCount, PD32MCG mcg)
        {
            this.InitializeComponent();
            this.lblParameterFile.Text = "";

            this.devices = Devices.Instance;

            this.deviceName = device;
            this.p32Ifc = MainInterface;
            this.deviceComPort = comPort;
            this.deviceAddress = ModAddress;
            this.ParameterArray = ParamArray;
            this.ParameterCount = ParamCount;
            this.mcgData = mcg;
            this.parameterSelectionMode = 1;
            // Connects with the protocol type recorded for this port and address, and registers
            // ParameterSetImportRxHandler. FormClosed releases the port with an equal delegate;
            // delegates compare equal when target and method match.
            this.ComMgr.ConnectPort(this.deviceComPort,
                this.devices.GetDeviceInfo(this.deviceComPort, this.deviceAddress).protocolType,
                new Action<string, MsgData>(this.ParameterSetImportRxHandler), 0);
            Log.Information(string.Format("Form_ParameterSetImport_PD32:Open:{0},{1}", this.deviceComPort, this.deviceAddress));
            this.ErrorCellStyle.BackColor = Color.Red;
            this.ErrorCellStyle.ForeColor = Color.White;
            this.WarnCellStyle.BackColor = Color.Orange;
            this.WarnCellStyle.ForeColor = Color.White;
            this.OKcellStyle.BackColor = Color.Green;
            this.OKcellStyle.ForeColor = Color.White;
            this.DiffDataCellStyle.BackColor = Color.Orange;
            this.DiffDataCellStyle.ForeColor = Color.White;
            this.GroupHeaderStyle.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.CheckBoxLocked.BackColor = Color.Silver;
            this.CheckBoxLocked.ForeColor = Color.Silver;
            this.CheckBoxLocked.SelectionBackColor = Color.Silver;
            this.CheckBoxLocked.SelectionForeColor = Color.Silver;

            // Column order matters: LoadData passes row values by position to Rows.Add, and
            // CellMouseUp treats column index 0 as Write.
            this.ParameterTable.Columns.Add("Write", typeof(CheckState));
            this.ParameterTable.Columns.Add("Address", typeof(string));
            this.ParameterTable.Columns.Add("Name", typeof(string));
            this.ParameterTable.Columns.Add("File Value", typeof(string));
            this.ParameterTable.Columns.Add("Device Value", typeof(string));
            this.ParameterTable.Columns.Add("Group", typeof(string));
            this.ParameterTable.Columns.Add("Status", typeof(string));
            this.ParameterTable.Columns.Add("Permissions", typeof(UInt16));
            this.ParameterTable.Columns.Add("DefImport", typeof(bool));
            this.ParameterTable.Columns.Add("CompState", typeof(ParImpCompare));
            this.ParameterTable.Columns.Add("GrpHeader", typeof(bool));

            this.ParaDataGridView.AllowUserToAddRows = false;
            this.ParaDataGridView.DataSource = this.ParameterTable;
            // Every column is read-only. Write is toggled in code on mouse-up, never through
            // checkbox editing.
            this.ParaDataGridView.Columns["Write"].ReadOnly = true;
            this.ParaDataGridView.Columns["Address"].ReadOnly = true;
            this.ParaDataGridView.Columns["Name"].ReadOnly = true;
            this.ParaDataGridView.Columns["File Value"].ReadOnly = true;
            this.ParaDataGridView.Columns["Device Value"].ReadOnly = true;
            this.ParaDataGridView.Columns["Group"].ReadOnly = true;
            this.ParaDataGridView.Columns["Status"].ReadOnly = true;
            this.ParaDataGridView.Columns["Permissions"].ReadOnly = true;
            this.ParaDataGridView.Columns["DefImport"].ReadOnly = true;
            this.ParaDataGridView.Columns["CompState"].ReadOnly = true;
            this.ParaDataGridView.Columns["GrpHeader"].ReadOnly = true;
            this.ParaDataGridView.Columns["Group"].Visible = false;
            this.ParaDataGridView.Columns["Permissions"].Visible = false;
            this.ParaDataGridView.Columns["DefImport"].Visible = false;
            this.ParaDataGridView.Columns["CompState"].Visible = false;
            this.ParaDataGridView.Columns["GrpHeader"].Visible = false;

            this.ParaDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.ParaDataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.ParaDataGridView.RowHeadersVisible = false;
            this.ParaDataGridView.MouseHover += new EventHandler(ParamTable_MouseHover);
            // Selection colours equal the normal colours, so selecting a cell leaves the status
            // and difference colours unchanged.
            this.ParaDataGridView.DefaultCellStyle.SelectionBackColor = this.ParaDataGridView.DefaultCellStyle.BackColor;
            this.ParaDataGridView.DefaultCellStyle.SelectionForeColor = this.ParaDataGridView.DefaultCellStyle.ForeColor;

            // These stay hidden or disabled until LoadData has built at least one row.
            this.buttonDeselectAll.Visible = false;
            this.buttonSelectAll.Visible = false;
            this.buttonSelectDefault.Visible = false;
            this.buttonWriteToDevice.Enabled = false;

            // Zero delays show the file tooltip at once; AutoPopDelay keeps it up for 10 seconds.
            this.mpsToolTip.AutomaticDelay = 0;
            this.mpsToolTip.AutoPopDelay = 10000;
            this.mpsToolTip.InitialDelay = 0;
            this.mpsToolTip.ReshowDelay = 0;
            this.mpsToolTip.ShowAlways = true;
        }

        /// <summary>
        /// Lets the user open another file; a successful open rebuilds the whole table.
        /// </summary>
        private void button_SelectParameterFile_Click(object sender, EventArgs e)
        {
            Log.Information("button_SelectParameterFile_Click");
            this.LoadParameterSet();
        }

        private void ButtonSelectAll_Click(object sender, EventArgs e)
        {
            Log.Information("ButtonSelectAll_Click");
            this.SelectAll();
        }

        /// <summary>
        /// Checks every non-header row the user may write whose compare state is OK. It then
        /// recomputes each group header from its rows, because the first pass never touches
        /// headers. DoEvents lets the wait cursor appear before the loop. Each header update scans
        /// the whole table, so the cost grows with headers times rows.
        /// </summary>
        private void SelectAll()
        {
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();
            foreach (DataRow dr in this.ParameterTable.Rows)
            {
                if (Form_UserSetting.UserLevelWritePermission((UInt16)dr["Permissions"])
                    && (ParImpCompare)dr["CompState"] == ParImpCompare.OK
                    && !(bool)dr["GrpHeader"])
                {
                    dr["Write"] = CheckState.Checked;
                }
            }
            foreach (DataRow dr in this.ParameterTable.Rows)
            {
                if ((bool)dr["GrpHeader"])
                {
                    this.UpdateGroupHeadline((string)dr["Group"]);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Same filter as SelectAll, but clears the rows. Locked and non-OK rows keep their current
        /// Write value.
        /// </summary>
        private void ButtonDeselectAll_Click(object sender, EventArgs e)
        {
            Log.Information("ButtonDeselectAll_Click");
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();
            foreach (DataRow dr in this.ParameterTable.Rows)
            {
                if (Form_UserSetting.UserLevelWritePermission((UInt16)dr["Permissions"])
                    && (ParImpCompare)dr["CompState"] == ParImpCompare.OK
                    && !(bool)dr["GrpHeader"])
                {
                    dr["Write"] = CheckState.Unchecked;
                }
            }
            foreach (DataRow dr in this.ParameterTable.Rows)
            {
                if ((bool)dr["GrpHeader"])
                {
                    this.UpdateGroupHeadline((string)dr["Group"]);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Sets each writable OK row to its DefImport flag, which LoadData took from whether the
        /// file gave the parameter a non-zero mod. Group headers are then recomputed.
        /// </summary>
        private void buttonSelectDefault_Click(object sender, EventArgs e)
        {
            Log.Information("buttonSelectDefault_Click");
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();
            foreach (DataRow dr in this.ParameterTable.Rows)
            {
                if (Form_UserSetting.UserLevelWritePermission((UInt16)dr["Permissions"])
                    && (ParImpCompare)dr["CompState"] == ParImpCompare.OK
                    && !(bool)dr["GrpHeader"])
                {
                    dr["Write"] = ((bool)dr["DefImport"] == true) ? CheckState.Checked : CheckState.Unchecked;
                }
            }
            foreach (DataRow dr in this.ParameterTable.Rows)
            {
                if ((bool)dr["GrpHeader"])
                {
                    this.UpdateGroupHeadline((string)dr["Group"]);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Closing after any write run returns OK, so the caller can tell that the device may have
        /// changed.
        /// </summary>
        private void ButtonClose_Click(object sender, EventArgs e)
        {
            if (this.deviceWritten)
            {
                this.DialogResult = DialogResult.OK;
            }
            this.Close();
        }

        private void ParamTable_MouseHover(object sender, EventArgs e)
        {
            ((DataGridView)sender).Focus();
        }

        /// <summary>
        /// Toggles Write on a click in column 0, only in individual mode. A header row can always
        /// be toggled. A parameter row needs write permission and the OK state. Header clicks
        /// spread the new value to every writable OK row of the same group. The header is then
        /// recomputed from its rows. Example: a header showing Unchecked is clicked, so it becomes
        /// Checked and 2 of its 3 rows are set; the third has no write permission, so the header
        /// ends up Indeterminate. A header showing Indeterminate is treated as not Unchecked, so a
        /// click clears the group.
        /// </summary>
        private void ParaDataGridView_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicks on the column header row give -1 and are ignored.
            if (e.RowIndex < 0 || e.RowIndex >= this.ParameterTable.Rows.Count)
            {
                return;
            }
            // The row is reached through DataBoundItem, so the DataRow behind the clicked grid row
            // is changed.
            DataRow gridRow = ((DataRowView)this.ParaDataGridView.Rows[e.RowIndex].DataBoundItem).Row;
            CheckState rowSelection = (CheckState)gridRow["Write"];
            string groupName = (string)gridRow["Group"];
            string parameterAddress = (string)gridRow["Address"];
            UInt16 permissions = (UInt16)gridRow["Permissions"];
            bool grpHeader = (bool)gridRow["GrpHeader"];
            ParImpCompare compState = (ParImpCompare)gridRow["CompState"];

            Log.Debug("CellContentClick {0}", e.ColumnIndex);
            if ((e.ColumnIndex == 0) && (this.parameterSelectionMode == 1))
            {
                if ((Form_UserSetting.UserLevelWritePermission(permissions) && compState == ParImpCompare.OK) || grpHeader)
                {
                    rowSelection = (rowSelection == CheckState.Unchecked) ? CheckState.Checked : CheckState.Unchecked;
                    gridRow["Write"] = rowSelection;
                    if (grpHeader)
                    {
                        foreach (DataRow dr in this.ParameterTable.Rows)
                        {
                            if (((string)dr["Group"] == groupName)
                            && (Form_UserSetting.UserLevelWritePermission((UInt16)dr["Permissions"]) && (ParImpCompare)dr["CompState"] == ParImpCompare.OK))
                            {
                                dr["Write"] = rowSelection;
                            }
                        }
                    }
                    this.UpdateGroupHeadline(groupName);
                }
            }
        }

        /// <summary>
        /// Sets a group's header from its rows. Every non-header row counts toward the total, but
        /// only rows that are checked and writable count as written. Example: 5 rows with 2 checked
        /// gives Indeterminate. A group with any unwritable row can never show Checked, and a group
        /// with no rows shows Checked (0 &gt;= 0). Groups are matched by name, and only the first
        /// header with that name is updated. A name with no header, such as the empty start value
        /// in LoadData, changes nothing.
        /// </summary>
        private void UpdateGroupHeadline(string Group)
        {
            int countRows = 0;
            int countWrites = 0;

            foreach (DataRow dr in this.ParameterTable.Rows)
            {
                if ((string)dr["Group"] == Group && !(bool)dr["GrpHeader"])
                {
                    countRows++;
                    if (Form_UserSetting.UserLevelWritePermission((UInt16)dr["Permissions"])
                       && (CheckState)dr["Write"] == CheckState.Checked)
                    {
                        countWrites++;
                    }
                }
            }

            foreach (DataRow dr in this.ParameterTable.Rows)
            {
                if (((string)dr["Group"] == Group) && (bool)dr["GrpHeader"])
                {
                    if (countWrites >= countRows)
                    {
                        dr["Write"] = CheckState.Checked;
                    }
                    else if (countWrites > 0)
                    {
                        dr["Write"] = CheckState.Indeterminate;
                    }
                    else
                    {
                        dr["Write"] = CheckState.Unchecked;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Opens the file dialog as soon as the form first appears.
        /// </summary>
        private void Form_LoadParameterSet_Shown(object sender, EventArgs e)
        {
            this.LoadParameterSet();
        }

        /// <summary>
        /// Cancelling the dialog leaves the current table as it is. The folder is remembered even
        /// when the file then fails to open. A failed open shows the message and closes the whole
        /// form.
        /// </summary>
        private void LoadParameterSet()
        {
            this.DialogResult = DialogResult.None;
            var fd = new OpenFileDialog()
            {
                Filter = "Parameter File|*.mpr",
                Title = "Import Parameter File",
                InitialDirectory = this.settings.ParameterPath
            };
            if (fd.ShowDialog() == DialogResult.OK)
            {
                this.settings.ParameterPath = Path.GetDirectoryName(fd.FileName);
                this.selectedFile = fd.FileName;
                this.lblParameterFile.Text = Path.GetFileName(this.selectedFile);

                this.mprData = new PD32MPR(fd.FileName);
                string result;
                if (this.mprData.Open(out result))
                {
                    Log.Debug("mprData.Open() returns:" + result);
                    this.LoadData();
                }
                else
                {
                    Log.Debug("ERROR: " + result);
                    TalmeroMessageBox.Show("Import Error" + "\n\n" + result, "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Rebuilds importList and the table from the opened file. It marks headers OK, marks MCG
        /// parameters UNDEFINED, and marks those also on the device ONLY_DEVICE. Parameters found
        /// in the file become OK whatever their device state. UNDEFINED entries and empty groups
        /// are then dropped. Last, rows are added in key order, each row is styled by permission
        /// and compare state, and every writable OK row is preselected.
        /// </summary>
        private void LoadData()
        {
            string recentGroup = null;
            string userPermission = "";

            // On a device-name mismatch the method returns here, before the table is cleared. Any
            // earlier rows stay shown, but writing stays disabled.
            this.buttonDeselectAll.Visible = false;
            this.buttonSelectAll.Visible = false;
            this.buttonSelectDefault.Visible = false;
            this.buttonWriteToDevice.Enabled = false;

            if (this.p32Ifc.CheckMatchingMcgDeviceName(this.deviceName, this.mprData.device) == false)
            {
                TalmeroMessageBox.Show("Parameterset does not match the device", "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string toolTipText = this.selectedFile + "\n";

            // Users below production level get block mode: the rows are still preselected but
            // cannot be changed one by one.
            if (settings.UserLevel < USERLEVEL_E.UL_PRODUCTION)
            {
                this.parameterSelectionMode = 0;
                toolTipText += "Mode: Block Selection";
            }
            else
            {
                this.parameterSelectionMode = 1;
                toolTipText += "Mode: Individual Selection";
            }

            // Info text is split on ';' and shown one piece per line.
            if (this.mprData.infoText.Length > 0)
            {
                toolTipText += "Info:\n";
                foreach (string s in this.mprData.infoText.Split(';'))
                {
                    toolTipText += s + "\n";
                }
            }
            this.mpsToolTip.SetToolTip(this.lblParameterFile, toolTipText);

            this.ParameterTable.Rows.Clear();
            this.importList.Clear();

            // Header for the whole device, under key -10 so it sorts first. Read permission is its
            // access right.
            ParameterImport_PD32 anImp = new ParameterImport_PD32
            {
                devGrpHeader = true,
                devParId = -10000,
                devParMod = -10,
                devParAdr = 0,
                devParName = this.mprData.device,
                devDataType = DType.GroupHeadline,
                devAccessRights = this.mcgData.ConvertMcgPermissions(PD32MCG.MCG_PERMISSION.READ),
                parImpCompState = ParImpCompare.OK,
                impDefaultImport = false
            };
            this.importList.Add(-10, anImp);

            // One header per MCG group, keyed by the group key, so it sorts before the parameters
            // whose ids follow it.
            foreach (var entry in this.mcgData.groupList)
            {
                ParameterImport_PD32 anImp2 = new ParameterImport_PD32
                {
                    devGrpHeader = true,
                    devParId = entry.Key,
                    devParMod = entry.Key,
                    devParAdr = 0,
                    devParName = entry.Value,
                    devDataType = DType.GroupHeadline,
                    devAccessRights = this.mcgData.ConvertMcgPermissions(PD32MCG.MCG_PERMISSION.READ),
                    parImpCompState = ParImpCompare.OK,
                    impDefaultImport = false
                };
                this.importList.Add(anImp2.devParId, anImp2);
            }

            // Every MCG parameter starts as UNDEFINED. Entries found neither on the device nor in
            // the file keep that state and are removed below.
            foreach (var entry in this.mcgData.parSet)
            {
                ParameterImport_PD32 anImp3 = new ParameterImport_PD32
                {
                    devGrpHeader = false,
                    devParId = entry.Value.parId,
                    devParMod = entry.Value.parMod,
                    devParAdr = entry.Value.parAdr,
                    devParName = entry.Value.name,
                    devDataType = entry.Value.dataType,
                    devAccessRights = this.mcgData.ConvertMcgPermissions(entry.Value.permission),
                    parImpCompState = ParImpCompare.UNDEFINED,
                    impDefaultImport = false
                };
                this.importList.Add(anImp3.devParId, anImp3);
            }

            foreach (var parameter in this.ParameterArray)
            {
                // The array may be longer than the filled part; the first null ends the scan.
                if (parameter == null) break;
                // Only parameters with mod 0 or the SAVE flag take part. Others keep UNDEFINED
                // unless the file lists them.
                if ((parameter.parPD16_32.parMod == 0) || ((parameter.parPD16_32.akfFlags & PD32MCG.MCG_FLAG.SAVE) != 0))
                {
                    int key = parameter.parPD16_32.id;
                    if (this.importList.ContainsKey(key))
                    {
                        this.importList[key].devParDigits = (int)parameter.parPD16_32.digits;
                        // Digits2Value turns the raw digits into the display text used in the
                        // Device Value column and in the later equality check.
                        this.mcgData.Digits2Value(key, (UInt32)this.importList[key].devParDigits, out double dvalue, out this.importList[key].devParValue);
                        this.importList[key].parImpCompState = ParImpCompare.ONLY_DEVICE;
                        // The uint cast turns negative keys into large values, so only keys 0 and
                        // 1 match. Example: -1 becomes 4294967295. Those two entries are made
                        // read-only.
                        if ((uint)key <= 1)       // ignore the 'zero-parameter' (endian)
                        {
                            this.importList[key].devDefaultImport = false;
                            this.importList[key].devAccessRights = this.mcgData.ConvertMcgPermissions(PD32MCG.MCG_PERMISSION.READ);
                        }
                    }
                }
            }

            // File ids not present in importList are ignored. The file's mod, address and digits
            // are what WriteParameter sends later.
            foreach (var impPar in this.mprData.mprParSet)
            {
                if (this.importList.ContainsKey(impPar.Key))
                {
                    this.importList[impPar.Key].impParMod = (int)impPar.Value.parMod;
                    this.importList[impPar.Key].impParAdr = (int)impPar.Value.parAdr;
                    this.importList[impPar.Key].impParDigits = (int)impPar.Value.parValue;
                    this.mcgData.Digits2Value(impPar.Key, (uint)this.importList[impPar.Key].impParDigits, out double dvalue, out this.importList[impPar.Key].impParValue);
                    // A non-zero mod in the file marks the parameter for default import, which
                    // Select Default uses.
                    if (impPar.Value.parMod != 0)
                    {
                        this.importList[impPar.Key].impDefaultImport = true;
                    }
                    this.importList[impPar.Key].parImpCompState = ParImpCompare.OK;
                }
            }

            // Keys are collected first, because a SortedList cannot be changed while a foreach
            // runs over it.
            List<int> removeKeys = new List<int>();
            foreach (var impPar in this.importList)
            {
                if (impPar.Value.parImpCompState == ParImpCompare.UNDEFINED)
                {
                    removeKeys.Add(impPar.Key);
                }
            }
            foreach (var key in removeKeys)
            {
                this.importList.Remove(key);
            }

            // remove empty groups
            removeKeys.Clear();
            // Two headlines in a row mean the first has no parameters. Example: keys 10 (header),
            // 20 (header), 20001 removes 10. The device header at -10 is dropped the same way when
            // a group header follows it directly.
            for (int i = 1; i < this.importList.Count; i++)
            {
                if ((this.importList.Values[i - 1].devDataType == DType.GroupHeadline)
                    && (this.importList.Values[i].devDataType == DType.GroupHeadline))
                {
                    removeKeys.Add(this.importList.Keys[i - 1]);
                }
            }
            // or the last is empty
            if (this.importList.Last().Value.devDataType == DType.GroupHeadline)
            {
                removeKeys.Add(this.importList.Last().Key);
            }
            foreach (var key in removeKeys)     // remove keys after iterator is finished
            {
                this.importList.Remove(key);
            }

            // Each header first closes the previous group by updating its headline; the empty
            // start name matches no rows, so the first call changes nothing.
            recentGroup = "";
            foreach (var entry in this.importList)
            {
                if (entry.Value.devDataType == DType.GroupHeadline)
                {
                    this.UpdateGroupHeadline(recentGroup);
                    recentGroup = entry.Value.devParName;
                    // Header values by position: Checked, no address, name, no values, group,
                    // empty status, permissions, default flag, state, header flag. The empty
                    // address keeps headers out of the write loop.
                    this.ParameterTable.Rows.Add(
                                    CheckState.Checked,
                                    "",
                                    recentGroup,
                                    "",
                                    "",
                                    recentGroup,
                                    userPermission,
                                    entry.Value.devAccessRights,
                                    entry.Value.impDefaultImport,
                                    entry.Value.parImpCompState,
                                    true);
                    // The row just added is the last grid row, because the grid is bound to
                    // ParameterTable.
                    this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Name"].Style = this.GroupHeaderStyle;
                    if (this.parameterSelectionMode == 0)
                    {
                        this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Write"].Style = this.CheckBoxLocked;
                    }
                }
                else
                {
                    // for a parameter we have 3 different cases:
                    //   a) it is existing on PD16/32 and have read permissions
                    //   b) it may be that parameter is not on PD16/32
                    //   c) it may be that parameter is on PD16/32 but we have no read permissions
                    if ((entry.Value.devParMod == 0)
                        || Form_UserSetting.UserLevelViewPermission(entry.Value.devAccessRights)
                        || Form_UserSetting.UserLevelViewPermission(entry.Value.impAccessRights))
                    {
                        // The address is built as four-digit mod and address. Example: mod 12,
                        // address 34 gives "0012/0034", which WriteParameter parses back to key
                        // 12034.
                        this.ParameterTable.Rows.Add(
                                        entry.Value.impDefaultImport,
                                        entry.Value.devParMod.ToString("D04") + "/" + entry.Value.devParAdr.ToString("D04"),
                                        entry.Value.devParName,
                                        entry.Value.impParValue,
                                        entry.Value.devParValue,
                                        recentGroup,
                                        userPermission,
                                        entry.Value.devAccessRights,
                                        entry.Value.impDefaultImport,
                                        entry.Value.parImpCompState,
                                        false);
                    }
                    else
                    {
                        // Rows the user may not view still appear, masked. Both value cells hold
                        // "---", so if such a row is selected, the write loop finds them equal and
                        // marks it "==" instead of writing.
                        this.ParameterTable.Rows.Add(
                                        entry.Value.impDefaultImport,
                                        entry.Value.devParMod.ToString("D04") + "/" + entry.Value.devParAdr.ToString("D04"),
                                        "---",
                                        "---",
                                        "---",
                                        recentGroup,
                                        userPermission,
                                        entry.Value.devAccessRights,
                                        entry.Value.impDefaultImport,
                                        entry.Value.parImpCompState,
                                        false);
                    }

                    // Locks the checkbox look for unwritable rows and in block mode.
                    if (!Form_UserSetting.UserLevelWritePermission(entry.Value.devAccessRights) || this.parameterSelectionMode == 0)
                    {
                        this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Write"].Style = this.CheckBoxLocked;
                    }
                    // Non-OK rows are unchecked and locked. ClearStatus wipes their status text
                    // when a run starts, so the write loop skips them only because they stay
                    // Unchecked: SelectAll, the other select buttons and the click handler set
                    // Write only on OK rows.
                    if (entry.Value.parImpCompState != ParImpCompare.OK)
                    {
                        this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Write"].Value = CheckState.Unchecked
                            ;
                        this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Write"].Style = this.CheckBoxLocked;
                        this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Status"].Style = this.WarnCellStyle;
                        switch (entry.Value.parImpCompState)
                        {
                            // Continue inside the switch moves the foreach on, skipping the
                            // default-import and difference steps for this row.
                            case ParImpCompare.ONLY_DEVICE:
                                this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Status"].Value = "only on device";
                                continue;
                            case ParImpCompare.ONLY_IMPORT:
                                this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Status"].Value = "not on device";
                                continue;
                            case ParImpCompare.DATATYPE_ERR:
                                this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Status"].Value = "datatype error";
                                continue;
                            case ParImpCompare.SN_MISMATCH:
                                this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Status"].Style = this.ErrorCellStyle;
                                this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Status"].Value = "SN mismatch";
                                continue;
                            default:
                                continue;
                        }
                    }

                    // Checks rows marked for default import that the user may write. The SelectAll
                    // call below checks all writable OK rows anyway.
                    if (entry.Value.impDefaultImport && Form_UserSetting.UserLevelWritePermission(entry.Value.devAccessRights))
                    {
                        this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["DefImport"].Value = true;
                        this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Write"].Value = CheckState.Checked;
                    }

                    // Marks rows where the file and device texts differ; these are the rows the
                    // write loop actually sends.
                    if (!string.Equals(entry.Value.impParValue, entry.Value.devParValue))
                    {
                        this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["File Value"].Style = this.DiffDataCellStyle;
                        this.ParaDataGridView.Rows[this.ParameterTable.Rows.Count - 1].Cells["Device Value"].Style = this.DiffDataCellStyle;
                    }
                }
            }
            // Closes the last group, which no following header triggers.
            this.UpdateGroupHeadline(recentGroup);

            // The initial selection is therefore every writable OK row, not only the
            // default-import ones.
            this.SelectAll();

            // Widens the form to the grid's content width plus a margin, keeping the height.
            int gridWidth = this.getGridWidth();
            this.ClientSize = new Size((gridWidth + 40), this.ClientSize.Height);
            if (this.ParameterTable.Rows.Count > 0)
            {
                // The select buttons appear only in individual mode; writing is allowed in both
                // modes.
                this.buttonDeselectAll.Visible = this.parameterSelectionMode == 1;
                this.buttonSelectAll.Visible = this.parameterSelectionMode == 1;
                this.buttonWriteToDevice.Enabled = true;
            }
        }

        /// <summary>
        /// Disabled until the End state, so a second run cannot start while one is active.
        /// </summary>
        private void ButtonLoad_Click(object sender, EventArgs e)
        {
            this.buttonWriteToDevice.Enabled = false;
            this.stmState = StmState.Start;
            this.WriteTimer.Interval = 50;
            this.WriteTimer.Enabled = true;
        }


        /// <summary>
        /// Each tick advances the write state machine by at most one step. Start resets counters
        /// and locks the buttons; NextParam handles one row; WaitResponse polls for the reply; End
        /// restores the UI and reports the counts.
        /// </summary>
        private void WriteTimer_Tick(object sender, EventArgs e)
        {
            if (this.MuteWriteTimer)
                return;

            var res = 0;

            this.MuteWriteTimer = true;
            this.stmTimeTick++;
            switch (this.stmState)
            {
                case StmState.Idle:
                    break;
                case StmState.Start:
                    // Clearing every status makes each row eligible again, because
                    // WriteNextParameter only picks rows with an empty Status.
                    this.ClearStatus();
                    this.deviceWritten = true;
                    this.parWrIdx = 0;
                    this.parCheckCnt = this.parWriteCnt = 0;
                    // Maximum is the row count, and WriteNextParameter sets Value only to indices
                    // below it, so Value stays in range.
                    this.progressBar.Maximum = this.ParameterTable.Rows.Count;
                    this.progressBar.Minimum = 0;
                    this.progressBar.Step = 1;
                    this.progressBar.Value = 0;
                    this.progressBar.Visible = true;
                    this.buttonDeselectAll.Enabled = false;
                    this.buttonSelectAll.Enabled = false;
                    this.buttonSelectDefault.Enabled = false;
                    this.buttonClose.Enabled = false;
                    this.buttonSelectParameterFile.Enabled = false;
                    this.stmState = StmState.NextParam;
                    break;
                case StmState.NextParam:
                    // The result is NextParam after a skip or a failed send (one row per tick),
                    // WaitResponse after a send, or End when no row is left. The tick counter
                    // restarts for the timeout.
                    this.stmState = this.WriteNextParameter();
                    this.stmTimeTick = 0;
                    break;
                case StmState.WaitResponse:
                    // 1 means the write was confirmed, -1 an error, 0 nothing yet. GetRxMsg lets
                    // the protocol pull queued replies.
                    res = this.p32Ifc.ReceiveParameter(this.deviceComPort, this.deviceAddress, ref this.pd32Para, new Func<string, MsgData>(this.GetRxMsg));
                    switch (res)
                    {
                        case 1:
                            // parWrIdx is not advanced. The next search starts at this row and
                            // passes it because its Status is no longer empty.
                            this.ParameterTable.Rows[this.parWrIdx]["Status"] = "OK";
                            this.stmState = StmState.NextParam;
                            break;
                        // An error or a timeout ends the whole run, leaving later rows unwritten.
                        case -1:
                            this.ParaDataGridView.Rows[this.parWrIdx].Cells["Status"].Style = this.ErrorCellStyle;
                            this.ParameterTable.Rows[this.parWrIdx]["Status"] = "RX-ERROR";
                            this.stmState = StmState.End;
                            break;
                        case 0:
                            // The counter reads 1 on the first poll after the send, so with a 50
                            // ms interval the fifth empty poll, about 250 ms after the send, times
                            // out.
                            if (this.stmTimeTick > 4)
                            {
                                this.ParaDataGridView.Rows[this.parWrIdx].Cells["Status"].Style = this.ErrorCellStyle;
                                this.ParameterTable.Rows[this.parWrIdx]["Status"] = "RX-Timeout";
                                this.stmState = StmState.End;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case StmState.End:
                    // The timer is stopped before the modal message box, so no further ticks run
                    // while it is open.
                    this.WriteTimer.Enabled = false;
                    this.buttonWriteToDevice.Enabled = true;
                    this.buttonDeselectAll.Enabled = true;
                    this.buttonSelectAll.Enabled = true;
                    this.buttonSelectDefault.Enabled = true;
                    this.buttonClose.Enabled = true;
                    this.buttonSelectParameterFile.Enabled = true;
                    TalmeroMessageBox.Show(string.Format("{0} parameter written", this.parWriteCnt)
                        + Environment.NewLine + string.Format("{0} parameter checked", this.parCheckCnt)
                        + Environment.NewLine, "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.progressBar.Visible = false;
                    this.stmState = StmState.Idle;
                    break;
                default:
                    this.stmState = StmState.Idle;
                    break;
            }
            this.MuteWriteTimer = false;
        }

        private void ClearStatus()
        {
            for (int ii = 0; ii < this.ParameterTable.Rows.Count; ii++)
            {
                this.ParameterTable.Rows[ii]["Status"] = "";
            }
        }

        /// <summary>
        /// Searches from parWrIdx for the first row that is Checked, has an address (so no header),
        /// has an empty Status and is writable. Rows passed over keep their index behind parWrIdx.
        /// The found row is skipped as "==" when its file and device texts are equal. Otherwise it
        /// is sent and marked Busy. A send error becomes its status text. Each outcome fills
        /// Status, so the next call moves past the row.
        /// </summary>
        private StmState WriteNextParameter()
        {
            StmState stmret = StmState.End;
            string parAddress = "";
            string valueFile = "";
            string valueDevice = "";
            string Status = "";
            bool selected = false;

            while (this.parWrIdx < this.ParameterTable.Rows.Count)
            {
                CheckState rowSelection = (CheckState)this.ParameterTable.Rows[this.parWrIdx]["Write"];
                parAddress = (string)this.ParameterTable.Rows[this.parWrIdx]["Address"];
                valueFile = (string)this.ParameterTable.Rows[this.parWrIdx]["File Value"];
                valueDevice = (string)this.ParameterTable.Rows[this.parWrIdx]["Device Value"];
                Status = (string)this.ParameterTable.Rows[this.parWrIdx]["Status"];

                this.progressBar.Value = this.parWrIdx;

                if (rowSelection == CheckState.Checked && parAddress != "" && Status == ""
                    && Form_UserSetting.UserLevelWritePermission((UInt16)this.ParameterTable.Rows[this.parWrIdx]["Permissions"]))
                {
                    selected = true;
                    break;
                }
                this.parWrIdx++;
            }

            if (selected == true)
            {
                this.ScrollTable(this.parWrIdx);

                if (string.Compare(valueFile, valueDevice) == 0)
                {
                    Log.Debug("WriteNextParameter::{0} skip", parAddress);
                    this.ParaDataGridView.Rows[this.parWrIdx].Cells["Status"].Style = this.OKcellStyle;
                    this.ParameterTable.Rows[this.parWrIdx]["Status"] = "==";
                    this.parCheckCnt++;
                    stmret = StmState.NextParam;
                }
                else
                {
                    Log.Debug("WriteNextParameter::{0} ", parAddress);
                    Status = this.WriteParameter(parAddress, valueFile);
                    // "OK" here only means the request went to SendWriteParaValue; confirmation
                    // comes later through ReceiveParameter.
                    if (Status == "OK")
                    {
                        this.ParaDataGridView.Rows[this.parWrIdx].Cells["Status"].Style = this.OKcellStyle;
                        this.ParameterTable.Rows[this.parWrIdx]["Status"] = "Busy";
                        this.parWriteCnt++;
                        stmret = StmState.WaitResponse;
                    }
                    else
                    {
                        this.ParaDataGridView.Rows[this.parWrIdx].Cells["Status"].Style = this.ErrorCellStyle;
                        this.ParameterTable.Rows[this.parWrIdx]["Status"] = Status;
                        stmret = StmState.NextParam;
                    }
                }
            }
            else
            {
                Log.Debug("WriteNextParameter::End");
                stmret = StmState.End;
            }

            return stmret;
        }

        /// <summary>
        /// Scrolls so the target row, plus two rows below it, fits at the bottom of the view.
        /// Example: 100 rows, 20 shown, index 50 gives Position 52 and first row 32, so rows 32 to
        /// 51 are visible. Targets within the first screen scroll to the top.
        /// </summary>
        private void ScrollTable(int Position)
        {
            Position += 2;  // for a better visibility
            if (Position > this.ParaDataGridView.RowCount)
            {
                Position = this.ParaDataGridView.RowCount;
            }

            if (Position > this.ParaDataGridView.DisplayedRowCount(false))
            {
                this.ParaDataGridView.FirstDisplayedScrollingRowIndex = Position - this.ParaDataGridView.DisplayedRowCount(false);
            }
            else
            {
                this.ParaDataGridView.FirstDisplayedScrollingRowIndex = 0;
            }
        }

        /// <summary>
        /// Turns the row's "MMMM/AAAA" address back into the importList key, mod*1000+adr, and
        /// sends the file's mod, address and raw digits. Any parse failure, such as a missing part,
        /// non-digits or overflow, and any unknown key give "Parameter Address Error". The return
        /// value becomes the row status in WriteNextParameter.
        /// </summary>
        private string WriteParameter(string AddressString, string ValueString)
        {
            var retval = "";

            this.pd32WritePar = null;
            try
            {
                string[] parAddress = AddressString.Split('/');
                var intAddress = (Convert.ToUInt16(parAddress[0], 10) * 1000) + Convert.ToUInt16(parAddress[1], 10);
                if (this.importList.ContainsKey(intAddress))
                {
                    this.pd32WritePar = this.importList[intAddress];
                }
                else
                {
                    return "Parameter Address Error";
                }
            }
            catch
            {
                return "Parameter Address Error";
            }

            if (this.pd32WritePar != null)
            {
                retval = "OK";

                switch (this.pd32WritePar.devDataType)
                {
                    case DType.GroupHeadline:
                        break;
                    // These four types are sent as raw digits; any other type returns "Error
                    // Datatype" without sending.
                    case DType.U32:
                    case DType.I32:
                    case DType.F32:
                    case DType.Enum:
                        this.p32Ifc.SendWriteParaValue(this.deviceComPort, this.deviceAddress,
                                                (UInt16)this.pd32WritePar.impParMod,
                                                (UInt16)this.pd32WritePar.impParAdr,
                                                (UInt32)this.pd32WritePar.impParDigits);
                        break;
                    default:
                        retval = "Error Datatype";
                        break;
                }
            }
            else
            {
                retval = "Address Error";
            }
            return retval;
        }

        /// <summary>
        /// Adds up the widths of visible columns, which the AllCells auto-size mode fits to their
        /// contents. It sets the grid 20 pixels wider than that sum and returns the sum, to which
        /// LoadData adds 40 for the form.
        /// </summary>
        private int getGridWidth()
        {
            int wdth = 1;
            for (int ii = 0; ii < this.ParaDataGridView.Columns.Count; ii++)
            {
                if (this.ParaDataGridView.Columns[ii].Visible == true)
                {
                    wdth += this.ParaDataGridView.Columns[ii].Width;
                }
            }
            this.ParaDataGridView.Width = wdth + 20;
            Log.Debug("GridWidth:{0}", this.ParaDataGridView.Width);
            return wdth;
        }

        /// <summary>
        /// Registered with ComManager in the constructor. It only queues each message; decoding
        /// happens when WaitResponse polls.
        /// </summary>
        public void ParameterSetImportRxHandler(string comPort, MsgData msgData)
        {
            Log.Debug(comPort + ":ParameterSetImportRxHandler[{0}]", msgData.talmero.frameLength);
            this.rxMsg.Enqueue(msgData);
        }

        /// <summary>
        /// Matches the Func&lt;string, MsgData&gt; that ReceiveParameter expects. The port argument
        /// is not used, since the queue holds only this form's messages.
        /// </summary>
        private MsgData GetRxMsg(string comPort)
        {
            return GetRxMsg();
        }

        /// <summary>
        /// Returns the oldest queued message, or null when the queue is empty.
        /// </summary>
        private MsgData GetRxMsg()
        {
            if (this.rxMsg.Count > 0)
            {
                return this.rxMsg.Dequeue();
            }
            return null;
        }

        /// <summary>
        /// Releases the port with a delegate equal to the one registered in the constructor, then
        /// drops any replies still queued.
        /// </summary>
        private void Form_ParameterSetImport_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.ComMgr.ReleasePort(this.deviceComPort, new Action<string, MsgData>(this.ParameterSetImportRxHandler));
            this.rxMsg.Clear();
            Log.Information("Form_ParameterSetImport_P32:Close");
        }

    }
}
