/*
 * Plays the ending cutscenes: the first Update call starts a music clip picked by scene number,
 * and scene 6 runs a long scripted sequence. For scene 6 the constructor finds the scene's
 * sprites, sets their depth and visibility and starts the first background clip. A completion
 * callback on that background animator raises a shared flag, and each timed step of
 * UpdateNormalEnding either waits on that flag or counts seconds in _sectionTime. Update returns
 * the value the step machine produces, which is 0 on every frame except the one where a scene
 * number is handed back to the caller.
 */
using System;
using Rewired;
using UnityEngine;
using Assets.Scripts.SoundAssets;

namespace Assets.Scripts.TheaterScreens {

    public class Endings : TheaterScreen {

        /// <summary>
        /// Added to the 2-second drift in section 2, so the jewels move for 2.2 seconds before the
        /// goddess clip starts.
        /// </summary>
        private const float WAIT_TIME = 0.2f;

        /// <summary>
        /// Set only by the background animator's AnimationCompleted callback. Every step that waits
        /// on it clears it before calling Play, so a completion left over from an earlier clip
        /// cannot skip the next wait.
        /// </summary>
        private bool _animationFinished;

        private int _scene;
        private int _endingNumber;
        /// <summary>
        /// Section numbers do not follow playback order. The run is 0, 1, 17, 2, 3, 4, 16, 5, 6, 7,
        /// 8, then either 33 or 9 and 10, then 11 and finally 12, which has no branch and does
        /// nothing.
        /// </summary>
        private int _section;
        /// <summary>
        /// Seconds spent in the current section. Each transition resets it, and some sections keep
        /// it at zero while they wait so the timer only starts once the wait is over.
        /// </summary>
        private float _sectionTime;
        private bool _startedPlayingMusic;
        /// <summary>
        /// Phase input for CalculateSineForFairy. It grows by half of deltaTime, so one sine cycle
        /// takes two seconds of play.
        /// </summary>
        private float _sineTime;

        #region Normal Ending
        private tk2dSpriteAnimator _fairy;
        private tk2dSpriteAnimator _lightJewel;
        private tk2dSpriteAnimator _lightningJewel;
        private tk2dSpriteAnimator _fireIceJewel;
        private tk2dSpriteAnimator _bloodJewel;
        private tk2dSpriteAnimator _darkJewel;
        private tk2dSpriteAnimator _bg;
        /// <summary>
        /// Starting x of the background, used as the reference for the ±216 scroll in sections 8 to
        /// 10.
        /// </summary>
        private float _initialPositionBG;
        /// <summary>
        /// Copy of the background animator that shows the "A09Frame" clip on top of the scrolling
        /// background. It is visible only in sections 9 and 10.
        /// </summary>
        private tk2dSpriteAnimator _bg2;
        private tk2dTextMesh _text;
        private tk2dSprite _black;

        /// <summary>
        /// Running timers handed by ref to Helpers.AppearAndDisappearText. Every text section
        /// resets both timers so each block of text starts its timing fresh.
        /// </summary>
        private float _textTimeAppear;
        private float _textTimeDisappear;
        #endregion

        private GameStaticScenes _gameStaticScenes;

        /// <summary>
        /// For Japanese the indent is eight spaces instead of two. It is put in front of every line
        /// of ending text built in UpdateNormalEnding.
        /// </summary>
        public Endings(int scene) : base (scene) {
            if (infoSingleton.LANGUAGE == "Japanese") {
                _doubleSpace = "        ";
            } else {
                _doubleSpace = "  ";
            }

            _gameStaticScenes = GameStaticScenes.Instance;

            _scene = scene;

            // Only scene 6 sets up sprites. In other scenes these fields stay null, which is fine
            // only because UpdateNormalEnding runs for scene 6 alone.
            if (_scene == 6) {
                GameObject blackGameObject = GameObject.Find("Black");
                _black = blackGameObject.GetComponent<tk2dSprite>();
                // These z values set the layer order: black at -7, background at -8, the
                // background copy and the text at -8.1, and the fairy and jewels at -8.5.
                _black.transform.position = new Vector3(_black.transform.position.x, _black.transform.position.y, -7f);
                _black.gameObject.SetActive(true);

                GameObject bgAnimationGameObject = GameObject.Find("BGAnimation");
                _bg = bgAnimationGameObject.GetComponent<tk2dSpriteAnimator>();
                _bg.transform.position = new Vector3(_bg.transform.position.x, _bg.transform.position.y, -8f);
                _bg.gameObject.SetActive(true);
                _bg.Play("A01Flash");
                // The sequence runs on this callback. Every clip later played on _bg raises
                // _animationFinished when it finishes, including the ones sections 3, 5, 7 and 11
                // wait for.
                _bg.AnimationCompleted = (x, y) => {
                    this._animationFinished = true;
                };
                _initialPositionBG = _bg.transform.position.x;

                GameObject bg2AnimationGameObject = GameObject.Find("BGAnimation");
                // Instantiating the component clones its whole GameObject and returns the animator
                // on the clone. The clone starts hidden until section 8 shows it.
                _bg2 = UnityEngine.Object.Instantiate(_bg);
                _bg2.transform.position = new Vector3(_bg.transform.position.x, _bg.transform.position.y, -8.1f);
                _bg2.gameObject.SetActive(false);

                GameObject textGameObject = GameObject.Find("PotionMasterText");
                _text = textGameObject.GetComponent<tk2dTextMesh>();
                _text.transform.position = new Vector3(_text.transform.position.x, _text.transform.position.y, -8.1f);
                _text.gameObject.SetActive(true);
                // The text starts black and empty of visible content. Sections 4 to 8 drive its
                // appearance through Helpers.AppearAndDisappearText.
                _text.color = NESColors.Black;

                GameObject fairyGameObject = GameObject.Find("Fäy");
                _fairy = fairyGameObject.GetComponent<tk2dSpriteAnimator>();
                _fairy.transform.position = new Vector3(_fairy.transform.position.x, _fairy.transform.position.y, -8.5f);
                _fairy.gameObject.SetActive(false);

                GameObject jewel4GameObject = GameObject.Find("Jewel4");
                _lightningJewel = jewel4GameObject.GetComponent<tk2dSpriteAnimator>();
                _lightningJewel.transform.position = new Vector3(_lightningJewel.transform.position.x, _lightningJewel.transform.position.y, -8.5f);
                _lightningJewel.gameObject.SetActive(false);

                GameObject jewel1GameObject = GameObject.Find("Jewel1");
                _bloodJewel = jewel1GameObject.GetComponent<tk2dSpriteAnimator>();
                _bloodJewel.transform.position = new Vector3(_bloodJewel.transform.position.x, _bloodJewel.transform.position.y, -8.5f);
                _bloodJewel.gameObject.SetActive(false);

                GameObject jewel3GameObject = GameObject.Find("Jewel3");
                _fireIceJewel = jewel3GameObject.GetComponent<tk2dSpriteAnimator>();
                _fireIceJewel.transform.position = new Vector3(_fireIceJewel.transform.position.x, _fireIceJewel.transform.position.y, -8.5f);
                _fireIceJewel.gameObject.SetActive(false);

                GameObject jewel2GameObject = GameObject.Find("Jewel2");
                _darkJewel = jewel2GameObject.GetComponent<tk2dSpriteAnimator>();
                _darkJewel.transform.position = new Vector3(_darkJewel.transform.position.x, _darkJewel.transform.position.y, -8.5f);
                _darkJewel.gameObject.SetActive(false);

                GameObject jewel5GameObject = GameObject.Find("Jewel5");
                _lightJewel = jewel5GameObject.GetComponent<tk2dSpriteAnimator>();
                _lightJewel.transform.position = new Vector3(_lightJewel.transform.position.x, _lightJewel.transform.position.y, -8.5f);
                _lightJewel.gameObject.SetActive(false);
            }
        }

        #region Update
        /// <summary>
        /// Returns 0 unless a branch asks for another value: scene 6 returns what the step machine
        /// returns, and scene 7 returns 7 once its flag is set and skip is pressed.
        /// </summary>
        public override int Update(float deltaTime) {
            int nextScene = 0;

            // Music starts only once per screen. Scenes 2 to 6 each pick a clip, and any other
            // scene replays whatever clip the shared audio source already holds.
            if (_startedPlayingMusic == false) {
                if (_scene == 2) {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip2;
                } else if (_scene == 3) {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip3;
                } else if (_scene == 4) {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip4;
                } else if (_scene == 5) {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip5;
                } else if (_scene == 6) {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.ending1;
                }

                // Both settings are percentages scaled to 0–1. For example, music 80 and global 50
                // give 0.5 × 0.8 × 0.5 = 0.2.
                SoundAssets.SoundAssets.audioSource.volume = 0.5f * (SaveLoad.savedSettings.musicVolume * 0.01f) * (SaveLoad.savedSettings.globalVolume * 0.01f);
                // The clip does not loop, so it plays through once while the ending runs.
                SoundAssets.SoundAssets.audioSource.loop = false;
                SoundAssets.SoundAssets.audioSource.Play();
                _startedPlayingMusic = true;
            }

            if (_scene == 6) {
                nextScene = UpdateNormalEnding(deltaTime);
            } else if (_scene == 7) {
                // Scene 7 responds to the skip button only after _animationFinished has been set.
                if (_animationFinished && Controls.IsSkipButtonPressed()) {
                    nextScene = 7;
                }
            }

            return nextScene;
        }

        /// <summary>
        /// Advances the ending by one frame as a state machine on _section. It returns 6 only on
        /// the frame that section 11 finishes and 0 on every other frame.
        /// </summary>
        private int UpdateNormalEnding(float deltaTime) {
            int nextScene = 0;

            // Time is added before the branch, so a section that resets _sectionTime during a
            // transition starts counting again on the next frame.
            _sectionTime += deltaTime;
            if (_section == 0) { //Animation with the combined jewels
                // Holding _sectionTime at zero while "A01Flash" plays means the 0.5-second pause
                // is measured from the end of the clip.
                if (_animationFinished == false) {
                    _sectionTime = 0f;
                } else if (_sectionTime > 0.5f) {
                    _section = 1;
                    _sectionTime = 0f;
                    _text.text = string.Empty;

                    _bg.Play("A02Cores");
                    _bloodJewel.gameObject.SetActive(true);
                    _lightningJewel.gameObject.SetActive(true);
                    _fireIceJewel.gameObject.SetActive(true);
                    _darkJewel.gameObject.SetActive(true);
                    _bloodJewel.Play();
                    _lightningJewel.Play();
                    _fireIceJewel.Play();
                    _darkJewel.Play();

                    _fairy.gameObject.SetActive(true);
                    // The fairy starts at (-265, -214) and flies toward about (7, 89) in section
                    // 1.
                    _fairy.transform.position = new Vector3(-265, -214, _fairy.transform.position.z);
                    _fairy.Play("Standing");
                }
            } else if (_section == 1) { //Fäy flying to the goddess
                // The && means movement stops as soon as either x comes within 1 unit of 7 or y
                // comes within 1 unit of 89, not only when both do.
                if (Math.Abs(_fairy.transform.position.x - (7)) > 1 && Math.Abs(_fairy.transform.position.y - (80 + 9)) > 1) {
                    float sineValue = CalculateSineForFairy(_sineTime);
                    // The sine is sampled before the phase advances. The added vertical speed is
                    // ±25 around 50, so the fairy climbs at 25 to 75 while moving right at 50.
                    _sineTime += deltaTime / 2;
                    MoveToThisVelocity(deltaTime, ref _fairy, 50f, 50f + sineValue * 5f);
                    // Held at zero during the flight so the 0.5-second wait below counts from
                    // arrival.
                    _sectionTime = 0;
                } else {
                    if (_sectionTime > 0.5f) {
                        _section = 17;
                        _sectionTime = 0f;
                        _text.text = string.Empty;
                        _fairy.gameObject.SetActive(false);

                        // Only a run with zero continues gets the shining light-jewel clip.
                        // Otherwise the jewel is shown without starting a new clip.
                        if (MainGameScript2.continuesUsed == 0) {
                            _lightJewel.Play("CoreLightFayShining");
                        }

                        _lightJewel.gameObject.SetActive(true);
                    }
                }
            } else if (_section == 17) { // fay disappearing in the core
                // A fixed 1.5-second pause with no movement before the jewels spread.
                if (_sectionTime > (1.5f)) {
                    _section = 2;
                    _sectionTime = 0f;
                    _text.text = string.Empty;
                }
            } else if (_section == 2) { // goddes  appearing effect and jewels disappearing
                // Each jewel drifts outward on its own heading for the 2.2-second section, left
                // and right ones at 14 and diagonal ones at 10 per axis.
                MoveToThisVelocity(deltaTime, ref _lightJewel, 0f, -10f);
                MoveToThisVelocity(deltaTime, ref _lightningJewel, 14f, 0f);
                MoveToThisVelocity(deltaTime, ref _fireIceJewel, 10f, 10f);
                MoveToThisVelocity(deltaTime, ref _bloodJewel, -14f, 0f);
                MoveToThisVelocity(deltaTime, ref _darkJewel, -10f, 10f);

                if (_sectionTime >= (WAIT_TIME + 2f)) {
                    _section = 3;
                    _sectionTime = 0f;
                    _text.text = string.Empty;
                    // Cleared before "A03GoddessAppearing" starts so section 3 waits for that
                    // clip's own completion.
                    _animationFinished = false;

                    _fairy.gameObject.SetActive(false);
                    _lightJewel.gameObject.SetActive(false);
                    _lightningJewel.gameObject.SetActive(false);
                    _bloodJewel.gameObject.SetActive(false);
                    _darkJewel.gameObject.SetActive(false);
                    _fireIceJewel.gameObject.SetActive(false);
                    _bg.Play("A03GoddessAppearing");
                }
            } else if (_section == 3) { // final goddess appearing
                if (_animationFinished == true) {
                    _textTimeAppear = 0f;
                    _textTimeDisappear = 0f;
                    _section = 4;
                    _sectionTime = 0f;
                    _animationFinished = false;
                    _bg.Play("A04GoddessLoop");
                }
            } else if (_section == 4) {
                // The string is rebuilt every frame from three localized keys, each line indented
                // by _doubleSpace.
                _text.text = _singleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN1_01") + _doubleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN1_02") + _doubleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN1_03");
                float secondsToAppear = 1f;
                float sectionDuration = 8f;
                float secondsToDisappear = 1f;

                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, secondsToAppear, sectionDuration, secondsToDisappear, _text);

                // Moves on once 8 seconds have passed. Fading in and out within that span is left
                // to Helpers.AppearAndDisappearText.
                if (_sectionTime > sectionDuration) {
                    _textTimeAppear = 0f;
                    _textTimeDisappear = 0f;
                    _section = 16;
                    _sectionTime = 0f;
                    _animationFinished = false;
                }
            } else if (_section == 16) {
                // A single localized line, pushed down by _tripleReturn and shown for 6 seconds.
                _text.text = _tripleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN2_01");
                float secondsToAppear = 1f;
                float sectionDuration = 6f;
                float secondsToDisappear = 1f;

                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, secondsToAppear, sectionDuration, secondsToDisappear, _text);

                if (_sectionTime > sectionDuration) {
                    _textTimeAppear = 0f;
                    _textTimeDisappear = 0f;
                    _section = 5;
                    _sectionTime = 0f;
                    _text.text = string.Empty;
                    _animationFinished = false;
                    _bg.Play("A05GoddessDisappearing");
                }
            } else if (_section == 5) { // goddess disappearing
                if (_animationFinished == true) {
                    _textTimeAppear = 0f;
                    _textTimeDisappear = 0f;
                    _section = 6;
                    _sectionTime = 0f;

                    // The next text depends on continues: three lines from the "3A" keys for zero
                    // continues, otherwise two lines from the "3B" keys. Unlike sections 4 and 16,
                    // it is set once here rather than every frame.
                    if (MainGameScript2.continuesUsed == 0) {
                        _text.text = _singleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN3A_01") + _doubleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN3A_02") + _doubleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN3A_03");
                    } else {
                        _text.text = _doubleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN3B_01") + _doubleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN3B_02");
                    }

                    _animationFinished = false;
                    _bg.Play("A06HoleAppearing");
                }
            } else if (_section == 6) { // The potion master tries to enter the hole
                float secondsToAppear = 1f;
                float sectionDuration = 8f;
                float secondsToDisappear = 1f;

                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, secondsToAppear, sectionDuration, secondsToDisappear, _text);

                if (_sectionTime > sectionDuration) {
                    _textTimeAppear = 0f;
                    _textTimeDisappear = 0f;
                    _section = 7;
                    _sectionTime = 0f;
                    _animationFinished = false;
                    _bg.Play("A07VillageHealing");
                }
            } else if (_section == 7) { // Village health
                if (_animationFinished == true) {
                    _section = 8;
                    _sectionTime = 0f;

                    _text.text = _doubleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN4_01") + _doubleReturn + _doubleSpace + _gameStaticScenes.searchKey("ENDING_SCREEN4_02");

                    _animationFinished = false;
                    _bg.Play("A08PeopleHealing");
                }
            } else if (_section == 8) { // People health
                float secondsToAppear = 1f;
                float sectionDuration = 8f;
                float secondsToDisappear = 1f;

                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, secondsToAppear, sectionDuration, secondsToDisappear, _text);

                if (_sectionTime > sectionDuration) {
                    _textTimeAppear = 0f;
                    _textTimeDisappear = 0f;
                    _sectionTime = 0f;
                    _animationFinished = false;

                    // With zero continues the scrolling sections 9 and 10 are skipped and section
                    // 33 is used instead. Both paths end in section 11.
                    if (MainGameScript2.continuesUsed == 0) {
                        _section = 33;
                    } else {
                        _section = 9;
                        _bg.Play("A09BG");
                        // The background starts 216 units right of its initial x, so section 9
                        // scrolls it across 432 units to 216 left of its initial x.
                        _bg.transform.position = new Vector3(_initialPositionBG + 216, _bg.transform.position.y, _bg.transform.position.z);
                        _bg2.gameObject.SetActive(true);
                        _bg2.Play("A09Frame");
                    }
                }
            } else if (_section == 9) {
                if (_sectionTime > 2f) {
                    // After a 2-second hold, the background moves left at -32 while the _bg2 frame
                    // stays where it is.
                    MoveToThisVelocity(deltaTime, ref _bg, -32f, 0f);
                    if (_bg.transform.position.x < _initialPositionBG - 216) {
                        _section = 10;
                        _sectionTime = 0f;
                        _animationFinished = false;
                    }
                }
            } else if (_section == 10) {
                if (_sectionTime > 1.5f) {
                    _section = 11;
                    _sectionTime = 0f;
                    _animationFinished = false;
                    _bg.Play("A09BGDisappearing");
                    // The background returns to its initial x for its closing clip and the frame
                    // copy is hidden.
                    _bg.transform.position = new Vector3(_initialPositionBG, _bg.transform.position.y, _bg.transform.position.z);
                    _bg2.gameObject.SetActive(false);
                }
            } else if (_section == 11) { // Both section 10 and 33 go to 11 - end section 
                if (_animationFinished == true) {
                    _section = 12;
                    _sectionTime = 0f;
                    _text.text = string.Empty;
                    // The 6 is returned only on this frame. Section 12 has no branch, so later
                    // calls return 0.
                    nextScene = 6;
                    _animationFinished = false;
                }
            } else if (_section == 33) { //normal ending, cut corners
                if (_sectionTime > 8f) {
                    // On this path the music is stopped before the closing village clip plays. The
                    // path through sections 9 and 10 leaves the music running.
                    SoundAssets.SoundAssets.StopMusic();

                    _section = 11;
                    _sectionTime = 0f;
                    _text.text = string.Empty;
                    _animationFinished = false;
                    _bg.Play("A08VillageDisappearing");
                }
            }

            return nextScene;
        }
        #endregion Update

        #region Calculations

        /// <summary>
        /// The two terms use the same sine, so this equals 5·sin(2π·sineTime): an amplitude of 5
        /// with a period of one phase unit. For example, sineTime 0.25 gives 5.
        /// </summary>
        private static float CalculateSineForFairy(float sineTime) {
            // In C#, the trigonometric functions like Math.Cos, Math.Sin, and Math.Tan all use Radians, not degrees.
            // 360 degrees equal 2π.
            // 180 degrees equal π.
            return 20 * (float)Math.Sin(2 * Math.PI * sineTime) - (20 - 5) * (float)Math.Sin(2 * Math.PI * sineTime);
        }
        #endregion
    }
}
