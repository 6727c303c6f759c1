/*
 * Runs one educational mini-game on a Unity canvas. It holds the game state machine, counts turns
 * and scores, and times each turn, the tutorial and the guiding hand. Answers arrive through
 * OnRecievePlayerAnswer, either directly or through CheckNode for pairing. HandleScore scores
 * them, mCurrentTurn advances, and NotifyGameTurn sends the new one-based turn to child
 * ActionSequence components. LateUpdate drives all timers once StartIntro has run, and it times
 * out turns or ends the game when mLimitTime runs out. Entering State_Result computes and delivers
 * the final score, then moves to State_Quit after mEndingPhaseDuration seconds, which calls the
 * end-game callbacks with the game id.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using StoryGame;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

namespace MiniGameFrameWork
{
    /// <summary>
    /// Expects a Canvas on the same GameObject, because Start changes its sorting. It finds objects
    /// by the tags MGame_Char and MGame_GP_Object, and code that reaches a MGame_Char object
    /// through NotifyGameState or GetTimeOut calls its GameCharacterComponent without a null check.
    /// </summary>
    public class EduMiniGame : MonoBehaviour
    {
        /// <summary>
        /// End-game callbacks receive the id stored by SetGameId and are called only from
        /// OnQuitGame.
        /// </summary>
        public delegate void GameEndCallback(int gameID);
        public delegate void GameStateChangeCallback(GameState state);
        /// <summary>
        /// Answer callbacks receive the correctness and position passed to OnRecievePlayerAnswer;
        /// pairing callbacks get only the result.
        /// </summary>
        public delegate void PlayerAnswerCallback(bool isCorrect, Vector3 pos);
        public delegate void PlayerPairingCallback(bool result);
        /// <summary>
        /// Answer callbacks stay registered for the whole game, while the pairing list is emptied
        /// by ResetPairingNodes after every completed pair, so pairing listeners must register
        /// again for each pair.
        /// </summary>
        private List<PlayerAnswerCallback> mListAnswerCallback = new List<PlayerAnswerCallback>();
        private List<PlayerPairingCallback> mListPairingCallback = new List<PlayerPairingCallback>();

        /// <summary>
        /// Per-turn score handler: turn is the zero-based mCurrentTurn at scoring time, turnContent
        /// comes from mListTurnContents, typeGame is the rule type name, and DeliverPoint always
        /// passes null for rateTimeOut.
        /// </summary>
        public delegate void UpPointHanler(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut);
        /// <summary>
        /// Final score handler: typeGame is the score type name, and rateTimeOut is the percentage
        /// string built in CaculateFinalScore.
        /// </summary>
        public delegate void UpFinalPointHanler(int gameId, int score, int time, string typeGame, string rateTimeOut);
        List<UpPointHanler> mListUpPointHandler = new List<UpPointHanler>();
        List<UpFinalPointHanler> mListUpFinalPointHandler = new List<UpFinalPointHanler>();
        List<GameStateChangeCallback> mListGameStateChangeCallback = new List<GameStateChangeCallback>();

        [Header("Next turn when choose wrong answear")]
        public bool mOneChoose = false;

        #region Rule of judge pass and recieve score hightest
        [Header("Send Score update point highest")]
        [Header("Score")]
        public eGameScoreType mScoreType = eGameScoreType.GAME_RULE_NONE;
        [Header("Turn")]
        public int mTotalBaseScore = 0;
        /// <summary>
        /// Number of turns; it ends choose, iSpeak and pairing games and divides the final score.
        /// With drag, choose or iSpeak score types, a zero here makes the integer division in
        /// CaculateFinalScore throw DivideByZeroException.
        /// </summary>
        public int mTotalTurn = 0;

        /// <summary>
        /// Indexed by the zero-based turn, so for drag, choose and iSpeak score types it needs at
        /// least mTotalTurn entries or the lookup throws ArgumentOutOfRangeException.
        /// </summary>
        public List<string> mListTurnContents = new List<string>();
        /// <summary>
        /// Count of correct answers; compared with mTotalBaseScore for the game's end.
        /// </summary>
        private int mCurrentBaseScore = 0;
        /// <summary>
        /// Sum of all delivered per-turn scores, divided by mTotalTurn at the end.
        /// </summary>
        private int mTotalRealScore = 0;
        public eGuildingRuleType mGuildingRule = eGuildingRuleType.GAME_RULE_NONE;

        [Header("Block Input")]
        public float mBlockInputTime = 0;
        private bool mIsBlock = false;
        /// <summary>
        /// Seconds since the block began, advanced by BlockInputCountdown while IsBlockInput is
        /// true.
        /// </summary>
        private float mBlockCountdown = 0.0f;

        #endregion
        /////////////////////////////////////////////////////////////////
        [Header("Tutorial and Guilding")]
        public GameObject mTutObj = null;
        /// <summary>
        /// Seconds of gameplay without a user action before the question is replayed on the
        /// characters.
        /// </summary>
        public float mTimeToShowQuestion;
        /// <summary>
        /// Seconds of gameplay without an action before the guiding hand appears.
        /// </summary>
        public float mTimeToShowGuilding;
        /// <summary>
        /// Seconds after the countdown starts before mTutObj is shown, counted whatever the game
        /// state.
        /// </summary>
        public float mTimeToShowTut;

        private float mTimeCountToShowTut = 0;
        private float mTimeCountToShowQuestion = 0;
        private float mGuildingCountTer = 0;
        /// <summary>
        /// Once true, LateUpdate never shows the tutorial again; answers and user actions also set
        /// it.
        /// </summary>
        private bool mIsTutShowed = false;
        /// <summary>
        /// Hand object that ConntrolGuilding places and animates; if unassigned, guiding does
        /// nothing.
        /// </summary>
        public GameObject mNewGuildingObj;
        /// <summary>
        /// The looping hand tween, killed before a new one is built so two never play at once.
        /// </summary>
        private Sequence mGuildingSequence;

        private GameState mGameState = GameState.State_None;
        public List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();
        [Header("Game Rules")]
        public bool IncorrectAnswersAllowed = false;
        /// <summary>
        /// Per-turn time limit in seconds; 0 or less means no limit.
        /// </summary>
        public float mLimitTime;
        /// <summary>
        /// Seconds since the current turn started or a tap restarted it; drives the limit, the
        /// sliders and the 0.35 s answer gate.
        /// </summary>
        private float mTimePlayCounter = 0;
        private bool mIsGameStart = false;
        /// <summary>
        /// Set by entering the intro state; LateUpdate does nothing until it is true, so StartIntro
        /// must run before timers count.
        /// </summary>
        private bool mIsStarCounDownTimer = false;
        private bool mGuildingIsShowing = false;
        [Header("Config for ispeak game")]
        public LorrorixSmartTeacherCtrl mIspeakHandler;
        public bool mIsSupportIspeak = false;
        #region GameplayRule
        /// <summary>
        /// Decides the end condition in OnRecievePlayerAnswer and whether running out of time ends
        /// the game or only the turn.
        /// </summary>
        public eGameRuleType mGameRuleType = eGameRuleType.GAME_RULE_NONE;

        #endregion

        public AudioSource mbgMusic;
        public AudioSource mVoicePlayer;
        /// <summary>
        /// Both sliders show the same remaining time once the countdown phase of a turn begins.
        /// </summary>
        public Slider mLeftCountdown;
        public Slider mRightCountdown;
        private bool mCountdownTimeShowed = false;
        /// <summary>
        /// Length of the countdown phase, mLimitTime minus mStartShowCountdownTime.
        /// </summary>
        private float mTotalCountdownTime = 0;
        private bool mIsTutorialDone = false;

        private int mGameId = 0;
        public void SetGameId(int id)
        {
            this.mGameId = id;
        }
        public int GetGameID()
        {
            return mGameId;
        }

        public void RegisterEndgame(GameEndCallback cb)
        {
            mListEndGameCallback.Add(cb);
        }

        public void RegisterUpPointHandler(UpPointHanler h)
        {
            mListUpPointHandler.Add(h);
        }

        /// <summary>
        /// Sends one turn's score to every registered per-turn handler, in registration order,
        /// tagged with this game's id.
        /// </summary>
        void DeliverPoint(int turn, string turnContext, int score, int time, string typeGame)
        {
            Debug.Log("deliver point: ");
            foreach (UpPointHanler h in mListUpPointHandler)
            {
                Debug.Log("upload point handler ------------------------------: " + mGameId + " " + turn + " " + turnContext + " " + score + " time: " + time + " type: "+ typeGame);
                h(mGameId, turn, turnContext, score, time, typeGame, null);
            }
        }

        public void RegisterUpFinalPointHandler(UpFinalPointHanler h)
        {
            mListUpFinalPointHandler.Add(h);
        }

        /// <summary>
        /// Sends the final score, play time and timeout rate to every final handler.
        /// </summary>
        void DeliverFinalPoint(int score, int time, string typeGame,string rateTimeOut)
        {
            Debug.Log("deliver final: " + score);
            foreach (UpFinalPointHanler h in mListUpFinalPointHandler)
            {
                h(mGameId, score, time, typeGame, rateTimeOut);
            }
        }

        /// <summary>
        /// Raised after answers that advance the turn and on reaching the result; cleared by the
        /// Invoke of ResetBlockInput or by BlockInputCountdown.
        /// </summary>
        public bool IsBlockInput
        {
            get { return mIsBlock; }
            set { mIsBlock = value; }
        }

        /// <summary>
        /// Seconds into a turn when the countdown sliders appear; also the window in which a tap
        /// restarts the turn timer.
        /// </summary>
        public float mStartShowCountdownTime;

        public void RegisterAnswerCallback(PlayerAnswerCallback cb)
        {
            mListAnswerCallback.Add(cb);
        }

        public void RegisterPairingCallback(PlayerPairingCallback cb)
        {
            mListPairingCallback.Add(cb);
        }

        public void RegisterStateChangeCallback(GameStateChangeCallback cb)
        {
            mListGameStateChangeCallback.Add(cb);
        }

        private void ResetBlockInput()
        {
            IsBlockInput = false;
        }

        private void OnGamePlayStart()
        {
            mIsGameStart = true;
        }

        /// <summary>
        /// Unity entry point: puts the game into its initial state, hides the sliders and lowers
        /// the canvas sorting so the game draws behind other canvases.
        /// </summary>
        public void Start()
        {
            Input.multiTouchEnabled = false;
            // SetState(State_Init) calls OnInit, which moves on to State_Idle, so the game sits
            // idle after Start.
            SetState(GameState.State_Init);
            if (mLeftCountdown) 
            {
                mLeftCountdown.gameObject.SetActive(false);
            }
            if (mRightCountdown)
            {
                mRightCountdown.gameObject.SetActive(false);
            }
            mTurnTimeOut = 0;

            MaterialUpdater updater = new MaterialUpdater();
            // Needs a Canvas on this GameObject; without one GetComponent returns null and this
            // line throws.
            GetComponent<Canvas>().overrideSorting = true; // Enable override sorting
            GetComponent<Canvas>().sortingOrder = -1; // Set a lower sorting order
            // Runs the MaterialUpdater coroutine on this component, so OnDestroy's
            // StopAllCoroutines also stops it.
            StartCoroutine(updater.UpdateDeprecatedMaterials());

        }

        /// <summary>
        /// When true, a tap early in a turn restarts the turn timer, as handled in Update.
        /// </summary>
        public bool newTimeoutType = false;
        /// <summary>
        /// Set by that tap so the next answer passes the 0.35 s gate even though the timer has just
        /// been reset.
        /// </summary>
        private bool mTimerResetByTap = false;
        int mShowQuestionCounter = 0;
        /// <summary>
        /// Zero-based index of the current turn; NotifyGameTurn reports it to sequences plus one.
        /// </summary>
        public int mCurrentTurn = 0;
        /// <summary>
        /// Number of turns ended by the time limit, used for the timeout rate.
        /// </summary>
        public int mTurnTimeOut = 0;
        /// <summary>
        /// When true, a turn needs every choice registered for it to be ticked before an answer
        /// advances it.
        /// </summary>
        public bool mIsMultipleChoices = false;
        private List<MultipleChoice> mMultipleChoice;
        /// <summary>
        /// Points the current turn can still earn; lowered by wrong answers and reset to 100 after
        /// each scored turn.
        /// </summary>
        public int mTurnScore = 100;
        /// <summary>
        /// Seconds between entering the result state and sending the end-game callbacks.
        /// </summary>
        public float mEndingPhaseDuration = 4f;

        /// <summary>
        /// Records one choice that must be ticked for a turn. If mIsMultipleChoices is false the
        /// list is never created, Add throws NullReferenceException, and the catch only logs an
        /// error.
        /// </summary>
        public void RegisterMultipleChoice(int turn, bool status)
        {
            try
            {
                if (mMultipleChoice is null)
                {
                    InitializeMultipleChoices();
                }
                mMultipleChoice.Add(new MultipleChoice(turn, status));
            }
            catch (NullReferenceException)
            {
                Debug.LogError("You haven't enabled MultipleChoice variable on " + nameof(EduMiniGame) + " yet!");
            }

        }

        /// <summary>
        /// One required choice: the turn it belongs to and whether UpdateChoices has ticked it.
        /// </summary>
        private class MultipleChoice
        {
            int _currentTurn;
            bool _status;

            public MultipleChoice(int turn, bool status)
            {
                _currentTurn = turn;
                _status = status;
            }

            public int GetTurn()
            {
                return _currentTurn;
            }

            public bool Status { get => _status; set => _status = value; }
        }

        //Update status tick number of record match number 
        public void UpdateChoices()
        {
            if (mMultipleChoice == null) return;

            // Ticks only the first unticked choice of the current turn, so each call counts one
            // correct pick; with none left the call does nothing.
            List<MultipleChoice> input = mMultipleChoice
            .Where(x => x.GetTurn() == mCurrentTurn && !x.Status)
            .ToList();

            if (input.Count > 0)
            {
                input.FirstOrDefault().Status = true;
            }
            else return;
        }

        /// <summary>
        /// True when no choice of the current turn is unticked, which includes a turn with no
        /// registered choices.
        /// </summary>
        private bool CheckTurnCompleted()
        {
            return !mMultipleChoice.Where(x => x.GetTurn() == mCurrentTurn).Any(value => !value.Status);
        }

        /// <summary>
        /// Creates the list only when multiple choices are enabled, which RegisterMultipleChoice
        /// relies on to report misuse.
        /// </summary>
        private void InitializeMultipleChoices()
        {
            if (!mIsMultipleChoices) return;
            mMultipleChoice = new List<MultipleChoice>();
        }
        /// <summary>
        /// Scores a timed-out turn as 0 and counts it in mTurnTimeOut; does nothing once every turn
        /// is used. It does not advance the turn; GetTimeOut does that afterwards.
        /// </summary>
        void HandleAutoTurnScore()
        {
            if (mCurrentTurn >= mTotalTurn) return;
            Debug.Log("Dev Log: HandleAutoTurnScore turn = " + mCurrentTurn+" "+mTurnScore);
            mTurnTimeOut++;
            Debug.Log("------------dev timeOut---:"+ mTurnTimeOut); 
            // The zero is delivered and added to the total; FIND_OBJECT and unlisted score types
            // deliver nothing per turn.
            mTurnScore = 0;
            switch (mScoreType)
            {
                case eGameScoreType.GAME_SCORE_FIND_OBJECT:
                    break;
                case eGameScoreType.GAME_SCORE_DRAG:
                case eGameScoreType.GAME_RULE_CHOOSE_CORRECT_OBJ:
                case eGameScoreType.GAME_SCORE_EXTRA_ISPEAK:
                    string turnContent = mListTurnContents[mCurrentTurn];
                    DeliverPoint(mCurrentTurn, turnContent, mTurnScore, Mathf.RoundToInt(timePlay), mGameRuleType.ToString());
                    mTotalRealScore += mTurnScore;
                    break;
                default:
                    break;
            }
            // Restores the full turn value, so a maximum set by SetMaxScoreOfTurn lasts for one
            // turn only.
            mTurnScore = 100;
        }
        /// <summary>
        /// Per-turn scoring. A correct answer delivers the points the turn still holds; a wrong one
        /// lowers them once, and in mOneChoose mode ends the turn at 0.
        /// </summary>
        private void HandleScore(bool isCorrect)
        {
            if (isCorrect)
            {
                Debug.Log("Handle Score: " + isCorrect + " " + mTurnScore);
                switch (mScoreType)
                {
                    case eGameScoreType.GAME_SCORE_FIND_OBJECT:
                        break;
                    case eGameScoreType.GAME_SCORE_DRAG:
                    case eGameScoreType.GAME_RULE_CHOOSE_CORRECT_OBJ:
                    case eGameScoreType.GAME_SCORE_EXTRA_ISPEAK:
                        string turnContent = mListTurnContents[mCurrentTurn];
                        DeliverPoint(mCurrentTurn, turnContent, mTurnScore, Mathf.RoundToInt(timePlay), mGameRuleType.ToString());
                        Debug.Log("handle score: " + mCurrentTurn + " " + turnContent + " " + mTurnScore);
                        mTotalRealScore += mTurnScore;
                        break;
                    default:
                        break;
                }
                // Reset after every correct answer, including for score types that delivered
                // nothing.
                mTurnScore = 100;
                return;
            }
            else
            {
                switch (mScoreType)
                {
                    case eGameScoreType.GAME_SCORE_FIND_OBJECT:
                        break;
                    case eGameScoreType.GAME_SCORE_DRAG:
                        // Only the first wrong answer costs points: for example 100 becomes 50 and
                        // stays 50 after further mistakes, so a later correct answer delivers 50.
                        if (mTurnScore == 100)
                        {
                            mTurnScore = 50;
                        }
                        break;
                    case eGameScoreType.GAME_RULE_CHOOSE_CORRECT_OBJ:
                        if (mTurnScore == 100)
                        {
                            // Choose-object turns keep 80 after the first mistake.
                            mTurnScore = 80;
                        }
                        break;
                    case eGameScoreType.GAME_RULE_NONE:
                        break;
                    case eGameScoreType.GAME_SCORE_EXTRA_ISPEAK:
                        break;
                    default:
                        break;
                }
                // In one-choice mode the wrong answer ends the turn here with 0, advancing
                // mCurrentTurn and notifying sequences; the caller then skips its own advance for
                // wrong answers.
                if (mOneChoose)
                {
                    mTurnScore = 0;
                    string turnContent = mListTurnContents[mCurrentTurn];
                    DeliverPoint(mCurrentTurn, turnContent, mTurnScore, Mathf.RoundToInt(timePlay), mGameRuleType.ToString());
                    mTotalRealScore += mTurnScore;
                    mCurrentTurn++;

                    NotifyGameTurn();
                    mTurnScore = 100;
                }
            }
        }

        /// <summary>
        /// Packs a turn's content text and points into a new InfoPerRound.
        /// </summary>
        private InfoPerRound CreateInfoPerRound(string contentString, int point)
        {
            InfoPerRound obj = new InfoPerRound();
            obj.content = contentString;
            obj.point = point;
            return obj;
        }

        /// <summary>
        /// Main answer entry point, used directly by game objects and by CheckNode for pairs. It
        /// notifies listeners, closes the tutorial and guiding, scores the answer, advances the
        /// turn when the rules allow, and enters the result when the end condition is met.
        /// </summary>
        public void OnRecievePlayerAnswer(bool isCorrect, Vector3 pos, bool isiSpeak = false)
        {
            Debug.Log("OnRecievePlayerAnswer isCorrect:" + isCorrect+" is iSpeak: "+isiSpeak);
            // Answers after the game has ended are dropped before any listener or score sees them.
            if (mGameState == GameState.State_Result || mGameState == GameState.State_Quit)
            {
                return;
            }
            // Answers during the first 0.35 s of a turn timer are ignored, except in iSpeak games
            // or when a new tap restarted the timer.
            // The timer is reset on each new turn for choose and pairing rules, so a tap carried
            // over from the previous turn is not counted.
            if (mGameRuleType != eGameRuleType.GAME_RULE_EXTRA_ISPEAK && mTimePlayCounter <= 0.35f && !mTimerResetByTap)
            {
                return;
            }
            // A pairing answer goes only to the pairing callbacks while a first node is held;
            // every other answer goes to the answer callbacks.
            if (mGameRuleType == eGameRuleType.GAME_RULE_PAIRING && currentActionSequence != null)
            {
                foreach (PlayerPairingCallback cb in mListPairingCallback)
                {
                    if (cb != null)
                    {
                        cb(isCorrect);
                    }
                }
            }
            else
            {
                foreach (PlayerAnswerCallback cb in mListAnswerCallback)
                {
                    if (cb != null)
                    {
                        cb(isCorrect, pos);
                    }
                }

            }

            // Any answer counts as user activity, so the question replay, tutorial and guiding
            // timers start again.
            mTimeCountToShowQuestion = 0f;
            if (mTutObj != null)
            {
                mTutObj.SetActive(false);
            }
            mIsTutShowed = true;
            mGuildingIsShowing = false;
            mGuildingCountTer = 0;
            ConntrolGuilding(false);

            // With multiple choices, answers before the last choice of the turn is ticked stop
            // here, without scoring or advancing.
            if (mIsMultipleChoices && !CheckTurnCompleted())
            {
                return;
            }

            // Shared advance step: blocks input for mBlockInputTime, counts a correct answer, and
            // moves to the next turn.
            Action func = () =>
            {
                if (mBlockInputTime > 0)
                {
                    mIsBlock = true;
                    Invoke("ResetBlockInput", mBlockInputTime);
                }
                if (isCorrect)
                {
                    mCurrentBaseScore++;
                }

                // In one-choice mode, HandleScore has already moved past the turn of a wrong answer.
                if (!mOneChoose || isCorrect)
                {
                    mCurrentTurn++;
                    Debug.Log("Dev Log: NotifyGameTurn when recieve answer: " + mCurrentBaseScore);
                    NotifyGameTurn();
                }
            };
            // Scoring runs before the turn advances so DeliverPoint reports the turn just answered
            // and its content.
            HandleScore(isCorrect);
            // With incorrect answers not allowed, only iSpeak answers or correct answers advance;
            // the correct branch repeats the block, count and advance steps of func.
            if (IncorrectAnswersAllowed == false)
            {
                if (isiSpeak)
                {
                    func();
                }
                else if (isCorrect)
                {
                    if (mBlockInputTime > 0)
                    {
                        mIsBlock = true;
                        Invoke("ResetBlockInput", mBlockInputTime);
                    }
                    mCurrentBaseScore++;

                    mCurrentTurn++;
                    Debug.Log("Dev Log: NotifyGameTurn when recieve answer: " + mCurrentBaseScore+" "+mCurrentTurn);
                    NotifyGameTurn();
                }
            }
            else
            {
                func();
            }
            // Choose, iSpeak and pairing games end after mTotalTurn turns; other games end once
            // mCurrentBaseScore correct answers reach mTotalBaseScore.
            if  (mGameRuleType == eGameRuleType.GAME_RULE_CHOOSE_CORRECT_OBJ || mGameRuleType == eGameRuleType.GAME_RULE_EXTRA_ISPEAK || mGameRuleType == eGameRuleType.GAME_RULE_PAIRING)
            {
                Debug.Log("LOG: " + mCurrentTurn + " " + mTotalTurn);
                if (mCurrentTurn >= mTotalTurn)
                {
                    SetState(GameState.State_Result);
                    IsBlockInput = true;
                }
            }
            else
            {
                if (mCurrentBaseScore >= mTotalBaseScore)
                {
                    SetState(GameState.State_Result);
                    IsBlockInput = true;
                }
            }


        }

        /// <summary>
        /// Stops the play-time clock and computes the final score for mScoreType; any other score
        /// type gets 100.
        /// </summary>
        private void CaculateFinalScore()
        {
            isCheckTime = false;
            int score = 100;
            switch (mScoreType)
            {
                case eGameScoreType.GAME_SCORE_FIND_OBJECT:
                    // Share of correct answers as a whole percentage: 3 correct of 4 gives 300 / 4
                    // = 75.
                    score = (mCurrentBaseScore * 100) / mTotalBaseScore;
                    break;
                case eGameScoreType.GAME_SCORE_DRAG:
                case eGameScoreType.GAME_RULE_CHOOSE_CORRECT_OBJ:
                case eGameScoreType.GAME_SCORE_EXTRA_ISPEAK:
                    // Average of the delivered turn scores, rounded down: turns worth 100, 50 and
                    // 100 give 250 / 3 = 83.
                    score = mTotalRealScore / mTotalTurn;
                    break;
            }

            // Timed-out turns as a percentage string: 1 of 4 turns gives "25%", 1 of 3 gives about
            // "33.33333%".
            string timeOutRate = (((float)mTurnTimeOut / mTotalTurn) * 100).ToString() + "%";


            // Play time is always stored for tracking, while the timeout rate is stored only when
            // isTrackingLv5 returns false.
            TrackingDataController.Instance.timePlay = Mathf.RoundToInt(timePlay);
            if (!TrackingDataController.Instance.isTrackingLv5())
            {
                TrackingDataController.Instance.rateTimeOut = timeOutRate;
            }
            Debug.Log("final Score: " + score);
            // The final handler gets the score type name, unlike per-turn delivery, which sends
            // the rule type name.
            DeliverFinalPoint(score, Mathf.RoundToInt(timePlay), mScoreType.ToString(), timeOutRate);
        }

        /// <summary>
        /// Reports the new turn to ActionSequence components on this object's direct children, then
        /// resets the turn timer, sliders and guiding.
        /// </summary>
        private void NotifyGameTurn()
        {
            int childCount = this.gameObject.transform.childCount;
            // Sequences count turns from 1: with mTotalTurn 3, after the third answer mCurrentTurn
            // is 3, reactedTurn is 4 and nothing is notified or reset.
            int reactedTurn = mCurrentTurn + 1;
            if (reactedTurn > mTotalTurn)
            {
                return;
            }
            Debug.Log("Dev Log: NotifyGameTurn turn = " + reactedTurn);
            for (int i = 0; i < childCount; i++)
            {
                Transform child = this.gameObject.transform.GetChild(i);
                // Only immediate children are visited; sequences deeper in the hierarchy do not
                // receive the turn.
                ActionSequence[] seq_list = child.gameObject.GetComponents<ActionSequence>();
                foreach (ActionSequence seq in seq_list)
                {
                    seq.OnRecieveGameTurn(reactedTurn);
                }
            }
            // Only choose and pairing games have per-turn timers, so only they restart the
            // countdown and hide the sliders here.
            if (mGameRuleType == eGameRuleType.GAME_RULE_CHOOSE_CORRECT_OBJ || mGameRuleType == eGameRuleType.GAME_RULE_PAIRING)
            {
                mTimePlayCounter = 0;
                mTimerResetByTap = false;
                mCountdownTimeShowed = false;
                if(mLeftCountdown)
                mLeftCountdown.gameObject.SetActive(false);
                if (mRightCountdown)
                mRightCountdown.gameObject.SetActive(false);
            }
            mGuildingIsShowing = false;
            mGuildingCountTer = 0;
            ConntrolGuilding(false);
        }
        public GameState GetGameState()
        {
            return this.mGameState;
        }

        /// <summary>
        /// Init passes straight to Idle, as traced in SetState.
        /// </summary>
        private void OnInit()
        {
            SetState(GameState.State_Idle);
        }

        /// <summary>
        /// Entering the intro turns on every timer in LateUpdate.
        /// </summary>
        private void OnIntroGame()
        {
            mIsStarCounDownTimer = true;
        }

        /// <summary>
        /// Quitting calls every end-game callback with this game's id.
        /// </summary>
        private void OnQuitGame()
        {
            foreach (GameEndCallback cb in mListEndGameCallback)
            {
                if (cb != null)
                {
                    cb(mGameId);
                }
            }
        }

        /// <summary>
        /// Runs the tracking check and the final score at once, then waits mEndingPhaseDuration
        /// seconds before quitting.
        /// </summary>
        private void OnResult()
        {
            Debug.Log("OnResult: ");
            DataManager.Instance.CheckTrackingForL1();
            CaculateFinalScore();
            // Invoke calls SendEndgame by name, so renaming that method silently stops the quit
            // step.
            Invoke("SendEndgame", mEndingPhaseDuration);
        }

        private void SendEndgame()
        {
            SetState(GameState.State_Quit);
        }

        /// <summary>
        /// Ignores repeated states. The field is set before the handler, so nested changes work:
        /// Init calls OnInit, which sets Idle and broadcasts Idle, and only then is Init broadcast,
        /// leaving the state at Idle.
        /// </summary>
        public void SetState(GameState state)
        {
            if (this.mGameState == state)
            {
                return;
            }
            this.mGameState = state;
            switch (state)
            {
                case GameState.State_Init:
                    this.OnInit();
                    break;
                case GameState.State_Intro:
                    this.OnIntroGame();
                    break;
                case GameState.State_GamePlay:
                    this.OnGamePlayStart();
                    break;
                case GameState.State_Result:
                    this.OnResult();
                    break;
                case GameState.State_Quit:
                    this.OnQuitGame();
                    break;
                case GameState.State_Idle:
                default:
                    break;
            }
            this.NotifyGameState(state);
        }

        /// <summary>
        /// Broadcasts a state change to sequences on active MGame_GP_Object objects, then to
        /// characters on active MGame_Char objects, then to the registered callbacks, in that
        /// order.
        /// </summary>
        private void NotifyGameState(GameState state)
        {
            GameObject[] goArr2 = GameObject.FindGameObjectsWithTag("MGame_GP_Object");
            foreach (GameObject go in goArr2)
            {
                ActionSequence[] seq_list = go.GetComponents<ActionSequence>();
                foreach (ActionSequence seqItem in seq_list)
                {
                    seqItem.OnRecieveGameState(state);
                }
            }

            GameObject[] goArr = GameObject.FindGameObjectsWithTag("MGame_Char");
            foreach (GameObject go in goArr)
            {
                GameCharacterComponent gccmp = go.GetComponent<GameCharacterComponent>();
                // No null check here, so a MGame_Char object without a GameCharacterComponent
                // throws.
                gccmp.OnRecieveGameState(state);
            }

            foreach (GameStateChangeCallback cb in mListGameStateChangeCallback)
            {
                if (cb != null)
                {
                    cb(state);
                }
            }
        }

        
        /// <summary>
        /// Passes a drag action to every active character that has a GameCharacterComponent and
        /// resets the guiding timer.
        /// </summary>
        public void OnRecieveUserDragAction(eDragAction action)
        {
            GameObject[] goArr = GameObject.FindGameObjectsWithTag("MGame_Char");
            foreach (GameObject go in goArr)
            {
                GameCharacterComponent gccmp = go.GetComponent<GameCharacterComponent>();
                if (gccmp != null)
                {
                    gccmp.OnUserDragAction(action);
                }
            }
            mGuildingIsShowing = false;
            mGuildingCountTer = 0;
            ConntrolGuilding(false);
        }

        public void StartIntro()
        {
            this.SetState(GameState.State_Intro);
        }

        public void StartPlay()
        {
            this.SetState(GameState.State_GamePlay);
        }

        /// <summary>
        /// Pauses only the music and voice sources; timers and tweens are not touched here.
        /// </summary>
        public void OnPauseGame()
        {
            if (mbgMusic)
            {
                mbgMusic.Pause();
            }
            if (mVoicePlayer)
            {
                mVoicePlayer.Pause();
            }
        }

        public void OnResumeGame()
        {
            if (mbgMusic)
            {
                mbgMusic.UnPause();
            }
            if (mVoicePlayer)
            {
                mVoicePlayer.UnPause();
            }
        }

        /// <summary>
        /// Releases an input block once mBlockInputTime seconds have passed, as well as the Invoke
        /// set when the block was raised.
        /// </summary>
        void BlockInputCountdown()
        {
            if (IsBlockInput)
            {
                mBlockCountdown += Time.deltaTime;
                if (mBlockInputTime <= mBlockCountdown)
                {
                    ResetBlockInput();
                    mBlockCountdown = 0;
                }
            }
        }

        public void Update()
        {
            BlockInputCountdown();
            // In the new timeout mode, a tap within the first mStartShowCountdownTime seconds of a
            // turn restarts its timer.
            if (Input.GetMouseButtonDown(0) && mTimePlayCounter <= mStartShowCountdownTime && newTimeoutType == true)
            {
                mTimePlayCounter = 0;
                mTimerResetByTap = true;
            }
            // timePlay adds up gameplay time from when LateUpdate first sees gameplay until
            // CaculateFinalScore stops it.
            if (isCheckTime)
            {
                timePlay += Time.deltaTime;
            }
        }

        /// <summary>
        /// Set in LateUpdate during gameplay and cleared when the final score is computed.
        /// </summary>
        bool isCheckTime = false;
        /// <summary>
        /// Total play seconds, rounded when sent with scores.
        /// </summary>
        public float timePlay = 0f;
        
        /// <summary>
        /// Drives every timer once the intro has started. This covers the question replay, guiding,
        /// turn limit and countdown sliders during gameplay, and the tutorial in any state.
        /// </summary>
        public void LateUpdate()
        {
            if (this.mIsStarCounDownTimer)
            {

                if (mGameState == GameState.State_GamePlay)
                {
                    mTimeCountToShowQuestion += Time.deltaTime;
                    isCheckTime = true;
                }


                // The question replays on MGame_Char sequences every mTimeToShowQuestion seconds
                // until an answer or user action resets the counter.
                if (mTimeCountToShowQuestion >= mTimeToShowQuestion && mGameState == GameState.State_GamePlay)
                {
                    mShowQuestionCounter++;
                    GameObject[] goArr = GameObject.FindGameObjectsWithTag("MGame_Char");
                    foreach (GameObject go in goArr)
                    {
                        ActionSequence[] seqs = go.GetComponents<ActionSequence>();
                        foreach (ActionSequence seq in seqs)
                        {
                            seq.OnStart(eComponentRunType.GAMEPLAY_SHOW_QUESTION);
                        }
                    }
                    mTimeCountToShowQuestion = 0f;
                }

                if (mGameState == GameState.State_GamePlay)
                {
                    mGuildingCountTer += Time.deltaTime;
                }

                // The hint appears once when the counter passes mTimeToShowGuilding and stays
                // until an action, answer or turn change resets the flag.
                if (mGuildingCountTer >= mTimeToShowGuilding && mGameState == GameState.State_GamePlay && mGuildingIsShowing == false)
                {
                    mGuildingIsShowing = true;
                    ConntrolGuilding(true);
                }

                //has limit
                if (mLimitTime > 0)
                {
                    // The counter stops growing at the limit, so the timeout branch below runs
                    // once per turn before the counter is reset.
                    if (mTimePlayCounter < mLimitTime && mGameState == GameState.State_GamePlay)
                    {
                        mTimePlayCounter += Time.deltaTime;
                    }

                    // At the limit, choose and pairing games only lose the turn; any other rule
                    // ends the whole game.
                    if (mTimePlayCounter >= mLimitTime && mGameState == GameState.State_GamePlay)
                    {
                        if (mGameRuleType == eGameRuleType.GAME_RULE_CHOOSE_CORRECT_OBJ || mGameRuleType == eGameRuleType.GAME_RULE_PAIRING)
                        {
                            GetTimeOut();

                        }
                        else
                        {
                            SetState(GameState.State_Result);
                            mTimePlayCounter = 0;
                            mTimeCountToShowQuestion = 0f;
                            mCountdownTimeShowed = false;
                            mLeftCountdown.gameObject.SetActive(false);
                            mRightCountdown.gameObject.SetActive(false);
                        }
                    }

                    if (mTimePlayCounter >= mStartShowCountdownTime && mGameState == GameState.State_GamePlay)
                    {
                        if (!mCountdownTimeShowed)
                        {
                            // The sliders count only the last part of the turn: with mLimitTime 10
                            // and mStartShowCountdownTime 7 they start full at 3 and drain to 0.
                            mTotalCountdownTime = mLimitTime - mStartShowCountdownTime;
                            mCountdownTimeShowed = true;
                            mRightCountdown.maxValue = mTotalCountdownTime;
                            mRightCountdown.value = mTotalCountdownTime;
                            mLeftCountdown.maxValue = mTotalCountdownTime;
                            mLeftCountdown.value = mTotalCountdownTime;
                            mLeftCountdown.gameObject.SetActive(true);
                            mRightCountdown.gameObject.SetActive(true);
                        }
                        UpdateCountdownSlider();
                    }
                }
                else if (mGameState == GameState.State_GamePlay)
                {
                    // Without a limit the counter still runs so the 0.35 s answer gate keeps
                    // working.
                    mTimePlayCounter += Time.deltaTime;
                }

                // The tutorial appears once, mTimeToShowTut seconds after the intro started,
                // unless an action or answer came first.
                if (mIsTutShowed == false)
                {
                    mTimeCountToShowTut += Time.deltaTime;
                    if (mTimeCountToShowTut >= mTimeToShowTut)
                    {
                        mIsTutShowed = true;
                        if (mTutObj != null)
                        {
                            mTutObj.SetActive(true);
                        }
                    }

                }

            }


        }
        /// <summary>
        /// Called when the turn limit runs out in choose or pairing games. It scores the turn as 0,
        /// moves to the next turn, ends any drag on the characters, and restarts the timer. The
        /// bounds here are compared with mTotalTurn.
        /// </summary>
        public void GetTimeOut()
        {
            // A time-out after all turns are used goes straight to the result.
            if (mCurrentTurn < mTotalTurn)
            {
                HandleAutoTurnScore();
                mCurrentTurn++;
                Debug.Log("Dev Log: NotifyGameTurn when timeout");
                NotifyGameTurn();

                // Ends any drag in progress so a dragged object is not left held across the turn
                // change.
                GameObject[] goArr = GameObject.FindGameObjectsWithTag("MGame_Char");
                foreach (GameObject go in goArr)
                {
                    go.GetComponent<GameCharacterComponent>().OnUserDragAction(eDragAction.DRAG_END);
                }

                // The result is entered when the turn count reaches mTotalTurn.
                if (mCurrentTurn >= mTotalTurn)
                {
                    SetState(GameState.State_Result);
                }
                // The timer and sliders are reset again here after NotifyGameTurn, so rule types
                // it does not reset also start clean.
                mTimePlayCounter = 0;
                mTimeCountToShowQuestion = 0f;
                mCountdownTimeShowed = false;
                mLeftCountdown.gameObject.SetActive(false);
                mRightCountdown.gameObject.SetActive(false);
            }
            else
            {
                SetState(GameState.State_Result);
            }
        }

        /// <summary>
        /// Advances the turn for callers that decide turns themselves; no score is delivered and
        /// the game-end check is not run.
        /// </summary>
        public void ForceNotifyGameTurn()
        {
            mCurrentTurn++;
            NotifyGameTurn();
        }

        /// <summary>
        /// Drains both sliders by the frame time from the left slider's value, clamped between 0
        /// and the countdown length.
        /// </summary>
        private void UpdateCountdownSlider()
        {
            float value = mLeftCountdown.value;
            value -= Time.deltaTime;
            value = Mathf.Clamp(value, 0, mTotalCountdownTime);

            mLeftCountdown.value = value;
            mRightCountdown.value = value;

        }


        /// <summary>
        /// When the user does something at arbitrary point - Tap/select/drag...
        /// </summary>
        public void OnUserDoAction()
        {
            mTimeCountToShowQuestion = 0f;
            //GameType1 check when drop into correct object to close tutorial.
            if (mScoreType != eGameScoreType.GAME_SCORE_DRAG)
            {
                if (mTutObj != null)
                {
                    mTutObj.SetActive(false);
                }
                mIsTutShowed = true;
                mGuildingIsShowing = false;
                mGuildingCountTer = 0;
                ConntrolGuilding(false);
            }
        }

        #region Pairing
        /// <summary>
        /// First node of a pair, held until a second, different node is chosen.
        /// </summary>
        ActionSequence currentActionSequence;
        /// <summary>
        /// Pairing input: the first call stores the node, and the second compares pair tags and
        /// reports the result as an answer. Guiding resets on every call.
        /// </summary>
        public void CheckNode(ActionSequence actionSq)
        {
            mGuildingIsShowing = false;
            mGuildingCountTer = 0;
            ConntrolGuilding(false);

            if (currentActionSequence == null)
            {

                currentActionSequence = actionSq;
            }
            else
            {
                // Choosing the same node twice is ignored and the first node stays selected.
                if (currentActionSequence == actionSq) return;

                Debug.Log("ANswer 22222");
                // Pair tags decide correctness; the held node makes OnRecievePlayerAnswer route
                // the result to the pairing callbacks.
                if (!currentActionSequence.mPairTag.Equals(actionSq.mPairTag))
                {
                    OnRecievePlayerAnswer(false, Vector3.zero, false);
                }
                else
                {
                    OnRecievePlayerAnswer(true, Vector3.zero, false);
                }
                // Cleared even when the answer was dropped by the early-answer gate, so the next
                // choice starts a new pair.
                ResetPairingNodes();
            }
        }

        /// <summary>
        /// Drops the held node and all pairing callbacks registered for this pair.
        /// </summary>
        private void ResetPairingNodes()
        {
            currentActionSequence = null;
            mListPairingCallback.Clear();
        }

        #endregion

        /// <summary>
        /// Closes the tutorial and guiding on the first successful drag in drag-scored games; later
        /// calls do nothing.
        /// </summary>
        public void DisableTutorialHandGameDrag()
        {
            if (!mIsTutorialDone && (eGameScoreType.GAME_SCORE_DRAG.Equals(mScoreType)))
            {
                if (!(mTutObj == null))
                    mTutObj.SetActive(false);
                mIsTutShowed = true;
                mIsTutorialDone = true;
                mGuildingIsShowing = false;
                mGuildingCountTer = 0;
                ConntrolGuilding(false);
            }
        }

        /// <summary>
        /// Places the hand next to a random active pairing node whose local Y rotation is 0; if
        /// none qualifies it hides the hand and restarts the guiding timer.
        /// </summary>
        private void ControlGuildingGamePairing()
        {
            List<GameObject> lstObjCanShow = new List<GameObject>();
            GameObject[] goArr = GameObject.FindGameObjectsWithTag("MGame_Char");
            foreach (GameObject go in goArr)
            {
                ActionSequence[] seq_lsts = go.GetComponents<ActionSequence>();
                foreach (ActionSequence seq in seq_lsts)
                {
                    if (seq.IsHasPairingComponent() && seq.gameObject.activeSelf && seq.GetComponent<RectTransform>() != null && seq.GetComponent<RectTransform>().localEulerAngles.y == 0)
                    {
                        lstObjCanShow.Add(seq.gameObject);
                    }
                }
            }

            if (lstObjCanShow.Count > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so any candidate index
                // can be chosen.
                GameObject objSelected = lstObjCanShow[UnityEngine.Random.Range(0, lstObjCanShow.Count)];
                Vector3 newPosShow = objSelected.transform.position;
                newPosShow.y -= 0.8f;
                // The hand sits 0.8 units right and below the node, the same offset used for tap
                // and drag hints.
                newPosShow.x += 0.8f;
                mNewGuildingObj.transform.position = newPosShow;
                mNewGuildingObj.SetActive(true);
            }
            else
            {
                mGuildingIsShowing = false;
                mGuildingCountTer = 0;
                ConntrolGuilding(false);
            }


        }
        /// <summary>
        /// Shows or hides the guiding hand. Showing picks a source object by mGuildingRule, then
        /// either places the hand or loops it from source to target. Rule types not handled in the
        /// switch show nothing.
        /// </summary>
        private void ConntrolGuilding(bool isShow)
        {

            if (mNewGuildingObj != null)
            {
                if (isShow)
                {
                    //Ui pairing guiding ultilize different logic.
                    if (mGuildingRule == eGuildingRuleType.GULDING_PAIRING_TAG)
                    {
                        ControlGuildingGamePairing();
                        return;
                    }

                    GameObject objSelected = null;
                    GameObject[] goArr = GameObject.FindGameObjectsWithTag("MGame_GP_Object");
                    GameObject correctedToTarget = null;
                    /// In  GULDING_MULTIPLEDRAG mode, some image are ignorable
                    if (mGuildingRule == eGuildingRuleType.GULDING_MULTIPLEDRAG)
                    {
                        foreach (GameObject go in goArr)
                        {
                            DragInteraction drags = go.GetComponent<DragInteraction>();
                            if (drags != null)
                            {
                                foreach (GameObject obj in drags.CorrectObjects)
                                {
                                    if (obj.activeSelf)
                                    {
                                        // A correct object counts only if its Image is active or
                                        // it has no Image; the target is the object carrying that
                                        // DragInteraction.
                                        if (obj.GetComponent<Image>() && obj.GetComponent<Image>().IsActive())
                                        {
                                            objSelected = obj;
                                            correctedToTarget = drags.gameObject;
                                            break;
                                        }
                                        else if (obj.GetComponent<Image>() == null)
                                        {
                                            objSelected = obj;
                                            correctedToTarget = drags.gameObject;
                                            break;
                                        }

                                    }
                                }
                            }
                            if (objSelected != null)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (GameObject go in goArr)
                        {
                            ActionSequence[] seq_lsts = go.GetComponents<ActionSequence>();
                            foreach (ActionSequence seq in seq_lsts)
                            {
                                // Other rules pick the first active, unfinished sequence that
                                // holds a correct action, searching active MGame_GP_Object
                                // objects.
                                if (seq.IsContainCorrectAction() && seq.IsFinished() == false && seq.gameObject.activeSelf)
                                {
                                    objSelected = seq.gameObject;
                                    break;
                                }
                            }
                            if (objSelected != null)
                            {
                                break;
                            }
                        }
                    }



                    if (objSelected != null)
                    {
                        switch (mGuildingRule)
                        {
                            case eGuildingRuleType.GULDING_TRUEFAIL_TAP:
                            case eGuildingRuleType.GULDING_OTHER_TAP:
                                // Tap rules only place the hand beside the object; no tween runs.
                                Vector3 newPosShow = objSelected.transform.position;
                                newPosShow.y -= 0.8f;
                                newPosShow.x += 0.8f;
                                mNewGuildingObj.transform.position = newPosShow;
                                mNewGuildingObj.SetActive(true);
                                break;
                            case eGuildingRuleType.GULDING_TRUEFAIL_DRAG:
                                // The drag target is taken from the first sequence of the chosen
                                // object that reports one.
                                GameObject toObj = null;
                                ActionSequence[] seq_lst = objSelected.GetComponents<ActionSequence>();
                                foreach (ActionSequence seq in seq_lst)
                                {
                                    if (seq.GetDragTarget() != null)
                                    {
                                        toObj = seq.GetDragTarget();
                                        break;
                                    }
                                }

                                if (toObj != null)
                                {
                                    Vector3 newPosShow1 = objSelected.transform.position;
                                    newPosShow1.y -= 0.8f;
                                    newPosShow1.x += 0.8f;
                                    mNewGuildingObj.transform.position = newPosShow1;
                                    mNewGuildingObj.SetActive(true);

                                    Vector3 toObjPos = toObj.transform.position;
                                    Vector3[] v = new Vector3[4];
                                    // World corners come in bottom-left, top-left, top-right,
                                    // bottom-right order, so corner 0 to 2 gives the width and
                                    // corner 0 to 1 the height.
                                    toObj.GetComponent<RectTransform>().GetWorldCorners(v);
                                    // For a zero pivot the position is a corner, so half the size
                                    // is added to aim at the centre; a pivot of 0.5 needs no
                                    // change.
                                    if (toObj.GetComponent<RectTransform>().pivot.x == 0)
                                    {
                                        toObjPos.x += Mathf.Abs((v[0] - v[2]).x) / 2;
                                    }
                                    if (toObj.GetComponent<RectTransform>().pivot.y == 0)
                                    {
                                        toObjPos.y += Mathf.Abs((v[0] - v[1]).y) / 2;
                                    }
                                    toObjPos.y = toObjPos.y - 0.5f;
                                    toObjPos.x = toObjPos.x + 0.5f;

                                    // The playing hint is killed before a new one is built, so two
                                    // loops never move the hand at once.
                                    if (mGuildingSequence != null && mGuildingSequence.IsPlaying())
                                    {
                                        mGuildingSequence.Kill();
                                    }
                                    // Scale is reset because a killed tween can leave the hand
                                    // shrunk mid-pulse.
                                    mNewGuildingObj.GetComponent<RectTransform>().localScale = Vector3.one;
                                    mGuildingSequence = DOTween.Sequence();
                                    // Move time scales with distance: 5 units away takes 5 × 0.14
                                    // = 0.7 s.
                                    float moveTime = Vector3.Distance(toObjPos, newPosShow1) * 0.14f;
                                    // One loop pulses four half-cycles of 0.39 s (1.56 s), moves
                                    // to the target, pulses four of 0.3 s (1.2 s), then restarts
                                    // forever until killed.
                                    mGuildingSequence.Append(mNewGuildingObj.GetComponent<RectTransform>().DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.39f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
                                                   .Append(mNewGuildingObj.transform.DOMove(toObjPos, moveTime).SetEase(Ease.Linear))
                                                   .Append(mNewGuildingObj.GetComponent<RectTransform>().DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
                                                   .SetLoops(-1, LoopType.Restart);
                                }
                                break;
                            case eGuildingRuleType.GULDING_MULTIPLEDRAG:

                                // Multiple-drag hints move to the DragInteraction object found
                                // while choosing the source.
                                GameObject toObjG = correctedToTarget;
                                if (toObjG != null)
                                {
                                    Vector3 newPosShow1 = objSelected.transform.position;
                                    newPosShow1.y -= 0.8f;
                                    newPosShow1.x += 0.8f;
                                    mNewGuildingObj.transform.position = newPosShow1;
                                    mNewGuildingObj.SetActive(true);

                                    Vector3 toObjPos = toObjG.transform.position;
                                    Vector3[] v = new Vector3[4];
                                    toObjG.GetComponent<RectTransform>().GetWorldCorners(v);
                                    if (toObjG.GetComponent<RectTransform>().pivot.x == 0)
                                    {
                                        toObjPos.x += Mathf.Abs((v[0] - v[2]).x) / 2;
                                    }
                                    if (toObjG.GetComponent<RectTransform>().pivot.y == 0)
                                    {
                                        toObjPos.y += Mathf.Abs((v[0] - v[1]).y) / 2;
                                    }
                                    toObjPos.y = toObjPos.y - 0.5f;
                                    toObjPos.x = toObjPos.x + 0.5f;

                                    if (mGuildingSequence != null && mGuildingSequence.IsPlaying())
                                    {
                                        mGuildingSequence.Kill();
                                    }
                                    mNewGuildingObj.GetComponent<RectTransform>().localScale = Vector3.one;
                                    mGuildingSequence = DOTween.Sequence();
                                    float moveTime = Vector3.Distance(toObjPos, newPosShow1) * 0.14f;
                                    mGuildingSequence.Append(mNewGuildingObj.GetComponent<RectTransform>().DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.39f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
                                                   .Append(mNewGuildingObj.transform.DOMove(toObjPos, moveTime).SetEase(Ease.Linear))
                                                   .Append(mNewGuildingObj.GetComponent<RectTransform>().DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
                                                   .SetLoops(-1, LoopType.Restart);
                                }
                                break;
                            case eGuildingRuleType.GUIDING_DRAG_DRAWING:
                                // Drawing hints use the first drawing drag target reported by the
                                // chosen object's sequences.
                                GameObject toObjGuiding = null;
                                ActionSequence[] drawingDragTargetSeqs = objSelected.GetComponents<ActionSequence>();
                                foreach (ActionSequence seq in drawingDragTargetSeqs)
                                {
                                    GameObject target = seq.GetDrawingDragTarget();
                                    if (target != null)
                                    {
                                        toObjGuiding = target;
                                        break;
                                    }
                                }

                                if (toObjGuiding != null)
                                {
                                    Vector3 newPosShow1 = objSelected.transform.position;
                                    newPosShow1.y -= 0.8f;
                                    newPosShow1.x += 0.8f;
                                    mNewGuildingObj.transform.position = newPosShow1;
                                    mNewGuildingObj.SetActive(true);

                                    Vector3 toObjPos = toObjGuiding.transform.position;
                                    Vector3[] v = new Vector3[4];
                                    toObjGuiding.GetComponent<RectTransform>().GetWorldCorners(v);
                                    if (toObjGuiding.GetComponent<RectTransform>().pivot.x == 0)
                                    {
                                        toObjPos.x += Mathf.Abs((v[0] - v[2]).x) / 2;
                                    }
                                    if (toObjGuiding.GetComponent<RectTransform>().pivot.y == 0)
                                    {
                                        toObjPos.y += Mathf.Abs((v[0] - v[1]).y) / 2;
                                    }
                                    toObjPos.y = toObjPos.y - 0.5f;
                                    toObjPos.x = toObjPos.x + 0.5f;

                                    if (mGuildingSequence != null && mGuildingSequence.IsPlaying())
                                    {
                                        mGuildingSequence.Kill();
                                    }
                                    mNewGuildingObj.GetComponent<RectTransform>().localScale = Vector3.one;
                                    mGuildingSequence = DOTween.Sequence();
                                    float moveTime = Vector3.Distance(toObjPos, newPosShow1) * 0.14f;
                                    mGuildingSequence.Append(mNewGuildingObj.GetComponent<RectTransform>().DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.39f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
                                                   .Append(mNewGuildingObj.transform.DOMove(toObjPos, moveTime).SetEase(Ease.Linear))
                                                   .Append(mNewGuildingObj.GetComponent<RectTransform>().DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
                                                   .SetLoops(-1, LoopType.Restart);
                                }
                                break;
                        }
                    }

                }
                else
                {
                    // Hiding only deactivates the hand; a running hint sequence is not killed
                    // here.
                    mNewGuildingObj.SetActive(false);
                }

            }
        }

        /// <summary>
        /// Stops this component's coroutines, including the material update started in Start.
        /// </summary>
        public void OnDestroy()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Sets the points the current turn can earn; HandleScore and HandleAutoTurnScore restore
        /// 100 after the turn is scored.
        /// </summary>
        public void SetMaxScoreOfTurn(int maxScore)
        {
            mTurnScore = maxScore;
        }
    }
}
