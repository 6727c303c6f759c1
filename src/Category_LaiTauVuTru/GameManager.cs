/*
 * Runs one round-based mini-game from intro to ending. Awake draws dapAnCount distinct entries
 * from dapAnContainer into listDapAn. The Start coroutine GenerateItem then plays the intro and
 * spawns obstacles, coins and answer items in a loop, one round per drawn entry. Collision
 * callbacks, called from Mono, update coinCount, point and collectedAnswer and set answerCorrect,
 * which GenerateItem reads to end a round early. After the last round, BossAttack, DelayAttackBoss
 * and AttackBossButton_ run the boss fight on bloodSlider. A win hands off to OnEndingGame, which
 * shows the collected answers and a ranking built from point and coinCount.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace Category_LaiTauVuTru
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Folder under a Resources directory; LoadResources reads its image and voice subfolders.
        /// </summary>
        [Header("LOAD RESOURCES")]
        [SerializeField]
        private string resourcesPath;

        /// <summary>
        /// Number of rounds and of entries drawn from dapAnContainer. It is also the number of
        /// beginResultGroup children that Awake fills and the point total that selects the top
        /// ranking layout.
        /// </summary>
        [SerializeField]
        private int dapAnCount = 4;

        /// <summary>
        /// Pool of answer entries, each with a sprite, a name and a voice clip. It must hold at
        /// least dapAnCount entries, or the draw in Awake never finishes.
        /// </summary>
        [SerializeField]
        private List<DapAn> dapAnContainer;

        /// <summary>
        /// Seconds waited after each satelite, coin group and stone spawn.
        /// </summary>
        [SerializeField]
        private float delayPerObstacleInstantiate = 3.5f;

        /// <summary>
        /// Seconds each answer item stays the current spawn. A pickup in this window sets
        /// answerCorrect, and GenerateItem then ends the round.
        /// </summary>
        [SerializeField]
        [Min(5f)]
        private float delayDapAnInstantiate = 5.0f;

        [SerializeField]
        private Text coinCountText;

        [SerializeField]
        private Text countDownText;

        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioSource backgroundMusicAudioSource;

        [SerializeField]
        private AudioClip coinSound;

        [SerializeField]
        private AudioClip damagedSound;

        [SerializeField]
        private AudioClip stunSound;

        [SerializeField]
        private AudioClip correctSound;

        [SerializeField]
        private AudioClip changeLaneSound;

        [SerializeField]
        private AudioClip questionSound;

        [SerializeField]
        private AudioClip countDownSound;

        [SerializeField]
        private AudioClip bossMusic;

        [SerializeField]
        private AudioClip laserVoice;

        [SerializeField]
        private AudioClip bossAppearVoice;

        [SerializeField]
        private AudioClip victorySound;

        [SerializeField]
        private AudioClip youWinSound;

        [SerializeField]
        private Transform rightUpCornerPoint;

        [SerializeField]
        private Background background;

        [SerializeField]
        private GameObject resultBox;

        /// <summary>
        /// Anchored Y the result box slides to while a collected answer flies into it.
        /// </summary>
        [SerializeField]
        private float resultBoxMoveTargetY;

        [SerializeField]
        private GameObject itemContainer;

        [SerializeField]
        private GameObject coinGroup;

        [SerializeField]
        private GameObject satelite;

        [SerializeField]
        private GameObject stone;

        [SerializeField]
        private GameObject dapAn;

        [SerializeField]
        private GameObject plus10CoinText;

        [SerializeField]
        private GameObject leftInstantiatePoint;

        [SerializeField]
        private GameObject rightInstantiatePoint;

        [SerializeField]
        private GameObject buttonGroup;

        [SerializeField]
        private GameObject sendAnswerCorrect;

        [SerializeField]
        private GameObject bongQua;

        [SerializeField]
        private GameObject nintendoSwitch;

        [SerializeField]
        private GameObject gameContainer;

        [SerializeField]
        private GameObject momo;

        [SerializeField]
        private GameObject universeEffect;

        [SerializeField]
        private GameObject beginResultGroup;

        [SerializeField]
        private GameObject beginMomo;

        [SerializeField]
        private GameObject moveOnBegin;

        [SerializeField]
        private GameObject nintendoBackground;

        [SerializeField]
        private GameObject guildingHand;

        [SerializeField]
        private GameObject guildingGreyBackground;

        [SerializeField]
        private GameObject momoRanking;

        [SerializeField]
        private GameObject momo2Ranking;

        [SerializeField]
        private GameObject mimiRanking;

        [SerializeField]
        private GameObject outtroGroup;

        [SerializeField]
        private GameObject outtroMomo;

        [SerializeField]
        private GameObject boss;

        [SerializeField]
        private GameObject bossTimeGroup;

        [SerializeField]
        private GameObject redBackground;

        [SerializeField]
        private GameObject bossText;

        [SerializeField]
        private GameObject attackButton;

        [SerializeField]
        private GameObject outtroDapAnGroup;

        [SerializeField]
        private GameObject guildingBossAttack;

        [SerializeField]
        private GameObject youWinText;

        [SerializeField]
        private GameObject bloodContainer;

        /// <summary>
        /// Anchored Y the health bar container slides to when the boss fight starts.
        /// </summary>
        [SerializeField]
        private float bloodContainerTargetY = 344f;

        /// <summary>
        /// Seconds left before DelayAttackBoss fires an attack on its own; every attack resets it
        /// to 10.
        /// </summary>
        private int attackBossCountdown = 10;

        /// <summary>
        /// Scale a collected answer item tweens to as it settles into its result box slot.
        /// </summary>
        [SerializeField]
        private float dapAnScaleTarget;

        [SerializeField]
        private ParticleSystem starEffect;

        [SerializeField]
        private Slider bloodSlider;

        /// <summary>
        /// Shown coin total: +1 per coin and +10 per collected answer.
        /// </summary>
        private int coinCount;
        /// <summary>
        /// Number of answers collected; OnEndingGame compares it with dapAnCount to pick the
        /// ranking layout.
        /// </summary>
        private int point;
        /// <summary>
        /// Index into listDapAn for the round GenerateItem is spawning.
        /// </summary>
        private int currentRound;
        /// <summary>
        /// False only until the first loop pass, which runs the guidance step.
        /// </summary>
        private bool passGuilding;
        /// <summary>
        /// Set by an answer pickup and cleared by GenerateItem, which then stops spawning answers
        /// for the current round.
        /// </summary>
        private bool answerCorrect;

        /// <summary>
        /// Indices into dapAnContainer drawn in Awake, one per round, in play order.
        /// </summary>
        private List<int> listDapAn = new List<int>();
        /// <summary>
        /// dapAnContainer indices of collected answers, in pickup order.
        /// </summary>
        private List<int> collectedAnswer = new List<int>();

        #region initialization   



        /// <summary>
        /// Draws dapAnCount distinct random indices by retrying until an unused one comes up. It
        /// fills intro slot i of beginResultGroup with that entry's sprite and name.
        /// beginResultGroup needs at least dapAnCount children.
        /// </summary>
        private void Awake()
        {
            for (int i = 0; i < dapAnCount; i++)
            {
                int rand;
                do
                {
                    rand = UnityEngine.Random.Range(0, dapAnContainer.Count);
                }
                while (listDapAn.Contains(rand));
                listDapAn.Add(rand);

                var image = beginResultGroup.transform.GetChild(i).GetComponent<Image>();
                image.sprite = dapAnContainer[rand].sprite;
                image.SetNativeSize();
                image.GetComponentInChildren<Text>().text = dapAnContainer[rand].name;
            }
        }

        /// <summary>
        /// Rebuilds dapAnContainer from the sprites and clips under resourcesPath, pairing the i-th
        /// sprite with the i-th clip by load order. The voice folder needs at least as many clips
        /// as there are sprites, or the list indexer throws.
        /// </summary>
        public void LoadResources()
        {
            dapAnContainer.Clear();
            List<Sprite> spriteLoad = Resources.LoadAll<Sprite>($"{resourcesPath}/image").ToList();
            List<AudioClip> voiceLoad = Resources.LoadAll<AudioClip>($"{resourcesPath}/voice").ToList();
            for (int i = 0; i < spriteLoad.Count; i++)
            {
                DapAn dapAn = new DapAn();
                dapAn.name = spriteLoad[i].name;
                dapAn.sprite = spriteLoad[i];
                dapAn.voice = voiceLoad[i];
                dapAnContainer.Add(dapAn);
            }
        }

        #endregion

        private void Start()
        {
            // GenerateItem drives the whole game; Awake has already filled listDapAn by this
            // point.
            StartCoroutine(GenerateItem());
        }

        /// <summary>
        /// Plays the intro: the question voice, each answer's voice with a pulse, a countdown, then
        /// a zoom from the console frame into the game view. It then loops one round per listDapAn
        /// entry. Each round spawns a satelite, a coin group and a stone, then up to two answer
        /// items. After the last round it starts BossAttack and leaves the loop.
        /// </summary>
        private IEnumerator GenerateItem()
        {

            moveOnBegin.GetComponent<RectTransform>().DOAnchorPosY(0, 1f);
            yield return new WaitForSeconds(1f);

            audioSource.PlayOneShot(questionSound);
            yield return new WaitForSeconds(3f);
            // Reads each drawn answer aloud in listDapAn order, 1.5 s per entry.
            for (int i = 0; i < dapAnCount; i++)
            {
                audioSource.PlayOneShot(dapAnContainer[listDapAn[i]].voice);

                beginResultGroup.transform.GetChild(i).DOScale(1.2f, 0.5f);
                yield return new WaitForSeconds(0.5f);
                beginResultGroup.transform.GetChild(i).DOScale(1f, 0.5f);

                yield return new WaitForSeconds(1f);
            }

            beginResultGroup.SetActive(false);
            beginMomo.GetComponent<RectTransform>().DOAnchorPosX(904f, 1f);

            audioSource.PlayOneShot(changeLaneSound);
            yield return new WaitForSeconds(1f);
            beginMomo.SetActive(false);

            // Only "2", "1" and "GO !" are written below; the first value shown is whatever the
            // text already holds.
            countDownText.gameObject.SetActive(true);
            audioSource.PlayOneShot(countDownSound);
            yield return new WaitForSeconds(1f);
            countDownText.text = "2";
            yield return new WaitForSeconds(1f);
            countDownText.text = "1";
            yield return new WaitForSeconds(1f);
            countDownText.text = "GO !";
            yield return new WaitForSeconds(1f);
            countDownText.gameObject.SetActive(false);

            nintendoSwitch.transform.DOScale(1.7f, 1.5f);
            nintendoSwitch.GetComponent<RectTransform>().DOAnchorPosY(-85f, 1.5f);
            gameContainer.transform.DOScale(1f, 1f);
            gameContainer.transform.DOMoveY(0f, 1f);

            yield return new WaitForSeconds(1f);
            nintendoSwitch.SetActive(false);
            nintendoBackground.SetActive(false);
            // Masking is turned off once the game view fills the screen; OnEndingGame turns it
            // back on when zooming out.
            gameContainer.GetComponent<Mask>().enabled = false;
            background.ChangeBGMoveType(BackgroundMoveType.MOVING);
            universeEffect.SetActive(true);

            momo.SetActive(true);
            momo.GetComponent<RectTransform>().DOAnchorPosY(-350f, 1f);

            while (true)
            {
                Vector3 vector3;
                // On the first pass only, the satelite always comes from the right. Guidance mode
                // then shows the lane buttons, hand and grey overlay for 4 s before play resumes.
                if (!passGuilding)
                {
                    GameObject obstacle = Instantiate(satelite, rightInstantiatePoint.transform.position, Quaternion.identity, itemContainer.transform);
                    // These object names are what Mono matches to route collisions.
                    obstacle.name = "Satelite";
                    yield return new WaitForSeconds(1.5f);
                    buttonGroup.SetActive(true);
                    background.ChangeBGMoveType(BackgroundMoveType.GUILDING);

                    guildingGreyBackground.SetActive(true);
                    guildingHand.SetActive(true);

                    yield return new WaitForSeconds(4f);
                    EndGuilding();
                    passGuilding = true;
                }
                else
                {
                    // From the second pass on, the satelite lane is random.
                    GameObject obstacle = Instantiate(satelite, randomLeftOrRight(), Quaternion.identity, itemContainer.transform);
                    obstacle.name = "Satelite";
                    yield return new WaitForSeconds(delayPerObstacleInstantiate);
                }

                GameObject coins = Instantiate(coinGroup, randomLeftOrRight(), Quaternion.identity, itemContainer.transform);
                coins.name = "CoinGroup";
                yield return new WaitForSeconds(delayPerObstacleInstantiate);

                GameObject stones = Instantiate(stone, randomLeftOrRight(), Quaternion.identity, itemContainer.transform);
                stones.name = "Stone";
                yield return new WaitForSeconds(delayPerObstacleInstantiate);

                // Spawns up to two answer items per round, each with a bongQua created first at
                // the same point. OnDapAnCollision_ relies on this order when it hides the sibling
                // just before the answer item.
                for (int i = 0; i < 2; i++)
                {
                    vector3 = randomLeftOrRight();
                    Instantiate(bongQua, vector3, Quaternion.identity, itemContainer.transform);

                    GameObject obj = Instantiate(dapAn, vector3, Quaternion.identity, itemContainer.transform);
                    obj.name = "DapAn";
                    var image = obj.GetComponent<Image>();
                    image.sprite = dapAnContainer[listDapAn[currentRound]].sprite;
                    image.SetNativeSize();
                    yield return new WaitForSeconds(delayDapAnInstantiate);
                    // A pickup during the wait ends the round and skips the second item; with no
                    // pickup the round still ends after two items.
                    if (answerCorrect)
                    {
                        answerCorrect = false;
                        break;
                    }
                }
                // Example with dapAnCount 4: rounds 0 to 3 run, and after round 3 the boss fight
                // starts whether or not any answer was collected.
                if (currentRound == dapAnCount - 1)
                {
                    StartCoroutine(BossAttack());
                    break;
                }
                currentRound++;
            }
        }

        /// <summary>
        /// Leaves guidance mode. It is called both by GenerateItem's 4 s timer and by Mono's left
        /// turn, so it can run twice.
        /// </summary>
        public void EndGuilding()
        {
            background.ChangeBGMoveType(BackgroundMoveType.MOVING);
            guildingGreyBackground.SetActive(false);
            guildingHand.SetActive(false);
        }

        #region Instantiate
        /// <summary>
        /// Returns the right spawn point for a draw of 0.5 or less and the left one otherwise, so
        /// each side is picked about half the time.
        /// </summary>
        private Vector3 randomLeftOrRight()
        {
            var random = UnityEngine.Random.Range(0.0f, 1.0f);
            if (random <= 0.5f)
            {
                return rightInstantiatePoint.transform.position;
            }
            return leftInstantiatePoint.transform.position;
        }

        #endregion

        #region Collision   

        /// <summary>
        /// Any collider entering this object's own trigger is deactivated.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collider)
        {
            collider.gameObject.SetActive(false);
        }

        public void OnDapAnCollision(Collider2D collider)
        {
            StartCoroutine(OnDapAnCollision_(collider));
        }

        /// <summary>
        /// Scores the pickup (+1 point, +10 coins) and records the round's answer. It then flies
        /// the item into its slot in resultBox and plays the star effect and the answer's voice.
        /// </summary>
        private IEnumerator OnDapAnCollision_(Collider2D collider)
        {
            answerCorrect = true;
            // Captured before the waits, because GenerateItem may advance currentRound while this
            // runs.
            int round = currentRound;
            point++;
            collectedAnswer.Add(listDapAn[currentRound]);

            GameObject textObject = Instantiate(plus10CoinText, collider.transform.position, Quaternion.identity, gameContainer.transform);
            textObject.GetComponent<Text>().DOFade(0f, 2f);
            textObject.GetComponentInChildren<Image>().DOFade(0f, 2f);

            coinCount += 10;
            coinCountText.text = "" + coinCount;

            // The sibling just before the answer item is the bongQua spawned with it.
            itemContainer.transform.GetChild(collider.transform.GetSiblingIndex() - 1).gameObject.SetActive(false);

            audioSource.PlayOneShot(correctSound);
            collider.transform.SetParent(resultBox.transform);
            // Start position is saved so the box can slide back after the animation.
            Vector2 beginResultBoxPosition = resultBox.transform.position;
            resultBox.GetComponent<RectTransform>().DOAnchorPosY(resultBoxMoveTargetY, 0.5f);
            // The slot index equals the round, so resultBox needs one child per round.
            collider.GetComponent<RectTransform>().DOAnchorPos(resultBox.transform.GetChild(round).GetComponent<RectTransform>().anchoredPosition, 1f);
            collider.transform.DOScale(dapAnScaleTarget, 1f);
            yield return new WaitForSeconds(1f);
            // The slot's placeholder is hidden once the item covers it.
            resultBox.transform.GetChild(round).gameObject.SetActive(false);

            collider.transform.SetParent(resultBox.transform);
            starEffect.transform.position = collider.transform.position;

            starEffect.Play();

            audioSource.PlayOneShot(dapAnContainer[listDapAn[round]].voice);

            yield return new WaitForSeconds(1f);
            resultBox.transform.DOMove(beginResultBoxPosition, 0.5f);
        }

        /// <summary>
        /// Both obstacle handlers set a background state and a sound, then share
        /// OnObstacleCollision.
        /// </summary>
        public void OnSateliteCollision(Collider2D collider)
        {
            background.ChangeBGMoveType(BackgroundMoveType.SATELITE_COLLISION);
            audioSource.PlayOneShot(stunSound);
            StartCoroutine(OnObstacleCollision(collider));
        }

        public void OnStoneCollision(Collider2D collider)
        {
            background.ChangeBGMoveType(BackgroundMoveType.STONE_COLLISION);
            audioSource.PlayOneShot(damagedSound);
            StartCoroutine(OnObstacleCollision(collider));
        }

        /// <summary>
        /// Disables the collider at once so one obstacle cannot hit twice, and hides the lane
        /// buttons for 2 s. The obstacle is removed after 4 s in total, which leaves the disappear
        /// trigger time to play.
        /// </summary>
        private IEnumerator OnObstacleCollision(Collider2D collider)
        {
            collider.GetComponent<Animator>().SetTrigger("disappear");
            collider.enabled = false;
            buttonGroup.gameObject.SetActive(false);
            yield return new WaitForSeconds(2.0f);
            buttonGroup.gameObject.SetActive(true);
            yield return new WaitForSeconds(2.0f);
            collider.gameObject.SetActive(false);
        }

        /// <summary>
        /// Counts the coin at once, but OnCoinCollision_ updates the label only after the 1 s
        /// fly-to-corner tween.
        /// </summary>
        public void OnCoinCollision(Collider2D collider)
        {
            audioSource.PlayOneShot(coinSound);
            coinCount++;
            collider.transform.DOMove(rightUpCornerPoint.position, 1f);
            collider.transform.DOScale(0f, 1f);
            StartCoroutine(OnCoinCollision_(collider));
        }

        private IEnumerator OnCoinCollision_(Collider2D collider)
        {
            yield return new WaitForSeconds(1f);
            coinCountText.text = "" + coinCount;
            collider.gameObject.SetActive(false);
        }
        #endregion

        #region BossAttack

        /// <summary>
        /// Hides the lane buttons, shows the boss UI and health bar, and swaps the background
        /// music. It then centres momo, flashes the red background three times and brings the boss
        /// in. Finally it enables the attack button and starts the auto-attack timer.
        /// </summary>
        private IEnumerator BossAttack()
        {
            buttonGroup.SetActive(false);
            bossTimeGroup.SetActive(true);
            bloodContainer.GetComponent<RectTransform>().DOAnchorPosY(bloodContainerTargetY, 0.5f);

            backgroundMusicAudioSource.Stop();
            backgroundMusicAudioSource.clip = bossMusic;
            backgroundMusicAudioSource.Play();
            momo.transform.DOMoveX(0f, 1f);
            yield return new WaitForSeconds(1f);
            bossText.SetActive(true);

            redBackground.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            redBackground.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            redBackground.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            redBackground.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            redBackground.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            redBackground.SetActive(false);
            bossText.SetActive(false);

            boss.GetComponent<RectTransform>().DOAnchorPosY(70f, 2f);
            audioSource.PlayOneShot(bossAppearVoice);

            yield return new WaitForSeconds(1f);
            audioSource.PlayOneShot(bossAppearVoice);

            yield return new WaitForSeconds(2f);
            guildingBossAttack.SetActive(true);
            attackButton.GetComponent<Button>().interactable = true;

            StartCoroutine(DelayAttackBoss());
        }
        /// <summary>
        /// Lowers attackBossCountdown once a second and fires an attack itself when it reaches 0,
        /// so the fight advances without input. With no taps, attacks come at 10 s, 20 s and so on,
        /// since each attack resets the count to 10. The loop ends once bloodSlider reaches 0.
        /// </summary>
        private IEnumerator DelayAttackBoss()
        {
            do
            {
                yield return new WaitForSeconds(1f);
                attackBossCountdown--;
                if (attackBossCountdown == 0)
                {
                    AttackBossButton();
                }
            }
            while (bloodSlider.value > 0);
        }

        public void AttackBossButton()
        {
            StartCoroutine(AttackBossButton_());
        }

        /// <summary>
        /// One attack: hides the button, fires, and after 0.5 s tweens bloodSlider down over 1 s.
        /// The check runs 1.1 s later so the tween has finished. At 0 the boss surrenders and the
        /// ending starts; otherwise the button returns.
        /// </summary>
        private IEnumerator AttackBossButton_()
        {
            print("Bam nut attack " + Time.time);
            attackBossCountdown = 10;
            guildingBossAttack.SetActive(false);
            attackButton.SetActive(false);

            momo.GetComponent<Animator>().SetTrigger("fire");
            audioSource.PlayOneShot(laserVoice);

            yield return new WaitForSeconds(0.5f);
            boss.GetComponent<Animator>().SetTrigger("hitlaser");
            // Each hit removes one unit, so the number of hits needed equals the slider's starting
            // value.
            bloodSlider.DOValue(bloodSlider.value - 1f, 1f);

            yield return new WaitForSeconds(1.1f);

            if (bloodSlider.value == 0)
            {
                StopCoroutine(DelayAttackBoss());
                boss.GetComponent<Animator>().SetTrigger("surrender");
                audioSource.PlayOneShot(youWinSound);
                youWinText.SetActive(true);
                yield return new WaitForSeconds(2.0f);

                boss.GetComponent<RectTransform>().DOAnchorPosY(455f, 2f);
                momo.GetComponent<RectTransform>().DOAnchorPosY(-682f, 2f);
                yield return new WaitForSeconds(2f);
                momo.SetActive(false);
                bossTimeGroup.SetActive(false);
                StartCoroutine(OnEndingGame());
            }
            else
            {
                guildingBossAttack.SetActive(true);
                attackButton.SetActive(true);
            }
        }
        #endregion

        #region Ending Game  

        /// <summary>
        /// Shows each collected answer in outtroDapAnGroup's children in pickup order and plays the
        /// victory sound. It zooms the game view back into the console frame, then animates the
        /// ranking rows in.
        /// </summary>
        IEnumerator OnEndingGame()
        {
            for (int i = 0; i < collectedAnswer.Count; i++)
            {
                outtroDapAnGroup.transform.GetChild(i).gameObject.SetActive(true);
                var image = outtroDapAnGroup.transform.GetChild(i).GetComponent<Image>();
                image.sprite = dapAnContainer[collectedAnswer[i]].sprite;
                image.SetNativeSize();
            }

            backgroundMusicAudioSource.Stop();

            audioSource.PlayOneShot(victorySound);
            sendAnswerCorrect.SetActive(true);
            itemContainer.SetActive(false);

            nintendoBackground.SetActive(true);
            nintendoSwitch.SetActive(true);
            gameContainer.GetComponent<Mask>().enabled = true;
            nintendoSwitch.transform.DOScale(1f, 1f);
            nintendoSwitch.GetComponent<RectTransform>().DOAnchorPosY(-59f, 1f);
            gameContainer.transform.DOScale(0.62f, 1.5f);
            gameContainer.GetComponent<RectTransform>().DOAnchorPosY(-7.8f, 1.5f);

            yield return new WaitForSeconds(1.5f);
            outtroGroup.SetActive(true);
            outtroMomo.GetComponent<RectTransform>().DOAnchorPosX(-426f, 1f);

            // The ranking layout depends on point. With all answers, momoRanking goes on top and
            // the other rows show lower totals, e.g. coinCount 50 gives 48 and 46. With one answer
            // or none, momoRanking goes to the bottom and the others show 54 and 52. Otherwise the
            // rows keep their scene positions and show 52 and 48.
            if (point == dapAnCount)
            {
                var momoRankingPos = momoRanking.GetComponent<RectTransform>().anchoredPosition;
                momoRankingPos.y = 150f;
                momoRanking.GetComponent<RectTransform>().anchoredPosition = momoRankingPos;
                var momo2RankingPos = momo2Ranking.GetComponent<RectTransform>().anchoredPosition;
                momo2RankingPos.y = 0f;
                momo2Ranking.GetComponent<RectTransform>().anchoredPosition = momo2RankingPos;
                momo2Ranking.GetComponentInChildren<Text>().text = $"{coinCount - 2} x";
                mimiRanking.GetComponentInChildren<Text>().text = $"{coinCount - 4} x";
            }
            else if (point <= 1)
            {
                var momoRankingPos = momoRanking.GetComponent<RectTransform>().anchoredPosition;
                momoRankingPos.y = -150f;
                momoRanking.GetComponent<RectTransform>().anchoredPosition = momoRankingPos;
                var mimiRankingPos = mimiRanking.GetComponent<RectTransform>().anchoredPosition;
                mimiRankingPos.y = 0f;
                mimiRanking.GetComponent<RectTransform>().anchoredPosition = mimiRankingPos;
                momo2Ranking.GetComponentInChildren<Text>().text = $"{coinCount + 4} x";
                mimiRanking.GetComponentInChildren<Text>().text = $"{coinCount + 2} x";
            }
            else
            {
                momo2Ranking.GetComponentInChildren<Text>().text = $"{coinCount + 2} x";
                mimiRanking.GetComponentInChildren<Text>().text = $"{coinCount - 2} x";
            }

            // The player's row always shows the real coinCount.
            momoRanking.GetComponentInChildren<Text>().text = $"{coinCount} x";

            outtroDapAnGroup.GetComponent<RectTransform>().DOAnchorPosY(-275f, 1f);
            // Rows slide in 0.5 s apart.
            momoRanking.GetComponent<RectTransform>().DOAnchorPosX(0f, 1f);
            yield return new WaitForSeconds(0.5f);
            momo2Ranking.GetComponent<RectTransform>().DOAnchorPosX(0f, 1f);
            yield return new WaitForSeconds(0.5f);
            mimiRanking.GetComponent<RectTransform>().DOAnchorPosX(0f, 1f);
        }
        #endregion
    }
}
