/*
 * Static helpers for sprites and on-screen text. One hides an animator by pushing it to depth 20,
 * and one picks the world point where a shot's hit should be shown, depending on the shot type.
 * Two functions fade a text mesh through six fixed colour steps over a time window. WriteLetters
 * reveals a string character by character in proportion to elapsed time and plays a sound as new
 * characters appear. The timers and the character count are kept by the caller and passed by ref,
 * so each caller owns its own progress.
 */
using UnityEngine;
using System;

namespace Assets.Scripts
{
	public static class Helpers {

		/// <summary>
		/// Keeps x and y and sets z to 20, then returns the same animator so the call can be
		/// chained.
		/// </summary>
		public static tk2dSpriteAnimator HideAnimatorUsingZ(tk2dSpriteAnimator animator)
		{
			animator.transform.position = new Vector3 (animator.transform.position.x, animator.transform.position.y, 20.0f);

			return animator;
		}

		/// <summary>
		/// Returns where the hit effect should appear. A fairy dash uses the enemy's position, or
		/// the shot's stored point for big enemies or when no enemy animator exists. Lightning uses
		/// the shot's x and the enemy's y when the enemy lies beyond the shot in the gravity-up
		/// direction. A sonic boom is pushed SONIC_BOOM_OFFSET + 6 along horizontal travel, or 6
		/// along vertical travel. A player dash uses the stored point, and every other type uses
		/// the shot's own position.
		/// </summary>
		public static Vector2 InflictedDamagePositionCalculation(tk2dSpriteAnimator enemyAnimator, tk2dSpriteAnimator shotAnimator, Shot.Type shotType, Vector2 velocity, Shot shot, bool bigEnemy)
		{
			Vector2 vector = new Vector2 ();

			if (shotType == Shot.Type.FairyDash)
			{
				if (bigEnemy || enemyAnimator == null)
				{
					vector = new Vector2 (shot.InflictedDamagePosition.x, shot.InflictedDamagePosition.y);
				}
				else
				{
					vector = new Vector2 (enemyAnimator.transform.position.x, enemyAnimator.transform.position.y);
				}
			}
			else if (shotType == Shot.Type.LightningPotion)
			{
				if (enemyAnimator != null && ((shot.NormalGravity && enemyAnimator.transform.position.y > shotAnimator.transform.position.y ) ||
					(!shot.NormalGravity && enemyAnimator.transform.position.y < shotAnimator.transform.position.y )))
				{
					vector = new Vector2(shotAnimator.transform.position.x, enemyAnimator.transform.position.y);
				}
				else
				{
					vector = new Vector2(shotAnimator.transform.position.x, shotAnimator.transform.position.y);
				}
			}
			else if (shotType == Shot.Type.SonicBoomPlayer)
			{
				if (velocity.x > 0)
				{
					vector = new Vector2 (shotAnimator.transform.position.x + Shot.SONIC_BOOM_OFFSET + 6, shotAnimator.transform.position.y);
				}
				else if (velocity.x < 0)
				{
					vector = new Vector2 (shotAnimator.transform.position.x - Shot.SONIC_BOOM_OFFSET - 6, shotAnimator.transform.position.y);
				}
				else if (velocity.y > 0)
				{
					vector = new Vector2 (shotAnimator.transform.position.x, shotAnimator.transform.position.y + 6);
				}
				else if (velocity.y < 0)
				{
					vector = new Vector2 (shotAnimator.transform.position.x, shotAnimator.transform.position.y - 6);
				}
				else
				{
					vector = new Vector2 (shotAnimator.transform.position.x, shotAnimator.transform.position.y);
				}
			}
			else if (shotType == Shot.Type.PlayerDash)
			{
				vector = new Vector2 (shot.InflictedDamagePosition.x, shot.InflictedDamagePosition.y);
			}
			else
			{
				vector = new Vector2 (shotAnimator.transform.position.x, shotAnimator.transform.position.y);
			}
			return vector;
		}


		/// <summary>
		/// Fades in once sectionTime passes textStart and fades out during the last
		/// timeChangingText of the section. Each phase advances its own ref timer, so each timer
		/// must start at 0.
		/// </summary>
		public static void AppearAndDisappearText(float deltaTime, float sectionTime, ref float textTimeAppear, ref float textTimeDisappear, float textStart, float sectionFinish, float timeChangingText, tk2dTextMesh text)
		{
			if (sectionTime > textStart && sectionTime < sectionFinish - timeChangingText)
			{
				Helpers.ChangeTextProgresively (deltaTime, ref textTimeAppear, text, timeChangingText, true);
			}
			else if (sectionTime > sectionFinish - timeChangingText)
			{
				Helpers.ChangeTextProgresively (deltaTime, ref textTimeDisappear, text, timeChangingText, false);
			}
		}

		/// <summary>
		/// Splits changingTime into six equal slices and picks a colour by the slice textTime falls
		/// in. For example, changingTime 1.2 gives slices of 0.2, so textTime 0.5 falls in the
		/// third slice and shows Grey1 when appearing. After the sixth slice the colour is left
		/// unchanged.
		/// </summary>
		public static void ChangeTextProgresively(float delta, ref float textTime, tk2dTextMesh text, float changingTime, bool appear)
		{
			float timeDivided = changingTime / 6.0f;
			textTime += delta;

			if (appear)
			{
				if (textTime < timeDivided)
				{
					text.color = NESColors.Black;
				}
				else if (textTime < timeDivided * 2)
				{
					text.color = NESColors.Grey4;
				}
				else if (textTime < timeDivided * 3)
				{
					text.color = NESColors.Grey1;
				}
				else if (textTime < timeDivided * 4)
				{
					text.color = NESColors.Grey2;
				}
				else if (textTime < timeDivided * 5)
				{
					text.color = NESColors.Grey3;
				}
				else if (textTime < timeDivided * 6)
				{
					text.color = NESColors.White;
				}
			}
			else
			{
				if (textTime < timeDivided)
				{
					text.color = NESColors.White;
				}
				else if (textTime < timeDivided * 2)
				{
					text.color = NESColors.Grey3;
				}
				else if (textTime < timeDivided * 3)
				{
					text.color = NESColors.Grey2;
				}
				else if (textTime < timeDivided * 4)
				{
					text.color = NESColors.Grey1;
				}
				else if (textTime < timeDivided * 5)
				{
					text.color = NESColors.Grey4;
				}
				else if (textTime < timeDivided * 6)
				{
					text.color = NESColors.Black;
				}
			}
		}

		/// <summary>
		/// The visible count is originalText.Length × textTime / timeToShow, truncated. For
		/// example, a 5-character text at textTime 1 with timeToShow 2 gives 2 characters. The
		/// sound plays only when the count grows and the next hidden character is not a space.
		/// initialText is prefixed as is, and null counts as empty.
		/// </summary>
		public static string WriteLetters(float textTime, string originalText, float timeToShow, string sound, ref int lastNumberOfCharacters, string initialText)
		{
			int d = originalText.Length;

			d = (int)((d) * (textTime / timeToShow));

			if (d > lastNumberOfCharacters && d < originalText.Length)
			{
				lastNumberOfCharacters = d;

				if (sound != null)
				{
					if (originalText.Substring (d, 1) != " ")
					{
						Assets.Scripts.SoundAssets.SoundAssets.PlaySound (sound, 0.3f);
					}
				}
			}

			if (d < originalText.Length)
			{
				// Still revealing, so only the first d characters are returned; once d reaches the
				// full length the whole text is returned and lastNumberOfCharacters stops
				// updating.
				return (initialText ?? string.Empty) + originalText.Substring (0, d);
			}

			return (initialText ?? string.Empty) + originalText;
		}

		/// <summary>
		/// Same as the overload above with no prefix text.
		/// </summary>
		public static string WriteLetters(float textTime, string originalText, float timeToShow, string sound, ref int lastNumberOfCharacters)
		{
			return WriteLetters(textTime, originalText, timeToShow, sound, ref lastNumberOfCharacters, null);
		}
	}
}
