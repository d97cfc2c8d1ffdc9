// Stand-in for UnityEngine.Debug: messages go to the host's log (StandIn.Log).
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { StandIn.Log.Write("log", Text(message)); }
        public static void LogWarning(object message) { StandIn.Log.Write("warning", Text(message)); }
        public static void LogError(object message) { StandIn.Log.Write("error", Text(message)); }
        /// <summary>
        /// Draws nothing here; Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
