/* Stand-in for HOTween's SequenceParms: the completion and per-update callbacks of a sequence. */
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public sealed class SequenceParms
    {
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallback onUpdate;

        public SequenceParms OnComplete(TweenDelegate.TweenCallback callback)
        {
            onComplete = callback;
            return this;
        }

        public SequenceParms OnUpdate(TweenDelegate.TweenCallback callback)
        {
            onUpdate = callback;
            return this;
        }
    }
}
