/*
 * Logger that writes entries to the Windows event log, using the source and log names from
 * IntegrationConstants.
 */
using System.Diagnostics;

namespace IntegrationService.Util.Logger
{
    public class EventLogger : EventLog, ILogger
    {
        public EventLogger()
        {
            // The source is registered on first construction only if it does not already exist.
            // Creating an event source generally needs administrative rights, which the
            // LocalSystem service account has.
            if (!System.Diagnostics.EventLog.SourceExists(IntegrationConstants.LogoIntegrationServiceSource))
            {
                System.Diagnostics.EventLog.CreateEventSource(IntegrationConstants.LogoIntegrationServiceSource, IntegrationConstants.LogoIntegrationServiceLog);
            }
            this.Source = IntegrationConstants.LogoIntegrationServiceSource;
            this.Log = IntegrationConstants.LogoIntegrationServiceLog;
        }

        public void LogMessage(string message)
        {
            this.WriteEntry(message);
        }
    }
}
