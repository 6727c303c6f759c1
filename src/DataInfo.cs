/// <summary>
/// Holds shared string constants as public static fields: default profile, lesson and level ids, a
/// token value, the key names other code uses to store and look up values, two scene names, and
/// YES/NO text values. None of the fields is const or readonly, so any code can reassign one at
/// runtime, and every later reader sees the new value.
/// </summary>
public class DataInfo
{
    public static string PROFILE_ID = "122446";
    public static string TOKEN = "<TOKEN>";
    public static string LESSON_ID = "95";
    public static string LEVEL_ID = "24";
    public static string KEY_USER_ID = "edupiakidNewUserID";
    public static string KEY_PROFILE_ID = "profileid";
	public static string KEY_TOKEN = "token";
	public static string KEY_IS_LOGGED = "isLogged";
	public static string KEY_SET_LANGUAGE_DONE = "setCurrentLanguage";
	public static string KEY_COMPLETED_LIVECLASS_ID = "completedLiveClassID";
    /// <summary>
    /// YES and NO are text, not booleans, so any check against them is an exact, case-sensitive
    /// string comparison.
    /// </summary>
    public static string YES = "YES";
    public static string NO = "NO";
    /// <summary>
    /// These two values end in an underscore, unlike the complete keys around them, and
    /// SHOW_CATEGORY_NEXT_LESSON below starts with one, so their text only fits as part of a longer
    /// key.
    /// </summary>
    public static string SHOW_REPORT_CAR = "SHOW_REPORT_CAR_LESSION_";
    public static string KEY_SHOW_LIMIT_LESSION = "SHOW_LIMIT_LESSION_";
    public static string SHOW_ANIM_BOX_NEW_HOME = "SHOW_ANIM_BOX_NEW_HOME";
    public static string SHOW_LOCK_REPORT_L1 = "SHOW_LOCK_REPORT_L1";
    public static string DATA_INFO_NOTIFICATION = "DATA_INFO_NOTIFICATION";
    public static string DATA_INFO_NOTIFICATION_SENT = "DATA_INFO_NOTIFICATION_SENT";
    public static string SHOW_CATEGORY_NEXT_LESSON = "_SHOWCATEGORY_NEXT_LESSON";
    /// <summary>
    /// The SCENE_ fields hold scene names rather than storage keys.
    /// </summary>
    public static string SCENE_SPLASH = "SplashScene";
    public static string SCENE_FIRST_SCENE = "FirstScene";
    public static string NAME_MHBL = "NAME_MHBL";
    public static string PHONE_MHBL = "PHONE_MHBL";
    public static string ADDRESS_MHBL = "ADDRESS_MHBL";
    public static string YEAR_OF_USER = "YEAR_OF_USER";
    public static string AGE_TYPE = "AGE_TYPE";
    public static string ID_LEVEL_MATH = "ID_LEVEL_MATH";
    public static string LEVEL_MATH = "LEVEL_MATH";
    /// <summary>
    /// These two hold short values, "2" and "3", rather than key names; the digit in each field
    /// name does not match its value.
    /// </summary>
    public static string AGE_TYPE_LARGE_7 = "2";
    public static string AGE_TYPE_SMALL_3 = "3";
    public static string REGISTER_FORM_V1_SUCCESS = "REGISTER_FORM_V1_SUCCESS";
    public static string RESET_US_1 = "RESET_US_1";
    public static string RESET_US_2 = "RESET_US_2";
    public static string RESET_US_3 = "RESET_US_3";
    public static string RESET_US_4 = "RESET_US_4";
    public static string RESET_US_5 = "RESET_US_5";
    public static string RESET_US_6 = "RESET_US_6";
    public static string RESET_US_7 = "RESET_US_7";
    public static string RESET_US_7_1 = "RESET_US_7_1";

    /// <summary>
    /// These two values differ from their field names, so the stored key text is not the same as
    /// the field name.
    /// </summary>
    public static string KEY_MATH_UNLOCK_LESSON_START = "TIME_START_UNLOCK";
    public static string KEY_MATH_UNLOCK_LESSON_END = "TIME_END_UNLOCK";
    public static string KEY_TOTAL_UNLOCK_DAY_MATH = "KEY_TOTAL_UNLOCK_DAY_MATH";
    public static string KEY_MONDAY_MATH = "KEY_MONDAY_MATH";
	public static string KEY_ID_LEVEL_START_WEEK_MATH = "KEY_ID_LEVEL_START_WEEK_MATH";
	public static string KEY_TIME_UNLOCK_PART_MATH = "KEY_TIME_UNLOCK_PART_MATH";
	public static string KEY_HAS_SET_MAX_PART_MATH = "KEY_HAS_SET_MAX_PART_MATH";
	public static string KEY_LENGTH_PART_FREE_USER_MATH = "KEY_LENGTH_PART_FREE_USER_MATH";

    public static string KEY_TIME_LOGIN_CATEGORY = "KEY_TIME_LOGIN_CATEGORY";
    public static string KEY_HAS_SET_COUNT_GAME_CATEGORY = "KEY_HAS_SET_COUNT_GAME_CATEGORY";
    public static string KEY_LENGTH_GAME_CATEGORY = "KEY_LENGTH_GAME_CATEGORY";
    public static string KEY_HAS_LEARNED_A_DAY = "KEY_HAS_LEARNED_A_DAY";
    /// <summary>
    /// Both values contain "HAS_", which the field names leave out.
    /// </summary>
    public static string KEY_SHOW_GIFT_DAILY = "KEY_HAS_SHOW_GIFT_DAILY";
    public static string KEY_SHOW_GIFT_LEARN = "KEY_HAS_SHOW_GIFT_LEARN";

}
