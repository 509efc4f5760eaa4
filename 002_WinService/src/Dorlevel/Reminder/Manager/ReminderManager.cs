using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Dorlevel.Notification.WebSocket;
using Dorlevel.Utils;

namespace Dorlevel.Reminder.Manager
{
    /// <summary>
    /// Keeps the reminders in Dorlevel.Reminder.Items.json beside the settings file and pushes each
    /// one over Ws when it is due, once: a pushed reminder is marked completed in the file.
    /// </summary>
    public static class ReminderManager
    {
        public static WebSocketServerRunner Ws { get; set; }

        static readonly object sync = new object();
        static List<ReminderItem> items = new List<ReminderItem>();
        static Timer timer;

        static string FileName
        {
            get { return AppDomain.CurrentDomain.BaseDirectory + @"\Dorlevel.Reminder.Items.json"; }
        }

        /// <summary>
        /// Reloads the stored reminders; those not completed are pushed when due, checked each second.
        /// </summary>
        public static void LoadUnComplatedItems()
        {
            lock (sync)
            {
                items = File.Exists(FileName)
                    ? JSonSerializer<List<ReminderItem>>.DeSerialize(File.ReadAllText(FileName, Encoding.UTF8))
                    : new List<ReminderItem>();
                if (timer == null)
                    timer = new Timer(PushDueItems, null, 0, 1000);
            }
        }

        public static void Add(ReminderItem item)
        {
            lock (sync)
            {
                items.Add(item);
                Save();
            }
        }

        static void PushDueItems(object state)
        {
            lock (sync)
            {
                List<ReminderItem> due = items.FindAll(item => !item.Completed && item.RemindAt <= DateTime.Now);
                if (due.Count == 0 || Ws == null)
                    return;
                try
                {
                    foreach (ReminderItem item in due)
                    {
                        Ws.Send(item.Message);
                        item.Completed = true;
                        Save();
                    }
                }
                catch (Exception ex)
                {
                    LogMe.Add(ex, "Dorlevel Reminder push failed");
                }
            }
        }

        static void Save()
        {
            File.WriteAllText(FileName, JSonSerializer<List<ReminderItem>>.Serialize(items), Encoding.UTF8);
        }
    }
}
