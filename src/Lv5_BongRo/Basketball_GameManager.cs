/*
 * Runs the question loop of the basketball round. Each turn plays a question clip and fills the
 * answer balls from the turn data. Once the clip ends, it starts two timeout coroutines, lets the
 * ball be pressed and runs the per-turn timer. If the limit passes while isNexturn is still true,
 * the close coroutine fades the balls, counts a timeout and schedules the next question, or the
 * ending after the last turn. Total play time accumulates until ShowEnding writes it, with the
 * timeout rate, to TrackingDataController. Nothing in this class increments currentQuestion.
 */
using System.Collections;
using System.Collections.Generic;
using MiniGameFrameWork;
using UnityEngine;


namespace Lv5_BongRo
{
    public class Basketball_GameManager : MonoBehaviour
    {
        [Header("Work in progress")]
        [SerializeField] private BallAction_Script ballMove;

        [SerializeField] private Basketball_GameManager gameManager;

        [SerializeField] private SoundManager audio;



        [Header("Ending")]
        [SerializeField] private GameObject OnRoundEnding;
        public float timer;
        public bool allowTimer;
        public int seconds;
        public float timeAppearEnding;

        [Header("Number of Turn")]
        [Header("Num of Correct Answer Wrong Answer")]
        public BasketTurn[] numberofTurns;
        /// <summary>
        /// Indexed by currentQuestion, so it needs at least one entry per turn.
        /// </summary>
        public GameObject[] turnCorrect;
        public GameObject[] turnWrong;
        public int currentQuestion;
        public int maxQuestion;

        [Header("BlockInputSetting")]
        public GameObject blockInput;
        public float blockInputTimer;

        public float timeAppearTurn;

        [Header("Slider")]
        public GameObject slider;
        /// <summary>
        /// showTimeout is how many seconds after input opens the slider appears; LimitTimeout is
        /// how many seconds until the turn times out, and it also caps the per-turn timer.
        /// </summary>
        public float showTimeout, LimitTimeout;

        [Header("Guilding")]
        public GameObject handGuiding;

        [Header("TimetoShowQuestionVoice")]
        public float timeShowQuestion = 15;
        public bool isAllowInput = true;
        /// <summary>
        /// InitQuestion sets this true; the close coroutine acts only while it is still true when
        /// the limit passes.
        /// </summary>
        public bool isNexturn = true;
        /// <summary>
        /// Answer balls, filled by index from the current turn's positions.
        /// </summary>
        public List<BallAnswerScript> ballAnswerScripts;
        Coroutine corotineShowTimeOut;
        Coroutine corotineCloseTimeOut;

        EduMiniGame myEdu;

        Coroutine corotineQuestionRepeat;

        private void Awake()
        {
            myEdu = GetComponentInParent<EduMiniGame>();
        }
        // Start is called before the first frame update
        void Start()
        {
            // maxQuestion must be set before InitQuestion, which compares currentQuestion against
            // it.
            maxQuestion = numberofTurns.Length;
            InitQuestion();
            isAllowInput = false;
            isCheckTime = true;

            TrackingDataController.Instance.ResetData();
        }

        private bool isCheckTime;
        private float timePlay;
        /// <summary>
        /// Counts turns that ran out of time; ShowEnding turns it into the timeout rate.
        /// </summary>
        int numTimeOut;

        // Update is called once per frame
        void Update()
        {
            if (isCheckTime)
            {
                timePlay += Time.deltaTime;
            }

            // The per-turn timer runs only between InitQuestion's delayed callback and the point
            // where Timer switches allowTimer off.
            if (!allowTimer)
            {

                return;
            }


            Timer();
        }

        /// <summary>
        /// Per-turn elapsed time; it stops and resets on the limit, when the ball result is NONE,
        /// or after the last question.
        /// </summary>
        public void Timer()
        {
            timer += Time.deltaTime;
            // seconds wraps every minute: timer 75.4 gives 15.
            seconds = (int)(timer % 60);

            if (timer >= LimitTimeout)
            {
                timer = 0;
                allowTimer = false;
            }

            if (ballMove.result == STATE_RESULT.NONE)
            {
                timer = 0;
                allowTimer = false;
            }

            if (currentQuestion >= maxQuestion)
            {
                timer = 0;
                allowTimer = false;
            }
        }

        public void InitQuestion()
        {
            Debug.Log("turrn nay la turn : " + currentQuestion);
            // Past the last turn this does nothing, so setups scheduled after the final turn have
            // no effect.
            if (currentQuestion >= maxQuestion)
            {
                return;
            }

            var turn = numberofTurns[currentQuestion];

            // Volume is restored first because PlaySEQuestion skips playback while the question
            // source is muted.
            audio.EnableVolumeQuestion();
            audio.PlaySEQuestion(turn.questionSounds);

            isNexturn = true;

            // Only as many balls as the turn has positions are refilled; any extra balls keep
            // their earlier content.
            for (int i = 0; i < turn.turnPositions.Count; i++)
            {
                ballAnswerScripts[i].SetContent(turn.turnPositions[i].answer, turn.turnPositions[i].audioAnswer);
            }


            // Old timeout coroutines are stopped and nulled, because StartTimeOut only starts one
            // whose handle is null; this gives the turn fresh timers.
            if (corotineShowTimeOut != null)
            {
                StopCoroutine(corotineShowTimeOut);
                corotineShowTimeOut = null;
            }

            if (corotineCloseTimeOut != null)
            {
                StopCoroutine(corotineCloseTimeOut);
                corotineCloseTimeOut = null;
            }

            // Opens the turn once the question clip finishes: with a 4 s clip, the timeouts, ball
            // press and timer all start 4 s from now.
            TaskUtil.Delay(this, () =>
            {
                StartTimeOut();
                ballMove.SetCanPress(2f, true);
                allowTimer = true;
            }, turn.questionSounds.length);

            // The replay fires timeShowQuestion after the clip ends, e.g. 15 + 4 = 19 s from now,
            // and replaces any replay still pending.
            PlayQuestionRepeat(turn.questionReplay, timeShowQuestion + turn.questionSounds.length);
        }

        /// <summary>
        /// Stops only the two timeout coroutines; a pending question replay keeps running.
        /// </summary>
        public void PauseRepeatCorotine()
        {
            
            if (corotineShowTimeOut != null)
            {
                StopCoroutine(corotineShowTimeOut);
                corotineShowTimeOut = null;
            }

            if (corotineCloseTimeOut != null)
            {
                StopCoroutine(corotineCloseTimeOut);
                corotineCloseTimeOut = null;
            }
        }


        /// <summary>
        /// Keeps at most one replay pending: any earlier one is stopped before the new wait starts.
        /// </summary>
        private void PlayQuestionRepeat(AudioClip clip, float time)
        {
            if (corotineQuestionRepeat != null)
            {
                Debug.Log("stop old ");
                StopCoroutine(corotineQuestionRepeat);
                corotineQuestionRepeat = null;
            }

            if (corotineQuestionRepeat == null)
            {
                Debug.Log("call new ");
                corotineQuestionRepeat = StartCoroutine(DelayQuestionRepeat(clip, time));
            }

        }

        IEnumerator DelayQuestionRepeat(AudioClip clip, float time)
        {
            yield return new WaitForSeconds(time);
            audio.PlaySEQuestion(clip);
        }

        public void ShowEnding()
        {
            isCheckTime = false;

            // Timeout rate as a percentage: 2 timeouts over 5 turns gives 40, stored as "40%". The
            // float casts avoid integer division, which would give 0.
            var timeOut = ((float)numTimeOut / (float)numberofTurns.Length) * 100;

            var strTimeOut = timeOut.ToString() + "%";

            TrackingDataController.Instance.timePlay = Mathf.RoundToInt(timePlay);
            TrackingDataController.Instance.typeGame = TYPE_GAME_LV5.LV5_BONG_RO.ToString();
            TrackingDataController.Instance.rateTimeOut = strTimeOut;

            Debug.Log("Show Ending: " + numTimeOut + " " + numberofTurns.Length + " rate: " + strTimeOut + " mamanger: " +
            TrackingDataController.Instance.rateTimeOut );
            OnRoundEnding.SetActive(true);
            // Finds a BasketAnim_Script in the scene and hides its guiding hand.
            FindObjectOfType<BasketAnim_Script>().ShowAnimHand(false);
        }

        public bool isEndGame()
        {
            return currentQuestion >= maxQuestion;
        }
        /// <summary>
        /// Waits timeAppearTurn seconds, then sets up the turn at the current index.
        /// </summary>
        public void NextQuestion()
        {
            TaskUtil.Delay(this, () => { InitQuestion(); }, timeAppearTurn);
        }

        /// <summary>
        /// Indexes turnCorrect by currentQuestion; an index past the array's end throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void EnableTurnCorrect()
        {
            turnCorrect[currentQuestion].SetActive(true);
        }

        public void EnableTurnWrong()
        {
        }

        /// <summary>
        /// Valid only while currentQuestion &lt; maxQuestion; a larger index throws.
        /// </summary>
        public string getAnswerOfTurn()
        {
            Debug.Log("get Answer: " + currentQuestion);
            return numberofTurns[currentQuestion].answerCorrect;
        }

        /// <summary>
        /// Showing is immediate, but hiding waits blockInputTimer seconds, so input stays blocked
        /// for that long after the call.
        /// </summary>
        public void ShowBlockInput(bool isShow)
        {
            if (isShow)
            {
                blockInput.SetActive(true);
            }
            else
            {
                TaskUtil.Delay(this, () => { blockInput.SetActive(false); }, blockInputTimer);
            }
        }

        /// <summary>
        /// A coroutine is started only when its handle is null, so repeated calls within a turn do
        /// not stack timers.
        /// </summary>
        public void StartTimeOut()
        {
            if (corotineShowTimeOut == null)
            {
                corotineShowTimeOut = StartCoroutine(CorotineShowTimeOut());
            }

            if (corotineCloseTimeOut == null)
            {
                corotineCloseTimeOut = StartCoroutine(CorotineCloseTimeOut());
            }
        }

        IEnumerator CorotineShowTimeOut()
        {
            yield return new WaitForSeconds(this.showTimeout);
            Debug.Log("ihihihihiiiiiiiiiiiiiiiiiiii-------------------");
            ShowSlider(true);
        }


        IEnumerator CorotineCloseTimeOut()
        {
            yield return new WaitForSeconds(LimitTimeout);
            // Anything that clears isNexturn before LimitTimeout passes keeps this timeout path
            // from running.
            if (isNexturn)
            {
                for (int i = 0; i < this.ballAnswerScripts.Count; i++)
                {
                    ballAnswerScripts[i].AnswerFade();
                    ballAnswerScripts[i].AnswerAppear(1f, 3.5f);
                }
                ShowSlider(false);
                numTimeOut++;
                Debug.Log("Next turnnnnnnnnnnnnnnnnnnnnnn: with numTimeOut: " + numTimeOut);
                ballMove.TimeOutOfTurn();
                ShowHandGuiding(false);



                // Schedules the next setup; if no turns remain, InitQuestion returns at once and
                // the branch below shows the ending.
                TaskUtil.Delay(this, () => { InitQuestion(); }, timeAppearTurn);

                // When no turns remain, waits timeAppearEnding, hides the balls, shows the ending
                // and stops the timeout coroutines.
                if (currentQuestion >= maxQuestion)
                {
                    TaskUtil.Delay(this, () =>
                    {
                        for (int i = 0; i < this.ballAnswerScripts.Count; i++)
                        {
                            ballAnswerScripts[i].AnswerFade();
                            ballAnswerScripts[i].AnswerAppear(0f, 0.5f);
                        }
                        ShowEnding();
                        PauseRepeatCorotine();
                    }, timeAppearEnding);
                }

                // Reports the timeout to the parent EduMiniGame found in Awake.
                myEdu.GetTimeOut();
            }
        }

        public void ShowSlider(bool isShow)
        {
            slider.SetActive(isShow);
        }

        public void ShowHandGuiding(bool isShow)
        {
            handGuiding.SetActive(isShow);
        }
    }
}
