/*
 * Drives the Alchemist character through a scripted sequence. It sits until the player comes
 * close, then stands up, thanks the player and speaks. It waits for all four items, casts a spell,
 * summons a phoenix effect and flags itself for deletion. UpdateNPC advances NPCState, and a
 * nested phoenix state, each frame; most steps wait on the _animationFinished flag raised by
 * completion callbacks or on StateTime thresholds. RenderNPCByType then plays the matching clip
 * and shows the effect and item sprites, which are clones of the Alchemist animator. UpdateNPC
 * returns 3 when speaking starts, 2 when the spell ends and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class Prometheus : NPC
    {
        private System.Random random = new System.Random();

        /// <summary>
        /// Raised by animation-completion callbacks, and by UpdateFenix in the Portal phase. Every
        /// consumer clears it when it changes state, so one completion advances only one state.
        /// </summary>
        private bool _animationFinished;
        /// <summary>
        /// Plays the same role as _animationFinished but for the phoenix clip on _effect. It is
        /// raised only by the callbacks that AnimateFenix attaches in the Start and End phases.
        /// </summary>
        private bool _animationFinishedOfFenix;
        /// <summary>
        /// While true, RenderNPCByType keeps the dialog and item sprites visible in the Standing
        /// and Speaking states. It is set after one second of speaking and cleared when the spell
        /// starts.
        /// </summary>
        private bool _showDialog;
        private float _initialX, _initialY;
        /// <summary>
        /// Selects which step of the Standing state applies: 1 before speaking, 2 while waiting for
        /// the items, 3 after the spell and before summoning.
        /// </summary>
        private int _standingCount;

        private tk2dSpriteAnimator _effect, _item1, _item2, _item3, _item4;

        /// <summary>
        /// Phoenix sub-state, advanced only while NPCState is SummoningLoop. It starts at Start
        /// because that is the enum default.
        /// </summary>
        private StateFenix _stateFenix;

        public enum StateFenix
        {
            Start,
            Loop,
            End,
            Portal
        }   
            
        public Prometheus()
        {
            // Takes over the scene object named Alchemist. GameObject.Find returns null when no
            // such object exists.
            var alchemist = GameObject.Find("Alchemist");
            Animator = alchemist.GetComponent<tk2dSpriteAnimator>();
            Animator.gameObject.SetActive(true);
            Animator.Play("Sitting");
            // Forces z to 0 before the clones below are placed relative to this position. The
            // effect clone is offset by 0.1 in z and the item clones share the same depth.
            Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y,0);

            // Each clone copies the Alchemist animator so that it can play the effect, dialog and
            // item clips used by AnimateFenix and ShowDialog. All the clones start hidden.
            _effect = UnityEngine.Object.Instantiate(
                Animator, new Vector3(Animator.transform.position.x,
                    Animator.transform.position.y, Animator.transform.position.z + 0.1F),
                Animator.transform.rotation);
            _effect.gameObject.SetActive(false);

            _item1 =
                UnityEngine.Object.Instantiate(
                    Animator,
                    new Vector3(Animator.transform.position.x,
                        Animator.transform.position.y,
                        Animator.transform.position.z),
                    Animator.transform.rotation);
            _item1.gameObject.SetActive(false);

            _item2 =
                UnityEngine.Object.Instantiate(
                    Animator,
                    new Vector3(Animator.transform.position.x,
                        Animator.transform.position.y,
                        Animator.transform.position.z),
                    Animator.transform.rotation);
            _item2.gameObject.SetActive(false);

            _item3 =
                UnityEngine.Object.Instantiate(
                    Animator,
                    new Vector3(Animator.transform.position.x,
                        Animator.transform.position.y,
                        Animator.transform.position.z),
                    Animator.transform.rotation);
            _item3.gameObject.SetActive(false);

            _item4 =
                UnityEngine.Object.Instantiate(
                    Animator,
                    new Vector3(Animator.transform.position.x,
                        Animator.transform.position.y,
                        Animator.transform.position.z),
                    Animator.transform.rotation);
            _item4.gameObject.SetActive(false);

            NPCState = State.Sitting;

            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;
            _initialX = PositionX;
            _initialY = PositionY;

            // Shared completion callback for the Alchemist clips. The SummoningEnd render replaces
            // it so that the final completion flags the NPC for deletion instead.
            Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
        }

        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            var action = 0;
            if (NPCState == State.Sitting)
            {
                // Proximity box: under 100 units apart horizontally and under 50 vertically. For
                // example, a player at x=950 and the NPC at x=1000 differ by 50, which is under
                // 100, so the NPC wakes if they are also vertically close.
                if (Math.Abs(player.PositionX - PositionX) < 100 &&
                    Math.Abs(player.PositionY - PositionY) < 50)
                {
                    NPCState = State.StandingUp;
                    // Marks slot 10 of the shared NPCObtained table once the Alchemist is woken.
                    MainGameScript2.NPCObtained[10] = true;
                }
            }
            else if (NPCState == State.StandingUp)
            {
                // StandingUp, PickingUpCrane and Thanking each wait for their own clip to finish.
                // Each clears the flag so that the next state waits for its own clip.
                if (_animationFinished)
                {
                    _animationFinished = false;
                    NPCState = State.PickingUpCrane;
                }
            }
            else if (NPCState == State.PickingUpCrane)
            {
                if (_animationFinished)
                {
                    _animationFinished = false;
                    NPCState = State.Thanking;
                }
            }
            else if (NPCState == State.Thanking)
            {
                if (_animationFinished)
                {
                    _animationFinished = false;
                    NPCState = State.Standing;
                    _standingCount = 1;
                }
            }
            else if (NPCState == State.Standing)
            {
                if (_standingCount == 1)
                {
                    // After more than 2 seconds of StateTime, starts speaking and returns action 3
                    // to the caller, on this frame only.
                    if (StateTime > 2)
                    {
                        action = 3;
                        NPCState = State.Speaking;
                        StateTime = 0;
                    }
                }
                else if (_standingCount == 2)
                {
                    // Waits until all four item flags are set and the player is inside the same
                    // 100 by 50 box used for waking. Clearing _showDialog makes RenderNPCByType
                    // hide the item sprites again.
                    if (MainGameScript2.item1 &&
                        MainGameScript2.item2 &&
                        MainGameScript2.item3 &&
                        MainGameScript2.item4 && 
                        Math.Abs(player.PositionX - PositionX) < 100 &&
                        Math.Abs(player.PositionY - PositionY) < 50)
                    {
                        NPCState = State.SpellStart;
                        _showDialog = false;
                    }
                }
                else if (_standingCount == 3)
                {
                    if (StateTime > 3)
                    {
                        NPCState = State.SummoningStart;
                    }
                }
            }
            else if (NPCState == State.Speaking)
            {
                // The dialog appears after 1 second and stays on through the return to Standing.
                // At 2 seconds the NPC moves on to waiting for the items.
                if (StateTime > 1)
                {
                    _showDialog = true;
                }
                if (StateTime > 2)
                {
                    NPCState = State.Standing;
                    _standingCount = 2;
                    StateTime = 0;
                }
            }
            else if (NPCState == State.SpellStart)
            {
                if (_animationFinished)
                {
                    _animationFinished = false;
                    NPCState = State.SpellLoop;
                    StateTime = 0;
                }
            }
            else if (NPCState == State.SpellLoop)
            {
                // SpellLoop ends on time rather than on a clip. The flag is cleared so that a
                // completion raised during the loop does not skip SpellEnd.
                if (StateTime > 3)
                {
                    _animationFinished = false;
                    NPCState = State.SpellEnd;
                }
            }
            else if (NPCState == State.SpellEnd)
            {
                if (_animationFinished)
                {
                    _animationFinished = false;
                    NPCState = State.Standing;
                    _standingCount = 3;
                    // Returns 2 once, on the frame the spell finishes.
                    action = 2;
                    StateTime = 0;
                }
            }
            else if (NPCState == State.SummoningStart)
            {
                if (_animationFinished)
                {
                    _animationFinished = false;
                    NPCState = State.SummoningLoop;
                }
            }
            else if (NPCState == State.SummoningLoop)
            {
                // The phoenix sequence runs inside this state. UpdateFenix's Portal phase sets
                // _animationFinished after 1 second, which moves the NPC on to SummoningEnd.
                UpdateFenix();
                if (_animationFinished)
                {
                    _animationFinished = false;
                    NPCState = State.SummoningEnd;
                }
            }

            return action;
        }

        /// <summary>
        /// Advances the phoenix effect in four phases. Start waits for its clip, Loop runs for 2.4
        /// seconds, End waits for its clip, and Portal raises the main completion flag after 1
        /// second. The NPC-level StateTime is reset here and reused to time these phases.
        /// </summary>
        private void UpdateFenix()
        {
            if (_stateFenix == StateFenix.Start)
            {
                if (_animationFinishedOfFenix)
                {
                    _animationFinishedOfFenix = false;
                    _stateFenix = StateFenix.Loop;
                    StateTime = 0;
                }
            }
            else if (_stateFenix == StateFenix.Loop)
            {
                if (StateTime > 2.4)
                {
                    // Cleared before End so that only the End clip's completion advances to
                    // Portal.
                    _animationFinishedOfFenix = false;
                    _stateFenix = StateFenix.End;
                }
            }
            else if (_stateFenix == StateFenix.End)
            {
                if (_animationFinishedOfFenix)
                {
                    _animationFinishedOfFenix = false;
                    _stateFenix = StateFenix.Portal;
                    StateTime = 0;
                }
            }
            else if (_stateFenix == StateFenix.Portal)
            {
                if (StateTime > 1)
                {
                    _animationFinished = true;
                }
            }
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return new bool[4];
        }

        /// <summary>
        /// Whenever the dialog is off, hides the dialog sprites. The exception is the effect clone
        /// during SummoningLoop, where it is showing the phoenix. Then plays the Alchemist clip for
        /// the current state.
        /// </summary>
        protected override void RenderNPCByType()
        {
            if (!_showDialog)
            {
                if (NPCState != State.SummoningLoop)
                {
                    _effect.gameObject.SetActive(false);
                }
                _item1.gameObject.SetActive(false);
                _item2.gameObject.SetActive(false);
                _item3.gameObject.SetActive(false);
                _item4.gameObject.SetActive(false);
            }

            switch (NPCState)
            {
                case State.Sitting:
                    Animator.Play("Sitting");
                    break;
                case State.StandingUp:
                    Animator.Play("StandingUp");
                    break;
                case State.PickingUpCrane:
                    Animator.Play("PickingUpCrane");
                    break;
                case State.Thanking:
                    Animator.Play("Thanking");
                    break;
                case State.Standing:
                    Animator.Play("Standing");
                    if (_showDialog)
                    {
                        ShowDialog();
                    }
                    break;
                case State.Speaking:
                    Animator.Play("Speaking");
                    if (_showDialog)
                    {
                        ShowDialog();
                    }
                    break;
                case State.SpellStart:
                    Animator.Play("SpellStart");
                    break;
                case State.SpellLoop:
                    Animator.Play("SpellLoop");
                    break;
                case State.SpellEnd:
                    Animator.Play("SpellEnd");
                    break;
                case State.SummoningStart:
                    Animator.Play("SummoningStart");
                    break;
                case State.SummoningLoop:
                    Animator.Play("SummoningLoop");
                    AnimateFenix();
                    break;
                case State.SummoningEnd:
                    Animator.Play("SummoningEnd");
                    // Replaces the shared completion callback, so the end of this clip flags the
                    // NPC for deletion instead of advancing a state.
                    Animator.AnimationCompleted = (x, y) => { ToBeDeleted = true; };
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the effect clone as the phoenix, mirrored with the Alchemist, and plays the clip
        /// for _stateFenix. Start and End attach the callback that raises
        /// _animationFinishedOfFenix, while Loop and Portal are timed by UpdateFenix.
        /// </summary>
        private void AnimateFenix()
        {
            _effect.gameObject.SetActive(true);
            _effect.Sprite.FlipX = Animator.Sprite.FlipX;
            switch (_stateFenix)
            {
                case StateFenix.Start:
                    _effect.Play("FenixStart");
                    _effect.AnimationCompleted = (x, y) => { _animationFinishedOfFenix = true; };
                    break;
                case StateFenix.Loop:
                    _effect.Play("FenixLoop");
                    break;
                case StateFenix.End:
                    _effect.Play("FenixEnd");
                    _effect.AnimationCompleted = (x, y) => { _animationFinishedOfFenix = true; };
                    break;
                case StateFenix.Portal:
                    _effect.Play("FenixPortal");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the effect clone as the dialog backdrop and each item clone as a slot icon, with
        /// FlipX forced off so the icons never mirror. The flags map in reverse order: item1 drives
        /// _item4, item2 drives _item3, item3 drives _item2 and item4 drives _item1. For example,
        /// with only item1 collected, _item4 plays Item4Inactive and the other three play their
        /// Active clips.
        /// </summary>
        private void ShowDialog()
        {
            _effect.gameObject.SetActive(true);
            _item1.gameObject.SetActive(true);
            _item2.gameObject.SetActive(true);
            _item3.gameObject.SetActive(true);
            _item4.gameObject.SetActive(true);
            _item1.Sprite.FlipX = false;
            _item2.Sprite.FlipX = false;
            _item3.Sprite.FlipX = false;
            _item4.Sprite.FlipX = false;
            _effect.Play("Dialog");

            if (MainGameScript2.item1)
            {
                _item4.Play("Item4Inactive");
            }
            else
            {
                _item4.Play("Item4Active");
            }
            if (MainGameScript2.item2)
            {
                _item3.Play("Item3Inactive");
            }
            else
            {
                _item3.Play("Item3Active");
            }
            if (MainGameScript2.item3)
            {
                _item2.Play("Item2Inactive");
            }
            else
            {
                _item2.Play("Item2Active");
            }
            if (MainGameScript2.item4)
            {
                _item1.Play("Item1Inactive");
            }
            else
            {
                _item1.Play("Item1Active");
            }
        }
    }
}
