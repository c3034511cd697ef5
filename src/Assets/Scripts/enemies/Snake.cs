/*
 * Runs a ground enemy that wanders while the player is far, stops and faces the player at mid
 * range, and lunges when the player is close on both axes. UpdateEnemy sets velocities and state
 * from the horizontal distance to the player and from StateTime, and RenderEnemyByType plays the
 * matching clip. The attack clips' completion callbacks set _animationFinished, which UpdateEnemy
 * consumes to go from preparing to lunging and from lunging back to standing. It uses the shared
 * gravity step and plain wall collision.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.enemies {
    public class Snake : Enemy {
        private bool _animationFinished;

        /// <summary>
        /// Above POS_LOWER_WORLD + 16 the start point is shifted by half the sprite size; at or
        /// below it only X is shifted and Y is lowered by 5. A clone of the scene object named
        /// Snake becomes the animator, with a collision box 5 units smaller than the sprite on each
        /// axis.
        /// </summary>
        public Snake(float startX, float startY, bool facesRight, bool gravity) {
            var originalAnimator = GameObject.Find("Snake");
            Animator = originalAnimator.GetComponent<tk2dSpriteAnimator>();
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16) {
                startX += Animator.Sprite.GetBounds().size.x / 2;
                startY += Animator.Sprite.GetBounds().size.y / 2;
            } else {
                startX += Animator.Sprite.GetBounds().size.x / 2;
                startY -= 5;
            }
            Animator = UnityEngine.Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");
            PositionX = startX;
            PositionY = startY;
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y - 5;
            FacesRight = facesRight;
        }

        protected override void HideAllElements() {
            Animator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Always returns 0. The bands use horizontal distance, and the attack band also needs the
        /// player within SNAKE_ATTACK_DISTANCE_IN_Y vertically. At exactly SNAKE_ALERT_DISTANCE or
        /// SNAKE_ATTACK_DISTANCE no band matches and the state is kept that frame.
        /// </summary>
        public override int UpdateEnemy(float deltaTime, Player player) {
            MarkToBeDeleted();
            if (Dying || !CanMove || BeingInvoked) {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }

            if (!Dying) {
                // Far away and not mid-attack, it idles in a cycle: with StateTime between 2 and
                // 2.5 it picks a random direction at speed 50, and adding 0.5 pushes StateTime
                // past that window so only one pick is made. Past 5 it stops and the cycle
                // restarts.
                if (Math.Abs(player.PositionX - PositionX) > SNAKE_ALERT_DISTANCE
                    && EnemyState != State.Attacking
                    && EnemyState != State.PreparingAttack) {
                    if (StateTime >2f && StateTime < 2.5f) {
                        var direction = MyRandomMovement(2);
                        if (direction == 1) {
                            VelocityX = -50;
                        }
                        else {
                            VelocityX = 50;
                        }
                        EnemyState = State.Walking;
                        StateTime += .5f;
                        if (VelocityX > 0) {
                            FacesRight = true;
                        } else {
                            FacesRight = false;
                        }
                    }
                    else if (StateTime > 5) {
                        VelocityX = 0;
                        EnemyState = State.Standing;
                        StateTime = 0;
                    }
                } else if (Math.Abs(player.PositionX - PositionX) < SNAKE_ALERT_DISTANCE && Math.Abs(player.PositionX - PositionX) > SNAKE_ATTACK_DISTANCE) {
                    // Only Walking or Standing switch here, so an attack in progress is not
                    // interrupted by the player stepping back.
                    if (EnemyState == State.Walking || EnemyState == State.Standing) {
                        EnemyState = State.StandingDanger;
                        VelocityX = 0;
                        LookAtCharacter(player);
                    }
                } else if (Math.Abs(player.PositionX - PositionX) < SNAKE_ATTACK_DISTANCE
                    && Math.Abs(player.PositionY - PositionY) < SNAKE_ATTACK_DISTANCE_IN_Y
                    && EnemyState != State.PreparingAttack 
                    && EnemyState != State.Attacking) {
                    if (player.PositionX < PositionX) {
                        FacesRight = false;
                    } else {
                        FacesRight = true;
                    }
                    EnemyState = State.PreparingAttack;
                    StateTime = 0;
                }
                // Lunge of 150 horizontally toward the facing side and 50 vertically, negated when
                // NormalGravity is false; ApplyGravity then pulls it back.
                if (_animationFinished && EnemyState == State.PreparingAttack) {
                    _animationFinished = false;
                    EnemyState = State.Attacking;
                    SoundAssets.SoundAssets.PlaySound("snake");
                    StateTime = 0;
                    if (FacesRight) {
                        VelocityX = 150;
                    } else {
                        VelocityX = -150;
                    }
                    if (NormalGravity) {
                        VelocityY = 50;
                    } else {
                        VelocityY = -50;
                    }
                } else if (EnemyState == State.Attacking && _animationFinished) {
                    _animationFinished = false;
                    VelocityX = 0;
                    EnemyState = State.Standing;
                    StateTime = 0;
                }
            }

            return 0;
        }

        protected override void ApplyGravityByType(float deltaTime) {
            ApplyGravity(deltaTime);
        }

        /// <summary>
        /// Dies only when one hit suffices, it is not invincible and not being invoked; otherwise
        /// this method leaves the shot unmarked.
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive) {
            if (HitsToDie == 1 && !Invincible && EnemyState != State.BeingInvoked) {
                Die(bossActive, true);
                shot.Collided = true;
                shot.InflictedDamage = true;
                shot.CollisionHappenedHere = true;
            }
        }

        /// <summary>
        /// Centred on PositionX/Y and grown 2 units on each side: Width 20 gives a 24-wide box.
        /// </summary>
        public override Rect GetRect() {
            return new Rect {
                x = PositionX - Width / 2 - 2,
                y = PositionY - Height / 2 - 2,
                width = Width + 4,
                height = Height + 4
            };
        }

        protected override bool[] DetectCollisionByType(float deltaTime) {
            return Collisions.CheckCollisionWallsGeneral(deltaTime, this);
        }

        /// <summary>
        /// Same contact rules as the slime, without the frozen step-on case: one hit to the player
        /// unless frozen, Invisible types only while dying or attacking, and invoked Shadow types
        /// passed through.
        /// </summary>
        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList) {
            if (!Dying) {
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()) && EnemyState != State.Frozen) {
                    if (CharacterType != Character.Type.Invisible ||
                        EnemyState == State.Die ||
                        EnemyState == State.Attacking) {
                        if (EnemyState != State.BeingInvoked || CharacterType != Character.Type.Shadow) { // Go through
                            player.BeingHit(1, false);
                        }
                    } else {
                        // Ignore an invisible enemy
                    }
                }
            }
        }

        /// <summary>
        /// Only the two attack clips set _animationFinished; Hurting's callback sets State.Nothing.
        /// BeingInvoked is cleared as soon as it is rendered and the snake goes back to Walking.
        /// </summary>
        protected override void RenderEnemyByType() {
            switch (EnemyState) {
                case State.Walking:
                    Animator.Play("Crawling");
                    break;
                case State.Standing:
                    Animator.Play("Standing");
                    break;
                case State.StandingDanger:
                    Animator.Play("StandingDanger");
                    break;
                case State.PreparingAttack:
                    Animator.Play("AttackA");
                    Animator.AnimationCompleted = delegate { _animationFinished = true; };
                    break;
                case State.Attacking:
                    Animator.Play("AttackB");
                    Animator.AnimationCompleted = delegate { _animationFinished = true; };
                    break;
                case State.BeingInvoked:
                    Animator.Play("Crawling");
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                    break;
                case State.Hurting:
                    Animator.Play("Dying");
                    Animator.AnimationCompleted = delegate { EnemyState = State.Nothing; };
                    break;
            }
        }
    }
}
