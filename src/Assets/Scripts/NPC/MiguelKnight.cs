/*
 * Scripts a knight who, once the player comes near, runs left and cuts down enemies from a
 * supplied list, alternating two attack clips. The fighting states wait for a completion flag that
 * RenderNPCByType installs on every render, then return to running with the attack counter
 * incremented. Enemies reach the knight only through the EnemyList property; while the list is
 * empty, nothing is attacked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class MiguelKnight : NPC
    {
        private bool _animationFinished;
        private int _state;
        /// <summary>
        /// Enemies checked while running; the setter replaces the whole list.
        /// </summary>
        private List<Enemy> _enemyList = new List<Enemy>();

        public MiguelKnight()
        {
            var animatorObj = GameObject.Find("MiguelKnight");
            Animator = animatorObj.GetComponent<tk2dSpriteAnimator>();

            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");

            NPCState = State.Standing;
            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;
        }

        public List<Enemy> EnemyList
        {
            get { return _enemyList; }
            set { _enemyList = value; }
        }

        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            if (NPCState == State.Standing)
            {
                VelocityX = 0;
                // Running needs more than 2 s of standing plus CRPWithMe with 200 and 100; it also
                // sets obtained flag 5.
                if (StateTime > 2 && CRPWithMe(player, 200f, 100f, true))
                {
                    NPCState = State.Running;
                    StateTime = 0;
                    _animationFinished = false;
                    MainGameScript2.NPCObtained[5] = true;
                }
            }
            else if (NPCState == State.Running)
            {
                VelocityX = -100;
                // Every enemy in range and not already dying is killed in the same pass, and each
                // kill resets StateTime; the counter picks the clip, with even values giving
                // Attack A and odd values Attack B.
                foreach (var enemy in _enemyList)
                {
                    if (CRPWithMe(enemy, 30, 50, true) && !enemy.Dying)
                    {
                        if (_state % 2 == 0)
                            NPCState = State.FightingA;
                        else if (_state % 2 == 1)
                            NPCState = State.FightingB;

                        enemy.Die(false, true);
                        StateTime = 0;
                        _animationFinished = false;
                    }
                }

                // Left of x 5600, the sprite's z is fixed at 10.
                if (PositionX < 5600)
                {
                    Animator.transform.position = new Vector3(Animator.transform.position.x,Animator.transform.position.y, 10f);
                }
            }
            else if (NPCState == State.FightingA)
            {
                VelocityX = 0;
                // Waits for the clip to end; incrementing _state makes the next fight use the
                // other attack.
                if (_animationFinished)
                {
                    NPCState = State.Running;
                    _animationFinished = false;
                    StateTime = 0;
                    _state++;
                }
            }
            else if (NPCState == State.FightingB)
            {
                VelocityX = 0;
                if (_animationFinished)
                {
                    NPCState = State.Running;
                    _animationFinished = false;
                    StateTime = 0;
                    _state++;
                }
            }
            else if (NPCState == State.Walking)
            {
                // Walks left at 50 units per second and deactivates the sprite once it passes x
                // 5000.
                VelocityX = -50;
                if (PositionX < 5000)
                {
                    Animator.gameObject.SetActive(false);
                }
            }
            return 0;
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            // MiguelKnight only stands and runs, no gravity needed
            return;
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            // MiguelKnight only stands and runs, no collision needed
            return new bool[4];
        }

        protected override void RenderNPCByType()
        {
            // The callback is reassigned on every render, so the end of any clip, attack or not,
            // sets _animationFinished; the fighting branches clear it when they leave.
            Animator.AnimationCompleted = (x, y) => _animationFinished = true;

            switch (NPCState)
            {
                case State.Standing:
                    Animator.Play("Standing");
                    break;
                case State.Walking:
                    Animator.Play("Walking");
                    break;
                case State.Running:
                    Animator.Play("Running");
                    break;
                case State.FightingA:
                    Animator.Play("Attack A");
                    break;
                case State.FightingB:
                    Animator.Play("Attack B");
                    break;
            }
        }
    }
}
