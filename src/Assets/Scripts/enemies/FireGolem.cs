/*
 * Drives a ground enemy that idles, walks toward the player and punches at close range. Most hits
 * make it wind up and then charge sideways; whenever its horizontal speed is zeroed, it turns and
 * charges the other way. UpdateEnemy reads EnemyState and picks the velocity and the next state.
 * RenderEnemyByType plays the clip for that state and installs AnimationCompleted callbacks that
 * raise _animationFinished, which UpdateEnemy consumes and clears on its clip-timed transitions.
 * BeingHitProType starts the charge and, during it, lets only lightning shots kill the golem while
 * other shots are blocked.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.enemies
{
	public class FireGolem : Enemy
	{
		private float _diffInitialPos;
		private const float ATTACK_DISTANCE_SHADOW = 60;
		private const float ATTACK_SHADOW = 100;
		private float _attackHereX;
		private bool _animationFinished;
		private int _animationTimes;
		
		public FireGolem(float startX, float startY, bool facesRight, bool gravity)
		{
			var originalAnimator = GameObject.Find ("FireGolem");
			Animator = originalAnimator.GetComponent<tk2dSpriteAnimator> ();
			Animator.Play ("Standing");
			
			// Spawns above POS_LOWER_WORLD + 16 shift 20 right and 20 up. Lower ones shift right
			// by half the template sprite's width and 2 down, e.g. a 48-wide sprite placed at x
			// 100 starts at x 124.
			if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
			{
				startX = startX + 20;
				startY = startY + 20;
			}
			else
			{
				startX = startX + Animator.Sprite.GetBounds ().size.x / 2;
				startY = startY - 2;
			}

			// Clones the found template animator at the adjusted point so each golem owns its own
			// sprite object, reusing the template's z and rotation.
			Animator = MonoBehaviour.Instantiate (Animator, new Vector3(startX, startY, Animator.transform.position.z), 
			                                      Animator.transform.rotation);

			Animator.gameObject.SetActive (true);
			Animator.Play ("Standing");

			PositionX = startX;
			PositionY = startY;
			// The collision size is taken from the clone's current frame, the Standing clip just
			// played, and is 5 narrower than that sprite.
			Width = Animator.Sprite.CurrentSprite.GetBounds ().size.x - 5;
			Height = Animator.Sprite.CurrentSprite.GetBounds ().size.y + 3;
			// 3 Higher like the other fire enemies
			FacesRight = facesRight;

		}

		protected override void HideAllElements()
		{
			Animator.gameObject.SetActive (false);
		}

		public override int UpdateEnemy (float deltaTime, Player player)
		{
			MarkToBeDeleted ();

			// DYING?
			if (Dying || !CanMove || BeingInvoked)
			{	
				VelocityX = 0;
				VelocityY = 0;
				return 0;
			}

			if (EnemyState == State.Attacking)
			{
				VelocityX = 0;

				// Three frames before the punch clip ends, the screen shakes if the player is
				// within 216 horizontally and 120 vertically. The check runs on every update spent
				// on that frame, so the shake can be requested more than once.
				if (Animator.CurrentFrame == Animator.CurrentClip.frames.Length - 3)
				{
					if (Math.Abs(player.PositionX - PositionX) < 216f &&
						Math.Abs(player.PositionY - PositionY) < 120f)
					{
						MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
					}
				}

				// _animationFinished is raised by the callback installed in RenderEnemyByType. It
				// is cleared on these clip-driven transitions so the next state does not see a
				// stale completion and leave at once.
				if (_animationFinished)
				{
					EnemyState = State.Standing;
					StateTime = 0;
					_animationFinished = false;
				}
			}
			else if (EnemyState == State.PreparingAttack && _animationFinished)
			{
				// After the wind-up clip completes, the charge starts at 200 in the facing
				// direction. The looping charge clip gets no callback, and this state never reads
				// the flag.
				EnemyState = State.AttackingB;
				_animationFinished = false;
				
				if (FacesRight == false)
				{
					VelocityX = - 200;
				}
				else
				{
					VelocityX = 200;
				}
			}
			else if (EnemyState == State.AttackingB)
			{
				// This branch never sets VelocityX to zero itself, so the reversal only happens
				// once horizontal speed has been zeroed elsewhere between updates. Each reversal
				// plays the impact sound and shakes the screen when the player is within 216 by
				// 120.
				if (VelocityX == 0)
				{
					if (FacesRight == false)
					{
						VelocityX = 200;
						FacesRight = true;
					}
					else
					{
						VelocityX = -200;
						FacesRight = false;
					}

					if (Math.Abs(player.PositionX - PositionX) < 216f &&
						Math.Abs(player.PositionY - PositionY) < 120f)
					{
						SoundAssets.SoundAssets.PlaySound("golemAgainstWall");
						MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
					}
				}	
			}
			else if (EnemyState == State.StandingUp)
			{
				VelocityX = 0;
				if (_animationFinished)
				{
					EnemyState = State.Standing;
					StateTime = 0;
					_animationFinished = false;
				}
			}
			else if (EnemyState == State.Walking)
			{
				// Walks at 30 toward the player; a player at exactly the same x counts as being to
				// the right.
				if (PositionX - player.PositionX > 0)
				{
					VelocityX = -30;
					FacesRight = false;
				}
				else
				{
					VelocityX = 30;
					FacesRight = true;
				}
				
				// Within 40 horizontally the golem faces the player and starts the punch. The
				// vertical gap is not checked, so a player directly above or below also triggers
				// it.
				if (Math.Abs(PositionX - player.PositionX) < 40)
				{
					if (PositionX - player.PositionX > 0)
					{
						FacesRight = false;
					}
					else
					{
						FacesRight = true;
					}
					EnemyState = State.Attacking;
					StateTime = 0;
					SoundAssets.SoundAssets.PlaySound("golemPunch");
				}
				else if (_animationFinished)
				{
					// One full walking clip without reaching the player returns the golem to
					// Standing, so it alternates between idling and a short walk.
					EnemyState = State.Standing;
					StateTime = 0;
					_animationFinished = false;
				}
			}
			else if (EnemyState == State.Standing)
			{
				VelocityX = 0;
				if (Math.Abs(PositionX - player.PositionX) < 40)
				{
					if (PositionX - player.PositionX > 0)
					{
						FacesRight = false;
					}
					else
					{
						FacesRight = true;
					}
					
					EnemyState = State.Attacking;
					StateTime = 0;
					SoundAssets.SoundAssets.PlaySound("golemPunch");
				}
				else if (_animationFinished)
				{
					// Idle lasts two plays of the Standing clip: the first completion takes the
					// counter to 1, and the second takes it to 2, which starts walking and resets
					// it to 0.
					_animationTimes++;

					if (_animationTimes > 1)
					{
						EnemyState = State.Walking;
						StateTime = 0;
						_animationTimes = 0;
					}

					_animationFinished = false;
				}
			}

			return 0;
		}

		public override Rect GetRect ()
		{
			// The box is centred on the sprite bounds' centre offset from PositionX/PositionY and
			// sized by GetActualWidth and GetActualHeight.
			return new Rect {
				x = PositionX + Animator.Sprite.GetBounds().center.x - GetActualWidth() / 2,
				y = PositionY + Animator.Sprite.GetBounds().center.y - GetActualHeight() / 2,
				width = GetActualWidth(),
				height = GetActualHeight()
			};
		}

		public override Rect GetVsPlayerHitBox()
		{
			// This is the same box shrunk by 3 on every side for player contact, e.g. a 40 by 50
			// box becomes 34 by 44 with its origin moved by 3 on both axes.
			return new Rect {
				x = PositionX + Animator.Sprite.GetBounds().center.x - GetActualWidth() / 2 + 3,
				y = PositionY + Animator.Sprite.GetBounds().center.y - GetActualHeight() / 2 + 3,
				width = GetActualWidth() - 6,
				height = GetActualHeight() - 6
			};
		}

		protected override void BeingHitProType (Shot shot, bool bossActive)
		{
			if (CharacterType == Character.Type.FireGolem)
			{
				// Outside the wind-up and the charge, any hit is absorbed and starts the wind-up.
				// The shot is marked as having dealt damage, though HitsTaken is not changed.
				if (EnemyState != State.AttackingB && EnemyState != State.PreparingAttack)
				{
					EnemyState = State.PreparingAttack;
					StateTime = 0;
					shot.Collided = true;
					shot.InflictedDamage = true;
					shot.CollisionHappenedHere = true;
				}
				else if (EnemyState == State.AttackingB )
				{
					// During the wind-up, and in the first 0.5 seconds of the charge, shots are
					// left with their flags unchanged.
					if (StateTime > 0.5f)
					{
						// Only a lightning potion or a lightning-type dash kills the charging
						// golem. Any other shot is stopped with the shield sound and marked as
						// having inflicted no damage.
						if (shot.ShotType == Shot.Type.LightningPotion || 
							(shot.ShotType == Shot.Type.PlayerDash && shot.TypeOfDashPublic == Shot.TypeOfDash.Lightning))
						{
							Die(bossActive, true);
							shot.Collided = true;
							shot.InflictedDamage = true;
							shot.CollisionHappenedHere = true;
						}
						else
						{
							SoundAssets.SoundAssets.PlaySound("shield");
							shot.Collided = true;
							shot.InflictedDamage = false;
							shot.CollisionHappenedHere = true;
						}	
					}
				}
			}
		}

		private bool damageDependingOnShot(Shot shot, bool bossActive)
		{
			bool ret;
			if (shot.ShotType == Shot.Type.FairyDash)
			{
				Die(bossActive, true);
				ret = true;
			}
			else
			{
				HitsTaken++;
				Invincible = true;
				InvincibilityTime = 0;
				SoundAssets.SoundAssets.PlaySound("bossHurt");
				ret = true;
			}
			return ret;
		}
		protected override void ApplyGravityByType (float deltaTime)
		{
			ApplyGravity (deltaTime);
		}

		protected override bool[] DetectCollisionByType (float deltaTime)
		{						
			return Collisions.CheckCollisionWallsGeneral (deltaTime, this);
		}
		
		protected override void EnemyVSPlayerByType (Player player, List<Shot> shotList, List<Enemy> enemyList)
		{
			// The single & evaluates both sides, so the overlap test runs even while dying; the
			// outcome matches &&.
			if (!Dying & player.GetRectForGettingHit().Overlaps (GetVsPlayerHitBox ()) && EnemyState != State.Frozen) 
			{
				if (CharacterType == Character.Type.Invisible && EnemyState != State.Die && EnemyState != State.Attacking)
				{
					//dont touch the player
				}
				else if(EnemyState == State.BeingInvoked)
				{
					if (CharacterType != Character.Type.Shadow)
					{
						player.BeingHit(1,false);

						if (EnemyState == State.Attacking || EnemyState == State.Hurting)
						{
							player.ElementalDamage = 2;
						}
					}
				}
				else
				{
					// Contact calls BeingHit with 1. During the punch or the Hurting state it also
					// sets ElementalDamage to 2.
					player.BeingHit(1,false);

					if (EnemyState == State.Attacking || EnemyState == State.Hurting)
					{
						player.ElementalDamage = 2;
					}
				}
			}
		}

		protected override void RenderEnemyByType()
		{
			switch (EnemyState)
			{
			case State.Walking:
				Animator.Play("Walking");
				// AnimationCompleted is assigned, not added to, so each render call replaces the
				// previous callback rather than stacking another.
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip r) 
				{
					_animationFinished = true;
				};
				break;
			case State.Standing:
				Animator.Play("Standing");
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip r) 
				{
					_animationFinished = true;
				};
				break;
			case State.Attacking:
				Animator.Play("AttackingA");
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip r) 
				{
					_animationFinished = true;
				};			
				break;
			case State.AttackingB:
				Animator.Play("AttackingBLoop");
				break;
			case State.PreparingAttack:
				Animator.Play("AttackingBStart");
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip r) 
				{
					_animationFinished = true;
				};
				break;
			case State.StandingUp:
				Animator.Play("AttackBStart");
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip r) 
				{
					_animationFinished = true;
				};
				break;
			case State.Hurting:
				// Hurting plays the death clip and requests a screen shake on every render call
				// until the clip completes and the state becomes Nothing.
				Animator.Play("Dying");
				MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip r) 
				{
					EnemyState = State.Nothing;
				};
				break;
			case State.BeingInvoked:
				// Invocation ends on the first render: the golem is shown standing, switched to
				// Walking, and BeingInvoked is cleared so UpdateEnemy resumes.
				Animator.Play("Standing");
				EnemyState = State.Walking;
				BeingInvoked = false;
				break;
			}
		}
	}
}
