/*
 * Inspector data holder that minigame managers derive from; it has no logic. The fields form three
 * answer sets, one correct and two incorrect, each with target images, sprites, voice action
 * sequences, index lists and clips. Beside these it holds question-reader sequences and voices,
 * background images, sprites and music, slider images with their tint, and a prefab folder path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniGameFrameWork;

public class MinigameManager : MonoBehaviour
{
    public GameObject Preset;

    public List<string> TurnContents;
    public EduMiniGame GameManagerSource;

    public List<Image> BackgroundImages;
    public List<Sprite> BackgroundSprites;
    public AudioSource BackgroundMusicSource;
    public AudioClip BackgroundMusicClip;

    public List<Image> CorrectAnswerImages;
    public List<Image> IncorrectAnswerImages1;
    public List<Image> IncorrectAnswerImages2;

    public List<Sprite> CorrectAnswerSprites;
    public List<Sprite> IncorrectAnswerSprites1;
    public List<Sprite> IncorrectAnswerSprites2;

    public List<ActionSequence> CorrectVoiceObjects;
    public List<ActionSequence> IncorrectVoiceObjects1;
    public List<ActionSequence> IncorrectVoiceObjects2;

    public List<int> CorrectVoiceObjectIndex;
    public List<int> IncorrectVoiceObjectIndex1;
    public List<int> IncorrectVoiceObjectIndex2;

    public List<AudioClip> CorrectVoiceClips;
    public List<AudioClip> IncorrectVoiceClips1;
    public List<AudioClip> IncorrectVoiceClips2;

    public List<ActionSequence> QuestionReaderObjects;
    public List<int> QuestionReaderActionIndex;
    public List<AudioClip> QuestionVoice;

    public List<Image> SliderObjects;

    /// <summary>
    /// Default slider tint: an opaque colour given as normalised RGBA components.
    /// </summary>
    public Color SliderColor = new Color(1f, 0.7960785f, 0.3647059f, 1);
    public bool ShowTargetObjects;
    /// <summary>
    /// Default path is a project-relative folder under Assets.
    /// </summary>
    public string PrefabPath = "Assets/MiniGameFramework/ListGame/Storages";

}
