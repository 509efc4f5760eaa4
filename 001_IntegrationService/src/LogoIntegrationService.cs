/*
 * Runs the integration as a Windows service driven by a timer. OnStart tells the service control
 * manager that start is pending, reads TimerFrequency in seconds, starts a repeating
 * System.Timers.Timer whose Elapsed event calls OnTimer, and then reports the service as running.
 * Each tick takes mLock, runs the setup SQL scripts until they have succeeded once, and then lets
 * the shared Manager handle one change record. The timer raises Elapsed on thread-pool threads, so
 * mLock keeps two ticks from running Manage at the same time.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.ServiceProcess;
using System.Timers;

using IntegrationService.DataAccess.Sql;
using IntegrationService.Util;
using System.Runtime.InteropServices;
using System.Configuration.Install;
using IntegrationService.Transformer;
using IntegrationService.Util.Logger;


namespace IntegrationService
{
    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/9wth2yk5.aspx
    /// 
    /// Bileşen/Hizmet Yöneticisi: Hizmeti kurun, hizmet denetim yöneticisini güncelleyin ve her komut geldiğinde
    /// ilgili hizmet denetleyicini çalıştırın.
    /// </summary>
    public class LogoIntegrationService : ServiceBase
    {
        /// <summary>
        /// Set only after both script batches succeed, so a failed run is tried again on the next
        /// tick.
        /// </summary>
        private bool _sqlScriptsExecuted = false;
        private IContainer components = null;

        /// <summary>
        /// One Manager serves every tick for the life of the service.
        /// </summary>
        private Manager _manager = new Manager();
        private object mLock = new object();

        public LogoIntegrationService()
        {
            InitializeComponent();
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool SetServiceStatus(IntPtr handle, ref ServiceStatus serviceStatus);

        protected override void OnStart(string[] args)
        {
            LogoLogger.Log(string.Format("{0} çalışmaya başladı.", IntegrationConstants.ServiceName));

            // Update the service state to Start Pending.  
            ServiceStatus serviceStatus = new ServiceStatus();
            serviceStatus.dwCurrentState = ServiceState.SERVICE_START_PENDING;
            // The service control manager reads dwWaitHint in milliseconds, so 100000 gives
            // startup 100 seconds before it expects a status update.
            serviceStatus.dwWaitHint = 100000;
            SetServiceStatus(this.ServiceHandle, ref serviceStatus);

            // The value is in seconds. A missing or non-numeric value makes int.Parse throw, and
            // OnStart then fails. Example: 30 gives an Interval of 30000 ms, and the first tick
            // comes one full interval after start.
            int timerFrequency = int.Parse(ConfigurationManager.AppSettings["TimerFrequency"]);

            Timer timer = new Timer
            {
                Interval = timerFrequency * 1000
            };

            timer.Elapsed += new ElapsedEventHandler(OnTimer);
            // AutoReset is left at its default, so Elapsed fires again every interval rather than
            // once.
            timer.Start();

            // Update the service state to Running.  
            serviceStatus.dwCurrentState = ServiceState.SERVICE_RUNNING;
            SetServiceStatus(this.ServiceHandle, ref serviceStatus);
        }



        /// <summary>
        /// Triggers on every timer interval.  
        /// </summary>
        public void OnTimer(object sender, ElapsedEventArgs args)
        {
            // If Manage takes longer than the interval, the next tick waits here instead of
            // running alongside it.
            lock (mLock)
            {
                if (!_sqlScriptsExecuted)
                {
                    ExecuteSqlScripts();
                }

                // Runs even when the scripts failed on this tick.
                _manager.Manage();
            }
        }

        private void ExecuteSqlScripts()
        {
            try
            {
                // The general batch runs before the initial-load batch. If it throws, the second
                // batch is skipped and the flag stays false.
                IntegrationServiceIntegratorDAO.ExecuteGeneralScripts(ConfigurationManager.AppSettings["WorkArea"]);
                IntegrationServiceIntegratorDAO.ExecuteInitialLoadScripts(ConfigurationManager.AppSettings["WorkArea"]);
                _sqlScriptsExecuted = true;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the timer keeps firing and the scripts
                // are retried.
                LogoLogger.Log("ExecuteSqlScripts()\n" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        protected override void OnStop()
        {
            LogoLogger.Log(string.Format("{0} durduruldu.", IntegrationConstants.ServiceName));
        }

        protected override void OnContinue()
        {
            LogoLogger.Log(string.Format("{0} devam ettirildi.", IntegrationConstants.ServiceName));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Must equal ProjectInstaller's ServiceName and IntegrationConstants.ServiceName.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "LogoIntegrationService";
        }
    }
}
