/*
 * Shows a read-only, refreshed table of watched device parameters in an MDI child window, one row
 * per entry with its hex address, name, value control and unit. The owner calls Update_WatchWindow
 * with the current watch list. The table is rebuilt only when the list's count differs from the
 * previous call; each row's value control is then refreshed by position, and a status cell turns
 * green until the timer ticks. Choosing remove on a name's context menu records that parameter's
 * index, which the next update call returns to the caller. Window bounds are restored from and
 * saved to Settings under a key built from port, address and device name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Serilog;

namespace CYBERA
{
	public partial class Form_WatchWindow : Form
	{
		Form_Main MainForm;
		Settings? settings;

		private TableLayoutPanel ParamTable = new TableLayoutPanel();
		/// <summary>
		/// All per-row control arrays are indexed by a row's position in the watch list, so a list
		/// can hold at most MAX_PARAM_COUNT entries; a longer one throws IndexOutOfRangeException
		/// while rows are built.
		/// </summary>
		private Label[] ParamNumberLabel = new Label[MAX_PARAM_COUNT];
		private Label[] ParamNameLabel = new Label[MAX_PARAM_COUNT];
		private Label[] ParamUnitLabel = new Label[MAX_PARAM_COUNT];
		private TextBox[] ParamValueTextBox = new TextBox[MAX_PARAM_COUNT];
		private ComboBox[] ParamValueComboBox = new ComboBox[MAX_PARAM_COUNT];
		private CheckBox[] ParamValueCheckBox = new CheckBox[MAX_PARAM_COUNT];

		/// <summary>
		/// Holds the ParIdx chosen for removal from the context menu, or -1 when nothing is
		/// pending; it is consumed and reset by Update_WatchWindow.
		/// </summary>
		private int removeWatchMarker = -1;

		private string deviceComPort;   // Windows name of serial port -> device ID
		private byte deviceAddress;

		public string windowName;
		private string deviceName;

		public const int MAX_PARAM_COUNT = 500; // Maximum number of parameters that can be read

		/// <summary>
		/// Starts at 0, so the first call with a non-empty list builds the table, while an empty
		/// list never builds one.
		/// </summary>
		private int watchListCount;

		private bool AnyTextBoxFocused;

		List<string> EnumStrings = new List<string>();

		public Form_WatchWindow(string comPort, byte Address, string devName, List<string> enums)
		{
			InitializeComponent();

			deviceComPort = comPort;
			deviceAddress = Address;
			deviceName = devName;
			EnumStrings = enums;

			settings = Settings.Instance;
			// The comma-joined key identifies this window in Settings for both stored bounds and
			// the reopen flag used when closing.
			windowName = string.Join(",", new[] { deviceComPort, deviceAddress.ToString(), deviceName, "WatchWindow" });

			this.Text = $@"[{deviceComPort} : {deviceAddress}] {deviceName} Watch Window";

			FormWindowState ws;
			Rectangle r = settings.Bounds(WndType.Device, windowName, out ws);
			// An empty rectangle means no bounds were stored, so the default start position is
			// kept.
			if (r != Rectangle.Empty)
			{
				StartPosition = FormStartPosition.Manual;
				DesktopBounds = r;
			}
		}

		private void Form_WatchWindow_Shown(object sender, EventArgs e)
		{
			// The MDI parent is cast to Form_Main here; a parent of another type would throw
			// InvalidCastException.
			MainForm = (Form_Main)MdiParent!;
			Log.Information("Form_WatchWindow:Open:" + Text);
		}

		/// <summary>
		/// Returns the pending removal index at most once: if one is set it is returned and
		/// cleared, otherwise -1 is returned.
		/// </summary>
		public int Update_WatchWindow(ref SortedList<int, Parameter> watchList)
		{
			int ret = -1;

			// A rebuild happens only on a count change, so UpdateValues relies on the existing
			// rows still matching the list order by position.
			if (watchListCount != watchList.Count)
			{
				GenerateWatchTable(watchList);
				watchListCount = watchList.Count;
			}

			UpdateValues(watchList);

			// Marks a completed update; timer_Tick restores the normal colour on its first tick.
			toolStripStatusLabelProgress.BackColor = Color.LimeGreen;
			timer.Start();
			if(ret != removeWatchMarker)
            {
				ret = removeWatchMarker;
				removeWatchMarker = -1;
            }
			return ret;
		}

		private void GenerateWatchTable(SortedList<int, Parameter>? watchList)
		{
			// Create everything from scratch -> reset everything
			TableLayoutPanelMain.Controls.Clear();
			// Fresh arrays drop references to the previous rows' controls after Controls.Clear
			// removed them from the form.
			ParamTable = new TableLayoutPanel();
			ParamNumberLabel = new Label[MAX_PARAM_COUNT];
			ParamNameLabel = new Label[MAX_PARAM_COUNT];
			ParamUnitLabel = new Label[MAX_PARAM_COUNT];
			ParamValueTextBox = new TextBox[MAX_PARAM_COUNT];

			TableLayoutPanelMain.Controls.Add(ParamTable, 0, 0);

			ParamTable.Dock = DockStyle.Fill;
			ParamTable.AutoScroll = true;

			// Rows are added by using RowCount - 1 as the current row and then incrementing it, so
			// the first entry lands in row 0.
			ParamTable.RowCount = 1;
			ParamTable.ColumnCount = 4;
			ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40f));		// number
			ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190f));		// name
			ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180f));		// value
			ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40f));		// unit
			ParamTable.Padding = new Padding(0, 4, 4, 0);

			ParamTable.MouseHover += ParamTable_MouseHover;

			int i = 0;
			foreach (KeyValuePair<int, Parameter> kvp in watchList!)
			{
				Control? control = null;
				int row = ParamTable.RowCount - 1;

				// Parameter Number Label
				ParamNumberLabel[i] = new Label();
				// X04 gives four upper-case hex digits, for example 0x1A becomes 001A.
				ParamNumberLabel[i].Text = kvp.Value.parData.ParAddr.ToString("X04");
				ParamNumberLabel[i].TextAlign = ContentAlignment.MiddleLeft;
				ParamNumberLabel[i].Dock = DockStyle.Fill;
				ParamNumberLabel[i].MouseHover += ParamTableLabel_MouseHover;
				ParamNumberLabel[i].Tag = kvp.Value.parData.ParIdx;     // Mono's ImageIndex is -1 without an ImageList

				// Parameter Name Label
				ParamNameLabel[i] = new Label();
				ParamNameLabel[i].Text = kvp.Value.parData.Name;
				ParamNameLabel[i].TextAlign = ContentAlignment.MiddleLeft;
				ParamNameLabel[i].Dock = DockStyle.Fill;
				ParamNameLabel[i].MouseHover += ParamTableLabel_MouseHover;
				ContextMenu nameContextMenu = new ContextMenu();
				MenuItem removeItem = new MenuItem("remove from Watch Window", new EventHandler(ParamLabel_Context));
				// The menu item keeps the row position so ParamLabel_Context can read that row's
				// ParIdx back from its number label.
				removeItem.Tag = i;  // ParamNameLabel index
				nameContextMenu.MenuItems.Add(removeItem);
				ParamNameLabel[i].ContextMenu = nameContextMenu;

				// Parameter Value Unit
				ParamUnitLabel[i] = new Label();
				ParamUnitLabel[i].Text = kvp.Value.parData.Unit;
				ParamUnitLabel[i].TextAlign = ContentAlignment.MiddleLeft;
				ParamUnitLabel[i].Dock = DockStyle.Fill;
				ParamUnitLabel[i].MouseHover += ParamTableLabel_MouseHover;

				switch (kvp.Value.parData.ControlElement)
				{
					case CElement.Label:
					case CElement.TextBox:
					case CElement.ColorIndicator:
						ParamValueTextBox[i] = new TextBox();
						ParamValueTextBox[i].Dock = DockStyle.Fill;
						ParamValueTextBox[i].ReadOnly = true;
						control = ParamValueTextBox[i];
						switch (kvp.Value.parData.DataType)
						{
							case DType.U32:
							case DType.I32:
							case DType.F32:
							case DType.Time:
								// Numeric and time values are right-aligned; strings and other
								// types stay left-aligned.
								ParamValueTextBox[i].TextAlign = HorizontalAlignment.Right;
								break;
							default:
								ParamValueTextBox[i].TextAlign = HorizontalAlignment.Left;
								break;
						}
						break;
					case CElement.DropDownList:
						ParamValueComboBox[i] = new ComboBox();
						ParamValueComboBox[i].Enabled = false;
						ParamValueComboBox[i].Dock = DockStyle.Fill;
						ParamValueComboBox[i].DropDownStyle = ComboBoxStyle.DropDownList;
						// Items are added in EnumValues order, which lets UpdateValues select an
						// item by the value's position in EnumValues.
						foreach (uint val in kvp.Value.parData.EnumValues)
						{
							int idx = (int)val;
							ParamValueComboBox[i].Items.Add(EnumStrings[idx]);
						}
						ParamValueComboBox[i].Tag = i;
						control = ParamValueComboBox[i];
						break;
					case CElement.CheckBox:
						ParamValueCheckBox[i] = new CheckBox();
						ParamValueCheckBox[i].Enabled = false;
						ParamValueCheckBox[i].Dock = DockStyle.Fill;
						ParamValueCheckBox[i].Tag = i;
						control = ParamValueCheckBox[i];
						break;
				}

				ParamTable.Controls.Add(ParamNumberLabel[i], 0, row);
				ParamTable.Controls.Add(ParamNameLabel[i], 1, row);
				ParamTable.Controls.Add(control!, 2, row);        // depending on eleState (editbox, combobox, etc.)
				ParamTable.Controls.Add(ParamUnitLabel[i], 3, row);
				ParamTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));

				ParamTable.RowCount++;

				i++;
			}
		}

		private void UpdateValues(SortedList<int, Parameter> watchList)
		{
			string val = "";

			int i = 0;
			foreach (KeyValuePair<int, Parameter> kvp in watchList)
			{
				switch (kvp.Value.parData.DataType)
				{
					case DType.U32:
						val = kvp.Value.parData.ValueU32.ToString();
						break;
					case DType.Time:
						uint valU32 = kvp.Value.parData.ValueU32;
						// Splits seconds into hours, minutes and seconds; for example 3725 gives
						// 1, 2 and 5, shown as 1h 02m 05s.
						uint td = valU32 / 3600; valU32 %= 3600;
						uint th = valU32 / 60; valU32 %= 60;
						uint ts = valU32;
						val = $@"{td}h {th,2:00}m {ts,2:00}s";
						break;
					case DType.I32:
						val = kvp.Value.parData.ValueI32.ToString();
						break;
					case DType.F32:
						val = ValueConversion.F32ToString(kvp.Value.parData.ValueF32, kvp.Value.parData.DecimalDigits);
						break;
					case DType.String:
						val = kvp.Value.parData.ValueString;
						break;
					case DType.Bool:
						val = kvp.Value.parData.ValueBool.ToString();
						break;
					case DType.Enum:
						// EnumStrings is only indexed when the enum value lies within its bounds.
						if(kvp.Value.parData.ValueEnum < EnumStrings.Count)
                        {
							val = EnumStrings[(int)kvp.Value.parData.ValueEnum];
						}
						break;
				}

				switch (kvp.Value.parData.ControlElement)
				{
					case CElement.Label:
					case CElement.TextBox:
						ParamValueTextBox[i].Text = val;
						break;
					case CElement.DropDownList:
						// IndexOf returns -1 when the value is not among EnumValues, which leaves
						// the combo box with no selection.
						ParamValueComboBox[i].SelectedIndex = kvp.Value.parData.EnumValues.IndexOf(kvp.Value.parData.ValueEnum);
						break;
					case CElement.CheckBox:
						ParamValueCheckBox[i].Checked = kvp.Value.parData.ValueBool;
						break;
					case CElement.ColorIndicator:
						// The low byte is red, the next green and the third blue; for example
						// 0x00FF8000 gives r=0, g=128, b=255.
						int r = (int)(kvp.Value.parData.ValueU32 & 0x000000ff);
						int g = (int)((kvp.Value.parData.ValueU32 & 0x0000ff00) >> 8);
						int b = (int)((kvp.Value.parData.ValueU32 & 0x00ff0000) >> 16);
						ParamValueTextBox[i].BackColor = Color.FromArgb(r, g, b);
						break;
				}

				i++;
			}
		}

		private void ParamLabel_Context(object sender, EventArgs e)
		{
			// The menu item's Tag holds the row position, which maps to the ParIdx stored in that
			// row's number label.
			int watchIdx = (int)((MenuItem)sender).Tag;
			removeWatchMarker = (int)ParamNumberLabel[watchIdx].Tag;
			Log.Debug("remove watch adr={0}", removeWatchMarker.ToString("X04"));
		}

		private void ParamTable_MouseHover(object? sender, EventArgs e)
		{
			if (!AnyTextBoxFocused) ((TableLayoutPanel?)sender)!.Focus();
		} // Focus panel for keyboard input

		private void ParamTableLabel_MouseHover(object? sender, EventArgs e)
		{
			if (!AnyTextBoxFocused) ((Label?)sender)!.Focus();
		}   // Focus label for keyboard input

		private void Form_WatchWindow_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Saves the current bounds and window state under windowName so the constructor can
			// restore them, and clears the reopen flag.
			settings!.Bounds(WndType.Device, windowName, DesktopBounds, WindowState);
			settings!.ReOpen(windowName, false);
			Log.Information("Form_WatchWindow:Close:" + Text);
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			// Stopping first makes each update produce a single green indication rather than
			// repeated ticks.
			timer.Stop();
			toolStripStatusLabelProgress.BackColor = SystemColors.Control;
		}
	}
}
