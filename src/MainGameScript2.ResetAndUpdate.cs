/*
 * Builds a stage and runs it. ResetStage clears the per-run state through ResetParameters, finds
 * the tile map's layer indices, loads tiles and spawns around the checkpoint, creates the player
 * and fairy, and applies the per-stage weapons, markers and boss-rush teleports. It then sets
 * _update so that Update begins stepping. Update hands each frame to the start screen, the options
 * or the theater screen when one of them is active. Otherwise it runs the game in fixed 0.01
 * second steps, calling player, shot, spawn, enemy, object, camera, boss, NPC and stage logic in a
 * set order. Static fields carry state between steps and stages, and ResetAllStaticMembers returns
 * them to their start values.
 */
using Assets.Scripts;
using Assets.Scripts.Bosses;
using Assets.Scripts.SoundAssets;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using tk2dRuntime.TileMap;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;
using Player = Assets.Scripts.Player;

public partial class MainGameScript2 : MonoBehaviour
{
    // Camera position of the last step, and the camera start of the stage for the parallax
    public static float actualCameraX;
    public static float actualCameraY;
    public static float initCameraX;
    public static float initCameraYUpperWorld;
    public static float initCameraYLowerWorld;
    public static float initCameraYHalfWorld;

    // Stage state shared with the other classes; ResetAllStaticMembers puts it back
    public static bool _activateMeteor;
    private static int _lastScore;
    public static int explosionNumber;
    public static float explosionTime;
    public static float superExplosionTime;
    public static bool countUp;
    public static bool sleepingSoundUsed;
    public static List<Shot> _additionalShotsList;
    public static List<StageObject> smallObjectList;
    public static bool cutNonVisibleEnemies;
    public static tk2dSpriteAnimator _synchronicer;
    public static bool _diagonalLightningActive;
    private static bool _superBadukCreatedSpikes;
    private static List<StageObject> _spikeListSuperBaduk;
    private static Dictionary<int, DoorTuple> doorsDictionary;

    // Layer indices of the stage's tile map, found by FindAllIntsOfLayers
    public static int platfIntGlobal;
    /// <summary>
    /// Each index stays -1 until FindAllIntsOfLayers finds its layer; platfIntGlobal is found
    /// separately in ResetStage, as the Platfs layer's position in TileMap.Layers.
    /// </summary>
    private static int platfInt;
    private static int spawnsInt;
    private static int spawns2Int;
    private static int spawns7Int;
    private static int spawnsNowInt;
    private static int animsInt;
    private static int artery1Int;
    private static int artery2Int;
    private static int artery3Int;
    private static int artery4Int;
    private static int artery5Int;
    private static int lineForEnemiesInt;
    private static int wormBreaksInt;
    private static int makeUpInt;
    /// <summary>
    /// True only when the map has a layer named SpawnsNow; spawnsNowInt is looked up only then and
    /// otherwise stays -1.
    /// </summary>
    private static bool spawnsNowLayerExists;

    /// <summary>
    /// Replaced by a freshly built SaveGame on each SaveGame call.
    /// </summary>
    private static SaveGame actualSave;
    private static bool debugModeActivatedWithCheats;
    /// <summary>
    /// Attack state given to the player when stage 7 starts, in place of the fixed state the other
    /// stages set.
    /// </summary>
    private static Player.AttackStates _playerStateForStage7;

    private void SetSavedSettings()
    {
        // A fullScreen setting of 0 means full screen and any other value means windowed; the same
        // test is passed to each SetResolution call below.
        if (_settings.fullScreen == 0)
        {
            Screen.fullScreen = true;
        }
        else
        {
            Screen.fullScreen = false;
        }
        
        // Resolution settings 0, 1 and 2 pick 432x240, 1280x720 and 1920x1080; any other value
        // leaves the current resolution as it is.
        if (_settings.resolution == 0)
        {
            Screen.SetResolution(432, 240, _settings.fullScreen == 0);
        }
        else if (_settings.resolution == 1)
        {
            Screen.SetResolution(1280,720, _settings.fullScreen == 0);
        }
        else if (_settings.resolution == 2)
        {
            Screen.SetResolution(1920, 1080, _settings.fullScreen == 0);
        }
    }

    private void SetSavedSettingsCRT()
    {
        // A filter setting of 0 turns the CRT effect off; any other value turns it on.
        if (_settings.filter == 0)
        {
            DeactivateCRT();
        }
        else
        {
            ActivateCRT();
        }
    }

    private void InitializePause()
    {
        // GameObject.Find returns null when no active object has that name, so the scene must hold
        // PauseScreen, PotionIcon and PauseText or the GetComponent calls below throw.
        var pauseScreenObject = GameObject.Find ("PauseScreen");
        _pauseSprite = pauseScreenObject.GetComponent<tk2dBaseSprite> ();
        _pauseSprite.gameObject.SetActive (false);

        var iconObject = GameObject.Find ("PotionIcon");
        _potionPause =  iconObject.GetComponent<tk2dSpriteAnimator> ();
        _potionPause.gameObject.SetActive (false);
        _potionPause.Play ();

        iconObject = GameObject.Find ("PauseText");
        var tempText = iconObject.GetComponent<tk2dTextMesh> ();
        // Four copies are made from the PauseText template, one per pause option, and each stays
        // hidden until the pause screen shows it; ChangeTextOfPauseOptions fills in their text.
        _textPause = new tk2dTextMesh[4];
        for (int i = 0; i < _textPause.Length; i++) {
            _textPause [i] = Object.Instantiate<tk2dTextMesh> (tempText);
            _textPause [i].gameObject.SetActive (false);
            _textPause [i].maxChars = TILE_SIZE;
        }
        ChangeTextOfPauseOptions ();
    }

    private void ChangeTextOfPauseOptions()
    {
        // The meshes are reused, so calling this again refreshes all four lines from the key
        // lookup.
        _textPause [0].text = _gameStaticScenes.searchKey ("PAUSE_OPTIONS_01");
        _textPause [1].text = _gameStaticScenes.searchKey ("PAUSE_OPTIONS_03");
        _textPause [2].text = _gameStaticScenes.searchKey ("PAUSE_OPTIONS_04");
        _textPause [3].text = _gameStaticScenes.searchKey ("PAUSE_OPTIONS_05");
    }

    public static void WriteMetrics(string inputLine)
    {
    }

    public static string CreatePathForSaves()
    {
       return SaveLoad.PERSISTENT_DATA_PATH;
    }

    private void ResetAllStaticMembers()
    {
        // Puts the statics above back to their start values; countUp and cutNonVisibleEnemies
        // start true, and _additionalShotsList stays null until ResetStage creates it.
        _activateMeteor = false;
        _lastScore = 0;
        explosionNumber = 0;
        explosionTime = 0;
        superExplosionTime = 0;
        countUp = true;
        
        sleepingSoundUsed = false;
        
        _additionalShotsList = null;
        smallObjectList = null;
        _cameraBossDownRight = new Vector2(0, 0);
        _cameraBossUpLeft = new Vector2(0, 0);
        cutNonVisibleEnemies = true;

        // -1 marks a layer index as not found; FindAllIntsOfLayers overwrites only the indices
        // that the current stage uses.
        platfIntGlobal = -1;
        platfInt = -1;
        spawnsInt = -1;
        spawns2Int = -1;
        spawns7Int = -1;
        spawnsNowInt = -1;
        animsInt = -1;
        artery1Int = -1;
        artery2Int = -1;
        artery3Int = -1;
        artery4Int = -1;
        artery5Int = -1;
        lineForEnemiesInt = -1;
        wormBreaksInt = -1;
        makeUpInt= -1;
        spawnsNowLayerExists = false;

        _synchronicer = null;
        _diagonalLightningActive = false;
        _superBadukCreatedSpikes = false;
        // The spike list and the doors dictionary are left as empty collections, not null.
        _spikeListSuperBaduk = new List<StageObject>();
        _screenShake = false;

        doorsDictionary = new Dictionary<int, DoorTuple>();
    }

	private void ResetParameters()
    {
        // Drops the player, boss, HUD and every entity list, and returns the flags to the start of
        // a stage, before any boss, door or camera transition.
        _accumulator = 0;
        _player = null;
        _boss = null;
        _shotList = null;
        _enemyList = null;
        _spawns = null;
        _objectList = null;
        _hud = null;
        _heartArray = null;
        _NPCList = null;

        _createHud = true;
        _cameraNormalGravity = true;
		_update = false;
        _bossActive = false;
        _doorOpened = false;
        _bossDead = false;
        _putYToGroundLevel = false;
        _putXBackSmoothly = false;
        _putYBackSmoothly = false;
        _waitToFinish = false;
        _createNPC = true;
        _cameraTransitionXFinished = false;
        _cameraTransitionYFinished = false;

        _bossDoorPosition = new Vector2();
        _bossStart = new Vector2();
        _middleBossRoom = new Vector2();
        _endOfStage = new Vector2();
        _xRightBossWall = 0;
        _xLeftBossWall = 0;
        _yMid = 0;

        _sceneStateTime = 0f;
        _sceneState = 0;

        // ResetStage overwrites this 1 with the real stage number right after the call.
        _stageNumber = 1;
		_alreadyLooped = false;

        // These statics are cleared here as well as in ResetAllStaticMembers, so a stage restart
        // through ResetStage clears them even without a full static reset.
        _synchronicer = null;
        _additionalShotsList = null;
        _countLightning = 0;

        ResetParametersBaduk();
        _diagonalLightningActive = false;
		
        doorsDictionary = new Dictionary<int, DoorTuple>();
	}

	/// <summary>
	/// Marks the Super Baduk spikes as not created, empties their list and stops the screen shake.
	/// </summary>
	private static void ResetParametersBaduk()
    {
        _superBadukCreatedSpikes = false;
        _spikeListSuperBaduk = new List<StageObject>();
        _screenShake = false;
    }

    private void FindAllIntsOfLayers()
    {
        // TileMap must already be the stage's map and _stageNumber already set, because both
        // decide which layers are looked up; ResetStage sets both before it calls this.
        platfInt = TileMapLoader.FindIntOfLayer(TileMap, "Platfs");
        spawnsInt = TileMapLoader.FindIntOfLayer(TileMap, "Spawns");
        // Stage 3 reads the Anims layer; stage 4 reads five artery layers and a second spawn
        // layer; stages 5 and 10 read the enemy line, worm break and make-up layers; stage 7 reads
        // its own spawn layer.
        if (_stageNumber == 3)
        {
            animsInt = TileMapLoader.FindIntOfLayer(TileMap, "Anims");
        } else if (_stageNumber == 4)
        {
            artery1Int = TileMapLoader.FindIntOfLayer(TileMap, "Artery1");
            artery2Int = TileMapLoader.FindIntOfLayer(TileMap, "Artery2");
            artery3Int = TileMapLoader.FindIntOfLayer(TileMap, "Artery3");
            artery4Int = TileMapLoader.FindIntOfLayer(TileMap, "Artery4");
            artery5Int = TileMapLoader.FindIntOfLayer(TileMap, "Artery5");
            spawns2Int = TileMapLoader.FindIntOfLayer(TileMap, "Spawns2");
        } else if (_stageNumber == 5 || _stageNumber == 10)
        {
            lineForEnemiesInt = TileMapLoader.FindIntOfLayer(TileMap, "LineForEnemies");
            wormBreaksInt = TileMapLoader.FindIntOfLayer(TileMap, "WormBreaks");
            makeUpInt = TileMapLoader.FindIntOfLayer(TileMap, "MakeUp");
        } else if (_stageNumber == 7)
        {
            spawns7Int = TileMapLoader.FindIntOfLayer(TileMap, "Spawns7");
        }
        
        // Select pairs each layer with its index; FirstOrDefault gives null only when no layer is
        // named SpawnsNow, because any match is a non-null anonymous object.
        spawnsNowLayerExists = TileMap.Layers.Select((x, i) => new { i, x })
                                                .Where(t => t.x.gameObject.name == "SpawnsNow")
                                                .FirstOrDefault() != null;
                                                
        if (spawnsNowLayerExists)
        {
            spawnsNowInt = TileMapLoader.FindIntOfLayer (TileMap, "SpawnsNow");
        }
    }

    private void ResetStage(int stageNumber, int superLifes)
    {
        // ResetParameters runs first, so everything set below lands on freshly cleared state.
        ResetParameters();

        _stageNumber = stageNumber;
        _stageNumberStatic = stageNumber;
        // Heights are measured from the map's middle row: POS_LOWER_WORLD is one tile below it,
        // and the upper and lower camera starts sit half a screen above and below it.
        POS_LOWER_WORLD = _tileMap.height / 2 * TILE_SIZE - TILE_SIZE; 
        initCameraYUpperWorld = _tileMap.height / 2 * TILE_SIZE + _gameCam.nativeResolutionHeight / 2f;
        initCameraYLowerWorld = _tileMap.height / 2 * TILE_SIZE - _gameCam.nativeResolutionHeight / 2f;
        initCameraYHalfWorld = _tileMap.height / 2 * TILE_SIZE;
        // The camera's start in x is its leftmost place, the clamp UpdateCamera keeps it to.
        initCameraX = _gameCam.nativeResolutionWidth / 2f + TILE_SIZE;
        TileMap = _tileMap;
        _shotList = new List<Shot>();
        _additionalShotsList = new List<Shot>();
        _objectList = new List<StageObject>();
        _smallObjectListFalling = new List<StageObject>();
        _NPCList = new List<Assets.Scripts.NPC.NPC>();
        _spawns = new List<Spawn>();
        // Stage 9 ends at x 8800; every other stage ends at x 16000, the same point as the
        // mid-boss door.
        if (stageNumber == 9)
        {
            _endOfStage = new Vector2(8800, 1424);
        }
        else
        {
            _endOfStage = new Vector2(16000, 1424);
        }
        _midBossDoorPosition = new Vector2(16000, 1424);
        // The boss door is moved only in New Game+ on stages 3, 4 and 5; everywhere else it stays
        // at the zero vector that ResetParameters left.
        if (newGamePlusActive)
        {
            if (stageNumber == 4 || stageNumber == 3 || stageNumber == 5)
            {
                _bossDoorPosition = new Vector2(16000, 4800);
            }
        }

        FindAllIntsOfLayers();
        // The loading window is 20 tile columns wide and starts 10 columns left of the checkpoint,
        // or of the Unity-placed player, clamped at column 0. With the checkpoint at column 35,
        // pos is 25 and the window spans columns 25 to 44; at column 4 the window would start at
        // 0.
        var width = 20;
        var pos = (int)(_checkpoint.x / TILE_SIZE);
        if (_takePlayerFromUnity)
        {
            pos = (int)(_playerAnimator.transform.position.x / TILE_SIZE);
        }
        pos = pos - 10;
        if (pos < 0)
        {
            pos = 0;
        }
        // A checkpoint of (0,0) means the stage starts from its beginning, so the enemy and gem
        // totals are counted again from the killed and obtained records.
        if (_checkpoint.x == 0 && _checkpoint.y == 0)
        {
            _enemiesAlreadyKilled = enemiesKilled.Where(e => e.Value == true).Count();
            _totalEnemiesUntilNow = enemiesKilled.Count();
            _gemsAlreadyObtained = cristalsObtained.Count();
        }
        if (stageNumber != 1 && stageNumber != 2 && stageNumber != 7 && stageNumber != 9)
        {
            TileMapLoader.LoadTileMap(TileMap, _spawns, _objectList, _gameCam, stageNumber, pos, width);
        }
        else
        {
            // A full-width load always starts at column 0, whatever the checkpoint.
            TileMapLoader.LoadTileMap(TileMap, _spawns, _objectList, _gameCam, stageNumber, 0, TileMap.width);
        }
        _loadingLeftX = pos;
        // pos + 19 is the last of the 20 columns; the bounds are set even on stages that loaded
        // the whole map.
        _loadingRightX = pos + 19;

        // First throws InvalidOperationException if no layer is named Platfs, so every stage map
        // needs that layer.
        platfIntGlobal = _tileMap.Layers
            .Select((x, i) => new { i, x })
            .Where(t => t.x.gameObject.name == "Platfs")
            .Select(t => t.i)
            .First();


        if (heartObtained)
        {
            // MAX_LIFES is static, so once it is set to 6 it holds for every later Player; nothing
            // here lowers it again.
            Player.MAX_LIFES = 6;
        }

        _player = new Player(_playerAnimator, superLifes, normalLifesInCheckPoint);

        // The Player spawn is removed from _spawns further down so it never spawns as a character;
        // when the map has none, Remove is given null and changes nothing.
        var spawnPlayer = _spawns.Where(x => x.type == Character.Type.Player)
                            .FirstOrDefault();

        if (infinityLifes)
        {
            _player.InfinityLifes = true;
        }
        // The start position is the checkpoint when one is set. Otherwise it is the Unity-placed
        // animator when the map has no Player spawn or _takePlayerFromUnity is set, and the
        // spawn's start position in all other cases.
        if (_checkpoint.x == 0 && _checkpoint.y == 0)
        {
            if (spawnPlayer == null || _takePlayerFromUnity)
            {
                _player.Start (_playerAnimator.transform.position.x, _playerAnimator.transform.position.y);
            }
            else
            {
                _player.Start(spawnPlayer.startPosition.x, spawnPlayer.startPosition.y);
            }
        }
        else
        {
            _player.Start(_checkpoint.x, _checkpoint.y);
        }

        if (stageNumber != 1)
        {
            _fairy = new Fairy(_player.PositionX, _player.PositionY + 20f);
        }
        // A player whose bottom edge is below POS_LOWER_WORLD starts in the lower half with
        // reversed gravity: the sprite is moved down by half its height and the camera switches to
        // its lower-world mode.
        if (_player.PositionY - _player.Height / 2 < POS_LOWER_WORLD)
        {
            _player.NormalGravity = false;
            _player.Animator.transform.position = new Vector3(_player.Animator.transform.position.x, _player.Animator.transform.position.y - _player.Height / 2, _player.Animator.transform.position.z);
            _cameraNormalGravity = false;
        }

        _spawns.Remove(spawnPlayer);
       
        _playerAnimator.gameObject.SetActive(false);

        // The white screen is loaded from Resources and stays hidden until ManageLastHitSuperBaduk
        // shows it.
        _whiteScreenSprite = Object.Instantiate((GameObject)Resources.Load("Prefabs/WhiteScreen")).GetComponent<tk2dSprite>();
        _whiteScreenSprite.gameObject.SetActive(false);
        
        // Each stage loads its parallax and finds the markers that boss rush teleports to. It also
        // raises the player's weapon to at least the stage's level, keeping any higher weapon from
        // earlier.
        if (stageNumber == 1)
        {
            LoadParallaxElements.LoadParallaxForStage1(_gameCam, _objectList);
			
			var bossMarkerObject = GameObject.Find ("BossMarker");
			_bossMarker = bossMarkerObject.GetComponent<tk2dSprite> ();
            
            var blackScreenObject = GameObject.Find("BlackScreen");
            _blackScreenSprite = blackScreenObject.GetComponent<tk2dSprite>();


        }
        else if (stageNumber == 2)
        {
            _priusDead = false;
            LoadParallaxElements.LoadParallaxForStage2(_gameCam, _objectList);
            if (!bossRushActive)
            {
                // Outside boss rush, stage 2 begins with full lives.
                _player.LifeCounter.CurrentLifes = _player.LifeCounter.MaxLifes;
            }

			var bossMarkerObject = GameObject.Find ("BossMarker");
			_bossMarker = bossMarkerObject.GetComponent<tk2dSprite> ();
            
            var blackScreenObject = GameObject.Find("BlackScreen");
            _blackScreenSprite = blackScreenObject.GetComponent<tk2dSprite>();



        }
        else if (stageNumber == 3)
        {
            LoadParallaxElements.LoadParallaxForStage3(_gameCam, _objectList);
            if (_player.HaveWeapon < 1)
            {
                _player.HaveWeapon = 1;
            }
            _player.AttackState = Player.AttackStates.Lightning;
			var bossMarkerObject = GameObject.Find ("BossMarker");
			_bossMarker = bossMarkerObject.GetComponent<tk2dSprite> ();
            
            var blackScreenObject = GameObject.Find("BlackScreen");
            _blackScreenSprite = blackScreenObject.GetComponent<tk2dSprite>();


        }
        else if (stageNumber == 4)
        {
            LoadParallaxElements.LoadParallaxForStage4(_gameCam, _objectList);
            if (_player.HaveWeapon < 2)
            {
                _player.HaveWeapon = 2;
            }
            _player.AttackState = Player.AttackStates.IceFire;
			var bossMarkerObject = GameObject.Find ("BossMarker");
			_bossMarker = bossMarkerObject.GetComponent<tk2dSprite> ();
			
			bossMarkerObject = GameObject.Find ("BossMarkerMidBoss");
			_bossMarkerMidBoss = bossMarkerObject.GetComponent<tk2dSprite> ();
            
            var blackScreenObject = GameObject.Find("BlackScreen");
            _blackScreenSprite = blackScreenObject.GetComponent<tk2dSprite>();


        }
        else if (stageNumber == 5)
        {
            LoadParallaxElements.LoadParallaxForStage5(_gameCam, _objectList);
            if (_player.HaveWeapon < 3)
            {
                _player.HaveWeapon = 3;
            }
            _player.AttackState = Player.AttackStates.Dash;

        }
        else if (stageNumber == 7)
        {
            LoadParallaxElements.LoadParallaxForStage7(_gameCam, _objectList);
            if (_player.HaveWeapon < 3)
            {
                _player.HaveWeapon = 3;
            }
            _player.AttackState = _playerStateForStage7;
			var bossMarkerObject = GameObject.Find ("BossMarker");
			_bossMarker = bossMarkerObject.GetComponent<tk2dSprite> ();
			
			bossMarkerObject = GameObject.Find ("BossMarkerMidBoss");
			_bossMarkerMidBoss = bossMarkerObject.GetComponent<tk2dSprite> ();
            // Starting right of x 10000 and below y 2300 outside New Game+ counts the normal Baduk
            // as beaten, so the stage goes straight to Super Baduk with both camera transitions
            // marked done.
            if (_player.PositionX > 10000 && _player.PositionY < 2300 && !newGamePlusActive)
            {
                _initializeHudBossCounter = 2;

                _activateBossBaduk = false;
                _activateSuperBaduk = true;
                _normalBadukDead = true;
                _cameraTransitionXFinished = true;
                _cameraTransitionYFinished = true;
            }
            
            var blackScreenObject = GameObject.Find("BlackScreen");
            _blackScreenSprite = blackScreenObject.GetComponent<tk2dSprite>();
            // The black screen covers the camera at z -9 until ManageBlackCameraStage7 hides it
            // after half a second.
            _blackScreenSprite.gameObject.SetActive(true);
            _blackScreenSprite.transform.position = new Vector3(actualCameraX, actualCameraY, -9);


        }
        else if (stageNumber == 9)
        {
            if (_player.HaveWeapon < 3)
            {
                _player.HaveWeapon = 3;
            }
            _player.AttackState = Player.AttackStates.Dash;
            // Stage 9 starts its clock from secondsForTheCredits.
            secondsInGame = secondsForTheCredits;
        }
        else if (stageNumber == 10) //Challengeroom
        {
            _player.HaveWeapon = 3;
            challengeModeActive = true;
        }

        // New Game+ gives the full weapon and a fairy on every stage, including stage 1, which
        // otherwise has none.
        if (newGamePlusActive)
        {
            _player.HaveWeapon = 3;
            if (_fairy == null)
            {
                _fairy = new Fairy(_player.PositionX, _player.PositionY + 20f);
            }
        }

        if (bossRushActive)
        {
            TeleportForBossRush(stageNumber);
        }

		// Debug drawing follows whether the cheat turned it on, and its timer starts again from
		// zero.
		_debugMode = debugModeActivatedWithCheats;
		_debugModeComplete = debugModeActivatedWithCheats;
		_timeDebugMode = 0;
        _enemyList = new List<Enemy>();
        _smallEnemyList = new List<Enemy>();
        // _update is set last, so Update runs no game step until the stage is fully built.
        _update = true;
        if (!bossRushActive)
        {
            SoundAssets.audioSource.Play();
        }
    }

    private void TeleportForBossRush(int stageNumber)
    {
        // Stages 1, 2 and 3 put the player 8 units below the boss marker and the fairy 10 left of
        // it and 20 above it; stages 4 and 7 put both on the mid-boss marker; any other stage
        // number moves nothing.
        if (stageNumber == 1)
        {
            _player.Animator.transform.position = new Vector3(_bossMarker.transform.position.x, _bossMarker.transform.position.y - 8f, _player.Animator.transform.position.z);
            if (_fairy != null)
            {
                _fairy.Animator.transform.position = new Vector3(_bossMarker.transform.position.x - 10f, _bossMarker.transform.position.y + 20f, _fairy.Animator.transform.position.z);
            }
            _cameraTransitionXFinished = true;
            _cameraTransitionYFinished = true;
        }
        else if (stageNumber == 2)
        {
            _player.Animator.transform.position = new Vector3(_bossMarker.transform.position.x, _bossMarker.transform.position.y - 8f, _player.Animator.transform.position.z);
            if (_fairy != null)
            {
                _fairy.Animator.transform.position = new Vector3(_bossMarker.transform.position.x - 10f, _bossMarker.transform.position.y + 20f, _fairy.Animator.transform.position.z);
            }
            _cameraTransitionXFinished = true;
            _cameraTransitionYFinished = true;
        }
        else if (stageNumber == 3)
        {
            _blackScreenCamera.gameObject.SetActive(true);
            _player.Animator.transform.position = new Vector3(_bossMarker.transform.position.x, _bossMarker.transform.position.y - 8f, _player.Animator.transform.position.z);
            if (_fairy != null)
            {
                _fairy.Animator.transform.position = new Vector3(_bossMarker.transform.position.x - 10f, _bossMarker.transform.position.y + 20f, _fairy.Animator.transform.position.z);
            }

            _cameraTransitionXFinished = true;
            _cameraTransitionYFinished = true;
            // The loading window is moved to start at the player's new column, so tiles near the
            // boss are streamed in.
            _loadingLeftX = (int)(_player.Animator.transform.position.x / TILE_SIZE);
            _loadingRightX = (int)(_player.Animator.transform.position.x / TILE_SIZE) + 19;

        }
        else if (stageNumber == 4)
        {
            _blackScreenCamera.gameObject.SetActive(true);
            _player.Animator.transform.position = new Vector3(_bossMarkerMidBoss.transform.position.x, _bossMarkerMidBoss.transform.position.y, _player.Animator.transform.position.z);
            if (_fairy != null)
            {
                _fairy.Animator.transform.position = new Vector3(_bossMarkerMidBoss.transform.position.x, _bossMarkerMidBoss.transform.position.y, _fairy.Animator.transform.position.z);
            }
            switch3 = true;
            switch4 = true;

            _loadingLeftX = (int)(_player.Animator.transform.position.x / TILE_SIZE);
            _loadingRightX = (int)(_player.Animator.transform.position.x / TILE_SIZE);

        }
        else if (stageNumber == 7)
        {
            _player.Animator.transform.position = new Vector3(_bossMarkerMidBoss.transform.position.x, _bossMarkerMidBoss.transform.position.y, _player.Animator.transform.position.z);
            if (_fairy != null)
            {
                _fairy.Animator.transform.position = new Vector3(_bossMarkerMidBoss.transform.position.x, _bossMarkerMidBoss.transform.position.y, _fairy.Animator.transform.position.z);
            }
            _cameraTransitionXFinished = true;
            _cameraTransitionYFinished = true;
            _loadingLeftX = (int)(_player.Animator.transform.position.x / TILE_SIZE);
            _loadingRightX = (int)(_player.Animator.transform.position.x / TILE_SIZE) + 19;
            // Gravity and the camera go back to normal, undoing the lower-world setting that
            // ResetStage may have applied at the spawn point.
            _cameraNormalGravity = true;
            _player.NormalGravity = true;
        }
    }

    public static SaveGame LoadGame(int saveGameSlot)
    {
        return SaveLoad.Load(SaveLoad.selectedSlot);
    }

    public static void SaveGame()
    {
        // Each call builds a new SaveGame and writes it to the currently selected slot.
        actualSave = new SaveGame();
        SaveLoad.Save(actualSave, SaveLoad.selectedSlot);
    }

    public void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus pauses only when the game is not already paused, the auto-pause option is 1
        // and the stage is a normal one; regaining focus changes nothing here.
        if (!hasFocus && !_pause && _noFocusAutoPause == 1 && IsNormalStage())
        {
            ChangingPause();
        }
    }

    private bool IsNormalStage()
    {
        // Stage 0 is the start screen that Update hands off; stage 8 is excluded as well.
        return _stageNumber != 0 && _stageNumber != 8;
    }

    void Update()
    {
        // Brightness is updated on every frame, including start screen, options and theater
        // frames.
        UpdateBrightnessCube();

        // Stage 0 runs the start screen, and open options take over on any stage; either way no
        // game step runs this frame.
        if (_stageNumberStatic == 0 || _optionsOpened)
        {
            if (_stageNumberStatic == 0 && !_optionsOpened)
            {
                ManageStartScreen();
            }
            else if (_optionsOpened)
            {
                ManageOptions(Time.deltaTime);
            }
            return;
        }
        
        // On the theater screen level only its scene runs, and the camera is pinned to the last
        // stored position.
        if (_stageNumberStatic == _theaterScreenLevel)
        {
            ManageTheaterScreen(Time.deltaTime);
            _gameCam.transform.position = new Vector3(actualCameraX, actualCameraY, -10);
            return;
        }

        // ManagePause runs on every gameplay frame, before the check that stops stepping while
        // paused or before the stage is built.
        ManagePause();

        if (!_update || _pause) { return; }

        // The frame time, scaled on stage 9 or in slow motion, is added to _accumulator, and whole
        // 0.01 s steps are taken from it. For example, 0.003 left over plus a 0.025 s frame gives
        // 0.028, so two steps run and 0.008 carries over to the next frame.
        const float dtInterval = 0.01f;
        var dt = Time.deltaTime;
        if (_stageNumberStatic == 9 || _activateSlowMo)
        {
            dt *= _timeMultiplierForSlowMo;
        }

        _accumulator += dt;
        while (_accumulator >= dtInterval)
        {
            // Unity's overloaded equality is used here. It also treats a destroyed camera as null,
            // which a plain reference check would not.
            if (_gameCam != null)
            {
                actualCameraX = _gameCam.transform.position.x;
                actualCameraY = _gameCam.transform.position.y;
            }

            // The camera position is read before this step's updates, so during the step
            // actualCameraX and actualCameraY hold where the camera was at the end of the previous
            // step.
            _sceneStateTime += dtInterval;
            ManageCheatCodes(dtInterval);
            _player.UpdatePlayer(dtInterval, _shotList, _fairy);
            // While dashing, the player's dash shot goes into the shot list so that UpdateShots
            // handles it along with the other shots.
            if (_player.Dashing && _player.PlayerShot != null)
            {
                _shotList.Add(_player.PlayerShot);
            }
            ManageScreenShake(dtInterval);

            if (_fairy != null)
            {
                _fairy.UpdateFairy(dtInterval, _player, _boss);
                ManageFairyShotAndDelete ();
            }
            
            ManageStageCredits(dtInterval);
            
            // Within a step, death and shots run before spawns and enemies, and the camera moves
            // before the boss is activated, so each call sees the results of the ones above it.
            ManageDeath(dtInterval);
            UpdateShots(dtInterval);
            Spawns();
            UpdateEnemies(dtInterval);
            UpdateObjects(dtInterval);
            
            // _stopCamera freezes the camera while the rest of the step still runs.
            if(!_stopCamera)  UpdateCamera(_gameCam, dtInterval);
            UpdateMusic();
            ActivateBoss();
            UpdateBoss(dtInterval);
            UpdateNPC(dtInterval);
            UpdateStage(dtInterval);
            
            ManageBlackCameraStage7(dtInterval);
            ManageBossRush(dtInterval);

            // Pixel effects and epilepsy handling use the camera position after this step's camera
            // update.
            ManagePixelEffects(dtInterval, _gameCam.transform.position.x, _gameCam.transform.position.y);
            ManageEpilepsy(dtInterval, _gameCam.transform.position.x, _gameCam.transform.position.y);
            
            ManageLastHitSuperBaduk(_boss);

            // Stages 1, 2, 7 and 9 are loaded over the whole map width in ResetStage. Only the
            // other stages stream in one tile column per step around the loading window.
            if (_stageNumber != 1 && _stageNumber != 2 && _stageNumber != 7 && _stageNumber != 9)
            {
                LoadOneTileOfMap();
            }
            StageClear(dtInterval);
            SoundAssets.UpdateDeltaForSounds( dtInterval );
            
            if (_debugMode)
            {
                DebugMode(dtInterval);
            }
            
            // Keeps the instance field in step with the static TileMap, which the tile loading
            // works on.
            _tileMap = TileMap;
            // The step is taken off the accumulator only after all updates; whatever remains below
            // 0.01 waits for the next frame.
            _accumulator -= dtInterval;
            
            if (_steamActive) UpdateSteam(dtInterval);
            UpdateTime(dtInterval);
        }

        // The HUD and parallax update once per frame, after all the steps, not once per step.
        UpdateHUD();

        
        UpdateParallaxObjects(dtInterval);

        if (cameraTypeSmooth)
        {
            _gameCam.transform.position = new Vector3((int)(actualCameraX * _accumulator + cameraX * (1-_accumulator)), cameraY, -10);
        }

    }

    /// <summary>
    /// Debug mode, which the cheat code turns on: outlines the player's hit box and, when the debug
    /// mode is complete, those of the enemies and the boss. Each outline stays a tenth of a
    /// second, so _timeDebugMode restarts once it has passed that and they are drawn again.
    /// </summary>
    private void DebugMode(float deltaTime)
    {
        _timeDebugMode += deltaTime;
        _player.PaintRectDebug(deltaTime, _timeDebugMode, _player.GetRectForGettingHit());
        if (_debugModeComplete)
        {
            for (int i = 0; i < _enemyList.Count; i++)
            {
                _enemyList[i].PaintRectDebug(deltaTime, _timeDebugMode, _enemyList[i].GetRect());
            }
            if (_boss != null)
            {
                _boss.PaintRectDebug(deltaTime, _timeDebugMode, _boss.GetRect());
            }
        }
        if (_timeDebugMode > 0.1f)
        {
            _timeDebugMode = 0;
        }
    }

    private void ManageBlackCameraStage7(float dt)
    {
        if (_stageNumber == 7)
        {
            if (!_bossRushCamActive)
            {
                // For the first half second of stage 7 the black screen follows the camera at z
                // -9; it is then hidden and _bossRushCamActive is set.
                _blackScreenSprite.transform.position = new Vector3(actualCameraX, actualCameraY, -9);
                _bossRushCamTimer += dt;
                if (_bossRushCamTimer > 0.5f)
                {
                    _blackScreenSprite.gameObject.SetActive(false);
                    _bossRushCamActive = true;
                }
            }
            else
            {
                // After that it still follows the camera, but at z -20.
                _blackScreenSprite.transform.position = new Vector3(actualCameraX, actualCameraY, -20);
            }
        }
    }
    private void ManageLastHitSuperBaduk(Boss boss)
    {
        if (boss != null)
        {
            // Theater scene 4 shows the white screen over the camera at z -3 and moves it with the
            // camera on each step; scene 5 hides it again.
            if (boss.TheaterScene == 4)
            {
                _whiteScreenSprite.gameObject.SetActive(true);
                _whiteScreenSprite.transform.position = new Vector3(_gameCam.transform.position.x, _gameCam.transform.position.y, -3);
            }else if (boss.TheaterScene == 5)
            {
                _whiteScreenSprite.gameObject.SetActive(false);
            }
        }
    }
}
