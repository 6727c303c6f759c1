/// <summary>
/// Nine constants; the zero default is PopUpClickButtonKhuyenMai, with NONE last.
/// </summary>
public enum CHANNEL_INFO_PARENT
{
    PopUpClickButtonKhuyenMai,
    ClickPopUpSticker,
    LiveClass,
    Notify,
    ClickReport,
    ClickPopUpFull,
    Math,
    Story,
    NONE,
}
