// Stand-in for the Unity engine: UnityEngine.Object (identity, null-ness of destroyed objects, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_nextId;
        int m_InstanceID = System.Threading.Interlocked.Increment(ref s_nextId);
        string m_Name;
        internal bool m_Destroyed;

        /// <summary>
        /// After the object is destroyed, this stub still reads and writes the stored name. Unity
        /// throws a MissingReferenceException when name is used on a destroyed object.
        /// </summary>
        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceID; }
        public override int GetHashCode() { return m_InstanceID; }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o == null) return false;
            return this == o;
        }
        public override string ToString() { return IsNull(this) ? "null" : (name + " (" + GetType().FullName + ")"); }

        internal static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }

        internal Object ShallowClone()
        {
            Object c = (Object)MemberwiseClone();
            c.m_InstanceID = System.Threading.Interlocked.Increment(ref s_nextId);
            c.m_Destroyed = false;
            return c;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, false, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, false, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, null, false, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false, position, rotation); }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// The allowDestroyingAssets argument is ignored, so assets are passed on like any other
        /// object. Unity refuses to destroy an asset and logs an error unless this argument is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object { return (T)Engine.FindFirst(typeof(T), false); }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return (T)Engine.FindFirst(typeof(T), includeInactive); }
        public static Object FindObjectOfType(Type type) { return Engine.FindFirst(type, false); }
        public static Object FindObjectOfType(Type type, bool includeInactive) { return Engine.FindFirst(type, includeInactive); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<Object> all = Engine.FindAll(typeof(T), includeInactive);
            T[] r = new T[all.Count];
            for (int i = 0; i < r.Length; i++) r[i] = (T)all[i];
            return r;
        }
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type, false).ToArray(); }
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) { return Engine.FindAll(type, includeInactive).ToArray(); }
    }
}
