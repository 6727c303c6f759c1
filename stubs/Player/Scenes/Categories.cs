// Stand-in for the scene file Categories (the free-play library: video, story and game tabs): its root objects,
// the list panels with their tile prefabs, and the free-play panels.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("Categories")]
        static void Categories()
        {
            GameObject canvas = Canvas("Canvas");
            GameObject canvas2 = new GameObject("Canvas2", typeof(RectTransform), typeof(Canvas));
            LoadCategoryItem loader = Root<LoadCategoryItem>("LoadCategoryItem");
            loader.PopUp = EngineHost.CreatePrefab("PanelPopUpThongBao", typeof(PanelPopUpThongBaoUnLock));
            // The CanvasScaler goes on the shared PopupRoot canvas itself, so loader.Canvas and
            // the canvas from Canvas are one object.
            loader.Canvas = canvas.AddComponent<CanvasScaler>();

            CategoryManager manager = Child<CategoryManager>(canvas, "CategoryManager");
            manager.listDefault = Child<PanelCategoryListController>(manager.gameObject, "ListDefault");
            manager.detailList = Child<PanelCategoryDetailListController>(manager.gameObject, "DetailList");
            manager.detailList.itemCommon = VideoAndStoryTile();
            manager.detailList.itemGame = VideoAndStoryTile();
            CtgSet(manager, "PanelOutOfPlayCategory", EngineHost.CreatePrefab("PanelOutOfNumCategory", typeof(PanelOutOfNumCategory)));
            CtgSet(manager, "PanelEarnPlayCategory", EarnPanel("PanelEarnPlayCategory"));
            CtgSet(manager, "PanelEarnEnoughCategory", EarnPanel("PanelEarnEnoughCategory"));
            CtgSet(manager, "Canvas2", canvas2);

            // Video tab: two paged rows of tiles.
            GameObject list = manager.listDefault.gameObject;
            CategoryControllerByType video = Child<CategoryControllerByType>(list, "ScrollVideo");
            video.itemVideoAndStory = VideoAndStoryTile();
            video.contentReal1st = Row(video, 0);
            video.contentReal2nd = Row(video, 1);
            manager.listDefault.scrollVideo = video.gameObject;

            // Story tab: level buttons, a grid of story tiles and the detail panel.
            StoryListManger story = Child<StoryListManger>(list, "ScrollStory");
            CtgSet(story, "levelButtonsParent", Child<OnOffButtonsGroup>(story.gameObject, "Levels").transform);
            CtgSet(story, "levelButtonPrefab", EngineHost.CreatePrefab("LevelButton", typeof(LevelButton), typeof(OnOffButtons),
                typeof(Button), typeof(TextMeshProUGUI)));
            CtgSet(story, "storyPrefab", EngineHost.CreatePrefab("StoryItem", typeof(StoryItem), typeof(Button), typeof(ProceduralImage)));
            story.storyDetailPanel = Child<StoryDetailPanel>(canvas, "StoryDetailPanel").gameObject;
            story.storyDetailPanel.SetActive(false);
            manager.listDefault.scrollStory = story.gameObject;

            // Game tab: one row per group, each row a pool of game tiles.
            GameListScrollView games = Child<GameListScrollView>(list, "ScrollGame");
            GameObject rowPrefab = EngineHost.CreatePrefab("GameRow", typeof(ScrollRect), typeof(CategoryGameList));
            rowPrefab.GetComponent<CategoryGameList>().itemGamePrefab = EngineHost.CreatePrefab("GameTile",
                typeof(CategoryItemGameUnit), typeof(Button), typeof(ProceduralImage));
            games.scrollPrefab = rowPrefab;
            manager.listDefault.scrollGame = games.gameObject;

            video.gameObject.SetActive(false);
            story.gameObject.SetActive(false);
            games.gameObject.SetActive(false);
        }

        static GameObject VideoAndStoryTile()
        {
            GameObject tile = EngineHost.CreatePrefab("CategoryItem", typeof(CategoryItem), typeof(Button), typeof(Image));
            CategoryItem item = tile.GetComponent<CategoryItem>();
            item.spriteStatusLearnedOrNot = new System.Collections.Generic.List<Sprite> { new Sprite(), new Sprite() };
            return tile;
        }

        /// <summary>A horizontal row of CategoryControllerByType: a ScrollRect whose first child is its title.</summary>
        static GameObject Row(CategoryControllerByType owner, int index)
        {
            ScrollRect scroll = Child<ScrollRect>(owner.gameObject, "Row" + index);
            Child<TextMeshProUGUI>(scroll.gameObject, "Title");
            GameObject content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(scroll.transform, false);
            scroll.content = (RectTransform)content.transform;
            // The list is created on first use, so rows 0 and 1 enter it in that order and index i
            // of listChildScrollHor is row i.
            if (owner.listChildScrollHor == null) owner.listChildScrollHor = new System.Collections.Generic.List<ScrollRect>();
            owner.listChildScrollHor.Add(scroll);
            return content;
        }

        /// <summary>The earn-more panel: its icon shows the per-lesson reward (1 to 10) with one sprite per number.</summary>
        static GameObject EarnPanel(string name)
        {
            GameObject panel = EngineHost.CreatePrefab(name, typeof(PanelEarnPlayCategory));
            var sprites = new System.Collections.Generic.List<Sprite>();
            for (int i = 0; i < 10; i++) sprites.Add(new Sprite());
            CtgSet(panel.GetComponent<PanelEarnPlayCategory>(), "iconNumSprite", sprites);
            return panel;
        }

        /// <summary>A plain UI child object.</summary>
        static GameObject CtgNode(GameObject parent, string name)
        {
            GameObject node = new GameObject(name, typeof(RectTransform));
            node.transform.SetParent(parent.transform, false);
            return node;
        }

        /// <summary>Sets a private [SerializeField] as the Inspector does.</summary>
        static void CtgSet(object component, string field, object value)
        {
            // GetField searches public and non-public instance fields of the runtime type; a field
            // name that does not exist gives null here, and the SetValue call on it then throws.
            component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Public).SetValue(component, value);
        }
    }
}
