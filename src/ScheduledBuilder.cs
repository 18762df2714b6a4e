/*
 * Hands the screen navigator the keys pressed for the screens, frame by frame: Esc, or any key
 * while the current screen clears on any key.
 */
using Svelto.Ticker;
using UnityEngine;

internal sealed class ScheduledBuilder : ITickable
{
    readonly GuiScreenController _screens;

    public ScheduledBuilder(GuiScreenController screens)
    {
        _screens = screens;
    }

    public void Tick(float deltaSec)
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            _screens.OnKeyPressed(true);
        }
        else if (Input.anyKeyDown)
        {
            _screens.OnKeyPressed(false);
        }
    }
}
