/*
 * Keeps downloaded lesson videos in a VideoCall folder under Application.persistentDataPath and
 * records them in a JSON config that maps each video URL to its file name. Init loads that config
 * and removes stray files. GetVideoFilePath serves a cached file or downloads one and records it,
 * and DeleteVideoFile forgets and removes one. Each change to the map is written back through
 * SaveConfigFile. VideoCallData holds static values about the last finished lesson for other code
 * to read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

public class VideoCallData
{
    public static string levelId = null;
    public static string lessonId = null;
    public static string keyLesson = null;
    /// <summary>
    /// Stays -1 until a score is set; the video call scene sets it to 100.
    /// </summary>
    public static double tempScore = -1;
}

public class VideoCallSaveData
{
    /// <summary>
    /// Keyed by full video URL and valued by the bare file name inside the VideoCall folder; the
    /// whole map is serialized into the config file.
    /// </summary>
    public Dictionary<string, string> mDataSaveList = new Dictionary<string, string>();
}

public class VideoCallDownloadCtrl 
{
    /// <summary>
    /// Single shared instance; the private constructor below keeps other code from creating
    /// another.
    /// </summary>
    public static VideoCallDownloadCtrl Instance = new VideoCallDownloadCtrl();

    private GetVideoPathCallback mGetVideoPathCallback;

    string ProfileConfigName = "p.conf";
    string DataFolder = "VideoCall";
    VideoCallSaveData mProfileData = new VideoCallSaveData();

    /// <summary>
    /// Passed to every predownload started by TriggerPreDownloadData.
    /// </summary>
    System.Threading.CancellationTokenSource mAutoDownloadToken = new System.Threading.CancellationTokenSource();

    public delegate void GetVideoPathCallback(string path, bool result);

    VideoCallDownloadCtrl()
    {
    }

    /// <summary>
    /// Call this at App's first local app.
    ///  Clean videocall folder
    /// </summary>
    public void Init()
    {
        // If the config file is absent, the empty map from the field initializer stays in place,
        // so the cleanup below deletes every file except the config.
        string sFilePath = string.Format("{0}/{1}/{2}", Application.persistentDataPath, DataFolder, ProfileConfigName);

        if ( File.Exists(sFilePath))
        {
            string sJsonFromFile = File.ReadAllText(sFilePath);

            mProfileData = JsonConvert.DeserializeObject<VideoCallSaveData>(sJsonFromFile);
        }

        //Clean files
        if( mProfileData != null)
        {
            DirectoryInfo dir = new DirectoryInfo(string.Format("{0}/{1}", Application.persistentDataPath, DataFolder));
            if (dir.Exists)
            {
                foreach (var fileInfo in dir.GetFiles())
                {
                    bool bSkip = false;
                    if ( fileInfo.Name == ProfileConfigName)
                    {
                        bSkip = true;
                        continue;
                    }

                    // A file survives only when some map entry names it; the map is scanned
                    // linearly for each file.
                    foreach (var pair in mProfileData.mDataSaveList)
                    {
                        if (fileInfo.Name == pair.Value)
                        {
                            bSkip = true;
                            break;
                        }
                    }

                    if (!bSkip)
                    {
                        fileInfo.Delete();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called when play game : start predownload data offline
    /// </summary>
    public void TriggerPreDownloadData()
    {
        // Walks the units and their lessons in list order. It starts a background download for the
        // first type 4 lesson not listed as finished for the current level, then returns, so at
        // most one download starts per call.
        if( APIRequest.instance.dataUnit.data != null )
        {
            for( int i = 0; i < APIRequest.instance.dataUnit.data.Count; ++i )
            {
                foreach( var lesson in APIRequest.instance.dataUnit.data[i].lessons )
                {
                    if (lesson.type == 4) 
                    {
                        if( APIRequest.instance.profileUser.data != null)
                        {
                            if( APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()) )
                            {
                                if( APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Contains(lesson.id.ToString()) )
                                {
                                    continue;
                                }
                                else
                                {
                                    int nextLessonFinishedId = lesson.id;
                                    string url = LocalPathUtils.domain + lesson.step.video;

                                    GetVideoFilePath(nextLessonFinishedId, url, mAutoDownloadToken, null).Forget();
                                    return;
                                }
                            }
                        }

                        {
                            int nextLessonFinishedId = lesson.id;
                            string url = LocalPathUtils.domain + lesson.step.video;

                            GetVideoFilePath(nextLessonFinishedId, url, mAutoDownloadToken, null).Forget();
                            return;
                        }
                    }
                }
            }
        }    
    }

    /// <summary>
    /// Returns the local path of the video for url. If the map already names a file that is present
    /// in the folder, that path goes to cb with true and is returned. Otherwise the video is
    /// downloaded as VideoCall_&lt;lessonId&gt;.mp4 (lesson 12 gives VideoCall_12.mp4), and null is
    /// returned on failure.
    /// </summary>
    public async UniTask<string> GetVideoFilePath(int lessonId, string url, System.Threading.CancellationTokenSource cancleToken, GetVideoPathCallback cb)
    {
        Debug.Log("[VideoCall]: GetVideoFilePath === " + url);

        if (mProfileData != null && mProfileData.mDataSaveList.ContainsKey(url) )
        {
            bool bFoundFile = false;
            DirectoryInfo dir = new DirectoryInfo(string.Format("{0}/{1}", Application.persistentDataPath, DataFolder));
            if (dir.Exists)
            {
                foreach (var fileInfo in dir.GetFiles())
                {
                    if( fileInfo.Name == mProfileData.mDataSaveList[url] )
                    {
                        bFoundFile = true;
                        break;
                    }
                }
            }

            if( bFoundFile)
            {
                string sFileFull = string.Format("{0}/{1}/{2}", Application.persistentDataPath, DataFolder, mProfileData.mDataSaveList[url]);

                if( cb != null)
                {
                    cb(sFileFull, true);
                }
                return sFileFull;
            }
        }

        string sFilePath = string.Format("{0}/{1}/{2}.mp4", Application.persistentDataPath, DataFolder, "VideoCall_" + lessonId.ToString());

        Debug.Log("[VideoCall]: GetVideoFilePath Send Request ==== " + url);

        bool result = false;
        result = await FileDataHandler.Instance.RequestDownloadFile(url, sFilePath, cancleToken, null, -1);

        // cb hears the result before the map and config are updated, so a failed download reports
        // the intended path with false.
        if( cb != null)
        {
            cb(sFilePath, result);
        }

        if( result)
        {
            // Only a successful download is recorded, so a failed one leaves no map entry and is
            // tried again on the next call.
            mProfileData.mDataSaveList[url] = "VideoCall_" + lessonId.ToString() + ".mp4";
            SaveConfigFile();
            return sFilePath;
        }

        return null;
    }

    /// <summary>
    /// Drops the map entry for url and saves the config before deleting the named file; a url with
    /// no entry deletes nothing.
    /// </summary>
    public void DeleteVideoFile(string url)
    {
        string _fileName = null;
        if( mProfileData.mDataSaveList.ContainsKey(url) )
        {
            _fileName = mProfileData.mDataSaveList[url];
            mProfileData.mDataSaveList.Remove(url);
            SaveConfigFile();
        }

        if(_fileName != null)
        {
            DirectoryInfo dir = new DirectoryInfo(string.Format("{0}/{1}", Application.persistentDataPath, DataFolder));
            if (dir.Exists)
            {
                foreach (var fileInfo in dir.GetFiles())
                {
                    if (fileInfo.Name == _fileName)
                    {
                        fileInfo.Delete();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Overwrites the whole config file with the current map; called after each change to the map.
    /// </summary>
    void SaveConfigFile()
    {
        if (mProfileData != null)
        {
            var sSaveJson = Newtonsoft.Json.JsonConvert.SerializeObject(mProfileData);

            string sFilePath = string.Format("{0}/{1}/{2}", Application.persistentDataPath, DataFolder, ProfileConfigName);
            File.WriteAllText(sFilePath, sSaveJson);
        }
    }
}
