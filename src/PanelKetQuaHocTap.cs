/*
 * Fills a learning-results panel once, in Start, from two shared singletons: the server profile
 * held by APIRequest and the running totals held by HomeManager. If the profile has data,
 * last-week counts come from it, and when the current level id is a key in levelInfos the lesson
 * total adds the server's finished lessons to HomeManager's count. Without profile data, the
 * weekly fields show zero and every figure comes from HomeManager. Each nonzero skill score on a
 * 0–100 scale becomes a slider fraction, and TrinhDo turns that fraction into a rating label. The
 * avatar loads in a coroutine, while Update handles Escape and mouse-wheel scrolling every frame.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

public class PanelKetQuaHocTap : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the panel that awoke most recently, so a newer copy replaces the reference
    /// to an older one.
    /// </summary>
    public static PanelKetQuaHocTap instance;

    #region THONG KE HOC TAP
    [Header("THONG KE HOC TAP")]
    public TMP_Text textDiemTuanBaiHoc;
    public TMP_Text textDiemTuanTuVung;
    public TMP_Text textDiemTuanMauCau;

    public TMP_Text textDiemTongBaiHoc, textDiemTongTuVung, textDiemTongMauCau;

    public Text textBaiHocHoanThanh, textDiemTrungBinh;
    #endregion

    #region THONG KE KY NANG
    [Header("THONG KE KY NANG")]
    public GameObject FillListen;
    public GameObject FillSpeak;
    public GameObject FillRead;
    public GameObject FillWrite;

    public TMP_Text textTrinhDoListen, textTrinhDoSpeak, textTrinhDoRead, textTrinhDoWrite;
    #endregion

    #region THONG TIN USER
    [Header("THONG TIN USER")]
    public GameObject imgAvarta;
    public TMP_Text textName;

    [Header("PANEL CHIA SE")]
    public GameObject PanelShare;
    public TMP_Text LevelHienTai;

    /// <summary>
    /// Moved by Update on mouse-wheel input, in addition to normal drag scrolling.
    /// </summary>
    public ScrollRect scrRect;
    #endregion
    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Assumes userInfo.users holds at least one entry; the first user's avatar and name fill
        // the header.
        StartCoroutine(LoadImage(APIRequest.instance.userInfo.users[0].avatar, imgAvarta));
        textName.text = APIRequest.instance.userInfo.users[0].profile_name;
        LevelHienTai.text = "Level " + DataManager.Instance.getLevel();
        // This null check picks the data source: server profile plus HomeManager, or HomeManager
        // alone.
        if (APIRequest.instance.profileUser.data != null)
        {
            textDiemTuanBaiHoc.text = APIRequest.instance.profileUser.data.lastweekStatistical.lessonFinished.Count.ToString();
            textDiemTuanTuVung.text = APIRequest.instance.profileUser.data.lastweekStatistical.totalWordLearned.ToString();
            textDiemTuanMauCau.text = APIRequest.instance.profileUser.data.lastweekStatistical.totalSentenceLearned.ToString();
        

        // levelInfos is keyed by the level id converted to a string, so the integer id is turned
        // into text before every lookup.
        if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()))
        {

            // The lesson total is the local count plus the server count for this level, so 3 local
            // and 5 server give "<b>8</b> Bài học"; the word and sentence totals come only from
            // HomeManager.
            textDiemTongBaiHoc.text = "<b>" + (HomeManager.instance.lessonFinished + APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Count) + "</b> Bài học" ;
            textDiemTongTuVung.text = "<b>" + HomeManager.instance.totalWordLearned + "</b> Từ vựng";
            textDiemTongMauCau.text = "<b>" + HomeManager.instance.totalSentenceLearned + "</b> Mẫu câu";

            textBaiHocHoanThanh.text = (HomeManager.instance.lessonFinished + APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Count).ToString();
            // Held as a float so that the average below is a fractional division rather than an
            // integer one.
            float a = HomeManager.instance.lessonFinished + APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Count;
            Debug.Log(a);
            Debug.Log(HomeManager.instance.pointAvg);
            float diemTB = 0;
            // With no finished lessons the average stays 0 instead of dividing by zero; otherwise
            // pointAvg 42 over 5 lessons gives 8.4.
            if (a != 0)
            {
                diemTB = HomeManager.instance.pointAvg / a;
                
            }
            textDiemTrungBinh.text = Math.Round(diemTB, 1).ToString();

            Debug.Log(float.Parse(APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].listen.ToString()));
            // The skill value is converted to text and parsed back as a float; a value of 0 leaves
            // the slider, its child and its label as set in the editor.
            if (float.Parse(APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].listen.ToString()) != 0)
            {
                FillListen.transform.GetChild(1).gameObject.SetActive(true);
                // Scores are divided by 100 to fit the slider's 0–1 range, so 72 becomes 0.72 and
                // TrinhDo rates it "Rất tốt".
                FillListen.GetComponent<Slider>().value = float.Parse(APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].listen.ToString()) / 100;
                TrinhDo(FillListen.GetComponent<Slider>().value, textTrinhDoListen);
            }

            if (float.Parse(APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].speak.ToString()) != 0)
            {
                FillSpeak.transform.GetChild(1).gameObject.SetActive(true);
                FillSpeak.GetComponent<Slider>().value = float.Parse(APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].speak.ToString()) / 100;
                TrinhDo(FillSpeak.GetComponent<Slider>().value, textTrinhDoSpeak);
            }

            if (float.Parse(APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].read.ToString()) != 0)
            {
                FillRead.transform.GetChild(1).gameObject.SetActive(true);
                FillRead.GetComponent<Slider>().value = float.Parse(APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].read.ToString()) / 100;
                TrinhDo(FillRead.GetComponent<Slider>().value, textTrinhDoRead);
            }

            if (float.Parse(APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].write.ToString()) != 0)
            {
                FillWrite.transform.GetChild(1).gameObject.SetActive(true);
                FillWrite.GetComponent<Slider>().value = float.Parse(APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].write.ToString()) / 100;
                TrinhDo(FillWrite.GetComponent<Slider>().value, textTrinhDoWrite);
            }
            
        }else
        {
                // When the level key is absent, only this log runs; the total, average and skill
                // fields keep their editor values, while the weekly fields are already filled.
                Debug.Log("DIREC KEY KHONG HOP LE");
        }
        }
        else
        {
            // With no profile data, the weekly figures are forced to zero and everything below
            // reads from HomeManager.
            textDiemTuanBaiHoc.text = "0";
            textDiemTuanTuVung.text = "0";
            textDiemTuanMauCau.text = "0";

            textDiemTongBaiHoc.text = "<b>" + HomeManager.instance.lessonFinished.ToString() + "</b> Bài học";
            textDiemTongTuVung.text = "<b>" + HomeManager.instance.totalWordLearned + "</b> Từ vựng";
            textDiemTongMauCau.text = "<b>" + HomeManager.instance.totalSentenceLearned + "</b> Mẫu câu";

            textBaiHocHoanThanh.text = HomeManager.instance.lessonFinished.ToString();
            float a = HomeManager.instance.lessonFinished;
            float diemTB = 0;
            if (a != 0)
            {
                diemTB = HomeManager.instance.pointAvg / a;
                Debug.Log(diemTB);
            }
            textDiemTrungBinh.text = Math.Round(diemTB, 1).ToString();

            // Same per-skill pattern as the server branch, reading HomeManager's point fields
            // instead of the levelInfos entry.
            if(HomeManager.instance.pointListen != 0)
            {
                FillListen.transform.GetChild(1).gameObject.SetActive(true);
                FillListen.GetComponent<Slider>().value = float.Parse(HomeManager.instance.pointListen.ToString()) / 100;
                TrinhDo(FillListen.GetComponent<Slider>().value, textTrinhDoListen);
            }

            if (HomeManager.instance.pointSpeak != 0)
            {
                FillSpeak.transform.GetChild(1).gameObject.SetActive(true);
                FillSpeak.GetComponent<Slider>().value = float.Parse(HomeManager.instance.pointSpeak.ToString()) / 100;
                TrinhDo(FillSpeak.GetComponent<Slider>().value, textTrinhDoSpeak);
            }

            if (HomeManager.instance.pointReads != 0)
            {
                FillRead.transform.GetChild(1).gameObject.SetActive(true);
                FillRead.GetComponent<Slider>().value = float.Parse(HomeManager.instance.pointReads.ToString()) / 100;
                TrinhDo(FillRead.GetComponent<Slider>().value, textTrinhDoRead);
            }

            if (HomeManager.instance.pointWrite != 0)
            {
                FillWrite.transform.GetChild(1).gameObject.SetActive(true);
                FillWrite.GetComponent<Slider>().value = float.Parse(HomeManager.instance.pointWrite.ToString()) / 100;
                TrinhDo(FillWrite.GetComponent<Slider>().value, textTrinhDoWrite);
            }
        }
    }

    public void OnClickShareTrinhDo()
    {
        PanelShare.SetActive(true);
    }

    /// <summary>
    /// Makes the label visible and picks one of four ratings: below 0.4, from 0.4 to below 0.6,
    /// from 0.6 to below 0.85, and 0.85 or above, a band that also covers anything above 1.
    /// </summary>
    public void TrinhDo(float score, TMP_Text textTrinhDo)
    {
        Debug.Log("FILLSCORE" + score);
        textTrinhDo.gameObject.SetActive(true);
        if (score < 0.4f)
        {
            textTrinhDo.text = "Cần cải thiện";
        }
        else if (score >= 0.4f && score < 0.6f)
        {
            textTrinhDo.text = "Tốt";
        }
        else if (score >= 0.6f && score < 0.85f)
        {
            textTrinhDo.text = "Rất tốt";
        }
        else
        {
            textTrinhDo.text = "Xuất sắc";
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Escape closes the panel by destroying it, the same as OnClickBack.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Destroy(gameObject);
        }
        // Each frame with wheel input moves the view by a fixed 0.02 of the normalized range,
        // upward for positive delta because 1 is the top in Unity's ScrollRect.
        if (Input.mouseScrollDelta.y > 0)
        {
            scrRect.verticalNormalizedPosition += 0.02f;
        }
        if (Input.mouseScrollDelta.y < 0)
        {
            scrRect.verticalNormalizedPosition -= 0.02f;
        }
    }

    public void OnClickKetNoiGiaVien()
    {
        // Passes the request on to HomeManager; this panel stays open.
        HomeManager.instance.KetNoiGiaoVien();
    }
    public void OnClickBack()
    {
        Destroy(gameObject);
    }


    IEnumerator LoadImage(string urlImg, GameObject pItemNotify)
    {
        if (!urlImg.Contains("https://"))
        {
            urlImg = LocalPathUtils.domain + urlImg;
        }
        using (WWW www = new WWW(urlImg))
        {
            // Suspends the coroutine until the download finishes, so the texture work below runs
            // only after the bytes have arrived.
            yield return www;
            // Starts as 1×1; LoadImageIntoTexture resizes it to the downloaded image, and the
            // sprite then covers the whole texture with a centred pivot.
            Texture2D texture = new Texture2D(1, 1);
            www.LoadImageIntoTexture(texture);
            Debug.Log(urlImg);
            Sprite spriteToUse = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2);
            // The target object must have a UI Image component, or GetComponent returns null here.
            pItemNotify.GetComponent<Image>().sprite = spriteToUse;
            spriteToUse = null;
            texture = null;
        }
    }
}
