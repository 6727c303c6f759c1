// Stand-in for the scene file Game (the lesson-part player): its root objects, the built-in exercise prefabs
// (GameType, indexed by platform code) and the Inspector values that the code needs.
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("Game")]
        static void Game()
        {
            GameObject canvas = Canvas("Canvas");
            GameObject camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            Root<FullScreen>("FullScreen").scalers = new[] { Child<CanvasScaler>(canvas, "Scaler") };   // the tracing game turns the screen

            GameObject managerObject = new GameObject("GameManager", typeof(RectTransform));
            StatusManagerWhilePlayingGame manager = managerObject.AddComponent<StatusManagerWhilePlayingGame>();
            manager.gameRoot = Child<RectTransform>(managerObject, "GameRoot");
            manager.canvas_2 = Child<Canvas>(managerObject, "Canvas2").transform;
            manager.buttonPause = Child<Button>(managerObject, "ButtonPause").gameObject;
            manager.mDefaultCamera = camera;
            manager.mDefaultCanvas = canvas;
            manager.PanelLiveClass = LiveClassPanel(managerObject, manager.gameRoot.gameObject); // HomeLiveClass.cs
            manager.panelQuitPrefab = GamePanelQuitPrefab();
            manager.GameType = GameTypePrefabs();
            foreach (CharacterID.TypeChar c in Enum.GetValues(typeof(CharacterID.TypeChar)))
            {
                while (manager.listCharacter.Count <= (int)c) manager.listCharacter.Add(null);
                manager.listCharacter[(int)c] = EngineHost.CreatePrefab(c.ToString(), typeof(RectTransform), typeof(CanvasGroup));
            }

            LoadingPanelController loading = Child<LoadingPanelController>(canvas, "LoadingPanel");
            loading.gameplayController = manager;
            loading.panelLoading = GameLoadingPanel(canvas);
            manager.loadingPanelController = loading;
        }

        static PanelLoading GameLoadingPanel(GameObject canvas)
        {
            PanelLoading panel = Child<PanelLoading>(canvas, "PanelLoading");
            GameSet(ref panel._slider, Child<Slider>(panel.gameObject, "Slider"));
            GameSet(ref panel.FillFake, Child<Image>(panel.gameObject, "FillFake").gameObject);
            GameSet(ref panel.Owl, Child<RectTransform>(panel.gameObject, "Owl").gameObject);
            Child<SkeletonAnimation>(panel.Owl, "Spine");
            GameSet(ref panel.PhiThuyen, Child<RectTransform>(panel.gameObject, "PhiThuyen").gameObject);
            Child<RectTransform>(panel.PhiThuyen, "Fire");
            return panel;
        }

        static GameObject GamePanelQuitPrefab()
        {
            GameObject prefab = EngineHost.CreatePrefab("PanelQuit", typeof(RectTransform), typeof(Canvas), typeof(PanelQuit));
            prefab.tag = "PanelQuit";
            return prefab;
        }

        /// <summary>The built-in exercise prefabs, each at the index of its platform code; saved inactive, so that
        /// Awake runs when the step is shown, after the manager has set its game id.</summary>
        static List<GameObject> GameTypePrefabs()
        {
            List<GameObject> types = new List<GameObject>();
            for (int i = 0; i <= 16; i++) types.Add(null);
            types[1] = Game1Prefab();
            types[2] = Game2Prefab();
            types[3] = Game3Prefab();
            types[4] = Game4Prefab();
            foreach (GameObject g in types) if (g != null) g.SetActive(false);
            return types;
        }

        /// <summary>An asset child of a prefab (a part of its hierarchy).</summary>
        static GameObject GameAssetChild(GameObject parent, string name, params Type[] components)
        {
            GameObject g = EngineHost.CreatePrefab(name, components);
            g.transform.SetParent(parent.transform, false);
            return g;
        }

        /// <summary>Puts value into a prefab's field, dropping the blank placeholder that the field held.</summary>
        static T GameSet<T>(ref T field, T value) where T : UnityEngine.Object
        {
            GameObject old = field as GameObject ?? (field as Component)?.gameObject;
            GameObject now = value as GameObject ?? (value as Component)?.gameObject;
            if (old != null && old != now) UnityEngine.Object.DestroyImmediate(old);
            field = value;
            return value;
        }

        /// <summary>A form's background picture and its background video (the VideoPlayer on child 0 of videoRoot).</summary>
        static void GameBackground(GameObject form, ref GameObject bg, ref GameObject videoRoot)
        {
            GameSet(ref bg, GameAssetChild(form, "Bg", typeof(RectTransform), typeof(Image)));
            GameSet(ref videoRoot, GameAssetChild(form, "VideoRoot", typeof(RectTransform)));
            GameAssetChild(videoRoot, "Video", typeof(RectTransform), typeof(RawImage), typeof(VideoPlayer));
            videoRoot.SetActive(false);
        }

        /// <summary>A count-down bar: its two Sliders are children 0 and 1 of progress.</summary>
        static void GameTimeBar(GameObject progress)
        {
            GameAssetChild(progress, "Left", typeof(RectTransform), typeof(Slider));
            GameAssetChild(progress, "Right", typeof(RectTransform), typeof(Slider));
        }

        /// <summary>The hint hand and guide shapes of an exercise (GameHelper).</summary>
        static GameHelper GameHelperChild(GameObject form)
        {
            GameHelper helper = GameAssetChild(form, "Helper", typeof(RectTransform), typeof(GameHelper)).GetComponent<GameHelper>();
            GameSet(ref helper.handPoint, EngineHost.CreatePrefab("HandPoint", typeof(RectTransform), typeof(Image)));
            GameSet(ref helper.handGuide, EngineHost.CreatePrefab("HandGuide", typeof(RectTransform), typeof(Image)));
            GameSet(ref helper.circleGuide, EngineHost.CreatePrefab("CircleGuide", typeof(SpriteRenderer)));
            GameSet(ref helper.lineRenderer, EngineHost.CreatePrefab("LineRenderer", typeof(LineRenderer)));
            return helper;
        }

        /// <summary>The answer pictures of a choose-the-picture form: Image with Animator and a right-answer mark
        /// as child 0, and the Button over it.</summary>
        static void GameAnswerButtons(GameObject itemRoot, List<Image> images, List<Button> buttons)
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject item = GameAssetChild(itemRoot, "Answer" + i, typeof(RectTransform), typeof(Image), typeof(Animator), typeof(Button));
                GameAssetChild(item, "RightMark", typeof(RectTransform));
                images.Add(item.GetComponent<Image>());
                buttons.Add(item.GetComponent<Button>());
            }
        }

        static GameObject Game1Prefab()
        {
            GameObject root = EngineHost.CreatePrefab("Game1", typeof(RectTransform), typeof(Game_1_Demo.BindingDatasGame1));
            GameAssetChild(root, "Intro", typeof(RectTransform)); // child 0: what BindingLiveClass hides in a live class (HomeLiveClass.cs)
            Game_1_Demo.Game1Form form = GameAssetChild(root, "Form", typeof(RectTransform), typeof(Game_1_Demo.Game1Form)).GetComponent<Game_1_Demo.Game1Form>();
            GameBackground(form.gameObject, ref form.bg, ref form.videoRoot);
            GameSet(ref root.GetComponent<Game_1_Demo.BindingDatasGame1>().form, form);
            GameSet(ref form.questsCount, GameAssetChild(form.gameObject, "QuestsCount", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
            GameSet(ref form.fillbar, GameAssetChild(form.gameObject, "FillBar", typeof(RectTransform), typeof(FillBar)).GetComponent<FillBar>());
            GameSet(ref form.helper, GameHelperChild(form.gameObject));
            GameSet(ref form.prefabSelection, EngineHost.CreatePrefab("Selection", typeof(Image)));
            form.image = new List<Image>();
            form.btn = new List<Button>();
            GameAnswerButtons(form.itemRoot, form.image, form.btn);
            return root;
        }

        static GameObject Game2Prefab()
        {
            GameObject root = EngineHost.CreatePrefab("Game2", typeof(RectTransform), typeof(Game_2.BindingDatasGame2));
            Game_2.Game2Form form = GameAssetChild(root, "Form", typeof(RectTransform), typeof(Game_2.Game2Form)).GetComponent<Game_2.Game2Form>();
            GameBackground(form.gameObject, ref form.bg, ref form.videoRoot);
            GameSet(ref root.GetComponent<Game_2.BindingDatasGame2>().form, form);
            GameSet(ref form.questsCount, GameAssetChild(form.gameObject, "QuestsCount", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
            GameSet(ref form.fillbar, GameAssetChild(form.gameObject, "FillBar", typeof(RectTransform), typeof(Game_2.FillBar_2)).GetComponent<Game_2.FillBar_2>());
            GameTimeBar(form.fillbar.progress);
            GameSet(ref form.fillbar.controller, root.GetComponent<Game_2.BindingDatasGame2>());
            GameSet(ref form.helper, GameHelperChild(form.gameObject));
            GameSet(ref form.prefabSelection, EngineHost.CreatePrefab("Selection", typeof(Image)));
            form.image = new List<Image>();
            form.btn = new List<Button>();
            GameAnswerButtons(form.itemRoot, form.image, form.btn);
            return root;
        }
    
        static GameObject Game3Prefab()
        {
            GameObject root = EngineHost.CreatePrefab("GameKeoTha", typeof(RectTransform), typeof(GameKeoThaController));
            GameKeoThaController game = root.GetComponent<GameKeoThaController>();
            GameSet(ref game.PlaceVungChon, GameAssetChild(root, "PlaceVungChon", typeof(RectTransform), typeof(Image), typeof(PlaceDropGameKeoTha)).transform);
            GameObject item = EngineHost.CreatePrefab("ItemGameKeoTha", typeof(RectTransform), typeof(Image), typeof(CanvasGroup), typeof(ItemDragDropGameKeoTha));
            GameAssetChild(item, "Value", typeof(RectTransform), typeof(Text));
            GameSet(ref game.ItemGameKeoThaPrefab, item);
            GameSet(ref game.itemSelection, EngineHost.CreatePrefab("Selection", typeof(RectTransform), typeof(Image)));
            GameSet(ref game.Progress, GameAssetChild(root, "Progress", typeof(RectTransform)));
            GameAssetChild(game.Progress, "Left", typeof(Slider));
            GameAssetChild(game.Progress, "Right", typeof(Slider));
            GameSet(ref game.HandGuide, EngineHost.CreatePrefab("HandGuide", typeof(RectTransform)));
            GameSet(ref game.CircleGuide, EngineHost.CreatePrefab("CircleGuide", typeof(SpriteRenderer)));
            GameSet(ref game.LineRender, EngineHost.CreatePrefab("LineRender", typeof(LineRenderer)));
            GameSet(ref game.VideoNen, GameAssetChild(root, "VideoNen", typeof(RawImage), typeof(VideoPlayer)).GetComponent<RawImage>());
            return root;
        }

        static GameObject Game4Prefab()
        {
            GameObject root = EngineHost.CreatePrefab("Game4", typeof(RectTransform), typeof(Game_4.BindingDatasGame4));
            Game_4.Game4Form form = GameAssetChild(root, "Form", typeof(RectTransform), typeof(Game_4.Game4Form)).GetComponent<Game_4.Game4Form>();
            GameBackground(form.gameObject, ref form.bg, ref form.videoRoot);
            GameSet(ref root.GetComponent<Game_4.BindingDatasGame4>().form, form);
            GameSet(ref form.main, GameAssetChild(form.gameObject, "Main", typeof(RectTransform), typeof(Image)));
            GameSet(ref form.fillbar, GameAssetChild(form.gameObject, "FillBar", typeof(RectTransform), typeof(Game_4.FillBar_4)).GetComponent<Game_4.FillBar_4>());
            GameTimeBar(form.fillbar.progress);
            GameSet(ref form.fillbar.controller, root.GetComponent<Game_4.BindingDatasGame4>());
            GameSet(ref form.helper, GameHelperChild(form.gameObject));
            GameSet(ref form.rootPre, GameAssetChild(form.gameObject, "RootPrepare", typeof(RectTransform), typeof(Game_4.RootPrepare)).GetComponent<Game_4.RootPrepare>());
            GameSet(ref form.rootRes, GameAssetChild(form.gameObject, "RootResult", typeof(RectTransform), typeof(Game_4.RootResult)).GetComponent<Game_4.RootResult>());
            GameSet(ref form.rootPre.managerGame, root.GetComponent<Game_4.BindingDatasGame4>());
            GameSet(ref form.rootPre.result, form.rootRes);
            GameSet(ref form.rootRes.prepare, form.rootPre);
            GameObject pre = EngineHost.CreatePrefab("Touch", typeof(RectTransform), typeof(Image), typeof(Game_4.PrefControl));
            GameSet(ref pre.GetComponent<Game_4.PrefControl>().partLetter, GameAssetChild(pre, "Letter", typeof(RectTransform), typeof(Image)));
            GameSet(ref form.prefabPre, pre);
            GameSet(ref form.prefabRes, EngineHost.CreatePrefab("Result", typeof(RectTransform), typeof(Image)));
            GameSet(ref form.prefabSelection, EngineHost.CreatePrefab("Selection", typeof(RectTransform), typeof(Image)));
            return root;
        }
    }
}
