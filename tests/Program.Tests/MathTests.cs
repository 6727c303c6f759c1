/*
 * End-to-end tests drive the running game through the maths course and check its levels, lessons
 * and parts, and the limits on them. Each test makes a fresh server account with Game.Post and
 * writes its sign-in, plus any extra PlayerPrefs, into a new data folder. Some tests then post
 * part scores, and only after that start the game in that folder, reach scene Math from Home and
 * tap through levels, lessons and parts. Assertions read the game's own objects (MathManager
 * lists, MathPopup state, DataManager config), PlayerPrefs and the server's request log. Request
 * counts are taken before a tap and compared after, because that log grows over the whole run.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The maths course: scene Math from Home, its levels, lessons and parts, and the limits on them.</summary>
    public class MathTests
    {
        /// <summary>
        /// What one signed-in player needs: the data folder holding its PlayerPrefs, the user and
        /// profile ids from the login reply, and the token that score uploads send.
        /// </summary>
        sealed class Account
        {
            public string Folder;
            public int UserId, ProfileId;
            public string Token;
        }

        /// <summary>A new account of its own (the server stand-in keeps state for the whole run), signed in as the
        /// game stores a sign-in, with the given PlayerPrefs besides.</summary>
        static Account NewAccount(Action storeBefore = null)
        {
            // Ten hex characters from a GUID in "N" format give each call its own address, so no
            // test meets another test's progress on the shared server.
            string email = "math-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
            Game.Post("loginByEmailPassword", ("email", email), ("password", "pw123456"), ("deviceid", "test"));
            // The reply's first profile and first access token are the ones taken; the password
            // must match the one registered just above.
            var info = Game.Post("login", ("username", email), ("password", "pw123456"));
            var a = new Account
            {
                UserId = (int)info["info"]["id"],
                ProfileId = (int)info["users"][0]["id"],
                Token = (string)info["access_token"][0]["token"]
            };
            // DataFolderWith runs this action to fill PlayerPrefs and hands back the folder;
            // storeBefore runs after the three sign-in keys, so it can add keys or overwrite them.
            a.Folder = Game.DataFolderWith(() =>
            {
                PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, a.UserId);
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, a.ProfileId);
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, a.Token);
                storeBefore?.Invoke();
            });
            return a;
        }

        /// <summary>A player who already opened maths today with that many free parts left.</summary>
        static Action FreePartsLeftToday(int left, int daysAgo = 0)
        {
            // The settings are returned as an action, not applied, so a caller can run them inside
            // NewAccount's folder setup or inside its own setup action.
            return () =>
            {
                // The unlock time is stored as DateTime.ToString of now shifted back by daysAgo;
                // daysAgo 1 dates it yesterday, which the last case of the daily quota test uses
                // to get a fresh day.
                PlayerPrefs.SetString(DataInfo.KEY_TIME_UNLOCK_PART_MATH, DateTime.Now.AddDays(-daysAgo).ToString());
                // Together with the date above, this flag makes the count below stand as the quota
                // already set for that day, rather than one the game sets itself.
                PlayerPrefs.SetString(DataInfo.KEY_HAS_SET_MAX_PART_MATH, DataInfo.YES);
                PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH, left);
            };
        }

        /// <summary>A score for that maths part, as the game's PartRating uploads it.</summary>
        static void Score(Account a, int part, int point = 90)
        {
            // The point defaults to 90; the game's own upload in the play-through test is expected
            // to store 100 instead.
            var r = Game.Post("upMathPartPoint", ("profileid", a.ProfileId.ToString()), ("token", a.Token), ("partid", part.ToString()),
                ("point", point.ToString()));
            // A resultCode of 1 is taken as the server accepting the score; any other code fails
            // the test at once.
            Assert.Equal(1, (int)r["resultCode"]);
        }

        static void ScoreLessons1To3(Account a)
        {
            // Lesson 1 has parts 30111 and 30112, lessons 2 and 3 one part each, so scoring these
            // four finishes lessons 1 to 3 and leaves lesson 4 (index 3) current.
            foreach (int part in new[] { 30111, 30112, 30121, 30131 }) Score(a, part);
        }

        /// <summary>Starts the program in that folder, goes Home and taps the maths button; waits for the lesson road.</summary>
        static MathManager EnterMath(string folder)
        {
            // Remote config and the splash flag are set after Start but before the game is run on
            // to Home.
            Game.Start(folder);
            Firebase.RemoteConfig.FirebaseRemoteConfig.SetValueForTest("jalnenix_math_active", "true");
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            // Home gets three seconds of running time before the maths button is tapped.
            EngineHost.RunFor(3);
            Game.Do("click HomeManager.OnClickButtonMath");
            return WaitForLessons();
        }

        static MathManager WaitForLessons()
        {
            Assert.True(Game.RunUntilScene("Math", 10));
            MathManager math = Game.Find<MathManager>();
            // The lesson road is filled only after the course reply arrives, so the test waits up
            // to 20 seconds for at least one lesson, then runs 1.5 more seconds.
            Assert.True(EngineHost.RunUntil(() => math.mathLessons.Count > 0, 20), "the lesson road was not built");
            EngineHost.RunFor(1.5f);
            return math;
        }

        /// <summary>Taps that lesson and waits for its part list; false if no part list came.</summary>
        static bool OpenLesson(MathManager math, int index)
        {
            math.mathLessons[index].OnClickLesson();
            // Gives the part list three seconds; a blocked lesson shows a pop-up instead, so the
            // weekly and product limit tests expect false here.
            return EngineHost.RunUntil(() => math.mathParts.Count > 0, 3);
        }

        static STATE_POPUP_MATH? Popup()
        {
            MathPopup popup = Game.Find<MathPopup>();
            // Null when no MathPopup exists, so tests can assert that no pop-up showed as well as
            // which state one shows.
            return popup == null ? (STATE_POPUP_MATH?)null : popup.statePopup;
        }

        static int Requests(string api)
        {
            // The trailing space after the name keeps one API name from matching a longer one that
            // starts with it.
            return Game.Server.Log.Count(l => l.Contains("/api/" + api + " "));
        }

        [Fact]
        public void MathLoadsLevelsLessonsAndParts()
        {
            int courseRequests = Requests("getCourseMathInfo");
            MathManager math = EnterMath(NewAccount().Folder);
            // Entering maths must send exactly one course request.
            Assert.Equal(courseRequests + 1, Requests("getCourseMathInfo"));
            // A new account sees level 1's five lessons with only the first current.
            Assert.Equal(new[] { 3011, 3012, 3013, 3014, 3015 }, math.mathLessons.Select(l => l.idLesson));
            Assert.True(math.mathLessons[0].isCurrentActive);
            Assert.False(math.mathLessons[1].isCurrentActive);

            Game.Do("click MathManager.OnClickToLevel");
            // Level ids arrive after the tap, so the test waits until the first one is no longer
            // zero.
            Assert.True(EngineHost.RunUntil(() => math.mathLevels[0].idLevel != 0, 5));
            Assert.Equal(new[] { 31, 32, 33, 34 }, math.mathLevels.Select(l => l.idLevel));
            Assert.True(math.mathLevels[0].isSelected);

            Game.Do("click MathManager.OnClickBackToLesson");
            Assert.True(OpenLesson(math, 0), "the part list was not built");
            Assert.Equal(new[] { 30111, 30112 }, math.mathParts.Select(p => p.idPart));
            Assert.Equal(STATE_PANEL.PART, Game.Find<MathUIManager>().statePanel);

            // the first part opens: its exercises (TaskGetListGame), then scene Game
            int partRequests = Requests("part");
            Game.Do("click MathPart.OnClickPart");
            Assert.True(Game.RunUntilScene("Game", 5));
            Assert.Equal(partRequests + 1, Requests("part"));
            // The tapped part's id is what the game stores as the part being played.
            Assert.Equal(30111, DataManager.Instance.jalnenixMathConfig.idPartMath);
        }

        [Fact]
        public void PartPlaysToPartRatingWhichUploadsTheMathPointAndCountsTheFreePart()
        {
            // Two free parts left today; finishing one part should leave one, as checked after the
            // rating.
            Account a = NewAccount(FreePartsLeftToday(2));
            MathManager math = EnterMath(a.Folder);
            Assert.True(OpenLesson(math, 0));
            Game.Do("click MathPart.OnClickPart");
            Assert.True(Game.RunUntilScene("Game", 5));

            // exercise 5301: count the apples, the first picture (3) is right
            Assert.True(EngineHost.RunUntil(() => Game.Find<Game_1_Demo.Game1Form>() != null, 60));
            Game_1_Demo.Game1Form form = Game.Find<Game_1_Demo.Game1Form>();
            // Button 0 is first awaited going disabled or hidden, then back on, so the tap lands
            // after the exercise has shown its buttons.
            Assert.True(EngineHost.RunUntil(() => !form.btn[0].enabled || !form.btn[0].gameObject.activeInHierarchy, 10));
            Assert.True(EngineHost.RunUntil(() => form.btn[0].enabled && form.btn[0].gameObject.activeInHierarchy, 20));
            Game.Do("click Game_1_Demo.Game1Form.OnClickButton_0");

            Assert.True(Game.RunUntilScene("PartRating", 30));
            Assert.True(EngineHost.RunUntil(() => Game.Server.PartPoint(a.ProfileId, 30111) != null, 10));
            // The stored point is 100, the game's own upload for a right answer, unlike Score's
            // default of 90.
            Assert.Equal(100, Game.Server.PartPoint(a.ProfileId, 30111));
            Assert.Contains(Game.Server.Log, l => l.Contains("/api/upMathPartPoint ") && l.Contains("partid=30111"));
            Assert.Equal(1, PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH));

            // back on the map, the lesson reopens with part 1 done and the next part opens by itself
            Assert.True(Game.RunUntilScene("Math", 15));
            math = Game.Find<MathManager>();
            // The reloaded map lists lesson 1's two parts with the first complete, and without any
            // tap the game moves on to part 30112.
            Assert.True(EngineHost.RunUntil(() => math.mathParts.Count == 2, 10));
            Assert.True(math.mathParts[0].isComplete);
            Assert.True(Game.RunUntilScene("Game", 10));
            Assert.Equal(30112, DataManager.Instance.jalnenixMathConfig.idPartMath);
        }

        [Fact]
        public void LevelsBeyondTheActiveOnesAreComingSoonOthersReloadTheCourse()
        {
            MathManager math = EnterMath(NewAccount().Folder);
            Game.Do("click MathManager.OnClickToLevel");
            Assert.True(EngineHost.RunUntil(() => math.mathLevels[0].idLevel != 0, 5));

            // MATH_LEVEL_ACTIVE is 2: level 3 is locked
            math.mathLevels[2].OnClickLevel();
            EngineHost.RunFor(0.5f);
            Assert.Equal(STATE_POPUP_MATH.LIMIT_LEVEL_COMING_SOON, Popup());
            // The same MathManager is still found, so a locked level leaves the scene as it was.
            Assert.Same(math, Game.Find<MathManager>());

            // Level 2 (index 1) is allowed: it reloads the Math scene and stores 32 as the chosen
            // level, whose only lesson is 3021.
            math.mathLevels[1].OnClickLevel();
            math = WaitForLessons();
            Assert.Equal(32, PlayerPrefs.GetInt(DataInfo.ID_LEVEL_MATH));
            Assert.Equal(new[] { 3021 }, math.mathLessons.Select(l => l.idLesson));

            // the reloaded scene's pop-ups still show (the first visit's listeners are gone)
            Assert.DoesNotContain(Game.Log, l => l.Contains("NullReferenceException"));
            Game.Do("click MathManager.OnClickToLevel");
            Assert.True(EngineHost.RunUntil(() => math.mathLevels[0].idLevel != 0, 5));
            // Index 3 is level 34, which is also beyond the active levels, so the coming-soon
            // pop-up must show on the reloaded scene.
            math.mathLevels[3].OnClickLevel();
            EngineHost.RunFor(0.5f);
            Assert.Equal(STATE_POPUP_MATH.LIMIT_LEVEL_COMING_SOON, Popup());
        }

        [Fact]
        public void WeeklyLessonLimitHoldsUntilTheStoredMondayPasses()
        {
            // lessons 1-3 finished this week (start point 1), MATH_LESSON_PER_WEEK 3: lesson 4 waits for Monday
            string nextMonday = DateTime.Today.AddDays(3).ToString();
            // First account: the stored Monday lies three days ahead, so the week's limit still
            // holds.
            Account a = NewAccount(() =>
            {
                FreePartsLeftToday(2)();
                PlayerPrefs.SetInt(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH, 1);
                PlayerPrefs.SetString(DataInfo.KEY_MONDAY_MATH, nextMonday);
            });
            ScoreLessons1To3(a);
            MathManager math = EnterMath(a.Folder);
            Assert.True(math.mathLessons[3].isCurrentActive);
            Assert.False(OpenLesson(math, 3));
            Assert.Equal(STATE_POPUP_MATH.LIMIT_LESSON_PER_WEEK, Popup());
            // A blocked lesson must leave the stored Monday untouched.
            Assert.Equal(nextMonday, PlayerPrefs.GetString(DataInfo.KEY_MONDAY_MATH));

            // the stored Monday has come: the week's start point is cleared and lesson 4 opens
            a = NewAccount(() =>
            {
                FreePartsLeftToday(2)();
                PlayerPrefs.SetInt(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH, 1);
                PlayerPrefs.SetString(DataInfo.KEY_MONDAY_MATH, DateTime.Today.ToString());
            });
            ScoreLessons1To3(a);
            math = EnterMath(a.Folder);
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH));
            Assert.Equal("", PlayerPrefs.GetString(DataInfo.KEY_MONDAY_MATH));
            Assert.True(OpenLesson(math, 3));
            Assert.Equal(new[] { 30141 }, math.mathParts.Select(p => p.idPart));
            Assert.Null(Popup());
        }

        [Fact]
        public void LessonBeyondTheProductLimitSendsTheUserToCategories()
        {
            Account a = NewAccount(FreePartsLeftToday(2));
            ScoreLessons1To3(a);
            // Scoring lesson 4's only part as well makes lesson 5 (index 4) current.
            Score(a, 30141);
            // Thirty VIP days are granted on the server so the test shows the lesson cap holding
            // for VIP users too.
            Game.Server.GrantVipDays(a.UserId, 30);
            // the server's API_LESSON_LIMIT_MATH (5) caps lesson 5 (for VIP users too)
            MathManager math = EnterMath(a.Folder);
            Assert.True(Define.isUserVip());
            Assert.True(math.mathLessons[4].isCurrentActive);
            Assert.False(OpenLesson(math, 4));
            Assert.Equal(STATE_POPUP_MATH.LIMIT_LESSON_NOT_ENOUGH_PRODUCT, Popup());
            // Category data must already be loaded when the pop-up shows; its action button then
            // leads to scene Categories.
            Assert.NotEmpty(APIRequest.instance.dataCategories.data);
            Game.Do("click MathPopup.OnAction");
            Assert.True(Game.RunUntilScene("Categories", 5));
        }

        [Fact]
        public void FreeUsersDailyPartQuotaLeadsToPurchaseUnlessVipOrANewDay()
        {
            // no free part left today: the pop-up, no request for the part, and its button opens the purchase screen
            Account a = NewAccount(FreePartsLeftToday(0));
            MathManager math = EnterMath(a.Folder);
            Assert.Equal(0, PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH));
            Assert.True(OpenLesson(math, 0));
            int partRequests = Requests("part");
            Game.Do("click MathPart.OnClickPart");
            EngineHost.RunFor(1);
            Assert.Equal(STATE_POPUP_MATH.LIMIT_PART_FREE_PER_DAY, Popup());
            // The quota pop-up blocks the part before any part request is sent.
            Assert.Equal(partRequests, Requests("part"));
            Game.Do("click MathPopup.OnAction");
            Assert.True(Game.RunUntilScene("HomeAccount", 5));
            // The purchase screen is reached with Math recorded as the parent channel.
            Assert.Equal(CHANNEL_INFO_PARENT.Math, DataManager.Instance.jalnenixState.channelInfoParent);

            // the same account with VIP days: no quota
            Game.Server.GrantVipDays(a.UserId, 30);
            math = EnterMath(a.Folder);
            Assert.True(OpenLesson(math, 0));
            Game.Do("click MathPart.OnClickPart");
            Assert.True(Game.RunUntilScene("Game", 5));

            // a free user whose quota ran out yesterday: the new day gives Define.MAX_GAME_PER_DAY_USER_FREE again
            math = EnterMath(NewAccount(FreePartsLeftToday(0, daysAgo: 1)).Folder);
            Assert.Equal(Define.MAX_GAME_PER_DAY_USER_FREE, DataManager.Instance.jalnenixMathConfig.maxPartOnDayFreeUserMath);
            Assert.True(OpenLesson(math, 0));
            Game.Do("click MathPart.OnClickPart");
            Assert.True(Game.RunUntilScene("Game", 5));
        }

        [Fact]
        public void NextPartDoesNotOpenByItselfOnceTheFreeQuotaIsUsed()
        {
            // No free parts left, but part 1 is already scored, so part 2 is current when the
            // lesson opens.
            Account a = NewAccount(FreePartsLeftToday(0));
            Score(a, 30111);
            MathManager math = EnterMath(a.Folder);
            Assert.True(OpenLesson(math, 0));
            Assert.True(math.mathParts[1].isCurrentActive);
            int partRequests = Requests("part");
            // Six seconds without input: instead of the next part opening by itself, the scene
            // stays Math, the quota pop-up shows and no part is requested.
            EngineHost.RunFor(6);
            Assert.Equal("Math", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(STATE_POPUP_MATH.LIMIT_PART_FREE_PER_DAY, Popup());
            Assert.Equal(partRequests, Requests("part"));
        }

        [Fact]
        public void BackToTheLessonsCancelsTheNextPartsAutoOpen()
        {
            // Two free parts left here, so the only thing that can stop the next part from opening
            // is the tap back to the lessons.
            Account a = NewAccount(FreePartsLeftToday(2));
            Score(a, 30111);
            MathManager math = EnterMath(a.Folder);
            Assert.True(OpenLesson(math, 0));
            Assert.True(math.mathParts[1].isCurrentActive);
            Game.Do("click MathManager.OnClickBackToLesson");
            int partRequests = Requests("part");
            // Six seconds after going back: the scene stays Math, no part is requested and no
            // pop-up shows.
            EngineHost.RunFor(6);
            Assert.Equal("Math", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(partRequests, Requests("part"));
            Assert.Null(Popup());
        }

        [Fact]
        public void ReportPanelAndBackToEnglish()
        {
            MathManager math = EnterMath(NewAccount().Folder);
            Game.Do("click MathManager.OnClickToReport");
            // The report panel is shown, and a lesson can still be opened from it.
            Assert.Equal(STATE_PANEL.REPORT, Game.Find<MathUIManager>().statePanel);
            Assert.True(OpenLesson(math, 0));
            Game.Do("click MathManager.OnClickBackToEnglish");
            Assert.True(Game.RunUntilScene("Home", 5));
            EngineHost.RunFor(1);
            // Leaving for English clears the lesson id to 0 and leaves the game in English mode.
            Assert.Equal(0, DataManager.Instance.jalnenixMathConfig.idLessonMath);
            Assert.True(Define.isBabilaEnglish());
        }
            /// <summary>
            /// With the microphone denied, a tap on a part is checked against the "CheckQuyen"
            /// PlayerPrefs value before anything is requested.
            /// </summary>
            [Fact]
        public void DeniedMicrophoneAsksBeforeThePartOnlyOnceTheGameHasAskedBefore()
        {
            MathManager math = EnterMath(NewAccount(FreePartsLeftToday(2)).Folder);
            Assert.True(OpenLesson(math, 0));
            // Set after the lesson has opened, so only the taps on a part see the denied status.
            KKSpeech.SpeechRecognizer.StatusForTest = KKSpeech.AuthorizationStatus.Denied;

            // denied, never asked before ("CheckQuyen" not 2): the tap does nothing
            int partRequests = Requests("part");
            Game.Do("click MathPart.OnClickPart");
            EngineHost.RunFor(1);
            Assert.Equal(partRequests, Requests("part"));
            Assert.Equal("Math", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            // asked before: the permission pop-up; its close button only closes it, its other button goes on to the part
            PlayerPrefs.SetInt("CheckQuyen", 2);
            Game.Do("click MathPart.OnClickPart");
            // The pop-up is looked up by its clone name under canvasPopup; its first child holds
            // the buttons, where child 3 only closes and child 2 goes on to the part.
            Transform buttons = math.canvasPopup.Find("PopupQuyenTruyCapMicro(Clone)").GetChild(0);
            buttons.GetChild(3).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            EngineHost.RunFor(1);
            // After the close button the clone is gone, and still no part has been requested.
            Assert.Null(math.canvasPopup.Find("PopupQuyenTruyCapMicro(Clone)"));
            Assert.Equal(partRequests, Requests("part"));

            // A new tap builds a new pop-up, so its buttons are looked up again before child 2 is
            // pressed; exactly one part request follows.
            Game.Do("click MathPart.OnClickPart");
            buttons = math.canvasPopup.Find("PopupQuyenTruyCapMicro(Clone)").GetChild(0);
            buttons.GetChild(2).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(Game.RunUntilScene("Game", 5));
            Assert.Equal(partRequests + 1, Requests("part"));
        }
    }
}
