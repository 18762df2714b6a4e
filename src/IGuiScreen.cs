/*
 * A screen of the interface as the GuiScreenController drives it: which screen it is, the top bar
 * style and shortcut mode it wants while it is the current screen, and opening, closing and
 * asking whether it is open. Close answers false when the screen stays up (it is busy, or it
 * closes itself later).
 */
internal interface IGuiScreen
{
    GuiScreens GetScreen();
    TopBarStyle GetTopBarStyle();
    ShortCutMode GetShortCutMode();
    ScreenResult Open();
    bool Close();
    bool IsOpen();
}
