/*
 * Stand-in for Rewired's platform enums (Rewired.Platforms) that InputManager sets when it detects
 * the platform, and the custom-platform choice (Rewired.Platforms.Custom) the base manager keeps.
 */
namespace Rewired.Platforms
{
    public enum Platform
    {
        Unknown = 0,
        Windows = 1
    }

    public enum EditorPlatform
    {
        None = 0
    }

    public enum WebplayerPlatform
    {
        None = 0
    }
}

namespace Rewired.Platforms.Custom
{
    public enum CustomPlatform
    {
        None = 0
    }
}
