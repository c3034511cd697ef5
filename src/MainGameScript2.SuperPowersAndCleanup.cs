/*
 * Spawns boss projectiles as Shot objects appended to _shotList, and tears down the tracked
 * objects, enemies and shots of this MainGameScript2 partial. The alternating ice and fire element
 * shots step through a 0–23 range in _shotCounter that persists between calls; each pass through
 * that range advances _explosionPrius and sets _bossAttackTime back to zero. The sonic boom and
 * skull dragon spit aim at _player: they normalise the vector from the source to the player and
 * scale it to a fixed speed. The delete methods hide each GameObject, release its animator and
 * then empty the list.
 */
using Assets.Scripts;
using Assets.Scripts.Bosses;
using Assets.Scripts.SoundAssets;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MainGameScript2 : MonoBehaviour
{
    /// <summary>
    /// Builds one ice or fire element shot beside the boss. The variant and rotation come from
    /// _shotCounter, and the method then steps the counter for the next call. Ice counts down and
    /// fire counts up, so the two elements walk the 0–23 range in opposite directions.
    /// </summary>
    private void CreateElementPrius(bool ice)
    {
        // Picks the variant index 0–5 inside a group of six. For example, a counter of 14 gives 14
        // % 6 = 2, which selects animation C.
        int _prius = _shotCounter % 6;
        float bossX = 0;
        float bossY = 0;
        // Ice spawns 11 units left of the boss and fire 9 units right, both 1 unit below it.
        if (ice)
        {
            bossX = _boss.PositionX - 11;
            bossY = _boss.PositionY - 1;
        }
        else
        {
            bossX = _boss.PositionX + 9;
            bossY = _boss.PositionY - 1;
        }
        Shot shot = new Shot(_boss.Animator, _boss.FacesRight, _boss.NormalGravity, bossX, bossY);

        if (ice)
        {
            if (_prius == 0)
            {
                shot.Animator.Play("5ExplosionProjectilleIceA");
            }
            else if (_prius == 1)
            {
                shot.Animator.Play("5ExplosionProjectilleIceB");
            }
            else if (_prius == 2)
            {
                shot.Animator.Play("5ExplosionProjectilleIceC");
            }
            else if (_prius == 3)
            {
                shot.Animator.Play("5ExplosionProjectilleIceD");
            }
            else if (_prius == 4)
            {
                shot.Animator.Play("5ExplosionProjectilleIceE");
            }
            else if (_prius == 5)
            {
                shot.Animator.Play("5ExplosionProjectilleIceF");
            }
        }
        else
        {
            if (_prius == 0)
            {
                shot.Animator.Play("5ExplosionProjectilleFireA");
            }
            else if (_prius == 1)
            {
                shot.Animator.Play("5ExplosionProjectilleFireB");
            }
            else if (_prius == 2)
            {
                shot.Animator.Play("5ExplosionProjectilleFireC");
            }
            else if (_prius == 3)
            {
                shot.Animator.Play("5ExplosionProjectilleFireD");
            }
            else if (_prius == 4)
            {
                shot.Animator.Play("5ExplosionProjectilleFireE");
            }
            else if (_prius == 5)
            {
                shot.Animator.Play("5ExplosionProjectilleFireF");
            }
        }

        shot.AssetExplosion = _prius;
        // Each group of six counter values shares one quarter-turn. Counters 0–5 give cycle 3
        // (270°), 6–11 give 180°, 12–17 give 90° and 18–23 give 0°. For example, 14 / 6 = 2, so
        // the cycle is 1 and the rotation is 90°.
        int _cycle = 3 - (_shotCounter / 6);
        shot.RotateShot = 90 * _cycle;


        if (ice)
        {
            shot.ShotType = Shot.Type.ExplosionElementIce;
        }
        else
        {
            shot.ShotType = Shot.Type.ExplosionElementFire;
        }

        this.SetSpeedForExplosionElement(shot, _prius, _cycle);
        // Bounds the shot to a 500 by 300 box centred on the actual camera position.
        shot.LimitXLeft = actualCameraX - 250;
        shot.LimitXRight = actualCameraX + 250;
        shot.LimitYUp = actualCameraY + 150;
        shot.LimitYDown = actualCameraY - 150;
        shot.UseNotCenteredShot = true;

        _shotList.Add(shot);

        _bossAttackTime = 0;

        // The counter keeps within 0–23 only because the wrap checks below run after every step.
        if (!ice)
        {
            _shotCounter += 1;
        }
        else
        {
            _shotCounter -= 1;
        }


        if (!ice)
        {
            // Fire wraps from 24 back to 12, so after its first pass it repeats counters 12–23.
            // That is 12 shots per pass, and each pass advances _explosionPrius.
            if (_shotCounter >= 24)
            {
                _shotCounter = 12;
                _explosionPrius += 1;
            }
        }
        else
        {
            // Ice goes from 0 to -1, which wraps to 23, then down to 13. Reaching 12 counts a pass
            // and returns the counter to 0. That gives 12 shots per pass: counter 0, then 23 down
            // to 13.
            if (_shotCounter < 0)
            {
                _shotCounter = 23;
            }
            else
            {
                if (_shotCounter == 12)
                {
                    _explosionPrius += 1;
                    _shotCounter = 0;
                }
            }
        }
    }

    /// <summary>
    /// Asks every dragon head for its super power and releases them together once all report ready.
    /// </summary>
    private void DoSuperPower()
    {
        bool allReadyChange = true;
        for (int i = 0; i < _midBossList.Count; i += 1)
        {
            // The cast requires every entry of _midBossList to be a DragonHead.
            DragonHead _dragon = (DragonHead)_midBossList[i];

            // Heads already flagged, or still in ExplosionPreparation, are left unchanged.
            if (!_dragon.NextSuperPower && _dragon.State != Boss.States.ExplosionPreparation)
            {
                _dragon.NextSuperPower = true;
            }

            if (!_dragon.ReadyForSuperPower)
            {
                allReadyChange = false;
            }
        }

        // A lone head is released even if it is not yet ready. An empty list leaves allReadyChange
        // true, but there is nothing to set.
        if (allReadyChange || _midBossList.Count == 1)
        {
            for (int i = 0; i < _midBossList.Count; i += 1)
            {
                ((DragonHead)_midBossList[i]).AllReady = true;
            }
        }
    }

    /// <summary>
    /// Creates the screen-wide mega projectile at the camera position. Flow 6 fires one shot and
    /// flow 7 fires two. Any other value only changes the boss depth.
    /// </summary>
    private void createMegaSonicBoom(int actionFlowBoss, Boss boss)
    {
        Shot _shotOne = null;
        Shot _shotTwo = null;

        // Moves the boss animator to z = -0.1 and keeps its x and y.
        boss.Animator.transform.position = new Vector3(boss.Animator.transform.position.x, boss.Animator.transform.position.y, -0.1f);

        if (actionFlowBoss == 6)
        {
            _shotOne = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, cameraX, cameraY);
            _shotOne.Animator.Play("MegaProjectileB");
            _shotOne.ShotType = Shot.Type.SonicBoom;
            _shotOne.UseNotCenteredShot = true;
            ActivateScreenShake(0.1f, 0.01f);
            _shotOne.ShotVariationType = 6;
            this._shotList.Add(_shotOne);
        }
        else if (actionFlowBoss == 7)
        {
            _shotOne = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, cameraX, cameraY);
            // The second shot faces the other way, so flow 7 sends a shot in each direction.
            _shotTwo = new Shot(boss.Animator, !(boss.FacesRight), boss.NormalGravity, cameraX, cameraY);
            _shotOne.ShotVariationType = 7;
            _shotTwo.ShotVariationType = 7;
            _shotOne.Animator.Play("MegaProjectileA");
            _shotTwo.Animator.Play("MegaProjectileA");
            ActivateScreenShake(0.1f, 0.01f);
            _shotOne.ShotType = Shot.Type.SonicBoom;
            _shotOne.UseNotCenteredShot = true;
            _shotTwo.ShotType = Shot.Type.SonicBoom;
            _shotTwo.UseNotCenteredShot = true;
            this._shotList.Add(_shotOne);
            this._shotList.Add(_shotTwo);
        }
    }

    /// <summary>
    /// Fires an aimed sonic boom from the boss. actionFlowBoss 1–4 picks the variation and its
    /// looping animation.
    /// </summary>
    private void createSonicBoom(int actionFlowBoss, Boss boss)
    {
        Shot sonicBoom = null;

        boss.Animator.transform.position = new Vector3(boss.Animator.transform.position.x, boss.Animator.transform.position.y, -0.1f);

        if (actionFlowBoss == 1)
        {
            sonicBoom = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, boss.PositionX, boss.PositionY);
            sonicBoom.ShotVariationType = 1;
            sonicBoom.Animator.Play("AttackDistanceAProjectileLoop");
        }
        else if (actionFlowBoss == 2)
        {
            sonicBoom = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, boss.PositionX, boss.PositionY);
            sonicBoom.ShotVariationType = 2;
            sonicBoom.Animator.Play("AttackDistanceBProjectileLoop");
        }
        else if (actionFlowBoss == 3)
        {
            sonicBoom = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, boss.PositionX, boss.PositionY);
            sonicBoom.ShotVariationType = 3;
            sonicBoom.Animator.Play("AttackDistanceCProjectileLoop");
        }
        else if (actionFlowBoss == 4)
        {
            sonicBoom = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, boss.PositionX, boss.PositionY);
            sonicBoom.ShotVariationType = 4;
            sonicBoom.Animator.Play("AttackDistanceDProjectileLoop");
        }
        sonicBoom.ShotType = Shot.Type.SonicBoom;
        sonicBoom.ShotState = Shot.State.Normal;
        sonicBoom.UseNotCenteredShot = true;

        // Normalises the boss-to-player vector to unit length before scaling it.
        sonicBoom.VelocityX = _player.PositionX - boss.PositionX;
        sonicBoom.VelocityY = _player.PositionY - boss.PositionY;

        float size = sonicBoom.VelocityX * sonicBoom.VelocityX;
        size = size + (sonicBoom.VelocityY * sonicBoom.VelocityY);
        size = (float)System.Math.Sqrt(size);

        sonicBoom.VelocityX /= size;
        sonicBoom.VelocityY /= size;

        // Variations 1 and 2 travel at speed 50 and variations 3 and 4 at speed 60. For example,
        // with the player 30 right and 40 up, the unit vector is (0.6, 0.8), giving (30, 40) or
        // (36, 48).
        if (sonicBoom.ShotVariationType == 1 || sonicBoom.ShotVariationType == 2)
        {
            sonicBoom.VelocityX *= 50;
            sonicBoom.VelocityY *= 50;
        }
        else
        {
            sonicBoom.VelocityX *= 60;
            sonicBoom.VelocityY *= 60;
        }

        _shotList.Add(sonicBoom);
    }

    /// <summary>
    /// Drops one randomly placed special projectile and plays the "rain" sound on every call.
    /// </summary>
    private void CreateSuperLaserBalls(Boss boss)
    {
        float positionX = 0;
        float positionY = 0;

        // The horizontal offset is in [0, 800) and the vertical offset is in [0, 50).
        float posX = (float)random.NextDouble() * 800;
        float posY = (float)random.NextDouble() * 50;

        positionX = posX + _cameraBossUpLeft.x;
        // Normally the offset is added to the up-left corner's y. In new game plus it is measured
        // from the down-right corner's y, 10 to 60 units off that edge.
        if (!newGamePlusActive)
        {
            positionY = posY + _cameraBossUpLeft.y;
        }
        else
        {
            positionY = _cameraBossDownRight.y - posY - 10;
        }

        Shot laser = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, positionX, positionY);

        // NextDouble is below 1, so next is 0, 1 or 2 and one of the three variants always plays.
        int next = (int)(random.NextDouble() * 3);

        if (next == 0)
        {
            laser.Animator.Play("AttackSpecialProjectileA");
        }
        else if (next == 1)
        {
            laser.Animator.Play("AttackSpecialProjectileB");
        }
        else if (next == 2)
        {
            laser.Animator.Play("AttackSpecialProjectileC");
        }

        laser.ShotType = Shot.Type.SkullDragonSpecial;
        laser.UseNotCenteredShot = true;

        SoundAssets.PlaySound("rain");

        _shotList.Add(laser);
    }

    /// <summary>
    /// Spits one fire projectile from the boss straight at the player at speed 50.
    /// </summary>
    private void CreateFireSkullDragon(Character boss)
    {
        float x = boss.PositionX;
        float y = boss.PositionY;
        Shot fireShot = new Shot(boss.Animator, boss.FacesRight, boss.NormalGravity, x, y);
        fireShot.Animator.Play("AttackSpitProjectile");
        fireShot.ShotType = Shot.Type.SkullDragonFire;

        // Aims from the shot animator's transform position rather than from the x and y the shot
        // was created with.
        fireShot.VelocityX = _player.PositionX - fireShot.Animator.transform.position.x;
        fireShot.VelocityY = _player.PositionY - fireShot.Animator.transform.position.y;

        float size = fireShot.VelocityX * fireShot.VelocityX;
        size = size + fireShot.VelocityY * fireShot.VelocityY;
        size = (float)System.Math.Sqrt(size);

        fireShot.VelocityX /= size;
        fireShot.VelocityY /= size;

        fireShot.VelocityX *= 50;
        fireShot.VelocityY *= 50;


        fireShot.UseNotCenteredShot = true;
        _shotList.Add(fireShot);
    }

    /// <summary>
    /// Hides one black platform layer chosen by _showTiles (4, 5 or 6, looked up by GameObject
    /// name), then removes the tracked objects.
    /// </summary>
    private void HideTiles()
    {
        tk2dRuntime.TileMap.Layer layer = null;
        if (_showTiles == 4)
        {
            layer = (from x in _tileMap.Layers where x.gameObject.name == "Platfs Black" select x).FirstOrDefault();
        }
        else if (_showTiles == 5)
        {
            layer = (from x in _tileMap.Layers where x.gameObject.name == "Platfs Black 2" select x).FirstOrDefault();
        }
        else if (_showTiles == 6)
        {
            layer = (from x in _tileMap.Layers where x.gameObject.name == "Platfs Black 3" select x).FirstOrDefault();
        }

        // Sets the layer to z = 0.28 and leaves its x and y alone.
        layer.gameObject.transform.position = new Vector3(layer.gameObject.transform.position.x, layer.gameObject.transform.position.y, 0.28f);
        DeleteAllObjects();
    }

    /// <summary>
    /// Hides each tracked object's animator and sprite and releases them, then empties _objectList.
    /// </summary>
    private void DeleteAllObjects()
    {
        for (int i = 0; i < _objectList.Count; i += 1)
        {
            // Objects on tile layer 5 keep their animator and sprite active, but the Clear below
            // still drops them from the list.
            if(_objectList[i].TileLayer == 5)
            {
                continue;
            }
            if (_objectList[i].Animator != null)
            {
                _objectList[i].Animator.gameObject.SetActive(false);
                _objectList[i].DeleteAnimator();
            }
            if (_objectList[i].Sprite != null)
            {
                _objectList[i].Sprite.gameObject.SetActive(false);
                _objectList[i].DeleteThis(_objectList[i].Sprite.gameObject);
            }
        }

        _objectList.Clear();
    }

    /// <summary>
    /// Hides and releases every enemy that has an animator, then empties _enemyList.
    /// </summary>
    private void DeleteAllEnemies()
    {
        for (int i = 0; i < _enemyList.Count; i += 1)
        {
            if (_enemyList[i].Animator != null)
            {
                _enemyList[i].Animator.gameObject.SetActive(false);
                _enemyList[i].DeleteAnimator();
            }

        }

        _enemyList.Clear();
    }

    /// <summary>
    /// Removes only the enemies within one screen of the player.
    /// </summary>
    private void DeleteAllEnemiesNearby()
    {
        List<Enemy> toDelete = new List<Enemy>();
        for (int i = 0; i < _enemyList.Count; i += 1)
        {
            // Both distances are strict, so an enemy exactly SCREEN_WIDTH or SCREEN_HEIGHT away is
            // kept. Enemies in range without an animator also stay in the list.
            if (System.Math.Abs(_enemyList[i].PositionX - _player.PositionX) < SCREEN_WIDTH &&
                System.Math.Abs(_enemyList[i].PositionY - _player.PositionY) < SCREEN_HEIGHT)
            {
                if (_enemyList[i].Animator != null)
                {
                    _enemyList[i].Animator.gameObject.SetActive(false);
                    _enemyList[i].DeleteAnimator();
                    toDelete.Add(_enemyList[i]);
                }
            }
        }

        // Removal happens in a second pass because removing from _enemyList during the index loop
        // would shift entries and skip the one after each removal.
        for (int i = 0; i < toDelete.Count; i += 1)
        {
            Enemy item = toDelete[i];
            _enemyList.Remove(item);
            item.Animator.gameObject.SetActive(false);
            item.DeleteAnimator();
            item = null;
        }

        toDelete.Clear();
    }

    /// <summary>
    /// Hides each shot, deletes its effects and then its animator, then empties _shotList.
    /// </summary>
    private void DeleteAllShots()
    {
        for (int i = 0; i < _shotList.Count; i += 1)
        {
            if (_shotList[i].Animator != null)
            {
                _shotList[i].Animator.gameObject.SetActive(false);
                _shotList[i].DeleteEffects();
                _shotList[i].DeleteAnimator();
            }

        }

        _shotList.Clear();
    }
}
