/*
 * Keeps the question list, shows a question's two image choices, holds input until the question
 * audio has played, then scores the click and reports it. Questions come from the
 * "QuestionsConfig.txt" text asset in the bundle given to SetBundle, which Start reads through
 * GenerateQuestions. Each answer scores 100 or 0 and goes to every up-point handler; after the
 * last question the integer average goes to the final-point handlers. The result and direction go
 * to SendAnswer, which GameManager handles. Update times the result display: the panel hides after
 * _displayTime seconds and the buttons reset after the same time again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RacingGame;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using JsonHelper = TracingGame.JsonHelper;

namespace RacingGame
{
    public class QuestionController : MonoBehaviour
    {
        #region Public Properties
        public List<RacingQuestion> QuestionList;
        public Animator Container = default;
        public Button btnLeft = default;
        public Button btnRight = default;
        public Image LeftAnswerImage;
        public Image RightAnswerImage;

        /// <summary>
        /// Set by GameManager, which turns the answer into a lane change.
        /// </summary>
        public Action<bool, int> SendAnswer;

        private int _currentQuestion = 0;
        private Animator animLeftButton;
        private Animator animRightButton;
        [SerializeField] private float _displayTime = 3;
        private float _currentTime = 0;
        private bool _isDisplaying = false;
        /// <summary>
        /// Marks the second phase of the display timer, after Hide has fired.
        /// </summary>
        private bool _cleanAnim = false;
        #endregion

        #region RACING GAME UPLOAD POIN

        private int mGameId;
        private AssetBundle mAssetBundle = null;

        private bool mIsUserInputBlocked;
        private int mTotalPoint = 0;
        private int mFinalPoint = 0;

        public AssetBundle QuestionBundle { get; set; }

        public void SetGameID(int id)
        {
            mGameId = id;
        }

        //up point
        public delegate void UpPointHanler(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut);

        /// <summary>
        /// Handlers get one call per answered question through DeliverPoint.
        /// </summary>
        private List<UpPointHanler> mListUpPointHandler = new List<UpPointHanler>();
        public void RegisterUpPointHandler(UpPointHanler h)
        {
            mListUpPointHandler.Add(h);
        }

        private void DeliverPoint(int turn, string turnContext, int score, int time, string typeGame, string rateTimeOut)
        {
            foreach (UpPointHanler h in mListUpPointHandler)
            {
                h(mGameId, turn, turnContext, score, time, typeGame, rateTimeOut);
            }
        }


        //up final point
        public delegate void UpFinalPointHanler(int gameId, int score, int time, string typeGame, string rateTimeOut);

        /// <summary>
        /// Handlers get one call after the last question through DeliverFinalPoint.
        /// </summary>
        private List<UpFinalPointHanler> mListUpFinalPointHandler = new List<UpFinalPointHanler>();
        public void RegisterUpFinalPointHandler(UpFinalPointHanler h)
        {
            mListUpFinalPointHandler.Add(h);
        }

        private void DeliverFinalPoint(int score, int time, string typeGame, string rateTimeOut)
        {
            foreach (UpFinalPointHanler h in mListUpFinalPointHandler)
            {
                h(mGameId, score, time, typeGame, rateTimeOut);
            }
        }

        #endregion

        #region Cycle Methods
        private void Start()
        {
            btnLeft.onClick.AddListener(() =>
            {
                // The left button sends direction -1 and the right sends 1, matching the lane
                // directions used by MouseInput.
                SetAnswer(eAnswerPos.E_ANSWER_LEFT, -1);
            });

            btnRight.onClick.AddListener(() =>
            {
                SetAnswer(eAnswerPos.E_ANSWER_RIGHT, 1);
            });

            animLeftButton = btnLeft.GetComponent<Animator>();
            animRightButton = btnRight.GetComponent<Animator>();

            // The list is emptied before GenerateQuestions fills it.
            QuestionList = new List<RacingQuestion>();

            var racingQuestions = new RacingQuestion[2];
            racingQuestions[0] = new RacingQuestion();
            racingQuestions[0].QuestionID = 1;
            racingQuestions[0].Question = "Question 1";
            racingQuestions[0].RightAnswer = RacingQuestion.QuestionAnswer.RIGHT;
            racingQuestions[0].LeftImagePath = "image_part/karaoke";
            racingQuestions[0].RightImagePath = "image_part/listen";
            racingQuestions[0].SoundPath = "image_lesson/which-word-has-i-sound";

            racingQuestions[1] = new RacingQuestion();
            racingQuestions[1].QuestionID = 2;
            racingQuestions[1].Question = "Question 2";
            racingQuestions[1].RightAnswer = RacingQuestion.QuestionAnswer.RIGHT;
            racingQuestions[1].LeftImagePath = "image_part/listen-1";
            racingQuestions[1].RightImagePath = "image_part/listen-2";
            racingQuestions[1].SoundPath = "image_lesson/which-word-has-i-sound";

            string questionData = JsonHelper.ToJson<RacingQuestion>(racingQuestions, true);
            GenerateQuestions(questionData);
        }

        public void SetBundle(AssetBundle bundle)
        {
            mAssetBundle = bundle;
        }

        private void Update()
        {
            if (_isDisplaying)
            {
                _currentTime += Time.deltaTime;
                // With _displayTime 3, Hide fires 3 s after an answer and the buttons reset at 6
                // s.
                if (!_cleanAnim && _currentTime >= _displayTime)
                {
                    _currentTime = 0;
                    _cleanAnim = true;
                    Container.SetTrigger("Hide");
                }

                if (_cleanAnim && _currentTime >= _displayTime)
                {
                    _currentTime = 0;
                    _cleanAnim = false;
                    _isDisplaying = false;
                    ResetAnimation();
                }
            }
        }
        #endregion


        public void GenerateQuestions(string jsonString)
        {
            // Loading needs mAssetBundle to be set; each entry's sprites and clips are then loaded
            // from the bundle by the paths it names.
            var questions = JsonHelper.FromJson<RacingQuestion>(mAssetBundle.LoadAsset<TextAsset>("QuestionsConfig.txt").text);
            foreach (RacingQuestion question in questions)
            {
                question.LeftImage = mAssetBundle.LoadAsset<Sprite>(question.LeftImagePath);
                question.RightImage = mAssetBundle.LoadAsset<Sprite>(question.RightImagePath);
                question.QuestionAudio = mAssetBundle.LoadAsset<AudioClip>(question.SoundPath);
                question.LeftVoiceAudio = mAssetBundle.LoadAsset<AudioClip>(question.LeftSoundPath);
                question.RightVoiceAudio = mAssetBundle.LoadAsset<AudioClip>(question.RightSoundPath);
                QuestionList.Add(question);
            }

            // Sorting by QuestionID makes the play order independent of the order in the file.
            QuestionList = QuestionList.OrderBy(x => x.QuestionID).ToList();
        }

        public void ShowQuestion()
        {
            // Buttons stay grey and locked for 1.15 s plus the length of the question clip.
            mIsUserInputBlocked = true;
            btnLeft.gameObject.GetComponent<Image>().color = Color.gray; 
            btnRight.gameObject.GetComponent<Image>().color = Color.gray;
            LeftAnswerImage.sprite = QuestionList[_currentQuestion].LeftImage;
            RightAnswerImage.sprite = QuestionList[_currentQuestion].RightImage;
            Invoke("PlayQuestionVoice", 1.15f);
            Container.SetTrigger("Show");
        }

        void PlayQuestionVoice()
        {
            // The manager is looked up by its tag on every call.
            GameObject.FindWithTag("Game Manager").GetComponent<GameManager>().SoundManager.PlaySound(QuestionList[_currentQuestion].QuestionAudio);
            float duration = QuestionList[_currentQuestion].QuestionAudio.length;
            Invoke("ActiveUserInput", duration);
        }

        void ActiveUserInput()
        {
            mIsUserInputBlocked = false;
            btnLeft.gameObject.GetComponent<Image>().color = Color.white;
            btnRight.gameObject.GetComponent<Image>().color = Color.white;
        }

        public int GetFinalPoint()
        {
            return mFinalPoint;
        }

        public void SetAnswer(eAnswerPos answerID, int direction)
        {
            // Clicks made while the question voice is still playing are ignored.
            if (mIsUserInputBlocked)
                return;

            if (answerID == eAnswerPos.E_ANSWER_LEFT)
            {
                GameObject.FindWithTag("Game Manager").GetComponent<GameManager>().SoundManager.PlaySound(QuestionList[_currentQuestion].LeftVoiceAudio);
            }
            else if (answerID == eAnswerPos.E_ANSWER_RIGHT)
            {
                GameObject.FindWithTag("Game Manager").GetComponent<GameManager>().SoundManager.PlaySound(QuestionList[_currentQuestion].RightVoiceAudio);
            }

            string textQuestion = QuestionList[_currentQuestion].Question;
            int score = 0;
            // The post-increment reads the current question and then moves on. The two enums are
            // compared by their int values, so their members must be numbered alike.
            bool result = ((int)answerID == (int)QuestionList[_currentQuestion++].RightAnswer);
            if (result)
                score = 100;
            else
                score = 0;
            mTotalPoint += score;

            //up point
            DeliverPoint(_currentQuestion, textQuestion, score, 0, "Question", null);

            //final point
            if (_currentQuestion == QuestionList.Count)
            {
                // Integer division: two questions with one right give 100 / 2 = 50.
                mFinalPoint = mTotalPoint / QuestionList.Count;
                DeliverFinalPoint(mFinalPoint, Mathf.RoundToInt(_currentTime), "Question", null);
            }

            AnswerAnimation((int)answerID, result);
            _isDisplaying = true;
            // The buttons stay disabled until ResetAnimation at the end of the display timer.
            btnLeft.interactable = false;
            btnRight.interactable = false;
            SendAnswer(result, direction);
        }

        public void ResetAnimation()
        {
            animLeftButton.SetTrigger("Reset");
            animRightButton.SetTrigger("Reset");

            btnLeft.interactable = true;
            btnRight.interactable = true;
        }

        private void AnswerAnimation(int direction, bool answer)
        {
            // Value 0 is taken as the left button.
            if (direction == 0)
            {
                animLeftButton.SetTrigger(answer ? "CorrectAnswer" : "IncorrectAnswer");
            }
            else
            {
                animRightButton.SetTrigger(answer ? "CorrectAnswer" : "IncorrectAnswer");
            }
        }

        public void SetIncorrectAnswer()
        {
            // Runs when GameManager's time for the question runs out; it advances the question
            // without scoring or calling DeliverPoint.
            bool direction = QuestionList[_currentQuestion++].RightAnswer == RacingQuestion.QuestionAnswer.LEFT;
            _isDisplaying = true;
            btnLeft.interactable = false;
            btnRight.interactable = false;

            // The wrong side is marked and sent. If LEFT was correct, the right button shows
            // incorrect and the character turns right (1).
            if (direction)
            {
                animRightButton.SetTrigger("IncorrectAnswer");
                SendAnswer(false, 1);
            }
            else
            {
                animLeftButton.SetTrigger("IncorrectAnswer");
                SendAnswer(false, -1);
            }
        }
    }
}
