// Stand-in for the engine's event system: what the player's input lines name. An object is named by its name or
// the end of its path in the loaded scenes (Canvas/Keypad/3), by a component type (Home_Lesson), or either with an
// index or a name in brackets (Home_Lesson[1], Item(Clone)[2], Home_Lesson[Lesson2]); indices count from 0 in the
// hierarchy's order, the order the screen command lists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PlayerStandIn
{
    public static class Targets
    {
        /// <summary>The active objects of the loaded scenes (DontDestroyOnLoad last), each scene's roots and their
        /// children in hierarchy order.</summary>
        public static List<GameObject> ActiveObjects()
        {
            var roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);
            var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).ToList();
            var list = new List<GameObject>();
            foreach (GameObject root in roots.OrderBy(g => { int i = scenes.IndexOf(g.scene); return i < 0 ? int.MaxValue : i; }))
                Walk(root.transform, list);
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            if (!t.gameObject.activeInHierarchy) return;
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), list);
        }

        public static string PathOf(GameObject g)
        {
            string path = g.name;
            for (Transform t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        /// <summary>The component type of that full or short name, or null.</summary>
        public static Type ComponentType(string name)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            if (type != null) return type;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                type = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (type != null) return type;
            }
            return null;
        }

        /// <summary>The active component that "Type" or "Type[index or name or path]" names.</summary>
        public static Component Component(string spec)
        {
            (string name, string selector) = Split(spec);
            Type type = ComponentType(name) ?? throw new ArgumentException("No type " + name);
            if (selector == null)
                return (Component)UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException("No active " + name);
            var found = ActiveObjects().Select(g => g.GetComponent(type)).Where(c => c != null && (!(c is Behaviour b) || b.enabled)).ToList();
            if (int.TryParse(selector, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index))
                return index < found.Count ? found[index] : throw new ArgumentException("Only " + found.Count + " active " + name);
            return found.FirstOrDefault(c => Matches(c.gameObject, selector)) ?? throw new ArgumentException("No active " + name + " on " + selector);
        }

        /// <summary>The active object that "name", "path/to/name", "name[index]" or "Type[index or name]" names.</summary>
        public static GameObject Object(string spec)
        {
            (string name, string selector) = Split(spec);
            var named = ActiveObjects().Where(g => Matches(g, name)).ToList();
            if (selector != null && ComponentType(name) is Type type && typeof(Component).IsAssignableFrom(type))
                return Component(spec).gameObject;
            int index = selector == null ? 0 : int.Parse(selector, CultureInfo.InvariantCulture);
            if (index < named.Count) return named[index];
            if (selector == null && ComponentType(name) != null) return Component(spec).gameObject;
            throw new ArgumentException("No active object " + spec);
        }

        /// <summary>True if the object's name is that name, or its path ends with that path.</summary>
        static bool Matches(GameObject g, string path)
        {
            string full = PathOf(g);
            return g.name == path || full == path || full.EndsWith("/" + path, StringComparison.Ordinal);
        }

        static (string, string) Split(string spec)
        {
            int open = spec.IndexOf('[');
            if (open < 0 || !spec.EndsWith("]")) return (spec, null);
            return (spec.Substring(0, open), spec.Substring(open + 1, spec.Length - open - 2));
        }

        /// <summary>The line's first word and the text after the space that follows it (kept as typed).</summary>
        public static (string, string) FirstWord(string line)
        {
            string first = Words(line).FirstOrDefault() ?? "";
            int end = line.IndexOf(first, StringComparison.Ordinal) + first.Length;
            if (line.Length > end && line[end] == '"') end++;
            return (first, line.Length > end ? line.Substring(end + 1) : "");
        }

        /// <summary>Splits an input line into words; "double quotes" and [brackets] keep their spaces.</summary>
        public static List<string> Words(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, started = false;
            int brackets = 0;
            foreach (char c in line)
            {
                if (c == '"' && brackets == 0) { quoted = !quoted; started = true; continue; }
                if (c == '[') brackets++;
                if (c == ']') brackets--;
                if (char.IsWhiteSpace(c) && !quoted && brackets == 0)
                {
                    if (started) words.Add(word.ToString());
                    word.Clear();
                    started = false;
                    continue;
                }
                word.Append(c);
                started = true;
            }
            if (started) words.Add(word.ToString());
            return words;
        }

        /// <summary>The arguments for that method from the words given (numbers, true/false, enum names, text); left-out
        /// optional parameters take their defaults. Null if they don't fit.</summary>
        public static object[] Arguments(MethodInfo method, IList<string> words)
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (words.Count > parameters.Length || words.Count < parameters.Count(p => !p.IsOptional)) return null;
            var arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i >= words.Count) { arguments[i] = parameters[i].DefaultValue; continue; }
                Type type = parameters[i].ParameterType;
                try
                {
                    arguments[i] = type.IsEnum ? Enum.Parse(type, words[i], true)
                        : Convert.ChangeType(words[i], type, CultureInfo.InvariantCulture);
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
                {
                    return null;
                }
            }
            return arguments;
        }
    }
}
