/// <summary>
/// Two constants; TRUE is zero, so the default value is TRUE.
/// </summary>
public enum REMOTE_CONFIG_REGISTER_MHBL_FORM2
{
    TRUE,
    FALSE,
}
