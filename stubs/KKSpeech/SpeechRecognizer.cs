// Stand-in for the KKSpeech plug-in (namespace KKSpeech): SpeechRecognizer.GetAuthorizationStatus (the only
// call the game's scripts make). Speech recognition is allowed unless a test denies it.
// Compiled into src/Program.csproj, because it returns src's AuthorizationStatus.
namespace KKSpeech
{
    public static class SpeechRecognizer
    {
        /// <summary>Stand-in only: the user's answer to the microphone permission; a test may deny it, a reset allows it again.</summary>
        public static AuthorizationStatus StatusForTest = AuthorizationStatus.Authorized;

        static SpeechRecognizer()
        {
            UnityEngine.EngineHost.OnReset += () => StatusForTest = AuthorizationStatus.Authorized;
        }

        public static AuthorizationStatus GetAuthorizationStatus()
        {
            return StatusForTest;
        }
    }
}
