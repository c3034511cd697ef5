/*
 * Emits the cloud boss's burst of fire and ice elements. A timer driven by deltaTime releases one
 * element each time it reaches 0.1 s. A shared counter runs through 24 shots, six direction steps
 * in each of four quarter-turns, and fixes each element's sprite, rotation and flight angle.
 * SetSpeedForExplosionElement turns that step and quarter-turn into a velocity. A second helper
 * turns any angle and speed into a velocity that is mirrored under reversed gravity. CreateElement
 * owns the updates to _bossAttackTime and _shotCounter.
 */
using Assets.Scripts;
using Assets.Scripts.SoundAssets;
using System;
using Assets.Scripts.Bosses;

public partial class MainGameScript2 {
	/// <summary>
	/// CountExplosion 0 fires fire and 1 fires ice. Any other value picks at random. For 2 and
	/// above the timer is set to 0.09 after CreateElement has reset it to 0, so the next element
	/// follows about 0.01 s later instead of 0.1 s. The sound plays only for values 0 to 2.
	/// </summary>
	private void CreateExplosionElement(float deltaTime) {
		_bossAttackTime += deltaTime;
		if (_bossAttackTime < 0.1f) {
			return;
		}

		if (((EvilCloud) _boss).CountExplosion == 0) {
			SoundAssets.PlaySound("evilCloudExplosionElement");
			CreateElement(false);
		}
		else if (((EvilCloud) _boss).CountExplosion ==1) {
			SoundAssets.PlaySound("evilCloudExplosionElement");
			CreateElement(true);
		}
		else if (((EvilCloud)_boss).CountExplosion == 2) {
			SoundAssets.PlaySound("evilCloudExplosionElement");
			var randomNumber = (int)Math.Floor(random.NextDouble() * 2);
			if (randomNumber == 0) {
				CreateElement(false);
			}
			else {
				CreateElement(true);
			}
			_bossAttackTime = 0.09f;
		}
		else {
			var randomNumber = (int)Math.Floor(random.NextDouble() * 2);
			if (randomNumber == 0) {
				CreateElement(false);
			}
			else {
				CreateElement(true);
			}
			_bossAttackTime = 0.09f;
		}
	}

	private void CreateElement(bool ice) {
		// type (0-5) selects both the sprite letter A-F and a 15-degree step of the flight angle.
		var type = _shotCounter % 6;

		var positionYBonus = -20f;
		if (newGamePlusActive) {
			positionYBonus = 20f;
		}
		var posX = _boss.PositionX + 25f;
		var posY = _boss.PositionY + positionYBonus;
		var shot = new Shot(_boss.Animator, _boss.FacesRight, _boss.NormalGravity, posX, posY);
		if (ice) {
			if (type == 0) {
				shot.Animator.Play("AttackingExplosionProjectileIceA");
			}
			else if(type == 1) {
				shot.Animator.Play("AttackingExplosionProjectileIceB");
			}
			else if (type == 2) {
				shot.Animator.Play("AttackingExplosionProjectileIceC");
			}
			else if (type == 3) {
				shot.Animator.Play("AttackingExplosionProjectileIceD");
			}
			else if (type == 4) {
				shot.Animator.Play("AttackingExplosionProjectileIceE");
			}
			else if (type == 5) {
				shot.Animator.Play("AttackingExplosionProjectileIceF");
			}
		}
		else {
			if (type == 0) {
				shot.Animator.Play("AttackingExplosionProjectileFireA");
			}
			else if (type == 1) {
				shot.Animator.Play("AttackingExplosionProjectileFireB");
			}
			else if (type == 2) {
				shot.Animator.Play("AttackingExplosionProjectileFireC");
			}
			else if (type == 3) {
				shot.Animator.Play("AttackingExplosionProjectileFireD");
			}
			else if (type == 4) {
				shot.Animator.Play("AttackingExplosionProjectileFireE");
			}
			else if (type == 5) {
				shot.Animator.Play("AttackingExplosionProjectileFireF");
			}
		}
		shot.AssetExplosion = type;
		// Integer division makes rot 3 for counters 0-5, 2 for 6-11, 1 for 12-17 and 0 for 18-23,
		// so RotateShot is 270, 180, 90 or 0 degrees.
		var rot = 3 - _shotCounter / 6 ;
		shot.RotateShot = 90f * rot;

		if (ice) {
			shot.ShotType = global::Assets.Scripts.Shot.Type.ExplosionElementIce;
		}
		else {
			shot.ShotType = global::Assets.Scripts.Shot.Type.ExplosionElementFire;
		}
		SetSpeedForExplosionElement(shot, type, rot);
		// The shot is bounded by the corners of the boss camera rectangle.
		shot.LimitXLeft = _cameraBossUpLeft.x;
		shot.LimitXRight = _cameraBossDownRight.x;
		shot.LimitYUp = _cameraBossUpLeft.y;
		shot.LimitYDown = _cameraBossDownRight.y;
		shot.UseNotCenteredShot = true;
		_shotList.Add(shot);

		// Resetting the timer restarts the caller's 0.1 s wait. Wrapping the counter at 24 keeps
		// rot within 0 to 3.
		_bossAttackTime = 0f;
		_shotCounter++;

		if (_shotCounter >= (6 * 4)) {
			_shotCounter = 0;
		}
	}

	private void SetSpeedForExplosionElement(global::Assets.Scripts.Shot shot, int assetDirection, int rotation) {
		// The angle in degrees is 90 minus 15 per direction step, plus 90 per quarter-turn, and
		// 0.0174532925 converts it to radians. For example, type 2 with rot 1 gives 90 - 30 + 90 =
		// 150 degrees, a velocity of about (-86.6, 50). The speed is always 100.
		var rotationAssetIndex = ((90 - (assetDirection * 15)) + (90 * rotation));
		shot.VelocityX = (float)(Math.Cos(rotationAssetIndex * 0.0174532925) * 100);
		shot.VelocityY = (float)(Math.Sin(rotationAssetIndex * 0.0174532925) * 100);
	}

	/// <summary>
	/// Uses the same degree-to-radian conversion, but with the caller's speed. Y is negated when
	/// the shot has reversed gravity.
	/// </summary>
	private void SetSpeedForLightningElementBaduk(Shot shot, float velocity, float angle) {
			shot.VelocityX = (float)(Math.Cos(angle * 0.0174532925) * velocity);
			shot.VelocityY = (float)(Math.Sin(angle * 0.0174532925) * velocity);
			if (!shot.NormalGravity) {
				shot.VelocityY = -shot.VelocityY;
			}
		}
}
