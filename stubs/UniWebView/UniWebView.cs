// Stand-in for UniWebView (an in-app web view component): Load and Show (only what the game's scripts call).
// Nothing is drawn: Show writes "UniWebView load <url>" to the log.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    private string url;

    public void Load(string url)
    {
        this.url = url;
    }

    public bool Show()
    {
        Debug.Log("UniWebView load " + url);
        return true;
    }
}
