/// <summary>
/// Web view options: content inset adjustment, toolbar position, and transition edge including
/// None.
/// </summary>
public enum UniWebViewContentInsetAdjustmentBehavior
{
    Automatic,
    ScrollableAxes,
    Never,
    Always,
}

public enum UniWebViewToolbarPosition
{
    Top,
    Bottom,
}

public enum UniWebViewTransitionEdge
{
    None,
    Top,
    Left,
    Bottom,
    Right,
}
