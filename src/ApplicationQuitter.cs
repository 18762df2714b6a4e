/// <summary>
/// Logs a message, runs an analytics hook, sets the final-quit flag, then quits the Unity
/// application.
/// </summary>
internal sealed class ApplicationQuitter
{
    public static void QuitApplication()
    {
        Utility.Console.Log(StringResolver.ResolveString(85267268));
        AnalyticsEvents.ReservedHook();
        QuitListener.finalQuit = true;
        UnityEngine.Application.Quit();
    }
}
