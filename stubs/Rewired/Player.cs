// Stand-in for Rewired's Player: answers the game's actions from the keys held this frame
// (UnityEngine.Input) through its keyboard maps. No device is read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// One player with the keyboard and no joystick.
    /// </summary>
    public sealed class Player
    {
        internal Player()
        {
            controllers = new ControllerHelper(ReInput.DefaultKeyboardMaps.Select(keys => new ControllerMap(keys)).ToArray());
        }

        public ControllerHelper controllers { get; }

        /// <summary>
        /// Whether a key of the action is held.
        /// </summary>
        public bool GetButton(string actionName)
        {
            return HeldElementMaps(actionName).Any();
        }

        /// <summary>
        /// -1, 0 or +1: the sum of the held keys' poles, so opposite keys held together cancel out.
        /// </summary>
        public float GetAxisRaw(string actionName)
        {
            return Math.Clamp(HeldElementMaps(actionName).Sum(x => x.axisContribution == Pole.Positive ? 1f : -1f), -1f, 1f);
        }

        /// <summary>
        /// Keys are on or off, so the axis has no smoothing: as GetAxisRaw.
        /// </summary>
        public float GetAxis(string actionName)
        {
            return GetAxisRaw(actionName);
        }

        private IEnumerable<ActionElementMap> HeldElementMaps(string actionName)
        {
            int actionId = ReInput.mapping.GetActionId(actionName);
            return controllers.maps.Maps.SelectMany(x => x.GetElementMapsWithAction(actionId)).Where(x => Input.GetKey(x.keyCode));
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper(ControllerMap[] keyboardMaps)
            {
                maps = new MapHelper(keyboardMaps);
            }

            public MapHelper maps { get; }

            public int joystickCount
            {
                get { return Joysticks.Count; }
            }

            public IList<Joystick> Joysticks { get; } = new Joystick[0];

            public sealed class MapHelper
            {
                internal MapHelper(ControllerMap[] keyboardMaps)
                {
                    Maps = keyboardMaps;
                }

                internal ControllerMap[] Maps { get; }

                /// <summary>
                /// The keyboard map mapId (there is one keyboard, and no other controller).
                /// </summary>
                public ControllerMap GetMap(ControllerType controllerType, int controllerId, int mapId)
                {
                    return Maps[mapId];
                }
            }
        }
    }
}
