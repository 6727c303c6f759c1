/// <summary>
/// Three constants; COMPLETE_TRIAL is zero and the default, and NONE is last.
/// </summary>
public enum STATE_USER_FREE 
{
    COMPLETE_TRIAL,
    ANOTHER,
    NONE,
}
