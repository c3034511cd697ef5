/*
 * Drives a companion sprite that follows or roams near the player, charges and dashes as an
 * attack, heals and revives the player, and plays a scripted sequence against a boss. UpdateFairy
 * is the single per-frame entry point. It reads the sprite's position, picks one movement routine
 * from the current state, integrates velocity, rebuilds the dash shot and then renders.
 * Animation-complete callbacks registered in RenderFairy set _animationFinished, and the movement
 * routines read that flag on a later frame to advance the dash through start, loop and end.
 * Outside code steers behaviour mainly through State, ChargeShot, Dashing, MovingWithPlayer and
 * RevivingPlayer.
 */
using UnityEngine;
using System;

namespace Assets.Scripts
{
	public class Fairy : Character{
		
		/// <summary>
		/// Each frame, the movement routine and RenderFairy both switch on this state. Not every
		/// value has a branch in each routine; for example, Rest is only handled while moving with
		/// the player.
		/// </summary>
		public enum StateFairy{ Standing, Moving, AttackingStart, AttackingLoop, AttackingEnd, Healing, Charging, ChargingAttack, ChargingHeal, Teleport, Saving, Rest}
		public enum AttackState{NormalPotion, Lightning, IceFire, Dash}

		//fairy
		private StateFairy _state = StateFairy.Moving;
		/// <summary>
		/// Clones of the main animator used as overlay layers. _effect carries the charge, heal and
		/// saving visuals, and it and _effect2 are hidden at the start of every render.
		/// </summary>
		private tk2dSpriteAnimator _effect, _effect2, _superPower;
		private AttackState _attackState = AttackState.NormalPotion;
		public const float VELOCITY_DASH_START = 270;
		public const float CHARGE_TIME = 1.2f, CHARGE_TIME_SUPER = 5f;
		/// <summary>
		/// _partialVelocityY keeps the vertical chase speed between frames so it can decay
		/// smoothly. _sineTime is the shared phase of the bobbing motion, and _chargeShot is the
		/// charge timer compared against CHARGE_TIME and CHARGE_TIME_SUPER.
		/// </summary>
		private float _goToX, _goToY, _partialVelocityY, _partialVelocityX, _sineTime, _chargeShot, _dashingTime;
		/// <summary>
		/// Set by completion delegates in RenderFairy and cleared by the dash states when they
		/// consume it.
		/// </summary>
		private bool _dashing, _superDashing, _animationFinished;
		private Shot _fairyShot;
		private ShootDirection _dashingDirection = ShootDirection.Normal;
		/// <summary>
		/// _savingPlayerState holds 0 to 3, copied from the player's attack state in SavePlayer,
		/// and selects which saving clip RenderFairy plays.
		/// </summary>
		private int _savingState, _savingPlayerState;
		private bool _flipPlayer;
		/// <summary>
		/// Revive step 0 to 3, advanced by ManageRevivePlayer: approach, wait for waking, heal,
		/// then optionally leave.
		/// </summary>
		private int _reviveState;
		private bool _revivingPlayer, _goAwayAfterReviving;
		/// <summary>
		/// Extra horizontal speed added only on the MoveAlone path; MoveWithPlayer passes 0
		/// instead.
		/// </summary>
		private float _xModificatorForFirstStage = 100.0f;
		private bool _movingWithPlayer = true;
		private bool _fairyActivated = true;

		private Effects.ShadowEffect _shadowEffect;
		public float _fpsFairy;

		private Effects.PixelsEffect _pixelEffect;

		// Theater

		float _theaterFirstPositionX;
		/// <summary>
		/// Set once the fairy has been snapped next to the boss; afterwards its x is driven from
		/// _theaterFirstPositionX.
		/// </summary>
		bool _startedShock;

		/// <summary>
		/// Clones a template animator found in the scene by name, so the template's sprite bounds
		/// decide the start offset. Above POS_LOWER_WORLD + 16 the start point is shifted by half
		/// the sprite size on both axes; otherwise it moves half a width right and 2 units down.
		/// Width and Height are the sprite bounds shrunk by 5.
		/// </summary>
		public Fairy (float startX, float startY)
		{
			GameObject go = GameObject.Find ("Fäy");
			Animator = go.GetComponent<tk2dSpriteAnimator> ();

			if (startY > MainGameScript2.POS_LOWER_WORLD + 16.0f) {
				startX += Animator.Sprite.GetBounds ().size.x / 2.0f;
				startY += Animator.Sprite.GetBounds ().size.y / 2.0f;
			} else {
				startX += Animator.Sprite.GetBounds ().size.x / 2.0f;
				startY -= 2.0f;
			}

			Animator = GameObject.Instantiate (Animator, new Vector3 (startX, startY, Animator.transform.position.z), Animator.transform.rotation);
			Animator.gameObject.SetActive (true);
			Animator.Play ("Standing");
			_fpsFairy = Animator.ClipFps;

			// The effect clones sit at slightly different depths from the body so the layers keep
			// a fixed draw order against each other.
			_effect = GameObject.Instantiate (Animator, new Vector3(startX, startY, Animator.transform.position.z - 0.01f), Animator.transform.rotation);
			_effect.gameObject.SetActive (false);

			_effect2 = GameObject.Instantiate (Animator, new Vector3(startX, startY, Animator.transform.position.z - 0.02f), Animator.transform.rotation);
			_effect2.gameObject.SetActive (false);

			_superPower = GameObject.Instantiate (Animator, new Vector3(startX, startY, -9.0f), Animator.transform.rotation);
			_superPower.Play ("SuperAttack");
			_superPower.gameObject.SetActive (false);

			PositionX = startX;
			PositionY = startY;
			Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5.0f;
			Height = Animator.Sprite.CurrentSprite.GetBounds().size.y - 5.0f;
			FacesRight = true;	

			_pixelEffect = new Effects.PixelsEffect ("WhitePixel", Animator, 5, 40.0f, 0.97f, 2.0f, 0, 0.98f, 2.0f, 2.2f, true, true, false);
			_pixelEffect.PixelColor = NESColors.White;
		}

		public int FairyDashNumber{ get; set;}

		public float RestTime{ get; set;}

		/// <summary>
		/// Order matters here: position is read back from the transform before movement and written
		/// back after integration. This means anything that moved the transform in between is
		/// picked up, and RenderFairy sees the final state for this frame.
		/// </summary>
		public void UpdateFairy(float deltaTime, Player player, Assets.Scripts.Bosses.Boss boss)
		{
			BeginUpdate (deltaTime);

			PositionX = Animator.transform.position.x;
			PositionY = Animator.transform.position.y;

			// The pixel particles drift toward the player's current "up", so they flip when
			// gravity is reversed.
			if (player.NormalGravity)
			{
				_pixelEffect.GoUp = true;
			}
			else
			{
				_pixelEffect.GoUp = false;
			}

			_pixelEffect.Update (deltaTime, PositionX, PositionY);

			// While the global stop-dashing flag is set, normal movement is skipped entirely and
			// only the boss sequence runs.
			if (!MainGameScript2.fairyStopDashing)
			{
				if (!_revivingPlayer) {
					if (_movingWithPlayer) {
						MoveWithPlayer (deltaTime, player);
					} else {
						MoveAlone (deltaTime, player);
					}
				} else {
					ManageRevivePlayer (deltaTime, player);
				}
			}
			else
			{
				DoSuperBadukTheater (deltaTime, player, boss);
			}

			// Simple Euler step; every movement routine only sets velocity and relies on this line
			// to move.
			PositionX += VelocityX * deltaTime;
			PositionY += VelocityY * deltaTime;

			ManageFairyDash (deltaTime);

			Animator.transform.position = new Vector3 (PositionX, PositionY, Animator.transform.position.z);
			RenderFairy ();
		}

		/// <summary>
		/// Scripted boss encounter. The start animation leads into the loop state. The first time
		/// the fairy is within 200 units of the boss, it snaps to 150 units left of it, stops, and
		/// remembers that x. On later frames it follows that x minus the boss's
		/// TheaterSceneMoveInX, with the damage flag on. Nothing happens when boss is null.
		/// </summary>
		void DoSuperBadukTheater (float deltaTime, Player player, Assets.Scripts.Bosses.Boss boss)
		{
			if (boss != null)
			{
				if (State == StateFairy.AttackingStart)
				{
					MainGameScript2.fairyDoesDamage = false;

					if (_animationFinished)
					{
						State = StateFairy.AttackingLoop;
					}
				}
				else if (State == StateFairy.AttackingLoop)
				{
					if (Math.Abs (boss.PositionX - PositionX) < 200 && !_startedShock)
					{
						MainGameScript2.fairyDoesDamage = false;
						PositionX = boss.PositionX - 150;
						_theaterFirstPositionX = PositionX;
						VelocityX = 0;
						VelocityY = 0;
						_startedShock = true;
					}
					else if (_startedShock)
					{
						MainGameScript2.fairyDoesDamage = true;
						PositionX = _theaterFirstPositionX - boss.TheaterSceneMoveInX; 
					}
				}
			}
		}

		/// <summary>
		/// A fresh Shot is built every frame while dashing, so FairyShot always reflects the
		/// current position and facing. When not dashing, the previous shot is left in place and
		/// only the shadow effect, if any, is hidden.
		/// </summary>
		void ManageFairyDash(float deltaTime)
		{
			if (_dashing)
			{
				Shot shot = new Shot (Animator, FacesRight, NormalGravity, PositionX, PositionY);
				shot.PositionX = PositionX;
				shot.PositionY = PositionY;
				shot.ShotType = Shot.Type.FairyDash;
				shot.UseNotCenteredShot = true;
				shot.TypeOfDashPublic = Shot.TypeOfDash.Fairy;
				shot.FairyIndex = FairyDashNumber;

				shot.InflictedDamagePosition = CalculateInflictedDamagePosition ();

				_fairyShot = shot;
			}
			else
			{
				if (_shadowEffect != null)
				{
					_shadowEffect.HideAll ();
				}
			}
		}

		/// <summary>
		/// The hit point sits 32 units ahead in the direction of horizontal travel. For example,
		/// PositionX 100 with VelocityX -405 gives x = 68; with VelocityX 0 it stays at 100.
		/// </summary>
		Vector2 CalculateInflictedDamagePosition()
		{
			float x = PositionX;
			float y = PositionY;

			if (VelocityX > 0)
			{
				x += 32.0f;
			}
			else if (VelocityX < 0)
			{
				x -= 32.0f;
			}

			return new Vector2 (x, y);
		} 

		/// <summary>
		/// State machine run instead of normal movement while _revivingPlayer is set; the player is
		/// held in place by zeroing its velocity in steps 0 to 2. Step 0 flies to just above the
		/// player (below it under reversed gravity) and advances once MoveTowardsAndStopStrict has
		/// stopped the fairy. Step 1 waits for the player to be Waking, then starts the heal. Step
		/// 2 waits for the player to clear BeingRevived, then restores full lives.
		/// </summary>
		private void ManageRevivePlayer(float deltaTime, Player player)
		{
			if (_reviveState == 0)
			{
				player.VelocityX = 0;
				player.VelocityY = 0;
				player.ApplyGravityForPlayer = false;

				float x = player.PositionX;
				float y = player.PositionY + 10;

				if (!NormalGravity)
				{
					y = player.PositionY - 20;
				}
				
				MoveTowardsAndStopStrict(x, y, false, 200.0f, Character.Align.center, 5.0f);

				// Exact zero is used as the "arrived" signal, so this depends on the move helper
				// setting velocity to exactly 0 when it stops.
				if (VelocityX == 0 && VelocityY == 0)
				{
					_reviveState = 1;
				}
			}
			else if (_reviveState == 1)
			{
				player.VelocityX = 0;
				player.VelocityY = 0;

				if(player.PlayerState == Player.PlayerStates.Waking)
				{ 
					player.WaitForReviving = false;
					player.BeingRevived = true;
					_state = StateFairy.ChargingHeal;

					SoundAssets.SoundAssets.PlaySoundFairy ("healingLong", 1);

					_reviveState = 2;
				}
			}
			else if (_reviveState == 2)
			{
				player.VelocityX = 0;
				player.VelocityY = 0;

				if (!player.BeingRevived)
				{
					SoundAssets.SoundAssets.StopSoundFairy("healingLong");
					_reviveState = 3;
					_state = StateFairy.Moving;

					SoundAssets.SoundAssets.PlaySound("gainLifePlayer");

					player.LifeCounter.CurrentLifes = player.LifeCounter.MaxLifes;
					// If GoAwayAfterReviving is false, the revive ends here and the fairy goes
					// back to normal movement on the next frame.
					player.InvincibilityTime = -10.0f;

					if (!_goAwayAfterReviving)
					{
						_reviveState = 0;
						_revivingPlayer = false;
					}
				}
			}
			else if (_reviveState == 3)
			{
				// Step 3 only runs when leaving was requested. The fairy heads 500 units right of
				// the player and up (down under reversed gravity), and marks itself ToBeDeleted
				// once more than 300 units away horizontally.
				if (player.PlayerState != Player.PlayerStates.Waking)
				{
					if (_goAwayAfterReviving)
					{
						float heightToGo = 200.0f;

						if (!player.NormalGravity)
						{
							heightToGo = -heightToGo;
						}

						MoveTowards (player.PositionX + 500.0f, player.PositionY + heightToGo, false, 200.0f, Character.Align.center);

						if (Math.Abs (player.PositionX - PositionX) > 300)
						{
							ToBeDeleted = true;
							_revivingPlayer = false;
							_reviveState = 0;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same state handling as MoveWithPlayer, but it aims at the fixed point _goToX/_goToY
		/// instead of the player. It adds _xModificatorForFirstStage to the horizontal speed and
		/// has no Rest branch.
		/// </summary>
		private void MoveAlone(float deltaTime, Player player)
		{
			//MOVING
			if (_state == StateFairy.Moving) {
				fairyMovement(_goToX, _goToY, deltaTime, _xModificatorForFirstStage);
				if(_chargeShot > 0.2f) { 
					_state = StateFairy.Charging;
				}
				else if (_chargeShot == 0)
				{
					_state = StateFairy.Moving;
				}

			}
			//CHARGING
			else if (_state == StateFairy.Charging) {
				FacesRight = player.FacesRight;
				fairyMovementInCharge(_goToX, _goToY, 0, deltaTime);
			}
			//CHARGING HEAL
			else if (_state == StateFairy.ChargingHeal || _state == StateFairy.Teleport) {
				FacesRight = player.FacesRight;
				float xToGo = 0;

				if (player.NormalGravity)
				{
					// Despite its name, xToGo is the vertical target, passed as the y argument
					// below: 10 under the point with normal gravity, 10 above it otherwise.
					xToGo = _goToY - 10;
				}
				else
				{
					xToGo = _goToY + 10;
				}

				MoveTowardsAndStop (_goToX, xToGo, false, 50.0f, Align.center);
			}
			//HEALING
			else if (_state == StateFairy.Healing) {
				fairyMovement(_goToX, _goToY, deltaTime, _xModificatorForFirstStage);
			}
			//STANDING
			else if (_state == StateFairy.Standing) {
				_state = StateFairy.Moving; 
			}
			//DASH START
			else if (_state == StateFairy.AttackingStart) {
				// The three dash phases run at 270, 405 and then 135 in the facing direction, each
				// ending when its animation completes. The end phase returns to Moving and clears
				// _dashing.
				if (FacesRight) {
					VelocityX = VELOCITY_DASH_START;
				} else {
					VelocityX = -VELOCITY_DASH_START;
				}
				if (_animationFinished) {
					_animationFinished = false;
					_state = StateFairy.AttackingLoop;
				}
			}
			//DASH LOOP
			else if (_state == StateFairy.AttackingLoop) {
				if (FacesRight) {
					VelocityX = 405;
				} else {
					VelocityX = -405;
				}
				if (_animationFinished) {
					_animationFinished = false;
					_state = StateFairy.AttackingEnd;
				}
			}
			//DASH END
			else if (_state == StateFairy.AttackingEnd) {
				if (FacesRight) {
					VelocityX = 135;
				} else {
					VelocityX = -135;
				}
				if (_animationFinished) {
					_animationFinished = false;
					_state = StateFairy.Moving;
					_dashing = false;
				}
			}
			//REVIVE PLAYER BY POTION
			else if (_state == StateFairy.Saving) {
				SavePlayer (player);
			}
		}
			
		private void MoveWithPlayer(float deltaTime, Player player)
		{
			//MOVING
			if (_state == StateFairy.Moving) {
				fairyMovement(player.PositionX, player.PositionY, deltaTime, 0);
				if(_chargeShot > 0.2f) { 
					_state = StateFairy.Charging;
				}
				else if (_chargeShot == 0) {
					_state = StateFairy.Moving;
				}
			}
			//CHARGING
			else if (_state == StateFairy.Charging) {
				FacesRight = player.FacesRight;
				if (FacesRight) {
					fairyMovementInCharge(player.PositionX + player.Width / 2, player.PositionY, player.VelocityX, deltaTime);
				} else {
					fairyMovementInCharge(player.PositionX - player.Width / 2, player.PositionY, player.VelocityX, deltaTime);
				}

				// Once ChargeShot drops back to exactly 0, the fairy returns to Moving; while it
				// stays positive, it keeps charging.
				if(_chargeShot > CHARGE_TIME) { 
					_state = StateFairy.Charging;
				}
				else if (_chargeShot == 0)
				{
					_state = StateFairy.Moving;
				}
			}
			//CHARGING HEAL
			else if (_state == StateFairy.ChargingHeal || _state == StateFairy.Teleport) {
				FacesRight = player.FacesRight;

				float xToGo = 0;

				if (player.NormalGravity)
				{
					xToGo = player.PositionY + 20;
				}
				else
				{
					xToGo = player.PositionY - 10;
				}

				MoveTowardsAndStop (player.PositionX, xToGo, false, 50.0f, Align.center);
			}
			//HEALING
			else if (_state == StateFairy.Healing) {
				fairyMovement(player.PositionX, player.PositionY, deltaTime, 0);
			}
			//STANDING
			else if (_state == StateFairy.Standing) {
				_state = StateFairy.Moving; 
			}
			//DASH START
			else if (_state == StateFairy.AttackingStart) {
				if (FacesRight) {
					VelocityX = VELOCITY_DASH_START;
				} else {
					VelocityX = -VELOCITY_DASH_START;
				}
				if (_animationFinished) {
					_animationFinished = false;
					_state = StateFairy.AttackingLoop;
				}
			}
			//DASH LOOP
			else if (_state == StateFairy.AttackingLoop) {
				if (FacesRight) {
					VelocityX = 405;
				} else {
					VelocityX = -405;
				}
				if (_animationFinished) {
					_animationFinished = false;
					_state = StateFairy.AttackingEnd;
				}
			}
			//DASH END
			else if (_state == StateFairy.AttackingEnd) {
				if (FacesRight) {
					VelocityX = 135;
				} else {
					VelocityX = -135;
				}
				if (_animationFinished) {
					_animationFinished = false;
					_state = StateFairy.Moving;
					_dashing = false;
				}
			}
			//REVIVE PLAYER BY POTION
			else if (_state == StateFairy.Saving) {
				SavePlayer (player);
			}
			else if (_state == StateFairy.Rest)
			{
				RestTime += deltaTime;

				if (RestTime < 2.0f)
				{
					if (player.NormalGravity)
					{
						VelocityY = 10;
					}
					else
					{
						VelocityY = -10;
					}
				}
				else if (RestTime > 2.0f)
				{
					FacesRight = player.FacesRight;

					float xToGo = 0;
					float yToGo = 0;

					if (player.FacesRight)
					{
						xToGo = player.PositionX - 8.0f;
					}
					else
					{
						xToGo = player.PositionX + 8.0f;
					}

					if (player.NormalGravity)
					{
						yToGo = player.PositionY + 5.0f;
					}
					else
					{
						yToGo = player.PositionY - 5.0f;
					}

					MoveTowardsAndStopFairy (xToGo, yToGo, false, 50f, Character.Align.center);
				}
			}
		}

		/// <summary>
		/// Pushes the fairy left and vertically away. It goes downward when its bottom edge is
		/// below POS_LOWER_WORLD, and _flipPlayer then tells RenderFairy to flip the saving effect
		/// vertically. It also freezes the player's gravity and records which attack-state clip to
		/// use.
		/// </summary>
		private void SavePlayer(Player player)
		{
			VelocityX = -100;

			if (PositionY - Height / 2 < MainGameScript2.POS_LOWER_WORLD) {
				VelocityY = -100;
				_flipPlayer = true;
			} else {
				VelocityY = 100;
				_flipPlayer = false;
			}

			player.ApplyGravityForPlayer = false;
			player.VelocityY = 0;

			if (player.AttackState == Player.AttackStates.Normal) {
				_savingPlayerState = 0;
			} else if (player.AttackState == Player.AttackStates.Lightning) {
				_savingPlayerState = 1;
			} else if (player.AttackState == Player.AttackStates.IceFire) {
				_savingPlayerState = 2;
			} else if (player.AttackState == Player.AttackStates.Dash) {
				_savingPlayerState = 3;
			}
		}

		/// <summary>
		/// Keeps the fairy about 6 units in front of the target on the facing side. It dashes
		/// toward that point at 250, backs off at 200 once more than 10 units past it, and
		/// otherwise copies the supplied velocity so it moves in step with the player.
		/// </summary>
		private void fairyMovementInCharge (float xRef, float yRef, float velocityX, float deltaTime)
		{
			float xSinus = 0;

			// The phase advances by half of deltaTime, so sin(2π·t) repeats every 2 seconds of
			// game time.
			xSinus = (float)Math.Sin(2 * Math.PI * _sineTime);
			_sineTime += deltaTime / 2;



			// This reduces to 5·sin, a smaller bob than the 20·sin used in fairyMovement.
			float xSinCalculated = 20 * xSinus - 15 * xSinus;

			if (FacesRight)
			{
				if (xRef + 6.0f - PositionX > 0)
				{
					VelocityX = 250f;
				}
				else if (xRef + 6.0f - PositionX < -10)
				{
					VelocityX = -200f;
				}
				else 
				{
					VelocityX = velocityX;
				}
			}
			else if (!FacesRight)
			{
				if (xRef - 6.0f - PositionX < 0)
				{
					VelocityX = -250f;
				}
				else if (xRef - 6.0f - PositionX > 10)
				{
					VelocityX = 200f;
				}
				else
				{
					VelocityX = velocityX;
				}
			}

			// The vertical chase is ±120 beyond a 5-unit band and decays by 0.8 per frame inside
			// it. The speed is tripled beyond 140 units and scaled by 1.4 beyond 70.
			if (Math.Abs(yRef - PositionY) > 0)
			{
				if (yRef - PositionY > 5)
				{
					_partialVelocityY = 120;
				}
				else if (yRef - PositionY < -5)
				{
					_partialVelocityY = -120;
				}
				else 
				{
					_partialVelocityY *= 0.8f;
				}

				if (Math.Abs(yRef - PositionY) > 140)
				{
					_partialVelocityY *= 3;
				}
				else if (Math.Abs(yRef - PositionY) > 70)
				{
					_partialVelocityY *= 1.4f;
				}
			}
			else
			{
				_partialVelocityY *= 1f;
			}

			VelocityY = _partialVelocityY + xSinCalculated;
		}
		/// <summary>
		/// Loose follow with a dead zone. Beyond 26 units horizontally the speed is 100, or 130
		/// beyond 70, plus the bob term times CHARGE_TIME and then plus xModificator away from
		/// zero. Inside the zone the speed decays by 0.95 per frame and snaps to 0 below 20.
		/// Example: target 80 units right with xModificator 100 and sine at 0 gives 100·1.3 + 100 =
		/// 230.
		/// </summary>
		private void fairyMovement (float xRef, float yRef, float deltaTime, float xModificator)
		{
			float xSinus = 0;

			xSinus = (float)Math.Sin(2 * Math.PI * _sineTime);
			_sineTime += deltaTime / 2;

			float xSinCalculated = 20 * xSinus;

			if (Math.Abs (xRef - PositionX) > 26) {
				if (xRef - PositionX > 0) {
					VelocityX = 100;
				} else {
					VelocityX = -100;
				}

				if (Math.Abs (xRef - PositionX) > 70) {
					VelocityX *= 1.3f;
				}

				VelocityX += xSinCalculated * CHARGE_TIME;

				if (VelocityX > 0) {
					VelocityX += xModificator;
				} else {
					VelocityX -= xModificator;
				}
			} else {
				VelocityX *= 0.95f;

				if (VelocityX < 20 && VelocityX > -20) {
					VelocityX = 0;
				}
			}

			// The vertical chase is ±70 beyond 30 units, tripled beyond 140 and scaled by 1.2
			// beyond 70. Inside 30 units it decays by 0.95 per frame, and the 20·sin bob is always
			// added on top.
			if (Math.Abs (yRef - PositionY) > 30) {
				if (yRef - PositionY > 0) {
					_partialVelocityY = 70f;
				} else if (yRef - PositionY < 0) {
					_partialVelocityY = -70f;
				}

				if (Math.Abs (yRef - PositionY) > 140) {
					_partialVelocityY *= 3;
				} else if (Math.Abs (yRef - PositionY) > 70) {
					_partialVelocityY *= 1.2f;
				}
			} else {
				_partialVelocityY *= 0.95f;
			}

			VelocityY = _partialVelocityY + xSinCalculated;
		}

		/// <summary>
		/// The collision box is the centred Width × Height box inset by 1 unit on each side. For
		/// example, Width 20 gives width 18, starting at PositionX - 9.
		/// </summary>
		public override Rect GetRect2()
		{
			return new Rect(){
				x = PositionX - Width / 2 + 1f,
				y = PositionY - Height / 2 + 1f,
				width = Width - 2f,
				height = Height - 2f
			};
		}

		/// <summary>
		/// Visual state only. It plays clips for the current state and registers the completion
		/// callbacks that set _animationFinished. The callbacks are reassigned on every frame the
		/// dash or saving states are active.
		/// </summary>
		private void RenderFairy()
		{
			if (FacesRight)
			{
				_effect.Sprite.FlipX = false;
				_effect2.Sprite.FlipX = false;
			}
			else
			{
				_effect.Sprite.FlipX = true;
				_effect2.Sprite.FlipX = true;
			}

			_effect.gameObject.SetActive (false);
			_effect2.gameObject.SetActive (false);

			if (_state == StateFairy.Standing) {
				Animator.Play ("Standing");
			}
			else if (_state == StateFairy.Moving) {
				Animator.Play ("Standing");
			}
			else if (_state == StateFairy.Rest)
			{
				Animator.Play ("Resting");
			}
			else if (_state == StateFairy.Charging)
			{
				Vector3 position = Animator.transform.position;

				_effect.transform.position = new Vector3(position.x, position.y, _effect.transform.position.z);
				_effect.gameObject.SetActive (true);

				// Charge visuals follow the thresholds: below 1.2 s the first clip, from 1.2 to 5
				// s the stronger clip, and beyond 5 s the super effect only when the cheat setting
				// is on.
				if (_chargeShot < CHARGE_TIME)
				{
					Animator.Play ("Charging");
					_effect.Play ("ChargingEffectAttackPowA");
				}
				else if (_chargeShot > CHARGE_TIME && _chargeShot < CHARGE_TIME_SUPER)
				{
					Animator.Play ("ChargingB");
					_effect.Play ("ChargingEffectAttackC");
				}
				else if (_chargeShot > CHARGE_TIME_SUPER)
				{
					if (SaveLoad.savedSettings.fairyCheatCodeActive)
					{
						Animator.Play ("ChargingB");
						_effect.Play ("SuperAttackEffect");
					}
					else
					{
						Animator.Play ("ChargingB");
						_effect.Play ("ChargingEffectAttackC");
					}
				}
			}
			else if (_state == StateFairy.ChargingHeal)
			{
				Vector3 position = Animator.transform.position;

				_effect.transform.position = new Vector3(position.x, position.y, _effect.transform.position.z);
				_effect.gameObject.SetActive (true);

				Animator.Play ("ChargingB");
				_effect.Play ("ChargingEffectAttackC");
			}
			else if (_state == StateFairy.AttackingStart)
			{
				Animator.Play ("AttackingPowerfulStart");
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
					_animationFinished = true;
				};
			}
			else if (_state == StateFairy.AttackingLoop)
			{
				Animator.Play ("AttackingPowLoop");
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
					_animationFinished = true;
				};
			}
			else if (_state == StateFairy.AttackingEnd)
			{
				Animator.Play ("AttackingPowEnd");
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
					_animationFinished = true;
				};
			}
			else if (_state == StateFairy.Saving) {
				Vector3 position = Animator.transform.position;

				_effect.transform.position = new Vector3(position.x, position.y, _effect.transform.position.z);
				_effect.gameObject.SetActive (true);

				if (_flipPlayer)
				{
					_effect.Sprite.FlipY = true;
				}
				else
				{
					_effect.Sprite.FlipY = false;
				}
				// The saving overlay clip is chosen only while SavingState is 0; for other values
				// the effect stays visible with whatever clip it already has.
				if (_savingState == 0) {
					if (_savingPlayerState == 0) {
						_effect.Play ("SavingPMA");
					} else if (_savingPlayerState == 1) {
						_effect.Play ("SavingPMB");
					} else if (_savingPlayerState == 2) {
						_effect.Play ("SavingPMC");
					} else if (_savingPlayerState == 3) {
						_effect.Play ("SavingPMD");
					}
				}
				Animator.Play ("Standing");
				Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
					_animationFinished = true;
				};

			}
				
		}

		/// <summary>
		/// Setting this changes which movement branch runs on the next UpdateFairy and which clip
		/// RenderFairy plays.
		/// </summary>
		public StateFairy State {
			get {
				return _state;
			}
			set {
				_state = value;
			}
		}

		public Shot FairyShot {
			get {
				return _fairyShot;
			}
			set {
				_fairyShot = value;
			}
		}

		public bool Dashing {
			get {
				return _dashing;
			}
			set {
				_dashing = value;
			}
		}

		public bool SuperDashing {
			get {
				return _superDashing;
			}
			set {
				_superDashing = value;
			}
		}

		public bool FairyActivated {
			get {
				return _fairyActivated;
			}
			set {
				_fairyActivated = value;
			}
		}

		public bool MovingWithPlayer {
			get {
				return _movingWithPlayer;
			}
			set {
				_movingWithPlayer = value;
			}
		}

		/// <summary>
		/// Charge timer read by the Moving and Charging branches; a value above 0.2 while Moving
		/// switches to Charging.
		/// </summary>
		public float ChargeShot {
			get {
				return _chargeShot;
			}
			set {
				_chargeShot = value;
			}
		}

		public float DashingTime {
			get {
				return _dashingTime;
			}
			set {
				_dashingTime = value;
			}
		}

		public ShootDirection DashingDirection {
			get {
				return _dashingDirection;
			}
			set {
				_dashingDirection = value;
			}
		}

		public tk2dSpriteAnimator Effect {
			get {
				return _effect;
			}
			set {
				_effect = value;
			}
		}

		public tk2dSpriteAnimator Effect2 {
			get {
				return _effect2;
			}
			set {
				_effect2 = value;
			}
		}

		public int SavingState {
			get {
				return _savingState;
			}
			set {
				_savingState = value;
			}
		}

		/// <summary>
		/// While true, UpdateFairy runs the revive steps instead of normal movement; it is cleared
		/// again by those steps.
		/// </summary>
		public bool RevivingPlayer {
			get {
				return _revivingPlayer;
			}
			set {
				_revivingPlayer = value;
			}
		}

		public bool GoAwayAfterReviving {
			get {
				return _goAwayAfterReviving;
			}
			set {
				_goAwayAfterReviving = value;
			}
		}

		public Effects.PixelsEffect PixelEffect {
			get {
				return _pixelEffect;
			}
			set {
				_pixelEffect = value;
			}
		}
	}
}
