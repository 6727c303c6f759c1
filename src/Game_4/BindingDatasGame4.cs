/*
 * Runs one drag-to-match round: on Awake it loads the round's data by gameID and splits the first
 * answer's nodes into correct and wrong lists, then the Binding coroutine builds the background,
 * question image, characters, draggable pieces, hidden target slots and selection images, and
 * orders their layers. Two timers then run: one shows the progress bar after 10 seconds, the other
 * starts a hand guide after 3 seconds unless CancelCreateHelper has been called. Every frame
 * Update adds to the play time and checks whether the round is over, which happens when temp
 * reaches the number of correct nodes or the fill bar's Counter is 1. At that point the stored
 * score, time and content go into the shared result table, any video is stopped, and the game
 * manager moves to the next step.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Video;
using Newtonsoft.Json;
using Spine;
using Spine.Unity;
using System;
using System.Linq;

namespace Game_4
{
/// <summary>
/// Data comes from APIRequest.instance.dicData, and sprites and audio come from
/// GameDataPool.resources. Both are keyed by gameID as a string, so gameID must already be correct
/// when Awake runs.
/// </summary>
public class BindingDatasGame4 : MonoBehaviour
{
	#region Property
	[HideInInspector]
	public int gameID;
	StatusManagerWhilePlayingGame gameManager;
	Data data;
	public Game4Form form;
    
	/// <summary>
	/// Spawned objects are named after their character code. SetCharacters and the animation
	/// coroutines find them again only by that name.
	/// </summary>
	List<GameObject> characters; //chứa list các prefab đã spawn trong round
	/// <summary>
	/// Keys are answer ids. Each value holds the data.characters entries whose id equals that key,
	/// and the list may be empty.
	/// </summary>
	Dictionary<int, List<Character>> listNameChars; //chứa thông tin các list chars trong từng round
	/// <summary>
	/// Before new selection objects are added for a round, the existing ones are hidden. They are
	/// not destroyed.
	/// </summary>
	List<GameObject> selection; //chứa các prefab đã spawn trong round
	/// <summary>
	/// Set by CancelCreateHelper. If it is true before the 3 second wait ends, WaitForShowHelp
	/// stops without showing the guide.
	/// </summary>
	bool checkCoolDown;
	#endregion
	
	[HideInInspector]
	public int temp;
	/// <summary>
	/// Once set, Update stops calling CheckEndTurn and TimerCoroutine stops counting, so the end
	/// logic runs only once.
	/// </summary>
	bool isEnd;
		
	/// <summary>
	/// Both lists hold nodes from data.answers[0].resource, split by their value flag and kept in
	/// source order. Index i of one list is paired with index i of the other.
	/// </summary>
	List<Node> trueList;
	List<Node> falseList;

	/// <summary>
	/// Counts seconds until the round ends, then is rounded to whole seconds for the result time.
	/// </summary>
	float timePlay;

	#region Process Game

	void Awake()
	{
		gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();

		// This throws if there is no entry for this gameID. The true and false lists are built
		// here, in Awake, so they exist before Start and the first Update.
		data = APIRequest.instance.dicData[gameID.ToString()];

		GetTrueResultList();
		GetFalseResultList();
	}

	// Start is called before the first frame update
	void Start()
	{

		characters = new List<GameObject>();
		listNameChars = new Dictionary<int, List<Character>>();
		selection = new List<GameObject>();

		// Characters are grouped by round before Binding runs, because Binding reads
		// listNameChars.
		GetAllCharacterInfo();

		StartCoroutine(Binding());

		isCheckTime = true;
	}

	private bool isCheckTime = true;
	// Update is called once per frame
	void Update()
	{
		if (isCheckTime)
		{
			timePlay += Time.deltaTime;
		}

		if (!isEnd)
		{
			CheckEndTurn();
		}
	}

	/// <summary>
	/// The background sprite is set only when data.image is not empty, and the video only when
	/// data.video is not empty. Each uses the first entry under the "bg" or "video" key. The video
	/// plays through the first child of videoRoot.
	/// </summary>
	void SetSpriteBGDirect()
	{
		if (!string.IsNullOrEmpty(data.image))
		{
			Image bgImage = form.bg.GetComponent<Image>();
			if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("bg", out List<Sprite_Details> sprite_list))
			{
				bgImage.sprite = sprite_list[0].sprite;
			}
		}

		if (!string.IsNullOrEmpty(data.video))
		{
			if (GameDataPool.resources[gameID.ToString()].allVideo.TryGetValue("video", out List<Video_Details> video_list))
			{
				VideoPlayer vp = form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>();
				vp.url = video_list[0].url_Video;

				form.videoRoot.SetActive(true);
				vp.Play();
			}
		}
	}

	/// <summary>
	/// Uses the first sprite under the "question" key at its native size, and places it at the
	/// first question's localPos.
	/// </summary>
	void SetSpriteMainLetter()
	{
		Image mainImage = form.main.GetComponent<Image>();
		if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("question", out List<Sprite_Details> sprite_list))
		{
			mainImage.sprite = sprite_list[0].sprite;
			mainImage.SetNativeSize();
		}

		form.main.GetComponent<RectTransform>().localPosition = data.questions[0].localPos;
	}

	/// <summary>
	/// For every correct node there must be a wrong node at the same index, or falseList[i] throws.
	/// Each entry added to listPre is the letter child, not the spawned piece.
	/// </summary>
	void SetDataListPrepare()
	{
		for (int i = 0; i < trueList.Count; i++)
		{
			var requestPre = SetDataPrepareNode(i, trueList[i], falseList[i]);

			form.rootPre.listPre.Add(requestPre);
		}
	}

	/// <summary>
	/// The piece is drawn with the "touch" sprite and placed at the wrong node's position, so it
	/// starts away from its target. Its partLetter child gets the "step" sprite at half scale and
	/// is named by index, which matches the name of the result slot at the same index.
	/// </summary>
	GameObject SetDataPrepareNode(int index, Node node, Node touchPos)
	{
		var prefab = Instantiate(form.prefabPre, form.rootPre.transform);

		prefab.name = "Touch_" + index;

		//set up main
		Image mainImage = prefab.GetComponent<Image>();
		mainImage.sprite = SetSpriteQuestionDirect(false, GetAnswerID(), index);

		mainImage.SetNativeSize();

		prefab.GetComponent<RectTransform>().localPosition = touchPos.localPos[0];

		prefab.AddComponent<CanvasGroup>();

		prefab.AddComponent<Choice>();

		//set up true Letter
		GameObject letter = prefab.GetComponent<PrefControl>().partLetter;

		letter.name = index.ToString();

		Image letterImage = letter.GetComponent<Image>();
		letterImage.sprite = SetSpriteQuestionDirect(true, GetAnswerID(), index);

		letterImage.SetNativeSize();

		// The 0.5 scale shrinks the letter relative to its native size, so it fits inside the
		// piece.
		letter.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);

		return letter;
	}

	void SetDataListResult()
	{
		for(int i = 0; i < trueList.Count; i++)
        {
			var resPre = SetDataResultNode(i, trueList[i]);

			form.rootRes.listRes.Add(resPre);
        }
	}

	/// <summary>
	/// Makes the target slot for correct node i at that node's position. It uses the same "step"
	/// sprite as the letter but starts fully transparent and inactive.
	/// </summary>
	GameObject SetDataResultNode(int index, Node node)
    {
		//set up per list result
		var resPrefab = Instantiate(form.prefabRes, form.rootRes.transform);

		resPrefab.name = index.ToString();

		//set up image
		Image resImage = resPrefab.GetComponent<Image>();
		resImage.sprite = SetSpriteQuestionDirect(true, GetAnswerID(), index);
		resImage.SetNativeSize();

		//set up alpha
		Color color = resImage.color;
		color.a = 0f;

		resImage.color = color;

		resPrefab.GetComponent<RectTransform>().localPosition = node.localPos[0];

		resPrefab.AddComponent<AnswerPlace>();

		resPrefab.SetActive(false);

		return resPrefab;
	}

	void GetTrueResultList()
	{
		List<Node> toolList = data.answers[0].resource;
		trueList = new List<Node>();

		for (int i = 0; i < toolList.Count; i++)
		{
			if (toolList[i].value)
			{
				trueList.Add(toolList[i]);
			}
		}
	}

	void GetFalseResultList()
	{
		List<Node> toolList = data.answers[0].resource;
		falseList = new List<Node>();

		for (int i = 0; i < toolList.Count; i++)
		{
			if (!toolList[i].value)
			{
				falseList.Add(toolList[i]);
			}
		}
	}

	/// <summary>
	/// When type is true, sprites are read from the "step" + step list; otherwise from the "touch"
	/// + step list. The pick is the entry whose resourceName equals pos as text. For example, step
	/// 3 and pos 0 looks for "0" in "step3". It returns null if step is negative, the key is
	/// missing or no name matches.
	/// </summary>
	Sprite SetSpriteQuestionDirect(bool type, int step, int pos)
	{
		if (step >= 0)
		{
			if (type == true)
			{
				if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("step" + step, out List<Sprite_Details> list_sprite))
				{
					for (int i = 0; i < list_sprite.Count; i++)
					{
						if (list_sprite[i].resourceName.Equals(pos.ToString()))
						{
							return list_sprite[i].sprite;
						}
					}
				}
			}
			else
			{
				if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("touch" + step, out List<Sprite_Details> list_sprite))
				{
					for (int i = 0; i < list_sprite.Count; i++)
					{
						if (list_sprite[i].resourceName.Equals(pos.ToString()))
						{
							return list_sprite[i].sprite;
						}
					}
				}
			}
		}

		return null;
	}

	void CheckEndTurn()
	{
		// With an empty trueList, temp starts at 0 and already equals the count, so the round ends
		// on the first frame.
		if (temp == trueList.Count ||
			form.fillbar.Counter == 1)
		{
			isEnd = true;

			// Passes true to SetValueRun so the fill bar learns the round has ended.
			form.fillbar.SetValueRun(isEnd);

			isCheckTime = false;

			// Results are written only if the steps table already has an entry for this game. The
			// result for this round is added or overwritten under the first answer's id.
			if (APIRequest.instance.upPoint.steps.ContainsKey(this.gameID.ToString()))
			{
				if (APIRequest.instance.upPoint.steps[this.gameID.ToString()].result.ContainsKey(data.answers[0].id.ToString()))
				{
					// Stores ResultQA.point as it is at this moment. CheckEndTurn does not call
					// CalcPoint, and Binding resets the point to 0.
					APIRequest.instance.upPoint.steps[this.gameID.ToString()].result[data.answers[0].id.ToString()] = CreateInfoPerRound(content, ResultQA.point);
				}
				else
				{
					APIRequest.instance.upPoint.steps[this.gameID.ToString()].result.Add(data.answers[0].id.ToString(), CreateInfoPerRound(content, ResultQA.point));
				}

				APIRequest.instance.upPoint.steps[this.gameID.ToString()].point = ResultQA.point;
				APIRequest.instance.upPoint.steps[this.gameID.ToString()].time = Mathf.RoundToInt(timePlay);
				APIRequest.instance.upPoint.steps[this.gameID.ToString()].typeGame = "Binding Data Game 4";

			}

		    // This is reached whether or not a result entry exists.
		    ExitGame();
		}
	}

    /// <summary>
    /// Refills and restarts the fill bar only after its time has fully run out. While time remains,
    /// it does nothing.
    /// </summary>
    public void SetSliderRestart()
    {
        if (form.fillbar.timeRemaining == 0)
        {
			form.fillbar.SetTimeToMax();

			form.fillbar.SetValueRun(false);
        }
    }

    #region Result
    /// <summary>
    /// Score is the share of correct nodes reached, scaled to 100. For example, 3 of 4 gives 75.
    /// Both branches use the same formula. When temp is above the count, the point is left
    /// unchanged.
    /// </summary>
    public void CalcPoint()
    {
        if (temp < trueList.Count)
        {
            ResultQA.point = ((float)temp / (float)trueList.Count) * 100;
        }
        else
        {
            if (temp == trueList.Count)
            {
                ResultQA.point = ((float)temp / (float)trueList.Count) * 100;
            }
        }
    }

    public void ExitGame()
    {
		// The video player is only set up when data.video is not empty, so its render texture is
		// discarded and released only in that case, before control passes to the game manager.
		if (!string.IsNullOrEmpty(data.video))
		{
			VideoPlayer vp = form.videoRoot.transform.GetChild(0).GetComponent<VideoPlayer>();
			vp.Stop();
			vp.targetTexture.DiscardContents();
			vp.targetTexture.Release();
		}

		gameManager.NextStep(gameID);
    }

	/// <summary>
	/// Makes the given texture active only long enough to clear its color and depth to transparent.
	/// It then restores the texture that was active before, so other rendering is not affected.
	/// </summary>
	public void ClearOutRenderTexture(RenderTexture renderTexture)
	{
		RenderTexture rt = RenderTexture.active;
		RenderTexture.active = renderTexture;
		GL.Clear(true, true, Color.clear);
		RenderTexture.active = rt;
	}

	#endregion

	#endregion

	#region Audio
	/// <summary>
	/// Looks in the "audio" list for the clip whose resourceName is pos as text. It returns null
	/// when the key or the name is missing.
	/// </summary>
	AudioClip SetQuestionAudioClip(int pos)
	{
		List<Audio_Details> details;
		if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("audio", out details))
		{
			for(int i = 0; i < details.Count; i++)
            {
				if (details[i].resourceName.Equals(pos.ToString()))
				{
					return details[i].audio;
				}
			} 
		}

		return null;
	}

	/// <summary>
	/// Without a clip the coroutine ends at once. Otherwise a caller that yields on it waits for
	/// the 0.2 second delay plus the full clip length.
	/// </summary>
	IEnumerator PlayQuestionClip(int pos)
	{
		AudioClip audio = SetQuestionAudioClip(pos);

		if (audio != null)
		{
			yield return new WaitForSeconds(0.2f);

			SoundManager.instance.PlayClip(audio);

			yield return new WaitForSeconds(audio.length);
		}
	}

	/// <summary>
	/// Looks in the "step" + pos list for a clip whose resourceName equals name. The list assigned
	/// at declaration is replaced by TryGetValue.
	/// </summary>
	AudioClip SetAnswerAudioClip(int pos, string name)
	{
		List<Audio_Details> details = new List<Audio_Details>();
		if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("step" + pos, out details))
		{
			for(int i = 0; i < details.Count; i++)
            {
				if (details[i].resourceName.Equals(name))
				{
					return details[i].audio;
				}
            }
		}

		return null;
	}

	/// <summary>
	/// The answer id selects which step list to search. The empty callback means nothing follows
	/// the clip.
	/// </summary>
	public void PlayAnswerVoice(string name)
    {
		StartCoroutine(PlayAnswerClip(GetAnswerID(), name, () =>
		{

		}));
	}

	/// <summary>
	/// The callback runs even when no clip is found, but only after the 0.5 second delay and the
	/// playback when there is a clip.
	/// </summary>
	IEnumerator PlayAnswerClip(int pos, string name, Action action)
	{
		AudioClip audio = SetAnswerAudioClip(pos, name);

		if (audio != null)
		{
			yield return new WaitForSeconds(0.5f);

			SoundManager.instance.PlayClip(audio);

			yield return new WaitForSeconds(audio.length);
		}

		action?.Invoke();
	}
    #endregion

    #region Character
    /// <summary>
    /// Enum.Parse throws if the code is not a TypeChar name. The enum's integer value is used as an
    /// index into gameManager.listCharacter, so the enum order must match that list.
    /// </summary>
    int ReturnIndexOfACharacter(string codeName)
    {
		var result = Enum.Parse(typeof(CharacterID.TypeChar), codeName);

		return (int)result;
    }

	/// <summary>
	/// If an object with this code already exists, it is placed and animated from the character's
	/// "idle" entry. Every other spawned object is deactivated during the same loop. If none
	/// exists, one is spawned from the prefab list and set up the same way.
	/// </summary>
	void SetCharacters(Character req)
	{
		if (characters.Exists(a => a.name.Equals(req.code))) //kiểm tra xem character này đã được spawn chưa
        {
			for (int i = 0; i < characters.Count; i++)
			{
				if (characters[i].name.Equals(req.code))
				{
					AnimDescription anim = req.resource.Find(a => a.status.Equals("idle"));

					characters[i].transform.localScale = Vector3.one * anim.scale;
					// The z value of -1 is applied to every character position, and DOLocalMove
					// targets use the same value.
					characters[i].transform.localPosition = new Vector3(req.localPos[0].x, req.localPos[0].y, -1);

					characters[i].SetActive(true);

					// The looping animation is set only when the skeleton defines an animation
					// with that name. Otherwise the character keeps its current animation.
					if (characters[i].GetComponent<SkeletonGraphic>() != null &&
						Array.Exists(characters[i].GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(), a => a.Name.Equals(anim.action)))
					{
						characters[i].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, anim.action, true);
					}

					//set up di chuyển
					if (anim.targetPos != null &&
						anim.targetPos.Count > 0)
					{
						// Moves the character to the first target position over 2 seconds.
						characters[i].transform.DOLocalMove(new Vector3(anim.targetPos[0].x, anim.targetPos[0].y, -1), 2f);
					}
				}
				else
				{
					characters[i].SetActive(false);
				}
			}
		}
		else
        {
			GameObject charObj = Instantiate(gameManager.listCharacter[ReturnIndexOfACharacter(req.code)], form.characterRoot.transform);
			charObj.name = req.code;

			AnimDescription anim = req.resource.Find(a => a.status.Equals("idle"));

			charObj.transform.localScale = Vector3.one * anim.scale;
			charObj.transform.localPosition = new Vector3(req.localPos[0].x, req.localPos[0].y, -1);

			if (charObj.GetComponent<SkeletonGraphic>() != null &&
				Array.Exists(charObj.GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(), a => a.Name.Equals(anim.action)))
			{
				charObj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, anim.action, true);
            }

			//set up di chuyển
			if (anim.targetPos != null &&
				anim.targetPos.Count > 0)
			{
				charObj.transform.DOLocalMove(new Vector3(anim.targetPos[0].x, anim.targetPos[0].y, -1), 2f);
			}

			characters.Add(charObj);
		}
	}

	/// <summary>
	/// Only the first spawned object whose name matches the code is used. The "true" entry sets its
	/// scale and movement, its animation plays once, and then the idle loop starts again. If the
	/// skeleton lacks the "true" animation, only the scale and movement change.
	/// </summary>
	IEnumerator SetAnimTrueAnswer(Character req)
	{
		foreach (var chara in characters)
		{
			if (req.code.Equals(chara.name))
			{
				AnimDescription anim = req.resource.Find(a => a.status.Equals("idle"));
				AnimDescription trueResult = req.resource.Find(a => a.status.Equals("true"));

				chara.transform.localScale = Vector3.one * trueResult.scale;

				//set up di chuyển
				if (trueResult.targetPos != null &&
					trueResult.targetPos.Count > 0)
				{
					chara.transform.DOLocalMove(new Vector3(trueResult.targetPos[0].x, trueResult.targetPos[0].y, -1), 2f);
				}

				if (chara.GetComponent<SkeletonGraphic>() != null && 
					Array.Exists(chara.GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(), a => a.Name.Equals(trueResult.action)))
				{
					var skeletonAnim = chara.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, trueResult.action, false);

					yield return new WaitForSpineAnimationComplete(skeletonAnim);

					chara.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, anim.action, true);
				}

				break;
			}
		}
	}

	/// <summary>
	/// Works like SetAnimTrueAnswer but uses the "false" entry. The idle loop resumes only after
	/// the one-shot animation completes.
	/// </summary>
	IEnumerator SetAnimFalseAnswer(Character req)
	{
		foreach (var chara in characters)
		{
			if (req.code.Equals(chara.name))
			{
				AnimDescription anim = req.resource.Find(a => a.status.Equals("idle"));
				AnimDescription falseResult = req.resource.Find(a => a.status.Equals("false"));

				chara.transform.localScale = Vector3.one * falseResult.scale;

				//set up di chuyển
				if (falseResult.targetPos != null && 
					falseResult.targetPos.Count > 0)
				{
					chara.transform.DOLocalMove(new Vector3(falseResult.targetPos[0].x, falseResult.targetPos[0].y, -1), 2f);
				}

				if (chara.GetComponent<SkeletonGraphic>() != null && 
					Array.Exists(chara.GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToArray(), a => a.Name.Equals(falseResult.action)))
				{
					var skeletonAnim = chara.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, falseResult.action, false);

					yield return new WaitForSpineAnimationComplete(skeletonAnim);

					chara.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, anim.action, true);
				}

				break;
			}
		}
	}

	/// <summary>
	/// When listNameChars has entries but none for this round, the lookup throws. An empty
	/// character list for the round hides every spawned character.
	/// </summary>
	void SetCharactersInRound(int round)
	{
		if (listNameChars.Values.Count > 0)
		{
			List<Character> characters = listNameChars[round];

			if (characters.Count > 0)
			{
				foreach (var chara in characters)
				{
					SetCharacters(chara);
				}
			}
			else
			{
				//show/hide characters
				foreach (var chara in this.characters)
				{
					chara.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Each character's animation starts in its own coroutine, so all of them play at the same
	/// time.
	/// </summary>
	void SetAllTrueAnim(int round)
	{
		if (listNameChars.Values.Count > 0)
		{
			List<Character> characters = listNameChars[round];

			if (characters.Count > 0)
			{
				foreach (var chara in characters)
				{
					StartCoroutine(SetAnimTrueAnswer(chara));
				}
			}
		}
	}

	public void SetAnimTrue()
    {
		SetAllTrueAnim(data.answers[0].id.Value);
    }

	void SetAllFalseAnim(int round)
	{
		if (listNameChars.Values.Count > 0)
		{
			List<Character> characters = listNameChars[round];

			if (characters.Count > 0)
			{
				foreach (var chara in characters)
				{
					StartCoroutine(SetAnimFalseAnswer(chara));
				}
			}
		}
	}

	public void SetAnimFalse()
    {
		SetAllFalseAnim(data.answers[0].id.Value);
    }
	#endregion

	#region Selection
	/// <summary>
	/// Each answer id becomes a key, so two answers with the same id make Add throw. Characters
	/// whose id matches no answer are left out.
	/// </summary>
	void GetAllCharacterInfo()
    {
		List<int> answerRound = new List<int>();
		foreach (var a in data.answers)
		{
			answerRound.Add(a.id.Value);
		}

		foreach (int r in answerRound)
		{
			List<Character> results = new List<Character>();

			for (int i = 0; i < data.characters.Count; i++)
			{
				if (data.characters[i].id == r)
				{
					results.Add(data.characters[i]);
				}
			}

			listNameChars.Add(r, results);
		}
	}

	/// <summary>
	/// Only the first selection entry whose id equals the round is used. Its i-th resource gets the
	/// sprite named i from "select" + round, at native size and at that resource's localPos.
	/// </summary>
	void AddSelectionItem (int round)
    {
		if (selection.Count > 0)
		{
			foreach (var r in selection)
			{
				r.SetActive(false);
			}
		}

		if (data.selections != null && data.selections.Count > 0)
		{
			AdditionalItems addi = data.selections.Where(a => a.id == round).FirstOrDefault();

			if (addi != null)
			{
				for (int i = 0; i < addi.resource.Count; i++)
				{
					GameObject select = Instantiate(form.prefabSelection, form.selectionRoot.transform);

					Image imgSelect = select.GetComponent<Image>();
					imgSelect.sprite = SetSpriteSelectionDirect(round, i);
					imgSelect.type = Image.Type.Simple;
					imgSelect.SetNativeSize();

					imgSelect.rectTransform.localPosition = addi.resource[i].localPos;

					selection.Add(select);
				}
			}
		}
	}

	Sprite SetSpriteSelectionDirect(int round, int pos)
	{
		if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("select" + round, out List<Sprite_Details> list_sprite))
		{
			for (int i = 0; i < list_sprite.Count; i++)
			{
				if (list_sprite[i].resourceName.Equals(pos.ToString()))
				{
					return list_sprite[i].sprite;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns -1 when the round has no answer, the index is null, or its text does not parse as an
	/// integer. The two methods below follow the same rule for characters and selections.
	/// </summary>
	int GetAnswerIndexPerRound(int round)
    {
		int result = -1;

		Answer answer = data.answers.Where(a => a.id == round).FirstOrDefault();
		if(answer != null && answer.index != null)
        {
			int index;
			if (int.TryParse(answer.index.ToString(), out index))
			{
				result = index;
			}
		}


		return result;
    }

	int GetCharacterIndexPerRound(int round)
    {
		int result = -1;

		Character character = data.characters.Where(a => a.id == round).FirstOrDefault();
		if (character != null && character.index != null)
		{
			int index;
			if (int.TryParse(character.index.ToString(), out index))
			{
				result = index;
			}
		}


		return result;
	}

	int GetSelectionIndexPerRound(int round)
    {
		int result = -1;

		AdditionalItems additionalItems = data.selections?.Where(a => a.id == round).FirstOrDefault();
		if (additionalItems != null && additionalItems.index != null)
		{
			int index;
			if (int.TryParse(additionalItems.index.ToString(), out index))
			{
				result = index;
			}
		}


		return result;
	}

	/// <summary>
	/// The three roots are moved to the end in order of increasing index, so the one with the
	/// largest index is drawn on top. For example, answer 2, character -1 and selection 0 give the
	/// order character, selection, answer. OrderBy keeps equal values in insertion order.
	/// maxIndexRoot is always moved last, so it stays above all three.
	/// </summary>
	void SortBySiblingIndex(int round)
    {
		Dictionary<string, int> indexes = new Dictionary<string, int>();
		indexes.Add("answer", GetAnswerIndexPerRound(round));
		indexes.Add("character", GetCharacterIndexPerRound(round));
		indexes.Add("selection", GetSelectionIndexPerRound(round));

		var min0 = indexes.OrderBy(a => a.Value).First();
		switch (min0.Key)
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

		var min1 = indexes.OrderBy(a => a.Value).Skip(1).First();
		switch (min1.Key)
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

		var min2 = indexes.OrderBy(a => a.Value).Last();
		switch (min2.Key)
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

		form.maxIndexRoot.transform.SetAsLastSibling();
	}
    #endregion

    #region Helper
    IEnumerator CreateHelper()
    {
		// The clone of a new empty object becomes the container for the guide. Its Sign component
		// is what CheckHelperExist and HideHelper look for.
		GameObject guides = Instantiate(new GameObject(), transform);
		guides.AddComponent<Sign>();

		GameObject line = Instantiate(form.helper.lineRenderer, guides.transform);

		GameObject circle1 = Instantiate(form.helper.circleGuide, guides.transform);
		// The target circle sits on the first correct node and the start circle on the first wrong
		// node, so both lists must be non-empty.
		circle1.transform.localPosition = trueList[0].localPos[0];
		circle1.transform.localScale = new Vector3(150, 150, 1);
		// A zero duration sets the alpha to 0.3 immediately. The start circle then brightens to
		// 0.8 so the drag begins from it.
		circle1.GetComponent<SpriteRenderer>().DOFade(0.3f, 0f);

		GameObject circle3 = Instantiate(form.helper.circleGuide, guides.transform);
		circle3.transform.localPosition = falseList[0].localPos[0];
		circle3.transform.localScale = new Vector3(150, 150, 1);
		circle3.GetComponent<SpriteRenderer>().DOFade(0.3f, 0f);

		circle3.GetComponent<SpriteRenderer>().DOFade(0.8f, 0.35f);

		GameObject hand = Instantiate(form.helper.handGuide, guides.transform);
		hand.transform.position = circle3.transform.position;
		hand.transform.localScale = new Vector3(100, 100, 1);

		// The hand moves from the start circle to the target over 3 seconds. When it arrives, the
		// target brightens and then the whole guide is destroyed.
		var sequence = hand.transform.DOMove(circle1.transform.position, 3f).OnComplete(() =>
		{
			circle1.GetComponent<SpriteRenderer>().DOFade(0.8f, 0.35f).OnComplete(() =>
			{
				Destroy(guides);
			});
		});

		// While the hand moves, one line point is added at its position every 0.1 seconds, which
		// draws the trail of the drag.
		while (sequence.IsPlaying())
		{
			line.GetComponent<LineRenderer>().positionCount ++;
			line.GetComponent<LineRenderer>().SetPosition(line.GetComponent<LineRenderer>().positionCount-1, hand.transform.position);

			yield return new WaitForSeconds(0.1f);
		}
	}

	bool CheckHelperExist()
	{
		if (GetComponentInChildren<Sign>(true) != null)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The guide is deactivated, not destroyed, so CheckHelperExist still finds it because inactive
	/// children are searched.
	/// </summary>
	public void HideHelper()
    {
		if (CheckHelperExist())
		{
			GameObject helperObj = GetComponentInChildren<Sign>(true).gameObject;
			if(helperObj.activeInHierarchy)
            {
				Debug.Log("Off hand guide.");

				helperObj.SetActive(false);
			}
		}
	}

	public void CancelCreateHelper()
    {
		checkCoolDown = true;
    }
    #endregion

    string content = "";
	InfoPerRound CreateInfoPerRound(string contentString, float point)
    {
		InfoPerRound req = new InfoPerRound();

		req.content = contentString;
		req.point = point;

		Debug.Log(point);

		return req;
    }

	/// <summary>
	/// Returns the text of the first node whose text is not empty, or an empty string if there is
	/// none.
	/// </summary>
	string GetContentPerRound(List<Node> list)
    {
		string textContent = "";
		for(int i = 0; i < list.Count; i++)
        {
			if(!string.IsNullOrEmpty(list[i].text))
            {
				textContent = list[i].text;

				break;
            }
        }

		return textContent;
    }

	public int GetAnswerID()
    {
		return data.answers[0].id.Value;
    }

	/// <summary>
	/// Counts frame time while the round is running and calls the action with true after about 10
	/// seconds. If the round ends first, it calls the action with false instead.
	/// </summary>
	IEnumerator TimerCoroutine(Action<bool> action)
    {
		float elapsedTime = 0f;

		while (elapsedTime <= 10)
		{
            if (!isEnd)
            {
				elapsedTime += Time.deltaTime;

				yield return null;
            }
            else
            {
				action(false);

				yield break;
            }
		}

		if (elapsedTime >= 10)
		{
			action(true);
		}
	}

	/// <summary>
	/// Works the same way with a 3 second limit, but it is cancelled by checkCoolDown instead of
	/// isEnd.
	/// </summary>
	IEnumerator WaitForShowHelp(Action<bool> action)
    {
		float elapsedTime = 0f;

		while (elapsedTime <= 3)
		{
			if (!checkCoolDown)
			{
				elapsedTime += Time.deltaTime;

				yield return null;
			}
			else
			{
				action(false);

				yield break;
			}
		}

		if (elapsedTime >= 3f)
		{
			action(true);
		}
	}

	/// <summary>
	/// The question clip must finish before the round's objects are built. Layer sorting runs only
	/// after all three roots have their children. Both timers start only at the end, so their 10
	/// and 3 seconds count from after the question audio.
	/// </summary>
	IEnumerator Binding()
    {
		SetSpriteBGDirect();

		yield return StartCoroutine(PlayQuestionClip(GetQuestionID()));

		SetSpriteMainLetter();

		SetCharactersInRound(data.answers[0].id.Value);

		SetDataListPrepare();
		SetDataListResult();

		AddSelectionItem(data.answers[0].id.Value);

		SortBySiblingIndex(data.answers[0].id.Value);

		ResultQA.point = 0;

		content = GetContentPerRound(data.answers[0].resource);

		StartCoroutine(TimerCoroutine(ShowProgress));
		StartCoroutine(WaitForShowHelp(ShowHelper));
	}

	int GetQuestionID()
    {
        return data.questions[0].id;
    }

	/// <summary>
	/// Plays the question clip again before showing the fill bar, setting it to full and starting
	/// it with SetValueRun(false).
	/// </summary>
	IEnumerator StartProgress()
	{
		yield return StartCoroutine(PlayQuestionClip(GetQuestionID()));

		form.fillbar.progress.SetActive(true);

		form.fillbar.SetTimeToMax();

		form.fillbar.SetValueRun(false);
	}

	void ShowProgress(bool result)
	{
		if(result)
		{
			StartCoroutine(StartProgress());
		}
	}

	void ShowHelper(bool res)
    {
		if(res)
        {
			StartCoroutine(CreateHelper());
		}
    }
}
}
