/*
 * Runs a seasonal envelope event as a scene-persistent singleton. It decides from the day of the
 * year whether the event is open, keeps a persisted count of envelopes the player may open, and
 * draws stickers at random from those not yet unlocked. InitDeviceProfile, reached through
 * CheckAndEnableEvent, must run before the counters mean anything, and SyncListUnlockedFromProfile
 * or Start's empty fallback must fill the available pool before OpenLixi. Each open moves one id
 * from the available list to the unlocked list, reports it to the server and spends one envelope;
 * counters go to PlayerPrefs on every change.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TetEventManager : MonoBehaviour
{
    public GameObject mMainMenu;
    public GameObject mListLixiMenu;
    public GameObject mHomePopup;
    public GameObject mStickerMenu;

    public GameObject mHomeEventIcon, mHomePanel;

    public GameObject mStickerIcon;

    // How much lixi user can open
    int mAvailbleOpen = 0;
    // How much lixi user add in event day
    int mDailyAdded = 0;
    // how much lixi user Daily opened
    int mDailyOpened = 0;

    bool mIsEventAvalable = false;
    bool mIsInitDone = false;

    // Lixi opended
    List<int> mListUnlocked = new List<int>();
    /// <summary>
    /// Ids from mListSticker that are not in mListUnlocked; OpenLixi draws from here.
    /// </summary>
    List<int> mListAvailable = new List<int>();

    public static TetEventManager Instance;

    #region Sprite Lixi
    // List sticker ID
    public List<int> mListSticker = new List<int>();
    // List Sticker image
    public List<Sprite> mListStickerSprite = new List<Sprite>();
    #endregion


    int mUnpinSticker = -1;

    private TetEventManager()
    {
    }

    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A later copy removes only its own component; its GameObject stays.
            Destroy(this);
        }
    }

    public void OnEventShow(bool isShow)
    {
        mHomePanel.SetActive(!isShow);
        mHomeEventIcon.SetActive(!isShow);
    }

    public Sprite GetStickerByID(int id)
    {
        // Sticker ids double as indexes into mListStickerSprite; an id at or past the list's end
        // yields null.
        if (id >= mListStickerSprite.Count)
        {
            return null;
        }
        return mListStickerSprite[id];
    }

    public void OnClickHomeIcon()
    {
        OnEventShow(true);

        // When every sticker is already unlocked, the envelope menu is skipped and the sticker
        // album opens instead.
        if (IsUnlockedAll())
        {
            mStickerMenu.SetActive(true);
            return;
        }
        mMainMenu.SetActive(true);
    }
    public void InitDeviceProfile()
    {
        int yearday = DateTime.Now.DayOfYear;
        // The event runs between these days of the year
        if (yearday>=35 && yearday<=51)
        {
            mIsEventAvalable = true;
        }
        else
        {
            mIsEventAvalable = false;
        }

        if (mIsEventAvalable)
        {
            mAvailbleOpen = PlayerPrefs.GetInt("EvetTetAvailable", 0);
            mDailyAdded = PlayerPrefs.GetInt("DailyAdded", 0);
            mDailyOpened = PlayerPrefs.GetInt("DailyOpended", 0);
            // A stored RewardDay that differs from today's day of year means a new day. One
            // envelope is granted (still capped at 2), the popup shows, and both daily counters
            // restart at 0. E.g. stored 40, today 41, one envelope left: the count becomes 2.
            if (PlayerPrefs.GetInt("RewardDay", 0) != yearday)
            {
                ChangeAvalableOpen(1);
                mHomePopup.SetActive(true);
                PlayerPrefs.SetInt("RewardDay", yearday);
                mDailyAdded = 0;
                mDailyOpened = 0;
                PlayerPrefs.SetInt("DailyAdded", mDailyAdded);
                PlayerPrefs.SetInt("DailyOpended", mDailyOpened);
            }
        }

        mIsInitDone = true;
    }

    public int GetDailyOpned()
    {
        return mDailyOpened;
    }
    public void SyncListUnlockedFromProfile(List<int> l)
    {
        mListUnlocked.Clear();
        mListAvailable.Clear();
        foreach (var item in l)
        {
            mListUnlocked.Add(item);
        }
        // Keeps mListSticker's order; ids in l that are not event stickers still count toward
        // mListUnlocked.Count.
        foreach(var item in mListSticker)
        {
            if (!mListUnlocked.Contains(item))
            {
                mListAvailable.Add(item);
            }
        }
    }
    public int GetDailyAddValue()
    {
        return mDailyAdded;
    }

    public void Add1MoreValue()
    {
        // Only the first call per reward day adds an envelope, because mDailyAdded returns to 0
        // only in InitDeviceProfile.
        if (mDailyAdded == 0)
        {
            mDailyAdded++;
            ChangeAvalableOpen(1);
            PlayerPrefs.SetInt("DailyAdded", mDailyAdded);
        }
    }

    public void Sub1MoreValue()
    {
        ChangeAvalableOpen(-1);
        mDailyOpened++;
        PlayerPrefs.SetInt("DailyOpended", mDailyOpened);
    }

    public bool IsEventAvalable()
    {
        // When Define.isVietNamVersion() returns false, the event reports off regardless of the
        // date.
        if (!Define.isVietNamVersion())
        {
            return false;
        }
        return mIsEventAvalable;
    }
    public void UnlockSticker(int id)
    {
        
    }

    public List<int> GetListStickerUnlocked()
    {
        return mListUnlocked;
    }

    #region Unpin sticker
    public int GetUnpinSticker()
    {
        return mUnpinSticker;
    }

    public void ResetUnpinSticker()
    {
        mUnpinSticker = -1;
    }
    #endregion

    public bool IsStickerUnlocked(int id)
    {
        if (mListUnlocked == null || mListUnlocked.Count == 0)
        {
            return false;
        }
        return mListUnlocked.Contains(id);
    }

    void ChangeAvalableOpen(int changeValue)
    {
        mAvailbleOpen += changeValue;
        // Keeps the count within 0..2 and persists it; e.g. 2 + 1 stays 2 and 0 - 1 stays 0.
        mAvailbleOpen = Mathf.Clamp(mAvailbleOpen, 0, 2);
        PlayerPrefs.SetInt("EvetTetAvailable", mAvailbleOpen);
    }

    public int GetAvailableOpen()
    {
        return mAvailbleOpen;
    }

    public List<int> GetListSticker()
    {
        return mListSticker;
    }

    void Start()
    {
        // Without a profile sync before Start, an empty unlocked list makes every event sticker
        // available.
        if (mListAvailable.Count == 0)
        {
            List<int> lst = new List<int>();
            SyncListUnlockedFromProfile(lst);
        }
    }

    public void CheckAndEnableEvent()
    {
        // Initialization runs once; later calls only re-check availability.
        if (!mIsInitDone)
        {
            InitDeviceProfile();
        }

        if (!IsEventAvalable())
        {
            mMainMenu.SetActive(false);
            mListLixiMenu.SetActive(false);
            mHomePopup.SetActive(false);
            mStickerIcon.SetActive(false);
            return;
        }
        mStickerIcon.SetActive(true);
    }

    public void ActiveMainEventMenu(bool isActive)
    {
        if (IsEventAvalable())
        {
            mMainMenu.SetActive(isActive);
        }
    }

    public bool IsUnlockedAll()
    {
        // Compares counts only, so an empty mListSticker makes this true.
        if (mListSticker.Count <= mListUnlocked.Count)
        {
            return true;
        }
        return false;
    }

    public int OpenLixi()
    {
        if (mListSticker.Count <= mListUnlocked.Count)
        {
            return -1;
        }
        // The integer Random.Range excludes its upper bound, so any index of mListAvailable can be
        // picked.
        int randIndex = UnityEngine.Random.Range(0, mListAvailable.Count);
        int stickerId = mListAvailable[randIndex];
        mListAvailable.Remove(stickerId);
        mListUnlocked.Add(stickerId);
        mUnpinSticker = stickerId;
        // A missing profile id is sent as "-1".
        string userId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        Debug.Log(" TetEvent unlock + " + stickerId);

        // Call api to unlock
        StartCoroutine(APIRequest.instance.ApiTetUpSticker(userId, token, stickerId, OnUploadStickerIDCallback));

        // Reduce avalable lixi
        Sub1MoreValue();
        return stickerId;
    }

    public void OnUploadStickerIDCallback(bool statue)
    {

    }
}
