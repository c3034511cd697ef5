/*
 * Stationary wall eye that tracks the player and shoots. The constructor clones the scene's
 * "StoneEye" template. changeEye picks one of three look poses (straight, down, up) from where the
 * player is relative to the eye's mounting direction. After 4 seconds in a look pose the eye
 * enters the matching attack state. Half a second later it returns 6 from UpdateEnemy, if the
 * player is in range, and falls back to that look pose. Rendering maps each state to a clip and
 * rotates the sprite by EyeGravity.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;
using UnityEngine;

namespace Assets.Scripts.enemies {
	public class EyeWall : Enemy {
		private bool _dontSee = false;
		private float _waitTimeForShooting = 4.0f;
		private bool _animationFinished = false;
		private Gravity _eyeGravity;

		/// <summary>
		/// The start coordinates are taken as the sprite's lower-left corner: half the sprite size
		/// is added to reach its center. The "StoneEye" object must exist in the scene. The
		/// collision width is 5 units narrower than the sprite.
		/// </summary>
		public EyeWall (float startX, float startY, bool facesRight, bool gravity) {
			GameObject EyeWallObject = GameObject.Find ("StoneEye");
			this.Animator = EyeWallObject.GetComponent<tk2dSpriteAnimator> ();
			startX += Animator.Sprite.GetBounds ().size.x / 2;
			startY += Animator.Sprite.GetBounds ().size.y / 2;
			this.Animator = UnityEngine.Object.Instantiate (this.Animator, new Vector3 (startX, startY, this.Animator.transform.position.z), this.Animator.transform.rotation);
			this.Animator.gameObject.SetActive (true);
			this.Animator.Play ("LookingStraight");
			PositionX = startX;
			PositionY = startY;
			Width = Animator.Sprite.CurrentSprite.GetBounds ().size.x - 5;
			Height = Animator.Sprite.CurrentSprite.GetBounds ().size.y;
			FacesRight = facesRight;
		}

		protected override void HideAllElements() {
			this.Animator.gameObject.SetActive (false);
		}

		/// <summary>
		/// MarkToBeDeleted runs before the early return so a dying eye is still flagged once its
		/// death clip ends. A frozen eye matches none of the branches below, so it never shoots.
		/// </summary>
		public override int UpdateEnemy(float deltaTime, Player player) {
			MarkToBeDeleted ();
			if (Dying || !CanMove || BeingInvoked) {
				VelocityX = 0;
				VelocityY = 0;

				return 0;
			}

			ControlFrozenState (deltaTime);

			int enemyReturn = 0;
			_dontSee = false;

			// Invincibility from a hit lasts 1.8 seconds, counted from the reset in
			// damageDependingOnShot.
			if (InvincibilityTime > 1.8f) {
				Invincible = false;
			}

			if (EnemyState == State.Attacking) {
				if (StateTime > 0.5f) { 
					// Fires only within 864 by 480 units of the player, the same bounds Update
					// uses to stop updating far enemies.
					if (Math.Abs (player.PositionX - PositionX) < 864f &&
					    Math.Abs (player.PositionY - PositionY) < 480f) {
						enemyReturn = 6;
						SoundAssets.SoundAssets.PlaySound ("eyeWallShot");
					}

					EnemyState = State.Standing;
					StateTime = 0;
				}
			} else if (EnemyState == State.PreparingAttack) { 
				if (StateTime > 0.5f) { 
					if (Math.Abs (player.PositionX - PositionX) < 864f &&
					    Math.Abs (player.PositionY - PositionY) < 480f) {
						enemyReturn = 6;
						SoundAssets.SoundAssets.PlaySound ("eyeWallShot");
					}

					EnemyState = State.StandingUp;
					StateTime = 0;
				}
			} else if (EnemyState == State.AttackingB) { 
				if (StateTime > 0.5f) { 
					if (Math.Abs (player.PositionX - PositionX) < 864f &&
					    Math.Abs (player.PositionY - PositionY) < 480f) {
						enemyReturn = 6;
						SoundAssets.SoundAssets.PlaySound ("eyeWallShot");
					}

					EnemyState = State.Walking;
					StateTime = 0;
				}
			} else if (EnemyState == State.StandingUp) { 
				// changeEye never resets StateTime, so switching between look poses does not
				// restart the 4-second wait.
				changeEye (player);
				if (StateTime > _waitTimeForShooting && !_dontSee) {
					EnemyState = State.PreparingAttack;
					StateTime = 0;
				}
			} else if (EnemyState == State.Walking) { 
				changeEye (player);
				if (StateTime > _waitTimeForShooting && !_dontSee) {
					EnemyState = State.AttackingB;
					StateTime = 0;
				}
			} else if (EnemyState == State.Standing) { 
				changeEye (player);
				if (StateTime > _waitTimeForShooting && !_dontSee) {
					EnemyState = State.Attacking;
					StateTime = 0;
				}
			}

			return enemyReturn;
		}

		/// <summary>
		/// The pose depends on the player's offset along the direction the eye faces. Normal
		/// gravity facing left: the player must be to the left, or _dontSee blocks the shot. With
		/// the eye at (100,100), a player at (50,80) gives dx 50 against dy 20, so it looks
		/// straight; at (90,60), dx 10 against dy 40, it looks down. TowardsRight needs the player
		/// below and TowardsLeft needs them above. Inverse matches no branch, so the state is left
		/// as it is.
		/// </summary>
		private void changeEye(Player player) {
			if (_eyeGravity == Gravity.Normal && !FacesRight) {
				if (PositionX - player.PositionX > 0) {
					if (PositionX - player.PositionX > (PositionY - player.PositionY) && player.PositionY - PositionY < PositionX - player.PositionX) {
						EnemyState = State.Standing;
					} else if (PositionY - player.PositionY > 0) {
						EnemyState = State.Walking;				
					} else {
						EnemyState = State.StandingUp;
					}
				} else {
					this.EnemyState = State.Standing;
					this._dontSee = true;
				}
			} else if (_eyeGravity == Gravity.TowardsRight) {
				if (PositionY - player.PositionY > 0) {
					if (Math.Abs (PositionX - player.PositionX) < PositionY - player.PositionY) {
						EnemyState = State.Standing;
					} else if (PositionX - player.PositionX > 0) {
						EnemyState = State.StandingUp;			
					} else {
						EnemyState = State.Walking;
					}
				} else {
					this.EnemyState = State.Standing;
					this._dontSee = true;
				}
			} else if (_eyeGravity == Gravity.Normal && FacesRight) {
				if (player.PositionX - PositionX > 0) {
					if (player.PositionX - PositionX > (PositionY - player.PositionY) && player.PositionY - PositionY < player.PositionX - PositionX) {
						EnemyState = State.Standing;
					} else if (PositionY - player.PositionY > 0) {
						EnemyState = State.Walking;				
					} else {
						EnemyState = State.StandingUp;
					}
				} else {
					this.EnemyState = State.Standing;
					this._dontSee = true;
				}
			} else if (_eyeGravity == Gravity.TowardsLeft) {
				if (player.PositionY - PositionY > 0) {
					if (Math.Abs (PositionX - player.PositionX) < player.PositionY - PositionY) {
						EnemyState = State.Standing;
					} else if (PositionX - player.PositionX > 0) {
						EnemyState = State.Walking;			
					} else {
						EnemyState = State.StandingUp;
					}
				} else {
					this.EnemyState = State.Standing;
					this._dontSee = true;
				}
			}
		}

		/// <summary>
		/// Does nothing while HitsToDie is 1, so the shot is not marked collided. With HitsToDie 3,
		/// the first two hits raise HitsTaken to 2 and the third kills. A hit during invincibility
		/// is absorbed without damage.
		/// </summary>
		protected override void BeingHitProType(Shot shot, bool bossActive) {
			if (HitsToDie > 1) {
				if (HitsTaken >= HitsToDie - 1 && !Invincible) {
					Die (bossActive, true);
					shot.Collided = true;
					shot.CollisionHappenedHere = true;
				} else if (!Invincible && EnemyState != State.BeingInvoked) {
					shot.Collided = damageDependingOnShot (shot, bossActive);
					shot.CollisionHappenedHere = true;
				} else if (EnemyState != State.BeingInvoked) {
					shot.Collided = true;
				}
				if (shot.Collided) {
					shot.InflictedDamage = true;
				}
			}
		}

		/// <summary>
		/// FairyDash and IceArrow kill instantly. Other shots count one hit and start
		/// invincibility. Either way the shot counts as collided.
		/// </summary>
		private bool damageDependingOnShot(Shot shot, bool bossActive) {
			bool isCollided;
			if (shot.ShotType == Shot.Type.FairyDash || shot.ShotType == Shot.Type.IceArrow) { //Die instantly
				Die (bossActive, true);
				isCollided = true;
			} else {
				HitsTaken++;
				Invincible = true;
				InvincibilityTime = 0.0f;
				SoundAssets.SoundAssets.PlaySound ("bossHurt");
				isCollided = true;
			}

			return isCollided;
		}

		/// <summary>
		/// No gravity, so the eye stays where it was placed.
		/// </summary>
		protected override void ApplyGravityByType(float deltaTime) {
		}

		protected override bool[] DetectCollisionByType(float deltaTime) {
			return Collisions.CheckCollisionWallsGeneral (deltaTime, this);
		}

		/// <summary>
		/// Touching the eye costs the player 1 unless it is frozen; a frozen eye can instead be
		/// stood on through StepOnFrozenEnemies.
		/// </summary>
		protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList) {
			if (!Dying && player.GetRectForGettingHit ().Overlaps (GetVsPlayerHitBox ()) && EnemyState != State.Frozen) {
				if (CharacterType != Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking) {
					if (EnemyState != State.BeingInvoked || CharacterType != Type.Shadow) {
						player.BeingHit (1, false);
					}
				}
			} else if (!Dying && player.GetRect ().Overlaps (GetRect ()) && EnemyState == State.Frozen) {
				StepOnFrozenEnemies (player);
			}
		}

		/// <summary>
		/// Runs every frame and reassigns the completion callback each time. The Hurting clip's
		/// callback sets Nothing, which MarkToBeDeleted waits for. BeingInvoked is left at once for
		/// Walking.
		/// </summary>
		protected override void RenderEnemyByType() {
			FlipAndOffsets ();

			if (EnemyState == Enemy.State.Walking) {
				this.Animator.Play ("LookingDown");
				Animator.AnimationCompleted = (animator, clip) => {
					_animationFinished = true;
				};
			} else if (EnemyState == Enemy.State.Standing) {
				this.Animator.Play ("LookingStraight");
				Animator.AnimationCompleted = (animator, clip) => {
					_animationFinished = true;
				};
			} else if (EnemyState == Enemy.State.StandingUp) {
				this.Animator.Play ("LookingUp");
				Animator.AnimationCompleted = (animator, clip) => {
					_animationFinished = true;
				};
			} else if (EnemyState == Enemy.State.Attacking) {
				this.Animator.Play ("AttackStraight");
				Animator.AnimationCompleted = (animator, clip) => {
					_animationFinished = true;
				};
			} else if (EnemyState == Enemy.State.AttackingB) {
				this.Animator.Play ("AttackDown");
				Animator.AnimationCompleted = (animator, clip) => {
					_animationFinished = true;
				};
			} else if (EnemyState == Enemy.State.PreparingAttack) {
				this.Animator.Play ("AttackUp");
				Animator.AnimationCompleted = (animator, clip) => {
					_animationFinished = true;
				};
			} else if (EnemyState == Enemy.State.Hurting) {
				this.Animator.Play ("Dying");
				Animator.AnimationCompleted = (animator, clip) => {
					EnemyState = Enemy.State.Nothing;
				};
			} else if (EnemyState == Enemy.State.BeingInvoked) {
				this.Animator.Play ("LookingStraight");
				EnemyState = Enemy.State.Walking;
				BeingInvoked = false;
			} else if (EnemyState == Enemy.State.Frozen) {
				PlayIfLoop ("Frozen");
			}
		}

		/// <summary>
		/// The rotation is (gravity + extraAngle) * 90 degrees: TowardsRight in a normal state
		/// gives 90. An EmptyTriangle facing left gives -1 + 2 = 1, so under Normal gravity it is
		/// also 90. FlipY is cleared only for Normal gravity outside the triangle states.
		/// </summary>
		private void FlipAndOffsets() {
			float extraAngle = 0.0f;
			if (EnemyState == State.EmptyTriangle) {
				extraAngle = -1;
				if (!FacesRight)
					extraAngle += 2;
			} else if (EnemyState == State.FullTriangle) {
				extraAngle = 1;
				if (!FacesRight)
					extraAngle += 2;
			} else if (EyeGravity == Gravity.Normal) {
				Animator.Sprite.FlipY = false;
			}
			this.Animator.transform.eulerAngles = new Vector3 (0, 0, ((int)this.EyeGravity + extraAngle) * 90);
		}

		public Gravity EyeGravity {
			get { return this._eyeGravity; }
			set { this._eyeGravity = value; }
		}
	}
}
