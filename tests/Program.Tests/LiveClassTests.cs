using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    /// <summary>Live class: the list (liveClass/list), a class's detail and the VIP gate, joining (liveClass/detail,
    /// then the Game scene additively with LiveClassControler), reactions, points and the ranking.</summary>
    public class LiveClassTests
    {
        /// <summary>A new account of its own (so VIP days and reactions don't leak between tests), signed in.</summary>
        internal static (string folder, int userId, int profileId) NewAccount(bool vip)
        {
            string email = "live" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
            var created = Game.Post("loginByEmailPassword", ("email", email), ("password", "pw123456"));
            int userId = (int)created["info"]["id"];
            if (vip) Game.Server.GrantVipDays(userId, 30);
            string folder = Game.SignedInDataFolder(email, "pw123456");
            return (folder, userId, Game.Server.ProfileOf(userId));
        }

        /// <summary>From the start to Home, then the live-class button (HomeManager.OnClickListInfoLiveClass).</summary>
        internal static void OpenLiveClassList(string folder, int type = 0)
        {
            Game.Start(folder);
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            Game.Do("click HomeManager.OnClickListInfoLiveClass " + type);
            Assert.True(Game.RunUntilScene("HomeLiveClass"));
            Game.Do("wait 1");
        }

        static GameLiveClass.ItemTopicLiveClassUser Card(int liveId)
        {
            return UnityEngine.Object.FindObjectsOfType<GameLiveClass.ItemTopicLiveClassUser>()
                .First(c => (string)typeof(GameLiveClass.ItemTopicLiveClassUser).GetField("idTopicLiveClass",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(c) == liveId.ToString());
        }

        static bool[] Stars(Component card)
        {
            var stars = (GameObject[])card.GetType().GetField("listStar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(card);
            return stars.Select(s => s.transform.GetChild(0).gameObject.activeSelf).ToArray();
        }

        static void Press(Component c)
        {
            c.GetComponent<Button>().onClick.Invoke();
            EngineHost.Step();
        }

        [Fact]
        public void ListShowsEveryClass()
        {
            var (folder, _, _) = NewAccount(false);
            OpenLiveClassList(folder);
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/liveClass/list"));
            Assert.Equal(new[] { 7001, 7002, 7003 }, APIRequest.instance.dataListInfoLiveClass.data.Select(d => d.id).Take(3));
            Assert.NotNull(Card(7001));
            Assert.NotNull(Card(7002));
            Assert.NotNull(Card(7003));
            Assert.DoesNotContain(Stars(Card(7004)), on => on);   // never played: no star lit
        }

        /// <summary>Eleven classes: ten on the first page, then "next" shows the eleventh, "previous" the first ten again.</summary>
        [Fact]
        public void ListTurnsToItsSecondPageAndBack()
        {
            var (folder, _, _) = NewAccount(false);
            OpenLiveClassList(folder);
            Assert.Throws<InvalidOperationException>(() => Card(7011));
            Game.Do("click NextAndPreviousLiveClassItem[btnNextPage].OnBtnClicked");
            Game.Do("wait 0.5");
            Assert.NotNull(Card(7011));
            Assert.Throws<InvalidOperationException>(() => Card(7001));
            Game.Do("click NextAndPreviousLiveClassItem[btnPrevious].OnBtnClicked");
            Game.Do("wait 0.5");
            Assert.NotNull(Card(7001));
        }

        /// <summary>A free user may open an upcoming or live class and only the first replay; a later replay shows
        /// the unlock pop-up, which leads to the purchase screen. A VIP opens every class; in its last ten minutes an
        /// upcoming class counts down on its time button and then opens by itself.</summary>
        [Fact]
        public void FreeUserOpensUpcomingLiveAndFirstReplayOnly()
        {
            var (free, _, _) = NewAccount(false);
            OpenLiveClassList(free);

            Press(Card(7003));
            PanelDetailTopicLiveClass detail = Game.Find<PanelDetailTopicLiveClass>();
            Assert.True(detail.btnChuaDenGio.activeSelf);       // tomorrow: "not yet"
            Assert.False(detail.BtnThamGiaLiveClass.activeSelf);
            Assert.False(detail.BtnXemLai.activeInHierarchy);
            Game.Do("click PanelDetailTopicLiveClass.OnClickBack");
            Game.Do("wait 0.5");

            Press(Card(7002));
            detail = Game.Find<PanelDetailTopicLiveClass>();
            Assert.True(detail.ImageLive.activeSelf);
            Assert.True(detail.BtnThamGiaLiveClass.activeSelf);  // live now, well inside its slot
            Game.Do("click PanelDetailTopicLiveClass.OnClickBack");
            Game.Do("wait 0.5");

            Press(Card(7001));
            Assert.True(Game.Find<PanelDetailTopicLiveClass>().BtnXemLai.activeInHierarchy);   // over: the replay
            Game.Do("click PanelDetailTopicLiveClass.OnClickBack");
            Game.Do("wait 0.5");

            Press(Card(7004));
            Assert.Null(Game.Find<PanelDetailTopicLiveClass>());
            Assert.NotNull(Game.Find<PopupLiveClassUnlockVIP>());
            Game.Do("click PopupLiveClassUnlockVIP.UnlockLiveClassNow");
            Assert.True(Game.RunUntilScene("HomeAccount", 5));
            Assert.Equal(CHANNEL_TO_MHBL_FROM_SCENE.LIVECLASS, DataManager.Instance.jalnenixState.channelMHBLFromAnother);

            var (vip, _, _) = NewAccount(true);
            OpenLiveClassList(vip);
            Press(Card(7004));
            Assert.Null(Game.Find<PopupLiveClassUnlockVIP>());
            Assert.True(Game.Find<PanelDetailTopicLiveClass>().PhatLai.activeSelf);

            // a day later, 346 s before tomorrow's class: the time button counts down, then the class opens by itself
            Game.Do("click PanelDetailTopicLiveClass.OnClickBack");
            Game.Do("wait 0.5");
            Press(Card(7003));
            LiveClassController.secondsCountDownLiveClass[7003] = 346;
            Game.Do("wait 0.1");
            Assert.Equal("05:45", Game.Find<TimeLiveClass>().GetComponent<Text>().text);
            Assert.True(EngineHost.RunUntil(() => Game.Find<LiveClassControler>() != null, 360));
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/liveClass/detail") && line.Contains("liveid=7003"));
        }

        [Fact]
        public void VipJoinsReplayPlaysItsGamesAndSendsPointReactionAndRanking()
        {
            var (folder, _, profile) = NewAccount(true);
            OpenLiveClassList(folder);
            Press(Card(7001));
            PanelDetailTopicLiveClass detail = Game.Find<PanelDetailTopicLiveClass>();
            Assert.True(detail.PhatLai.activeSelf);
            Game.Do("press BtnXemLai");
            Assert.True(EngineHost.RunUntil(() => Game.Find<LiveClassControler>() != null, 20));
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/liveClass/detail"));
            Assert.Equal("HomeLiveClass", SceneManager.GetActiveScene().name);
            Game.Do("wait 0.5");
            LiveClassControler live = Game.Find<LiveClassControler>();
            int flowers = int.Parse(live.textNumberOfFlower.text);

            int reacts = Game.Server.Log.Count(line => line.Contains("/api/liveClass/pushReact"));
            Game.Do("click LiveClassControler.OnClickButtonTangHoa");
            Game.Do("click LiveClassControler.OnClickButtonTangHoa");   // within 0.5 s: ignored
            Game.Do("click LiveClassControler.OnClickItemVote");
            Game.Do("wait 0.6");
            Assert.Equal(reacts + 1, Game.Server.Log.Count(line => line.Contains("/api/liveClass/pushReact")));
            // the first game (5401, choose the picture) appears at 5 s of the video; the second answer is right: 50
            Assert.True(EngineHost.RunUntil(() => Game.Find<Game_1_Demo.BindingDatasGame1>() != null, 15));
            Game.Do("wait 1");
            Game.Do("click Game_1_Demo.Game1Form.OnClickButton_1");
            Game.Do("click Game_1_Demo.Game1Form.OnClickButton_0");
            Game.Do("wait 15");

            Assert.Equal(50f, Game.Server.LiveClassPoint(profile, 7001, 5401));
            Assert.Contains(APIRequest.instance.rankingLiveClass.data, r => r.profileid == profile);
            Assert.Equal(new[] { true, true, false }, Game.Find<PanelXepHangLiveClass>().ListSao.Select(s => s.transform.GetChild(0).gameObject.activeSelf));
            Assert.Equal(flowers + 1, int.Parse(live.textNumberOfFlower.text));

            // the second game (5402, a mini-game) appears at 25 s, after the first game's ranking: both answers right
            Assert.True(EngineHost.RunUntil(() => Game.Find<MiniGameFrameWork.EduMiniGame>()?.GetGameState() == MiniGameFrameWork.GameState.State_GamePlay, 10));
            Game.Do("wait 0.5");
            Game.Do("click MiniGameFrameWork.ActionSequence[Cat].OnUserClick");
            Game.Do("wait 0.5");
            Game.Do("click MiniGameFrameWork.ActionSequence[Sun].OnUserClick");
            Assert.True(EngineHost.RunUntil(() => Game.Server.LiveClassPoint(profile, 7001, 5402) == 100f, 15));
            Assert.True(EngineHost.RunUntil(() => Game.Server.Log.Any(line => line.Contains("/api/liveClass/gameRanking") && line.Contains("gameid=5402")), 5));

            // the video's end: the final panel with the cup of the average score (75: the top cup only), then Home
            Assert.True(EngineHost.RunUntil(() => Game.Find<PanelFinalLiveClass>() != null, 40));
            Assert.Equal(new[] { false, false, true }, Game.Find<PanelFinalLiveClass>().listCupFinal.Select(c => c.activeSelf));
            Assert.True(Game.RunUntilScene("Home", 15));
        }

        /// <summary>A free user joins the class that is live now: its detail (liveClass/detail), then the Game scene with
        /// the class's video from its join point, which runs to its end: the final panel, then Home.</summary>
        [Fact]
        public void VideoSkippingAGameAndItsRankingStillShowsTheNextGame()
        {
            var (folder, _, _) = NewAccount(true);
            OpenLiveClassList(folder);
            Press(Card(7001));
            Game.Do("press BtnXemLai");
            Assert.True(EngineHost.RunUntil(() => Game.Find<LiveClassControler>() != null, 20));
            UnityEngine.Video.VideoPlayer video = null;
            Assert.True(EngineHost.RunUntil(() => (video = Game.Find<UnityEngine.Video.VideoPlayer>()) != null && video.isPlaying, 10));
            video.time = 28;   // past game 5401 (5 s) and its ranking (15 s), into game 5402 (25-35 s)
            Assert.True(EngineHost.RunUntil(() => Game.Find<MiniGameFrameWork.EduMiniGame>() != null, 4));
            Assert.Null(Game.Find<Game_1_Demo.BindingDatasGame1>());
        }

        [Fact]
        public void FreeUserJoinsTheLiveClass()
        {
            var (free, _, _) = NewAccount(false);
            OpenLiveClassList(free);
            Press(Card(7002));
            Game.Do("press BtnThamGiaLiveClass");
            Assert.True(EngineHost.RunUntil(() => Game.Find<LiveClassControler>() != null, 20));
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/liveClass/detail") && line.Contains("liveid=7002"));
            Game.Do("wait 5");
            Assert.Null(Game.Find<PanelFinalLiveClass>());
            Assert.True(EngineHost.RunUntil(() => Game.Find<PanelFinalLiveClass>() != null, 15));
            Assert.True(Game.RunUntilScene("Home", 15));
        }
    }
}
