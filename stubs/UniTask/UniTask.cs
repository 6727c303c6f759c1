// Stand-in for the UniTask plug-in: UniTask, UniTask<T>, UniTaskVoid and their async method builders (everything runs on the engine's main loop).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>The state behind a pending task. Continuations run synchronously when it completes (always on the main loop).</summary>
    internal class Promise
    {
        enum State { Pending, Succeeded, Faulted, Canceled }
        State state;
        ExceptionDispatchInfo error;
        List<Action> continuations;

        public bool IsCompleted => state != State.Pending;
        public bool IsCanceled => state == State.Canceled;
        internal Exception Error => error?.SourceException;

        /// <summary>
        /// Every continuation is kept, and the outcome stays readable after completion, so one task
        /// here can be awaited any number of times; UniTask itself allows a task to be awaited only
        /// once, because the sources behind its tasks are pooled and reused.
        /// </summary>
        public void OnCompleted(Action continuation)
        {
            if (IsCompleted) { continuation(); return; }
            (continuations ??= new List<Action>()).Add(continuation);
        }

        public bool TrySetException(Exception e)
        {
            if (IsCompleted) return false;
            state = e is OperationCanceledException ? State.Canceled : State.Faulted;
            error = ExceptionDispatchInfo.Capture(e);
            Finish();
            return true;
        }

        public bool TrySetCanceled(CancellationToken token = default) => TrySetException(new OperationCanceledException(token));

        protected bool Succeed()
        {
            if (IsCompleted) return false;
            state = State.Succeeded;
            Finish();
            return true;
        }

        public bool TrySetResult() => Succeed();

        void Finish()
        {
            var list = continuations;
            continuations = null;
            if (list == null) return;
            foreach (var c in list)
            {
                try { c(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public void ThrowIfNotSucceeded()
        {
            if (state == State.Pending) throw new InvalidOperationException("The task has not completed yet.");
            error?.Throw();
        }
    }

    internal sealed class Promise<T> : Promise
    {
        T result;
        public bool TrySetResult(T value)
        {
            if (IsCompleted) return false;
            result = value;
            return Succeed();
        }
        public T GetResult() { ThrowIfNotSucceeded(); return result; }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        internal readonly Promise promise;   // null: already completed
        internal UniTask(Promise promise) { this.promise = promise; }

        public Awaiter GetAwaiter() => new Awaiter(promise);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Promise promise;
            internal Awaiter(Promise promise) { this.promise = promise; }
            public bool IsCompleted => promise == null || promise.IsCompleted;
            public void GetResult() { promise?.ThrowIfNotSucceeded(); }
            public void OnCompleted(Action continuation) { if (promise == null) continuation(); else promise.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Promise<T> promise;  // null: completed with value
        readonly T value;
        internal UniTask(Promise<T> promise) { this.promise = promise; value = default; }
        public UniTask(T value) { promise = null; this.value = value; }

        public Awaiter GetAwaiter() => new Awaiter(this);

        /// <summary>The same task without its result.</summary>
        public static implicit operator UniTask(UniTask<T> task) => new UniTask(task.promise);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> task;
            internal Awaiter(UniTask<T> task) { this.task = task; }
            public bool IsCompleted => task.promise == null || task.promise.IsCompleted;
            public T GetResult() => task.promise == null ? task.value : task.promise.GetResult();
            public void OnCompleted(Action continuation) { if (task.promise == null) continuation(); else task.promise.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    /// <summary>The return type of a fire-and-forget async method.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }

    /// <summary>Runs a boxed state machine's next step.</summary>
    internal sealed class StateMachineRunner<TStateMachine> where TStateMachine : IAsyncStateMachine
    {
        public TStateMachine stateMachine;
        public readonly Action MoveNext;
        public StateMachineRunner() { MoveNext = Run; }
        void Run() => stateMachine.MoveNext();
    }

    public struct AsyncUniTaskMethodBuilder
    {
        Promise promise;
        Action moveNext;
        Exception syncError;

        public static AsyncUniTaskMethodBuilder Create() => default;

        public UniTask Task
        {
            get
            {
                if (promise != null) return new UniTask(promise);
                if (syncError != null) { promise = new Promise(); promise.TrySetException(syncError); return new UniTask(promise); }
                return default;
            }
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetException(Exception exception)
        {
            if (promise == null) syncError = exception; else promise.TrySetException(exception);
        }

        public void SetResult() { promise?.TrySetResult(); }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            Prepare(ref stateMachine);
            awaiter.OnCompleted(moveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            Prepare(ref stateMachine);
            awaiter.UnsafeOnCompleted(moveNext);
        }

        void Prepare<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            if (moveNext != null) return;
            promise ??= new Promise();
            var runner = new StateMachineRunner<TStateMachine>();
            moveNext = runner.MoveNext;          // set before the copy, so the boxed copy has them
            runner.stateMachine = stateMachine;
        }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        Promise<T> promise;
        Action moveNext;
        Exception syncError;
        T result;

        public static AsyncUniTaskMethodBuilder<T> Create() => default;

        public UniTask<T> Task
        {
            get
            {
                if (promise != null) return new UniTask<T>(promise);
                if (syncError != null) { promise = new Promise<T>(); promise.TrySetException(syncError); return new UniTask<T>(promise); }
                return new UniTask<T>(result);
            }
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetException(Exception exception)
        {
            if (promise == null) syncError = exception; else promise.TrySetException(exception);
        }

        public void SetResult(T value)
        {
            if (promise == null) result = value; else promise.TrySetResult(value);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            Prepare(ref stateMachine);
            awaiter.OnCompleted(moveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            Prepare(ref stateMachine);
            awaiter.UnsafeOnCompleted(moveNext);
        }

        void Prepare<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            if (moveNext != null) return;
            promise ??= new Promise<T>();
            var runner = new StateMachineRunner<TStateMachine>();
            moveNext = runner.MoveNext;
            runner.stateMachine = stateMachine;
        }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        Action moveNext;

        public static AsyncUniTaskVoidMethodBuilder Create() => default;
        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult() { }

        /// <summary>Nobody awaits a UniTaskVoid: its error is logged (a cancellation is not, as the plug-in does).</summary>
        public void SetException(Exception exception) => UniTaskExtensions.Report(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            Prepare(ref stateMachine);
            awaiter.OnCompleted(moveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            Prepare(ref stateMachine);
            awaiter.UnsafeOnCompleted(moveNext);
        }

        void Prepare<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            if (moveNext != null) return;
            var runner = new StateMachineRunner<TStateMachine>();
            moveNext = runner.MoveNext;
            runner.stateMachine = stateMachine;
        }
    }
}
