// Stand-in for the TraceCurve letter-tracing plug-in: TracePainter, TraceInput, TraceCanvasScaler, TraceFiller,
// GeometryContainer, Geometry and MathHelper (only what the game's scripts call). Nothing is drawn; TraceInput does
// the one real job: it follows the strokes fed to it and reports when they cover the letter's geometry.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TraceCurve
{
    /// <summary>One stroke of a letter: the points to trace, in order, in the letter's local space.</summary>
    [Serializable]
    public class Geometry
    {
        public List<Vector2> Points = new List<Vector2>();
    }

    /// <summary>The strokes of a letter, traced one after another.</summary>
    public class GeometryContainer : MonoBehaviour
    {
        public List<Geometry> Geometries = new List<Geometry>();

        /// <summary>The strokes to trace. A letter given none (a stand-in prefab) gets one horizontal stroke
        /// through its centre, from (-50, 0) to (50, 0) (the stand-in bundle's letters hold places Start and End there).</summary>
        internal List<Geometry> GetGeometries()
        {
            if (Geometries == null || Geometries.Count == 0) Geometries = DefaultGeometries();
            return Geometries;
        }

        internal static List<Geometry> DefaultGeometries()
        {
            Geometry line = new Geometry();
            for (int x = -50; x <= 50; x += 25) line.Points.Add(new Vector2(x, 0));
            return new List<Geometry> { line };
        }
    }

    /// <summary>Draws the traced line (here: keeps its points) and moves the brush along it.</summary>
    public class TracePainter : MonoBehaviour
    {
        public RectTransform BrushObject;
        public RawImage TraceObject;

        [NonSerialized] private List<Vector2> _painted;
        [NonSerialized] private bool _filled;

        internal void Paint(Vector2 localPoint)
        {
            if (!isActiveAndEnabled) return;
            if (_painted == null) _painted = new List<Vector2>();
            _painted.Add(localPoint);
            if (BrushObject != null) BrushObject.position = transform.TransformPoint(localPoint);
        }

        /// <summary>Wipes the traced line.</summary>
        public void Clear()
        {
            if (_painted != null) _painted.Clear();
            _filled = false;
        }

        /// <summary>Shows the letter fully filled.</summary>
        public void Fill()
        {
            _filled = true;
        }
    }

    /// <summary>
    /// Takes the strokes of the finger (BeginTrace, TraceTo, EndTrace, points in the letter's local space) while enabled:
    /// the pointer going down, moving while held and let go (Input's left mouse button and mousePosition, each frame).
    /// A stroke covers the current geometry when its moves from one point to the next pass within Tolerance of each of
    /// the geometry's points in order; then the next geometry is due, and after the last one OnAllGeometryFinish fires.
    /// A stroke that stops short leaves the geometry to be traced again from its start.
    /// </summary>
    public class TraceInput : MonoBehaviour
    {
        public float Tolerance = 25f;

        /// <summary>Progress (0..1) along the current geometry, after each point that advances it.</summary>
        public event Action<float> OnProgress;
        /// <summary>A geometry was traced to its end: its final progress (1).</summary>
        public event Action<float> OnGeometryProgressFinish;
        /// <summary>Every geometry of the letter was traced: the last one.</summary>
        public event Action<Geometry> OnAllGeometryFinish;

        [NonSerialized] private int _geometryIndex;
        [NonSerialized] private int _pointIndex;
        [NonSerialized] private bool _pressed;
        [NonSerialized] private Vector2 _lastPoint;
        [NonSerialized] private List<Geometry> _ownGeometries;

        List<Geometry> Geometries
        {
            get
            {
                GeometryContainer container = GetComponent<GeometryContainer>();
                if (container != null) return container.GetGeometries();
                if (_ownGeometries == null) _ownGeometries = GeometryContainer.DefaultGeometries();
                return _ownGeometries;
            }
        }

        // the pointer on the screen, turned into the letter's local space through the camera that shows it
        private void Update()
        {
            Camera cam = Camera.main;
            Vector2 localPoint = transform.InverseTransformPoint(cam != null ? cam.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition);
            if (Input.GetMouseButtonDown(0)) BeginTrace(localPoint);
            else if (Input.GetMouseButton(0)) TraceTo(localPoint);
            if (Input.GetMouseButtonUp(0)) EndTrace();
        }

        public void BeginTrace(Vector2 localPoint)
        {
            if (!isActiveAndEnabled) return;
            _pressed = true;
            _pointIndex = 0;
            _lastPoint = localPoint;
            TraceTo(localPoint);
        }

        public void TraceTo(Vector2 localPoint)
        {
            if (!_pressed || !isActiveAndEnabled) return;
            List<Geometry> geometries = Geometries;
            if (_geometryIndex >= geometries.Count) return;
            TracePainter painter = GetComponent<TracePainter>();
            if (painter != null) painter.Paint(localPoint);

            List<Vector2> points = geometries[_geometryIndex].Points;
            int before = _pointIndex;
            while (_pointIndex < points.Count && DistanceToMove(points[_pointIndex], _lastPoint, localPoint) <= Tolerance)
                _pointIndex++;
            _lastPoint = localPoint;
            if (_pointIndex > before && OnProgress != null)
                OnProgress(points.Count == 0 ? 1f : (float)_pointIndex / points.Count);
        }

        public void EndTrace()
        {
            if (!_pressed) return;
            _pressed = false;
            if (!isActiveAndEnabled) return;
            List<Geometry> geometries = Geometries;
            if (_geometryIndex >= geometries.Count) return;
            Geometry geometry = geometries[_geometryIndex];
            if (_pointIndex < geometry.Points.Count)
            {
                _pointIndex = 0;
                return;
            }
            _geometryIndex++;
            _pointIndex = 0;
            if (OnGeometryProgressFinish != null) OnGeometryProgressFinish(1f);
            if (_geometryIndex >= geometries.Count && OnAllGeometryFinish != null) OnAllGeometryFinish(geometry);
        }

        // how far the point lies from the move from one point of the stroke to the next (a finger sliding between two frames)
        static float DistanceToMove(Vector2 point, Vector2 from, Vector2 to)
        {
            Vector2 move = to - from;
            float t = move.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(point - from, move) / move.sqrMagnitude) : 0f;
            return Vector2.Distance(point, from + t * move);
        }
    }

    /// <summary>Fits the tracing area to its canvas (no layout here: holds its settings).</summary>
    public class TraceCanvasScaler : MonoBehaviour
    {
        public Canvas Canvas;
        public bool IsTracingGame;
    }

    /// <summary>Fills the letter once traced (nothing drawn here).</summary>
    public class TraceFiller : MonoBehaviour
    {
    }

    public static class MathHelper
    {
        /// <summary>The point at t (0..1) on the cubic Bezier curve p0, p1, p2, p3.</summary>
        public static Vector2 CalculateCubicBezierPoint(float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
        {
            float u = 1 - t;
            return u * u * u * p0 + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3;
        }
    }
}

namespace TraceCurve
{
    public static class RectTransformExtensions
    {
        /// <summary>Stretches the rect over its whole parent: anchors 0..1, no offsets, pivot in the centre, scale 1.</summary>
        public static void Reset(this RectTransform rectTransform)
        {
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.localScale = Vector3.one;
        }
    }
}
