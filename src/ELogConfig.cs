/// <summary>
/// Two constants; LOG_ON is zero and so is the default value.
/// </summary>
public enum ElogConfig
{
    LOG_ON,
    LOG_OFF,
}
