/*
 * Abstracts a web request with completion, error, text and disposal calls.
 */
namespace UnityWebGLSpeechDetection
{
    public interface IWWW
    {
        bool IsDone();

        string GetError();

        string GetText();

        void Dispose();
    }
}
