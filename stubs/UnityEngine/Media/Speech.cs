// Stand-in for the Unity engine: UnityEngine.Windows.Speech (dictation reports what the microphone hears, from EngineHost.Say).
using System;

namespace UnityEngine.Windows.Speech
{
    public enum ConfidenceLevel { High = 0, Medium = 1, Low = 2, Rejected = 3 }
    public enum SpeechSystemStatus { Stopped = 0, Running = 1, Failed = 2 }
    public enum DictationCompletionCause
    {
        Complete = 0, AudioQualityFailure = 1, Canceled = 2, TimeoutExceeded = 3, PauseLimitExceeded = 4,
        NetworkFailure = 5, MicrophoneUnavailable = 6, UnknownError = 7
    }

    public sealed class DictationRecognizer : IDisposable
    {
        public delegate void DictationHypothesisDelegate(string text);
        public delegate void DictationResultDelegate(string text, ConfidenceLevel confidence);
        public delegate void DictationCompletedDelegate(DictationCompletionCause cause);
        public delegate void DictationErrorHandler(string error, int hresult);

        public event DictationHypothesisDelegate DictationHypothesis;
        public event DictationResultDelegate DictationResult;
        public event DictationCompletedDelegate DictationComplete;
        /// <summary>
        /// Handlers given to this event are dropped and never called, so no dictation error is ever
        /// reported; the Windows recognizer raises it when dictation fails.
        /// </summary>
        public event DictationErrorHandler DictationError { add { } remove { } }

        public SpeechSystemStatus Status { get; private set; } = SpeechSystemStatus.Stopped;

        public void Start()
        {
            if (Status == SpeechSystemStatus.Running) return;
            Status = SpeechSystemStatus.Running;
            EngineHost.Heard += OnHeard;
        }

        public void Stop()
        {
            if (Status != SpeechSystemStatus.Running) return;
            Status = SpeechSystemStatus.Stopped;
            EngineHost.Heard -= OnHeard;
            DictationComplete?.Invoke(DictationCompletionCause.Complete);
        }

        public void Dispose()
        {
            if (Status == SpeechSystemStatus.Running)
            {
                Status = SpeechSystemStatus.Stopped;
                EngineHost.Heard -= OnHeard;
            }
        }

        void OnHeard(string text)
        {
            DictationHypothesis?.Invoke(text);
            DictationResult?.Invoke(text, ConfidenceLevel.High);
        }
    }
}
