/*
 * These are end-to-end checks of the Home scene, driven through the Game harness and the
 * EngineHost clock. Each one builds a fresh account, sometimes with PlayerPrefs seeded before
 * start through storeBefore, and may post part scores to the test server first. It then loads
 * Home, runs engine time and asserts on HomeManager's lessons and parts, the pop-ups it spawns and
 * the preferences it stores. The helpers UpPoint, Lesson, Stars, ClickFirstPart, ClickLesson,
 * OpenReport and FinishLastPart chain these steps, and they share the singletons
 * HomeManager.instance, DataManager.Instance and APIRequest.instance along with PlayerPrefs.
 * Config and flag edits only take effect when frames run after them, so each test makes its edits
 * first and then advances the clock.
 */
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
        /// <summary>
        /// The update pop-up must appear only when the server's CURRENT_VERSION is above the
        /// running app's: "99.0.0" is, "0.1.0" is not, and a string that cannot be read as a
        /// version must also leave the pop-up hidden.
        /// </summary>
        [Theory]
        [InlineData("99.0.0", true)]
        [InlineData("0.1.0", false)]
        [InlineData("not a version", false)]
        public void UpdatePromptOnlyForANewerServerVersion(string serverVersion, bool shown)
        {
            // Started with Game.Start rather than Game.GoHome so the config can be edited once
            // Home is reached but before the later frames run.
            Game.Start(Game.NewAccount().folder);
            // A static flag, set between Game.Start and RunUntilScene in every test here that
            // starts the game itself.
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            // The entry is edited in memory only after Home has loaded, and the five seconds of
            // engine time that follow are when Home can read the new value; if no CURRENT_VERSION
            // entry exists, Find returns null and this line throws.
            APIRequest.instance.dataConfig.data.configs.Find(c => c.key == "CURRENT_VERSION").value = serverVersion;
            EngineHost.RunFor(5);
            // PanelUpdatePopup's own activeSelf is what counts here, not whether it is visible
            // through its parents.
            Assert.Equal(shown, HomeManager.instance.PanelUpdatePopup.activeSelf);
        }

        /// <summary>
        /// A new account's saved level gives five lessons in a fixed order and two units of car
        /// type 3, and loading it must go through the server's /api/level route.
        /// </summary>
        [Fact]
        public void HomeBuildsTheUnitsAndLessonsOfTheSavedLevel()
        {
            var account = Game.NewAccount();
            Game.GoHome(account.folder);
            HomeManager home = HomeManager.instance;
            Assert.Equal(5, home.listLesson.Count);
            // Order matters: the ids are compared in the order listLesson holds them, so a
            // reordered roadmap fails even with the same five lessons.
            Assert.Equal(new[] { 1001, 1002, 1003, 1004, 1005 }, home.listLesson.Select(l => l.GetComponent<Home_Lesson>().idLesson));
            // Only units whose typeOfCar is 3 are counted; other Home_Unit children under
            // ListUnitParent are ignored.
            Assert.Equal(2, home.ListUnitParent.GetComponentsInChildren<Home_Unit>().Count(u => u.typeOfCar == 3));
            // Game.Server.Log records the routes the test server received, so this proves the
            // level came from the server and not only from stored data.
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/level"));

            // a device that turns, held in portrait: Home asks for landscape and goes on
            Game.Start(account.folder);
            Assert.True(Game.RunUntilScene("Home"));
            // The flag is cleared right after the scene loads, before any frame runs with the
            // portrait orientation that is set next.
            HomeManager.instance.isTestQuayManHinh = false;
            Screen.orientation = ScreenOrientation.Portrait;
            // Waits up to 30 seconds of engine time for the five lessons, so the orientation is
            // checked only once Home has finished building.
            Assert.True(EngineHost.RunUntil(() => HomeManager.instance.listLesson.Count == 5, 30));
            Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        }
    
        /// <summary>
        /// Posts one part score through the harness; the point is formatted with the invariant
        /// culture so 79.5 goes out as "79.5" on any machine culture, and a resultCode other than 1
        /// fails the calling test at once.
        /// </summary>
        static void UpPoint(int profileId, string token, int partId, float point)
        {
            JObject reply = Game.Post("uppoint", ("profileid", profileId.ToString()), ("token", token), ("partid", partId.ToString()),
                ("point", point.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            Assert.Equal(1, (int)reply["resultCode"]);
        }

        /// <summary>
        /// Counts the lit stars among the first three children of StarEnable, so two active
        /// children give 2; fewer than three children would make GetChild throw.
        /// </summary>
        static int Stars(Home_Lesson lesson)
        {
            return Enumerable.Range(0, 3).Count(i => lesson.StarEnable.transform.GetChild(i).gameObject.activeSelf);
        }

        /// <summary>
        /// Single throws when no lesson, or more than one lesson, carries the id, so a wrong id
        /// fails loudly rather than returning null.
        /// </summary>
        static Home_Lesson Lesson(int id)
        {
            return HomeManager.instance.listLesson.Select(l => l.GetComponent<Home_Lesson>()).Single(l => l.idLesson == id);
        }

        /// <summary>
        /// Scores are seeded on the server before Home loads: lesson 1001 at 30, 1002 at 79.5 and
        /// 1004 at 80 in every part, with 1003 left unplayed.
        /// </summary>
        [Fact]
        public void StarsFollowTheLessonPointsAndTheNextLessonOpens()
        {
            var account = Game.NewAccount();
            // In this data a part id is its lesson id followed by the part's index, so 10011 to
            // 10013 are lesson 1001's three parts.
            foreach (int part in new[] { 10011, 10012, 10013 }) UpPoint(account.profileId, account.token, part, 30);
            foreach (int part in new[] { 10021, 10022, 10023, 10024, 10025 }) UpPoint(account.profileId, account.token, part, 79.5f);
            foreach (int part in new[] { 10041, 10042, 10043, 10044, 10045 }) UpPoint(account.profileId, account.token, part, 80);
            Game.GoHome(account.folder);

            Assert.Equal(1, Stars(Lesson(1001)));     // at most 30: one star
            Assert.Equal(2, Stars(Lesson(1002)));     // under 80: two
            Assert.Equal(3, Stars(Lesson(1004)));     // 80 and over: three
            // With every part of 1002 at 79.5, the lesson score reads back as exactly 79.5, so the
            // half point survives the round trip through the server.
            Assert.Equal(79.5f, Lesson(1002).scoreLesson);
            Assert.True(Lesson(1001).isLessonCompleted && Lesson(1002).isLessonCompleted && Lesson(1004).isLessonCompleted);
            // the lesson after a completed one opens (its lock hidden, the current-lesson mark shown)
            Home_Lesson next = Lesson(1003);
            Assert.False(next.isLessonCompleted);
            // LockAndStar hidden means the lesson is neither locked nor showing stars, which is
            // what an opened but unplayed lesson looks like.
            Assert.False(next.LockAndStar.activeSelf);
            Assert.True(next.transform.parent.GetChild(1).gameObject.activeSelf);
            Assert.True(next.lockOrPhone.activeSelf);    // a video-call lesson (type 4) shows its phone
            // Lesson 1005 also gets the current-lesson mark because the lesson before it, 1004, is
            // completed, even though 1003 is not.
            Assert.True(Lesson(1005).transform.parent.GetChild(1).gameObject.activeSelf);
        }

        /// <summary>
        /// Opening lesson 1001 fetches its parts from /api/lesson and lays them out in PanelPart,
        /// followed by a numbered report tile.
        /// </summary>
        [Fact]
        public void ClickingALessonBuildsItsParts()
        {
            var account = Game.NewAccount();
            Game.GoHome(account.folder);
            // The harness click lands on lesson 1001, as the part ids checked next show.
            Game.Do("click Home_Lesson.OnClickLesson");
            EngineHost.RunFor(1);
            HomeManager home = HomeManager.instance;
            Assert.True(home.PanelPart.activeSelf);
            Assert.Equal(new[] { 10011, 10012, 10013 }, home.listPart.Select(p => p.GetComponent<Home_Part>().idPart));
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/lesson"));
            // Only the first part is required to be interactable here; the later parts' state is
            // not checked.
            Assert.True(home.listPart[0].GetComponent<Home_Part>().btnPart.interactable);     // the first part is open
            // "4" is the three parts plus one: the report tile is numbered after the last part.
            Assert.Equal("4", Game.Find<PartReport>().textNumber.text);   // a type-0 lesson ends with its report tile
            EngineHost.RunFor(1);
            Assert.False(home.Loadding1.activeSelf);   // the loading cover goes, though part 3 has no picture

            // back, then the parts again: one tap on back runs its handler once (the trial lesson's warning)
            home.OnClickBackPart(false);
            EngineHost.RunFor(1);
            Game.Do("click Home_Lesson.OnClickLesson");
            EngineHost.RunFor(1);
            // Assert.Single fails on zero as well as on two pop-ups, so this proves the back press
            // both ran its handler and ran it only once.
            Game.Do("press btnBackPart");
            Assert.Single(Object.FindObjectsOfType<PanelPopUpCanhBaoHocTap>());
        }
    
        /// <summary>Opens lesson 1001's parts and clicks its first part (new for this account); true if the part started.</summary>
        static bool ClickFirstPart(string folder)
        {
            // Each call starts from a fresh Home load of the given account folder, so callers can
            // pass any new account.
            Game.GoHome(folder);
            Game.Do("click Home_Lesson.OnClickLesson");
            EngineHost.RunFor(1);
            Assert.Equal(3, HomeManager.instance.listPart.Count);
            // The harness click lands on the first part, 10011, which is what the started check
            // below looks for.
            Game.Do("click Home_Part.OnclickPart");
            EngineHost.RunFor(0.5f);
            // The free-user pop-up being present counts as the refusal outcome.
            bool popup = Game.Find<PanelPopUpUserFree>() != null;
            // Started means DataManager recorded a part click and the chosen part id is 10011.
            bool started = DataManager.Instance.jalnenixKeyBool.isClickPart && DataManager.Instance.jalnenixKeyInt.idPart == 10011;
            // Exactly one of the two outcomes must happen: both together or neither fails the
            // call.
            Assert.NotEqual(popup, started);
            return started;
        }

        [Fact]
        public void FreeUserStartsAtMostTwoNewPartsADayPerLevelAndVipHasNoLimit()
        {
            // Both stamps are midnight values in the current culture's default DateTime format.
            string today = System.DateTime.Now.Date.ToString();
            string yesterday = System.DateTime.Now.Date.AddDays(-1).ToString();
            // Builds a storeBefore action that writes the count of parts already started and the
            // day the counting window began.
            System.Action counter(int n, string day) => () =>
            {
                PlayerPrefs.SetInt("IndexPartMax24", n);
                PlayerPrefs.SetString("TimeUnlockPart24", day);
            };

            // One part already started today is still under the limit of two, so the part starts.
            Assert.True(ClickFirstPart(Game.NewAccount(storeBefore: counter(1, today)).folder));
            // Two parts started today reach the limit, so the free-user pop-up shows instead.
            Assert.False(ClickFirstPart(Game.NewAccount(storeBefore: counter(2, today)).folder));      // PanelPopUpUserFree instead
            Assert.True(ClickFirstPart(Game.NewAccount(storeBefore: counter(2, "")).folder));           // no window open
            Assert.True(ClickFirstPart(Game.NewAccount(storeBefore: counter(2, yesterday)).folder));    // a new day resets the count
            // Read after the yesterday case: the stale count was reset to 0, and starting the part
            // did not leave it raised; the -1 default tells a missing key apart from 0.
            Assert.Equal(0, PlayerPrefs.GetInt("IndexPartMax24", -1));

            // Same exhausted counter as the refused case, but with 30 VIP days the part still
            // starts.
            var vip = Game.NewAccount(storeBefore: counter(2, today));
            Game.Server.GrantVipDays(vip.userId, 30);
            Assert.True(ClickFirstPart(vip.folder));
        }
    
        /// <summary>Clicks that lesson on Home; what it led to: "parts" (the lesson request and the part panel),
        /// "gate" (the parent gate), "cap" or "week" (the go-to-categories pop-up), or "" for nothing.</summary>
        static string ClickLesson(int id)
        {
            // Counts the "API get List Part" log lines before the click, so only a request made by
            // this click can make the result "parts".
            int lessonRequests = Game.Log.Count(l => l.StartsWith("API get List Part"));
            Lesson(id).OnClickLesson();
            EngineHost.RunFor(1);
            // If several lock pop-ups exist, the last one found is the one read.
            var locked = Object.FindObjectsOfType<CategoryPopUpNotifyLocked>().LastOrDefault();
            // The checks are ordered: a new parts request with the panel open wins over the gate,
            // and the gate wins over a lock pop-up, whose first child being active tells "cap"
            // from "week".
            string result =
                Game.Log.Count(l => l.StartsWith("API get List Part")) > lessonRequests && HomeManager.instance.PanelPart.activeSelf ? "parts"
                : Game.Find<PanelBoMe>() != null ? "gate"
                : locked != null ? (locked.transform.GetChild(0).gameObject.activeSelf ? "cap" : "week")
                : "";
            if (result == "gate") Assert.Equal(10, Game.Find<PanelBoMe>().indexChild);   // the gate then leads to the lesson
            // DestroyImmediate removes the pop-ups and gates at once, so the next call's Find
            // checks cannot see leftovers from this one.
            foreach (var popup in Object.FindObjectsOfType<CategoryPopUpNotifyLocked>()) Object.DestroyImmediate(popup.gameObject);
            foreach (var gate in Object.FindObjectsOfType<PanelBoMe>()) Object.DestroyImmediate(gate.gameObject);
            // Backs out of the parts panel with false and lets a second pass, so every call starts
            // from plain Home.
            if (HomeManager.instance.PanelPart.activeSelf) HomeManager.instance.OnClickBackPart(false);
            EngineHost.RunFor(1);
            return result;
        }

        /// <summary>
        /// A VIP must see the join-live-class pop-up when the current time falls in the first slot
        /// and the second slot is blank.
        /// </summary>
        [Fact]
        public void LiveClassPopupForVipDuringTheFirstSlotWhenNoSecondIsSet()
        {
            var vip = Game.NewAccount();
            Game.Server.GrantVipDays(vip.userId, 30);
            // A static set before the game starts, so it already holds when Home first runs.
            PopupJoinLiveClassNow.interaction = false;
            Game.Start(vip.folder);
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            // Slot 1 spans 00:00:00 to 23:59:59, so any time of day falls inside it, and slot 2's
            // start and end are blanked out.
            foreach (var (key, value) in new[] { ("LIVECLASS_LOP_1_TIMESTART", "00:00:00"), ("LIVECLASS_LOP_1_TIMEEND", "23:59:59"),
                ("LIVECLASS_LOP_2_TIMESTART", ""), ("LIVECLASS_LOP_2_TIMEEND", "") })
                APIRequest.instance.dataConfig.data.configs.Find(c => c.key == key).value = value;
            Assert.True(EngineHost.RunUntil(() => HomeManager.instance.listLesson.Count == 5, 30));
            EngineHost.RunFor(1);
            // Unity names an instantiated copy after its prefab with "(Clone)" appended, which is
            // how the spawned pop-up is told apart.
            string popup = HomeManager.instance.popupJoinLiveClassNow.name + "(Clone)";
            // Exactly one copy must sit directly under canvas2; Cast<Transform> walks only the
            // immediate children.
            Assert.Single(HomeManager.instance.canvas2.transform.Cast<Transform>(), t => t.name == popup);
        }

        [Fact]
        public void LessonGatesForFreeAndVipUsers()
        {
            // free user: the first lesson opens; an unfinished later one asks for the parent gate;
            // the server's cap (API_LESSON_LIMIT 5 up to LEVEL_LOCK_LESSON 1) stops lesson 5 for everyone
            var free = Game.NewAccount();
            Game.GoHome(free.folder);
            Assert.Equal("parts", ClickLesson(1001));
            Assert.Equal("gate", ClickLesson(1002));
            // The cap stops lesson 1005 before the parent gate is even asked for.
            Assert.Equal("cap", ClickLesson(1005));

            var vip = Game.NewAccount();
            Game.Server.GrantVipDays(vip.userId, 30);
            Game.GoHome(vip.folder);
            Assert.Equal("parts", ClickLesson(1002));
            // VIP skips the gate for 1002 but not the server's cap on 1005.
            Assert.Equal("cap", ClickLesson(1005));
        }

        [Theory]
        [InlineData(0, false, false)]    // a free user who finished the trial unit today: lesson 5 waits a day
        [InlineData(1, false, true)]     // the next day it opens (and the stored day is cleared)
        [InlineData(0, true, true)]      // VIP: never locked
        public void FreeUserWaitsADayAfterTheTrialUnitBeforeLesson5(int daysAgo, bool vip, bool opens)
        {
            // The stored day is midnight daysAgo days back: 0 is today and 1 is yesterday.
            string day = System.DateTime.Now.Date.AddDays(-daysAgo).ToString();
            var account = Game.NewAccount(storeBefore: () =>
            {
                PlayerPrefs.SetInt("CompleteUnitTrial", 1);
                PlayerPrefs.SetString("TimeUnlockUnitTraial", day);    // as the end of the trial unit stores it
                PlayerPrefs.SetString(DataInfo.KEY_SHOW_LIMIT_LESSION + 1005, DataInfo.YES);   // the parent gate already passed for lesson 5
            });
            if (vip) Game.Server.GrantVipDays(account.userId, 30);
            Game.GoHome(account.folder);
            // The cap is lifted after Home has loaded, so the trial-unit waiting day is the only
            // thing left between the user and lesson 5.
            APIRequest.instance.dataConfig.data.configs.Find(c => c.key == "API_LESSON_LIMIT").value = "-1";   // lift the lesson cap
            // Confirms that 1005 is the fifth lesson, the one the waiting rule is about.
            Assert.Equal(5, Lesson(1005).indexLesson);

            Assert.Equal(opens ? "parts" : "", ClickLesson(1005));
            PanelPopUpThongBaoUnLock popup = Game.Find<PanelPopUpThongBaoUnLock>();
            // When blocked, the unlock notice shows with either popUp2 or popUp3 active; when
            // open, neither may show.
            Assert.Equal(!opens, popup != null && (popup.popUp2.activeSelf || popup.popUp3.activeSelf));
            // The stored day is cleared only when a free user's wait is over: daysAgo 1 for a free
            // user gives "", while today's lock and the VIP row keep the day.
            Assert.Equal(vip || !opens ? day : "", PlayerPrefs.GetString("TimeUnlockUnitTraial"));
        }

        [Fact]
        public void WeeklyWindowShowsItsPopupOnceThenOpensAndEndsWhenLongEnough()
        {
            // The window starts yesterday and ends days minus one after today, so it spans days
            // days: window(2) runs from -1 to +1 and window(5) from -1 to +4.
            System.Action window(int days) => () =>
            {
                PlayerPrefs.SetString("TimeStartUnlock24", System.DateTime.Now.Date.AddDays(-1).ToString());
                PlayerPrefs.SetString("TimeEndUnlock24", System.DateTime.Now.Date.AddDays(days - 1).ToString());
            };
            Game.GoHome(Game.NewAccount(storeBefore: window(2)).folder);
            // Home stores the window's length, 2 here.
            Assert.Equal(2, PlayerPrefs.GetInt("TongSoNgayUnLock24"));
            // The first click on a lesson inside a short window shows the go-to-categories pop-up
            // instead of the parts.
            Assert.Equal("week", ClickLesson(1001));
            // Showing it stores SHOW_CATEGORY_NEXT_LESSON as YES, which is what lets the second
            // click through.
            Assert.Equal(DataInfo.YES, PlayerPrefs.GetString(DataInfo.SHOW_CATEGORY_NEXT_LESSON));
            Assert.Equal("parts", ClickLesson(1001));   // levels 1-2 show the pop-up once

            Game.GoHome(Game.NewAccount(storeBefore: window(5)).folder);       // five days or more: the window is cleared
            // A window of five days is cleared: the stored length becomes 100 and clicks open the
            // parts straight away.
            Assert.Equal(100, PlayerPrefs.GetInt("TongSoNgayUnLock24"));
            Assert.Equal("parts", ClickLesson(1001));
        }
    
        [Fact]
        public void PickedLevelIsTheOneHomeShowsNext()
        {
            // Picking a unit in the level list decides where Home scrolls, and picking a level
            // switches the stored level and its lessons.
            Game.GoHome(Game.NewAccount().folder);
            // a unit picked in the level's list is where Home scrolls to
            Game.Do("click HomeManager.OnClickButtonLevel");
            Assert.True(Game.RunUntilScene("HomeLevel", 5));
            EngineHost.RunFor(1);
            ItemLevel[] units = Game.Find<PanelLevel>().GetComponentsInChildren<ItemLevel>();
            // The level list shows the two type-3 units of the current level, by title.
            Assert.Equal(new[] { "Unit 1: Hello", "Unit 2: My family" }, units.Select(u => u.textTitle.text));
            units[1].OnClickItemLevel();
            Assert.True(Game.RunUntilScene("Home", 5));
            Assert.True(EngineHost.RunUntil(() => HomeManager.instance != null && HomeManager.instance.listLesson.Count > 0, 30));
            EngineHost.RunFor(1);
            // The second type-3 unit, in Home's child order, is the one that was picked.
            Transform unit2 = HomeManager.instance.ListUnitParent.GetComponentsInChildren<Home_Unit>().Where(u => u.typeOfCar == 3).ElementAt(1).transform;
            // Home stores the picked unit's sibling index in indexMoveBackPart, and a non-zero
            // index proves it is not just the default first position.
            Assert.Equal(unit2.GetSiblingIndex(), DataManager.Instance.jalnenixKeyInt.indexMoveBackPart);
            Assert.NotEqual(0, unit2.GetSiblingIndex());

            Game.Do("click HomeManager.OnClickButtonLevel");
            Assert.True(Game.RunUntilScene("HomeLevel", 5));
            EngineHost.RunFor(1);
            // The second entry of the level list is level id 25.
            Home_Level level2 = Game.Find<PanelLevel>().listLevel[1].GetComponent<Home_Level>();
            Assert.Equal(25, level2.id);
            level2.OnClickButtonLevel();
            Assert.True(Game.RunUntilScene("Home", 5));
            Assert.True(EngineHost.RunUntil(() => HomeManager.instance != null && HomeManager.instance.listLesson.Count > 0, 30));
            // Choosing it stores LevelId 25, level number 2 and the shown text "2", and Home
            // rebuilds with that level's lessons 2001 and 243.
            Assert.Equal(25, PlayerPrefs.GetInt("LevelId"));
            Assert.Equal(2, PlayerPrefs.GetInt("level"));
            Assert.Equal("2", HomeManager.instance.TextLevel.text);
            Assert.Equal(new[] { 2001, 243 }, HomeManager.instance.listLesson.Select(l => l.GetComponent<Home_Lesson>().idLesson));
        }
    
        /// <summary>
        /// Each row sets the pending notification type: "0" and "1" stay on Home unless the payment
        /// flag is set, "2" opens payment, "3" opens the stored link and "4" opens the weekly
        /// report page.
        /// </summary>
        [Theory]
        [InlineData("0", false, "units")]
        [InlineData("1", false, "units")]
        [InlineData("1", true, "payment")]
        [InlineData("2", false, "payment")]
        [InlineData("3", false, "link")]
        [InlineData("4", false, "report")]
        public void NotificationTypeRoutesHome(string type, bool showPayment, string expected)
        {
            Game.Start(Game.NewAccount().folder);
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            // Written once Home has loaded, so the routing runs on the frames that follow.
            UsingFirebaseAuth.instance.mTypeNotify = type;
            UsingFirebaseAuth.instance.mTypeLink = "https://news.example/offer";
            APIRequest.instance.isShowPanelThanhToan = showPayment;
            // Runs until Home is left or its lessons are built; the result is ignored because the
            // checks below decide which of the two outcomes was right.
            EngineHost.RunUntil(() => SceneManager.GetActiveScene().name != "Home" || HomeManager.instance.listLesson.Count > 0, 30);
            EngineHost.RunFor(1);

            // "units" means Home is still open with all five lessons built.
            bool units = HomeManager.instance != null && HomeManager.instance.listLesson.Count == 5;
            // "payment" means the HomeAccount scene opened with idInfoParent 1 and the Notify
            // channel.
            bool payment = SceneManager.GetActiveScene().name == "HomeAccount" && DataManager.Instance.jalnenixKeyInt.idInfoParent == 1
                && DataManager.Instance.jalnenixState.channelInfoParent == CHANNEL_INFO_PARENT.Notify;
            switch (expected)
            {
                case "units": Assert.True(units); break;
                // The payment flag is consumed: it reads false once the payment screen has opened.
                case "payment": Assert.True(payment); Assert.False(APIRequest.instance.isShowPanelThanhToan); break;
                case "link": Assert.True(units); Assert.Contains("OpenURL: https://news.example/offer", Game.Log); break;
                // Game.Log records each opened address as "OpenURL: ..."; the report address must
                // carry weeklyReport.html with a profileid query.
                case "report": Assert.True(units); Assert.Contains(Game.Log, l => l.StartsWith("OpenURL: ") && l.Contains("weeklyReport.html?profileid=")); break;
            }
            Assert.Equal(type == "1" ? "1" : "0", UsingFirebaseAuth.instance.mTypeNotify);   // 2, 3 and 4 are handled once
        }
    
        /// <summary>Goes Home (Remote Config set as given), opens that lesson's parts and clicks its report tile.</summary>
        static void OpenReport(string folder, int lessonId, bool lockVer2 = true)
        {
            Game.Start(folder);
            // The Remote Config value is set after Game.Start and before Home loads, and is passed
            // as the string "true" or "false".
            Firebase.RemoteConfig.FirebaseRemoteConfig.SetValueForTest("lock_report_l1_ver2", lockVer2 ? "true" : "false");
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            Assert.True(EngineHost.RunUntil(() => HomeManager.instance != null && HomeManager.instance.listLesson.Count > 0, 30));
            EngineHost.RunFor(1);
            Lesson(lessonId).OnClickLesson();
            EngineHost.RunFor(1);
            Assert.True(HomeManager.instance.PanelPart.activeSelf);
            // Two seconds of engine time give the report's server requests time to answer.
            Game.Do("click PartReport.OnclickPartReport");
            EngineHost.RunFor(2);
        }

        [Fact]
        public void ReportTileAfterTheLessonsPartsOpensTheLessonReport()
        {
            var account = Game.NewAccount();
            UpPoint(account.profileId, account.token, 10011, 75);
            // One speaking step with three rounds: "hello" scored 70 and 85 and "bye" scored 40,
            // on top of part 10011's plain 75.
            JObject reply = Game.Post("uppoint", ("profileid", account.profileId.ToString()), ("token", account.token), ("partid", "10012"), ("point", "60"),
                ("steps", "{\"s1\":{\"typeGame\":\"speaking\",\"result\":{\"r1\":{\"content\":\"hello\",\"point\":70},\"r2\":{\"content\":\"hello\",\"point\":85},\"r3\":{\"content\":\"bye\",\"point\":40}}}}"));
            Assert.Equal(1, (int)reply["resultCode"]);
            OpenReport(account.folder, 1001);

            PartReport tile = Game.Find<PartReport>();
            Assert.Equal("4", tile.textNumber.text);                       // numbered after the three parts
            // Opening the report calls both the teacher-comment route and the lesson-report route
            // on the server.
            Assert.Contains(Game.Server.Log, l => l.Contains("/api/endTerm/teacherComment"));
            Assert.Contains(Game.Server.Log, l => l.Contains("/api/lessonreport"));
            PanelLessonReport report = Game.Find<PanelLessonReport>();
            Assert.NotNull(report);
            Assert.Null(Game.Find<PanelCuoikyReport>());                    // 1001 is no final test
            // The report is parented under PanelPart, which is why closing it returns to the
            // lesson's parts.
            Assert.Same(HomeManager.instance.PanelPart.transform, report.transform.parent);
            Assert.Equal("3", report.textNumberTuVung.text);               // three rounds
            Assert.Equal("1", report.textNumberMauCau.text);               // one step
            Assert.True(report.Speaking.activeSelf);
            Assert.False(report.Listen.activeSelf);
            // rows by content, each the truncated mean of its attempts: hello (70, 85) 77, bye 40; the skill 58.5: three stars
            var rows = report.Speaking.transform.Cast<Transform>().Where(t => t.name.StartsWith("LineSpeakReport"))
                .Select(t => t.GetChild(0).GetComponent<UnityEngine.UI.Text>().text + "=" + t.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(new[] { "hello=77", "bye=40" }, rows);
            Assert.Equal(3, report.listStarSpeak.Count(star => star.activeSelf));
            // a free user's first lesson: the lock overlay instead of the share button
            Assert.True(report.objRemoteTrue.activeSelf);
            Assert.False(report.btnKhoeNgay.activeSelf);

            // a second tap on the tile opens no second report
            Game.Do("click PartReport.OnclickPartReport");
            EngineHost.RunFor(1);
            Assert.Single(Object.FindObjectsOfType<PanelLessonReport>());

            // back: the report closes onto the lesson's parts (no lesson was finished: no sticker reward)
            Game.Do("click PanelLessonReport.OnBackLessonReport");
            EngineHost.RunFor(0.5f);
            Assert.Null(Game.Find<PanelLessonReport>());
            Assert.Null(Game.Find<PanelAddSticker>());
            Assert.True(HomeManager.instance.PanelPart.activeSelf);
        }

        [Fact]
        public void FinalTestLessonGetsTheTermReportWithTheTeachersComment()
        {
            var account = Game.NewAccount();
            Game.Server.GrantVipDays(account.userId, 30);      // lesson 1004 without the parent gate
            // One listening step with three rounds: "cat" at 0.5 and 3 and "dog" at 1; only cat's
            // 3 counts as a pass, so the pass mark lies above 1 and at most 3.
            JObject reply = Game.Post("uppoint", ("profileid", account.profileId.ToString()), ("token", account.token), ("partid", "10041"), ("point", "50"),
                ("steps", "{\"s1\":{\"typeGame\":\"listen\",\"result\":{\"r1\":{\"content\":\"cat\",\"point\":0.5},\"r2\":{\"content\":\"cat\",\"point\":3},\"r3\":{\"content\":\"dog\",\"point\":1}}}}"));
            Assert.Equal(1, (int)reply["resultCode"]);
            OpenReport(account.folder, 1004);      // the Vietnamese build (config enable 1); FINAL_TEST_ID_LIST holds 1004

            PanelCuoikyReport report = Game.Find<PanelCuoikyReport>();
            Assert.NotNull(report);
            Assert.Null(Game.Find<PanelLessonReport>());
            // listening is pass/fail per content: cat passed once (100), dog never (0): 50, silver
            var rows = report.ListenParent.transform.Cast<Transform>().Select(t => t.GetChild(0).GetComponent<UnityEngine.UI.Text>().text + (t.GetChild(2).gameObject.activeSelf ? "+" : "-"));
            Assert.Equal(new[] { "cat+", "dog-" }, rows);
            // The total is the mean of the per-content results: (100 + 0) / 2 = 50.
            Assert.Equal("50", report.totalPointCert.GetComponent<TMPro.TMP_Text>().text);
            // The listening comment and the comment list come from the teacher-comment reply,
            // shown as they arrive.
            Assert.Equal("Listening: 3 stars.", report.teacherCommnetListen.GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal(new[] { "Good work this term" }, report.TeacherCommentParent.transform.Cast<Transform>().Select(t => t.GetChild(1).GetComponent<UnityEngine.UI.Text>().text));
        }

        [Theory]
        // lesson, VIP, registered (form v1), lock already shown, Remote Config lock_report_l1_ver2, English build, locked
        [InlineData(1001, false, true, false, true, false, true)]    // a free user's first lesson: locked once...
        [InlineData(1001, false, true, true, true, false, false)]    // ...then open
        [InlineData(1001, true, true, false, true, false, false)]    // VIP: open
        [InlineData(1001, false, false, true, true, false, true)]    // not registered: lessons 1-3 stay locked
        [InlineData(1004, false, false, false, false, true, true)]   // a later lesson, not registered, ver2 off: locked
        [InlineData(1004, false, false, false, true, true, false)]   // ver2 on: open
        [InlineData(1004, true, false, false, false, true, false)]   // VIP counts as registered: open
        public void LessonReportLockOverlay(int lesson, bool vip, bool registered, bool shownBefore, bool lockVer2, bool english, bool locked)
        {
            // Registration and the lock-shown flag go to PlayerPrefs, but the language choice goes
            // to FileBasedPrefs.
            var account = Game.NewAccount(storeBefore: () =>
            {
                if (registered) PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);
                if (shownBefore) PlayerPrefs.SetString(DataInfo.SHOW_LOCK_REPORT_L1, DataInfo.YES);
                if (english) FileBasedPrefs.SetString(DataInfo.KEY_SET_LANGUAGE_DONE, "English");
            });
            if (vip) Game.Server.GrantVipDays(account.userId, 30);
            if (lesson == 1004)      // it and the lessons before it done: no gate, no weekly window
                foreach (int part in new[] { 10011, 10012, 10013, 10021, 10022, 10023, 10024, 10025, 10031, 10041, 10042, 10043, 10044, 10045 }) UpPoint(account.profileId, account.token, part, 90);
            OpenReport(account.folder, lesson, lockVer2);

            PanelLessonReport report = Game.Find<PanelLessonReport>();
            Assert.NotNull(report);               // 1004 is a final test only in the Vietnamese build
            // The lock overlay and the share button are always opposites.
            Assert.Equal(locked, report.objRemoteTrue.activeSelf);
            Assert.Equal(!locked, report.btnKhoeNgay.activeSelf);
            // The share button's first child is the VIP label, so it must be active exactly when
            // the account is VIP.
            Assert.Equal(vip, report.btnKhoeNgay.transform.GetChild(0).gameObject.activeSelf);   // the VIP or the free share label
            // A registered free user's first view of the 1001 report records the lock as shown,
            // which is what makes the shownBefore row open.
            if (lesson == 1001 && registered && !vip) Assert.Equal(DataInfo.YES, PlayerPrefs.GetString(DataInfo.SHOW_LOCK_REPORT_L1));
        }

        [Theory]
        // days since the last stamp (-1: none), reset flags set, category games left, free maths parts left, VIP -> games, maths parts after Home
        [InlineData(-1, false, 0, 0, false, 3, 2)]   // first run: the login bonus (CATEGORY_GAME_LOGIN 3) and two maths parts
        [InlineData(0, true, 1, 1, false, 1, 1)]     // same day: both counts kept
        [InlineData(1, true, 0, 0, false, 3, 2)]     // a new day: the bonus again and the maths quota back
        [InlineData(1, false, 0, 0, false, 0, 0)]    // a new day without the flags set on the first run: no reset
        public void NewDayResetsTheCategoryAllowanceAndTheFreeMathsQuota(int daysAgo, bool flags, int games, int maths, bool vip, int gamesAfter, int mathsAfter)
        {
            // The stamp keeps the time of day; it is not rounded to midnight.
            string stamp = System.DateTime.Now.AddDays(-daysAgo).ToString();
            var account = Game.NewAccount(storeBefore: () =>
            {
                // daysAgo -1 stores nothing at all, which stands for the first run.
                if (daysAgo < 0) return;
                PlayerPrefs.SetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, stamp);
                PlayerPrefs.SetString(DataInfo.KEY_TIME_UNLOCK_PART_MATH, stamp);
                PlayerPrefs.SetString(DataInfo.KEY_HAS_SET_COUNT_GAME_CATEGORY, flags ? DataInfo.YES : DataInfo.NO);
                PlayerPrefs.SetString(DataInfo.KEY_HAS_SET_MAX_PART_MATH, flags ? DataInfo.YES : DataInfo.NO);
                PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, games);
                PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH, maths);
            });
            if (vip) Game.Server.GrantVipDays(account.userId, 30);
            Game.GoHome(account.folder);

            Assert.Equal(gamesAfter, PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY));
            Assert.Equal(gamesAfter, DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay);
            Assert.Equal(mathsAfter, PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH));
            // A new stamp is written when it is not the same day and either this is the first run
            // or the reset flags were set: -1 yes, 0 no, 1 with flags yes, 1 without flags no.
            bool stamped = daysAgo != 0 && (daysAgo < 0 || flags);
            // Only the dates are compared, so a stamp rewritten later in the same day still
            // matches.
            Assert.Equal(stamped ? System.DateTime.Now.Date : System.DateTime.Parse(stamp).Date,
                System.DateTime.Parse(PlayerPrefs.GetString(DataInfo.KEY_TIME_LOGIN_CATEGORY)).Date);
            if (stamped) Assert.Equal(DataInfo.NO, PlayerPrefs.GetString(DataInfo.KEY_SHOW_GIFT_DAILY));   // the daily gift shows again
        }

        [Fact]
        public void IdleOnTheTrialLessonsPartsShowsTheStudyWarning()
        {
            Game.GoHome(Game.NewAccount().folder);
            Lesson(1001).OnClickLesson();                             // L1U01B01, nothing played yet
            EngineHost.RunFor(5);
            Assert.Null(Game.Find<PanelPopUpCanhBaoHocTap>());
            EngineHost.RunFor(1.5f);                                  // 5.5 s on the parts
            PanelPopUpCanhBaoHocTap warning = Game.Find<PanelPopUpCanhBaoHocTap>();
            Assert.NotNull(warning);
            // The warning opens inside PanelPart, on top of the parts.
            Assert.Same(HomeManager.instance.PanelPart.transform, warning.transform.parent);
            Game.Do("click PanelPopUpCanhBaoHocTap.DestroyObject");  // stay: the parts remain
            EngineHost.RunFor(1);
            Assert.Null(Game.Find<PanelPopUpCanhBaoHocTap>());
            Assert.True(HomeManager.instance.PanelPart.activeSelf);
            // Once dismissed, Home reports that the warning should not show again.
            Assert.False(HomeManager.instance.GetValueShowWarningKQHT());

            // its first part already played, or the trial unit completed: no warning
            foreach (var (account, firstPartDone) in new[] { (Game.NewAccount(), true), (Game.NewAccount(storeBefore: () => PlayerPrefs.SetInt("CompleteUnitTrial", 1)), false) })
            {
                if (firstPartDone) UpPoint(account.profileId, account.token, 10011, 60);
                Game.GoHome(account.folder);
                Lesson(1001).OnClickLesson();
                // Seven seconds is well past the 5.5 seconds at which the first account saw the
                // warning.
                EngineHost.RunFor(7);
                Assert.True(HomeManager.instance.PanelPart.activeSelf);
                Assert.Null(Game.Find<PanelPopUpCanhBaoHocTap>());
            }
        }
    
        [Fact]
        public void InboxListsTheRemindersAlreadySentUnreadFirstAndMarksOneRead()
        {
            // A negative hoursAgo puts timeSent in the future: 104 is dated five hours ahead and
            // so counts as not yet sent.
            UserNotificationSent Sent(int id, string title, int hoursAgo, bool read) => new UserNotificationSent
            {
                id = id, title = title, subTitle = "", content = title + "!", timeSent = System.DateTime.Now.AddHours(-hoursAgo).ToString(),
                eventTracking = "", type = TYPE_NOTIFICATION.US_1, isReaded = read
            };
            var sent = new UserNotificationsSent
            {
                userNotificationSents = new System.Collections.Generic.List<UserNotificationSent>
                {
                    Sent(101, "Old, read", 30, true), Sent(102, "Old, unread", 20, false), Sent(103, "New, unread", 2, false),
                    Sent(104, "Not yet sent", -5, false)
                }
            };
            // The four notifications are stored as JSON before the game starts, which is where the
            // inbox reads them from.
            Game.GoHome(Game.NewAccount(storeBefore: () => PlayerPrefs.SetString(DataInfo.DATA_INFO_NOTIFICATION_SENT, JsonUtility.ToJson(sent))).folder);

            // the parent area, through the gate (the three digits it speaks)
            Game.Do("click HomeManager.OnClickInfoParent 0");
            PanelBoMe gate = Game.Find<PanelBoMe>();
            // The gate shows three digits as localised words; each word's translation is matched
            // against the shown text to recover the digit, and the button named after it is
            // pressed.
            string[] words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
            foreach (var said in new[] { gate.TextNum_1, gate.TextNum_2, gate.TextNum_3 })
            {
                // A text that matches no word gives -1, and the Find that follows then returns
                // null.
                int digit = System.Array.FindIndex(words, w => Lean.Localization.LeanLocalization.GetTranslationText("number/" + w) == said.text);
                gate.Input.transform.Find(digit.ToString()).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                // One frame runs between presses, so each digit is taken in order.
                EngineHost.Step();
            }
            Assert.True(Game.RunUntilScene("HomeAccount", 10));
            EngineHost.RunFor(1);

            Game.Do("click PanelAccountDetail.OnClickNotifyBtn");
            EngineHost.RunFor(0.5f);
            NotifyLocalController[] rows = Game.Find<NofifyForm>().GetComponentsInChildren<NotifyLocalController>();
            Assert.Equal(new[] { 103, 102, 101 }, rows.Select(r => r.id));   // sent ones only: unread first, newest first
            // rows[1] is notification 102, the older unread one.
            rows[1].ReadNotify();
            // Reading the stored JSON back proves that marking it read changed only 102.
            var stored = JsonUtility.FromJson<UserNotificationsSent>(PlayerPrefs.GetString(DataInfo.DATA_INFO_NOTIFICATION_SENT));
            Assert.True(stored.userNotificationSents.Single(n => n.id == 102).isReaded);
            Assert.False(stored.userNotificationSents.Single(n => n.id == 103).isReaded);
        }

        /// <summary>Home, then that lesson's last part (exercise 5005, choose the mother) played to its end and back Home.</summary>
        static void FinishLastPart(string folder, int lessonId)
        {
            Game.GoHome(folder);
            Lesson(lessonId).OnClickLesson();
            EngineHost.RunFor(1);
            // The last part of the list is opened straight away; no score for it is posted first.
            HomeManager.instance.listPart.Last().GetComponent<Home_Part>().OnclickPart();
            Assert.True(Game.RunUntilScene("Game", 20));
            Assert.True(EngineHost.RunUntil(() => Game.Find<Game_1_Demo.Game1Form>() != null, 30));
            Game_1_Demo.Game1Form form = Game.Find<Game_1_Demo.Game1Form>();
            // The first answer button goes disabled or hidden while the question plays, then comes
            // back; waiting through both phases keeps the click from landing before answers are
            // live.
            Assert.True(EngineHost.RunUntil(() => !form.btn[0].enabled || !form.btn[0].gameObject.activeInHierarchy, 10));   // the question plays
            Assert.True(EngineHost.RunUntil(() => form.btn[0].enabled && form.btn[0].gameObject.activeInHierarchy, 20));
            Game.Do("click Game_1_Demo.Game1Form.OnClickButton_0");    // mother
            // A rating scene comes between the game and Home.
            Assert.True(Game.RunUntilScene("PartRating", 30));
            Assert.True(Game.RunUntilScene("Home", 30));
        }

        [Fact]
        public void FinishingALessonOpensItsReportThenTheStickerReward()
        {
            var account = Game.NewAccount();
            Game.Server.GrantVipDays(account.userId, 30);
            // Every part of lessons 1001 to 1003 and parts 10042 to 10045 of 1004 are scored 90,
            // with 10041 left out.
            foreach (int part in new[] { 10011, 10012, 10013, 10021, 10022, 10023, 10024, 10025, 10031, 10042, 10043, 10044, 10045 })
                UpPoint(account.profileId, account.token, part, 90);
            FinishLastPart(account.folder, 1004);

            // back on the lesson's parts, the report opens by itself (1004 is a final test: the term report)
            Assert.True(EngineHost.RunUntil(() => Game.Find<PanelCuoikyReport>() != null, 30));
            // The unlock flag is set on the return from the game.
            Assert.True(DataManager.Instance.jalnenixKeyBool.isShowUnlockPart);
            Game.Do("click PanelCuoikyReport.OnBackLessonReport");
            EngineHost.RunFor(0.5f);
            Assert.Null(Game.Find<PanelCuoikyReport>());
            PanelAddSticker reward = Game.Find<PanelAddSticker>();   // not lesson 243: no rate-app pop-up, the sticker box
            Assert.NotNull(reward);
            Assert.Null(Game.Find<PanelRateApp>());
            // The sticker box is parented under HomeParent, not PanelPart.
            Assert.Same(HomeManager.instance.HomeParent.transform, reward.transform.parent);
            // After 2.5 seconds the box has opened and the sticker image shows.
            EngineHost.RunFor(2.5f);
            Assert.True(reward.mStickerImg.activeSelf);              // the box breaks open

            // the album opens the sticker's topic with it pinned; dragged and let go, it is placed
            Assert.True(Game.RunUntilScene("HomeSticker", 10));
            Assert.True(EngineHost.RunUntil(() => Game.Find<UnpinedStickerCtrl>() != null, 10));
            // Harness script: wait for the hint, press on the unpinned sticker, move with the
            // mouse, then let a tenth of a second pass.
            Game.Do("wait 3.5");   // its hint shows
            Game.Do("click UnpinedStickerCtrl.OnPointerDown");
            Game.Do("mouse");
            Game.Do("wait 0.1");
            // Once placed, no sticker remains unpinned (-1), both in memory and in sp.json under
            // persistentDataPath.
            Assert.Equal(-1, LocalStickerProfile.Instance.mUnpinedSticker);
            Assert.Contains("\"mUnpinedSticker\":-1", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "sp.json")));
        }

        [Theory]
        [InlineData(false, 2, "sticker", true)]     // star index 2 (three lit) or lower: on to the sticker reward
        [InlineData(false, 3, "store", true)]       // higher: the second step asks for a store review
        [InlineData(true, 0, "sticker", true)]      // asked once per install: straight to the sticker reward
        [InlineData(false, 2, "sticker", false)]    // a free user: the last lesson of the level opens no next one
        public void FinishingLesson243AsksForARatingOnce(bool askedBefore, int stars, string next, bool vip)
        {
            // Selects level 2 (LevelId 25, level 2, TextLevel "2") before the game starts, so Home
            // opens on lessons 2001 and 243.
            var account = Game.NewAccount(storeBefore: () =>
            {
                PlayerPrefs.SetInt("LevelId", 25);
                PlayerPrefs.SetInt("level", 2);
                PlayerPrefs.SetString("TextLevel", "2");
                // ShowPanelRate set to 1 stands for having already been asked.
                if (askedBefore) PlayerPrefs.SetInt("ShowPanelRate", 1);
                if (!vip) PlayerPrefs.SetString(DataInfo.KEY_SHOW_LIMIT_LESSION + 243, DataInfo.YES);   // its parent gate passed
            });
            if (vip) Game.Server.GrantVipDays(account.userId, 30);
            // Both parts of lesson 2001 at 90, so 243 is the lesson that follows a completed one.
            foreach (int part in new[] { 20011, 20012 })
                UpPoint(account.profileId, account.token, part, 90);  // lesson 2001 done
            FinishLastPart(account.folder, 243);
            Assert.True(EngineHost.RunUntil(() => Game.Find<PanelLessonReport>() != null, 30));
            Game.Do("click PanelLessonReport.OnBackLessonReport");
            EngineHost.RunFor(0.5f);

            PanelRateApp rate = Game.Find<PanelRateApp>();
            // The rating pop-up shows only when it was not asked for before, and either way the
            // stored flag ends at 1.
            Assert.Equal(!askedBefore, rate != null);
            Assert.Equal(1, PlayerPrefs.GetInt("ShowPanelRate"));
            if (rate != null)
            {
                Assert.Null(Game.Find<PanelAddSticker>());
                Game.Do("click PanelRateApp.OnClickChooseStart " + stars);
                EngineHost.RunFor(0.5f);
                // Choosing star index stars lights stars + 1 stars: index 2 lights three.
                Assert.Equal(stars + 1, rate.listStarEnable.Count(s => s.activeSelf));
            }
            if (next == "store")
            {
                // On the store path the second step replaces the first, and the sticker reward
                // waits until the pop-up is quit.
                Assert.True(rate.step2.activeSelf && !rate.step1.activeSelf);
                Assert.Null(Game.Find<PanelAddSticker>());
                Game.Do("click PanelRateApp.OnClickQuit");
                EngineHost.RunFor(0.5f);
            }
            // Every row ends the same way: no rating pop-up and the sticker reward on screen.
            Assert.Null(Game.Find<PanelRateApp>());
            Assert.NotNull(Game.Find<PanelAddSticker>());
        }

        [Theory]
        [InlineData(false, false, false, true)]    // a Vietnamese free user who has not started lesson 1: the full-screen offer
        [InlineData(true, false, false, false)]    // VIP: none
        [InlineData(false, true, false, false)]    // part 1 of lesson 1 begun: none
        [InlineData(false, false, true, false)]    // the English build: none
        public void FullScreenOfferOnHomeForNewFreeVietnameseUsers(bool vip, bool startedLesson1, bool english, bool shown)
        {
            var account = Game.NewAccount(storeBefore: () =>
            {
                PlayerPrefs.SetInt("Tutorial", 1);    // the intro already seen
                // The key is the CONDITION_PUSH member's name as a string.
                if (startedLesson1) PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.YES);
                if (english) FileBasedPrefs.SetString(DataInfo.KEY_SET_LANGUAGE_DONE, "English");
            });
            if (vip) Game.Server.GrantVipDays(account.userId, 30);
            Game.GoHome(account.folder);

            PopUpFull offer = Game.Find<PopUpFull>();
            Assert.Equal(shown, offer != null);
            // BtnCategory stays hidden while the offer is on screen and shows otherwise.
            Assert.Equal(!shown, HomeManager.instance.BtnCategory.activeSelf);
            if (!shown) return;
            // Showing the offer also stores SHOW_ANIM_BOX_NEW_HOME as YES.
            Assert.Equal(DataInfo.YES, PlayerPrefs.GetString(DataInfo.SHOW_ANIM_BOX_NEW_HOME));
            Game.Do("click PopUpFull.OnClickDestroy");
            EngineHost.RunFor(0.5f);
            Assert.Null(Game.Find<PopUpFull>());
            Assert.True(HomeManager.instance.BtnCategory.activeSelf);

            // the next Home load of the session (an even one) shows no offer
            Game.Do("click HomeManager.OnClickButtonLevel");
            Assert.True(Game.RunUntilScene("HomeLevel", 5));
            // Picking the first level reloads Home, which is the session's second load.
            Game.Find<PanelLevel>().listLevel[0].GetComponent<Home_Level>().OnClickButtonLevel();
            Assert.True(Game.RunUntilScene("Home", 5));
            Assert.True(EngineHost.RunUntil(() => HomeManager.instance != null && HomeManager.instance.listLesson.Count > 0, 30));
            EngineHost.RunFor(1);
            Assert.Null(Game.Find<PopUpFull>());
        }

        [Fact]
        public void HomeIconsShowTheReportButtonEarlyInTheWeekAndTheGiftToFreeUsers()
        {
            // Taken from the machine's clock, so the expectation follows the day the test runs:
            // Monday and Tuesday count as early in the week.
            bool newWeek = System.DateTime.Today.DayOfWeek == System.DayOfWeek.Monday || System.DateTime.Today.DayOfWeek == System.DayOfWeek.Tuesday;
            foreach (bool vip in new[] { false, true })
            {
                var account = Game.NewAccount();
                if (vip) Game.Server.GrantVipDays(account.userId, 30);
                Game.GoHome(account.folder);
                PanelUnitIconsController icons = HomeManager.instance.iconsController;
                Assert.Equal(newWeek, icons.reportBtn.activeSelf);
                // The gift shows only for a free user.
                Assert.Equal(!vip, icons.gift.activeSelf);
                // The gift's place comes from btnGroupLocalPos, keyed by whether the report button
                // shows; the anchored Vector2 becomes a Vector3 with z 0 for the comparison.
                Assert.Equal(icons.btnGroupLocalPos[newWeek ? "gift_have_report" : "gift_not_report"], (Vector3)icons.gift.GetComponent<RectTransform>().anchoredPosition);
            }
        }
    }
}
