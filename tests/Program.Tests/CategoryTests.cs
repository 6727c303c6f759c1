using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    /// <summary>The categories library (video, story and game tabs), one item played in CategoryDetail, the daily
    /// play counter, and the supermarket world.</summary>
    public class CategoryTests
    {
        /// <summary>A new account of its own (so server points don't mix between tests), signed in, at Home, then
        /// the Categories button as the player taps it.</summary>
        static int OpenCategories(Action storeBefore = null, int vipDays = 0)
        {
            string email = "ctg" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
            var account = Game.Post("loginByEmailPassword", ("email", email), ("password", "secret01"));
            if (vipDays > 0) Game.Server.GrantVipDays((int)account["info"]["id"], vipDays);
            string folder = Game.SignedInDataFolder(email, "secret01");
            if (storeBefore != null)
            {
                EngineHost.Reset(folder);
                storeBefore();
                PlayerPrefs.Save();
            }
            Game.Start(folder);
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            if (HomeManager.instance != null && HomeManager.instance.isActiveAndEnabled)
            {
                Assert.True(EngineHost.RunUntil(() => APIRequest.instance.dataCategories != null, 30));
                Game.Do("click HomeManager.OnClickBtnCategory");
            }
            else
            {
                // Home is not built yet: what its Start, InitData, Loadding and the Categories button do.
                Define.checkNewDay();
                DataManager.Instance.GetNumGameCategory();
                DataManager.Instance.jalnenixKeyProfile.vipDay = APIRequest.instance.userInfo.info.days_vip;
                APIRequest.instance.StartCoroutine(APIRequest.instance.ApiGetListMainCategory_V2("1",
                    APIRequest.instance.userInfo.users[0].id.ToString(), ok => { }));
                Assert.True(EngineHost.RunUntil(() => APIRequest.instance.dataCategories != null, 30));
                DataManager.Instance.jalnenixKeyBool.isLearnFromCategory = false;
                CategoryTabRecentPlay.categoryType = -1;
                Define.loadScene(Define.SCENE_CATEGORIES);
            }
            Assert.True(Game.RunUntilScene("Categories"));
            Game.Do("wait 1");
            return APIRequest.instance.userInfo.users[0].id;
        }

        [Fact]
        public void TabsListTheServersCategoriesAndBackGoesHome()
        {
            OpenCategories();

            Game.Do("click CategoryManager.OnClickBtnCtgType 1");
            var videos = UnityEngine.Object.FindObjectsOfType<CategoryItem>().Where(i => i.id != -1).ToList();
            Assert.Equal(new[] { 9001 }, videos.Select(i => i.id));
            Assert.Equal(TYPE_TAB_CATEGORY.VIDEO, DataManager.Instance.jalnenixState.typeTabCategory);

            Game.Do("click CategoryManager.OnClickBtnCtgType 2");
            Game.Do("wait 0.5");
            var stories = UnityEngine.Object.FindObjectsOfType<StoryItem>().Select(s => s.idStory).OrderBy(i => i).ToList();
            Assert.Equal(new[] { 9002, 9004 }, stories);

            Game.Do("click CategoryManager.OnClickBtnCtgType 3");
            var games = UnityEngine.Object.FindObjectsOfType<CategoryItemGameUnit>().Select(g => g.id).OrderBy(i => i).ToList();
            Assert.Equal(new[] { 101, 102, 103, 104, 105 }, games);
            Assert.Equal(TYPE_TAB_CATEGORY.GAME, DataManager.Instance.jalnenixState.typeTabCategory);

            Game.Do("click CategoryManager.OnClickBack");
            Assert.True(Game.RunUntilScene("Home"));
        }
    
        [Fact]
        public void VideoItemPlaysToItsEndAndItsPointReachesTheServer()
        {
            int profile = OpenCategories();
            Game.Do("click CategoryManager.OnClickBtnCtgType 1");
            Game.Do("click CategoryItem.OnClickItemButton");
            Assert.True(Game.RunUntilScene("CategoryDetail", 10));
            Assert.True(EngineHost.RunUntil(() => Game.Find<VideoGame>() != null, 30));
            Assert.True(System.IO.File.Exists(LocalPathUtils.GetCategoryDetailItemData("9001") + ".mp4"));
            VideoGame video = Game.Find<VideoGame>();
            Assert.True(EngineHost.RunUntil(() => video.IsPlaying, 10));
            Game.Do("key Escape");   // the pause dialog, the video paused
            Assert.NotNull(Game.Find<CategoryQuitPanel>());
            Assert.False(video.IsPlaying);
            Game.Do("press ContinueButton");
            Assert.True(video.IsPlaying);

            Assert.True(Game.RunUntilScene("Categories", 60));
            Assert.Equal(100f, Game.Server.CategoryPoint(profile, 9001));
            Assert.False(System.IO.Directory.Exists(LocalPathUtils.GetCategoryDetailFolder()));
            Assert.Contains(9001, CategoryPointData.idStepCompleted);
        }
    
        [Fact]
        public void GameTabPlayLowersTheDailyCounter()
        {
            OpenCategories();
            Game.Do("click CategoryManager.OnClickBtnCtgType 3");
            Assert.Equal("3/5", NumPlayText());

            Game.Do("click CategoryItemGameUnit.OnClickItemGame");
            Assert.True(Game.RunUntilScene("CategoryDetail", 10));
            Assert.True(EngineHost.RunUntil(() => DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay == 2, 30));
            Assert.Equal(2, PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY));
        }

        static string NumPlayText()
        {
            var field = typeof(CategoryManager).GetField("txtNumPlayFree", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return ((TMPro.TextMeshProUGUI)field.GetValue(Game.Find<CategoryManager>())).text;
        }

        [Fact]
        public void NumPlayButtonShowsOutOfPlaysAtZeroAndEarnMoreOtherwise()
        {
            string today = DateTime.Now.ToLocalTime().ToString();
            OpenCategories(() =>
            {
                PlayerPrefs.SetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, today);
                PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, 0);
            });
            Game.Do("click CategoryManager.OnClickBtnCtgType 3");
            Assert.Equal("0/5", NumPlayText());
            Game.Do("click CategoryManager.OnClickNumPlay");
            Assert.NotNull(Game.Find<PanelOutOfNumCategory>());
            Assert.Null(Game.Find<PanelEarnPlayCategory>());

            OpenCategories(() =>
            {
                PlayerPrefs.SetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, today);
                PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, 1);
                PlayerPrefs.SetString(DataInfo.KEY_HAS_LEARNED_A_DAY, DataInfo.NO);
            });
            Game.Do("click CategoryManager.OnClickNumPlay");
            Assert.Null(Game.Find<PanelOutOfNumCategory>());
            Assert.NotNull(Game.Find<PanelEarnPlayCategory>());
        }

        /// <summary>The story panel's listen button, or its speak button.</summary>
        static void ClickListen(string button = "listenButton")
        {
            var field = typeof(StoryDetailPanel).GetField(button, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            ((UnityEngine.UI.Button)field.GetValue(Game.Find<StoryDetailPanel>())).onClick.Invoke();
        }

        static GameObject RejectPanel()
        {
            var field = typeof(StoryDetailPanel).GetField("rejectPanel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return (GameObject)field.GetValue(Game.Find<StoryDetailPanel>());
        }

        static void OpenStory(int id)
        {
            Game.Do("click CategoryManager.OnClickBtnCtgType 2");
            Game.Do("wait 0.5");
            UnityEngine.Object.FindObjectsOfType<StoryItem>().First(s => s.idStory == id).ShowDetailPanel();
            Game.Do("wait 0.1");
            Assert.NotNull(Game.Find<StoryDetailPanel>());
        }

        [Fact]
        public void VipStoryIsRefusedToAFreeUserAndOpensForVip()
        {
            OpenCategories();
            OpenStory(9004);
            ClickListen();
            Game.Do("wait 1");
            Assert.True(RejectPanel().activeSelf);
            Assert.Equal("Categories", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            Game.Do("click StoryDetailPanel.OnBack");
            OpenStory(9002);
            ClickListen();
            Assert.True(Game.RunUntilScene("CategoryDetail", 10));

            OpenCategories(vipDays: 30);
            OpenStory(9004);
            ClickListen();
            Assert.True(Game.RunUntilScene("CategoryDetail", 10));
        }
    
        [Fact]
        public void SupermarketLobbyLoadsItsBundlesAndAStallGameLowersTheCounter()
        {
            OpenCategories();
            Game.Do("click CategoryManager.OnClickMarketGames");
            Assert.True(Game.RunUntilScene("SupperMarketGame", 10));
            Assert.True(EngineHost.RunUntil(() => Game.Find<SupermarketLobyGame>() != null, 30));
            Assert.True(System.IO.File.Exists(LocalPathUtils.GetMarketGamesData("1", "SupermarketGame_1")));
            Assert.Equal(3, Game.Find<SupermarketLobyGame>()._limitCharacter);   // from the lobby bundle's config text

            // The stall game's play to its end is BuyItemsStallPlayedToTheEndUploadsItsPoint; here only its start.
            Game.Do("click LobbyGame.LobbyGameManager.StarGame 0");
            Assert.True(EngineHost.RunUntil(() => Game.Find<BuyItemsGame>() != null, 1.5f));
            Assert.Equal(2, DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay);
        }
    
        /// <summary>BuyItemsGame from the lobby: a shelf item not on the shopping list is refused (nothing bought),
        /// every listed item tapped on the shelf goes to the cart, the check-list popup opens, and the close button
        /// ends the game done: its point (100) reaches the server under the game's text step id, the lobby comes back.</summary>
        [Fact]
        public void BuyItemsStallPlayedToTheEndUploadsItsPoint()
        {
            int profile = OpenCategories();
            Game.Do("click CategoryManager.OnClickMarketGames");
            Assert.True(Game.RunUntilScene("SupperMarketGame", 10));
            Assert.True(EngineHost.RunUntil(() => Game.Find<SupermarketLobyGame>() != null, 30));
            Game.Do("wait 1");
            Game.Do("click LobbyGame.LobbyGameManager.StarGame 0");
            Assert.True(EngineHost.RunUntil(() => Game.Find<CheckNote>() != null && Game.Find<CheckNote>().GetListBuyItems().Count == 2
                && Game.Find<Stall>().transform.childCount == 9, 5));
            var list = Game.Find<CheckNote>().GetListBuyItems().Select(g => g.GetComponent<ItemBuy>()).ToList();
            ItemSelling[] Shelf() => Game.Find<Stall>().GetComponentsInChildren<ItemSelling>();

            ItemSelling wrong = Shelf().FirstOrDefault(i => list.All(b => b.GetSpriteNameItemBuy() != i.GetSpriteName()));
            if (wrong != null)
            {
                wrong.OnButtonReleased();
                Game.Do("wait 0.3");
                Assert.DoesNotContain(list, b => b.IsBought());
                Assert.Empty(Game.Find<Stall>().GetListItemSelected());
                Assert.Equal(9, Shelf().Length);
            }

            foreach (ItemBuy entry in list)
            {
                Shelf().First(i => i.GetSpriteName() == entry.GetSpriteNameItemBuy()).OnButtonReleased();
                Game.Do("wait 0.3");
                Assert.True(entry.IsBought());
            }
            Assert.Equal(2, Game.Find<Cart>().GetComponentsInChildren<ItemSelling>().Length);
            var popup = Game.Find<BuyItemsGame>().transform.Find("ChecklistPopup");
            Assert.True(EngineHost.RunUntil(() => popup.gameObject.activeSelf, 5));
            Assert.Equal(2, popup.Find("ChecklistItem").childCount);

            CloseStallDone<BuyItemsGame>(profile, "BuyItemsGame.OnCloseButtionPressed", "sm_buyItem");
        }

        /// <summary>The game tab's item of that id tapped, as the player taps it: CategoryDetail loads it.</summary>
        static void OpenGameItem(int id)
        {
            Game.Do("click CategoryManager.OnClickBtnCtgType 3");
            UnityEngine.Object.FindObjectsOfType<CategoryItemGameUnit>().First(g => g.id == id).OnClickItemGame();
            Assert.True(Game.RunUntilScene("CategoryDetail", 10));
        }

        /// <summary>A done stall game closed by its close button: its point (100) reaches the server under the game's
        /// step id, its play time is reported, the game is gone and the lobby comes back.</summary>
        static void CloseStallDone<T>(int profile, string closeButton, string stepId) where T : UnityEngine.Object
        {
            Game.Do("click " + closeButton);
            Assert.True(EngineHost.RunUntil(() => Game.Server.CategoryPoint(profile, stepId) != null, 5));
            Assert.Equal(100f, Game.Server.CategoryPoint(profile, stepId));
            Assert.Contains(Game.Log, l => l.StartsWith("SM: Done game") && !l.EndsWith(" time = 0"));   // its play time counted
            Game.Do("wait 0.5");
            Assert.Null(Game.Find<T>());
            Assert.True(Game.Find<LobbyGame.LobbyGameManager>()._lobbyMenu.activeSelf);
        }

        /// <summary>The supermarket lobby after the given account opened Categories, the stall at that index started.</summary>
        static void StartStall(int index)
        {
            Game.Do("click CategoryManager.OnClickMarketGames");
            Assert.True(Game.RunUntilScene("SupperMarketGame", 10));
            Assert.True(EngineHost.RunUntil(() => Game.Find<SupermarketLobyGame>() != null, 30));
            Game.Do("wait 1");
            Game.Do("click LobbyGame.LobbyGameManager.StarGame " + index);
        }

        /// <summary>Two stalls in one lobby visit: the shopper taken into a stall walks out when it ends, and the next
        /// stall starts with another shopper (the lobby's three kinds are walking by then).</summary>
        [Fact]
        public void AfterAStallItsShopperLeavesAndTheNextStallTakesAnother()
        {
            OpenCategories();
            StartStall(0);
            Game.Do("wait 10");
            Assert.True(EngineHost.RunUntil(() => Game.Find<BuyItemsGame>() != null, 1.5f));
            Game.Do("click BuyItemsGame.OnCloseButtionPressed");
            Game.Do("wait 1");
            Assert.Null(Game.Find<BuyItemsGame>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<LobbyGame.Character>(), c => c.state == LobbyGame.Character.State.EXIT);

            Game.Do("click LobbyGame.LobbyGameManager.StarGame 1");
            Assert.True(EngineHost.RunUntil(() => Game.Find<SupermarketPaymentGame>() != null, 5));
        }

        /// <summary>The checkout stall (lobby index 1): the belt brings the config's 2 items; the scanner dragged onto an
        /// item while the belt still moves is refused (no price); the first item reaching the screen edge stops the belt,
        /// each item scanned adds its price and jumps into the check list; with every item drawn and scanned the bill
        /// shows, the money tap opens the check list, and the close button ends the game done: its point reaches the server.</summary>
        [Fact]
        public void PaymentStallScansAndPaysToTheEndAndUploadsItsPoint()
        {
            int profile = OpenCategories();
            StartStall(1);
            Assert.True(EngineHost.RunUntil(() => Game.Find<SupermarketPaymentGame>() != null, 5));
            var game = Game.Find<SupermarketPaymentGame>();
            Transform belt = game.conveyor.GetComponent<PaymentGame.Conveyor>().spawnItem.transform;
            Transform scanner = game.transform.Find("barcodeScanner");
            Text price = game.transform.Find("PriceNumber").GetComponent<Text>();
            Assert.True(EngineHost.RunUntil(() => belt.childCount == 1, 5));
            Assert.True(game.conveyor.GetComponent<PaymentGame.Conveyor>().moveSpeed > 0);

            var first = belt.GetChild(0).GetComponent<PaymentGame.ItemScan>();
            Scan(scanner, belt, 0);
            Assert.False(first.scanSuccess);
            Assert.Equal("0.000", price.text);

            Assert.True(EngineHost.RunUntil(() => belt.childCount == 2, 5));
            var items = belt.Cast<Transform>().Select(t => t.GetComponent<PaymentGame.ItemScan>()).ToList();
            Assert.NotEqual(items[0].itemName, items[1].itemName);
            Game.Do("touch ItemScan(Clone) ScreenEdge");
            Assert.Equal(0f, game.conveyor.GetComponent<PaymentGame.Conveyor>().moveSpeed);
            Scan(scanner, belt, 0);
            Scan(scanner, belt, 1);
            Assert.All(items, i => Assert.True(i.scanSuccess));
            Assert.Equal(items.Sum(i => i.price) + ".000", price.text);

            Transform checklist = game.checklistPopup.transform.Find("ChecklistItem");
            Assert.True(EngineHost.RunUntil(() => checklist.childCount == 2 && belt.childCount == 0, 5));
            Game.Do("wait 1");
            Game.Do("click SupermarketPaymentGame.OnClickMoney");
            Assert.True(EngineHost.RunUntil(() => game.checklistPopup.activeSelf, 10));

            CloseStallDone<SupermarketPaymentGame>(profile, "SupermarketPaymentGame.CloseGame", "sm_Payment");
        }

        /// <summary>The scanner dragged onto the belt's i-th item (it follows the pointer there) and touching it.</summary>
        static void Scan(Transform scanner, Transform belt, int item)
        {
            Game.Do("mouse barcodeScanner ItemScan(Clone)[" + item + "]");
            Game.Do("touch barcodeScanner ItemScan(Clone)[" + item + "]");
            Assert.True(Vector2.Distance(scanner.position, belt.GetChild(item).position) < 0.01f);
            Game.Do("wait 0.1");
        }

        /// <summary>The toy stall (lobby index 2): the note asks for one toy at a time; a toy of another name tapped on
        /// the moving shelf is refused (nothing bought, the toy stays); the asked toy tapped goes to the cart and the next
        /// one is asked; with the config's 2 toys bought the check list opens and the close button ends the game done.</summary>
        [Fact]
        public void ToyStallBuysTheAskedToysAndUploadsItsPoint()
        {
            int profile = OpenCategories();
            StartStall(2);
            Assert.True(EngineHost.RunUntil(() => Game.Find<buyToy.ToyController>() != null
                && Game.Find<buyToy.ToyController>().GetListBuyToys().Count == 1, 5));
            var toys = Game.Find<buyToy.ToyController>();
            Transform row = toys.transform.Find("Row0");
            buyToy.ToySelling OnShelf(Func<string, bool> name) =>
                row.GetComponentsInChildren<buyToy.ToySelling>().FirstOrDefault(t => name(t.name) && t.transform.position.x < 8);

            string asked = toys.GetListBuyToys().Last().name;
            buyToy.ToySelling wrong = null;
            Assert.True(EngineHost.RunUntil(() => (wrong = OnShelf(n => n != asked)) != null, 30));
            wrong.OnButtonReleased();
            Game.Do("wait 0.2");
            Assert.False(toys.GetListBuyToys().Last().GetComponent<buyToy.ToyBuy>().IsBought());
            Assert.Equal(row, wrong.transform.parent);
            Assert.Empty(toys.GetListToySelected());

            for (int n = 0; n < 2; n++)
            {
                asked = toys.GetListBuyToys().Last().name;
                buyToy.ToySelling right = null;
                Assert.True(EngineHost.RunUntil(() => (right = OnShelf(x => x == asked)) != null, 40));
                right.OnButtonReleased();
                Game.Do("wait 0.2");
                Assert.Equal(Game.Find<buyToy.ToyCart>().transform, right.transform.parent);
            }
            Assert.Equal(2, toys.GetListBuyToys().Count);
            Assert.True(Game.Find<buyToy.BuyToysGame>().IsGameDone());
            var popup = Game.Find<buyToy.BuyToysGame>().transform.Find("ChecklistPopup");
            Assert.True(EngineHost.RunUntil(() => popup.gameObject.activeSelf, 5));
            Assert.Equal(2, popup.Find("ChecklistItem").childCount);

            CloseStallDone<buyToy.BuyToysGame>(profile, "buyToy.BuyToysGame.OnCloseButtionPressed", "sm_BuyToy");
        }

        /// <summary>The candy stall (lobby index 3): a cup of one colour comes; a ball of the other colour falling into it
        /// is refused (nothing collected); holding that cup's colour button drops balls, each of them in the cup counts,
        /// the config's 3 end the game with the result list, and the close button ends it done: its point reaches the server.</summary>
        [Fact]
        public void CandyStallFillsTheCupsToTheEndAndUploadsItsPoint()
        {
            int profile = OpenCategories();
            StartStall(3);
            Assert.True(EngineHost.RunUntil(() => Game.Find<candyShop.Cup>() != null, 5));
            var shop = Game.Find<candyShop.CandyShop>();
            var cup = Game.Find<candyShop.Cup>();
            Transform balls = Game.Find<candyShop.BallsController>().transform;
            string[] colours = { "red", "blue" };   // the level's items, one button each in order
            candyShop.ControlButton Button(string colour) =>
                shop.transform.Find("ControllerBoard/button_" + Array.IndexOf(colours, colour)).GetComponent<candyShop.ControlButton>();
            Collider2D[] Drop(string colour, int count)
            {
                Button(colour).OnButtonPressed();
                Assert.True(EngineHost.RunUntil(() => balls.Cast<Transform>().Count(b => b.name == colour && b.gameObject.activeSelf) >= count, 5));
                Button(colour).OnButtonReleased();
                return balls.Cast<Transform>().Where(b => b.name == colour).Take(count).Select(b => b.GetComponent<Collider2D>()).ToArray();
            }

            string other = colours.First(c => c != cup.name);
            cup.SendMessage("OnTriggerEnter2D", Drop(other, 1)[0]);
            Assert.Empty(shop.listItemCollected);
            Assert.False(shop.m_bIsGameDone);

            foreach (Collider2D ball in Drop(cup.name, 3)) cup.SendMessage("OnTriggerEnter2D", ball);
            Assert.Equal(3, shop.listItemCollected[cup.name]);
            Assert.True(shop.m_bIsGameDone);
            Transform list = shop.transform.Find("ResultPopup/ListItemCollected");
            Assert.True(EngineHost.RunUntil(() => list.gameObject.activeInHierarchy && list.childCount == 1, 5));

            CloseStallDone<candyShop.CandyShop>(profile, "candyShop.CandyShop.CloseGame", "sm_CandyShop");
        }

        /// <summary>The delivery stall (lobby index 4): a lane tap starts the ride, stores and cars come; running into
        /// a car ahead in its lane crashes the scooter and delivers nothing; its drop box touching a store's delivery point
        /// hands the parcel over, and the config's 1 delivery ends the game done: its point reaches the server and the
        /// lobby comes back.</summary>
        [Fact]
        public void DeliveryStallDeliversToAStoreAndUploadsItsPoint()
        {
            int profile = OpenCategories();
            StartStall(4);
            Assert.True(EngineHost.RunUntil(() => Game.Find<deliveryGame.Delivery>() != null, 5));
            var game = Game.Find<deliveryGame.Delivery>();
            var player = Game.Find<deliveryGame.Player>();
            Game.Do("wait 5");
            Game.Do("click deliveryGame.Player.OnLaneClicked Mid");
            Assert.True(EngineHost.RunUntil(() => Game.Find<deliveryGame.Store>() != null && Game.Find<deliveryGame.Vehicle>() != null, 20));

            Game.Do("click deliveryGame.Player.OnLaneClicked " + new[] { "Bottom", "Mid", "Top" }[(int)Game.Find<deliveryGame.Vehicle>().m_laneID]);
            Game.Do("wait 1");
            Game.Do("touch Player Vehicle(Clone)");
            Game.Do("wait 0.1");
            Assert.True(player.m_bIsDoingAnimation);
            Assert.False(game.m_bIsDelivering);
            Game.Do("wait 2");
            Game.Do("touch DetectedBox DeliveryPoint");
            Game.Do("wait 0.1");
            Assert.True(game.m_bIsDelivering);
            Assert.True(EngineHost.RunUntil(() => game.m_bIsGameDone && !game.m_bIsDelivering, 20));

            CloseStallDone<deliveryGame.Delivery>(profile, "deliveryGame.Delivery.CloseGame", "sm_Delivery");
        }

        /// <summary>The packing stall (lobby index 5): after the guide the belt brings the config's items; an item let go
        /// over a box of another kind is refused (it bounces off, nothing is packed); each item let go over its own box is
        /// packed, the config's 2 end the game with the result list, and the close button ends it done: its point reaches
        /// the server and the lobby comes back.</summary>
        [Fact]
        public void PackingStallPacksItemsIntoTheirBoxesAndUploadsItsPoint()
        {
            int profile = OpenCategories();
            StartStall(5);
            Assert.True(EngineHost.RunUntil(() => Game.Find<packingGame.Packing>() != null, 5));
            var game = Game.Find<packingGame.Packing>();
            Transform items = Game.Find<packingGame.ItemController>().transform, boxes = Game.Find<packingGame.BoxController>().transform;
            void Drop(bool ownBox)
            {
                // an item on the belt, dragged over an open box of its own (or another) kind and let go
                Transform item = null, box = null;
                Assert.True(EngineHost.RunUntil(() => (box = boxes.Cast<Transform>().FirstOrDefault(b => b.Find("BoxOpen").gameObject.activeSelf
                    && (item = items.Cast<Transform>().FirstOrDefault(i => i.gameObject.activeSelf && (i.name == b.name) == ownBox)) != null)) != null, 20));
                item.position = box.position;
                EngineHost.Post(() => item.SendMessage("OnMouseUp"));
                Game.Do("wait 1.5");
            }

            Drop(false);
            Assert.Empty(game.listItemCollected);
            Assert.False(game.m_bIsGameDone);

            Drop(true);
            Drop(true);
            Assert.Equal(2, game.listItemCollected.Values.Sum());
            Assert.True(game.m_bIsGameDone);
            Transform list = game.transform.Find("ResultPopup/ListItemCollected");
            Assert.True(EngineHost.RunUntil(() => list.gameObject.activeInHierarchy && list.childCount == game.listItemCollected.Count, 5));

            CloseStallDone<packingGame.Packing>(profile, "packingGame.Packing.CloseGame", "sm_Packing");
        }

        /// <summary>The category runner (item 101) from the game tab: its one card is drawn from the bundle's content,
        /// nobody collects it, the round's time runs out and ends the game wrong; its point (0) reaches the server and
        /// the player is back in Categories.</summary>
        [Fact]
        public void CategoryRunnerRunsOutOfTimeAndItsPointReachesTheServer()
        {
            int profile = OpenCategories();
            OpenGameItem(101);
            Assert.True(EngineHost.RunUntil(() => Game.Find<RunnerCategory.RunnerCategoryManager>() != null, 30));
            Game.Do("wait 0.1");
            Assert.Equal("cat", Game.Find<MiniGameFrameWork.EduMiniGame>().mListTurnContents[0]);
            Assert.Null(Game.Server.CategoryPoint(profile, 101));

            Assert.True(Game.RunUntilScene("Categories", 60));
            Assert.Equal(0f, Game.Server.CategoryPoint(profile, 101));
        }

        /// <summary>The category runner's win: past the intro and the start tap the turtle's card comes, running into it
        /// collects it, the box shows it and the round ends right; its point (100) reaches the server and the player is back in Categories.</summary>
        [Fact]
        public void CategoryRunnerCollectsItsCardAndItsPointReachesTheServer()
        {
            int profile = OpenCategories();
            OpenGameItem(101);
            Assert.True(EngineHost.RunUntil(() => Game.Find<RunnerCategory.RunnerCategoryManager>() != null, 30));
            Game.Do("wait 0.1");
            Game.Do("touch Player \"End Intro\"");
            Game.Do("wait 1");
            Game.Do("mouse");   // the start tap: the turtle runs, the ground scrolls and spawns
            Assert.True(EngineHost.RunUntil(() => Game.Find<RunnerCategory.AnswearInfo>() != null, 2));

            var card = Game.Find<RunnerCategory.AnswearInfo>();
            Assert.Equal("cat", card.content);
            Game.Do("wait 0.5");
            Game.Do("touch Player Answer(Clone)");
            Game.Do("wait 0.1");
            Assert.False(card.gameObject.activeSelf);
            Assert.True(Game.RunUntilScene("Categories", 30));
            Assert.Equal(100f, Game.Server.CategoryPoint(profile, 101));
        }

        /// <summary>The free story 9002 opened from the story tab plays inside CategoryDetail: one leaf per page plus the
        /// closing leaf, the cover shows the story's name, the pages play and turn by themselves to the end page (a swipe
        /// to the right turns one back on the way), which shows, and the story's point (100, no reading asked) reaches the
        /// server before the player is back in Categories. Its speak button opens the read-aloud item (9003), which asks
        /// the child to read.</summary>
        [Fact]
        public void StoryItemTurnsItsPagesToTheEndAndItsPointReachesTheServer()
        {
            int profile = OpenCategories();
            OpenStory(9002);
            ClickListen();
            Assert.True(Game.RunUntilScene("CategoryDetail", 10));
            Assert.True(EngineHost.RunUntil(() => Game.Find<StoryGame.StoryCtrl>() != null
                && Game.Find<StoryGame.StoryCtrl>().mListPagesObj.transform.childCount > 0, 30));
            Transform leaves = Game.Find<StoryGame.StoryCtrl>().mListPagesObj.transform;
            Assert.Equal(5, leaves.childCount);
            Assert.Equal("The little cat", leaves.GetChild(1).GetComponent<StoryGame.StoryPageCtrl>().mStoryName.text);
            Assert.Null(Game.Server.CategoryPoint(profile, 9002));
            Game.Do("press ButtonPause");   // the pause dialog stops the story until its continue
            Assert.NotNull(Game.Find<CategoryQuitPanel>());
            Assert.Equal(0f, Time.timeScale);
            Game.Do("press ContinueButton");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(EngineHost.RunUntil(() => leaves.GetChild(3).gameObject.activeSelf && !leaves.GetChild(1).gameObject.activeSelf, 30));
            Game.Do("mouse Back Front");   // from the left page to the right one
            Game.Do("wait 0.6");
            Assert.True(leaves.GetChild(1).gameObject.activeSelf);
            Assert.False(leaves.GetChild(3).gameObject.activeSelf);

            Assert.True(Game.RunUntilScene("Categories", 60));
            Assert.Equal(100f, Game.Server.CategoryPoint(profile, 9002));
            Assert.DoesNotContain(Game.Log, l => l.Contains("NullReferenceException"));   // the end page (EndPageCtrl) shown

            OpenStory(9002);
            ClickListen("speakingButton");
            Assert.True(Game.RunUntilScene("CategoryDetail", 10));
            Assert.True(EngineHost.RunUntil(() => Game.Log.Any(l => l.StartsWith("START RECORD")), 60));
            Game.Do("key Escape");
            Game.Do("press QuitButton");   // back to Categories, nothing uploaded
            Assert.True(Game.RunUntilScene("Categories", 5));
            Assert.Null(Game.Server.CategoryPoint(profile, 9003));
        }

        /// <summary>The horse race (item 104) from the game tab: it waits on its guide until the player taps, then runs;
        /// its card is drawn from the bundle's content, nobody collects it, the time runs out and the game ends wrong:
        /// its point (0) reaches the server and the player is back in Categories.</summary>
        [Fact]
        public void HorseRaceStartsOnATapRunsOutOfTimeAndItsPointReachesTheServer()
        {
            int profile = OpenCategories();
            OpenGameItem(104);
            Assert.True(EngineHost.RunUntil(() => Game.Find<DuaNguaCategory.DuaNguaCategoryManager>() != null, 30));
            var edu = Game.Find<MiniGameFrameWork.EduMiniGame>();
            Game.Do("wait 5");
            Assert.Equal("horse", edu.mListTurnContents[0]);
            Assert.NotEqual(MiniGameFrameWork.GameState.State_GamePlay, edu.GetGameState());
            Assert.Null(Game.Server.CategoryPoint(profile, 104));

            EngineHost.PressMouse();
            Game.Do("wait 0.1");
            Assert.Equal(MiniGameFrameWork.GameState.State_GamePlay, edu.GetGameState());
            Assert.True(Game.RunUntilScene("Categories", 60));
            Assert.Equal(0f, Game.Server.CategoryPoint(profile, 104));
        }

        /// <summary>The horse race's win: once running, its card comes in a lane; the horse touching it collects it, the
        /// round ends right, and its point (100) reaches the server before the player is back in Categories.</summary>
        [Fact]
        public void HorseRaceCollectsItsCardAndItsPointReachesTheServer()
        {
            int profile = OpenCategories();
            OpenGameItem(104);
            Assert.True(EngineHost.RunUntil(() => Game.Find<DuaNguaCategory.DuaNguaCategoryManager>() != null, 30));
            Game.Do("wait 5");
            EngineHost.PressMouse();
            Assert.True(EngineHost.RunUntil(() => Game.Find<DuaNguaCategory.DuaNguaCategoryAnswear>() != null, 2));

            var card = Game.Find<DuaNguaCategory.DuaNguaCategoryAnswear>();
            Assert.True(card.isCorrectAnswear);
            Game.Find<DuaNguaCategory.DuaNguaCategoryPlayer>().SendMessage("OnTriggerEnter2D", card.GetComponent<Collider2D>());
            Assert.False(card.gameObject.activeSelf);
            Assert.True(Game.RunUntilScene("Categories", 30));
            Assert.Equal(100f, Game.Server.CategoryPoint(profile, 104));
        }

        /// <summary>The space ship (item 105) from the game tab: it names its cards from its content list, flies its
        /// rounds (the ship catches one card), brings the boss, and two taps on the attack button empty the boss's blood
        /// in time and show the outro ranking for one card (the player last: 10 coins, the others 14 and 12); its point
        /// (100) reaches the server and the player is back in Categories.</summary>
        [Fact]
        public void SpaceShipBeatsTheBossOnTwoTapsAndShowsItsRanking()
        {
            int profile = OpenCategories();
            OpenGameItem(105);
            Assert.True(EngineHost.RunUntil(() => Game.Find<Category_LaiTauVuTru.GameManager>() != null, 30));
            Transform root = Game.Find<Category_LaiTauVuTru.GameManager>().transform;
            string first = root.Find("Begin/A0/Text").GetComponent<UnityEngine.UI.Text>().text;
            Assert.Contains(first, new[] { "sun", "moon", "star" });
            Assert.NotEqual(first, root.Find("Begin/A1/Text").GetComponent<UnityEngine.UI.Text>().text);

            Assert.True(EngineHost.RunUntil(() => root.Find("Game/Items/DapAn") != null, 60));
            Game.Do("touch Momo Items/DapAn");   // the ship catches the round's card: 10 coins
            Assert.True(EngineHost.RunUntil(() => root.Find("BossGuide").gameObject.activeSelf, 90));
            var blood = root.Find("BossTime/Blood/Slider").GetComponent<UnityEngine.UI.Slider>();
            Game.Do("press BossTime/Attack");
            Game.Do("wait 2");
            Assert.Equal(1f, blood.value);
            Assert.False(root.Find("Outtro").gameObject.activeSelf);
            Game.Do("press BossTime/Attack");
            Assert.True(EngineHost.RunUntil(() => root.Find("Outtro").gameObject.activeSelf, 10));
            Assert.Equal("10 x", root.Find("Outtro/Momo/Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("14 x", root.Find("Outtro/Momo2/Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("12 x", root.Find("Outtro/Mimi/Text").GetComponent<UnityEngine.UI.Text>().text);

            Assert.True(Game.RunUntilScene("Categories", 30));
            Assert.Equal(100f, Game.Server.CategoryPoint(profile, 105));
        }

        /// <summary>The space ship's loss: the boss left to its own slow attacks, the game's time runs out first and ends
        /// it wrong; its point (0) reaches the server and the player is back in Categories.</summary>
        [Fact]
        public void SpaceShipRunsOutOfTimeWithoutAttacksAndItsPointReachesTheServer()
        {
            int profile = OpenCategories();
            OpenGameItem(105);
            Assert.True(Game.RunUntilScene("Categories", 120));
            Assert.Equal(0f, Game.Server.CategoryPoint(profile, 105));
        }

        /// <summary>The daily counter as the game tab shows it ("left/max", max = login 3 + per lesson 2 from the
        /// server config): the first login of all gives the login bonus; the same day reloads the stored count; a new
        /// day (its flag set) starts again from the login bonus, with the flag unset it keeps the stored count; a play never takes it below 0; a finished lesson adds 2.</summary>
        [Theory]
        [InlineData(null, null, -1, "3/5")]
        [InlineData(0, "YES", 1, "1/5")]
        [InlineData(-1, "YES", 1, "3/5")]
        [InlineData(-1, "NO", 1, "1/5")]
        public void DailyCounterFollowsTheLoginDay(int? daysAgo, string flag, int stored, string shown)
        {
            OpenCategories(() =>
            {
                if (daysAgo != null)
                    PlayerPrefs.SetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, DateTime.Now.ToLocalTime().AddDays(daysAgo.Value).ToString());
                if (flag != null) PlayerPrefs.SetString(DataInfo.KEY_HAS_SET_COUNT_GAME_CATEGORY, flag);
                if (stored >= 0) PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, stored);
            });
            Game.Do("click CategoryManager.OnClickBtnCtgType 3");
            Assert.Equal(shown, NumPlayText());
        }

        [Fact]
        public void PlaysStopAtZeroAndALessonAddsItsReward()
        {
            OpenCategories(() =>
            {
                PlayerPrefs.SetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, DateTime.Now.ToLocalTime().ToString());
                PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, 1);
            });
            DataManager.Instance.SaveNumGameCategory();
            DataManager.Instance.SaveNumGameCategory();
            Assert.Equal(0, DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay);
            Assert.Equal(0, PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, -1));
            DataManager.Instance.SetNumGameCategory();
            Assert.Equal(2, PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, -1));
        }

        [Fact]
        public void MarketBundlesOfOtherVersionsAreDeleted()
        {
            OpenCategories(() =>
            {
                System.IO.Directory.CreateDirectory(LocalPathUtils.GetMarketGamesData("0", ""));
                System.IO.Directory.CreateDirectory(LocalPathUtils.GetMarketGamesData("1", ""));
                System.IO.File.WriteAllText(LocalPathUtils.GetMarketGamesData("1", "old.txt"), "kept");
            });
            Game.Do("click CategoryManager.OnClickMarketGames");
            Assert.True(Game.RunUntilScene("SupperMarketGame", 10));
            Assert.True(EngineHost.RunUntil(() => System.IO.File.Exists(LocalPathUtils.GetMarketGamesData("1", "SupermarketLobyGame")), 30));
            Assert.False(System.IO.Directory.Exists(LocalPathUtils.GetMarketGamesData("0", "")));
            Assert.True(System.IO.File.Exists(LocalPathUtils.GetMarketGamesData("1", "old.txt")));
        }
    
        [Fact]
        public void SupermarketLobbyCloseReturnsToCategories()
        {
            OpenCategories();
            Game.Do("click CategoryManager.OnClickMarketGames");
            Assert.True(Game.RunUntilScene("SupperMarketGame", 10));
            Assert.True(EngineHost.RunUntil(() => Game.Find<SupermarketLobyGame>() != null, 30));
            Game.Do("wait 3");
            Game.Do("click SupermarketLobyGame.CloseGame");   // the lobby's exit: quit sound, then its end callback
            Assert.True(Game.RunUntilScene("Categories", 10));
        }
    }
}
