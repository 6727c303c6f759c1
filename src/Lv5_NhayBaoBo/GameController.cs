/*
 * Runs a picture-question board game: after an intro, each turn shows a picture, opens that turn's
 * answer panel and plays its audio, and results arriving as events move the player along a row of
 * slots. Turn n uses entry n-1 of turnInfos, iSpeakTurn and listTurnCorrect, and shares a
 * best-score entry with every fourth turn, so a turn is skipped once that entry reaches 80. After
 * the last turn, time-out statistics go to the tracking data and each best score is sent to the
 * mini-game framework.
 */
using DG.Tweening;
using MiniGameFrameWork;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lv5_NhayBaoBo
{
    /// <summary>
    /// Floating score label: half a second after it starts, it rises 100 units in local Y while its
    /// Text fades to transparent, both over one second, so it needs a Text component on the same
    /// object.
    /// </summary>
    public class EffectPoint : MonoBehaviour
    {
        void Start()
        {
            TaskUtil.Delay(this, () => PlayEffect(), 0.5f);
        }

        void PlayEffect()
        {
            Debug.Log("Play effect point");
            transform.DOLocalMoveY(100, 1);
            GetComponent<Text>().DOFade(0, 1);
        }



    }

    /// <summary>
    /// Data for one turn, set in the inspector; entry n-1 of GameController's array belongs to turn
    /// n, which reads its sprite, titleAudio and questionAudio.
    /// </summary>
    [System.Serializable]
    public class TurnInfo
    {
        public int turnId;
        public AudioClip titleAudio;
        public AudioClip questionAudio;
        public string answer;
        public Sprite sprite;
    }
}
namespace Lv5_NhayBaoBo
{
    public class GameController : MonoBehaviour
    {

        public GameObject OnIntro;
        public GameObject OnStart;
        public GameObject OnEnd;
        /// <summary>
        /// Its length becomes maxTurn in InitData, so it decides how many turns are played.
        /// </summary>
        public TurnInfo[] turnInfos;
        /// <summary>
        /// One answer panel per turn, indexed by curTurn - 1, so it needs at least as many entries
        /// as turnInfos.
        /// </summary>
        public GameObject[] iSpeakTurn;

        /// <summary>
        /// Set by the first instance to wake and cleared in OnDestroy; gives other objects static
        /// access to this controller.
        /// </summary>
        public static GameController instance;
        public List<GameObject> listTurnCorrect;
        public List<GameObject> listTurnWrong;
        public TYPE_RESULT typeResult;
        public Sprite slotMudSprite;
        public Player player;
        /// <summary>
        /// Index of the player's next slot in typeSlots, kept between 0 and maxSlot.
        /// </summary>
        public int curSlot = 0;
        public int curTurn;
        public int maxTurn;
        public int maxSlot;
        public int timeAppearTurn;
        public List<TypeSlot> typeSlots;
        /// <summary>
        /// Reused buffer for the slots of the current move; PlayerMove clears and refills it before
        /// handing it to the player.
        /// </summary>
        public List<TypeSlot> typeSlotsCollect;

        [SerializeField] private GameObject effectEnd;
        [SerializeField] private QuestionController questionController;
        [SerializeField] private TimeOutTurn timeOutTurn;
        [SerializeField] private SoundController soundController;
        [SerializeField] private EduMiniGame eduMiniGame;


        // Temp Update score

        public List<int> listScoreTurn;
        public Text txtScore1;
        public Text txtScore2;
        public Text txtScore3;
        public Text txtScore4;

        #region Track time and time out turn

        private float timePlay = 0f;    // Thời gian chơi
        private bool isCheckTime = false;   // Kiểm tra có cho kiểm tra thời gian hay chưa
        /// <summary>
        /// Counts turns whose result was 0; it feeds the time-out rate at the end.
        /// </summary>
        private int mTurnTimeOut = 0;   // Số lần timeout

        #endregion

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            typeSlotsCollect = new List<TypeSlot>();
        }

        private void OnDestroy()
        {
            instance = null;
        }
        /// <summary>
        /// Data must be set up before the intro timers start; the two listeners feed results back
        /// into the turn flow.
        /// </summary>
        void Start()
        {
            InitData();
            TrackingDataController.Instance.ResetData();
            ShowQuestionFirst();
            this.RegisterListener(EventISpeakID.OnFinishSuccess, (param) => ISpeakFInishSuccess((int)param));
            this.RegisterListener(EventISpeakID.OnFinishScore, (param) => ISpeakFinishScore((int)param));


        }

        private void Update()
        {
            if (isCheckTime == true)
            {
                timePlay += Time.deltaTime;
            }
        }

        /// <summary>
        /// The intro sound starts after 1 second, the first question after 5, which is also when
        /// play time begins to accumulate.
        /// </summary>
        private void ShowQuestionFirst()
        {
            OnIntro.SetActive(true);
            TaskUtil.Delay(this, () =>
            {
                isCheckTime = true;
                ShowQuestion();
            }, 5f);

            TaskUtil.Delay(this, () =>
            {
                soundController.PlayIntro();
            }, 1f);
        }


        private void InitData()
        {
            maxSlot = typeSlots.Count;
            maxTurn = turnInfos.Length;
            OnStart.SetActive(true);
        }

        /// <summary>
        /// Gathers up to distance slots starting at curSlot and stops at the end of the row: with
        /// 10 slots, curSlot 8 and distance 3, only slots 8 and 9 are collected. curSlot itself is
        /// not changed here.
        /// </summary>
        private void PlayerMove(int distance)
        {
            typeSlotsCollect.Clear();
            for (int i = 0; i < distance; i++)
            {
                if (curSlot + i > maxSlot - 1)
                {
                    break;
                }

                TypeSlot typeSlot = typeSlots[curSlot + i];
                typeSlotsCollect.Add(typeSlot);
            }
            player.PrepareMove(typeSlotsCollect);
        }

        public void UpdateCurrentSlot()
        {
            curSlot += 1;
            curSlot = Mathf.Clamp(curSlot, 0, maxSlot);
        }

        public void PlayerMoveReward()
        {
            AddDistance(1);
        }

        /// <summary>
        /// A distance of 0 still moves one slot but marks the result as a fall; any other value
        /// moves that many slots normally.
        /// </summary>
        public void AddDistance(int dis)
        {
            if (dis == 0)
            {
                typeResult = TYPE_RESULT.FALL;
                PlayerMove(1);
            }
            else
            {
                typeResult = TYPE_RESULT.NORMAL;
                PlayerMove(dis);
            }
        }

        public bool isEndGame()
        {
            return curSlot == maxSlot;
        }

        public void ShowEffectEnd()
        {// Tracking time turn
            isCheckTime = false;
            // Share of turns that ended with result 0 over the total turn count, skipped turns
            // included; 3 of 12 gives "25%".
            string valueTimeOutTurn = (((float)mTurnTimeOut / (float)turnInfos.Length) * 100).ToString() + "%";
            TrackingDataController.Instance.timePlay = Mathf.RoundToInt(timePlay);
            TrackingDataController.Instance.typeGame = TYPE_GAME_LV5.LV5_I_SPEAK.ToString();
            TrackingDataController.Instance.rateTimeOut = valueTimeOutTurn;
            effectEnd.SetActive(true);
            SendAnswer();
        }

        /// <summary>
        /// Advances curTurn and shows that turn, or recurses to the next one when its score group
        /// already reached 80, so one call can skip several turns.
        /// </summary>
        public void ShowQuestion()
        {
            curTurn++;

            if (curTurn > maxTurn)
            {
                Debug.Log("Round fianl");
                // Only the first call past the last turn ends the round, and only if the player is
                // not already on the final slot.
                if (curTurn == maxTurn + 1 && !isEndGame())
                {
                    ShowEffectEnd();
                }
                return;
            }

            Debug.Log("curturn: " + curTurn);

            // Turns 1 to 13 map to listScoreTurn entries 0 to 3 by (curTurn - 1) % 4, e.g. turn 7
            // checks entry 2; turns above 13 are never skipped. listScoreTurn needs at least four
            // entries.
            switch (curTurn)
            {
                case 1:
                case 5:
                case 9:
                case 13:
                    if(listScoreTurn[0] >= 80)
                    {
                    
                     ShowQuestion();
                        return;
                    }                 
                    break;
                case 2:
                case 6:
                case 10:
                    if (listScoreTurn[1] >= 80)
                    {
                        ShowQuestion();
                        return;
                    }
                    break;
                case 3:
                case 7:
                case 11:
                    if (listScoreTurn[2] >= 80)
                    {
                        ShowQuestion();
                        return;
                    }
                    break;
                case 4:
                case 8:
                case 12:
                    if (listScoreTurn[3] >= 80)
                    {
                        ShowQuestion();
                        return;
                    }
                    break;
            }


            // The picture opens now and its audio follows 0.75 seconds later.
            TurnInfo turnInfo = turnInfos[curTurn - 1];
            questionController.OpenQuestion(turnInfo.sprite);
            OpenISpeakGame();
            TaskUtil.Delay(this, () =>
            {
                soundController.PlaySEOfQuestion(turnInfo.titleAudio, turnInfo.questionAudio);
            }, 0.75f);


        }

        public void NextQuestion()
        {
            TaskUtil.Delay(this, () =>
            {
                ShowQuestion();
            }, timeAppearTurn);
        }

        public void OpenISpeakGame()
        {
            iSpeakTurn[curTurn - 1].SetActive(true);
        }

        /// <summary>
        /// Hides the panel one second later, using curTurn as it is when the delay ends.
        /// </summary>
        public void CloseISpeakGame()
        {
            TaskUtil.Delay(this, () =>
            {
                iSpeakTurn[curTurn - 1].SetActive(false);
            }, 1);
        }

        private void OpenTurnCorrect()
        {
            listTurnCorrect[curTurn - 1].SetActive(true);
        }

        private void OpenTurnWrong()
        {
        }



        /// <summary>
        /// The question closes at once, the panel hides after 1 second and the player moves after
        /// 0.75 seconds. A result of 0 counts as a time-out and moves one slot as a fall; any other
        /// value is the number of slots to move.
        /// </summary>
        public void ISpeakFInishSuccess(int num)
        {
            questionController.CloseQuestion();
            TaskUtil.Delay(this, () =>
            {
                if (num == 0)
                {
                    typeResult = TYPE_RESULT.FALL;
                    mTurnTimeOut++;
                    PlayerMove(1);
                }
                else
                {
                    typeResult = TYPE_RESULT.NORMAL;
                    PlayerMove(num);
                }
            }, 0.75f);

            CloseISpeakGame();
        }


        /// <summary>
        /// Keeps the highest score per turn group, using the same turn-to-entry mapping as
        /// ShowQuestion, so a later turn can only raise the stored value.
        /// </summary>
        public void ISpeakFinishScore(int score)
        {
            Debug.Log("get Score: " + score);

            switch (curTurn)
            {
                case 1:
                case 5:
                case 9:
                case 13:
                    listScoreTurn[0] = (score > listScoreTurn[0]) ? score : listScoreTurn[0];
                    break;
                case 2:
                case 6:
                case 10:
                    listScoreTurn[1] = (score > listScoreTurn[1]) ? score : listScoreTurn[1];
                    break;
                case 3:
                case 7:
                case 11:
                    listScoreTurn[2] = (score > listScoreTurn[2]) ? score : listScoreTurn[2];
                    break;
                case 4:
                case 8:
                case 12:
                    listScoreTurn[3] = (score > listScoreTurn[3]) ? score : listScoreTurn[3];
                    break;
            }

            UpdateAllScore();
        }

        /// <summary>
        /// Sets all four score labels to zero scale, which hides them.
        /// </summary>
        void UpdateAllScore()
        {
            txtScore1.transform.localScale = Vector3.zero;
            txtScore2.transform.localScale = Vector3.zero;
            txtScore3.transform.localScale = Vector3.zero;
            txtScore4.transform.localScale = Vector3.zero;
        }

        public void SendAnswer()
        {
            // Extend time of "OnEnd" screen to display all score correct.
            eduMiniGame.mEndingPhaseDuration = 2f;

            TaskUtil.Delay(this, () =>
            {
                OnEnd.SetActive(true);
            }, 5f);

            // Entry i is sent after i + 1 seconds (1 s, 2 s, ...), each showing
            // listTurnCorrect[i], so listTurnCorrect needs at least as many entries as
            // listScoreTurn.
            for (int i = 0; i < listScoreTurn.Count; i++)
            {
                objActive = listTurnCorrect[i];
                StartCoroutine(DelaySendAnswer(i + 1, objActive, listScoreTurn[i]));
            }

        }

        GameObject objActive = null;
        private int numCorrectSend = -1;   // Gửi riêng đáp án đúng
        private int numWrongSend = -1;     // Gửi riêng đáp án sai
        /// <summary>
        /// After the wait, passes the score to the framework as that turn's maximum, then shows the
        /// object.
        /// </summary>
        IEnumerator DelaySendAnswer(float time, GameObject obj, int maxScore)
        {
            yield return new WaitForSeconds(time);
            Debug.Log("obj Active ========================: " + obj.gameObject.name);
            eduMiniGame.SetMaxScoreOfTurn(maxScore);
            obj.SetActive(true);

        }
    }
}
