/*
 * Lets the user pick a parameter file, matches its entries by address against the device's
 * parameter list, shows the result in a grid of checkboxes, and writes the selected entries to the
 * device one at a time. The constructor connects the serial port with ParameterSetImportRxHandler,
 * which queues incoming frames that GetRxMsg later hands to the protocol parser. Showing the form
 * opens the file dialog; LoadData then builds importList from device and file data and fills
 * ParameterTable, whose row order matches the grid's. The Write button starts WriteTimer, whose
 * Tick drives the StmState machine from Start through NextParam and WaitResponse to End. The port
 * is held until FormClosed releases it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Serilog;

namespace CYBERA
{
    public partial class Form_ParameterSetImport_PD16 : Form
    {
		/// <summary>
		/// Compared with the device name stored in the loaded file; a mismatch stops LoadData
		/// before any rows are built.
		/// </summary>
		private string deviceName;
        /// <summary>
        /// Protocol object used to send write requests and to parse the replies during the write
        /// run.
        /// </summary>
        private PD16Protocol Interface;
        private string deviceComPort;
        /// <summary>
        /// Bus address sent with every write request.
        /// </summary>
        private byte deviceAddress;
        /// <summary>
        /// Full path of the chosen file, shown as the tooltip of the file label, which itself shows
        /// only the file name.
        /// </summary>
        private string selectedFile;
        private List<String> EnumStrings = new List<String>();
        /// <summary>
        /// Device-side parameter list; LoadData walks it in order and stops at the first null
        /// entry.
        /// </summary>
        private Parameter[] ParameterArray;
        private int ParameterCount;
        /// <summary>
        /// Row index in ParameterTable of the parameter being processed, shared by
        /// WriteNextParameter and the WaitResponse branch of WriteTimer_Tick.
        /// </summary>
        private int parWrIdx;
        private Settings settings = Settings.Instance;
        private Devices devices;
        private DataTable ParameterTable = new DataTable();
		/// <summary>
		/// Access-rights word given to entries that may be written; it is checked through
		/// Form_UserSetting.UserLevelWritePermission like any other rights value.
		/// </summary>
		private const UInt16 WRITE_PERMISSIONS = 0xAAAA;
        private PD16APF apfData;
        /// <summary>
        /// Supplies the 32-bit flag per address and converts the file's raw digits into the display
        /// string.
        /// </summary>
        private PD16AKF akfData;
        /// <summary>
        /// ParameterTable columns in the order the constructor adds them; the object arrays in
        /// LoadData fill rows by position, so this order must not change.
        /// </summary>
        private const string COL_WRITE = "Write";
        private const string COL_ADDRESS = "Address";
        private const string COL_NAME = "Name";
        private const string COL_FILE_VALUE = "File Value";
        private const string COL_DEVICE_VALUE = "Device Value";
        private const string COL_GROUP = "Group";
        private const string COL_STATUS = "Status";
        private const string COL_PERM = "Permissions";
        private const string COL_DEF_IMPORT = "DefImport";
        private const string COL_COMP_STATE = "CompState";
        private const string COL_GRP_HEADER = "GrpHeader";
        private const string COL_DIFF_DIGITS = "DiffDigits";
        /// <summary>
        /// Merge of device and file entries, keyed by the device ParIdx for device entries and by
        /// address for file-only entries; the sorted key order becomes the grid's row order.
        /// </summary>
        private SortedList<int, ParameterImport_PD16> importList = new SortedList<int, ParameterImport_PD16>();
        DataGridViewCellStyle ErrorCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle WarnCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle OKcellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle DiffDataCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle GroupHeaderStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle CheckBoxLocked = new DataGridViewCellStyle();
        ToolTip mpsToolTip = new ToolTip();
        private ComManager ComMgr = ComManager.Instance;
        /// <summary>
        /// Re-entrancy guard: while a Tick is running, any further Tick (for example one raised
        /// while a dialog pumps messages) returns at once.
        /// </summary>
        private bool MuteWriteTimer = false;
        /// <summary>
        /// 1 lets the user toggle checkboxes; 0 locks them and hides Select All/None. LoadData sets
        /// 0 below production user level.
        /// </summary>
        private int parameterSelectionMode;
        /// <summary>
        /// Set once a write run starts; Close then returns DialogResult.OK to the caller.
        /// </summary>
        private bool deviceWritten = false;
        /// <summary>
        /// Frames received from ComManager wait here until the parser pulls them through GetRxMsg.
        /// </summary>
        private Queue<MsgData> rxMsg = new Queue<MsgData>();
        private int parWriteCnt = 0;
        private int parCheckCnt = 0;
        /// <summary>
        /// Holds the last sent request so a retry or the second half of a 32-bit write can be sent
        /// again with the same address and value.
        /// </summary>
        private PD16Data pd16Write = new PD16Data();
        PD16Data pd16Response = null;
        /// <summary>
        /// Steps of the write run driven by WriteTimer_Tick.
        /// </summary>
        private enum StmState : int
        {
            Idle = 0,
            Start,
            NextParam,
            WaitResponse,
            End
        };
        private StmState stmState = StmState.Idle;
        /// <summary>
        /// Milliseconds since the last send, grown by the timer interval on every Tick and reset
        /// whenever a request goes out.
        /// </summary>
        private int stmTimeTick = 0;


        /// <summary>
        /// ParamArray is taken by ref but only the array reference is stored. The port is connected
        /// here, before a file is chosen, and stays connected until FormClosed.
        /// </summary>
        public Form_ParameterSetImport_PD16(string device, PD16Protocol MainInterface, string comPort, byte ModAddress, ref Parameter[] ParamArray, int ParamCount, PD16AKF akf)
        {
            InitializeComponent();
            lblParameterFile.Text = "";
            devices = Devices.Instance;
            deviceName = device;
            Interface = MainInterface;
            deviceComPort = comPort;
            deviceAddress = ModAddress;
            ParameterArray = ParamArray;
            ParameterCount = ParamCount;
            akfData = akf;

            // Default until LoadData picks the mode from the current user level.
            parameterSelectionMode = 1;

            // The protocol type for the connection is looked up from the device registry by port
            // and address.
            ComMgr.ConnectPort(deviceComPort, devices.GetDeviceInfo(deviceComPort, deviceAddress).protocolType, ParameterSetImportRxHandler, 0);
            Log.Information(string.Format("Form_ParameterSetImport_PD16:Open:{0},{1}", deviceComPort, deviceAddress));

            // Optimize the cell style
            ErrorCellStyle.BackColor = Color.Red;
            ErrorCellStyle.ForeColor = Color.White;
            WarnCellStyle.BackColor = Color.Orange;
            WarnCellStyle.ForeColor = Color.White;
            OKcellStyle.BackColor = Color.Green;
            OKcellStyle.ForeColor = Color.White;
            DiffDataCellStyle.BackColor = Color.Orange;
            DiffDataCellStyle.ForeColor = Color.White;
            GroupHeaderStyle.Font = new Font("Microsoft Sans Serif", 9, FontStyle.Bold);
            CheckBoxLocked.BackColor = Color.Silver;
            CheckBoxLocked.ForeColor = Color.Silver;
            CheckBoxLocked.SelectionBackColor = Color.Silver;
            CheckBoxLocked.SelectionForeColor = Color.Silver;

            // Prepare datagrid
            ParameterTable.Columns.Add(COL_WRITE, typeof(System.Windows.Forms.CheckState));
            ParameterTable.Columns.Add(COL_ADDRESS, typeof(string));
            ParameterTable.Columns.Add(COL_NAME, typeof(string));
            ParameterTable.Columns.Add(COL_FILE_VALUE, typeof(string));
            ParameterTable.Columns.Add(COL_DEVICE_VALUE, typeof(string));
            ParameterTable.Columns.Add(COL_GROUP, typeof(string));
            ParameterTable.Columns.Add(COL_STATUS, typeof(string));
            ParameterTable.Columns.Add(COL_PERM, typeof(UInt16));
            ParameterTable.Columns.Add(COL_DEF_IMPORT, typeof(bool));
            ParameterTable.Columns.Add(COL_COMP_STATE, typeof(ParImpCompare));
            ParameterTable.Columns.Add(COL_GRP_HEADER, typeof(bool));
            ParameterTable.Columns.Add(COL_DIFF_DIGITS, typeof(bool));
            // Every column is read-only; the Write checkbox changes only through
            // ParaDataGridView_CellMouseUp and the selection buttons.
            ParaDataGridView.AllowUserToAddRows = false;
            ParaDataGridView.DataSource = ParameterTable;
            ParaDataGridView.Columns[COL_WRITE].ReadOnly = true;
            ParaDataGridView.Columns[COL_ADDRESS].ReadOnly = true;
            ParaDataGridView.Columns[COL_NAME].ReadOnly = true;
            ParaDataGridView.Columns[COL_FILE_VALUE].ReadOnly = true;
            ParaDataGridView.Columns[COL_DEVICE_VALUE].ReadOnly = true;
            ParaDataGridView.Columns[COL_GROUP].ReadOnly = true;
            ParaDataGridView.Columns[COL_STATUS].ReadOnly = true;
            ParaDataGridView.Columns[COL_PERM].ReadOnly = true;
            ParaDataGridView.Columns[COL_DEF_IMPORT].ReadOnly = true;
            ParaDataGridView.Columns[COL_COMP_STATE].ReadOnly = true;
            ParaDataGridView.Columns[COL_GRP_HEADER].ReadOnly = true;
            ParaDataGridView.Columns[COL_DIFF_DIGITS].ReadOnly = true;
            // Hidden bookkeeping columns that the selection and write code still read per row.
            ParaDataGridView.Columns[COL_GROUP].Visible = false;
            ParaDataGridView.Columns[COL_PERM].Visible = false;
            ParaDataGridView.Columns[COL_DEF_IMPORT].Visible = false;
            ParaDataGridView.Columns[COL_COMP_STATE].Visible = false;
            ParaDataGridView.Columns[COL_GRP_HEADER].Visible = false;
            ParaDataGridView.Columns[COL_DIFF_DIGITS].Visible = false;
            ParaDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            ParaDataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            ParaDataGridView.RowHeadersVisible = false;
            ParaDataGridView.MouseHover += ParamTable_MouseHover;
            // Selection colours equal the normal ones, so the selected row looks like any other
            // row.
            ParaDataGridView.DefaultCellStyle.SelectionBackColor = ParaDataGridView.DefaultCellStyle.BackColor;
            ParaDataGridView.DefaultCellStyle.SelectionForeColor = ParaDataGridView.DefaultCellStyle.ForeColor;

            // Selection buttons stay hidden and Write stays disabled until LoadData has built a
            // non-empty table.
            buttonDeselectAll.Visible = false;
            buttonSelectAll.Visible = false;
            buttonSelectDefault.Visible = false;
            buttonWriteToDevice.Enabled = false;
            mpsToolTip.AutomaticDelay = 0;
            mpsToolTip.AutoPopDelay = 10000;
            mpsToolTip.InitialDelay = 0;
            mpsToolTip.ReshowDelay = 0;
            mpsToolTip.ShowAlways = true;
        }

        /// <summary>
        /// select the parameterfile to download
        /// </summary>
        private void button_SelectParameterFile_Click(object sender, EventArgs e)
        {
            Log.Information("button_SelectParameterFile_Click");
            LoadParameterSet();
        }

        /// <summary>
        /// Select all parameter to import
        /// </summary>
        private void ButtonSelectAll_Click(object sender, EventArgs e)
        {
            Log.Information("ButtonSelectAll_Click");
            SelectAll();
        }

        /// <summary>
        /// Checks every item row the user may write and that was matched in both sources, then
        /// recomputes every group header. DoEvents lets the wait cursor appear before the loop
        /// runs.
        /// </summary>
        private void SelectAll()
        {
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();

            foreach (DataRow row in ParameterTable.Rows)
            {
                // Group header rows are skipped here; they get their state from
                // UpdateGroupHeadline afterwards.
                if (Form_UserSetting.UserLevelWritePermission((UInt16)row[COL_PERM]) && ((ParImpCompare)row[COL_COMP_STATE] == ParImpCompare.OK) && ((bool)row[COL_GRP_HEADER] == false))
                {
                    row[COL_WRITE] = CheckState.Checked;
                }
            }
            // Headers are updated in a second pass so they reflect the final state of all items in
            // their group.
            foreach (DataRow row in ParameterTable.Rows)
            {
                if ((bool)row[COL_GRP_HEADER])
                {
                    UpdateGroupHeadline((string)row[COL_GROUP]);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Deselect all parameter to import
        /// </summary>
        private void ButtonDeselectAll_Click(object sender, EventArgs e)
        {
            Log.Information("ButtonDeselectAll_Click");

            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();

            // Same filter as SelectAll, so locked or unmatched rows keep their state.
            foreach (DataRow row in ParameterTable.Rows)
            {
                if (Form_UserSetting.UserLevelWritePermission((UInt16)row[COL_PERM]) && ((ParImpCompare)row[COL_COMP_STATE] == ParImpCompare.OK) && ((bool)row[COL_GRP_HEADER] == false))
                {
                    row[COL_WRITE] = CheckState.Unchecked;
                }
            }
            foreach (DataRow row in ParameterTable.Rows)
            {
                if ((bool)row[COL_GRP_HEADER])
                {
                    UpdateGroupHeadline((string)row[COL_GROUP]);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Select the default parameter
        /// </summary>
        private void buttonSelectDefault_Click(object sender, EventArgs e)
        {
            Log.Information("buttonSelectDefault_Click");

            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();

            foreach (DataRow row in ParameterTable.Rows)
            {
                if (Form_UserSetting.UserLevelWritePermission((UInt16)row[COL_PERM]) && ((ParImpCompare)row[COL_COMP_STATE] == ParImpCompare.OK) && ((bool)row[COL_GRP_HEADER] == false))
                {
                    // Applies the DefImport flag that LoadData set for rows imported by default.
                    row[COL_WRITE] = (bool)row[COL_DEF_IMPORT] ? CheckState.Checked : CheckState.Unchecked;
                }
            }
            foreach (DataRow row in ParameterTable.Rows)
            {
                if ((bool)row[COL_GRP_HEADER])
                {
                    UpdateGroupHeadline((string)row[COL_GROUP]);
                }
            }
            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Close the window
        /// </summary>
        private void ButtonClose_Click(object sender, EventArgs e)
        {
            if (deviceWritten)
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            Close();
        }

        /// <summary>
        /// Moves focus to the grid whenever the pointer rests over it.
        /// </summary>
        private void ParamTable_MouseHover(object sender, EventArgs e)
        {
            DataGridView grd = (DataGridView)sender;
            grd.Focus();
        }

        /// <summary>
        /// Toggles the Write checkbox of a clicked row; a click on a group header sets every
        /// eligible item in that group to the header's new state.
        /// </summary>
        private void ParaDataGridView_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A click on the column header row arrives with a negative row index.
            if (e.RowIndex < 0)
            {
                return;
            }
            // The grid row is mapped to its DataRow through DataBoundItem, so the handler edits
            // the table behind the grid.
            DataRow gridRow = ((DataRowView)ParaDataGridView.Rows[e.RowIndex].DataBoundItem).Row;
            CheckState value = (CheckState)gridRow[COL_WRITE];
            string group = (string)gridRow[COL_GROUP];
            string address = (string)gridRow[COL_ADDRESS];
            UInt16 perm = (UInt16)gridRow[COL_PERM];
            bool grpHeader = (bool)gridRow[COL_GRP_HEADER];
            ParImpCompare compState = (ParImpCompare)gridRow[COL_COMP_STATE];
            Log.Debug("CellContentClick {0}", e.ColumnIndex);
            // Column 0 is the Write column, the first one added to ParameterTable.
            if (e.ColumnIndex == 0) //actual check cell
            {
                if (parameterSelectionMode == 1)        //Checkbox only in unlocked mode
                {
                    // Header rows toggle regardless of their own rights; item rows need write
                    // permission and an OK compare state.
                    if ((Form_UserSetting.UserLevelWritePermission(perm) && (compState == ParImpCompare.OK)) | grpHeader)
                    {
                        // Checked and Indeterminate both become Unchecked, and Unchecked becomes
                        // Checked; so a partly selected group header turns fully off on its first
                        // click.
                        value = (value != CheckState.Unchecked) ? CheckState.Unchecked : CheckState.Checked;
                        gridRow[COL_WRITE] = value;
                        if (grpHeader)
                        {
                            // The header's own row also matches its group name and may be set
                            // again here, which leaves it unchanged.
                            foreach (DataRow row in ParameterTable.Rows)
                            {
                                if (((string)row[COL_GROUP] == group) && Form_UserSetting.UserLevelWritePermission((UInt16)row[COL_PERM]) && ((ParImpCompare)row[COL_COMP_STATE] == ParImpCompare.OK))
                                {
                                    row[COL_WRITE] = value;
                                }
                            }
                        }

                        // Recomputed even after a header click, so the header shows Indeterminate
                        // if some items in the group stayed locked.
                        UpdateGroupHeadline(group);
                    }
                }
            }
        }

        /// <summary>
        /// Counts the group's item rows and the checked ones the user may write, then sets the
        /// first header row of that group. Example: 4 items with 3 checked gives Indeterminate; 4
        /// of 4 gives Checked; a group with no item rows gives Checked because 0 &gt;= 0. A locked,
        /// unchecked item keeps its header from ever reaching Checked.
        /// </summary>
        private void UpdateGroupHeadline(string Group)
        {
            int grpItems = 0;
            int grpChecked = 0;

            foreach (DataRow row in ParameterTable.Rows)
            {
                if (((string)row[COL_GROUP] == Group) && ((bool)row[COL_GRP_HEADER] == false))
                {
                    grpItems++;
                    if (Form_UserSetting.UserLevelWritePermission((UInt16)row[COL_PERM]) && (CheckState)row[COL_WRITE] == CheckState.Checked)
                    {
                        grpChecked++;
                    }
                }
            }

            foreach (DataRow row in ParameterTable.Rows)
            {
                if (((string)row[COL_GROUP] == Group) && ((bool)row[COL_GRP_HEADER] == true))
                {
                    if (grpChecked >= grpItems)
                    {
                        row[COL_WRITE] = CheckState.Checked;
                    }
                    else if (grpChecked > 0)
                    {
                        row[COL_WRITE] = CheckState.Indeterminate;
                    }
                    else
                    {
                        row[COL_WRITE] = CheckState.Unchecked;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The file dialog opens as soon as the form is first shown.
        /// </summary>
        private void Form_LoadParameterSet_Shown(object sender, EventArgs e)
        {
            LoadParameterSet();
        }
        /// <summary>
        /// Cancelling the dialog leaves the current table as it is.
        /// </summary>
        private void LoadParameterSet()
        {
            DialogResult = System.Windows.Forms.DialogResult.None;

            OpenFileDialog loadDialog = new OpenFileDialog();

            loadDialog.Filter = "Parameter File|*.apf";
            loadDialog.Title = "Import Parameter File";

            loadDialog.InitialDirectory = settings.ParameterPath;
            if (loadDialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen folder is stored in the settings as the starting folder for the next
                // dialog.
                settings.ParameterPath = Path.GetDirectoryName(loadDialog.FileName);
                selectedFile = loadDialog.FileName;
                lblParameterFile.Text = Path.GetFileName(selectedFile);

                Log.Debug("Load: " + selectedFile);
                apfData = new PD16APF(loadDialog.FileName);
                string errString;
                // On success apfData holds the device name and the parameter entries; on failure
                // the error is shown and the whole form closes.
                if (apfData.Open(out errString))
                {
                    Log.Debug(errString);
                    LoadData();
                }
                else
                {
                    Log.Debug("ERROR: "+errString);
                    TalmeroMessageBox.Show("Import Error\n\n" + errString, "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Close();
                }
            }
        }

        /// <summary>
        /// Builds the grid in three passes: collect the device's saved parameters into importList,
        /// merge the file's entries into them by address, then add one table row per importList
        /// entry with styles and status text.
        /// </summary>
        private void LoadData()
        {
            string groupHeadline = null;
            string permission = "";
            ParameterImport_PD16 importEntry = new ParameterImport_PD16();
            buttonDeselectAll.Visible = false;
            buttonSelectAll.Visible = false;
            buttonSelectDefault.Visible = false;
            buttonWriteToDevice.Enabled = false;
            // On a device mismatch the method returns before the table is cleared, so earlier rows
            // stay visible while the selection buttons are hidden and Write is disabled.
            if (apfData.device != deviceName)
            {
                TalmeroMessageBox.Show("Parameterset does not match the device", "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (settings.UserLevel < USERLEVEL_E.UL_PRODUCTION)
            {
                parameterSelectionMode = 0;
            }
            else
            {
                parameterSelectionMode = 1;
            }

            mpsToolTip.SetToolTip(lblParameterFile, selectedFile);
            ParameterTable.Rows.Clear();
            importList.Clear();

            // The loop ends at the first null entry, so entries after a gap are ignored.
            foreach (Parameter par in ParameterArray)
            {
                if (par == null)
                {
                    break;
                }
                //build ImportStructure
                if (par.parData.DataType == DType.GroupHeadline)
                {
                    importEntry = new ParameterImport_PD16();    // the previous entry is in importList already
                    importEntry.devGrpHeader = true;
                    importEntry.devParIdx = par.parData.ParIdx;
                    importEntry.devParAdr = par.parData.ParAddr;
                    importEntry.devParName = par.parData.Name;
                    importEntry.devDataType = DType.GroupHeadline;
                    importEntry.devAccessRights = par.parData.AccessRights;
                    importEntry.parImpCompState = ParImpCompare.OK;
                    importEntry.impDefaultImport = false;
                    groupHeadline = par.parData.Name;
                }
                else if ((par.parData.ParAddr <= 3) || ((par.parPD16_32.akfFlags & PD16AKF.AKF_FLAG.SAVE) != 0))
                {
                    if (groupHeadline != null)
                    {
                        // A copy of the pending header is stored; a duplicate key is only logged,
                        // and the header is dropped.
                        ParameterImport_PD16 imp = new ParameterImport_PD16()
                        {
                            devGrpHeader = importEntry.devGrpHeader,
                            devParIdx = importEntry.devParIdx,
                            devParAdr = importEntry.devParAdr,
                            devParName = importEntry.devParName,
                            devDataType = importEntry.devDataType,
                            devAccessRights = importEntry.devAccessRights,
                            parImpCompState = importEntry.parImpCompState
                        };
                        try
                        {
                            importList.Add(imp.devParIdx, imp);
                        }
                        catch (System.Exception Ex)
                        {
                            Log.Error("Import-Error:" + Ex.Message);
                        }
                        groupHeadline = null;
                    }

                    importEntry = new ParameterImport_PD16()
                    {
                        devGrpHeader = false,
                        devParAdr = par.parData.ParAddr,
                        devParIdx = par.grpSelectionIdx,
                        devParName = par.parData.Name,
                        devDataType = par.parData.DataType,
                        devDefaultImport = (par.parPD16_32.akfFlags & PD16AKF.AKF_FLAG.SAVE) != 0,
                        devEnums = par.parPD16_32.pd16Enums,
                        devParDigits = (int)par.parPD16_32.digits,
                        parImpCompState = ParImpCompare.ONLY_DEVICE
                    };
                    // Addresses 1 to 3 start without access rights, so they stay locked unless the
                    // file grants them in the merge below.
                    switch (importEntry.devParAdr)
                    {
                        case 1:
                        case 2:
                        case 3:
                            importEntry.devDefaultImport = false;       //revision no
                            importEntry.devAccessRights = 0;
                            break;
                        default:
                            importEntry.devAccessRights = WRITE_PERMISSIONS;
                            break;
                    }
                    importEntry.devParValue = par.parData.ValueString;
                    importList.Add(par.parData.ParIdx, importEntry);
                }
            }

            // Each file entry maps an address to its raw digit value and a count used for
            // addresses 1 to 3.
            foreach (KeyValuePair<int, PD16APF.ApfParamEntry> entry in apfData.apfParSet)
            {
                ParameterImport_PD16 imp = new ParameterImport_PD16()
                {
                    impGrpHeader = false,
                    impParAdr = entry.Key,
                    impParDigits = entry.Value.value
                };
                // Addresses 1 to 3 become writable only when the file's count is above 1 and are
                // never imported by default; every other address is writable and imported by
                // default.
                switch (imp.impParAdr)
                {
                    case 1:
                    case 2:
                    case 3:
                        if (entry.Value.cnt > 1)
                        {
                            imp.impAccessRights = WRITE_PERMISSIONS;
                        }
                        break;
                    default:
                        imp.impAccessRights = WRITE_PERMISSIONS;
                        imp.impDefaultImport = true;
                        break;
                }
                bool found = false;
                // Every device entry with the matching address is updated, not only the first one.
                for (int i = 0; i < importList.Count; i++)
                {
                    ParameterImport_PD16 imp2 = importList.Values[i];
                    if (imp2.devParAdr == imp.impParAdr)
                    {
                        imp2.impGrpHeader = imp.impGrpHeader;
                        imp2.impParAdr = imp.impParAdr;
                        imp2.impParDigits = imp.impParDigits;
                        // The AKF 32-bit flag of the address selects the protocol mode later used
                        // for the write.
                        imp2.pd16Mode = akfData.GetProperties(imp.impParAdr, PD16AKF.AKF_FLAG.BIT32) ? PD16Protocol.PD16.MODE_32BIT : PD16Protocol.PD16.MODE_16BIT;
                        imp2.impDataType = imp2.devDataType;
                        imp2.impAccessRights = imp.impAccessRights;
                        Double value;
                        // Converts the file's digits into the display string for the File Value
                        // column; the numeric value is not used.
                        akfData.Digits2Value(imp2.impParAdr, (uint)imp2.impParDigits, out value, out imp2.impParValue);
                        switch (imp.impParAdr)
                        {
                            case 1:
                            case 2:
                            case 3:
                                // Copying the file's rights to the device side is what unlocks
                                // these addresses for writing.
                                imp2.devAccessRights = imp2.impAccessRights;      //allow writing the revision number
                                break;
                        }

                        // Only an entry still marked as device-only becomes OK; an entry with
                        // another state keeps it.
                        if (imp2.parImpCompState == ParImpCompare.ONLY_DEVICE)
                        {
                            imp2.parImpCompState = ParImpCompare.OK;
                        }
                        found = true;
                    }
                }
                // File entries without a device match are added under their address, unless a
                // device entry already uses that number as its key, in which case they are
                // dropped.
                if (!found)
                {
                    Log.Debug("add imp data:{0}",imp.impParAdr.ToString("X04"));
                    if (!importList.ContainsKey(entry.Key))
                    {
                        imp.parImpCompState = ParImpCompare.ONLY_IMPORT;
                        importList.Add(entry.Key, imp);
                    }
                }
            }

            // Item rows before the first header belong to the empty group name.
            groupHeadline = "";
            foreach (KeyValuePair<int, ParameterImport_PD16> pair in importList)
            {
                if (pair.Value.devDataType == DType.GroupHeadline)
                {
                    // Closes the previous group by updating its header before the next group
                    // starts; the first call uses the empty group, which has no header row and
                    // changes nothing.
                    UpdateGroupHeadline(groupHeadline);
                    groupHeadline = pair.Value.devParName;
                    // The eleven values fill the columns in order, so the empty permission string
                    // lands in Status and the last value in GrpHeader; DiffDigits is left out and
                    // set on the next lines.
                    ParameterTable.Rows.Add(new object[] {CheckState.Checked,//write
                                                    String.Empty,//address
                                                    groupHeadline,//name
                                                    String.Empty,//File Value
                                                    String.Empty,//Device Value
                                                    groupHeadline,//groupname
                                                    permission,
                                                    pair.Value.devAccessRights,
                                                    pair.Value.impDefaultImport,
                                                    pair.Value.parImpCompState,
                                                    true});
                    // The last table row is styled through the grid row at the same index, which
                    // relies on the grid showing the rows unsorted.
                    ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_NAME].Style = GroupHeaderStyle;
                    // DiffDigits is set explicitly so the later bool casts in WriteNextParameter
                    // do not meet an empty cell.
                    ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_DIFF_DIGITS].Value = false;

                    if (parameterSelectionMode == 0)
                    {
                        ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_WRITE].Style = CheckBoxLocked;
                    }
                }
                else
                {
                    string name;
                    if (pair.Value.parImpCompState == ParImpCompare.ONLY_IMPORT)
                    {
                        name = pair.Value.impParName;
                    }
                    else
                    {
                        name = pair.Value.devParName;
                    }
                    ParameterTable.Rows.Add(new object[] {pair.Value.impDefaultImport,//write
                                                    pair.Value.devParAdr.ToString("D04"),//address
                                                    name,
                                                    pair.Value.impParValue,//File Value
                                                    pair.Value.devParValue,//Device Value
                                                    groupHeadline,//groupname
                                                    permission,
                                                    pair.Value.devAccessRights,
                                                    pair.Value.impDefaultImport,
                                                    pair.Value.parImpCompState,
                                                    false});
                    ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_DIFF_DIGITS].Value = false;

                    //lock the checkbox for protected parameters
                    if ((Form_UserSetting.UserLevelWritePermission(pair.Value.devAccessRights) == false) || (parameterSelectionMode == 0))
                    {
                        ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_WRITE].Style = CheckBoxLocked;
                    }
                    // Unmatched rows are unchecked and greyed out, and their Status says why.
                    // ClearStatus blanks that text when writing starts, so the unchecked state and
                    // the compare-state filters keep them from being written.
                    if (pair.Value.parImpCompState != ParImpCompare.OK)
                    {
                        ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_WRITE].Value = CheckState.Unchecked;
                        ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_WRITE].Style = CheckBoxLocked;
                        ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_STATUS].Style = WarnCellStyle;
                        switch (pair.Value.parImpCompState)
                        {
                            case ParImpCompare.ONLY_DEVICE:
                                ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_STATUS].Value = "only on device";
                                break;
                            case ParImpCompare.ONLY_IMPORT:
                                ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_STATUS].Value = "not on device";
                                break;
                            case ParImpCompare.DATATYPE_ERR:
                                ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_STATUS].Value = "datatype error";
                                break;
                            case ParImpCompare.SN_MISMATCH:
                                ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_STATUS].Style = ErrorCellStyle;
                                ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_STATUS].Value = "SN mismatch";
                                break;
                        }
                    }
                    else
                    {
                        // Rows imported by default and writable by the user start checked and are
                        // marked for Select Default.
                        if (pair.Value.impDefaultImport && Form_UserSetting.UserLevelWritePermission(pair.Value.devAccessRights))
                        {
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_DEF_IMPORT].Value = true;
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_WRITE].Value = CheckState.Checked;
                        }
                        // Only rows flagged here are sent to the device; checked rows whose file
                        // digits equal the device digits are just counted as checked.
                        if (!Object.Equals(pair.Value.impParDigits, pair.Value.devParDigits))
                        {
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_DIFF_DIGITS].Value = true;
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_FILE_VALUE].Style = DiffDataCellStyle;
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_DEVICE_VALUE].Style = DiffDataCellStyle;
                        }
                    }
                }
            }
            // Closes the last group, which the loop above never reaches.
            UpdateGroupHeadline(groupHeadline);
            // SelectAll then checks every writable matched row, so after loading the selection no
            // longer follows the default-import flags.
            SelectAll();
            // The form is widened to fit the visible columns plus a margin.
            int width = getGridWidth();
            ClientSize = new Size(width + 40, ClientSize.Height);
            // Select Default is not made visible here, so only Select All and Select None appear
            // in unlocked mode.
            if (ParameterTable.Rows.Count > 0)
            {
                buttonDeselectAll.Visible = (parameterSelectionMode == 1);
                buttonSelectAll.Visible = (parameterSelectionMode == 1);
                buttonWriteToDevice.Enabled = true;
            }
        }

        /// <summary>
        /// Save all checked parameter 
        /// </summary>
        private void ButtonLoad_Click(object sender, EventArgs e)
        {
            // Only starts the state machine; the first Tick runs the Start step.
            buttonWriteToDevice.Enabled = false;
            stmState = StmState.Start;
            WriteTimer.Interval = 50;
            WriteTimer.Enabled = true;
        }

        /// <summary>
        /// Each Tick advances the write run by one step, so sending and waiting never block the UI
        /// thread.
        /// </summary>
        private void WriteTimer_Tick(object sender, EventArgs e)
        {
            if (MuteWriteTimer)
            {
                return;
            }
            MuteWriteTimer = true;
            // With the 50 ms interval, the 300 ms timeout below is reached after about six Ticks
            // without a reply.
            stmTimeTick += WriteTimer.Interval;
            switch (stmState)
            {
                // Resets counters and status texts and disables every button, so the selection and
                // the loaded file cannot change during the run.
                case StmState.Start:
                    ClearStatus();
                    rxMsg.Clear();
                    deviceWritten = true;
                    parWrIdx = 0;
                    parWriteCnt = parCheckCnt = 0;
                    progressBar.Maximum = ParameterTable.Rows.Count;
                    progressBar.Minimum = 0;
                    progressBar.Step = 1;
                    progressBar.Value = 0;
                    progressBar.Visible = true;
                    buttonDeselectAll.Enabled = false;
                    buttonSelectAll.Enabled = false;
                    buttonSelectDefault.Enabled = false;
                    buttonClose.Enabled = false;
                    buttonSelectParameterFile.Enabled = false;
                    stmState = StmState.NextParam;
                    break;
                // WriteNextParameter either sends a request (WaitResponse), handles a row without
                // sending (NextParam), or finds none left (End).
                case StmState.NextParam:
                    stmState = WriteNextParameter();
                    stmTimeTick = 0;
                    break;
                case StmState.WaitResponse:
                    // As handled here, 1 means a complete reply, -1 a receive error, and 0 nothing
                    // complete yet; the parser pulls queued frames through GetRxMsg.
                    switch (Interface.ParsePD16Response(deviceComPort, out pd16Response, GetRxMsg))
                    {
                        case 1:
                            // A reply to the high half of a 32-bit write triggers the low half
                            // with the same address and value; only the reply after that marks the
                            // row OK.
                            if (pd16Response.mode == PD16Protocol.PD16.MODE_32BIT_HI)
                            {
                                Log.Debug("32BIT_HI wr resp");
                                pd16Write.mode = PD16Protocol.PD16.MODE_32BIT_LO;
                                Interface.SendWriteParaValue(deviceComPort, deviceAddress, pd16Write.mode, pd16Write.parAdr, pd16Write.parValue);
                                stmTimeTick = 0;        //retrigger timeout
                            }
                            else
                            {
                                // A non-empty Status is what lets WriteNextParameter pass this row
                                // and move to the next one.
                                ParameterTable.Rows[parWrIdx][COL_STATUS] = "OK";
                                stmState = StmState.NextParam;
                            }
                            break;
                        // A receive error ends the whole run, not just this parameter.
                        case -1:
                            ParaDataGridView.Rows[parWrIdx].Cells[COL_STATUS].Style = ErrorCellStyle;
                            ParameterTable.Rows[parWrIdx][COL_STATUS] = "RX-ERROR";
                            stmState = StmState.End;
                            break;
                        case 0:
                            // After 300 ms without a reply the request is sent again, up to three
                            // sends in all. retryCounter is reset only in WriteNextParameter, so
                            // both halves of a 32-bit write share one retry budget.
                            if (stmTimeTick > 300)
                            {
                                if (++pd16Write.retryCounter < 3)
                                {
                                    Log.Debug(string.Format("WriteParameter::{0} Retry", pd16Write.parAdr));
                                    Interface.SendWriteParaValue(deviceComPort, deviceAddress, pd16Write.mode, pd16Write.parAdr, pd16Write.parValue);
                                    stmTimeTick = 0;
                                }
                                else
                                {
                                    Log.Debug(string.Format("WriteParameter::{0} Timeout", pd16Write.parAdr));
                                    ParaDataGridView.Rows[parWrIdx].Cells[COL_STATUS].Style = ErrorCellStyle;
                                    ParameterTable.Rows[parWrIdx][COL_STATUS] = "RX-Timeout";
                                    stmState = StmState.End;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                // The timer is stopped before the summary box is shown, so no further write steps
                // run while it is open.
                case StmState.End:
                    WriteTimer.Enabled = false;
                    buttonWriteToDevice.Enabled = true;
                    buttonDeselectAll.Enabled = true;
                    buttonSelectAll.Enabled = true;
                    buttonSelectDefault.Enabled = true;
                    buttonClose.Enabled = true;
                    buttonSelectParameterFile.Enabled = true;
                    TalmeroMessageBox.Show(string.Format("{0} parameter written", parWriteCnt) + Environment.NewLine + string.Format("{0} parameter checked", parCheckCnt) + Environment.NewLine, "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    progressBar.Visible = false;
                    stmState = StmState.Idle;
                    break;
                case StmState.Idle:
                    break;
                default:
                    stmState = StmState.Idle;
                    break;
            }
            MuteWriteTimer = false;
        }

        /// <summary>
        /// Blanks every Status cell; WriteNextParameter only takes rows with an empty Status, so
        /// this makes every row eligible again for a new run.
        /// </summary>
        private void ClearStatus()
        {
            for (int i = 0; i < ParameterTable.Rows.Count; i++)
            {
                ParameterTable.Rows[i][COL_STATUS] = "";
            }
        }

        /// <summary>
        /// Scans forward from parWrIdx for the next row that is checked, has an address (header
        /// rows have none), has an empty Status and is writable by the user. Rows whose digits
        /// differ are sent and the state becomes WaitResponse; equal rows get "==" and are counted
        /// as checked. parWrIdx is never advanced past a handled row here; the Status text written
        /// for that row makes the next scan skip it.
        /// </summary>
        private StmState WriteNextParameter()
        {
            StmState ret = StmState.End;
            string AddressString = "";
            string FileValueString = "";
            string DeviceValueString = "";
            string StateString = "";
            bool write_diff_digits = false;
            bool process = false;

            while (parWrIdx < ParameterTable.Rows.Count)
            {
                CheckState value = (CheckState)ParameterTable.Rows[parWrIdx][COL_WRITE];
                AddressString = (string)ParameterTable.Rows[parWrIdx][COL_ADDRESS];
                FileValueString = (string)ParameterTable.Rows[parWrIdx][COL_FILE_VALUE];
                DeviceValueString = (string)ParameterTable.Rows[parWrIdx][COL_DEVICE_VALUE];
                StateString = (string)ParameterTable.Rows[parWrIdx][COL_STATUS];
                write_diff_digits = (bool)ParameterTable.Rows[parWrIdx][COL_DIFF_DIGITS];
                progressBar.Value = parWrIdx;
                if ((value == CheckState.Checked) & (AddressString != "") && (StateString == "") && Form_UserSetting.UserLevelWritePermission((UInt16)ParameterTable.Rows[parWrIdx][COL_PERM]))
                {
                    process = true;
                    break;
                }
                parWrIdx++;
            }
            if (process)
            {
                // Scrolls the grid so the row being processed stays in view.
                ScrollTable(parWrIdx);

                if (write_diff_digits)
                {
                    Log.Debug("WriteNextParameter::{0} ", AddressString);
                    pd16Write.retryCounter = 0;
                    StateString = WriteParameter(AddressString, FileValueString);
                    if (StateString == "OK")
                    {
                        ParaDataGridView.Rows[parWrIdx].Cells[COL_STATUS].Style = OKcellStyle;
                        // "Busy" stays until the reply sets "OK" or an error, and also marks the
                        // row as handled.
                        ParameterTable.Rows[parWrIdx][COL_STATUS] = "Busy";
                        parWriteCnt++;
                        ret = StmState.WaitResponse;
                    }
                    else
                    {
                        ParaDataGridView.Rows[parWrIdx].Cells[COL_STATUS].Style = ErrorCellStyle;
                        ParameterTable.Rows[parWrIdx][COL_STATUS] = StateString;
                        // A row that cannot be sent gets its error text, and the run goes on with
                        // the next row.
                        ret = StmState.NextParam;
                    }
                }
                else
                {
                    Log.Debug("WriteNextParameter::{0} skip", AddressString);
                    ParaDataGridView.Rows[parWrIdx].Cells[COL_STATUS].Style = OKcellStyle;
                    ParameterTable.Rows[parWrIdx][COL_STATUS] = "==";
                    parCheckCnt++;
                    ret = StmState.NextParam;
                }
            }
            else
            {
                Log.Debug("WriteNextParameter::End");
                ret = StmState.End;
            }
            return ret;
        }

        /// <summary>
        /// Scrolls so the given row, with about one row below it, is visible. Example: row 10 with
        /// 8 rows displayed gives Position 12 and first displayed row 4, so rows 4 to 11 show.
        /// </summary>
        private void ScrollTable(int Position)
        {
            Position += 2;
            if (Position > (ParaDataGridView.RowCount))
            {
                Position = ParaDataGridView.RowCount;
            }
            if (Position > (ParaDataGridView.DisplayedRowCount(false)))
            {
                ParaDataGridView.FirstDisplayedScrollingRowIndex = Position - ParaDataGridView.DisplayedRowCount(false);
            }
            else
            {
                ParaDataGridView.FirstDisplayedScrollingRowIndex = 0;
            }
        }

        /// <summary>
        /// Writes the parameter at the given address to the device 
        /// </summary>
        /// <param name="AddressString">Address of the parameter to write.</param>
        /// <param name="ValueString">Value of the parameter contained as string .</param>
        /// <returns>String with error code (Error,OK,...)</returns>
        private string WriteParameter(string AddressString, string ValueString)
        {
            int Address = 0;
            string ret = "";
            ParameterImport_PD16 import = null;
            pd16Response = null;
            try
            {
                // A string that is not a decimal number in the UInt16 range throws and is reported
                // as "Address Error".
                Address = Convert.ToUInt16(AddressString, 10);
                foreach (KeyValuePair<int, ParameterImport_PD16> pair in importList)
                {
                    if (pair.Value.impParAdr == Address)
                    {
                        import = pair.Value;
                        break;
                    }
                }
            }
            catch
            {
                ret = "Address Error";
                return ret;
            }
            if (import != null)
            {
                ret = "OK";
                switch (import.devDataType)
                {
                    case DType.U32:
                    case DType.I32:
                    case DType.F32:
                    case DType.Enum:
                        pd16Write.parAdr = (UInt16)import.impParAdr;
                        pd16Write.parValue = (UInt32)import.impParDigits;
                        pd16Write.mode = import.pd16Mode;
                        Interface.SendWriteParaValue(deviceComPort, deviceAddress, pd16Write.mode, pd16Write.parAdr, pd16Write.parValue);
                        break;
                    // Returns "OK" without sending anything; WriteNextParameter never passes
                    // header rows here because they have no address.
                    case DType.GroupHeadline:
                        //ignore
                        break;
                    default:
                        ret = "Error Datatype";
                        break;
                }
            }
            else
            {
                ret = "Address Error";
            }
            return ret;
        }

        /// <summary>
        /// Sums the widths of the visible columns (starting at 1), sets the grid 20 pixels wider
        /// than that and returns the sum for sizing the form.
        /// </summary>
        private int getGridWidth()
        {
            int width = 1;
            for (int i = 0; i < ParaDataGridView.Columns.Count; i++)
            {
                if (ParaDataGridView.Columns[i].Visible == true)
                {
                    width += ParaDataGridView.Columns[i].Width;
                }
            }
            ParaDataGridView.Width = width + 20;
            Log.Debug("GridWidth:{0}", ParaDataGridView.Width);
            return width;
        }

        /// <summary>
        /// Called by ComManager for each received frame; the frame is only queued, and
        /// WriteTimer_Tick consumes it through the parser.
        /// </summary>
        public void ParameterSetImportRxHandler(string comPort, MsgData msgData)
        {
            Log.Debug(comPort + ":ParameterSetImportRxHandler[{0}]", msgData.talmero.frameLength);
            rxMsg.Enqueue(msgData);
        }

        /// <summary>
        /// Overload passed to ParsePD16Response; the port argument is ignored because this form
        /// uses a single port.
        /// </summary>
        private MsgData GetRxMsg(string comPort)
        {
            return GetRxMsg();
        }
        /// <summary>
        /// Returns null when no frame is waiting.
        /// </summary>
        private MsgData GetRxMsg()
        {
            if (rxMsg.Count > 0)
            {
                return rxMsg.Dequeue();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Releases the port handler registered in the constructor and drops any frames still
        /// queued.
        /// </summary>
        private void Form_ParameterSetImport_FormClosed(object sender, FormClosedEventArgs e)
        {
            ComMgr.ReleasePort(deviceComPort, ParameterSetImportRxHandler);
            rxMsg.Clear();
            Log.Information("Form_ParameterSetImport_P16:Close");
        }
    }
}
