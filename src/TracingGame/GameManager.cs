/*
 * Drives the word-tracing game from the list of words to the final report. Start sets up the
 * canvas and binds the static ChangingCharacter action to OnFinishDrawing. SetWords begins a chain
 * of delayed Invoke calls: DoStart prepares a turn, Init plays the question and enlarges the word,
 * and InitDrawing rebuilds the letters and activates the first one. Each ChangingCharacter call
 * either slides the container to the next letter or, at the end of the word, runs DoFinish.
 * DoFinish reports the turn and schedules Clear and the next DoStart. currentTurn,
 * currentDisplayingLetter, currentLetters and WordsContainer are shared across these steps, and
 * DoStart ends the game once currentTurn reaches TurnAmount.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TracingGame
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Start assigns this with =, replacing any earlier handler; the int is the index reached
        /// in the current word.
        /// </summary>
        public static Action<int> ChangingCharacter;
        /// <summary>
        /// Raised by DoTranslate when a space is skipped, since no tracing happens on that index.
        /// </summary>
        public static Action UpdatedCharacter;

        [Header("Gameplay")]
        public GameStatus GameStatus;
        /// <summary>
        /// Static delay in seconds shared by several scheduled steps: letter advance, word finish
        /// and end callbacks.
        /// </summary>
        public static float NextCharacterTime = 1f;
        public float DelayTurnTime = 2f;
        public Image ResultImage;
        public Image BackgroundImage;
        public Transform BrushTransform;

        [Header("Effect")]
        public ParticleSystem[] VFX;

        [Header("Container")]
        public RectTransform WordsContainer;
        public GameObject WordsContainerPrefab;
        public Sprite[] BackgroundContainer;
        public Sprite[] EndingBackgroundContainer;

        [Header("Corner Text")]
        public GameObject CornerContainer;
        public TextMeshProUGUI CornerText;

        [Header("Connection")]
        public WordsGenerator WordsGenerator;
        public SoundManager SoundManager;
        /// <summary>
        /// Makes the first DoStart play the opening sound and wait 3 s longer before Init.
        /// </summary>
        private bool isFirstInit = true;
        /// <summary>
        /// Index into tracingWords; DoFinish advances it and DoStart compares it with TurnAmount.
        /// </summary>
        private int currentTurn = 0;
        /// <summary>
        /// Index of the letter now being traced, set from ChangingCharacter and advanced past
        /// spaces.
        /// </summary>
        private int currentDisplayingLetter = 0;
        private Tween _mTweenObj;

        #region new init
        private List<TracingWord> tracingWords;
        /// <summary>
        /// Letters returned by WordsGenerator.GenerateWord for the current word, replaced in
        /// DoStart and again in InitDrawing.
        /// </summary>
        private List<GameObject> currentLetters;
        public int TurnAmount { get; set; }

        private int totalScore;
        private int wordID;
        public int scorePerWord;
        private string wordContext;

        private AssetBundle mBundleData;

        private List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();
        private List<UpPointHanler> mListUpPointHandler = new List<UpPointHanler>();
        private List<UpFinalPointHanler> mListUpFinalPointHandler = new List<UpFinalPointHanler>();

        /// <summary>
        /// -1 until SetGameID; Start forwards whatever value is set at that moment to
        /// WordsGenerator.
        /// </summary>
        private int mGameId = -1;

        public System.Action<GameObject> OnFinishInitializing;
        #endregion new init

        void Start()
        {
            // Forces landscape, and a match value of 1 makes the first scaler follow screen
            // height.
            FullScreen.instance.ShowLandScapeLeft(true);
            FullScreen.instance.scalers[0].matchWidthOrHeight = 1;

            RectTransform rTransform = GetComponent<RectTransform>();
            Canvas canvas = GetComponent<Canvas>();

            if (rTransform != null)
            {
                // Centered pivot, zero sizeDelta and anchors 0 to 1 stretch this rect to exactly
                // fill its parent.
                rTransform.pivot = Vector2.one / 2f;
                rTransform.sizeDelta = Vector2.zero;
                rTransform.localScale = Vector3.one;
                rTransform.anchoredPosition = Vector2.zero;
                rTransform.anchorMin = Vector2.zero;
                rTransform.anchorMax = Vector2.one;
            }

            if (canvas != null)
            {
                // Overriding sorting lets this canvas draw on its own layer and order, independent
                // of its parent canvas.
                canvas.overrideSorting = true;
                canvas.sortingLayerName = "frontground_1";
                canvas.sortingOrder = 0;
            }

            GameStatus = GameStatus.INTRO;
            ChangingCharacter = OnFinishDrawing;
            // May forward a null bundle if SetBundleData has not run yet; SetBundleData forwards
            // again when it is called.
            WordsGenerator.SetBundle(mBundleData);
            WordsGenerator.SetGameID(mGameId);
            isChecktime = true;
        }

        private float timePlay = 0;
        bool isChecktime = true;
        // Update is called once per frame
        void Update()
        {

            // Counts scaled seconds of play until FinishGame clears isChecktime; the total is
            // rounded for the final report.
            if (isChecktime)
            {
                timePlay += Time.deltaTime;
            }
        }

        /// <summary>
        /// Entry point for a round: one turn per word, a fixed score of 100 per word, then the
        /// first DoStart.
        /// </summary>
        public void SetWords(List<TracingWord> list)
        {
            tracingWords = list;
            SetTotalTurn(list.Count);
            scorePerWord = 100;
            GameStatus = GameStatus.PLAYING;
            // Unload(false) releases the bundle file but keeps assets already loaded from it, such
            // as the word audio and images.
            UnloadBundles();
            DoStart();
        }

        private void Init()
        {
            #region sound
            AudioClip sound = tracingWords[currentTurn].QuestionAudio;

            if (sound != null)
            {
                SoundManager.PlaySound(sound);
            }

            string displayingText = tracingWords[currentTurn].Word;
            ShowCornerContent(displayingText);
            GoBigger();
            // InitDrawing runs after 0.3 s, the same length as the GoBigger tweens.
            Invoke(nameof(InitDrawing), 0.3f);
            #endregion sound
        }


        private void InitDrawing()
        {
            //remove event previos character
            foreach (GameObject chaObj in currentLetters)
            {
                // Detaches the letters that DoStart generated before the same word is regenerated
                // below.
                chaObj.GetComponent<TraceCharacterComponent>()?.RemoveEvent();
            }

            //make character containter
            var wordContainer = Instantiate(WordsContainerPrefab, Vector3.zero, Quaternion.identity, WordsGenerator.Canvas.transform);
            // The generator must point at the new container before GenerateWord so the letters are
            // created inside it.
            WordsGenerator.WordsContainer = wordContainer.transform;

            //generate word
            string wordToGenerate = tracingWords[currentTurn].Word;
            currentLetters = WordsGenerator.GenerateWord(wordToGenerate);

            //destroy old character container and clean it
            Destroy(WordsContainer.gameObject);
            
            //make a new word container
            WordsContainer = wordContainer.GetComponent<RectTransform>();

            //make a size adapter for word container
            SetContainerSize();

            //process character event for the first character
            currentLetters[0].GetComponent<TraceCharacterComponent>().OnCharacterChanging(0);
            // Places the container so its first letter sits at the intended spot, see
            // GetContainerPosition.
            WordsContainer.GetComponent<RectTransform>().localPosition = GetContainerPosition();
        }

        #region new function
        void SetTotalTurn(int turn)
        {
            TurnAmount = turn;
        }

        private void ShowCornerContent(string value)
        {
            CornerText.text = value;
            CornerContainer.SetActive(true);
        }
        #endregion new function


        /// <summary>
        /// chr is the next letter index; for a three-letter word, chr 3 finishes the word and any
        /// smaller value slides to that letter.
        /// </summary>
        private void OnFinishDrawing(int chr)
        {
            currentDisplayingLetter = chr;

            if (tracingWords[currentTurn].Word.Length == currentDisplayingLetter)
            {
                Invoke("DoFinish", NextCharacterTime + 0.5f);
                return;
            }

            Invoke("DoTranslate", NextCharacterTime);
        }

        private IEnumerator PlayEffect()
        {
            // Starts the effects one after another, 0.3 s apart.
            foreach (ParticleSystem vfx in VFX)
            {
                vfx.Play();
                yield return new WaitForSeconds(0.3f);
            }
        }

        /// <summary>
        /// Backgrounds are matched by sprite name equal to BackgroundID as text; FirstOrDefault
        /// yields null when no sprite matches.
        /// </summary>
        private void DoFinish()
        {
            //change background image  
            BackgroundImage.sprite = EndingBackgroundContainer
               .Where(x => x.name.Equals(tracingWords[currentTurn].BackgroundID.ToString()))
               .FirstOrDefault();

            Vector2 destination = Vector2.zero;
            destination.y = -275;
            // Shrinks the finished word to 0.35 and moves it down to y = -275 over 0.3 s, leaving
            // room for ResultImage.
            _mTweenObj = WordsContainer.DOLocalMove(destination, 0.3f).SetEase(Ease.Linear);

            Vector2 scale = Vector2.zero;
            scale.x = scale.y = 0.35f;
            _mTweenObj = WordsContainer.DOScale(scale, 0.3f).SetEase(Ease.Linear);

            #region sound
            AudioClip sound = tracingWords[currentTurn].AnswerAudio;

            if (sound != null)
            {
                SoundManager.PlaySound(sound);
            }
            #endregion sound

            StartCoroutine(PlayEffect());
            SoundManager.Correct();
            ResultImage.gameObject.SetActive(true);

            // Reports this turn with time 0 and the fixed type label; the total below adds the
            // same scorePerWord.
            DeliverPoint(currentTurn, wordContext, scorePerWord, 0, "Tô chữ", null);
            totalScore += scorePerWord;


            currentTurn += 1;

            //last turn check 
            if (currentTurn > 0 && currentTurn < TurnAmount)
            {
                Invoke(nameof(Clear), DelayTurnTime);
            }

            // Scheduled 1.1 s after Clear so the old letters are gone before the next word is
            // generated.
            Invoke("DoStart", DelayTurnTime + 1.1f);

        }


        private void DoStart()
        {
            //check number of turns 
            if (currentTurn == TurnAmount)
            {
                FinishGame();
                return;
            }

            #region update data

            //change answe image 
            ResultImage.sprite = tracingWords[currentTurn].DescriptionImage;
            ResultImage.SetNativeSize();

            //change background 
            BackgroundImage.sprite = BackgroundContainer
                .Where(x => x.name.Equals(tracingWords[currentTurn].BackgroundID.ToString()))
                .FirstOrDefault();

            //change word context
            wordID = tracingWords[currentTurn].WordID;
            wordContext = tracingWords[currentTurn].Word;

            #endregion update data

            //make a new character container
            string wordToGenerate = tracingWords[currentTurn].Word;
            // Generates into the container the generator currently points at, which InitDrawing
            // later replaces.
            currentLetters = WordsGenerator.GenerateWord(wordToGenerate);

            //make a size adapter for word container
            SetContainerSize();

            Vector2 startingPositoin = Vector2.zero;
            // The new word starts centered at scale 0.4; GoBigger later grows it to 1.
            WordsContainer.localPosition = startingPositoin;

            Vector2 startingScale = Vector2.zero;
            startingScale.x = startingScale.y = 0.4f;
            WordsContainer.localScale = startingScale;

            //count timing to show character
            float time = 0;
            time += NextCharacterTime;

            if (isFirstInit)
            {
                isFirstInit = false;

                SoundManager.DoOpen();

                time += 3f;
            }

            // Init runs 0.3 s early so that InitDrawing, which follows 0.3 s later, lands on the
            // full delay: 0.7 s normally, 3.7 s on the first turn.
            Invoke(nameof(Init), time - 0.3f);
        }

        /// <summary>
        /// Destroys the letter objects but leaves their container, which InitDrawing destroys when
        /// it builds the next one.
        /// </summary>
        private void Clear()
        {
            //hide corner content
            CornerContainer.SetActive(false);

            //clear result image
            ResultImage.gameObject.SetActive(false);

            //clear character cntainer

            //make it clear
            foreach (GameObject chr in currentLetters)
            {
                TraceCharacterComponent tComponent = chr.GetComponent<TraceCharacterComponent>();
                if (tComponent != null)
                {
                    tComponent.RemoveEvent();
                }
                Destroy(chr.gameObject);
            }
        }

        private void GoBigger()
        {
            Vector2 growingSize = Vector2.one;
            // Both tweens run 0.3 s so scale and position finish together.
            _mTweenObj = WordsContainer.DOScale(growingSize, 0.3f).SetEase(Ease.Linear);

            Vector2 destination = GetContainerPosition();
            _mTweenObj = WordsContainer.DOLocalMove(destination, 0.3f).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Shifts the container left so the next letter takes the current one's place: x = current
        /// x - half previous width - spacing - half next width.
        /// </summary>
        private void DoTranslate()
        {
            // Example: x 100, previous letter 200 wide, spacing 40, next letter 160 wide gives 100
            // - 100 - 40 - 80 = -120.
            float currentPosition = WordsContainer.GetComponent<RectTransform>().localPosition.x;
            float currentWidth = currentLetters[currentDisplayingLetter - 1].GetComponent<RectTransform>().sizeDelta.x * currentLetters[currentDisplayingLetter - 1].GetComponent<RectTransform>().localScale.x / 2;
            float currentSpacing = WordsContainer.GetComponent<HorizontalLayoutGroup>().spacing;

            float modifiedWidth = currentLetters[currentDisplayingLetter].GetComponent<RectTransform>().sizeDelta.x * currentLetters[currentDisplayingLetter].GetComponent<RectTransform>().localScale.x / 2;

            float destination = currentPosition - currentWidth - currentSpacing - modifiedWidth;


            // A space is skipped: the index moves one further, and the container moves a second
            // step from the first computed destination, not from its current x.
            if (tracingWords[currentTurn].Word[currentDisplayingLetter].Equals(' '))
            {
                currentDisplayingLetter += 1;
                UpdatedCharacter?.Invoke();

                if (tracingWords[currentTurn].Word.Length == currentDisplayingLetter)
                {
                    Invoke("DoFinish", NextCharacterTime + 0.5f);
                    return;
                }

                DoTranslate(destination);
                return;
            }

            _mTweenObj = WordsContainer.DOLocalMoveX(destination, 0.2f).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Same offset formula as above, but starting from a given x instead of the container's
        /// current one.
        /// </summary>
        private void DoTranslate(float modifiedCurrentPosition)
        {
            float currentWidth = currentLetters[currentDisplayingLetter - 1].GetComponent<RectTransform>().sizeDelta.x * currentLetters[currentDisplayingLetter - 1].GetComponent<RectTransform>().localScale.x / 2;
            float currentSpacing = WordsContainer.GetComponent<HorizontalLayoutGroup>().spacing;
            float modifiedWidth = currentLetters[currentDisplayingLetter].GetComponent<RectTransform>().sizeDelta.x * currentLetters[currentDisplayingLetter].GetComponent<RectTransform>().localScale.x / 2;

            float destination = modifiedCurrentPosition - currentWidth - currentSpacing - modifiedWidth;
            _mTweenObj = WordsContainer.DOLocalMoveX(destination, 0.2f).SetEase(Ease.Linear);
        }

        private void FinishGame()
        {
            // Stops the play timer so timePlay holds the game's duration.
            isChecktime = false;
            //add effect for ending game 
            SoundManager.Victory();

            GameStatus = GameStatus.ENDING;
            // The final score sent equals scorePerWord, 100 after SetWords, rather than the
            // running totalScore.
            totalScore = scorePerWord;

            DeliverFinalPoint(totalScore, Mathf.RoundToInt(timePlay), "Tô chữ", null);
            Debug.Log(totalScore);

            // End callbacks run NextCharacterTime seconds after the victory sound.
            Invoke(nameof(NofityCompleteGame), NextCharacterTime);
        }

        public Vector3 GetBrushPosition()
        {
            if (BrushTransform != null)
            {
                // World position of the brush, or the origin when no brush is assigned.
                return BrushTransform.position;
            }

            return Vector3.zero;
        }

        public void SetBundleData(AssetBundle bun)
        {
            mBundleData = bun;
            if (WordsGenerator)
            {
                WordsGenerator.SetBundle(mBundleData);
            }
        }

        public void OnDestroy()
        {
            if (mBundleData != null)
            {
                // Unload(false) keeps assets already taken from the bundle; nulling the field
                // stops a second unload here or in NofityCompleteGame.
                mBundleData.Unload(false);
                mBundleData = null;
            }

        }

        public void SetGameID(int id)
        {
            mGameId = id;
            
        }
        public int GetGameID()
        {
            return mGameId;
        }
        public void RegisterEndgame(GameEndCallback cb)
        {
            mListEndGameCallback.Add(cb);
        }
        private void NofityCompleteGame()
        {
            // Releases the bundle before notifying listeners, then passes the game id to each
            // callback; null entries are skipped.
            if (mBundleData != null)
            {
                mBundleData.Unload(false);
                mBundleData = null;
            }
            foreach (GameEndCallback cb in mListEndGameCallback)
            {
                cb?.Invoke(mGameId);
            }
        }
        public delegate void GameEndCallback(int gameID);
        //handle to quit game
        public void OnQuitGame()
        {
            UnloadBundles();
            // WaitForSeconds uses scaled time, so a paused timeScale of 0 would keep AsynQuitGame
            // from ever loading a scene.
            Time.timeScale = 1f;
            StartCoroutine(AsynQuitGame());
        }

        public void UnloadBundles()
        {
            //unload bundle
            if (mBundleData != null)
            {
                mBundleData.Unload(false);
            }
        }

        private IEnumerator AsynQuitGame()
        {
            yield return new WaitForSeconds(0.1f);
            // Returns to the categories scene when the category config marks it alive, otherwise
            // to home.
            if (DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive)
            {
                Define.loadScene(Define.SCENE_CATEGORIES);
            }
            else
            {
                Define.loadScene(Define.SCENE_HOME);
            }


        }
         public delegate void UpPointHanler(int gameId, int turn, string turnContent, int score, int time, string typeGame
            , string rateTimeOut);
        public void RegisterUpPointHandler(UpPointHanler h)
        {
            mListUpPointHandler.Add(h);
        }

        public delegate void UpFinalPointHanler(int gameId, int score, int time, string typeGame, string rateTimeOut);
        public void RegisterUpFinalPointHandler(UpFinalPointHanler h)
        {
            mListUpFinalPointHandler.Add(h);
        }
        private void DeliverPoint(int turn
            , string turnContext
            , int score
            , int time
            , string typeGame
            , string rateTimeOut)
        {
            // Passes the current game id along with the turn data to every registered handler, in
            // registration order.
            foreach (UpPointHanler uppoint in mListUpPointHandler)
            {
                uppoint.Invoke(mGameId, turn, turnContext, score, time, typeGame, rateTimeOut);
            }
        }
        private void DeliverFinalPoint(int score, int time, string typeGame, string rateTimeOut)
        {
            foreach (UpFinalPointHanler upFinalpoint in mListUpFinalPointHandler)
            {
                upFinalpoint.Invoke(mGameId, score, time, typeGame, rateTimeOut);
            }
        }

        private void SetContainerSize()
        {
            // childScaleWidth makes the layout use scaled widths, matching the scaled widths
            // summed below.
            WordsContainer.GetComponent<HorizontalLayoutGroup>().childScaleWidth = true;
            WordsContainer.GetComponent<HorizontalLayoutGroup>().spacing = 40f;

            // Width is the sum of scaled child widths plus 40 between neighbours; e.g. children
            // 200, 150 and 200 at scale 0.5 give 100 + 75 + 100 + 80 = 355.
            float totalWidth = 0;
            int l = WordsContainer.childCount;
            for (int i = 0; i < l; i++)
            {
                RectTransform childRectTransform = WordsContainer.GetChild(i).GetComponent<RectTransform>();
                float childWidth = childRectTransform.sizeDelta.x * childRectTransform.localScale.x;
                float spacing = WordsContainer.GetComponent<HorizontalLayoutGroup>().spacing;

                totalWidth += childWidth;

                if (i < l - 1) totalWidth += spacing;
                Debug.Log("size delta:" + childRectTransform.sizeDelta.x);
                Debug.Log("local scale:" + childRectTransform.localScale.x);
            }

            Vector2 newContainerSize = Vector2.zero;
            newContainerSize.x = totalWidth;
            // Height is fixed at 100 whatever the letter sizes.
            newContainerSize.y = 100;
            WordsContainer.GetComponent<RectTransform>().sizeDelta = newContainerSize;
        }

        private Vector2 GetContainerPosition()
        {
            Vector2 result = Vector2.zero;
            // Half the container width minus half the first child's scaled width; e.g. 355 / 2 -
            // 50 = 127.5, with y fixed at 45.
            float firstItemX = WordsContainer.GetComponent<RectTransform>().sizeDelta.x / 2;
            float firstItemWidth = WordsContainer.GetChild(0).GetComponent<RectTransform>().sizeDelta.x * WordsContainer.GetChild(0).GetComponent<RectTransform>().localScale.x / 2;

            result.x = firstItemX - firstItemWidth;
            result.y = 45;

            return result;
        }
    }
}
