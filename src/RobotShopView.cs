/*
 * Acts as the view for RobotShopController. The controller pushes data in through
 * PopulateItemList, ShowRobotDetails and the dialog methods, and button clicks come back through
 * Listen, which forwards them to the controller. Each list entry is a clone of one template item,
 * tagged with its list index. Start needs Presenter already injected, and it captures the state
 * that later calls rely on.
 */
using UnityEngine;
using Svelto.SignalChain;
using System.Collections.Generic;
using Svelto.IoC;
using System;

public sealed class RobotShopView : MonoBehaviour, IChainListener
{    
    public UILabel robotDescriptionA;
    public UILabel robotDescriptionB;
    public UILabel robotGC;
    public UILabel starterPackLabel;
    public UISprite spriteGC;
    public UIPanel confirmDialog;
    public UIPanel notEnoughMoneyDialog;
    public UILabel robotCostLabel;
    public UIButton buyRobotButton;
    public UILabel buyRobotButtonLabel;
    public UILabel buyRobotCostLabel;
    
    public GameObject itemListGameObject;

    public Collider featureRosetteObj;
    public UILabel featureRosetteLabel;

    /// <summary>
    /// Gathered once in Start and reset to Normal after every detail refresh.
    /// </summary>
    UIButton[] _rosetteButtons;

    Vector3 _itemListStartPos;

    [Inject]
    internal RobotShopController Presenter
    {
        private get;
        set;
    }
    
    public bool IsActive { get { return gameObject.activeSelf; } }

    void Start()
    {
        Presenter.SetView(this);
        _itemListStartPos = itemListGameObject.transform.localPosition;

        // Passing true also collects buttons on inactive children, so the buttons are found even
        // while the rosette is switched off.
        _rosetteButtons = featureRosetteObj.GetComponentsInChildren<UIButton>(true);
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Clones the template once per entry and places the clones left to right from the template's
    /// start position, 144 units apart; for example, the third entry (i = 2) sits at start x + 288.
    /// Each clone sends its zero-based index, while its titles show the one-based number. The
    /// template is deactivated only after cloning, so the clones stay active.
    /// </summary>
    internal void PopulateItemList(List<RecordEntry> items)
    {
        var itemPosition = _itemListStartPos;
        var itemCount = items.Count;
        for(var i = 0; i < itemCount; i++)
        {
            var currentItem = items[i];

            var itemGO = Instantiate(itemListGameObject) as GameObject;
            itemGO.transform.parent = itemListGameObject.transform.parent;

            var itemView = itemGO.GetComponent<RobotShopItemView>();
            itemView.transform.localPosition = itemPosition;
            itemView.transform.localScale = Vector3.one;

            // Format string for the one-based number shown in both title labels.
            var iToCultureStringNo = StringResolver.ResolveString(85304027);
            itemView.buttonBroadcaster.sendValue = (uint)i;
            itemView.bigLabel.text = string.Empty;
            itemView.smallLabel.text = string.Empty;
            itemView.bigLabelTitle.text = (i + 1).ToString(iToCultureStringNo);
            itemView.smallLabelTitle.text = (i + 1).ToString(iToCultureStringNo);
            itemView.robotNameLabel.text = items[i].GetName();
            itemView.robotRatingLabel.text = string.Empty;
            itemView.bigx2Label.enabled = false;
            itemView.smallx2Label.enabled = false;
            itemView.smallThumbnail.spriteName = currentItem.GetTag();
            itemView.bigThumbnail.spriteName = currentItem.GetTag();
            itemPosition.x += 144;
        }
        itemListGameObject.SetActive(false);
    }
    
    internal void ShowRobotDetails(RecordEntry robotShopItemData)
    {
        // A '&' in the entry's texts becomes a line break on screen.
        starterPackLabel.text = robotShopItemData.GetLabel().Replace('&', '\n');
        robotDescriptionA.text = robotShopItemData.GetDescription().Replace('&', '\n');
        robotDescriptionB.text = robotShopItemData.GetUrl().Replace('&', '\n');
        buyRobotCostLabel.text = robotShopItemData.GetTypeId().ToString();
        
        // A disabled entry turns the buy button into a feature-link button and shows no price; an
        // enabled entry shows the GetTypeId value as its price and starts a purchase.
        if(!robotShopItemData.IsEnabled())
        {
            buyRobotButton.gameObject.GetComponent<UIGenericButtonBroadcaster>().buttonType = ButtonType.SelectFeature;
            robotGC.text = string.Empty;
            spriteGC.enabled = false;
            buyRobotButtonLabel.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.ROBOTSHOP_BUYROBOTBUTTON_FEATUREURL);
        }
        else
        {
            buyRobotButton.gameObject.GetComponent<UIGenericButtonBroadcaster>().buttonType = ButtonType.BeginBuyRobot;
            robotGC.text = robotShopItemData.GetTypeId().ToString();
            spriteGC.enabled = true;
            buyRobotButtonLabel.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.ROBOTSHOP_BUYROBOTBUTTON_BUY);
        }

        // The rosette is visible whenever GetValue is non-empty, but its collider is enabled only
        // when GetExtra is non-empty.
        featureRosetteObj.gameObject.SetActive(!String.IsNullOrEmpty(robotShopItemData.GetValue()));
        featureRosetteObj.enabled = !String.IsNullOrEmpty(robotShopItemData.GetExtra());
        featureRosetteLabel.text = robotShopItemData.GetValue();

        RobotButtonSelectionCleanup();
    }

    void RobotButtonSelectionCleanup()
    {
        for(var i = 0; i < _rosetteButtons.Length; i++)
        {
            _rosetteButtons[i].state = UIButtonColor.State.Normal;
        }
    }

    /// <summary>
    /// A uint is a list index sent by an item button, and a ButtonType comes from the screen's
    /// other buttons; any other value is ignored.
    /// </summary>
    public void Listen(object obj)
    {
        if(obj is uint)
        {
            var robotIndex = (uint)obj;
            Presenter.SelectRobot(robotIndex);
        }
        else 
        if(obj is ButtonType)
        {
            var buttonType = (ButtonType)obj;
            switch (buttonType)
            {
                case ButtonType.BeginBuyRobot:
                    Presenter.ListenWallet();
                    break;
                case ButtonType.Confirm:
                    Presenter.PurchaseRobot();
                    break;
                // Cancel is shared by both dialogs, so both close paths run.
                case ButtonType.Cancel:
                    Presenter.CancelConfirmation();
                    Presenter.CloseNotEnoughMoney();
                    break;
                case ButtonType.SelectFeature:
                    Presenter.OpenRobotUrl();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// The dialog stays open until CloseConfirmationDialog is called.
    /// </summary>
    public void ShowConfirmationDialog(uint cost)
    {
        confirmDialog.gameObject.SetActive(true);
        robotCostLabel.text = cost.ToString();
    }

    public void CloseConfirmationDialog()
    {
        confirmDialog.gameObject.SetActive(false);
    }

    public void ShowNotEnoughMoneyDialog()
    {
        notEnoughMoneyDialog.gameObject.SetActive(true);
    }

    public void CloseNotEnoughMoneyDialog()
    {
        notEnoughMoneyDialog.gameObject.SetActive(false);
    }
}
