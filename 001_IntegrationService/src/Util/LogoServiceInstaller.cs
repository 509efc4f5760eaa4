/*
 * Command-line control of the Windows service named IntegrationConstants.ServiceName.
 * UninstallService, StartService and StopService check IsInstalled first and return without acting
 * when the service is not registered. Uninstalling goes through AssemblyInstaller over the
 * service's own assembly, which runs ProjectInstaller. Start and stop use ServiceController and
 * wait up to ten seconds for the target state. Failures are rethrown to the caller, which for
 * Program.Main ends the process.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ServiceProcess;

namespace IntegrationService.Util
{
    public partial class LogoServiceInstaller
    {
        /// <summary>
        /// Reading Status on a service that does not exist throws, so any exception here means the
        /// service is not installed.
        /// </summary>
        private bool IsInstalled()
        {
            using (ServiceController controller = new ServiceController(IntegrationConstants.ServiceName))
            {
                try
                {
                    ServiceControllerStatus status = controller.Status;
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// IsInstalled opens its own controller; this one is used only to read the status.
        /// </summary>
        private bool IsRunning()
        {
            using (ServiceController controller = new ServiceController(IntegrationConstants.ServiceName))
            {
                if (!this.IsInstalled()) return false;
                return (controller.Status == ServiceControllerStatus.Running);
            }
        }

        /// <summary>
        /// UseNewContext makes the installer create a fresh install context for this run.
        /// </summary>
        private AssemblyInstaller GetInstaller()
        {
            var installer = new AssemblyInstaller(typeof(LogoIntegrationService).Assembly, null);

            installer.UseNewContext = true;
            return installer;
        }

        /// <summary>
        /// Does nothing if the service is absent. The empty Hashtable is the saved-state dictionary
        /// that Uninstall expects.
        /// </summary>
        public void UninstallService()
        {
            if (!IsInstalled()) return;
            try
            {
                using (AssemblyInstaller installer = GetInstaller())
                {
                    IDictionary state = new Hashtable();
                    try
                    {
                        installer.Uninstall(state);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns at once if the service is already running. WaitForStatus throws
        /// System.ServiceProcess.TimeoutException if the service is not running within 10 seconds.
        /// </summary>
        private void StartService()
        {
            if (!IsInstalled()) return;

            using (ServiceController controller = new ServiceController(IntegrationConstants.ServiceName))
            {
                try
                {
                    if (controller.Status != ServiceControllerStatus.Running)
                    {
                        controller.Start();
                        controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));
                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns at once if the service is already stopped. WaitForStatus throws
        /// System.ServiceProcess.TimeoutException after 10 seconds, and Main then skips the
        /// uninstall.
        /// </summary>
        public void StopService()
        {
            if (!IsInstalled()) return;
            using (ServiceController controller = new ServiceController(IntegrationConstants.ServiceName))
            {
                try
                {
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
                    }
                }
                catch
                {
                    throw;
                }
            }
        }
    }
}
