/*
 * Moves a flying enemy along a looping route of tile waypoints supplied through LinesToFollow and
 * ActualTile, leaving a shadow trail. It stays hidden until the camera comes within range, then
 * calls MoveTowards once per segment toward the next waypoint and advances when within 5 of it.
 * The resulting velocity is sorted into one of eight directions, which sets FacesRight,
 * NormalGravity and the clip prefix that RenderEnemyByType combines with Flying or Dying. It has
 * no gravity and no wall collisions, and fairy dashes and ice arrows count as two hits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Scripts.SoundAssets;
using static Assets.Scripts.Effects;

namespace Assets.Scripts.enemies
{
	public class FireFly : Enemy
	{
		/// <summary>
		/// Rendering only uses the grouping: horizontal, vertical and diagonal pairs share a clip
		/// prefix.
		/// </summary>
		enum DirectionOfFlight
		{
			right, upRight, up, upLeft, left, downLeft, down, downRight,
		};
		/// <summary>
		/// -1 matches no segment index, so the first update after activation, and the first after
		/// any hold, issues a new MoveTowards call.
		/// </summary>
		private int _updatedMovement = -1;
		private float _movementTolerance = 10f;
		private float _fireflySpeed = 200f;
		/// <summary>
		/// Each entry holds a waypoint's tile column at [0] and row at [1]; world positions are
		/// these times TILE_SIZE.
		/// </summary>
		private List<int[]> _linesToFollow;
		/// <summary>
		/// Index of the waypoint the current segment starts from; the target is the entry after it.
		/// </summary>
		private int _actualTile;
		private DirectionOfFlight _directionOfFlight;
		private bool _fireflyActivated;
		private ShadowEffect _shadowEffect;
		
		public FireFly (float startX, float startY, bool facesRight, bool gravity)
		{
			var originalAnimator = GameObject.Find ("ShadowFlier");
			Animator = originalAnimator.GetComponent<tk2dSpriteAnimator> ();

			if (startY > MainGameScript2.POS_LOWER_WORLD+16) 
			{
				startX = startX + Animator.Sprite.GetBounds ().size.x / 2 - 8;
				startY = startY + Animator.Sprite.GetBounds ().size.y / 2;

			} else 
			{
				startX = startX + Animator.Sprite.GetBounds ().size.x / 2 - 8;
				startY = startY - 2;
			}

			Animator = MonoBehaviour.Instantiate (Animator, new Vector3(startX, startY, Animator.transform.position.z), 
			                                      Animator.transform.rotation);
			Animator.gameObject.SetActive (true);
			Animator.Play("RightFlying");

			PositionX = startX;
			PositionY = startY;
			Width = Animator.Sprite.CurrentSprite.GetBounds ().size.x - 5;
			Height = Animator.Sprite.CurrentSprite.GetBounds ().size.y;
			FacesRight = facesRight;
			_shadowEffect = new ShadowEffect(Animator, 0.1f, 6, 0.5f, true);
		}

		protected override void HideAllElements()
		{
			Animator.gameObject.SetActive (false);
		}

		public override int UpdateEnemy (float deltaTime, Player player)
		{
			MarkToBeDeleted ();

			// SHADOW EFFECT
			_shadowEffect.Update (deltaTime, Animator);

			// DYING?
			if (Dying || !CanMove || BeingInvoked)
			{	
				VelocityX = 0;
				VelocityY = 0;
				_updatedMovement = -1;
				return 0;
			}
			
			// Activation is one-way. Until CompareRelativePosition places the firefly within 100 *
			// 2.42 by 190 of the camera, the sprite is hidden and the rest of the update is
			// skipped.
			if (!_fireflyActivated) 
			{
				var camX = MainGameScript2.actualCameraX;
				var camY = MainGameScript2.actualCameraY;

				if (Collisions.CompareRelativePosition (camX, camY, PositionX, PositionY, 100 * 2.42f, 190f, true))
				{
					_fireflyActivated = true;
					Animator.gameObject.SetActive (true);
				}
				else
				{
					Animator.gameObject.SetActive (false);
					return 0;
				}
			}

			var isInContactWithPlayer = 0;

			// Invincibility lapses once InvincibilityTime passes 1.8; this class only resets that
			// timer to 0 when it counts a hit.
			if (InvincibilityTime > 1.8f) 
			{
				Invincible = false;
			}

			//MY AI!
			if (_updatedMovement != _actualTile)
			{
				MoveTowards (_linesToFollow [_actualTile + 1] [0] * MainGameScript2.TILE_SIZE, _linesToFollow [_actualTile + 1] [1] * MainGameScript2.TILE_SIZE,
				             false, _fireflySpeed, Align.center);
				_updatedMovement = _actualTile;
			}
			
			// Arrival means within 5 on both axes. Reaching the last waypoint wraps _actualTile to
			// 0, so with four waypoints the targets run 1, 2, 3, then 1 again, and waypoint 0 is
			// never a target.
			if (Math.Abs(PositionX - _linesToFollow[_actualTile + 1][0] * MainGameScript2.TILE_SIZE) < 5 && Math.Abs(PositionY - _linesToFollow[_actualTile + 1][1] * MainGameScript2.TILE_SIZE) < 5)
			{
				_actualTile++;

				if (_actualTile >= _linesToFollow.Count - 1)
				{
					_actualTile = 0;
				}
			}

			// Components within ±10 of zero count as still; if both are, the previous direction,
			// facing and NormalGravity are kept. Downward directions set NormalGravity false, and
			// pure vertical flight faces right.
			if (VelocityX > _movementTolerance)
			{
				if (VelocityY > _movementTolerance)
				{
					_directionOfFlight = DirectionOfFlight.upRight;
					FacesRight = true;
					NormalGravity = true;
				}
				else if (VelocityY < - _movementTolerance)
				{
					_directionOfFlight = DirectionOfFlight.downRight;
					FacesRight = true;
					NormalGravity = false;
				}
				else
				{
					_directionOfFlight = DirectionOfFlight.right;
					FacesRight = true;
					NormalGravity = true;
				}
			}
			else if (VelocityX < - _movementTolerance)
			{
				if (VelocityY > _movementTolerance)
				{
					_directionOfFlight = DirectionOfFlight.upLeft;
					FacesRight = false;
					NormalGravity = true;
				}
				else if (VelocityY < - _movementTolerance)
				{
					_directionOfFlight = DirectionOfFlight.downLeft;
					FacesRight = false;
					NormalGravity = false;
				}
				else
				{
					_directionOfFlight = DirectionOfFlight.left;
					FacesRight = false;
					NormalGravity = true;
				}
			}
			else if (VelocityY > _movementTolerance)
			{
				_directionOfFlight = DirectionOfFlight.up;
				FacesRight = true;
				NormalGravity = true;
			}
			else if (VelocityY < - _movementTolerance)
			{
				_directionOfFlight = DirectionOfFlight.down;
				FacesRight = true;
				NormalGravity = false;
			}

			return isInContactWithPlayer;
		}

		/// <summary>
		/// Left empty, so the firefly follows its route with no gravity.
		/// </summary>
		protected override void ApplyGravityByType (float deltaTime)
		{
		}

		protected override void BeingHitProType(Shot shot, bool bossActive)
		{
			// Shots are ignored when HitsToDie is 1 or less. With HitsToDie 3, the third counted
			// hit sees HitsTaken 2 >= 2 and dies.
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
					shot.Collided = true;

				if (shot.Collided)
					shot.InflictedDamage = true;
			}
		}

		private bool damageDependingOnShot(Shot shot, bool bossActive)
		{
			bool ret;
			// Fairy dashes and ice arrows add two hits, and they kill outright when two or fewer
			// remain. With HitsToDie 4, HitsTaken 1 becomes 3, while from HitsTaken 2 the firefly
			// dies. Every branch returns true.
			if (shot.ShotType == Shot.Type.FairyDash || shot.ShotType == Shot.Type.IceArrow)
			{
				if (HitsTaken >= HitsToDie - 2)
				{
					Die(bossActive, true);
					ret = true;
				}
				else
				{
					HitsTaken++;
					HitsTaken++;
					Invincible = true;
					InvincibilityTime = 0;
					SoundAssets.SoundAssets.PlaySound("bossHurt");
					ret = true;
				}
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

		protected override bool[] DetectCollisionByType (float deltaTime)
		{
			// All four flags default to false, so walls never stop the firefly.
			return new bool[4];
		}
		
		protected override void EnemyVSPlayerByType (Player player, List<Shot> shotList, List<Enemy> enemyList)
		{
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
						player.BeingHit(1, false);
					}
				}
				else
				{
					player.BeingHit(1, false);			
				}
			}
		}

		public override void DeleteAllEffects()
		{
			if (_shadowEffect != null)
			{
				_shadowEffect.HideAll();
			}
		}

		protected override void RenderEnemyByType()
		{
			// The clip name is a prefix plus a state word, e.g. downLeft while Hurting gives
			// "DiagDying"; every state other than Hurting keeps "Flying".
			var dir = _directionOfFlight;
			var currentClip = "Flying";

			if (EnemyState == State.Hurting)
			{
				currentClip = "Dying";
			}

			if (dir == DirectionOfFlight.right || dir == DirectionOfFlight.left)
			{
				currentClip = "Right" + currentClip;
			}
			else if (dir == DirectionOfFlight.up || dir == DirectionOfFlight.down)
			{
				currentClip = "Up" + currentClip;
			}
			else if (dir == DirectionOfFlight.downRight || dir == DirectionOfFlight.downLeft ||
				dir == DirectionOfFlight.upRight || dir == DirectionOfFlight.upLeft)
			{
				currentClip = "Diag" + currentClip;
			}
			
			tk2dSpriteAnimationClip clip = null;

			switch (EnemyState)
			{
			case State.Standing:
				clip = Animator.GetClipByName (currentClip);
				// Starts the clip at StateTime using the default frame rate.
				Animator.Play(clip, StateTime, tk2dSpriteAnimator.DefaultFps);
				break;
				
			case State.Walking:
				clip = Animator.GetClipByName (currentClip);
				Animator.Play(clip, StateTime, tk2dSpriteAnimator.DefaultFps);
				break;
				
			case State.BeingInvoked:
				clip = Animator.GetClipByName (currentClip);
				Animator.Play(clip, StateTime, tk2dSpriteAnimator.DefaultFps);
				EnemyState = State.Walking;
				BeingInvoked = false;
				break;
				
			case State.Hurting:
				clip = Animator.GetClipByName (currentClip);
				Animator.Play(clip);
				// Once the dying clip ends, the state becomes Nothing and the shadow trail is
				// hidden.
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
				{ 
					EnemyState = State.Nothing;
					_shadowEffect.HideAll();
				};
				break;
			}
		}

		#region getters and setters

		/// <summary>
		/// The route and the starting index are written from outside this class and must be set
		/// before the firefly activates.
		/// </summary>
		public List<int[]> LinesToFollow 
		{
			get { return _linesToFollow; }
			set { _linesToFollow = value; }
		}

		public int ActualTile 
		{
			get { return _actualTile; }
			set { _actualTile = value; }
		}
		#endregion
	}
}
