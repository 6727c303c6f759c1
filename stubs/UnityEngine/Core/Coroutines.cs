// Stand-in for the Unity engine: the coroutine scheduler (resumed by EngineHost.Step in Unity's frame order).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum WaitKind { NextFrame, Seconds, EndOfFrame, FixedUpdate, Coroutine, Operation }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static long s_Stamp;

        public static void Reset() { foreach (Coroutine c in s_Running) c.m_Done = true; s_Running.Clear(); }

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started because the routine is null"); return null; }
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner.m_GameObject == null ? "" : owner.m_GameObject.name) + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Resume(c);
            return c;
        }

        static void Finish(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            s_Running.Remove(c);
            List<Coroutine> w = c.m_Waiters;
            c.m_Waiters = null;
            if (w != null)
                foreach (Coroutine o in w)
                    if (!o.m_Done && o.m_Wait == WaitKind.Coroutine && o.m_WaitFor == c) Resume(o);
        }

        static void Resume(Coroutine c)
        {
            c.m_WaitFor = null; c.m_WaitOp = null;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Messages.LogException(e); Finish(c); return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                c.m_YieldFrame = Time.frameCount;
                c.m_Stamp = ++s_Stamp;
                if (y == null) { c.m_Wait = WaitKind.NextFrame; return; }
                if (y is WaitForSeconds ws) { c.m_Wait = WaitKind.Seconds; c.m_Until = Time.time + ws.m_Seconds; return; }
                if (y is WaitForEndOfFrame) { c.m_Wait = WaitKind.EndOfFrame; return; }
                if (y is WaitForFixedUpdate) { c.m_Wait = WaitKind.FixedUpdate; return; }
                if (y is Coroutine inner)
                {
                    if (inner.m_Done) continue;
                    c.m_Wait = WaitKind.Coroutine; c.m_WaitFor = inner;
                    (inner.m_Waiters ?? (inner.m_Waiters = new List<Coroutine>())).Add(c);
                    return;
                }
                if (y is AsyncOperation op) { c.m_Wait = WaitKind.Operation; c.m_WaitOp = op; return; }
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = WaitKind.NextFrame;
                return;
            }
        }

        // Resumes every coroutine waiting on something that is due in this phase.
        public static void RunPhase(WaitKind phase)
        {
            long phaseStamp = s_Stamp;
            int frame = Time.frameCount;
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done || c.m_Stamp > phaseStamp) continue;
                bool go;
                switch (c.m_Wait)
                {
                    case WaitKind.NextFrame: go = phase == WaitKind.NextFrame && c.m_YieldFrame < frame; break;
                    case WaitKind.Seconds: go = phase == WaitKind.NextFrame && c.m_YieldFrame < frame && Time.time >= c.m_Until; break;
                    case WaitKind.Operation: go = phase == WaitKind.NextFrame && c.m_YieldFrame < frame && (c.m_WaitOp == null || c.m_WaitOp.isDone); break;
                    case WaitKind.EndOfFrame: go = phase == WaitKind.EndOfFrame; break;
                    case WaitKind.FixedUpdate: go = phase == WaitKind.FixedUpdate; break;
                    case WaitKind.Coroutine: go = phase == WaitKind.NextFrame && (c.m_WaitFor == null || c.m_WaitFor.m_Done); break;
                    default: go = false; break;
                }
                if (go) Resume(c);
            }
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Running.ToArray()) if (c.m_Owner == (object)owner && c.m_Root == routine) Finish(c);
        }
        public static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == (object)owner) Finish(routine);
        }
        public static void StopByName(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in s_Running.ToArray()) if (c.m_Owner == (object)owner && c.m_MethodName == name) Finish(c);
        }
        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running.ToArray()) if (c.m_Owner == (object)owner) Finish(c);
        }
        public static bool HasAny(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running) if (c.m_Owner == (object)owner) return true;
            return false;
        }
    }
}
