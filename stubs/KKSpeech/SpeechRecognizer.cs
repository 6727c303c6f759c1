// Stand-in for the KKSpeech plug-in (namespace KKSpeech): SpeechRecognizer.GetAuthorizationStatus (the only
// call the game's scripts make). Speech recognition is always allowed here.
// Compiled into src/Program.csproj, because it returns src's AuthorizationStatus.
namespace KKSpeech
{
    public static class SpeechRecognizer
    {
        public static AuthorizationStatus GetAuthorizationStatus()
        {
            return AuthorizationStatus.Authorized;
        }
    }
}
