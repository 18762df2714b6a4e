/*
 * The slot of the garage's slot bar that offers a community robot to rent: the robot's id, name,
 * rental price labels and thumbnail.
 */
using UnityEngine;

namespace Mothership
{
    internal sealed class RandomRentalSlot : MonoBehaviour
    {
        public uint id;
        public UILabel nameLabel;
        public UILabel[] rentalPriceLabels;
        public UITexture thumbnail;

        public void ShowThumbnail(Texture2D texture)
        {
            thumbnail.mainTexture = texture;
        }
    }
}
