// Stand-in for the engine's event system: turns the player's input lines into the calls a touch would make.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PlayerStandIn
{
    public static class Commands
    {
        /// <summary>click Type.Method [arguments] | type Type.field text | wait seconds | say text | press object |
        /// drag object object | screen | key Name [seconds] | mouse [object [object [seconds]]] | touch object object |
        /// untouch object object (Targets.cs says how a type or an object is named)</summary>
        public static void Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            string verb = line.Split(' ')[0];
            string rest = line.Length > verb.Length ? line.Substring(verb.Length + 1).Trim() : "";
            try
            {
                switch (verb)
                {
                    case "wait": EngineHost.RunFor(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    case "say": EngineHost.Say(rest); break;
                    case "click": Click(rest); break;
                    case "type": TypeText(rest); break;
                    case "press": Press(rest); break;
                    case "drag": Drag(rest); break;
                    case "screen": ScreenList.Print(); break;
                    case "key": Key(rest); break;
                    case "mouse": Mouse(rest); break;
                    case "touch": Touch(rest, true); break;
                    case "untouch": Touch(rest, false); break;
                    default: Debug.LogError("Unknown command: " + line); break;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            EngineHost.Step();
        }

        public static void Click(string target)
        {
            (string spec, string rest) = Targets.FirstWord(target);
            int dot = spec.LastIndexOf('.');
            Component component = Targets.Component(spec.Substring(0, dot));
            string member = spec.Substring(dot + 1);
            var methods = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == member).ToList();
            // the words as arguments, or (as before) the rest of the line as a method's one argument
            (MethodInfo method, object[] arguments) = methods.Select(m => (m, Targets.Arguments(m, Targets.Words(rest))))
                .Concat(methods.Select(m => (m, rest.Length > 0 ? Targets.Arguments(m, new[] { rest }) : null)))
                .FirstOrDefault(c => c.Item2 != null);
            if (method == null) throw new ArgumentException("No " + component.GetType().Name + "." + member + " takes: " + rest);
            Debug.Log("click " + target);
            // Inside the next frame, as the event system runs: a scene load asked for there waits for the frame's end.
            EngineHost.Post(() =>
            {
                try { method.Invoke(component, arguments); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            });
        }

        public static void TypeText(string target)
        {
            (string spec, string text) = Targets.FirstWord(target);
            int dot = spec.LastIndexOf('.');
            Component component = Targets.Component(spec.Substring(0, dot));
            object field = component.GetType().GetField(spec.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(component);
            field.GetType().GetProperty("text").SetValue(field, text);
        }

        // key Name [seconds]: that key goes down in the next frame and is held that long (one frame if not said)
        public static void Key(string rest)
        {
            string[] parts = rest.Split(' ');
            KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[0], true);
            float seconds = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 0f;
            Debug.Log("key " + rest);
            EngineHost.PressKey(key, (int)Math.Ceiling(seconds / EngineHost.FrameStep - 1e-4));
        }

        // mouse [object [object [seconds]]]: a left-button tap on the screen, or over that object (dragged onto the other,
        // held there that long)
        public static void Mouse(string rest)
        {
            List<string> names = Targets.Words(rest);
            Debug.Log("mouse " + rest);
            float seconds = names.Count > 2 ? float.Parse(names[2], CultureInfo.InvariantCulture) : 0f;
            if (names.Count == 0) EngineHost.PressMouse();
            else EngineHost.PressMouse(Targets.Object(names[0]), names.Count > 1 ? Targets.Object(names[1]) : null,
                (int)Math.Ceiling(seconds / EngineHost.FrameStep - 1e-4));
        }

        // touch A B / untouch A B: the two objects' colliders meet / part
        public static void Touch(string rest, bool enter)
        {
            Collider2D[] colliders = Targets.Words(rest).Select(n => Targets.Object(n).GetComponent<Collider2D>()
                ?? throw new ArgumentException(n + " has no Collider2D")).ToArray();
            Debug.Log((enter ? "touch " : "untouch ") + rest);
            EngineHost.Contact(colliders[0], colliders[1], enter);
        }

        /// <summary>A tap on the object: the button goes down in one frame and up in the next.</summary>
        public static void Press(string target)
        {
            GameObject over = Targets.Object(Targets.Words(target)[0]);
            Debug.Log("press " + Targets.PathOf(over));
            PointerEventData data = null;
            EngineHost.Post(() => data = PointerInput.Down(over));
            EngineHost.Step();
            EngineHost.Post(() => PointerInput.Up(data, over));
        }

        /// <summary>Presses the first object and starts moving it in the next frame; in the one after, the pointer is over
        /// the second (looked up then: a drag may show its target) and lets go there in the frame after that.</summary>
        public static void Drag(string target)
        {
            List<string> words = Targets.Words(target);
            GameObject from = Targets.Object(words[0]);
            Debug.Log("drag " + Targets.PathOf(from) + " onto " + words[1]);
            PointerEventData data = null;
            EngineHost.Post(() => data = PointerInput.Down(from));
            EngineHost.Step();
            EngineHost.Post(() => PointerInput.Move(data, from));
            EngineHost.Step();
            GameObject to = Targets.Object(words[1]);
            EngineHost.Post(() => PointerInput.Move(data, to));
            EngineHost.Step();
            EngineHost.Post(() => PointerInput.Up(data, to));
        }
    }
}
