/*
 * Declares callbacks for demo cell buttons reporting an integer or text, and for selection changes
 * passing a cell view.
 */
namespace EnhancedScrollerDemos.CellEvents
{
    public delegate void CellButtonIntegerClickedDelegate(int value);

    public delegate void CellButtonTextClickedDelegate(string value);
}

namespace EnhancedScrollerDemos.SelectionDemo
{
    public delegate void SelectedChangedDelegate(bool val);

    public delegate void SelectedDelegate(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView);
}
