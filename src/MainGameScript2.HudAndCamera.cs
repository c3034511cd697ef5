/*
 * Builds and refreshes the HUD and moves the tk2d camera for the main game script. CreateHud finds
 * named scene objects, parents them under the HUD sprite and clones the score digits and hearts
 * into rows 8 units apart; UpdateHUDScore then splits _score into one animation frame per digit.
 * InitializeHudBoss picks a boss panel and a skull row by stage and counter, and UpdateHudBoss
 * shows as many skulls as the boss has lives. UpdateCamera picks one routine per axis from shared
 * flags, and those routines also set the flags. Each routine writes cameraX/cameraY, then shake
 * offsets are added and the transform is written. CreateHud has to run before the update methods,
 * because they use the fields it fills.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Rewired;
using Assets.Scripts;
using Assets.Scripts.Bosses;

public partial class MainGameScript2 : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it; UpdateHUDScore shows it as six digits.
    /// </summary>
    [HideInInspector]
    public static int _score;

    //Bosses
    public static int continuesUsed;

    public static bool _superBadukDead;
    public static bool _activateSuperBaduk;

    /// <summary>
    /// InitializeHudBoss reads this on stages 1, 7 and 9 to choose which boss panel to build: 0 is
    /// the first, 1 the second, and on stage 7 any other value is the third.
    /// </summary>
    private int _initializeHudBossCounter = 0;

    //ScreenShake
    public static bool _screenShake = false;
    private float _screenShakeTimer = 0;
    /// <summary>
    /// Both offsets cycle 0, 1, -1, 0 in lockstep, so the shake is diagonal. They are not reset
    /// when a shake ends, so the next shake resumes from the last phase.
    /// </summary>
    private int _shakeX = 0;
    private int _shakeY = 0;
    /// <summary>
    /// Value that _screenShakeSpeed is reset to when a shake ends.
    /// </summary>
    private const float _screenShakeOriginalSpeed = 0.05f;
    /// <summary>
    /// Seconds between shake steps. While it is still 0, any positive deltaTime passes the check,
    /// so the offsets advance every frame until the first shake ends and this becomes 0.05.
    /// </summary>
    private static float _screenShakeSpeed = 0;
    private static float _shakeDuration = 0;
    private float _shakeDurationTimer = 0;

    //New Game Plus
    /// <summary>
    /// This flag mirrors several of the vertical spawn offsets and velocities.
    /// </summary>
    public static bool newGamePlusActive;

    //Boss Rush
    public static bool bossRushActive;
    /// <summary>
    /// In boss rush on stage 7, gravity is forced normal every frame while this is false.
    /// </summary>
    public static bool _priusDead;



    /// <summary>
    /// Every lookup uses GameObject.Find, which skips inactive objects, so each named object must
    /// be active when this runs. Otherwise GetComponent is called on null and throws.
    /// </summary>
    private void CreateHud()
    {
        _createHud = false;
        GameObject hudGO = GameObject.Find("HUD");
        _hud = hudGO.GetComponent<tk2dSprite>();
        _hud.gameObject.SetActive(true);

        //Speedrun Timer
        GameObject speedrunTimerGO = GameObject.Find("SpeedrunTimer");
        _speedrunTimer = speedrunTimerGO.GetComponent<tk2dSprite>();

        GameObject speedrunTimerTextGO = GameObject.Find("SpeedrunTimerText");
        _speedrunTimeText = speedrunTimerTextGO.GetComponent<tk2dTextMesh>();

        // A setting of 1 shows the speedrun timer; any other value hides it.
        if(_settings.speedRunTimer == 1)
        {
            ActivateSpeedRunTimer(true);
        }
        else
        {
            ActivateSpeedRunTimer(false);
        }

        //Completionist
        GameObject completionistGO = GameObject.Find("Completionist");
        _completionist = completionistGO.GetComponent<tk2dSprite>();
        _completionist.gameObject.SetActive(false);

        GameObject completionistTextsGO = GameObject.Find("CompletionistTexts");
        _completionistTexts = completionistTextsGO.GetComponent<Transform>();

        // Runs before CompletionistTexts is hidden, because Find could no longer locate any of
        // these texts that sit under it once it is inactive.
        GetAllCompletionistTexts();

        _completionistTexts.gameObject.SetActive(false);



        GameObject hudLifeNumberGO = GameObject.Find("HudLifeNumber");
        _hudLifeNumber = hudLifeNumberGO.GetComponent<tk2dSpriteAnimator>();
        // Parenting to the HUD makes each element move with the HUD sprite.
        _hudLifeNumber.transform.parent = _hud.transform;
        _hudLifeNumber.gameObject.SetActive(true);
        _hudLifeNumber.Play();

        GameObject hudScoreTextGO = GameObject.Find("HudScoreText");
        _hudScoreText = hudScoreTextGO.GetComponent<tk2dSprite>();
        _hudScoreText.transform.parent = _hud.transform;
        _hudScoreText.gameObject.SetActive(true);

        GameObject hudScoreNumberGO = GameObject.Find("HudScoreNumber");

        // Six digit slots; index 0 is the most significant digit, matching the order
        // DecomposeScore returns.
        _hudScoreNumbers = new tk2dSpriteAnimator[6];
        _hudScoreNumbers[0] = hudScoreNumberGO.GetComponent<tk2dSpriteAnimator>();
        _hudScoreNumbers[0].transform.parent = _hud.transform;
        _hudScoreNumbers[0].gameObject.SetActive(true);
        _hudScoreNumbers[0].Play();

        for (int i = 1; i < _hudScoreNumbers.Length; i++)
        {
            // Clones sit 8 units to the right per index, e.g. slot 5 is 40 units right of slot 0,
            // and they share its y and z.
            _hudScoreNumbers[i] = Instantiate(_hudScoreNumbers[0], new Vector3(_hudScoreNumbers[0].transform.position.x + 8 * i, _hudScoreNumbers[0].transform.position.y, _hudScoreNumbers[0].transform.position.z), _hudScoreNumbers[0].transform.rotation);
            _hudScoreNumbers[i].transform.parent = _hud.transform;
            _hudScoreNumbers[i].gameObject.SetActive(true);
            _hudScoreNumbers[i].Play();
        }

        // Must come after _hud is assigned, since the hearts are parented to it.
        CreateHeartArray();

        GameObject hudHeadGO = GameObject.Find("HudHead");
        _hudHead = hudHeadGO.GetComponent<tk2dSprite>();
        _hudHead.transform.parent = _hud.transform;
        _hudHead.gameObject.SetActive(true);

        GameObject hudPotionGO = GameObject.Find("HudPotion");
        _hudPotion = hudPotionGO.GetComponent<tk2dSprite>();
        _hudPotion.transform.parent = _hud.transform;
        _hudPotion.gameObject.SetActive(true);

        GameObject hudWeaponSelectedGO = GameObject.Find("HudWeaponSelected");
        _hudWeaponSelected = hudWeaponSelectedGO.GetComponent<tk2dSprite>();
        _hudWeaponSelected.transform.parent = _hud.transform;
        _hudWeaponSelected.gameObject.SetActive(true);

        GameObject hudFairyGO = GameObject.Find("HudFairy");
        _hudFairy = hudFairyGO.GetComponent<tk2dSprite>();
        _hudFairy.transform.parent = _hud.transform;
        // Fairy, lightning, fire/ice, blood and crystal icons start hidden.
        _hudFairy.gameObject.SetActive(false);

        GameObject hudLightningGO = GameObject.Find("HudLightning");
        _hudLightning = hudLightningGO.GetComponent<tk2dSprite>();
        _hudLightning.transform.parent = _hud.transform;
        _hudLightning.gameObject.SetActive(false);

        GameObject hudFireIceGO = GameObject.Find("HudFireIce");
        _hudFireIce = hudFireIceGO.GetComponent<tk2dSprite>();
        _hudFireIce.transform.parent = _hud.transform;
        _hudFireIce.gameObject.SetActive(false);

        GameObject hudBloodGO = GameObject.Find("HudBlood");
        _hudBlood = hudBloodGO.GetComponent<tk2dSprite>();
        _hudBlood.transform.parent = _hud.transform;
        _hudBlood.gameObject.SetActive(false);

        GameObject hudFrameCrystalsGO = GameObject.Find("HudFrameCrystals");
        _hudFrameCrystals = hudFrameCrystalsGO.GetComponent<tk2dSprite>();
        _hudFrameCrystals.transform.parent = _hud.transform;
        _hudFrameCrystals.gameObject.SetActive(false);

        GameObject hudCrystal1GO = GameObject.Find("HudCrystal1");
        _hudCrystal1 = hudCrystal1GO.GetComponent<tk2dSprite>();
        _hudCrystal1.transform.parent = _hud.transform;
        _hudCrystal1.gameObject.SetActive(false);

        GameObject hudCrystal2GO = GameObject.Find("HudCrystal2");
        _hudCrystal2 = hudCrystal2GO.GetComponent<tk2dSprite>();
        _hudCrystal2.transform.parent = _hud.transform;
        _hudCrystal2.gameObject.SetActive(false);

        GameObject hudCrystal3GO = GameObject.Find("HudCrystal3");
        _hudCrystal3 = hudCrystal3GO.GetComponent<tk2dSprite>();
        _hudCrystal3.transform.parent = _hud.transform;
        _hudCrystal3.gameObject.SetActive(false);

        GameObject hudCrystal4GO = GameObject.Find("HudCrystal4");
        _hudCrystal4 = hudCrystal4GO.GetComponent<tk2dSprite>();
        _hudCrystal4.transform.parent = _hud.transform;
        _hudCrystal4.gameObject.SetActive(false);

    }

    /// <summary>
    /// Caches the nine completionist text meshes, both totals and per-stage counts, for later
    /// writes.
    /// </summary>
    private void GetAllCompletionistTexts()
    {
        GameObject totalEnemiesTextGO = GameObject.Find("TotalEnemiesText");
        _totalEnemiesText = totalEnemiesTextGO.GetComponent<tk2dTextMesh>();

        GameObject totalNPCSTextGO = GameObject.Find("TotalNPCSText");
        _totalNPCSText = totalNPCSTextGO.GetComponent<tk2dTextMesh>();

        GameObject totalItemsTextGO = GameObject.Find("TotalItemsText");
        _totalItemsText = totalItemsTextGO.GetComponent<tk2dTextMesh>();

        GameObject totalGemsTextGO = GameObject.Find("TotalGemsText");
        _totalGemsText = totalGemsTextGO.GetComponent<tk2dTextMesh>();

        GameObject continuedTextGO = GameObject.Find("ContinuedText");
        _continuedText = continuedTextGO.GetComponent<tk2dTextMesh>();

        GameObject stageEnemiesTextGO = GameObject.Find("StageEnemiesText");
        _stageEnemiesText = stageEnemiesTextGO.GetComponent<tk2dTextMesh>();

        GameObject stageNPCSTextGO = GameObject.Find("StageNPCSText");
        _stageNPCSText = stageNPCSTextGO.GetComponent<tk2dTextMesh>();

        GameObject stageItemsTextGO = GameObject.Find("StageItemsText");
        _stageItemsText = stageItemsTextGO.GetComponent<tk2dTextMesh>();

        GameObject stageGemsTextGO = GameObject.Find("StageGemsText");
        _stageGemsText = stageGemsTextGO.GetComponent<tk2dTextMesh>();
    }

    /// <summary>
    /// Acts only on stage 1 and only after a boss panel exists: it hides the panel and every skull.
    /// </summary>
    private void DeactivateHudBoss()
    {
        if(_bossHud != null)
        {
            if (_stageNumber == 1)
            {
                _bossHud.gameObject.SetActive(false);
                for (int i = 0; i < _skullArray.Length; i++)
                {
                    _skullArray[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Can be called again when the maximum changes. Earlier clones from index 1 up are only
    /// hidden, not destroyed, and the scene heart is reused as index 0.
    /// </summary>
    private void CreateHeartArray()
    {
        if(_heartArray != null)
        {
            for(int i = 1; i < _heartArray.Length; i++)
            {
                _heartArray[i].gameObject.SetActive(false);
            }
        }

        GameObject playerHeartGO = GameObject.Find("HudLifeCounterPlayer");

        _heartArray = new tk2dSprite[_player.LifeCounter.MaxLifes];
        _heartArray[0] = playerHeartGO.GetComponent<tk2dSprite>();
        _heartArray[0].transform.parent = _hud.transform;
        _heartArray[0].gameObject.SetActive(true);

        for (int i = 1; i < _player.LifeCounter.MaxLifes; i++)
        {
            // Each heart is 8 units right of the previous one and 0.1 closer to the camera in z;
            // with MaxLifes 4, clones land at +8, +16 and +24.
            _heartArray[i] = Instantiate(_heartArray[0], new Vector3(_heartArray[0].transform.position.x + 8 * i, _heartArray[0].transform.position.y, _heartArray[0].transform.position.z - 0.1f), _heartArray[0].transform.rotation);
            _heartArray[i].transform.parent = _hud.transform;
            _heartArray[i].gameObject.SetActive(true);
        }
    }

    private void UpdateHUDScore()
    {
        int[] decomposedScore = DecomposeScore(_score, _hudScoreNumbers.Length);
        for(int i = 0; i < _hudScoreNumbers.Length; i++)
        {
            // Single wrap mode holds the clip on one frame, so the frame index set next is the
            // digit shown.
            _hudScoreNumbers[i].CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Single;
            _hudScoreNumbers[i].SetFrame(decomposedScore[i]);
        }
    }

    /// <summary>
    /// Works from the highest power down. With score 4072 and size 6, the divisors 100000 and 10000
    /// give 0, 1000 gives 4 with remainder 72, and then 100, 10 and 1 give 0, 7 and 2, so the
    /// result is [0,0,4,0,7,2]. The array is always 6 long, and a score of 10^6 or more puts a
    /// value above 9 in slot 0, e.g. 1234567 gives 12.
    /// </summary>
    private int[] DecomposeScore(int score, int sizeOfScore)
    {
        int[] decomposedScore = new int[6];
        int currentScore = score;

        for(int i = 0; i < sizeOfScore; i++)
        {
            decomposedScore[i] = (int)( currentScore / Math.Pow(10, sizeOfScore - i - 1 ) );
            currentScore = (int)( currentScore - decomposedScore[i] * ( Math.Pow( 10, sizeOfScore - i - 1 ) ) ); 
        }
        
        return decomposedScore;
    }

    /// <summary>
    /// Each stage and counter case sets a skull count one above its first number. That spare index
    /// leaves room for the extra skull that UpdateHudBoss adds on stage 1.
    /// </summary>
    private void InitializeHudBoss()
    {
        GameObject hudBossGO = null;
        int bossLifeEnemyCounter = 0;

        if (_stageNumber == 1)
        {
            if(_initializeHudBossCounter == 0)
            {
                hudBossGO = GameObject.Find("HudBossPriusStage1");
                bossLifeEnemyCounter = 7+1;
            }
            else if(_initializeHudBossCounter == 1)
            {
                hudBossGO = GameObject.Find("HudBossBaduk");
                bossLifeEnemyCounter = 25 + 1;
            }
        }
        else if (_stageNumber == 2)
        {
            hudBossGO = GameObject.Find("HudBossMonk");
            bossLifeEnemyCounter = 17+1;
        }
        else if(_stageNumber == 3)
        {
            hudBossGO = GameObject.Find("HudBossCloud");
            bossLifeEnemyCounter = 19 + 1;
        }
        else if(_stageNumber == 4)
        {
            hudBossGO = GameObject.Find("HudBossDemoness");
            bossLifeEnemyCounter = 21 + 1;
        }
        else if(_stageNumber == 5)
        {
            hudBossGO = GameObject.Find("HudBossCloud");
            bossLifeEnemyCounter = 19 + 1;
        }
        else if(_stageNumber == 7)
        {
            if(_initializeHudBossCounter == 0)
            {
               hudBossGO = GameObject.Find("HudBossPrius");
               bossLifeEnemyCounter = 23+1; 
            }
            else if(_initializeHudBossCounter == 1)
            {
                hudBossGO = GameObject.Find("HudBossBaduk");
                bossLifeEnemyCounter = 25+1;
            }
            else
            {
                hudBossGO = GameObject.Find("HudBossSuperBaduk");
                bossLifeEnemyCounter = 7+1;
            }
        }
        else if(_stageNumber == 9)
        {
            if(_initializeHudBossCounter == 0)
            {
                hudBossGO = GameObject.Find("HudBossPriusStage1");
                bossLifeEnemyCounter = 7+1;
            }
        }
        else if(_stageNumber == 10)
        {
            hudBossGO = GameObject.Find("HudBossCloud");
            bossLifeEnemyCounter = 19+1;
        }



        // The previous panel is pushed 0.05 farther from the camera (which sits at z -10), so it
        // falls behind the HUD before the field is overwritten.
        if(_bossHud != null)
        {
            _bossHud.transform.position = new Vector3(_hud.transform.position.x, _hud.transform.position.y, _hud.transform.position.z + 0.05f);
        }
        

        _bossHud = hudBossGO.GetComponent<tk2dSprite>();
        // Starts hidden; UpdateHudBoss activates it on its first call.
        _bossHud.gameObject.SetActive(false);
        _bossHud.transform.SetParent(_hud.transform);
        _bossHud.transform.position = new Vector3(_hud.transform.position.x, _hud.transform.position.y, _hud.transform.position.z - 0.01f);
        

        GameObject enemyHeartGO = GameObject.Find("HudLifeCounterEnemy");

        _skullArray = new tk2dSprite[bossLifeEnemyCounter];
        _skullArray[0] = enemyHeartGO.GetComponent<tk2dSprite>();
        // Skull 0 is a clone of the scene template rather than the template itself, so the
        // template is left in place for later calls.
        _skullArray[0] = Instantiate(_skullArray[0], new Vector3(_hud.transform.position.x, _hud.transform.position.y, _hud.transform.position.z - 0.02f), _skullArray[0].transform.rotation);
        _skullArray[0].transform.SetParent(_hud.transform);
        _skullArray[0].gameObject.SetActive(false);

        // Indices 1 to 12 step 8 units left of skull 0. From index 13, a second row 8 units higher
        // restarts at skull 0's x. For Baduk's 26 skulls, both rows run from x+0 to x-96.
        for (int i = 1; i < bossLifeEnemyCounter; i++)
        {
            if(i <= 12)
            {
                _skullArray[i] = Instantiate(_skullArray[0], new Vector3(_skullArray[0].transform.position.x - 8 * i, _skullArray[0].transform.position.y, _skullArray[0].transform.position.z), _skullArray[0].transform.rotation);
            }
            else
            {
                _skullArray[i] = Instantiate(_skullArray[0], new Vector3(_skullArray[0].transform.position.x - 8 * (i - 13), _skullArray[0].transform.position.y + 8, _skullArray[0].transform.position.z), _skullArray[0].transform.rotation);
            }
            _skullArray[i].transform.SetParent(_hud.transform);
            _skullArray[i].gameObject.SetActive(false);
        }


    }

    /// <summary>
    /// Does nothing while a mid boss is active. The panel is shown once, with _bossHudActive as a
    /// latch, and SuperBaduk's skulls are left untouched.
    /// </summary>
    private void UpdateHudBoss()
    {
        //Mid boss enemy life counters.
        if(!_midBossActive)
        {
            if(!_bossHudActive)
            {
                _bossHudActive = true;
                _bossHud.gameObject.SetActive(true);
            }

            if (_boss != null)
            {
                if (_boss.GetType() != typeof(SuperBaduk))
                {
                    int currentLifes = _boss.LifeCounter.CurrentLifes;
                    int maxLifes = _boss.LifeCounter.MaxLifes;

                    // On stage 1, while the boss is controllable and Baduk is not active, one
                    // extra skull is counted: 5 of 7 lives shows 6 of 8 skulls. This is why that
                    // panel holds a spare slot.
                    if (_stageNumber == 1 && !_boss.NoControl && _activateBossBaduk == false)
                    {
                        currentLifes += 1;
                        maxLifes += 1;
                    }

                    // Indices run up to maxLifes - 1, so _skullArray must be at least that long.
                    for (int i = 0; i < currentLifes; i++)
                    {
                        _skullArray[i].gameObject.SetActive(true);
                    }

                    for (int i = currentLifes; i < maxLifes; i++)
                    {
                        _skullArray[i].gameObject.SetActive(false);
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Boss rush takes its own path and always writes the transform. Otherwise each axis either
    /// locks to the boss bounds (stage 3, stage 4 mid boss, or Super Baduk, once the transition has
    /// finished), follows the player, slides toward the boss room, or slides back to the player.
    /// </summary>
    private void UpdateCamera(tk2dCamera camera, float deltaTime)
    {
        if (bossRushActive)
        {
            CameraForBossRush(camera, deltaTime);
        }
        else
        {
            // The boss lock applies only after CameraTransitioningX has set
            // _cameraTransitionXFinished; before that, the third branch keeps sliding.
            if (_bossActive && (_stageNumber == 3 || (_stageNumber == 4 && _midBossActive) || SuperBadukCamara()) && _cameraTransitionXFinished)
            {
                SetCameraBossStage3X();
            }
            else if (!_bossActive && !_putXBackSmoothly)
            {
                CameraNormalX(camera);
            }
            else if (!_putXBackSmoothly)
            {
                CameraTransitioningX(camera);
            }
            else
            {
                CameraPutingXBackSmooth(camera);
            }

            if (_bossActive && (_stageNumber == 3 || (_stageNumber == 4 && _midBossActive) || SuperBadukCamara()) && _cameraTransitionYFinished)
            {
                SetCameraBossStage3Y();
            }
            else if (!_bossActive && !_putYToGroundLevel && !_putYBackSmoothly)
            {
                CameraNormalY(camera);
            }
            else if (_putYBackSmoothly)
            {
                CameraPutBackSmoothY(camera);
            }
            else
            {
                CameraTransitioningY(camera);
            }

            // Shake runs after the base position is chosen, so its offset is added on top of it.
            if (_screenShake)
            {
                ScreenShakeInCamera(deltaTime);
            }

            // When cameraTypeSmooth is true, this method leaves the transform alone and only
            // updates cameraX/cameraY.
            if (cameraTypeSmooth == false)
            {
                camera.transform.position = new Vector3(cameraX, cameraY, -10);
            }
        }
    }

    /// <summary>
    /// The end check runs before the step, so the frame on which the shake ends still adds an
    /// offset. With deltaTime 0.02 and speed 0.05, the timer reaches 0.06 after three frames and
    /// the phase advances.
    /// </summary>
    private void ScreenShakeInCamera(float deltaTime)
    {
        _shakeDurationTimer += deltaTime;

        if(_shakeDurationTimer > _shakeDuration)
        {
            _screenShake = false;
            _shakeDurationTimer = 0;
            _shakeDuration = 0;
            _screenShakeSpeed = _screenShakeOriginalSpeed;
        }
        
        _screenShakeTimer += deltaTime;

        if(_screenShakeTimer > _screenShakeSpeed)
        {
            if(_shakeX == 0)
            {
                _shakeX = 1;
            }
            else if (_shakeX == 1)
            {
                _shakeX = -1;
            }
            else
            {
                _shakeX = 0;
            }


            if (_shakeY == 0)
            {
                _shakeY = 1;
            }
            else if (_shakeY == 1)
            {
                _shakeY = -1;
            }
            else
            {
                _shakeY = 0;
            }
                
                

            _screenShakeTimer = 0;
        }

        cameraX += _shakeX;
        cameraY += _shakeY;
        
    }

    /// <summary>
    /// Slides the camera 2 units per frame, not scaled by deltaTime, toward the boss room's
    /// vertical centre. Within 1 unit it snaps and sets _cameraTransitionYFinished. For a target of
    /// 200 starting at 195, it goes 197, then 199, then snaps to 200.
    /// </summary>
    private void CameraTransitioningY(tk2dCamera camera)
    {
        float cameraMiddleBossRoomY;

        if(!newGamePlusActive)
        {
            cameraMiddleBossRoomY = _cameraMiddleBossRoom.y + camera.nativeResolutionHeight / 2;
        }
        else
        {
            // New Game Plus mirrors the target: half a screen below the room point plus one tile,
            // instead of half a screen above.
            cameraMiddleBossRoomY = _cameraMiddleBossRoom.y - camera.nativeResolutionHeight / 2 + MainGameScript2.TILE_SIZE;
        }
        
        if (camera.transform.position.y < cameraMiddleBossRoomY - 1)
        {
            cameraY = camera.transform.position.y + 2f;
        }
        else if (camera.transform.position.y >= cameraMiddleBossRoomY + 1)
        {
            cameraY = camera.transform.position.y - 2f;
        }
        else
        {
            cameraY = cameraMiddleBossRoomY;
            _cameraTransitionYFinished = true;
        }
    }

    /// <summary>
    /// Moves 1 unit per frame toward 16 above the player (16 below in New Game Plus). Clearing
    /// _putYBackSmoothly on arrival returns UpdateCamera to CameraNormalY.
    /// </summary>
    private void CameraPutBackSmoothY(tk2dCamera camera)
    {
        float correction;

        if(!newGamePlusActive)
        {
            correction = _player.PositionY + 16f;
        }
        else
        {
            correction = _player.PositionY - 16f;
        }
        
        if (camera.transform.position.y < correction - 1)
        {
            cameraY = camera.transform.position.y + 1f;
        }
        else if (camera.transform.position.y >= correction + 1)
        {
            cameraY = camera.transform.position.y - 1f;
        }
        else
        {
            cameraY = correction;
            _putYBackSmoothly = false;
        }
    }

    /// <summary>
    /// Cases are checked in order. Far above the lower world, the camera follows at 16 above the
    /// player. Near it, the camera pins above POS_LOWER_WORLD and sets _cameraNormalGravity true.
    /// Past it, the camera pins below and sets the flag false. Otherwise it follows one tile below
    /// the player. The first and last cases leave the flag unchanged.
    /// </summary>
    private void CameraNormalY(tk2dCamera camera)
    {
        if (_player.PositionY - camera.nativeResolutionHeight / 2 >= POS_LOWER_WORLD + 2)
        {
            cameraY = _player.PositionY + 16f;
        }
        else if(_player.PositionY - _player.Height / 2 + 16f > POS_LOWER_WORLD)
        {
            cameraY = POS_LOWER_WORLD + camera.nativeResolutionHeight / 2 + 16;
            _cameraNormalGravity = true;
        }
        else if (_player.PositionY - _player.Height / 2 + 16f  + camera.nativeResolutionHeight / 2 >= POS_LOWER_WORLD + MainGameScript2.TILE_SIZE * 2 - 2)
        {
            cameraY = POS_LOWER_WORLD - camera.nativeResolutionHeight / 2 + TILE_SIZE;
            _cameraNormalGravity = false;
        }
        else
        { 
            cameraY = _player.PositionY - TILE_SIZE;
        }
    }

    /// <summary>
    /// Clamps so the left edge never goes below one tile and the right edge never passes the map
    /// width in tiles. If the map is narrower than the screen, the left clamp wins because it is
    /// tested first.
    /// </summary>
    private void CameraNormalX(tk2dCamera camera)
    {
        if (_player.PositionX - camera.nativeResolutionWidth / 2 < MainGameScript2.TILE_SIZE)
        {
            cameraX = camera.nativeResolutionWidth / 2 + MainGameScript2.TILE_SIZE;
        }
        else if (_player.PositionX + camera.nativeResolutionWidth / 2 > _tileMap.width * MainGameScript2.TILE_SIZE)
        {
            cameraX = _tileMap.width * MainGameScript2.TILE_SIZE - camera.nativeResolutionWidth / 2;
        }
        else
        {
            cameraX = _player.PositionX;
        }
    }

    /// <summary>
    /// Like the Y slide, moves 2 units per frame until within 1 unit of the player, then clears
    /// _putXBackSmoothly.
    /// </summary>
    private void CameraPutingXBackSmooth(tk2dCamera camera)
    {
        if (camera.transform.position.x < _player.PositionX - 1)
        {
            cameraX = camera.transform.position.x + 2f;
        }
        else if (camera.transform.position.x >= _player.PositionX + 1)
        {
            cameraX = camera.transform.position.x - 2f;
        }
        else
        {
            cameraX = _player.PositionX;
            _putXBackSmoothly = false;
        }
    }

    /// <summary>
    /// Targets half a tile right of the boss room point. The finished flag it sets unlocks
    /// SetCameraBossStage3X in UpdateCamera.
    /// </summary>
    private void CameraTransitioningX(tk2dCamera camera)
    {
        float middleRoomX = _cameraMiddleBossRoom.x + TILE_SIZE/2;

        if (camera.transform.position.x < middleRoomX - 1)
        {
            cameraX = camera.transform.position.x + 2f;
        }
        else if (camera.transform.position.x >= middleRoomX + 1)
        {
            cameraX = camera.transform.position.x - 2f;
        }
        else
        {
            cameraX = middleRoomX;
            _cameraTransitionXFinished = true;
        }

    }

    /// <summary>
    /// Writes the cached cameraX/cameraY with no recalculation and no shake.
    /// </summary>
    private void CameraForNewGamePlus(tk2dCamera camera)
    {
        camera.transform.position = new Vector3(cameraX, cameraY, -10);
    }

    private void CameraForBossRush(tk2dCamera camera, float deltaTime)
    {
        // Fixed room centre for stages 1 and 2, stage 4 part 2, and stage 7 before the core is
        // obtained. On stage 4 with both flags set, this branch wins. If no branch matches, last
        // frame's cameraX/cameraY are reused.
        if(_stageNumber == 1 || _stageNumber == 2 || (_stageNumber == 4 && _bossRushPart2) || (_stageNumber == 7 && !_player.CoreObtained))
        {
            cameraX = _middleBossRoom.x + TILE_SIZE / 2;
            cameraY = _middleBossRoom.y + camera.nativeResolutionHeight / 2;
        }
        else if(_stageNumber == 3 || (_stageNumber == 4 && _midBossActive) || (_stageNumber == 7 && _player.CoreObtained))
        {
            SetCameraBossStage3X();
            SetCameraBossStage3Y();
        }

        if(_stageNumber == 7 && !_priusDead)
        {
            _cameraNormalGravity = true;
            _player.NormalGravity = true;
        }

        if(_screenShake)
        {
            ScreenShakeInCamera(deltaTime);
        }
        

        camera.transform.position = new Vector3(cameraX, cameraY, -10);
    }

    /// <summary>
    /// True only on stage 7 once Super Baduk is activated, and then while it lives or while no
    /// continue has been used.
    /// </summary>
    private bool SuperBadukCamara()
    {
        bool retVal = false;

        if(_stageNumber == 7 && _activateSuperBaduk && (!_superBadukDead || continuesUsed == 0) )
        {
            retVal = true;
        }

        return retVal;
    }

    /// <summary>
    /// Keeps 13.5 tiles on each side (a view 27 tiles wide) inside the boss bounds. The right limit
    /// is one tile past _cameraBossDownRight.x.
    /// </summary>
    private void SetCameraBossStage3X()
    {
        if (_player.PositionX - MainGameScript2.TILE_SIZE * 13.5f < _cameraBossUpLeft.x)
        {
            cameraX = MainGameScript2.TILE_SIZE * 13.5f + _cameraBossUpLeft.x;
        }
        else if (_player.PositionX + MainGameScript2.TILE_SIZE * 13.5f > _cameraBossDownRight.x + TILE_SIZE)
        {
            cameraX = _cameraBossDownRight.x - (MainGameScript2.TILE_SIZE * 13.5f) + TILE_SIZE;
        }
        else
        {
            cameraX = _player.PositionX;
        }
    }

    /// <summary>
    /// Uses a 7.5-tile half height. The first three cases need the view top below
    /// _cameraBossUpLeft.y, and they follow the player at two tiles above or pin to the lower
    /// world. After them come the bottom clamp, the top clamp and a plain follow. New Game Plus
    /// shifts every result one tile down.
    /// </summary>
    private void SetCameraBossStage3Y()
    {
        float newGamePlusCorrection = 0;

        if(newGamePlusActive)
        {
            newGamePlusCorrection = 0 - TILE_SIZE;
        }

        if (_player.PositionY - MainGameScript2.TILE_SIZE * 7.5f >= POS_LOWER_WORLD - TILE_SIZE
            && _player.PositionY + MainGameScript2.TILE_SIZE * 7.5f < _cameraBossUpLeft.y)
        {
            cameraY = _player.PositionY + MainGameScript2.TILE_SIZE * 2 + newGamePlusCorrection;
        }
        else if (_player.PositionY - _player.Height / 2 + 16f > POS_LOWER_WORLD
                 && _player.PositionY + MainGameScript2.TILE_SIZE * 7.5f < _cameraBossUpLeft.y)
        {
            cameraY = POS_LOWER_WORLD + MainGameScript2.TILE_SIZE * 7.5f + TILE_SIZE + newGamePlusCorrection;
        }
        else if (_player.PositionY - _player.Height / 2 + 16f + MainGameScript2.TILE_SIZE * 7.5f >= POS_LOWER_WORLD + MainGameScript2.TILE_SIZE * 2 - 2
                 && _player.PositionY + MainGameScript2.TILE_SIZE * 7.5f < _cameraBossUpLeft.y)
        {
            cameraY = POS_LOWER_WORLD - MainGameScript2.TILE_SIZE * 7.5f + MainGameScript2.TILE_SIZE * 2 + newGamePlusCorrection;
        }
        else if (_player.PositionY - MainGameScript2.TILE_SIZE * 7.5f < _cameraBossDownRight.y)
        {
            cameraY = MainGameScript2.TILE_SIZE * 7.5f + _cameraBossDownRight.y + newGamePlusCorrection;
        }
        else if (_player.PositionY + MainGameScript2.TILE_SIZE * 7.5f > _cameraBossUpLeft.y)
        {
            cameraY = _cameraBossUpLeft.y - (MainGameScript2.TILE_SIZE * 7.5f) + MainGameScript2.TILE_SIZE * 2 + newGamePlusCorrection;
        }
        else
        {
            cameraY = _player.PositionY + newGamePlusCorrection;
        }
    }
}
