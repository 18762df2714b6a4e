/*
 * Copies a RecordEntry's name, description, level and type id into the fast-track pop-up labels
 * and uses its tag as the thumbnail sprite name; RobotShopPopUpTrigger calls Bind on hover.
 */
using UnityEngine;

namespace Mothership
{
    public sealed class RobotShopPopUpFastTrackItemView : MonoBehaviour
    {
        public UILabel title;
        public UILabel description;
        public UILabel robotRanking;
        public UILabel cost;
        public UISprite fastTrackThumbnail;

        internal void Bind(RecordEntry message)
        {
            title.text = message.GetName();
            description.text = message.GetDescription();
            robotRanking.text = message.GetLevel().ToString();
            cost.text = message.GetTypeId().ToString();
            fastTrackThumbnail.spriteName = message.GetTag();
        }
    }
}
