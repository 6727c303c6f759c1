/// <summary>
/// Two constants; TRUE is zero, so the default value is TRUE.
/// </summary>
public enum REMOTE_CONFIG_LOCK_REPORT_VERSION_2 
{
    TRUE,
    FALSE,
}
