/*
 * Stand-in for HOTween's Sequence: a timeline of tweens. Append places a tween after everything
 * already in the sequence and Insert at a given time; the tweens leave the runner and are driven
 * by the sequence, each from the moment the timeline reaches it. A sequence is paused until Play;
 * its update callback runs every frame it advances, its completion callback when it reaches its end.
 */
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public sealed class Sequence : ABSTweenComponent
    {
        private sealed class Item
        {
            public float startTime;
            public ABSTweenComponent component;
        }

        private readonly List<Item> _items = new List<Item>();
        private readonly TweenDelegate.TweenCallback _onComplete;
        private readonly TweenDelegate.TweenCallback _onUpdate;
        private float _duration;

        public Sequence(SequenceParms parms)
        {
            if (parms != null)
            {
                _onComplete = parms.onComplete;
                _onUpdate = parms.onUpdate;
            }
        }

        public override float duration
        {
            get { return _duration; }
        }

        public float Append(ABSTweenComponent component)
        {
            return Insert(_duration, component);
        }

        public float Insert(float time, ABSTweenComponent component)
        {
            HOTweenRunner.Unregister(component);
            component.inSequence = true;
            Item item = new Item();
            item.startTime = time < 0.0f ? 0.0f : time;
            item.component = component;
            _items.Add(item);
            if (item.startTime + component.duration > _duration)
            {
                _duration = item.startTime + component.duration;
            }
            return _duration;
        }

        internal override void ApplyTime(float time)
        {
            // Items are applied in timeline order, so a later tween of the same property wins and
            // starts from where the earlier one ended.
            for (int i = 0; i < _items.Count; i++)
            {
                Item item = _items[i];
                float localTime = time - item.startTime;
                if (localTime < 0.0f || item.component.killed)
                {
                    continue;
                }
                float itemDuration = item.component.duration;
                item.component.elapsed = localTime > itemDuration ? itemDuration : localTime;
                item.component.ApplyTime(item.component.elapsed);
                if (localTime >= itemDuration && !item.component.isComplete)
                {
                    item.component.MarkComplete();
                    item.component.FireComplete();
                }
            }
        }

        internal override void ResetCompletion()
        {
            base.ResetCompletion();
            foreach (Item item in _items)
            {
                item.component.ResetCompletion();
                item.component.elapsed = 0.0f;
            }
        }

        internal override void FireUpdate()
        {
            if (_onUpdate != null)
            {
                _onUpdate();
            }
        }

        internal override void FireComplete()
        {
            if (_onComplete != null)
            {
                _onComplete();
            }
        }
    }
}
