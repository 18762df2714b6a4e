/*
 * Handles add-to-cart messages from the signal chain by changing the pending cart, playing a
 * success or error sound and asking DepotCartLayout on the same GameObject to rebuild. Purchases
 * are added first and undone if the cart is then unaffordable, while sales are checked before
 * being added. Other message types are ignored, and a request rejected by CanAddToCart gets no
 * sound and no redraw.
 */
using UnityEngine;
using Svelto.SignalChain;
using Svelto.IoC;

public sealed class DepotCartListener : MonoBehaviour, IChainListener 
{
    [Inject] internal CubeSaleController Cart { private get; set; }

    DepotCartLayout cartLayout;

    private void Start()
    {
        this.cartLayout = this.GetComponent<DepotCartLayout>();
    }

    public void Listen(object message)
    {
        if(message is AddCartButtonData)
        {
			
            AddCartButtonData addCart = message as AddCartButtonData;
            if(addCart.currencyType == CurrencyType.SellSC)
            {
                this.AddSaleToCart(addCart);
            }
            else
            {
                this.AddPurchaseToCart(addCart);
            }
        }
    }
    
    private void AddPurchaseToCart(AddCartButtonData data)
    {
        if(Cart.CanAddToCart(data))
        {
            this.Cart.AddPendingPurchase(data.cubeType, data.numberToAdd, data.currencyType);
            if(Cart.CanAffordTransaction())
            {
                // No error, play positive sound
                Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
            }
            else
            {
                // Adding the same count negated reverses the tentative addition, so the cart
                // returns to its state before the click.
                Cart.AddPendingPurchase(data.cubeType, -1 * data.numberToAdd, data.currencyType);
                Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonError));
            }
            cartLayout.UpdateCartLayout();
        }
    }

    private void AddSaleToCart(AddCartButtonData data)
    {
        if(Cart.CanAddToCart(data))
        {
            // Checked before adding, so a rejected sale needs no rollback.
            if (Cart.CanSellCount(data.cubeType, data.numberToAdd))
            {
                Cart.AddPendingSale(data.cubeType, data.numberToAdd);
                // No error, play positive sound
                Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
            }
            else
            {
                Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonError));
            }
            cartLayout.UpdateCartLayout();
        }
    }
}
