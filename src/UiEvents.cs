/// <summary>
/// Holds menu label strings as static fields, filled once when the class initializes; all but
/// TextKey2 and LOGIN come from StringResolver by numeric ID.
/// </summary>
internal sealed class UiEvents
{
    public static string TextKey1 = StringResolver.ResolveString(85282143);
    public static string TextKey2 = "TELEPORT";
    public static string TextKey3 = StringResolver.ResolveString(85282145);
    public static string TextKey4 = StringResolver.ResolveString(85282063);
    public static string TextKey5 = StringResolver.ResolveString(85282098);
    public static string TextKey6 = StringResolver.ResolveString(85282084);
    public static string TextKey7 = StringResolver.ResolveString(85282249);
    public static string LOGIN = "LOGIN";
}
