// Stand-in for the Unity engine: namespaces that src imports without using a type from them, and Unity Analytics' switches.
namespace UnityEngine.Audio { internal static class NamespaceAnchor { } }
namespace UnityEngine.Rendering { internal static class NamespaceAnchor { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceAnchor { } }
namespace UnityEngine.SocialPlatforms.Impl { internal static class NamespaceAnchor { } }
namespace UnityEngine.Networking.PlayerConnection { internal static class NamespaceAnchor { } }
namespace UnityEngine.Device { internal static class NamespaceAnchor { } }
namespace UnityEngine.Assertions { internal static class NamespaceAnchor { } }
namespace UnityEngine.Android { internal static class NamespaceAnchor { } }

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// These switches only hold their values here; in Unity they turn Analytics data collection
        /// on or off.
        /// </summary>
        public static bool enabled { get; set; } = true;
        public static bool deviceStatsEnabled { get; set; } = true;
        public static bool limitUserTracking { get; set; }
        public static bool initializeOnStartup { get; set; } = true;
    }
}
