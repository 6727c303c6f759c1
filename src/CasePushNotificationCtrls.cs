/*
 * Schedules and tracks local push notifications for seven reminder categories through a
 * NotificationSamples GameNotificationsManager, and keeps its state in PlayerPrefs. One instance
 * survives scene loads. Its Init coroutine registers the channels and restores two JSON blobs:
 * per-category settings (userNotificationAll) and a log of scheduled notifications
 * (userNotificationAllSent). Most SendNotification_* methods check progress flags in PlayerPrefs,
 * schedule seven daily 20:00 notifications through SendNotification (which logs each one), and
 * then save both blobs. The CancelNotification_* methods cancel a category's still-pending log
 * entries and drop them, while SendNotificationAgain reschedules those pending entries; category k
 * uses userNotifications[k-1], TYPE_NOTIFICATION.US_k and LocalChannel_USk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Unity calls Awake, then Start, which launches Init. Every public Send or Cancel method assumes
/// Init has already loaded the saved state and initialized the manager.
/// </summary>
public class CasePushNotificationCtrls : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to reach Awake and never cleared, so later instances see it
    /// non-null and remove themselves.
    /// </summary>
    public static CasePushNotificationCtrls instance;

    /// <summary>
    /// Per-category settings read by index 0 to 6: the base id, the isSendFirst flag and the pool
    /// of notificationDetails texts. Every Send method indexes it directly, so it must hold at
    /// least seven entries. Serialized inspector values become the saved defaults on the first run
    /// (see LoadInfoNotification).
    /// </summary>
    public UserNotifications userNotificationAll = new UserNotifications();

    /// <summary>
    /// Log of scheduled notifications, one UserNotificationSent per scheduled item.
    /// SendNotificationAgain and the cancel methods read it to find pending items of a given type.
    /// </summary>
    public UserNotificationsSent userNotificationAllSent = new UserNotificationsSent();

    /// <summary>
    /// Channel ids. The first seven are registered in Init and passed as the notification Group by
    /// the Send methods; Init registers no channel for LocalChannel_US8.
    /// </summary>
    public const string LocalChannel_US1 = "local_channel_us_1";
    public const string LocalChannel_US2 = "local_channel_us_2";
    public const string LocalChannel_US3 = "local_channel_us_3";
    public const string LocalChannel_US4 = "local_channel_us_4";
    public const string LocalChannel_US5 = "local_channel_us_5";
    public const string LocalChannel_US6 = "local_channel_us_6";
    public const string LocalChannel_US7 = "local_channel_us_7";
    public const string LocalChannel_US8 = "local_channel_us_8";

    /// <summary>
    /// Assigned in the inspector. Every scheduling and cancel call goes through it, so it must be
    /// set before Init runs.
    /// </summary>
    [SerializeField] protected NotificationSamples.GameNotificationsManager manager;
    
    /// <summary>
    /// Keeps the first instance alive across scene loads. A later duplicate destroys only its own
    /// component, not its GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    private void Start()
    {
        StartCoroutine(Init());
    }

    /// <summary>
    /// Runs the setup in order: register the channels, then restore the saved state, then after a
    /// one-second wait call GetTrackingData. The state must be loaded before any Send or Cancel
    /// method reads userNotificationAll or userNotificationAllSent.
    /// </summary>
    private IEnumerator Init()
    {
        // Yields once, so the setup runs on a later frame than Start.
        yield return new WaitForSeconds(0);
        var localChannel1 = new NotificationSamples.GameNotificationChannel(LocalChannel_US1, "Local Notification 1", "Login Register notifications");
        var localChannel2 = new NotificationSamples.GameNotificationChannel(LocalChannel_US2, "Local Notification 2", "Suggest Learn Part1 Lession1 notifications");
        var localChannel3 = new NotificationSamples.GameNotificationChannel(LocalChannel_US3, "Local Notification 3", "Done Part1 Lession1 notifications");
        var localChannel4 = new NotificationSamples.GameNotificationChannel(LocalChannel_US4, "Local Notification 4", "Suggest Learn Part2 Lession1 notifications");
        var localChannel5 = new NotificationSamples.GameNotificationChannel(LocalChannel_US5, "Local Notification 5", "Suggest Learn Part3 Lession1 notifications");
        var localChannel6 = new NotificationSamples.GameNotificationChannel(LocalChannel_US6, "Local Notification 6", "Suggest Register VIP notifications");
        var localChannel7 = new NotificationSamples.GameNotificationChannel(LocalChannel_US7, "Local Notification 7", "Became Vip notifications");
        // Registers seven channels with the manager, one per category; the manager is only used
        // for scheduling after this call.
        manager.Initialize(localChannel1, localChannel2, localChannel3, localChannel4, localChannel5, localChannel6, localChannel7);

        // Load order matters little here, but both loads must finish before SendNotificationAgain
        // or any cancel method runs, because those walk the loaded log.
        LoadInfoNotification();
        LoadInfoNotificationSent();

        yield return new WaitForSeconds(1);
        GetTrackingData();
    }

    /// <summary>
    /// Picks one entry of the category's text pool at random; Random.Range with int bounds excludes
    /// the upper bound, so every index is reachable. An empty pool makes Range return 0, and the
    /// indexing then throws. Because a fresh pick happens on every call, a rescheduled notification
    /// may carry different text from the one first logged.
    /// </summary>
    private NotificationDetails getNotificationDetails(UserNotification userNotification)
    {
        var ran = UnityEngine.Random.Range(0, userNotification.notificationDetails.Length);
        var notificationDetail = userNotification.notificationDetails[ran];
        int checkLengTitle = notificationDetail.title.Length;
        // Caps the body length. A 150-character content passes the test, keeps its first 101
        // characters and gains "...", giving 104 characters. A content of exactly 100 characters
        // is left unchanged.
        if (notificationDetail.content.Length > 100)
        {
            notificationDetail.content = notificationDetail.content.Substring(0, 101) + "...";
        }

        return notificationDetail;
    }

    public void GetTrackingData()
    {
    }

    /// <summary>
    /// Marks a progress step as reached. The gates in this class read these keys with DataInfo.NO
    /// as the default, so a key that was never written counts as NO.
    /// </summary>
    public void SaveConditionPush(CONDITION_PUSH condition)
    {
        PlayerPrefs.SetString(condition.ToString(), DataInfo.YES);
    }

    /// <summary>
    /// Fills in one notification and schedules it through the manager. When isFirst is true, it
    /// also appends a log record to userNotificationAllSent. The visible title, subtitle and body
    /// always come from notificationDetails.
    /// </summary>
    public void SendNotification(NotificationSamples.IGameNotification notification, NotificationDetails notificationDetails, string title, string data, int countNotify, string group, int id, TYPE_NOTIFICATION type, DateTime dateTime, bool isFirst)
    {
        notification.Group = group;
        // The scheduled id is the category base plus the position. For example, a base of 100 and
        // positions 0 to 6 give ids 100 to 106, so two categories whose bases lie closer than
        // seven apart would share ids.
        notification.Id = (countNotify + id);
        notification.Data = data;
        notification.Title = notificationDetails.title;
        notification.Subtitle = notificationDetails.subTitle;
        notification.Body = notificationDetails.content;
        var deliveryTime = dateTime;
        notification.DeliveryTime = deliveryTime;
        notification.ShouldAutoCancel = true;
        // The returned params object is the manager's record of this notification; Reschedule is
        // set on it right after scheduling.
        var notificationParams = manager.ScheduleNotification(notification);
        notificationParams.Reschedule = true;

        var userNotificationSent = new UserNotificationSent();
        // The stored id is the scheduled id, which the cancel methods pass to
        // manager.CancelNotification.
        userNotificationSent.id = countNotify + id;
        userNotificationSent.idInList = id;
        userNotificationSent.title = notificationDetails.title;
        userNotificationSent.content = notificationDetails.content;
        // timeSent is written with the current culture's DateTime format and later read back with
        // DateTime.Parse. Writing and reading must therefore use the same culture, and the value
        // keeps only whole seconds.
        userNotificationSent.timeSent = deliveryTime.ToString();
        userNotificationSent.eventTracking = notification.Data;
        userNotificationSent.type = type;
        userNotificationSent.eventTracking = notification.Data;
        userNotificationSent.subTitle = notificationDetails.subTitle;

        // Only first-time scheduling appends to the log. SendNotificationAgain passes false, so
        // rescheduling an entry never duplicates its record.
        if (isFirst)
        {
            try
            {
                // If the log list is null, the append throws, the exception is caught and logged,
                // and the notification stays scheduled with no record.
                userNotificationAllSent.userNotificationSents.Add(userNotificationSent);
            }
            catch (NullReferenceException ex)
            {
                Debug.Log("Catch ex: " + ex);
            }
        }
    }

    /// <summary>
    /// Reschedules pending log entries for every category whose progress gate still holds and whose
    /// first batch was sent. It reuses each entry's idInList and stored time, so each entry gets
    /// the same scheduled id and time it had before. Nothing is appended or saved here. A null from
    /// CreateNotification returns from the whole method and skips every later category.
    /// </summary>
    public void SendNotificationAgain()
    {
        // Category 1 is read before its gate; every block indexes userNotifications directly, so a
        // list shorter than seven entries throws here or in a later block.
        int countNotify = userNotificationAll.userNotifications[0].id;
        // Category 1 (login/register) applies only while the user has not registered or logged in.
        if (PlayerPrefs.GetString(CONDITION_PUSH.REGITERED_LOGIN.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            if (userNotificationAll.userNotifications[0].isSendFirst)
            {
                // Walks the whole log and keeps only US_1 entries. Entries from other categories
                // are handled by their own blocks below.
                for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                {
                    if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_1)
                    {
                        // DateTime.Now already has Local kind, so ToLocalTime leaves it unchanged.
                        var timeNow = DateTime.Now.ToLocalTime();
                        // A negative Compare means the stored time is still ahead of now. Entries
                        // whose time has passed are skipped and never resent.
                        if (DateTime.Compare(timeNow, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                        {
                            var notification = manager.CreateNotification();
                            if (notification == null)
                            {
                                return;
                            }

                            SendNotification(notification,
                                getNotificationDetails(userNotificationAll.userNotifications[0]),
                                "1 - Login/Register Day :" + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                "register_login_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                countNotify,
                                LocalChannel_US1,
                                userNotificationAllSent.userNotificationSents[i].idInList,
                                TYPE_NOTIFICATION.US_1,
                                DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent),
                                false);
                        }
                    }
                }
            }
        }

        // Category 2 applies after login/register and before part 1 lesson 1 is learned, matching
        // the gate in SendNotification_LearnPart1Lession1.
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.REGITERED_LOGIN.ToString(), DataInfo.NO).Equals(DataInfo.YES))
            {
                int countNotify2 = userNotificationAll.userNotifications[1].id;
                if (userNotificationAll.userNotifications[1].isSendFirst)
                {
                    for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                    {
                        if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_2)
                        {
                            var timeNow = DateTime.Now.ToLocalTime();
                            if (DateTime.Compare(timeNow, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                            {
                                var notification = manager.CreateNotification();
                                if (notification == null)
                                {
                                    return;
                                }

                                SendNotification(notification,
                                    getNotificationDetails(userNotificationAll.userNotifications[1]),
                                    "2 - Require learn p1 Day: " + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                    "learn_part1_lession1_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                    countNotify2,
                                    LocalChannel_US2,
                                    userNotificationAllSent.userNotificationSents[i].idInList,
                                    TYPE_NOTIFICATION.US_2,
                                    DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent),
                                    false);
                            }
                        }
                    }
                }
            }
        }

        // Category 3 applies after part 1 lesson 1 is learned and before part 1 is completed.
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                int countNotify3 = userNotificationAll.userNotifications[2].id;
                if (userNotificationAll.userNotifications[2].isSendFirst)
                {
                    for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                    {
                        if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_3)
                        {
                            var timeNow = DateTime.Now.ToLocalTime();
                            if (DateTime.Compare(timeNow, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                            {
                                var notification = manager.CreateNotification();
                                if (notification == null)
                                {
                                    return;
                                }

                                SendNotification(notification,
                                    getNotificationDetails(userNotificationAll.userNotifications[2]),
                                    "3 - Require complete p1 Day: " + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                    "require_complete_part1_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                    countNotify3,
                                    LocalChannel_US3,
                                    userNotificationAllSent.userNotificationSents[i].idInList,
                                    TYPE_NOTIFICATION.US_3,
                                    DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent),
                                    false);
                            }
                        }
                    }
                }
            }
        }

        // Category 4 is gated on learning part 2 lesson 1 and on part 2 not yet being completed.
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_2.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                int countNotify4 = userNotificationAll.userNotifications[3].id;
                if (userNotificationAll.userNotifications[3].isSendFirst)
                {
                    for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                    {
                        if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_4)
                        {
                            var timeNow = DateTime.Now.ToLocalTime();
                            if (DateTime.Compare(timeNow, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                            {
                                var notification = manager.CreateNotification();
                                if (notification == null)
                                {
                                    return;
                                }

                                SendNotification(notification,
                                    getNotificationDetails(userNotificationAll.userNotifications[3]),
                                    "4 - Require complete p2 Day: " + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                    "require_complete_part2_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                    countNotify4,
                                    LocalChannel_US4,
                                    userNotificationAllSent.userNotificationSents[i].idInList,
                                    TYPE_NOTIFICATION.US_4,
                                    DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent),
                                    false);
                            }
                        }
                    }
                }
            }
        }

        // Category 5 is gated on learning part 3 lesson 1 and on part 3 not yet being completed.
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_3_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_3.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                int countNotify5 = userNotificationAll.userNotifications[4].id;
                if (userNotificationAll.userNotifications[4].isSendFirst)
                {
                    for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                    {
                        if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_5)
                        {
                            var timeNow = DateTime.Now.ToLocalTime();
                            if (DateTime.Compare(timeNow, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                            {
                                var notification = manager.CreateNotification();
                                if (notification == null)
                                {
                                    return;
                                }

                                SendNotification(notification,
                                    getNotificationDetails(userNotificationAll.userNotifications[4]),
                                    "5 - Require complete p3 Day: " + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                    "require_complete_part3_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                    countNotify5,
                                    LocalChannel_US5,
                                    userNotificationAllSent.userNotificationSents[i].idInList,
                                    TYPE_NOTIFICATION.US_5,
                                    DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent),
                                    false);
                            }
                        }
                    }
                }
            }
        }


        // Category 6 depends only on the VIP-registration flag, with no login or lesson condition.
        if (PlayerPrefs.GetString(CONDITION_PUSH.REGISTER_VIP_MHBL.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            int countNotify6 = userNotificationAll.userNotifications[5].id;
            if (userNotificationAll.userNotifications[5].isSendFirst)
            {
                for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                {
                    if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_6)
                    {
                        var timeNow = DateTime.Now.ToLocalTime();
                        if (DateTime.Compare(timeNow, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                        {
                            var notification = manager.CreateNotification();
                            if (notification == null)
                            {
                                return;
                            }

                            SendNotification(notification,
                                getNotificationDetails(userNotificationAll.userNotifications[5]),
                                "6 - Require register Vip Day: " + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                "register_vip_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1),
                                countNotify6,
                                LocalChannel_US6,
                                userNotificationAllSent.userNotificationSents[i].idInList,
                                TYPE_NOTIFICATION.US_6,
                                DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent),
                                false);
                        }
                    }
                }
            }
        }

        // The flag is set to YES on entering the block, before any rescheduling. From then on,
        // this block is skipped on every later call, so category 7 entries are rescheduled at most
        // once while the flag stays YES.
        if (PlayerPrefs.GetString(CONDITION_PUSH.BECAME_VIP_MHBL.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            PlayerPrefs.SetString(CONDITION_PUSH.BECAME_VIP_MHBL.ToString(), DataInfo.YES);
            int countNotify7 = userNotificationAll.userNotifications[6].id;
            if (userNotificationAll.userNotifications[6].isSendFirst)
            {
                for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                {
                    if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_7)
                    {
                        var timeNow = DateTime.Now.ToLocalTime();
                        if (DateTime.Compare(timeNow, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                        {
                            var notification = manager.CreateNotification();
                            if (notification == null)
                            {
                                return;
                            }

                            SendNotification(notification,
                                getNotificationDetails(userNotificationAll.userNotifications[6]),
                                "7 - Became Vip !",
                                "became_vip",
                                countNotify7,
                                LocalChannel_US7,
                                userNotificationAllSent.userNotificationSents[i].idInList,
                                TYPE_NOTIFICATION.US_7,
                                DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent),
                                false);
                        }
                    }
                }
            }
        }
        
    }

    //Gui thong bao login/register
    public void SendNotification_RegisterLogin()
    {
        // Schedules one week of category 1 reminders, once, for a user who has not registered or
        // logged in. The saved isSendFirst flag stops repeats across sessions.
        int countNotify = userNotificationAll.userNotifications[0].id;
        if (PlayerPrefs.GetString(CONDITION_PUSH.REGITERED_LOGIN.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            if (!userNotificationAll.userNotifications[0].isSendFirst)
            {
                // The flag is set before the loop. If CreateNotification returns null partway
                // through, the method returns without saving, and the in-memory flag still blocks
                // a retry in this session.
                userNotificationAll.userNotifications[0].isSendFirst = true;
                // Seven iterations give days 0 to 6 and ids base+0 to base+6. Each position is
                // logged as idInList, which SendNotificationAgain uses to rebuild the same id.
                for (int i = 0; i < 7; i++)
                {
                    var notification = manager.CreateNotification();
                    if (notification == null)
                    {
                        return;
                    }

                    var timeNow = DateTime.Now;
                    timeNow = timeNow.ToLocalTime();
                    var a = timeNow.AddDays(i);
                    // Each entry fires at 20:00 local time, i days from today. If the method runs
                    // at 21:30, day 0's time is already past, so the resend and cancel filters,
                    // which keep only future times, ignore that entry.
                    var timeSendNotify = new DateTime(a.Year, a.Month, a.Day, 20, 0, 0, DateTimeKind.Local);
                    SendNotification(notification,
                        getNotificationDetails(userNotificationAll.userNotifications[0]),
                        "1 - Login/Register Day :" + (i + 1),
                        "register_login_day_" + (i + 1),
                        countNotify,
                        LocalChannel_US1,
                        i,
                        TYPE_NOTIFICATION.US_1,
                        timeSendNotify,
                        true);
                }

                // Both blobs are saved so the isSendFirst flag and the new log records survive a
                // restart.
                SaveInfoNotification();
                SaveInfoNotificationSent();
            }
        }
    }

    /// <summary>
    /// Cancels the category 1 notifications that are still pending, then removes those same entries
    /// from the log and saves it. Entries whose time has passed stay in the log.
    /// </summary>
    public void CancelNotification_RegisterLogin()
    {
        // Empty-log early exit; the other cancel methods have no such check and simply find
        // nothing to cancel.
        if (userNotificationAllSent.userNotificationSents.Count == 0)
            return;
        // Distinct uses the record type's default equality, and the filter uses the same
        // time-and-type test as SendNotificationAgain, so it picks out exactly the entries that
        // method would reschedule.
        var list = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_1).ToList();
        for (int i = 0; i < list.Count; i++)
        {
            // The logged id equals the scheduled id (base plus position), so this cancels the
            // matching scheduled item.
            manager.CancelNotification(list[i].id);
        }

        // Removes with the same predicate used to build the cancel list, so the log drops exactly
        // the entries just cancelled; Now is read again for this call.
        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_1);
        SaveInfoNotificationSent();
    }


    //Gui thong bao Learn Pat1 Lession 1
    public void SendNotification_LearnPart1Lession1()
    {
        // Category 2 is scheduled only while part 1 lesson 1 is unlearned and login/register is
        // done, the same gate SendNotificationAgain checks.
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.REGITERED_LOGIN.ToString(), DataInfo.NO).Equals(DataInfo.YES))
            {
                int countNotify = userNotificationAll.userNotifications[1].id;
                if (!userNotificationAll.userNotifications[1].isSendFirst)
                {
                    // As in category 1, the flag is set before scheduling and persists only once
                    // SaveInfoNotification runs at the end.
                    userNotificationAll.userNotifications[1].isSendFirst = true;
                    for (int i = 0; i < 7; i++)
                    {
                        var notification = manager.CreateNotification();
                        if (notification == null)
                        {
                            return;
                        }

                        var timeNow = DateTime.Now;
                        timeNow = timeNow.ToLocalTime();
                        var a = timeNow.AddDays(i);
                        // Same day-by-day 20:00 schedule as category 1; only the category index,
                        // channel and type differ.
                        var timeSendNotify = new DateTime(a.Year, a.Month, a.Day, 20, 0, 0, DateTimeKind.Local);
                        SendNotification(notification,
                            getNotificationDetails(userNotificationAll.userNotifications[1]),
                            "2 - Require learn p1 Day: " + (i + 1),
                            "learn_part1_lession1_day_" + (i + 1),
                            countNotify,
                            LocalChannel_US2,
                            i,
                            TYPE_NOTIFICATION.US_2,
                            timeSendNotify,
                            true);
                    }

                    SaveInfoNotification();
                    SaveInfoNotificationSent();
                }
            }
        }
    }

    /// <summary>
    /// Cancels pending category 2 entries and removes them from the log. A null log list throws
    /// here, because this method has no early exit.
    /// </summary>
    public void CancelNotification_LearnPart1Lession1()
    {
        var list = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_2).ToList();
        for (int i = 0; i < list.Count; i++)
        {

            manager.CancelNotification(list[i].id);
        }

        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_2);
        SaveInfoNotificationSent();
    }

    //Gui thong bao Require Complete Part1 Lession 1
    public void SendNotification_RequireCompletePart1Lession1()
    {
        // Category 3 is scheduled after part 1 lesson 1 is learned and while part 1 is incomplete,
        // and only once per saved isSendFirst flag.
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                int countNotify = userNotificationAll.userNotifications[2].id;
                if (!userNotificationAll.userNotifications[2].isSendFirst)
                {
                    userNotificationAll.userNotifications[2].isSendFirst = true;
                    for (int i = 0; i < 7; i++)
                    {
                        var notification = manager.CreateNotification();
                        if (notification == null)
                        {
                            return;
                        }

                        var timeNow = DateTime.Now;
                        timeNow = timeNow.ToLocalTime();
                        var a = timeNow.AddDays(i);
                        var timeSendNotify = new DateTime(a.Year, a.Month, a.Day, 20, 0, 0, DateTimeKind.Local);
                        SendNotification(notification,
                            getNotificationDetails(userNotificationAll.userNotifications[2]),
                            "3 - Require complete p1 Day: " + (i + 1),
                            "require_complete_part1_day_" + (i + 1),
                            countNotify,
                            LocalChannel_US3,
                            i,
                            TYPE_NOTIFICATION.US_3,
                            timeSendNotify,
                            true);
                    }

                    SaveInfoNotification();
                    SaveInfoNotificationSent();
                }
            }
        }
    }

    public void CancelNotification_RequireCompletePart1Lession1()
    {
        var list = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_3).ToList();
        for (int i = 0; i < list.Count; i++)
        {

            manager.CancelNotification(list[i].id);
        }

        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_3);
        SaveInfoNotificationSent();
    }

    //Gui thong bao Require Complete Part2 Lession 1
    public void SendNotification_RequireCompletePart2Lession1()
    {
        // Category 4 uses the part 2 flags with the same once-only pattern, at index 3 and type
        // US_4.
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_2.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                int countNotify = userNotificationAll.userNotifications[3].id;
                if (!userNotificationAll.userNotifications[3].isSendFirst)
                {
                    userNotificationAll.userNotifications[3].isSendFirst = true;
                    for (int i = 0; i < 7; i++)
                    {
                        var notification = manager.CreateNotification();
                        if (notification == null)
                        {
                            return;
                        }

                        var timeNow = DateTime.Now;
                        timeNow = timeNow.ToLocalTime();
                        var a = timeNow.AddDays(i);
                        var timeSendNotify = new DateTime(a.Year, a.Month, a.Day, 20, 0, 0, DateTimeKind.Local);
                        SendNotification(notification,
                            getNotificationDetails(userNotificationAll.userNotifications[3]),
                            "4 - Require complete p2 Day: " + (i + 1),
                            "require_complete_part2_day_" + (i + 1),
                            countNotify,
                            LocalChannel_US4,
                            i,
                            TYPE_NOTIFICATION.US_4,
                            timeSendNotify,
                            true);
                    }

                    SaveInfoNotification();
                    SaveInfoNotificationSent();
                }
            }
        }
    }

    public void CancelNotification_RequireCompletePart2Lession1()
    {
        var list = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_4).ToList();
        for (int i = 0; i < list.Count; i++)
        {

            manager.CancelNotification(list[i].id);
        }

        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_4);
        SaveInfoNotificationSent();
    }

    //Gui thong bao Require Complete Part3 Lession 1
    public void SendNotification_RequireCompletePart3Lession1()
    {
        // Category 5 uses the part 3 flags with the same once-only pattern, at index 4 and type
        // US_5.
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_3_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_3.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                int countNotify = userNotificationAll.userNotifications[4].id;
                if (!userNotificationAll.userNotifications[4].isSendFirst)
                {
                    userNotificationAll.userNotifications[4].isSendFirst = true;
                    for (int i = 0; i < 7; i++)
                    {
                        var notification = manager.CreateNotification();
                        if (notification == null)
                        {
                            return;
                        }

                        var timeNow = DateTime.Now;
                        timeNow = timeNow.ToLocalTime();
                        var a = timeNow.AddDays(i);
                        var timeSendNotify = new DateTime(a.Year, a.Month, a.Day, 20, 0, 0, DateTimeKind.Local);
                        SendNotification(notification,
                            getNotificationDetails(userNotificationAll.userNotifications[4]),
                            "5 - Require complete p3 Day: " + (i + 1),
                            "require_complete_part3_day_" + (i + 1),
                            countNotify,
                            LocalChannel_US5,
                            i,
                            TYPE_NOTIFICATION.US_5,
                            timeSendNotify,
                            true);
                    }

                    SaveInfoNotification();
                    SaveInfoNotificationSent();
                }
            }
        }
    }

    public void CancelNotification_RequireCompletePart3Lession1()
    {
        var list = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_5).ToList();
        for (int i = 0; i < list.Count; i++)
        {

            manager.CancelNotification(list[i].id);
        }

        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_5);
        SaveInfoNotificationSent();
    }

    //Gui thong bao Register VIP
    public void SendNotification_RegisterVip()
    {
        // Category 6 is scheduled once while VIP registration is not flagged; nothing but the flag
        // and isSendFirst gates it.
        if (PlayerPrefs.GetString(CONDITION_PUSH.REGISTER_VIP_MHBL.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            int countNotify = userNotificationAll.userNotifications[5].id;
            if (!userNotificationAll.userNotifications[5].isSendFirst)
            {
                userNotificationAll.userNotifications[5].isSendFirst = true;
                for (int i = 0; i < 7; i++)
                {
                    var notification = manager.CreateNotification();
                    if (notification == null)
                    {
                        return;
                    }

                    var timeNow = DateTime.Now;
                    timeNow = timeNow.ToLocalTime();
                    var a = timeNow.AddDays(i);
                    var timeSendNotify = new DateTime(a.Year, a.Month, a.Day, 20, 0, 0, DateTimeKind.Local);
                    SendNotification(notification,
                        getNotificationDetails(userNotificationAll.userNotifications[5]),
                        "6 - Require register Vip Day: " + (i + 1),
                        "register_vip_day_" + (i + 1),
                        countNotify,
                        LocalChannel_US6,
                        i,
                        TYPE_NOTIFICATION.US_6,
                        timeSendNotify,
                        true);
                }

                SaveInfoNotification();
                SaveInfoNotificationSent();
            }
        }
    }

    public void CancelNotification_RegisterVip()
    {
        var list = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_6).ToList();
        for (int i = 0; i < list.Count; i++)
        {
            manager.CancelNotification(list[i].id);
        }

        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_6);
        SaveInfoNotificationSent();
    }


    //Gui thong bao Became Vip
    public void SendNotification_BecameVip()
    {
        // Schedules a single category 7 notification one hour from now, with no flag or
        // isSendFirst check. Every call appends another log record and schedules again under the
        // same id.
        int countNotify = userNotificationAll.userNotifications[6].id;
        var notification = manager.CreateNotification();
        if (notification == null)
        {
            return;
        }


        var timeNow = DateTime.Now;
        timeNow = timeNow.ToLocalTime();
        // Unlike the other categories, the time is not rounded to 20:00. A call at 14:25 schedules
        // 15:25 the same day.
        var timeSendNotify = timeNow.AddHours(1);
        // Position 1 gives the scheduled id userNotifications[6].id + 1.
        SendNotification(notification,
            getNotificationDetails(userNotificationAll.userNotifications[6]),
            "7 - Became Vip !",
            "became_vip",
            countNotify,
            LocalChannel_US7,
            1,
            TYPE_NOTIFICATION.US_7,
            timeSendNotify
            , true);

        SaveInfoNotification();
        SaveInfoNotificationSent();
    }

    /// <summary>
    /// Cancels category 7 by a fixed id rather than by logged ids, and removes every US_7 log entry
    /// whatever its time. The fixed id takes effect only when it equals the id scheduled in
    /// SendNotification_BecameVip, userNotifications[6].id + 1.
    /// </summary>
    public void CancelNotification_BecameVip()
    {
        manager.CancelNotification(701);
        userNotificationAllSent.userNotificationSents.RemoveAll(x => x.type == TYPE_NOTIFICATION.US_7);
        SaveInfoNotificationSent();
    }

    //Lưu thông tin các notification

    public void SaveInfoNotification()
    {
        // JsonUtility writes only serializable fields, so any per-category state that must persist
        // has to live in such a field. PlayerPrefs writes reach disk when Unity saves them, for
        // example at a normal quit.
        string data = JsonUtility.ToJson(userNotificationAll);
        PlayerPrefs.SetString(DataInfo.DATA_INFO_NOTIFICATION, data);
    }

    /// <summary>
    /// On the first run no key exists, so the current in-memory object, holding inspector values,
    /// is saved and becomes the stored default. Later runs replace the whole object with the stored
    /// copy.
    /// </summary>
    public void LoadInfoNotification()
    {
        if (!PlayerPrefs.HasKey(DataInfo.DATA_INFO_NOTIFICATION))
        {
            SaveInfoNotification();
            return;
        }

        string data = PlayerPrefs.GetString(DataInfo.DATA_INFO_NOTIFICATION);
        // Reassigning the field replaces the object, so edits to the inspector defaults have no
        // effect once a saved copy exists.
        userNotificationAll = JsonUtility.FromJson<UserNotifications>(data);
    }


    public void SaveInfoNotificationSent()
    {
        string data = JsonUtility.ToJson(userNotificationAllSent);
        PlayerPrefs.SetString(DataInfo.DATA_INFO_NOTIFICATION_SENT, data);
    }

    /// <summary>
    /// With no saved log, an empty list is used and nothing is written; the first Send method that
    /// runs saves it.
    /// </summary>
    public void LoadInfoNotificationSent()
    {
        if (!PlayerPrefs.HasKey(DataInfo.DATA_INFO_NOTIFICATION_SENT))
        {
            userNotificationAllSent.userNotificationSents =
                new List<UserNotificationSent>();
            return;
        }

        string data = PlayerPrefs.GetString(DataInfo.DATA_INFO_NOTIFICATION_SENT);
        // Replaces the log with the stored copy; the timeSent strings inside are parsed later by
        // the filters in the resend and cancel methods.
        userNotificationAllSent = JsonUtility.FromJson<UserNotificationsSent>(data);
    }

    /// <summary>
    /// Counts every logged entry, including entries whose time has already passed and
    /// never-cancelled category 7 duplicates.
    /// </summary>
    public int getCountNotifySend()
    {
        return userNotificationAllSent.userNotificationSents.Count;
    }
    

    /// <summary>
    /// True while the app lacks focus or is paused; updated by the two Unity callbacks below.
    /// </summary>
    private bool isPaused = false;

    /*--------------------------------------- Unity Event Handlers --------------------------------------------*/

    void OnApplicationFocus(bool hasFocus)
    {
        // Focus and pause events both write this field, so it reflects whichever event arrived
        // last.
        isPaused = !hasFocus;
        if (hasFocus)
        {
            // Each regain of focus starts its own delayed GetTrackingData call, so quick focus
            // changes can queue several of them.
            StartCoroutine(DelayGetTrackingData());
        }
    }

    /// <summary>
    /// Waits half a second of scaled time before calling GetTrackingData, which Init also calls one
    /// second after loading.
    /// </summary>
    IEnumerator DelayGetTrackingData()
    {
        yield return new WaitForSeconds(0.5f);
        GetTrackingData();
    }
    /// <summary>
    /// Unity reports true when the app is paused and false when it resumes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        isPaused = pauseStatus;
    }
}
