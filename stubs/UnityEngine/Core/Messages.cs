// Stand-in for the Unity engine: how the engine finds and calls messages (Awake, Update, Invoke, SendMessage...) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class MessageTable
    {
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationFocus;
    }

    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, MessageTable> s_Tables = new Dictionary<Type, MessageTable>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static MessageTable Table(Type t)
        {
            MessageTable m;
            if (s_Tables.TryGetValue(t, out m)) return m;
            m = new MessageTable
            {
                Awake = Find(t, "Awake", 0), OnEnable = Find(t, "OnEnable", 0), Start = Find(t, "Start", 0),
                Update = Find(t, "Update", 0), LateUpdate = Find(t, "LateUpdate", 0), FixedUpdate = Find(t, "FixedUpdate", 0),
                OnDisable = Find(t, "OnDisable", 0), OnDestroy = Find(t, "OnDestroy", 0), OnApplicationQuit = Find(t, "OnApplicationQuit", 0),
                OnApplicationFocus = Find(t, "OnApplicationFocus", -1),
            };
            s_Tables[t] = m;
            return m;
        }

        // argCount -1: 0 or 1 parameter (SendMessage); 0: no parameters.
        public static MethodInfo Find(Type t, string name, int argCount)
        {
            var key = (t, name, argCount);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type c = t; c != null && c != typeof(MonoBehaviour) && c != typeof(object); c = c.BaseType)
            {
                foreach (MethodInfo mi in c.GetMethods(Flags))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    int n = mi.GetParameters().Length;
                    if (n == 0 || (argCount < 0 && n == 1)) { if (found == null || n == 0) found = mi; }
                }
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        public static string Where(Exception e)
        {
            string st = e.StackTrace;
            if (string.IsNullOrEmpty(st)) return "";
            string first = st.Split('\n')[0].Trim();
            if (first.StartsWith("at ")) first = first.Substring(3);
            int p = first.IndexOf(" in ", StringComparison.Ordinal);
            if (p > 0) first = first.Substring(0, p);
            return " (at " + first + ")";
        }

        public static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            if (!Debug.unityLogger.logEnabled) return;
            Debug.Emit(LogType.Exception, e.GetType().Name + ": " + e.Message + Where(e), e.StackTrace);
        }

        // Calls a message; an IEnumerator result runs as a coroutine (IEnumerator Start()). Exceptions are logged.
        public static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try
            {
                object r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                return r;
            }
            catch (Exception e) { LogException(e); return null; }
        }

        public static void Message(MonoBehaviour target, MethodInfo m)
        {
            object r = Call(target, m, null);
            IEnumerator e = r as IEnumerator;
            if (e != null && target.m_GameObject != null && target.m_GameObject.activeInHierarchy) Coroutines.Start(target, e, null);
        }

        public static IEnumerator CallForEnumerator(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, -1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return Call(target, m, args) as IEnumerator;
        }

        public static bool Send(GameObject g, string name, object value)
        {
            bool any = false;
            foreach (Component c in g.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = Find(mb.GetType(), name, -1);
                if (m == null) continue;
                any = true;
                object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
                Call(mb, m, args);
            }
            return any;
        }
    }

    internal static class Invoker
    {
        sealed class Entry { public MonoBehaviour Target; public string Method; public float Due; public float Repeat; public long Seq; }
        static readonly List<Entry> s_Entries = new List<Entry>();
        static long s_Seq;

        public static void Reset() { s_Entries.Clear(); }

        public static void Add(MonoBehaviour mb, string method, float time, float repeat)
        {
            if (repeat == 0f) repeat = 0.0001f;
            s_Entries.Add(new Entry { Target = mb, Method = method, Due = Time.time + Math.Max(0f, time), Repeat = repeat, Seq = s_Seq++ });
        }
        public static void Cancel(MonoBehaviour mb, string method)
        {
            s_Entries.RemoveAll(e => e.Target == (object)mb && (method == null || e.Method == method));
        }
        public static bool IsInvoking(MonoBehaviour mb, string method)
        {
            foreach (Entry e in s_Entries) if (e.Target == (object)mb && (method == null || e.Method == method)) return true;
            return false;
        }

        public static void Run()
        {
            float now = Time.time;
            List<Entry> due = s_Entries.FindAll(e => e.Due <= now);
            due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Seq.CompareTo(b.Seq));
            foreach (Entry e in due)
            {
                if (!s_Entries.Contains(e)) continue;
                if (e.Target.m_Destroyed) { s_Entries.Remove(e); continue; }
                if (e.Repeat > 0f) e.Due += e.Repeat; else s_Entries.Remove(e);
                MethodInfo m = Messages.Find(e.Target.GetType(), e.Method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called."); continue; }
                Messages.Call(e.Target, m, null);
            }
        }
    }
}
