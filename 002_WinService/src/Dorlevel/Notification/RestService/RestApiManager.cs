/*
 * Serves a plain HTTP endpoint on the loopback address and turns each request into an outgoing
 * WebSocket message or a stored reminder. Start opens the listener and hands it to a background
 * thread. On that thread, Listen takes requests one at a time and passes each to Handle. Handle
 * reads the whole body, matches the method and path, and answers with a status code and an empty
 * body. Requests are served in series, so a slow one delays the next.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Dorlevel.Notification.WebSocket;
using Dorlevel.Reminder;
using Dorlevel.Reminder.Manager;
using Dorlevel.Utils;

namespace Dorlevel.Notification.RestService
{
    /// <summary>
    /// The REST API, on HttpListener:
    /// POST /api/notification pushes the request body to every WebSocket client;
    /// POST /api/reminder stores a reminder ({"Message": "...", "RemindAt": "..."}) to push when due.
    /// </summary>
    public class RestApiManager
    {
        /// <summary>
        /// Set by Start before the listening thread begins; Listen loops for as long as it reports
        /// IsListening.
        /// </summary>
        HttpListener _listener;

        public void Start(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            _listener.Start();
            // A background thread does not keep the process alive when the foreground threads end.
            new Thread(Listen) { IsBackground = true }.Start();
            LogMe.Add(string.Format("Dorlevel Notification REST API listening on port {0}", port), LogType.Info);
        }

        void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    // GetContext throws this when the listener is stopped or closed, so the loop
                    // and the thread end there.
                    return;
                }
                Handle(context);
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpStatusCode status = HttpStatusCode.OK;
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                // For example, "POST /API/Reminder/" becomes "POST /api/reminder"; the method is
                // not lower-cased, so a lower-case "post" falls through to 404.
                string route = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();

                if (route == "POST /api/notification")
                    WebSocketServerRunner.Instance.Send(body);
                else if (route == "POST /api/reminder")
                    ReminderManager.Add(JSonSerializer<ReminderItem>.DeSerialize(body));
                else
                    status = HttpStatusCode.NotFound;
            }
            catch (Exception ex)
            {
                LogMe.Add(ex, "Dorlevel Notification REST request failed");
                // Any failure, such as a body that DeSerialize rejects or a failing send, is
                // logged and answered with 400.
                status = HttpStatusCode.BadRequest;
            }
            context.Response.StatusCode = (int)status;
            context.Response.Close();
        }
    }
}
