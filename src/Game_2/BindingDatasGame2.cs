/*
 * Runs a multi-round quiz in which each round shows two to six tappable answer images, any number
 * of which may be correct, with optional characters, extra selection items and narration. Start
 * groups characters by round and launches the Binding coroutine. Binding saves the previous
 * round's result into APIRequest.instance.upPoint, lays out the round at index temp, plays its
 * question clip and then enables the buttons and starts the timers. Each tap runs CheckCondition,
 * which scores against ResultQA.res1 and calls Binding again once enough correct taps are counted.
 * After the last round Binding averages ResultQA.pointPerRound, records play time and calls
 * ExitGame, which passes control to the parent StatusManagerWhilePlayingGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Game_2
{
    public class BindingDatasGame2 : MonoBehaviour
    {
        /// <summary>
        /// Key into APIRequest.instance.dicData and, as a string, into GameDataPool.resources;
        /// Awake reads it, so it must already hold its value when this component wakes.
        /// </summary>
        [HideInInspector]
        public int gameID;
        private StatusManagerWhilePlayingGame gameManager;
        private Data data;
        public Game2Form form;
        private List<GameObject> characters;
        private Dictionary<int, List<Character>> listNameChars;
        private List<GameObject> selection;
        /// <summary>
        /// Index of the next round to bind. Binding increments it after setting a round up, so
        /// while a round is being played the current round is temp - 1, which CalcPoint and the
        /// previous-round save both rely on.
        /// </summary>
        private int temp;
        /// <summary>
        /// Id of the current round's answer; it keys listNameChars and the "step"+id sprite and
        /// audio groups, and it is the resource name of the question clip.
        /// </summary>
        private int idQuesAns;
        /// <summary>
        /// Correct taps so far in the current round; reset to zero by Binding.
        /// </summary>
        private int number;
        private float roundPoint;
        /// <summary>
        /// While true, CheckToPlayRepeat adds frame time to countdownTime toward a question replay.
        /// </summary>
        private bool canPlayQuestionVoice;
        private float countdownTime;
        /// <summary>
        /// Question replays allowed while this is 2 or less, so a round gets at most three replays;
        /// Binding sets it to 3 at the end to block any further replay.
        /// </summary>
        private int repeatTime;
        /// <summary>
        /// Set when a round is completed so the running TimerCountdown ends with false; cleared at
        /// the start of each Binding.
        /// </summary>
        private bool checkCoolDown;
        private Coroutine countdownRoutine;
        /// <summary>
        /// Set by any tap through EnableCoolDown; WaitForShowHelp then ends without showing the
        /// hand.
        /// </summary>
        private bool checkTimeToHelp;
        private int countAns;
        private float timePlay;
        private bool isCheckTime;
        /// <summary>
        /// Number of correct answers in the current round, taken from ResultQA.res1 once the
        /// question clip has finished.
        /// </summary>
        private int counter = -1;
        /// <summary>
        /// First non-empty text of the round's resources; it is stored together with roundPoint
        /// when the next Binding saves this round.
        /// </summary>
        private string content = "";

        private void Awake()
        {
            // Parent manager; ExitGame calls NextStep on it and SetCharacters takes character
            // prefabs from its listCharacter.
            gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
            data = APIRequest.instance.dicData[gameID.ToString()];
        }

        /// <summary>
        /// The order matters: listNameChars and selection must exist before Binding starts, because
        /// Binding runs synchronously up to its first yield and calls SetCharactersInRound and
        /// AddSelectionItem on the way. pointPerRound is filled afterwards, which is acceptable
        /// because only taps and the final summary read it.
        /// </summary>
        private void Start()
        {
            StartCoroutine(DelayTime());
            SetSpriteBGDirect();
            characters = new List<GameObject>();
            listNameChars = new Dictionary<int, List<Character>>();
            selection = new List<GameObject>();
            GetAllCharacterInfo();
            StartCoroutine(Binding());
            number = 0;
            ResultQA.pointPerRound = new List<float>();
            // One zero slot per round; CalcPoint overwrites slot temp - 1 and the final summary
            // sums every slot.
            for (int i = 0; i < data.answers.Count; i++)
            {
                ResultQA.pointPerRound.Add(0f);
            }
            isCheckTime = true;
        }

        private void Update()
        {
            // Cleared when the game ends, so timePlay stops growing before it is rounded into the
            // result.
            if (isCheckTime)
            {
                timePlay += Time.deltaTime;
            }
            CheckToPlayRepeat();
        }

        /// <summary>
        /// Enables the answer images' Animators one by one, half a second apart; with six images
        /// the last starts 2.5 seconds after the first.
        /// </summary>
        private IEnumerator DelayTime()
        {
            for (int i = 0; i < form.image.Count; i++)
            {
                form.image[i].GetComponent<Animator>().enabled = true;
                yield return new WaitForSeconds(0.5f);
            }
        }

        private void SetSpriteBGDirect()
        {
            // The background sprite is the first entry of the "bg" group and is only applied when
            // the data names an image.
            if (!string.IsNullOrEmpty(data.image))
            {
                Image background = form.bg.GetComponent<Image>();
                List<Sprite_Details> sprites;
                if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("bg", out sprites))
                {
                    background.sprite = sprites[0].sprite;
                }
            }
            List<Video_Details> videos;
            // The video URL comes from the first "videoBg" entry and plays on the first child of
            // videoRoot, the same player that ExitGame stops.
            if (!string.IsNullOrEmpty(data.video) && GameDataPool.resources[gameID.ToString()].allVideo.TryGetValue("videoBg", out videos))
            {
                VideoPlayer videoPlayer = form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>();
                videoPlayer.url = videos[0].url_Video;
                form.videoRoot.SetActive(true);
                videoPlayer.Play();
            }
        }

        public void ShowQuestNum()
        {
            // Called before Binding increments temp, so temp + 1 is the 1-based number of the
            // round now shown; the first of five rounds reads "1/5".
            string questNum = (temp + 1) + "/" + data.answers.Count;
            form.questsCount.text = questNum;
        }

        /// <summary>
        /// Advances the quiz by one round, or finishes the game when every round has been used, and
        /// is re-entered from CheckCondition after each completed round.
        /// </summary>
        private IEnumerator Binding()
        {
            List<Answer> answers = data.answers;
            string gameKey = gameID.ToString();
            // Saves the round just finished (index temp - 1) under its answer id, replacing any
            // earlier entry, but only once upPoint already holds a step for this game. This must
            // run before content and roundPoint are overwritten for the new round.
            if (temp > 0 && APIRequest.instance.upPoint.steps.ContainsKey(gameKey))
            {
                string previousId = data.answers[temp - 1].id.ToString();
                if (APIRequest.instance.upPoint.steps[gameKey].result.ContainsKey(previousId))
                {
                    APIRequest.instance.upPoint.steps[gameKey].result[previousId] = CreateInfoPerRound(content, roundPoint);
                }
                else
                {
                    APIRequest.instance.upPoint.steps[gameKey].result.Add(previousId, CreateInfoPerRound(content, roundPoint));
                }
            }
            // Cleared here so the TimerCountdown started for the new round is not stopped at once
            // by the flag left over from the previous round.
            checkCoolDown = false;
            if (temp < answers.Count)
            {
                idQuesAns = answers[temp].id.Value;
                countAns = answers[temp].resource.Count;
                content = GetContentPerRound(answers[temp].resource);
                number = 0;
                SetCharactersInRound(idQuesAns);
                // Hides a hand guide still showing from the previous round.
                if (CheckHelperExist())
                {
                    GameObject hand = GetComponentInChildren<Sign>(true).gameObject;
                    if (hand.activeInHierarchy)
                    {
                        Debug.Log("Off hand guide.");
                        hand.SetActive(false);
                    }
                }
                // Wires one click handler per answer image. Resource counts other than 2 to 6
                // match no case, and form.Initialize is not called.
                switch (answers[temp].resource.Count)
                {
                    case 2:
                        form.Initialize(OnClicked_0, OnClicked_1, null, null, null, null);
                        break;
                    case 3:
                        form.Initialize(OnClicked_0, OnClicked_1, OnClicked_2, null, null, null);
                        break;
                    case 4:
                        form.Initialize(OnClicked_0, OnClicked_1, OnClicked_2, OnClicked_3, null, null);
                        break;
                    case 5:
                        form.Initialize(OnClicked_0, OnClicked_1, OnClicked_2, OnClicked_3, OnClicked_4, null);
                        break;
                    case 6:
                        form.Initialize(OnClicked_0, OnClicked_1, OnClicked_2, OnClicked_3, OnClicked_4, OnClicked_5);
                        break;
                }
                // Each image takes the sprite named by its index in the "step"+id group and the
                // first localPos of its resource. Child 0 is hidden, and the Animator is
                // re-enabled because a wrong tap disables it.
                for (int i = 0; i < answers[temp].resource.Count; i++)
                {
                    form.image[i].sprite = SetSpriteQuestionDirect(idQuesAns, i);
                    form.image[i].type = Image.Type.Simple;
                    form.image[i].SetNativeSize();
                    form.image[i].rectTransform.localPosition = answers[temp].resource[i].localPos[0];
                    form.image[i].transform.GetChild(0).gameObject.SetActive(false);
                    form.image[i].GetComponent<Animator>().enabled = true;
                }
                AddSelectionItem(idQuesAns);
                // Layer order of the answer, character and selection roots is set once, from the
                // first round's index values.
                if (temp == 0)
                {
                    SortBySiblingIndex(idQuesAns);
                }
                ShowQuestNum();
                // The buttons are enabled only after the question clip finishes, so taps cannot
                // land during the narration.
                yield return StartCoroutine(PlayQuestionClip(idQuesAns));
                // Indices of the resources marked true; values false, true, true give res1 [1, 2]
                // and counter 2.
                ResultQA.res1 = GetTrueAnswer(answers[temp].resource);
                counter = ResultQA.res1.Count;
                repeatTime = 0;
                for (int i = 0; i < answers[temp].resource.Count; i++)
                {
                    form.btn[i].enabled = true;
                }
                temp++;
                roundPoint = 0f;
                // Starts the 32-second round timer, which shows the fill bar only if the round is
                // not finished first.
                countdownRoutine = StartCoroutine(TimerCountdown(StartProgress));
                // The hand guide is scheduled only when no Sign exists yet; it appears after 3
                // seconds without a tap.
                if (!CheckHelperExist())
                {
                    Debug.Log("Wait for helper!");
                    checkTimeToHelp = false;
                    StartCoroutine(WaitForShowHelp(ShowHelper));
                }
            }
            else
            {
                // Setting this above 2 stops CheckToPlayRepeat from replaying the question after
                // the game has ended.
                repeatTime = 3;
                number = 0;
                float totalPoint = 0f;
                foreach (float point in ResultQA.pointPerRound)
                {
                    totalPoint += point;
                }
                isCheckTime = false;
                // The game score is the mean of the round scores; rounds of 100, 50 and 0 give 50.
                APIRequest.instance.upPoint.steps[gameKey].point = totalPoint / answers.Count;
                APIRequest.instance.upPoint.steps[gameKey].time = Mathf.RoundToInt(timePlay);
                APIRequest.instance.upPoint.steps[gameKey].typeGame = "Binding Data Game 2";
                yield return new WaitForSeconds(1f);
                ExitGame();
            }
        }

        /// <summary>
        /// Each handler disables its button before checking, so the same image cannot be scored
        /// twice in a round; the other five handlers follow the same pattern.
        /// </summary>
        private void OnClicked_0()
        {
            form.btn[0].enabled = false;
            StartCoroutine(CheckCondition(0));
        }

        private void OnClicked_1()
        {
            form.btn[1].enabled = false;
            StartCoroutine(CheckCondition(1));
        }

        private void OnClicked_2()
        {
            form.btn[2].enabled = false;
            StartCoroutine(CheckCondition(2));
        }

        private void OnClicked_3()
        {
            form.btn[3].enabled = false;
            StartCoroutine(CheckCondition(3));
        }

        private void OnClicked_4()
        {
            form.btn[4].enabled = false;
            StartCoroutine(CheckCondition(4));
        }

        private void OnClicked_5()
        {
            form.btn[5].enabled = false;
            StartCoroutine(CheckCondition(5));
        }

        /// <summary>
        /// Handles one tap on the image at index result. It resets the idle timer and hides the
        /// hand, then plays the right or wrong feedback, the character reactions and the answer
        /// clip for that index. When the round is complete it stops the round timer and binds the
        /// next round.
        /// </summary>
        private IEnumerator CheckCondition(int result)
        {
            // EnableCoolDown clears canPlayQuestionVoice and sets checkTimeToHelp. The two lines
            // after it switch the replay timer on again from zero, so the net effect is that the
            // idle countdown restarts.
            EnableCoolDown();
            countdownTime = 0f;
            canPlayQuestionVoice = true;
            if (CheckHelperExist())
            {
                GameObject hand = GetComponentInChildren<Sign>(true).gameObject;
                if (hand.activeInHierarchy)
                {
                    Debug.Log("Off hand guide on click button.");
                    hand.SetActive(false);
                }
            }
            // A correct image's button object is hidden. number and the round score rise before
            // the half-second pause, and the round ends when number reaches counter; for example,
            // with two correct images the second correct tap advances the game.
            if (CheckMatchAnswer(result))
            {
                form.btn[result].gameObject.SetActive(false);
                SoundManager.instance.PlayFxSound("right");
                number++;
                CalcPoint();
                yield return new WaitForSeconds(0.5f);
                SetAllTrueAnim(idQuesAns);
                yield return StartCoroutine(PlayAnswerClip(idQuesAns, result, () => { }));
                if (number >= counter)
                {
                    Debug.Log("AaA");
                    // The flag and StopCoroutine both end the round timer, so StartProgress is not
                    // called with true after the round is over.
                    checkCoolDown = true;
                    if (countdownRoutine != null)
                    {
                        StopCoroutine(countdownRoutine);
                    }
                    StartCoroutine(Binding());
                }
            }
            else
            {
                // A wrong tap stops that image's animation and leaves its button disabled, but it
                // does not lower the round score.
                form.image[result].GetComponent<Animator>().enabled = false;
                SoundManager.instance.PlayFxSound("wrong");
                yield return new WaitForSeconds(0.5f);
                SetAllFalseAnim(idQuesAns);
                yield return StartCoroutine(PlayAnswerClip(idQuesAns, result, () => { }));
            }
        }

        /// <summary>
        /// Linear search of the current round's correct indices.
        /// </summary>
        private bool CheckMatchAnswer(int answer)
        {
            for (int i = 0; i < ResultQA.res1.Count; i++)
            {
                if (ResultQA.res1[i] == answer)
                {
                    return true;
                }
            }
            return false;
        }

        private List<int> GetTrueAnswer(List<Node> list)
        {
            List<int> trueAnswers = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].value)
                {
                    trueAnswers.Add(i);
                }
            }
            return trueAnswers;
        }

        /// <summary>
        /// Returns the sprite in the "step"+round group whose resourceName equals pos as text, or
        /// null when the group or the name is missing or round is negative.
        /// </summary>
        private Sprite SetSpriteQuestionDirect(int round, int pos)
        {
            List<Sprite_Details> sprites;
            if (round >= 0 && GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("step" + round, out sprites))
            {
                for (int i = 0; i < sprites.Count; i++)
                {
                    if (sprites[i].resourceName.Equals(pos.ToString()))
                    {
                        return sprites[i].sprite;
                    }
                }
            }
            return null;
        }

        public void ExitGame()
        {
            // Stops the background video and discards and releases its target texture before the
            // manager moves on.
            if (!string.IsNullOrEmpty(data.video))
            {
                VideoPlayer videoPlayer = form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>();
                videoPlayer.Stop();
                videoPlayer.targetTexture.DiscardContents();
                videoPlayer.targetTexture.Release();
            }
            gameManager.NextStep(gameID);
        }

        /// <summary>
        /// Makes the texture the active target, clears its colour and depth to transparent, then
        /// restores the previous active target so other rendering is unaffected.
        /// </summary>
        public void ClearOutRenderTexture(RenderTexture renderTexture)
        {
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = renderTexture;
            GL.Clear(true, true, Color.clear);
            RenderTexture.active = previous;
        }

        /// <summary>
        /// Looks up the question clip in the "audio" group by resource name; callers pass the
        /// round's answer id.
        /// </summary>
        private AudioClip SetQuestionAudioClip(int pos)
        {
            List<Audio_Details> audios;
            if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("audio", out audios))
            {
                for (int i = 0; i < audios.Count; i++)
                {
                    if (audios[i].resourceName.Equals(pos.ToString()))
                    {
                        return audios[i].audio;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Starts the clip after a 0.2-second lead, waits for its full length and then restarts the
        /// idle countdown. When no clip is found, nothing waits and the countdown is not restarted
        /// here.
        /// </summary>
        private IEnumerator PlayQuestionClip(int pos)
        {
            AudioClip clip = SetQuestionAudioClip(pos);
            if (clip != null)
            {
                yield return new WaitForSeconds(0.2f);
                SoundManager.instance.PlayClip(clip);
                yield return new WaitForSeconds(clip.length);
                countdownTime = 0f;
                canPlayQuestionVoice = true;
            }
        }

        /// <summary>
        /// Answer clips share the "step"+round key with the answer sprites but come from the audio
        /// groups, and are matched by the tapped index.
        /// </summary>
        private AudioClip SetAnswerAudioClip(int pos, int name)
        {
            List<Audio_Details> audios;
            if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("step" + pos, out audios))
            {
                for (int i = 0; i < audios.Count; i++)
                {
                    if (audios[i].resourceName.Equals(name.ToString()))
                    {
                        return audios[i].audio;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The callback runs after the clip ends, or at once when there is no clip.
        /// </summary>
        private IEnumerator PlayAnswerClip(int pos, int name, Action action)
        {
            AudioClip clip = SetAnswerAudioClip(pos, name);
            if (clip != null)
            {
                SoundManager.instance.PlayClip(clip);
                yield return new WaitForSeconds(clip.length);
            }
            action?.Invoke();
        }

        /// <summary>
        /// Writes partial credit for the current round into slot temp - 1. With three correct
        /// images, one correct tap gives 33.3 and the third gives 100.
        /// </summary>
        private void CalcPoint()
        {
            if (number < counter)
            {
                Debug.Log(temp);
                roundPoint = (float)number / counter * 100f;
                ResultQA.pointPerRound[temp - 1] = roundPoint;
                return;
            }
            if (number == counter)
            {
                roundPoint = 100f;
                ResultQA.pointPerRound[temp - 1] = 100f;
            }
        }

        /// <summary>
        /// Counts frame time up to about 32 seconds. If checkCoolDown is set first, it reports
        /// false and stops; otherwise it reports true once the time has passed.
        /// </summary>
        private IEnumerator TimerCountdown(Action<bool> action)
        {
            float countdown = 0f;
            while (countdown <= 32f)
            {
                if (checkCoolDown)
                {
                    action(false);
                    yield break;
                }
                countdown += Time.deltaTime;
                yield return null;
            }
            if (countdown >= 32f)
            {
                action(true);
            }
        }

        /// <summary>
        /// The same pattern with a 3-second limit, cancelled by checkTimeToHelp, which any tap
        /// sets.
        /// </summary>
        private IEnumerator WaitForShowHelp(Action<bool> action)
        {
            float elapsedTime = 0f;
            while (elapsedTime <= 3f)
            {
                if (checkTimeToHelp)
                {
                    action(false);
                    yield break;
                }
                elapsedTime += Time.deltaTime;
                yield return null;
            }
            if (elapsedTime >= 3f)
            {
                action(true);
            }
        }

        /// <summary>
        /// Counts the replay before playing it, so CheckToPlayRepeat's limit of 2 allows three
        /// replays per round.
        /// </summary>
        private IEnumerator PlayQuesVoice()
        {
            repeatTime++;
            yield return StartCoroutine(PlayQuestionClip(idQuesAns));
        }

        /// <summary>
        /// Lets another component advance the quiz by one round, or finish it, through the same
        /// path a completed round takes.
        /// </summary>
        public void BindFromOtherScript()
        {
            StartCoroutine(Binding());
        }

        public void EnableCoolDown()
        {
            canPlayQuestionVoice = false;
            checkTimeToHelp = true;
        }

        /// <summary>
        /// Only a timeout (true) shows the fill bar and sets it to its maximum; a round finished in
        /// time does nothing.
        /// </summary>
        private void StartProgress(bool result)
        {
            if (result)
            {
                form.fillbar.progress.SetActive(true);
                form.fillbar.SetTimeToMax();
                form.fillbar.SetValueRun(false);
            }
        }

        /// <summary>
        /// Places the hand on the button of the first correct answer, offset by (102, -84). The
        /// Sign component is added so that CheckHelperExist finds it and later taps and rounds can
        /// hide it.
        /// </summary>
        private void ShowHelper(bool res)
        {
            if (res)
            {
                GameObject hand = Instantiate(form.helper.handPoint, form.btn[ResultQA.res1[0]].transform);
                hand.transform.localPosition = new Vector3(102f, -84f, 0f);
                hand.AddComponent<Sign>();
                hand.SetActive(true);
            }
        }

        /// <summary>
        /// Runs every frame. After 12 seconds without a tap it replays the question, and it stops
        /// counting until PlayQuestionClip sets the flag again at the end of the clip.
        /// </summary>
        private void CheckToPlayRepeat()
        {
            if (canPlayQuestionVoice)
            {
                countdownTime += Time.deltaTime;
                if (countdownTime >= 12f && repeatTime <= 2)
                {
                    canPlayQuestionVoice = false;
                    StartCoroutine(PlayQuesVoice());
                }
            }
        }

        private InfoPerRound CreateInfoPerRound(string contentString, float point)
        {
            InfoPerRound info = new InfoPerRound();
            info.content = contentString;
            info.point = point;
            Debug.Log(point);
            return info;
        }

        /// <summary>
        /// Returns the first non-empty text among the round's resources, or an empty string when
        /// there is none.
        /// </summary>
        private string GetContentPerRound(List<Node> list)
        {
            string text = "";
            for (int i = 0; i < list.Count; i++)
            {
                if (!string.IsNullOrEmpty(list[i].text))
                {
                    text = list[i].text;
                    break;
                }
            }
            return text;
        }

        /// <summary>
        /// Maps a character code to the integer value of the CharacterID.TypeChar member of that
        /// name, which is used as an index into gameManager.listCharacter; Enum.Parse throws on a
        /// name that is not a member.
        /// </summary>
        private int ReturnIndexOfACharacter(string codeName)
        {
            return (int)Enum.Parse(typeof(CharacterID.TypeChar), codeName);
        }

        /// <summary>
        /// Character objects are named after their code when created, so an object whose name
        /// matches req.code is reused rather than created again. Both paths apply the idle
        /// animation's scale, place the object at z = -1, loop the idle animation if the skeleton
        /// has it, and tween to its first target position over 2 seconds.
        /// </summary>
        private void SetCharacters(Character req)
        {
            if (characters.Exists(character => character.name.Equals(req.code)))
            {
                for (int i = 0; i < characters.Count; i++)
                {
                    if (characters[i].name.Equals(req.code))
                    {
                        AnimDescription idleAnim = req.resource.Find(anim => anim.status.Equals("idle"));
                        characters[i].transform.localScale = Vector3.one * idleAnim.scale;
                        characters[i].transform.localPosition = new Vector3(req.localPos[0].x, req.localPos[0].y, -1f);
                        characters[i].SetActive(true);
                        SkeletonGraphic skeleton = characters[i].GetComponent<SkeletonGraphic>();
                        if (skeleton != null && Array.Exists(skeleton.Skeleton.Data.Animations.ToArray(), anim => anim.Name.Equals(idleAnim.action)))
                        {
                            skeleton.AnimationState.SetAnimation(0, idleAnim.action, true);
                        }
                        if (idleAnim.targetPos != null && idleAnim.targetPos.Count > 0)
                        {
                            characters[i].transform.DOLocalMove(new Vector3(idleAnim.targetPos[0].x, idleAnim.targetPos[0].y, -1f), 2f);
                        }
                    }
                    else if (!listNameChars[idQuesAns].Exists(c => c.code.Equals(characters[i].name)))
                    {
                        characters[i].SetActive(false);
                    }
                }
                return;
            }

            // No object carries this code yet: a new one is made from the prefab chosen by the
            // code and kept in characters for later rounds.
            GameObject newCharacter = Instantiate(gameManager.listCharacter[ReturnIndexOfACharacter(req.code)], form.characterRoot.transform);
            newCharacter.name = req.code;
            AnimDescription idle = req.resource.Find(anim => anim.status.Equals("idle"));
            newCharacter.transform.localScale = Vector3.one * idle.scale;
            newCharacter.transform.localPosition = new Vector3(req.localPos[0].x, req.localPos[0].y, -1f);
            SkeletonGraphic newSkeleton = newCharacter.GetComponent<SkeletonGraphic>();
            if (newSkeleton != null && Array.Exists(newSkeleton.Skeleton.Data.Animations.ToArray(), anim => anim.Name.Equals(idle.action)))
            {
                newSkeleton.AnimationState.SetAnimation(0, idle.action, true);
            }
            if (idle.targetPos != null && idle.targetPos.Count > 0)
            {
                newCharacter.transform.DOLocalMove(new Vector3(idle.targetPos[0].x, idle.targetPos[0].y, -1f), 2f);
            }
            characters.Add(newCharacter);
        }

        private IEnumerator SetAnimTrueAnswer(Character req)
        {
            yield return PlayReactionAnim(req, "true");
        }

        private IEnumerator SetAnimFalseAnswer(Character req)
        {
            yield return PlayReactionAnim(req, "false");
        }

        /// <summary>
        /// Acts only on the first object named req.code. It applies the reaction's scale and move,
        /// plays the reaction once, waits for it to finish, then loops idle again; when the
        /// skeleton lacks the reaction it does not wait.
        /// </summary>
        private IEnumerator PlayReactionAnim(Character req, string status)
        {
            List<GameObject> allCharacter = characters;
            for (int i = 0; i < allCharacter.Count; i++)
            {
                if (!req.code.Equals(allCharacter[i].name))
                {
                    continue;
                }
                AnimDescription idleAnim = req.resource.Find(anim => anim.status.Equals("idle"));
                AnimDescription reactionAnim = req.resource.Find(anim => anim.status.Equals(status));
                allCharacter[i].transform.localScale = Vector3.one * reactionAnim.scale;
                if (reactionAnim.targetPos != null && reactionAnim.targetPos.Count > 0)
                {
                    allCharacter[i].transform.DOLocalMove(new Vector3(reactionAnim.targetPos[0].x, reactionAnim.targetPos[0].y, -1f), 2f);
                }
                SkeletonGraphic skeleton = allCharacter[i].GetComponent<SkeletonGraphic>();
                if (skeleton != null && Array.Exists(skeleton.Skeleton.Data.Animations.ToArray(), anim => anim.Name.Equals(reactionAnim.action)))
                {
                    var trackEntry = skeleton.AnimationState.SetAnimation(0, reactionAnim.action, false);
                    yield return new WaitForSpineAnimationComplete(trackEntry);
                    skeleton.AnimationState.SetAnimation(0, idleAnim.action, true);
                }
                yield break;
            }
        }

        /// <summary>
        /// GetAllCharacterInfo gives every round an entry, possibly empty; an empty list hides
        /// every character object.
        /// </summary>
        private void SetCharactersInRound(int round)
        {
            if (listNameChars.Values.Count > 0)
            {
                List<Character> roundCharacters = listNameChars[round];
                if (roundCharacters.Count > 0)
                {
                    foreach (Character character in roundCharacters)
                    {
                        SetCharacters(character);
                    }
                }
                else
                {
                    foreach (GameObject character in characters)
                    {
                        character.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// The reactions run as separate coroutines and are not awaited, so they play alongside the
        /// answer clip that CheckCondition starts next.
        /// </summary>
        private void SetAllTrueAnim(int round)
        {
            if (listNameChars.Values.Count > 0)
            {
                List<Character> roundCharacters = listNameChars[round];
                if (roundCharacters.Count > 0)
                {
                    foreach (Character character in roundCharacters)
                    {
                        StartCoroutine(SetAnimTrueAnswer(character));
                    }
                }
            }
        }

        private void SetAllFalseAnim(int round)
        {
            if (listNameChars.Values.Count > 0)
            {
                List<Character> roundCharacters = listNameChars[round];
                if (roundCharacters.Count > 0)
                {
                    foreach (Character character in roundCharacters)
                    {
                        StartCoroutine(SetAnimFalseAnswer(character));
                    }
                }
            }
        }

        /// <summary>
        /// Builds one list per round id holding the characters whose id matches it. A round id that
        /// appears twice makes Dictionary.Add throw.
        /// </summary>
        private void GetAllCharacterInfo()
        {
            List<int> roundIds = new List<int>();
            foreach (Answer answer in data.answers)
            {
                roundIds.Add(answer.id.Value);
            }
            foreach (int roundId in roundIds)
            {
                List<Character> roundCharacters = new List<Character>();
                for (int i = 0; i < data.characters.Count; i++)
                {
                    if (data.characters[i].id == roundId)
                    {
                        roundCharacters.Add(data.characters[i]);
                    }
                }
                listNameChars.Add(roundId, roundCharacters);
            }
        }

        /// <summary>
        /// Includes inactive children, so a hand that has only been hidden still counts as
        /// existing.
        /// </summary>
        private bool CheckHelperExist()
        {
            return GetComponentInChildren<Sign>(true) != null;
        }

        /// <summary>
        /// Items from earlier rounds are hidden but kept in selection. New items are made from the
        /// first selection entry whose id matches the round, using the "select"+round sprites and
        /// each resource's localPos.
        /// </summary>
        private void AddSelectionItem(int round)
        {
            if (selection.Count > 0)
            {
                foreach (GameObject item in selection)
                {
                    item.SetActive(false);
                }
            }
            if (data.selections != null && data.selections.Count > 0)
            {
                AdditionalItems items = data.selections.Where(x => x.id == round).FirstOrDefault();
                if (items != null)
                {
                    for (int i = 0; i < items.resource.Count; i++)
                    {
                        GameObject item = Instantiate(form.prefabSelection, form.selectionRoot.transform);
                        Image itemImage = item.GetComponent<Image>();
                        itemImage.sprite = SetSpriteSelectionDirect(round, i);
                        itemImage.type = Image.Type.Simple;
                        itemImage.SetNativeSize();
                        itemImage.rectTransform.localPosition = items.resource[i].localPos;
                        selection.Add(item);
                    }
                }
            }
        }

        private Sprite SetSpriteSelectionDirect(int round, int pos)
        {
            List<Sprite_Details> sprites;
            if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("select" + round, out sprites))
            {
                for (int i = 0; i < sprites.Count; i++)
                {
                    if (sprites[i].resourceName.Equals(pos.ToString()))
                    {
                        return sprites[i].sprite;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the round's answer index parsed from its text form, or -1 when the answer, its
        /// index or the parse is missing.
        /// </summary>
        private int GetAnswerIndexPerRound(int round)
        {
            int index = -1;
            Answer answer = data.answers.Where(x => x.id == round).FirstOrDefault();
            int parsed;
            if (answer != null && answer.index != null && int.TryParse(answer.index.ToString(), out parsed))
            {
                index = parsed;
            }
            return index;
        }

        private int GetCharacterIndexPerRound(int round)
        {
            int index = -1;
            Character character = data.characters.Where(x => x.id == round).FirstOrDefault();
            int parsed;
            if (character != null && character.index != null && int.TryParse(character.index.ToString(), out parsed))
            {
                index = parsed;
            }
            return index;
        }

        private int GetSelectionIndexPerRound(int round)
        {
            int index = -1;
            AdditionalItems items = data.selections.Where(x => x.id == round).FirstOrDefault();
            int parsed;
            if (items != null && items.index != null && int.TryParse(items.index.ToString(), out parsed))
            {
                index = parsed;
            }
            return index;
        }

        /// <summary>
        /// Moves each root to the end of the sibling list in ascending index order, so the highest
        /// index is drawn on top. With answer 2, character 0 and selection -1 the order is
        /// selection, character, answer; OrderBy is stable, so ties keep the answer, character,
        /// selection order. maxIndexRoot is moved last so it stays above all three.
        /// </summary>
        private void SortBySiblingIndex(int round)
        {
            Dictionary<string, int> indexes = new Dictionary<string, int>();
            indexes.Add("answer", GetAnswerIndexPerRound(round));
            indexes.Add("character", GetCharacterIndexPerRound(round));
            indexes.Add("selection", GetSelectionIndexPerRound(round));

            SetRootAsLastSibling(indexes.OrderBy(x => x.Value).First().Key);
            SetRootAsLastSibling(indexes.OrderBy(x => x.Value).Skip(1).First().Key);
            SetRootAsLastSibling(indexes.OrderBy(x => x.Value).Last().Key);
            form.maxIndexRoot.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Keys other than the three root names are ignored.
        /// </summary>
        private void SetRootAsLastSibling(string key)
        {
            switch (key)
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
            }
        }
    }
}
