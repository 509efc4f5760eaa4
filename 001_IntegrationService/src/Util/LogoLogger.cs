/*
 * Process-wide entry point for logging. It builds one ILogger on first use, chosen by the
 * LoggerType setting through LoggerFactory, and sends every message to it while swallowing any
 * failure.
 */
using IntegrationService.DataAccess.DAO;
using IntegrationService.DataAccess.Entity;
using IntegrationService.Factory;
using IntegrationService.Util.Logger;
using System;
using System.Configuration;

namespace IntegrationService.Util
{
    public static class LogoLogger
    {
        private static ILogger _instance = null;
        private static readonly object mLock = new object();

        public static ILogger Instance
        {
            get
            {
                // The lock makes concurrent first calls create only one logger.
                lock (mLock)
                {
                    if (_instance == null)
                    {
                        // Trimmed and lower-cased, so " File " becomes "file". A missing key
                        // throws here, so _instance stays null and each later Log call tries
                        // again.
                        string loggerType = ConfigurationManager.AppSettings["LoggerType"].Trim().ToLowerInvariant();
                        _instance = new LoggerFactory().Create(loggerType);
                    }
                    return _instance;
                }
            }
        }

        public static void Log(string message)
        {
            try
            {
                // Any exception, including one from creating the logger, is dropped, so logging
                // never interrupts callers such as Manage.
                Instance.LogMessage(message);
            }
            catch (Exception)
            {
            }
        }
    }
}
