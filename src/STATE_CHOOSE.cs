/// <summary>
/// Three constants; CORRECT is zero and so the default, and NONE is last.
/// </summary>
public enum STATE_CHOOSE 
{
    CORRECT,
    WRONG,
    NONE,
}
