/*
 * The validation of the shots of the weapons. The battle's composition root makes it; nothing in
 * the code asks it for anything yet.
 */
internal sealed class ShotValidator
{
}
