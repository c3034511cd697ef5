// Stand-in for Rewired's controllers: the keyboard, which reports the first key pressed this frame
// from the frame loop's keyboard state (UnityEngine.Input), and the joystick type (none is ever
// connected). No device is read.
using System;
using UnityEngine;

namespace Rewired
{
    public abstract class Controller
    {
        public string name { get; protected set; }
    }

    public sealed class Joystick : Controller
    {
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard()
        {
            name = "Keyboard";
        }

        /// <summary>
        /// The first key (in KeyCode order) pressed down this frame. A keyboard element is known by
        /// its key code: elementIndex and elementIdentifierId are (int)keyboardKey, or -1 and
        /// KeyCode.None with success false when no key went down.
        /// </summary>
        public ControllerPollingInfo PollForFirstKey()
        {
            foreach (KeyCode key in Enum.GetValues<KeyCode>())
            {
                if (key != KeyCode.None && Input.GetKeyDown(key))
                {
                    return new ControllerPollingInfo(true, key, (int)key);
                }
            }
            return new ControllerPollingInfo(false, KeyCode.None, -1);
        }
    }

    /// <summary>
    /// What a controller poll found.
    /// </summary>
    public struct ControllerPollingInfo
    {
        internal ControllerPollingInfo(bool success, KeyCode keyboardKey, int elementIndex)
        {
            this.success = success;
            this.keyboardKey = keyboardKey;
            this.elementIndex = elementIndex;
        }

        public bool success { get; }
        public KeyCode keyboardKey { get; }
        public int elementIndex { get; }

        public int elementIdentifierId
        {
            get { return elementIndex; }
        }

        public ControllerElementType elementType
        {
            get { return ControllerElementType.Button; }
        }
    }
}
