// Stand-in for the Unity engine: Coroutine, the yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Defines what a coroutine can yield: the predicate and realtime waits answer through
    /// keepWaiting, which each MoveNext reads, and AsyncOperation records progress and, once
    /// SetDone runs, raises completed a single time, calling any handler added afterwards at once.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
        public override void Reset() { m_WaitUntil = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Coroutines.WaitKind m_Wait;
        internal int m_YieldFrame;
        internal long m_Stamp;
        internal float m_Until;
        internal Coroutine m_WaitFor;
        internal AsyncOperation m_WaitOp;
        internal List<Coroutine> m_Waiters;
        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        float m_Progress;
        Action<AsyncOperation> m_Completed;

        public bool isDone { get { return GetIsDone(); } }
        public float progress { get { return isDone ? 1f : GetProgress(); } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        protected virtual bool GetIsDone() { return m_IsDone; }
        protected virtual float GetProgress() { return m_Progress; }
        internal void SetProgress(float p) { m_Progress = p; }

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        // Marks the operation finished and raises completed (stand-ins of web requests and loads call this).
        protected internal void SetDone()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            m_Progress = 1f;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            if (c != null)
            {
                try { c(this); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
