/*
 * Fills the community robot pop-up from a CommunityItemModel and starts a thumbnail download
 * through the injected ShopDataProvider. Bind records the model it last showed. The download
 * callback writes the texture only if that model is still the one shown.
 */
using Svelto.IoC;
using UnityEngine;

namespace Mothership
{
    public sealed class RobotShopPopUpCommunityItemView : MonoBehaviour
    {
        [Inject]
        internal ShopDataProvider ImageLoader
        {
            private get;
            set;
        }

        public UILabel title;
        public UILabel description;
        public UILabel robotRanking;
        public UILabel cost;
        public UILabel creator;
        public RobotShopRating styleRating;
        public RobotShopRating combatRating;
        public GameObject lockedRoot;
        public UILabel levelRequired;
        public UITexture thumbnail;
        
        /// <summary>
        /// Identity of the latest bound model. If the pop-up is rebound from A to B before A's
        /// image arrives, A's late texture is ignored and B's is kept.
        /// </summary>
        object _lastRequestObject;

        internal void Bind(CommunityItemModel target)
        {
            _lastRequestObject = target;
            title.text = target.GetItem().GetName();
            description.text = target.GetItem().GetTitle();
            robotRanking.text = target.GetItem().GetLevel().ToString();
            cost.text = target.GetItem().GetParent().Value2.ToString();
            creator.text = target.GetItem().GetNote();
            styleRating.Set(target.GetItem().GetWeight());
            combatRating.Set(target.GetItem().GetPower());
            // The locked marker is shown only when the robot is neither the player's own nor within the player's level.
            lockedRoot.SetActive(target.IsOwnRobot() == false && target.IsLevelReached() == false);
            levelRequired.text = string.Format(StringResolver.ResolveString(85275510), target.GetItem().GetStock());
            ImageLoader.LoadTextureFromURL(target.GetItem().GetSlug(), com => OnComplete(target, com));
        }

        void OnComplete(object requestObject, Texture2D tex)
        {
            if(requestObject == _lastRequestObject)
                thumbnail.mainTexture = tex;
        }
    }
}
