/*
 * Takes one text message to record; callers depend only on this method.
 */
namespace IntegrationService.Util.Logger
{
    public interface ILogger
    {
        void LogMessage(string message);
    }
}
