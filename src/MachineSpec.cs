/*
 * One item of a MachineSettings2 list. Nothing in the code fills or reads the list yet, so it has
 * no members.
 */
internal sealed class MachineSpec
{
}
