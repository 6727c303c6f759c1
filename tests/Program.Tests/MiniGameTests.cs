using System.Linq;
using MiniGameFrameWork;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The lesson mini-games that the part player (scene Game) loads from their bundles: EduMiniGame and the
    /// games built on it, racing, tracing and the big games.</summary>
    public class MiniGameTests
    {
        /// <summary>Home, then the part as Home_Part.OnclickPart leaves it (lesson parts, the part's exercises, the ids
        /// in DataManager), then scene Game.</summary>
        static void OpenPart(int part, string partCode)
        {
            Game.Start(Game.SignedInDataFolder());
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            LessonAndPartIdentity.partIdentity.Clear();
            DataManager data = DataManager.Instance;
            data.jalnenixKeyInt.idLevel = 24;
            data.jalnenixKeyInt.idUnit = 101;
            data.jalnenixKeyInt.idLesson = 1002;
            bool? parts = null, games = null;
            HomeManager.instance.CallApiListPart(1002, ok => parts = ok);
            Assert.True(EngineHost.RunUntil(() => parts != null, 10));
            data.jalnenixKeyInt.idPart = part;
            data.jalnenixKeyString.part_Code = partCode;
            HomeManager.instance.CallApiListGame(part, ok => games = ok).Forget();
            Assert.True(EngineHost.RunUntil(() => games != null, 10));
            Assert.True(games);
            Define.loadScene(Define.SCENE_GAME);
            Assert.True(Game.RunUntilScene("Game"));
        }

        /// <summary>A tap on the mini-game's object of that name (what its button does).</summary>
        static void Tap(string name)
        {
            ActionSequence seq = Object.FindObjectsOfType<ActionSequence>().First(s => s.gameObject.name == name);
            seq.OnUserClick();
            EngineHost.RunFor(0.5f);
        }

        /// <summary>Runs until the part player ends the part and asks for PartRating.</summary>
        static bool PartEnded(float seconds = 30)
        {
            return EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "PartRating"
                || Game.Log.Any(l => l.Contains("'PartRating'")), seconds);
        }

        static StepInfo Step(int exercise) { return APIRequest.instance.upPoint.steps[exercise.ToString()]; }

        [Fact]
        public void ChooseThePictureScoresEachTurnAndEndsThePart()
        {
            OpenPart(10024, "L1U01B02P04");
            Assert.True(EngineHost.RunUntil(() => Game.Find<EduMiniGame>()?.GetGameState() == GameState.State_GamePlay, 60));
            EngineHost.RunFor(1);   // a tap in a turn's first 0.35 s is not counted
            Tap("Dog");   // wrong: the turn stays, its score drops to 80
            Tap("Cat");
            Tap("Sun");
            Assert.Equal(GameState.State_Result, Game.Find<EduMiniGame>().GetGameState());
            Assert.Equal(80, Step(5104).result["0"].point);
            Assert.Equal(100, Step(5104).result["1"].point);
            Assert.Equal(90, Step(5104).point);
            Assert.True(PartEnded());
        }
    
        [Fact]
        public void BigGameReportsThroughIBigGameAndEndsThePart()
        {
            OpenPart(10022, "L1U01B02P02");
            Assert.True(EngineHost.RunUntil(() => Game.Find<DemoGameLvl4>() != null, 60));
            DemoGameLvl4 game = Game.Find<DemoGameLvl4>();
            game.DeliverPoint(1, "cat", 100, 4, "BigGame", "0%");
            game.DeliverFinalPoint(100, 9, "BigGame", "0%");
            game.NofityCompleteGame();
            Assert.Equal(100, Step(5200).result["1"].point);
            Assert.Equal(100, Step(5200).point);
            Assert.Equal(9, Step(5200).time);
            Assert.True(PartEnded());
        }

        [Fact]
        public void RacingAsksTheBundleQuestionsAndEndsTheWholePart()
        {
            OpenPart(10023, "L1U01B02P03");
            Assert.True(EngineHost.RunUntil(() => Game.Find<RacingGame.GameManager>() != null, 60));
            RacingGame.QuestionController questions = Game.Find<RacingGame.QuestionController>();
            EngineHost.RunFor(0.5f);
            Assert.Equal(new[] { "Which one is the cat?", "Which one is the sun?" }, questions.QuestionList.Select(q => q.Question));
            EngineHost.PressMouse();   // starts the race
            EngineHost.RunFor(0.5f);
            EngineHost.PressMouse();   // closes the tutorial
            Assert.True(EngineHost.RunUntil(() => questions.btnLeft.gameObject.GetComponent<UnityEngine.UI.Image>().color == Color.white, 30));
            questions.btnRight.onClick.Invoke();   // the cat is on the left: wrong
            Assert.True(EngineHost.RunUntil(() => Step(5100).result.Count == 1 && questions.btnLeft.interactable
                && questions.btnLeft.gameObject.GetComponent<UnityEngine.UI.Image>().color == Color.white, 40));
            questions.btnRight.onClick.Invoke();   // the sun is on the right: right
            Assert.Equal(0, Step(5100).result["1"].point);
            Assert.Equal(100, Step(5100).result["2"].point);
            Assert.Equal(0, Step(5100).point);   // the final point is taken after the second-to-last answer
            Assert.True(PartEnded(60));
        }
    
        /// <summary>EduMiniGame's score rules, with the Inspector values of the bundle's game changed before play: a
        /// drag game halves the turn on its first wrong answer, a find-object game scores the share found, a turn that
        /// runs out of time scores 0.</summary>
        [Theory]
        [InlineData(eGameScoreType.GAME_SCORE_DRAG, false, 20f, "Dog Dog Cat Sun", 50, 75)]      // halved once, not twice
        [InlineData(eGameScoreType.GAME_SCORE_FIND_OBJECT, true, 20f, "Dog Sun", -1, 50)]         // 1 of 2 found
        [InlineData(eGameScoreType.GAME_SCORE_DRAG, false, 2f, "wait Sun", 0, 50)]                // turn 1 timed out
        public void MiniGameScoreRules(eGameScoreType scoreType, bool incorrectAllowed, float limit, string taps, int firstTurn, int final)
        {
            OpenPart(10024, "L1U01B02P04");
            Assert.True(EngineHost.RunUntil(() => Game.Find<EduMiniGame>() != null, 60));
            EduMiniGame game = Game.Find<EduMiniGame>();
            game.mScoreType = scoreType;
            game.IncorrectAnswersAllowed = incorrectAllowed;
            game.mLimitTime = limit;
            game.mStartShowCountdownTime = limit / 2;
            Assert.True(EngineHost.RunUntil(() => game.GetGameState() == GameState.State_GamePlay, 30));
            EngineHost.RunFor(0.5f);
            foreach (string tap in taps.Split(' '))
            {
                if (tap == "wait") EngineHost.RunFor(limit + 0.5f);
                else Tap(tap);
            }
            Assert.Equal(GameState.State_Result, game.GetGameState());
            if (firstTurn < 0) Assert.Empty(Step(5104).result);
            else Assert.Equal(firstTurn, Step(5104).result["0"].point);
            Assert.Equal(final, Step(5104).point);
        }
    
        [Fact]
        public void RunnerQuizInPartOneReportsCollectedAndTimedOutTurns()
        {
            OpenPart(10021, "L1U01B02P01");
            Assert.True(EngineHost.RunUntil(() => Game.Log.Any(l => l.StartsWith("Total times load a game part")), 60));
            Game.Do("click StatusManagerWhilePlayingGame.NextStep 5101");   // the story step, as the next button skips it
            Game.Do("click StatusManagerWhilePlayingGame.NextStep 5102");   // the tracing step
            Assert.True(EngineHost.RunUntil(() => Game.Find<EduMiniGame>()?.GetGameState() == GameState.State_GamePlay, 30));
            RunnerGame.RunnerGameManager runner = Game.Find<RunnerGame.RunnerGameManager>();
            EngineHost.RunFor(1);
            runner.GameTimeOut();   // turn 1 runs out of time
            EngineHost.RunFor(1);
            RunnerGame.AnswearInfo sun = new GameObject("sun").AddComponent<RunnerGame.AnswearInfo>();
            sun.content = "sun";
            runner.GetAnswear(sun);   // turn 2: the only word is collected
            Assert.True(EngineHost.RunUntil(() => Step(5103).result.Count == 2, 10));
            Assert.Equal(0, Step(5103).result["0"].point);
            Assert.Equal(100, Step(5103).result["1"].point);
            Assert.Equal(50, Step(5103).point);
            Assert.True(PartEnded());
        }
    }
}
