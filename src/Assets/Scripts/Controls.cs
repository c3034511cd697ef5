/*
 * Wraps one Rewired player's input in static queries that game code polls, turning raw axes and
 * named actions into pressed/not-pressed answers. ActivateRewired must run first, because every
 * query except GetControllerType reads _player without a null check. The public automatic flags
 * let game code fake left, down, fire or jump presses, and each is ORed into its matching query.
 * The skip, accept and cancel queries read only the real buttons. GetControllerType looks at the
 * connected joystick names to choose which button family to show.
 */
using System;
using System.Linq;
using UnityEngine;
using Rewired;

namespace Assets.Scripts
{
    public static class Controls
    {
        public static bool _isFirePressedAutomatically = false;
        public static bool _isJumpPressedAutomatically;
        public static bool _isDownPressedAutomatically;
        public static bool _isLeftPressedAutomatically;

        /// <summary>
        /// Which Rewired player ActivateRewired binds; changing it later has no effect until
        /// ActivateRewired is called again.
        /// </summary>
        public static int playerId = 0; 
        public static Rewired.Player _player;

        public static void ActivateRewired()
        {
            _player = ReInput.players.GetPlayer(playerId);
        }

        public static int IsKeyPressed()
        {
            // Returns the element index of the first keyboard key Rewired reports for this poll.
            return ReInput.controllers.Keyboard.PollForFirstKey().elementIndex;
        }

        public static bool IsLeftPressed()
        {
            // The keyboard-style axis counts on any negative raw value, while the joystick axis
            // needs more than half deflection, so stick drift below 0.5 is ignored.
            return _player.GetAxisRaw("Move Horizontal") < 0 || _player.GetAxis("Move Horizontal Joystick") < -0.5f || _isLeftPressedAutomatically;
        }

        public static bool IsRightPressed()
        {
            return _player.GetAxisRaw("Move Horizontal") > 0 || _player.GetAxis("Move Horizontal Joystick") > 0.5f;
        }

        public static bool IsDownPressed()
        {
            return _player.GetAxisRaw("Move Vertical") < 0 || _player.GetAxis("Move Vertical Joystick") < -0.5f || _isDownPressedAutomatically;
        }

        public static bool IsUpPressed()
        {
            return _player.GetAxisRaw("Move Vertical") > 0 || _player.GetAxis("Move Vertical Joystick") > 0.5f;
        }

        public static bool IsEnterPressed()
        {
            return _player.GetButton("Pause");
        }

        public static bool IsEscapePressed()
        {
            return _player.GetButton("Escape");
        }

        public static bool IsFirePressed()
        {
            return IsSimpleFirePressed() || _isFirePressedAutomatically;
        }

        private static bool IsSimpleFirePressed()
        {
            return _player.GetButton("Fire");
        }

        public static bool IsJumpPressed()
        {
            return IsSimpleJumpPressed() || _isJumpPressedAutomatically;
        }

        private static bool IsSimpleJumpPressed()
        {
            return _player.GetButton("Jump");
        }


        public static bool IsChangeWeaponLeftPressed()
        {
            return _player.GetButton("Change Weapon Left");
        }

        public static bool IsChangeWeaponRightPressed()
        {
            return _player.GetButton("Change Weapon Right");
        }

        public static bool IsDirOrNormButtonPressed()
        {
            // Left is read from the separate "Horizontal Keyboard" and "Horizontal Joystick" axes
            // instead of IsLeftPressed, so _isLeftPressedAutomatically is not counted here,
            // whereas the automatic down, fire and jump flags are, through the Is*Pressed calls
            // below.
            return _player.GetAxisRaw("Horizontal Keyboard") < 0
                   || _player.GetAxisRaw("Horizontal Joystick") < 0
                   || IsRightPressed()
                   || IsDownPressed()
                   || IsUpPressed()
                   || IsFirePressed()
                   || IsJumpPressed()
                   || IsChangeWeaponLeftPressed()
                   || IsChangeWeaponRightPressed();
        }

        public static bool IsSkipButtonPressed()
        {
            // Uses the Simple fire and jump checks so that automatic presses cannot trigger a
            // skip.
            return IsEnterPressed()
                    || IsEscapePressed()
                    || IsSimpleFirePressed()
                    || IsSimpleJumpPressed()
                    || IsChangeWeaponLeftPressed()
                    || IsChangeWeaponRightPressed();
        }

        public static bool IsAcceptButtonPressed()
        {
            // Jump doubles as accept and, in IsCancelButtonPressed, fire doubles as cancel; both
            // ignore automatic presses.
            return IsEnterPressed()
                   || IsSimpleJumpPressed();
        }

        public static bool IsCancelButtonPressed()
        {
            return IsEscapePressed()
                   || IsSimpleFirePressed();
        }

        public static ControllerType GetControllerType()
        {
            // No bound player or no joystick gives pc. With joysticks, the result is ps if any
            // joystick name contains one of the listed substrings (case-sensitive
            // String.Contains), otherwise xbox; e.g. one pad named with "DualShock" plus one
            // generic pad gives ps.
            if (_player != null && _player.controllers.joystickCount > 0)
            {
                ControllerType type = ControllerType.xbox;
                foreach (Joystick joystick in _player.controllers.Joysticks)
                {
                    if (joystick.name.Contains("PS4") || joystick.name.Contains("PS3") || joystick.name.Contains("PlayStation") || joystick.name.Contains("Sony") || joystick.name.Contains("DualShock"))
                    {
                        type = ControllerType.ps;
                    }
                }
                return type;
            }
            else
            {
                return ControllerType.pc;
            }
        }

        public enum ControllerType
        {
            xbox,
            ps,
            pc
        }
    }
}
