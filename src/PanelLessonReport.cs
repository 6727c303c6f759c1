/*
 * Builds a lesson result screen from APIRequest data when the panel starts: avatar, days since
 * sign-up, a star praise line, word and sentence totals, level progress and per-skill breakdowns.
 * Each skill section groups attempts by sentence, averages repeated tries, adds one row per
 * sentence and turns the section average into one to five stars, also adding it to a HomeManager
 * running total. Once the content is filled, CheckLockReport uses region, saved preferences,
 * remote config and VIP status to choose between showing objRemoteTrue or the share button
 * btnKhoeNgay. Other handlers open the share page, start registration, scroll with the mouse wheel
 * and hide the button while dragging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using TMPro;
using static UnityEngine.GraphicsBuffer;
using Lean.Localization;

public class PanelLessonReport : MonoBehaviour
{
    public GameObject objRemoteTrue;
    public GameObject Listen;
    public GameObject Speaking;
    public GameObject Writing;
    public GameObject Reading;
    public GameObject ListenParent;
    public GameObject WriteParent;
    public GameObject ReadParent;
    /// <summary>
    /// Three stars for the overall lesson; Start sets indexes 0 to 2 from numberStarPartReport.
    /// </summary>
    public GameObject[] listStar;
    public Text textTitleLesson;
    public Text textKhen;
    public Text textNumberTuVung;
    public Text textNumberMauCau;
    public Text textNumberSoSanh;
    public Text textDaHoc;
    public Text textLevel;
    public Text textNgayHoc;
    /// <summary>
    /// Row prefab for listening, reading and writing; child 0 must hold a Text for the sentence and
    /// child 1 a Text for the score.
    /// </summary>
    public GameObject LineListenReport;
    /// <summary>
    /// Row prefab for speaking; besides the two Text children it needs a ButtonPhatAmChuan on child
    /// 3, which receives the sample audio URL.
    /// </summary>
    public GameObject LineSpeakReport;
    /// <summary>
    /// Child 0 must carry a ProceduralImage whose fillAmount shows words learned against the
    /// level's vocabulary count.
    /// </summary>
    public GameObject sliderHoc;
    /// <summary>
    /// Each of the four skill star arrays needs at least five entries, because the highest band
    /// activates index 4.
    /// </summary>
    public GameObject[] listStarListen;
    public GameObject[] listStarSpeak;
    public GameObject[] listStarWrite;
    public GameObject[] listStarRead;
    public GameObject imgAvarta;
    /// <summary>
    /// Update moves this by a fixed 0.02 of its normalized vertical position on each frame that has
    /// mouse-wheel input.
    /// </summary>
    public ScrollRect scrRect;
    /// <summary>
    /// Share button; CheckLockReport, Drag and Drop toggle it, and Start turns on one of its first
    /// two children by VIP status.
    /// </summary>
    public GameObject btnKhoeNgay;
    public GameObject BottomBanGiaoVu;
    public GameObject textListenVn;
    public GameObject textSpeakingVn;
    public GameObject textWritingVn;
    public GameObject textReadingVn;
    float previousCanvasScale = 0;
    void Start()
    {
        UsingFirebaseAnalytic.instance.TrackingUnVipOpenReport();

        // The avatar loads in a coroutine, so it appears after the download finishes while the
        // rest of Start continues at once.
        StartCoroutine(LoadImage(APIRequest.instance.userInfo.users[0].avatar, imgAvarta));
        DateTime earlierDate = Convert.ToDateTime(APIRequest.instance.userInfo.users[0].created_at);
        //Day number
        TimeSpan result = (Convert.ToDateTime(System.DateTime.Now) - earlierDate);
        // Days counts whole days only; an account created 3 days and 5 hours ago gives 3, shown as
        // 4 because the sign-up day counts as day 1.
        int days = result.Days;
        textNgayHoc.text = LeanLocalization.GetTranslationText("lessonReport/numberOfDays") + " " + (days+1).ToString();

        // Non-Vietnam builds hide BottomBanGiaoVu and the four skill labels ending in Vn; Vietnam
        // builds leave them in their current state.
        if(!Define.isVietNamVersion())
        {
            BottomBanGiaoVu.SetActive(false);
            textListenVn.SetActive(false);
            textSpeakingVn.SetActive(false);
            textWritingVn.SetActive(false);
            textReadingVn.SetActive(false);
        }

        {
            // VIP users get child 0 of btnKhoeNgay and others child 1; the other child is not
            // switched off here.
            if (Define.isUserVip())
                btnKhoeNgay.transform.GetChild(0).gameObject.SetActive(true);
            else
                btnKhoeNgay.transform.GetChild(1).gameObject.SetActive(true);
        }

        textTitleLesson.text = HomeManager.instance.NameLesson.text;
        // Everything down to the end of the skill sections depends on lessonReport.data; when it
        // is null only the title, avatar, day count and button children are set before
        // CheckLockReport runs.
        if (APIRequest.instance.lessonReport.data != null)
        {
            int rank = APIRequest.instance.lessonReport.data.rank;
            // A rank of 0 becomes 28 only in the praise text; the percentage field below reads the
            // raw rank, so it shows 0%.
            if (rank == 0) rank = 28;

            // A value of 1 lights one star and 2 lights two; any other value, including 0, lights
            // all three, and each case builds the praise text from its own localization key.
            if (DataManager.Instance.jalnenixKeyInt.numberStarPartReport == 1)
            {
                listStar[0].SetActive(true);
                listStar[1].SetActive(false);
                listStar[2].SetActive(false);

                textKhen.text = LeanLocalization.GetTranslationText("lessonReport/3_star") + " " + rank.ToString() +LeanLocalization.GetTranslationText("lessonReport/end_star");
            }
            else if (DataManager.Instance.jalnenixKeyInt.numberStarPartReport == 2)
            {
                listStar[0].SetActive(true);
                listStar[1].SetActive(true);
                listStar[2].SetActive(false);
                textKhen.text = LeanLocalization.GetTranslationText("lessonReport/2_star") + " " + rank.ToString() + LeanLocalization.GetTranslationText("lessonReport/end_star");
            }
            else
            {
                listStar[0].SetActive(true);
                listStar[1].SetActive(true);
                listStar[2].SetActive(true);
                textKhen.text = LeanLocalization.GetTranslationText("lessonReport/1_star") + " " + rank.ToString() + LeanLocalization.GetTranslationText("lessonReport/end_star");
            }

            textNumberTuVung.text = APIRequest.instance.lessonReport.data.totalWord.ToString();
            textNumberMauCau.text = APIRequest.instance.lessonReport.data.totalSentence.ToString();
            textNumberSoSanh.text = APIRequest.instance.lessonReport.data.rank.ToString() + "%";

            // TextLevel is saved as a 1-based string defaulting to "1"; subtracting one gives the
            // index into dataHome.data, so "3" reads entry 2. A non-numeric value makes int.Parse
            // throw.
            int level = (int.Parse(PlayerPrefs.GetString("TextLevel", "1")) - 1);


            // With the flag set, this lesson's words and sentences and one finished lesson are
            // added to the HomeManager totals before they are shown, so the progress line already
            // counts this lesson; every run of Start with the flag set adds them again.
            if(DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew)
            {
                HomeManager.instance.totalWordLearned += APIRequest.instance.lessonReport.data.totalWord;
                HomeManager.instance.totalSentenceLearned += APIRequest.instance.lessonReport.data.totalSentence;
                HomeManager.instance.lessonFinished = HomeManager.instance.lessonFinished + 1;
            }
            

            textDaHoc.text = LeanLocalization.GetTranslationText("lessonReport/haveLearned") + " " + HomeManager.instance.totalWordLearned.ToString() + "/" + APIRequest.instance.dataHome.data[level].vocabulary + " " + LeanLocalization.GetTranslationText("lessonReport/haveLearned_end");
            // vocabulary is a string and is parsed for the division; 150 words learned against
            // "600" gives a fill of 0.25.
            float fillLevel = HomeManager.instance.totalWordLearned / float.Parse(APIRequest.instance.dataHome.data[level].vocabulary);
            Debug.Log(fillLevel);
            sliderHoc.transform.GetChild(0).GetComponent<ProceduralImage>().fillAmount = fillLevel;
            textLevel.text = "Level " + HomeManager.instance.TextLevel.text;

            // Chi tiết bài học nghe: 4 kn:nghe, nói, đọc, viết
            #region LISTEN
            if (APIRequest.instance.lessonReport.data.listens.Count > 0)
            {
                // This section runs only when at least one listening attempt exists, which also
                // keeps OnlyOne non-empty for the division that follows.
                Listen.SetActive(true);
                float point = 0;
                // Keys are the sentence content; each value collects every point scored on that
                // sentence, so repeated attempts at one sentence share a single list.
                Dictionary<string, List<float>> dicListen = new Dictionary<string, List<float>>();

                for (int i = 0; i < APIRequest.instance.lessonReport.data.listens.Count; i++)
                {
                    List<float> xx = new List<float>();

                    if (dicListen.ContainsKey(APIRequest.instance.lessonReport.data.listens[i].content))
                    {
                        xx = dicListen[APIRequest.instance.lessonReport.data.listens[i].content];

                        xx.Add(APIRequest.instance.lessonReport.data.listens[i].point);

                        dicListen[APIRequest.instance.lessonReport.data.listens[i].content] = xx;
                    }
                    else
                    {
                        xx = new List<float>();
                        xx.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        dicListen.Add(APIRequest.instance.lessonReport.data.listens[i].content, xx);
                    }
                }


                Dictionary<string, float> OnlyOne = new Dictionary<string, float>();

                foreach (KeyValuePair<string, List<float>> kvp in dicListen)
                {
                    float total = 0;
                    int aVgCau = 0;
                    for (int j = 0; j < kvp.Value.Count; j++)
                    {
                        total = total + kvp.Value[j];
                    }

                    // The cast truncates the mean: tries of 70 and 85 give 155 / 2 = 77.5, stored
                    // as 77.
                    aVgCau = (int)(total / kvp.Value.Count);

                    OnlyOne.Add(kvp.Key, aVgCau);
                }


                // Each distinct sentence becomes one row under ListenParent, and point sums the
                // truncated per-sentence averages.
                foreach (KeyValuePair<string, float> kvp in OnlyOne)
                {
                    GameObject newSlot = Instantiate(LineListenReport, ListenParent.transform);
                    Debug.Log("AA" + point);
                    point = point + kvp.Value;
                    newSlot.transform.GetChild(0).GetComponent<Text>().text = kvp.Key;
                    newSlot.transform.GetChild(1).GetComponent<Text>().text = kvp.Value.ToString();
                }


                // Forces the layout to recompute now, so the parent's size includes the new rows
                // in this frame instead of at the next layout pass.
                LayoutRebuilder.ForceRebuildLayoutImmediate(ListenParent.GetComponent<RectTransform>());


                // pw is the plain mean of the per-sentence averages and is not truncated; averages
                // of 77 and 50 give 63.5.
                float pw = point / OnlyOne.Count;
                // The HomeManager total grows by pw each time this panel starts with listening
                // data.
                HomeManager.instance.pointListen = HomeManager.instance.pointListen + pw;

                Debug.Log("Point listen :" + pw);

                // Bands are 20 points wide: below 20 lights one star, 20 to under 40 two, up to
                // five at 80 or more; 63.5 falls in the 60 to 80 band and lights four. Stars are
                // only switched on here, so the rest keep their current state.
                if (pw < 20)
                {
                    listStarListen[0].SetActive(true);
                }
                else if (pw >= 20 && pw < 40)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                }
                else if (pw >= 40 && pw < 60)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                }
                else if (pw >= 60 && pw < 80)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                    listStarListen[3].SetActive(true);
                }
                else
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                    listStarListen[3].SetActive(true);
                    listStarListen[4].SetActive(true);
                }
            }
            #endregion

            #region SPEAK
            if (APIRequest.instance.lessonReport.data.speaks.Count > 0)
            {
                Speaking.SetActive(true);

                float point = 0;
                Dictionary<string, List<float>> dicListen = new Dictionary<string, List<float>>();
                // Gets the system audio URL of the first attempt at each sentence, added only when
                // a new key is created, so it holds one entry per distinct sentence.
                List<string> listSpeackMp3 = new List<string>();

                for (int i = 0; i < APIRequest.instance.lessonReport.data.speaks.Count; i++)
                {

                    List<float> xx = new List<float>();

                    if (dicListen.ContainsKey(APIRequest.instance.lessonReport.data.speaks[i].content))
                    {
                        xx = dicListen[APIRequest.instance.lessonReport.data.speaks[i].content];

                        xx.Add(APIRequest.instance.lessonReport.data.speaks[i].point);

                        dicListen[APIRequest.instance.lessonReport.data.speaks[i].content] = xx;
                    }
                    else
                    {
                        xx = new List<float>();
                        xx.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        dicListen.Add(APIRequest.instance.lessonReport.data.speaks[i].content, xx);
                        listSpeackMp3.Add(APIRequest.instance.lessonReport.data.speaks[i].mp3OfSystem);
                    }
                }


                Dictionary<string, float> OnlyOne = new Dictionary<string, float>();

                foreach (KeyValuePair<string, List<float>> kvp in dicListen)
                {
                    float total = 0;
                    int aVgCau = 0;
                    for (int j = 0; j < kvp.Value.Count; j++)
                    {
                        total = total + kvp.Value[j];
                    }

                    aVgCau = (int)(total / kvp.Value.Count);

                    OnlyOne.Add(kvp.Key, aVgCau);
                }

                // a walks listSpeackMp3 in step with OnlyOne; the a-th row gets the a-th URL,
                // which pairs correctly only while OnlyOne yields sentences in the order they were
                // first met.
                int a = 0;
                foreach (KeyValuePair<string, float> kvp in OnlyOne)
                {
                    // Speaking rows go directly under the Speaking object, which is also the
                    // object whose layout is rebuilt below.
                    GameObject newSlot = Instantiate(LineSpeakReport, Speaking.transform);
                    Debug.Log("AA" + point);
                    point = point + kvp.Value;
                    newSlot.transform.GetChild(0).GetComponent<Text>().text = kvp.Key;
                    newSlot.transform.GetChild(1).GetComponent<Text>().text = kvp.Value.ToString();

                    // Sentences averaging above 60 get green text; exactly 60 keeps the prefab
                    // color.
                    if (kvp.Value > 60)
                        newSlot.transform.GetChild(0).GetComponent<Text>().color = new Color32(63, 212, 63, 255);

                    newSlot.transform.GetChild(3).GetComponent<ButtonPhatAmChuan>().urlAudio = listSpeackMp3[a];
                    a++;
                }

                LayoutRebuilder.ForceRebuildLayoutImmediate(Speaking.GetComponent<RectTransform>());



                float pw = point / OnlyOne.Count;
                // As with listening, pointSpeak accumulates pw on every start, and the star bands
                // below are the same.
                HomeManager.instance.pointSpeak = HomeManager.instance.pointSpeak + pw;

                Debug.Log("Point Speak :" + pw);

                if (pw < 20)
                {
                    listStarSpeak[0].SetActive(true);
                }
                else if (pw >= 20 && pw < 40)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                }
                else if (pw >= 40 && pw < 60)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                }
                else if (pw >= 60 && pw < 80)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                    listStarSpeak[3].SetActive(true);
                }
                else
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                    listStarSpeak[3].SetActive(true);
                    listStarSpeak[4].SetActive(true);
                }

            }

            #endregion

            #region READ
            if (APIRequest.instance.lessonReport.data.reads.Count > 0)
            {
                // Reading reuses the LineListenReport prefab, with rows under ReadParent and the
                // same grouping, truncation and star bands as listening.
                Reading.SetActive(true);
                float point = 0;
                Dictionary<string, List<float>> dicListen = new Dictionary<string, List<float>>();

                for (int i = 0; i < APIRequest.instance.lessonReport.data.reads.Count; i++)
                {
                    List<float> xx = new List<float>();

                    if (dicListen.ContainsKey(APIRequest.instance.lessonReport.data.reads[i].content))
                    {
                        xx = dicListen[APIRequest.instance.lessonReport.data.reads[i].content];

                        xx.Add(APIRequest.instance.lessonReport.data.reads[i].point);

                        dicListen[APIRequest.instance.lessonReport.data.reads[i].content] = xx;
                    }
                    else
                    {
                        xx = new List<float>();
                        xx.Add(APIRequest.instance.lessonReport.data.reads[i].point);
                        dicListen.Add(APIRequest.instance.lessonReport.data.reads[i].content, xx);
                    }
                }


                Dictionary<string, float> OnlyOne = new Dictionary<string, float>();

                foreach (KeyValuePair<string, List<float>> kvp in dicListen)
                {
                    float total = 0;
                    int aVgCau = 0;
                    for (int j = 0; j < kvp.Value.Count; j++)
                    {
                        total = total + kvp.Value[j];
                    }

                    aVgCau = (int)(total / kvp.Value.Count);

                    OnlyOne.Add(kvp.Key, aVgCau);
                }


                foreach (KeyValuePair<string, float> kvp in OnlyOne)
                {
                    GameObject newSlot = Instantiate(LineListenReport, ReadParent.transform);
                    Debug.Log("AA" + point);
                    point = point + kvp.Value;
                    newSlot.transform.GetChild(0).GetComponent<Text>().text = kvp.Key;
                    newSlot.transform.GetChild(1).GetComponent<Text>().text = kvp.Value.ToString();
                }


                LayoutRebuilder.ForceRebuildLayoutImmediate(ReadParent.GetComponent<RectTransform>());


                float pw = point / OnlyOne.Count;
                // pointReads grows by this section's mean each time the panel starts with reading
                // data.
                HomeManager.instance.pointReads = HomeManager.instance.pointReads + pw;

                Debug.Log("Point Read :" + pw);
                if (pw < 20)
                {
                    listStarRead[0].SetActive(true);
                }
                else if (pw >= 20 && pw < 40)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                }
                else if (pw >= 40 && pw < 60)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                }
                else if (pw >= 60 && pw < 80)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                    listStarRead[3].SetActive(true);
                }
                else
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                    listStarRead[3].SetActive(true);
                    listStarRead[4].SetActive(true);
                }
                
            }
            #endregion

            #region WRITING
            if (APIRequest.instance.lessonReport.data.writes.Count > 0)
            {
                // Writing also reuses LineListenReport, with rows under WriteParent and the same
                // averaging and star bands; its mean is added to pointWrite.
                Writing.SetActive(true);
                float point = 0;
                Dictionary<string, List<float>> dicListen = new Dictionary<string, List<float>>();

                for (int i = 0; i < APIRequest.instance.lessonReport.data.writes.Count; i++)
                {
                    List<float> xx = new List<float>();

                    if (dicListen.ContainsKey(APIRequest.instance.lessonReport.data.writes[i].content))
                    {
                        xx = dicListen[APIRequest.instance.lessonReport.data.writes[i].content];

                        xx.Add(APIRequest.instance.lessonReport.data.writes[i].point);

                        dicListen[APIRequest.instance.lessonReport.data.writes[i].content] = xx;
                    }
                    else
                    {
                        xx = new List<float>();
                        xx.Add(APIRequest.instance.lessonReport.data.writes[i].point);
                        dicListen.Add(APIRequest.instance.lessonReport.data.writes[i].content, xx);
                    }
                }


                Dictionary<string, float> OnlyOne = new Dictionary<string, float>();

                foreach (KeyValuePair<string, List<float>> kvp in dicListen)
                {
                    float total = 0;
                    int aVgCau = 0;
                    for (int j = 0; j < kvp.Value.Count; j++)
                    {
                        total = total + kvp.Value[j];
                    }

                    aVgCau = (int)(total / kvp.Value.Count);

                    OnlyOne.Add(kvp.Key, aVgCau);
                }


                foreach (KeyValuePair<string, float> kvp in OnlyOne)
                {
                    GameObject newSlot = Instantiate(LineListenReport, WriteParent.transform);
                    Debug.Log("AA" + point);
                    point = point + kvp.Value;
                    newSlot.transform.GetChild(0).GetComponent<Text>().text = kvp.Key;
                    newSlot.transform.GetChild(1).GetComponent<Text>().text = kvp.Value.ToString();
                }


                LayoutRebuilder.ForceRebuildLayoutImmediate(WriteParent.GetComponent<RectTransform>());


                float pw = point / OnlyOne.Count;
                HomeManager.instance.pointWrite = HomeManager.instance.pointWrite + pw;

                Debug.Log("Point Wirite :" + pw);

                if (pw < 20)
                {
                    listStarWrite[0].SetActive(true);
                }
                else if (pw >= 20 && pw < 40)
                {
                    listStarWrite[0].SetActive(true);
                    listStarWrite[1].SetActive(true);
                }
                else if (pw >= 40 && pw < 60)
                {
                    listStarWrite[0].SetActive(true);
                    listStarWrite[1].SetActive(true);
                    listStarWrite[2].SetActive(true);
                }
                else if (pw >= 60 && pw < 80)
                {
                    listStarWrite[0].SetActive(true);
                    listStarWrite[1].SetActive(true);
                    listStarWrite[2].SetActive(true);
                    listStarWrite[3].SetActive(true);
                }
                else
                {
                    listStarWrite[0].SetActive(true);
                    listStarWrite[1].SetActive(true);
                    listStarWrite[2].SetActive(true);
                    listStarWrite[3].SetActive(true);
                    listStarWrite[4].SetActive(true);
                }
            }
            #endregion
        }

        // Runs whether or not lessonReport.data was present, after all content is built.
        CheckLockReport();
    }

    /// <summary>
    /// Chooses between showing objRemoteTrue and btnKhoeNgay; later steps can override earlier
    /// ones, so the final state is whatever the last matching step sets.
    /// </summary>
    public void CheckLockReport()
    {
        Debug.Log("Check Lock Report");
        // Indonesian builds never lock: they play the result sound, hide both objects and skip
        // every remaining check.
        if (Define.isIndoVersion())
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.XEM_KQHT);
            objRemoteTrue.SetActive(false);
            btnKhoeNgay.SetActive(false);
            return;
        }
        else
        {
            // SHOW_LOCK_REPORT_L1 records whether the first-lesson lock has already been shown; it
            // defaults to NO.
            string currentValue = PlayerPrefs.GetString(DataInfo.SHOW_LOCK_REPORT_L1, DataInfo.NO);

            // All four conditions must hold; the preference is then set to YES, so this branch
            // locks only once per saved state.
            if (DataManager.Instance.isRemoteLockReport()
                && currentValue.Equals(DataInfo.NO)
                && DataManager.Instance.jalnenixConfigL1.isLessionFirst
                && !Define.isUserVip())
            {
                objRemoteTrue.SetActive(true);
                btnKhoeNgay.SetActive(false);
                PlayerPrefs.SetString(DataInfo.SHOW_LOCK_REPORT_L1, DataInfo.YES);
            }
            else
            {
                SoundManager.instance.PlayFxSound(SoundManager.instance.XEM_KQHT);
                objRemoteTrue.SetActive(false);
                btnKhoeNgay.SetActive(true);
            }
        }

        // Once the registration form has succeeded, the outcome of the branch above is final.
        if(PlayerPrefs.GetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.NO).Equals(DataInfo.YES))
        {
            return;
        }

        // Otherwise two more checks can still lock the report, even after the unlocked branch
        // played the sound and showed the button.
        if (!DataManager.Instance.isRemoteLockReportVer2())
        {
            objRemoteTrue.SetActive(true);
            btnKhoeNgay.SetActive(false);
        }

        if(DataManager.Instance.jalnenixConfigL1.isLession123FreeTrial)
        {
            objRemoteTrue.SetActive(true);
            btnKhoeNgay.SetActive(false);
        }
    }

    public void OnBackLessonReport()
    {
        HomeManager.instance.OnClickBackLessonReport(this.gameObject);
    }

    public void OnClickKetNoiGiaoVien()
    {
        HomeManager.instance.KetNoiGiaoVien();
    }
    public void OnClickKhoeNgay()
    {
        // The profile id comes from saved preferences and becomes "-1" when none is stored.
        string id = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();

        string lessionId = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
        // The analytics tag joins level, unit and lesson; level 2, unit 5 and lesson 31 give
        // "L2U5B31".
        UsingFirebaseAnalytic.instance.LessonReportShare("L" + DataManager.Instance.getLevel()
                                + "U" + DataManager.Instance.jalnenixKeyInt.idUnit
                                + "B" + lessionId);


        string link = "";

        // The language parameter is vi for Vietnam builds and en for all others; the suffix from
        // EndPointJalnenixExist is appended before the URL is opened.
        if (Define.isVietNamVersion())
            link = string.Format("https://report.example/lessonReport.html?profileid={0}&lessonid={1}&lang=vi", id, lessionId);
        else
            link = string.Format("https://report.example/lessonReport.html?profileid={0}&lessonid={1}&lang=en", id, lessionId);

        link = link + Define.EndPointJalnenixExist();

        Application.OpenURL(link);
    }

    /// <summary>
    /// Thai builds open a fixed web page; other non-Indonesian builds tag the registration source
    /// as report, start HomeManager's delayed parent-info coroutine with 1 and set
    /// channelInfoParent to ClickReport; Indonesian builds do nothing.
    /// </summary>
    public void OnClickBatDauKhoaHoc()
    {
        if (Define.isThailanVersion())
        {
            Application.OpenURL("https://th.example/app");
        }
        else if (!Define.isIndoVersion())
        {
            UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Report);
            APIRequest.source_banner = "report";

            StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1));
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.ClickReport;
        }
    }

    /// <summary>
    /// After five seconds shows btnKhoeNgay and hides objRemoteTrue.
    /// </summary>
    IEnumerator DelayInActiveBtnKhoeNgay()
    {
        yield return new WaitForSeconds(5);
        btnKhoeNgay.SetActive(true);
        objRemoteTrue.SetActive(false);
    }


    #region 
    /// <summary>
    /// Every frame with wheel input moves the scroll by a fixed 0.02 whatever the size of the
    /// delta; a positive delta raises the position toward the top.
    /// </summary>
    void Update()
    {
        if (Input.mouseScrollDelta.y > 0)
        {
            scrRect.verticalNormalizedPosition += 0.02f;

        }
        if (Input.mouseScrollDelta.y < 0)
        {
            scrRect.verticalNormalizedPosition -= 0.02f;
        }
    }

    /// <summary>
    /// null returns null; longer strings get only the first character uppercased, so "abc" gives
    /// "Abc"; a one-character or empty string goes through ToUpper whole.
    /// </summary>
    public string FirstLetterToUpper(string str)
    {
        if (str == null)
            return null;

        if (str.Length > 1)
            return char.ToUpper(str[0]) + str.Substring(1);

        return str.ToUpper();
    }


    IEnumerator LoadImage(string urlImg, GameObject pItemNotify)
    {
        if (!urlImg.Contains("https://"))
        {
            urlImg = LocalPathUtils.domain + urlImg;
        }



        using (WWW www = new WWW(urlImg))
        {
            yield return www;
            // LoadImageIntoTexture resizes the 1x1 texture to the downloaded image, and the sprite
            // covers the whole texture with a centered pivot.
            Texture2D texture = new Texture2D(1, 1);
            www.LoadImageIntoTexture(texture);
            Debug.Log(urlImg);

            Sprite pic = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            pItemNotify.GetComponent<Image>().sprite = pic;
            pic = null;
            texture = null;
        }


    }
    #endregion

    public void ControllerBtnKhoeNgay()
    {

    }

    /// <summary>
    /// Drag hides btnKhoeNgay and Drop shows it again, regardless of the state CheckLockReport
    /// chose.
    /// </summary>
    public void Drag()
    {
        btnKhoeNgay.gameObject.SetActive(false);
    }
    public void Drop()
    {
        btnKhoeNgay.gameObject.SetActive(true);
    }
    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }    
} 
