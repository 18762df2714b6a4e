/*
 * The HUD of the practice battle. The battle's composition root makes it; nothing in the code asks
 * it for anything yet.
 */
internal sealed class PracticeHudPresenter
{
}
