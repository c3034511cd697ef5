/*
 * Runs the boss-intro sequence and the per-frame update passes for the stage's enemies, stage
 * objects, shots and NPCs, plus helpers that edit the tk2d tile map by layer name.
 * ActivateBossDependingOnStage is a state machine driven by _sceneState: it creates the stage's
 * boss, waits for the camera, seals the arena with tiles, fills the boss life bar and then hands
 * control back with boss music and arena bounds set. Each Update* pass follows the same pattern:
 * update every item, collect the ones flagged ToBeDeleted, then remove them and tear down their
 * animators after the loop. Spikes created by SetTileRangeAndCreateSpikes are held in a static
 * list until UpdateObjects merges them into _objectList. NPC update return codes decide which
 * items, spawns or HUD changes are created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Bosses;
using static Assets.Scripts.Effects;
using Assets.Scripts.NPC;
using Assets.Scripts.SoundAssets;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Player = Assets.Scripts.Player;

public partial class MainGameScript2 : MonoBehaviour
{
    /// <summary>
    /// Each call advances the intro by at most one state: 0 creates the boss and freezes the
    /// player, 1 waits for the camera (and the stage 1 Baduk scene) and then seals the arena, 2
    /// fills the boss life bar one life at a time, 3 releases control, starts music and sets the
    /// arena walls, and 4 is done. _sceneStateTime is read here and zeroed at each step that needs
    /// a fresh timer.
    /// </summary>
    private void ActivateBossDependingOnStage(int stageNumber, bool activateBaduk)
    {
        // A later call that finds the sequence parked at the finished state recorded in
        // _lastSceneStateForIntro re-arms it: the marker is cleared to -1 and the state goes back
        // to 0, so this same call builds a new boss. Stage 5 is excluded while its mid boss is
        // active.
        if (stageNumber == 4 || stageNumber == 5 || stageNumber == 7 || stageNumber == 1)
        {
            if (_sceneState == _lastSceneStateForIntro && !_midBossActive)
            {
                _lastSceneStateForIntro = -1;
                _sceneState = 0;
            }
                
        }

        if (_sceneState == 0)
        {
            if ((stageNumber == 1 || stageNumber == 7))
            {
                // Three ways in: no Baduk flags and Prius alive gives the Shadow Demon Prince,
                // Baduk without Super Baduk gives Lord Baduk, and Super Baduk overrides both. With
                // no flags but _priusDead set, the method returns and stays in state 0.
                if (activateBaduk == false && _activateSuperBaduk == false && !_priusDead)
                {
                    float tempFloat = 0;
                    // New Game+ lifts the spawn 8 units up, to -8 relative to _bossStart.
                    if (newGamePlusActive)
                    {
                        tempFloat = -8;
                    }

                    // Stage 1 and stage 7 build the same boss with different arguments; only stage
                    // 7 sets HardMode.
                    if (stageNumber == 1)
                    {
                        _boss = new ShadowDemonPrince(_bossStart.x, _bossStart.y + tempFloat, 7);
                        _boss.HardMode = false;
                        _boss.FlowState = Boss.FlowStates.Intro;
                    }
                    else
                    {
                        _boss = new ShadowDemonPrince(_bossStart.x, _bossStart.y + tempFloat, 24);
                        _boss.HardMode = true;
                        _boss.FlowState = Boss.FlowStates.Intro;
                    }
                }
                else if(activateBaduk == true && _activateSuperBaduk == false)
                {
                    float y = 24;
                    bool normalGravity = true;
                    // New Game+ inverts gravity, so Baduk's vertical offset is mirrored: +24
                    // becomes -24 and NormalGravity is false.
                    if (newGamePlusActive)
                    {
                        normalGravity = false;
                        y = -y;
                    }

                    _boss = new LordBaduk(_endOfStage.x + 100, _endOfStage.y + y, 26);
                    _boss.NormalGravity = normalGravity;
                    // On stage 1 Baduk starts unshielded in a dedicated stage-1 intro state; the
                    // timed scene in BadukSceneStage1 waits on its boss State.
                    if (stageNumber == 1)
                    {
                        (_boss as LordBaduk).ShieldDeactivated = true;
                        _boss.FlowState = Boss.FlowStates.IntroStage1;
                        _boss.State = Boss.States.TS1ThreateningKing;
                    }
                    else
                    {
                        _boss.FlowState = Boss.FlowStates.Intro;
                    }
                }
                else if (_activateSuperBaduk == true)
                {
                    _boss = new SuperBaduk(_endOfStage.x + 50, _bossStart.y, 8);
                    _boss.FlowState = Boss.FlowStates.Intro;
                }
                else
                {
                    return;
                }
            }
            else if(stageNumber == 2)
            {
                _boss = new CorruptMonk(_bossStart.x, _bossStart.y, 18);
                _boss.FlowState = Boss.FlowStates.Intro;
            }
            else if (stageNumber == 3)
            {
                if (bossRushActive == false)
                {
                    _boss = new EvilCloud(_bossStart.x, _bossStart.y, 20);
                    _boss.FlowState = Boss.FlowStates.Intro;
                }
                else
                {
                    _boss = new EvilCloud(_bossMarker.transform.position.x + 300, _bossMarker.transform.position.y+100, 20);
                    _boss.FlowState = Boss.FlowStates.Intro;
                }

            }
            else if (stageNumber == 4)
            {
                _boss = new BloodDemon(_bossStart.x, _bossStart.y, 22);
                _boss.FlowState = Boss.FlowStates.Intro;
                
            }
            // All branches share this setup. CurrentLifes starts at 0 so that state 2 can refill
            // the bar as part of the intro, and NoControl keeps the boss idle until state 3.
            _boss.NoControl = true;
            _boss.LifeCounter.CurrentLifes = 0;
            _player.ActivateParalisis = true;
            if (_player.Grounded)
            {
                StandIfNotDead();
            }
            // Stage music stops here; state 3 starts the boss track, except on stage 1 with Baduk,
            // which keeps musicClip2 started just below.
            SoundAssets.audioSource.Stop();
            if (SoundAssets.audioSource2 != null)
            {
                SoundAssets.audioSource2.Stop();
            }

            if (stageNumber == 1 && activateBaduk == true)
            {
                SoundAssets.audioSource.clip = SoundAssets.musicClip2;
                SoundAssets.audioSource.loop = true;
                SoundAssets.audioSource.Play();
            }
            else if (stageNumber == 4)
            {
                // Stage 4 closes its door at once, in state 0, with a 3 by 1 row of tile 103
                // beside the door, unlike other stages which seal the arena after the camera move.
                SetTileRange((int)_bossDoorPosition.x + TILE_SIZE, (int)_bossDoorPosition.y,  3, 1, "Platfs", 103);
                new DustEffect("Dust", (int)_bossDoorPosition.x + TILE_SIZE, (int)_bossDoorPosition.y, -.11f, true, _player.NormalGravity, false);
                SoundAssets.PlaySound("dragonMouthCloses");
                StandIfNotDead();
            }
            _sceneState = 1;
        }
        else if (_sceneState == 1)
        {
            // The player is re-frozen and made to stand every frame the camera is still moving, so
            // landing mid-transition can't restore control.
            if (!_cameraTransitionXFinished || !_cameraTransitionYFinished)
            {
                _player.ActivateParalisis = true;
                if (_player.Grounded)
                {
                    _player.SetShootingToFalse(null, null);
                    StandIfNotDead();
                }
            }

            if (_sceneState == 1 && _cameraTransitionXFinished && _cameraTransitionYFinished)
            {
                // While BadukSceneStage1 returns true the sequence stays in state 1. Its
                // first-scene step also returns true, so the move to state 2 happens on a later
                // call.
                if (stageNumber == 1 && activateBaduk && BadukSceneStage1(_sceneStateTime) == true)
                {
                    return;
                }
                _sceneState = 2;
                ActivateScreenShake(.1f, .01f);
                if (_player.Grounded)
                {
                    _player.ActivateParalisis = true;
                    StandIfNotDead();
                }
                if (stageNumber == 1 || stageNumber == 7)
                {
                    // Tiles go 16 below the door height normally, or 64 above it in New Game+
                    // where the room is inverted.
                    float tempHeight = 16;
                    if (newGamePlusActive)
                    {
                        tempHeight = -64;
                    }

                    if (activateBaduk == false)
                    {
                        // Two 2 by 4 blocks of tile 48 wall off the arena: one at the door and one
                        // 400 units to the right.
                        SetTileRange((int)_bossDoorPosition.x, (int)_bossDoorPosition.y + tempHeight, 2, 4, "Platfs", 48);
                        SetTileRange((int)_bossDoorPosition.x + 400, (int)_bossDoorPosition.y + tempHeight, 2, 4, "Platfs", 48);
                        new DustEffect("Dust", (int)_bossDoorPosition.x + TILE_SIZE, (int)_bossDoorPosition.y + tempHeight, -.11f, true, _player.NormalGravity, false);
                        new DustEffect("Dust", (int)_bossDoorPosition.x + 400, (int)_bossDoorPosition.y + tempHeight, -.11f, true, _player.NormalGravity, false);
                        SoundAssets.PlaySound("dragonMouthCloses");
                    }
                    else if (activateBaduk == true && _activateSuperBaduk == false)
                    {
                        // For Baduk only one wall is placed, 224 units left of the stage end; the
                        // Super Baduk case adds none here.
                        SetTileRange((int)_endOfStage.x - 224, (int)_endOfStage.y + tempHeight, 2, 4, "Platfs", 48);
                        new DustEffect("Dust", (int)_endOfStage.x - 224 + TILE_SIZE, (int)_endOfStage.y + tempHeight, -.11f, true, _player.NormalGravity, false);
                        SoundAssets.PlaySound("dragonMouthCloses");
                    }
                }
                else if (stageNumber == 2)
                {
                    float tempHeight = 16;
                    if (newGamePlusActive)
                    {
                        tempHeight = -64;
                    }
                    SetTileRange((int)_bossDoorPosition.x, (int)_bossDoorPosition.y + tempHeight, 2, 4, "Platfs", 94);
                    new DustEffect("Dust", (int)_bossDoorPosition.x + TILE_SIZE, (int)_bossDoorPosition.y + tempHeight, -.11f, true, _player.NormalGravity, false);
                    SoundAssets.PlaySound("dragonMouthCloses");
                }
                else if (stageNumber == 3)
                {
                    float tempHeight = 16;
                    if (newGamePlusActive)
                    {
                        tempHeight = -64;
                    }
                    SetTileRange((int)_bossDoorPosition.x, (int)_bossDoorPosition.y + tempHeight, 2, 4, "Platfs", 130);
                    new DustEffect("Dust", (int)_bossDoorPosition.x + TILE_SIZE, (int)_bossDoorPosition.y + tempHeight, -.11f, true, _player.NormalGravity, false);
                    SoundAssets.PlaySound("dragonMouthCloses");
                }
                else if(stageNumber == 5 && _midBossActive == true)
                {
                    // The stage 5 mid-boss room is closed with single-column walls 416 apart, one
                    // tile below the door marker.
                    SetTileRange((int)_midBossDoorPosition.x, (int)_midBossDoorPosition.y + TILE_SIZE, 1, 4, "Platfs", 48);
                    SetTileRange((int)_midBossDoorPosition.x + 416, (int)_midBossDoorPosition.y + TILE_SIZE, 1, 4, "Platfs", 48);
                    SoundAssets.PlaySound("dragonMouthCloses");
                }
                // Resets the timer so the life-bar fill in state 2 counts from the moment the
                // arena is sealed.
                _sceneStateTime = 0;
            }
            
        }
        else if (_sceneState == 2)
        {
            if (_player.Grounded)
            {
                _player.ActivateParalisis = true;
                StandIfNotDead();
            }
            // The wait per life is SECONDS_WAIT_FOR_BOSS divided by MaxLifes, so the whole bar
            // takes about that constant to fill whatever the boss's life count.
            if (_sceneStateTime > SECONDS_WAIT_FOR_BOSS / _boss.LifeCounter.MaxLifes && _boss.LifeCounter.CurrentLifes < _boss.LifeCounter.MaxLifes)
            {
                _sceneStateTime = 0;
                _boss.LifeCounter.CurrentLifes++;
                // The stage 2 boss switches to its Standing flow once its bar reaches 4 lifes
                // during the fill.
                if (_boss.LifeCounter.CurrentLifes == 4 && stageNumber == 2)
                {
                    _boss.FlowState = Boss.FlowStates.Standing;
                }
            }
            // After the bar is full, a further 0.4 seconds pass before control is handed over.
            if (_boss.LifeCounter.CurrentLifes == _boss.LifeCounter.MaxLifes && _sceneStateTime > .4f)
            {
                _sceneState = 3;
            }
        }
        else if (_sceneState == 3)
        {
            // State 3 runs once. Recording 4 in _lastSceneStateForIntro lets the check at the top
            // of the method re-arm the intro later.
            _sceneState = 4;
            _lastSceneStateForIntro = 4;
            _boss.NoControl = false;
            _player.ActivateParalisis = false;
            // _alreadyLooped is set true and then false wherever a boss track starts, so
            // UpdateMusic's loop switch only applies after a fresh track. If no branch starts
            // music, as on stage 1 with Baduk, it stays true and musicClip2 keeps playing.
            _alreadyLooped = true;
            if (stageNumber == 4 || stageNumber == 7 || (stageNumber == 1 && activateBaduk))
            {
                if (stageNumber == 7)
                {
                    // On stage 7 the track follows the boss: boss2 for Lord Baduk, boss for the
                    // Prince, boss3 for Super Baduk. If both Baduk flags are set, no track is
                    // started.
                    if (_activateBossBaduk == true && _activateSuperBaduk == false)
                    {
                        SoundAssets.audioSource.clip = SoundAssets.boss2;
                        SoundAssets.audioSource.loop = true;
                        SoundAssets.audioSource.Play();
                        _alreadyLooped = false;
                    }
                    else if (_activateBossBaduk == false && _activateSuperBaduk == false)
                    {
                        SoundAssets.audioSource.clip = SoundAssets.boss;
                        SoundAssets.audioSource.loop = true;
                        SoundAssets.audioSource.Play();
                        _alreadyLooped = false;
                    }
                    else if (_activateSuperBaduk == true && _activateBossBaduk == false)
                    {
                        SoundAssets.audioSource.clip = SoundAssets.boss3;
                        SoundAssets.audioSource.loop = true;
                        SoundAssets.audioSource.Play();
                        _alreadyLooped = false;
                    }
                }
                else if (_stageNumber == 4)
                {
                    SoundAssets.audioSource.clip = SoundAssets.boss2;
                    SoundAssets.audioSource.loop = true;
                    SoundAssets.audioSource.Play();
                    _alreadyLooped = false;
                }
            }
            else
            {
                SoundAssets.audioSource.clip = SoundAssets.boss;
                SoundAssets.audioSource.loop = true;
                SoundAssets.audioSource.Play();
                _alreadyLooped = false;
            }
            // These bounds are what the rest of the game uses as the arena: _xLeftBossWall,
            // _xRightBossWall and the mid height _yMid, which is 96 below the marker normally or
            // 80 above it in New Game+.
            if (stageNumber == 1 || stageNumber == 7)
            {
                if (activateBaduk == false)
                {
                    _yMid = _bossDoorPosition.y + 96;
                    if (newGamePlusActive)
                    {
                        _yMid = _bossDoorPosition.y - 80;
                    }
                    _xRightBossWall = _bossDoorPosition.x + 384;
                    _xLeftBossWall = _bossDoorPosition.x + 16;
                }
                else if(activateBaduk == true && _activateSuperBaduk == false)
                {
                    // With tempX = 62 the Baduk arena spans from end.x - 138 to end.x + 170, which
                    // is 16 ± 154 around the stage end.
                    float tempX = 62;
                    _yMid = _endOfStage.y + 96;
                    if (newGamePlusActive)
                    {
                        _yMid = _endOfStage.y - 80;
                    }
                    _xLeftBossWall = _endOfStage.x + 16 - 216 + tempX;
                    _xRightBossWall = _endOfStage.x + 16 + 216 - tempX;
                }
            }
            else if (stageNumber == 2)
            {
                _yMid = _bossDoorPosition.y + 96;
                if (newGamePlusActive)
                {
                    _yMid = _bossDoorPosition.y - 80;
                }
                _xRightBossWall = _bossDoorPosition.x + 416;
                _xLeftBossWall = _bossDoorPosition.x + 32;
            }
            else if (stageNumber == 3)
            {
                // Stage 3 sets no bounds here; it only clears the remaining stage objects.
                DeleteAllObjects();
            }
            else if (stageNumber == 4)
            {
                // Stage 4 centres a 600-unit-wide arena on _middleBossRoom and clears both objects
                // and enemies.
                _xRightBossWall = _middleBossRoom.x + 300;
                _xLeftBossWall = _middleBossRoom.x - 300;
                _yMid = _middleBossRoom.y;

                DeleteAllObjects();
                DeleteAllEnemies();
            }
        }
    }

    /// <summary>
    /// Used wherever the intro freezes the player. A player with no lifes left is released and sent
    /// to Die instead of being held standing.
    /// </summary>
    private void StandIfNotDead()
    {
        if (_player.LifeCounter.CurrentLifes == 0)
        {
            _player.ActivateParalisis = false;
            _player.NoControl = false;
            _player.PlayerState = Player.PlayerStates.Die;
        }
        else
        {
            _player.PlayerState = Player.PlayerStates.Standing;
        }
    }

    /// <summary>
    /// Holds the stage 1 Baduk intro until the boss has spent more than 3 seconds in its Intro
    /// state. It then stops the music, switches the boss to the guillotine-preparation state and
    /// plays a dodge sound. The result is true while _badukScene is 0, including the call that
    /// advances it, and false from then on.
    /// </summary>
    private bool BadukSceneStage1(float deltaTime)
    {
        if (_badukScene == 0)
        {
            if (_boss.State == Boss.States.Intro && _boss.StateTime > 3)
            {
                _boss.StateTime = 0;
                SoundAssets.audioSource.Stop();
                _badukScene = 1;
                _boss.FlowState = Boss.FlowStates.Intro;
                _boss.State = Boss.States.GuillotineAPrepareIntro;
                (_boss as LordBaduk).AnimationFinished = false;
                SoundAssets.PlaySound("dodge");
            }
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Same tile loop as SetTileRange, but each placed tile also gets a spikes StageObject at its
    /// grid-snapped world position. The objects wait in _spikeListSuperBaduk until UpdateObjects
    /// sees _superBadukCreatedSpikes and merges them into _objectList.
    /// </summary>
    public static void SetTileRangeAndCreateSpikes(float x, float y, int xQuantity, int yQuantity, string layer, int blockID)
    {
        for (int i = 0; i < xQuantity; i++)
        {
            for (int j = 0; j < yQuantity; j++)
            {
                int tempX = (int)(x / TILE_SIZE + i);
                int tempY = (int)(y / TILE_SIZE + j);
                SetTile(tempX, tempY, layer, blockID, false);
                
                // The position is converted back from tile indices, so it lies on the tile grid
                // even if x or y fell partway inside a tile.
                _spikeListSuperBaduk.Add(new StageObject(new Vector2(tempX * TILE_SIZE, tempY * TILE_SIZE), StageObject.ObjectType.spikes));
            }
        }

        _superBadukCreatedSpikes = true;
        TileMap.Build();
    }

    /// <summary>
    /// Fills a block of xQuantity by yQuantity tiles starting at world position (x, y). World units
    /// are divided by TILE_SIZE and truncated per tile, so with a tile size of 16, x = 40 maps to
    /// column 2 (40/16 = 2.5). Tiles are set without building, and the map is rebuilt once at the
    /// end.
    /// </summary>
    public static void SetTileRange(float x, float y, int xQuantity, int yQuantity, string layer, int blockID)
    {
        for (int i = 0; i < xQuantity; i++)
        {
            for (int j = 0; j < yQuantity; j++)
            {
                SetTile((int)(x / TILE_SIZE + i), (int)(y / TILE_SIZE + j), layer, blockID, false);
            }
        }
        TileMap.Build();
    }

    /// <summary>
    /// Like SetTileRange, but only fills cells whose current tile is -1, the value GetTile gives
    /// for an empty cell here; existing tiles are left in place. The layer index is looked up again
    /// for every cell.
    /// </summary>
    private void SetTileRangeIfEmpty(float x, float y, int xQuantity, int yQuantity, string layer, int blockID)
    {
        for (int j = 0; j < xQuantity; j++)
        {
            for (int k = 0; k < yQuantity; k++)
            {
                int tempLayer = TileMap.Layers.Select((n, i) => new { n, i }).Where(t => t.n.gameObject.name == layer).Select(t => t.i).First();
                int tempInt = TileMap.GetTile((int)(x / TILE_SIZE + j), (int)(y / TILE_SIZE + k), tempLayer);
                if (tempInt == -1)
                {
                    SetTile((int)(x / TILE_SIZE + j), (int)(y / TILE_SIZE + k), layer, blockID, false);
                }
            }
        }
        TileMap.Build();
    }

    /// <summary>
    /// Layers are matched by the name of their GameObject, and the first match's index is used.
    /// First() throws InvalidOperationException if no layer has that name. Callers that set many
    /// tiles pass build = false and rebuild once.
    /// </summary>
    public static void SetTile(int x, int y, string layer, int blockID, bool build)
    {
        int tempLayer = TileMap.Layers.Select((n, i) => new { n, i }).Where(t => t.n.gameObject.name == layer).Select(t => t.i).First();
        TileMap.SetTile(x, y, tempLayer, blockID);
        if (build == true)
        {
            TileMap.Build();
        }
    }

    /// <summary>
    /// Uses the same name-to-index lookup as SetTile, but changes a tile's flags rather than its
    /// block ID.
    /// </summary>
    public static void SetTileFlags(int x, int y, string layer, bool build, tk2dTileFlags flags)
    {
        int tempLayer = TileMap.Layers.Select((n, i) => new { n, i }).Where(t => t.n.gameObject.name == layer).Select(t => t.i).First();
        TileMap.SetTileFlags(x, y, tempLayer, flags);
        if (build == true)
        {
            TileMap.Build();
        }
    }

    private void UpdateMusic()
    {
        // On stage 1 outside a boss fight, once playback comes within _screenShakeOriginalSpeed
        // seconds of the clip's end, it hands over from audioSource to audioSource2.
        // _alreadyLooped makes this happen once per track start.
        if (_stageNumber == 1 && !_bossActive &&  SoundAssets.audioSource.time >= SoundAssets.audioSource.clip.length - _screenShakeOriginalSpeed && _alreadyLooped == false)
        {
            SoundAssets.audioSource.Stop();
            SoundAssets.audioSource2.Play();
            _alreadyLooped = true;
        }
    }

    private void UpdateCameraSizeAndZoom()
    {
        float x = Screen.width;
        float y = Screen.height;
    }

    private void UpdateEnemies(float deltaTime)
    {
        // Cleared every frame before enemy updates, so the flag only stays set if an enemy sets it
        // again this frame.
        _player.StompingFrozenEnemy = false;
        List<Enemy> tempList = new List<Enemy>();
        for (int l = 0; l < _enemyList.Count; l++)
        {
            Enemy enemy = _enemyList[l];
            enemy.BeginUpdate(deltaTime);
            // The value returned by the enemy's update selects what attack CreateAttackFromEnemy
            // builds for it this frame.
            int tempInt = enemy.Update(deltaTime, _player, _shotList, _enemyList, _smallEnemyList);
            CreateAttackFromEnemy(enemy, deltaTime, tempInt);
            // Deletion is deferred to a second loop so _enemyList isn't changed while it is being
            // indexed; enemies updated this frame can still see the others.
            if (enemy.ToBeDeleted)
            {
                tempList.Add(enemy);
            }
        }
        for (int l = 0; l < tempList.Count; l++)
        {
            Enemy enemy = tempList[l];
            // A kill is recorded only for enemies already registered in enemiesKilled and only
            // outside boss fights. Unknown keys are never added.
            if (!_bossActive && enemiesKilled.ContainsKey(enemy.EnemyStageAndPosition))
            {
                enemiesKilled[enemy.EnemyStageAndPosition] = true;
            }
            _enemyList.Remove(enemy);
            enemy.Animator.gameObject.SetActive(false);
            enemy.DeleteAllEffects();
            enemy.DeleteAnimator();
            enemy = null;
        }
        tempList.Clear();
    }

    private void UpdateObjects(float deltaTime)
    {
        List<StageObject> tempList = new List<StageObject>();
        // A new list each frame: stage objects fill smallObjectList during their updates, so it
        // only holds this frame's entries.
        smallObjectList = new List<StageObject>();

        // Spikes created by SetTileRangeAndCreateSpikes join the normal object list here, so they
        // start updating on the same frame they are merged.
        if (_superBadukCreatedSpikes)
        {
            _superBadukCreatedSpikes = false;
            _objectList.AddRange(_spikeListSuperBaduk);
        }

        for (int l = 0; l < _objectList.Count; l++)
        {
            StageObject stageObject = _objectList[l];
            stageObject.BeginUpdate(deltaTime);
            stageObject.Update(deltaTime, _player, _boss, smallObjectList, _smallObjectListFalling);
            if (stageObject.ToBeDeleted)
            {
                tempList.Add(stageObject);
            }
        }
        for (int l = 0; l < tempList.Count; l++)
        {
            StageObject stageObject = tempList[l];
            _objectList.Remove(stageObject);
            // Objects may have any mix of animator, sprite and effect, so each is checked for null
            // before it is hidden and destroyed; the object is also dropped from the falling list.
            if (stageObject.Animator != null)
            {
                stageObject.Animator.gameObject.SetActive(false);
                stageObject.DeleteAnimator();
            }
            if (stageObject.Sprite != null)
            {
                stageObject.Sprite.gameObject.SetActive(false);
                stageObject.DeleteThis(stageObject.Sprite.gameObject);
            }
            if (stageObject.Effect != null)
            {
                stageObject.Effect.gameObject.SetActive(false);

                stageObject.DeleteThis(stageObject.Effect.gameObject);
            }
            if (_smallObjectListFalling.Contains(stageObject))
            {
                _smallObjectListFalling.Remove(stageObject);
            }
            stageObject = null;
        }
    }

    private void UpdateShots(float deltaTime)
    {
        List<Shot> tempList = new List<Shot>();
        for (int l = 0; l < _shotList.Count; l++)
        {
            Shot shot = _shotList[l];
            shot.BeginUpdate(deltaTime);
            // Shots collide against every mid boss when any exist, otherwise against a one-element
            // list holding the current _boss.
            if (_midBossList != null && _midBossList.Count > 0)
            {
                shot.Update(deltaTime, _enemyList, _shotList, _midBossList, _objectList, _player, _bossActive);
            }
            else
            {
                List<Boss> tempListBoss = new List<Boss>();
                tempListBoss.Add(_boss);
                shot.Update(deltaTime, _enemyList, _shotList, tempListBoss, _objectList, _player, _bossActive);
            }

            // (-1, -1) is the "no shadow" value. A shot that sets another position gets a Prius
            // shadow spawned there at once, and the field is reset so it spawns only one.
            if (shot.NewShadow.x != -1 && shot.NewShadow.y != -1)
            {
                Spawn spawnShadow = new Spawn(shot.NewShadow, Character.Type.Shadow, true, true);
                spawnShadow.spawnNow = true;
                spawnShadow.spawnStringType = "priusShadow";
                _spawns.Add(spawnShadow);
                shot.NewShadow = new Vector2(-1, -1);
            }

            if (shot.ToBeDeleted)
            {
                tempList.Add(shot);
            }
        }

        // Shots queued during this frame join _shotList only after the update loop, so they first
        // update on the next frame.
        if (_additionalShotsList.Count > 0)
        {
            _shotList.AddRange(_additionalShotsList);
            _additionalShotsList.Clear();
        }

        for (int l = 0; l < tempList.Count; l++)
        {
            Shot shot = tempList[l];
            _shotList.Remove(shot);
            shot.Animator.gameObject.SetActive(false);
            shot.DeleteAnimator();
            shot.DeleteEffects();
            shot.Animator = null;
            shot = null;
        }
        tempList.Clear();
    }

    private void UpdateNPC(float deltaTime)
    {
        // NPCs are created once per stage load, and never in New Game+. _createNPC is cleared at
        // the end so this runs on a single frame.
        if (_createNPC && !newGamePlusActive)
        {
            if (_stageNumber == 1)
            {
                // Any non-zero checkpoint means the stage was resumed; the generic runners are
                // flagged for deletion and the hide flag goes to the first two named NPCs.
                bool hide = _checkpoint.x != 0 || _checkpoint.y != 0;
                CreateGenericNPC(_NPCList, hide);

                _NPCList.Add(new MayorJorge(hide));
                _NPCList.Add(new IndyDog(hide));
                _NPCList.Add(new Socksie());
                _NPCList.Add(new Kawet());
                _NPCList.Add(new AmorHealer());
                _NPCList.Add(new MiguelKnight());
                _NPCList.Add(new JoanAndTony());
            }
            else if (_stageNumber == 2)
            {
                _NPCList.Add(new Kylem());
            }
            else if (_stageNumber == 3)
            {
                _NPCList.Add(new Selaik());
                _NPCList.Add(new TannElf());
            }
            else if (_stageNumber == 4 && _player.LifeCounter.MaxLifes < 6)
            {
                _NPCList.Add(new Prometheus());
                _NPCList.Add(new BrinAmazon());
            }
            else if (_stageNumber == 5)
            {
                _NPCList.Add(new Angel());
            }
            _createNPC = false;
        }
        List<Assets.Scripts.NPC.NPC> tempList = new List<Assets.Scripts.NPC.NPC>();
        for (int l = 0; l < _NPCList.Count; l++)
        {
            Assets.Scripts.NPC.NPC npc = _NPCList[l];
            npc.BeginUpdate(deltaTime);
            // The return code picks a reaction: 1 drops bananas for Kylem or ice arrows for
            // Selaik, 2 a heart container, 3 shows the crystal HUD frame, 4 an infinite-lifes
            // item, and 5 spawns a shadow near the NPC.
            int tempInt = npc.Update(deltaTime, _player, _shotList);
            if (npc is Kylem && tempInt == 1)
            {
                AddBanana(npc);
            }
            else if (npc is Selaik && tempInt == 1)
            {
                CreateIceArrows(npc);
            }
            else if (tempInt == 2)
            {
                AddHeart(npc);
            }
            else if (tempInt == 3)
            {
                _hudFrameCrystals.gameObject.SetActive(true);
            }
            else if (tempInt == 4)
            {
                AddInfinityLifes(npc);
            }
            else if (tempInt == 5)
            {
                Spawn stupidShadow = new Spawn(new Vector2(npc.PositionX - 8,
                    npc.PositionY - 20), Character.Type.Shadow, true, true);
                stupidShadow.spawnStringType = "stupidShadow";
                stupidShadow.spawnNow = true;
                _spawns.Add(stupidShadow);
            }
            else if (npc is MiguelKnight)
            {
                (npc as MiguelKnight).EnemyList = _enemyList;
            }
            else if (npc is BrinAmazon)
            {
                (npc as BrinAmazon).EnemyList = _enemyList;
            }
            else if (npc is JoanAndTony)
            {
                (npc as JoanAndTony).EnemyList = _enemyList;
            }
            // Removal uses the same deferred pattern as the other passes, so generic NPCs flagged
            // at creation are cleared here.
            if (npc.ToBeDeleted)
            {
                tempList.Add(npc);
            }
        }
        for (int l = 0; l < tempList.Count; l++)
        {
            Assets.Scripts.NPC.NPC npc = tempList[l];
            _NPCList.Remove(npc);
            npc.Animator.gameObject.SetActive(false);
            npc.DeleteAnimator();
            npc = null;
        }
        tempList.Clear();
    }

    /// <summary>
    /// Wraps every scene object tagged GenericNPC as a running NPC using its tk2d animator. When
    /// hide is true they are marked ToBeDeleted at once, so UpdateNPC's removal pass can take them
    /// out.
    /// </summary>
    private void CreateGenericNPC(List<Assets.Scripts.NPC.NPC> _NPCList, bool hide)
    {
        GameObject[] tempObjects = GameObject.FindGameObjectsWithTag("GenericNPC");
        for (int i = 0; i < tempObjects.Length; i++)
        {
            tk2dSpriteAnimator tempAnim = tempObjects[i].GetComponent<tk2dSpriteAnimator>();
            RunningGenericNPC tempRunner = new RunningGenericNPC(tempAnim);
            _NPCList.Add(tempRunner);
            tempRunner.ToBeDeleted = hide;
        }
    }

    private void AddInfinityLifes(Assets.Scripts.NPC.NPC npc)
    {
        // The item appears 32 units to the left of the NPC at the same height.
        StageObject infinity = new StageObject(new Vector2(npc.PositionX - 32, npc.PositionY), StageObject.ObjectType.itemInfinityLifes);
        _objectList.Add(infinity);
    }

    private void AddHeart(Assets.Scripts.NPC.NPC npc)
    {
        // The heart container appears 32 units left of the NPC and 36 units up.
        StageObject heart = new StageObject(new Vector2(npc.PositionX - 32, npc.PositionY + 36), StageObject.ObjectType.itemHeartContainer);
        _objectList.Add(heart);
    }


}
