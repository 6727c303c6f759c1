// Stand-in for the Unity engine: the pointer part of the standalone input module. It sends a press, a move and a
// release to the object the caller names (nothing is drawn here, so the caller says what lies under the pointer, and a
// raycast returns that), with the PointerEventData filled as the module fills it. The pointer's screen point is the
// object's position (an overlay canvas's world point, or a world object through the main camera); no layout is done,
// so it is rough.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        static PointerEventData s_Mouse;
        static GameObject s_Over, s_Carried;

        static PointerInput() { EngineHost.OnReset += () => { s_Mouse = null; s_Over = s_Carried = null; }; }

        /// <summary>The pointer is now over that object, dragging the other along (the mouse's press and move).</summary>
        internal static void Over(GameObject over, GameObject carried) { s_Over = over; s_Carried = carried; }

        /// <summary>A raycast: the objects under the pointer (in that raycaster's canvas, if one is given), the one it is
        /// over first, then the one it drags along. Nothing is drawn, so they are the ones the input put it over.</summary>
        internal static void Raycast(BaseRaycaster module, Vector2 position, List<RaycastResult> results)
        {
            foreach (GameObject g in new[] { s_Over, s_Carried })
                if (g != null && g.activeInHierarchy && (module == null || g.transform.IsChildOf(module.transform)))
                    results.Add(Hit(g, position, module));
        }

        static RaycastResult Hit(GameObject g, Vector2 position, BaseRaycaster module)
        {
            return new RaycastResult { gameObject = g, module = module, screenPosition = position, worldPosition = g.transform.position };
        }

        /// <summary>The left button goes down over that object: enter, down, and the drag handler is readied.</summary>
        public static PointerEventData Down(GameObject over)
        {
            if (s_Mouse == null) s_Mouse = new PointerEventData(EventSystem.current) { pointerId = -1 };
            PointerEventData data = s_Mouse;
            data.button = PointerEventData.InputButton.Left;
            MoveTo(data, over);
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
            GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            data.pointerPress = pressed != null ? pressed : click;
            data.rawPointerPress = over;
            data.pointerClick = click;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            return data;
        }

        /// <summary>The held pointer moves over that object: exit and enter, then begin drag (once) and drag.</summary>
        public static void Move(PointerEventData data, GameObject over)
        {
            MoveTo(data, over);
            if (data.pointerDrag == null) return;
            if (!data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            if (data.pointerPress != data.pointerDrag)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
            }
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        }

        /// <summary>The button comes up over that object: up, click (if over what was pressed), drop on what lies
        /// under it, end drag.</summary>
        public static void Up(PointerEventData data, GameObject over)
        {
            MoveTo(data, over);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.pointerClick == click && data.eligibleForClick)
                ExecuteEvents.Execute(data.pointerClick, data, ExecuteEvents.pointerClickHandler);
            if (data.pointerDrag != null && data.dragging)
                ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            data.pointerClick = null;
            if (data.pointerDrag != null && data.dragging)
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            data.pointerDrag = null;
        }

        /// <summary>The pointer's position, delta and raycast for that object, with exit and enter sent to the
        /// objects it leaves and enters (up to their common parent).</summary>
        static void MoveTo(PointerEventData data, GameObject over)
        {
            Vector2 position = ScreenPoint(over);
            data.delta = position - data.position;
            data.position = position;
            Over(over, null);
            data.pointerCurrentRaycast = Hit(over, position, null);
            if (data.pointerEnter == over) return;
            var entered = new List<GameObject>();
            for (Transform t = over.transform; t != null; t = t.parent) entered.Add(t.gameObject);
            for (Transform t = data.pointerEnter != null ? data.pointerEnter.transform : null; t != null && !entered.Contains(t.gameObject); t = t.parent)
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
            GameObject left = data.pointerEnter;
            data.pointerEnter = over;
            foreach (GameObject g in entered)
            {
                if (left != null && left.transform.IsChildOf(g.transform)) break;
                ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler);
            }
        }

        static Vector2 ScreenPoint(GameObject g)
        {
            Vector3 world = g.transform.position;
            Camera camera = g.transform is RectTransform ? null : Camera.main;
            return camera != null ? (Vector2)camera.WorldToScreenPoint(world) : new Vector2(world.x, world.y);
        }
    }
}
