/*
 * Defines switch-like enums for remote config, A/B UI options and lesson types. Most have only
 * TRUE and FALSE, and some add a third NONE value. TRUE is the first member in each of the
 * TRUE/FALSE enums, so it holds 0 and an unset field of those types reads as TRUE, not FALSE.
 */
namespace ENGLISH_JALNENIX
{
    /// <summary>
    /// UI_DEFAULT is 0, so it is the value of an unset field. NONE comes last with value 4.
    /// </summary>
    public enum AB_TESTING_OPTIMIZE_IAP
    {
        UI_DEFAULT,
        UI_OPTION_1,
        UI_OPTION_2,
        UI_OPTION_3,
        NONE,
    }

    public enum REMOTE_CONFIG_ANDROID_REJECT
    {
        TRUE,
        FALSE,
        NONE,
    }

    public enum REMOTE_CONFIG_BOX
    {
        TRUE,
        FALSE,
        NONE,
    }

    /// <summary>
    /// From here through REMOTE_CONFIG_REGISTER_MHBL_FORM3 there is no NONE member, so "not yet
    /// known" cannot be stored apart from TRUE or FALSE.
    /// </summary>
    public enum REMOTE_CONFIG_LOCK_REPORT
    {
        TRUE,
        FALSE,
    }

    public enum REMOTE_CONFIG_LOCK_REPORT_VERSION_2
    {
        TRUE,
        FALSE,
    }

    public enum REMOTE_CONFIG_MGM_ACCOUNT
    {
        TRUE,
        FALSE,
    }

    public enum REMOTE_CONFIG_MHBL
    {
        TRUE,
        FALSE,
    }

    public enum REMOTE_CONFIG_POPUPLIMIT
    {
        TRUE,
        FALSE,
    }

    public enum REMOTE_CONFIG_POPUP_FULL
    {
        TRUE,
        FALSE,
    }

    public enum REMOTE_CONFIG_POPUP_STICKER
    {
        TRUE,
        FALSE,
    }

    public enum REMOTE_CONFIG_REGISTER_MHBL_FORM2
    {
        TRUE,
        FALSE,
    }

    public enum REMOTE_CONFIG_REGISTER_MHBL_FORM3
    {
        TRUE,
        FALSE,
    }

    /// <summary>
    /// All six REMOTE_PART enums share one layout, so TRUE, FALSE and NONE map to 0, 1 and 2 in
    /// each of them.
    /// </summary>
    public enum REMOTE_PART_1_L1_OVER_7
    {
        TRUE,
        FALSE,
        NONE,
    }

    public enum REMOTE_PART_1_L1_UNDER_3
    {
        TRUE,
        FALSE,
        NONE,
    }

    public enum REMOTE_PART_2_L1_OVER_7
    {
        TRUE,
        FALSE,
        NONE,
    }

    public enum REMOTE_PART_2_L1_UNDER_3
    {
        TRUE,
        FALSE,
        NONE,
    }

    public enum REMOTE_PART_3_L1_OVER_7
    {
        TRUE,
        FALSE,
        NONE,
    }

    public enum REMOTE_PART_3_L1_UNDER_3
    {
        TRUE,
        FALSE,
        NONE,
    }

    /// <summary>
    /// NONE is 2 and follows the two real lesson kinds.
    /// </summary>
    public enum TYPE_LESSION
    {
        CAR,
        ACTIVITIES,
        NONE,
    }
}
