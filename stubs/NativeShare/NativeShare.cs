// Stand-in for the NativeShare plug-in (the device's share sheet): SetText and Share (only what the game's
// scripts call). Share writes what would be shared to the log.
using UnityEngine;

public class NativeShare
{
    private string text;

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public void Share()
    {
        Debug.Log("NativeShare share text: " + text);
    }
}
