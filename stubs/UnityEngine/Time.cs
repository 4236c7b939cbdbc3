// Stand-in for the Unity engine (UnityEngine): Time, advanced by Host.Step.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        /// <summary>
        /// Unlike Unity's wall-clock value, this moves only through Advance, so it always equals
        /// unscaledTime.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }
}
