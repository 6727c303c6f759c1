// Stand-in for the scene file HomeSticker (the sticker album): its root objects, the prefabs the album
// instantiates and the Inspector values the code needs.
using System;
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
            panel.Canvas = canvas;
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
            d.mTopicNameTxt = StickerAsset(page, "TopicName", typeof(TextMeshProUGUI));
            d.mlockBg = StickerAsset(page, "LockBg", typeof(Image));
            d.mListShadowStickers = StickerAsset(page, "ShadowStickers", typeof(RectTransform));
            for (int i = 0; i < 6; i++) StickerAsset(d.mListShadowStickers, "Shadow" + i, typeof(Image));
            return page;
        }

        static GameObject StickerAsset(GameObject parent, string name, params Type[] components)
        {
            GameObject g = EngineHost.CreatePrefab(name, components);
            g.transform.SetParent(parent.transform, false);
            return g;
        }
    }
}
