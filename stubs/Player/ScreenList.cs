// Stand-in for what the player's window shows: the screen command lists the loaded scenes and each active object that
// shows a text or takes a touch (a UI control, a collider, a pointer-handler script) or is a UI panel with game
// scripts, with its path, its text, what it is, and its game scripts named as click names them (Type[index]).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PlayerStandIn
{
    public static class ScreenList
    {
        public static void Print()
        {
            var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt)
                .Select(s => s.name + (s == SceneManager.GetActiveScene() ? " (active)" : ""));
            Debug.Log("[screen] scenes: " + string.Join(", ", scenes));
            var counts = new Dictionary<System.Type, int>();
            foreach (GameObject g in Targets.ActiveObjects())
            {
                var what = new List<string>();
                var scripts = new List<string>();
                string text = null;
                foreach (Component c in g.GetComponents<Component>())
                {
                    if (c is Behaviour b && !b.enabled) continue;
                    if (c is Selectable s)
                        what.Add(Kind(s) + (s.IsInteractable() ? "" : " (not interactable)"));
                    else if (c is Collider || c is Collider2D)
                        what.Add("collider");
                    if (c is Graphic || c is Selectable)
                        text = text ?? c.GetType().GetProperty("text")?.GetValue(c) as string;
                    if (c is EventTrigger)
                        what.Add("event trigger");
                    string space = c.GetType().Namespace ?? "";
                    if (c is MonoBehaviour && !space.StartsWith("UnityEngine") && !space.StartsWith("TMPro"))
                    {
                        counts.TryGetValue(c.GetType(), out int index);
                        counts[c.GetType()] = index + 1;
                        scripts.Add(c.GetType().FullName + "[" + index + "]");
                        if (c is IEventSystemHandler) what.Add("pointer handler");
                    }
                }
                // a UI object with game scripts is a panel or tile the code shows (the click command reaches it)
                if (what.Count == 0 && string.IsNullOrWhiteSpace(text) && !(scripts.Count > 0 && g.GetComponentInParent<Canvas>() != null)) continue;
                string shown = string.IsNullOrWhiteSpace(text) ? "" : "  \"" + Shorten(text) + "\"";
                Debug.Log(("[screen] " + Targets.PathOf(g) + shown + "  " + string.Join(", ", what.Concat(scripts))).TrimEnd());
            }
        }

        static string Kind(Selectable s)
        {
            if (s is Button) return "button";
            if (s is Toggle t) return "toggle " + (t.isOn ? "on" : "off");
            if (s is InputField || s.GetType().Name == "TMP_InputField") return "input field";
            return s.GetType().Name.ToLowerInvariant();
        }

        static string Shorten(string text)
        {
            text = text.Replace("\n", " ").Trim();
            return text.Length > 60 ? text.Substring(0, 57) + "..." : text;
        }
    }
}
