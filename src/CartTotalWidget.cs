/*
 * The totals line of the depot cart: title, total and currency sprite, with the text colours
 * DepotCartLayout picks from for buying, selling and hard currency.
 */
using UnityEngine;

public sealed class CartTotalWidget : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel totalLabel;
    public UISprite currencySprite;
    public Color scTextColor = Color.white;
    public Color hcTextColor = Color.white;
    public Color sellTextColor = Color.white;
}
