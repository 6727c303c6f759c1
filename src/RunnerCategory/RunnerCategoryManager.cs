/*
 * Runs one round of a runner mini-game. Start draws turnConten distinct entries from
 * allContentData, builds one hidden answer object per entry, fills the collection-box and intro
 * images, and calls TurnLoad to arm the round timer. Update releases an inactive answer at
 * answearSpawnPos every timeBettwenPooling seconds while spawning is allowed, and raises a
 * tap-to-resume guide hand when the background stays still too long. The last collected answer
 * ends the round via NextTurn(false), the time limit via NextTurn(true); both report to
 * EduMiniGame and start the ending, whose leaderboard gets the coins and collection flags.
 */
using UnityEngine;
using UnityEngine.UI;
using MiniGameFrameWork;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace RunnerCategory
{
    public class RunnerCategoryManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds a collected coin spends flying to and shrinking toward the coin text; the count
        /// rises 0.25 s after that.
        /// </summary>
        [SerializeField] private float timeCoinFly = 1;
        [SerializeField] private float timeShowBoxCollection = 1;
        /// <summary>
        /// Vertical offset that hides the collection box: TurnLoad raises it by this amount, and
        /// BoxcollectionUpdate slides it back to its origin and up again.
        /// </summary>
        [SerializeField] private float hightBoxCollectionMove = 100;

        /// <summary>
        /// turnConten is both the draw count and an index bound: RandomContent needs at least one
        /// entry and no more than allContentData, collectImage, listImgContenIntro or
        /// listTextContenIntro hold.
        /// </summary>
        [Header("number of content will have on the game")]
        public int turnConten;

        public ContentInfo[] allContentData;
        // other componment
        [SerializeField] private BackgroundManager bgManager;
        [SerializeField] private PlayerController player;
        [SerializeField] private EduMiniGame eduGameController;
        /// <summary>
        /// Coins added per collected answer, 0.25 s after the coin text starts to grow.
        /// </summary>
        [SerializeField] private int correctCoinGet;
        // other field
        [Header("Time setup!")]
        [SerializeField] private float timeLimit;
        /// <summary>
        /// Countdown sliders appear once gameTimer reaches this; with timeLimit 60 and this 45,
        /// they span the last 15 seconds. A timeLimit of zero or less turns the whole timer off.
        /// </summary>
        [SerializeField] private float startShowCountdownTime;
        [SerializeField] private float timeShowGuilding;
        [SerializeField] private float gameTimer;
        /// <summary>
        /// Grows only while clouds are stopped; UnpauseBG and NextTurn reset it.
        /// </summary>
        private float timerShowGuiding;
        public float timeBettwenPooling;
        /// <summary>
        /// Reset only when SpwamAnswear actually activates an answer, so with none inactive the
        /// spawn is retried every frame.
        /// </summary>
        private float spawnTimer = 0;
        public Transform answearSpawnPos;

        // countdown
        public Slider mLeftCountdown;
        public Slider mRightCountdown;
        float mTotalCountdownTime;

        // guilding
        public GameObject guildingHand;


        // status
        private int myCoin;
        private const string coinName = "jalnenix coin(Clone)";
        private Vector2 originBoxCollectionPos;
        [SerializeField] private RectTransform boxCollectionRect;
        private List<string> listContentWillSpwan = new List<string>(0);
        /// <summary>
        /// One flag per listContent index, set when that slot is filled; handed to GameEnding for
        /// the leaderboard.
        /// </summary>
        private List<bool> checkCollectionbox = new List<bool>();
        private bool onPopup;
        private bool onTutorial;
        private bool isStarCounDownTimer;
        /// <summary>
        /// Makes the slider setup in LateUpdate run once until GameTimeOut clears it.
        /// </summary>
        private bool countdownTimeShowed;

        //coin text UI
        [SerializeField] private Text coinText;

        //audio effect
        [Header("Audio effect")]
        public AudioSource footStepAudioSource;
        public AudioSource effectAudioSource;
        public AudioClip coin, correct, jump, oops, running, runinmud, runonwood, Stunsnail, vavaodoi,showGuilding,endGameBoatRun;
        //paticle
        [Header("Particle effect")]
        public ParticleSystem correctPartical;
        //ending
        [SerializeField] private GameObject endingObj;
        [SerializeField] private GameObject endingLeaderboard;
        [Header("Ending setup")]
        [SerializeField] private float timeEndingMoveBack;
        [SerializeField] private float timeDelayShowLeaderboard;
        [SerializeField] private float endXPos;

        [Header("SerializeField for Dev check - done change!")]
        [SerializeField] string[] listContent;
        [SerializeField] AudioClip[] listAudioContent;
        [SerializeField] Image[] collectImage;
        [SerializeField] Sprite[] correctSprites;
        [SerializeField] GameObject answearPrefab;
        [SerializeField] Transform answearContainer;
        [SerializeField] List<AnswearInfo> listAswear;
        /// <summary>
        /// Answers still to collect; GetAnswear counts it down and treats reaching zero as the last
        /// card.
        /// </summary>
        int numberOfContentTurn;

        public GameObject boat;
        public Image[] listImgContenIntro;
        public Text[] listTextContenIntro;
        public GameObject coinBox;
        public GameObject poolerObj;

        // component
        private void Awake()
        {
            // BackgroundManager and PlayerController must sit below this object and EduMiniGame
            // above it, or later calls on them fail.
            bgManager = GetComponentInChildren<BackgroundManager>();
            player = GetComponentInChildren<PlayerController>();
            eduGameController = GetComponentInParent<EduMiniGame>();

        }

        // Start is called before the first frame update
        private void Start()
        {
            coinText.text = myCoin.ToString();
            RandomContent();
            // The pause events only touch the two audio sources here.
            this.RegisterListener(EventID.OnPause, (sender) =>
            {
                PauseSound();
            });
            this.RegisterListener(EventID.OnUnPause, (sender) =>
            {
                UnPauseSound();

            });
            // On iPad the coin box width is set to 200 while its height is kept.
            if (Define.IsIpad())
            {
                RectTransform rectCollection = coinBox.GetComponent<RectTransform>();
                rectCollection.sizeDelta = new Vector2(200, rectCollection.sizeDelta.y);
            }
        }
        // logic random
        public void RandomContent()
        {
            // The three arrays are rebuilt at turnConten length, so slot i of each refers to the
            // same drawn entry.
            listContent = new string[turnConten];
            listAudioContent = new AudioClip[turnConten];
            correctSprites = new Sprite[turnConten];
            List<Image> img = new List<Image>();
            // GetComponentsInChildren includes the box's own Image, if any, as the first element;
            // removing it leaves only the slot images.
            img = boxCollectionRect.GetComponentsInChildren<Image>().ToList();
            if (img[0].gameObject == boxCollectionRect.gameObject)
            {
                img.RemoveAt(0);
            }
            collectImage = img.ToArray();

            // Drawing from a copy and removing each pick gives distinct entries: with 5 entries
            // and turnConten 3, the pool shrinks 5, 4, 3 across the draws.
            List<ContentInfo> tempContentPoolInfo = allContentData.ToList();
            for (int i = 0; i < turnConten; i++)
            {
                int randomIndex = Random.Range(0, tempContentPoolInfo.Count);
                listContent[i] = tempContentPoolInfo[randomIndex].content;
                listAudioContent[i] = tempContentPoolInfo[randomIndex].audioContent;
                correctSprites[i] = tempContentPoolInfo[randomIndex].contentSprites;
                tempContentPoolInfo.RemoveAt(randomIndex);
            }
            // Joins the drawn contents with commas, e.g. cat, dog, fish, as the first turn content
            // for EduMiniGame.
            var tempstr = listContent[0];
            for (int i = 1; i < listContent.Length; i++)
            {
                tempstr += ", " + listContent[i];
            }
            eduGameController.mListTurnContents[0] = tempstr;
            for (int i = 0; i < correctSprites.Length; i++)
            {
                collectImage[i].sprite = correctSprites[i];
                collectImage[i].SetNativeSize();
                // Answer objects are created inactive under answearContainer; SpwamAnswear later
                // picks them by their inactive state.
                GameObject tempObj = Instantiate(answearPrefab, Vector3.zero, Quaternion.identity, answearContainer);
                tempObj.SetActive(false);
                AnswearInfo tempInfo = tempObj.GetComponent<AnswearInfo>();
                tempInfo.content = listContent[i];
                tempInfo.contentImg.GetComponent<Image>().sprite = correctSprites[i];
                tempInfo.contentImg.GetComponent<Image>().SetNativeSize();
                tempInfo.bgManager = bgManager;
                listAswear.Add(tempInfo);
                listContentWillSpwan.Add(tempInfo.content);

                listImgContenIntro[i].sprite = correctSprites[i];
                listImgContenIntro[i].SetNativeSize();
                listTextContenIntro[i].text = listContent[i];
            }
            TurnLoad();
        }
        // logic
        private void SpwamAnswear()
        {
            // Picks the first inactive entry in list order. Collected answers are removed from
            // listAswear, so only uncollected ones can be respawned; if all are on screen nothing
            // happens and spawnTimer keeps its value.
            int index = 0;
            bool isHaveInGamyeAnswez = false;
            for (int i = 0; i < listAswear.Count; i++)
            {
                if (!listAswear[i].gameObject.active)
                {
                    isHaveInGamyeAnswez = true;
                    index = i;
                    break;
                }
            }
            if (!isHaveInGamyeAnswez)
            {
                return;
            }
            spawnTimer = 0;
            listAswear[index].gameObject.transform.position = answearSpawnPos.position;
            listAswear[index].gameObject.SetActive(true);
        }
        public void PauseSound()
        {
            effectAudioSource.Pause();
            footStepAudioSource.Pause();
        }
        public void UnPauseSound()
        {
            effectAudioSource.UnPause();
            footStepAudioSource.UnPause();
        }
        public void TurnLoad() //logic
        {
            // Resets one false flag per content and the countdown, then records the box's origin
            // before raising it, since BoxcollectionUpdate returns the box to that recorded
            // origin.
            checkCollectionbox.Clear();
            for (int i = 0; i < listContent.Length; i++)
            {
                checkCollectionbox.Add(false);
            }
            isStarCounDownTimer = true;
            gameTimer = 0;
            numberOfContentTurn = listContent.Length;
            originBoxCollectionPos = boxCollectionRect.anchoredPosition;
            boxCollectionRect.anchoredPosition = new Vector2(originBoxCollectionPos.x, originBoxCollectionPos.y + hightBoxCollectionMove);
        }
        public void CoinColectionUpdate(GameObject coin)
        {
            StartCoroutine(CoinUpdate(coin, coinText));
        }
        /// <summary>
        /// The coin object is only tweened, not destroyed; with timeCoinFly 1 the number changes
        /// 1.25 s after the call.
        /// </summary>
        IEnumerator CoinUpdate(GameObject coin, Text coinText)
        {
            coin.transform.DOMove(coinText.transform.position, timeCoinFly);
            coin.transform.DOScale(Vector3.zero, timeCoinFly);
            yield return new WaitForSeconds(timeCoinFly);
            coinText.gameObject.transform.DOScale(new Vector2(1.2f, 1.2f), 0.25f);
            yield return new WaitForSeconds(0.25f);
            myCoin += 1;
            coinText.text = myCoin.ToString();
            coinText.gameObject.transform.DOScale(Vector2.one, 0.25f);
        }
        IEnumerator CorrectAnswearCoinUpdate()
        {
            coinText.gameObject.transform.DOScale(new Vector2(1.2f, 1.2f), 0.25f);
            yield return new WaitForSeconds(0.25f);
            myCoin += correctCoinGet;
            coinText.text = myCoin.ToString();
            coinText.gameObject.transform.DOScale(Vector2.one, 0.25f);
        }
        public void PauseBG()
        {
            bgManager.cloudMove = false;
        }
        /// <summary>
        /// Resumes clouds and player, restarts the guide timer, and hides the guide hand if shown.
        /// </summary>
        public void UnpauseBG()
        {
            bgManager.cloudMove = true;
            timerShowGuiding = 0;
            player.isMoving = true;
            if (guildingHand.activeSelf && guildingHand != null)
            {
                guildingHand.SetActive(false);
            }
        }
        /// <summary>
        /// Ignored once all answers are collected. Each accepted answer awards correctCoinGet,
        /// fills one box slot and is hidden and removed from spawning.
        /// </summary>
        public void GetAnswear(AnswearInfo info)
        {
            if (numberOfContentTurn > 0)
            {
                StartCoroutine(CorrectAnswearCoinUpdate());
                numberOfContentTurn--;
                // On the last answer spawning stops, the round timer restarts, and colliders of
                // pooled ground objects whose myObj is canTouch are disabled, on both the
                // controller and myObj.
                if (numberOfContentTurn == 0)
                {
                    bgManager.canSpawn = false;
                    gameTimer = 0;
                    Collider2D[] tempColliders = poolerObj.GetComponentsInChildren<Collider2D>();
                    foreach (Collider2D col in tempColliders)
                    {
                        if (col.gameObject.GetComponent<GroundObjControler>() != null)
                        {
                            if (col.gameObject.GetComponent<GroundObjControler>().myObj != null)
                            {
                                if (col.gameObject.GetComponent<GroundObjControler>().myObj.groundType == ObjectType.canTouch)
                                {
                                    col.enabled = false;
                                    col.gameObject.GetComponent<GroundObjControler>().myObj.gameObject.GetComponent<Collider2D>().enabled = false;
                                }
                            }
                        }

                    }
                }
                for (int i = 0; i < listContent.Length; i++)
                {
                    // Fills the first unfilled slot with matching content, so repeated content
                    // strings fill successive slots.
                    if (info.content == listContent[i] && !checkCollectionbox[i])
                    {
                        checkCollectionbox[i] = true;
                        StartCoroutine(BoxcollectionUpdate(i));
                        break;
                    }
                }
                // Removing the matching entry keeps it out of SpwamAnswear's search for the rest
                // of the round.
                for (int i = 0; i < listAswear.Count; i++)
                {
                    if (info.content == listAswear[i].content)
                    {
                        listAswear.RemoveAt(i);
                        break;
                    }
                }
                info.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// A time-out makes the player jump and reports a wrong answer; completion reports a right
        /// one. Either way the ending starts.
        /// </summary>
        public void NextTurn(bool timeOut)
        {
            timerShowGuiding = 0;
            if (timeOut)
            {
                player.Jump();
                eduGameController.OnRecievePlayerAnswer(false, Vector3.zero, false);
            }
            else
            {
                eduGameController.OnRecievePlayerAnswer(true, Vector3.zero, false);
            }
            EndGame();
        }
        public void EndGame()
        {
            StartCoroutine(DelayEnding());
            Debug.Log("End game!");
        }
        /// <summary>
        /// After 5 s the player can no longer jump and the ending object slides to endXPos over
        /// timeEndingMoveBack; then clouds stop, the player heads to the boat and footsteps pause.
        /// </summary>
        IEnumerator DelayEnding()
        {
            yield return new WaitForSeconds(5f);
            player.CantJump();
            endingObj.SetActive(true);
            endingObj.GetComponent<RectTransform>().DOLocalMoveX(endXPos, timeEndingMoveBack).SetEase(Ease.Linear);
            yield return new WaitForSeconds(timeEndingMoveBack);
            bgManager.cloudMove = false;
            player.JumToTheBoad();
            footStepAudioSource.Pause();
        }
        public void ShowLeaderboard()
        {
            StartCoroutine(DelayShowLeaderboard());

        }
        /// <summary>
        /// Total delay before the leaderboard is 2 s plus the endGameBoatRun clip length plus
        /// timeDelayShowLeaderboard, e.g. 2 + 3 + 1.5 = 6.5 s.
        /// </summary>
        IEnumerator DelayShowLeaderboard()
        {
            boat.transform.DOMoveX(0f, 2f).SetEase(Ease.Linear);
            endingObj.GetComponent<RectTransform>().DOLocalMoveX(0, 2).SetEase(Ease.Linear);
            bgManager.cloudMove = true;
            yield return new WaitForSeconds(2f);
            effectAudioSource.PlayOneShot(endGameBoatRun);
            yield return new WaitForSeconds(endGameBoatRun.length);
            boat.transform.DOMoveX(15f, timeDelayShowLeaderboard).SetEase(Ease.Linear);
            yield return new WaitForSeconds(timeDelayShowLeaderboard);
            endingLeaderboard.SetActive(true);
            endingLeaderboard.GetComponent<GameEnding>().ShowLeaderboard(myCoin, this, correctSprites, listContent, checkCollectionbox);
        }
        /// <summary>
        /// isLastCard is read at the start, after GetAnswear has already decremented the count.
        /// Timeline: box drops in 0.5 s, slot pops 0.25 s, stays timeShowBoxCollection, rises 0.5
        /// s; with timeShowBoxCollection 1, NextTurn(false) follows 2.25 s after the call.
        /// </summary>
        IEnumerator BoxcollectionUpdate(int index)
        {
            Vector2 oldScale = collectImage[index].transform.localScale;
            bool isLastCard = numberOfContentTurn == 0;
            effectAudioSource.PlayOneShot(correct);
            boxCollectionRect.DOAnchorPos(originBoxCollectionPos, 0.5f);
            yield return new WaitForSeconds(0.5f);
            effectAudioSource.PlayOneShot(listAudioContent[index]);
            collectImage[index].transform.DOScale(new Vector2(1.2f, 1.2f), 0.25f);
            yield return new WaitForSeconds(0.25f);
            // Setting white clears any tint on the slot image.
            collectImage[index].sprite = correctSprites[index];
            collectImage[index].color = Color.white;
            collectImage[index].transform.DOScale(oldScale, 0.25f);
            if (correctPartical != null)
            {
                correctPartical.gameObject.transform.position = collectImage[index].gameObject.transform.position;
                correctPartical.Play();
            }
            yield return new WaitForSeconds(timeShowBoxCollection);
            boxCollectionRect.DOAnchorPos(new Vector2(originBoxCollectionPos.x, originBoxCollectionPos.y + hightBoxCollectionMove), 0.5f);
            yield return new WaitForSeconds(0.5f);
            if (isLastCard)
            {
                NextTurn(false);
            }
        }
        public void StartSpawnObj()
        {
            bgManager.canSpawn = true;
        }
        public void StopSpawnObj()
        {
            bgManager.canSpawn = false;
        }
        /// <summary>
        /// Runs only when the hand is hidden, gameplay is active and onPopup is false, so repeated
        /// calls from Update do nothing once the hand shows. It freezes spawning, player and clouds
        /// until a tap.
        /// </summary>
        public void ShowGuilding()
        {
            if (!guildingHand.activeSelf && guildingHand != null && eduGameController.GetGameState() == GameState.State_GamePlay && !onPopup)
            {
                StopFoodStep();
                bgManager.canSpawn = false;
                player.isMoving = false;
                bgManager.cloudMove = false;
                player.PlayAnim("turtle idle");
                onTutorial = true;
                guildingHand.SetActive(true);
                PlayAudio("showGuilding");
            }
        }
        /// <summary>
        /// Names without a case, including correct and running, play nothing.
        /// </summary>
        public void PlayAudio(string name)
        {
            switch (name)
            {
                case "coin":
                    effectAudioSource.PlayOneShot(coin);
                    break;
                case "jump":
                    effectAudioSource.PlayOneShot(jump);
                    break;
                case "oops":
                    effectAudioSource.PlayOneShot(oops);
                    break;
                case "Stunsnail":
                    effectAudioSource.PlayOneShot(Stunsnail);
                    break;
                case "vavaodoi":
                    effectAudioSource.PlayOneShot(vavaodoi);
                    break;
                case "showGuilding":
                    effectAudioSource.PlayOneShot(showGuilding);
                    break;
            }
        }
        /// <summary>
        /// running replaces the source clip and plays it; the other two stop the source and play
        /// their sound with PlayOneShot.
        /// </summary>
        public void PlayFoodStep(string name)
        {

            switch (name)
            {
                case "running":
                    footStepAudioSource.Stop();
                    footStepAudioSource.clip = running;
                    footStepAudioSource.Play();
                    break;
                case "runinmud":
                    footStepAudioSource.Stop();
                    footStepAudioSource.clip = runonwood;
                    footStepAudioSource.PlayOneShot(runinmud);
                    break;
                case "runonwood":
                    footStepAudioSource.Stop();
                    footStepAudioSource.clip = runonwood;
                    footStepAudioSource.PlayOneShot(runonwood);
                    break;
            }
        }
        public void StopFoodStep()
        {
            footStepAudioSource.Stop();
        }

        // Update is called once per frame
        private void Update()
        {
            // The guide timer only runs while clouds are stopped, so regular play never triggers
            // the guide.
            if (!bgManager.cloudMove)
            {
                timerShowGuiding += Time.deltaTime;
                if (timerShowGuiding > timeShowGuilding)
                {
                    ShowGuilding();
                }
            }
            if (onTutorial)
            {
                // During the tutorial a tap resumes spawning, movement and clouds and makes the
                // player jump.
                if (Input.GetMouseButtonDown(0))
                {
                    onTutorial = false;
                    player.isMoving = true;
                    bgManager.canSpawn = true;
                    player.Jump();
                    UnpauseBG();
                }

            }

            // spawn timer
            if (spawnTimer < timeBettwenPooling)
            {
                // spawnTimer advances only while spawning is allowed; once it reaches
                // timeBettwenPooling, each frame tries to spawn until one succeeds.
                if (bgManager.canSpawn)
                    spawnTimer += Time.deltaTime;
            }
            else
            {
                if (bgManager.canSpawn)
                    SpwamAnswear();
            }
        }
        /// <summary>
        /// Hides the sliders and clears countdownTimeShowed so a later countdown sets them up
        /// again.
        /// </summary>
        public void GameTimeOut()
        {
            countdownTimeShowed = false;
            mLeftCountdown.gameObject.SetActive(false);
            mRightCountdown.gameObject.SetActive(false);
            gameTimer = 0;
            NextTurn(true);
        }
        /// <summary>
        /// The timer advances, times out and drives the sliders only while the game is in play
        /// state and TurnLoad has set isStarCounDownTimer.
        /// </summary>
        private void LateUpdate()
        {
            if (isStarCounDownTimer && timeLimit > 0)
            {
                if (gameTimer < timeLimit && eduGameController.GetGameState() == GameState.State_GamePlay)
                {
                    gameTimer += Time.deltaTime;
                }
                if (gameTimer >= timeLimit && eduGameController.GetGameState() == GameState.State_GamePlay)
                {
                    GameTimeOut();
                }
                if (gameTimer >= startShowCountdownTime && eduGameController.GetGameState() == GameState.State_GamePlay)
                {
                    if (!countdownTimeShowed)
                    {
                        // Slider range is the remaining time, e.g. 60 - 45 = 15.
                        mTotalCountdownTime = timeLimit - startShowCountdownTime;
                        countdownTimeShowed = true;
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
        }
        /// <summary>
        /// The left slider holds the countdown: its value drops by the frame time, clamped to
        /// 0..mTotalCountdownTime, and the right slider mirrors it.
        /// </summary>
        void UpdateCountdownSlider()
        {
            float currentCountdownValue = mLeftCountdown.value;
            currentCountdownValue -= Time.deltaTime;
            currentCountdownValue = Mathf.Clamp(currentCountdownValue, 0, mTotalCountdownTime);
            mLeftCountdown.value = currentCountdownValue;
            mRightCountdown.value = currentCountdownValue;
        }
        /// <summary>
        /// One pickable item: its label, the clip played when collected, and its sprite for the
        /// box, intro and answer object.
        /// </summary>
        [System.Serializable]
        public class ContentInfo
        {
            public string content;
            public AudioClip audioContent;
            public Sprite contentSprites;
        }
    }
}
