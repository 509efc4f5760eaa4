/*
 * Starts WinServiceManager in this process and checks it from outside. A WebSocket client on the
 * settings port receives what is posted to the REST endpoint on the next port, a due reminder in
 * the reminder file is sent only once, and a broken settings file is rewritten with defaults. The
 * settings and reminder files are deleted before and after each test. StartAndConnect writes a
 * fresh settings file and connects a client while Start is still running.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Dorlevel.Notification.WinService;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using Xunit;

namespace Backend.Tests.WinService
{
    // Runs WinServiceManager.Start as the service host does; its files lie beside the test assemblies.
    public class WinServiceManagerTests : IDisposable
    {
        static readonly string SettingsFile = AppDomain.CurrentDomain.BaseDirectory + @"\Dorlevel.Notification.Settings.json";
        static readonly string RemindersFile = AppDomain.CurrentDomain.BaseDirectory + @"\Dorlevel.Reminder.Items.json";

        /// <summary>
        /// Holds every client that StartAndConnect opens, and Dispose closes them all. A test that
        /// restarts the service keeps both of its clients open until then.
        /// </summary>
        readonly List<WebSocket> clients = new List<WebSocket>();
        /// <summary>
        /// StartAndConnect sets this to the WebSocket port plus one, and Post sends to it.
        /// </summary>
        int restPort;

        public WinServiceManagerTests()
        {
            File.Delete(SettingsFile);
            File.Delete(RemindersFile);
        }

        public void Dispose()
        {
            foreach (WebSocket client in clients)
                client.Close();
            File.Delete(SettingsFile);
            File.Delete(RemindersFile);
        }

        [Fact]
        public void NotificationAndDueReminderPostedToRestReachWebSocketClient()
        {
            BlockingCollection<string> received = StartAndConnect();

            Post("/api/notification", "{\"Text\":\"hello\"}");
            // TryTake waits up to 5000 ms for the client's OnMessage handler to add the message.
            Assert.True(received.TryTake(out string message, 5000));
            Assert.Equal("{\"Text\":\"hello\"}", message);

            // RemindAt is the current time in sortable format, so the reminder is due at once.
            // Only its Message text reaches the client.
            Post("/api/reminder", "{\"Message\":\"meeting\",\"RemindAt\":\"" + DateTime.Now.ToString("s") + "\"}");
            Assert.True(received.TryTake(out message, 5000));
            Assert.Equal("meeting", message);
        }

        [Fact]
        public void StoredDueReminderIsSentOnceAndNotAgainAfterRestart()
        {
            // The reminder is dated in the past and not completed, so the first start must send it
            // and the second start must not.
            File.WriteAllText(RemindersFile, "[{\"Message\":\"call back\",\"RemindAt\":\"2020-01-01T09:00:00\",\"Completed\":false}]");

            BlockingCollection<string> received = StartAndConnect();
            Assert.True(received.TryTake(out string message, 5000));
            Assert.Equal("call back", message);

            // A second StartAndConnect starts another WinServiceManager on a new port pair. If
            // nothing arrives within 2000 ms, the reminder was not sent again.
            received = StartAndConnect();
            Assert.False(received.TryTake(out message, 2000));
        }

        [Fact]
        public void MalformedSettingsFileIsReplacedByDefaults()
        {
            File.WriteAllText(SettingsFile, "{ \"Port\": ");

            new WinServiceManager().Start();

            // After the truncated JSON fails to parse, the file must hold a Port of 8080.
            Assert.Equal(8080, (int)JObject.Parse(File.ReadAllText(SettingsFile))["Port"]);
        }

        // Starts the service on a free port pair and connects a client while Start still waits,
        // before the stored reminders are loaded.
        BlockingCollection<string> StartAndConnect()
        {
            // The settings name only the WebSocket port. REST is reached on the next port, so both
            // ports must be free.
            int port = FreePortPair();
            restPort = port + 1;
            File.WriteAllText(SettingsFile, "{\"Port\": " + port + "}");
            // Start runs on a pool task because the client has to connect while Start is still
            // running.
            Task starting = Task.Run(() => new WinServiceManager().Start());

            BlockingCollection<string> received = new BlockingCollection<string>();
            DateTime giveUp = DateTime.Now.AddSeconds(10);
            WebSocket client;
            do
            {
                // Each attempt waits 100 ms and builds a new WebSocket with log output silenced
                // and messages added to the shared collection. Attempts stop once a client opens
                // or 10 seconds have passed.
                Thread.Sleep(100);
                client = new WebSocket("ws://127.0.0.1:" + port + "/");
                client.Log.Output = (data, file) => { };
                client.OnMessage += (sender, e) => received.Add(e.Data);
                client.Connect();
            } while (client.ReadyState != WebSocketState.Open && DateTime.Now < giveUp);
            clients.Add(client);
            // Start must finish within 10 seconds. The connected client stays in the list either
            // way, so Dispose still closes it.
            Assert.True(starting.Wait(10000));
            return received;
        }

        void Post(string path, string body)
        {
            // Setting Proxy to null sends the request straight to loopback without looking up a
            // system proxy.
            using (WebClient web = new WebClient { Proxy = null })
                web.UploadString("http://127.0.0.1:" + restPort + path, body);
        }

        static int FreePortPair()
        {
            while (true)
            {
                // An OS-chosen port is bound, then the next port is tried. A SocketException on
                // the second bind loops for a fresh pair, and finally frees the first port on both
                // paths.
                TcpListener first = new TcpListener(IPAddress.Loopback, 0);
                first.Start();
                int port = ((IPEndPoint)first.LocalEndpoint).Port;
                try
                {
                    TcpListener second = new TcpListener(IPAddress.Loopback, port + 1);
                    second.Start();
                    second.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
                finally
                {
                    first.Stop();
                }
            }
        }
    }
}
