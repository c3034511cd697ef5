/*
 * Runs the per-frame visual effects and the options menu for the main game class. A timed flash
 * overlay runs its own sequence, starting slow motion, a slower global sprite frame rate and a
 * screen shake, and it undoes them when it ends. Particle effects are built on first use and then
 * shown or hidden based on stage number, New Game Plus and the player's gravity. Screen shake is a
 * shared static flag with a duration and speed: shakers can set it, and ActivateScreenShake
 * overwrites all three. The brightness overlay follows the settings, and option action codes go to
 * one handler per submenu.
 */
using UnityEngine;
using Assets.Scripts;
using Rewired;
using static Assets.Scripts.Effects;
using Assets.Scripts.SoundAssets;

/// <summary>
/// Class in charge of most management in game, minus physics calculations with the enviornment (which is the job of the player) and GameStaticScenes
/// </summary>
public partial class MainGameScript2 : MonoBehaviour
{
	/// <summary>
	/// Runs only while _activateEpilepsy is set. The timer gathers dt, so the first frame sets up
	/// the overlay and the later frames step through nine colours, one every 0.2 s, until the
	/// sequence ends.
	/// </summary>
	private void ManageEpilepsy(float dt, float x, float y)
	{
		// Each colour step lasts one interval, and nine steps give 1.8 s. The screen shake started
		// below lasts 10 intervals, which is 2.0 s.
		const float _epilepsyInterval = 0.2f;
		if (_activateEpilepsy)
		{
			// If Epilepsy, we need to control the white screen
			_epilepsyTimer += dt;

			// First time
			if (_epilepsyTimer <= dt)
			{
				// Stop level music and stop music (it's over)
				SoundAssets.StopMusic();

				// Activate the sprite if we need to
				_whiteScreenSprite.gameObject.SetActive(true);
				_whiteScreenSprite.transform.position = new Vector3(x, y, -0.05f);
				// This is a static setting shared by every tk2d animator. DeactivateEpilepsy puts
				// it back to _defaultFPS.
				tk2dSpriteAnimator.DefaultFps = 5;
				_activateSlowMo = true;
				_timeMultiplierForSlowMo = 0.5f;

				ActivateScreenShake(10 * _epilepsyInterval, 0.01f);

				// Sound
				if (!_alreadySoundedEpilepsy)
				{
					// Nothing shown here clears this flag, so the sound plays only once while the
					// flag stays set.
					_alreadySoundedEpilepsy = true;
					SoundAssets.PlaySound("bossExploding");
				}
			}
			else
			{
				// The position is set again every frame, so the overlay follows the x and y passed
				// in each call.
				_whiteScreenSprite.transform.position = new Vector3(x, y, -0.05f);
				// The branches pick the colour by elapsed time. For example, a timer of 0.45 fails
				// the 0.2 and 0.4 tests and passes the 0.6 test, which gives Grey4.
				if (_epilepsyTimer < _epilepsyInterval)
				{
					_whiteScreenSprite.color = NESColors.White;
				}
				else if (_epilepsyTimer < _epilepsyInterval * 2)
				{
					_whiteScreenSprite.color = NESColors.Grey1;
				}
				else if (_epilepsyTimer < _epilepsyInterval * 3)
				{
					_whiteScreenSprite.color = NESColors.Grey4;
				}
				else if (_epilepsyTimer < _epilepsyInterval * 4)
				{
					_whiteScreenSprite.color = NESColors.Grey2;
				}
				else if (_epilepsyTimer < _epilepsyInterval * 5)
				{
					_whiteScreenSprite.color = NESColors.Grey3;
				}
				else if (_epilepsyTimer < _epilepsyInterval * 6)
				{
					_whiteScreenSprite.color = NESColors.Grey6;
				}
				else if (_epilepsyTimer < _epilepsyInterval * 7)
				{
					_whiteScreenSprite.color = NESColors.Grey4;
				}
				else if (_epilepsyTimer < _epilepsyInterval * 8)
				{
					_whiteScreenSprite.color = NESColors.White;
				}
				else if (_epilepsyTimer < _epilepsyInterval * 9)
				{
					_whiteScreenSprite.color = NESColors.Grey1;
				}
				else
				{
					// This runs from 1.8 s onward. It turns the overlay off and resets the
					// timer, so the first-frame branch runs again on the next activation.
					DeactivateEpilepsy();
				}
			}
		}
	}

	/// <summary>
	/// This is the shared cleanup for the sequence. Resetting the timer to 0 is what lets the
	/// first-frame branch run again on the next activation. It restores the sprite frame rate and
	/// turns slow motion off, leaving the multiplier at 0.75 rather than the 0.5 used during the
	/// flash.
	/// </summary>
	private void DeactivateEpilepsy()
	{
		// White screen
		if (_whiteScreenSprite != null)
		{
		  _whiteScreenSprite.gameObject.SetActive(false);
		}
		_epilepsyTimer = 0;
		_activateEpilepsy = false;
		   
		// FPS
		tk2dSpriteAnimator.DefaultFps = _defaultFPS;

		// It's over
		_activateSlowMo = false;
		_timeMultiplierForSlowMo = 0.75f;
	}

	/// <summary>
	/// Handles stages 1, 2, 3, 5 and 7; any other stage number does nothing. Each effect is built
	/// only while its field is null, so later calls reuse that instance and its constructor
	/// arguments. Within a stage, each call either updates or hides every effect that stage builds.
	/// The New Game Plus branch builds the same effects with the first of the three trailing
	/// booleans reversed. It also reverses the NormalGravity test and the sign of the ±120 vertical
	/// offsets.
	/// </summary>
	private void ManagePixelEffects(float deltaTime, float cameraX, float cameraY)
	{
		// Stage 1
		if (_stageNumber == 1)
		{
			if (!newGamePlusActive)
			{
				if (_pixelEffect1 == null)
				{
					_pixelEffect1 = new PixelsEffect("WhiteBlood", 0.65f, 20, 120, 0.97f, SCREEN_HEIGHT, 80f, 0.98f, SCREEN_WIDTH, 2.2f, true, true, true);
					_pixelEffect1.PixelColor = NESColors.DarkOrange3;
				}

				if (_pixelEffect2 == null)
				{
					_pixelEffect2 = new PixelsEffect("WhiteBlood", 0.65f, 60, 100f, 0.995f, 5, 20, 0.98f, SCREEN_WIDTH, 2.2f, false, true, true);
					_pixelEffect2.PixelColor = NESColors.Black;
				}

				if (_pixelEffect3 == null)
				{
					_pixelEffect3 = new PixelsEffect("MeteorologicalRandom", 0.62f, 15, 75, 0.999f, 5, -100, 0.99f, SCREEN_WIDTH, 2.2f, false, true, false);
					_pixelEffect3.PixelColor = NESColors.Grey2;
					_pixelEffect3.ResetIfOutOfScreen = true;
				}

				// Under normal gravity, effects 1 and 3 run, with effect 3 offset by +120 from the
				// camera Y. Otherwise only effect 2 runs, at the fixed POS_LOWER_WORLD height
				// instead of a camera-relative one.
				if (_player.NormalGravity)
				{
					_pixelEffect1.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY);
					_pixelEffect3.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
					_pixelEffect2.HideAll();
				}
				else
				{
					_pixelEffect2.UpdateAndShowPixelEffect(deltaTime, cameraX, POS_LOWER_WORLD);
					_pixelEffect1.HideAll();
					_pixelEffect3.HideAll();
				}
			}
			else
			{
				// This is the New Game Plus version of stage 1. The constructors match the branch
				// above except for the first trailing boolean.
				if (_pixelEffect1 == null)
				{
					_pixelEffect1 = new PixelsEffect("WhiteBlood", 0.65f, 20, 120, 0.97f, SCREEN_HEIGHT, 80f, 0.98f, SCREEN_WIDTH, 2.2f, false, true, true);
					_pixelEffect1.PixelColor = NESColors.DarkOrange3;
				}

				if (_pixelEffect2 == null)
				{
					_pixelEffect2 = new PixelsEffect("WhiteBlood", 0.65f, 60, 100f, 0.995f, 5, 20, 0.98f, SCREEN_WIDTH, 2.2f, true, true, true);
					_pixelEffect2.PixelColor = NESColors.Black;
				}

				if (_pixelEffect3 == null)
				{
					_pixelEffect3 = new PixelsEffect("MeteorologicalRandom", 0.62f, 15, 75, 0.999f, 5, -100, 0.99f, SCREEN_WIDTH, 2.2f, true, true, false);
					_pixelEffect3.PixelColor = NESColors.Grey2;
					_pixelEffect3.ResetIfOutOfScreen = true;
				}
				
				// The gravity test is reversed compared with the branch above, and effect 3 is
				// offset by -120 instead of +120.
				if (!_player.NormalGravity)
				{
					_pixelEffect1.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY);
					_pixelEffect3.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
					_pixelEffect2.HideAll();
				}
				else
				{
					_pixelEffect2.UpdateAndShowPixelEffect(deltaTime, cameraX, POS_LOWER_WORLD);
					_pixelEffect1.HideAll();
					_pixelEffect3.HideAll();
				}
			}
		}
		else if (_stageNumber == 2)
		{
			if (!newGamePlusActive)
			{
				// Initialization on being hit
				if (_pixelEffect1 == null)
				{
					_pixelEffect1 = new PixelsEffect("WhiteBlood", 0.65f, 10, 10, 0.999f, SCREEN_HEIGHT, 50, 0.99f, SCREEN_WIDTH, 2.2f, true, true, false);
					_pixelEffect1.PixelColor = NESColors.DarkOrange4;
				}

				if (_pixelEffect2 == null)
				{
					_pixelEffect2 = new PixelsEffect("WhiteBlood", 0.65f, 10, 10, 0.999f, SCREEN_HEIGHT, 50, 0.99f, SCREEN_WIDTH, 2.2f, false, true, false);
					_pixelEffect2.PixelColor = NESColors.BrownYellow2;
				}

				if (_pixelEffect3 == null)
				{
					// This is the only effect that takes GRAVITY and -GRAVITY - 200 as its fourth
					// and seventh arguments, and the only one with ChangeFacing set.
					_pixelEffect3 = new PixelsEffect("Rain", 0.62f, 200, GRAVITY, 0.999f, 5, -GRAVITY - 200, 0.99f, SCREEN_WIDTH, 2.2f, false, true, false);
					_pixelEffect3.PixelColor = NESColors.XtraMidnightBlue;
					_pixelEffect3.ChangeFacing = true;
					_pixelEffect3.ResetIfOutOfScreen = true;
				}
				
				if (_pixelEffect4 == null)
				{
					_pixelEffect4 = new PixelsEffect("MeteorologicalRandom", 0.62f, 40, 50, 0.999f, 5, 100, 0.99f, SCREEN_WIDTH, 10, false, true, false);
					_pixelEffect4.PixelColor = NESColors.BrownYellow1;
					_pixelEffect4.ResetIfOutOfScreen = true;
				}

				if (_pixelEffect5 == null)
				{
					_pixelEffect5 = new PixelsEffect("MeteorologicalRandom", 0.62f, 40, 50, 0.999f, 5, 100, 0.99f, SCREEN_WIDTH, 10, true, true, false);
					_pixelEffect5.PixelColor = NESColors.Red1;
					_pixelEffect5.ResetIfOutOfScreen = true;
				}

				if (_pixelEffect6 == null)
				{
					// This uses the same GRAVITY-based arguments as the rain effect, but with 40
					// pixels and a step of 10.
					_pixelEffect6 = new PixelsEffect("MeteorologicalRandom", 0.62f, 40, GRAVITY, 0.999f, 5, -GRAVITY - 200, 0.99f, SCREEN_WIDTH, 10, false, true, false);
					_pixelEffect6.PixelColor = NESColors.BrownYellow1;
					_pixelEffect6.ResetIfOutOfScreen = true;
				}

				// Under normal gravity, the boss flag chooses the pair: effects 1 and 4 without a
				// boss, effects 3 and 6 with one. Under reversed gravity the boss flag is ignored
				// and effects 2 and 5 run.
				if (_player.NormalGravity)
				{
					if (!_bossActive)
					{
						_pixelEffect1.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY);
						_pixelEffect2.HideAll();
						_pixelEffect3.HideAll();
						_pixelEffect4.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
						_pixelEffect5.HideAll();
						_pixelEffect6.HideAll();
					}
					else
					{
						_pixelEffect1.HideAll();
						_pixelEffect2.HideAll();
						_pixelEffect3.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
						_pixelEffect4.HideAll();
						_pixelEffect5.HideAll();
						_pixelEffect6.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
					}
				}
				else
				{
					_pixelEffect1.HideAll();
					_pixelEffect2.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY);
					_pixelEffect3.HideAll();
					_pixelEffect4.HideAll();
					_pixelEffect5.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
					_pixelEffect6.HideAll();
				}
			}
			else
			{
				// Initialization on being hit
				if (_pixelEffect1 == null)
				{
					_pixelEffect1 = new PixelsEffect("WhiteBlood", 0.65f, 10, 10, 0.999f, SCREEN_HEIGHT, 50, 0.99f, SCREEN_WIDTH, 2.2f, false, true, false);
					_pixelEffect1.PixelColor = NESColors.DarkOrange4;
				}

				if (_pixelEffect2 == null)
				{
					_pixelEffect2 = new PixelsEffect("WhiteBlood", 0.65f, 10, 10, 0.999f, SCREEN_HEIGHT, 50, 0.99f, SCREEN_WIDTH, 2.2f, true, true, false);
					_pixelEffect2.PixelColor = NESColors.BrownYellow2;
				}

				if (_pixelEffect3 == null)
				{
					_pixelEffect3 = new PixelsEffect("Rain", 0.62f, 200, GRAVITY, 0.999f, 5, -GRAVITY - 200, 0.99f, SCREEN_WIDTH, 2.2f, true, true, false);
					_pixelEffect3.PixelColor = NESColors.XtraMidnightBlue;
					_pixelEffect3.ChangeFacing = true;
					// ChangeFlipY is set only on this New Game Plus rain effect. The non-New Game
					// Plus rain effect leaves it alone.
					_pixelEffect3.ChangeFlipY = true;
					_pixelEffect3.ResetIfOutOfScreen = true;
				}

				if (_pixelEffect4 == null)
				{
					_pixelEffect4 = new PixelsEffect("MeteorologicalRandom", 0.62f, 40, 50, 0.999f, 5, 100, 0.99f, SCREEN_WIDTH, 10, true, true, false);
					_pixelEffect4.PixelColor = NESColors.BrownYellow1;
					_pixelEffect4.ResetIfOutOfScreen = true;
				}

				if (_pixelEffect5 == null)
				{
					_pixelEffect5 = new PixelsEffect("MeteorologicalRandom", 0.62f, 40, 50, 0.999f, 5, 100, 0.99f, SCREEN_WIDTH, 10, false, true, false);
					_pixelEffect5.PixelColor = NESColors.Red1;
					_pixelEffect5.ResetIfOutOfScreen = true;
				}

				if (_pixelEffect6 == null)
				{
					_pixelEffect6 = new PixelsEffect("MeteorologicalRandom", 0.62f, 40, GRAVITY, 0.999f, 5, -GRAVITY - 200, 0.99f, SCREEN_WIDTH, 10, true, true, false);
					_pixelEffect6.PixelColor = NESColors.BrownYellow1;
					_pixelEffect6.ResetIfOutOfScreen = true;
				}

				// Mirrors the stage 2 logic with the gravity test reversed, and with the ±120
				// offsets reversed for effects 4, 3, 6 and 5. Effects 1 and 2 stay at the camera
				// Y.
				if (!_player.NormalGravity)
				{
					if (!_bossActive)
					{
						_pixelEffect1.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY);
						_pixelEffect2.HideAll();
						_pixelEffect3.HideAll();
						_pixelEffect4.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
						_pixelEffect5.HideAll();
						_pixelEffect6.HideAll();
					}
					else
					{
						_pixelEffect1.HideAll();
						_pixelEffect2.HideAll();
						_pixelEffect3.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
						_pixelEffect4.HideAll();
						_pixelEffect5.HideAll();
						_pixelEffect6.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
					}
				}
				else
				{
					_pixelEffect1.HideAll();
					_pixelEffect2.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY);
					_pixelEffect3.HideAll();
					_pixelEffect4.HideAll();
					_pixelEffect5.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
					_pixelEffect6.HideAll();
				}
			}
		}
		else if (_stageNumber == 3)
		{
			if (!newGamePlusActive)
			{
				// Initialization
				if (_pixelEffect1 == null)
				{
					_pixelEffect1 = new PixelsEffect("MeteorologicalRandom", 0.62f, 100, 50, 0.999f, 5, -100, 0.99f, SCREEN_WIDTH, 10, false, true, false);
					_pixelEffect1.PixelColor = NESColors.White;
					_pixelEffect1.ResetIfOutOfScreen = true;
				}

				if (_pixelEffect2 == null)
				{
					_pixelEffect2 = new PixelsEffect("MeteorologicalRandom", 0.62f, 100, 200, 0.999f, 5, -300, 0.99f, SCREEN_WIDTH, 10, true, true, false);
					_pixelEffect2.PixelColor = NESColors.Red1;
					_pixelEffect2.ResetIfOutOfScreen = true;
				}

				// Under normal gravity with a boss active, both stage 3 effects are hidden.
				if (_player.NormalGravity)
				{
					if (!_bossActive)
					{
						_pixelEffect1.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
					}
					else
					{
						_pixelEffect1.HideAll();   
					}
					_pixelEffect2.HideAll();
				}
				else
				{
					_pixelEffect2.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
					_pixelEffect1.HideAll();
				}
			}
			else
			{
				// Initialization
				if (_pixelEffect1 == null)
				{
					_pixelEffect1 = new PixelsEffect("MeteorologicalRandom", 0.62f, 100, 50, 0.999f, 5, -100, 0.99f, SCREEN_WIDTH, 10, true, true, false);
					_pixelEffect1.PixelColor = NESColors.White;
					_pixelEffect1.ResetIfOutOfScreen = true;
				}

				if (_pixelEffect2 == null)
				{
					_pixelEffect2 = new PixelsEffect("MeteorologicalRandom", 0.62f, 100, 200, 0.999f, 5, -300, 0.99f, SCREEN_WIDTH, 10, false, true, false);
					_pixelEffect2.PixelColor = NESColors.Red1;
					_pixelEffect2.ResetIfOutOfScreen = true;
				}

				// Under the reversed gravity test, effect 1 is offset by -120. In the other case
				// effect 2 is offset by +120.
				if (!_player.NormalGravity)
				{
					if (!_bossActive)
					{
						_pixelEffect1.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
					}
					else
					{
						_pixelEffect1.HideAll();   
					}
					_pixelEffect2.HideAll();
				}
				else
				{
					_pixelEffect2.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
					_pixelEffect1.HideAll();
				}
			}
		}
		else if (_stageNumber == 5)
		{
			if (!newGamePlusActive)
			{
				if (_pixelEffect1 == null)
				{
					_pixelEffect1 = new PixelsEffect("WhiteBlood", 0.4f, 300, 100f, 0.995f, 5, 20, 0.98f, SCREEN_WIDTH, 2.2f, true, true, true);
					_pixelEffect1.PixelColor = NESColors.Black;
				}

				if (_pixelEffect2 == null)
				{
					_pixelEffect2 = new PixelsEffect("WhiteBlood", 0.4f, 300, 100f, 0.995f, 5, 20, 0.98f, SCREEN_WIDTH, 2.2f, false, true, true);
					_pixelEffect2.PixelColor = NESColors.Black;
				}

				// Unlike stages 1 and 3, the normal-gravity effect here is offset by -120 and the
				// other one by +120.
				if (_player.NormalGravity)
				{
					_pixelEffect1.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
					_pixelEffect2.HideAll();
				}
				else
				{
					_pixelEffect2.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
					_pixelEffect1.HideAll();
				}
			}
			else
			{
				if (_pixelEffect1 == null)
				{
					_pixelEffect1 = new PixelsEffect("WhiteBlood", 0.4f, 300, 100f, 0.995f, 5, 20, 0.98f, SCREEN_WIDTH, 2.2f, false, true, true);
					_pixelEffect1.PixelColor = NESColors.Black;
				}

				if (_pixelEffect2 == null)
				{
					_pixelEffect2 = new PixelsEffect("WhiteBlood", 0.4f, 300, 100f, 0.995f, 5, 20, 0.98f, SCREEN_WIDTH, 2.2f, true, true, true);
					_pixelEffect2.PixelColor = NESColors.Black;
				}

				if (!_player.NormalGravity)
				{
					_pixelEffect1.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
					_pixelEffect2.HideAll();
				}
				else
				{
					_pixelEffect2.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
					_pixelEffect1.HideAll();
				}
			}
		}
		else if (_stageNumber == 7)
		{
			// This matches stage 5 except for the third argument, 100 instead of 300.
			if (!newGamePlusActive)
			{
				if (_pixelEffect1 == null)
				{
					_pixelEffect1 = new PixelsEffect("WhiteBlood", 0.4f, 100, 100f, 0.995f, 5, 20, 0.98f, SCREEN_WIDTH, 2.2f, true, true, true);
					_pixelEffect1.PixelColor = NESColors.Black;
				}

				if (_pixelEffect2 == null)
				{
					_pixelEffect2 = new PixelsEffect("WhiteBlood", 0.4f, 100, 100f, 0.995f, 5, 20, 0.98f, SCREEN_WIDTH, 2.2f, false, true, true);
					_pixelEffect2.PixelColor = NESColors.Black;
				}

				if (_player.NormalGravity)
				{
					_pixelEffect1.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
					_pixelEffect2.HideAll();
				}
				else
				{
					_pixelEffect2.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
					_pixelEffect1.HideAll();
				}
			}
			else
			{
				if (_pixelEffect1 == null)
				{
					_pixelEffect1 = new PixelsEffect("WhiteBlood", 0.4f, 100, 100f, 0.995f, 5, 20, 0.98f, SCREEN_WIDTH, 2.2f, false, true, true);
					_pixelEffect1.PixelColor = NESColors.Black;
				}

				if (_pixelEffect2 == null)
				{
					_pixelEffect2 = new PixelsEffect("WhiteBlood", 0.4f, 100, 100f, 0.995f, 5, 20, 0.98f, SCREEN_WIDTH, 2.2f, true, true, true);
					_pixelEffect2.PixelColor = NESColors.Black;
				}

				// This uses the same reversed offsets and gravity test as the stage 5 New Game
				// Plus branch.
				if (!_player.NormalGravity)
				{
					_pixelEffect1.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY + 120);
					_pixelEffect2.HideAll();
				}
				else
				{
					_pixelEffect2.UpdateAndShowPixelEffect(deltaTime, cameraX, cameraY - 120);
					_pixelEffect1.HideAll();
				}
			}
		}
	}
		
	/// <summary>
	/// Uses OR-assignment, so this method can set the shared shake flag but never clears it. A flag
	/// raised by ActivateScreenShake stays raised here. Stage1Shaker is called every frame, which
	/// also advances its timer on every stage.
	/// </summary>
	private void ManageScreenShake(float deltaTime)
	{
		bool screenShake = false;

		// In the first stage, under the first ground, the screen is extremely shaked at a point
		screenShake |= Stage1Shaker(deltaTime);

		_screenShake |= screenShake;
	}

	/// <summary>
	/// Static so it can be called without an instance. It overwrites the duration and speed of any
	/// shake already running.
	/// </summary>
	public static void ActivateScreenShake(float duration, float shakeSpeed)
	{
		_screenShake = true;
		_shakeDuration = duration;
		_screenShakeSpeed = shakeSpeed;
	}

	/// <summary>
	/// While the player is in BeingHit or Die, this returns true for the first 0.1 s of time
	/// gathered in that state. During that time it forces speed 0.01 and duration 0.1. After that
	/// it returns false and restores _screenShakeOriginalSpeed. Leaving those states resets the
	/// timer, so the next hit shakes again.
	/// </summary>
	private bool BeingHitShaker(float deltaTime)
	{
		bool shaked = false;
		if (_player.PlayerState == Assets.Scripts.Player.PlayerStates.BeingHit || _player.PlayerState == Assets.Scripts.Player.PlayerStates.Die)
		{
			if (_shakerTimerHit < 0.1f)
			{
				_shakerTimerHit += deltaTime;
				shaked = true;

				_screenShakeSpeed = 0.01f;
				_shakeDuration = 0.1f;
			}
			else
			{
				shaked = false;
				_screenShakeSpeed = _screenShakeOriginalSpeed;
			}
		}
		else
		{
			_shakerTimerHit = 0;
		}
		return shaked;
	}

	/// <summary>
	/// The timer runs whatever the stage. It shakes only on stage 1 with player X below 4800,
	/// during the first 2 s of each cycle. Once the timer passes 10 it wraps to 0. For example, 1.5
	/// shakes, 5.0 does not, and 10.01 resets.
	/// </summary>
	private bool Stage1Shaker(float deltaTime)
	{
		bool shaked = false;

		_screenShakeTimerStage1 += deltaTime;
		if (_stageNumber == 1 && _player.PositionX < 4800 && _screenShakeTimerStage1 < 2)
		{
			shaked = true;
		}
		else if (_screenShakeTimerStage1 > 10)
		{
		   _screenShakeTimerStage1 = 0;
		}
		return shaked;
	}

	/// <summary>
	/// Does nothing until settings exist. Both cubes are moved to the camera every call. The sign
	/// of brightness picks which cube gets the alpha, brightness * 0.002, and the other is set to
	/// 0. For example, 50 gives the brightness cube an alpha of 0.1, and -100 gives the darkness
	/// cube an alpha of 0.2.
	/// </summary>
	private void UpdateBrightnessCube()
	{
		if (_settings == null)
		{
			return;
		}

		// Zero lands in this branch, which makes both alphas 0.
		if (_settings.brightness >= 0)
		{
			_brightnessCube.transform.position = new Vector3(actualCameraX, actualCameraY, -9.6f);
			Color color = _brightnessMeshRenderer.material.color;
			_brightnessMeshRenderer.material.color = new Color(color.r, color.g, color.b, _settings.brightness * 0.01f * 0.2f);

			_darknessCube.transform.position = new Vector3(actualCameraX, actualCameraY, -9.6f);
			Color color2 = _darknessMeshRenderer.material.color;
			_darknessMeshRenderer.material.color = new Color(color2.r, color2.g, color2.b, 0);
		}
		else
		{
			_brightnessCube.transform.position = new Vector3(actualCameraX, actualCameraY, -9.6f);
			Color color = _brightnessMeshRenderer.material.color;
			_brightnessMeshRenderer.material.color = new Color(color.r, color.g, color.b, 0);

			_darknessCube.transform.position = new Vector3(actualCameraX, actualCameraY, -9.6f);
			Color color2 = _darknessMeshRenderer.material.color;
			_darknessMeshRenderer.material.color = new Color(color2.r, color2.g, color2.b, (-_settings.brightness) * 0.01f * 0.2f);
		}
	}

	/// <summary>
	/// The options screen turns input into an integer action code. SelectedMenuEnum is read after
	/// Update, so the handler matches the submenu shown after this frame's input.
	/// </summary>
	private void ManageOptions(float deltaTime)
	{
		int returnAction = _optionsScreen.Update(deltaTime);

		// Manage actions for each option
		switch (_optionsScreen.SelectedMenuEnum)
		{
			// -------------- GLOBAL --------------
			case Assets.Scripts.OptionsScreen.OptionShown.Global:
				ManageGlobalOptions(returnAction);
				break;
				
			// -------------- AUDIO --------------
			case Assets.Scripts.OptionsScreen.OptionShown.Audio:
				ManageAudioOptions(returnAction);
				break;

			// -------------- VIDEO --------------
			case Assets.Scripts.OptionsScreen.OptionShown.Video:
				ManageVideoOptions(returnAction);
				break;

			// ---------- CONTROLS ---------------
			case Assets.Scripts.OptionsScreen.OptionShown.Controls:
				ManageControlsOptions(returnAction);
				break;

			// ---------- PRO INTERFACE ---------------
			case Assets.Scripts.OptionsScreen.OptionShown.ProInterface:
				ManageProInterfaceOptions(returnAction);
				break;

			// ---------- BRIGHTNESS ---------------
			case Assets.Scripts.OptionsScreen.OptionShown.Brightness:
				ManageBrightnessOptions(returnAction);
				break;

			// ---------- CONTROLS CONFIG ---------------
			case Assets.Scripts.OptionsScreen.OptionShown.ControlsConfig:
				ManageControlsConfigOptions(returnAction);
				break;
		} 
	}

	/// <summary>
	/// Handles the codes from the top-level options menu. Code -1 closes options, codes 1 to 4 open
	/// a submenu with an accept sound, and 5 applies a language change. Any other code is ignored.
	/// </summary>
	private void ManageGlobalOptions(int returnAction)
	{   
        // Back
        switch (returnAction)
        {
            case -1:
                _optionsOpened = false;
                _optionsScreen.GlobalSettings.Visible = false;
                Assets.Scripts.OptionsScreen.PlaySoundOptions("exitOptions");
                // On stage 0, closing options restarts title music. AlreadyLooped picks which of
                // the two audio sources plays.
                if (_stageNumber == 0)
                {
                    if (!_startScreen.AlreadyLooped)
                    {
                        SoundAssets.audioSource.Play();
                    }
                    else
                    {
                        SoundAssets.audioSource2.Play();
                    }
                }
                break;

            // Audio settings
            case 1:
                _optionsScreen.ChangeSelectedMenu(Assets.Scripts.OptionsScreen.OptionShown.Audio);
                Assets.Scripts.OptionsScreen.PlaySoundOptions("acceptOption");
                break;

			// Video settings
			case 2:
				_optionsScreen.ChangeSelectedMenu(Assets.Scripts.OptionsScreen.OptionShown.Video);
				Assets.Scripts.OptionsScreen.PlaySoundOptions("acceptOption");
                break;

			// Control settings
			case 3:
				_optionsScreen.ChangeSelectedMenu(Assets.Scripts.OptionsScreen.OptionShown.Controls);
				Assets.Scripts.OptionsScreen.PlaySoundOptions("acceptOption");
				break;

			// PRO settings
			case 4:
				_optionsScreen.ChangeSelectedMenu(Assets.Scripts.OptionsScreen.OptionShown.ProInterface);
				Assets.Scripts.OptionsScreen.PlaySoundOptions("acceptOption");
				break;

			// Language changed
			case 5:
                // The language index is read from the fifth digital slider of the selected menu.
                // Settings are saved first, then ChangeLanguage reads the new value. After that,
                // the options, start-screen and pause texts are rebuilt in the new language.
                _settings.language = _optionsScreen.SelectedMenu.DigitalSliders[4].ActualValue;
				SaveLoad.SaveSettings(_settings);
				ChangeLanguage();
				_optionsScreen.ChangeAllTexts();
				if (_startScreen != null)
				{
					_startScreen.ChangeMainMenuTexts();
				}
				// Pause texts are rebuilt only when the array exists and its first entry is set.
				if (_textPause != null && _textPause[0] != null)
				{
					ChangeTextOfPauseOptions();
				}
				break;

            default:
                break;
		}
	}

	/// <summary>
	/// Maps settings indices 0 to 6 to a language name. The font style is reset to normal first, so
	/// only Russian ends up with the Cyrillic style. An unknown index keeps the previous LANGUAGE
	/// but still resets the font and reloads the texts.
	/// </summary>
	private void ChangeLanguage()
	{
		infoSingleton.currentFontStyle = infoSingleton.normalFontStyle;
		switch (_settings.language)
		{
			case 0:
				infoSingleton.LANGUAGE = "English";
				break;
			case 1:
				infoSingleton.LANGUAGE = "Spanish";
				break;
			case 2:
				infoSingleton.LANGUAGE = "Italian";
				break;
			case 3:
				infoSingleton.LANGUAGE = "French";
				break;
			case 4:
				infoSingleton.LANGUAGE = "German";
				break;
			case 5:
				infoSingleton.LANGUAGE = "Russian";
				infoSingleton.currentFontStyle = infoSingleton.cyrillicFontStyle;
				break;
			case 6:
				infoSingleton.LANGUAGE = "Polish";
				break;
			default:
				break;
		}
		// Runs after LANGUAGE and the font style have been set for the chosen index.
		_gameStaticScenes.loadTexts();
	}
}
