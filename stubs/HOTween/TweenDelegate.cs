/* Stand-in for HOTween's TweenDelegate: the callback type of tween and sequence events. */
namespace Holoville.HOTween.Core
{
    public sealed class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}
