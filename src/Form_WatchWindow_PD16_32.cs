/*
 * Shows a live table of device parameters, with one row per entry of the list passed to
 * RefreshValues: a checkbox, a name, a read-only value and a unit. RefreshValues rebuilds every
 * row through GenerateWatchTable and CreateWatchTable when the list length changes. Otherwise it
 * only copies new value strings in through UpdateValues. Rows live in watchEntryList, keyed by
 * parameter id. Unchecking a row re-keys it by adding WATCH_UNCHECKED_OFFSET, so sorted order puts
 * unchecked rows below checked ones, and WatchChangedHandler is told of each change. The keys are
 * saved to settings on close, and unchecked states are restored after each rebuild.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using Serilog;
using System.Linq;

namespace CYBERA
{
    public partial class Form_WatchWindow_PD16_32 : Form
    {
        /// <summary>
        /// Set in the Shown handler from MdiParent, not in the constructor.
        /// </summary>
        private Form_Main MainForm;
        private Settings settings;
        List<string> EnumStrings = new List<string>();

        private string deviceComPort;
        private byte deviceAddress;
        private string deviceName;
        public string windowName;
        private PROTOCOL mode;

        /// <summary>
        /// Groups the four controls of one table row with the parameter address; the constructor
        /// without a module number sets parMod to -1.
        /// </summary>
        public class WatchEntry
        {
            public int parMod;
            public int parAdr;
            public Control chkBox;
            public Control nameLabel;
            public Control valueTextBox;
            public Control unitLabel;
            public WatchEntry(int adr, Control c, Control n, Control v, Control u)
            {
                parMod = -1;
                parAdr = adr;
                chkBox = c;
                nameLabel = n;
                valueTextBox = v;
                unitLabel = u;
            }
            public WatchEntry(int mod, int adr, Control c, Control n, Control v, Control u)
            {
                parMod = mod;
                parAdr = adr;
                chkBox = c;
                nameLabel = n;
                valueTextBox = v;
                unitLabel = u;
            }
        }
        /// <summary>
        /// Checked rows are keyed by id and unchecked rows by id + WATCH_UNCHECKED_OFFSET, and
        /// CreateWatchTable lays rows out in this sorted key order; for example, id 7 unchecked
        /// becomes key 100000007 and moves after every checked row.
        /// </summary>
        SortedList<int, WatchEntry> watchEntryList = new SortedList<int, WatchEntry>();

        /// <summary>
        /// Set while code changes checkboxes itself, so ParamNumberCheckBox_CheckedChanged does not
        /// move the same entry a second time.
        /// </summary>
        private bool lockEvent;
        TableLayoutPanel ParamTable = new TableLayoutPanel();
        /// <summary>
        /// These arrays are parallel and indexed by position in the list as it was passed to
        /// GenerateWatchTable; UpdateValues and Digit2String rely on that same order.
        /// </summary>
        private CheckBox[] ParamNumberCheckBox;
        private Label[] ParamNameLabel;
        private Label[] ParamUnitLabel;
        private TextBox[] ParamValueTextBox;
        private ToolTip[] ParamToolTip;
        uint[] digits;
        int[] parAdr;
        ushort[] akfFlags;
        /// <summary>
        /// Length of the list last used to build the table; any different length makes
        /// RefreshValues rebuild everything.
        /// </summary>
        int watchListCount;
        /// <summary>
        /// Re-keying only round-trips while ids stay below this value, so that adding it never hits
        /// a checked id and modulo recovers the id.
        /// </summary>
        const int WATCH_UNCHECKED_OFFSET = 100000000;

        /// <summary>
        /// Called with the parameter address and the new checked state; may be null, and every call
        /// site uses ?.Invoke.
        /// </summary>
        Action<int, bool> WatchChangedHandler;

        /// <summary>
        /// prot selects how GenerateWatchTable formats the row labels; PD16 is the default.
        /// </summary>
        public Form_WatchWindow_PD16_32(string comPort, byte Address, string devName, Action<int, bool> watchChangedHandler = null, PROTOCOL prot = PROTOCOL.PD16)
        {
            InitializeComponent();
            deviceComPort = comPort;
            deviceAddress = Address;
            deviceName = devName;
            mode = prot;
            settings = Settings.Instance;

            // This string keys both the saved bounds and the saved watch list, so changing its
            // format makes earlier stored settings unreachable.
            windowName = $"{deviceComPort},{deviceAddress},{deviceName},WatchWindow";

            Text = $"[{deviceComPort} : {deviceAddress}] {deviceName} Watch Window";
            FormWindowState state;
            Rectangle r = settings.Bounds(WndType.Device, windowName, out state);
            // An empty rectangle means nothing is stored, so the default start position is kept.
            if (r != Rectangle.Empty)
            {
                StartPosition = FormStartPosition.Manual;
                this.DesktopBounds = r;
            }
            WatchChangedHandler = watchChangedHandler;
        }

        private void Form_WatchWindow_Shown(object sender, EventArgs e)
        {
            MainForm = (Form_Main)MdiParent;
            Log.Information("Form_WatchWindow_PD16:Open:" + this.Text);
        }

        public string WindowName()
        {
            return windowName;
        }
        
        /// <summary>
        /// Returns firstPar, which stays -1 on every path. Hiding the form during a rebuild keeps
        /// the half-built table off screen while all rows are recreated.
        /// </summary>
        public int RefreshValues(ref SortedList<int, Parameter> watchList)
        {
            int firstPar = -1;

            if (watchListCount != watchList.Count)
            {
                this.Hide();

                GenerateWatchTable(watchList);
                UpdateValues(watchList);
                watchListCount = watchList.Count;
                RestoreWatchSettings(); // restore watch settings from settings

                this.Show();
            }
            else
            {
                UpdateValues(watchList);
            }
            // The progress label turns green on every refresh, and timer_Tick resets it on the
            // next tick, giving one short flash per update.
            toolStripStatusLabel.Text = "";
            toolStripStatusLabelProgress.BackColor = Color.LimeGreen;
            timer.Start();

            return firstPar;
        }

        /// <summary>
        /// Acts only on stored keys at or above WATCH_UNCHECKED_OFFSET. After a rebuild every row
        /// is checked under its plain id, so each such key moves that row back to its unchecked key
        /// and notifies WatchChangedHandler.
        /// </summary>
        private void RestoreWatchSettings()
        {
            // Suppresses CheckedChanged while SetWatchEntryChecked clears the checkboxes.
            lockEvent = true;
            var watchList = settings.WatchList(windowName);
            foreach (int parAdr in watchList)
            {
                if (parAdr >= WATCH_UNCHECKED_OFFSET)
                {
                    int adr = parAdr % WATCH_UNCHECKED_OFFSET;
                    // An id no longer in the table makes the indexer throw; the catch logs it and
                    // the loop goes on with the next key.
                    try
                    {
                        WatchEntry wtch = watchEntryList[adr];
                        SetWatchEntryChecked(ref wtch, false);
                        watchEntryList.Add(adr + WATCH_UNCHECKED_OFFSET, wtch);
                        watchEntryList.Remove(adr);
                        CreateWatchTable();
                        WatchChangedHandler?.Invoke(wtch.parAdr, false);
                    }
                    catch
                    {
                        Log.Debug($"RestoreWatchSettings: Parameter {adr} not found");
                    }
                }
            }
            lockEvent = false;
        }


        /// <summary>
        /// Clears the old rows, then recreates every control and array from watchList, one row per
        /// entry, with all rows initially checked.
        /// </summary>
        private void GenerateWatchTable(SortedList<int, Parameter> watchList)
        {
            // remove all controls from container
            TableLayoutPanelMain.Controls.Clear();
            watchEntryList.Clear();

            int num = watchList.Count;
            string tooltip = "";

            ParamTable = new TableLayoutPanel();
            ParamNumberCheckBox = new CheckBox[num];
            ParamNameLabel = new Label[num];
            ParamUnitLabel = new Label[num];
            ParamValueTextBox = new TextBox[num];
            ParamToolTip = new ToolTip[num];
            digits = new uint[num];
            parAdr = new int[num];
            akfFlags = new ushort[num];

            TableLayoutPanelMain.Controls.Add(ParamTable, 0, 0);

            ParamTable.Dock = DockStyle.Fill;
            ParamTable.AllowDrop = true;
            ParamTable.AutoScroll = true;
            ParamTable.RowCount = 1;
            ParamTable.ColumnCount = 4;
            ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 85)); // par no
            ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190)); // par name
            ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170)); // value
            ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40)); // unit
            ParamTable.Padding = new Padding(0, 4, 4, 0);
            ParamTable.MouseHover += ParamTable_MouseHover;

            int count = 0;
            foreach (var wd in watchList)
            {
                ParamNumberCheckBox[count] = new CheckBox();
                // PD16 labels show the address padded to four digits (12 becomes 0012) and
                // overwrite id with that address. Other protocols show module/address, e.g.
                // 0003/0012, and keep their own id.
                if (mode == PROTOCOL.PD16)
                {
                    ParamNumberCheckBox[count].Text = wd.Value.parData.ParAddr.ToString("D04");
                    wd.Value.parPD16_32.id = wd.Value.parData.ParAddr;
                }
                else
                {
                    ParamNumberCheckBox[count].Text = wd.Value.parPD16_32.parMod.ToString("D4") + "/" + wd.Value.parData.ParAddr.ToString("D04");
                }
                // The tag carries the id, so the CheckedChanged handler can find the row's key.
                ParamNumberCheckBox[count].Tag = wd.Value.parPD16_32.id;
                ParamNumberCheckBox[count].Dock = DockStyle.Fill;
                ParamNumberCheckBox[count].Checked = true;
                ParamNumberCheckBox[count].CheckedChanged += ParamNumberCheckBox_CheckedChanged;

                ParamNameLabel[count] = new Label();
                ParamNameLabel[count].Text = wd.Value.parData.Name;
                ParamNameLabel[count].TextAlign = ContentAlignment.MiddleLeft;
                ParamNameLabel[count].Dock = DockStyle.Fill;

                ParamUnitLabel[count] = new Label();
                ParamUnitLabel[count].Text = wd.Value.parData.Unit;
                ParamUnitLabel[count].TextAlign = ContentAlignment.MiddleLeft;
                ParamUnitLabel[count].Dock = DockStyle.Fill;

                ParamValueTextBox[count] = new TextBox();
                ParamValueTextBox[count].Dock = DockStyle.Fill;
                ParamValueTextBox[count].ReadOnly = true;
                ParamValueTextBox[count].TextAlign = HorizontalAlignment.Right;

                this.akfFlags[count] = wd.Value.parPD16_32.akfFlags;
                this.digits[count] = wd.Value.parPD16_32.digits;
                parAdr[count] = wd.Value.parData.ParAddr;

                // The tooltip ends with the Digits line. ToolTip_PopupHandler cuts at the last
                // colon and replaces the value after it, so that line must stay last.
                tooltip = "";
                if (wd.Value.parPD16_32.help.Length > 0)
                {
                    tooltip += wd.Value.parPD16_32.help + Environment.NewLine;
                }
                tooltip += "Pos: " + wd.Value.parPD16_32.id.ToString() + Environment.NewLine;
                tooltip += "DataType: " + wd.Value.parData.DataType.ToString() + Environment.NewLine;
                tooltip += "Digits: " + Digit2String(count) + Environment.NewLine;

                ParamToolTip[count] = new ToolTip();
                ParamToolTip[count].AutomaticDelay = 0; // don't change this- otherwise tooltip jaggles during refresh
                ParamToolTip[count].AutoPopDelay = 5000;
                ParamToolTip[count].InitialDelay = 0; // don't change this- otherwise tooltip jaggles during refresh
                ParamToolTip[count].ReshowDelay = 0; // don't change this- otherwise tooltip jaggles during refresh
                ParamToolTip[count].ShowAlways = true;
                // Holds the row index, which the popup handler passes to Digit2String.
                ParamToolTip[count].Tag = count;
                ParamToolTip[count].SetToolTip(ParamNumberCheckBox[count], tooltip);
                ParamToolTip[count].SetToolTip(ParamNameLabel[count], tooltip);
                ParamToolTip[count].Popup += ToolTip_PopupHandler;

                // SortedList.Add throws on a duplicate key, so each id in watchList must be
                // distinct.
                watchEntryList.Add(wd.Value.parPD16_32.id, new WatchEntry(wd.Value.parData.ParAddr,
                    ParamNumberCheckBox[count], ParamNameLabel[count], ParamValueTextBox[count], ParamUnitLabel[count]));
                count++;
            }
            CreateWatchTable();
        }

        /// <summary>
        /// Interprets the raw digits of row idx by akfFlags. Example: digits 0xFFFF gives -1 as
        /// signed 16-bit and 65535 as unsigned, while 0xFFFFFFFF gives -1 as signed 32-bit.
        /// </summary>
        private string Digit2String(int idx)
        {
            long value = 0;

            if ((akfFlags[idx] & 0x0010) != 0) // signed flag
            {
                if ((akfFlags[idx] & 0x0008) != 0) // 32bit signed
                {
                    value = (int)digits[idx];
                }
                else // 16bit singned
                {
                    // The cast keeps only the low 16 bits, so 0x0001FFFF also gives -1.
                    value = (Int16)digits[idx];
                }
            }
            else // unsigned value display
            {
                value = digits[idx];
            }

            return $"{value}";
        }

        /// <summary>
        /// Re-adds every row's controls in key order, so checked rows come first. RowCount starts
        /// at 1 and grows by one per row, so the n-th entry lands in row n-1.
        /// </summary>
        private void CreateWatchTable()
        {
            ParamTable.Controls.Clear();
            ParamTable.RowCount = 1;
            foreach (var wd in watchEntryList)
            {
                int count = ParamTable.RowCount - 1;
                ParamTable.Controls.Add(wd.Value.chkBox, 0, count);
                ParamTable.Controls.Add(wd.Value.nameLabel, 1, count);
                ParamTable.Controls.Add(wd.Value.valueTextBox, 2, count);
                ParamTable.Controls.Add(wd.Value.unitLabel, 3, count);
                ParamTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
                ParamTable.RowCount++;
            }
        }


        /// <summary>
        /// Walks watchList in the same order as the arrays. It writes only where the address at
        /// that index still matches and the row is checked, so unchecked rows keep their last shown
        /// value.
        /// </summary>
        private void UpdateValues(SortedList<int, Parameter> watchList)
        {
            int count = 0;
            foreach (var wd in watchList)
            {
                if (parAdr[count] == wd.Value.parData.ParAddr)
                {
                    if (ParamNumberCheckBox[count].Checked)
                    {
                        ParamValueTextBox[count].Text = wd.Value.parData.ValueString;

                        // Kept so the tooltip popup shows the current digits.
                        digits[count] = wd.Value.parPD16_32.digits;
                    }
                }
                count++;
            }
        }

        private void ParamTable_MouseHover(object sender, EventArgs e)
        {
            // give tablelayoutpanel focus if cursor is over a secondary control (textbox or
            // label)- only then keyboard shortcuts are working
            var tlp = (TableLayoutPanel)sender;
            tlp.Focus();
        }

        // handle Checkbox checked event
        private void ParamNumberCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (lockEvent) return;

            // Tag is the id. A box just checked still sits under its offset key, and one just
            // unchecked sits under its plain id.
            var cb = (CheckBox)sender;
            var entry = (int)((CheckBox)sender).Tag;
            if (cb.Checked)
            {
                var wtch = watchEntryList[entry + WATCH_UNCHECKED_OFFSET];
                SetWatchEntryChecked(ref wtch, true);
                watchEntryList.Add(entry, wtch);
                watchEntryList.Remove(entry + WATCH_UNCHECKED_OFFSET);

                // Rebuilding the table moves the row to its new sorted position.
                CreateWatchTable();
                WatchChangedHandler?.Invoke(wtch.parAdr, true);
            }
            else
            {
                var wtch = watchEntryList[entry];
                SetWatchEntryChecked(ref wtch, false);
                watchEntryList.Add(entry + WATCH_UNCHECKED_OFFSET, wtch);
                watchEntryList.Remove(entry);

                CreateWatchTable();
                WatchChangedHandler?.Invoke(wtch.parAdr, false);
            }
        }


        /// <summary>
        /// Works on a copy because watchEntryList is refilled. Modulo strips the offset from
        /// unchecked keys (100000007 becomes 7) and leaves checked keys unchanged. The handler is
        /// told about every row, whether it was already checked or not.
        /// </summary>
        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            var tmpWatchEntryList = new SortedList<int, WatchEntry>(watchEntryList);
            watchEntryList.Clear();

            lockEvent = true;
            foreach (var wtch in tmpWatchEntryList)
            {
                var we = wtch.Value;
                SetWatchEntryChecked(ref we, true);
                int offs = wtch.Key % WATCH_UNCHECKED_OFFSET;
                watchEntryList.Add(offs, we);
                WatchChangedHandler?.Invoke(we.parAdr, true);
            }
            CreateWatchTable();
            lockEvent = false;
        }


        /// <summary>
        /// Adds the offset to every key in the copy and reports each row as unchecked.
        /// </summary>
        private void buttonSelectNone_Click(object sender, EventArgs e)
        {
            var tmpWatchEntryList = new SortedList<int, WatchEntry>(watchEntryList);
            watchEntryList.Clear();

            lockEvent = true;
            foreach (var wtch in tmpWatchEntryList)
            {
                var we = wtch.Value;
                SetWatchEntryChecked(ref we, false);
                watchEntryList.Add(wtch.Key + WATCH_UNCHECKED_OFFSET, we);
                WatchChangedHandler?.Invoke(we.parAdr, false);
            }
            CreateWatchTable();
            lockEvent = false;
        }

        /// <summary>
        /// Greys the text and disables the value box for unchecked rows; checking a row restores
        /// the normal colours.
        /// </summary>
        private void SetWatchEntryChecked(ref WatchEntry we, bool check)
        {
            ((CheckBox)we.chkBox).Checked = check;
            ((CheckBox)we.chkBox).ForeColor = check ? SystemColors.ControlText : SystemColors.GrayText;
            ((Label)we.nameLabel).ForeColor = check ? SystemColors.ControlText : SystemColors.GrayText;
            ((TextBox)we.valueTextBox).Enabled = check;
            ((Label)we.unitLabel).ForeColor = check ? SystemColors.ControlText : SystemColors.GrayText;
        }


        /// <summary>
        /// The saved keys keep their offset, which is how RestoreWatchSettings later knows which
        /// rows were unchecked.
        /// </summary>
        private void Form_WatchWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            settings.WatchList(windowName, watchEntryList.Keys);
            settings.Bounds(WndType.Device, windowName, DesktopBounds, WindowState);
            Log.Information("Form_WatchWindow_PD16:Close:" + this.Text);
        }

        /// <summary>
        /// Stops after one tick, so the green indicator set in RefreshValues shows only briefly.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            toolStripStatusLabelProgress.BackColor = SystemColors.Control;
        }

        /// <summary>
        /// Set while the popup handler rewrites the tooltip text, so a Popup raised by that change
        /// returns at once.
        /// </summary>
        bool _updatingToolTip = false;
        private void ToolTip_PopupHandler(object sender, PopupEventArgs e)
        {
            if (_updatingToolTip) return; // we really don't need to do anything
            var tooltip = (ToolTip)sender;

            var tt = tooltip.GetToolTip(e.AssociatedControl);
            // Keeps everything up to and including the last colon, the one in the Digits line,
            // then appends the current value; for example, Digits: 12 becomes Digits: 65535 after
            // a refresh.
            tt = tt.Substring(0, tt.LastIndexOf(":") + 1);

            tt += " " + Digit2String((int)tooltip.Tag);

            _updatingToolTip = true; // prevent recursion
            tooltip.SetToolTip(e.AssociatedControl, tt);
            _updatingToolTip = false;
        }
    }
}
