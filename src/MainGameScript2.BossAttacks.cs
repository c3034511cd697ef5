/*
 * Runs the boss side of the main loop: each frame the active bosses are advanced, the action code
 * each one returns becomes projectiles, and finished bosses are torn down. UpdateBoss steps either
 * every entry of _midBossList or the single _boss. It passes each returned code to
 * CreateAttackFromBoss, which routes it by BossType to a factory that builds Shot objects and
 * appends them to the shared _shotList. StageClearStage1 is a flag-driven sequence for stage 1:
 * over many calls it closes the boss room, detects the deaths of the first and second forms, and
 * after a delay calls ManageFinalGame, which grants achievements and writes the save before the
 * next level loads. Most steps rely on fields such as _bossActive, _waitToFinish and
 * _sceneStateTime being set in one call and read in a later one.
 */
using Assets.Scripts;
using Assets.Scripts.Bosses;
using Assets.Scripts.SoundAssets;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MainGameScript2 : MonoBehaviour
{
    /// <summary>
    /// Copy of secondsInGame taken by ManageFinalGame just before saving; it is static, so it keeps
    /// its value through the level load that follows.
    /// </summary>
    public static float secondsForTheCredits;

    // --------------------------------------------------------------
    private void StageClearStage1()
    {
        // First branch: a fight is marked active but _boss has been nulled, which UpdateBoss does
        // once the boss is ToBeDeleted, and the second form is not dead. _doorOpened is set at
        // once, so the inner block runs a single time per fight.
        if (_bossActive && _boss == null && !_superBadukDead)
        {
            if (_stageNumber == 1 && !_doorOpened)
            {
                _doorOpened = true;

                _bossDead = true;

                // The perfect achievement needs the current lives to equal the count recorded when
                // the fight began. It also needs _priusDead to still be false, and that flag is
                // set right after, so the check cannot pass twice.
                if (_player.LifesBeforeBoss == _player.LifeCounter.CurrentLifes && !_priusDead)
                {
                    AchievementsMethods.PerfectPriusAchievementObtained(_steam); 
                }

                _priusDead = true;

                _bossActive = false;

				SoundAssets.audioSource.Stop();

                // Outside boss rush, two door tile ranges 400 units apart are rewritten.
                // tilesadjust is 16 in normal play and 16 * -4 = -64 in new game plus, which flips
                // the vertical offset like the other new game plus sign changes in this file.
                if (!bossRushActive)
                {
                    var tilesadjust = 16f;
                    if (newGamePlusActive)
                    {
                        tilesadjust = -4 * tilesadjust;
                    }
                    // Esto es para cambiar las puertas al final en el stage 1
                    
					SoundAssets.PlaySound("dragonMouthCloses");
                 
                    SetTileRange((int)_bossDoorPosition.x, (int)_bossDoorPosition.y + tilesadjust, 2, 4, "Platfs", -1);
                    SetTileRange((int)(_bossDoorPosition.x) + 400, (int)_bossDoorPosition.y + tilesadjust, 2, 4, "Platfs", -1);

                    _putYBackSmoothly = true;
                    _putXBackSmoothly = true;

                    // Both clips are assigned, but only audioSource is started, and only while the
                    // first form (_normalBadukDead false) is still alive; audioSource2 receives
                    // its clip without being played here.
                    SoundAssets.audioSource.clip = SoundAssets.veryBigFire;
                    SoundAssets.audioSource2.clip = SoundAssets.veryBigFireLoop;
                
                    if (!_normalBadukDead)
                        SoundAssets.audioSource.Play();
                }
                else
                {
                    if (bossRushActive)
                        _loading = true;
                }

                
            }
        }
        else if (_stageNumber == 1 && _player.PositionX > (_endOfStage.x - _distanceToEndOfStage) && this.CheckYForEndOfStage() && !_waitToFinish &&
            !_activateBossBaduk && !_activateSuperBaduk && !_superBadukDead)
        {
            // Second branch: the player has come within _distanceToEndOfStage of the stage end and
            // CheckYForEndOfStage agrees, before any final form was triggered. The player is
            // frozen, the boss HUD is queued to initialise from counter 1, and setting
            // _activateBossBaduk makes this branch unreachable on later calls.
            _initializeHudBoss = true;
            _initializeHudBossCounter = 1;
            _bossHudActive = false;
            _player.ActivateParalisis = true;
            _sceneStateTime = 0;
            _doorOpened = false;
            _activateBossBaduk = true;

            // The camera target and the arena centre both sit 8 units right of the stage end at
            // the same height; an end at (3200, 96) gives (3208, 96) for both.
            _cameraMiddleBossRoom.x = _endOfStage.x + 8;
            _cameraMiddleBossRoom.y = _endOfStage.y;
            _middleBossRoom.x = _endOfStage.x + 8;
            _middleBossRoom.y = _endOfStage.y;
        }
        else if (_activateBossBaduk && _normalBadukDead && !_activateSuperBaduk && !_superBadukDead && !_waitToFinish)
        {
            // PrimerJefeMuerto
            this.EndOfStageAchievements(_steam);

            // Third branch, reached once the first form is dead and no second form was activated.
            // As in the first branch, a perfect result means no life was lost since
            // LifesBeforeBoss was captured.
            if (_player.LifeCounter.CurrentLifes == _player.LifesBeforeBoss)
            {
                AchievementsMethods.PerfectBadukAchievementObtained(_steam); 
            }

            // Remaining projectiles are removed before the player switches to the victory state.
            DeleteAllShots();

            SoundAssets.audioSource.Stop();

            _player.PlayerState = Player.PlayerStates.Victory;

            // A musicType of 0 selects the standard jingle; any other value selects the alternate
            // one.
            if (_settings.musicType == 0)
            {
                SoundAssets.PlaySound("finishStage", 0.5f);
            }
            else
            {
                SoundAssets.PlaySound("finishStageSuper", 0.5f);
            }

            _player.ActivateParalisis = true;
            _sceneStateTime = 0;
            // _waitToFinish hands control to the last branch on later calls, and _sceneStateTime
            // is zeroed so the delay that branch checks starts from now.
            _waitToFinish = true;
            _sceneStateTime = 0;
        }
        else if (_waitToFinish)
        {
            // The victory state is set again on every call while waiting.
            _player.PlayerState = Player.PlayerStates.Victory;

            // Once the timer passes 5, the game camera is swapped for the black-screen camera and
            // the run is scored as ending 3. The checkpoint is then cleared, the next stage number
            // and super lives are kept in the *Static fields, and level 9 is loaded.
            if (_sceneStateTime > 5)
            {
                _blackScreenCamera.gameObject.SetActive(true);
                _gameCam.gameObject.SetActive(false);
                int finishTheGame = 3;

                ManageFinalGame(finishTheGame);

                _checkpoint = new Vector2();

                _stageNumberStatic = _stageNumber + 1;

                _theaterScene = 6;
                _superLifesStatic = _player.SuperLifeCounter.CurrentLifes;

                this.ApplicationLoadLevel(9);
            }
        }
    }

    /// <summary>
    /// finishGame is the ending code. 2 grants the good-ending achievement, and 3 grants its own
    /// achievement and sets letsSeeTheSecretEnding; every conditional achievement after those two
    /// is withheld for 3. Example: ending 2, finished in 30 minutes in new game plus, earns the
    /// any-finish, good, plus and under-35-minutes achievements, plus exterminate or pacifist if
    /// enemiesKilled qualifies.
    /// </summary>
    private void ManageFinalGame(int finishGame)
    {
        letsSeeTheSecretEnding = false;

        AchievementsMethods.FinishGameAnyAchievementObtained(_steam); 

        // This is tested before gameCompleted is raised below, so it reflects the settings as they
        // stood when the run ended.
        if (SaveLoad.savedSettings.gameCompleted == 0)
        {
            firstTimeFinished = true; 
        }

        if (finishGame == 2)
        {
            AchievementsMethods.FinishGoodAchievementObtained(_steam); 
        }

        if (finishGame == 3)
        {
            AchievementsMethods.FinishPriusEndingAchievementObtained(_steam);
            letsSeeTheSecretEnding = true; 
        }

        if (newGamePlusActive && finishGame != 3)
        {
            AchievementsMethods.FinishGamePlusAchievementObtained(_steam);      
        }

        // 35 * 60 = 2100 seconds of play time is the limit.
        if (secondsInGame < (35 * 60) && finishGame != 3)
        {
            AchievementsMethods.FinishLessThanXAchievementObtained(_steam);
        }

        // enemiesKilled maps enemies to a killed flag: exterminate needs no false value and
        // pacifist needs no true value. With an empty map both Any calls return false, so both
        // achievements are granted.
        if (!enemiesKilled.Any(e => e.Value == false) && finishGame != 3)
        {
            AchievementsMethods.FinishExterminateAchievementObtained(_steam);
        }

        if (!enemiesKilled.Any(e => e.Value == true) && finishGame != 3)
        {
            AchievementsMethods.FinishPacifistAchievementObtained(_steam);
        }      

        // Save Game y Save Settings

        if (finishGame > _finishTheGame)
        {
            // A better ending than the one already recorded in _finishTheGame stores the new code
            // in the save. Otherwise the saved code is kept, but the continues, secret-ending and
            // first-time flags and the credits time are still updated.
            AchievementsMethods.FinishGameAnyAchievementObtained(_steam); 

            // Save slot 0 is read, patched, applied to the live fields through LoadAllParameters,
            // and only then is SaveGame called.
            _loadedGame = LoadGame(0);
            _loadedGame.finishTheGame = finishGame;
            _loadedGame.continuesUsed = MainGameScript2.continuesUsed;
            _loadedGame.letsSeeTheSecretEnding = letsSeeTheSecretEnding;
            _loadedGame.firstTimeFinished = firstTimeFinished;

            secondsForTheCredits = secondsInGame;

            LoadAllParameters(_loadedGame);
            SaveGame();

            // gameCompleted in the settings only grows: finishing with 2 after a recorded 3 leaves
            // it at 3.
            if (SaveLoad.savedSettings.gameCompleted < finishGame)
            {
                SaveLoad.savedSettings.gameCompleted = finishGame;
                SaveLoad.SaveSettings(SaveLoad.savedSettings); 
            }
        }
        else
        {
            _loadedGame = LoadGame(0);
            _loadedGame.continuesUsed = MainGameScript2.continuesUsed;
            _loadedGame.letsSeeTheSecretEnding = letsSeeTheSecretEnding;
            _loadedGame.firstTimeFinished = firstTimeFinished;

            secondsForTheCredits = secondsInGame;

            LoadAllParameters(_loadedGame);
            SaveGame();
        }       
    }

    /// <summary>
    /// Advances the bosses by dt. While mid-bosses exist they are updated instead of _boss, and
    /// each boss's action code is turned into shots in the same frame.
    /// </summary>
    private void UpdateBoss(float dt)
    {
        if (_boss != null || _midBossList != null && _midBossList.Count > 0)
        {
            var actionFlowBoss = 0;

            if (_midBossList != null && _midBossList.Count > 0)
            {
                // Deletions are collected and applied after the loop, so removing from
                // _midBossList never shifts the indices being iterated.
                var toBeDeletedMidBossList = new List<Boss>();

                for (int i = 0; i < _midBossList.Count; i++)
                {
                    var boss = _midBossList[i];

                    actionFlowBoss = boss.UpdateBoss(dt, _player, _shotList, _xLeftBossWall, _xRightBossWall, _yMid);

                    CreateAttackFromBoss(dt, boss, actionFlowBoss);

                    if (boss != null && boss.ToBeDeleted)
                    {
                        // A finished mid-boss is hidden, then its effects and animator are
                        // released, before it is queued for removal.
                        boss.Animator.gameObject.SetActive(false); 
                        boss.DeleteAllEffects();
                        boss.DeleteAnimator();

                        toBeDeletedMidBossList.Add(boss); 
                    }
                }

                for (int i = 0; i < toBeDeletedMidBossList.Count; i++)
                {
                    var midBoss = toBeDeletedMidBossList[i];
                    _midBossList.Remove(midBoss); 
                }

                // Once the last mid-boss is removed, midBossDead is set and every shot is cleared,
                // so no mid-boss projectile outlives the phase.
                if (_midBossList.Count == 0)
                {
                    midBossDead = true;
                    DeleteAllShots(); 
                }
            }
            else
            {
                actionFlowBoss = _boss.UpdateBoss(dt, _player, _shotList, _xLeftBossWall, _xRightBossWall, _yMid);

                CreateAttackFromBoss(dt, _boss, actionFlowBoss);
            }

            // A value of 0 means not yet recorded: the lives count is captured on the first boss
            // frame, and the perfect checks in StageClearStage1 compare against it. If the player
            // has 0 lives at that moment, the capture repeats on later frames.
            if (_player.LifesBeforeBoss == 0)
            {
                _player.LifesBeforeBoss = _player.LifeCounter.CurrentLifes;
            }

			// The flag is raised when the main boss's State is Die, except for ShadowDemonPrince.
			// It is also raised when its FlowState is Die and its State is Die or Tired, which is
			// the only route for ShadowDemonPrince.
			if (_boss != null && _boss.State == Boss.States.Die && !(_boss is ShadowDemonPrince))
            {
                 _activateEpilepsy = true;
            }
			else if (_boss != null && _boss.FlowState == Boss.FlowStates.Die)
            {
                if (_boss.State == Boss.States.Die || _boss.State == Boss.States.Tired)
                {
                    _activateEpilepsy = true;
                }
            }

            // A deleted main boss leaves a core pickup unless _stageNumberStatic is 1. Its
            // animator and effects are then released and _boss is nulled, which StageClearStage1
            // reads as the boss being gone.
            if (_boss != null && _boss.ToBeDeleted)
            {
                if (_stageNumberStatic != 1)
                {
                    CreateCore();
                }

                _boss.Animator.gameObject.SetActive(false); 
                _boss.DeleteAnimator();
                _boss.DeleteAllEffects();
                _boss = null;
            }
        }
    }

    /// <summary>
    /// Drops a core StageObject at the boss's position with a GoTo target offset 100 on Y from the
    /// door, or from the stage end for LordBaduk, with the sign swapped in new game plus.
    /// BloodDemon uses the opposite signs. Example: a door at (1000, 500) sends the CorruptMonk
    /// core to (1230, 600), or to (1230, 400) in new game plus. Boss types not listed add nothing.
    /// </summary>
    private void CreateCore()
    {
        if (_boss is CorruptMonk)
        {
            var monkCore = new StageObject(new Vector2(_boss.PositionX, _boss.PositionY), StageObject.ObjectType.core_monk);
            monkCore.GoToX = _bossDoorPosition.x + 230;
            monkCore.GoToY = _bossDoorPosition.y + 100;

            if (newGamePlusActive)
                monkCore.GoToY = _bossDoorPosition.y - 100;

            _objectList.Add(monkCore);
        }
        else if (_boss is EvilCloud)
        {
            var cloudCore = new StageObject(new Vector2(_boss.PositionX, _boss.PositionY), StageObject.ObjectType.core_cloud);
            cloudCore.GoToX = _bossDoorPosition.x + 370;
            cloudCore.GoToY = _bossDoorPosition.y + 100;

            if (newGamePlusActive)
                cloudCore.GoToY = _bossDoorPosition.y - 100;

            _objectList.Add(cloudCore);
        }
        else if (_boss is BloodDemon)
        {
            var demonCore = new StageObject(new Vector2(_boss.PositionX, _boss.PositionY), StageObject.ObjectType.core_demon);
            demonCore.GoToX = _bossDoorPosition.x + 39;

            if (!newGamePlusActive)
                demonCore.GoToY = _bossDoorPosition.y - 100;
            else
                demonCore.GoToY = _bossDoorPosition.y + 100;

            _objectList.Add(demonCore);
        }
        else if (_boss is LordBaduk)
        {
            var badukCore = new StageObject(new Vector2(_boss.PositionX, _boss.PositionY), StageObject.ObjectType.core_baduk);
            badukCore.GoToX = _endOfStage.x;
            badukCore.GoToY = _endOfStage.y + 100;

            if (newGamePlusActive)
                badukCore.GoToY = _endOfStage.y - 100;

            _objectList.Add(badukCore);
            // Only the LordBaduk core also stops the music.
            SoundAssets.StopMusic(); 
        }
    }

    /// <summary>
    /// The action code from Boss.UpdateBoss is matched per BossType, and 0 or any unlisted code
    /// creates nothing. The same number means a different attack for each type: 2 is a power wave
    /// for BigBaduk but a monk ball for CorruptMonk.
    /// </summary>
    private void CreateAttackFromBoss(float deltaTime, Boss boss, int actionFlowBoss)
    {
        if (boss.BossType == Boss.BossEnemyType.BigBaduk)
        {
            if (actionFlowBoss == 1)
                CreateBadukShippuken(boss);
            else if (actionFlowBoss == 2)
                CreateBadukPowerWave(boss);
            else if (actionFlowBoss == 3)
                CreateBadukLightningBalls(boss);
        }
        else if (boss.BossType == Boss.BossEnemyType.SuperBaduk)
        {
            if (actionFlowBoss == 1)
                CreateHandsFireIceAttack(boss);
            else if (actionFlowBoss == 2)
                CreateExplosionSuperBaduk(boss);
            else if (actionFlowBoss == 3)
                CreateImplosionSuperBaduk(boss);
            else if (actionFlowBoss == 4)
                CreateTailLightningSuperBaduk((SuperBaduk)boss);
            else if (actionFlowBoss == 5)
                CreateHomingBall(boss);
        }
        else if (boss.BossType == Boss.BossEnemyType.CorruptMonk)
        {
            if (actionFlowBoss == 2)
                CreateMonkBall();
            else if (actionFlowBoss == 3)
                CreateMonkPool();
            else if (actionFlowBoss == 4)
                CreateMonkLightning();
        }
        else if (boss.BossType == Boss.BossEnemyType.DragonHead)
        {
            if (actionFlowBoss == 1)
                CreateFireSkullDragon(boss);
            else if (actionFlowBoss == 2)
                CreateSuperLaserBalls(boss);
            else if (actionFlowBoss == 3)
                DoSuperPower();
        }
        else if (boss.BossType == Boss.BossEnemyType.BloodDemon)
        {
            // Codes 1 to 4 all go to createSonicBoom with the code passed on, 5 does nothing, and
            // 6 and 7 go to createMegaSonicBoom.
            if (actionFlowBoss > 0 && actionFlowBoss < 5)
                createSonicBoom(actionFlowBoss, boss);
			else
				if (actionFlowBoss == 6 || actionFlowBoss == 7)
                createMegaSonicBoom(actionFlowBoss, boss);
        }
        else if (boss.BossType == Boss.BossEnemyType.ShadowDemonPrince)
        {
            // Codes 2, 3 and 4 all create a shadow blood ball, with the code passed through as its
            // parameter.
            if (actionFlowBoss == 1)
                CreateThrowingShadow();
            else if (actionFlowBoss > 1 && actionFlowBoss <= 4)
                CreateShadowBloodBall(actionFlowBoss);
            else if (actionFlowBoss == 5)
                CreatePotionEnemyPrius((ShadowDemonPrince)boss);
            else if (actionFlowBoss == 6)
            {
                CreateLightningPrius(boss);
            }
            else if (actionFlowBoss == 7)
            {
                CreateFirePrius(boss);
            }
            else if (actionFlowBoss == 8)
            {
                CreateDashFireBallPrius(boss);
            }
            else if (actionFlowBoss == 9)
            {
                CreateAngryBalls(boss);
            }
        }
        else if (boss.BossType == Boss.BossEnemyType.EvilCloud)
        {
            if (actionFlowBoss == 1)
                CreateCloudFlameThrower();
            else if (actionFlowBoss == 2)
                CreateCloudIceThrower();
            else if (actionFlowBoss == 3)
                CreateCloudReboundBall();
            else if (actionFlowBoss == 4)
                SummonCloudsAndHeads();
            else if (actionFlowBoss == 5) // final explosion
            {
                // Code 5 runs one step of the final explosion and sets _hideBgTiles. On a later
                // call with another code, once the boss has left its Explosion state, HideTiles
                // runs a single time, guarded by _hideTiles.
                _hideBgTiles = true;
                CreateExplosionElement(deltaTime);
            }
			else if (_hideBgTiles && _boss.State != Boss.States.Explosion && !_hideTiles)
            {
                _hideTiles = true;
                HideTiles();
            }

			// After tiles were hidden and FlowTime exceeds 0.5, both flags drop and _showTiles
			// goes up by one before AddLavaOrIceTiles receives it, so each hide cycle advances
			// that count by exactly one.
			if (_hideTiles && _boss.FlowTime > 0.5f)
			{
				_hideTiles = false;
				_hideBgTiles = false;
				_showTiles++;
				AddLavaOrIceTiles(_showTiles);
			}

            // While the cloud is in its Die state, every call kills all regular enemies and flags
            // every shot as Collided, except IceCloud and LightningPotion shots.
            if (boss.State == Boss.States.Die)
            {
                for (int i = 0; i < _enemyList.Count; i++)
                {
                    var enemy = _enemyList[i];
                    enemy.Die(true, false);
                }

                for (int i = 0; i < _shotList.Count; i++)
                {
                    var shot = _shotList[i];
                    if (shot.ShotType != Shot.Type.IceCloud && shot.ShotType != Shot.Type.LightningPotion)
                    {
                        shot.Collided = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns 30 left of and 30 above the animator's transform rather than the boss's
    /// PositionX/PositionY, and leaves the velocity as the Shot constructor set it.
    /// </summary>
    private void CreateHomingBall(Boss boss)
    {
        Shot shot = null;

        shot = new Shot(
            boss.Animator,
            boss.FacesRight,
            boss.NormalGravity,
            boss.Animator.transform.position.x - 30,
            boss.Animator.transform.position.y + 30);

        shot.NormalGravity = true;

        shot.ShotType = Shot.Type.HomingBallSuperBaduk;
        shot.Animator.Play("HomingBall");
        shot.ShotState = Shot.State.Normal;
        shot.UseNotCenteredShot = true;

        _shotList.Add(shot);
    }

    /// <summary>
    /// Spawns 30 above whichever tail UseBackTail selects and moves purely vertically at 300, or at
    /// -300 in new game plus.
    /// </summary>
    private void CreateTailLightningSuperBaduk(SuperBaduk boss)
    {
        Shot shot = null;

        if (boss.UseBackTail)
        {
            shot = new Shot(
                boss.TailBack,
                boss.FacesRight,
                boss.NormalGravity,
                boss.TailBack.transform.position.x,
                boss.TailBack.transform.position.y + 30);
        }
        else
        {
            shot = new Shot(
                boss.TailFront,
                boss.FacesRight,
                boss.NormalGravity,
                boss.TailFront.transform.position.x,
                boss.TailFront.transform.position.y + 30);
        }

        shot.NormalGravity = true;

        shot.ShotType = Shot.Type.TailLightningSuperBaduk;
        shot.Animator.Play("TailSpadeProjectile");
        shot.ShotState = Shot.State.Normal;
        shot.UseNotCenteredShot = true;

        shot.VelocityX = 0;
        if (!newGamePlusActive)
            shot.VelocityY = 300;
        else
            shot.VelocityY = -300;

        _shotList.Add(shot);
    }

    /// <summary>
    /// Shared by explosion and implosion: builds the shot into the caller's variable 8 units right
    /// and up from the given tile corner, with zero velocity. The caller then sets the type and
    /// animation before adding it.
    /// </summary>
    private void CreateExplosionOrImplosion(Vector2 v, ref Shot shot, Boss boss)
    {
        shot = new Shot(
            boss.Animator,
            shotGoesRight: boss.FacesRight,
            gravity: boss.NormalGravity,
            startX: v.x + 8,
            startY: v.y + 8);

        shot.NormalGravity = true;
        shot.ShotState = Shot.State.Normal;

        shot.VelocityX = 0;
        shot.VelocityY = 0;
    }

    /// <summary>
    /// Snaps a point to its tile corner by subtracting the remainder from TILE_SIZE. With a
    /// TILE_SIZE of 16, (37, 70) gives (32, 64). In C# the float % keeps the sign of the dividend,
    /// so negative coordinates move toward zero.
    /// </summary>
    private Vector2 FindTile(Vector2 v)
    {
        var recibed_v_x = v.x;
        var recibed_v_y = v.y;

        var channel_x = recibed_v_x - (recibed_v_x % TILE_SIZE);
        var channel_y = recibed_v_y - (recibed_v_y % TILE_SIZE);

        return new Vector2(channel_x, channel_y);
    }

    /// <summary>
    /// The target is the player position that SuperBaduk stored in PlayerPositionImplosion, snapped
    /// to its tile.
    /// </summary>
    private void CreateExplosionSuperBaduk(Boss boss)
    {
        Shot shot = null;

        Vector2 v = FindTile(((SuperBaduk)boss).PlayerPositionImplosion);
        CreateExplosionOrImplosion(v, ref shot, boss);

        shot.ShotType = Shot.Type.ExplosionSuperBaduk;
        shot.Animator.Play("TileExplosion");

        _shotList.Add(shot);
    }

    private void CreateImplosionSuperBaduk(Boss boss)
    {
        Shot shot = null;

        Vector2 v = FindTile(((SuperBaduk)boss).PlayerPositionImplosion);
        CreateExplosionOrImplosion(v, ref shot, boss);

        shot.ShotType = Shot.Type.ImplosionSuperBaduk;
        shot.Animator.Play("TileImplosion");

        _shotList.Add(shot);
    }

    /// <summary>
    /// Starts 175 left of the boss and 120 off its Y (minus in new game plus), then travels
    /// horizontally at 300 toward the side the boss faces.
    /// </summary>
    private void CreateHandsFireIceAttack(Boss boss)
    {
        Shot shot = null;

        if (!newGamePlusActive)
        {
            shot = new Shot(
                boss.Animator,
                boss.FacesRight,
                boss.NormalGravity,
                boss.PositionX - 175.0f,
                boss.PositionY + 120);
        }
        else
        {
            shot = new Shot(
                boss.Animator,
                boss.FacesRight,
                boss.NormalGravity,
                boss.PositionX - 175.0f,
                boss.PositionY - 120);
        }

        shot.NormalGravity = true;
        shot.ShotType = Shot.Type.FireIceHands;
        shot.Animator.Play("FireIceProjectileLoop");

        shot.ShotState = Shot.State.Normal;

        if (boss.FacesRight)
            shot.VelocityX = 300.0f;
        else
            shot.VelocityX = -300.0f;

        shot.VelocityY = 0;

        _shotList.Add(shot);
    }

    /// <summary>
    /// Fires three shots in a fan. For i = 0, 1, 2 the X speeds are 100, 220 and 340 (negated when
    /// facing left) and the Y speeds are -180, -140 and -100, so the fastest horizontal shot has
    /// the smallest vertical speed. With reversed boss gravity, both the Y speed and the shot's
    /// gravity flag are flipped.
    /// </summary>
    private void CreateBadukShippuken(Boss boss)
    {
        for (int i = 0; i < 3; i++)
        {
            Shot shot = null;

            shot = new Shot(
                boss.Animator,
                boss.FacesRight,
                boss.NormalGravity,
                boss.PositionX,
                boss.PositionY);

            shot.NormalGravity = true;

            shot.ShotType = Shot.Type.Shippuken;
            shot.Animator.Play("AtShippukenProjLoop");
            shot.ShotState = Shot.State.Normal;

            if (!_boss.NormalGravity)
            {
                shot.NormalGravity = false;
            }

            if (boss.FacesRight)
                shot.VelocityX = 100 + i * 120;
            else
                shot.VelocityX = -100 - i * 120;

            shot.VelocityY = -100 - (2 - i) * 40;

            if (!_boss.NormalGravity)
                shot.VelocityY = -shot.VelocityY;

            _shotList.Add(shot);
        }
    }

    /// <summary>
    /// A single horizontal wave at 360 toward the facing side, with its gravity flag following
    /// _boss.
    /// </summary>
    private void CreateBadukPowerWave(Boss boss)
    {
        Shot shot = null;

        shot = new Shot(
            boss.Animator,
            boss.FacesRight,
            boss.NormalGravity,
            boss.PositionX,
            boss.PositionY);

        shot.NormalGravity = true;

        shot.ShotType = Shot.Type.PowerWave;
        shot.Animator.Play("At3GuillotineBProjectileLoop");
        shot.ShotState = Shot.State.Normal;
        shot.UseNotCenteredShot = true;

        if (!_boss.NormalGravity)
        {
            shot.NormalGravity = false;
        }

        if (boss.FacesRight)
            shot.VelocityX = 360;
        else
            shot.VelocityX = -360;

        shot.VelocityY = 0;

        _shotList.Add(shot);
    }

    /// <summary>
    /// Called once per spawn. CountProjectiles counts the whole barrage, while
    /// CountProjectilesToLaunch is the sweeping value passed, negated, to
    /// SetSpeedForLightningElementBaduk.
    /// </summary>
    private void CreateBadukLightningBalls(Boss boss)
    {
        Shot shot = null;

        shot = new Shot(
            boss.Animator,
            boss.FacesRight,
            boss.NormalGravity,
            boss.PositionX,
            boss.PositionY);

        shot.NormalGravity = true;
        shot.FacesRight = true;

        shot.ShotType = Shot.Type.LightningBaduk;
        shot.Animator.Play("At6SuperAttackProjectile");

        shot.ShotState = Shot.State.Normal;
        shot.UseNotCenteredShot = true;

        if (!_boss.NormalGravity)
        {
            shot.NormalGravity = false;
        }

        // In the first 500 calls only one shot in four is kept: when the sweep value % 4 is 1, 2
        // or 3 the shot is marked ToBeDeleted, and only kept shots play the sound. The sweep rises
        // until it exceeds 150, then falls until it drops below 30, then rises again.
        if (boss.CountProjectiles < 500)
        {
            if (boss.CountProjectilesToLaunch % 4 == 1 ||
                boss.CountProjectilesToLaunch % 4 == 2 ||
                boss.CountProjectilesToLaunch % 4 == 3)
            {
                shot.ToBeDeleted = true;
            }
            else
                SoundAssets.PlaySound("lightningBall");

            SetSpeedForLightningElementBaduk(shot, 200.0f, -boss.CountProjectilesToLaunch);

            if (boss.CountProjectilesToLaunch > 150)
                _directionLightningBadukIsLeft = false;
            else if (boss.CountProjectilesToLaunch < 30)
                _directionLightningBadukIsLeft = true;

            if (_directionLightningBadukIsLeft)
                boss.CountProjectilesToLaunch++;
            else
                boss.CountProjectilesToLaunch--;

            boss.CountProjectiles++;
        }
        else
        {
            // Toward the end
            if (boss.CountProjectiles < 500 + 8)
            {
                // After 500 calls a closing run of 16 uses fixed values. With n = CountProjectiles
                // - 500, n from 0 to 7 gives -(20 + 20n), running from -20 to -160.
                SetSpeedForLightningElementBaduk(shot, 200.0f, -(20 + (boss.CountProjectiles - 500) * 20));
            }
            else if (boss.CountProjectiles < 500 + 16)
            {
                // For n from 8 to 15 the expression reduces to -(160 + (24 - n) * 20), running
                // from -480 up to -340. From the 517th call on, no speed is set here.
                SetSpeedForLightningElementBaduk(shot, 200.0f, -(160 + (2 * 8 - ((boss.CountProjectiles - 500)) + 8) * 20));
            }
            boss.CountProjectiles++;
        }

        _shotList.Add(shot);
    }

    /// <summary>
    /// Fires eight shots in 45-degree steps, starting to the right and turning toward +Y (i = 2
    /// points straight along +Y). Diagonal components are divided by √2, so all eight move at
    /// ShadowDemonPrince._ballSpeed.
    /// </summary>
    private void CreateAngryBalls(Boss boss)
    {
        for (int i = 0; i < 8; i++)
        {
            var flameBallX = boss.PositionX;
            var flameBallY = boss.PositionY;

            var shot = new Shot(
                _boss.Animator,
                _boss.FacesRight,
                _boss.NormalGravity,
                flameBallX,
                flameBallY);

            shot.ShotType = Shot.Type.ShadowBloodBall;
            shot.Animator.Play("AttackLaunchBallProjectileShadow");

            if (i == 0)
            {
                shot.VelocityX = ShadowDemonPrince._ballSpeed;
                shot.VelocityY = 0;
            }
            else if (i == 1)
            {
                shot.VelocityX = ShadowDemonPrince._ballSpeed / (float)Math.Sqrt(2);
                shot.VelocityY = ShadowDemonPrince._ballSpeed / (float)Math.Sqrt(2);
            }
            else if (i == 2)
            {
                shot.VelocityX = 0;
                shot.VelocityY = ShadowDemonPrince._ballSpeed;
            }
            else if (i == 3)
            {
                shot.VelocityX = -ShadowDemonPrince._ballSpeed / (float)Math.Sqrt(2);
                shot.VelocityY = ShadowDemonPrince._ballSpeed / (float)Math.Sqrt(2);
            }
            else if (i == 4)
            {
                shot.VelocityX = -ShadowDemonPrince._ballSpeed;
                shot.VelocityY = 0;
            }
            else if (i == 5)
            {
                shot.VelocityX = -ShadowDemonPrince._ballSpeed / (float)Math.Sqrt(2);
                shot.VelocityY = -ShadowDemonPrince._ballSpeed / (float)Math.Sqrt(2);
            }
            else if (i == 6)
            {
                shot.VelocityX = 0;
                shot.VelocityY = -ShadowDemonPrince._ballSpeed;
            }
            else if (i == 7)
            {
                shot.VelocityX = ShadowDemonPrince._ballSpeed / (float)Math.Sqrt(2);
                shot.VelocityY = -ShadowDemonPrince._ballSpeed / (float)Math.Sqrt(2);
            }

            shot.ShotState = Shot.State.Normal;
            _shotList.Add(shot);
        }
    }

    /// <summary>
    /// Outside the Angry flow state, one charging bolt is placed at the camera position, 84 below
    /// it (84 above in new game plus), with Z increased by 0.02.
    /// </summary>
    private void CreateLightningPrius(Boss boss)
    {
        // First lightning at the start position
        if (boss.FlowState != Boss.FlowStates.Angry)
        {
            var shot = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, cameraX, cameraY);

            shot.Animator.Play("5LightningProjectileStart");

            var projAdjustment = -84.0f;

            if (newGamePlusActive)
                projAdjustment = 84.0f;

            shot.Animator.transform.position = new Vector3(
                shot.Animator.transform.position.x,
                shot.Animator.transform.position.y + projAdjustment,
                shot.Animator.transform.position.z + 0.02f);

            shot.ShotType = Shot.Type.PriusLightning;
            shot.ShotState = Shot.State.Charging;
            shot.UseNotCenteredShot = true;

            _shotList.Add(shot);
        }
        else
        {
            // In Angry, _countLightning drives a cycle. Counts 0 to 5 place active vertical lasers
            // from 10 left of the camera, 5 further right each time; counts 6 to 10 place charging
            // ones 70, 140, up to 350 right of the left wall. Past 10, a horizontal set is made
            // and the counter is zeroed before the shared increment, leaving it at 1.
            if (_countLightning > 10) // Horizontal line
            {
                for (int i = 0; i < 4; i++)
                {
                    var shot = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, cameraX, cameraY);
                    shot.Animator.Play("5ALightningHorizStart");

                    CreateLightningAngryPrius(shot, i);
                    _countLightning = 0;
                }
            }
            else // Vertical Lines
            {
                var shot = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, cameraX, cameraY);
                shot.Animator.Play("5ALightningVertLaserLoop");

                if (_countLightning < 6)
                {
                    shot.Animator.transform.position = new Vector3(
                        shot.Animator.transform.position.x - 10 + _countLightning * 5,
                        shot.Animator.transform.position.y,
                        shot.Animator.transform.position.z + 0.02f);

                    shot.NormalGravity = false;
                    shot.ShotState = Shot.State.Normal;
                }
                else if (_countLightning <= 10)
                {
                    shot.Animator.transform.position = new Vector3(
                        _xLeftBossWall + 70 * (_countLightning - 5),
                        shot.Animator.transform.position.y,
                        shot.Animator.transform.position.z + 0.02f);

                    shot.ShotState = Shot.State.Charging;
                }

                shot.ShotType = Shot.Type.PriusLightning;

                shot.UseNotCenteredShot = true;
                shot.ShotVariationType = 1;

                _shotList.Add(shot);
            }

            _countLightning++;
        }
    }

    /// <summary>
    /// Finishes one horizontal bolt: the caller's loop index, 0 to 3, becomes ShotVariationType,
    /// and the shot is added in the Charging state.
    /// </summary>
    private void CreateLightningAngryPrius(Shot shot, int shotVariation)
    {
        shot.Animator.transform.position = new Vector3(
                shot.Animator.transform.position.x,
                shot.Animator.transform.position.y,
                shot.Animator.transform.position.z + 0.02f);

        shot.ShotType = Shot.Type.PriusLightning;
        shot.ShotState = Shot.State.Charging;
        shot.UseNotCenteredShot = true;

        shot.ShotVariationType = shotVariation;

        _shotList.Add(shot);
    }

    /// <summary>
    /// Alternates on the parity of _explosionPrius, passing false when it is even and true when it
    /// is odd; _explosionPrius itself is not changed here.
    /// </summary>
    private void CreateFirePrius(Boss boss)
    {
        if (_explosionPrius % 2 == 0)
        {
            CreateElementPrius(false);
        }
        else
        {
            CreateElementPrius(true);
        }

		SoundAssets.PlaySound("evilCloudExplosionElement"); 
    }

}
