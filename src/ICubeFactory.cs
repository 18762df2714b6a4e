/*
 * Builds a cube object of a given type; the editor, battle and network cube factories all do.
 * The network one needs nothing beyond it.
 */
using UnityEngine;

public interface ICubeFactory
{
    GameObject BuildCube(CubeTypeID typeID);
}

public interface INetworkCubeFactory : ICubeFactory
{
}
