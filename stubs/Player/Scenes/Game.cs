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

            GameObject managerObject = new GameObject("GameManager", typeof(RectTransform), typeof(Canvas));   // the games' canvas (their drags read its scale)
            StatusManagerWhilePlayingGame manager = managerObject.AddComponent<StatusManagerWhilePlayingGame>();
            manager.gameRoot = Child<RectTransform>(managerObject, "GameRoot");
            manager.canvas_2 = Child<Canvas>(managerObject, "Canvas2").transform;
            manager.buttonPause = Child<Button>(managerObject, "ButtonPause").gameObject;
            manager.buttonPause.AddComponent<Image>();   // the story greys it
            manager.btnBack = Child<Button>(managerObject, "ButtonBack").gameObject;
            manager.mCheatNextBtn = Child<Button>(managerObject, "ButtonNext").gameObject;   // its listener (NextStep) is wired in the Inspector
            manager.buttonPause.tag = "BtnPause";   // the flash cards, presentation and story look them up by tag
            manager.btnBack.tag = "BtnBackActivity";
            Child<RectTransform>(manager.btnBack, "Icon");   // child 0: shown only for the first video
            manager.mDefaultCamera = camera;
            manager.mDefaultCanvas = canvas;
            manager.PanelLiveClass = LiveClassPanel(managerObject, manager.gameRoot.gameObject); // HomeLiveClass.cs
            manager.panelQuitPrefab = GamePanelQuitPrefab();
            manager.GameType = GameTypePrefabs();
            foreach (CharacterID.TypeChar c in Enum.GetValues(typeof(CharacterID.TypeChar)))
            {
                while (manager.listCharacter.Count <= (int)c) manager.listCharacter.Add(null);
                manager.listCharacter[(int)c] = EngineHost.CreatePrefab(c.ToString(), typeof(RectTransform), typeof(CanvasGroup), typeof(SkeletonGraphic));   // a Spine character
            }

            // the sound list of the SoundManager (built in SplashScene) holds the iSpeak "say it louder" clip and the guide's voice
            SoundManager sound = SoundManager.instance;
            // Without a SoundManager instance or its clip list, no clips are added.
            if (sound != null && sound.clipFx != null)
                foreach (string clip in new[] { sound.DOC_TO_RO_RANG, sound.ISPEAK_GUIDE_GAME })
                    if (clip != null && !sound.clipFx.Exists(c => c != null && c.name == clip))
                        sound.clipFx.Add(AudioClip.Create(clip, 44100, 1, 44100, false));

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
            // Indices 0 to 16 give 17 slots; the codes not filled below (0, 5, 6, 9, 10 and 11)
            // stay null.
            for (int i = 0; i <= 16; i++) types.Add(null);
            types[1] = Game1Prefab();
            types[2] = Game2Prefab();
            types[3] = Game3Prefab();
            types[4] = Game4Prefab();
            types[7] = GameVideoPrefab("VideoGame");
            types[16] = GameVideoPrefab("VideoKaraoke");
            types[8] = GameSpeechPrefab();
            types[12] = Game12Prefab();
            types[13] = Game13Prefab();
            types[14] = GameFlashCardPrefab();
            types[15] = GamePresentationPrefab();
            EngineHost.ResourcePrefabs["GameVietChuNew_Resource"] = GameLetterWritingPrefab(); // type 6 loads it from Resources
            EngineHost.ResourcePrefabs["GameVietChuNew_Resource"].SetActive(false);
            StoryConfetti();
            foreach (GameObject g in types) if (g != null) g.SetActive(false);
            return types;
        }

        /// <summary>The confetti a story's end page loads from Resources (EndPageCtrl): its particles and their renderer.</summary>
        internal static void StoryConfetti()
        {
            EngineHost.ResourcePrefabs["ConfettiBlastRainbow"] = EngineHost.CreatePrefab("ConfettiBlastRainbow", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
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
            // Both the old and the new value are reduced to their GameObject, whether they are a
            // GameObject or a Component; the old one is destroyed only when it is a different
            // object, so a field set to the object it already holds keeps it.
            GameObject old = field as GameObject ?? (field as Component)?.gameObject;
            GameObject now = value as GameObject ?? (value as Component)?.gameObject;
            // DestroyImmediate removes the placeholder at once, whereas Destroy in Unity waits for
            // the end of the frame, so later child-index lookups during the same build no longer
            // see it.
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
            // Only videoRoot is hidden; its Video child keeps its own active flag and shows as
            // soon as videoRoot is activated.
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
            // Always four answers, Answer0 to Answer3, so images[i] and buttons[i] belong to the
            // same object.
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
            // form.itemRoot is not set in this builder, so GameAnswerButtons relies on the field
            // already holding an object when the form is added.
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
            // fillbar.progress is likewise taken as it stands, and GameTimeBar puts Left and Right
            // under it as children 0 and 1.
            GameTimeBar(form.fillbar.progress);
            // The fill bar's controller is the same BindingDatasGame2 component as the root's, not
            // a second copy.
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

        /// <summary>A video step (types 7 and 16): Video_Game is the root, tagged Video (the part hides the pause button
        /// on it, pause and continue take the VideoPlayer from its child 0); the VideoPlayer with its RawImage is child 0,
        /// its length Text child 0 of that.</summary>
        static GameObject GameVideoPrefab(string name)
        {
            GameObject root = EngineHost.CreatePrefab(name, typeof(RectTransform), typeof(VideoGame));
            root.tag = "Video";
            VideoGame game = root.GetComponent<VideoGame>();
            // Video_Game is the root itself, so the placeholder that the field held is destroyed
            // and the root, a different object, stays.
            GameSet(ref game.Video_Game, root);
            GameObject video = GameAssetChild(root, "Video", typeof(RectTransform), typeof(RawImage), typeof(VideoPlayer));
            video.transform.SetAsFirstSibling();   // before the placeholders of VideoGame's own fields
            video.GetComponent<VideoPlayer>().targetTexture = new RenderTexture(1920, 1080, 0);
            GameAssetChild(video, "Length", typeof(RectTransform), typeof(Text));
            return root;
        }

        /// <summary>The pronunciation step (type 8): GameISpeakManager on the root, GameSpeechController below it.</summary>
        static GameObject GameSpeechPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("GameISpeak", typeof(RectTransform), typeof(GameISpeakManager));
            GameISpeakManager manager = root.GetComponent<GameISpeakManager>();
            GameSet(ref manager.guide, GameAssetChild(root, "Guide", typeof(RectTransform), typeof(ISpeakTutorialController)));
            // The guide starts hidden while its Owl and number children are still built under it.
            manager.guide.SetActive(false);
            // the guide (the first three iSpeak steps in the Vietnamese build): the owl talks, a 3-2-1 countdown starts the first step
            ISpeakTutorialController tutorial = manager.guide.GetComponent<ISpeakTutorialController>();
            GameSet(ref tutorial.owl, GameAssetChild(manager.guide, "Owl", typeof(RectTransform), typeof(Animator)));
            // Number1 to Number3 are appended in order, so imgNum[0] shows 1; imgNum is not
            // created here, so Add relies on the field already holding a list.
            for (int i = 1; i <= 3; i++) tutorial.imgNum.Add(GameAssetChild(manager.guide, "Number" + i, typeof(RectTransform), typeof(Image)).GetComponent<Image>());
            GameSpeechController game = GameAssetChild(root, "Speech", typeof(RectTransform), typeof(GameSpeechController)).GetComponent<GameSpeechController>();
            GameSet(ref manager.gameplay, game.gameObject);
            GameObject form = game.gameObject;
            GameSet(ref game.item, GameAssetChild(form, "Item", typeof(RectTransform), typeof(Image)).GetComponent<Image>());
            GameSet(ref game.Round, GameAssetChild(form, "Round", typeof(RectTransform), typeof(Text)).GetComponent<Text>());
            GameSet(ref game.ConHayDocTo, GameAssetChild(form, "SpeakAgain", typeof(RectTransform), typeof(Text)));
            GameSet(ref game.Progress, GameAssetChild(form, "Progress", typeof(RectTransform)));
            GameTimeBar(game.Progress);
            GameSet(ref game.Video, GameAssetChild(form, "Video", typeof(RectTransform)));
            GameAssetChild(game.Video, "Player", typeof(RectTransform), typeof(RawImage), typeof(VideoPlayer)).GetComponent<VideoPlayer>().targetTexture = new RenderTexture(1920, 1080, 0);
            game.Video.SetActive(false);
            // Voice: three rings (children 0-2)
            GameSet(ref game.Voice, GameAssetChild(form, "Voice", typeof(RectTransform)));
            for (int i = 0; i < 3; i++) GameAssetChild(game.Voice, "Ring" + i, typeof(RectTransform), typeof(UnityEngine.UI.ProceduralImage.ProceduralImage));
            // the microphone button: 0 fill, 1, 2 done, 3 thinking dots (3), 4 sound bars (7), 5 hint
            GameSet(ref game.btnVoice, GameAssetChild(form, "BtnVoice", typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>());
            GameAssetChild(game.btnVoice.gameObject, "Fill", typeof(RectTransform), typeof(UnityEngine.UI.ProceduralImage.ProceduralImage));
            GameAssetChild(game.btnVoice.gameObject, "Icon", typeof(RectTransform));
            GameAssetChild(game.btnVoice.gameObject, "Done", typeof(RectTransform));
            GameObject dots = GameAssetChild(game.btnVoice.gameObject, "Dots", typeof(RectTransform));
            for (int i = 0; i < 3; i++) GameAssetChild(dots, "Dot" + i, typeof(RectTransform), typeof(UnityEngine.UI.ProceduralImage.ProceduralImage));
            GameObject bars = GameAssetChild(game.btnVoice.gameObject, "Bars", typeof(RectTransform));
            for (int i = 0; i < 7; i++) GameAssetChild(bars, "Bar" + i, typeof(RectTransform));
            GameAssetChild(game.btnVoice.gameObject, "Hint", typeof(RectTransform));
            GameSet(ref game.LopPhu, GameAssetChild(form, "Cover", typeof(RectTransform)));
            // the score panel: star point (0) and owl (1); the 100 mark with its picture
            GameSet(ref game.Panel100Diem, GameAssetChild(form, "Panel100", typeof(RectTransform)));
            GameAssetChild(game.Panel100Diem, "StarPoint", typeof(RectTransform));   // moved out at start, so the owl is then child 1
            GameAssetChild(game.Panel100Diem, "Mark", typeof(RectTransform));
            GameSet(ref game.ObjOwl, GameAssetChild(game.Panel100Diem, "Owl", typeof(RectTransform)).transform);
            GameSet(ref game.Obj100d, GameAssetChild(form, "Mark100", typeof(RectTransform)).transform);
            GameAssetChild(game.Obj100d.gameObject, "Picture", typeof(RectTransform), typeof(UnityEngine.UI.ProceduralImage.ProceduralImage));
            GameSet(ref game.pointMoveToOwl, GameAssetChild(form, "OwlTarget", typeof(RectTransform)).transform);
            GameSet(ref game.PointPhaoHoaGiay, GameAssetChild(form, "ConfettiPoint", typeof(RectTransform)).transform);
            GameSet(ref game.ParticleStarPrefab, EngineHost.CreatePrefab("Stars", typeof(RectTransform), typeof(starFxController)));
            GameSet(ref game.ParticlePhaoGiay, EngineHost.CreatePrefab("Confetti", typeof(RectTransform)));
            return root;
        }

        /// <summary>The letter-writing step (type 6, Resources "GameVietChuNew_Resource").</summary>
        static GameObject GameLetterWritingPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("GameVietChuNew_Resource", typeof(RectTransform), typeof(NumberController));
            NumberController game = root.GetComponent<NumberController>();
            GameAssetChild(root, "Characters", typeof(RectTransform));   // child 0: the characters stand here
            GameSet(ref game.bg, GameAssetChild(root, "Bg", typeof(RectTransform), typeof(Image)).GetComponent<Image>());
            GameSet(ref game.videoNen, GameAssetChild(root, "VideoNen", typeof(RectTransform), typeof(RawImage), typeof(VideoPlayer)).GetComponent<RawImage>());
            game.videoNen.gameObject.SetActive(false);
            GameSet(ref game.Round, GameAssetChild(root, "Round", typeof(RectTransform), typeof(Text)).GetComponent<Text>());
            GameSet(ref game.Progress, GameAssetChild(root, "Progress", typeof(RectTransform)));
            GameTimeBar(game.Progress);
            GameSet(ref game.DotPrefab, EngineHost.CreatePrefab("Dot", typeof(RectTransform), typeof(Image)));
            // one letter shape, at the index of "a": 0 the letter (0 guides per stroke, 1 drawn dots), 1 the
            // stroke points (BallCheck dots, the first pressed, the next passed over), 2 the starts (the pen the
            // mouse drags), 3 the ends
            GameObject letter = EngineHost.CreatePrefab("Letter_a", typeof(RectTransform));
            GameObject shape = GameAssetChild(letter, "Shape", typeof(RectTransform), typeof(Image));
            GameAssetChild(GameAssetChild(shape, "Guides", typeof(RectTransform)), "Stroke0", typeof(RectTransform));
            GameAssetChild(shape, "Dots", typeof(RectTransform));
            GameObject points = GameAssetChild(GameAssetChild(letter, "Points", typeof(RectTransform)), "Stroke0", typeof(RectTransform));
            for (int i = 0; i < 2; i++) GameAssetChild(points, "Point" + i, typeof(RectTransform), typeof(Image), typeof(BoxCollider2D), typeof(BallCheck));
            GameAssetChild(GameAssetChild(GameAssetChild(letter, "Starts", typeof(RectTransform)), "Stroke0", typeof(RectTransform)), "Pen", typeof(RectTransform), typeof(BoxCollider2D), typeof(DragCheck));
            GameAssetChild(GameAssetChild(letter, "Ends", typeof(RectTransform)), "Stroke0", typeof(RectTransform));
            game.listObjectWordPrefab = new List<GameObject> { letter };
            return root;
        }

        /// <summary>The reading step (type 12): a choose-the-picture form with a 10-second bar.</summary>
        static GameObject Game12Prefab()
        {
            GameObject root = EngineHost.CreatePrefab("Game12", typeof(RectTransform), typeof(BindingDatasGame12));
            BindingDatasGame12 game = root.GetComponent<BindingDatasGame12>();
            Game12Form form = GameAssetChild(root, "Form", typeof(RectTransform), typeof(Game12Form)).GetComponent<Game12Form>();
            GameBackground(form.gameObject, ref form.bg, ref form.videoRoot);
            GameSet(ref game.form, form);
            GameSet(ref form.questsCount, GameAssetChild(form.gameObject, "QuestsCount", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
            GameSet(ref form.fillbar, GameAssetChild(form.gameObject, "FillBar", typeof(RectTransform), typeof(FillBar_12)).GetComponent<FillBar_12>());
            GameTimeBar(form.fillbar.progress);
            GameSet(ref form.fillbar.controller, game);
            GameSet(ref form.helper, GameHelperChild(form.gameObject));
            GameSet(ref form.prefabSelection, EngineHost.CreatePrefab("Selection", typeof(Image)));
            form.image = new List<Image>();
            form.btn = new List<Button>();
            GameAnswerButtons(form.itemRoot, form.image, form.btn);
            return root;
        }

        /// <summary>Type 13: tap the right pictures (Item: Image, Button, ItemGame2New), with characters and
        /// selections in their own layers (the code orders the layers from sibling index 2).</summary>
        static GameObject Game13Prefab()
        {
            GameObject root = EngineHost.CreatePrefab("Game2New", typeof(RectTransform), typeof(Game2NewController));
            Game2NewController game = root.GetComponent<Game2NewController>();
            GameSet(ref game.bg, GameAssetChild(root, "Bg", typeof(RectTransform), typeof(Image)).GetComponent<Image>());
            GameSet(ref game.VideoNen, GameAssetChild(root, "VideoNen", typeof(RectTransform), typeof(RawImage), typeof(VideoPlayer)).GetComponent<RawImage>());
            game.VideoNen.gameObject.SetActive(false);
            // After Bg (0) and VideoNen (1), Items, Characters and Selections take sibling indices
            // 2, 3 and 4, which is where the layer order starts.
            GameSet(ref game.ItemTranform, GameAssetChild(root, "Items", typeof(RectTransform)).transform);
            GameSet(ref game.CharacterTransform, GameAssetChild(root, "Characters", typeof(RectTransform)).transform);
            GameSet(ref game.SlectionTranform, GameAssetChild(root, "Selections", typeof(RectTransform)).transform);
            GameSet(ref game.Round, GameAssetChild(root, "Round", typeof(RectTransform), typeof(Text)).GetComponent<Text>());
            GameSet(ref game.progressBar, GameAssetChild(root, "Progress", typeof(RectTransform)));
            GameTimeBar(game.progressBar);
            GameSet(ref game.Item, EngineHost.CreatePrefab("Item", typeof(RectTransform), typeof(Image), typeof(Button), typeof(ItemGame2New)));
            GameSet(ref game.itemSelection, EngineHost.CreatePrefab("Selection", typeof(RectTransform), typeof(Image)));
            GameSet(ref game.FingerGuide, EngineHost.CreatePrefab("FingerGuide", typeof(RectTransform), typeof(Image)));
            return root;
        }

        /// <summary>Type 14: flash cards, one page each (child 0: Image and AudioSource) in a ScrollSnap's content.</summary>
        static GameObject GameFlashCardPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("FlashCards", typeof(RectTransform), typeof(GameFlashCardManager));
            GameFlashCardManager game = root.GetComponent<GameFlashCardManager>();
            GameObject scroll = GameAssetChild(root, "Scroll", typeof(RectTransform), typeof(ScrollRect), typeof(UnityEngine.UI.Extensions.ScrollSnap));
            GameSet(ref game.ParentImagesContent, GameAssetChild(scroll, "Content", typeof(RectTransform)));
            // The ScrollRect's content is the same Content object that the manager fills, so pages
            // added there scroll with the snap.
            scroll.GetComponent<ScrollRect>().content = game.ParentImagesContent.GetComponent<RectTransform>();
            GameObject card = EngineHost.CreatePrefab("Card", typeof(RectTransform));
            GameAssetChild(card, "Picture", typeof(RectTransform), typeof(Image), typeof(AudioSource));
            GameSet(ref game.imageContentPrefab, card);
            GameSet(ref game.btnPrev, GameAssetChild(root, "BtnPrev", typeof(RectTransform), typeof(Image), typeof(Button)));
            game.btnPrev.GetComponent<Button>().interactable = false; // off on the first card, as the code leaves it there
            return root;
        }

        /// <summary>Type 15: the presentation (its question read by the AudioSource on the root, a picture per
        /// video that opens VideoGameTT).</summary>
        static GameObject GamePresentationPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("ThuyetTrinh", typeof(RectTransform), typeof(AudioSource), typeof(GameThuyetTrinhManager));
            GameThuyetTrinhManager game = root.GetComponent<GameThuyetTrinhManager>();
            GameSet(ref game.textQuestion, GameAssetChild(root, "Question", typeof(RectTransform), typeof(Text)).GetComponent<Text>());
            GameSet(ref game.ParentImagesContent, GameAssetChild(root, "Pictures", typeof(RectTransform)));
            GameSet(ref game.ImgVideoPrefab, EngineHost.CreatePrefab("Picture", typeof(RectTransform), typeof(Image), typeof(Button)));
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
            // RootPrepare and RootResult point at each other and at the game's binding, so each
            // side can reach the other and the manager.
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
