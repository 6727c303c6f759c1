/*
 * Creates a Java object from an Android plugin class in Start, logs a number from it, and starts
 * or stops listening through it, showing stopListen's string in textLb.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestCallAndroid : MonoBehaviour
{
    public Text textLb;
    AndroidJavaObject ajo;

    private void Start()
    {
        ajo = new AndroidJavaObject("com.example.speakplugin.SpeakPluginDemo");
        int a = ajo.Call<int>("returnANumber");
        Debug.Log("TestNum = " + a);
    }

    public void StartRecord()
    {
        ajo.Call("startListen");
    }

    public void StopRecord()
    {
        string result = ajo.Call<string>("stopListen");
        textLb.text = result;
    }
}
