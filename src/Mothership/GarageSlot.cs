/*
 * One slot of the garage's slot bar: the slot it stands for (an owned garage slot or a rental),
 * the button that sends its place in the bar, its labels and its thumbnail.
 */
using UnityEngine;

namespace Mothership
{
    internal sealed class GarageSlot : MonoBehaviour
    {
        public uint slotId;
        public bool isOwned;
        public UIButtonBroadcasterUInt buttonBroadcaster;
        public UILabel bigLabel;
        public UILabel smallLabel;
        public UILabel bigLabelTitle;
        public UILabel smallLabelTitle;
        public UILabel robotNameLabel;
        public UILabel bigx2Label;
        public UILabel smallx2Label;
        public UILabel robotRankingLabel;
        public UILabel robotRankingRolloverLabel;
        public UITexture thumbnail;

        public void ShowThumbnail(Texture2D texture)
        {
            thumbnail.mainTexture = texture;
        }
    }
}
