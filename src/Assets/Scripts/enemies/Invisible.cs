/*
 * Drives a floating enemy that drifts in a four-second back-and-forth bob, then winds up and
 * dashes at the spot where the player stood when the wind-up ended. UpdateEnemy is a per-frame
 * state machine over the shared EnemyState and StateTime. Standing or Nothing drift through
 * MoveNormal, the two preparing states wait for the player, and Attacking dashes. Die is a dazzled
 * state, entered while _lightNear is set and left once the enemy is far enough from the stored
 * light position. That same flag decides whether a shot can kill it, and RenderEnemyByType maps
 * the state chosen this frame to an animation clip.
 */
using System.Collections.Generic;
using System;

using Assets.Scripts.SoundAssets;
using Rewired;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Assets.Scripts.enemies
{
    public class Invisible : Enemy
    {
        /// <summary>
        /// Set while a light is close. It pushes the enemy into the Die state and is the only
        /// condition under which a shot kills it. It is cleared here only when the enemy drifts out
        /// of range of _lightX/_lightY.
        /// </summary>
        private bool _lightNear;
        private float _storeX;
        private float _storeY;

        /// <summary>
        /// Reference point for leaving the dazzled state: the enemy returns to Standing once it is
        /// more than 288 units away horizontally or 192 units away vertically from this point.
        /// </summary>
        public float _lightX;
        public float _lightY;

        /// <summary>
        /// Phase accumulator for the vertical bob in MoveNormal. It is never reset, so the bob
        /// continues smoothly across state changes.
        /// </summary>
        private float _sineTime;
        private bool _animationFinished = true;
        private Effects.ShadowEffect _shadowEffect;

        public Invisible(float startX, float startY, bool facesRight, bool gravity)
        {
            var template = GameObject.Find("Invisible");
            Animator = template.GetComponent<tk2dSpriteAnimator>();

            //Adapting where it's placed
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16f)
            {
                // Above POS_LOWER_WORLD + 16 the spawn point is raised by half the sprite height;
                // otherwise it is lowered by 2. In both cases X moves right by half the sprite
                // width minus 8, so a 32-wide sprite spawns 8 units to the right.
                startX += Animator.Sprite.GetBounds().size.x / 2 - 8f;
                startY += Animator.Sprite.GetBounds().size.y / 2;
            }
            else
            {
                startX += Animator.Sprite.GetBounds().size.x / 2 - 8f;
                startY -= 2f;
            }

            //Instantiating the prefab of the enemy
            Animator = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("Dazzled");

            PositionX = startX;
            PositionY = startY;

            // The hitbox is 8 units narrower than the current sprite frame and exactly as tall.
            this.Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 8f;
            this.Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            this.FacesRight = facesRight;

            _shadowEffect = new Effects.ShadowEffect(Animator, 0.1f, 6, 0.5f, true);
        }

        protected override void HideAllElements()
        {
            this.Animator.gameObject.SetActive(false);

        }

        /// <summary>
        /// The basic update for the enemy. Everything the boss has and the enemy shouldn't inherit goes here.
        /// </summary>
        public override int UpdateEnemy(float deltaTime, Player player)
        {
            // Runs before any early return, so deletion marking and the shadow trail update happen
            // every frame, even while dying, frozen or being invoked.
            MarkToBeDeleted();
            //WHEN BEING INVOKED, THE STUFF BELOW DOESN'T GET CALLED
            _shadowEffect.Update(deltaTime, Animator);

            ///The player shouldn't be able to interact with the boss in any way while transitioning between scenes
            if (Dying || !CanMove || this.BeingInvoked)
            {
                VelocityX = 0.0f;
                VelocityY = 0.0f;

                return 0;
            }

            // Called before the Frozen check, so a freeze that ends this frame lets the enemy act
            // immediately.
            ControlFrozenState(deltaTime);

            ///The player shouldn't be able to attack the boss while dying - And while he's frozen, he doesn't move at all
            if (EnemyState == State.Frozen)
            {
                VelocityY = 0.0f;
                VelocityX = 0.0f;
                return 0;
            }

            // The light fields are read right after this call with this enemy. The public
            // LightNear, LightX and LightY setters are how outside code changes them.
            MainGameScript2.CheckLights(this);
            // The attack states are excluded so a light cannot interrupt a wind-up or dash. Die is
            // excluded so StateTime is not reset on every frame spent near the light.
            if (_lightNear && EnemyState != State.Die && EnemyState != State.Attacking
                && EnemyState != State.PreparingAttack && EnemyState != State.PrepareAttackIce)
            {
                EnemyState = State.Die;
                StateTime = 0f;
            }

            if (EnemyState == State.Standing || EnemyState == State.Nothing)
            {
                MoveNormal(deltaTime, player);
            }
            else if (EnemyState == State.PreparingAttack || EnemyState == State.PrepareAttackIce)
            {
                VelocityX = 0f;
                VelocityY = 0f;

                // Waits at least one second, then commits only if the player is within 200 units
                // on both axes. Otherwise it keeps waiting in place indefinitely.
                if (StateTime > 1.0f && Math.Abs(player.PositionX - this.PositionX) < 200f && Math.Abs(player.PositionY - this.PositionY) < 200)
                {
                    EnemyState = State.Attacking;
                    StateTime = 0.0f;
                    // The target is a snapshot, so the dash heads to where the player was at this
                    // moment and does not track later movement.
                    _storeX = player.PositionX;
                    _storeY = player.PositionY;
                }
            }
            else if (EnemyState == State.Attacking)
            {
                MoveTowardsAndStop(_storeX, _storeY, false, 200f, Character.Align.center);

                // The dash ends when MoveTowardsAndStop leaves VelocityX at zero, and the enemy
                // goes back to drifting.
                if (VelocityX == 0)
                {
                    EnemyState = State.Standing;
                    StateTime = 0.0f;
                }
            }
            else if (EnemyState == State.Die)
            {
                // While dazzled it keeps drifting. If it is still dazzled when MoveNormal's
                // four-second cycle ends, it moves to PrepareAttackIce instead of PreparingAttack.
                MoveNormal(deltaTime, player);

                if (Math.Abs(this.PositionX - _lightX) > 288 || Math.Abs(this.PositionY - _lightY) > 192)
                {
                    EnemyState = State.Standing;
                    StateTime = 0.0f;
                    _lightNear = false;
                }
            }

            return 0;
        }

        public override void DeleteAllEffects()
        {
            if (_shadowEffect != null)
            {
                _shadowEffect.HideAll();
            }
        }

        /// <summary>
        /// Sets both velocities from StateTime, read as seconds in the current state. The
        /// horizontal speed is a triangle wave: 0.5 s gives 25, 1 s peaks at 50, 1.5 s gives 25,
        /// 2.5 s gives -25, 3.5 s gives -25 and 4 s returns to 0, so the enemy ends near where it
        /// started. Vertical speed is 20·sin(2π·_sineTime), and _sineTime grows at half of
        /// deltaTime, so one full bob takes two seconds.
        /// </summary>
        private void MoveNormal(float deltaTime, Player player)
        {
            float TimePhantomMoving = 0f;
            TimePhantomMoving = (float)Math.Sin(2 * Math.PI * _sineTime);
            _sineTime += deltaTime / 2;

            float VelocityToBeApplied = 20f * TimePhantomMoving;

            //Moving forward
            if (StateTime < 2f)
            {
                VelocityX = 50f * StateTime;
                if (StateTime > 1.0f)
                    VelocityX = 50f * (2f - StateTime);
            }

            //Moving backwards
            else
            {
                VelocityX = -50f * (StateTime - 2f);
                if (StateTime > 3.0f)
                    VelocityX = -50f * (4f - StateTime);
            }


            VelocityY = VelocityToBeApplied;

            // After one full cycle the enemy starts a wind-up. Standing or Nothing leads to
            // PreparingAttack, and any other caller (the dazzled state) leads to PrepareAttackIce.
            // StateTime is reset so the one-second wait in UpdateEnemy starts from zero.
            if (StateTime > 4.0f)
            {
                if (EnemyState == State.Nothing || EnemyState == State.Standing)
                {
                    EnemyState = State.PreparingAttack;
                }
                else
                    EnemyState = State.PrepareAttackIce;
                StateTime = 0f;
            }
        }

        /// <summary>
        /// A shot kills only when one hit is enough and a light is near. Otherwise the shot's flags
        /// are left untouched and it is not marked as collided here.
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            if (HitsToDie == 1 && _lightNear)
            {
                Die(bossActive, true);
                shot.Collided = true;
                shot.InflictedDamage = true;
                shot.CollisionHappenedHere = true;
            }
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            // Four false flags, so no wall or floor collision is ever reported for this enemy.
            return new bool[4];
        }

        /// <summary>
        /// Only tracks which side of POS_LOWER_WORLD the bottom edge is on. No gravity is added to
        /// the velocity, so the enemy floats.
        /// </summary>
        protected override void ApplyGravityByType(float deltaTime)
        {
            if (PositionY - Height / 2f < MainGameScript2.POS_LOWER_WORLD)
            {
                if (NormalGravity)
                {
                    NormalGravity = false;
                }
            }
            else
            {
                if (!NormalGravity)
                {
                    NormalGravity = true;
                }
            }
        }

        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (!Dying)
            {
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()) && EnemyState != State.Frozen)
                {
                    // When CharacterType is Invisible, contact hurts only in the Die or Attacking
                    // states; any other type hurts on any overlap. The inner check spares the
                    // player only for a Shadow that is being invoked.
                    if (!(CharacterType == Character.Type.Invisible) || EnemyState == State.Die || EnemyState == State.Attacking)
                    {
                        if (!(this.EnemyState == State.BeingInvoked && CharacterType == Character.Type.Shadow))
                        {
                            player.BeingHit(1, false);
                        }
                    }
                }
            }
        }

        protected override void RenderEnemyByType()
        {
            switch (this.EnemyState)
            {
                case State.Standing:
                    Animator.Play("Standing");
                    break;

                case State.Hurting:
                    Animator.Play("Dying");
                    // When the Dying clip finishes, the state drops to Nothing and the shadow
                    // trail is hidden.
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        EnemyState = State.Nothing;
                        _shadowEffect.HideAll();
                    };
                    break;

                case State.Walking:
                    Animator.Play("Standing");
                    break;

                case State.BeingInvoked:
                    Animator.Play("Standing");
                    // Finishing the invocation here makes the next update run the normal state
                    // machine.
                    EnemyState = State.Standing;
                    BeingInvoked = false;
                    break;

                case State.Attacking:
                    Animator.Play("EffectAttacking");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.Die:
                    Animator.Play("Dazzled");
                    break;

                case State.PreparingAttack:
                    Animator.Play("Preparing");
                    break;

                case State.PrepareAttackIce:
                    Animator.Play("DazzledPreparing");
                    break;
            }
        }

        /// <summary>
        /// LightNear, LightX and LightY expose the light fields for outside code.
        /// </summary>
        public bool LightNear
        {
            get { return _lightNear; }
            set { _lightNear = value; }
        }

        public float LightX
        {
            get { return _lightX; }
            set { _lightX = value; }
        }

        public float LightY
        {
            get { return _lightY; }
            set { _lightY = value; }
        }
    }
}
