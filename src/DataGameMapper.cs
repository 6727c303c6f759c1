/*
 * Downloads the images, audio clips, videos and bundle files that the exercises of a lesson part
 * need, and files them in GameDataPool.resources under each exercise id. A start call resets the
 * shared counters, creates a cancellation source and walks the part's step ids. For each exercise,
 * FillResoucreGame first adds the expected file count to totalFileLoad and then starts a
 * fire-and-forget loader chosen by the platform code. A loader fetches its files one after
 * another, with up to four tries per file, and raises fileLoaded after each success, while loaders
 * of different exercises run side by side. StartNewData checks every frame until fileLoaded equals
 * totalFileLoad and then raises the success callbacks. The counters and the cancellation source
 * are static, so every instance shares them, while keyLoadVideo and the callback lists belong to
 * one instance.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;
using System.Threading;
using UnityEngine.Video;

public class DataGameMapper
{
    #region delegate

    /// <summary>
    /// One signature serves both error and success callbacks. Errors pass the failing URL, -1 and
    /// the exception or request error text. Success passes an empty message, -1 and an empty
    /// string. A handler can tell the two apart only by the list it was registered in, since the
    /// code value is -1 either way.
    /// </summary>
    public delegate void DownloadErrorCB(string msg, int errorCode, string errorString);

    /// <summary>
    /// Handlers are kept in registration order and never removed. Registering the same delegate
    /// twice makes it run twice for every reported failure.
    /// </summary>
    public void RegisterDownloadError(DownloadErrorCB cb)
    {
        mListDownloadHandler.Add(cb);
    }

    /// <summary>
    /// Success handlers are raised by StartNewData, either once all counted files of a part are in
    /// or at once when the part is already marked done. StartNewDataNgam raises none.
    /// </summary>
    public void RegisterDownloadSuccess(DownloadErrorCB cb)
    {
        mListDownloadSuccesHandler.Add(cb);
    }

    /// <summary>
    /// Called once per failed request attempt, not once per failed file, so a file that fails all
    /// four tries reports four errors. It runs inside the catch or error branch of the download
    /// method, so a handler that throws skips the later handlers and propagates out of that
    /// download method.
    /// </summary>
    private void DeliverDownloadError(string msg, int errorCode, string errorString)
    {
        foreach (DownloadErrorCB downloader in mListDownloadHandler)
        {
            downloader(msg, errorCode, errorString);
        }
    }

    /// <summary>
    /// Runs every success handler in registration order with the fixed empty arguments described on
    /// the delegate.
    /// </summary>
    private void DeliverDownloadSuccess(string msg, int errorCode, string errorString)
    {
        foreach (DownloadErrorCB downloader in mListDownloadSuccesHandler)
        {
            downloader(msg, errorCode, errorString);
        }
    }

    #endregion

    #region Setup resourceGame and get UrlFile Download

    /// <summary>
    /// Shared by every instance and every loader. Each await reads this field when it starts, so
    /// replacing the source affects only awaits begun after the swap, while awaits already pending
    /// keep the old token. The field stays null until StartNewData, StartNewDataNgam or
    /// SetCancellationToken assigns it.
    /// </summary>
    static CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Expected number of files for the current run, summed by the Cal_ methods through
    /// CountingTotalFiles before each loader starts.
    /// </summary>
    public static int totalFileLoad = 0;
    /// <summary>
    /// How many of the counted files are videos. It rises together with totalFileLoad whenever a
    /// counter finds a non-empty video path.
    /// </summary>
    public static int videoFilesNumber = 0;
    /// <summary>
    /// Files actually obtained so far. Only the ShowLogFilesDownloaded overloads raise it, and the
    /// start methods wait for it to equal totalFileLoad.
    /// </summary>
    public static int fileLoaded = 0;
    /// <summary>
    /// Raised once per failed request attempt in GetAudioClip, GetSprite and SaveFile, so a single
    /// file can add up to four.
    /// </summary>
    public static int errorTimesDownload = 0;

    /// <summary>
    /// Cancels every pending request and wait that uses the current token, then installs a fresh
    /// source so later downloads can run. If the source is already cancelled, nothing happens and
    /// the cancelled source stays until a start method replaces it. The field is read without a
    /// null check, so it must have been assigned before this is called.
    /// </summary>
    public static void UseCancellationTokenSource()
    {
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
            // Cancelling ends the WaitUntil in the start methods and every WithCancellation or
            // AttachExternalCancellation await on this token. A waiting StartNewData then throws
            // out before its success callbacks, and each loader stops at its current await.
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
            // The old source is disposed before the swap, so the next run starts with an
            // uncancelled token.
            _cancellationTokenSource = new CancellationTokenSource();
        }
    }

    /// <summary>
    /// Starts loading every exercise of a part and raises the success callbacks when all counted
    /// files are in. The part must exist in LessonAndPartIdentity.partIdentity, because its status
    /// is read without a null check.
    /// </summary>
    public async UniTaskVoid StartNewData(int id)
    {
        Debug.Log("[dl] StartNewData:" + id);
        // The counters return to zero so this run's target is not shifted by files counted or
        // loaded in an earlier run.
        ResetCounterFiles();
        // Only partIdentity is searched for the status, although PrepareListGame also looks in
        // partIdentityNgam when it resolves the steps.
        PartResourcesStatus partStatus = LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == id);
        // For a part already marked done, the loaders still run and refill GameDataPool, but
        // success is raised right away while they keep working in the background.
        if (partStatus.statusDoneResources)
        {
            // The previous source is replaced without being cancelled. Loaders read the field at
            // each await, so any loader still running from an earlier call continues its later
            // awaits under this new token.
            _cancellationTokenSource = new CancellationTokenSource();
            PrepareResources(id);
            DeliverDownloadSuccess("", -1, "");
        }
        else
        {
            _cancellationTokenSource = new CancellationTokenSource();
            PrepareResources(id);
            // PrepareResources has already counted every file synchronously, because
            // CountingTotalFiles runs before each loader inside the step loop, so totalFileLoad is
            // final before this wait first checks. The check runs once per Update frame, and
            // cancellation throws out of the wait and skips the rest of the method. If a file
            // fails all its tries, fileLoaded never reaches the total, and only cancellation ends
            // the wait.
            await UniTask.WaitUntil(() => fileLoaded == totalFileLoad, PlayerLoopTiming.Update, _cancellationTokenSource.Token);
            Debug.Log(fileLoaded + "/" + totalFileLoad);
            if (fileLoaded == totalFileLoad)
            {
                // Marking the entry done makes the next StartNewData for the same part raise
                // success without waiting.
                partStatus.statusDoneResources = true;
                DeliverDownloadSuccess("", -1, "");
            }
        }
    }

    /// <summary>
    /// Loads a part's exercises under an explicit lesson id and marks the part done once all
    /// counted files are in. It raises no success callback. The counters are not reset here, so
    /// totalFileLoad and fileLoaded build on whatever the previous run left, and the wait compares
    /// the combined values.
    /// </summary>
    public async UniTaskVoid StartNewDataNgam(int idLession, int id, bool downForCurrentLevel)
    {
        List<PartResourcesStatus> lstAllPartResources = new List<PartResourcesStatus>();
        // downForCurrentLevel only chooses which list is searched for the entry whose status gets
        // flagged. PrepareListGame searches both lists whatever this flag is.
        if (downForCurrentLevel)
        {
            lstAllPartResources.AddRange(LessonAndPartIdentity.partIdentity);
        }
        else
        {
            lstAllPartResources.AddRange(LessonAndPartIdentity.partIdentityNgam);
        }

        foreach (var myvare in lstAllPartResources)
        {
            Debug.Log("[download] lstAllPartResources:" + myvare.listStepsId);
        }
        
        // Find returns null when no entry in the chosen list has this partIdentity.
        PartResourcesStatus partStatus = lstAllPartResources.Find(a => a.partIdentity == id);
        Debug.Log("[download] result22:"+ partStatus);
        if (partStatus != null)
        {
            Debug.Log("[download] statusDoneResources2:" + partStatus.statusDoneResources + ", idLession:"+ idLession +"ipart: "+ id);
          
        }
        Debug.Log("[download] result3, idLession:"+ idLession +"ipart: "+ id);
        Debug.Log("[download] result3:"+ id);
        
        // As in StartNewData, the shared source is replaced without cancelling the old one.
        _cancellationTokenSource = new CancellationTokenSource();
        PrepareResources(idLession, id);
        // Same per-frame wait as StartNewData. Cancellation throws out of it and leaves the part's
        // status untouched.
        await UniTask.WaitUntil(() => fileLoaded == totalFileLoad, PlayerLoopTiming.Update, _cancellationTokenSource.Token);
        Debug.Log(fileLoaded + "/" + totalFileLoad);
        if (fileLoaded == totalFileLoad)
        {
            Debug.Log("[download] finish download ngam:" + id);
            // Sets the flag that lets a later StartNewData on this entry skip its wait.
            partStatus.statusDoneResources = true;
        }
    }

    /// <summary>
    /// Must run before a new set of files is counted, because the wait compares absolute values and
    /// leftovers from an earlier run would shift the target.
    /// </summary>
    public void ResetCounterFiles()
    {
        totalFileLoad = 0;
        videoFilesNumber = 0;
        fileLoaded = 0;
        errorTimesDownload = 0;
    }


    /// <summary>
    /// Every exercise of the part is stored under the lesson currently held by DataManager.
    /// </summary>
    void PrepareResources(int partID)
    {
        CheckConditionForDataPool();
        Debug.Log("[download] partID:"+partID);
        PrepareListGame(partID);

    }

    /// <summary>
    /// Same as the one-argument overload, except that the exercises are loaded under the lesson id
    /// given by the caller.
    /// </summary>
    void PrepareResources(int idLession, int partID)
    {
        Debug.Log("[download] PrepareResources: idLession" + idLession);
        CheckConditionForDataPool();
        Debug.Log("[download] partID:" + partID);
        PrepareListGame(idLession, partID);
    }

    /// <summary>
    /// Creates the shared pool on first use. An existing dictionary keeps its entries, because each
    /// loader replaces only its own exercise's entry.
    /// </summary>
    public void CheckConditionForDataPool()
    {
        if (GameDataPool.resources == null)
        {
            GameDataPool.resources = new Dictionary<string, ResourceGame>();
        }
    }

    /// <summary>
    /// Resolves the part and hands each step id to FillResoucreGame. The part must be in
    /// partIdentity or partIdentityNgam, since listStepsId is read outside the try block without a
    /// check.
    /// </summary>
    void PrepareListGame(int partID)
    {
        Debug.Log("[download] partID 22" +partID);
        List<PartResourcesStatus> lstAllPartResources = new List<PartResourcesStatus>();
        // partIdentity entries are added first, so when both lists hold the same partIdentity, the
        // Find below returns the one from partIdentity.
        lstAllPartResources.AddRange(LessonAndPartIdentity.partIdentity);
        lstAllPartResources.AddRange(LessonAndPartIdentity.partIdentityNgam);
        Debug.Log("[download] lstAllPartResources"+ lstAllPartResources.Count);

        PartResourcesStatus part = lstAllPartResources.Find(x => x.partIdentity == partID);
        // The try covers only the log line.
        try
        {
            Debug.Log("[download] part.listStepsId2" + part.listStepsId);
        }
        catch (Exception)
        {
        }
        
        // Each step id is an exercise id. The loaders are started without being awaited, so all
        // steps download side by side while their counts are added synchronously in this loop.
        for (int i2 = 0; i2 < part.listStepsId.Count; i2++)
        {
            // The current lesson is read from DataManager on every iteration and turned into text,
            // the form the loaders and path helpers take.
            string id = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
            FillResoucreGame(id, part.listStepsId[i2]);
        }
    }
    /// <summary>
    /// Same walk as the overload above, using the caller's lesson id for every exercise.
    /// </summary>
    void PrepareListGame(int idLession, int partID)
    {
        Debug.Log("[download] partID 22" +partID);
        List<PartResourcesStatus> lstAllPartResources = new List<PartResourcesStatus>();
        lstAllPartResources.AddRange(LessonAndPartIdentity.partIdentity);
        lstAllPartResources.AddRange(LessonAndPartIdentity.partIdentityNgam);
        Debug.Log("[download] lstAllPartResources"+ lstAllPartResources.Count);

        PartResourcesStatus part = lstAllPartResources.Find(x => x.partIdentity == partID);
        try
        {
            Debug.Log("[download] part.listStepsId2" + part.listStepsId);
        }
        catch (Exception)
        {
        }
        
        for (int i2 = 0; i2 < part.listStepsId.Count; i2++)
        {
            // idLession + "" gives the decimal text of the id, so lesson 12 becomes "12".
            FillResoucreGame(idLession+"", part.listStepsId[i2]);
        }
    }
    
    /// <summary>
    /// Counts and then starts loading one exercise. Its data comes from APIRequest.instance.dicData
    /// keyed by the id as text, and a stored null value makes the call do nothing. A non-empty
    /// pack_file_window takes priority over the platform code. Platforms without a case here
    /// neither count nor load, so they never hold up the wait.
    /// </summary>
    void FillResoucreGame(string idLession, int exerciseid)
    {
        Data data = APIRequest.instance.dicData[exerciseid + ""];
        if (data != null)
        {
            // The platform is the integer before the first dot of platform_code: "13.2" gives 13
            // and "6" gives 6. Text that is not a number in that position makes int.Parse throw.
            int mPlatformId = int.Parse(data.platform_code.Split('.')[0]);
            if (!string.IsNullOrEmpty(data.pack_file_window))
            {
                // CountingTotalFiles treats 1000 as a bundle and counts it as exactly one file.
                CountingTotalFiles(exerciseid + "", 1000);
                GetBundleGameData(idLession, exerciseid + "");
                Debug.Log("[download] result8:" + exerciseid);
                return;
            }

            // Each case adds the exercise's files to the total first and then fires its loader
            // without awaiting it. The loader runs synchronously up to its first pending await and
            // finishes on later frames.
            switch (mPlatformId)
            {
                case 6:
                    CountingTotalFiles(exerciseid + "", 6);
                    GetDataGameVietChu(idLession + "", exerciseid + "");

                    break;
                case 3:
                    CountingTotalFiles(exerciseid + "", 3);
                    GetDataGameKeoTha(idLession + "", exerciseid + "");
                    break;
                // Platforms 9, 10 and 11 add nothing to the count and start no loader.
                case 9:
                    break;
                case 10:
                    break;
                case 1:
                    CountingTotalFiles(exerciseid + "", 1);
                    AddKey(idLession + "", exerciseid + "");
                    break;
                case 2:
                    CountingTotalFiles(exerciseid + "", 2);
                    AddKey_2(idLession + "", exerciseid + "");
                    break;
                case 8:
                    CountingTotalFiles(exerciseid + "", 8);
                    GetDataGameSpeech(idLession + "", exerciseid + "");
                    break;
                case 4:
                    CountingTotalFiles(exerciseid + "", 4);
                    AddKey_4(idLession + "", exerciseid + "");
                    break;
                // Platform 7 is counted by its main video alone, the only file GetDataGameVideo
                // fetches.
                case 7:
                    CountingTotalFiles(exerciseid + "", 7);
                    GetDataGameVideo(idLession + "", exerciseid + "");
                    break;
                case 11:
                    break;
                case 13:
                    CountingTotalFiles(exerciseid + "", 13);
                    GetDataGame2New(idLession + "", exerciseid + "");
                    break;
                case 12:
                    CountingTotalFiles(exerciseid + "", 12);
                    AddKey_12(idLession + "", exerciseid + "");
                    break;
                case 14:
                    CountingTotalFiles(exerciseid + "", 14);
                    GetDataGameFlashCard(idLession + "", exerciseid + "");
                    break;
                case 15:
                    CountingTotalFiles(exerciseid + "", 15);
                    GetDataGameThuyetTrinh(idLession + "", exerciseid + "");
                    break;
                case 16:
                    CountingTotalFiles(exerciseid + "", 16);
                    GetDataGameKaraoke(idLession + "", exerciseid + "");
                    break;
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Rebuilds one exercise's pool entry and starts its loader without touching totalFileLoad,
    /// although the loaders still raise fileLoaded for each file they obtain. Loaders receive a
    /// null lesson id, which they replace with the current DataManager lesson when they build video
    /// paths. For a bundle, only the local path is recorded and nothing is downloaded.
    /// </summary>
    public void SetupResources(int exerciseID)
    {
        string id = exerciseID + "";
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        // An empty entry is stored first so the exercise has one even for bundles and for
        // platforms without a loader. Each loader below then swaps in a new ResourceGame of its
        // own.
        if (GameDataPool.resources.ContainsKey(id))
        {
            GameDataPool.resources[id] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(id, resourceUni);
        }

        // The pool entry above has already been written even if this data turns out to be null.
        Data data = APIRequest.instance.dicData[id];
        if (data != null)
        {
            // A bundle gets only its path from GetCategoryDetailItemData. Nothing is fetched or
            // counted for it here.
            if (!string.IsNullOrEmpty(data.pack_file_window))
            {
                string path = LocalPathUtils.GetCategoryDetailItemData(id);
                GameDataPool.resources[id].mBundleDataPath = path;
                return;
            }

            int mPlatformId = int.Parse(data.platform_code.Split('.')[0]);

            // Platforms without a case, such as 9, 10 and 11, keep the empty entry made above.
            switch (mPlatformId)
            {
                case 1:
                    AddKey(null, id);
                    break;
                case 2:
                    AddKey_2(null, id);
                    break;
                case 3:
                    GetDataGameKeoTha(null, id);
                    break;
                case 4:
                    AddKey_4(null, id);
                    break;
                case 6:
                    GetDataGameVietChu(null, id);
                    break;
                case 7:
                    GetDataGameVideo(null, id);
                    break;
                case 8:
                    GetDataGameSpeech(null, id);
                    break;
                case 12:
                    AddKey_12(null, id);
                    break;
                case 13:
                    GetDataGame2New(null, id);
                    break;
                case 14:
                    GetDataGameFlashCard(null, id);
                    break;
                case 15:
                    GetDataGameThuyetTrinh(null, id);
                    break;
                case 16:
                    GetDataGameKaraoke(null, id);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Adds one exercise's expected file count to totalFileLoad and its videos to videoFilesNumber.
    /// Each Cal_ method counts the same non-empty paths that its platform's loader fetches, so a
    /// fully successful load raises fileLoaded by exactly this amount.
    /// </summary>
    void CountingTotalFiles(string exerciseid, int mPlatformId)
    {
        Data data = APIRequest.instance.dicData[exerciseid];
        // 1000 marks a bundle exercise, which is counted by its pack file alone.
        if (mPlatformId == 1000)
        {
            Cal_TotalFilesMiniGame(data);
            return;
        }

        switch (mPlatformId)
        {
            case 6:
                Cal_TotalFilesPlatform_6(data);
                break;
            case 3:
                Cal_TotalFilesPlatform_3(data);
                break;
            // Platforms 5, 9 and 10 count nothing.
            case 9:
            case 10:
            case 5:
                break;
            case 1:
                Cal_TotalFilesPlatform_1(data);
                break;
            case 2:
                Cal_TotalFilesPlatform_2(data);
                break;
            case 8:
                Cal_TotalFilesPlatform_8(data);
                break;
            case 4:
                Cal_TotalFilesPlatform_4(data);
                break;
            // Platform 7 uses the platform 16 counter, which counts only the main video.
            case 7:
                Cal_TotalFilesPlatform_16(data);
                break;
            case 11:
                Cal_TotalFilesPlatform_11(data);
                break;
            case 13:
                Cal_TotalFilesPlatform_13(data);
                break;
            case 12:
                Cal_TotalFilesPlatform_12(data);
                break;
            case 14:
                Cal_TotalFilesPlatform_14(data);
                break;
            case 15:
                Cal_TotalFilesPlatform_15(data);
                break;
            case 16:
                Cal_TotalFilesPlatform_16(data);
                break;
        }
    }

    /// <summary>
    /// Counts the files GetDataGameVietChu fetches. For example, an image, two questions each with
    /// voice and image, and one answer with three nodes that set only file_path give 1 + 4 + 3 = 8.
    /// </summary>
    void Cal_TotalFilesPlatform_6(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            // A video counts once toward totalFileLoad and once toward videoFilesNumber.
            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        // questions, answers and every resource list must be non-null, because their Count is read
        // without a check. An empty list simply adds nothing.
        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }

        for (int a = 0; a < dataGame.answers.Count; a++)
        {
            for (int n = 0; n < dataGame.answers[a].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].file_path))
                {
                    totalFileLoad++;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].voice_path))
                {
                    totalFileLoad++;
                }
            }
        }
    }

    /// <summary>
    /// Counts only question voices and images, the two kinds of file GetDataGameFlashCard fetches.
    /// </summary>
    void Cal_TotalFilesPlatform_14(Data dataGame)
    {
        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }
    }

    /// <summary>
    /// Counts each question's video, voice and image, matching GetDataGameThuyetTrinh. Three
    /// questions with all three set give 9.
    /// </summary>
    void Cal_TotalFilesPlatform_15(Data dataGame)
    {
        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].video))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }
    }

    /// <summary>
    /// Only the main video is counted, because the platform 7 and 16 loaders fetch nothing else.
    /// </summary>
    void Cal_TotalFilesPlatform_16(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }
    }

    /// <summary>
    /// Counts what GetDataGameKeoTha fetches: background, video, question voices and images, answer
    /// node images and voices, and selection images.
    /// </summary>
    void Cal_TotalFilesPlatform_3(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }

        for (int a = 0; a < dataGame.answers.Count; a++)
        {
            for (int n = 0; n < dataGame.answers[a].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].file_path))
                {
                    totalFileLoad++;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].voice_path))
                {
                    totalFileLoad++;
                }
            }
        }

        // Each selection adds one file for every resource entry with a non-empty image.
        for (int i = 0; i < dataGame.selections.Count; i++)
        {
            for (int n = 0; n < dataGame.selections[i].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.selections[i].resource[n].image))
                {
                    totalFileLoad++;
                }
            }
        }
    }

    /// <summary>
    /// A bundle is a single file. The pack path is checked again here, although FillResoucreGame
    /// routes to this method only when it is set.
    /// </summary>
    void Cal_TotalFilesMiniGame(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.pack_file_window))
        {
            totalFileLoad++;
        }
    }

    /// <summary>
    /// Counts what AddKey fetches, the same set as platform 3.
    /// </summary>
    void Cal_TotalFilesPlatform_1(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }

        for (int a = 0; a < dataGame.answers.Count; a++)
        {
            for (int n = 0; n < dataGame.answers[a].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].file_path))
                {
                    totalFileLoad++;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].voice_path))
                {
                    totalFileLoad++;
                }
            }
        }

        // The Count test only skips an empty loop; a null selections list would still throw on it.
        if (dataGame.selections.Count > 0)
        {
            for (int i = 0; i < dataGame.selections.Count; i++)
            {
                for (int n = 0; n < dataGame.selections[i].resource.Count; n++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[i].resource[n].image))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts what AddKey_2 fetches, the same set as platform 1.
    /// </summary>
    void Cal_TotalFilesPlatform_2(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }

        for (int a = 0; a < dataGame.answers.Count; a++)
        {
            for (int n = 0; n < dataGame.answers[a].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].file_path))
                {
                    totalFileLoad++;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].voice_path))
                {
                    totalFileLoad++;
                }
            }
        }

        if (dataGame.selections.Count > 0)
        {
            for (int i = 0; i < dataGame.selections.Count; i++)
            {
                for (int n = 0; n < dataGame.selections[i].resource.Count; n++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[i].resource[n].image))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts what GetDataGameSpeech fetches. Answer node voices are left out because that loader
    /// fetches only answer images. The question voices counted here are saved to disk by
    /// LoadAudioSpeech rather than decoded into clips.
    /// </summary>
    void Cal_TotalFilesPlatform_8(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }

        // Only file_path is counted per answer node. voice_path is not checked.
        for (int a = 0; a < dataGame.answers.Count; a++)
        {
            for (int n = 0; n < dataGame.answers[a].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].file_path))
                {
                    totalFileLoad++;
                }
            }
        }
    }

    /// <summary>
    /// Counts voice_path only for nodes whose value is true, the only voices AddKey_4 downloads.
    /// </summary>
    void Cal_TotalFilesPlatform_4(Data dataGame)
    {
        // Every answer node's file_path counts, because AddKey_4 fetches both the value-true
        // images (under step) and the value-false images (under touch). An answer whose nodes are
        // true, false, true, all with file_path and voice_path, adds 3 images and 2 voices.
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }

        for (int a = 0; a < dataGame.answers.Count; a++)
        {
            for (int n = 0; n < dataGame.answers[a].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].file_path))
                {
                    totalFileLoad++;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].voice_path) && dataGame.answers[a].resource[n].value)
                {
                    totalFileLoad++;
                }
            }
        }

        if (dataGame.selections.Count > 0)
        {
            for (int i = 0; i < dataGame.selections.Count; i++)
            {
                for (int n = 0; n < dataGame.selections[i].resource.Count; n++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[i].resource[n].image))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }

    void Cal_TotalFilesPlatform_7(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }

        for (int a = 0; a < dataGame.answers.Count; a++)
        {
            for (int n = 0; n < dataGame.answers[a].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].file_path))
                {
                    totalFileLoad++;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].voice_path))
                {
                    totalFileLoad++;
                }
            }
        }
    }

    /// <summary>
    /// Counts the background, the video, and each question's voice and image.
    /// </summary>
    void Cal_TotalFilesPlatform_11(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }
    }

    void Cal_TotalFilesPlatform_10(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }

        for (int a = 0; a < dataGame.answers.Count; a++)
        {
            for (int n = 0; n < dataGame.answers[a].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].file_path))
                {
                    totalFileLoad++;
                }
            }
        }
    }

    /// <summary>
    /// Counts what GetDataGame2New fetches, the same set as platform 3.
    /// </summary>
    void Cal_TotalFilesPlatform_13(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }

        for (int a = 0; a < dataGame.answers.Count; a++)
        {
            for (int n = 0; n < dataGame.answers[a].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].file_path))
                {
                    totalFileLoad++;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].voice_path))
                {
                    totalFileLoad++;
                }
            }
        }

        for (int i = 0; i < dataGame.selections.Count; i++)
        {
            for (int n = 0; n < dataGame.selections[i].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.selections[i].resource[n].image))
                {
                    totalFileLoad++;
                }
            }
        }
    }

    /// <summary>
    /// Counts what AddKey_12 fetches, the same set as platform 1.
    /// </summary>
    void Cal_TotalFilesPlatform_12(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

            if (!string.IsNullOrEmpty(dataGame.video))
            {
                totalFileLoad++;
                videoFilesNumber++;
            }

        for (int q = 0; q < dataGame.questions.Count; q++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[q].voice))
            {
                totalFileLoad++;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[q].image))
            {
                totalFileLoad++;
            }
        }

        for (int a = 0; a < dataGame.answers.Count; a++)
        {
            for (int n = 0; n < dataGame.answers[a].resource.Count; n++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].file_path))
                {
                    totalFileLoad++;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[a].resource[n].voice_path))
                {
                    totalFileLoad++;
                }
            }
        }

        if (dataGame.selections.Count > 0)
        {
            for (int i = 0; i < dataGame.selections.Count; i++)
            {
                for (int n = 0; n < dataGame.selections[i].resource.Count; n++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[i].resource[n].image))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records one obtained file and logs the progress, the elapsed milliseconds, the exercise id
    /// and the saved path. The bundle loader is the caller.
    /// </summary>
    void ShowLogFilesDownloaded(long times, string idStep, string url)
    {
        fileLoaded++;

        Debug.Log(fileLoaded + " / " + totalFileLoad + "___DownloadedTime: " + times + " Step: " + idStep + " url: " + url);
    }

    /// <summary>
    /// Records one obtained file without logging. Every loader calls this right after it stores a
    /// file in the pool, and never for a failed file.
    /// </summary>
    void ShowLogFilesDownloaded()
    {
        fileLoaded++;
    }

    /// <summary>
    /// Loads question images under "quesImg", named by question id.
    /// </summary>
    private async UniTask LoadQuestionImages(ResourceGame resourceUni, List<Question> questions)
    {
        // The list is registered before any download, so the quesImg key exists even when every
        // image fails or none is set. A ResourceGame that already had quesImg would make Add
        // throw, and the loaders that call this method do not add that key themselves.
        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        resourceUni.allSprite.Add("quesImg", listQuesImg);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].image))
            {
                // The question id is both the sprite name and resourceName, so lookups go by id
                // rather than by list position. A failed image leaves a gap, not a placeholder.
                Sprite sprite = await DownloadAssetsFromURL(questions[i].image.GetURLString(), questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sprite != null)
                {
                    listQuesImg.Add(new Sprite_Details { resourceName = (questions[i].id).ToString(), sprite = sprite, isDownloadDone = true });
                    ShowLogFilesDownloaded();
                }
            }
        }
    }

    /// <summary>
    /// Platform 1 loader. It builds a fresh ResourceGame, puts it in the pool at once and fills it
    /// as downloads finish, so a reader of the pool can see a partly filled entry. Order:
    /// background, video, answer images, selection images, answer voices, question voices, question
    /// images.
    /// </summary>
    async UniTaskVoid AddKey(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        // Replacing the entry instead of updating it means a re-run starts from empty
        // dictionaries, so the Add calls below never meet keys left by an earlier run.
        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        // The id must be present in dicData with a non-null value, since the fields are read
        // without a check.
        Data dataGame = APIRequest.instance.dicData[exerciseid];

        // The background is stored under "bg" only if it loads. After four failed tries the key is
        // absent and fileLoaded stays unchanged.
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            Sprite spriteBg = await DownloadAssetsFromURL(dataGame.image.GetURLString()).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (spriteBg != null)
            {
                List<Sprite_Details> listBg = new List<Sprite_Details>
                {
                    new Sprite_Details
                    {
                        resourceName = "bg",
                        sprite = spriteBg,
                        isDownloadDone = true
                    }
                };
                resourceUni.allSprite.Add("bg", listBg);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            // Status 2 means the video is on disk at the lesson path. Status 0 (all tries failed)
            // and status 1 (the trial path used for a few fixed exercise ids) register nothing
            // here.
            int status = await LoadVideoPlayer(idLesson, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (status == 2)
            {
                // Recording the id lets later LoadVideoPlayer calls for this exercise return 2
                // without checking the disk.
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                // The local path is built from the lesson the video was saved under, as
                // LoadVideoPlayer chooses it.
                string uriVideo = LocalPathUtils.GetVideoInGame(idLesson ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                resourceUni.allVideo.Add("videoBg", listVid);
                ShowLogFilesDownloaded();
            }
        }

        List<Answer> answers = dataGame.answers;
        foreach (Answer answer in answers)
        {
            List<Node> listNode = answer.resource;
            List<Sprite_Details> listImage = new List<Sprite_Details>();
            // Each answer's images go under "step" + answer.id, so two answers with the same id
            // would make Add throw.
            resourceUni.allSprite.Add("step" + answer.id, listImage);

            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].file_path))
                {
                    // resourceName is the node's index j within the answer, and nodes skipped for
                    // an empty file_path still use up an index. Nodes with paths a, empty, c give
                    // the names "0" and "2".
                    Sprite spriteN = await DownloadAssetsFromURL(listNode[j].file_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (spriteN != null)
                    {
                        Sprite_Details spriteDe = new Sprite_Details
                        {
                            resourceName = j + "",
                            sprite = spriteN,
                            isDownloadDone = true
                        };
                        listImage.Add(spriteDe);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<AdditionalItems> additionalItems = dataGame.selections;
        // Selections are optional. Each one gets its images under "select" + item.id, named by
        // position in its resource list.
        if (additionalItems.Count > 0)
        {
            foreach (AdditionalItems item in additionalItems)
            {
                List<MappingInfo> listIm = item.resource;
                List<Sprite_Details> listImage = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listImage);

                for (int j = 0; j < listIm.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listIm[j].image))
                    {
                        Sprite sprit = await DownloadAssetsFromURL(listIm[j].image.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (sprit != null)
                        {
                            Sprite_Details spriteDe = new Sprite_Details
                            {
                                resourceName = j + "",
                                sprite = sprit,
                                isDownloadDone = true
                            };
                            listImage.Add(spriteDe);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }

        foreach (Answer answer in answers)
        {
            List<Node> listNode = answer.resource;
            List<Audio_Details> listSound = new List<Audio_Details>();
            // Voices go into allAudio under the same "step" + answer.id keys and index names that
            // the images use in allSprite, so an answer node's image and voice share key and name.
            resourceUni.allAudio.Add("step" + answer.id, listSound);
            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].voice_path))
                {
                    AudioClip sound = await DownloadAudioClipFromURL(listNode[j].voice_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (sound != null)
                    {
                        Audio_Details soundDetails = new Audio_Details
                        {
                            resourceName = j + "",
                            audio = sound,
                            isDownloadDone = true
                        };
                        listSound.Add(soundDetails);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        // All question voices share the single "audio" key and are named by question id.
        resourceUni.allAudio.Add("audio", listAudio);

        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].voice))
            {
                string uri = questions[i].voice.GetURLString();
                AudioClip sound = await DownloadAudioClipFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sound != null)
                {
                    Audio_Details details = new Audio_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        audio = sound,
                        isDownloadDone = true
                    };
                    listAudio.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }
        // Question images come last, under "quesImg".
        await LoadQuestionImages(resourceUni, questions);
    }

    /// <summary>
    /// Platform 2 loader. It fetches and keys the same files in the same order as AddKey.
    /// </summary>
    async UniTaskVoid AddKey_2(string lessonid, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            Sprite spriteBg = await DownloadAssetsFromURL(dataGame.image.GetURLString()).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (spriteBg != null)
            {
                List<Sprite_Details> listbg = new List<Sprite_Details>
                {
                    new Sprite_Details
                    {
                        resourceName = "bg",
                        sprite = spriteBg,
                        isDownloadDone = true
                    }
                };
                resourceUni.allSprite.Add("bg", listbg);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            int status = await LoadVideoPlayer(lessonid, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (status == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                string uriVideo = LocalPathUtils.GetVideoInGame(lessonid ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                resourceUni.allVideo.Add("videoBg", listVid);
                ShowLogFilesDownloaded();
            }
        }

        List<Answer> answers = dataGame.answers;
        foreach (Answer answer in answers)
        {
            List<Node> listNode = answer.resource;
            List<Sprite_Details> listImg = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + answer.id, listImg);

            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].file_path))
                {
                    Sprite sprite = await DownloadAssetsFromURL(listNode[j].file_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (sprite != null)
                    {
                        Sprite_Details spriteDetails = new Sprite_Details
                        {
                            resourceName = j + "",
                            sprite = sprite,
                            isDownloadDone = true
                        };
                        listImg.Add(spriteDetails);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<AdditionalItems> additionalItems = dataGame.selections;
        if (additionalItems.Count > 0)
        {
            foreach (AdditionalItems item in additionalItems)
            {
                List<MappingInfo> listIm = item.resource;
                List<Sprite_Details> listImg = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listImg);

                for (int j = 0; j < listIm.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listIm[j].image))
                    {
                        Sprite sprit = await DownloadAssetsFromURL(listIm[j].image.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (sprit != null)
                        {
                            Sprite_Details spriteDe = new Sprite_Details
                            {
                                resourceName = j + "",
                                sprite = sprit,
                                isDownloadDone = true
                            };
                            listImg.Add(spriteDe);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }

        foreach (Answer answer in answers)
        {
            List<Node> listNode = answer.resource;
            List<Audio_Details> listAudio = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + answer.id, listAudio);
            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].voice_path))
                {
                    AudioClip sound = await DownloadAudioClipFromURL(listNode[j].voice_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    // A Unity object converts to false when it is null or destroyed, so this test
                    // acts like the null checks in the other loaders.
                    if (sound)
                    {
                        Audio_Details soundDetails = new Audio_Details
                        {
                            resourceName = j + "",
                            audio = sound,
                            isDownloadDone = true
                        };
                        listAudio.Add(soundDetails);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudioQues = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudioQues);

        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].voice))
            {
                string uri = questions[i].voice.GetURLString();
                AudioClip sound = await DownloadAudioClipFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sound != null)
                {
                    Audio_Details details = new Audio_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        audio = sound,
                        isDownloadDone = true
                    };
                    listAudioQues.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }
        await LoadQuestionImages(resourceUni, questions);
    }

    /// <summary>
    /// Platform 4 loader. Order: background, video, question images under "question", each answer's
    /// images split by node value into "step" and "touch" keys, selection images, question voices,
    /// and last the answer voices of value-true nodes only.
    /// </summary>
    async UniTaskVoid AddKey_4(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            Sprite spriteBg = await DownloadAssetsFromURL(dataGame.image.GetURLString()).AttachExternalCancellation(_cancellationTokenSource.Token);

            if (spriteBg != null)
            {
                List<Sprite_Details> listbg = new List<Sprite_Details>
                {
                    new Sprite_Details
                    {
                        resourceName = "bg",
                        sprite = spriteBg,
                        isDownloadDone = true
                    }
                };
                resourceUni.allSprite.Add("bg", listbg);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            int status = await LoadVideoPlayer(idLesson, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (status == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                string uriVideo = LocalPathUtils.GetVideoInGame(idLesson ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                resourceUni.allVideo.Add("videoBg", listVid);
                ShowLogFilesDownloaded();
            }
        }

        List<Question> questions = dataGame.questions;
        List<Sprite_Details> listQues = new List<Sprite_Details>();
        // Here question images go under "question" instead of "quesImg", still named by question
        // id.
        resourceUni.allSprite.Add("question", listQues);

        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].image))
            {
                string uri = questions[i].image.GetURLString();
                Sprite sprite = await DownloadAssetsFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                if (sprite != null)
                {
                    Sprite_Details details = new Sprite_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        sprite = sprite,
                        isDownloadDone = true
                    };
                    listQues.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }

        List<Answer> answers = dataGame.answers;
        foreach (Answer ans in answers)
        {
            List<Node> ls = ans.resource;
            // Value-true nodes form the "step" list, and their image names are positions in this
            // filtered list, not in the answer. Nodes true, false, true give step images "0" and
            // "1" and touch image "0".
            List<Node> listTrueNode = new List<Node>();
            for (int a = 0; a < ls.Count; a++)
            {
                if (ls[a].value)
                {
                    listTrueNode.Add(ls[a]);
                }
            }

            List<Sprite_Details> listImage = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + ans.id, listImage);
            for (int j = 0; j < listTrueNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listTrueNode[j].file_path))
                {
                    Sprite sprit = await DownloadAssetsFromURL(listTrueNode[j].file_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (sprit != null)
                    {
                        Sprite_Details spriteDe = new Sprite_Details
                        {
                            resourceName = j + "",
                            sprite = sprit,
                            isDownloadDone = true
                        };
                        listImage.Add(spriteDe);
                        ShowLogFilesDownloaded();
                    }
                }
            }

            // A second pass collects the value-false nodes in their original relative order.
            List<Node> listFalseNode = new List<Node>();
            for (int a = 0; a < ls.Count; a++)
            {
                if (!ls[a].value)
                {
                    listFalseNode.Add(ls[a]);
                }
            }

            // The touch images are named by position among the value-false nodes, under "touch" +
            // ans.id.
            List<Sprite_Details> listTouch = new List<Sprite_Details>();
            resourceUni.allSprite.Add("touch" + ans.id, listTouch);
            for (int j = 0; j < listFalseNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listFalseNode[j].file_path))
                {
                    Sprite sprit = await DownloadAssetsFromURL(listFalseNode[j].file_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    if (sprit != null)
                    {
                        Sprite_Details spriteDe = new Sprite_Details
                        {
                            resourceName = j + "",
                            sprite = sprit,
                            isDownloadDone = true
                        };
                        listTouch.Add(spriteDe);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<AdditionalItems> additionalItems = dataGame.selections;
        if (additionalItems.Count > 0)
        {
            foreach (AdditionalItems item in additionalItems)
            {
                List<MappingInfo> listIm = item.resource;
                List<Sprite_Details> listTouch = new List<Sprite_Details>();

                resourceUni.allSprite.Add("select" + item.id, listTouch);

                for (int j = 0; j < listIm.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listIm[j].image))
                    {
                        Sprite sprit = await DownloadAssetsFromURL(listIm[j].image.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (sprit != null)
                        {
                            Sprite_Details spriteDe = new Sprite_Details
                            {
                                resourceName = j + "",
                                sprite = sprit,
                                isDownloadDone = true
                            };
                            listTouch.Add(spriteDe);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }

        // Question voices are fetched only after all images and selections.
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].voice))
            {
                string uri = questions[i].voice.GetURLString();

                AudioClip sound = await DownloadAudioClipFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sound != null)
                {
                    Audio_Details details = new Audio_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        audio = sound,
                        isDownloadDone = true
                    };
                    listAudio.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }

        foreach (Answer answer in answers)
        {
            List<Node> listNode = answer.resource;
            List<Audio_Details> listSound = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + answer.id, listSound);

            for (int j = 0; j < listNode.Count; j++)
            {
                // Only value-true voices are fetched, but they are named by j over all nodes. With
                // nodes true, false, true, the voices are "0" and "2", while the step images of
                // the same nodes are "0" and "1".
                if (!string.IsNullOrEmpty(listNode[j].voice_path) && listNode[j].value)
                {
                    AudioClip sound = await DownloadAudioClipFromURL(listNode[j].voice_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    if (sound != null)
                    {
                        Audio_Details soundDetails = new Audio_Details
                        {
                            resourceName = j + "",
                            audio = sound,
                            isDownloadDone = true
                        };
                        listSound.Add(soundDetails);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Platform 12 loader, with the same files, order and keys as AddKey.
    /// </summary>
    async UniTaskVoid AddKey_12(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            Sprite spriteBg = await DownloadAssetsFromURL(dataGame.image.GetURLString()).AttachExternalCancellation(_cancellationTokenSource.Token);

            if (spriteBg != null)
            {
                List<Sprite_Details> listbg = new List<Sprite_Details>
                {
                    new Sprite_Details
                    {
                        resourceName = "bg",
                        sprite = spriteBg,
                        isDownloadDone = true
                    }
                };
                resourceUni.allSprite.Add("bg", listbg);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            int status = await LoadVideoPlayer(idLesson, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (status == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                string uriVideo = LocalPathUtils.GetVideoInGame(idLesson ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                resourceUni.allVideo.Add("videoBg", listVid);
                ShowLogFilesDownloaded();
            }
        }

        // From here on the order matches AddKey: answer images, selections, answer voices,
        // question voices, then question images.
        List<Answer> answers = dataGame.answers;

        foreach (Answer answer in answers)
        {
            List<Node> listNode = answer.resource;
            List<Sprite_Details> listImage = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + answer.id, listImage);

            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].file_path))
                {
                    Sprite sprit = await DownloadAssetsFromURL(listNode[j].file_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    if (sprit != null)
                    {
                        Sprite_Details spriteDe = new Sprite_Details
                        {
                            resourceName = j + "",
                            sprite = sprit,
                            isDownloadDone = true
                        };
                        listImage.Add(spriteDe);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<AdditionalItems> additionalItems = dataGame.selections;
        if (additionalItems.Count > 0)
        {
            foreach (AdditionalItems item in additionalItems)
            {
                List<MappingInfo> listIm = item.resource;
                List<Sprite_Details> listImage = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listImage);

                for (int j = 0; j < listIm.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listIm[j].image))
                    {
                        Sprite sprit = await DownloadAssetsFromURL(listIm[j].image.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (sprit != null)
                        {
                            Sprite_Details spriteDe = new Sprite_Details
                            {
                                resourceName = j + "",
                                sprite = sprit,
                                isDownloadDone = true
                            };
                            listImage.Add(spriteDe);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }

        foreach (Answer answer in answers)
        {
            List<Node> listNode = answer.resource;
            List<Audio_Details> listAudio = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + answer.id, listAudio);
            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].voice_path))
                {
                    AudioClip sound = await DownloadAudioClipFromURL(listNode[j].voice_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    if (sound != null)
                    {
                        Audio_Details details = new Audio_Details
                        {
                            resourceName = j + "",
                            audio = sound,
                            isDownloadDone = true
                        };
                        listAudio.Add(details);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudioQues = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudioQues);

        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].voice))
            {
                string uri = questions[i].voice.GetURLString();
                AudioClip sound = await DownloadAudioClipFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sound != null)
                {
                    Audio_Details details = new Audio_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        audio = sound,
                        isDownloadDone = true
                    };
                    listAudioQues.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }
        await LoadQuestionImages(resourceUni, questions);
    }

    /// <summary>
    /// Platform 13 loader. The video is loaded before the image, and question voices before answer
    /// files. Selections, then question images, come last. The keys match AddKey.
    /// </summary>
    async UniTaskVoid GetDataGame2New(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        // The video comes first here and registers only on status 2, the same as in the other
        // loaders.
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            int status = await LoadVideoPlayer(idLesson, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (status == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                string uriVideo = LocalPathUtils.GetVideoInGame(idLesson ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                resourceUni.allVideo.Add("videoBg", listVid);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            Sprite spriteBg = await DownloadAssetsFromURL(dataGame.image.GetURLString()).AttachExternalCancellation(_cancellationTokenSource.Token);

            if (spriteBg != null)
            {
                List<Sprite_Details> listbg = new List<Sprite_Details>
                {
                    new Sprite_Details
                    {
                        resourceName = "bg",
                        sprite = spriteBg,
                        isDownloadDone = true
                    }
                };
                resourceUni.allSprite.Add("bg", listbg);
                ShowLogFilesDownloaded();
            }
        }

        // Question voices are fetched before any answer file, under the shared "audio" key.
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].voice))
            {
                string uri = questions[i].voice.GetURLString();

                AudioClip sound = await DownloadAudioClipFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sound != null)
                {
                    Audio_Details details = new Audio_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        audio = sound,
                        isDownloadDone = true
                    };
                    listAudio.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }

        List<Answer> answers = dataGame.answers;
        foreach (Answer answer in answers)
        {
            List<Node> listNode = answer.resource;
            List<Sprite_Details> listImage = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + answer.id, listImage);

            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].file_path))
                {
                    Sprite sprit = await DownloadAssetsFromURL(listNode[j].file_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (sprit != null)
                    {
                        Sprite_Details spriteDe = new Sprite_Details
                        {
                            resourceName = j + "",
                            sprite = sprit,
                            isDownloadDone = true
                        };
                        listImage.Add(spriteDe);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }
        // Answer voices use the same "step" + answer.id keys in allAudio as the images in
        // allSprite.
        foreach (Answer answer in answers)
        {
            List<Node> listNode = answer.resource;
            List<Audio_Details> listSound = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + answer.id, listSound);
            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].voice_path))
                {
                    AudioClip sound = await DownloadAudioClipFromURL(listNode[j].voice_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    // Same implicit Unity null test as in AddKey_2.
                    if (sound)
                    {
                        Audio_Details soundDetails = new Audio_Details
                        {
                            resourceName = j + "",
                            audio = sound,
                            isDownloadDone = true
                        };
                        listSound.Add(soundDetails);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        // Selection images come after all audio, each selection under "select" + item.id.
        List<AdditionalItems> additionalItems = dataGame.selections;
        if (additionalItems.Count > 0)
        {
            foreach (AdditionalItems item in additionalItems)
            {
                List<MappingInfo> listIm = item.resource;
                List<Sprite_Details> listImage = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listImage);

                for (int j = 0; j < listIm.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listIm[j].image))
                    {
                        Sprite sprit = await DownloadAssetsFromURL(listIm[j].image.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                        if (sprit != null)
                        {
                            Sprite_Details spriteDe = new Sprite_Details
                            {
                                resourceName = j + "",
                                sprite = sprit,
                                isDownloadDone = true
                            };
                            listImage.Add(spriteDe);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }
        await LoadQuestionImages(resourceUni, questions);
    }

    async UniTaskVoid GetDataGameKeoThaNew(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            int status = await LoadVideoPlayer(idLesson, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (status == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                string uriVideo = LocalPathUtils.GetVideoInGame(idLesson ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                resourceUni.allVideo.Add("videoBg", listVid);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            Sprite spriteBg = await DownloadAssetsFromURL(dataGame.image.GetURLString()).AttachExternalCancellation(_cancellationTokenSource.Token);

            if (spriteBg != null)
            {
                List<Sprite_Details> listbg = new List<Sprite_Details>
                {
                    new Sprite_Details
                    {
                        resourceName = "bg",
                        sprite = spriteBg,
                        isDownloadDone = true
                    }
                };
                resourceUni.allSprite.Add("bg", listbg);
                ShowLogFilesDownloaded();
            }
        }
    }

    /// <summary>
    /// Platform 14 loader. It fetches only question voices and images, with nothing for background,
    /// video, answers or selections.
    /// </summary>
    async UniTaskVoid GetDataGameFlashCard(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];


        // Both lists are registered before the loop, so "audio" and "quesImg" exist even when
        // empty.
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        resourceUni.allSprite.Add("quesImg", listQuesImg);
        // Each question's voice and image are fetched back to back, so the two lists fill in step,
        // both named by question id.
        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].voice))
            {
                string uri = questions[i].voice.GetURLString();

                AudioClip sound = await DownloadAudioClipFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sound != null)
                {
                    Audio_Details details = new Audio_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        audio = sound,
                        isDownloadDone = true
                    };
                    listAudio.Add(details);
                    ShowLogFilesDownloaded();
                }
            }

            if (!string.IsNullOrEmpty(questions[i].image))
            {
                string uri = questions[i].image.GetURLString();
                Sprite sprite = await DownloadAssetsFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sprite != null)
                {
                    Sprite_Details details = new Sprite_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        sprite = sprite,
                        isDownloadDone = true
                    };
                    listQuesImg.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }
    }

    /// <summary>
    /// Platform 15 loader. For each question in turn it fetches the voice, the image and then the
    /// video, so all of one question's files are in before the next question starts.
    /// </summary>
    async UniTaskVoid GetDataGameThuyetTrinh(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        resourceUni.allSprite.Add("quesImg", listQuesImg);
        for (int i = 0; i < questions.Count; i++)
        {
            // Voices and images use the same "audio" and "quesImg" keys and id names as the flash
            // card loader.
            if (!string.IsNullOrEmpty(questions[i].voice))
            {
                string uri = questions[i].voice.GetURLString();

                AudioClip sound = await DownloadAudioClipFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sound != null)
                {
                    Audio_Details details = new Audio_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        audio = sound,
                        isDownloadDone = true
                    };
                    listAudio.Add(details);
                    ShowLogFilesDownloaded();
                    Debug.Log("LoadVoice");
                }
            }

            if (!string.IsNullOrEmpty(questions[i].image))
            {
                string uri = questions[i].image.GetURLString();
                Sprite sprite = await DownloadAssetsFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sprite != null)
                {
                    Sprite_Details details = new Sprite_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        sprite = sprite,
                        isDownloadDone = true
                    };
                    listQuesImg.Add(details);
                    ShowLogFilesDownloaded();
                    Debug.Log("LoadImage");
                }
            }

            // Question videos bypass LoadVideoPlayer and are saved under a path derived from each
            // video's own URL.
            if (!string.IsNullOrEmpty(questions[i].video))
            {
                // The cache key joins the exercise id, a V and the question id, so exercise 50
                // with question 7 gives "50V7". GetVideoInGameTT builds the file path from the
                // video URL alone.
                bool status = await LoadVideoGameTT($"{exerciseid}V{questions[i].id}", questions[i].video).AttachExternalCancellation(_cancellationTokenSource.Token);
                if (status)
                {
                    if (!keyLoadVideo.ContainsKey($"{exerciseid}V{questions[i].id}"))
                    {
                        keyLoadVideo.Add($"{exerciseid}V{questions[i].id}", true);
                    }

                    string uriVideo = LocalPathUtils.GetVideoInGameTT(questions[i].video);
                    List<Video_Details> listVid = new List<Video_Details>
                    {
                        new Video_Details
                        {
                            // Videos are keyed by the question's position i, not its id, so a
                            // video on the first question is "video0". Each index is used once per
                            // run, so the keys cannot collide.
                            resourceName = $"video{i}",
                            url_Video = uriVideo,
                            isDownloadDone = true
                        }
                    };
                    resourceUni.allVideo.Add($"video{i}", listVid);
                    ShowLogFilesDownloaded();
                }
            }
        }
    }

    /// <summary>
    /// Platform 16 loader. It fetches only the main video and stores it under "video", not under
    /// the "videoBg" key the other loaders use. Status 1 from LoadVideoPlayer registers nothing
    /// here.
    /// </summary>
    async UniTaskVoid GetDataGameKaraoke(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        // The entry is read from dicData directly, so the id must be present with a non-null
        // value.
        if (!string.IsNullOrEmpty(APIRequest.instance.dicData[exerciseid].video))
        {
            int status = await LoadVideoPlayer(idLesson, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (status == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                string uriVideo = LocalPathUtils.GetVideoInGame(idLesson ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                // Karaoke readers look for this clip under "video".
                resourceUni.allVideo.Add("video", listVid);
                ShowLogFilesDownloaded();
            }
        }
    }

    /// <summary>
    /// Platform 3 loader. Order: video, background, question voices, question images, answer
    /// images, answer voices, then selection images. Keys and names follow AddKey.
    /// </summary>
    async UniTaskVoid GetDataGameKeoTha(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            int status = await LoadVideoPlayer(idLesson, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (status == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                string uriVideo = LocalPathUtils.GetVideoInGame(idLesson ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                resourceUni.allVideo.Add("videoBg", listVid);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            Sprite spriteBg = await DownloadAssetsFromURL(dataGame.image.GetURLString()).AttachExternalCancellation(_cancellationTokenSource.Token);

            if (spriteBg != null)
            {
                List<Sprite_Details> listbg = new List<Sprite_Details>
                {
                    new Sprite_Details
                    {
                        resourceName = "bg",
                        sprite = spriteBg,
                        isDownloadDone = true
                    }
                };
                resourceUni.allSprite.Add("bg", listbg);
                ShowLogFilesDownloaded();
            }
        }

        // Question voices and question images run in two separate loops, so every voice is in
        // before the first image starts.
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].voice))
            {
                string uri = questions[i].voice.GetURLString();

                AudioClip sound = await DownloadAudioClipFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sound != null)
                {
                    Audio_Details details = new Audio_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        audio = sound,
                        isDownloadDone = true
                    };
                    listAudio.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }

        // Question images go under "quesImg" and are named by question id, as in
        // LoadQuestionImages.
        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        resourceUni.allSprite.Add("quesImg", listQuesImg);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].image))
            {
                string uri = questions[i].image.GetURLString();
                Sprite sprite = await DownloadAssetsFromURL(uri, questions[i].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sprite != null)
                {
                    Sprite_Details details = new Sprite_Details
                    {
                        resourceName = (questions[i].id).ToString(),
                        sprite = sprite,
                        isDownloadDone = true
                    };
                    listQuesImg.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }

        // Answer images and then answer voices, both keyed "step" + ans.id and named by node
        // index.
        List<Answer> answers = dataGame.answers;
        foreach (Answer ans in answers)
        {
            List<Node> listNode = ans.resource;
            List<Sprite_Details> listImage = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + ans.id, listImage);
            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].file_path))
                {
                    Sprite sprit = await DownloadAssetsFromURL(listNode[j].file_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    if (sprit != null)
                    {
                        Sprite_Details spriteDe = new Sprite_Details
                        {
                            resourceName = j + "",
                            sprite = sprit,
                            isDownloadDone = true
                        };
                        listImage.Add(spriteDe);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        foreach (Answer ans in answers)
        {
            List<Node> listNode = ans.resource;
            List<Audio_Details> listAudio_Details = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + ans.id, listAudio_Details);
            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].voice_path))
                {
                    AudioClip clip = await DownloadAudioClipFromURL(listNode[j].voice_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    if (clip != null)
                    {
                        Audio_Details detail = new Audio_Details
                        {
                            resourceName = j + "",
                            audio = clip,
                            isDownloadDone = true
                        };
                        listAudio_Details.Add(detail);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<AdditionalItems> additionalItems = dataGame.selections;
        if (additionalItems.Count > 0)
        {
            foreach (AdditionalItems item in additionalItems)
            {
                List<MappingInfo> listImg = item.resource;
                List<Sprite_Details> listImage = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listImage);

                for (int j = 0; j < listImg.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listImg[j].image))
                    {
                        Sprite sprit = await DownloadAssetsFromURL(listImg[j].image.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                        if (sprit != null)
                        {
                            Sprite_Details spriteDe = new Sprite_Details
                            {
                                resourceName = j + "",
                                sprite = sprit,
                                isDownloadDone = true
                            };
                            listImage.Add(spriteDe);
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Platform 8 loader. Question voices are not decoded into clips: LoadAudioSpeech saves each
    /// one to disk, and the entry carries the file path in url_Audio. Answer voices are not
    /// fetched.
    /// </summary>
    async UniTaskVoid GetDataGameSpeech(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            int status = await LoadVideoPlayer(idLesson, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (status == 2)
            {

                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                string uriVideo = LocalPathUtils.GetVideoInGame(idLesson ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                resourceUni.allVideo.Add("videoBg", listVid);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            Sprite spriteBg = await DownloadAssetsFromURL(dataGame.image.GetURLString()).AttachExternalCancellation(_cancellationTokenSource.Token);

            if (spriteBg != null)
            {
                List<Sprite_Details> listbg = new List<Sprite_Details>
                {
                    new Sprite_Details
                    {
                        resourceName = "bg",
                        sprite = spriteBg,
                        isDownloadDone = true
                    }
                };
                resourceUni.allSprite.Add("bg", listbg);
                ShowLogFilesDownloaded();
            }
        }

        // Answer images are keyed and named as in AddKey.
        List<Answer> answers = dataGame.answers;
        foreach (Answer ans in answers)
        {
            List<Node> listNode = ans.resource;
            List<Sprite_Details> listimage = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + ans.id, listimage);

            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].file_path))
                {
                    Sprite sprit = await DownloadAssetsFromURL(listNode[j].file_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    if (sprit != null)
                    {
                        Sprite_Details spriteDe = new Sprite_Details
                        {
                            resourceName = j + "",
                            sprite = sprit,
                            isDownloadDone = true
                        };
                        listimage.Add(spriteDe);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        // j is the question's position, which names the saved file below.
        for (int j = 0; j < questions.Count; j++)
        {
            if (!string.IsNullOrEmpty(questions[j].voice))
            {

                // The file name joins the exercise id, an A and the question index j, so exercise
                // 42 at index 1 gives "42A1". The path uses the current DataManager lesson even
                // when idLesson was given.
                bool status = await LoadAudioSpeech(questions[j].voice.GetURLString(), (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), $"{exerciseid}A{j}")
                    .AttachExternalCancellation(_cancellationTokenSource.Token);
                if (status)
                {
                    // The flag shares keyLoadVideo with the video caches, so a later
                    // LoadAudioSpeech for the same name returns true at once.
                    if (!keyLoadVideo.ContainsKey($"{exerciseid}A{j}"))
                    {
                        keyLoadVideo.Add($"{exerciseid}A{j}", true);
                    }

                    // The path is rebuilt with the same arguments LoadAudioSpeech used, so it
                    // points at the saved file.
                    string uri = LocalPathUtils.GetAudioGameSpeech("AudioClip", (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), $"{exerciseid}A{j}");
                    Audio_Details details = new Audio_Details
                    {
                        resourceName = (questions[j].id).ToString(),
                        url_Audio = uri,
                        isDownloadDone = true
                    };
                    // resourceName is the question id while the file name used the index, so
                    // readers look clips up by id.
                    listAudio.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }
        // Question images come last, under "quesImg".
        await LoadQuestionImages(resourceUni, questions);
    }

    /// <summary>
    /// Platform 6 loader. Video, background, answer images, answer voices, then question voices and images.
    /// </summary>
    async UniTaskVoid GetDataGameVietChu(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        // The video comes before the background, and only status 2 registers it.
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            int status = await LoadVideoPlayer(idLesson, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (status == 2)
            {

                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                string uriVideo = LocalPathUtils.GetVideoInGame(idLesson ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                resourceUni.allVideo.Add("videoBg", listVid);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            Sprite spriteBg = await DownloadAssetsFromURL(dataGame.image.GetURLString()).AttachExternalCancellation(_cancellationTokenSource.Token);

            if (spriteBg != null)
            {
                List<Sprite_Details> listImage = new List<Sprite_Details>
                {
                    new Sprite_Details
                    {
                        resourceName = "bg",
                        sprite = spriteBg,
                        isDownloadDone = true
                    }
                };
                resourceUni.allSprite.Add("bg", listImage);
                ShowLogFilesDownloaded();
            }
        }

        // Answer images go under "step" + ans.id, named by node index.
        List<Answer> answers = dataGame.answers;

        foreach (Answer ans in answers)
        {
            List<Node> listNode = ans.resource;
            List<Sprite_Details> listIm = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + ans.id, listIm);

            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].file_path))
                {
                    Sprite sprit = await DownloadAssetsFromURL(listNode[j].file_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    if (sprit != null)
                    {
                        Sprite_Details spriteDe = new Sprite_Details
                        {
                            resourceName = j + "",
                            sprite = sprit,
                            isDownloadDone = true
                        };
                        listIm.Add(spriteDe);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }


        // Answer voices use the same keys and index names as the answer images above.
        foreach (Answer ans in answers)
        {
            List<Node> listNode = ans.resource;
            List<Audio_Details> listAudios = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + ans.id, listAudios);

            for (int j = 0; j < listNode.Count; j++)
            {
                if (!string.IsNullOrEmpty(listNode[j].voice_path))
                {
                    AudioClip sound = await DownloadAudioClipFromURL(listNode[j].voice_path.GetURLString(), j + "").AttachExternalCancellation(_cancellationTokenSource.Token);

                    if (sound != null)
                    {
                        Audio_Details details = new Audio_Details
                        {
                            resourceName = j + "",
                            audio = sound,
                            isDownloadDone = true
                        };
                        listAudios.Add(details);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        // Question voices are named by question id under "audio", and question images follow them.
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        for (int j = 0; j < questions.Count; j++)
        {
            if (!string.IsNullOrEmpty(questions[j].voice))
            {
                string uric = questions[j].voice.GetURLString();
                AudioClip sound = await DownloadAudioClipFromURL(uric, questions[j].id + "").AttachExternalCancellation(_cancellationTokenSource.Token);
                if (sound != null)
                {
                    Audio_Details details = new Audio_Details
                    {
                        resourceName = (questions[j].id).ToString(),
                        audio = sound,
                        isDownloadDone = true
                    };
                    listAudio.Add(details);
                    ShowLogFilesDownloaded();
                }
            }
        }
        await LoadQuestionImages(resourceUni, questions);
    }

    /// <summary>
    /// Bundle loader. It points the exercise's pool entry at the pack file's local path and then
    /// makes sure the file exists, downloading it with up to four tries. No sprites, clips or
    /// videos are loaded for a bundle.
    /// </summary>
    async UniTaskVoid GetBundleGameData(string idLession, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.pack_file_window))
        {

            // The stopwatch only times the log entry for the file.
            System.Diagnostics.Stopwatch st = new System.Diagnostics.Stopwatch();
            st.Start();
            Debug.Log("[download] HomeManager.idLesson:" + DataManager.Instance.jalnenixKeyInt.idLesson);
            // A null lesson id falls back to the current DataManager lesson.
            if (idLession == null)
            {
                idLession = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
            }
            string path = LocalPathUtils.GetMiniGameData(idLession, exerciseid);
            Debug.Log("[download] path:" + path);
            // The path is set before any download, so it is in place even if every try fails and
            // the file never appears.
            GameDataPool.resources[exerciseid].mBundleDataPath = path;
            int counttimes = 0;
            string packFile = "";

            // The pack path is appended to LocalPathUtils.domain as it is to form the download
            // URL.
            packFile = dataGame.pack_file_window;

            // An existing file counts as loaded and is not downloaded again. A partial file is
            // never left behind, because SaveFile removes it on abort or error.
            if (!File.Exists(path))
            {
                // Each failed try loops again. After four failures the method ends without raising
                // fileLoaded.
                while (counttimes < 4)
                {
                    counttimes++;
                    Debug.Log("Bundle game url: " + LocalPathUtils.domain);
                    // Success counts the file at once and stops retrying.
                    if (await SaveFile(LocalPathUtils.domain + packFile,
                            path).AttachExternalCancellation(_cancellationTokenSource.Token))
                    {
                        ShowLogFilesDownloaded(st.ElapsedMilliseconds, exerciseid, path);
                        break;
                    }
                }
            }
            else
            {
                // A file already on disk counts as obtained without a download.
                ShowLogFilesDownloaded(st.ElapsedMilliseconds, exerciseid, path);
            }
        }
    }

    /// <summary>
    /// Platform 7 loader. It accepts both video outcomes: status 1 points at the trial file, status
    /// 2 at the lesson file, and 0 stores nothing.
    /// </summary>
    async UniTaskVoid GetDataGameVideo(string idLesson, string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            int status = await LoadVideoPlayer(idLesson, exerciseid).AttachExternalCancellation(_cancellationTokenSource.Token);
            // Unlike the other loaders, any positive status counts as loaded here.
            if (status > 0)
            {
                // The lesson path is computed first and replaced for status 1.
                string uriVideo = LocalPathUtils.GetVideoInGame(idLesson ?? (DataManager.Instance.jalnenixKeyInt.idLesson).ToString(), exerciseid);
                if (status == 1)
                {
                    uriVideo = LocalPathUtils.GetVideoTrial("VideoGame1", exerciseid);
                    // Saving the source path and a flag of 1 lets a later LoadVideoPlayer return 1
                    // for this exercise without downloading again.
                    FileBasedPrefs.SetString("pathVideo" + exerciseid, dataGame.video);
                    FileBasedPrefs.SetInt("Video" + exerciseid, 1);
                }

                // Only the lesson-path outcome is cached in keyLoadVideo; the trial outcome relies
                // on the prefs flag instead.
                if (status == 2 && !keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }

                List<Video_Details> listVid = new List<Video_Details>
                {
                    new Video_Details
                    {
                        resourceName = "video",
                        url_Video = uriVideo,
                        isDownloadDone = true
                    }
                };
                // The video is stored under "video" and counted as one file.
                resourceUni.allVideo.Add("video", listVid);
                ShowLogFilesDownloaded();
            }
        }
    }

    /// <summary>
    /// Tries GetAudioClip up to four times and returns the first clip obtained, or null after four
    /// failures. Each failed try has already raised the error callbacks and errorTimesDownload, so
    /// a file that never loads reports four errors. id becomes the clip's name.
    /// </summary>
    async UniTask<AudioClip> DownloadAudioClipFromURL(string url, string id)
    {
        int counttimes = 0;
        // Exactly four tries with no pause between them, because the counter starts at 0 and is
        // raised before each try.
        while (counttimes < 4)
        {
            counttimes++;

            AudioClip detail = await GetAudioClip(url, AudioType.WAV, id).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (detail != null)
            {
                return detail;
            }
        }

        return null;
    }

    /// <summary>
    /// Performs one audio request. Any failure is logged, reported and returned as null rather than
    /// thrown, including cancellation, which is caught as an exception. On success the clip is
    /// named after name.
    /// </summary>
    async UniTask<AudioClip> GetAudioClip(string url, AudioType audioType, string name)
    {
        // The using block disposes the request on every exit path.
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["content"] = url;
            // An analytics event with the URL fires before every attempt, retries included.
            UsingFirebaseAnalytic.instance.TriggerEvents("Start_DowloadFile", param);
            try
            {
                // Cancelling the shared token throws here, so a cancelled download is reported
                // through the error callbacks like any other failure.
                await uwr.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.Log("error URL:" + url);
                DeliverDownloadError(url, -1, e.ToString());
                errorTimesDownload++;
                uwr.Dispose();
                return null;
            }

            // isNetworkError covers connection failures and isHttpError covers error status codes.
            // uwr.error holds the text passed to the callbacks.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                Debug.Log("error URL:" + url);
                DeliverDownloadError(url, -1, uwr.error.ToString());
                errorTimesDownload++;
                uwr.Dispose();
                return null;
            }

            // The raw response bytes are handed to NAudioPlayer.FromMp3Data for decoding instead
            // of taking the handler's own clip.
            AudioClip myClip = NAudioPlayer.FromMp3Data(uwr.downloadHandler.data);
            myClip.name = name;

            uwr.Dispose();
            return myClip;
        }
    }

    /// <summary>
    /// Background download with no sprite name. It makes up to four tries and returns null after
    /// four failures, each already reported.
    /// </summary>
    async UniTask<Sprite> DownloadAssetsFromURL(string url)
    {
        int counttimes = 0;

        while (counttimes < 4)
        {
            counttimes++;
            Debug.Log("[dl] DownloadAssetsFromURL url: " + url);
            Sprite detail = await GetSprite(url).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (detail != null)
            {
                return detail;
            }
        }

        return null;
    }

    /// <summary>
    /// Same retry loop, but index becomes the sprite's name, which the loaders set to a node index
    /// or question id.
    /// </summary>
    async UniTask<Sprite> DownloadAssetsFromURL(string url, string index)
    {
        int counttimes = 0;

        while (counttimes < 4)
        {
            counttimes++;
            Debug.Log("[dl] DownloadAssetsFromURL url: " + url + " ,index:" + index);
            Sprite detail = await GetSprite(url, index).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (detail != null)
            {
                return detail;
            }
        }

        return null;
    }

    /// <summary>
    /// Performs one image request and wraps the texture in a sprite. Errors and cancellation are
    /// caught, reported and returned as null.
    /// </summary>
    async UniTask<Sprite> GetSprite(string url, string index = null)
    {
        using (UnityWebRequest uwr = new UnityWebRequest(url))
        {
            // false asks for a texture that is not kept readable on the CPU side.
            DownloadHandlerTexture texD = new DownloadHandlerTexture(false);
            uwr.downloadHandler = texD;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param["content"] = url;
            UsingFirebaseAnalytic.instance.TriggerEvents("Start_DowloadFile", param);
            try
            {
                await uwr.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.Log("error URL:" + url);
                errorTimesDownload++;
                DeliverDownloadError(url, -1, e.ToString());
                uwr.Dispose();
                return null;
            }

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                Debug.Log("error URL:" + url);
                DeliverDownloadError(url, -1, uwr.error.ToString());
                errorTimesDownload++;
                uwr.Dispose();
                return null;
            }

            Texture2D tex2D = texD.texture;

            // The sprite covers the whole texture with its pivot at the centre. A 512 by 256 image
            // gives the rect 0, 0, 512, 256 and pivot 0.5, 0.5.
            Sprite spriteDetail = Sprite.Create(tex2D, new Rect(0f, 0f, tex2D.width, tex2D.height), Vector2.one / 2f);
            // A null or empty index leaves the sprite's default name.
            if (!string.IsNullOrEmpty(index))
            {
                spriteDetail.name = index;
            }

            uwr.Dispose();
            return spriteDetail;
        }
    }

    /// <summary>
    /// Makes sure a speech clip is on disk and reports whether it is. A true keyLoadVideo entry
    /// returns true without checking the file, an existing file returns true without a download,
    /// and otherwise SaveFile gets up to four tries. It never sets keyLoadVideo itself; the caller
    /// does.
    /// </summary>
    async UniTask<bool> LoadAudioSpeech(string urlClip, string idLession, string nameFile)
    {
        string path = LocalPathUtils.GetAudioGameSpeech("AudioClip", idLession, nameFile);
        // The path is built before the cache check, but the cache check alone can return true.
        if (keyLoadVideo.ContainsKey(nameFile) && keyLoadVideo[nameFile])
        {
            return true;
        }

        bool isSuccsess = false;
        int count = 0;

        // A file already at the path counts as complete, since SaveFile deletes what it wrote
        // after a network or HTTP error.
        if (!File.Exists(path))
        {
            while (count < 4)
            {
                count++;
                Debug.Log("[dl] LoadAudioSpeech url: " + urlClip + " ,path:" + path);
                isSuccsess = await SaveFile(urlClip, path).AttachExternalCancellation(_cancellationTokenSource.Token);

                if (isSuccsess)
                {
                    return isSuccsess;
                }
            }
        }
        else
        {
            return true;
        }

        return isSuccsess;
    }

    /// <summary>
    /// Streams the response straight to localPath, creating the folder first. removeFileOnAbort
    /// deletes a partial file if the request is aborted, and a network or HTTP error deletes what
    /// was written, so an existing file can be treated as complete. Returns false, after reporting
    /// the error, on an exception, a network error or an HTTP error.
    /// </summary>
    async UniTask<bool> SaveFile(string url, string localPath)
    {
        Debug.Log("[dl] SaveFile : " + url);
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // Path.GetDirectoryName gives the folder of localPath, and CreateDirectory builds any
            // missing parent folders, doing nothing if they already exist.
            Directory.CreateDirectory(Path.GetDirectoryName(localPath));

            DownloadHandlerFile downloadHandlerFile = new DownloadHandlerFile(localPath)
            {
                removeFileOnAbort = true
            };
            www.downloadHandler = downloadHandlerFile;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param["content"] = url;
            // The same analytics event as the clip and sprite downloads fires before every
            // attempt.
            UsingFirebaseAnalytic.instance.TriggerEvents("Start_DowloadFile", param);
            try
            {
                // Cancellation throws here and lands in the catch below, so a cancelled save is
                // reported as an error and returns false.
                await www.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.Log("error URL:" + url);
                errorTimesDownload++;
                www.Dispose();
                DeliverDownloadError(url, -1, e.ToString());
                return false;
            }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                Debug.Log("error URL:" + url);
                errorTimesDownload++;
                DeliverDownloadError(url, -1, www.error.ToString());
                www.Dispose();
                // Deleting here keeps an error response from staying at localPath, where a later
                // File.Exists check would take it for a finished download.
                File.Delete(localPath);
                return false;
            }

            www.Dispose();
            return true;
        }
     
    }

    async UniTaskVoid DownLoadVideoLiveClass(string url, string path)
    {
        totalFileLoad++;
        await SaveFile(url, path).AttachExternalCancellation(_cancellationTokenSource.Token);
    }

    /// <summary>
    /// Gets an exercise's main video onto disk and reports where it is: 2 for the lesson path from
    /// GetVideoInGame, 1 for the trial path of the exercise ids listed below, 0 when all four tries
    /// fail. The two callers, the platform loaders and GetDataGameVideo, each act on these values.
    /// </summary>
    async UniTask<int> LoadVideoPlayer(string idLesson, string exerciseid)
    {
        Data data = APIRequest.instance.dicData[exerciseid];
        // These ids use the fixed trial location and the prefs flag written by GetDataGameVideo
        // instead of keyLoadVideo and the lesson path.
        if (exerciseid == "516" || exerciseid == "517" || exerciseid == "518" || exerciseid == "519")
        {
            string pathTrial = LocalPathUtils.GetVideoTrial("VideoGame1", exerciseid);

            // Without the flag, any file already at the trial path is deleted first so the
            // download replaces it.
            if (FileBasedPrefs.GetInt("Video" + exerciseid, 0) != 1)
            {
                if (File.Exists(pathTrial))
                {
                    File.Delete(pathTrial);
                }

                bool isSuccsessTrial = false;
                int counttimesTrial = 0;
                while (counttimesTrial < 4)
                {
                    counttimesTrial++;
                    Debug.Log("[dl] SaveFile data.video: " + data.video + " ,path:" + pathTrial);
                    isSuccsessTrial = await SaveFile(LocalPathUtils.domain + data.video, pathTrial).AttachExternalCancellation(_cancellationTokenSource.Token);
                    if (isSuccsessTrial)
                    {
                        return 1;
                    }
                }

                // Reached only after four failed tries, so this yields 0.
                return isSuccsessTrial ? 1 : 0;
            }
            else
            {
                return 1;
            }
        }

        // A null lesson id falls back to the current DataManager lesson.
        if (idLesson == null || "".Equals(DataManager.Instance.jalnenixKeyInt.idLesson))
        {
            idLesson = (DataManager.Instance.jalnenixKeyInt.idLesson).ToString();
        }

        string path = LocalPathUtils.GetVideoInGame(idLesson.ToString(), exerciseid);
        // A true cache entry returns 2 without checking that the file is still on disk.
        if (keyLoadVideo.ContainsKey(exerciseid) && keyLoadVideo[exerciseid])
        {
            return 2;
        }

        bool isSuccsess = false;
        int counttimes = 0;
        // A file already at the path counts as done, since SaveFile removes a failed download.
        if (!File.Exists(path))
        {
            while (counttimes < 4)
            {
                counttimes++;
                isSuccsess = await SaveFile(LocalPathUtils.domain + data.video, path).AttachExternalCancellation(_cancellationTokenSource.Token);
                Debug.Log("[dl] SaveFile data.video: " + data.video + " ,path:" + path);
                if (isSuccsess)
                {
                    return 2;
                }
            }
        }
        else
        {
            return 2;
        }

        return isSuccsess ? 2 : 0;
    }

    /// <summary>
    /// Downloads one platform 15 question video. Only a true keyLoadVideo entry under name skips
    /// the download; unlike LoadVideoPlayer, a file already on disk is fetched again. Returns false
    /// after four failed tries.
    /// </summary>
    async UniTask<bool> LoadVideoGameTT(string name, string pUrl)
    {
        string path = LocalPathUtils.GetVideoInGameTT(pUrl);
        if (keyLoadVideo.ContainsKey(name) && keyLoadVideo[name])
        {
            return true;
        }

        bool isSuccsess = false;
        int counttimes = 0;
        // Exactly four tries; the first success returns true at once.
        while (counttimes < 4)
        {
            counttimes++;

            Debug.Log("[dl] LoadVideoGameTT url: " + pUrl + " ,path:" + path);
            isSuccsess = await SaveFile(LocalPathUtils.domain + pUrl, path).AttachExternalCancellation(_cancellationTokenSource.Token);
            if (isSuccsess)
            {
                return isSuccsess;
            }
        }

        return isSuccsess;
    }

    #endregion Setup resourceGame

    /// <summary>
    /// Names whose files are known to be on disk: exercise ids for main videos, exercise, V and
    /// question id for platform 15 videos, and exercise, A and index for speech clips. Entries are
    /// only ever added, always as true, and belong to this instance, so a new DataGameMapper starts
    /// without them.
    /// </summary>
    public Dictionary<string, bool> keyLoadVideo = new Dictionary<string, bool>();

    /// <summary>
    /// Registered error and success handlers. Both lists use the DownloadErrorCB signature and are
    /// never cleared.
    /// </summary>
    List<DownloadErrorCB> mListDownloadHandler = new List<DownloadErrorCB>();
    List<DownloadErrorCB> mListDownloadSuccesHandler = new List<DownloadErrorCB>();

    /// <summary>
    /// Replaces the shared source for all instances without cancelling or disposing the old one.
    /// Pending awaits keep the old token and later ones use this one, until the next StartNewData
    /// or StartNewDataNgam overwrites it.
    /// </summary>
    public void SetCancellationToken(CancellationTokenSource source)
    {
        _cancellationTokenSource = source;
    }
}
