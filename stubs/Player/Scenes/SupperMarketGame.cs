// Stand-in for the scene file SupperMarketGame (the supermarket world): the bundle loader, the game root where the
// lobby bundle is built, and the loading panel with the daily play counter.
using UnityEngine;
using UnityEngine.UI;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("SupperMarketGame")]
        static void SupperMarketGame()
        {
            GameObject canvas = Canvas("Canvas");
            GameObject camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            GameObject gameRoot = CtgNode(canvas, "GameRoot");

            MarketGamesLoader loader = Child<MarketGamesLoader>(canvas, "Loading");
            loader.panelLoading = LoadingPanel(loader.gameObject);
            loader.PanelPopUpPanelThongBao = EngineHost.CreatePrefab("PanelPopUpThongBao", typeof(PanelPopUpThongBaoUnLock));
            CtgSet(loader, "PanelOutOfPlayCategory", EngineHost.CreatePrefab("PanelOutOfNumCategory", typeof(PanelOutOfNumCategory)));
            CtgSet(loader, "PanelEarnPlayCategory", EarnPanel("PanelEarnPlayCategory"));
            CtgSet(loader, "PanelEarnEnoughCategory", EarnPanel("PanelEarnEnoughCategory"));
            CtgSet(loader, "GameRoot", gameRoot.transform);

            TestLoadGame.TestGameMng manager = Root<TestLoadGame.TestGameMng>("GameManager");
            manager.filesLoader = loader;
            CtgSet(manager, "_GameRoot", gameRoot);
        }
    }
}
