/* Stand-in for the engine's legacy animation (Animation, AnimationState, AnimationClip): an
   Animation keeps the states of its clips and which of them play; a clip plays on the game's clock
   for its length, and once a frame has passed past its end it stops, its time back at the start.
   There are no clip assets, so a fresh Animation has none until a scene adds them (AddClip), and
   nothing is sampled. As in the engine, an Animation plays its default clip, if it has one, when
   it becomes active and enabled. */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public bool isPlaying
        {
            get { return states.Exists(s => s.enabled); }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }
            foreach (AnimationState other in states)
            {
                other.enabled = other == state;
            }
            state.weight = 1f;
            return true;
        }

        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            AnimationState state = this[animation];
            if (state != null)
            {
                state.enabled = true;
                state.weight = targetWeight;
            }
        }

        public void Stop()
        {
            foreach (AnimationState state in states)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState state in states)
            {
                state.time = 0f;
            }
        }

        public void Sample()
        {
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state == null ? null : state.clip;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(states).GetEnumerator();
        }
    }

    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; private set; }

        public string name { get; set; }

        bool playing;
        float timeAtStart;
        float startedAt;

        public bool enabled
        {
            get
            {
                if (playing && Time.time > startedAt && time >= length)
                {
                    playing = false;
                    timeAtStart = 0f;
                }
                return playing;
            }
            set
            {
                if (value != enabled)
                {
                    time = time;
                    playing = value;
                }
            }
        }

        public float weight { get; set; }

        public float speed { get; set; } = 1f;

        /* Set, the clip goes on from there. */
        public float time
        {
            get { return playing ? timeAtStart + Mathf.Max(0f, Time.time - startedAt) * speed : timeAtStart; }
            set
            {
                timeAtStart = value;
                startedAt = Time.time;
            }
        }

        public float length
        {
            get { return clip == null ? 0f : clip.length; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
