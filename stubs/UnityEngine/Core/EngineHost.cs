// Stand-in for the Unity engine: EngineHost, the stand-in-only frame loop that the player, the tests and other stand-ins drive.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// Each Step advances game time by exactly this fixed amount, whereas Unity measures each
        /// frame's real duration, so frame timing here never depends on how long a frame takes to
        /// run.
        /// </summary>
        public const float FrameStep = 1f / 30f;

        public static event Action OnReset;
        public static event Action OnUpdate;
        public static event Action<string> Heard;
        public static Dictionary<string, Action> SceneTable = new Dictionary<string, Action>();

        internal static bool s_InFrame;
        static readonly object s_Lock = new object();
        static List<Action> s_Posted = new List<Action>();
        static readonly List<Task> s_Requests = new List<Task>();
        static readonly List<KeyValuePair<Action, AsyncOperation>> s_Loads = new List<KeyValuePair<Action, AsyncOperation>>();

        // true once the game called Application.Quit
        public static bool QuitRequested { get { return Application.s_QuitRequested; } }

        // the main thread's context, as in the engine: an await started in game code goes on at the next frame
        sealed class FrameContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { EngineHost.Post(() => d(state)); }
            public override SynchronizationContext CreateCopy() { return this; }
        }
        static readonly FrameContext s_Context = new FrameContext();

        public static void Reset(string persistentDataPath)
        {
            SynchronizationContext.SetSynchronizationContext(s_Context);
            s_InFrame = false;
            Engine.Reset();
            Coroutines.Reset();
            Invoker.Reset();
            Time.Reset();
            Input.Reset();
            ResetInput();
            Screen.Reset();
            Random.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            AssetBundle.Reset();
            SceneManager.Reset();
            Application.ClearEvents();
            Application.s_QuitRequested = false;
            lock (s_Lock) { s_Posted.Clear(); s_Requests.Clear(); }
            s_Loads.Clear();
            if (persistentDataPath != null) Application.SetPersistentDataPath(persistentDataPath);
            Action r = OnReset;
            if (r != null) r();
        }

        public static void Post(Action a)
        {
            if (a == null) return;
            lock (s_Lock) s_Posted.Add(a);
        }

        public static void TrackRequest(Task t)
        {
            if (t == null) return;
            lock (s_Lock) s_Requests.Add(t);
        }

        internal static void QueueLoad(Action load, AsyncOperation op)
        {
            s_Loads.Add(new KeyValuePair<Action, AsyncOperation>(load, op));
        }

        public static void Say(string text)
        {
            Action<string> h = Heard;
            if (h != null) h(text);
        }

        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            Engine.s_AssetDepth++;
            GameObject g;
            try
            {
                bool rect = false;
                if (components != null)
                    foreach (Type t in components)
                        if (t != null && (t == typeof(RectTransform) || t.Namespace != null && t.Namespace.StartsWith("UnityEngine.UI"))) rect = true;
                g = new GameObject(name, true, null, rect);
                if (components != null) foreach (Type t in components) if (t != null) g.AddComponent(t);
                foreach (Component c in g.m_Components.ToArray()) Placeholders.Fill(c, 0);
            }
            finally { Engine.s_AssetDepth--; }
            return g;
        }

        public static void Step()
        {
            if (s_InFrame) return;
            s_InFrame = true;
            SynchronizationContext.SetSynchronizationContext(s_Context);
            try
            {
                // 1. posted actions (UniTask continuations, finished async loads)
                List<Action> posted;
                lock (s_Lock) { posted = s_Posted; s_Posted = new List<Action>(); }
                foreach (Action a in posted)
                {
                    try { a(); } catch (Exception e) { Messages.LogException(e); }
                }
                // 2. in-flight web requests: game time does not run ahead of the network
                Task[] tasks;
                lock (s_Lock) { tasks = s_Requests.ToArray(); s_Requests.Clear(); }
                foreach (Task t in tasks)
                {
                    // Every tracked task is waited on until it ends before time advances, blocking
                    // the frame, while Unity keeps running frames as a request proceeds; a task
                    // that fails has its exception dropped here rather than logged.
                    try { t.Wait(); } catch (Exception) { }
                }
                // scene loads asked for since the last frame
                RunLoads();
                // 3. time
                Time.Advance(FrameStep);
                // 4. Start
                Engine.RunStarts();
                // 5. FixedUpdate (as many fixed steps as fit) and WaitForFixedUpdate
                while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6f)
                {
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    Time.s_InFixed = true;
                    try { Engine.RunMessage(m => m.FixedUpdate); }
                    finally { Time.s_InFixed = false; }
                    Coroutines.RunPhase(Coroutines.WaitKind.FixedUpdate);
                }
                // contacts the host asked for, then the mouse on colliders (input events come before Update)
                RunContacts();
                RunMouse();
                // 6. Update
                Engine.RunMessage(m => m.Update);
                // 7. coroutines
                Coroutines.RunPhase(Coroutines.WaitKind.NextFrame);
                // 8. OnUpdate (tweens)
                Action u = OnUpdate;
                if (u != null)
                {
                    try { u(); } catch (Exception e) { Messages.LogException(e); }
                }
                // 9. Invoke timers
                Invoker.Run();
                // 10. LateUpdate
                Engine.RunMessage(m => m.LateUpdate);
                // 11. WaitForEndOfFrame
                Coroutines.RunPhase(Coroutines.WaitKind.EndOfFrame);
                // 12. objects destroyed this frame
                Engine.RunDestroyPhase();
            }
            finally { s_InFrame = false; }
        }

        static void RunLoads()
        {
            while (s_Loads.Count > 0)
            {
                KeyValuePair<Action, AsyncOperation> l = s_Loads[0];
                if (l.Value != null && !l.Value.allowSceneActivation) break;
                s_Loads.RemoveAt(0);
                try { l.Key(); } catch (Exception e) { Messages.LogException(e); }
                if (l.Value != null) l.Value.SetDone();
            }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }

        public static void RunFor(float gameSeconds)
        {
            int n = (int)Math.Ceiling(gameSeconds / FrameStep - 1e-4);
            RunFrames(n);
        }

        public static bool RunUntil(Func<bool> done, float maxGameSeconds)
        {
            int n = (int)Math.Ceiling(maxGameSeconds / FrameStep - 1e-4);
            for (int i = 0; i < n; i++)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        // the player's window loses (false) or gets back (true) the focus: OnApplicationFocus to every component
        public static void Focus(bool focus)
        {
            Engine.RunFocus(focus);
        }

        public static void Quit()
        {
            Engine.RunQuit();
            Application.RaiseQuitting();
        }
    }
}
