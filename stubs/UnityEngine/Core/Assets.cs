// Stand-in for the Unity engine: Resources (blank assets), AssetBundle (the stand-in JSON bundle format), TextAsset, ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string m_Text;
        byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return m_Text ?? (m_Text = Encoding.UTF8.GetString(m_Bytes)); } }
        public byte[] bytes { get { return m_Bytes ?? (m_Bytes = Encoding.UTF8.GetBytes(m_Text)); } }
        public long dataSize { get { return bytes.LongLength; } }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className)
        {
            Type t = AssetBundle.ResolveType(className);
            return t == null ? null : CreateInstance(t);
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Cloner.NewInstance(type);
            so.name = "";
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    public static partial class EngineHost
    {
        /// <summary>What a Resources path holds when it is more than an empty prefab: the scene table registers
        /// the prefab (built with EngineHost.CreatePrefab) under the path the code loads.</summary>
        public static readonly Dictionary<string, GameObject> ResourcePrefabs = new Dictionary<string, GameObject>();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        internal static void Reset() { s_Cache.Clear(); }

        // a blank asset of the asked type: sprites, clips, textures, materials, text, and a prefab that is an empty object
        internal static Object CreateBlank(Type type, string name)
        {
            Object o;
            if (type == typeof(Object) || type == typeof(GameObject)) o = EngineHost.CreatePrefab(name);
            else if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                GameObject g = EngineHost.CreatePrefab(name, type);
                return g.GetComponent(type);
            }
            else if (type.FullName == "UnityEngine.Texture") o = (Object)Cloner.NewInstance(type.Assembly.GetType("UnityEngine.Texture2D"));
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) { if (type.IsAbstract) return null; o = ScriptableObject.CreateInstance(type); }
            else if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            else o = (Object)Cloner.NewInstance(type);
            o.name = name;
            return o;
        }

        static string FileName(string path)
        {
            string n = path.Replace('\\', '/');
            int s = n.LastIndexOf('/');
            return s >= 0 ? n.Substring(s + 1) : n;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + "|" + path;
            Object o;
            if (s_Cache.TryGetValue(key, out o) && o) return o;
            GameObject registered;
            // A registered prefab is returned only when the asked type is GameObject or Object.
            // Asking for a component type on a registered path falls through to a blank prefab
            // carrying that component, where Unity would return the component on the real prefab.
            if (EngineHost.ResourcePrefabs.TryGetValue(path, out registered) && registered && systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return registered;
            // Unity returns null for a path with no asset. Here any unregistered path gives a new
            // blank asset of the asked type, cached per type and path while it lives. Null comes
            // back only for types CreateBlank cannot make, such as abstract ones.
            o = CreateBlank(systemTypeInstance, FileName(path));
            if (o != null) s_Cache[key] = o;
            return o;
        }
        // a folder of assets: a few blank assets of the asked type, named after the folder (art is never needed to compute)
        const int LoadAllCount = 4;
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return (T[])LoadAll(path, typeof(T)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
            Array r = Array.CreateInstance(systemTypeInstance, LoadAllCount);
            string folder = FileName((path ?? "").TrimEnd('/'));
            // Unity returns what the folder actually holds. Here it always returns LoadAllCount
            // entries, loaded through Load as path/folder_0 up to path/folder_3. For example,
            // "UI/Icons" asks for "UI/Icons/Icons_0" to "UI/Icons/Icons_3", so any of them may be
            // a registered prefab.
            for (int i = 0; i < LoadAllCount; i++) r.SetValue(Load(path + "/" + folder + "_" + i, t), i);
            return (Object[])r;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            // Loaded synchronously and marked done before it is returned, where Unity's request
            // completes on a later frame.
            r.m_Asset = Load(path, type);
            r.SetDone();
            return r;
        }
        /// <summary>
        /// Nothing is unloaded, and the operation is already done; UnloadAsset below is empty.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.SetDone(); return op; }
        public static void UnloadAsset(Object assetToUnload) { }
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> l = Engine.FindAll(type, true);
            Object[] r = (Object[])Array.CreateInstance(type, l.Count);   // an array of the asked type, as Unity's: callers cast it
            l.CopyTo(r);
            return r;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<Object> l = Engine.FindAll(typeof(T), true);
            T[] r = new T[l.Count];
            for (int i = 0; i < r.Length; i++) r[i] = (T)l[i];
            return r;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle { get { return m_Bundle; } }
    }

    public class AssetBundleRequest : ResourceRequest
    {
        internal Object[] m_All;
        public Object[] allAssets { get { return m_All ?? (m_Asset != null ? new[] { m_Asset } : new Object[0]); } }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly Dictionary<string, string[]> m_Prefabs = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, JObject> m_PrefabSpecs = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { }

        internal static void Reset() { s_Loaded.Clear(); }

        static string Key(string n)
        {
            if (n == null) return "";
            n = n.Replace('\\', '/');
            int s = n.LastIndexOf('/');
            if (s >= 0) n = n.Substring(s + 1);
            int d = n.LastIndexOf('.');
            if (d > 0) n = n.Substring(0, d);
            return n;
        }

        internal static Type ResolveType(string fullName)
        {
            Type t = Type.GetType(fullName);
            if (t != null) return t;
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(fullName);
                if (t != null) return t;
            }
            // an assembly the game references but has not touched yet (Unity loads all scripts up front)
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (System.Reflection.AssemblyName r in a.IsDynamic ? new System.Reflection.AssemblyName[0] : a.GetReferencedAssemblies())
                {
                    if (Array.Exists(AppDomain.CurrentDomain.GetAssemblies(), x => x.FullName == r.FullName)) continue;
                    try { t = System.Reflection.Assembly.Load(r).GetType(fullName); } catch (Exception) { t = null; }
                    if (t != null) return t;
                }
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type x in types) if (x != null && x.Name == fullName) return x;
            }
            return null;
        }

        // Reads the stand-in bundle format: {"name":..,"prefabs":{"Name":["Type",..]},"texts":{"Name":"text"}}
        internal static AssetBundle Parse(byte[] data)
        {
            // Reads UTF-8 JSON, not Unity's bundle archive. Empty or unparsable data gives null,
            // which LoadFromFile reports as an archive it cannot open.
            if (data == null || data.Length == 0) return null;
            JObject o;
            try { o = JObject.Parse(Encoding.UTF8.GetString(data)); }
            catch (Exception) { return null; }
            AssetBundle b = new AssetBundle();
            b.name = (string)o["name"] ?? "";
            if (o["prefabs"] is JObject p)
                foreach (KeyValuePair<string, JToken> kv in p)
                {
                    List<string> types = new List<string>();
                    if (kv.Value is JArray arr) foreach (JToken t in arr) types.Add((string)t);
                    if (kv.Value is JObject spec) b.m_PrefabSpecs[Key(kv.Key)] = spec;   // the richer form: see PrefabSpec
                    b.m_Prefabs[Key(kv.Key)] = types.ToArray();
                }
            if (o["texts"] is JObject tx)
                foreach (KeyValuePair<string, JToken> kv in tx) b.m_Texts[Key(kv.Key)] = (string)kv.Value ?? "";
            // Here two bundles clash only when their non-empty name fields match. A bundle without
            // a name never clashes, and differing names never clash even with the same contents.
            foreach (AssetBundle other in s_Loaded)
                if (!other.m_Destroyed && other.name == b.name && b.name.Length > 0)
                {
                    Debug.LogError("The AssetBundle '" + b.name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
            s_Loaded.Add(b);
            return b;
        }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0, 0); }
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0); }
        /// <summary>
        /// crc and offset are ignored: no checksum is checked, and the whole file is read from its
        /// start.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            byte[] data = null;
            try { if (File.Exists(path)) data = File.ReadAllBytes(path); } catch (IOException) { }
            AssetBundle b = Parse(data);
            if (b == null) Debug.LogError("Unable to open archive file: " + path);
            return b;
        }
        /// <summary>
        /// The Async forms load synchronously before returning; only the request's isDone waits,
        /// via Request, until a posted action runs.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return Request(LoadFromFile(path)); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return Request(LoadFromFile(path)); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset) { return Request(LoadFromFile(path)); }
        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0); }
        /// <summary>
        /// crc is ignored.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return Parse(binary); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return Request(Parse(binary)); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) { return Request(Parse(binary)); }

        // completes at the next frame, as Unity's async loads do
        static AssetBundleCreateRequest Request(AssetBundle b)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            r.m_Bundle = b;
            EngineHost.Post(() => r.SetDone());
            return r;
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return s_Loaded.FindAll(b => !b.m_Destroyed); }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (AssetBundle b in s_Loaded.ToArray()) b.Unload(unloadAllObjects); }

        /// <summary>
        /// Always false here, and GetAllScenePaths below is always empty: scene bundles are not
        /// supported.
        /// </summary>
        public bool isStreamedSceneAssetBundle { get { return false; } }
        public bool Contains(string name) { string k = Key(name); return m_Prefabs.ContainsKey(k) || m_Texts.ContainsKey(k); }
        /// <summary>
        /// Names are the bare keys made by Key (no folder, no extension, case as written), where
        /// Unity lists full asset paths in lower case.
        /// </summary>
        public string[] GetAllAssetNames()
        {
            List<string> l = new List<string>();
            foreach (string k in m_Prefabs.Keys) l.Add(k);
            foreach (string k in m_Texts.Keys) l.Add(k);
            return l.ToArray();
        }
        public string[] GetAllScenePaths() { return new string[0]; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (m_Destroyed) return null;
            string k = Key(name);
            string ck = type.FullName + "|" + k;
            Object o;
            if (m_Assets.TryGetValue(ck, out o)) return o;
            string[] comps; string text;
            if ((type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type)) && m_Prefabs.TryGetValue(k, out comps))
            {
                List<Type> types = new List<Type>();
                foreach (string c in comps)
                {
                    Type t = ResolveType(c);
                    if (t == null || !typeof(Component).IsAssignableFrom(t)) Debug.LogWarning("AssetBundle '" + this.name + "': unknown component type " + c);
                    else types.Add(t);
                }
                GameObject g = m_PrefabSpecs.TryGetValue(k, out JObject spec) ? PrefabSpec.Build(k, spec, this.name) : EngineHost.CreatePrefab(k, types.ToArray());
                // a TextAsset field left empty gets the bundle's text of the same name (the Inspector's wiring)
                foreach (Component c in g.GetComponentsInChildren<Component>(true))
                    foreach (System.Reflection.FieldInfo f in Cloner.Fields(c.GetType()))
                        if (f.FieldType == typeof(TextAsset) && m_Texts.TryGetValue(Key(f.Name), out string named)
                            && (!(f.GetValue(c) is TextAsset ta) || string.IsNullOrEmpty(ta.text)))
                            f.SetValue(c, new TextAsset(named) { name = f.Name });
                o = type == typeof(GameObject) || type == typeof(Object) ? (Object)g : g.GetComponent(type);
            }
            else if ((type == typeof(TextAsset) || type == typeof(Object)) && m_Texts.TryGetValue(k, out text))
            {
                o = new TextAsset(text);
                o.name = k;
            }
            else if (type != typeof(GameObject) && type != typeof(TextAsset) && type != typeof(Object) && !typeof(Component).IsAssignableFrom(type))
                o = Resources.CreateBlank(type, k);   // art and sound are not in stand-in bundles: a blank asset
            if (o != null) m_Assets[ck] = o;
            return o;
        }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        /// <summary>
        /// Loads synchronously, so the asset is set before return; only isDone waits for the posted
        /// action. LoadAllAssetsAsync below works the same way, with asset being the first of
        /// allAssets.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.m_Asset = LoadAsset(name, type);
            EngineHost.Post(() => r.SetDone());
            return r;
        }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object
        {
            Object[] all = LoadAllAssets(typeof(T));
            T[] r = new T[all.Length];
            for (int i = 0; i < r.Length; i++) r[i] = (T)all[i];
            return r;
        }
        public Object[] LoadAllAssets(Type type)
        {
            List<Object> l = new List<Object>();
            foreach (string n in GetAllAssetNames())
            {
                Object o = LoadAsset(n, type);
                if (o != null && type.IsInstanceOfType(o)) l.Add(o);
            }
            return l.ToArray();
        }
        public AssetBundleRequest LoadAllAssetsAsync() { return LoadAllAssetsAsync(typeof(Object)); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object { return LoadAllAssetsAsync(typeof(T)); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.m_All = LoadAllAssets(type);
            r.m_Asset = r.m_All.Length > 0 ? r.m_All[0] : null;
            EngineHost.Post(() => r.SetDone());
            return r;
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in m_Assets.Values) Engine.DestroyNow(o);
            m_Assets.Clear();
            m_Destroyed = true;
            s_Loaded.Remove(this);
        }
        /// <summary>
        /// Unloads at once and returns an operation that is already done.
        /// </summary>
        public AsyncOperation UnloadAsync(bool unloadAllLoadedObjects) { Unload(unloadAllLoadedObjects); AsyncOperation op = new AsyncOperation(); op.SetDone(); return op; }
    }

    // A prefab entry may also be an object, for prefabs whose scripts need Inspector values or child objects:
    // {"components":["Type",..], "tag":"T", "position":[x,y,z] (local), "scale":[x,y,z], "active":true, "disabled":["Type",..], "fields":{"Type":{"field":json}}, "children":[{"name":"N", same keys}]}.
    // A field's JSON is read as the field's type (Newtonsoft); a UnityEngine.Object there (also inside lists and nested
    // serializable classes) is written as a path from the prefab root ("" = the root, "A/B" = a child): that object, or its
    // component of the asked type; null keeps the reference empty. Null serialized references left over get blank placeholders as usual.
    static class PrefabSpec
    {
        internal static GameObject Build(string name, JObject spec, string bundle)
        {
            GameObject root;
            Engine.s_AssetDepth++;
            try
            {
                root = Make(name, spec, bundle);
                Newtonsoft.Json.JsonSerializer json = new Newtonsoft.Json.JsonSerializer();
                json.Converters.Add(new PathConverter(root));
                List<KeyValuePair<Component, System.Reflection.FieldInfo>> nulls = new List<KeyValuePair<Component, System.Reflection.FieldInfo>>();
                SetFields(root, spec, json, bundle, nulls);
                Fill(root);   // placeholders last, so that they never stand in for a child or value the spec gives
                foreach (KeyValuePair<Component, System.Reflection.FieldInfo> n in nulls) n.Value.SetValue(n.Key, null);   // a reference the spec leaves empty on purpose
            }
            finally { Engine.s_AssetDepth--; }
            return root;
        }

        static void Fill(GameObject root)
        {
            List<Component> all = new List<Component>();   // the spec's own objects only, not the placeholders made here
            Collect(root, all);
            foreach (Component c in all) Placeholders.Fill(c, 0);
        }

        static void Collect(GameObject g, List<Component> all)
        {
            all.AddRange(g.m_Components);
            foreach (Transform t in g.transform.m_Children) Collect(t.gameObject, all);
        }

        static GameObject Make(string name, JObject spec, string bundle)
        {
            List<Type> types = new List<Type>();
            if (spec["components"] is JArray arr)
                foreach (JToken c in arr)
                {
                    Type t = AssetBundle.ResolveType((string)c);
                    if (t == null || !typeof(Component).IsAssignableFrom(t)) Debug.LogWarning("AssetBundle '" + bundle + "': unknown component type " + c);
                    else types.Add(t);
                }
            GameObject g = new GameObject(name, true, null, types.Exists(t => t == typeof(RectTransform) || t.Namespace != null && t.Namespace.StartsWith("UnityEngine.UI")));
            foreach (Type t in types) g.AddComponent(t);
            if (spec["tag"] != null) g.tag = (string)spec["tag"];
            if (spec["position"] is JArray at) g.transform.localPosition = new Vector3((float)at[0], (float)at[1], (float)at[2]);   // the Inspector's Transform
            if (spec["scale"] is JArray sc) g.transform.localScale = new Vector3((float)sc[0], (float)sc[1], (float)sc[2]);
            if (spec["children"] is JArray children)
                foreach (JToken c in children)
                {
                    GameObject child = Make((string)c["name"] ?? "Child", (JObject)c, bundle);
                    Engine.Reparent(child.transform, g.transform);
                }
            if (spec["disabled"] is JArray off)   // Behaviours saved unticked in the Inspector
                foreach (Behaviour b in g.GetComponents<Behaviour>())
                    foreach (JToken c in off) if (b.GetType().FullName == (string)c || b.GetType().Name == (string)c) b.m_Enabled = false;
            if (spec["active"] != null && !(bool)spec["active"]) g.SetActive(false);
            return g;
        }

        static void SetFields(GameObject g, JObject spec, Newtonsoft.Json.JsonSerializer json, string bundle, List<KeyValuePair<Component, System.Reflection.FieldInfo>> nulls)
        {
            if (spec["fields"] is JObject fields)
                foreach (KeyValuePair<string, JToken> kv in fields)
                {
                    Component c = null;
                    foreach (Component x in g.GetComponents<Component>())
                        if (x.GetType().FullName == kv.Key || x.GetType().Name == kv.Key) c = x;
                    if (c == null) { Debug.LogWarning("AssetBundle '" + bundle + "': no component " + kv.Key + " on " + g.name); continue; }
                    foreach (KeyValuePair<string, JToken> f in (JObject)kv.Value)
                    {
                        System.Reflection.FieldInfo fi = Array.Find(Cloner.Fields(c.GetType()), x => x.Name == f.Key);
                        if (fi == null) Debug.LogWarning("AssetBundle '" + bundle + "': no field " + kv.Key + "." + f.Key);
                        else if (f.Value.Type == JTokenType.Null) nulls.Add(new KeyValuePair<Component, System.Reflection.FieldInfo>(c, fi));
                        else fi.SetValue(c, f.Value.ToObject(fi.FieldType, json));
                    }
                }
            if (spec["children"] is JArray children)
                for (int i = 0; i < children.Count; i++)
                    SetFields(g.transform.Find((string)children[i]["name"] ?? "Child").gameObject, (JObject)children[i], json, bundle, nulls);
        }

        class PathConverter : Newtonsoft.Json.JsonConverter
        {
            readonly GameObject m_Root;
            public PathConverter(GameObject root) { m_Root = root; }
            public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(Newtonsoft.Json.JsonWriter w, object v, Newtonsoft.Json.JsonSerializer s) { }
            public override object ReadJson(Newtonsoft.Json.JsonReader r, Type t, object existing, Newtonsoft.Json.JsonSerializer s)
            {
                string path = r.Value as string;
                if (path == null) return null;
                Transform tr = path.Length == 0 ? m_Root.transform : m_Root.transform.Find(path);
                if (tr == null) { Debug.LogWarning("Prefab " + m_Root.name + ": no child " + path); return null; }
                if (t == typeof(GameObject) || t == typeof(Object)) return tr.gameObject;
                if (typeof(Component).IsAssignableFrom(t)) return tr.GetComponent(t);
                return Resources.CreateBlank(t, path);   // art and sound: a blank asset named by the path
            }
        }
    }
}
