/// <summary>
/// Three ordered states: SELECT_LEVEL, which is zero and the default, then GAMEPLAY and RESULT.
/// </summary>
public enum STATE_RACING_RUN 
{
    SELECT_LEVEL,
    GAMEPLAY,
    RESULT,
}
