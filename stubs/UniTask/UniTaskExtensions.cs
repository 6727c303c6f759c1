// Stand-in for the UniTask plug-in: Forget, AttachExternalCancellation, awaiting AsyncOperation / UnityWebRequest, UnityWebRequestException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        /// <summary>Logs a task error nobody awaits; a cancellation is dropped silently, as the plug-in does.</summary>
        internal static void Report(Exception e)
        {
            if (e is OperationCanceledException) return;
            Debug.LogException(e);
        }

        public static void Forget(this UniTask task)
        {
            var awaiter = task.GetAwaiter();
            awaiter.OnCompleted(() =>
            {
                try { awaiter.GetResult(); }
                catch (Exception e) { Report(e); }
            });
        }

        public static void Forget<T>(this UniTask<T> task)
        {
            var awaiter = task.GetAwaiter();
            awaiter.OnCompleted(() =>
            {
                try { awaiter.GetResult(); }
                catch (Exception e) { Report(e); }
            });
        }

        /// <summary>The task, ended early with OperationCanceledException when the token is cancelled (the work itself goes on).</summary>
        public static UniTask AttachExternalCancellation(this UniTask task, CancellationToken cancellationToken)
        {
            if (!cancellationToken.CanBeCanceled) return task;
            var p = new Promise();
            if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return new UniTask(p); }
            var reg = cancellationToken.Register(() => p.TrySetCanceled(cancellationToken));
            var awaiter = task.GetAwaiter();
            awaiter.OnCompleted(() =>
            {
                reg.Dispose();
                try { awaiter.GetResult(); p.TrySetResult(); }
                catch (Exception e) { p.TrySetException(e); }
            });
            return new UniTask(p);
        }

        public static UniTask<T> AttachExternalCancellation<T>(this UniTask<T> task, CancellationToken cancellationToken)
        {
            if (!cancellationToken.CanBeCanceled) return task;
            var p = new Promise<T>();
            if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return new UniTask<T>(p); }
            var reg = cancellationToken.Register(() => p.TrySetCanceled(cancellationToken));
            var awaiter = task.GetAwaiter();
            awaiter.OnCompleted(() =>
            {
                reg.Dispose();
                try { p.TrySetResult(awaiter.GetResult()); }
                catch (Exception e) { p.TrySetException(e); }
            });
            return new UniTask<T>(p);
        }
    }

    /// <summary>await on engine async operations: checked each frame until done.</summary>
    public static class UnityAsyncExtensions
    {
        public static UniTask.Awaiter GetAwaiter(this AsyncOperation asyncOperation)
        {
            if (asyncOperation.isDone) return UniTask.CompletedTask.GetAwaiter();
            var p = new Promise();
            // In this stub, an operation that is not yet done is polled once a frame on FrameLoop.
            // The await therefore resumes on the first EngineHost.OnUpdate pass after isDone turns
            // true, whereas UniTask resumes from the operation's completed event.
            FrameLoop.Add(() => asyncOperation.isDone && p.TrySetResult());
            return new UniTask(p).GetAwaiter();
        }

        public static UniTask<UnityWebRequest>.Awaiter GetAwaiter(this UnityWebRequestAsyncOperation asyncOperation)
            => WithCancellation(asyncOperation, CancellationToken.None).GetAwaiter();

        /// <summary>The finished request; a failed one throws UnityWebRequestException; a cancel aborts it and throws OperationCanceledException.</summary>
        public static UniTask<UnityWebRequest> WithCancellation(this UnityWebRequestAsyncOperation asyncOperation, CancellationToken cancellationToken)
        {
            var p = new Promise<UnityWebRequest>();
            Func<bool> check = () =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    asyncOperation.webRequest.Abort();
                    p.TrySetCanceled(cancellationToken);
                    return true;
                }
                if (!asyncOperation.isDone) return false;
                var req = asyncOperation.webRequest;
                if (req.result == UnityWebRequest.Result.ConnectionError || req.result == UnityWebRequest.Result.ProtocolError
                    || req.result == UnityWebRequest.Result.DataProcessingError)
                    p.TrySetException(new UnityWebRequestException(req));
                else
                    p.TrySetResult(req);
                return true;
            };
            if (!check()) FrameLoop.Add(check);
            return new UniTask<UnityWebRequest>(p);
        }
    }

    /// <summary>await on an IEnumerator: stepped on the frame loop as a coroutine would be (first step at once).</summary>
    public static class EnumeratorAsyncExtensions
    {
        public static UniTask.Awaiter GetAwaiter(this IEnumerator enumerator)
        {
            var p = new Promise();
            var stack = new Stack<IEnumerator>();
            stack.Push(enumerator);
            float waitSeconds = 0f;
            AsyncOperation waitOp = null;
            Func<bool> step = () =>
            {
                if (waitSeconds > 0f) { waitSeconds -= Time.deltaTime; if (waitSeconds > 0f) return false; }
                if (waitOp != null) { if (!waitOp.isDone) return false; waitOp = null; }
                while (true)
                {
                    var top = stack.Peek();
                    try
                    {
                        if (!top.MoveNext())
                        {
                            stack.Pop();
                            if (stack.Count == 0) { p.TrySetResult(); return true; }
                            continue;
                        }
                    }
                    catch (Exception e) { p.TrySetException(e); return true; }
                    switch (top.Current)
                    {
                        case null: return false;
                        case WaitForSeconds w: waitSeconds = Seconds(w); if (waitSeconds > 0f) return false; continue;
                        case IEnumerator nested: stack.Push(nested); continue;   // includes CustomYieldInstruction
                        case AsyncOperation op: if (op.isDone) continue; waitOp = op; return false;
                        default: return false;
                    }
                }
            };
            if (!step()) FrameLoop.Add(step);
            return new UniTask(p).GetAwaiter();
        }

        static readonly FieldInfo secondsField = typeof(WaitForSeconds).GetField("m_Seconds", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        static float Seconds(WaitForSeconds w) => secondsField == null ? 0f : (float)secondsField.GetValue(w);
    }

    public class UnityWebRequestException : Exception
    {
        public UnityWebRequest UnityWebRequest { get; }
        public UnityWebRequest.Result Result { get; }
        public string Error { get; }
        public string Text { get; }
        public long ResponseCode { get; }
        string msg;

        public UnityWebRequestException(UnityWebRequest unityWebRequest)
        {
            UnityWebRequest = unityWebRequest;
            Result = unityWebRequest.result;
            Error = unityWebRequest.error;
            ResponseCode = unityWebRequest.responseCode;
            try { Text = unityWebRequest.downloadHandler?.text; } catch (Exception) { Text = null; }
        }

        public override string Message
            => msg ??= string.IsNullOrEmpty(Text) ? Error : Error + Environment.NewLine + Text;
    }
}

namespace Cysharp.Threading.Tasks.Triggers
{
    /// <summary>src imports this namespace (CategoryDetailLoader) and uses none of its triggers: a component whose token is cancelled on destroy.</summary>
    public sealed class AsyncDestroyTrigger : MonoBehaviour
    {
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        public CancellationToken CancellationToken => cts.Token;
        void OnDestroy() { cts.Cancel(); }
    }
}
