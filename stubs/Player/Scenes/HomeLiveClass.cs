// Stand-in for the scene file HomeLiveClass (the live-class list): its root objects, the prefabs the list
// instantiates and the Inspector values the code needs; also the live-class panel of the Game scene
// (LiveClassControler), which the Game scene builder asks for.
using System;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using GameLiveClass;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.Video;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("HomeLiveClass")]
        static void HomeLiveClass()
        {
            GameObject canvas = Canvas("Canvas");
            LiveClassController live = Child<LiveClassController>(canvas, "LiveClass");
            live.canvas2 = Child<CanvasScaler>(canvas, "Canvas2");
            live.anouncementVoice = new[] { AudioClip.Create("Voice1", 1, 1, 1, false), AudioClip.Create("Voice2", 1, 1, 1, false) };
            live.PanelDetailTopicLiveClassPrefab = LiveDetailPanelPrefab();
            live.popupUnlockVIPNow = EngineHost.CreatePrefab("PopupLiveClassUnlockVIP", typeof(RectTransform), typeof(PopupLiveClassUnlockVIP));
            live.bannerUpgradeVIPNow = EngineHost.CreatePrefab("BannerLiveClassUnlockVIP", typeof(RectTransform), typeof(BannerLiveClassUnlockVIP));
            live.PanelPopUpPanelThongBao = EngineHost.CreatePrefab("PanelPopUpThongBao", typeof(RectTransform), typeof(PanelPopUpThongBaoUnLock));
            // the paged list (ShowPage): its parent, its card, and the previous/next buttons, each a Button in child 0
            live.TopicLiveClassParent = Child<RectTransform>(live.gameObject, "Topics").gameObject;
            live.ItemListLiveClassPrefab = LiveCellPrefab(typeof(ItemTopicLiveClass));
            live.mPreviousBtnPref = LivePageButton("BtnPreviousPage");
            live.mNextBtnPref = LivePageButton("BtnNextPage");

            EnhancedScrollerLiveClassController list = Child<EnhancedScrollerLiveClassController>(live.gameObject, "Scroller");
            list.scroller = list.gameObject.AddComponent<EnhancedScroller>();
            list.cellViewPrefab = LiveCellPrefab(typeof(ItemTopicLiveClassUser)).GetComponent<ItemTopicLiveClassUser>();
            list.cellViewNext = EngineHost.CreatePrefab("BtnNext", typeof(RectTransform), typeof(Button), typeof(NextAndPreviousLiveClassItem)).GetComponent<NextAndPreviousLiveClassItem>();
            list.cellViewPrevious = EngineHost.CreatePrefab("BtnPrevious", typeof(RectTransform), typeof(Button), typeof(NextAndPreviousLiveClassItem)).GetComponent<NextAndPreviousLiveClassItem>();
            SetField(live, "enhancedScrollerLiveClassController", list);
        }

        /// <summary>The class card (the scroller's or the paged list's type): a Button over the cover, times in children 2
        /// and 3 of its time group, the live icon's label in child 0, the gift count in child 0 of the score group, three
        /// stars each with child 0.</summary>
        static GameObject LiveCellPrefab(Type card)
        {
            GameObject cell = EngineHost.CreatePrefab(card.Name, typeof(RectTransform), typeof(Button), card);
            Component item = cell.GetComponent(card);
            SetField(item, "Bg", LiveAsset(cell, "Bg", typeof(ProceduralImage)));
            SetField(item, "ImgTitle", LiveAsset(cell, "ImgTitle", typeof(ProceduralImage)));
            GameObject icon = LiveAsset(cell, "IconLive", typeof(RectTransform));
            LiveAsset(icon, "Text", typeof(Text));
            SetField(item, "IconLive", icon);
            SetField(item, "textTitle", LiveAsset(cell, "Title", typeof(Text)).GetComponent<Text>());
            GameObject score = LiveAsset(cell, "GroupScore", typeof(RectTransform));
            LiveAsset(score, "Gifts", typeof(Text));
            SetField(item, "groupScore", score);
            GameObject time = LiveAsset(cell, "GroupTime", typeof(RectTransform));
            for (int i = 0; i < 4; i++) LiveAsset(time, "Time" + i, typeof(Text));
            SetField(item, "groupTime", time);
            GameObject[] stars = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                stars[i] = LiveAsset(cell, "Star" + i, typeof(RectTransform));
                LiveAsset(stars[i], "On", typeof(RectTransform)).SetActive(false);   // lit only by an earned score
            }
            SetField(item, "listStar", stars);
            return cell;
        }

        static GameObject LivePageButton(string name)
        {
            GameObject button = EngineHost.CreatePrefab(name, typeof(RectTransform));
            LiveAsset(button, "Button", typeof(Image), typeof(Button));
            return button;
        }

        /// <summary>The detail panel of one class: texts, line images, join and replay buttons (the replay in PhatLai),
        /// the "not yet" button with its announcement AudioSource, the time button with its countdown label.</summary>
        static GameObject LiveDetailPanelPrefab()
        {
            GameObject panel = EngineHost.CreatePrefab("PanelDetailTopicLiveClass", typeof(RectTransform), typeof(PanelDetailTopicLiveClass));
            PanelDetailTopicLiveClass d = panel.GetComponent<PanelDetailTopicLiveClass>();
            d.Title = LiveAsset(panel, "Title", typeof(Text));
            d.Description = LiveAsset(panel, "Description", typeof(Text));
            d.ImgLine1 = LiveAsset(panel, "ImgLine1", typeof(Image));
            d.ImgLine2 = LiveAsset(panel, "ImgLine2", typeof(Image));
            d.TextLine1 = LiveAsset(panel, "TextLine1", typeof(Text));
            d.TextLine2 = LiveAsset(panel, "TextLine2", typeof(Text));
            d.TextTimeLine1 = LiveAsset(panel, "TextTimeLine1", typeof(Text));
            d.TextTimeline2 = LiveAsset(panel, "TextTimeline2", typeof(Text));
            d.BtnThamGiaLiveClass = LiveAsset(panel, "BtnThamGiaLiveClass", typeof(Image), typeof(Button));
            d.BtnThamGiaLiveClass.SetActive(false);
            d.btnChuaDenGio = LiveAsset(panel, "btnChuaDenGio", typeof(AudioSource));
            d.btnChuaDenGio.SetActive(false);
            d.BtnTime = LiveAsset(panel, "BtnTime", typeof(RectTransform));
            LiveAsset(d.BtnTime, "TimeLiveClass", typeof(Text), typeof(TimeLiveClass));   // the mm:ss countdown, then the join
            d.BtnTime.SetActive(false);
            d.BgImgContent = LiveAsset(panel, "BgImgContent", typeof(Image));
            d.PhatTrucTiep = LiveAsset(panel, "PhatTrucTiep", typeof(RectTransform));
            d.PhatLai = LiveAsset(panel, "PhatLai", typeof(RectTransform));
            d.BtnXemLai = LiveAsset(d.PhatLai, "BtnXemLai", typeof(Image), typeof(Button));   // a past class shows the replay
            d.ImageLive = LiveAsset(panel, "ImageLive", typeof(RectTransform));
            foreach (GameObject g in new[] { d.PhatTrucTiep, d.PhatLai, d.ImageLive }) g.SetActive(false);
            return panel;
        }

        /// <summary>The live-class panel of the Game scene (StatusManagerWhilePlayingGame.PanelLiveClass), saved
        /// inactive: the part loader shows it once the class's games are built under gameRoot.</summary>
        internal static GameObject LiveClassPanel(GameObject parent, GameObject gameRoot)
        {
            GameObject panel = new GameObject("PanelLiveClass", typeof(RectTransform));
            panel.transform.SetParent(parent.transform, false);
            panel.SetActive(false);
            LiveClassControler c = panel.AddComponent<LiveClassControler>();
            c.listGameObject = gameRoot;
            c.Canvas2 = Child<Canvas>(panel, "Canvas2").gameObject;
            c.mLoadingTxt = Child<TMPro.TextMeshProUGUI>(panel, "LoadingTxt").gameObject;
            c.TextTitleLiveClass = Child<Text>(panel, "TitleLiveClass");
            c.TextTime = Child<Text>(panel, "Time");
            c.textNumberOfFlower = Child<Text>(panel, "NumberOfFlower");
            c.AvataUser = Child<Image>(panel, "Avatar").gameObject;
            c.popupErrorInternet = Child<RectTransform>(panel, "PopupErrorInternet").gameObject;
            c.popupErrorInternet.SetActive(false);
            c.Progress = Child<RectTransform>(panel, "Progress").gameObject;
            Child<Slider>(c.Progress, "Slider0");
            Child<Slider>(c.Progress, "Slider1");
            c.ListImgTopScore = new Image[3];
            for (int i = 0; i < 3; i++) c.ListImgTopScore[i] = Child<Image>(panel, "TopScore" + i);

            // the class video: child 0 the player with its RawImage, child 1 the tap-for-title button, child 2 the cover
            GameObject video = EngineHost.CreatePrefab("VideoLiveClass", typeof(RectTransform));
            LiveAsset(video, "Player", typeof(RawImage), typeof(VideoPlayer));
            LiveAsset(video, "TapTitle", typeof(Image), typeof(Button));
            LiveAsset(video, "Cover", typeof(Image));
            c.Video = video;

            GameObject like = EngineHost.CreatePrefab("ItemLike", typeof(RectTransform));
            LiveAsset(like, "Heart", typeof(Image));
            LiveAsset(like, "Name", typeof(Text));
            c.ItemLike = like;

            GameObject ranking = EngineHost.CreatePrefab("PanelXepHang", typeof(RectTransform), typeof(PanelXepHangLiveClass));
            PanelXepHangLiveClass r = ranking.GetComponent<PanelXepHangLiveClass>();
            r.ListSpriteKhen = new Sprite[3];
            r.ListSao = new GameObject[3];
            r.ListImgAvata = new GameObject[3];
            r.listTextName = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                r.ListSao[i] = LiveAsset(ranking, "Star" + i, typeof(RectTransform));
                LiveAsset(r.ListSao[i], "On", typeof(RectTransform)).SetActive(false);
                r.ListImgAvata[i] = LiveAsset(ranking, "Avatar" + i, typeof(Image));
                r.listTextName[i] = LiveAsset(ranking, "Name" + i, typeof(Text)).GetComponent<Text>();
            }
            c.PanelXepHangPrefab = ranking;

            GameObject final = EngineHost.CreatePrefab("PanelFinalLiveClass", typeof(RectTransform), typeof(PanelFinalLiveClass));
            PanelFinalLiveClass f = final.GetComponent<PanelFinalLiveClass>();
            f.listCupFinal = new GameObject[3];
            for (int i = 0; i < 3; i++) (f.listCupFinal[i] = LiveAsset(final, "Cup" + i, typeof(RectTransform))).SetActive(false);
            c.PanelFinalLiveClass = final;
            return panel;
        }

        /// <summary>An asset child of a prefab (a part of its hierarchy).</summary>
        static GameObject LiveAsset(GameObject parent, string name, params Type[] components)
        {
            GameObject g = EngineHost.CreatePrefab(name, components);
            g.transform.SetParent(parent.transform, false);
            return g;
        }

        /// <summary>A private [SerializeField] value, as the Inspector sets it.</summary>
        static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
