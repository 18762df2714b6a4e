/*
 * The new garage slot offer of the garage view: it keeps the slot's price and answers the view's
 * buttons. Purchase asks to confirm when the wallet's GC can pay the price and says there is not
 * enough money otherwise; Confirm buys the slot, adds it to the garage and refreshes the wallet;
 * Cancel closes the dialogs.
 */
using Mothership;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class GarageDataSource
{
    readonly GarageView _view;
    uint _price;

    [Inject]
    internal IWallet Wallet { private get; set; }

    [Inject]
    internal GarageController Garage { private get; set; }

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    public GarageDataSource(GarageView view, IContainer container)
    {
        _view = view;
        _view.SetDataSource(this);
        container.Inject(this);
    }

    public void oof(uint price)
    {
        _price = price;
    }

    public void oog()
    {
        if (Wallet.GetCurrentBalance().hardCurrency >= _price)
        {
            _view.ShowConfirmationDialog(_price);
        }
        else
        {
            _view.ShowNotEnoughMoneyDialog();
        }
    }

    public void ooi()
    {
        _view.CloseConfirmationDialog();
        Garage.BeginLoading();
        BuyGarageSlotRequest request = RequestFactory.Create<BuyGarageSlotRequest>();
        request.SetAnswer(new ServiceAnswer<GarageSlotDependency>(OnSlotBought, OnPurchaseFailed));
        request.Execute();
    }

    public void ooj()
    {
        _view.CloseConfirmationDialog();
    }

    public void ook()
    {
        _view.CloseNotEnoughMoneyDialog();
    }

    void OnSlotBought(GarageSlotDependency slot)
    {
        Garage.AddGarageSlot(slot);
        Wallet.RefreshBalance();
        Garage.EndLoading();
    }

    void OnPurchaseFailed(ServiceBehaviour behaviour)
    {
        Garage.EndLoading();
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }
}
