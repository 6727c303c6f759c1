/// <summary>
/// State of panel
/// </summary>
public enum STATE_PANEL
{
    LESSON,
    PART,
    LEVEL,
    REPORT,
    NONE,
}
