/*
 * Drives an NPC held in chains until one of the player's shots hits it. It then drops to the
 * ground, stands, jumps and flies off. UpdateNPC advances the state machine and sets velocities,
 * while RenderNPCByType plays each state's clip and installs the completion callback whose
 * _animationFinished flag UpdateNPC waits on. A cloned animator shows the chain-breaking effect
 * during Unchained. Gravity and collision are switched off, so movement comes only from the
 * velocities set here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class Angel : NPC
    {
        private bool _animationFinished;

        private int _state;

        private bool _activate;

        private tk2dSpriteAnimator _chainsEffect;

        private bool _effectFinished;

        /// <summary>
        /// Y where the Angel starts. The fall after unchaining stops 70 units below it.
        /// </summary>
        private float _initialPositionY;

        public Angel()
        {
            GameObject go = GameObject.Find("Angel");
            Animator = go.GetComponent<tk2dSpriteAnimator>();
            Animator.gameObject.SetActive(true);
            Animator.Play("Trapped");
            NPCState = State.Trapped;
            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;
            _initialPositionY = PositionY;
            _chainsEffect = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.01f), Animator.transform.rotation);
            _chainsEffect.Play("Unchained Effect");
            _chainsEffect.gameObject.SetActive(false);
            UseNotCenteredShot = true;
        }

        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            int ret = 0;
            if (!_activate)
            {
                // Activation only starts the shot checks; the Angel stays in Trapped until a shot
                // hits.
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
                        // Only these four shot types free the Angel. Every qualifying shot
                        // overlapping GetRect2 on this update is marked Collided, not just the
                        // first.
                        if (s.ShotType == Shot.Type.Normal || s.ShotType == Shot.Type.LightningPotion 
                            || s.ShotType == Shot.Type.IceFirePotion || s.ShotType == Shot.Type.SonicBoomPlayer)
                        {
                            if (s.GetRect().Overlaps(GetRect2()))
                            {
                                s.Collided = true;
                                NPCState = State.Unchained;
                                StateTime = 0;
                                _animationFinished = false;
                                MainGameScript2.NPCObtained[12] = true;
                            }
                        }
                    }
                }
                else if (NPCState == State.Unchained)
                {
                    // For the first 0.3 seconds nothing is set. After that VelocityY is -80 until
                    // PositionY is 70 below the start, where the fall stops and TouchingGround
                    // begins.
                    if (StateTime > 0.3f && PositionY > _initialPositionY - 70)
                    {
                        VelocityY = -80;
                    }
                    else if (PositionY <= _initialPositionY - 70)
                    {
                        VelocityY = 0;
                        NPCState = State.TouchingGround;
                        StateTime = 0;
                        _animationFinished = false;
                    }
                }
                else if (NPCState == State.TouchingGround)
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
                    // After 3 seconds of standing it returns 4 on this one update only; every
                    // other update returns 0.
                    if (StateTime > 3)
                    {
                        ret = 4;
                        NPCState = State.JumpStart;
                        StateTime = 0;
                        _animationFinished = false;
                    }
                }
                else if (NPCState == State.JumpStart)
                {
                    if (_animationFinished)
                    {
                        NPCState = State.JumpLoop;
                        StateTime = 0;
                        _animationFinished = false;
                    }
                }
                else if (NPCState == State.JumpLoop)
                {
                    // JumpLoop holds VelocityY at 200 for 0.2 seconds before Flying takes over.
                    VelocityY = 200;
                    if (StateTime > 0.2f)
                    {
                        NPCState = State.Flying;
                        StateTime = 0;
                        _animationFinished = false;
                    }
                }
                else if (NPCState == State.Flying)
                {
                    // The take-off speed shrinks by a factor of 0.9 on each update for half a
                    // second, e.g. 200, 180, 162, 145.8. After that VelocityY stays 60 and
                    // VelocityX stays -50. No branch leaves Flying.
                    if (StateTime < 0.5f)
                    {
                        VelocityY = VelocityY * 0.9f;
                    }
                    else
                    {
                        VelocityY = 60;
                        VelocityX = -50;
                    }
                }
            }
            return ret;
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            // We don't want to pull the Angel
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            // Four false flags, so no collisions are reported.
            return new bool[4];
        }

        protected override void RenderNPCByType()
        {
            // Reassigned on every render so it always reports the end of the clip now playing.
            Animator.AnimationCompleted = delegate { _animationFinished = true; };
            _chainsEffect.gameObject.SetActive(false);
            _chainsEffect.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.01f);
            _chainsEffect.Sprite.FlipX = Animator.Sprite.FlipX;
            switch (NPCState)
            {
                case State.Trapped:
                    Animator.Play("Trapped");
                    break;
                case State.Unchained:
                    // The chain effect is shown only until its own clip completes. Because it is
                    // hidden at the start of every render, it stays off after that.
                    if (!_effectFinished)
                    {
                        _chainsEffect.AnimationCompleted = delegate { _effectFinished = true; };
                        _chainsEffect.gameObject.SetActive(true);
                        _chainsEffect.Play("Unchained Effect");
                    }
                    Animator.Play("Unchained");
                    break;
                case State.TouchingGround:
                    Animator.Play("Stepping Ground");
                    break;
                case State.Standing:
                    Animator.Play("Standing");
                    break;
                case State.JumpStart:
                    Animator.Play("Jump Prepare");
                    break;
                case State.JumpLoop:
                    Animator.Play("Jump Loop");
                    break;
                case State.Flying:
                    Animator.Play("Flying");
                    break;
            }
        }
    }
}
