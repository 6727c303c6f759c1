/*
 * Runs one lesson part inside the game scene. At Start it asks DataGameMapper to download the
 * current part's resources. When _StartInstantiateGames is set true, it builds each step's game
 * into listGame in step order, from asset bundles or from built-in prefabs. NextStep moves
 * serialStep through listGame, showing one game at a time, and calls OnPartEnded after the last
 * one; games report turn and final scores into APIRequest.instance.upPoint, which
 * PrepareUpPointObj must create first. After a download succeeds, DownloadNgamAll prefetches the
 * next part or the first part of the next lesson, while mDownloadTime, the error flag and the
 * live-class flag shape the Firebase events sent along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using Unity.VectorGraphics.Runtime.Utils;
using UnityEngine.Networking.PlayerConnection;
using UnityEngine.Serialization;
using UnityEngine.Video;
using StoryGame;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using Firebase.Analytics;

public class StatusManagerWhilePlayingGame : MonoBehaviour
{
	/// <summary>
	/// Destroyed and set to null at the end of CreateListPartGame in both the live and normal
	/// branches, so code running later must not assume it still exists.
	/// </summary>
	public LoadingPanelController loadingPanelController;
	/// <summary>
	/// Games of this part in step order, one per step that produced a game. A story or mini game
	/// that fails to load, and a platform 100 extra game, are left out, so positions here can run
	/// behind listStepsId; serialStep indexes this list.
	/// </summary>
	List<GameObject> listGame = new List<GameObject>();

	public CustomSpeechRecognizer customSpeechRecognizer;

	public Transform gameRoot;
	public Transform canvas_2;
	public GameObject buttonPause;
	public GameObject btnBack;
	public GameObject mCheatNextBtn;
	public GameObject buttonPanelSkip;
	public GameObject panelQuitPrefab;

	public RenderTexture videoTexture;
	public List<GameObject> GameType = new List<GameObject>();
	public List<GameObject> listCharacter = new List<GameObject>();

	public GameObject PanelLiveClass;
	public GameObject mDefaultCamera;
	public GameObject mDefaultCanvas;

	[SerializeField] private GameObject SkipVideoButton;

	/// <summary>
	/// Position in listGame of the game on screen. It starts at 0 for the first game and NextStep
	/// adds one per finished step. A value at or past listGame.Count means the part has ended,
	/// which the pause, resume and guide checks test before indexing.
	/// </summary>
	protected int serialStep = 0;

	private bool _startInstantiateGames = false;
	/// <summary>
	/// Setting true starts CreateListPartGame and clears the backing field at once, so the getter
	/// reads false afterwards and each later true starts another build; setting false only stores
	/// false.
	/// </summary>
	public bool _StartInstantiateGames
	{
		get => _startInstantiateGames;
		set
		{
			_startInstantiateGames = value;

			if (_startInstantiateGames)
			{
				_startInstantiateGames = false;
				StartCoroutine(CreateListPartGame());
			}
		}
	}


	/// <summary>
	/// In a live class, score writes and most analytics are skipped, mini games get no end
	/// callback, and PanelLiveClass is shown instead of the first game; Start and
	/// CreateListPartGame both read it from the part's status entry.
	/// </summary>
	public bool _isLiveClass = false;
    private DateTime timeStart;
    private DateTime timeEnd;
    /// <summary>
    /// Whether a local download record for this part existed when Start ran; the download-time
    /// events are sent only when it was false.
    /// </summary>
    private bool hasPartInfoDataLocal;
	/// <summary>
	/// Set false in Start when the part's resources were already done, and true for a fresh
	/// download, in both cases only outside a live class; it gates the new-download analytics
	/// events.
	/// </summary>
	private bool mIsNewDownloadPart = true;
	
	/// <summary>
	/// Chooses the download path from the part's statusDoneResources flag. With resources already
	/// done, the download only leads to the prefetch through OnDownloadSuccess. Otherwise the
	/// loading panel starts waiting, and OnDownloadFirstSuccess records the first download before
	/// prefetching. The pause button is wired to toggle the quit panel but stays hidden until
	/// CreateListPartGame finishes.
	/// </summary>
	void Start()
	{
        // UTC start time, paired with timeEnd in the server download-time events.
        timeStart = DateTime.UtcNow;
        _isLiveClass = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == DataManager.Instance.getIdPart()).isLiveClass;
		serialStep = 0;
		hasPartInfoDataLocal = DataManager.Instance.jalnenixPlayerPrefs.localDownloadPart.hasPartInfo(DataManager.Instance.getIdPart().ToString());
		
		this.buttonPause.GetComponent<Button>().onClick.AddListener(() =>
		{
			this.CheckAndCreatePanelQuit((bool res) => { OnApplicationPause(res); });
		});

		if (LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == DataManager.Instance.getIdPart()).statusDoneResources == true)
		{
			Debug.Log("[dl] download ngam tiep");
			DataGameMapper dataGame = new DataGameMapper();
			dataGame.RegisterDownloadError(OnDownloadError);
			dataGame.RegisterDownloadSuccess(OnDownloadSuccess);
			// Forget runs the download without awaiting it, so Start returns at once and results
			// arrive through the registered callbacks.
			dataGame.StartNewData(DataManager.Instance.getIdPart()).Forget();
			
            if (!_isLiveClass)
            {
                Dictionary<string, string> dictDownload = new Dictionary<string, string>();
                dictDownload["PartId"] = DataManager.Instance.getIdPart().ToString();
                UsingFirebaseAnalytic.instance.TriggerPartStartDownloaded(dictDownload);
                Debug.Log("[dl] part_start_Downloaded" + dictDownload["PartId"]);
                mIsNewDownloadPart = false;
            }
        }
		else
		{
			loadingPanelController.isStartGetResourcesGame = true;
			DataGameMapper dataGame = new DataGameMapper();
			dataGame.RegisterDownloadError(OnDownloadError);
			dataGame.StartNewData(DataManager.Instance.getIdPart()).Forget();
			dataGame.RegisterDownloadSuccess(OnDownloadFirstSuccess);
            
            if (!_isLiveClass)
            {
                Dictionary<string, string> dictDownload = new Dictionary<string, string>();
                dictDownload["PartId"] = DataManager.Instance.getIdPart().ToString();
                UsingFirebaseAnalytic.instance.TriggerPartStartNewDownload(dictDownload);
                mIsNewDownloadPart = true;
                Debug.Log("[dl] part_start_New_Download" + dictDownload["PartId"]);
            }

            // Restarts the download clock and the error flag for this fresh download; Update then
            // adds each frame's scaled delta to mDownloadTime.
            mDownloadTime = 0;
			mIsDownloadSesionHasError = false;
        }
		buttonPause.SetActive(false);
		// The next-game button is shown only when AppConfig.mAllowNextGame is true.
		if(AppConfig.GetInstance().mAllowNextGame)
		{
			mCheatNextBtn.SetActive(true);
		}
		else
		{
			mCheatNextBtn.SetActive(false);
		}

		// The same material update runs again at the end of CreateListPartGame, once the games
		// exist.
		MaterialUpdater dependencyMaterial = new MaterialUpdater();
		StartCoroutine(dependencyMaterial.UpdateDeprecatedMaterials());
	}
	
	/// <summary>
	/// Seconds since the download clock started, rounded to the nearest whole number; for example,
	/// 12.6 gives 13.
	/// </summary>
	public int getTimeDownload()
	{
		return Mathf.RoundToInt(mDownloadTime);
	}
	
	/// <summary>
	/// Shows the button only in the first part of the first lesson; in other parts its state is
	/// left unchanged.
	/// </summary>
	public void ShowSkipVideoButton()
	{
		if (DataManager.Instance.jalnenixConfigL1.isInFirstLesson && DataManager.Instance.jalnenixConfigL1.isInFirstPart)
		{
			SkipVideoButton.SetActive(true);
		}
	}
	/// <summary>
	/// Leaves the button as it is outside the game scene and while a quit panel is open.
	/// </summary>
	public void HideSkipVideoButton()
	{
		if (Define.getNameScene() != Define.SCENE_GAME)
		{
			return;
		}
		else if (GameObject.FindGameObjectWithTag("PanelQuit"))
		{
			return;
		}
		SkipVideoButton.SetActive(false);
	}

	/// <summary>
	/// True only when the list is non-empty and its last entry is partId; an empty list gives
	/// false.
	/// </summary>
	private bool checkIsLastPart(int partId)
	{
		var listOfPart = LessonAndPartIdentity.partIdentity;
		if (listOfPart.Count > 0 && listOfPart[listOfPart.Count - 1].partIdentity == partId)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Finds the current unit by idUnit in APIRequest's unit data, then the current lesson by
	/// idLesson, and returns the id of the lesson after it. With lesson ids [10, 11, 12] and
	/// current lesson 11 the result is 12. A current lesson of 12, an unknown unit or an unknown
	/// lesson gives -1.
	/// </summary>
	private int getNextLessionId()
	{
		int id = -1;

		Unit currentUnit = null;
		for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
		{
			if (APIRequest.instance.dataUnit.data[i].info.id == DataManager.Instance.jalnenixKeyInt.idUnit)
			{
				currentUnit = APIRequest.instance.dataUnit.data[i];
				break;
			}
		}

		if (currentUnit != null)
		{
			for (int i = 0; i < currentUnit.lessons.Count; i++)
			{
				if (currentUnit.lessons[i].id == DataManager.Instance.jalnenixKeyInt.idLesson)
				{
					var index = i;
					if (index < currentUnit.lessons.Count - 1)
					{
						var nextIndex = index + 1;
						id = currentUnit.lessons[nextIndex].id;
						return id;
					}
				}
			}
		}
		return id;
	}

	/// <summary>
	/// Prefetches what comes after the current part. On the lesson's last part it requests the next
	/// lesson's part list, and callbackDownloadNext downloads that lesson's first part; nothing is
	/// requested when there is no next lesson. Otherwise it queues the part that follows the
	/// current one in this lesson.
	/// </summary>
	public void DownloadNgamAll()
	{
		if (checkIsLastPart(DataManager.Instance.getIdPart()))
		{
			Debug.Log("[download] startdownnextLession");
			var nextLessionId = getNextLessionId();

			Debug.Log("[download] startdownnextLession");
			Debug.Log("[download] nextLessionId:" + nextLessionId);
			Debug.Log("[dl]DownloadNgamAll nextLessionId :" + nextLessionId);
			if (nextLessionId != -1)
			{
				StartCoroutine(DownloadNgamFromLessionId(nextLessionId));
			}
		}
		else
		{
			List<int> lstPartNgam = new List<int>();
			List<PartResourcesStatus> listPart = LessonAndPartIdentity.partIdentity;
			// If the current part is not found in the list, index stays 0 and the entry at
			// position 1 is queued; a one-entry list gives an empty queue.
			int index = 0;
			for (int j = 0; j < listPart.Count; j++)
			{
				if (listPart[j].partIdentity == DataManager.Instance.getIdPart())
				{
					index = j;
					break;
				}
			}
			int i = index + 1;
			if (i < listPart.Count)
			{
				lstPartNgam.Add(listPart[i].partIdentity);
			}
			Debug.Log("[download] StartCoroutine(DownloadNgam) for currentlevel");
			Debug.Log("[dl]DownloadNgamAll lstid :" +  JsonConvert.SerializeObject(lstPartNgam));
            bool downForCurrentLevel = true;
            StartCoroutine(DownloadNgam(DataManager.Instance.jalnenixKeyInt.idLesson, lstPartNgam, downForCurrentLevel));
		}
    }

    /// <summary>
    /// Logs the request, then starts downloadNgamGameByPartId without awaiting it; this coroutine
    /// ends after one frame while the downloads carry on.
    /// </summary>
    public IEnumerator DownloadNgam(int idLession, List<int> lstIdPart, bool downForCurrentLevel)
    {
    
            Debug.Log("[download] start1DownloadNgam:" + idLession);
        try
        {
            Debug.Log("[download] start1:" + lstIdPart);
            foreach (int id in lstIdPart) 
            {
                 Debug.Log("[download] start1DownloadNgam:idLession: " + idLession+ "ipPart:"+ id);
            }
        }
        catch(Exception)
        {

        }
		downloadNgamGameByPartId(idLession, lstIdPart, downForCurrentLevel).Forget();
		yield return null;
	}

    /// <summary>
    /// Only requests the next lesson's part list; the download itself starts later from
    /// callbackDownloadNext.
    /// </summary>
    public IEnumerator DownloadNgamFromLessionId(int lessionId)
    {
        Debug.Log("[download] start2DownloadNgam:DownloadNgamFromLessionId: " + lessionId);

        CallApiListPartNextLession(lessionId, callbackDownloadNext);
		yield return null;
	}

	/// <summary>
	/// Sends the lesson id together with the first user's gender, the Sub_UnSub PlayerPrefs flag
	/// (default "0"), the runtime platform name, the device identifier and the saved user id (-1
	/// when none). The API coroutine reports back through callback.
	/// </summary>
	public void CallApiListPartNextLession(int idLesson, System.Action<int, bool> callback)
	{
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		string userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        Debug.Log("[download] idLesson:" + idLesson);
		StartCoroutine(APIRequest.instance.ApiGetListPartNgam(idLesson, APIRequest.instance.userInfo.users[0].gender.ToString(), PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(), deviceId, userId, callback));
    }

    /// <summary>
    /// Runs after the part-list request. On success, with at least one entry in partIdentityNgam,
    /// it queues only that first part and passes downForCurrentLevel false, because the part
    /// belongs to the next lesson.
    /// </summary>
    private void callbackDownloadNext(int idLesson, bool callack) 
    {
        if (callack == true && LessonAndPartIdentity.partIdentityNgam.Count > 0)
        {
            int firstpartnext = LessonAndPartIdentity.partIdentityNgam[0].partIdentity;
            Debug.Log("[download] firstpartnext:" + firstpartnext);
            List<int> lstPartNgam = new List<int>();
            lstPartNgam.Add(firstpartnext);
            Debug.Log("[download] DownloadNgam Nextpart:idLesson" + idLesson+", firstpart"+ firstpartnext);
            bool downForCurrentLevel = false;
            StartCoroutine(DownloadNgam(idLesson, lstPartNgam, downForCurrentLevel));
        }

    }
	/// <summary>
	/// Reports the failure to Firebase and to the server log, and marks the session as having an
	/// error; that flag becomes ErrorDetected in the timeout and last-failure events.
	/// </summary>
	public void OnDownloadError(string content, int code, string errorString)
	{
		Debug.Log("Huy log: OnDownloadError---  "+ content + " --- "+ errorString);
		UsingFirebaseAnalytic.instance.DowloadFileError(content, code, errorString);
		mIsDownloadSesionHasError = true;
		StartCoroutine(APIRequest.instance.ApiSaveLogDownloadError(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.deviceId, content, errorString));
		
	}

	/// <summary>
	/// Registered when the part was already downloaded; it only starts the prefetch.
	/// </summary>
	public void OnDownloadSuccess(string content, int code, string errorString)
	{
        DownloadNgamAll();
	}
	
	/// <summary>
	/// For a fresh download outside a live class with no local record at Start, it stores a record
	/// marking the part downloaded. It then sends download-time events: a bucketed time to
	/// Firebase, and the rounded seconds with start and end times to the server. The prefetch
	/// starts in every case.
	/// </summary>
	public void OnDownloadFirstSuccess(string content, int code, string errorString)
	{
		if(mIsNewDownloadPart)
		{
			string idLesson = string.Empty;
			if(!_isLiveClass)
			{
				Debug.LogError("has parttttttttttttt: " + DataManager.Instance.getIdPart().ToString());
				if(!hasPartInfoDataLocal)
				{
					InfoDownloadPart records = new InfoDownloadPart();
					records.idLesson = DataManager.Instance.getIdLesson().ToString();
					records.idPart = DataManager.Instance.getIdPart().ToString();
					records.isDownloaded = true;
					DataManager.Instance.jalnenixPlayerPrefs.localDownloadPart.addPartInfo(records);
					string getTimeTracking = this.getTimeTracking(mDownloadTime, false);
					string getTimeTrackingJalnenix = this.getTimeTracking(mDownloadTime, true);
                    
					timeEnd = DateTime.UtcNow;
					string partId = DataManager.Instance.getIdPart().ToString();
					Dictionary<string, string> dictLoadePartFirebase = new Dictionary<string, string>();
					dictLoadePartFirebase["PartId"] = partId;
					dictLoadePartFirebase["DownloadTime"] = getTimeTracking;
					UsingFirebaseAnalytic.instance.TriggerTimeOnlyDownloadPartFirebase(dictLoadePartFirebase);
                    
					Dictionary<string, string> dictLoadePartJalnenix = new Dictionary<string, string>();
					dictLoadePartJalnenix["PartId"] = partId;
					dictLoadePartJalnenix["DownloadTime"] = getTimeTrackingJalnenix;
					UsingFirebaseAnalytic.instance.TriggerTimeOnlyDownloadPartJalnenix(dictLoadePartJalnenix, timeStart.ToString(), timeEnd.ToString());
					Debug.Log("Tracking time download -----: " + partId + " " + idLesson);
				}
			}
		}
		DownloadNgamAll();
	}
	
	/// <summary>
	/// Time.deltaTime is scaled, so mDownloadTime stops growing while the quit panel holds
	/// timeScale at 0. Escape toggles the quit panel unless the live-class panel is open or the
	/// native-build flag is set; in those cases it calls the live-class back handler instead.
	/// </summary>
	private void Update()
	{
		mDownloadTime += Time.deltaTime;
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(PanelLiveClass.activeSelf == false && !DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
			{
				this.CheckAndCreatePanelQuit((bool res) => { OnApplicationPause(res); });
			}
			else
			{
				PanelLiveClass.GetComponent<LiveClassControler>().OnClickBackLiveClass();
			}
		}
	}
	
	/// <summary>
	/// Loads the bundle and instantiates its "MiniGame" prefab, inactive, under parent into
	/// mGamePlaceholder for the caller to collect. If the bundle cannot be opened, it logs an
	/// event, marks the part's resources as not done, downloads the part again, waits for the
	/// status to return to done, and tries once more. If both tries fail or the prefab is absent,
	/// mGamePlaceholder is left unchanged.
	/// </summary>
	public IEnumerator LoadMiniGame(string bundleDatapath, Transform parent)
	{
			Resources.UnloadUnusedAssets();
			AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);

			yield return assetBundleRequest;
			AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
			
			if (myLoadedAssetBundle == null)
			{
				Debug.Log("Failed to load AssetBundle!");
				Debug.Log("tuanpm download again");
				try
				{
					Dictionary<string, string> dictDownload = new Dictionary<string, string>();
					dictDownload["PartId"] = DataManager.Instance.getIdPart().ToString();
					dictDownload["ProfileId"] = DataManager.Instance.jalnenixKeyProfile.profileid;
					dictDownload["LoadMiniGame"] = "LoadMiniGame";
					UsingFirebaseAnalytic.instance.TriggerEvents("part_download_again", dictDownload);
				}
				catch (Exception)
				{
				}

				var idpart = DataManager.Instance.getIdPart();
				var partindex = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == idpart);
				// Clearing the flag before the new download makes the WaitUntil below wait for
				// this download instead of passing at once.
				partindex.statusDoneResources = false;

				DataGameMapper dataGame = new DataGameMapper();
				dataGame.StartNewData(idpart).Forget();

				partindex = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == idpart);
				// Waits with no time limit, and CreateListPartGame, which yields to this
				// coroutine, waits with it.
				yield return new WaitUntil(() => partindex.statusDoneResources == true);
				assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);

				yield return assetBundleRequest;
				myLoadedAssetBundle = assetBundleRequest.assetBundle;
			}
			if (myLoadedAssetBundle != null)
			{
				AssetBundleRequest gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("MiniGame");

				yield return gameLoadingRequest;
				GameObject prefab = gameLoadingRequest.asset as GameObject;

				if (prefab != null)
				{
					mGamePlaceholder = GameObject.Instantiate(prefab, parent);
					mGamePlaceholder.gameObject.name = "MiniGame";
					mGamePlaceholder.gameObject.SetActive(false);
					// Unload(false) releases the bundle but keeps the loaded prefab and the
					// instantiated object usable.
					myLoadedAssetBundle.Unload(false);
				}
			}
			else
			{
				yield return null;
			}
	}

	/// <summary>
	/// Hand-off slot: the bundle loaders put the new game here, and CreateListPartGame moves it
	/// into listGame and resets the slot to null.
	/// </summary>
	protected GameObject mGamePlaceholder;
	public GameObject mExtraPlaceholder;

	/// <summary>
	/// Loads one of two extra-game kinds from a bundle, using the same re-download-and-retry path
	/// as LoadMiniGame, and leaves the game in mGamePlaceholder. The bundle stays loaded and is
	/// handed to the game's manager. A racing game goes under mExtraPlaceholder rather than parent
	/// and ends through OnExtraGameDone; a tracing game goes under parent and ends through
	/// NextStep. Any other platform does nothing.
	/// </summary>
	protected IEnumerator LoadExtraGame(eGamePlatform platformID, int gameID, string bundleData, Transform parent)
	{
		switch(platformID)
		{
			case eGamePlatform.G_PLATFORM_EXTRA_RACING:
			{
				AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleData);
				yield return assetBundleRequest;
				AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
				if (myLoadedAssetBundle == null)
				{
					Debug.Log("Failed to load AssetBundle!");
					Debug.Log("tuanpm download again");
					try
					{
						Dictionary<string, string> dictDownload = new Dictionary<string, string>();
						dictDownload["PartId"] = DataManager.Instance.getIdPart().ToString();
						dictDownload["ProfileId"] = DataManager.Instance.jalnenixKeyProfile.profileid;
						dictDownload["LoadExtraGame"] = "LoadExtraGame";
						UsingFirebaseAnalytic.instance.TriggerEvents("part_download_again", dictDownload);
					}
					catch (Exception)
					{

					}

					var idpart = DataManager.Instance.getIdPart();
					var partindex = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == idpart);
					partindex.statusDoneResources = false;

					DataGameMapper dataGame = new DataGameMapper();
					dataGame.StartNewData(idpart).Forget();

					partindex = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == idpart);
					yield return new WaitUntil(() => partindex.statusDoneResources == true);
					assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleData);

					yield return assetBundleRequest;
					myLoadedAssetBundle = assetBundleRequest.assetBundle;
				}
				// A second failed open ends the coroutine without creating a game.
				if (myLoadedAssetBundle == null)
				{
					Debug.Log("Failed to load AssetBundle!");
					yield break;
				}

				AssetBundleRequest gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("GameExtra");

				yield return gameLoadingRequest;
				GameObject prefab = gameLoadingRequest.asset as GameObject;

				if (prefab != null)
				{
					mGamePlaceholder = GameObject.Instantiate(prefab, mExtraPlaceholder.transform);
					RacingGame.GameManager mGame = mGamePlaceholder.GetComponent<RacingGame.GameManager>();
					mGame.SetBundleData(myLoadedAssetBundle);
					mGame.GetComponent<RacingGame.GameManager>().SetGameID(gameID);
					mGame.GetComponent<RacingGame.GameManager>().RegisterEndgame(this.OnExtraGameDone);
					mGame.GetComponent<RacingGame.GameManager>().RegisterUpPointHandler(this.SetGamePointObject);
					mGame.GetComponent<RacingGame.GameManager>().RegisterUpFinalPointHandler(this.SetFinalGameScore);
					mGamePlaceholder.name = "GameExtra";
				}
			}
			break;
			case eGamePlatform.G_PLATFORM_EXTRA_TRACING:
			{
				AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleData);
				yield return assetBundleRequest;
				AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
				if (myLoadedAssetBundle == null)
				{
					Debug.Log("Failed to load AssetBundle!");
					Debug.Log("tuanpm download again");
					try
					{
						Dictionary<string, string> dictDownload = new Dictionary<string, string>();
						dictDownload["PartId"] = DataManager.Instance.getIdPart().ToString();
						dictDownload["ProfileId"] = DataManager.Instance.jalnenixKeyProfile.profileid;
						dictDownload["Extra_Trace"] = "Extra_Trace";
						UsingFirebaseAnalytic.instance.TriggerEvents("part_download_again", dictDownload);
					}
					catch (Exception)
					{

					}

					var idpart = DataManager.Instance.getIdPart();
					var partindex = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == idpart);
					partindex.statusDoneResources = false;

					DataGameMapper dataGame = new DataGameMapper();
					dataGame.StartNewData(idpart).Forget();

					partindex = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == idpart);
					yield return new WaitUntil(() => partindex.statusDoneResources == true);
					assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleData);

					yield return assetBundleRequest;
					myLoadedAssetBundle = assetBundleRequest.assetBundle;
				}
				if (myLoadedAssetBundle == null)
				{
					Debug.Log("Failed to load AssetBundle!");
					yield break;
				}

				AssetBundleRequest gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("TracingGame");

				yield return gameLoadingRequest;
				GameObject prefab = gameLoadingRequest.asset as GameObject;

				if (prefab != null)
				{
					mGamePlaceholder = GameObject.Instantiate(prefab, parent);
					mGamePlaceholder.GetComponent<TracingGame.GameManager>().SetBundleData(myLoadedAssetBundle);
					mGamePlaceholder.GetComponent<TracingGame.GameManager>().SetGameID(gameID);
					mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterEndgame(this.NextStep);
					mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterUpPointHandler(this.SetGamePointObject);
					mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterUpFinalPointHandler(this.SetFinalGameScore);
					mGamePlaceholder.name = "GameExtraTracing";
				}
			}

			break;
		}
	}

	IEnumerator LoadAsynExtraGame(AssetBundle bundle)
	{
		AssetBundleRequest asyncObj = bundle.LoadAssetAsync("myObject", typeof(GameObject));
			
		yield return asyncObj;
	}
	
	/// <summary>
	/// True for the racing and tracing extra platforms only.
	/// </summary>
	protected bool IsExtraGame(eGamePlatform flatform)
	{
		if (flatform == eGamePlatform.G_PLATFORM_EXTRA_RACING || flatform == eGamePlatform.G_PLATFORM_EXTRA_TRACING)
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// This loads synchronously. It returns null when the platform is not story level 3, when the
	/// bundle fails to open, or when StoryGameCtrl is missing. The caller does not add a null
	/// result to listGame.
	/// </summary>
	protected GameObject LoadStoryLvl3Game(eGamePlatform platformID, int gameID, string bundleData, Transform parent)
	{
		if (platformID == eGamePlatform.G_PLATFORM_STORY_LVL3)
		{
			AssetBundle assetBundle = AssetBundle.LoadFromFile(bundleData);

			if (assetBundle == null)
			{
				Debug.Log("Failed to load AssetBundle!");
				return null;
			}

            GameObject storyGamePrefab = assetBundle.LoadAsset<GameObject>("StoryGameCtrl");

            if (storyGamePrefab != null)
            {
                GameObject storyGameObject = GameObject.Instantiate(storyGamePrefab, parent);

                storyGameObject.SetActive(false);

                StoryCtrl storyCtrl = storyGameObject.GetComponent<StoryGame.StoryCtrl>();

                // The bundle is handed to the story controller instead of being unloaded here.
                storyCtrl.AssignBundle(assetBundle);

                storyCtrl.SetGameID(gameID);
                storyCtrl.RegisterEndgame(this.NextStep);
                storyCtrl.RegisterUpPointHandler(this.SetGamePointObject);
                storyCtrl.RegisterUpFinalPointHandler(this.SetFinalGameScore);
                storyCtrl.customSpeechRecognizer = this.customSpeechRecognizer;

                storyGameObject.name = "StoryGameCtrl";

                return storyGameObject;
            }
			else
			{
				return null;
			}
		}
		
		return null;
	}
	
	
	/// <summary>
	/// Builds the part's games in listStepsId order, yielding while bundle loads finish. It then
	/// hides the loading panel and either starts the first game or, in a live class, shows
	/// PanelLiveClass. PrepareUpPointObj runs first so that scores reported by any game find their
	/// step entry.
	/// </summary>
	public IEnumerator CreateListPartGame()
	{
		PrepareUpPointObj();
		yield return new WaitForSeconds(0.2f);
		
		this._isLiveClass = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus a) => a.partIdentity == DataManager.Instance.getIdPart()).isLiveClass;

		PartResourcesStatus partindex = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus x) => x.partIdentity == DataManager.Instance.getIdPart());
		for (int i = 0; i < partindex.listStepsId.Count; i++)
		{
            // The platform code is the part of platform_code before the first dot; for example,
            // "12.3" gives 12, and it picks how the step is built. dicData and
            // GameDataPool.resources are keyed by the step id as a string.
            int platform = int.Parse(APIRequest.instance.dicData[partindex.listStepsId[i].ToString()].platform_code.Split('.')[0]);
			string dataPath = GameDataPool.resources[partindex.listStepsId[i].ToString()].mBundleDataPath;

			// A non-empty bundle path means the game comes from a downloaded bundle; an empty path
			// falls through to the built-in prefabs below.
			if (!string.IsNullOrEmpty(dataPath))
			{
				Debug.Log("Not have bundleeeeeeeeeee: " + platform);
				if(IsExtraGame((eGamePlatform)platform))
				{
					yield return StartCoroutine(LoadExtraGame((eGamePlatform)platform, partindex.listStepsId[i], dataPath, gameRoot));
					// With code 100 the loaded game stays active and out of listGame, so NextStep
					// never reaches it, and the default camera and canvas are turned off.
					if(platform == 100)
					{
						mDefaultCamera.SetActive(false);
						mDefaultCanvas.SetActive(false);
					}
					else if (mGamePlaceholder)
					{
						listGame.Add(mGamePlaceholder);
						mGamePlaceholder.SetActive(false);
						mGamePlaceholder = null;
					}
				}
				else if (platform == 101)	// story
				{
					GameObject obj = LoadStoryLvl3Game((eGamePlatform)platform, partindex.listStepsId[i], dataPath, gameRoot);
					if (obj != null)
					{
						listGame.Add(obj);
					}
				}
				else if (platform >= 200)	// external games
				{
					// Codes 200 and up are created by GameLoader and configured here; SetupGame
					// runs while the object is still active, and the object is then hidden until
					// its turn.
					AssetBundle bundle = GameLoader.Instance.GetAssetBundle(dataPath);
					IBigGame game = GameLoader.Instance.LoadGame(bundle, (eGamePlatform)platform, gameRoot);
					game.SetGameID(partindex.listStepsId[i]);
					game.SetAssetBundle(bundle);
					game.RegisterEndgame(this.NextStep);
					game.RegisterUpPointHandler(this.SetGamePointObject);
					game.RegisterUpFinalPointHandler(this.SetFinalGameScore);
					game.SetupGame();
					game.gameObject.SetActive(false);
					listGame.Add(game.gameObject);
				}
				else
				{
					Debug.Log("HuyLog - minigame Data: " + dataPath);
					yield return StartCoroutine(LoadMiniGame(dataPath, gameRoot));
					// A loaded object without an EduMiniGame component stays under gameRoot but is
					// not added to listGame. In a live class no end callback is registered, so the
					// mini game never calls NextStep.
					if (mGamePlaceholder != null)
					{
						MiniGameFrameWork.EduMiniGame miniGame = mGamePlaceholder.GetComponent<MiniGameFrameWork.EduMiniGame>();
						if (miniGame != null)
						{
							miniGame.SetGameId(partindex.listStepsId[i]);
							if (!this._isLiveClass)
							{
								miniGame.RegisterEndgame(this.NextStep);
							}
							miniGame.RegisterUpPointHandler(this.SetGamePointObject);
							miniGame.RegisterUpFinalPointHandler(this.SetFinalGameScore);
							miniGame.mIspeakHandler?.SetSpeechPlugin(this.customSpeechRecognizer);
							listGame.Add(mGamePlaceholder);
						}
						mGamePlaceholder = null;
					}
				}
			}
			else
			{
				GameObject createGame = null;
				// Code 6 uses the prefab loaded from Resources; every other code indexes GameType
				// directly, so GameType must hold a prefab at each index used.
				if (platform == 6)
				{
					createGame = Instantiate(Resources.Load<GameObject>("GameVietChuNew_Resource"), gameRoot);
				}
				else
				{
					createGame = Instantiate(GameType[platform], gameRoot);
				}
				switch (platform)
				{
					case 1:
						createGame.GetComponent<Game_1_Demo.BindingDatasGame1>().gameID = partindex.listStepsId[i];
						break;
					case 2:
						createGame.GetComponent<Game_2.BindingDatasGame2>().gameID = partindex.listStepsId[i];
						break;
					case 4:
						createGame.GetComponent<Game_4.BindingDatasGame4>().gameID = partindex.listStepsId[i];
						break;
					case 3:
						createGame.GetComponent<GameKeoThaController>().gameId = partindex.listStepsId[i];
						break;
					case 8:
						// On the Vietnamese build the speaking guide is shown for the first three
						// such games overall: the PlayerPrefs counter goes 0, 1, 2 with the guide
						// on, and stops at 3.
						if (Define.isVietNamVersion() && PlayerPrefs.GetInt("isShowGuidingISpeak", 0) < 3)
						{
							var number = PlayerPrefs.GetInt("isShowGuidingISpeak", 0);
							PlayerPrefs.SetInt("isShowGuidingISpeak", number + 1);
							createGame.GetComponent<GameISpeakManager>().isShowGuide = true;
						}
						createGame.GetComponentInChildren<GameSpeechController>(true).gameId = partindex.listStepsId[i];
						createGame.GetComponentInChildren<GameSpeechController>(true).ISpeakLoai1 = true;
						break;
					case 11:
						createGame.GetComponentInChildren<GameSpeechController>(true).gameId = partindex.listStepsId[i];
						createGame.GetComponentInChildren<GameSpeechController>(true).ISpeakLoai1 = false;
						break;
					case 7:
						// typeVideo is 1, except 0 for the single part code checked below.
						createGame.GetComponent<VideoGame>().gameId = partindex.listStepsId[i];
						createGame.GetComponent<VideoGame>().typeVideo = 1;
						string videoCanSkip = "videoCanSkip";
						if (!videoCanSkip.Equals("default"))
						{
							if (DataManager.Instance.jalnenixKeyString.part_Code.Equals("L1U01B01P01"))
							{
								createGame.GetComponent<VideoGame>().typeVideo = 0;
							}
						}
						break;
					case 6:
						createGame.GetComponent<NumberController>().gameId = partindex.listStepsId[i];
						break;
					case 13:
						createGame.GetComponent<Game2NewController>().gameId = partindex.listStepsId[i];
						break;
					case 12:
						createGame.GetComponent<BindingDatasGame12>().gameID = partindex.listStepsId[i];
						break;
					case 14:
						createGame.GetComponent<GameFlashCardManager>().gameID = partindex.listStepsId[i];
						break;
					case 15:
						createGame.GetComponent<GameThuyetTrinhManager>().gameID = partindex.listStepsId[i];
						break;
					case 16:
						createGame.GetComponent<VideoGame>().gameId = partindex.listStepsId[i];
						createGame.GetComponent<VideoGame>().typeVideo = 2;
						break;
				}
				listGame.Add(createGame);
			}
		}

		// The shared video render texture is released once all games are built.
		videoTexture.DiscardContents();
		videoTexture.Release();
		loadingPanelController.OnListGameLoadingDone();
		yield return new WaitForSeconds(0.49f);

		// Outside a live class, the first game is shown and its intro started. The loading panel
		// object and its controller are destroyed in both branches.
		if (!this._isLiveClass)
		{
			if(listGame.Count > 0)
			{
				listGame[0].SetActive(true);
				MiniGameFrameWork.EduMiniGame mg = listGame[0].GetComponent<MiniGameFrameWork.EduMiniGame>();
				if(mg)
				{
					mg.StartIntro();
				}
			}

			loadingPanelController.panelLoading.gameObject.SetActive(false);
			Destroy(loadingPanelController.panelLoading.gameObject);
			Destroy(loadingPanelController);
			PopupManager.HideAll();
			
			Debug.Log("Total times load a game part: " + Mathf.RoundToInt(mDownloadTime));
			string coveringRecord = string.Empty;
			// Same pair of download-time events as in OnDownloadFirstSuccess, here measured up to
			// the games being ready; sent only for a fresh download whose part had no local record
			// at Start.
			if (mIsNewDownloadPart)
			{
                if (!hasPartInfoDataLocal)
                {
                    timeEnd = DateTime.UtcNow;
                    string getTimeTracking = this.getTimeTracking(mDownloadTime, false);  //Post to Firebase
                    string getTimeTrackingJalnenix = this.getTimeTracking(mDownloadTime, true); //Post to jalnenix server
                    int idPart = DataManager.Instance.getIdPart();
                    string partId = idPart.ToString();
                    Dictionary<string, string> dictParams = new Dictionary<string, string>();
                    dictParams["PartId"] = partId;
                    dictParams["DownloadTime"] = getTimeTracking;
                    UsingFirebaseAnalytic.instance.TriggerTimeDownloadPartFirebase(dictParams);

                    Dictionary<string, string> dictParamsJalnenix = new Dictionary<string, string>();
                    dictParamsJalnenix["PartId"] = partId;
                    dictParamsJalnenix["DownloadTime"] = getTimeTrackingJalnenix;
                    UsingFirebaseAnalytic.instance.TriggerTimeDownloadPartJalnenix(dictParamsJalnenix, timeStart.ToString(), timeEnd.ToString());
                    Debug.Log("Tracking time download -----: " + partId + " " + coveringRecord);
                }
			}

			// Records the first step as current and restarts the step timer; NextStep updates both
			// afterwards.
			DataManager.Instance.jalnenixKeyInt.idStep = partindex.listStepsId[0];

            // Start time
            DataManager.Instance.jalnenixDate.timeStartStep = System.DateTime.Now;


            loadingPanelController = null;
        }
		else
		{
			PanelLiveClass.SetActive(true);
			loadingPanelController.panelLoading.gameObject.SetActive(false);
			Destroy(loadingPanelController.panelLoading.gameObject);
			Destroy(loadingPanelController);
			loadingPanelController = null;
		}

		// The pause button becomes usable only now that the games exist.
		buttonPause.gameObject.SetActive(true);

		if (mIsNewDownloadPart && !_isLiveClass)
		{
			Dictionary<string, string> dictLoadePart = new Dictionary<string, string>();
			dictLoadePart["PartId"] = DataManager.Instance.getIdPart().ToString();
			UsingFirebaseAnalytic.instance.TriggerPartLoadDoneNewDownloaded(dictLoadePart);
			Debug.Log("[dl] part_LoadDone_New_Downloaded" + dictLoadePart["PartId"]);
		}

		MaterialUpdater dependencyMaterial = new MaterialUpdater();
		StartCoroutine(dependencyMaterial.UpdateDeprecatedMaterials());
	}

	/// <summary>
	/// For the server (flag true) it returns "New_" plus the rounded seconds, so 42.6 gives
	/// "New_43". For Firebase it uses the same form up to 100 seconds and range labels above that.
	/// With mDownloadTime passed in, as both callers here do, 150 gives "New_100-300" and 2000
	/// gives "New_1000-100000".
	/// </summary>
	public string getTimeTracking(float timeTracking, bool isPostToServerJalnenix)
	{
		string getTimeTracking = string.Empty;
		if(isPostToServerJalnenix)
		{
			getTimeTracking = "New_" + Mathf.RoundToInt(timeTracking);
		}
		else
		{
			if(timeTracking <= 100)
			{
				getTimeTracking = "New_" + Mathf.RoundToInt(mDownloadTime);
			}
			else if(timeTracking > 100 && mDownloadTime <= 300)
			{
				getTimeTracking = "New_100-300";
			}
			else if(timeTracking > 300 && mDownloadTime <= 1000)
			{
				getTimeTracking = "New_300-1000";
			}
			else if(timeTracking > 1000 && mDownloadTime <= 100000)
			{
				getTimeTracking = "New_1000-100000";
			}
			else if(timeTracking > 100000 && mDownloadTime <= 1000000)
			{
				getTimeTracking = "New_100000-1000000";
			}
			else
			{
				getTimeTracking = "New_1m";
			}
		}
	
		return getTimeTracking;
	}

	/// <summary>
	/// Replaces APIRequest.instance.upPoint with a fresh object that holds one StepInfo per step id
	/// of this part, each with an empty result map. Code 7 steps start with point 100, and the
	/// others keep StepInfo's default. A step id listed twice keeps its first entry, and that
	/// entry's results are cleared again.
	/// </summary>
	private void PrepareUpPointObj()
	{
		APIRequest.instance.upPoint = new UpPoint();
		APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();

		PartResourcesStatus partindex = LessonAndPartIdentity.partIdentity.Find((PartResourcesStatus x) => x.partIdentity == DataManager.Instance.getIdPart());
		for (int i = 0; i < partindex.listStepsId.Count; i++)
		{
			var platform_code = int.Parse(APIRequest.instance.dicData[partindex.listStepsId[i].ToString()].platform_code.Split('.')[0]);
			if (platform_code == 7) //  video
			{
				StepInfo stepInfo_Video = new StepInfo();
				stepInfo_Video.point = 100;

				if (!APIRequest.instance.upPoint.steps.ContainsKey(partindex.listStepsId[i].ToString()))
					APIRequest.instance.upPoint.steps.Add(partindex.listStepsId[i].ToString(), stepInfo_Video);
			}
			else
			{
				StepInfo stepInfo_Video = new StepInfo();
				if (!APIRequest.instance.upPoint.steps.ContainsKey(partindex.listStepsId[i].ToString()))
					APIRequest.instance.upPoint.steps.Add(partindex.listStepsId[i].ToString(), stepInfo_Video);
			}

			APIRequest.instance.upPoint.steps[partindex.listStepsId[i].ToString()].result = new Dictionary<string, InfoPerRound>();
		}
	}

	/// <summary>
	/// Stores one turn's content and score under the turn number, replacing an earlier report for
	/// the same turn, and overwrites the step's time, game type and timeout rate. gameId must be a
	/// step set up by PrepareUpPointObj, or the dictionary lookup throws. Ignored in a live class.
	/// </summary>
	public void SetGamePointObject(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut)
	{
		if(_isLiveClass)
		{
			return;
		}

		if (APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(turn.ToString()))
		{
			APIRequest.instance.upPoint.steps[gameId.ToString()].result[turn.ToString()] = CreateInfoPerRound(turnContent, score);
		}
		else
		{
			APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(turn.ToString(), CreateInfoPerRound(turnContent, score));
		}

		APIRequest.instance.upPoint.steps[gameId.ToString()].time = Mathf.RoundToInt(time);
		APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = typeGame;
		APIRequest.instance.upPoint.steps[gameId.ToString()].rateTimeOut = rateTimeOut;
	}

	/// <summary>
	/// In a live class the final score goes only to LiveClassController's static score. Otherwise
	/// it fills the step's point, time, type and timeout rate, replacing earlier values.
	/// </summary>
	public void SetFinalGameScore(int gameId, int finalScore, int time, string typeGame, string rateTimeOut)
	{
		if (_isLiveClass)
		{
			LiveClassController.scroreLiveClass = finalScore;
		}
		else
        {
			APIRequest.instance.upPoint.steps[gameId.ToString()].point = finalScore;
			APIRequest.instance.upPoint.steps[gameId.ToString()].time = time;
			APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = typeGame;
			APIRequest.instance.upPoint.steps[gameId.ToString()].rateTimeOut = rateTimeOut;
		}
		
		Debug.Log(string.Format("Score: {0}", LiveClassController.scroreLiveClass));
	}

	private InfoPerRound CreateInfoPerRound(string contentString, int point)
	{
		return new InfoPerRound()
		{
			content = contentString,
			point = point,
		};
	}

	#region mul thread
	/// <summary>
	/// Fetches the next part's game list and, if that succeeds, starts downloading its data.
	/// Nothing happens when there is only one part or the current part is last. If the current part
	/// is not found, FindIndex gives -1 and the first part is fetched.
	/// </summary>
	public async UniTaskVoid Example()
	{
		if (LessonAndPartIdentity.partIdentity.Count > 1)
		{
			var partindex = LessonAndPartIdentity.partIdentity.FindIndex((PartResourcesStatus x) => x.partIdentity == DataManager.Instance.getIdPart());
			if (partindex < LessonAndPartIdentity.partIdentity.Count - 1)
			{
				var partIDToGet = LessonAndPartIdentity.partIdentity[partindex + 1].partIdentity;
				bool result = await APIRequest.instance.TaskGetListGame(partIDToGet, APIRequest.instance.userInfo.users[0].gender.ToString(), PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(), DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyProfile.userId);

				if (result)
				{
					DataGameMapper dataGame = new DataGameMapper();
					dataGame.StartNewData(partIDToGet).Forget();
				}
			}
		}
	}

	/// <summary>
	/// Works through the parts one at a time: each game-list request is awaited before the next one
	/// starts, and a part whose request fails is skipped. The data downloads themselves are not
	/// awaited and only report errors back.
	/// </summary>
	public async UniTaskVoid downloadNgamGameByPartId(int idLession, List<int> lstId, bool downForCurrentLevel)
    {
        foreach(int idPart in lstId)
        {
            Debug.Log("[download] start2:" + idPart);
            bool result = await APIRequest.instance.TaskGetListGameNgam(idPart, APIRequest.instance.userInfo.users[0].gender.ToString(), PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(), DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyProfile.userId);
            Debug.Log("[download] result234:" + result + ", idLession: "+ idLession+ ", partid : " + idPart);
            if (result)
            {
                DataGameMapper dataGame = new DataGameMapper();
                dataGame.RegisterDownloadError(OnDownloadError);
                dataGame.StartNewDataNgam(idLession, idPart, downForCurrentLevel).Forget();
            }
        }
	}
	#endregion

	/// <summary>
	/// Temporarily makes the given texture the render target, clears its colour and depth to
	/// transparent, then restores the previous target so later rendering goes where it did before.
	/// </summary>
	public void ClearOutRenderTexture(RenderTexture renderTexture)
	{
		RenderTexture rt = RenderTexture.active;
		RenderTexture.active = renderTexture;
		GL.Clear(true, true, Color.clear);
		RenderTexture.active = rt;
	}

	/// <summary>
	/// End-of-step callback given to each game; it does nothing while a quit panel is open. In the
	/// category details scene it hides the first game under gameRoot and hands over to
	/// CategoryDetailController.OnGameEnded, where the cast gives null unless this component is
	/// that subclass. Elsewhere it advances serialStep and shows only the game at that position.
	/// </summary>
	public void NextStep(int idGame)
	{
		if (GameObject.FindGameObjectWithTag("PanelQuit"))
		{
			return;
		}


		if (Define.getNameScene().Equals(Define.SCENE_CATEGORY_DETAILS))
		{
			this.gameRoot.GetChild(0).gameObject.SetActive(false);

			SoundManager.instance.StopfxSource();
			CategoryDetailController c = this as CategoryDetailController;
			StartCoroutine(c.OnGameEnded());
		}
		else
		{
            // For this one part code, each finished step is also logged to the server with code
            // "9".
            if (DataManager.Instance?.jalnenixKeyString.part_Code == "L1U01B01P01")
            {
                Debug.Log("HOC XONG STEP" + idGame);
                StartCoroutine(APIRequest.instance.ApiSaveLogReport(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), DataManager.Instance.getIdPart().ToString(), idGame.ToString(), "9"));
            }
			serialStep = serialStep + 1;

			// With three games and serialStep now 1, game 1 is shown and games 0 and 2 are hidden.
			// Once serialStep reaches listGame.Count, the first pass hides game 0, calls
			// OnPartEnded and returns, skipping the step bookkeeping below.
			for (int i = 0; i < listGame.Count; i++)
			{
				if (serialStep < listGame.Count)
				{
					if (i == serialStep)
					{
						listGame[i].SetActive(true);
						MiniGameFrameWork.EduMiniGame mg = listGame[i].GetComponent<MiniGameFrameWork.EduMiniGame>();

						if (mg)
						{
							mg.StartIntro();
						}
						// A step tagged Video hides the pause button; any other step shows it.
						if (listGame[i].tag == "Video")
						{
							buttonPause.gameObject.SetActive(false);


						}
						else
						{
							buttonPause.gameObject.SetActive(true);
						}


					}
					else
					{
                        Debug.Log("CALLED");
                        listGame[i].SetActive(false);
					}


				}
				else
				{

					listGame[i].SetActive(false);
					OnPartEnded();
					return;
				}
			}

			// idStep takes idGame, the id passed in by the game that reported its end.
			DataManager.Instance.jalnenixKeyInt.idStep = idGame;

			// Start time
			DataManager.Instance.jalnenixDate.timeStartStep = System.DateTime.Now;
		}
	}

	/// <summary>
	/// Brings back the default camera and canvas, and sets DataManager's _StartUpPoint flag.
	/// </summary>
	public void OnPartEnded()
	{
		mDefaultCamera.SetActive(true);
		mDefaultCanvas.SetActive(true);
		DataManager.Instance._StartUpPoint = true;
	}

	/// <summary>
	/// Racing games report here. Without a DataManager instance it hides the first game under
	/// mExtraPlaceholder and hands over to CategoryDetailController; otherwise the part ends.
	/// </summary>
	public void OnExtraGameDone(int gameid)
	{
		if (DataManager.Instance == null)
		{
			this.mExtraPlaceholder.transform.GetChild(0).gameObject.SetActive(false);

			SoundManager.instance.StopfxSource();
			CategoryDetailController c = this as CategoryDetailController;
			StartCoroutine(c.OnGameEnded());
		}
		else
		{
			OnPartEnded();
		}
	}

	/// <summary>
	/// Records whether the quit came from the game scene before loading the home scene.
	/// </summary>
	public void OnClickQuitGame()
	{
		string sceneName = Define.getNameScene();
		DataManager.Instance.jalnenixKeyBool.isFromSceneGame = sceneName.Equals(Define.SCENE_GAME);
		Define.loadScene(Define.SCENE_HOME);
	}

	/// <summary>
	/// Called by the quit-panel toggle, and by Unity when the application is paused or resumed.
	/// Pausing posts OnPause, pauses an active video tagged Video, sets timeScale to 0, pauses
	/// sound and tells the current mini game or story game. Resuming posts OnUnPause, resumes video
	/// and sound and sets timeScale to 1, but does not notify the current game; OnStepResume does
	/// that.
	/// </summary>
	protected void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			if (EventDispatcher.Instance)
			{
				this.PostEvent(EventID.OnPause);
			}

			GameObject videoObj = GameObject.FindGameObjectWithTag("Video");
			if (videoObj != null && videoObj.activeSelf == true)
			{
				videoObj.transform.GetChild(0).GetComponent<VideoPlayer>().Pause();
			}
			Time.timeScale = 0;
			SoundManager.instance.PauseFxAndMusic();
			
			// In unit 48 each pause is also logged to the server with code "15".
			if (DataManager.Instance.jalnenixKeyInt.idUnit == 48)
			{ 
				StartCoroutine(APIRequest.instance.ApiSaveLogReport(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), DataManager.Instance.getIdPart().ToString(), DataManager.Instance.jalnenixKeyInt.idStep.ToString(), "15"));
			}
			
			Debug.Log("PAUSE");
			if (serialStep < listGame.Count)
			{
				MiniGameFrameWork.EduMiniGame mg = listGame[serialStep].GetComponent<MiniGameFrameWork.EduMiniGame>();
				if (mg)
				{
					mg.OnPauseGame();
				}

				StoryCtrl storyGame = listGame[serialStep].GetComponent<StoryCtrl>();
				if (storyGame)
				{
					storyGame.OnPauseGame();
				}
			}
		}
		else
		{
			if (EventDispatcher.Instance)
			{
				this.PostEvent(EventID.OnUnPause);
			}

			GameObject videoObj = GameObject.FindGameObjectWithTag("Video");
			if (videoObj != null && videoObj.activeSelf == true)
			{
				videoObj.transform.GetChild(0).GetComponent<VideoPlayer>().Play();
			}
			SoundManager.instance.PlayFxAndMusic();
			Time.timeScale = 1;

			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Resumes the current mini game or story game; does nothing once serialStep is past the last
	/// game.
	/// </summary>
	public void OnStepResume()
	{
		if (serialStep < listGame.Count)
		{
			MiniGameFrameWork.EduMiniGame mg = listGame[serialStep].GetComponent<MiniGameFrameWork.EduMiniGame>();
			if (mg)
			{
				mg.OnResumeGame();
			}

			StoryCtrl storyGame = listGame[serialStep].GetComponent<StoryCtrl>();
			if (storyGame)
			{
				storyGame.OnResumeGame();
			}
		}
	}

	/// <summary>
	/// Toggles the quit panel, except while the PartRating scene is loaded. With no panel open and
	/// no speaking guide visible, it calls action(true) and creates the panel under canvas_2 with
	/// its own sort order. With a panel open, it calls action(false) and destroys the panel. While
	/// the guide is visible nothing happens.
	/// </summary>
	protected void CheckAndCreatePanelQuit(System.Action<bool> action)
	{
		if (!SceneManager.GetSceneByName("PartRating").isLoaded)
		{
			GameObject objectQuit = GameObject.FindGameObjectWithTag("PanelQuit");
			if (objectQuit == null)
			{
				if (!CheckGuideGameISpeakAvailable())
				{
					action(true);

					objectQuit = GameObject.Instantiate(this.panelQuitPrefab, this.canvas_2);
					objectQuit.GetComponent<Canvas>().overrideSorting = true;
				}
			}
			else
			{
				action(false);
				GameObject.Destroy(objectQuit);
			}
		}
	}

	/// <summary>
	/// True when the current game has a GameISpeakManager whose guide object is active in the
	/// hierarchy.
	/// </summary>
	private bool CheckGuideGameISpeakAvailable()
	{
		if (listGame != null && serialStep < listGame.Count)
		{
			GameISpeakManager gISpeakGame = listGame[serialStep].GetComponent<GameISpeakManager>();
			if (gISpeakGame && gISpeakGame.guide && gISpeakGame.guide.activeInHierarchy)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns true when no object tagged PanelQuit is found.
	/// </summary>
	private bool CheckPanelQuitExist()
	{
		if (GameObject.FindGameObjectWithTag("PanelQuit") == null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Quit and destroy both call DataGameMapper.UseCancellationTokenSource, so either teardown
	/// path reaches it.
	/// </summary>
	private void OnApplicationQuit()
	{
		DataGameMapper.UseCancellationTokenSource();
	}

	private void OnDestroy()
	{
		DataGameMapper.UseCancellationTokenSource();
		listCharacter = null;
	}
	
	/// <summary>
	/// Sends a cancel-download event with the elapsed time in buckets: 7.5 seconds gives "-10", 25
	/// gives "10-30", 60 gives "30-90" and 120 gives "90+". For a fresh download, quits within 5
	/// seconds, and from 5 to 10 seconds, also send their own events. Nothing is sent in a live
	/// class.
	/// </summary>
	public void OnUserQuitPart()
	{
		if(_isLiveClass)
		{
			return;
		}
		
		if(!_startInstantiateGames)
		{
			string getTimeDownloadType = "";
			if(mDownloadTime < 10)
			{
				getTimeDownloadType = "-10";
			}
			else if(mDownloadTime < 30)
			{
				getTimeDownloadType = "10-30";
			}
			else if(mDownloadTime < 90)
			{
				getTimeDownloadType = "30-90";
			}
			else
			{
				getTimeDownloadType = "90+";
			}

			string partId = DataManager.Instance.getIdPart().ToString();
			Dictionary<string, string> dictParams = new Dictionary<string, string>();
			dictParams["PartId"] = partId;
			dictParams["DownloadTime"] = getTimeDownloadType;
			UsingFirebaseAnalytic.instance.TriggerCancelDownloadPart(dictParams);
			Debug.Log("[dl] CancelDownloadPart" + dictParams["PartId"]);
			if (mDownloadTime <= 5)
			{
				if (mIsNewDownloadPart && !_isLiveClass)
				{
					try
					{
						Dictionary<string, string> dictLoadePart = new Dictionary<string, string>();
						dictLoadePart["PartId"] = DataManager.Instance.getIdPart().ToString();
						UsingFirebaseAnalytic.instance.TriggerEvents("part_cancel_when_loading_5s", dictLoadePart);
						Debug.Log("[dl] part_cancel_when_loading_5s" + dictLoadePart["PartId"]);
					}
					catch (Exception)
					{

					}
				}
			}
			else if (mDownloadTime <= 10)
			{
				if (mIsNewDownloadPart && !_isLiveClass)
				{
					try
					{
						Dictionary<string, string> dictLoadePart = new Dictionary<string, string>();
						dictLoadePart["PartId"] = DataManager.Instance.getIdPart().ToString();
						UsingFirebaseAnalytic.instance.TriggerEvents("part_cancel_when_loading_5-10s", dictLoadePart);
						Debug.Log("[dl] part_cancel_when_loading_5-10s" + dictLoadePart["PartId"]);
					}
					catch (Exception)
					{

					}
				}
			}
		}
	}

	/// <summary>
	/// Sends a DownloadTimeout event with the user's choice, the time truncated to whole seconds
	/// (12.9 gives 12), and whether a download error was seen this session.
	/// </summary>
	public void OnDownloadReachTimeout(float downloadTime, bool isPlayerQuit)
	{
		if(_isLiveClass)
		{
			return;
		}
		
		int getTime = (int)downloadTime;
		string getUserAction = "";
		if(isPlayerQuit)
		{
			getUserAction = "Quit";
		}
		else
		{
			getUserAction = "WaitMore";
		}

		string errorCheck = mIsDownloadSesionHasError ? "ErrorDetected" : "NoError";
		string partId = DataManager.Instance.getIdPart().ToString();
		Dictionary<string, string> dictParams = new Dictionary<string, string>();
		dictParams["PartId"] = partId;
		dictParams["UserAction"] = getUserAction;
		dictParams["DownloadTime"] = "" + getTime;
		dictParams["ErrorCheck"] = "" + errorCheck;
		UsingFirebaseAnalytic.instance.TriggerEvents("DownloadTimeout", dictParams);
	}

	/// <summary>
	/// Sends a LastDownloadFail event carrying the part id and the session's error flag.
	/// </summary>
	public void OnDownloadFailLastTry()
	{
		if(_isLiveClass)
		{
			return;
		}
		
		string errorCheck = mIsDownloadSesionHasError ? "ErrorDetected" : "NoError";
		string partId = DataManager.Instance.getIdPart().ToString();
		Dictionary<string, string> dictParams = new Dictionary<string, string>();
		dictParams["PartId"] = partId;
		dictParams["ErrorCheck"] = "" + errorCheck;
		UsingFirebaseAnalytic.instance.TriggerEvents("LastDownloadFail", dictParams);
	}

	/// <summary>
	/// Sends a DownloadFailNoInternet event with the part id and the time truncated to whole
	/// seconds.
	/// </summary>
	public void OnDownloadFail_NoInternet(float downloadTime)
	{
		if(_isLiveClass)
		{
			return;
		}
		
		int getTime = (int)downloadTime;
		string partId = DataManager.Instance.getIdPart().ToString();
		Dictionary<string, string> dictParams = new Dictionary<string, string>();
		dictParams["PartId"] = partId;
		dictParams["DownloadTime"] = "" + getTime;
		UsingFirebaseAnalytic.instance.TriggerEvents("DownloadFailNoInternet", dictParams);
	}
    
    /// <summary>
    /// Seconds since Start, or since the fresh-download reset there, accumulated in Update.
    /// </summary>
    private float mDownloadTime;
    /// <summary>
    /// Set by OnDownloadError and cleared only when Start begins a fresh download.
    /// </summary>
    bool mIsDownloadSesionHasError = false;
}
