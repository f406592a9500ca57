// Stand-in for UnityEngine.Time (Unity engine, not rebuilt): advanced by Host.Frame().
namespace UnityEngine
{
    public static class Time
    {
        private const float frameLength = 0.02f;
        internal static bool inFixedStep;
        private static float scaledTime;
        private static float unscaled;
        private static float fixedStepTime;
        private static int frames;

        public static float timeScale { get; set; } = 1f;
        public static int captureFramerate { get; set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime => captureFramerate > 0 ? 1f / captureFramerate : frameLength;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : unscaledDeltaTime * timeScale;
        public static float time => inFixedStep ? fixedStepTime : scaledTime;
        public static float unscaledTime => unscaled;
        public static int frameCount => frames;

        /// <summary>
        /// Frames last a fixed 0.02 s (or 1/captureFramerate), not real time, and fixed time takes
        /// exactly one step per frame, unlike Unity.
        /// </summary>
        internal static void BeginFrame()
        {
            frames++;
            unscaled += unscaledDeltaTime;
            scaledTime += unscaledDeltaTime * timeScale;
            fixedStepTime += fixedDeltaTime;
        }

        internal static void Reset()
        {
            inFixedStep = false;
            scaledTime = unscaled = fixedStepTime = 0f;
            frames = 0;
            timeScale = 1f;
            captureFramerate = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
