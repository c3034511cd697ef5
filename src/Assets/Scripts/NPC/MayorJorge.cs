/*
 * Scripts a mayor who urges the player and then runs left, with two cloned villagers running ahead
 * of him. Progress is tracked by NPCState together with a private step counter. Step 0 waits for
 * the player, step 1 covers the urge, a first run and a pause, and step 2 runs with no end. The
 * villagers move only from step 1 on, by fixed amounts per update call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class MayorJorge : NPC
    {
        private bool _animationFinished;
        private int _state;

        /// <summary>
        /// The mayor's speed becomes VelocityX, in units per second; the villager speeds are
        /// divided by 100 and applied once per call.
        /// </summary>
        private float velJorge = 105f;
        private float velVillagerA = 110f;
        private float velVillagerB = 112f;

        /// <summary>
        /// Seconds of StateTime spent urging before the first run.
        /// </summary>
        private float timeUrging = 2.5f;

        private tk2dSpriteAnimator _villager1;
        private tk2dSpriteAnimator _villager2;

        /// <summary>
        /// When hide is true, the villagers are made inactive and the NPC is flagged for deletion
        /// at once.
        /// </summary>
        public MayorJorge(bool hide)
        {
            var animatorObj = GameObject.Find("MayorJorge");
            Animator = animatorObj.GetComponent<tk2dSpriteAnimator>();

            Animator.gameObject.SetActive(true);
            Animator.Play("Mayor Standing");

            NPCState = State.Standing;
            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;

            // Villagers are clones of the mayor's animator, 200 and 230 units to his right and
            // 0.01 along z, each playing its own running clip.
            _villager1 = Object.Instantiate(Animator, new Vector3(Animator.transform.position.x + 200, Animator.transform.position.y, Animator.transform.position.z - 0.01f), Animator.transform.rotation);
            _villager1.Play("Villager A Running");
            _villager1.gameObject.SetActive(!hide);

            _villager2 = Object.Instantiate(Animator, new Vector3(Animator.transform.position.x + 230, Animator.transform.position.y, Animator.transform.position.z - 0.01f), Animator.transform.rotation);
            _villager2.Play("Villager B Running");
            _villager2.gameObject.SetActive(!hide);

            FacesRight = true;

            ToBeDeleted = hide;
        }

        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            if (NPCState == State.Standing)
            {
                if (_state == 0)
                {
                    VelocityX = 0;
                    // Passing CRPWithMe with 100 and 100 starts the urge, moves to step 1 and sets
                    // obtained flag 1.
                    if (CRPWithMe(player, 100, 100, true))
                    {
                        NPCState = State.Urging;
                        StateTime = 0;
                        _animationFinished = false;
                        _state = 1;
                        MainGameScript2.NPCObtained[1] = true;
                    }
                }
                else if (_state == 1)
                {
                    VelocityX = 0;
                    // After more than 10 s of this pause, the run resumes as step 2, and that run
                    // has no exit.
                    if (StateTime > 10)
                    {
                        NPCState = State.Running;
                        StateTime = 0;
                        _animationFinished = false;
                        _state = 2;
                    }
                }
            }
            else if (NPCState == State.Urging)
            {
                VelocityX = 0;
                if (StateTime > timeUrging)
                {
                    NPCState = State.Running;
                    StateTime = 0;
                    _animationFinished = false;
                    _state = 1;
                }
            }
            else if (NPCState == State.Running)
            {
                if (_state == 1)
                {
                    VelocityX = -velJorge;
                    // After 8 s of the first run the mayor stops; the step stays 1, so the
                    // Standing branch above handles the pause.
                    if (StateTime > 8)
                    {
                        NPCState = State.Standing;
                        StateTime = 0;
                        _animationFinished = false;
                        _state = 1;
                    }
                }
                else if (_state == 2)
                {
                    VelocityX = -velJorge;
                }
            }

            if (_state >= 1)
            {
                // Villagers keep moving while the second is at x -10 or beyond; each call moves
                // them 1.1 and 1.12 units left, so they separate by 0.02 per call.
                if (_villager2.transform.position.x >= -10)
                {
                    _villager1.transform.position = new Vector3(_villager1.transform.position.x - velVillagerA / 100f, _villager1.transform.position.y, _villager1.transform.position.z);
                    _villager2.transform.position = new Vector3(_villager2.transform.position.x - velVillagerB / 100f,_villager2.transform.position.y,_villager2.transform.position.z);
                }
            }
            return 0;
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            // MayorJorge only stands and runs, no gravity needed
            return;
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            // MayorJorge only stands and runs, no collision needed
            return new bool[4];
        }

        /// <summary>
        /// States with no case here keep whatever clip was playing.
        /// </summary>
        protected override void RenderNPCByType()
        {
            switch (NPCState)
            {
                case State.Urging:
                    Animator.Play("Mayor Urging");
                    break;
                case State.Running:
                    Animator.Play("Mayor Running");
                    break;
                case State.Sleeping:
                    Animator.Play("Sleeping");
                    break;
                case State.Standing:
                    Animator.Play("Mayor Standing");
                    break;
            }
        }
    }
}
