// Stand-in for the Unity mobile-notifications sample (namespace NotificationSamples): GameNotificationsManager,
// GameNotificationChannel, PendingNotification and the non-generic IGameNotificationsPlatform that src's
// NotificationSamples/NotificationInterfaces.cs names (only what the game's scripts call). There is no device
// here: scheduled notifications are kept in memory and logged, and none is ever delivered.
// Compiled into src/Program.csproj, because it uses src's IGameNotification.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NotificationSamples
{
    /// <summary>A device's notification service (none here).</summary>
    public interface IGameNotificationsPlatform
    {
    }

    public struct GameNotificationChannel
    {
        public readonly string Id;
        public readonly string Name;
        public readonly string Description;

        public GameNotificationChannel(string id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
        }
    }

    public class PendingNotification
    {
        /// <summary>Whether the notification is scheduled again when the app comes back.</summary>
        public bool Reschedule;
        public readonly IGameNotification Notification;

        public PendingNotification(IGameNotification notification)
        {
            Notification = notification;
        }
    }

    /// <summary>The stand-in's notification: holds what the caller sets.</summary>
    public class GameNotification : IGameNotification
    {
        public int? Id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string Subtitle { get; set; }
        public string Group { get; set; }
        public string Data { get; set; }
        public int? BadgeNumber { get; set; }
        public bool ShouldAutoCancel { get; set; }
        public DateTime? DeliveryTime { get; set; }
        public bool Scheduled { get; internal set; }
        public string SmallIcon { get; set; }
        public string LargeIcon { get; set; }
    }

    public class GameNotificationsManager : MonoBehaviour
    {
        private readonly List<PendingNotification> pending = new List<PendingNotification>();
        private int nextId = 1;

        public void Initialize(params GameNotificationChannel[] channels)
        {
            foreach (GameNotificationChannel channel in channels)
                Debug.Log("[Notifications] channel " + channel.Id + " (" + channel.Name + ")");
        }

        public IGameNotification CreateNotification()
        {
            return new GameNotification();
        }

        public PendingNotification ScheduleNotification(IGameNotification notification)
        {
            if (notification.Id == null)
                notification.Id = nextId++;
            var scheduled = notification as GameNotification;
            if (scheduled != null)
                scheduled.Scheduled = true;
            var result = new PendingNotification(notification);
            pending.Add(result);
            Debug.Log("[Notifications] scheduled " + notification.Id + " \"" + notification.Title + "\" at " + notification.DeliveryTime);
            return result;
        }

        public void CancelNotification(int notificationId)
        {
            if (pending.RemoveAll(p => p.Notification.Id == notificationId) > 0)
                Debug.Log("[Notifications] cancelled " + notificationId);
        }
    }
}
