/*
 * The order in which the machines' weapons are selected. The battle's composition root makes it;
 * nothing in the code asks it for anything yet.
 */
internal sealed class WeaponOrderTracker
{
}
