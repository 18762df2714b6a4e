/*
 * The premium time offers: picking one (its index, sent by the offer's button) asks PremiumTimer
 * to check the wallet, which answers with a confirmation or a not-enough-GC dialog; confirming
 * buys the offer. Start hands the view to PremiumTimer and hides it until the premium screen
 * opens it.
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

    [Inject]
    internal PremiumTimer Timer { private get; set; }

    void Start()
    {
        Timer.PremiumView = this;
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

    void CloseDialogs()
    {
        confirmationDialog.SetActive(false);
        notEnoughMoneyDialog.SetActive(false);
    }
}
