/*
 * A screen whose top bar button lights up when the screen is shown: the premium time offers.
 */
using System;

internal interface IShowPremiumButton
{
    void SubscribeForShowPremiumButton(Action onShow);
}
