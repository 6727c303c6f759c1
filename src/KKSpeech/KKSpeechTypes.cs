/*
 * Defines speech permission states and recognition options whose nullable millisecond silence
 * lengths may stay unset.
 */
namespace KKSpeech
{
    public enum AuthorizationStatus
    {
        Authorized,
        Denied,
        NotDetermined,
        Restricted,
    }

    public struct SpeechRecognitionOptions
    {
        public bool shouldCollectPartialResults;
        public int? completeSilenceLengthMillis;
        public int? possiblyCompleteSilenceLengthMillis;
        public bool requiresOnDeviceRecognition;
    }
}
