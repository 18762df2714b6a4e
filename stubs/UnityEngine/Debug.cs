/* Stand-in for the engine's Debug: log lines to the console (warnings and errors to standard
   error), each also raised to the log callbacks registered with Application. Drawing helpers do
   nothing. */
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message, null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, null);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception, exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        static void Write(LogType type, object message, Exception exception)
        {
            string text;
            string stackTrace;
            if (exception != null)
            {
                text = exception.GetType().Name + ": " + exception.Message;
                stackTrace = exception.StackTrace ?? string.Empty;
            }
            else
            {
                text = message == null ? "Null" : message.ToString();
                stackTrace = string.Empty;
            }
            switch (type)
            {
                case LogType.Log:
                    Console.Out.WriteLine(text);
                    break;
                case LogType.Warning:
                    Console.Error.WriteLine("Warning: " + text);
                    break;
                case LogType.Exception:
                    Console.Error.WriteLine(exception.ToString());
                    break;
                default:
                    Console.Error.WriteLine("Error: " + text);
                    break;
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
