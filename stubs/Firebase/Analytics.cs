// Stand-in for Firebase Analytics (namespace Firebase.Analytics): LogEvent and Parameter (only what the
// game's scripts call). Each event is written to the log as "[Analytics] name k=v ...".
using System.Globalization;
using System.Text;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly object Value;

        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) { Log(name); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { Log(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, long parameterValue) { Log(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, int parameterValue) { Log(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, double parameterValue) { Log(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, params Parameter[] parameters) { Log(name, parameters); }

        /// <summary>
        /// The event only goes to the Unity log and is never sent anywhere, and no event or
        /// parameter name is checked against Firebase's naming limits.
        /// </summary>
        private static void Log(string name, params Parameter[] parameters)
        {
            var line = new StringBuilder("[Analytics] ").Append(name);
            if (parameters != null)
                foreach (Parameter p in parameters)
                    if (p != null)
                        line.Append(' ').Append(p.Name).Append('=').Append(System.Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            UnityEngine.Debug.Log(line.ToString());
        }
    }
}
