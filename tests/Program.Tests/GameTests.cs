using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    /// <summary>The lesson-part player (scene Game), the part result (PartRating), the video-call lesson, the
    /// story book and the exercise-by-id screen.</summary>
    public class GameTests
    {
        /// <summary>Home, the lesson's tile (Home_Lesson.OnClickLesson), then the part's tile (Home_Part.OnclickPart ->
        /// Go -> HomeManager.CallApiListGame -> scene Game).</summary>
        static void OpenPart(string dataFolder, int lesson, int part)
        {
            LessonAndPartIdentity.partIdentity.Clear(); // a new run of the program
            StartHome(dataFolder);
            Assert.True(EngineHost.RunUntil(() => Object.FindObjectsOfType<Home_Lesson>().Any(l => l.idLesson == lesson), 10));
            Object.FindObjectsOfType<Home_Lesson>().First(l => l.idLesson == lesson).OnClickLesson();
            Assert.True(EngineHost.RunUntil(() => Object.FindObjectsOfType<Home_Part>().Any(p => p.idPart == part), 10));
            Object.FindObjectsOfType<Home_Part>().First(p => p.idPart == part).OnclickPart();
            Assert.True(Game.RunUntilScene("Game", 20));
        }

        /// <summary>A new account of its own (the server keeps the best point of a part per profile for the run).</summary>
        static string NewAccountDataFolder()
        {
            string email = "game-" + System.Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            Game.Post("loginByEmailPassword", ("email", email), ("password", "pw123456"));
            return Game.SignedInDataFolder(email, "pw123456");
        }

        static T WaitFor<T>(float seconds = 60) where T : Object
        {
            Assert.True(EngineHost.RunUntil(() => Game.Find<T>() != null, seconds), "no active " + typeof(T).Name);
            return Game.Find<T>();
        }

        /// <summary>Waits for a turn of a choose-the-picture game: its buttons are off while the question plays,
        /// then on.</summary>
        static void WaitForTurn(Button button)
        {
            Assert.True(EngineHost.RunUntil(() => !button.enabled || !button.gameObject.activeInHierarchy, 10));
            Assert.True(EngineHost.RunUntil(() => button.enabled && button.gameObject.activeInHierarchy, 20));
        }

        /// <summary>A drag of that item onto the drop zone, as the event system delivers it.</summary>
        static PointerEventData Drag(GameObject item)
        {
            return new PointerEventData(EventSystem.current) { pointerDrag = item };
        }

        [Fact]
        public void PartOfBuiltInExercisesPlaysToPartRating()
        {
            OpenPart(NewAccountDataFolder(), 1001, 10011);
            int profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);

            // 1: choose the picture; a wrong tap first, then the apple (3 choices, second tap: 100 / 2 = 50)
            Game_1_Demo.Game1Form form1 = WaitFor<Game_1_Demo.Game1Form>();
            WaitForTurn(form1.btn[0]);
            Game.Do("click Game_1_Demo.Game1Form.OnClickButton_1");
            Game.Do("wait 1");
            Game.Do("click Game_1_Demo.Game1Form.OnClickButton_0");

            // 2: listen and choose, right at once
            Game_2.Game2Form form2 = WaitFor<Game_2.Game2Form>(30);
            WaitForTurn(form2.btn[0]);
            Game.Do("click Game_2.Game2Form.OnClickButton_0");

            // 3: drag the cat onto the place
            GameKeoThaController drag = WaitFor<GameKeoThaController>(30);
            Assert.True(EngineHost.RunUntil(() => drag.transformAns.childCount > 0, 10));
            GameObject cat = drag.transformAns.GetComponentsInChildren<ItemDragDropGameKeoTha>().First(i => i.transform.GetChild(0).GetComponent<Text>().text.ToLower() == "true").gameObject;
            Game.Find<PlaceDropGameKeoTha>().OnDrop(Drag(cat));

            // 4: drag the red part onto its place
            Game_4.BindingDatasGame4 game4 = WaitFor<Game_4.BindingDatasGame4>(30);
            Assert.True(EngineHost.RunUntil(() => game4.form.rootPre.GetComponentInChildren<Game_4.Choice>() != null, 20));
            Game.Do("wait 0.5");
            Game_4.Choice piece = game4.form.rootPre.GetComponentInChildren<Game_4.Choice>();
            PointerEventData drag4 = Drag(piece.gameObject);
            piece.OnBeginDrag(drag4);
            Game.Do("wait 0.2");
            game4.form.rootRes.GetComponentInChildren<Game_4.AnswerPlace>().OnDrop(drag4);
            piece.OnEndDrag(drag4);

            Assert.True(Game.RunUntilScene("PartRating", 30));
            Assert.Equal(50, APIRequest.instance.upPoint.steps["5001"].point);
            Assert.Equal(100, APIRequest.instance.upPoint.steps["5002"].point);
            Assert.Equal(3, DataManager.Instance.jalnenixKeyInt.numberStar);
            Assert.True(EngineHost.RunUntil(() => Game.Server.PartPoint(profileId, 10011) != null, 10));
            Assert.Equal(87.5f, Game.Server.PartPoint(profileId, 10011));
            // the steps JSON that uppoint sends holds each step's point
            string upPoint = Game.Server.Log.Last(l => l.Contains("/api/uppoint"));
            foreach (string step in new[] { "\"5001\":{\"point\":50.0", "\"5002\":{\"point\":100.0", "\"5003\":{\"point\":100.0", "\"5004\":{\"point\":100.0" })
                Assert.Contains(step, upPoint);
            Assert.True(Game.RunUntilScene("Home", 15)); // DataManager.GoToHome after the stars
        }

        [Fact]
        public void PauseContinueRestartAndQuitThePart()
        {
            OpenPart(Game.SignedInDataFolder(), 1001, 10011);
            WaitFor<Game_1_Demo.Game1Form>();
            StatusManagerWhilePlayingGame manager = Game.Find<StatusManagerWhilePlayingGame>();
            Button pause = manager.buttonPause.GetComponent<Button>();

            pause.onClick.Invoke();
            PanelQuit panel = WaitFor<PanelQuit>(1);
            Assert.Equal(0f, Time.timeScale);
            manager.NextStep(5001); // a step that ends behind the panel does not go on
            Assert.True(Game.Find<Game_1_Demo.Game1Form>() != null);
            Game.Do("wait 0.1");
            panel.btnContinue.onClick.Invoke();
            Game.Do("wait 0.1");
            Assert.Null(Game.Find<PanelQuit>());
            Assert.Equal(1f, Time.timeScale);

            pause.onClick.Invoke();
            Game.Do("wait 0.1");
            Game.Find<PanelQuit>().btnRestart.onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => Game.Find<StatusManagerWhilePlayingGame>() != null && Game.Find<StatusManagerWhilePlayingGame>() != manager, 5));
            Assert.Equal(1f, Time.timeScale);
            WaitFor<Game_1_Demo.Game1Form>();

            Game.Find<StatusManagerWhilePlayingGame>().buttonPause.GetComponent<Button>().onClick.Invoke();
            Game.Do("wait 0.1");
            Game.Find<PanelQuit>().btnQuit.onClick.Invoke();
            Assert.Equal(STATE_GAME.QUIT, DataManager.Instance.jalnenixState.stateGame);
            Assert.True(Game.RunUntilScene("Home", 5));
        }

        /// <summary>CalPointExp: a word read aloud scores 100 when right (any case, punctuation of the word
        /// dropped), 70-99 with the right first sound, by shared letters otherwise, 0 with none; the best
        /// score so far is kept.</summary>
        [Fact]
        public void PronunciationScoreOfRightNearAndWrongAnswers()
        {
            Game.Start(Game.SignedInDataFolder());
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            typeof(CalPointExp).GetField("_diem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
            CalPointExp checker = new GameObject("Checker").AddComponent<CalPointExp>();
            checker.origin = "Apple!";
            checker.userInput = new GameObject("Answer").AddComponent<InputField>();
            Assert.True(EngineHost.RunUntil(() => APIRequest.instance.jsonTuDongAm?.tuDongAmIspeak?.ContainsKey("apple") == true, 5));
            Assert.Contains(Game.Server.Log, l => l.Contains("/api/wordsInfo"));

            int Score(string said)
            {
                Game.Do("type CalPointExp.userInput " + said);
                Game.Do("click CalPointExp.CalPoint");
                return int.Parse(Game.Log.Last(l => int.TryParse(l, out _)));
            }
            Assert.Equal(0, Score("dog"));     // no shared letter
            Assert.Equal(60, Score("lp"));     // other first sound: 100 * 3 / 5 (each p of apple counts)
            Assert.Equal(85, Score("ap"));     // right first sound: 70 + 30 * 2 / 4
            Assert.Equal(100, Score("APPLE"));
            Assert.Equal(100, Score("dog"));   // a worse try keeps the best
        }

        /// <summary>The part's stars from the average step point, as OnPartEnded hands it to DataManager.</summary>
        [Theory]
        [InlineData(new float[] { 30, 30 }, 1)]
        [InlineData(new float[] { 0, 61 }, 2)]
        [InlineData(new float[] { 79, 80 }, 2)]
        [InlineData(new float[] { 60, 100 }, 3)]
        public void StarsFromTheAveragePoint(float[] points, int stars)
        {
            Game.Start(Game.SignedInDataFolder());
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            APIRequest.instance.upPoint = new UpPoint { steps = new System.Collections.Generic.Dictionary<string, StepInfo>() };
            for (int i = 0; i < points.Length; i++)
                APIRequest.instance.upPoint.steps[(9000 + i).ToString()] = new StepInfo { point = points[i], result = new System.Collections.Generic.Dictionary<string, InfoPerRound>() };
            DataManager.Instance._StartUpPoint = true;
            Assert.True(Game.RunUntilScene("PartRating", 2));
            Assert.Equal(stars, DataManager.Instance.jalnenixKeyInt.numberStar);
            Assert.Equal(stars, Game.Find<AnimtionStarRatingPart>().NumberStar);
        }

        /// <summary>Home, with its units and profile loaded (what the video-call lesson reads).</summary>
        static void StartHome(string dataFolder)
        {
            Game.Start(dataFolder);
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            Assert.True(EngineHost.RunUntil(() => APIRequest.instance.dataUnit?.data != null && APIRequest.instance.profileUser?.data != null, 20));
        }

        [Fact]
        public void VideoCallLessonPlaysAndUploadsItsPoint()
        {
            StartHome(NewAccountDataFolder());
            int profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
            // as Home_Lesson.OpenLorrorixCall leaves it for the lesson of type 4
            VideoLorrorixCall.idLevel = 24;
            VideoLorrorixCall.idUnit = 101;
            VideoLorrorixCall.idLesson = 1003;
            ShowLoadingController.nextScene = "VideoCall";
            Define.loadScene(Define.SCENE_SHOW_LOADING_MAIN);
            Assert.True(Game.RunUntilScene("VideoCall", 20));
            VideoLorrorixCall call = WaitFor<VideoLorrorixCall>(1);
            Assert.True(EngineHost.RunUntil(() => call.vp.isPlaying, 20));
            Assert.True(call.groupBtnQuit.activeSelf);
            Game.Do("click VideoLorrorixCall.OnClickBtn2"); // leave? asks first
            Assert.True(call.popUpController.popupQuit.activeInHierarchy);
            Game.Do("click VideoLorrorixCall.OnClickContimue");
            Assert.False(call.popUpController.gameObject.activeSelf);
            Assert.True(Game.RunUntilScene("Home", 300)); // the video ends: point up, then Home
            Assert.Equal(100f, Game.Server.PartPoint(profileId, 10031));
            // a free user's first unit done: the trial is complete and two parts a day are open
            Assert.Equal(1, PlayerPrefs.GetInt("CompleteUnitTrial", 0));
            Assert.Equal(2, PlayerPrefs.GetInt("IndexPartMax24", 0));
            Assert.Equal(100f, APIRequest.instance.upPoint.steps["1"].point);
        }

        [Fact]
        public void ExerciseOpensByTypedId()
        {
            StartHome(Game.SignedInDataFolder());
            Game.Do("click HomeManager.OnclickButtonTestGame");
            Assert.True(Game.RunUntilScene("GamePlay", 5));
            GameManager screen = WaitFor<GameManager>(1);

            Game.Do("click GameManager.OpenGame"); // nothing typed
            Assert.Equal("Vui lòng nhập Id Game", screen.ErrorIdGame.text);

            APIRequest.instance.dicData.Remove("5013");
            Game.Do("type GameManager.inputIdGame 5013");
            Game.Do("click GameManager.OpenGame");
            Assert.True(EngineHost.RunUntil(() => APIRequest.instance.dicData.ContainsKey("5013"), 5));
            Assert.Equal("", screen.ErrorIdGame.text);
            Assert.Equal("13.1", APIRequest.instance.dicData["5013"].platform_code);
            Assert.Contains(Game.Server.Log, l => l.Contains("/api/exerciseinfo") && l.Contains("exerciseid=5013"));
        }
    }
}
