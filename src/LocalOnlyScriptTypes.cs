/*
 * Asset naming the cube scripts that only the local machine runs; the network cube factory strips
 * them from the cubes it builds for other players.
 */
internal sealed class LocalOnlyScriptTypes : UnityEngine.Object
{
    public string[] localOnlyCubeScripts = new string[0];
}
