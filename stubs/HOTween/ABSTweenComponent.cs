/*
 * Stand-in for HOTween's ABSTweenComponent: what tweens and sequences share. A component keeps its
 * elapsed time, is advanced by the runner while it plays, and on reaching its duration is marked
 * complete, leaves the runner and fires its completion. Kill stops it without completing.
 */
namespace Holoville.HOTween.Core
{
    public abstract class ABSTweenComponent
    {
        internal float elapsed;
        internal bool killed;
        internal bool inSequence;
        private bool _isComplete;

        public bool isComplete
        {
            get { return _isComplete; }
        }

        public abstract float duration { get; }

        internal abstract void ApplyTime(float time);

        internal abstract void FireUpdate();

        internal abstract void FireComplete();

        public void Play()
        {
            if (killed || _isComplete || inSequence)
            {
                return;
            }
            HOTweenRunner.Register(this);
        }

        public void Kill()
        {
            killed = true;
            HOTweenRunner.Unregister(this);
        }

        public void Restart()
        {
            if (killed || inSequence)
            {
                return;
            }
            _isComplete = false;
            elapsed = 0.0f;
            ResetCompletion();
            ApplyTime(0.0f);
            HOTweenRunner.Register(this);
        }

        public void Complete()
        {
            if (killed || _isComplete)
            {
                return;
            }
            GoTo(duration);
        }

        public bool GoTo(float time)
        {
            if (killed)
            {
                return false;
            }
            if (time < 0.0f)
            {
                time = 0.0f;
            }
            if (time > duration)
            {
                time = duration;
            }
            elapsed = time;
            ApplyTime(time);
            if (elapsed >= duration && !_isComplete)
            {
                Finish();
            }
            return _isComplete;
        }

        internal void Advance(float deltaTime)
        {
            if (killed || _isComplete)
            {
                HOTweenRunner.Unregister(this);
                return;
            }
            elapsed += deltaTime;
            if (elapsed > duration)
            {
                elapsed = duration;
            }
            ApplyTime(elapsed);
            FireUpdate();
            if (!killed && !_isComplete && elapsed >= duration)
            {
                Finish();
            }
        }

        internal virtual void ResetCompletion()
        {
            _isComplete = false;
        }

        internal void MarkComplete()
        {
            _isComplete = true;
        }

        private void Finish()
        {
            _isComplete = true;
            HOTweenRunner.Unregister(this);
            FireComplete();
        }
    }
}
