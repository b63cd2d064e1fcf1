// Stand-in for Unity's Time : frame clock advanced by Engine.Frame (scaled and unscaled, fixed steps).
namespace UnityEngine
{
    public static partial class Time
    {
        private static double scaledTime;
        private static double unscaledTimeValue;
        private static double fixedTimeValue;
        private static double levelLoadTime;
        private static float deltaTimeValue;
        private static float unscaledDeltaTimeValue;
        private static float timeScaleValue = 1f;
        internal static bool inFixedStep;

        /// <summary>
        /// deltaTime comes straight from the frame step times timeScale, with no cap; Unity limits
        /// it to Time.maximumDeltaTime.
        /// </summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : deltaTimeValue;

        public static float unscaledDeltaTime => inFixedStep ? fixedUnscaledDeltaTime : unscaledDeltaTimeValue;

        public static float time => inFixedStep ? (float)fixedTimeValue : (float)scaledTime;

        public static double timeAsDouble => inFixedStep ? fixedTimeValue : scaledTime;

        public static float unscaledTime => (float)unscaledTimeValue;

        public static double unscaledTimeAsDouble => unscaledTimeValue;

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedUnscaledDeltaTime => fixedDeltaTime;

        public static int frameCount { get; private set; }

        /// <summary>
        /// In this stub this is the sum of the frame steps passed to Advance, so it stands still
        /// within a frame, unlike Unity's wall-clock time since start-up.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledTimeValue;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTimeValue = dt;
            deltaTimeValue = dt * timeScaleValue;
            unscaledTimeValue += dt;
            scaledTime += deltaTimeValue;
        }

        // True while another fixed step fits in the scaled time that has passed.
        internal static bool NextFixedStep()
        {
            if (fixedTimeValue + fixedDeltaTime > scaledTime + 1e-6)
            {
                return false;
            }
            fixedTimeValue += fixedDeltaTime;
            return true;
        }

        internal static void MarkLevelLoad()
        {
            levelLoadTime = scaledTime;
        }

        internal static void Reset()
        {
            scaledTime = unscaledTimeValue = fixedTimeValue = levelLoadTime = 0;
            deltaTimeValue = unscaledDeltaTimeValue = 0f;
            timeScaleValue = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            inFixedStep = false;
        }
    }
}
