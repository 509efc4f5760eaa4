using System;
using System.IO;

namespace Backend.Tests.IntegrationService
{
    /// <summary>
    /// Runs a static test body in an app domain of its own that reads the service's own
    /// IntegrationService.exe.config, with the SH endpoint moved to the given port. The body reads
    /// GetData("argument") and hands its result back through SetData("result", ...); the test
    /// asserts on it outside.
    /// </summary>
    public static class ServiceDomain
    {
        public static object Run(CrossAppDomainDelegate body, object argument, int port = 8733)
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string configFile = Path.Combine(Path.GetTempPath(), "IntegrationService." + Guid.NewGuid() + ".config");
            File.WriteAllText(configFile, File.ReadAllText(Path.Combine(baseDirectory, "IntegrationService.exe.config"))
                .Replace("http://127.0.0.1:8733/", "http://127.0.0.1:" + port + "/"));
            AppDomain domain = AppDomain.CreateDomain("IntegrationService", null,
                new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = configFile });
            try
            {
                domain.SetData("argument", argument);
                domain.DoCallBack(body);
                return domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }
        }
    }
}
