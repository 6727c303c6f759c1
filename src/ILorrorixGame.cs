/*
 * Base class for bundle-loaded mini-games. Callers set the level and bundle, await InitGame, and
 * are told through the Bind callbacks when play starts and when it ends, done or not. StartPlay
 * starts the play-time counter, which Update advances until IsGameFinished returns true; that time
 * is passed to the end callbacks and the analytics events. ForceQuit and GameDone both notify
 * listeners, release the bundle and send tracking events, and GameDone also posts a score request.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;

public abstract class ILorrorixGame : MonoBehaviour, LorrorixGameInteface
{
	public delegate void GameEndCallback(int gameID, float playTime, bool isDone);
	public delegate void StarGameCallback(int gameID);

	/// <summary>
	/// Lists allow duplicates: binding the same delegate twice invokes it twice, and each unbind
	/// removes one occurrence.
	/// </summary>
	private List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();
	private List<StarGameCallback> mListStartGameCallback = new List<StarGameCallback>();
	
	protected float _playTime;

	protected bool _isGameStarted;
	
	protected AssetBundle _bundleData;
	
	[SerializeField]
	protected string _trackingGameId;

	public int _gameId { get; set; }
	public int _level { get; private set; }
	public int _characterId { get; set; } = -1;
	private readonly string _stringGameType = "SupperMarket";

	public void SetLevel(int level)
	{
		_level = level;
	}
    public void SetBundle(AssetBundle b)
    {
	    _bundleData = b;
    }

	public void BindEndGameCallback(GameEndCallback callback)
	{
		mListEndGameCallback.Add(callback);
	}

	public void UnBindEndGameCallback(GameEndCallback cb)
	{
		if (mListEndGameCallback.Contains(cb))
		{
			mListEndGameCallback.Remove(cb);
		}
	}

	public void BindStartGameCallback(StarGameCallback callback)
	{
		mListStartGameCallback.Add(callback);
	}

	public void UnBindStartGameCallback(StarGameCallback cb)
	{
		if (mListStartGameCallback.Contains(cb))
		{
			mListStartGameCallback.Remove(cb);
		}
	}

	protected virtual void StartPlay()
	{
		foreach (StarGameCallback sgc in mListStartGameCallback)
		{
			sgc?.Invoke(_gameId);
		}

		_isGameStarted = true;
		
		Dictionary<string, string> dataTracking = new Dictionary<string, string>();
		dataTracking["id_game"] = _trackingGameId;
		dataTracking["type_game"] = _stringGameType;
		dataTracking["age"] = "null_NeedToImplement";
		UsingFirebaseAnalytic.instance.TriggerEvents("category_count_play_game",dataTracking);
	}

	/// <summary>
	/// Unload(true) also destroys assets already loaded from the bundle, whereas GameDone uses
	/// Unload(false) and leaves loaded sprites and clips intact.
	/// </summary>
	protected virtual void ForceQuit()
	{
		
		if (_bundleData)
		{
			_bundleData.Unload(true);
			_bundleData = null;
		}
		
		Debug.Log($"SM: ForceQuit game {_trackingGameId} : time = {PlayTime()}");
		foreach (GameEndCallback gec in mListEndGameCallback)
		{
			gec?.Invoke(_gameId,PlayTime(),false);
		}
		
		Dictionary<string, string> dataTracking = new Dictionary<string, string>();
		dataTracking["id_game"] = _trackingGameId;
		dataTracking["type_game"] = _stringGameType;
		dataTracking["age"] = "null_NeedToImplement";
		dataTracking["time_press"] = PlayTime().ToString();
		UsingFirebaseAnalytic.instance.TriggerEvents("category_time_press_x",dataTracking);		
	}

	protected virtual void GameDone()
	{		
		// Missing PlayerPrefs entries fall back to profile -1, an empty token and level 24; the
		// point value is fixed.
		string profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
		string tokenAuthen = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
		string levelId = PlayerPrefs.GetInt("LevelId", 24).ToString();
		string gameId = _trackingGameId; 
		string typeLearn = "-1";
		string point = "100";
		var upAPI = APIRequest.instance.ApiCategoryUpPoint( 
			profileId, 
			gameId, 
			point, 
			typeLearn, 
			levelId, 
			tokenAuthen, 
			UpPointCallback);
		// The request runs as a coroutine on this object, and its result is only logged by
		// UpPointCallback.
		StartCoroutine(upAPI);
		
		Debug.Log($"SM: Done game {_trackingGameId} : time = {PlayTime()}");
		foreach (GameEndCallback gec in mListEndGameCallback)
		{
			gec?.Invoke(_gameId,PlayTime(),true);
		}
		
		if (_bundleData)
		{
			_bundleData.Unload(false);
			_bundleData = null;
		}

		Dictionary<string, string> dataTracking = new Dictionary<string, string>();
		dataTracking["id_game"] = _trackingGameId;
		dataTracking["type_game"] = _stringGameType;
		dataTracking["age"] = "null_NeedToImplement";
		dataTracking["time_complete"] = PlayTime().ToString();
		UsingFirebaseAnalytic.instance.TriggerEvents("category_count_complete_game",dataTracking);
	}

	private void UpPointCallback(bool result)
	{
		if (result)
			Debug.Log("Point uploading successed.");
		else
			Debug.Log("Point uploading failed.");
	}

	/// <summary>
	/// A time scale of 0 also zeroes Time.deltaTime, so play time stops accumulating while paused.
	/// </summary>
	protected virtual void Pause()
	{
        Time.timeScale = 0;
    }
    
	protected virtual void Resume()
	{
        Time.timeScale = 1;
    }

	protected virtual async UniTask Init(int level)
	{
		_level = level;
		await UniTask.CompletedTask;
	}
	
	public void StartGame()
	{
		StartPlay();
	}

	public  void QuitGame()
	{
		ForceQuit();
	}

	public  void DoneGame()
	{
		GameDone();
	}

	public float PlayTime()
	{
		return _playTime;
	}

	public void PauseGame()
	{
		Pause();
	}

	public void ResumeGame()
	{
		Resume();
	}

	public async UniTask InitGame(int level)
	{
		await Init(level);
		await UniTask.CompletedTask;
	}

	protected virtual bool IsGameFinished()
	{
		return false;
	}
	
	/// <summary>
	/// Counts scaled time, so paused periods are not added to _playTime.
	/// </summary>
	public void Update()
	{
		if (_isGameStarted && !IsGameFinished())
		{
			_playTime += Time.deltaTime;
		}
	}
}
