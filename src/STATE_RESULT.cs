/// <summary>
/// State of after choose 
/// </summary>
public enum STATE_RESULT
{
    CORRECT,
    WRONG,
    START_MOVE,
    NONE,
}
