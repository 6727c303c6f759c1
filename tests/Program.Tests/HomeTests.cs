using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
    /// <summary>The English roadmap at Home, the level picker, reports, pop-ups and notifications.</summary>
    public class HomeTests
    {
        /// <summary>A new account of its own (so tests don't share progress), signed in: its data folder.</summary>
        static (string folder, int userId, int profileId, string token) NewAccount(System.Action storeBefore = null)
        {
            JObject info = Game.Post("createNewUser", ("deviceid", "home-tests"), ("level", "1"));
            int userId = (int)info["info"]["id"];
            int profileId = (int)info["users"][0]["id"];
            string token = (string)info["access_token"][0]["token"];
            string folder = Game.DataFolderWith(() =>
            {
                PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userId);
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, profileId);
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, token);
                storeBefore?.Invoke();
            });
            return (folder, userId, profileId, token);
        }

        static void GoHome(string folder)
        {
            Game.Start(folder);
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            Assert.True(EngineHost.RunUntil(() => HomeManager.instance != null && HomeManager.instance.listLesson.Count > 0, 30));
            EngineHost.RunFor(1);
        }

        [Fact]
        public void HomeBuildsTheUnitsAndLessonsOfTheSavedLevel()
        {
            var account = NewAccount();
            GoHome(account.folder);
            HomeManager home = HomeManager.instance;
            Assert.Equal(5, home.listLesson.Count);
            Assert.Equal(new[] { 1001, 1002, 1003, 1004, 1005 }, home.listLesson.Select(l => l.GetComponent<Home_Lesson>().idLesson));
            Assert.Equal(2, home.ListUnitParent.GetComponentsInChildren<Home_Unit>().Count(u => u.typeOfCar == 3));
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/level"));
        }
    
        static void UpPoint(int profileId, string token, int partId, float point)
        {
            JObject reply = Game.Post("uppoint", ("profileid", profileId.ToString()), ("token", token), ("partid", partId.ToString()),
                ("point", point.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            Assert.Equal(1, (int)reply["resultCode"]);
        }

        static int Stars(Home_Lesson lesson)
        {
            return Enumerable.Range(0, 3).Count(i => lesson.StarEnable.transform.GetChild(i).gameObject.activeSelf);
        }

        static Home_Lesson Lesson(int id)
        {
            return HomeManager.instance.listLesson.Select(l => l.GetComponent<Home_Lesson>()).Single(l => l.idLesson == id);
        }

        [Fact]
        public void StarsFollowTheLessonPointsAndTheNextLessonOpens()
        {
            var account = NewAccount();
            foreach (int part in new[] { 10011, 10012, 10013 }) UpPoint(account.profileId, account.token, part, 30);
            foreach (int part in new[] { 10021, 10022, 10023, 10024 }) UpPoint(account.profileId, account.token, part, 79.5f);
            UpPoint(account.profileId, account.token, 10041, 80);
            GoHome(account.folder);

            Assert.Equal(1, Stars(Lesson(1001)));     // at most 30: one star
            Assert.Equal(2, Stars(Lesson(1002)));     // under 80: two
            Assert.Equal(3, Stars(Lesson(1004)));     // 80 and over: three
            Assert.Equal(79.5f, Lesson(1002).scoreLesson);
            Assert.True(Lesson(1001).isLessonCompleted && Lesson(1002).isLessonCompleted && Lesson(1004).isLessonCompleted);
            // the lesson after a completed one opens (its lock hidden, the current-lesson mark shown)
            Home_Lesson next = Lesson(1003);
            Assert.False(next.isLessonCompleted);
            Assert.False(next.LockAndStar.activeSelf);
            Assert.True(next.transform.parent.GetChild(1).gameObject.activeSelf);
            Assert.True(next.lockOrPhone.activeSelf);    // a video-call lesson (type 4) shows its phone
            Assert.True(Lesson(1005).transform.parent.GetChild(1).gameObject.activeSelf);
        }

        [Fact]
        public void ClickingALessonBuildsItsParts()
        {
            var account = NewAccount();
            GoHome(account.folder);
            Game.Do("click Home_Lesson.OnClickLesson");
            EngineHost.RunFor(1);
            HomeManager home = HomeManager.instance;
            Assert.True(home.PanelPart.activeSelf);
            Assert.Equal(new[] { 10011, 10012, 10013 }, home.listPart.Select(p => p.GetComponent<Home_Part>().idPart));
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/lesson"));
            Assert.True(home.listPart[0].GetComponent<Home_Part>().btnPart.interactable);     // the first part is open
            Assert.False(home.listPart[2].GetComponent<Home_Part>().GachNgang.activeSelf);   // no report tile after a type-1 lesson
        }
    
        /// <summary>Opens lesson 1001's parts and clicks its first part (new for this account); true if the part started.</summary>
        static bool ClickFirstPart(string folder)
        {
            GoHome(folder);
            Game.Do("click Home_Lesson.OnClickLesson");
            EngineHost.RunFor(1);
            Assert.Equal(3, HomeManager.instance.listPart.Count);
            Game.Do("click Home_Part.OnclickPart");
            EngineHost.RunFor(0.5f);
            bool popup = Game.Find<PanelPopUpUserFree>() != null;
            bool started = DataManager.Instance.jalnenixKeyBool.isClickPart && DataManager.Instance.jalnenixKeyInt.idPart == 10011;
            Assert.NotEqual(popup, started);
            return started;
        }

        [Fact]
        public void FreeUserStartsAtMostTwoNewPartsADayPerLevelAndVipHasNoLimit()
        {
            string today = System.DateTime.Now.Date.ToString();
            string yesterday = System.DateTime.Now.Date.AddDays(-1).ToString();
            System.Action counter(int n, string day) => () =>
            {
                PlayerPrefs.SetInt("IndexPartMax24", n);
                PlayerPrefs.SetString("TimeUnlockPart24", day);
            };

            Assert.True(ClickFirstPart(NewAccount(counter(1, today)).folder));
            Assert.False(ClickFirstPart(NewAccount(counter(2, today)).folder));      // PanelPopUpUserFree instead
            Assert.True(ClickFirstPart(NewAccount(counter(2, "")).folder));           // no window open
            Assert.True(ClickFirstPart(NewAccount(counter(2, yesterday)).folder));    // a new day resets the count
            Assert.Equal(0, PlayerPrefs.GetInt("IndexPartMax24", -1));

            var vip = NewAccount(counter(2, today));
            Game.Server.GrantVipDays(vip.userId, 30);
            Assert.True(ClickFirstPart(vip.folder));
        }
    
        /// <summary>Clicks that lesson on Home; what it led to: "parts" (the lesson request and the part panel),
        /// "gate" (the parent gate), "cap" or "week" (the go-to-categories pop-up), or "" for nothing.</summary>
        static string ClickLesson(int id)
        {
            int lessonRequests = Game.Log.Count(l => l.StartsWith("API get List Part"));
            Lesson(id).OnClickLesson();
            EngineHost.RunFor(1);
            var locked = Object.FindObjectsOfType<CategoryPopUpNotifyLocked>().LastOrDefault();
            string result =
                Game.Log.Count(l => l.StartsWith("API get List Part")) > lessonRequests && HomeManager.instance.PanelPart.activeSelf ? "parts"
                : Game.Find<PanelBoMe>() != null ? "gate"
                : locked != null ? (locked.transform.GetChild(0).gameObject.activeSelf ? "cap" : "week")
                : "";
            if (result == "gate") Assert.Equal(10, Game.Find<PanelBoMe>().indexChild);   // the gate then leads to the lesson
            foreach (var popup in Object.FindObjectsOfType<CategoryPopUpNotifyLocked>()) Object.DestroyImmediate(popup.gameObject);
            foreach (var gate in Object.FindObjectsOfType<PanelBoMe>()) Object.DestroyImmediate(gate.gameObject);
            if (HomeManager.instance.PanelPart.activeSelf) HomeManager.instance.OnClickBackPart(false);
            EngineHost.RunFor(1);
            return result;
        }

        [Fact]
        public void LessonGatesForFreeAndVipUsers()
        {
            // free user: the first lesson opens; an unfinished later one asks for the parent gate;
            // the server's cap (API_LESSON_LIMIT 5 up to LEVEL_LOCK_LESSON 1) stops lesson 5 for everyone
            var free = NewAccount();
            GoHome(free.folder);
            Assert.Equal("parts", ClickLesson(1001));
            Assert.Equal("gate", ClickLesson(1002));
            Assert.Equal("cap", ClickLesson(1005));

            var vip = NewAccount();
            Game.Server.GrantVipDays(vip.userId, 30);
            GoHome(vip.folder);
            Assert.Equal("parts", ClickLesson(1002));
            Assert.Equal("cap", ClickLesson(1005));
        }

        [Fact]
        public void WeeklyWindowShowsItsPopupOnceThenOpensAndEndsWhenLongEnough()
        {
            System.Action window(int days) => () =>
            {
                PlayerPrefs.SetString("TimeStartUnlock24", System.DateTime.Now.Date.AddDays(-1).ToString());
                PlayerPrefs.SetString("TimeEndUnlock24", System.DateTime.Now.Date.AddDays(days - 1).ToString());
            };
            GoHome(NewAccount(window(2)).folder);
            Assert.Equal(2, PlayerPrefs.GetInt("TongSoNgayUnLock24"));
            Assert.Equal("week", ClickLesson(1001));
            Assert.Equal(DataInfo.YES, PlayerPrefs.GetString(DataInfo.SHOW_CATEGORY_NEXT_LESSON));
            Assert.Equal("parts", ClickLesson(1001));   // levels 1-2 show the pop-up once

            GoHome(NewAccount(window(5)).folder);       // five days or more: the window is cleared
            Assert.Equal(100, PlayerPrefs.GetInt("TongSoNgayUnLock24"));
            Assert.Equal("parts", ClickLesson(1001));
        }
    
        [Fact]
        public void PickedLevelIsTheOneHomeShowsNext()
        {
            GoHome(NewAccount().folder);
            // a unit picked in the level's list is where Home scrolls to
            Game.Do("click HomeManager.OnClickButtonLevel");
            Assert.True(Game.RunUntilScene("HomeLevel", 5));
            EngineHost.RunFor(1);
            ItemLevel[] units = Game.Find<PanelLevel>().GetComponentsInChildren<ItemLevel>();
            Assert.Equal(new[] { "Unit 1: Hello", "Unit 2: My family" }, units.Select(u => u.textTitle.text));
            units[1].OnClickItemLevel();
            Assert.True(Game.RunUntilScene("Home", 5));
            Assert.True(EngineHost.RunUntil(() => HomeManager.instance != null && HomeManager.instance.listLesson.Count > 0, 30));
            EngineHost.RunFor(1);
            Transform unit2 = HomeManager.instance.ListUnitParent.GetComponentsInChildren<Home_Unit>().Where(u => u.typeOfCar == 3).ElementAt(1).transform;
            Assert.Equal(unit2.GetSiblingIndex(), DataManager.Instance.jalnenixKeyInt.indexMoveBackPart);
            Assert.NotEqual(0, unit2.GetSiblingIndex());

            Game.Do("click HomeManager.OnClickButtonLevel");
            Assert.True(Game.RunUntilScene("HomeLevel", 5));
            EngineHost.RunFor(1);
            Home_Level level2 = Game.Find<PanelLevel>().listLevel[1].GetComponent<Home_Level>();
            Assert.Equal(25, level2.id);
            level2.OnClickButtonLevel();
            Assert.True(Game.RunUntilScene("Home", 5));
            Assert.True(EngineHost.RunUntil(() => HomeManager.instance != null && HomeManager.instance.listLesson.Count > 0, 30));
            Assert.Equal(25, PlayerPrefs.GetInt("LevelId"));
            Assert.Equal(2, PlayerPrefs.GetInt("level"));
            Assert.Equal("2", HomeManager.instance.TextLevel.text);
            Assert.Equal(new[] { 2001 }, HomeManager.instance.listLesson.Select(l => l.GetComponent<Home_Lesson>().idLesson));
        }
    
        [Theory]
        [InlineData("0", false, "units")]
        [InlineData("1", false, "units")]
        [InlineData("1", true, "payment")]
        [InlineData("2", false, "payment")]
        [InlineData("3", false, "link")]
        [InlineData("4", false, "report")]
        public void NotificationTypeRoutesHome(string type, bool showPayment, string expected)
        {
            Game.Start(NewAccount().folder);
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            UsingFirebaseAuth.instance.mTypeNotify = type;
            UsingFirebaseAuth.instance.mTypeLink = "https://news.example/offer";
            APIRequest.instance.isShowPanelThanhToan = showPayment;
            EngineHost.RunUntil(() => SceneManager.GetActiveScene().name != "Home" || HomeManager.instance.listLesson.Count > 0, 30);
            EngineHost.RunFor(1);

            bool units = HomeManager.instance != null && HomeManager.instance.listLesson.Count == 5;
            bool payment = SceneManager.GetActiveScene().name == "HomeAccount" && DataManager.Instance.jalnenixKeyInt.idInfoParent == 1
                && DataManager.Instance.jalnenixState.channelInfoParent == CHANNEL_INFO_PARENT.Notify;
            switch (expected)
            {
                case "units": Assert.True(units); break;
                case "payment": Assert.True(payment); Assert.False(APIRequest.instance.isShowPanelThanhToan); break;
                case "link": Assert.True(units); Assert.Contains("OpenURL: https://news.example/offer", Game.Log); break;
                case "report": Assert.True(units); Assert.Contains(Game.Log, l => l.StartsWith("OpenURL: ") && l.Contains("weeklyReport.html?profileid=")); break;
            }
            Assert.Equal(type == "1" ? "1" : "0", UsingFirebaseAuth.instance.mTypeNotify);   // 2, 3 and 4 are handled once
        }
    }
}
