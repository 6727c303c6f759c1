/// <summary>
/// Three-way flag; TRUE is zero and so the default, followed by FALSE and NONE.
/// </summary>
public enum REMOTE_PART_1_L1_UNDER_3
{
    TRUE,
    FALSE,
    NONE,
}
