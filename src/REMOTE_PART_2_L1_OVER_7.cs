/// <summary>
/// Three-way flag; TRUE is zero and so the default, followed by FALSE and NONE.
/// </summary>
public enum REMOTE_PART_2_L1_OVER_7 
{
    TRUE,
    FALSE,
    NONE,
}
