/*
 * Runs the round loop of the racing game. It waits for a first click to start, then counts the
 * road pieces RoadManagement spawns; each time SpawnCount reaches QuestionDelay it shows the next
 * question or, once all questions are answered, raises GoHome. Answers come back from
 * QuestionController through OnGetAnswer, which advances the round and raises TurningLane for
 * CharacterBehaviour. Completing plays fireworks, shows the ranking three seconds later and
 * notifies end-game callbacks four seconds after that. The events are plain delegate fields, so
 * each one raised needs a subscriber attached first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Newtonsoft.Json;

namespace RacingGame
{
    public class GameManager : MonoBehaviour
    {
        #region Public Properties

        public enum GameStates
        {
            INTRO,
            PLAYING,
            FINISH
        }
        [Header("States")]
        public GameStates GameState;
        public Action<bool, int> TurningLane;
        public Action GoHome;
        public Action PickingStar;
        public Action<GameStates> ChangeGameState;
        public GameObject StartingZone;
        [Header("Question")]
        private int TotalRound = 3;
        /// <summary>
        /// Number of road pieces spawned between one question and the next.
        /// </summary>
        public int QuestionDelay = 0;

        [Header("Connection")]
        public QuestionController QuestionController = default;
        public RoadManagement RoadManagement = default;
        public CharacterBehaviour CharacterBehaviour = default;
        public CameraMovement CameraMovement = default;
        public TutorialController TutorialController = default;
        public ScoreManager ScoreManager = default;
        public SoundManager SoundManager = default;
        #endregion

        #region EVENT

        /// <summary>
        /// End-game listeners, each called with the game id in NofityCompleteGame.
        /// </summary>
        private List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();

        public delegate void GameEndCallback(int gameID);

        public void RegisterEndgame(GameEndCallback cb)
        {
            mListEndGameCallback.Add(cb);
        }
        #endregion

        #region Private Properties

        private int _currentRound = 0;
        private bool _isShowingQuestion = false;
        private bool _isStarted = false;
        private float _questionCountdown = 0;
        #endregion

        #region CYCLE METHODS
        private void Start()
        {
            GameState = GameStates.INTRO;
            // Assigned with =, so it replaces any earlier SendAnswer handler.
            QuestionController.SendAnswer = OnGetAnswer;
            QuestionController.SetGameID(mGameId);
            QuestionController.SetBundle(mBundleData);
            // Passes on the bundle stored by SetBundleData, if any.
            TotalRound = QuestionController.QuestionList.Count;

            ChangeGameState += OnChangeGameState;
        }

        public void RegisterUpPointHandler(QuestionController.UpPointHanler h)
        {
            QuestionController.RegisterUpPointHandler(h);
        }

        public void RegisterUpFinalPointHandler(QuestionController.UpFinalPointHanler h)
        {
            QuestionController.RegisterUpFinalPointHandler(h);
        }

        /// <summary>
        /// May be called before Start; it forwards the bundle now if the controller is assigned,
        /// and Start forwards it again.
        /// </summary>
        public void SetBundleData(AssetBundle bun)
        {
            mBundleData = bun;
            if (QuestionController)
            {
                QuestionController.SetBundle(mBundleData);
            }
        }

        private void PlayQuestionVoice()
        {
            SoundManager.PlaySound(SoundManager.mQuestionVoice);
        }

        private void Update()
        {
            if (!_isStarted)
            {
                // The first click hides the starting zone, starts play and music, and plays the
                // question voice one second later.
                if (Input.GetMouseButtonDown(0))
                {
                    _isStarted = true;
                    StartingZone.SetActive(false);
                    ChangeGameState(GameStates.PLAYING);
                    SoundManager.PlayBgMusic();
                    Invoke("PlayQuestionVoice", 1f);
                }
            }

            if (_isShowingQuestion)
            {
                // An unanswered question is marked wrong one spawn before the next one is due.
                // With QuestionDelay 5 this fires when SpawnCount reaches 4. The answer it sends
                // clears _isShowingQuestion, so it fires only once.
                if (RoadManagement.SpawnCount == QuestionDelay - 1)
                {
                    QuestionController.SetIncorrectAnswer();
                }
            }

            if (TutorialController.IsTutorialDisplaying)
            {
                // Holding the count at 0 keeps questions from appearing during the tutorial.
                RoadManagement.SpawnCount = 0;
            }

            if (_isShowingQuestion || CharacterBehaviour.IsTurning || TutorialController.IsTutorialDisplaying)
                return;

            _questionCountdown += Time.deltaTime;
            if (RoadManagement.SpawnCount == QuestionDelay)
            {
                _questionCountdown = 0;
                RoadManagement.SpawnCount = 0;

                // _currentRound counts answered questions; reaching the list size ends the run
                // with GoHome.
                if (_currentRound == QuestionController.QuestionList.Count)
                {
                    GoHome();
                }
                else
                {
                    ShowQuestion();
                }
            }

            // Pressing K runs the finish sequence directly.
            if (Input.GetKeyDown(KeyCode.K))
            {
                Completing();
                Debug.Log("completeeeeeeeeeeeeeeeee");
            }
        }

        #endregion

        #region Callback Methods

        private void OnGetAnswer(bool answer, int direction)
        {
            // The round advances on every answer, right or wrong, and the answer's direction goes
            // to the character.
            _currentRound++;
            _isShowingQuestion = false;
            TurningLane(answer, direction);
        }

        private void ShowQuestion()
        {
            QuestionController.ShowQuestion();
            _isShowingQuestion = true;
        }

        public void TranslateCamera()
        {
            // Called from CharacterBehaviour when it enters a fork, so the camera follows the new
            // spawn point.
            CameraMovement.OnTurningLane(RoadManagement.SpawnPoint);
        }

        public void Completing()
        {
            ChangeGameState(GameStates.FINISH);
            StartCoroutine(PlayFireworkVFX());
            // Invoke and the coroutine use scaled time, so both wait longer while the game is
            // paused.
            Invoke("ShowRanking", 3f);
        }

        private void ShowRanking()
        {
            int level = 1;
            int finalPoin = QuestionController.GetFinalPoint();
            // Lower scores give higher level numbers: under 50 gives 3, 50–69 gives 2, 70 and up
            // gives 1. Two questions with one right average 50, which gives level 2.
            if (finalPoin < 50)
            {
                level = 3;
            }
            else if (finalPoin < 70)
            {
                level = 2;
            }
            else
            {
                level = 1;
            }
            int starCount = CharacterBehaviour.GetTotalStar();
            mRankingMenu.GetComponent<RankingPopupCtrl>().OnEnter(level, starCount);

            Invoke("NofityCompleteGame", 4f);
            AudioClip endUISound = SoundManager.mEndgameSound;
            SoundManager.PlaySound(endUISound);

        }

        IEnumerator PlayFireworkVFX()
        {
            AudioClip fireWorkSound = SoundManager.mFireWork;
            int totalVfx = mFireworkList.gameObject.transform.childCount;
            // Plays each child firework with a sound, 0.3 s apart in child order.
            for (int i = 0; i < totalVfx; i++)
            {
                SoundManager.PlaySound(fireWorkSound);
                mFireworkList.transform.GetChild(i).gameObject.GetComponent<ParticleSystem>().Play();
                yield return new WaitForSeconds(0.3f);
            }
        }

        private void NofityCompleteGame()
        {
            // Unload(false) frees the bundle but keeps assets already loaded from it; null
            // callbacks are skipped.
            mBundleData.Unload(false);
            foreach (GameEndCallback cb in mListEndGameCallback)
            {
                if (cb != null)
                {
                    cb(mGameId);
                }
            }
        }

        #endregion
        #region ------ MENU -------------
        public GameObject mPauseMenu;
        public GameObject mRankingMenu;
        AssetBundle mBundleData;
        private int mGameId = -1;
        public GameObject mFireworkList;

        public void SetGameID(int id)
        {
            mGameId = id;
        }

        public int GetGameID()
        {
            return mGameId;
        }

        public void OnPauseGame()
        {
            // A time scale of 0 freezes movement, Invoke timers and WaitForSeconds until
            // ContinueGame sets it back.
            Time.timeScale = 0f;
            mPauseMenu.SetActive(true);
        }

        public void ContinueGame()
        {
            Time.timeScale = 1f;
            mPauseMenu.SetActive(false);
        }

        public void OnQuitGame()
        {
            if (mBundleData)
            {
                mBundleData.Unload(false);
            }
            // The time scale is reset first, so the next scene does not start frozen.
            Time.timeScale = 1f;
            StartCoroutine(AsynQuitGame());
        }


        IEnumerator AsynQuitGame()
        {
            Debug.Log("load quit game 1");
            // When the category flag is set, only the category detail view is unloaded if one is
            // found. Otherwise the flag records whether the current scene is SCENE_GAME, and
            // SCENE_HOME loads 0.1 s later.
            if (DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive)
            {

                CategoryDetailController detailCtrl = FindObjectOfType<CategoryDetailController>();
                if(detailCtrl!=null){
                    detailCtrl.UnloadCategoryDetail();
                    }

            }
            else
            {
                string sceneName = Define.getNameScene();
                DataManager.Instance.jalnenixKeyBool.isFromSceneGame = sceneName.Equals(Define.SCENE_GAME);
                yield return new WaitForSeconds(0.1f);
                Define.loadScene(Define.SCENE_HOME);
            }
        }

        #endregion

        #region DELEGATE EVENT
        /// <summary>
        /// Subscribed in Start, so GameState follows every raised state change.
        /// </summary>
        private void OnChangeGameState(GameStates states)
        {
            GameState = states;
        }
        #endregion
    }
}
