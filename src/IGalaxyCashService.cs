/// <summary>
/// Service contract with initialization from an entry-point table and two strings, connect and
/// disconnect operations, and shutdown.
/// </summary>
internal interface IGalaxyCashService : IServiceBase
{
    void Initialize(GalaxyCashEntryPointTable entryPoints, string first, string second);
    void Connect();
    void Disconnect();
    void Shutdown();
}
