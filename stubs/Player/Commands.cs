// Stand-in for the engine's event system: turns the player's input lines into the calls a touch would make.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerStandIn
{
    public static class Commands
    {
        /// <summary>click Type.Method [argument] | type Type.field text | wait seconds | say text</summary>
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
