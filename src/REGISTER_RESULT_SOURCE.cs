/// <summary>
/// Screen that started a registration.
/// Each member is sent as a string equal to its own name by
/// UsingFirebaseAnalytic.TrackingRegisterResultPhaser1. Renaming a member does not change what is
/// sent, but the case label string must be kept in step with the enum.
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
