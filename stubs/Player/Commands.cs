// Stand-in for the engine's event system: turns the player's input lines into the calls a touch would make.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerStandIn
{
    public static class Commands
    {
        /// <summary>click Type.Method [argument] | type Type.field text | wait seconds | say text | key Name [seconds] | mouse [Object [Onto]] | touch A B | untouch A B</summary>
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
            string[] parts = target.Split(new[] { ' ' }, 2);
            (Component component, string member) = Find(parts[0]);
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .First(m => m.Name == member && m.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
            object[] arguments = parts.Length > 1
                ? new[] { Convert.ChangeType(parts[1], method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) }
                : new object[0];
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
            string[] parts = target.Split(new[] { ' ' }, 2);
            (Component component, string member) = Find(parts[0]);
            object field = component.GetType().GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(component);
            field.GetType().GetProperty("text").SetValue(field, parts.Length > 1 ? parts[1] : "");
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

        // mouse [Object [OntoObject]]: a left-button tap on the screen, or on that object's collider (dragged onto the other)
        public static void Mouse(string rest)
        {
            string[] names = Names(rest);
            Debug.Log("mouse " + rest);
            if (names.Length == 0) EngineHost.PressMouse();
            else EngineHost.PressMouse(Named(names[0]), names.Length > 1 ? Named(names[1]) : null);
        }

        // touch A B / untouch A B: the two objects' colliders meet / part
        public static void Touch(string rest, bool enter)
        {
            Collider2D[] colliders = Names(rest).Select(n => Named(n).GetComponent<Collider2D>()
                ?? throw new ArgumentException(n + " has no Collider2D")).ToArray();
            Debug.Log((enter ? "touch " : "untouch ") + rest);
            EngineHost.Contact(colliders[0], colliders[1], enter);
        }

        // objects named by name or path (GameObject.Find), a name with spaces in double quotes
        static string[] Names(string rest) { return Regex.Matches(rest, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray(); }

        static GameObject Named(string path) { return GameObject.Find(path) ?? throw new ArgumentException("No active object " + path); }

        static (Component, string) Find(string typeAndMember)
        {
            int dot = typeAndMember.LastIndexOf('.');
            string typeName = typeAndMember.Substring(0, dot);
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
                ?? throw new ArgumentException("No type " + typeName);
            Component component = (Component)UnityEngine.Object.FindObjectOfType(type)
                ?? throw new ArgumentException("No active " + typeName);
            return (component, typeAndMember.Substring(dot + 1));
        }
    }
}
