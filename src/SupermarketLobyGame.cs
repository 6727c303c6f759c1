/*
 * Sets up the supermarket lobby game: Init passes bundle paths to the LobbyGameManager, reads
 * limits from a JSON text asset, and starts play. InitBundlePathList has to run before Init, since
 * Init hands that list to the manager. Quitting goes through ForceQuit or CloseGame, which plays a
 * quit sound first.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using LobbyGame;

/// <summary>
/// Field names must match the JSON keys, since JsonUtility maps public fields by name.
/// </summary>
[System.Serializable]
public class ItemConfig
{
    public string _imagePath;
    public string _audioPath;
}

[System.Serializable]
public class LobyGameConfig
{
    public List<ItemConfig> _listItem;

    public int limitCharacter;
    public int limitChoosingStall;
    public int delaySpawnCharacter;
}

public class SupermarketLobyGame : ILorrorixGame
{
    [SerializeField]
    private TextAsset _configFile;

    private LobyGameConfig _configData;

    [SerializeField]
    public int _limitCharacter;

    [SerializeField]
    public int _limitChoosingStall;

    [SerializeField]
    public int _delaySpawnCharacter;

    [SerializeField]
    private LobbyGameManager _gameMng;

    private List<string> _gameBundleList;

    protected override void Pause()
    {
        base.Pause();
    }

    public void InitBundlePathList(List<string> paths)
    {
        _gameBundleList = paths;
    }

    protected override async UniTask Init(int level)
    {
        _trackingGameId = "sm_Lobby";
        await base.Init(level);

        _gameMng._listBundlePaths = _gameBundleList;

        InitByBundle();

        StartPlay();
    }

    private void InitByBundle()
    {
        var textJson = _configFile.text;
        _configData = JsonUtility.FromJson<LobyGameConfig>(textJson);

        // The config values overwrite whatever the inspector set.
        _limitCharacter = _configData.limitCharacter;
        _limitChoosingStall = _configData.limitChoosingStall;
        _delaySpawnCharacter = _configData.delaySpawnCharacter;
    }

    protected override void StartPlay()
    {
        base.StartPlay();
    }

    protected override void ForceQuit()
    {
        base.ForceQuit();
        FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(false);
        Destroy(gameObject);
    }

    public void ForceQuitToLearn()
    {
        ForceQuit();
    }

    protected override void GameDone()
    {
        base.GameDone();
    }

    IEnumerator PlayQuitGameSound()
    {
        _gameMng.gameAudio.PlayOneShot(_gameMng.gameAudioClip[1]);
        yield return new WaitForSeconds(_gameMng.gameAudioClip[1].length);
    }

    public async void CloseGame()
    {
        // UniTask awaits the coroutine, so QuitGame runs only after waiting the length of the clip
        // at index 1.
        await PlayQuitGameSound();

        QuitGame();
    }
}
