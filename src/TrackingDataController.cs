/*
 * Collects gameplay tracking in memory and forwards selected events to
 * UsingFirebaseAnalytic.instance. Replay methods report only the second and later plays of a
 * gameId: the first play goes into one list, and each repeat goes into a parallel Firebase list
 * and triggers an analytics call. The score, time and timeout methods drop empty or "Video" types
 * and send the rest. Story tracking keeps per-story flags so that each story event is sent once,
 * and it saves those flags to PlayerPrefs as JSON; typeGame, timePlay and rateTimeOut are per-game
 * state that ResetData clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Score, time and rate are kept as strings and passed to analytics as they are.
/// </summary>
[Serializable]
public class StepData
{
    public string gameId;
    public string typeGame;
}

[Serializable]
public class StepDataTimeOut
{
    public string gameId;
    public string typeGame;
    public string rate;
}

[Serializable]
public class StepDataScore
{
    public string gameId;
    public string typeGame;
    public string score;
}

[Serializable]
public class StepDataTime
{
    public string gameId;
    public string typeGame;
    public string time;
}

[Serializable]
public class StoryData
{
    public string idStory;
    public bool hasTrackingAudio;
    public bool hasTrackingISpeak;
    public bool hasTrackingAll;
}
public class TrackingDataController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake and kept across scene loads.
    /// </summary>
    public static TrackingDataController Instance;

    [Header("Game Replay")]
    public List<StepData> gamePlayedInCar;
    public List<StepData> gamePlayedInCategory;
    public List<StepData> gamePlayedInCarFirebase;
    public List<StepData> gamePlayedInCategoryFirebase;

    [Header("Video Replay")]
    public List<StepData> VideoPlayedInCar;
    public List<StepData> VideoPlayedInCategory;
    public List<StepData> VideoPlayedInCarFirebase;
    public List<StepData> VideoPlayedInCategoryFirebase;

    [Header("Game TimeOut")]
    public List<StepDataTimeOut> gameTimeOuts;

    [Header("Game Score")]
    public List<StepDataScore> gameScores;

    [Header("Game Time")]
    public List<StepDataTime> gameTimes;

    [Header("Story")]
    public List<StoryData> storyDatas;

    /// <summary>
    /// Shared state that callers set: isTrackingLv5 and Tracking_MusicReplayInCategory read this
    /// field, not a typeGame argument.
    /// </summary>
    public string typeGame  = string.Empty;
    public double timePlay;

    public string rateTimeOut = string.Empty;

    public bool isCategory;

    private readonly string KEY_DATA_TRACKING_STORY = "KEY_DATA_TRACKING_STORY";

    /// <summary>
    /// Every Awake, not only the first, recreates all lists. In-memory replay history therefore
    /// lasts only for this object's lifetime, and storyDatas is the only list reloaded from
    /// storage.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        gamePlayedInCar = new List<StepData>();
        gamePlayedInCategory = new List<StepData>();
        gamePlayedInCarFirebase = new List<StepData>();
        gamePlayedInCategoryFirebase = new List<StepData>();

        VideoPlayedInCar = new List<StepData>();
        VideoPlayedInCategory = new List<StepData>();
        VideoPlayedInCarFirebase = new List<StepData>();
        VideoPlayedInCategoryFirebase = new List<StepData>();

        gameTimeOuts = new List<StepDataTimeOut>();
        gameScores = new List<StepDataScore>();
        gameTimes = new List<StepDataTime>();

        storyDatas = new List<StoryData>();

        // Runs after storyDatas gets an empty list, so that list stays non-null when nothing has
        // been saved.
        LoadTrackingStoryCategory();
    }

    #region GamePlay Detail

    /// <summary>
    /// Tracking game được chơi lại trong một phần
    /// </summary>
    /// <param name="stepData"></param>
    public void Tracking_GameReplayInCar(StepData stepData)
    {
        if (string.IsNullOrEmpty(stepData.typeGame))
        {
            return;
        }

        // Matches on gameId alone. For example, the first call with gameId "A" only stores it; the
        // second and every later call with "A" adds to the Firebase list and sends a replay event.
        bool playedGame = gamePlayedInCar.Any(x => x.gameId == stepData.gameId);
        if (!playedGame)
        {
            gamePlayedInCar.Add(stepData);
        }
        else
        {
            gamePlayedInCarFirebase.Add(stepData);
            Debug.Log("replay gameeeeeeeeeeeeeeeee: " + stepData.gameId);
            UsingFirebaseAnalytic.instance.TrackingGameReplayInCar(stepData.gameId, stepData.typeGame);
        }
    }

    /// <summary>
    /// Tracking game được chơi lại trong theme
    /// </summary>
    /// <param name="stepData"></param>
    public void Tracking_GameReplayInCategory(StepData stepData)
    {
        if (string.IsNullOrEmpty(stepData.typeGame))
        {
            return;
        }

        bool playedGame = gamePlayedInCategory.Any(x => x.gameId == stepData.gameId);
        if (!playedGame)
        {
            gamePlayedInCategory.Add(stepData);
        }
        else
        {
            gamePlayedInCategoryFirebase.Add(stepData);
            UsingFirebaseAnalytic.instance.TrackingGameReplayInCategory(stepData.gameId, stepData.typeGame);
        }
    }

    /// <summary>
    /// Tracking game có điểm số khi hoàn thành
    /// </summary>
    /// <param name="stepDataScore"></param>
    public void Tracking_GameScore(StepDataScore stepDataScore)
    {
        // "Video" must match exactly, case included; any other non-empty type is stored and sent.
        if (string.IsNullOrEmpty(stepDataScore.typeGame) || stepDataScore.typeGame.Equals("Video"))
        {
            return;
        }

        gameScores.Add(stepDataScore);

        UsingFirebaseAnalytic.instance.TrackingScoreCompleteGame(stepDataScore.gameId, stepDataScore.score, stepDataScore.typeGame);
        Debug.Log("Tracking game score: " + stepDataScore.gameId + "---score: " + stepDataScore.score);
    }

    /// <summary>
    /// Tracking game có thời gian hoàn thành
    /// </summary>
    /// <param name="stepDataTime"></param>
    public void Tracking_GameTime(StepDataTime stepDataTime)
    {
        if (string.IsNullOrEmpty(stepDataTime.typeGame) || stepDataTime.typeGame.Equals("Video"))
        {
            return;
        }

        gameTimes.Add(stepDataTime);

        UsingFirebaseAnalytic.instance.TrackingTimeCompleteGame(stepDataTime.gameId, stepDataTime.time, stepDataTime.typeGame);
        Debug.Log("Tracking game time: " + stepDataTime.gameId + "---time: " + stepDataTime.time);
    }

    /// <summary>
    /// Tracking game có tỉ lệ timeout
    /// </summary>
    /// <param name="stepDataTimeOut"></param>
    public void Tracking_GameTimout(StepDataTimeOut stepDataTimeOut)
    {
        // typeGame must not be null here, because Equals is called on it before any empty check.
        // Only the exact text "0%" counts as zero, so a value such as "0.0%" is still sent.
        if (stepDataTimeOut.typeGame.Equals("Video") || string.IsNullOrEmpty(stepDataTimeOut.rate) || stepDataTimeOut.rate.Equals("0%"))
        {
            return;
        }

        gameTimeOuts.Add(stepDataTimeOut);

        UsingFirebaseAnalytic.instance.TrackingTimeOutGame(stepDataTimeOut.gameId, stepDataTimeOut.typeGame, stepDataTimeOut.rate);
        Debug.Log("Tracking game timeOut: " + stepDataTimeOut.gameId + "---rate: " + stepDataTimeOut.rate);
    }

    #endregion


    #region Music Play Detail

    /// <summary>
    /// Tracking music được chơi lại trong một phần
    /// </summary>
    /// <param name="stepData"></param>
    public void Tracking_MusicReplayInCar(StepData stepData)
    {
        if (string.IsNullOrEmpty(stepData.typeGame))
        {
            return;
        }

        bool playedGame = VideoPlayedInCar.Any(x => x.gameId == stepData.gameId);
        if (!playedGame)
        {
            VideoPlayedInCar.Add(stepData);
            Debug.Log("Play music in car first: " + stepData.gameId);
        }
        else
        {
            VideoPlayedInCarFirebase.Add(stepData);
            Debug.Log("Play music in car replay: " + stepData.gameId);
            UsingFirebaseAnalytic.instance.TrackingMusicReplayInCar(stepData.gameId, stepData.typeGame);
        }
    }


    /// <summary>
    /// Tracking music được chơi lại trong theme
    /// </summary>
    /// <param name="stepData"></param>
    public void Tracking_MusicReplayInCategory(StepData stepData)
    {
        // This guard reads the controller's typeGame field rather than stepData.typeGame, so that
        // field must be set before the call.
        if (string.IsNullOrEmpty(typeGame))
        {
            return;
        }

        bool playedGame = VideoPlayedInCategory.Any(x => x.gameId == stepData.gameId);
        if (!playedGame)
        {
            VideoPlayedInCategory.Add(stepData);
            Debug.Log("Play music in category first: " + stepData.gameId);
        }
        else
        {
            VideoPlayedInCategoryFirebase.Add(stepData);
            Debug.Log("Play music in category replay: " + stepData.gameId);
            UsingFirebaseAnalytic.instance.TrackingMusicReplayInCategory(stepData.gameId, stepData.typeGame);
        }
    }

    #endregion

    #region Story Detail
    /// <summary>
    /// Returns true when the shared typeGame equals the ToString name of any of the seven listed
    /// TYPE_GAME_LV5 values.
    /// </summary>
    public bool isTrackingLv5()
    {
        if (typeGame == TYPE_GAME_LV5.LV5_BONG_RO.ToString() ||
            typeGame == TYPE_GAME_LV5.LV5_CHAY_DUA.ToString() ||
            typeGame == TYPE_GAME_LV5.LV5_DUA_NGUA.ToString() ||
            typeGame == TYPE_GAME_LV5.LV5_I_SPEAK.ToString() ||
            typeGame == TYPE_GAME_LV5.LV5_MAY_GAP_THU.ToString() ||
            typeGame == TYPE_GAME_LV5.LV5_ME_CUNG.ToString() ||
            typeGame == TYPE_GAME_LV5.LV5_XE_DAM_CHU.ToString())
        {
            return true;
        }
        return false;
    }

    public void TrackingStory(StoryData dataStory, TYPE_STORY typeTracking)
    {
        if (storyDatas == null)
        {
            Debug.Log("data nullllllllllllllllll");
        }
        // On a new id the argument object itself is stored, so flags set below change the caller's
        // object. On a known id the flags change the stored entry that Find returns.
        bool hasStory = storyDatas.Any(x => x.idStory == dataStory.idStory);
        if (!hasStory)
        {
            Debug.Log("not have");
            storyDatas.Add(dataStory);
        }
        else
        {
            Debug.Log("has child");
        }

        StoryData storyData = storyDatas.Find(x => x.idStory.Equals(dataStory.idStory));
        Debug.Log("story Find: " + storyData);
        if (typeTracking == TYPE_STORY.AUDIO)
        {
            if (storyData.hasTrackingAudio)
            {
                Debug.Log("1111111111111");
                // An early return skips saving, because nothing has changed.
                return;
            }
            else
            {
                Debug.Log("222222222222");
                storyData.hasTrackingAudio = true;
                UsingFirebaseAnalytic.instance.TrackingFinishAudioCategory(dataStory.idStory);
            }
        }
        if (typeTracking == TYPE_STORY.ISPEAK)
        {
            Debug.Log("333333333333");
            if (storyData.hasTrackingISpeak)
            {
                Debug.Log("4444444444444");
                return;
            }
            else
            {
                Debug.Log("55555555555555");
                storyData.hasTrackingISpeak = true;
                UsingFirebaseAnalytic.instance.TrackingFinishISpeakCategory(dataStory.idStory);
            }
        }

        // Sends the combined event in whichever call sets the second flag. Example: AUDIO first
        // sends the audio event only; a later ISPEAK call sends the ISpeak event and then this
        // one.
        if (!storyData.hasTrackingAll)
        {
            Debug.Log("66666666666");
            if (storyData.hasTrackingAudio && storyData.hasTrackingISpeak)
            {
                Debug.Log("7777777777777777");
                storyData.hasTrackingAll = true;
                UsingFirebaseAnalytic.instance.TrackingFinishStoryAllCategory(dataStory.idStory);
            }
        }

        // Saves the whole list after every call that did not return early.
        SaveTrackingStoryCategory();
    }

    private void SaveTrackingStoryCategory()
    {
        string data = JsonConvert.SerializeObject(storyDatas);
        Debug.Log("daata Save: " + data + " --: " + storyDatas.Count);
        PlayerPrefs.SetString(KEY_DATA_TRACKING_STORY, data);
    }

    private void LoadTrackingStoryCategory()
    {
        if (PlayerPrefs.HasKey(KEY_DATA_TRACKING_STORY))
        {
            string data = PlayerPrefs.GetString(KEY_DATA_TRACKING_STORY);
            Debug.Log("data Load: " + data);
            // Replaces the empty list created in Awake with the saved one.
            storyDatas = JsonConvert.DeserializeObject<List<StoryData>>(data);
        }
    }

    #endregion

    /// <summary>
    /// Clears only the per-game fields; isCategory and all tracking lists keep their contents.
    /// </summary>
    public void ResetData()
    {
        typeGame = string.Empty;
        timePlay = 0;
        rateTimeOut = string.Empty;
    }
}
