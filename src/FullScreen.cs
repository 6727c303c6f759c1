using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-scene holder of the canvas scalers, which the panels re-match when they switch between
/// portrait and landscape. The latest scene's instance is the one in use.
/// </summary>
public class FullScreen : MonoBehaviour
{
    public static FullScreen instance;

    public CanvasScaler[] scalers;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// true turns the screen to landscape (left), false to portrait.
    /// </summary>
    public void ShowLandScapeLeft(bool isLandscape)
    {
        Screen.orientation = isLandscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
    }

    /// <summary>
    /// Tells a tablet-shaped screen by its proportions: the long side is less than 1.5 times the
    /// short side (an iPad is 4:3, a phone 16:9 or longer).
    /// </summary>
    public bool IsIpad()
    {
        float longSide = Mathf.Max(Screen.width, Screen.height);
        float shortSide = Mathf.Min(Screen.width, Screen.height);
        return shortSide > 0 && longSide / shortSide < 1.5f;
    }
}
