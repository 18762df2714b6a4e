/*
 * The dialogs of a robot shop transaction, each a panel shown with its price or dates and hidden
 * again: confirm a purchase, confirm a rental or renewal, not enough GC, not enough RP, a rental
 * that expired and the deletion of a rental. Their buttons send ButtonType values to
 * RobotShopTransactionView.
 */
using System;
using UnityEngine;

namespace Mothership
{
    public sealed class ConfirmTransactionDialog : MonoBehaviour
    {
        public UILabel priceLabel;

        public void Show(uint price)
        {
            priceLabel.text = price.ToString();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }

    public sealed class ConfirmRentDialog : MonoBehaviour
    {
        public UILabel priceLabel;

        public void Show(uint price)
        {
            priceLabel.text = price.ToString();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }

    public sealed class NotEnoughMoneyDialog : MonoBehaviour
    {
        public UILabel priceLabel;

        public void Show(uint price)
        {
            priceLabel.text = price.ToString();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }

    public sealed class NotEnoughRPDialog : MonoBehaviour
    {
        public UILabel priceLabel;

        public void Show(uint price)
        {
            priceLabel.text = price.ToString();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>A rental that ran out: renewing is offered unless the robot is locked, buying while it is visible.</summary>
    public sealed class RentalExpiredDialog : MonoBehaviour
    {
        public GameObject renewButton;
        public GameObject buyButton;
        public UILabel dateLabel;

        public void Show(bool isLocked, bool isVisible, DateTime date)
        {
            renewButton.SetActive(!isLocked);
            buyButton.SetActive(isVisible);
            dateLabel.text = date.ToString();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }

    public sealed class DeleteRentalDialog : MonoBehaviour
    {
        public UILabel dateLabel;

        public void Show(DateTime endDate)
        {
            dateLabel.text = endDate.ToString();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
