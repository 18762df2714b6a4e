/*
 * Drives the robot rating popup for the garage's current rental slot. ShowRatingPopup opens the
 * popup with the robot's name and loads its thumbnail, and confirming a rating posts the robot's
 * id and both scores through a service request. BindRatingPopup must run before the other methods,
 * since they all use the popup it stores.
 */
using Svelto.ServiceLayer;
using UnityEngine;

/// <summary>
/// This presenter should be used to control the Panel that allows the user to
/// rate the robot that they had clicked on.
/// </summary>
internal sealed class RateYourRobotController {
    private Mothership.RateYourRobotPopup ratingPopup;
    private GarageController session;
    private IServiceRequestFactory requestFactory;
    private Mothership.RobotShopLoadingPresenter loadingPresenter;
    private IAmmoStore repository;
    private ShopDataProvider thumbnailLoader;

    public RateYourRobotController() {
    }

    [Svelto.IoC.Inject]
    internal GarageController Session {
        private get { return this.session; }
        set { this.session = value; }
    }

    [Svelto.IoC.Inject]
    internal IServiceRequestFactory RequestFactory {
        private get { return this.requestFactory; }
        set { this.requestFactory = value; }
    }

    [Svelto.IoC.Inject]
    internal Mothership.RobotShopLoadingPresenter LoadingPresenter {
        private get { return this.loadingPresenter; }
        set { this.loadingPresenter = value; }
    }

    [Svelto.IoC.Inject]
    internal IAmmoStore Repository {
        private get { return this.repository; }
        set { this.repository = value; }
    }

    [Svelto.IoC.Inject]
    internal ShopDataProvider ThumbnailLoader {
        private get { return this.thumbnailLoader; }
        set { this.thumbnailLoader = value; }
    }

    public void BindRatingPopup(Mothership.RateYourRobotPopup popup) {
        this.ratingPopup = popup;
        // The slot is looked up when the rating is confirmed. Its robot id and the two scores
        // travel in one UintTriple, and the loading indicator stays up until an answer arrives.
        this.ratingPopup.OnRatingConfirmedEvent += (uint firstScore, uint secondScore) => {
            GarageSlotData2 slot = this.Repository.__na9903f598917b89df305f062(this.Session.CurrentRentalSlot);
            UintTriple dependency = new UintTriple();
            dependency.First = slot.abjt().GetId();
            dependency.Second = firstScore;
            dependency.Third = secondScore;
            this.LoadingPresenter.NotifyLoading();
            IPostRatingRequest request = this.RequestFactory.Create<IPostRatingRequest, UintTriple>(dependency);
            request.SetAnswer(new ServiceAnswer<bool>(this.OnRatingSaved, this.OnRatingFailed));
            request.Execute();
        };
    }

    public bool IsPopupVisible() {
        return this.ratingPopup.gameObject.activeSelf;
    }

    public void ShowRatingPopup() {
        if (this.Session.IsRentalSelected == true) {
            GarageSlotData2 slot = this.Repository.__na9903f598917b89df305f062(this.Session.CurrentRentalSlot);
            if (slot.abkf() == false) {
                // The thumbnail arrives asynchronously, so the popup is shown with the name first
                // and the picture is filled in when the callback fires.
                this.ThumbnailLoader.LoadTextureFromURL(slot.abjt().GetSlug(), (Texture2D thumbnail) => {
                    this.ratingPopup.ShowThumbnail(thumbnail);
                });
                this.ratingPopup.Show(slot.abjt().GetName());
            }
        }
    }

    private void OnRatingSaved(bool result) {
        this.FinishRating();
    }

    private void OnRatingFailed(ServiceBehaviour behaviour) {
        this.FinishRating();
    }

    /// <summary>
    /// Both success and failure end here, so the slot gets abke(true) and the loading indicator is
    /// released whatever the outcome. The slot is fetched again from the session's current rental
    /// slot at that moment.
    /// </summary>
    private void FinishRating() {
        GarageSlotData2 slot = this.Repository.__na9903f598917b89df305f062(this.Session.CurrentRentalSlot);
        slot.abke(true);
        this.LoadingPresenter.NotifyLoadingDone();
    }
}
