/*
 * One entry of the community robot list: the robot's name, ranking, thumbnail and a marker for a
 * robot the player's level does not reach yet. Its buttons (RobotShopItemBroadcaster) send their
 * notification, with the entry's list index, to the list.
 */
using UnityEngine;

namespace Mothership
{
    public sealed class RobotShopCommunityItemView : MonoBehaviour
    {
        public UILabel nameLabel;
        public UILabel robotRankingLabel;
        public UITexture thumbnail;
        public GameObject lockedRoot;

        CommunityItemModel _target;

        internal void Bind(CommunityItemModel target, uint index, Transform listener)
        {
            _target = target;
            target.SetView(this);
            nameLabel.text = target.GetItem().GetName();
            robotRankingLabel.text = target.GetItem().GetLevel().ToString();
            lockedRoot.SetActive(target.IsOwnRobot() == false && target.IsLevelReached() == false);
            if (target.GetThumbnail() != null)
            {
                DisplayTexture(target.GetThumbnail());
            }

            RobotShopItemBroadcaster[] buttons = GetComponentsInChildren<RobotShopItemBroadcaster>(true);
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].listener = listener;
                buttons[i].sendValue = index;
            }
        }

        internal CommunityItemModel GetTarget()
        {
            return _target;
        }

        internal void DisplayTexture(Texture2D texture)
        {
            _target.SetThumbnail(texture);
            thumbnail.mainTexture = texture;
        }
    }
}
