// Stand-in for the WebGL Speech Detection plug-in's proxy (namespace UnityWebGLSpeechDetection):
// ProxySpeechDetectionPlugin, ISpeechDetectionPlugin and the detection result types (only what the game's
// scripts call). No browser or proxy is started; what the microphone hears (EngineHost.Say) reaches every
// listener as one final result whose single alternative is the heard text.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityWebGLSpeechDetection
{
    public class SpeechRecognitionAlternative
    {
        public string transcript;
        public float confidence;
    }

    public class SpeechRecognitionResult
    {
        public SpeechRecognitionAlternative[] alternatives;
        public bool isFinal;
    }

    public class DetectionResult
    {
        public SpeechRecognitionResult[] results;
    }

    public interface ISpeechDetectionPlugin
    {
        bool IsAvailable();
        void SetLanguage(string dialect);
        void AddListenerOnDetectionResult(Func<DetectionResult, bool> listener);
        void ManagementLaunchProxy();
    }

    public class ProxySpeechDetectionPlugin : ISpeechDetectionPlugin
    {
        /// <summary>The browser process of the proxy: never started here.</summary>
        public static System.Diagnostics.Process process;

        private static ProxySpeechDetectionPlugin instance;
        private readonly List<Func<DetectionResult, bool>> listeners = new List<Func<DetectionResult, bool>>();

        static ProxySpeechDetectionPlugin()
        {
            EngineHost.OnReset += () =>
            {
                if (instance != null)
                    EngineHost.Heard -= instance.OnHeard;
                instance = null;
                process = null;
            };
        }

        public static ProxySpeechDetectionPlugin GetInstance()
        {
            if (instance == null)
            {
                instance = new ProxySpeechDetectionPlugin();
                EngineHost.Heard += instance.OnHeard;
            }
            return instance;
        }

        public bool IsAvailable()
        {
            return true;
        }

        public void SetLanguage(string dialect)
        {
        }

        public void AddListenerOnDetectionResult(Func<DetectionResult, bool> listener)
        {
            if (listener != null)
                listeners.Add(listener);
        }

        public void ManagementLaunchProxy()
        {
            Debug.Log("Speech detection proxy: not launched (stand-in)");
        }

        private void OnHeard(string text)
        {
            // Each heard text becomes a single final result with one alternative at confidence 1
            // in this stub, while the browser's Web Speech API can also deliver interim
            // (non-final) results and confidences below 1.
            var result = new DetectionResult
            {
                results = new[]
                {
                    new SpeechRecognitionResult
                    {
                        isFinal = true,
                        alternatives = new[] { new SpeechRecognitionAlternative { transcript = text, confidence = 1f } },
                    },
                },
            };
            foreach (var listener in listeners.ToArray())
            {
                try
                {
                    listener(result);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
