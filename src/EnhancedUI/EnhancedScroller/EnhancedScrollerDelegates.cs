/*
 * Declares the callback signatures a scroller uses to report cell visibility and recycling, scroll
 * movement, scrolling and tweening state changes, and snapping. Each scroller-level callback
 * receives the scroller first, so one handler can serve several scrollers.
 */
namespace EnhancedUI.EnhancedScroller
{
    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);

    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, UnityEngine.Vector2 val, float scrollPosition);

    public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);

    public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);

    public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);
}
