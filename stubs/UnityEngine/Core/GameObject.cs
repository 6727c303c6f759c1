// Stand-in for the Unity engine: GameObject (components, activation, tags, Find, messages).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;             // a prefab asset: in no scene, no lifecycle
        internal SceneData m_Scene;          // for root objects: the scene they belong to
        internal bool m_PendingDestroy;
        internal int m_Order;                // creation order
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Engine.CreatingAsset, (Type[])null) { }
        public GameObject(string name, params Type[] components) : this(name, Engine.CreatingAsset, components) { }

        internal GameObject(string name, bool asset, Type[] components, bool rect = false)
        {
            base.name = name;
            m_IsAsset = asset;
            Transform t = rect ? new RectTransform() : new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            Engine.Register(this);
            if (components != null)
                foreach (Type c in components) AddComponent(c);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_IsAsset) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool isStatic { get; set; }
        /// <summary>
        /// The layer is stored as given with no range check, whereas Unity accepts only layers 0 to
        /// 31 and reports an error for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any non-empty string is taken as a tag and null or empty becomes Untagged, whereas Unity
        /// rejects a tag not defined in its tag manager; CompareTag below is likewise a plain
        /// string comparison without Unity's error for an undefined tag.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        public Scene scene { get { SceneData s = m_Transform.root.m_GameObject.m_Scene; return new Scene(s); } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was && !now) Engine.DeactivateTree(this);
            else if (!was && now) Engine.ActivateTree(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && (!(component is Object o) || o); }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components) if (c is T t) results.Add(t);
        }
        public Component[] GetComponents(Type type)
        {
            List<Component> l = new List<Component>();
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component c = GetComponent(type);   // the object it is called on is searched even when inactive
            if (c != null) return c;
            foreach (Transform ch in m_Transform.m_Children)
            {
                if (!includeInactive && !ch.m_GameObject.activeInHierarchy) continue;
                c = ch.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); CollectChildren(this, includeInactive, results); }
        static void CollectChildren<T>(GameObject g, bool includeInactive, List<T> results)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (Component c in g.m_Components) if (c is T t) results.Add(t);
            foreach (Transform ch in g.m_Transform.m_Children) CollectChildren(ch.m_GameObject, includeInactive, results);
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> l = new List<Component>();
            CollectChildren(this, includeInactive, l);
            l.RemoveAll(c => !type.IsInstanceOfType(c));
            return l.ToArray();
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                Component c = t.m_GameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                foreach (Component c in t.m_GameObject.m_Components) if (c is T x) l.Add(x);
            }
            return l.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = Broadcast(this, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject g, string m, object p)
        {
            if (!g.activeInHierarchy) return false;
            bool any = Messages.Send(g, m, p);
            foreach (Transform ch in g.m_Transform.m_Children.ToArray()) any |= Broadcast(ch.m_GameObject, m, p);
            return any;
        }

        // ---- static finders ----
        public static GameObject Find(string name) { return Engine.FindGameObject(name); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Engine.LiveObjects()) if (g.m_Tag == tag && g.activeInHierarchy) return g;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject g in Engine.LiveObjects()) if (g.m_Tag == tag && g.activeInHierarchy) l.Add(g);
            return l.ToArray();
        }
    }
}
