/*
 * Drives a flying enemy that moves sideways at a fixed speed while bobbing on a sine wave, and
 * turns round after a set number of waves. UpdateEnemy sets the velocities each frame and always
 * returns 0. RenderEnemyByType maps EnemyState to a clip. The hit methods count damage in
 * HitsTaken against HitsToDie. A damaging hit resets InvincibilityTime, and UpdateEnemy holds the
 * ghost still until that value passes 1.8. The empty gravity override and the all-false collision
 * array leave the ghost unaffected by gravity and tiles.
 */
using Assets.Scripts.SoundAssets;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.enemies
{
    public class Ghost : Enemy
    {
        /// <summary>
        /// Phase of the bob, counted in wave cycles. It grows by deltaTime/3 per update, so one
        /// full up-and-down takes 3 seconds of game time.
        /// </summary>
        private float _sineTime = 0;
        private int _countSines = 0;
        private bool _animationFinished = false;

        /// <summary>
        /// Sets the sign of the bob. False starts the wave downward instead of upward, so two
        /// ghosts can move as mirror images.
        /// </summary>
        private bool _iDoSines = true;

        public Ghost(float startX, float startY, bool facesRight, bool gravity)
        {
            var template = UnityEngine.GameObject.Find("Ghost");
            Animator = template.GetComponent<tk2dSpriteAnimator>();
            Animator.Play("FlyingStraight");


            // The spawn point is offset by 20 and 10 before the clone is placed, so PositionX and
            // PositionY match the clone's transform.
            startX += 20;
            startY += 10;
            Animator = UnityEngine.Object.Instantiate(Animator,
                                                        new UnityEngine.Vector3(startX, startY, Animator.transform.position.z),
                                                        Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("FlyingStraight");
            PositionX = startX;
            PositionY = startY;
            // The collision size is the current sprite's bounds trimmed by 5 in width and 4 in
            // height, so the hit area is a little smaller than the drawing.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y - 4;
            FacesRight = facesRight;
        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
        }

        public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();

            // A dying, blocked or summoned ghost stops and skips the rest. RenderEnemyByType
            // clears BeingInvoked, which lets movement resume on a later update.
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }

            // Frozen
            ControlFrozenState(deltaTime);

            // damageDependingOnShot resets InvincibilityTime to 0. Until it passes 1.8 the ghost
            // stays invincible and halts in place. Only after that is the flag dropped.
            if (InvincibilityTime > 1.8f)
                Invincible = false;
            else
            {
                VelocityY = 0;
                VelocityX = 0;
                return 0;
            }

            if (EnemyState == State.Frozen)
            {
                VelocityY = 0;
                VelocityX = 0;
                return 0;
            }

            float mySin = 0;
            if (_iDoSines)
            {
                mySin = (float)Math.Sin((2 * Math.PI) * _sineTime);
            }
            else
            {
                mySin = -(float)Math.Sin((2 * Math.PI) * _sineTime);
            }

            // Example: at 60 updates a second each step is about 0.0056, so 15 cycles take about
            // 45 seconds before the turn below.
            _sineTime += (deltaTime / 3);
            VelocityY = 60 * mySin;
            if (FacesRight)
                VelocityX = 50;
            else
                VelocityX = -50;
            // A window is used rather than an equality test, because _sineTime moves in small
            // float steps. On the update that lands between 15.0 and 15.1 the ghost reverses and
            // the wave restarts from 0.
            if (_sineTime < 15.1f && _sineTime > 15.0f)
            {
                if (FacesRight)
                    FacesRight = false;
                else
                    FacesRight = true;

                _sineTime = 0;
            }

            if (EnemyState != State.Frozen)
                EnemyState = State.Standing;


            return 0;
        }

        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // Nothing happens when HitsToDie is 1 or less. Example with HitsToDie 5: a ghost at
            // HitsTaken 4 that is not invincible dies. An invincible ghost only absorbs the shot,
            // which is marked Collided but not CollisionHappenedHere.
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

                if (shot.Collided)
                {
                    shot.InflictedDamage = true;
                }
            }
        }

        private bool damageDependingOnShot(Shot shot, bool bossActive)
        {
            // FairyDash and IceArrow count as two hits. Example with HitsToDie 5: at HitsTaken 3
            // either shot kills, and at HitsTaken 2 it raises the count to 4. Every branch returns
            // true.
            if (shot.ShotType == Shot.Type.FairyDash ||
                (shot.ShotType == Shot.Type.IceArrow))
            {
                if (HitsTaken >= HitsToDie - 2)
                {
                    Die(bossActive, true);
                    return true;
                }
                else
                {
                    HitsTaken++;
                    HitsTaken++;
                    Invincible = true;
                    InvincibilityTime = 0;
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    return true;
                }
            }
            else
            {
                HitsTaken++;
                Invincible = true;
                InvincibilityTime = 0;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                return true;
            }
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return new bool[4];
        }

        protected override void EnemyVSPlayerByType(Player player,
                                                    List<Shot> shotList,
                                                    List<Enemy> enemyList)
        {
            if (!Dying)
            {
                // Players hits the enemy
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox())
                && EnemyState != State.Frozen)
                {
                    // An Invisible type hurts on contact only while dying or attacking, and a
                    // Shadow type does no harm while being invoked.
                    if (CharacterType != Character.Type.Invisible ||
                        EnemyState == State.Die ||
                        EnemyState == State.Attacking)
                    {
                        if (EnemyState != State.BeingInvoked ||
                            CharacterType != Character.Type.Shadow)
                        {
                            player.BeingHit(1, false);
                        }
                    }
                }

                if (player.GetRect().Overlaps(GetRect())
                && EnemyState == State.Frozen)
                {
                    StepOnFrozenEnemies(player);
                }
            }
        }

        protected override void RenderEnemyByType()
        {
            switch (EnemyState)
            {
                case State.Standing:
                {
                    // The completion callback is reassigned on every render, so the state rendered
                    // last decides what a finished clip does.
                    Animator.AnimationCompleted =
                        (x, y) =>
                        {
                            _animationFinished = true;
                        };

                    Animator.Play("FlyingStraight");
                    break;
                }
                case State.Walking:
                {
                    Animator.Play("FlyingStraight");
                    Animator.AnimationCompleted =
                        (x, y) =>
                        {
                            _animationFinished = true;
                        };
                    break;
                }
                case State.Hurting:
                {
                    // When the Dying clip completes, the state becomes Nothing, and no case here
                    // renders that state.
                    Animator.Play("Dying");
                    Animator.AnimationCompleted =
                    (x, y) =>
                    {
                        EnemyState = State.Nothing;
                    };
                    break;
                }
                case State.BeingInvoked:
                {
                    Animator.Play("FlyingStraight");
                    BeingInvoked = false;
                    Animator.AnimationCompleted =
                        (x, y) =>
                        {
                            _animationFinished = true;
                        };
                    break;
                }
                case State.Frozen:
                {
                    Animator.Play("Frozen");
                    Animator.AnimationCompleted =
                        (x, y) =>
                        {
                            _animationFinished = true;
                        };
                    break;
                }
            }
        }

        public bool IDoSines
        {
            get { return _iDoSines; }
            set { _iDoSines = value; }
        }
    }
}
