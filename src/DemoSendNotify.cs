/*
 * Schedules local reminder notifications through a GameNotificationsManager set in the Inspector,
 * filling title and body from Lean Localization keys. Three button handlers each queue a week of
 * daily evening reminders on one channel group and then raise a matching orderType flag. A fourth
 * method schedules a single reminder for the coming Tuesday and records that date and a sent flag
 * in PlayerPrefs. Awake publishes the component through the static instance field, so callers must
 * not use it before this object wakes.
 */
using System;
using Lean.Localization;
using NotificationSamples;
using UnityEngine;
using UnityEngine.Networking;

public class DemoSendNotify : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last DemoSendNotify to wake replaces any earlier one.
    /// </summary>
    public static DemoSendNotify instance;
    
    /// <summary>
    /// Each flag is set true only at the end of its Click method (1 study, 2 buy pack, 3 trial), so
    /// an early return on a null notification leaves it false.
    /// </summary>
    [HideInInspector] public  bool orderType_1;
    [HideInInspector] public  bool orderType_2;
    [HideInInspector] public  bool orderType_3;

    /// <summary>
    /// Channel group names given to notification.Group; study reminders and trial reminders share
    /// ChannelId.
    /// </summary>
    public const string ChannelId = "default_channel_0";
    public const string BuyPackChannelId = "buy_channel_1";
    public const string StudyReminderChannelId = "study_channel_2";

    [SerializeField] protected GameNotificationsManager manager;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    public void ClickSendStudyReminder()
    {
        // Eight passes, i = 0 to 7, so the first reminder is due today at 20:30 and the last seven
        // days later.
        for (int i = 0; i < 8; i++)
        {
            IGameNotification notification = manager.CreateNotification();
            // A null result ends the method; reminders from earlier passes stay scheduled.
            if (notification == null)
                return;

            // Range(1, 8) yields 1 to 7, which mod 5 gives 1, 2, 3, 4, 0, 1, 2, so texts 1 and 2
            // are picked twice as often as 3, 4 and 5; case 0 uses the fifth text.
            int rand = UnityEngine.Random.Range(1, 8) % 5;
            switch (rand)
            {
                case 1:
                    notification.Title =
                        LeanLocalization.GetTranslationText("notify/studyReminder1_Title");
                    notification.Body = LeanLocalization.GetTranslationText("notify/studyReminder1_Body");
                    break;
                case 2:
                    notification.Title =
                        LeanLocalization.GetTranslationText("notify/studyReminder2_Title");
                    notification.Body = LeanLocalization.GetTranslationText("notify/studyReminder2_Body");
                    break;
                case 3:
                    notification.Title =
                        LeanLocalization.GetTranslationText("notify/studyReminder3_Title");
                    notification.Body = LeanLocalization.GetTranslationText("notify/studyReminder3_Body");
                    break;
                case 4:
                    notification.Title =
                        LeanLocalization.GetTranslationText("notify/studyReminder4_Title");
                    notification.Body = LeanLocalization.GetTranslationText("notify/studyReminder4_Body");
                    break;
                case 0:
                    notification.Title =
                        LeanLocalization.GetTranslationText("notify/studyReminder5_Title");
                    notification.Body = LeanLocalization.GetTranslationText("notify/studyReminder5_Body");
                    break;
            }
            notification.Group = ChannelId;

            var today = DateTime.Now.ToLocalTime();
            var time = today.AddDays(i);
            // Keeps only the date of today plus i days and sets the clock to 20:30 local, so i = 2
            // gives two days from now at 20:30 whatever the current time is.
            time = new DateTime(time.Year, time.Month, time.Day, 20, 30, 0, DateTimeKind.Local);
            notification.DeliveryTime = time;
            notification.ShouldAutoCancel = true;
            
            // Reschedule is set on the object ScheduleNotification returns, not on the
            // notification itself.
            manager.ScheduleNotification(notification).Reschedule = false;

            Debug.Log("Send noti study reminder" + i + " done!");
        }

        orderType_1 = true;
    }

    public void ClickSendBuyPackReminder()
    {
        // Starts at i = 1, so this gives seven reminders, tomorrow through seven days ahead, each
        // at 20:30.
        for (int i = 1; i < 8; i++)
        {
            IGameNotification notification = manager.CreateNotification();
            if (notification == null)
                return;

            // Same weighting as the study reminder: texts 1 and 2 come up twice as often as 3, 4
            // and 5.
            int rand = UnityEngine.Random.Range(1, 8) % 5;
            switch (rand)
            {
                case 1:
                    notification.Title = LeanLocalization.GetTranslationText("notify/buyPackReminder1_Title");
                    notification.Body = LeanLocalization.GetTranslationText("notify/buyPackReminder1_Body");
                    break;
                case 2:
                    notification.Title = LeanLocalization.GetTranslationText("notify/buyPackReminder2_Title");
                    notification.Body = LeanLocalization.GetTranslationText("notify/buyPackReminder2_Body");
                    break;
                case 3:
                    notification.Title = LeanLocalization.GetTranslationText("notify/buyPackReminder3_Title");
                    notification.Body = LeanLocalization.GetTranslationText("notify/buyPackReminder3_Body");
                    break;
                case 4:
                    notification.Title = LeanLocalization.GetTranslationText("notify/buyPackReminder4_Title");
                    notification.Body = LeanLocalization.GetTranslationText("notify/buyPackReminder4_Body");
                    break;
                case 0:
                    notification.Title = LeanLocalization.GetTranslationText("notify/buyPackReminder5_Title");
                    notification.Body = LeanLocalization.GetTranslationText("notify/buyPackReminder5_Body");
                    break;
            }
            notification.Group = BuyPackChannelId;

            var today = DateTime.Now.ToLocalTime();
            var time = today.AddDays(i);
            time = new DateTime(time.Year, time.Month, time.Day, 20, 30, 0, DateTimeKind.Local);
            notification.DeliveryTime = time;
            notification.ShouldAutoCancel = true;
            manager.ScheduleNotification(notification).Reschedule = false;

            Debug.Log("Send noti buy pack " + i + " done!");
        }

        orderType_2 = true;
    }

    public void ClickSendStudyTrial()
    {
        // Seven reminders from tomorrow, all with the same trial text, at 20:00 rather than 20:30.
        for (int i = 1; i < 8; i++)
        {
            IGameNotification notification = manager.CreateNotification();
            if (notification == null)
                return;

            notification.Title = LeanLocalization.GetTranslationText("notify/trialStudy_Title");
            notification.Body = LeanLocalization.GetTranslationText("notify/trialStudy_Body");

            notification.Group = ChannelId;

            var today = DateTime.Now.ToLocalTime();
            var time = today.AddDays(i);
            time = new DateTime(time.Year, time.Month, time.Day, 20, 0, 0, DateTimeKind.Local);
            notification.DeliveryTime = time;
            notification.ShouldAutoCancel = true;
            manager.ScheduleNotification(notification).Reschedule = false;

            Debug.Log("Send noti trial " + i + " done!");
        }

        orderType_3 = true;
    }

    /// <summary>
    /// Schedules one reminder for the coming Tuesday at 20:00 and sets Reschedule true, unlike the
    /// Click methods.
    /// </summary>
    public void SendStudyReminderAfterLock()
    {
        IGameNotification notification = manager.CreateNotification();
        if (notification == null)
            return;
        notification.Group = StudyReminderChannelId;

        notification.Title = LeanLocalization.GetTranslationText("notify/studyReminderAfterLock_Title");
        notification.Body = LeanLocalization.GetTranslationText("notify/studyReminderAfterLock_Body");


        var today = DateTime.Today;

        // Days until Tuesday, wrapped to 0–6: on a Wednesday (3) it is (2 + 7 − 3) % 7 = 6, and on
        // a Tuesday it is 0, so today is used.
        DateTime nextTuesday = today.AddDays((DayOfWeek.Tuesday + 7 - today.DayOfWeek) % 7);

        // Stored before the time is set, so the saved string holds the Tuesday at midnight, in the
        // current culture's DateTime.ToString format.
        PlayerPrefs.SetString("DateUnlockStudy", nextTuesday.ToString());

        // Like the other reminders, this one is built as 20:00 local time.
        nextTuesday = new DateTime(nextTuesday.Year, nextTuesday.Month, nextTuesday.Day, 20, 0, 0, DateTimeKind.Local);


        notification.DeliveryTime = nextTuesday;

        notification.ShouldAutoCancel = true;

        manager.ScheduleNotification(notification).Reschedule = true;

        Debug.Log("<Color=blue>Send noti study unlock done!</Color>");
        // Records in PlayerPrefs that this reminder has been scheduled.
        PlayerPrefs.SetInt("SendNotiStudyUnlock", 1);
    }

    private void GetCustomIntentData()
    {
    }
}
