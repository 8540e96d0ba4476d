/*
 * Main MDI window. On load it applies the protocol preset and restores the saved window bounds. On
 * show it reports any settings message and asks for a user level if none was chosen. It then opens
 * the NetX90 window when the first argument is netx90 in any letter case, and the connections
 * window otherwise. Menu items open child windows (the connections window as a single instance,
 * the others once per click) and run the AKF and MCG info and encrypt actions. On close it stores
 * the bounds and saves the settings.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CYBERA
{
    // MDI main window: opens the connections window (or the NetX90 window) and the windows nothing else opens
    public partial class Form_Main : Form
    {
        /// <summary>
        /// Kept for Form_Main_Shown, which checks the first argument and passes the whole array on
        /// to Form_NetX90.
        /// </summary>
        private readonly string[] args;
        private readonly Settings settings = Settings.Instance;

        public Form_Main(string[] args)
        {
            this.args = args;
            InitializeComponent();
        }

        public void SetStatusLabel(string text)
        {
            toolStripStatusLabel.Text = text;
        }

        private void Form_Main_Load(object sender, EventArgs e)
        {
            // Init runs first in Load, so it comes before the message box that Form_Main_Shown may
            // show.
            TalmeroMessageBox.Init(this);
            settings.ProtocolPreset();

            Rectangle bounds = settings.Bounds(WndType.Main, "Main", out FormWindowState winState);
            // Rectangle.Empty means no bounds were saved, and the form keeps its default start
            // position.
            if (bounds != Rectangle.Empty)
            {
                // Manual start position keeps the form at the restored bounds instead of a place
                // the system picks.
                StartPosition = FormStartPosition.Manual;
                DesktopBounds = bounds;
                WindowState = winState;
            }
        }

        private void Form_Main_Shown(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(settings.StatusMessage))
            {
                TalmeroMessageBox.Show(settings.StatusMessage, "Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            if ((int)settings.UserLevel < 0)      // level never chosen
            {
                OpenUserSetting();
            }
            // Runs even when no dialog was opened, so the developer menu matches the stored level
            // from the start.
            UpdateMenu();

            // ToLower makes "NetX90" and "NETX90" match as well.
            if (args.Length > 0 && args[0].ToLower() == "netx90")
            {
                ShowChild(new Form_NetX90(args, this));
            }
            else
            {
                ShowChild(new Form_Connections());
            }
        }

        private void Form_Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            // When maximized or minimized, RestoreBounds is stored instead of DesktopBounds, so
            // the saved size is the normal one and the state is saved beside it.
            settings.Bounds(WndType.Main, "Main", WindowState == FormWindowState.Normal ? DesktopBounds : RestoreBounds, WindowState);
            settings.Save();
            Log.Information("Form_Main:Close");
        }

        private void ShowChild(Form form)
        {
            form.MdiParent = this;
            form.Show();
        }

        // bring an open window of this type to front, or open a new one
        private void ShowSingleChild<T>(Func<T> create) where T : Form
        {
            // Matching uses "is", so a window of a type derived from T also counts. The first
            // match is brought to the front and nothing new is created.
            foreach (Form f in MdiChildren)
            {
                if (f is T)
                {
                    f.Activate();
                    return;
                }
            }
            ShowChild(create());
        }

        private void OpenUserSetting()
        {
            using (Form_UserSetting dlg = new Form_UserSetting())
            {
                dlg.ShowDialog(this);
            }
            UpdateMenu();
        }

        private void UpdateMenu()
        {
            developerToolStripMenuItem.Visible = (settings.UserLevel == USERLEVEL_E.UL_DEVELOPER);
        }

        private void ShowInfo(string caption, List<string> lines)
        {
            // A list with zero or one line shows "nothing found". Two or more lines are joined
            // with newlines, e.g. ["a","b"] shows as two lines.
            TalmeroMessageBox.Show(lines.Count > 1 ? string.Join(Environment.NewLine, lines) : "nothing found", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Only the connections window is limited to one instance; the other menu items below open
        /// a new window on each click.
        /// </summary>
        private void connectionsToolStripMenuItem_Click(object sender, EventArgs e) => ShowSingleChild(() => new Form_Connections());
        private void parameterSetEditToolStripMenuItem_Click(object sender, EventArgs e) => ShowChild(new Form_ParameterSetEdit());
        private void parameterCompareToolStripMenuItem_Click(object sender, EventArgs e) => ShowChild(new Form_ParameterCompare());
        private void parameterFactoryImportToolStripMenuItem_Click(object sender, EventArgs e) => ShowChild(new Form_ParameterFactoryImport());
        private void userSettingToolStripMenuItem_Click(object sender, EventArgs e) => OpenUserSetting();
        private void exitToolStripMenuItem_Click(object sender, EventArgs e) => Close();

        private void akfInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each click builds a fresh PD16AKF in info mode, and the list it fills is passed to
            // ShowInfo.
            new PD16AKF(PD16AKF.AKF_MODE.AKF_INFO).InternalAkfInfo(out List<string> lines);
            ShowInfo("AKF Info", lines);
        }

        private void akfEncryptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new PD16AKF(PD16AKF.AKF_MODE.AKF_ENCRYPT).Encrypt();
        }

        private void mcgInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new PD32MCG(PD32MCG.MCG_MODE.MCG_INFO).InternalMcgInfo(out List<string> lines);
            ShowInfo("MCG Info", lines);
        }

        private void mcgEncryptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new PD32MCG(PD32MCG.MCG_MODE.MCG_ENCRYPT).Encrypt();
        }
    }
}
