/*
 * The audio of a team base being destroyed. The battle's composition root makes it; nothing in the
 * code asks it for anything yet.
 */
internal sealed class TeamBaseDestructionAudioTrigger
{
}
