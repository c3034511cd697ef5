/*
 * Sends a supplied sprite leftward at 120 units once the player comes within range, and otherwise
 * leaves it alone. UpdateNPC only sets VelocityX and always returns 0.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class RunningGenericNPC : NPC
    {
        private bool _animationFinished;
        private int _state;
        private bool _activate;
        private float velNPC = 120f;

        public RunningGenericNPC(tk2dSpriteAnimator animator)
        {
            Animator = animator;
            Animator.gameObject.SetActive(true);
            Animator.Play();
            NPCState = State.Running;
            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;
            FacesRight = false;
        }

        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            // Activation latches. Once the player is inside the 400 by 400 check, _activate stays
            // true even if the player leaves.
            if (CRPWithMe(player, 400, 400, true))
            {
                _activate = true;
            }
            // Velocity is assigned only while PositionX is positive; at or below 0, this method
            // stops setting it.
            if (_activate && PositionX > 0)
            {
                VelocityX = -velNPC;
            }
            return 0;
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return new bool[4];
        }

        protected override void RenderNPCByType()
        {
            switch (NPCState)
            {
                case State.Running:
                    Animator.Play();
                    break;
            }
        }
    }
}
