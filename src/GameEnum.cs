/// <summary>
/// Global enums for game modes, platforms, decoration groups, tabs, list views and popups. Several
/// of them fix their starting numbers explicitly.
/// </summary>
public enum TYPE_SPEAK_VOICE_START
{
    IS_SPEAK_VOICE,
    NOT_SPEAK_VOICE,
    NONE
}

/// <summary>
/// Values start at 1, so G_PLATFORM_KARAOKE is 16 and 0 matches no member.
/// </summary>
public enum eGamePlatform
{
    G_PLATFORM_1 = 1,
    G_PLATFORM_2,
    G_PLATFORM_DRAG,
    G_PLATFORM_4,
    G_PLATFORM_5,
    G_PLATFORM_DRAW_CHAR,
    G_PLATFORM_VIDEO_GAME,
    G_PLATFORM_ISPEAK,
    G_PLATFORM_GAME7,
    G_PLATFORM_DRAG_2,
    G_PLATFORM_ISPEAK_2,
    G_PLATFORM_READING,
    G_PLATFORM_2_NEW,
    G_PLATFORM_FLAT_CARD,
    G_PLATFORM_PRESENT,
	G_PLATFORM_KARAOKE,

	/// <summary>
	/// Jumps to 100, so the next two members are 101 and 102.
	/// </summary>
	G_PLATFORM_EXTRA_RACING = 100,
	G_PLATFORM_STORY_LVL3 ,
	G_PLATFORM_EXTRA_TRACING,

    /// <summary>
    /// Restarts at 200, so G_PLATFORM_LVL4_CARHITLETTER is 201.
    /// </summary>
    G_PLATFORM_LVL4_G1 = 200,
    G_PLATFORM_LVL4_CARHITLETTER,
}

public enum eDecoGroup
{
	/// <summary>
	/// Starts at 1, so E_DECO_GROUP_5 is 5 and 0 is unnamed.
	/// </summary>
	E_DECO_GROUP_1 = 1,
	E_DECO_GROUP_2,
	E_DECO_GROUP_3,
	E_DECO_GROUP_4,
	E_DECO_GROUP_5,
}


public enum TYPE_STORY
{
	AUDIO,
	ISPEAK,
	NONE,
}


public enum TYPE_TAB_CATEGORY
{
    STORY,
    GAME,
    VIDEO,
	NONE,
}

public enum eListViewStatus
{
	SHOW,
	HIDE,
	MOVING
}

public enum TYPE_SLOT
{
	NORMAL,
	MUD
}

public enum TYPE_REPEAT
{
	ONE_TIMES,
	REPEAT,
}

public enum eLiveClassPageAction
{
	ACTION_NEXT,
	ACTION_PREVIOUS
}

public enum eStickerLimitPopupType
{
	E_Daily,
	E_Weekly
}
