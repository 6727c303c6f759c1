/*
 * Drives one lesson button on the home roadmap: FillStar turns the saved score for the lesson's
 * key into one to three stars, and OnClickLesson decides whether a tap opens the lesson, shows a
 * limit or unlock popup, or sends the user to the parent screen. Before deciding, a click copies
 * the lesson's ids, sticker and type into DataManager's shared key objects. The limit rules come
 * from server config, through GetMaxLessonToStudy and GetLevelLockLesson, and from PlayerPrefs
 * counters and flags. GioiHanViecHoc handles lessons that are not yet completed. Opening means
 * either requesting the lesson's parts through HomeManager or, for type 4, loading the VideoCall
 * scene through CheckPermission and OpenLorrorixCall.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Home_Lesson : MonoBehaviour
{
	public Image imgLesson;
	public Text nameLesson;
	public Text DesLesson;
	public int idLesson;
	/// <summary>
	/// idLevel, idUnit and idLesson together form keyLesson and are copied into DataManager on
	/// click. idLevel also selects the profile's finished-lesson list in GioiHanViecHoc.
	/// </summary>
	public int idLevel;
	public int idUnit;
	public int idTopic;
	public int mStickerId;
	public GameObject LockAndStar;
	public GameObject lockOrPhone;
	public GameObject StarEnable;
	/// <summary>
	/// Built by FillStar and keeps its last value until FillStar runs again.
	/// </summary>
	public string keyLesson;
	/// <summary>
	/// Set only when a saved score exists; otherwise it keeps its earlier value.
	/// </summary>
	public float scoreLesson;
	/// <summary>
	/// Once the config limit check passes, a completed lesson opens directly in every user branch
	/// of OnClickLesson, while an incomplete one goes to GioiHanViecHoc, a popup or the parent
	/// screen.
	/// </summary>
	public bool isLessonCompleted;
	public GameObject banTayHuongDan;
	public string lesson_code;
	/// <summary>
	/// Types 2 and 3 change how many ancestors up indexMoveBackPart is read from. Type 4 opens the
	/// VideoCall scene instead of requesting parts.
	/// </summary>
	public int mTypeLesson;
	/// <summary>
	/// Position used by the config limit check and by the trial check that applies only to index 5.
	/// </summary>
	public int indexLesson;
	public string nameActivity;
	public string urlSticker;

	void Start()
	{
		// Compares the parent's position with the grandparent's child count. For example, with 4
		// slots the parent at index 3 is last (3 + 1 == 4), so its first child is hidden, while
		// every earlier slot shows it.
		var index = transform.parent.GetSiblingIndex();
		if (index + 1 == transform.parent.parent.childCount)
		{
			transform.parent.GetChild(0).gameObject.SetActive(false);
		}
		else
		{
			transform.parent.GetChild(0).gameObject.SetActive(true);
		}
	}

	public void FillStar()
	{
		// The key is the three ids joined by "_", so level 1, unit 12 and level 11, unit 2 keep
		// their own saved scores.
		keyLesson = idLevel.ToString() + "_" + idUnit.ToString() + "_" + idLesson.ToString();
		// Runs only when the progress dictionary has this key; with no saved score the lock, stars
		// and text colors stay as they were.
		if (DataManager.Instance.jalnenixDictionary.dicTotalLesson.ContainsKey(keyLesson))
		{
			if (banTayHuongDan != null)
			{
				banTayHuongDan.SetActive(false);
			}
			LockAndStar.SetActive(true);
			LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
			LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
			nameLesson.color = new Color32(53, 74, 84, 255);
			DesLesson.color = new Color32(53, 74, 84, 255);
			// The stored string is parsed for each comparison, and a value float.Parse cannot read
			// throws here. A score of 30 gives one star, 55 gives two, and 80 or more gives three,
			// because the middle band is open at both ends.
			if (float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalLesson[keyLesson]) <= 30f)
			{
				StarEnable.transform.GetChild(0).gameObject.SetActive(true);
				StarEnable.transform.GetChild(1).gameObject.SetActive(false);
				StarEnable.transform.GetChild(2).gameObject.SetActive(false);
			}
			else if (float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalLesson[keyLesson]) > 30f
				&& float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalLesson[keyLesson]) < 80f)
			{
				StarEnable.transform.GetChild(0).gameObject.SetActive(true);
				StarEnable.transform.GetChild(1).gameObject.SetActive(true);
				StarEnable.transform.GetChild(2).gameObject.SetActive(false);
			}
			else
			{
				StarEnable.transform.GetChild(0).gameObject.SetActive(true);
				StarEnable.transform.GetChild(1).gameObject.SetActive(true);
				StarEnable.transform.GetChild(2).gameObject.SetActive(true);
			}
			scoreLesson = float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalLesson[keyLesson]);
		}
	}
	public int mPreviousClickedLesson = -1;
	public void OnClickLesson()
	{
        Debug.Log("[OCL]start");
		// The parent-gate check runs before the network test, so it happens even when offline.
		HomeManager.instance.CheckParentGate(this);
        Debug.Log("Onclick lession: " + idLesson);
        // Everything below needs a connection; offline, the only result is a popup with the
        // localized disconnection message.
        if(CheckInternetConnection.CheckConnectionNow())
        {
            // Compares this button with the first entry of HomeManager's lesson list, so
            // isInFirstLesson is true only for that button.
            if (this.gameObject == HomeManager.instance.listLesson[0])
            {
                DataManager.Instance.jalnenixConfigL1.isInFirstLesson = true;
            }
            else
            {
                DataManager.Instance.jalnenixConfigL1.isInFirstLesson = false;
            }
            SoundManager.instance.PlayFxSound("roadmap_onclick");
            DataManager.Instance.jalnenixKeyString.urlSticker = urlSticker;
            DataManager.Instance.jalnenixKeyInt.idTopic = idTopic;
            DataManager.Instance.jalnenixKeyInt.idSticker = mStickerId;
            DataManager.Instance.jalnenixKeyBool.isLessonComplete = isLessonCompleted;
            Debug.Log("[OCL] jalnenixKeyInt.mTypeLesson: " + mTypeLesson);
            // Types 2 and 3 sit one level shallower in the hierarchy, so their section index is
            // the sibling index three parents up rather than four. The same index is copied into
            // AppConfig below.
            if (mTypeLesson == 2 || mTypeLesson == 3)
            {
                DataManager.Instance.jalnenixKeyInt.indexMoveBackPart = this.gameObject.transform.parent.parent.parent.GetSiblingIndex();
            }
            else
            {
                DataManager.Instance.jalnenixKeyInt.indexMoveBackPart = this.gameObject.transform.parent.parent.parent.parent.GetSiblingIndex();
            }
            AppConfig.GetInstance().indexSessionSelected = DataManager.Instance.jalnenixKeyInt.indexMoveBackPart;
            Debug.Log("[OCL] mTypeLesson2: " + mTypeLesson);
            DataManager.Instance.jalnenixKeyInt.mTypeLesson = mTypeLesson;
            int maxLessonCanLearn = GetMaxLessonToStudy(DataManager.Instance.getLevel());
            int levelLockLesson = GetLevelLockLesson();
            Debug.Log($"[maxLess] num{maxLessonCanLearn}");
            Debug.Log($"[maxLess] levelLockLesson{levelLockLesson}");
            Debug.Log($"[maxLess] indexLesson{indexLesson}");
            // A click is blocked when the level has a limit, this lesson's position is at or past
            // it, and the lock level reaches the current level. Example: at level 2 with
            // API_LESSON_LIMIT_NEW 5 and LEVEL_LOCK_LESSON 3, indexLesson 5 or more is blocked; at
            // level 4 the lock level 3 is lower, so nothing is blocked.
            if (maxLessonCanLearn != -1 && indexLesson >= maxLessonCanLearn && levelLockLesson >= DataManager.Instance.getLevel())
            {
                Debug.Log($"[maxLess]2 num");
                Instantiate(HomeManager.instance.panelToCategory, HomeManager.instance.canvas2.transform).GetComponent<CategoryPopUpNotifyLocked>().ShowLimitContent();
                if (Define.isVietNamVersion())
                {
                    SoundManager.instance.StopfxSource();
                    SoundManager.instance.PlayFxSound(SoundManager.instance.GO_TO_CATEGORY_NOW);
                }
                HomeManager.instance.Loadding1.SetActive(false);
                // Returning here leaves PreviousLessonClick unchanged, because the save happens
                // only at the end of the other branch.
                return;
            } else
            {
                Debug.Log($"[maxLess]3 num");
                var dateTimeNow = System.DateTime.Now.Date;
                // Read before this click is saved, so the part-request steps below compare
                // idLesson with the lesson clicked last time and clear cached game data only when
                // it changes.
                DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked = PlayerPrefs.GetInt("PreviousLessonClick", -1);
                DataManager.Instance.jalnenixKeyInt.idLevel = idLevel;
                DataManager.Instance.jalnenixKeyInt.idLesson = idLesson;
                DataManager.Instance.jalnenixKeyInt.idUnit = idUnit;
                SoundManager.instance.PlayFxSound("roadmap_onclick");
                // VIP users open completed lessons directly; incomplete ones go to GioiHanViecHoc.
                if (Define.isUserVip())
                {
                    if (isLessonCompleted == true)
                    {
                        if (banTayHuongDan != null)
                        {
                            banTayHuongDan.SetActive(false);
                        }
                        // This is the opening step repeated across the branches. Type 4 goes
                        // through CheckPermission to the VideoCall scene, and every other type
                        // shows the loader and asks HomeManager for the lesson's parts.
                        if (mTypeLesson != 4)
                        {
                            HomeManager.instance.Loadding1.SetActive(true);
                            HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                            if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                            {
                                Debug.Log($"[download] ClearAllDataGamesWithout:{idLesson}");
                                HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                            }
                        }
                        else
                        {
                            StartCoroutine(CheckPermission(OpenLorrorixCall));
                        }
                    }
                    else
                    {
                        GioiHanViecHoc();
                    }
                }
                else
                {
                    // For a non-VIP user with the parent-gate flag set, an incomplete lesson opens
                    // the parent info screen with 10, and a completed one opens as in the VIP
                    // path.
                    if (DataManager.Instance.jalnenixKeyBool.checkParentGate == true)
                    {
                        if (isLessonCompleted == false)
                        {
                            HomeManager.instance.OnClickInfoParent(10);
                        }
                        else
                        {
                            if (isLessonCompleted == true)
                            {
                                if (banTayHuongDan != null)
                                {
                                    banTayHuongDan.SetActive(false);
                                }
                                if (mTypeLesson != 4)
                                {
                                    HomeManager.instance.Loadding1.SetActive(true);
                                    HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                                    if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                                    {
                                        Debug.Log($"[download] ClearAllDataGamesWithout:{idLesson}");
                                        HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                                    }
                                }
                                else
                                {
                                    StartCoroutine(CheckPermission(OpenLorrorixCall));
                                }
                            }
                            else
                            {
                                GioiHanViecHoc();
                            }
                        } 
                    }
                    else
                    {
                        // This trial check applies only to the lesson at index 5, only while it is
                        // incomplete, and only while a trial unlock time is stored.
                        if (indexLesson == 5 && isLessonCompleted == false && (PlayerPrefs.GetString("TimeUnlockUnitTraial") != ""))
                        {
                            var dateTimeTraialUnLock = System.Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockUnitTraial"));
                            // dateTimeNow is today's date at midnight, and TimeSpan.Days
                            // truncates. A stored time of yesterday 15:00 gives 9 hours, so Days
                            // is 0 and the popup shows. A time two days ago at 15:00 gives 1 day 9
                            // hours, so the lesson proceeds.
                            System.TimeSpan timeSpan = dateTimeNow.Subtract(dateTimeTraialUnLock);
                            if (timeSpan.Days < 1)
                            {
                                // Thai and Indonesian builds show HomeManager's own popup; other
                                // builds show the unlock-limit panel with its sound.
                                if (Define.isThailanVersion() || Define.isIndoVersion())
                                {
                                    SoundManager.instance.StopfxSource();
                                    HomeManager.instance.ShowPopupForUserFreeThai();
                                } else
                                {
                                    Instantiate(HomeManager.instance.PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform).GetComponent<PanelPopUpThongBaoUnLock>().OpenLimitPopup();
                                    SoundManager.instance.StopfxSource();
                                    SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA_BAI_HOC);
                                }
                            }
                            else
                            {
                                // Clearing the stored time makes later clicks skip this trial
                                // check entirely, since the check needs a non-empty value.
                                PlayerPrefs.SetString("TimeUnlockUnitTraial", "");
                                if (isLessonCompleted == true)
                                {
                                    if (banTayHuongDan != null)
                                    {
                                        banTayHuongDan.SetActive(false);
                                    }
                                    if (mTypeLesson != 4)
                                    {
                                        HomeManager.instance.Loadding1.SetActive(true);
                                        HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                                        if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                                        {
                                            Debug.Log($"[download] ClearAllDataGamesWithout:{idLesson}");
                                            HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                                        }
                                    }
                                    else
                                    {
                                        StartCoroutine(CheckPermission(OpenLorrorixCall));
                                    }
                                }
                                else
                                {
                                    GioiHanViecHoc();
                                }
                            }
                        }
                        else
                        {
                            // cho bai hoc tren trial
                            if (isLessonCompleted == true)
                            {
                                if (banTayHuongDan != null)
                                {
                                    banTayHuongDan.SetActive(false);
                                }
                                if (mTypeLesson != 4)
                                {
                                    HomeManager.instance.Loadding1.SetActive(true);
                                    HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                                    if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                                    {
                                        Debug.Log($"[download] ClearAllDataGamesWithout:{idLesson}");
                                        HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                                    }
                                }
                                else
                                {
                                    StartCoroutine(CheckPermission(OpenLorrorixCall));
                                }
                            }
                            else
                            {
                                GioiHanViecHoc();
                            }
                        }

                    }
                }
                // Saved after the branches so the comparisons above used the earlier value.
                // PlayerPrefs keeps it across sessions for the read at the start of the next
                // click.
                DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked = idLesson;
                PlayerPrefs.SetInt("PreviousLessonClick", DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked);
            }
           
        }
        else
        {
            var inforNetworkDisconnectedPannel = Instantiate(HomeManager.instance.PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform);
            inforNetworkDisconnectedPannel.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            inforNetworkDisconnectedPannel.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = Lean.Localization.LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
	}

	/// <summary>
	/// Decides, for an incomplete lesson, between a weekly-limit popup and opening the lesson. The
	/// decision uses the PlayerPrefs counter TongSoNgayUnLock for the current level.
	/// </summary>
	public void GioiHanViecHoc()
    {
        var isSetLimited = false;
        // For type 4, isSetLimited becomes true when every lesson of the unit except the last is
        // in the level's finished list. Example: a unit of 4 lessons with the first 3 finished
        // gives count 3 == 3. A unit with one lesson runs the loop zero times and is also set.
        if (mTypeLesson == 4)
        {
            var focusUnit = APIRequest.instance.dataUnit.data.Find(a => a.info.id == idUnit);
            var count = 0;
            for (int i = 0; i < focusUnit.lessons.Count - 1; i++)
            {
                // Finished ids are held as strings, so each lesson id is converted before
                // comparing.
                if(APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished.Exists(x => x.Equals(focusUnit.lessons[i].id.ToString())))
                {
                    count++;
                }
            }
            if (count == (focusUnit.lessons.Count - 1))
            {
                isSetLimited = true;
            }
        }


        // A missing counter reads as 100, so with no stored value the lesson always opens; the
        // limit rules apply only when a stored value is below 5.
        if (PlayerPrefs.GetInt("TongSoNgayUnLock" + DataManager.Instance.getIdLevel(), 100) < 5)
        {
            // && binds tighter than ||, so this matches types 0 or 1, or type 4 when isSetLimited
            // is false. Every other case opens the lesson in the else below.
            if (mTypeLesson == 0 || mTypeLesson == 1 || mTypeLesson == 4 && !isSetLimited)
            {
                
                // At levels 1 and 2 the popup shows once: SHOW_CATEGORY_NEXT_LESSON is then set to
                // YES, and later clicks open the lesson. Above level 2 the popup shows on every
                // click.
                if (DataManager.Instance.getLevel() <= 2)
                {
                    var value_1 = PlayerPrefs.GetString(DataInfo.SHOW_CATEGORY_NEXT_LESSON, DataInfo.NO);
                    Debug.Log($"ALEX unlock part: {value_1}");
                    if (value_1.Equals(DataInfo.NO))
                    {
                        Instantiate(HomeManager.instance.panelToCategory, HomeManager.instance.transform).GetComponent<CategoryPopUpNotifyLocked>().ShowLimitWeek();

                        if (Define.isVietNamVersion())
                        {
                            SoundManager.instance.StopfxSource();
                            SoundManager.instance.PlayFxSound(SoundManager.instance.GO_TO_CATEGORY_NOW);
                        }
                        HomeManager.instance.Loadding1.SetActive(false);
                        // The reminder is attempted only while a DemoSendNotify instance exists.
                        if (DemoSendNotify.instance != null) SendNotifyStudyUnlock();
                        PlayerPrefs.SetString(DataInfo.SHOW_CATEGORY_NEXT_LESSON, DataInfo.YES);
                    }

                    else
                    {
                        SoundManager.instance.PlayFxSound("roadmap_onclick");
                        DataManager.Instance.jalnenixKeyInt.idLevel = idLevel;
                        DataManager.Instance.jalnenixKeyInt.idLesson = idLesson;
                        DataManager.Instance.jalnenixKeyInt.idUnit = idUnit;

                        if (mTypeLesson != 4)
                        {
                            HomeManager.instance.Loadding1.SetActive(true);
                            HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                            if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                            {
                                Debug.Log($"[download] ClearAllDataGamesWithout:{idLesson}");
                                HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                            }
                        }
                        else
                        {
                            StartCoroutine(CheckPermission(OpenLorrorixCall));
                        }
                    }

                }
                else
                {
                    Instantiate(HomeManager.instance.panelToCategory, HomeManager.instance.transform).GetComponent<CategoryPopUpNotifyLocked>().ShowLimitWeek();
                    if (Define.isVietNamVersion())
                    {
                        SoundManager.instance.StopfxSource();
                        SoundManager.instance.PlayFxSound(SoundManager.instance.GO_TO_CATEGORY_NOW);
                    }
                    HomeManager.instance.Loadding1.SetActive(false);
                    if (DemoSendNotify.instance != null) SendNotifyStudyUnlock();
                }
            }
            else
            {
                SoundManager.instance.PlayFxSound("roadmap_onclick");
                DataManager.Instance.jalnenixKeyInt.idLevel = idLevel;
                DataManager.Instance.jalnenixKeyInt.idLesson = idLesson;
                DataManager.Instance.jalnenixKeyInt.idUnit = idUnit;

                if (mTypeLesson != 4)
                {
                    HomeManager.instance.Loadding1.SetActive(true);
                    HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                    if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                    {
                        Debug.Log($"[download] ClearAllDataGamesWithout:{idLesson}");
                        HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                    }
                }
                else
                {
                    StartCoroutine(CheckPermission(OpenLorrorixCall));
                }

            }

        }
        else
        {
            // When the counter is 5 or more, or missing, the ids are stored and the lesson opens.
            SoundManager.instance.PlayFxSound("roadmap_onclick");
            DataManager.Instance.jalnenixKeyInt.idLevel = idLevel;
            DataManager.Instance.jalnenixKeyInt.idLesson = idLesson;
            DataManager.Instance.jalnenixKeyInt.idUnit = idUnit;

            if (mTypeLesson != 4)
            {
                HomeManager.instance.Loadding1.SetActive(true);
                HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                {
                    Debug.Log($"[download] ClearAllDataGamesWithout:{idLesson}");
                    HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                }
            }
            else
            {
                StartCoroutine(CheckPermission(OpenLorrorixCall));
            }

        }
    }
    /// <summary>
    /// Waits one frame, then always passes 2 to the callback, so OpenLorrorixCall takes its
    /// positive path and leaves isShowCam as it was.
    /// </summary>
    IEnumerator CheckPermission(System.Action<int> action)
    {
        yield return null;
        action(2);
    }

    private void OpenLorrorixCall(int resultInput)
    {
        // Only positive results load the call scene, and only 1 also sets the camera flag.
        if (resultInput > 0)
        {
            VideoLorrorixCall.idLevel = idLevel;
            VideoLorrorixCall.idUnit = idUnit;
            VideoLorrorixCall.idLesson = idLesson;

            if (resultInput == 1)
            {
                VideoLorrorixCall.isShowCam = true;
            }
            UsingFirebaseAnalytic.instance.JalnenixCallClick(0);

            // The static ids are set before the scene load, and VideoCall is stored as the next
            // scene for the loading scene.
            ShowLoadingController.nextScene = "VideoCall";
            Define.loadScene(Define.SCENE_SHOW_LOADING_MAIN);

        }
    }

	private void OpenSettings()
    {

    }

    /// <summary>
    /// Handles a tap on a locked lesson. With checkVipDay set, it shows the plain lock popup and
    /// sound; otherwise it uses the same regional split as the trial check in OnClickLesson.
    /// </summary>
    public void OnClickLessonUnLock()
    {
        if (DataManager.Instance.jalnenixKeyBool.checkVipDay == true)
        {
            Instantiate(HomeManager.instance.PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform).GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);
        }
        else
        {
            if (Define.isThailanVersion() || Define.isIndoVersion())
            {
                SoundManager.instance.StopfxSource();
                HomeManager.instance.ShowPopupForUserFreeThai();
            } else
            {
                Instantiate(HomeManager.instance.PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform).GetComponent<PanelPopUpThongBaoUnLock>().OpenLimitPopup();
                SoundManager.instance.StopfxSource();
                SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA_BAI_HOC);
            }
        }
    }

    private void SendNotifyStudyUnlock()
    {
        // A missing count reads as 0, so the reminder is sent unless the stored value is exactly
        // 1. This method reads the count but never changes it.
        int numberNotiStudyUnlock = PlayerPrefs.GetInt("SendNotiStudyUnlock", 0);
        if (numberNotiStudyUnlock != 1)
        {
            DemoSendNotify.instance.SendStudyReminderAfterLock();
        }

    }

    /// <summary>
    /// Returns a level's lesson limit from server config, or -1, meaning no limit, when config is
    /// not loaded or the level is 0 or less. Levels 1 to 3 use fixed keys, while level 4 and up
    /// build the key; for example, level 5 reads API_LESSON_LIMIT_LV5. Single throws when the key
    /// is missing or repeated, and int.Parse throws on a non-numeric value.
    /// </summary>
    private int GetMaxLessonToStudy(int level) {
        Debug.Log($"[GetMaxLessonToStudy] level{level}");
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            var listConfig = APIRequest.instance.dataConfig.data.configs;
            switch (level)
            {
                case 1: return int.Parse(listConfig.Single(a => a.key.Equals("API_LESSON_LIMIT")).value);
                case 2: return int.Parse(listConfig.Single(a => a.key.Equals("API_LESSON_LIMIT_NEW")).value);
                case 3: return int.Parse(listConfig.Single(a => a.key.Equals("API_LESSON_LIMIT_LV3")).value);
                default: if (level >= 4)
                        {
                            string key = $"API_LESSON_LIMIT_LV{level}";
                            var node = listConfig.Single(a => a.key.Equals(key));
                            Debug.Log($"[node] value:{node.value}");
                            return int.Parse(node.value);
                        }
                        return -1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the first LEVEL_LOCK_LESSON value, or 1 when config is absent or has no such key.
    /// With 1, the limit check in OnClickLesson can block only at level 1.
    /// </summary>
    private int GetLevelLockLesson()
    {
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            foreach(NodeConfig config in APIRequest.instance.dataConfig.data.configs)
            {
                if (config.key.Equals("LEVEL_LOCK_LESSON"))
                {
                    return int.Parse(config.value);
                }
            }
        }
        return 1;
    }
}
