/*
 * The HUD of a Normal or Ranked battle. The battle's composition root makes it; nothing in the code
 * asks it for anything yet.
 */
internal sealed class BattleHudPresenter
{
}
