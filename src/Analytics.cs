/// <summary>
/// Wraps the GA analytics API behind static helpers. InitializeAnalytics labels the build with the
/// A/B test group, logs it and then calls ConfigureAnalytics, which sets the user ID and raises the
/// initialized flag. Every Log* method checks that flag first, so events sent before initialization
/// are silently dropped. Event names are built by joining their parts with one shared resolved
/// separator string. Some names also get a fixed resolved prefix, and some events go to the
/// business or error streams as well as the design stream.
/// </summary>
internal static class Analytics
{
    /// <summary>
    /// Set to true once by ConfigureAnalytics and never reset here. It is the only gate on every
    /// logging method.
    /// </summary>
    private static bool analyticsHasBeenInitialized;
    private static string analyticsArea;
    static Analytics()
    {
    }
    /// <summary>
    /// The user ID is applied on every call, including repeat calls; only the flag assignment is
    /// one-time.
    /// </summary>
    private static void ConfigureAnalytics(string userID)
    {
        GA.API.GenericInfo.SetCustomUserID(userID);
        if (analyticsHasBeenInitialized)
        {
            return;
        }
        analyticsHasBeenInitialized = true;
    }
    public static void InitializeAnalytics(string build, string userID)
    {
        // Appends the A/B test group name to the build label, so data from different test groups
        // shows up under separate build values.
        string build2 = build + StringResolver.ResolveString(85315534) + ABTestHelper.GetTestGroupName();
        GA.SettingsGA.Build = build2;
        Utility.Console.Log(StringResolver.ResolveString(85303410) + build2);
        ConfigureAnalytics(userID);
    }
    public static void SetArea(int id, string areaString)
    {
        // Unlike the Log* methods, SetArea does not check the initialized flag, so the area can be
        // set before InitializeAnalytics.
        var area = string.Format(StringResolver.ResolveString(85303322), id, areaString);
        Utility.Console.Log(area);
        GA.SettingsGA.SetCustomArea(area);
    }
    public static void EndSession()
    {
    }
    public static void LogDesignEvent(string eventName)
    {
        if (analyticsHasBeenInitialized)
        {
            GA.API.Design.NewEvent(eventName);
        }
    }
    public static void LogDesignEventWithValue(string eventName, int value)
    {
        if (analyticsHasBeenInitialized)
        {
            GA.API.Design.NewEvent(eventName, ((float)value));
        }
    }
    public static void LogScopedEventWithValue(string eventName, string subject, int value)
    {
        if (analyticsHasBeenInitialized)
        {
            // The name becomes eventName, then the shared separator, then subject. The nested and
            // deep variants below extend the same pattern to three and four parts.
            GA.API.Design.NewEvent(eventName + StringResolver.ResolveString(85303311) + subject, ((float)value));
        }
    }
    public static void LogScopedEvent(string eventName, string subject)
    {
        if (analyticsHasBeenInitialized)
        {
            GA.API.Design.NewEvent(eventName + StringResolver.ResolveString(85303311) + subject);
        }
    }
    public static void LogNestedEventWithValue(string eventName, string subject, string additionalArgument, int value)
    {
        if (analyticsHasBeenInitialized)
        {
            GA.API.Design.NewEvent(eventName + StringResolver.ResolveString(85303311) + subject + StringResolver.ResolveString(85303311) + additionalArgument, ((float)value));
        }
    }
    public static void LogErrorEvent(string eventName, string subject, string additionalArgument)
    {
        if (analyticsHasBeenInitialized)
        {
            // Sends a prefixed design event and also a debug-severity error event. The error event
            // carries a longer message whose parts are joined with a different resolved separator.
            GA.API.Design.NewEvent(StringResolver.ResolveString(85303303) + eventName + StringResolver.ResolveString(85303311) + subject);
            string text = eventName + StringResolver.ResolveString(85318533) + subject;
            // Double quotes become apostrophes and line breaks become spaces, so the error text
            // stays on a single line.
            string message = text.Replace('"', '\'').Replace('\n', ' ').Replace('\r', ' ');
            // Replace is called directly on additionalArgument, so it must not be null.
            string details = additionalArgument.Replace('"', '\'').Replace('\n', ' ').Replace('\r', ' ');
            GA.API.Error.NewEvent(GA_Error.SeverityType.debug, message + StringResolver.ResolveString(85318533) + details);
        }
    }
    public static void LogNestedEvent(string eventName, string subject, string additionalArgument)
    {
        if (analyticsHasBeenInitialized)
        {
            GA.API.Design.NewEvent(eventName + StringResolver.ResolveString(85303311) + subject + StringResolver.ResolveString(85303311) + additionalArgument);
        }
    }
    public static void LogDeepEventWithValue(string eventName, string subject, string additionalArgument, string additionalArgument2, int value)
    {
        if (analyticsHasBeenInitialized)
        {
            GA.API.Design.NewEvent(eventName + StringResolver.ResolveString(85303311) + subject + StringResolver.ResolveString(85303311) + additionalArgument + StringResolver.ResolveString(85303311) + additionalArgument2, ((float)value));
        }
    }
    public static void LogDeepEvent(string eventName, string subject, string additionalArgument, string additionalArgument2)
    {
        if (analyticsHasBeenInitialized)
        {
            GA.API.Design.NewEvent(eventName + StringResolver.ResolveString(85303311) + subject + StringResolver.ResolveString(85303311) + additionalArgument + StringResolver.ResolveString(85303311) + additionalArgument2);
        }
    }
    public static void LogFixedEvent(int totalSecondsElapsed)
    {
        if (analyticsHasBeenInitialized)
        {
            GA.API.Design.NewEvent(StringResolver.ResolveString(85325541));
        }
    }
    public static void LogIdentifiedEventWithValue(string eventName, uint amount, string id)
    {
        if (analyticsHasBeenInitialized)
        {
            // Puts a resolved prefix and the id before the event name; the uint amount is sent as
            // the float value.
            GA.API.Design.NewEvent(StringResolver.ResolveString(85303349) + id + StringResolver.ResolveString(85303311) + eventName, ((float)amount));
        }
    }
    public static void LogCountedEvent(string eventName, uint amount)
    {
        if (analyticsHasBeenInitialized)
        {
            GA.API.Design.NewEvent(StringResolver.ResolveString(85303513) + eventName, ((float)amount));
        }
    }
    public static void LogCountedBusinessEvent(string eventName, uint amount)
    {
        if (analyticsHasBeenInitialized)
        {
            // Posts the same prefixed name to both the design and the business streams. In an
            // unchecked context, the int cast turns amounts above int.MaxValue negative.
            GA.API.Design.NewEvent(StringResolver.ResolveString(85303488) + eventName, ((float)amount));
            GA.API.Business.NewEvent(StringResolver.ResolveString(85303488) + eventName, StringResolver.ResolveString(85324738), (int)amount);
        }
    }
    public static void LogBusinessPriceEvent(string eventName, float cost)
    {
        if (analyticsHasBeenInitialized)
        {
            // Converts cost to hundredths and truncates toward zero. For example, a cost of 2.5 is
            // sent as 250.
            GA.API.Business.NewEvent(StringResolver.ResolveString(85303528) + eventName, StringResolver.ResolveString(85303449), (int)(cost * 100f));
        }
    }
    public static void LogPrefixedDesignEvent(string eventName)
    {
        if (analyticsHasBeenInitialized)
        {
            // Uses the same prefix as LogBusinessPriceEvent but posts only a design event.
            GA.API.Design.NewEvent(StringResolver.ResolveString(85303528) + eventName);
        }
    }
    public static void LogBusinessAmountEvent(double amount, float cost)
    {
        if (analyticsHasBeenInitialized)
        {
            // double.ToString() follows the current culture, so the decimal separator in the event
            // name can vary by locale.
            GA.API.Business.NewEvent(StringResolver.ResolveString(85303447) + amount.ToString(), StringResolver.ResolveString(85303449), (int)(cost * 100f));
        }
    }
}
