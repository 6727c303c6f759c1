/*
 * Declares option enums and small contracts for UI extensions: autocomplete search method,
 * gradient direction and mode, box-selectable items, internal scroll-snap paging, navigation and
 * resolution modes, and color picker channels.
 */
namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort,
        Linq,
    }

    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft,
    }

    public enum GradientMode
    {
        Global,
        Local,
    }

    public interface IBoxSelectable
    {
        bool selected { get; set; }

        bool preSelected { get; set; }

        Transform transform { get; }
    }

    internal interface IScrollSnap
    {
        void ChangePage(int page);

        void SetLerp(bool value);

        int CurrentPage();

        void StartScreenChange();
    }

    public enum NavigationMode
    {
        Auto,
        Manual,
    }

    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine,
    }
}

namespace UnityEngine.UI.Extensions.ColorPicker
{
    /// <summary>
    /// R, G, B and A are 0 to 3, and Hue, Saturation and Value are 4 to 6.
    /// </summary>
    public enum ColorValues
    {
        R,
        G,
        B,
        A,
        Hue,
        Saturation,
        Value,
    }
}
