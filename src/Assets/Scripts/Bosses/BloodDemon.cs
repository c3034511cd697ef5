/*
 * Drives one boss fighter made of a body sprite found in the scene plus two clones of its
 * animator: one plays matching wing clips, the other shows shield and dash effects. FlowBoss runs
 * a two-level state machine once per update. FlowState picks a behaviour (walks, dash, dive,
 * distance attacks, shield phase, mega attack) and State picks the animation, while Transition
 * rolls the next behaviour at random. Many steps advance only after the AnimationCompleted
 * callback sets _animationFinished, which the branch that consumes it clears.
 * CollisionVsBossesByType and BeingHit decide whether shots hurt, are blocked or dodged, and
 * RenderBoss maps State to clips, depth and the death particles.
 */
using static Assets.Scripts.Effects;
using Assets.Scripts.SoundAssets;
using System;

using UnityEngine;


namespace Assets.Scripts.Bosses
{

    public class BloodDemon : Boss
    {

        /// <summary>
        /// Base walk speed. Mega-attack travel uses three times this (150), and the dive's
        /// horizontal drift is a fixed 50.
        /// </summary>
        private float _xVelocity = 50;
        /// <summary>
        /// Base vertical speed. Walking up or down uses half (40), dash descent 1.5 times (120),
        /// dive ascent 1 times and dive descent 5 times (400).
        /// </summary>
        private float _yVelocity = 80;
		/// <summary>
		/// Horizontal speed of every dash pass, ten times the walk speed.
		/// </summary>
		private float _xVelocityDash = 500;

		/// <summary>
		/// Set by the AnimationCompleted callback and cleared by the FlowBoss branch that waits for
		/// it. A finished clip stays latched until such a branch runs.
		/// </summary>
		private bool _animationFinished;
        
        /// <summary>
        /// Clone of the body animator that plays the matching Wings clip in step with the body. It
        /// is hidden during catch, charge, mega and dying states.
        /// </summary>
        private tk2dSpriteAnimator _wings;
        /// <summary>
        /// Second clone, shown only on frames that need the shield or dash effect.
        /// </summary>
        private tk2dSpriteAnimator _effect;

		/// <summary>
		/// True during the shield phase. It is set on entering the Angry flow and cleared only when
		/// the AngryGetHit clip ends.
		/// </summary>
		private bool _angry;

        /// <summary>
        /// One-shot guard shared by the dodge jump and sound, the dash sound and the dive sound, so
        /// each happens once per pass. Each branch clears it when its pass ends.
        /// </summary>
        private bool _alreadySound;

		/// <summary>
		/// Index of the combo step, where 0 is AttackDistanceA and 3 is AttackDistanceD.
		/// </summary>
		private int _comboPosition;

		/// <summary>
		/// Walls reached in the current dash flow; the flow ends when the count reaches three.
		/// </summary>
		private int _dashCounts;

		/// <summary>
		/// Keeps a distance attack from firing twice while its last frame lasts several updates.
		/// </summary>
		private bool _alreadyShot;

		/// <summary>
		/// Dash direction, locked during preparation so the dash itself no longer tracks the
		/// player.
		/// </summary>
		private bool _dashRight;

		/// <summary>
		/// Written from outside through CollidedWithFloor. Only the descending dive reads and
		/// clears it, so a value set at another time waits for the next dive.
		/// </summary>
		private bool _collidedWithFloor;

		/// <summary>
		/// PositionY where the first dash lane was reached; later lanes are placed relative to it.
		/// </summary>
		private float _firstDash;

		/// <summary>
		/// Mega-attack spot index. Spots 0 and 1 run attack B, spot 2 runs attack A, and then the
		/// index wraps to 0.
		/// </summary>
		private int _megaAttackFlow;

        /// <summary>
        /// _backZ is a fixed depth applied to the body at the start of every render. _frontZ is the
        /// body's starting depth; catch, mega and dying states apply it, and the dying callback
        /// changes it to -11.
        /// </summary>
        private float _frontZ;
        private float _backZ;

        /// <summary>
        /// State seen at the previous render; a change re-enables the wings.
        /// </summary>
        private Boss.States _previousState;

		/// <summary>
		/// Particle effect run while dying; when it finishes, the Die state ends.
		/// </summary>
		private PixelsEffect _bloodEffect;


		/// <summary>
		/// Needs a scene object named Demoness with a tk2dSpriteAnimator. That object becomes the
		/// body; it is not created here.
		/// </summary>
		public BloodDemon(float startX, float startY, int maxLifes)
		{
			var gameObject = GameObject.Find("Demoness");

			Animator = gameObject.GetComponent<tk2dSpriteAnimator>();

			// The start point is shifted by half the sprite size. Above POS_LOWER_WORLD + 16, both
			// X and Y increase by half the bounds. Otherwise X increases by half the width and Y
			// drops by 2.
			if (startY > MainGameScript2.POS_LOWER_WORLD + 16.0f)
			{
				startX = startX + Animator.Sprite.GetBounds().size.x / 2.0f;
				startY = startY + Animator.Sprite.GetBounds().size.y / 2.0f;
			}
			else
			{
				startX = startX + Animator.Sprite.GetBounds().size.x / 2.0f;
				startY = startY - 2;
			}


			Animator.gameObject.SetActive (true);

			Animator.Play("StandingA");
			State = States.Standing;


			// Wings and effect are copies of the body animator placed 0.1 on either side of its
			// depth. The effect starts hidden.
			_wings = UnityEngine.Object.Instantiate (Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 0.1f),Animator.transform.rotation);
			_wings.gameObject.SetActive (true);

			_effect = UnityEngine.Object.Instantiate (Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.1f),Animator.transform.rotation);
			_effect.gameObject.SetActive (false);


			
			PositionX = startX;
			PositionY = startY;

			// The collision width is the sprite width less 5.
			Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
			Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
			FacesRight = false;

			LifeCounter = new Counter(maxLifes);

			BossType = BossEnemyType.BloodDemon;

			// NormalGravity is turned on only in new game plus. Every vertical speed and height
			// threshold in FlowBoss flips sign on it.
			NormalGravity = false;
			if (MainGameScript2.newGamePlusActive)
			{
				NormalGravity = true;
			}
			_backZ = 5;
			_frontZ = Animator.transform.position.z;
			
			// Latches clip completion for FlowBoss. RenderBoss replaces this handler in the Die
			// state.
			Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
				_animationFinished = true;
			};
			BigEnemy = false;


			var goUp = false;
			if (MainGameScript2.newGamePlusActive)
			{
				goUp = true;
			}
			// goUp follows new game plus, the same way NormalGravity does.
			_bloodEffect = new PixelsEffect("Blood", Animator, 600, 120, 0.97f, 20f, 80f, 0.98f, 20f,2.2f,goUp, false, true);

		}

		/// <summary>
		/// Does nothing while Invincible. A FairyDash costs two lives, but the second only if one
		/// is still left; any other shot costs one. For example, at 1 life a FairyDash takes the
		/// last life and skips the second call. Die runs when the count returned by LostLife is 0
		/// or less, and InvincibilityTime restarts at 0.
		/// </summary>
		public override void BeingHit(Shot shot)
		{
			if (!Invincible) {
				SoundAssets.SoundAssets.PlaySound ("bossHurt");
				Invincible = true;
				int lifes = 0;
				if (shot.ShotType == Shot.Type.FairyDash) {
					lifes = LifeCounter.LostLife();

					if (LifeCounter.CurrentLifes > 0) {
						lifes = LifeCounter.LostLife();
					}
				}
				else
				{
					lifes = LifeCounter.LostLife();
				}

                
                if (lifes <= 0)
                {
                    Die();
				}
				InvincibilityTime = 0;
                
          
				
			}
		}

		/// <summary>
		/// Decides the outcome of each overlapping shot. During MegaAttack the box grows by 4 on
		/// every side, so 40×60 becomes 48×68. Any overlap while not Dying sets shot.Collided, even
		/// when invincible. CollisionHappenedHere and InflictedDamage are set only while
		/// vulnerable.
		/// </summary>
		public override void CollisionVsBossesByType (Shot shot)
		{
			Rect rect = GetRect ();

			if (FlowState == FlowStates.MegaAttack) {
				rect.x -= 4;
				rect.y -= 4;
				rect.width +=8;
				rect.height +=8;
			}
			

			if (shot.GetRect().Overlaps(rect) && !Dying)
			{
				if (! Invincible)
				{
					shot.CollisionHappenedHere = true;	

					// In the shield phase only an IceFirePotion can hurt. It must travel the way
					// the boss faces, which means it reaches the boss from behind. It must also be
					// below PositionY + 15, or above PositionY - 15 under NormalGravity. Any other
					// IceFirePotion is blocked with the shield sound.
					if (_angry && shot.ShotType == Shot.Type.IceFirePotion)
					{
						if (!NormalGravity && (FacesRight && shot.VelocityX > 0 && shot.PositionY < PositionY + 15 || !FacesRight && shot.VelocityX < 0 && shot.PositionY < PositionY + 15 ))
						{
							BeingHit (shot);
							// AngryGetHit freezes the boss until its clip ends, and then the
							// shield phase ends.
							State = States.AngryGetHit;
							StateTime = 0;

							shot.InflictedDamage = true;
						} else if (NormalGravity && (FacesRight && shot.VelocityX > 0 && shot.PositionY > PositionY - 15 || !FacesRight && shot.VelocityX < 0 && shot.PositionY > PositionY - 15)){
							
							BeingHit (shot);
							State = States.AngryGetHit;
							StateTime = 0;
							
							shot.InflictedDamage = true;


						} else {
							SoundAssets.SoundAssets.PlaySound ("shield");
							shot.InflictedDamage = false;
						}
					}
					else if (_angry && shot.ShotType != Shot.Type.IceFirePotion)
					{
						if (shot.ShotType == Shot.Type.FairyDash) 
						{
							SoundAssets.SoundAssets.PlaySound ("shield");
							shot.InflictedDamage = false;
						}
						else if (shot.ShotType == Shot.Type.LightningPotion) 
						{
							State = States.Dodge;
							StateTime = 0;

							shot.InflictedDamage = false;
							shot.CollisionHappenedHere = false;
						}
					} 
					else if (! _angry)
					{
						// Without the shield, a dash blocks every shot. A LightningPotion is
						// dodged from Walking or Standing, ignored while already dodging, and
						// hurts in any other state. All other shots hurt.
						if (State != States.AttackDash) {

							if (shot.ShotType == Shot.Type.LightningPotion) 
							{
								if (State == States.Walking || State == States.Standing) {
									State = States.Dodge;
									StateTime = 0;

									shot.InflictedDamage = false;
									shot.CollisionHappenedHere = false;
								} 
								else if (State != States.Dodge)
								{
									BeingHit (shot);
									shot.InflictedDamage = true;
								}
							}
							else{
								BeingHit (shot);
								shot.InflictedDamage = true;
							}
						} 
						else {
							SoundAssets.SoundAssets.PlaySound ("shield");
							shot.InflictedDamage = false;


						}

                    }
				}

				shot.Collided = true;
			}
		}

		/// <summary>
		/// Box centred on the sprite bounds shifted by the position and inset 3 on each side; an
		/// actual size of 50×80 gives 44×74.
		/// </summary>
		public override Rect GetRect2 ()
		{
			return new Rect (
				PositionX + Animator.Sprite.GetBounds().center.x - GetActualWidth () / 2 + 3,
				PositionY + Animator.Sprite.GetBounds().center.y - GetActualHeight () / 2 + 3,
				GetActualWidth () - 6,
				GetActualHeight () - 6);
		}

		/// <summary>
		/// Runs one update of the behaviour machine. The State checks for Intro, AngryGetHit and
		/// Dodge come first, so they override whatever FlowState holds. The return is a shot code:
		/// 0 for none, 1 to 4 for AttackDistance A to D, 5 for the dive catch, 6 and 7 for mega
		/// attacks B and A. Every non-zero code except 5 also plays sonicBoom.
		/// </summary>
		public override int FlowBoss (float delta, Player player, float xLeftBossWall,float xRightBossWall, float yMid)
		{


			int shotType = 0;

			// Stays idle until NoControl clears, then hands over to Transition.
			if (State == States.Intro || FlowState == FlowStates.Intro) 
			{
				if (!NoControl) 
				{
					FlowState = FlowStates.Transition;
					State = States.Standing;
				}
			} 
			else if (State == States.AngryGetHit)
			{
				VelocityX = 0;
				VelocityY = 0;

				// When the hit clip ends the boss goes to Standing, which lasts about 2 seconds
				// before Transition.
				if (_animationFinished) 
				{
					_animationFinished = false;

					FlowState = FlowStates.Standing;
					State = States.Standing;
					
					StateTime = 0;
					FlowTime = 0;

					_angry = false;
				}

			}
			else if (State == States.Dodge)
			{
                // The 50-unit jump against the facing direction and its sound happen once per
                // dodge, guarded by _alreadySound.
                if (!_alreadySound)
                {
                    if (FacesRight)
                    {
                        PositionX -= 50;
                    }
                    else
                    {
                        PositionX += 50;
                    }
                    SoundAssets.SoundAssets.PlaySound("dodge");
                    _alreadySound = true;
                }

				VelocityX = 0;
				VelocityY = 0;

				if (_animationFinished) 
				{
					_animationFinished = false;

					if (_angry) {
						FlowState = FlowStates.Angry;
					} else {
						FlowState = FlowStates.Transition;
					}

					State = States.Walking;

					StateTime = 0;
                    // FlowTime starts at 2, so if the shield is still up, the Angry flow reaches
                    // its 4-second combo limit 2 seconds sooner.
                    FlowTime = 2;

					VelocityX = -_xVelocity;

                    _alreadySound = false;
				}

			}
			else if (FlowState == FlowStates.WalkingLeft)
			{
				// Walks left for just over 1 second while facing the player, then rolls a new
				// action.
				if (State != States.Walking)
				{
					State = States.Walking;
					StateTime = 0;
				}

				

				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}

				VelocityX = -this._xVelocity;

				if (FlowTime > 1.0f)
				{
					FlowState = FlowStates.Transition;

				}

			}
			else if (FlowState == FlowStates.WalkingRight)
			{
				// Mirror of WalkingLeft with positive speed.
				if (State != States.Walking)
				{
					State = States.Walking;
					StateTime = 0;
				}

				

				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}

				VelocityX = this._xVelocity;

				if (FlowTime > 1.0f)
				{
					FlowState = FlowStates.Transition;
					
				}
			}
			else if (FlowState == FlowStates.WalkingDown)
			{
				// This flow has no time limit; it ends only when the vertical target is crossed.
				// It follows a dash sequence, or starts when Transition finds the boss too far
				// from the player's height.
				if (State != States.Walking)
				{
					State = States.Walking;
					StateTime = 0;
				}
				

				
				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}

				//Moving Horizontal
				if (PositionX < player.PositionX - 5 && PositionX > MainGameScript2.actualCameraX - 216 + 50 ) {
						
					VelocityX = -this._xVelocity;
						
				} else if (PositionX > player.PositionX + 5 && PositionX < MainGameScript2.actualCameraX + 216 - 50 ) {
						
					VelocityX = this._xVelocity;
						
				} else {
					VelocityX = 0f;
				}

				// Example without NormalGravity, with the player at Y = 0: VelocityY is 40 until
				// PositionY passes -100, then Transition follows.
				if (! NormalGravity) {
						
					VelocityY = this._yVelocity / 2f;
						
					var threshold = -100f;

					if (PositionY > player.PositionY + threshold) {
						FlowState = FlowStates.Transition;
						VelocityY = 0;
					}
				} 
				else if (NormalGravity) {
						
					VelocityY = -this._yVelocity / 2f;
						
					var threshold = 100f;
						
					if (PositionY < player.PositionY + threshold) {
						FlowState = FlowStates.Transition;
						VelocityY = 0;
					}
				}
			}
			else if (FlowState == FlowStates.WalkingUp)
			{
				// Uses the same horizontal rule as WalkingDown, but the vertical speed has the
				// opposite sign and the move ends after 1 second instead of at a height.
				if (State != States.Walking)
				{
					State = States.Walking;
					StateTime = 0;
				}
				
				
				
				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}

				//Moving Horizontal
				if (PositionX < player.PositionX - 5 && PositionX > MainGameScript2.actualCameraX - 216 + 50) {
						
					VelocityX = -_xVelocity;
						
				} else if (PositionX > player.PositionX + 5 && PositionX < MainGameScript2.actualCameraX + 216 - 50) {
						
					VelocityX = _xVelocity;
						
				} else {
						
					VelocityX = 0f;
						
				}

				VelocityY = -_yVelocity / 2f;


				if (NormalGravity) {
					
					VelocityY = this._yVelocity / 2f;
				}
				
				if (FlowTime > 1.0f)
				{
					FlowState = FlowStates.Transition;

					VelocityY = 0;
				}
			}
			else if (FlowState == FlowStates.WalkingStraightUp)
			{
				// Pure vertical climb for 1 second, entered after a failed dive.
				if (State != States.Walking)
				{
					State = States.Walking;
					StateTime = 0;
				}
				
				
				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}
				
				VelocityX = 0f;

				
				VelocityY = -_yVelocity / 2f;

				
				if (NormalGravity) {
					
					VelocityY = this._yVelocity / 2f;
				}


				if (FlowTime > 1.0f)
				{
					FlowState = FlowStates.Transition;
					
					VelocityY = 0;
				}
			}
			
			else if (FlowState == FlowStates.Standing)
			{				
				// Idles facing right for 2 seconds.
				if (State != States.Standing)
				{
					State = States.Standing;
					StateTime = 0;
				}

				VelocityX = 0f;

				FacesRight = true;

				if (FlowTime > 2.0f) {
					FlowState = FlowStates.Transition;
				}
			}
			else if (FlowState == FlowStates.Dash)
			{
				// The dash flow descends to the player's height, prepares, dashes past a wall, and
				// repeats until three walls have been passed.
				if (State == States.AttackDashDescending)
				{
					if (player.PositionX < PositionX) 
					{
						FacesRight = false;
					} 
					else 
					{
						FacesRight = true;
					}

					VelocityX = 0;

					// Descent stops within 20 units of player.PositionY, and that height is
					// recorded as the first lane.
					if (! NormalGravity) {
							
						VelocityY = _yVelocity * 1.5f;

						var threshold = -20f;
							
						if (PositionY > player.PositionY + threshold) {
							State = States.AttackDashPreparing;
							StateTime = 0;

							_firstDash = PositionY;
						}
					} 
					else if (NormalGravity) {
							
						VelocityY = -_yVelocity * 1.5f;
						
						var threshold = 20f;
							
						if (PositionY < player.PositionY + threshold) {
							State = States.AttackDashPreparing;
							StateTime = 0;
							
							_firstDash = PositionY;
						}
					}
				}
				else if (State == States.AttackDashPreparing)
				{
					// During preparation the boss creeps at 10 toward the player and locks the
					// dash direction. The dash starts when the preparation clip ends.
					if (PositionX < player.PositionX) {
						VelocityX = 10;
					} else {
						VelocityX = -10;
					}

					if (player.PositionX < PositionX) 
					{
						FacesRight = false;
						_dashRight = false;
					} 
					else 
					{
						FacesRight = true;
						_dashRight = true;
					}

					VelocityY = 0;

					if (_animationFinished) {
						_animationFinished = false;

						State = States.AttackDash;
						StateTime = 0;
					}
				}
				else if (State == States.AttackDash)
				{
					if (_dashRight) {
						VelocityX = this._xVelocityDash;
					} else {
						VelocityX = -this._xVelocityDash;
					}

					VelocityY = 0;

					if (!_alreadySound) 
					{
						SoundAssets.SoundAssets.PlaySound("dash");
						_alreadySound = true;
					}

					// Passing either wall counts one dash. Counts 1 and 2 reposition the boss for
					// another pass. The third places it 250 from the player vertically, at the
					// player's X, and starts WalkingDown.
					if (PositionX < xLeftBossWall || PositionX > xRightBossWall) {
						
						_dashCounts++;

						_alreadySound = false;
						
						if (_dashCounts > 2) {
							FlowState = FlowStates.WalkingDown;
							FlowTime = 0;
							_dashCounts = 0;
							
							if (!NormalGravity) {
								PositionY = player.PositionY - 250;
							} else {
								PositionY = player.PositionY + 250;
							}
							PositionX = player.PositionX;

							VelocityX = 0;

						} else {
							// The next lane is _firstDash - 12 for roll 0, _firstDash - 20 for
							// roll 1, and _firstDash for any other roll.
							var actSpot = MyRandomMovement(3);

							if (actSpot == 0) {
								PositionY = _firstDash - 12;
							} else if (actSpot == 1) {
								PositionY = _firstDash - 20;
							} else {
								PositionY = _firstDash;
							}

							// The boss restarts 10 units inside the wall on its own side of the
							// player.
							if (PositionX < player.PositionX) {
								PositionX = xLeftBossWall + 10;
							} else {
								PositionX = xRightBossWall - 10;
							}

							State = States.AttackDashPreparing;
							
						}

						
					}

				}

			}
			else if (FlowState == FlowStates.Dive)
			{
				// The dive flow rises 260 past the player's height and snaps to the player's X. It
				// then plunges at 400 while drifting 50 toward the player.
				if (State == States.AttackDiveAscending)
				{
					VelocityX = 0;

					if (!NormalGravity) {
						VelocityY = -_yVelocity;

						var threshold = -260f;

						if (PositionY < player.PositionY + threshold) {
							State = States.AttackDiveDescending;
							StateTime = 0;
							PositionX = player.PositionX;
						}
					} 

					if (NormalGravity) {
						VelocityY = _yVelocity;
						
						var threshold = 260f;
						
						if (PositionY > player.PositionY + threshold) {
							State = States.AttackDiveDescending;
							StateTime = 0;
							PositionX = player.PositionX;
						}
					}

					FacesRight = true;
				}
				else if (State == States.AttackDiveDescending)
				{
					if (PositionX - player.PositionX < 0) {
						VelocityX = 50;
					} else {
						VelocityX = -50;
					}

					VelocityY = _yVelocity * 5;

					if (NormalGravity) {
						VelocityY = -_yVelocity * 5;
					}
					

					FacesRight = true;

					if (!_alreadySound) {
						SoundAssets.SoundAssets.PlaySound("dive");
						_alreadySound = true;
					}

					// Floor contact, reported through CollidedWithFloor, wins over touching the
					// player in the same update.
					if (_collidedWithFloor)
					{
						MainGameScript2.ActivateScreenShake(0.1f,0.01f);

						State = States.AttackDiveFail;
						StateTime = 0;
						_collidedWithFloor = false;

						VelocityX = 0;

						_alreadySound = false;

					}
					else if(player.GetRectForGettingHit().Overlaps(GetRect()) && ! player.Dead)
					{
						// A catch hides and paralyses the player and returns code 5, which skips
						// the sonicBoom sound.
						State = States.AttackDiveSuccessStart;
						shotType = 5;
						StateTime = 0;

						VelocityX = 0;

						_alreadySound = false;

						player.Render = false;

						player.WasCaught = true;
						player.ActivateParalisis = true;

                    }
				}
				else if (State == States.AttackDiveSuccessStart)
				{

					VelocityX = 0;
					VelocityY = 0;

					if (_animationFinished) 
					{
						_animationFinished = false;

						State = States.AttackDiveSuccessLoop;
						StateTime = 0;
						FlowTime = 0;
					}
				}
				else if (State == States.AttackDiveSuccessLoop)
				{
					// The hold runs for 2 seconds from the end of the start clip. If WasCaught is
					// cleared elsewhere first, the player is released without damage; otherwise
					// they take 1 damage and are released.
					if (! player.WasCaught)
					{
						ReleasePlayer(player, PositionX, PositionY);

						FlowState = FlowStates.Transition;

					} else
					{
						VelocityX = 0;
						VelocityY = 0;

						if (FlowTime > 2 )
						{

							player.BeingHit(1, true);

							ReleasePlayer(player, PositionX, PositionY);

							FlowState = FlowStates.Transition;
                        }
					}
				}
				else if (State == States.AttackDiveFail)

				{
					VelocityX = 0;
					VelocityY = 0;

					// After the fail clip the boss climbs straight up for 1 second.
					if (_animationFinished) 
					{
						_animationFinished = false;

						FlowState = FlowStates.WalkingStraightUp;

						FlowTime = 0;
					}
				
				}
			}
			else if (FlowState == FlowStates.AttackDistanceA)
			{
				// Each AttackDistance flow stands facing the player and returns its code once,
				// when the clip reaches its last frame. It goes to Transition when the clip ends.
				if (State != States.AttackDistanceA)           
				{
					State = States.AttackDistanceA;
					StateTime = 0;
				}

				VelocityX = 0;

				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}

				if (Animator.CurrentFrame == Animator.CurrentClip.frames.Length - 1 && ! _alreadyShot)
				{
					shotType = 1;
					_alreadyShot = true;
				}

				if (_animationFinished) {
					_animationFinished = false;

					FlowState = FlowStates.Transition;

					_alreadyShot = false;

					StateTime = 0;
				}

			}
			else if (FlowState == FlowStates.AttackDistanceB)
			{
				// Same pattern as AttackDistanceA, with code 2.
				if (State != States.AttackDistanceB)           
				{
					State = States.AttackDistanceB;
					StateTime = 0;
				}
				
				VelocityX = 0;

				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}
				if (Animator.CurrentFrame == Animator.CurrentClip.frames.Length - 1 && ! _alreadyShot)
				{
					shotType = 2;
					_alreadyShot = true;
				}
				
				if (_animationFinished) {
					_animationFinished = false;

					
					FlowState = FlowStates.Transition;

					_alreadyShot = false;

					StateTime = 0;
				}
			}
			else if (FlowState == FlowStates.AttackDistanceC)
			{
				// Same pattern, with code 3.
				if (State != States.AttackDistanceC)           
				{
					State = States.AttackDistanceC;
					StateTime = 0;
				}

				VelocityX = 0;
				
				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}
				if (Animator.CurrentFrame == Animator.CurrentClip.frames.Length - 1 && ! _alreadyShot)
				{
					shotType = 3;
					_alreadyShot = true;

				}
				
				if (_animationFinished) {
					_animationFinished = false;
					
					
					FlowState = FlowStates.Transition;
					
					_alreadyShot = false;
					
					StateTime = 0;
				}
			}
			else if (FlowState == FlowStates.AttackDistanceD)
			{
				// Same pattern, with code 4.
				if (State != States.AttackDistanceD)           
				{
					State = States.AttackDistanceD;
					StateTime = 0;
				}
				
				VelocityX = 0;
				
				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}
				if (Animator.CurrentFrame == Animator.CurrentClip.frames.Length - 1 && ! _alreadyShot)
				{
					shotType = 4;
					_alreadyShot = true;
					
				}
				
				if (_animationFinished) {
					_animationFinished = false;
					
					
					FlowState = FlowStates.Transition;
					
					_alreadyShot = false;
					
					StateTime = 0;
				}
			}
			else if (FlowState == FlowStates.AttackDistanceCombo)
			{
				// The combo plays A, B, C and D back to back and returns codes 1 to 4. Within 130
				// units of a wall the boss walks inward; elsewhere VelocityX keeps its last value.
				if (_comboPosition == 0)
				{
					if (PositionX < xLeftBossWall + 130) {
						
						VelocityX = _xVelocity;
						
					} else if (PositionX > xRightBossWall - 130) {
						
						VelocityX = -_xVelocity;
						
					} 

					if (State != States.AttackDistanceA)           
					{
						State = States.AttackDistanceA;
						StateTime = 0;
					}
					if (Animator.CurrentFrame == Animator.CurrentClip.frames.Length - 1 && ! _alreadyShot)
					{
						shotType = 1;
						

						_alreadyShot = true;
					}
					

					if (_animationFinished) {
						_animationFinished = false;
						
						_comboPosition = 1;

						_alreadyShot = false;
					}
				}
				else if (_comboPosition == 1)
				{

					if (PositionX < xLeftBossWall + 130) {
						
						VelocityX = _xVelocity;
						
					} else if (PositionX > xRightBossWall - 130) {
						
						VelocityX = -_xVelocity;
						
					} 
					
					if (State != States.AttackDistanceB)           
					{
						State = States.AttackDistanceB;
						StateTime = 0;
					}
					if (Animator.CurrentFrame == Animator.CurrentClip.frames.Length - 1 && ! _alreadyShot)
					{
						shotType = 2;
						
						
						_alreadyShot = true;
					}
					

					if (_animationFinished) {
						_animationFinished = false;
						
						_comboPosition = 2;
						
						_alreadyShot = false;
					}
				}
				else if (_comboPosition == 2)
				{
					if (PositionX < xLeftBossWall + 130) {
						
						VelocityX = _xVelocity;
						
					} else if (PositionX > xRightBossWall - 130) {
						
						VelocityX = -_xVelocity;
						
					} 

					if (State != States.AttackDistanceC)           
					{
						State = States.AttackDistanceC;
						StateTime = 0;
					}

					if (Animator.CurrentFrame == Animator.CurrentClip.frames.Length - 1 && ! _alreadyShot)
					{
						shotType = 3;
						
						
						_alreadyShot = true;
					}
					
					if (_animationFinished) {
						_animationFinished = false;
						
						_comboPosition = 3;
						
						_alreadyShot = false;
					}
				}
				else if (_comboPosition == 3)
				{
					if (PositionX < xLeftBossWall + 130) {
						
						VelocityX = _xVelocity;
						
					} else if (PositionX > xRightBossWall - 130) {
						
						VelocityX = -_xVelocity;
						
					} 
					

					if (State != States.AttackDistanceD)           
					{
						State = States.AttackDistanceD;
						StateTime = 0;
					}

					if (Animator.CurrentFrame == Animator.CurrentClip.frames.Length - 1 && ! _alreadyShot)
					{
						shotType = 4;
						
						
						_alreadyShot = true;
					}
					

					if (_animationFinished) {
						_animationFinished = false;
						
						_comboPosition = 0;
						
						_alreadyShot = false;

						// After D, an active shield resumes Angry. This loops walks and combos
						// until AngryGetHit ends the shield phase.
						if (!_angry) {
							FlowState = FlowStates.Transition;
						} else {
							FlowState = FlowStates.Angry;
							StateTime =0;
						}
					}
				}
				
				// Facing toward the player is updated on every combo update, after the step.
				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}



			}
			else if (FlowState == FlowStates.Angry)
			{
				// The shield phase paces with the same 130-unit wall rule as the combo and faces
				// the player.
				if (PositionX < xLeftBossWall + 130) {
					
					VelocityX = _xVelocity;
					
				} else if (PositionX > xRightBossWall - 130) {
					
					VelocityX = -_xVelocity;
					
				} 

				State = States.Walking;
				if (player.PositionX < PositionX) 
				{
					FacesRight = false;
				} 
				else 
				{
					FacesRight = true;
				}

				// Since State is set to Walking just above, the combo starts once FlowTime passes
				// 4 seconds.
				if (State != States.Standing && FlowTime > 4)
				{
					FlowState = FlowStates.AttackDistanceCombo;
					FlowTime = 0;
				} else if (State == States.Standing && _animationFinished) {
					_animationFinished = false;
					FlowState = FlowStates.AttackDistanceCombo;
                    _alreadySound = false;

				}
					
			}
			else if (FlowState == FlowStates.MegaAttack)
			{
                // The mega attack flies to a camera-relative spot, charges, fires, and moves on to
                // the next spot. Spots 0 and 1 fire B (code 6), spot 2 fires A (code 7), and then
                // the index returns to 0. No step inside this flow hands back to Transition.
                if (State == States.Walking)
                {

                    
					if (_megaAttackFlow == 0)
					{

						float actualXOffSet = 62;
						float actualYOffSet = 77;

						if (NormalGravity)
						{
							actualYOffSet = -77;
						}


						MoveToMegaAttack(actualXOffSet, actualYOffSet);
						
						FacesRight = true;

						// The boss has arrived once MoveToMegaAttack has zeroed both velocities,
						// meaning it is within 1 unit on each axis.
						if (VelocityX == 0 && VelocityY == 0)
						{
							State = States.PrepareMegaAttackBStart;

							StateTime = 0;
                            
                        }
					} else if (_megaAttackFlow == 1)
					{
						
						float actualXOffSet = 371;
						float actualYOffSet = 77;

						if (NormalGravity)
						{
							actualYOffSet = -77;
						}

						
						MoveToMegaAttack(actualXOffSet, actualYOffSet);
						
						FacesRight = false;
						
						if (VelocityX == 0 && VelocityY == 0)
						{
							State = States.PrepareMegaAttackBStart;
							
							StateTime = 0;
							
						}
					} else if (_megaAttackFlow  == 2)
					{
						float actualXOffSet = 209;
						float actualYOffSet = 55;

						if (NormalGravity)
						{
							actualYOffSet = -55;
						}

						
						MoveToMegaAttack(actualXOffSet, actualYOffSet);
						
						FacesRight = true;

						if (VelocityX == 0 && VelocityY == 0)
						{
							State = States.PrepareMegaAttackAStart;
							
							StateTime = 0;
							
						}
					}
					
					
                }
                else if (State == States.PrepareMegaAttackBStart)
                {
                    if (_animationFinished)
                    {
                        _animationFinished = false;

                        
                        State = States.PrepareMegaAttackBLoop;

						StateTime = 0;
                    }
                }
                else if (State == States.PrepareMegaAttackBLoop)
                {
                    if (_animationFinished)
                    {
                        _animationFinished = false;

                        
                        State = States.MegaAttackBStart;

						StateTime = 0;
                    }
                }
                else if (State == States.MegaAttackBStart)
                {	
					
					// Screen shake is triggered on every update of the firing clips.
					MainGameScript2.ActivateScreenShake(0.1f,0.01f);
                    if (_animationFinished)
                    {
                        _animationFinished = false;

                        
                        State = States.MegaAttackBLoop;

						StateTime = 0;

						// Code 6 is returned once, as the start clip finishes.
						shotType = 6;
                    }
                }
                else if (State == States.MegaAttackBLoop)
                {
                    MainGameScript2.ActivateScreenShake(0.1f,0.01f);

                    if (_animationFinished)
                    {
                        _animationFinished = false;

                        
                        State = States.MegaAttackBFinish;

						StateTime = 0;
                    }
                }
                else if (State == States.MegaAttackBFinish)
                {
                    if (_animationFinished)
                    {
                        _animationFinished = false;

                       
                        State = States.Walking;

						StateTime = 0;
						// Moves to the next spot, so spot 1 follows spot 0 and spot 2 follows spot
						// 1.
						_megaAttackFlow += 1;
                    }
                }
                else if (State == States.PrepareMegaAttackAStart)
                {
                    if (_animationFinished)
                    {
                        _animationFinished = false;
                        
                        State = States.PrepareMegaAttackALoop;
                        
                        StateTime = 0;
                    }
                }
                else if (State == States.PrepareMegaAttackALoop)
                {
                    if (_animationFinished)
                    {
                        _animationFinished = false;
                        
                        State = States.MegaAttackAStart;
                        
                        StateTime = 0;
                    }
                }
                else if (State == States.MegaAttackAStart)
                {        
					FacesRight = true;
                    // Code 7 follows the same pattern as B, and this finish resets the spot index
                    // to 0.
                    MainGameScript2.ActivateScreenShake(0.1f,0.01f);

                    if (_animationFinished)
                    {
                        _animationFinished = false;
                        
                        
                        State = States.MegaAttackALoop;
                        
                        StateTime = 0;

						shotType = 7;

                    }
                }
                else if (State == States.MegaAttackALoop)
                {
					FacesRight = true;
                    MainGameScript2.ActivateScreenShake(0.1f,0.01f);
                    if (_animationFinished)
                    {
                        _animationFinished = false;
                        
                        
                        State = States.MegaAttackAFinish;
                        
                        StateTime = 0;
                    }
                }
                else if (State == States.MegaAttackAFinish)
                {
                    if (_animationFinished)
                    {
                       _animationFinished = false;
                        
                        
                        State = States.Walking;
                        
                        StateTime = 0;

						_megaAttackFlow = 0;
						


                        
                    }
                }

			}
			else if (FlowState == FlowStates.Die)
			{
				// Dying only stops horizontal motion and turns toward the player; VelocityY keeps
				// its last value.
				VelocityX = 0;
                if (player.PositionX < PositionX)
                {
                    FacesRight = false;
                }
                else
                {
                    FacesRight = true;
                }


			}
			else if (FlowState == FlowStates.Empty)
			{
				if (State != States.Empty)
				{
					StateTime = 0;
					State = States.Empty;
				}

				VelocityX = 0;
				VelocityY = 0;
			}
            else if (FlowState == FlowStates.Transition)
            {
                // Transition picks the next behaviour. MyRandomMovement(22) gives a base roll,
                // height checks override it, and below 6 lives the mega attack is forced.
                if (State != States.Die)
                {
                    var act = MyRandomMovement(22);

                    var thresholdA = -150f;
                    var thresholdB = -80f;

                    // Example without NormalGravity, with the player at Y = 0: PositionY below
                    // -150 forces 16 (WalkingDown), above -80 forces 15 (WalkingUp), and anything
                    // between keeps the roll. With NormalGravity the limits become +150 and +80
                    // with the comparisons reversed.
                    if (!NormalGravity)
                    {
                        if (PositionY < player.PositionY + thresholdA)
                        {
                            act = 16;
                        }
                        else if (PositionY > player.PositionY + thresholdB)
                        {
                            act = 15;
                        }
                    }
                    else
                    {
                        thresholdA = 150;
                        thresholdB = 80;

                        if (PositionY > player.PositionY + thresholdA)
                        {
                            act = 16;
                        }
                        else if (PositionY < player.PositionY + thresholdB)
                        {
                            act = 15;
                        }
                    }


					if (LifeCounter.CurrentLifes < 6)
					{
						act = 22;
					}

                    // Roll mapping: 0, 1, 18 and 19 dive, since 1 matches here before the combo
                    // test; 2 combo; 3–4 A; 5–6 B; 7–8 C; 9–10 D; 11–12 shield phase; 13, 14, 20
                    // and 21 dash; 15 up; 16 down; 17 walks left or right by the player's side; 22
                    // mega.
                    if (act == 0 || act == 1 || act == 18 || act == 19)
                    {
                        FlowState = FlowStates.Dive;

                    }
                    else if (act == 1 || act == 2)
                    {
                        FlowState = FlowStates.AttackDistanceCombo;
                    }
                    else if (act == 3 || act == 4)
                    {
                        FlowState = FlowStates.AttackDistanceA;
                    }
                    else if (act == 5 || act == 6)
                    {
                        FlowState = FlowStates.AttackDistanceB;
                    }
                    else if (act == 7 || act == 8)
                    {
                        FlowState = FlowStates.AttackDistanceC;
                    }
                    else if (act == 9 || act == 10)
                    {
                        FlowState = FlowStates.AttackDistanceD;
                    }
                    else if (act == 11 || act == 12)
                    {
                        FlowState = FlowStates.Angry;
                    }
                    else if (act == 13 || act == 14 || act == 20 || act == 21)
                    {
                        FlowState = FlowStates.Dash;
                    }
                    else if (act == 15)
                    {
                        FlowState = FlowStates.WalkingUp;
                    }
                    else if (act == 16)
                    {
                        FlowState = FlowStates.WalkingDown;
                    }
                    else if (act == 17)
                    {
                        if (PositionX - player.PositionX > 0)
                        {
                            FlowState = FlowStates.WalkingLeft;
                        }
                        else
                        {
                            FlowState = FlowStates.WalkingRight;
                        }
                    }
					else if (act == 22)
					{
						FlowState = FlowStates.MegaAttack;
					}

                    // Dash and dive set their first State here. The shield phase starts in
                    // Standing with the shield sound. FlowTime restarts for every choice.
                    if (FlowState == FlowStates.Dash)
                    {
						State = States.AttackDashDescending;
                        StateTime = 0;
                    }
                    else if (FlowState == FlowStates.Dive)
                    {
						State = States.AttackDiveAscending;
                        StateTime = 0;

                    } else if (FlowState == FlowStates.Angry)
					{
						
						_angry = true;
						State = States.Standing;
						StateTime = 0;
						VelocityX = -_xVelocity;

						SoundAssets.SoundAssets.PlaySound("activateShield");

						
					} else if (FlowState == FlowStates.AttackDistanceCombo)
					{
						VelocityX = 0;
					} else if (FlowState == FlowStates.MegaAttack)
					{
						State = States.Walking;
						StateTime = 0;
					}

                    FlowTime = 0;

                }
            }

			// FlowTime advances after the branch, so a value reset to 0 above reads delta on the
			// next update.
			FlowTime += delta;

			if (shotType > 0 && shotType != 5)
			{
				SoundAssets.SoundAssets.PlaySound("sonicBoom");
			}

			return shotType;
		}

		/// <summary>
		/// Steers toward a camera-relative spot. The X target is actualCameraX - 216 + offSetX. The
		/// Y target is actualCameraY - 120 + offSetY, or actualCameraY + 120 + offSetY under
		/// NormalGravity. Each axis moves at 150 or 80 until within 1 unit. Example: camera X 1000
		/// with offset 62 gives target 846, so at PositionX 800 VelocityX is +150.
		/// </summary>
		private void MoveToMegaAttack (float offSetX, float offSetY)
		{
			if (MainGameScript2.actualCameraX - 216 + offSetX > PositionX + 1)
			{
				
				VelocityX = _xVelocity * 3;
			}
			else if (MainGameScript2.actualCameraX - 216 + offSetX < PositionX - 1)
			{
				
				VelocityX = -_xVelocity * 3;
			}
			else
			{
				
				VelocityX = 0;
			}
			if (!NormalGravity)
			{
				if (MainGameScript2.actualCameraY - 120 + offSetY > PositionY + 1)
				{
					
					VelocityY = _yVelocity;
				}
				else if (MainGameScript2.actualCameraY - 120 + offSetY < PositionY - 1)
				{
					
					VelocityY = -_yVelocity;
				}
				else
				{
					
					VelocityY = 0;
				}
			}
			else
			{
				if (MainGameScript2.actualCameraY + 120 + offSetY < PositionY - 1)
				{
					
					VelocityY = -_yVelocity;
				}
				else if (MainGameScript2.actualCameraY + 120 + offSetY > PositionY + 1)
				{
					
					VelocityY = _yVelocity;
				}
				else
				{
					
					VelocityY = 0;
				}
			}
		}


        /// <summary>
        /// Syncs the body, wings and effect each frame. The body is first pushed to _backZ and the
        /// effect hidden. States that need it then move the body to _frontZ or show the effect, so
        /// these defaults must run before the switch.
        /// </summary>
        public override void RenderBoss(float delta, Player player)
		{

            Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _backZ);
            _effect.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _effect.transform.position.z);

            _effect.gameObject.SetActive(false);
            _effect.Sprite.FlipX = Animator.Sprite.FlipX;
            _effect.Sprite.FlipY = Animator.Sprite.FlipY;


            // Wings are re-enabled whenever State changes.
            if (State != _previousState)
            {
                _wings.gameObject.SetActive(true);
            }

			_wings.transform.position = new Vector3 (Animator.transform.position.x, Animator.transform.position.y, _wings.transform.position.z);
			_wings.Sprite.FlipX = Animator.Sprite.FlipX;
            _wings.Sprite.FlipY = Animator.Sprite.FlipY;


			// The shield effect plays ShieldStart while Standing at the start of the shield phase
			// and ShieldLoop otherwise. ToBeDeleted suppresses it.
			if (_angry && !ToBeDeleted) {
				_effect.gameObject.SetActive (true);
				
				if (State == States.Standing) {
					_effect.Play ("ShieldStart");
				} else {
					_effect.Play ("ShieldLoop");
				}
			}

            _previousState = State;
            // Each state plays its body clip and starts the matching Wings clip at the body's clip
            // time.
            switch (State)
            {
                case States.Standing:
                    Animator.Play("StandingA");
                    PlayWingsSynchronized("StandingAWings");
                    break;
                case States.Walking:
                    Animator.Play("StandingB");
                    PlayWingsSynchronized("StandingBWings");
                    break;
                case States.AttackDash:
                    Animator.Play("AttackDashAttacking");
                    PlayWingsSynchronized("AttackDashAttackingWings");
                    _effect.gameObject.SetActive(true);
                    _effect.Play("AttackDashAttackingShield");
                    break;
                case States.AttackDashDescending:
                    Animator.Play("AttackDashDescending");
                    PlayWingsSynchronized("AttackDashDescendingWings");
                    break;
                case States.AttackDashPreparing:
                    Animator.Play("AttackDashPreparing");
                    PlayWingsSynchronized("AttackDashPreparingWings");
                    break;
                case States.AttackDashStopping:
                    Animator.Play("AttackDashStopping");
                    PlayWingsSynchronized("AttackDashStoppingWings");
                    break;
                case States.AttackDistanceA:
                    Animator.Play("AttackDistanceA");
                    PlayWingsSynchronized("AttackDistanceAWings");
                    break;
                case States.AttackDistanceB:
                    Animator.Play("AttackDistanceB");
                    PlayWingsSynchronized("AttackDistanceBWings");
                    break;
                case States.AttackDistanceC:
                    Animator.Play("AttackDistanceC");
                    PlayWingsSynchronized("AttackDistanceCWings");
                    break;
                case States.AttackDistanceD:
                    Animator.Play("AttackDistanceD");
                    PlayWingsSynchronized("AttackDistanceDWings");
                    break;
                case States.AttackDiveAscending:
                    Animator.Play("AttackDiveAscending");
                    PlayWingsSynchronized("AttackDiveAscendingWings");
                    break;
                case States.AttackDiveDescending:
                    Animator.Play("AttackDiveDescendingLoop");
                    PlayWingsSynchronized("AttackDiveDescendingLoopWings");
                    break;
                case States.AttackDiveFail:
                    Animator.Play("AttackDiveFail");
                    PlayWingsSynchronized("AttackDiveFailWings");
                    break;
                // The catch clip depends on the player's attack state. With none of the four
                // listed, the previous body clip keeps playing.
                case States.AttackDiveSuccessStart:


					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);

					if (player.AttackState == Player.AttackStates.Fire)
					{
						Animator.Play("AttackDiveSuccessFullA");
					} else if (player.AttackState == Player.AttackStates.Lightning)
					{
						Animator.Play("AttackDiveSuccessFullB");
					} else if (player.AttackState == Player.AttackStates.IceFire)
					{
						Animator.Play("AttackDiveSuccessFullC");
					} else if (player.AttackState == Player.AttackStates.Dash)
					{
						Animator.Play("AttackDiveSuccessFullD");
					}
                    
                    _wings.gameObject.SetActive (false);
					break;
                case States.AttackDiveSuccessLoop:

					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
					
					if (player.AttackState == Player.AttackStates.Fire)
					{
						Animator.Play("AttackDiveSuccessLoopFullA");
					} else if (player.AttackState == Player.AttackStates.Lightning)
					{
						Animator.Play("AttackDiveSuccessLoopFullB");
					} else if (player.AttackState == Player.AttackStates.IceFire)
					{
						Animator.Play("AttackDiveSuccessLoopFullC");
					} else if (player.AttackState == Player.AttackStates.Dash)
					{
						Animator.Play("AttackDiveSuccessLoopFullD");
					}
					
					
					_wings.gameObject.SetActive (false);
					break;
                case States.Dodge:
                    Animator.Play("Dodge");
                    PlayWingsSynchronized("DodgeWings");
                    break;
               // The shield-breaking clip plays on the effect, which the _angry check above has
               // just enabled.
               case States.AngryGetHit:
                    Animator.Play("Gethit");
                    PlayWingsSynchronized("Gethit");
                    _effect.Play("ShieldBreaking");
                    break;
                // Charge and mega clips draw the body at _frontZ with the wings hidden.
                case States.PrepareMegaAttackAStart:
					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
                    Animator.Play("MegaChargeA");
					_wings.gameObject.SetActive (false);
                    break;
                case States.PrepareMegaAttackALoop:
					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
                    Animator.Play("MegaChargeALoop");
					_wings.gameObject.SetActive (false);
                    break;
                case States.PrepareMegaAttackBStart:
					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
					Animator.Play("MegaChargeB");
					_wings.gameObject.SetActive (false);
                    break;
                case States.PrepareMegaAttackBLoop:
					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
                    Animator.Play("MegaChargeBLoop");
					_wings.gameObject.SetActive (false);
                    break;
                case States.MegaAttackAStart:
					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
                    Animator.Play("MegaAttackA");
					_wings.gameObject.SetActive (false);
                    break;
                case States.MegaAttackALoop:
					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
                    Animator.Play("MegaAttackALoop");
					_wings.gameObject.SetActive (false);
                    break;
                case States.MegaAttackAFinish:

					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
                    Animator.Play("MegaAttackAFinish");
					_wings.gameObject.SetActive (false);
                    break;
                case States.MegaAttackBStart:

					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
                    Animator.Play("MegaAttackB");
					_wings.gameObject.SetActive (false);
                    break;
                case States.MegaAttackBLoop:

					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
                    Animator.Play("MegaAttackBLoop");
					_wings.gameObject.SetActive (false);
                    break;
                case States.MegaAttackBFinish:
					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
                    Animator.Play("MegaAttackBFinish");
					_wings.gameObject.SetActive (false);
                    break;



                // Dying replaces the completion callback, so _animationFinished is no longer set;
                // instead, the end of the clip moves _frontZ to -11. The blood effect follows the
                // current position, and once every particle has disappeared, State becomes
                // Nothing.
                case States.Die:
					Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _frontZ);
					Animator.Play("Dying");
					_wings.gameObject.SetActive (false);

                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                        _frontZ = -11;
                    };

                    _bloodEffect.Update(delta, PositionX, PositionY);

                    if (_bloodEffect.DisappearedCounter >= _bloodEffect.NumberOfParticles)
                    {
                        State = States.Nothing;
                    }
					break;

                case States.Empty:
                    break;
            }


		}

		/// <summary>
		/// Advances the timers read by FlowBoss and the invincibility logic, and handles
		/// visibility. While Flicker is on, body and wings are hidden for one update and shown for
		/// the next five. A Toggle of 0 hides them and resets it to 5, then the values 5 down to 1
		/// show them while counting down.
		/// </summary>
		public override void BeginUpdate (float deltaTime)
		{
			StateTime += deltaTime;
			InvincibilityTime += deltaTime;

			TimeOutOfGround += deltaTime;

			
			if (Flicker)
			{
				if (Toggle <= 0)
				{
					Animator.gameObject.SetActive(false);
					_wings.gameObject.SetActive(false);
					Toggle = 5;
				}
				else if (Toggle > 0)
				{
					Animator.gameObject.SetActive(true);
					_wings.gameObject.SetActive(true);
					Toggle--;
				}
			}
			else if (Animator != null && Render)
			{
				Animator.gameObject.SetActive(true);
				_wings.gameObject.SetActive(true);
			}

			TimeDebug += deltaTime;
		}

        /// <summary>
        /// Hides and removes the two animator clones; the body object is left in place.
        /// </summary>
        public void DeleteEffect()
        {
            _effect.gameObject.SetActive(false);
            _wings.gameObject.SetActive(false);

            DeleteThis(_effect.gameObject);
            DeleteThis(_wings.gameObject);
        }

		/// <summary>
		/// Looks up the clip through the body animator and starts the wings at the body's current
		/// clip time, so their frames line up.
		/// </summary>
		private void PlayWingsSynchronized (string clip)
		{
			tk2dSpriteAnimationClip info = Animator.GetClipByName (clip);

			_wings.Play (info, Animator.ClipTimeSeconds, tk2dSpriteAnimator.DefaultFps);
		}

		/// <summary>
		/// Written by floor collision code outside this class; see _collidedWithFloor.
		/// </summary>
		public bool CollidedWithFloor
		{
			set { _collidedWithFloor = value; }
			get { return _collidedWithFloor; }
		}
	}

}
