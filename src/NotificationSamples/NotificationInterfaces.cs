/*
 * Declares the contracts for game notifications. One interface holds a notification's content and
 * delivery fields. A platform interface is typed to its own notification class, creates and
 * schedules notifications, and extends a non-generic base so callers can hold it untyped. A
 * serializer saves PendingNotification wrappers but restores bare notifications against a given
 * platform.
 */
using System;
using System.Collections.Generic;

namespace NotificationSamples
{
    public interface IGameNotification
    {
        /// <summary>
        /// Id, BadgeNumber and DeliveryTime are nullable, so each can be left unset.
        /// </summary>
        int? Id { get; set; }

        string Title { get; set; }

        string Body { get; set; }

        string Subtitle { get; set; }

        string Group { get; set; }

        string Data { get; set; }

        int? BadgeNumber { get; set; }

        bool ShouldAutoCancel { get; set; }

        DateTime? DeliveryTime { get; set; }

        bool Scheduled { get; }

        string SmallIcon { get; set; }

        string LargeIcon { get; set; }
    }

    public interface IGameNotificationsPlatform<TNotificationType> : IGameNotificationsPlatform
        where TNotificationType : IGameNotification
    {
        TNotificationType CreateNotification();

        void ScheduleNotification(TNotificationType notification);
    }

    public interface IPendingNotificationsSerializer
    {
        void Serialize(IList<PendingNotification> notifications);

        IList<IGameNotification> Deserialize(IGameNotificationsPlatform platform);
    }
}
