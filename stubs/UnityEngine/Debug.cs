// Stand-in for the game engine (UnityEngine.Debug): the log goes to the console (Engine.Output)
// and to the handler given to Application.RegisterLogCallback.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Engine.Output(type + ": " + text);
            if (Application.logCallback != null) Application.logCallback(text, stackTrace, type);
        }

        public static void Log(object message) { Write(LogType.Log, message, ""); }

        public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }

        public static void LogError(object message) { Write(LogType.Error, message, ""); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace, exception.StackTrace); }
    }
}
