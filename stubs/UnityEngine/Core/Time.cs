// Stand-in for Unity's Time, driven by the stand-in's fixed 60-frames-a-second loop; written for this project, not the engine's code.
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Clocks advance only when the engine calls BeginFrame and the fixed-step pair; inside a fixed
    /// step, deltaTime and time give the fixed values. realtimeSinceStartup counts frame time here,
    /// unlike Unity's wall-clock time.
    /// </summary>
    public static class Time
    {
        private static float frameDelta;
        private static float scaledTime;
        private static float unscaledTimeNow;
        private static bool inFixedStep;
        private static float fixedTimeNow;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta * timeScale; }
        }

        public static float unscaledDeltaTime
        {
            get { return frameDelta; }
        }

        public static float time
        {
            get { return inFixedStep ? fixedTimeNow : scaledTime; }
        }

        public static float fixedTime
        {
            get { return fixedTimeNow; }
        }

        public static float unscaledTime
        {
            get { return unscaledTimeNow; }
        }

        public static float realtimeSinceStartup
        {
            get { return unscaledTimeNow; }
        }

        internal static void Reset()
        {
            frameDelta = 0f;
            scaledTime = 0f;
            unscaledTimeNow = 0f;
            fixedTimeNow = 0f;
            frameCount = 0;
            timeScale = 1f;
            inFixedStep = false;
        }

        internal static void BeginFrame()
        {
            frameDelta = Engine.FrameTime;
            frameCount++;
            unscaledTimeNow += frameDelta;
            scaledTime += frameDelta * timeScale;
        }

        internal static void BeginFixedStep()
        {
            inFixedStep = true;
            fixedTimeNow += fixedDeltaTime;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }
    }
}
