/*
 * A depot or cart button that changes the cart: on click it sends an AddCartButtonData for the
 * cube of the depot entry or cart row it sits in, with its currency and count (negative to take
 * cubes out again), to the cart listener.
 */
using Svelto.SignalChain;
using UnityEngine;

public sealed class UIAddToCartButton : MonoBehaviour
{
    public Transform listener;
    public CurrencyType currencyType;
    public int numberToAdd = 1;

    public void OnClick()
    {
        AddCartButtonData data = new AddCartButtonData();
        data.currencyType = currencyType;
        data.numberToAdd = numberToAdd;

        DepotCubeButton depotEntry = GetComponentInParent<DepotCubeButton>();
        if (depotEntry != null)
        {
            data.cubeType = depotEntry.type;
        }
        else
        {
            data.cubeType = GetComponentInParent<CartCubeWidget>().type;
        }

        new SignalChain(listener).Send(data);
    }
}
