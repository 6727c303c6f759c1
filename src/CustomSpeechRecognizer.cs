/*
 * Wraps a platform speech plugin, forwarding listen commands to it and relaying final recognized
 * text to the onFinalResults event.
 */
using UnityEngine;
using UnityEngine.UI;
using CustomSpeechRecognizerPlugin;
using UnityEngine.Events;

public class CustomSpeechRecognizer : MonoBehaviour, ISpeechRecognizerPlugin
{
 [System.Serializable] public class ResultCallback : UnityEvent<string> { }
 
    private CustomSpeechRecognizerPlugin.CustomSpeechRecognizerPlugin plugin;
    public ResultCallback onFinalResults = new ResultCallback();
    
    void Start()
    {
        Debug.Log("this nameee ---: " + transform.name);
        // The plugin is created here from this GameObject's name, so StartListening, EngineExists
        // or StopIfRecording called before Start find plugin null.
        plugin = CustomSpeechRecognizerPlugin.CustomSpeechRecognizerPlugin.GetPlatformPluginVersion(this.transform.name);
    }

    
    public void StartListening()
    {
        plugin.StartListening();
    }

    void SetContinuousListening(bool isContinuous)
    {
        plugin.SetContinuousListening(isContinuous);
    }

    /// <summary>
    /// Logs the final result and invokes onFinalResults with it; OnError only logs the code and
    /// reaches no listener.
    /// </summary>
    public void OnResult(string recognizedResult)
    {
        Debug.Log("GotFinalResult " + recognizedResult);
        onFinalResults.Invoke(recognizedResult);
    }

    public void OnError(string code)
    {
        Debug.LogError("Error code: " + code);
    }

    public bool EngineExists()
    {
        return plugin.EngineExists();
    }

    public void StopIfRecording()
    {
        plugin.StopIfRecording();
    }
}
