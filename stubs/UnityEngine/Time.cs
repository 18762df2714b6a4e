/* Stand-in for the engine's Time: deterministic frame time. EngineHost advances it by a fixed
   1/60 s a frame (scaled by timeScale); the unscaled and real-time clocks follow the frames too.
   deltaTime is one frame's length already before the first frame. */
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 1f / 60f;

        static double scaledTime;
        static double unscaledClock;
        static double fixedClock;
        static float frameDelta = FrameLength;
        static float unscaledFrameDelta = FrameLength;
        static float timeScaleValue = 1f;
        static float fixedDeltaTimeValue = 0.02f;
        internal static bool inFixedStep;

        public static float time
        {
            get { return inFixedStep ? (float)fixedClock : (float)scaledTime; }
        }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTimeValue : frameDelta; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledClock; }
        }

        public static float unscaledDeltaTime
        {
            get { return unscaledFrameDelta; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)unscaledClock; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedDeltaTimeValue; }
            set { fixedDeltaTimeValue = value > 0.0001f ? value : 0.0001f; }
        }

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = value < 0f ? 0f : value; }
        }

        public static int frameCount { get; private set; }

        internal static void AdvanceFrame()
        {
            unscaledFrameDelta = FrameLength;
            frameDelta = FrameLength * timeScaleValue;
            unscaledClock += FrameLength;
            scaledTime += frameDelta;
            frameCount++;
        }

        /* True (and the fixed clock moved on) while another fixed step fits into this frame. */
        internal static bool NextFixedStep()
        {
            if (fixedClock + fixedDeltaTimeValue > scaledTime + 1E-07)
            {
                return false;
            }
            fixedClock += fixedDeltaTimeValue;
            return true;
        }

        internal static void Reset()
        {
            scaledTime = 0;
            unscaledClock = 0;
            fixedClock = 0;
            frameDelta = FrameLength;
            unscaledFrameDelta = FrameLength;
            timeScaleValue = 1f;
            fixedDeltaTimeValue = 0.02f;
            inFixedStep = false;
            frameCount = 0;
        }
    }
}
