using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CYBERA
{
    // while it lives, the message box that opens next is centred over the owner window
    public class DialogCenteringService : IDisposable
    {
        private readonly Form owner;
        private readonly System.Windows.Forms.Timer timer;
        private readonly int startTick = Environment.TickCount;

        public DialogCenteringService(IWin32Window owner)
        {
            this.owner = owner as Form;
            if (this.owner == null)
            {
                return;
            }
            timer = new System.Windows.Forms.Timer() { Interval = 10 };
            timer.Tick += CenterDialog;
            timer.Start();
        }

        // the message box runs a modal loop; the timer finds it there and moves it once
        private void CenterDialog(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms)
            {
                if (f != owner && f.Modal && f.Visible && f.Owner == null && !f.IsMdiChild)
                {
                    Rectangle r = owner.Bounds;
                    f.Location = new Point(r.Left + (r.Width - f.Width) / 2, r.Top + (r.Height - f.Height) / 2);
                    timer.Stop();
                    return;
                }
            }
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
