/*
 * Holds app-wide constants and static helpers: scene names, daily limits, subject and language
 * checks, fixed platform answers, scene loading with cache and memory cleanup, star scoring,
 * external page links and level id mapping. Remote images go through LoadImage, which builds a
 * local path under persistentDataPath from the URL. If a file is already cached there, LoadImage
 * shows it; otherwise DownloadImage runs a coroutine that saves the bytes with SaveImage and reads
 * them back with LoadImageByte before showing them. checkNewDay keeps per-day counters in both
 * PlayerPrefs and DataManager. The subject, VIP, download and daily-counter helpers need
 * DataManager.Instance to exist when they are called.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Lean.Localization;
using System.Collections;

public class Define{
	/// <summary>
	/// Each of these strings is passed to SceneManager by name, so it must match a scene name
	/// included in the build.
	/// </summary>
	public static String SCENE_CALCULATE_POINT = "CalculatePoint";
	public static String SCENE_CATEGORIES = "Categories";
	public static String SCENE_CATEGORY_DETAILS = "CategoryDetail";
	public static String SCENE_FIRST_SCENE = "FirstScene";
	public static String SCENE_GAME = "Game";
	public static String SCENE_GAME_EXTRA_SCENE = "GameExtraScene";
	public static String SCENE_GAMEPLAY = "GamePlay";
	public static String SCENE_HOME = "Home";
	public static String SCENE_HOME_LEVEL = "HomeLevel";
	public static String SCENE_HOME_LIVE_CLASS = "HomeLiveClass";
	public static String SCENE_HOME_ACCOUNT = "HomeAccount";
	public static String SCENE_HOME_STICKER = "HomeSticker";
	public static String SCENE_MINIGAME = "MiniGame";
	public static String SCENE_MINIGAME_FRAMEWORK = "MiniGameFrameworkDemo";
	public static String SCENE_PART_RATING = "PartRating";
	public static String SCENE_PC_LOGIN = "PCLogin";
	public static String SCENE_REPLAY = "Replay";
	public static String SCENE_SCENE_DEMO = "SceneDemo";
	public static String SCENE_SHOW_LOADING = "ShowLoading";
	public static String SCENE_SHOW_LOADING_MAIN = "ShowLoadingMain";
	public static String SCENE_SPLASH = "SplashScene";
	public static String SCENE_TEST_GAME_CATEGORY = "TestGameCategory";
	public static String SCENE_VIDEO_CALL = "VideoCall";
	public static String SCENE_MATH = "Math";

    /// <summary>
    /// checkNewDay uses this to reset the number of free math parts for non-VIP users at the start
    /// of each new day.
    /// </summary>
    public static int MAX_GAME_PER_DAY_USER_FREE = 2;
    public static int MAX_GAME_PER_DAY_CATEGORY = 5;

    public static LorrorixStaticClass lorrorixStatic;
    
    public class LorrorixStaticClass : MonoBehaviour
    {

    }

    /// <summary>
    /// The chosen subject is stored on the shared DataManager state, so isBabilaEnglish and
    /// isBabilaMath read whatever was set last.
    /// </summary>
    public static void SetJalnenixEnglish() {
        DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
    }

    public static void SetJalnenixMath()
    {
        DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
    }

    public static bool isBabilaEnglish() {
        if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH) {
            return true;
        }
        return false;
    }

    public static bool isBabilaMath()
    {
        if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return true;
        }
        return false;
    }

    public static string getVersionBuild(){
        return Application.version;
    }

    public static bool isVietNamVersion() {
        // These checks compare the exact language name that LeanLocalization reports, so any other
        // spelling or casing gives false.
        return LeanLocalization.CurrentLanguage.Equals ("Vietnamese");
    }

    public static bool isThailanVersion() {
        return LeanLocalization.CurrentLanguage.Equals ("Thai");
    }

    public static bool isIndoVersion()
    {
        return LeanLocalization.CurrentLanguage.Equals("Indonesian");
    }

    public static bool isSpanish()
    {
        return LeanLocalization.CurrentLanguage.Equals("Spanish");
    }

    public static string getOSVersion(){
        return SystemInfo.operatingSystem;
    }

	public static bool isNetworkError(){
		return Application.internetReachability == NetworkReachability.NotReachable;
	}

    /// <summary>
    /// The model is lowercased before the prefix test, so a model string such as "iPad8,1" gives
    /// true.
    /// </summary>
    public static bool IsIpad()
    {
        if (SystemInfo.deviceModel.ToLower().StartsWith("ipad"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each platform predicate returns a fixed value whatever device the app runs on: only isPC
    /// gives true.
    /// </summary>
    public static bool isAndroid()
    {
        return false;
    }

    public static bool isiOS(){
		return false;
	}

	public static bool isPC(){
			return true;
	}

    public static bool isEditor()
    {
        return false;
    }

    public static bool isExistPath(string url)
    {
      return File.Exists(url);           
    }

    /// <summary>
    /// The coroutine is hosted on DataManager.Instance, so it stops if that object is destroyed
    /// before the request finishes.
    /// </summary>
    public static void DownloadImage(string url, string pathSave, GameObject obj = null)
    {
        WWW www = new WWW(url);
        DataManager.Instance.StartCoroutine(DownloadImageProgress(www, pathSave, obj));
    }
    public static IEnumerator DownloadImageProgress(WWW www, string savePath, GameObject obj)
    {
        yield return www;

        // The Image stays hidden from the moment the request ends, and it is shown again only on
        // success, so a failed download leaves it hidden.
        if (obj != null)
        {
            obj.GetComponent<Image>().enabled = false;
        }
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Success: " + savePath);
            // The bytes are written to disk first and then read back from savePath, so the sprite
            // always comes from the saved file rather than straight from the response.
            SaveImage(savePath, www.bytes);
            if (obj != null)
            {
                byte[] textureBytes = LoadImageByte(savePath);
                // The 2x2 size is a placeholder, because LoadImage resizes the texture to the
                // decoded image.
                Texture2D myTexture = new Texture2D(2, 2);
                myTexture.LoadImage(textureBytes);
                myTexture.Compress(true);
                // A pivot of (1,1)/2 puts the pivot at the centre, (0.5, 0.5).
                Sprite mySprite = Sprite.Create(myTexture, new Rect(0.0f, 0.0f, myTexture.width, myTexture.height), new Vector2(1.0f, 1.0f) / 2.0f);

                Image imgDisplay = obj.GetComponent<Image>();
                imgDisplay.sprite = mySprite;
                imgDisplay.enabled = true;// Optionally set it to true
            }
        }
        else
        {
            Debug.Log("Error: " + www.error);
        }
    }
    public static void SaveImage(string path, byte[] imageBytes)
    {
        // The directory is created outside the try block, so an error there is thrown to the
        // caller and not just logged.
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }
        try
        {
            File.WriteAllBytes(path, imageBytes);
        }
        catch (Exception e)
        {
            // The slash replacement changes only the logged text, not the path that was written.
            Debug.LogWarning("Failed To Save Data to: " + path.Replace("/", "\\"));
            Debug.LogWarning("Error: " + e.Message);
        }
    }

    /// <summary>
    /// Returns null when the directory or file is missing or when the read throws, so callers must
    /// check for null.
    /// </summary>
    public static byte[] LoadImageByte(string path)
    {
        byte[] bytes = null;
        
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Debug.LogWarning("Directory does not exist");
            return null;
        }

        if (!File.Exists(path))
        {
            Debug.Log("File does not exist");
            return null;
        }

        try
        {
            bytes = File.ReadAllBytes(path);
            Debug.Log("Loaded Data from: " + path.Replace("/", "\\"));
        }
        catch (Exception e)
        {
            Debug.LogWarning("Failed To Load Data from: " + path.Replace("/", "\\"));
            Debug.LogWarning("Error: " + e.Message);
        }
        return bytes;
    }

    public static void LoadImage(string urlImg, GameObject obj)
    {
        // A null or empty URL does nothing: nothing is downloaded and the Image is left as it is.
        if (string.IsNullOrEmpty(urlImg))
        {
            return;
        }
      
        // A relative URL maps straight under persistentDataPath; for example "/img/a.png" is saved
        // at persistentDataPath + "/img/a.png" and fetched from LocalPathUtils.domain +
        // "/img/a.png".
        string pathSave = Application.persistentDataPath + urlImg; // path on device
        if (!urlImg.Contains("https://"))
        {
            urlImg = LocalPathUtils.domain + urlImg;
        }
        else {
            // parse to path save
            try
            {
                // Dropping the query string makes URLs that differ only in their parameters share
                // one cached file; for example D/img/a.png?v=2, with D being the domain, becomes
                // /img/a.png.
                string[] parts = urlImg.Split('?');
                if (parts.Length >= 1)
                {
                    string domain = LocalPathUtils.domain;
                    string url = parts[0];
                    // Removing the domain leaves only the path part; a full URL on another host
                    // is reduced to its path.
                    url = url.Replace(domain, "");
                    if (url.Contains("://"))
                    {
                        url = new Uri(url).AbsolutePath;
                    }
                    pathSave = Application.persistentDataPath + url; // path on device
                }
            }
            catch (System.Exception) { }
        }

        // Whether to download depends only on whether a file exists at that path, so a cached file
        // is never refreshed here.
        bool existFile = File.Exists(pathSave);
        if (!existFile)
        {
            DownloadImage(urlImg, pathSave, obj);
        }
        else
        {
            if (obj != null)
            {
                byte[] textureBytes = File.ReadAllBytes(pathSave);
                // This cached branch uses a bottom-left pivot and 1 pixel per unit, unlike the
                // centred pivot used after a download, and it leaves the Image's enabled state
                // unchanged.
                Texture2D myTexture = new Texture2D(8, 8);
                myTexture.LoadImage(textureBytes);
                Sprite mySprite = Sprite.Create(myTexture, new Rect(0.0f, 0.0f, myTexture.width, myTexture.height), new Vector2(0f, 0f), 1f);
                Image imgDisplay = obj.GetComponent<Image>();
                imgDisplay.sprite = mySprite;
            }

        }
    }

    public static string getNameScene(){
		string sceneName = SceneManager.GetActiveScene().name;
		return sceneName;
	}
		
    public static void loadScene(string sceneName){
		// LoadScene takes effect on the next frame, so the cleanup calls below run while the old
		// scene is still loaded.
		SceneManager.LoadScene(sceneName);
        Caching.ClearCache();
        GC.Collect();
        Resources.UnloadUnusedAssets();
	}

	public static void LoadSceneAsync(string sceneName) {
		SceneManager.LoadSceneAsync(sceneName);
		Caching.ClearCache ();
		GC.Collect ();
		Resources.UnloadUnusedAssets ();
	}

	public static void loadSceneAddtive(string sceneName){
		SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        Caching.ClearCache();
        GC.Collect();
        Resources.UnloadUnusedAssets();
	}
    
	public static void unloadSceneAddtive(string sceneName) {
		// Unloading is asynchronous, and the cleanup after it is started right away without
		// waiting for the unload to finish.
		SceneManager.UnloadSceneAsync(sceneName, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        Caching.ClearCache();
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

	/// <summary>
	/// Points are scored as follows: 1 to 30 gives 1 star, 31 to 79 gives 2, and 80 or more gives
	/// 3. Zero or a negative number gives 0; for example 30 gives 1, 31 gives 2 and 80 gives 3.
	/// </summary>
	public static int getStarByPoint(int _point){
        if (_point > 0 && _point <= 30) {
            return 1;
        }
        if (_point > 30 & _point < 80) {
            return 2;
        }
        if (_point>=80) {
			return 3;
		}
		return 0;
	}



    public static bool isUserVip() {
        // A user counts as VIP only while vipDay is positive.
        return DataManager.Instance.jalnenixKeyProfile.vipDay > 0; 
    }

    public static void checkNewDay() {
        // When the language is Indonesian, neither the category counters nor the math counters are
        // touched.
        if (Define.isIndoVersion())
        {
            return;
        }

        DateTime dt = DateTime.Now.ToLocalTime();
        if (PlayerPrefs.HasKey(DataInfo.KEY_TIME_LOGIN_CATEGORY))
        {
            // The stored time was written with DateTime.ToString and is read back with
            // DateTime.Parse, both using the current culture.
            DateTime dtPrevious = System.DateTime.Parse(PlayerPrefs.GetString(DataInfo.KEY_TIME_LOGIN_CATEGORY));
            TimeSpan t = dt - dtPrevious;
            Debug.Log("dt Now: " + dt.ToString());
            Debug.Log("dt previpos: " + dtPrevious.ToString());

            // Only calendar dates are compared, so a login at 23:59 followed by one at 00:01
            // counts as a new day.
            if (dt.Date > dtPrevious.Date)
            {
                // canReset is true when the flag is missing or equal to NO, and the daily grant
                // below runs only when it is false.
                bool canReset = PlayerPrefs.GetString(DataInfo.KEY_HAS_SET_COUNT_GAME_CATEGORY, DataInfo.NO).Equals(DataInfo.NO);
                Debug.Log("has reset: " + PlayerPrefs.GetString(DataInfo.KEY_HAS_SET_COUNT_GAME_CATEGORY));
                if (canReset==false)
                {
                    PlayerPrefs.SetString(DataInfo.KEY_HAS_LEARNED_A_DAY, DataInfo.NO);
                    PlayerPrefs.SetString(DataInfo.KEY_HAS_SET_COUNT_GAME_CATEGORY, DataInfo.YES);
                    // The login bonus is added on top of the existing count; for example 3 games
                    // per day plus a bonus of 2 gives 5, which is then stored under
                    // KEY_LENGTH_GAME_CATEGORY.
                    DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay = DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay + DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin;
                    Debug.LogError("LOGIN 1: " + DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin );
                    DataManager.Instance.jalnenixState.typeGiftCategory = TYPE_GIFT_CATEGORY.DAILY;
                    PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay);
                    // Saving the current time here makes later calls on the same day take the
                    // same-day branch.
                    PlayerPrefs.SetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, dt.ToString());
                    PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_DAILY, DataInfo.NO);
                }
               
            }
            else {
                // On the same day, the counts are reloaded through DataManager instead of being
                // granted again.
                DataManager.Instance.GetNumGameCategory();
            }
        }
        else {
            // When no login time has been stored yet, the grant is applied without checking the
            // flag, and the time is stamped.
            PlayerPrefs.SetString(DataInfo.KEY_HAS_LEARNED_A_DAY,DataInfo.NO);
            PlayerPrefs.SetString(DataInfo.KEY_HAS_SET_COUNT_GAME_CATEGORY, DataInfo.YES);
            DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay = DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay + DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin;
            Debug.LogError("LOGIN 2: " + DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin + " ---: "+ DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay);
            PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay);  
            DataManager.Instance.jalnenixState.typeGiftCategory = TYPE_GIFT_CATEGORY.DAILY;
            PlayerPrefs.SetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, dt.ToString());
            PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_DAILY, DataInfo.NO);
        }

        // VIP users skip the free-user math limit entirely.
        if (Define.isUserVip() == false)
        {
            DateTime dtUnlock = DateTime.Now.ToLocalTime();
            if (PlayerPrefs.HasKey(DataInfo.KEY_TIME_UNLOCK_PART_MATH))
            {
                DateTime dtPreviousUnlock = System.DateTime.Parse(PlayerPrefs.GetString(DataInfo.KEY_TIME_UNLOCK_PART_MATH));
                TimeSpan t = dtUnlock - dtPreviousUnlock;

                if (dtUnlock.Date > dtPreviousUnlock.Date)
                {
                    bool canReset = PlayerPrefs.GetString(DataInfo.KEY_HAS_SET_MAX_PART_MATH, DataInfo.NO).Equals(DataInfo.NO);
                    if (canReset == false)
                    {
                        PlayerPrefs.SetString(DataInfo.KEY_HAS_SET_MAX_PART_MATH, DataInfo.YES);
                        // The free-part count goes back to MAX_GAME_PER_DAY_USER_FREE, which is 2,
                        // both in PlayerPrefs and in the in-memory config.
                        PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH, Define.MAX_GAME_PER_DAY_USER_FREE);
                        DataManager.Instance.jalnenixMathConfig.maxPartOnDayFreeUserMath = Define.MAX_GAME_PER_DAY_USER_FREE;
                        PlayerPrefs.SetString(DataInfo.KEY_TIME_UNLOCK_PART_MATH, dt.ToString());
                    }
                }
            }
            else
            {
                PlayerPrefs.SetString(DataInfo.KEY_HAS_SET_MAX_PART_MATH, DataInfo.YES);
                PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH, Define.MAX_GAME_PER_DAY_USER_FREE);
                DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMath = MAX_GAME_PER_DAY_USER_FREE;
                PlayerPrefs.SetString(DataInfo.KEY_TIME_UNLOCK_PART_MATH, dt.ToString());
            }
        }
    }

    public static void RateApp()
    {
    }

    public static void ShareApp()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.learningapp");
    }


    public static void AboutJalnenix()
    {
        if (isVietNamVersion())
        {
            // Each link adds EndPointJalnenixNew because the base URL has no query string yet.
            Application.OpenURL("https://www.learning-app.example/cau-truc-chuong-trinh" + EndPointJalnenixNew());

        }
        else
        {
            Application.OpenURL("https://www.learning-app.example/about-us" + EndPointJalnenixNew());
        }
    }

    public static void CauHoiThuongGap()
    {
        if (isVietNamVersion())
        {
            Application.OpenURL("https://www.learning-app.example/cau-hoi-thuong-gap" + EndPointJalnenixNew());

        }
        else
        {
            Application.OpenURL("https://www.learning-app.example/faqs" + EndPointJalnenixNew());
        }
    }

    public static void ZaloGroup()
    {
        Application.OpenURL("https://zalo.me/ZALO_GROUP_ID");
    }

    public static void OpenMGM()
    {
        Application.OpenURL("http://links.example/mgm_inapp" + EndPointJalnenixNew());
    }
     
    public static void KetQuaHocTap()
    {
        if (Define.isVietNamVersion())
        {
            // This reads the id of the first entry in userInfo.users, so user info with at least
            // one user must already be loaded. The URL already contains '?', so the '&' suffix is
            // added.
            Application.OpenURL(string.Format("https://app.learning-app.example/weeklyReport.html?profileid={0}&lang=vi", APIRequest.instance.userInfo.users[0].id) + EndPointJalnenixExist());
        }
        else
        {
            Application.OpenURL(string.Format("https://app.learning-app.example/weeklyReport.html?profileid={0}&lang=en", APIRequest.instance.userInfo.users[0].id) + EndPointJalnenixExist());
        }
    }

    public static void ClickTerm()
    {
        Application.OpenURL(GlobalUtils.TERMS_OF_SERVICE + EndPointJalnenixNew());

    }

    public static void ClickPolicy()
    {
        Application.OpenURL( GlobalUtils.PRIVACY_POLICY + EndPointJalnenixNew());

    }

    /// <summary>
    /// Use this suffix on URLs that have no query string yet; use EndPointJalnenixExist when a '?'
    /// is already present.
    /// </summary>
    public static string EndPointJalnenixNew()
    {
        return "?source=JalnenixApp";
    }

    public static string EndPointJalnenixExist()
    {
        return "&source=JalnenixApp";
    }

    // _levelId: các khóa học trên Web _level : 1,2,3,4,5
    public static int getLevelByLevelId(int _levelId)
    {
        // Web course ids map to levels as 24 to 1, 25 to 2, 30 to 3, 53 to 4 and 57 to 5, and any
        // other id gives -1. getLevelIdByLevel is the reverse mapping.
        if (_levelId == 24)
        {
            PlayerPrefs.GetInt("level", 1);
            return 1;
        }
        else if (_levelId == 25)
        {
            PlayerPrefs.GetInt("level", 2);
            return 2;
        }
        else if (_levelId == 30)
        {
            PlayerPrefs.GetInt("level", 3);
            return 3;
        }
        else if (_levelId == 53)
        {
            PlayerPrefs.GetInt("level", 4);
            return 4;
        }
        else if (_levelId == 57)
        {
            PlayerPrefs.GetInt("level", 5);
            return 5;
        }
        return -1;
    }

    public static int getLevelIdByLevel(int _level)
    {
        // Levels 1 to 5 map back to 24, 25, 30, 53 and 57, and any other value gives -1.
        if (_level == 1)
        {
            PlayerPrefs.GetInt("LevelId", 24);
            return 24;
        }
        else if (_level == 2)
        {
            PlayerPrefs.GetInt("LevelId", 25);
            return 25;
        }
        else if (_level == 3)
        {
            PlayerPrefs.GetInt("LevelId", 30);
            return 30;
        }
        else if (_level == 4)
        {
            PlayerPrefs.GetInt("LevelId", 53);
            return 53;
        }
        else if (_level == 5)
        {
            PlayerPrefs.GetInt("LevelId", 57);
            return 57;
        }
        return -1;
    }

    [System.Serializable]
    public class DeviceTestIOS
    {
        /// <summary>
        /// The fields are public and the class is marked Serializable, so Unity serialization can
        /// read and write name, udid and os.
        /// </summary>
        public string name;
        public string udid;
        public string os;
    }
}
