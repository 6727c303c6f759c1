/*
 * Runs a runner mini-game in turns: each turn lists contents to collect in order, and each
 * accepted answer adds coins and drops a collection box to reveal the matched picture, the turn's
 * last item leading to the next turn. LateUpdate times each turn and forces a time-out at
 * timeLimit, showing two countdown sliders near the end. NextTurn reports each outcome to
 * EduMiniGame, then loads the next turn with its pop-up or starts the ending, which boards the
 * player onto a boat and opens the leaderboard. nowTurn, numberOfContentTurn and
 * listAnswearCollected carry the shared state.
 */
using DG.Tweening;
using MiniGameFrameWork;
using Newtonsoft.Json;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RunnerGame
{
    public class RunnerGameManager : MonoBehaviour
    {
        #region PROPERTY
        /// <summary>
        /// One entry per turn, indexed by nowTurn; its length is the number of turns.
        /// </summary>
        public TurnInfo[] gameTurn;
        /// <summary>
        /// Contents still to collect in the current turn; set to the turn's content count in
        /// TurnLoad and counted down in GetAnswear.
        /// </summary>
        [SerializeField]
        int numberOfContentTurn;
        [SerializeField]
        private float timeCoinFly = 1;
        /// <summary>
        /// Vertical offset of the raised, hidden collection box above its saved anchored position.
        /// </summary>
        [SerializeField]
        private float hightBoxCollectionMove = 100;
        [SerializeField]
        private BackgroundManager bgManager;
        [SerializeField]
        private PlayerController player;
        [SerializeField]
        private EduMiniGame eduGameController;
        /// <summary>
        /// Coins added for each accepted answer.
        /// </summary>
        [SerializeField]
        int correctCoinGet;

        [Header("Time setup!")]
        [SerializeField] float timeLimit;
        /// <summary>
        /// Turn time after which the countdown sliders appear.
        /// </summary>
        [SerializeField] float startShowCountdownTime;
        /// <summary>
        /// Seconds the background must stay still before the guide hand is shown.
        /// </summary>
        [SerializeField] float timeShowGuilding;
        public Slider mLeftCountdown;      // Slider UI filled
        public Slider mRightCountdown;     // Slider UI filled
        float timerShowGuiding = 0f;
        float mTotalCountdownTime;
        public GameObject guildingHand;
        public GameObject popupContent;
        public GameObject popupScaleObj;
        public Image popupContentImage;
        [SerializeField]
        Text coinText;
        [SerializeField] float gameTimer;
        int myCoin = 0;
        int nowTurn = 0;
        const string coinName = "jalnenix coin(Clone)";

        /// <summary>
        /// Box position saved by TurnLoad before the box is raised; the drop animation returns to
        /// it.
        /// </summary>
        Vector2 originBoxCollectionPos;

        bool onPopup = false;
        bool onTutorial = false;
        bool isStarCounDownTimer = false;
        bool countdownTimeShowed = false;

        [Header("Audio effect")]
        public AudioSource footStepAudioSource, effectAudioSource;
        public AudioClip coin, correct, jump, oops, running, runinmud, runonwood, Stunsnail, vavaodoi, showGuilding, endGameBoatRun;


        [Header("Particle effect")]
        public ParticleSystem correctPartical;

        [SerializeField]
        private GameObject endingObj;
        [SerializeField]
        private GameObject endingLeaderboard;
        /// <summary>
        /// Per-turn count of collected contents, sized to the turn count in Awake and passed to the
        /// leaderboard.
        /// </summary>
        int[] listAnswearCollected;
        [Header("Ending setup")]
        [SerializeField]
        private float timeEndingMoveBack = 5;
        [SerializeField]
        private float timeDelayShowLeaderboard = 1;
        [SerializeField]
        private float endXPos;
        #endregion
        public GameObject boat;
        
        #region FUNCTION
        /// <summary>
        /// These lookups replace whatever was assigned in the inspector, so the components must
        /// exist in the hierarchy.
        /// </summary>
        private void Awake()
        {
            listAnswearCollected = new int[gameTurn.Length];
            bgManager = GetComponentInChildren<BackgroundManager>();
            player = GetComponentInChildren<PlayerController>();
            eduGameController = GetComponentInParent<EduMiniGame>();
        }

        private void Start()
        {
            coinText.text = myCoin.ToString();
            this.RegisterListener(EventID.OnPause, (param) => PauseSound());
            this.RegisterListener(EventID.OnUnPause, (param) => UnPauseSound());
            TurnLoad();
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

        /// <summary>
        /// Prepares nowTurn: restarts its timer, sets the remaining count, saves the box position
        /// and raises the box by hightBoxCollectionMove, and points the background at this turn's
        /// answer container. It must run before any answer of the turn is handled.
        /// </summary>
        public void TurnLoad()
        {
            isStarCounDownTimer = true;
            gameTimer = 0;
            numberOfContentTurn = gameTurn[nowTurn].listContent.Length;
            originBoxCollectionPos = gameTurn[nowTurn].boxCollectionRect.anchoredPosition;
            gameTurn[nowTurn].boxCollectionRect.anchoredPosition = new Vector2(originBoxCollectionPos.x, originBoxCollectionPos.y + hightBoxCollectionMove);
            bgManager.answearRect = gameTurn[nowTurn].answearContainerRect;
        }

        #region POP-UP

        /// <summary>
        /// Collected count is total minus remaining: 5 contents with 2 left records 3.
        /// </summary>
        public void GetTimeoutAnswearCollected()
        {
            listAnswearCollected[nowTurn] = gameTurn[nowTurn].listContent.Length - numberOfContentTurn;
        }
        public void ShowContentPopup(bool timeOut)
        {
            StartCoroutine(ShowPopUpCoroutine(timeOut));
           
        }

        /// <summary>
        /// Does nothing for turns without showPopup. Otherwise the player stops, the pop-up scales
        /// in over 1 second, its clip plays to the end, and it scales out over 1 second before
        /// movement resumes.
        /// </summary>
        IEnumerator ShowPopUpCoroutine(bool timeOut)
        {
            if (gameTurn[nowTurn].showPopup)
            {
                StopFoodStep();
                // Turns after the first wait player.timeDelayShowPopup seconds before the pop-up
                // appears.
                if(nowTurn != 0)
                {
                    yield return new WaitForSeconds(player.timeDelayShowPopup);
                }
                player.isMoving = false;
                PauseBG();
                if (timeOut)
                {
                    player.PlayAnim("turtle sad_time out");
                }
                else
                {
                    player.PlayAnim("turtle idle");
                }
                popupContent.SetActive(true);
                onPopup = true;
                popupScaleObj.transform.localScale = Vector3.zero;
                popupContentImage.sprite = gameTurn[nowTurn].popupSprite;
                popupScaleObj.transform.DOScale(Vector3.one, 1);
                yield return new WaitForSeconds(1);
                effectAudioSource.PlayOneShot(gameTurn[nowTurn].popupAudioClip);
                yield return new WaitForSeconds(gameTurn[nowTurn].popupAudioClip.length);
                popupScaleObj.transform.DOScale(Vector3.zero, 1);
                yield return new WaitForSeconds(1);
                popupContent.SetActive(false);
                onPopup = false;
                UnpauseBG();

                // On the first turn the background is stopped again and the guide hand shown; play
                // resumes on the next mouse click in Update.
                if (nowTurn == 0)
                {
                    onTutorial = true;
                    bgManager.cloudMove = false;
                    guildingHand.SetActive(true);
                    PlayAudio("showGuilding");
                }
                else
                {
                    player.PlayAnim("turtle run");
                }
            }
        }
        #endregion

        #region UPDATE CORRECT ANSWEAR
        public void CoinColectionUpdate(GameObject coin)
        {
            StartCoroutine(CoinUpdate(coin, coinText));
        }

        /// <summary>
        /// The coin flies to the counter while shrinking, then the counter pulses to 1.2 and back
        /// while the total rises by one.
        /// </summary>
        IEnumerator CoinUpdate(GameObject coin, Text coinText)
        {
            coin.transform.DOMove(coinText.transform.position, timeCoinFly);
            coin.transform.DOScale(Vector3.zero, timeCoinFly);
            yield return new WaitForSeconds(timeCoinFly);
            coinText.gameObject.transform.DOScale(new Vector2(1.2f, 1.2f), 0.25f);
            yield return new WaitForSeconds(0.25f);
            myCoin++;
            coinText.text = myCoin.ToString();
            coinText.gameObject.transform.DOScale(Vector2.one, 0.25f);

        }

        /// <summary>
        /// Same pulse as CoinUpdate, but adds correctCoinGet.
        /// </summary>
        IEnumerator CorrectAnswearCoinUpdate()
        {
            coinText.gameObject.transform.DOScale(new Vector2(1.2f, 1.2f), 0.25f);
            yield return new WaitForSeconds(0.25f);
            myCoin += correctCoinGet;
            coinText.text = myCoin.ToString();
            coinText.gameObject.transform.DOScale(Vector2.one, 0.25f);
        }

        #endregion

        #region BG LAYER
        public void PauseBG()
        {
            bgManager.cloudMove = false;
        }

        /// <summary>
        /// Besides restarting the background, this resets the idle timer that decides when the
        /// guide hand appears, so the hand does not show right after play resumes.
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
        #endregion
        /// <summary>
        /// Ignores answers once the turn is complete. correctIndex is the number already collected,
        /// so the search starts after them: with contents A, B, C and A taken, correctIndex is 1
        /// and an answer B matches index 1. The remaining count drops and the answer object is
        /// hidden for every accepted answer, whether or not a match is found.
        /// </summary>
        public void GetAnswear(AnswearInfo info)
        {
            if (numberOfContentTurn > 0)
            {
                StartCoroutine(CorrectAnswearCoinUpdate());
                int correctIndex = gameTurn[nowTurn].listContent.Length - numberOfContentTurn;
                // The decrement must come before BoxcollectionUpdate starts: its code up to the
                // first yield runs inside StartCoroutine, so it reads the updated count to tell
                // whether this was the last item.
                numberOfContentTurn--;
                if(numberOfContentTurn == 0)
                {
                    gameTimer = 0;
                }
                for (int i = correctIndex; i < gameTurn[nowTurn].listContent.Length; i++)
                {
                    if (info.content == gameTurn[nowTurn].listContent[i])
                    {
                        StartCoroutine(BoxcollectionUpdate(i));
                        break;
                    }
                }

                if (numberOfContentTurn == 0)
                {
                    listAnswearCollected[nowTurn] = gameTurn[nowTurn].listContent.Length;
                }

                info.gameObject.SetActive(false);

             }
        }


        /// <summary>
        /// nowTurn advances first, so the end check and TurnLoad see the new turn. A time-out makes
        /// the player jump and reports a wrong answer; otherwise a correct one is reported.
        /// </summary>
        public void NextTurn(bool timeOut)
        {
            timerShowGuiding = 0;
            nowTurn++;

            if (timeOut)
            {
                player.Jump();
                eduGameController.OnRecievePlayerAnswer(false, Vector3.zero, false);
            }
            else
            {
                eduGameController.OnRecievePlayerAnswer(true, Vector3.zero, false);
            }

            // Is last turn ?
            if (nowTurn == gameTurn.Length)
            {
                EndGame();
                return;
            }
            Debug.Log("next turn!");

            TurnLoad();
            ShowContentPopup(timeOut);
        }

        public void EndGame()
        {
            // Delay wait the answear end jump out of the screen
            bgManager.canSpawn = false;
            StartCoroutine(DelayEnding());
            Debug.Log("End game!");
        }

        /// <summary>
        /// After the 5-second wait, jumping is disabled and the ending object slides linearly to
        /// endXPos over timeEndingMoveBack seconds; then the background stops, the player jumps to
        /// the boat and footsteps pause.
        /// </summary>
        IEnumerator DelayEnding()
        {
            yield return new WaitForSeconds(5);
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
        /// Boat and ending scene slide to x 0 over 2 seconds with the background moving, the boat
        /// clip plays to its end, the boat leaves towards x 15, and only then is the leaderboard
        /// shown with the coin total and per-turn counts.
        /// </summary>
        IEnumerator DelayShowLeaderboard()
        {
            boat.transform.DOMoveX(0, 2).SetEase(Ease.Linear);
            endingObj.GetComponent<RectTransform>().DOLocalMoveX(0, 2).SetEase(Ease.Linear);
            bgManager.cloudMove = true;
            yield return new WaitForSeconds(2);
            effectAudioSource.PlayOneShot(endGameBoatRun);
            yield return new WaitForSeconds(endGameBoatRun.length);
            boat.transform.DOMoveX(15, timeDelayShowLeaderboard).SetEase(Ease.Linear);
            yield return new WaitForSeconds(timeDelayShowLeaderboard);
            endingLeaderboard.SetActive(true);
            endingLeaderboard.GetComponent<GameEnding>().ShowLeaderboard(myCoin, listAnswearCollected, this);           
            
        }

        IEnumerator BoxcollectionUpdate(int index)
        {
            effectAudioSource.PlayOneShot(correct);
            TurnInfo turn = gameTurn[nowTurn];
            // Uses the position saved by TurnLoad; at this point the box is raised above it.
            Vector2 originPos = originBoxCollectionPos;
            bool isLastItem = numberOfContentTurn == 0;
            // The box drops in, shows the collected sprite, then rises again; the next turn only
            // starts after the rise of the item that brought the turn's count to zero.
            turn.boxCollectionRect.DOAnchorPos(originPos, 0.5f);
            yield return new WaitForSeconds(0.5f);
            // index selects the clip, image and correct sprite of the matched content, so these
            // lists must line up with listContent.
            effectAudioSource.PlayOneShot(turn.listAudioContent[index]);
            turn.collectImage[index].transform.DOScale(new Vector2(1.2f, 1.2f), 0.25f);
            yield return new WaitForSeconds(0.25f);
            turn.collectImage[index].sprite = turn.correctSprites[index];
            turn.collectImage[index].transform.DOScale(Vector2.one, 0.25f); 
            if(correctPartical != null)
            {
                correctPartical.gameObject.transform.position = turn.collectImage[index].gameObject.transform.position;
                correctPartical.Play();
            }
            yield return new WaitForSeconds(0.5f);


            turn.boxCollectionRect.DOAnchorPos(new Vector2(originPos.x, originPos.y + hightBoxCollectionMove), 0.5f);
            yield return new WaitForSeconds(0.5f);
            if (isLastItem)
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
        /// Shows the hint only when it is hidden, the game is in play and no pop-up is open, so
        /// repeated calls from Update do nothing while it is visible.
        /// </summary>
        public void ShowGuilding()
        {
            if (!guildingHand.activeSelf && guildingHand != null && eduGameController.GetGameState() == GameState.State_GamePlay && !onPopup)
            {
                guildingHand.SetActive(true);
                PlayAudio("showGuilding");
            }
        }

        /// <summary>
        /// Maps a name to a clip; unrecognised names play nothing.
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

        public void PlayFoodStep(string name)
        {
            switch (name)
            {
                // Swaps the footstep source's clip for the running sound and starts it.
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

        /// <summary>
        /// The idle timer grows only while the background is stopped; past timeShowGuilding each
        /// frame calls ShowGuilding, which acts once.
        /// </summary>
        private void Update()
        {
            if (!bgManager.cloudMove)
            {
                timerShowGuiding += Time.deltaTime;
                if(timerShowGuiding > timeShowGuilding)
                {
                    ShowGuilding();
                }
            }
            
            // During the first-turn tutorial any click ends it and resumes play.
            if (onTutorial && Input.GetMouseButtonDown(0))
            {
                onTutorial = false;
                UnpauseBG();
            }
            if(Input.GetKeyDown(KeyCode.E))
            {
                EndGame();
            }
        }

        /// <summary>
        /// Stores how many contents were collected before the timer ran out, then moves on as a
        /// timed-out turn.
        /// </summary>
        public void GameTimeOut()
        {
            countdownTimeShowed = false;
            mLeftCountdown.gameObject.SetActive(false);
            mRightCountdown.gameObject.SetActive(false);
            gameTimer = 0;
            GetTimeoutAnswearCollected();
            NextTurn(true);
        }

        /// <summary>
        /// The timer advances only in the gameplay state and stops at timeLimit. From
        /// startShowCountdownTime the sliders are set up once for the remaining span, e.g.
        /// timeLimit 30 and start 20 give 10-second sliders, and are drained every frame after
        /// that.
        /// </summary>
        private void LateUpdate()
        {
            if (isStarCounDownTimer && timeLimit > 0)
            {
                if (gameTimer < timeLimit && eduGameController.GetGameState() == GameState.State_GamePlay)
                {
                    gameTimer += Time.deltaTime;
                }
                // GameTimeOut resets gameTimer to 0, so this fires once per turn unless the limit
                // is reached again.
                if (gameTimer >= timeLimit && eduGameController.GetGameState() == GameState.State_GamePlay)
                {
                    GameTimeOut();
                }

                if (gameTimer >= startShowCountdownTime && eduGameController.GetGameState() == GameState.State_GamePlay)
                {
                    if (!countdownTimeShowed)
                    {
                        mTotalCountdownTime = (timeLimit - startShowCountdownTime);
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
        /// Lowers the left slider by the frame time, clamps it to 0 through the total, and copies
        /// the value to the right slider so both show the same amount.
        /// </summary>
        void UpdateCountdownSlider()
        {
            float currentUIValue = mLeftCountdown.value;
            float targetValue = currentUIValue - Time.deltaTime;
            targetValue = Mathf.Clamp(targetValue, 0f, mTotalCountdownTime);

            mLeftCountdown.value = targetValue;
            mRightCountdown.value = targetValue;
        }
        #endregion


    }
}
