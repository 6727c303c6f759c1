/*
 * Runs one speech-practice turn. Start launches StartSpeechSesion. On the first attempt it
 * requests homonym info for the target text and pops the panel in. It waits for the prompt audio,
 * then hands the target text to the scene's LorrorixSmartTeacherCtrl, starts recording and allows
 * seven seconds. A score arrives through OnReceiveResult or Timeout, and both run CalulateResult.
 * That grades stars, allows one retry below 30, and finally posts OnFinishSuccess and deactivates
 * this object. Progress reaches other components only as EventISpeekManager events.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using StoryGame;
using UnityEngine;
using UnityEngine.UI;

public class iSpeekAttribute : MonoBehaviour
{
    public delegate void FinishCallback();
    public AudioClip mISpeakVoice;
    public AudioClip mAnswerVoice;
    public AudioClip mRepeatVoice;
    public AudioClip mGoodJobAudio;
    public AudioClip mExellenAudio;
    public List<AudioClip> mListConfestiAudio;
    public string mIspeakText;
    public RecordButtonCtrl mRecordBtn;
    public FinishCallback mFinishCallback;
    public TYPE_SPEAK_VOICE_START typeSpeakStart = TYPE_SPEAK_VOICE_START.NONE;
    public TYPE_ISPEAK_PANEL typePanel = TYPE_ISPEAK_PANEL.NONE;
    public GameObject mIspeakPanel;
    public GameObject ParticleStarPrefab;
    public GameObject mStartPlaceHolder;
    /// <summary>
    /// The live star effect; it is destroyed before each new listening phase and in HideAllObject.
    /// </summary>
    GameObject _pointStarObj;
    bool mIsTimeout;
    int mScore;
    /// <summary>
    /// Zero on the first attempt and 1 on the single allowed retry.
    /// </summary>
    int mNumOfRetry;
    /// <summary>
    /// Kept so CalulateResult can stop the running session before its pending Timeout call.
    /// </summary>
    Coroutine mSpeechSesion;
    int star;
    /// <summary>
    /// Set once an attempt is graded, so a second result for the same attempt is ignored.
    /// </summary>
    bool mSessionFininhed;
    LorrorixSmartTeacherCtrl mIspeakHandler;
    void Start()
    {
        mIsTimeout = false;
        mScore = 0;
        mNumOfRetry = 0;
        mSpeechSesion = StartCoroutine(StartSpeechSesion());

    }
    private void RequestListHomonym()
    {
        string listDA = "";
        // Example: "Hello, World!" becomes "hello world", giving "hello,world," with a trailing
        // comma.
        string[] arrayIspeakText = RemoveSpecChars(mIspeakText).Split(new char[] { ' ' });
        foreach (string item in arrayIspeakText)
        {
            listDA += item + ",";
        }
        Debug.Log("__listDA: " + listDA);
        StartCoroutine(APIRequest.instance.ApiGetTuDongAm(listDA));
    }
    private string RemoveSpecChars(string inputString)
    {
        // Removes the characters / . , ? ! then trims and lowercases.
        return new System.Text.RegularExpressions.Regex("[/.,?!]").Replace(inputString, string.Empty).Trim().ToLower();
    }
    public IEnumerator StartSpeechSesion()
    {
        UnityEngine.Debug.Log("Start speed: " + mNumOfRetry);
        if (mNumOfRetry == 0)
        {
            RequestListHomonym();
            if (typePanel == TYPE_ISPEAK_PANEL.IS_SHOW)
            {
                mIspeakPanel.GetComponent<RectTransform>().localScale = new Vector3(0.3f, 0.3f, 1);
                mIspeakPanel.gameObject.SetActive(true);
                mIspeakPanel.GetComponent<RectTransform>().DOScale(1, 0.4f).SetEase(Ease.OutBack);
            }
            // The 0.7 s pause lets the 0.4 s pop-in finish before the prompt.
            yield return new WaitForSeconds(0.7f);
        }

        mSessionFininhed = false;
        if (mNumOfRetry == 0)
        {
            UnityEngine.Debug.Log("play on shot");
            if (typeSpeakStart == TYPE_SPEAK_VOICE_START.IS_SPEAK_VOICE)
            {
                this.PostEvent(EventISpeakID.OnSpeakVoiceStart, mISpeakVoice);
            }
            float listLen = 0;
            if (mAnswerVoice == null)
            {
                listLen = mISpeakVoice.length;
            }
            else
            {
                listLen = mISpeakVoice.length + mAnswerVoice.length;
            }
            // The wait covers the prompt voices plus 2 s; a 3 s voice and a 2 s answer give 7 s.
            yield return new WaitForSeconds(listLen + 2);

        }
        else
        {
            UnityEngine.Debug.Log("play repeat");
            this.PostEvent(EventISpeakID.OnSpeakRepeat, 0);
            float listLen = mRepeatVoice.length;
            yield return new WaitForSeconds(listLen + 2);
            if (typePanel == TYPE_ISPEAK_PANEL.IS_SHOW)
            {
                // Resets the red failure tint before listening again.
                mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            }
        }

        if (_pointStarObj != null)
        {
            Destroy(_pointStarObj);
            _pointStarObj = null;
        }

        mIspeakHandler = FindObjectOfType<LorrorixSmartTeacherCtrl>();
        if (mIspeakHandler == null)
        {
            Debug.Log("nuillllllllllllllllllllllllllllll");
        }
        // The callback is registered before listening starts, so no result is missed.
        mIspeakHandler.RegisterReceiveResult(OnReceiveResult);
        mIspeakHandler.SetCorrectString(mIspeakText);
        mIspeakHandler.StarListion();
        mRecordBtn.gameObject.SetActive(true);
        mRecordBtn.PlayRecording();
        // Seven-second answer window. If a result arrives first, CalulateResult stops this
        // coroutine and Timeout never runs.
        yield return new WaitForSeconds(7);
        Timeout();
    }
    public void OnReceiveResult(int totalScore, Dictionary<string, int> mListWordScore)
    {
        UnityEngine.Debug.Log("tester11111: " + mScore);
        mScore = totalScore;
        StartCoroutine(CalulateResult());
    }

    public int getStar()
    {
        return star;
    }

    public IEnumerator CalulateResult()
    {
        if (!mSessionFininhed)
        {
            if (mSpeechSesion != null) StopCoroutine(mSpeechSesion);
            UnityEngine.Debug.Log("Calculate result: -----------: " + mScore);
            this.PostEvent(EventISpeakID.OnFinishScore, mScore);
            // Below 30 fails. From 30 to 50 gives 1 star, from 51 to 80 gives 2, and above 80
            // gives 3; a score of 65 posts OnGoodjob with 2 stars.
            if (mScore >= 30)
            {
                mSessionFininhed = true;
                mRecordBtn.StopRecording();
                if (mScore <= 50)
                {
                    this.PostEvent(EventISpeakID.OnGoodjob, 0);
                    ShowStarEffect(1);
                    star = 1;

                }
                else if (mScore <= 80)
                {
                    this.PostEvent(EventISpeakID.OnGoodjob, 0);
                    ShowStarEffect(2);
                    star = 2;
                }
                else
                {
                    this.PostEvent(EventISpeakID.OnExcellent, 0);
                    ShowStarEffect(3);
                    star = 3;
                }


                yield return new WaitForSeconds(3.5f);
                HideAllObject();
                this.PostEvent(EventISpeakID.OnFinishSuccess, star);
                // Deactivating this object also stops its coroutines, so this must be the last
                // step.
                gameObject.SetActive(false);
            }
            else
            {
                UnityEngine.Debug.Log("Run again ------------");
                mRecordBtn.StopRecording();
                ShowStarEffect(0);
                star = 0;
                mSessionFininhed = true;
                // Only one retry: after it, a failure ends the turn.
                if (mNumOfRetry < 1)
                {
                    mNumOfRetry++;
                    if (typePanel == TYPE_ISPEAK_PANEL.IS_SHOW)
                    {
                        mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                    }
                    yield return new WaitForSeconds(1.5f);
                    // The new session sets mSessionFininhed back to false, so its result will be
                    // graded.
                    mSpeechSesion = StartCoroutine(StartSpeechSesion());
                }
                else
                {
                    if (typePanel == TYPE_ISPEAK_PANEL.IS_SHOW)
                    {
                        mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                    }
                    yield return new WaitForSeconds(3.5f);

                    HideAllObject();
                    // A failed second attempt still posts OnFinishSuccess, with 0 as the star
                    // count.
                    this.PostEvent(EventISpeakID.OnFinishSuccess, 0);
                    gameObject.SetActive(false);
                }

            }
        }
    }
    void HideAllObject()
    {
        UnityEngine.Debug.Log("Hide All Object");
        if (_pointStarObj != null)
        {
            Destroy(_pointStarObj);
            _pointStarObj = null;
        }
        mRecordBtn.gameObject.SetActive(false);
        mIspeakPanel.gameObject.SetActive(false);
    }
    public int GetScore()
    {
        return mScore;
    }
    public void Timeout()
    {
        mIsTimeout = true;
        mIspeakHandler.StopListion();
        mRecordBtn.StopRecording();
        // The score is taken from whatever the handler has gathered when the window closes.
        mScore = mIspeakHandler.GetTemScore();
        UnityEngine.Debug.Log("timeOut----------: " + mScore);
        StartCoroutine(CalulateResult());
    }
    public void ShowStarEffect(int numOfStar)
    {
        // The count is written onto the prefab before instantiating, so the new copy starts with
        // it.
        ParticleStarPrefab.GetComponent<starFxController>().ea = numOfStar;
        _pointStarObj = Instantiate(ParticleStarPrefab, mStartPlaceHolder.transform);
    }
    void OnDisable()
    {
    }

    void OnDestroy()
    {
    }
}
