using System;

namespace Dorlevel.Reminder
{
    /// <summary>
    /// One reminder: Message is pushed to the WebSocket clients at RemindAt, then Completed is set.
    /// </summary>
    public class ReminderItem
    {
        public string Message { get; set; }
        public DateTime RemindAt { get; set; }
        public bool Completed { get; set; }
    }
}
