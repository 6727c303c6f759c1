/*
 * Loads the word list and builds letter objects for a word. With IsNewVersion off, Init reads
 * TracingWord entries from the WordsCollection text asset and matches audio and images by word
 * name from the debug arrays. Otherwise it loads them from the asset bundle given through
 * SetBundle, and it passes the list to GameManager.SetWords. GenerateWord creates one object per
 * character under WordsContainer, wiring brush, canvas, color and index, and keeps the objects so
 * Clear can destroy them. SetBundle must come before Init for the bundle branch to load anything;
 * otherwise an empty list is passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TraceCurve;
using UnityEngine;
using UnityEngine.UI;

namespace TracingGame
{
    public class WordsGenerator : MonoBehaviour
    {
        [Header("Assets")]
        public TextAsset WordsCollection;
        /// <summary>
        /// Prefabs are matched by object name: a lowercase single character, or "space".
        /// </summary>
        public List<GameObject> LetterPrefab;
        /// <summary>
        /// GenerateWord applies only the first colour.
        /// </summary>
        public List<Color> LetterColors;

        [Header("Components")]
        public Transform WordsContainer;
        public RectTransform Brush;

        [Header("Connection")]
        public Canvas Canvas;
        public GameManager GameManager;

        #region Debug
        [Header("Debug")]
        public bool IsNewVersion;
        public AudioClip[] debugClips;
        public Sprite[] debugResult;
        #endregion

        AssetBundle mAssetBundle;

        private List<GameObject> currentDisplayingLetter;
        private int mGameId;

        private void Start()
        {
            Canvas.GetComponent<RectTransform>().Reset();
            // A missing list gets white as its only colour; GenerateWord reads index 0.
            if (LetterColors == null)
            {
                LetterColors = new List<Color>();
                LetterColors.Add(Color.white);
            }

            Init();
        }

        public void Init()
        {
            List<TracingWord> words = new List<TracingWord>();
            if (!IsNewVersion)
            {
                words = JsonHelper.FromJson<TracingWord>(WordsCollection.text).ToList();
                // If its debugging just assign the same
                foreach (var item in words)
                {
                    // Each word needs a debug clip and a sprite named exactly like the word, or
                    // First throws; the one clip serves as both question and answer audio.
                    item.QuestionAudio = item.AnswerAudio = debugClips.Where(x => x.name.Equals(item.Word)).First();
                    item.DescriptionImage = debugResult.Where(x => x.name.Equals(item.Word)).First();   
                }
            }
            else if (mAssetBundle != null)
            {
                // The bundle must contain this text asset, and each word's paths from the JSON
                // select its sprite and clips.
                words = JsonHelper.FromJson<TracingWord>(mAssetBundle.LoadAsset<TextAsset>("WordsCollection.txt").text).ToList();

                foreach (var item in words)
                {
                    item.DescriptionImage = mAssetBundle.LoadAsset<Sprite>(item.TexturePath);
                    item.AnswerAudio = mAssetBundle.LoadAsset<AudioClip>(item.AnswerSoundPath);
                    item.QuestionAudio = mAssetBundle.LoadAsset<AudioClip>(item.QuestionSoundPath);
                }
            }

            GameManager.SetWords(words);
        }

        public List<GameObject> GenerateWord(string inputWord)
        {
            currentDisplayingLetter = new List<GameObject>();

            int generateIndex = 0;
            // Lowercasing matches prefab names; "Hi Ma" yields h, i, space, m, a, with letter
            // indexes 0, 1, 2, 3.
            foreach (var item in inputWord.ToLower())
            {
                if (item.Equals(' '))
                {
                    var space = Instantiate(LetterPrefab.Where(x => x.name == "space").First(), Vector3.zero, Quaternion.identity, WordsContainer);
                    currentDisplayingLetter.Add(space);
                    continue;
                }

                // Every non-space character needs a prefab with that exact name.
                var getValidLetter = LetterPrefab.Where(x => x.name.Equals(item.ToString())).FirstOrDefault();
                // These assignments change the prefab itself before Instantiate, so the clone
                // inherits brush, canvas, colour and the enabled background.
                getValidLetter.GetComponent<TracePainter>().BrushObject = Brush;
                getValidLetter.GetComponent<TraceCurve.TraceCanvasScaler>().Canvas = Canvas;
                //set texture color
                getValidLetter.GetComponent<TracePainter>().TraceObject.GetComponent<RawImage>().color = LetterColors[0];
                getValidLetter.GetComponent<TraceCharacterComponent>().BackgroundCharacter.enabled = true;

                var _char = Instantiate(getValidLetter, Vector3.zero, Quaternion.identity, WordsContainer);
                _char.GetComponent<TraceCanvasScaler>().IsTracingGame = true;
                // Only letters advance the index, so the indexes match the ChangingCharacter
                // sequence.
                _char.GetComponent<TraceCharacterComponent>().ActiveCharacterIndex = generateIndex++;
                currentDisplayingLetter.Add(_char);
            }

            return currentDisplayingLetter;
        }

        public void Clear()
        {
            // Destroys the objects from the last GenerateWord or ResetChildren, but keeps the
            // list.
            foreach (var item in currentDisplayingLetter)
            {
                Destroy(item);
            }
        }

        public void ResetChildren(List<GameObject> children)
        {
            // Replaces the tracked objects without destroying the previous ones.
            currentDisplayingLetter = children;
        }

        public void SetBundle(AssetBundle bundle)
        {
            mAssetBundle = bundle;
        }

        public void SetGameID(int id)
        {
            mGameId = id;
        }
    }

    /// <summary>
    /// The public fields come from the JSON text; Init fills in the three properties afterwards.
    /// </summary>
    [Serializable]
    public class TracingWord
    {
        public int WordID;
        public string Word;
        public string TexturePath;
        public string QuestionSoundPath;
        public string AnswerSoundPath;
        public int BackgroundID;

        public Sprite DescriptionImage { get; set; }
        public AudioClip QuestionAudio { get; set; }
        public AudioClip AnswerAudio { get; set; }
    }
}
