using System.Windows.Forms;

// own simple implementaion of messagebox, to
// make sure, it's shown on top of the mainform
namespace CYBERA
{
    public class TalmeroMessageBox
    {
        static IWin32Window owner;

        // set mainwindow to appear messagebox on top of
        public static void Init(IWin32Window ownerWin)
        {
            owner = ownerWin;
        }

        /// <summary>
        /// MessageBox.Show gets no owner; owner only reaches the centering service and stays null
        /// until Init is called.
        /// </summary>
        public static DialogResult Show(string text, string caption, 
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (new DialogCenteringService(owner))       // temporary activate centering service
            {
                return MessageBox.Show(text, caption, buttons, icon);
            }
        }
    }
}
