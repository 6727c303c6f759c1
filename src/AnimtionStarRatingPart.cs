/*
 * Runs the end-of-part results screen. On enable it reads the earned star count, sets the rating
 * text, uploads the averaged step score and updates the lesson-one notification flags, while
 * coroutines drive the presentation. PlayCharacter waits for the star effect's isEnd, then spawns
 * confetti and animates the character with a voice line chosen by star count. StarController plays
 * a star-count sound when called. The confetti root created in OnEnable also takes
 * PointSinhPhaoHoaGiay as a child, and OnDestroy removes that root. Score data is read from
 * APIRequest.instance.upPoint.steps and also cached in DataManager's dicTotalPart under a key
 * built from the level, unit, lesson and part ids.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class AnimtionStarRatingPart : MonoBehaviour {
    public static AnimtionStarRatingPart instance;

    public GameObject AnimationStar;
    public GameObject Character;
    public Text textGoodJob;
    /// <summary>
    /// Overwritten from DataManager on every enable; the rating text, the voice line and the star
    /// sound all branch on it.
    /// </summary>
    public int NumberStar =1;
    public AudioClip MotSao;
    public AudioClip HaiSao;
    public AudioClip BaSao;
    public AudioClip GoodJob;
    public AudioClip Perfect;
    public AudioClip Excelient;
    public AudioClip cheer;
    public AudioClip star_box_bg;
    public GameObject PhaoHoaGiayPrefab;
    /// <summary>
    /// Its local position places the confetti; OnEnable moves it under the PhaoHoaGiay root so it
    /// and the spawned confetti share one local space.
    /// </summary>
    public Transform PointSinhPhaoHoaGiay;
    /// <summary>
    /// Turned on 7.5 seconds after enable by DelayShowLoading.
    /// </summary>
    public GameObject Loading;

    /// <summary>
    /// Root object created in each OnEnable; it parents both the spawn point and the confetti
    /// instance and is destroyed in OnDestroy.
    /// </summary>
    private GameObject PhaoHoaGiay;
    private GameObject PhaoHoaooooo;
    void OnEnable() {
        StartCoroutine(PlayCharacter());
        StartCoroutine(DelayShowLoading());
        NumberStar = DataManager.Instance.jalnenixKeyInt.numberStar;
        // Created with no parent, so it is not removed with this object's hierarchy; OnDestroy
        // removes it explicitly.
        PhaoHoaGiay = new GameObject("PhaoHoaGiay");
        PointSinhPhaoHoaGiay.SetParent(PhaoHoaGiay.transform);
        SoundManager.instance.fxSource.PlayOneShot(star_box_bg);
        // The star effect receives the same count, so its animation matches the awarded stars.
        AnimationStar.GetComponent<starFxController>().ea = NumberStar;
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.COMPLETED;

        // Only 1 and 3 are matched here; any other count, 2 but also 0 or 4, shows "Perfect!".
        if (NumberStar == 1)
        {
            textGoodJob.text = "Good job!";

        }
        else if(NumberStar == 3)
        {
            textGoodJob.text = "Excellent!";
        }
        else
        {
            textGoodJob.text = "Perfect!";
        }

        // At most one upload runs, chosen by product; if neither check passes, no score is sent.
        if(Define.isBabilaEnglish()) UpPointToServer();
        else if(Define.isBabilaMath()) UpPointToServer_MATH();


        CheckLocalNotification();

        // Gift bookkeeping runs only when this is the final part of a lesson that is not yet
        // marked complete.
        if (!DataManager.Instance.jalnenixKeyBool.isLessonComplete && DataManager.Instance.jalnenixKeyBool.isPartFinal) {
            Debug.Log("check condition: "+ DataManager.Instance.jalnenixKeyBool.isLessonComplete.ToString() + " ---: "+ DataManager.Instance.jalnenixKeyBool.isPartFinal.ToString());
            // KEY_HAS_LEARNED_A_DAY reads NO when unset, so the first qualifying completion flips
            // it to YES; while it stays YES, later completions skip this block.
            if (PlayerPrefs.GetString(DataInfo.KEY_HAS_LEARNED_A_DAY, DataInfo.NO).Equals(DataInfo.NO)) {
                PlayerPrefs.SetString(DataInfo.KEY_HAS_LEARNED_A_DAY, DataInfo.YES);
                DataManager.Instance.jalnenixState.typeGiftCategory = TYPE_GIFT_CATEGORY.LEARN;
                PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_LEARN, DataInfo.NO);
               
                DataManager.Instance.SetNumGameCategory();
                if (DataManager.Instance.jalnenixKeyBool.isLearnFromCategory) {
                    UsingFirebaseAnalytic.instance.TrackingCategoryGoLearnHome();
                }
            }
        }
        else {
            Debug.Log("Khoa dep trai: " + PlayerPrefs.GetString(DataInfo.KEY_SHOW_GIFT_LEARN));
        }
    }

    private IEnumerator DelayShowLoading() {
        // Waits only on the timer, independent of the star and character animations.
        yield return new WaitForSeconds(7.5f);
        Loading.SetActive(true);
    }
    private void UpPointToServer() {
        // Missing prefs become the string "-1" for the profile and user ids and an empty token,
        // and these values are still sent.
        string profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        Debug.Log("[HM]Up part point jalnenixKeyProfile.profileid" + profileId);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1)
            .ToString();

        string levelIdentity = DataManager.Instance.getIdLevel().ToString();
        string unitIdentity = DataManager.Instance.getIdUnit().ToString();
        string lessonIdentity = DataManager.Instance.getIdLesson().ToString();
        string partIdentity = DataManager.Instance.getIdPart().ToString();

        // Mean of all step points; see CalAvgPoint for the empty case.
        float totalPointAVGPart = CalAvgPoint();
        string strTotalpoint = totalPointAVGPart.ToString();
        
        UsingFirebaseAnalytic.instance.CompletedPart(
            DataManager.Instance.jalnenixKeyString.part_Code,
            totalPointAVGPart);

        // Ids are concatenated with no separator, e.g. level 1, unit 2, lesson 3, part 4 gives key
        // "1234"; an existing entry is overwritten with the new average.
        string keyPart = levelIdentity + unitIdentity + lessonIdentity + partIdentity;
        if (!DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(keyPart)) {
            DataManager.Instance.jalnenixDictionary.dicTotalPart.Add(keyPart, strTotalpoint);
        }
        else {
            DataManager.Instance.jalnenixDictionary.dicTotalPart[keyPart] = strTotalpoint;
        }

        foreach (var k in DataManager.Instance.jalnenixDictionary.dicTotalPart) {
            Debug.Log("up point: " + k.Key + " " + k.Value);
        }

        // The whole per-step map is sent as JSON alongside the average, so the request carries
        // both the step detail and the summary.
        string jsonUpPoint = JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);

        Debug.Log(jsonUpPoint);
        // Clears Unity's asset bundle cache before the request is started.
        Caching.ClearCache();

        //Id cua sticker bat dc
        int idSticker = -1;
        idSticker = DataManager.Instance.jalnenixKeyInt.idSticker;
        Debug.Log("idddddđ stacikerrrr: " + idSticker);

        //Kiểm tra xem có đang mở khoá hộp quà GRAM hay không. Nếu có thì ko upppoint nữa, phải bỏ qua bước up point
        if (!DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive) {
            // EndUpPoint receives the outcome; nothing here waits for it or retries.
            StartCoroutine(APIRequest.instance.ApiUpPoint(profileId, token, levelIdentity, unitIdentity,
                lessonIdentity, partIdentity, strTotalpoint, jsonUpPoint, userId, idSticker, EndUpPoint));
        }
    }

    /// <summary>
    /// Math variant: it sends no Firebase event, user id or sticker id, has no category check, and
    /// always starts the request.
    /// </summary>
    private void UpPointToServer_MATH() {
        //Start tinh so bai free per day
        if (!DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath &&
            !DataManager.Instance.jalnenixMathConfig.isPartCurrentCompleteMath) {
            DataManager.Instance.SaveNumLessonFreeUser();
        }

        string profileId =
            PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string levelIdentity = DataManager.Instance.getIdLevel().ToString();
        string unitIdentity = DataManager.Instance.getIdUnit().ToString();
        string lessonIdentity = DataManager.Instance.getIdLesson().ToString();
        string partIdentity = DataManager.Instance.getIdPart().ToString(); 

        float totalpointMath = CalAvgPoint();
        string strTotalpointMath = totalpointMath.ToString();

        // Uses the same unseparated key and overwrite rule as the English path.
        string keyPart = levelIdentity + unitIdentity + lessonIdentity + partIdentity;
        if (!DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(keyPart)) {
            DataManager.Instance.jalnenixDictionary.dicTotalPart.Add(keyPart, strTotalpointMath);
        }
        else {
            DataManager.Instance.jalnenixDictionary.dicTotalPart[keyPart] = strTotalpointMath;
        }

        foreach (var k in DataManager.Instance.jalnenixDictionary.dicTotalPart) {
            Debug.Log("up point: " + k.Key + " " + k.Value);
        }

        string jsonUpPointMath = JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);
        StartCoroutine(APIRequest.instance.ApiUpPoint_MATH(profileId, token, levelIdentity, unitIdentity,
            lessonIdentity, partIdentity, strTotalpointMath, jsonUpPointMath, EndUpPoint));
    }

    /// <summary>
    /// Arithmetic mean of every step's point: steps with 80, 100 and 60 give 240 / 3 = 80. With no
    /// steps, the float division 0 / 0 yields NaN, which is then sent as text.
    /// </summary>
    private float CalAvgPoint() {
        float result = 0f;

        foreach (var p in APIRequest.instance.upPoint.steps.Values) {
            result += p.point;
        }

        return (result / APIRequest.instance.upPoint.steps.Values.Count);
    }

    /// <summary>
    /// Only logs the result flag and the response text.
    /// </summary>
    private void EndUpPoint(bool result, string res2) {
        if (result) {
            Debug.Log("Up point done!!! hearreeeeeeeeeeeeeeeeeeeeeeeeee");
            Debug.Log(res2);
        }
        else {
            Debug.Log("Up point fail!!!");
            Debug.Log(res2);
        }
    }

    private void CheckLocalNotification() {
        // Once the first lesson is flagged complete, none of the milestone checks run.
        if (DataManager.Instance.jalnenixKeyBool.isLession1Car1Complete) return;

        StartCoroutine(CorotineCheckLocalNotification());
    }

    private IEnumerator CorotineCheckLocalNotification() {
        //COMPLETE_PART_1,COMPLETE_PART_2,COMPLETE_PART_3,COMPLETE_LESSION_1
        yield return new WaitForSeconds(0.15f);

        // Milestones apply only to level 1 and to the first lesson of the first unit in the loaded
        // unit data.
        if (DataManager.Instance.getLevel() != 1) yield break;
        if (DataManager.Instance.jalnenixKeyInt.idLesson != APIRequest.instance.dataUnit.data[0].lessons[0].id) yield break;


        // Each milestone has its own PlayerPrefs flag keyed by the enum name, so its action runs
        // only while that flag still reads NO. The Count guards keep the indexed lookups in range
        // when the lesson has fewer parts.
        if (LessonAndPartIdentity.partIdentity.Count >= 1 &&
            DataManager.Instance.getIdPart() == LessonAndPartIdentity.partIdentity[0].partIdentity) {
            Debug.Log("----------------------Complete part 1 Lession 1-----------------");

            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_1.ToString(), DataInfo.NO)
                .Equals(DataInfo.NO)) {
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_PART_1.ToString(), DataInfo.YES);
                CasePushNotificationCtrls.instance.CancelNotification_RequireCompletePart1Lession1();
            }
        }

        if (LessonAndPartIdentity.partIdentity.Count >= 2 &&
            DataManager.Instance.getIdPart() == LessonAndPartIdentity.partIdentity[1].partIdentity) {
            Debug.Log("----------------------Complete part 2 Lession 1-----------------");

            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_2.ToString(), DataInfo.NO)
                .Equals(DataInfo.NO)) {
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_PART_2.ToString(), DataInfo.YES);
                CasePushNotificationCtrls.instance.CancelNotification_RequireCompletePart2Lession1();
            }
        }

        if (LessonAndPartIdentity.partIdentity.Count >= 3 &&
            DataManager.Instance.getIdPart() == LessonAndPartIdentity.partIdentity[2].partIdentity) {
            Debug.Log("----------------------Complete part 3 Lession 1-----------------");

            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_3.ToString(), DataInfo.NO)
                .Equals(DataInfo.NO)) {
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_PART_3.ToString(), DataInfo.YES);
                CasePushNotificationCtrls.instance.CancelNotification_RequireCompletePart3Lession1();
            }
        }

        // Compares against the last entry, so in a one-part lesson the part matches both this
        // check and the part-1 check, and both actions run.
        if (LessonAndPartIdentity.partIdentity.Count >= 1 && DataManager.Instance.getIdPart() ==
            LessonAndPartIdentity.partIdentity[LessonAndPartIdentity.partIdentity.Count - 1].partIdentity) {
            Debug.Log("----------------------Complete part fianal Lession 1-----------------");

            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_LESSION_1.ToString(), DataInfo.NO)
                .Equals(DataInfo.NO)) {
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_LESSION_1.ToString(), DataInfo.YES);
                CasePushNotificationCtrls.instance.SendNotification_RegisterVip();
            }
        }
    }

    /// <summary>
    /// Counts 1, 2 and anything else map to MotSao, HaiSao and BaSao. Setting fxSource.clip and
    /// calling Play replaces whatever clip that source was playing.
    /// </summary>
    public void StarController()
    {
        AnimationStar.SetActive(true);
        if(NumberStar ==1)
        {
            SoundManager.instance.fxSource.clip = MotSao;
            SoundManager.instance.fxSource.Play();
        }
        else if (NumberStar == 2)
        {
            SoundManager.instance.fxSource.clip = HaiSao;
            SoundManager.instance.fxSource.Play();
        }
        else
        {
            SoundManager.instance.fxSource.clip = BaSao;
            SoundManager.instance.fxSource.Play();
        }
    }

    private IEnumerator PlayCharacter()
    {
        // Blocks until the star effect reports isEnd, so the confetti, cheer and character start
        // only after the stars finish.
        yield return new WaitUntil(() => AnimationStar.GetComponent<starFxController>().isEnd);
        PhaoHoaooooo = Instantiate(PhaoHoaGiayPrefab, PhaoHoaGiay.transform);
        // Copies the spawn point's x and y, valid because both objects sit in the same root's
        // local space; z is fixed at 80.
        PhaoHoaooooo.transform.localPosition = new Vector3(
            PointSinhPhaoHoaGiay.localPosition.x,
            PointSinhPhaoHoaGiay.localPosition.y,
            80);
        SoundManager.instance.fxSource.PlayOneShot(cheer);
        Character.SetActive(true);
        
        // After a 0.5 s delay, the character slides to its parent's origin over 0.5 s. The
        // completion callback then starts the squash loop, which repeats forever as a yoyo.
        Character.transform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.5f).SetDelay(0.5f)
        .OnComplete(() => {
            Character.transform.DOScale(new Vector3(0.98f, 1.03f, 1f), 0.15f).SetLoops(-1, LoopType.Yoyo);
            textGoodJob.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBounce);
            // Voice line per count: 1 plays GoodJob, 2 plays Perfect, and anything else plays
            // Excelient.
            if (NumberStar == 1)
            {
                SoundManager.instance.fxSource.clip = GoodJob;
                SoundManager.instance.fxSource.Play();
            }
            else if(NumberStar == 2)
            {
                SoundManager.instance.fxSource.clip = Perfect;
                SoundManager.instance.fxSource.Play();
            }
            else
            {
                SoundManager.instance.fxSource.clip = Excelient;
                SoundManager.instance.fxSource.Play();
            }
        });
    }
    

    private void OnDestroy () {
        // The root has no parent link to this object, so without this call it and the reparented
        // spawn point would outlive the screen.
        Destroy(PhaoHoaGiay);
    }
}
