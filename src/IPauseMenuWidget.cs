/*
 * The view of a pause menu, as the pause menu controllers are handed it (SetWidget); each
 * controller takes its own kind of widget.
 */
public interface IPauseMenuWidget
{
}
