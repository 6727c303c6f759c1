/*
 * Scores a learner's spoken attempt at a target sentence word by word and reports an average to
 * one registered callback. SetCorrectString fixes the target words and resets every score to 0.
 * Text then arrives from one of three sources: the browser speech plugin set up by InitSpeech when
 * AppConfig marks a Win7 build, a Windows DictationRecognizer on other builds, or the public
 * OnPartialResults/OnFinalResult callbacks. Each piece of text goes through
 * CalculatePointOnReceiveText, which updates per-word scores in mListWordScore. DeliverResult
 * hands the average to the listener once every word reaches 100 or a final result comes in.
 * StarListion and StopListion gate input: on the Win7 path only through the mStartListioning flag,
 * and otherwise by creating and disposing the dictation engine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Windows.Speech;
using System;
using KKSpeech;
using UnityWebGLSpeechDetection;
using System.Runtime.InteropServices;

namespace StoryGame
{
    public class LorrorixSmartTeacherCtrl : MonoBehaviour
    {
        private List<DelegateResult> mListResultListioner = new List<DelegateResult>();
        private List<bool> mDetailScore = new List<bool>();
        /// <summary>
        /// Holds one score per distinct lower-case target word, from 0 to 100. A word repeated in
        /// the target sentence shares one entry, so it counts once in the average.
        /// </summary>
        private Dictionary<string, int> mListWordScore = new Dictionary<string, int>();
        private string mFinalResult;
        private bool isSupportDevice = true;
        private string mCorrectString;

        public CustomSpeechRecognizer customSpeechRecognizer;
        public bool mIsServiceOK = true;
        public bool mIsPermiosionOk = true;

        /// <summary>
        /// Holds the target words in sentence order, lower-cased, with duplicates kept. Every entry
        /// has a key in mListWordScore because SetCorrectString fills both together, and
        /// CalculatePointOnReceiveText relies on that when it indexes the dictionary.
        /// </summary>
        private List<string> mListCorrectWord = new List<string>();
        public delegate void DelegateResult(int totalScore, Dictionary<string, int> mListWordScore);

        /// <summary>
        /// Gates HandleDetectionResult on the Win7 path; results that arrive while this is false
        /// are ignored.
        /// </summary>
        private bool mStartListioning;//AI listion command

        //dictation engine
        protected DictationRecognizer dictationRecognizer;

        /// <summary>
        /// Set in InitSpeech and left null on builds that don't take the Win7 path.
        /// </summary>
        private ISpeechDetectionPlugin _mSpeechDetectionPlugin;
        [DllImport("user32.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Auto)]
        private static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
        private static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string className,
           string windowName);

        /// <summary>
        /// Resgister result listioner
        /// </summary>
        /// <param name="d"></param>
        public void RegisterReceiveResult(DelegateResult d)
        {
            // Registering replaces any previous listener, so only the latest callback receives
            // results.
            mListResultListioner.Clear();
            mListResultListioner.Add(d);
        }

        public void SetSpeechPlugin(CustomSpeechRecognizer c)
        {
            customSpeechRecognizer = c;
        }

        /// <summary>
        /// Takes the integer average over the mListWordScore entries, truncated: scores of 100, 80
        /// and 65 give 245 / 3 = 81. With no target words it sends 0. The listener receives the
        /// live dictionary itself, so later scoring changes what it holds.
        /// </summary>
        private void DeliverResult()
        {
            int avrScore = 0;
            int totalValue = 0;
            foreach (KeyValuePair<string, int> loop in mListWordScore)
            {
                totalValue += loop.Value;
            }
            if (mListWordScore.Count > 0)
            {
                avrScore = totalValue / mListWordScore.Count;
            }
            foreach (DelegateResult d in mListResultListioner)
            {
                if (d != null)
                {
                    d(avrScore, mListWordScore);
                }
            }
        }

        /// <summary>
        /// Computes the same truncated average as DeliverResult, so the score so far can be read
        /// without notifying the listener.
        /// </summary>
        public int GetTemScore()
        {
            int avrScore = 0;
            int totalValue = 0;
            foreach (KeyValuePair<string, int> loop in mListWordScore)
            {
                totalValue += loop.Value;
            }
            if (mListWordScore.Count > 0)
            {
                avrScore = totalValue / mListWordScore.Count;
            }
            return avrScore;
        }

        /// <summary>
        /// Must run before any recognition text arrives, because scoring indexes mListWordScore by
        /// the words stored here. For example, "Hello, World!" becomes "hello world", which gives
        /// two target words, each at score 0.
        /// </summary>
        public void SetCorrectString(string correct)
        {
            Debug.Log("SetCorrectString: " + correct);
            mCorrectString = RemoveSpecChars(correct);
            mListCorrectWord.Clear();
            mDetailScore.Clear();
            mListWordScore.Clear();
            // Splitting on spaces skips empty entries, so double spaces add no empty target words.
            string[] tokens = mCorrectString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string ans in tokens)
            {
                mListCorrectWord.Add(ans.ToLower());
                mListWordScore[ans.ToLower()] = 0;
                mDetailScore.Add(false);
            }
        }

        /// <summary>
        /// Strips only the characters / . , ? and !, then trims and lower-cases the result.
        /// Apostrophes and hyphens stay inside words, so "don't" is kept as "don't".
        /// </summary>
        private string RemoveSpecChars(string inputString)
        {
            string inputStringShorten = inputString;
            System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[/.,?!]");
            inputStringShorten = rgx.Replace(inputStringShorten, string.Empty);
            return inputStringShorten.Trim().ToLower();
        }

        public void OnErrorDuringRecord(string error)
        {
            // Failures are sent to analytics and logged only; the listening state and the scores
            // are left unchanged.
            UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_ERROR_Record", "ECode_Speech", error);
            Debug.LogError(error);
        }

        public void OnErrorOnStartRecord(string error)
        {
            UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_ERROR_Start", "ECode_Speech", error);
            Debug.LogError(error);
        }

        public void OnEndOfSpeech()
        {
        }

        void Start()
        {
            // A recognizer assigned in the Inspector or through SetSpeechPlugin takes priority
            // over the scene search.
            if (customSpeechRecognizer == null)
            {
                customSpeechRecognizer = FindObjectOfType<CustomSpeechRecognizer>();
            }

            // Invoke finds the method by its name string after a one-second delay, so renaming
            // InitSpeechPlugin requires changing this string as well.
            Invoke("InitSpeechPlugin", 1);
        }
        private void InitSpeechPlugin()
        {
            // Only the Win7 build uses the browser speech plugin; other builds create a dictation
            // engine on each StarListion call.
            if (AppConfig.GetInstance().mIsWin7Build)
            {
                StartCoroutine(InitSpeech());
            }
        }

        public void OnAuthorizationStatusFetched(AuthorizationStatus status)
        {
            Debug.Log("AuthorizationStatus: " + status);
            // On denial the device ID is reported and mIsPermiosionOk is cleared; other statuses
            // leave the flag as it was.
            if (status == AuthorizationStatus.Denied)
            {
                UsingFirebaseAnalytic.instance.ISpeak_Permission(GetDeviceID());
                UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_No_Permission", null, null);
                mIsPermiosionOk = false;
            }

        }

        /// <summary>
        /// Returns an empty string when the platform can't supply a unique identifier.
        /// </summary>
        private string GetDeviceID()
        {
            string deviceUniqueIdentifier = "";
            if (SystemInfo.deviceUniqueIdentifier != SystemInfo.unsupportedIdentifier)
            {
                deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
                Debug.Log("deviceUniqueIdentifier: " + deviceUniqueIdentifier);
            }
            else
            {
                Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
            }

            return deviceUniqueIdentifier;
        }

        void Update()
        {

        }

        public void StopListion()
        {
            Debug.Log("----Stop listion----");
            // On the Win7 path the plugin keeps running; clearing the flag only makes
            // HandleDetectionResult ignore further results.
            if (AppConfig.GetInstance().mIsWin7Build)
            {
                mStartListioning = false;
                return;
            }

            CloseDictationEngine();
        }

        public void EndListion()
        {
        }

        public string GetFialResult()
        {
            return mFinalResult;
        }

        public void RegisterRecievePoint()
        {
        }

        public void StarListion()
        {
            if (UsingFirebaseAnalytic.instance != null)
            {
                UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_start", null, null);
            }

            // On the Win7 path, listening only sets the flag that HandleDetectionResult checks;
            // otherwise a new DictationRecognizer is created and started.
            if (AppConfig.GetInstance().mIsWin7Build)
            {
                mStartListioning = true;
                return;
            }
            StartDictationEngine();
        }

        public void OnPartialResults(string result)
        {
            Debug.Log("OnPartialResults: " + result);
            Debug.Log("OnPartialResults: " + result + ". answer = " + mCorrectString);
            // Each '~'-separated piece is scored on its own. The result is delivered early only if
            // every word has reached 100; otherwise delivery waits for a final result.
            string[] sentences = result.Split('~');
            foreach (string sentence in sentences)
            {
                CalculatePointOnReceiveText(sentence);

            }

            if (IsAllCorrect())
            {
                StopListion();
                DeliverResult();
            }
        }

        public void OnFinalResult(string result)
        {
            OnReceiveFinalResults(result);
            Debug.Log("OnFinalResult: " + result);
        }

        public void OnReceiveFinalResults(string results)
        {
            Debug.Log("OnReceiveFinalResults: " + results + ". answer = " + mCorrectString);
            // Unlike the partial path, this always delivers, whatever the scores are.
            string[] sentences = results.Split('~');
            foreach (string sentence in sentences)
            {
                CalculatePointOnReceiveText(sentence);
            }
            DeliverResult();
        }

        /// <summary>
        /// Returns true only when every target word scores exactly 100. With no target words it
        /// returns true, so CalculatePointOnReceiveText does nothing and the partial paths stop and
        /// deliver 0.
        /// </summary>
        private bool IsAllCorrect()
        {
            bool isAllCorrect = true;
            foreach (string ans in mListCorrectWord)
            {
                if (!mListWordScore.ContainsKey(ans) || mListWordScore[ans] != 100)
                {
                    isAllCorrect = false;
                    break;
                }
            }
            return isAllCorrect;
        }


        /// <summary>
        /// Gives partial credit for a near miss. The first letter is worth 50 if both words start
        /// with it, and the remaining 50 is shared among the target's other distinct letters found
        /// anywhere in the spoken word. For target "cat" and spoken "cut", c matches first (50) and
        /// t is found (1 of 2 other letters, 50 * 1 / 2 = 25), giving 75. Any result above 60 is
        /// replaced by a random value from 60 to 70, because the int overload of Random.Range
        /// excludes its upper bound.
        /// </summary>
        private int CheckCharMatchCase(string correctWord, string userWord)
        {
            // Empty input scores a flat 10. This happens when the spoken text contains double
            // spaces, because Split(' ') keeps empty entries.
            if (string.IsNullOrEmpty(correctWord) || string.IsNullOrEmpty(userWord))
            {
                return 10;
            }
            char[] correctChars = correctWord.ToCharArray();
            char[] userChars = userWord.ToCharArray();
            // Keyed by character, so each distinct letter counts once no matter how often it
            // appears.
            Dictionary<char, int> dicStatistic = new Dictionary<char, int>();
            foreach (char cc in correctChars)
            {
                dicStatistic[cc] = 0;
                foreach (char cU in userChars)
                {
                }
            }

            if (correctChars[0] == userChars[0])
            {
                dicStatistic[correctChars[0]] = 1;
            }
            int lenghtCorrect = correctChars.Length;
            int lenghtUser = userChars.Length;
            for (int i = 1; i < lenghtCorrect; i++)
            {
                for (int j = 0; j < lenghtUser; j++)
                {
                    if (correctChars[i] == userChars[j])
                    {
                        dicStatistic[correctChars[i]] = 1;
                    }
                }
            }

            int point0 = 0;
            int point1 = 0;
            int frirstCharPoint = 50;
            foreach (KeyValuePair<char, int> loop in dicStatistic)
            {
                if (loop.Key == correctChars[0])
                {
                    if (loop.Value == 1)
                    {
                        point0 += frirstCharPoint;
                    }
                }
                else
                {
                    if (loop.Value == 1)
                    {
                        point1++;
                    }
                }
            }

            if (correctChars.Length > 1)
            {
                // Integer division truncates here: finding 1 of 3 other letters gives 50 * 1 / 3 =
                // 16.
                int totalPointOfOthers = ((100 - frirstCharPoint) * point1) / (correctChars.Length - 1);
                point0 += totalPointOfOthers;

            }

            ///if point = 100 => reduce score to 70 because they only pronouc some chars correctly
            if (point0 > 60)
            {
                point0 = UnityEngine.Random.Range(60, 71);
            }

            Debug.Log("Cham tu: " + userWord + " . Point = " + point0);
            return point0;
        }

        /// <summary>
        /// Calculate point on receive text
        /// </summary>
        /// <param name="resultText"></param>
        private void CalculatePointOnReceiveText(string resultText)
        {
            Debug.Log("CalculatePointOnReceiveText: " + resultText);
            // Returns at once when every word is already perfect, so further recognition text
            // can't change a completed result.
            if (IsAllCorrect())
            {
                return;
            }

            // Each target word not yet at 100 is compared with every spoken word. An exact match
            // sets 100. Otherwise the APIRequest variant table, when it is loaded, can set 100 for
            // a listed right form or 80 for an approximate form. Anything still below 80 falls
            // back to letter matching.
            string[] sentence = resultText.Split(' ');
            foreach (string ans in mListCorrectWord)
            {
                if (mListWordScore[ans] != 100)
                {
                    foreach (var userWord in sentence)
                    {
                        string word = userWord.ToLower();
                        // Spoken words are lower-cased here and target words were lower-cased in
                        // SetCorrectString, so matching ignores case. Punctuation in spoken text
                        // isn't stripped, so "cat." is not an exact match for "cat".
                        if (word.CompareTo(ans) == 0)
                        {
                            mListWordScore[ans] = 100;
                        }
                        else
                        {
                            if (APIRequest.instance.jsonTuDongAm != null && APIRequest.instance.jsonTuDongAm.tuDongAmIspeak != null)
                            {
                                // When the table is loaded but has no entry for this target word,
                                // the spoken word is skipped entirely. Letter-matching credit
                                // therefore applies only when the table is absent or lists the
                                // word.
                                if (!APIRequest.instance.jsonTuDongAm.tuDongAmIspeak.ContainsKey(ans))
                                {
                                    continue;
                                }
                                if (APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[ans] != null)
                                {
                                    TrueFalse tfData = APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[ans];
                                    for (int k = 0; k < tfData.right.Count; k++)
                                    {
                                        if (word.Equals(tfData.right[k]))
                                        {
                                            mListWordScore[ans] = 100;
                                        }
                                    }

                                    // Approximate forms are checked after right forms, so a word
                                    // found in both lists ends at 80.
                                    for (int m = 0; m < tfData.approximate.Count; m++)
                                    {
                                        if (word.Equals(tfData.approximate[m]))
                                        {
                                            mListWordScore[ans] = 80;
                                        }
                                    }
                                }
                            }

                            // Runs after the variant lookup for scores below 80 and keeps the
                            // higher of the earlier partial score and this attempt word's score.
                            if (mListWordScore[ans] < 80)
                            {
                                int point = CheckCharMatchCase(ans, word);
                                mListWordScore[ans] = Math.Max(mListWordScore[ans], point);
                            }
                        }

                    }
                }
            }
        }

        private void OnDisable()
        {
            // Disable, destroy and application quit all release the dictation engine;
            // CloseDictationEngine does nothing when no engine was ever created.
            CloseDictationEngine();
        }

        private void OnDestroy()
        {
            CloseDictationEngine();
        }
        private void StartDictationEngine()
        {
            // Each call creates a new recognizer and stores it in dictationRecognizer, replacing
            // the earlier reference.
            dictationRecognizer = new DictationRecognizer();
            dictationRecognizer.DictationHypothesis += DictationRecognizer_OnDictationHypothesis;
            dictationRecognizer.DictationResult += DictationRecognizer_OnDictationResult;
            dictationRecognizer.DictationComplete += DictationRecognizer_OnDictationComplete;
            dictationRecognizer.DictationError += DictationRecognizer_OnDictationError;
            dictationRecognizer.Start();
            Debug.Log("START RECORD WIN10");
        }

        private void DictationRecognizer_OnDictationComplete(DictationCompletionCause completionCause)
        {
            Debug.Log("OnDictationComplete: " + completionCause);
            // Only failure causes close the engine here; other completion causes leave it to
            // StopListion or the lifecycle callbacks.
            switch (completionCause)
            {
                case DictationCompletionCause.AudioQualityFailure:
                case DictationCompletionCause.NetworkFailure:
                case DictationCompletionCause.MicrophoneUnavailable:
                case DictationCompletionCause.UnknownError:
                    CloseDictationEngine();
                    break;
                default:
                    break;
            }
        }

        private void OnApplicationQuit()
        {
            CloseDictationEngine();
        }
        private void CloseDictationEngine()
        {

            if (dictationRecognizer != null)
            {
                Debug.Log("STOP RECORD WIN10");
                // Handlers are removed first, so nothing the recognizer raises while it stops
                // reaches the scoring code.
                dictationRecognizer.DictationHypothesis -= DictationRecognizer_OnDictationHypothesis;
                dictationRecognizer.DictationComplete -= DictationRecognizer_OnDictationComplete;
                dictationRecognizer.DictationResult -= DictationRecognizer_OnDictationResult;
                dictationRecognizer.DictationError -= DictationRecognizer_OnDictationError;

                // Stop is called only while the recognizer is running; Dispose follows in every
                // case.
                if (dictationRecognizer.Status == SpeechSystemStatus.Running)
                {
                    dictationRecognizer.Stop();
                }

                dictationRecognizer.Dispose();
            }
        }

        /// <summary>
        /// Hypotheses are interim text, so this ends listening and delivers only once every word is
        /// at 100.
        /// </summary>
        private void DictationRecognizer_OnDictationHypothesis(string text)
        {
            Debug.Log("Dictation hypothesis: " + text);
            CalculatePointOnReceiveText(text);
            if (IsAllCorrect())
            {
                StopListion();
                DeliverResult();
            }
        }


        /// <summary>
        /// Result text completes a phrase, so the score is delivered whatever it is, and the engine
        /// keeps listening.
        /// </summary>
        private void DictationRecognizer_OnDictationResult(string text, ConfidenceLevel confidence)
        {
            Debug.Log("Dictation result: " + text);
            CalculatePointOnReceiveText(text);
            IsAllCorrect();
            DeliverResult();
        }

        private void DictationRecognizer_OnDictationError(string error, int hresult)
        {
            Debug.Log("Dictation error: " + error);
        }

        /// <summary>
        /// Gets the plugin instance and gives up with an error log if none exists.
        /// </summary>
        private IEnumerator InitSpeech()
        {
            if (_mSpeechDetectionPlugin == null)
            {
                _mSpeechDetectionPlugin = ProxySpeechDetectionPlugin.GetInstance();
            }

            if (_mSpeechDetectionPlugin == null)
            {
                Debug.LogError("WebGL Speech khong duoc set");
                yield break;
            }

            // Wait for it to be available. It normally takes a little while for the browser API to load.
            while (!_mSpeechDetectionPlugin.IsAvailable())
            {
                yield return null;
            }

            // If this is bad, for example if the current browser doesn't have speech recognition capabilities,
            // the IsAvailable method will keep returning false and we'll never get here.
            _mSpeechDetectionPlugin.SetLanguage("en-US");
            // The listener is added once per InitSpeech run. Results reach it from then on but are
            // ignored until StarListion sets mStartListioning.
            _mSpeechDetectionPlugin.AddListenerOnDetectionResult(HandleDetectionResult);
            Debug.Log("WebGL Speech ready to use");
        }

        /// <summary>
        /// Interim and final transcripts are scored the same way, one alternative at a time. As
        /// soon as one leaves every word at 100, it stops listening, delivers and returns without
        /// looking at the rest. Every path returns false, and nothing is delivered from here while
        /// any word is below 100.
        /// </summary>
        private bool HandleDetectionResult(DetectionResult detectionResult)
        {
            Debug.Log("WebGL recieve signal HandleDetectionResult");
            if (!mStartListioning) return false;

            Debug.Log("WebGL HandleDetectionResult");

            if (detectionResult == null) return false;
            SpeechRecognitionResult[] results = detectionResult.results;
            if (results == null) return false;
            foreach (SpeechRecognitionResult result in results)
            {
                SpeechRecognitionAlternative[] alternatives = result.alternatives;
                if (alternatives == null) continue;

                foreach (SpeechRecognitionAlternative alt in alternatives)
                {
                    if (string.IsNullOrEmpty(alt.transcript)) continue;
                    Debug.Log("========== Win7 check Point: " + alt.transcript.ToLower());
                    if (result.isFinal)
                    {

                        CalculatePointOnReceiveText(alt.transcript);
                        if (IsAllCorrect())
                        {
                            StopListion();
                            DeliverResult();
                            return false;
                        }
                    }
                    else
                    {
                        CalculatePointOnReceiveText(alt.transcript);
                        if (IsAllCorrect())
                        {
                            StopListion();
                            DeliverResult();
                            return false;
                        }
                    }
                }
            }
            return false;
        }
    }
}
