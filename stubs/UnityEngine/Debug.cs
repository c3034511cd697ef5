// Stand-in for UnityEngine.Debug, GUILayout, GUILayoutOption and HideInInspector: logging goes to
// standard error; the immediate-mode GUI and the inspector do not exist here. Part of a plain engine
// stand-in that draws nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Log lines go to standard error, so they stay out of the start's printout.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        /// <summary>
        /// Editor-only drawing; nothing to do.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }
    }

    /// <summary>
    /// Immediate-mode GUI; it draws nothing and no button is ever pressed.
    /// </summary>
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static void Space(float pixels)
        {
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }
    }

    public class GUILayoutOption
    {
    }

    /// <summary>
    /// Hides a public field in the editor's inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
