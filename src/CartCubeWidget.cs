/*
 * One row of the depot cart: the cube and currency it stands for, and the labels, sprites and
 * text colours that DepotCartLayout fills in.
 */
using UnityEngine;

public sealed class CartCubeWidget : MonoBehaviour
{
    public CubeTypeID type;
    public CurrencyType currencyType;
    public UILabel cubeName;
    public UISprite cubeSprite;
    public UILabel cubeTotal;
    public UILabel currencyTotal;
    public UISprite currencySprite;
    public Color scTextColor = Color.white;
    public Color hcTextColor = Color.white;
    public Color sellTextColor = Color.white;
}
