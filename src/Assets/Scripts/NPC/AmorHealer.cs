/*
 * Drives an NPC that stays hidden until the player comes near, then appears, speaks, fully
 * restores the player's lifes and vanishes. UpdateNPC advances a state machine on each call.
 * RenderNPCByType plays the clip for the current state and installs the completion callback that
 * sets _animationFinished, which UpdateNPC reads to leave clip-bound states. Two cloned animators
 * carry the healing effects: one follows the healer and the other is placed under the player. The
 * _state counter makes the sequence run once: after the heal it is 1, so the next Standing leads
 * to Disappearing instead of Speaking.
 */
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class AmorHealer : NPC
    {
        /// <summary>
        /// Set by the animator's completion callback and cleared on every state change, so it only
        /// reports the end of the clip started for the current state.
        /// </summary>
        private bool _animationFinished;

        /// <summary>
        /// 0 before the heal and 1 after it. It decides whether Standing moves on to Speaking or to
        /// Disappearing.
        /// </summary>
        private int _state;

        private bool _activate;

        private tk2dSpriteAnimator _healingEffect;

        private tk2dSpriteAnimator _potionMasterHealingEffect;

        /// <summary>
        /// False during the first healing phase (effect A) and true during the second (effect B).
        /// Healing ends only when the second phase finishes.
        /// </summary>
        private bool _showEffectTwo;

        /// <summary>
        /// Only set by the completion callback attached while effect B plays, so it can end the
        /// second phase early but never the first.
        /// </summary>
        private bool _animationEffectFinished;

        public AmorHealer()
        {
            GameObject go = GameObject.Find("AmorHealer");
            Animator = go.GetComponent<tk2dSpriteAnimator>();
            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");
            NPCState = State.Standing;
            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;
            // Pushes the sprite to depth 10 until activation brings it back to 0.
            Animator.transform.position = new Vector3(PositionX, PositionY, 10);
            // Both effects are clones of the healer's animator placed 0.01 closer on z, so they
            // draw over it. They start inactive, and RenderNPCByType turns them on only in
            // Healing.
            _healingEffect = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.01f), Animator.transform.rotation);
            _healingEffect.Play("Healing Effect A");
            _healingEffect.gameObject.SetActive(false);
            _potionMasterHealingEffect = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.01f), Animator.transform.rotation);
            _potionMasterHealingEffect.Play("PM Effect");
            _potionMasterHealingEffect.gameObject.SetActive(false);
        }

        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            if (!_activate)
            {
                // Activation is one-way: once CRPWithMe(player, 150, 100, true) passes, _activate
                // stays true and NPCObtained[6] is marked.
                if (CRPWithMe(player, 150, 100, true))
                {
                    _activate = true;
                    Animator.transform.position = new Vector3(PositionX, PositionY, 0);
                    NPCState = State.Appearing;
                    StateTime = 0;
                    _animationFinished = false;
                    MainGameScript2.NPCObtained[6] = true;
                }
            }
            else
            {
                if (NPCState == State.Appearing)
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
                    // Standing is a one-second pause between steps. With _state 0 it leads into
                    // Speaking, and with 1 it leads into Disappearing.
                    if (StateTime > 1)
                    {
                        if (_state == 0)
                        {
                            NPCState = State.Speaking;
                            StateTime = 0;
                            _animationFinished = false;
                        }
                        else if (_state == 1)
                        {
                            NPCState = State.Disappearing;
                            StateTime = 0;
                            _animationFinished = false;
                        }
                    }
                }
                else if (NPCState == State.Speaking)
                {
                    if (IamToTheRightSideOf(player))
                    {
                        FacesRight = false;
                    }
                    else
                    {
                        FacesRight = true;
                    }
                    // The heal starts only after the speech clip ends and the player passes the
                    // closer CRPWithMe(player, 50, 50, true) check. Until then the healer keeps
                    // turning to face the player.
                    if (_animationFinished)
                    {
                        if (CRPWithMe(player, 50, 50, true))
                        {
                            NPCState = State.Healing;
                            StateTime = 0;
                            _animationFinished = false;
                            // Paralysis and the InvincibilityTime of -500 hold for the whole
                            // Healing state and are replaced when it ends.
                            player.ActivateParalisis = true;
                            SoundAssets.SoundAssets.PlaySound("healingLong");
                            player.InvincibilityTime = -500;
                        }
                    }
                }
                else if (NPCState == State.Healing)
                {
                    // The player is held in Standing on every update of the heal. The potion
                    // effect is kept 2 units below the player's sprite with the same flip.
                    player.PlayerState = Player.PlayerStates.Standing;
                    _potionMasterHealingEffect.transform.position = new Vector3(player.Animator.transform.position.x, player.Animator.transform.position.y - 2, player.Animator.transform.position.z - 0.01f);
                    _potionMasterHealingEffect.Sprite.FlipX = player.Animator.Sprite.FlipX;
                    // Phase A ends after 2 seconds, and resetting StateTime starts phase B. Phase
                    // B ends after another 2 seconds or when effect B's clip completes, whichever
                    // comes first.
                    if (StateTime > 2 || _animationEffectFinished)
                    {
                        if (!_showEffectTwo)
                        {
                            _showEffectTwo = true;
                            StateTime = 0;
                        }
                        else
                        {
                            // The looping heal sound is stopped before the gain sound plays.
                            // _state becomes 1 so that Standing leads to Disappearing after one
                            // second.
                            SoundAssets.SoundAssets.StopSounds();
                            player.ActivateParalisis = false;
                            player.InvincibilityTime = 4;
                            player.LifeCounter.CurrentLifes = player.LifeCounter.MaxLifes;
                            SoundAssets.SoundAssets.PlaySound("gainLifePlayer");
                            NPCState = State.Standing;
                            _animationFinished = false;
                            StateTime = 0;
                            _state = 1;
                        }
                    }
                }
                else if (NPCState == State.Disappearing)
                {
                    if (_animationFinished)
                    {
                        // Hiding the root object ends the healer's visible life, and the state is
                        // left as Disappearing.
                        Animator.gameObject.SetActive(false);
                        StateTime = 0;
                    }
                }
            }
            // This NPC always returns 0 to its caller.
            return 0;
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            // Four false flags, so no collision is reported, and ApplyGravityByType does nothing.
            return new bool[4];
        }

        protected override void RenderNPCByType()
        {
            // The callback is reassigned every render, so it always targets the clip now playing.
            // Both effects are hidden and re-placed each frame and shown again only in Healing.
            Animator.AnimationCompleted = delegate { _animationFinished = true; };
            _potionMasterHealingEffect.gameObject.SetActive(false);
            _healingEffect.gameObject.SetActive(false);
            _healingEffect.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.01f);
            _healingEffect.Sprite.FlipX = Animator.Sprite.FlipX;
            switch (NPCState)
            {
                case State.Appearing:
                    Animator.Play("Appearing");
                    break;
                case State.Disappearing:
                    Animator.Play("Disappearing");
                    break;
                case State.Healing:
                    _potionMasterHealingEffect.gameObject.SetActive(true);
                    _healingEffect.gameObject.SetActive(true);
                    _potionMasterHealingEffect.Play("PM Effect");
                    // Effect B gets its own completion callback, which lets UpdateNPC end the
                    // second phase as soon as that clip finishes.
                    if (!_showEffectTwo)
                    {
                        _healingEffect.Play("Healing Effect A");
                    }
                    else
                    {
                        _healingEffect.Play("Healing Effect B");
                        _healingEffect.AnimationCompleted = delegate { _animationEffectFinished = true; };
                    }
                    Animator.Play("Healing");
                    break;
                case State.Speaking:
                    // Speaking is requested only until its clip has completed. After that no clip
                    // is requested while the healer waits for the player to come closer.
                    if (!_animationFinished)
                    {
                        Animator.Play("Speaking");
                    }
                    break;
                case State.Standing:
                    Animator.Play("Standing");
                    break;
            }
        }
    }
}
