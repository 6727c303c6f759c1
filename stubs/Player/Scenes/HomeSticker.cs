// Stand-in for the scene file HomeSticker (the sticker album): its root objects, the prefabs the album
// instantiates and the Inspector values the code needs.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("HomeSticker")]
        static void HomeSticker()
        {
            GameObject camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            GameObject canvas = Canvas("Canvas");
            GameObject canvas2 = new GameObject("Canvas2", typeof(RectTransform), typeof(Canvas));
            PanelSticker panel = Child<PanelSticker>(canvas, "PanelSticker");
            panel.Canvas = panel.gameObject;   // a topic page opens under the album, and its back reads PanelSticker there
            panel.Canvas2 = canvas2;
            panel.TopicStickerParent = Child<RectTransform>(panel.gameObject, "Topics").gameObject;
            panel.mListContent = panel.TopicStickerParent;
            panel.Loading = Child<RectTransform>(canvas2, "Loading").gameObject;
            panel.mStickerTopicPref = StickerTopicPrefab();
            panel.BannerSticker = EngineHost.CreatePrefab("BannerSticker", typeof(RectTransform), typeof(Image), typeof(BannerSticker));
            panel.PanelStickerDetail = StickerDetailPrefab();
        }

        /// <summary>A topic: its icon Image, the name (child 0) and the sticker count (child 1), and the lock panel.</summary>
        static GameObject StickerTopicPrefab()
        {
            GameObject topic = EngineHost.CreatePrefab("TopicSticker", typeof(RectTransform), typeof(Image), typeof(Button), typeof(TopicSticker));
            StickerAsset(topic, "Name", typeof(TextMeshProUGUI)).transform.SetSiblingIndex(0);
            StickerAsset(topic, "Count", typeof(TextMeshProUGUI)).transform.SetSiblingIndex(1);
            topic.GetComponent<TopicSticker>().mLockPanel = StickerAsset(topic, "LockPanel", typeof(RectTransform));
            topic.SetActive(false);
            return topic;
        }

        /// <summary>The album page of one topic: its background Image, the sticker items, the clickable sticker list,
        /// the choose/limit pop-ups, the new-sticker pin and the locked view with six shadow slots.</summary>
        static GameObject StickerDetailPrefab()
        {
            GameObject page = EngineHost.CreatePrefab("PanelStickerDetail", typeof(RectTransform), typeof(Image), typeof(PanelStickerDetail));
            page.tag = "StickerDetail";
            PanelStickerDetail d = page.GetComponent<PanelStickerDetail>();
            d.ListItemStickerParent = StickerAsset(page, "Items", typeof(RectTransform));
            d.StickerDetailPrefab = EngineHost.CreatePrefab("ItemSticker", typeof(RectTransform), typeof(Image), typeof(AudioSource), typeof(ItemSticker));
            d.StickerDetailPrefab.GetComponent<ItemSticker>().audioSource = d.StickerDetailPrefab.GetComponent<AudioSource>();
            d.mListStickerContent = StickerAsset(page, "StickerList", typeof(RectTransform));
            d.mImgStickPref = EngineHost.CreatePrefab("StickerImg", typeof(RectTransform), typeof(Image), typeof(Button), typeof(StickerImgCtrl));
            d.mUnlockStickerPopup = StickerAsset(page, "UnlockStickerPopup", typeof(RectTransform));
            GameObject box = StickerAsset(d.mUnlockStickerPopup, "Box", typeof(RectTransform));
            StickerAsset(box, "stickerImg", typeof(Image));
            d.mDailyLimitPopup = StickerAsset(page, "DailyLimitPopup", typeof(RectTransform));
            d.mWeeklyLimitPopup = StickerAsset(page, "WeeklyLimitPopup", typeof(RectTransform));
            d.mNewStickerPanel = StickerAsset(page, "NewStickerPanel", typeof(RectTransform));
            d.mNewStickerImg = StickerAsset(page, "NewStickerImg", typeof(Image), typeof(UnpinedStickerCtrl));
            d.mNewStickerImg.SetActive(false);   // only the new-sticker code shows it
            UnpinedStickerCtrl pin = d.mNewStickerImg.GetComponent<UnpinedStickerCtrl>();
            pin.mPinPanel = d.mNewStickerPanel;
            pin.mVFX = StickerAsset(page, "PlaceVFX", typeof(ParticleSystem));
            pin.mGuildingObj = StickerAsset(page, "GuideHand", typeof(Image));
            pin.mGuildingObj.SetActive(false);
            d.mTopicNameTxt = StickerAsset(page, "TopicName", typeof(TextMeshProUGUI));
            d.mlockBg = StickerAsset(page, "LockBg", typeof(Image));
            d.mListShadowStickers = StickerAsset(page, "ShadowStickers", typeof(RectTransform));
            for (int i = 0; i < 6; i++) StickerAsset(d.mListShadowStickers, "Shadow" + i, typeof(Image));
            return page;
        }

        /// <summary>TetEventManager's Inspector values (SplashScene, kept across scenes): the event's sticker ids (ones the
        /// server's sticker data holds) and its menus, hidden until the event shows them: the day's pop-up, the event menu,
        /// the envelope list, the open-envelope menu and the sticker pages (one page, a TetStickerCtrl per event sticker).</summary>
        internal static void TetEvent(TetEventManager tet)
        {
            tet.mListSticker = new List<int> { 5, 6 };
            GameObject canvas = Child<Canvas>(tet.gameObject, "TetCanvas").gameObject;
            TetEventHomeMenu main = Menu<TetEventHomeMenu>(canvas, "EventMenu");
            TetEventListLixiMenu list = Menu<TetEventListLixiMenu>(canvas, "ListLixiMenu");
            TetEventOpenLixiMenu open = Menu<TetEventOpenLixiMenu>(canvas, "OpenLixiMenu");
            TetEventPopupMenu popup = Menu<TetEventPopupMenu>(canvas, "HomePopup");
            SticketListMenu pages = Menu<SticketListMenu>(canvas, "StickerMenu");
            tet.mMainMenu = main.gameObject;
            tet.mListLixiMenu = list.gameObject;
            tet.mHomePopup = popup.gameObject;
            tet.mStickerMenu = pages.gameObject;
            main.mListLixiMenu = list.gameObject;
            main.mStickerListMenu = pages.gameObject;
            list.mOpenLixiMenu = open.gameObject;
            list.mMainEventMenu = main.gameObject;
            open.mListStickerMenu = pages.gameObject;
            popup.mHomeEventMenu = main.gameObject;
            pages.mMainEventMenu = main.gameObject;
            pages.mUnpinSticker = ChildObject(ChildObject(pages.gameObject, "PinPanel"), "UnpinSticker");
            pages.mScrollView = Child<ScrollRect>(pages.gameObject, "ScrollView").gameObject;
            GameObject page = ChildObject(pages.gameObject, "Page1");
            foreach (int id in tet.mListSticker) Child<TetStickerCtrl>(page, "Sticker" + id).mStickerID = id;
            pages.mListStickerPage = new List<GameObject> { page };
        }

        static T Menu<T>(GameObject canvas, string name) where T : Component
        {
            GameObject menu = ChildObject(canvas, name);
            menu.SetActive(false);
            return menu.AddComponent<T>();
        }

        static GameObject StickerAsset(GameObject parent, string name, params Type[] components)
        {
            GameObject g = EngineHost.CreatePrefab(name, components);
            g.transform.SetParent(parent.transform, false);
            return g;
        }
    }
}
