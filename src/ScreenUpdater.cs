/*
 * Hands the battle's screen navigator the keys pressed for its screens, frame by frame: Esc, or
 * any key while the current screen clears on any key.
 */
using Svelto.Ticker;
using UnityEngine;

internal sealed class ScreenUpdater : ITickable
{
    readonly GuiScreenController _screens;

    public ScreenUpdater(GuiScreenController screens)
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
