/*
 * The props of the mothership's hangar: the garage (with the bay of an owned slot and the bay of
 * a rental), its name plate and bay number, and the robot shop's showroom with its name plate and
 * premium sign. It hands itself to the garage, the robot shops and the robot upload once its
 * dependencies are in; they switch the props as the player moves between the screens. The
 * thumbnail of the robot for an upload is taken with the thumbnail camera.
 */
using Svelto.IoC;
using UnityEngine;

namespace Mothership
{
    internal sealed class MothershipPropActivator : MonoBehaviour, ComponentBase2
    {
        public GameObject garageProp;
        public GameObject ownedBayProp;
        public GameObject rentalBayProp;
        public GameObject robotShopProp;
        public GameObject robotShopPremiumSign;
        public UILabel garageNameLabel;
        public UILabel bayNumberLabel;
        public UILabel robotShopNameLabel;
        public int thumbnailWidth = 256;
        public int thumbnailHeight = 256;

        [Inject]
        internal GarageController Garage { private get; set; }

        [Inject]
        internal IRobotShopView RobotShopView { private get; set; }

        [Inject]
        internal RobotShopController FastTrackShop { private get; set; }

        [Inject]
        internal RobotUploadController RobotUpload { private get; set; }

        public void OnDependenciesInjected()
        {
            Garage.SetMothershipPropActivator(this);
            RobotShopView.SetPropActivator(this);
            FastTrackShop.SetPropActivator(this);
            RobotUpload.BindPropActivator(this);
        }

        public void SwitchToGarageProp()
        {
            robotShopProp.SetActive(false);
            garageProp.SetActive(true);
        }

        public void SwitchToRobotShopProp()
        {
            garageProp.SetActive(false);
            robotShopProp.SetActive(true);
        }

        public void SwitchCurrentGarageProp(bool isRental)
        {
            ownedBayProp.SetActive(!isRental);
            rentalBayProp.SetActive(isRental);
        }

        public void OnLeaveGarageScreen(bool isRental)
        {
            SwitchCurrentGarageProp(isRental);
        }

        public void OnLeaveRobotShopScreen(bool returnToGarage)
        {
            robotShopProp.SetActive(false);
            garageProp.SetActive(returnToGarage);
        }

        public void SwitchRobotShopProp(bool showName, bool showPremiumSign)
        {
            robotShopNameLabel.gameObject.SetActive(showName);
            robotShopPremiumSign.SetActive(showPremiumSign);
        }

        public void SetRobotName(string robotName)
        {
            robotShopNameLabel.text = robotName;
        }

        public void SetGarageNameAndBay(string robotName, uint bay, bool isRental)
        {
            garageNameLabel.text = robotName;
            bayNumberLabel.text = (bay + 1u).ToString();
            SwitchCurrentGarageProp(isRental);
        }

        public bool IsMothershipActive()
        {
            return garageProp.activeSelf == false && robotShopProp.activeSelf == false;
        }

        public Texture2D InitThumbnail()
        {
            return GenerateThumbnail();
        }

        public Texture2D GenerateThumbnail()
        {
            return new Texture2D(thumbnailWidth, thumbnailHeight, TextureFormat.RGB24, false);
        }
    }
}
