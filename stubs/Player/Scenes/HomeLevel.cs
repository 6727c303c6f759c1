// Stand-in for the scene file HomeLevel (the level picker): its root objects and Inspector values.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("HomeLevel")]
        static void HomeLevel()
        {
            GameObject canvas = Canvas("Canvas");
            PanelLevel panel = Child<PanelLevel>(canvas, "PanelLevel");
            panel.PanelLevelDetail = ChildObject(panel.gameObject, "PanelLevelDetail");
            panel.PanelListLevel = ChildObject(panel.gameObject, "PanelListLevel");
            var levels = new List<GameObject>();
            var details = new List<GameObject>();
            var songs = new TMP_Text[5];
            var words = new TMP_Text[5];
            var percents = new TMP_Text[5];
            for (int i = 0; i < 5; i++)
            {
                // a level button: child 2 holds the vocabulary count, child 3 the song count (PanelLevel.SetValue)
                Home_Level level = Child<Home_Level>(panel.PanelListLevel, "Level" + (i + 1));
                ChildObject(level.gameObject, "Bg");
                ChildObject(level.gameObject, "Name");
                level.numberVoca = Tmp(ChildObject(level.gameObject, "Vocabulary"), "Count");
                level.numberSten = Tmp(ChildObject(level.gameObject, "Sentences"), "Count");
                level.numberVocaInDetail = Tmp(panel.PanelLevelDetail, "Vocabulary" + (i + 1));
                level.numberStenInDetail = Tmp(panel.PanelLevelDetail, "Sentences" + (i + 1));
                levels.Add(level.gameObject);
                GameObject detail = ChildObject(panel.PanelLevelDetail, "Detail" + (i + 1));
                detail.SetActive(false);
                details.Add(detail);
                songs[i] = Tmp(detail, "Songs");
                words[i] = Tmp(detail, "Words");
                percents[i] = Tmp(detail, "Percent");
            }
            panel.listLevel = levels;
            panel.listbuttonLevel = levels.ToArray();
            panel.listLevelDetail = details;
            panel.lvBaihat = songs;
            panel.lvTuvung = words;
            panel.lvPercent = percents;

            GameObject item = EngineHost.CreatePrefab("ItemListLevel", typeof(RectTransform), typeof(ItemLevel));
            item.GetComponent<ItemLevel>().textTitle = PrefabChild(item, "Title", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
            item.GetComponent<ItemLevel>().textContent = PrefabChild(item, "Content", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
            typeof(PanelLevel).GetField("ItemListLevelPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(panel, item);
        }

        static TMP_Text Tmp(GameObject parent, string name)
        {
            return Child<TextMeshProUGUI>(parent, name);
        }
    }
}
