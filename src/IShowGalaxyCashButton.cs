/*
 * A screen whose top bar button lights up when the screen is shown: the Galaxy Cash screen.
 */
using System;

internal interface IShowGalaxyCashButton
{
    void SubscribeForShowGalaxyCashButton(Action onShow);
}
