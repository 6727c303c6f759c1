/*
 * Sends the app's analytics events to Firebase Analytics from one MonoBehaviour that persists
 * across scenes and is reached through the static instance field. Most public methods first check
 * UsingFirebaseAuth.instance.isAvailable and then log a fixed event name. Their arguments become
 * either a Parameter array or a string dictionary, and the dictionary is turned into parameters by
 * TriggerEvents. On Start the component switches off Unity's built-in analytics. Registration
 * tracking works in two steps: SetSourceRegisterResult stores a source, and
 * TrackingRegisterResultPhaser1 reports that source and then resets it. The download-tracking
 * methods near the end also add keys to the caller's dictionary and forward it to
 * DataManager.Instance.TrackingForJalnenixServer.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using Newtonsoft.Json;
using UnityEngine;

public class UsingFirebaseAnalytic : MonoBehaviour
{
    /// <summary>
    /// Holds the one surviving component and is null until the first Awake runs. Callers in other
    /// scripts reach every tracking method through it, so using it before that Awake throws a
    /// NullReferenceException.
    /// </summary>
    public static UsingFirebaseAnalytic instance;
    
    /// <summary>
    /// This singleton set-up runs in Awake, before any Start, so instance is assigned by the time
    /// other scripts' Start methods run.
    /// </summary>
    private void Awake()
    {
        // The first component to wake claims the slot. Any copy placed in a later-loaded scene
        // finds the slot taken and goes to the else branch.
        if (instance == null)
        {
            instance = this;
            // This keeps the owning GameObject alive across scene loads, so the reference in
            // instance stays valid for the rest of the session.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Only this component is removed from the duplicate. The duplicate's GameObject and
            // its other components stay in the scene.
            Destroy(this);
        }
    }
    private void Start()
    {
        // Unity's own analytics is switched off here, in Start rather than Awake.
        DisableUnityAnalytics();
    }

    /// <summary>
    /// Sets four static flags on UnityEngine.Analytics.Analytics so that Unity's analytics service
    /// stays off and only the Firebase calls in this class report events.
    /// </summary>
    void DisableUnityAnalytics()
    {
        UnityEngine.Analytics.Analytics.enabled = false;
        UnityEngine.Analytics.Analytics.deviceStatsEnabled = false;
        UnityEngine.Analytics.Analytics.limitUserTracking = true;
        UnityEngine.Analytics.Analytics.initializeOnStartup = false;
    }
    /// <summary>
    /// Logs an event name with no parameters. The VIP-gated and form v2 methods further down send
    /// their events through here, so they share this availability check.
    /// </summary>
    public void SendTrackingEvent(string eventName)
    {
        // When isAvailable is false the event is dropped. Nothing is queued or retried in this
        // class. This check needs UsingFirebaseAuth.instance to be non-null, and the same applies
        // to every method that repeats the check.
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent(eventName);
        }
    }
    
    //Dynamic Link
    public void DynamicLinkAppOpen(string source, string medium,string campaign, string linkID, string acceptTime)
    {
        // The three dynamic-link methods send the same five parameter keys and differ only in the
        // event name. A key renamed in one should be renamed in all three so the events stay
        // comparable.
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Every value here is a string, so each one is sent as a string parameter, accept_time
            // included.
            Parameter[] paramaters = {
                new Parameter("source", source),
                new Parameter("medium", medium),
                new Parameter("campaign", campaign),
                new Parameter("link_id", linkID),
                new Parameter("accept_time", acceptTime)

            };
            FirebaseAnalytics.LogEvent("dynamic_link_app_open", paramaters);
        }
    }
    /// <summary>
    /// Reports a first open that came from a dynamic link. The arguments are the same as in
    /// DynamicLinkAppOpen.
    /// </summary>
    public void DynamicLinkFirstOpen(string source, string medium,string campaign, string linkID, string acceptTime)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("source", source),
                new Parameter("medium", medium),
                new Parameter("campaign", campaign),
                new Parameter("link_id", linkID),
                new Parameter("accept_time", acceptTime)

            };
            FirebaseAnalytics.LogEvent("dynamic_link_first_open", paramaters);
        }
    }
   
    //Update
    public void DynamicLinkAppUpdate(string source, string medium, string campaign, string linkID, string acceptTime)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("source", source),
                new Parameter("medium", medium),
                new Parameter("campaign", campaign),
                new Parameter("link_id", linkID),
                new Parameter("accept_time", acceptTime)

            };
            FirebaseAnalytics.LogEvent("dynamic_link_app_update", paramaters);
        }
    }
    
    //OS Update
     
    public void OSUpdate()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("os_update");
        }
    }
    
    //In-app Purchase
     
    public void InAppPurchase(string paymentMethod, string contentType, string value)
    {
        Dictionary<string, string> paramaterList = new Dictionary<string, string>();
        paramaterList["payment_method"] = paymentMethod;
        paramaterList["content_type"] = contentType;
        paramaterList["value"] = value;
        // Dictionary keys are unique, so each of the three keys appears once. TriggerEvents turns
        // them into three string parameters.
        TriggerEvents("in_app_purchase", paramaterList);
    }

    // Notification
    public void NotificationDismiss(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel)
    {
        // The four notification methods share the same seven keys. Foreground and Receive add
        // message_type as an eighth.
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // These are seven string parameters, sent in the order they are listed here.
            Parameter[] paramaters = {
                new Parameter("message_name", messageName),
                new Parameter("message_time", messageTime),
                new Parameter("message_device_time", messageDeviceTime),
                new Parameter("message_id", messageID),
                new Parameter("topic", topic),
                new Parameter("label", label),
                new Parameter("message_channel", messageChannel)

            };
            FirebaseAnalytics.LogEvent("notification_dismiss", paramaters);
        }
    }
    /// <summary>
    /// This method sends the same keys as NotificationDismiss plus message_type, under
    /// notification_foreground.
    /// </summary>
    public void NotificationForeground(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel,string messageType)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("message_name", messageName),
                new Parameter("message_time", messageTime),
                new Parameter("message_device_time", messageDeviceTime),
                new Parameter("message_id", messageID),
                new Parameter("topic", topic),
                new Parameter("label", label),
                new Parameter("message_channel", messageChannel),
                new Parameter("message_type", messageType)
            };
            FirebaseAnalytics.LogEvent("notification_foreground", paramaters);
        }
    }
    /// <summary>
    /// Same seven keys as NotificationDismiss, under the event name notification_open. There is no
    /// message_type here.
    /// </summary>
    public void NotificationOpen(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("message_name", messageName),
                new Parameter("message_time", messageTime),
                new Parameter("message_device_time", messageDeviceTime),
                new Parameter("message_id", messageID),
                new Parameter("topic", topic),
                new Parameter("label", label),
                new Parameter("message_channel", messageChannel)
            };
            FirebaseAnalytics.LogEvent("notification_open", paramaters);
        }
    }
    /// <summary>
    /// Same eight keys as NotificationForeground, under the event name notification_receive.
    /// </summary>
    public void NotificationReceive(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel, string messageType)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("message_name", messageName),
                new Parameter("message_time", messageTime),
                new Parameter("message_device_time", messageDeviceTime),
                new Parameter("message_id", messageID),
                new Parameter("topic", topic),
                new Parameter("label", label),
                new Parameter("message_channel", messageChannel),
                new Parameter("message_type", messageType)

            };
            FirebaseAnalytics.LogEvent("notification_receive", paramaters);
        }
    }
    //Select Content

    public void SelectContent(string contentID, string contentType, string itemID)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramaterList = new Dictionary<string, string>();
            paramaterList["content_id"] = contentID;
            paramaterList["content_type"] = contentType;
            paramaterList["item_id"] = itemID;
            TriggerEvents("select_content", paramaterList);
        }
    }

    /// <summary>
    /// errorString must not be null, because its Length is read before any other check.
    /// </summary>
    public void DowloadFileError(string content, int code, string errorString)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            string errorStringCutted = errorString;
            // Caps the error text at 85 characters. For example, a 120-character message is sent
            // as its first 85 characters, while a 40-character message is sent unchanged.
            if (errorString.Length > 85)
            {
                errorStringCutted = errorString.Substring(0, 85);
            }
            Parameter[] paramaters = {
                new Parameter("content", content),
                new Parameter("code", code),
                new Parameter("lesion_download_error", errorStringCutted)
            };
            FirebaseAnalytics.LogEvent("DowloadFileError_v4", paramaters);
        }
    }

    /// <summary>
    /// The four account-creation step methods each log one fixed name with no parameters. Nothing
    /// here makes the steps happen in order or only once.
    /// </summary>
    public void CreatAccountStep_1()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("creat_account_step1");
        }
    }

    public void CreatAccountStep_2()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("creat_account_step2");
        }
    }

    public void CreatAccountStep_3()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("creat_account_step3");
        }
    }

    public void CreatAccountStep_4()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("creat_account_step4");
        }
    }

    /// <summary>
    /// This overload takes the account type. The parameterless CompletedRegistration further down
    /// logs a different event name, completed_email_registration, and the compiler chooses between
    /// them by argument count.
    /// </summary>
    public void CompletedRegistration(string type)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The three-argument LogEvent form attaches a single string parameter, here
            // account_type, without building an array.
            FirebaseAnalytics.LogEvent("completed_registration", "account_type", type);
        }
    }

    /// <summary>
    /// step is sent as the string parameter create_account_step under skip_registration.
    /// </summary>
    public void SkipRegistration(string step)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("skip_registration", "create_account_step", step);
        }
    }

    /// <summary>
    /// Logs part_start with a single part_code string parameter.
    /// </summary>
    public void PartStart(string partCode)
    {
        if(UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("part_start", "part_code", partCode);
        }
    }

    /// <summary>
    /// Both values are strings. The dictionary is filled here and turned into parameters by
    /// TriggerEvents.
    /// </summary>
    public void PartLoadDone(string partCode, string timeEndPart)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramaterList = new Dictionary<string, string>();
            paramaterList["part_load_time"] = timeEndPart;
            paramaterList["part_code"] = partCode;
            TriggerEvents("part_load_done", paramaterList);
        }
    }

    public void PartRetry(string partCode)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("part_retry", "part_code", partCode);
        }
    }

    /// <summary>
    /// partScore is turned into text with ToString, so it arrives as a string and not as a number.
    /// ToString uses the current culture, so 7.5 can become "7,5" on a device whose culture uses a
    /// decimal comma.
    /// </summary>
    public void CompletedPart(string partCode, double partScore)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramaterList = new Dictionary<string, string>();
            paramaterList["part_code"] = partCode;
            paramaterList["part_score"] = partScore.ToString();
            TriggerEvents("completed_part", paramaterList);
        }
    }

    /// <summary>
    /// Unlike CompletedPart, lessonScore is passed as a double, so it is sent as a numeric
    /// parameter.
    /// </summary>
    public void CompletedLesson(string lessonCode, double lessonScore)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("lesson_code", lessonCode),
                new Parameter("lesson_score", lessonScore),
            };
            FirebaseAnalytics.LogEvent("completed_lesson", paramaters);
        }
    }

    /// <summary>
    /// Both unit values are sent as string parameters.
    /// </summary>
    public void CompletedUnit(string unitName, string unitCode)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("unit_name", unitName),
                new Parameter("unit_code", unitCode),
            };
            FirebaseAnalytics.LogEvent("completed_unit", paramaters);
        }
    }

    public void CompletedTrialUnit()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("completed_trial_unit");
        }
    }

    /// <summary>
    /// Logs login_success with the method as the single string parameter login_method.
    /// </summary>
    public void LoginSuccess(string loginMethod)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("login_success","login_method",loginMethod);
        }
    }

    /// <summary>
    /// This method checks the gate before handing the two string values to TriggerEvents, which
    /// does not check it.
    /// </summary>
    public void ActivedCode(string firebaseScreen, string vipType)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramaterList = new Dictionary<string, string>();
            paramaterList["firebase_screen"] = firebaseScreen;
            paramaterList["vip_type"] = vipType;
            TriggerEvents("actived_code", paramaterList);
        }
    }

    /// <summary>
    /// Sends the lesson code and sticker name as string parameters under unlock_achievement.
    /// </summary>
    public void UnlockAchievement(string lessonCode, string stickerName)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("lesson_code", lessonCode),
                new Parameter("sticker_name", stickerName),
            };
            FirebaseAnalytics.LogEvent("unlock_achievement", paramaters);
        }
    }

    // Rate tracking
    public void ShowPopUpRate()
    {
        // The two rating events use camel-case names, ShowPopupRate and InappRate, and key
        // starNumber, unlike the snake_case names used elsewhere in this class.
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("ShowPopupRate");
        }
    }
    /// <summary>
    /// starNumber is a string, so the rating is sent as text, for example "5".
    /// </summary>
    public void RateAppStar(string starNumber)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("starNumber", starNumber),
            };
            FirebaseAnalytics.LogEvent("InappRate", paramaters);
        }
    }

    // Liveclass

    public void ListTopicLiveClass()
    {
        // The live-class methods below log fixed names, and only a few of them carry parameters.
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("liveclass_list");
        }
    }
    public void LiveClassVideoStuck()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("liveclass_VideoStuck");
        }
    }

    /// <summary>
    /// Both arguments are ints and are sent as integer parameters. For example, 3 retries and
    /// result 1 become retryTimes=3 and result=1.
    /// </summary>
    public void LiveClassVideoStuckThenRetry(int retryTimes, int result)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("retryTimes", retryTimes),
                new Parameter("result", result),
            };
            FirebaseAnalytics.LogEvent("LiveClass_VideoStuck_ThenRetry", paramaters);
        }
    }

    public void LiveClassVideoDie()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("LiveClassVideoDie");
        }
    }

    /// <summary>
    /// idLive is sent as a string parameter under liveclass_detail.
    /// </summary>
    public void LiveClassDetail(string idLive)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("idLive", idLive),
            };
            FirebaseAnalytics.LogEvent("liveclass_detail", paramaters);
        }
    }
    
    /// <summary>
    /// status is passed as a string, so the event carries whatever text the caller supplies.
    /// </summary>
    public void PlayLiveClass(string status)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("status", status),
            };
            FirebaseAnalytics.LogEvent("liveclass_play", paramaters);
        }
    }

    /// <summary>
    /// score is a string here, unlike the numeric scores in StatisticalShare.
    /// </summary>
    public void UpPointLiveClass(string score)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("score", score),
            };
            FirebaseAnalytics.LogEvent("liveclass_game", paramaters);
        }
    }

    /// <summary>
    /// The gift, popup and banner live-class methods that follow each log one fixed name with no
    /// parameters.
    /// </summary>
    public void TouchGiftLiveClass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("liveclass_gift");
        }
    }

    public void JoinLiveClassFromPopup()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Join_frompopup");
        }
    }

    public void ClosePopupJoinLiveClass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Close_frompopup");
        }
    }

    public void ClickPopupUnlockVIPFromLiveclass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("ClickPopup_FromLiveclass");
        }
    }

    public void ClickBannerUnlockVIPFromLiveclass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Clickbanner_FromLiveclass");
        }
    }

    public void ClickBackLessonFromLiveClass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Clickbacklesson_FromLiveClass");
        }
    }

    public void ClickConfirm_FromPopupErrorsLiveClass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Clickconfirmpreloading_Frompopuperrors");
        }
    }

    /// <summary>
    /// Step 1 has no parameters. Steps 2 and 3 send content_type, currency and value through
    /// TriggerEvents, and step 3 adds payment_method.
    /// </summary>
    public void BeginCheckoutStep_1()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("begin_checkout_step1");
        }
    }

    /// <summary>
    /// value arrives as a string and is sent as a string parameter, not as a number.
    /// </summary>
    public void BeginCheckoutStep_2(string contentType, string currency, string value)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramaterList = new Dictionary<string, string>();
            paramaterList["content_type"] = contentType;
            paramaterList["currency"] = currency;
            paramaterList["value"] = value;
            TriggerEvents("begin_checkout_step2", paramaterList);
        }
    }

    /// <summary>
    /// This has the same three keys as step 2, plus payment_method, giving four keys.
    /// </summary>
    public void BeginCheckoutStep_3(string contentType, string currency, string value, string paymentMethod)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramaterList = new Dictionary<string, string>();
            paramaterList["content_type"] = contentType;
            paramaterList["currency"] = currency;
            paramaterList["value"] = value;
            paramaterList["payment_method"] = paymentMethod;
            TriggerEvents("begin_checkout_step3", paramaterList);
        }
    }

    /// <summary>
    /// GenerateLead and Purchase build the same four keys and differ only in the event name.
    /// </summary>
    public void GenerateLead(string paymentMethod, string contentType, string currency, string value)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramaterList = new Dictionary<string, string>();
            paramaterList["payment_method"] = paymentMethod;
            paramaterList["content_type"] = contentType;
            paramaterList["currency"] = currency;
            paramaterList["value"] = value;
            TriggerEvents("generate_lead", paramaterList);
        }
    }

    /// <summary>
    /// Sends one string parameter, lesson_code, under lesson_report_share.
    /// </summary>
    public void LessonReportShare(string lessonCode)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("lesson_code", lessonCode)
            };
            FirebaseAnalytics.LogEvent("lesson_report_share", paramaters);
        }
    }

    /// <summary>
    /// The three parameters mix types: level_code is a string, lesson_complete an integer and score
    /// a double.
    /// </summary>
    public void StatisticalShare(string levelCode, int lessonComplete, double score)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("level_code", levelCode),
                new Parameter("lesson_complete", lessonComplete),
                new Parameter("score", score),
            };
            FirebaseAnalytics.LogEvent("statistical_share", paramaters);
        }
    }

    /// <summary>
    /// The teacher-connect and unlock-popup methods each log one fixed name with no parameters.
    /// </summary>
    public void TeachersConnect()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("teachers_connect");
        }
    }

    public void UnlockPopupOpen()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("unlock_popup_open");
        }
    }

    public void UnlockPopupClick()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("unlock_popup_click");
        }
    }

    /// <summary>
    /// Purchase uses the same four keys as GenerateLead, with value passed as a string.
    /// </summary>
    public void Purchase(string paymentMethod, string contentType, string currency, string value)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramaterList = new Dictionary<string, string>();
            paramaterList["payment_method"] = paymentMethod;
            paramaterList["content_type"] = contentType;
            paramaterList["currency"] = currency;
            paramaterList["value"] = value;
            TriggerEvents("purchase", paramaterList);
        }
    }

    /// <summary>
    /// Both levels are sent as strings, so no difference between them is worked out here.
    /// </summary>
    public void LevelUp(string currentLevel, string previousLevel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("current_level", currentLevel),
                new Parameter("previous_level", previousLevel),
            };
            FirebaseAnalytics.LogEvent("level_up", paramaters);
        }
    }

    /// <summary>
    /// The screen-view and password methods that follow each log a fixed name with no parameters.
    /// </summary>
    public void HomeScreenView()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("home_screen_view");
        }
    }

    public void ParentScreenView()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("parent_screen_view");
        }
    }

    public void LoginScreenView()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("login_screen_view");
        }
    }

    public void LoginAccountSuccess()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("login_account_success");
        }
    }

    public void ForgetPassword()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("forget_password");
        }
    }
    /// <summary>
    /// The console message is written before the gate, so it appears even when the event itself is
    /// dropped.
    /// </summary>
    public void LoginPhone(string loginByPhoneStep)
    {
        Debug.Log("Tracking LoginPhone: " + loginByPhoneStep);
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("login_phone","login_by_phone_step", loginByPhoneStep);
        }
    }

    /// <summary>
    /// The banner methods attach at most one string parameter, campaign_name or call_to_action.
    /// </summary>
    public void ViewBanner(string campaignName)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("view_banner","campaign_name", campaignName);
        }
    }

    public void BannerSkip()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("banner_skip");
        }
    }

    public void BannerClick(string callToAction)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("banner_click","call_to_action", callToAction);
        }
    }

    /// <summary>
    /// OnboardingView and NewOnboardingView both use the parameter key view_step but log under
    /// different event names.
    /// </summary>
    public void OnboardingView(string step)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("onboarding_view","view_step",step);
        }
    }

    public void NewOnboardingView(string step)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("new_onboarding_view","view_step",step);
        }
    }

    /// <summary>
    /// Sends the same event name as JalnenixTrialAccount, but with a "user_region" parameter. Both
    /// feed the same "trial_account_view" event.
    /// </summary>
    public void TrialAccountView(string user_region)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("trial_account_view","user_region",user_region);
        }
    }


    /// <summary>
    /// The following methods log offline_screen, regis_tha, completed_email_registration,
    /// add_to_cart, skip_iap_onboarding and reset_password with no parameters.
    /// </summary>
    public void ToOfflineScreen()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("offline_screen");
        }
    }

    public void OpenWebviewThai()
    {
        if(UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("regis_tha");
        }
    }

    /// <summary>
    /// This parameterless overload logs completed_email_registration, not the
    /// completed_registration event of the overload that takes a string.
    /// </summary>
    public void CompletedRegistration()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("completed_email_registration");
        }
    }

    public void AddtoCart()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("add_to_cart");
        }
    }
    
    public void SkipIAPOnboarding()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("skip_iap_onboarding");
        }
    }

    public void ResetPassword()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("reset_password");
        }
    }

    public void FB_CompletedRegistration()
    {

    }

    public void FB_Actived()
    {

    }

    public void FB_Lead(string contentType, string currency, string value)
    {

    }

    public void FB_Purchase(string paymentMethod, string contentType, string currency, string value)
    {

    }

    /// <summary>
    /// The two permission events each carry the device ID as the single string parameter deviceid.
    /// </summary>
    public void ISpeak_KK_Permission(string deviceID)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iSpeak_kk_permission", "deviceid", deviceID);
        }
    }

    public void ISpeak_Permission(string deviceID)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iSpeak_permission", "deviceid", deviceID);
        }
    }

    /// <summary>
    /// point is turned into a string with ToString, so it arrives as text. As with other ToString
    /// calls, the decimal separator depends on the current culture.
    /// </summary>
    public void Real_ISpeak_Point(string deviceID, float point)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("deviceid", deviceID),
                new Parameter("point", point.ToString()),
            };
            FirebaseAnalytics.LogEvent("real_iSpeak_point", paramaters);
        }
    }

    /// <summary>
    /// A general-purpose event with at most one string parameter.
    /// </summary>
    public void ISpeak_Tracking(string eventName, string paramater= null, string value = null )
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The parameter is attached only when both paramater and value are non-null. If only
            // one is supplied, the event is still logged, but without any parameter.
            if(paramater != null && value != null)
            {
                Parameter[] paramaters = { new Parameter(paramater, value) };
                FirebaseAnalytics.LogEvent(eventName, paramaters);
            }
            else
            {
                FirebaseAnalytics.LogEvent(eventName);
            }
        }
    }

    /// <summary>
    /// The speech-record events key the user as userid, sent as a string.
    /// </summary>
    public void TotalTimesUseSpeechRecord(string userID)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("total_times_use_speech_record", "userid", userID);
        }
    }

    /// <summary>
    /// step is an int and is sent as an integer parameter next to the string userid.
    /// </summary>
    public void SpeechRecordErrorTimes(string userID, int step)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("userid", userID),
                new Parameter("step", step),
            };
            FirebaseAnalytics.LogEvent("speech_record_error_times", paramaters);
        }
    }

    /// <summary>
    /// Logs record_result_is_null with the user ID as its only parameter.
    /// </summary>
    public void RecordResultIsNull(string userID)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("record_result_is_null", "userid", userID);
        }
    }
    
    //  COD REGISTER
    public void COD(string channel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("cod", "channel", channel);
        }
    }

    //  COD REGISTER
    public void COD_AB(string channel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("cod_AB_Btn", "channel", channel);
        }
    }
    #region REGISTER TRACKING
    /// <summary>
    /// All four values are sent together under CloseRegisterPopup, and the console line is written
    /// before the event is logged.
    /// </summary>
    public void CloseRegisterPopup(string openFromWhich,string ABTest, bool isFocusedOnText, int numOfTry)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The bool is turned into 1 or 0 so it can be sent as an integer parameter. For
            // example, a focused text field gives FocusedOnText=1.
            int focusNum = isFocusedOnText ? 1:0;
            Parameter[] paramaters = {
                new Parameter("FromWhich",openFromWhich),
                new Parameter("ABTest",ABTest),
                new Parameter("FocusedOnText",focusNum),
                new Parameter("numOfTrySubmit", numOfTry)
            };
            Debug.Log("Tracking - CloseRegisterPopup: from " + openFromWhich + ". AB: " + ABTest + ". focus " + focusNum+ ". numOfTry " + numOfTry);
            FirebaseAnalytics.LogEvent("CloseRegisterPopup", paramaters);

        }
    }
    /// <summary>
    /// The two values are sent as FromWhich and ABTest. This console line is written after
    /// LogEvent, unlike in CloseRegisterPopup.
    /// </summary>
    public void OpenRegisterPopup(string openFromWhich, string ABTest)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("FromWhich",openFromWhich),
                new Parameter("ABTest",ABTest),
            };
            FirebaseAnalytics.LogEvent("OpenRegisterPopup", paramaters);
            Debug.Log("Tracking - OpenRegisterPopup: from " + openFromWhich + ". AB: " +   ABTest);
        }
    }

    /// <summary>
    /// Sends only the ABTest string, with no source, under OpenRegisterFlow.
    /// </summary>
    public void OpenRegisterFlow(string ABTest)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("ABTest",ABTest),
            };
            FirebaseAnalytics.LogEvent("OpenRegisterFlow", paramaters);
        }
    }

    /// <summary>
    /// status is an int and is sent as an integer parameter next to the two strings.
    /// </summary>
    public void SendRegisterRequest(string openFromWhich, string ABTest, int status)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("FromWhich",openFromWhich),
                new Parameter("ABTest",ABTest),
                new Parameter("Status",status),
            };
            Debug.Log("Tracking - SendRegisterRequest: from " + openFromWhich + ". AB: " + ABTest + ". status " + status + "");
            FirebaseAnalytics.LogEvent("SendRegisterRequest", paramaters);
        }
    }

    /// <summary>
    /// This logs the same event name that RegisterResultPhaser1 logs, but with FromWhich, ABTest
    /// and Status. So RegisterResult events come with two different parameter shapes.
    /// </summary>
    public void RegisterResult(string openFromWhich, string ABTest, int status)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("FromWhich",openFromWhich),
                new Parameter("ABTest",ABTest),
                new Parameter("Status",status),
            };
            Debug.Log("Tracking - RegisterResult: from " + openFromWhich + ". AB: " + ABTest + ". status " + status + "");
            FirebaseAnalytics.LogEvent("RegisterResult", paramaters);
        }
    }
    /// <summary>
    /// This is private and is called only from TrackingRegisterResultPhaser1. It sends the single
    /// register_source string under the event name RegisterResult.
    /// </summary>
    private void RegisterResultPhaser1(string value)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {new Parameter("register_source",value)};
            FirebaseAnalytics.LogEvent("RegisterResult", paramaters);
        }
    }
    /// <summary>
    /// Holds the registration source between SetSourceRegisterResult and
    /// TrackingRegisterResultPhaser1. It starts as other and goes back to other after each report.
    /// Because the field is public, other code can also assign it directly.
    /// </summary>
    public REGISTER_RESULT_SOURCE sourceRegisterResult = REGISTER_RESULT_SOURCE.other;

    /// <summary>
    /// Each call overwrites the stored source, so the last call made before
    /// TrackingRegisterResultPhaser1 is the one that gets reported.
    /// </summary>
    public void SetSourceRegisterResult(REGISTER_RESULT_SOURCE source)
    {
        Debug.Log("Set Source : " + source);
        sourceRegisterResult = source;
    }
    /// <summary>
    /// Reports the stored source once and then resets it. For example,
    /// SetSourceRegisterResult(Math) followed by this call logs RegisterResult with
    /// register_source="Math" and then math_register_vip_success. A second call right after reports
    /// "other".
    /// </summary>
    public void TrackingRegisterResultPhaser1()
    {
        Debug.Log("Tracking Register Phaser 1");
        // Each case sends the enum member's own name as text. The switch has no default, so any
        // value not listed here logs nothing, but the field is still reset afterwards.
        switch (sourceRegisterResult)
        {
            case REGISTER_RESULT_SOURCE.PopUpClickKhuyenMai:
                Debug.Log("Tracking Phaser 1 from PopUpClickKhuyenMai");
                RegisterResultPhaser1("PopUpClickKhuyenMai");
                break;
            case REGISTER_RESULT_SOURCE.PopupLimit:
                Debug.Log("Tracking Phaser 1 from PopupLimit");
                RegisterResultPhaser1("PopupLimit");
                break;
            case REGISTER_RESULT_SOURCE.Report:
                Debug.Log("Tracking Phaser 1 from Report");
                RegisterResultPhaser1("Report");
                break;
            case REGISTER_RESULT_SOURCE.PopUpFull:
                Debug.Log("Tracking Phaser 1 from PopUpFull");
                RegisterResultPhaser1("PopUpFull");
                break;
            case REGISTER_RESULT_SOURCE.PopUpSticker:
                Debug.Log("Tracking Phaser 1 from PopUpSticker");
                RegisterResultPhaser1("PopUpSticker");
                break;
            case REGISTER_RESULT_SOURCE.HomeScreen:
                Debug.Log("Tracking Phaser 1 from HomeScreen");
                RegisterResultPhaser1("HomeScreen");
                break;
            case REGISTER_RESULT_SOURCE.Liveclass:
                Debug.Log("Tracking Phaser 1 from Liveclass");
                RegisterResultPhaser1("Liveclass");
                break;
            case REGISTER_RESULT_SOURCE.other:
                Debug.Log("Tracking Phaser 1 from other");
                RegisterResultPhaser1("other");
                break;
            case REGISTER_RESULT_SOURCE.Math:
                Debug.Log("Tracking success Math Popup");
                RegisterResultPhaser1("Math");
                // The Math and Story cases also log their success events. Those methods check the
                // gate themselves and print a console line even when the gate is closed.
                TrackingOnClickRegisterSuccessMath();
                break;
            case REGISTER_RESULT_SOURCE.Story:
                Debug.Log("Tracking success Story");
                RegisterResultPhaser1("Story");
                TrackingOnClickRegisterSuccessStory();
                break;
        }
        // The reset happens whatever case ran, so a later registration that never called
        // SetSourceRegisterResult is reported as "other" and not under a stale source.
        sourceRegisterResult = REGISTER_RESULT_SOURCE.other;
    }
    /// <summary>
    /// action and ABTest are both strings. The console line is printed before the event is logged.
    /// </summary>
    public void UserInteractRemindPopup(string action, string ABTest)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("action",action),
                new Parameter("ABTest", ABTest),
            };
            Debug.Log("Tracking - UserInteractRemindPopup: action " + action + ". AB: " + ABTest);
            FirebaseAnalytics.LogEvent("UserInteractRemindPopup", paramaters);
        }
    }
   

    //  COD REGISTER
    public void CODRegister()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("cod_regis");
        }
    }

    //  COD REGISTER
    public void COD_AB_Register()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("cod_regis_AB_Btn");
        }
    }

    //  COD CONFIRM
    public void CODConfirm(string result)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("cod_confirm", "result", result);
        }
    }

    //  COD CONFIRM
    public void CODConfirm_AB_Btn(string result)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("cod_confirm_AB_Btn", "result", result);
        }
    }

    //  IAP
    public void IAP(string channel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iap", "channel", channel);
        }
    }

    //  IAP
    public void IAPRegister()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iap_regis");
        }
    }

    //  IAP Result
    public void IAPResult(string result)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iap_result", "result", result);
        }
    }


    public void IAPFirstView()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iap_first_view");
        }
    }

    /// <summary>
    /// The package is sent under the key package_name, not under the argument's own name.
    /// </summary>
    public void IAPFirstReg(string package)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iap_first_reg", "package_name", package);
        }
    }

    public void IAPFirstRegSuccess()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iap_first_regsuccess");
        }
    }

    // Save Language
    public void SaveLanguage(string chosenLanguage)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("save_language", "language", chosenLanguage);
        }
    }

    /// <summary>
    /// type is an int and is sent as the integer parameter open_type through the three-argument
    /// LogEvent form.
    /// </summary>
    public void JalnenixCallClick(int type)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("jalnenix_call_click", "open_type", type);
        }
    }

    public void JalnenixCallAccept()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("jalnenix_call_accept");
        }
    }

    /// <summary>
    /// timeCancel is a double and is sent as the numeric parameter time_cancel.
    /// </summary>
    public void JalnenixCallEnd(double timeCancel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("jalnenix_call_end", "time_cancel", timeCancel);
        }
    }

    //Sticker
    #region sticker
    public void EnterStickerList()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("EnterStickerList");
        }
    }
    public void EnterStickerDetail(int topicId)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("StickerTopicId", topicId)
            };
            FirebaseAnalytics.LogEvent("EnterStickerDetail", paramaters);
        }
    }

    /// <summary>
    /// The topic ID is sent as an integer, while the duration and destination are sent as strings.
    /// </summary>
    public void ExitStickerDetail(int topicId, string durationMilestone, string gotoWhere)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("StickerTopicId", topicId),
                new Parameter("DurationTime", durationMilestone),
                new Parameter("goto", gotoWhere)

            };
            FirebaseAnalytics.LogEvent("ExitStickerDetail", paramaters);
        }
    }
    public void StickerGotoLession(int stickerId)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("StickerId",stickerId)
            };
            FirebaseAnalytics.LogEvent("StickerGotoLession", paramaters);
        }
    }

    public void CancleChooseSticker(int stickerId)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("StickerId",stickerId)
            };
            FirebaseAnalytics.LogEvent("CancleChooseSticker", paramaters);
        }
    }

    /// <summary>
    /// context is sent under the key UserChoosed, and the event name StickerUnlocked differs from
    /// the method name.
    /// </summary>
    public void UnlockSticker(int stickerId, string context)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("StickerId",stickerId),
                new Parameter("UserChoosed", context)
            };
            FirebaseAnalytics.LogEvent("StickerUnlocked",paramaters);
        }
    }
    #endregion
    #endregion

    #region Fire base cho jalnenix 5 tuoi
    /// <summary>
    /// The category methods below each log one fixed name with no parameters, and the event names
    /// differ from the method names.
    /// </summary>
    public void JalnenixCategoryListDefault()
    {
        if(UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("categories_list");
        }
    }
    public void JalnenixCategoryPlayVideo()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("category_video_play");
        }
    }
    public void JalnenixCategoryVideoList()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("category_video_list");
        }
    }
    public void JalnenixCategoryPlayStory()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("category_story_play");
        }
    }
    public void JalnenixCategoryStoryList()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("category_story_list");
        }
    }
    public void JalnenixCategoryOpenTopicGame()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("category_topic_popup");
        }
    }
    public void JalnenixCategoryPlayGame()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("category_game_play");
        }
    }
    public void JalnenixCategoryTopicList()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("category_topic_alllist");
        }
    }
   
    /// <summary>
    /// Behaves like SendTrackingEvent: the caller supplies the event name, and it is logged only
    /// when the gate is open.
    /// </summary>
    public void LogEvent(string eventName)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent(eventName);
        }
    }
    #endregion

    #region fire base
    /// <summary>
    /// Sends age and phone as two string parameters under age_register, using an array built
    /// inline.
    /// </summary>
    public void JalnenixAgeRegister(string age, string phone)
    {
        if(UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("age_register",new Parameter[] { new Parameter("age",age),
                new Parameter("phone", phone)
            });
        }
    }

    /// <summary>
    /// Logs trial_account_view with no parameters.
    /// </summary>
    public void JalnenixTrialAccount()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("trial_account_view");
        }
    }
    /// <summary>
    /// phone is sent as the string parameter phone under create_account_offline.
    /// </summary>
    public void JalnenixAccountOffline(string phone)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("create_account_offline", "phone", phone);
        }
    }
    #endregion

    #region LocalNotification
    /// <summary>
    /// The caller supplies the event name. The console line is written inside the gate, so it
    /// appears only when the event is actually logged.
    /// </summary>
    public void TrackingLocalNotification(string eventLogName)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {

            Debug.Log("Firebase Tracking event name: " + eventLogName);
            FirebaseAnalytics.LogEvent(eventLogName);
        }
    }

    #endregion

    #region Popup Extend server tracking
    /// <summary>
    /// Turns a string dictionary into Firebase parameters. It does not check the availability gate,
    /// so callers that need the gate check it before calling. A null or empty dictionary falls
    /// through to a plain event with no parameters.
    /// </summary>
    public void TriggerEvents(string eventName, Dictionary<string, string> paramaterList)
    {
        if (paramaterList != null && paramaterList.Count > 0)
        {
            // The array is sized to Count, and i moves one slot per pair, so every entry fills
            // exactly one slot. For example, {"content_id":"a","content_type":"b"} gives two
            // string parameters in the dictionary's enumeration order.
            Parameter[] paramaters = new Parameter[paramaterList.Count];
            int i = 0;
            foreach (KeyValuePair<string, string> pair in paramaterList)
            {
                paramaters[i] = new Parameter(pair.Key, pair.Value);
                i++;
            }
            Debug.Log("Tracker log: -------------------- Send Firebase Tracking: " + eventName + ". " + paramaterList);
            FirebaseAnalytics.LogEvent(eventName, paramaters);
        }
        else
        {
            Debug.Log("Tracker log: -------------------- Send Firebase Tracking: " + eventName);
            FirebaseAnalytics.LogEvent(eventName);
        }

    }
    #endregion
    /// <summary>
    /// The three game-result methods send the game ID under the key id, plus type_game and one
    /// measured value, all as strings.
    /// </summary>
    public void TrackingTimeCompleteGame(string gameId, string time, string typeGame)
    {
        if(UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("id",gameId),
                new Parameter("type_game",typeGame),
                new Parameter("time",time)
            };

            Debug.Log("Tracking : " + typeGame + " ---time: " + time +" ---gameID: " + gameId );

            FirebaseAnalytics.LogEvent("time_complete_game", paramaters);
        }
    }
    public void TrackingScoreCompleteGame(string gameId, string score, string typeGame)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("id",gameId),
                new Parameter("type_game",typeGame),
                new Parameter("score",score)
            };
            Debug.Log("Tracking : " + typeGame + " ---score: " + score + " ---gameID: " + gameId);
            FirebaseAnalytics.LogEvent("score_complete_game", paramaters);
        }
    }
    /// <summary>
    /// rate is a string here and is sent as text under rate_timeout_game.
    /// </summary>
    public void TrackingTimeOutGame(string gameId, string typeGame, string rate)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
                new Parameter("id",gameId),
                new Parameter("type_game",typeGame),
                new Parameter("rate", rate)
            };
            Debug.Log("Tracking timeout: " + typeGame + " ---gameID: " + gameId);
            FirebaseAnalytics.LogEvent("rate_timeout_game", paramaters);
        }
    }
    /// <summary>
    /// The four replay methods build the same two keys, type_game and id, and differ only in event
    /// name: game or music, car or category.
    /// </summary>
    public void TrackingGameReplayInCar(string gameId, string typeGame)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
               new Parameter("type_game",typeGame),
               new Parameter("id",gameId)

            };
            Debug.Log("Tracking replay: " + typeGame + "--Replayid: " + gameId);
            FirebaseAnalytics.LogEvent("top_game_replay_car", paramaters);
        }
    }
    public void TrackingMusicReplayInCar(string id, string typeGame)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
               new Parameter("type_game",typeGame),
               new Parameter("id",id)

            };
            Debug.Log("Tracking music: " + typeGame + "--Musicid: " + id);
            FirebaseAnalytics.LogEvent("top_music_replay_car", paramaters);
        }
    }
    public void TrackingGameReplayInCategory(string gameId, string typeGame)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
               new Parameter("type_game",typeGame),
               new Parameter("id",gameId)

            };
            Debug.Log("Tracking replay category: " + typeGame + "--Replayid: " + gameId);
            FirebaseAnalytics.LogEvent("top_game_replay_category", paramaters);
        }
    }
    public void TrackingMusicReplayInCategory(string id, string typeGame)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
               new Parameter("type_game",typeGame),
               new Parameter("id",id)

            };
            Debug.Log("Tracking music: " + typeGame + "--Musicid: " + id);
            FirebaseAnalytics.LogEvent("top_music_replay_category", paramaters);
        }
    }

    #region Tracking Unvip
    /// <summary>
    /// This is a double gate. Define.isUserVip must return false, and SendTrackingEvent then
    /// applies the auth gate, so a VIP user's event is never logged. The console line is printed
    /// before the auth check.
    /// </summary>
    public void TrackingUnvipOpenHome()
    {
        if (!Define.isUserVip())
        {
            Debug.Log("Unvip tracking home");
            SendTrackingEvent("home_screen_view_unvip");
        }
    }
    /// <summary>
    /// Uses the same VIP-then-auth gate as TrackingUnvipOpenHome, with the event name
    /// PopupLimit_showup.
    /// </summary>
    public void TrackingShowUpPopupLimit()
    {
        if (!Define.isUserVip())
        {
            Debug.Log("Unvip tracking limit");
            SendTrackingEvent("PopupLimit_showup");
        }
    }
    public void TrackingShowUpPopupFull()
    {
        if (!Define.isUserVip())
        {
            Debug.Log("Unvip tracking full");
            SendTrackingEvent("PopUpFull_showup");
        }
    }
    public void TrackingShowUpPopUpSticker()
    {
        if (!Define.isUserVip())
        {
            Debug.Log("Unvip tracking sticker");
            SendTrackingEvent("PopUpSticker_showup");
        }
    }
    public void TrackingUnVipOpenAccountView()
    {
        if (!Define.isUserVip())
        {
            Debug.Log("Unvip tracking account");
            SendTrackingEvent("account_view_unvip");
        }
    }
    public void TrackingUnVipOpenReport()
    {
        if (!Define.isUserVip())
        {
            Debug.Log("Unvip tracking report");
            SendTrackingEvent("report_view_unvip");
        }
    }
    /// <summary>
    /// This method and TrackingGoMGM skip the VIP check and rely only on the auth gate inside
    /// SendTrackingEvent.
    /// </summary>
    public void TrackingOpenAccountDetails()
    {
        Debug.Log("Tracking go account details");
        SendTrackingEvent("account");
    }
    public void TrackingGoMGM()
    {
        Debug.Log("Tracking go MGM");
        SendTrackingEvent("mgm_go_to_ldp_from_button_account");
    }

    #endregion

    #region Tracking fomr v2
    /// <summary>
    /// The form v2 methods send a fixed name through SendTrackingEvent and then print a console
    /// line. The line is printed even when the gate drops the event.
    /// </summary>
    public void TrackingFormV2Step1ShowUp()
    {
        SendTrackingEvent("Formv2_step1_showup");
        Debug.Log("Tracking Formv2_step1_showup");
    }
    public void TrackingFormV2Step1ClickPH()
    {
        SendTrackingEvent("Formv2_step1_clickPH");
        Debug.Log("Tracking Formv2_step1_clickPH");
    }
    public void TrackingFormV2Step1ClickTE()
    {
        SendTrackingEvent("Formv2_step1_clickTE");
        Debug.Log("Tracking Formv2_step1_clickTE");
    }
    public void TrackingFormV2Step1Close()
    {
        SendTrackingEvent("Formv2_step1_close");
        Debug.Log("Tracking Formv2_step1_close");
    }
    public void TrackingFormV2Step2ShowUp()
    {
        SendTrackingEvent("Formv2_step2_showup");
        Debug.Log("Tracking Formv2_step2_showup");
    }
    public void TrackingFormV2Step2Close()
    {
        SendTrackingEvent("Formv2_step2_close");
        Debug.Log("Tracking Formv2_step2_close");
    }
    public void TrackingFormV2Step2Verify()
    {
        SendTrackingEvent("Formv2_step2_ph_verify");
        Debug.Log("Tracking Formv2_step2_ph_verify");
    }
    public void TrackingFormV2Step2NonVerify()
    {
        SendTrackingEvent("Formv2_step2_ph_nonverify");
        Debug.Log("Tracking Formv2_step2_ph_nonverify");
    }

    #endregion

    #region Add tracking from server
    /// <summary>
    /// Sends the dictionary to Firebase through TriggerEvents without the auth gate. The matching
    /// Jalnenix method sends the same data to the server instead.
    /// </summary>
    public void TriggerTimeDownloadPartFirebase(Dictionary<string, string> paramaterList)
    {
        TriggerEvents("time_download_part", paramaterList);
    }

    /// <summary>
    /// This changes the caller's dictionary with Add. That throws ArgumentException if
    /// trigger_event, time_start or time_end is already present, and throws NullReferenceException
    /// if paramaterList is null. If the same dictionary goes to the Firebase method as well, call
    /// the Firebase method first, or its event will carry these three extra keys.
    /// </summary>
    public void TriggerTimeDownloadPartJalnenix(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
    {
        paramaterList.Add("trigger_event", "time_download_part");
        paramaterList.Add("time_start", timeStart);
        paramaterList.Add("time_end", timeEnd);
        DataManager.Instance.TrackingForJalnenixServer(paramaterList);
    }

    /// <summary>
    /// Like TriggerTimeDownloadPartFirebase, but it logs time_only_download_part, also without the
    /// auth gate.
    /// </summary>
    public void TriggerTimeOnlyDownloadPartFirebase(Dictionary<string, string> paramaterList)
    {
        TriggerEvents("time_only_download_part", paramaterList);
    }

    /// <summary>
    /// Same pattern as TriggerTimeDownloadPartJalnenix: it adds three keys to the caller's
    /// dictionary before forwarding it to the server, so those keys must not already exist.
    /// </summary>
    public void TriggerTimeOnlyDownloadPartJalnenix(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
    {
        paramaterList.Add("trigger_event", "time_only_download_part");
        paramaterList.Add("time_start", timeStart);
        paramaterList.Add("time_end", timeEnd);
        DataManager.Instance.TrackingForJalnenixServer(paramaterList);
    }

    /// <summary>
    /// Firebase is sent the dictionary before trigger_event is added, so the Firebase event gets
    /// only the caller's keys. For example, {"part":"A"} gives one Firebase parameter, and the
    /// server receives two keys. Passing the same dictionary in a second time makes Add throw,
    /// because trigger_event is already there.
    /// </summary>
    public void TriggerCancelDownloadPart(Dictionary<string, string> paramaterList)
    {
        TriggerEvents("CancelDownloadPart", paramaterList);
        paramaterList.Add("trigger_event", "CancelDownloadPart");
        DataManager.Instance.TrackingForJalnenixServer(paramaterList);
    }

    /// <summary>
    /// Same order as TriggerCancelDownloadPart: the Firebase event first, then trigger_event is
    /// added to the caller's dictionary for the server.
    /// </summary>
    public void TriggerCancelDownloadPartWhileLoading(Dictionary<string, string> paramaterList)
    {
        TriggerEvents("CancelDownloadPartWhileLoading", paramaterList);
        paramaterList.Add("trigger_event", "CancelDownloadPartWhileLoading");
        DataManager.Instance.TrackingForJalnenixServer(paramaterList);
    }

    /// <summary>
    /// This uses the same send-then-add order as the other server-forwarding methods and has the
    /// same duplicate-key rule.
    /// </summary>
    public void TriggerTimeDownloadMarketGames(Dictionary<string, string> paramaterList)
    {
        TriggerEvents("time_download_market_games", paramaterList);
        paramaterList.Add("trigger_event", "time_download_market_games");
        DataManager.Instance.TrackingForJalnenixServer(paramaterList);
    }
    /// <summary>
    /// Same pattern again: Firebase gets part_start_New_Download with the original keys, and the
    /// server gets trigger_event as well.
    /// </summary>
    public void TriggerPartStartNewDownload(Dictionary<string, string> paramaterList)
    {
        TriggerEvents("part_start_New_Download", paramaterList);
        paramaterList.Add("trigger_event", "part_start_New_Download");
        DataManager.Instance.TrackingForJalnenixServer(paramaterList);
    }

    /// <summary>
    /// Firebase gets part_LoadDone_New_Downloaded with the caller's keys, and the server gets those
    /// keys plus trigger_event.
    /// </summary>
    public void TriggerPartLoadDoneNewDownloaded(Dictionary<string, string> paramaterList)
    {
        TriggerEvents("part_LoadDone_New_Downloaded", paramaterList);
        paramaterList.Add("trigger_event", "part_LoadDone_New_Downloaded");
        DataManager.Instance.TrackingForJalnenixServer(paramaterList);
    }
    /// <summary>
    /// Same pattern, with the event name part_start_Downloaded.
    /// </summary>
    public void TriggerPartStartDownloaded(Dictionary<string, string> paramaterList)
    {
        TriggerEvents("part_start_Downloaded", paramaterList);
        paramaterList.Add("trigger_event", "part_start_Downloaded");
        DataManager.Instance.TrackingForJalnenixServer(paramaterList);
    }

    public void TrackingFinish_Part1L1()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {

        }
    }

    public void TrackingFinish_Part2L1()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {

        }
    }

    public void TrackingFinish_Part3L1()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {

        }
    }

    public void TrackingFinishGame_Part1L1()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {

        }
    }

    public void TrackingFinishGame_Part2L1()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {

        }
    }

    /// <summary>
    /// The event is gated, but the console line after it is printed every time the method is
    /// called.
    /// </summary>
    public void TrackingCategoryGoLearnHome()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("category_go_to_learn");
        }
        Debug.Log("Tracking click learn: ");
    }

    #endregion

    #region story
    /// <summary>
    /// The three story-finish methods check the gate themselves and pass a one-key dictionary,
    /// id_story, to the ungated TriggerEvents.
    /// </summary>
    public void TrackingFinishAudioCategory(string _idStory)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramater = new Dictionary<string, string>();
            paramater["id_story"] = _idStory;
            TriggerEvents("story_audio_finish", paramater);
        }
    }

    public void TrackingFinishISpeakCategory(string _idStory)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramater = new Dictionary<string, string>();
            paramater["id_story"] = _idStory;
            TriggerEvents("story_ispeak_finish", paramater);
        }
    }

    public void TrackingFinishStoryAllCategory(string _idStory)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Dictionary<string, string> paramater = new Dictionary<string, string>();
            paramater["id_story"] = _idStory;
            TriggerEvents("story_all_finish", paramater);
        }
    }

    /// <summary>
    /// This is also called from the Story case of TrackingRegisterResultPhaser1, so a registration
    /// from a story logs both RegisterResult and this event.
    /// </summary>
    public void TrackingOnClickRegisterSuccessStory()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("story_register_vip_success");
        }
        Debug.Log("Tracking register vip success story: ");
    }

    /// <summary>
    /// The story click methods log a fixed name when the gate is open, then print a console line
    /// whether or not it was open.
    /// </summary>
    public void TrackingOnClickStory()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("story_lesson_click");
        }
        Debug.Log("Tracking click story: ");
    }

    public void TrackingOnClickViewDetail()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("story_viewdetail_click");
        }
        Debug.Log("Tracking click view detail: ");
    }

    /// <summary>
    /// This logs story_audio_click when the gate is open, and the console line runs whether or not
    /// it was.
    /// </summary>
    public void TrackingOnClickAudio()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("story_audio_click");
        }
        Debug.Log("Tracking click view detail: ");
    }

    /// <summary>
    /// This logs story_ispeak_click when the gate is open, and the console line runs whether or not
    /// it was.
    /// </summary>
    public void TrackingOnClickISpeak()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("story_ispeak_click");
        }
        Debug.Log("Tracking click view detail: ");
    }
    #endregion

    /// <summary>
    /// The two Form3 methods log Form3_showup and Form3_finish with no parameters.
    /// </summary>
    public void TrackingMHBLForm3Showup()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Form3_showup");
        }
    }

    public void TrackingMHBLForm3Success()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Form3_finish");
        }
    }

    #region TRACK MATH
    /// <summary>
    /// The user type is worked out before the gate so the console line can print it either way.
    /// true gives "vip" and false gives "free".
    /// </summary>
    public void TrackingOnClickIconMath(bool _isUserVip)
    {
        string type = _isUserVip ? "vip" : "free";
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] paramaters = {
               new Parameter("type_user",type)
            };
            FirebaseAnalytics.LogEvent("math_icon_click", paramaters);
        }
        Debug.Log("Tracking icon marth click: " + type);
    }
    /// <summary>
    /// The math click methods log a fixed name when the gate is open and print a console line every
    /// time.
    /// </summary>
    public void TrackingOnClickLessonMath()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("math_lesson_click");
        }
        Debug.Log("Tracking lesson click: ");
    }
    public void TrackingOnClickGameMath()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("math_game_click");
        }
        Debug.Log("Tracking math click: ");
    }
    public void TrackingOnClickRegisterVipMath()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("math_register_vip_buttonClick");
        }
        Debug.Log("Tracking register vip math: ");
    }
    /// <summary>
    /// This is also called from the Math case of TrackingRegisterResultPhaser1, so a registration
    /// from the math popup produces both RegisterResult and this event.
    /// </summary>
    public void TrackingOnClickRegisterSuccessMath()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("math_register_vip_success");
        }
        Debug.Log("Tracking register vip success math: ");
    }
    #endregion
}
