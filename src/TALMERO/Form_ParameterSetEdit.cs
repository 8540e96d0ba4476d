/*
 * Opens a parameter-set file (.mps or .apf), shows its parameters group by group in generated
 * controls, lets the user edit them and saves the result. Loading reads the file into ps.
 * PrepareData then clones every parameter into an untouched origin copy and an editable user copy,
 * held in paramData. LoadData builds one scrollable table per visible group and lists each table
 * in the group selector. Edits flow from the value controls' handlers into userData, through
 * WriteParaValue for clamping and into UpdateDisplayedValue, which compares user with origin to
 * show or hide each row's revert button. Every handler finds its parameter through the ParIdx
 * stored in the control's Tag, so that index must equal the parameter's position in paramData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Linq;
using System.IO;

namespace CYBERA
{
    public partial class Form_ParameterSetEdit : Form
    {
        /// <summary>
        /// Assigned from MdiParent when the form is first shown, so it is null until then.
        /// </summary>
        private Form_Main MainForm;

        /// <summary>
        /// Chooses the writer in CreateSaveData; FILE_MODE_NUL is the state before any file is
        /// chosen and makes saving do nothing.
        /// </summary>
        public const int FILE_MODE_NUL = 0;
        public const int FILE_MODE_MPS = 1;
        public const int FILE_MODE_APF = 2;

        private Settings settings;
        /// <summary>
        /// Filled by the reader's Read call through ref; while it is empty, showing the form opens
        /// the file dialog at once.
        /// </summary>
        private string selectedFile = "";
        private int fileMode = FILE_MODE_NUL;
        /// <summary>
        /// ParIdx of the first parameter assigned to the group last shown by
        /// SelectVisibleParamTable.
        /// </summary>
        private int groupParamStartIdx = 0;

        private const string FILTER_SHOW_ALL = "Show All";
        private const string FILTER_ONLY_EDITABLE = "Only Editable";

        /// <summary>
        /// A limit in UTF-8 bytes, not characters. ParamValueTextBox_TextChanged enforces it and
        /// the Talmero string tooltip quotes it.
        /// </summary>
        private const int MaxParaStringLength = 40;

        /// <summary>
        /// Assigned only by LoadAPF. PD16 tooltips, value-to-digit conversions and APF saving all
        /// go through this object and its akfData.
        /// </summary>
        private PD16APF apf;
        /// <summary>
        /// The set as read from disk. paramData works on clones of its parameters, and the save
        /// methods copy the edited values back into it before writing.
        /// </summary>
        private GenParameterSet ps = new GenParameterSet();

        /// <summary>
        /// One scrollable table per shown group, indexed by grpIdx and by the position in the group
        /// selector list; a slot whose empty group was removed holds null.
        /// </summary>
        TableLayoutPanel[] ParamGroupTable = new TableLayoutPanel[0];

        /// <summary>
        /// Restores the window bounds saved under the form's title, if there are any, before the
        /// form appears.
        /// </summary>
        public Form_ParameterSetEdit()
        {
            InitializeComponent();

            settings = Settings.Instance;
            timer.Start();
            Serilog.Log.Information("Form_ParameterSetEdit:Open:" + Text);

            System.Windows.Forms.FormWindowState ws;

            Rectangle r = settings.Bounds(WndType.Custom, Text, out ws);
            // Rectangle.Empty means no bounds were stored, so the default start position is kept.
            if (r != Rectangle.Empty)
            {
                StartPosition = FormStartPosition.Manual;
                DesktopBounds = r;
            }
            settings.ReOpen(Text, false);
        }

        /// <summary>
        /// Pairs one parameter with the controls of its generated row and its edit state.
        /// originData holds the value as loaded or last saved and userData the value being edited;
        /// dataChanged records whether they differ so the row's revert button can be shown. grpIdx
        /// is the group table the row lives in and is -1 until a group is known.
        /// </summary>
        private class ParamCtrl
        {
            public System.Windows.Forms.Label numberLabel;
            public System.Windows.Forms.Label nameLabel;
            public System.Windows.Forms.Control valueControl;
            public System.Windows.Forms.Label unitLabel;
            public System.Windows.Forms.Button btnRevert;
            public System.Windows.Forms.ToolTip toolTip;
            public bool dataChanged;
            public int grpIdx;

            /// <summary>
            /// Drives select-all on the first click: Enter sets True, the first MouseUp selects all
            /// and switches to True_DoNotSelectAll, and Leave resets it to False.
            /// </summary>
            public FocusState ControlIsFocused;

            public Parameter originData = new Parameter();
            public Parameter userData = new Parameter();

            /// <summary>
            /// Holds the last text that passed the byte-length check; it is restored when an edit
            /// pushes the text over MaxParaStringLength.
            /// </summary>
            public string LastText = ""; //fuer TextChanged Event
        }
        /// <summary>
        /// Parallel to ps.parameter: entry i belongs to parameter i, including group headlines,
        /// which never get controls.
        /// </summary>
        private ParamCtrl[] paramData;
        private System.Windows.Forms.ToolTip mpsToolTip = new System.Windows.Forms.ToolTip();

        /// <summary>
        /// Shared Talmero enum text table; each parameter's EnumValues hold indices into it.
        /// </summary>
        private List<string> enumStrings = new List<string>();

        /// <summary>
        /// Count of GroupHeadline entries from PrepareData, used to size ParamGroupTable.
        /// </summary>
        private int noOfGroups = 0;
        /// <summary>
        /// True while an editable value text box has focus. The hover handlers then leave focus
        /// alone, because moving it would end the edit, and Leave would redisplay the stored value.
        /// </summary>
        private bool AnyTextBoxFocused = false;

        //////////////////////////////////////////////////////////

        private void Form_DevicePanel_Shown(object sender, EventArgs e)
        {
            // The cast throws if the form has a parent of another type; with no parent, MainForm
            // stays null.
            MainForm = (Form_Main)MdiParent;

            // M-131
            checkBox_Filter.Text = checkBox_Filter.Checked ? FILTER_ONLY_EDITABLE : FILTER_SHOW_ALL;

            // deactivate filter, revert stuff and serial / mode stuff until a file has been selected
            checkBox_Filter.Enabled = false;
            // These stay disabled until LoadData finds parameters, so saving, reverting and
            // filtering cannot run against an empty view.
            buttonRevertAll.Enabled = false;
            button_Save.Enabled = false;
            button_SaveAs.Enabled = false;

            // Opens the file dialog straight away on the first showing, because the form has
            // nothing to display without a file.
            if (selectedFile.Length == 0)
                LoadParameterSet();
        }

        //////////////////////////////////////////////////////////

        private void LoadParameterSet()
        {
            // A cancelled dialog changes nothing and leaves the current set and its tables in
            // place.
            OpenFileDialog dlgFileOpen = new OpenFileDialog();

            dlgFileOpen.Title = "Load Parameter Set";
            dlgFileOpen.InitialDirectory = settings.ParameterPath;
            dlgFileOpen.Filter = "Parameter Set|*.mps;*.apf";

            if (dlgFileOpen.ShowDialog() == DialogResult.OK)
            {
                // The previous set is dropped as soon as a file is chosen, before the reader runs.
                ps = new GenParameterSet();

                // Path.GetExtension keeps the dot and the letter case, so only lower-case .mps and
                // .apf match. fileMode records the format so the matching save path is used later.
                switch (Path.GetExtension(dlgFileOpen.FileName))
                {

                    case ".mps":
                        {
                            fileMode = FILE_MODE_MPS;
                            LoadMPS(dlgFileOpen.FileName);
                        }
                        break;

                    case ".apf":
                        {
                            fileMode = FILE_MODE_APF;
                            LoadAPF(dlgFileOpen.FileName);
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// The reader fills selectedFile and ps through ref. The view is rebuilt only when it
        /// reports OK; otherwise the controls already shown stay on screen.
        /// </summary>
        private void LoadMPS(string fileName)
        {
            TalmeroMPS mpsRead = new TalmeroMPS();
            if (mpsRead.Read(ref selectedFile, ref ps, fileName) == DialogResult.OK)
            {
                PrepareData(selectedFile, ref ps);
                LoadData();
            }
        }

        private void LoadAPF(string fileName)
        {
            // The reader is kept in the apf field rather than a local, because tooltips, digit
            // conversions and Save use it after loading.
            apf = new PD16APF();
            if (apf.Read(ref selectedFile, ref ps, fileName) == DialogResult.OK)
            {
                PrepareData(selectedFile, ref ps);
                LoadData();
            }
        }


        /////////////////////////////////////////////////////////////////////////////
        // Prepare and show loaded data
        private void PrepareData(string selectedFile, ref GenParameterSet ps)
        {
            // The label shows the bare file name, and its tooltip shows the full path followed by
            // the file's own description.
            labelFileName.Text = Path.GetFileName(selectedFile);
            mpsToolTip.SetToolTip(labelFileName, selectedFile + '\n' + ps.paramFile.ToolTip());

            // Each parameter is cloned twice, so edits to userData never reach originData, which
            // change detection and revert compare against.
            paramData = new ParamCtrl[ps.parameter.Length];
            enumStrings = ps.enumStrings;
            noOfGroups = 0;

            int i = 0;
            foreach (Parameter parameter in ps.parameter)
            {
                paramData[i] = new ParamCtrl();
                paramData[i].originData = (Parameter)parameter.Clone();
                paramData[i].userData = (Parameter)parameter.Clone();
                paramData[i].dataChanged = false;

                // Headlines are counted here so LoadData can size its table array before creating
                // any group.
                if (paramData[i].originData.parData.DataType == DType.GroupHeadline)
                {
                    Serilog.Log.Debug("GRP:" + paramData[i].originData.parData.Name);
                    noOfGroups++;
                }
                i++;
            }

            // The serial-number and load-mode fields are offered only for Talmero sets opened at
            // developer level. To make room for them, the footer row grows from 60 to 90 pixels.
            if(ps.paramType == ParamType.PT_TALMERO && Form_UserSetting.UserLevel() == USERLEVEL_E.UL_DEVELOPER)
            {
                tableLayoutPanel_DevSettings.Visible = true;

                tableLayoutPanel.RowStyles[2].Height = 90;

                // Detaches the two footer handlers, which EnableControlsAndAddEventHandlers
                // attaches again at the end of LoadData, so they are off while the fields are
                // refilled below.
                txtSerialNumbers.TextChanged -= new EventHandler(txtSerialNumbers_TextChanged);
                comboBox_Mode.SelectedIndexChanged -= new EventHandler(comboBox_Mode_SelectedIndexChanged);
            }
            else
            {
                tableLayoutPanel_DevSettings.Visible = false;

                tableLayoutPanel.RowStyles[2].Height = 60;
            }
            // Overwriting the loaded file is offered only at developer level; other users have
            // Save As only.
            button_Save.Visible = Form_UserSetting.UserLevel() == USERLEVEL_E.UL_DEVELOPER;

            // loadMode is used directly as the combo index, 0 for the first entry and 1 for the
            // second. Non-developers always get index 0, and the save methods write that back.
            if (Form_UserSetting.UserLevel() == USERLEVEL_E.UL_DEVELOPER) comboBox_Mode.SelectedIndex = (int)ps.paramFile.loadMode;
            else comboBox_Mode.SelectedIndex = 0;

            txtSerialNumbers.Text = ps.paramFile.serialNumbers;

            // Every load starts unfiltered, and the button caption is set to match.
            checkBox_Filter.Checked = false;
            checkBox_Filter.Text = checkBox_Filter.Checked ? FILTER_ONLY_EDITABLE : FILTER_SHOW_ALL;
        }

        /// <summary>
        /// Also runs again on each filter toggle. The old group tables are disposed, which disposes
        /// the row controls inside them, and all tables are rebuilt from paramData in file order.
        /// </summary>
        private void LoadData()
        {
            //Remove Old Controls
            for (int i = 0; i < ParamGroupTable.Length; i++)
            {
                if (ParamGroupTable[i] != null)
                    ParamGroupTable[i].Dispose();
            }

            ParamGroupTable = new TableLayoutPanel[noOfGroups + 1];   // one extra for parameters before the first headline
            ListBoxGroupSelector.Items.Clear();

            // GroupNr is the index of the last table created, -1 meaning none yet. ParaCounter
            // counts the rows added to that table, and GroupVisible says whether rows after the
            // current headline may be shown.
            int GroupNr = -1;
            bool GroupVisible = true;
            int ParaCounter = 0;

            if (paramData.Length != 0)
            {
                for (int i = 0; i < paramData.Length; i++)
                {
                    if (paramData[i].originData.parData.DataType == DType.GroupHeadline)
                    {
                        // remove the previous group if it got no parameters
                        if (ParaCounter == 0)
                            DeleteParameterTable(ref GroupNr);

                        Serilog.Log.Debug("Grp: " + paramData[i].originData.parData.Name);
                        // A headline the user may not view hides its whole group: GroupVisible
                        // turns false, and every parameter up to the next headline is skipped.
                        if (Form_UserSetting.UserLevelViewPermission(paramData[i].originData.parData.AccessRights))
                        {
                            Serilog.Log.Debug("Grp: " + paramData[i].originData.parData.Name);
                            GroupNr++;
                            GenerateParameterTable(GroupNr, paramData[i].originData.parData.Name);
                            GroupVisible = true;
                            ParaCounter = 0;
                        }
                        else
                        {
                            Serilog.Log.Debug("Hide Group: " + paramData[i].originData.parData.Name);
                            GroupVisible = false;
                        }
                    }
                    else if (GroupVisible)
                    {
                        // The group index is recorded even for parameters that are then skipped
                        // for permission or by the filter.
                        paramData[i].grpIdx = GroupNr;
                        if (Form_UserSetting.UserLevelViewPermission(paramData[i].originData.parData.AccessRights))
                        {
                            Serilog.Log.Debug("Par: " + paramData[i].originData.parData.Name);

                            // With the filter on, only text boxes, drop-down lists and check boxes
                            // that the user may write get a row.
                            if (checkBox_Filter.Checked)
                            {
                                CElement element = paramData[i].originData.parData.ControlElement;
                                bool editable = element == CElement.TextBox || element == CElement.DropDownList || element == CElement.CheckBox;
                                if (!editable || !Form_UserSetting.UserLevelWritePermission(paramData[i].originData.parData.AccessRights))
                                    continue;
                            }

                            // Only these five control kinds get a row; parameters with any other
                            // control kind are left out of the view.
                            switch (paramData[i].originData.parData.ControlElement)
                            {
                                case CElement.Label:
                                case CElement.TextBox:
                                case CElement.DropDownList:
                                case CElement.CheckBox:
                                case CElement.Button:
                                    // A parameter before the first headline gets a table named
                                    // "???". GroupNr becomes 0, so later parameters before a
                                    // headline share that table; this is the one extra slot
                                    // ParamGroupTable was sized for.
                                    if (paramData[i].grpIdx == -1)
                                    {
                                        GroupNr++;
                                        GenerateParameterTable(GroupNr, "???");
                                        paramData[i].grpIdx = GroupNr;
                                    }
                                    GenerateParameterLine(ref paramData[i]);
                                    ParaCounter++;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }

                checkBox_Filter.Enabled = true;
                buttonRevertAll.Enabled = true;
                button_Save.Enabled = true;
                button_SaveAs.Enabled = true;
            }

            // An empty list means no group had anything to show. The method stops here, so no
            // value control is enabled or wired.
            if (ListBoxGroupSelector.Items.Count == 0)
            {
                TalmeroMessageBox.Show("no selectable parameters found for current user permissions", "Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Selecting the first group raises SelectedIndexChanged, which makes that group's
            // table the visible one.
            ListBoxGroupSelector.SelectedIndex = 0;
            ListBoxGroupSelector.Enabled = true;

            // Handlers are wired only after every row exists and shows its value, so the Text and
            // SelectedIndex assignments made while building do not count as user edits.
            EnableControlsAndAddEventHandlers();
        }

        /// <summary>
        /// With FILE_MODE_NUL, before any file is loaded, neither case matches and nothing is
        /// saved.
        /// </summary>
        private void CreateSaveData(bool saveAs)
        {
            switch (fileMode)
            {
                case FILE_MODE_MPS: CreateMpsSaveData(saveAs); break;
                case FILE_MODE_APF: CreateApfSaveData(saveAs); break;
            }
        }

        /// <summary>
        /// After the copy, originData holds the values being written, so later change detection and
        /// revert work against the saved state.
        /// </summary>
        private void CreateMpsSaveData(bool saveAs)
        {
            TalmeroMPS mpsSave = new TalmeroMPS();

            for (int i = 0; i < paramData.Length; i++)
            {
                paramData[i].originData.parData = paramData[i].userData.parData;
                ps.parameter[i] = paramData[i].userData;
            }
            // The footer fields are stored even when they are hidden; for non-developers the mode
            // combo is at index 0 after PrepareData.
            ps.paramFile.serialNumbers = txtSerialNumbers.Text;
            ps.paramFile.loadMode = (uint)comboBox_Mode.SelectedIndex;

            mpsSave.Save(selectedFile, saveAs, ps);
        }

        /// <summary>
        /// Same copy as for .mps; the apf object kept from loading then writes the file.
        /// </summary>
        private void CreateApfSaveData(bool saveAs)
        {
            for (int i = 0; i < paramData.Length; i++)
            {
                paramData[i].originData.parData = paramData[i].userData.parData;
                ps.parameter[i] = paramData[i].userData;
            }
            ps.paramFile.serialNumbers = txtSerialNumbers.Text;
            ps.paramFile.loadMode = (uint)comboBox_Mode.SelectedIndex;

            apf.Save(selectedFile, saveAs, ps);
        }
        /////////////////////////////////////////////////////////////////////////////
        // Generate the table data

        private void GenerateParameterTable(int TableIndex, string Name)
        {
            // Every group table goes into the same cell (1,0) of the parameter panel, and
            // SelectVisibleParamTable decides which one shows. Its columns are 40, 190, 180, 55
            // and 20 pixels wide, for number, name, value, unit and revert button.
            ParamGroupTable[TableIndex] = new TableLayoutPanel();
            tableLayoutPanel_Parameter.Controls.Add(ParamGroupTable[TableIndex], 1, 0);
            ParamGroupTable[TableIndex].Dock = DockStyle.Fill;
            ParamGroupTable[TableIndex].AutoScroll = true;
            ParamGroupTable[TableIndex].RowCount = 1;
            ParamGroupTable[TableIndex].ColumnCount = 5;
            ParamGroupTable[TableIndex].Margin = new Padding(0, 0, 15, 0);
            ParamGroupTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            ParamGroupTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190));
            ParamGroupTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            ParamGroupTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55));
            ParamGroupTable[TableIndex].ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20));

            ParamGroupTable[TableIndex].MouseHover += new EventHandler(ParamTable_MouseHover);

            // The list entry is appended in step with the table, so list index and table index
            // stay equal. DeleteParameterTable relies on this when it removes the last entry.
            ListBoxGroupSelector.Items.Add(Name);
        }

        /// <summary>
        /// Undoes the latest GenerateParameterTable; with TableIndex at -1 no table exists and
        /// nothing happens. Example: groups A (with rows), B (no rows), then headline C. At C the B
        /// table is removed, GroupNr drops from 1 to 0, and C is created at index 1.
        /// </summary>
        private void DeleteParameterTable(ref int TableIndex)
        {
            Serilog.Log.Debug(string.Format("DeleteParameterTable:{0}", TableIndex));
            if (TableIndex > -1)
            {
                tableLayoutPanel_Parameter.Controls.Remove(ParamGroupTable[TableIndex]);
                ParamGroupTable[TableIndex] = null;
                TableIndex -= 1;
                ListBoxGroupSelector.Items.RemoveAt(ListBoxGroupSelector.Items.Count - 1);
            }
        }

        /// <summary>
        /// Hides every table, shows the chosen one and records the ParIdx of the first parameter
        /// assigned to that group. TableIndex must refer to a non-null entry, which holds because
        /// list and table indices match.
        /// </summary>
        private void SelectVisibleParamTable(int TableIndex)
        {
            for (int i = 0; i < ParamGroupTable.Length; i++)
            {
                if (ParamGroupTable[i] != null) ParamGroupTable[i].Visible = false;
            }
            ParamGroupTable[TableIndex].Visible = true;
            tableLayoutPanel_Parameter.Controls.SetChildIndex(ParamGroupTable[TableIndex], 0);    // first to take cell (1,0): Mono's layout keeps cells for hidden tables

            for (int i = 0; i < paramData.Length; i++)
            {
                if (paramData[i] != null && paramData[i].originData != null && paramData[i].grpIdx == TableIndex)
                {
                    Serilog.Log.Debug("Group:" + paramData[i].originData.parData.Name);
                    groupParamStartIdx = paramData[i].originData.parData.ParIdx;
                    break;
                }
            }
        }

        private void ListBoxGroupSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 after the list is cleared or when nothing is selected, and then
            // there is no table to show.
            if (ListBoxGroupSelector.SelectedIndex < 0) return;
            SelectVisibleParamTable(ListBoxGroupSelector.SelectedIndex);
        }

        /// <summary>
        /// Builds the row tooltip for Talmero sets from the parameter's own metadata: the index and
        /// data type always, limits only for editable text boxes, and the NVM flag last. An unknown
        /// data type pops up a message while the row is built, and the tooltip then holds only the
        /// index line.
        /// </summary>
        private string CreateToolTipTalmero(Parameter p)
        {
            string tooltip = "Index: " + p.parData.ParIdx.ToString() + Environment.NewLine;

            switch (p.parData.DataType)
            {
                case DType.U32:             // Unsigned 32 Bit
                case DType.Time:            // Timer Register
                    {
                        tooltip += "DataType: " + p.parData.DataType.ToString() + Environment.NewLine;
                        if (p.parData.ControlElement == CElement.TextBox)
                        {
                            // Example: MinValueU32 0, MaxValueU32 500 and unit ms give the lines
                            // MIN: 0ms and MAX: 500ms.
                            tooltip += "MIN: " + p.parData.MinValueU32.ToString() + p.parData.Unit + Environment.NewLine;
                            tooltip += "MAX: " + p.parData.MaxValueU32.ToString() + p.parData.Unit + Environment.NewLine;
                        }
                        tooltip += "NVM: " + (p.parData.SaveToNVM ? "Yes" : "No");
                    }
                    break;
                case DType.I32:             // Signed 32 Bit
                    {
                        tooltip += "DataType: " + p.parData.DataType.ToString() + Environment.NewLine;
                        if (p.parData.ControlElement == CElement.TextBox)
                        {
                            tooltip += "MIN: " + p.parData.MinValueI32.ToString() + p.parData.Unit + Environment.NewLine;
                            tooltip += "MAX: " + p.parData.MaxValueI32.ToString() + p.parData.Unit + Environment.NewLine;
                        }
                        tooltip += "NVM: " + (p.parData.SaveToNVM ? "Yes" : "No");
                    }
                    break;
                case DType.F32:             // Float 32 Bit
                    {
                        tooltip += "DataType: " + p.parData.DataType.ToString() + Environment.NewLine;
                        if (p.parData.ControlElement == CElement.TextBox)
                        {
                            tooltip += "MIN: " + ValueConversion.F32ToString(p.parData.MinValueF32, p.parData.DecimalDigits) + p.parData.Unit + Environment.NewLine;
                            tooltip += "MAX: " + ValueConversion.F32ToString(p.parData.MaxValueF32, p.parData.DecimalDigits) + p.parData.Unit + Environment.NewLine;
                        }
                        tooltip += "NVM: " + (p.parData.SaveToNVM ? "Yes" : "No");
                    }
                    break;
                case DType.Bool:            // Boolean
                    {
                        tooltip += "DataType: " + p.parData.DataType.ToString() + Environment.NewLine;
                        tooltip += "NVM: " + (p.parData.SaveToNVM ? "Yes" : "No");
                    }
                    break;
                case DType.Enum:            // Enum
                    {
                        tooltip += "DataType: " + p.parData.DataType.ToString() + Environment.NewLine;
                        tooltip += "NVM: " + (p.parData.SaveToNVM ? "Yes" : "No");
                    }
                    break;
                case DType.String:          // String
                    {
                        tooltip += "DataType: " + p.parData.DataType.ToString() + Environment.NewLine;
                        if (p.parData.ControlElement == CElement.TextBox)
                        {
                            // Quotes the byte limit as a character count; characters that take
                            // more than one UTF-8 byte use up more of it.
                            tooltip += "Max. " + MaxParaStringLength.ToString() + " Character (with special characters less)" + Environment.NewLine;
                        }
                        tooltip += "NVM: " + (p.parData.SaveToNVM ? "Yes" : "No");
                    }
                    break;
                default:
                    TalmeroMessageBox.Show("Unknown data type", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
            }

            return tooltip;
        }

        /// <summary>
        /// Builds the tooltip for PD16 sets from the help text and from the limits, offset, factor
        /// and flags looked up in apf.akfData by the parameter's address, so it needs the apf
        /// object from LoadAPF. Bool and Time are not among the handled types and raise the
        /// unknown-type message.
        /// </summary>
        private string CreateToolTipPD16(Parameter p)
        {
            string tooltip = "";
            if(p.parPD16_32.help.Length > 0)
            {
                tooltip += p.parPD16_32.help + Environment.NewLine;
            }

            PD16AKF.AkfParSet parAKF = apf.akfData.GetParameter(p.parData.ParAddr);

            switch (p.parData.DataType)
            {
                case DType.U32:             // Unsigned 32 Bit
                case DType.I32:             // Signed 32 Bit
                case DType.F32:             // Float 32 Bit
                    {
                        tooltip += "DataType: " + p.parData.DataType.ToString() + Environment.NewLine;
                        if (p.parData.ControlElement == CElement.TextBox)
                        {
                            tooltip += "MIN: " + parAKF.minValue.ToString() + Environment.NewLine;
                            tooltip += "MAX: " + parAKF.maxValue.ToString() + Environment.NewLine;
                        }
                    }
                    break;
                case DType.Enum:            // Enum
                    {
                        tooltip += "DataType: " + p.parData.DataType.ToString() + Environment.NewLine;
                    }
                    break;
                case DType.String:          // String
                    {
                        tooltip += "DataType: " + p.parData.DataType.ToString() + Environment.NewLine;
                    }
                    break;
                default:
                    TalmeroMessageBox.Show("Unknown data type", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
            }
            // The offset and factor lines appear only when they differ from the neutral values 0
            // and 1.
            if(parAKF.offset != 0)
            {
                tooltip += "Offset: " + parAKF.offset.ToString() + Environment.NewLine;
            }
            if(parAKF.factor != 1)
            {
                // The fixed en-US culture and the 0.0 pattern give one decimal with a point
                // whatever the system locale; for example, a factor of 2 shows as 2.0.
                tooltip += "Factor: " + parAKF.factor.ToString("0.0", System.Globalization.CultureInfo.GetCultureInfo("en-US")) + Environment.NewLine;
            }

            tooltip += "Flags: " + apf.akfData.GetPropertyString(p.parData.ParAddr) + Environment.NewLine;

            tooltip += "Digits: " + p.parPD16_32.digits.ToString() + Environment.NewLine;

            return tooltip;
        }

        /// <summary>
        /// Hovering moves focus to the table only while no value text box is being edited.
        /// Otherwise the edit would lose focus, and its Leave handler would throw the typed text
        /// away.
        /// </summary>
        private void ParamTable_MouseHover(object sender, EventArgs e)
        {
            if (AnyTextBoxFocused == false)
            {
                TableLayoutPanel tbLayTbl = (TableLayoutPanel)sender;
                tbLayTbl.Focus();
            }
        }

        private void ParamTableLabel_MouseHover(object sender, EventArgs e)
        {
            if (AnyTextBoxFocused == false)
            {
                Label lbl = (Label)sender;
                lbl.Focus();
            }
        }

        /// <summary>
        /// Focuses the row's parent table instead of the text box, so hovering never raises the
        /// box's Enter handler.
        /// </summary>
        private void ParamTableTextBox_MouseHover(object sender, EventArgs e)
        {
            if (AnyTextBoxFocused == false)
            {
                TextBox tb = (TextBox)sender;

                Control c = tb.Parent;
                c.Focus();
            }
        }

        private void ParamTableComboBox_MouseHover(object sender, EventArgs e)
        {
            // focus only on mouse-click
            Serilog.Log.Debug("MouseHover");
        }

        private void ParamTableCheckBox_MouseHover(object sender, EventArgs e)
        {
            if (AnyTextBoxFocused == false)
            {
                CheckBox chkBox = (CheckBox)sender;
                chkBox.Focus();
            }
        }

        private void ParamTableButton_MouseHover(object sender, EventArgs e)
        {
            if (AnyTextBoxFocused == false)
            {
                Button btn = (Button)sender;
                btn.Focus();
            }
        }

        /// <summary>
        /// Creates the five controls of one row and appends them below the existing rows of the
        /// parameter's group table. RowCount starts at 1 and is raised after each row, so RowCount
        /// - 1 is the next free row: the first row goes to 0 and the second to 1.
        /// </summary>
        private void GenerateParameterLine(ref ParamCtrl Para)
        {
            int noRows = ParamGroupTable[Para.grpIdx].RowCount - 1;

            Para.numberLabel = new Label();
            // Example: ParAddr 26 shows as 001A for Talmero sets (four hex digits) and as 0026
            // otherwise (four decimal digits).
            if (ps.paramType == ParamType.PT_TALMERO) Para.numberLabel.Text = Para.originData.parData.ParAddr.ToString("X04");
            else Para.numberLabel.Text = Para.originData.parData.ParAddr.ToString("D4");
            Para.numberLabel.TextAlign = ContentAlignment.MiddleLeft;
            Para.numberLabel.Dock = DockStyle.Fill;
            Para.numberLabel.Margin = new Padding(0);
            Para.numberLabel.MouseHover += new EventHandler(ParamTableLabel_MouseHover);

            Para.nameLabel = new Label();
            Para.nameLabel.Text = Para.originData.parData.Name;
            Para.nameLabel.TextAlign = ContentAlignment.MiddleLeft;
            Para.nameLabel.Dock = DockStyle.Fill;
            Para.nameLabel.MouseHover += new EventHandler(ParamTableLabel_MouseHover);

            Para.unitLabel = new Label();
            Para.unitLabel.Text = Para.originData.parData.Unit;
            Para.unitLabel.TextAlign = ContentAlignment.MiddleLeft;
            Para.unitLabel.Dock = DockStyle.Fill;
            Para.unitLabel.MouseHover += new EventHandler(ParamTableLabel_MouseHover);

            switch (Para.originData.parData.ControlElement)
            {
                // Label and ColorIndicator parameters are shown in a read-only text box; numeric
                // and time values are right-aligned.
                case CElement.Label:
                case CElement.ColorIndicator:
                    TextBox tbN = new TextBox();
                    tbN.Dock = DockStyle.Fill;
                    tbN.ReadOnly = true;
                    tbN.MouseHover += new EventHandler(ParamTableTextBox_MouseHover);

                    switch (Para.originData.parData.DataType)
                    {
                        case DType.U32:             // Unsigned 32 Bit
                        case DType.I32:             // Signed 32 Bit
                        case DType.F32:             // Float 32 Bit
                        case DType.Time:            // Timer Register
                            tbN.TextAlign = HorizontalAlignment.Right;
                            break;
                        default:
                            tbN.TextAlign = HorizontalAlignment.Left;
                            break;
                    }
                    Para.valueControl = tbN;
                    break;
                // Editable controls start disabled with no edit handlers;
                // EnableControlsAndAddEventHandlers enables and wires them according to write
                // permission.
                case CElement.TextBox:
                    TextBox tb = new TextBox();
                    tb.Enabled = false;
                    tb.Dock = DockStyle.Fill;
                    // The Tag carries ParIdx, which each value handler uses as its index into
                    // paramData.
                    tb.Tag = Para.originData.parData.ParIdx;
                    tb.MouseHover += new EventHandler(ParamTableTextBox_MouseHover);

                    switch(Para.originData.parData.DataType)
                    {
                        case DType.U32:             // Unsigned 32 Bit
                        case DType.I32:             // Signed 32 Bit
                        case DType.F32:             // Float 32 Bit
                        case DType.Time:            // Timer Register
                            tb.TextAlign = HorizontalAlignment.Right;
                            break;
                        default:
                            tb.TextAlign = HorizontalAlignment.Left;
                            break;
                    }
                    Para.valueControl = tb;
                    break;
                case CElement.DropDownList:
                    ComboBox cmb = new ComboBox(); ;
                    cmb.Enabled = false;
                    cmb.Dock = DockStyle.Fill;
                    cmb.DropDownStyle = ComboBoxStyle.DropDownList;
                    // Owner drawing sends item painting to ParamValueComboBox_DrawItem once that
                    // handler is attached.
                    cmb.DrawMode = DrawMode.OwnerDrawFixed;
                    cmb.FlatStyle = FlatStyle.Standard;

                    switch (ps.paramType)
                    {
                        case ParamType.PT_TALMERO:
                            {
                                // Talmero items are looked up in the shared enumStrings table,
                                // while PD16 items carry their own text. Item order follows
                                // EnumValues or pd16Enums, and the selection handler relies on
                                // that order to map an index back to a value.
                                foreach (UInt32 enumIdx in Para.originData.parData.EnumValues)
                                {
                                    int idx = (int)enumIdx;
                                    cmb.Items.Add(enumStrings[idx]);
                                }
                            }
                            break;
                        case ParamType.PT_PD16:
                            {
                                foreach (PD16EnumEntry pd16Enum in Para.originData.parPD16_32.pd16Enums)
                                {
                                    cmb.Items.Add(pd16Enum.enumStr);
                                }
                            }
                            break;
                    }

                    cmb.Tag = Para.originData.parData.ParIdx;

                    cmb.MouseHover += new EventHandler(ParamTableComboBox_MouseHover);
                    Para.valueControl = cmb;
                    break;
                case CElement.CheckBox:
                    CheckBox chkBox = new CheckBox();
                    chkBox.Enabled = false;
                    chkBox.Dock = DockStyle.Fill;
                    chkBox.Tag = Para.originData.parData.ParIdx;

                    // Set the appearance to button style.
                    chkBox.Appearance = Appearance.Button;

                    // Align the text to the right.
                    chkBox.TextAlign = ContentAlignment.MiddleRight;

                    // Set the flat appearance for the button display.
                    chkBox.FlatStyle = FlatStyle.Flat;
                    chkBox.FlatAppearance.BorderSize = 0;
                    chkBox.FlatAppearance.MouseOverBackColor = SystemColors.Control;
                    chkBox.FlatAppearance.MouseDownBackColor = SystemColors.Control;
                    chkBox.FlatAppearance.CheckedBackColor = SystemColors.Control;

                    // Disable automatic sizing of the check box.
                    chkBox.AutoSize = false;

                    // Remove the back color.
                    chkBox.BackColor = SystemColors.Control;

                    chkBox.MouseHover += new EventHandler(ParamTableCheckBox_MouseHover);
                    // The Paint handler draws its own box over the button-style check box.
                    chkBox.Paint += new PaintEventHandler(ParamValueCheckBox_Paint);
                    Para.valueControl = chkBox;
                    break;
                case CElement.Button:
                    Button btn = new Button();
                    btn.Enabled = false;
                    btn.Dock = DockStyle.Fill;
                    btn.Text = Para.originData.parData.Name;
                    btn.Tag = Para.originData.parData.ParIdx;
                    btn.BackColor = Color.White;
                    btn.FlatStyle = FlatStyle.Standard;

                    btn.MouseHover += new EventHandler(ParamTableButton_MouseHover);
                    Para.valueControl = btn;
                    break;
            }

            // Each row has its own revert button, hidden until UpdateDisplayedValue finds the
            // value changed; its Tag holds ParIdx like the value control's.
            Button btnRevert = new Button();
            btnRevert.Font = new Font("Wingdings 3", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(2)));
            btnRevert.Location = new System.Drawing.Point(558, 3);
            btnRevert.Size = new System.Drawing.Size(20, 20);
            btnRevert.Tag = Para.originData.parData.ParIdx;
            btnRevert.Text = "\uf04f";
            btnRevert.UseVisualStyleBackColor = true;
            btnRevert.Click += new EventHandler(buttonRevert_Click);
            btnRevert.Visible = false;
            Para.btnRevert = btnRevert;

            //-------------------

            string tip;
            // The tooltip builder follows the set type; any other type gets an empty tip.
            switch(ps.paramType)
            {
                case ParamType.PT_TALMERO: tip = CreateToolTipTalmero(Para.originData); break;
                case ParamType.PT_PD16: tip = CreateToolTipPD16(Para.originData); break;
                default: tip = ""; break;
            }

            // With zero delays the tip appears at once on hover and stays up to 5000 ms. Only the
            // number and name labels carry it.
            ToolTip tooltip_ = new System.Windows.Forms.ToolTip();
            tooltip_.AutomaticDelay = 0;
            tooltip_.AutoPopDelay = 5000;
            tooltip_.InitialDelay = 0;
            tooltip_.ReshowDelay = 0;
            tooltip_.ShowAlways = true;
            tooltip_.SetToolTip(Para.numberLabel, tip);
            tooltip_.SetToolTip(Para.nameLabel, tip);
            Para.toolTip = tooltip_;

            // The value is displayed before the row is added, which also sets the revert button's
            // visibility from dataChanged.
            UpdateDisplayedValue(ref Para);

            //------------------------

            ParamGroupTable[Para.grpIdx].Visible = false;

            ParamGroupTable[Para.grpIdx].Controls.Add(Para.numberLabel, 0, noRows);
            ParamGroupTable[Para.grpIdx].Controls.Add(Para.nameLabel, 1, noRows);
            ParamGroupTable[Para.grpIdx].Controls.Add(Para.valueControl, 2, noRows);
            ParamGroupTable[Para.grpIdx].Controls.Add(Para.unitLabel, 3, noRows);
            ParamGroupTable[Para.grpIdx].Controls.Add(Para.btnRevert, 4, noRows);

            // Every row is 28 pixels high; the table's AutoScroll handles groups taller than the
            // panel.
            ParamGroupTable[Para.grpIdx].RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            ParamGroupTable[Para.grpIdx].RowCount++;
        }

        /// <summary>
        /// Runs after LoadData has built the rows. Value controls the user may write get their edit
        /// handlers and are enabled; those the user may only view stay disabled. Entries without
        /// permission to view, or whose valueControl is null, are skipped.
        /// </summary>
        private void EnableControlsAndAddEventHandlers()
        {
            foreach (ParamCtrl Para in paramData)
            {
                if ((Form_UserSetting.UserLevelViewPermission(Para.originData.parData.AccessRights)) && (Para.valueControl != null))
                {
                    switch (Para.originData.parData.ControlElement)
                    {
                        case CElement.Label:
                        case CElement.ColorIndicator:
                            break;
                        case CElement.TextBox:
                            if (Form_UserSetting.UserLevelWritePermission(Para.originData.parData.AccessRights) == false)
                            {
                                Para.valueControl.Enabled = false;
                            }
                            else
                            {
                                Para.valueControl.Enter += new EventHandler(ParamValueTextBox_Enter);
                                Para.valueControl.MouseUp += new MouseEventHandler(ParamValueTextBox_MouseUp);
                                Para.valueControl.Leave += new EventHandler(ParamValueTextBox_Leave);
                                Para.valueControl.KeyDown += new KeyEventHandler(ParamValueTextBox_KeyDown);
                                Para.valueControl.TextChanged += new EventHandler(ParamValueTextBox_TextChanged);
                                Para.valueControl.Enabled = true;
                            }
                            break;
                        case CElement.DropDownList:
                            ComboBox cmb = (ComboBox)Para.valueControl;
                            if (Form_UserSetting.UserLevelWritePermission(Para.originData.parData.AccessRights) == false)
                            {
                                cmb.Enabled = false;
                            }
                            else
                            {
                                cmb.DropDown += new EventHandler(ParamValueComboBox_DropDown);
                                cmb.MouseWheel += new MouseEventHandler(ParamValueComboBox_MouseWheel);
                                cmb.SelectionChangeCommitted += new EventHandler(ParamValueComboBox_SelectionChangeCommitted);
                                cmb.DrawItem += new DrawItemEventHandler(ParamValueComboBox_DrawItem);
                                cmb.Enabled = true;
                            }
                            break;
                        case CElement.CheckBox:
                            if (Form_UserSetting.UserLevelWritePermission(Para.originData.parData.AccessRights) == false)
                            {
                                Para.valueControl.Enabled = false;
                            }
                            else
                            {
                                Para.valueControl.MouseClick += new MouseEventHandler(ParamValueCheckBox_MouseClick);
                                Para.valueControl.Enabled = true;
                            }
                            break;
                    }
                }
            }

            // The footer handlers are attached last, after PrepareData has filled the footer
            // fields.
            txtSerialNumbers.TextChanged += new EventHandler(txtSerialNumbers_TextChanged);
            comboBox_Mode.SelectedIndexChanged += new EventHandler(comboBox_Mode_SelectedIndexChanged);
        }
        /////////////////////////////////////////////////////////////////////////////
        // Handle parameter data

        private void WriteParaValue(ref ParamCtrl Para)
        {
            switch (Para.userData.parData.DataType)
            {
                case DType.U32:
                    {
                        if (Para.userData.parData.ValueU32 > Para.userData.parData.MaxValueU32)
                        {
                            Para.userData.parData.ValueU32 = Para.userData.parData.MaxValueU32;
                        }
                        else if (Para.userData.parData.ValueU32 < Para.userData.parData.MinValueU32)
                        {
                            Para.userData.parData.ValueU32 = (UInt32)Para.userData.parData.MinValueU32;
                        }
                        if (ps.paramType == ParamType.PT_PD16)      // PD16 values are shown from their digits
                            apf.akfData.Value2Digits(Para.userData.parData.ParAddr, Para.userData.parData.ValueU32.ToString(), out Para.userData.parPD16_32.digits);
                    }
                    break;
                case DType.I32:
                    {
                        if (Para.userData.parData.ValueI32 > Para.userData.parData.MaxValueI32)
                        {
                            Para.userData.parData.ValueI32 = Para.userData.parData.MaxValueI32;
                        }
                        else if (Para.userData.parData.ValueI32 < Para.userData.parData.MinValueI32)
                        {
                            Para.userData.parData.ValueI32 = (Int32)Para.userData.parData.MinValueI32;
                        }
                        if (ps.paramType == ParamType.PT_PD16)      // PD16 values are shown from their digits
                            apf.akfData.Value2Digits(Para.userData.parData.ParAddr, Para.userData.parData.ValueI32.ToString(), out Para.userData.parPD16_32.digits);
                    }
                    break;
                case DType.F32:
                    {
                        if (Para.userData.parData.ValueF32 > Para.userData.parData.MaxValueF32)
                        {
                            Para.userData.parData.ValueF32 = Para.userData.parData.MaxValueF32;
                        }
                        else if (Para.userData.parData.ValueF32 < Para.userData.parData.MinValueF32)
                        {
                            Para.userData.parData.ValueF32 = Para.userData.parData.MinValueF32;
                        }
                        if (ps.paramType == ParamType.PT_PD16)      // PD16 values are shown from their digits
                            apf.akfData.Value2Digits(Para.userData.parData.ParAddr, Para.userData.parData.ValueF32.ToString(), out Para.userData.parPD16_32.digits);
                    }
                    break;
                case DType.Bool:        // Boolean
                    break;
                case DType.Enum:        // Enum
                    break;
                case DType.String:      // String
                    break;
                case DType.GroupHeadline:
                    break;
            }

            UpdateDisplayedValue(ref Para);
        }

        /// <summary>
        /// Copies the PD16 digits and the origin value of the parameter's type back into userData.
        /// UpdateDisplayedValue then clears dataChanged and hides the revert button.
        /// </summary>
        private void RevertParaValue(ref ParamCtrl Para)
        {
            Para.userData.parPD16_32.digits = Para.originData.parPD16_32.digits;
            switch (Para.userData.parData.DataType)
            {
                case DType.U32:
                case DType.Time:
                    Para.userData.parData.ValueU32 = Para.originData.parData.ValueU32;
                    break;
                case DType.I32:
                    Para.userData.parData.ValueI32 = Para.originData.parData.ValueI32;
                    break;
                case DType.F32:
                    Para.userData.parData.ValueF32 = Para.originData.parData.ValueF32;
                    break;
                case DType.Bool:
                    Para.userData.parData.ValueBool = Para.originData.parData.ValueBool;
                    break;
                case DType.Enum:
                    Para.userData.parData.ValueEnum = Para.originData.parData.ValueEnum;
                    break;
                case DType.String:
                    Para.userData.parData.ValueString = Para.originData.parData.ValueString;
                    break;
            }

            UpdateDisplayedValue(ref Para);
        }

        /// <summary>
        /// Formats userData for the row and recomputes dataChanged against originData. It then puts
        /// the text, selection, check state or colour into the value control and shows the revert
        /// button only for changed values. For PD16 numbers the text comes from the stored digits
        /// through akfData, not from the value fields.
        /// </summary>
        private void UpdateDisplayedValue(ref ParamCtrl Para)
        {
            // "???" remains when no case produces text, for example a Talmero enum value beyond
            // the end of enumStrings.
            string sValue = "???";
            double fValue;

            switch (Para.userData.parData.DataType)
            {
                case DType.U32:
                    switch(ps.paramType)
                    {
                        case ParamType.PT_TALMERO:
                            sValue = Para.userData.parData.ValueU32.ToString();
                            break;
                        case ParamType.PT_PD16:
                            apf.akfData.Digits2Value(Para.userData.parData.ParAddr, Para.userData.parPD16_32.digits, out fValue, out sValue);
                            break;
                    }
                    Para.dataChanged = (Para.userData.parData.ValueU32 != Para.originData.parData.ValueU32);
                    break;
                case DType.Time:
                    switch(ps.paramType)
                    {
                        case ParamType.PT_TALMERO:
                            UInt32 timeRaw = Para.userData.parData.ValueU32;
                            // The raw value is split into hours, minutes and seconds: 3725 gives
                            // 1, 2 and 5, shown as 1h 02m 05s.
                            UInt32 timeSec = timeRaw / 3600;
                            timeRaw %= 3600;
                            UInt32 timeMin = timeRaw / 60;
                            timeRaw %= 60;
                            sValue = String.Format("{0}h {1,2:00}m {2,2:00}s", timeSec, timeMin, timeRaw);
                            break;
                        case ParamType.PT_PD16:
                            TalmeroMessageBox.Show("Unknown data type", "Update Displayed Value", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                    }
                    Para.dataChanged = (Para.userData.parData.ValueU32 != Para.originData.parData.ValueU32);
                    break;
                case DType.I32:
                    switch (ps.paramType)
                    {
                        case ParamType.PT_TALMERO:
                            sValue = Para.userData.parData.ValueI32.ToString();
                            break;
                        case ParamType.PT_PD16:
                            apf.akfData.Digits2Value(Para.userData.parData.ParAddr, Para.userData.parPD16_32.digits, out fValue, out sValue);
                            break;
                    }
                    Para.dataChanged = (Para.userData.parData.ValueI32 != Para.originData.parData.ValueI32);
                    break;
                case DType.F32:
                    switch (ps.paramType)
                    {
                        case ParamType.PT_TALMERO:
                            sValue = ValueConversion.F32ToString(Para.userData.parData.ValueF32, Para.userData.parData.DecimalDigits);
                            break;
                        case ParamType.PT_PD16:
                            apf.akfData.Digits2Value(Para.userData.parData.ParAddr, Para.userData.parPD16_32.digits, out fValue, out sValue);
                            break;
                    }
                    Para.dataChanged = (Para.userData.parData.ValueF32 != Para.originData.parData.ValueF32);
                    break;
                case DType.String:
                    sValue = Para.userData.parData.ValueString;
                    Para.dataChanged = (Para.userData.parData.ValueString != Para.originData.parData.ValueString);
                    break;
                case DType.Bool:
                    switch (ps.paramType)
                    {
                        case ParamType.PT_TALMERO:
                            sValue = Para.userData.parData.ValueBool.ToString();
                            break;
                        case ParamType.PT_PD16:
                            TalmeroMessageBox.Show("Unknown data type", "Update Displayed Value", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                    }
                    Para.dataChanged = (Para.userData.parData.ValueBool != Para.originData.parData.ValueBool);
                    break;
                case DType.Enum:
                    switch (ps.paramType)
                    {
                        case ParamType.PT_TALMERO:
                            // An enum value with no matching string keeps the ??? text.
                            if (Para.userData.parData.ValueEnum < enumStrings.Count)
                                sValue = enumStrings[(int)Para.userData.parData.ValueEnum];
                            Para.dataChanged = (Para.userData.parData.ValueEnum != Para.originData.parData.ValueEnum);
                            break;
                    case ParamType.PT_PD16:
                        foreach(PD16EnumEntry pd16Enum in Para.userData.parPD16_32.pd16Enums)
                        {
                            if(pd16Enum.enumIdx == Para.userData.parData.ValueEnum)
                            {
                                sValue = pd16Enum.enumStr;
                                break;
                            }
                        }
                        Para.dataChanged = (Para.userData.parData.ValueEnum != Para.originData.parData.ValueEnum);
                        break;
                    }
                    break;
                case DType.GroupHeadline:
                    break;
                default:
                    TalmeroMessageBox.Show("Unknown data type", "Update Displayed Value", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
            }

            switch (Para.userData.parData.ControlElement)
            {
                case CElement.Label:
                    Para.valueControl.Text = sValue;
                    break;
                case CElement.TextBox:
                    Para.valueControl.Text = sValue;
                    break;
                case CElement.DropDownList:
                    // The combo index is the position of the value in EnumValues for Talmero, or
                    // of the matching enumIdx in pd16Enums for PD16. A value not in the list gives
                    // -1, which clears the selection.
                    switch (ps.paramType)
                    {
                        case ParamType.PT_TALMERO:
                            ((ComboBox)Para.valueControl).SelectedIndex = Para.userData.parData.EnumValues.IndexOf(Para.userData.parData.ValueEnum);
                            break;
                        case ParamType.PT_PD16:
                            int idx = (int)Para.userData.parData.ValueEnum;
                            ((ComboBox)Para.valueControl).SelectedIndex = Para.userData.parPD16_32.pd16Enums.FindIndex(x => x.enumIdx == idx);
                            break;
                    }
                    break;
                case CElement.CheckBox:
                    ((CheckBox)Para.valueControl).Checked = Para.userData.parData.ValueBool;
                    break;
                case CElement.ColorIndicator:
                    // The low byte is red, the next byte green and the third blue: 0x00FF8040
                    // gives red 64, green 128 and blue 255.
                    int r = (int)Para.userData.parData.ValueU32 & 0xFF;
                    int g = ((int)Para.userData.parData.ValueU32 & 0xFF00) >> 8;
                    int b = ((int)Para.userData.parData.ValueU32 & 0xFF0000) >> 16;
                    Para.valueControl.BackColor = Color.FromArgb(r, g, b);
                    break;
            }
            // Visibility follows dataChanged, so editing a value back to its original hides the
            // button again.
            Para.btnRevert.Visible = Para.dataChanged;
        }

        // Handle events
        private void ParamValueTextBox_Enter(object sender, EventArgs e)
        {
            // Marks the box as entered so the next MouseUp selects all, and sets AnyTextBoxFocused
            // so the hover handlers stop moving focus.
            Serilog.Log.Debug("ParamValueTextBox_Enter");
            int Idx = (int)((TextBox)sender).Tag;
            paramData[Idx].ControlIsFocused = FocusState.True;

            AnyTextBoxFocused = true;
        }

        private void ParamValueTextBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Mit einem Klick (ohne vorher aktiv gewesen zu sein) ganzes Feld markieren
            // Ohne Parent.Focus() wird for OnGotFocus der Text selektiert und bleibt markiert

            Serilog.Log.Debug("ParamValueTextBox_MouseUp");

            // Select-all happens only on the first click after entering and only when no text was
            // drag-selected; later clicks just place the caret.
            int Idx = (int)((TextBox)sender).Tag;

            if ((paramData[Idx].ControlIsFocused != FocusState.True_DoNotSelectAll) && (((TextBox)paramData[Idx].valueControl).SelectionLength == 0))
            {
                ((TextBox)paramData[Idx].valueControl).SelectAll();
            }
            paramData[Idx].ControlIsFocused = FocusState.True_DoNotSelectAll;
        }

        private void ParamValueTextBox_Leave(object sender, EventArgs e)
        {
            Serilog.Log.Debug("ParamValueTextBox_Leave");
            // Leaving without Return discards the typed text: the stored userData value is
            // displayed again, the orange edit colour is cleared and the selection is removed.
            int Idx = (int)((TextBox)sender).Tag;
            paramData[Idx].ControlIsFocused = FocusState.False;

            AnyTextBoxFocused = false;

            UpdateDisplayedValue(ref paramData[Idx]);
            paramData[Idx].valueControl.BackColor = SystemColors.Window;
            ((TextBox)paramData[Idx].valueControl).Select(0, 0);
        }

        /// <summary>
        /// Return commits the text, Escape abandons it, and any other key colours the box orange to
        /// mark an uncommitted edit.
        /// </summary>
        private void ParamValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return und Esc abfangen
            Serilog.Log.Debug("ParamValueTextBox_KeyDown");
            int Idx = (int)((TextBox)sender).Tag;

            switch (e.KeyCode)
            {
                case Keys.Return:
                    {
                        switch (paramData[Idx].userData.parData.DataType)
                        {
                            case DType.U32:
                                {
                                    try
                                    {
                                        // Text that does not convert throws and is caught, keeping
                                        // the previous value; WriteParaValue below still runs on
                                        // that value.
                                        paramData[Idx].userData.parData.ValueU32 = Convert.ToUInt32(paramData[Idx].valueControl.Text.Replace('.', ','));
                                    }
                                    catch
                                    {
                                        // Zuweisung soll nur erfolgen, wenn es sich um eine Zahl handelt
                                    }
                                }
                                break;
                            case DType.I32:
                                {
                                    try
                                    {
                                        paramData[Idx].userData.parData.ValueI32 = Convert.ToInt32(paramData[Idx].valueControl.Text.Replace('.', ','));
                                    }
                                    catch
                                    {
                                        // Zuweisung soll nur erfolgen, wenn es sich um eine Zahl handelt
                                    }
                                }
                                break;
                            case DType.F32:
                                {
                                    try
                                    {
                                        // Commas become points and parsing uses the invariant
                                        // culture, so both 3,5 and 3.5 give 3.5.
                                        paramData[Idx].userData.parData.ValueF32 = Convert.ToSingle(paramData[Idx].valueControl.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                                    }
                                    catch
                                    {
                                        // Zuweisung soll nur erfolgen, wenn es sich um eine Zahl handelt
                                    }
                                }
                                break;
                            case DType.String:
                                {
                                    paramData[Idx].userData.parData.ValueString = paramData[Idx].valueControl.Text;
                                }
                                break;
                            case DType.GroupHeadline:
                                break;
                        }

                        // WriteParaValue ends in UpdateDisplayedValue, which sets the revert
                        // button's visibility again from dataChanged.
                        paramData[Idx].btnRevert.Visible = true;
                        WriteParaValue(ref paramData[Idx]);
                        // Clearing the active control raises Leave, which redisplays the committed
                        // value and resets the focus state.
                        ActiveControl = null;
                    }
                    break;

                case Keys.Escape:
                    // das Leave-Ereignis ausloesen
                    ActiveControl = null;
                    break;

                default:
                    paramData[Idx].valueControl.BackColor = Color.Orange;
                    break;
            }
        }

        /// <summary>
        /// Rejects any change that makes the text longer than MaxParaStringLength UTF-8 bytes,
        /// restoring LastText and putting the caret one place before where it was. Example: 20
        /// two-byte characters make 40 bytes and pass, while a 21st makes 42 and is undone. Setting
        /// Text here raises this handler again; the restored text passes and LastText keeps the
        /// same value.
        /// </summary>
        private void ParamValueTextBox_TextChanged(object sender, EventArgs e)
        {
            // max 2byte pro Zeichen
            Serilog.Log.Debug("ParamValueTextBox_TextChanged");
            int Idx = (int)((TextBox)sender).Tag;

            if (UTF8StringToArray(paramData[Idx].valueControl.Text).Length > MaxParaStringLength)
            {
                int SelectionIdx = ((TextBox)paramData[Idx].valueControl).SelectionStart;
                paramData[Idx].valueControl.Text = paramData[Idx].LastText;
                ((TextBox)paramData[Idx].valueControl).Select(SelectionIdx - 1, 0);
            }
            paramData[Idx].LastText = paramData[Idx].valueControl.Text;
        }

        /// <summary>
        /// Marks the combo as being edited while its list is open; SelectionChangeCommitted resets
        /// the mark.
        /// </summary>
        private void ParamValueComboBox_DropDown(object sender, EventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            int idx = (int)cmb.Tag;

            paramData[idx].ControlIsFocused = FocusState.True;
        }
        /// <summary>
        /// While the list is closed, the wheel event is marked handled, so scrolling over the panel
        /// cannot change a value; with the list open the wheel works as usual.
        /// </summary>
        private void ParamValueComboBox_MouseWheel(object sender, EventArgs e)
        {
            if (((ComboBox)sender).DroppedDown == false)
            {
                ((HandledMouseEventArgs)e).Handled = true;
            }
        }

        /// <summary>
        /// SelectionChangeCommitted fires only for user choices, not when UpdateDisplayedValue sets
        /// SelectedIndex, so displaying a value never counts as an edit. The list index maps back
        /// through the list the items were built from: with EnumValues {3, 7, 9}, picking the
        /// second item stores 7.
        /// </summary>
        private void ParamValueComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            int idx = (int)cmb.Tag;

            switch(ps.paramType)
            {
                case ParamType.PT_TALMERO:
                    paramData[idx].userData.parData.ValueEnum = paramData[idx].userData.parData.EnumValues[((ComboBox)paramData[idx].valueControl).SelectedIndex];
                    break;
                case ParamType.PT_PD16:
                    paramData[idx].userData.parData.ValueEnum = (UInt32)paramData[idx].userData.parPD16_32.pd16Enums[((ComboBox)paramData[idx].valueControl).SelectedIndex].enumIdx;
                    break;
            }

            WriteParaValue(ref paramData[idx]);

            paramData[idx].ControlIsFocused = FocusState.False;
        }

        /// <summary>
        /// The focused item is drawn in black on the untouched background; other items get their
        /// normal background and the supplied colour. The text is drawn by hand because owner
        /// drawing is on.
        /// </summary>
        private void ParamValueComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            var cb = (ComboBox)sender;

            Color textColor = e.ForeColor;

            if ((e.State & DrawItemState.Focus) != DrawItemState.Focus)
            {
                e.DrawBackground();
            }
            else
            {
                textColor = Color.Black;
            }
            e.DrawFocusRectangle();

            int index = e.Index;
            // Index is -1 when the closed combo has no selection, and then only the background and
            // the focus rectangle are drawn.
            if (index < 0 || index >= cb.Items.Count) return;

            object o = cb.Items[index];
            string s = o == null ? "(null)" : o.ToString();

            // because e.ForeColor = color can be white-transparent
            using (var br = new SolidBrush(textColor))
            {
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(s, e.Font, br, e.Bounds);
            }
        }

        /// <summary>
        /// Copies the check box's state into userData and runs the normal write path, which updates
        /// dataChanged and the revert button.
        /// </summary>
        private void ParamValueCheckBox_MouseClick(object sender, MouseEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            int idx = (int)checkBox.Tag;

            paramData[idx].userData.parData.ValueBool = checkBox.Checked;
            WriteParaValue(ref paramData[idx]);
        }
        /// <summary>
        /// Draws a 15-pixel square at the top-left of the button-style check box. The square is
        /// white when the box is enabled and in the control colour when it is disabled. A Wingdings
        /// glyph marks the checked state, and a black border goes round the square.
        /// </summary>
        private void ParamValueCheckBox_Paint(object sender, PaintEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;

            // Get the checkbox size
            Point CheckBoxLocation = new Point(checkBox.ClientRectangle.Left, checkBox.ClientRectangle.Top);
            Rectangle CheckBoxRect = new Rectangle(CheckBoxLocation, new System.Drawing.Size(15, 15));
            Brush SolidBrush = new SolidBrush(SystemColors.Control);

            // Fill the check box...
            e.Graphics.FillRectangle(checkBox.Enabled ? Brushes.White : SolidBrush, CheckBoxRect);
            
            // Draw the check mark is we're checked...
            if (checkBox.Checked)
            {
                using (var font = new Font("Wingdings", 12f))
                {
                    e.Graphics.DrawString("ü", font, Brushes.Black, CheckBoxRect);
                }
            }

            // Draw a rectangle border...
            e.Graphics.DrawRectangle(Pens.Black, CheckBoxRect);
        }

        /// <summary>
        /// UTF8 stellt sonderzeichen in 2 statt 1 Byte dar
        /// </summary>
        private byte[] UTF8StringToArray(string String)
        {
            // The byte count, not the string length, is what TextChanged compares: "abc" gives 3
            // bytes and a single € also gives 3.
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetBytes(String);
        }

        //----------------------------------------
        // Button Events

        private void Form_ParameterSetEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stores the current bounds and window state under the form's title; the constructor
            // reads them back the next time the form opens.
            settings.Bounds(WndType.Custom, Text, DesktopBounds, WindowState);
            settings.ReOpen(Text,false);
            Serilog.Log.Information("Form_DevicePanel:Close:" + Text);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            return;
        }

        private void buttonLoadParameterFile_Click(object sender, EventArgs e)
        {
            Serilog.Log.Information("Form_ParameterSetEdit:buttonLoadParameterFile_Click");
            LoadParameterSet();
        }

        private void buttonRevert_Click(object sender, EventArgs e)
        {
            // The button's Tag is the ParIdx and therefore the index into paramData.
            int Idx = (int)((Button)(sender)).Tag;
            RevertParaValue(ref paramData[Idx]);
        }

        private void buttonRevertAll_Click(object sender, EventArgs e)
        {
            // Only parameters that were given a row have a revert button, so headlines and
            // parameters that were never shown are left alone.
            for (int i = 0; i < paramData.Length; i++)
            {
                if (paramData[i].btnRevert != null)
                {
                    RevertParaValue(ref paramData[i]);
                }
            }

            // The footer fields go back to the values in ps.paramFile, which the save methods
            // update on each save.
            txtSerialNumbers.Text = ps.paramFile.serialNumbers;
            comboBox_Mode.SelectedIndex = (int)ps.paramFile.loadMode;
        }

        /// <summary>
        /// Click fires after the check box has toggled, so Checked already holds the new state. The
        /// tables are rebuilt with or without the filter, and the earlier group index is kept if it
        /// is still in range: index 3 with only two groups left falls back to 0.
        /// </summary>
        private void checkBox_Filter_Click(object sender, EventArgs e)
        {
            // M-131
            checkBox_Filter.Text = checkBox_Filter.Checked ? FILTER_ONLY_EDITABLE : FILTER_SHOW_ALL;

            int idx = ListBoxGroupSelector.SelectedIndex;   // may be -1 for no group selected
            LoadData();
            if (ListBoxGroupSelector.Items.Count > 0)
            {
                if (idx < 0 || idx >= ListBoxGroupSelector.Items.Count) idx = 0;
                ListBoxGroupSelector.SelectedIndex = idx;   // causes new update
            }
        }

        private void button_Save_Click(object sender, EventArgs e)
        {
            CreateSaveData(false);
        }
        private void button_SaveAs_Click(object sender, EventArgs e)
        {
            CreateSaveData(true);
        }
        private void txtSerialNumbers_TextChanged(object sender, EventArgs e)
        {
            // Yellow marks a value that differs from the one stored in the set; typing the stored
            // text back clears the mark.
            if(string.Compare(txtSerialNumbers.Text, ps.paramFile.serialNumbers) == 0)
            {
                txtSerialNumbers.BackColor = SystemColors.Window;
            }
            else
            {
                txtSerialNumbers.BackColor = Color.Yellow;
            }
        }
        private void comboBox_Mode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Yellow marks a mode that differs from the loadMode stored in the set; choosing the
            // stored mode again clears the mark.
            if(comboBox_Mode.SelectedIndex == (int)ps.paramFile.loadMode)
            {
                comboBox_Mode.BackColor = SystemColors.Window;
            }
            else
            {
                comboBox_Mode.BackColor = Color.Yellow;
            }
        }
    }
}
