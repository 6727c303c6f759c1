// Stand-in for the scene file Math (the maths course): its root objects, prefabs and Inspector values.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("Math")]
        static void Math()
        {
            GameObject canvas = Canvas("Canvas");
            CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();
            Root<FullScreen>("FullScreen").scalers = new[] { scaler };

            // MathManager first: its Start registers ConfigMath, which MathUIManager's Start then calls.
            MathManager math = Child<MathManager>(canvas, "MathManager");
            MathSet(math, "timeAutoNextPart", 5);
            math.canvasPopup = canvas.transform;
            MathSet(math, "Canvas2", canvas);
            GameObject animStar = new GameObject("AnimStar", typeof(RectTransform));
            animStar.transform.SetParent(canvas.transform, false);
            MathSet(math, "animStar", animStar);

            GameObject lessonPrefab = EngineHost.CreatePrefab("Lesson", typeof(RectTransform), typeof(MathLesson));
            MathSet(lessonPrefab.GetComponent<MathLesson>(), "StarsEnable", MathPrefabChildren(lessonPrefab, "Star", 3));
            math.lessonPrefab = lessonPrefab;
            GameObject partPrefab = EngineHost.CreatePrefab("Part", typeof(RectTransform), typeof(MathPart));
            MathSet(partPrefab.GetComponent<MathPart>(), "StartsEnable", MathPrefabChildren(partPrefab, "Star", 3));
            math.partPrefab = partPrefab;

            // The microphone pop-up: child 0 holds the buttons, 2 = continue into the part, 3 = close.
            GameObject micPopup = EngineHost.CreatePrefab("PopupQuyenTruyCapMicro", typeof(RectTransform));
            GameObject micBody = MathPrefabChildren(micPopup, "Body", 1)[0];
            for (int i = 0; i < 4; i++) MathPrefabChild(micBody, "Child" + i, i >= 2 ? typeof(Button) : typeof(Image));
            math.popupQuyenTruyCapMicro = micPopup;

            // The lesson road: slots under a background inside the scrolled list.
            MathListScrollView scroll = Child<MathListScrollView>(canvas, "LessonScrollView");
            scroll.gameObject.AddComponent<CustomScrollSnap>();
            math.gameListScrollView = scroll;
            GameObject road = new GameObject("Road", typeof(RectTransform));
            road.transform.SetParent(scroll.transform, false);
            math.mathLessonRectTransform = new List<RectTransform>();
            for (int i = 0; i < 10; i++)
            {
                GameObject slot = new GameObject("Slot" + i, typeof(RectTransform));
                slot.transform.SetParent(road.transform, false);
                math.mathLessonRectTransform.Add((RectTransform)slot.transform);
            }

            // The four level cards of the level panel, levels 1..4 in order.
            math.mathLevels = new List<MathLevel>();
            for (int i = 1; i <= 4; i++)
            {
                MathLevel level = Child<MathLevel>(canvas, "Level" + i);
                level.level = i;
                math.mathLevels.Add(level);
            }
            math.horizontalSnap = Child<ScrollHorizontalSnap>(canvas, "PartScrollView");

            MathUIManager ui = Child<MathUIManager>(canvas, "MathUIManager");
            MathSet(ui, "PanelPopUpLock", EngineHost.CreatePrefab("PanelPopUpLock", typeof(RectTransform), typeof(MathPopup)));
            MathSet(ui, "PanelLevelLock", EngineHost.CreatePrefab("PanelLevelLock", typeof(RectTransform), typeof(MathPopup)));
        }

        static void MathSet(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        static GameObject MathPrefabChild(GameObject prefab, string name, params Type[] components)
        {
            GameObject child = EngineHost.CreatePrefab(name, components);
            child.transform.SetParent(prefab.transform, false);
            return child;
        }

        static List<GameObject> MathPrefabChildren(GameObject prefab, string name, int count)
        {
            var list = new List<GameObject>();
            for (int i = 0; i < count; i++) list.Add(MathPrefabChild(prefab, name + i, typeof(RectTransform)));
            foreach (GameObject g in list) g.SetActive(false);
            return list;
        }
    }
}
