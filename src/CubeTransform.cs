/*
 * A cube's transform together with its data, as handed to the chunk mesh combiner.
 */
using UnityEngine;

internal struct CubeTransform
{
    public Transform abnt;
    public CubeData abnu;

    public CubeTransform(Transform transform, CubeData cube)
    {
        abnt = transform;
        abnu = cube;
    }
}
