/*
 * Implements a flying enemy that tracks the player at a set hover height, swoops along a
 * half-period arc, flies off and returns. UpdateEnemy runs three states: Walking, Attacking and
 * WalkingAway. In Walking and WalkingAway it adds a sine bob to VelocityY, and
 * DetectCollisionByType scales that bob tenfold on frames with a wall contact. The private fields
 * carry these values between frames. The crow's height against POS_LOWER_WORLD + 16 decides
 * NormalGravity, which flips the hover and swoop directions.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;
using UnityEngine;

namespace Assets.Scripts.enemies
{
    public class Crow : Enemy
    {
        /// <summary>
        /// Horizontal distance to the player when the swoop begins; it scales the swoop's
        /// horizontal speed.
        /// </summary>
        private float _xModificator;
        /// <summary>
        /// Bob amplitude factor: 10 on frames with a wall contact, 1 otherwise.
        /// </summary>
        private float _sinModificator;
        private float _velocityYAdditional;
        /// <summary>
        /// Drift toward hover height, changed by 0.01 per frame in Walking and added to the bob's
        /// sine. It is reset to 0 inside the hover band, on attack and on wall contact.
        /// </summary>
        private float _sinYmodificator;
        public Crow(float startX, float startY, bool facesRight, bool gravity)
        {
            var template = GameObject.Find("Crow");
            Animator = template.GetComponent<tk2dSpriteAnimator>();

            // Same start-point offsets as the bat, without the new game plus raise.
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX += Animator.Sprite.GetBounds().size.x / 2;
                startY += Animator.Sprite.GetBounds().size.y / 2;
            }
            else
            {
                startX += Animator.Sprite.GetBounds().size.x / 2;
                startY -= 2;
            }


            Animator = UnityEngine.Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            Animator.gameObject.SetActive(true);

            Animator.Play("Flying");

            PositionX = startX;
            PositionY = startY;
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y - 5;
            FacesRight = facesRight;
        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
        }

        public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }
            //Check if should stop being invincible
            if (InvincibilityTime > 1.8f)
            {
                Invincible = false;
            }
            else
            {
                VelocityY = 0;
                VelocityX = 0;
                return 0;
            }

            // A frozen crow just stops; it does not call ControlFrozenState here.
            if (EnemyState == State.Frozen)
            {
                VelocityY = 0;
                VelocityX = 0;
                return 0;
            }

            if (EnemyState == State.Walking)
            {
                // Chases horizontally at 50 units, with a dead zone of 2 units either side of the
                // player's x.
                if (PositionX < player.PositionX - 2)
                {
                    VelocityX = 50;
                    FacesRight = true;

                }
                else if (PositionX > player.PositionX + 2)
                {
                    VelocityX = -50;
                    FacesRight = false;
                }
                else
                {
                    VelocityX = 0;
                }

                float hoverY;
                // Hover target is 100 above the player under normal gravity. When inverted, it is
                // 110 below player.PositionY + player.Height / 2.
                if (NormalGravity)
                {
                    hoverY = player.PositionY + 100;
                }
                else
                {
                    hoverY = player.PositionY + player.Height / 2 - 110;
                }

                // Vertical speed is not set directly. Outside a 2-unit band the drift changes by
                // 0.01 per frame, so the correction builds up gradually through the bob below.
                if (PositionY < hoverY - 2)
                {
                    _sinYmodificator += 0.01f;

                }
                else if (PositionY > hoverY + 2)
                {
                    _sinYmodificator += -0.01f;
                }
                else
                {
                    _sinYmodificator = 0;
                }
                VelocityY = 0;

                // Within 100 units horizontally the swoop starts, facing the player and storing
                // the distance. Because the next block is a plain if, Attacking already runs this
                // frame with StateTime 0.
                if (Math.Abs(PositionX - player.PositionX) < 100)
                {
                    _sinYmodificator = 0;
                    EnemyState = State.Attacking;
                    StateTime = 0;
                    if (player.PositionX < PositionX)
                    {
                        FacesRight = false;
                    }
                    else
                    {
                        FacesRight = true;
                    }
                    _xModificator = Math.Abs(PositionX - player.PositionX);
                }

            }
            // The swoop uses half of a 2.5-second sine period. With normal gravity and a distance
            // of 80: at StateTime 0, VelocityX is 0 and VelocityY is -210. At 0.625, VelocityX is
            // 160 and VelocityY is 0. Near 1.25, VelocityX falls back to 0 while VelocityY reaches
            // +210, so the crow dives, sweeps forward and climbs. Inverted gravity mirrors
            // VelocityY.
            if (EnemyState == State.Attacking)
            {
                if (FacesRight)
                {
                    var time = StateTime / 2.5f;
                    var sin = (float)Math.Sin(2 * Math.PI * time);
                    var cos = (float)Math.Cos(2 * Math.PI * time);
                    VelocityX = sin * _xModificator * 2;
                    if (NormalGravity)
                    {
                        VelocityY = -cos * 210;
                    }
                    else
                    {
                        VelocityY = cos * 210;
                    }
                }
                else
                {
                    var time = StateTime / 2.5f;
                    var sin = (float)Math.Sin(2 * Math.PI * time);
                    var cos = (float)Math.Cos(2 * Math.PI * time);
                    VelocityX = -sin * _xModificator * 2;
                    if (NormalGravity)
                    {
                        VelocityY = -cos * 210;
                    }
                    else
                    {
                        VelocityY = cos * 210;
                    }
                    
                }
                // After half a period, 1.25 seconds, it stops and flies away.
                if (StateTime > 2.5f / 2f)
                {
                    VelocityX = 0;
                    VelocityY = 0;
                    EnemyState = State.WalkingAway;
                    StateTime = 0;
                }
            }
            else if (EnemyState == State.WalkingAway)
            {
                // Flies straight ahead at 50 for 5 seconds, then resumes tracking.
                if (FacesRight)
                {
                    VelocityX = 50;
                }
                else
                {
                    VelocityX = -50;
                }
                VelocityY = 0;
                if (StateTime > 5)
                {
                    VelocityX = 0;
                    VelocityY = 0;
                    EnemyState = State.Walking;
                    StateTime = 0;
                }
            }

            // Bob is (sin(2π·StateTime/2.5) + drift) × 15 × _sinModificator, added to VelocityY.
            // At a sine peak of 1 with drift 0.2, that is 18 in open air and 180 on a frame with a
            // wall contact.
            if (EnemyState == State.Walking || EnemyState == State.WalkingAway)
            {
                var time = StateTime / 2.5f;
                var sin = (float)Math.Sin(2 * Math.PI * time);

                sin = (sin + _sinYmodificator) * 15 * _sinModificator;
                _velocityYAdditional = sin;
                VelocityY += _velocityYAdditional;
            }

            // Same lower-world gravity rule as the bat.
            if (PositionY < MainGameScript2.POS_LOWER_WORLD + 16)
            {

                NormalGravity = false;
            }
            else
            {

                NormalGravity = true;
            }

            return 0;
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            //Not affected by gravity
        }

        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // Only one-hit crows react; otherwise the shot is left untouched.
            if (HitsToDie == 1 && !Invincible && EnemyState != State.BeingInvoked)
            {
                Die(bossActive, true);
                shot.Collided = true;
                shot.InflictedDamage = true;
                shot.CollisionHappenedHere = true;
            }
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            bool[] collisions;
            collisions = Collisions.CheckCollisionWallsGeneral(deltaTime, this);
            // Any of the four contact flags sets the bob factor to 10 and clears the drift. A pass
            // with no contact sets the factor back to 1.
            if (collisions[0] || collisions[1]|| collisions[2]|| collisions[3])
            {
                _sinModificator = 10;
                _sinYmodificator = 0;
            }
            else
            {
                _sinModificator = 1;
            }
            return collisions;
        }

        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            // There is no frozen branch here: a frozen crow neither hurts the player nor triggers
            // StepOnFrozenEnemies.
            if (!Dying)
            {
                if ((player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox())) && EnemyState != State.Frozen && (CharacterType != Character.Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking) && !(EnemyState == State.BeingInvoked && CharacterType == Character.Type.Shadow))
                {

                    player.BeingHit(1, false);
                }
            }

        }

        protected override void RenderEnemyByType()
        {
            switch (EnemyState)
            {
                case State.Walking:
                    Animator.Play("Flying");
                    break;
                case State.Attacking://Attacking
                    Animator.Play("Flying");
                   
                    break;
                case State.WalkingAway:
                    Animator.Play("Flying");
                    break;
                case State.BeingInvoked:
                    Animator.Play("Flying");
                    // As with the bat, invocation ends on the first render.
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                    break;
                case State.Hurting:
                    Animator.Play("Dying");
                   

                  
                        Animator.AnimationCompleted = delegate
                {

                    EnemyState = State.Nothing;
                };
                  

                    break;

            }
        }

    }
}
