// Stand-in for the game's server: its content, read from the small data files in Data/ (levels, units, lessons,
// parts, exercises, maths, categories, stickers, packages, live classes, notifications, config, codes, bundles),
// and the blank media it serves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    sealed class Content
    {
        public readonly string Folder;
        public readonly JObject Config, English, Math, Categories, Packages, TeacherComments;
        public readonly JArray Stickers, LiveClasses, Notifications, Accounts, Codes, Supermarket;
        public readonly Dictionary<int, JObject> Exercises = new Dictionary<int, JObject>();

        // index: id -> object, and each lesson's/part's place
        public readonly Dictionary<int, JObject> Lessons = new Dictionary<int, JObject>();      // English
        public readonly Dictionary<int, JObject> Parts = new Dictionary<int, JObject>();
        public readonly Dictionary<int, JObject> MathLessons = new Dictionary<int, JObject>();
        public readonly Dictionary<int, JObject> MathParts = new Dictionary<int, JObject>();
        public readonly Dictionary<int, int> PartLesson = new Dictionary<int, int>();   // part -> lesson (both courses)
        public readonly Dictionary<int, int> LessonUnit = new Dictionary<int, int>();   // lesson -> unit
        public readonly Dictionary<int, int> UnitLevel = new Dictionary<int, int>();    // unit -> level id

        public Content(string folder)
        {
            Folder = folder;
            Config = (JObject)Load("config.json");
            English = (JObject)Load("english.json");
            Math = (JObject)Load("math.json");
            Categories = (JObject)Load("categories.json");
            Packages = (JObject)Load("packages.json");
            TeacherComments = (JObject)Load("teacher_comments.json");
            Stickers = (JArray)Load("stickers.json");
            LiveClasses = (JArray)Load("liveclasses.json");
            Notifications = (JArray)Load("notifications.json");
            Accounts = (JArray)Load("accounts.json");
            Codes = (JArray)Load("codes.json");
            Supermarket = (JArray)Load("supermarket.json");
            foreach (var e in (JObject)Load("exercises.json"))
            {
                var ex = (JObject)e.Value;
                ex["id"] = int.Parse(e.Key);
                Exercises[int.Parse(e.Key)] = ex;
            }
            Index(English, Lessons, Parts);
            Index(Math, MathLessons, MathParts);
        }

        JToken Load(string name)
        {
            return JToken.Parse(File.ReadAllText(Path.Combine(Folder, name), Encoding.UTF8));
        }

        void Index(JObject course, Dictionary<int, JObject> lessons, Dictionary<int, JObject> parts)
        {
            foreach (JObject unit in (JArray)course["units"])
            {
                int unitId = (int)unit["info"]["id"];
                UnitLevel[unitId] = (int)unit["info"]["levelId"];
                foreach (JObject lesson in LessonsOf(unit))
                {
                    int lessonId = (int)lesson["id"];
                    lessons[lessonId] = lesson;
                    LessonUnit[lessonId] = unitId;
                    foreach (JObject part in (JArray)lesson["parts"])
                    {
                        parts[(int)part["id"]] = part;
                        PartLesson[(int)part["id"]] = lessonId;
                    }
                }
            }
        }

        public static IEnumerable<JObject> LessonsOf(JObject unit)
        {
            var all = ((JArray)unit["lessons"]).Cast<JObject>();
            if (unit["activities"] is JArray acts) all = all.Concat(acts.Cast<JObject>());
            return all;
        }

        public IEnumerable<JObject> UnitsOfLevel(JObject course, int levelId)
        {
            return ((JArray)course["units"]).Cast<JObject>().Where(u => (int)u["info"]["levelId"] == levelId);
        }

        public IEnumerable<int> LevelIds(JObject course)
        {
            return ((JArray)course["levels"]).Select(l => (int)l["id"]);
        }

        /// <summary>A copy without the stand-in's own bookkeeping fields (parts, exercises, words).</summary>
        public static JObject Strip(JObject o, params string[] names)
        {
            var copy = (JObject)o.DeepClone();
            foreach (string n in names) copy.Remove(n);
            return copy;
        }

        /// <summary>The platform number of an exercise: platform_code up to its first dot.</summary>
        public static int Platform(JObject exercise)
        {
            string code = (string)exercise["platform_code"] ?? "0";
            return int.TryParse(code.Split('.')[0], out int p) ? p : 0;
        }

        // ---------------- media ----------------

        /// <summary>A 1x1 transparent PNG.</summary>
        public static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>A few silent MPEG-1 Layer III frames (128 kbit/s, 44.1 kHz): a valid, tiny mp3.</summary>
        public static readonly byte[] Mp3 = MakeMp3(4);

        static byte[] MakeMp3(int frames)
        {
            const int frameLength = 417; // 144 * 128000 / 44100, no padding
            var data = new byte[frames * frameLength];
            for (int f = 0; f < frames; f++)
            {
                int o = f * frameLength;
                data[o] = 0xFF; data[o + 1] = 0xFB; data[o + 2] = 0x90; data[o + 3] = 0xC4; // mono
            }
            return data;
        }

        /// <summary>A few bytes that stand for a video file (the video player stand-in does not decode).</summary>
        public static readonly byte[] Mp4 = { 0, 0, 0, 0x18, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'m', (byte)'p', (byte)'4', (byte)'2' };

        /// <summary>GET of a media path or a bundle path; null when there is nothing there.</summary>
        public Reply Media(string path)
        {
            string file = Path.GetFileName(path);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (path.StartsWith("/bundles/", StringComparison.OrdinalIgnoreCase))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                string dir = Path.Combine(Folder, "bundles");
                string found = Directory.GetFiles(dir, "*.json")
                    .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
                return found == null ? null : Reply.Bytes(File.ReadAllBytes(found), "application/octet-stream");
            }
            if (!path.StartsWith("/media/", StringComparison.OrdinalIgnoreCase) || file.Length == 0) return null;
            switch (ext)
            {
                case ".png": return Reply.Bytes(Png, "image/png");
                case ".jpg":
                case ".jpeg": return Reply.Bytes(Png, "image/png");
                case ".mp3":
                case ".wav":
                case ".ogg": return Reply.Bytes(Mp3, "audio/mpeg");
                case ".mp4":
                case ".webm":
                case ".mov": return Reply.Bytes(Mp4, "video/mp4");
                default: return Reply.Bytes(new byte[] { 0 }, "application/octet-stream");
            }
        }
    }
}
