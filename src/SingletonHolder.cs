/*
 * The reason texts of the social server's error codes (FriendErrorCode, PlatoonErrorCode), by ServerErrorCode:
 * each reason is looked up under its code's name.
 */
internal sealed class SingletonHolder : LocalizedStringTable<SingletonHolder>
{
    public SingletonHolder()
    {
        InitReasons(System.Enum.GetNames(typeof(ServerErrorCode)));
    }
}
