using UnityEngine;

public class TestManHinhNgangDoc : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Ngang()
    {
        // Landscape is the same value as LandscapeLeft, and fixing it stops auto-rotation.
        Screen.orientation = ScreenOrientation.Landscape;
    }

    public void Doc()
    {
        Screen.orientation = ScreenOrientation.Portrait;
    }
}
