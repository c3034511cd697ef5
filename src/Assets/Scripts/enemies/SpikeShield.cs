/*
 * A stationary enemy that turns to face the player, charges, and throws a spark, while blocking
 * shots that strike its facing side. UpdateEnemy runs the state machine and returns
 * (int)Shot.Type.Spark on the update where it starts attacking, and 0 otherwise. Transitions that
 * wait on an animation use _animationFinished, which is set by the AnimationCompleted callbacks
 * that RenderEnemyByType installs, so rendering must run for those states to advance.
 * BeingHitProType chooses between blocking and damage, and remembers blocked shots in a 20-slot
 * ring so that a shot once blocked cannot later hurt it from behind. A ShadowEffect follows the
 * animator each update and is hidden on death.
 */
using UnityEngine;
using Assets.Scripts.SoundAssets;
using static Assets.Scripts.Effects;
using System.Collections.Generic;

namespace Assets.Scripts.enemies
{
    public class SpikeShield : Enemy
    {
        private bool _forcedClimbing = false;
        private float _justAppeared = 0;
        private bool _animationFinished = false;
		/// <summary>
		/// Ring buffer of shots already blocked by the shield. It is pre-filled with
		/// LIST_INIT_CAPACITY nulls in the constructor so that indexed writes at _shotIndex are
		/// valid.
		/// </summary>
		private List<Shot> _alreadyBlockedShield = new List<Shot>(LIST_INIT_CAPACITY);
		private const int LIST_INIT_CAPACITY = 20;
        /// <summary>
        /// Next ring slot to overwrite; it wraps to 0 at LIST_INIT_CAPACITY, so only the 20 most
        /// recently blocked shots are remembered.
        /// </summary>
        private int _shotIndex;
        private ShadowEffect _shadowEffect;

        public SpikeShield(float startX, float startY, bool facesRight, bool gravity)
        {
            GameObject template = GameObject.Find("SpikeShield");
            Animator = template.GetComponent<tk2dSpriteAnimator>();

            // The X offset depends on facing: half the width minus 6 when facing right, minus 22
            // when facing left. Spawns above POS_LOWER_WORLD + 16 are raised by half the height;
            // lower ones are lowered by 2.
            if (startY > MainGameScript2.POS_LOWER_WORLD+16)
            {
                if(facesRight)
                {
                    startX += Animator.Sprite.GetBounds().size.x / 2 -6;
                }
                else
                {
                    startX += Animator.Sprite.GetBounds().size.x / 2 - 22;
                }

                startY += Animator.Sprite.GetBounds().size.y / 2;
            }
            else
            {
                if (facesRight)
                {
                    startX += Animator.Sprite.GetBounds().size.x / 2 -6;
                }
                else
                {
                    startX += Animator.Sprite.GetBounds().size.x / 2 -22;
                }
               
                startY -= 2;
            }

            Animator = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");

            PositionX = startX;
            PositionY = startY;
            // The collision width is 12 narrower than the sprite.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 12;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = facesRight;

			for (int i = 0; i < LIST_INIT_CAPACITY; i++)
			{
				_alreadyBlockedShield.Add(null);
			}

            _shadowEffect = new ShadowEffect(Animator, 0.01f, 6, 0.05f, true);

        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
        }

        public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();
            _shadowEffect.Update(deltaTime, Animator);
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }

            ControlFrozenState(deltaTime);

            // Unlike Spider, invincibility here does not stop the state machine; it only clears
            // once InvincibilityTime exceeds 1.8.
            if (InvincibilityTime > 1.8f)
            {
                Invincible = false;
            }
            
            int shotType = 0;

            if (EnemyState == State.Frozen)
            {
                VelocityY = 0;
                VelocityX = 0;
                return 0;
            }
            if(EnemyState == State.Nothing)
            {
                EnemyState = State.Standing;
            }
            else if(EnemyState == State.Falling)
            {
                if(_animationFinished)
                {
                    _animationFinished = false;
                    EnemyState = State.Standing;
                }
            }
            else if(EnemyState == State.Standing)
            {
                // A player behind the shield triggers a turn. Otherwise, after more than 2 seconds
                // in Standing the enemy starts charging. StateTime is reset only when an attack
                // starts or ends.
                if(player.PositionX < PositionX && FacesRight)
                {
                    EnemyState = State.Turning;
                }
                else if (player.PositionX > PositionX && !FacesRight)
                {
                    EnemyState = State.Turning;
                }
                else
                {
                    if (StateTime > 2)
                    {
                        EnemyState = State.PreparingAttack;
                    }

                    VelocityX = 0;
                }
            }
            else if(EnemyState == State.Turning)
            {
                if(_animationFinished)
                {
                    _animationFinished = false;
                    FacesRight = !FacesRight;
                    EnemyState = State.Standing;
                }
            }
            else if (EnemyState == State.PreparingAttack)
            {
                if (_animationFinished)
                {
                    // The spark shot type is returned only on the single update where the charge
                    // animation finishes.
                    EnemyState = State.Attacking;
                    _animationFinished = false;
                    shotType = (int)Shot.Type.Spark;
                    StateTime = 0;
                }
            }
            else if (EnemyState == State.Attacking)
            {
                if(_animationFinished)
                {
                    _animationFinished = false;
                    EnemyState = State.Standing;
                    StateTime = 0;
                }
            }

                return shotType;
        }
            
        protected override void ApplyGravityByType(float deltaTime)
        {
            ApplyGravity(deltaTime);
        }

        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // Shield hits are blocked unless the enemy is turning or attacking, since those states
            // leave it open from the front.
            if (IsShieldPart(shot) && EnemyState != State.Turning && EnemyState != State.Attacking)
            {
                // A dash into the shield knocks the enemy into Falling, shown with the Blocking
                // animation, and does not stop the dash.
                if(shot.ShotType == Shot.Type.PlayerDash)
                {
                    EnemyState = State.Falling;
                    StateTime = 0;
                    shot.CollisionHappenedHere = true;
                }
                else
                {
                    SoundAssets.SoundAssets.PlaySound("shield");

                    shot.Collided = true;
                    shot.InflictedDamage = false;
                    shot.CollisionHappenedHere = true;


                    // Each shot is stored once; the ring overwrites the oldest entry after 20
                    // different blocked shots.
                    if (!_alreadyBlockedShield.Contains(shot))
                    {
                        _alreadyBlockedShield[_shotIndex] = shot;
                        _shotIndex++;

                        if (_shotIndex >= LIST_INIT_CAPACITY)
                        {
                            _shotIndex = 0;
                        }

                    }
                }

            }
            else
            {
                // A shot that was blocked earlier stays harmless even after it passes behind the
                // shield.
                if (_alreadyBlockedShield.Contains(shot))
                {
                    shot.Collided = true;
                    shot.InflictedDamage = false;
                    shot.CollisionHappenedHere = true;
                }
                else
                {
                    // A killing blow happens when one more hit reaches HitsToDie. For example,
                    // with HitsToDie 3, a hit at HitsTaken 2 kills.
                    if (HitsTaken >= HitsToDie - 1 && !Invincible)
                    {
                        Die(bossActive, true);
                        shot.Collided = true;
                        shot.InflictedDamage = true;
                        shot.CollisionHappenedHere = true;
                    }
                    else if (!Invincible && EnemyState != State.BeingInvoked)
                    {
                        DamageDependingOnShot(shot, bossActive);
                        shot.InflictedDamage = true;
                        shot.CollisionHappenedHere = true;
                    }
                }
            }
        }

        /// <summary>
        /// A FairyDash counts as two hits and any other shot as one. For example, with HitsToDie 4,
        /// a FairyDash at HitsTaken 2 kills, while one at HitsTaken 1 raises HitsTaken to 3. Every
        /// non-lethal hit starts a fresh invincibility period.
        /// </summary>
        private void DamageDependingOnShot(Shot shot, bool bossActive)
        {
            if (shot.ShotType == Shot.Type.FairyDash)
            {
                if (HitsTaken >= HitsToDie - 2)
                {
                    Die(bossActive, true);
                    shot.Collided = true;
                }
                else
                {
                    HitsTaken += 1;
                    HitsTaken += 1;
                    Invincible = true;
                    InvincibilityTime = 0;
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    shot.Collided = true;
                }
            }
            else
            {
                HitsTaken += 1;
                Invincible = true;
                InvincibilityTime = 0;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                shot.Collided = true;
            }
        }


        private bool IsShieldPart(Character character)
        {
            // The shield side lies more than 5 units from the centre in the facing direction.
            // Anything within 5 units, or behind, counts as the unshielded body.
            return (character.PositionX < PositionX - 5 && !this.FacesRight) || (character.PositionX > PositionX + 5 && this.FacesRight);
        }


        public override void DeleteAllEffects()
        {
            if(_shadowEffect != null)
            {
                _shadowEffect.HideAll();
            }
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return Collisions.CheckCollisionWallsGeneral(deltaTime, this);
        }

        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (!Dying)
            {
                // The contact box is shrunk by 4 on every side, so brushing the sprite's outer
                // edge does not hurt the player.
                Rect rect = GetVsPlayerHitBox();

                rect.x += 4;
                rect.y += 4;
                rect.width -= 8;
                rect.height -= 8;

                if (player.GetRectForGettingHit().Overlaps(rect) && EnemyState != State.Frozen)
                {
                    // An Invisible-type enemy hurts only while dying or attacking.
                    if (CharacterType != Character.Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking)
                    {
                        if(EnemyState != State.BeingInvoked || CharacterType != Character.Type.Shadow)
                            if (IsShieldPart(player))
                            {
                                player.BeingHit(1, true);
                            }
                            else
                            {
                                player.BeingHit(1, false);
                            }
                    }
                }

                // A player overlapping a frozen enemy is handled by StepOnFrozenEnemies instead of
                // taking damage.
                if (player.GetRect().Overlaps(GetRect()) && EnemyState == State.Frozen)
                {
                    StepOnFrozenEnemies(player);
                }
                
            }
        }


        /// <summary>
        /// Each state replaces the AnimationCompleted callback, so only the currently playing
        /// animation can set _animationFinished.
        /// </summary>
        protected override void RenderEnemyByType()
        {
            if (this.EnemyState == State.Standing)
            {
                Animator.Play("Standing");
                Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
            }
            else if (this.EnemyState == State.Hurting)
            {
                Animator.Play("Dying");
                // When the dying animation ends, the state moves to Nothing and the shadow trail
                // is hidden.
                Animator.AnimationCompleted = (x, y) =>
                {
                    EnemyState = State.Nothing;
                    _shadowEffect.HideAll();
                };
            }
            else if(this.EnemyState == State.Walking)
            {
                Animator.Play("Walking");
                Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
            }
            else if (this.EnemyState == State.BeingInvoked)
            {
                Animator.Play("Standing");
                Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
                this.EnemyState = State.Standing;
                BeingInvoked = false;
            }
            else if (this.EnemyState == State.Falling)
            {
                Animator.Play("Blocking");
                Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
            }
            else if (this.EnemyState == State.Frozen)
            {
                Animator.Play("Frozen");
                Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
            }
            else if (this.EnemyState == State.Turning)
            {
                Animator.Play("Turning");
                Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
            }
            else if (this.EnemyState == State.PreparingAttack)
            {
                Animator.Play("Attack Charging");
                Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
            }
            else if (this.EnemyState == State.Attacking)
            {
                Animator.Play("Attack Throwing");
                Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
            }
        }
    }
}
