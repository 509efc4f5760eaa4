/*
 * Logger that stores each message as a row through LogDAO; LoggerFactory can pick it for
 * LogoLogger.
 */
using IntegrationService.DataAccess.DAO;
using IntegrationService.DataAccess.Entity;
using System;

namespace IntegrationService.Util.Logger
{
    public class DBLogger : ILogger
    {
        private LogDAO _logDao;

        public DBLogger()
        {
            _logDao = new LogDAO();
        }

        public void LogMessage(string message)
        {
            // Each entry gets a fresh GUID key and the local time at which it was logged.
            LogEntity log = new LogEntity()
            {
                LogId = Guid.NewGuid(),
                Date = DateTime.Now,
                Message = message
            };

            _logDao.Insert(log);
        }
    }
}
