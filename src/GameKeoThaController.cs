/*
 * Runs one drag-and-drop quiz round by round, using the question, answer, character and selection
 * data looked up by gameId and the sprites, audio and video preloaded for that id. Start lays out
 * the background and layers, then PlayGame builds each question, plays its audio and unlocks
 * dragging, while waitProgress acts as an idle timer that ends the round with no points. Right and
 * wrong drops reach the class through SoundTrue and SoundFalse, which score the round in shared
 * upPoint results and play character animations. The round counter cauHoiHienTai advances only in
 * the timer and success paths, and after the last question the averaged score and play time are
 * stored before the manager moves to the next step.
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
public class GameKeoThaController : MonoBehaviour
{
    
    #region Variable

        /// <summary>
        /// Set in Awake, so it refers to the most recently woken controller.
        /// </summary>
        public static GameKeoThaController instance;
        StatusManagerWhilePlayingGame gameManager;
        Data data;
        /// <summary>
        /// Awake reads this id to fetch the data, so it must already hold the right value when
        /// Awake runs; every resource lookup also keys on its string form.
        /// </summary>
        [HideInInspector]
        public int gameId;
        /// <summary>
        /// Characters spawned for the current question, in the same order as their matching entries
        /// in data.characters; the animation coroutines index into it by that order.
        /// </summary>
        public List<GameObject> listCharacter = new List<GameObject>();
        public Image bg ;
        public RawImage VideoNen;
        public GameObject ItemGameKeoThaPrefab;
        public Transform transformAns;
        public Text CauHoiTrenTongCauHoi;
        public GameObject Progress;
        public Transform PlaceVungChon;
        public Transform CharacterTransform;
        public GameObject itemSelection;
        public Transform SlectionTranform;
        public int cauHoiHienTai;
        /// <summary>
        /// Raised only after the question audio has finished and lowered while it plays.
        /// </summary>
        public bool CheckKeoItem = false;
        public Coroutine corWaitProgress;
        public int diem;
        /// <summary>
        /// When set at the time of a right drop, the round scores 50 instead of 100.
        /// </summary>
        public bool checkNuaDiem = false;
        public int diem1Cau = 0;
        public int  tongCauHoi;

        //Guide
        public GameObject Guides;
        public GameObject HandGuide;
        public GameObject CircleGuide;
        public GameObject LineRender;
        public Coroutine cortinHuongDan;
        public GameObject LopPhu;
        Tween tweenHandGuide;
        /// <summary>
        /// Holds the two slider countdown tweens from waitProgress so that starting a new question
        /// can kill them.
        /// </summary>
        public Tween[] tweenCountDown = new Tween [2];

        /// <summary>
        /// Seconds the guide hand takes to travel from the correct item to the target area.
        /// </summary>
        public int TimeOutHandGuide = 3;


        //Điều kiện để thêm phần tử vào mảng ans
        int addPhanTu;
        /// <summary>
        /// Cleared on a right drop, which stops the triple-tap shortcut from rebuilding the guide.
        /// </summary>
        bool isPlaying;
        int countTouch;
        /// <summary>
        /// Time of the first tap in the current group of three.
        /// </summary>
        float timeTouchDauTien = 0f;
        /// <summary>
        /// Lowered once at game end, which freezes timePlay so the stored play time excludes the
        /// final delay.
        /// </summary>
        bool isCheckTime = true;

        public Coroutine cortinTrueSound, cortinFalseSound, cortinTrue, cortinFalse;

        float timePlay;

        /// <summary>
        /// Number of character animation coroutines still running for a right drop; the one that
        /// brings it to zero advances the game.
        /// </summary>
        int soCortinTrue;

    #endregion

    #region Unity Callback

        void Awake()
        {
            // The data lookup sits here rather than in Start so that the dictionary entry is read
            // before Start needs it.
            instance = this;
            gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
            data = APIRequest.instance.dicData[this.gameId.ToString()];
        }

        void Update()
        {
            // Accumulates total play time in seconds, later rounded into the upPoint time field.
            if(isCheckTime){
                timePlay += Time.deltaTime;
            }
            // Counts taps in groups of three. For taps at 5.0, 5.4 and 5.8 seconds the gap is 0.8,
            // under 1.0, so the guide is rebuilt; if the third came at 6.2 the group is discarded
            // and the next tap opens a new group.
            if(Input.GetMouseButtonDown(0))
            {
                if(countTouch == 0)
                {
                    timeTouchDauTien = Time.time;
                }
                countTouch++;
                if(countTouch == 3)
                {
                    countTouch = 0;
                    if(Time.time - timeTouchDauTien < 1.0f)
                    {
                        // The guide only restarts while a question is in play and after the first
                        // guide coroutine has been started, which happens only on question 0.
                        if(isPlaying && cortinHuongDan != null)
                        {
                            StopCoroutine(cortinHuongDan);
                            Destroy(Guides);
                            // Passing false skips the three-second delay, so the hint shows at
                            // once.
                            cortinHuongDan = StartCoroutine(creatHuongDan(false));
                        }
                    }
                }
            }
        }

        void Start()
        {
            isCheckTime = true;
            // The background sprite is swapped only when the data names an image and a sprite
            // group keyed "bg" has been preloaded.
            if(!string.IsNullOrEmpty(data.image))
            {
                var img = bg.GetComponent<Image>();
                if (GameDataPool.resources[this.gameId.ToString()].allSprite.TryGetValue("bg", out var sprites))
                {
                    img.sprite = sprites[0].sprite;
                }
            }
            if (!string.IsNullOrEmpty(data.video) && GameDataPool.resources[this.gameId.ToString()].allVideo.TryGetValue("videoBg", out var videos))
            {
                VideoNen.gameObject.SetActive(true);
                var videoPlayer = VideoNen.GetComponent<VideoPlayer>();
                videoPlayer.url = videos[0].url_Video;
                videoPlayer.Play();
            }
            // diem1Cau is 100 divided by the question count using integer math; with 3 questions
            // it is 33.
            tongCauHoi = data.questions.Count;
            diem1Cau = 100/tongCauHoi;
            // The first entry's index places the whole layer: an index of 1 gives sibling index 3,
            // and a missing index or empty list falls back to 2, keeping the layers above the
            // first two children.
            if(data.answers.Count > 0)
            {
                if(data.answers[0].index != null)
                {
                    transformAns.SetSiblingIndex(int.Parse(data.answers[0].index.ToString()) + 2);
                }
                else
                {
                    transformAns.SetSiblingIndex(2);
                }
            }
            else
            {
                transformAns.SetSiblingIndex(2);
            }
            if(data.characters.Count > 0)
            {
                if(data.characters[0].index != null)
                {
                    CharacterTransform.SetSiblingIndex(int.Parse(data.characters[0].index.ToString()) + 2);
                }
                else
                {
                    CharacterTransform.SetSiblingIndex(2);
                }
            }
            else
            {
                CharacterTransform.SetSiblingIndex(2);
            }
            if(data.selections.Count > 0)
            {
                if(data.selections[0].index != null)
                {
                    SlectionTranform.SetSiblingIndex(int.Parse(data.selections[0].index.ToString()) + 2);
                }
                else
                {
                    SlectionTranform.SetSiblingIndex(2);
                }
            }
            else
            {
                SlectionTranform.SetSiblingIndex(2);
            }
            // Starts with question 0 by parameter; the field cauHoiHienTai is not set here.
            PlayGame(0);
        }

    #endregion

    #region Common Method

        /// <summary>
        /// Widens the object's width by how far the screen aspect differs from 1334 by 750 (about
        /// 1.779), damped by 1.8. On a 2436 by 1125 screen the aspect rounds to 2.165, giving 1 +
        /// 0.386 / 1.8, about 1.214, so the width grows by about 21 percent; on 4:3 it shrinks to
        /// about 0.752. Height is left unchanged.
        /// </summary>
        void setRectTranform(GameObject gameObj)
        {
            float widthScreenDefault = 1334 / 750f;
            float widthScreenFit = (float)Screen.width / Screen.height;
            float scaleFactor = 1 + (float)((Math.Round(widthScreenFit, 3) - Math.Round(widthScreenDefault, 3)) / 1.8f);
            gameObj.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObj.GetComponent<RectTransform>().sizeDelta.x * scaleFactor, gameObj.GetComponent<RectTransform>().sizeDelta.y);
        }

        /// <summary>
        /// Runs the setup as a coroutine so it can wait for the question audio before dragging
        /// opens.
        /// </summary>
        public void PlayGame(int cauHoiHienTai)
        {
            StartCoroutine(DelayPlayGame(cauHoiHienTai));
        }

        /// <summary>
        /// The parameter shadows the field: the question built here comes from the argument, while
        /// the timer and scoring methods read the field, so the advance paths raise the field
        /// before calling PlayGame.
        /// </summary>
        IEnumerator DelayPlayGame(int cauHoiHienTai)
        {
            // The overlay goes up and dragging is blocked for the whole setup and audio playback.
            LopPhu.SetActive(true);
            Progress.SetActive(false);
            CheckKeoItem = false;

            // Unity defers Destroy to the end of the frame, so destroying children while iterating
            // over them is allowed.
            foreach(Transform child in transformAns)
            {
                Destroy(child.gameObject);
            }

            if(cortinTrueSound != null)
            {
                StopCoroutine(cortinTrueSound);
            }
            if(cortinFalseSound != null)
            {
                StopCoroutine(cortinFalseSound);
            }
            if(corWaitProgress != null)
            {
                StopCoroutine(corWaitProgress);
            }

            // Both countdown tweens are killed together, but only when the first one is still
            // running.
            if(tweenCountDown[0]!=null && tweenCountDown[0].IsPlaying())
            {
                tweenCountDown[0].Kill();
                tweenCountDown[1].Kill();
            }

            foreach(Transform child in SlectionTranform)
            {
                Destroy(child.gameObject);
            } 
            if(data.selections.Count != 0)
            {
                foreach(AdditionalItems item in data.selections)
                {
                    // Selection entries are matched to questions by id, which is one-based, so
                    // question 0 uses id 1.
                    if(item.id == cauHoiHienTai + 1)
                    {
                        for( int i = 0; i < item.resource.Count; i++)
                        {
                            GameObject newSelection = Instantiate(itemSelection, SlectionTranform);
                            newSelection.transform.localPosition = item.resource[i].localPos;
                            // Each resource index i needs a sprite named i inside the "select"
                            // group for that id.
                            newSelection.GetComponent<Image>().sprite = GameDataPool.resources[this.gameId.ToString()].allSprite[$"select{item.id}"].First(a => a.resourceName.Equals(i.ToString())).sprite;
                            newSelection.GetComponent<Image>().SetNativeSize();
                        }
                    }
                }
            }
            InstantiateCharacter(cauHoiHienTai + 1);
            CauHoiTrenTongCauHoi.text = (cauHoiHienTai + 1) + "/" + tongCauHoi;
            // The drop target's sprite is found by the one-based question number inside the
            // "quesImg" group.
            PlaceVungChon.GetComponent<Image>().sprite = GameDataPool.resources[this.gameId.ToString()].allSprite[$"quesImg"].First(a=>a.resourceName.Equals((cauHoiHienTai+ 1).ToString())).sprite;
            PlaceVungChon.GetComponent<Image>().SetNativeSize();
            PlaceVungChon.localPosition = data.questions[cauHoiHienTai].localPos;    
            List<Node> listNode = data.answers[cauHoiHienTai].resource;
            for(var i = 0; i < data.answers[cauHoiHienTai].resource.Count; i++)
            {
                GameObject itemGameObject = Instantiate(ItemGameKeoThaPrefab, transformAns);
                // Item sprites come from the "step" group of the answer id and are named by item
                // index, matching the order of the answer resources.
                itemGameObject.GetComponent<Image>().sprite = GameDataPool.resources[this.gameId.ToString()].allSprite[$"step{data.answers[cauHoiHienTai].id}" ].First(a=>a.resourceName.Equals(i.ToString())).sprite;
                itemGameObject.transform.localPosition = listNode[i].localPos[0];
                // The hidden label holds the answer's true or false value as text; creatHuongDan
                // reads it back to find the correct item.
                itemGameObject.transform.GetChild(0).GetComponent<Text>().text = listNode[i].value.ToString();
                // startPos and idInRound are given to the drag component, with idInRound matching
                // the resource index that ReturnPosTrueValue returns.
                itemGameObject.GetComponent<ItemDragDropGameKeoTha>().startPos = listNode[i].localPos[0];
                itemGameObject.GetComponent<ItemDragDropGameKeoTha>().idInRound = i;
                itemGameObject.GetComponent<Image>().SetNativeSize();
                // Each item pulses between its own scale and 0.9 forever.
                itemGameObject.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InCubic);
            }

            isPlaying = true;
            // The question audio is chosen by the question's id within the "audio" group, and the
            // wait below lasts as long as the clip now loaded on the music source.
            SoundManager.instance.PlayClip(GameDataPool.resources[this.gameId.ToString()].allAudio["audio"].First(a=>a.resourceName.Equals(data.questions[cauHoiHienTai].id.ToString())).audio);
            yield return new WaitForSeconds(SoundManager.instance.musicSource.clip.length);
            LopPhu.SetActive(false);
            CheckKeoItem = true;

            // The hint appears automatically only on the first question, after a three-second
            // delay.
            if(cauHoiHienTai == 0)
            {
                cortinHuongDan = StartCoroutine(creatHuongDan(true));
            }
            foreach(Transform child in transformAns)
            {
                // Items are made draggable only after the audio has ended.
                child.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            // Restarts the idle timer for this question; a right drop stops it.
            corWaitProgress = StartCoroutine(waitProgress());
        }
        /// <summary>
        /// Draws a hint for the first item whose label reads true: a faint circle on the target, a
        /// brighter circle on the item, and a hand moving from item to target.
        /// </summary>
        IEnumerator creatHuongDan(bool wait)
        {
            if(wait)
            {
                yield return new WaitForSeconds(3);
            }
            //Tạo đường cho người chơi
            foreach(Transform child in transformAns)
            {
                if(child.GetChild(0).GetComponent<Text>().text.ToLower() == "true")
                {
                    // Created at the scene root, not under this controller, so OnDestroy and
                    // OnDisable destroy it by hand.
                    Guides = new GameObject("Guide" );
                    GameObject lineRender = Instantiate(LineRender,Guides.transform);
                    GameObject circle1 = Instantiate(CircleGuide);
                    // Each circle is placed in world space while parented here and then moved
                    // under Guides; SetParent keeps world position by default.
                    circle1.transform.SetParent(this.transform);
                    circle1.transform.position = PlaceVungChon.position;
                    circle1.transform.SetParent(Guides.transform);
                    circle1.GetComponent<SpriteRenderer>().DOFade(0.3f, 0f);
                    GameObject circle2 = Instantiate(CircleGuide);
                    circle2.transform.SetParent(this.transform);
                    circle2.transform.position = child.transform.position;
                    circle2.transform.SetParent(Guides.transform);
                    circle2.GetComponent<SpriteRenderer>().DOFade(0.3f, 0f);
                    circle2.GetComponent<SpriteRenderer>().DOFade(0.8f, 0.35f);
                    GameObject hand = Instantiate(HandGuide,Guides.transform);
                    hand.transform.position = circle2.transform.position;
                    
                    
                    // When the hand arrives, the target circle brightens over 0.35 seconds, and
                    // then the whole guide is destroyed.
                    tweenHandGuide = hand.transform.DOMove(circle1.transform.position, TimeOutHandGuide).OnComplete(()=>
                    {
                        circle1.GetComponent<SpriteRenderer>().DOFade(0.8f, 0.35f).OnComplete(()=>
                        {
                            Destroy(Guides);
                        });
                    });
                    // Adds the hand's position as a new line point every 0.1 seconds, so a
                    // three-second move leaves a trail of about 30 points.
                    while(tweenHandGuide.IsPlaying())
                    {
                        lineRender.GetComponent<LineRenderer>().positionCount = (lineRender.GetComponent<LineRenderer>().positionCount + 1);
                        lineRender.GetComponent<LineRenderer>().SetPosition(lineRender.GetComponent<LineRenderer>().positionCount -1, hand.transform.position);
                        yield return new WaitForSeconds(0.1f);
                    }
                    // Only one guide is drawn even if several items read true.
                    break;
                }
            }
            
        }
        /// <summary>
        /// Idle path for a question: after 10 seconds with no right drop, the question audio is
        /// replayed behind the overlay, and then two sliders count down from 1 to 0 over another 10
        /// seconds.
        /// </summary>
        IEnumerator waitProgress()
        {
            
            Progress.SetActive(false);
            yield return new WaitForSeconds(10f);
            if(cortinTrueSound != null)
            {
                StopCoroutine(cortinTrueSound);
            }
            if(cortinFalseSound != null)
            {
                StopCoroutine(cortinFalseSound);
            }
            // Dragging is paused while the question is repeated.
            CheckKeoItem = false;
            LopPhu.SetActive(true);
            SoundManager.instance.PlayClip(GameDataPool.resources[this.gameId.ToString()].allAudio["audio"].First(a=>a.resourceName.Equals(data.questions[cauHoiHienTai].id.ToString())).audio);
            yield return new WaitForSeconds(SoundManager.instance.musicSource.clip.length);
            LopPhu.SetActive(false);
            CheckKeoItem = true;

            Progress.SetActive(true);
            Progress.transform.GetChild(0).GetComponent<Slider>().value = 1;
            Progress.transform.GetChild(1).GetComponent<Slider>().value = 1;
            tweenCountDown[0] = Progress.transform.GetChild(0).GetComponent<Slider>().DOValue(0, 10);
            tweenCountDown[1] = Progress.transform.GetChild(1).GetComponent<Slider>().DOValue(0, 10);
            // Only the first slider's tween is awaited; both share the same 10-second duration.
            yield return tweenCountDown[0].WaitForCompletion();
            // This last-question check uses the question count, unlike the success paths, which
            // use the answer count.
            if(cauHoiHienTai < tongCauHoi -1)
            {
                if(APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(cauHoiHienTai.ToString()))
                {
                    // A timed-out round is recorded with the correct answer's text and 0 points,
                    // overwriting any earlier entry for this round.
                    APIRequest.instance.upPoint.steps[gameId.ToString()].result[cauHoiHienTai.ToString()] = CreateInfoPerRound(data.answers[cauHoiHienTai].resource[ReturnPosTrueValue(cauHoiHienTai)].text, 0);

                }
                else APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(cauHoiHienTai.ToString(), CreateInfoPerRound(data.answers[cauHoiHienTai].resource[ReturnPosTrueValue(cauHoiHienTai)].text, 0));
                cauHoiHienTai ++;
                PlayGame(cauHoiHienTai);
            }
            else
            {
                // The final point is the integer average of diem; for rounds scoring 100, 50 and 0
                // it is 150 / 3 = 50.
                Debug.Log("Diem trung binh game 3:  " + diem/tongCauHoi);
                isCheckTime = false;
                APIRequest.instance.upPoint.steps[gameId.ToString()].point = (diem/tongCauHoi);
                APIRequest.instance.upPoint.steps[gameId.ToString()].time = Mathf.RoundToInt(timePlay);
                APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = "Game Keo Tha";
                GameOver();
            }
        }
        /// <summary>
        /// Returns the index of the first resource whose value is true, or 0 if none is; for values
        /// false, true, true it returns 1.
        /// </summary>
        int ReturnPosTrueValue(int round)
        {
            List<Node> listNode = data.answers[round].resource;
            for(int i = 0; i < listNode.Count; i++)
            {
                if(listNode[i].value == true)
                {
                    return i;
                }
            }
            return 0;
        }
    #endregion

    #region Character Method

        /// <summary>
        /// Replaces the previous question's characters with those whose id equals the one-based
        /// round, building each from the manager's prefab list.
        /// </summary>
        void InstantiateCharacter(int round)
        {
            foreach (var item in listCharacter)
            {
                Destroy(item);
            }
            listCharacter = new List<GameObject>();

            foreach(var item in data.characters)
            {
                if(item.id == round)
                {
                    // The character code is parsed as a CharacterID.TypeChar name, and its numeric
                    // value is the prefab index.
                    GameObject character = Instantiate(gameManager.listCharacter[ReturnIndexOfACharacter(item.code)], CharacterTransform);
                    // z is set to -1 while x and y come from the first stored position.
                    character.transform.localPosition = new Vector3(item.localPos[0].x, item.localPos[0].y, -1);
                    listCharacter.Add(character);

                    for(int i = 0; i< item.resource.Count; i++)
                    {
                        List<AnimDescription> desList= item.resource;
                        // Only idle entries run here: an action other than show or hide becomes a
                        // looping Spine animation with a scale multiplier and an optional
                        // two-second move, hide makes the character invisible, and show does
                        // nothing.
                        if (desList[i].status == "idle")
                        {
                            if (desList[i].action != "show" && desList[i].action != "hide")
                            {
                                if (character.GetComponent<SkeletonGraphic>() != null)
                                    character.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, desList[i].action, true);
                                character.transform.localScale = character.transform.localScale * desList[i].scale;
                                if (desList[i].targetPos != null && desList[i].targetPos.Count > 0)
                                    character.transform.DOLocalMove(desList[i].targetPos[0], 2f);
                            }
                            else if(desList[i].action == "hide")
                            {
                                character.GetComponent<CanvasGroup>().alpha = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a wrong-drop animation for each character of the current question, using a
        /// counter that follows the order InstantiateCharacter used, so each coroutine drives its
        /// own spawned character.
        /// </summary>
        public void playAniFalse()
        {
            LopPhu.SetActive(false);
            Debug.Log(listCharacter.Count);
            int i = 0;
            foreach(var item in data.characters)
            {
                if(item.id == cauHoiHienTai + 1)
                {
                    // Only the last started coroutine is kept in cortinFalse.
                    cortinFalse = StartCoroutine(_playAniFalse(item, i));
                    i++;
                } 
            }
        }
        IEnumerator _playAniFalse(Character item, int index)
        {
            List<AnimDescription> desList = item.resource;
            for(int d = 0; d < desList.Count; d++)
            {
                // Runs only the entries marked false, in list order.
                if(desList[d].status == "false")
                {
                    if(desList[d].action == "show" || desList[d].action == "hide")
                    {
                        listCharacter[index].GetComponent<CanvasGroup>().DOFade(desList[d].alpha, 0.75f);
                        // A scale of 0 leaves the size unchanged; otherwise the scale is reset to
                        // unit size with the horizontal flip kept and then multiplied. For a local
                        // scale of -1.2 and a factor of 0.8 the result is (-0.8, 0.8, 0.8).
                        if (desList[d].scale != 0)
                        {
                            if (listCharacter[index].transform.localScale.x < 0)
                            {
                                listCharacter[index].transform.localScale = new Vector3(-1f, 1, 1);
                            }
                            else
                            {
                                listCharacter[index].transform.localScale = Vector3.one;
                            }
                            
                            listCharacter[index].transform.localScale = listCharacter[index].transform.localScale * desList[d].scale;
                        }
                        if (desList[d].targetPos != null && desList[d].targetPos.Count > 0)
                            listCharacter[index].transform.DOLocalMove(desList[d].targetPos[0], 2f);
                    }
                    else
                    {
                        // Plays the action once; this path sets a positive uniform scale, so a
                        // mirrored character is no longer flipped.
                        var newTrack = listCharacter[index].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, desList[d].action, false);
                        listCharacter[index].transform.localScale = Vector3.one * desList[d].scale;
                        if (desList[d].targetPos != null && desList[d].targetPos.Count > 0)
                            listCharacter[index].transform.DOLocalMove(desList[d].targetPos[0], 2f);
                        yield return new WaitForSpineAnimationComplete(newTrack);
                        // After the one-shot ends, every idle action is set on track 0 in turn, so
                        // the last idle entry is the one that loops.
                        for (int i = 0; i < desList.Count; i++)
                        {
                            if (desList[i].status == "idle")
                            {
                                listCharacter[index].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, desList[i].action, true);
                            } 
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles a right drop: it blocks the guide restart, stops the idle timer, scores the
        /// round, and starts the success animations that later move on to the next question.
        /// </summary>
        public void playAniTrue()
        {
            isPlaying = false;

            if(corWaitProgress != null)
            {
                StopCoroutine(corWaitProgress);
            }

            // A full drop adds 100 to diem and a flagged drop adds 50, and the result entry for
            // this round is created or overwritten with the correct answer's text.
            if(checkNuaDiem)
            {
                Debug.Log("Diem cau " + cauHoiHienTai + ": " + (50));
                diem += 50;
                if(APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(cauHoiHienTai.ToString()))
                {
                    APIRequest.instance.upPoint.steps[gameId.ToString()].result[cauHoiHienTai.ToString()] = CreateInfoPerRound(data.answers[cauHoiHienTai].resource[ReturnPosTrueValue( cauHoiHienTai)].text, 50);

                }
                else APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(cauHoiHienTai.ToString(), CreateInfoPerRound(data.answers[cauHoiHienTai].resource[ReturnPosTrueValue( cauHoiHienTai)].text, 50));
            }
            else
            {
                Debug.Log("Diem cau " + cauHoiHienTai + ": " + (100));
                diem += 100;
                if(APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(cauHoiHienTai.ToString()))
                {
                    APIRequest.instance.upPoint.steps[gameId.ToString()].result[cauHoiHienTai.ToString()] = CreateInfoPerRound(data.answers[cauHoiHienTai].resource[ReturnPosTrueValue(cauHoiHienTai)].text, 100);

                }
                else APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(cauHoiHienTai.ToString(), CreateInfoPerRound(data.answers[cauHoiHienTai].resource[ReturnPosTrueValue(cauHoiHienTai)].text, 100));
            }
            // Counted before the coroutines start, so each finishing coroutine can decrement it.
            soCortinTrue = data.characters.Count(c => c.id == cauHoiHienTai + 1);
            int index = 0;
            foreach(var item in data.characters)
            {
                if(item.id == cauHoiHienTai + 1)
                {
                    cortinTrue = StartCoroutine(_playAniTrue(item, index));
                    index++;
                } 
            }
            // With no characters for this question, nothing would advance the game, so delayTrue
            // does it after the answer sound.
            if(index == 0)
            {
                if(cortinTrueSound != null)
                {
                    StopCoroutine(cortinTrueSound);
                }
                StartCoroutine(delayTrue());
            }
        }

        /// <summary>
        /// Plays the right effect, waits half a second, then plays the clip named after the correct
        /// item's index in the answer's "step" audio group and waits for it before advancing; with
        /// no such clip it advances right away.
        /// </summary>
        IEnumerator delayTrue()
        {
            int id = data.answers[cauHoiHienTai].id.Value;
            int stt = ReturnPosTrueValue(cauHoiHienTai);
            SoundManager.instance.PlayFxSound("right");
            yield return new WaitForSeconds(0.5f);
            // The null-conditional makes a missing clip give null instead of throwing.
            var clip = GameDataPool.resources[this.gameId.ToString()].allAudio[$"step{id.ToString()}"].Find(a=>a.resourceName.Equals(stt.ToString()))?.audio;
            if(clip != null)
            {
                SoundManager.instance.PlayClip(clip);
                yield return new WaitForSeconds(SoundManager.instance.musicSource.clip.length);
                // Success paths compare against the answer count when deciding whether this was
                // the last question.
                if(cauHoiHienTai < data.answers.Count - 1)
                {
                    cauHoiHienTai ++;
                    PlayGame(cauHoiHienTai);
                }
                else
                {
                    Debug.Log("Diem trung binh game 3:  " + diem/tongCauHoi);
                    isCheckTime = false;
                    APIRequest.instance.upPoint.steps[gameId.ToString()].point = (diem/tongCauHoi);
                    APIRequest.instance.upPoint.steps[gameId.ToString()].time = Mathf.RoundToInt(timePlay);
                    APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = "Game Keo Tha";
                    GameOver();
                }
            }
            else
            {
                if(cauHoiHienTai < data.answers.Count - 1)
                {
                    cauHoiHienTai ++;
                    PlayGame(cauHoiHienTai);
                }
                else
                {
                    Debug.Log("Diem trung binh game 3:  " + diem/tongCauHoi);
                    isCheckTime = false;
                    APIRequest.instance.upPoint.steps[gameId.ToString()].point = (diem/tongCauHoi);
                    APIRequest.instance.upPoint.steps[gameId.ToString()].time = Mathf.RoundToInt(timePlay);
                    APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = "Game Keo Tha";
                    GameOver();
                }
            }
        }

        /// <summary>
        /// Runs the entries marked true for one character; unlike the wrong-drop version, a show or
        /// hide step waits for its 0.75-second fade before the next entry starts.
        /// </summary>
        IEnumerator _playAniTrue(Character item, int index)
        {
            List<AnimDescription> desList = item.resource;
            for(int i = 0; i < desList.Count; i++)
            {
                if(desList[i].status == "true")
                {
                    if(desList[i].action == "show" || desList[i].action == "hide")
                    {
                        var alphaTween = listCharacter[index].GetComponent<CanvasGroup>().DOFade(desList[i].alpha, 0.75f);
                        if (desList[i].scale != 0)
                        {
                            if (listCharacter[index].transform.localScale.x < 0)
                            {
                                listCharacter[index].transform.localScale = new Vector3(-1f, 1, 1);
                            }
                            else
                            {
                                listCharacter[index].transform.localScale = Vector3.one;
                            }
                            
                            listCharacter[index].transform.localScale = listCharacter[index].transform.localScale * desList[i].scale;
                        }
                        if (desList[i].targetPos != null && desList[i].targetPos.Count > 0)
                            listCharacter[index].transform.DOLocalMove(desList[i].targetPos[0], 2f);
                        yield return alphaTween.WaitForCompletion();
                    }
                    else 
                    {
                        var newTrack = listCharacter[index].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, desList[i].action, false);
                        listCharacter[index].transform.localScale = Vector3.one * desList[i].scale;
                        if (desList[i].targetPos != null && desList[i].targetPos.Count > 0)
                            listCharacter[index].transform.DOLocalMove(desList[i].targetPos[0], 2f);
                        yield return new WaitForSpineAnimationComplete(newTrack);
                        for (int j = 0; j < desList.Count; j++)
                        {
                            if (desList[j].status == "idle")
                            {
                                listCharacter[index].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, desList[j].action, true);
                            } 
                        }
                    }
                    

                }
            }
            // The coroutine that brings the counter to zero moves on; with two characters the
            // first to finish leaves 1 and the second reaches 0 and advances.
            soCortinTrue--;
            if(soCortinTrue == 0)
            {
                    if(cauHoiHienTai < data.answers.Count - 1)
                    {
                        cauHoiHienTai ++;
                        PlayGame(cauHoiHienTai);
                    }
                    else
                    {
                        Debug.Log("Diem trung binh game 3:  " + diem/tongCauHoi);
                        APIRequest.instance.upPoint.steps[gameId.ToString()].point = (diem/tongCauHoi);
                        isCheckTime = false;
                        APIRequest.instance.upPoint.steps[gameId.ToString()].time = Mathf.RoundToInt(timePlay);
                        APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = "Game Keo Tha";
                        GameOver();
                    }
            }
        } 
        /// Play Sound For True
        public IEnumerator SoundTrue(int indexCauHoi, int stt)
        {
            int id = data.answers[indexCauHoi].id.Value;
            // Scoring and animations start at once, before the sound; advancing the game is left
            // to _playAniTrue or delayTrue, not to this coroutine.
            playAniTrue();
            SoundManager.instance.PlayFxSound("right");
            yield return new WaitForSeconds(0.5f);
            // Find returns null when no clip has that name, and the clip is then null too, so no
            // sound plays.
            var clip = GameDataPool.resources[this.gameId.ToString()].allAudio[$"step{id.ToString()}"].Find(a=>a.resourceName.Equals(stt.ToString()))?.audio;
            if(clip != null)
            {
                SoundManager.instance.PlayClip(clip);
                yield return new WaitForSeconds(SoundManager.instance.musicSource.clip.length);
            }
        }

        /// Play Sound For False
        public IEnumerator SoundFalse(int indexCauHoi, int stt)
        {
            int id = data.answers[indexCauHoi].id.Value;
            // Removes the overlay and starts the wrong-drop animations; the round stays open and
            // the idle timer keeps running.
            playAniFalse();
            SoundManager.instance.PlayFxSound("wrong");
            yield return new WaitForSeconds(0.5f);
            var clip = GameDataPool.resources[this.gameId.ToString()].allAudio[$"step{id.ToString()}"].Find(a=>a.resourceName.Equals(stt.ToString())).audio;
            if(clip != null)
            {
                SoundManager.instance.PlayClip(clip);
                yield return new WaitForSeconds(SoundManager.instance.musicSource.clip.length);
            }
        }
        public void GameOver()
        {
            StartCoroutine(delayGameOver());
        }
        /// <summary>
        /// The one-second wait lets the last sound and animations play before the video is stopped
        /// and its render texture released, after which control passes to the manager's next step.
        /// </summary>
        IEnumerator delayGameOver()
        {
            yield return new WaitForSeconds(1f);
            if(!string.IsNullOrEmpty(data.video))
            {
                VideoNen.GetComponent<VideoPlayer>().Stop();
                VideoNen.GetComponent<VideoPlayer>().targetTexture.DiscardContents();
                VideoNen.GetComponent<VideoPlayer>().targetTexture.Release();
            }
            gameManager.NextStep(gameId);
        }
        /// <summary>
        /// Makes the texture the active render target, clears its colour and depth to transparent,
        /// and restores the previous target so later rendering is not redirected.
        /// </summary>
        public void ClearOutRenderTexture(RenderTexture renderTexture)
        {
            RenderTexture rt = RenderTexture.active;
            RenderTexture.active = renderTexture;
            GL.Clear(true, true, Color.clear);
            RenderTexture.active = rt;
        }
        void OnDestroy()
        {
            Destroy(Guides);
        }
        /// <summary>
        /// Clearing the clip keeps the question audio from carrying over after this game is hidden.
        /// </summary>
        void OnDisable()
        {
            SoundManager.instance.musicSource.clip = null;
            Destroy(Guides);
        }
        /// <summary>
        /// Converts a character code name into the numeric value of its CharacterID.TypeChar
        /// member, used as the prefab index.
        /// </summary>
        int ReturnIndexOfACharacter(string codeName)
        {
            return (int)Enum.Parse(typeof(CharacterID.TypeChar), codeName);
        }

        /// <summary>
        /// Wraps the answer text and the round's points into the entry stored in the upPoint
        /// results.
        /// </summary>
        InfoPerRound CreateInfoPerRound(string contentString, int point)
        {
            InfoPerRound newInfoPerRound = new InfoPerRound{content = contentString, point = point};
            return newInfoPerRound;
        }
    #endregion
}
