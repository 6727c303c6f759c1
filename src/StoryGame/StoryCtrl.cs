/*
 * Runs a picture-book reading game: it loads a story config with a back image, front text,
 * narration audio and focus config per page, either from an asset bundle (Init, LoadData) or from
 * a folder on disk (LoadTestData). It then builds one page object per spread and flips them as the
 * player swipes or finishes a page. The four page lists are parallel and must all be filled before
 * InitListPages, which reads them by the same index. Per-page scores are forwarded to registered
 * handlers as they arrive and averaged into one final score when the last page is done, after
 * which every end-game callback is told to close the game.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using TMPro;
using UnityEngine.Networking;

namespace StoryGame
{
    /// <summary>
    /// Drives the book as a sequence of spreads: mCurrentPageIndex is the left (back-facing) page,
    /// and mCurrentPageIndex + 1 is the right page the player is studying.
    /// </summary>
    public class StoryCtrl : IGame
    {
        /// <summary>
        /// While true, Update adds frame time to timePlay; OnStoryDone clears it so the reported
        /// play time stops at the end page.
        /// </summary>
        bool isCheckTime = true;

        /// <summary>
        /// Index into mListPage of the left page of the visible spread; it starts at 0 and only
        /// NextPage and BackPage move it.
        /// </summary>
        private int mCurrentPageIndex;
        private int mTotalScore = 0;

        //Public Member : Let modify by ide for test porpuse

        public GameObject mListPagesObj;
        public GameObject mPagePref;
        public GameObject mEndPage;
        Sprite mEndPageImage;

        public AudioSource mAudioPlayer;
        public LorrorixSmartTeacherCtrl mSmartTeacher;
        List<StoryPageCtrl> mListPage = new List<StoryPageCtrl>();

        public List<Sprite> mListPageSprite = new List<Sprite>();
        public List<string> mListPageTxt = new List<string>();
        public List<AudioClip> mListPageAudio = new List<AudioClip>();
        public List<string> mListPageFocusConfig = new List<string>(); // Holder for Audio Focus 
        /// <summary>
        /// Invoked in registration order with mGameId once the end page has been shown and the
        /// final score delivered.
        /// </summary>
        List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();
        public delegate void GameEndCallback(int gameID);


        List<UpPointHanler> mListUpPointHandler = new List<UpPointHanler>();
        public delegate void UpPointHanler(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut);


        List<UpFinalPointHanler> mListUpFinalPointHandler = new List<UpFinalPointHanler>();
        public delegate void UpFinalPointHanler(int gameId, int score, int time, string typeGame, string rateTimeOut);

        StoryStructure mConfig;

        public bool mIsRequireReading = false;

        /// <summary>
        /// Latest score per page index; a repeated report for the same page overwrites the old one,
        /// so each page counts once in the final average.
        /// </summary>
        Dictionary<int, int> mListTurnScore = new Dictionary<int, int>();

        AssetBundle mBundleData;
        int mGameId;

        public CustomSpeechRecognizer customSpeechRecognizer;


        //test
        public TextAsset testJson;

        public override void TestFunction(int id)
        {
        }
        void OnDestroy()
        {
            mListPageSprite = null;
            mListPageAudio = null;
            mListPage = null;
            mEndPageImage = null;
            mPagePref = null;
            mEndPage = null;
            mListPagesObj = null;
            mBundleData = null;
        }

        public void RegisterEndgame(GameEndCallback cb)
        {
            mListEndGameCallback.Add(cb);
        }

        //GameID management 
        public void SetGameID(int id)
        {
            mGameId = id;
        }

        public int GetGameID()
        {
            return mGameId;
        }

        public void RegisterUpPointHandler(UpPointHanler h)
        {
            mListUpPointHandler.Add(h);
        }

        /// <summary>
        /// Calls every registered handler in registration order, adding mGameId as the first
        /// argument.
        /// </summary>
        public void DeliverPoint(int turn, string turnContext, int score, int time, string typeGame, string rateTimeOut)
        {
            foreach (var item in mListUpPointHandler)
            {
                item(mGameId, turn, turnContext, score, time, typeGame, rateTimeOut);
            }
        }

        public void RegisterUpFinalPointHandler(UpFinalPointHanler h)
        {
            mListUpFinalPointHandler.Add(h);
        }

        void DeliverFinalPoint( int score, int time, string typeGame, string rateTimeOut)
        {
            foreach (var i in mListUpFinalPointHandler)
            {
                i(mGameId, score, time, typeGame, rateTimeOut);
            }
        }

        public void AssignBundle(AssetBundle b)
        {
            mBundleData = b;
        }

        /// <summary>
        /// Unload(false) drops the bundle's own data but keeps sprites, clips and text already
        /// loaded from it, so it must run only after LoadData and InitListPages have read
        /// everything they need.
        /// </summary>
        void ReleaseBundle()
        {
            if (mBundleData != null)
            {
                mBundleData.Unload(false);
                mBundleData = null;
            }
        }
        /// <summary>
        /// Reads the config synchronously, but the pages are built only when the coroutine
        /// finishes, so the page list stays empty until the last image has loaded.
        /// </summary>
        public void LoadTestData(string dataFolder)
        {
            string s = System.IO.File.ReadAllText(dataFolder + "/StoryGameConfig.json");

            mConfig = JsonConvert.DeserializeObject<StoryStructure>(s);

            StartCoroutine(LoadDataFormDisc(dataFolder));
        }


        /// <summary>
        /// Mirrors LoadData for files on disk: each image and audio request yields a frame, while
        /// focus configs are read synchronously. An audio request that fails logs an error and adds
        /// no audio entry for that page.
        /// </summary>
        IEnumerator LoadDataFormDisc(String dataFolder)
        {
            int totalPage = mConfig.mListPage.Count;
            AudioClip audio = null;
            // Text, audio and focus lists get a placeholder at index 0 while the sprite list does
            // not, so page object i pairs the back image of config page i with the front text and
            // audio of config page i - 1.
            mListPageAudio.Add(audio);
            mListPageTxt.Add("Empty");
            mListPageFocusConfig.Add("Empty");
            for (int i = 0; i < totalPage; ++i)
            {
                using (WWW www = new WWW(dataFolder + "//" + mConfig.mListPage[i].BackPageImagePath))
                {
                    yield return www;
                    Texture2D tex = www.texture;
                    Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2);
                    mListPageSprite.Add(sprite);
                }

                using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(dataFolder + "//" + mConfig.mListPage[i].FrontPageAudioPath, AudioType.WAV))
                {
                    yield return uwr.SendWebRequest();

                    if (uwr.isNetworkError || uwr.isHttpError)
                    {
                        Debug.LogError(uwr.error);
                        Debug.Log("error URL:" );
                    }
                    else
                    {
                        var tempAudio = NAudioPlayer.FromMp3Data(uwr.downloadHandler.data);
                        uwr.Dispose();

                        mListPageAudio.Add(tempAudio);
                    }
                }
      
                mListPageTxt.Add(mConfig.mListPage[i].FrontPageText);
                string txt = System.IO.File.ReadAllText(dataFolder + "//" + mConfig.mListPage[i].FocusConfigPath);
                mListPageFocusConfig.Add(txt);
            }

            mListPageSprite.Add(null); // The last spage is always empty .. for end page ..

            using (WWW www = new WWW(dataFolder + "//" + mConfig.EndpageImage))
            {
                yield return www;
                Texture2D tex = www.texture;
                mEndPageImage = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2);
            }
            InitListPages();
            mSmartTeacher.SetSpeechPlugin(customSpeechRecognizer);

            ReleaseBundle();
        }

        /// <summary>
        /// Needs AssignBundle to have been called first, because the config and every asset are
        /// loaded from mBundleData. Pages are built before the bundle is released.
        /// </summary>
        public void Init(string jsonData)
        {
            TextAsset textJson = mBundleData.LoadAsset<TextAsset>("StoryGameConfig.json");
            string s = textJson.text;
            mConfig = JsonConvert.DeserializeObject<StoryStructure>(s);

            LoadData();
            InitListPages();

            mSmartTeacher.SetSpeechPlugin(customSpeechRecognizer);

            ReleaseBundle();

            MaterialUpdater upmat = default(MaterialUpdater);

            this.StartCoroutine(upmat.UpdateDeprecatedTextMesh());
            this.StartCoroutine(upmat.UpdateDeprecatedMaterials());
        }

        public void OnPauseGame()
        {
            if (mAudioPlayer)
            {
                mAudioPlayer.Pause();
            }
        }

        public void OnResumeGame()
        {
            if (mAudioPlayer)
            {
                mAudioPlayer.UnPause();
            }
        }
        /// <summary>
        /// Fills the parallel lists with one entry per config page plus one placeholder. With 4
        /// config pages, each list ends with 5 entries and InitListPages creates 5 page objects.
        /// </summary>
        void LoadData()
        {
            int totalPage = mConfig.mListPage.Count;
            AudioClip audio = null;
            mListPageAudio.Add(audio);
            mListPageTxt.Add("Empty");
            mListPageFocusConfig.Add("Empty");
            for (int i = 0; i < totalPage; ++i)
            {
                Sprite sprite = mBundleData.LoadAsset<Sprite>(mConfig.mListPage[i].BackPageImagePath);
                mListPageSprite.Add(sprite);

                audio = mBundleData.LoadAsset<AudioClip>(mConfig.mListPage[i].FrontPageAudioPath);
                mListPageAudio.Add(audio);
                mListPageTxt.Add(mConfig.mListPage[i].FrontPageText);

                TextAsset textJson = mBundleData.LoadAsset<TextAsset>(mConfig.mListPage[i].FocusConfigPath);
                mListPageFocusConfig.Add(textJson.text);
            }

            // A null back image for the final page object, which carries only the front side of
            // the last config page.
            mListPageSprite.Add(null); // The last spage is always empty .. for end page ..

            mEndPageImage = mBundleData.LoadAsset<Sprite>(mConfig.EndpageImage);

            // Homonym lookup is requested only when reading is required, after all texts are
            // collected.
            if (mIsRequireReading)
            {
                 RequestListHomonym();
            }
        }

        /// <summary>
        /// Builds a single comma-separated word list from every page text from index 2 onward,
        /// skipping the placeholder at 0 and the text at 1. For "Hi, Tom!" this gives "hi,tom,",
        /// with a trailing comma after the last word, and a double space yields an empty item.
        /// </summary>
        void RequestListHomonym()
        {
            string list = "";

            for (int i = 0; i < mListPageTxt.Count; ++i)
            {
                if (i > 1)
                {
                    string[] strAr =  RemoveSpecChars(mListPageTxt[i]).Split(' ');
                    foreach (var item in strAr)
                    {
                        list = list + item + ",";

                    }
                }


            }
            Debug.Log("list dap annnn: " +list);
            StartCoroutine(APIRequest.instance.ApiGetTuDongAm(list));
        }

        /// <summary>
        /// Strips the five listed punctuation marks, then trims and lowercases, so "Where?" becomes
        /// "where". Other symbols, such as quotes or colons, are kept.
        /// </summary>
        String RemoveSpecChars(string inputString)
        {
            var charsToRemove = new string[] { "/", ".", ",", "?", "!" };
            foreach (var c in charsToRemove)
            {
                inputString = inputString.Replace(c, string.Empty);

            }
            return inputString.Trim().ToLower();
        }

        public void Start()
        {

            var json = testJson.text;

            Init("null");

            // Greys out the pause button when one tagged "BtnPause" exists in the scene.
            GameObject goPause = GameObject.FindGameObjectWithTag("BtnPause");
            if (goPause)
            {
                goPause.GetComponent<Image>().color = Color.gray;
            }
            isCheckTime = true;
        }

        void TestInitPages()
        {
        }

        /// <summary>
        /// Creates one page object per sprite entry, wires its callbacks and shows only the first
        /// spread (pages 0 and 1). Page 0 starts on its back side, and page 1 is marked as the
        /// cover with the story name and author.
        /// </summary>
        void InitListPages()
        {
            mCurrentPageIndex = 0;


            int number = mListPageSprite.Count;
            for (int i = 0; i < number; ++i)
            {
                //Init Page
                GameObject p = Instantiate(mPagePref, mListPagesObj.transform);
                StoryPageCtrl sc = p.GetComponent<StoryPageCtrl>();
                if (sc)
                {
                    sc.AssigneAudioPlayer(mAudioPlayer);
                    sc.Init(mListPageTxt[i], mListPageAudio[i], mListPageSprite[i], mListPageFocusConfig[i]);
                    sc.mPageId = i;
                    mListPage.Add(sc);


                    if (i == mCurrentPageIndex)
                    {
                        sc.SetStage(ePageStage.ePage_back);
                    }
                    else
                    {
                        sc.SetStage(ePageStage.ePage_front);

                        if (i == 1)
                        {
                            sc.SetCoverPage(true);
                            if (i == 1)
                            {
                                sc.SetCoverInfor(mConfig.StoryName, mConfig.Author);
                            }
                        }
                    }

                    sc.RegisterTrasnCB(OnPageTransitionDone);
                    sc.RegisterPageDoneCB(OnPageDone);
                    sc.RegisterPageScoreCB(OnRecievePageScore);

                    if (mIsRequireReading)
                    {
                       sc.SetReadingRequired(true);
                    }

                    sc.AssignTeacher(mSmartTeacher);


                }

                // Keeps only the two pages of the current spread active. With mCurrentPageIndex at
                // 0, every page from index 2 on starts hidden.
                if (i < mCurrentPageIndex || i > mCurrentPageIndex + 1)
                {
                    p.SetActive(false);
                }
            }

            // Assumes at least two page objects exist; with fewer, this index is out of range.
            mListPage[mCurrentPageIndex + 1].SetStage(ePageStage.ePage_front);

            mEndPage.GetComponent<EndPageCtrl>().SetEndPage(mEndPageImage);
        }
        /// <summary>
        /// Forwards the score right away, then records it for the final average.
        /// </summary>
        public void OnRecievePageScore(int pageIndex, int score, string text, int time, string typeGame, string rateTimeOut)
        {
            DeliverPoint(pageIndex, text, score, time, typeGame, rateTimeOut);
            mListTurnScore[pageIndex] = score;
        }

        public void OnPageDone(int pageIndex)
        {
            // The last page object finishing ends the story; any other page asks to advance, which
            // NextPage may still refuse.
            if (pageIndex >= mListPage.Count - 1)
            {
                //Go For END GAME !!!
                StartCoroutine(OnStoryDone());
            }
            else
            {
                NextPage();
            }
        }
        float timePlay = 0;
        /// <summary>
        /// Waits 5.8 seconds on the end page before scoring. The average uses integer division, so
        /// scores of 80, 90 and 75 give 245 / 3 = 81, and no recorded scores give 0.
        /// </summary>
        IEnumerator OnStoryDone()
        {
            isCheckTime = false;
            //Show End page
            mEndPage.SetActive(true);
            mEndPage.GetComponent<EndPageCtrl>().OnEnter();
            TrackingDataController.Instance.timePlay = Mathf.RoundToInt(timePlay); //Set time play
            StoryData storyData = new StoryData();
            storyData.idStory = DataManager.Instance.jalnenixCategoryConfig.idStorySelected.ToString();
            TrackingDataController.Instance.TrackingStory(storyData, DataManager.Instance.jalnenixState.typeStoryCategory);
            yield return new WaitForSeconds(5.8f);
            // Calcualte score 100% correct

            int totalScore = 0;
            foreach (var entry in mListTurnScore)
            {
                totalScore += entry.Value;
            }
            if (mListTurnScore.Count > 0)
            {
                int finalscore = totalScore / (mListTurnScore.Count);
                DeliverFinalPoint(finalscore, Mathf.RoundToInt( timePlay), "Story", null);
            }
            else
            {
                DeliverFinalPoint(0, Mathf.RoundToInt(timePlay), "Story", null);
            }


            foreach (var item in mListEndGameCallback)
            {
                item(mGameId);  // Tell Framework That it should close me 
            }
        }


        bool mIsPageTransitioning = false;
        IEnumerator mPlayPageFunc;
        /// <summary>
        /// Advances only if the right page is not the last page, no flip is running and the right
        /// page reports its study done. The right page flips to become the new left page, and the
        /// next one is shown. With 5 pages, the index can reach at most 3, where pages 3 and 4 form
        /// the final spread.
        /// </summary>
        public void NextPage()
        {
            if (mCurrentPageIndex < mListPage.Count - 2 && !mIsPageTransitioning && mListPage[mCurrentPageIndex + 1].IsStudyDone())
            {
                mIsPageTransitioning = true;
                mListPage[mCurrentPageIndex + 1].CancleAllTask();
                mListPage[mCurrentPageIndex + 1].TransitionPage(ePageTransition.ePage_Next);
                mCurrentPageIndex++;

                mListPage[mCurrentPageIndex + 1].gameObject.SetActive(true);
                mListPage[mCurrentPageIndex + 1].TurnOffManualStartpage();

                // Cancels any pending auto-advance and page playback from the previous spread so
                // they cannot fire on the new one.
                CancelInvoke("CheckAutoNextPage");
                if (mPlayPageFunc != null)
                {
                    StopCoroutine(mPlayPageFunc);
                    mPlayPageFunc = null;
                }
            }
        }

        /// <summary>
        /// Goes back only from index 2 or above and while not on the final spread. The left page
        /// flips back, and the page before it is shown before the index is decremented.
        /// </summary>
        public void BackPage()
        {
            if (mCurrentPageIndex >= 2 && !mIsPageTransitioning && mCurrentPageIndex < mListPage.Count - 2)
            {
                mIsPageTransitioning = true;
                mListPage[mCurrentPageIndex + 1].CancleAllTask();
                mListPage[mCurrentPageIndex].TransitionPage(ePageTransition.ePage_Previous);
                mListPage[mCurrentPageIndex - 1].gameObject.SetActive(true);
                mCurrentPageIndex--;
                CancelInvoke("CheckAutoNextPage");
                if (mPlayPageFunc != null)
                {
                    StopCoroutine(mPlayPageFunc);
                    mPlayPageFunc = null;
                }
            }
        }
        Vector2 mTouchDownPos = Vector2.zero;
        /// <summary>
        /// A press-and-release with more than 200 pixels of horizontal travel counts as a swipe:
        /// rightward goes back, leftward goes forward, and smaller moves are ignored.
        /// </summary>
        public void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                mTouchDownPos = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0))
            {
                Vector2 v = (Vector2)Input.mousePosition - mTouchDownPos;
                if (Mathf.Abs(v.x) > 200.0f)
                {
                    if (v.x > 0.0f)
                    {
                        BackPage();
                    }
                    else
                    {
                        NextPage();
                    }
                }
            }
            if (isCheckTime)
            {
                timePlay += Time.deltaTime;
            }
        }

        /// <summary>
        /// Completes a flip, taking pageIndex as the page that turned. After a back flip, it hides
        /// the page that left the view and schedules an auto-advance check after the current page's
        /// mTimeToNext. After a forward flip, it starts playing the newly revealed right page and
        /// hides the old left page. In both cases the flag is cleared so the next flip can start.
        /// </summary>
        public void OnPageTransitionDone(int pageIndex, ePageTransition trans)
        {
            if (trans == ePageTransition.ePage_Previous)
            {
                mListPage[pageIndex + 1].gameObject.SetActive(false);

                //Let check if we should automatically transit back to my page  
                float delay = mListPage[mCurrentPageIndex].mTimeToNext;
                // Invoked by name, so renaming CheckAutoNextPage breaks this call and the
                // CancelInvoke calls.
                Invoke("CheckAutoNextPage", delay);
            }
            else
            {
                // The coroutine is stored so NextPage or BackPage can stop it if the player flips
                // again before it runs.
                mPlayPageFunc = PlayPage(pageIndex + 1); 
                StartCoroutine(mPlayPageFunc);
                mListPage[pageIndex - 1].gameObject.SetActive(false);
            }
            mIsPageTransitioning = false;
        }

        void CheckAutoNextPage()
        {
            if (mListPage[mCurrentPageIndex + 1].IsAllowAutoNext())
            {
                NextPage();
            }
        }

        /// <summary>
        /// Waits one second after the flip, then plays the page if the index is in range and the
        /// page is not the cover.
        /// </summary>
        public IEnumerator PlayPage(int pageIndex)
        {
            yield return new WaitForSeconds(1.0f);

            if (pageIndex < mListPage.Count)
            {
                StoryPageCtrl sc = mListPage[pageIndex];
                if (!sc.IsCoverPage())
                {
                    sc.PlayPage();
                }
            }
        }
    }
}
