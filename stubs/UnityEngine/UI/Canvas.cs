// Stand-in for the Unity engine: Canvas, CanvasGroup, CanvasRenderer, Font, text enums and RectTransformUtility
// (only what the game's scripts call). Nothing is drawn: these hold their values.
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }

    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public float planeDistance { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int targetDisplay { get; set; }

        public bool isRootCanvas
        {
            get
            {
                Transform p = transform.parent;
                return p == null || p.GetComponentInParent<Canvas>() == null;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;
        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        /// <summary>
        /// Always false here, since no movement is tracked; Unity reports whether the element's
        /// geometry needs rebuilding.
        /// </summary>
        public bool hasMoved { get { return false; } }
        public int materialCount { get; set; }
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
        public void Clear() { }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public bool dynamic { get { return true; } }
        public int fontSize { get; set; } = 16;
        public int lineHeight { get { return fontSize; } }
    }

    /// <summary>Screen/local point conversions: a screen point is taken as a world point (an overlay canvas).</summary>
    public static class RectTransformUtility
    {
        private static Vector3 ScreenToWorld(Vector2 screenPoint, Camera cam)
        {
            // The camera is ignored, so even a camera-space canvas takes screen points as world
            // points; Unity casts them from the camera when one is given.
            return new Vector3(screenPoint.x, screenPoint.y, 0f);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = ScreenToWorld(screenPoint, cam);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = ScreenToWorld(screenPoint, cam);
            Vector3 local = rect != null ? rect.InverseTransformPoint(world) : world;
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
            return rect != null && rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }

        /// <summary>
        /// The point comes back unchanged, with no snapping to pixels even on a pixel-perfect
        /// canvas, unlike Unity.
        /// </summary>
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) { return point; }

        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }
    }
}
