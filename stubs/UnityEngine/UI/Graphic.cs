// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text, Mask,
// VertexHelper; only what the game's scripts call). They hold their values; nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public interface IMaskable { void RecalculateMasking(); }

    public interface IClippable
    {
        GameObject gameObject { get; }
        void RecalculateClipping();
        RectTransform rectTransform { get; }
        void Cull(Rect clipRect, bool validRect);
        void SetClipRect(Rect value, bool validRect);
    }

    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;
        public Vector4 uv1;
        public Vector4 uv2;
        public Vector4 uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero, normal = Vector3.back, tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255), uv0 = Vector4.zero, uv1 = Vector4.zero, uv2 = Vector4.zero, uv3 = Vector4.zero
        };
    }

    /// <summary>The vertices and triangles a graphic would draw (kept in lists, never drawn).</summary>
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Verts.Count; } }
        public int currentIndexCount { get { return m_Indices.Count; } }

        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void Dispose() { Clear(); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }

        public void AddVert(UIVertex v) { m_Verts.Add(v); }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position; v.color = color; v.uv0 = new Vector4(uv0.x, uv0.y, 0f, 0f);
            m_Verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            for (int i = 0; i < 4; i++) AddVert(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = currentVertCount;
            for (int i = 0; i < verts.Count; i++) { m_Verts.Add(verts[i]); m_Indices.Add(start + i); }
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            if (stream == null) return;
            stream.Clear();
            foreach (int i in m_Indices) stream.Add(m_Verts[i]);
        }
    }

    /// <summary>Base of every UI graphic: holds color, material and raycast flag.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        private static Material s_DefaultUI;
        public static Material defaultGraphicMaterial { get { if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default")); return s_DefaultUI; } }

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] private Vector4 m_RaycastPadding;

        public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public Vector4 raycastPadding { get { return m_RaycastPadding; } set { m_RaycastPadding = value; } }
        /// <summary>
        /// Fixed at -1 in this stub; Unity reads the depth the canvas gave the renderer, so sorting
        /// by depth learns nothing here.
        /// </summary>
        public int depth { get { return -1; } }

        public RectTransform rectTransform { get { return transform as RectTransform ?? GetComponent<RectTransform>(); } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                if (r == null) r = gameObject.AddComponent<CanvasRenderer>();
                return r;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return null; } }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// These three are empty in this stub, so SetAllDirty and every setter that calls them
        /// schedule no rebuild, as Unity would, and no geometry or material is ever recomputed.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }

        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        protected virtual void UpdateGeometry() { }
        protected virtual void UpdateMaterial() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
        public virtual void OnCullingChanged() { }
        public virtual void SetNativeSize() { }
        /// <summary>
        /// In this stub only the enabled state and raycastTarget count; Unity also asks parent
        /// raycast filters and canvas groups, which are ignored here.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled && raycastTarget; }

        /// <summary>
        /// Returned unchanged in this stub; Unity snaps the point to whole pixels on a
        /// pixel-perfect canvas.
        /// </summary>
        public Vector2 PixelAdjustPoint(Vector2 point) { return point; }
        public Rect GetPixelAdjustedRect() { return rectTransform != null ? rectTransform.rect : new Rect(); }

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
        protected override void OnDisable() { base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { }
        protected override void OnDidApplyAnimationProperties() { SetAllDirty(); }

        // A cross-fade lands at once on the CanvasRenderer, as Unity's does at its end.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            Color c = canvasRenderer.GetColor();
            if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
            if (useAlpha) c.a = targetColor.a;
            canvasRenderer.SetColor(c);
        }

        /// <summary>
        /// As with CrossFadeColor, the alpha is set at once in this stub, with duration and
        /// ignoreTimeScale unused.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }
    }

    public abstract class MaskableGraphic : Graphic, IClippable, IMaskable, IMaterialModifier
    {
        [Serializable] public class CullStateChangedEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_Maskable = true;
        [SerializeField] private CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();
        protected bool m_ShouldRecalculateStencil = true;
        protected Material m_MaskMaterial;
        [NonSerialized] public bool isMaskingGraphic;

        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
        public CullStateChangedEvent onCullStateChanged { get { return m_OnCullStateChanged; } set { m_OnCullStateChanged = value; } }

        /// <summary>
        /// Returns the material it is given in this stub; Unity builds a stencil material here for
        /// graphics under a mask.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }

        public virtual void Cull(Rect clipRect, bool validRect)
        {
            // In this stub only validRect decides culling; Unity also culls when clipRect does not
            // overlap the root canvas's rectangle.
            bool cull = !validRect;
            if (canvasRenderer.cull == cull) return;
            canvasRenderer.cull = cull;
            onCullStateChanged.Invoke(cull);
        }

        public virtual void SetClipRect(Rect clipRect, bool validRect) { }
        public virtual void SetClipSoftness(Vector2 clipSoftness) { }
        public virtual void RecalculateClipping() { }
        public virtual void RecalculateMasking() { m_ShouldRecalculateStencil = true; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }
        public enum Origin180 { Bottom, Left, Top, Right }
        public enum Origin360 { Bottom, Right, Top, Left }

        [SerializeField] private Sprite m_Sprite;
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;
        [SerializeField] private bool m_UseSpriteMesh;
        [SerializeField] private float m_PixelsPerUnitMultiplier = 1f;
        private float m_AlphaHitTestMinimumThreshold;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; SetAllDirty(); } }
        public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; m_FillOrigin = 0; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
        public bool useSpriteMesh { get { return m_UseSpriteMesh; } set { m_UseSpriteMesh = value; } }
        public float pixelsPerUnitMultiplier { get { return m_PixelsPerUnitMultiplier; } set { m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); } }
        public float alphaHitTestMinimumThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }
        /// <summary>
        /// Always false in this stub; Unity reports whether the sprite has a border.
        /// </summary>
        public bool hasBorder { get { return false; } }
        /// <summary>
        /// A fixed 100 times the multiplier in this stub; Unity uses the sprite's pixels per unit
        /// over the canvas's reference pixels per unit.
        /// </summary>
        public float pixelsPerUnit { get { return 100f * pixelsPerUnitMultiplier; } }

        public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : null; } }

        public override void SetNativeSize() { }
        /// <summary>
        /// Leaves the mesh empty in this stub; Unity fills in the sprite's quads according to type
        /// and fill settings.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill) { toFill.Clear(); }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetMaterialDirty(); } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; SetVerticesDirty(); } }
        public override Texture mainTexture { get { return m_Texture; } }
        public override void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_AlignByGeometry;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { string v = value ?? string.Empty; if (m_Text == v) return; m_Text = v; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }

        // Text is not measured: a rough width of the characters at the font size.
        public virtual float preferredWidth { get { return m_Text.Length * m_FontSize * 0.5f; } }
        /// <summary>
        /// Counts only newlines in this stub, with no wrapping: "a\nb" at size 14 and spacing 1
        /// gives 28.
        /// </summary>
        public virtual float preferredHeight { get { return m_FontSize * m_LineSpacing * m_Text.Split('\n').Length; } }

        public override Texture mainTexture { get { return null; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, IMaterialModifier
    {
        [SerializeField] private bool m_ShowMaskGraphic = true;
        public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform ?? GetComponent<RectTransform>(); } }
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }
        /// <summary>
        /// Returns the material it is given in this stub; Unity swaps in a stencil material that
        /// writes the mask.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
    }
}
