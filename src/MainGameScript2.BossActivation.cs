/*
 * Decides when bosses start and runs the stage 4 mid-boss intro. ActivateBoss picks one of three
 * routes from the two Baduk flags. The normal route checks the player's position against the boss
 * door, then the boss state, then sets _bossActive, clears enemies and shots and calls
 * ActivateBossDependingOnStage. The mid-boss intro is a state machine on _sceneState (0 to 4) that
 * must be called repeatedly: it freezes the player, grows mirrored background columns one per
 * timed cycle, spawns the dragon heads and walls them in, then releases the player and starts
 * looping boss music. Walls are recorded in _blocksToDelete with a switch tag so
 * DeleteBlocksInMidBossRoom can later remove only those whose switch is on; newGamePlusActive
 * flips vertical tests and shifts most offsets.
 */
using Assets;
using Assets.Scripts;
using Assets.Scripts.Bosses;
using Assets.Scripts.enemies;
using Assets.Scripts.SoundAssets;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DragonHead = Assets.Scripts.Bosses.DragonHead;

public partial class MainGameScript2 : MonoBehaviour
{
    /// <summary>
    /// Stage 4 tests only Y: below the door normally, above it in new game plus. Stage 1 returns
    /// false once _priusDead is set. Other stages need X strictly between door.x + 64 and door.x +
    /// SCREEN_HEIGHT, and Y within 96 of the door on the mode's side. Example: normal mode with
    /// door.y 500, a player at y 550 passes because 550 &lt; 596.
    /// </summary>
    private bool IsPlayerInsideBossRoom()
    {
        if(_stageNumber == 4)
        {
            if ((_player.PositionY < _bossDoorPosition.y && newGamePlusActive == false) || (_player.PositionY > _bossDoorPosition.y && newGamePlusActive == true))
                return true;
        }
        else if (_stageNumber == 1 && _priusDead)
        {
            return false;
        }
        else
        {
            if (_player.PositionX - 64 > _bossDoorPosition.x && _player.PositionX < _bossDoorPosition.x + SCREEN_HEIGHT
                && ((_player.PositionY < _bossDoorPosition.y + 96 && newGamePlusActive == false) || (_player.PositionY > _bossDoorPosition.y - 96 && newGamePlusActive == true)))
                return true;
            else
               return false;
        }

        // Reached only by stage 4 when its Y test fails.
        return false;
    }

    /// <summary>
    /// With a boss already active, this stays true only while that boss has NoControl set and is
    /// neither dead nor dying, so activation keeps being repeated during that phase. With no boss
    /// active, it needs no boss object and a boss that has not died.
    /// </summary>
    private bool ShouldBossActivate()
    {
        if (_bossActive)
        {
            if (_boss != null && _boss.NoControl && !_bossDead && !_boss.Dying)
                return true;
        }
        else
        {
            if (!_bossDead && _boss == null)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Requires the normal Baduk dead, the super one alive and a stage other than 9. With
    /// _activateSuperBaduk set, an existing boss still allows activation while it has NoControl and
    /// is not dying; otherwise only an empty _boss does.
    /// </summary>
    private bool ShouldBossActivateSuperBaduk()
    {
        if (_normalBadukDead && !_superBadukDead && _stageNumber != 9)
        {
            if (_activateSuperBaduk)
            {
                if (_boss == null || (_boss.NoControl && !_boss.Dying))
                    return true;
            }
            else
            {
                if (_boss == null)
                    return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Same shape as the super check, gated only on the normal Baduk being alive, with no stage
    /// exclusion.
    /// </summary>
    private bool ShouldBossActivateBaduk()
    {
        if (!_normalBadukDead)
        {
            if (_activateBossBaduk)
            {
                if (_boss == null || (_boss.NoControl && !_boss.Dying))
                    return true;
            }
            else
            {
                if (_boss == null)
                    return true;
            }
        }
        
        return false;
    }

    private void ActivateBossBaduk()
    {
        //activate boss when player is close
        if (_player.PositionX > (_endOfStage.x - _distanceToEndOfStage) && CheckYForEndOfStage())
        {
            if (ShouldBossActivateBaduk())
            {
                _bossActive = true;
                KillAllEnemies();
                DeleteAllShots();
                // Passes true here, while the normal route in ActivateBoss passes false.
                ActivateBossDependingOnStage(_stageNumber, true);
            }
        }
    }

    /// <summary>
    /// The flags pick exactly one branch; when both Baduk flags are true, none of the three
    /// branches runs and nothing is activated.
    /// </summary>
    private void ActivateBoss()
    {
        if(_activateBossBaduk == false && _activateSuperBaduk == false)
        {
            if (IsPlayerInsideBossRoom())
            {
                if (ShouldBossActivate())
                {
                    _bossActive = true;
                    // On stage 7 the existing enemies survive boss activation.
                    if (_stageNumber != 7)
                        KillAllEnemies();
                    DeleteAllShots();
                    // Stage 5 still gets _bossActive set and its shots cleared, but
                    // ActivateBossDependingOnStage is not called from here.
                    if (_stageNumber != 5)
                        ActivateBossDependingOnStage(_stageNumber, false);
                }
            }

            // Runs whenever neither Baduk flag is set, whether or not the main boss check above
            // passed.
            ActivateMidBoss();
                
        }
        else if(_activateBossBaduk == true && _activateSuperBaduk == false)
        {
            //activate boss when player is close
            ActivateBossBaduk();
            
        }
        else if (_activateBossBaduk == false && _activateSuperBaduk == true)
        {
            //activate boss when player is close
            ActivateBossSuperBaduk();
        }
    }

    /// <summary>
    /// Unlike the other routes there is no player-position test and shots are not deleted;
    /// activation depends only on ShouldBossActivateSuperBaduk.
    /// </summary>
    private void ActivateBossSuperBaduk()
    {
        if (ShouldBossActivateSuperBaduk())
        {
            _bossActive = true;
            KillAllEnemies();
            ActivateBossDependingOnStage(_stageNumber, true);
        }
    }

    private void ActivateMidBoss()
    {
        // The stage 4 mid-boss needs at least two of the four switches on; which two does not
        // matter.
        int switchActives = 0;
        if (switch1)
            switchActives++;
        if (switch2)
            switchActives++;
        if (switch3)
            switchActives++;
        if (switch4)
            switchActives++;

        // Both flags are set again on every call while the condition holds, and each call advances
        // the intro state machine by one step.
        if (ShouldActivateMidBossStage4(switchActives) && _stageNumber == 4) //START MID BOSS intro
        {
            _bossActive = true;
            _midBossActive = true;
            if (_stageNumber == 4 && !midBossDead)
            {
                ActivateMidBossStage4(_stageNumber);
            }
        }
    }

    private bool ShouldActivateMidBossStage5()
    {
        // True when the player is right of and below the stage 5 mid-boss door.
        return _player.PositionX > _midBossDoorPosition.x && _player.PositionY < _midBossDoorPosition.y;
    }

    private bool ShouldActivateMidBossStage4(int switchActives)
    {
        // After the first call _bossActive is already true, so the _sceneState != 4 part is what
        // keeps the intro running until it reaches state 4, after which this returns false.
        return CalculatePositionForBossActivationStage4() 
            && (!_bossActive || _sceneState != 4) 
            && !midBossDead && switchActives >= 2;
    }

    /// <summary>
    /// The player must sit inside the boss camera rectangle shrunk by 224 on the left, 208 on the
    /// right, 32 at the bottom, and 32 at the top (112 in new game plus). The up-left corner has
    /// the larger Y. Example: with edges at x 0 and 1000, X must lie strictly between 224 and 792.
    /// </summary>
    private bool CalculatePositionForBossActivationStage4()
    {
        bool shouldActivateBoss = false;
        if (!newGamePlusActive)
            shouldActivateBoss = _player.PositionX - 224 > _cameraBossUpLeft.x && _player.PositionX + 208 < _cameraBossDownRight.x && _player.PositionY < (_cameraBossUpLeft.y - 32) && _player.PositionY > (_cameraBossDownRight.y + 32);
        else
            shouldActivateBoss = _player.PositionX - 224 > _cameraBossUpLeft.x && _player.PositionX + 208 < _cameraBossDownRight.x && _player.PositionY < (_cameraBossUpLeft.y - 96 - 16) && _player.PositionY > (_cameraBossDownRight.y + 32);

        return shouldActivateBoss;
    }

    /// <summary>
    /// Each call handles one state: 0 prepares and freezes, 1 grows background columns until
    /// CreateBlocksBackground sets state 2, 2 spawns heads and walls, and 3 releases the player and
    /// starts music, ending at 4.
    /// </summary>
    private void ActivateMidBossStage4(int stageNumber)
    {
        if (_sceneState == 0)
        {
            DeleteAllEnemiesNearby();
            DeleteAllShots();
            // The player stays paralysed from here until state 3 clears it.
            _player.ActivateParalisis = true;
            _player.SetShootingToFalse();
            StandIfNotDead();
            // With both transition flags set here, the next call goes straight to the
            // block-building branch unless other code clears them in between.
            _cameraTransitionXFinished = true;
            _cameraTransitionYFinished = true;
            // audioSource is used without a null check; only audioSource2 is guarded.
            SoundAssets.audioSource.Stop();
            if(SoundAssets.audioSource2 != null)
                SoundAssets.audioSource2.Stop();
            _sceneState = 1;
        }
        else if(_sceneState == 1 && (!_cameraTransitionXFinished || !_cameraTransitionYFinished))
        {
            StandIfNotDead();
        }
        else if (_sceneState == 1 && _cameraTransitionXFinished && _cameraTransitionYFinished)
        {
            StandIfNotDead();
            if (stageNumber == 4)
            {
                // Relies on _sceneStateTime being advanced elsewhere; CreateBlocksBackground alone
                // moves the machine on to state 2.
                CreateBlocksBackground();
                ActivateScreenShake(0.1f, 0.01f);
            }
        }else if(_sceneState == 2)
        {
            if (stageNumber == 4)
            {
                // CreateDragonHeads replaces _midBossList, so the walls below are built only
                // around the heads just created.
                CreateDragonHeads();
            }

            CreateBlocksInMidBossRoom(_midBossList.ToArray());
            // Restarts the timer that the background-block phases compare against 0.15.
            _sceneStateTime = 0;
            SoundAssets.PlaySound("dragonMouthCloses");
            ActivateScreenShake(0.1f, 0.01f);
            _sceneState = 3;
        }
        else if(_sceneState == 3) {
            // Reaching 4 ends the intro, because ShouldActivateMidBossStage4 stops passing once
            // _bossActive is set and _sceneState is 4.
            _sceneState = 4;
            _lastSceneStateForIntro = 4;
            _player.ActivateParalisis = false;
            _alreadyLooped = true;
            SoundAssets.audioSource.clip = SoundAssets.boss;
            SoundAssets.audioSource.loop = true;
            SoundAssets.audioSource.Play();
        }
    }

    public static void DeleteAppropriateBlocks(int switchNumber)
    {
        // Finds the index of the first layer whose object is named "Platfs"; First throws
        // InvalidOperationException if no such layer exists.
        int index = TileMap.Layers.Select((a, i) => new { a, i }).Where(t => t.a.gameObject.name == "Platfs").Select(t => t.i).First();
        // Switch numbers outside 1 to 4 match nothing, so the scan clears no tiles but the map is
        // still rebuilt.
        bool isAppropriate = false;

        for (int i = 0; i < TileMap.width; i++)
        {
            for (int j = 0; j < TileMap.height; j++)
            {
                int tileID = TileMap.GetTile(i, j, index);
                // -1 marks an empty cell, so empty cells are skipped.
                if (tileID != -1)
                {
                    if (switchNumber == 1)
                    {
                        // Each switch owns three block IDs (A, B, C), and CheckID is asked about
                        // them for the current static stage number.
                        if (IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch1BlockA, tileID) || IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch1BlockB, tileID)
                            || IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch1BlockC, tileID))
                            isAppropriate = true;
                    }
                    else if (switchNumber == 2)
                    {
                        if (IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch2BlockA, tileID) || IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch2BlockB, tileID)
                            || IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch2BlockC, tileID))
                            isAppropriate = true;
                    }
                    else if (switchNumber == 3)
                    {
                        if (IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch3BlockA, tileID) || IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch3BlockB, tileID)
                            || IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch3BlockC, tileID))
                            isAppropriate = true;
                    }
                    else if (switchNumber == 4)
                    {
                        if (IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch4BlockA, tileID) || IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch4BlockB, tileID)
                            || IDEnum.CheckID(_stageNumberStatic, IDEnum.ID.switch4BlockC, tileID))
                            isAppropriate = true;
                    }

                    if (isAppropriate)
                    {
                        // The flag is reset per tile so a match cannot carry over to the next
                        // cell; the map is rebuilt only once, after the scan.
                        SetTile(i, j, "Platfs", -1, false);
                        isAppropriate = false;
                    }
                }
            }
        }
        TileMap.Build();
    }

    /// <summary>
    /// Each cycle handles one mirrored pair of columns, 1 tile wide and 25 tall, 144 +
    /// _blockCounter * TILE_SIZE in from each camera edge. Before 0.15 s tile 55 is placed once;
    /// after it, tile 172 overwrites it, the counter advances and the timer resets. At exactly 0.15
    /// neither branch runs.
    /// </summary>
    private void CreateBlocksBackground()
    {
        if (_sceneStateTime < 0.15f)
        {
            if (!_block1Done)
            {
                SetTileRange(_cameraBossUpLeft.x + 144 + _blockCounter * TILE_SIZE, _cameraBossDownRight.y, 1, 25, "HeartDoor", 55);
                SetTileRange(_cameraBossDownRight.x - 144 - _blockCounter * TILE_SIZE, _cameraBossDownRight.y, 1, 25, "HeartDoor", 55);
                // The two done-flags alternate so each phase fires once per cycle even though this
                // is called repeatedly.
                _block1Done = true;
                _block2Done = false;
            }
        }
        else if (_sceneStateTime > 0.15f && !_block2Done)
        {
            SetTileRange(_cameraBossUpLeft.x + 144 + _blockCounter * TILE_SIZE, _cameraBossDownRight.y, 1, 25, "HeartDoor", 172);
            SetTileRange(_cameraBossDownRight.x - 144 - _blockCounter * TILE_SIZE, _cameraBossDownRight.y, 1, 25, "HeartDoor", 172);
            _blockCounter++;
            _sceneStateTime = 0;
            SoundAssets.PlaySound("dragonMouthCloses", 0.5f);
            _block2Done = true;
            _block1Done = false;

            // Both done-flags are false after the last column, leaving them reset for
            // DeleteBlocksBackGround, which uses the same pair.
            if (_blockCounter == BLOCK_COUNT)
            {
                _block2Done = false;
                _sceneState = 2;
            }
        }
    }

    /// <summary>
    /// Every dragonsDoor object with head number 1 to 4 becomes a head. The head sits at
    /// DragonInit, moved 48 up in new game plus. Its orig X is 48 further for heads 1 and 2 and 64
    /// further for heads 3 and 4, and its orig Y is 80 higher in normal mode. Heads 1 and 2 face
    /// right, 3 and 4 left. Duplicate head numbers produce duplicate heads.
    /// </summary>
    private void CreateDragonHeads()
    {
        _midBossList = new List<Boss>();
        for (int i = 0; i < _objectList.Count; i++)
        {
            StageObject obj = _objectList[i];
            // Example: DragonInitY 200 gives position 200 and orig Y 280 normally, but 248 and 248
            // in new game plus.
            float dungeonOffset = 0;
            if (newGamePlusActive)
                dungeonOffset = 48;

            float dragonOffset = 80;
            if (newGamePlusActive)
                dragonOffset = 0;

            if (obj.ObjectTypeX == StageObject.ObjectType.dragonsDoor)
            {
                if (obj.HeadNumber == 1)
                {
                    float originalPosX = obj.DragonInitX;
                    float originalPosY = obj.DragonInitY + dungeonOffset;
                    DragonHead dragonHead = new DragonHead(originalPosX, originalPosY, 7, 1, "SkullDragon");
                    dragonHead.SetOrigX(originalPosX + 48, obj.HeadNumber);
                    dragonHead.SetOrigY(originalPosY + dragonOffset, obj.HeadNumber);
                    dragonHead.State = Boss.States.Standing;
                    dragonHead.FacesRight = true;
                    dragonHead.ImAnEnemy = false;
                    if (newGamePlusActive)
                        dragonHead.NormalGravity = false;
                    // Must run before HideDragonObject, because it reads the object's position and
                    // the hide step zeroes it.
                    DeleteOldBlocksInMidBossRoom(obj);
                    HideDragonObject(obj);
                    _midBossList.Add(dragonHead);
                }
                else if (obj.HeadNumber == 2)
                {
                    float originalPosX = obj.DragonInitX;
                    float originalPosY = obj.DragonInitY + dungeonOffset;
                    DragonHead dragonHead = new DragonHead(originalPosX, originalPosY, 7, 2, "SkullDragon");
                    dragonHead.SetOrigX(originalPosX + 48, obj.HeadNumber);
                    dragonHead.SetOrigY(originalPosY + dragonOffset, obj.HeadNumber);
                    dragonHead.State = Boss.States.Standing;
                    dragonHead.FacesRight = true;
                    dragonHead.ImAnEnemy = false;
                    if (newGamePlusActive)
                        dragonHead.NormalGravity = false;
                    DeleteOldBlocksInMidBossRoom(obj);
                    HideDragonObject(obj);
                    _midBossList.Add(dragonHead);
                }
                else if (obj.HeadNumber == 3)
                {
                    float originalPosX = obj.DragonInitX;
                    float originalPosY = obj.DragonInitY + dungeonOffset;
                    DragonHead dragonHead = new DragonHead(originalPosX, originalPosY, 7, 3, "SkullDragon");
                    dragonHead.SetOrigX(originalPosX + 64, obj.HeadNumber);
                    dragonHead.SetOrigY(originalPosY + dragonOffset, obj.HeadNumber);
                    dragonHead.State = Boss.States.Standing;
                    dragonHead.FacesRight = false;
                    dragonHead.ImAnEnemy = false;
                    if (newGamePlusActive)
                        dragonHead.NormalGravity = false;
                    DeleteOldBlocksInMidBossRoom(obj);
                    HideDragonObject(obj);
                    _midBossList.Add(dragonHead);
                }
                else if (obj.HeadNumber == 4)
                {
                    float originalPosX = obj.DragonInitX;
                    float originalPosY = obj.DragonInitY + dungeonOffset;
                    DragonHead dragonHead = new DragonHead(originalPosX, originalPosY, 7, 4, "SkullDragon");
                    dragonHead.SetOrigX(originalPosX + 64, obj.HeadNumber);
                    dragonHead.SetOrigY(originalPosY + dragonOffset, obj.HeadNumber);
                    dragonHead.State = Boss.States.Standing;
                    dragonHead.FacesRight = false;
                    dragonHead.ImAnEnemy = false;
                    if (newGamePlusActive)
                        dragonHead.NormalGravity = false;
                    DeleteOldBlocksInMidBossRoom(obj);
                    HideDragonObject(obj);
                    _midBossList.Add(dragonHead);
                }
            }
        }
    }

    /// <summary>
    /// Zeroes the logical position, deactivates the animator and sprite objects, and moves the
    /// animator transform to the origin while keeping its z.
    /// </summary>
    private static void HideDragonObject(StageObject obj)
    {
        obj.PositionX = 0;
        obj.PositionY = 0;

        if (obj.Animator != null)
            obj.Animator.gameObject.SetActive(false);

        if (obj.Sprite != null)
            obj.Sprite.gameObject.SetActive(false);

        //Move Objects out of the map so no collisions occur
        if (obj.Animator != null)
            obj.Animator.transform.position = new Vector3(obj.PositionX, obj.PositionY, obj.Animator.transform.position.z);
    }

    /// <summary>
    /// Clears a 2 by 3 tile area of "Platfs" around the door: from 32 left of it for heads 3 and 4
    /// and from 16 right of it otherwise. The Y offset is -32 normally and 0 in new game plus.
    /// </summary>
    private void DeleteOldBlocksInMidBossRoom(StageObject obj)
    {
        float offset = -32;
        if (newGamePlusActive)
            offset = 0;

        if (obj.HeadNumber == 3 || obj.HeadNumber == 4)
            SetTileRange(obj.PositionX - 32, obj.PositionY + offset, 2, 3, "Platfs", -1);
        else
            SetTileRange(obj.PositionX + 16, obj.PositionY + offset, 2, 3, "Platfs", -1);
    }

    private void CreateBlocksInMidBossRoom(Boss[] dragons)
    {
        // Keys are world positions of each placed tile, stepped by 16. Values are switch tags: 0
        // for walls always removed later, 1, 2 or 4 for walls removed only with that switch on.
        // Dictionary.Add throws ArgumentException if two walls record the same position.
        _blocksToDelete = new Dictionary<Vector2, int>();
        // Every wall placed here uses this same tile ID.
        int dragonBlockIDFromSwitches = 205;
        for(int i = 0; i < dragons.Length; i++)
        {
            Boss dragon = dragons[i];

            // In new game plus the horizontal walls move 128 and the vertical walls 64, with
            // opposite signs for the two height offsets.
            float extraPosOffset = 0;
            if (newGamePlusActive)
                extraPosOffset = 128;

            float heightPosition2 = 0;
            if(newGamePlusActive)
                heightPosition2 = 64;

            float heightPosition1 = 0;
            if(newGamePlusActive)
                heightPosition1 = -64;

            // Every element must be a DragonHead, since the as cast gives null otherwise and the
            // next line reads from it.
            DragonHead dragonHead = dragon as DragonHead;

            //dragon 1
            if (dragonHead.DragonHeadNumber == 1)
            {
                // Head 1 gets two 3-tile walls 64 left of its orig X. Example: normal mode with
                // orig (400, 300) gives columns at x 336 spanning y 220 to 252 and 348 to 380.
                float wallX = dragonHead.OrigX - 64;
                float wallY = dragonHead.OrigY - 80 + heightPosition1;
                SetTileRange(wallX, wallY, 1, 3, "Platfs", dragonBlockIDFromSwitches);
                _blocksToDelete.Add(new Vector2(wallX, wallY), 0);
                _blocksToDelete.Add(new Vector2(wallX, wallY + 16), 0);
                _blocksToDelete.Add(new Vector2(wallX, wallY + 32), 0);

                wallX = dragonHead.OrigX - 64;
                wallY = dragonHead.OrigY + 48 + heightPosition1;
                SetTileRange(wallX, wallY, 1, 3, "Platfs", dragonBlockIDFromSwitches);
                _blocksToDelete.Add(new Vector2(wallX, wallY), 0);
                _blocksToDelete.Add(new Vector2(wallX, wallY + 16), 0);
                _blocksToDelete.Add(new Vector2(wallX, wallY + 32), 0);

                // SetTileRangeIfEmpty keeps existing tiles; these three tiles are tagged to switch
                // 2.
                wallX = dragonHead.OrigX + 112;
                wallY = dragonHead.OrigY - 96 + extraPosOffset;
                SetTileRangeIfEmpty(wallX, wallY, 3, 1, "Platfs", dragonBlockIDFromSwitches);
                _blocksToDelete.Add(new Vector2(wallX, wallY), 2);
                _blocksToDelete.Add(new Vector2(wallX + 16, wallY), 2);
                _blocksToDelete.Add(new Vector2(wallX + 32, wallY), 2);

                wallX = dragonHead.OrigX + 256;
                // Seven-tile floor 256 right of the head, tagged to switch 1, matching the 7 by 1
                // range placed.
                wallY = dragonHead.OrigY - 64 + heightPosition2;
                SetTileRangeIfEmpty(wallX, wallY, 7, 1, "Platfs", dragonBlockIDFromSwitches);
                _blocksToDelete.Add(new Vector2(wallX, wallY), 1);
                _blocksToDelete.Add(new Vector2(wallX + 16, wallY), 1);
                _blocksToDelete.Add(new Vector2(wallX + 32, wallY), 1);
                _blocksToDelete.Add(new Vector2(wallX + 48, wallY), 1);
                _blocksToDelete.Add(new Vector2(wallX + 64, wallY), 1);
                _blocksToDelete.Add(new Vector2(wallX + 80, wallY), 1);
                _blocksToDelete.Add(new Vector2(wallX + 96, wallY), 1);
            }
            //dragon 2
            else if(dragonHead.DragonHeadNumber == 2)
            {
                float wallX = dragonHead.OrigX - 64;
                // Head 2 gets only the single left wall, raised by heightPosition2.
                float wallY = dragonHead.OrigY - 80 + heightPosition2;
                SetTileRange(wallX, wallY, 1, 3, "Platfs", dragonBlockIDFromSwitches);
                _blocksToDelete.Add(new Vector2(wallX, wallY), 0);
                _blocksToDelete.Add(new Vector2(wallX, wallY + 16), 0);
                _blocksToDelete.Add(new Vector2(wallX, wallY + 32), 0);
            }
            //dragon 3
            else if(dragonHead.DragonHeadNumber == 3) {

                //left
                float wallX = dragonHead.OrigX + 48;
                // In normal mode this wall is 3 tall from orig Y - 80 and the next is 7 tall from
                // orig Y + 48. In new game plus the first is 7 tall from orig Y - 208 and the
                // second 3 tall from orig Y - 16.
                float wallY = dragonHead.OrigY - 80 + heightPosition1;
                if (!newGamePlusActive)
                {
                    SetTileRange(wallX, wallY, 1, 3, "Platfs", dragonBlockIDFromSwitches);
                    _blocksToDelete.Add(new Vector2(wallX, wallY), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY + 16), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY + 32), 0);
                }
                else
                {
                    SetTileRange(wallX, wallY - 64, 1, 7, "Platfs", dragonBlockIDFromSwitches);
                    _blocksToDelete.Add(new Vector2(wallX, wallY - 64), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY - 64 + 16), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY - 64 + 32), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY - 64 + 48), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY - 64 + 64), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY - 64 + 80), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY - 64 + 96), 0);
                }

                //right
                wallX = dragonHead.OrigX + 48;
                wallY = dragonHead.OrigY + 48 + heightPosition1;
                if (!newGamePlusActive)
                {
                    SetTileRange(wallX, wallY, 1, 7, "Platfs", dragonBlockIDFromSwitches);
                    _blocksToDelete.Add(new Vector2(wallX, wallY), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY + 16), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY + 32), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY + 48), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY + 64), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY + 80), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY + 96), 0);
                }
                else
                {
                    SetTileRange(wallX, wallY, 1, 3, "Platfs", dragonBlockIDFromSwitches);
                    _blocksToDelete.Add(new Vector2(wallX, wallY), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY + 16), 0);
                    _blocksToDelete.Add(new Vector2(wallX, wallY + 32), 0);
                }

                //down
                wallX = dragonHead.OrigX - 160;
                // Three-tile floor 160 left of the head, tagged to switch 4.
                wallY = dragonHead.OrigY - 96 + extraPosOffset;
                SetTileRangeIfEmpty(wallX, wallY, 3, 1, "Platfs", dragonBlockIDFromSwitches);
                _blocksToDelete.Add(new Vector2(wallX, wallY), 4);
                _blocksToDelete.Add(new Vector2(wallX + 16, wallY), 4);
                _blocksToDelete.Add(new Vector2(wallX + 32, wallY), 4);
            }
            //dragon 4
            else if (dragonHead.DragonHeadNumber == 4) {
                float wallX = dragonHead.OrigX + 48;
                // Head 4 gets a single 3-tile wall 48 right of orig X.
                float wallY = dragonHead.OrigY - 80 + heightPosition2;
                SetTileRange(wallX, wallY, 1, 3, "Platfs", dragonBlockIDFromSwitches);
                _blocksToDelete.Add(new Vector2(wallX, wallY), 0);
                _blocksToDelete.Add(new Vector2(wallX, wallY + 16), 0);
                _blocksToDelete.Add(new Vector2(wallX, wallY + 32), 0);
            }
        }
    }

    /// <summary>
    /// World keys are turned into tile indices by dividing by TILE_SIZE and truncating with the int
    /// cast. Tag 0 is always cleared, tags 1 to 4 only when their switch is on, and the map is
    /// rebuilt once at the end.
    /// </summary>
    private void DeleteBlocksInMidBossRoom()
    {
        foreach (KeyValuePair<Vector2, int> pair in _blocksToDelete)
        {
            if (pair.Value == 0 || (pair.Value == 1 && switch1) || (pair.Value == 2 && switch2) || (pair.Value == 3 && switch3) || (pair.Value == 4 && switch4))
            {
                SetTile((int)(pair.Key.x / TILE_SIZE), (int)(pair.Key.y / TILE_SIZE), "Platfs", -1, false);
            }
        }
        TileMap.Build();
    }

    /// <summary>
    /// Mirrors CreateBlocksBackground, but the second phase erases the column pair and decrements
    /// the counter. It has no stop condition, so the caller must stop calling it.
    /// </summary>
    private void DeleteBlocksBackGround()
    {
        if (_sceneStateTime < 0.15f)
        {
            if (!_block1Done)
            {
                // The first phase still paints tile 55 on the current column before it is erased.
                SetTileRange(_cameraBossUpLeft.x + 144 + _blockCounter * TILE_SIZE, _cameraBossDownRight.y, 1, 25, "HeartDoor", 55);
                SetTileRange(_cameraBossDownRight.x - 144 - _blockCounter * TILE_SIZE, _cameraBossDownRight.y, 1, 25, "HeartDoor", 55);
                _block1Done = true;
                _block2Done = false;
            }
        }
        else if (_sceneStateTime > 0.15f && !_block2Done)
        {
            SetTileRange(_cameraBossUpLeft.x + 144 + _blockCounter * TILE_SIZE, _cameraBossDownRight.y, 1, 25, "HeartDoor", -1);
            SetTileRange(_cameraBossDownRight.x - 144 - _blockCounter * TILE_SIZE, _cameraBossDownRight.y, 1, 25, "HeartDoor", -1);
            _blockCounter--;
            _sceneStateTime = 0;
            SoundAssets.PlaySound("dragonMouthCloses", 0.5f);
            _block2Done = true;
            _block1Done = false;
        }
    }

    /// <summary>
    /// Enemies are only flagged with ToBeDeleted, so the list is not changed while it is being
    /// looped over.
    /// </summary>
    private void KillAllEnemies()
    {
        for (int i = 0; i < _enemyList.Count; i++)
        {
            // A LittleCloud's Rain is stopped and its game object deactivated before the cloud is
            // flagged.
            if (_enemyList[i].CharacterType == Character.Type.LittleCloud)
            {
                ((LittleCloud)_enemyList[i]).Rain.Stop();
                ((LittleCloud)_enemyList[i]).Rain.gameObject.SetActive(false);
            }
            _enemyList[i].ToBeDeleted = true;
        }
    }
}
