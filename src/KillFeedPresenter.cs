/*
 * The HUD feed of the kills in a battle. The battle's composition root makes it; nothing in the
 * code asks it for anything yet.
 */
internal sealed class KillFeedPresenter
{
}
