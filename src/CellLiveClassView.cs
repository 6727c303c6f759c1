/*
 * Scroller cell base whose two empty virtual SetData overloads, one for class info and one for
 * next/previous paging, are for subclasses to override.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.Events;

public class CellLiveClassView : EnhancedScrollerCellView
{
    public virtual void SetData(InfolLiveClass dataInfo, UnityAction<int, Sprite> actionCallback)
    {

    }

    public virtual void SetData(int nextOrPrevious, UnityAction<int> actionCallback)
    {

    }
}
