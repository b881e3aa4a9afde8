// Stand-in for UTNotifications' Manager (UTNotifications plug-in, device notifications): keeps whether notifications are on; schedules nothing.
namespace UTNotifications
{
    public class Manager
    {
        private static readonly Manager _instance = new Manager();

        private bool _enabled = true;

        public static Manager Instance
        {
            get { return _instance; }
        }

        public bool NotificationsEnabled()
        {
            return _enabled;
        }

        public void SetNotificationsEnabled(bool enabled)
        {
            _enabled = enabled;
        }
    }
}
