/*
 * Holds one player's session details; on PC the constructor also reads the Steam ID from
 * Steamworks, and on other platforms SteamId keeps its default value.
 */
using Steamworks;

internal sealed partial class PlayerSession
{
	public string Name;
	public string DisplayName;
	public string Region;
	public string Token;
	public string OsVersion;
	public CSteamID SteamId;
	public SessionPlatform Platform;
	
	public PlayerSession(SessionPlatform platform, string name, string token, string osVersion)
	{
		Name = name;
		Token = token;
		Platform = platform;
		OsVersion = osVersion;
		if (Platform == SessionPlatform.PC)
		{
			SteamId = SteamUser.GetSteamID();
		}
	}
}
