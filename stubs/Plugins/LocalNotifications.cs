// Stand-in for Plugin.LocalNotifications: the phone's reminders, kept by id and printed when one
// is scheduled or cancelled.
using System;
using System.Collections.Concurrent;

namespace Plugin.LocalNotifications
{
    public static class CrossLocalNotifications
    {
        public static LocalNotifications Current { get; } = new LocalNotifications();
    }

    public class LocalNotifications
    {
        /// <summary>
        /// Plugin.LocalNotifications itself exposes only Show and Cancel; this public dictionary is
        /// this class's own record of what would be pending, and nothing reaches the phone.
        /// </summary>
        public ConcurrentDictionary<int, (string Title, string Body, DateTime NotifyTime)> Scheduled { get; } =
            new ConcurrentDictionary<int, (string, string, DateTime)>();

        public void Show(string title, string body, int id, DateTime notifyTime)
        {
            Scheduled[id] = (title, body, notifyTime);
            Console.WriteLine($"[lembrete {id} agendado para {notifyTime:dd/MM/yyyy HH:mm}] {title}: {body}");
        }

        public void Cancel(int id)
        {
            if (Scheduled.TryRemove(id, out _))
                Console.WriteLine($"[lembrete {id} cancelado]");
        }
    }
}
