/*
 * Runs a picture-choice game in rounds. Each round lays out one answer image per option, along
 * with that round's characters and selection images, plays a question clip, and then scores taps
 * against the option flagged as correct. Start picks one of two round drivers, Binding1 or
 * BindingLiveClass. Taps go through CheckCondition, which in normal mode starts Binding1 again
 * after a correct tap. Round state lives in shared fields: temp counts rounds already started, and
 * btnClick and roundPoint reset each round. Each driver call stores the previous round's text and
 * point in APIRequest.instance.upPoint, and after the last round writes the averaged point and
 * play time before calling the parent manager's NextStep.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Random = UnityEngine.Random;

namespace Game_1_Demo
{
    /// <summary>
    /// Needs a StatusManagerWhilePlayingGame on a parent, plus entries for gameID in
    /// APIRequest.instance.dicData and GameDataPool.resources, by the time Awake and Start run.
    /// </summary>
    public class BindingDatasGame1 : MonoBehaviour
    {
        /// <summary>
        /// Every lookup into dicData, GameDataPool.resources and upPoint.steps uses this value as a
        /// string, so it must already hold its value when Awake runs.
        /// </summary>
        [HideInInspector] public int gameID;
        private StatusManagerWhilePlayingGame gameManager;
        private Data data;

        public Game1Form form;

        /// <summary>
        /// Spawned character objects, each renamed to its character code so SetCharacters can find
        /// it again by name instead of spawning it twice.
        /// </summary>
        private List<GameObject> characters;
        /// <summary>
        /// Maps each answer id to the characters whose id equals it. GetAllCharacterInfo fills it
        /// once, and rounds without characters get an empty list.
        /// </summary>
        private Dictionary<int, List<Character>> listNameChars;
        /// <summary>
        /// Every selection object created so far. Old ones are only hidden at the start of the next
        /// round, so the list grows in each round that has selections.
        /// </summary>
        private List<GameObject> selection;
        /// <summary>
        /// Taps made in the current round, the correct one included; this count sets how much the
        /// round scores.
        /// </summary>
        private int btnClick;
        /// <summary>
        /// Score of the round in play, from 0 to 100, saved into upPoint by the next driver call.
        /// </summary>
        private float roundPoint;
        /// <summary>
        /// Set by EnableCoolDown on a correct tap so the running 15 second timer ends early;
        /// cleared at the start of each driver call.
        /// </summary>
        private bool checkCoolDown;
        /// <summary>
        /// Any tap sets this to cancel the pending hint; it is cleared just before each hint wait
        /// starts.
        /// </summary>
        private bool checkTimeToHelp;
        /// <summary>
        /// Text of the round in play, stored together with its point when the next round begins.
        /// </summary>
        private string content = "";
        /// <summary>
        /// Number of rounds started so far. It indexes the next round in data.answers, and temp - 1
        /// indexes the round in play.
        /// </summary>
        private int temp;
        /// <summary>
        /// Id of the round in play. Characters, selections, sprites and audio are keyed by this id,
        /// not by the round's list position.
        /// </summary>
        private int idQuesAns;
        /// <summary>
        /// Option count of the round in play; a correct tap that needed this many taps scores 0.
        /// </summary>
        private int countAns;
        /// <summary>
        /// Seconds accumulated by Update while isCheckTime is true, rounded to whole seconds into
        /// the step's time field.
        /// </summary>
        private float timePlay;
        private bool isCheckTime;

        void Awake()
        {
            gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
            data = APIRequest.instance.dicData[gameID.ToString()];
            LiveClassController.GameIdLiveClass = gameID;
        }

        void Start()
        {
            StartCoroutine(DelayTime());
            SetSpriteBGDirect();
            characters = new List<GameObject>();
            listNameChars = new Dictionary<int, List<Character>>();
            selection = new List<GameObject>();
            // Must come after the collections above are created, because it fills listNameChars,
            // and before the first driver call, which reads that map through SetCharactersInRound.
            GetAllCharacterInfo();
            // Live class mode is chosen when the part entry matching the current part id is
            // flagged isLiveClass. That mode skips the question clip, the reminder timer and the
            // character reactions.
            if (LessonAndPartIdentity.partIdentity.Count > 0 &&
                LessonAndPartIdentity.partIdentity.Find
                (a => a.partIdentity == DataManager.Instance.getIdPart()).isLiveClass)
            {
                StartCoroutine(BindingLiveClass());
            }
            else
            {
                StartCoroutine(Binding1());
            }

            // StartCoroutine runs the driver up to its first yield before returning. So these two
            // lines run after the first round is laid out but before its buttons are enabled.
            ResultQA.point = 0;
            isCheckTime = true;
        }

        private void Update()
        {
            // Time only counts while a game is in progress; the last round turns isCheckTime off
            // just before the time is written.
            if (isCheckTime)
            {
                timePlay += Time.deltaTime;
            }
        }

        /// <summary>
        /// Enables the Animator of each form image in turn, half a second apart, until every entry
        /// in form.image has been reached.
        /// </summary>
        private IEnumerator DelayTime()
        {
            for (var i = 0; i < form.image.Count; i++)
            {
                form.image[i].GetComponent<Animator>().enabled = true;
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Advances the normal-mode game by one round. CheckCondition starts it again after each
        /// correct tap, and BindFromOtherScript starts it from outside. It finishes once the
        /// round's question clip has played and its buttons are live, leaving the taps to drive
        /// what follows.
        /// </summary>
        public IEnumerator Binding1()
        {
            var answers = data.answers;
            // On every call after the first, the round just finished is recorded under its answer
            // id, overwriting any entry with that key. Nothing is recorded when upPoint has no
            // step for this game.
            if (temp > 0)
            {
                if (APIRequest.instance.upPoint.steps.ContainsKey(gameID.ToString()))
                {
                    if (APIRequest.instance.upPoint.steps[gameID.ToString()].result
                        .ContainsKey(data.answers[temp - 1].id.ToString()))
                    {
                        APIRequest.instance.upPoint.steps[gameID.ToString()].result[data.answers[temp - 1].id.ToString()]
                            = CreateInfoPerRound(content, roundPoint);
                    }
                    else
                    {
                        APIRequest.instance.upPoint.steps[gameID.ToString()].result.Add(
                            data.answers[temp - 1].id.ToString(), CreateInfoPerRound(content, roundPoint));
                    }
                }
            }

            // Clears the flag a correct tap set, so the timer started for this round runs its full
            // 15 seconds unless the round is answered.
            checkCoolDown = false;

            if (temp < answers.Count)
            {
                idQuesAns = answers[temp].id.Value;
                countAns = answers[temp].resource.Count;
                // Only the first non-empty option text is kept as the round's content.
                content = GetContentPerRound(answers[temp].resource);

                SetCharactersInRound(idQuesAns);

                // A hint left from the previous round is hidden rather than destroyed, so
                // CheckHelperExist still finds it afterwards.
                if (CheckHelperExist())
                {
                    var handleHelper = GetComponentInChildren<Sign>(true).gameObject;
                    if (handleHelper.activeInHierarchy)
                    {
                        Debug.Log("Off hand guide.");
                        handleHelper.SetActive(false);
                    }
                }

                // Wires one callback per option. With any count other than two, three or four,
                // Initialize is not called and the form keeps its previous callbacks.
                switch (answers[temp].resource.Count)
                {
                    case 2:
                        form.Initialize(OnClicked_0, OnClicked_1);
                        break;
                    case 3:
                        form.Initialize(OnClicked_0, OnClicked_1, OnClicked_2);
                        break;
                    case 4:
                        form.Initialize(OnClicked_0, OnClicked_1, OnClicked_2, OnClicked_3);
                        break;
                }

                // Each option image takes the sprite named by its index from the round's step
                // sprites, its native size and its first configured position. Child 0 is the
                // correct-answer mark, hidden until a right tap. The Animator is switched back on
                // because a wrong tap switches it off.
                for (var i = 0; i < answers[temp].resource.Count; i++)
                {
                    form.image[i].sprite = SetSpriteQuestionDirect(idQuesAns, i);
                    form.image[i].type = Image.Type.Simple;
                    form.image[i].SetNativeSize();
                    form.image[i].rectTransform.localPosition = answers[temp].resource[i].localPos[0];
                    form.image[i].transform.GetChild(0).gameObject.SetActive(false);
                    form.image[i].GetComponent<Animator>().enabled = true;
                }

                AddSelectionItem(idQuesAns);
                // Layer order is set only once, from the first round's indices, and is kept for
                // the rest of the game.
                if (temp == 0)
                {
                    SortBySiblingIndex(idQuesAns);
                }


                // Called before temp++, so the first round shows 1/N.
                ShowQuestNum();
                // Buttons stay disabled until the question clip has finished.
                yield return StartCoroutine(PlayQuestionClip(idQuesAns));
                // CheckCondition and ShowHelper both compare against this index.
                ResultQA.res = GetTrueAnswer(answers[temp].resource);
                form.fillbar.progress.SetActive(false);
                btnClick = 0;

                for (var i = 0; i < answers[temp].resource.Count; i++) form.btn[i].enabled = true;
                // From here until the next driver call, temp - 1 indexes this round, which
                // CheckCondition relies on.
                temp++;
                roundPoint = 0;
                // Starts the 15 second reminder, which replays the question if no correct tap
                // comes in time.
                StartCoroutine(TimerCoroutine(ShowProgress));
                // No hint wait is scheduled while a Sign still exists under this object, whether
                // active or not.
                if (!CheckHelperExist())
                {
                    Debug.Log("Wait for helper!");
                    checkTimeToHelp = false;
                    StartCoroutine(WaitForShowHelp(ShowHelper));
                }
            }
            else
            {
                isCheckTime = false;
                if (APIRequest.instance.upPoint.steps.ContainsKey(gameID.ToString()))
                {
                    // The step point is the mean of the round points: rounds scoring 100, 50 and 0
                    // give 150 / 3 = 50.
                    APIRequest.instance.upPoint.steps[gameID.ToString()].point = ResultQA.point / answers.Count;
                    APIRequest.instance.upPoint.steps[gameID.ToString()].time = Mathf.RoundToInt(timePlay);
                    APIRequest.instance.upPoint.steps[gameID.ToString()].typeGame = "Biding Data Game 1";
                }

                StartCoroutine(WaitTime(1));
                ExitGame();
            }
        }

        /// <summary>
        /// Live class counterpart of Binding1. It hides this object's first child and the question
        /// counter, holds the fill bar, skips the question clip and the reminder timer, and records
        /// and scores rounds the same way. No method in this class starts it again after a tap;
        /// Start is its only caller here.
        /// </summary>
        public IEnumerator BindingLiveClass()
        {
            var answers = data.answers;
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
            form.fillbar.SetTimeToMax();
            form.fillbar.SetValueRun(false);
            form.questsCount.gameObject.SetActive(false);
            if (temp > 0)
            {
                if (APIRequest.instance.upPoint.steps.ContainsKey(gameID.ToString()))
                {
                    if (APIRequest.instance.upPoint.steps[gameID.ToString()].result
                        .ContainsKey(data.answers[temp - 1].id.ToString()))
                    {
                        APIRequest.instance.upPoint.steps[gameID.ToString()].result[data.answers[temp - 1].id.ToString()]
                            = CreateInfoPerRound(content, roundPoint);
                    }
                    else
                    {
                        APIRequest.instance.upPoint.steps[gameID.ToString()].result.Add(
                            data.answers[temp - 1].id.ToString(), CreateInfoPerRound(content, roundPoint));
                    }
                }
            }

            checkCoolDown = false;

            if (temp < answers.Count)
            {
                idQuesAns = answers[temp].id.Value;
                countAns = answers[temp].resource.Count;
                content = GetContentPerRound(answers[temp].resource);

                SetCharactersInRound(idQuesAns);

                if (CheckHelperExist())
                {
                    var handleHelper = GetComponentInChildren<Sign>(true).gameObject;
                    if (handleHelper.activeInHierarchy)
                    {
                        Debug.Log("Off hand guide.");
                        handleHelper.SetActive(false);
                    }
                }

                switch (answers[temp].resource.Count)
                {
                    case 2:
                        form.Initialize(OnClicked_0, OnClicked_1);
                        break;
                    case 3:
                        form.Initialize(OnClicked_0, OnClicked_1, OnClicked_2);
                        break;
                    case 4:
                        form.Initialize(OnClicked_0, OnClicked_1, OnClicked_2, OnClicked_3);
                        break;
                }

                for (var i = 0; i < answers[temp].resource.Count; i++)
                {
                    form.image[i].sprite = SetSpriteQuestionDirect(idQuesAns, i);
                    form.image[i].type = Image.Type.Simple;
                    form.image[i].SetNativeSize();
                    form.image[i].rectTransform.localPosition = answers[temp].resource[i].localPos[0];
                    form.image[i].transform.GetChild(0).gameObject.SetActive(false);
                    form.image[i].GetComponent<Animator>().enabled = true;
                }

                AddSelectionItem(idQuesAns);
                if (temp == 0)
                {
                    SortBySiblingIndex(idQuesAns);
                }


                ShowQuestNum();
                // Waits a single frame, where normal mode waits for the question clip, before
                // fixing the answer and enabling the buttons.
                yield return null;
                ResultQA.res = GetTrueAnswer(answers[temp].resource);
                btnClick = 0;

                for (var i = 0; i < answers[temp].resource.Count; i++) form.btn[i].enabled = true;
                temp++;
                roundPoint = 0;
                if (!CheckHelperExist())
                {
                    Debug.Log("Wait for helper!");
                    checkTimeToHelp = false;
                    StartCoroutine(WaitForShowHelp(ShowHelper));
                }
            }
            else
            {
                if (APIRequest.instance.upPoint.steps.ContainsKey(gameID.ToString()))
                {
                    isCheckTime = false;
                    APIRequest.instance.upPoint.steps[gameID.ToString()].point = ResultQA.point / answers.Count;
                    APIRequest.instance.upPoint.steps[gameID.ToString()].time = Mathf.RoundToInt(timePlay);
                    APIRequest.instance.upPoint.steps[gameID.ToString()].typeGame = "Biding Data Game 1";
                }

                StartCoroutine(WaitTime(1));
                ExitGame();
            }
        }

        /// <summary>
        /// Returns the index of the first option whose value is true, or 0 when none is, so a round
        /// with no flagged option treats option 0 as correct.
        /// </summary>
        private int GetTrueAnswer(List<Node> list)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (list[i].value)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Each tap handler first disables its own button, so a second tap cannot start another
        /// check for the same option. It then sets the star effect flag and passes its index to
        /// CheckCondition.
        /// </summary>
        private void OnClicked_0()
        {
            form.btn[0].enabled = false;
            DataManager.Instance.jalnenixKeyBool.isShowEffectStar = true;
            StartCoroutine(CheckCondition(0));
        }

        private void OnClicked_1()
        {
            form.btn[1].enabled = false;
            DataManager.Instance.jalnenixKeyBool.isShowEffectStar = true;
            StartCoroutine(CheckCondition(1));
        }

        private void OnClicked_2()
        {
            form.btn[2].enabled = false;
            DataManager.Instance.jalnenixKeyBool.isShowEffectStar = true;
            StartCoroutine(CheckCondition(2));
        }

        private void OnClicked_3()
        {
            form.btn[3].enabled = false;
            DataManager.Instance.jalnenixKeyBool.isShowEffectStar = true;
            StartCoroutine(CheckCondition(3));
        }


        /// <summary>
        /// Scores one tap against ResultQA.res. Both branches cancel the hint wait, hide any shown
        /// hint, count the tap and split on right or wrong. Only the normal branch stops the timer,
        /// plays character reactions and starts the next round.
        /// </summary>
        private IEnumerator CheckCondition(int result)
        {
            if (LessonAndPartIdentity.partIdentity.Count > 0 &&
                LessonAndPartIdentity.partIdentity.Find
                (a => a.partIdentity == DataManager.Instance.getIdPart()).isLiveClass)
            {
                checkTimeToHelp = true;
                if (CheckHelperExist())
                {
                    var handleHelper = GetComponentInChildren<Sign>(true).gameObject;
                    if (handleHelper.activeInHierarchy)
                    {
                        Debug.Log("Off hand guide on click button.");
                        handleHelper.SetActive(false);
                    }
                }

                btnClick++;
                if (ResultQA.res == result)
                {
                    // A right tap disables every option of the round, including the correct one,
                    // which is what the re-enable callbacks test for.
                    for (var i = 0; i < data.answers[temp - 1].resource.Count; i++) form.btn[i].enabled = false;

                    form.image[result].transform.GetChild(0).gameObject.SetActive(true);
                    SoundManager.instance.PlayFxSound("right");

                    // A hit on the first tap scores 100, and a hit found only after every option
                    // has been tapped scores 0. Anything in between scores 100 / btnClick in
                    // integer division: with four options the second tap gives 50 and the third
                    // 33, while with two options a second-tap hit gives 0.
                    if (btnClick == 1) roundPoint = 100;
                    else if (btnClick == countAns) roundPoint = 0;
                    else roundPoint = 100 / btnClick;

                    ResultQA.point += roundPoint;
                    // Publishes the round score for the live class. timeLiveClass gets a random
                    // int from 1 to 9999, since this Random.Range overload excludes its upper
                    // bound.
                    LiveClassController.scroreLiveClass = roundPoint;
                    LiveClassController.timeLiveClass = Random.Range(1, 10000);
                    yield return new WaitForSeconds(0.5f);
                    yield return StartCoroutine(PlayAnswerClip(idQuesAns, result, () => { }));
                }
                else
                {
                    // Switching the Animator off stops the wrong image's animation; the next
                    // round's layout switches it back on.
                    form.image[result].GetComponent<Animator>().enabled = false;
                    form.btn[result].enabled = false;
                    SoundManager.instance.PlayFxSound("wrong");
                    yield return new WaitForSeconds(0.5f);
                    // After a wrong tap the other buttons are re-enabled twice, once right away
                    // and again after the answer clip unless the right one was tapped by then.
                    // The tapped wrong button stays disabled.
                    for (var i = 0; i < data.answers[temp - 1].resource.Count; i++)
                    {
                        if (i == result) continue;
                        form.btn[i].enabled = true;
                    }

                    yield return StartCoroutine(PlayAnswerClip(idQuesAns, result, () =>
                    {
                        // A disabled correct button means a right tap has already closed the
                        // round, so nothing is re-enabled.
                        if (!form.btn[ResultQA.res].enabled) return;
                        for (var i = 0; i < data.answers[temp - 1].resource.Count; i++)
                        {
                            if (i == result) continue;
                            form.btn[i].enabled = true;
                        }
                    }));
                }
            }
            else
            {
                checkTimeToHelp = true;
                if (CheckHelperExist())
                {
                    var handleHelper = GetComponentInChildren<Sign>(true).gameObject;
                    if (handleHelper.activeInHierarchy)
                    {
                        Debug.Log("Off hand guide on click button.");
                        handleHelper.SetActive(false);
                    }
                }

                btnClick++;
                if (ResultQA.res == result)
                {
                    for (var i = 0; i < data.answers[temp - 1].resource.Count; i++) form.btn[i].enabled = false;

                    // Makes the running TimerCoroutine end without replaying the question.
                    EnableCoolDown();
                    form.fillbar.SetValueRun(true);
                    form.fillbar.progress.SetActive(false);
                    form.image[result].transform.GetChild(0).gameObject.SetActive(true);
                    SoundManager.instance.PlayFxSound("right");

                    if (btnClick == 1) roundPoint = 100;
                    else if (btnClick == countAns) roundPoint = 0;
                    else roundPoint = 100 / btnClick;

                    ResultQA.point += roundPoint;
                    yield return new WaitForSeconds(0.5f);
                    // Character reactions start as separate coroutines and are not awaited; the
                    // answer clip sets the pause before the next round.
                    SetAllTrueAnim(idQuesAns);
                    yield return StartCoroutine(PlayAnswerClip(idQuesAns, result, () => { }));
                    // Starts the next round, or the finishing step once temp has reached the
                    // answer count.
                    StartCoroutine(Binding1());
                }
                else
                {
                    form.image[result].GetComponent<Animator>().enabled = false;
                    form.btn[result].enabled = false;
                    SoundManager.instance.PlayFxSound("wrong");
                    yield return new WaitForSeconds(0.5f);

                    SetAllFalseAnim(idQuesAns);
                    // This tap did not disable the other buttons, so unlike the live branch
                    // nothing is re-enabled before the clip. The callback uses the same guard as
                    // above.
                    yield return StartCoroutine(PlayAnswerClip(idQuesAns, result, () =>
                    {
                        if (!form.btn[ResultQA.res].enabled) return;
                        for (var i = 0; i < data.answers[temp - 1].resource.Count; i++)
                        {
                            if (i == result) continue;
                            form.btn[i].enabled = true;
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Treats the data fields only as switches. A non-empty image applies the first sprite
        /// pooled under bg. A non-empty video plays the first url pooled under videoBg on the first
        /// child of the video root. A missing pool key leaves the background and the video root as
        /// they were.
        /// </summary>
        private void SetSpriteBGDirect()
        {
            if (!string.IsNullOrEmpty(data.image))
            {
                var bg = form.bg.GetComponent<Image>();
                if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("bg",
                    out var getSpriteRes))
                {
                    bg.sprite = getSpriteRes[0].sprite;
                }
            }

            if (!string.IsNullOrEmpty(data.video))
            {
                if (GameDataPool.resources[gameID.ToString()].allVideo.TryGetValue("videoBg",
                    out var getVideoRes))
                {
                    var player = form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>();
                    player.url = getVideoRes[0].url_Video;
                    form.videoRoot.SetActive(true);
                    player.Play();
                }
            }
        }

        /// <summary>
        /// Looks up the sprite list pooled under step plus the round id and returns the entry whose
        /// resource name is the option index; round 12, option 1 reads key step12, name 1. Returns
        /// null for a negative id or when nothing matches.
        /// </summary>
        private Sprite SetSpriteQuestionDirect(int step, int pos)
        {
            if (step >= 0)
            {
                if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("step" + step,
                    out var getSpriteRes))
                {
                    for (var i = 0; i < getSpriteRes.Count; i++)
                    {
                        if (getSpriteRes[i].resourceName.Equals(pos.ToString()))
                        {
                            return getSpriteRes[i].sprite;
                        }
                    }
                }
            }

            return null;
        }

        private void ShowQuestNum()
        {
            var quest = (temp + 1) + "/" + data.answers.Count;
            form.questsCount.text = quest;
        }

        /// <summary>
        /// The video player is stopped, and its render texture discarded and released, only when
        /// the data has a video, since only then may SetSpriteBGDirect have started it. NextStep
        /// runs in every case.
        /// </summary>
        public void ExitGame()
        {
            if (!string.IsNullOrEmpty(data.video))
            {
                form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>().Stop();
                form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>().targetTexture.DiscardContents();
                form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>().targetTexture.Release();
            }

            gameManager.NextStep(gameID);
        }

        /// <summary>
        /// Makes the given render texture active so GL.Clear wipes its colour and depth to
        /// transparent, then restores the previously active texture so later rendering is not
        /// redirected.
        /// </summary>
        public void ClearOutRenderTexture(RenderTexture renderTexture)
        {
            RenderTexture rt = RenderTexture.active;
            RenderTexture.active = renderTexture;
            GL.Clear(true, true, Color.clear);
            RenderTexture.active = rt;
        }

        /// <summary>
        /// Returns the clip in the pooled audio list keyed audio whose resource name is the given
        /// number. The drivers pass the round id, so question clips are named by round id. Returns
        /// null when nothing matches.
        /// </summary>
        private AudioClip SetQuestionAudioClip(int pos)
        {
            if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("audio", out var getAudioRes))
            {
                for (var i = 0; i < getAudioRes.Count; i++)
                {
                    if (getAudioRes[i].resourceName.Equals(pos.ToString()))
                    {
                        return getAudioRes[i].audio;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Waits 0.2 s, plays the clip and then waits for its length, so a caller yielding on this
        /// resumes after the clip ends. With no clip it returns without waiting.
        /// </summary>
        private IEnumerator PlayQuestionClip(int pos)
        {
            var clip = SetQuestionAudioClip(pos);
            if (clip != null)
            {
                yield return new WaitForSeconds(0.2f);
                SoundManager.instance.PlayClip(clip);
                yield return new WaitForSeconds(clip.length);
            }
        }

        /// <summary>
        /// Answer clips share the step-plus-round-id key with the option sprites but come from the
        /// audio pool and are named by option index.
        /// </summary>
        private AudioClip SetAnswerAudioClip(int step, int name)
        {
            if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("step" + step, out var getAudioRes))
            {
                for (var i = 0; i < getAudioRes.Count; i++)
                {
                    if (getAudioRes[i].resourceName.Equals(name.ToString()))
                    {
                        return getAudioRes[i].audio;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The callback runs after the clip's length, or after a fixed 2 s when there is no clip,
        /// so callers can rely on it for their follow-up.
        /// </summary>
        private IEnumerator PlayAnswerClip(int step, int name, Action action)
        {
            var clip = SetAnswerAudioClip(step, name);
            if (clip != null)
            {
                SoundManager.instance.PlayClip(clip);
                yield return new WaitForSeconds(clip.length);
            }
            else
            {
                yield return new WaitForSeconds(2);
            }

            action?.Invoke();
        }

        /// <summary>
        /// Adds frame time up to 15 s and calls action(true) once that passes. If checkCoolDown
        /// becomes true first, it calls action(false) and stops. The loop exits only when the time
        /// is past 15 or on that early stop, so the final check passes whenever it is reached.
        /// </summary>
        private IEnumerator TimerCoroutine(Action<bool> action)
        {
            var elapsedTime = 0f;
            while (elapsedTime <= 15)
            {
                if (!checkCoolDown)
                {
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }
                else
                {
                    action.Invoke(false);
                    yield break;
                }
            }

            if (elapsedTime >= 15)
            {
                action.Invoke(true);
            }
        }

        private IEnumerator WaitForShowHelp(Action<bool> action)
        {
            var elapsedTime = 0f;
            // The same pattern applies with a 3 second limit. A tap sets checkTimeToHelp, which
            // cancels this wait's hint; the flag is cleared before each wait.
            while (elapsedTime <= 3)
            {
                if (!checkTimeToHelp)
                {
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }
                else
                {
                    action.Invoke(false);
                    yield break;
                }
            }

            if (elapsedTime >= 3)
            {
                action.Invoke(true);
            }
        }

        /// <summary>
        /// In this class it is called only on a correct tap in normal mode.
        /// </summary>
        public void EnableCoolDown()
        {
            checkCoolDown = true;
        }

        private IEnumerator WaitTime(float time)
        {
            yield return new WaitForSeconds(time);
        }

        /// <summary>
        /// Starts the normal-mode driver from outside; like a correct tap, this records the
        /// previous round and advances temp.
        /// </summary>
        public void BindFromOtherScript()
        {
            StartCoroutine(Binding1());
        }

        /// <summary>
        /// Acts only when the 15 s ran out: it replays the question clip, shows the progress bar,
        /// and calls SetTimeToMax and SetValueRun(false) on the fill bar. A correct tap hides the
        /// bar again.
        /// </summary>
        private void ShowProgress(bool result)
        {
            if (result)
            {
                StartCoroutine(PlayQuestionClip(idQuesAns));
                form.fillbar.progress.SetActive(true);
                form.fillbar.SetTimeToMax();
                form.fillbar.SetValueRun(false);
            }
        }

        /// <summary>
        /// After 3 s without a tap, places a hand under the correct option's button at a fixed
        /// local offset. The added Sign is what CheckHelperExist and the hide steps look for.
        /// </summary>
        private void ShowHelper(bool res)
        {
            if (res)
            {
                var hand = Instantiate(form.helper.handPoint, form.btn[ResultQA.res].transform);
                hand.transform.localPosition = new Vector3(102, -84, 0);
                hand.AddComponent<Sign>();
                hand.SetActive(true);
            }
        }

        private InfoPerRound CreateInfoPerRound(string contentString, float point)
        {
            var create = new InfoPerRound {content = contentString, point = point};
            return create;
        }

        /// <summary>
        /// Returns an empty string when no option has text.
        /// </summary>
        private string GetContentPerRound(List<Node> list)
        {
            var content = "";
            for (var i = 0; i < list.Count; i++)
            {
                if (!string.IsNullOrEmpty(list[i].text))
                {
                    content = list[i].text;
                    break;
                }
            }

            return content;
        }

        /// <summary>
        /// Converts a character code to the matching CharacterID.TypeChar value, used as an index
        /// into gameManager.listCharacter. This Enum.Parse overload is case-sensitive and throws
        /// for a code that is not a member name.
        /// </summary>
        private int ReturnIndexOfACharacter(string codeName)
        {
            return (int) Enum.Parse(typeof(CharacterID.TypeChar), codeName);
        }

        /// <summary>
        /// Shows one character using its idle entry. An object already named by the code is reused
        /// and reactivated; otherwise the prefab chosen by the code is spawned under characterRoot
        /// and named by it. Both paths apply the idle scale, the first position with z set to -1,
        /// the idle Spine animation looped when the skeleton has it, an optional 2 s move to the
        /// first target, and alpha for show or hide.
        /// </summary>
        private void SetCharacters(Character req)
        {
            if (characters.Exists(a => a.name.Equals(req.code)))
            {
                for (int i = 0; i < characters.Count; i++)
                {
                    if (characters[i].name.Equals(req.code))
                    {
                        var idleAnim = req.resource.Find(a => a.status.Equals("idle"));

                        characters[i].transform.localScale = Vector3.one * idleAnim.scale;
                        characters[i].transform.localPosition =
                            new Vector3(req.localPos[0].x, req.localPos[0].y, -1f);
                        characters[i].SetActive(true);
                        if (characters[i].GetComponent<SkeletonGraphic>() != null)
                        {
                            if (Array.Exists(
                                characters[i].GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(),
                                a => a.Name.Equals(idleAnim.action)))
                            {
                                characters[i].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0,
                                    idleAnim.action, true);
                            }
                        }

                        if (idleAnim.targetPos != null && idleAnim.targetPos.Count > 0)
                        {
                            characters[i].transform.DOLocalMove(
                                new Vector3(idleAnim.targetPos[0].x, idleAnim.targetPos[0].y, -1f),
                                2f);
                        }

                        if (idleAnim.action.Equals("show") || idleAnim.action.Equals("hide"))
                        {
                            // The cast applies before the division, so alpha 50 gives 0.5 rather
                            // than integer 0.
                            characters[i].GetComponent<CanvasGroup>().alpha = (float) idleAnim.alpha / 100;
                        }

                        break;
                    }
                }
            }
            else
            {
                // A new object keeps the prefab's active state; only the reuse branch calls
                // SetActive(true).
                var spawn = Instantiate(gameManager.listCharacter[ReturnIndexOfACharacter(req.code)],
                    form.characterRoot.transform);
                spawn.name = req.code;
                var idleAnim = req.resource.Find(a =>
                    a.status.Equals("idle"));

                spawn.transform.localScale = Vector3.one * idleAnim.scale;
                spawn.transform.localPosition = new Vector3(req.localPos[0].x, req.localPos[0].y, -1f);

                if (spawn.GetComponent<SkeletonGraphic>() != null)
                {
                    if (Array.Exists(spawn.GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(),
                        a => a.Name.Equals(idleAnim.action)))
                    {
                        spawn.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0,
                            idleAnim.action, true);
                    }
                }
                else
                {
                    var img = spawn.GetComponent<Image>();
                }


                if (idleAnim.targetPos != null && idleAnim.targetPos.Count > 0)
                {
                    spawn.transform.DOLocalMove(
                        new Vector3(idleAnim.targetPos[0].x, idleAnim.targetPos[0].y, -1f), 2f);
                }

                if (idleAnim.action.Equals("show") || idleAnim.action.Equals("hide"))
                {
                    spawn.GetComponent<CanvasGroup>().alpha = (float) idleAnim.alpha / 100;
                }

                characters.Add(spawn);
            }
        }

        /// <summary>
        /// Plays the true entry on the character named by the code. Scale and the optional 2 s move
        /// come first, then the Spine animation plays once and the coroutine waits for it to
        /// complete before looping idle again. The alpha for show or hide is set only after that
        /// wait.
        /// </summary>
        private IEnumerator SetAnimTrueAnswer(Character req)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                if (req.code.Equals(characters[i].name))
                {
                    var idleAnim = req.resource.Find(a => a.status.Equals("idle"));
                    var trueAnim = req.resource.Find(a => a.status.Equals("true"));
                    characters[i].transform.localScale = Vector3.one * trueAnim.scale;
                    if (trueAnim.targetPos != null && trueAnim.targetPos.Count > 0)
                    {
                        characters[i].transform.DOLocalMove(
                            new Vector3(trueAnim.targetPos[0].x, trueAnim.targetPos[0].y, -1f),
                            2f);
                    }

                    if (characters[i].GetComponent<SkeletonGraphic>() != null)
                    {
                        if (Array.Exists(characters[i].GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(),
                            a => a.Name.Equals(trueAnim.action)))
                        {
                            var character = characters[i].GetComponent<SkeletonGraphic>();
                            var currentTrack = character.AnimationState.SetAnimation(0,
                                trueAnim.action, false);
                            yield return new WaitForSpineAnimationComplete(currentTrack);
                            character.AnimationState.SetAnimation(0, idleAnim.action, true);
                        }
                    }

                    if (trueAnim.action.Equals("show") || trueAnim.action.Equals("hide"))
                    {
                        characters[i].GetComponent<CanvasGroup>().alpha = (float) trueAnim.alpha / 100;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Mirrors SetAnimTrueAnswer using the false entry.
        /// </summary>
        private IEnumerator SetAnimFalseAnswer(Character req)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                if (req.code.Equals(characters[i].name))
                {
                    var idleAnim = req.resource.Find(a =>
                        a.status.Equals("idle"));
                    var falseAnim = req.resource.Find(a =>
                        a.status.Equals("false"));

                    characters[i].transform.localScale = Vector3.one * falseAnim.scale;
                    if (falseAnim.targetPos != null && falseAnim.targetPos.Count > 0)
                    {
                        characters[i].transform.DOLocalMove(
                            new Vector3(falseAnim.targetPos[0].x, falseAnim.targetPos[0].y, -1f),
                            2f);
                    }

                    if (characters[i].GetComponent<SkeletonGraphic>() != null)
                    {
                        if (Array.Exists(characters[i].GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(),
                            a => a.Name.Equals(falseAnim.action)))
                        {
                            var character = characters[i].GetComponent<SkeletonGraphic>();
                            var currentTrack = character.AnimationState.SetAnimation(0,
                                falseAnim.action, false);
                            yield return new WaitForSpineAnimationComplete(currentTrack);
                            character.AnimationState.SetAnimation(0, idleAnim.action, true);
                        }
                    }

                    if (falseAnim.action.Equals("show") || falseAnim.action.Equals("hide"))
                    {
                        characters[i].GetComponent<CanvasGroup>().alpha = (float) falseAnim.alpha / 100;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Shows the round's characters and hides every spawned character not listed for it; a
        /// round with an empty list hides them all. With no characters in the data the map is empty
        /// and nothing changes.
        /// </summary>
        private void SetCharactersInRound(int round)
        {
            if (listNameChars.Values.Count > 0)
            {
                // GetAllCharacterInfo adds a key for every answer id, so this lookup holds for any
                // round taken from data.answers.
                var getChars = listNameChars[round];
                if (getChars.Count > 0)
                {
                    
                    foreach (var VARIABLE in getChars)
                    {
                        SetCharacters(VARIABLE);
                    }
                    
                    var listCode = getChars.Select(a => a.code).ToList();
                    foreach (var VARIABLE in characters)
                    {
                        if (!listCode.Contains(VARIABLE.name))
                        {
                            VARIABLE.SetActive(false);
                        }
                    }

                }
                else
                {
                    foreach (var VARIABLE in characters)
                    {
                        VARIABLE.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the true reaction of every listed character at once, without waiting for any of
        /// them.
        /// </summary>
        private void SetAllTrueAnim(int round)
        {
            if (listNameChars.Values.Count > 0)
            {
                var getChars = listNameChars[round];
                if (getChars.Count > 0)
                {
                    foreach (var VARIABLE in getChars)
                    {
                        StartCoroutine(SetAnimTrueAnswer(VARIABLE));
                    }
                }
            }
        }

        private void SetAllFalseAnim(int round)
        {
            if (listNameChars.Values.Count > 0)
            {
                var getChars = listNameChars[round];
                if (getChars.Count > 0)
                {
                    foreach (var VARIABLE in getChars)
                    {
                        StartCoroutine(SetAnimFalseAnswer(VARIABLE));
                    }
                }
            }
        }

        /// <summary>
        /// Groups characters by answer id. With answers 1 and 2, a character with id 2 lands only
        /// under key 2, and key 1 may hold an empty list. Characters whose id matches no answer are
        /// never shown, and a repeated answer id makes Dictionary.Add throw.
        /// </summary>
        private void GetAllCharacterInfo()
        {
            if (data.characters != null)
            {
                if (data.characters.Count > 0)
                {
                    var roundIDs = new List<int>();
                    foreach (var VARIABLE in data.answers)
                    {
                        roundIDs.Add(VARIABLE.id.Value);
                    }

                    foreach (var VARIABLE in roundIDs)
                    {
                        var findChar = new List<Character>();
                        for (int i = 0; i < data.characters.Count; i++)
                        {
                            if (data.characters[i].id == VARIABLE)
                            {
                                findChar.Add(data.characters[i]);
                            }
                        }

                        listNameChars.Add(VARIABLE, findChar);
                    }
                }
            }
        }

        /// <summary>
        /// Takes a list position, not a round id, and returns the first configured position of the
        /// correct option, or of option 0 when none is flagged.
        /// </summary>
        private Vector3 GetTruePosInRound(int round)
        {
            var answer = data.answers[round].resource;
            for (int i = 0; i < answer.Count; i++)
            {
                if (answer[i].value) return answer[i].localPos[0];
            }

            return answer[0].localPos[0];
        }

        /// <summary>
        /// The true argument makes inactive Signs count too, so a hidden hint still reports as
        /// existing.
        /// </summary>
        public bool CheckHelperExist()
        {
            if (GetComponentInChildren<Sign>(true) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hides last round's selection objects, then spawns new ones for the first selection entry
        /// whose id is the round id. Each resource gets one object, with the sprite named by its
        /// index and its configured position.
        /// </summary>
        private void AddSelectionItem(int round)
        {
            if (selection.Count > 0)
            {
                foreach (var VARIABLE in selection)
                {
                    VARIABLE.SetActive(false);
                }
            }

            if (data.selections != null && data.selections.Count > 0)
            {
                var getSelection = data.selections.Where(a => a.id == round).FirstOrDefault();
                if (getSelection != null)
                {
                    for (var i = 0; i < getSelection.resource.Count; i++)
                    {
                        var create = Instantiate(form.prefabSelection, form.selectionRoot.transform);
                        var selectionImg = create.GetComponent<Image>();
                        selectionImg.sprite = SetSpriteSelectionDirect(round, i);

                        selectionImg.type = Image.Type.Simple;
                        selectionImg.SetNativeSize();
                        selectionImg.rectTransform.localPosition = getSelection.resource[i].localPos;

                        selection.Add(create);
                    }
                }
            }
        }

        /// <summary>
        /// The key is select plus the round id and the name is the index: round 7, item 0 reads
        /// select7 and 0. Returns null when not found.
        /// </summary>
        private Sprite SetSpriteSelectionDirect(int round, int pos)
        {
            if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("select" + round,
                out var getSpriteRes))
            {
                for (var i = 0; i < getSpriteRes.Count; i++)
                {
                    if (getSpriteRes[i].resourceName.Equals(pos.ToString()))
                    {
                        return getSpriteRes[i].sprite;
                    }
                }
            }

            return null;
        }

        public void EndGameLiveClass()
        {
        }

        /// <summary>
        /// Returns the parsed index of the first answer with the given id. It returns -1 when there
        /// is no such answer, no index, or an index whose text does not parse as an int.
        /// </summary>
        private int GetAnswerIndexPerRound(int round)
        {
            var result = -1;

            var getAnswer = data.answers.Where(a => a.id == round).FirstOrDefault();
            if (getAnswer != null)
            {
                if (getAnswer.index != null)
                {
                    if (int.TryParse(getAnswer.index.ToString(), out var index))
                    {
                        result = index;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same rule as GetAnswerIndexPerRound, applied to the characters.
        /// </summary>
        private int GetCharacterIndexPerRound(int round)
        {
            var result = -1;

            var getCharacter = data.characters.Where(a => a.id == round).FirstOrDefault();
            if (getCharacter != null)
            {
                if (getCharacter.index != null)
                {
                    if (int.TryParse(getCharacter.index.ToString(), out var index))
                    {
                        result = index;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same rule as GetAnswerIndexPerRound, applied to the selections.
        /// </summary>
        private int GetSelectionIndexPerRound(int round)
        {
            var result = -1;

            var getSelectionPerRound = data.selections.Where(a => a.id == round).FirstOrDefault();
            if (getSelectionPerRound != null)
            {
                if (getSelectionPerRound.index != null)
                {
                    if (int.TryParse(getSelectionPerRound.index.ToString(), out var index))
                    {
                        result = index;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Stacks the answer, character and selection roots by their indices. Each is moved to the
        /// last sibling in ascending order, so the highest index ends up drawn on top, and then
        /// maxIndexRoot goes above all three. Example: answer 2, character 0 and no selection entry
        /// (-1) give the order selection, character, answer, maxIndexRoot.
        /// </summary>
        private void SortBySiblingIndex(int round)
        {
            var indexPerRound = new Dictionary<string, int>();
            indexPerRound.Add("answer", GetAnswerIndexPerRound(round));
            indexPerRound.Add("character", GetCharacterIndexPerRound(round));
            indexPerRound.Add("selection", GetSelectionIndexPerRound(round));

            // OrderBy is stable, so equal indices keep the order answer, character, selection;
            // with three entries the middle pick below always exists.
            var firstIndex = indexPerRound.OrderBy(a => a.Value).First();
            switch (firstIndex.Key)
            {
                case "answer":
                    form.itemRoot.transform.SetAsLastSibling();
                    break;
                case "character":
                    form.characterRoot.transform.SetAsLastSibling();
                    break;
                case "selection":
                    form.selectionRoot.transform.SetAsLastSibling();
                    break;
                default:
                    break;
            }

            var middleIndex = indexPerRound.OrderBy(a => a.Value).Skip(1).First();
            switch (middleIndex.Key)
            {
                case "answer":
                    form.itemRoot.transform.SetAsLastSibling();
                    break;
                case "character":
                    form.characterRoot.transform.SetAsLastSibling();
                    break;
                case "selection":
                    form.selectionRoot.transform.SetAsLastSibling();
                    break;
                default:
                    break;
            }

            var maxIndex = indexPerRound.OrderBy(a => a.Value).Last();
            switch (maxIndex.Key)
            {
                case "answer":
                    form.itemRoot.transform.SetAsLastSibling();
                    break;
                case "character":
                    form.characterRoot.transform.SetAsLastSibling();
                    break;
                case "selection":
                    form.selectionRoot.transform.SetAsLastSibling();
                    break;
                default:
                    break;
            }

            form.maxIndexRoot.transform.SetAsLastSibling();
        }
    }
}
