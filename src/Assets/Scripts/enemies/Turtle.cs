/*
 * Runs an enemy that walks back and forth, can be knocked over by a PlayerDash, and can be killed
 * only while Sleeping. BeingHitProType moves it into Falling or Climbing. UpdateEnemy then carries
 * it through Falling, Sleeping, Climbing and Standing back to Walking. RenderEnemyByType plays
 * each state's clip and installs callbacks that raise _animationFinished, which UpdateEnemy
 * consumes to advance. When frozen, it stops moving and can be stood on.
 */
namespace Assets.Scripts.enemies
{
    using System.Collections.Generic;
    using static Assets.Scripts.Effects;
    using UnityEngine;

    public class Turtle : Enemy
    {
        /// <summary>
        /// Set when a PlayerDash wakes it from Sleeping. Climbing then moves it at 50 in its facing
        /// direction until the Recovering clip ends.
        /// </summary>
        private bool _forcedClimbing;
        /// <summary>
        /// Counts up until it passes 1. Walking may turn on a zero velocity only once it exceeds
        /// 0.9.
        /// </summary>
        private float _justAppeared;
        private bool _animationFinished;
        private ShadowEffect _shadowEffect;

        /// <summary>
        /// Clones the scene object named Turtle. The start point moves right by half the sprite
        /// width, and either up by half its height above POS_LOWER_WORLD + 16 or down by 2 at or
        /// below it. The hit box is 5 narrower and 3 taller than the sprite.
        /// </summary>
        public Turtle(float startX, float startY, bool facesRight, bool gravity)
        {
            var turtle = GameObject.Find("Turtle");

            Animator = turtle.GetComponent<tk2dSpriteAnimator>();

            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX += (Animator.Sprite.GetBounds().size.x / 2);
                startY += (Animator.Sprite.GetBounds().size.y / 2);
            }
            else
            {
                startX += (Animator.Sprite.GetBounds().size.x / 2);
                startY -= 2;
            }

            Animator = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);

            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");

            PositionX = startX;
            PositionY = startY;

            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y + 3;

            FacesRight = facesRight;

            _shadowEffect = new ShadowEffect(Animator, 0.01f, 6, 0.05f, true);
        }

	    protected override void HideAllElements()
	    {
	        Animator.gameObject.SetActive(false);
	    }

	    /// <summary>
	    /// Every path returns 0.
	    /// </summary>
	    public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();

            _shadowEffect.Update(deltaTime, Animator);

            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0f;
                VelocityY = 0f;
                return 0;
            }

            // An InvincibilityTime of 1.8 or less holds the turtle still and skips all state
            // logic. Nothing in this class resets that timer.
            if (InvincibilityTime > 1.8f)
            {
                Invincible = false;
            }
            else
            {
                VelocityY = 0f;
                VelocityX = 0f;
                return 0;
            }

            if (_justAppeared < 1f)
            {
                _justAppeared += deltaTime;
            }

            if (EnemyState == State.Frozen)
            {
                VelocityY = 0f;
                VelocityX = 0f;
                return 0;
            }

            if (EnemyState == State.Walking)
            {
                // VelocityX is set to ±50 on every Walking frame, so a 0 here means it was cleared
                // since, or Walking began with 0. For example, after an unforced Climbing the
                // velocity is still 0 from Sleeping, so the first Walking frame turns the turtle
                // around. The 0.9 guard prevents this right after spawning.
                if (_justAppeared > 0.9f && 
                    VelocityX == 0f)
                {
                    FacesRight = !FacesRight;
                }

                if (FacesRight)
                {
                    VelocityX = 50f;
                }
                else
                {
                    VelocityX = -50f;
                }
                
            }
            else if (EnemyState == State.Falling)
            {
                // Falling moves opposite to FacesRight; combined with the facing set on the hit,
                // the turtle slides away from the side it was hit on.
                if (FacesRight)
                {
                    VelocityX = -50f;
                }
                else
                {
                    VelocityX = 50f;
                }

                // When the Tumbling clip ends, the turtle lies down, and TimeInThisState starts
                // the sleep timer.
                if (_animationFinished)
                {
                    _animationFinished = false;
                    EnemyState = State.Sleeping;
                    TimeInThisState = 0f;
                }
            }
            else if (EnemyState == State.Sleeping)
            {
                VelocityX = 0f;
                TimeInThisState += deltaTime;
                // After more than 5 of sleeping, it recovers on its own without _forcedClimbing,
                // so it stays in place while climbing.
                if (TimeInThisState > 5f)
                {
                    EnemyState = State.Climbing;
                    StateTime = 0f;
                }
            }
            else if (EnemyState == State.Climbing)
            {
                if (_forcedClimbing)
                {
                    if (FacesRight)
                    {
                        VelocityX = 50f;
                    }
                    else
                    {
                        VelocityX = -50f;
                    }
                }

                // At the end of the Recovering clip it stands, and the forced flag is dropped.
                if (_animationFinished)
                {
                    _animationFinished = false;

                    EnemyState = State.Standing;
                    StateTime = 0f;
                    _forcedClimbing = false;
                }
            }
            else if (EnemyState == State.Standing)
            {
                // The Standing clip's completion starts the walk.
                if (_animationFinished)
                {
                    _animationFinished = false;

                    EnemyState = State.Walking;
                    StateTime = 0f;
                }
            }

            return 0;
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            ApplyGravity(deltaTime);
        }

        /// <summary>
        /// The outcome depends on shot type, state and HitPositionNow. A PlayerDash outside Falling
        /// and Sleeping knocks it over from Left or Right and is blocked otherwise, never counting
        /// as damage. While Sleeping, a Left or Right PlayerDash wakes it into a forced climb,
        /// other shots from those sides are blocked, and a hit with any other position kills it.
        /// Every other case plays the shield sound and stops the shot.
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            if (shot.ShotType == Shot.Type.PlayerDash && EnemyState != State.Falling && EnemyState != State.Sleeping)
            {
                // Left sets FacesRight false, so Falling moves at +50.
                if (shot.HitPositionNow == Shot.HitPosition.Left)
                {
                    EnemyState = State.Falling;
                    StateTime = 0f;
                    FacesRight = false;
                    shot.CollisionHappenedHere = true;
                }
                else if (shot.HitPositionNow == Shot.HitPosition.Right)
                {
                    EnemyState = State.Falling;
                    StateTime = 0f;
                    FacesRight = true;
                    shot.CollisionHappenedHere = true;
                }
                else
                {
                    SoundAssets.SoundAssets.PlaySound("shield");
                    shot.CollisionHappenedHere = true;
                }

                shot.Collided = true;
                shot.InflictedDamage = false;
            }
            else if (EnemyState == State.Sleeping)
            {
                if (shot.HitPositionNow == Shot.HitPosition.Left)
                {
                    if (shot.ShotType == Shot.Type.PlayerDash)
                    {
                        EnemyState = State.Climbing;
                        StateTime = 0f;
                        // The facing mapping here is the reverse of the knock-over: Left gives
                        // FacesRight true, so the forced climb moves at +50.
                        FacesRight = true;
                        _forcedClimbing = true;
                        shot.CollisionHappenedHere = true;
                    }
                    else
                    {
                        SoundAssets.SoundAssets.PlaySound("shield");
                        shot.InflictedDamage = false;
                        shot.CollisionHappenedHere = true;
                    }
                }
                else if (shot.HitPositionNow == Shot.HitPosition.Right)
                {
                    if (shot.ShotType == Shot.Type.PlayerDash)
                    {
                        EnemyState = State.Climbing;
                        StateTime = 0f;
                        FacesRight = false;
                        _forcedClimbing = true;
                        shot.CollisionHappenedHere = true;
                    }
                    else
                    {
                        SoundAssets.SoundAssets.PlaySound("shield");
                        shot.InflictedDamage = false;
                        shot.CollisionHappenedHere = true;
                    }
                }
                else
                {
                    Die(bossActive, true);
                    shot.InflictedDamage = true;
                    shot.CollisionHappenedHere = true;
                }

                shot.Collided = true;

            }
            else
            {
                SoundAssets.SoundAssets.PlaySound("shield");
                shot.Collided = true;
                shot.CollisionHappenedHere = true;
            }
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return Collisions.CheckCollisionWallsGeneral(deltaTime, this);
        }

        /// <summary>
        /// When the turtle is frozen, overlapping its plain rectangle calls StepOnFrozenEnemies
        /// instead of hurting the player.
        /// </summary>
        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (Dying)
            {
                return;
            }

            if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()) &&
                EnemyState != State.Frozen)
            {
                if (CharacterType != Character.Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking)
                {
                    if (EnemyState != State.BeingInvoked || CharacterType != Character.Type.Shadow)
                    {
                        player.BeingHit(1, false);
                    }
                }
            }
            else if (player.GetRect().Overlaps(GetRect()) &&
                EnemyState == State.Frozen)
            {
                StepOnFrozenEnemies(player);
            }
        }
        
        /// <summary>
        /// The Walking case installs no callback, so whichever AnimationCompleted was last assigned
        /// stays in place.
        /// </summary>
        protected override void RenderEnemyByType()
        {
            switch (EnemyState)
            {
                case State.Standing:
                    Animator.Play("Standing");
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.Walking:
                        Animator.Play("Walking");
                    break;

                case State.Frozen:
                    PlayIfLoop("Frozen");
                    break;

                // Switching to Walking and clearing BeingInvoked ends the early return in
                // UpdateEnemy.
                case State.BeingInvoked:
                    Animator.Play("Standing");
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                    break;

                // When the Dying clip completes, the state becomes Nothing and the trail is
                // hidden.
                case State.Hurting:
                        Animator.Play("Dying");
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        EnemyState = State.Nothing;
                        _shadowEffect.HideAll();
                    };
                    break;

                case State.Falling:
                    Animator.Play("Tumbling");
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.Climbing:
                    Animator.Play("Recovering");
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        _animationFinished = true;
                    };
                    break;

                // When the looping lying animation completes, it clears _animationFinished, so
                // Climbing starts without a stale flag and plays the full recovery.
                case State.Sleeping:
                    Animator.Play("Lying");
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        _animationFinished = false;
                    };
                    break;
            }
        }
    }
}
