/*
 * Loads two parameter sets, a left and a right one, and shows them side by side in a grid with a
 * per-entry compare state and four visibility filters. A button click runs LoadCompareParameter
 * for one side, which reads either an encrypted XML .mps file into xmlParamData or an .apf file
 * plus its matching device description into akfList. LoadData then empties that side in
 * compareList, drops entries that are empty on both sides, copies the freshly read buffer into
 * that side, and calls FillDataGrid. The first file picked fixes fileMode, and the dialog then
 * offers only that extension until both sides are cleared again. FillDataGrid recomputes compare
 * states only while both sides are loaded, and it rebuilds every table row on each load, cancel
 * and filter change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Serilog;

namespace CYBERA
{
    //-----------------------------------------------------------------------------
    public partial class Form_ParameterCompare : Form
    {
        /// <summary>
        /// Side indices, used for the side argument, for filesLoaded and for each
        /// ParameterCompareData.parData array.
        /// </summary>
        public const int PAR_LEFT = 0;
        public const int PAR_RIGHT = 1;

        /// <summary>
        /// FILE_MODE_NUL means no side has fixed the file type yet, so the dialog accepts both
        /// extensions; the first successful pick sets MPS or APF.
        /// </summary>
        public const int FILE_MODE_NUL = 0;
        public const int FILE_MODE_MPS = 1;
        public const int FILE_MODE_APF = 2;

        /// <summary>
        /// Column names of ParameterTable; FillDataGrid also uses them to address grid cells, which
        /// works because the grid generates its columns from the table with the same names.
        /// </summary>
        private const string COL_ADDR = "Address";
        private const string COL_NAME_LEFT = "Name Left";
        private const string COL_VALUE_LEFT = "Value Left";
        private const string COL_COMPARE = "Compare State";
        private const string COL_NAME_RIGHT = "Name Right";
        private const string COL_VALUE_RIGHT = "Value Right";

        /// <summary>
        /// Filled in the Shown handler from MdiParent.
        /// </summary>
        private Form_Main MainForm;
        //-----------------------------------------------------------------------------
        private Settings settings;
        private List<string> EnumStrings = new List<string>();
        /// <summary>
        /// A single read buffer for both sides: it holds only the most recently loaded .mps file,
        /// and ReadMpsParameter copies it into whichever side was just picked; Cancel sets it to
        /// null so that side then receives nothing.
        /// </summary>
        private XmlParamData xmlParamData = new XmlParamData();
        private PD16APF apfData;

        private PD16AKF akfData;
        /// <summary>
        /// One display row built from an APF value and its description; group headlines carry
        /// parAdr 0 and an empty value.
        /// </summary>
        private class AkfList
        {
            public int parAdr;
            public DType dataType;
            public string name = "";
            public string value = "";

            public AkfList() { }
            public AkfList(int p, string parName, string parValue, DType dt)
            {
                parAdr = p;
                name = parName;
                value = parValue;
                dataType = dt;
            }
        }
        /// <summary>
        /// Keyed by the description's position rather than by parameter address, so rows follow the
        /// description's order; key 0 is the device headline. Keys must be unique across the
        /// headline, the groups and the positions, since SortedList.Add throws ArgumentException on
        /// a duplicate.
        /// </summary>
        private SortedList<int, AkfList> akfList = new SortedList<int, AkfList>();

        /// <summary>
        /// Data source of the grid; FillDataGrid clears it and appends every visible row again.
        /// </summary>
        private DataTable ParameterTable = new DataTable();
        private ToolTip toolTipLeft = new ToolTip();
        private ToolTip toolTipRight = new ToolTip();

        bool[] filesLoaded = new bool[2];

        /// <summary>
        /// Merged view of both sides, keyed by address for .mps files and by description position
        /// for .apf files. Sorting by key makes each group headline come before its members, which
        /// the headline logic in FillDataGrid relies on.
        /// </summary>
        SortedList<int, ParameterCompareData> compareList = new SortedList<int, ParameterCompareData>();

        /// <summary>
        /// Compare-cell colours: orange for a different name or value, red for a data type error,
        /// green for OK; GroupHeaderStyle makes headline cells bold.
        /// </summary>
        DataGridViewCellStyle ErrorCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle WarnCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle OKcellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle GroupHeaderStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle CheckBoxLocked = new DataGridViewCellStyle();


        /// <summary>
        /// Access rights given to every APF entry, because the APF data read here carries none;
        /// FillDataGrid passes them to the write-permission check of the read-only filter.
        /// </summary>
        const UInt16 WRITE_PERMISSIONS = 0xAAAA;

        private int fileMode;

        /// <summary>
        /// Filter states copied from the check list's ItemCheck event; CheckState.Unchecked hides
        /// the matching compare state.
        /// </summary>
        CheckState showDiffNames;
        CheckState showDiffValues;
        CheckState showEquals;
        CheckState showReadOnly;

        /// <summary>
        /// Indexed by (int)parImpCompState, so the order must follow the ParImpCompare values noted
        /// beside each text; index 0 shows an empty compare cell.
        /// </summary>
        string[] parImpCompareStr = {
            "",
            "OK",               // 1
            "only device",      // 2
            "only import",      // 3
            "Datatype Error",    // 4
            "diff Name",        // 5
            "diff Value",       // 6
        };

        public Form_ParameterCompare()
        {
            // Must run first, because it creates the controls and wires the ItemCheck handler that
            // the check loop below triggers.
            InitializeComponent();

            settings = Settings.Instance;

            Log.Information("Form_ParameterCompare:Open:" + Text);

            ErrorCellStyle.BackColor = Color.Red;
            ErrorCellStyle.ForeColor = Color.White;
            WarnCellStyle.BackColor = Color.Orange;
            WarnCellStyle.ForeColor = Color.White;
            OKcellStyle.BackColor = Color.Green;
            OKcellStyle.ForeColor = Color.White;
            GroupHeaderStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0f, System.Drawing.FontStyle.Bold);


            // All columns are strings, so addresses keep their four-digit hex or decimal text
            // form.
            ParameterTable.Columns.Add(COL_ADDR, typeof(string));
            ParameterTable.Columns.Add(COL_NAME_LEFT, typeof(string));
            ParameterTable.Columns.Add(COL_VALUE_LEFT, typeof(string));
            ParameterTable.Columns.Add(COL_COMPARE, typeof(string));
            ParameterTable.Columns.Add(COL_NAME_RIGHT, typeof(string));
            ParameterTable.Columns.Add(COL_VALUE_RIGHT, typeof(string));

            // Binding creates one text column per table column; this is why the loop below can
            // cast each grid column to DataGridViewTextBoxColumn.
            ParaDataGridView.DataSource = ParameterTable;
            ParaDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            ParaDataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            ParaDataGridView.RowHeadersVisible = false;
            ParaDataGridView.AllowUserToAddRows = false;
            ParaDataGridView.AllowUserToOrderColumns = false;
            // Selection colours equal the normal colours, so a selected cell looks unselected and
            // the compare colours stay readable.
            ParaDataGridView.DefaultCellStyle.SelectionBackColor = ParaDataGridView.DefaultCellStyle.BackColor;
            ParaDataGridView.DefaultCellStyle.SelectionForeColor = ParaDataGridView.DefaultCellStyle.ForeColor;
            // Sorting stays off because FillDataGrid styles cells by row index
            // ParameterTable.Rows.Count - 1, which only matches the grid row while rows remain in
            // append order.
            foreach (DataGridViewTextBoxColumn column in ParaDataGridView.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            // Each SetItemChecked raises ItemCheck, which copies Checked into the four show fields
            // and redraws; skipping this would leave them at Unchecked and hide every compared
            // row.
            for (int i = 0; i < checkedListBox_Filter.Items.Count; i++)
                checkedListBox_Filter.SetItemChecked(i, true);

            filesLoaded[PAR_LEFT] = false;
            filesLoaded[PAR_RIGHT] = false;
            fileMode = FILE_MODE_NUL;
        }

        /// <summary>
        /// Gives the grid focus as soon as the pointer rests on it, so mouse-wheel input reaches it
        /// without a click first.
        /// </summary>
        private void ParamTable_MouseHover(object sender, EventArgs e)
        {
            ((DataGridView)sender).Focus();
        }

        /// <summary>
        /// Picks a file for one side: OK reads it into the shared buffer, Cancel clears that side,
        /// and both paths end in LoadData(side) to merge and redraw.
        /// </summary>
        private void LoadCompareParameter(int side)
        {
            DialogResult = DialogResult.None;

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Load Parameter Set";
            ofd.InitialDirectory = settings.ParameterPath;
            switch (fileMode)
            {
                case FILE_MODE_MPS:
                    ofd.Filter = "Parameter Set|*.mps";
                    break;
                case FILE_MODE_APF:
                    ofd.Filter = "Parameter Set|*.apf";
                    break;
                default:
                    ofd.Filter = "Parameter Set|*.mps;*.apf";
                    break;
            }
            DialogResult rc = ofd.ShowDialog();
            switch (rc)
            {
                case DialogResult.OK:
                    {
                        // Remembers the folder so the next dialog opens there.
                        settings.ParameterPath = Path.GetDirectoryName(ofd.FileName);

                        // Only the first file fixes the mode. The extension match is
                        // case-sensitive, so a file ending in ".MPS" leaves the mode at NUL;
                        // nothing is then read, and LoadData only empties this side.
                        if (fileMode == FILE_MODE_NUL)
                        {
                            switch (Path.GetExtension(ofd.FileName))
                            {
                                case ".mps":
                                    fileMode = FILE_MODE_MPS;
                                    break;
                                case ".apf":
                                    fileMode = FILE_MODE_APF;
                                    break;
                            }
                        }

                        // The path label is set before reading, so it shows the chosen file even
                        // when reading then fails.
                        switch (side)
                        {
                            case PAR_LEFT:
                                lblLeftParameterFile.Text = ofd.FileName;
                                break;
                            case PAR_RIGHT:
                                lblRightParameterFile.Text = ofd.FileName;
                                break;
                        }
                        switch (fileMode)
                        {
                            case FILE_MODE_MPS:
                                {
                                    // Exceptions from decryption or XML parsing are not caught
                                    // here and leave the click handler.
                                    xmlParamData = DecryptAndDeserialize<XmlParamData>(ofd.FileName, TalmeroMPS.encryptionKey);

                                    switch (side)
                                    {
                                        case PAR_LEFT:
                                            toolTipLeft.SetToolTip(lblLeftParameterFile, xmlParamData.ToolTip());
                                            lbl_InfoLeft.Text = xmlParamData.device;
                                            filesLoaded[PAR_LEFT] = true;
                                            break;
                                        case PAR_RIGHT:
                                            toolTipRight.SetToolTip(lblRightParameterFile, xmlParamData.ToolTip());
                                            lbl_InfoRight.Text = xmlParamData.device;
                                            filesLoaded[PAR_RIGHT] = true;
                                            break;
                                    }
                                }
                                break;
                            case FILE_MODE_APF:
                                {
                                    // akfList is cleared first, so only this file's rows reach
                                    // ReadApfParameter.
                                    apfData = new PD16APF(ofd.FileName);
                                    akfList.Clear();
                                    if (apfData.Open(out string err))
                                    {
                                        // The description id is deviceId times 1,000,000 plus the
                                        // value of APF parameter 0x2 times 100; for example,
                                        // deviceId 12 and a value of 3 give 12,000,300.
                                        UInt32 AkfId = (UInt32)(apfData.deviceId * 1000000);
                                        AkfId += (UInt32)(apfData.apfParSet[0x2].value * 100);

                                        akfData = new PD16AKF(AkfId);
                                        // If the description fails to open or has no parameters,
                                        // the side is not marked as loaded, no message appears,
                                        // and akfList stays empty for LoadData.
                                        if (akfData.Open(0))
                                        {
                                            if (akfData.ParameterCount() > 0)
                                            {

                                                // Position 0 carries the device name as the top
                                                // headline, followed by one headline per description
                                                // group.
                                                akfList.Add(0, new AkfList(0, akfData.DeviceName, "", DType.GroupHeadline));
                                                foreach (var grp in akfData.GetGroupList())
                                                {
                                                    akfList.Add(grp.Key, new AkfList(0, grp.Value, "", DType.GroupHeadline));
                                                }

                                                // Only APF entries that the description knows become
                                                // rows. Digits2Value turns the raw number into
                                                // display text, and every value row is typed U32, so
                                                // two APF sides never differ in data type for a
                                                // value entry.
                                                foreach (var apfPar in apfData.apfParSet)
                                                {
                                                    PD16AKF.AkfParSet akfPar = akfData.GetParameter(apfPar.Key);
                                                    if (akfPar != null)
                                                    {
                                                        double val;
                                                        string sVal;
                                                        akfData.Digits2Value(apfPar.Key, (uint)apfPar.Value.value, out val, out sVal);

                                                        // Stored under the description position, while
                                                        // parAdr keeps the APF key.
                                                        akfList.Add(akfPar.position, new AkfList(apfPar.Key, akfPar.name, sVal, DType.U32)); 
                                                    }
                                                }

                                                switch (side)
                                                {
                                                    case PAR_LEFT:
                                                        toolTipLeft.SetToolTip(lblLeftParameterFile, akfData.AkfFile);
                                                        lbl_InfoLeft.Text = akfData.DeviceName;
                                                        filesLoaded[PAR_LEFT] = true;
                                                        break;
                                                    case PAR_RIGHT:
                                                        toolTipRight.SetToolTip(lblRightParameterFile, akfData.AkfFile);
                                                        lbl_InfoRight.Text = akfData.DeviceName;
                                                        filesLoaded[PAR_RIGHT] = true;
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // On a read error the side is not marked loaded; LoadData
                                        // still runs with the now empty akfList.
                                        TalmeroMessageBox.Show("APF read error\n\n" + err, "Read Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                }
                                break;
                        }
                        LoadData(side);
                    }
                    break;

                // Cancel unloads this side. Clearing the buffers makes the following LoadData add
                // nothing, and the states are reset because FillDataGrid does not recompute them
                // while only one side is loaded.
                case DialogResult.Cancel:
                    xmlParamData = null;
                    akfList.Clear();
                    for (int i = 0; i < compareList.Count; i++)
                        compareList.Values[i].parImpCompState = ParImpCompare.UNDEFINED;

                    switch (side)
                    {
                        case PAR_LEFT:
                            lblLeftParameterFile.Text = "";
                            lbl_InfoLeft.Text = "";
                            toolTipLeft.SetToolTip(lblLeftParameterFile, "");
                            filesLoaded[PAR_LEFT] = false;
                            break;
                        case PAR_RIGHT:
                            lblRightParameterFile.Text = "";
                            lbl_InfoRight.Text = "";
                            toolTipRight.SetToolTip(lblRightParameterFile, "");
                            filesLoaded[PAR_RIGHT] = false;
                            break;
                    }
                    LoadData(side);

                    // Once both sides are empty, the next pick may choose either file type again.
                    if (!filesLoaded[0] && !filesLoaded[1])
                        fileMode = FILE_MODE_NUL;
                    break;
            }
        }

        /// <summary>
        /// Decrypts a file with DES and deserializes the plaintext XML as T. TalmeroMPS.cipherKey
        /// is the key, and the encryptionKey argument is passed in the IV position; both are taken
        /// as UTF-8 bytes and must come to the 8 bytes DES needs, or CreateDecryptor throws. The
        /// file is opened shared for reading, and both streams are disposed once deserializing
        /// returns.
        /// </summary>
        private T DecryptAndDeserialize<T>(string filename, string encryptionKey)
        {
            ICryptoTransform cryptoTransform = new DESCryptoServiceProvider().CreateDecryptor(Encoding.UTF8.GetBytes(TalmeroMPS.cipherKey),
                                                                                              Encoding.UTF8.GetBytes(encryptionKey));

            using (FileStream inputStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (CryptoStream outputStream = new CryptoStream(inputStream, cryptoTransform, CryptoStreamMode.Read))
            {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                return (T)xml.Deserialize(outputStream);
            }
        }


        /// <summary>
        /// Replaces one side of the merged list. Every entry's side is first reset to an empty
        /// ParameterImportData, and entries whose two sides are then both DType.UNDEFINED are
        /// collected. They are removed in a second loop, because removing from a SortedList while
        /// enumerating it throws. For example, if only the left side held keys 1 and 2, reloading
        /// the left side drops both before the new file is added.
        /// </summary>
        private void LoadData(int side)
        {
            List<int> delList = new List<int>();

            Log.Debug($"LoadData {side}");

            foreach (var par in compareList)
            {
                par.Value.parData[side] = new ParameterImportData();

                if ((par.Value.parData[0].dataType == DType.UNDEFINED) && (par.Value.parData[1].dataType == DType.UNDEFINED))
                {
                    delList.Add(par.Key);
                }
            }
            Log.Debug("DelList[{0}]", delList.Count);
            foreach (var par in delList)
            {
                compareList.Remove(par);
            }


            // With FILE_MODE_NUL neither reader runs, so the side simply stays empty.
            switch (fileMode)
            {
                case FILE_MODE_MPS:
                    ReadMpsParameter(side);
                    break;
                case FILE_MODE_APF:
                    ReadApfParameter(side);
                    break;
            }
            Log.Debug("compareList.Count:{0}", compareList.Count);

            FillDataGrid();
        }

        /// <summary>
        /// Copies the buffered .mps parameters into one side, keyed by ParAddr; a new key first
        /// gets empty data on both sides so the other side reads as absent.
        /// </summary>
        private void ReadMpsParameter(int side)
        {
            if (null == xmlParamData) return;

            foreach (var par in xmlParamData.parSet)
            {
                ParameterImportData data = new ParameterImportData
                {
                    grpHeader = (par.DataType == DType.GroupHeadline) ? true : false,
                    address = par.ParAddr,
                    name = par.Name,
                    dataType = par.DataType,
                    accessRights = par.AccessRights,
                    defaultImport = par.DefaultImport,
                };
                // Also returns the enum index, which FillDataGrid compares instead of the text for
                // enum parameters.
                data.value = ValueConversion.ParameterToString(par, xmlParamData.EnumStrings, out data.enumIdx);

                if (!compareList.TryGetValue(data.address, out var valueList))
                {
                    compareList.Add(data.address, new ParameterCompareData());
                    compareList[data.address].parData[0] = new ParameterImportData();
                    compareList[data.address].parData[1] = new ParameterImportData();
                }
                // Entries the user may not view keep their row, with name and value masked; two
                // masked entries of the same type therefore compare as OK.
                if (!Form_UserSetting.UserLevelViewPermission(data.accessRights))
                {
                    data.name = "---";
                    data.value = "---";
                }

                compareList[data.address].parData[side] = data;
            }
        }
        /// <summary>
        /// Copies akfList into one side, keyed by description position; every entry gets
        /// WRITE_PERMISSIONS and default import, and no view masking is applied.
        /// </summary>
        private void ReadApfParameter(int side)
        {
            foreach (var par in akfList)
            {
                ParameterImportData data = new ParameterImportData
                {
                    grpHeader = par.Value.dataType == DType.GroupHeadline,
                    address = par.Value.parAdr,
                    name = par.Value.name,
                    value = par.Value.value,
                    dataType = par.Value.dataType,
                    accessRights = WRITE_PERMISSIONS,
                    defaultImport = true,
                };

                // A new key gets empty data on both sides first, so the other side reads as
                // absent.
                if (!compareList.TryGetValue(par.Key, out var valueList))
                {
                    compareList.Add(par.Key, new ParameterCompareData());
                    compareList[par.Key].parData[0] = new ParameterImportData();
                    compareList[par.Key].parData[1] = new ParameterImportData();
                }
                    
                compareList[par.Key].parData[side] = data;
                Log.Debug($"add APF data[{side}]:{par.Key}");
            }
        }

        /// <summary>
        /// Rebuilds the grid rows from compareList under the current filters. Headline entries are
        /// held back and written only just before the first following entry that passes the
        /// filters, so a group whose members are all hidden disappears. Afterwards, column widths
        /// that shrank are restored, and the form widens if the columns no longer fit.
        /// </summary>
        private void FillDataGrid()
        {
            bool grp;
            // Widths before the rebuild, used to undo shrinking caused by the AllCells autosize.
            Int32[] columnWidthArray = new Int32[ParaDataGridView.Columns.Count];
            Int32 width = ParaDataGridView.Columns.GetColumnsWidth(DataGridViewElementStates.Displayed);
            KeyValuePair<int, ParameterCompareData> grpEntry = new KeyValuePair<int, ParameterCompareData>();

            grp = false;
            for (int i = 0; i < ParaDataGridView.Columns.Count; i++)
                columnWidthArray[i] = ParaDataGridView.Columns[i].Width;

            ParameterTable.Rows.Clear();

            ParaDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            foreach (var cmpPar in compareList)
            {
                // Checks run in this order: data type, headline, value, name. An entry present on
                // one side only has an empty side whose data type differs, so it counts as a data
                // type error. Enum values with different texts but equal indices, such as "On" and
                // "Enabled" both at index 1, count as OK.
                if (filesLoaded[PAR_LEFT] && filesLoaded[PAR_RIGHT])
                {
                    if (cmpPar.Value.parData[PAR_LEFT].dataType != cmpPar.Value.parData[PAR_RIGHT].dataType)
                    {
                        cmpPar.Value.parImpCompState = ParImpCompare.DATATYPE_ERR;
                    }
                    else if (cmpPar.Value.parData[PAR_LEFT].grpHeader)
                    {
                        cmpPar.Value.parImpCompState = ParImpCompare.UNDEFINED;
                    }
                    else if (cmpPar.Value.parData[PAR_LEFT].value != cmpPar.Value.parData[PAR_RIGHT].value)
                    {
                        if (cmpPar.Value.parData[PAR_LEFT].dataType == DType.Enum)
                        {
                            if (cmpPar.Value.parData[PAR_LEFT].enumIdx != cmpPar.Value.parData[PAR_RIGHT].enumIdx)
                                cmpPar.Value.parImpCompState = ParImpCompare.DIFF_VALUE;
                            else
                                cmpPar.Value.parImpCompState = ParImpCompare.OK;

                        }
                        else
                            cmpPar.Value.parImpCompState = ParImpCompare.DIFF_VALUE;
                    }
                    else if (cmpPar.Value.parData[PAR_LEFT].name != cmpPar.Value.parData[PAR_RIGHT].name)
                    {
                        cmpPar.Value.parImpCompState = ParImpCompare.DIFF_NAME;
                    }
                    else
                    {
                        cmpPar.Value.parImpCompState = ParImpCompare.OK;
                    }
                }

                // A headline replaces any pending one and is itself never filtered; it is only
                // remembered here.
                if (cmpPar.Value.parData[0].grpHeader || cmpPar.Value.parData[1].grpHeader)
                {
                    grpEntry = cmpPar;
                    grp = true;
                }
                else if ((showEquals == CheckState.Unchecked) && (cmpPar.Value.parImpCompState == ParImpCompare.OK))
                {
                    // skip
                }
                else if ((showDiffNames == CheckState.Unchecked) && (cmpPar.Value.parImpCompState == ParImpCompare.DIFF_NAME))
                {
                    // skip
                }
                else if ((showDiffValues == CheckState.Unchecked) && (cmpPar.Value.parImpCompState == ParImpCompare.DIFF_VALUE))
                {
                    // skip
                }
                else if ((showReadOnly == CheckState.Unchecked) && !Form_UserSetting.UserLevelAnyWritePermission(cmpPar.Value.parData[1].accessRights) && !Form_UserSetting.UserLevelAnyWritePermission(cmpPar.Value.parData[0].accessRights))
                {
                    // skip
                }
                else
                {
                    // Writes the pending headline before its first visible member. Keys are
                    // formatted as four hex digits for .mps and four decimal digits for .apf, so
                    // key 26 shows as "001A" or "0026".
                    if (grp)
                    {
                        ParameterTable.Rows.Add(new Object[] {
                            (fileMode == FILE_MODE_MPS) ? grpEntry.Key.ToString("X04") : grpEntry.Key.ToString("D04"),
                            grpEntry.Value.parData[0].name,
                            grpEntry.Value.parData[0].value,
                            parImpCompareStr[(int)grpEntry.Value.parImpCompState],
                            grpEntry.Value.parData[1].name,
                            grpEntry.Value.parData[1].value,
                        });
                        // The just-added table row is the last grid row, because rows are only
                        // appended and sorting is off.
                        if (grpEntry.Value.parData[0].dataType == DType.GroupHeadline)
                        {
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_ADDR].Style = GroupHeaderStyle;
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_NAME_LEFT].Style = GroupHeaderStyle;
                        }
                        if (grpEntry.Value.parData[1].dataType == DType.GroupHeadline)
                        {
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_ADDR].Style = GroupHeaderStyle;
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_NAME_RIGHT].Style = GroupHeaderStyle;
                        }

                        grp = false;
                    }
                    ParameterTable.Rows.Add(new Object[] {
                        (fileMode == FILE_MODE_MPS) ? cmpPar.Key.ToString("X04") : cmpPar.Key.ToString("D04"),
                        cmpPar.Value.parData[0].name,
                        cmpPar.Value.parData[0].value,
                        parImpCompareStr[(int)cmpPar.Value.parImpCompState],
                        cmpPar.Value.parData[1].name,
                        cmpPar.Value.parData[1].value,
                    });

                    // UNDEFINED gets no style, so the compare cell keeps the default colours.
                    switch (cmpPar.Value.parImpCompState)
                    {
                        case ParImpCompare.DIFF_NAME:
                        case ParImpCompare.DIFF_VALUE:
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_COMPARE].Style = WarnCellStyle;
                            break;
                        case ParImpCompare.DATATYPE_ERR:
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_COMPARE].Style = ErrorCellStyle;
                            break;
                        case ParImpCompare.OK:
                            ParaDataGridView.Rows[ParameterTable.Rows.Count - 1].Cells[COL_COMPARE].Style = OKcellStyle;
                            break;
                    }
                }
            }
            Log.Debug("ParamRowCount:{0}", ParameterTable.Rows.Count);

            // Reset old column width if to small
            Int32 widthNew = 0;
            for (int i = 0; i < ParaDataGridView.Columns.Count; i++)
                widthNew += ParaDataGridView.Columns[i].Width;
            // If autosizing made the columns narrower than before, the old widths return; the
            // autosize mode is switched to None first, otherwise it would override them again.
            if (width > ParaDataGridView.Columns.GetColumnsWidth(DataGridViewElementStates.Displayed))
            {
                Log.Debug("set old Width");
                ParaDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                for (int i = 0; i < ParaDataGridView.Columns.Count; i++)
                    ParaDataGridView.Columns[i].Width = columnWidthArray[i];
            }
            // Resize ParaDataGridView if to small
            int newWidth = ParaDataGridView.Columns.GetColumnsWidth(DataGridViewElementStates.Displayed) - ParaDataGridView.Size.Width;
            // If the columns are wider than the grid, maximum and minimum width both grow by the
            // excess plus 20; for example, 760 columns on a 718 grid add 62, so 750 becomes 812,
            // and the form is held at that width.
            if (newWidth > 0)
            {
                Log.Debug("+Width {0}", newWidth);
                newWidth += 20;
                MaximumSize = new Size(MaximumSize.Width + newWidth, MaximumSize.Height);
                MinimumSize = new Size(MaximumSize.Width, MinimumSize.Height);
            }
        }

        // Scrollt Table auf gewünschte Position, wenn möglich.
        private void ScrollTable(int Position)
        {
            // Gewünschte Position + 2 Zeilen darunter
            Position += 2;

            // Wenn gewünschte Position nach dem Scrollen außerhalb des Bildschirms wäre
            if (Position > ParaDataGridView.RowCount)
                Position = ParaDataGridView.RowCount;

            // Check value = Position - ParaDataGridView.DisplayedRowCount(false) <= ParaDataGridView.FirstDisplayedScrollingRowIndex <= Position
            if (Position > ParaDataGridView.DisplayedRowCount(false))
                ParaDataGridView.FirstDisplayedScrollingRowIndex = Position - ParaDataGridView.DisplayedRowCount(false);
            else
                ParaDataGridView.FirstDisplayedScrollingRowIndex = 0;
        }

        private void Form_ParameterCompare_Load(object sender, EventArgs e)
        {
        }

        private void buttonCompare_Click(object sender, EventArgs e)
        {

        }

        private void buttonSelectLeftParameterFile_Click(object sender, EventArgs e)
        {
            LoadCompareParameter(PAR_LEFT);
        }

        private void buttonSelectRightParameterFile_Click(object sender, EventArgs e)
        {
            LoadCompareParameter(PAR_RIGHT);
        }

        /// <summary>
        /// ItemCheck fires before the item's state changes, so e.NewValue is the value that must be
        /// stored; the indices follow the item order set in the designer.
        /// </summary>
        private void checkedListBox_Filter_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            Log.Debug("ListBox_Filter_ItemCheck[{0}]{1}", e.Index, e.NewValue);
            switch (e.Index)
            {
                case 0:
                    showDiffNames = e.NewValue;
                    break;
                case 1:
                    showDiffValues = e.NewValue;
                    break;
                case 2:
                    showEquals = e.NewValue;
                    break;
                case 3:
                    showReadOnly = e.NewValue;
                    break;
            }
            FillDataGrid();
        }

        // Form closed, save form setting
        private void Form_ParameterCompare_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves bounds and window state under the window title and clears the ReOpen flag that
            // Shown set.
            settings.Bounds(WndType.Custom, Text, DesktopBounds, WindowState);

            settings.ReOpen(Text, false);
            Log.Information("Form_ParameterCompare:Close");
        }

        private void Form_ParameterCompare_Shown(object sender, EventArgs e)
        {
            // Expects an MDI parent of type Form_Main; the cast throws if it is another form type.
            MainForm = (Form_Main)MdiParent;

            // Restores the stored bounds for this title if any exist, then sets the ReOpen flag
            // for this title.
            Rectangle dBounds = settings.Bounds(WndType.Custom, Text, out var wState);
            if (dBounds != Rectangle.Empty)
            {
                StartPosition = FormStartPosition.Manual;
                DesktopBounds = dBounds;
            }
            settings.ReOpen(Text, true);
        }

    }
}
