/* Stand-in for Fabric's GroupComponent: an audio group that keeps its volume and plays nothing. */
using UnityEngine;

namespace Fabric
{
    public class GroupComponent : MonoBehaviour
    {
        public float Volume = 1.0f;
    }
}
