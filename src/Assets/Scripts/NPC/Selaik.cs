/*
 * Scripts a one-time appearance of the Ninja sprite: it stands until the player is close, then
 * runs right, jumps, performs an attack and disappears. UpdateNPC moves through the states by
 * distance from the starting position and by the _animationFinished flag, which RenderNPCByType
 * hooks onto each jump clip's completion. If the player passes it without triggering it, it is
 * flagged for deletion instead. UpdateNPC returns 1 on the frame the attack clip finishes and 0
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class Selaik : NPC
    {
        private System.Random random = new System.Random();

        private bool _animationFinished;
        /// <summary>
        /// Starting position, from which the run and jump thresholds are measured.
        /// </summary>
        private float _initialX, _initialY;

        public Selaik()
        {
            var ninjaSelaik = GameObject.Find("Ninja");
            Animator = ninjaSelaik.GetComponent<tk2dSpriteAnimator>();
            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");
            NPCState = State.Standing;

            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;
            _initialX = PositionX;
            _initialY = PositionY;
        }

        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            var action = 0;
            if (NPCState == State.Standing)
            {
                // Triggers when the player is close. A player more than 100 units to the right has
                // already gone by, so the NPC is flagged for deletion without ever running.
                if (Collisions.CRPBetweenChars(player, this, 50, 100, true))
                {
                    NPCState = State.Running;
                }
                else if(player.PositionX>PositionX+100)
                {
                    ToBeDeleted = true;
                }
                else
                {
                    return action;
                }
            }
            else if (NPCState == State.Running)
            {
                MainGameScript2.NPCObtained[8] = true;
                VelocityX = 120;
                VelocityY = 0;
                // The run ends 60 units past the start. For example, starting at x=200, it jumps
                // once x exceeds 260.
                if (PositionX > _initialX + 60)
                {
                    NPCState = State.JumpStart;
                }
            }
            else if (NPCState == State.JumpStart)
            {
                VelocityY = 120;
                VelocityX = 10;
                // JumpStart and JumpLoop are driven by position. The NPC rises at 120 with a
                // slight drift, and the clips switch at 20 and 70 units above the starting height.
                if (PositionY > _initialY + 20)
                {
                    NPCState = State.JumpLoop;
                }
            }
            else if (NPCState == State.JumpLoop)
            {
                VelocityY = 120;
                VelocityX = 10;
                if (PositionY >_initialY + 70)
                {
                    // Cleared so that completions from the earlier jump clips cannot count as the
                    // attack clip finishing.
                    _animationFinished = false;
                    NPCState = State.JumpAttackStart;
                }
            }
            else if (NPCState == State.JumpAttackStart)
            {
                // Near-still drift while the attack and disappearance clips play.
                VelocityY = 5;
                VelocityX = 5;
                if (_animationFinished)
                {
                    // Returns 1 once, when the attack clip completes.
                    action = 1;
                    _animationFinished = false;
                    NPCState = State.JumpAttackEnd;
                }
            }
            else if (NPCState == State.JumpAttackEnd)
            {
                VelocityY = 5;
                VelocityX = 5;
                if (_animationFinished)
                {
                    _animationFinished = false;
                    NPCState = State.JumpDisappear;
                }
            }
            else if (NPCState == State.JumpDisappear)
            {
                VelocityY = 5;
                VelocityX = 5;
                if (_animationFinished)
                {
                     _animationFinished = false;
                     ToBeDeleted = true;
                }
            }

            return action;
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return new bool[4];
        }

        /// <summary>
        /// Each jump clip gets the same completion handler, so whichever clip is playing raises
        /// _animationFinished when it ends.
        /// </summary>
        protected override void RenderNPCByType()
        {
            switch (NPCState)
            {
                case State.Standing:
                    Animator.Play("Standing");
                    break;
                case State.Running:
                    Animator.Play("Running");
                    break;
                case State.JumpStart:
                    Animator.Play("JumpStart");
                    Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
                    break;
                case State.JumpLoop:
                    Animator.Play("JumpLoop");
                    Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
                    break;
                case State.JumpAttackStart:
                    Animator.Play("JumpAttackStart");
                    Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
                    break;
                case State.JumpAttackEnd:
                    Animator.Play("JumpAttackEnd");
                    Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
                    break;
                case State.JumpFalling:
                    Animator.Play("JumpFalling");
                    Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
                    break;
                case State.JumpDisappear:
                    Animator.Play("JumpDisappear");
                    Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
                    break;
                default:
                    break;
            }
        }
    }
}
