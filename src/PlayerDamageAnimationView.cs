/*
 * The local player's damage bar as PlayerDamageAnimator drives it: set up with the current and
 * maximum health, then moved to each new health value.
 */
internal interface PlayerDamageAnimationView
{
    void InitHealth(int health, int maxHealth);

    void UpdateBar(int health);
}
