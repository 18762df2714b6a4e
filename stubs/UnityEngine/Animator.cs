/* Stand-in for the engine's Animator: remembers where in the state it was told to play it stands;
   with no controller asset there is nothing to advance. */
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        AnimatorStateInfo current;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            current = new AnimatorStateInfo(normalizedTime);
        }

        public void Update(float deltaTime)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return current;
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float normalizedTime)
        {
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; private set; }
    }
}
