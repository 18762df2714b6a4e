/*
 * The item counts handed to a remote-request handler: item id to count, copied into the session
 * when the request runs.
 */
using System.Collections.Generic;

internal sealed class ProgressData
{
    public Dictionary<uint, uint> Items;
}
