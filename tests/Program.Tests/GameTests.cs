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
            Game.Do("wait 0.1");   // the cards have started: a hidden one can't be tapped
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

            // 3: drag the cat onto the place once the question audio has finished (the owl plays "true", then the step ends)
            GameKeoThaController drag = WaitFor<GameKeoThaController>(30);
            Assert.True(EngineHost.RunUntil(() => drag.transformAns.childCount > 0 && drag.CheckKeoItem, 20));
            GameObject cat = drag.transformAns.GetComponentsInChildren<ItemDragDropGameKeoTha>().First(i => i.transform.GetChild(0).GetComponent<Text>().text.ToLower() == "true").gameObject;
            Game.Find<PlaceDropGameKeoTha>().OnDrop(Drag(cat));

            // 4: drag the red part onto its place
            Game_4.BindingDatasGame4 game4 = WaitFor<Game_4.BindingDatasGame4>(30);
            Assert.True(EngineHost.RunUntil(() => game4.form.rootPre.GetComponentInChildren<Game_4.Choice>() != null, 20));
            Game.Do("wait 0.5");
            Game.Do("drag Game_4.Choice Game_4.AnswerPlace");   // the slot shows once the drag has begun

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

        /// <summary>Part 10012, type 6 (letter writing, from Resources): a letter not written within its two
        /// 15-second bars scores 0 and the part goes on.</summary>
        [Fact]
        public void LetterNotWrittenInTimeScoresZero()
        {
            OpenPart(Game.SignedInDataFolder(), 1001, 10012);
            NumberController letter = WaitFor<NumberController>();
            Assert.True(EngineHost.RunUntil(() => letter.Round.text == "1/1", 5)); // round 1 of 1 is on
            Game.Do("wait 20");
            Assert.True(letter.Progress.activeSelf); // the bar shows again for the second 15 seconds
            Assert.NotNull(Game.Find<NumberController>());
            WaitFor<VideoGame>(15);
            Assert.Equal(0, APIRequest.instance.upPoint.steps["5006"].point);
            Assert.Equal(0, APIRequest.instance.upPoint.steps["5006"].result["1"].point);
        }

        /// <summary>Part 10012, type 6: a tap on the pen lets go before its dots (-3), then the pen is held while the
        /// pointer goes down on the first dot and over the second: the stroke writes the letter, scored 97.</summary>
        [Fact]
        public void LetterTracedInAStrokeScoresLessItsFailedTry()
        {
            OpenPart(Game.SignedInDataFolder(), 1001, 10012);
            NumberController letter = WaitFor<NumberController>();
            Assert.True(EngineHost.RunUntil(() => letter.Round.text == "1/1", 5));
            Game.Do("mouse Pen");
            Game.Do("wait 0.5");
            Game.Do("mouse Pen Point1 0.5");
            Game.Do("drag Point0 Point1");
            WaitFor<VideoGame>(5);
            Assert.Equal(97, APIRequest.instance.upPoint.steps["5006"].point);
        }

        /// <summary>Part 10012: a video step (type 7) plays to its end and counts 100 points, with the pause button
        /// hidden while it plays; the back key pauses it (the pause dialog) and the dialog's continue plays it on.</summary>
        [Fact]
        public void VideoStepPlaysToItsEndForFullPoints()
        {
            OpenPart(Game.SignedInDataFolder(), 1001, 10012);
            StatusManagerWhilePlayingGame manager = WaitFor<StatusManagerWhilePlayingGame>();
            VideoGame video = WaitFor<VideoGame>(60); // after the letter step's time-out
            Assert.False(manager.buttonPause.activeSelf);
            Assert.True(EngineHost.RunUntil(() => video.IsPlaying, 20));
            Game.Do("key Escape");
            Assert.NotNull(Game.Find<PanelQuit>());
            Assert.False(video.IsPlaying);
            Game.Do("press btnContinue");
            Assert.True(video.IsPlaying);
            Assert.True(EngineHost.RunUntil(() => Game.Find<VideoGame>() == null, 300));
            Assert.Equal(100, APIRequest.instance.upPoint.steps["5007"].point);
            Assert.NotNull(Game.Find<GameSpeechController>());
        }

        /// <summary>Part 10012, type 8 (pronunciation) on the player's `say`: a wrong word (no shared letter) is
        /// asked again, a near word (right first sound) scores 51-80, the right word scores 100 at once; the step's
        /// point is the average of its words.</summary>
        [Fact]
        public void PronunciationStepScoresWhatThePlayerSays()
        {
            OpenPart(NewAccountDataFolder(), 1001, 10012);
            StatusManagerWhilePlayingGame manager = WaitFor<StatusManagerWhilePlayingGame>();
            GameSpeechController speech = WaitFor<GameSpeechController>(300); // after the letter and video steps
            GameISpeakManager ispeak = Game.Find<GameISpeakManager>();
            if (ispeak.isShowGuide) ispeak.StartFirstStep();
            bool Listening() => speech.btnVoice.gameObject.activeInHierarchy && speech.btnVoice.interactable;
            void NextTurn()
            {
                Assert.True(EngineHost.RunUntil(() => !Listening(), 30));
                Assert.True(EngineHost.RunUntil(Listening, 30));
            }
            Assert.True(EngineHost.RunUntil(Listening, 30));
            Game.Do("say cat");
            Assert.True(EngineHost.RunUntil(() => Game.Log.Any(l => l.Contains("Doc lan nua")), 30)); // read it again
            NextTurn();
            Game.Do("say hx");
            System.Collections.Generic.Dictionary<string, InfoPerRound> result = APIRequest.instance.upPoint.steps["5008"].result;
            Assert.True(EngineHost.RunUntil(() => result.ContainsKey("1"), 30));
            float near = result["1"].point;
            Assert.InRange(near, 51, 80);
            NextTurn();
            Game.Do("say Apple");
            Assert.True(EngineHost.RunUntil(() => result.ContainsKey("2"), 5)); // scored at once
            Assert.Equal(100f, result["2"].point);
            Assert.True(EngineHost.RunUntil(() => Game.Find<GameSpeechController>() == null, 30));
            Assert.Equal((int)(near + 100) / 2, APIRequest.instance.upPoint.steps["5008"].point);
        }

        /// <summary>Part 10012, type 12 (reading, after the other steps pass unplayed): with two pictures, a wrong
        /// tap then the right one scores 0 (the last possible tap counts nothing); the part then ends.</summary>
        [Fact]
        public void ReadingStepScoresNothingForTheLastPossibleTap()
        {
            OpenPart(NewAccountDataFolder(), 1001, 10012);
            GameISpeakManager ispeak = WaitFor<GameISpeakManager>(300);
            if (ispeak.isShowGuide) ispeak.StartFirstStep();
           
            Game12Form form = WaitFor<Game12Form>(600);
            WaitForTurn(form.btn[0]);
            Game.Do("click Game12Form.OnClickButton_1");   // "ann"
            Game.Do("wait 1");
            Game.Do("click Game12Form.OnClickButton_0");   // "tom"
            Assert.True(Game.RunUntilScene("PartRating", 30));
            Assert.Equal(0, APIRequest.instance.upPoint.steps["5012"].point);
            Assert.Equal(0, APIRequest.instance.upPoint.steps["5008"].point); // nothing said: no points
            Assert.Equal(100, APIRequest.instance.upPoint.steps["5007"].point);
        }

        /// <summary>Taps a picture of the type-13 step (its listener is added when the round is built).</summary>
        static void TapPicture(Game2NewController game, string content)
        {
            Assert.True(EngineHost.RunUntil(() => game.ItemTranform.childCount > 0, 10));
            game.ItemTranform.GetComponentsInChildren<ItemGame2New>().First(i => i.content == content).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>Part 10013, type 13 (tap the right picture): a wrong tap costs nothing, the right one gives the
        /// round 100; the step then goes on to the flash cards.</summary>
        [Fact]
        public void TapStepScoresTheRightPicture()
        {
            OpenPart(NewAccountDataFolder(), 1001, 10013);
            Game2NewController game = WaitFor<Game2NewController>();
            Assert.True(EngineHost.RunUntil(() => game.Round.text == "1/1", 5));
            TapPicture(game, "cat");
            Game.Do("wait 2");
            Assert.NotNull(Game.Find<Game2NewController>());
            TapPicture(game, "dog");
            WaitFor<GameFlashCardManager>(10);
            Assert.Equal(100, APIRequest.instance.upPoint.steps["5013"].point);
            Assert.Equal(100, APIRequest.instance.upPoint.steps["5013"].result["0"].point);   // the last round's own result
        }

        /// <summary>Part 10013, type 14 (flash cards): each card's word plays; the cards turn by themselves every
        /// 5 seconds up to the last; "next" on the last goes back to the first, with "back" off there.</summary>
        [Fact]
        public void FlashCardsTurnByThemselvesAndWrapAround()
        {
            OpenPart(Game.SignedInDataFolder(), 1001, 10013);
            TapPicture(WaitFor<Game2NewController>(), "dog");
            GameFlashCardManager cards = WaitFor<GameFlashCardManager>(10);
            Assert.True(EngineHost.RunUntil(() => cards.ParentImagesContent.transform.childCount == 2, 2));
            AudioSource Word(int card) => cards.ParentImagesContent.transform.GetChild(card).GetChild(0).GetComponent<AudioSource>();
            Button back = cards.btnPrev.GetComponent<Button>();
            StatusManagerWhilePlayingGame manager = Game.Find<StatusManagerWhilePlayingGame>();
            Assert.False(manager.buttonPause.activeSelf);   // found by its tag: the back icon instead of pause
            Assert.True(manager.btnBack.transform.GetChild(0).gameObject.activeSelf);
            Assert.NotNull(Word(1).clip);
            Assert.False(back.interactable);
            Assert.True(EngineHost.RunUntil(() => Word(1).isPlaying, 7)); // turned by itself
            Assert.True(back.interactable);
            cards.OnClickNext();                                          // past the last: the first again
            Assert.False(back.interactable);
            Assert.True(EngineHost.RunUntil(() => Word(0).isPlaying, 2));
        }

        /// <summary>Part 10013, type 15 (flash cards and the presentation have no end of their own: the test moves the
        /// part on, as the step's skip would): the presentation shows and reads its question, and the part ends at
        /// PartRating; with parts 1 and 2 done before, lesson 1001 is finished by playing and Home opens lesson 2.</summary>
        [Fact]
        public void PresentationEndsTheLastPartAndLesson1001IsFinished()
        {
            var account = Game.NewAccount();
            foreach (int part in new[] { 10011, 10012 })
                Game.Post("uppoint", ("profileid", account.profileId.ToString()), ("token", account.token), ("partid", part.ToString()), ("point", "90"));
            OpenPart(account.folder, 1001, 10013);
            TapPicture(WaitFor<Game2NewController>(), "dog");
            WaitFor<GameFlashCardManager>(10);
            StatusManagerWhilePlayingGame manager = Game.Find<StatusManagerWhilePlayingGame>();
            manager.NextStep(5014);
            GameThuyetTrinhManager talk = WaitFor<GameThuyetTrinhManager>(2);
            Assert.True(EngineHost.RunUntil(() => talk.textQuestion.text == "This is my family.", 2));
            Assert.True(talk.GetComponent<AudioSource>().isPlaying);
            manager.NextStep(5015);
            Assert.True(Game.RunUntilScene("PartRating", 10));
            Assert.True(EngineHost.RunUntil(() => Game.Server.PartPoint(account.profileId, 10013) != null, 10));
            Assert.True(Game.RunUntilScene("Home", 30));
            Home_Lesson Lesson(int id) => HomeManager.instance.listLesson.Select(l => l.GetComponent<Home_Lesson>()).FirstOrDefault(l => l.idLesson == id);
            Assert.True(EngineHost.RunUntil(() => Lesson(1001)?.isLessonCompleted == true, 10));
            Assert.False(Lesson(1002).LockAndStar.activeSelf);   // the next lesson is open
        }

        /// <summary>The song activity (type 3, a video part of its own): the karaoke video (type 16) shows the back icon
        /// instead of pause and, at its end, leaves the part for Home unscored.</summary>
        [Fact]
        public void KaraokeActivityEndsAtHome()
        {
            OpenPart(Game.SignedInDataFolder(), 1006, 10061);
            VideoGame karaoke = WaitFor<VideoGame>(30);
            StatusManagerWhilePlayingGame manager = Game.Find<StatusManagerWhilePlayingGame>();
            Assert.Equal(2, karaoke.typeVideo);
            Assert.True(EngineHost.RunUntil(() => karaoke.IsPlaying, 20));
            Assert.True(manager.btnBack.transform.GetChild(0).gameObject.activeSelf);
            Assert.False(manager.buttonPause.activeSelf);
            Assert.True(Game.RunUntilScene("Home", 300));
            Assert.False(DataManager.Instance._StartUpPoint);
        }

        /// <summary>Part 10021, the story book (bundle platform 101, reading asked): the cover is only read to the
        /// child; each other page is read aloud after its narration: read right it scores 100, with nothing said it
        /// is asked once more, then scores 0; the story's point is the average of its pages' scores.</summary>
        [Fact]
        public void StoryBookScoresEachPageReadAloud()
        {
            var account = Game.NewAccount();
            Game.Server.GrantVipDays(account.userId, 30);   // a free user's day allows no second lesson
            OpenPart(account.folder, 1002, 10021);
            WaitFor<StoryGame.StoryCtrl>(60);
            int Listens() => Game.Log.Count(l => l.Contains("Ispeak_Tracking_start"));
            Assert.True(EngineHost.RunUntil(() => Listens() == 1, 120)); // the cover is read to the child
            Game.Do("say The cat likes milk");
            Assert.True(EngineHost.RunUntil(() => Listens() == 3, 120)); // the last page: nothing said, asked again
            Assert.True(EngineHost.RunUntil(() => Game.Find<StoryGame.StoryCtrl>() == null, 120));
            Assert.DoesNotContain(Game.Log, l => l.Contains("NullReferenceException"));   // the end page shown
            var result = APIRequest.instance.upPoint.steps["5101"].result;
            Assert.Equal(100f, result["2"].point);
            Assert.Equal(0f, result["3"].point);
            Assert.Equal(50f, APIRequest.instance.upPoint.steps["5101"].point);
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

            Game.Do("click GameManager.OpenGame 999999"); // no such exercise: the request fails, the loading cover goes
            Assert.True(screen.Loadding.activeSelf);
            Assert.True(EngineHost.RunUntil(() => screen.ErrorIdGame.text == "Loi~ API", 5));
            Assert.False(screen.Loadding.activeSelf);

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
