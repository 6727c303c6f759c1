/*
 * Lesson part implementing ILessionPart. Apart from OnInit its lifecycle methods are empty, and
 * IsReadyToPlay always returns false. Start calls OnInit with fixed arguments, and OnInit stores
 * the URL and path, then runs DataDownloadJob synchronously: it allocates native arrays, schedules
 * the job, waits on it with Complete and disposes every array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Unity.Jobs;
using Unity.Burst;
using Unity.Collections;
using System;
using Unity.Collections.LowLevel.Unsafe;
using DG.Tweening;

public struct DataDownloadJob : IJob
{
    public NativeArray<Int32> mResult;

    public NativeArray<byte> inStr;
    public NativeArray<byte> outStr;

    /// <summary>
    /// Decodes inStr as ASCII and writes the re-encoded bytes to outStr. ASCII uses one byte per
    /// character, so the lengths match; mResult is not written.
    /// </summary>
    public void Execute()
    {
        string text = System.Text.Encoding.ASCII.GetString(inStr.ToArray());
        outStr.CopyFrom(System.Text.Encoding.ASCII.GetBytes(text));
    }
}
public class MiniGamePart : MonoBehaviour, ILessionPart
{
    private string mDataUrl;
    private string mDataLocalPath;
    private NativeArray<Int32> mDownloadResult;
    private DataDownloadJob mDownloadJob;
    // Start is called before the first frame update
    public void Start()
    {
        OnInit("1", "2");

    }

    // Update is called once per frame
    public void Update()
    {

    }
    //Public
    //------------------
    public bool IsReadyToPlay()
    {

        return false;
    }
    public void OnInit(string dataUrl, string dataPath)
    {
        mDataUrl = dataUrl;
        mDataLocalPath = dataPath;

        mDownloadJob = new DataDownloadJob();
        mDownloadResult = new NativeArray<Int32>(1, Allocator.Persistent);
        mDownloadJob.mResult = mDownloadResult;
        mDownloadJob.inStr = new NativeArray<byte>(System.Text.Encoding.ASCII.GetBytes(mDataUrl), Allocator.TempJob);
        // outStr is sized to inStr's length because CopyFrom in Execute needs arrays of equal
        // length.
        mDownloadJob.outStr = new NativeArray<byte>(mDownloadJob.inStr.Length, Allocator.TempJob);



        JobHandle jobHandle = mDownloadJob.Schedule();
        // Complete blocks until the job has finished, which must happen before the arrays it uses
        // are disposed.
        jobHandle.Complete();
        mDownloadResult.Dispose();
        mDownloadJob.inStr.Dispose();
        mDownloadJob.outStr.Dispose();
    }
    IEnumerator DownLoadData()
    {

        // Only waits one second.
        yield return new WaitForSeconds(1);
    }

    public void OnStart()
    {
    }

    public void OnPlay()
    {
    }

    public void OnResult()
    {
    }

    public void OnDestroied()
    {
    }

}
