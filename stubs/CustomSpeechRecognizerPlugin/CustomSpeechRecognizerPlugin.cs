// Stand-in for the CustomSpeechRecognizerPlugin (the device's speech recognizer, namespace
// CustomSpeechRecognizerPlugin): the plug-in object made for a named GameObject, and the interface its
// receiver implements (only what the game's scripts call). While listening, what the microphone hears
// (EngineHost.Say) is sent as the message "OnResult" with the heard text to that GameObject, as the device
// plug-in does; listening then stops unless it is continuous.
using UnityEngine;

namespace CustomSpeechRecognizerPlugin
{
    /// <summary>Marks the component that receives the plug-in's messages (OnResult, OnError).</summary>
    public interface ISpeechRecognizerPlugin
    {
    }

    public class CustomSpeechRecognizerPlugin
    {
        private readonly string gameObjectName;
        private bool continuous;
        private bool listening;

        private CustomSpeechRecognizerPlugin(string gameObjectName)
        {
            this.gameObjectName = gameObjectName;
        }

        public static CustomSpeechRecognizerPlugin GetPlatformPluginVersion(string gameObjectName)
        {
            return new CustomSpeechRecognizerPlugin(gameObjectName);
        }

        public bool EngineExists()
        {
            return true;
        }

        public void SetContinuousListening(bool isContinuous)
        {
            continuous = isContinuous;
        }

        public void StartListening()
        {
            if (listening)
                return;
            listening = true;
            EngineHost.Heard += OnHeard;
            EngineHost.OnReset += StopIfRecording;
        }

        public void StopIfRecording()
        {
            if (!listening)
                return;
            listening = false;
            EngineHost.Heard -= OnHeard;
            EngineHost.OnReset -= StopIfRecording;
        }

        private void OnHeard(string text)
        {
            if (!continuous)
                StopIfRecording();
            GameObject receiver = GameObject.Find(gameObjectName);
            if (receiver == null)
            {
                Debug.LogWarning("CustomSpeechRecognizerPlugin: no GameObject named " + gameObjectName);
                return;
            }
            receiver.SendMessage("OnResult", text);
        }
    }
}
