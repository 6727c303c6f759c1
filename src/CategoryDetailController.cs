/*
 * Sets up one exercise of a category and runs it: it registers a resource entry for the exercise,
 * builds the game once download finishes, records the result, and then returns to the category
 * list. Start prepares the pause button and the entry in GameDataPool.resources.
 * CategoryDetailLoader later sets _StartInstantiateGames to true, which starts CreateListPartGame.
 * That coroutine picks a bundle, a story game or a prefab from the exercise's platform code.
 * Game-end handlers feed NextStep and the point setters, and OnGameEnded uploads the point and
 * unloads. The shared state lives in APIRequest.instance, GameDataPool and CategoryPointData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CategoryDetailController : StatusManagerWhilePlayingGame
{
    private bool _startGameStatus;

    /// <summary>
    /// The setter starts a new CreateListPartGame each time true is assigned, then clears the flag,
    /// so the getter reads false after any assignment.
    /// </summary>
    public bool _StartInstantiateGames
    {
        get { return _startGameStatus; }
        set
        {
            _startGameStatus = value;
            if (_startGameStatus)
            {
                _startGameStatus = false;
                StartCoroutine(CreateListPartGame());
            }
        }
    }

    private CancellationTokenSource _cancellationTokenSource;

    GameObject _categoryCanvas;
    public GameObject KKSpeechRecognizerListener;

    /// <summary>
    /// Start runs CheckConditionForDataPool before SetupResources, because SetupResources writes
    /// into GameDataPool.resources. SetupResources must also run before CreateListPartGame, which
    /// reads mBundleDataPath from the entry it makes. The pause button stays hidden until
    /// CreateListPartGame finishes loading.
    /// </summary>
    private void Start()
    {
        serialStep = 0;
        buttonPause.GetComponent<Button>().onClick.AddListener(() => {
            CheckAndCreatePanelQuit((res) => {
                OnApplicationPause(res);
            });
        });

        loadingPanelController.isStartGetResourcesGame = true;
        CheckConditionForDataPool();
        // Reading the property creates the token source now if it doesn't exist yet. The loader's
        // download uses the same token source.
        var uniTask = CancellationTokenSource;
        this.SetupResources(APIRequest.instance.CategoryExerciseID);
        buttonPause.gameObject.SetActive(false);
        if (AppConfig.GetInstance().mAllowNextGame)
        {
            mCheatNextBtn.SetActive(true);
        }
        else
        {
            mCheatNextBtn.SetActive(false);
        }
    }

    private void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            CheckAndCreatePanelQuit((res) => {
                OnApplicationPause(res);
            });
        }
    }

    /// <summary>
    /// A platform code such as "100.2" parses to 100 from the part before the first dot. A
    /// non-empty mBundleDataPath, which SetupResources sets only when pack_file_window is present,
    /// selects the bundle branch. An empty path selects the built-in prefab branch.
    /// </summary>
    IEnumerator CreateListPartGame()
    {
        PrepareUpPointObj();

        // ai
        int evaluate_exercise_id = APIRequest.instance.CategoryExerciseID;
        int platformId = int.Parse(APIRequest.instance.dicData[evaluate_exercise_id.ToString()].platform_code.Split('.')[0]);


        // game old
        int id = APIRequest.instance.CategoryExerciseID;
        string localPathGame = GameDataPool.resources[id.ToString()].mBundleDataPath;
        if (!string.IsNullOrEmpty(localPathGame))
        {
            if (IsExtraGame((eGamePlatform) platformId))
            {
                yield return StartCoroutine(LoadExtraGame((eGamePlatform) platformId, id, localPathGame, gameRoot));
            }
            else
            {
                // load ai
                if (platformId == 100)
                {
                    mDefaultCamera.SetActive(false);
                }
                else
                {
                    this.mGamePlaceholder?.SetActive(false);
                }

                // Platform 101 is loaded with LoadStoryLvl3Game, which is not awaited. The
                // mini-game handler registration below is skipped for it.
                if (platformId == 101)
                {
                    LoadStoryLvl3Game((eGamePlatform)platformId, id, localPathGame, gameRoot);
                }
                else
                {
                    yield return StartCoroutine(LoadMiniGame(localPathGame, gameRoot));

                    // The loaded mini game is the placeholder that LoadMiniGame made (still inactive, so
                    // a tag search can't find it). Without it no end or point handlers get registered.
                    GameObject gameObject = mGamePlaceholder;
                    if (gameObject && gameObject.TryGetComponent<MiniGameFrameWork.EduMiniGame>(out MiniGameFrameWork.EduMiniGame game))
                    {
                        game.SetGameId(id);
                        game.RegisterEndgame(NextStep);
                        game.RegisterUpPointHandler(SetGamePointObject);
                        game.RegisterUpFinalPointHandler(SetFinalGameScore);
                    }
                }
            }
        }
        else
        {
            // load old
            GameObject gameObj = null;
            // Platform 6 comes from Resources. Any other code indexes GameType directly, so the
            // code must be a valid index into it.
            if (platformId == 6)
            {
                gameObj = Instantiate(Resources.Load<GameObject>("GameVietChuNew_Resource"), gameRoot);
            }
            else
            {
                gameObj = Instantiate(GameType[platformId], gameRoot);
            }

            switch (platformId)
            {
                // Video games start with typeVideo 1. The part code L1U01B01P01 changes this to 0.
                case 7 :
                    gameObj.GetComponent<VideoGame>().gameId = id;
                    gameObj.GetComponent<VideoGame>().typeVideo = 1;
                    string custormerType = "videoCanSkip";
                    if ("default"!=custormerType)
                    {
                        
                        if (DataManager.Instance.jalnenixKeyString.part_Code.Equals("L1U01B01P01"))
                        {
                            gameObj.GetComponent<VideoGame>().typeVideo = 0;
                        }

                    }

                    break;
                default:
                    Debug.Log("[Category] Old games're trying to load!");
                    break;
            } 
        }


        // The shared video texture is discarded and released after either branch has loaded.
        videoTexture.DiscardContents();
        videoTexture.Release();


        // For every platform except 100, the first child of gameRoot is treated as the game canvas
        // and activated. Its intro runs only if it carries an EduMiniGame.
        if (platformId != 100)
        {
            _categoryCanvas = gameRoot.GetChild(0).gameObject;
            _categoryCanvas.SetActive(true);
            var miniGame = _categoryCanvas.GetComponent<MiniGameFrameWork.EduMiniGame>();
            if (miniGame)
            {
                miniGame.StartIntro();
            }
        }
        
        // The loading panel is torn down only after the game is in place, so the loading screen
        // covers the whole build.
        loadingPanelController.panelLoading.gameObject.SetActive(false);
        Destroy(loadingPanelController.panelLoading.gameObject);
        Destroy(loadingPanelController);

        AgeCalculator.end = DateTime.Now;
        Debug.Log("Total times load a game part: " + AgeCalculator.end.Subtract(AgeCalculator.begin).TotalSeconds);
        buttonPause.gameObject.SetActive(true);

        // increase num game 
        if (
            DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive
            && (DataManager.Instance.jalnenixState.typeTabCategory == TYPE_TAB_CATEGORY.GAME)
            )
        {
            DataManager.Instance.SaveNumGameCategory();
        }
        
        yield break;
    }

    /// <summary>
    /// Setup các điểm của bước lần đầu tiên
    /// </summary>

    void PrepareUpPointObj()
    {
        // Cần khởi tạo giá trị mặc định ở đây
        APIRequest.instance.upPoint = new UpPoint();
        APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();

        // Chỉ khỏi tạo ở lần đầu tiên, các bước sau điểm này được override phù hợp
        StepInfo stepInfo = new StepInfo();
        if (int.Parse(APIRequest.instance.dicData[APIRequest.instance.CategoryExerciseID.ToString()].platform_code.Split('.')[0]) ==
            7)
        {
            stepInfo.point = 100;
        }

        if (!APIRequest.instance.upPoint.steps.ContainsKey(APIRequest.instance.CategoryExerciseID.ToString()))
        {
            APIRequest.instance.upPoint.steps.Add(APIRequest.instance.CategoryExerciseID.ToString(), stepInfo);
        }

        APIRequest.instance.upPoint.steps[APIRequest.instance.CategoryExerciseID.ToString()].result = new Dictionary<string, InfoPerRound>();
    }
    
    /// <summary>
    /// The rating scene is always opened with 100, which gives three stars. Tracking events and the
    /// point upload are sent next. After 0.2 s the step is marked completed, and after 10 more
    /// seconds the rating scene is unloaded and the detail scene is left.
    /// </summary>
    public IEnumerator OnGameEnded()
    {
        ShowPartRatingScene(100);

        Caching.ClearCache();
        
        // call api up point
        string profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string levelId = PlayerPrefs.GetInt("LevelId", 24).ToString();

        // ai
        string evaluate_exercise_id = APIRequest.instance.CategoryExerciseID.ToString();

        string stepId = evaluate_exercise_id;
        string unitId = PanelCategoryListGameUnitController.unitID.ToString();

        string point = "";
        // If the step entry is missing, the point falls back to "100".
        try
        {
            point =  APIRequest.instance.upPoint.steps[stepId.ToString()].point.ToString();
        }
        catch(Exception e)
        {
            point = "" + 100;
        }
        

        // The step's own typeGame and rateTimeOut take priority. Null values fall back to the
        // tracker's typeGame and "0%".
        string typeGame = string.Empty;
        if (APIRequest.instance.upPoint.steps[stepId.ToString()].typeGame != null)
        {
            typeGame = APIRequest.instance.upPoint.steps[stepId.ToString()].typeGame;
        }
        else
        {
            typeGame = TrackingDataController.Instance.typeGame;
        }
        string time = "" + TrackingDataController.Instance.timePlay;
        string rate = string.Empty;
        if (APIRequest.instance.upPoint.steps[stepId.ToString()].rateTimeOut != null)
        {
            rate = APIRequest.instance.upPoint.steps[stepId.ToString()].rateTimeOut.ToString();
        }
        else
        {
            rate = "0%";
        }
        
        Debug.Log("type: " + typeGame + " time: " + time + " rate: " + rate + " point: " + point);
        StepData param = new StepData();
        param.gameId = stepId;
        param.typeGame = typeGame;
        //Gui score va k co score
        StepDataTimeOut stepDataTimeOut = new StepDataTimeOut();
        stepDataTimeOut.gameId = stepId;
        stepDataTimeOut.typeGame = typeGame;
        stepDataTimeOut.rate = rate;

        StepDataScore stepDataScore = new StepDataScore();
        stepDataScore.gameId = stepId;
        stepDataScore.typeGame = typeGame;
        stepDataScore.score = point;

        StepDataTime TimeParam = new StepDataTime();
        TimeParam.gameId = stepId;
        TimeParam.typeGame = typeGame;
        TimeParam.time = time;

        //Score
        TrackingDataController.Instance.Tracking_GameScore(stepDataScore);
        //Time
        TrackingDataController.Instance.Tracking_GameTime(TimeParam);
        //Game Replay
        TrackingDataController.Instance.Tracking_GameReplayInCategory(param);

        //Tracking Timeout

        if ((!(rate.Equals("0%") || rate.Equals(string.Empty))) || int.Parse(point) == 0)
        {
            if (!typeGame.Equals("Video"))
            {
                TrackingDataController.Instance.Tracking_GameTimout(stepDataTimeOut);
            }
        }

        if (typeGame.Equals("Video"))
        {
            TrackingDataController.Instance.Tracking_MusicReplayInCategory(param);
        }

        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

        Debug.Log($"[Category] Uppointing: ProfileID {profileId}, stepid {stepId}, point {point}, unitid {unitId}, levelid {levelId}");

        // The upload is started but not awaited. The scene flow continues whether or not
        // UpPointCallback has run.
        StartCoroutine(APIRequest.instance.ApiCategoryUpPoint(profileId, stepId, point, unitId, levelId, token, UpPointCallback));
        yield return new WaitForSeconds(0.2f);
        mDefaultCamera.SetActive(false);
        int idStep = APIRequest.instance.CategoryExerciseID;
        // The id is added only once. CategoryItem reads this list to show an item as learned.
        if (!CategoryPointData.idStepCompleted.Exists((int x) => (x == idStep))) {
            CategoryPointData.idStepCompleted.Add(idStep);
        }
        
        // The rating scene stays visible for these 10 seconds before it is unloaded.
        yield return new WaitForSeconds(10);
        
        Define.unloadSceneAddtive(Define.SCENE_PART_RATING);
        // The resource cleanup is scheduled 11 s later through Invoke on this component.
        Invoke(nameof(TryToFreeResource), 11f);
        SoundManager.instance.PauseIsPlayMusicBackGround(false);

        UnloadCategoryDetail();
    }

    void TryToFreeResource()
    {
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();
    }

    /// <summary>
    /// The star count is 1 for a point of 30 or less, 2 for a point above 30 and below 80, and 3
    /// from 80 up. For example, 100 gives 3 stars and 30 gives 1 star.
    /// </summary>
    void ShowPartRatingScene(float point)
    {
        if (point <= 30)
            DataManager.Instance.jalnenixKeyInt.numberStar = 1;
        else
        if (point > 30 && point < 80)
            DataManager.Instance.jalnenixKeyInt.numberStar = 2;
        else
            DataManager.Instance.jalnenixKeyInt.numberStar = 3;
        SceneManager.LoadScene("PartRating", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Only a successful upload resets the tracker's play time and typeGame. After a failure they
    /// keep their values.
    /// </summary>
    void UpPointCallback(bool result)
    {
        if (result)
        {
            Debug.Log("Point uploading successed.");
            TrackingDataController.Instance.timePlay = 0;
            TrackingDataController.Instance.typeGame = string.Empty;
        }
        else 
        {
            Debug.Log("Point uploading failed.");
        }
    }

    /// <summary>
    /// The downloaded exercise folder is deleted recursively before the category scene loads.
    /// Errors from the delete are ignored, so a locked file doesn't stop the return to categories.
    /// </summary>
    public void UnloadCategoryDetail()
    {
        var cachedFolder = LocalPathUtils.GetCategoryDetailFolder();
        
        if (System.IO.Directory.Exists(cachedFolder))
        {
            try
            {
                System.IO.Directory.Delete(cachedFolder, true);
            }
            catch (Exception e)
            {
            }
        }
        
        Define.LoadSceneAsync(Define.SCENE_CATEGORIES);
    }

    #region Load Game

    Dictionary<string, bool> keyLoadVideo = new Dictionary<string, bool>();

    void CheckConditionForDataPool()
    {
        if (GameDataPool.resources == null)
        {
            GameDataPool.resources = new Dictionary<string, ResourceGame>();
        }
    }

    /// <summary>
    /// The exercise's pool entry is always replaced with empty containers, so data from an earlier
    /// run of the same id is dropped. A non-empty pack_file_window makes the game bundle-based,
    /// with its local path as mBundleDataPath. Otherwise, platform code 7 is prepared as a video.
    /// </summary>
    void SetupResources(int exerciseID)
    {
        string _exerciseID = exerciseID.ToString();
        // prepare resource container
        ResourceGame resourceGame = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(_exerciseID))
        {
            GameDataPool.resources[_exerciseID] = resourceGame;
        }
        else
        {
            GameDataPool.resources.Add(_exerciseID, resourceGame);
        }
        // end of prepare resource container


        // detect game data
        Data gameData = APIRequest.instance.dicData[_exerciseID];
        if (gameData != null)
        {
            if (!string.IsNullOrEmpty(gameData.pack_file_window))
            {
                // ai
                string localPathGameData = LocalPathUtils.GetCategoryDetailItemData(_exerciseID);
                GameDataPool.resources[_exerciseID].mBundleDataPath = localPathGameData;

            }
            else
            {
                int platformCode = int.Parse(gameData.platform_code.Split('.')[0]);
                if (platformCode == 7)
                {
                    GetDataGameVideo(_exerciseID);
                }
                else
                {
                    Debug.Log("[Category] Do something with the old games.");
                }
            }
        }
    }

    /// <summary>
    /// The pool entry is replaced again here. The video points at the exercise's local path with
    /// ".mp4" added when missing, which is the same path CategoryDetailLoader saves the download
    /// to. isDownloadDone is set before the file exists, because the download runs in the loader.
    /// </summary>
    void GetDataGameVideo(string exerciseid)
    {
        // prepare resource container
        ResourceGame resourceGame = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceGame;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceGame);
        }
        // end of prepare resource container

        if (!string.IsNullOrEmpty(APIRequest.instance.dicData[exerciseid].video))
        {
            string path = LocalPathUtils.GetCategoryDetailItemData(exerciseid);
            if (!path.Contains(".mp4"))
            {
                path += ".mp4";
            }

            if(!keyLoadVideo.ContainsKey(exerciseid))
                keyLoadVideo.Add(exerciseid, true);
            
            resourceGame.allVideo.Add("video", new List<Video_Details>
            {
                new Video_Details
                {
                    resourceName = "video",
                    url_Video = path,
                    isDownloadDone = true
                }
            });
        }
    }

    #endregion

    #region Cancellation Token

    /// <summary>
    /// The source is created lazily on first read and reused after that.
    /// </summary>
    public CancellationTokenSource CancellationTokenSource
    {
        get
        {
            if (_cancellationTokenSource == null)
            {
                _cancellationTokenSource = new CancellationTokenSource();
            }
            return _cancellationTokenSource;
        }
    }

    /// <summary>
    /// Once Cancel has run, IsCancellationRequested is true. OnDestroy after OnApplicationQuit
    /// therefore doesn't cancel or dispose the source a second time.
    /// </summary>
    public void UseCancellationTokenSource()
    {
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }
    private void OnApplicationQuit() {
        UseCancellationTokenSource();
    }

    private void OnDestroy() {
        UseCancellationTokenSource();
    }
    #endregion
}
