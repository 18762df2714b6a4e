/*
 * Colours a row of star sprites by rounding a rating to a whole score, giving that many leading
 * stars the star colour and blacking out the rest; the score must not exceed the number of stars.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotShopRating : MonoBehaviour
{
    public List<UISprite> Stars;
    internal static Color StarColor = new Color(0.9882353f, 0.5137255f, 0.078431375f);
    internal static Color EmptyStarColor = Color.black;

    public void Set(double rating)
    {
        var score = Mathf.RoundToInt((float) rating);
        SetScore(Stars, score);
    }

    public static void SetScore(List<UISprite> list, int score)
    {
        var i = 0;
        for(; i < score; i++)
            list[i].color = StarColor;
        for(; i < list.Count; i++)
            list[i].color = EmptyStarColor;
    }
}
