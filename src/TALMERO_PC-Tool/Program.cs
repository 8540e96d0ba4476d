using System;
using System.Threading;
using System.Windows.Forms;

namespace CYBERA
{
  internal static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      string appName = "";
      Mutex mutex;

      // Create name for mutex by concatenating strings in args array.
      if (args.Length > 0)
      {
        for (int i = 0; i < args.Length; i++)
        {
          // Args are joined without a separator, so {"a","bc"} and {"ab","c"} give the same mutex
          // name.
          appName += args[i];
        }
      }
      else
      {
        // If no args, set name to assembly name.
        appName = "TALMERO";
      }

      // result is false when a mutex of that name already exists, and this instance then exits.
      mutex = new Mutex(true, appName, out bool result);
      if (!result)
      {
        // If application already started, exit application.
        MessageBox.Show("The application has already started.", "Error", MessageBoxButtons.OK,
          MessageBoxIcon.Warning);
        return;
      }

      // Initialise logging before any other thread is running and before Serilog
      // is initialised in main UI. Else logging will be undefined.
      Logging        _ = Logging.Instance;

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new Form_Main(args));

      // Should be called before the application exits to flush any remaining log events.
      Serilog.Log.CloseAndFlush();

      // Keeps the mutex reachable until Run returns, so it cannot be collected early and free the
      // name for a second instance.
      GC.KeepAlive(mutex);
    }
  }
}
