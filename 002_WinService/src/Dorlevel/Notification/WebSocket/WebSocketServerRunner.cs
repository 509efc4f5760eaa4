using System.Net;
using Dorlevel.Utils;
using WebSocketSharp.Server;

namespace Dorlevel.Notification.WebSocket
{
    /// <summary>
    /// The WebSocket server on settings.Port (path /); Instance pushes a message to every
    /// connected client.
    /// </summary>
    public class WebSocketServerRunner
    {
        public static WebSocketServerRunner Instance { get; private set; }

        WebSocketServer _server;

        public static void Start(NotificationSettings settings)
        {
            WebSocketServer server = new WebSocketServer(IPAddress.Loopback, settings.Port);
            server.AddWebSocketService<NotificationClient>("/");
            server.Start();
            Instance = new WebSocketServerRunner { _server = server };
            LogMe.Add(string.Format("Dorlevel Notification WebSocket server listening on port {0}", settings.Port), LogType.Info);
        }

        public void Send(string message)
        {
            _server.WebSocketServices["/"].Sessions.Broadcast(message);
        }

        // Clients only listen; the server sends.
        class NotificationClient : WebSocketBehavior
        {
        }
    }
}
