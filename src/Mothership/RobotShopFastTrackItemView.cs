/*
 * Marks an entry of the curated (fast-track) robot list for the hover pop-up, which reads the
 * entry's robot from it.
 */
using UnityEngine;

namespace Mothership
{
    public sealed class RobotShopFastTrackItemView : MonoBehaviour
    {
        RecordEntry _item;

        internal RecordEntry GetFastTrackItem()
        {
            return _item;
        }
    }
}
