/*
 * Gives a machine's thrusters their controls: each CubeJet on the machine's cubes fires with the
 * control of the direction it pushes in, as seen from the machine's pivot (a jet pushing the
 * machine forward fires on Forward, one pushing it up on Up, and so on). The direction is the
 * pivot-local axis nearest to the jet's forward axis.
 */
using Svelto.DataStructures;
using UnityEngine;

internal sealed class AutomaticButtonAssignment
{
    public void PopulateCubeControls(Transform pivot, FasterList<Transform> transforms)
    {
        for (int i = 0; i < transforms.Count; i++)
        {
            CubeJet[] jets = transforms[i].GetComponentsInChildren<CubeJet>();
            for (int j = 0; j < jets.Length; j++)
            {
                Vector3 direction = pivot.InverseTransformDirection(jets[j].transform.forward);
                jets[j].FacingDirection = FaceOf(direction);
            }
        }
    }

    static CubeFace FaceOf(Vector3 direction)
    {
        float x = Mathf.Abs(direction.x);
        float y = Mathf.Abs(direction.y);
        float z = Mathf.Abs(direction.z);
        if (z >= x && z >= y)
        {
            return direction.z >= 0f ? CubeFace.Front : CubeFace.Back;
        }
        if (y >= x)
        {
            return direction.y >= 0f ? CubeFace.Up : CubeFace.Down;
        }
        return direction.x >= 0f ? CubeFace.Right : CubeFace.Left;
    }
}
