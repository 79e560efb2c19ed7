// Stand-in for the engine's UnityEngine.Debug (log lines to the console and Host.Logs) and LogType.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public partial class Debug
    {
        internal static void Write(LogType type, string message)
        {
            string prefix = type == LogType.Log ? "Log: " : type == LogType.Warning ? "Warning: " : type == LogType.Error ? "Error: " : "Exception: ";
            lock (Host.Logs) Host.Logs.Add(prefix + message);
            if (Host.EchoLogs)
            {
                if (type == LogType.Log) Console.WriteLine(message);
                else Console.WriteLine(prefix + message);
            }
        }

        static string Str(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, Str(message)); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Str(message)); }
        public static void LogError(object message) { Write(LogType.Error, Str(message)); }
        public static void LogError(object message, Object context) { Write(LogType.Error, Str(message)); }
        /// <summary>
        /// Only the type name and message are logged; Unity logs the whole exception with its stack
        /// trace.
        /// </summary>
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message); }
    }
}
