  /*
   * Bootstraps each Unity scene for the game: Start loads and applies the saved settings, builds
   * two full-screen overlay cubes, then branches on the build index of the loaded level. Level 0
   * gets the start screen, levels 1 to 7 and 10 upward run a stage through ResetStage, level 8
   * hosts a TheaterScreen picked by _theaterScene, and level 9 runs the credits as a stage. Static
   * fields carry progress, the checkpoint and the theater scene number from one scene to the next.
   * The stage branches build the EXIT GAME confirmation menu, which ManageConfirmationMenu and
   * ProcessConfirmation then drive. InstantiateControls starts the Rewired input manager and
   * LoadControllerMap rebinds its keyboard map from the saved key codes.
   */
  using Assets.Scripts;
using Assets.Scripts.Bosses;
using static Assets.Scripts.Effects;
using Assets.Scripts.NPC;
using Assets.Scripts.SoundAssets;
using Assets.Scripts.TheaterScreens;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MainGameScript2 : MonoBehaviour
{
    public static tk2dTileMap TileMap;
    public tk2dCamera _gameCam;
    public tk2dSpriteAnimator _playerAnimator;
    public tk2dTileMap _tileMap;
    public bool _takePlayerFromUnity;
    public tk2dCamera _blackScreenCamera;
    public const int TILE_SIZE = 16;
    public const float GRAVITY = 600f;
    private string _buildNumber = "A Hole New World: Beta Version. v0.79";

    /// <summary>
    /// Half of 864, so 432 units wide; SCREEN_HEIGHT below works out to 480 / 2 = 240.
    /// </summary>
    public const float SCREEN_WIDTH = 864.0f / 2.0f; // Value of the size of the image
    public const float SCREEN_HEIGHT = 480.0f / 2.0f; // Value of the size of the image
    public static float POS_LOWER_WORLD;
    public const int DISTANCESPAWN = 330;
    private const int BLOCK_COUNT = 14;
    private const int SCORE_SIZE = 6;

    private const float SECONDS_WAIT_FOR_BOSS = 1.2f;

    /// <summary>
    /// Static fields outlive this MonoBehaviour, so the checkpoint and these progress flags keep
    /// their values when another level is loaded and a new instance runs Start.
    /// </summary>
    public static Vector2 _checkpoint;
    public static bool midBossDead;
    public static bool door1;
    public static bool door2;
    public static bool door3;
    public static bool door4;
    public static bool switch1;
    public static bool switch2;
    public static bool switch3;
    public static bool switch4;
    public static bool item1;
    public static bool item2;
    public static bool item3;
    public static bool item4;
    public static bool heartObtained;
    public static bool infinityLifes;
    public static bool bananaObtained;
    public static float secondsInGame;
    public static bool _goddessChicken;
    public static bool _goddess1up;
    public static bool fairyStopDashing;
    public static bool fairyDoesDamage;
    // Levels started in this run; only the first level 0 is diverted to the intro
    private static int justStartedUnity;

    public bool _midBossActive;

    private float _accumulator = 0;
    private float _accumulatorTheater = 0;
    private bool _reactivateSwitchAfterLoading = true;
    private bool _createHud = true;
    private bool _cameraNormalGravity = true;

    private Player _player;
    private Boss _boss;
    private Fairy _fairy;
    private List<Shot> _shotList;
    private List<Enemy> _enemyList;
    private List<Enemy> _smallEnemyList;
    private List<NPC> _NPCList;
    private List<Spawn> _spawns;
    private List<StageObject> _objectList;
    private List<StageObject> _smallObjectListFalling;
    //Only use this for delete boss
    private List<Boss> _midBossList;
    private Dictionary<Vector2, int> _blocksToDelete;
    private SaveGame _loadedGame;
    private bool _createNPC = true;
    private bool _block1Done = false; //This do not mean they are deleted but controlled by spawn delete
    private bool _block2Done = false;

    //HUD
    private tk2dSprite _hud;

    private tk2dSprite _speedrunTimer;
    private tk2dTextMesh _speedrunTimeText;

    private tk2dSprite _completionist;
    private Transform _completionistTexts;
    private tk2dTextMesh _totalEnemiesText;
    private tk2dTextMesh _totalNPCSText;
    private tk2dTextMesh _totalItemsText;
    private tk2dTextMesh _totalGemsText;
    private tk2dTextMesh _continuedText;

    private tk2dTextMesh _stageEnemiesText;
    private tk2dTextMesh _stageNPCSText;
    private tk2dTextMesh _stageItemsText;
    private tk2dTextMesh _stageGemsText;

    private tk2dSprite[] _heartArray;
    private tk2dSprite[] _heartArrayEmpty;
    private tk2dSprite _hudScoreText;
    private tk2dSpriteAnimator[] _hudScoreNumbers;
    private tk2dSprite[] _skullArray;
    private tk2dSpriteAnimator _hudLifeNumber;
    private tk2dSprite _bossHud;
    private bool _bossHudActive = false;
    private tk2dSprite _hudHead;
    private tk2dSprite _hudFairy;
    private tk2dSprite _hudPotion;
    private tk2dSprite _hudLightning;
    private tk2dSprite _hudFireIce;
    private tk2dSprite _hudBlood;
    private tk2dSprite _hudFrameCrystals;
    private tk2dSprite _hudCrystal1;
    private tk2dSprite _hudCrystal2;
    private tk2dSprite _hudCrystal3;
    private tk2dSprite _hudCrystal4;
    private tk2dSprite _hudWeaponSelected;

    private tk2dSpriteAnimator _core;
    private tk2dSprite _bossMarker;
    private tk2dSprite _bossMarkerMidBoss;

    private bool _update = false;

    private bool _bossActive = false;
    private bool _activateBossBaduk = false;

    private bool _doorOpened = false;
    private bool _bossDead = false;
    private bool _putYToGroundLevel = false;
    private bool _putXBackSmoothly;
    private bool _putYBackSmoothly;
    private bool _waitToFinish = false;
    private bool _cameraTransitionXFinished = false;
    private bool _cameraTransitionYFinished = false;

    private Vector2 _bossDoorPosition;
    private Vector2 _midBossDoorPosition;
    private Vector2 _bossStart;
    private Vector2 _midBossStart;
    private Vector2 _middleBossRoom;
    private Vector2 _cameraMiddleBossRoom;
    //This variables will be lended to Gem
    public static Vector2 _cameraBossDownRight;
    public static Vector2 _cameraBossUpLeft;
    private Vector2 _endOfStage;
    private float _xRightBossWall;
    private float _xLeftBossWall;
    private float _yMid;

    private float _sceneStateTime = 0; // Mine
    private int _sceneState = 0; // Mine
    private int _lastSceneStateForIntro;

    private int _stageNumber;

    private bool _alreadyLooped = false;

    private bool _debugMode = false;
    private bool _debugModeComplete = false;
    private float _timeDebugMode;

    private float cameraX = 0; // Mine variable
    private float cameraY = 0; // Mine variable

    private bool cameraTypeSmooth = false; // Mine variable, use interpolation or no? default false

    private bool _hideBgTiles = false; // Hides Tiles1 and Tiles2
    private bool _hideTiles = false; // Hide Tiles3 and Tiles4

    //Jefe Blanco
    private float _bossAttackTime = 0; // Mine variable

    private int _shotCounter = 0; // Mine variable for spawning shots


    private bool[] _skipMeshes;

    private int _blockCounter = 0;

    private bool _nowComesMidBoss = false;

    private bool _loading = false;

    private float _pauseTime;
    private bool _pause = false;

    private tk2dBaseSprite _pauseSprite;
    private tk2dSpriteAnimator _potionPause;
    private tk2dTextMesh[] _textPause;

    private float _potInitY;

    private bool _pauseChanged = false;

    private StartScreen _startScreen;
    private TheaterScreen _theaterScreen;
    private TheaterScreen _youGotWeaponScreen;

    private bool _loadYouGotWeapon;
    private bool _loadLeft = true;

    private int _loadingLeftX;
    private int _loadingRightX;

    private int _explosionPrius = 0;
    private int _countLightning = 0;
    private bool _initializeHudBoss = true;
    private bool _directionLightningBadukIsLeft = true;

    private float _screenShakeTimerStage1;
    private float _shakerTimerHit;

    private int _sceneDying = 0;

    private float _sceneDyingTime = 0;

    private bool _goToContinueScreen = false;
    private int _badukScene;
    private float _noPushedButtonsTime = 0;

    private int _numbersOfUpdates;
    private tk2dSprite _blackScreenSprite;
    private tk2dSprite _whiteScreenSprite;

    private bool _finishMovingX;
    private bool _finishMovingY;

    private float _stateTimeBossRush = 0; // Mine
    private int _sceneBossRush = 0; // Mine
    private System.Random random = new System.Random();

    private SteamStatsAndAchievements _steam = new SteamStatsAndAchievements();
    private SteamScript _steamScript = new SteamScript();
    private bool _steamActive = true;
    private float _distanceToEndOfStage = 150f;

    private int _showTiles = 4;
    private bool _stopCamera;

    private bool _bossRushPart2;

    private bool _enterKeyPressed;
    private bool _escapeKeyPressed;

    private bool _optionsOpened;

    private GameObject _brightnessCube;
    private MeshRenderer _brightnessMeshRenderer;
    private GameObject _darknessCube;
    private MeshRenderer _darknessMeshRenderer;
    private SaveSettings _settings;
    private OptionsScreen _optionsScreen;

    private OptionsScreen.OptionsMenu _confirmationMenu;
    private tk2dSpriteAnimator _confirmMenuWindow;
    private tk2dSpriteAnimator _confirmPotionCursor;
    private tk2dTextMesh _confirmationTextMesh;
    private bool _exitGame;
    private bool _confirmMenuOpened;
    private float _deltaTimeForConfirmMenu = 0f;

    /// <summary>
    /// Build index of the theater level; with _creditScreenNumber 9 and _challengeScreenNumber 10
    /// it splits the scene indices Start branches on.
    /// </summary>
    private int _theaterScreenLevel = 8;

    private float _goddessTime = 0;

    private PixelsEffect _pixelEffect1;
    private PixelsEffect _pixelEffect2;
    private PixelsEffect _pixelEffect3;
    private PixelsEffect _pixelEffect4;
    private PixelsEffect _pixelEffect5;
    private PixelsEffect _pixelEffect6;

    private char[] konamiCode = new char[] { 'u', 'u', 'd', 'd', 'l', 'r', 'l', 'r', 'b', 'a' };
    private int konamiIndex = 0;
    private bool konamiPushed = false;

    private char[] madGearCode = new char[] { 'q', 'w', 'e', 'r', 'a', 's', 'd', 'f', 'u', 'i', 'o', 'p' };
    private int madGearIndex = 0;
    private bool madGearPushed = false;

    private postVHSPro _crtEffect;

    private bool _activateEpilepsy = false;
    private bool _activateSlowMo = false;
    private float _timeMultiplierForSlowMo = 0.75f;
    private float _epilepsyTimer;

    private float _defaultFPS;
    private bool _alreadySoundedEpilepsy = false;

    /// <summary>
    /// Rewired action id that LoadControllerMap is binding; it only moves on after every element
    /// map of the current action has been given a key.
    /// </summary>
    private int _configControlsInt = 0;

    /// <summary>
    /// True between the two keys of one axis action in LoadControllerMap: set after binding the
    /// first element map, cleared after binding the second.
    /// </summary>
    private bool _hasPositiveAndNegative = false;

    private Rewired.ControllerMap _savedMap;

    private System.Collections.Generic.List<int> _keyList;

    private GameStaticScenes _gameStaticScenes;

    private bool _loadedCreditsTexts = false;
    private tk2dTextMesh _creditText1;
    private tk2dTextMesh _creditText2;
    private tk2dTextMesh _creditText3;
    private tk2dTextMesh _creditText4;
    private tk2dTextMesh _creditText5;
    private tk2dTextMesh _creditText6;
    private tk2dTextMesh _creditText7;
    private tk2dTextMesh _creditText8;
    private tk2dTextMesh _creditText9;

    private int _creditScreenNumber = 9;
    private int _challengeScreenNumber = 10;

    private int _noFocusAutoPause;
    private static bool sound1WasPlaying;
    private static bool sound2WasPlaying;

    private float _bossRushCamTimer;
    private bool _bossRushCamActive = false;


    /// <summary>
    /// Initialize the variables and objects of the game.
    /// </summary>
    void Start()
    {
        // When the vSyncCount applied by SetSavedSettingsVerticalSync is nonzero, Unity ignores
        // this frame-rate target.
        Application.targetFrameRate = 60;

        cameraTypeSmooth = false; // true = casi funcional not PERFECTO por que el fondo no cae al mismo tiempo que la procondorida...
        // GameObject.Find only returns active objects, so the scene must contain an active
        // BlackScreenCamera or GetComponent throws; it is switched back on only for the
        // first-launch redirect below.
        GameObject cam = GameObject.Find("BlackScreenCamera");
        _blackScreenCamera = cam.GetComponent<tk2dCamera>();
        _blackScreenCamera.gameObject.SetActive(false);
        Cursor.visible = false;

        actualCameraX = 0;
        actualCameraY = 0;

        // Two thin cubes at z -9.9999 with brightness and darkness materials; their 450 x 260
        // scale reaches a little past the 432 x 240 screen size.
        _brightnessCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        _brightnessCube.transform.localScale = new Vector3(450, 260, 0.000001f);
        _brightnessCube.transform.position = new Vector3(0, 0, -9.9999f);
        _brightnessMeshRenderer = _brightnessCube.GetComponent<MeshRenderer>();
        _brightnessMeshRenderer.material = (Material)Resources.Load("Materials/Brightness");
        _darknessCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        _darknessCube.transform.localScale = new Vector3(450, 260, 0.000001f);
        _darknessCube.transform.position = new Vector3(0, 0, -9.9999f);
        _darknessMeshRenderer = _darknessCube.GetComponent<MeshRenderer>();
        _darknessMeshRenderer.material = (Material)Resources.Load("Materials/Darkness");

        // The animator pause is a static flag, so a pause active when an earlier scene was left
        // would otherwise carry over and freeze every animation here.
        tk2dSpriteAnimator.g_Paused = false;

        // Cleared on every Start; only the credits branch at the end sets it back to true, so
        // auto-walking never leaks into other levels.
        Controls._isLeftPressedAutomatically = false;

        // Used by SetSavedSettingsCRT; the scene needs an active object named tk2dCamera that
        // carries a postVHSPro component.
        _crtEffect = GameObject.Find("tk2dCamera").GetComponent<postVHSPro>();

        foreach (Camera camera in Camera.allCameras)
        {
            if (camera != null)
                camera.backgroundColor = NESColors.Black;
        }

        #region SAVE_LOAD_SETTINGS

        // The loaded value is only null-checked; with no settings on disk, the current
        // SaveLoad.savedSettings is written so a settings file exists for later runs.
        if (!SaveLoad.loadedSettings)
        {
            SaveSettings loadedSettings = SaveLoad.LoadSettings();
            if (loadedSettings == null)
            {
                SaveLoad.SaveSettings(SaveLoad.savedSettings);
            }
        }

        SaveLoad.savedSettings.SaveSettingsAndAchievementsIntoSteam(_steam);
        // SaveSettings is compared with null above, so it is a reference type: _settings and the
        // OptionsScreen built below share the same object as SaveLoad.savedSettings.
        _settings = SaveLoad.savedSettings;
        SetSavedSettingsCRT();
        SetSavedSettingsVerticalSync();

        #endregion SAVE_LOAD_SETTINGS
        // On the first Start of the run in level 0, the game camera is swapped for the black
        // screen and level 8 is requested with _theaterScene 11, which the theater branch turns
        // into an Intros screen. Start does not return here, so the level 0 setup below still runs
        // in this frame.
        if (justStartedUnity == 0 && Application.loadedLevel == 0)
        {
            _blackScreenCamera.gameObject.SetActive(true);
            _gameCam.gameObject.SetActive(false);
            _theaterScene = 11;
            ApplicationLoadLevel(_theaterScreenLevel);
        }
        else if (justStartedUnity == 0)
        {
            // Entering any other level first also runs LoadGame(0), but its returned SaveGame is
            // dropped.
            LoadGame(0);

        }
        // Counting every Start makes both branches above fire once per run only.
        justStartedUnity++;


        if (_steamActive)
        {
            _steam.InitializeStatsAndAchievements();
            _steamScript.InitializeSteam();
        }

        if (_gameStaticScenes == null)
        {
            _gameStaticScenes = GameStaticScenes.Instance;
        }

        _noFocusAutoPause = _settings.noFocusAutoPause;

        // Fonts load only while no texts are present. Each Resources.Load must find a prefab with
        // tk2dFontData, since a null result throws at GetComponent. ChangeLanguage runs after all
        // three font styles are stored.
        if (GameStaticScenes.TEXTS == null || GameStaticScenes.TEXTS.Length == 0)
        {
            var _resource = Resources.Load("Fonts/japanese/Fontdata") as GameObject;
            infoSingleton.japaneseFontStyle = _resource.GetComponent<tk2dFontData>();
            _resource = Resources.Load("Fonts/Fontdata") as GameObject;
            infoSingleton.normalFontStyle = _resource.GetComponent<tk2dFontData>();

            _resource = Resources.Load("Fonts/cyrilic/Fontdata") as GameObject;
            infoSingleton.cyrillicFontStyle = _resource.GetComponent<tk2dFontData>();

            ChangeLanguage();
        }

        fairyStopDashing = false;

        DeactivateEpilepsy();

        // This branch never calls CreateConfirmationMenu, so _confirmationMenu stays null in level
        // 0 and ManageConfirmationMenu would throw if reached here.
        if (Application.loadedLevel == 0) // StartScreen
        {
            #region ONLY_FOR_STARTMENU_FAIRY
            // The fairy cheat flag is switched off and written to disk each time the start screen
            // opens.
            SaveLoad.savedSettings.fairyCheatCodeActive = false;
            SaveLoad.SaveSettings(SaveLoad.savedSettings);
            #endregion ONLY_FOR_STARTMENU_FAIRY
            //Load Saved Game
            Boolean savedGame = false;
            // Slot 0 holds the last save; a null result means no save, and StartScreen is told so
            // through savedGame.
            _loadedGame = LoadGame(0); //Load last game saved
            if (_loadedGame != null) savedGame = true;

            //Start music
            SoundAssets.LoadMusicAndSound(gameObject, Application.loadedLevel);

            InstantiatePrefabs();
            _optionsScreen = new OptionsScreen(_settings);
            _startScreen = new StartScreen(savedGame);
            _update = true;
        }
        else if (Application.loadedLevel < _theaterScreenLevel || Application.loadedLevel >= _challengeScreenNumber && Application.loadedLevel != _theaterScreenLevel)
        {
            int actualStageSelected;
            // Strictly greater, so level 10 is played as stage 10 without new game plus, while
            // level 13 becomes stage 3 with newGamePlusActive set.
            if (Application.loadedLevel > _challengeScreenNumber)
            {
                actualStageSelected = Application.loadedLevel - _challengeScreenNumber; //HERE WE CAN CHOOSE THE STAGE TO PLAY
                newGamePlusActive = true;
            }
            else
            {
                actualStageSelected = Application.loadedLevel;
            }
            InitializePause();
            int superLifes = _superLifesStatic; //This must be before reset Values
            int stageNumber = _stageNumberStatic; //This must be before reset Values
            WriteMetrics("start stage " + Application.loadedLevel);
            // Level 6, or challenge level 16 (16 - 10 = 6), maps to stageNumber 7; every other
            // stage keeps its own number.
            if (actualStageSelected != 6) //Prologue
                stageNumber = actualStageSelected;
            else
                stageNumber = 7;
            InstantiatePrefabs();
            CreateConfirmationMenu();
            _optionsScreen = new OptionsScreen(_settings);
            // Music and ResetStage both use the mapped stageNumber, not the raw build index.
            SoundAssets.LoadMusicAndSound(gameObject, stageNumber);
            ResetStage(stageNumber, superLifes);
        }
        else if (Application.loadedLevel == _theaterScreenLevel)
        {
            // The theater level builds only the input manager, not the options, confirmation,
            // speedrun or completionist prefabs. It stores 8 as the static stage number, and both
            // music calls below use set 8.
            actualCameraX = 0;
            actualCameraY = 0;
            _stageNumberStatic = Application.loadedLevel;
            InstantiateControls();
            // Scenes 0 to 5 show the new-weapon screen for that number. 6 is Endings, 7 Map, 8
            // ScoreScreen, 9 ContinueScreen, and 10 and 11 both build Intros. Any value above 11
            // leaves _theaterScreen unassigned.
            if (_theaterScene < 6)
            {
                SoundAssets.LoadMusicAndSound(gameObject, 8);
                _youGotWeaponScreen = new YouGotNewWeapon(_theaterScene);
                _loadYouGotWeapon = true;
            }
            else
            {
                SoundAssets.LoadMusicAndSound(gameObject, 8);
                _loadYouGotWeapon = false;
                if (_theaterScene == 6)
                {
                    _theaterScreen = new Endings(_theaterScene);
                }
                else if (_theaterScene == 7)
                {
                    _theaterScreen = new Map(_theaterScene);
                }
                else if (_theaterScene == 8)
                {
                    _theaterScreen = new ScoreScreen(_theaterScene);
                }
                else if (_theaterScene == 9)
                {
                    _theaterScreen = new ContinueScreen(_theaterScene);
                }
                else if (_theaterScene == 10)
                {
                    _theaterScreen = new Intros(_theaterScene);
                }
                else if (_theaterScene == 11)
                {
                    _theaterScreen = new Intros(_theaterScene);
                }
            }
            _update = true;
        }
        else if (Application.loadedLevel == _creditScreenNumber)
        {


            // Credits reuse the stage setup, with stageNumber forced to 9 whatever the static
            // value was.
            InitializePause();
            int superLifes = _superLifesStatic; //This must be before reset Values
            int stageNumber = _stageNumberStatic; //This must be before reset Values
            WriteMetrics("start stage " + Application.loadedLevel);
            stageNumber = 9;
            InstantiatePrefabs();
            CreateConfirmationMenu();
            _optionsScreen = new OptionsScreen(_settings);
            SoundAssets.LoadMusicAndSound(gameObject, stageNumber);
            ResetStage(stageNumber, superLifes);

            // Set after ResetStage, so the credits level starts with left held automatically.
            Controls._isLeftPressedAutomatically = true;              
        }
    }

    private void CreateConfirmationMenu()
    {
        // Establece configuracion del texto de confirmacion
        var optionsGameObject = GameObject.Find("ConfirmationText");
        // The three objects found here come from the ConfirmationMenu prefab, so
        // InstantiatePrefabs must have run first, as both callers in Start do.
        _confirmationTextMesh = optionsGameObject.GetComponent<tk2dTextMesh>();
        _confirmationTextMesh.transform.position = new Vector3(_confirmationTextMesh.transform.position.x, _confirmationTextMesh.transform.position.y, -9.67f);
        _confirmationTextMesh.gameObject.SetActive(false);

        // Establece configuracion del menu de confirmacion
        optionsGameObject = GameObject.Find("ConfirmMenu");
        _confirmMenuWindow = optionsGameObject.GetComponent<tk2dSpriteAnimator>();
        // The window sits at z -9.66 and the text and cursor at -9.67, a step of 0.01 that keeps
        // the three in a fixed order against each other.
        _confirmMenuWindow.transform.position = new Vector3(_confirmMenuWindow.transform.position.x, _confirmMenuWindow.transform.position.y, -9.66f);
        _confirmMenuWindow.gameObject.SetActive(false);
        _confirmMenuWindow.Play();

        // Establece configuracion de la pocion seleccionadora para la confirmacion
        optionsGameObject = GameObject.Find("ConfirmPotion");
        _confirmPotionCursor = optionsGameObject.GetComponent<tk2dSpriteAnimator>();
        _confirmPotionCursor.transform.position = new Vector3(_confirmPotionCursor.transform.position.x, _confirmPotionCursor.transform.position.y, -9.67f);
        _confirmPotionCursor.gameObject.SetActive(false);
        _confirmPotionCursor.Play();

        // OptionsMenu logic

        string[] confirmationOptions = new string[]
        {
            "EXIT GAME?",
            "     YES",
            "     NO"
        };

        // Entry 0 is the title and entries 1 and 2 are YES and NO, padded with spaces.
        // ProcessConfirmation reads these indices, and its reset to index 2 puts the cursor back
        // on NO.
        _confirmationMenu = new OptionsScreen.OptionsMenu(_confirmMenuWindow, _confirmPotionCursor, _confirmationTextMesh, null, confirmationOptions, 2, 2, 16f, 0f, 0f, 2, null);
    }

    /// <summary>
    /// Meant to be called once per frame while the menu is open. It returns 0 while the menu stays
    /// open and -1 once it has closed.
    /// </summary>
    private int ManageConfirmationMenu(float deltaTime, bool exitGame)
    {
        int menuResult = 0;
        _confirmationMenu.Visible = true;

        // The elapsed time piles up across calls and goes by ref, so ManageOptionSelection can
        // read and reset the input delay it keeps.
        _deltaTimeForConfirmMenu += deltaTime;
        int selectedIndex = _confirmationMenu.ManageOptionSelection(ref _deltaTimeForConfirmMenu);

        menuResult = ProcessConfirmation(selectedIndex, exitGame);

        return menuResult;
    }

    /// <summary>
    /// Index 1 is YES, 2 is NO and -1 leaves the menu; any other value, such as 0 while nothing is
    /// chosen, changes nothing and returns 0.
    /// </summary>
    private int ProcessConfirmation(int selectedIndex, bool exitGame)
    {
        int menuResult = 0;
        if (selectedIndex == 1)
        {
            // With exitGame the process quits; otherwise the static stage number is reset to 0,
            // LoadStage(0) runs, and the cursor returns to NO for the next time the menu opens.
            // This YES path still returns 0.
            if (exitGame) // YES (Exit game)
            {
                Application.Quit();
            }
            else // YES (Reset stage)
            {
                _stageNumberStatic = 0;
                LoadStage(0);
                _confirmationMenu.SetSelectorIndexPosition(2);

            }
            OptionsScreen.PlaySoundOptions("acceptOption");
        }
        else if (selectedIndex == 2)
        {
            // NO and leaving the menu do the same thing: hide the menu, put the cursor back on NO
            // and zero _pauseTime. The -1 result tells the caller the menu closed.
            menuResult = -1;
            _confirmMenuOpened = false;
            _confirmationMenu.SetSelectorIndexPosition(2);
            _confirmationMenu.Visible = false;
            _pauseTime = 0.0f;
            OptionsScreen.PlaySoundOptions("exitOptions");
        }
        else if (selectedIndex == -1)
        {
            menuResult = -1;
            _confirmMenuOpened = false;
            _confirmationMenu.SetSelectorIndexPosition(2);
            _confirmationMenu.Visible = false;
            _pauseTime = 0.0f;
            OptionsScreen.PlaySoundOptions("exitOptions");
        }
        return menuResult;
    }

    private void SeeConfirmMenu(bool active)
    {
        _confirmationMenu.Visible = true;
    }

    /// <summary>
    /// Rebinds the keyboard map in the order of _settings.controllerMap. An action with one element
    /// map takes one key. An axis action with two takes two keys in a row: the first goes to
    /// element map [0] and sets _hasPositiveAndNegative, and the second goes to [1] and clears it.
    /// Only then does the action id move on. With the defaults, if action 0 is an axis, LeftArrow
    /// binds its map [0], RightArrow its map [1], and UpArrow starts action 1.
    /// </summary>
    private void LoadControllerMap()
    {
        // Se que es un poco tonto pero para poder implementar el WindowsControllerHAndler tengo que recargar todos los controles cuando empieza
        // La primera vez siempre esta vacio este array aun no sabria decir porque
        if (_settings.controllerMap == null)
        {
            // Defaults are written into the shared settings object but not saved to disk here.
            LoadDefaultControllerMap();
        }
        _configControlsInt = 0;
        // Leaving the key configuration between the two keys of an axis leaves the flag set.
        _hasPositiveAndNegative = false;

        for (int i = 0; i < _settings.controllerMap.Length; i++)
        {
            Rewired.ControllerMap playerMapSaved = Controls._player.controllers.maps.GetMap(Rewired.ControllerType.Keyboard, 0, 0);
            Rewired.ActionElementMap[] elementMapsWithActionSaved = playerMapSaved.GetElementMapsWithAction(_configControlsInt);
            // Ugly code to link directions positives and negatives with just directions, comparing id on each actionmap
            Rewired.ActionElementMap _elementMapWithActionSaved = elementMapsWithActionSaved[0];
            if (elementMapsWithActionSaved.Length > 1)
            {
                if (_hasPositiveAndNegative)
                {
                    _elementMapWithActionSaved = elementMapsWithActionSaved[1];
                    _hasPositiveAndNegative = false;
                }
                else
                {
                    _hasPositiveAndNegative = true;
                }
            }

            // Axis range, contribution and element map id are copied from the existing map, so
            // only the key code changes and the existing binding is replaced rather than a new one
            // added.
            Rewired.ElementAssignment assignment = new Rewired.ElementAssignment(
                        Rewired.ControllerType.Keyboard,
                        Rewired.ControllerElementType.Button, // element type
                        -1, // element index
                        _elementMapWithActionSaved.axisRange,
                        (KeyCode)_settings.controllerMap[i],
                        Rewired.ModifierKeyFlags.None,
                        _configControlsInt,
                        _elementMapWithActionSaved.axisContribution,
                        false, _elementMapWithActionSaved.id); // polarity

            // Replace the existing element map in the Player's map with this new element map.
            // If there is no existing element map with that element's elementIdentifierId, the element map will be created.
            // This will alert the appropriate group controller of the change.
            bool result = playerMapSaved.ReplaceOrCreateElementMap(assignment);

            if (!_hasPositiveAndNegative)
            {
                _configControlsInt++;
            }
        }
    }

    private void LoadDefaultControllerMap()
    {
        // Nine keys in action order, the arrow keys first. LoadControllerMap pairs consecutive
        // keys for axis actions, so reordering this list changes which key drives which action.
        _keyList = new System.Collections.Generic.List<int>();
        _keyList.Add((int)KeyCode.LeftArrow);
        _keyList.Add((int)KeyCode.RightArrow);
        _keyList.Add((int)KeyCode.UpArrow);
        _keyList.Add((int)KeyCode.DownArrow);
        _keyList.Add((int)KeyCode.D);
        _keyList.Add((int)KeyCode.S);
        _keyList.Add((int)KeyCode.W);
        _keyList.Add((int)KeyCode.E);
        _keyList.Add((int)KeyCode.Return);
        _settings.controllerMap = _keyList.ToArray();
    }

    /// <summary>
    /// The instantiated objects are not kept; CreateConfirmationMenu and the rest of the code find
    /// their children by name instead.
    /// </summary>
    private void InstantiatePrefabs()
    {
        GameObject optionsGameObject = (GameObject)Instantiate(Resources.Load("Prefabs/Options"));
        GameObject confirmationGameObject = (GameObject)Instantiate(Resources.Load("Prefabs/ConfirmationMenu"));
        GameObject speedrunObject = (GameObject)Instantiate(Resources.Load("Prefabs/SpeedrunTimerPrefab"));
        GameObject completionistObject = (GameObject)Instantiate(Resources.Load("Prefabs/CompletionistPrefab"));
        InstantiateControls();
    }

    private void InstantiateControls()
    {
        // The manager prefab has to exist and Rewired has to be active before LoadControllerMap
        // reads the keyboard map through Controls._player.
        GameObject controlManagerGameObject = (GameObject)Instantiate(Resources.Load("Prefabs/Rewired Input Manager"));
        Controls.ActivateRewired();
        LoadControllerMap();
    }

    private void SetSavedSettingsVerticalSync()
    {
        // Unity reads 0 as no vertical sync, 1 as every vertical blank and 2 as every second
        // blank; any nonzero value overrides targetFrameRate.
        QualitySettings.vSyncCount = _settings.verticalSync;
    }
}
