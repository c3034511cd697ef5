/*
 * A boss head built from three sprite groups: a body animator, an eye overlay animator and six
 * vertebra clones strung between the head and an anchor point. FlowBoss runs the state machine
 * each frame and returns an attack code: 0 for none, 1 or 9 for a spit shot, 2 for a laser pulse
 * and 3 while waiting for the other heads. RenderBoss picks the clip for the current state and
 * attaches AnimationCompleted handlers that raise _animationFinished, which FlowBoss reads on
 * later frames. SetOrigX or SetOrigXForEnemy and SetOrigY must run before walking starts, because
 * they set the anchor and the box the head roams in.
 */
using System;
using Assets.Scripts.SoundAssets;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Bosses {
	public class DragonHead : Boss {
		private int     _dragonHeadNumber;
		/// <summary>
		/// While _bite is nonzero the Attack state keeps lunging. Landing the bite zeroes it, and
		/// it is restored from _biteTime when the head returns to walking.
		/// </summary>
		private float   _bite = 0.3f;
		private float   _biteTime = 0.3f;
		private float   _origX;
		private float   _origY;
		private bool    _alreadyShot;
		/// <summary>
		/// Time spent holding still after a bite lands; the head starts moving back once it reaches
		/// 0.5 seconds.
		/// </summary>
		private float   _stopAfterBiting;
		/// <summary>
		/// Time since the last laser pulse in the Explosion state, used to space the pulses about
		/// 0.4 seconds apart.
		/// </summary>
		private float   _sendLaserShots;
		private bool    _keepEyeOpen;
		/// <summary>
		/// Makes PrepareAttackIce capture the player's position only once, so the head homes on a
		/// fixed point.
		/// </summary>
		private bool    _storedAlready;
		private float   _storeX;
		private float   _storeY;
		/// <summary>
		/// Spit shots fired in the current fire cycle; a cycle ends after three.
		/// </summary>
		private int     _numberOfShots;
		private float   _xRightMargin;
		private float   _xLeftMargin;
		private float   _yUpMargin;
		private float   _yDownMargin;
		private bool    _imAnEnemy = true;
		private bool    _nextSuperPower;
		private bool    _allReady;
		private bool    _readyForSuperPower;
		/// <summary>
		/// Shared by the bite and Explosion states so that each plays its sound only once per
		/// entry.
		/// </summary>
		private bool    _alreadySound;

		private         tk2dSpriteAnimator _animator2;
		private         tk2dSpriteAnimator[] _vertebrae;
		private bool _animationFinished;

		/// <summary>
		/// The size of the named template sprite sets the spawn point. Above POS_LOWER_WORLD + 16
		/// both coordinates shift by half the sprite's size: a 64 by 48 sprite moves 32 right and
		/// 24 up. Lower down, only x shifts by half the width and y drops by 2.
		/// </summary>
		public DragonHead(float startX, float startY, int maxLifes, int dragonHeadNumber, string dragonToFind) {
			var dh = GameObject.Find(dragonToFind);
			Animator = dh.GetComponent<tk2dSpriteAnimator>();
			if (startY > MainGameScript2.POS_LOWER_WORLD + 16) {
				startX = startX + (Animator.Sprite.GetBounds().size.x / 2);
				startY = startY + (Animator.Sprite.GetBounds().size.y / 2);
			}
			else {
				startX = startX + (Animator.Sprite.GetBounds().size.x / 2);
				startY = startY - 2;
			}
			// The body is a clone, so the named template object stays untouched. Every later clone
			// copies this body.
			Animator = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
			Animator.gameObject.SetActive(true);
			Animator.Play("Awakening");

			// The eye clone sits 0.1 lower in z than the body. Standing mode hides it again once
			// its awakening clip ends.
			_animator2 = Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.1f), Animator.transform.rotation);
			_animator2.gameObject.SetActive(true);
			_animator2.Play("AwakeningEye");

			// instantiate six vertebrae
			_vertebrae = new tk2dSpriteAnimator[6];
			for (var i = 0; i < 6; i++) {
				// Each vertebra is 0.01 further along z than the one before, which fixes their
				// draw order.
				_vertebrae[i] = Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + (0.01f * i)), Animator.transform.rotation);
				_vertebrae[i].gameObject.SetActive(true);
				_vertebrae[i].Play("Vertebra");
			}

			PositionX       = startX;
			PositionY       = startY;
			// The collision width is 5 units narrower than the sprite.
			Width           = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
			Height          = Animator.Sprite.CurrentSprite.GetBounds().size.y;
			FacesRight      = false;

			LifeCounter     = new Counter(maxLifes);
			BossType        = BossEnemyType.DragonHead;
			State           = States.Standing;

			_dragonHeadNumber = dragonHeadNumber;

			BigEnemy = true;
		}
		
		/// <summary>
		/// Uses the spawn point with fixed offsets instead of the sprite's bounds. Facing left
		/// moves it 40 left and 40 up; facing right moves it 56 right and 40 up.
		/// </summary>
		public DragonHead(float startX, float startY, int maxLifes, int dragonHeadNumber, string dragonToFind, bool facesRight) {
			var dh = GameObject.Find(dragonToFind);
			Animator = dh.GetComponent<tk2dSpriteAnimator>();

			if (facesRight == false) {
				startX = startX - 40;
				startY = startY + 40;
			}
			else {
				startX = startX + 56;
				startY = startY + 40;
			}

			Animator = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
			Animator.gameObject.SetActive(true);
			Animator.Play("Awakening");

			_animator2 = Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.1f), Animator.transform.rotation);
			_animator2.gameObject.SetActive(true);
			_animator2.Play("AwakeningEye");

			// instantiate six vertebrae
			_vertebrae = new tk2dSpriteAnimator[6];
			for (var i = 0; i < 6; i++) {
				_vertebrae[i] = Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + (0.01f * i)), Animator.transform.rotation);
				_vertebrae[i].gameObject.SetActive(true);
				_vertebrae[i].Play("Vertebra");
			}

			PositionX       = startX;
			PositionY       = startY;
			Width           = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
			Height          = Animator.Sprite.CurrentSprite.GetBounds().size.y;
			FacesRight      = facesRight;

			LifeCounter     = new Counter(maxLifes);
			BossType        = BossEnemyType.DragonHead;
			State           = States.Standing;

			_dragonHeadNumber = dragonHeadNumber;

			BigEnemy = true;
		}

		public override void BeingHit(Shot shot) {
			// The Invincible flag blocks repeat hits. Setting InvincibilityTime to 0 starts the
			// protection window again.
			if (Invincible == false) {
				shot.CollisionHappenedHere = true;
				SoundAssets.SoundAssets.PlaySound("bossHurt");
				Invincible = true;
				var hit = 0;
				// A FairyDash costs two lives. The second loss is applied only if lives remain
				// after the first. Whatever the last LostLife call returns decides whether the
				// head dies.
				if (shot.ShotType == Shot.Type.FairyDash) {
					hit = LifeCounter.LostLife();
					if (LifeCounter.CurrentLifes > 0) {
						hit = LifeCounter.LostLife();
					}
				}
				else {
					hit = LifeCounter.LostLife();
				}
				if (hit <= 0) {
					Die();
				}
				InvincibilityTime = 0;
			}
		}

		public override void CollisionVsBossesByType(Shot shot) {
			// Shots pass through a dying head without being consumed.
			if (shot.GetRect().Overlaps(GetRect()) && Dying == false) {
				BeingHit(shot);
				shot.Collided = true;
				shot.InflictedDamage = true;
			}
		}

		public override int FlowBoss(float delta, Player player, float xLeftBossWall, float xRightBossWall, float yMid) {
			var attack = 0;
			// Both death states freeze the head. StateTime is reset only on the first frame of
			// DieSecondPart, so the dying clip gets a fresh clock.
			if (State.Equals(States.Die) || State.Equals(States.DieSecondPart)) {
				VelocityX = 0;
				VelocityY = 0;
				if (State.Equals(States.DieSecondPart) == false) {
					State = States.DieSecondPart;
					StateTime = 0;
				}
				return attack;
			}
			
			if (State == States.Standing) {
				// During the awakening, heads 1 and 3 drift right at 20: head 1 moves up and head
				// 3 moves down. The other heads hold whatever velocity they already have.
				if (_dragonHeadNumber == 1 || _dragonHeadNumber == 3) {
					VelocityX = 20;
					if (_dragonHeadNumber == 1) {
						VelocityY = 20;
					}
					else {
						VelocityY = -20;
					}
				}
				// This flag is raised by the eye's AnimationCompleted handler in RenderBoss. When
				// it is set, the eye is hidden and the head starts walking.
				if (_animationFinished) {
					_animationFinished = false;
					State = States.Walking;
					_animator2.Stop();
					_animator2.gameObject.SetActive(false);
				}
			}
			else if (State == States.Walking) {
				// Each axis reverses at 30 when the head passes its margin. This keeps the head
				// bouncing inside the box set by SetOrigX and SetOrigY.
				if (PositionX > _xRightMargin) {
					VelocityX = -30;
				}
				else if (PositionX <= _xLeftMargin) {
					VelocityX = 30;
				}
				if (PositionY > _yUpMargin) {
					VelocityY = -30;
				}
				else if (PositionY <= _yDownMargin) {
					VelocityY = 30;
				}
				// Every 2 seconds of walking the head picks an attack. A pending NextSuperPower
				// comes first.
				if (StateTime > 2) {
					if (_nextSuperPower) {
						State = States.ExplosionPreparation;
						StateTime = 0;
						_nextSuperPower = false;
					}
					else {
						// The player counts as near within 332 units on x when the head faces
						// right, and within 202 when it faces left.
						if ((FacesRight && Math.Abs(player.PositionX - PositionX) < 332) || (!FacesRight && Math.Abs(player.PositionX - PositionX) < 202)) {
							var number = 0;
							if (_imAnEnemy) {
								// A true result gives -1, which matches no branch. The head keeps
								// walking, but StateTime is still reset, so the next choice comes
								// 2 seconds later.
								if (player.CRPWithMe(this, 230, 100, false)) {
									number = -1;
								}
								else { 
									number = MyRandomMovement(12);
								}
							}
							else {
								number = MyRandomMovement(13);
							}
							// Values 0 to 5 lead to fire, 6 to 11 to a bite and 12 to the special
							// attack. The head passes 12 when it is an enemy and 13 otherwise.
							if (number >= 0 && number <= 5) {
								State = States.PrepareAttackFire;
							}
							else if (number >= 6 && number <= 11) {
								State = States.PrepareAttackIce;
							}
							else if (number == 12) {
								State = States.ExplosionPreparation;
							}
							StateTime = 0;
						}
						else {
							var number = 0;
							if (_imAnEnemy) {
								if (player.CRPWithMe(this, 230, 100, false)) {
									number = -1;
								}
								else { 
									number = MyRandomMovement(12);
								}
							}
							else {
								number = MyRandomMovement(13);
							}
							// When the player is far away, both ranges lead to fire, so a far
							// player is never bitten.
							if (number >= 0 && number <= 5) {
								State = States.PrepareAttackFire;
							}
							else if (number >= 6 && number <= 11) {
								State = States.PrepareAttackFire;
							}
							else if (number == 12) {
								State = States.ExplosionPreparation;
							}
							StateTime = 0;
						}
					}
				}
			}
			else if (State == States.PrepareAttackFire) {
				VelocityX = 0;
				VelocityY = 0;
				// Leaves on the end of the charging clip or after a 2 second timeout, whichever
				// comes first.
				if (_animationFinished || StateTime > 2) {
					_animationFinished = false;
					State = States.AttackAir;
					StateTime = 0;
				}
			}
			else if (State == States.PrepareAttackIce) {
				if (_storedAlready == false) {
					_storeX = player.PositionX;
					_storeY = player.PositionY;
					_storedAlready = true;
				}
				MoveTowards(_storeX, _storeY, true, 300, Align.center);
				// The windows follow the bite clip's time. From 0.15 to 0.3 seconds the head
				// freezes, and from 0.3 to 0.45 it commits to the bite. The bite target is then
				// refreshed to where the player is now. Clip times outside both windows keep the
				// homing move.
				if (Animator.ClipTimeSeconds > 0.15f && Animator.ClipTimeSeconds < 0.3f) {
					VelocityX = 0;
					VelocityY = 0;
				}
				else if (Animator.ClipTimeSeconds > 0.3f && Animator.ClipTimeSeconds < 0.45f) {
					State = States.Attack;
					StateTime = 0;
					_storeX = player.PositionX;
					_storeY = player.PositionY;
					_storedAlready = false;
				}
			}
			else if (State == States.ExplosionPreparation) {
				// The head returns to its anchor, 48 below it under normal gravity and 4 below it
				// otherwise.
				var yCorrection = -48f;
				if (NormalGravity == false) {
					yCorrection = -4f;
				}
				MoveTowardsAndStop (_origX, _origY + yCorrection, false, 200, Align.left);
				// When VelocityX reaches zero the head has arrived. From then on it returns 3
				// every frame and marks itself ready until the AllReady setter is called.
				if (VelocityX == 0) {
					attack = 3;
					_alreadyShot = true;
					_readyForSuperPower = true;
				}
				if (_allReady) {
					State = States.LittleLaser;
					StateTime = 0;
					_allReady = false;
					_alreadyShot = false;
					_readyForSuperPower = false;
				}
			}
			else if (State == States.Attack) {
				// Lunges at speed 400 until the head is within 20 units on x. Zeroing _bite
				// latches the landed state, so the lunge never resumes after the target moves.
				if (Math.Abs(_storeX - PositionX) > 20 && _bite != 0) {
					MoveTowards(_storeX, _storeY, false, 400, Align.center);
				}
				else {
					_bite = 0;
					_stopAfterBiting += delta;
					VelocityX = 0;
					VelocityY = 0;
					if (!_alreadySound) {
						SoundAssets.SoundAssets.PlaySound("dragonMouthCloses");
						_alreadySound = true;
						MainGameScript2.ActivateScreenShake(0.2f, 0.02f);
					}
				}
				if (_stopAfterBiting >= 0.5f) {
					// After the half-second pause the head heads back to the lower-left corner of
					// its box. Arrival restores the bite and sound flags and the walking drift.
					MoveTowardsAndStop(_xLeftMargin, _yDownMargin, false, 200, Align.center);
					if (VelocityX == 0) {
						State = States.Walking;
						StateTime = 0;
						_alreadyShot = false;
						_alreadySound = false;
						_bite = _biteTime;
						_stopAfterBiting = 0;
						VelocityX = -30;
						VelocityY = -30;
					}
				}
			}
			else if (State == States.AttackAir) {
				VelocityX = 0;
				VelocityY = 0;
				// Fires once per entry into this state. An enemy head returns 9 and the other kind
				// returns 1.
				if (_alreadyShot == false) {
					if (_imAnEnemy) {
						attack = 9;
					}
					else {
						attack = 1;
					}
					_alreadyShot = true;
					_numberOfShots++;
					SoundAssets.SoundAssets.PlaySound("ballDraco");
				}
				if (_animationFinished) {
					_animationFinished = false;
					// Cycles back through the charge until three shots have been fired, then
					// resets the count and walks.
					if (_numberOfShots < 3) {
						State = States.PrepareAttackFire;
						StateTime = 0;
						_alreadyShot = false;
					}
					else {
						State = States.Walking;
						StateTime = 0;
						_alreadyShot = false;
						VelocityX = -30;
						VelocityY = -30;
						_numberOfShots = 0;
					}
				}
			}
			else if (State == States.LittleLaser) {
				if (StateTime > 0.5f) {
					State = States.Explosion;
					StateTime = 0;
				}
			}
			else if (State == States.Explosion) {
				MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
				if (_alreadySound == false) {
					SoundAssets.SoundAssets.PlaySound("laserDraco");
					_alreadySound = true;
				}
				_sendLaserShots += delta;
				// The pulse timer adds up frame deltas. With frames of 0.15 seconds the total goes
				// 0.15, 0.3, 0.45, so a pulse fires every third frame and the timer restarts.
				if (_sendLaserShots > 0.4f) {
					attack = 2;
					_sendLaserShots = 0;
				}
				// After 3 seconds of laser the head walks again. All super-power coordination
				// flags are cleared for the next round.
				if (StateTime > 3) {
					State = States.Walking;
					StateTime = 0;
					_sendLaserShots = 0;
					_alreadySound = false;
					_allReady = false;
					_alreadyShot = false;
					_readyForSuperPower = false;
					_nextSuperPower = false;
				}
			}
			return attack;
		}

		public override void RenderBoss(float delta, Player player) {
			// The eye and the vertebrae copy the body's flips, so the whole head mirrors together.
			_animator2.Sprite.FlipX = Animator.Sprite.FlipX;
			_animator2.Sprite.FlipY = Animator.Sprite.FlipY;
			DrawVertebrae();

			switch (State) {
				case States.Standing:
					Animator.Play("Standing");
					// In the standing state the eye is moved back, shown and given its handler on
					// every frame. Its completion ends the awakening in FlowBoss.
					_animator2.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.02f); 
					_animator2.gameObject.SetActive(true);
					_animator2.Play("AwakeningEye");
					_animator2.AnimationCompleted = (x, y) => { _animationFinished = true; };
					break;
						
				case States.Walking:
					Animator.Play("Standing");
					break;
						
				case States.PrepareAttackFire:
					Animator.Play("AttackSpitCharging");
					Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
					break;
						
				case States.PrepareAttackIce:
					PlayIfLoop("AttackingBite");
					Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
					break;
					
				case States.ExplosionPreparation:
					Animator.Play("AttackSpecialCharging");
					Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
					break;
					
				case States.LittleLaser:
					if (_dragonHeadNumber == 1 || _dragonHeadNumber == 3) {
						Animator.Play("AttackSpecialLaserLowerHead");
					}
					else {
						Animator.Play("AttackSpecialLaserUpperHead");
					}
					Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
					break;
					
				case States.Attack:
					// The body goes to the standing clip only after the bite has landed. While the
					// lunge is still going, the body keeps the bite clip from the previous state.
					if (_bite == 0) {
						Animator.Play("Standing");
					}
					break;
						
				case States.AttackAir:
					Animator.Play("AttackSpitFiring");
					Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
					break;
					
				case States.Explosion:
					if (_dragonHeadNumber == 1 || _dragonHeadNumber == 3) {
						Animator.Play("AttackSpecialFiringLowerHead");
					}
					else {
						Animator.Play("AttackSpecialFiringUpperHead");
					}
					Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
					break;

				case States.Die:
					Animator.Play("DyingDown");
					Animator.AnimationCompleted = (x, y) => { _animationFinished = true; };
					break;

				case States.DieSecondPart:
					Animator.Play("Dying");
					// When the last dying clip ends, the state becomes Nothing.
					Animator.AnimationCompleted = (x, y) => State = States.Nothing;
					break;
			}
		}

		/// <summary>
		/// Vertebra i sits i sixths of the way from the head toward the anchor. With PositionX 120
		/// and OrigX 60, the step is 10, so vertebra 0 sits on the head and vertebra 5 sits at 70.
		/// </summary>
		private void DrawVertebrae() {
			for (var i = 5; i >= 0; i--) {
				_vertebrae[i].Sprite.FlipX = Animator.Sprite.FlipX;
				_vertebrae[i].Sprite.FlipY = Animator.Sprite.FlipY;
				var newX = PositionX - (i * ((PositionX - OrigX) / 6));
				var newY = PositionY - (i * ((PositionY - OrigY) / 6));
				_vertebrae[i].transform.position = new Vector3(newX, newY, _vertebrae[i].transform.position.z);
			}
		}

		/// <summary>
		/// Removes the six vertebrae and the eye clone. The body animator is not removed here.
		/// </summary>
		public void DeleteVertebraeAndEffect() {
			for (var i = 5; i >= 0; i--) {
				DeleteThis(_vertebrae[i].gameObject);
			}
			DeleteThis(_animator2.gameObject);
		}

		public float OrigX {
			get {
				return _origX;
			}
			set {
				_origX = value;
			}
		}

		public float OrigY {
			get {
				return _origY;
			}
			set {
				_origY = value;
			}
		}

		/// <summary>
		/// Set from outside so that the next walking choice goes straight to the special attack.
		/// </summary>
		public bool NextSuperPower {
			get {
				return _nextSuperPower;
			}
			set {
				_nextSuperPower = value;
			}
		}

		/// <summary>
		/// Releases every head waiting in ExplosionPreparation into the laser sequence. It is
		/// cleared once the head has moved on.
		/// </summary>
		public bool AllReady {
			get {
				return _allReady;
			}
			set {
				_allReady = value;
			}
		}

		/// <summary>
		/// Set while the head waits at its anchor, so outside code can see when all heads are in
		/// place.
		/// </summary>
		public bool ReadyForSuperPower {
			get {
				return _readyForSuperPower;
			}
			set {
				_readyForSuperPower = value;
			}
		}

		/// <summary>
		/// Heads 1 and 2 roam from 30 to 60 units right of the anchor, and heads 3 and 4 from 60 to
		/// 30 units left of it. Any other number changes only the anchor.
		/// </summary>
		public void SetOrigX(float origX, int headNumber) {
			_origX = origX;
			if (headNumber == 1) {
				_xLeftMargin = origX + 30;
				_xRightMargin = origX + 60;
			}
			else if (headNumber == 2) {
				_xLeftMargin = origX + 30;
				_xRightMargin = origX + 60;
			}
			else if (headNumber == 3) {
				_xLeftMargin = origX - 60;
				_xRightMargin = origX - 30;
			}
			else if (headNumber == 4) {
				_xLeftMargin = origX - 60;
				_xRightMargin = origX - 30;
			}
		}

        /// <summary>
        /// Picks the x band from the facing instead of the head number, so FacesRight must already
        /// be set.
        /// </summary>
        public void SetOrigXForEnemy(float origX, int headNumber) {
            _origX = origX;
            if (FacesRight) {
                _xLeftMargin = origX + 30;
                _xRightMargin = origX + 60;
            }
            else if (FacesRight == false) {
                _xLeftMargin = origX - 60;
                _xRightMargin = origX - 30;
            }
        }

		/// <summary>
		/// Reads NormalGravity when it is called, so gravity must be set first. Under normal
		/// gravity, heads 1 and 3 roam from the anchor up to 30 above it, and heads 2 and 4 from 60
		/// to 30 below it. Otherwise every head roams from 30 below the anchor up to the anchor.
		/// </summary>
		public void SetOrigY(float origY, int headNumber) {
			_origY = origY;
			// first check gravity
			if (NormalGravity) {
				// normal gravity
				if (headNumber == 1) {
					_yDownMargin = origY;
					_yUpMargin = origY + 30;
				}
				else if (headNumber == 2) {
					_yDownMargin = origY - 60;
					_yUpMargin = origY - 30;
				}
				else if (headNumber == 3) {
					_yDownMargin = origY;
					_yUpMargin = origY + 30;
				}
				else if (headNumber == 4) {
					_yDownMargin = origY - 60;
					_yUpMargin = origY - 30;
				}
			}
			else {
				// gravity with yDown
				if (headNumber == 1) {
					_yDownMargin = origY - 30;
					_yUpMargin = origY - 0;
				}
				else if (headNumber == 2) {
					_yDownMargin = origY - 30;
					_yUpMargin = origY - 0;
				}
				else if (headNumber == 3) {
					_yDownMargin = origY - 30;
					_yUpMargin = origY - 0;
				}
				else if (headNumber == 4) {
					_yDownMargin = origY - 30;
					_yUpMargin = origY - 0;
				}
			}
		}

		public int DragonHeadNumber {
			get {
				return _dragonHeadNumber;
			}
			set {
				_dragonHeadNumber = value;
			}
		}

		/// <summary>
		/// Selects the enemy path in FlowBoss, which changes the random range, the near-player
		/// check and the spit attack code.
		/// </summary>
		public bool ImAnEnemy {
			get {
				return _imAnEnemy;
			}
			set {
				_imAnEnemy = value;
			}
		}
	}
}
