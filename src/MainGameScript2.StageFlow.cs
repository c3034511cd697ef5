/*
 * Holds the run state that must outlive scene loads in static fields, and moves play between
 * menus, cutscene screens, stages, death and stage clear. The collected gems, chickens and killed
 * enemies are keyed by StageAndPosition. New game, game plus, challenge and boss rush all follow
 * the same order: show the black screen camera, hide the game camera, reset the saved values, set
 * the mode and stage, save, then load the level. Loading a save copies the SaveGame fields into
 * these statics through LoadAllParameters before the stored stage is loaded. ManageDeath works
 * through windows of the player's StateTime: it either wakes the player in place, plays a fairy
 * rescue, reloads the save or sends the player to the continue screen.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.enemies;
using Assets.Scripts.SoundAssets;
using Assets.Scripts.TheaterScreens;
using UnityEngine;
using UnityEngine.UI;

public partial class MainGameScript2: MonoBehaviour
{
    // The saved game's values while playing (SaveGame copies them)
    public static int _stageNumberStatic;
    /// <summary>
    /// Super lives carried between scenes. ResetParametersSave sets this back to 3, boss rush
    /// lowers it to 1, and each death that wakes the player or reloads the stage with lives left
    /// takes one off.
    /// </summary>
    public static int _superLifesStatic = 3;
    /// <summary>
    /// Normal lives to restore at the checkpoint. Every death that reaches the reload step sets it
    /// back to Player.MAX_LIFES.
    /// </summary>
    public static int normalLifesInCheckPoint = Player.MAX_LIFES;
    /// <summary>
    /// One flag per NPC, 13 in all. ManageAchievements groups them by stage: indices 0 to 6, then
    /// 7, then 8 and 9, then 10 and 11, then 12. Theater scene 8 also needs every flag set.
    /// </summary>
    public static bool[] NPCObtained = new bool[13];
    /// <summary>
    /// Collected gems, keyed by stage and spawn position. ResetParametersSave and LoadAllParameters
    /// replace these three dictionaries as whole objects, so any code holding the old reference
    /// keeps seeing the old contents.
    /// </summary>
    public static Dictionary<StageAndPosition, bool> cristalsObtained = new Dictionary<StageAndPosition, bool>();
    public static Dictionary<StageAndPosition, bool> chickenObtained = new Dictionary<StageAndPosition, bool>();
    public static Dictionary<StageAndPosition, bool> enemiesKilled = new Dictionary<StageAndPosition, bool>();
    public static bool _normalBadukDead;
    public static bool firstTimeFinished;
    public static bool letsSeeTheSecretEnding;
    public static bool challengeModeActive;
    /// <summary>
    /// Value 3 blocks the all NPCs, items and gems achievement checked during theater scene 8.
    /// </summary>
    public static int _finishTheGame;
    /// <summary>
    /// These three counters are zeroed by ResetParametersSave and restored from the save by
    /// LoadAllParameters.
    /// </summary>
    public static int _enemiesAlreadyKilled;
    public static int _totalEnemiesUntilNow;
    public static int _gemsAlreadyObtained;

    /// <summary>
    /// Selects what the theater level shows once it loads. This code sets 8 after theater result 7,
    /// 9 for the continue screen, 10 for the intro, 11 for the goddess intro, and stage + 1 after
    /// losing to Baduk. After the weapon screen, Map is built with this value, and theater result 1
    /// loads the stage with this number.
    /// </summary>
    private static int _theaterScene;
    /// <summary>
    /// Integer percentage of the map width the player had reached when dying in challenge mode. For
    /// example, a player at X 800 on a map 3200 units wide (TileMap.width * TILE_SIZE) gives 25.
    /// </summary>
    public static int percentageFinished;
    /// <summary>
    /// The player's attack state at the moment the game routes to the continue screen.
    /// </summary>
    public static Player.AttackStates playerStateForContinue;

    /// <summary>
    /// Key of the saved dictionaries: the stage and the spawn position of an enemy, gem or
    /// chicken. Two keys with the same stage and position are equal.
    /// </summary>
    [System.Serializable]
    public class StageAndPosition
    {
        /// <summary>
        /// Both fields are public and writable. Changing either one on a key that is already in a
        /// dictionary changes its hash, and the entry can then no longer be found.
        /// </summary>
        public int stage;
        public MyVector2 position;

        public StageAndPosition(int stage, MyVector2 position)
        {
            this.stage = stage;
            this.position = position;
        }

        /// <summary>
        /// Returns false for null or for any other type. The static object.Equals compares the
        /// positions through MyVector2's own Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as StageAndPosition;
            return other != null && stage == other.stage && Equals(position, other.position);
        }

        /// <summary>
        /// Matches Equals only as far as MyVector2's hash agrees with its Equals. For example,
        /// stage 2 gives 62 plus the position hash. Any overflow wraps, since this is not a checked
        /// context.
        /// </summary>
        public override int GetHashCode()
        {
            return stage * 31 + position.GetHashCode();
        }
    }

    /// <summary>
    /// Runs once per frame while the game is paused. It returns 1 only when the top option is
    /// accepted, and 0 otherwise, including when the game is not paused. The selection is stored as
    /// the potion cursor's Y: _potInitY, then 16, 32 and 48 units below it for the four options.
    /// Every input is gated on _pauseTime being above 0.2, which is zeroed after each accepted
    /// move.
    /// </summary>
    public int UpdatePause()
    {
        var result = 0;
        if (!_pause) return result;
        var potX = _potionPause.transform.position.x;
        var potY = _potionPause.transform.position.y;
        if (!_confirmMenuOpened)
        {
            // Down is checked first; up is read only when down did not fire in the same frame.
            if (Controls.IsDownPressed() && _pauseTime > 0.2f)
            {
                potY = ChangeSelectedOption(potY, true);
                _pauseTime = 0;
            }
            else
            {
                if (Controls.IsUpPressed() && _pauseTime > 0.2f)
                {
                    potY = ChangeSelectedOption(potY, false);
                    _pauseTime = 0;
                }
            }
            // _enterKeyPressed must be false as well, so an accept press that is still held is not
            // taken again.
            if (Controls.IsAcceptButtonPressed() && !_enterKeyPressed && _pauseTime > 0.2f)
            {
                _pauseTime = 0;
                result = AcceptOption(potY);
                _player.JumpKeyPushed = true;
            }
        }
        else if (_confirmMenuOpened)
        {
            // While a confirmation is open, input goes only to the confirmation menu and the
            // cursor stays where it is. _exitGame tells that menu which of the two confirmations
            // is showing.
            ManageConfirmationMenu(_deltaTimeForConfirmMenu, _exitGame);
        }
        // Only Y changes. X and Z are written back unchanged.
        _potionPause.transform.position = new Vector3(potX, potY, _potionPause.transform.position.z);
        return result; 
    }

    /// <summary>
    /// Acts on whichever option the cursor's exact Y matches. A Y equal to none of the four values
    /// does nothing and returns 0.
    /// </summary>
    private int AcceptOption(float actualPotY)
    {
        var result = 0;
        // Exact float comparison is reliable here because ChangeSelectedOption only ever moves the
        // cursor by whole steps of 16 or 48 from _potInitY.
        if (actualPotY == _potInitY)
        {
            result = 1;
            // Leaves _pauseTime already above the 0.2 gate that the menu input checks.
            _pauseTime = 0.6f;
        }
        else if (actualPotY == _potInitY - 16f)
        {
            PlaySoundOptions("acceptOption");
            _optionsOpened = true;
            _optionsScreen.ShowOptions = true;
        }
        else if (actualPotY == _potInitY - 32f)
        {
            PlaySoundOptions("acceptOption");
            _confirmMenuOpened = true;
            _exitGame = false;
            _deltaTimeForConfirmMenu = 0;
            // The menu is placed at the current camera position so it shows where the player is
            // looking.
            _confirmationMenu.ChangePosition(actualCameraX, actualCameraY);
            OptionsScreen.TurnVisibilityOn(_confirmationMenu);
            // Three lines: the localized question with "?" appended, then two localized answers,
            // each indented by five spaces.
            var confirmationTexts = new[]
            {
                _gameStaticScenes.searchKey("PAUSE_OPTIONS_04") + "?",
                "     " + _gameStaticScenes.searchKey("SLOT_SELECT_10"),
                 "     " + _gameStaticScenes.searchKey("SLOT_SELECT_11"),
            };
            _confirmationMenu.ChangeTextOfMenu(_confirmationTextMesh, confirmationTexts);
        }
        else if (actualPotY == _potInitY - 48f)
        {
            // Same as the previous option, except _exitGame is true and the question key differs.
            PlaySoundOptions("acceptOption");
            _confirmMenuOpened = true;
            _exitGame = true;
            _deltaTimeForConfirmMenu = 0;
            _confirmationMenu.ChangePosition(actualCameraX, actualCameraY);
            OptionsScreen.TurnVisibilityOn(_confirmationMenu);
            var confirmationTexts = new[]
            {
                _gameStaticScenes.searchKey("PAUSE_OPTIONS_05") + "?",
                "     " + _gameStaticScenes.searchKey("SLOT_SELECT_10"),
                 "     " + _gameStaticScenes.searchKey("SLOT_SELECT_11"),
            };
            _confirmationMenu.ChangeTextOfMenu(_confirmationTextMesh, confirmationTexts);
        }
        return result;
    }

    /// <summary>
    /// Moves the cursor one option up or down and wraps around four options, playing the select
    /// sound each time. Traced: at the top, down gives -16 and up wraps to -48; at -16, down gives
    /// -32 and up gives 0; at -32, down gives -48 and up gives -16.
    /// </summary>
    private float ChangeSelectedOption(float actualPotY, bool goDown)
    {
        if (actualPotY == _potInitY)
        {
            actualPotY -= goDown ? 16f : 48f;
        }
        else if (actualPotY == _potInitY - 16f)
        {
            actualPotY -= goDown ? 16f : -16f;
        }
        else if (actualPotY == _potInitY - 32f)
        {
            actualPotY -= goDown ? 16f : -16f;
        }
        else
        {
            // This branch handles the bottom option (-48) and any other Y. Down adds 48 and wraps
            // to the top; up adds 16 and lands on -32.
            actualPotY += goDown ? 48f : 16f;
        }
        PlaySoundOptions("selectOption");
        return actualPotY;
    }

    private void PlaySoundOptions(string sound)
    {
        // The sound is played first, and the SoundAssets record of played sounds is reset right
        // after.
        SoundAssets.PlaySound(sound);
        SoundAssets.ResetSoundsPlayed();
    }

    /// <summary>
    /// Checks achievements before _steam.Update, so any unlocked in this frame are handled by that
    /// same update.
    /// </summary>
    private void UpdateSteam(float dt)
    {
        ManageAchievements();
        _steam.Update();
    }

    /// <summary>
    /// Tests every condition again on each call. The matching achievement method is called on every
    /// update for as long as its condition holds.
    /// </summary>
    private void ManageAchievements()
    {
        // Fires while the player's gravity is reversed.
        if (!_player.NormalGravity)
        {
            AchievementsMethods.OtherWorldAchievementObtained(_steam);
        }

        // Requires stage 5, X past 8336 and Y under 1024, and is skipped in new game plus.
        if (_stageNumber == 5 && _player.PositionX > 8336f && _player.PositionY < 1024 &&
            !newGamePlusActive)
        {
            AchievementsMethods.InfernoTowerAchievementObtained(_steam);
        }

        if (NPCObtained[0] && NPCObtained[1] && NPCObtained[2] && NPCObtained[3] && NPCObtained[4] &&
            NPCObtained[5] && NPCObtained[6])
        {
            // Hemos obtenido todos los NPCs del stage 1
            AchievementsMethods.NPCStage1AchievementObtained(_steam);
        }

        if (NPCObtained[7])
        {
            // Hemos obtenido todos los NPCs del stage 2
            AchievementsMethods.NPCStage2AchievementObtained(_steam);
        }

        if (NPCObtained[8] && NPCObtained[9])
        {
            // Hemos obtenido todos los NPCs del stage 3
            AchievementsMethods.NPCStage3AchievementObtained(_steam);
        }

        if (NPCObtained[10] && NPCObtained[11])
        {
            // Hemos obtenido todos los NPCs del stage 4
            AchievementsMethods.NPCStage4AchievementObtained(_steam);
        }

        if (NPCObtained[12])
        {
            // Hemos obtenido todos los NPCs del stage 5
            AchievementsMethods.NPCStage5AchievementObtained(_steam);
        }

        // Strictly above 10000, so a score of exactly 10000 does not count.
        if (_score > 10000)
        {
            // Hemos llegado a más de 10.000 puntos
            AchievementsMethods.OneupAchievementObtained(_steam);
        }

        if (bananaObtained)
        {
            AchievementsMethods.FindBananaAchievementObtained(_steam);
        }

        if (heartObtained)
        {
            AchievementsMethods.FindHeartAchievementObtained(_steam);
        }

        if (infinityLifes)
        {
            AchievementsMethods.FindLifesAchievementObtained(_steam);
        }

        FinishAllAchievementsCheck();
    }

    /// <summary>
    /// Needs both the challenge mode finish flag and AllAchievementsUnlocked from the saved
    /// settings.
    /// </summary>
    private void FinishAllAchievementsCheck()
    {
        if (SaveLoad.savedSettings.ACH_FINISH_CHALLENGE_MODE &&
            SaveLoad.savedSettings.AllAchievementsUnlocked())
        {
            AchievementsMethods.FinishAllAchievementsAchievementObtained(_steam);
        }
    }

    /// <summary>
    /// Adds the frame time to the play timer on every stage except 9. The speedrun text is redrawn
    /// whenever it exists, even on stage 9 where the timer does not advance.
    /// </summary>
    private void UpdateTime(float dt)
    {
        if (_stageNumber != 9)
        {
            secondsInGame += dt;
        }
        if (_speedrunTimeText != null)
        {
            _speedrunTimeText.text = ScoreScreen.GetSecondsAndMinutes(secondsInGame, true);
        }
    }

    /// <summary>
    /// Loads one tile column per call, alternating between the left and right edges of what is
    /// already loaded. The index moves first, so the column loaded is always the new one. When a
    /// side has reached 0 or width - 1, its turn does nothing but the side still flips. For
    /// example, with both edges at 10 and a width of 12, the calls load 9, then 11, then 8, and the
    /// next right turn loads nothing.
    /// </summary>
    private void LoadOneTileOfMap()
    {
        const int tileWidth = 1;
        if (_loadLeft)
        {
            if (_loadingLeftX > 0)
            {
                _loadingLeftX--;
                TileMapLoader.LoadTileMap(TileMap, _spawns, _objectList, _gameCam, _stageNumberStatic, _loadingLeftX, tileWidth);
            }
            _loadLeft = false;
        }
        else
        {
            if (_loadingRightX < TileMap.width - 1)
            {
                _loadingRightX++;
                TileMapLoader.LoadTileMap(TileMap, _spawns, _objectList, _gameCam, _stageNumberStatic, _loadingRightX, tileWidth);
            }
            _loadLeft = true;
        }
    }

    /// <summary>
    /// Reads the option chosen on the start screen each frame. Any positive code except 5 (options)
    /// turns on the black screen camera. Codes that load something go through Invoke with a 0.2 s
    /// delay and set _loading, so the load is scheduled only once. Invoke finds methods by their
    /// name string, so renaming any of these methods makes that menu choice do nothing.
    /// </summary>
    private void ManageStartScreen()
    {
        if (_update)
        {
            var init = _startScreen.Update();
            if (init > 0 && init != 5)
            {
                _blackScreenCamera.gameObject.SetActive(true);
            }

            if (init == 1 && !_loading)
            {
                Invoke("LoadIntroFirstTime", 0.2f);
                _loading = true;
            }
            if (init == 2 && !_loading)
            {
                Invoke("LoadSaveGameFromMenu", 0.2f);
                _loading = true;
            }
            if (init == 3 && !_loading)
            {
                Invoke("LoadGoddessIntro", 0.2f);
                _loading = true;
            }
            if (init == 4 && !_loading)
            {
                Invoke("LoadStageFirstTimeForGamePlus", 0.2f);
                _loading = true;
            }
            if (init == 5 && !_loading)
            {
                _optionsOpened = true;
                _optionsScreen.ShowOptions = true;
                // Opening options loads nothing, so _loading stays false and the start screen
                // keeps running.
                PauseMusic(_startScreen.AlreadyLooped, false);
            }
            if (init == 6 && !_loading)
            {
                Application.Quit();
            }
            if (init == 7 && !_loading)
            {
                Invoke("LoadStageFirstTimeForBossRush", 0.2f);
                _loading = true;
            }
            if (init == 8 && !_loading)
            {
                Invoke("LoadStageFirstTimeForChallenge", 0.2f);
                _loading = true;
            }
        }
    }

    /// <summary>
    /// Steps the theater screens at a fixed 0.01 s, driven by Time.deltaTime rather than the
    /// parameter. For example, a frame of 0.035 s runs three steps and carries 0.005 s over to the
    /// next frame. The weapon screen, when flagged, runs before the scene and then hands over to a
    /// Map built from _theaterScene. The scene's result code decides which stage or mode loads
    /// next.
    /// </summary>
    private void ManageTheaterScreen(float deltaTime)
    {
        if (_update)
        {
            _accumulatorTheater += Time.deltaTime;

            const float dt = 0.01f; // Para evitar nº desorbitados
            while (_accumulatorTheater >= dt)
            {
                if (_loadYouGotWeapon)
                {
                    _youGotWeaponScreen.SceneTime += dt;
                    var result = _youGotWeaponScreen.Update(dt);

                    if (result == 1)
                    {
                        _loadYouGotWeapon = false;
                        // The weapon screen always gives way to a Map scene and never to any other
                        // screen type.
                        _theaterScreen = new Map(_theaterScene);
                    }
                }
                else
                {
                    _theaterScreen.SceneTime += dt;
                    var result = _theaterScreen.Update(dt);
                    // Scene 8 is the only place where the all NPCs, items and gems achievement is
                    // checked. _steam is updated here because UpdateSteam does not run during
                    // theater screens.
                    if (_theaterScene == 8)
                    {
                        if (NPCObtained.All(npc => npc) && bananaObtained && heartObtained
                            && infinityLifes)
                        {
                            // All on an empty dictionary returns true, so a run with no gems
                            // recorded still passes this check.
                            if (cristalsObtained.All(c => c.Value) && _finishTheGame != 3)
                            {
                                AchievementsMethods.FinishAllNPCItemsAndGemsAchievementObtained(_steam);
                            }
                        }
                        FinishAllAchievementsCheck();
                        _steam.Update();
                    }
                    // Si estamos en los endings con Esc subimos pasamos directamente al último
                    if (Application.isEditor && _theaterScreen is Endings && Controls.IsSkipButtonPressed())
                    {
                        result = 6;
                    }
                    if (result == 1)
                    {
                        // Result 1 loads the stage numbered by _theaterScene. Result 6 loads the
                        // credits, result 7 replays the theater level with scene 8, results 8 and
                        // 11 return to stage 0, result 9 continues and result 10 starts a new
                        // game.
                        LoadStage(_theaterScene);
                    }
                    else if (result == 6)
                    {
                        LoadStage(_creditScreenNumber);
                    }
                    else if (result == 7)
                    {
                        _theaterScene = 8;
                        LoadStage(_theaterScreenLevel);
                    }
                    else if (result == 8)
                    {
                        _stageNumberStatic = 0;
                        LoadStage(0);
                    }
                    else if (result == 9)
                    {
                        if (challengeModeActive)
                        {
                            LoadStageFirstTimeForChallenge();
                        }
                        else if (bossRushActive)
                        {
                            LoadStageFirstTimeForBossRush();
                        }
                        else
                        {
                            // Continue outside the special modes reloads the save from LoadGame(0)
                            // with one more continue, full normal lives, 3 super lives, score 0
                            // and the time kept. LoadSaveGame copies these values into the statics
                            // first, so the SaveGame call after it stores them.
                            _loadedGame = LoadGame(0);
                            _loadedGame.continuesUsed++;
                            _loadedGame.actualNormalLifes = Player.MAX_LIFES;
                            _loadedGame.actualSuperLifes = 3;
                            _loadedGame.secondsInGame = secondsInGame;
                            _loadedGame.score = 0;
                            LoadSaveGame();
                            SaveGame();
                        }
                    }
                    else if (result == 10)
                    {
                        LoadStageFirstTime();
                    }
                    else if (result == 11)
                    {
                        _stageNumberStatic = 0;
                        LoadStage(0);
                    }
                }
                _accumulatorTheater -= dt;
            }
        }
    }

    /// <summary>
    /// The order matters. ResetParametersSave clears every mode flag and sets stage 1, so any mode
    /// flag or stage must be set after it, as the variants below do. The game is saved before the
    /// level load starts.
    /// </summary>
    private void LoadStageFirstTime()
    {
        _blackScreenCamera.gameObject.SetActive(true);
        _gameCam.gameObject.SetActive(false);
        _checkpoint = new Vector2();
        ResetParametersSave();
        _stageNumberStatic = 1;
        ResetParametersBaduk();
        ResetAllStaticMembers();
        SaveGame();
        ApplicationLoadLevel(_stageNumberStatic);
    }

    private void LoadStageFirstTimeForGamePlus()
    {
        _blackScreenCamera.gameObject.SetActive(true);
        _gameCam.gameObject.SetActive(false);
        _checkpoint = new Vector2();
        ResetParametersSave();
        _stageNumberStatic = 1;
        // Set after ResetParametersSave, which would otherwise clear it.
        newGamePlusActive = true;
        ResetParametersBaduk();
        ResetAllStaticMembers();
        SaveGame();
        ApplicationLoadLevel(_stageNumberStatic);
    }

    private void LoadStageFirstTimeForChallenge()
    {
        _blackScreenCamera.gameObject.SetActive(true);
        _gameCam.gameObject.SetActive(false);
        _checkpoint = new Vector2();
        ResetParametersSave();
        // Challenge mode starts on stage 10 instead of 1.
        _stageNumberStatic = 10;
        challengeModeActive = true;
        ResetParametersBaduk();
        ResetAllStaticMembers();

        SaveLoad.selectedSlot = 0; // Challenge mode guarda en el 1º directamente
        SaveGame();
        ApplicationLoadLevel(_stageNumberStatic);
    }

    private void LoadStageFirstTimeForBossRush()
    {
        _blackScreenCamera.gameObject.SetActive(true);
        _gameCam.gameObject.SetActive(false);
        // ScoreScreen's boss rush records are cleared here and filled in by
        // CalculateTimeAndHeartsBossRush.
        ScoreScreen.ResetScoreBossRush();
        _checkpoint = new Vector2();
        ResetParametersSave();
        _stageNumberStatic = 1;
        // Boss rush starts with one super life. This must follow ResetParametersSave, which sets
        // 3.
        _superLifesStatic = 1;
        bossRushActive = true;
        ResetParametersBaduk();
        ResetAllStaticMembers();

        SaveLoad.selectedSlot = 0; // Boss Rush mode guarda en el 1º directamente
        SaveGame();
        ApplicationLoadLevel(_stageNumberStatic);
    }

    /// <summary>
    /// Starts no game state. It only sets scene 10 and opens the theater level, so
    /// ManageTheaterScreen shows the intro.
    /// </summary>
    private void LoadIntroFirstTime()
    {
        _blackScreenCamera.gameObject.SetActive(true);
        _gameCam.gameObject.SetActive(false);
        _theaterScene = 10;
        ApplicationLoadLevel(_theaterScreenLevel);
    }

    private void LoadGoddessIntro()
    {
        _blackScreenCamera.gameObject.SetActive(true);
        _gameCam.gameObject.SetActive(false);
        _theaterScene = 11;
        ApplicationLoadLevel(_theaterScreenLevel);
    }

    /// <summary>
    /// Copies the given save into the statics, then loads the stage the save stored.
    /// </summary>
    private void LoadSaveGame(SaveGame saveGame)
    {
        LoadAllParameters(saveGame);
        _blackScreenCamera.gameObject.SetActive(true);
        _gameCam.gameObject.SetActive(false);
        ApplicationLoadLevel(_stageNumberStatic);
    }

    /// <summary>
    /// Same as the previous method but uses _loadedGame, which callers set and adjust before
    /// calling it.
    /// </summary>
    private void LoadSaveGame()
    {
        LoadAllParameters(_loadedGame);
        _blackScreenCamera.gameObject.SetActive(true);
        _gameCam.gameObject.SetActive(false);
        ApplicationLoadLevel(_stageNumberStatic);
    }

    /// <summary>
    /// Reads LoadGame(0), keeps it in _loadedGame and loads its stage.
    /// </summary>
    private void LoadSaveGameFromMenu()
    {
        _loadedGame = LoadGame(0);
        LoadAllParameters(_loadedGame);
        _blackScreenCamera.gameObject.SetActive(true);
        _gameCam.gameObject.SetActive(false);
        ApplicationLoadLevel(_stageNumberStatic);
    }

    /// <summary>
    /// Puts every value that SaveGame stores back to the start of a new run: stage 1, zero
    /// checkpoint, 3 super lives, full normal lives, and no doors, switches, items, NPCs, gems or
    /// mode flags. actualSave is replaced with a fresh SaveGame.
    /// </summary>
    private void ResetParametersSave()
    {
        _superLifesStatic = 3;
        _stageNumberStatic = 1;
        _checkpoint = new Vector2();
        _score = 0;
        continuesUsed = 0;
        normalLifesInCheckPoint = Player.MAX_LIFES;

        midBossDead = false;

        door1 = false;
        door2 = false;
        door3 = false;
        door4 = false;
        switch1 = false;
        switch2 = false;
        switch3 = false;
        switch4 = false;
        item1 = false;
        item2 = false;
        item3 = false;
        item4 = false;
        heartObtained = false;
        infinityLifes = false;
        bananaObtained = false;
        // New objects replace the old array and dictionaries instead of clearing them in place.
        NPCObtained = new bool[13];
        secondsInGame = 0;
        cristalsObtained = new Dictionary<StageAndPosition, bool>();
        chickenObtained = new Dictionary<StageAndPosition, bool>();
        enemiesKilled = new Dictionary<StageAndPosition, bool>();

        _normalBadukDead = false;
        _activateSuperBaduk = false;
        _superBadukDead = false;
        _priusDead = false;
        firstTimeFinished = false;
        letsSeeTheSecretEnding = false;
        newGamePlusActive = false;
        bossRushActive = false;
        challengeModeActive = false;
        _finishTheGame = 0;

        _enemiesAlreadyKilled = 0;
        _totalEnemiesUntilNow = 0;
        _gemsAlreadyObtained = 0;

        _goddess1up = false;
        _goddessChicken = false;

        actualSave = new SaveGame();
    }

    /// <summary>
    /// The reverse of ResetParametersSave, taking every value from the save. _score and _lastScore
    /// both start from the saved score. The NPC array and the three dictionaries are reference
    /// types and are assigned, not copied, so later changes made through these statics also show in
    /// loadedGame.
    /// </summary>
    private void LoadAllParameters(SaveGame loadedGame)
    {
        _superLifesStatic = loadedGame.actualSuperLifes;
        _stageNumberStatic = loadedGame.stageNumber;
        // The checkpoint is rebuilt from the saved X and Y.
        _checkpoint = new Vector2(loadedGame.positionX, loadedGame.positionY);
        _score = loadedGame.score;
        _lastScore = loadedGame.score;
        continuesUsed = loadedGame.continuesUsed;
        normalLifesInCheckPoint = loadedGame.actualNormalLifes;

        midBossDead = loadedGame.midBossKilled;

        door1 = loadedGame.door1;
        door2 = loadedGame.door2;
        door3 = loadedGame.door3;
        door4 = loadedGame.door4;
        switch1 = loadedGame.switch1;
        switch2 = loadedGame.switch2;
        switch3 = loadedGame.switch3;
        switch4 = loadedGame.switch4;
        item1 = loadedGame.item1;
        item2 = loadedGame.item2;
        item3 = loadedGame.item3;
        item4 = loadedGame.item4;
        heartObtained = loadedGame.heartObtained;
        infinityLifes = loadedGame.infinityLifes;
        bananaObtained = loadedGame.bananaObtained;
        NPCObtained = loadedGame.NPCObtained;
        secondsInGame = loadedGame.secondsInGame;
        cristalsObtained = loadedGame.cristalsObtained;
        chickenObtained = loadedGame.chickenObtained;
        enemiesKilled = loadedGame.enemiesKilled;

        _normalBadukDead = loadedGame.normalBadukDead;
        _superBadukDead = loadedGame.superBadukDead;
        _activateSuperBaduk = loadedGame.activateSuperBaduk;
        _priusDead = loadedGame.priusDead;
        firstTimeFinished = loadedGame.firstTimeFinished;
        letsSeeTheSecretEnding = loadedGame.letsSeeTheSecretEnding;
        newGamePlusActive = loadedGame.newGamePlusActive;
        bossRushActive = loadedGame.bossRushActive;
        challengeModeActive = loadedGame.challengeModeActive;
        _finishTheGame = loadedGame.finishTheGame;

        _enemiesAlreadyKilled = loadedGame.enemiesAlreadyKilled;
        _totalEnemiesUntilNow = loadedGame.totalEnemiesUntilNow;
        _gemsAlreadyObtained = loadedGame.gemsAlreadyObtained;

        _goddess1up = loadedGame.goddess1up;
        _goddessChicken = loadedGame.goddessChicken;
    }

    /// <summary>
    /// Runs once after a load: each switch already pressed in the save removes its blocks again,
    /// and then the flag is cleared.
    /// </summary>
    private void UpdateStage(float dt)
    {
        if (_reactivateSwitchAfterLoading)
        {
            if(switch1) DeleteAppropriateBlocks(1);
            if(switch2) DeleteAppropriateBlocks(2);
            if(switch3) DeleteAppropriateBlocks(3);
            if(switch4) DeleteAppropriateBlocks(4);
              
            _reactivateSwitchAfterLoading = false;
        }
    }

    /// <summary>
    /// Gives an Invisible enemy the position of the first lit torch found within 208 units
    /// horizontally and 112 units vertically. Once LightNear is true, later torches are ignored,
    /// and this method never sets it back to false. For example, a lit torch at (500, 300) and an
    /// enemy at (650, 350) differ by 150 and 50, so the enemy takes that torch.
    /// </summary>
    internal static void CheckLights(Invisible enemy)
    {
        for (int i = 0; i < smallObjectList.Count; i++)
        {
            var light = smallObjectList[i];
            if (light.ObjectTypeX == StageObject.ObjectType.torch &&
                System.Math.Abs(light.PositionX - enemy.PositionX) < 208 &&
                System.Math.Abs(light.PositionY - enemy.PositionY) < 112 &&
                light.LightsOn && !enemy.LightNear)
            {
                enemy.LightNear = true;
                enemy.LightX = light.PositionX;
                enemy.LightY = light.PositionY;
            }
        }
    }

    /// <summary>
    /// Drives what happens after the player dies, split by time since death. Under 1 s, during a
    /// boss or challenge, music that is playing stops and a death sound plays instead. Between 1 s
    /// and 1.5 s, invincibility ends and a fairy is sent if the player is only sleeping. After 1.5
    /// s, the player either wakes in place, plays the fairy rescue and then reloads, or goes to the
    /// continue screen. _loading keeps the reload step from running twice.
    /// </summary>
    private void ManageDeath(float deltaTime)
    {
        if (_player.ToBeDeleted)
        {
            if (_player.StateTime < 1f)
            {
                if ((_bossActive || challengeModeActive) && 
                    (SoundAssets.audioSource.isPlaying ||
                   (SoundAssets.audioSource2 != null && SoundAssets.audioSource2.isPlaying)))
                {
                    SoundAssets.StopMusic();
                    if (_settings.musicType == 0)
                    {
                        SoundAssets.PlaySound("playerDead");
                    }
                    else
                    {
                        SoundAssets.PlaySound("playerDeadSuper", 0.3f);
                    }
                }
            }else if (_player.StateTime > 1f &&
                      _player.StateTime < 1.5f)
            {
                _player.Invincible = false;
                
                if (IsPlayerOnlySleeping())
                {
                    if (_fairy != null)
                    {
                        _fairy.RevivingPlayer = true;
                        _player.WaitForReviving = true;
                    }
                    else
                    {
                        // A new fairy appears 300 units along X and 300 along Y from the player,
                        // with Y negated when gravity is reversed. Only a fairy created here is
                        // told to leave after reviving.
                        var yPos = 300.0f;
                        if (!_player.NormalGravity)
                        {
                            yPos = -yPos;
                        }
                        _fairy = new Fairy(_player.PositionX + 300, _player.PositionY + yPos);
                        _fairy.RevivingPlayer = true;
                        _fairy.GoAwayAfterReviving = true;
                        _player.WaitForReviving = true;
                    }
                }
            }
            else if(_player.StateTime > 1.5f)
            {
                if (IsPlayerOnlySleeping() && !_loading)
                {
                    _stageNumberStatic = _stageNumber; // Guardamos la suya por si hay que cambiarla
                    if (!_player.InfinityLifes)
                    {
                        // One super life is spent on waking unless infinite lives are on. For
                        // example, 3 super lives become 2.
                        _superLifesStatic = _player.SuperLifeCounter.CurrentLifes - 1;
                        _player.SuperLifeCounter.CurrentLifes = _superLifesStatic;
                    }
                    _player.ToBeDeleted = false;
                    _player.PlayerState = Player.PlayerStates.Waking;
                    _player.Render = true;
                    _player.RepeatAnimations = true;
                    _player.NoControl = false;
                }
                else if (!_loading)
                {
                    if ((_bossActive || challengeModeActive))
                    {
                        _sceneDyingTime += deltaTime;
                        // The rescue runs as phases 0 to 3 and returns early in phases 0 to 2, so
                        // the reload below only runs at phase 3. Only stage 1 creates a fairy and
                        // plays its sound here; on other stages, phase 1 relies on a fairy that
                        // already exists.
                        if (_sceneDying == 0)
                        {
                            if (_stageNumber == 1)
                            {
                                if (_fairy == null)
                                {
                                    _fairy = new Fairy(_player.PositionX + 200, _player.PositionY + 200);
                                }
                                if (SaveLoad.savedSettings.musicType == 0)
                                {
                                    SoundAssets.PlaySound("fairyIsComing");
                                }
                                else
                                {
                                    SoundAssets.PlaySound("fairyIsComingSuper", 0.5f);
                                }
                                AchievementsMethods.FairyAchievementObtained(_steam);
                                EndOfStageAchievements(_steam);
                                
                            }
                            _sceneDying = 1;
                            _sceneDyingTime = 0;
                            return;
                        }
                        else if (_sceneDying == 1)
                        {
                            if (_stageNumber == 1)
                            {
                                // On stage 1 the fairy must come within 40 units in X and 20 in Y.
                                // On other stages the Y limit is 40.
                                if (System.Math.Abs(_fairy.PositionX - _player.PositionX) < 40 &&
                                    System.Math.Abs(_fairy.PositionY - _player.PositionY) < 20)
                                {
                                    _sceneDying = 2;
                                    _sceneDyingTime = 0;
                                }
                            }
                            else
                            {
                                if (System.Math.Abs(_fairy.PositionX - _player.PositionX) < 40 &&
                                    System.Math.Abs(_fairy.PositionY - _player.PositionY) < 40)
                                {
                                    _sceneDying = 2;
                                    _sceneDyingTime = 0;
                                }
                            }
                            return;
                        }
                        else if (_sceneDying == 2)
                        {
                            _player.Render = false;
                            _fairy.State = Fairy.StateFairy.Saving;
                            // The player stays hidden while the fairy saves them. After 3 s of
                            // this phase, the rescue falls through to the reload.
                            if (_sceneDyingTime > 3)
                            {
                                _sceneDying = 3;
                            }
                            return;
                        }
                    }

                    // A continue is counted when no super lives remain, and its position is
                    // written to the metrics.
                    if (_player.SuperLifeCounter.CurrentLifes <= 0)
                    {
                        continuesUsed++;
                        WriteMetrics($"LostContinue {_player.PositionX} {_player.PositionY}");
                    }
                    _blackScreenCamera.gameObject.SetActive(true);
                    _gameCam.gameObject.SetActive(false);

                    _stageNumberStatic = _stageNumber; // Guardamos la suya por si hay que cambiarla
                    // With more than one super life, one is spent and the stage reloads without
                    // the continue screen. Infinite lives also skip the continue screen. Otherwise
                    // the continue screen follows, and challenge and boss rush first store their
                    // results.
                    if (_player.SuperLifeCounter.CurrentLifes > 1 && !_player.InfinityLifes)
                    {
                        _superLifesStatic = _player.SuperLifeCounter.CurrentLifes - 1;
                        _player.SuperLifeCounter.CurrentLifes = _superLifesStatic;
                        _goToContinueScreen = false;
                    }
                    else if (_player.InfinityLifes)
                    {
                        // Game Over, pero tenemos el dolor de vida infinita
                        _goToContinueScreen = false;
                    }
                    else
                    {
                        if (challengeModeActive && !bossRushActive)
                        {
                            // Obtenemos el porcentaje recorrido del stage para luego ser mostrado en Game Over
                            percentageFinished = (int) ((_player.PositionX * 100) / (TileMap.width * TILE_SIZE));
                            _goToContinueScreen = true;
                            playerStateForContinue = _player.AttackState;
                        }
                        else if(bossRushActive)
                        {
                            CalculateTimeAndHeartsBossRush();
                            _goToContinueScreen = true;
                            playerStateForContinue = _player.AttackState;
                            
                        }
                        else
                        {
                            _goToContinueScreen = true;
                            playerStateForContinue = _player.AttackState;
                        }
                        
                    }
                    normalLifesInCheckPoint = Player.MAX_LIFES;
                    // Losing to Baduk on stage 1 moves on to stage 2's theater scene instead of
                    // retrying, saving the current super lives before level 8 loads.
                    if (_stageNumber == 1 && _bossActive && _activateBossBaduk)
                    {
                        // Me vuelvo a cargar el stage después de morir contra Baduk
                        _checkpoint = new Vector2();
                        _stageNumberStatic = _stageNumber + 1; // Con esto, antes de cargar el nuevo nivel cambiaremos a mostrar la pantalla de ending, y guardamos en _stageNumberStatic
                        _theaterScene = _stageNumber + 1;
                        _superLifesStatic = _player.SuperLifeCounter.CurrentLifes;
                        SaveGame();
                        ApplicationLoadLevel(8);
                    }
                    else if (_stageNumber == 1 && !bossRushActive)
                    {
                        // Stage 1 outside boss rush reloads LoadGame(0) with full normal lives and
                        // score 0. Super lives are reset to 3 when this death also triggers the
                        // continue screen, and keep the current count otherwise.
                        _loadedGame = LoadGame(0);
                        _loadedGame.actualNormalLifes = Player.MAX_LIFES;
                        if (_goToContinueScreen)
                        {
                            _loadedGame.actualSuperLifes = 3;
                        }
                        else
                        {
                            _loadedGame.actualSuperLifes = _player.SuperLifeCounter.CurrentLifes;
                        }
                        _loadedGame.score = 0;
                        _loadedGame.secondsInGame = secondsInGame;
                        LoadSaveGame();
                    }
                    else if(!_goToContinueScreen)
                    {
                        // Other stages without a continue screen reload the save with full normal
                        // lives and the current super lives. The score is not reset.
                        _loadedGame = LoadGame(0);
                        _loadedGame.actualNormalLifes = Player.MAX_LIFES;
                        _loadedGame.actualSuperLifes = _player.SuperLifeCounter.CurrentLifes;
                        _loadedGame.secondsInGame = secondsInGame;
                        LoadSaveGame();
                    }
                    else
                    {
                        // Theater scene 9 is the continue screen shown from level 8.
                        _theaterScene = 9;
                        ApplicationLoadLevel(8);
                    }
                    
                    _loading = true;
                }
            }
        }

        // Mookey en el stage 4 comprobamos que el player no se salga del cuadrado
        if (_stageNumber == 4 && _bossActive && !_midBossActive)
        {
            // The allowed edge is above the boss door normally and below it in new game plus, with
            // 100 units of margin either way.
            if ((_player.PositionY > _bossDoorPosition.y + 100 && !newGamePlusActive )||
                (_player.PositionY < _bossDoorPosition.y - 100 && newGamePlusActive))
            {
                _player.BeingHit(10, true); // Golpeamos para teleportar si nos salimos por arriba o por abajo (pero que no muera)
            }
        }
    }

    /// <summary>
    /// Records boss rush results for the boss the player died to: the elapsed time, and the hearts
    /// lost since the fight began (LifesBeforeBoss minus the current lives). For example, 6 hearts
    /// before the boss and 2 left records 4. Stage 4 tells the dragons from Dhraza by
    /// _midBossActive. Stage 7 tells Prius, Baduk and Super Baduk apart by the two Baduk flags. Any
    /// other stage records nothing.
    /// </summary>
    private void CalculateTimeAndHeartsBossRush()
    {
        if (_stageNumber == 1)
        {
            ScoreScreen.timePrius = secondsInGame;
            ScoreScreen.heartsPrius = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
        }
        else if (_stageNumber == 2)
        {
            ScoreScreen.timeArcadio = secondsInGame;
            ScoreScreen.heartsArcadio = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
        }
        else if (_stageNumber == 3)
        {
            ScoreScreen.timeFirhaz = secondsInGame;
            ScoreScreen.heartsFirhaz = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
            
        }
        else if (_stageNumber == 4)
        {
            if (_midBossActive)
            {
                ScoreScreen.timeDragons = secondsInGame;
                ScoreScreen.heartsDragons = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;      
            }
            else
            {
                ScoreScreen.timeDhraza = secondsInGame;
                ScoreScreen.heartsDhraza = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;      
            }
        }
        else if (_stageNumber == 7)
        {
            if (!_activateBossBaduk && !_activateSuperBaduk)
            {
                ScoreScreen.timePrius2 = secondsInGame;
                ScoreScreen.heartsPrius2 = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;      
            }
            else if(!_activateSuperBaduk)
            {
                ScoreScreen.timeBaduk = secondsInGame;
                ScoreScreen.heartsBaduk = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;      
            }
            else
            {
                ScoreScreen.timeSuperBaduk = secondsInGame;
                ScoreScreen.heartsSuperBaduk = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;        
            }
        }
    }

    /// <summary>
    /// True only with more than one super life, outside a boss fight and outside challenge mode.
    /// For example, 2 super lives give true, while 1 life or an active boss gives false. In that
    /// case death just puts the player to sleep in place.
    /// </summary>
    private bool IsPlayerOnlySleeping()
    {
        return _player.SuperLifeCounter.CurrentLifes > 1 && !_bossActive && !challengeModeActive;
    }

    /// <summary>
    /// Sends a stage clear to the handler for stages 1 to 5, 7, 9 and 10; other stage numbers do
    /// nothing. Once loading has begun, only boss rush keeps stepping, through StageClearBossRush
    /// with the frame time.
    /// </summary>
    private void StageClear(float deltaTime)
    {
        if (!_loading)
        {
            if (_stageNumber == 1)
            {
                StageClearStage1();
            }
            else if (_stageNumber == 2)
            {
                StageClearStage2();
            }
            else if (_stageNumber == 3)
            {
                StageClearStage3();
            }
            else if (_stageNumber == 4)
            {
                StageClearStage4();
            }
            else if (_stageNumber == 5)
            {
                StageClearStage5();
            }
            else if (_stageNumber == 7)
            {
                StageClearStage7();
            }
            else if (_stageNumber == 9)
            {
                StageClearStage9();
            }
            else if (_stageNumber == 10)
            {
                StageClearStage10();
            }
        }
        else
        {
            if (bossRushActive)
            {
                StageClearBossRush(deltaTime);
            }
        }

    }
}
