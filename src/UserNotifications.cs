using System;
using System.Collections.Generic;

/// <summary>
/// The local reminder templates, one entry per reminder category (US_1 to US_7, in that order),
/// set in the inspector and kept in PlayerPrefs as JSON by CasePushNotificationCtrls.
/// </summary>
[Serializable]
public class UserNotifications
{
    public UserNotification[] userNotifications;
}

/// <summary>
/// One reminder category: id is the base of its scheduled notification ids, isSendFirst records
/// that its first week has been scheduled, and one of the details is picked at random per send.
/// </summary>
[Serializable]
public class UserNotification
{
    public int id;
    public bool isSendFirst;
    public NotificationDetails[] notificationDetails;
}

/// <summary>
/// The texts of one reminder.
/// </summary>
[Serializable]
public class NotificationDetails
{
    public string title;
    public string subTitle;
    public string content;
}

/// <summary>
/// Every reminder scheduled so far, kept so the reminders can be cancelled or sent again.
/// </summary>
[Serializable]
public class UserNotificationsSent
{
    public List<UserNotificationSent> userNotificationSents;
}

/// <summary>
/// One scheduled reminder. timeSent is the delivery time as DateTime.ToString() wrote it, idInList
/// the day index (0 to 6) within its category, and isReaded whether the user opened it in the
/// notification list.
/// </summary>
[Serializable]
public class UserNotificationSent
{
    public int id;
    public int idInList;
    public string title;
    public string subTitle;
    public string content;
    public string timeSent;
    public string eventTracking;
    public TYPE_NOTIFICATION type;
    public bool isReaded;
}
