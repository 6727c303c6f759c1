// Stand-in for the Unity engine: JsonUtility with Unity's rules (public and [SerializeField] fields only), read and written through Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] r;
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out r)) return r;
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !Cloner.IsCoreBase(t); t = t.BaseType) chain.Insert(0, t);
                List<FieldInfo> l = new List<FieldInfo>();
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(Flags))
                    {
                        if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false)) continue;
                        if (!Serializable(f.FieldType, true)) continue;
                        l.Add(f);
                    }
                r = l.ToArray();
                s_Fields[type] = r;
            }
            return r;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

        static bool Serializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t)) return allowCollection && Serializable(ElementType(t), false);
            if (t.IsGenericTypeDefinition || t.IsAbstract || t.IsInterface) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        // ---- write ----
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            JObject o = WriteObject(obj, 0);
            // Newtonsoft's indented layout uses two spaces per level, where Unity's pretty print
            // uses four, so pretty output differs from Unity's in whitespace.
            return o.ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        static JObject WriteObject(object obj, int depth)
        {
            JObject o = new JObject();
            foreach (FieldInfo f in Fields(obj.GetType())) o[f.Name] = WriteValue(f.GetValue(obj), f.FieldType, depth + 1);
            return o;
        }

        static JToken WriteValue(object v, Type t, int depth)
        {
            if (t == typeof(string)) return new JValue((string)v ?? "");
            if (t.IsEnum) return new JValue(Convert.ToInt64(v));
            if (t.IsPrimitive || t == typeof(decimal)) return new JValue(v);
            Type et = ElementType(t);
            if (et != null)
            {
                JArray a = new JArray();
                if (v != null) foreach (object e in (IEnumerable)v) a.Add(WriteValue(e, et, depth + 1));
                return a;
            }
            if (depth > MaxDepth) return new JObject();
            if (v == null) v = New(t);
            return v == null ? new JObject() : WriteObject(v, depth);
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); } catch (Exception) { return null; }
        }

        // ---- read ----
        static JObject Parse(string json)
        {
            JToken tok;
            try
            {
                using (JsonTextReader r = new JsonTextReader(new System.IO.StringReader(json)))
                {
                    r.DateParseHandling = DateParseHandling.None;
                    r.FloatParseHandling = FloatParseHandling.Double;
                    tok = JToken.ReadFrom(r);
                }
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            JObject o = tok as JObject;
            if (o == null) throw new ArgumentException("JSON must represent an object type.");
            return o;
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            JObject o = Parse(json);
            object obj = New(type);
            if (obj == null) throw new ArgumentException("Cannot create an instance of type '" + type.Name + "'");
            obj = ReadObject(o, obj, 0);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json) || objectToOverwrite == null) return;
            ReadObject(Parse(json), objectToOverwrite, 0);
        }

        static object ReadObject(JObject o, object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                JToken tok;
                object cur = f.GetValue(obj);
                if (o.TryGetValue(f.Name, out tok))
                {
                    object v;
                    if (TryRead(tok, f.FieldType, cur, depth + 1, out v)) f.SetValue(obj, v);
                }
                else if (cur == null) f.SetValue(obj, Blank(f.FieldType, depth + 1));
            }
            return obj;
        }

        // what Unity's serializer leaves in a field it has no value for: never null
        static object Blank(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (t.IsValueType || depth > MaxDepth) return null;
            object o = New(t);
            if (o != null)
                foreach (FieldInfo f in Fields(t))
                    if (f.GetValue(o) == null) f.SetValue(o, Blank(f.FieldType, depth + 1));
            return o;
        }

        static bool TryRead(JToken tok, Type t, object cur, int depth, out object value)
        {
            value = null;
            try
            {
                if (t == typeof(string))
                {
                    value = tok.Type == JTokenType.Null ? "" : tok.Type == JTokenType.Object || tok.Type == JTokenType.Array ? tok.ToString(Formatting.None) : (string)tok;
                    return true;
                }
                if (t.IsEnum)
                {
                    if (tok.Type == JTokenType.Integer) { value = Enum.ToObject(t, (long)tok); return true; }
                    if (tok.Type == JTokenType.Float) { value = Enum.ToObject(t, (long)(double)tok); return true; }
                    return false;
                }
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    if (tok.Type == JTokenType.Null || tok.Type == JTokenType.Object || tok.Type == JTokenType.Array) return false;
                    if (t == typeof(bool) && (tok.Type == JTokenType.Integer)) { value = (long)tok != 0; return true; }
                    if ((t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte) || t == typeof(uint) || t == typeof(ulong)) && tok.Type == JTokenType.Float)
                    { value = Convert.ChangeType(Math.Truncate((double)tok), t); return true; }
                    value = tok.ToObject(t);
                    return true;
                }
                Type et = ElementType(t);
                if (et != null)
                {
                    JArray a = tok as JArray;
                    IList items = new List<object>();
                    if (a != null)
                        foreach (JToken e in a)
                        {
                            object ev;
                            items.Add(TryRead(e, et, null, depth + 1, out ev) ? ev : Blank(et, depth + 1) ?? (et.IsValueType ? Activator.CreateInstance(et) : null));
                        }
                    if (t.IsArray)
                    {
                        Array arr = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                        value = arr;
                    }
                    else
                    {
                        IList l = (IList)Activator.CreateInstance(t);
                        foreach (object x in items) l.Add(x);
                        value = l;
                    }
                    return true;
                }
                if (depth > MaxDepth) return false;
                JObject jo = tok as JObject;
                object target = cur ?? New(t);
                if (target == null) return false;
                if (jo != null) target = ReadObject(jo, target, depth);
                else target = Blank(t, depth) ?? target;
                value = target;
                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
