/*
 * The see-through preview of the selected cube that follows the build-mode cursor: it stands on
 * the cell a click would fill and turns red where the cube cannot go.
 */
using UnityEngine;

namespace Mothership
{
    internal sealed class GhostCube : MonoBehaviour
    {
        public CubeTypeID cubeType;
        public Int3 cell;
        public bool placeable;

        public void Show(Int3 target, Quaternion rotation, bool canPlace)
        {
            cell = target;
            placeable = canPlace;
            transform.position = VoxelMath.ToWorldPosition(target, TargetType.Player);
            transform.rotation = rotation;
            gameObject.SetActive(true);
            GetComponent<GhostCubeColorUpdater>().SetRedness(!canPlace);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
