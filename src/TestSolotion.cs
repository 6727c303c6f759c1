using UnityEngine;

public class TestSolotion : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Logs the main display's native resolution, not the game window size.
        Debug.Log("Screen.width: " + Display.main.systemWidth);
        Debug.Log("Screen.height: " + Display.main.systemHeight);
    }
}
