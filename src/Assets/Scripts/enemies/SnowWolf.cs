/*
 * Runs a wolf enemy that walks toward the player, leaps at them when close, lands and then walks
 * again. UpdateEnemy sets velocities and moves between Walking, Standing, Attacking, AttackingB
 * and Landing. RenderEnemyByType plays the clip for each state and installs completion delegates
 * that set _animationFinished, which UpdateEnemy reads on later frames to leave the timed states.
 * The wolf can only be killed when HitsToDie is 1, and it deals one point of damage on contact.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.SoundAssets;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Assets.Scripts.enemies
{
    public class SnowWolf : Enemy
    {

			private const float ATTACK_DISTANCE_SHADOW = 60;
			/// <summary>
			/// Horizontal distance under which a walking or standing wolf starts a leap; the
			/// vertical limit is a fixed 50 in UpdateEnemy.
			/// </summary>
			private const float ATTACK_SHADOW = 100;
			
        #region builders

        /// <summary>
        /// Clones the scene object named SnowWolf and shifts the start point by half the sprite
        /// width, plus half the height above the floor band. Example: a 40×30 sprite started at
        /// (100, 200) above the floor band is placed at (120, 215); near the floor, y only drops by
        /// 2.
        /// </summary>
        public SnowWolf(float startX, float startY, bool facesRight, bool gravity)
        {
            var template = GameObject.Find("SnowWolf");
            Animator = template.GetComponent<tk2dSpriteAnimator>();

            //Moving the SpriteGO so the object pivot is respected by his x, y
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX = startX + Animator.Sprite.GetBounds().size.x / 2;
                startY = startY + Animator.Sprite.GetBounds().size.y / 2;
            }
            else
            {
                startX = startX + Animator.Sprite.GetBounds().size.x / 2;
                startY = startY - 2;
            }

            tk2dSpriteAnimator clone = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            clone.gameObject.SetActive(true);
            clone.Play("Walking");
            Animator = clone;
            this.PositionX = startX; this.PositionY = startY;
            // The collision size is the current frame's bounds, trimmed by 5 in width and 1 in
            // height.
            this.Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5; this.Height = Animator.Sprite.CurrentSprite.GetBounds().size.y - 1;
            this.FacesRight = facesRight;


        }
        #endregion


        #region Missingelements
			/// <summary>
			/// Set by clip-completion delegates from RenderEnemyByType and cleared by UpdateEnemy
			/// when it acts on it; the Landing render case installs no delegate, so the one left by
			/// the attack case sets it.
			/// </summary>
			private bool _animationFinished = false;
			private float diffInitialPos = 0;
			private float attackHereX = 0;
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
			
				if (this.EnemyState == State.Attacking) {
					VelocityX = 140;//Goes slower that usual so we have time to react.
					this.FacesRight = true;
					
					// The upward push starts only after the first two frames of the leap clip and
					// is reapplied every frame until the clip completes; its sign follows
					// NormalGravity, so the jump points against the current gravity direction.
					if (Animator.CurrentFrame > 1 && !_animationFinished) {
						
						
						if (NormalGravity)
						{
							VelocityY = 90;
						}
						else {
							VelocityY = -90;
						}
						
					} else if (_animationFinished && Grounded) {
						// Landing waits for both the finished clip and ground contact, so a leap
						// whose clip ends in mid-air keeps moving at 140 until it touches down.
						this.EnemyState = State.Landing;
						this.StateTime = 0;
						_animationFinished = false;
					}
				} 
			
				else if (this.EnemyState == State.AttackingB) {
					VelocityX = -140;//Goes slower that usual so we have time to react.
					this.FacesRight = false;
					
					if (Animator.CurrentFrame > 1 && !_animationFinished) {
						
						
						if (NormalGravity)
						{
							VelocityY = 90;
						}
						else {
							VelocityY = -90;
						}
						
					} else if (_animationFinished && Grounded) {
						this.EnemyState = State.Landing;
						this.StateTime = 0;
						_animationFinished = false;
					}
				} 

				else if (this.EnemyState == State.Landing) {
					// Horizontal motion stops while the landing clip plays, and Walking resumes
					// once it completes.
					VelocityX = 0;
					if (_animationFinished) {
						this.EnemyState = State.Walking;
						this.StateTime = 0;
						_animationFinished = false;
					}

				}

				else if (this.EnemyState == State.Walking) {
					// A 5-unit band on either side of the player stops the walk and switches to
					// Standing.
					if (this.PositionX - player.PositionX > 5) {
						VelocityX = -140;//Goes slower that usual so we have time to react.
						this.FacesRight = false;
					} 
					else if (this.PositionX - player.PositionX < -5) {
						VelocityX = 140;//Goes slower that usual so we have time to react.
						this.FacesRight = true;
					}
					else {
						VelocityX = 0;
						this.EnemyState = State.Standing;
						this.StateTime = 0;
					}

					// Checked after the move is chosen, so the leap direction follows VelocityX,
					// and a wolf that just stopped in the 5-unit band (VelocityX 0) leaps left.
					// Example: wolf x 200 and player x 260 at the same height give dx -60, so
					// VelocityX is 140, |dx| < 100, and the state becomes Attacking.
					if (Math.Abs(this.PositionX - player.PositionX) < ATTACK_SHADOW && Math.Abs(this.PositionY - player.PositionY) < 50) {
						if (VelocityX > 0) {
							this.EnemyState = State.Attacking;
						}
						else {
							this.EnemyState = State.AttackingB;
						}
						this.StateTime = 0;
						SoundAssets.SoundAssets.PlaySound("wolfAU");
					}
				} 

				else if (this.EnemyState == State.Standing) {	
					VelocityX = 0;
					if (Math.Abs(this.PositionX - player.PositionX) < ATTACK_SHADOW && Math.Abs(this.PositionY - player.PositionY) < 50) {
						// A standing wolf leaps toward whichever side the player is on.
						if (player.PositionX > this.PositionX) {
							this.EnemyState = State.Attacking;
						}
						else {
							this.EnemyState = State.AttackingB;
						}
						this.StateTime = 0;
						SoundAssets.SoundAssets.PlaySound("wolfAU");
				} else if (_animationFinished) {
						if (Math.Abs(this.PositionX - player.PositionX) > 5) {
							this.EnemyState = State.Walking;
							this.StateTime = 0;
							_animationFinished = false;
						}
					}
				}
				

        return 0;
        }

        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // Only a wolf with HitsToDie of 1 can be killed here; in every other case the shot's
            // flags are left unchanged.
            if ((HitsToDie == 1) && !Invincible && EnemyState != State.BeingInvoked)
            {
                Die(bossActive, true);

                shot.Collided = true;
                shot.InflictedDamage = true;
                shot.CollisionHappenedHere = true;
            }
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            
            this.ApplyGravity(deltaTime);
        }


        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return Collisions.CheckCollisionWallsGeneral(deltaTime, this);
        }


        protected override void EnemyVSPlayerByType(Player player, System.Collections.Generic.List<Shot> shotList, System.Collections.Generic.List<Enemy> enemyList)
        {
            if (!Dying)
            {
                // Contact needs an overlap and a wolf that is not frozen. An Invisible wolf only
                // hurts while in Die or Attacking, and a Shadow wolf does not hurt while
                // BeingInvoked.
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()) && EnemyState != State.Frozen)
                {
                    //Invisibility Check
                    if (CharacterType != Character.Type.Invisible || this.EnemyState == State.Die || this.EnemyState == State.Attacking)
                    {
                        //Being Invoked Check
                        if (EnemyState != State.BeingInvoked || CharacterType != Character.Type.Shadow)
                        {
                            player.BeingHit(1, false);
                        }
                    }
                }
            }
        }


        protected override void RenderEnemyByType()
        {
            // Clips are requested again on every render. Hurting ends in State.Nothing when the
            // Dying clip completes, and BeingInvoked ends on its first render by switching to
            // Walking.
            switch (EnemyState)
            {
            case State.Standing:
                Animator.Play("Standing");
                Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                    _animationFinished = true;
                };
                break;
            case State.Walking:
                Animator.Play("Walking");
                break;
            case State.Attacking:
                PlayIfLoop("Attacking");
                Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                    _animationFinished = true;
                };
                break;
            case State.AttackingB:
                PlayIfLoop("Attacking");
                Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                    _animationFinished = true;
                };
                break;
            case State.Landing:
                Animator.Play("AttackingDown");
                break;
            case State.Hurting:
                Animator.Play("Dying");
                Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                    EnemyState = State.Nothing;
                };
                break;
            case State.BeingInvoked:
                Animator.Play("Walking");
                EnemyState = State.Walking;
                BeingInvoked = false;
                break;
            }
        }
        #endregion

    }
}
