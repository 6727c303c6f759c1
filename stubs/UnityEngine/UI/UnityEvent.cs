// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent and UnityAction; only what the game's scripts call).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>Holds run-time listeners; Invoke calls each, logging an exception from one and going on.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        // Run-time listeners are not copied when an object is instantiated (as in Unity).
        [NonSerialized] private List<Delegate> listeners;

        protected void AddDelegate(Delegate d)
        {
            if (d == null) return;
            if (listeners == null) listeners = new List<Delegate>();
            listeners.Add(d);
        }

        protected void RemoveDelegate(Delegate d)
        {
            if (listeners == null) return;
            int i = listeners.IndexOf(d);
            if (i >= 0) listeners.RemoveAt(i);
        }

        public void RemoveAllListeners() { listeners?.Clear(); }

        // Listeners wired in the Inspector, as a bundle's prefab gives them: the target GameObject and the method's name,
        // called before the run-time listeners, as in Unity.
        [Newtonsoft.Json.JsonProperty] private List<PersistentCall> m_PersistentCalls;
        [Serializable] public class PersistentCall { public Object m_Target; public string m_MethodName; }

        public int GetPersistentEventCount() { return m_PersistentCalls == null ? 0 : m_PersistentCalls.Count; }

        protected void InvokeEach<TD>(Action<TD> call) where TD : Delegate
        {
            if (m_PersistentCalls != null)
                foreach (PersistentCall p in m_PersistentCalls)
                {
                    // Unity calls the named method on the target object itself, passing the
                    // event's argument or a stored one. Here only a GameObject target gets a
                    // SendMessage with no argument, and any other target is skipped.
                    try { (p.m_Target as GameObject)?.SendMessage(p.m_MethodName); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            if (listeners == null || listeners.Count == 0) return;
            foreach (Delegate d in listeners.ToArray())
            {
                // In Unity an exception from a listener leaves Invoke, and the listeners after it
                // are not called.
                try { call((TD)d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
        public void Invoke() { InvokeEach<UnityAction>(d => d()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0) { InvokeEach<UnityAction<T0>>(d => d(arg0)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeEach<UnityAction<T0, T1>>(d => d(arg0, arg1)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeEach<UnityAction<T0, T1, T2>>(d => d(arg0, arg1, arg2)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { InvokeEach<UnityAction<T0, T1, T2, T3>>(d => d(arg0, arg1, arg2, arg3)); }
    }
}
