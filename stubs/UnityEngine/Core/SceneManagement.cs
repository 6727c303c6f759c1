// Stand-in for the Unity engine: SceneManager and Scene, scenes built from EngineHost.SceneTable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int s_Handles;
        public readonly int handle = ++s_Handles;
        public string name;
        public int buildIndex;
        public bool isLoaded;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    [Flags] public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData d) { m_Data = d; }
        public int handle { get { return m_Data == null ? 0 : m_Data.handle; } }
        public string name { get { return m_Data == null ? null : m_Data.name; } }
        /// <summary>
        /// This stub builds a fixed path from the scene name under Assets/Scenes, whatever the
        /// scene's real location. Unity returns the path the scene actually has in the project or
        /// build settings.
        /// </summary>
        public string path { get { return m_Data == null ? "" : "Assets/Scenes/" + m_Data.name + ".unity"; } }
        public int buildIndex { get { return m_Data == null ? -1 : m_Data.buildIndex; } }
        public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }
        public bool isDirty { get { return false; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public bool IsValid() { return m_Data != null && m_Data.isLoaded; }
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> l = new List<GameObject>();
            GetRootGameObjects(l);
            return l.ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_Data == null) return;
            foreach (GameObject g in Engine.s_Objects)
                if (!g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_Scene == m_Data) rootGameObjects.Add(g);
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
        public bool Equals(Scene o) { return m_Data == o.m_Data; }
        public override bool Equals(object o) { return o is Scene s && s.m_Data == m_Data; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> s_Scenes = new List<SceneData>();
        internal static SceneData s_Active;
        internal static SceneData DontDestroyScene;
        static int s_LoadDepth;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void Reset()
        {
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            s_Scenes.Clear();
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
            s_Active = new SceneData { name = "Untitled", buildIndex = -1, isLoaded = true };
            s_Scenes.Add(s_Active);
            s_LoadDepth = 0;
        }
        static SceneManager() { Reset(); }

        public static int sceneCount { get { return s_Scenes.Count; } }
        public static int sceneCountInBuildSettings { get { return EngineHost.SceneTable.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_Active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.isLoaded || !s_Scenes.Contains(scene.m_Data)) return false;
            SetActive(scene.m_Data);
            return true;
        }
        static void SetActive(SceneData d)
        {
            if (s_Active == d) return;
            SceneData old = s_Active;
            s_Active = d;
            Action<Scene, Scene> h = activeSceneChanged;
            if (h != null) { try { h(new Scene(old), new Scene(d)); } catch (Exception e) { Messages.LogException(e); } }
        }
        public static Scene GetSceneAt(int index) { return new Scene(s_Scenes[index]); }
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData d in s_Scenes) if (d.name == name || d.name == BaseName(name)) return new Scene(d);
            return new Scene(null);
        }
        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneData d in s_Scenes) if (d.buildIndex == buildIndex) return new Scene(d);
            return new Scene(null);
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || scene.m_Data == null || go.m_Transform.m_Parent != null) return;
            go.m_Scene = scene.m_Data;
        }
        public static Scene CreateScene(string sceneName)
        {
            SceneData d = new SceneData { name = sceneName, buildIndex = -1, isLoaded = true };
            s_Scenes.Add(d);
            return new Scene(d);
        }

        static string BaseName(string n)
        {
            if (n == null) return "";
            n = n.Replace('\\', '/');
            int s = n.LastIndexOf('/');
            if (s >= 0) n = n.Substring(s + 1);
            if (n.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)) n = n.Substring(0, n.Length - 6);
            return n;
        }
        static string NameOfIndex(int index)
        {
            int i = 0;
            foreach (string k in EngineHost.SceneTable.Keys) { if (i == index) return k; i++; }
            return null;
        }
        static int IndexOf(string name)
        {
            int i = 0;
            foreach (string k in EngineHost.SceneTable.Keys) { if (k == name) return i; i++; }
            return -1;
        }
        static bool Known(string name, out string key)
        {
            key = BaseName(name);
            if (EngineHost.SceneTable.ContainsKey(key)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            string n = NameOfIndex(sceneBuildIndex);
            if (n == null) { Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex); return; }
            LoadScene(n, mode);
        }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            string key;
            if (!Known(sceneName, out key)) return;
            // inside a frame (or while another scene is being built) Unity loads the scene at the next frame
            if (EngineHost.s_InFrame || s_LoadDepth > 0) EngineHost.QueueLoad(() => DoLoad(key, mode), null);
            else DoLoad(key, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            string n = NameOfIndex(sceneBuildIndex);
            if (n == null) { Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex); return null; }
            return LoadSceneAsync(n, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            string key;
            if (!Known(sceneName, out key)) return null;
            AsyncOperation op = new AsyncOperation();
            // Progress is set to 0.9 at once and stays there until the queued load runs, whereas
            // Unity raises it gradually from 0 during loading.
            op.SetProgress(0.9f);
            EngineHost.QueueLoad(() => DoLoad(key, mode), op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
        /// <summary>
        /// The options argument is dropped here and in the next overload, so
        /// UnloadAllEmbeddedSceneObjects has no effect in this stub, unlike Unity.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) { return UnloadSceneAsync(scene); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData d = scene.m_Data;
            if (d == null || !d.isLoaded || !s_Scenes.Contains(d) || s_Scenes.Count <= 1) return null;
            AsyncOperation op = new AsyncOperation();
            EngineHost.QueueLoad(() => Unload(d, true), op);
            return op;
        }

        static void Unload(SceneData d, bool switchActive)
        {
            if (!d.isLoaded) return;
            foreach (GameObject g in new Scene(d).GetRootGameObjects()) Engine.DestroyNow(g);
            d.isLoaded = false;
            s_Scenes.Remove(d);
            if (switchActive && s_Active == d && s_Scenes.Count > 0) SetActive(s_Scenes[0]);
            Action<Scene> h = sceneUnloaded;
            if (h != null) { try { h(new Scene(d)); } catch (Exception e) { Messages.LogException(e); } }
        }

        internal static void DoLoad(string name, LoadSceneMode mode)
        {
            Action builder;
            if (!EngineHost.SceneTable.TryGetValue(name, out builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded."); return; }
            s_LoadDepth++;
            try
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject g in Engine.s_Objects.ToArray())
                        if (!g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_Scene != DontDestroyScene) Engine.DestroyNow(g);
                    foreach (SceneData old in s_Scenes.ToArray()) Unload(old, false);
                }
                SceneData d = new SceneData { name = name, buildIndex = IndexOf(name), isLoaded = true };
                s_Scenes.Add(d);
                if (mode == LoadSceneMode.Single) Time.s_LevelLoadTime = Time.s_Time;

                List<MonoBehaviour> created = new List<MonoBehaviour>();
                SceneData savedScene = Engine.s_LoadingScene;
                List<MonoBehaviour> savedDeferred = Engine.s_Deferred;
                Engine.s_LoadingScene = d;
                Engine.s_Deferred = created;
                try
                {
                    try { if (builder != null) builder(); }
                    catch (Exception e) { Messages.LogException(e); }
                    Placeholders.DropReplaced();
                    foreach (MonoBehaviour mb in created.ToArray()) Placeholders.Fill(mb, 0);
                }
                finally { Engine.s_LoadingScene = savedScene; Engine.s_Deferred = savedDeferred; }
                if (mode == LoadSceneMode.Single) SetActive(d);
                Engine.WakeDeferred(created);

                Action<Scene, LoadSceneMode> h = sceneLoaded;
                if (h != null) { try { h(new Scene(d), mode); } catch (Exception e) { Messages.LogException(e); } }
            }
            finally { s_LoadDepth--; }
        }
    }
}
