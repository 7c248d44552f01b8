// Stand-in for UnityEngine.Debug: every log line goes to Console.Out (warnings and errors with a
// prefix) and to the OnLog event (the message text) so that tests can read the logs.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Stand-in only: raised with the message text of every log call.</summary>
        public static event Action<string> OnLog;

        static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text);
            Action<string> handler = OnLog;
            if (handler != null) handler(text);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }
}
