// Stand-in for the Unity engine: cameras, renderers, materials and shaders (they hold their values; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float NearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }
        int PixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int PixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        float m_Aspect = -1f;
        public float aspect
        {
            get => m_Aspect > 0 ? m_Aspect : (PixelHeight > 0 ? (float)PixelWidth / PixelHeight : 1f);
            set => m_Aspect = value;
        }

        // Half the view's height in world units at the given distance from the camera.
        float HalfHeight(float distance) =>
            orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z), w = h * aspect;
            float vx = p.x / Math.Max(1, PixelWidth), vy = p.y / Math.Max(1, PixelHeight);
            return transform.TransformPoint(new Vector3((vx * 2f - 1f) * w, (vy * 2f - 1f) * h, p.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = transform.InverseTransformPoint(world);
            float h = HalfHeight(local.z), w = h * aspect;
            if (h == 0f || w == 0f) return new Vector3(PixelWidth * 0.5f, PixelHeight * 0.5f, local.z);
            return new Vector3((local.x / w * 0.5f + 0.5f) * PixelWidth, (local.y / h * 0.5f + 0.5f) * PixelHeight, local.z);
        }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName
        {
            get => SortingLayer.IDToName(sortingLayerID);
            // A name not yet listed is added as a new layer whose id is its index in the list; in
            // Unity, sorting layers and their ids come from the project's settings.
            set => sortingLayerID = SortingLayer.NameToID(value);
        }
        /// <summary>
        /// The box is centred on the transform with its lossy scale as its size, whatever is drawn;
        /// Unity computes renderer bounds from the mesh or sprite.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        // As in Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) };
                else if (m_Materials[0] != null && !m_Materials[0].m_Instance)
                    m_Materials[0] = new Material(m_Materials[0]) { m_Instance = true };
                return m_Materials[0];
            }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                    if (m_Materials[i] != null && !m_Materials[i].m_Instance) m_Materials[i] = new Material(m_Materials[i]) { m_Instance = true };
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public int positionCount
        {
            get => m_Positions.Length;
            set { var p = new Vector3[Math.Max(0, value)]; Array.Copy(m_Positions, p, Math.Min(p.Length, m_Positions.Length)); m_Positions = p; }
        }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public class Shader : Object
    {
        public Shader() { }
        Shader(string n) { name = n; }

        /// <summary>
        /// Every name gives a new shader that carries that name and never null, unlike Unity, which
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader(name);
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal bool m_Instance;

        public Material() { shader = Shader.Find("Standard"); }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(string shaderName) : this(Shader.Find(shaderName)) { }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public Color color { get => Get("_Color", Color.white); set => props["_Color"] = value; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => Get("_MainTex_Offset", Vector2.zero); set => props["_MainTex_Offset"] = value; }

        T Get<T>(string n, T dflt) => props.TryGetValue(n, out object v) && v is T t ? t : dflt;

        public void SetTexture(string n, Texture v) => props[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void CopyPropertiesFromMaterial(Material m)
        {
            foreach (var kv in m.props) props[kv.Key] = kv.Value;
        }
    }

    public struct SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };
        public int id => NameToID(name);
        public string name { get; private set; }
        public static SortingLayer[] layers
        {
            get { lock (names) { var a = new SortingLayer[names.Count]; for (int i = 0; i < a.Length; i++) a[i] = new SortingLayer { name = names[i] }; return a; } }
        }
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "Default") return 0;
            lock (names)
            {
                int i = names.IndexOf(name);
                if (i < 0) { names.Add(name); i = names.Count - 1; }
                return i;
            }
        }
        public static string IDToName(int id) { lock (names) return id >= 0 && id < names.Count ? names[id] : "<unknown layer>"; }
    }

    public static class GL
    {
        /// <summary>
        /// Empty: nothing is cleared here, while Unity clears the active render target.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Empty: no pixels are copied into dest here, while Unity renders source into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    // Only a type for src's `using static UnityEngine.GraphicsBuffer;`.
    public sealed class GraphicsBuffer : IDisposable
    {
        public void Dispose() { }
    }
}
