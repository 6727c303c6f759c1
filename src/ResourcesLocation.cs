/// <summary>
/// Resource folder names and image, icon and sound asset names as static strings. bgFolder,
/// btnFolder, carFolder and music_bg are built from rootFolder when the class is first initialized,
/// giving for example "midAutumnEvent/BG". Changing rootFolder later does not update them. The
/// remaining entries are bare names with no folder prefix.
/// </summary>
public class ResourcesLocation
{
    public static string rootFolder = "midAutumnEvent";
    public static string bgFolder = $"{rootFolder}/{"BG"}";
    public static string btnFolder = $"{rootFolder}/{"button"}";
    public static string carFolder = $"{rootFolder}/{"car"}";

    //PATH IMAGE
    public static string bg_Home_long = "Home_BG_long";
    public static string bg_Lesson = "BG_Lesson_Loading";
    public static string bg_Sticker = "BG_Stiker";
    public static string bg_Get_Sticker = "BG_get_Stiker";
    public static string bg_Liveclass_List = "BG_Live_Class_1";
    public static string bg_Liveclass_Detail = "11";

    public static string car_size_3 = "car_3";
    public static string car_size_4 = "car_4";
    public static string car_size_5 = "car_5";
    public static string car_activity = "kiosk_body";

    public static string icon_infomation_normal = "3";
    public static string icon_infomation_vip = "3_vip";
    public static string icon_sticker = "box sticker home";
    public static string icon_report = "1";
    public static string icon_level = "2";

    public static string icon_liveclass_btn_back = "button back";
    //PATH SOUND
    public static string music_bg = $"{rootFolder}/{"theme_bg_music"}";
}
