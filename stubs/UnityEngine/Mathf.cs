// Stand-in for UnityEngine.Mathf and UnityEngine.Random: the float maths and random numbers the
// game calls. Part of a plain engine stand-in that draws nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Float maths in Unity's float-returning form.
    /// </summary>
    public static class Mathf
    {
        public static float Floor(float f)
        {
            return MathF.Floor(f);
        }
    }

    /// <summary>
    /// Unity's shared random source.
    /// </summary>
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// A random number from 0 to 1, both included.
        /// </summary>
        public static float value
        {
            get { return _random.Next(0, 1000001) / 1000000f; }
        }
    }
}
