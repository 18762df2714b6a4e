/*
 * The premium time offers: picking one (its index, sent by its copy of the offer button) asks
 * PremiumTimer to check the wallet, which answers with a confirmation or a not-enough-GC dialog;
 * confirming buys the offer. Start hands the view to PremiumTimer, lays out a button for each offer
 * served once they are loaded, and hides the view until the premium screen opens it.
 */
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

internal sealed class BuyPremiumView : MonoBehaviour, IChainListener
{
    public GameObject confirmationDialog;
    public UILabel offerNameLabel;
    public UILabel offerCostLabel;
    public GameObject notEnoughMoneyDialog;
    public UIButtonBroadcasterUInt offerButton;

    [Inject]
    internal PremiumTimer Timer { private get; set; }

    void Start()
    {
        Timer.PremiumView = this;
        Timer.AddOffersLoadedListener(ShowOffers);
        if (Timer.Offers != null)
        {
            ShowOffers(Timer.Offers);
        }
        CloseDialogs();
        gameObject.SetActive(false);
    }

    public void ShowConfirmationDialog(string offerName, uint cost)
    {
        offerNameLabel.text = offerName;
        offerCostLabel.text = cost.ToString();
        confirmationDialog.SetActive(true);
    }

    public void ShowNotEnoughMoneyDialog()
    {
        notEnoughMoneyDialog.SetActive(true);
    }

    public void Listen(object message)
    {
        if (message is uint)
        {
            Timer.SelectOffer((uint)message);
        }
        else if (message is ButtonType)
        {
            switch ((ButtonType)message)
            {
                case ButtonType.Confirm:
                    CloseDialogs();
                    Timer.BuyPremiumTime();
                    break;
                case ButtonType.Cancel:
                case ButtonType.Close:
                    CloseDialogs();
                    break;
            }
        }
    }

    /* One copy of the offer button for each offer, sending the offer's index; the template hides. */
    void ShowOffers(PremiumOffer[] offers)
    {
        for (int i = 0; i < offers.Length; i++)
        {
            UIButtonBroadcasterUInt offer = Instantiate(offerButton);
            offer.transform.parent = offerButton.transform.parent;
            offer.sendValue = (uint)i;
        }
        offerButton.gameObject.SetActive(false);
    }

    void CloseDialogs()
    {
        confirmationDialog.SetActive(false);
        notEnoughMoneyDialog.SetActive(false);
    }
}
