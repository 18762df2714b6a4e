/*
 * Names of the cloud code messages sent to the online services room by the requests that don't
 * spell their message name in place.
 */
internal static class CLOUD_CODE
{
    public const string LOAD_RESPAWN_TIME_DATA = "LoadRespawnTimeData";
}
