/*
 * Runs the end-of-stage and after-boss sequences of the game loop, one method per stage kind. Each
 * method is a small state machine. It is driven by shared fields such as _sceneState,
 * _sceneStateTime, _bossActive, _boss, the boss-dead flags and the player's lives and core flags,
 * and it reacts to whichever conditions hold on the frame it runs. A finished stage clears
 * _checkpoint, stores lives and the next stage in the static-style fields, sometimes calls
 * SaveGame, and loads a scene through ApplicationLoadLevel, which remaps the logical level number
 * to a scene index. Boss rush has its own sequence with its own timer. It glides the player to a
 * fixed spot, records time and hearts lost in ScoreScreen, then either restarts itself for a
 * stage's second boss through GoToBossRushPart2 or loads the next rush stage.
 */
using UnityEngine;
using System;
using Assets.Scripts;
using Assets.Scripts.TheaterScreens;
using Rewired;
using UnityEngine.UI;
using Assets.Scripts.Bosses;
using Assets.Scripts.SoundAssets;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine.SceneManagement;
using Player = Assets.Scripts.Player;

public partial class MainGameScript2 : MonoBehaviour
{
    /// <summary>
    /// Two phases keyed by _sceneBossRush. Phase 0 freezes the player and waits 1.5 s, then shows
    /// the black screen and the closing sound. Phase 1 waits 0.5 s, then moves the player sprite
    /// frame by frame to a stage-specific target. On arrival it records results and moves on.
    /// </summary>
    private void StageClearBossRush(float deltaTime)
    {
        // This timer is set back to 0 on every phase change, so each threshold counts time since
        // that phase began.
        _stateTimeBossRush += deltaTime;
        if (_sceneBossRush == 0)
        {
            // Called every frame while in phase 0, not just once.
            _player.ParalizeForBossRush();
            if (_stateTimeBossRush > 1.5f && !_superBadukDead)
            {
                _blackScreenSprite.gameObject.SetActive(true);
                // The black screen is centred on the camera at z -9, and the player sprite is put
                // at z -9.1. That keeps the two at distinct depths, and phase 1 keeps the same
                // -9.1.
                _blackScreenSprite.transform.position = new Vector3(actualCameraX, actualCameraY, -9);
                _player.Animator.transform.position = new Vector3(_player.Animator.transform.position.x, _player.Animator.transform.position.y, -9.1f);
                SoundAssets.PlaySound("dragonMouthCloses");
                _sceneBossRush = 1;
                _stateTimeBossRush = 0;
            }
            else if (_superBadukDead)
            {
                _sceneBossRush = 1;
                _stateTimeBossRush = 0;
            }
        }
        else if (_sceneBossRush == 1 && _stateTimeBossRush > 0.5f)
        {
            // Gravity and camera tracking stay off for the whole glide.
            _player.GravityWorks = false;
            _stopCamera = true;
            // For any stage number not listed below, the target stays at (0, 0).
            float playerX = 0, playerY = 0;
            if (_stageNumber == 1 || _stageNumber == 2)
            {
                // Target is 11 tiles right of the view's left edge. Example: camera x 500 and
                // native width 400 give 500 - 200 + 11 * TILE_SIZE. The player keeps the current
                // height.
                playerX = _gameCam.transform.position.x - _gameCam.nativeResolutionWidth / 2f + 11 * TILE_SIZE;
                playerY = _player.PositionY;
            }
            else if (_stageNumber == 3)
            {
                playerX = _gameCam.transform.position.x;
                playerY = _gameCam.transform.position.y - 32;
            }
            else if (_stageNumber == 4)
            {
                if (!_bossRushPart2)
                {
                    playerX = _gameCam.transform.position.x - 64;
                    playerY = _gameCam.transform.position.y + 5 * TILE_SIZE;
                }
                else
                {
                    playerX = _gameCam.transform.position.x - _gameCam.nativeResolutionWidth / 2f + 11 * TILE_SIZE;
                    // Target height is half of 15 tiles below the camera centre, then 32 units up.
                    playerY = _gameCam.transform.position.y - 15 * TILE_SIZE / 2 + 32;
                }
            }
            else if (_stageNumber == 7)
            {
                if (!_bossRushPart2)
                {
                    playerX = _gameCam.transform.position.x - _gameCam.nativeResolutionWidth / 2f + 11 * TILE_SIZE;
                    playerY = _player.PositionY;
                }
                else
                {
                    // With the target equal to the current position, this case counts as arrived
                    // right away.
                    playerX = _player.PositionX;
                    playerY = _player.PositionY;
                }
            }
            
            // Each axis moves 2 units per frame, not scaled by time, until it is within 1 unit of
            // the target. It then snaps to the target once and sets its finish flag. Example: y
            // 100 toward 105 goes 102, 104, and then, being within 104..106, snaps to 105.
            float animX = _player.Animator.transform.position.x;
            float animY = _player.Animator.transform.position.y;
            if (_player.PositionY < playerY - 1)
            {
                animY += 2;
            }
            else if (_player.PositionY > playerY + 1)
            {
                animY -= 2;
            }
            else if (!_finishMovingY)
            {
                _finishMovingY = true;
                animY = playerY;
            }
            if (_player.PositionX < playerX - 1)
            {
                animX += 2;
            }
            else if (_player.PositionX > playerX + 1)
            {
                animX -= 2;
            }
            else if (!_finishMovingX)
            {
                _finishMovingX = true;
                animX = playerX;
            }
            _player.Animator.transform.position = new Vector3(animX, animY, -9.1f);
            // Both flags stay set until GoToBossRushPart2 clears them, so this block runs on every
            // later frame. The ScoreScreen.time* == 0 guards make each result get recorded and
            // each load start only once.
            if (_finishMovingX && _finishMovingY)
            {
                // Lives at arrival become the checkpoint lives carried into the next scene.
                normalLifesInCheckPoint = _player.LifeCounter.CurrentLifes;
                if (_stageNumber == 1)
                {
                    if (ScoreScreen.timePrius == 0)
                    {
                        ScoreScreen.timePrius = secondsInGame;
                        // Hearts lost equals lives at boss start minus current lives. Example: 6
                        // before and 4 now record 2.
                        ScoreScreen.heartsPrius = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
                        secondsInGame = 0;
                        ApplicationLoadLevel(2);
                    }
                }
                else if (_stageNumber == 2)
                {
                    if (ScoreScreen.timeArcadio == 0)
                    {
                        ScoreScreen.timeArcadio = secondsInGame;
                        ScoreScreen.heartsArcadio = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
                        secondsInGame = 0;
                        ApplicationLoadLevel(3);
                    }
                }
                else if (_stageNumber == 3)
                {
                    if (ScoreScreen.timeFirhaz == 0)
                    {
                        ScoreScreen.timeFirhaz = secondsInGame;
                        ScoreScreen.heartsFirhaz = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
                        secondsInGame = 0;
                        ApplicationLoadLevel(4);
                    }
                }
                else if (_stageNumber == 4)
                {
                    if (!_bossRushPart2)
                    {
                        // Part 1 of stage 4 records only the time. StageClearStage4 stores
                        // heartsDragons when the mid-boss falls.
                        ScoreScreen.timeDragons = secondsInGame;
                        secondsInGame = 0;
                        // Player and fairy are placed at _bossMarker, keeping their own z, before
                        // the sequence restarts for the second boss.
                        _player.Animator.transform.position = new Vector3(_bossMarker.transform.position.x, _bossMarker.transform.position.y, _player.Animator.transform.position.z);
                        if (_fairy != null)
                        {
                            _fairy.Animator.transform.position = new Vector3(_bossMarker.transform.position.x, _bossMarker.transform.position.y, _fairy.Animator.transform.position.z);
                        }
                        GoToBossRushPart2();
                        // Normal gravity is switched off for both camera and player only when
                        // entering stage 4's second part.
                        _cameraNormalGravity = false;
                        _player.NormalGravity = false;
                    }
                    else if (ScoreScreen.timeDhraza == 0)
                    {
                        ScoreScreen.timeDhraza = secondsInGame;
                        ScoreScreen.heartsDhraza = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
                        secondsInGame = 0;
                        ApplicationLoadLevel(7);
                    }
                }
                else if (_stageNumber == 7)
                {
                    if (!_bossRushPart2)
                    {
                        ScoreScreen.timePrius2 = secondsInGame;
                        ScoreScreen.heartsPrius2 = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
                        secondsInGame = 0;
                        _player.Animator.transform.position = new Vector3(_bossMarker.transform.position.x, _bossMarker.transform.position.y, _player.Animator.transform.position.z);
                        if (_fairy != null)
                        {
                            _fairy.Animator.transform.position = new Vector3(_bossMarker.transform.position.x, _bossMarker.transform.position.y, _fairy.Animator.transform.position.z);
                        }
                        // Stage 7 part 2 reuses the same glide, then falls into the _sceneState
                        // branch below.
                        GoToBossRushPart2();
                    }
                    else
                    {
                        // State 0 records results once, starts the victory pose and jingle and
                        // resets _sceneStateTime. State 1 holds the pose until _sceneStateTime
                        // passes 5. This method never advances that timer; it only resets it.
                        if (_sceneState == 0)
                        {
                            if (ScoreScreen.timeSuperBaduk == 0)
                            {
                                ScoreScreen.timeSuperBaduk = secondsInGame;
                                ScoreScreen.heartsSuperBaduk = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
                                secondsInGame = 0;
                                _player.ActivateParalisis = true;
                                _sceneStateTime = 0;
                                _sceneState = 1;
                                _player.PlayerState = Player.PlayerStates.Victory;
                                SoundAssets.StopMusic();
                                // musicType 0 selects the normal jingle; any other value selects
                                // the "Super" one.
                                if (_settings.musicType == 0)
                                {
                                    SoundAssets.PlaySound("finishStage", 0.5f);
                                }
                                else
                                {
                                    SoundAssets.PlaySound("finishStageSuper", 0.5f);
                                }
                                _player.InvincibilityTime = -20;
                            }
                        }
                        else if (_sceneState == 1)
                        {
                            _player.PlayerState = Player.PlayerStates.Victory;
                            if (_sceneStateTime > 5)
                            {
                                _blackScreenCamera.gameObject.SetActive(true);
                                _gameCam.gameObject.SetActive(false);
                                _checkpoint = new Vector2();
                                // Next stage is fixed at 8, and _theaterScene 8 picks the theater
                                // scene.
                                _stageNumberStatic = 8;
                                _superLifesStatic = _player.SuperLifeCounter.CurrentLifes;
                                _theaterScene = 8;
                                // Loads through LoadStage with _theaterScreenLevel rather than
                                // through ApplicationLoadLevel.
                                LoadStage(_theaterScreenLevel);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rearms StageClearBossRush for a stage's second boss. Phase, timer and finish flags go back
    /// to their start values, so the glide runs again instead of counting as arrived at once.
    /// Gravity and camera tracking are restored, the player faces right, and _bossRushPart2 sends
    /// the next arrival down the part 2 branches.
    /// </summary>
    private void GoToBossRushPart2()
    {
        _bossRushPart2 = true;
        _loading = false;
        _stopCamera = false;
        _player.GravityWorks = true;
        _player.FacesRight = true;
        _player.WillFaceRight = true;
        _cameraTransitionXFinished = true;
        _cameraTransitionYFinished = true;
        _finishMovingX = false;
        _finishMovingY = false;
        // The player gets 2 units of invincibility on re-entering play.
        _player.InvincibilityTime = 2;
        // Only the black screen's z changes, to -11; its x and y are kept.
        _blackScreenSprite.gameObject.transform.position = new Vector3(_blackScreenSprite.transform.position.x, _blackScreenSprite.transform.position.y, -11);
        _sceneBossRush = 0;
        _stateTimeBossRush = 0;
    }

    /// <summary>
    /// Does nothing until the player passes _endOfStage.x. State 0 starts the victory pose and
    /// jingle. State 1 waits until _sceneStateTime passes 5, then releases the automatic left
    /// input, awards the challenge-mode achievement and loads level 8.
    /// </summary>
    private void StageClearStage10()
    {
        if (_player.PositionX > _endOfStage.x)
        {
            if (_sceneState == 0)
            {
                _player.ActivateParalisis = true;
                _sceneStateTime = 0;
                _sceneState = 1;
                _player.PlayerState = Player.PlayerStates.Victory;
                SoundAssets.StopMusic();
                if (_settings.musicType == 0)
                {
                    SoundAssets.PlaySound("finishStage", 0.5f);
                }
                else
                {
                    SoundAssets.PlaySound("finishStageSuper", 0.5f);
                }
                _player.InvincibilityTime = -20;
            }
            else if (_sceneState == 1)
            {
                _player.PlayerState = Player.PlayerStates.Victory;
                if (_sceneStateTime > 5)
                {
                    _blackScreenCamera.gameObject.SetActive(true);
                    _gameCam.gameObject.SetActive(false);
                    _checkpoint = new Vector2();
                    _stageNumberStatic = 8;
                    _superLifesStatic = _player.SuperLifeCounter.CurrentLifes;
                    _theaterScene = 8;
                    Controls._isLeftPressedAutomatically = false;
                    AchievementsMethods.FinishChallengeModeAchievementObtained(_steam);
                    // Level 8 goes through ApplicationLoadLevel, so in new game plus it is offset
                    // when 8 is below _theaterScreenLevel.
                    ApplicationLoadLevel(_stageNumberStatic);
                }
            }
        }
    }

    /// <summary>
    /// Fires on the first frame the player is left of _endOfStage.x + 100 while normal gravity is
    /// off. It loads level 8 with theater scene 7 at once, with no victory state or delay.
    /// </summary>
    private void StageClearStage9()
    {
        if (_player.PositionX < _endOfStage.x + 100 && !_player.NormalGravity)
        {
            _blackScreenCamera.gameObject.SetActive(true);
            _gameCam.gameObject.SetActive(false);
            _checkpoint = new Vector2();
            _stageNumberStatic = 8;
            _superLifesStatic = _player.SuperLifeCounter.CurrentLifes;
            _theaterScene = 7;
            Controls._isLeftPressedAutomatically = false;
            ApplicationLoadLevel(_stageNumberStatic);
        }
    }

    /// <summary>
    /// Maps a logical level to a scene index. In new game plus, levels strictly between 0 and
    /// _theaterScreenLevel are shifted by _challengeScreenNumber. After that, 6 becomes 7 and 16
    /// becomes 17. Example: new game plus with offset 10 turns level 6 into 16 and then 17,
    /// provided 6 is below _theaterScreenLevel. Level 0 and levels at or above _theaterScreenLevel
    /// are never shifted.
    /// </summary>
    private void ApplicationLoadLevel(int level)
    {
        if (level > 0 && level < _theaterScreenLevel && newGamePlusActive)
        {
            level += _challengeScreenNumber;
        }
        if (level == 6)
        {
            level = 7;
        }
        else if (level == 16)
        {
            level = 17;
        }
        // Unity's Application.LoadLevel loads by build index.
        Application.LoadLevel(level);
    }

    /// <summary>
    /// Branches are checked in order, so the first true one wins each frame. First, a dead Prius
    /// opens the room. Next, reaching the end starts the Baduk fight. Then a dead Baduk with the
    /// core taken starts Super Baduk, or skips it if continues were used. Last, a dead Super Baduk
    /// moves to state 10, and state 10 finishes the game or hands off the boss rush.
    /// </summary>
    private void StageClearStage7()
    {
        if (_bossActive && _boss == null && !_superBadukDead && !_normalBadukDead)
        {
            // _doorOpened keeps this block to a single run per Prius kill.
            if (_stageNumber == 7 && !_doorOpened)
            {
                _doorOpened = true;
                _bossDead = true;
                // The perfect achievement needs no lives lost and _priusDead still false, so it is
                // checked before _priusDead is set.
                if (_player.LifesBeforeBoss == _player.LifeCounter.CurrentLifes && !_priusDead)
                {
                    AchievementsMethods.PerfectPrius2AchievementObtained(_steam);
                }
                _priusDead = true;
                _bossActive = false;
                SoundAssets.audioSource.Stop();
                AchievementsMethods.PriusDeadAchievementObtained(_steam);
                if (!bossRushActive)
                {
                    // Vertical offset added to the door y: 16 normally, -64 in new game plus.
                    float valueToPut = 16;
                    if (newGamePlusActive)
                    {
                        valueToPut = -64;
                    }
                    SoundAssets.PlaySound("dragonMouthCloses");
                    // Writes -1 into two 2x4 tile areas of the "Platfs" layer. One is at the door,
                    // the other 25 tiles to its right.
                    SetTileRange((int)_bossDoorPosition.x, (int)_bossDoorPosition.y + valueToPut, 2, 4, "Platfs", -1);
                    SetTileRange((int)_bossDoorPosition.x + TILE_SIZE * 25, (int)_bossDoorPosition.y + valueToPut, 2, 4, "Platfs", -1);
                    // Both smooth-return flags are set together with the music restart.
                    _putYBackSmoothly = true;
                    _putXBackSmoothly = true;
                    SoundAssets.audioSource.clip = SoundAssets.musicClip;
                    SoundAssets.audioSource.Play();
                    DeactivateEpilepsy();
                }
                else if (bossRushActive)
                {
                    // In boss rush the room is not reopened; only _loading is set.
                    _loading = true;
                }
            }
        }
        else if (_stageNumber == 7 && _player.PositionX > _endOfStage.x - _distanceToEndOfStage &&
            CheckYForEndOfStage() && !_waitToFinish && !_activateBossBaduk && !_activateSuperBaduk && !_superBadukDead)
        {
            _initializeHudBoss = true;
            // Counter 1 here and 2 for Super Baduk below select which boss HUD to initialise.
            _initializeHudBossCounter = 1;
            _bossHudActive = false;
            _player.ActivateParalisis = true;
            _sceneStateTime = 0;
            _doorOpened = false;
            _activateBossBaduk = true;
            // Both room centres are placed half a tile right of the end point.
            _cameraMiddleBossRoom.x = _endOfStage.x + 1 * TILE_SIZE / 2;
            _cameraMiddleBossRoom.y = _endOfStage.y;
            _middleBossRoom.x = _endOfStage.x + 1 * TILE_SIZE / 2;
            _middleBossRoom.y = _endOfStage.y;
        }
        else if (_activateBossBaduk && _normalBadukDead && !_activateSuperBaduk && !_superBadukDead && _player.CoreObtained)
        {
            EndOfStageAchievements(_steam);
            AchievementsMethods.DarkCoreAchievementObtained(_steam);
            if (bossRushActive)
            {
                ScoreScreen.timeBaduk = secondsInGame;
                ScoreScreen.heartsBaduk = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
                secondsInGame = 0;
            }
            if (_player.LifesBeforeBoss == _player.LifesAfterBoss)
            {
                AchievementsMethods.PerfectBadukAchievementObtained(_steam);
            }
            // LifesBeforeBoss is rebased to current lives. Later perfect checks and heart counts
            // then cover only the next fight.
            _player.LifesBeforeBoss = _player.LifeCounter.CurrentLifes;
            if (continuesUsed > 0)
            {
                // Any continue used skips Super Baduk by marking it active and dead together. That
                // sends the next frame into the victory branch, which overwrites _sceneState 9
                // with 10.
                _activateSuperBaduk = true;
                _superBadukDead = true;
                _sceneState = 9;
                _sceneStateTime = 0;
            }
            else
            {
                _putYToGroundLevel = false;
                _activateBossBaduk = false;
                _activateSuperBaduk = true;
                _initializeHudBoss = true;
                _initializeHudBossCounter = 2;
                _bossHudActive = false;
                SoundAssets.audioSource.Stop();
                SoundAssets.PlaySound("dragonMouthCloses");
                if (!newGamePlusActive)
                {
                    // Closes a 25x2 tile strip starting 13 tiles left of the end. The normal game
                    // puts it one tile lower than new game plus does.
                    SetTileRange((int)_endOfStage.x - 13 * TILE_SIZE, (int)_endOfStage.y - TILE_SIZE, 25, 2, "Platfs", -1);
                }
                else
                {
                    SetTileRange((int)_endOfStage.x - 13 * TILE_SIZE, (int)_endOfStage.y, 25, 2, "Platfs", -1);
                }
                _sceneStateTime = 0;
            }
        }
        else if (_activateSuperBaduk && _superBadukDead && _sceneState != 10)
        {
            _player.PlayerState = Player.PlayerStates.Victory;
            _sceneStateTime = 0;
            _player.ActivateParalisis = true;
            SoundAssets.audioSource.Stop();
            _sceneState = 10;
        }
        else if (_activateSuperBaduk && _superBadukDead && _sceneState == 10)
        {
            if (bossRushActive)
            {
                AchievementsMethods.FinishBossRushAchievementObtained(_steam);
                _loading = true;
                _sceneState = 0;
            }
            else
            {
                _player.PlayerState = Player.PlayerStates.Victory;
                if (_sceneStateTime > 2)
                {
                    _blackScreenCamera.gameObject.SetActive(true);
                    _gameCam.gameObject.SetActive(false);
                    // Ending choice passed to ManageFinalGame: 2 without continues, where the
                    // perfect Super Baduk check also applies, and 1 with continues.
                    int theaterScreen = 0;
                    if (continuesUsed == 0)
                    {
                        theaterScreen = 2;
                        if (_player.LifesBeforeBoss == _player.LifeCounter.CurrentLifes)
                        {
                            AchievementsMethods.PerfectSuperBadukAchievementObtained(_steam);
                        }
                    }
                    else
                    {
                        theaterScreen = 1;
                    }
                    ManageFinalGame(theaterScreen);
                    _checkpoint = new Vector2();
                    // Stage 7 leads to 8, loaded through ApplicationLoadLevel with theater scene
                    // 6.
                    _stageNumberStatic = _stageNumber + 1;
                    _superLifesStatic = _player.SuperLifeCounter.CurrentLifes;
                    _theaterScene = 6;
                    ApplicationLoadLevel(_stageNumberStatic);
                }
            }
        }
    }

    /// <summary>
    /// The parameter shadows the field of the same name. Pacifist is awarded outside boss rush when
    /// the count of entries with Value true equals _enemiesAlreadyKilled. Extermination is awarded
    /// when every entry at index _totalEnemiesUntilNow or later has Value true. Example: with 45
    /// entries and _totalEnemiesUntilNow 30, indices 30 to 44 must all be true.
    /// </summary>
    private void EndOfStageAchievements(SteamStatsAndAchievements _steam)
    {
        if (_enemiesAlreadyKilled == enemiesKilled.Where(e => e.Value == true).Count() && !bossRushActive)
        {
            AchievementsMethods.AnyPacifistAchievementObtained(_steam);
        }

        var except = enemiesKilled.Where((s, i) => i > _totalEnemiesUntilNow - 1);
        // With no entries past that index, All would be true on an empty set. This count check
        // blocks the award in that case.
        if (except.Count() > 0)
        {
            if (except.All(b => b.Value == true))
            {
                AchievementsMethods.AnyExterminationAchievementObtained(_steam);
            }
        }
    }

    /// <summary>
    /// New game plus reverses the test: the player must be above the end y rather than below it in
    /// value.
    /// </summary>
    private bool CheckYForEndOfStage()
    {
        if (!newGamePlusActive)
        {
            return _player.PositionY > _endOfStage.y;
        }
        else
        {
            return _player.PositionY < _endOfStage.y;
        }
    }

    /// <summary>
    /// First frame inside the 150 by 150 area around the mid-boss door: achievements, freeze and
    /// music stop, then _waitToFinish is set. The next frame takes the else branch right away. It
    /// stores attack state and lives, saves and loads level 7; no timer is checked.
    /// </summary>
    private void StageClearStage5()
    {
        if(_stageNumber == 5 && Collisions.CompareRelativePosition(_player.PositionX, _player.PositionY, _midBossDoorPosition.x, _midBossDoorPosition.y, 150, 150, true) && !_waitToFinish)
        {
            EndOfStageAchievements(_steam);
            _player.ActivateParalisis = true;
            _sceneStateTime = 0;
            _waitToFinish = true;
            SoundAssets.audioSource.Stop();
        }
        else if(_waitToFinish)
        {
            _blackScreenCamera.gameObject.SetActive(true);
            _gameCam.gameObject.SetActive(false);
            // The attack state is kept so the next stage can start with it.
            _playerStateForStage7 = _player.AttackState;
            _checkpoint = new Vector2();
            _stageNumberStatic = 7;
            _superLifesStatic = _player.SuperLifeCounter.CurrentLifes;
            normalLifesInCheckPoint = _player.LifeCounter.CurrentLifes;
            SaveGame();
            ApplicationLoadLevel(_stageNumberStatic);
        }
    }

    /// <summary>
    /// Stage 4 has a mid-boss group and a main boss. When _midBossList is empty, background blocks
    /// are deleted with a small screen shake on every frame until _blockCounter reaches 0. Only
    /// then is the fight ended and the music resumed, or _loading set in boss rush.
    /// </summary>
    private void StageClearStage4()
    {
        if (_midBossActive && _midBossList != null && _midBossList.Count == 0)
        {
            DeleteBlocksBackGround();
            ActivateScreenShake(0.1f, 0.01f);
            // Only a non-stage clip that is still playing is stopped, so the stage music is left
            // running.
            if (SoundAssets.audioSource.clip != SoundAssets.musicClip && SoundAssets.audioSource.isPlaying)
            {
                SoundAssets.audioSource.Stop();
            }
            if (_blockCounter == 0)
            {
                _midBossActive = false;
                _bossActive = false;
                if (_player.LifesBeforeBoss == _player.LifeCounter.CurrentLifes)
                {
                    AchievementsMethods.PerfectDragonAchievementObtained(_steam);
                }
                if (bossRushActive)
                {
                    ScoreScreen.heartsDragons = _player.LifesBeforeBoss - _player.LifeCounter.CurrentLifes;
                }
                // Setting LifesBeforeBoss to 0 comes after the perfect check and the heart count,
                // which both need the old value.
                _player.LifesBeforeBoss = 0;
                DeleteBlocksInMidBossRoom();
                if (bossRushActive)
                {
                    _loading = true;
                }
                else
                {
                    SoundAssets.audioSource.clip = SoundAssets.musicClip;
                    SoundAssets.audioSource.loop = true;
                    SoundAssets.audioSource.Play();
                }
            }
        }
        else if (_bossActive && _boss == null && !_midBossActive)
        {
            // A _sceneState left equal to _lastSceneStateForIntro is treated as state 0. The
            // marker is cleared to -1 so this happens once.
            if (_sceneState == _lastSceneStateForIntro)
            {
                _lastSceneStateForIntro = -1;
                _sceneState = 0;
            }
            // State 0 stops music. State 1 waits for the core, then grants the new attack. State 2
            // holds the victory pose until _sceneStateTime passes 5, then saves and loads.
            if (_sceneState == 0)
            {
                SoundAssets.audioSource.Stop();
                _sceneState = 1;
            }
            else if (_sceneState == 1 && _player.CoreObtained)
            {
                EndOfStageAchievements(_steam);
                if (_player.LifesBeforeBoss == _player.LifesAfterBoss)
                {
                    AchievementsMethods.PerfectDhrazaAchievementObtained(_steam);
                }
                AchievementsMethods.BloodCoreAchievementObtained(_steam);
                _player.AttackState = Player.AttackStates.Dash;
                // Grants Dash and sets HaveWeapon to 3.
                _player.HaveWeapon = 3;
                _player.ActivateParalisis = true;
                _sceneStateTime = 0;
                _sceneState = 2;
                if (bossRushActive)
                {
                    _loading = true;
                }
                else if (!bossRushActive)
                {
                    _player.PlayerState = Player.PlayerStates.Victory;
                    if (_settings.musicType == 0)
                    {
                        SoundAssets.PlaySound("finishStage", 0.5f);
                    }
                    else
                    {
                        SoundAssets.PlaySound("finishStageSuper", 0.5f);
                    }
                }
            }
            else if (_sceneState == 2)
            {
                _player.PlayerState = Player.PlayerStates.Victory;
                if (_sceneStateTime > 5)
                {
                    _checkpoint = new Vector2();
                    _stageNumberStatic = _stageNumber + 1;
                    _theaterScene = _stageNumber + 1;
                    _superLifesStatic = _player.SuperLifeCounter.CurrentLifes;
                    normalLifesInCheckPoint = _player.LifeCounter.CurrentLifes;
                    SaveGame();
                    // Loads level 8 while _stageNumberStatic and _theaterScene hold the next stage
                    // number.
                    ApplicationLoadLevel(8);
                }
            }
        }
    }

    /// <summary>
    /// Same three-state flow as stage 4's main boss, without a mid-boss check. It grants IceFire
    /// and HaveWeapon 2.
    /// </summary>
    private void StageClearStage3()
    {
        if (_bossActive && _boss == null)
        {
            if (_sceneState == _lastSceneStateForIntro)
            {
                _lastSceneStateForIntro = -1;
                _sceneState = 0;
            }
            if (_sceneState == 0)
            {
                SoundAssets.audioSource.Stop();
                _sceneState = 1;
            }
            else if (_sceneState == 1 && _player.CoreObtained)
            {
                EndOfStageAchievements(_steam);
                if (_player.LifesBeforeBoss == _player.LifesAfterBoss)
                {
                    AchievementsMethods.PerfectCloudAchievementObtained(_steam);
                }
                AchievementsMethods.FireIceAchievementObtained(_steam);
                _player.AttackState = Player.AttackStates.IceFire;
                _player.HaveWeapon = 2;
                _player.ActivateParalisis = true;
                _sceneStateTime = 0;
                _sceneState = 2;
                if (bossRushActive)
                {
                    _loading = true;
                }
                else if (!bossRushActive)
                {
                    _player.PlayerState = Player.PlayerStates.Victory;
                    if (_settings.musicType == 0)
                    {
                        SoundAssets.PlaySound("finishStage", 0.5f);
                    }
                    else
                    {
                        SoundAssets.PlaySound("finishStageSuper", 0.5f);
                    }
                }
            }
            else if (_sceneState == 2)
            {
                _player.PlayerState = Player.PlayerStates.Victory;
                if (_sceneStateTime > 5)
                {
                    _checkpoint = new Vector2();
                    _stageNumberStatic = _stageNumber + 1;
                    _theaterScene = _stageNumber + 1;
                    _superLifesStatic = _player.SuperLifeCounter.CurrentLifes;
                    normalLifesInCheckPoint = _player.LifeCounter.CurrentLifes;
                    SaveGame();
                    ApplicationLoadLevel(8);
                }
            }
        }
    }

    /// <summary>
    /// Same three-state flow again. It grants Lightning and HaveWeapon 1, and sets normal lives
    /// before super lives, which has no effect on the result.
    /// </summary>
    private void StageClearStage2()
    {
        if (_bossActive && _boss == null)
        {
            if (_sceneState == _lastSceneStateForIntro)
            {
                _lastSceneStateForIntro = -1;
                _sceneState = 0;
            }
            if (_sceneState == 0)
            {
                SoundAssets.audioSource.Stop();
                _sceneState = 1;
            }
            else if (_sceneState == 1 && _player.CoreObtained)
            {
                EndOfStageAchievements(_steam);
                if (_player.LifesBeforeBoss == _player.LifesAfterBoss)
                {
                    AchievementsMethods.PerfectMonkAchievementObtained(_steam);
                }
                AchievementsMethods.LightningCoreAchievementObtained(_steam);
                _player.AttackState = Player.AttackStates.Lightning;
                _player.HaveWeapon = 1;
                _player.ActivateParalisis = true;
                _sceneStateTime = 0;
                _sceneState = 2;
                if (bossRushActive)
                {
                    _loading = true;
                }
                else if (!bossRushActive)
                {
                    _player.PlayerState = Player.PlayerStates.Victory;
                    if (_settings.musicType == 0)
                    {
                        SoundAssets.PlaySound("finishStage", 0.5f);
                    }
                    else
                    {
                        SoundAssets.PlaySound("finishStageSuper", 0.5f);
                    }
                }
            }
            else if (_sceneState == 2)
            {
                _player.PlayerState = Player.PlayerStates.Victory;
                if (_sceneStateTime > 5)
                {
                    _checkpoint = new Vector2();
                    _stageNumberStatic = _stageNumber + 1;
                    _theaterScene = _stageNumber + 1;
                    normalLifesInCheckPoint = _player.LifeCounter.CurrentLifes;
                    _superLifesStatic = _player.SuperLifeCounter.CurrentLifes;
                    SaveGame();
                    ApplicationLoadLevel(8);
                }
            }
        }
    }
}
