/*
 * Defines the base component for games loaded from asset bundles, and the loader that creates
 * them. GameLoader instantiates the bundle's GameExtra prefab under a parent and finds the
 * IBigGame subclass that matches the platform; the path overload also stamps the game id. The game
 * then reports per-turn scores, final scores and completion to handler lists that callers register
 * beforehand, and each call passes that id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IBigGame : MonoBehaviour {
    AssetBundle mBundleData;
    GameObject mGameObj;
    public delegate void GameEndCallback(int gameID);
    public delegate void UpPointHanler(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut);
    public delegate void UpFinalPointHanler(int gameId, int score, int time, string typeGame, string rateTimeOut);
    List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();
    List<UpPointHanler> mListUpPointHandler = new List<UpPointHanler>();
    List<UpFinalPointHanler> mListUpFinalPointHandler = new List<UpFinalPointHanler>();
    /// <summary>
    /// Stays -1 until SetGameID is called, and that value is what handlers receive.
    /// </summary>
    int mGameId = -1;

    public void RegisterEndgame(GameEndCallback cb) {
        mListEndGameCallback.Add(cb);
    }

    public void NofityCompleteGame() {
        try {
            // Any exception from unloading is swallowed, so the end-game callbacks below still
            // run. Unload(false) leaves already instantiated objects in place.
            mBundleData.Unload(false);
        } catch (Exception) {
        }
        foreach (GameEndCallback endGameHandler in mListEndGameCallback) {
            if (endGameHandler != null) {
                endGameHandler(mGameId);
            }
        }
    }

    public void RegisterUpPointHandler(UpPointHanler h) {
        mListUpPointHandler.Add(h);
    }

    public void RegisterUpFinalPointHandler(UpFinalPointHanler h) {
        mListUpFinalPointHandler.Add(h);
    }

    public void DeliverPoint(int turn, string turnContext, int score, int time, string typeGame, string rateTimeOut) {
        foreach (UpPointHanler h in mListUpPointHandler) {
            h(mGameId, turn, turnContext, score, time, typeGame, rateTimeOut);
        }
    }

    public void DeliverFinalPoint(int score, int time, string typeGame, string rateTimeOut) {
        foreach (UpFinalPointHanler h in mListUpFinalPointHandler) {
            h(mGameId, score, time, typeGame, rateTimeOut);
        }
    }

    public void SetGameID(int id) {
        mGameId = id;
    }

    public virtual void SetupGame() {
    }

    public virtual void StartGame() {
    }

    public virtual void ForceEndGane() {
        
    }

    AssetBundle _assetBundle;

    public void SetAssetBundle(AssetBundle assetBundle) {
        _assetBundle = assetBundle;
    }

    public void UnloadAssetBundle() {
        // Unload(true) also destroys every object loaded from the stored bundle.
        _assetBundle.Unload(true);
    }
}

public class GameLoader {
    /// <summary>
    /// The constructor is private, so this field is the only instance.
    /// </summary>
    public static GameLoader Instance = new GameLoader();

    private GameLoader() {

    }

    IBigGame GetGameInstance(GameObject obj, eGamePlatform p) {
        IBigGame game = null;
        // Only the two listed platforms map to a component type; any other value returns null.
        switch (p) {
            case eGamePlatform.G_PLATFORM_LVL4_G1: {
                    game = LoadGame<DemoGameLvl4>(obj);
                }
                break;
            case eGamePlatform.G_PLATFORM_LVL4_CARHITLETTER: {
                    game = LoadGame<CarHitLetter.CarHitLetterMaster>(obj);
                }
                break;
        }
        return game;
    }

    IBigGame LoadGame<T>(GameObject gameObj) {
        var t = gameObj.GetComponent<T>();
        // The as cast gives null when the object has no T component or when T is not an IBigGame.
        IBigGame game = t as IBigGame;
        return game;
    }

    public IBigGame LoadGame(string bundlePath, int gameId, eGamePlatform p, Transform parent) {
        var bundle = AssetBundle.LoadFromFile(bundlePath);
        if (bundle == null) { //KHong duoc chon hinh game
            Debug.Log("Failed to load AssetBundle!");
            return null;
        }

        GameObject mGameObj = GameObject.Instantiate(bundle.LoadAsset<GameObject>("GameExtra"), parent);

        var game = GetGameInstance(mGameObj, p);
        if (game != null) {
            game.SetGameID(gameId);
        }
        // Unloading with false frees the bundle but keeps the instantiated game object alive.
        bundle.Unload(false);
        return game;
    }

    /// <summary>
    /// Unlike the path overload, this one does not call SetGameID, so the game keeps id -1 unless
    /// the caller sets it.
    /// </summary>
    public IBigGame LoadGame(AssetBundle assetBundle, eGamePlatform p, Transform parent) {
        if (assetBundle != null) { //KHong duoc chon hinh game
            GameObject mGameObj = GameObject.Instantiate(assetBundle.LoadAsset<GameObject>("GameExtra"), parent);
            var game = GetGameInstance(mGameObj, p);
            assetBundle.Unload(false);
            return game;
        }
        else {
            Debug.Log("Failed to load AssetBundle!");
            return null;
        }
    }

    public AssetBundle GetAssetBundle(string bundlePath) {
        var bundle = AssetBundle.LoadFromFile(bundlePath);

        return bundle;
    }

}
