// Stand-in for the scene file CategoryDetail (one category item played): its root objects, the loading panel and
// the built-in game prefabs the controller instantiates by platform code (7 = the video player).
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("CategoryDetail")]
        static void CategoryDetail()
        {
            GameObject canvas = Canvas("Canvas");
            GameObject camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";

            CategoryDetailController controller = Child<CategoryDetailController>(canvas, "GamePlayController");
            controller.gameRoot = CtgNode(controller.gameObject, "GameRoot").transform;
            controller.canvas_2 = canvas.transform;
            controller.buttonPause = Child<Button>(canvas, "ButtonPause").gameObject;
            controller.btnBack = Child<Button>(canvas, "ButtonBack").gameObject;
            controller.mCheatNextBtn = Child<Button>(canvas, "ButtonNext").gameObject;   // its listener (NextStep) is wired in the Inspector
            new GameObject("Icon").transform.SetParent(controller.btnBack.transform, false);
            controller.mDefaultCamera = camera;
            controller.GameType = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < 8; i++) controller.GameType.Add(null);
            controller.panelQuitPrefab = CategoryQuitPrefab();
            controller.videoTexture = new RenderTexture();
            controller.GameType[7] = VideoGamePrefab(controller.videoTexture);
            StoryConfetti();   // Game.cs

            CategoryDetailLoader loader = Child<CategoryDetailLoader>(canvas, "Loading");
            loader.DetailController = controller;
            loader.gameplayController = controller;
            loader.panelLoading = LoadingPanel(loader.gameObject);
            controller.loadingPanelController = loader;
        }

        /// <summary>The loading bar with the owl (a Spine animation under it) and the rocket.</summary>
        static PanelLoading LoadingPanel(GameObject parent)
        {
            PanelLoading panel = Child<PanelLoading>(parent, "PanelLoading");
            panel.FillFake = Child<Image>(panel.gameObject, "FillFake").gameObject;
            panel.Owl = CtgNode(panel.gameObject, "Owl");
            Child<SkeletonAnimation>(panel.Owl, "Spine");
            panel.PhiThuyen = CtgNode(panel.gameObject, "PhiThuyen");
            CtgNode(panel.PhiThuyen, "Fire");
            return panel;
        }

        /// <summary>The category's pause dialog (CategoryQuitPanel: continue, quit), found by its tag.</summary>
        static GameObject CategoryQuitPrefab()
        {
            GameObject prefab = EngineHost.CreatePrefab("CategoryQuitPanel", typeof(RectTransform), typeof(Canvas), typeof(CategoryQuitPanel));
            prefab.tag = "PanelQuit";
            return prefab;
        }

        /// <summary>VideoGame: Video_Game's first child plays (VideoPlayer, RawImage) and its first child shows the length;
        /// Video_Game is tagged Video (pause and continue take the VideoPlayer from its first child).</summary>
        static GameObject VideoGamePrefab(RenderTexture texture)
        {
            GameObject prefab = EngineHost.CreatePrefab("VideoGame", typeof(VideoGame));
            GameObject video = EngineHost.CreatePrefab("Video_Game");
            video.tag = "Video";
            video.transform.SetParent(prefab.transform, false);
            GameObject player = EngineHost.CreatePrefab("Player", typeof(VideoPlayer), typeof(RawImage));
            player.transform.SetParent(video.transform, false);
            player.GetComponent<VideoPlayer>().targetTexture = texture;
            EngineHost.CreatePrefab("Length", typeof(Text)).transform.SetParent(player.transform, false);
            prefab.GetComponent<VideoGame>().Video_Game = video;
            return prefab;
        }
    }
}
