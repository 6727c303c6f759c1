/// <summary>
/// Declares five constants: UI_DEFAULT, three numbered UI options and NONE.
/// </summary>
public enum AB_TESTING_OPTIMIZE_IAP
{
    UI_DEFAULT,
    UI_OPTION_1,
    UI_OPTION_2,
    UI_OPTION_3,
    NONE,
}
