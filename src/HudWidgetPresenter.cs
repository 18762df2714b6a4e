/*
 * The widgets of the battle HUD. The battle's composition root makes it; nothing in the code asks
 * it for anything yet.
 */
internal sealed class HudWidgetPresenter
{
}
