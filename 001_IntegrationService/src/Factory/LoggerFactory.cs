/*
 * Turns a logger type key into a new ILogger instance on each call.
 */
using IntegrationService.Util.Logger;

namespace IntegrationService.Factory
{
    public class LoggerFactory
    {
        public ILogger Create(string loggerType)
        {
            switch (loggerType)
            {
                case "db":
                    return new DBLogger();
                case "file":
                    return new FileLogger();
                case "event":
                    return new EventLogger();
                // Any unmatched key falls back to DBLogger instead of throwing, including null or
                // "DB" written in other casing.
                default:
                    return new DBLogger();
            }
        }
    }
}
