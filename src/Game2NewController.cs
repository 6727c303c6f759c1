/*
 * Runs a multi-round picking game. Each round plays a question clip and spawns tappable items,
 * characters and decorative selections from the loaded data, then waits until every item marked
 * correct has been tapped. GameBegin sets the background, the video and the layer order, and
 * PlayGame builds each round. OnClickItem scores each tap, starts the character reaction and the
 * answer voice, and after the voice ends it moves to the next round or reports the totals and
 * calls NextStep. CheckKhongTuongTac runs alongside each round: if the round is not finished, it
 * replays the prompt, drains the progress bar and records a zero-score result before moving on.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class Game2NewController : MonoBehaviour
{
    /// <summary>
    /// Parent manager that supplies the character prefabs through listCharacter and is told through
    /// NextStep when the game ends.
    /// </summary>
    private StatusManagerWhilePlayingGame gameManager;

    /// <summary>
    /// Key into APIRequest.instance.dicData and GameDataPool.resources; Awake reads it, so it must
    /// hold the right value by then.
    /// </summary>
    [UnityEngine.HideInInspector]
    public int gameId;
    private Data data;
    public Image bg;
    public RawImage VideoNen;
    public GameObject FingerGuide;
    public Transform ItemTranform;
    public Transform CharacterTransform; 
    public GameObject Item;
    public GameObject itemSelection;
    public Transform SlectionTranform;
    public Text Round;
    public GameObject progressBar;
    public AudioClip SoundRight;
    public AudioClip SoundWrong;

    /// <summary>
    /// Number of questions; the last round is index tongCauHoi - 1.
    /// </summary>
    private int tongCauHoi; 
    /// <summary>
    /// Count of items with value true in the current round; the round ends when countSoCauDung
    /// reaches it.
    /// </summary>
    private int tongSoCauDungTrongRound; 
    private int countSoCauDung;
    /// <summary>
    /// Zero-based round index; data.answers is indexed by it, while characters and selections match
    /// id == cauHoiCurrent + 1.
    /// </summary>
    private int cauHoiCurrent = 0; 
    /// <summary>
    /// Set true by any tap and reset by PlayGame; the guide hand and the timeout replays check it.
    /// </summary>
    private bool tuongTacItem = false; 
    List<GameObject> listCharacter=new List<GameObject>();
    /// <summary>
    /// Per-round timeout started by PlayGame; it is stopped only when the round is completed or a
    /// new round starts.
    /// </summary>
    private Coroutine cortineKhongTuongTac;
    /// <summary>
    /// Prompt replay restarted by every tap, so the question plays again 12 s after the last tap.
    /// </summary>
    private Coroutine cortine12SKhongTuongTac;
    /// <summary>
    /// Answer-voice coroutines from the latest tap; PlayGame and playSpineAnimation stop them.
    /// </summary>
    private Coroutine cortinTrue = null;
    private Coroutine cortinFalse = null;
    /// <summary>
    /// Score set on each correct tap; _diemTong sums these values and is divided by tongCauHoi at
    /// the end.
    /// </summary>
    private int Diem; 
    private int _diemTong;
    /// <summary>
    /// Set false by each tap and true once the answer voice ends; OnClickItem waits on it before
    /// advancing.
    /// </summary>
    private bool checkDoneVoice = false;
    /// <summary>
    /// While true, Update adds frame time to timePlay; it is cleared when the last round ends, so
    /// the reported time stops growing.
    /// </summary>
    private bool isCheckTime = true;
    private float timePlay;

    private void Awake()
    {
        gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
        // Indexing the dictionary throws KeyNotFoundException if no data was loaded for this
        // gameId.
        data = APIRequest.instance.dicData[gameId.ToString()];
    }

    void Start()
    {
        GameBegin();
    }

    /// <summary>
    /// Guide hand created by FingerHuongDan; it is destroyed on any tap or when a new round starts.
    /// </summary>
    private GameObject handHuongDan; 

    /// <summary>
    /// timePlay counts seconds of play while isCheckTime is true and is reported rounded to whole
    /// seconds.
    /// </summary>
    private void Update()
    {
        if (isCheckTime==true)
        {
            timePlay += Time.deltaTime;
        }
    }

    void GameBegin()
    {
        isCheckTime = true;
        // The background sprite comes from the pooled 'bg' list, but only when the data names an
        // image; the first sprite in the list is used.
        if (!string.IsNullOrEmpty(data.image)) { 
            var bg = this.bg.GetComponent<Image>(); 
            if (GameDataPool.resources[gameId.ToString()].allSprite.TryGetValue("bg", out List<Sprite_Details> sprites))
            {
                bg.sprite = sprites[0].sprite;
            }
        }
        // The video plays from the first 'videoBg' url; the RawImage is shown only when that entry
        // exists.
        if (!string.IsNullOrEmpty(data.video)) { 
            if (GameDataPool.resources[gameId.ToString()].allVideo.TryGetValue("videoBg", out List<Video_Details> Videos))
            {
                VideoNen.gameObject.SetActive(true); 
                var VideoPlayer = VideoNen.GetComponent<VideoPlayer>();
                VideoPlayer.url = Videos[0].url_Video;
                VideoPlayer.Play();
            }
        }

        tongCauHoi = data.questions.Count; 
        // Each layer's sibling order is the first entry's index plus 2, so index 1 gives sibling 3
        // and a missing index gives 2; in Unity UI, later siblings draw on top. Calling int.Parse
        // on ToString accepts the index whether it is stored as a number or as text.
        if (data.answers.Count > 0)
        {
            if(data.answers[0].index!=null)
            {
                ItemTranform.SetSiblingIndex(int.Parse((data.answers[0].index).ToString()) + 2);
            }
            else
            {
                ItemTranform.SetSiblingIndex(2);
            }
        }
        else
        {
            ItemTranform.SetSiblingIndex(2);
        }

        // Same rule for the character layer, taken from the first character entry.
        if (data.characters.Count > 0)
        {
            if (data.characters[0].index != null)
            {
                CharacterTransform.SetSiblingIndex(int.Parse((data.characters[0].index).ToString()) + 2);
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

        // Same rule for the selection layer.
        if (data.selections.Count > 0)
        {
            if (data.selections[0].index != null)
            {
                SlectionTranform.SetSiblingIndex(int.Parse((data.selections[0].index).ToString()) + 2);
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

        // Starts at round 0; later rounds are started from OnClickItem or from CheckKhongTuongTac.
        PlayGame(cauHoiCurrent); 
    }
    /// <summary>
    /// Builds one round from scratch: it clears what the previous round left, plays the question
    /// clip, restarts the timeout and recreates the items, characters and selections.
    /// </summary>
    void PlayGame(int indexCauHoi)
    { 
        int idCauHoi = data.questions[indexCauHoi].id; 
        Diem = 0; 
        tuongTacItem = false; 
        if (handHuongDan != null) {
            Destroy(handHuongDan);
        }
        // Stopping these keeps the last round's answer voice from running on into the new round.
        if (cortinTrue != null) {
            StopCoroutine(cortinTrue);
        }
        if (cortinFalse != null) {
            StopCoroutine(cortinFalse);
        }
        // The question clip is found by matching resourceName to the question id; First throws if
        // nothing matches.
        SoundManager.instance.PlayClip(GameDataPool.resources[gameId.ToString()].allAudio["audio"].First(a => a.resourceName.Equals(idCauHoi.ToString())).audio); 
        if (cortine12SKhongTuongTac != null) {
            StopCoroutine(cortine12SKhongTuongTac);
        }
        if (cortineKhongTuongTac != null) {
            StopCoroutine(cortineKhongTuongTac);
        }
        cortineKhongTuongTac = StartCoroutine(CheckKhongTuongTac(indexCauHoi)); 
        // Kills any running drain tweens, snaps both sliders back to full with a duration of 0,
        // and hides the bar until the timeout shows it.
        progressBar.transform.GetChild(0).GetComponent<Slider>().DOKill(); 
        progressBar.transform.GetChild(1).GetComponent<Slider>().DOKill(); 
        progressBar.transform.GetChild(0).GetComponent<Slider>().DOValue(1, 0); 
        progressBar.transform.GetChild(1).GetComponent<Slider>().DOValue(1, 0); 
        progressBar.SetActive(false); 
        // Shows the one-based round, for example '2/5' for index 1 of 5 questions.
        Round.text = (indexCauHoi + 1) + "/" + tongCauHoi;
        tongSoCauDungTrongRound = 0;
        countSoCauDung = 0;
        // Destroy takes effect at the end of the frame, so the old children are gone before the
        // new ones render.
        foreach (Transform selectionDelete in SlectionTranform)
        {
            Destroy(selectionDelete.gameObject);
        }
        foreach (Transform IDelete in ItemTranform)
        {
            Destroy(IDelete.gameObject);
        }
        // Item sprites come from the 'step' + question id list, keyed by the answer's position i;
        // each item with value true adds to the round's target count.
        for (int i = 0; i < data.answers[indexCauHoi].resource.Count; i++)
        {
            var item = data.answers[indexCauHoi].resource[i];
            var obj = Instantiate(Item, ItemTranform);
            obj.transform.localPosition = item.localPos[0];
            obj.GetComponent<Image>().sprite = GameDataPool.resources[gameId.ToString()].allSprite["step" + idCauHoi].First(a => a.resourceName.Equals(i.ToString())).sprite;
            obj.GetComponent<Image>().SetNativeSize();
            obj.GetComponent<ItemGame2New>().index = i;
            obj.GetComponent<ItemGame2New>().value = item.value;
            obj.GetComponent<ItemGame2New>().content = item.text;
            obj.GetComponent<ItemGame2New>().mapAction = item.map_action;
            obj.transform.DOScale(Vector3.one * 1.05f, 0.65f).SetLoops(-1, LoopType.Yoyo);
            // obj is declared inside the loop, so each listener gets its own item; the click runs
            // as a coroutine so that OnClickItem can wait.
            obj.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(OnClickItem(obj)));
            if (item.value)
            {
                tongSoCauDungTrongRound++;
            }
        }

        // Characters and selections use the one-based round number as their id.
        InstantiateCharacter(indexCauHoi + 1);
        Selection(indexCauHoi + 1);

        // The guide hand is offered only in the first round.
        if (indexCauHoi == 0)
        {
            StartCoroutine(FingerHuongDan());
        }
    }
    /// <summary>
    /// After 5 s with no tap, places the guide hand on the first correct item in sibling order and
    /// makes the hand the second-to-last child of this object.
    /// </summary>
    IEnumerator FingerHuongDan()
    {
        yield return new WaitForSeconds(5f);
        if (tuongTacItem==false)
        {
            foreach (Transform child in ItemTranform)
            {
                if (child.GetComponent<ItemGame2New>().value == true)
                {
                    handHuongDan = Instantiate(FingerGuide, transform);
                    handHuongDan.transform.SetSiblingIndex(this.transform.childCount - 2);
                    handHuongDan.transform.localPosition = child.localPosition;
                    break;
                }
            } 
        }
    }

    /// <summary>
    /// Replaces the characters with those whose id equals round, in data order; playSpineAnimation
    /// relies on listCharacter keeping that order. Each 'idle' entry other than show or hide loops
    /// its animation, multiplies the scale and starts a 2 s move, so several such entries compound
    /// the scale. A 'hide' entry makes the character start fully transparent.
    /// </summary>
    void InstantiateCharacter(int round)
    {
        var characters = data.characters;

        foreach (GameObject characterDelete in listCharacter)
        {
            Destroy(characterDelete);
        }

        listCharacter = new List<GameObject>();
        foreach (var character in characters)
        {

            if (character.id == round)
            { 
                // The prefab index is the enum value of the character code; z is set to -1.
                GameObject characterObj = Instantiate(gameManager.listCharacter[ReturnIndexOfACharacter(character.code)], CharacterTransform); 
                characterObj.transform.localPosition = new Vector3(character.localPos[0].x, character.localPos[0].y, -1); 
                listCharacter.Add(characterObj);

                for (int i = 0; i < character.resource.Count; i++)
                {
                    List<AnimDescription> anims = character.resource;
                    if (anims[i].status == "idle")
                    {
                        if (anims[i].action != "show" && anims[i].action != "hide")
                        {
                            if (characterObj.GetComponent<SkeletonGraphic>() != null)
                            {
                                characterObj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, anims[i].action, true);
                            }
                            characterObj.transform.localScale = characterObj.transform.localScale * anims[i].scale;

                            if (anims[i].targetPos != null && anims[i].targetPos.Count > 0)
                            {
                                characterObj.transform.DOLocalMove(anims[i].targetPos[0], 2f);
                            }
                        }
                        else if (anims[i].action == "hide")
                        {
                            characterObj.GetComponent<CanvasGroup>().alpha = 0;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns the non-interactive selection images for the entry whose id equals the one-based
    /// round; sprites come from 'select' + round, keyed by position.
    /// </summary>
    void Selection(int indexCauHoi)
    {
        var selections = data.selections;
        if (selections.Count != 0)
        {
            foreach (var selection in selections)
            {
                if (selection.id == indexCauHoi)
                {
                    for (int i = 0; i < selection.resource.Count; i++)
                    {
                        GameObject selectionObj = Instantiate(itemSelection, SlectionTranform);
                        selectionObj.transform.localPosition = selection.resource[i].localPos; 
                        selectionObj.GetComponent<Image>().sprite = GameDataPool.resources[gameId.ToString()].allSprite["select" + indexCauHoi].First(a => a.resourceName.Equals(i.ToString())).sprite;
                        selectionObj.GetComponent<Image>().SetNativeSize();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Widens the object by the screen aspect's distance from 1.7786666, divided by 1.8. For
    /// example, aspect 2.0 gives 1 + (2.000 - 1.779) / 1.8 ≈ 1.123. The height is left unchanged.
    /// </summary>
    void setRectTranform(GameObject gameObj)
    {
        float fisrtSizeDeltaOfScaler = 1.7786666f;
        float height = (float)Screen.width / (float)Screen.height;
        float scaler = 1 + (float)((Math.Round(height, 3) - Math.Round(fisrtSizeDeltaOfScaler, 3)) / 1.8f);
        gameObj.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObj.GetComponent<RectTransform>().sizeDelta.x * scaler, gameObj.GetComponent<RectTransform>().sizeDelta.y);
    }

    /// <summary>
    /// Handles one tap: it restarts the 12 s prompt replay, starts the character reaction, and then
    /// either scores a correct item or rejects a wrong one.
    /// </summary>
    IEnumerator OnClickItem(GameObject item)
    {
        checkDoneVoice = false; 
        if (handHuongDan != null) {
            Destroy(handHuongDan);
        }

        if (cortine12SKhongTuongTac != null) {
            StopCoroutine(cortine12SKhongTuongTac);
        }
        tuongTacItem = true;
        cortine12SKhongTuongTac = StartCoroutine(cortine12sKhongTuongTac(cauHoiCurrent)); 

        // Started before the sound coroutines, so when it stops cortinTrue and cortinFalse it
        // stops the previous tap's voices, not this one's.
        StartCoroutine(playSpineAnimation(item));  
        if (item.GetComponent<ItemGame2New>().value == true)
        { 
            item.GetComponent<Button>().interactable = false; 
            countSoCauDung++; 
            // Integer arithmetic: with 1 of 2 found, 1 / 2 * 100 is 0, and only the completing tap
            // gives 100. _diemTong adds each of these values.
            Diem = countSoCauDung / tongSoCauDungTrongRound * 100; 
            _diemTong += Diem;
            // A found item is hidden instantly and disabled, so it cannot be counted twice.
            item.GetComponent<Image>().DOFade(0, 0); 
            cortinTrue = StartCoroutine(SoundTrue(item, cauHoiCurrent));
             
            if (countSoCauDung == tongSoCauDungTrongRound)
            {  
                if (cortineKhongTuongTac != null) {
                    StopCoroutine(cortineKhongTuongTac);
                }
                // Results are keyed by round index; an existing entry for the round is
                // overwritten.
                if (APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(cauHoiCurrent.ToString()))
                {
                    APIRequest.instance.upPoint.steps[gameId.ToString()].result[cauHoiCurrent.ToString()] = CreateInfoPerRound(item.GetComponent<ItemGame2New>().content, Diem);
                }
                else
                {
                    APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(cauHoiCurrent.ToString(), CreateInfoPerRound(item.GetComponent<ItemGame2New>().content, Diem));
                }
                // Not the last round: wait for the answer voice, then build the next round.
                if (cauHoiCurrent < tongCauHoi - 1)
                { 
                    // The index moves on after the wait, so coroutines started during the wait
                    // still see this round.
                    yield return new WaitUntil(() => checkDoneVoice == true);
                    cauHoiCurrent++;
                    PlayGame(cauHoiCurrent); 
                }
                else
                { 
                    // Last round: stop the timer and write the average score, for example
                    // _diemTong 300 over 4 questions gives 75, along with the time in whole
                    // seconds.
                    isCheckTime = false; 
                    APIRequest.instance.upPoint.steps[gameId.ToString()].point = _diemTong / tongCauHoi;
                    APIRequest.instance.upPoint.steps[gameId.ToString()].time = Mathf.RoundToInt(timePlay);
                    APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = "Game 2 New Controller"; 
                    yield return new WaitUntil(() => checkDoneVoice == true);
                    // The video's render texture is released before control goes back to the
                    // manager.
                    if (!string.IsNullOrEmpty(data.video)) { 
                        VideoNen.GetComponent<VideoPlayer>().Stop();
                        VideoNen.GetComponent<VideoPlayer>().targetTexture.DiscardContents();
                        VideoNen.GetComponent<VideoPlayer>().targetTexture.Release(); 
                    } 

                    gameManager.NextStep(gameId);
                }
            }
        }
        else
        {
            // A wrong item stops pulsing but stays tappable.
            item.transform.DOKill(); 
            cortinFalse = StartCoroutine(SoundFalse(item, cauHoiCurrent));
        }
    }

    /// <summary>
    /// Clears the given render texture to transparent colour and depth, then restores whichever
    /// texture was active before.
    /// </summary>
    public void ClearOutRenderTexture(RenderTexture renderTexture)
    {
        RenderTexture rt = RenderTexture.active;
        RenderTexture.active = renderTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = rt;
    }

    /// <summary>
    /// Plays the reaction mapped to the tapped item's mapAction (0 means none) on each
    /// current-round character, using the first matching entry for each character. index walks
    /// listCharacter in step with the characters whose id matches, which is the order
    /// InstantiateCharacter created them in.
    /// </summary>
    IEnumerator playSpineAnimation(GameObject item)
    {
        var characters = data.characters; 
        if (item.GetComponent<ItemGame2New>().mapAction != 0)
        { 
            int index = 0; 
            if (cortinTrue != null) {
                StopCoroutine(cortinTrue);
            }
            if (cortinFalse != null) {
                StopCoroutine(cortinFalse);
            }
            foreach (var character in characters)
            { 
                if (character.id == cauHoiCurrent + 1)
                { 
                    List<AnimDescription> anims = character.resource; 
                    for (int i = 0; i < anims.Count; i++)
                    { 
                        if (anims[i].map_action == item.GetComponent<ItemGame2New>().mapAction)
                        { 
                            // Show or hide fades the CanvasGroup to the entry's alpha over 0.75 s;
                            // a scale of 0 leaves the scale untouched.
                            if (anims[i].action == "show" || anims[i].action == "hide")
                            {
                                listCharacter[index].GetComponent<CanvasGroup>().DOFade(anims[i].alpha, 0.75f);
                                if (anims[i].scale != 0)
                                {
                                    // The scale is reset to unit size keeping the sign of x and
                                    // then multiplied, so it does not compound: x -0.8 with scale
                                    // 1.2 becomes (-1.2, 1.2, 1.2).
                                    if (listCharacter[index].transform.localScale.x < 0)
                                    {
                                        listCharacter[index].transform.localScale = new Vector3(-1, 1, 1);
                                    }
                                    else
                                    {
                                        listCharacter[index].transform.localScale = Vector3.one;
                                    }
                                    listCharacter[index].transform.localScale = listCharacter[index].transform.localScale * anims[i].scale;
                                }

                                if (anims[i].targetPos != null && anims[i].targetPos.Count > 0)
                                {
                                    listCharacter[index].transform.DOLocalMove(anims[i].targetPos[0], 2f);
                                }
                            }
                            else
                            {
                                if (listCharacter[index].GetComponent<SkeletonGraphic>() != null)
                                {
                                    // The action loops; the wait below ends after its first pass,
                                    // and then the code waits for the move to finish.
                                    var track = listCharacter[index].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, anims[i].action, true);


                                    if (listCharacter[index].transform.localScale.x < 0)
                                    {
                                        listCharacter[index].transform.localScale = new Vector3(-1, 1, 1);
                                    }
                                    else
                                    {
                                        listCharacter[index].transform.localScale = Vector3.one;
                                    }
                                    listCharacter[index].transform.localScale = listCharacter[index].transform.localScale * anims[i].scale;

                                    Tween mytween = null;
                                    if (anims[i].targetPos != null && anims[i].targetPos.Count > 0)
                                    {
                                        mytween = listCharacter[index].transform.DOLocalMove(anims[i].targetPos[0], 2f);
                                    }
                                    yield return new Spine.Unity.WaitForSpineAnimationComplete(track);

                                    if (mytween != null)
                                    {
                                        yield return mytween.WaitForCompletion();
                                    }

                                    // Returns to the looping 'idle' animation only if this
                                    // character has an entry whose action is 'idle'.
                                    for (int l = 0; l < anims.Count; l++)
                                    {
                                        if (anims[l].action == "idle")
                                        {
                                            listCharacter[index].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
                                        }
                                    }
                                    mytween = null;
                                    break;
                                }
                                else
                                {
                                    // Characters without a SkeletonGraphic only get the scale and
                                    // the move.
                                    if (listCharacter[index].transform.localScale.x < 0)
                                    {
                                        listCharacter[index].transform.localScale = new Vector3(-1, 1, 1);
                                    }
                                    else
                                    {
                                        listCharacter[index].transform.localScale = Vector3.one;
                                    }
                                    listCharacter[index].transform.localScale = listCharacter[index].transform.localScale * anims[i].scale;

                                    if (anims[i].targetPos != null && anims[i].targetPos.Count > 0)
                                    {
                                        listCharacter[index].transform.DOLocalMove(anims[i].targetPos[0], 2f);
                                    }
                                }
                            }
                            // Only the first entry matching mapAction is played for each
                            // character.
                            break;
                        }
                    }
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// Plays the 'right' effect, then after 0.5 s plays the tapped item's voice from 'step' +
    /// question id, keyed by the item's index, and sets checkDoneVoice once the clip's length has
    /// passed.
    /// </summary>
    IEnumerator SoundTrue(GameObject item, int indexCauHoi)
    {
        int idCauHoi = data.questions[indexCauHoi].id;
        int index = item.GetComponent<ItemGame2New>().index;

        SoundManager.instance.PlayFxSound("right");

        yield return new WaitForSeconds(0.5f);
        var clipSound = GameDataPool.resources[gameId.ToString()].allAudio["step" + idCauHoi.ToString()].First(a => a.resourceName.Equals(index.ToString())).audio;

        SoundManager.instance.PlayClip(clipSound);
        yield return new WaitForSeconds(clipSound.length);
        checkDoneVoice = true;
    }

    /// <summary>
    /// Same sequence with the 'wrong' effect; it also sets checkDoneVoice, which OnClickItem waits
    /// on only after a completing tap.
    /// </summary>
    IEnumerator SoundFalse(GameObject item, int indexCauHoi)
    {
        int idCauHoi = data.questions[indexCauHoi].id;
        int index = item.GetComponent<ItemGame2New>().index;

        SoundManager.instance.PlayFxSound("wrong");

        yield return new WaitForSeconds(0.5f);

        var clipSound = GameDataPool.resources[gameId.ToString()].allAudio["step" + idCauHoi].First(a => a.resourceName.Equals(index.ToString())).audio;

        SoundManager.instance.PlayClip(clipSound);

        yield return new WaitForSeconds(clipSound.length);

        checkDoneVoice = true;
    }

    /// <summary>
    /// Round timeout: at 12 s it replays the prompt if nothing was tapped, and at 34 s it shows the
    /// progress bar and drains both sliders over 4 s. At 36 s it replays again if still nothing was
    /// tapped, and at 38 s it records the round and moves on. Taps do not stop it.
    /// </summary>
    IEnumerator CheckKhongTuongTac(int indexCauHoi)
    {
        int idCauHoi = data.questions[indexCauHoi].id;
        yield return new WaitForSeconds(12f); 
        if (tuongTacItem == false)
        { 
            SoundManager.instance.PlayClip(GameDataPool.resources[gameId.ToString()].allAudio["audio"].First(a => a.resourceName.Equals(idCauHoi.ToString())).audio);
        }
        yield return new WaitForSeconds(22f); 
        progressBar.SetActive(true); 
        progressBar.transform.GetChild(0).GetComponent<Slider>().DOValue(0, 4f);
        progressBar.transform.GetChild(1).GetComponent<Slider>().DOValue(0, 4f); 
        yield return new WaitForSeconds(2f);
        if (tuongTacItem == false)
        {
            SoundManager.instance.PlayClip(GameDataPool.resources[gameId.ToString()].allAudio["audio"].First(a => a.resourceName.Equals(idCauHoi.ToString())).audio);
        }
        yield return new WaitForSeconds(2f);
        // A timed-out round is recorded with the first answer's text and 0 points.
        if (APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(indexCauHoi.ToString()))
        {
            APIRequest.instance.upPoint.steps[gameId.ToString()].result[indexCauHoi.ToString()] = CreateInfoPerRound(data.answers[indexCauHoi].resource[0].text, 0);
        }
        else
        {
            APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(indexCauHoi.ToString(), CreateInfoPerRound(data.answers[indexCauHoi].resource[0].text, 0));
        }
        // Advances or ends the game the same way a completing tap does, but without waiting for
        // any voice.
        if (cauHoiCurrent < tongCauHoi - 1)
        { 
            cauHoiCurrent++;
            checkDoneVoice = true;
            PlayGame(cauHoiCurrent);
        }
        else
        { 
            isCheckTime = false;
            APIRequest.instance.upPoint.steps[gameId.ToString()].point =  _diemTong / tongCauHoi;
            APIRequest.instance.upPoint.steps[gameId.ToString()].time = Mathf.RoundToInt(timePlay);
            APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = "Game 2 New Controller";
            gameManager.NextStep(gameId);
        }
    }

    /// <summary>
    /// Replays the question clip 12 s after the tap that started it, unless another tap or a new
    /// round stops it first.
    /// </summary>
    IEnumerator cortine12sKhongTuongTac(int indexCauHoi)
    {
        int idCauHoi = data.questions[indexCauHoi].id;
        yield return new WaitForSeconds(12f);  
        SoundManager.instance.PlayClip(GameDataPool.resources[gameId.ToString()].allAudio["audio"].First(a => a.resourceName.Equals(idCauHoi.ToString())).audio);
    }

    /// <summary>
    /// Drops the music source's clip when this game is disabled.
    /// </summary>
    private void OnDisable()
    {
        SoundManager.instance.musicSource.clip = null;
    }

    /// <summary>
    /// Maps a character code to its enum value; Enum.Parse throws ArgumentException for a code that
    /// is not a member name.
    /// </summary>
    int ReturnIndexOfACharacter(string codeName)
    {
        return (int)Enum.Parse(typeof(CharacterID.TypeChar), codeName);
    }

    /// <summary>
    /// Builds the result entry for one round: the answer text and its points.
    /// </summary>
    InfoPerRound CreateInfoPerRound(string contentString, int point)
    {
        InfoPerRound infoPerRound = new InfoPerRound();
        infoPerRound.content = contentString;
        infoPerRound.point = point;
        return infoPerRound;
    }
}
