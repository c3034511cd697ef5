/*
 * Drives the continue screen shown after the player loses, in one of three layouts picked once in
 * the constructor from the global challenge-mode and boss-rush flags. The constructor finds
 * existing scene objects by name, activates them and sets their depths. In the normal layout it
 * also stages a dying player and a fairy and keeps the menu hidden at first. Update runs each
 * frame: it starts the looping music once, then either refreshes mode-specific text or types out
 * the continue message. It then lets up and down move the potion cursor between two rows, and
 * accept returns a scene number from AcceptOption.
 */
namespace Assets.Scripts.TheaterScreens
{
    using UnityEngine;

    public class ContinueScreen : TheaterScreen
    {
        private tk2dTextMesh _textGotWeapon;
        private tk2dTextMesh _continueText;
        private Player _player;
        private Fairy _fairyInGame;
        private tk2dSprite _black;
        private tk2dSprite _pauseFrame;
        private tk2dSpriteAnimator _potion;

        private bool _firstTimeShoot = true;
        private bool _startedPlayingMusic = false;
        private bool _animationFinished = true;

        /// <summary>
        /// Holds the full localized continue message, set only in the normal layout; _continueText
        /// starts empty and Update reveals this string over time.
        /// </summary>
        private string _originalText = string.Empty;

        private int _scene;
        private int _sceneState;
        /// <summary>
        /// Accumulates deltaTime and is reset to 0 after each cursor move or accept, so input is
        /// ignored until it passes WAIT_TIME (0.2 s) again and a held button cannot act every
        /// frame.
        /// </summary>
        private float _sceneStateTime;
        public const float WAIT_TIME = 0.2f;

        private float _potInitX;
        /// <summary>
        /// Cursor start position, recorded after the constructor has moved the cursor. AcceptOption
        /// and ChangeSelectedOption compare the current y against _potInitY to know which of the
        /// two rows is selected.
        /// </summary>
        private float _potInitY;

        /// <summary>
        /// Drives the normal layout's timing: it counts a 1.5 s delay, then restarts at 0 and
        /// measures the typing. Past 10 the menu shows, and past 10.5 accept is taken. The other
        /// layouts pin it at 11.
        /// </summary>
        private float _textTime;
        /// <summary>
        /// Passed by ref to Helpers.WriteLetters on every call, so the character count carries
        /// across frames.
        /// </summary>
        private int _lastNumberOfCharacters;
        private bool _startSpeaking = false;

        private tk2dTextMesh _textTimeScore;
        private tk2dTextMesh _textEnemies;
        private tk2dTextMesh _bossRushText;

        private GameStaticScenes _gameStaticScenes;

        public ContinueScreen(int scene) : base(scene)
        {
            this._gameStaticScenes = GameStaticScenes.Instance;

            this._scene = scene;

            // Challenge layout: the menu frame, option text and cursor are shown at once, and a
            // text block shows the completion percentage. The elapsed time itself is written by
            // Update into _textTimeScore.
            if (MainGameScript2.challengeModeActive)
            {
                var pauseFrame = GameObject.Find("PauseScreen");
                this._pauseFrame = pauseFrame.GetComponent<tk2dSprite>();
                this._pauseFrame.gameObject.SetActive(true);
                // Z depths layer the screen: black backdrop at -7, frame at -7.1, option text and
                // cursor at -7.2, score texts at -8.1. Only z changes here; x and y are kept.
                this._pauseFrame.transform.position = new Vector3(this._pauseFrame.transform.position.x, this._pauseFrame.transform.position.y, -7.1f);

                var pauseText = GameObject.Find("PauseText");
                this._textGotWeapon = pauseText.GetComponent<tk2dTextMesh>();
                this._textGotWeapon.gameObject.SetActive(true);
                this._textGotWeapon.transform.position = new Vector3(this._textGotWeapon.transform.position.x, this._textGotWeapon.transform.position.y, -7.2f);

                var pot = GameObject.Find("PotionIcon");
                this._potion = pot.GetComponent<tk2dSpriteAnimator>();
                this._potion.gameObject.SetActive(true);
                this._potion.transform.position = new Vector3(this._potion.transform.position.x, this._potion.transform.position.y, -7.2f);
                this._potInitX = this._potion.transform.position.x;
                this._potInitY = this._potion.transform.position.y;

                var b = GameObject.Find("Black");
                this._black = b.GetComponent<tk2dSprite>();
                this._black.transform.position = new Vector3(this._black.transform.position.x, this._black.transform.position.y, -7f);
                this._black.gameObject.SetActive(true);

                var tTimeScore = GameObject.Find("ScoreTextTime");
                this._textTimeScore = tTimeScore.GetComponent<tk2dTextMesh>();
                // Moved to the fixed point (-60, 0) instead of keeping its scene x and y.
                this._textTimeScore.transform.position = new Vector3(-60, 0, -8.1f);
                this._textTimeScore.gameObject.SetActive(true);

                var additionalText = GameObject.Find("AdditionalText");
                this._bossRushText = additionalText.GetComponent<tk2dTextMesh>();
                this._bossRushText.transform.position = new Vector3(this._bossRushText.transform.position.x, this._bossRushText.transform.position.y, -8.1f);
                this._bossRushText.gameObject.SetActive(true);

                // Written once here; unlike the boss-rush list it is not rebuilt each frame, and
                // only _textTimeScore changes later.
                this._bossRushText.text = $"CHALLENGE MODE - GAME OVER\n\n\n\n      {MainGameScript2.percentageFinished}% COMPLETED\n\n\n\n         TIME:\n\n\n\n\n\n";
            }
            else if (MainGameScript2.bossRushActive)
            {
                // Frame, option text and cursor are lowered by 32 units, while the results text is
                // anchored at its upper-left corner at (-200, 100). _potInitY is read after the
                // shift, so row detection still matches the moved cursor.
                float yDif = 32f;

                var pauseFrame = GameObject.Find("PauseScreen");
                this._pauseFrame = pauseFrame.GetComponent<tk2dSprite>();
                this._pauseFrame.gameObject.SetActive(true);
                this._pauseFrame.transform.position = new Vector3(this._pauseFrame.transform.position.x, this._pauseFrame.transform.position.y - yDif, -7.1f);

                var pauseText = GameObject.Find("PauseText");
                this._textGotWeapon = pauseText.GetComponent<tk2dTextMesh>();
                this._textGotWeapon.gameObject.SetActive(true);
                this._textGotWeapon.transform.position = new Vector3(this._textGotWeapon.transform.position.x, this._textGotWeapon.transform.position.y - yDif, -7.2f);

                var pot = GameObject.Find("PotionIcon");
                this._potion = pot.GetComponent<tk2dSpriteAnimator>();
                this._potion.gameObject.SetActive(true);
                this._potion.transform.position = new Vector3(this._potion.transform.position.x, this._potion.transform.position.y - yDif, -7.2f);
                this._potInitX = this._potion.transform.position.x;
                this._potInitY = this._potion.transform.position.y;

                var b = GameObject.Find("Black");
                this._black = b.GetComponent<tk2dSprite>();
                this._black.transform.position = new Vector3(this._black.transform.position.x, this._black.transform.position.y, -7f);
                this._black.gameObject.SetActive(true);

                var additionalText = GameObject.Find("AdditionalText");
                this._bossRushText = additionalText.GetComponent<tk2dTextMesh>();
                this._bossRushText.anchor = TextAnchor.UpperLeft;
                this._bossRushText.transform.position = new Vector3(-200, 100, -8.1f);
                this._bossRushText.gameObject.SetActive(true);
            }
            else
            {
                // Normal layout: the menu starts hidden while a dying player and a fairy are
                // staged. The sprite found here is handed to the Player constructor.
                var pot = GameObject.Find("PotionMaster");
                tk2dSpriteAnimator potionSprite = pot.GetComponent<tk2dSpriteAnimator>();

                var pauseText = GameObject.Find("PauseText");
                this._textGotWeapon = pauseText.GetComponent<tk2dTextMesh>();
                this._textGotWeapon.gameObject.SetActive(false);
                this._textGotWeapon.transform.position = new Vector3(this._textGotWeapon.transform.position.x, this._textGotWeapon.transform.position.y, -7.2f);
                this._textGotWeapon.text = this._gameStaticScenes.searchKey("PAUSE_OPTIONS_01") + this._doubleReturn + this._gameStaticScenes.searchKey("PAUSE_OPTIONS_04");

                pauseText = GameObject.Find("ContinueText");
                this._continueText = pauseText.GetComponent<tk2dTextMesh>();
                this._continueText.gameObject.SetActive(true);
                this._continueText.transform.position = new Vector3(this._continueText.transform.position.x, this._continueText.transform.position.y, -7.2f);

                // Three localized lines are joined into the message Update types out. The mesh is
                // cleared so nothing shows until typing starts.
                this._originalText = this._gameStaticScenes.searchKey("CONTINUE_01") + this._doubleReturn + this._gameStaticScenes.searchKey("CONTINUE_02") + this._doubleReturn + this._gameStaticScenes.searchKey("CONTINUE_03");
                this._continueText.text = string.Empty;

                var pauseScreen = GameObject.Find("PauseScreen");
                this._pauseFrame = pauseScreen.GetComponent<tk2dSprite>();
                this._pauseFrame.gameObject.SetActive(false);
                this._pauseFrame.transform.position = new Vector3(this._pauseFrame.transform.position.x, this._pauseFrame.transform.position.y, -7.1f);

                pot = GameObject.Find("PotionIcon");
                this._potion = pot.GetComponent<tk2dSpriteAnimator>();
                this._potion.gameObject.SetActive(false);
                this._potion.transform.position = new Vector3(this._potion.transform.position.x, this._potion.transform.position.y, -7.2f);
                this._potInitX = this._potion.transform.position.x;
                this._potInitY = this._potion.transform.position.y;

                this._player = new Player(potionSprite, 3, 5);
                // The player starts at (-20, 0), and the fairy below is placed 30 units further
                // left at the same height.
                this._player.Start(-20, 0);
                this._player.Animator.gameObject.SetActive(true);
                this._player.Animator.transform.position = new Vector3(this._player.Animator.transform.position.x, this._player.Animator.transform.position.y, -7.1f);

                // The death clip matches the attack state saved for the continue screen, and
                // PlayFrom starts it 5 seconds in. If the state matches none of the four, no clip
                // is started here.
                if (MainGameScript2.playerStateForContinue == Player.AttackStates.Normal)
                {
                    this._player.Animator.PlayFrom("A Dying", 5f);
                }
                else if (MainGameScript2.playerStateForContinue == Player.AttackStates.Lightning)
                {
                    this._player.Animator.PlayFrom("B Dying", 5f);
                }
                else if (MainGameScript2.playerStateForContinue == Player.AttackStates.IceFire)
                {
                    this._player.Animator.PlayFrom("C Dying", 5f);
                }
                else if (MainGameScript2.playerStateForContinue == Player.AttackStates.Dash)
                {
                    this._player.Animator.PlayFrom("D Dying", 5f);
                }

                this._fairyInGame = new Fairy(this._player.PositionX - 30, this._player.PositionY);
                this._fairyInGame.Animator.gameObject.SetActive(true);
                this._fairyInGame.Animator.transform.position = new Vector3(this._fairyInGame.Animator.transform.position.x, this._fairyInGame.Animator.transform.position.y, -7.1f);

                var b = GameObject.Find("Black");
                this._black = b.GetComponent<tk2dSprite>();
                this._black.transform.position = new Vector3(this._black.transform.position.x, this._black.transform.position.y, -7f);
                this._black.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns 0 on every frame except one where accept is taken with the menu live; that frame
        /// returns AcceptOption's scene number, 8 or 9.
        /// </summary>
        public override int Update(float deltaTime)
        {
            int scene = 0;

            if (!this._startedPlayingMusic)
            {
                // Music starts on the first Update rather than in the constructor, and the flag
                // keeps it from restarting each frame. Volume example: music 80 and global 100
                // give 0.5 × 0.8 × 1.0 = 0.4.
                SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.continueScreen;
                SoundAssets.SoundAssets.audioSource.volume = 0.5f * (SaveLoad.savedSettings.musicVolume * 0.01f) * (SaveLoad.savedSettings.globalVolume * 0.01f);
                SoundAssets.SoundAssets.audioSource.loop = true;
                SoundAssets.SoundAssets.audioSource.Play();
                this._startedPlayingMusic = true;
            }

            this._sceneStateTime += deltaTime;

            // The cursor position is copied out, changed by the menu input below and written back
            // at the end; x is never altered.
            float x = this._potion.transform.position.x;
            float y = this._potion.transform.position.y;

            if (MainGameScript2.challengeModeActive)
            {
                // Setting 11 every frame keeps _textTime above the 10.5 accept threshold, so only
                // WAIT_TIME limits input in this mode.
                this._textTime = 11f; // Activate input and show continue now
                this.ActivateContinueFrame();
                this._textGotWeapon.text = this._gameStaticScenes.searchKey("PAUSE_OPTIONS_01") + this._doubleReturn + this._gameStaticScenes.searchKey("PAUSE_OPTIONS_04");
                // The elapsed time is refreshed every frame.
                this._textTimeScore.text = " " + ScoreScreen.GetSecondsAndMinutes(MainGameScript2.secondsInGame, true);
            }
            else if (MainGameScript2.bossRushActive)
            {
                this._textTime = 11f; // Activate input and show continue now
                this.ActivateContinueFrame();
                this._textGotWeapon.text = this._gameStaticScenes.searchKey("PAUSE_OPTIONS_01") + this._doubleReturn + this._gameStaticScenes.searchKey("PAUSE_OPTIONS_04");
                // The results list is rebuilt from scratch every frame. Each boss line shows time
                // and hits, with PERFECT! when hits are 0. The first line is always written.
                this._bossRushText.text = "              BOSS RUSH - GAME OVER\n\n\n";
                this._bossRushText.text += $"        PRIUS --- {ScoreScreen.GetSecondsAndMinutes(ScoreScreen.timePrius, true)} --- {(ScoreScreen.heartsPrius == 0 ? "PERFECT!" : "HITS: " + ScoreScreen.heartsPrius)}\n\n";
                if (ScoreScreen.timeArcadio > 0f)
                {
                    this._bossRushText.text += $"      ARCADIO --- {ScoreScreen.GetSecondsAndMinutes(ScoreScreen.timeArcadio, true)} --- {(ScoreScreen.heartsArcadio == 0 ? "PERFECT!" : "HITS: " + ScoreScreen.heartsArcadio)}\n\n";
                }
                else
                {
                    // A boss with no recorded time (not above 0) gets blank lines instead, so the
                    // later rows keep their spacing.
                    this._bossRushText.text += "\n\n";
                }
                if (ScoreScreen.timeFirhaz > 0f)
                {
                    this._bossRushText.text += $"       FIRHAZ --- {ScoreScreen.GetSecondsAndMinutes(ScoreScreen.timeFirhaz, true)} --- {(ScoreScreen.heartsFirhaz == 0 ? "PERFECT!" : "HITS: " + ScoreScreen.heartsFirhaz)}\n\n";
                }
                else
                {
                    this._bossRushText.text += "\n\n";
                }
                if (ScoreScreen.timeDragons > 0f)
                {
                    this._bossRushText.text += $"DRAGON SKULLS --- {ScoreScreen.GetSecondsAndMinutes(ScoreScreen.timeDragons, true)} --- {(ScoreScreen.heartsDragons == 0 ? "PERFECT!" : "HITS: " + ScoreScreen.heartsDragons)}\n\n";
                }
                else
                {
                    this._bossRushText.text += "\n\n";
                }
                if (ScoreScreen.timeDhraza > 0f)
                {
                    this._bossRushText.text += $"      DH'RAZA --- {ScoreScreen.GetSecondsAndMinutes(ScoreScreen.timeDhraza, true)} --- {(ScoreScreen.heartsDhraza == 0 ? "PERFECT!" : "HITS: " + ScoreScreen.heartsDhraza)}\n\n";
                }
                else
                {
                    this._bossRushText.text += "\n\n";
                }
                if (ScoreScreen.timePrius2 > 0f)
                {
                    this._bossRushText.text += $"   PRIUS (II) --- {ScoreScreen.GetSecondsAndMinutes(ScoreScreen.timePrius2, true)} --- {(ScoreScreen.heartsPrius2 == 0 ? "PERFECT!" : "HITS: " + ScoreScreen.heartsPrius2)}\n\n";
                }
                else
                {
                    this._bossRushText.text += "\n\n";
                }
                if (ScoreScreen.timeBaduk > 0f)
                {
                    this._bossRushText.text += $"   LORD BADUK --- {ScoreScreen.GetSecondsAndMinutes(ScoreScreen.timeBaduk, true)} --- {(ScoreScreen.heartsBaduk == 0 ? "PERFECT!" : "HITS: " + ScoreScreen.heartsBaduk)}\n\n";
                }
                else
                {
                    this._bossRushText.text += "\n\n";
                }
                if (ScoreScreen.timeSuperBaduk > 0f)
                {
                    this._bossRushText.text += $"  SUPER BADUK --- {ScoreScreen.GetSecondsAndMinutes(ScoreScreen.timeSuperBaduk, true)} --- {(ScoreScreen.heartsSuperBaduk == 0 ? "PERFECT!" : "HITS: " + ScoreScreen.heartsSuperBaduk)}\n\n\n\n";
                }
                else
                {
                    this._bossRushText.text += "\n\n";
                }
            }
            else
            {
                // The fairy exists and updates only in the normal layout.
                this._fairyInGame.UpdateFairy(deltaTime, this._player, null);

                this._textTime += deltaTime;
                // After 1.5 s the typing begins and _textTime restarts at 0, so the 10 and 10.5
                // thresholds below count from the start of typing. Example: frames of 0.5 s reach
                // 2.0, which triggers the reset to 0.
                if (this._textTime > 1.5f && !this._startSpeaking)
                {
                    this._startSpeaking = true;
                    this._textTime = 0f;
                }

                if (this._startSpeaking)
                {
                    // The revealed text is recomputed each frame from the elapsed typing time; the
                    // 10 and the sound name are passed straight to the helper.
                    this._continueText.text = Helpers.WriteLetters(this._textTime, this._originalText, 10f, "faySpeaks", ref this._lastNumberOfCharacters);
                }

                // Activate input and show continue now
                if (this._textTime > 10f)
                {
                    this.ActivateContinueFrame();
                }
                // Accept during typing skips ahead by setting _textTime to 10. The menu appears on
                // the next frame, but an option is only taken once _textTime passes 10.5, so the
                // skip press and an option choice cannot fall on the same frame.
                if (Controls.IsAcceptButtonPressed() && this._sceneStateTime > WAIT_TIME && this._textTime < 10f)
                {
                    this.PlaySoundOptions("acceptOption");
                    this._textTime = 10f;
                }
            }

            if (this._animationFinished)
            {
                // Up and down do the same thing here: with only two rows, either press toggles the
                // cursor.
                if (Controls.IsDownPressed() && this._sceneStateTime > WAIT_TIME)
                {
                    y = this.ChangeSelectedOption(y);

                    this._sceneStateTime = 0.0f;
                }
                else if (Controls.IsUpPressed() && this._sceneStateTime > WAIT_TIME)
                {
                    y = this.ChangeSelectedOption(y);

                    this._sceneStateTime = 0.0f;
                }
            }

            // Options are taken only when the menu is live (_textTime above 10.5) and WAIT_TIME
            // has passed since the last move or accept.
            if (Controls.IsAcceptButtonPressed() && this._sceneStateTime > WAIT_TIME && this._textTime > 10.5f && this._animationFinished) //ACCEPT
            {
                this.PlaySoundOptions("acceptOption");

                // A cursor move in this frame resets _sceneStateTime, so accept cannot fire in
                // that same frame.
                scene = this.AcceptOption(y);

                this._sceneStateTime = 0.0f;
            }

            this._potion.transform.position = new Vector3(x, y, this._potion.transform.position.z);

            return scene;
        }

        /// <summary>
        /// Shows the cursor, option text and frame. It is called every frame once the menu is due;
        /// repeat calls only set the objects active again.
        /// </summary>
        private void ActivateContinueFrame()
        {
            this._potion.gameObject.SetActive(true);
            this._textGotWeapon.gameObject.SetActive(true);
            this._pauseFrame.gameObject.SetActive(true);
        }

        /// <summary>
        /// The cursor at its start y selects scene 9; any other y, which is 16 below the start,
        /// selects 8.
        /// </summary>
        private int AcceptOption(float actualPotY)
        {
            int scene;

            if (actualPotY == this._potInitY)
            {
                scene = 9;
                this.PlaySoundOptions("acceptOption");
            }
            else
            {
                scene = 8;
                this.PlaySoundOptions("acceptOption");
            }

            return scene;
        }

        /// <summary>
        /// Toggles between two rows: at the start y it moves 16 down, anywhere else it moves 16 up.
        /// Example: a start y of 50 gives 34, and the next press gives 50 again.
        /// </summary>
        private float ChangeSelectedOption(float actualPotY)
        {
            if (actualPotY == this._potInitY)
            {
                actualPotY -= 16f;
            }
            else
            {
                actualPotY += 16f;
            }

            this.PlaySoundOptions("selectOption");

            return actualPotY;
        }

        /// <summary>
        /// Every menu sound goes through here: the sound is played, and
        /// SoundAssets.ResetSoundsPlayed is called right after it.
        /// </summary>
        private void PlaySoundOptions(string sound)
        {
            SoundAssets.SoundAssets.PlaySound(sound);
            SoundAssets.SoundAssets.ResetSoundsPlayed();
        }
    }
}
