// Stands in for the remote safety-and-health HR integration SOAP service that
// 001_IntegrationService loads its changes into: hosts the proxy's own contract over basic HTTP on
// 127.0.0.1 and keeps what it is sent in memory.
using System;
using System.Configuration;
using System.Threading;

namespace SafetyHealthServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"]);
            using (var host = HrIntegrationService.Open(new HrIntegrationService(Console.Out), port))
            {
                Console.WriteLine("Listening on {0}; Ctrl+C stops.", host.BaseAddresses[0]);
                new ManualResetEvent(false).WaitOne();
            }
        }
    }
}
