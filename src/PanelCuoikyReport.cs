/*
 * Builds the end-of-term report once, in Start, from the lesson report, teacher comments and
 * profile already held by APIRequest.instance. Items in listening, speaking and
 * reading-with-writing are grouped by content, and each group becomes one row. Each section then
 * gets a 1–5 star band and its matching comment. Every group's score feeds a shared sum and count,
 * whose mean gives the certificate score and the gold, silver or copper style and summary. The
 * other handlers open the web report, scroll on the mouse wheel and toggle the share button while
 * dragging.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using StaticConfig;
using LearningReport;

/// <summary>
/// Start assumes every inspector field is assigned. Each star array needs at least five entries,
/// and certOption and slideOption need at least three.
/// </summary>
public class PanelCuoikyReport : MonoBehaviour
{
    public GameObject Listen;
    public GameObject Speaking;
    public GameObject ReadingAndWriting;
    public GameObject ListenParent;
    public GameObject ReadAndWriteParent;
    public GameObject SpeakParent;
    public GameObject TeacherCommentParent;
    public GameObject[] listStar;
    public GameObject LineListenReport;
    public GameObject LineSpeakReport;
    public GameObject LineTeacherComment;
    public GameObject sliderHoc;
    //report tonghop
    public GameObject[] listStarListen, listStarSpeak, listStarWrite, listStarRead;
    /// <summary>
    /// Text objects that receive one of the five band comments (s1–s5) for their section.
    /// </summary>
    public GameObject teacherCommnetListen, teacherCommnetSpeak, teacherCommnetReadAndWrite;
    /// <summary>
    /// Summary-screen stars, lit in the same count as the matching per-section stars.
    /// </summary>
    public GameObject[] listStarListenTonghop, listStarSpeakTonghop, listStarReadTonghop;
    public GameObject imgAvarta;
    public ScrollRect scrRect;
    public GameObject btnKhoeNgay;
    public GameObject BottomBanGiaoVu;
    public GameObject textListenVn;
    public GameObject textSpeakingVn;
    public GameObject textReadingAndWritingVn;
    public GameObject nameChildren;
    public GameObject totalPointCert;
    public GameObject level;
    /// <summary>
    /// setStyle gives every image here slideOption[i] and gives certImage certOption[i], with i = 0
    /// for gold, 1 for silver and 2 for copper.
    /// </summary>
    public GameObject[] slidePart;
    public GameObject certImage;
    public Sprite[] slideOption;
    public Sprite[] certOption;
    /// <summary>
    /// Everything is computed in one pass here, so the panel shows data as it was when the object
    /// started. Later changes in APIRequest are not reflected.
    /// </summary>
    void Start()
    {
        int getLevel = int.Parse(PlayerPrefs.GetString("TextLevel", "1"));
        SoundManager.instance.PlayFxSound(SoundManager.instance.XEM_KQHT);
        // Outside the Vietnam build, the bottom panel and the Vietnamese label texts are hidden.
        if (!Define.isVietNamVersion())
        {
            BottomBanGiaoVu.SetActive(false);
            textListenVn.SetActive(false);
            textSpeakingVn.SetActive(false);
            textReadingAndWritingVn.SetActive(false);
        }
        // Makes the share button's first child visible whenever the panel opens.
        btnKhoeNgay.transform.GetChild(0).gameObject.SetActive(true);
        Debug.Log("teacher comment" + APIRequest.instance.teacherComment.data.ToString());
        // Only the first comment entry's vi block is used, so teacherComment.data must hold at
        // least one entry.
        TeacherCommentInfo teacherComment = APIRequest.instance.teacherComment.data[0].vi;
        // sumPointAllpart and sumPart add up over all three sections: one score and one count per
        // distinct content group.
        float sumPointAllpart = 0f;
        float sumPart = 0f;
        // Stays at 100 when no group exists in any section, so an empty report shows 100 and the
        // gold style.
        float avgSumPointAllPart = 100f;
        string commentAllPart = "";
        if (APIRequest.instance.lessonReport.data != null)
        {
            int rank = APIRequest.instance.lessonReport.data.rank;
            int level = int.Parse(PlayerPrefs.GetString("TextLevel", "1"));
            // The section is turned on only when it has items, so the average below never divides
            // by zero.
            if (APIRequest.instance.lessonReport.data.listens.Count > 0)
            {
                Debug.Log("[cuoiky] listens:" + JsonConvert.SerializeObject(APIRequest.instance.lessonReport.data.listens));
                Listen.SetActive(true);
                float pointListen = 0;
                // Maps each content string to every point recorded for it, so repeated attempts at
                // the same item become one row.
                Dictionary<string, List<float>> lstListen = new Dictionary<string, List<float>>();
                for (int i = 0; i < APIRequest.instance.lessonReport.data.listens.Count; i++)
                {
                    List<float> lstPointListen = new List<float>();
                    // If the content was seen before, the point is appended to its existing list;
                    // otherwise a new list is started.
                    bool check = lstListen.ContainsKey(APIRequest.instance.lessonReport.data.listens[i].content);

                    if (check)
                    {
                        lstPointListen = lstListen[APIRequest.instance.lessonReport.data.listens[i].content];
                        lstPointListen.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        lstListen[APIRequest.instance.lessonReport.data.listens[i].content] = lstPointListen;
                    }
                    else
                    {
                        lstPointListen = new List<float>();
                        lstPointListen.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        lstListen.Add(APIRequest.instance.lessonReport.data.listens[i].content, lstPointListen);
                    }
                }
                Dictionary<string, float> lstAvg = new Dictionary<string, float>();
                foreach (var item in lstListen)
                {
                    // Each distinct content counts once toward the overall mean, however many
                    // attempts it has.
                    sumPart++;
                    float point = 100;
                    float pointTemp = 0;
                    int tempAVG = 0;
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        // Listening items are pass/fail: a raw point above 1 counts as 100 and
                        // anything else counts as 0.
                        if (item.Value[i] > 1)
                            pointTemp += point;
                    }
                    // Any passing attempt makes the truncated mean positive, and the group is then
                    // forced to 100. For example, points [0, 2, 0.5] give 100/3 = 33, which
                    // becomes 100. So each group scores either 100 or 0.
                    tempAVG = (int)(pointTemp / item.Value.Count);
                    if (tempAVG > 0)
                    {
                        sumPointAllpart += point;
                        tempAVG = (int)point;
                    }
                    lstAvg.Add(item.Key, tempAVG);
                }

                // One row per group, built from the LineListenReport prefab. Child 2 is shown for
                // a pass and child 3 for a fail, and child 1 is hidden in both cases.
                foreach (var item in lstAvg)
                {
                    GameObject newListenReport = Instantiate(LineListenReport, ListenParent.transform);
                    Debug.Log("AA" + pointListen);
                    pointListen += item.Value;
                    newListenReport.transform.GetChild(0).GetComponent<Text>().text = item.Key;
                    if (item.Value > 0)
                    {
                        newListenReport.transform.GetChild(1).gameObject.SetActive(false);
                        newListenReport.transform.GetChild(2).gameObject.SetActive(true);
                        newListenReport.transform.GetChild(3).gameObject.SetActive(false);
                    }
                    else
                    {
                        newListenReport.transform.GetChild(1).gameObject.SetActive(false);
                        newListenReport.transform.GetChild(2).gameObject.SetActive(false);
                        newListenReport.transform.GetChild(3).gameObject.SetActive(true);

                    }
                }
                // Rebuilds the layout right away so the newly added rows get their size in this
                // frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(ListenParent.GetComponent<RectTransform>());
                // The average is the share of groups passed, as a percentage. For example, 3
                // passes out of 5 groups gives 60.
                float avgListen = pointListen / lstListen.Count;
                // Adds to HomeManager's running value instead of replacing it.
                HomeManager.instance.pointListen += avgListen;
                Debug.Log("Point listen :" + avgListen);
                // Bands are under 21, 21–40, 41–60, 61–80 and 81 or more, giving 1 to 5 stars and
                // comments s1 to s5. An average of 60 gets three stars and s3.
                if (avgListen < 21)
                {
                    listStarListen[0].SetActive(true);
                    listStarListenTonghop[0].SetActive(true);
                    teacherCommnetListen.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.listen.s1;
                }
                else if (avgListen >= 21 && avgListen < 41)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);

                    listStarListenTonghop[0].SetActive(true);
                    listStarListenTonghop[1].SetActive(true);
                    teacherCommnetListen.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.listen.s2;

                }
                else if (avgListen >= 41 && avgListen < 61)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);

                    listStarListenTonghop[0].SetActive(true);
                    listStarListenTonghop[1].SetActive(true);
                    listStarListenTonghop[2].SetActive(true);
                    teacherCommnetListen.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.listen.s3;
                }
                else if (avgListen >= 61 && avgListen < 81)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                    listStarListen[3].SetActive(true);

                    listStarListenTonghop[0].SetActive(true);
                    listStarListenTonghop[1].SetActive(true);
                    listStarListenTonghop[2].SetActive(true);
                    listStarListenTonghop[3].SetActive(true);
                    teacherCommnetListen.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.listen.s4;
                }
                else
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                    listStarListen[3].SetActive(true);
                    listStarListen[4].SetActive(true);

                    listStarListenTonghop[0].SetActive(true);
                    listStarListenTonghop[1].SetActive(true);
                    listStarListenTonghop[2].SetActive(true);
                    listStarListenTonghop[3].SetActive(true);
                    listStarListenTonghop[4].SetActive(true);
                    teacherCommnetListen.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.listen.s5;
                }
            }
            if (APIRequest.instance.lessonReport.data.speaks.Count > 0)
            {
                Speaking.SetActive(true);
                float pointSpeak = 0;

                Dictionary<string, List<float>> lstSpeak = new Dictionary<string, List<float>>();
                // Holds one system audio URL per content group, taken from that content's first
                // occurrence.
                List<string> urlMP3S = new List<string>();
                for (int i = 0; i < APIRequest.instance.lessonReport.data.speaks.Count; i++)
                {
                    List<float> lstPointSpeak = new List<float>();
                    bool check = lstSpeak.ContainsKey(APIRequest.instance.lessonReport.data.speaks[i].content);
                    if (check)
                    {
                        lstPointSpeak = lstSpeak[APIRequest.instance.lessonReport.data.speaks[i].content];
                        lstPointSpeak.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        lstSpeak[APIRequest.instance.lessonReport.data.speaks[i].content] = lstPointSpeak;
                    }
                    else
                    {
                        lstPointSpeak = new List<float>();
                        lstPointSpeak.Add(APIRequest.instance.lessonReport.data.speaks[i].point);

                        lstSpeak.Add(APIRequest.instance.lessonReport.data.speaks[i].content, lstPointSpeak);
                        // Added only in the new-key branch, so the list stays in step with the
                        // order in which keys are added to lstSpeak.
                        urlMP3S.Add(APIRequest.instance.lessonReport.data.speaks[i].mp3OfSystem);
                    }
                }
                Dictionary<string, float> lstAvg = new Dictionary<string, float>();
                foreach (var item in lstSpeak)
                {
                    sumPart++;
                    float pointTemp = 0;
                    int tempAVG = 0;
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        // Unlike listening, speaking keeps raw points: the group score is the
                        // truncated mean of its attempts. For example, [70, 85] gives 155/2 = 77.
                        pointTemp += item.Value[i];
                    }
                    tempAVG = (int)(pointTemp / item.Value.Count);
                    if (tempAVG > 0)
                    {
                        // Adding only positive means changes nothing, since a zero mean would add
                        // zero anyway. sumPart has already counted the group.
                        sumPointAllpart += tempAVG;
                    }
                    lstAvg.Add(item.Key, tempAVG);
                }
                // Pairs each row with urlMP3S[urlIndex]. This relies on lstAvg enumerating in the
                // same key order as lstSpeak was filled.
                int urlIndex = 0;
                foreach (var item in lstAvg)
                {
                    GameObject newSpeakReport = Instantiate(LineSpeakReport, SpeakParent.transform);
                    Debug.Log("AA" + pointSpeak);
                    pointSpeak += item.Value;
                    newSpeakReport.transform.GetChild(0).GetComponent<Text>().text = item.Key;
                    // Child 1 shows the numeric group score, and child 3 holds the pronunciation
                    // playback button.
                    newSpeakReport.transform.GetChild(1).GetComponent<Text>().text = item.Value.ToString();
                    // Scores above 60 turn the content text green. A score of exactly 60 keeps the
                    // default colour.
                    if (item.Value > 60)// pronaccuracy
                    {
                        newSpeakReport.transform.GetChild(0).GetComponent<Text>().color = new Color32(63, 212, 63, 255);
                    }
                    newSpeakReport.transform.GetChild(3).GetComponent<ButtonPhatAmChuan>().urlAudio = urlMP3S[urlIndex];
                    urlIndex++;
                }
                // Rebuilds the Speaking container rather than SpeakParent.
                LayoutRebuilder.ForceRebuildLayoutImmediate(Speaking.GetComponent<RectTransform>());
                // The mean of the truncated group scores, using the same five bands as listening,
                // with comments speak.s1 to s5.
                float avgSpeak = pointSpeak / lstSpeak.Count;
                HomeManager.instance.pointSpeak += avgSpeak;
                Debug.Log("Point Speak :" + avgSpeak);
                if (avgSpeak < 21)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeakTonghop[0].SetActive(true);
                    teacherCommnetSpeak.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.speak.s1;
                }
                else if (avgSpeak >= 21 && avgSpeak < 41)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeakTonghop[0].SetActive(true);
                    listStarSpeakTonghop[1].SetActive(true);
                    teacherCommnetSpeak.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.speak.s2;

                }
                else if (avgSpeak >= 41 && avgSpeak < 61)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);

                    listStarSpeakTonghop[0].SetActive(true);
                    listStarSpeakTonghop[1].SetActive(true);
                    listStarSpeakTonghop[2].SetActive(true);
                    teacherCommnetSpeak.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.speak.s3;
                }
                else if (avgSpeak >= 61 && avgSpeak < 81)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                    listStarSpeak[3].SetActive(true);

                    listStarSpeakTonghop[0].SetActive(true);
                    listStarSpeakTonghop[1].SetActive(true);
                    listStarSpeakTonghop[2].SetActive(true);
                    listStarSpeakTonghop[3].SetActive(true);
                    teacherCommnetSpeak.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.speak.s4;
                }
                else
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                    listStarSpeak[3].SetActive(true);
                    listStarSpeak[4].SetActive(true);

                    listStarSpeakTonghop[0].SetActive(true);
                    listStarSpeakTonghop[1].SetActive(true);
                    listStarSpeakTonghop[2].SetActive(true);
                    listStarSpeakTonghop[3].SetActive(true);
                    listStarSpeakTonghop[4].SetActive(true);
                    teacherCommnetSpeak.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.speak.s5;
                }
            }
            if (APIRequest.instance.lessonReport.data.reads.Count > 0 || APIRequest.instance.lessonReport.data.writes.Count > 0)
            {
                // Reads and writes are merged into one list, so the same content appearing in both
                // becomes a single group.
                List<SkillDetail> skillDetails = new List<SkillDetail>();
                skillDetails.AddRange(APIRequest.instance.lessonReport.data.reads);
                skillDetails.AddRange(APIRequest.instance.lessonReport.data.writes);
                ReadingAndWriting.SetActive(true);
                float pointRead = 0;
                Dictionary<string, List<float>> lstRead = new Dictionary<string, List<float>>();
                for (int i = 0; i < skillDetails.Count; i++)
                {
                    List<float> lstPointRead = new List<float>();
                    bool check = lstRead.ContainsKey(skillDetails[i].content);
                    if (check)
                    {
                        lstPointRead = lstRead[skillDetails[i].content];
                        lstPointRead.Add(skillDetails[i].point);
                        lstRead[skillDetails[i].content] = lstPointRead;
                    }
                    else
                    {
                        lstPointRead = new List<float>();
                        lstPointRead.Add(skillDetails[i].point);

                        lstRead.Add(skillDetails[i].content, lstPointRead);
                    }
                }
                Dictionary<string, float> lstAvg = new Dictionary<string, float>();
                foreach (var item in lstRead)
                {
                    // Scored exactly like listening: each group is 100 if any attempt has a point
                    // above 1, and 0 otherwise.
                    sumPart++;
                    float point = 100;
                    float pointTemp = 0;
                    int tempAVG = 0;
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        if (item.Value[i] > 1)
                            pointTemp += point;
                    }
                    tempAVG = (int)(pointTemp / item.Value.Count);
                    if (tempAVG > 0)
                    {
                        sumPointAllpart += point;
                        tempAVG = (int)point;
                    }
                    lstAvg.Add(item.Key, tempAVG);
                }

                foreach (var item in lstAvg)
                {
                    // Rows reuse the LineListenReport prefab and its pass/fail children, placed
                    // under ReadAndWriteParent.
                    GameObject newListenReport = Instantiate(LineListenReport, ReadAndWriteParent.transform);
                    Debug.Log("AA" + pointRead);
                    pointRead += item.Value;
                    newListenReport.transform.GetChild(0).GetComponent<Text>().text = item.Key;
                    Debug.Log("[pcr] key:" + item.Key);
                    if (item.Value > 0)
                    {
                        newListenReport.transform.GetChild(1).gameObject.SetActive(false);
                        newListenReport.transform.GetChild(2).gameObject.SetActive(true);
                        newListenReport.transform.GetChild(3).gameObject.SetActive(false);
                    }
                    else
                    {
                        newListenReport.transform.GetChild(1).gameObject.SetActive(false);
                        newListenReport.transform.GetChild(2).gameObject.SetActive(false);
                        newListenReport.transform.GetChild(3).gameObject.SetActive(true);

                    }
                }
                LayoutRebuilder.ForceRebuildLayoutImmediate(ReadAndWriteParent.GetComponent<RectTransform>());
                // Stored in HomeManager.pointReads. The bands below are
                // the same as for listening.
                float avgRead = pointRead / lstRead.Count;
                HomeManager.instance.pointReads += avgRead;
                Debug.Log("Point Read :" + avgRead);
                if (avgRead < 21)
                {
                    // Lights listStarRead and listStarReadTonghop and sets readwrite.s1 to s5 by
                    // band.
                    listStarRead[0].SetActive(true);
                    listStarReadTonghop[0].SetActive(true);
                    teacherCommnetReadAndWrite.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.readwrite.s1;
                }
                else if (avgRead >= 21 && avgRead < 41)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);

                    listStarReadTonghop[0].SetActive(true);
                    listStarReadTonghop[1].SetActive(true);
                    teacherCommnetReadAndWrite.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.readwrite.s2;

                }
                else if (avgRead >= 41 && avgRead < 61)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);

                    listStarReadTonghop[0].SetActive(true);
                    listStarReadTonghop[1].SetActive(true);
                    listStarReadTonghop[2].SetActive(true);
                    teacherCommnetReadAndWrite.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.readwrite.s3;
                }
                else if (avgRead >= 61 && avgRead < 81)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                    listStarRead[3].SetActive(true);

                    listStarReadTonghop[0].SetActive(true);
                    listStarReadTonghop[1].SetActive(true);
                    listStarReadTonghop[2].SetActive(true);
                    listStarReadTonghop[3].SetActive(true);
                    teacherCommnetReadAndWrite.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.readwrite.s4;
                }
                else
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                    listStarRead[3].SetActive(true);
                    listStarRead[4].SetActive(true);

                    listStarReadTonghop[0].SetActive(true);
                    listStarReadTonghop[1].SetActive(true);
                    listStarReadTonghop[2].SetActive(true);
                    listStarReadTonghop[3].SetActive(true);
                    listStarReadTonghop[4].SetActive(true);
                    teacherCommnetReadAndWrite.transform.GetComponent<TMPro.TextMeshProUGUI>().text = teacherComment.readwrite.s5;
                }
            }
        }
        // Worked example: listening groups 100 and 0, one speaking group at 77 and one reading
        // group at 100 give 277 / 4 = 69.25.
        if (sumPart > 0)
        {
            avgSumPointAllPart = sumPointAllpart / sumPart;
            Debug.Log("sumPointAllpart:" + sumPointAllpart);
            Debug.Log("sumPart:" + sumPart);
            Debug.Log("avgSumPointAllPart:" + avgSumPointAllPart);
            Debug.Log("diem trung binh tinh sao trong man hinh tong hop:" + avgSumPointAllPart);
        }
        // Truncated toward zero, so 69.25 is shown as 69 and 84.9 as 84. That affects which
        // certificate threshold is met.
        int avgAllpart = (int)avgSumPointAllPart;
        totalPointCert.GetComponent<TMPro.TMP_Text>().text = avgAllpart.ToString();

        // Fallback name shown when the profile has no usable name.
        string nameUser = "Bé yêu";
        // Any exception while reading the profile, for example an empty profile object, is
        // swallowed and leaves the fallback name in place.
        try
        {
            // A real name must be non-null, non-empty and not one of the preset names listed in
            // isDefaultName.
            if (APIRequest.instance.profileUser.data.name != null && !"".Equals(APIRequest.instance.profileUser.data.name) && !isDefaultName(APIRequest.instance.profileUser.data.name))
            {
                nameUser = APIRequest.instance.profileUser.data.name;
            }
        }
        catch (System.Exception)
        {
        }


        nameChildren.GetComponent<TMPro.TMP_Text>().text = nameUser;
        // Shows the stored level string as it is, defaulting to "1".
        level.GetComponent<TMPro.TMP_Text>().text = PlayerPrefs.GetString("TextLevel", "1");
        // 85 or more gets gold, 50–84 silver and below 50 copper. The style and the summary
        // comment are chosen together.
        if (avgAllpart >= 85)
        {
            setStyle("gold");
            commentAllPart = teacherComment.summary.gold;
        }
        else if (avgAllpart >= 50)
        {
            setStyle("silver");
            commentAllPart = teacherComment.summary.silver;
        }
        else
        {
            setStyle("copper");
            commentAllPart = teacherComment.summary.copper;
        }
        // The summary is split at every period, and each non-empty piece becomes one comment row.
        // "A. B." splits into "A", " B" and "", which gives two rows; the second keeps its leading
        // space.
        var lines = commentAllPart.Split('.');

        foreach (var item in lines)
        {
            if (!"".Equals(item))
            {
                GameObject newListenReport = Instantiate(LineTeacherComment, TeacherCommentParent.transform);
                newListenReport.transform.GetChild(1).GetComponent<Text>().text = item;
            }
        }
    }

    /// <summary>
    /// Returns true for null, or when the trimmed name exactly matches, case-sensitively, an entry
    /// in the preset list.
    /// </summary>
    private bool isDefaultName(string name)
    {
        if (name == null)
            return true;

        string[] defaultNames = new string[] { "Bơ", "Xoài", "Đậu", "Bắp", "Cam", "Elsa", "Tôm", "Alex", "Lisa", "Tít" };
        foreach (string defaultName in defaultNames)
        {
            if (defaultName.Equals(name.Trim()))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Any value other than "gold" or "silver" falls through to the copper set at index 2.
    /// </summary>
    private void setStyle(string type)
    {
        if ("gold".Equals(type))
        {
            this.certImage.GetComponent<Image>().sprite = certOption[0];
            foreach (var item in slidePart)
            {
                item.GetComponent<Image>().sprite = slideOption[0];
            }
        }
        else if ("silver".Equals(type))
        {
            this.certImage.GetComponent<Image>().sprite = certOption[1];
            foreach (var item in slidePart)
            {
                item.GetComponent<Image>().sprite = slideOption[1];
            }
        }
        else
        {
            this.certImage.GetComponent<Image>().sprite = certOption[2];
            foreach (var item in slidePart)
            {
                item.GetComponent<Image>().sprite = slideOption[2];
            }
        }
    }

    /// <summary>
    /// Hands this panel's GameObject to HomeManager, which handles leaving the report.
    /// </summary>
    public void OnBackLessonReport()
    {
        HomeManager.instance.OnClickBackLessonReport(this.gameObject);
    }
    public void OnClickKetNoiGiaoVien()
    {
        HomeManager.instance.KetNoiGiaoVien();
    }
    /// <summary>
    /// Logs a share event, then opens the web report for the stored profile and current lesson. The
    /// link has the Jalnenix end-point suffix added.
    /// </summary>
    public void OnClickKhoeNgay()
    {
        // Falls back to -1 when no profile id has been saved.
        string idProfile = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        int lesson = DataManager.Instance.jalnenixKeyInt.idLesson;
        string lessonid = lesson.ToString();
        // The analytics tag is "L" + level + "U" + unit + "B" + lesson. For example, level 2, unit
        // 3 and lesson 14 give L2U3B14.
        UsingFirebaseAnalytic.instance.LessonReportShare("L" + DataManager.Instance.getLevel() + "U" + DataManager.Instance.jalnenixKeyInt.idUnit + "B" + lessonid);
        EServerDefine sDef = AppConfig.GetInstance().mServer;
        Debug.Log("[serverDef]" + sDef);
        string domainAPI = "";
        // The lab server setting picks the test report host; every other setting uses the live
        // host.
        if (sDef == EServerDefine.E_SERVER_LAP)
        {
            domainAPI = "https://report.test-server.example/";
        }
        else
        {
            domainAPI = "https://app.live-server.example/";
        }
        string level = PlayerPrefs.GetString("TextLevel", "1");
        // The query carries profile id, lesson id, the fixed language vi and the stored level
        // string.
        string LinkReportFinal = domainAPI
            + string.Format("LessonReportFinal.html?profileid={0}&lessonid={1}&lang=vi&le={2}", idProfile, lessonid, level);
        Application.OpenURL(LinkReportFinal + Define.EndPointJalnenixExist());

    }

    /// <summary>
    /// Same analytics event and report link as OnClickKhoeNgay, but opened without the end-point
    /// suffix.
    /// </summary>
    public void OnClickTaive()
    {
        string idProfile = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        int lesson = DataManager.Instance.jalnenixKeyInt.idLesson;
        string lessonid = lesson.ToString();
        UsingFirebaseAnalytic.instance.LessonReportShare("L" + DataManager.Instance.getLevel() + "U" + DataManager.Instance.jalnenixKeyInt.idUnit + "B" + lessonid);

        EServerDefine sDef = AppConfig.GetInstance().mServer;
        Debug.Log("[serverDef]" + sDef);
        string domainAPI = "";
        if (sDef == EServerDefine.E_SERVER_LAP)
        {
            domainAPI = "https://report.test-server.example/";
        }
        else
        {
            domainAPI = "https://app.live-server.example/";
        }
        string level = PlayerPrefs.GetString("TextLevel", "1");
        string LinkReportFinal = domainAPI
            + string.Format("LessonReportFinal.html?profileid={0}&lessonid={1}&lang=vi&le={2}", idProfile, lessonid, level);
        Application.OpenURL(LinkReportFinal);
    }

    /// <summary>
    /// The Thailand build only opens its store page and returns. Other builds tag the banner source
    /// as "report" and open the parent-info flow after a delay.
    /// </summary>
    public void OnClickBatDauKhoaHoc()
    {
        //convert to build version to thailan gg play//
        if (Define.isThailanVersion())
        {
            Application.OpenURL("https://th.store-page.example/app");
            return;
        }

        APIRequest.source_banner = "report";
        StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1));
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.ClickReport;
    }
    // Update is called once per frame
    void Update()
    {
        // Each frame with wheel input moves the scroll view by 0.02 of its range. Covering the
        // full range takes about 50 such frames.
        if (Input.mouseScrollDelta.y > 0)
        {
            scrRect.verticalNormalizedPosition = scrRect.verticalNormalizedPosition + 0.02f;
        }
        if (Input.mouseScrollDelta.y < 0)
        {
            scrRect.verticalNormalizedPosition = scrRect.verticalNormalizedPosition - 0.02f;
        }

    }
    /// <summary>
    /// Null returns null, and a string longer than one character gets its first character
    /// uppercased: "abc" becomes "Abc". Empty and single-character strings go through ToUpper
    /// whole.
    /// </summary>
    public string FirstLetterToUpper(string str)
    {
        if (str == null)
            return null;

        if (str.Length > 1)
            return char.ToUpper(str[0]) + str.Substring(1);

        return str.ToUpper();
    }
    /// <summary>
    /// Coroutine that downloads an image and sets it as the Image sprite on pItemNotify.
    /// </summary>
    IEnumerator LoadImage(string urlImg, GameObject pItemNotify)
    {
        if (!urlImg.Contains("https://"))
            urlImg = LocalPathUtils.domain + urlImg;
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(urlImg))
        {
            yield return www.SendWebRequest();
            // Reads the texture only after the request finishes, then converts it to a sprite.
            Texture2D texture = DownloadHandlerTexture.GetContent(www);
            Debug.Log(urlImg);
            Sprite s = SA_Extensions_Texture2D.ToSprite(texture);
            pItemNotify.GetComponent<Image>().sprite = s;
            s = null;
            www.Dispose();
        }
    }

    public void ControllerBtnKhoeNgay()
    {
    }

    /// <summary>
    /// Hides the share button while the user drags; Drop shows it again.
    /// </summary>
    public void Drag()
    {
        btnKhoeNgay.gameObject.SetActive(false);
    }
    public void Drop()
    {
        btnKhoeNgay.gameObject.SetActive(true);
    }
}
