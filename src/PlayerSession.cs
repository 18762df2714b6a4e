using Steamworks;

internal sealed partial class PlayerSession
{
	public string Name;
	public string DisplayName;
	public string Region;
	public string Token;
	public string OsVersion;
	public CSteamID SteamId;
	public bdr Platform;
	
	public PlayerSession(bdr platform, string name, string token, string osVersion)
	{
		Name = name;
		Token = token;
		Platform = platform;
		OsVersion = osVersion;
		if (Platform == bdr.PC)
		{
			SteamId = SteamUser.GetSteamID();
		}
	}
}
