/*
 * Builds three cloud-boss projectiles. Each one starts at the boss position and takes the boss
 * animator, facing and gravity. Each is then appended to _shotList. The rebound ball also gets a
 * random state and a fixed diagonal velocity. The ice and flame throwers set only their animation,
 * type and state.
 */
using System;
using Assets.Scripts;

public partial class MainGameScript2 {
	private void CreateCloudReboundBall() {
		float posX = _boss.PositionX;
		float posY = _boss.PositionY;
		var shot = new Shot(_boss.Animator, _boss.FacesRight, _boss.NormalGravity, posX, posY, true, true, false);
		shot.Animator.Play("AttackingReboundProjectileFireBig");

		shot.ShotType = global::Assets.Scripts.Shot.Type.ReboundBall;

		// NextDouble is in [0,1), so randomNumber is 0 or 1 at even odds: 0 gives Normal and 1
		// gives NormalIce.
		var randomNumber = (int)(random.NextDouble() * 2);

		if(randomNumber < 1) {
			shot.ShotState = global::Assets.Scripts.Shot.State.Normal;
		}
		else {
			shot.ShotState = global::Assets.Scripts.Shot.State.NormalIce;
		}
		
		// Horizontal speed is a fixed 100 in the facing direction.
		if (_boss.FacesRight) {
			shot.VelocityX = 100f;
		}
		else {
			shot.VelocityX = -100f;
		}

		// Vertical speed flips sign when newGamePlusActive is set: it is -100 normally and +100 in
		// new game plus.
		if (!newGamePlusActive) {
			shot.VelocityY = -100f;
		}
		else {
			shot.VelocityY = 100f;
		}

		shot.UseNotCenteredShot = true;
		_shotList.Add(shot);
	}

	private void CreateCloudIceThrower() {
		float posX = _boss.PositionX;
		float posY = _boss.PositionY;
		var shot = new Shot(_boss.Animator, _boss.FacesRight, _boss.NormalGravity, posX, posY);
		shot.Animator.Play("AttackingIceProjectile");
		shot.ShotType = global::Assets.Scripts.Shot.Type.IceThrower;
		shot.ShotState = global::Assets.Scripts.Shot.State.Normal;
		shot.UseNotCenteredShot = true;
		_shotList.Add(shot);
	}

	private void CreateCloudFlameThrower() {
		float posX = _boss.PositionX;
		float posY = _boss.PositionY;
		var shot = new Shot(_boss.Animator, _boss.FacesRight, _boss.NormalGravity, posX, posY);
		shot.Animator.Play("AttackingFireProjectileA"); 
		shot.ShotType = global::Assets.Scripts.Shot.Type.FlameThrower;
		shot.ShotState = global::Assets.Scripts.Shot.State.Effect;
		shot.UseNotCenteredShot = true;
		_shotList.Add(shot);
	}
}
