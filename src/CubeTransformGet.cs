/*
 * Static helpers that pick a transform near a given position from a cube's transform and its
 * direct children.
 */
using UnityEngine;

public sealed class CubeTransformGet
{

    public static void GetCorrectTransform( ref Transform transformCube, ref Transform transformEnbled )
    {
        Vector3 positionCube = transformCube.position;
        Vector3 positionEnabled = transformEnbled.position;
        // Both positions are read before either search, so each search uses the other transform's
        // original position.
        if ( transformCube.GetComponent<Joint>() != null )
        {
            transformCube = WrongApproachGetCube( transformCube, positionEnabled );
        }
        if ( transformEnbled.GetComponent<Joint>() != null )
        {
            transformEnbled = WrongApproachGetCube( transformEnbled, positionCube );
        }
    }

    public static Transform GetCorrectChildTransform( Transform t, Vector3 pos )
    {
        // Returns t unchanged; pos is not used.
        return t;
    }

    //used when pasting => there is an invisible tranform child for cubes - we don't want to paste on that transform since it won't exist on destination platform
    static Transform WrongApproachGetCube( Transform t, Vector3 pos )
    {
        // Starts with t itself and keeps whichever direct child is closest, so t is returned when
        // no child is strictly closer.
        float distance = Vector3.Distance( t.position, pos );
        Transform newT = t;
        foreach ( Transform i in t )
        {
            float cDistance = Vector3.Distance( i.position, pos );
            if ( cDistance < distance )
            {
                distance = cDistance;
                newT = i;
            }
        }
        return newT;
    }
}
