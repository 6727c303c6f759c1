// Stand-in for the Mobile Paint plug-in: PaintManager and MobilePaint (only what the game's scripts call). Holds the
// paint colour; no painting.
using UnityEngine;

namespace unitycoder_MobilePaint
{
    /// <summary>Gives scripts the painting canvas of the scene.</summary>
    public class PaintManager : MonoBehaviour
    {
        /// <summary>The MobilePaint of the scene (set when one wakes).</summary>
        public static MobilePaint mobilePaint;

        static PaintManager()
        {
            EngineHost.OnReset += () => mobilePaint = null;
        }

        internal static void Register(MobilePaint paint)
        {
            mobilePaint = paint;
        }
    }

    public class MobilePaint : MonoBehaviour
    {
        public Color paintColor = Color.black;

        void Awake()
        {
            PaintManager.Register(this);
        }

        /// <summary>Saves the painting to path: there is no painting here, so it only logs.</summary>
        public void SaveProgress(string path)
        {
            Debug.Log("MobilePaint: progress saved to " + path);
        }
    }
}
