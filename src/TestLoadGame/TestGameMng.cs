using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace TestLoadGame
{
    public class TestGameMng : MonoBehaviour
    {
        [SerializeField] private List<ILorrorixGame> _ListGamePref;
        [SerializeField] private List<string> _listBundlePaths;
        [SerializeField] private GameObject _GameRoot;
        [SerializeField] private GameObject _loading;
        public MarketGamesLoader filesLoader;
        private SuperMarketBundleData _bundleData = new SuperMarketBundleData();
        [SerializeField] private string _TestLobyBundle;
        [SerializeField] private List<string> _TestListBundle;

        //===========

        private ILorrorixGame _currentGame;
        private float percenforeachFile = 0.1f;

        public void Start()
        {
            TestStartGameFromServer();
        }

        public void TestStartGameFromServer()
        {
            StartCoroutine(GetGameInfor());
        }

        public async UniTask FakeLoadGame()
        {
            await UniTask.Delay(3000);
            _bundleData._lobbyBundlePath  =_TestLobyBundle;
            _bundleData._listBundleGamePath = _TestListBundle;
            StartGameFromBundle(_bundleData._lobbyBundlePath);
        }

        public IEnumerator GetGameInfor()
        {
            Debug.Log("SM: GetGameInfor ------");
            WWWForm form = new WWWForm();

            using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_MARKET_GAMES, form))
            {
                //Add header        
                www.SetRequestHeader("gameType", "2");
                //Add header: level
                www.SetRequestHeader("level", DataManager.Instance.getIdLevel().ToString());

                Debug.Log("SM: send request");
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error + LocalPathUtils.API_MARKET_GAMES);
                    yield break;
                }

                string jsonResonse = www.downloadHandler.text;
                Debug.Log("GetGameInfor:" + jsonResonse);
                ServerResPonse responseObj = Newtonsoft.Json.JsonConvert.DeserializeObject<ServerResPonse>(jsonResonse);
                SupermarketConfig supermarketConfig = new SupermarketConfig();
                int count = 0;
                foreach (GameData gData in responseObj.data)
                {
                    if (count == 0)
                    {
                        supermarketConfig._bundleFileUrl = gData.jsonObj.pack_file;
                        supermarketConfig._bundleFileUrlIos = gData.jsonObj.pack_file_ios;
                        supermarketConfig._bundleFileUrlWindow = gData.jsonObj.pack_file_window;
                    }
                    else
                    {
                        supermarketConfig._listBundleUrl.Add(gData.jsonObj.pack_file);
                        supermarketConfig._listBundleUrlIos.Add(gData.jsonObj.pack_file_ios);
                        supermarketConfig._listBundleUrlWindow.Add(gData.jsonObj.pack_file_window);
                    }

                    count++;
                }

                DownloadData(supermarketConfig).Forget();
            }
        }


        private async UniTask DownloadData(SupermarketConfig config)
        {
            percenforeachFile = 1f / (config._listBundleUrl.Count + 2);
            Debug.Log("SM: Start download bundles -- ");
            DateTime begin = DateTime.Now;
            string MarketGamesVerson = "1";
            for (int i = 0; i < APIRequest.instance.dataConfig.data.configs.Count; i++)
            {
                if (APIRequest.instance.dataConfig.data.configs[i].key == "GAME_MARKET_VERSION")
                {
                    MarketGamesVerson = APIRequest.instance.dataConfig.data.configs[i].value;
                }
            }

            var directories = System.IO.Directory.GetDirectories(Application.persistentDataPath, "SupermarketGamesVersion*");
            if (directories.Length > 0)
            {
                for (int i = 0; i < directories.Length; i++)
                {
                    string[] NameForCheck = directories[i].Split('/');
                    string Target = System.Text.RegularExpressions.Regex.Match(NameForCheck[NameForCheck.Length - 1], @"\d+").Value;
                    if (!Target.Equals(MarketGamesVerson))
                    {
                        System.IO.Directory.Delete(directories[i], true);
                    }
                }
            }

            CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
            var url = "";
#if UNITY_ANDROID
            url = config._bundleFileUrl;
#elif UNITY_IOS
       url = config._bundleFileUrlIos;
#elif UNITY_STANDALONE
             url = config._bundleFileUrlWindow;
#endif
            var assetName = "SupermarketLobyGame";
            assetName = LocalPathUtils.GetMarketGamesData(MarketGamesVerson, assetName);
            int assetId = 0;

            List<UniTask> downloadTask = new List<UniTask>();
            Debug.LogError("Lobby url: " + url);
            var t = Downloader.Instance.DownloadFile(LocalPathUtils.domain + url, assetName, cancelTokenSource,
                DownloadFileCallback, assetId);
            downloadTask.Add(t);

            int index = 1;
            var listBundleUrl = config._listBundleUrl;
#if UNITY_IOS
            listBundleUrl = config._listBundleUrlIos;
#elif UNITY_STANDALONE
            listBundleUrl = config._listBundleUrlWindow;
#endif
            foreach (var file in listBundleUrl)
            {
                var assetNameLoby = "SupermarketGame_" + index;
                assetNameLoby = LocalPathUtils.GetMarketGamesData(MarketGamesVerson, assetNameLoby);
                _bundleData._listBundleGamePath.Add("");
                int idAssetGame = index;
                var t1 = Downloader.Instance.DownloadFile(LocalPathUtils.domain + file, assetNameLoby, cancelTokenSource, DownloadFileCallback,
                    idAssetGame);
                downloadTask.Add(t1);
                index++;
            }

            await UniTask.WhenAll(downloadTask);
            DateTime end = DateTime.Now;
            int SecondsApi = (int)end.Subtract(begin).TotalSeconds;
            string TimeDownloadPattern = string.Empty;
            if (SecondsApi <= 90)
            {
                TimeDownloadPattern = SecondsApi.ToString();
            }
            else
            {
                TimeDownloadPattern = "90+";
            }
            var dict = new Dictionary<string, string>();
            dict["Version"] = "1";
            dict["DownloadTime"] = TimeDownloadPattern;
            UsingFirebaseAnalytic.instance.TriggerTimeDownloadMarketGames(dict);
            StartGameFromBundle(_bundleData._lobbyBundlePath);
        }

        private void DownloadFileCallback(bool result, string localFilePath, int assetId)
        {
            Debug.Log("SM: download bundle Done: " + localFilePath + " id = " + assetId);
            if (result)
            {
                if (assetId == 0) //load market Lobby
                {
                    _bundleData._lobbyBundlePath = localFilePath;
                }
                else
                {
                    int loadInd = assetId - 1;
                    _bundleData._listBundleGamePath[loadInd] = localFilePath;
                }
            }
        }

        private async void StartGameFromBundle(string path)
        {
            System.GC.Collect();
            await Resources.UnloadUnusedAssets();
            Caching.ClearCache();
            _currentGame = await LorrorixGameLoader.Instance.LoadGame(path, LevelDifficulty.L_EASY,
                eGamePlatform.G_PLATFORM_VIDEO_GAME, _GameRoot.transform);
            if (_currentGame)
            {
                _currentGame.gameObject.SetActive(false);
                _currentGame.BindEndGameCallback(GameEnded);

                filesLoader.isStartGetResourcesGame = true;
                InitGame(DataManager.Instance.jalnenixKeyInt.level).Forget();
            }
        }


        public void StarGame(int index)
        {
            if (index >= _ListGamePref.Count)
            {
                Debug.LogError("Out of Range!!!!");
                return;
            }

            _currentGame = Instantiate(_ListGamePref[index], _GameRoot.transform);
            if (_currentGame)
            {
                _currentGame.gameObject.SetActive(false);
                _currentGame.BindEndGameCallback(GameEnded);
                InitGame(1).Forget();
            }
        }

        private async UniTask InitGame(int level)
        {
            await UniTask.Delay(2000);
            (_currentGame as SupermarketLobyGame)?.InitBundlePathList(_bundleData._listBundleGamePath);
            await _currentGame.InitGame(level);
            _currentGame.gameObject.SetActive(true);
        }

        private void GameEnded(int gameID, float playTime, bool isDone)
        {
            GC.Collect();
            Resources.UnloadUnusedAssets();
            Caching.ClearCache();
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Categories", LoadSceneMode.Single);
        }

        public ILorrorixGame getCurrenGame()
        {
            return _currentGame;
        }

        public void StartGameBundle(int index)
        {
            StartGameFromBundle(index);
        }

        private async void StartGameFromBundle(int index)
        {
            if (index >= _listBundlePaths.Count)
            {
                Debug.LogError("Out of Range!!!!");
                return;
            }

            var game =
                await LorrorixGameLoader.Instance.LoadGame(_listBundlePaths[index],
                    LevelDifficulty.L_EASY, eGamePlatform.G_PLATFORM_VIDEO_GAME, _GameRoot.transform);
            _currentGame = game;
            if (_currentGame)
            {
                _currentGame.BindEndGameCallback(GameEnded);
                InitGame(1).Forget();
            }
        }
    }
}
