/*
 * Base class for enemies, driven once per frame through Update. Update first culls the enemy by
 * its distance from the camera, hiding sprites and moving zombies in or out of the small-enemy
 * list. It then runs the subclass logic through UpdateEnemy, and EnemyCollisionsAndMovements calls
 * the subclass hooks in a fixed order: player contact, gravity, collision, moving by velocity,
 * render. Hits come in through BeingHit, which freezes the enemy, shatters a frozen one, or passes
 * the hit to the subclass's BeingHitProType. ControlFrozenState and MarkToBeDeleted are helpers
 * for subclasses to call from UpdateEnemy.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.enemies;
using UnityEngine;

namespace Assets.Scripts {
	public abstract class Enemy : Character {
		/// <summary>
		/// The order matters: EyeWall rotates its sprite by (int)gravity * 90 degrees, so these
		/// values map to 0, 90, 180 and 270 degrees.
		/// </summary>
		public enum Gravity {
			Normal = 0,
			TowardsRight,
			Inverse,
			TowardsLeft
		};

		/// <summary>
		/// One state set shared by every enemy type; each subclass uses its own subset and may
		/// reuse a name for an unrelated pose, as EyeWall does with Walking and StandingUp for
		/// looking down and up.
		/// </summary>
		public enum State {
			Walking = 0,
			Running,
			Hurting,
			BeingInvoked,
			Climbing,
			Standing,
			StandingDanger,
			PreparingAttack,
			Nothing,
			Attacking,
			AttackingB,
			AttackingComboAB,
			ThrowingAttack,
			StandingUp,
			Sleeping,
			Landing,
			StartWalking,
			EmptyTriangle,
			FullTriangle,
			Falling,
			Frozen,
			Jumping,
			JumpingBack,
			PrepareAttackFire,
			PrepareAttackIce,
			ExplosionPreparation,
			LittleLaser,
			AttackAir,
			Explosion,
			Die,
			DieSecondPart,
			Crouch,
			CrouchAttack,
			WalkingAway,
			Turning,
			MidAir,
			JumpingAttack,
			JumpingSmall,
			MidAirAttack,
			FallingAttack,
			AttackingWalking,
			HeadgrabAttack,
			HeadgrabFalling,
			HeadgrabJump,
			HeadgrabLoop,
			Block,
			Laughing
		};

		/// <summary>
		/// Speeds are in world units per second, because EnemyCollisionsAndMovements multiplies
		/// velocity by deltaTime.
		/// </summary>
		public const float VELOCITY = 50;
		public const float ATTACK_VELOCITY = 130;
		public const float JUMP_VELOCITY = 300;
		public const float RANGE = 100;
		public const float SPIDER_RANGE = 50;
		public const float ATTACK_DISTANCE = 100;
		public const float SNAKE_ALERT_DISTANCE = 100;
		public const float SNAKE_ATTACK_DISTANCE = 50;
		public const float SNAKE_ATTACK_DISTANCE_IN_Y = 60;

		private Enemy.State _state;
		private bool _dying;
		private bool _canMove = false;
		private bool _beingInvoked = false;
		private bool _spawnNow = false;
		private bool _hardVersion = false;
		private bool _easyVersion = false;
		private bool _enemyCanBeFrozen = false;
		private int _hitsToDie = 1;
		protected bool _enemyShouldBeVisible = true;
		protected bool _visibleRightNow = true;
		private int _hitsTaken = 0;
		private List<Shot> _alreadyBlocked = new List<Shot> (LIST_INIT_CAPACITY);
		private List<int> _alreadyBlockedFairy = new List<int> (LIST_INIT_CAPACITY);

		public int ShotIndexBlocked { get; set; }
		public int ShotIndexBlockedFairy { get; set; }

		public List<Shot> AlreadyBlocked {
			get { return _alreadyBlocked; }
			set { _alreadyBlocked = value; }
		}
		public List<int> AlreadyBlockedFairy {
			get { return _alreadyBlockedFairy; }
			set { _alreadyBlockedFairy = value; }
		}

		protected bool _specialPoseFrozen = false;
		protected bool _foundAHole4PixelsAhead = false; //Found a hole this or next frame in the ground in the direction this zombie is walking
		/// <summary>
		/// The shot that froze this enemy; BeingHit ignores any later contact with that same shot,
		/// so the freezing shot cannot also shatter it.
		/// </summary>
		private Shot _wasFrozenWithThis;

		/// <summary>
		/// Position at the last hole probe in ZombieCollisionDetection; the probe runs again only
		/// after moving more than 2 units from here.
		/// </summary>
		protected float _lastPositionX;
		protected float _lastPositionY;

		public const int LIST_INIT_CAPACITY = 20;

		private MainGameScript2.StageAndPosition _stageAndPosition;

		/// <summary>
		/// Distance bands from the camera: beyond 864 in x or 480 in y the enemy is hidden and
		/// returns 0 without updating or moving; beyond 276 or 180 it is hidden but still updated;
		/// closer than that it is shown. With the camera at x 0 and the enemy at x 500, it falls in
		/// the middle band. SpawnNow skips the culling. The result is UpdateEnemy's value, passed
		/// on unchanged.
		/// </summary>
		public int Update(float deltaTime, Player player, List<Shot> shotList, List<Enemy> enemyList, List<Enemy> smallEnemyList) {
			if (!_spawnNow) {
				if (Math.Abs (MainGameScript2.actualCameraX - PositionX) > 864f || Math.Abs (MainGameScript2.actualCameraY - PositionY) > 480f) {
					if (MainGameScript2.cutNonVisibleEnemies) {
						// Animator.Playing is also checked, so an enemy already flagged hidden is
						// hidden again if its animation has started playing.
						if (this._visibleRightNow || this.Animator.Playing) {
							HideAllElements ();
							_visibleRightNow = false;
						}
					}
					return 0;
				} else if (Math.Abs (MainGameScript2.actualCameraX - PositionX) > 276f || Math.Abs (MainGameScript2.actualCameraY - PositionY) > 180f) {
					//Hide sprites
					if (MainGameScript2.cutNonVisibleEnemies) {
						if (this._visibleRightNow || this.Animator.Playing) {
							HideAllElements ();
							_visibleRightNow = false;
						}
					}
                     
					if (this is Zombie) { //Remove small zombie from small zombie list
						if (smallEnemyList.Contains (this)) { 
							smallEnemyList.Remove (this); 
						}
					}
				} else {
					// Reappears only while EnemyVisible holds, so an enemy whose subclass cleared
					// it stays hidden even on screen.
					if (EnemyVisible && !_visibleRightNow) {
						this.Animator.gameObject.SetActive (true);
						_visibleRightNow = true;
					}
                    
					if (this is Zombie) { //Add small zombie to small zombie list
						if (!smallEnemyList.Contains (this)) { 
							smallEnemyList.Add (this); 
						}
					}
				}
			}
			// Runs before UpdateEnemy, so an enemy that comes into view can act in the same frame.
			IsEnemyInScreen ();
			int enemyReturn = UpdateEnemy (deltaTime, player);
			EnemyCollisionsAndMovements (deltaTime, player, shotList, smallEnemyList);
			return enemyReturn;
		}

		/// <summary>
		/// Contact with the player is tested before moving. The position is then re-read from the
		/// transform to pick up any change made to it. Gravity adjusts velocity before the
		/// collision hook, so that hook can clamp the velocity before it is applied. The enemyList
		/// parameter receives the small-enemy list from Update.
		/// </summary>
		private void EnemyCollisionsAndMovements(float deltaTime, Player player, List<Shot> shotList, List<Enemy> enemyList) {
			EnemyVSPlayerByType (player, shotList, enemyList);

			PositionX = this.Animator.transform.position.x;
			PositionY = this.Animator.transform.position.y;

			ApplyGravityByType (deltaTime);
			bool[] collidedWithEnemy = new bool[4] { false, false, false, false };
			collidedWithEnemy = DetectCollisionByType (deltaTime);

			// Simple Euler step: VelocityX 50 at deltaTime 0.02 moves the enemy 1 unit.
			PositionX += VelocityX * deltaTime;		
			PositionY += VelocityY * deltaTime;

			this.Animator.transform.position = new Vector3 (PositionX, PositionY, this.Animator.transform.position.z);

			RenderEnemyByType ();
		}

		/// <summary>
		/// Probes one point ahead of the feet for ground and stores the answer in
		/// _foundAHole4PixelsAhead. Between probes, while the enemy has moved 2 units or less, the
		/// old answer is kept. The point is 30 units ahead for a BloodMonster and 10 for other
		/// types, in the facing direction. It sits 8 below the lower edge under normal gravity, or
		/// 38 above it otherwise. At PositionX 100, facing right, a non-BloodMonster probes x 110.
		/// The same tile index is passed as both min and max, so exactly one tile is checked.
		/// </summary>
		protected void ZombieCollisionDetection(float deltaTime) {
			if (Math.Abs (_lastPositionX - PositionX) > 2 || Math.Abs (_lastPositionY - PositionY) > 2) {
				tk2dTileMap map = MainGameScript2.TileMap;
				bool[] blockedBoolsNotUsed = new bool[4] { false, false, false, false };
				int platfInt = MainGameScript2.platfIntGlobal;
				float referencePointToLookForVoidX = PositionX;
				float referencePointToLookForVoidY = PositionY - GetActualHeight () / 2;

				if (this.CharacterType == Type.BloodMonster) {
					if (this.FacesRight) {
						referencePointToLookForVoidX += 30;
					} else {
						referencePointToLookForVoidX -= 30;
					}
				} else {
					if (this.FacesRight) {
						referencePointToLookForVoidX += 10;
					} else {
						referencePointToLookForVoidX -= 10;
					}
				}

				if (this.NormalGravity) {		
					referencePointToLookForVoidY -= 8;
				} else {
					referencePointToLookForVoidY += 38;
				}

				Rect positionRect = new Rect ();
				positionRect.x = referencePointToLookForVoidX;
				positionRect.y = referencePointToLookForVoidY;
				positionRect.width = 1;
				positionRect.height = 1;

				Vector2 returnValue = Collisions.checkThisTilesGeneral (map,
					                (int)(referencePointToLookForVoidX / MainGameScript2.TILE_SIZE),
					                (int)(referencePointToLookForVoidX / MainGameScript2.TILE_SIZE),
					                (int)(referencePointToLookForVoidY / MainGameScript2.TILE_SIZE),
					                (int)(referencePointToLookForVoidY / MainGameScript2.TILE_SIZE),
					                positionRect,
					                deltaTime,
					                platfInt);

				if (returnValue == new Vector2 (-1, -1)) { //if this is true, a hole
                     
					_foundAHole4PixelsAhead = true;
				} else {
					_foundAHole4PixelsAhead = false;
				}

				_lastPositionX = PositionX;
				_lastPositionY = PositionY;
			}
		}

		/// <summary>
		/// The freezing shot is ignored first. A frozen, non-invincible enemy shatters on its final
		/// hit, otherwise the subclass handles the hit. For example, HitsToDie 3 with HitsTaken 2
		/// gives 2 &gt;= 2, so it shatters. A frozen but invincible enemy falls to the else branch,
		/// fails the not-frozen test and goes to BeingHitProType. A fire/ice potion in an ice
		/// state, or changing from fire, freezes an enemy that allows it.
		/// </summary>
		public void BeingHit(Shot shot, List<Shot> shotList, bool bossActive) {
			bool shot_already_blocked = false;
			if (_wasFrozenWithThis != null && _wasFrozenWithThis == shot) {
				return;
			}
			if (EnemyState == State.Frozen && !Invincible) {

				if (HitsTaken >= HitsToDie - 1 || this.HitsToDie == 1) {
					DefrostEnemyAndDie (shot, shotList, bossActive);
				} else {
					BeingHitProType (shot, bossActive);
				}
			} else {
				//Frost enemy
				if (shot.ShotType == Shot.Type.IceFirePotion && (shot.ShotState == Shot.State.NormalIce || shot.ShotState == Shot.State.ExplodingIce || (shot.ShotState == Shot.State.Changing && shot.PreviousState == Shot.State.NormalFire)) &&
				   EnemyState != State.Frozen && !Invincible && !shot_already_blocked && EnemyCanBeFrozen) {
					FrostEnemy (shot);
				} else {
					BeingHitProType (shot, bossActive);
				}
			}
		}

		/// <summary>
		/// Records whether the enemy was attacking so thawing can return to that pose. Timers are
		/// reset because ControlFrozenState counts TimeInThisState up to 8 seconds.
		/// </summary>
		void FrostEnemy(Shot shot) {
			if (EnemyState == State.Attacking) {
				this._specialPoseFrozen = true;
			} else {
				this._specialPoseFrozen = false;
			}
			EnemyState = State.Frozen;
			StateTime = 0;
			TimeInThisState = 0;
			WasFrozenWithThis = shot;
			shot.Collided = true;
		}

		/// <summary>
		/// Marks ToBeDeleted at once, skipping the dying animation that MarkToBeDeleted would wait
		/// for. An ice-explosion effect shot is spawned at this position from the scene object
		/// named "Effects", which must exist.
		/// </summary>
		private void DefrostEnemyAndDie(Shot shot, List<Shot> shotList, bool bossActive) {
			Die (bossActive, true);
			var effects = GameObject.Find ("Effects");
			var effectAnimator = effects.GetComponent<tk2dSpriteAnimator> ();
			Shot auxShot = new Shot (effectAnimator, true, true, this.PositionX, this.PositionY);
			auxShot.ShotType = Shot.Type.IceExplosion;
			MainGameScript2._additionalShotsList.Add (auxShot);
			ToBeDeleted = true;
			shot.Collided = true;
		}

		/// <summary>
		/// Velocity is zeroed every frame while frozen. After 8 seconds a BloodMonster thaws to
		/// Standing, and other types go back to Attacking or Walking, depending on the pose
		/// recorded by FrostEnemy.
		/// </summary>
		public void ControlFrozenState(float deltaTime) {
			if (EnemyState == State.Frozen) {
				VelocityX = 0;
				VelocityY = 0;
				TimeInThisState += deltaTime;
				if (TimeInThisState > 8.0f) {
					if (CharacterType != Type.BloodMonster) {
						if (_specialPoseFrozen) {
							EnemyState = State.Attacking;
						} else {
							EnemyState = State.Walking;
						}
					} else {
						EnemyState = State.Standing;
					}
					StateTime = 0;
					TimeInThisState = 0;
				}
			}
		}

		/// <summary>
		/// The player is lifted and grounded only when their feet are at or past the enemy's top
		/// edge, with a 4-unit tolerance, and they are not already rising at 6 or more. With enemy
		/// PositionY 100 and rect height 32, the top is 116, so the player's bottom must be at
		/// least 112. Under inverted gravity the test is mirrored against the bottom edge.
		/// </summary>
		public void StepOnFrozenEnemies(Player player) {
			if (player.NormalGravity) {
				if (player.PositionY - player.Height / 2 >= PositionY + GetRect ().height / 2 - 4 && player.VelocityY < 6) {
					player.VelocityY = 6;
					player.StompingFrozenEnemy = true;
					player.Grounded = true;
				}
			} else {
				if (player.PositionY + player.Height / 2 <= PositionY - GetRect ().height / 2 + 4 && player.VelocityY > -6) {
					player.VelocityY = -6;
					player.StompingFrozenEnemy = true;
					player.Grounded = true;
				}
			}
		}

		/// <summary>
		/// The state change is guarded by Dying, so later calls do not restart the death. The
		/// 100-point score bonus has no such guard and is added on each call while no boss is
		/// active.
		/// </summary>
		public void Die(bool bossActive, bool sound) {
			if (sound && this.CharacterType != Type.FireHead) {
				SoundAssets.SoundAssets.PlaySound ("enemyDead");
			} else if (sound) {
				SoundAssets.SoundAssets.PlaySound ("fireSkullDies");
			}
			if (!Dying) {
				EnemyState = State.Hurting;
				StateTime = 0;
				Dying = true;
				VelocityX = 0;
			}
			if (!bossActive) {
				MainGameScript2._score += 100;
			}
		}

		/// <summary>
		/// Deletion waits until Dying is set and the state has reached Nothing; EyeWall sets
		/// Nothing when its Dying clip completes.
		/// </summary>
		protected void MarkToBeDeleted() {
			if (Dying && EnemyState == State.Nothing) {
				ToBeDeleted = true;
			}
		}

		public virtual void DeleteAllEffects () {
		}
        
		/// <summary>
		/// Inset by 1 unit on each side, so a Width of 32 gives a rect 30 wide.
		/// </summary>
		public override Rect GetRect2() {
			return new Rect (PositionX - Width / 2 + 1, PositionY - Height / 2 + 1, Width - 2, Height - 2);
		}

		public virtual Rect GetRect() {
			return new Rect (PositionX - Width / 2, PositionY - Height / 2, Width, Height);
		}

		/// <summary>
		/// Inset by 4 units on each side, so it is 8 smaller than the visible size. With
		/// UseNotCenteredShot, the box is shifted by the sprite bounds' center to follow a sprite
		/// whose pivot is not at its middle.
		/// </summary>
		public virtual Rect GetVsPlayerHitBox () {
			Rect hitBox = new Rect ();

			if (!UseNotCenteredShot) {
				hitBox.x = PositionX - GetActualWidth () / 2 + 4;
				hitBox.y = PositionY - GetActualHeight () / 2 + 4;
				hitBox.width = GetActualWidth () - 8;
				hitBox.height = GetActualHeight () - 8;
			} else {
				hitBox.x = PositionX + Animator.Sprite.GetBounds ().center.x - GetActualWidth () / 2 + 4;
				hitBox.y = PositionY + Animator.Sprite.GetBounds ().center.y - GetActualHeight () / 2 + 4;
				hitBox.width = GetActualWidth () - 8;
				hitBox.height = GetActualHeight () - 8;
			}

			return hitBox;
		}
        
		/// <summary>
		/// When both X positions are equal, the current facing is kept.
		/// </summary>
		protected void LookAtCharacter(Player player) {
			if (PositionX < player.PositionX) {
				FacesRight = true;
			} else if (PositionX > player.PositionX) {
				FacesRight = false;
			}
		}

		/// <summary>
		/// CanMove latches: once set it is never cleared here, so an enemy keeps acting after
		/// leaving the view. SpawnNow activates the enemy without any overlap.
		/// </summary>
		private void IsEnemyInScreen() {
			if (CanMove) {
				return;
			}

			Rect cameraRect = new Rect (MainGameScript2.actualCameraX - 216f,
				                  MainGameScript2.actualCameraY - 120f,
				                  DISTANCE_COMPARE_X,
				                  240f);

			if (GetRect ().Overlaps (cameraRect) || _spawnNow) {
				CanMove = true;
			}
		}

		/// <summary>
		/// Each axis has a ±2-unit dead zone so the enemy stops instead of jittering around the
		/// target: at PositionX 100 with target 101, VelocityX is 0. A dying Bat drifts 30 sideways
		/// and falls at 70 in its gravity direction; anything else that cannot fly is stopped.
		/// </summary>
		protected void Fly(float targetX, float targetY) {
			if (!Dying && CanMove && !BeingInvoked) {
				if (PositionX < targetX - 2) {
					VelocityX = VELOCITY;
					FacesRight = true;
				} else if (PositionX > targetX + 2) {
					VelocityX = -VELOCITY;
					FacesRight = false;
				} else {
					VelocityX = 0;
				}

				if (PositionY < targetY - 2) {
					VelocityY = VELOCITY;
				} else if (PositionY > targetY + 2) {
					VelocityY = -VELOCITY;
				} else {
					VelocityY = 0;
				}
			} else {
				if (CharacterType == Type.Bat && Dying) {
					if (FacesRight) {
						VelocityX = 30;
					} else {
						VelocityX = -30;
					}
					if (NormalGravity) {
						VelocityY = -(VELOCITY + 20);
					} else {
						VelocityY = VELOCITY + 20;
					}
				} else {
					VelocityX = 0;
					VelocityY = 0;
				}
			}
		}

		public State EnemyState {
			get{ return _state; }
			set{ _state = value;}
		}

		public bool Dying {
			get{ return _dying; }
			set{ _dying = value;}
		}

		public bool CanMove {
			get{ return _canMove; }
			set{ _canMove = value;}
		}

		public bool BeingInvoked {
			get{ return _beingInvoked; }
			set{ _beingInvoked = value;}
		}

		public int HitsToDie {
			get{ return _hitsToDie; }
			set{ _hitsToDie = value;}
		}

		public bool SpawnNow {
			get{ return _spawnNow; }
			set{ _spawnNow = value;}
		}

		public MainGameScript2.StageAndPosition EnemyStageAndPosition {
			get{ return _stageAndPosition; }
			set{ _stageAndPosition = value;}
		}

		public int HitsTaken {
			get{ return _hitsTaken; }
			set{ _hitsTaken = value;}
		}

		public bool HardVersion {
			get{ return _hardVersion; }
			set{ _hardVersion = value;}
		}

		public bool EasyVersion {
			get{ return _easyVersion; }
			set{ _easyVersion = value;}
		}

		public bool EnemyCanBeFrozen {
			get{ return _enemyCanBeFrozen; }
			set{ _enemyCanBeFrozen = value;}
		}

		public Shot WasFrozenWithThis {
			get{ return this._wasFrozenWithThis; }
			set{ this._wasFrozenWithThis = value;}
		}

		public bool EnemyVisible {
			get{ return _enemyShouldBeVisible; }
			set{ _enemyShouldBeVisible = value;}
		}

		/// <summary>
		/// Per-frame hooks; Update calls UpdateEnemy, then EnemyVSPlayerByType, ApplyGravityByType,
		/// DetectCollisionByType and RenderEnemyByType in that order.
		/// </summary>
		public abstract int UpdateEnemy(float deltaTime, Player player);
		protected abstract void BeingHitProType(Shot shot, bool bossActive);
		protected abstract void ApplyGravityByType(float deltaTime);
		protected abstract bool[] DetectCollisionByType(float deltaTime);
		protected abstract void RenderEnemyByType();
		protected abstract void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList);
		protected abstract void HideAllElements();
	}
}
