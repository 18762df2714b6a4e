/*
 * Shows the shop's buy, rent, renew, delete-rental and not-enough-funds dialogs and turns the
 * button signals they raise into plain events. Once injection finishes, the view registers itself
 * with TransactionService. Each Show method passes its price or dates straight to the matching
 * dialog. Button presses reach Listen through the Svelto signal chain as ButtonType values, and
 * Listen forwards each one to the handlers subscribed to the matching event.
 */
using Svelto.IoC;
using UnityEngine;
using System;

namespace Mothership
{
    public class RobotShopTransactionView : MonoBehaviour, ComponentBase2, Svelto.SignalChain.IChainListener
    {
        public ConfirmTransactionDialog transactionDialog;
        public ConfirmRentDialog rentTransactionDialog;
        /// <summary>
        /// This uses the same dialog type as rentTransactionDialog but is a separate instance, so a
        /// renewal is shown and hidden independently of a first rental.
        /// </summary>
        public ConfirmRentDialog rentRenewTransactionDialog;
        public NotEnoughMoneyDialog notEnoughMoneyDialog;
        public NotEnoughRPDialog notEnoughRPDialog;
        public RentalExpiredDialog rentalExpiredDialog;
        public DeleteRentalDialog deleteRentalDialog;

        /// <summary>
        /// These are the backing delegates for the events below. They are kept as fields so Listen
        /// can invoke them directly, and each stays null until something subscribes.
        /// </summary>
        private Action _onConfirm;
        private Action _onRenew;
        private Action _onPurchaseEvent;
        private Action _onCancel;
        private Action _onClose;

        /// <summary>
        /// This is read only in OnDependenciesInjected, so it must be injected before that callback
        /// runs.
        /// </summary>
        [Inject] internal TransactionService ViewRegistrar { private get; set; }
        [Inject] internal GuiScreenController GuiNavigator { private get; set; }

        public event Action OnConfirmEvent
        {
            add { _onConfirm += value; }
            remove { _onConfirm -= value; }
        }
        public event Action OnRenewEvent
        {
            add { _onRenew += value; }
            remove { _onRenew -= value; }
        }
        public event Action OnPurchaseEvent
        {
            add { _onPurchaseEvent += value; }
            remove { _onPurchaseEvent -= value; }
        }
        public event Action OnCancelEvent
        {
            add { _onCancel += value; }
            remove { _onCancel -= value; }
        }
        public event Action OnCloseEvent
        {
            add { _onClose += value; }
            remove { _onClose -= value; }
        }

        /// <summary>
        /// This runs after the container fills the injected properties, which is why the binding
        /// happens here: ViewRegistrar is guaranteed to be set at this point.
        /// </summary>
        public void OnDependenciesInjected()
        {
            ViewRegistrar.BindView(this);
        }

        public void ShowBuyConfirmationDialog(uint price)
        {
            transactionDialog.Show(price);
        }

        public void ShowRentConfirmationDialog(uint price)
        {
            rentTransactionDialog.Show(price);
        }

        public void ShowRentRenewConfirmationDialog(uint price)
        {
            rentRenewTransactionDialog.Show(price);
        }

        public void ShowNotEnoughMoneyDialog(uint price)
        {
            notEnoughMoneyDialog.Show(price);
        }

        public void ShowNotEnoughRPDialog(uint price)
        {
            notEnoughRPDialog.Show(price);
        }

        public void ShowRentalExpiredDialog(bool isExpired, bool isOwned, System.DateTime endDate)
        {
            // Only this dialog touches navigation: the garage screen gets a blocking state before
            // the dialog appears.
            GuiNavigator.SetBlockingState(GuiScreens.Garage, GuiInputType.Show);
            rentalExpiredDialog.Show(isExpired, isOwned, endDate);
        }

        public void ShowDeleteRentalDialog(System.DateTime endDate)
        {
            deleteRentalDialog.Show(endDate);
        }

        /// <summary>
        /// Hides every dialog in turn without checking which one is open.
        /// </summary>
        public void CloseAllDialogs()
        {
            transactionDialog.Hide();
            rentTransactionDialog.Hide();
            rentRenewTransactionDialog.Hide();
            notEnoughMoneyDialog.Hide();
            notEnoughRPDialog.Hide();
            rentalExpiredDialog.Hide();
            deleteRentalDialog.Hide();
        }

        /// <summary>
        /// Accepts whatever the signal chain delivers. Anything that is not a ButtonType is
        /// ignored, and so is any ButtonType value without a case below.
        /// </summary>
        public void Listen(object o)
        {
            if (o is ButtonType)
            {
                var buttonType = (ButtonType)o;

                switch (buttonType)
                {
                    case ButtonType.Confirm:
                        // The delegate is null when nobody has subscribed, and invoking a null
                        // delegate would throw, so the press is simply dropped.
                        if (_onConfirm != null)
                        {
                            _onConfirm();
                        }
                        break;

                    // Renew and community-item buttons raise OnRenewEvent and OnPurchaseEvent
                    // respectively, not OnConfirmEvent.
                    case ButtonType.BeginRenewRental:
                        if (_onRenew != null)
                        {
                            _onRenew();
                        }
                        break;

                    case ButtonType.BeginBuyCommunityItem:
                        if (_onPurchaseEvent != null)
                        {
                            _onPurchaseEvent();
                        }
                        break;

                    case ButtonType.Cancel:
                        if (_onCancel != null)
                        {
                            _onCancel();
                        }
                        break;

                    case ButtonType.Close:
                        if (_onClose != null)
                        {
                            _onClose();
                        }
                        break;
                }
            }
        }
    }
}
