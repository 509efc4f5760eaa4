/*
 * Hosts the notification service as a Windows service through Topshelf, with its libraries shipped
 * as embedded resources. Main loads those libraries and hooks assembly resolution and exception
 * logging before handing control to Topshelf. Topshelf then calls WinServiceManager.Start and
 * Stop. Start reads the JSON settings beside the executable, or writes defaults, then starts the
 * WebSocket server, the REST API and the reminder manager in that order.
 */
using System;
using System.Text;
using System.Threading;

using System.Reflection;
using System.Security.Permissions;
using Topshelf;
using Topshelf.ServiceConfigurators;
using Dorlevel.Notification.RestService;
using Dorlevel.Notification.WebSocket;
using Dorlevel.Reminder.Manager;
using Dorlevel.Reminder;
using Dorlevel.Notification;
using System.IO;
using Dorlevel.Utils;

namespace Dorlevel.Notification.WinService
{
    class Program
    {
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        static void Main(string[] args)
        {
            // The embedded libraries must be cached before the resolve handler can return them; a
            // request for any other assembly gets null from the handler.
            LoadAssemmblyNames();
            // Topshelf types appear only inside ServiceSetup, so they are bound when that method
            // first runs, after this handler is attached.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            ServiceSetup();
        }

        /// <summary>
        /// Only logs the exception, with an empty message; it does not keep the process alive.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            LogMe.Add(ex, "");
        }

        private static void ServiceSetup()
        {
            LogMe.InitializeLogConfigurations();
            // HostFactory.Run blocks until the host exits and returns its exit code.
            TopshelfExitCode exitCode = HostFactory.Run(x =>
            {
                x.Service<WinServiceManager>(s =>
                {
                    s.ConstructUsing(WindowsService => new WinServiceManager());
                    s.WhenStarted(WindowsService => WindowsService.Start());
                    s.WhenStopped(WindowsService => WindowsService.Stop());
                });


                x.RunAsLocalSystem();
                x.SetServiceName("DorlevelNotificationService");
                x.SetDisplayName("Dorlevel Notification Service");
                x.SetDescription("Dorlevel Instant Notification Service");
            });

            // Converts the TopshelfExitCode enum to its underlying integer type and then to int,
            // so the host's result becomes the process exit code.
            int exitCodeValue = (int)Convert.ChangeType(exitCode, exitCode.GetTypeCode());
            Environment.ExitCode = exitCodeValue;
        }
        /// <summary>
        /// Each call pairs a manifest resource name with the file name used if the bytes cannot be
        /// loaded in memory; false keeps them out of the base directory.
        /// </summary>
        static void LoadAssemmblyNames()
        {
            EmbeddedAssembly.Load("Dorlevel.Notification.WinService.Lib.log4net.dll", "log4net.dll", false);
            EmbeddedAssembly.Load("Dorlevel.Notification.WinService.Lib.Newtonsoft.Json.dll", "Newtonsoft.Json.dll", false);
            EmbeddedAssembly.Load("Dorlevel.Notification.WinService.Lib.Topshelf.dll", "Topshelf.dll", false);
            EmbeddedAssembly.Load("Dorlevel.Notification.WinService.Lib.websocket-sharp.dll", "websocket-sharp.dll", false);

        }
        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return EmbeddedAssembly.Get(args.Name);
        }
    }

    /// <summary>
    /// Service object Topshelf constructs and drives through Start and Stop; it keeps no fields.
    /// </summary>
    public class WinServiceManager
    {

        /// <summary>
        /// Adds one inbound TCP allow rule for the given port, named DorlevelNotificationService,
        /// unless a rule with that name already exists.
        /// </summary>
        void FirewallProfile(int Aport)
        {
            LogMe.Add(string.Format("Dorlevel Notification Set FireWall Settings  Port: {0}", Aport), LogType.Info);

            NetFwTypeLib.INetFwMgr icfMgr = null;

            try
            {
                // If the COM firewall manager cannot be created, the method returns without
                // logging anything.
                Type objectType = Type.GetTypeFromProgID("HNetCfg.FwMgr");
                icfMgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(objectType);
            }
            catch (Exception)
            {
                return;
            }

            try
            {

                NetFwTypeLib.INetFwPolicy2 icfPolicy2 = (NetFwTypeLib.INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));

                bool exists = false;

                // Rules.Item throws when no rule has that name, so reaching the next line means a
                // rule exists and is left unchanged, even if it covers another port.
                try
                {
                    NetFwTypeLib.INetFwRule rule = icfPolicy2.Rules.Item("DorlevelNotificationService");
                    exists = true;
                    return;
                }
                catch
                {
                    exists = false;
                }


                // Errors while building or adding the rule are logged, not thrown.
                NetFwTypeLib.INetFwRule newRule = (NetFwTypeLib.INetFwRule)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"));


                newRule.Action = NetFwTypeLib.NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                newRule.Description = "Dorlevel Notification Service";
                newRule.Enabled = true;
                newRule.InterfaceTypes = "All";
                newRule.Name = "DorlevelNotificationService";
                newRule.Protocol = (int)NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;
                newRule.LocalPorts = Aport.ToString();


                icfPolicy2.Rules.Add(newRule);



            }
            catch (Exception ex)
            {

                LogMe.Add(String.Format("Dorlevel Notification FireWall Settings  ex: {0} ", ex.Message), LogType.Error);

            }


        }
        public void Start()
        {
            Thread.Sleep(2000);

            NotificationSettings dorlevelNotificationSetting;

            string fileName = AppDomain.CurrentDomain.BaseDirectory + @"\Dorlevel.Notification.Settings.json";

            try
            {
                string sett = File.ReadAllText(fileName, Encoding.UTF8);
                dorlevelNotificationSetting = JSonSerializer<NotificationSettings>.DeSerialize(sett);
            }
            catch (Exception ex)
            {
                // A missing file or JSON that fails to deserialize falls back to defaults and
                // overwrites the file with them; a failure of that write escapes Start.
                dorlevelNotificationSetting = new NotificationSettings();
                File.WriteAllText(fileName, JSonSerializer<NotificationSettings>.Serialize(dorlevelNotificationSetting), System.Text.Encoding.UTF8);
            }

            LogMe.Add("Dorlevel Notification Service Start", LogType.Info);

            try
            {
                // REST listens one port above the WebSocket server, so a configured Port of 8080
                // puts the REST API on 8081.
                WebSocketServerRunner.Start(dorlevelNotificationSetting);// start ws server
                Thread.Sleep(1000);
                RestApiManager _restManager = new RestApiManager();
                _restManager.Start(dorlevelNotificationSetting.Port + 1);
                // The running socket server is assigned before uncompleted items are loaded, so
                // that load already sees it set.
                ReminderManager.Ws = WebSocketServerRunner.Instance;
                ReminderManager.LoadUnComplatedItems();
            }
            catch (Exception ex)
            {
                // Any failure in this chain is logged and Start still returns normally, with the
                // remaining steps not run.
                LogMe.Add(ex, "");
            }

        }
        public void Stop()
        {
            LogMe.Add("Dorlevel Notification Service Stop", LogType.Info);
        }

    }
}
