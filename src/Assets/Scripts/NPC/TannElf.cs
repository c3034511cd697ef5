/*
 * Runs a healer character met once. When the player comes near, it speaks, heals the player once
 * the player steps to its left, and then disappears. UpdateNPC moves through Standing, Speaking,
 * Healing, Standing again and Disappearing using StateTime and the _animationFinished flag, with
 * _state recording whether the heal has happened. During the heal it holds the player paralysed
 * and standing, and RenderNPCByType shows two effect clones, one on the elf and one following the
 * player. It always returns 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class TannElf : NPC
    {
        private bool _animationFinished;
        /// <summary>
        /// 0 before the heal and 1 after it; decides what Standing leads to.
        /// </summary>
        private int _state;
        private bool _activate;
        /// <summary>
        /// Clones of the elf animator used as effect sprites, both starting hidden and offset by
        /// -0.01 in z. The first stays on the elf and the second is moved onto the player during
        /// Healing.
        /// </summary>
        private tk2dSpriteAnimator _healingEffect;
        private tk2dSpriteAnimator _potionMasterHealingEffect;
        /// <summary>
        /// Splits Healing into a launching phase and a stopping phase.
        /// </summary>
        private bool _showEffectTwo = false;

        public TannElf()
        {
            var tanElf = GameObject.Find("TannElf");
            Animator = tanElf.GetComponent<tk2dSpriteAnimator>();
            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");

            NPCState = State.Standing;

            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;

            _healingEffect =
                UnityEngine.Object.Instantiate(
                    Animator,
                    new Vector3(
                        Animator.transform.position.x - 0,
                        Animator.transform.position.y,
                        Animator.transform.position.z - 0.01f),
                    Animator.transform.rotation);
            _healingEffect.Play("Magic Launching Effect");
            _healingEffect.gameObject.SetActive(false);

            _potionMasterHealingEffect = UnityEngine.Object.Instantiate(
                Animator,
                new Vector3(
                    Animator.transform.position.x - 0,
                    Animator.transform.position.y,
                    Animator.transform.position.z - 0.01f),
                Animator.transform.rotation);
            _potionMasterHealingEffect.Play("PM Magic Effect");
            _potionMasterHealingEffect.gameObject.SetActive(false);
        }

        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            if (!_activate)
            {
                // One-time activation inside a 150 by 100 check. Slot 9 of NPCObtained is marked
                // only when the player's NormalGravity is false at that moment.
                if (CRPWithMe(player, 150, 100, true))
                {
                    _activate = true;
                    NPCState = State.Standing;
                    StateTime = 0;
                    _animationFinished = false;
                    if (!player.NormalGravity)
                    {
                        MainGameScript2.NPCObtained[9] = true;
                    }
                   
                }
            }
            else if (NPCState == State.Standing)
            {
                // Standing lasts just over a second. It then leads to Speaking before the heal and
                // to Disappearing after it.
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
                // The heal needs more than 2 seconds of speaking, with the player within 50 by 50
                // and more than 20 units left of the elf. For example, with the elf at x=500,
                // player.PositionX must be below 480.
                if (StateTime > 2 && CRPWithMe(player, 50, 50, true) && player.PositionX < PositionX - 20)
                {
                    NPCState = State.Healing;
                    StateTime = 0;
                    _animationFinished = false;
                    // Paralysis, together with the forced Standing state below, keeps the player
                    // still for the whole heal.
                    player.ActivateParalisis = true;
                    SoundAssets.SoundAssets.PlaySound("healingLong");
                }
            }
            else if (NPCState == State.Healing)
            {
                player.PlayerState = Player.PlayerStates.Standing;
                // Each frame, re-anchors the player effect 2 units above the player and mirrors it
                // with the player.
                _potionMasterHealingEffect.transform.position = new Vector3(player.Animator.transform.position.x, player.Animator.transform.position.y + 2, player.Animator.transform.position.z - 0.01f);
                _potionMasterHealingEffect.Sprite.FlipX = player.Animator.Sprite.FlipX;
                // The first time 2 seconds pass or a clip completes, the heal switches to its
                // stopping phase with a fresh timer. The next time, it ends by releasing the
                // player and calling DoPlayerInvincible(true, 23).
                if (StateTime > 2 || _animationFinished)
                {
                    if (!_showEffectTwo)
                    {
                        _showEffectTwo = true;
                        StateTime = 0;
                    }
                    else
                    {
                        SoundAssets.SoundAssets.StopSounds();
                        player.ActivateParalisis = false;
                        player.DoPlayerInvincible(true, 23);
                        NPCState = State.Standing;
                        _animationFinished = false;
                        StateTime = 0;
                        // Makes the following Standing state lead to Disappearing.
                        _state = 1;
                    }
                }
            }
            else if (NPCState == State.Disappearing)
            {
                if (_animationFinished)
                {
                    // Hides the elf's object once the Disappearing clip completes; the state
                    // itself stays Disappearing.
                    Animator.gameObject.SetActive(false);
                    StateTime = 0;
                }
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

        /// <summary>
        /// Each frame, reattaches the completion handler and hides both effects, so only the
        /// Healing case below makes them visible. The elf's effect is kept on the elf and mirrored
        /// with it.
        /// </summary>
        protected override void RenderNPCByType()
        {
            Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
            _potionMasterHealingEffect.gameObject.SetActive(false);
            _healingEffect.gameObject.SetActive(false);
            _healingEffect.transform.position = new Vector3(
                Animator.transform.position.x -
                0,
                Animator.transform.position.y,
                Animator.transform.position.z - 0.01f);
            _healingEffect.Sprite.FlipX = Animator.Sprite.FlipX;
            switch (NPCState)
            {
                case State.Disappearing:
                    Animator.Play("Disappearing");
                    break;
                case State.Healing:
                    _potionMasterHealingEffect.gameObject.SetActive(true);
                    _potionMasterHealingEffect.Play("PM Magic Effect");

                    // The launching phase shows the elf's effect as well; the stopping phase shows
                    // only the player's effect.
                    if (!_showEffectTwo)
                    {
                        _healingEffect.gameObject.SetActive(true);
                        _healingEffect.Play("Magic Launching Effect");
                        Animator.Play("Magic Launching");
                    }
                    else
                    {
                        Animator.Play("Magic Stopping");
                    }
                    break;
                case State.Speaking:
                    Animator.Play("Magic Charging");
                    break;
                case State.Standing:
                    Animator.Play("Standing");
                    break;
                default:
                    break;
            }
        }
    }
}
