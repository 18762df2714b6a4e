/* Stand-in for the engine's AsyncOperation: a level load that becomes done (progress 1) when
   EngineHost performs it at the end of a frame. */
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }
    }
}
