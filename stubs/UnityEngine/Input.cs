// Stand-in for UnityEngine.Input and UnityEngine.KeyCode: the keyboard state that the frame loop
// (Engine.Step) sets from the keys held this frame. Part of a plain engine stand-in that draws nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Answers from the keys held this frame and the frame before.
    /// </summary>
    public static class Input
    {
        private static HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _previous = new HashSet<KeyCode>();

        /// <summary>
        /// The characters typed this frame: letters (capitals while a shift key is held), digits
        /// and spaces of the keys pressed down this frame.
        /// </summary>
        public static string inputString { get; private set; } = string.Empty;

        public static bool anyKey
        {
            get { return _held.Count > 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return _held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _held.Contains(key) && !_previous.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !_held.Contains(key) && _previous.Contains(key);
        }

        internal static void SetKeysHeld(IEnumerable<KeyCode> keys)
        {
            _previous = _held;
            _held = new HashSet<KeyCode>(keys ?? Enumerable.Empty<KeyCode>());
            bool shift = GetKey(KeyCode.LeftShift) || GetKey(KeyCode.RightShift);
            inputString = string.Concat(_held.Where(GetKeyDown).Select(x => (char)x)
                .Where(x => char.IsLetterOrDigit(x) || x == ' ')
                .Select(x => shift ? char.ToUpperInvariant(x) : x));
        }
    }

    /// <summary>
    /// Keyboard keys, with Unity's names and numbers (a letter or digit key's number is its
    /// lower-case character).
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308
    }
}
