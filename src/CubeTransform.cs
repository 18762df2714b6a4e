/*
 * A cube's transform together with its data, as handed to the chunk mesh combiner.
 */
using UnityEngine;

internal struct CubeTransform
{
    public Transform transform;
    public CubeData cube;

    public CubeTransform(Transform transform, CubeData cube)
    {
        this.transform = transform;
        this.cube = cube;
    }
}
