/* Stand-in for the engine's Animator: remembers the state it was told to play and where in it;
   with no controller asset there is nothing to advance. */
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        AnimatorStateInfo current;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            current = new AnimatorStateInfo(stateName, normalizedTime);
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
        readonly string stateName;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; private set; }

        public bool IsName(string name)
        {
            return stateName == name;
        }
    }
}
