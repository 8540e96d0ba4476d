using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace CYBERA
{
    // while it lives, the message box that opens next is centred over the owner window
    public class DialogCenteringService : IDisposable
    {
        /// <summary>
        /// This is null when the owner is not a Form. The timer is then never created, which is why
        /// Dispose uses null-conditional calls.
        /// </summary>
        private readonly Form owner;
        private readonly System.Windows.Forms.Timer timer;
        private readonly int startTick = Environment.TickCount;

        private delegate bool EnumThreadWndProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(int threadId, EnumThreadWndProc callback, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder buffer, int length);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        public DialogCenteringService(IWin32Window owner)
        {
            this.owner = owner as Form;
            if (this.owner == null)
            {
                return;
            }
            // A WinForms timer ticks on the UI thread, so it keeps firing while the message box's
            // modal loop pumps messages. The 10 ms interval keeps the visible jump short.
            timer = new System.Windows.Forms.Timer() { Interval = 10 };
            timer.Tick += CenterDialog;
            timer.Start();
        }

        // the message box runs a modal loop; the timer finds it there and moves it once
        private void CenterDialog(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms)
            {
                // Only an unowned modal form other than the owner is taken as the box to move.
                if (f != owner && f.Modal && f.Visible && f.Owner == null && !f.IsMdiChild)
                {
                    Rectangle r = owner.Bounds;
                    // Example: an owner at (100,100) sized 800x600 and a box of 300x150 give
                    // (350,325).
                    f.Location = new Point(r.Left + (r.Width - f.Width) / 2, r.Top + (r.Height - f.Height) / 2);
                    timer.Stop();
                    return;
                }
            }
            IntPtr box = IntPtr.Zero;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)      // a native message box (Windows); Mono's is one of the forms above
                EnumThreadWindows(GetCurrentThreadId(), (hWnd, lParam) =>
                {
                    StringBuilder name = new StringBuilder(16);
                    GetClassName(hWnd, name, name.Capacity);
                    // #32770 is the Windows dialog window class. A 16-character buffer holds it,
                    // and longer names come back truncated and never match.
                    if (name.ToString() == "#32770" && IsWindowVisible(hWnd))
                    {
                        box = hWnd;
                        return false;
                    }
                    return true;
                }, IntPtr.Zero);
            RECT b;
            if (box != IntPtr.Zero && GetWindowRect(box, out b))
            {
                Rectangle r = owner.Bounds;
                int width = b.Right - b.Left;
                int height = b.Bottom - b.Top;
                MoveWindow(box, r.Left + (r.Width - width) / 2, r.Top + (r.Height - height) / 2, width, height, true);
                timer.Stop();
                return;
            }
            // Gives up after about one second so that a box that never appears does not leave the
            // timer polling.
            if (Environment.TickCount - startTick > 1000)
            {
                timer.Stop();
            }
        }

        public void Dispose()
        {
            timer?.Stop();
            timer?.Dispose();
        }
    }
}
