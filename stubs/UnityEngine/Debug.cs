// Stand-in for Unity's Debug : log calls print to the console as "[Log] ...", "[Warning] ...", "[Error] ..." and raise Application.logMessageReceived; drawing is a no-op.
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogError(object message) => Write(LogType.Error, message, null);

        public static void LogException(Exception exception) => Write(LogType.Exception, exception?.GetType().Name + ": " + exception?.Message, exception?.StackTrace);

        // Pausing the editor: nothing to pause here, so it is only logged.
        public static void Break() => Write(LogType.Log, "Debug.Break", null);

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            string tag;
            switch (type)
            {
                case LogType.Log: tag = "[Log] "; break;
                case LogType.Warning: tag = "[Warning] "; break;
                default: tag = "[Error] "; break;
            }
            Console.WriteLine(tag + text);
            Application.RaiseLogMessage(text, stackTrace ?? string.Empty, type);
        }
    }
}
