using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace Dorlevel.Utils
{
    public enum LogType
    {
        Info,
        Error
    }

    /// <summary>
    /// The service's log, on log4net: to the console and to a daily file under Logs beside the
    /// executable. log4net never throws from a log call, so this is safe in catch blocks.
    /// </summary>
    public static class LogMe
    {
        static readonly ILog log = LogManager.GetLogger(typeof(LogMe));

        public static void InitializeLogConfigurations()
        {
            PatternLayout layout = new PatternLayout("%date [%thread] %-5level %message%newline%exception");
            layout.ActivateOptions();

            ConsoleAppender console = new ConsoleAppender();
            console.Layout = layout;
            console.ActivateOptions();

            RollingFileAppender file = new RollingFileAppender();
            file.File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "Dorlevel.Notification.log");
            file.AppendToFile = true;
            file.RollingStyle = RollingFileAppender.RollingMode.Date;
            file.Layout = layout;
            file.ActivateOptions();

            BasicConfigurator.Configure(console, file);
        }

        public static void Add(string message, LogType type)
        {
            if (type == LogType.Error)
                log.Error(message);
            else
                log.Info(message);
        }

        public static void Add(Exception ex, string message)
        {
            log.Error(message, ex);
        }
    }
}
