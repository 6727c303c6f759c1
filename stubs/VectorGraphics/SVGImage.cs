// Stand-in for Unity's Vector Graphics package: SVGImage (only what the game's scripts call). Holds its sprite; no drawing.
using UnityEngine;
using UnityEngine.UI;

namespace Unity.VectorGraphics
{
    public class SVGImage : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetAllDirty(); } }
    }
}

namespace Unity.VectorGraphics.Runtime.Utils
{
    // The game imports this namespace without using a type from it; this keeps the namespace present.
    internal static class NamespaceAnchor
    {
    }
}
