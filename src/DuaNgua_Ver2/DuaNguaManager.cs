/*
 * Runs the turn-based lane race. When the player reaches an answer, HideAnswear hides that turn's
 * choices, advances nowTurn and spawns coins after a right answer or obstacle waves after a wrong
 * one. After the last turn it spawns the finish object instead, and reaching it plays the ending.
 * The ending is a victory animation and a popup leaderboard with made-up rivals placed below the
 * player's coin count. The DelayInput methods lock the lane buttons for a set time, and play time
 * is accumulated for tracking until the ending starts.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using MiniGameFrameWork;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DuaNgua_Ver2
{
    public class DuaNguaManager : MonoBehaviour
    {
        [SerializeField]
        int gameTurn = 8;

        [SerializeField]
        float timeDelayStartInstanObj = 4f;
        [Header("Delay time setup.. ")]
        [SerializeField]
        float timeDelayStun;
        [SerializeField]
        float timeDelayCorrect, timeDelayWrong;
        [SerializeField]
        float delayBetweenObjCorrect = 2f;
        [SerializeField]
        float delayBetweenObjWrong = 3f;


        [Header("list parent to control per turn..")]
        [SerializeField]
        GameObject[] listTurnAnswearParent;
        [SerializeField]
        GameObject[] listTurnMovingObjParent;


        [SerializeField]
        private int objWillInstanTrue = 4;
        [SerializeField]
        private int objWillInstanWrong = 4;

        [SerializeField]
        private int objInstanWrongOneTime = 2;

        [Header("Ending Popup.. fisrt one is player other is fake player")]
        public GameObject popupEnding;
        public RunnerGame.EndingPlayerInfo[] playerStart;
        [SerializeField]
        float delayEnding = 2f;
        [SerializeField]
        float delayEndingAnim = 2f;
        [SerializeField]
        float delayChangeLeaderboadRank = 0.5f;
        /// <summary>
        /// Slot positions for the leaderboard, taken from where each playerStart entry sits in the
        /// layout at Awake; the ending reshuffles entries between these slots.
        /// </summary>
        Vector3[] leaderboardRects;

        [Header("Prefab.. this is constain valua")]
        [SerializeField]
        GameObject coinPrefab;
        [SerializeField]
        GameObject chuongNgaiVatPrefab;
        [SerializeField]
        GameObject finishObjPrefab;

        [SerializeField]
        int nowTurn;

        [Header("Don't change.. this is constain valua")]
        [SerializeField]
        Button[] changeLaneButtons;
        [SerializeField]
        Transform[] ListInstanObjTranform;
        [SerializeField]
        Transform backgroundTranform;
        [SerializeField]
        RectTransform[] checkpoinMoveTranforms;

        public Transform boxCoinCollect;
        [SerializeField]
        Text coinText;
        int myCoin = 0;

        public ActionSequence bgloopSequence;

        DuaNguaPlayer player;

        bool isCheckTime;
        public float timePlay;

        private void Awake()
        {
            // The player must be a child of this manager, and every playerStart entry needs a
            // RectTransform for its slot to be recorded.
            player = GetComponentInChildren<DuaNguaPlayer>();
            List<Vector3> rectTemp = new List<Vector3>();
            for (int i = 0; i < playerStart.Length; i++)
            {
                rectTemp.Add(playerStart[i].gameObject.GetComponent<RectTransform>().anchoredPosition);
            }

            leaderboardRects = rectTemp.ToArray();

            popupEnding.SetActive(false);
        }

        private void Start()
        {
            coinText.text = myCoin.ToString();

            // Forces z to 0 on each checkpoint rect while keeping x and y.
            for (int i = 0; i < checkpoinMoveTranforms.Length; i++)
            {
                checkpoinMoveTranforms[i].anchoredPosition3D = new Vector3(checkpoinMoveTranforms[i].anchoredPosition3D.x, checkpoinMoveTranforms[i].anchoredPosition3D.y, 0f);
            }

            isCheckTime = true;

            TrackingDataController.Instance.ResetData();
        }

        /// <summary>
        /// timePlay grows each frame until EndingGame clears isCheckTime, so it includes the
        /// delayEnding wait.
        /// </summary>
        private void Update()
        {
            if (isCheckTime)
                timePlay += Time.deltaTime;
        }

        /// <summary>
        /// The total changes at once, but the text only shows it when the 0.25 s scale-up ends.
        /// With quick repeated calls, each completion shows whatever the total is by then.
        /// </summary>
        public void UpdateCoin(int coin)
        {
            myCoin += coin;
            coinText.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.25f).OnComplete(UpdateCoinAnim);
        }

        void UpdateCoinAnim()
        {
            coinText.text = myCoin.ToString();
            coinText.transform.DOScale(Vector3.one, 0.25f);
        }

        /// <summary>
        /// nowTurn counts from 0, so with gameTurn 8 the eighth answer (nowTurn 7) ends the game
        /// instead of starting another turn.
        /// </summary>
        public void HideAnswear(bool isCorrectChoose)
        {
            if (nowTurn == gameTurn - 1)
            {
                //ending
                StartCoroutine(EndingGame());
            }
            else
            {
                // Hides the choices of the turn just answered; this has to happen before nowTurn
                // is increased below.
                var myChildParent = listTurnAnswearParent[nowTurn].GetComponentsInChildren<DuaNguaAnswear>();
                foreach (var item in myChildParent)
                {
                    item.HideObj();
                }

                nowTurn++;

                // Runs with nowTurn already increased, so the spawned objects go under the next
                // turn's moving parent.
                StartCoroutine(InStandObjNextTurn(isCorrectChoose));
            }
        }

        /// <summary>
        /// Waits delayEnding, stops the play timer, records the game type and rounded seconds for
        /// tracking, then places the finish object at the second spawn point. The player reaching
        /// that object starts EndingAction.
        /// </summary>
        IEnumerator EndingGame()
        {
            yield return new WaitForSeconds(delayEnding);

            isCheckTime = false;

            TrackingDataController.Instance.typeGame = TYPE_GAME_LV5.LV5_DUA_NGUA.ToString();
            TrackingDataController.Instance.timePlay = Mathf.RoundToInt(timePlay);

            Instantiate(finishObjPrefab, ListInstanObjTranform[1].position, Quaternion.identity, listTurnMovingObjParent[nowTurn].transform);
        }

        public void CrarkFinishLine()
        {
            StartCoroutine(EndingAction());
        }

        /// <summary>
        /// Glides the player to local x 0, plays "bravo", kills the looping background tweens and
        /// footsteps, then pops in the leaderboard popup. It needs at least three playerStart
        /// entries, since indices 1 and 2 are used directly.
        /// </summary>
        IEnumerator EndingAction()
        {
            player.GetComponent<RectTransform>().DOLocalMoveX(0f, 2f);
            yield return new WaitForSeconds(2f);

            player.SetTrigerAnim("bravo");
            //stop bgm and player footstep
            for (int i = 0; i < bgloopSequence.mListAction.Count; i++)
            {
                bgloopSequence.mListAction[i].GetTween().Kill();
            }
            player.StopMyAudio();

            yield return new WaitForSeconds(delayEndingAnim);

            player.SetTrigerAnim("idle");
            popupEnding.SetActive(true);
            // A zero-length scale to zero followed by a one-second scale to one makes the popup
            // grow in from nothing.
            popupEnding.transform.DOScale(Vector3.zero, 0f);
            popupEnding.transform.DOScale(Vector3.one, 1f);

            //tesst memeber leaderboards
            playerStart[0].myRect.anchoredPosition = leaderboardRects[playerStart.Length - 1];
            // The player starts in the last slot; the two-step animation below then lifts it to
            // the top.
            playerStart[0].coinText.text = myCoin.ToString();

            // Each rival gets a running total taken down by 1 to 4 per rank, skipped when that
            // would reach 0 or less. With myCoin 10 and draws 3 then 2, the rivals show 7 and 5,
            // never more than the player.
            int fakeRankCoin = myCoin;
            //fake phan trang bang xep hang
            for (int i = 1; i < playerStart.Length; i++)
            {
                int randomRank = Random.Range(1, 5);
                if (fakeRankCoin - randomRank > 0)
                {
                    fakeRankCoin -= randomRank;
                }

                // Rival i starts in slot i-1, so the rivals fill the slots above the player in
                // descending coin order.
                playerStart[i].myRect.anchoredPosition = leaderboardRects[i - 1];
                playerStart[i].coinText.text = fakeRankCoin.ToString();
            }

            yield return new WaitForSeconds(1f);

            // With three entries the player goes from slot 2 to slot 1 while rival 2 drops to slot
            // 2. Then the player takes slot 0 and rival 1 drops to slot 1, which leaves the player
            // first.
            playerStart[0].myRect.DOAnchorPos(leaderboardRects[1], delayChangeLeaderboadRank);
            playerStart[2].myRect.DOAnchorPos(leaderboardRects[2], delayChangeLeaderboadRank);

            yield return new WaitForSeconds(delayChangeLeaderboadRank);
            playerStart[0].myRect.DOAnchorPos(leaderboardRects[0], delayChangeLeaderboadRank);
            playerStart[1].myRect.DOAnchorPos(leaderboardRects[1], delayChangeLeaderboadRank);

            yield return new WaitForSeconds(delayChangeLeaderboadRank);

            var effectCora = popupEnding.GetComponent<AudioSource>();
            if (effectCora != null)
            {
                effectCora.Play();
            }

            player.SetTrigerAnim("idle");
        }

        /// <summary>
        /// The spawn points are copied into a list before the delay, so points can be drawn from it
        /// and removed.
        /// </summary>
        IEnumerator InStandObjNextTurn(bool isCorrect)
        {
            var listListInstanObj = ListInstanObjTranform.OfType<Transform>().ToList();
            yield return new WaitForSeconds(timeDelayStartInstanObj);


            if (isCorrect)
            {
                // Coins are drawn without repeats until every spawn point is used, and then the
                // list is refilled. With 3 points and 4 coins, the first three coins use distinct
                // points and the fourth uses a fresh draw.
                for (int i = 0; i < objWillInstanTrue; i++)
                {
                    if (listListInstanObj.Count == 0)
                        listListInstanObj = ListInstanObjTranform.OfType<Transform>().ToList();

                    int randomListIndex = Random.Range(0, listListInstanObj.Count);

                    Instantiate(coinPrefab, listListInstanObj[randomListIndex].position, Quaternion.identity, listTurnMovingObjParent[nowTurn].transform);
                    listListInstanObj.RemoveAt(randomListIndex);

                    yield return new WaitForSeconds(delayBetweenObjCorrect);
                }
            }
            else
            {
                // Each obstacle wave starts from the full point list and places
                // objInstanWrongOneTime obstacles at distinct points. That count must not exceed
                // the number of spawn points.
                for (int i = 0; i < objWillInstanWrong; i++)
                {
                    listListInstanObj = ListInstanObjTranform.OfType<Transform>().ToList();
                    for (int j = 0; j < objInstanWrongOneTime; j++)
                    {
                        int randomListIndex = Random.Range(0, listListInstanObj.Count);

                        Instantiate(chuongNgaiVatPrefab, listListInstanObj[randomListIndex].position, Quaternion.identity, listTurnMovingObjParent[nowTurn].transform);
                        listListInstanObj.RemoveAt(randomListIndex);
                    }

                    yield return new WaitForSeconds(delayBetweenObjWrong);
                }
            }
        }

        /// <summary>
        /// StopAllCoroutines ends every coroutine on this manager, including any spawning or ending
        /// sequence still running, before the new lock starts. The player calls the answer variants
        /// before HideAnswear so the spawn coroutine it starts is not stopped.
        /// </summary>
        public void DelayInputStun()
        {
            StopAllCoroutines();
            StartCoroutine(DelayChaneLane(timeDelayStun));
        }
        public void DelayInputCorrect()
        {
            StopAllCoroutines();
            StartCoroutine(DelayChaneLane(timeDelayCorrect));
        }
        public void DelayInputWrong()
        {
            StopAllCoroutines();
            StartCoroutine(DelayChaneLane(timeDelayWrong));
        }

        /// <summary>
        /// Disables every lane button for the given seconds, then enables them again and sends the
        /// player back to "run".
        /// </summary>
        IEnumerator DelayChaneLane(float time)
        {
            for (int i = 0; i < changeLaneButtons.Length; i++)
            {
                changeLaneButtons[i].interactable = false;
            }

            yield return new WaitForSeconds(time);

            for (int i = 0; i < changeLaneButtons.Length; i++)
            {
                changeLaneButtons[i].interactable = true;
            }

            player.SetTrigerAnim("run");
        }
    }
}
