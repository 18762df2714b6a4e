/* Stand-in for NGUI's UISprite: a widget that keeps the name of its atlas sprite, its fill amount
   and its border (left, bottom, right, top); nothing is drawn. */
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = string.Empty;
    [SerializeField] float mFillAmount = 1f;
    [SerializeField] Vector4 mBorder;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    public Vector4 border
    {
        get { return mBorder; }
        set { mBorder = value; }
    }
}
