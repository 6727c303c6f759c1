/*
 * Gives menu side and show/hide animation options, each defaulting to None.
 */
namespace NestedScroll.ScrollElement
{
    public enum MenuOrientation
    {
        None,
        Right,
        Left,
    }

    public enum MenuShowHideAnimation
    {
        None,
        WidthShift,
        WidthShiftAndMove,
    }
}
