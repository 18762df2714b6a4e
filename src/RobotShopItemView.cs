/*
 * Holds the labels, thumbnails and index-sending button of one shop list entry, which
 * RobotShopView fills in after cloning its template item.
 */
using UnityEngine;

public sealed class RobotShopItemView : MonoBehaviour
{
    public UILabel bigLabel;
    public UILabel smallLabel;
    public UILabel bigLabelTitle;
    public UILabel smallLabelTitle;
    public UILabel bigx2Label;
    public UILabel smallx2Label;
    public UIButtonBroadcasterUInt buttonBroadcaster;
    public UILabel robotNameLabel;
    public UILabel robotRatingLabel;
    public UISprite smallThumbnail;
    public UISprite bigThumbnail;
}
