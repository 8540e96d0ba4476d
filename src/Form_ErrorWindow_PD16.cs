/*
 * Shows a device's error memory as a scrollable, read-only table of number, name, value and unit
 * rows inside an MDI child window. The owner calls RefreshValues with the current sorted parameter
 * list. When the entry count differs from the last call, GenerateErrorTable rebuilds the rows and
 * CreateWatchTable lays them out. On every call, UpdateValues copies value strings and digit
 * counts by list position. The digits array is shared with the tooltip Popup handler, which
 * rewrites the tooltip's last line as it is shown, and window bounds are restored from Settings
 * when shown and saved on closing under windowName.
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
    public partial class Form_ErrorWindow_PD16 : Form
    {
        Form_Main MainForm;
        Settings settings;
        string deviceComPort;
        byte deviceAddress;
        string deviceName;
        public string windowName;
        List<string> EnumStrings = new List<string>();
        /// <summary>
        /// Rows are keyed by the parameter's position value; as a SortedList this fixes the
        /// top-to-bottom row order, and a second entry with the same position makes Add throw.
        /// </summary>
        SortedList<int, ErrorEntry> errorEntryList = new SortedList<int, ErrorEntry>();

        /// <summary>
        /// These control arrays and digits are indexed in the order of the list passed to
        /// GenerateErrorTable, and each rebuild replaces them whole.
        /// </summary>
        Label[] ParamNumberLabel;
        Label[] ParamNameLabel;
        Label[] ParamUnitLabel;
        TextBox[] ParamValueTextBox;
        TableLayoutPanel ParamTable = new TableLayoutPanel();
        ToolTip[] ParamToolTip;
        uint[] digits;
        /// <summary>
        /// Entry count of the list that built the current table; it starts at 0, so a first call
        /// with an empty list builds no table.
        /// </summary>
        int errorListCount;

        #region Constructor

        public Form_ErrorWindow_PD16(string comPort, byte Address, string devName)
        {
            InitializeComponent();
            deviceComPort = comPort;
            deviceAddress = Address;
            deviceName = devName;

            settings = Settings.Instance;
            // Settings key for this window's bounds; for example COM3, address 5 and name Dev give
            // "COM3,5,Dev,ErrorWindow", and the key must stay the same between runs for a saved
            // position to be found.
            windowName = string.Join(",", new string[] { deviceComPort, deviceAddress.ToString(), deviceName, "ErrorWindow" });
        }

        private void Form_ErrorWindow_Shown(object sender, EventArgs e)
        {
            // Expects a Form_Main MDI parent; a parent of another type makes this cast throw, and
            // with no parent MainForm is null.
            MainForm = (Form_Main)MdiParent;
            Text = "[" + deviceComPort + " : " + deviceAddress.ToString() + "] " + deviceName + " Error Memory";
            Log.Information("Form_ErrorWindow:Open:" + Text);

            FormWindowState windowState;
            // An empty rectangle means no bounds were stored, so the default placement is kept.
            Rectangle r = settings.Bounds(WndType.Device, windowName, out windowState);
            if (r != Rectangle.Empty)
            {
                StartPosition = FormStartPosition.Manual;
                DesktopBounds = r;
            }
        }

        #endregion

        #region Public Methods

        public string WindowName()
        {
            return windowName;
        }

        /// <summary>
        /// A rebuild is triggered only by a change in entry count, so a list with the same count
        /// but different parameters is written into the existing rows by position. The form is
        /// hidden while rebuilding so the new controls appear together. The return value is always
        /// -1.
        /// </summary>
        public int RefreshValues(ref SortedList<int, Parameter> errList)
        {
            int errorValues = -1;

            if (errorListCount != errList.Count)
            {
                Hide();

                GenerateErrorTable(errList);
                UpdateValues(errList);

                errorListCount = errList.Count;
                Show();
            }
            else
            {
                UpdateValues(errList); ;
            }

            // Filling the bar here and letting the first timer tick empty it gives a short visible
            // pulse for each refresh.
            toolStripStatusLabel.Text = "";
            toolStripProgressBar.Value = toolStripProgressBar.Maximum;
            timer.Start();

            return errorValues;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Erstellt die Tabelle für den Watch inklusive aller Eingabe
        /// und Ausgabe Elemente.
        /// </summary>
        void GenerateErrorTable(SortedList<int, Parameter> errList)
        {
            // Old row controls are taken off the panel before the new set is built; the arrays
            // that referenced them are overwritten below.
            TableLayoutPanelMain.Controls.Clear();
            errorEntryList.Clear();

            int ParameterCount = errList.Count;
            string toolTipText = "";

            ParamTable = new TableLayoutPanel();

            ParamNumberLabel = new Label[ParameterCount];
            ParamNameLabel = new Label[ParameterCount];
            ParamUnitLabel = new Label[ParameterCount];
            ParamValueTextBox = new TextBox[ParameterCount];
            ParamToolTip = new ToolTip[ParameterCount];
            digits = new uint[ParameterCount];

            TableLayoutPanelMain.Controls.Add(ParamTable, 0, 0);

            ParamTable.Dock = DockStyle.Fill;
            ParamTable.AllowDrop = true;
            ParamTable.AutoScroll = true;

            //Tabelle initialisieren.
            ParamTable.RowCount = 1;
            ParamTable.ColumnCount = 4;

            // Fixed widths of 60 + 190 + 180 + 40 = 470 pixels for number, name, value and unit,
            // which fit inside the 504-pixel main panel.
            ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60));
            ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190));
            ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            ParamTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            
            ParamTable.Padding = new Padding(0, 4, 4, 0);
            ParamTable.MouseHover += ParamTable_MouseHover;


            int count = 0;
            foreach (KeyValuePair<int, Parameter> error in errList)
            {
                ParamNumberLabel[count] = new Label();
                // Zero-padded to four digits; for example, address 42 shows as "0042".
                ParamNumberLabel[count].Text = error.Value.parData.ParAddr.ToString("D04");
                ParamNumberLabel[count].TextAlign = ContentAlignment.MiddleRight;
                // The tag holds the same position used as this row's key in errorEntryList.
                ParamNumberLabel[count].Tag = error.Value.parPD16_32.position;
                ParamNumberLabel[count].Dock = DockStyle.Fill;

                ParamNameLabel[count] = new Label();
                ParamNameLabel[count].Text = error.Value.parData.Name;
                ParamNameLabel[count].TextAlign = ContentAlignment.MiddleLeft;
                ParamNameLabel[count].Dock = DockStyle.Fill;

                ParamUnitLabel[count] = new Label();
                ParamUnitLabel[count].Text = error.Value.parData.Unit;
                ParamUnitLabel[count].TextAlign = ContentAlignment.MiddleLeft;
                ParamUnitLabel[count].Dock = DockStyle.Fill;

                ParamValueTextBox[count] = new TextBox();
                ParamValueTextBox[count].Dock = DockStyle.Fill;
                ParamValueTextBox[count].ReadOnly = true;
                ParamValueTextBox[count].TextAlign = HorizontalAlignment.Right;

                // Stored per row so the tooltip can show the latest digits, which UpdateValues may
                // change after the tooltip text was built.
                digits[count] = error.Value.parPD16_32.digits;

                toolTipText = "";
                if (error.Value.parPD16_32.help.Length > 0)
                {
                    toolTipText += error.Value.parPD16_32.help + Environment.NewLine;
                }
                // The text must end with the "Digits:" line, because ToolTip_PopupHandler cuts
                // everything after the last colon and appends the current digits.
                toolTipText += "DataType: " + error.Value.parData.DataType.ToString() + Environment.NewLine;
                toolTipText += "Digits: " + error.Value.parPD16_32.digits.ToString() + Environment.NewLine;
                ParamToolTip[count] = new ToolTip();
                ParamToolTip[count].AutomaticDelay = 0;
                ParamToolTip[count].AutoPopDelay = 5000;
                ParamToolTip[count].InitialDelay = 0;
                ParamToolTip[count].ReshowDelay = 0;
                ParamToolTip[count].ShowAlways = true;
                // The tag is the row index into digits, read back by the Popup handler.
                ParamToolTip[count].Tag = count;
                ParamToolTip[count].SetToolTip(ParamNumberLabel[count], toolTipText);
                ParamToolTip[count].SetToolTip(ParamNameLabel[count], toolTipText);
                ParamToolTip[count].Popup += ToolTip_PopupHandler;

                // The number label fills the entry's first slot, so it lands in column 0 of the
                // table.
                errorEntryList.Add(error.Value.parPD16_32.position, new ErrorEntry(ParamNumberLabel[count], ParamNameLabel[count], ParamValueTextBox[count], ParamUnitLabel[count]));

                count++;
            }

            CreateWatchTable();
        }

        void CreateWatchTable()
        {
            ParamTable.Controls.Clear();
            // Each entry goes into the last row index and RowCount then grows by one, so n entries
            // give n filled rows and one trailing empty row.
            ParamTable.RowCount = 1;

            foreach (KeyValuePair<int, ErrorEntry> entry in errorEntryList)
            {
                int row = ParamTable.RowCount - 1;
                ParamTable.Controls.Add(entry.Value.chkBox, 0, row);
                ParamTable.Controls.Add(entry.Value.nameLabel, 1, row);
                ParamTable.Controls.Add(entry.Value.valueTextBox, 2, row);
                ParamTable.Controls.Add(entry.Value.unitLabel, 3, row);
                ParamTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
                ParamTable.RowCount++;
            }
        }

        /// <summary>
        /// Pairs the list's i-th entry with the i-th text box, so the list must have the same order
        /// and count as the one that built the table.
        /// </summary>
        void UpdateValues(SortedList<int, Parameter> watchList)
        {
            int i = 0;
            foreach (KeyValuePair<int, Parameter> entry in watchList)
            {
                ParamValueTextBox[i].Text = entry.Value.parData.ValueString;
                digits[i] = entry.Value.parPD16_32.digits;
                i++;
            }
        }

        bool _updatingToolTip;
        /// <summary>
        /// Each popup rebuilds the text: "DataType: X\r\nDigits: 2\r\n" is cut after "Digits:" and
        /// " 3" is appended when digits is now 3. The flag skips this work while the handler's own
        /// SetToolTip call runs.
        /// </summary>
        void ToolTip_PopupHandler(object sender, PopupEventArgs e)
        {
            if (_updatingToolTip == false)
            {
                ToolTip t = (ToolTip)sender;
                string text = t.GetToolTip(e.AssociatedControl);
                text = text.Substring(0, text.LastIndexOf(":") + 1);
                text += " " + digits[(int)t.Tag].ToString();
                _updatingToolTip = true;
                t.SetToolTip(e.AssociatedControl, text);
                _updatingToolTip = false;
            }
        }
        #endregion

        #region Events

        // Set focus on mouse hover to get scroll wheel events when scrolling up and down in the watch table
        private void ParamTable_MouseHover(object sender, EventArgs e)
        {
            TableLayoutPanel panel = (TableLayoutPanel)sender;
            panel.Focus();
        }

        // Save position of the form when closing it.
        private void Form_ErrorWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Bounds are stored under windowName so Form_ErrorWindow_Shown can restore them the
            // next time the window opens.
            settings.Bounds(WndType.Device, windowName, this.DesktopBounds, this.WindowState);
        }

        /// <summary>
        /// Einen Timer starten, damit der Ringfortschritt
        /// im Statusbreich funktioniert
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopping on the first tick resets the bar once after the latest refresh.
            timer.Stop();
            toolStripProgressBar.Value = toolStripProgressBar.Minimum;
        }


        /// <summary>
        /// Holds one row's four controls in column order; the field named chkBox receives the
        /// number label.
        /// </summary>
        public class ErrorEntry
        {
            public Control chkBox;
            public Control nameLabel;
            public Control valueTextBox;
            public Control unitLabel;

            public ErrorEntry(Control c, Control n, Control v, Control u)
            {
                chkBox = c;
                nameLabel = n;
                valueTextBox = v;
                unitLabel = u;
            }
        }
        #endregion
    }
}
