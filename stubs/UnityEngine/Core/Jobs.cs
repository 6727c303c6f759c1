// Stand-in for Unity's job system (Unity.Jobs, Unity.Collections, Unity.Burst, UnityEngine.Jobs): jobs run at once on the calling thread.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public enum Allocator { Invalid = 0, None = 1, Temp = 2, TempJob = 3, Persistent = 4 }
    public enum NativeArrayOptions { UninitializedMemory = 0, ClearMemory = 1 }

    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        T[] m_Array;
        /// <summary>
        /// The allocator and options are ignored. The memory is always a fresh zeroed managed
        /// array, even for UninitializedMemory, which in Unity leaves the contents undefined.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory) { m_Array = new T[length]; }
        public NativeArray(T[] array, Allocator allocator) { m_Array = (T[])array.Clone(); }
        T[] Checked { get { if (m_Array == null) throw new InvalidOperationException("The NativeArray has not been allocated or has been deallocated."); return m_Array; } }
        public bool IsCreated { get { return m_Array != null; } }
        public int Length { get { return Checked.Length; } }
        public T this[int index] { get { return Checked[index]; } set { Checked[index] = value; } }
        public T[] ToArray() { return (T[])Checked.Clone(); }
        public void CopyFrom(T[] array)
        {
            if (array.Length != Checked.Length) throw new ArgumentException("source and destination length must be the same");
            Array.Copy(array, m_Array, array.Length);
        }
        public void CopyTo(T[] array) { Array.Copy(Checked, array, m_Array.Length); }
        public void Dispose() { Checked.GetType(); m_Array = null; }
        public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)Checked).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    internal static class NamespaceAnchor { }
}

namespace Unity.Burst
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Assembly)]
    public class BurstCompileAttribute : Attribute { }
}

namespace Unity.Burst.Intrinsics
{
    internal static class NamespaceAnchor { }
}

namespace Unity.Jobs
{
    public interface IJob { void Execute(); }
    public interface IJobParallelFor { void Execute(int index); }

    public struct JobHandle
    {
        public bool IsCompleted { get { return true; } }
        public void Complete() { }
        public static void ScheduleBatchedJobs() { }
        public static JobHandle CombineDependencies(JobHandle a, JobHandle b) { return default(JobHandle); }
    }

    public static class IJobExtensions
    {
        /// <summary>
        /// Execute runs at once on the calling thread, so the job is done when Schedule returns.
        /// Unity queues it for worker threads and runs it after dependsOn completes.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default(JobHandle)) where T : struct, IJob { jobData.Execute(); return default(JobHandle); }
        public static void Run<T>(this T jobData) where T : struct, IJob { jobData.Execute(); }
    }

    public static class IJobParallelForExtensions
    {
        /// <summary>
        /// Indices run one by one in ascending order on the calling thread, and innerloopBatchCount
        /// is ignored. Unity splits them into batches across worker threads in no fixed order.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default(JobHandle)) where T : struct, IJobParallelFor
        {
            for (int i = 0; i < arrayLength; i++) jobData.Execute(i);
            return default(JobHandle);
        }
    }
}

namespace UnityEngine.Jobs
{
    using Unity.Jobs;

    public struct TransformAccess
    {
        readonly Transform m_T;
        internal TransformAccess(Transform t) { m_T = t; }
        public Vector3 position { get { return m_T.position; } set { m_T.position = value; } }
        public Quaternion rotation { get { return m_T.rotation; } set { m_T.rotation = value; } }
        public Vector3 localPosition { get { return m_T.localPosition; } set { m_T.localPosition = value; } }
        public Quaternion localRotation { get { return m_T.localRotation; } set { m_T.localRotation = value; } }
        public Vector3 localScale { get { return m_T.localScale; } set { m_T.localScale = value; } }
        public bool isValid { get { return m_T != null; } }
    }

    public struct TransformAccessArray : IDisposable
    {
        Transform[] m_Transforms;
        public TransformAccessArray(Transform[] transforms, int desiredJobCount = -1) { m_Transforms = (Transform[])transforms.Clone(); }
        public TransformAccessArray(int capacity, int desiredJobCount = -1) { m_Transforms = new Transform[0]; }
        public bool isCreated { get { return m_Transforms != null; } }
        public int length { get { return m_Transforms == null ? 0 : m_Transforms.Length; } }
        public Transform this[int index] { get { return m_Transforms[index]; } set { m_Transforms[index] = value; } }
        public void Dispose() { m_Transforms = null; }
    }

    public interface IJobParallelForTransform { void Execute(int index, TransformAccess transform); }

    public static class IJobParallelForTransformExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms, JobHandle dependsOn = default(JobHandle)) where T : struct, IJobParallelForTransform
        {
            for (int i = 0; i < transforms.length; i++)
                if (transforms[i] != null) jobData.Execute(i, new TransformAccess(transforms[i]));
            return default(JobHandle);
        }
    }
}
