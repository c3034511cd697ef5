/*
 * Drives a mirror-image enemy that reads the same controller input as the player with left and
 * right swapped, always faces opposite to the player, and copies the player's current state into
 * its own each frame while a ShadowEffect trails its sprite. UpdateEnemy gathers inputs, applies
 * jump and horizontal speed, returns 10 on a fresh fire press and 0 otherwise, then chooses the
 * state from the player's. RenderEnemyByType turns that state into clips on the body animator and
 * on a hidden arms overlay. The _animationFinished flag, set by elapsed time or by clip callbacks,
 * keeps an attack from being cut short by the copied state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Assets.Scripts.Effects;
using Assets.Scripts.SoundAssets;

namespace Assets.Scripts.enemies
{
    public class MirrorPlayer : Enemy
    {
        /// <summary>
        /// Per-frame input flags; they are all cleared on every early exit so a press is not acted
        /// on once the mirror may move again.
        /// </summary>
        private bool _down, _right, _left, _attack, _jump;
        /// <summary>
        /// True when no attack animation is in progress; it starts true so the first fire press can
        /// attack.
        /// </summary>
        private bool _animationFinished = true;
        /// <summary>
        /// Latches held while fire or jump stays down, so holding a button yields one attack or
        /// jump per press.
        /// </summary>
        private bool _attackKeyPushed;
        private bool _jumpKeyPushed;
        /// <summary>
        /// Keeps the laugh to one per episode of the player being hit, dying or waking.
        /// </summary>
        private bool _alreadyLaughed;

        private tk2dSpriteAnimator _arms;
        private ShadowEffect _shadowEffect;

        public MirrorPlayer(float startX, float startY,
                                bool facesRight, bool gravity)
        {
            GameObject spriteObject = GameObject.Find("MirrorPlayer");
            Animator = spriteObject.GetComponent<tk2dSpriteAnimator>();
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16f)
            {
                // The x offset is half the sprite width minus 8, e.g. +12 for a 40-unit-wide
                // sprite; high spawns also rise by half the height, low ones drop 2.
                startX += Animator.Sprite.GetBounds().size.x / 2f - 8f;
                startY += Animator.Sprite.GetBounds().size.y / 2f;
            }
            else
            {
                startX += Animator.Sprite.GetBounds().size.x / 2f - 8f;
                startY -= 2f;
            }


            Animator = UnityEngine.Object.Instantiate(Animator,
                                        new Vector3(startX, startY, Animator.transform.position.z),
                                        Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");

            // The arms overlay is a clone of the body animator, kept hidden until the
            // AttackingWalking state shows it over the body.
            _arms = UnityEngine.Object.Instantiate(Animator,
                                                new Vector3(startX, startY, Animator.transform.position.z),
                                                Animator.transform.rotation);
            _arms.gameObject.SetActive(false);
            _arms.Play("Walking Attack Arms");

            PositionX = startX;
            PositionY = startY;
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5f;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = facesRight;
            // The trail follows the body animator and is advanced at the start of every
            // UpdateEnemy.
            _shadowEffect = new ShadowEffect(Animator, 0.01f, 6, 0.05f, true);
        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
        }

        public override void DeleteAllEffects()
        {
            if (_shadowEffect != null)
                _shadowEffect.HideAll();
        }

        public override int UpdateEnemy(float deltaTime,
                                Player player)
        {
            MarkToBeDeleted();
            // The trail is advanced before the early exit, so it keeps updating while the mirror
            // is dying, held or being summoned.
            _shadowEffect.Update(deltaTime, Animator);
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0;
                VelocityY = 0;
                _jump = false;
                _attack = false;
                _right = false;
                _left = false;
                _down = false;
                return 0;
            }
            int toInvoke = 0;
            // Invincibility from a hit (InvincibilityTime is reset to 0 in damageDependingOnShot)
            // ends once more than 1.8 s have passed.
            if (InvincibilityTime > 1.8f)
                Invincible = false;
            _down = false;
            _left = false;
            _right = false;
            // Down is set by the down button unless the Y axis is inverted while gravity is
            // inverted; with inverted gravity the up button also sets it.
            bool isInvertedYAxis = SaveLoad.savedSettings.invertYAxis == 1;
            if (Controls.IsDownPressed() && (!isInvertedYAxis || NormalGravity))
            {
                _down = true;
            }
            else if (Controls.IsUpPressed() && !NormalGravity)
            {
                _down = true;
            }

            if (Controls.IsLeftPressed())
                _left = true;
            if (Controls.IsRightPressed())
                _right = true;
            // An attack or jump registers only on the first frame its button is down; the latch
            // clears once the button is released.
            if (Controls.IsFirePressed() && !_attackKeyPushed)
            {
                _attack = true;
                _attackKeyPushed = true;
            }
            if (Controls.IsJumpPressed() && !_jumpKeyPushed)
            {
                _jump = true;
                _jumpKeyPushed = true;
            }
            if (!Controls.IsFirePressed())
                _attackKeyPushed = false;
            if (!Controls.IsJumpPressed())
                _jumpKeyPushed = false;
            if (_jump)
            {
                // A jump needs the mirror grounded and not in Die, and goes up or down with
                // gravity; the flag is consumed either way, so a press in the air is dropped
                // rather than kept.
                if (Grounded && EnemyState != State.Die)
                {
                    if (NormalGravity)
                        VelocityY = JUMP_VELOCITY;
                    else
                        VelocityY = -JUMP_VELOCITY;
                    Grounded = false;
                }
                _jump = false;
            }
            if (_attack)
            {
                // A fresh fire press returns 10 and restarts StateTime, whether or not the attack
                // state can start below.
                toInvoke = 10;
                StateTime = 0;
                _attack = false;
            }
            // Directions are mirrored: left input moves at +120 and right at -120; left wins if
            // both are held, crouching blocks both, and no input stops the mirror.
            if (_left && EnemyState != State.Crouch)
            {
                VelocityX = 120f;
                _left = false;
            }
            else if (_right && EnemyState != State.Crouch)
            {
                VelocityX = -120f;
                _right = false;
            }
            else
                VelocityX = 0;

            FacesRight = !player.FacesRight;
            // An own attack starts only after the previous attack animation has finished;
            // otherwise the state is copied from the player's, and a player attack sets Attacking
            // even mid-animation.
            if (toInvoke == 10 && _animationFinished)
            {
                EnemyState = State.Attacking;
                StateTime = 0f;
                _animationFinished = false;
            }
            else if (player.PlayerState == Player.PlayerStates.Attacking ||
                    player.PlayerState == Player.PlayerStates.AttackingUp)
            {
                EnemyState = State.Attacking;
            }
            else if (player.PlayerState == Player.PlayerStates.Walking)
            {
                EnemyState = State.Walking;
            }
            else if (player.PlayerState == Player.PlayerStates.Jumping)
            {
                // Airborne player states are copied only while the mirror itself is airborne.
                DoIfNotGrounded(State.Jumping);
            }
            else if (player.PlayerState == Player.PlayerStates.AttackingJumping ||
                    player.PlayerState == Player.PlayerStates.AttackingJumpingDown ||
                    player.PlayerState == Player.PlayerStates.AttackingJumpingUp)
            {
                EnemyState = State.JumpingAttack;
            }
            else if (player.PlayerState == Player.PlayerStates.MidAir ||
                    player.PlayerState == Player.PlayerStates.DoubleJumping)
            {
                DoIfNotGrounded(State.MidAir);
            }
            else if (player.PlayerState == Player.PlayerStates.AttackingMidAir ||
                    player.PlayerState == Player.PlayerStates.AttackingMidAirDown ||
                    player.PlayerState == Player.PlayerStates.AttackingMidAirUp)
            {
                EnemyState = State.MidAirAttack;
            }
            else if (player.PlayerState == Player.PlayerStates.Falling)
            {
                DoIfNotGrounded(State.Falling);
            }
            else if (player.PlayerState == Player.PlayerStates.AttackingFalling ||
                    player.PlayerState == Player.PlayerStates.AttackingFallingDown ||
                    player.PlayerState == Player.PlayerStates.AttackingFallingUp)
            {
                EnemyState = State.FallingAttack;
            }
            else if (player.PlayerState == Player.PlayerStates.AttackingWalking)
            {
                EnemyState = State.AttackingWalking;
            }
            else if (player.PlayerState == Player.PlayerStates.Standing ||
                player.PlayerState == Player.PlayerStates.LookingUp)
            {
                // Standing waits until the attack animation has finished and the mirror is
                // grounded, so a running attack is not cut off when the player stops.
                if (_animationFinished && Grounded)
                {
                    EnemyState = State.Standing;
                }
            }
            else if (player.PlayerState == Player.PlayerStates.Crouch ||
                    player.PlayerState == Player.PlayerStates.SlideDashing)
            {
                // A crouching or slide-dashing player makes the mirror crouch on the ground,
                // restarting StateTime each frame, or take the Jumping state in the air.
                if (Grounded)
                {
                    EnemyState = State.Crouch;
                    StateTime = 0;
                }
                else
                {
                    EnemyState = State.Jumping;
                }
            }
            else if (player.PlayerState == Player.PlayerStates.AttackingCrouching)
            {
                EnemyState = State.CrouchAttack;
                StateTime = 0;
            }
            else if (player.PlayerState == Player.PlayerStates.BeingHit ||
                player.PlayerState == Player.PlayerStates.Die ||
                player.PlayerState == Player.PlayerStates.Waking)
            {
                // While the player is hit, dying or waking, the mirror laughs once if
                // CRPWithMeHere(player, true) holds, stops moving, and enters Die (shown as the
                // Laughing clip) once grounded.
                if (CRPWithMeHere(player, true) && !_alreadyLaughed)
                {
                    SoundAssets.SoundAssets.PlaySound("laughMonk");
                    _alreadyLaughed = true;
                }
                VelocityX = 0;
                if (Grounded)
                {
                    EnemyState = State.Die;
                    StateTime = 0f;
                }
            }
            // After 0.7 s in a state the animation counts as finished even without a completion
            // callback.
            if (StateTime > 0.7f)
                _animationFinished = true;
            // Leaving those three player states rearms the laugh for the next hit.
            if (!(player.PlayerState == Player.PlayerStates.BeingHit ||
                player.PlayerState == Player.PlayerStates.Die ||
                player.PlayerState == Player.PlayerStates.Waking))
                _alreadyLaughed = false;
            return toInvoke;
        }

        /// <summary>
        /// Copies an airborne player state only while the mirror is airborne; on the ground it
        /// shows Standing when VelocityX is 0 and Walking otherwise, so a jump clip is never played
        /// while the mirror stands on the ground.
        /// </summary>
        private void DoIfNotGrounded(State doThisState)
        {
            if (!Grounded)
            {
                EnemyState = doThisState;
            }
            else
            {
                if (VelocityX == 0)
                {
                    EnemyState = State.Standing;
                }
                else
                {
                    EnemyState = State.Walking;
                }
            }
        }

        /// <summary>
        /// Unlike the cloud, the mirror uses the base class gravity.
        /// </summary>
        protected override void ApplyGravityByType(float deltaTime)
        {
            ApplyGravity(deltaTime);
        }

        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // Only enemies with more than one hit react here. With HitsToDie 5, a non-invincible
            // mirror at HitsTaken 4 dies from any shot; below that the damage depends on the shot
            // type; while invincible the shot only collides and HitsTaken is unchanged.
            if (HitsToDie > 1)
            {
                if (HitsTaken >= HitsToDie - 1 && !Invincible)
                {
                    Die(bossActive, true);
                    shot.Collided = true;
                    shot.CollisionHappenedHere = true;
                }
                else if (!Invincible && EnemyState != State.BeingInvoked)
                {
                    shot.Collided = damageDependingOnShot(shot, bossActive);
                    shot.CollisionHappenedHere = true;
                }
                else if (EnemyState != State.BeingInvoked)
                {
                    shot.Collided = true;
                }
                // Every shot that collided, including one stopped by invincibility, is marked as
                // having inflicted damage.
                if (shot.Collided)
                    shot.InflictedDamage = true;
            }
        }

        /// <summary>
        /// FairyDash and IceArrow count as two hits, other shots as one. With HitsToDie 6, a
        /// FairyDash at HitsTaken 3 raises it to 5, so the next hit of any kind kills through the
        /// check in BeingHitProType; a FairyDash at HitsTaken 4 kills at once. Each non-lethal hit
        /// starts invincibility and plays the hurt sound, and the result is always true.
        /// </summary>
        private bool damageDependingOnShot(Shot shot, bool bossActive)
        {
            bool retVal;
            if (shot.ShotType == Shot.Type.FairyDash || shot.ShotType == Shot.Type.IceArrow)
            {
                if (HitsTaken >= HitsToDie - 2)
                {
                    Die(bossActive, true);
                    retVal = true;
                }
                else
                {
                    HitsTaken++;
                    HitsTaken++;
                    Invincible = true;
                    InvincibilityTime = 0f;
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    retVal = true;
                }
            }
            else
            {
                HitsTaken++;
                Invincible = true;
                InvincibilityTime = 0f;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                retVal = true;
            }
            return retVal;
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return Collisions.CheckCollisionWallsGeneral(deltaTime, this);
        }

        protected override void EnemyVSPlayerByType(Player player,
                                            List<Shot> shotList,
                                            List<Enemy> enemyList)
        {
            if (!Dying)
            {
                // Contact deals 1 damage unless the mirror is frozen; an invisible character hurts
                // only in Die or Attacking, and a shadow being summoned never hurts.
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox())
                        && EnemyState != State.Frozen)
                {
                    if (CharacterType != Character.Type.Invisible || EnemyState == State.Die ||
                            EnemyState == State.Attacking)
                        if (!(EnemyState == State.BeingInvoked &&
                                CharacterType == Character.Type.Shadow))
                            player.BeingHit(1, false);
                }
            }
        }

        protected override void RenderEnemyByType()
        {
            // The arms overlay is visible only in AttackingWalking.
            if (EnemyState != State.AttackingWalking)
                _arms.gameObject.SetActive(false);
            switch (EnemyState)
            {
                case State.Standing:
                    Animator.Play("Standing");
                    break;
                case State.Hurting:
                    Animator.Play("Dying");
                    // After the dying clip ends, the state becomes Nothing and the shadow trail is
                    // hidden too.
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip animationClip)
                    {
                        EnemyState = State.Nothing;
                        _shadowEffect.HideAll();
                    };
                    break;
                case State.Walking:
                    Animator.Play("Walking");
                    break;
                case State.BeingInvoked:
                    // There is no spawn animation: the mirror goes straight to Walking and clears
                    // BeingInvoked so UpdateEnemy stops returning early.
                    Animator.Play("Standing");
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                    break;
                case State.Attacking:
                    // The attack clip starts StateTime seconds in, so its frame follows the time
                    // already spent in the state; completion marks the attack finished for
                    // UpdateEnemy.
                    tk2dSpriteAnimationClip toPlayAC = Animator.GetClipByName("Attack");
                    Animator.Play(toPlayAC, StateTime, tk2dSpriteAnimator.DefaultFps);
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip animationClip)
                    {
                        _animationFinished = true;
                    };
                    break;
                case State.AttackingWalking:
                    // The overlay plays the arms clip at StateTime and copies the body's position
                    // and flips so the two sprites line up.
                    _arms.gameObject.SetActive(true);
                    toPlayAC = Animator.GetClipByName("Walking Attack Arms");
                    _arms.Play(toPlayAC, StateTime, tk2dSpriteAnimator.DefaultFps);
                    _arms.AnimationCompleted = delegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip animationClip)
                    {
                        _animationFinished = true;
                    };
                    _arms.transform.position = Animator.transform.position;
                    _arms.Sprite.FlipX = Animator.Sprite.FlipX;
                    _arms.Sprite.FlipY = Animator.Sprite.FlipY;
                    // The body switches to the legs clip only once; its clip time is read before
                    // Play resets it and restored with PlayFrom, so the walking cycle continues
                    // from the same point.
                    if (!Animator.IsPlaying("Walking Attack Legs"))
                    {
                        float timeInSeconds = Animator.ClipTimeSeconds;
                        Animator.Play("Walking Attack Legs");
                        Animator.PlayFrom(timeInSeconds);
                    }
                    break;
                case State.Jumping:
                    Animator.Play("Jumping");
                    break;
                case State.JumpingAttack:
                    Animator.Play("Jumping Attack");
                    break;
                case State.MidAir:
                    PlayIfLoop("Midjump");
                    break;
                case State.MidAirAttack:
                    Animator.Play("MidJump Attack");
                    break;
                case State.Falling:
                    Animator.Play("Falling");
                    break;
                case State.FallingAttack:
                    Animator.Play("Falling Attack");
                    break;
                case State.Crouch:
                    Animator.Play("Crouching");
                    break;
                case State.CrouchAttack:
                    Animator.Play("Crouching Attack");
                    break;
                case State.Die:
                    // Die is the state set while the player is hurt, shown with the Laughing clip.
                    Animator.Play("Laughing");
                    break;
                default:
                    break;
            }
        }
    }
}
