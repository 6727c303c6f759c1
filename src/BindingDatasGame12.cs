/*
 * Runs a quiz played in rounds: each round shows answer images from data, plays the question and
 * answer narration, then waits for taps and scores the round by how many taps it took. Binding is
 * the round loop. It saves the previous round's score, sets up characters, images and extra items,
 * plays the audio, enables the buttons and starts a 15-second timer and a 3-second hand-helper
 * wait. CheckCondition handles each tap; a correct one adds the round score to the shared
 * ResultQA.point and calls Binding again. After the last round, Binding writes the average score
 * and play time to APIRequest.instance.upPoint and calls NextStep.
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

public class BindingDatasGame12 : MonoBehaviour
{
    [HideInInspector]
    public int gameID;
    /// <summary>
    /// Text of the current round's first non-empty resource, saved with the round score when the
    /// next Binding pass starts.
    /// </summary>
    private string content = "";
    private StatusManagerWhilePlayingGame gameManager;
    private Data data;
    public Game12Form form;
    /// <summary>
    /// Spawned character objects, each named after its character code so later rounds find and
    /// reuse them instead of instantiating again.
    /// </summary>
    private List<GameObject> characters;
    /// <summary>
    /// Characters grouped by answer id, built once in Start; it stays empty when data has no
    /// characters, and then every per-round character step does nothing.
    /// </summary>
    private Dictionary<int, List<Character>> listNameChars;
    /// <summary>
    /// Selection items from every round so far; earlier ones are only deactivated, never removed.
    /// </summary>
    private List<GameObject> selection;
    /// <summary>
    /// Taps in the current round, right or wrong; Binding resets it before the buttons are enabled.
    /// </summary>
    private int btnClick;
    /// <summary>
    /// Score of the current round: reset to 0 when the round is armed, set on the correct tap, and
    /// written to upPoint at the start of the next Binding pass.
    /// </summary>
    private float roundPoint;
    private bool isCheckTime = true;
    /// <summary>
    /// Set by a correct tap to end the running TimerCoroutine early; cleared at the start of every
    /// Binding pass.
    /// </summary>
    private bool checkCoolDown;
    /// <summary>
    /// Set by any tap to cancel a pending WaitForShowHelp.
    /// </summary>
    private bool checkTimeToHelp;
    /// <summary>
    /// Index of the next round to set up. Binding increments it only after the buttons are enabled,
    /// so while taps are handled the current round is temp - 1.
    /// </summary>
    private int temp;
    /// <summary>
    /// Id of the current answer entry; it keys the round's characters, selections, sprites and
    /// audio.
    /// </summary>
    private int idQuesAns;
    private int countAns;
    private float timePlay = 0f;

    private void Awake()
    {
        gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
        // The data entry is looked up by gameID's string form, so gameID must hold the right id by
        // the time Awake runs.
        data = APIRequest.instance.dicData[gameID.ToString()];
    }

    private void Start()
    {
        SetSpriteBGDirect();
        characters = new List<GameObject>();
        listNameChars = new Dictionary<int, List<Character>>();
        selection = new List<GameObject>();
        GetAllCharacterInfo();
        StartCoroutine(Binding());
        // ResultQA.point is shared static state, so it is reset here before any round adds to it.
        ResultQA.point = 0f;
        isCheckTime = true;
    }

    private void Update() {
        if (isCheckTime ) {
            timePlay += Time.deltaTime;
        }
    }

    /// <summary>
    /// Called once per round, plus one final time. For example, with 3 answers the fourth call
    /// saves round 3's score and then takes the ending branch.
    /// </summary>
    public IEnumerator Binding()
    {
        List<Answer> answers = data.answers;
        // Saves the round that just ended, keyed by its answer id; the first call (temp 0) has
        // nothing to save. An entry that already exists is overwritten, not added twice.
        if (temp > 0 && APIRequest.instance.upPoint.steps.ContainsKey(gameID.ToString())) {
            if (APIRequest.instance.upPoint.steps[gameID.ToString()].result.ContainsKey(data.answers[temp - 1].id.ToString())) {
                APIRequest.instance.upPoint.steps[gameID.ToString()].result[data.answers[temp - 1].id.ToString()] = CreateInfoPerRound(content, roundPoint);
            } else {
                APIRequest.instance.upPoint.steps[gameID.ToString()].result.Add(data.answers[temp - 1].id.ToString(), CreateInfoPerRound(content, roundPoint));
            }
        }

        checkCoolDown = false;
        if (temp < answers.Count) {
            idQuesAns = answers[temp].id.Value;
            countAns = answers[temp].resource.Count;
            content = GetContentPerRound(answers[temp].resource);
            SetCharactersInRound(idQuesAns);

            GameObject helper;
            // A hand left over from the previous round is hidden before the new round is built.
            if (CheckHelperExist()) {
                helper = GetComponentInChildren<Sign>(true).gameObject;
                if (helper.activeInHierarchy) {
                    Debug.Log("Off hand guide.");
                    helper.SetActive(false);
                }
            }

            // Only 2, 3 or 4 answers get click handlers; unused slots receive null.
            switch (answers[temp].resource.Count)
            {
                case 2:
                    form.Initialize(OnClicked_0, OnClicked_1, null, null);
                    break;
                case 3:
                    form.Initialize(OnClicked_0, OnClicked_1, OnClicked_2, null);
                    break;
                case 4:
                    form.Initialize(OnClicked_0, OnClicked_1, OnClicked_2, OnClicked_3);
                    break;
            }

            for (int i = 0; i < answers[temp].resource.Count; i++)
            {
                form.image[i].sprite = SetSpriteQuestionDirect(idQuesAns, i);
                form.image[i].type = Image.Type.Simple;
                form.image[i].SetNativeSize();
                form.image[i].rectTransform.localPosition = answers[temp].resource[i].localPos[0];
                // The animator and the first child of each image are turned off here;
                // PlayAnswersClip and a correct tap turn them back on.
                form.image[i].GetComponent<Animator>().enabled = false;
                form.image[i].transform.GetChild(0).gameObject.SetActive(false);
            }

            AddSelectionItem(idQuesAns);
            // Layer order comes only from the first round's ids and is kept for the rest of the
            // game.
            if (temp == 0) {
                SortBySiblingIndex(idQuesAns);
            }

            // Called before temp is incremented, so it shows the 1-based number of the round being
            // set up.
            ShowQuestNum();
            yield return StartCoroutine(PlayQuestionClip(idQuesAns));
            // The correct index is set only after the question clip ends, but the buttons stay
            // disabled until the answer clips end too.
            ResultQA.res = GetTrueAnswer(answers[temp].resource);
            form.fillbar.progress.SetActive(false);
            btnClick = 0;
            yield return StartCoroutine(PlayAnswersClip(idQuesAns));
            for (int i = 0; i < answers[temp].resource.Count; i++) {
                form.btn[i].enabled = true;
            }

            temp++;
            roundPoint = 0f;
            StartCoroutine(TimerCoroutine(ShowProgress));

            // The check also finds inactive helpers, so once a hand has been created, later rounds
            // never start this wait again.
            if (!CheckHelperExist()) {
                Debug.Log("Wait for helper!");
                checkTimeToHelp = false;
                StartCoroutine(WaitForShowHelp(ShowHelper));
            }
        } else {
            isCheckTime = false;
            if (APIRequest.instance.upPoint.steps.ContainsKey(gameID.ToString())) {
                // Average over all rounds, e.g. round scores 100, 50 and 0 over 3 answers give 50.
                APIRequest.instance.upPoint.steps[gameID.ToString()].point = ResultQA.point / answers.Count;
                APIRequest.instance.upPoint.steps[gameID.ToString()].time = Mathf.RoundToInt(timePlay);
                APIRequest.instance.upPoint.steps[gameID.ToString()].typeGame = "Binding Data Game 12";
            }
            
            // Gives the last answer a second before the video is stopped and the manager moves on.
            yield return new WaitForSeconds(1f);
            ExitGame();
        }
    }

    /// <summary>
    /// The argument is the tapped answer's index, passed in by the OnClicked handlers.
    /// </summary>
    private IEnumerator CheckCondition(int result) {
        // Setting this makes a still-running WaitForShowHelp call ShowHelper(false), which does
        // nothing.
        checkTimeToHelp = true;
        if (CheckHelperExist()) {
            GameObject helper = GetComponentInChildren<Sign>(true).gameObject;
            if (helper.activeInHierarchy) {
                Debug.Log("Off hand guide on click button.");
                helper.SetActive(false);
            }
        }

        btnClick++;
        if (ResultQA.res == result) {
            // temp has already been advanced for this round, so temp - 1 is the round being
            // answered.
            for (int i = 0; i < data.answers[temp - 1].resource.Count; i++) {
                form.btn[i].enabled = false;
            }

            // Ends the 15-second timer so ShowProgress does not fire for a round that is already
            // solved.
            EnableCoolDown();
            form.fillbar.SetValueRun(true);
            form.fillbar.progress.SetActive(false);
            form.image[result].transform.GetChild(0).gameObject.SetActive(true);
            SoundManager.instance.PlayFxSound("right");
            yield return new WaitForSeconds(0.5f);
            SetAllTrueAnim(idQuesAns);
            yield return StartCoroutine(PlayOneAnswerClip(idQuesAns, result));
            // Scoring by tap count: the first tap gives 100. A tap count equal to the number of
            // answers (only the last choice was left) gives 0. Anything else gives 100 / taps in
            // integer division, e.g. the 2nd of 4 gives 50 and the 3rd of 5 gives 33.
            if (btnClick == 1)
            {
                roundPoint = 100f;
            }
            else if (btnClick == countAns)
            {
                roundPoint = 0f;
            }
            else
            {
                roundPoint = 100 / btnClick;
            }
            ResultQA.point += roundPoint;
            // Starts the next round only after the character animations have been started and the
            // answer clip has finished.
            StartCoroutine(Binding());
        }
        else
        {
            // Only the wrong button stays disabled; the others can still be tapped.
            form.btn[result].enabled = false;
            SoundManager.instance.PlayFxSound("wrong");
            yield return new WaitForSeconds(0.5f);
            SetAllFalseAnim(idQuesAns);
            yield return StartCoroutine(PlayOneAnswerClip(idQuesAns, result));
        }
    }

    /// <summary>
    /// Returns the first resource marked true, so if several are marked, the earlier one wins.
    /// </summary>
    private int GetTrueAnswer(List<Node> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].value)
            {
                return i;
            }
        }
        return 0;//nếu không có cái nào mang value true, mặc định cho answer idx[0] là true.
    }

    private void SetSpriteBGDirect()
    {
        if (!string.IsNullOrEmpty(data.image))
        {
            Image bg = form.bg.GetComponent<Image>();
            // Uses the first sprite listed under "bg"; the background is left unchanged if the key
            // is missing.
            if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("bg", out List<Sprite_Details> value))
                bg.sprite = value[0].sprite;
        }
        if (!string.IsNullOrEmpty(data.video))
        {
            if (GameDataPool.resources[gameID.ToString()].allVideo.TryGetValue("videoBg", out List<Video_Details> value2))
            {
                // The video player is expected on the first child of videoRoot, where ExitGame
                // also looks for it.
                VideoPlayer videoPlayer = form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>();
                videoPlayer.url = value2[0].url_Video;
                form.videoRoot.SetActive(true);
                videoPlayer.Play();
            }
        }
    }

    /// <summary>
    /// Finds the sprite under key "step" + step whose resource name is the answer position, e.g.
    /// step 7 and pos 2 look for "2" in "step7". It returns null for a negative step or when no
    /// sprite matches.
    /// </summary>
    private Sprite SetSpriteQuestionDirect(int step, int pos)
    {
        if (step >= 0)
        {
            if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("step" + step, out List<Sprite_Details> value))
            {
                for (int i = 0; i < value.Count; i++)
                {
                    if (value[i].resourceName.Equals(pos.ToString()))
                    {
                        return value[i].sprite;
                    }
                }
            }
        }
        return null;
    }

    private void ShowQuestNum() {
        string step = (temp + 1) + "/" + data.answers.Count;
        form.questsCount.text = step;
    }

    public void ExitGame()
    {
        if (!string.IsNullOrEmpty(data.video))
        {
            // The render texture is discarded and released so the last video frame is not kept
            // after the game ends.
            form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>().Stop();
            form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>().targetTexture.DiscardContents();
            form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>().targetTexture.Release();
        }
        gameManager.NextStep(gameID);
    }

    /// <summary>
    /// Clears the given render texture's colour and depth to transparent, then restores whichever
    /// texture was active before.
    /// </summary>
    public void ClearOutRenderTexture(RenderTexture renderTexture)
    {
        var rt = RenderTexture.active;
        RenderTexture.active = renderTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = rt;
    }

    private InfoPerRound CreateInfoPerRound(string contentString, float point) {
        InfoPerRound result = new InfoPerRound();
        result.content = contentString;
        result.point = point;
        Debug.Log(point);
        return result;
    }

    /// <summary>
    /// Returns the first non-empty text in the round's resources, or an empty string when all are
    /// empty.
    /// </summary>
    private string GetContentPerRound(List<Node> list) {
        string result = "";
        for (int i = 0; i < list.Count; i++) {
            if (!string.IsNullOrEmpty(list[i].text)) {
                result = list[i].text;
                break;
            }
        }
        return result;
    }

    private int ReturnIndexOfACharacter(string codeName)
    {
        // The parsed enum value is used as an index into gameManager.listCharacter. Enum.Parse
        // throws when the code is not a member name.
        return (int)Enum.Parse(typeof(CharacterID.TypeChar), codeName);
    }

    /// <summary>
    /// Maps each answer id to the characters that have the same id. Dictionary.Add throws if two
    /// answers share an id.
    /// </summary>
    private void GetAllCharacterInfo() {
        if (data.characters != null && data.characters.Count > 0) {
            List<int> ids = new List<int>();
            foreach (Answer willBind in data.answers) {
                ids.Add(willBind.id.Value);
            }

            foreach (int idx in ids) {
                List<Character> matched = new List<Character>();
                for (int j = 0; j < data.characters.Count; j++) {
                    if (data.characters[j].id == idx) {
                        matched.Add(data.characters[j]);
                    }
                }
                listNameChars.Add(idx, matched);
            }
        }
    }

    private void SetCharacters(Character req) {
        // Reuse path: an object created in an earlier round is moved, rescaled and shown again
        // instead of spawning a duplicate.
        if (characters.Exists(a => a.name.Equals(req.code))) {
            for (int i = 0; i < characters.Count; i++) {
                if (characters[i].name.Equals(req.code)) {
                    // Each character needs an "idle" entry in its resources; List.Find returns
                    // null otherwise and the next line would throw.
                    AnimDescription idleAnim = req.resource.Find(a => a.status.Equals("idle"));
                    characters[i].transform.localScale = Vector3.one * idleAnim.scale;
                    characters[i].transform.localPosition = new Vector3(req.localPos[0].x, req.localPos[0].y, -1);//-1 là gán trông=ủ, vì spine sẽ bị mất.
                    characters[i].SetActive(true);
                    if (characters[i].GetComponent<SkeletonGraphic>() != null) {
                        // The idle animation is set only if the skeleton actually has an animation
                        // with that name.
                        if (Array.Exists(characters[i].GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(), a => a.Name.Equals(idleAnim.action)))
                        {
                            characters[i].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, idleAnim.action, true);
                        }
                    }
                    
                    if (idleAnim.targetPos != null && idleAnim.targetPos.Count > 0)
                    {
                        // Moves from the start position to the first target over 2 seconds.
                        characters[i].transform.DOLocalMove(new Vector3(idleAnim.targetPos[0].x, idleAnim.targetPos[0].y, -1), 2f);
                    }
                    return;
                }
            }
        } else {
            // New objects take the character code as their name, which is how SetCharacters and
            // the answer animations find them later.
            GameObject obj = Instantiate(gameManager.listCharacter[ReturnIndexOfACharacter(req.code)], form.characterRoot.transform);
            obj.name = req.code;
            AnimDescription idleAnim = req.resource.Find(a => a.status.Equals("idle"));
            obj.transform.localScale = Vector3.one * idleAnim.scale;
            obj.transform.localPosition = new Vector3(req.localPos[0].x, req.localPos[0].y, -1);
            if (obj.GetComponent<SkeletonGraphic>() != null) {
                if (Array.Exists(obj.GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(), a => a.Name.Equals(idleAnim.action))) {
                    obj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, idleAnim.action, true);
                }
            }

            if (idleAnim.targetPos != null && idleAnim.targetPos.Count > 0) {
                obj.transform.DOLocalMove(new Vector3(idleAnim.targetPos[0].x, idleAnim.targetPos[0].y, -1), 2f);
            }
            characters.Add(obj);
        }
    }

    /// <summary>
    /// Plays the "true" animation once on the character's object, waits for Spine to report it
    /// complete, then loops idle again. Only the first object with a matching name is handled.
    /// </summary>
    private IEnumerator SetAnimTrueAnswer(Character req) {
        foreach (GameObject obj in characters) {
            if (req.code.Equals(obj.name)) {
                AnimDescription idleAnim = req.resource.Find(a => a.status.Equals("idle"));
                AnimDescription trueAnim = req.resource.Find(a => a.status.Equals("true"));
                obj.transform.localScale = Vector3.one * trueAnim.scale;
                if (trueAnim.targetPos != null && trueAnim.targetPos.Count > 0) {
                    obj.transform.DOLocalMove(new Vector3(trueAnim.targetPos[0].x, trueAnim.targetPos[0].y, -1), 2f);
                }
                if (obj.GetComponent<SkeletonGraphic>() != null) {
                    if (Array.Exists(characters[Array.IndexOf(characters.ToArray(), obj)].GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(), a => a.Name.Equals(trueAnim.action))) {
                        TrackEntry track = obj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, trueAnim.action, false);
                        yield return new WaitForSpineAnimationComplete(track);
                        obj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, idleAnim.action, true);
                    }
                }
                yield break;
            }
        }
    }

    /// <summary>
    /// Same sequence as SetAnimTrueAnswer, but using the "false" resource entry.
    /// </summary>
    private IEnumerator SetAnimFalseAnswer(Character req) {
        foreach (GameObject obj in characters) {
            if (req.code.Equals(obj.name)) {
                AnimDescription idleAnim = req.resource.Find(a => a.status.Equals("idle"));
                AnimDescription falseAnim = req.resource.Find(a => a.status.Equals("false"));
                obj.transform.localScale = Vector3.one * falseAnim.scale;
                if (falseAnim.targetPos != null && falseAnim.targetPos.Count > 0) {
                    obj.transform.DOLocalMove(new Vector3(falseAnim.targetPos[0].x, falseAnim.targetPos[0].y, -1), 2f);
                }
                if (obj.GetComponent<SkeletonGraphic>() != null) {
                    if (Array.Exists(characters[Array.IndexOf(characters.ToArray(), obj)].GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(), a => a.Name.Equals(falseAnim.action))) {
                        TrackEntry track = obj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, falseAnim.action, false);
                        yield return new WaitForSpineAnimationComplete(track);
                        obj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, idleAnim.action, true);
                    }
                }
                yield break;
            }
        }
    }

    /// <summary>
    /// With any characters in data, every answer id is a key here, so the lookup by the round id
    /// succeeds. Characters not needed this round are hidden, not destroyed.
    /// </summary>
    private void SetCharactersInRound(int round) {
        if (listNameChars.Values.Count > 0) {
            List<Character> requires = listNameChars[round];
            if (requires.Count > 0) {
                foreach (Character require in requires) {
                    SetCharacters(require);
                }

                List<string> requireNames = requires.Select(a => a.code).ToList();
                foreach (GameObject character in characters) {
                    if (!requireNames.Contains(character.name)) {
                        character.SetActive(false);
                    }
                }
            } else {
                foreach (GameObject character in characters) {
                    character.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Starts one coroutine per character and does not wait for them, so the animations run
    /// alongside the answer clip in CheckCondition.
    /// </summary>
    private void SetAllTrueAnim(int round) {
        if (listNameChars.Values.Count > 0) {
            List<Character> requires = listNameChars[round];
            if(requires.Count > 0) {
                foreach (Character require in requires) {
                    StartCoroutine(SetAnimTrueAnswer(require));
                }
            }
        }
    }

    private void SetAllFalseAnim(int round) {
        if (listNameChars.Values.Count > 0) {
            List<Character> requires = listNameChars[round];
            if (requires.Count > 0) {
                foreach (Character require in requires) {
                    StartCoroutine(SetAnimFalseAnswer(require));
                }
            }
        }
    }

    /// <summary>
    /// Each button is disabled at once so a second tap cannot start another check while this one is
    /// waiting on sounds.
    /// </summary>
    private void OnClicked_0() { form.btn[0].enabled = false; StartCoroutine(CheckCondition(0)); }

    private void OnClicked_1() { form.btn[1].enabled = false; StartCoroutine(CheckCondition(1)); }

    private void OnClicked_2() { form.btn[2].enabled = false; StartCoroutine(CheckCondition(2)); }

    private void OnClicked_3() { form.btn[3].enabled = false; StartCoroutine(CheckCondition(3)); }

    /// <summary>
    /// Plays a named effect and then holds for half a second.
    /// </summary>
    private IEnumerator PlaySound(string inputName)
    {
        SoundManager.instance.PlayFxSound(inputName);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Question clips all sit under the "audio" key, named by the answer id passed in as pos.
    /// </summary>
    private AudioClip SetQuestionAudioClip(int pos)
    {
        List<Audio_Details> values = new List<Audio_Details>();
        if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("audio", out values))
        {
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].resourceName.Equals(pos.ToString()))
                {
                    return values[i].audio;
                }
            }
        }
        return null;
    }

    private IEnumerator PlayQuestionClip(int pos)
    {
        // If there is no clip, the coroutine ends at once and the answer clips follow right away.
        AudioClip clip = SetQuestionAudioClip(pos);
        if (clip != null)
        {
            yield return new WaitForSeconds(0.2f);
            SoundManager.instance.PlayClip(clip);
            yield return new WaitForSeconds(clip.length);
        }
    }

    /// <summary>
    /// Returns the round's clip list under "step" + step, or null when the key is missing.
    /// </summary>
    private List<Audio_Details> SetAnswersAudioClip(int step)
    {
        List<Audio_Details> values = new List<Audio_Details>();
        if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("step" + step, out values))
        {
            return values;
        }
        return null;
    }

    private IEnumerator PlayAnswersClip(int step)
    {
        List<Audio_Details> clips = SetAnswersAudioClip(step);
        if (clips != null && clips.Count > 0)
        {
            for (int i = 0; i < clips.Count; i++)
            {
                // Single needs exactly one clip named after each index from 0 upward and throws if
                // one is missing or repeated. The clip count must not exceed the number of answer
                // images.
                AudioClip inputClip = clips.Single(a => a.resourceName.Equals(i.ToString())).audio;
                // Each image's animator is switched on as its clip starts and stays on until the
                // next round's setup turns it off.
                form.image[i].GetComponent<Animator>().enabled = true;
                SoundManager.instance.PlayClip(inputClip);
                yield return new WaitForSeconds(inputClip.length);
                yield return new WaitForSeconds(0.3f);
            }
        }
        else
        {
            // With no answer clips, a fixed 2-second pause takes their place.
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Finds the tapped answer's clip, named by its index, in the round's "step" + step list.
    /// </summary>
    private AudioClip GetItemAudioClip(int step, int name)
    {
        List<Audio_Details> values = new List<Audio_Details>();
        if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("step" + step, out values))
        {
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].resourceName.Equals(name.ToString()))
                {
                    return values[i].audio;
                }
            }
        }
        return null;
    }

    private IEnumerator PlayOneAnswerClip(int step, int name)
    {
        AudioClip clip = GetItemAudioClip(step, name);
        if (clip != null)
        {
            SoundManager.instance.PlayClip(clip);
            yield return new WaitForSeconds(clip.length);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Counts frame time up to 15 seconds. A set checkCoolDown ends it with action(false), while
    /// running out the full time ends it with action(true). The loop exits only once elapsed time
    /// passes 15, so the final check always holds.
    /// </summary>
    private IEnumerator TimerCoroutine(Action<bool> action) {
        float elapsedTime = 0f;
        while (elapsedTime <= 15f) {
            if (!checkCoolDown) {
                elapsedTime += Time.deltaTime;
                yield return null;
            } else {
                action.Invoke(false);
                yield break;
            }
        }

        if (elapsedTime >= 15f) {
            action.Invoke(true);
        }
    }

    /// <summary>
    /// Same pattern as TimerCoroutine with a 3-second limit, cancelled by checkTimeToHelp, which
    /// any tap sets.
    /// </summary>
    private IEnumerator WaitForShowHelp(Action<bool> action) {
        float elapsedTime = 0f;
        while (elapsedTime <= 3f) {
            if (!checkTimeToHelp) {
                elapsedTime += Time.deltaTime;
                yield return null;
            } else {
                action.Invoke(false);
                yield break;
            }
        }

        if (elapsedTime >= 3f) {
            action.Invoke(true);
        }
    }

    /// <summary>
    /// Runs only when the 15 seconds passed without a correct tap: it replays the question clip and
    /// shows and resets the fill bar.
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

    private void ShowHelper(bool res)
    {
        if (res)
        {
            // The hand is placed under the correct answer's button, at a fixed offset within it.
            GameObject obj = Instantiate(form.helper.handPoint, form.btn[ResultQA.res].transform);
            obj.transform.localPosition = new Vector3(102f, -84f, 0f);
            // Adding Sign is what lets CheckHelperExist and Binding find this hand again.
            obj.AddComponent<Sign>();
            obj.SetActive(true);
        }
    }

    public void EnableCoolDown() {
        checkCoolDown = true;
    }

    /// <summary>
    /// The true argument makes inactive helpers count too.
    /// </summary>
    private bool CheckHelperExist() {
        if (GetComponentInChildren<Sign>(true) != null) {
            return true;
        } else return false;
    }

    /// <summary>
    /// Starts a Binding pass from outside; each pass that sets up a round advances temp by one.
    /// </summary>
    public void BindFromOtherScript() {
        StartCoroutine(Binding());
    }

    #region Hàm dùng cho thêm mới item theo data
    /// <summary>
    /// Hides the previous rounds' items, then creates one object per resource of the first
    /// selection entry whose id matches the round. Each takes its sprite from "select" + round,
    /// matched by position.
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
        if ((data.selections != null) && (data.selections.Count > 0))
        {
            AdditionalItems matched = data.selections.Where(a => a.id == round).FirstOrDefault();
            if (matched != null)
            {
                for (int i = 0; i < matched.resource.Count; i++)
                {
                    GameObject newobj = Instantiate(form.prefabSelection, form.selectionRoot.transform);
                    Image newimg = newobj.GetComponent<Image>();
                    newimg.sprite = SetSpriteSelectionDirect(round, i);
                    newimg.type = Image.Type.Simple;
                    newimg.SetNativeSize();
                    newimg.rectTransform.localPosition = matched.resource[i].localPos;
                    selection.Add(newobj);
                }
            }
        }
    }

    private Sprite SetSpriteSelectionDirect(int round, int pos)
    {
        if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("select" + round, out List<Sprite_Details> value))
        {
            for (int i = 0; i < value.Count; i++)
            {
                if (value[i].resourceName.Equals(pos.ToString()))
                {
                    return value[i].sprite;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the round's answer index through ToString and int.TryParse, returning -1 when there is
    /// no entry, no index, or a value that does not parse.
    /// </summary>
    private int GetAnswerIndexPerRound(int round)
    {
        int result = -1;
        Answer matched = data.answers.Where(a => a.id == round).FirstOrDefault();
        if (matched != null)
        {
            if (matched.index != null && int.TryParse(matched.index.ToString(), out int idx))
            {
                result = idx;
            }
        }
        return result;
    }

    private int GetCharacterIndexPerRound(int round)
    {
        int result = -1;
        Character matched = data.characters.Where(a => a.id == round).FirstOrDefault();
        if (matched != null) {
            if (matched.index != null && int.TryParse(matched.index.ToString(), out int idx)) {
                result = idx;
            }
        }
        return result;
    }

    private int GetSelectionIndexPerRound(int round)
    {
        int result = -1;
        AdditionalItems matched = data.selections.Where(a => a.id == round).FirstOrDefault();
        if (matched != null) {
            if (matched.index != null && int.TryParse(matched.index.ToString(), out int idx)) {
                result = idx;
            }
        }
        return result;
    }

    /// <summary>
    /// Each root is moved to the end in ascending index order, so the highest index is drawn on top
    /// and maxIndexRoot ends above all three. For example, answer 2, character 0 and selection 1
    /// give a final order of character, selection, answer. A missing index counts as -1 and goes to
    /// the bottom. OrderBy is stable, so ties keep the order answer, character, selection.
    /// </summary>
    private void SortBySiblingIndex(int round) {
        Dictionary<string, int> list = new Dictionary<string, int>();
        list.Add("answer", GetAnswerIndexPerRound(round));
        list.Add("character", GetCharacterIndexPerRound(round));
        list.Add("selection", GetSelectionIndexPerRound(round));

        KeyValuePair<string, int> lowest = list.OrderBy(a => a.Value).First();
        switch (lowest.Key) {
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

        KeyValuePair<string, int> middle = list.OrderBy(a => a.Value).Skip(1).First();
        switch (middle.Key) {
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

        KeyValuePair<string, int> highest = list.OrderBy(a => a.Value).Last();
        switch (highest.Key) {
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
    #endregion
}
