/*
 * Logger that appends each message as one timestamped line to LogoIntegrationService.log in the
 * folder that holds the running assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace IntegrationService.Util.Logger
{
    public class FileLogger : ILogger
    {
        public void LogMessage(string message)
        {
            string fileName = Path.Combine(AssemblyDirectory, "LogoIntegrationService.log");

            if (!File.Exists(fileName))
            {
                // Close releases the handle that File.Create opens, so the append below can open
                // the file.
                File.Create(fileName).Close();
            }
            // Each line reads "<timestamp in SH_DATETIME_FORMAT> - <message>".
            string msgToLog = $"{System.DateTime.Now.ToString(IntegrationConstants.SH_DATETIME_FORMAT)} - {message}";
            File.AppendAllLines(fileName, new List<string> { msgToLog });
        }

        private string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI whose path is escaped, so unescaping turns sequences like
                // %20 back into spaces before the folder is taken.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

    }
}
