/*
 * Downloads files to local paths through a shared singleton that merges requests: a second request
 * for a url already in the task list only adds its callback, while a new url gets a task object
 * that downloads with retries. When the task finishes it drops itself from the list through
 * OnTaskDone and then calls every collected callback with the result, local path and asset id.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System;
using System.Threading;

class DownloadFileTaskObj
{
    public string url;
    public FileDataHandler.TaskDoneCallback taskDoneCB;
    public string localFilePath;
    public DownloadTaskStatus status;
    public int assetID;
    public CancellationTokenSource cancleToken;
    public List<FileDataHandler.DownloadFileCallback> dCallbackList = new List<FileDataHandler.DownloadFileCallback>();
    /// <summary>
    /// Set by RequestDownloadFile to RETRY_DOWNLOAD_TIMES; RetryCount counts the retries made so
    /// far.
    /// </summary>
    public int mNumOfRetry;
    
    int RetryCount = 0;

    public async UniTask<bool> DoTask()
    {
        status = DownloadTaskStatus.e_Download_Init;
        Debug.Log("[DownloadFileTaskObj]: DoTask ==== " + url);
        using (var www = UnityWebRequest.Get(url))
        {
            // The target folder is created first because DownloadHandlerFile writes straight to
            // localFilePath.
            Directory.CreateDirectory(Path.GetDirectoryName(localFilePath));
            www.downloadHandler = new DownloadHandlerFile(localFilePath);
            try
            {
                status = DownloadTaskStatus.e_Download_Doing;
                // Cancellation or a thrown request error lands in the catch below and is handled
                // like an HTTP failure.
                await www.SendWebRequest().WithCancellation(cancleToken.Token);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.Log("error URL:" + url);
                www.Dispose();
                status = DownloadTaskStatus.e_Download_Error;
                // Retries by calling DoTask again on the same object: with mNumOfRetry 3, failures
                // at RetryCount 0, 1 and 2 retry, and a fourth failure delivers false, so at most
                // four attempts.
                if (RetryCount < mNumOfRetry)
                {
                    RetryCount++;
                    await DoTask();
                }
                else
                {
                    DeliverResult(false);
                }
                return false;
            }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                Debug.Log("error URL:" + url);
                www.Dispose();
                status = DownloadTaskStatus.e_Download_Error;
                if (RetryCount < mNumOfRetry)
                {
                    RetryCount++;
                    await DoTask();
                }
                else
                {
                    DeliverResult(false);
                }
                return false;
            }
            else
            {
                www.Dispose();
                // A success delivers true once, whether it came on the first attempt or a retry.
                DeliverResult(true);
                return true;
            }
        }
    }

    /// <summary>
    /// taskDoneCB drops the task from the list before the requesters are notified, so a requester
    /// that asks for the same url again starts a fresh download.
    /// </summary>
    void DeliverResult(bool result)
    {
        if (taskDoneCB != null)
        {
            taskDoneCB.Invoke(url, result);
        }
        if (dCallbackList != null && dCallbackList.Count > 0)
        {
            foreach (FileDataHandler.DownloadFileCallback cb in dCallbackList)
            {
                if (cb != null)
                {
                    cb(result, localFilePath, assetID);
                }
            }
        }
    }
}

public class FileDataHandler
{
    public static FileDataHandler Instance = new FileDataHandler();
    int RETRY_DOWNLOAD_TIMES = 3;

    List<DownloadFileTaskObj> mListDownloadTask = new List<DownloadFileTaskObj>();

    public delegate void DownloadFileCallback(bool result, string localFilePath, int assetId);
    public delegate void TaskDoneCallback(string url, bool result);

    FileDataHandler()
    {
    }
    
    public void Init()
    {
        
    }

    public void OnTaskDone(string taskUrl, bool result)
    {
        // Matches on url only, removing the first task with that url.
        DownloadFileTaskObj t = mListDownloadTask.Find(task => task.url == taskUrl);
        if (t != null)
        {
            mListDownloadTask.Remove(t);
        }
    }

    /// <summary>
    /// Returns true in every path; a merged request returns at once, while a new one returns after
    /// its download and any retries end.
    /// </summary>
    public async UniTask<bool> RequestDownloadFile(string url, string localPath, CancellationTokenSource cancleToken, DownloadFileCallback cb, int assetID)
    {
        Debug.Log("[FileDataHandler]: RequestDownloadFile ==== " + url);
        DownloadFileTaskObj t = mListDownloadTask.Find(task => task.url == url);
        if (t != null)
        {
            t.dCallbackList.Add(cb);
            return true;
        }
        // The cancellation source and assetID of this first request serve the whole task, so later
        // merged requests share them.
        DownloadFileTaskObj tn = new DownloadFileTaskObj { url = url, localFilePath = localPath, cancleToken = cancleToken };
        tn.dCallbackList.Add(cb);
        tn.assetID = assetID;
        tn.taskDoneCB = OnTaskDone;
        tn.mNumOfRetry = RETRY_DOWNLOAD_TIMES;
        Debug.Log("[FileDataHandler]: Create new Task: ==== " + url);
        mListDownloadTask.Add(tn);
        await tn.DoTask();
        return true;
    }
}
