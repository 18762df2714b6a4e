/*
 * A screen whose top bar button lights up when the screen is shown: the cube depot.
 */
using System;

internal interface IShowDepotButton
{
    void SubscribeForShowCubeDepotButton(Action onShow);
}
