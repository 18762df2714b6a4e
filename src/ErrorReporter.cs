/*
 * Reports what went wrong on the client: each report goes to the log and to analytics as an error
 * event, with the stack trace and the details (key=value pairs) as its extra text. The warning
 * form (Log) logs as a warning; all others log as errors.
 */
using System.Collections.Generic;
using System.Text;

internal static class ErrorReporter
{
    public static void Report(string title, string message, string stackTrace, Dictionary<string, string> details)
    {
        Send(title, message, stackTrace, details, true);
    }

    public static void ReportError(string title, string message, string stackTrace, Dictionary<string, string> details)
    {
        Send(title, message, stackTrace, details, true);
    }

    public static void LogError(string title, string message, string stackTrace, Dictionary<string, string> details)
    {
        Send(title, message, stackTrace, details, true);
    }

    public static void LogHandledException(string title, string message, string stackTrace, Dictionary<string, string> details)
    {
        Send(title, message, stackTrace, details, true);
    }

    public static void SendBugReport(string title, string message, string stackTrace, Dictionary<string, string> details)
    {
        Send(title, message, stackTrace, details, true);
    }

    public static void SendErrorAnalytic(string title, string message, string stackTrace, Dictionary<string, string> details)
    {
        Send(title, message, stackTrace, details, true);
    }

    public static void Log(string title, string message, string stackTrace, Dictionary<string, string> details)
    {
        Send(title, message, stackTrace, details, false);
    }

    private static void Send(string title, string message, string stackTrace, Dictionary<string, string> details, bool isError)
    {
        StringBuilder extra = new StringBuilder(stackTrace ?? string.Empty);
        if (details != null)
        {
            foreach (KeyValuePair<string, string> detail in details)
            {
                extra.Append(' ').Append(detail.Key).Append('=').Append(detail.Value);
            }
        }
        string line = title + ": " + message + " " + extra;
        if (isError)
        {
            Utility.Console.LogError(line);
        }
        else
        {
            Utility.Console.LogWarning(line);
        }
        Analytics.LogErrorEvent(title ?? string.Empty, message ?? string.Empty, extra.ToString());
    }
}
