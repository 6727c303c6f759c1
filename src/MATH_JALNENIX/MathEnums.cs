/*
 * Lists event identifiers for lesson limits, congratulations, network errors, loading and intro
 * screens and panel opening, plus a two-valued activation switch.
 */
namespace MATH_JALNENIX
{
    public enum EventID
    {
        LIMIT_LESSON_NOT_ENOUGH_PRODUCT,
        LIMIT_LESSON_COMPLETE_PREVIOUS,
        LIMIT_PART_COMPLETE_PREVIOUS,
        LIMIT_LESSON_PER_WEEK,
        LIMIT_PART_FREE_PER_DAY,
        CONGRATULATION_COMPLETE_L1,
        LIMIT_LEVEL_COMING_SOON,
        NETWORK_ERROR,
        SHOW_LOADDING_MATH,
        SHOW_LOADING_SNOW,
        SHOW_INTRO_SNOW,
        OPEN_PANEL_LESSON,
        OPEN_PANEL_GAME,
        OPEN_PANEL_LEVEL,
        OPEN_PANEL_REPORT,
        SHOW_SCROLL_LEVEL_CURRENT,
        /// <summary>
        /// NONE is last, so an unset EventID equals LIMIT_LESSON_NOT_ENOUGH_PRODUCT.
        /// </summary>
        NONE,
    }

    public enum REMOTE_MATH_ACTIVE
    {
        TRUE,
        FALSE,
    }
}
