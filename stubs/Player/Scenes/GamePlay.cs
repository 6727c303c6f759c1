// Stand-in for the scene file GamePlay (the code's own test screen: open an exercise by its id, or a story from
// a link): its root objects and Inspector values.
using UnityEngine;
using UnityEngine.UI;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("GamePlay")]
        static void GamePlay()
        {
            GameObject canvas = Canvas("Canvas");
            GameObject camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            GameManager manager = Child<GameManager>(canvas, "GameManager");
            manager.Loadding = Child<RectTransform>(canvas, "Loadding").gameObject;
            manager.Loadding.SetActive(false);
            manager.inputIdGame = Child<InputField>(canvas, "InputIdGame");
            manager.ErrorIdGame = Child<Text>(canvas, "ErrorIdGame");
            TestGame test = Child<TestGame>(canvas, "TestGame");
            test.inputFieldIdGame = manager.inputIdGame;
            TestGameCtr story = Child<TestGameCtr>(canvas, "TestGameCtr");
            story.mTextLink = Child<TMPro.TMP_InputField>(canvas, "TextLink");
            story.mStoryGamePref = EngineHost.CreatePrefab("StoryGameCtrl", typeof(RectTransform), typeof(StoryGame.StoryCtrl));
            story.mListGameObj = Child<RectTransform>(canvas, "ListGame").gameObject;
        }
    }
}
