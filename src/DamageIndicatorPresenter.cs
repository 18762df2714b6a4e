/*
 * The HUD indicators of where damage to the local machine comes from. The battle's composition root
 * makes it; nothing in the code asks it for anything yet.
 */
internal sealed class DamageIndicatorPresenter
{
}
