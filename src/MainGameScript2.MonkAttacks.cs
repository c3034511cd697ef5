/*
 * Creates the monk boss's three projectiles and adds each to _shotList. The ball starts just ahead
 * of the boss. The pool is placed at the CorruptMonk's NextXForMonk. The lightning starts at the
 * game camera's position.
 */
using Assets.Scripts;

public partial class MainGameScript2 {
	private void CreateMonkBall() {
		float posX, posY, velocityX;

		// The ball starts 10 units ahead of the boss on its facing side and moves at
		// Shot.SHOT_VELOCITY_X in that direction.
		if (_boss.FacesRight) {
			posX = _boss.PositionX + 10;
			velocityX = Shot.SHOT_VELOCITY_X;
		}
		else {
			posX = _boss.PositionX - 10;
			velocityX = -Shot.SHOT_VELOCITY_X;
		}

		var positionYBonus = 8f;
		// The 8-unit vertical offset flips sign under reversed gravity.
		if (!_boss.NormalGravity) {
			positionYBonus = -8f;
		}
		posY = _boss.PositionY + positionYBonus;

		var shot = new Shot(_boss.Animator, _boss.FacesRight, _boss.NormalGravity, posX, posY);
		shot.VelocityX = velocityX;
		shot.Animator.Play("Projectile");
		shot.ShotType = global::Assets.Scripts.Shot.Type.MonkBall;
		shot.ShotState = global::Assets.Scripts.Shot.State.Normal;
		_shotList.Add(shot);
	}

	private void CreateMonkPool() {
		float posX = ((global::Assets.Scripts.Bosses.CorruptMonk) _boss).NextXForMonk;
		float posY = _boss.PositionY;
		var shot = new Shot(_boss.Animator, _boss.FacesRight, _boss.NormalGravity, posX, posY);
		shot.Animator.Play("Pool");
		shot.ShotType = global::Assets.Scripts.Shot.Type.MonkPool;
		shot.ShotState = global::Assets.Scripts.Shot.State.Normal;
		_shotList.Add(shot);
	}

	private void CreateMonkLightning() {
		float posX = _gameCam.transform.position.x;
		float posY = _gameCam.transform.position.y;
		// No animation, state or velocity is set here.
		var shot = new Shot(_boss.Animator, _boss.FacesRight, _boss.NormalGravity, posX, posY, true);
		shot.ShotType = global::Assets.Scripts.Shot.Type.MonkLightning;
		_shotList.Add(shot);
	}
}
