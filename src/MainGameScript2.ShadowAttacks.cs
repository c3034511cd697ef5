/*
 * Creates the shadow boss's projectiles and appends each to _shotList. A blood ball's direction
 * and start point depend on the boss's action step. A summoned shadow shot starts from the boss's
 * ball position.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Bosses;
using UnityEngine;

public partial class MainGameScript2
{
	/// <summary>
	/// actionFlowBoss 2 fires horizontally, 3 diagonally up and forward, and 4 straight up. Other
	/// values set no velocity here and leave the ball at the boss position. Each reference
	/// animation is played first so its sprite bounds give the ball's offset from the boss.
	/// </summary>
	private void CreateShadowBloodBall(int actionFlowBoss) {
			float posX = 0.0f;
			float posY = 0;
			Shot shot = new Shot(this._boss.Animator, this._boss.FacesRight, this._boss.NormalGravity, posX, posY);
			shot.ShotType = Assets.Scripts.Shot.Type.ShadowBloodBall;
			Vector2 ballCenter = new Vector2(0, 0);

			if (actionFlowBoss == 2) {
				shot.Animator.Play("AttackLaunchBallRightReference");
				var spriteFrame = shot.Animator.Sprite;
				// Flipping the sprite on the left-facing side mirrors the bounds center used for
				// the offset.
				if (shot.FacesRight) {
					shot.VelocityX = ShadowDemonPrince._ballSpeed;
					spriteFrame.FlipX = false;
				}
				else {
					shot.VelocityX = -ShadowDemonPrince._ballSpeed;
					spriteFrame.FlipX = true;
				}
				ballCenter = spriteFrame.GetBounds().center;

			}
			else if (actionFlowBoss == 3) {
				shot.Animator.Play("AttackLaunchBallUpRightReference");
				var spriteFrame = shot.Animator.Sprite;
				if (shot.FacesRight) {
					// Dividing both axes by the square root of 2 keeps the diagonal speed equal to
					// _ballSpeed; a speed of 100 gives about 70.7 per axis.
					shot.VelocityX = (float) (ShadowDemonPrince._ballSpeed / Math.Sqrt(2d));
					spriteFrame.FlipX = false;
				}
				else {
					shot.VelocityX = (float) (-ShadowDemonPrince._ballSpeed / Math.Sqrt(2d));
					spriteFrame.FlipX = true;
				}
				shot.VelocityY = (float) (ShadowDemonPrince._ballSpeed / Math.Sqrt(2d));
				// Vertical speed is negated under reversed gravity.
				if (!this._boss.NormalGravity) {
					shot.VelocityY = -shot.VelocityY;
				}
				ballCenter = spriteFrame.GetBounds().center;

			}
			else if (actionFlowBoss == 4) {
				shot.Animator.Play("AttackLaunchBallUpReference");
				ballCenter = shot.Animator.Sprite.GetBounds().center;
				shot.VelocityY = ShadowDemonPrince._ballSpeed;
				if (!this._boss.NormalGravity) {
					shot.VelocityY = -shot.VelocityY;
				}
			}
			// The ball starts at the boss position plus the sprite bounds center. The animator
			// transform is moved there too, keeping its z.
			shot.PositionX = this._boss.PositionX + ballCenter.x;
			shot.PositionY = this._boss.PositionY + ballCenter.y;

			shot.Animator.transform.position = new Vector3(shot.PositionX, shot.PositionY, shot.Animator.transform.position.z);

			shot.ShotState = Shot.State.NormalIce;

			_shotList.Add(shot);
		}

		private void CreateThrowingShadow() {
			float posX = ((ShadowDemonPrince)_boss).GetBallPosition().x;
			float posY = ((ShadowDemonPrince)_boss).GetBallPosition().y;
			var shot = new Shot(_boss.Animator, _boss.FacesRight, _boss.NormalGravity, posX, posY);
			shot.Animator.Play("AttackSummoningProjectileStart");
			shot.ShotType = global::Assets.Scripts.Shot.Type.ShadowShot;
			shot.ShotState = global::Assets.Scripts.Shot.State.Normal;
			// XModificator holds the horizontal distance between boss and player, which is never
			// negative.
			shot.XModificator = Math.Abs(_boss.PositionX - _player.PositionX);
			_shotList.Add(shot);
		}
}
