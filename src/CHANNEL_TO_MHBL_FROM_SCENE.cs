/// <summary>
/// Five constants; the zero default is MATH, with NONE last.
/// </summary>
public enum CHANNEL_TO_MHBL_FROM_SCENE
{
    MATH,
    LIVECLASS,
    CATEGORY,
    STICKER,
    NONE,
}
