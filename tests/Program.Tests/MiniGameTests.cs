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
        static void OpenPart(int part, string partCode, int lesson = 1002)
        {
            Game.Start(Game.SignedInDataFolder());
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            LessonAndPartIdentity.partIdentity.Clear();
            DataManager data = DataManager.Instance;
            data.jalnenixKeyInt.idLevel = 24;
            data.jalnenixKeyInt.idUnit = 101;
            data.jalnenixKeyInt.idLesson = lesson;
            bool? parts = null, games = null;
            HomeManager.instance.CallApiListPart(lesson, ok => parts = ok);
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

        /// <summary>Waits for the part to load, then moves it past those steps (as the next button does).</summary>
        static void SkipTo(params int[] steps)
        {
            Assert.True(EngineHost.RunUntil(() => Game.Log.Any(l => l.StartsWith("Total times load a game part")), 60));
            foreach (int step in steps) Game.Do("click StatusManagerWhilePlayingGame.NextStep " + step);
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
            Assert.Equal(50, Step(5100).point);   // the average of both answers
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
            EngineHost.RunFor(1);
            Game.Do("touch Player \"End Intro\"");
            Game.Do("wait 6");
            Game.Do("mouse");   // the tap that ends the guide
            Assert.True(EngineHost.RunUntil(() => Step(5103).result.Count == 1, 40));   // turn 1 runs out of time
            Game.Do("wait 6");
            Game.Do("touch Player Sun");   // turn 2: the only word is collected
            Assert.True(EngineHost.RunUntil(() => Step(5103).result.Count == 2, 10));
            Assert.Equal(0, Step(5103).result["0"].point);
            Assert.Equal(100, Step(5103).result["1"].point);
            Assert.Equal(50, Step(5103).point);
            Assert.True(PartEnded());
        }

        /// <summary>The letters that take a stroke now: input on and not yet traced (a traced letter's painter is
        /// off).</summary>
        static string Traceable()
        {
            return string.Concat(Object.FindObjectsOfType<TraceCurve.TraceInput>().Where(t => t.isActiveAndEnabled && t.GetComponent<TraceCurve.TracePainter>().enabled).Select(t => t.gameObject.name.Substring(0, 1)));
        }

        [Fact]
        public void TracingTakesTheLettersAndWordsInTheirOrder()
        {
            OpenPart(10021, "L1U01B02P01");
            Assert.True(EngineHost.RunUntil(() => Game.Log.Any(l => l.StartsWith("Total times load a game part")), 60));
            Game.Do("click StatusManagerWhilePlayingGame.NextStep 5101");   // the story step, as the next button skips it
            Assert.True(EngineHost.RunUntil(() => Traceable() == "c", 30));
            // a stroke on the "t" before its turn: the letter takes no input, nothing is scored
            TraceCurve.TraceInput t = Object.FindObjectsOfType<TraceCurve.TraceInput>().First(i => i.gameObject.name.StartsWith("t"));
            t.BeginTrace(new Vector2(-50, 0));
            for (int x = -25; x <= 50; x += 25) t.TraceTo(new Vector2(x, 0));
            t.EndTrace();
            EngineHost.RunFor(2);
            Assert.Equal("c", Traceable());
            Assert.Empty(Step(5102).result);
            foreach (string letter in "catsun".Select(c => c.ToString()))
            {
                Assert.True(EngineHost.RunUntil(() => Traceable() == letter, 15), "due: " + letter + ", traceable: " + Traceable());
                if (letter == "a")
                {
                    EngineHost.RunFor(1);   // the traced "c" takes no more input
                    Assert.False(Object.FindObjectsOfType<TraceCurve.TraceInput>().First(i => i.gameObject.name.StartsWith("c")).enabled);
                }
                if (letter == "c")
                {
                    Game.Do("mouse c(Clone)/Start c(Clone)");   // a stroke that stops short, in the letter's middle
                    EngineHost.RunFor(0.5f);
                    Assert.Equal("c", Traceable());
                }
                Game.Do("mouse " + letter + "(Clone)/Start " + letter + "(Clone)/End 0.5");
                EngineHost.RunFor(0.7f);
            }
            Assert.True(EngineHost.RunUntil(() => Step(5102).result.Count == 2, 15));
            Assert.Equal(new[] { "cat", "sun" }, new[] { Step(5102).result["0"].content, Step(5102).result["1"].content });
            Assert.Equal(100, Step(5102).result["1"].point);
            Assert.True(EngineHost.RunUntil(() => Game.Find<RunnerGame.RunnerGameManager>() != null, 15));   // the part goes on
            Assert.Equal(100, Step(5102).point);
        }

        /// <summary>Basketball (inside an EduMiniGame): the player swipes from the hand up to a basket. A throw into the
        /// right one scores the turn (its turn mark sends the answer) and brings the next question; a throw into a wrong one
        /// bounces out, and with no right throw before LimitTimeout the turn times out, scored 0 by the mini-game. After the
        /// last turn the ending shows, with the time-out rate, and the part ends.</summary>
        [Fact]
        public void BasketballScoresTheRightBasketAndTimesOutAWrongThrow()
        {
            OpenPart(10042, "L1U02B01P01", 1004);
            Assert.True(EngineHost.RunUntil(() => Game.Find<Lv5_BongRo.Basketball_GameManager>() != null, 60));
            Lv5_BongRo.Basketball_GameManager game = Game.Find<Lv5_BongRo.Basketball_GameManager>();
            Lv5_BongRo.BallAction_Script ball = Game.Find<Lv5_BongRo.BallAction_Script>();
            Assert.True(EngineHost.RunUntil(() => ball.canPress, 10));
            Game.Do("mouse Hand Mid");   // "cat"
            Assert.True(EngineHost.RunUntil(() => Step(5105).result.ContainsKey("0"), 5));
            Assert.Equal(100, Step(5105).result["0"].point);

            Assert.True(EngineHost.RunUntil(() => game.isNexturn && ball.canPress, 15));   // the next question
            Assert.Equal("sun", game.getAnswerOfTurn());
            Game.Do("mouse Hand Left");   // "tree"
            Assert.True(EngineHost.RunUntil(() => ball.result == STATE_RESULT.WRONG, 5));
            Assert.True(EngineHost.RunUntil(() => game.slider.activeSelf, 10));   // the count-down shows at showTimeout
            Assert.True(EngineHost.RunUntil(() => game.transform.Find("Ending").gameObject.activeSelf, 15));   // LimitTimeout
            Assert.Equal(0, Step(5105).result["1"].point);
            Assert.Equal("50%", TrackingDataController.Instance.rateTimeOut);
            Assert.Equal(50, Step(5105).point);
            Assert.True(PartEnded());
        }

        /// <summary>The horse race: running into a turn's wrong answer scores it as wrong and brings obstacles, into the
        /// right one scores it and brings coins; the last turn's answer brings the finish line, and crossing it shows the
        /// leaderboard, whose ranks move before the part ends. (No physics engine here: the test makes the collisions the
        /// horse would have.)</summary>
        [Fact]
        public void HorseRaceScoresTheAnswerItRunsIntoAndFinishes()
        {
            OpenPart(10043, "L1U02B01P02", 1004);
            Assert.True(EngineHost.RunUntil(() => Game.Find<EduMiniGame>()?.GetGameState() == GameState.State_GamePlay, 60));
            EngineHost.RunFor(1);
            DuaNgua_Ver2.DuaNguaManager race = Game.Find<DuaNgua_Ver2.DuaNguaManager>();
            GameObject horse = Game.Find<DuaNgua_Ver2.DuaNguaPlayer>().gameObject;
            void RunInto(string path)
            {
                horse.SendMessage("OnTriggerEnter2D", race.transform.Find(path).GetComponent<Collider2D>());
                EngineHost.RunFor(0.5f);
            }
            Transform moving1 = race.transform.Find("Moving1"), moving2 = race.transform.Find("Moving2");
            RunInto("Turn0/Wrong");
            Assert.False(race.transform.Find("LaneUp").GetComponent<UnityEngine.UI.Button>().interactable);   // the horse is slowed
            Assert.True(EngineHost.RunUntil(() => moving1.childCount > 0, 5));
            Assert.All(moving1.Cast<Transform>(), t => Assert.Equal("Respawn", t.gameObject.tag));   // obstacles
            RunInto("Turn0/Right");   // the turn is over: its answers take no more hits
            RunInto("Turn1/Right");
            Assert.True(EngineHost.RunUntil(() => moving2.childCount > 0, 5));
            Assert.All(moving2.Cast<Transform>(), t => Assert.Equal("JalnenixCoin", t.gameObject.tag));   // coins
            RunInto("Turn2/Right");
            Assert.Equal(new[] { 0, 100, 100 }, new[] { "0", "1", "2" }.Select(t => (int)Step(5106).result[t].point));
            Assert.True(EngineHost.RunUntil(() => moving2.GetComponentInChildren<DuaNgua_Ver2.DuaNguaFinishObj>() != null, 5));
            horse.SendMessage("OnTriggerEnter2D", moving2.GetComponentInChildren<DuaNgua_Ver2.DuaNguaFinishObj>().GetComponent<Collider2D>());
            Assert.True(EngineHost.RunUntil(() => race.popupEnding.activeSelf, 10));
            EngineHost.RunFor(2);   // the leaderboard's ranks move
            Assert.False(PartEnded(0));
            Assert.Equal(66, Step(5106).point);
            Assert.True(PartEnded());
        }

        /// <summary>The maze (free order): the child picks a cell, the character walks there and takes the letter it
        /// runs into; a letter not in the word counts for nothing, the word's letters count in any order, and the last
        /// one opens the door and sends the right answer. (No physics engine: the test makes the touch.)</summary>
        [Fact]
        public void MazeTakesTheWordsLettersInAnyOrderAndOpensTheDoor()
        {
            OpenPart(10044, "L1U02B01P03", 1004);
            Assert.True(EngineHost.RunUntil(() => Game.Find<EduMiniGame>()?.GetGameState() == GameState.State_GamePlay, 60));
            EngineHost.RunFor(1);
            GameMecung.GameMeCungManager maze = Game.Find<GameMecung.GameMeCungManager>();
            GameObject character = Game.Find<GameMecung.PlayerControler>().gameObject;
            string Word() { return string.Concat(maze.listTextContents.Select(t => string.IsNullOrEmpty(t.text) ? "_" : t.text)); }
            void WalkInto(int cell, string letter)
            {
                maze.transform.Find("Grid/Cell" + cell).GetComponent<GameMecung.GridStat>().OnPlayerClick();
                character.SendMessage("OnTriggerEnter2D", maze.transform.Find("Letter" + letter).GetComponent<Collider2D>());
                EngineHost.RunFor(3);
            }
            WalkInto(1, "X");
            Assert.Equal("___", Word());
            WalkInto(2, "T");
            Assert.Equal("__t", Word());
            Assert.False(maze.DoorOpen.activeSelf);
            WalkInto(3, "C");
            WalkInto(4, "A");
            Assert.Equal("cat", Word());
            Assert.True(maze.DoorOpen.activeSelf);
            Assert.Equal(100, Step(5107).result["0"].point);
            Assert.Equal(100, Step(5107).point);
            Assert.True(PartEnded());
        }

        /// <summary>The sack race: each turn the child says the word; a good answer (3 stars) jumps three slots, a turn
        /// failed twice (one retry) falls one slot and counts as timed out; at the last slot each turn's best speaking
        /// score goes to the mini-game as that turn's score.</summary>
        [Fact]
        public void SackRaceJumpsBySpokenScoreAndReportsEachTurnsBest()
        {
            OpenPart(10045, "L1U02B01P04", 1004);
            Assert.True(EngineHost.RunUntil(() => Game.Find<Lv5_NhayBaoBo.GameController>() != null, 60));
            Lv5_NhayBaoBo.GameController race = Game.Find<Lv5_NhayBaoBo.GameController>();
            int Listening() { return Game.Log.Count(l => l.StartsWith("START RECORD")); }
            Assert.True(EngineHost.RunUntil(() => Listening() == 1, 30));
            Game.Do("say cat");
            Assert.True(EngineHost.RunUntil(() => race.curSlot == 3, 20));   // three stars: three slots
            Assert.Equal(100, race.listScoreTurn[0]);
            Assert.True(EngineHost.RunUntil(() => Listening() == 2, 30));
            Game.Do("say moon");   // "sun" said badly (25, under 30): one more try
            Assert.True(EngineHost.RunUntil(() => Listening() == 3, 30));
            EngineHost.RunFor(8);   // nothing said: the turn is failed
            Assert.True(EngineHost.RunUntil(() => race.isEndGame(), 20));   // a fall: one slot
            Assert.Equal(4, race.curSlot);
            Assert.True(EngineHost.RunUntil(() => Step(5108).result.Count == 2, 20));
            Assert.Equal("50%", TrackingDataController.Instance.rateTimeOut);
            Assert.Equal(100, Step(5108).result["0"].point);
            Assert.Equal(25, Step(5108).result["1"].point);   // the turn's best try
            Assert.Equal(62, Step(5108).point);
            Assert.True(PartEnded());
        }

        /// <summary>The sack race's turns run out before the player reaches the last slot: the game ends there.</summary>
        [Fact]
        public void SackRaceEndsWhenTheTurnsRunOutBeforeTheLastSlot()
        {
            OpenPart(10045, "L1U02B01P04", 1004);
            Assert.True(EngineHost.RunUntil(() => Game.Find<Lv5_NhayBaoBo.GameController>() != null, 60));
            Lv5_NhayBaoBo.GameController race = Game.Find<Lv5_NhayBaoBo.GameController>();
            int Listening() { return Game.Log.Count(l => l.StartsWith("START RECORD")); }
            Assert.True(EngineHost.RunUntil(() => Listening() == 1, 30));
            Game.Do("say dog");
            Assert.True(EngineHost.RunUntil(() => Listening() == 2, 30));
            EngineHost.RunFor(8);   // the first turn is failed: one slot
            Assert.True(EngineHost.RunUntil(() => Listening() == 3, 30));
            Game.Do("say moon");
            Assert.True(EngineHost.RunUntil(() => Listening() == 4, 30));
            EngineHost.RunFor(8);   // the last turn is failed: one slot more
            Assert.True(EngineHost.RunUntil(() => Step(5108).result.Count == 2, 30));
            Assert.Equal(2, race.curSlot);
            Assert.True(PartEnded());
        }

        /// <summary>The claw machine: the claw goes down on the button and brings up the ball it touches; a letter not
        /// in the word goes back among the balls, a word's letter fills its slot, and when every slot is filled the
        /// round ends with the right answer; the part goes on to the space ship. (No physics engine: the test makes the
        /// touch.)</summary>
        [Fact]
        public void ClawMachineFillsTheWordWithTheLettersItCatches()
        {
            OpenPart(10025, "L1U01B02P05");
            Assert.True(EngineHost.RunUntil(() => Game.Find<EduMiniGame>()?.GetGameState() == GameState.State_GamePlay, 60));
            EngineHost.RunFor(1);
            Transform claw = Game.Find<Lvl5_MayGapThu.Maygapthu_GameManager>().transform;
            GameObject robot = claw.Find("Robot").gameObject;
            string Word() { return string.Concat(claw.Find("Result").Cast<Transform>().Select(t => t.name)); }
            void Catch(string ball)
            {
                claw.Find("Button").gameObject.SendMessage("OnMouseDown");
                EngineHost.RunFor(0.3f);
                robot.SendMessage("OnTriggerEnter2D", claw.GetComponentsInChildren<Collider2D>().First(c => c.name == "Ball" + ball));
                EngineHost.RunFor(7);
            }
            Catch("X");
            Assert.Equal("cat", Word());   // no slot filled (a filled slot is renamed ".")
            Assert.Equal(claw.Find("Balls"), claw.GetComponentsInChildren<Collider2D>(true).First(c => c.name == "BallX").transform.parent);
            Catch("A");
            Assert.Equal("c.t", Word());
            Catch("T");
            Assert.Empty(Step(5109).result);
            Catch("C");
            Assert.Equal("...", Word());
            Assert.True(EngineHost.RunUntil(() => Step(5109).result.Count == 1, 10));
            Assert.Equal(100, Step(5109).point);
            Assert.True(EngineHost.RunUntil(() => Game.Find<Lv5_LaiVutru.ManaSpace>() != null, 15));
        }

        /// <summary>The space ship: a coin caught scores 2 points, and when the time runs out before the three fruits
        /// were caught the game sends the wrong answer and shows its ending; the part goes on to the car.</summary>
        [Fact]
        public void SpaceShipSendsAWrongAnswerWhenTheTimeRunsOut()
        {
            OpenPart(10025, "L1U01B02P05");
            SkipTo(5109);
            Assert.True(EngineHost.RunUntil(() => Game.Find<EduMiniGame>()?.GetGameState() == GameState.State_GamePlay, 60));
            EngineHost.RunFor(1);
            Lv5_LaiVutru.ManaSpace space = Game.Find<Lv5_LaiVutru.ManaSpace>();
            Game.Do("touch Ship Coin");
            Game.Do("wait 0.1");
            Assert.Equal("2", space.textScore.text);
            Assert.Empty(Step(5110).result);
            Assert.False(space.onEnding.activeSelf);
            Assert.True(EngineHost.RunUntil(() => space.onEnding.activeSelf, 25));   // timeOut (20 s from the start)
            Assert.True(EngineHost.RunUntil(() => Step(5110).result.Count == 1, 5));
            Assert.Equal(0, Step(5110).result["0"].point);
            Assert.Equal(0, Step(5110).point);
            Assert.True(EngineHost.RunUntil(() => Game.Find<CarHitLetter.CarHitLetterMaster>() != null, 15));
        }

        /// <summary>The space ship's win: a tap right of the screen's middle starts the flight, and the fruit each row
        /// shows is the one asked for then; the ship catching the three sends the right answer.</summary>
        [Fact]
        public void SpaceShipCatchesTheThreeFruitsAndSendsTheRightAnswer()
        {
            OpenPart(10025, "L1U01B02P05");
            SkipTo(5109);
            Assert.True(EngineHost.RunUntil(() => Game.Find<EduMiniGame>()?.GetGameState() == GameState.State_GamePlay, 60));
            EngineHost.RunFor(2);
            Transform track = Game.Find<Lv5_LaiVutru.ManaSpace>().transform.Find("Track");
            Game.Do("mouse Ship");
            foreach (string fruit in new[] { "Item0", "Item2", "Item1" })
            {
                Assert.True(EngineHost.RunUntil(() => track.Find(fruit).gameObject.activeSelf, 10));
                Game.Do("touch Ship " + fruit);
            }
            Assert.True(EngineHost.RunUntil(() => Step(5110).result.Count == 1, 10));
            Assert.Equal(100, Step(5110).point);
        }

        /// <summary>The car hits the letters (its master reports through the mini-game's send-answer object): a letter
        /// out of the word's order counts for nothing, the word's letters in order fill the box, and the last one sends
        /// the right answer and ends the part.</summary>
        [Fact]
        public void CarHitsTheWordsLettersInOrderAndEndsThePart()
        {
            OpenPart(10025, "L1U01B02P05");
            SkipTo(5109, 5110);
            Assert.True(EngineHost.RunUntil(() => Game.Find<EduMiniGame>()?.GetGameState() == GameState.State_GamePlay, 30));
            Transform car = Game.Find<CarHitLetter.CarHitLetterMaster>().transform;
            CarHitLetter.CarHitLetterPlayer player = car.GetComponentInChildren<CarHitLetter.CarHitLetterPlayer>();
            Assert.True(EngineHost.RunUntil(() => player.canMove, 10));
            void Hit(string letter)
            {
                Game.Do("touch Player Letter" + letter);
                EngineHost.RunFor(1.5f);
            }
            Hit("A");
            Assert.Equal(0, player.nowIdCorrect());
            Hit("C"); Hit("A");
            Assert.Empty(Step(5111).result);
            Hit("T");
            Assert.True(EngineHost.RunUntil(() => Step(5111).result.Count == 1, 5));
            Assert.Equal(100, Step(5111).point);
            Assert.True(PartEnded());
        }
    }
}
