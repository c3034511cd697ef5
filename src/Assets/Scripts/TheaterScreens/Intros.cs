/*
 * Plays one of two timed intro cutscenes, chosen by the scene number given to the constructor.
 * Scene 10 is a three-part intro over a shaking background. Scene 11 runs a chain of logo fades
 * and then six story sections in which jewels appear, drift apart and vanish. The constructor
 * finds the scene's sprites and text mesh, sets their depth and hides what is not yet needed; each
 * frame Update starts the music once, advances the chosen intro's state machine and checks the
 * skip button. Both state machines share _section and _sectionTime, which every transition resets
 * together with the text-fade timers, and animation-completed callbacks set flags that later
 * frames poll.
 */
namespace Assets.Scripts.TheaterScreens
{
    /// <summary>
    /// State lives in fields rather than locals because each Update call handles a single frame and
    /// has to resume where the previous call stopped.
    /// </summary>
    public class Intros : TheaterScreen
    {
        const float WAIT_TIME = 0.2f;
        const float WAIT_TIME2 = 0.6f; // Minimum time after the intro starts before skipping is allowed.
        /// <summary>
        /// Set by the background's AnimationCompleted callback. Each transition that starts a clip
        /// it will wait on clears this first, so a completion left over from the previous clip
        /// cannot advance the next section.
        /// </summary>
        bool _animationFinished;

        /// <summary>
        /// 10 or 11 selects an intro. Any other value leaves every sprite field null, and Update
        /// then only changes audio settings and returns 0 on every call.
        /// </summary>
        int _scene;
        int _introNumber;
        /// <summary>
        /// For scene 10 the values are 0 to 2. For scene 11, 0 and 20 to 24 are the logo sequence
        /// and 1 to 6 are the story; Update reads this to decide whether a skip jumps to the story
        /// or ends the intro.
        /// </summary>
        int _section;
        /// <summary>
        /// Seconds since the current section began. Every section change sets it back to 0, so all
        /// thresholds in the update methods are relative to the start of their section.
        /// </summary>
        float _sectionTime;
        bool _startedPlayingMusic;

        float _sineTime;
        tk2dSpriteAnimator _fairy;
        tk2dSpriteAnimator _lightJewel;
        tk2dSpriteAnimator _lightningJewel;
        tk2dSpriteAnimator _fireIceJewel;
        tk2dSpriteAnimator _bloodJewel;
        tk2dSpriteAnimator _darkJewel;
        tk2dSpriteAnimator _bg;
        tk2dTextMesh _text;
        tk2dSprite _black;
        /// <summary>
        /// Direction of the next shake step in the first potion intro section; it flips whenever
        /// _shakerTime passes its threshold.
        /// </summary>
        bool _movingRight;

        /// <summary>
        /// Passed by ref to Helpers.AppearAndDisappearText so fade progress carries over between
        /// frames. Transitions clear both, so the next text fades from the beginning.
        /// </summary>
        float _textTimeAppear;
        float _textTimeDisappear;
        /// <summary>
        /// Set by callbacks on the light jewel only: _gemFinish when its appear clip ends,
        /// _gemFinish2 when its disappear clip ends. The other four jewels are switched along with
        /// it.
        /// </summary>
        bool _gemFinish;
        bool _gemFinish2;

        /// <summary>
        /// Time since the last direction flip of the shake; reset to 0 at each flip.
        /// </summary>
        float _shakerTime;
        GameStaticScenes _gameStaticScenes;

        /// <summary>
        /// Counted up by Update on every call. StartCreationIntro resets it to 0, so in scene 11 it
        /// measures time since the story began and is compared with WAIT_TIME2 before a skip may
        /// end the intro.
        /// </summary>
        float _pressButtonTimer;

        /// <summary>
        /// Looks up scene objects by name with GameObject.Find, which returns only active objects,
        /// so each named object has to exist and be active when this runs or GetComponent is called
        /// on null. Sets _doubleSpace, which is declared in the base class, then prepares only the
        /// objects used by the chosen intro.
        /// </summary>
        public Intros(int scene) : base(scene)
        {
            _gameStaticScenes = GameStaticScenes.Instance;
            _scene = scene;

            // _doubleSpace is the indent placed before every line of text; Japanese gets eight
            // spaces instead of two.
            if (infoSingleton.LANGUAGE == "Japanese")
            {
                _doubleSpace = "        ";
            }
            else
            {
                _doubleSpace = "  ";
            }

            // Intro Potion Master.
            if (_scene == 10)
            {
                // The z values give each layer its own depth: black at -7, background at -8, text
                // at -8.1, fairy and jewels at -8.5. Only x and y are kept from the scene.
                UnityEngine.GameObject go = UnityEngine.GameObject.Find("Black"); // Find the black sprite in the Game Scene.
                _black = go.GetComponent<tk2dSprite>();
                _black.transform.position = new UnityEngine.Vector3(_black.transform.position.x, _black.transform.position.y, -7f);
                _black.gameObject.SetActive(true);

                go = UnityEngine.GameObject.Find("BGPotionMaster"); // Find the spritebg in the Game Scene.
                _bg = go.GetComponent<tk2dSpriteAnimator>();
                _bg.transform.position = new UnityEngine.Vector3(_bg.transform.position.x, _bg.transform.position.y, -8f);
                _bg.gameObject.SetActive(true);
                // The potion intro starts on its first clip at once; UpdatePotionMasterIntro
                // switches to the later clips.
                _bg.Play("PotionMaster1");
                // The handler stays attached for the life of the screen, so every clip the
                // background plays afterwards can raise _animationFinished.
                _bg.AnimationCompleted = (sprite, clip) => 
                {
                    _animationFinished = true;
                };

                go = UnityEngine.GameObject.Find("PotionMasterText"); // Find the text mesh in the Game Scene.
                _text = go.GetComponent<tk2dTextMesh>();
                _text.transform.position = new UnityEngine.Vector3(_text.transform.position.x, _text.transform.position.y, -8.1f);
                _text.gameObject.SetActive(true);
                _text.color = NESColors.Black;
            }
            else if (_scene == 11)
            {
                UnityEngine.GameObject go = UnityEngine.GameObject.Find("Black"); // Find the black sprite in the Game Scene.
                _black = go.GetComponent<tk2dSprite>();
                _black.transform.position = new UnityEngine.Vector3(_black.transform.position.x, _black.transform.position.y, -7f);
                _black.gameObject.SetActive(true);

                go = UnityEngine.GameObject.Find("BGCreation"); // Find the spritebg in the Game Scene.
                _bg = go.GetComponent<tk2dSpriteAnimator>();
                _bg.transform.position = new UnityEngine.Vector3(_bg.transform.position.x, _bg.transform.position.y, -8f);
                _bg.gameObject.SetActive(true);
                // Play with no clip name starts the animator's default clip, which is shown during
                // section 0 before the first logo fade-out.
                _bg.Play();
                _bg.AnimationCompleted = (sprite, clip) =>
                {
                    _animationFinished = true;
                };

                go = UnityEngine.GameObject.Find("CreationText"); // Find the text mesh in the Game Scene.
                _text = go.GetComponent<tk2dTextMesh>();
                _text.transform.position = new UnityEngine.Vector3(_text.transform.position.x, _text.transform.position.y, -8.1f);
                _text.gameObject.SetActive(true);
                _text.color = NESColors.Black;

                go = UnityEngine.GameObject.Find("Fäy"); // Find the fairy object in the Game Scene.
                _fairy = go.GetComponent<tk2dSpriteAnimator>();
                _fairy.transform.position = new UnityEngine.Vector3(_fairy.transform.position.x, _fairy.transform.position.y, -8.5f);
                // The fairy and the five jewels are found while active and then hidden; the jewels
                // are shown again in creation section 3.
                _fairy.gameObject.SetActive(false);

                go = UnityEngine.GameObject.Find("Jewel4"); // Find the jewel object in the Game Scene.
                _lightningJewel = go.GetComponent<tk2dSpriteAnimator>();
                _lightningJewel.transform.position = new UnityEngine.Vector3(_lightningJewel.transform.position.x, _lightningJewel.transform.position.y, -8.5f);
                _lightningJewel.gameObject.SetActive(false);

                go = UnityEngine.GameObject.Find("Jewel1"); // Find the jewel object in the Game Scene.
                _bloodJewel = go.GetComponent<tk2dSpriteAnimator>();
                _bloodJewel.transform.position = new UnityEngine.Vector3(_bloodJewel.transform.position.x, _bloodJewel.transform.position.y, -8.5f);
                _bloodJewel.gameObject.SetActive(false);

                go = UnityEngine.GameObject.Find("Jewel3"); // Find the jewel object in the Game Scene.
                _fireIceJewel = go.GetComponent<tk2dSpriteAnimator>();
                _fireIceJewel.transform.position = new UnityEngine.Vector3(_fireIceJewel.transform.position.x, _fireIceJewel.transform.position.y, -8.5f);
                _fireIceJewel.gameObject.SetActive(false);

                go = UnityEngine.GameObject.Find("Jewel2"); // Find the jewel object in the Game Scene.
                _darkJewel = go.GetComponent<tk2dSpriteAnimator>();
                _darkJewel.transform.position = new UnityEngine.Vector3(_darkJewel.transform.position.x, _darkJewel.transform.position.y, -8.5f);
                _darkJewel.gameObject.SetActive(false);

                go = UnityEngine.GameObject.Find("JewelLightCreation"); // Find the jewel object in the Game Scene.
                _lightJewel = go.GetComponent<tk2dSpriteAnimator>();
                _lightJewel.transform.position = new UnityEngine.Vector3(_lightJewel.transform.position.x, _lightJewel.transform.position.y, -8.5f);
                _lightJewel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// On the first call it picks the music clip and sets the volume. It then advances this
        /// scene's intro and lets the skip button override the result. Returns 0 while the intro
        /// continues, and 10 or 11 when that intro ends or is skipped.
        /// </summary>
        public override int Update(float deltaTime)
        {
            int option = 0;
            _pressButtonTimer += deltaTime;

            if (!_startedPlayingMusic)
            {
                if (_scene == 10)
                {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.introPotionMaster;
                }
                else if (_scene == 11)
                {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.introCreation;
                }
                // Half of the product of the two saved percentages; with music at 80 and global at
                // 50 the volume is 0.5 × 0.8 × 0.5 = 0.2.
                SoundAssets.SoundAssets.audioSource.volume = 0.5f * (SaveLoad.savedSettings.musicVolume * 0.01f) * (SaveLoad.savedSettings.globalVolume * 0.01f);
                SoundAssets.SoundAssets.audioSource.loop = false;

                // Only the potion intro starts its music here. The creation intro's clip is set
                // now but starts only in StartCreationIntro, after the logos.
                if(_scene == 10)
                {
                    SoundAssets.SoundAssets.audioSource.Play();
                }
                _startedPlayingMusic = true;
            }

            // The state machine runs before the skip check, so a skip in the same frame overrides
            // whatever it returned.
            if (_scene == 10)
            {
                option = UpdatePotionMasterIntro(deltaTime);

                // The potion intro can be skipped at any moment, with no minimum delay.
                if(Controls.IsSkipButtonPressed())
                {
                    option = 10;
                }
            }
            else if (_scene == 11)
            {
                option = UpdateCreationIntro(deltaTime);

                if (Controls.IsSkipButtonPressed())
                {
                    // During the logo sections, 0 and 20 to 24, a skip jumps straight to the story
                    // instead of ending the intro. Once the story runs, a skip ends it, but only
                    // after WAIT_TIME2 seconds since StartCreationIntro reset the timer; an
                    // earlier press is ignored.
                    if (_section == 0 || _section > 19)
                    {
                        StartCreationIntro();
                    }
                    else if (_pressButtonTimer > WAIT_TIME2)
                    {
                        option = 11;
                    }
                }
            }

            return option;
        }

        /// <summary>
        /// Runs three timed sections, each with localized text that fades in and out and its own
        /// background clip. Returns 10 once the last section has run for 8 seconds, and 0 before
        /// that.
        /// </summary>
        private int UpdatePotionMasterIntro(float deltaTime)
        {
            int option = 0;
            _sectionTime += deltaTime;
            _shakerTime += deltaTime;

            if (_section == 0)
            {
                // From 3.5 s into the first section the background shakes sideways, moving at +50
                // or -50 on x. The direction flips once more than 0.009 s has passed, which at 60
                // frames per second (about 0.0167 s a frame) means every frame. The shake lasts
                // until the switch at 12.5 s.
                if (_sectionTime > 3.5f)
                {
                    if (_movingRight)
                    {
                        MoveToThisVelocity(deltaTime, ref _bg, 50, 0);
                    }
                    else
                    {
                        MoveToThisVelocity(deltaTime, ref _bg, -50, 0);
                    }

                    if (_shakerTime > 0.009f)
                    {
                        _movingRight = !_movingRight;
                        _shakerTime = 0;
                    }
                }

                // The text is rebuilt from the localized keys on every frame of the section.
                // Two-line texts begin with a double return and three-line texts with a single
                // one.
                _text.text = _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_PM_SCREEN1_01") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_PM_SCREEN1_02");
                float timeAppear = 3;
                float timeDisappear = 12.5f;
                float timeAppearDisappear = 1;

                // The text fades in from 3 s and is gone by 12 s, half a second before the switch
                // at 12.5 s, with 1 s fades.
                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear, timeDisappear - 0.5f, timeAppearDisappear, _text);

                if (_sectionTime >= timeDisappear)
                {
                    _section = 1;
                    _sectionTime = 0;
                    _textTimeAppear = 0;
                    _textTimeDisappear = 0;
                    _text.text = "";
                    // Clearing the flag before PotionMaster2 starts keeps an earlier completion
                    // from counting for the new clip.
                    _animationFinished = false;
                    _bg.Play("PotionMaster2");
                }
            }
            else if (_section == 1)
            {
                _text.text = _singleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_PM_SCREEN2_01") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_PM_SCREEN2_02") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_PM_SCREEN2_03");
                float timeAppear = 1;
                float timeDisappear = 10 - 0.5f;
                float timeAppearDisappear = 1;
                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear, timeDisappear, timeAppearDisappear, _text);

                // Section 1 lasts 10 s, and its text is given 9.5 s as its disappear time.
                if (_sectionTime >= 10)
                {
                    _section = 2;
                    _sectionTime = 0;
                    _textTimeAppear = 0;
                    _textTimeDisappear = 0;
                    _text.text = "";
                    _animationFinished = false;
                    _bg.Play("PotionMaster3");
                }
            }
            else if (_section == 2)
            {
                _text.text = _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_PM_SCREEN3_01") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_PM_SCREEN3_02");
                float timeAppear = 2;
                float timeDisappear = (8);
                float timeAppearDisappear = 1;
                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear, timeDisappear + 2, timeAppearDisappear, _text);

                // This section does not change _section, so from 8 s on it returns 10 on every
                // later call.
                if (_sectionTime >= timeDisappear)
                {
                    option = 10;
                }
            }
            return option;
        }

        /// <summary>
        /// Runs the logo sequence and then six story sections, chained by timers and by the
        /// background's completion flag. Sections that wait on _animationFinished advance only
        /// after the current clip ends. Returns 11 once section 6 has run past 7 seconds, and 0
        /// otherwise.
        /// </summary>
        private int UpdateCreationIntro(float deltaTime)
        {
            int option = 0;
            _sectionTime += deltaTime;

            // These two local flags pick the logo path: after section 0 the fade-out leads to
            // section 20 or straight to 24, and after section 21 it leads to 22 or 24.
            bool lightEnds = false;
            bool blockPushEnds = false;

            if (_section == 0)
            {
                if (_sectionTime > 2f)
                {
                    if (lightEnds)
                    {
                        _section = 20;
                    }
                    else
                    {
                        _section = 24;
                    }
                    _sectionTime = 0;
                    _bg.Play("LogoMadGearFadeOut");
                    _animationFinished = false;
                }
            }
            else if (_section == 20)
            {
                // Waits for the fade-out clip started in section 0 to complete before fading in
                // the next logo.
                if (_animationFinished)
                {
                    _section = 21;
                    _sectionTime = 0;
                    _bg.Play("LogoDoloresFadeIn");
                }
            }
            else if (_section == 21)
            {
                // Each logo stays on screen for 1.8 s before its fade-out starts.
                if (_sectionTime > 1.8f)
                {
                    if (blockPushEnds)
                    {
                        _section = 22;
                    }
                    else
                    {
                        _section = 24;
                    }
                    _sectionTime = 0;
                    _bg.Play("LogoDoloresFadeOut");
                    _animationFinished = false;
                }
            }
            else if (_section == 22)
            {
                if (_animationFinished)
                {
                    _section = 23;
                    _sectionTime = 0;
                    _bg.Play("LogoHiddenTrapFadeIn");
                }
            }
            else if (_section == 23)
            {
                if (_sectionTime > 1.8f)
                {
                    _section = 24;
                    _sectionTime = 0;
                    _bg.Play("LogoHiddenTrapFadeOut");
                    _animationFinished = false;
                }
            }
            else if (_section == 24)
            {
                // The last fade-out has to finish before the story begins, so the music and the
                // first story clip start right after the logo is gone.
                if (_animationFinished)
                {
                    StartCreationIntro();
                }
            }
            else if (_section == 1)
            {
                // Section 1's text was set by StartCreationIntro, so this section only fades it:
                // in from 1 s, out by 8 s.
                float timeAppear = 1;
                float timeDisappear = (8);
                float timeAppearDisappear = 1;
                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear, timeDisappear, timeAppearDisappear, _text);

                // Every transition sets the next section's text and background clip at once, so
                // the next section only has to fade text that is already in place.
                if (_sectionTime > timeDisappear)
                {
                    _section = 2;
                    _sectionTime = 0;
                    _textTimeAppear = 0;
                    _textTimeDisappear = 0;
                    _text.text = _singleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN2_01") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN2_02") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN2_03");
                    _bg.Play("GoddessTwoPlanets");
                }

            }
            else if (_section == 2)
            {
                // The text waits 4 s before fading in and is gone by 12 s, when the jewels scene
                // starts.
                float timeAppear = 4;
                float timeDisappear = (12);
                float timeAppearDisappear = 1;
                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear, timeDisappear, timeAppearDisappear, _text);

                if (_sectionTime > timeDisappear)
                {
                    _section = 3;
                    _sectionTime = 0;
                    _textTimeAppear = 0;
                    _textTimeDisappear = 0;
                    _text.text = _singleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN3_01") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN3_02") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN3_03");
                    _bg.Play("GoddessTwoPlanetsJewels");
                }

            }
            else if (_section == 3)
            {
                // Section 3 runs in time windows: the first text fades before 7.5 s, the jewels
                // appear between 7.5 and 8 s, and a second text fades in from 9 s and out by 16 s.
                // The comparisons are strict, so a frame landing exactly on 7.5 or 8 s runs none
                // of the three branches.
                float timeAppear = 1;
                float timeDisappear1 = (7.5f);
                float timeDisappear2 = (8);
                float timeDisappear3 = (16);
                float timeAppearDisappear = 1;
                float timeAppear3 = (9);

                if (_sectionTime < timeDisappear1)
                {
                    Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear, timeDisappear1, timeAppearDisappear, _text);
                }
                else if (_sectionTime > timeDisappear1 && _sectionTime < timeDisappear2)
                {
                    // Clearing the fade timers in the gap lets the second text start its fade from
                    // zero.
                    _textTimeAppear = 0;
                    _textTimeDisappear = 0;
                    _lightJewel.gameObject.SetActive(true);
                    _lightningJewel.gameObject.SetActive(true);
                    _bloodJewel.gameObject.SetActive(true);
                    _darkJewel.gameObject.SetActive(true);
                    _fireIceJewel.gameObject.SetActive(true);

                    // The appear clips are requested on each frame of the half-second window until
                    // the light jewel's clip completes and its callback sets _gemFinish.
                    if (!_gemFinish)
                    {
                        _lightJewel.Play("CoreLightAppear");
                        _lightningJewel.Play("CoreBossMonkAppear");
                        _fireIceJewel.Play("CoreBossCloudAppear");
                        _bloodJewel.Play("CoreBossDemonessAppear");
                        _darkJewel.Play("CoreBossBadukAppear");
                        _lightJewel.AnimationCompleted = (sprite, clip) => 
                        {
                            _gemFinish = true;
                        };
                    }
                }
                else if (_sectionTime > timeDisappear2)
                {
                    Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear3, timeDisappear3, timeAppearDisappear, _text);
                }

                // Once the appear clip has ended, the idle clips are requested on every remaining
                // frame of this section.
                if (_gemFinish)
                {
                    _lightJewel.Play("CoreLight");
                    _lightningJewel.Play("CoreBossMonk");
                    _fireIceJewel.Play("CoreBossCloud");
                    _bloodJewel.Play("CoreBossDemoness");
                    _darkJewel.Play("CoreBossBaduk");
                }

                // The text switches to the second message only after 8 s, when the first has
                // already faded out.
                if (_sectionTime > timeDisappear2 && _sectionTime < timeDisappear3)
                {
                    _text.text = _singleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN4_01") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN4_02") + _doubleReturn + 
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN4_03");
                }

                if (_sectionTime > timeDisappear3)
                {
                    _section = 4;
                    _sectionTime = 0;
                    _textTimeAppear = 0;
                    _textTimeDisappear = 0;
                    // A blank layout of returns and spaces, so no message shows as section 4
                    // starts; its own text is assigned from 8 s.
                    _text.text = "\n  \n\n  \n\n  ";
                    _bg.Play("GoddessFadeOut");
                    // Only the light jewel changes clip here; the other four keep their idle
                    // clips.
                    _lightJewel.Play("CoreLightShining");
                }

            }
            else if (_section == 4)
            {
                float timeAppear = 1;
                float timeDisappear1 = (7.5f);
                float timeDisappear2 = (8);
                float timeDisappear3 = (15);
                float timeAppearDisappear = 1;
                float timeAppear3 = (9);

                // Same windows as section 3, but the second text is gone by 15 s and nothing new
                // appears in the gap.
                if (_sectionTime < timeDisappear1)
                {
                    Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear, timeDisappear1, timeAppearDisappear, _text);
                }
                else if (_sectionTime > timeDisappear1 && _sectionTime < timeDisappear2)
                {
                    _textTimeAppear = 0;
                    _textTimeDisappear = 0;
                }
                else if (_sectionTime > timeDisappear2)
                {
                    Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear3, timeDisappear3, timeAppearDisappear, _text);
                }

                if (_sectionTime > timeDisappear2 && _sectionTime < timeDisappear3)
                {
                    _text.text = _singleReturn + 
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN5_01") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN5_02") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN5_03");
                }

                // From 10.8 s (15 - 4.2) the five jewels drift apart at fixed velocities, each in
                // its own direction. From 13 s (15 - 2) they also start their disappear clips, and
                // the light jewel's callback is replaced so it now sets _gemFinish2 instead of
                // _gemFinish.
                if (_sectionTime > timeDisappear3 - 4.2f)
                {
                    if (_sectionTime < timeDisappear3 - 2f)
                    {
                        MoveToThisVelocity(deltaTime, ref _lightJewel, 000, -10);
                        MoveToThisVelocity(deltaTime, ref _lightningJewel, 14, -4);
                        MoveToThisVelocity(deltaTime, ref _fireIceJewel, 10, 10);
                        MoveToThisVelocity(deltaTime, ref _bloodJewel, -14, -4);
                        MoveToThisVelocity(deltaTime, ref _darkJewel, -10, 10);
                    }
                    else
                    {
                        MoveToThisVelocity(deltaTime, ref _lightJewel, 000, -10);
                        MoveToThisVelocity(deltaTime, ref _lightningJewel, 14, -4);
                        MoveToThisVelocity(deltaTime, ref _fireIceJewel, 10, 10);
                        MoveToThisVelocity(deltaTime, ref _bloodJewel, -14, -4);
                        MoveToThisVelocity(deltaTime, ref _darkJewel, -10, 10);

                        if (!_gemFinish2)
                        {
                            _lightJewel.Play("CoreLightShiningDisappear");
                            _lightningJewel.Play("CoreBossMonkDisappear");
                            _fireIceJewel.Play("CoreBossCloudDisappear");
                            _bloodJewel.Play("CoreBossDemonessDisappear");
                            _darkJewel.Play("CoreBossBadukDisappear");
                            _lightJewel.AnimationCompleted = (sprite, clip) => 
                            {
                                _gemFinish2 = true;
                            };
                        }

                    }

                    // After the light jewel's disappear clip completes, all five jewels are hidden
                    // together.
                    if (_gemFinish2)
                    {
                        _lightJewel.gameObject.SetActive(false);
                        _lightningJewel.gameObject.SetActive(false);
                        _bloodJewel.gameObject.SetActive(false);
                        _darkJewel.gameObject.SetActive(false);
                        _fireIceJewel.gameObject.SetActive(false);
                    }

                    // This check sits inside the 10.8 s block, which any time of 15 s or more also
                    // passes, so the section still ends at 15 s.
                    if (_sectionTime >= timeDisappear3)
                    {
                        _section = 5;
                        _sectionTime = 0;
                        _textTimeAppear = 0;
                        _textTimeDisappear = 0;
                        _text.text = _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN6_01") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN6_02");
                        _animationFinished = false;
                        // The planet change clip plays under the sixth message, which fades in
                        // from 3 s and out by 9 s.
                        _bg.Play("PlanetChange");
                    }
                }
            }
            else if (_section == 5)
            {
                float timeAppear = 3;
                float timeDisappear = (9);
                float timeAppearDisappear = 1;
                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear, timeDisappear, timeAppearDisappear, _text);

                if (_sectionTime > timeDisappear)
                {
                    _section = 6;
                    _sectionTime = 0;
                    _textTimeAppear = 0;
                    _textTimeDisappear = 0;
                    _text.text = _singleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN7_01") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN7_02") + _doubleReturn +
                                 _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN7_03");
                    _bg.Play("BadukAppears");
                }

            }
            else if (_section == 6)
            {
                float timeAppear = 0.5f;
                float timeDisappear = (7);
                float timeAppearDisappear = 1;
                float offset = 2;
                Helpers.AppearAndDisappearText(deltaTime, _sectionTime, ref _textTimeAppear, ref _textTimeDisappear, timeAppear, timeDisappear, timeAppearDisappear, _text);

                // BadukDisappears is requested on each frame between 5 s and 5.5 s (7 - 2 and 7 -
                // 2 + 0.5). Between 5.5 and 7 s only the text fades, and after 7 s the intro
                // returns 11 on every call.
                if (_sectionTime > timeDisappear - offset && _sectionTime < timeDisappear - offset + 0.5f)
                {
                    _bg.Play("BadukDisappears");
                }
                else if (_sectionTime > timeDisappear)
                {
                    option = 11;
                }
            }
            return option;
        }

        /// <summary>
        /// Begins the story part of the creation intro. It starts the music clip chosen in Update,
        /// moves to section 1 with its first text and the FirstPlanet clip, and resets
        /// _pressButtonTimer so a skip waits another WAIT_TIME2 seconds. Reached from section 24 or
        /// from a skip during the logos.
        /// </summary>
        private void StartCreationIntro()
        {
            SoundAssets.SoundAssets.audioSource.Play();
            _section = 1;
            _sectionTime = 0;
            _pressButtonTimer = 0;
            _text.text = _singleReturn +
                         _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN1_01") + _doubleReturn +
                         _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN1_02") + _doubleReturn +
                         _doubleSpace + _gameStaticScenes.searchKey("INTRO_GODDESS_SCREEN1_03");
            _bg.Play("FirstPlanet");
        }

        /// <summary>
        /// Returns 20·s - 15·s with s = sin(2π·sineTime), which is 5·sin(2π·sineTime): a wave of
        /// amplitude 5 and a period of 1. At sineTime 0.25 it gives 5, at 0.5 it gives 0 and at
        /// 0.75 it gives -5.
        /// </summary>
        private static float CalculateSineForFairy(float sineTime)
        {
            float step1 = (float)System.Math.Sin((System.Math.PI * 2) * sineTime);
            float step2 = 20f * step1 - step1 * 15f;

            return step2;
        }
    }
}
