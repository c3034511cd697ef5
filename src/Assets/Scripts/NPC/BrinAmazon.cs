/*
 * Drives an NPC that a player's shot frees from chains. It then charges left, killing nearby
 * enemies and calling SetTileRange with -1 on the "Platfs" layer along its path. It waits for the
 * player, gives a goodbye, and charges back right. UpdateNPC runs the state machine and sets
 * VelocityX, while RenderNPCByType plays each state's clip and installs the completion callback
 * whose _animationFinished flag moves clip-bound states on. The _state counter picks the charge
 * direction, and only enemies placed in EnemyList by the caller can be killed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class BrinAmazon : NPC
    {
        /// <summary>
        /// The chains are a clone of the animator drawn 0.01 farther on z, behind the NPC. They
        /// stay visible after release and switch to their Unchained clip.
        /// </summary>
        private tk2dSpriteAnimator _chains;
        
        private bool _animationFinished;

        /// <summary>
        /// 0 for the leftward charge and 1 after the goodbye for the rightward one. Only
        /// GoodByeKiss increments it, and Waiting is reached only at 0, so it never goes past 1.
        /// </summary>
        private int _state;

        private bool _activate;

        private bool _effectFinished;

        private float _initialPositionX;

        /// <summary>
        /// X at the last tile write. Another write happens once the NPC is more than 16 units left
        /// of it.
        /// </summary>
        private float _lastPositionXCheck;

        /// <summary>
        /// Enemies this NPC may kill while charging; the list starts empty.
        /// </summary>
        private List<Enemy> _enemyList = new List<Enemy>();

        public BrinAmazon()
        {
            GameObject go = GameObject.Find("BrinAmazon");
            Animator = go.GetComponent<tk2dSpriteAnimator>();
            Animator.gameObject.SetActive(true);
            Animator.Play("Trapped");
            _chains = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 0.01f), Animator.transform.rotation);
            _chains.Play("Chained Chains");
            _chains.gameObject.SetActive(true);
            NPCState = State.Trapped;
            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;
            _initialPositionX = PositionX;
            UseNotCenteredShot = true;
        }

        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            int ret = 0;
            if (!_activate)
            {
                if (CRPWithMe(player, 150, 100, true))
                {
                    _activate = true;
                    NPCState = State.Trapped;
                    StateTime = 0;
                    _animationFinished = false;
                }
            }
            else
            {
                if (NPCState == State.Trapped)
                {
                    foreach (Shot s in shotList)
                    {
                        if (s.ShotType == Shot.Type.Normal || s.ShotType == Shot.Type.LightningPotion
                            || s.ShotType == Shot.Type.IceFirePotion || s.ShotType == Shot.Type.SonicBoomPlayer)
                        {
                            // Any of these four shot types breaks the chains. Every overlapping
                            // qualifying shot on this update is marked Collided.
                            if (s.GetRect().Overlaps(GetRect2()))
                            {
                                s.Collided = true;
                                NPCState = State.Unchained;
                                StateTime = 0;
                                _animationFinished = false;
                                MainGameScript2.NPCObtained[11] = true;
                            }
                        }
                    }
                }
                else if (NPCState == State.Unchained)
                {
                    if (_animationFinished)
                    {
                        _chains.Play("Unchained Chains");
                        NPCState = State.StandingUp;
                        StateTime = 0;
                        _animationFinished = false;
                    }
                }
                else if (NPCState == State.StandingUp)
                {
                    if (_animationFinished)
                    {
                        NPCState = State.Standing;
                        StateTime = 0;
                        _animationFinished = false;
                    }
                }
                else if (NPCState == State.Standing)
                {
                    // The NPC stands for 2 seconds before the first charge wind-up.
                    if (StateTime > 2)
                    {
                        NPCState = State.ChargingStart;
                        StateTime = 0;
                        _animationFinished = false;
                    }
                }
                else if(NPCState == State.ChargingStart)
                {
                    if (_animationFinished)
                    {
                        NPCState = State.ChargingLoop;
                        StateTime = 0;
                        _animationFinished = false;
                        // Seeds the tile-write tracker at the start of each charge.
                        _lastPositionXCheck = PositionX;
                        SoundAssets.SoundAssets.PlaySound("dash");
                    }
                }
                else if (NPCState == State.ChargingLoop)
                {
                    // On the first run the NPC only moves while the player passes
                    // CRPWithMe(player, 260, 400, true), so it waits when the player falls behind.
                    // The return run ignores the player.
                    if (CRPWithMe(player, 260, 400, true) || _state == 1)
                    {
                        if (_state == 0)
                        {
                            VelocityX = -300;
                        }
                        else if (_state == 1)
                        {
                            VelocityX = 300;
                        }
                        // Any listed enemy passing CRPWithMe(enemy, 30, 50, true) that is not
                        // already dying is killed on contact.
                        foreach (Enemy enemy in _enemyList)
                        {
                            if (CRPWithMe(enemy, 30, 50, true))
                            {
                                if (!enemy.Dying)
                                {
                                    enemy.Die(false, true);
                                }
                            }
                        } 
                        // This fires only while moving left. With the tracker at 1000 and X at
                        // 983, 1000 > 999, so SetTileRange runs at (983, Y - 8) with 2, 2 and the
                        // tracker becomes 983. Moving right never satisfies it.
                        if (_lastPositionXCheck > PositionX + 16)
                        {
                            MainGameScript2.SetTileRange(PositionX, PositionY - 8, 2, 2, "Platfs", -1); 
                            _lastPositionXCheck = PositionX;
                        }
                        // The first run ends 2200 units left of the start. Before Waiting, enemies
                        // passing the wider 200, 200 check are killed at once.
                        if (PositionX < _initialPositionX - 2200 && _state == 0)
                        {
                            VelocityX = 0;
                            NPCState = State.Waiting;
                            StateTime = 0;
                            _animationFinished = false;
                            foreach (Enemy enemy in _enemyList)
                            {
                                if (CRPWithMe(enemy, 200, 200, true))
                                {
                                    if (!enemy.Dying)
                                    {
                                        enemy.Die(false, true);
                                    }
                                }
                            } 
                        }
                        else if (PositionX > _initialPositionX + 100 && _state == 1)
                        {
                            // The return run stops 100 right of the start and sends the sprite to
                            // z 10. The state stays ChargingLoop, so each later update sets
                            // VelocityX to 300 and this branch sets it back to 0.
                            Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, 10);
                            VelocityX = 0;
                        }
                    }
                    else
                    {
                        // When the player is out of range on the first run, the NPC holds still
                        // until the player catches up.
                        VelocityX = 0;
                    }
                }
                else if (NPCState == State.Waiting)
                {
                    FacesRight = true;
                    // The NPC waits facing right until the player passes CRPWithMe(player, 64, 50,
                    // true).
                    if (CRPWithMe(player, 64, 50, true))
                    {
                        NPCState = State.GoodByeKiss;
                        StateTime = 0;
                        _animationFinished = false;
                    }
                }
                else if(NPCState == State.GoodByeKiss)
                {
                    FacesRight = true;
                    if (_animationFinished)
                    {
                        NPCState = State.ChargingStart;
                        StateTime = 0;
                        _animationFinished = false;
                        // This switches to the return run. The next ChargingStart plays the
                        // wind-up again and the dash sound with it.
                        _state++;
                    }
                }
            }
            return ret;
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            // No gravity is applied to this NPC
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return new bool[4];
        }

        protected override void RenderNPCByType()
        {
            // Reassigned every render so the flag always belongs to the clip currently playing.
            Animator.AnimationCompleted = delegate { _animationFinished = true; };
            switch (NPCState)
            {
                case State.Trapped:
                    Animator.Play("Trapped");
                    break;
                case State.Unchained:
                    Animator.Play("Unchained");
                    break;
                case State.StandingUp:
                    Animator.Play("Standing up");
                    break;
                case State.Standing:
                    Animator.Play("Standing");
                    break;
                case State.ChargingStart:
                    Animator.Play("Charging Start");
                    break;
                case State.ChargingLoop:
                    Animator.Play("Charging Loop");
                    break;
                case State.Waiting:
                    Animator.Play("Waiting");
                    break;
                case State.GoodByeKiss:
                    Animator.Play("Goodbye Kiss");
                    break;
            }
        }

        /// <summary>
        /// Filled or replaced by the caller. The charge iterates it on every ChargingLoop update,
        /// so it must not be null then.
        /// </summary>
        public List<Enemy> EnemyList
        {
            get { return _enemyList; }
            set { _enemyList = value; }
        }
    }
}
