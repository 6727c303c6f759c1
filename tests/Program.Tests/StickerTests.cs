using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The sticker album (HomeSticker): topics from getStickerTopics, the level lock, a topic's page with
    /// its saved sticker positions (updateUserSetting/getUserSetting), choosing the next sticker and its limits.</summary>
    public class StickerTests
    {
        /// <summary>From the start to Home, then the sticker button (HomeManager.OnClickButtonSticker).</summary>
        static void OpenAlbum(string folder)
        {
            Game.Start(folder);
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            Assert.True(EngineHost.RunUntil(() => APIRequest.instance.dataHome != null, 10));   // the roadmap's levels
            Game.Do("click HomeManager.OnClickButtonSticker True");
            Assert.True(Game.RunUntilScene("HomeSticker"));
            Game.Do("wait 1");
        }

        static TopicSticker[] Topics()
        {
            return UnityEngine.Object.FindObjectsOfType<TopicSticker>().OrderBy(t => t.idTopic).ToArray();
        }

        static PanelStickerDetail OpenTopic(int index)
        {
            Topics()[index].OnClickTopic(false);
            Game.Do("wait 1");
            return Game.Find<PanelStickerDetail>();
        }

        [Fact]
        public void FreeUserSeesTopicsLockedAboveLevelAndTheBanner()
        {
            var (free, _, _) = LiveClassTests.NewAccount(false);
            OpenAlbum(free);
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/getStickerTopics"));
            TopicSticker[] topics = Topics();
            Assert.Equal(new[] { 1, 2 }, topics.Select(t => t.idTopic));
            Assert.False(topics[0].mLockPanel.activeSelf);   // level 1 topic, starting level 1
            Assert.Equal("0/5 stickers >>", topics[0].transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.True(topics[1].mLockPanel.activeSelf);    // level 2 topic
            Game.Do("wait 3");
            Assert.NotNull(Game.Find<BannerSticker>());

            PanelStickerDetail locked = OpenTopic(1);
            Assert.False(locked.mIsUnlocked);
            Assert.True(locked.mLockPanel.activeSelf);
            Assert.Equal(0, locked.ListItemStickerParent.transform.childCount);
            Assert.Equal("0/1 stickers >>", locked.mLockTopicDetail.text);
            Game.Do("click PanelStickerDetail.OnClickBack");   // no sticker to save: straight back to the album
            Game.Do("wait 1");
            Assert.Null(Game.Find<PanelStickerDetail>());
            Assert.DoesNotContain(Game.Log, l => l.Contains("NullReferenceException"));

            var (vip, _, _) = LiveClassTests.NewAccount(true);
            OpenAlbum(vip);
            Game.Do("wait 3");
            Assert.Null(Game.Find<BannerSticker>());
            OpenTopic(1);
            Game.Do("wait 3");   // no banner closes the locked page: it stays open past the new-sticker pin's 3 s hint
            Assert.DoesNotContain(Game.Log, l => l.Contains("NullReferenceException"));
        }

        /// <summary>A sticker moved on the page is saved when leaving it and placed there again when it opens;
        /// a saved position outside the page (|x| &gt; 600) falls back to the sticker's default.</summary>
        /// <summary>The album opened without the button (as the add-sticker pop-up opens it) takes its loading cover off
        /// once the topics are in.</summary>
        [Fact]
        public void AlbumOpenedWithoutTheButtonHidesItsLoadingCover()
        {
            var (free, _, _) = LiveClassTests.NewAccount(false);
            Game.Start(free);
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            Assert.True(EngineHost.RunUntil(() => APIRequest.instance.dataHome != null, 10));
            Game.Do("click HomeManager.OnClickButtonSticker False");
            Assert.True(Game.RunUntilScene("HomeSticker"));
            Game.Do("wait 1");
            Assert.Equal(2, Topics().Length);
            Assert.False(Game.Find<PanelSticker>().Loading.activeSelf);
        }

        [Fact]
        public void StickerPositionIsSavedAndReadBack()
        {
            var (folder, _, profile) = LiveClassTests.NewAccount(false);
            OpenAlbum(folder);
            PanelStickerDetail page = OpenTopic(0);
            Assert.True(page.mIsUnlocked);
            Assert.Equal(5, page.ListItemStickerParent.transform.childCount);
            RectTransform first = (RectTransform)page.ListItemStickerParent.transform.GetChild(0);
            RectTransform second = (RectTransform)page.ListItemStickerParent.transform.GetChild(1);
            first.anchoredPosition = new Vector2(120, -40);
            second.anchoredPosition = new Vector2(700, 10);
            Game.Do("click PanelStickerDetail.OnClickBack");
            Game.Do("wait 1");
            Assert.Null(Game.Find<PanelStickerDetail>());
            Assert.Contains("[120.0,-40.0,0.0]", Game.Server.Setting(profile, "SETTING_STICKER_POSITION", "1"));

            page = OpenTopic(0);
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/getUserSetting"));
            Assert.Equal(new Vector2(120, -40), ((RectTransform)page.ListItemStickerParent.transform.GetChild(0)).anchoredPosition);
            Assert.Equal(Vector2.zero, ((RectTransform)page.ListItemStickerParent.transform.GetChild(1)).anchoredPosition);
        }

        /// <summary>Choosing a locked sticker: the choose pop-up while under 2 a day and 8 a week, else the daily or
        /// the weekly limit pop-up; going to the lesson stores the choice in sp.json and opens Home.</summary>
        [Fact]
        public void ChoosingStickerRespectsDailyAndWeeklyLimits()
        {
            var (folder, _, _) = LiveClassTests.NewAccount(false);
            OpenAlbum(folder);
            PanelStickerDetail page = OpenTopic(0);
            Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<StickerImgCtrl>().Length);

            DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            PlayerPrefs.SetInt("weekStarted", monday.DayOfYear);            // this week's
            PlayerPrefs.SetInt("WeeklyStickerCount", 8);
            Game.Do("click StickerImgCtrl.OnClick");
            Assert.True(page.mWeeklyLimitPopup.activeSelf);
            Assert.False(page.mUnlockStickerPopup.activeSelf);
            page.HideAllLimitPopup();

            PlayerPrefs.SetInt("weekStarted", monday.AddDays(-7).DayOfYear);   // last week's: a new week resets the weekly count
            PlayerPrefs.SetInt("StickerCheckDay", DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt("numOfUnlockSticker", 2);
            Game.Do("click StickerImgCtrl.OnClick");
            Assert.Equal(0, PlayerPrefs.GetInt("WeeklyStickerCount"));
            Assert.True(page.mDailyLimitPopup.activeSelf);
            Assert.False(page.mUnlockStickerPopup.activeSelf);
            page.HideAllLimitPopup();

            PlayerPrefs.SetInt("StickerCheckDay", DateTime.Now.DayOfYear - 1);   // a new day resets the daily count
            Game.Do("click StickerImgCtrl.OnClick");
            Assert.True(page.mUnlockStickerPopup.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("numOfUnlockSticker"));
            int chosen = Game.Find<StickerImgCtrl>().mId;

            Game.Do("click PanelStickerDetail.OnGoToLession");
            Assert.True(Game.RunUntilScene("Home", 5));
            string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "sp.json"));
            Assert.Contains("\"mChoosedSticker\":" + chosen, saved);
        }

        static void SetPrivate(object target, string name, object value)
        {
            target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>The Tet event opens only on days 35 to 51 of the year (DateTime.Now), checked as Home starts: on
        /// an event day it shows the day's pop-up and gives one envelope; on another day, such as the day this runs
        /// when so, it stays closed, gives no envelope and hides its sticker icon.</summary>
        [Fact]
        public void TetEventFollowsItsDaysOfTheYear()
        {
            var (folder, _, _) = LiveClassTests.NewAccount(false);
            Game.Start(folder);
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            int day = DateTime.Now.DayOfYear;
            bool eventDay = day >= 35 && day <= 51;
            TetEventManager tet = TetEventManager.Instance;
            Assert.Equal(eventDay, tet.IsEventAvalable());
            Assert.Equal(eventDay, tet.mStickerIcon.activeSelf);
            Assert.Equal(eventDay, tet.mHomePopup.activeSelf);
            Assert.Equal(eventDay ? 1 : 0, tet.GetAvailableOpen());
            Assert.Equal(eventDay ? day : 0, PlayerPrefs.GetInt("RewardDay", 0));
        }

        /// <summary>On an event day as InitDeviceProfile leaves it (the pop-up, one envelope), with event sticker 5
        /// already out on the profile (profile/info's eventStickers): the pop-up opens the event menu, then the
        /// envelope list (1 envelope); an envelope opens sticker 6 into the open-envelope menu, uploads it
        /// (luckyMoney/save) and is used up. A tap with no envelope left opens nothing; one more envelope may be
        /// added a day, and with every event sticker out it opens nothing.</summary>
        [Fact]
        public void TetEnvelopesOpenEventStickersAndUploadThem()
        {
            var (folder, _, profile, token) = Game.NewAccount();
            Game.Post("luckyMoney/save", ("profileid", profile.ToString()), ("token", token), ("stickerid", "5"));
            Game.GoHome(folder);
            TetEventManager tet = TetEventManager.Instance;
            Assert.True(tet.IsStickerUnlocked(5));
            SetPrivate(tet, "mIsEventAvalable", true);   // the date (DateTime.Now) on days 35 to 51
            SetPrivate(tet, "mAvailbleOpen", 1);
            tet.mHomePopup.SetActive(true);
            Game.Do("click TetEventPopupMenu.OnOpenLixi");
            Game.Do("click TetEventHomeMenu.OnclickOpenLixi");
            TetEventListLixiMenu list = Game.Find<TetEventListLixiMenu>();
            Assert.Equal("1", list.mText.text);
            Game.Do("click TetEventListLixiMenu.OnClickLixi");
            Game.Do("wait 0.2");
            Assert.Equal(6, Game.Find<TetEventOpenLixiMenu>().mUnlockedStickerID);
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/luckyMoney/save") && line.Contains("stickerid=6"));
            Assert.Equal(0, tet.GetAvailableOpen());

            list.gameObject.SetActive(true);
            Assert.Equal("0", list.mText.text);
            Game.Do("click TetEventListLixiMenu.OnClickLixi");
            Assert.True(list.gameObject.activeSelf);
            tet.Add1MoreValue();
            tet.Add1MoreValue();
            Assert.Equal(1, tet.GetAvailableOpen());   // only one extra envelope a day
            Game.Do("click TetEventListLixiMenu.OnClickLixi");
            Assert.True(tet.IsUnlockedAll());
            Assert.True(list.gameObject.activeSelf);
            Assert.Equal(1, tet.GetAvailableOpen());
        }
    }
}
