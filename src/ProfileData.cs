/*
 * The cube depot catalogue: the price of each cube type, with its depot flags.
 */
using System.Collections.Generic;

internal sealed class ProfileData
{
    public Dictionary<CubeTypeID, Balance> catalogue;
}
