/*
 * Holds the labels, sprite, buttons and cube type of one depot cube entry for other code to fill
 * in, and has no behaviour of its own.
 */
using UnityEngine;
using Fabric;

public sealed class DepotCubeButton : MonoBehaviour
{
    public CubeTypeID type;
    public UILabel nameLabel;
    public UILabel softCurrencyLabel;
    public UILabel hardCurrencyLabel;
    public UILabel numberOwnesLabel;
    public UISprite cubeSprite;
    public UnityEngine.GameObject rpButton;
    public UnityEngine.GameObject sellButton;
    public UnityEngine.GameObject gcButton;
    public GameObject newCubeSpriteGobj;
}
