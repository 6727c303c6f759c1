// Stand-in for the Unity engine: the object registry and the component lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> s_TimedDestroy = new List<KeyValuePair<float, Object>>();
        static int s_Order;

        // scene loading: objects created now belong to s_LoadingScene and wake up when the builder returns
        internal static SceneData s_LoadingScene;
        internal static List<MonoBehaviour> s_Deferred;
        // while > 0, new GameObjects are prefab assets (EngineHost.CreatePrefab)
        internal static int s_AssetDepth;
        internal static bool CreatingAsset { get { return s_AssetDepth > 0; } }

        internal static void Reset()
        {
            foreach (GameObject g in s_Objects.ToArray())
                if (!g.m_Destroyed && g.m_Transform.m_Parent == null) DestroyNow(g);
            foreach (GameObject g in s_Objects) g.m_Destroyed = true;
            s_Objects.Clear(); s_Behaviours.Clear(); s_PendingDestroy.Clear(); s_TimedDestroy.Clear();
            s_LoadingScene = null; s_Deferred = null; s_AssetDepth = 0;
        }

        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.ToArray(); }

        internal static void Register(GameObject g)
        {
            g.m_Order = ++s_Order;
            if (g.m_IsAsset) return;
            g.m_Scene = s_LoadingScene ?? SceneManager.s_Active;
            s_Objects.Add(g);
        }

        // ---- components ----
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) ReplaceWithRect(go);
                return go.m_Transform;
            }
            if (go.GetComponent(type) != null && type.IsDefined(typeof(DisallowMultipleComponent), true))
                return null;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req);

            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Messages.LogException(e); return null; }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || go.m_IsAsset) return c;
            mb.m_Order = ++s_Order;
            s_Behaviours.Add(mb);
            if (s_Deferred != null) { mb.m_Deferred = true; s_Deferred.Add(mb); return c; }
            if (go.activeInHierarchy) Wake(mb);
            return c;
        }

        static void ReplaceWithRect(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) { int i = old.m_Parent.m_Children.IndexOf(old); old.m_Parent.m_Children[i] = rt; }
            foreach (Transform ch in old.m_Children) { ch.m_Parent = rt; rt.m_Children.Add(ch); }
            old.m_Children.Clear();
            go.m_Components[0] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        // Awake, then OnEnable if enabled (the object is active in the hierarchy).
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                MessageTable t = Messages.Table(mb.GetType());
                if (t.Awake != null) Messages.Message(mb, t.Awake);
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                MessageTable t = Messages.Table(mb.GetType());
                if (t.OnEnable != null) Messages.Message(mb, t.OnEnable);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            MessageTable t = Messages.Table(mb.GetType());
            if (t.OnDisable != null) Messages.Message(mb, t.OnDisable);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || mb.m_Deferred || mb.m_GameObject == null || mb.m_GameObject.m_IsAsset) return;
            if (!mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Wake(mb); else Disable(mb);
        }

        static void CollectBehaviours(GameObject g, bool onlyActive, List<MonoBehaviour> into)
        {
            if (onlyActive && !g.m_ActiveSelf) return;
            foreach (Component c in g.m_Components) if (c is MonoBehaviour mb) into.Add(mb);
            foreach (Transform ch in g.m_Transform.m_Children) CollectBehaviours(ch.m_GameObject, onlyActive, into);
        }

        // g has just become active in the hierarchy
        internal static void ActivateTree(GameObject g)
        {
            if (g.m_IsAsset) return;
            List<MonoBehaviour> l = new List<MonoBehaviour>();
            CollectBehaviours(g, true, l);
            foreach (MonoBehaviour mb in l)
                if (!mb.m_Deferred && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Wake(mb);
        }

        // g has just become inactive in the hierarchy
        internal static void DeactivateTree(GameObject g)
        {
            if (g.m_IsAsset) return;
            List<MonoBehaviour> l = new List<MonoBehaviour>();
            CollectBehaviours(g, false, l);
            foreach (MonoBehaviour mb in l)
            {
                Coroutines.StopAll(mb);
                if (!mb.m_Destroyed) Disable(mb);
            }
        }

        internal static void Reparent(Transform t, Transform p)
        {
            GameObject g = t.m_GameObject;
            bool was = g.activeInHierarchy;
            SceneData scene = t.root.m_GameObject.m_Scene;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = p;
            if (p != null) p.m_Children.Add(t);
            else g.m_Scene = scene;
            bool now = g.activeInHierarchy;
            if (was && !now) DeactivateTree(g);
            else if (!was && now) ActivateTree(g);
        }

        internal static int RootSiblingIndex(Transform t)
        {
            SceneData s = t.m_GameObject.m_Scene;
            int i = 0;
            foreach (GameObject g in s_Objects)
            {
                if (g.m_Transform == t) return i;
                if (g.m_Transform.m_Parent == null && g.m_Scene == s) i++;
            }
            return 0;
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (obj is GameObject g) g.m_PendingDestroy = true;
            if (obj is Component c) c.m_PendingDestroy = true;
            if (t <= 0f) { if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj); }
            else s_TimedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        internal static void RunDestroyPhase()
        {
            float now = Time.time;
            for (int i = 0; i < s_TimedDestroy.Count; i++)
                if (s_TimedDestroy[i].Key <= now)
                {
                    if (!s_PendingDestroy.Contains(s_TimedDestroy[i].Value)) s_PendingDestroy.Add(s_TimedDestroy[i].Value);
                    s_TimedDestroy.RemoveAt(i); i--;
                }
            for (int guard = 0; s_PendingDestroy.Count > 0 && guard < 10; guard++)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is GameObject g) { DestroyGameObject(g); return; }
            if (obj is Transform tr) { DestroyGameObject(tr.m_GameObject); return; }
            if (obj is Component c) { DestroyComponent(c); return; }
            obj.m_Destroyed = true;
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform ch in g.m_Transform.m_Children) Collect(ch.m_GameObject, into);
        }

        static void DestroyGameObject(GameObject g)
        {
            if (g.m_Destroyed) return;
            List<GameObject> tree = new List<GameObject>();
            Collect(g, tree);
            if (!g.m_IsAsset)
            {
                List<MonoBehaviour> l = new List<MonoBehaviour>();
                CollectBehaviours(g, false, l);
                foreach (MonoBehaviour mb in l) Disable(mb);
                foreach (MonoBehaviour mb in l)
                {
                    if (!mb.m_Awoken || mb.m_Destroyed) continue;
                    MessageTable t = Messages.Table(mb.GetType());
                    if (t.OnDestroy != null) Messages.Message(mb, t.OnDestroy);
                }
            }
            if (g.m_Transform.m_Parent != null) g.m_Transform.m_Parent.m_Children.Remove(g.m_Transform);
            foreach (GameObject x in tree)
            {
                x.m_Destroyed = true;
                s_Objects.Remove(x);
                foreach (Component c in x.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) Forget(mb);
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !c.m_GameObject.m_IsAsset)
            {
                Disable(mb);
                if (mb.m_Awoken)
                {
                    MessageTable t = Messages.Table(mb.GetType());
                    if (t.OnDestroy != null) Messages.Message(mb, t.OnDestroy);
                }
            }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
            if (mb != null) Forget(mb);
        }

        static void Forget(MonoBehaviour mb)
        {
            s_Behaviours.Remove(mb);
            Coroutines.StopAll(mb);
            Invoker.Cancel(mb, null);
            if (s_Deferred != null) s_Deferred.Remove(mb);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target is Component c ? c.m_GameObject : null);
            if (g == null || g.m_Destroyed || g.m_IsAsset) return;
            if (g.m_Transform.m_Parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            g.m_Scene = SceneManager.DontDestroyScene;
        }

        // ---- find ----
        static bool Matches(GameObject g, Type type, bool includeInactive, List<Object> into, bool firstOnly)
        {
            if (!includeInactive && !g.activeInHierarchy) return false;
            // When the searched type is Object or GameObject, only the GameObject is added and its
            // components are skipped. Unity differs: searching for Object also returns components.
            if (type.IsAssignableFrom(typeof(GameObject))) { into.Add(g); return firstOnly; }
            foreach (Component c in g.m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) { into.Add(c); if (firstOnly) return true; }
            return false;
        }

        internal static Object FindFirst(Type type, bool includeInactive)
        {
            List<Object> l = new List<Object>();
            foreach (GameObject g in s_Objects) if (!g.m_Destroyed && Matches(g, type, includeInactive, l, true)) return l[0];
            return l.Count > 0 ? l[0] : null;
        }

        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            List<Object> l = new List<Object>();
            foreach (GameObject g in s_Objects) if (!g.m_Destroyed) Matches(g, type, includeInactive, l, false);
            return l;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in s_Objects)
            {
                if (g.m_Destroyed || g.name != parts[0] || !g.activeInHierarchy) continue;
                if (rootOnly && g.m_Transform.m_Parent != null) continue;
                if (parts.Length == 1) return g;
                Transform t = g.m_Transform.Find(parts[1]);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }

        // ---- frame phases ----
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 5; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
                    mb.m_Started = true;
                    any = true;
                    MessageTable t = Messages.Table(mb.GetType());
                    if (t.Start != null) Messages.Message(mb, t.Start);
                }
                if (!any) break;
            }
        }

        internal static void RunMessage(Func<MessageTable, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                MethodInfo m = pick(Messages.Table(mb.GetType()));
                if (m == null || !mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
                Messages.Call(mb, m, null);
            }
        }

        internal static void RunQuit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Awoken) continue;
                MethodInfo m = Messages.Table(mb.GetType()).OnApplicationQuit;
                if (m != null) Messages.Call(mb, m, null);
            }
        }

        internal static void RunFocus(bool focus)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Awoken) continue;
                MethodInfo m = Messages.Table(mb.GetType()).OnApplicationFocus;
                if (m != null) Messages.Call(mb, m, new object[] { focus });
            }
        }

        // wakes the components created while a scene was being built, in creation order
        internal static void WakeDeferred(List<MonoBehaviour> list)
        {
            foreach (MonoBehaviour mb in list) mb.m_Deferred = false;
            foreach (MonoBehaviour mb in list)
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Wake(mb);
        }
    }
}
