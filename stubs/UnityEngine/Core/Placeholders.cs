// Stand-in for the Unity engine: blank placeholders for the serialized references a scene or prefab would have wired.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Fills the null serialized fields of a component with blanks, recursing into nested
    /// serializable game classes and into the child objects it makes, each to a bounded depth. Null
    /// arrays and lists become empty and null strings become "", as Unity's serializer leaves them,
    /// but a null object reference gets a new child GameObject, component or blank asset, where
    /// Unity would leave it unassigned. Blanks made for prefabs while a scene is built are
    /// recorded, and DropReplaced destroys those whose field was later set to another object.
    /// </summary>
    internal static class Placeholders
    {
        const int MaxDepth = 2;

        // fills the null serialized fields of c; depth 0 = a component of the scene or prefab itself
        internal static void Fill(Component c, int depth)
        {
            if (c == null || c.m_Destroyed || depth >= MaxDepth) return;
            FillObject(c, c.m_GameObject, depth, 0);
        }

        static void FillObject(object target, GameObject owner, int depth, int nesting)
        {
            foreach (FieldInfo f in Cloner.Fields(target.GetType()))
            {
                if (!Cloner.IsGameCode(f.DeclaringType) && !f.IsPublic) continue;
                if (f.IsInitOnly) continue;
                object v = f.GetValue(target);
                Type t = f.FieldType;
                if (v != null)
                {
                    if (v is Object || t.IsValueType || v is string) continue;
                    if (nesting < 3 && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable) && Cloner.IsGameCode(t))
                        FillObject(v, owner, depth, nesting + 1);
                    continue;
                }
                object p = Make(t, f.Name, owner, depth, nesting);
                if (p != null) f.SetValue(target, p);
                GameObject blank = p as GameObject ?? (p as Component)?.gameObject;
                if (blank != null && owner != null && owner.m_IsAsset && Engine.s_Deferred != null) s_Blanks.Add(Tuple.Create(target, f, blank));
            }
        }

        // the blank children of prefabs made while a scene is built, with the field each fills
        static readonly List<Tuple<object, FieldInfo, GameObject>> s_Blanks = new List<Tuple<object, FieldInfo, GameObject>>();

        // at the end of the build: the blank children whose fields the scene table has set to its own objects go, so that
        // a name reaches the table's object
        internal static void DropReplaced()
        {
            foreach (Tuple<object, FieldInfo, GameObject> b in s_Blanks)
            {
                object v = b.Item2.GetValue(b.Item1);
                if (b.Item3 != null && (v as GameObject ?? (v as Component)?.gameObject) != b.Item3) Object.DestroyImmediate(b.Item3);
            }
            s_Blanks.Clear();
        }

        static object Make(Type t, string name, GameObject owner, int depth, int nesting)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t == typeof(string)) return "";
            if (!typeof(Object).IsAssignableFrom(t))
            {
                if (nesting < 3 && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && Cloner.IsGameCode(t)
                    && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    && !typeof(Delegate).IsAssignableFrom(t))
                {
                    object o = Cloner.NewInstance(t);
                    FillObject(o, owner, depth, nesting + 1);
                    return o;
                }
                return null;
            }
            if (t.IsAbstract && typeof(Component).IsAssignableFrom(t)) t = OnlyConcrete(t) ?? t;   // e.g. TMP_Text: the scene holds its one concrete kind
            if (t == typeof(Object) || t.IsAbstract && t.FullName != "UnityEngine.Texture") return null;
            if (t == typeof(GameObject))
            {
                return Child(owner, name, null, depth);
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                GameObject g = Child(owner, name, t, depth);
                return typeof(Transform).IsAssignableFrom(t) ? (object)g.transform : g.GetComponent(t);
            }
            Object a = Resources.CreateBlank(t, name);
            if (a is ScriptableObject && depth + 1 < MaxDepth) FillObject(a, null, depth + 1, 0);
            return a;
        }

        // the single non-abstract subclass of an abstract component type in its own assembly, or null
        static Type OnlyConcrete(Type t)
        {
            Type found = null;
            foreach (Type x in t.Assembly.GetTypes())
                if (!x.IsAbstract && t.IsAssignableFrom(x))
                {
                    if (found != null) return null;
                    found = x;
                }
            return found;
        }

        static GameObject Child(GameObject owner, string name, Type component, int depth)
        {
            bool asset = owner == null || owner.m_IsAsset;
            if (asset) Engine.s_AssetDepth++;
            GameObject g;
            try
            {
                g = new GameObject(name, asset, null, component == typeof(RectTransform) || (owner != null && owner.m_Transform is RectTransform));
                if (owner != null)
                {
                    Transform t = g.m_Transform;
                    t.m_Parent = owner.m_Transform;
                    owner.m_Transform.m_Children.Add(t);
                }
                if (component != null && !typeof(Transform).IsAssignableFrom(component)) g.AddComponent(component);
                foreach (Component c in g.m_Components.ToArray()) Fill(c, depth + 1);
            }
            finally { if (asset) Engine.s_AssetDepth--; }
            return g;
        }
    }
}
