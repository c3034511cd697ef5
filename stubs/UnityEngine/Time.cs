// Stand-in for UnityEngine.Time: the frame's length and the time since start, set by the frame
// loop (Engine.Step). Part of a plain engine stand-in that draws nothing.

namespace UnityEngine
{
    /// <summary>
    /// Frame timing in seconds.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// The length of the current frame.
        /// </summary>
        public static float deltaTime { get; internal set; }

        /// <summary>
        /// The sum of every frame's length so far.
        /// </summary>
        public static float time { get; internal set; }
    }
}
