// Stands in for Topshelf (the service host library), which NuGet does not serve here. Only what
// ServiceSetup calls: it runs the service in the console (construct, start, wait for Ctrl+C,
// SIGINT or SIGTERM, stop) and returns the exit code. It installs no Windows service.
using System;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;
using Topshelf.ServiceConfigurators;

namespace Topshelf
{
    public enum TopshelfExitCode
    {
        Ok = 0,
        AbnormalExit = 1
    }

    public static class HostFactory
    {
        public static TopshelfExitCode Run(Action<HostConfigurator> configure)
        {
            HostConfigurator configurator = new HostConfigurator();
            configure(configurator);
            return configurator.RunInConsole();
        }
    }

    public class HostConfigurator
    {
        IConsoleService _service;
        string _serviceName;

        public void Service<T>(Action<ServiceConfigurator<T>> configure) where T : class
        {
            ServiceConfigurator<T> configurator = new ServiceConfigurator<T>();
            configure(configurator);
            _service = configurator;
        }

        // A console run has the rights of the user who starts it.
        public void RunAsLocalSystem() { }

        public void SetServiceName(string name) { _serviceName = name; }

        public void SetDisplayName(string name) { }

        public void SetDescription(string description) { }

        internal TopshelfExitCode RunInConsole()
        {
            ManualResetEvent stopRequested = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopRequested.Set(); };
            if (Type.GetType("Mono.Runtime") != null)
                WatchUnixSignals(stopRequested);
            try
            {
                _service.Start(_serviceName);
                Console.WriteLine("The {0} service is now running, press Control+C to exit.", _serviceName);
                stopRequested.WaitOne();
                _service.Stop();
                return TopshelfExitCode.Ok;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return TopshelfExitCode.AbnormalExit;
            }
        }

        // Kept apart so that Mono.Posix is loaded only on Mono, where a run without a terminal
        // gets SIGTERM and no Ctrl+C.
        static void WatchUnixSignals(ManualResetEvent stopRequested)
        {
            UnixSignal[] signals = { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
            new Thread(() => { UnixSignal.WaitAny(signals); stopRequested.Set(); }) { IsBackground = true }.Start();
        }
    }

    interface IConsoleService
    {
        void Start(string serviceName);
        void Stop();
    }
}
