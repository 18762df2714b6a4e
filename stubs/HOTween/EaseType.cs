/* Stand-in for HOTween's EaseType: the easing curves a tween can follow. */
namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic
    }
}
