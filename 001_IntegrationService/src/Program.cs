/*
 * Entry point: with exactly one argument it installs or uninstalls the service through
 * LogoServiceInstaller; otherwise it hands LogoIntegrationService to the service control manager.
 */
using System;
using System.Configuration.Install;
using System.ServiceProcess;

namespace IntegrationService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        public static void Main(String[] args)
        {
            // No arguments, or two or more, start the service run path.
            if (args.Length == 1)
            {
                var logoServiceInstaller = new Util.LogoServiceInstaller();
                switch (args[0])
                {
                    case "-install":
                    case "-i":
                        logoServiceInstaller.InstallService();
                        break;
                    case "-uninstall":
                    case "-u":
                        // The service is stopped before it is uninstalled. Both calls return early
                        // if the service is not installed.
                        logoServiceInstaller.StopService();
                        logoServiceInstaller.UninstallService();
                        break;
                    default:
                        // Any other single argument throws and is not caught, which ends the
                        // process.
                        throw new NotSupportedException();
                }
            }
            else
            {
                ServiceBase[] services = new ServiceBase[] { new LogoIntegrationService() };
                ServiceBase.Run(services);
            }
        }
    }
}
