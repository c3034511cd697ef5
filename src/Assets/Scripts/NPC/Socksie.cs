/*
 * Controls a cat that shies away from the player until the player touches it, after which it
 * follows the player for good. UpdateNPC dispatches on the latched _followingYou flag to
 * EscapesFromYou or FollowsYou. Both set NPCState, FacesRight and velocity from the player's
 * position and facing. Runs bounce between LEFT_END and RIGHT_END, and RenderNPCByType plays the
 * clip that matches the state.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class Socksie : NPC
    {
        private System.Random random = new System.Random();

        /// <summary>
        /// Horizontal bounds in scene units. Running reverses at them, and the follower stops
        /// advancing past RIGHT_END.
        /// </summary>
        private const float RIGHT_END = 1445;
        private const float LEFT_END = 374;
        /// <summary>
        /// Measured along x only, except TOUCH_DISTANCE_Y. The cat wakes within 50, bolts from a
        /// standing pose within 75 and calms down beyond 250. It counts as touched within 5 by 20.
        /// </summary>
        private const float STOP_RUNNING = 250;
        private const float START_RUNNING_IF_SLEEPING = 50;
        private const float START_RUNNING_IF_STANDING = 75;
        private const float TOUCH_DISTANCE_X = 5;
        private const float TOUCH_DISTANCE_Y = 20;
        private const float WALK_DISTANCE = 30;
        private const float RUN_DISTANCE = 100;
        private const float WALKING_SPEED = 30;
        private const float RUNNING_SPEED = 130;

        /// <summary>
        /// Direction of the next run. It flips only at the bounds, so a run does not necessarily
        /// head away from the player.
        /// </summary>
        private bool _goingRight = true;
        /// <summary>
        /// Latched on the first touch; no path leads back to escaping.
        /// </summary>
        private bool _followingYou = false;

        public Socksie()
        {
            var sockieCat = GameObject.Find("SocksieCat");
            Animator = sockieCat.GetComponent<tk2dSpriteAnimator>();
            Animator.gameObject.SetActive(true);
            Animator.Play("Sleeping");
            NPCState = State.Sleeping;

            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;
        }


        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            if (!_followingYou)
            {
                EscapesFromYou(player);
            }
            else
            {
                FollowsYou(player);
            }

            return 0;
        }

        private void EscapesFromYou(Player player)
        {
            if (NPCState == State.Sleeping)
            {
                VelocityX = 0;
                VelocityY = 0;
                if (Math.Abs(PositionX - player.PositionX) < START_RUNNING_IF_SLEEPING)
                {
                    NPCState = State.Running;
                }
            }
            else if (NPCState == State.Standing)
            {
                VelocityX = 0;
                // Faces the player. If the player is facing away from the cat (to its left and
                // facing left, or to its right and facing right), the cat starts creeping toward
                // them.
                if (player.PositionX < PositionX)
                {
                    FacesRight = false;
                    if (!player.FacesRight)
                    {
                        NPCState = State.Walking;
                    }
                }
                else
                {
                    FacesRight = true;
                    if (player.FacesRight)
                    {
                        NPCState = State.Walking;
                    }
                }

                // Closeness overrides creeping: within 75 units the cat runs whatever way the
                // player faces.
                if (Math.Abs(PositionX - player.PositionX) < START_RUNNING_IF_STANDING)
                {
                    NPCState = State.Running;
                }
            }
            else if (NPCState == State.Walking)
            {
                // The touch check is reached only while walking. Once it succeeds, the next update
                // follows the player.
                if (Math.Abs(player.PositionX - PositionX) < TOUCH_DISTANCE_X &&
                    Math.Abs(player.PositionY - PositionY) < TOUCH_DISTANCE_Y)
                {
                    _followingYou = true;
                }

                // Walks toward the player at WALKING_SPEED. Once the player turns to face the cat,
                // it runs if within 75 units and otherwise freezes in Standing.
                if (player.PositionX < PositionX)
                {
                    FacesRight = false;
                    VelocityX = -WALKING_SPEED;
                    if (player.FacesRight)
                    {
                        if (Math.Abs(PositionX - player.PositionX) < START_RUNNING_IF_STANDING)
                        {
                            NPCState = State.Running;
                        }
                        else
                        {
                            NPCState = State.Standing;
                        }
                    }
                }
                else
                {
                    FacesRight = true;
                    VelocityX = WALKING_SPEED;
                    if (!player.FacesRight)
                    {
                        if (Math.Abs(PositionX - player.PositionX) < START_RUNNING_IF_STANDING)
                        {
                            NPCState = State.Running;
                        }
                        else
                        {
                            NPCState = State.Standing;
                        }
                    }
                }

                // Past the right bound, walking turns into a run, and the Running bounds logic
                // then turns the cat left.
                if (PositionX > RIGHT_END)
                {
                    NPCState = State.Running;
                }
            }
            else if (NPCState == State.Running)
            {
                // Marks slot 2 of the shared NPCObtained table on every running frame.
                MainGameScript2.NPCObtained[2] = true;

                if (_goingRight)
                {
                    VelocityX = RUNNING_SPEED;
                }
                else
                {
                    VelocityX = -RUNNING_SPEED;
                }

                if (_goingRight)
                {
                    FacesRight = true;
                }
                else
                {
                    FacesRight = false;
                }

                // Bounce example: at x=1450 with _goingRight true, this frame still sets +130,
                // then the flag flips, and the next frame runs left.
                if (PositionX > RIGHT_END)
                {
                    _goingRight = false;
                }
                else if (PositionX < LEFT_END)
                {
                    _goingRight = true;
                }

                // Once more than 250 units from the player, a MyRandomMovement(2) result of 0 sets
                // Standing and any other result sets Sleeping.
                if (Math.Abs(PositionX - player.PositionX) > STOP_RUNNING)
                {
                    if (MyRandomMovement(2) == 0)
                    {
                        NPCState = State.Standing;
                    }
                    else
                    {
                        NPCState = State.Sleeping;
                    }
                }
            }
        }

        /// <summary>
        /// Always turns to face the player, then picks a gait by x distance: stop within 5, walk
        /// within 30, run beyond 100. Between 30 and 100 no branch matches, so the previous state
        /// and velocity carry on. For example, after running in from 150 away, the cat keeps
        /// running until it is within 30.
        /// </summary>
        private void FollowsYou(Player player)
        {
            if (player.PositionX < PositionX)
            {
                FacesRight = false;
            }
            else
            {
                FacesRight = true;
            }

            if (Math.Abs(player.PositionX - PositionX) < TOUCH_DISTANCE_X)
            {
                VelocityX = 0;
                NPCState = State.Standing;
            }
            else if (Math.Abs(player.PositionX - PositionX) < WALK_DISTANCE)
            {
                NPCState = State.Walking;
                if (FacesRight)
                {
                    VelocityX = WALKING_SPEED;
                }
                else
                {
                    VelocityX = -WALKING_SPEED;
                }
            }
            else if (Math.Abs(player.PositionX - PositionX) > RUN_DISTANCE)
            {
                NPCState = State.Running;
                if (FacesRight)
                {
                    VelocityX = RUNNING_SPEED;
                }
                else
                {
                    VelocityX = -RUNNING_SPEED;
                }
            }

            // At the right bound, the cat waits if the player is further right and otherwise walks
            // back left. This overrides the gait chosen above.
            if (PositionX > RIGHT_END)
            {
                if (player.PositionX > PositionX)
                {
                    VelocityX = 0;
                    NPCState = State.Standing;
                }
                else
                {
                    VelocityX = -WALKING_SPEED;
                    NPCState = State.Walking;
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

        protected override void RenderNPCByType()
        {
            switch (NPCState)
            {
                case State.Walking:
                    Animator.Play("Walking");
                    break;
                case State.Running:
                    Animator.Play("Running");
                    break;
                case State.Sleeping:
                    Animator.Play("Sleeping");
                    break;
                case State.Standing:
                    Animator.Play("StandingA");
                    break;
                default:
                    break;
            }
        }
    }
}
