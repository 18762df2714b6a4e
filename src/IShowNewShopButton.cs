/*
 * A screen whose top bar button lights up when the screen is shown: the robot shop.
 */
using System;

internal interface IShowNewShopButton
{
    void SubscribeForShowShopButton(Action onShow);
}
