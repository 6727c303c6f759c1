using UnityEngine;

/// <summary>
/// Pixel perfect camera component for 2D games.
/// 
/// Configures orthographic size of the camera to match numbers of pixels vertically. 
/// This allows 1:1 pixel ratio.
/// </summary>
public class UPixelPerfectCamera : MonoBehaviour
{
    /// <summary>
    /// Number of pixels in 1 Unity unit (world unit). 
    /// </summary>
    public float pixelsToUnits = 100f;

    void Awake()
    {
        // Orthographic size is half the visible height in units, e.g. 1080 px / 100 / 2 = 5.4. It
        // is set once in Awake.
        GetComponent<Camera>().orthographicSize = Screen.height / pixelsToUnits / 2f;
    }
}
