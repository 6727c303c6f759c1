/// <summary>
/// Screen that started a registration.
/// </summary>
public enum REGISTER_RESULT_SOURCE
{
    PopUpClickKhuyenMai,
    PopupLimit,
    Report,
    PopUpFull,
    PopUpSticker,
    HomeScreen,
    Liveclass,
    Math,
    Story,
    other,
}
