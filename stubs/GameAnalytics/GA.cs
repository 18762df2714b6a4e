/*
 * Stand-in for the GameAnalytics SDK's GA entry point: GA.API (design, business, error and user
 * info calls) and GA.SettingsGA (build name, custom area). Plain: every call is recorded as a
 * GA_Submit.Item and logged, and nothing is sent.
 */
public static class GA
{
    public static readonly GA_API API = new GA_API();
    public static readonly GA_Settings SettingsGA = new GA_Settings();
}

public sealed class GA_API
{
    public readonly GA_Design Design = new GA_Design();
    public readonly GA_Business Business = new GA_Business();
    public readonly GA_Error Error = new GA_Error();
    public readonly GA_GenericInfo GenericInfo = new GA_GenericInfo();
}

public sealed class GA_Settings
{
    public string Build = string.Empty;
    public string CustomArea = string.Empty;

    public void SetCustomArea(string customArea)
    {
        CustomArea = customArea;
    }
}

public sealed class GA_GenericInfo
{
    public string UserID { get; private set; }

    public void SetCustomUserID(string customID)
    {
        UserID = customID;
    }
}

public sealed class GA_Design
{
    public void NewEvent(string eventName)
    {
        GA_Submit.Record(GA_Submit.CategoryType.GA_Event, eventName, null);
    }

    public void NewEvent(string eventName, float eventValue)
    {
        GA_Submit.Record(GA_Submit.CategoryType.GA_Event, eventName, eventValue);
    }
}

public sealed class GA_Business
{
    public void NewEvent(string eventName, string currency, int amount)
    {
        GA_Submit.Record(GA_Submit.CategoryType.GA_Purchase, eventName, currency + " " + amount);
    }
}

public sealed class GA_Error
{
    public enum SeverityType
    {
        critical,
        error,
        warning,
        info,
        debug
    }

    public void NewEvent(SeverityType severity, string message)
    {
        GA_Submit.Record(GA_Submit.CategoryType.GA_Error, severity.ToString(), message);
    }
}
