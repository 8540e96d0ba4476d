/*
 * Builds the global Serilog logger from the application settings on the first read of Instance.
 * The private constructor does all the work, and Log.Logger is replaced once that has happened.
 */
using System;
using System.IO;
using Serilog;
using Serilog.Events;
namespace CYBERA
{
    sealed class Logging
    {

        private static Logging _instance;

        public static Logging Instance { get { return _instance ?? (_instance = new Logging()); } }

        private Logging()
        {
            Settings set = Settings.Instance;
            var logpath = Path.Combine(set.GetLogPath(), "TALMERO_.log");

            var config = new LoggerConfiguration();

            // Unless the developer string contains "loglevel", a user level below UL_PRODUCTION
            // resets any LOGLEVEL ordered above INFORMATION back to INFORMATION. The reset is also
            // stored in the settings.
            if(!set.CYBERA_DEV_String.Contains("loglevel"))
                if(set.UserLevel < USERLEVEL_E.UL_PRODUCTION)
                    if(set.LogLevel > LOGLEVEL.INFORMATION)
                        set.LogLevel = LOGLEVEL.INFORMATION;

            switch (set.LogLevel) // set List-value to Enum-value
            {
                case LOGLEVEL.VERBOSE: config.MinimumLevel.Verbose(); break;
                case LOGLEVEL.DEBUG: config.MinimumLevel.Debug(); break;
                case LOGLEVEL.WARNING: config.MinimumLevel.Warning(); break;
                default: config.MinimumLevel.Information(); break;
            }

            // The file sink passes every level, so only the minimum set above filters. Files roll
            // daily and at 1,000,000 bytes, five are kept, and writes are unbuffered.
            if(set.LogFile)
                config.WriteTo.File(logpath, restrictedToMinimumLevel: LogEventLevel.Verbose, outputTemplate: "{Timestamp:HH:mm:ss.fff};{Level:u3};{Message}{NewLine}{Exception}", fileSizeLimitBytes: 1_000_000, buffered: false, rollingInterval: RollingInterval.Day, rollOnFileSizeLimit: true, retainedFileCountLimit: 5);

            if (set.CYBERA_DEV_String.Contains("logconsole"))
                config.WriteTo.Console(outputTemplate: "{Timestamp:HH:mm:ss.fff}[{Level:u3}]{Message}{NewLine}{Exception}");

            Log.Logger = config.CreateLogger();
            Log.Information("===============================");
            Log.Information("---------- Log Begin ----------");
            Log.Information($"Loglevel:{set.LogLevel}");
        }
    }
}
