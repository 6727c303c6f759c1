/// <summary>
/// Four game states; NONE is zero and so the default value.
/// </summary>
public enum STATE_GAME
{
    NONE,
    QUIT,
    COMPLETED,
    PLAYING,
}
