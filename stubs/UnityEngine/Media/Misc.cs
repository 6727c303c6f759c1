// Stand-in for the Unity engine: the asset-bundle cache switch and the IMGUI text editor's copy (a clipboard held in memory).
namespace UnityEngine
{
    public static class Caching
    {
        public static bool ClearCache() => true;
    }

    public class TextEditor
    {
        internal static string s_Clipboard = "";
        int selectStart, selectEnd;

        public string text { get; set; } = "";
        public void SelectAll() { selectStart = 0; selectEnd = text?.Length ?? 0; }
        public void Copy()
        {
            if (text == null || selectEnd <= selectStart) return;
            s_Clipboard = text.Substring(selectStart, System.Math.Min(selectEnd, text.Length) - selectStart);
        }
    }
}
