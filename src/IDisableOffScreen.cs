/*
 * Marks a movement part's behaviour that may be switched off while its machine is off screen.
 */
public interface IDisableOffScreen
{
}
