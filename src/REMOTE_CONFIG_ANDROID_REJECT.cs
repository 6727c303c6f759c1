/// <summary>
/// Three-way flag; TRUE is zero and so the default, followed by FALSE and NONE.
/// </summary>
public enum REMOTE_CONFIG_ANDROID_REJECT
{
    TRUE,
    FALSE,
    NONE,
}
