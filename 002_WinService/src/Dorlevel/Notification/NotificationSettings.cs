namespace Dorlevel.Notification
{
    /// <summary>
    /// Dorlevel.Notification.Settings.json beside the executable. The WebSocket server listens on
    /// Port, the REST API on Port + 1.
    /// </summary>
    public class NotificationSettings
    {
        public NotificationSettings()
        {
            Port = 8080;
        }

        public int Port { get; set; }
    }
}
