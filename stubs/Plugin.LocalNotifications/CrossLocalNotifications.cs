// Stand-in for the Plugin.LocalNotifications package (not served here): a phone shows the
// notification; this prints it, with only the members the app calls.
using System;

namespace Plugin.LocalNotifications
{
    public static class CrossLocalNotifications
    {
        public static LocalNotificationsImplementation Current { get; } = new LocalNotificationsImplementation();
    }

    public class LocalNotificationsImplementation
    {
        public void Show(string title, string body)
        {
            Console.WriteLine("[notification] " + title + ": " + body);
        }
    }
}
