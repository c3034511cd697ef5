/*
 * Implements a ground enemy that waits as a pair of eyes until the player is near, then appears,
 * lands and cycles through walking, attacking and standing. RenderEnemyByType plays each state's
 * clip and installs a completion callback that sets _animationFinished. UpdateEnemy consumes and
 * clears that flag, so most transitions wait for a clip to end. The attack makes UpdateEnemy
 * return 8 on one frame. Hits count toward HitsToDie, and some shot types count double. Collision
 * and hit boxes lose 20 units on the side opposite the facing.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;
using UnityEngine;

namespace Assets.Scripts.enemies
{
    public class BloodMonster : Enemy
    {
        bool _alreadyMoved;
        /// <summary>
        /// Keeps the attack to one volley per Attacking pass; it is cleared when that clip ends.
        /// </summary>
        bool _alreadyShooted;
        /// <summary>
        /// Grows by deltaTime only in StartWalking and Falling, up to just past 0.2. Until then
        /// DetectCollisionByType reports no contacts.
        /// </summary>
        private float _timeSinceAppeared;
        /// <summary>
        /// Set by the animation-completed callbacks in RenderEnemyByType and reset by UpdateEnemy
        /// when it acts on it.
        /// </summary>
        private bool _animationFinished;

        public BloodMonster(float startX, float startY, bool facesRight, bool gravity)
        {
            var template = GameObject.Find("BloodMonster");
            Animator = template.GetComponent<tk2dSpriteAnimator>();
            Animator.Play("Eyes");

            // In the upper world the start point moves 20 units on each axis. Otherwise x gets
            // half the sprite width and y drops 2.
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX += 20;
                startY += 20;
            }
            else
            {
                startX += Animator.Sprite.GetBounds().size.x / 2;
                startY -= 2;
            }


            Animator = UnityEngine.Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            Animator.gameObject.SetActive(true);

            Animator.Play("Standing2");

            PositionX = startX;
            PositionY = startY;
            // Width is trimmed by 5; height uses the full frame bounds of Standing2.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = facesRight;
            UseNotCenteredShot = false;

            // Gravity stays off until the first UpdateEnemy that gets past the early exit.
            // NormalGravity comes from the caller.
            GravityWorks = false;
            NormalGravity = gravity;
        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
        }

        public override int UpdateEnemy(float deltaTime, Player player)
        {
            // Stays 0 except on the attack frame that fires, when it becomes 8.
            int howManyClones=0;
            MarkToBeDeleted();
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }

            // Runs every frame regardless of state, before the per-frame defaults below are set.
            ControlFrozenState(deltaTime);
            //Check if should stop being invincible
            GravityWorks = true;
            // Together with the GravityWorks line above, freezing defaults to on every frame. The
            // invoked and appearing branches turn these back off.
            EnemyCanBeFrozen = true;
            if (InvincibilityTime > 1.8f)
            {
                Invincible = false;
            }

            // As eyes, the monster hangs still until the player is within 100 units horizontally
            // and 200 vertically, then starts appearing.
            if (EnemyState == State.BeingInvoked)
            {
                EnemyCanBeFrozen = false;
                GravityWorks = false;
                VelocityY = 0;
                if (Math.Abs(player.PositionX - PositionX) < 100 && Math.Abs(player.PositionY - PositionY) < 200)
                {
                    EnemyState = State.StartWalking;
                    StateTime = 0;
                }
            }
            else if (EnemyState == State.StartWalking)
            {
                EnemyCanBeFrozen = false;
                if (_timeSinceAppeared < 0.2f)
                {
                    _timeSinceAppeared += deltaTime;
                }
                if (_animationFinished)
                {
                    _animationFinished = false;
                    EnemyState = State.Falling;
                    StateTime = 0;
                }
            }
            else if (EnemyState == State.Falling)
            {
                if (_timeSinceAppeared < 0.2f)
                {
                    _timeSinceAppeared += deltaTime;
                }
                // Landing starts once VelocityY is below 10 under normal gravity, or above -10
                // when inverted.
                if (NormalGravity && VelocityY < 10)
                {
                    EnemyState = State.Landing;
                    StateTime = 0;
                }
                if (!NormalGravity && VelocityY > -10)
                {
                    EnemyState = State.Landing;
                    StateTime = 0;
                }
            }
            else if (EnemyState == State.Landing)
            {
                if (_animationFinished)
                {
                    // From the first landing on, the player hit box is offset by the sprite
                    // bounds' center.
                    UseNotCenteredShot = true;
                    _animationFinished = false;
                    // With no hole 4 pixels ahead it walks; with one, it attacks from where it
                    // stands.
                    if (!_foundAHole4PixelsAhead)
                    {
                        EnemyState = State.Walking;
                        StateTime = 0;
                        if (FacesRight)
                        {
                            // Only the sprite transform is shifted 22 units toward the facing
                            // side; PositionX stays the same.
                            Animator.transform.position = new Vector3(PositionX + 22, PositionY,Animator.transform.position.z);
                        }
                        else
                        {
                            Animator.transform.position = new Vector3(PositionX - 22, PositionY, Animator.transform.position.z);
                        }
                    }
                    else
                    {
                        EnemyState = State.Attacking;
                        StateTime = 0;
                    }
                }
            }
            else if (EnemyState == State.Attacking)
            {
                // Frame 3 of the attack fires once: UpdateEnemy returns 8 this frame, and the flag
                // blocks repeats until the clip ends.
                if (Animator.CurrentFrame == 3 && !_alreadyShooted)
                {
                    howManyClones = 8;
                    _alreadyShooted = true;
                    SoundAssets.SoundAssets.PlaySound("bloodMonsterArrow");
                }
                if (_animationFinished)
                {
                    _animationFinished = false;
                    EnemyState = State.Standing;
                    StateTime = 0;
                    _alreadyShooted = false;
                }

            }
            else if (EnemyState == State.Walking)
            {
                if (_animationFinished)
                {
                    _animationFinished = false;
                    EnemyState = State.Attacking;
                    StateTime = 0;
                    _alreadyMoved = false;
                }
            }
            else if (EnemyState == State.Standing)
            {
                // Standing holds still until its clip ends, then chooses walk or attack by the
                // same hole test as Landing.
                VelocityX = 0;
                VelocityY = 0;
                if (_animationFinished)
                {
                    _animationFinished = false;
                    if (!_foundAHole4PixelsAhead)
                    {
                        EnemyState = State.Walking;
                        StateTime = 0;
                        if (FacesRight)
                        {
                            Animator.transform.position = new Vector3(PositionX + 22, PositionY, Animator.transform.position.z);
                        }
                        else
                        {
                            Animator.transform.position = new Vector3(PositionX - 22, PositionY, Animator.transform.position.z);
                        }
                    }
                    else
                    {
                        EnemyState = State.Attacking;
                        StateTime = 0;
                    }
                }
            }
            return howManyClones;
        }

        /// <summary>
        /// Works only when HitsToDie is above 1. At HitsToDie - 1 hits a non-invincible monster
        /// dies, a vulnerable one otherwise takes damage, and an invincible one absorbs the shot
        /// without damage. During BeingInvoked, unless the kill branch applies, Collided is left as
        /// it was. For example, with HitsToDie 5, normal shots at HitsTaken 0 to 3 each add 1, and
        /// the fifth hit kills.
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            if (HitsToDie > 1)//adjust for more shots to kill
            {
                if (HitsTaken >= HitsToDie - 1 && !Invincible)//Now kill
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
                // InflictedDamage is also set when an invincible monster only absorbs the shot.
                if (shot.Collided)
                {

                    shot.InflictedDamage = true;
                }
            }
        }

        /// <summary>
        /// Always returns true. FairyDash and IceArrow count as two hits, so they kill once
        /// HitsTaken reaches HitsToDie - 2. With HitsToDie 5 they kill at HitsTaken 3, where a
        /// normal shot would only raise it to 4.
        /// </summary>
        private bool damageDependingOnShot(Shot shot, bool bossActive)
        {
            bool collided;
            if (shot.ShotType == Shot.Type.FairyDash || shot.ShotType == Shot.Type.IceArrow)
            {
                if (HitsTaken >= HitsToDie - 2)
                {
                    Die(bossActive, true);
                    collided = true;
                }
                else
                {
                    HitsTaken++;
                    HitsTaken++;
                    // Each damaging hit restarts the invincibility timer. Further shots are
                    // absorbed until UpdateEnemy sees InvincibilityTime above 1.8.
                    Invincible = true;
                    InvincibilityTime = 0;
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    collided = true;
                }
            }
            else
            {
                HitsTaken++;
                Invincible = true;
                InvincibilityTime = 0;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                collided = true;
            }
            return collided;
        }
        protected override void ApplyGravityByType(float deltaTime)
        {
            if (GravityWorks)
            {
                ApplyGravity(deltaTime);
            }
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            // ZombieCollisionDetection runs on every call, even while wall checks are skipped.
            ZombieCollisionDetection(deltaTime);
            bool[] collisions;
            if (_timeSinceAppeared < 0.2f)
            {
                // For the first 0.2 seconds after appearing, four false flags are returned instead
                // of a wall check.
                collisions = new bool[4];
            }
            else
            {
                collisions = Collisions.CheckCollisionWallsGeneral(deltaTime, this);
                // While Landing, each collision pass pushes the monster 10 units in the direction
                // of its gravity.
                if (EnemyState == State.Landing)
                {
                    if (NormalGravity)
                    {
                        PositionY -= 10;
                    }
                    else
                    {
                        PositionY += 10;
                    }
                }
            }
            return collisions;
        }

        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (!Dying)
            {
                // No damage while frozen. Invisible types only hurt in Die or Attacking, and
                // Shadow types do not hurt while being invoked.
                if ((player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox())) && EnemyState != State.Frozen && (CharacterType != Character.Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking) && !(EnemyState == State.BeingInvoked && CharacterType == Character.Type.Shadow))
                {

                    player.BeingHit(1, false);
                }

                if (player.GetRect().Overlaps(GetRect()) && EnemyState == State.Frozen)
                {
                    StepOnFrozenEnemies(player);
                }
            }
        }


        /// <summary>
        /// The box drops 20 units of width. Facing right, it is shifted 20 to the right, so either
        /// way the trimmed strip is on the back side.
        /// </summary>
        public override Rect GetRect()
        {
            var rect = new Rect
            {
                x = PositionX - Width / 2,
                y = PositionY - Height / 2,
                width = Width-20,
                height = Height
            };

            if (FacesRight)
            {
                rect.x += 20;
            }
            else
            {
                rect.x -= 0;
            }


            return rect;
        }

        /// <summary>
        /// Inset 4 units on each side and trimmed 20 on the back, like GetRect. Once
        /// UseNotCenteredShot is set, the box is centered on the position plus the sprite bounds'
        /// center instead of on the position itself.
        /// </summary>
        public override Rect GetVsPlayerHitBox()
        {
            var rect = new Rect();
            if (!UseNotCenteredShot)
            {
                rect.x = PositionX - GetActualWidth() / 2 + 4;
                rect.y = PositionY - GetActualHeight() / 2 + 4;
                rect.width = GetActualWidth() - 8-20;
                rect.height = GetActualHeight() - 8;

                if (FacesRight)
                {
                    rect.x += 20;
                }
                else
                {
                    rect.x -= 0;
                }
            }
            else
            {
                rect.x = (PositionX + Animator.Sprite.GetBounds().center.x) - GetActualWidth() / 2 + 4;
                rect.y = (PositionY + Animator.Sprite.GetBounds().center.y) - GetActualHeight() / 2 + 4;
                rect.width = GetActualWidth() - 8 - 20;
                rect.height = GetActualHeight() - 8;

                if (FacesRight)
                {
                    rect.x += 20;
                }
                else
                {
                    rect.x -= 0;
                }
            }

            return rect;
        }

        /// <summary>
        /// Callbacks are reassigned on every render, replacing the previous one, so only the
        /// current state's clip can set _animationFinished.
        /// </summary>
        protected override void RenderEnemyByType()
        {
            switch (EnemyState)
            {
                case State.Standing:
                    Animator.AnimationCompleted = delegate
                {
                    _animationFinished = true;
                };
                    Animator.Play("Standing2");
                    break;
                case State.Walking:
                    Animator.Play("Walking");
                    Animator.AnimationCompleted = delegate
               {
                   _animationFinished = true;

               };
                    break;
                case State.Attacking://Attacking
                    PlayIfLoop("Attacking");


                    Animator.AnimationCompleted = delegate
                {
                    _animationFinished = true;
                };
                    break;
                    
                case State.Hurting:
                    Animator.Play("Dying");



                    Animator.AnimationCompleted = delegate
                {

                    EnemyState = State.Nothing;
                };

                    break;
                case State.BeingInvoked:
                    Animator.Play("Eyes");
                    // The flag is cleared here, but the state stays BeingInvoked until UpdateEnemy
                    // sees the player nearby.
                    BeingInvoked = false;
                    Animator.AnimationCompleted = delegate
                {
                    _animationFinished = true;
                };
                    break;
                case State.StartWalking:
                    Animator.Play("AppearingStart");


                    Animator.AnimationCompleted = delegate
                {
                    _animationFinished = true;
                };

                    break;
                case State.Falling:
                    Animator.Play("AppearingLoop");

                    Animator.AnimationCompleted = delegate
                {
                    _animationFinished = true;
                };
                    break;
                case State.Landing:
                    Animator.Play("AppearingEnd");

                    Animator.AnimationCompleted = delegate
                {
                    _animationFinished = true;
                };
                    break;
                case State.Frozen:
                    PlayIfLoop("Frozen");

                    Animator.AnimationCompleted = delegate
                {
                    _animationFinished = true;
                };
                    break;
            }
        }

    }
}
