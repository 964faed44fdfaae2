// Stand-in for Unity's UnityEngine.Debug (plain, for running the game's scripts without the engine): writes to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always false in this stub, whereas Unity gives true in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => false;

        private static void Write(string kind, object message, Object context)
        {
            string text = (message ?? "Null").ToString();
            if (!ReferenceEquals(context, null)) text += " (" + context.name + ")";
            if (kind == null) Console.Out.WriteLine(text);
            else Console.Error.WriteLine(kind + ": " + text);
        }

        /// <summary>
        /// With no arguments the format string is returned unprocessed, so doubled braces stay
        /// doubled here, while Unity formats it anyway.
        /// </summary>
        private static string Fmt(string format, object[] args) =>
            args == null || args.Length == 0 ? format : string.Format(format, args);

        public static void Log(object message) => Write(null, message, null);
        public static void Log(object message, Object context) => Write(null, message, context);
        public static void LogFormat(string format, params object[] args) => Write(null, Fmt(format, args), null);
        public static void LogFormat(Object context, string format, params object[] args) => Write(null, Fmt(format, args), context);
        public static void LogWarning(object message) => Write("Warning", message, null);
        public static void LogWarning(object message, Object context) => Write("Warning", message, context);
        public static void LogError(object message) => Write("Error", message, null);
        public static void LogError(object message, Object context) => Write("Error", message, context);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", Fmt(format, args), null);
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write("Error", Fmt(format, args), context);
        public static void LogException(Exception exception) => Write("Exception", exception, null);
        public static void LogException(Exception exception, Object context) => Write("Exception", exception, context);
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed", message, null); }
    }
}
