/*
 * Runs one speaking exercise. For each question it shows a picture and characters, plays a
 * recorded prompt, listens through whichever speech source is active, scores what was heard
 * against the expected text, then moves to the next question or ends the step. StartGame prepares
 * the shared data and requests homophone lists, and StartAStep then drives PlayGame, LoadAudioClip
 * and recordAudio in turn. Recognized text from every source goes to CalculatePointOnReceiveText,
 * which keeps the best score in _diem; an exact match cuts the listening time short through
 * ChamDiemLuon. tangDiem adjusts and records the score, and the star effects then restart PlayGame
 * or hand control back through delayGameOver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.Video;
using UnityEngine.Windows.Speech;


public class GameSpeechController : MonoBehaviour{
    /// <summary>
    /// Parent controller; it supplies the character prefabs and receives NextStep when the step
    /// ends outside live class.
    /// </summary>
    StatusManagerWhilePlayingGame gameManager;
    public GameObject panelGuide;
    public List<GameObject> listCharacter = new List<GameObject>();

    /// <summary>
    /// Step content looked up in Awake by gameId: questions, answers with text, positions and
    /// timeouts, characters, and the optional background image or video.
    /// </summary>
    Data data;
    #region khai bao Par hieu ung
    public GameObject Progress;

    public GameObject LopPhu;

    public GameObject Voice;
    public Button btnVoice;

    public Text resultText;

    public Image bg;
    public GameObject Video;

    public Image item;
    public Text Diem;
    public GameObject ConHayDocTo;
    public AudioClip AudioRight;

    [HideInInspector]
    public int gameId;

    /// <summary>
    /// Answer texts of the current question, filled only when ISpeakLoai1 is false.
    /// </summary>
    private List<string> LisDA;

    /// <summary>
    /// Normalized expected text of the current question (punctuation stripped, trimmed,
    /// lowercased). Every exact-match check compares lowercased recognizer text against it. Because
    /// it is static, all instances share it.
    /// </summary>
    private static string strCauHoi = "";

    /// <summary>
    /// Best score heard for the current question. It is reset to 0 in PlayGame and only raised by
    /// CalculatePointOnReceiveText until tangDiem adjusts it. It is static and shared by all
    /// instances.
    /// </summary>
    private static int _diem = 0;

    private bool isSupportDevice = true;

    /// <summary>
    /// Counts consecutive questions scored at 30 or below. The first such result asks for a retry,
    /// and the second turns on a fallback score in tangDiem.
    /// </summary>
    private int checkSoLanDiemDuoi30;

    /// <summary>
    /// Zero-based index of the current question. It is advanced only in tangDiem, after the score
    /// is stored.
    /// </summary>
    private int indexCauHoi = 0;

    /// <summary>
    /// Selects the single-text mode: the expected text comes from the first answer resource and is
    /// scored as a word (type 0) or a phrase (type 1).
    /// </summary>
    [HideInInspector]
    public bool ISpeakLoai1 = false;


    private Tween tweenFillAmount;

    private Coroutine corRecord, corThu;

    /// <summary>
    /// Scoring type for the current question: 0 single word, 1 phrase (ISpeakLoai1 true); 2 word
    /// list, 3 phrase list (ISpeakLoai1 false).
    /// </summary>
    private int _checkType;

    public Text Round;

    private int tongCauHoi;

    /// <summary>
    /// True once any non-blank text has been scored for this question. tangDiem uses it to tell
    /// silence apart from a wrong answer.
    /// </summary>
    private bool isReceivedResult;

    /// <summary>
    /// Per-question final scores, sized to the question count in CreateBgOrVideo and averaged when
    /// the last question ends.
    /// </summary>
    private int[] diemTrungBinh;

    private Coroutine cortinWaiting;
    public Tween[] tweenCountDown = new Tween[2];

    /// <summary>
    /// Both flags gate the zero-point content tracking in tangDiem. Only the permission flag is
    /// cleared in the code shown here.
    /// </summary>
    private bool mIsServiceOK = true;
    private bool mIsPermiosionOk = true;

    private List<int> listDiemTu = new List<int>();
    private List<string> listResultTu = new List<string>();
    private List<int> listDiemCau = new List<int>();
    private List<string> listResultCau = new List<string>();

    #endregion
    #region khai bao them khi aniamte hieu ung
    public AudioClip audioGood;
    public AudioClip audioPerfect;
    public AudioClip audioExcellent;
    public AudioClip audioNotBad;

    /// <summary>
    /// Set true by PlayGame. HandleDetectionResult only accepts transcripts while it is set and
    /// clears it on a final result.
    /// </summary>
    private bool isPlaying = false;

    /// <summary>
    /// Guards scoring so it starts only once per question. Early-scoring triggers set it; PlayGame
    /// and aniParticleStar clear it. LoadAudioClip checks it to avoid starting the listening phase
    /// after scoring has begun.
    /// </summary>
    private bool isChamDiemLuon = false;

    public GameObject Panel100Diem;
    public Transform Obj100d, ObjOwl;
    public Transform pointMoveToOwl;


    /// <summary>
    /// Live-class mode skips the per-question star sequence and owl animation and ends through
    /// delayGameOver with the score handed to LiveClassController.
    /// </summary>
    private bool isLiveClassGame = false;

    public GameObject ParticleStarPrefab;
    private GameObject _particle;

    public GameObject ParticlePhaoGiay;
    public Transform PointPhaoHoaGiay;

    /// <summary>
    /// Separate root object that holds the star and confetti anchors. It lives outside this
    /// object's hierarchy, so OnDisable and OnDestroy destroy it explicitly.
    /// </summary>
    private GameObject _pointStarObj;
    /// <summary>
    /// Owl start position, captured once in CreatPointParticleStar and restored at the start of
    /// every question.
    /// </summary>
    private Vector3 localPosOwlStart;
    #endregion


    #region khai bao time
    /// <summary>
    /// Update adds frame time to timePlay while this is true. tangDiem clears it on the last
    /// question, and the total is reported as the step time.
    /// </summary>
    private bool isCheckTime = true;
    private float timePlay = 0;
    #endregion

    #region khai bao them nhan dang giong noi ik
    /// <summary>
    /// Browser speech-detection plugin, used only when InitSpeech runs for the Win7 build.
    /// </summary>
    private UnityWebGLSpeechDetection.ISpeechDetectionPlugin _mSpeechDetectionPlugin;

    #endregion

    [DllImport("user32.dll", EntryPoint = "ShowWindow")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
    private static extern IntPtr GetActiveWindow();

    [DllImport("user32.dll", EntryPoint = "FindWindow")]
    public static extern IntPtr FindWindow(string className, string windowName);

    #region cac2 ham khi Start game
    /// <summary>
    /// The data lookup uses whatever gameId holds when Awake runs; a missing key in dicData throws
    /// here.
    /// </summary>
    private void Awake()
    {
        gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
        // Shared request data is keyed by the game id as a string; the same key is used for
        // resources and result upload later.
        data =APIRequest.instance.dicData[gameId.ToString()];
        LiveClassController.GameIdLiveClass = gameId;
    }


    /// <summary>
    /// Prepares the whole step once: timer, optional browser speech, the first picture and
    /// background, particle anchors, live-class mode, the homophone request, the dot animation and
    /// the voice-button handler. Questions then begin with StartAStep.
    /// </summary>
    public void StartGame()
    {
        isCheckTime = true;
        UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_start");
        // Stores a fixed flag in PlayerPrefs. Nothing in this class reads it back.
        PlayerPrefs.SetInt("CheckQuyen", 1);
        // The Win7 build listens through the browser plugin instead of only the Windows dictation
        // engine.
        if (AppConfig.GetInstance().mIsWin7Build)
        {
            StartCoroutine(InitSpeech());
        }
        indexCauHoi = 0;
        CreateBgOrVideo();
        CreatPointParticleStar();
        // Live-class mode comes from the entry of the current part in
        // LessonAndPartIdentity.partIdentity.
        if (LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == DataManager.Instance.getIdPart()).isLiveClass)
        {
            isLiveClassGame = true;
        }

        // Builds a comma-separated list of every word in every answer's first text, e.g. "Hello!"
        // and "Good night" give "hello,good,night". The homophone dictionary that the scoring
        // methods use is requested from this list.
        string StructList = "";
        for (int j = 0; j < data.answers.Count; j++)
        {
            foreach (string name in RemoveSpecChars(data.answers[j].resource[0].text).Split(' '))
            {
                StructList += name + ",";
            }
        }
        // Drops the trailing comma. The list must hold at least one character here, since Remove
        // with index -1 on an empty string throws.
        StructList = StructList.Remove(StructList.Length - 1, 1);
        Debug.Log("request List dongam: " + StructList);
        // The request runs asynchronously; scoring only consults jsonTuDongAm if the key is
        // present, so early answers still score by character matching.
        StartCoroutine(APIRequest.instance.ApiGetTuDongAm(StructList));


        // Started once; the dots loop forever and are shown or hidden by toggling child 3 of
        // btnVoice.
        StartCoroutine(AnimationDot());



        // Tapping the voice button scores at once, but only after some speech has produced a
        // positive score and no scoring is already running.
        btnVoice.onClick.AddListener(() => {
            if (_diem > 0 && !isChamDiemLuon)
            {
                isChamDiemLuon = true;
                StartCoroutine(ChamDiemLuon());
            }
        });
    }
    /// <summary>
    /// Accumulates play time only while isCheckTime is set.
    /// </summary>
    private void Update()
    {
        if (isCheckTime)
        {
            timePlay += Time.deltaTime;
        }
    }
    #endregion
    #region cac ham Start moi step
    /// <summary>
    /// Entry point for starting the question at indexCauHoi; later questions are started from
    /// OwlAnimByCountingStars or from the retry in tangDiem.
    /// </summary>
    public void StartAStep()
    {
        StartCoroutine(PlayGame());
    }
    /// <summary>
    /// Sets up one question and ends by loading its prompt audio. Passing true marks a retry of the
    /// same question after a low score: the 2 s pause is skipped and a "read louder" prompt plays
    /// first.
    /// </summary>
    IEnumerator PlayGame(bool checkConHayManhDanDocToVaRoRangHonNhe = false)
    {
        // Live class hides the round counter and runs a 20 s countdown bar instead.
        if (isLiveClassGame)
        {
            Round.gameObject.SetActive(false);
            StartCoroutine(WaittingProgress());
        }
       
        AudioListener.volume = 1;
        // Per-question reset of the best score, the heard-anything flag and the scoring guard;
        // every later scoring decision reads these.
        _diem = 0;
        isReceivedResult = false;
        isChamDiemLuon = false;



        // Child 5 of the voice button is shown but scaled to zero.
        btnVoice.transform.GetChild(5).gameObject.SetActive(true);
        btnVoice.transform.GetChild(5).DOScale(Vector3.zero, 0f);
        // Gives the previous question's star and owl feedback 2 s before the screen is reset; the
        // first question and retries start immediately.
        if (indexCauHoi != 0 && !checkConHayManhDanDocToVaRoRangHonNhe)
        {
            yield return new WaitForSeconds(2f);
        }

        // Clears the previous question's celebration: the star particle, the 100-point badge
        // (scale and fade reset), and the owl back at its start.
        item.enabled = false;
        Destroy(_particle);
        Panel100Diem.SetActive(false);
        Obj100d.DOScale(Vector3.zero, 0f);
        Obj100d.GetChild(0).DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0);
        Obj100d.GetChild(0).GetComponent<ProceduralImage>().DOFade(1f, 0f);
        // Instant tween to the captured start position, undoing the move done in
        // OwlAnimByCountingStars.
        ObjOwl.DOLocalMove(localPosOwlStart, 0f);

        isPlaying = true;
        
        // Character ids are 1-based rounds, so question index 0 shows characters with id 1.
        InstantiateCharacter(indexCauHoi + 1);
        btnVoice.transform.GetChild(0).GetComponent<ProceduralImage>().fillAmount = 1;

        btnVoice.interactable = false;

        item.enabled = true;
        // Shows the round as "current/total", e.g. "2/5" for index 1 of five questions.
        Round.text = (indexCauHoi + 1) + "/" + tongCauHoi;
        // The sprite lookup key depends on the mode: "step" plus the answer id with resource name
        // "0", or "quesImg" with the answer id as resource name. First throws if no such sprite
        // exists.
        if (ISpeakLoai1)
        {
            int _idStep = data.answers[indexCauHoi].id.Value;
            item.sprite = GameDataPool.resources[gameId.ToString()].allSprite[string.Format("{0}{1}", "step", _idStep)].First(a => a.resourceName.Equals("0")).sprite;

            item.transform.localPosition = data.answers[indexCauHoi].resource[0].localPos[0];
            item.SetNativeSize();
            // Normalizes the expected text the same way the homophone request did, so dictionary
            // keys and compared words line up.
            strCauHoi = RemoveSpecChars(data.answers[indexCauHoi].resource[0].text);
            Debug.Log(strCauHoi);
            // More than one space-separated word means phrase scoring, e.g. "good morning" gives
            // type 1 and "apple" gives type 0.
            if (strCauHoi.Split(' ').Length > 1)
            {
                _checkType = 1;
            }
            else
            {
                _checkType = 0;
            }
        }
        else
        {
            // In this mode the position comes from the question rather than the answer, and every
            // answer resource text is collected into LisDA.
            int _idStep = data.answers[indexCauHoi].id.Value;
            item.sprite = GameDataPool.resources[gameId.ToString()].allSprite["quesImg"].First(a => a.resourceName.Equals(_idStep.ToString())).sprite;

            item.transform.localPosition = data.questions[indexCauHoi].localPos;
            item.SetNativeSize();
            // Word or phrase type is decided from the first answer text only.
            LisDA = new List<string>(data.answers[indexCauHoi].resource.Select(a => a.text).ToList());
            if (LisDA[0].Split(' ').Length > 1)
            {
                _checkType = 3;
            }
            else
            {
                _checkType = 2;
            }
        }

        // Retry path: waits for the full length of the prompt clip before the question audio
        // loads.
        if (checkConHayManhDanDocToVaRoRangHonNhe)
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.DOC_TO_RO_RANG);
            yield return new WaitForSeconds(SoundManager.instance.fxSource.clip.length);
        }
        // Prompt audio is read from local storage at persistentDataPath/AudioClip/<lesson
        // id>/<gameId>A<question index>.mp3.
        string url = "File://" + Application.persistentDataPath + "/AudioClip/" + DataManager.Instance.jalnenixKeyInt.idLesson + "/" + gameId.ToString() + "A" + indexCauHoi.ToString() + ".mp3";

        // The button stays hidden and scaled to zero until LoadAudioClip has played the prompt and
        // started listening.
        btnVoice.gameObject.SetActive(false);
        btnVoice.gameObject.transform.localScale = new Vector3(0, 0, 0);
        StartCoroutine(LoadAudioClip(url));
    }

    /// <summary>
    /// Strips only / . , ? ! and then trims and lowercases, e.g. "Hello, Tom!" becomes "hello tom".
    /// Apostrophes and other symbols are kept.
    /// </summary>
    private string RemoveSpecChars(string inputString)
    {
        Regex reg = new Regex("[/.,?!]");
        return reg.Replace(inputString, string.Empty).Trim().ToLower();
    }

    /// <summary>
    /// Runs once from StartGame while indexCauHoi is 0. It fixes the question count, sizes
    /// diemTrungBinh, shows the first picture and applies the optional background image and video.
    /// </summary>
    void CreateBgOrVideo()
    {
        int _idStep = data.answers[indexCauHoi].id.Value;
        // The question count decides the round counter, the size of the score array and when
        // tangDiem treats a question as the last.
        tongCauHoi = data.questions.Count;
        diemTrungBinh = new int[tongCauHoi];
        Round.text = "1/" + tongCauHoi;
        item.sprite = GameDataPool.resources[gameId.ToString()].allSprite[string.Format("{0}{1}", "step", _idStep)].First(a => a.resourceName.Equals("0")).sprite;
        item.transform.localPosition = data.answers[indexCauHoi].resource[0].localPos[0];

        item.SetNativeSize();
        // A non-empty image or video field in the step data turns on the matching background from
        // GameDataPool.
        if (!string.IsNullOrEmpty(data.image))
        {
            bg.GetComponent<Image>().sprite = GameDataPool.resources[gameId.ToString()].allSprite["bg"][0].sprite;
        }
        if (!string.IsNullOrEmpty(data.video))
        {
            Video.SetActive(true);
            Video.transform.GetChild(0).GetComponent<VideoPlayer>().url = GameDataPool.resources[gameId.ToString()].allVideo["videoBg"][0].url_Video;
            Video.transform.GetChild(0).GetComponent<VideoPlayer>().Play();
        }
    }

    /// <summary>
    /// Moves the star anchor (child 0 of Panel100Diem) and the confetti point under a new root in
    /// the "Game" scene, so particles spawned there are not tied to the panel's active state.
    /// </summary>
    private void CreatPointParticleStar()
    {
        _pointStarObj = new GameObject("pointStar");
        SceneManager.MoveGameObjectToScene(_pointStarObj, SceneManager.GetSceneByName("Game"));
        // After this reparenting the panel's child indices shift down by one for the children that
        // remain.
        Panel100Diem.transform.GetChild(0).SetParent(_pointStarObj.transform);
        PointPhaoHoaGiay.SetParent(_pointStarObj.transform);
        // Read after the reparenting, so index 1 refers to the panel's remaining children.
        localPosOwlStart = Panel100Diem.transform.GetChild(1).localPosition;
    }
    /// <summary>
    /// Dictation must be shut down and the separate pointStar root destroyed here, since neither
    /// goes away with this object's hierarchy on its own.
    /// </summary>
    private void OnDisable()
    {
        CloseDictationEngine();
        Destroy(_pointStarObj);
    }

    private void OnDestroy()
    {
        CloseDictationEngine();
        Destroy(_pointStarObj);
    }
    /// <summary>
    /// Starts the feedback sequence for a scored question; gameOver says whether it was the last
    /// question.
    /// </summary>
    private void EffectStar(int star, bool gameOver, bool excielient)
    {
        StartCoroutine(aniParticleStar(star, gameOver, excielient));
    }
    /// <summary>
    /// In normal mode: stars, confetti, the 100 badge for a score of at least 100, then the owl. In
    /// live class only the button is re-enabled and confetti is shown before ending.
    /// </summary>
    IEnumerator aniParticleStar(int star, bool gameOver, bool excielient)
    {
        // Clearing isChamDiemLuon here reopens scoring; PlayGame clears it again for the next
        // question.
        if (!isLiveClassGame)
        {
            Panel100Diem.SetActive(true);
            isChamDiemLuon = false;
            // A zero-star result skips all particles but still runs the owl animation and the
            // voice line.
            if (star != 0)
            {
                // The star count is written on the prefab before Instantiate, so the new copy
                // starts with that value.
                ParticleStarPrefab.GetComponent<starFxController>().ea = star;
                _particle = Instantiate(ParticleStarPrefab, _pointStarObj.transform);
                _particle.transform.localPosition = new Vector3(_pointStarObj.transform.GetChild(0).localPosition.x, _pointStarObj.transform.GetChild(0).localPosition.y, 80);
                // Confetti waits until the star effect reports that it has finished, plus 0.5 s.
                yield return new WaitUntil(() => _particle.GetComponent<starFxController>().isEnd);
                yield return new WaitForSeconds(0.5f);
                GameObject particle10 = Instantiate(ParticlePhaoGiay, _pointStarObj.transform);
                particle10.transform.localPosition = new Vector3(PointPhaoHoaGiay.localPosition.x, PointPhaoHoaGiay.localPosition.y, 80);
                // The badge grows in over 0.3 s, then its inner image scales to 2.3 and fades out
                // over 0.5 s; PlayGame restores both.
                if (star == 3)
                {
                    if (excielient)
                    {
                        Obj100d.DOScale(Vector3.one, 0.3f).OnComplete(() =>
                        {
                            Obj100d.GetChild(0).DOScale(new Vector3(2.3f, 2.3f, 2.3f), 0.5f);
                            Obj100d.GetChild(0).GetComponent<ProceduralImage>().DOFade(0f, 0.5f);
                        });
                    }

                }
            }
            OwlAnimByCountingStars(star, gameOver);
        }
        else
        {
            // Live class re-enables the voice button here instead of waiting for a new question.
            btnVoice.interactable = true;
            isChamDiemLuon = false;
            if (star != 0)
            {
                GameObject particle10 = Instantiate(ParticlePhaoGiay, _pointStarObj.transform);
                particle10.transform.localPosition = new Vector3(PointPhaoHoaGiay.localPosition.x, PointPhaoHoaGiay.localPosition.y, 80);

            }
            OwlAnimByCountingStars(star, gameOver);
        }
    }
    /// <summary>
    /// Normal mode moves the owl in, speaks the voice line for the star count, and either starts
    /// the next question or ends the step. Live class always ends the step.
    /// </summary>
    void OwlAnimByCountingStars(int star, bool gameOver)
    {
        if (!isLiveClassGame)
        {
            ObjOwl.DOLocalMove(pointMoveToOwl.localPosition, 0.5f).SetEase(Ease.InOutQuad);
            SoundManager.instance.PlayClip(GetVoiceByCountingStars(star));
            // PlayGame then waits 2 s before clearing the panel, because indexCauHoi is no longer
            // 0.
            if (!gameOver)
            {
                StartCoroutine(PlayGame());
            }
            else
            {
                StartCoroutine(delayGameOver());
            }
        }
        else
        {
            StartCoroutine(delayGameOver());
        }
    }
    /// <summary>
    /// Maps stars to voice clips: 3 excellent, 2 perfect, 1 good, 0 not bad. Any other value
    /// returns null.
    /// </summary>
    AudioClip GetVoiceByCountingStars(int star)
    {
        switch (star)
        {
            case 3:
                return audioExcellent;
            case 2:
                return audioPerfect;
            case 1:
                return audioGood;
            case 0:
                return audioNotBad;
            default:
                return null;
        }
    }
    #endregion

    /// <summary>
    /// Partial text is scored, and an exact match with the expected text starts scoring at once.
    /// </summary>
    public void OnPartialResults(string result)
    {

        CalculatePointOnReceiveText(result);
        // Comparison lowercases the input but does not strip punctuation, so "hello." does not
        // equal "hello".
        if (strCauHoi.Equals(result.ToLower()) && !isChamDiemLuon)
        {
            isChamDiemLuon = true;
            Debug.Log("CHAM DIEM LUON");
            StartCoroutine(ChamDiemLuon());
        }
    }

    /// <summary>
    /// Final text is only scored; it never starts scoring early.
    /// </summary>
    public void OnFinalResult(string result)
    {

        CalculatePointOnReceiveText(result);
    }

    /// <summary>
    /// Takes several recognized alternatives joined by '~' and scores each one in order.
    /// </summary>
    public void OnReceiveFinalResults(string results)
    {

        char[] delimiterCharacters = { '~' };

        // E.g. "cat~cut~cap" gives three alternatives; the loop stops at the first one that
        // exactly matches and starts scoring.
        string[] words = results.Split(delimiterCharacters);
        foreach (string s in words)
        {
            CalculatePointOnReceiveText(s);
            if (strCauHoi.Equals(s.ToLower()) && !isChamDiemLuon)
            {
                isChamDiemLuon = true;
                StartCoroutine(ChamDiemLuon());
                break;
            }
        }
    }

    /// <summary>
    /// Plays the question prompt, then opens the listening phase: dictation starts, the voice
    /// button appears, the waiting animations run and recordAudio begins the timed capture.
    /// </summary>
    IEnumerator LoadAudioClip(string urlFile)
    {
        // The file URL from PlayGame is decoded as MPEG audio.
        using (var www = UnityWebRequestMultimedia.GetAudioClip(urlFile, AudioType.MPEG))
        {
            yield return www.SendWebRequest();

            var myClip = DownloadHandlerAudioClip.GetContent(www);

            SoundManager.instance.PlayClip(myClip);

            // Waits for the length of the clip currently on SoundManager's music source before
            // listening begins.
            yield return new WaitForSeconds(SoundManager.instance.musicSource.clip.length);
            // Scoring may already have started (for example from a button tap), in which case the
            // listening phase is not opened.
            if (isChamDiemLuon)
                yield break;
            // Dictation starts 0.4 s before the button appears and about 1 s before the record
            // timer starts.
            StartDictationEngine();
            yield return new WaitForSeconds(0.4f);
            btnVoice.gameObject.SetActive(true);
            btnVoice.interactable = true;
            btnVoice.gameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutQuad);
            yield return new WaitForSeconds(0.6f);
            // Checked again after the button's scale-in, since recognizer callbacks can start
            // scoring during these waits.
            if (isChamDiemLuon)
                yield break;
            playAniWaiting();

            // The handle is kept so ChamDiemLuon can stop the timed capture and it cannot score a
            // second time.
            corRecord = StartCoroutine(recordAudio());
        }

    }

    /// <summary>
    /// Early scoring path, started by an exact match or a button tap. It stops listening and the
    /// timed capture, shows the dots for 1.5 s, then runs the same scoring dispatch as the end of
    /// recordAudio.
    /// </summary>
    private IEnumerator ChamDiemLuon()
    {
        // The button is disabled first so a second tap cannot start another scoring run.
        btnVoice.interactable = false;


        ConHayDocTo.SetActive(false);
        // Closing dictation first stops further recognizer text from changing _diem during the 1.5
        // s delay.
        CloseDictationEngine();
        // Each pulsing ring is tweened on both its transform and its image, so both targets are
        // killed before the rings are hidden.
        DOTween.Kill(Voice.transform.GetChild(2));
        DOTween.Kill(Voice.transform.GetChild(2).GetComponent<ProceduralImage>());
        DOTween.Kill(Voice.transform.GetChild(1));
        DOTween.Kill(Voice.transform.GetChild(1).GetComponent<ProceduralImage>());
        DOTween.Kill(Voice.transform.GetChild(0));
        DOTween.Kill(Voice.transform.GetChild(0).GetComponent<ProceduralImage>());
        Voice.transform.GetChild(2).gameObject.SetActive(false);
        Voice.transform.GetChild(1).gameObject.SetActive(false);
        Voice.transform.GetChild(0).gameObject.SetActive(false);
        // Stopping corRecord matters most: otherwise recordAudio would reach its own scoring
        // dispatch and score this question again.
        if (corThu != null)
            StopCoroutine(corThu);
        if (tweenFillAmount.IsPlaying())
            tweenFillAmount.Kill();
        if (corRecord != null)
            StopCoroutine(corRecord);
        btnVoice.transform.GetChild(5).gameObject.SetActive(false);
        btnVoice.transform.GetChild(2).gameObject.SetActive(false);
        LopPhu.SetActive(false);
        btnVoice.transform.GetChild(3).gameObject.SetActive(true);
        // Child 3 holds the bouncing dots started by AnimationDot; they show for 1.5 s as a
        // processing pause.
        yield return new WaitForSeconds(1.5f);
        
        btnVoice.transform.GetChild(3).gameObject.SetActive(false);
        btnVoice.transform.GetChild(2).transform.DOScale(Vector3.one, 0);
        btnVoice.transform.GetChild(2).gameObject.SetActive(true);

        // Only types 0 and 1 call tangDiem, which stores the score and advances the question.
        if (ISpeakLoai1)
        {
            switch (_checkType)
            {
                case 0:
                    tinhDiemTu();
                    break;
                case 1:
                    tinhDiemCau();
                    break;
            }
        }
        else
        {
            switch (_checkType)
            {
                case 2:
                    tinhDiemListTu();
                    break;
                case 3:
                    tinhDiemListCau();
                    break;
            }
        }

    }

    /// <summary>
    /// Timed capture for one question: the fill ring drains over 7 s, a "speak again" hint appears
    /// after 4 s, listening ends after about 4 + (timeout - 1) s, and then the same scoring
    /// dispatch as ChamDiemLuon runs.
    /// </summary>
    private IEnumerator recordAudio()
    {
        LopPhu.SetActive(true);
        // The timeout comes from the first answer resource when present (parsed through its string
        // form), otherwise 4.
        int _timeOut = 7;
        _timeOut = data.answers[indexCauHoi].resource[0].timeout != null ? int.Parse(data.answers[indexCauHoi].resource[0].timeout.ToString()) : 4;
        btnVoice.interactable = true;
        ConHayDocTo.SetActive(false);

        // The fill ring drains from 1 to 0 over a fixed 7 s, whatever the timeout.
        tweenFillAmount = btnVoice.transform.GetChild(0).GetComponent<ProceduralImage>().DOFillAmount(0, 7).SetEase(Ease.Linear);
        corThu = StartCoroutine(animationThu());
        // The first 4 s are quiet listening; the hint is shown after that.
        yield return new WaitForSeconds(4f);

        // The hint text comes from the "iSpeak/speakAgain" localization key.
        ConHayDocTo.SetActive(true);

        ConHayDocTo.GetComponent<Text>().text = Lean.Localization.LeanLocalization.GetTranslationText("iSpeak/speakAgain");
        // E.g. a timeout of 4 waits 3 s more, ending listening about 7 s after start, when the
        // fill ring empties.
        yield return new WaitForSeconds(_timeOut - 1);
        ConHayDocTo.SetActive(false);
        DOTween.Kill(Voice.transform.GetChild(2));
        DOTween.Kill(Voice.transform.GetChild(2).GetComponent<ProceduralImage>());
        DOTween.Kill(Voice.transform.GetChild(1));
        DOTween.Kill(Voice.transform.GetChild(1).GetComponent<ProceduralImage>());
        DOTween.Kill(Voice.transform.GetChild(0));
        DOTween.Kill(Voice.transform.GetChild(0).GetComponent<ProceduralImage>());
        Voice.transform.GetChild(2).gameObject.SetActive(false);
        Voice.transform.GetChild(1).gameObject.SetActive(false);
        Voice.transform.GetChild(0).gameObject.SetActive(false);
        btnVoice.transform.GetChild(2).gameObject.SetActive(false);
        btnVoice.transform.GetChild(5).gameObject.SetActive(false);
        LopPhu.SetActive(false);
        btnVoice.transform.GetChild(3).gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        // Dictation stays open through the 1.5 s dots pause, so late results can still raise _diem
        // before scoring.
        CloseDictationEngine();
        yield return new WaitForSeconds(0.8f);
        btnVoice.transform.GetChild(3).gameObject.SetActive(false);
        btnVoice.transform.GetChild(2).transform.DOScale(Vector3.one, 0);
        btnVoice.transform.GetChild(2).gameObject.SetActive(true);
        // Same dispatch as in ChamDiemLuon; only types 0 and 1 lead to tangDiem.
        if (ISpeakLoai1)
        {
            switch (_checkType)
            {
                case 0:
                    tinhDiemTu();
                    break;
                case 1:
                    tinhDiemCau();
                    break;
            }
        }
        else
        {
            switch (_checkType)
            {
                case 2:
                    tinhDiemListTu();
                    break;
                case 3:
                    tinhDiemListCau();
                    break;
            }
        }


    }
    /// <summary>
    /// Common sink for recognized text from every speech source. It scores the text by the current
    /// type and keeps the highest score seen so far in _diem.
    /// </summary>
    void CalculatePointOnReceiveText(string resultText)
    {
        int point = 0;


        // Blank or whitespace-only text is ignored and does not set isReceivedResult.
        if (string.IsNullOrEmpty(resultText) || string.IsNullOrWhiteSpace(resultText))
        {
            Debug.Log("NULL OR EMPTY STRING");

            return;
        }

        Debug.Log(resultText);

        // Word scoring lowercases here; phrase scoring lowercases inside CheckNearlyCasePhrase_V2.
        switch (_checkType)
        {
            case 0:
                string _resultText = resultText.ToLower();
                point = CheckNearlyCaseWord(_resultText);
                break;
            case 1:
                point = CheckNearlyCasePhrase_V2(resultText);

                break;
            case 2:
                break;
            case 3:
                break;
        }

        // Only a higher score replaces _diem, so later worse hypotheses cannot lower it.
        if(point > _diem)
        {
            _diem = point;
        }
        // Set for any non-blank text, even one that scored 0.
        isReceivedResult = true;
    }

    int CheckCharMatchCase(string question, string result)
    {

        char[] strCH = question.ToCharArray();
        char[] cautl = result.ToCharArray();
        int finPoint = 0;
        if (cautl[0] == strCH[0])
        {
            int checkCHungKytu = 0;
            for (int i = 1; i < cautl.Length; i++)
            {
                for (int j = 1; j < strCH.Length; j++)
                {
                    if (cautl[i] == strCH[j])
                    {
                        checkCHungKytu++;
                    }
                }
            }

            if (checkCHungKytu > 0)
            {
                finPoint = 70 + (30 * checkCHungKytu / (strCH.Length - 1));
                if ((finPoint >= 100))
                    finPoint = UnityEngine.Random.Range(90, 101);
            }
            else
            {
                finPoint = 70;
            }

        }
        else
        {
            int checkCHungKytu = 0;
            for (int i = 0; i < cautl.Length; i++)
            {
                for (int j = 0; j < strCH.Length; j++)
                {
                    if (cautl[i] == strCH[j])
                    {
                        checkCHungKytu++;
                    }
                }
            }

            if (checkCHungKytu != 0)
            {
                finPoint = 100 * checkCHungKytu / (strCH.Length); ;
                if ((finPoint >= 100))
                    finPoint = UnityEngine.Random.Range(90, 101);
            }
            else
            {
                finPoint = 0;
            }

        }

        return finPoint;
    }


    /// <summary>
    /// Scores a mismatched word by shared letters: 50 points if the first letters match, plus up to
    /// 50 for the other distinct letters of the correct word found anywhere in the user's word. Any
    /// total above 60 is replaced by a random 60–70, so this never returns more than 70.
    /// </summary>
    int CheckCharMatchCase_V2(string correctWord, string userWord)
    {

        // Empty input on either side returns 10.
        if (string.IsNullOrEmpty(correctWord) || string.IsNullOrEmpty(userWord))
        {
            return 10;
        }

        char[] correctCharset = correctWord.ToCharArray();
        char[] userCharset = userWord.ToCharArray();

        int finPoint = 0;

        // Keys are the distinct letters of the correct word, each marked 1 once found; repeated
        // letters count once.
        Dictionary<char, int> dictionary = new Dictionary<char, int>();

        foreach (var correctChar in correctCharset)
        {
            dictionary[correctChar] = 0;
        }

        // The first-letter key can also be set to 1 by the loop below if that letter occurs again
        // later in the correct word and anywhere in the user's word.
        if (correctCharset[0] == userCharset[0])
        {
            dictionary[correctCharset[0]] = 1;
        }

        int correctCharset_Length = correctCharset.Length;
        int userCharset_Length = userCharset.Length;

        // Worked example "cat" vs "cut": c is marked by the first-letter check, a is not found, t
        // is found; that gives 50 + 50*1/2 = 75, which is then replaced by a random 60–70.
        for (int i = 1; i < correctCharset_Length; i++)
        {
            for (int j = 0; j < userCharset_Length; j++)
            {
                if (correctCharset[i] == userCharset[j])
                {
                    dictionary[correctCharset[i]] = 1;
                }
            }
        }


        // Integer arithmetic: e.g. "cat" vs "bat" gives 0 + 50*2/2 = 50, returned as is.
        int isRightCharsDifFirstChar = 0;
        int POINT_FOR_CORRECTED_FIRST_CHAR = 50;


        foreach (KeyValuePair<char, int> dic_item in dictionary)
        {
            if (dic_item.Key == correctCharset[0])
            {
                if (dic_item.Value == 1)
                {
                    finPoint += POINT_FOR_CORRECTED_FIRST_CHAR;
                }
            }
            else
            {
                if (dic_item.Value == 1)
                {
                    isRightCharsDifFirstChar++;
                }
            }
        }


        // The divisor counts every letter after the first, repeats included, while the numerator
        // counts distinct letters; e.g. "book" vs "book" gives 50 + 50*2/3 = 83 before the cap.
        if (correctCharset.Length>1)
        {
            int extraPoint = (100 - POINT_FOR_CORRECTED_FIRST_CHAR) * isRightCharsDifFirstChar / (correctCharset.Length - 1);
            finPoint += extraPoint;
        }
        // Random.Range with ints excludes the upper bound, so this yields 60 to 70.
        if (finPoint>60)
        {
            finPoint = UnityEngine.Random.Range(60, 71);
        }

        UnityEngine.Debug.Log("Cham tu: " + userWord + " . Point = " + finPoint);
        return finPoint;

    }

    /// <summary>
    /// Word scoring: an exact match gives 100, a homophone listed as right gives 100, one listed as
    /// approximate gives 80, and anything else falls back to letter matching.
    /// </summary>
    int CheckNearlyCaseWord(string result)
    {
         UnityEngine.Debug.Log(" CheckNearlyCaseWord: " + result);
        string other = strCauHoi; // dap an
        // Both sides are lowercased here; strCauHoi also has its punctuation stripped, but the
        // result does not.
        if (result.Equals(other))
        {
            return 100;
        }
        else
        {
            // The homophone dictionary is keyed by the expected word and may not be loaded yet;
            // without an entry, letter matching decides.
            if (APIRequest.instance.jsonTuDongAm.tuDongAmIspeak.ContainsKey(other))
            {
                if (APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[other] != null)
                {
                    TrueFalse itemJson = APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[other];
                    for (int i = 0; i < itemJson.right.Count; i++)
                    {
                        if (result.Equals(itemJson.right[i]))
                            return 100;
                    }

                    for (int i = 0; i < itemJson.approximate.Count; i++)
                    {
                        if (result.Equals(itemJson.approximate[i]))
                            return 80;
                    }
                }
                // Reached when the entry exists but no listed form matched.
                return CheckCharMatchCase_V2(other, result);
            }
            return CheckCharMatchCase_V2(other, result);
        }

    }

    /// <summary>
    /// Phrase scoring: each distinct expected word gets 0–100 from the best available evidence in
    /// the spoken words, and the result is the integer average over those distinct words.
    /// </summary>
    int CheckNearlyCasePhrase_V2(string result)
    {

        string _result = result.ToLower();
        string other = strCauHoi; // dap an
        if (_result.Equals(other))
            return 100;

        // dic holds one score per distinct expected word; listStringOther keeps the word order,
        // duplicates included.
        Dictionary<string, int> dic = new Dictionary<string, int>();
        List<string> listStringOther = new List<string>();

        string[] otherWordsAmount = other.Split(' ');
        string[] _resultWordsAmount = _result.Split(' ');


        // Worked example: expected "i like cats", heard "i like cat". "i" and "like" score 100;
        // "cats" gets a letter score only if it is a key in the homophone dictionary, otherwise 0,
        // giving (100+100+0)/3 = 66.
        foreach (var item in otherWordsAmount)
        {
            dic[item.ToLower()] = 0;
            listStringOther.Add(item.ToLower());
        }


        UnityEngine.Debug.Log(" - CalculatePointOnReceiveText: " + result);

        // Duplicate expected words are skipped once already at 100 because they share one
        // dictionary entry.
        foreach (var otherWord in listStringOther)
        {
            // Once a word reaches 100, later spoken words are not checked against it.
            if (dic[otherWord] != 100)
            {
                foreach (var result_word in _resultWordsAmount)
                {
                    string res_str = result_word.ToLower();
                    if (res_str.CompareTo(otherWord) == 0)
                    {
                        dic[otherWord] = 100;
                    }
                    else
                    {
                        // Homophone and letter scoring only apply to expected words that have a
                        // dictionary entry; other words score only on exact match.
                        if (APIRequest.instance.jsonTuDongAm.tuDongAmIspeak.ContainsKey(otherWord))
                        {
                            if (APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[otherWord] != null)
                            {
                                TrueFalse itemJson = APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[otherWord];
                                for (int i = 0; i < itemJson.right.Count; i++)
                                {
                                    if (res_str.Equals(itemJson.right[i]))
                                        dic[otherWord] = 100;
                                }

                                for (int i = 0; i < itemJson.approximate.Count; i++)
                                {
                                    if (res_str.Equals(itemJson.approximate[i]))
                                        dic[otherWord] = 80;
                                }
                            }


                            // A score under 80 is reassigned for each later spoken word, so it
                            // ends as the letter score of the last spoken word checked.
                            if (dic[otherWord] < 80)
                            {
                                int _point = CheckCharMatchCase_V2(otherWord, res_str);
                                dic[otherWord] = _point;
                            }
                        }
                    }
                }
            }
        }



        int finPoint = 0;
        int correctWordCount = 0;

        // Sums the per-word scores; integer division below truncates, e.g. 250/3 = 83.
        foreach (var item in dic)
        {
            finPoint =finPoint + item.Value;
        }

        // An empty dictionary cannot occur after a split, which always yields at least one
        // element, but it would return 10.
        if (dic.Count > 0)
        {
            correctWordCount = finPoint / dic.Count;
        }
        else
        {
            return 10;
        }

        UnityEngine.Debug.Log(" - check cham cau : " + result + ". Point = " + correctWordCount);

        return correctWordCount;
    }

    int CheckNearlyCasePhrase(string result)
    {
        string _result = result.ToLower();
        string other = strCauHoi; // dap an
        if (_result.Equals(other))
        {
            return 100;
        }

        string[] _resultWordsAmount = _result.Split(' ');
        string[] otherWordsAmount = other.ToLower().Split(' ');

        int finPoint = 0;
        for (int i = 0; i < _resultWordsAmount.Length; i++)
        {
            for (int j = 0; j < otherWordsAmount.Length; j++)
            {
                if (_resultWordsAmount[i] == otherWordsAmount[j])
                {
                    finPoint++;
                }
            }
        }

        if (finPoint > 0)
        {
            int correctWordCount = 100 * finPoint / (otherWordsAmount.Length);

            return correctWordCount;
        }
        return 0;


    }


    #region ///// tinh diem tu - cau

    /// <summary>
    /// Word result: in single-text mode it hands straight to tangDiem.
    /// </summary>
    public void tinhDiemTu()
    {
        if (ISpeakLoai1)
            tangDiem();

    }
    public void tinhDiemListTu()
    {
    }


    public void tinhDiemListCau()
    {
    }

    private void tinhDiemCau()
    {
        if (ISpeakLoai1)
            tangDiem();
    }

    #endregion

    #region tang diem
    /// <summary>
    /// Turns the raw best score into the stored one. Mid-range scores get a random raise, a first
    /// low score triggers a retry, and a second consecutive low score gets a fallback. The result
    /// is then tracked, saved in upPoint, and the flow advances to the next question or ends the
    /// step.
    /// </summary>
    private void tangDiem()
    {
        // The unadjusted score is kept for analytics, which report it rather than the adjusted
        // one.
        int _diemGoc = _diem;
        Debug.Log("Diem truoc khi fake: " + _diem);

        // Above 70 the score is kept and the low-score streak resets.
        if (_diem > 70)
        {
            checkSoLanDiemDuoi30 = 0;
        }
        else if (_diem > 50 && _diem <= 70)
        {
            // 51–70 gains a random 1–10, e.g. 60 becomes 61–70.
            checkSoLanDiemDuoi30 = 0;
            int _pointMove = UnityEngine.Random.Range(1, 11);
            _diem = _diem + _pointMove;
        }
        else if (_diem > 30 && _diem <= 50)
        {
            // 31–50 gains a random 10–20, e.g. 40 becomes 50–60.
            checkSoLanDiemDuoi30 = 0;
            int _pointMove = UnityEngine.Random.Range(10, 21);
            _diem = _diem + _pointMove;
        }
        else if (_diem <= 30)
        {
            // At 30 or below the streak grows; the outcome depends on whether this is the first or
            // a repeated low result.
            checkSoLanDiemDuoi30++;

            // Second consecutive low result: the streak resets and a fallback score is given
            // instead of another retry.
            if (checkSoLanDiemDuoi30 >= 2)
            {
                checkSoLanDiemDuoi30 = 0;

                // A zero score is raised to 40–68 only if some text was heard, or if the expected
                // text is one character long; silence on a longer text stays 0.
                if (_diem == 0)
                {
                    if (isReceivedResult)
                    {
                        _diem = UnityEngine.Random.Range(40, 69);
                    }
                    else
                    {
                        if (strCauHoi.Length == 1)
                            _diem = UnityEngine.Random.Range(40, 69);
                    }
                }
                else
                    _diem = UnityEngine.Random.Range(40, 51);
            }
            else
            {
                // First low result in normal mode on a supported device replays the same question
                // with the "read louder" prompt and returns before anything is stored or advanced.
                if (!isLiveClassGame)
                {
                    if (isSupportDevice)
                    {
                        Debug.Log("Doc lan nua");
                        StartCoroutine(PlayGame(true));
                        return;
                    }
                    else
                    {
                        _diem = UnityEngine.Random.Range(50, 90);
                    }
                }
                else
                {
                    // Live class never retries: unsupported devices get 50–89, and a zero follows
                    // the same heard-text rule as above.
                    if (!isSupportDevice)
                        _diem = UnityEngine.Random.Range(50, 90);
                    else
                    if (_diem == 0)
                    {
                        if (isReceivedResult)
                        {
                            _diem = UnityEngine.Random.Range(40, 69);
                        }
                        else
                        {
                            if (strCauHoi.Length == 1)
                                _diem = UnityEngine.Random.Range(40, 69);
                        }
                    }
                }
            }

        }


        // Raises can push past 100, e.g. 70 + 10 only reaches 80, but scores from other paths are
        // capped here.
        if (_diem > 100)
        {
            _diem = 100;
        }



        Debug.Log("Diem sau fake: " + _diem);

        // The raw score is capped too before analytics.
        if (_diemGoc > 100)
        {
            _diemGoc = 100;
        }

       

        // Zero raw scores are tracked separately for silence versus unmatched speech, and the
        // expected text is tracked only while service and permission flags are both still set.
        if (_diemGoc == 0)
        {
            if (isReceivedResult)
            {
                UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_RealPoint_0", "ISpeakResponse", "NotEmpty");
            }
            else
            {
                UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_RealPoint_0", "ISpeakResponse", "Empty");
            }

            if (mIsServiceOK && mIsPermiosionOk)
            {
                UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Content_Point0", "IspeakContent", strCauHoi);
            }
        }


        // Every scored question reports the unadjusted score with the device id.
        UsingFirebaseAnalytic.instance.Real_ISpeak_Point(GetDeviceID(), _diemGoc);

        // The result is stored under the question id: added on first scoring, otherwise only its
        // point is overwritten. CreateInfoPerRound caps the stored point at 100.
        if (ISpeakLoai1)
        {
            if (APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(data.questions[indexCauHoi].id.ToString()) == false)
                APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(data.questions[indexCauHoi].id.ToString(), CreateInfoPerRound(data.answers[indexCauHoi].resource[0].text, _diem));
            else
                APIRequest.instance.upPoint.steps[gameId.ToString()].result[data.questions[indexCauHoi].id.ToString()].point = _diem;
        }
        else
        {
            if (APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(data.questions[indexCauHoi].id.ToString()) == false)
                APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(data.questions[indexCauHoi].id.ToString(), CreateInfoPerRound(new List<string>(data.answers[indexCauHoi].resource.Select(a => a.text).ToList()).ToString(), _diem));
            else
                APIRequest.instance.upPoint.steps[gameId.ToString()].result[data.questions[indexCauHoi].id.ToString()].point = _diem;
        }
        // The score is stored before the index advances; from here on indexCauHoi points at the
        // next question.
        diemTrungBinh[indexCauHoi] = _diem;
        indexCauHoi++;
        // Stars and the excellent flag come from the adjusted score.
        int StartNumber = CountingStarNumbers(_diem);
        bool excielient = IsExcellentResult(_diem);

        // Last question: the step score, time and type are written to upPoint, the star sequence
        // runs in game-over mode, and the timer stops.
        if (indexCauHoi == data.questions.Count)
        {
            // Integer sum divided by an integer count truncates before conversion, e.g. 100+75+80
            // = 255, /3 = 85.
            float Diem_trung_binh = diemTrungBinh.Sum() / data.questions.Count;
            APIRequest.instance.upPoint.steps[gameId.ToString()].point =Diem_trung_binh > 100 ? 100:Diem_trung_binh;
            APIRequest.instance.upPoint.steps[gameId.ToString()].time = timePlay;
            APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = "Game Speech";
            EffectStar(StartNumber, true, excielient);
            isCheckTime = false;
        }
        else
        {
            // In live class a non-final question triggers no star sequence from here.
            if (!isLiveClassGame)
                EffectStar(StartNumber, false, excielient);
        }
    }

    /// <summary>
    /// Ends the step after 2 s. Live class publishes the last question's score to
    /// LiveClassController; otherwise the video is stopped, its texture released and the parent
    /// moves on.
    /// </summary>
    IEnumerator delayGameOver()
    {
        yield return new WaitForSeconds(2.0f);

        // The published score is _diem, the score of the question just scored, not the step
        // average.
        if (isLiveClassGame)
        {

            Debug.Log(_diem);
            LiveClassController.scroreLiveClass = _diem;
            if (isLiveClassGame)
            {
                DataManager.Instance.jalnenixKeyBool.isShowEffectStar = true;
            }
            Debug.Log("diem ISpeak: " + _diem + " va isShowEffectStar: " + DataManager.Instance.jalnenixKeyBool.isShowEffectStar);
            // timeLiveClass is set to a random value from 1 to 14999.
            LiveClassController.timeLiveClass = UnityEngine.Random.Range(1, 15000);
        }
        else
        {
            // The video's render texture is discarded and released before leaving the step.
            if (!string.IsNullOrEmpty(data.video))
            {
                Video.transform.GetChild(0).GetComponent<VideoPlayer>().Stop();
                Video.transform.GetChild(0).GetComponent<VideoPlayer>().targetTexture.DiscardContents();
                Video.transform.GetChild(0).GetComponent<VideoPlayer>().targetTexture.Release();
            }


            // Hands control back to the parent controller with this game's id.
            gameManager.NextStep(gameId);
        }
    }


    #endregion
    /// <summary>
    /// Clears a render texture to transparent by making it the active target and clearing it, then
    /// restores the previously active target.
    /// </summary>
    public void ClearOutRenderTexture(RenderTexture renderTexture)
    {
        RenderTexture rt = RenderTexture.active;
        RenderTexture.active = renderTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = rt;
    }
    /// <summary>
    /// Pulsing rings while listening: each ring shrinks from 1 to 0.5 and fades in to 0.35 over 3 s
    /// and repeats, starting at 0 s, 1 s and 3 s. ChamDiemLuon and recordAudio kill these tweens by
    /// target.
    /// </summary>
    IEnumerator animationThu()
    {
        Voice.transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0, 0f);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0, 0);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0, 0);
        Voice.transform.GetChild(2).gameObject.SetActive(true);
        Voice.transform.GetChild(1).gameObject.SetActive(true);
        Voice.transform.GetChild(0).gameObject.SetActive(true);
        Voice.transform.GetChild(2).localScale = new Vector3(1, 1, 1);
        Voice.transform.GetChild(1).localScale = new Vector3(1, 1, 1);
        Voice.transform.GetChild(0).localScale = new Vector3(1, 1, 1);
        // Loops of -1 repeat forever, so these tweens run until killed by target.
        Voice.transform.GetChild(2).DOScale(new Vector3(0.5f, 0.5f, 0.5f), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0.35f, 3).SetEase(Ease.Linear).SetLoops(-1);
        yield return new WaitForSeconds(1f);
        Voice.transform.GetChild(1).DOScale(new Vector3(0.5f, 0.5f, 0.5f), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0.35f, 3).SetEase(Ease.Linear).SetLoops(-1);
        yield return new WaitForSeconds(2f);
        Voice.transform.GetChild(0).DOScale(new Vector3(0.5f, 0.5f, 0.5f), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0.35f, 3).SetEase(Ease.Linear).SetLoops(-1);


    }

    /// <summary>
    /// Three dots under child 3 of the button bob 10 units up and fade to 0.1 and back, offset by
    /// 0.2 s each, forever.
    /// </summary>
    IEnumerator AnimationDot()
    {
        float y = btnVoice.transform.GetChild(3).GetChild(0).localPosition.y;
        // The same start height y is used for all three dots, so they are assumed to share one
        // baseline.
        btnVoice.transform.GetChild(3).GetChild(0).transform.DOLocalMoveY(y + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        btnVoice.transform.GetChild(3).GetChild(0).GetComponent<ProceduralImage>().DOFade(0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.2f);

        btnVoice.transform.GetChild(3).GetChild(1).transform.DOLocalMoveY(y + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        btnVoice.transform.GetChild(3).GetChild(1).GetComponent<ProceduralImage>().DOFade(0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.2f);
        btnVoice.transform.GetChild(3).GetChild(2).transform.DOLocalMoveY(y + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        btnVoice.transform.GetChild(3).GetChild(2).GetComponent<ProceduralImage>().DOFade(0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }


    IEnumerator AnimationBGPhat()
    {
        Voice.transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0.35f, 0);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0.35f, 0);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0.35f, 0);
        Voice.transform.GetChild(2).gameObject.SetActive(true);
        Voice.transform.GetChild(1).gameObject.SetActive(true);
        Voice.transform.GetChild(0).gameObject.SetActive(true);
        Voice.transform.GetChild(2).localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Voice.transform.GetChild(1).localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Voice.transform.GetChild(0).localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Voice.transform.GetChild(2).DOScale(new Vector3(1, 1, 1), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0f, 3).SetEase(Ease.Linear).SetLoops(-1);
        yield return new WaitForSeconds(1f);
        Voice.transform.GetChild(1).DOScale(new Vector3(1, 1, 1), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0f, 3).SetEase(Ease.Linear).SetLoops(-1);
        yield return new WaitForSeconds(2f);
        Voice.transform.GetChild(0).DOScale(new Vector3(1, 1, 1), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0f, 3).SetEase(Ease.Linear).SetLoops(-1);


    }
    IEnumerator AnimationWave()
    {
        btnVoice.transform.GetChild(4).GetChild(0).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.4f);
        btnVoice.transform.GetChild(4).GetChild(1).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.4f);
        btnVoice.transform.GetChild(4).GetChild(2).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.4f);
        btnVoice.transform.GetChild(4).GetChild(3).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.4f);
        btnVoice.transform.GetChild(4).GetChild(4).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.4f);
        btnVoice.transform.GetChild(4).GetChild(5).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.4f);
        btnVoice.transform.GetChild(4).GetChild(6).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

    }

    public string replaceAll(string str, string find, string replace)
    {
        return str.Replace(find, replace);
    }

    /// <summary>
    /// Replaces the characters with those whose id equals the round. Each one comes from the
    /// parent's prefab list by enum index, is placed at its first position with z -1, and gets its
    /// looping idle Spine animation, scale and optional move.
    /// </summary>
    void InstantiateCharacter(int round)
    {
        // Old characters are destroyed before the list is rebuilt, so listCharacter only holds the
        // current round.
        foreach (var item in listCharacter)
        {
            Destroy(item);
        }
        listCharacter = new List<GameObject>();
        foreach (var item in data.characters)
        {
            if (item.id == round)
            {
                // The prefab index is the integer value of the character code in
                // CharacterID.TypeChar; an unknown code throws in Enum.Parse.
                GameObject character = Instantiate(gameManager.listCharacter[ReturnIndexOfACharacter(item.code)], transform);
                character.transform.localPosition = new Vector3(item.localPos[0].x, item.localPos[0].y, -1f);
                listCharacter.Add(character);
                for (int i = 0; i < item.resource.Count; i++)
                {
                    List<AnimDescription> animDescriptions = item.resource;
                    // Only resources marked "idle" are applied here; "waiting" ones are played
                    // later by playAniWaiting.
                    if (animDescriptions[i].status == "idle")
                    {
                        character.GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, animDescriptions[i].action, true);
                        character.transform.localScale = Vector3.one * animDescriptions[i].scale;
                        if (animDescriptions[i].targetPos != null && animDescriptions[i].targetPos.Count > 0)
                        {
                            character.transform.DOLocalMove(animDescriptions[i].targetPos[0], 2);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Plays each current character's "waiting" animations. It walks data.characters in the same
    /// order and with the same id filter as InstantiateCharacter, so index matches the position in
    /// listCharacter.
    /// </summary>
    public void playAniWaiting()
    {
        int index = 0;
        foreach (var item in data.characters)
        {
            if (item.id == indexCauHoi + 1)
            {
                // Only the last started coroutine handle is kept.
                cortinWaiting = StartCoroutine(_playAniWaiting(item, index));
                index++;
            }
        }
    }
    /// <summary>
    /// Plays the "waiting" entries one after another without looping, waiting for each Spine
    /// animation to complete before the next.
    /// </summary>
    IEnumerator _playAniWaiting(Character item, int index)
    {
        for (int i = 0; i < item.resource.Count; i++)
        {
            if (item.resource[i].status == "waiting")
            {
                // Each waiting entry also applies its scale and optional move, like the idle
                // setup.
                var trackEntry = listCharacter[index].GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, item.resource[i].action, false);
                listCharacter[index].transform.localScale = Vector3.one * item.resource[i].scale;
                if (item.resource[i].targetPos != null && item.resource[i].targetPos.Count > 0)
                {
                    listCharacter[index].transform.DOLocalMove(item.resource[i].targetPos[0], 2);
                }
                yield return new Spine.Unity.WaitForSpineAnimationComplete(trackEntry);
            }
        }
    }

    IEnumerator delayChorme()
    {
        yield return new WaitForSeconds(1f);
        var a = FindWindow(null, "Jalnenix");
        ShowWindow(a, 2);
        ShowWindow(a, 3);
    }

    #region //// Cac ham giai quyet van de iSpeak win7 va Gtv11 - Chorme + Android
    /// <summary>
    /// Gets the browser speech plugin, waits frame by frame until it reports available, then sets
    /// US English and subscribes HandleDetectionResult.
    /// </summary>
    IEnumerator InitSpeech()
    {
        if (_mSpeechDetectionPlugin == null)
        {
            _mSpeechDetectionPlugin = UnityWebGLSpeechDetection.ProxySpeechDetectionPlugin.GetInstance();
        }
        if (_mSpeechDetectionPlugin == null)
        {
            UnityEngine.Debug.LogError("WebGL Speech khong duoc set");
            yield break;
        }

        // Waits indefinitely; if the plugin never becomes available the listener is never added.
        while (!_mSpeechDetectionPlugin.IsAvailable())
        {
            yield return null;
        }

        _mSpeechDetectionPlugin.SetLanguage("en-US");
        // From here transcripts arrive through HandleDetectionResult.
        _mSpeechDetectionPlugin.AddListenerOnDetectionResult(HandleDetectionResult);
    }

    /// <summary>
    /// Reads every alternative of every result while a question is active. Final text is scored and
    /// ends acceptance for this question; interim text can also start early scoring on an exact
    /// match. It always returns false.
    /// </summary>
    private bool HandleDetectionResult(UnityWebGLSpeechDetection.DetectionResult detectionResult)
    {
        if (detectionResult == null)
        {
            return false;
        }

        UnityWebGLSpeechDetection.SpeechRecognitionResult[] results = detectionResult.results;
        if (results == null)
        {
            return false;
        }

        foreach (UnityWebGLSpeechDetection.SpeechRecognitionResult result in results)
        {
            UnityWebGLSpeechDetection.SpeechRecognitionAlternative[] alternatives = result.alternatives;
            if (alternatives == null)
            {
                continue;
            }
            foreach (UnityWebGLSpeechDetection.SpeechRecognitionAlternative alternative in alternatives)
            {
                // Empty transcripts and any text arriving while isPlaying is false are ignored.
                if (!string.IsNullOrEmpty(alternative.transcript) && isPlaying == true)
                {
                    Debug.Log(alternative.transcript.ToLower());
                    // The first final result clears isPlaying, so later results for this question
                    // are dropped until PlayGame sets it again.
                    if (result.isFinal)
                    {
                        isPlaying = false;
                        CalculatePointOnReceiveText(alternative.transcript);
                    }
                    else
                    {
                        // Unity's overloaded null check on gameObject prevents starting a
                        // coroutine on a destroyed object.
                        if (strCauHoi.Equals(alternative.transcript.ToLower()) && !isChamDiemLuon && !(this.gameObject==null))
                        {
                            isChamDiemLuon = true;
                            Debug.Log("CHAM DIEM LUON");
                            StartCoroutine(ChamDiemLuon());
                        }
                        CalculatePointOnReceiveText(alternative.transcript);
                    }
                }
            }
        }
        return false;
    }
   
    #endregion
    #region ///// XU LY KHU GIONG NOI TOAN FIREFOX VA WIN10

    /// <summary>
    /// Windows dictation engine, created fresh for each question by StartDictationEngine and shut
    /// down by CloseDictationEngine.
    /// </summary>
    protected DictationRecognizer dictationRecognizer;
    /// <summary>
    /// A new recognizer is created and subscribed on every call; CloseDictationEngine only acts on
    /// the one currently held.
    /// </summary>
    private void StartDictationEngine()
    {
        dictationRecognizer = new DictationRecognizer();
        dictationRecognizer.DictationHypothesis += DictationRecognizer_OnDictationHypothesis;
        dictationRecognizer.DictationResult += DictationRecognizer_OnDictationResult;
        dictationRecognizer.DictationComplete += DictationRecognizer_OnDictationComplete;
        dictationRecognizer.DictationError += DictationRecognizer_OnDictationError;

        dictationRecognizer.Start();
        Debug.Log("START RECORD WIN10");
    }
    /// <summary>
    /// Only failure causes close the engine here; other completion causes leave it for recordAudio
    /// or ChamDiemLuon to close.
    /// </summary>
    private void DictationRecognizer_OnDictationComplete(DictationCompletionCause completionCause)
    {
        switch (completionCause)
        {
            case DictationCompletionCause.AudioQualityFailure:
            case DictationCompletionCause.NetworkFailure:
            case DictationCompletionCause.MicrophoneUnavailable:
            case DictationCompletionCause.UnknownError:
                {
                    CloseDictationEngine();
                    break;
                }
        }
    }
    private void OnApplicationQuit()
    {
        CloseDictationEngine();
    }

    /// <summary>
    /// Unsubscribes all four handlers, stops the engine only if it is running, and disposes it. It
    /// is called from scoring, timeouts, errors, disable, destroy and quit.
    /// </summary>
    private void CloseDictationEngine()
    {
        if (dictationRecognizer != null)
        {
            Debug.Log("STOP RECORD WIN10");

            dictationRecognizer.DictationHypothesis -= DictationRecognizer_OnDictationHypothesis;
            dictationRecognizer.DictationComplete -= DictationRecognizer_OnDictationComplete;
            dictationRecognizer.DictationResult -= DictationRecognizer_OnDictationResult;
            dictationRecognizer.DictationError -= DictationRecognizer_OnDictationError;
            // Stop is only called while running.
            if (dictationRecognizer.Status == SpeechSystemStatus.Running)
                dictationRecognizer.Stop();
            dictationRecognizer.Dispose();
        }
    }

    /// <summary>
    /// This event is fired while the user is talking. As the recognizer listens, it provides text of what it's heard so far.
    /// </summary>
    /// <param name="text">The currently hypothesized recognition.</param>
    private void DictationRecognizer_OnDictationHypothesis(string text)
    {
        Debug.Log("Dictation hypothesis: " + text);
        // Hypotheses are scored as they arrive and can start early scoring on an exact match, like
        // OnPartialResults.
        CalculatePointOnReceiveText(text);
        if (strCauHoi.Equals(text.ToLower()) && !isChamDiemLuon)
        {
            isChamDiemLuon = true;
            Debug.Log("CHAM DIEM LUON");
            StartCoroutine(ChamDiemLuon());
        }
    }

    /// <summary>
    /// Final dictation text is only scored; it never starts early scoring.
    /// </summary>
    private void DictationRecognizer_OnDictationResult(string text, ConfidenceLevel confidence)
    {
        Debug.Log("Dictation result: " + text);
        CalculatePointOnReceiveText(text);
    }

    private void DictationRecognizer_OnDictationError(string error, int hresult)
    {
        Debug.Log("Dictation error: " + error);
    }
    #endregion

    #region dong bo logic voi Client cu

    /// <summary>
    /// Converts a character code name to its enum value, used as an index into the parent's prefab
    /// list.
    /// </summary>
    private int ReturnIndexOfACharacter(string codeName)
    {
        return (int)Enum.Parse(typeof(CharacterID.TypeChar), codeName);
    }

    /// <summary>
    /// Record errors are tracked with their code and logged as step 2; start errors below use step
    /// 1.
    /// </summary>
    public void OnErrorDuringRecord(string error)
    {
        UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_ERROR_Record", "ECode_Speech", error);
        UnityEngine.Debug.LogError(error);
        LogRecordError(2);
    }

    public void OnErrorOnStartRecord(string error)
    {
        UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_ERROR_Start", "ECode_Speech", error);
        UnityEngine.Debug.LogError(error);
        LogRecordError(1);
    }

    public void OnEndOfSpeech()
    {
    }
    /// <summary>
    /// A denied status is tracked with the device id and clears mIsPermiosionOk, which stops the
    /// zero-point content tracking in tangDiem.
    /// </summary>
    public void OnAuthorizationStatusFetched(KKSpeech.AuthorizationStatus status)
    {
        UnityEngine.Debug.Log("AuthorizationStatus: " + status);
        if (status == KKSpeech.AuthorizationStatus.Denied)
        {
            UsingFirebaseAnalytic.instance.ISpeak_Permission(GetDeviceID());
            UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_No_Permission");
            mIsPermiosionOk = false;
        }
        
    }
    private void LogRecordError(int step)
    {
        UnityEngine.Debug.Log("Co loi khi su dung Speech Record, step: " + step);
    }
    /// <summary>
    /// Builds the stored per-question result and caps the point at 100.
    /// </summary>
    public InfoPerRound CreateInfoPerRound(string contentString, int point)
    {
        return new InfoPerRound
        {
            content = contentString,
            point = point > 100? 100 : point
        };
    }
    /// <summary>
    /// Star thresholds: 80 and above gives 3, 51–79 gives 2, 31–50 gives 1, 30 and below gives 0.
    /// </summary>
    private int CountingStarNumbers(int point)
    {
        if (point > 79)
            return 3;
        if (point > 50 && point <= 79)
            return 2;
        if (point > 30 && point <= 50)
            return 1;
        return 0;
    }
    /// <summary>
    /// Only a score of exactly 100 or more counts as excellent and shows the 100 badge.
    /// </summary>
    private bool IsExcellentResult(int point)
    {
        if (point < 100)
            return false;
        return true;
    }

    #endregion

    //Lay ID cua che do may
    private string GetDeviceID()
    {
        string modelDevice = "";
        // Unity reports "n/a" where the identifier is unsupported; in that case an empty string is
        // returned.
        if ("n/a" != SystemInfo.deviceUniqueIdentifier)
        {
            modelDevice = SystemInfo.deviceUniqueIdentifier;
            Debug.Log("deviceUniqueIdentifier: " + modelDevice);
        }
        else
        {
            Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
        }
        return modelDevice;

    }

    /// <summary>
    /// Splits '~'-joined alternatives, logs them all, but scores and match-checks only the first
    /// one.
    /// </summary>
    public void OnResult(string recognizedResult)
    {
        char[] delimiterCharacters = { '~' };
        string[] words = recognizedResult.Split(delimiterCharacters);
        for (int i = 0; i < words.Length; i++)
        {
            Debug.Log(words[i] + "\n");
        }
        // Split always yields at least one element, so words[0] exists even without a '~'.
        CalculatePointOnReceiveText(words[0]);
        if (strCauHoi.Equals(words[0].ToLower()) && !isChamDiemLuon)
        {
            isChamDiemLuon = true;
            Debug.Log("CHAM DIEM LUON");
            StartCoroutine(ChamDiemLuon());
        }
    }

    /// <summary>
    /// Live-class countdown: both sliders drain from 1 to 0 over 20 s. The tweens are kept in the
    /// public tweenCountDown array, and the coroutine ends when the first one completes.
    /// </summary>
    IEnumerator WaittingProgress()
    {
        Progress.transform.GetChild(0).GetComponent<Slider>().value = 1;
        Progress.transform.GetChild(1).GetComponent<Slider>().value = 1;
        // Each call starts new tweens and overwrites the stored references.
        tweenCountDown[0] = Progress.transform.GetChild(0).GetComponent<Slider>().DOValue(0, 20);
        tweenCountDown[1] = Progress.transform.GetChild(1).GetComponent<Slider>().DOValue(0, 20);
        yield return tweenCountDown[0].WaitForCompletion();
    }

}
