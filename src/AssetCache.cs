/*
 * Shared static slots for named robot save data, two byte buffers, a path and a revision that
 * starts at 1.
 */
using System.Collections.Generic;

internal sealed class AssetCache {
	public static Dictionary<string, RobotSaveData> assetsByName;
	public static byte[] cachedBytesA;
	public static byte[] cachedBytesB;
	public static string cachePath;
	public static uint Revision = 1u;
}
