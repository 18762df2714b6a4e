/*
 * Local events, separate from networked ones: host list retrieved and machine spawned.
 */
namespace NetworkEvents
{
    public enum NetworkLocalEvent
    {
        OnHostListRetrieved,
        OnMachineSpawned
    }
}
