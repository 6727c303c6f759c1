/*
 * Runs a speaking exercise: it shows a panel, plays a prompt, listens through the mini game's
 * speech handler, then grades the returned score with stars and sounds. Start launches
 * StartSpeechSesion on the MiniGame object, and that coroutine ends either through OnReceiveResult
 * when a score arrives or through Timeout after 7 seconds. Both paths start CalulateResult, which
 * stops the pending session, allows one retry for a score below 30, and hides the panel before
 * calling the FinishCallback. mSessionFininhed, mNumOfRetry and _pointStarObj are shared across
 * these coroutines.
 */
using DG.Tweening;
using StoryGame;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class IspeakAttribute {
        public AudioClip mISpeakVoice;
        public AudioClip mRepeatVoice;
        public AudioClip mGoodJobAudio;
        public AudioClip mExellenAudio;
        public List<AudioClip>  mListConfestiAudio;

        public string mIspeakText;
        public RecordButtonCtrl mRecordBtn;
        public FinishCallback mFinishCallback;
        public GameObject mIspeakPanel;
        public delegate void FinishCallback();
        private Coroutine mSpeechSesion = null;

        private LorrorixSmartTeacherCtrl mIspeakHandler = null;
        private bool mIsTimeout = false;
        private int mScore;
        private int mNumOfRetry = 0;
        private bool mSessionFininhed = false;
        public GameObject ParticleStarPrefab;
        public GameObject mStartPlaceHolder;

        /// <summary>
        /// Resets the retry count and score before the first session. cb runs when the exercise
        /// ends, either with a pass or after the retry also fails.
        /// </summary>
        public void Start(FinishCallback cb) {
            mIsTimeout = false;
            mScore = 0;
            mFinishCallback = cb;
            mNumOfRetry = 0;
            mSpeechSesion = GameObject.Find("MiniGame").GetComponent<MonoBehaviour>().StartCoroutine(StartSpeechSesion());
        }
        /// <summary>
        /// Builds a comma-joined word list from mIspeakText and sends it through APIRequest. For
        /// example, "Hello, world!" becomes "hello,world," with a trailing comma.
        /// </summary>
        void RequestListHomonym() {
            string allWordString = "";
            string[] words = RemoveSpecChars(mIspeakText).Split(' ');
            foreach (string w in words) {
                allWordString += w + ",";
            }
            GameObject.Find("MiniGame").GetComponent<MonoBehaviour>().StartCoroutine(APIRequest.instance.ApiGetTuDongAm(allWordString));
        }
        string RemoveSpecChars(string inputString) {
            // Strips the characters / . , ? ! and lowercases the rest, so the words split on
            // spaces carry no punctuation.
            Regex rgx = new Regex(@"[/.,?!]");
            return rgx.Replace(inputString, string.Empty).Trim().ToLower();
        }

        public IEnumerator StartSpeechSesion() {
            // Only the first attempt requests homonyms and pops the panel in from 0.3 scale over
            // 0.4 seconds. The 0.7 second wait lets that tween finish.
            if (mNumOfRetry == 0) {
                RequestListHomonym();
                mIspeakPanel.GetComponent<RectTransform>().localScale = new Vector3(0.3f,0.3f,1);
                mIspeakPanel.gameObject.SetActive(true);
                mIspeakPanel.GetComponent<RectTransform>().DOScale(1f, 0.4f).SetEase(Ease.InBack);
                yield return new WaitForSeconds(0.7f);
            }

            mSessionFininhed = false;

            AudioSource source = GameObject.Find("MiniGame").GetComponent<EduMiniGame>().transform.Find("SoundPlayer").GetComponent<AudioSource>();
            if (mNumOfRetry == 0) {
                source.PlayOneShot(mISpeakVoice);
                float waitingTime = mISpeakVoice.length;
                yield return new WaitForSeconds(waitingTime + 1);
            }
            else {
                source.PlayOneShot(mRepeatVoice);
                float waitingTime = mRepeatVoice.length;
                yield return new WaitForSeconds(waitingTime + 1);
                // Resets the first child's tint to white after a failed attempt turned it red.
                mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.white ;
            }

            // Removes the zero-star effect left from the failed attempt before listening again.
            if (_pointStarObj != null) {
                GameObject.Destroy(_pointStarObj);
                _pointStarObj = null;
            }
            mIspeakHandler = GameObject.Find("MiniGame").GetComponent<EduMiniGame>().mIspeakHandler;
            // The handler is read again and the result callback registered on every attempt, so a
            // retry listens for the same text.
            mIspeakHandler.RegisterReceiveResult(OnReceiveResult);
            mIspeakHandler.SetCorrectString(mIspeakText);
            mIspeakHandler.StarListion();

            mRecordBtn.gameObject.SetActive(true);
   
            mRecordBtn.PlayRecording();

            // If no result arrives within 7 seconds, Timeout grades whatever partial score the
            // handler holds.
            yield return new WaitForSeconds(7f);
            Timeout();
        }

        public void OnReceiveResult(int totalScore, Dictionary<string, int> mListWordScore) {
            mScore = totalScore;
            GameObject.Find("MiniGame").GetComponent<MonoBehaviour>().StartCoroutine(CalulateResult());
        }

        public IEnumerator CalulateResult() {

            // mSessionFininhed is cleared only at the start of a session, so a result and a
            // timeout for the same attempt grade it only once.
            if (!mSessionFininhed) {
                // Stopping the session coroutine cancels its pending 7-second timeout once a
                // result is in.
                if (mSpeechSesion != null) {
                    GameObject.Find("MiniGame").GetComponent<MonoBehaviour>().StopCoroutine(mSpeechSesion);
                }
                // Scores map to stars: 30 to 50 gives 1 star, 51 to 80 gives 2, and above 80 gives
                // 3 with the excellent clip. For example, a score of 65 plays the good-job clip
                // with 2 stars.
                if (mScore >= 30) {
                    mSessionFininhed = true;

                    AudioSource source = GameObject.Find("MiniGame").GetComponent<EduMiniGame>().transform.Find("SoundPlayer").GetComponent<AudioSource>();


                    mRecordBtn.StopRecording();
                    if (mScore <= 50) {
                        source.PlayOneShot(mGoodJobAudio);
                        ShowStarEffect(1);
                    }
                    else if (mScore <= 80){
                        source.PlayOneShot(mGoodJobAudio);
                        ShowStarEffect(2);
                    }
                    else {
                        source.PlayOneShot(mExellenAudio);
                        ShowStarEffect(3);
                    }
                    yield return new WaitForSeconds(3.5f);
                    HideAllObject();
                    mFinishCallback();
                }
                else {
                    mRecordBtn.StopRecording();
                    ShowStarEffect(0);
                    mSessionFininhed = true;

                    // Only one retry is allowed. The first failure raises mNumOfRetry to 1 and
                    // restarts the session with the repeat prompt, and a second failure ends the
                    // exercise.
                    if (mNumOfRetry <1) {
                        mNumOfRetry++;
                        mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                        yield return new WaitForSeconds(1.5f);
                        mSpeechSesion = GameObject.Find("MiniGame").GetComponent<MonoBehaviour>().StartCoroutine(StartSpeechSesion());
                    }
                    else {

                        mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                        yield return new WaitForSeconds(3.5f);
                        HideAllObject();
                        mFinishCallback();
                    }
                }
            }
        }
        private void HideAllObject() {
            if (_pointStarObj != null) {
                GameObject.Destroy(_pointStarObj);
                _pointStarObj = null;
            }
            mRecordBtn.gameObject.SetActive(false);
            mIspeakPanel.gameObject.SetActive(false);
        }

        public int GetScore() {
            return mScore;
        }

        /// <summary>
        /// Stops listening and recording, then takes the handler's temporary score as the result.
        /// </summary>
        public void Timeout () {
            mIsTimeout = true;
            mIspeakHandler.StopListion();
            mRecordBtn.StopRecording();
            mScore = mIspeakHandler.GetTemScore();

            GameObject.Find("MiniGame").GetComponent<MonoBehaviour>().StartCoroutine(CalulateResult());
        }

        GameObject _pointStarObj;
        /// <summary>
        /// ea is set on the prefab itself before instantiating, so the clone is created with that
        /// value. Only the most recent instance is kept in _pointStarObj for later destruction.
        /// </summary>
        public void ShowStarEffect(int numOfStar) {
            ParticleStarPrefab.GetComponent<starFxController>().ea = numOfStar;
            _pointStarObj = GameObject.Instantiate(ParticleStarPrefab, mStartPlaceHolder.transform);
        }


    }


}
