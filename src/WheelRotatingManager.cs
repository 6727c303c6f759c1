/*
 * Rotates every registered wheel transform about Z to an angle proportional to the horizontal
 * scroll position of the MyScrollRect on the same object. The rotation runs as a Burst-compiled
 * parallel transform job, scheduled only when the scroll value changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Unity.Jobs;
using Unity.Burst;
using UnityEngine.Jobs;

public class WheelRotatingManager:MonoBehaviour
{
    MyScrollRect scroll;
    List<Transform> wheels;
    TransformAccessArray wheelsArray;
    WheelRotateJob rotateJob;
    JobHandle rotateHandle;
    private void Awake()
    {
        scroll = GetComponent<MyScrollRect>();
        scroll.onValueChanged.AddListener(OnScroll);
        wheels = new List<Transform>();
        rotateJob = new WheelRotateJob();
    }

    public void AddWheel(Transform wheel)
    {
        wheels.Add(wheel);
    }

    public void OnScroll(Vector2 valueChange)
    {
        if (valueChange.sqrMagnitude > Mathf.Epsilon)
        {
            if (!wheelsArray.isCreated)
            {
                // Built on first use from the wheels added so far; it is rebuilt only after
                // OnDisable disposes it.
                wheelsArray = new TransformAccessArray(wheels.ToArray());
            }
            // The angle is absolute, not cumulative: a position of 0.1 gives 1500 degrees.
            rotateJob.delta = scroll.horizontalNormalizedPosition * 15000;
            // The previous job must finish before the shared job struct and array are reused.
            rotateHandle.Complete();
            rotateHandle = rotateJob.Schedule(wheelsArray);
        }
    }
    private void OnDisable()
    {
        if (wheelsArray.isCreated)
        {
            // Any running job must complete before its TransformAccessArray can be disposed.
            rotateHandle.Complete();
            wheelsArray.Dispose();
        }
    }
}
[BurstCompile]
public struct WheelRotateJob : IJobParallelForTransform
{
    public float delta;
    public void Execute(int index, TransformAccess transform)
    {
        transform.localRotation = Quaternion.Euler(0, 0, delta);
    }
}
