// Stand-in for the Unity engine: Instantiate (deep copy of a GameObject hierarchy and its components' serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // the game's own code (and tests) follow Unity's serialization rules; engine and plug-in stand-ins copy all their fields
        internal static bool IsGameCode(Type t)
        {
            string n = t.Assembly.GetName().Name;
            return n.StartsWith("Program", StringComparison.Ordinal);
        }

        internal static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (IsGameCode(f.DeclaringType))
                return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(SerializeReference), false));
            return true;
        }

        // serialized fields of a type, from its most derived class down to the engine's base classes
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] r;
            if (s_Fields.TryGetValue(type, out r)) return r;
            List<FieldInfo> l = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (IsSerialized(f)) l.Add(f);
            r = l.ToArray();
            s_Fields[type] = r;
            return r;
        }

        internal static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        public static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component oc ? oc.m_GameObject : null);
            if (src == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            int savedAsset = Engine.s_AssetDepth;
            Engine.s_AssetDepth = 0;
            GameObject copy;
            try { copy = CloneTree(src, null, map, pairs); }
            finally { Engine.s_AssetDepth = savedAsset; }
            copy.name = src.name + "(Clone)";

            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map, 0);

            Transform st = src.m_Transform, ct = copy.m_Transform;
            RectTransform srt = st as RectTransform;
            Vector2 anchored = srt != null ? srt.anchoredPosition : Vector2.zero;
            Vector3 worldPos = st.position; Quaternion worldRot = st.rotation;
            if (parent != null)
            {
                ct.m_Parent = parent;
                parent.m_Children.Add(ct);
                if (pos.HasValue) { ct.position = pos.Value; ct.rotation = rot.Value; }
                else if (worldStays) { ct.position = worldPos; ct.rotation = worldRot; }
                else if (srt != null && ct is RectTransform crt) crt.anchoredPosition = anchored;
            }
            else
            {
                ct.m_LocalPosition = pos ?? worldPos;
                ct.m_LocalRotation = rot ?? worldRot;
            }

            if (Engine.s_Deferred != null)
            {
                foreach (KeyValuePair<Component, Component> p in pairs)
                    if (p.Value is MonoBehaviour mb) { mb.m_Deferred = true; Engine.s_Deferred.Add(mb); }
            }
            else if (copy.activeInHierarchy) Engine.ActivateTree(copy);

            if (original is Component c0) return map[c0];
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.name, false, null, src.m_Transform is RectTransform);
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            g.isStatic = src.isStatic;
            map[src] = g;
            Transform st = src.m_Transform, t = g.m_Transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform srt) ((RectTransform)t).CopyRectFrom(srt);
            if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }

            foreach (Component sc in src.m_Components)
            {
                if (sc is Transform) continue;
                Component c = (Component)NewInstance(sc.GetType());
                c.m_GameObject = g;
                g.m_Components.Add(c);
                if (sc is Behaviour sb) ((Behaviour)c).m_Enabled = sb.m_Enabled;
                if (c is MonoBehaviour mb) { mb.m_Order = g.m_Order; Engine.s_Behaviours.Add(mb); }
                map[sc] = c;
                pairs.Add(new KeyValuePair<Component, Component>(sc, c));
            }
            foreach (Transform ch in st.m_Children) CloneTree(ch.m_GameObject, t, map, pairs);
            return g;
        }

        static Object CloneAsset(Object original)
        {
            Object c;
            if (original is ScriptableObject && IsGameCode(original.GetType()))
            {
                c = (Object)NewInstance(original.GetType());
                CopyFields(original, c, new Dictionary<Object, Object>(), 0);
            }
            else c = original.ShallowClone();
            c.name = original.name + "(Clone)";
            return c;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = CloneValue(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null on the clone here, while Unity's serializer, outside
            // [SerializeReference] fields, gives the clone an empty array or list for a null one
            // and a fresh instance for a null field of a [Serializable] class.
            if (v == null) return null;
            if (v is Object o)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return Skip;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                // An array with more than one dimension gets a shallow copy here, while Unity does
                // not serialize such arrays at all, so in Unity the clone's field keeps whatever
                // its initializer gave.
                if (a.Rank != 1) return a.Clone();
                if (et.IsValueType || et == typeof(string)) return a.Clone();
                Array r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CloneValue(a.GetValue(i), map, depth + 1);
                    if (e == Skip) return Skip;
                    r.SetValue(e, i);
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList r = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object x in src)
                {
                    object e = CloneValue(x, map, depth + 1);
                    if (e == Skip) return Skip;
                    r.Add(e);
                }
                return r;
            }
            if (depth < 8 && t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
            {
                object r = NewInstance(t);
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            return Skip;
        }
    }
}
