/*
 * Runs one boss fight as a two-level state machine. FlowBoss is called each frame: FlowState
 * selects a behaviour (walking, dashes, ball throws, lightning, explosions, an anti-potion shield,
 * and a one-time Angry combo), and State selects the step within it. RenderBoss plays the clip for
 * the current State and installs AnimationCompleted callbacks that set _animationFinished, which
 * FlowBoss reads and clears to move to the next step. When a behaviour ends it returns to
 * Transition, which picks the next one at random. FlowBoss returns an integer code for the caller,
 * zero when there is nothing to report. In New Game Plus, vertical velocities, target heights and
 * gravity are mirrored.
 */
using System;
using static Assets.Scripts.Effects;
using UnityEngine;
using Assets.Scripts.SoundAssets;


namespace Assets.Scripts.Bosses
{
    /// <summary>
    /// Every field below keeps its value across frames. Each flag is cleared by the state that
    /// consumes it, so a new state must reset any flag it relies on before it waits for that flag.
    /// </summary>
    public class ShadowDemonPrince : Boss
    {
		/// <summary>
		/// Static, so every instance shares one value.
		/// </summary>
		public static float _ballSpeed = 150;

		/// <summary>
		/// Seconds the Lightning flow stays in LightningCharge after the hand warning starts at
		/// clip frame 7; StateTime is reset at that moment, so the wait counts from there.
		/// </summary>
		public const float CHARGE_LIGHTNING = 0.7F;
		/// <summary>
		/// Seconds LightningLoop lasts, in both the Lightning flow and the Angry flow.
		/// </summary>
		public const float DO_LIGHTNING = 0.7F;

		public const float DO_DASH_BALLS = 0.4f;

        /// <summary>
        /// Compared with Animator.ClipTimeSeconds in AttackDistanceB, not with StateTime, so the
        /// wait follows the loop clip's own playback time.
        /// </summary>
        private float _waitWithBall = 0.6F; //In seconds
        /// <summary>
        /// Base dash speed. Diagonal legs scale it by 10/9 on X and 10/16 on Y: 500 gives about
        /// 555.6 horizontally and 312.5 vertically.
        /// </summary>
        private float _xVelocityDash = 500; //In pixels per second

		/// <summary>
		/// Shared one-shot flag. AttackDistanceC uses it to emit code 1 once per throw, and
		/// AttackDash uses it to play the dash sound once per leg. It is reset when each of those
		/// steps ends and in ActivateFlames.
		/// </summary>
		private bool _alreadySound = false;

		/// <summary>
		/// Hover height, recomputed at the start of every FlowBoss call: yMid + 20, or yMid - 20 in
		/// New Game Plus. Transition sends the boss back here when it drifts more than 6 units off.
		/// </summary>
		private float _goodMidY;

        /// <summary>
        /// Horizontal distance to the player, captured once when Dash begins. It sets the X
        /// amplitude of the whole swoop, so the arc does not track later player movement.
        /// </summary>
        private float _xModificator;

        /// <summary>
        /// Set only by the AnimationCompleted lambdas assigned in RenderBoss, and read and cleared
        /// in FlowBoss. Any state that waits on it must clear it on entry, or a completion left
        /// over from the previous clip advances the new state at once.
        /// </summary>
        private bool _animationFinished = false;

        /// <summary>
        /// Extra animators cloned from the boss animator in the constructor: a projectile, a shield
        /// aura, a hand cast effect and the dash warning lines. RenderBoss deactivates all of them
        /// every frame and reactivates only those the current State needs.
        /// </summary>
        private tk2dSpriteAnimator _ball, _aura, _handEffect, _dashEffect;
		/// <summary>
		/// Set when LightningCharge reaches clip frame 7. RenderBoss shows the hand warning effect
		/// only while it is true.
		/// </summary>
		private bool _activateHandEffect;
        /// <summary>
        /// Offsets from the boss position to the summoned ball, one for each combination of X and Y
        /// flip. RenderBoss picks one from the current flips.
        /// </summary>
        private Vector3 _refSpriteNormal, _refSpriteFlippedX, _refSpriteNormalFlippedY, _refSpriteFlippedXFlippedY;

		/// <summary>
		/// Limits each AttackBall clip to one throw code, emitted on clip frame 1.
		/// </summary>
		private bool _alreadyShotBall = false;

		/// <summary>
		/// Raised by ManageAntiPotions when the shield absorbs a non-dash shot. The AntiPotions
		/// flow consumes it and emits code 5.
		/// </summary>
		private bool _createPotion = false;
		/// <summary>
		/// Where the absorbed shot was, or the boss's own position for a LightningPotion. Exposed
		/// through PotionX and PotionY.
		/// </summary>
		private float _potionX, _potionY;

		/// <summary>
		/// Code-7 emissions in the current burst. Reaching 24 ends the burst.
		/// </summary>
		private int _fireBalls;
		/// <summary>
		/// Finished bursts. Its parity picks the normal or the Ice clip, and more than 3 ends the
		/// explosion cycle. It is reset on leaving the cycle and on reaching TiredInFloor.
		/// </summary>
		private int _explosions;
		/// <summary>
		/// True during the one-second pause between bursts. Emission stops while it is set, and
		/// RenderBoss stops replaying the ExplosionB clip.
		/// </summary>
		private bool _waitForNextExplosion;

		/// <summary>
		/// Time accumulated since LightningCharge passed frame 7. It is passed to PlayFrom so the
		/// hand effect keeps its progress while RenderBoss replays it each frame.
		/// </summary>
		private float _timerForHandsLightning;

		private bool _dashRight;
		/// <summary>
		/// Kind of the current dash leg, written by ManageDashVelocity: 0 horizontal, 1 vertical, 2
		/// diagonal, 3 sliding finish. RenderBoss uses it to pick the dash clip and the warning
		/// line.
		/// </summary>
		private int _dashState = 2;

		/// <summary>
		/// Index of the current SuperDash leg, 0 to 7. It becomes 8 once the last leg starts its
		/// slide, and ActivateFlames resets it to 0.
		/// </summary>
		private int _dashCounts;
		private float _firstDash;

		/// <summary>
		/// Accumulates delta during AttackDash. Each time it passes 0.1 s, code 8 is returned and
		/// it restarts.
		/// </summary>
		private float _dashBallTime;

		/// <summary>
		/// Z of the boss sprite at spawn. RenderBoss restores it every frame because
		/// AttackDashPreparing pushes the sprite to Z 12.
		/// </summary>
		private float _originalZ;

		/// <summary>
		/// Backing field for NormalGravity; the setter also flips the sprite.
		/// </summary>
		private bool _normalGravity = true;

		/// <summary>
		/// Turned on by the Angry LightningLoop and off at AttackBallExplosion. While it is on, a
		/// code 6 is emitted every 2 seconds.
		/// </summary>
		private bool _activateLightningShield;
		/// <summary>
		/// Timer shared by the Angry loop's 0.1 s emissions and the shield's 2 s emissions.
		/// </summary>
		private float _lightningAngryStateTime;
		/// <summary>
		/// Lightning codes emitted in the Angry flow. The loop stops emitting at 6, and the shield
		/// keeps going while the count is at most 11, so the combined total tops out at 12.
		/// </summary>
		private int _lightningCount;

		/// <summary>
		/// Chooses what a Walking state means inside Angry: 0 walks into the explosion bursts, 1
		/// walks to the ball-launch spot after the dash sequence.
		/// </summary>
		private int _walkingPart;

		/// <summary>
		/// Makes hard mode's Angry flow trigger only once per fight.
		/// </summary>
		private bool _superPowerDone;

        /// <summary>
        /// Trail effect on the boss animator. FlowBoss updates it every frame, and RenderBoss hides
        /// it when the Escape or Die clip completes.
        /// </summary>
        private Effects.ShadowEffect _shadowEffect;

        /// <summary>
        /// Binds to the scene object named ShadowPrince and clones its animator four times for
        /// effects. Both happen before any movement, so the object must exist in the scene.
        /// </summary>
        public ShadowDemonPrince(float startX, float startY, int maxLifes)
        {
            GameObject shadow = GameObject.Find("ShadowPrince");
            Animator = shadow.GetComponent<tk2dSpriteAnimator>();

			// Above the lower-world line plus 16, the start point is shifted by half the sprite
			// size in both axes. Otherwise X is shifted by half the width and Y only drops by 2.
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

			Animator.gameObject.SetActive(true);
			Animator.Play("Standing");

			PositionX = startX;
            PositionY = startY;
            // The hitbox is 5 units narrower than the current sprite; its height matches the
            // sprite.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = false;

            LifeCounter = new Counter(maxLifes);

            BossType = BossEnemyType.ShadowDemonPrince;

			// Saved before any render pushes Z forward, so it is the value RenderBoss restores.
			_originalZ = Animator.transform.position.z;

			// Cloned from the boss animator so it shares the same clip library. The reference clip
			// is played only so its sprite bounds can be measured just below.
			_ball = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z), Animator.transform.rotation);
			_ball.Play("AttackSummoningLoopReference");

			// The X sign is inverted for the unflipped cases and the Y sign for the flipped-Y
			// cases. For a bounds centre of (12, 8): normal (-12, 8), flipped X (12, 8), flipped Y
			// (-12, -8), both flipped (12, -8).
			_refSpriteNormal = new Vector3(-_ball.Sprite.GetBounds().center.x, _ball.Sprite.GetBounds().center.y, 0);
			_refSpriteFlippedX = new Vector3(_ball.Sprite.GetBounds().center.x, _ball.Sprite.GetBounds().center.y, 0);
			_refSpriteNormalFlippedY = new Vector3(-_ball.Sprite.GetBounds().center.x, -_ball.Sprite.GetBounds().center.y, 0);
			_refSpriteFlippedXFlippedY = new Vector3(_ball.Sprite.GetBounds().center.x, -_ball.Sprite.GetBounds().center.y, 0);

			_ball.transform.position = new Vector3(_ball.transform.position.x , _ball.transform.position.y, _ball.transform.position.z);
			
			_ball.gameObject.SetActive(false);

			// The aura, hand effect and dash warning are made the same way: cloned, set to a
			// starting clip, and left inactive until RenderBoss needs them.
			_aura = UnityEngine.Object.Instantiate(
				Animator, 
				new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z),
				Animator.transform.rotation);
			_aura.Play("5LightningShield");
			_aura.gameObject.SetActive(false);

			_handEffect = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z), Animator.transform.rotation);
			_handEffect.Play("AttackLaunchBallRightEffectA");
			_handEffect.gameObject.SetActive(false);

			_dashEffect = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z), Animator.transform.rotation);
			_dashEffect.Play("5DashWarningDiagA");
			_dashEffect.gameObject.SetActive(false);

			//---------------NEW GAME PLUS-----------------------------

			if (MainGameScript2.newGamePlusActive)
				NormalGravity = false;


			BigEnemy = false;

			// Built on the same animator that FlowBoss passes to Update each frame.
			_shadowEffect	= new ShadowEffect(Animator, 0.1f, 6, 0.5f, true);
        }

        /// <summary>
        /// Handles a player shot that overlaps the boss while it is not dying. During the
        /// anti-potion shield the shot is absorbed instead of dealing damage.
        /// </summary>
        public override void CollisionVsBossesByType(Shot shot)
        {
            if (shot.GetRect().Overlaps(GetRect()) && !Dying)
            {
				if (State == States.AntiPotions || State == States.AntiPotionsAttacking)
				{
					ManageAntiPotions(shot);
				}
				else
				{
					// A PlayerDash shot during the lightning states deals no damage.
					if (!IsLightningActiveAndPogo(shot))
					{
						BeingHit(shot);
						shot.InflictedDamage = true;
					}
				}

                // The same lightning-and-dash case also leaves the shot un-collided. Every other
                // overlapping shot is marked collided, including those the shield absorbed.
                if (!IsLightningActiveAndPogo(shot))
                    shot.Collided = true;
            }
        }

        /// <summary>
        /// Contact damage to the player, with a hitbox that depends on State. The laser check runs
        /// first and independently, so in the Angry flow a frame can hit the player both ways.
        /// </summary>
        protected override void BossCollisionBoxes(Player player)
        {
			// Laser lines are checked only during the Angry flow while the global
			// diagonal-lightning flag is set.
			if (FlowState == FlowStates.Angry && MainGameScript2._diagonalLightningActive)
				CalculateLaserCollisionPrius(player);

			// Lightning states hurt through the full hitbox and pass true as the second BeingHit
			// argument, the same value the laser check passes.
			if (State == States.LightningCharge || State == States.LightningLoop || State == States.LightningStart)
			{
				if (player.GetRectForGettingHit().Overlaps(GetRect()))
				{
					player.BeingHit(1, true);
				}
			}
			else if (State == States.Attack || State == States.PrepareAttack)
			{
				// During the Dash swoop, only the inset rectangle hurts, so grazing the sprite
				// edge is harmless.
				if (player.GetRectForGettingHit().Overlaps(GetRectSmall()))
				{
					player.BeingHit(1, false);
				}
			}
			else if (State == States.AttackDash || State == States.AttackDashDiag || State == States.AttackDashVert || State == States.AttackDashPreparing)
			{
				// During the dash states, only a 20x20 core around the position counts.
				if (player.GetRectForGettingHit().Overlaps(GetRectSuperDash()))
				{
					player.BeingHit(1, false);
				}

			}
			else if (FlowState != FlowStates.Die)
			{
				// Any other state hurts on full-body contact, except once the Die flow has begun.
				if (player.GetRectForGettingHit().Overlaps(GetRect()))
				{
					player.BeingHit(1, false);
				}
			}
        }

        /// <summary>
        /// Returns a 20x20 square centred on the position: at (100, 50) it spans x 90 to 110 and y
        /// 40 to 60.
        /// </summary>
        Rect GetRectSuperDash()
        {
            Rect rectA = new Rect();
            rectA.x = this.PositionX - 10;
            rectA.y = this.PositionY - 10;
            rectA.width = 20;
            rectA.height = 20;
            return rectA;
        }

        /// <summary>
        /// Returns the body rectangle inset by 10 on every side. Width and Height must exceed 20,
        /// or the size comes out negative.
        /// </summary>
        Rect GetRectSmall()
        {
            Rect rectA = new Rect();
            rectA.x = this.PositionX - this.Width / 2 + 10;
            rectA.y = this.PositionY - this.Height / 2 + 10;
            rectA.width = this.Width - 20;
            rectA.height = this.Height - 20;
            return rectA;
        }

        /// <summary>
        /// Tests the player against two diagonal laser lines laid across the view. Positions are
        /// measured from a corner 216 units left of and 120 units below the camera.
        /// </summary>
        private void CalculateLaserCollisionPrius(Player player)
        {
            float leftX = MainGameScript2.actualCameraX - 216;
            float downY = MainGameScript2.actualCameraY - 120;

            // The player's position in that corner-relative frame.
            float resX = player.PositionX - leftX;
            float resY = player.PositionY - downY;

            // The first line satisfies resX = 1.8 * resY. The second runs from (0, 240) with resY
            // = 240 - resX / 1.8. A hit is within 10 units, measured on X for the first line and
            // on Y for the second. For example, at resY 50 the first line sits at resX 90, so resX
            // 80 to 100 hits; at resX 180 the second line sits at resY 140, so resY 130 to 150
            // hits.
            if (Math.Abs(resX - (resY * 1.8f)) < 10 || Math.Abs(resY - 240 + (resX / 1.8f)) < 10)
            {
                player.BeingHit(1, true);
            }
        }

		/// <summary>
		/// True when the boss is in any of the three lightning states and the shot is a PlayerDash.
		/// </summary>
		private bool IsLightningActiveAndPogo(Shot shot)
		{
			return (State == States.LightningCharge || State == States.LightningLoop || State == States.LightningStart) && 
				shot.ShotType == Shot.Type.PlayerDash;
		}

		/// <summary>
		/// Absorbs a shot during the shield. Non-dash shots raise _createPotion and record a spawn
		/// point; a PlayerDash only plays the shield sound. No damage is inflicted in either case.
		/// </summary>
		private void ManageAntiPotions(Shot shot)
		{
			// Every non-dash shot is absorbed; LightningPotion shots are the only ones not
			// deleted.
			if (shot.ShotType != Shot.Type.PlayerDash)
			{
				if (shot.ShotType != Shot.Type.LightningPotion)
					shot.ToBeDeleted = true;
				_createPotion = true;
				// A LightningPotion records the boss's own position, any other shot its own
				// position.
				if (shot.ShotType != Shot.Type.LightningPotion)
				{
					_potionX = shot.PositionX;
					_potionY = shot.PositionY;
				}
				else
				{
					_potionX = this.PositionX;
					_potionY = this.PositionY;
				}
				shot.InflictedDamage = false;
			}
			else
			{
				SoundAssets.SoundAssets.PlaySound("shield");
				shot.InflictedDamage = false;
			}
		}

		/// <summary>
		/// Applies one hit, then the boss stays invincible until something clears Invincible again.
		/// A FairyDash takes two lives when the first loss leaves at least one, so 3 lives drop to
		/// 1 while 1 life drops to 0 with a single loss.
		/// </summary>
		public override void BeingHit(Shot shot)
        {
			if (!Invincible)
			{
				// These fields are set only when the boss is not invincible.
				shot.CollisionHappenedHere = true;
				SoundAssets.SoundAssets.PlaySound("bossHurt");
				Invincible = true;
				int bossDead = 0;
				if (shot.ShotType == Shot.Type.FairyDash)
				{
					bossDead = LifeCounter.LostLife();
					if (LifeCounter.CurrentLifes > 0)
						bossDead = LifeCounter.LostLife();
				}
				else
					bossDead = LifeCounter.LostLife();
				// A LostLife result of zero or less triggers Die.
				if (bossDead <= 0)
				{
					Die();
				}
				// Restarts the invincibility timer from zero for the new hit.
				InvincibilityTime = 0f;
			}
        }

        /// <summary>
        /// Advances one frame of boss logic and returns an integer code for the caller, zero when
        /// nothing is reported. While Update is false, it returns at once and FlowTime does not
        /// advance.
        /// </summary>
        public override int FlowBoss(float delta, Player player, float xLeftBossWall, float xRightBossWall, float yMid)
        {
			// Each branch overwrites this with its own code; only the last one assigned this frame
			// is returned.
			int sounds = 0;

			// StopUpdate is set to true on every call and cleared only in the Dash branch, so it
			// is false only during frames spent in Dash.
			_shadowEffect.Update(delta, Animator);
			_shadowEffect.StopUpdate = true;

            #region Flow

			// Both heights are mirrored in New Game Plus. For yMid 100, _goodMidY is 120 and
			// dashHighPosition is 45; in New Game Plus they are 80 and 155.
			_goodMidY = yMid + 20F;
			if (MainGameScript2.newGamePlusActive)
				_goodMidY = yMid - 20F;

			float dashHighPosition = yMid - 55F;
			if (MainGameScript2.newGamePlusActive)
				dashHighPosition = yMid + 55F;

			if (Update)
			{
                // Rises at a constant 100 until within 5 units of _goodMidY. The speed is not
                // reduced near the target, so arrival depends on a frame landing inside that
                // 10-unit window.
                if (FlowState == FlowStates.WalkingStraightUp)
                {
                    if (State != States.WalkingUp)
                    {
                        State = States.WalkingUp;
                        StateTime = 0;
						// Transition picks this flow only when the boss is more than 6 units on
						// the wrong side of _goodMidY, so one fixed direction is enough.
						VelocityY = 100;
						if (MainGameScript2.newGamePlusActive)
							VelocityY = -VelocityY;
                    }
                    else if (State == States.WalkingUp && Math.Abs(PositionY - _goodMidY) < 5F)
                    {
                        FlowState = FlowStates.Transition;
                        VelocityY = 0;
                    }
				}
				else if (FlowState == FlowStates.Intro)
				{
					// The Intro and Standing2 flows each hold their State for 2 seconds of
					// StateTime, then go to Transition.
					if (State != States.Intro)
					{
						State = States.Intro;
						StateTime = 0F;
					}
					else
					{
						if (StateTime > 2)
						{
							FlowState = FlowStates.Transition;
						}
					}
				}
				else if (FlowState == FlowStates.Standing2)
				{
					if (State != States.Standing2)
					{
						State = States.Standing2;
						StateTime = 0F;
					}
					else
					{
						if (StateTime > 2)
						{
							FlowState = FlowStates.Transition;
						}
					}
				}
				else if (FlowState == FlowStates.WalkingLeft)
				{
					if (State != States.Walking)
					{
						State = States.Walking;
						StateTime = 0;
					}

					FacesRight = false;
					VelocityX = -150F;

					// Ends after 2 seconds of FlowTime or once within 30 units of the left wall.
					if (FlowTime > 2F || PositionX < xLeftBossWall + 30)
					{
						FlowState = FlowStates.Transition;
						VelocityX = 0;
					}
				}
				else if (FlowState == FlowStates.WalkingRight)
                {
                    if (State != States.Walking)
                    {
                        State = States.Walking;
                        StateTime = 0;
                    }

                    FacesRight = true;
                    VelocityX = 150F;

                    // The right-hand walk also has a 2-second limit, but the wall test ends it
                    // only after the boss passes 10 units beyond the right wall.
                    if (FlowTime > 2f || PositionX > xRightBossWall + 10)
                    {
                        FlowState = FlowStates.Transition;
                        VelocityX = 0;
                    }
                }
                else if (FlowState == FlowStates.AttackDistanceA)
                {
                    // Summon-and-throw in three clips: A faces the player and waits for its clip,
                    // B waits on the loop clip's time, and C throws and then returns to
                    // Transition.
                    if (State != States.AttackDistanceA && State != States.AttackDistanceB && State != States.AttackDistanceC)
                    {
                        State = States.AttackDistanceA;
                        StateTime = 0;
						if (player.PositionX < PositionX)
						{
							FacesRight = false;
						}
						else
						{
							FacesRight = true;
						}
                    }
                    else if (State == States.AttackDistanceA)
                    {
                        // In A, RenderBoss activates the ball, which follows the hand through the
                        // flip offsets.
                        if (_animationFinished)
                        {
							State = States.AttackDistanceB;
							StateTime = 0;
                            _animationFinished = false;
                        }
                    }
                    else if (State == States.AttackDistanceB)
                    {
						// _waitWithBall is compared with the clip's own time, 0.6 s.
						if (Animator.ClipTimeSeconds > _waitWithBall)
						{
							State = States.AttackDistanceC;
							StateTime = 0;
                            _animationFinished = false;
						}
					}
                    else if (State == States.AttackDistanceC)
                    {
                        // Code 1 is emitted once, on the first frame where the end clip is at
                        // frame 0.
                        if (Animator.CurrentFrame == 0 && !_alreadySound)
                        {
							sounds = 1;
                            _alreadySound = true;
                        }

                        // The ball sprite is hidden 0.03 s into the end clip.
                        if (StateTime > 0.03f)
						{
							_ball.gameObject.SetActive(false);
						}

						if (_animationFinished)
						{
							FlowState = FlowStates.Transition;
							State = States.Walking;
							StateTime = 0;
							_alreadySound = false;
                            _animationFinished = false;
                        }
                    }
                }
                else if (FlowState == FlowStates.AttackBall)
                {
					// Five throws from the arena centre: clips A, B, C, B, A, emitting codes 2, 3,
					// 4, 3, 2. FacesRight tells the sequence whether it is on the way out or on
					// the way back.
					if (State != States.AttackBallA && State != States.AttackBallB && State != States.AttackBallC && State != States.IntroAttackBall)
					{
						State = States.IntroAttackBall;
						StateTime = 0;
					}
					else if (State == States.IntroAttackBall)
					{
						// The target is the arena centre plus 16 at dashHighPosition. Facing
						// follows which side of it the boss is on.
						if (PositionX < ((xRightBossWall - xLeftBossWall)/2 + xLeftBossWall + 16))
						{
							FacesRight = true;
						}
						else
						{
							FacesRight = false;
						}

						MoveTowardsAndStopStrict(((xRightBossWall - xLeftBossWall)/2 + xLeftBossWall + 16), dashHighPosition, false, 100, Align.center, 1F);

						// Both velocities at zero is how arrival is detected after
						// MoveTowardsAndStopStrict.
						if (VelocityX == 0 && VelocityY == 0)
						{
							State = States.AttackBallA;
							StateTime = 0;
							// Facing left marks the outward pass: A leads to B and then to C.
							FacesRight = false;
							_alreadyShotBall = false;
                            _animationFinished = false;
						}
					}
					else if (State == States.AttackBallA)
					{
						// Clip frame 1 is the release frame; the flag limits the release to one
						// per clip.
						if (!_alreadyShotBall && Animator.CurrentFrame == 1)
						{
							sounds = 2;
							_alreadyShotBall = true;
							SoundAssets.SoundAssets.PlaySound("evilCloudExplosionElement");
						}
                      
                        if (_animationFinished)
                        {
							// On the way back (facing right), A ends the whole flow.
							if (!FacesRight)
							{
								State = States.AttackBallB;
								StateTime = 0;
								_alreadyShotBall = false;
                                _animationFinished = false;
							}
							else
							{
								FlowState = FlowStates.Transition;
								State = States.Walking;
								StateTime = 0;
								_alreadyShotBall = false;
                                _animationFinished = false;
                            }
                        }
					}
					else if (State == States.AttackBallB)
					{
						if (!_alreadyShotBall && Animator.CurrentFrame == 1)
						{
							sounds = 3;
							_alreadyShotBall = true;
							SoundAssets.SoundAssets.PlaySound("evilCloudExplosionElement");
						}

						if (_animationFinished)
						{
							if (!FacesRight)
							{
								State = States.AttackBallC;
								StateTime = 0;
								_alreadyShotBall = false;
                                _animationFinished = false;
							}
							else
							{
								State = States.AttackBallA;
								StateTime = 0;
								_alreadyShotBall = false;
                                _animationFinished = false;
                            }
						}
					}
					else if (State == States.AttackBallC)
					{
						if (!_alreadyShotBall && Animator.CurrentFrame == 1)
						{
							sounds = 4;
							_alreadyShotBall = true;
							SoundAssets.SoundAssets.PlaySound("evilCloudExplosionElement");
						}

						if (_animationFinished)
						{
							State = States.AttackBallB;
							StateTime = 0;
							// C turns the sequence around by facing right, so B then leads back to
							// A.
							FacesRight = true;
							_alreadyShotBall = false;
                            _animationFinished = false;
						}
					}
                }

                #region SuperDash

                else if (FlowState == FlowStates.Dash)
				{
					// The only place the trail's StopUpdate is cleared; it is set again at the top
					// of every call.
					_shadowEffect.StopUpdate = false;

					// Swoop: a 0.5 s wind-up drifting the opposite way at one tenth of the speed,
					// then the full arc until FlowTime passes 1.5 s, about 1 s of attack.
					if (State != States.Attack && State != States.PrepareAttack)
                    {
                        State = States.PrepareAttack;
                        StateTime = 0;
                        if (player.PositionX < PositionX)
						{
                            FacesRight = false;
                        }
                        else
                        {
                            FacesRight = true;
                        }

                        // Fixed at the start of the swoop; for a distance of 100 the peak
                        // horizontal speed in the attack is 200.
                        _xModificator = Math.Abs(PositionX - player.PositionX);
                    }
                    else if (State == States.PrepareAttack)
                    {
                        if (FacesRight)
                        {
                            // Phase of a 2.5 s cycle: at StateTime 0.625 s it is a quarter turn,
                            // where sin is 1 and cos is 0.
                            float midAngle = StateTime / 2.5F;

                            float sinus = (float)Math.Sin(2 * Math.PI * midAngle);
                            float cosinus = (float)Math.Cos(2 * Math.PI * midAngle);

                            // The wind-up mirrors the attack's velocity directions at 10 percent
                            // strength: at StateTime 0, VelocityY is +21 here and -210 in the
                            // attack.
                            VelocityX = (-sinus) * _xModificator * 2 * 0.1F;
                            VelocityY = (cosinus) * 210 * 0.1F;

                            if (MainGameScript2.newGamePlusActive)
                                VelocityY = -VelocityY;
                        }
                        else
                        {
                            float midAngle = StateTime / 2.5F;

                            float sinus = (float)Math.Sin(2 * Math.PI * midAngle);
                            float cosinus = (float)Math.Cos(2 * Math.PI * midAngle);

                            VelocityX = (sinus) * _xModificator * 2 * 0.1F;
                            VelocityY = (cosinus) * 210 * 0.1F;

                            if (MainGameScript2.newGamePlusActive)
                                VelocityY = -VelocityY;
                        }

                        // StateTime restarts at zero when the attack begins, so the attack's arc
                        // starts from its own phase 0.
                        if (StateTime > 0.5)
                        {
                            VelocityX = 0;
                            VelocityY = 0;
                            State = States.Attack;
                            StateTime = 0;
                        }
                    }
                    else if (State == States.Attack)
					{
						if (FacesRight)
						{
							float midAngle = StateTime / 2.5F;

							float sinus = (float)Math.Sin(2 * Math.PI * midAngle);
							float cosinus = (float)Math.Cos(2 * Math.PI * midAngle);

							// Vertical speed starts at -210, reaches zero after 0.625 s and then
							// reverses, giving a dip and return. Horizontal speed rises toward the
							// player over the same time. New Game Plus flips the vertical part.
							VelocityX = (sinus) * _xModificator * 2;
							VelocityY = (-cosinus) * 210;

							if (MainGameScript2.newGamePlusActive)
								VelocityY = -VelocityY;
						}
						else
						{
							float midAngle = StateTime / 2.5F;

							float sinus = (float)Math.Sin(2 * Math.PI * midAngle);
							float cosinus = (float)Math.Cos(2 * Math.PI * midAngle);

							VelocityX = (-sinus) * _xModificator * 2;
							VelocityY = (-cosinus) * 210;

							if (MainGameScript2.newGamePlusActive)
								VelocityY = -VelocityY;
						}

                        // Uses FlowTime, which also counted the 0.5 s wind-up.
                        if (FlowTime > 1.5F)
                        {
							VelocityX = 0;
							VelocityY = 0;
							FlowState = FlowStates.Transition;
                        }
					}
				}

				#endregion
                else if (FlowState == FlowStates.Die)
                {
					// On stage 1 the boss escapes instead of dying: Dying and NoControl are
					// cleared and control passes to the Escape flow.
					if (MainGameScript2._stageNumberStatic == 1)
					{
						Dying = false;
						NoControl = false;
						State = States.Escape;
						FlowState = FlowStates.Escape;
						VelocityX = 150;
						VelocityY = 0;
						FacesRight = true;
						_ball.gameObject.SetActive(false);
						SoundAssets.SoundAssets.PlaySound("priusDefeat");
						player.ParalizeForBossRush();
					}
					else
					{
						// Otherwise the boss drifts at 50 units per second into a narrow height
						// band, then plays the Dying clip. Leaving the band returns it to Tired.
						player.ParalizeForBossRush();

						if (!MainGameScript2.newGamePlusActive)
							NormalGravity = true;
						else
							NormalGravity = false;

						_ball.gameObject.SetActive(false);
						VelocityX = 0;

						if (State != States.Tired && State != States.Die)
						{
							State = States.Tired;
							StateTime = 0;
						}
						else if (State == States.Tired)
						{
							if (!MainGameScript2.newGamePlusActive)
							{
								// The normal band is yMid - 58 to dashHighPosition (yMid - 55), 3
								// units wide. For yMid 100 that is 42 to 45.
								if (PositionY > dashHighPosition)
								{
									VelocityY = -50;
								}
								else if (PositionY < yMid - 58)
								{
									VelocityY = 50;
								}

								if (PositionY <= dashHighPosition && PositionY >= yMid - 58)
								{
									State = States.Die;
									_explosions = 0;
									StateTime = 0;
									VelocityY = 0;
								}
							}
							else
							{
								// The New Game Plus band is dashHighPosition + 3 to yMid + 65,
								// which is yMid + 58 to yMid + 65.
								if (PositionY < dashHighPosition + 3)
								{
									VelocityY = 50;
								}
								else if (PositionY > yMid + 65)
								{
									VelocityY = -50;
								}

								if (PositionY >= (dashHighPosition + 3) && PositionY <= yMid + 65)
								{
									State = States.Die;
									_explosions = 0;
									StateTime = 0;
									VelocityY = 0;
								}
							}
						}
						else if (State == States.Die)
						{
							// Guards against drifting out of the band after entry; the boss goes
							// back to Tired to re-centre.
							if (!MainGameScript2.newGamePlusActive)
							{
								if (PositionY > dashHighPosition || PositionY < yMid - 58)
								{
									State = States.Tired;
									StateTime = 0;
								}
							}
							else
							{
								if (PositionY < dashHighPosition + 3 || PositionY > yMid + 65)
								{
									State = States.Tired;
									StateTime = 0;
								}
							}
						}
					}
                }
                else if (FlowState == FlowStates.Escape)
                {
                    // Holds still for the first second, then rises at 100, or falls in New Game
                    // Plus. The invincibility timer and music stop are reapplied every frame.
                    if (StateTime < 1F)
                    {
                        VelocityX = 0;
                        VelocityY = 0;
                        FacesRight = true;
                        InvincibilityTime = -10;
						SoundAssets.SoundAssets.StopMusic();
                    }
                    else
                    {
                        VelocityX = 0;
                        VelocityY = +100;

						if (MainGameScript2.newGamePlusActive)
							VelocityY = -VelocityY;

						FacesRight = true;
                        InvincibilityTime = -10;
						SoundAssets.SoundAssets.StopMusic();
                    }
                }
                else if(FlowState == FlowStates.Empty)
				{
					// Parks the boss with zero velocity for as long as the flow stays Empty.
					if(State != States.Empty)
					{
						StateTime = 0;
						State = States.Empty;
					}

					VelocityX = 0;
					VelocityY = 0;
				}
				else if (FlowState == FlowStates.AntiPotions)
				{
					// A six-second shield. Each absorbed shot raises _createPotion, and this flow
					// answers with code 5 while facing the player.
					if (State != States.AntiPotions && State != States.AntiPotionsAttacking)
					{
						State = States.AntiPotions;
						StateTime = 0;
						VelocityX = 0;
						VelocityY = 0;
					}
					else if (State == States.AntiPotions)
					{
						// The first absorbed shot switches to the attacking clip. StateTime is not
						// reset, so the 6 s limit still counts from the start of the flow.
						if (_createPotion)
						{
							State = States.AntiPotionsAttacking;
							_createPotion = false;
							sounds = 5;
							_animationFinished = false;

							// The boss faces away from its own side of the player, so it turns
							// toward the player.
							if (IamToTheRightSideOf(player))
							{
								FacesRight = false;
							}
							else
							{
								FacesRight = true;
							}
						}
						if (StateTime > 6F)
						{
							State = States.Walking;
							FlowState = FlowStates.Transition;
							StateTime = 0;
						}
					}
					else if (State == States.AntiPotionsAttacking)
					{

						// Shots absorbed while the attack clip plays still emit code 5 each, but
						// do not restart the clip.
						if (_createPotion)
						{
							_createPotion = false;
							sounds = 5;
						}

                        // When the clip ends, the boss returns to the loop state without resetting
                        // StateTime.
                        if(_animationFinished)
                        {
                            State = States.AntiPotions;
                        }
                        else if (StateTime > 6F)
						{
							State = States.Walking;
							FlowState = FlowStates.Transition;
							StateTime = 0;
						}
					}
				}
				else if(FlowState == FlowStates.Lightning)
				{
					// Fly to 16 units left of the right wall at dashHighPosition, charge, strike,
					// and hold the strike for DO_LIGHTNING. Pogo dashes are ignored throughout.
					if(State != States.LightningCharge && State != States.LightningLoop && State != States.LightningStart && State != States.IntroAttackBall)
					{
						State = States.IntroAttackBall;
						StateTime = 0;
					}
					else if(State == States.IntroAttackBall)
					{
						if (PositionX < xRightBossWall - 16)
						{
							FacesRight = true;
						}
						else
						{
							FacesRight = false;
						}

						MoveTowardsAndStopStrict(xRightBossWall - 16, dashHighPosition, false, 100, Align.center, 1F);

						if (VelocityX == 0 && VelocityY == 0)
						{
							State = States.LightningCharge;
							StateTime = 0;
							FacesRight = false;
                            _animationFinished = false;
							_timerForHandsLightning = 0;
						}
					}
					else if(State == States.LightningCharge)
					{
						// Nothing advances until the charge clip reaches frame 7. The first frame
						// that does emits code 6 and restarts StateTime for the CHARGE_LIGHTNING
						// wait.
						if (Animator.CurrentFrame >= 7)
						{
							_timerForHandsLightning += delta;
							if (!_activateHandEffect)
							{
								sounds = 6;
								_activateHandEffect = true;
								StateTime = 0;
							}
							if(StateTime > CHARGE_LIGHTNING)
							{
                                _animationFinished = false;
								State = States.LightningStart;
								StateTime = 0;
								_activateHandEffect = false;
							}
						}
					}
					else if(State== States.LightningStart)
					{
                        if (_animationFinished)
						{
                            // The lightning sound plays as the start clip finishes, on the switch
                            // to the loop.
                            SoundAssets.SoundAssets.PlaySound("lightning");

                            _animationFinished = false;
							State = States.LightningLoop;
							StateTime = 0;							
						}
					}
					else if(State == States.LightningLoop)
					{
						if (StateTime > DO_LIGHTNING)
						{
							FlowState = FlowStates.Transition;
							State = States.Walking;
							StateTime = 0;
                            _animationFinished = false;
                        }
					}
				}
				else if (FlowState == FlowStates.Explosion)
				{
					// Four bursts of 24 code-7 emissions, alternating normal and Ice clips, with a
					// 1 s pause between bursts. The cycle then ends through
					// IntroAttackBallExplosion.
					if (State != States.ExplosionA && State != States.ExplosionB && State != States.IntroAttackBall && State != States.ExplosionPreparation)
					{
						State = States.IntroAttackBall;
						StateTime = 0;
                        _animationFinished = false;
						FacesRight = true;
                        
                    }
					else if (State == States.IntroAttackBall)
					{
						// IntroAttackBall is both the approach and, once _explosions exceeds 3,
						// the 2 s wind-down.
						IntroAttackBallExplosion(xRightBossWall);
					}
					else if (State == States.ExplosionPreparation)
					{
						ExplosionPreparation();
					}
					else if (State == States.ExplosionA)
					{
						if (_animationFinished)
						{
							_animationFinished = false;
							State = States.ExplosionB;
						}
					}
					else if(State == States.ExplosionB)
					{
						// ExplosionB can replace this frame's code with 7.
						sounds = ExplosionB(sounds);
					}
				}
                #region SuperDash

                else if (FlowState == FlowStates.SuperDash)
				{
					// Eight dash legs from off-screen positions, then a slide and a flame burst.
					// ActivateFlames ends the flow.
					if (State != States.AttackDash && State != States.AttackDashDiag && State != States.AttackDashVert 
						&& State != States.IntroAttackBall && 
						State != States.AttackDashPreparing && State != States.ActivateFlames)
					{
						State = States.IntroAttackBall;
						StateTime = 0;
						_firstDash = dashHighPosition;
					}
					else if (State == States.IntroAttackBall)
					{
						// The run starts at the right wall 100 above yMid, or in New Game Plus 24
						// inside the left wall 90 below yMid.
						if (!MainGameScript2.newGamePlusActive)
						{
							FacesRight = true;
							float mid = 100F;
							MoveTowardsAndStopStrict(xRightBossWall, yMid + mid, false, 100, Align.center, 1F);
						}
						else
						{
							FacesRight = false;
							float mid = 90F;
							MoveTowardsAndStopStrict(xLeftBossWall+24, yMid - mid, false, 100, Align.center, 1F);
						}

						// The wall sound plays on arrival, and the first wind-up begins.
						if (VelocityX == 0 && VelocityY == 0)
						{
							SoundAssets.SoundAssets.PlaySound("priusWall");
							State = States.AttackDashPreparing;
							StateTime = 0;
							_animationFinished = false;
						}
					}
					else if (State == States.AttackDashPreparing)
					{
						AttackDashPreparing(player);
					}
					else if (State == States.AttackDash)
					{
						sounds = AttackDash(delta, player, xLeftBossWall, xRightBossWall, yMid, sounds);
					}

					else if (State == States.ActivateFlames)
					{
						ActivateFlames();
					}
				}
				#endregion
				else if (FlowState == FlowStates.Angry)
				{
					// While the shield is up, code 6 repeats every 2 s until the count passes 11.
					if (_activateLightningShield)
					{
						_lightningAngryStateTime += delta;
						if (_lightningAngryStateTime > 2.0F)
						{
							if (_lightningCount <= 11)
							{
								_lightningCount++;
								sounds = 6;
								_lightningAngryStateTime = 0;
							}
						}
					}


					// Entry condition. Transition sets State to WalkingUp, which is not in this
					// list, so the Angry flow starts by flying to its lightning spot. A leftover
					// Walking state would instead jump straight into the explosions.
					if (State != States.Explosion && State != States.Walking && State != States.ExplosionA && State != States.ExplosionB && State != States.ExplosionPreparation && State != States.LightningStart && State != States.LightningCharge && State != States.LightningLoop
						&& State != States.IntroAttackBall && State != States.AttackDashPreparing && State != States.AttackDash && State != States.AttackDashDiag && State != States.AttackDashVert && State != States.ActivateFlames
						&& State != States.AttackBallExplosion && State != States.AttackBallExplosionPrep && State != States.Tired && State != States.TiredInFloor)
					{
						// Lightning spot: 166 units left of the right wall, at _goodMidY.
						MoveTowardsAndStopStrict(xRightBossWall - 166, _goodMidY, false, 100, Align.center, 1F);

						if (VelocityX == 0 && VelocityY == 0)
						{
							State = States.LightningCharge;
							StateTime = 0;
							_animationFinished = false;
							FacesRight = true;
						}
					}
					else if (State == States.LightningCharge)
					{
                        if (_animationFinished)
                        {
                            _animationFinished = false;
							State = States.LightningStart;
							StateTime = 0;
						}
					}
					else if (State == States.LightningStart)
					{
						if (_animationFinished)
						{
							_animationFinished = false;
							State = States.LightningLoop;
							StateTime = 0;
						}
					}
					else if (State == States.LightningLoop)
					{
						// During the loop, code 6 is emitted every 0.1 s until the count reaches
						// 6.
						_lightningAngryStateTime += delta;
						if (_lightningAngryStateTime > 0.1F)
						{
							if (_lightningCount < 6)
							{
								_lightningCount++;
								sounds = 6;
								_lightningAngryStateTime = 0;
							}
						}

						// Raises the shield that keeps firing after the loop ends.
						_activateLightningShield = true;
						if (StateTime > DO_LIGHTNING)
						{
							State = States.Walking;
							StateTime = 0;
							_animationFinished = false;
							FacesRight = true;
						}
					}
					else if (State == States.Walking && _walkingPart == 0)
					{
						// With _walkingPart 0, Walking runs the explosion approach. On arrival,
						// that helper switches _walkingPart to 1 for the later phase.
						IntroAttackBallExplosion(xRightBossWall);
					}
					else if (State == States.ExplosionPreparation)
					{
						ExplosionPreparation();
					}
					else if (State == States.ExplosionA)
					{
						if (_animationFinished)
						{
							_animationFinished = false;
							State = States.ExplosionB;
						}
					}
					else if (State == States.ExplosionB)
					{
						sounds = ExplosionB(sounds);
					}
					else if (State == States.IntroAttackBall)
					{
						// After the explosion cycle sets IntroAttackBall, the Angry flow flies to
						// the SuperDash start point and runs the same eight-leg dash.
						if (!MainGameScript2.newGamePlusActive)
						{
							FacesRight = true;
							float mid = 100F;
							MoveTowardsAndStopStrict(xRightBossWall, yMid + mid, false, 100, Align.center, 1F);
						}
						else
						{
							FacesRight = false;
							float mid = 90F;
							MoveTowardsAndStopStrict(xLeftBossWall+24, yMid - mid, false, 100, Align.center, 1F);
						}

                        if (VelocityX == 0 && VelocityY == 0)
						{
							State = States.AttackDashPreparing;
							StateTime = 0;
							_animationFinished = false;
						}
					}
					else if (State == States.AttackDashPreparing)
					{
						AttackDashPreparing(player);
					}
					else if (State == States.AttackDash)
					{
						sounds = AttackDash(delta, player, xLeftBossWall, xRightBossWall, yMid, sounds);
					}
					else if (State == States.ActivateFlames)
					{
						// In this flow ActivateFlames leaves FlowState at Angry and sets Walking,
						// which with _walkingPart 1 leads to the branch below.
						ActivateFlames();
					}
					else if (State == States.Walking && _walkingPart == 1)
					{
						// Returns to the explosion spot, 20 below _goodMidY, before the ball
						// launch.
						MoveTowardsAndStopStrict(xRightBossWall - 166, _goodMidY - 20, false, 100, Align.center, 1F);

						if (VelocityX == 0 && VelocityY == 0)
						{
							// _walkingPart goes back to 0 so a later Walking state in this flow
							// runs the explosions again.
							State = States.AttackBallExplosionPrep;
							_animationFinished = false;
							_walkingPart = 0;
						}
					}
					else if (State == States.AttackBallExplosionPrep)
					{
						if (_animationFinished)
						{
							State = States.AttackBallExplosion;
							StateTime = 0;
                            _animationFinished = false;
							// Code 9 is emitted once, as the launch clip begins.
							sounds = 9;
							SoundAssets.SoundAssets.PlaySound("evilCloudExplosionElement");
						}
					}
					else if (State == States.AttackBallExplosion)
					{
						if (_animationFinished)
						{
							// The shield drops here, ending the 2 s lightning repeats.
							State = States.Tired;
							StateTime = 0;
							_activateLightningShield = false;
						}
					}
					else if (State == States.Tired)
					{
						// Sinks at 50 units per second to dashHighPosition (rises to
						// dashHighPosition + 3 in New Game Plus), then rests in TiredInFloor.
						if (!MainGameScript2.newGamePlusActive)
						{
							VelocityY = -50;

							if (PositionY <= dashHighPosition)
							{
								State = States.TiredInFloor;
								_explosions = 0;
								StateTime = 0;
								VelocityY = 0;

							}
						}
						else
						{
							VelocityY = 50;

							if (PositionY >= dashHighPosition + 3)
							{
								State = States.TiredInFloor;
								_explosions = 0;
								StateTime = 0;
								VelocityY = 0;

							}
						}
					}
					else if (State == States.TiredInFloor && StateTime > 2F)
					{
						// After 2 s on the floor, the Angry flow ends.
						FlowState = FlowStates.Transition;
						State = States.Walking;
						_explosions = 0;
						StateTime = 0;
					}
				}
				else if(FlowState == FlowStates.Transition)
				{
					// A new flow is picked only when the boss is not dying and not under
					// NoControl.
					if (!State.Equals(States.Die) && !NoControl)
					{
						int randomNumber = -1;
						// Being off the hover height takes priority: more than 6 below _goodMidY
						// (above in New Game Plus) forces code 20, the straight climb.
						if (!MainGameScript2.newGamePlusActive && PositionY < _goodMidY - 6
							|| MainGameScript2.newGamePlusActive && PositionY > _goodMidY + 6)
						{
							randomNumber = 20;
						}
						else if (PositionX < xLeftBossWall || PositionX > xRightBossWall)
						{
							// Outside the walls, code 0 walks back toward the centre.
							randomNumber = 0;
						}
						else
						{
							if (!HardMode)
							{
								if (PositionX > xLeftBossWall + 30 && PositionX < xRightBossWall - 30)
								{
									// Outside hard mode, the centre region draws from
									// MyRandomMovement(4) and the edges from MyRandomMovement(3).
									randomNumber = MyRandomMovement(4);
								}
								else
								{
									randomNumber = MyRandomMovement(3);
								}
							}
							else
							{
								if (PositionX > xLeftBossWall + 30 && PositionX < xRightBossWall - 30)
								{
									// In hard mode's centre region, results of 3 or more are
									// shifted up by one, so code 3 (AttackDistanceA) never comes
									// from this draw.
									randomNumber = MyRandomMovement(7);
									if (randomNumber >= 3)
									{
										randomNumber++;
									}
								}
								else
								{
									randomNumber = MyRandomMovement(8);
								}

								// In hard mode, the first Transition with fewer than 11 lives
								// overrides the draw with Angry, once per fight.
								if (LifeCounter.CurrentLifes < 11 && !_superPowerDone)
								{
									randomNumber = 8;
									_superPowerDone = true;
								}
							}
						}

						// Code map: 0 walk toward centre, 1 Dash, 2 AttackBall, 3 AttackDistanceA,
						// 4 AntiPotions, 5 Lightning, 6 Explosion, 7 SuperDash, 8 Angry, 20 climb
						// to hover height.
						if (randomNumber == 0)
						{
							if (PositionX < (xRightBossWall - xLeftBossWall)/2 + xLeftBossWall)
							{
								FlowState = FlowStates.WalkingRight;
							}
							else
							{
								FlowState = FlowStates.WalkingLeft;
							}
						}
						else if (randomNumber == 1)
						{
							FlowState = FlowStates.Dash;
						}
						else if (randomNumber == 2)
						{
							FlowState = FlowStates.AttackBall;
						}
						else if (randomNumber == 3)
						{
							FlowState = FlowStates.AttackDistanceA;
						}
						else if (randomNumber == 4)
						{
							FlowState = FlowStates.AntiPotions;
						}
						else if (randomNumber == 5)
						{
							FlowState = FlowStates.Lightning;
						}
						else if (randomNumber == 6)
						{
							FlowState = FlowStates.Explosion;
						}
						else if (randomNumber == 7)
						{
							FlowState = FlowStates.SuperDash;
						}
						else if (randomNumber == 8)
						{
							FlowState = FlowStates.Angry;
							// Forces a State outside Angry's exclusion list so that flow begins
							// with its lightning approach.
							State = States.WalkingUp;
						}
						else if (randomNumber == 20)
						{
							FlowState = FlowStates.WalkingStraightUp;
						}
						// FlowTime restarts with every pick, so the timed flows measure from their
						// own start.
						FlowTime = 0;
					}
				}
			}
			else
			{
				return sounds;
			}
			// FlowTime is frozen while NoControl is set.
			if (!NoControl)
				FlowTime += delta;
            #endregion

			return sounds;
        }

		/// <summary>
		/// Shared by the Explosion and Angry flows. It keeps steering toward the explosion spot
		/// every frame and starts the preparation clip on arrival. After a full cycle (_explosions
		/// above 3), it waits 2 s of StateTime and then returns to Transition.
		/// </summary>
		private void IntroAttackBallExplosion(float xRightBossWall)
		{
			// The explosion spot is 166 units left of the right wall and 20 below _goodMidY.
			MoveTowardsAndStopStrict(xRightBossWall - 166, _goodMidY - 20, false, 100, Align.center, 1F);

			if (_explosions > 3)
			{
				if (StateTime > 2F)
				{
					FlowState = FlowStates.Transition;
					State = States.Walking;
					_explosions = 0;
					StateTime = 0;
				}
			}
			else if (VelocityX == 0 && VelocityY == 0)
			{
				State = States.ExplosionPreparation;
				_animationFinished = false;
				// In the Angry flow, arrival also moves the combo on to its second walking phase.
				if (FlowState == FlowStates.Angry)
				{
					_walkingPart = 1;
				}
			}
		}

		/// <summary>
		/// One frame of a burst. It returns 7 in place of the incoming code whenever an emission
		/// happens. After 24 emissions it either starts the 1 s pause or, after the fourth burst,
		/// ends the cycle.
		/// </summary>
		private int ExplosionB(int returnValue)
		{
			if (!_waitForNextExplosion)
			{
				// One emission per frame at most, at least 0.01 s apart. At 60 fps each frame's
				// delta exceeds 0.01, so 24 emissions take 24 frames, about 0.4 s.
				if (StateTime > 0.01F)
				{
					returnValue = 7;
					_fireBalls++;
					StateTime = 0;
				}

				if (_fireBalls >= 24)
				{
					StateTime = 0;
                    _animationFinished = false;
                    _fireBalls = 0;
					_explosions += 1;
					// _explosions counts from 0, so this is true after the fourth burst.
					if (_explosions > 3)
					{
						State = States.IntroAttackBall;
						StateTime = 0;
					}
					else
					{
						_waitForNextExplosion = true;
						StateTime = 0;
					}
				}
			}
			else
			{
				// After the pause, ExplosionA replays, and its clip parity follows the updated
				// _explosions.
				if (StateTime > 1F)
				{
					State = States.ExplosionA;
					_waitForNextExplosion = false;
                    _animationFinished = false;
                }
			}
			return returnValue;
		}

		/// <summary>
		/// Holds the facing to the right while the preparation clip plays, then starts burst clip
		/// A.
		/// </summary>
		private void ExplosionPreparation()
		{
			FacesRight = true;
            if (_animationFinished)
            {
                _animationFinished = false;
                State = States.ExplosionA;
            }
        }

		/// <summary>
		/// Wind-up before each dash leg. Vertical motion is cancelled, and the leg starts once the
		/// 5DashStart clip completes.
		/// </summary>
		private void AttackDashPreparing(Player player)
		{
			if (player.PositionX < PositionX)
			{
				_dashRight = false;
			}
			else
			{
				_dashRight = true;
			}

			// During the wind-up the facing is fixed by mode; it switches to face the player only
			// on completion.
			if (MainGameScript2.newGamePlusActive)
				FacesRight = true;
			else
				FacesRight = false;

			VelocityY = 0;

			if (_animationFinished)
			{
				if (player.PositionX < PositionX)
				{
					FacesRight = false;
				}
				else
				{
					FacesRight = true;
				}

				_animationFinished = false;
				State = States.AttackDash;
				StateTime = 0;
			}
		}

		/// <summary>
		/// One frame of a dash leg. ManageDashVelocity re-imposes the leg's velocity every frame.
		/// It returns 8 every 0.1 s of dashing, otherwise the incoming code.
		/// </summary>
		private int AttackDash(float delta,Player player,float xLeftBossWall, float xRightBossWall, float yMid, int returnValue)
		{
			ManageDashVelocity();

			// Same height formula as in FlowBoss.
			float dashHighPosition = yMid - 55F;

			if (MainGameScript2.newGamePlusActive)
				dashHighPosition = yMid + 55F;

			// The dash sound plays once per leg; the flag is re-armed when the leg exits.
			if (!_alreadySound)
			{
				SoundAssets.SoundAssets.PlaySound("dash");
				_alreadySound = true;
			}

			_dashBallTime += delta;
			if (_dashBallTime > 0.1F)
			{
				returnValue = 8;
				_dashBallTime = 0;
			}

			// The last leg does not exit off-screen. When it reaches dashHighPosition
			// (dashHighPosition + 3 in New Game Plus), it switches to the sliding finish.
			if (_dashCounts >= 7)
			{
				if (PositionY <= dashHighPosition && !MainGameScript2.newGamePlusActive || PositionY >= (dashHighPosition + 3)
					&& PositionY >= dashHighPosition && MainGameScript2.newGamePlusActive)
				{
					if (_dashState != 3)
					{
						NormalGravity = true;

						if (MainGameScript2.newGamePlusActive)
							NormalGravity = false;

						FacesRight = true;
						_dashState = 3;
						_animationFinished = false;
						// Raising the count to 8 matters: ManageDashVelocity has no case for 8, so
						// it stops overwriting velocity and the slowdown below can take effect.
						_dashCounts++;
					}
				}
				if (_dashState == 3)
				{
					VelocityY = 0;
					// Loses 5 percent per frame. From about 555.6 it drops below 10 after 79
					// frames, then flames start.
					VelocityX *= 0.95F;
					if (Math.Abs(VelocityX) < 10)
					{
						VelocityX = 0;
						State = States.ActivateFlames;
						_animationFinished = false;
					}
				}

			}
			else
			{
				// Legs 0 to 6 run for at least 1 s, then end once the boss is more than 80 units
				// past a wall or more than 200 from yMid.
				if (StateTime > 1F)
				{
					if (PositionX < xLeftBossWall - 80 || PositionX > xRightBossWall + 80
						|| PositionY > yMid + 200 || PositionY < yMid - 200)
					{
						_dashCounts++;
						_alreadySound = false;
						// The count is raised before repositioning, so the new position belongs to
						// the next leg.
						ManageDashNewPosition(player, xLeftBossWall, xRightBossWall, yMid);
						State = States.AttackDashPreparing;
						StateTime = 0;
					}
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Holds ActivateWeapon on while the flame clip plays. On completion, it resets the dash
		/// counters and flags and returns to Walking. Only SuperDash is sent to Transition; Angry
		/// keeps its FlowState.
		/// </summary>
		private void ActivateFlames()
		{
			if (!_alreadySound)
			{
				SoundAssets.SoundAssets.PlaySound("fireReboundPotion");
			}
			// Set every frame until the clip ends, then cleared in the same call that ends the
			// state.
			ActivateWeapon = true;
			if (_animationFinished)
			{
				if(FlowState == FlowStates.SuperDash)
					FlowState = FlowStates.Transition;
				_alreadySound = false;
				State = States.Walking;
				ActivateWeapon = false;
				// Resetting to 0 lets a later dash sequence start again from leg 0.
				_dashCounts = 0;
				StateTime = 0;
				_animationFinished = false;
			}
		}

		/// <summary>
		/// Teleports the boss, stopped, to the start of leg _dashCounts (1 to 7). Legs 1 and 4
		/// start in the player's column, legs 2 and 6 at the player's height, and the others at
		/// fixed points beyond the walls.
		/// </summary>
		private void ManageDashNewPosition(Player player, float xLeftBossWall, float xRightBossWall, float yMid)
		{
			VelocityX = 0;
			VelocityY = 0;

			// Leg 1 starts 250 below yMid in the player's column; ManageDashVelocity then gives it
			// +_xVelocityDash on Y.
			if (_dashCounts == 1)
			{
                PositionX = player.PositionX;
                PositionY = yMid - 250;
            }
            else if (_dashCounts == 2)
			{
				PositionX = xLeftBossWall - 100;
				PositionY = player.PositionY;
			}
			else if (_dashCounts == 3)
			{
				PositionX = xRightBossWall + 50;
				PositionY = yMid - 150;
			}
			else if (_dashCounts == 4)
			{
				PositionX = player.PositionX;
				PositionY = yMid + 250;
			}
			else if (_dashCounts == 5)
			{
				PositionX = xLeftBossWall - 50;
				PositionY = yMid - 150;
			}
			else if (_dashCounts == 6)
			{
				PositionX = xRightBossWall + 100;
				PositionY = player.PositionY;
			}
			else if (_dashCounts == 7)
			{
				// The last leg starts 50 outside the left wall, 80 above yMid, or 88 below it in
				// New Game Plus.
				if (!MainGameScript2.newGamePlusActive)
				{
					PositionX = xLeftBossWall - 50;
					PositionY = yMid + 80;
				}
				else
				{
					PositionX = xLeftBossWall - 50;
					PositionY = yMid - 88;
				}
			}
		}

		/// <summary>
		/// Velocity, facing, gravity and _dashState for each leg 0 to 7. It is applied every frame
		/// of AttackDash, and a count of 8 matches no case.
		/// </summary>
		private void ManageDashVelocity()
		{
			if (_dashCounts == 0)
			{
				if (!MainGameScript2.newGamePlusActive)
				{
					FacesRight = false;
					NormalGravity = false;
					// Diagonal components scale the base speed by 10/9 and 10/16. The gravity flip
					// mirrors the sprite to match the direction of travel.
					VelocityX = -(_xVelocityDash / 9 * 10);
					VelocityY = -(_xVelocityDash / 16 * 10);
					_dashState = 2;
				}
				else
				{
					FacesRight = true;
					NormalGravity = true;
					VelocityX = (_xVelocityDash / 9 * 10);
					VelocityY = (_xVelocityDash / 16 * 10);
					_dashState = 2;
				}
			}
			else if (_dashCounts == 1)
			{
				FacesRight = true;
				NormalGravity = true;
				VelocityX = 0;
				// Vertical legs 1 and 4 move straight along Y at full base speed, with opposite
				// signs.
				VelocityY = _xVelocityDash;
				_dashState = 1;
			}
			else if (_dashCounts == 2)
			{
				FacesRight = true;
				NormalGravity = true;
				VelocityX = _xVelocityDash;
				VelocityY = 0;
				_dashState = 0;
			}
			else if (_dashCounts == 3)
			{
				FacesRight = false;
				NormalGravity = true;
				VelocityX = -(_xVelocityDash / 9 * 10);
				VelocityY = (_xVelocityDash / 16 * 10);
				_dashState = 2;
			}
			else if (_dashCounts == 4)
			{
				FacesRight = true;
				NormalGravity = false;
				VelocityX = 0;
				VelocityY = -_xVelocityDash;
				_dashState = 1;
			}
			else if (_dashCounts == 5)
			{
				FacesRight = true;
				NormalGravity = true;
				VelocityX = (_xVelocityDash / 9 * 10);
				VelocityY = (_xVelocityDash / 16 * 10);
				_dashState = 2;
			}
			else if (_dashCounts == 6)
			{
				FacesRight = false;
				NormalGravity = true;
				VelocityX = -(_xVelocityDash / 9 * 10);
				VelocityY = 0;
				_dashState = 0;
			}
			else if (_dashCounts == 7)
			{
				// In New Game Plus, the last leg uses the same velocity as New Game Plus leg 0.
				if (!MainGameScript2.newGamePlusActive)
				{
					FacesRight = true;
					NormalGravity = false;
					VelocityX = (_xVelocityDash / 9 * 10);
					VelocityY = -(_xVelocityDash / 16 * 10);
					_dashState = 2;
				}
				else
				{
					FacesRight = true;
					NormalGravity = true;
					VelocityX = (_xVelocityDash / 9 * 10);
					VelocityY = (_xVelocityDash / 16 * 10);
					_dashState = 2;
				}
			}
		}

        /// <summary>
        /// Draws the current State. Every effect object is first deactivated and the boss Z
        /// restored, then each case reactivates what it needs and replaces
        /// Animator.AnimationCompleted with its own handler.
        /// </summary>
        public override void RenderBoss(float delta, Player player)
        {
			_aura.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.1f);
			_aura.Sprite.FlipX = Animator.Sprite.FlipX;
			_aura.Sprite.FlipY = Animator.Sprite.FlipY;
			// Effects are re-enabled per state below, so any state that does not mention them
			// leaves them hidden.
			_aura.gameObject.SetActive(false);

            _handEffect.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.1f);
            _handEffect.Sprite.FlipX = Animator.Sprite.FlipX;
            _handEffect.Sprite.FlipY = Animator.Sprite.FlipY;

			_handEffect.gameObject.SetActive(false);

			_dashEffect.gameObject.SetActive(false);
			_dashEffect.Sprite.FlipX = false;
			_dashEffect.Sprite.FlipY = false;

			// Undoes the Z of 12 that the dash wind-up sets for legs after the first.
			Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _originalZ);


			if (State == States.Angry && _activateLightningShield)
			{
				_aura.gameObject.SetActive(true);
				_aura.Play("5LightningShield");
			}

			// States without a case, such as Nothing, play no new clip.
			switch (State)
			{
				#region New Movements

                 case States.Standing:
                    Animator.Play("Standing");
                    break;
				case States.Standing2:
                    Animator.Play("FlyingA");
                    break;

				case States.Intro:
					Animator.Play("Intro");
					break;
			
				case States.PrepareAttack:
                    PlayIfLoop("LowFlyingStart");
                    break;
                case States.Attack:
                    Animator.Play("LowFlyingLoop");
                    break;
				case States.AttackDistanceA:
					Animator.Play("AttackSummoningStart");
					// These handlers only set _animationFinished; FlowBoss decides what happens
					// next.
					Animator.AnimationCompleted = (x,y) => 
					{
                        _animationFinished = true;
                    };

					// The ball starts its projectile clip, and its completion handler switches it
					// to the loop clip.
					_ball.gameObject.SetActive(true);
					_ball.Play("AttackSummoningProjectileStart");
					_ball.AnimationCompleted = BallAnimationCompleted;

					_ball.Sprite.FlipX = Animator.Sprite.FlipX;
					_ball.Sprite.FlipY = Animator.Sprite.FlipY;

					// The ball takes the boss's flips and the offset for that flip combination, so
					// it stays at the hand.
					if (_ball.Sprite.FlipX && _ball.Sprite.FlipY)
						_ball.transform.position = Animator.transform.position + _refSpriteFlippedXFlippedY;
					else if (_ball.Sprite.FlipX && !_ball.Sprite.FlipY)
						_ball.transform.position = Animator.transform.position + _refSpriteFlippedX;
					else if (!_ball.Sprite.FlipX && _ball.Sprite.FlipY)
						_ball.transform.position = Animator.transform.position + _refSpriteNormalFlippedY;
					else
						_ball.transform.position = Animator.transform.position + _refSpriteNormal;

					break;

				case States.AttackDistanceB:
					Animator.Play("AttackSummoningLoop");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };

					// In B the ball is only repositioned; its clip keeps running from A.
					_ball.Sprite.FlipX = Animator.Sprite.FlipX;
					_ball.Sprite.FlipY = Animator.Sprite.FlipY;

					if (_ball.Sprite.FlipX && _ball.Sprite.FlipY)
						_ball.transform.position = Animator.transform.position + _refSpriteFlippedXFlippedY;
					else if (_ball.Sprite.FlipX && !_ball.Sprite.FlipY)
						_ball.transform.position = Animator.transform.position + _refSpriteFlippedX;
					else if (!_ball.Sprite.FlipX && _ball.Sprite.FlipY)
						_ball.transform.position = Animator.transform.position + _refSpriteNormalFlippedY;
					else
						_ball.transform.position = Animator.transform.position + _refSpriteNormal;
					break;

				case States.AttackDistanceC:
					Animator.Play("AttackSummoningEnd");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };

					break;

				// The descending clip depends on the flow. Angry and AttackBall both use the
				// ball-launch version.
				case States.IntroAttackBall:
					if (FlowState == FlowStates.SuperDash)
					{
						Animator.Play("5DashAscending");
					}
					else if (FlowState == FlowStates.Explosion)
					{
						Animator.Play("5ExplosionDescending");
					}
					else if (FlowState == FlowStates.Lightning)
					{
						Animator.Play("5LightningDescending");
					}
					else
					{
						Animator.Play("AttackLaunchBallDescending");
					}

					break;

				case States.AttackBallA:
				    // Each throw direction pairs a body clip with a matching hand effect.
				    _handEffect.gameObject.SetActive(true);

					_handEffect.Play("AttackLaunchBallRightEffectB");

					Animator.Play("AttackLaunchBallRight");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };

					break;

				case States.AttackBallB:
					_handEffect.gameObject.SetActive(true);

					_handEffect.Play("AttackLaunchBallUpRightEffectB");

					Animator.Play("AttackLaunchBallUpRight");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };

					break;

				case States.AttackBallC:
					_handEffect.gameObject.SetActive(true);

					_handEffect.Play("AttackLaunchBallUpEffectB");

					Animator.Play("AttackLaunchBallUp");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };

					break;

				case States.WalkingUp:
					Animator.Play("FlyingA");
					break;

				case States.Walking:
					// Angry uses its explosion clip. Otherwise the front view plays when moving
					// toward the player's side, as reported by IamToTheRightSideOf, and the back
					// view plays when moving away.
					if (FlowState == FlowStates.Angry)
					{
						Animator.Play("5ExplosionDescending");
					}
					else if ((player.IamToTheRightSideOf(this) && VelocityX > 0)
						|| (!player.IamToTheRightSideOf(this) && VelocityX < 0))
						Animator.Play("FlyingBFront");
					else
						Animator.Play("FlyingBBack");
					break;

				case States.Escape:
					Animator.Play("FlyingA");
					// On completion, State becomes Nothing, which has no case, so no clip is
					// restarted and the trail is hidden.
					Animator.AnimationCompleted = (x, y) =>
					{
						State = States.Nothing;
						_shadowEffect.HideAll();
					};
					break;
				
				case States.Die:
					Animator.Play("Dying");
					Animator.AnimationCompleted = (x, y) =>
					{
						State = States.Nothing;
						_shadowEffect.HideAll();
					};
					break;


				// Both shield states show the counter-shield aura over the body clip.
				case States.AntiPotions:
					_aura.gameObject.SetActive(true);
					_aura.Play("5CounterShieldLoop");
					Animator.Play("5CounterLoop");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };
					break;

				case States.AntiPotionsAttacking:
					_aura.gameObject.SetActive(true);
					_aura.Play("5CounterShieldLoop");
					Animator.Play("5CounterEnd");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };
					break;

				case States.Tired:

					Animator.Play("5ATired");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };
					break;

				case States.TiredInFloor:
					Animator.Play("5ATiredFloor");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };
					break;


				case States.LightningCharge:
					_aura.gameObject.SetActive(true);
					if (FlowState == FlowStates.Angry)
					{
						_aura.Play("5LightningShield");
						Animator.Play("5ALightningA");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					else
					{
						if (_activateHandEffect)
						{
							_handEffect.gameObject.SetActive(true);
							// PlayFrom with the accumulated timer resumes the warning at its
							// elapsed point, even though the clip is restarted every frame.
							_handEffect.PlayFrom("5LightningEffectWarning", _timerForHandsLightning);
						}
						_aura.Play("5LightningShield");
						Animator.Play("5LightningCharge");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					break;

				case States.LightningStart:
					_aura.gameObject.SetActive(true);
					if (FlowState == FlowStates.Angry)
					{
						_aura.Play("5LightningShield");
						Animator.Play("5ALightningB");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					else
					{
						_aura.Play("5LightningShieldB");
						Animator.Play("5LightningStart");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					break;

				case States.LightningLoop:
					_aura.gameObject.SetActive(true);
					if (FlowState == FlowStates.Angry)
					{
						_aura.Play("5LightningShield");
						Animator.Play("5ALightningC");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					else
					{
						_aura.Play("5LightningShieldB");
						Animator.Play("5LightningLoop");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					break;

				case States.ExplosionPreparation:
					Animator.Play("5ExplosionJumpingAttackPreparation");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };
					break;

				case States.ExplosionA:
					// The clip is requested only until it finishes, so it is not replayed before
					// FlowBoss moves to ExplosionB.
					if (!_animationFinished)
					{
						// Even burst counts use the fire clips and odd counts the Ice clips:
						// _explosions 1 plays the Ice version.
						if (_explosions % 2 == 0)
						{
							Animator.Play("5ExplosionJumpingAttackA");
							Animator.AnimationCompleted = (x, y) =>
							{
                                _animationFinished = true;
                            };
						}
						else
						{
							Animator.Play("5ExplosionJumpingAttackIceA");
							Animator.AnimationCompleted = (x, y) =>
							{
								_animationFinished = true;
							};
						}
					}
					break;

				case States.ExplosionB:
					// No replay during the 1 s pause between bursts.
					if (!_animationFinished && !_waitForNextExplosion)
					{
						if (_explosions % 2 == 0)
						{
							Animator.Play("5ExplosionJumpingAttackB");
							Animator.AnimationCompleted = (x, y) =>
							{
                                _animationFinished = true;
                            };
						}
						else
						{
							Animator.Play("5ExplosionJumpingAttackIceB");
							Animator.AnimationCompleted = (x, y) =>
							{
								_animationFinished = true;
							};
						}
					}
					break;

				case States.AttackDashPreparing:
					// From the second leg on, the sprite moves to Z 12 while winding up; the top
					// of the next render restores it.
					if (_dashCounts > 0)
					{
						Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, 12);
					}

					Animator.Play("5DashStart");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };

					// _dashState is written only during AttackDash, so here it still holds the
					// previous leg's value. With the count checks, a warning shows during wind-up
					// only before leg 0: with state 2 from the field's starting value, or state 3
					// left over from an earlier finished sequence.
					if (_dashState == 0)
					{

						if (_dashCounts == 2 || _dashCounts == 6)
						{
							_dashEffect.transform.position = new Vector3(MainGameScript2.actualCameraX, PositionY, Animator.transform.position.z - 0.1f);
							if (!MainGameScript2.newGamePlusActive)
								_dashEffect.gameObject.SetActive(true);
							_dashEffect.Play("5DashWarningHoriz");
						}
					}
					else if (_dashState == 1)
					{
						if (_dashCounts == 1 || _dashCounts == 4)
						{
							_dashEffect.transform.position = new Vector3(PositionX, MainGameScript2.actualCameraY, Animator.transform.position.z - 0.1f);
							if (!MainGameScript2.newGamePlusActive)
								_dashEffect.gameObject.SetActive(true);
							_dashEffect.Play("5DashWarningVert");
						}
					}
					else if (_dashState == 2)
					{
						if (_dashCounts == 0 || _dashCounts == 3 || _dashCounts == 5 || _dashCounts == 7)
						{
							_dashEffect.transform.position = new Vector3(MainGameScript2.actualCameraX, MainGameScript2.actualCameraY, Animator.transform.position.z - 0.1f);
							if (!MainGameScript2.newGamePlusActive)
								_dashEffect.gameObject.SetActive(true);
							if (_dashCounts == 0)
								_dashEffect.Play("5DashWarningDiagA");
							else if (_dashCounts == 3)
								_dashEffect.Play("5DashWarningDiagB");
							else if (_dashCounts == 5)
								_dashEffect.Play("5DashWarningDiagC");
							else if (_dashCounts == 7)
								_dashEffect.Play("5DashWarningDiagD");
						}
					}
					else if (_dashState == 3)
					{
						if (_dashCounts == 0 || _dashCounts == 3 || _dashCounts == 5 || _dashCounts == 7)
						{
							_dashEffect.transform.position = new Vector3(MainGameScript2.actualCameraX, MainGameScript2.actualCameraY, Animator.transform.position.z - 0.1f);
							if (!MainGameScript2.newGamePlusActive)
								_dashEffect.gameObject.SetActive(true);
							if (_dashCounts == 0)
								_dashEffect.Play("5DashWarningDiagA");
							else if (_dashCounts == 3)
								_dashEffect.Play("5DashWarningDiagB");
							else if (_dashCounts == 5)
								_dashEffect.Play("5DashWarningDiagC");
							else if (_dashCounts == 7)
								_dashEffect.Play("5DashWarningDiagD");
						}
					}
					break;

				case States.AttackDash:
					// During the dash, _dashState matches the current leg, so each leg shows its
					// own warning (none in New Game Plus) together with its dash clip.
					if (_dashState == 0)
					{
						if (_dashCounts == 2 || _dashCounts == 6)
						{
							_dashEffect.transform.position = new Vector3(MainGameScript2.actualCameraX, PositionY, Animator.transform.position.z - 0.1f);
							if (!MainGameScript2.newGamePlusActive)
								_dashEffect.gameObject.SetActive(true);
							_dashEffect.Play("5DashWarningHoriz");
						}
						Animator.Play("5DashRightShield");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					else if (_dashState == 1)
					{
						if (_dashCounts == 1 || _dashCounts == 4)
						{
							_dashEffect.transform.position = new Vector3(PositionX, MainGameScript2.actualCameraY, Animator.transform.position.z - 0.1f);
							if (!MainGameScript2.newGamePlusActive)
								_dashEffect.gameObject.SetActive(true);
							_dashEffect.Play("5DashWarningVert");
						}
						Animator.Play("5DashUpShield");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					else if (_dashState == 2)
					{
						if (_dashCounts == 0 || _dashCounts == 3 || _dashCounts == 5 || _dashCounts == 7)
						{
							_dashEffect.transform.position = new Vector3(MainGameScript2.actualCameraX, MainGameScript2.actualCameraY, Animator.transform.position.z - 0.1f);
							if (!MainGameScript2.newGamePlusActive)
								_dashEffect.gameObject.SetActive(true);
							if (_dashCounts == 0)
								_dashEffect.Play("5DashWarningDiagA");
							else if (_dashCounts == 3)
								_dashEffect.Play("5DashWarningDiagB");
							else if (_dashCounts == 5)
								_dashEffect.Play("5DashWarningDiagC");
							else if (_dashCounts == 7)
								_dashEffect.Play("5DashWarningDiagD");
						}
						Animator.Play("5DashDiagShield");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					else if (_dashState == 3)
					{
						if (_dashCounts == 0 || _dashCounts == 3 || _dashCounts == 5 || _dashCounts == 7)
						{
							_dashEffect.transform.position = new Vector3(MainGameScript2.actualCameraX, MainGameScript2.actualCameraY, Animator.transform.position.z - 0.1f);
							if (!MainGameScript2.newGamePlusActive)
								_dashEffect.gameObject.SetActive(true);
							if (_dashCounts == 0)
								_dashEffect.Play("5DashWarningDiagA");
							else if (_dashCounts == 3)
								_dashEffect.Play("5DashWarningDiagB");
							else if (_dashCounts == 5)
								_dashEffect.Play("5DashWarningDiagC");
							else if (_dashCounts == 7)
								_dashEffect.Play("5DashWarningDiagD");
						}
						// The sliding finish after the last leg uses the count of 8, which matches
						// no warning.
						Animator.Play("5DashSlidingFinish");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					
					break;

				case States.ActivateFlames:
					// Requested only until complete, so the clip is not restarted before
					// ActivateFlames ends the state.
					if (!_animationFinished)
					{
						Animator.Play("5DashActivatingFlames");
						Animator.AnimationCompleted = (x, y) =>
						{
                            _animationFinished = true;
                        };
					}
					break;


				case States.AttackBallExplosionPrep:
					Animator.Play("5ALaunchBallsA");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };
					break;

				case States.AttackBallExplosion:
					Animator.Play("5ALaunchBallsB");
					Animator.AnimationCompleted = (x, y) =>
					{
                        _animationFinished = true;
                    };
					break;

				#endregion




			}
        }

		/// <summary>
		/// Completion handler for the ball's projectile start clip: it switches the ball to its
		/// looping clip.
		/// </summary>
		private void BallAnimationCompleted(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
		{
			x.Play("AttackSummoningProjectileLoop");
		}

		/// <summary>
		/// Returns the ball's world position, which RenderBoss keeps at the hand; the value is
		/// returned even while the ball is inactive.
		/// </summary>
		public Vector2 GetBallPosition()
		{
			return new Vector2(_ball.transform.position.x, _ball.transform.position.y);
		}


		/// <summary>
		/// Spawn point recorded by the last absorbed shot.
		/// </summary>
		public float PotionX
		{
			get { return _potionX; }
			set { _potionX = value; }
		}

		public float PotionY
		{
			get { return _potionY; }
			set { _potionY = value; }
		}


		/// <summary>
		/// Setting this also mirrors the sprite vertically: false means inverted gravity and sets
		/// FlipY.
		/// </summary>
		public override bool NormalGravity
		{
			get { return _normalGravity; }
			set
			{
				// FlipY is written only when it changes.
				bool newValue = !value;
				if (Animator.Sprite.FlipY != newValue)
				{
                    Animator.Sprite.FlipY = newValue;
				}

				_normalGravity = value;
			}

		}

    }
}
