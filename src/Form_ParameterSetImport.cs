/*
 * Shows a dialog that loads an encrypted .mps parameter-set file, compares its entries with the
 * device's current parameter list, and writes the selected values to the device over a serial
 * port. LoadData merges the device array and the file's parSet into a SortedList keyed by
 * parameter address and gives each entry a comparison state. It then flattens that list into the
 * DataTable bound to the grid, with group-header rows whose checkbox reflects their group. Writing
 * runs as a state machine on a 50 ms timer: each step finds the next checked row with an empty
 * Status, sends one write, and polls for the reply from messages queued by the receive handler.
 * The port is connected in the constructor and released when the form closes.
 */
namespace CYBERA
{
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    public class Form_ParameterSetImport : Form
    {
        /// <summary>
        /// Compared with the file's device field in LoadData; a mismatch stops the load before any
        /// rows are built.
        /// </summary>
        private string deviceName;

        /// <summary>
        /// Protocol object that sends write requests and parses their replies; every call here is
        /// addressed by deviceComPort and ModuleAddress.
        /// </summary>
        private TalmeroProtocol Interface;

        private string deviceComPort;

        private byte ModuleAddress;

        /// <summary>
        /// Full path of the last opened file; LoadData shows it in the label's tooltip.
        /// </summary>
        private string selectedFile;

        /// <summary>
        /// Bounds the address search in WriteParameter, while LoadData instead stops at the first
        /// null slot of the array.
        /// </summary>
        private int ParameterCount;

        /// <summary>
        /// The constructor replaces this 500-slot array with the caller's array, so the form reads
        /// the same Parameter objects the caller holds.
        /// </summary>
        private Parameter[] ParameterArray = new Parameter[500];

        /// <summary>
        /// Lookup passed to ValueConversion so enum values on both the device side and the file
        /// side are rendered as the same text.
        /// </summary>
        private List<string> EnumStrings = new List<string>();

        private Settings settings = Settings.Instance;

        /// <summary>
        /// Replaced on every file load and null after a failed decrypt; WriteParameter also reads
        /// enum values from its parSet.
        /// </summary>
        private XmlParamData xmlParamData = new XmlParamData();

        private DataTable ParameterTable = new DataTable();

        private DataGridViewCellStyle ErrorCellStyle = new DataGridViewCellStyle();

        private DataGridViewCellStyle WarnCellStyle = new DataGridViewCellStyle();

        private DataGridViewCellStyle OKcellStyle = new DataGridViewCellStyle();

        private DataGridViewCellStyle DiffDataCellStyle = new DataGridViewCellStyle();

        private DataGridViewCellStyle GroupHeaderStyle = new DataGridViewCellStyle();

        /// <summary>
        /// Silver on silver, selection colours included, so the checkbox of a row that cannot be
        /// toggled is hidden; this is only visual, because CellMouseUp and the Select buttons check
        /// permission and state themselves.
        /// </summary>
        private DataGridViewCellStyle CheckBoxLocked = new DataGridViewCellStyle();

        /// <summary>
        /// Merged device and file entries keyed by parameter address; being sorted, the grid rows
        /// and group placement follow ascending address order.
        /// </summary>
        private SortedList<int, ParameterImport> importList = new SortedList<int, ParameterImport>();

        private ToolTip mpsToolTip = new ToolTip();

        /// <summary>
        /// Row index into ParameterTable of the row being written or awaiting a reply;
        /// WriteNextParameter resumes its scan from here.
        /// </summary>
        private int parWrIdx;

        private uint deviceSerialNumber;

        /// <summary>
        /// Serial numbers listed in the file; an empty list accepts any device serial.
        /// </summary>
        private List<uint> serialNumbers = new List<uint>();

        /// <summary>
        /// Re-entry guard for WriteTimer_Tick, so a tick that fires while an earlier one is still
        /// running does nothing.
        /// </summary>
        private bool MuteWriteTimer;

        /// <summary>
        /// False when the device serial is missing from the file's list; the Write button is
        /// enabled only when true.
        /// </summary>
        private bool snMatch;

        /// <summary>
        /// 0 locks every Write checkbox, 1 lets the user choose rows; LoadData sets it from the
        /// user level and the file's loadMode.
        /// </summary>
        private int parameterSelectionMode;

        /// <summary>
        /// Set when a write run starts; FormClosed then reports OK to the caller even if no value
        /// was changed.
        /// </summary>
        private bool deviceWritten;

        /// <summary>
        /// Messages from the receive handler, consumed one at a time through GetRxMsg while a reply
        /// is awaited.
        /// </summary>
        Queue<MsgData> rxMsg = new Queue<MsgData>();

        private ComManager ComMgr = ComManager.Instance;
        /// <summary>
        /// Totals for the final message: acknowledged writes, values skipped as equal, and replies
        /// reporting an error; local value errors and timeouts are not counted.
        /// </summary>
        private int parWriteCnt;
        private int parCheckCnt;
        private int parErrCnt;

        private IContainer components;
        private DataGridView ParaDataGridView;
        private Button buttonDeselectAll;
        private Button buttonSelectAll;
        private Button buttonWriteToDevice;
        private Timer WriteTimer;
        private Button buttonClose;
        private Label lblParameterFile;
        private Button buttonSelectParameterFile;
        private Button buttonSelectDefault;
        private TableLayoutPanel tableLayoutPanel;
        private ProgressBar progressBar;

        /// <summary>
        /// Stores the caller's array and enum list as references, connects the port and builds the
        /// grid; no file is read until the form is shown.
        /// </summary>
        public Form_ParameterSetImport(string device, TalmeroProtocol MainInterface, string comPort, byte ModAddress, ref Parameter[] ParamArray, ref List<string> EStrings, int ParamCount)
        {
            this.InitializeComponent();
            lblParameterFile.Text = "";
            deviceName = device;
            Interface = MainInterface;
            deviceComPort = comPort;
            ModuleAddress = ModAddress;
            ParameterArray = ParamArray;
            EnumStrings = EStrings;
            ParameterCount = ParamCount;

            // Registers ParameterSetImportRxHandler for this port; FormClosed must release it with
            // the same delegate.
            ComMgr.ConnectPort(deviceComPort, PROTOCOL.TALMERO, ParameterSetImportRxHandler, 0);
            Log.Information(string.Format("Form_ParameterSetImport:Open:{0},{1}", deviceComPort, ModuleAddress));

            ErrorCellStyle.BackColor = Color.Red;
            ErrorCellStyle.ForeColor = Color.White;
            WarnCellStyle.BackColor = Color.Orange;
            WarnCellStyle.ForeColor = Color.White;
            OKcellStyle.BackColor = Color.Green;
            OKcellStyle.ForeColor = Color.White;
            DiffDataCellStyle.BackColor = Color.Orange;
            DiffDataCellStyle.ForeColor = Color.White;
            GroupHeaderStyle.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold);
            CheckBoxLocked.BackColor = Color.Silver;
            CheckBoxLocked.ForeColor = Color.Silver;
            CheckBoxLocked.SelectionBackColor = Color.Silver;
            CheckBoxLocked.SelectionForeColor = Color.Silver;

            // Column order matters: index 0 ("Write") is what CellMouseUp tests, and LoadData adds
            // rows as positional object arrays in exactly this order.
            ParameterTable.Columns.Add("Write", typeof(CheckState));
            ParameterTable.Columns.Add("Address", typeof(string));
            ParameterTable.Columns.Add("Name", typeof(string));
            ParameterTable.Columns.Add("File Value", typeof(string));
            ParameterTable.Columns.Add("Device Value", typeof(string));
            ParameterTable.Columns.Add("Group", typeof(string));
            ParameterTable.Columns.Add("Status", typeof(string));
            ParameterTable.Columns.Add("Permissions", typeof(ushort));
            ParameterTable.Columns.Add("DefImport", typeof(bool));
            ParameterTable.Columns.Add("CompState", typeof(ParImpCompare));
            ParameterTable.Columns.Add("GrpHeader", typeof(bool));

            ParaDataGridView.AllowUserToAddRows = false;
            ParaDataGridView.DataSource = ParameterTable;
            // Every column is read-only, so the grid never edits cells itself; Write is toggled in
            // code by CellMouseUp and the buttons.
            ParaDataGridView.Columns["Write"].ReadOnly = true;
            ParaDataGridView.Columns["Address"].ReadOnly = true;
            ParaDataGridView.Columns["Name"].ReadOnly = true;
            ParaDataGridView.Columns["File Value"].ReadOnly = true;
            ParaDataGridView.Columns["Device Value"].ReadOnly = true;
            ParaDataGridView.Columns["Group"].ReadOnly = true;
            ParaDataGridView.Columns["Status"].ReadOnly = true;
            ParaDataGridView.Columns["Permissions"].ReadOnly = true;
            ParaDataGridView.Columns["DefImport"].ReadOnly = true;
            ParaDataGridView.Columns["CompState"].ReadOnly = true;
            ParaDataGridView.Columns["GrpHeader"].ReadOnly = true;

            // Hidden helper columns carry group name, access rights, default flag, compare state
            // and header flag for the selection and write logic.
            ParaDataGridView.Columns["Group"].Visible = false;
            ParaDataGridView.Columns["Permissions"].Visible = false;
            ParaDataGridView.Columns["DefImport"].Visible = false;
            ParaDataGridView.Columns["CompState"].Visible = false;
            ParaDataGridView.Columns["GrpHeader"].Visible = false;

            ParaDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            ParaDataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            ParaDataGridView.RowHeadersVisible = false;
            ParaDataGridView.MouseHover += new EventHandler(ParamTable_MouseHover);
            // Selection colours equal the normal ones so a clicked row keeps the status and
            // difference colours visible.
            ParaDataGridView.DefaultCellStyle.SelectionBackColor = ParaDataGridView.DefaultCellStyle.BackColor;
            ParaDataGridView.DefaultCellStyle.SelectionForeColor = ParaDataGridView.DefaultCellStyle.ForeColor;
            // Selection buttons stay hidden and writing disabled until LoadData has built a table.
            buttonDeselectAll.Visible = false;
            buttonSelectAll.Visible = false;
            buttonSelectDefault.Visible = false;
            buttonWriteToDevice.Enabled = false;

            // Tooltips appear with no delay and stay up for 10 seconds.
            mpsToolTip.AutomaticDelay = 0;
            mpsToolTip.AutoPopDelay = 10000;
            mpsToolTip.InitialDelay = 0;
            mpsToolTip.ReshowDelay = 0;
            mpsToolTip.ShowAlways = true;
        }

        private void ButtonSelectParameterFile_Click(object sender, EventArgs e)
        {
            Log.Information("button_SelectParameterFile_Click");
            // Opening a new file rebuilds the whole table; cancelling the dialog keeps the current
            // one.
            LoadParameterSet();
        }

        private void ButtonSelectAll_Click(object sender, EventArgs e)
        {
            Log.Information("ButtonSelectAll_Click");
            Cursor.Current = Cursors.WaitCursor;
            // Lets the wait cursor be painted before the loop runs.
            Application.DoEvents();
            // Only rows the user may write, whose file and device entries match (OK), and that are
            // not headers are changed; locked rows keep their state.
            foreach (DataRow row in ParameterTable.Rows)
            {
                if (Form_UserSetting.UserLevelWritePermission((ushort)row["Permissions"]))
                {
                    if ((ParImpCompare)row["CompState"] == ParImpCompare.OK)
                    {
                        if (!(bool)row["GrpHeader"])
                        {
                            row["Write"] = CheckState.Checked;
                        }
                    }
                }
            }
            // Headers are refreshed after all child rows are set, since a header's state is
            // derived from its group's rows.
            foreach (DataRow r in ParameterTable.Rows)
            {
                if ((bool)r["GrpHeader"])
                {
                    UpdateGroupHeadline((string)r["Group"]);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        private void ButtonDeselectAll_Click(object sender, EventArgs e)
        {
            Log.Information("ButtonDeselectAll_Click");
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();
            foreach (DataRow row in ParameterTable.Rows)
            {
                if (Form_UserSetting.UserLevelWritePermission((ushort)row["Permissions"]))
                {
                    if ((ParImpCompare)row["CompState"] == ParImpCompare.OK)
                    {
                        if (!(bool)row["GrpHeader"])
                        {
                            row["Write"] = CheckState.Unchecked;
                        }
                    }
                }
            }
            foreach (DataRow r in ParameterTable.Rows)
            {
                if ((bool)r["GrpHeader"])
                {
                    UpdateGroupHeadline((string)r["Group"]);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        private void ButtonSelectDefault_Click(object sender, EventArgs e)
        {
            Log.Information("buttonSelectDefault_Click");
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();
            foreach (DataRow row in ParameterTable.Rows)
            {
                if (Form_UserSetting.UserLevelWritePermission((ushort)row["Permissions"]))
                {
                    if ((ParImpCompare)row["CompState"] == ParImpCompare.OK)
                    {
                        if (!(bool)row["GrpHeader"])
                        {
                            // DefImport holds the file's DefaultImport flag, so this selects
                            // exactly the rows the file marks as defaults.
                            row["Write"] = (bool)row["DefImport"] ? CheckState.Checked : CheckState.Unchecked;
                        }
                    }
                }
            }
            foreach (DataRow r in ParameterTable.Rows)
            {
                if ((bool)r["GrpHeader"])
                {
                    UpdateGroupHeadline((string)r["Group"]);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Log.Information("ButtonClose_Click");
            Close();
        }

        /// <summary>
        /// Gives the grid focus when the pointer rests on it, so it takes keyboard and wheel input
        /// without a click.
        /// </summary>
        private void ParamTable_MouseHover(object sender, EventArgs e)
        {
            ((DataGridView)sender).Focus();
        }

        /// <summary>
        /// Toggles a Write checkbox, or a whole group via its header row; it runs on mouse-up
        /// because the Write column is read-only.
        /// </summary>
        private void ParaDataGridView_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicks on the column header arrive with row index -1 and are ignored.
            if (e.RowIndex < 0 || e.RowIndex >= ParameterTable.Rows.Count)
            {
                return;
            }
            DataRow gridRow = ((DataRowView)ParaDataGridView.Rows[e.RowIndex].DataBoundItem).Row;
            CheckState state = (CheckState)gridRow["Write"];
            string group = (string)gridRow["Group"];
            string adr = (string)gridRow["Address"];
            ushort permBits = (ushort)gridRow["Permissions"];
            bool headLine = (bool)gridRow["GrpHeader"];
            ParImpCompare compResult = (ParImpCompare)gridRow["CompState"];

            Log.Debug("CellContentClick {0}", e.ColumnIndex);
            // Column 0 is "Write"; in locked mode 0 clicks change nothing.
            if ((e.ColumnIndex == 0) && (parameterSelectionMode == 1))
            {
                // Header rows bypass the permission and compare checks; the non-short-circuit |
                // still evaluates both sides.
                if ((Form_UserSetting.UserLevelWritePermission(permBits) && (compResult == ParImpCompare.OK)) | headLine)
                {
                    // Checked and Indeterminate both become Unchecked and Unchecked becomes
                    // Checked, so clicking an Indeterminate header clears the whole group.
                    state = state != CheckState.Unchecked ? CheckState.Unchecked : CheckState.Checked;
                    gridRow["Write"] = state;
                    if (headLine)
                    {
                        // The header row itself also matches its own group here;
                        // UpdateGroupHeadline below then recomputes it from the child rows.
                        foreach (DataRow row in ParameterTable.Rows)
                        {
                            if (((string)row["Group"] == group) && (Form_UserSetting.UserLevelWritePermission((ushort)row["Permissions"])))
                            {
                                if ((ParImpCompare)row["CompState"] == ParImpCompare.OK)
                                {
                                    row["Write"] = state;
                                }
                            }
                        }
                    }
                    UpdateGroupHeadline(group);
                }
            }
        }

        /// <summary>
        /// Sets a group's header to Checked, Indeterminate or Unchecked from the writable child
        /// rows of that group. With no such rows, or in mode 0 where the loop counts nothing,
        /// allChecked stays true and the header shows Checked. Example: children Checked, Unchecked
        /// gives allChecked false and anyChecked true, so Indeterminate.
        /// </summary>
        private void UpdateGroupHeadline(string Group)
        {
            bool allChecked = true;
            bool anyChecked = false;
            foreach (DataRow row in ParameterTable.Rows)
            {
                if (((string)row["Group"] == Group) && (!(bool)row["GrpHeader"]) && Form_UserSetting.UserLevelWritePermission((ushort)row["Permissions"]))
                {
                    if (parameterSelectionMode == 1)
                    {
                        allChecked &= (CheckState)row["Write"] == CheckState.Checked;
                        anyChecked |= (CheckState)row["Write"] == CheckState.Checked;
                    }
                }
            }
            // Only the first header row carrying this group name is updated.
            foreach (DataRow row in ParameterTable.Rows)
            {
                if (((string)row["Group"] == Group) && ((bool)row["GrpHeader"]))
                {
                    if (allChecked)
                    {
                        row["Write"] = CheckState.Checked;
                    }
                    else
                    {
                        if (anyChecked)
                        {
                            row["Write"] = CheckState.Indeterminate;
                        }
                        else
                        {
                            row["Write"] = CheckState.Unchecked;
                        }
                    }
                    break;
                }
            }
        }

        private void Form_LoadParameterSet_Shown(object sender, EventArgs e)
        {
            // Opens the file dialog as soon as the form is displayed.
            LoadParameterSet();
        }

        private void LoadParameterSet()
        {
            DialogResult = DialogResult.None;
            OpenFileDialog openDlg = new OpenFileDialog()
            {
                Filter = "Parameter Set|*.mps",
                Title = "Import Parameter Set",
                InitialDirectory = settings.ParameterPath
            };
            // On Cancel nothing is reset, so the table and buttons from an earlier load stay as
            // they were.
            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                // Remembers the folder so the next dialog opens there.
                settings.ParameterPath = Path.GetDirectoryName(openDlg.FileName);
                selectedFile = openDlg.FileName;
                lblParameterFile.Text = Path.GetFileName(selectedFile);
                xmlParamData = DecryptAndDeserialize<XmlParamData>(selectedFile, TalmeroMPS.encryptionKey);

                // Decrypt or XML failures come back as null; the dialog then closes instead of
                // showing partial data.
                if (xmlParamData == null)
                {
                    TalmeroMessageBox.Show("Import Error:\n\nprobably corrupt *.mps file", "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Close();
                    return;
                }

                LoadData();
            }
        }

        /// <summary>
        /// Decrypts the file with DES in a CryptoStream and feeds the plaintext straight to
        /// XmlSerializer without a temporary copy. Any exception, such as a missing file, wrong key
        /// length, bad padding or invalid XML, is logged and the default of T (null for a class) is
        /// returned.
        /// </summary>
        private T DecryptAndDeserialize<T>(string filename, string encryptionKey)
        {
            try
            {
                var cryptoService = new DESCryptoServiceProvider();
                // The ASCII bytes of cipherKey become the DES key and those of the encryptionKey
                // argument the IV; both must be 8 bytes or CreateDecryptor throws into the catch
                // below.
                var cryptoTransform = cryptoService.CreateDecryptor(Encoding.ASCII.GetBytes(TalmeroMPS.cipherKey), Encoding.ASCII.GetBytes(encryptionKey));

                // Both streams are disposed after deserialization; FileShare.Read lets other
                // readers open the file meanwhile.
                using (var file = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var cryptoStream = new CryptoStream(file, cryptoTransform, CryptoStreamMode.Read))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(cryptoStream);
            }
            catch (Exception e)
            {
                Log.Error("Import-Error:" + e.Message);
            }
            return default(T);
        }

        /// <summary>
        /// Builds the comparison table in three passes. First the device array goes into importList
        /// as ONLY_DEVICE entries, with group headers inserted lazily. Then each file entry is
        /// merged in by address. Finally the sorted list becomes grid rows with styles and status
        /// text. Writes are enabled only when rows exist and the serial check passed.
        /// </summary>
        private void LoadData()
        {
            // Non-null while a device group header is waiting for its first accepted parameter.
            string devGrpName = null;
            string impGrpName = "";
            uint value_u32;

            ParameterImport paramImp = new ParameterImport();

            buttonDeselectAll.Visible = false;
            buttonSelectAll.Visible = false;
            buttonSelectDefault.Visible = false;
            buttonWriteToDevice.Enabled = false;
            // On this and the format check below, the method returns with the previous rows still
            // in the table but with selection and writing disabled.
            if (xmlParamData.device != deviceName)
            {
                TalmeroMessageBox.Show("Parameterset does not match the device", "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Users below production level always get locked mode 0; above it, the file's loadMode
            // of 1 enables selection.
            if ((int)settings.UserLevel < (int)USERLEVEL_E.UL_PRODUCTION)
            {
                parameterSelectionMode = 0;
            }
            else
            {
                parameterSelectionMode = xmlParamData.loadMode == 1 ? 1 : 0;
            }

            if (!xmlParamData.CheckFormat())
            {
                TalmeroMessageBox.Show("wrong MPS format", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            mpsToolTip.SetToolTip(lblParameterFile, selectedFile + "\n" + xmlParamData.ToolTip());

            // Read before the device pass, which checks the device serial against it.
            serialNumbers = xmlParamData.SerialNumbers();

            ParameterTable.Rows.Clear();

            importList.Clear();

            foreach (Parameter param in ParameterArray)
            {
                // The array is filled from the start, so the first null slot ends the device list.
                if (param == null)
                {
                    break;
                }
                if (param.parData.DataType == DType.GroupHeadline)
                {
                    // Only remembers the header; it is added to importList at the next accepted
                    // parameter, so a group with none never gets a row, and a second header in a
                    // row replaces the first.
                    paramImp = new ParameterImport();    // the previous entry is in importList already
                    paramImp.devGrpHeader = true;
                    paramImp.devParAdr = param.parData.ParAddr;
                    paramImp.devParName = param.parData.Name;
                    paramImp.devDataType = DType.GroupHeadline;
                    paramImp.devAccessRights = param.parData.AccessRights;
                    paramImp.parImpCompState = ParImpCompare.OK;

                    devGrpName = param.parData.Name;
                    continue;
                }

                // Parameters the user cannot write are left out, except address 0x0030, which is
                // always kept because the serial check below reads it.
                if (!Form_UserSetting.UserLevelWritePermission(param.parData.AccessRights))
                {
                    if (param.parData.ParAddr != 0x0030)
                    {
                        continue;
                    }
                }

                // a new group starts
                if (devGrpName != null)
                {
                    // The pending header enters the list under its own address once a parameter of
                    // its group is accepted.
                    ParameterImport paramHough = new ParameterImport()
                    {
                        devGrpHeader = paramImp.devGrpHeader,
                        devParAdr = paramImp.devParAdr,
                        devParName = paramImp.devParName,
                        devDataType = paramImp.devDataType,
                        devAccessRights = paramImp.devAccessRights,
                        parImpCompState = paramImp.parImpCompState,
                    };
                    try
                    {
                        // SortedList.Add throws on a duplicate address; for headers this is logged
                        // and the header is dropped.
                        importList.Add(paramHough.devParAdr, paramHough);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Import-Error:" + ex.Message);
                    }
                    devGrpName = null;
                }

                // Every device entry starts as ONLY_DEVICE and turns OK only if the file has the
                // same address with the same data type.
                paramImp = new ParameterImport()
                {
                    devGrpHeader = false,
                    devParAdr = param.parData.ParAddr,
                    devParName = param.parData.Name,
                    devDataType = param.parData.DataType,
                    devAccessRights = param.parData.AccessRights,
                    devDefaultImport = param.parData.DefaultImport,
                    parImpCompState = ParImpCompare.ONLY_DEVICE
                };
                // This text is shown in the grid and is also the value compared with the file's
                // text when writing.
                paramImp.devParValue = ValueConversion.ParameterToString(param, EnumStrings, out value_u32);
                // The U32 value at 0x0030 is checked against the file's list; for example, a
                // device value missing from a non-empty list marks this entry SN_MISMATCH and
                // disables writing.
                if (param.parData.ParAddr == 0x0030)
                {
                    snMatch = true;
                    deviceSerialNumber = param.parData.ValueU32;
                    if (serialNumbers.Count() > 0)
                    {
                        if (!serialNumbers.Contains(deviceSerialNumber))
                        {
                            snMatch = false;
                            paramImp.parImpCompState = ParImpCompare.SN_MISMATCH;
                            Log.Debug("Serialnumber not included");
                        }
                    }
                }

                // Device addresses must be unique here, because this Add is not guarded and would
                // throw out of LoadData on a duplicate.
                importList.Add(param.parData.ParAddr, paramImp);
            }

            foreach (ParSet param in xmlParamData.parSet)
            {
                // File headers are merged regardless of access rights; other file entries need
                // write permission.
                if (param.DataType != DType.GroupHeadline)
                {
                    if (!Form_UserSetting.UserLevelWritePermission(param.AccessRights))
                    {
                        continue;
                    }
                }

                ParameterImport paraImport = new ParameterImport()
                {
                    impGrpHeader = param.DataType == DType.GroupHeadline,
                    impParAdr = param.ParAddr,
                    impParName = param.Name,
                    impDataType = param.DataType,
                    impAccessRights = param.AccessRights,
                    impDefaultImport = param.DefaultImport
                };
                paraImport.impParValue = ValueConversion.ParameterToString(param, EnumStrings, out value_u32);
                // An address present on both sides gets the file data filled into the existing
                // entry instead of a new one.
                if (importList.ContainsKey(param.ParAddr))
                {
                    importList[param.ParAddr].impGrpHeader = paraImport.impGrpHeader;
                    importList[param.ParAddr].impParAdr = paraImport.impParAdr;
                    importList[param.ParAddr].impParName = paraImport.devParName;
                    importList[param.ParAddr].impDataType = paraImport.impDataType;
                    importList[param.ParAddr].impParValue = paraImport.impParValue;
                    importList[param.ParAddr].impAccessRights = paraImport.impAccessRights;
                    importList[param.ParAddr].impDefaultImport = param.DefaultImport;

                    // Differing data types mark the entry DATATYPE_ERR even if it was SN_MISMATCH.
                    if (importList[param.ParAddr].impDataType != importList[param.ParAddr].devDataType)
                    {
                        Log.Debug("diff dataType:{0}", param.ParAddr.ToString("X04"));
                        importList[param.ParAddr].parImpCompState = ParImpCompare.DATATYPE_ERR;
                    }
                    else
                    {
                        // Only ONLY_DEVICE is promoted, so SN_MISMATCH set in the device pass
                        // survives a matching file entry.
                        if (importList[param.ParAddr].parImpCompState == ParImpCompare.ONLY_DEVICE)
                        {
                            importList[param.ParAddr].parImpCompState = ParImpCompare.OK;
                        }
                    }
                    continue;
                }
                else
                {
                    // File-only entries become ONLY_IMPORT rows, while file-only headers are
                    // dropped because grid headers come from the device side.
                    if (paraImport.impGrpHeader == false)
                    {
                        Log.Debug("add imp data:{0}", param.ParAddr.ToString("X04"));
                        paraImport.parImpCompState = ParImpCompare.ONLY_IMPORT;
                        importList.Add(param.ParAddr, paraImport);
                    }
                }
            }

            // Rows sorted before the first header get the empty group name, which matches no
            // header row.
            devGrpName = "";
            foreach (KeyValuePair<int, ParameterImport> pair in importList)
            {
                // Headers are recognised by the device data type only.
                if (pair.Value.devDataType == DType.GroupHeadline)
                {
                    // Before a new header is added, the header of the previous group is finalised;
                    // the first call, with "", matches nothing.
                    UpdateGroupHeadline(devGrpName);
                    devGrpName = pair.Value.devParName;
                    // Header rows get an empty Address, which WriteNextParameter uses to skip
                    // them, and start Checked until UpdateGroupHeadline recomputes them.
                    ParameterTable.Rows.Add(new object[] { CheckState.Checked,
                                                "", devGrpName, "", "" , devGrpName, impGrpName, pair.Value.devAccessRights, pair.Value.impDefaultImport, pair.Value.parImpCompState, true});
                    ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Name"].Style = GroupHeaderStyle;
                    if (parameterSelectionMode == 0)
                    {
                        ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Write"].Style = CheckBoxLocked;
                    }
                    continue;
                }

                // When neither side's rights allow viewing, the row is still added but name and
                // values are masked with "---".
                if (Form_UserSetting.UserLevelViewPermission(pair.Value.devAccessRights) || Form_UserSetting.UserLevelViewPermission(pair.Value.impAccessRights))
                {
                    ParameterTable.Rows.Add(new object[] {  pair.Value.impDefaultImport,
                                                            pair.Key.ToString("X04"),
                                                            pair.Value.parImpCompState == ParImpCompare.ONLY_IMPORT ? 
                                                            pair.Value.impParName : pair.Value.devParName,
                                                            pair.Value.impParValue,
                                                            pair.Value.devParValue,
                                                            devGrpName, impGrpName,
                                                            pair.Value.devAccessRights,
                                                            pair.Value.impDefaultImport,
                                                            pair.Value.parImpCompState,
                                                            false});
                }
                else
                {
                    ParameterTable.Rows.Add(new object[] {  pair.Value.impDefaultImport,    // 0 = "Write"
                                                            pair.Key.ToString("X04"),       // 1 = "Address"
                                                            "---",                          // 2 = "Name"
                                                            "---",                          // 3 = "File Value"  
                                                            "---",                          // 4 = "Device Value"
                                                            devGrpName,                     // 5 = "Group"
                                                            impGrpName,                     // 6 = "Status"
                                                            pair.Value.devAccessRights,     // 7 = "Permissions"
                                                            pair.Value.impDefaultImport,    // 8 = "DefImport"
                                                            pair.Value.parImpCompState,     // 9 = "CompState"
                                                            false});                        // 10 = "GrpHeader"
                }

                // Rows the user cannot write, and all rows in mode 0, get the hidden-checkbox
                // style.
                if (!Form_UserSetting.UserLevelWritePermission(pair.Value.devAccessRights) || (parameterSelectionMode == 0))
                {
                    ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Write"].Style = CheckBoxLocked;
                }
                // Any state other than OK forces Write off and locks it, so such rows are never
                // written; Status text names the reason.
                if (pair.Value.parImpCompState != ParImpCompare.OK)
                {
                    // Setting the cell value writes through to the bound DataRow.
                    ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Write"].Value = CheckState.Unchecked;
                    ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Write"].Style = CheckBoxLocked;
                    ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Status"].Style = WarnCellStyle;
                    switch (pair.Value.parImpCompState)
                    {
                        case ParImpCompare.ONLY_DEVICE:
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Status"].Value = "only on device";
                            break;
                        case ParImpCompare.ONLY_IMPORT:
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Status"].Value = "not on device";
                            break;
                        case ParImpCompare.DATATYPE_ERR:
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Status"].Value = "datatype error";
                            break;
                        case ParImpCompare.SN_MISMATCH:
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Status"].Style = ErrorCellStyle;
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Status"].Value = "SN mismatch";
                            break;
                    }
                    continue;
                }
                // An ordinal string comparison marks rows whose file and device texts differ.
                if (String.Equals(pair.Value.impParValue, pair.Value.devParValue) == false)
                {
                    ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["File Value"].Style = DiffDataCellStyle;
                    ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells["Device Value"].Style = DiffDataCellStyle;
                }
            }
            // Finalises the header of the last group, which no later header triggered.
            UpdateGroupHeadline(devGrpName);
            int tableWidth = getGridWidth();
            // Widens the form to the summed visible column widths plus margin.
            ClientSize = new Size(tableWidth + 40, ClientSize.Height);
            if (ParameterTable.Rows.Count > 0)
            {
                buttonDeselectAll.Visible = (parameterSelectionMode == 1);
                buttonSelectAll.Visible = (parameterSelectionMode == 1);
                buttonSelectDefault.Visible = (parameterSelectionMode == 1);
                // Rows can be selected even after a serial mismatch, but writing stays disabled.
                buttonWriteToDevice.Enabled = snMatch;
            }
        }

        /// <summary>
        /// Only arms the state machine; the actual work happens in WriteTimer_Tick every 50 ms.
        /// </summary>
        private void ButtonLoad_Click(object sender, EventArgs e)
        {
            buttonWriteToDevice.Enabled = false;
            stmState = StmState.Start;
            WriteTimer.Interval = 50;
            WriteTimer.Enabled = true;
        }

        StmState stmState = StmState.Idle;
        /// <summary>
        /// Counts ticks since the last write was sent and drives the reply timeout.
        /// </summary>
        uint stmTimeTick = 0;

        /// <summary>
        /// Advances the write state machine by one step per tick, so the UI stays responsive
        /// between single-parameter writes.
        /// </summary>
        private void WriteTimer_Tick(object sender, EventArgs e)
        {
            if (MuteWriteTimer == true)
            {
                return;
            }
            MuteWriteTimer = true;
            // Incremented every tick; with the reset in NextParam the first waiting tick sees 1.
            stmTimeTick++;
            switch (stmState)
            {
                case StmState.Start:
                    {
                        // Clearing every Status matters because WriteNextParameter treats only
                        // rows with an empty Status as still to be written.
                        ClearStatus();
                        deviceWritten = true;
                        parWrIdx = 0;
                        parErrCnt = parCheckCnt = parWriteCnt = 0;
                        // Progress counts table rows, header and unchecked rows included, since
                        // WriteNextParameter sets it to the row index.
                        progressBar.Maximum = ParameterTable.Rows.Count;
                        progressBar.Minimum = 0;
                        progressBar.Step = 1;
                        progressBar.Value = 0;
                        progressBar.Visible = true;
                        // Selection, file and close controls are disabled so the table cannot
                        // change during the run.
                        buttonDeselectAll.Enabled = false;
                        buttonSelectAll.Enabled = false;
                        buttonSelectDefault.Enabled = false;
                        buttonClose.Enabled = false;
                        buttonSelectParameterFile.Enabled = false;
                        stmState = StmState.NextParam;
                    }
                    break;
                case StmState.NextParam:
                    {
                        stmState = WriteNextParameter();
                        stmTimeTick = 0;
                    }
                    break;
                case StmState.WaitResponse:
                    {
                        byte adr;
                        int parIdx;
                        DType pType;
                        byte[] data;
                        int len;
                        // Reads the reply through GetRxMsg: 1 means accepted, -1 means the device
                        // reported an error, 0 means no complete reply yet; any other value leaves
                        // the state unchanged.
                        int result = Interface.WriteParaValueResponse(deviceComPort, ModuleAddress, out adr, out parIdx, out pType, out data, out len, GetRxMsg);
                        if (result == 1)
                        {
                            // A non-empty Status makes the next scan pass over this row even
                            // though parWrIdx was not advanced.
                            ParameterTable.Rows[parWrIdx]["Status"] = "OK";
                            parWriteCnt++;
                            stmState = StmState.NextParam;
                        }
                        else if (result == -1)
                        {
                            ParaDataGridView.Rows[parWrIdx].Cells["Status"].Style = ErrorCellStyle;
                            ParameterTable.Rows[parWrIdx]["Status"] = Interface.GetLastRxError().ToString();
                            parErrCnt++;
                            stmState = StmState.NextParam;
                        }
                        else if (result == 0)
                        {
                            // At 50 ms per tick the fifth empty poll, about 250 ms after sending,
                            // times out and ends the whole run; remaining rows are not written.
                            if (stmTimeTick > 4)
                            {
                                ParaDataGridView.Rows[parWrIdx].Cells["Status"].Style = ErrorCellStyle;
                                ParameterTable.Rows[parWrIdx]["Status"] = "RX-Timeout";
                                stmState = StmState.End;
                            }
                        }
                    }
                    break;
                case StmState.End:
                    {
                        // The timer stops before the modal message box, so no further ticks arrive
                        // while it is open.
                        WriteTimer.Enabled = false;
                        buttonWriteToDevice.Enabled = true;
                        buttonDeselectAll.Enabled = true;
                        buttonSelectAll.Enabled = true;
                        buttonSelectDefault.Enabled = true;
                        buttonClose.Enabled = true;
                        buttonSelectParameterFile.Enabled = true;

                        string finishMsg = $"{parWriteCnt} Parameter written" + Environment.NewLine;
                        finishMsg += $"{parCheckCnt} Parameter checked" + Environment.NewLine;
                        if (parErrCnt > 0)
                        {
                            finishMsg += Environment.NewLine + $"{parErrCnt} Errors !" + Environment.NewLine;
                        }

                        TalmeroMessageBox.Show(finishMsg, "Import Parameter Set",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        progressBar.Visible = false;
                        stmState = StmState.Idle;
                    }
                    break;
                case StmState.Idle:
                    {
                    }
                    break;
                default:
                    // Unknown states fall back to Idle, which does nothing on later ticks.
                    stmState = StmState.Idle;
                    break;
            }
            MuteWriteTimer = false;
        }

        /// <summary>
        /// Start initialises the run, NextParam sends or skips one row, WaitResponse polls for its
        /// reply, End re-enables the UI and reports, and Idle waits for the next run.
        /// </summary>
        private enum StmState : int
        {
            Idle = 0,
            Start,
            NextParam,
            WaitResponse,
            End,
        }

        private void ClearStatus()
        {
            // Header rows are cleared as well.
            for (int ix = 0; ix < ParameterTable.Rows.Count; ix++)
            {
                ParameterTable.Rows[ix]["Status"] = "";
            }
        }

        /// <summary>
        /// Finds the next row to handle and either skips it, sends it, or marks it failed, and
        /// returns the state for the next tick. Each handled row receives a non-empty Status ("==",
        /// "Busy", an error text), which is what moves later scans past it; End is returned when no
        /// candidate remains.
        /// </summary>
        private StmState WriteNextParameter()
        {
            StmState nextState = StmState.End;
            string adrStr = "";
            string fileValue = "";
            string devValue = "";
            string status = "";

            bool next = false;

            // Starts at parWrIdx rather than 0 because all earlier rows already carry a status.
            for (; parWrIdx < ParameterTable.Rows.Count; parWrIdx++)
            {
                CheckState writeState = (CheckState)ParameterTable.Rows[parWrIdx]["Write"];
                adrStr = (string)ParameterTable.Rows[parWrIdx]["Address"];
                fileValue = (string)ParameterTable.Rows[parWrIdx]["File Value"];
                devValue = (string)ParameterTable.Rows[parWrIdx]["Device Value"];
                status = (string)ParameterTable.Rows[parWrIdx]["Status"];
                progressBar.Value = parWrIdx;

                // Header rows fail the Address test, and rows locked as non-OK were left unchecked
                // by LoadData.
                if ((writeState == CheckState.Checked) && (adrStr != "") && (status == ""))
                {
                    next = true;
                    break;
                }
            }

            if (next)
            {
                ScrollTable(parWrIdx);
                // Compares with the device value read at load time, not a fresh read; equal text
                // is counted as checked and no request is sent.
                if (String.Compare(fileValue, devValue) == 0)
                {
                    Log.Debug("WriteNextParameter::{0} skip", adrStr);
                    ParaDataGridView.Rows[parWrIdx].Cells["Status"].Style = OKcellStyle;
                    ParameterTable.Rows[parWrIdx]["Status"] = "==";
                    parCheckCnt++;
                    nextState = StmState.NextParam;
                }
                else
                {
                    Log.Debug("WriteNextParameter::{0} ", adrStr);
                    // "OK" here only means the request was sent; acceptance comes from the reply
                    // in WaitResponse.
                    status = WriteParameter(adrStr, fileValue);
                    if (status == "OK")
                    {
                        ParaDataGridView.Rows[parWrIdx].Cells["Status"].Style = OKcellStyle;
                        ParameterTable.Rows[parWrIdx]["Status"] = "Busy";
                        nextState = StmState.WaitResponse;
                    }
                    else
                    {
                        ParaDataGridView.Rows[parWrIdx].Cells["Status"].Style = ErrorCellStyle;
                        ParameterTable.Rows[parWrIdx]["Status"] = status;
                        // Local errors such as "Value Error" go straight to the next row without
                        // waiting for a reply.
                        nextState = StmState.NextParam;
                    }
                }
            }
            else
            {
                Log.Debug("WriteNextParameter::End");
                nextState = StmState.End;
            }
            return nextState;
        }

        /// <summary>
        /// Keeps the row being written visible with two rows below it. Example: row 30 with 20
        /// visible rows gives 32, so the first shown row becomes 12 and rows 12 to 31 are in view.
        /// Near the top the grid stays at row 0.
        /// </summary>
        private void ScrollTable(int Position)
        {
            Position += 2;
            if (Position > ParaDataGridView.RowCount)
            {
                Position = ParaDataGridView.RowCount;
            }
            if (Position > ParaDataGridView.DisplayedRowCount(false))
            {
                ParaDataGridView.FirstDisplayedScrollingRowIndex = Position - ParaDataGridView.DisplayedRowCount(false);
            }
            else
            {
                ParaDataGridView.FirstDisplayedScrollingRowIndex = 0;
            }
        }

        /// <summary>
        /// Turns the row's hex address and value text into a typed write request for the matching
        /// device parameter. It returns "OK" after sending, or an error text when the address or
        /// value cannot be used.
        /// </summary>
        private string WriteParameter(string AddressString, string ValueString)
        {
            int paraAdress = 0;
            int paraIdx = 0;
            bool foundAdress = false;
            uint value_u32 = 0;
            int value_int = 0;
            float value_float = 0;
            bool value_bool = false;
            string result = "";

            try
            {
                // The Address column was written as four hex digits, e.g. "0030" parses to 48; any
                // exception in parsing or in the search returns "Fehler Adresse".
                paraAdress = Convert.ToUInt16(AddressString, 16);
                // The request carries the array index of the parameter, not its address.
                for (int ix = 0; ix < ParameterCount; ix++)
                {
                    if (ParameterArray[ix].parData.ParAddr == paraAdress)
                    {
                        foundAdress = true;
                        paraIdx = ix;
                        break;
                    }
                }
            }
            catch
            {
                return "Fehler Adresse";
            }

            if (foundAdress == true)
            {
                result = "OK";
                // The device's data type decides how the text is parsed, not the file's type.
                switch (ParameterArray[paraIdx].parData.DataType)
                {
                    case DType.U32:
                        {
                            try
                            {
                                value_u32 = Convert.ToUInt32(ValueString);
                            }
                            catch
                            {
                                return "Value Error";
                            }
                            Interface.WriteParaValue_U32(deviceComPort, ModuleAddress, false, paraIdx, value_u32);
                            break;
                        }
                    case DType.I32:
                        {
                            try
                            {
                                value_int = Convert.ToInt32(ValueString);
                            }
                            catch
                            {
                                return "Value Error";
                            }
                            Interface.WriteParaValue_I32(deviceComPort, ModuleAddress, false, paraIdx, value_int);
                            break;
                        }
                    case DType.F32:
                        {
                            try
                            {
                                // Commas are turned into dots and parsed invariantly, so "1,5" and
                                // "1.5" both give 1.5.
                                value_float = Convert.ToSingle(ValueString.Replace(",", "."), CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                                return "Value Error";
                            }
                            Interface.WriteParaValue_F32(deviceComPort, ModuleAddress, false, paraIdx, value_float);
                            break;
                        }
                    case DType.String:
                        {
                            Interface.WriteParaValue_String(deviceComPort, ModuleAddress, false, paraIdx, ValueString);
                            break;
                        }
                    case DType.Bool:
                        {
                            try
                            {
                                // Convert.ToBoolean accepts "True" or "False" in any letter case;
                                // other text gives "Value Error".
                                value_bool = Convert.ToBoolean(ValueString);
                            }
                            catch
                            {
                                return "Value Error";
                            }
                            Interface.WriteParaValue_Bool(deviceComPort, ModuleAddress, false, paraIdx, value_bool);
                            break;
                        }
                    case DType.Enum:
                        {
                            // Enum values are taken from the file's ParSet for this address, not
                            // parsed from the displayed text; without a match nothing is sent, yet
                            // "OK" is returned.
                            foreach (ParSet param in xmlParamData.parSet)
                            {
                                if (param.ParAddr == paraAdress)
                                {
                                    Interface.WriteParaValue_Enum(deviceComPort, ModuleAddress, false, paraIdx, param.ValueEnum);
                                    break;
                                }
                            }
                            break;
                        }
                    default:
                        result = "Error Datatype";
                        break;
                }
            }
            else
            {
                result = "Address Error";
            }
            return result;
        }

        /// <summary>
        /// Sums the widths of visible columns, sets the grid 20 pixels wider than that, and returns
        /// the sum for sizing the form.
        /// </summary>
        private int getGridWidth()
        {
            int width = 1;
            for (int ix = 0; ix < ParaDataGridView.Columns.Count; ix++)
            {
                if (ParaDataGridView.Columns[ix].Visible)
                {
                    width += ParaDataGridView.Columns[ix].Width;
                }
            }
            ParaDataGridView.Width = width + 20;
            Log.Debug("GridWidth:{0}", ParaDataGridView.Width);
            return width;
        }

        /// <summary>
        /// Called by ComManager for each message on the connected port; it only queues the message
        /// for the state machine.
        /// </summary>
        public void ParameterSetImportRxHandler(string comPort, MsgData msgData)
        {
            Log.Debug(comPort + ":ParameterSetImportRxHandler[{0}]", msgData.talmero.frameLength);
            rxMsg.Enqueue(msgData);
        }

        /// <summary>
        /// Hands queued messages one at a time to WriteParaValueResponse; null tells it nothing has
        /// arrived yet.
        /// </summary>
        private MsgData GetRxMsg()
        {
            if (rxMsg.Count > 0)
            {
                return rxMsg.Dequeue();
            }
            return null;
        }

        private void Form_ParameterSetImport_FormClosed(object sender, FormClosedEventArgs e)
        {
            Log.Information("Form_ParameterSetImport:FormClosed");
            // Unregisters the same handler delegate that the constructor connected.
            ComMgr.ReleasePort(deviceComPort, ParameterSetImportRxHandler);
            rxMsg.Clear();

            // Reported through DialogResult so the caller's ShowDialog returns OK whenever a write
            // run was started.
            if (deviceWritten)
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// components owns WriteTimer, so disposing them also stops the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a six-column, three-row table: file button, label and progress bar on top, the
        /// grid spanning all columns in the middle, and the action buttons at the bottom; "Write to
        /// Device" is wired to ButtonLoad_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.ParaDataGridView = new DataGridView();
            this.buttonDeselectAll = new Button();
            this.buttonSelectAll = new Button();
            this.buttonWriteToDevice = new Button();
            this.WriteTimer = new Timer(this.components);
            this.buttonClose = new Button();
            this.lblParameterFile = new Label();
            this.buttonSelectParameterFile = new Button();
            this.buttonSelectDefault = new Button();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.progressBar = new ProgressBar();
            ((ISupportInitialize)this.ParaDataGridView).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ParaDataGridView
            // 
            this.ParaDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ParaDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.ParaDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tableLayoutPanel.SetColumnSpan(this.ParaDataGridView, 6);
            this.ParaDataGridView.Location = new Point(3, 48);
            this.ParaDataGridView.MultiSelect = false;
            this.ParaDataGridView.Name = "ParaDataGridView";
            this.ParaDataGridView.Size = new Size(658, 350);
            this.ParaDataGridView.TabIndex = 0;
            this.ParaDataGridView.CellMouseUp += new DataGridViewCellMouseEventHandler(this.ParaDataGridView_CellMouseUp);
            // 
            // buttonDeselectAll
            // 
            this.buttonDeselectAll.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonDeselectAll.Location = new Point(113, 404);
            this.buttonDeselectAll.Name = "buttonDeselectAll";
            this.buttonDeselectAll.Size = new Size(104, 34);
            this.buttonDeselectAll.TabIndex = 6;
            this.buttonDeselectAll.Text = "Select None";
            this.buttonDeselectAll.UseVisualStyleBackColor = true;
            this.buttonDeselectAll.Click += new EventHandler(this.ButtonDeselectAll_Click);
            // 
            // buttonSelectAll
            // 
            this.buttonSelectAll.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonSelectAll.Location = new Point(3, 404);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new Size(104, 34);
            this.buttonSelectAll.TabIndex = 5;
            this.buttonSelectAll.Text = "Select All";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new EventHandler(this.ButtonSelectAll_Click);
            // 
            // buttonWriteToDevice
            // 
            this.buttonWriteToDevice.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonWriteToDevice.Location = new Point(443, 404);
            this.buttonWriteToDevice.Name = "buttonWriteToDevice";
            this.buttonWriteToDevice.Size = new Size(104, 34);
            this.buttonWriteToDevice.TabIndex = 4;
            this.buttonWriteToDevice.Text = "Write to Device";
            this.buttonWriteToDevice.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.buttonWriteToDevice.UseVisualStyleBackColor = true;
            this.buttonWriteToDevice.Click += new EventHandler(this.ButtonLoad_Click);
            // 
            // WriteTimer
            // 
            this.WriteTimer.Interval = 50;
            this.WriteTimer.Tick += new EventHandler(this.WriteTimer_Tick);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonClose.Location = new Point(553, 404);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(108, 34);
            this.buttonClose.TabIndex = 7;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.ButtonClose_Click);
            // 
            // lblParameterFile
            // 
            this.lblParameterFile.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel.SetColumnSpan(this.lblParameterFile, 3);
            this.lblParameterFile.Location = new Point(223, 3);
            this.lblParameterFile.Margin = new Padding(3);
            this.lblParameterFile.Name = "lblParameterFile";
            this.lblParameterFile.Size = new Size(324, 39);
            this.lblParameterFile.TabIndex = 8;
            this.lblParameterFile.Text = "Parameter File";
            this.lblParameterFile.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // buttonSelectParameterFile
            // 
            this.buttonSelectParameterFile.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel.SetColumnSpan(this.buttonSelectParameterFile, 2);
            this.buttonSelectParameterFile.Location = new Point(3, 3);
            this.buttonSelectParameterFile.Name = "buttonSelectParameterFile";
            this.buttonSelectParameterFile.Size = new Size(214, 39);
            this.buttonSelectParameterFile.TabIndex = 9;
            this.buttonSelectParameterFile.Text = "Select Parameter File";
            this.buttonSelectParameterFile.UseVisualStyleBackColor = true;
            this.buttonSelectParameterFile.Click += new EventHandler(this.ButtonSelectParameterFile_Click);
            // 
            // buttonSelectDefault
            // 
            this.buttonSelectDefault.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonSelectDefault.Location = new Point(223, 404);
            this.buttonSelectDefault.Name = "buttonSelectDefault";
            this.buttonSelectDefault.Size = new Size(104, 34);
            this.buttonSelectDefault.TabIndex = 6;
            this.buttonSelectDefault.Text = "Select Default";
            this.buttonSelectDefault.UseVisualStyleBackColor = true;
            this.buttonSelectDefault.Click += new EventHandler(this.ButtonSelectDefault_Click);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 6;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667f));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667f));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667f));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667f));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667f));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667f));
            this.tableLayoutPanel.Controls.Add(this.buttonSelectParameterFile, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.buttonWriteToDevice, 4, 2);
            this.tableLayoutPanel.Controls.Add(this.buttonClose, 5, 2);
            this.tableLayoutPanel.Controls.Add(this.buttonSelectDefault, 2, 2);
            this.tableLayoutPanel.Controls.Add(this.buttonDeselectAll, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.buttonSelectAll, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.lblParameterFile, 2, 0);
            this.tableLayoutPanel.Controls.Add(this.ParaDataGridView, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.progressBar, 5, 0);
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.MinimumSize = new Size(664, 441);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10.26895f));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 80.92909f));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 9.046454f));
            this.tableLayoutPanel.Size = new Size(664, 441);
            this.tableLayoutPanel.TabIndex = 10;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.Location = new Point(553, 11);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(108, 23);
            this.progressBar.Style = ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 10;
            this.progressBar.Visible = false;
            // 
            // Form_ParameterSetImport
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(664, 441);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_ParameterSetImport";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Import Parameter Set";
            this.FormClosed += new FormClosedEventHandler(this.Form_ParameterSetImport_FormClosed);
            this.Shown += new EventHandler(this.Form_LoadParameterSet_Shown);
            ((ISupportInitialize)this.ParaDataGridView).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
