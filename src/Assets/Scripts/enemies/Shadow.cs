/*
 * Shadow is a ground enemy that paces left and right. _diffInitialPos counts update calls, not
 * distance, and the enemy turns when the count reaches ±100. When the player is just ahead and
 * close vertically, it plays a sound and runs at double speed to a point 30 past the player, then
 * walks again. One hit kills it when HitsToDie is 1. StupidShadow freezes it and removes its
 * contact damage. RenderEnemyByType maps states to clips and also moves BeingInvoked and Climbing
 * into Walking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.enemies
{
    /// <summary>
    /// Shadow class
    /// </summary>
    public class Shadow : Enemy
    {
        /// <summary>
        /// Distance to attack
        /// </summary>
        private const float ATTACK_DISTANCE_SHADOW = 60;

        /// <summary>
        /// Distance to attack initialization
        /// </summary>
        private const float ATTACK_SHADOW = 100;

        /// <summary>
        /// The different in position
        /// </summary>
        private float _diffInitialPos;

        /// <summary>
        /// Attack here X axis
        /// </summary>
        private float _attackHereX;

        /// <summary>
        /// For ice purpose only
        /// </summary>
        public bool StupidShadow { get; set; }

        /// <summary>
        /// The shadow effect
        /// </summary>
        private readonly Effects.ShadowEffect _shadowEffect;

        /// <summary>
        /// Initializes a new instance of the <see cref="Shadow"/> class
        /// </summary>
        public Shadow(float startX, float startY, bool facesRight, bool gravity)
        {
            // The scene object named "Shadow" is a template whose animator is cloned below.
            var template = GameObject.Find("Shadow");
            Animator = template.GetComponent<tk2dSpriteAnimator>();
            // Spawns above POS_LOWER_WORLD + 16 are raised by half the sprite height; lower ones
            // drop by 2. Both shift X by half the sprite width.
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
            Animator.Play("Walking");
            PositionX = startX;
            PositionY = startY;
            // The hitbox is the current frame's bounds, 5 narrower, at full height.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = facesRight;
            _shadowEffect = new Effects.ShadowEffect(Animator, 0.01f, 3, 0.1f, true);
        }

        /// <summary>
        /// Hides the enemies
        /// </summary>
        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Updates the object
        /// </summary>
        public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();
            // StupidShadow stops all movement, like dying or being invoked, while the trail keeps
            // updating.
            if (Dying || !CanMove || BeingInvoked || StupidShadow)
            {
                _shadowEffect.Update(deltaTime, Animator);
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }
            _shadowEffect.Update(deltaTime, Animator);
            // Until InvincibilityTime passes 1.8 the enemy stands still and skips its state logic;
            // once past, invincibility is cleared and pacing resumes.
            if (InvincibilityTime > 1.8)
            {
                Invincible = false;
            }
            else
            {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }
            if (EnemyState == State.Frozen)
            {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }
            if (EnemyState == State.Walking)
            {
                if (!FacesRight)
                {
                    // Walking left lowers the counter by 1 per call and turns right at -100;
                    // walking right mirrors this.
                    _diffInitialPos--;
                    VelocityX = -50;
                    if (-ATTACK_SHADOW >= _diffInitialPos)
                    {
                        FacesRight = true;
                    }
                    // This fires only when the player is ahead within 60 horizontally and 50
                    // vertically, and more than 0.2 seconds after Walking began. The target lies
                    // 30 past the player, e.g. player X 200 gives 170.
                    if (PositionX - player.PositionX < ATTACK_DISTANCE_SHADOW && PositionX - player.PositionX > 0 && Math.Abs(PositionY - player.PositionY) < 50 && StateTime > 0.2)
                    {
                        SoundAssets.SoundAssets.PlaySound("enemyAttack");
                        EnemyState = State.Running;
                        _attackHereX = player.PositionX - 30;
                        StateTime = 0;
                    }
                }
                else if (FacesRight)
                {
                    _diffInitialPos++;
                    VelocityX = 50;
                    if (_diffInitialPos >= ATTACK_SHADOW)
                    {
                        FacesRight = false;
                    }
                    if (player.PositionX - PositionX < ATTACK_DISTANCE_SHADOW && player.PositionX - PositionX > 0 && Math.Abs(PositionY - player.PositionY) < 50 && StateTime > 0.2)
                    {
                        SoundAssets.SoundAssets.PlaySound("enemyAttack");
                        EnemyState = State.Running;
                        StateTime = 0;
                        _attackHereX = player.PositionX + 30;
                    }
                }
            }
            else if (EnemyState == State.Running)
            {
                if (!FacesRight)
                {
                    // Running moves at 100 and changes the counter by 2 per call, so a run brings
                    // the turn-around point closer.
                    _diffInitialPos -= 2;
                    VelocityX = -100;
                    if (PositionX <= _attackHereX)
                    {
                        EnemyState = State.Walking;
                        StateTime = 0;
                    }
                }
                else
                {
                    _diffInitialPos += 2;
                    VelocityX = 100;
                    if (PositionX >= _attackHereX)
                    {
                        EnemyState = State.Walking;
                        StateTime = 0;
                    }
                }
                // Running also ends when any clip completes. StateTime resets every frame here, so
                // the 0.2 second delay before the next attack counts from the return to Walking.
                Animator.AnimationCompleted = (x, y) =>
                {
                    EnemyState = State.Walking;
                };
                StateTime = 0;
            }
            return 0;
        }

        /// <summary>
        /// Being pro-type of hit object
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // Death needs HitsToDie of exactly 1, no invincibility and no invocation; in any other
            // case the shot is left untouched. The enemy first turns toward the side the shot came
            // from.
            if (HitsToDie == 1 && !Invincible && EnemyState != State.BeingInvoked)
            {
                if (IsLeftPart(shot))
                {
                    FacesRight = false;
                }
                else
                {
                    FacesRight = true;
                }
                Die(bossActive, true);
                shot.Collided = true;
                shot.InflictedDamage = true;
                shot.CollisionHappenedHere = true;
            }
        }

        /// <summary>
        /// Applies gravity to the objects by type
        /// </summary>
        protected override void ApplyGravityByType(float deltaTime)
        {
        }

        /// <summary>
        /// Detect collision by type 
        /// </summary>
        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            // Wall collisions are delegated to Collisions.CheckCollisionWallsGeneral.
            return Collisions.CheckCollisionWallsGeneral(deltaTime, this);
        }

        /// <summary>
        /// Delete all the effects
        /// </summary>
        public override void DeleteAllEffects()
        {
            if (_shadowEffect != null)
            {
                _shadowEffect.HideAll();
            }
        }

        /// <summary>
        /// Is left part
        /// </summary>
        private bool IsLeftPart(Character character)
        {
            // The comparison is strict, so a character at the same X counts as the right part.
            return character.PositionX < PositionX;
        }

        /// <summary>
        /// Objects by type
        /// </summary>
        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (!Dying)
            {
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()) && EnemyState != State.Frozen)
                {
                    if (CharacterType != Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking)
                    {
                        if (EnemyState != State.BeingInvoked || CharacterType != Type.Shadow)
                        {
                            // A StupidShadow never damages the player on contact.
                            if (!StupidShadow)
                            {
                                player.BeingHit(1, false);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Renders the enemy by typoe
        /// </summary>
        protected override void RenderEnemyByType()
        {
            switch (EnemyState)
            {
                case State.Walking:
                    Animator.Play("Walking");
                    break;
                case State.Running:
                    Animator.Play("Attacking");
                    break;
                // An invocation ends at once by switching to Walking. Climbing plays "Appearing"
                // and switches to Walking only when that clip completes.
                case State.BeingInvoked:
                    Animator.Play("Walking");
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                    break;
                case State.Climbing:
                    Animator.Play("Appearing");
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        EnemyState = State.Walking;
                    };
                    BeingInvoked = false;
                    break;
                case State.Hurting:
                    // When "Dying" completes, the state becomes Nothing and the trail is hidden.
                    Animator.Play("Dying");
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        EnemyState = State.Nothing;
                        _shadowEffect.HideAll();
                    };
                    break;
            }
        }
    }
}
