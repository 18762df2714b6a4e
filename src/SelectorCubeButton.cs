/*
 * The parts of one cube widget of the cube selector: the cube type it stands for, its name and
 * count labels, its sprite, and the object that takes the click.
 */
using UnityEngine;

public sealed class SelectorCubeButton : MonoBehaviour
{
    public CubeTypeID type;
    public UILabel nameLabel;
    public UILabel numberOwnesLabel;
    public UISprite cubeSprite;
    public GameObject buttonRoot;
}
