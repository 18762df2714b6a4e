/* Stand-in for HOTween's HOTween entry point: To starts a tween of the target's named properties or fields. */
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener tweener = new Tweener(target, duration, parms);
            tweener.Play();
            return tweener;
        }
    }
}
