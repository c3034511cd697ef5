/*
 * Defines the shared update loop for every NPC. Update skips NPCs far from the player, then runs
 * the subclass's UpdateNPC, followed by a movement step that adds velocity to the animator's
 * transform and lastly lets the subclass choose an animation. Subclasses supply their behaviour
 * through four abstract hooks and the NPCState property.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    // base class for all NPC objects
    public abstract class NPC : Character
    {
        public enum State
        {
            Walking,
            Running,
            Sleeping,
            Standing,
            SwingingFar,
            Stopping,
            ListeningToCat,
            SwingingNear,
            JumpStart,
            JumpLoop,
            JumpAttackStart,
            JumpAttackEnd,
            JumpFalling,
            JumpDisappear,
            Sitting,
            StandingUp,
            Thanking,
            Speaking,
            PickingUpCrane,
            SpellStart,
            SpellLoop,
            SpellEnd,
            SummoningStart,
            SummoningLoop,
            SummoningEnd,
            Urging,
            Dead,
            Recovering,
            Recovered,
            Smiling,
            FightingA,
            FightingB,
            Chest,
            Surprise,
            Sneezing,
            Appearing,
            Disappearing,
            Healing,
            Trapped,
            Unchained,
            TouchingGround,
            Flying,
            ChargingStart,
            ChargingLoop,
            Waiting,
            GoodByeKiss,
            GobanFlying
        }

        private State _state;

        /// <summary>
        /// Sizes the box from the current sprite bounds, centred on the position by default, or
        /// offset by the bounds centre when UseNotCenteredShot is set; a centred 60x40 sprite at
        /// (200, 100) gives x 170, y 80.
        /// </summary>
        public override Rect GetRect2()
        {
            var r = new Rect();

            float w = Animator.Sprite.GetBounds().size.x;
            float h = Animator.Sprite.GetBounds().size.y;

            if (UseNotCenteredShot)
            {
                r.x = PositionX + Animator.Sprite.GetBounds().center.x - w / 2;
                r.y = PositionY + Animator.Sprite.GetBounds().center.y - h / 2;
                r.width = w;
                r.height = h;
            }
            else
            {
                r.x = PositionX - w / 2;
                r.y = PositionY - h / 2;
                r.width = w;
                r.height = h;
            }

            return r;
        }

        public int Update(float deltaTime, Player player, List<Shot> shotList)
        {
            // NPCs more than 864 units away horizontally or 480 vertically are frozen and return
            // 0, apart from the two types exempted below.
            if ((System.Math.Abs(PositionX - player.PositionX) > 864) || (System.Math.Abs(PositionY - player.PositionY) > 480))
            {
                // Kylem and JoanAndTony are active all the time
                if (!(this is Kylem) && !(this is JoanAndTony))
                    return 0;
            }

            // The subclass's return value goes straight back to the caller.
            var state = UpdateNPC(deltaTime, player, shotList);
            NPCCollisionsAndMovements(deltaTime);

            return state;
        }

        private void NPCCollisionsAndMovements(float deltaTime)
        {
            // Reloading from the transform makes any direct transform change made in UpdateNPC the
            // starting point for this step.
            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;

            ApplyGravityByType(deltaTime);
            var collisions = new bool[4];

            collisions = DetectCollisionByType(deltaTime);

            // Adjust position
            PositionX += VelocityX * deltaTime;
            // Velocities are per second: VelocityX -100 with a deltaTime of 0.02 moves the sprite
            // 2 units left.
            PositionY += VelocityY * deltaTime;
            // z is kept, so depth set elsewhere survives the move.
            Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);                               

            // Trigger the animation
            RenderNPCByType();
        }

        /// <summary>
        /// The result is what Update returns; Kylem returns 1 once, while MayorJorge and
        /// MiguelKnight always return 0.
        /// </summary>
        public abstract int UpdateNPC(float deltaTime, Player player, List<Shot> shotList);

        protected abstract void ApplyGravityByType(float deltaTime);
        protected abstract bool[] DetectCollisionByType(float deltaTime);
        protected abstract void RenderNPCByType();

        public State NPCState
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }
    }
}
