/*
 * Builds and runs the garage bay strip in a Unity UI. BuildSlots clones template objects into one
 * horizontal row: owned slots, a buy-new-slot offer, rented slots and a hidden buy-rental offer.
 * It also records which toggle button should show as selected. Clicks arrive through Listen as
 * either a slot index or a ButtonType and go on to the injected GarageController, the data source
 * or the slot selector. SetCurrentGarageData and ShowRentalGarage switch the header labels, action
 * buttons, build mode and slider between an owned bay and a rental, while LateUpdate applies the
 * pending toggle selection and a one-second coroutine keeps the rental countdown text and colour
 * current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.SignalChain;
using Svelto.Tasks;
using UnityEngine;

namespace Mothership
{
    public sealed class GarageView : MonoBehaviour, ComponentBase2, IChainListener
    {
        /// <summary>
        /// Template for owned slots: Start deactivates it and records its local position as the
        /// left edge of the row, and BuildSlots clones it and parents rented slots under the same
        /// parent.
        /// </summary>
        public GameObject garageSlotObject;
        public GameObject rentalSlotObject;
        public GameObject buyRentalSlotObject;
        public GameObject buyNewGarageSlotObject;
        public GameObject garageSlotRoot;

        public GameObject dismantleBtn;
        public GameObject renewRobotBtn;
        public GameObject buyRobotBtn;
        public GameObject deleteRentalBtn;

        public UIPanel confirmDialog;
        public UIPanel notEnoughMoneyDialog;

        public UILabel garageSlotCostLabel;
        public UILabel currentGarageNameLabel;
        public UILabel currentRobotRatingLabel;
        public UILabel currentNumberCubesLabel;
        public UILabel countdownLabel;
        public UILabel bayNumberLabel;

        public UIInput robotNameInput;
        /// <summary>
        /// Scrolls the slot strip; its value is a 0..1 fraction set from the selected bay's place
        /// in the row.
        /// </summary>
        public UISlider _slider;
        public UISliderPanelMover _sliderPanel;

        /// <summary>
        /// Counts from the last BuildSlots call; they size the toggle button array and divide the
        /// slider range.
        /// </summary>
        uint ownedSlotCount;
        uint rentedSlotCount;

        NewGarageButton newGarageButton;
        UIToggleLabelGroup toggleLabelGroup;

        /// <summary>
        /// Toggle target waiting to be selected; LateUpdate consumes it when syncActiveToggle is
        /// set and then clears the flag, so each request is applied once.
        /// </summary>
        GameObject activeGO;
        bool syncActiveToggle;

        /// <summary>
        /// Every object built by BuildSlots, in row order: owned slots, the buy-new offer, rented
        /// slots, then the buy-rental offer last.
        /// </summary>
        List<GameObject> garageSlots = new List<GameObject>();

        /// <summary>
        /// Horizontal spacing in local units between neighbouring slots, also used to size the
        /// slider panel.
        /// </summary>
        uint slotWidth = 144;

        public string thumbnailTierText = ":[tier]";

        /// <summary>
        /// For whole numbers this format prints plain digits, so bay 3 shows "3".
        /// </summary>
        string formatter = "0.#";
        Vector3 garageSlotStartPos = Vector3.zero;
        DateTime rentalDueDate;
        /// <summary>
        /// Index of the buy-rental offer in garageSlots; it stays -1 until BuildSlots runs, so
        /// UpdateRentalSlot must only be called after that.
        /// </summary>
        int buyRentalPosition = -1;

        /// <summary>
        /// Ranking clamp bounds for GetRobotRankingText; these defaults hold until OnTierDataLoaded
        /// replaces them from the tier table.
        /// </summary>
        float minATier = 300000f;
        float minSrTier = 2235000f;
        float maxStTier = 300000f;

        /// <summary>
        /// Read as one-based tier numbers: OnTierDataLoaded uses the ranking at this value minus
        /// one.
        /// </summary>
        public int maxRegularTier = 10;

        public int maxMegaTier = 12;

        #region Module dependencies

        GarageController _presenter;
        ICubeCountTracker _purchaseFlow;
        ShopDataProvider _thumbnails;
        GarageInputGate _inputGate;
        ITierData _tierData;

        GarageDataSource dataSource;
        GarageSlotSelector slotSelector;

        #endregion

        /// <summary>
        /// Filled by the injection container; the getter is private, so only this view reads it.
        /// </summary>
        [Inject]
        internal GarageController Presenter
        {
            private get
            {
                return this._presenter;
            }
            set
            {
                this._presenter = value;
            }
        }

        [Inject]
        internal ICubeCountTracker PurchaseFlow
        {
            private get
            {
                return this._purchaseFlow;
            }
            set
            {
                this._purchaseFlow = value;
            }
        }

        [Inject]
        internal ShopDataProvider Thumbnails
        {
            private get
            {
                return this._thumbnails;
            }
            set
            {
                this._thumbnails = value;
            }
        }

        [Inject]
        internal GarageInputGate InputGate
        {
            private get
            {
                return this._inputGate;
            }
            set
            {
                this._inputGate = value;
            }
        }

        [Inject]
        internal ITierData TierData
        {
            private get
            {
                return this._tierData;
            }
            set
            {
                this._tierData = value;
            }
        }
        /// <summary>
        /// Must be set before Listen handles Purchase, Confirm or Cancel, which read it.
        /// </summary>
        internal void SetDataSource(GarageDataSource source)
        {
            this.dataSource = source;
        }
        private GarageDataSource GetDataSource()
        {
            return this.dataSource;
        }
        /// <summary>
        /// Must be set before a slot click reaches Listen or a rename reaches OnRobotNameChange.
        /// </summary>
        internal void SetSlotSelector(GarageSlotSelector selector)
        {
            this.slotSelector = selector;
        }
        private GarageSlotSelector GetSlotSelector()
        {
            return this.slotSelector;
        }
        /// <summary>
        /// Runs once the properties above are injected. It registers this view with the controller,
        /// routes focus changes of the name input to the controller, starts the countdown coroutine
        /// and subscribes to tier data. The timer task is created only here, so this must run
        /// before Start, which pauses it through Hide.
        /// </summary>
        public void OnDependenciesInjected()
        {
            this.Presenter.SetGarageView(this);
            UIEventListener uiEventListener = this.robotNameInput.GetComponent<UIEventListener>();
            uiEventListener.onSelect = new UIEventListener.BoolDelegate(this.Presenter.OnRobotNameInputSelected);
            this.timerTask = TaskRunner.Instance.CreateTask().Start(this.UpdateSlotTimer(), true);
            this.TierData.RegisterOnTierDataLoaded(new Action<List<float>, List<uint>, List<uint>, List<string>>(this.OnTierDataLoaded));
        }
        /// <summary>
        /// Stops the countdown coroutine and clears the controller's reference to this view.
        /// </summary>
        private void OnDestroy()
        {
            this.timerTask.Stop();
            this.Presenter.SetGarageView(null);
        }
        /// <summary>
        /// Hides the template so only clones show, then records its position as the start of the
        /// row that BuildSlots lays out.
        /// </summary>
        private void Start()
        {
            this.garageSlotObject.SetActive(false);
            this.Hide();
            this.garageSlotStartPos = this.garageSlotObject.transform.localPosition;
            this.toggleLabelGroup = (base.GetComponent(typeof(UIToggleLabelGroup)) as UIToggleLabelGroup);
        }
        /// <summary>
        /// Signal chain callback. A uint is a slot index sent by a slot's broadcaster and asks the
        /// slot selector to equip that slot, with its id and owned flag. A ButtonType is dispatched
        /// to its handler, and any other value is ignored.
        /// </summary>
        public void Listen(object a)
        {
            if (!(a is ButtonType))
            {
                if (!(a is uint))
                {
                    return;
                }
                uint num = (uint)a;
                // num is a garageSlots index, as set through sendValue in BuildSlots; for rentals
                // it is one more than their toggle index because the buy-new offer sits at index
                // ownedSlotCount.
                GameObject gameObject = this.garageSlots[(int)num];
                
                GarageSlot currentGarageSlot = gameObject.GetComponent<GarageSlot>();
                // Objects without a GarageSlot component are ignored.
                if (currentGarageSlot != null)
                {
                     this.GetSlotSelector().TryEquipLoadout(currentGarageSlot.slotId, currentGarageSlot.isOwned);
                }
                return;
            }
            else
            {
                switch ((ButtonType)a)
                {
                    case ButtonType.Purchase:
                        this.GetDataSource().oog();
                        return;
                    case ButtonType.Confirm:
                        this.GetDataSource().ooi();
                        return;
                    // Cancel calls both data source methods, in this order.
                    case ButtonType.Cancel:
                        this.GetDataSource().ooj();
                        this.GetDataSource().ook();
                        return;
                    case ButtonType.SelectRobot:
                        this.Presenter.ValidateAndSwitchGarage();
                        return;
                    case ButtonType.BeginRenewRental:
                        this.Presenter.RenewRental();
                        return;
                    case ButtonType.BeginBuyCommunityItem:
                        this.Presenter.PurchaseCommunityRobot();
                        return;
                    case ButtonType.DeleteRentalItem:
                        this.Presenter.DeleteRental();
                        return;
                    case ButtonType.PreviewRobot:
                        this.Presenter.OpenRobotShop();
                        break;
                    default:
                        return;
                }
            }
        }
        /// <summary>
        /// Stops one short of the end, so the last object, the buy-rental offer that BuildSlots
        /// creates inactive, is left as it is and UpdateRentalSlot decides whether it shows.
        /// </summary>
        public void ShowSlots()
        {
            for (int i = 0; i < this.garageSlots.Count - 1; i++)
            {
                this.garageSlots[i].SetActive(true);
            }
        }
        /// <summary>
        /// Opens the view with both dialogs closed; the countdown stays paused until
        /// ShowRentalGarage resumes it.
        /// </summary>
        public void Show()
        {
            this.isActive = true;
            base.gameObject.SetActive(true);
            this.confirmDialog.gameObject.SetActive(false);
            this.notEnoughMoneyDialog.gameObject.SetActive(false);
            this.ShowSlots();
        }
        /// <summary>
        /// Pausing the timer keeps the countdown from ticking while the view is hidden.
        /// </summary>
        public void Hide()
        {
            this.timerTask.Pause();
            this.isActive = false;
            base.gameObject.SetActive(false);
        }
        public bool IsActive()
        {
            return this.isActive;
        }
        /// <summary>
        /// Destroys the previous slots and rebuilds the row, keeping the slider where it was. Owned
        /// slots get ids 0..n-1 and labels 1..n, then comes the buy-new offer, then rented slots
        /// labelled 1..m in dictionary order, then the buy-rental offer. Example with start x 0 and
        /// three owned plus two rentals: owned at 0, 144 and 288, the offer at 432, rentals at 576
        /// and 720, the buy-rental offer at 864, and a panel width of 936. Exceptions are logged,
        /// not thrown.
        /// </summary>
        internal void BuildSlots(List<GarageSlotDependency> ownedGarages, Dictionary<uint, GarageSlotData2> rentals, uint activeSlot, uint activeRentalId, bool isRentalActive, uint newSlotPrice)
        {
            try
            {
                // A destroyed Unity object compares equal to null, so this catches a call arriving
                // after the view was destroyed.
                if (this == null || base.gameObject == null)
                {
                    ErrorReporter.ReportError("GarageView.Load", "GarageView.Load", null, null);
                }
                else
                {
                    this.ClearSlots();
                    this.ownedSlotCount = (uint)ownedGarages.Count;
                    this.rentedSlotCount = (uint)rentals.Count;
                    int activeIndex = (int)activeSlot;
                    // Saved so the rebuild does not move the strip; it is restored after the panel
                    // width is set.
                    float num = this._slider.value;
                    Vector3 slotPosition = this.garageSlotStartPos;
                    // Holds only owned and rented buttons, so a toggle index is a slot's position
                    // among bays, not its garageSlots index.
                    this.toggleLabelGroup.buttonGOs = new UIButton[this.ownedSlotCount + this.rentedSlotCount];
                    this.activeGO = null;

                    //OWNED
                    for (uint num2 = 0u; num2 < this.ownedSlotCount; num2 += 1u)
                    {
                        int index = (int)num2;
                        GameObject gameObject = UnityEngine.Object.Instantiate(this.garageSlotObject) as GameObject;
                        gameObject.transform.parent = this.garageSlotObject.transform.parent;
                        GarageSlot component = gameObject.GetComponent<GarageSlot>();
                        gameObject.transform.localPosition = slotPosition;
                        gameObject.transform.localScale = Vector3.one;
                        this.garageSlots.Add(gameObject);
                        component.slotId = num2;
                        component.isOwned = true;
                        // For an owned slot the sent value, the slot id and the garageSlots index
                        // are the same number.
                        component.buttonBroadcaster.sendValue = num2;
                        component.bigLabel.text = (num2 + 1u).ToString(this.formatter);
                        component.smallLabel.text = (num2 + 1u).ToString(this.formatter);
                        component.bigLabelTitle.text = (num2 + 1u).ToString(this.formatter);
                        component.smallLabelTitle.text = (num2 + 1u).ToString(this.formatter);
                        component.robotNameLabel.text = ownedGarages[index].name;
                        component.bigx2Label.enabled = ownedGarages[index].canBeRewarded;
                        component.smallx2Label.enabled = ownedGarages[index].canBeRewarded;
                        string text = this.GetRobotRankingText(ownedGarages[index]);
                        component.robotRankingLabel.text = text;
                        component.robotRankingRolloverLabel.text = text;
                        slotPosition.x += (float)this.slotWidth;
                        UIToggleButtonBroadcaster uitoggleButtonBroadcaster = GameObjectUtility.GetComponentInChildrenOfType<UIToggleButtonBroadcaster>(gameObject);
                        // The toggle entry is the child button whose tween target is the
                        // broadcaster's toggle object; if none matches, the entry stays null.
                        if (uitoggleButtonBroadcaster != null)
                        {
                            UIButton[] componentsInChildren = GameObjectUtility.GetComponentsInChildrenOfType<UIButton>(uitoggleButtonBroadcaster.gameObject);
                            foreach (UIButton uibutton in componentsInChildren)
                            {
                                if (uitoggleButtonBroadcaster.toggleObject == uibutton.tweenTarget.gameObject)
                                {
                                    this.toggleLabelGroup.buttonGOs[num2] = uibutton;
                                    if (index == activeIndex)
                                    {
                                        this.activeGO = uibutton.tweenTarget.gameObject;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    // Asks LateUpdate to select activeGO once loading has finished.
                    this.syncActiveToggle = true;

                    //PURCHASE OFFER
                    GameObject gameObject2 = UnityEngine.Object.Instantiate(this.buyNewGarageSlotObject) as GameObject;
                    gameObject2.transform.parent = this.buyNewGarageSlotObject.transform.parent;
                    this.newGarageButton = gameObject2.GetComponent<NewGarageButton>();
                    this.SetNewGarageSlotPrice(newSlotPrice);
                    gameObject2.transform.localPosition = slotPosition;
                    gameObject2.transform.localScale = Vector3.one;
                    this.garageSlots.Add(gameObject2);
                    slotPosition.x += (float)this.slotWidth;

                    //RENTED
                    int num3 = 0;
                    foreach (KeyValuePair<uint, GarageSlotData2> keyValuePair in rentals)
                    {
                        // Toggle index of this rental, right after the owned ones; num3 is
                        // incremented next, so the first rental is labelled 1.
                        int num4 = (int)this.ownedSlotCount + num3;
                        num3++;
                        // An active rental takes over the selection, replacing the owned index.
                        if (isRentalActive && keyValuePair.Key == activeRentalId)
                        {
                            activeIndex = num4;
                        }
                        GameObject gameObject3 = UnityEngine.Object.Instantiate(this.rentalSlotObject) as GameObject;
                        gameObject3.transform.parent = this.garageSlotObject.transform.parent;
                        GarageSlot component2 = gameObject3.GetComponent<GarageSlot>();
                        gameObject3.transform.localPosition = slotPosition;
                        gameObject3.transform.localScale = Vector3.one;
                        this.garageSlots.Add(gameObject3);
                        component2.slotId = keyValuePair.Key;
                        component2.isOwned = false;
                        // Its own garageSlots index, which is num4 + 1.
                        component2.buttonBroadcaster.sendValue = (uint)(this.garageSlots.Count - 1);
                        component2.bigLabel.text = num3.ToString(this.formatter);
                        component2.smallLabel.text = num3.ToString(this.formatter);
                        component2.bigLabelTitle.text = num3.ToString(this.formatter);
                        component2.smallLabelTitle.text = num3.ToString(this.formatter);
                        component2.robotNameLabel.text = keyValuePair.Value.abjt().GetName();
                        component2.bigx2Label.enabled = keyValuePair.Value.abkd();
                        component2.smallx2Label.enabled = keyValuePair.Value.abkd();
                        string text2 = GameObjectUtility.FormatCompactNumber((float)keyValuePair.Value.abjt().GetLevel());
                        component2.robotRankingLabel.text = text2;
                        component2.robotRankingRolloverLabel.text = text2;
                        // The thumbnail is applied through the callback, possibly after this
                        // method has returned.
                        this.Thumbnails.LoadTextureFromURL(keyValuePair.Value.abjt().GetSlug(), new Action<Texture2D>(component2.ShowThumbnail));
                        slotPosition.x += (float)this.slotWidth;
                        UIToggleButtonBroadcaster uitoggleButtonBroadcaster2 = GameObjectUtility.GetComponentInChildrenOfType<UIToggleButtonBroadcaster>(gameObject3);
                        if (uitoggleButtonBroadcaster2 != null)
                        {
                            UIButton[] componentsInChildren2 = GameObjectUtility.GetComponentsInChildrenOfType<UIButton>(uitoggleButtonBroadcaster2.gameObject);
                            foreach (UIButton button in componentsInChildren2)
                            {
                                if (uitoggleButtonBroadcaster2.toggleObject == button.tweenTarget.gameObject)
                                {
                                    this.toggleLabelGroup.buttonGOs[num4] = button;
                                    if (activeIndex == num4)
                                    {
                                        this.activeGO = button.tweenTarget.gameObject;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    GameObject gameObject4 = UnityEngine.Object.Instantiate(this.buyRentalSlotObject) as GameObject;
                    // Created hidden and kept as the last list entry; UpdateRentalSlot shows and
                    // fills it.
                    gameObject4.SetActive(false);
                    gameObject4.transform.parent = this.buyRentalSlotObject.transform.parent;
                    gameObject4.transform.localPosition = slotPosition;
                    gameObject4.transform.localScale = Vector3.one;
                    this.buyRentalPosition = this.garageSlots.Count;
                    this.garageSlots.Add(gameObject4);
                    // The panel ends half a slot past the buy-rental offer's position.
                    this._sliderPanel.panelSize.x = slotPosition.x + (float)this.slotWidth / 2f;
                    this._slider.value = num;
                    
                    // An owned index out of range falls back to bay 0 and is logged rather than
                    // thrown.
                    if (activeSlot >= this.ownedSlotCount)
                    {
                        activeSlot = 0u;
                        UnityEngine.Debug.LogException(new Exception("GarageView.Load[EXCEPTION]: Active garage shouldn't exceed View.OnPlayersRobots ownedSlotCount"));
                    }
                    // When isRentalActive is true, activeRentalId must be a key of rentals, since
                    // the dictionary indexer is used.
                    if (isRentalActive)
                    {
                        this.ShowRentalGarage(activeRentalId, rentals[activeRentalId]);
                    }
                    else
                    {
                        int index2 = (int)activeSlot;
                        this.SetCurrentGarageData(activeSlot, ownedGarages[index2]);
                    }
                }
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogException(exception);
            }
        }
        /// <summary>
        /// Fills the buy-rental offer from a community item, or hides it when the item name is
        /// empty. Every price label gets the same value, read from the item's parent.
        /// </summary>
        internal void UpdateRentalSlot(CommunityItemModel item)
        {
            GameObject gameObject = this.garageSlots[this.buyRentalPosition];
            if (item.GetItem().GetName().Length > 0)
            {
                gameObject.SetActive(true);
                RandomRentalSlot component = gameObject.GetComponent<RandomRentalSlot>();
                if (component != null)
                {
                    for (int i = 0; i < component.rentalPriceLabels.Length; i++)
                    {
                        component.rentalPriceLabels[i].text = item.GetItem().GetParent().Value2.ToString();
                    }
                    component.nameLabel.text = item.GetItem().GetName();
                    component.id = item.GetItem().GetId();
                    this.Thumbnails.LoadTextureFromURL(item.GetItem().GetSlug(), new Action<Texture2D>(component.ShowThumbnail));
                    return;
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Applies a pending toggle selection only once the controller reports it is not loading,
        /// and clears the flag so the selection happens once per request. The slider refresh then
        /// runs a frame later through ForceUpdateSlider.
        /// </summary>
        private void LateUpdate()
        {
            if (!this.Presenter.IsLoading() && this.syncActiveToggle && this.activeGO != null)
            {
                this.syncActiveToggle = false;
                this.toggleLabelGroup.SelectedButton(this.activeGO);
                TaskRunner.Instance.Run(this.ForceUpdateSlider(), true);
            }
        }
        /// <summary>
        /// Does nothing before BuildSlots has created the buy-new offer; after that it rewrites
        /// every price label on it.
        /// </summary>
        public void SetNewGarageSlotPrice(uint price)
        {
            if (this.newGarageButton != null)
            {
                foreach (UILabel uilabel in this.newGarageButton.newGaragePriceLabel)
                {
                    uilabel.text = price.ToString();
                }
            }
        }
        /// <summary>
        /// Switches the header and buttons to an owned bay. It leaves rental mode and pauses the
        /// countdown, enables the dismantle button and the name input, hides the rental-only
        /// controls and turns build mode on. garageSlotId is used directly as a garageSlots and
        /// toggle index, which match only for owned slots.
        /// </summary>
        public void SetCurrentGarageData(uint garageSlotId, GarageSlotDependency garage)
        {
            this.isInRental = false;
            this.timerTask.Pause();
            string text = garage.name;
            string text3 = garage.numberCubes.ToString();
            this.currentGarageNameLabel.text = text;
            this.currentNumberCubesLabel.text = text3;

            GarageSlot component = this.garageSlots[(int)garageSlotId].GetComponent<GarageSlot>();
            component.robotNameLabel.text = text;
            component.bigx2Label.enabled = garage.canBeRewarded;
            component.smallx2Label.enabled = garage.canBeRewarded;
            this.bayNumberLabel.text = (garageSlotId + 1u).ToString(this.formatter);
            string robotRankingText = this.GetRobotRankingText(garage);
            component.robotRankingLabel.text = robotRankingText;
            component.robotRankingRolloverLabel.text = robotRankingText;
            this.dismantleBtn.SetActive(true);
            this.renewRobotBtn.SetActive(false);
            this.buyRobotBtn.SetActive(false);
            this.deleteRentalBtn.SetActive(false);
            this.countdownLabel.gameObject.SetActive(false);
            UIButton[] componentsInChildren = this.robotNameInput.GetComponents<UIButton>();
            foreach (UIButton uibutton in componentsInChildren)
            {
                uibutton.isEnabled = true;
            }
            this.InputGate.EnableBuildMode(true);
            // Splits the slider range into owned + rented + 1 steps, counting the buy-new offer.
            // Example: 3 owned, 2 rented and bay 2 give 1/6 × 2 ≈ 0.333.
            float num = 1f / (float)(this.ownedSlotCount + this.rentedSlotCount + 1u) * garageSlotId;
            this._slider.value = num;
            this.ForceUpdateCurrentSlot((int)garageSlotId);
        }
        /// <summary>
        /// Switches the header and buttons to a rental. It stores the due date for the countdown,
        /// resumes the timer only while the view is active, disables the name input and turns build
        /// mode off.
        /// </summary>
        internal void ShowRentalGarage(uint rentalId, GarageSlotData2 rental)
        {
            this.currentGarageNameLabel.text = rental.abjt().GetName();
            this.bayNumberLabel.text = rental.abkb().ToString(this.formatter);
            this.rentalDueDate = rental.abjv();
            this.isInRental = true;
            if (this.isActive)
            {
                // NOT_SET differs from every colour state, so the first tick always repaints the
                // label.
                this.countdownState = CountdownState.NOT_SET;
                this.timerTask.Resume();
            }
            this.dismantleBtn.SetActive(false);
            this.renewRobotBtn.SetActive(true);
            this.buyRobotBtn.SetActive(true);
            this.deleteRentalBtn.SetActive(true);
            this.countdownLabel.gameObject.SetActive(true);
            UIButton[] componentsInChildren = this.renewRobotBtn.GetComponents<UIButton>();
            foreach (UIButton uibutton in componentsInChildren)
            {
                // Renew is clickable only when the item reports locked and GetCreated lies in the
                // future; buy uses IsVisible with the same date test.
                uibutton.isEnabled = (rental.abjt().IsLocked() && rental.abjt().GetCreated() > DateTime.UtcNow);
            }
            UIButton[] componentsInChildren2 = this.buyRobotBtn.GetComponents<UIButton>();
            foreach (UIButton uibutton2 in componentsInChildren2)
            {
                uibutton2.isEnabled = (rental.abjt().IsVisible() && rental.abjt().GetCreated() > DateTime.UtcNow);
            }
            UIButton[] componentsInChildren3 = this.robotNameInput.GetComponents<UIButton>();
            foreach (UIButton uibutton3 in componentsInChildren3)
            {
                uibutton3.isEnabled = false;
            }
            this.InputGate.EnableBuildMode(false);
            // Uses abkb() as the rental's position, adding one step for the buy-new offer.
            // Example: 3 owned, 2 rented and abkb() returning 1 give 5/6 ≈ 0.833 and toggle index
            // 4.
            float num = 1f / (float)(this.ownedSlotCount + this.rentedSlotCount + 1u) * (this.ownedSlotCount + 1u + rental.abkb());
            this._slider.value = num;
            this.ForceUpdateCurrentSlot((int)(this.ownedSlotCount + rental.abkb()));
        }
        /// <summary>
        /// index is a toggle index, not a garageSlots index, and an out-of-range value is ignored;
        /// the actual selection happens later in LateUpdate.
        /// </summary>
        public void ForceUpdateCurrentSlot(int index)
        {
            if (index < this.toggleLabelGroup.buttonGOs.Length)
            {
                UIButton uibutton = this.toggleLabelGroup.buttonGOs[index];
                this.activeGO = uibutton.tweenTarget.gameObject;
                this.syncActiveToggle = true;
            }
        }
        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, but the list is emptied at once so
        /// the rebuild starts from index 0.
        /// </summary>
        private void ClearSlots()
        {
            this.timerTask.Pause();
            foreach (GameObject obj in this.garageSlots)
            {
                UnityEngine.Object.Destroy(obj);
            }
            this.garageSlots.Clear();
        }
        /// <summary>
        /// Only shows the dialog and the cost; its confirm and cancel buttons come back through
        /// Listen.
        /// </summary>
        public void ShowConfirmationDialog(uint cost)
        {
            this.confirmDialog.gameObject.SetActive(true);
            this.garageSlotCostLabel.text = cost.ToString();
        }
        public void CloseConfirmationDialog()
        {
            this.confirmDialog.gameObject.SetActive(false);
        }
        public void ShowNotEnoughMoneyDialog()
        {
            this.notEnoughMoneyDialog.gameObject.SetActive(true);
        }
        public void CloseNotEnoughMoneyDialog()
        {
            this.notEnoughMoneyDialog.gameObject.SetActive(false);
        }
        /// <summary>
        /// Reads the text from the input that raised the event, cleans it, hands it to the slot
        /// selector and drops focus.
        /// </summary>
        public void OnRobotNameChange()
        {
            string text = UIInput.current.value;
            text = this.SanitiseName(text);
            this.GetSlotSelector().SubmitNameChange(text);
            this.robotNameInput.isSelected = false;
        }
        /// <summary>
        /// Trims first, then removes four resolved strings and turns angle brackets into spaces.
        /// The name is not trimmed again, so "a&lt;b" becomes "a b" and "&lt;x" becomes " x".
        /// </summary>
        private string SanitiseName(string name)
        {
            name = name.Trim();
            name = name.Replace(StringResolver.ResolveString(85319384), string.Empty);
            name = name.Replace(StringResolver.ResolveString(85319376), string.Empty);
            name = name.Replace(StringResolver.ResolveString(85319208), string.Empty);
            name = name.Replace(StringResolver.ResolveString(85319200), string.Empty);
            name = name.Replace("<", " ");
            name = name.Replace(">", " ");
            return name;
        }
        /// <summary>
        /// Only rankings is read. Example: with maxRegularTier 10, maxMegaTier 12 and eight
        /// rankings, both indices clamp to 7, so all three bounds take the last ranking.
        /// </summary>
        private void OnTierDataLoaded(List<float> rankings, List<uint> tierIds, List<uint> seatOrders, List<string> displayNames)
        {
            int index = Mathf.Clamp(this.maxRegularTier - 1, 0, rankings.Count - 1);
            int index2 = Mathf.Clamp(this.maxMegaTier - 1, 0, rankings.Count - 1);
            this.minATier = (this.maxStTier = rankings[index]);
            this.minSrTier = rankings[index2];
        }
        /// <summary>
        /// Without a mega seat the ranking is clamped to 0..minATier; with one, to
        /// maxStTier..minSrTier. Example: a ranking of 500000 with minATier 300000 shows the
        /// compact form of 300000.
        /// </summary>
        private string GetRobotRankingText(GarageSlotDependency garage)
        {
            if (!garage.hasMegaSeat)
            {
                float num = Mathf.Clamp(garage.robotRanking, 0f, this.minATier);
                return GameObjectUtility.FormatCompactNumber(num);
            }
            float num2 = Mathf.Clamp(garage.robotRanking, this.maxStTier, this.minSrTier);
            return GameObjectUtility.FormatCompactNumber(num2);
        }

        #region Garage Slots Countdown
        /// <summary>
        /// Created in OnDependenciesInjected and paused by Hide, ClearSlots, SetCurrentGarageData
        /// and on expiry; only ShowRentalGarage resumes it.
        /// </summary>
        private TaskRoutine timerTask;
        /// <summary>
        /// Colour state last applied to the countdown label, so the label is recoloured only when
        /// the state changes.
        /// </summary>
        private CountdownState countdownState;
        private bool isInRental;
        private bool isActive = false;
        /// <summary>
        /// Ticks once a second for the life of the view. It writes the label only when loading is
        /// done, a rental is shown and the controller does not report the rental expired. The time
        /// left picks text and colour: a day or more is white, at least an hour is amber, less is
        /// red. Example: 1 day 3 h 10 min left shows "1 days, 3 hr rented" in white.
        /// </summary>
        private IEnumerator UpdateSlotTimer()
        {
            for(;;)
            {
                if (!this.Presenter.IsLoading() && isInRental && !this.Presenter.IsRentalExpired())
                {
                    CountdownState countdownState = CountdownState.WHITE;
                    // On expiry the controller is told and the task pauses itself, so the message
                    // stays until a rental is shown again.
                    if (this.Presenter.HasRentalExpired())
                    {
                        countdownLabel.text = "Preview only";
                        countdownState = CountdownState.RED;
                        this.Presenter.OnRentalExpired();
                        
                        timerTask.Pause();
                    }
                    else
                    {   
                        TimeSpan timeSpan = this.rentalDueDate - DateTime.UtcNow;
                        if (timeSpan.Days > 0)
                        {
                            countdownLabel.text = string.Format("{0} days, {1} hr rented", timeSpan.Days, timeSpan.Hours);
                            countdownState = CountdownState.WHITE;
                        }
                        else if (timeSpan.Hours > 0)
                        {
                            countdownLabel.text = string.Format ("{0} hr {1} min rented", timeSpan.Hours, timeSpan.Minutes);
                            countdownState = CountdownState.AMBER;
                        }
                        else
                        {
                            countdownLabel.text = string.Format("{0} min {1} sec rented", timeSpan.Minutes, timeSpan.Seconds);
                            countdownState = CountdownState.RED;
                        }
                    }
                    if (countdownState != this.countdownState)
                    {
                        this.countdownState = countdownState;
                        switch (this.countdownState)
                        {
                            case CountdownState.WHITE:
                                countdownLabel.color = Color.white;
                                break;
                            case CountdownState.AMBER:
                                countdownLabel.color = new Color(0.9765f, 0.5137f, 0.0902f);
                                break;
                            case CountdownState.RED:
                                countdownLabel.color = new Color(0.6314f, 0f, 0f);
                                break;
                        }
                    }
                }
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Waits one frame, so ForceUpdate runs on the frame after LateUpdate selected the toggle.
        /// </summary>
        private IEnumerator ForceUpdateSlider()
        {
            yield return null;
            _slider.ForceUpdate();
        }
        #endregion
    }
}
