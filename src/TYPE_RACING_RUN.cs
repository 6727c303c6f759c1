/// <summary>
/// Three constants with implicit values zero, one and two.
/// </summary>
public enum TYPE_RACING_RUN
{
    TURTLE,
    SQUIREL,
    BUNNY,
}
