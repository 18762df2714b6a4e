/*
 * The camera settings as the mothership's root binds them; the code asks nothing of them.
 */
internal sealed class CameraSettings
{
}
