// Stand-in for Rewired's ReInput and its input manager settings: the game's actions and their
// default keyboard keys, kept as plain data. Input comes from the keyboard state the frame loop sets
// (UnityEngine.Input); no device is read.
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// The input manager: one player, the keyboard, and the game's actions.
    /// </summary>
    public static class ReInput
    {
        /// <summary>
        /// The actions, by id. Ids 0-6 are the ones the options screen rebinds, in the order
        /// MainGameScript2.LoadDefaultControllerMap lists their keys; the axes come first, negative
        /// key before positive for horizontal, positive before negative for vertical. Escape is
        /// not rebound; the joystick axes have no keyboard key and "Horizontal Keyboard" has its
        /// own keyboard map.
        /// </summary>
        internal static readonly InputAction[] Actions =
        {
            new InputAction(0, "Move Horizontal", "Right", "Left"),
            new InputAction(1, "Move Vertical", "Up", "Down"),
            new InputAction(2, "Fire"),
            new InputAction(3, "Jump"),
            new InputAction(4, "Change Weapon Left"),
            new InputAction(5, "Change Weapon Right"),
            new InputAction(6, "Pause"),
            new InputAction(7, "Escape"),
            new InputAction(8, "Move Horizontal Joystick", "Right", "Left"),
            new InputAction(9, "Move Vertical Joystick", "Up", "Down"),
            new InputAction(10, "Horizontal Keyboard", "Right", "Left"),
            new InputAction(11, "Horizontal Joystick", "Right", "Left")
        };

        /// <summary>
        /// The player's keyboard maps, as (action id, key, pole): map 0 is the one the options
        /// screen rebinds, map 1 the fixed one.
        /// </summary>
        internal static readonly (int actionId, KeyCode key, Pole pole)[][] DefaultKeyboardMaps =
        {
            new[]
            {
                (0, KeyCode.LeftArrow, Pole.Negative),
                (0, KeyCode.RightArrow, Pole.Positive),
                (1, KeyCode.UpArrow, Pole.Positive),
                (1, KeyCode.DownArrow, Pole.Negative),
                (2, KeyCode.D, Pole.Positive),
                (3, KeyCode.S, Pole.Positive),
                (4, KeyCode.W, Pole.Positive),
                (5, KeyCode.E, Pole.Positive),
                (6, KeyCode.Return, Pole.Positive),
                (7, KeyCode.Escape, Pole.Positive)
            },
            new[]
            {
                (10, KeyCode.LeftArrow, Pole.Negative),
                (10, KeyCode.RightArrow, Pole.Positive)
            }
        };

        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly ControllerHelper controllers = new ControllerHelper();
        public static readonly MappingHelper mapping = new MappingHelper();

        public sealed class PlayerHelper
        {
            private readonly Player[] _players = { new Player() };

            public Player GetPlayer(int playerId)
            {
                return _players[playerId];
            }
        }

        public sealed class ControllerHelper
        {
            public Keyboard Keyboard { get; } = new Keyboard();
        }

        public sealed class MappingHelper
        {
            public InputAction GetAction(int actionId)
            {
                return Actions[actionId];
            }

            /// <summary>
            /// The id of the action of that name; -1 (no action) for a name not in the settings.
            /// </summary>
            internal int GetActionId(string name)
            {
                return Actions.FirstOrDefault(x => x.name == name)?.id ?? -1;
            }
        }
    }

    /// <summary>
    /// Something the game asks of the player, with the names the options screen shows for it.
    /// </summary>
    public sealed class InputAction
    {
        internal InputAction(int id, string name, string positiveDescriptiveName = "", string negativeDescriptiveName = "")
        {
            this.id = id;
            this.name = name;
            descriptiveName = name;
            this.positiveDescriptiveName = positiveDescriptiveName;
            this.negativeDescriptiveName = negativeDescriptiveName;
        }

        public int id { get; }
        public string name { get; }
        public string descriptiveName { get; }
        public string positiveDescriptiveName { get; }
        public string negativeDescriptiveName { get; }
    }
}
