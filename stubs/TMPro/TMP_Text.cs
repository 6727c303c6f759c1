// Stand-in for TextMesh Pro: TMP_Text, TextMeshProUGUI and their option enums (only what the game's scripts call).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4 }

    /// <summary>A text graphic: holds its text and settings; no glyph layout or drawing.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected Material m_sharedMaterial;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; SetVerticesDirty(); }
        }

        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { m_enableAutoSizing = value; } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; } }

        /// <summary>The font material shared by every text that uses it (null until one is set).</summary>
        public Material fontSharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; } }
    }

    /// <summary>The UI (canvas) text component.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
