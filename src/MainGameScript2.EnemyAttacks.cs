/*
 * Builds enemy, NPC and boss projectiles and adds them to the shared _shotList, lets a worm enemy
 * break through tiles, and keeps the HUD in step with the player and the boss.
 * CreateAttackFromEnemy turns an integer attack code into one spawner call. Each spawner builds a
 * Shot from the attacker's animator, facing and gravity, then sets its type, state, velocity and
 * animation clip before adding it. Most spawners flip their offsets and velocities by facing and
 * by NormalGravity so the same attack also works upside down. UpdateHUD refreshes lives, score,
 * hearts, weapons and crystals, then pins the HUD panels to the camera's top or bottom edge
 * according to camera gravity.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Bosses;
using Assets.Scripts.enemies;
using Assets.Scripts.NPC;
using UnityEngine;

public partial class MainGameScript2 : MonoBehaviour
{
    /// <summary>
    /// Fires a fan of three ice arrows from the NPC's centre at speed 300, at 30, 45 and 60
    /// degrees. The vertical part is negated, so for i = 0 the velocity is about (259.8, -150). All
    /// three get a positive X part; facing is only passed to the Shot constructor.
    /// </summary>
    private void CreateIceArrows(NPC npc)
    {
        // Each pass makes a new Shot at the same origin, so only the angle and the animation clip
        // differ between the three arrows.
        for (int i = 0; i < 3; i++)
        {
            float xposition = npc.PositionX;
            float yposition = npc.PositionY;
            Shot shot = new Shot(npc.Animator, npc.FacesRight, npc.NormalGravity, xposition, yposition);
            if (i == 0)
            {
                shot.VelocityX = 300f * (float)Math.Cos(Math.PI / 6);
                shot.VelocityY = -(300f * (float)Math.Sin(Math.PI / 6));
                shot.Animator.Play("ArrowB");
            }
            else if (i == 1)
            {
                shot.VelocityX = 300f * (float)Math.Cos(Math.PI / 4);
                shot.VelocityY = -(300f * (float)Math.Sin(Math.PI / 4));
                shot.Animator.Play("ArrowC");
            }
            else if (i == 2)
            {
                shot.VelocityX = 300f * (float)Math.Cos(Math.PI / 3);
                shot.VelocityY = -(300f * (float)Math.Sin(Math.PI / 3));
                shot.Animator.Play("ArrowD");
            }
            shot.ShotType = Shot.Type.IceArrow;
            shot.ShotState = Shot.State.Normal;
            shot.UseNotCenteredShot = true;
            _shotList.Add(shot);
        }
    }

    /// <summary>
    /// Maps attack codes 1 to 12 to spawners; any other code, including 0, adds nothing. Codes 3
    /// and 4 are the same blood attack with three or four projectiles. Code 11 casts the enemy to
    /// Worm, so that code with an enemy that is not a Worm throws InvalidCastException.
    /// </summary>
    private void CreateAttackFromEnemy(Enemy enemy, float deltaTime, int shotFromEnemy)
    {
        if (shotFromEnemy == 1)
        {
            CreateIceSpikeFromCloud(enemy);
        }
        else if (shotFromEnemy == 2)
        {
            CreateIceBallYeti(enemy);
        }
        else if (shotFromEnemy == 3)
        {
            CreateBloodAndBones(enemy, false);
        }
        else if (shotFromEnemy == 4)
        {
            CreateBloodAndBones(enemy, true);
        }
        else if (shotFromEnemy == 5)
        {
            CreateGreenCloud(enemy);
        }
        else if (shotFromEnemy == 6)
        {
            CreateEyeLaser(enemy);
        }
        else if (shotFromEnemy == 7)
        {
            CreateZombieVomit(enemy);
        }
        else if (shotFromEnemy == 8)
        {
            CreateBloodMonsterArrow(enemy);
        }
        else if (shotFromEnemy == 9)
        {
            CreateFireSkullDragon(enemy);
        }
        else if (shotFromEnemy == 10)
        {
            CreatePotionEnemy(enemy);
        }
        else if (shotFromEnemy == 11)
        {
            ManageBreakingWallsWorm((Worm)enemy);
        }
        else if (shotFromEnemy == 12)
        {
            CreateAxe(enemy);
        }
    }

    /// <summary>
    /// The shot is built at (0, 0), and InitializeNormalPotion is then given the enemy's position
    /// and velocity, so those inputs decide where the potion starts.
    /// </summary>
    private void CreatePotionEnemy(Character enemy)
    {
        Shot potion = null;
        //Create PotionEnemy
        potion = new Shot(enemy.Animator, enemy.FacesRight, enemy.NormalGravity, 0, 0);
        potion.InitializeNormalPotion(enemy.PositionX, enemy.PositionY, enemy.VelocityX, enemy.VelocityY, ShootDirection.Normal);
        //Potion Type
        potion.ShotType = Shot.Type.PotionEnemy;
        potion.Animator.Play("AttackProjectile");
        _shotList.Add(potion);
    }

    /// <summary>
    /// The fireball takes the boss's position but forces NormalGravity and FacesRight to true and
    /// zeroes its velocity, whatever the boss is doing. It starts stationary in the Charging state.
    /// </summary>
    private void CreateDashFireBallPrius(Boss prius)
    {
        Shot fireBall = null;
        fireBall = new Shot(prius.Animator, prius.FacesRight, prius.NormalGravity, prius.PositionX, prius.PositionY);
        fireBall.NormalGravity = true;
        fireBall.FacesRight = true;
        fireBall.ShotType = Shot.Type.DashFireBallPrius;
        fireBall.Animator.Play("5DashGunpowder");
        fireBall.ShotState = Shot.State.Charging;
        fireBall.VelocityX = 0;
        fireBall.VelocityY = 0;
        _shotList.Add(fireBall);
    }

    /// <summary>
    /// Aims a potion from the boss's PotionX/PotionY toward the player. The X gap is scaled by 3
    /// and the Y gap by 0.7: a player 200 to the right and 50 higher in Y gives a velocity of (600,
    /// 35).
    /// </summary>
    private void CreatePotionEnemyPrius(ShadowDemonPrince prius)
    {
        Shot potion = null;
        potion = new Shot(prius.Animator, prius.FacesRight, prius.NormalGravity, 0, 0);
        potion.InitializeNormalPotion(prius.PotionX, prius.PotionY, prius.VelocityX, prius.VelocityY, ShootDirection.Normal);
        potion.ShotType = Shot.Type.PotionEnemy;
        potion.Animator.Play("AttackProjectile");
        // These velocity assignments come after InitializeNormalPotion, so the aimed values are
        // the ones left on the shot.
        potion.VelocityX = (_player.PositionX - prius.PotionX) * 3;
        potion.VelocityY = (_player.PositionY - prius.PotionY) * 0.7f;
        _shotList.Add(potion);
    }

    /// <summary>
    /// Throws an axe that spawns 10 units from the enemy's centre toward its gravity side. It flies
    /// level at the player's walking speed in the facing direction.
    /// </summary>
    private void CreateAxe(Enemy enemy)
    {
        float axePositionX = enemy.PositionX;
        float axePositionY = enemy.PositionY;
        // Under normal gravity the offset is +10 in Y; when gravity is flipped it is mirrored to
        // -10.
        if (enemy.NormalGravity) axePositionY += 10;
        else axePositionY -= 10;
        Shot axe = new Shot(enemy.Animator, enemy.FacesRight, enemy.NormalGravity, axePositionX, axePositionY);
        axe.ShotType = Shot.Type.Axe;
        axe.ShotState = Shot.State.Normal;
        if (enemy.FacesRight) axe.VelocityX = Player.MOVE_VELOCITY;
        else axe.VelocityX = -Player.MOVE_VELOCITY;
        if (enemy.NormalGravity) axe.VelocityY = 0;
        else axe.VelocityY = -0;
        axe.UseNotCenteredShot = false;
        axe.Animator.Play("Attack Projectile");
        _shotList.Add(axe);
    }

    /// <summary>
    /// Clears a nine-tile strip centred on the worm's current tile, across its direction of travel.
    /// The current tile comes from LinesToFollow[ActualTile] as an [x, y] pair. When the worm is
    /// not moving up or down, the strip runs from y+4 to y-4 in its column. For example, a worm at
    /// tile (10, 5) clears (10, 9) down to (10, 1). When moving up or down, the strip runs from x+4
    /// to x-4 in its row instead.
    /// </summary>
    private void ManageBreakingWallsWorm(Worm enemy)
    {
        int tileXActual = enemy.LinesToFollow[enemy.ActualTile][0];
        int tileYActual = enemy.LinesToFollow[enemy.ActualTile][1];
        if (enemy.DirectionOfFlightNow != Worm.DirectionOfFlight.up && enemy.DirectionOfFlightNow != Worm.DirectionOfFlight.down)  //Horizontal
        {
            bool anyBreak = false;
            // The strip is swept three times, once per layer name ("MakeUp", "Platfs",
            // "WormBreaks"). Only the ninth call of each sweep passes build = true, so the tile
            // map is rebuilt once per layer rather than after every tile.
            CheckAndBreakPlatfs(tileXActual, tileYActual + 4, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual + 3, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual + 2, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual + 1, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual - 1, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual - 2, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual - 3, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual - 4, "MakeUp", true, makeUpInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual + 4, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual + 3, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual + 2, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual + 1, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual - 1, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual - 2, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual - 3, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual - 4, "Platfs", true, wormBreaksInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual + 4, "WormBreaks", false, wormBreaksInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual + 3, "WormBreaks", false, wormBreaksInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual + 2, "WormBreaks", false, wormBreaksInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual + 1, "WormBreaks", false, wormBreaksInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual, "WormBreaks", false, wormBreaksInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual - 1, "WormBreaks", false, wormBreaksInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual - 2, "WormBreaks", false, wormBreaksInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual - 3, "WormBreaks", false, wormBreaksInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual - 4, "WormBreaks", true, wormBreaksInt);
        }
        else
        {
            bool anyBreak = false;
            // Vertical travel mirrors the sweep above across the row, keeping the same layer order
            // and rebuilding only on the last tile of each layer.
            CheckAndBreakPlatfs(tileXActual + 4, tileYActual, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual + 3, tileYActual, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual + 2, tileYActual, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual + 1, tileYActual, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual, tileYActual, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual - 1, tileYActual, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual - 2, tileYActual, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual - 3, tileYActual, "MakeUp", false, makeUpInt);
            CheckAndBreakPlatfs(tileXActual - 4, tileYActual, "MakeUp", true, makeUpInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual + 4, tileYActual, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual + 3, tileYActual, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual + 2, tileYActual, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual + 1, tileYActual, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual - 1, tileYActual, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual - 2, tileYActual, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual - 3, tileYActual, "Platfs", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual - 4, tileYActual, "Platfs", true, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual + 4, tileYActual, "WormBreaks", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual + 3, tileYActual, "WormBreaks", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual + 2, tileYActual, "WormBreaks", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual + 1, tileYActual, "WormBreaks", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual, tileYActual, "WormBreaks", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual - 1, tileYActual, "WormBreaks", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual - 2, tileYActual, "WormBreaks", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual - 3, tileYActual, "WormBreaks", false, wormBreaksInt);
            anyBreak |= CheckAndBreakPlatfs(tileXActual - 4, tileYActual, "WormBreaks", true, wormBreaksInt);
        }
    }

    /// <summary>
    /// Checks one tile by its numeric layer index, where -1 means empty. If a tile is present, it
    /// clears it by layer name and adds an explosion object at the tile's world position. Tile (3,
    /// 7) puts the explosion at (3*TILE_SIZE, 7*TILE_SIZE). Returns true only when a tile was
    /// cleared.
    /// </summary>
    private bool CheckAndBreakPlatfs(int startX, int startY, string layerName, bool build, int layer)
    {
        bool anyBreak = false;
        int tileGround = TileMap.GetTile(startX, startY, layer);
        if (tileGround != -1)
        {
            // Setting -1 through SetTile empties the cell by name, while the presence check above
            // used the numeric layer index.
            SetTile(startX, startY, layerName, -1, false);
            anyBreak = true;
            //ExplosionBreak
            StageObject breakTile = new StageObject(new Vector2(startX * TILE_SIZE, startY * TILE_SIZE), StageObject.ObjectType.tileExplosion);
            _objectList.Add(breakTile);
        }
        // The rebuild runs whenever build is true, even if nothing was cleared on this tile or
        // earlier in the sweep. The changes from the whole strip therefore take effect on the last
        // call.
        if (build)
        {
            TileMap.Build();
        }
        return anyBreak;
    }

    /// <summary>
    /// Sprays three or four blood shots from the same point with the same vertical speed of 250
    /// toward the gravity side. Their horizontal speeds are evenly spaced 75 apart. The four-shot
    /// set (50, 125, 200, 275) and the three-shot set (87.5, 162.5, 237.5) share the midpoint
    /// 162.5, so both sprays are centred on the same distance.
    /// </summary>
    private void CreateBloodAndBones(Enemy enemy, bool shot4)
    {
        if (shot4)
        {
            Shot proyectile = null;
            Shot proyectile2 = null;
            Shot proyectile3 = null;
            Shot proyectile4 = null;
            // Create1BloodShot replaces the argument with a new Shot, so the null locals are only
            // placeholders; the returned value is what gets used.
            proyectile = Create1BloodShot(enemy, proyectile);
            proyectile2 = Create1BloodShot(enemy, proyectile2);
            proyectile3 = Create1BloodShot(enemy, proyectile3);
            proyectile4 = Create1BloodShot(enemy, proyectile4);
            // The X signs follow facing: a left-facing enemy sends every shot toward negative X.
            if (!enemy.FacesRight)
            {
                proyectile.VelocityX = -50;
                proyectile2.VelocityX = -125;
                proyectile3.VelocityX = -200;
                proyectile4.VelocityX = -275;
            }
            else
            {
                proyectile.VelocityX = 50;
                proyectile2.VelocityX = 125;
                proyectile3.VelocityX = 200;
                proyectile4.VelocityX = 275;
            }
            // The Y sign follows the enemy's gravity, so the spray always heads toward the enemy's
            // gravity side.
            if (enemy.NormalGravity)
            {
                proyectile.VelocityY = 250;
                proyectile2.VelocityY = 250;
                proyectile3.VelocityY = 250;
                proyectile4.VelocityY = 250;
            }
            else
            {
                proyectile.VelocityY = -250;
                proyectile2.VelocityY = -250;
                proyectile3.VelocityY = -250;
                proyectile4.VelocityY = -250;
            }
            _shotList.Add(proyectile);
            _shotList.Add(proyectile2);
            _shotList.Add(proyectile3);
            _shotList.Add(proyectile4);
        }
        else
        {
            // The three-shot variant uses the same 75 spacing, shifted so its middle shot matches
            // the four-shot spray's centre.
            Shot proyectile = null;
            Shot proyectile2 = null;
            Shot proyectile3 = null;
            proyectile = Create1BloodShot(enemy, proyectile);
            proyectile2 = Create1BloodShot(enemy, proyectile2);
            proyectile3 = Create1BloodShot(enemy, proyectile3);
            if (!enemy.FacesRight)
            {
                proyectile.VelocityX = -87.5f;
                proyectile2.VelocityX = -162.5f;
                proyectile3.VelocityX = -237.5f;
            }
            else
            {
                proyectile.VelocityX = 87.5f;
                proyectile2.VelocityX = 162.5f;
                proyectile3.VelocityX = 237.5f;
            }
            if (enemy.NormalGravity)
            {
                proyectile.VelocityY = 250;
                proyectile2.VelocityY = 250;
                proyectile3.VelocityY = 250;
            }
            else
            {
                proyectile.VelocityY = -250;
                proyectile2.VelocityY = -250;
                proyectile3.VelocityY = -250;
            }
            _shotList.Add(proyectile);
            _shotList.Add(proyectile2);
            _shotList.Add(proyectile3);
        }
    }

    /// <summary>
    /// Builds one blood projectile placed 35 ahead of the enemy in its facing direction and 29
    /// toward its gravity side. The incoming shot is never read; a new Shot is always returned.
    /// Velocity is left for the caller to set.
    /// </summary>
    private Shot Create1BloodShot(Enemy enemy, Shot shot)
    {
        float xBloodPosition = enemy.PositionX;
        float yBloodPosition = enemy.PositionY;
        if (enemy.FacesRight)
        {
            xBloodPosition += 35;
        }
        else
        {
            xBloodPosition -= 35;
        }
        if (enemy.NormalGravity)
        {
            yBloodPosition += 29;
        }
        else
        {
            yBloodPosition -= 29;
        }
        shot = new Shot(enemy.Animator, enemy.FacesRight, enemy.NormalGravity, xBloodPosition, yBloodPosition);
        shot.ShotType = Shot.Type.BloodAndBones;
        shot.ShotState = Shot.State.Normal;
        shot.Animator.Play("AttackingBProjectileLoop");
        // On stage 5 the projectile is flagged ShotHard; other stages leave the flag as the
        // constructor set it.
        if (_stageNumber == 5)
            shot.ShotHard = true;
        return shot;
    }

    /// <summary>
    /// Launches a fast cloud from 83 ahead of the enemy and 21 away from its gravity side. It moves
    /// at 400 in the facing direction and 100 away from the gravity side, so it drifts slightly as
    /// it travels.
    /// </summary>
    private void CreateGreenCloud(Enemy enemy)
    {
        float xShotPosition = enemy.PositionX;
        float yShotPosition = enemy.PositionY;
        if (enemy.FacesRight)
        {
            xShotPosition += 83;
        }
        else
        {
            xShotPosition -= 83;
        }
        if (enemy.NormalGravity)
        {
            yShotPosition -= 21;
        }
        else
        {
            yShotPosition += 21;
        }
        Shot shot = new Shot(enemy.Animator, enemy.FacesRight, enemy.NormalGravity, xShotPosition, yShotPosition);
        shot.ShotType = Shot.Type.GreenCloud;
        shot.ShotState = Shot.State.Normal;
        if (!enemy.FacesRight)
        {
            shot.VelocityX = -400;
        }
        else
        {
            shot.VelocityX = 400;
        }
        if (enemy.NormalGravity)
        {
            shot.VelocityY = -100;
        }
        else
        {
            shot.VelocityY = 100;
        }
        // As with the blood shots, stage 5 marks the cloud ShotHard.
        if (_stageNumber == 5)
            shot.ShotHard = true;
        shot.Animator.Play("AttackingAProjectile");
        _shotList.Add(shot);
    }

    /// <summary>
    /// Spits from the enemy's centre at 300 in the facing direction and 100 toward the gravity
    /// side, giving a shallow angle.
    /// </summary>
    private void CreateZombieVomit(Enemy enemy)
    {
        float xShotPosition = enemy.PositionX;
        float yShotPosition = enemy.PositionY;
        Shot shot = new Shot(enemy.Animator, enemy.FacesRight, enemy.NormalGravity, xShotPosition, yShotPosition);
        shot.ShotType = Shot.Type.Vomit;
        shot.ShotState = Shot.State.Normal;
        if (enemy.FacesRight)
        {
            shot.VelocityX = 300;
        }
        else
        {
            shot.VelocityX = -300;
        }
        if (enemy.NormalGravity)
        {
            shot.VelocityY = 100;
        }
        else
        {
            shot.VelocityY = -100;
        }
        shot.UseNotCenteredShot = true;
        shot.Animator.Play("CAttackingSpitProjectileLoop");
        _shotList.Add(shot);
    }

    /// <summary>
    /// Fires from 6 ahead and 11 toward the gravity side. The equal speeds of 100 on both axes give
    /// a 45-degree diagonal, mirrored by facing and gravity.
    /// </summary>
    private void CreateBloodMonsterArrow(Enemy enemy)
    {
        float xShotPosition = enemy.PositionX;
        if (enemy.FacesRight)
        {
            xShotPosition += 6;
        }
        else
        {
            xShotPosition -= 6;
        }
        // yAdd flips to -11 with inverted gravity so the spawn point stays on the same side of the
        // body relative to its floor.
        float yAdd = 11;
        if (!enemy.NormalGravity)
        {
            yAdd = -11;
        }
        Shot shot = new Shot(enemy.Animator, enemy.FacesRight, enemy.NormalGravity, xShotPosition, enemy.PositionY + yAdd);
        shot.ShotType = Shot.Type.BloodMonsterArrow;
        shot.ShotState = Shot.State.Normal;
        if (enemy.FacesRight)
        {
            shot.VelocityX = 100;
        }
        else
        {
            shot.VelocityX = -100;
        }
        if (enemy.NormalGravity)
        {
            shot.VelocityY = 100;
        }
        else
        {
            shot.VelocityY = -100;
        }
        shot.UseNotCenteredShot = false;
        shot.Animator.Play("Projectile45Up");
        _shotList.Add(shot);
    }

    /// <summary>
    /// Aims at the player's current position with a fixed speed of 100. It takes the difference
    /// vector, divides by its length to get a unit direction, then scales by 100. A player 30 to
    /// the right and 40 away in Y gives length 50 and velocity (60, 80). If the two positions
    /// coincide, the length is 0 and both parts become NaN.
    /// </summary>
    private void CreateEyeLaser(Enemy enemy)
    {
        Shot shot = new Shot(enemy.Animator, enemy.FacesRight, enemy.NormalGravity, enemy.PositionX, enemy.PositionY);
        shot.ShotType = Shot.Type.EyeLaser;
        shot.ShotState = Shot.State.Normal;
        shot.VelocityX = _player.PositionX - enemy.PositionX;
        shot.VelocityY = _player.PositionY - enemy.PositionY;
        float resultado = shot.VelocityX * shot.VelocityX;
        resultado += shot.VelocityY * shot.VelocityY;
        resultado = (float)Math.Sqrt(resultado);
        shot.VelocityX /= resultado;
        shot.VelocityY /= resultado;
        shot.VelocityX *= 100;
        shot.VelocityY *= 100;
        shot.UseNotCenteredShot = true;
        shot.Animator.Play("Projectile");
        _shotList.Add(shot);
    }

    /// <summary>
    /// Sends an ice ball sideways at 100 toward the player, judged only by X. When the X positions
    /// are equal it goes right. VelocityY is not set here.
    /// </summary>
    private void CreateIceBallYeti(Enemy enemy)
    {
        Shot shot = new Shot(enemy.Animator, enemy.FacesRight, enemy.NormalGravity, enemy.PositionX, enemy.PositionY);
        shot.ShotType = Shot.Type.IceBallYeti;
        shot.ShotState = Shot.State.Normal;
        if (enemy.PositionX > _player.PositionX)
        {
            shot.VelocityX = -100;
        }
        else
        {
            shot.VelocityX = 100;
        }
        shot.UseNotCenteredShot = true;
        shot.Animator.Play("AttackingAProjectileLoop");
        _shotList.Add(shot);
    }

    /// <summary>
    /// Drops an ice spike that moves 100 away from the enemy's gravity side and drifts sideways.
    /// </summary>
    private void CreateIceSpikeFromCloud(Enemy enemy)
    {
        System.Random rand = new System.Random();
        float xIceSpikePosition = enemy.PositionX;
        float yIceSpikePosition = enemy.PositionY;
        Shot shot = new Shot(enemy.Animator, enemy.FacesRight, enemy.NormalGravity, xIceSpikePosition, yIceSpikePosition);
        shot.ShotType = Shot.Type.IceSpike;
        shot.ShotState = Shot.State.Normal;
        shot.Animator.Play("ProjectileHit");
        if (enemy.NormalGravity)
        {
            shot.VelocityY = -100;
        }
        else
        {
            shot.VelocityY = 100;
        }
        // The normal version aims by doubling the horizontal gap: a player 50 to the right gives
        // VelocityX 100.
        if (!enemy.HardVersion)
        {
            shot.VelocityX = (_player.PositionX - enemy.PositionX) * 2;
        }
        else
        {
            // The hard version uses NextDouble in [0, 1) minus 0.3, giving [-0.3, 0.7). The sign
            // is flipped when the player is to the left. After scaling by 400, the spike drifts up
            // to 280 toward the player or up to 120 away from them.
            float random = 0;
            if (_player.PositionX - enemy.PositionX > 0)
            {
                random = (float)rand.NextDouble() - 0.3f;
            }
            else
            {
                random = -((float)rand.NextDouble() - 0.3f);
            }
            shot.VelocityX = random * 400;
        }
        _shotList.Add(shot);
    }

    /// <summary>
    /// Drops a banana pickup at the NPC's position into _objectList.
    /// </summary>
    private void AddBanana(NPC npc)
    {
        StageObject stageObject = new StageObject(new Vector2(npc.PositionX, npc.PositionY), StageObject.ObjectType.item_banana);
        _objectList.Add(stageObject);
    }

    /// <summary>
    /// Updates parallax only for objects where at least one parallax factor is not -1. Objects with
    /// -1 on both axes are skipped. Camera position and camera gravity are passed so each object
    /// can place itself.
    /// </summary>
    private void UpdateParallaxObjects(float deltaTime)
    {
        for (int i = 0; i < _objectList.Count; i++)
        {
            StageObject stageObject = _objectList[i];
            if (stageObject.ParallaxXFactor != -1 || stageObject.ParallaxYFactor != -1)
            {
                stageObject.UpdateParallax(deltaTime, _gameCam, _cameraNormalGravity);
            }
        }
    }

    /// <summary>
    /// Refreshes the HUD each call in a fixed order: lazy HUD creation, boss HUD, life number,
    /// score, hearts, weapons and crystals. It then positions the panels against the camera.
    /// </summary>
    void UpdateHUD()
    {
        if (_createHud) CreateHud();
        //Boss HUD
        if (_initializeHudBoss)
        {
            // The flag is cleared before InitializeHudBoss, so the boss HUD is set up only once
            // per request.
            _initializeHudBoss = false;
            InitializeHudBoss();
        }
        if (_bossActive)
        {
            UpdateHudBoss();
        }
        else
        {
            DeactivateHudBoss();
        }

        // Single wrap mode keeps the life number on the chosen frame instead of playing through
        // the clip.
        _hudLifeNumber.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Single;
        if (!_player.InfinityLifes)
        {
            // Frames are zero-based: one remaining life shows frame 0, three lives show frame 2.
            // Frame 10 is used for infinite lives.
            _hudLifeNumber.SetFrame(_player.SuperLifeCounter.CurrentLifes - 1);
        }
        else
        {
            _hudLifeNumber.SetFrame(10);
        }
        UpdateHUDScore();
        //Hearts
        if (Player.MAX_LIFES > 5 && _heartArrayEmpty == null)
        {
            GameObject hudHeartPositionEmpty = GameObject.Find("HudLifeCounterEmptyPosition");
            _heartArrayEmpty = new tk2dSprite[1];
            _heartArrayEmpty[0] = hudHeartPositionEmpty.GetComponent<tk2dSprite>();
            // Places the empty-heart sprite at the HUD's position, 0.01 closer in Z, and parents
            // it to the HUD so it moves with it.
            _heartArrayEmpty[0].transform.position = new Vector3(_hud.transform.position.x, _hud.transform.position.y, _hud.transform.position.z - 0.01f);
            _heartArrayEmpty[0].transform.SetParent(_hud.transform);
            _heartArrayEmpty[0].gameObject.SetActive(true);
            CreateHeartArray();
            
        }
        // The first CurrentLifes hearts are shown and the rest up to MaxLifes are hidden.
        // _heartArray needs at least MaxLifes entries or this indexing throws.
        for (int i = 0; i < _player.LifeCounter.CurrentLifes; i++)
        {
            _heartArray[i].gameObject.SetActive(true);
        }
        for (int i = _player.LifeCounter.CurrentLifes; i < _player.LifeCounter.MaxLifes; i++)
        {
            _heartArray[i].gameObject.SetActive(false);
        }
        UpdateWeaponsAndCrystals();
        if (_cameraNormalGravity)
        {
            // Under normal camera gravity, the HUD sits 8 below the top edge and the speedrun
            // timer 16 lower. The completion panel sits at the bottom, raised by half its sprite
            // height plus 8 so the whole sprite stays in view.
            _hud.transform.position = new Vector3(_gameCam.transform.position.x, _gameCam.transform.position.y + _gameCam.nativeResolutionHeight / 2 - 8, -0.3f);
            _speedrunTimer.transform.parent.position = new Vector3(_gameCam.transform.position.x, _gameCam.transform.position.y + _gameCam.nativeResolutionHeight / 2 - 8 - 16, -0.3f);
            _completionist.transform.parent.position = new Vector3(_gameCam.transform.position.x, _gameCam.transform.position.y - _gameCam.nativeResolutionHeight / 2 + _completionist.CurrentSprite.GetBounds().size.y / 2 + 8, -0.3f);
        }
        else
        {
            // With the camera flipped, the same layout is mirrored: HUD and timer go to the bottom
            // edge and the completion panel goes to the top.
            _hud.transform.position = new Vector3(_gameCam.transform.position.x, _gameCam.transform.position.y - _gameCam.nativeResolutionHeight / 2 + 8, -0.3f);
            _speedrunTimer.transform.parent.position = new Vector3(_gameCam.transform.position.x, _gameCam.transform.position.y - _gameCam.nativeResolutionHeight / 2 + 8 + 16, -0.3f);
            _completionist.transform.parent.position = new Vector3(_gameCam.transform.position.x, _gameCam.transform.position.y + _gameCam.nativeResolutionHeight / 2 - _completionist.CurrentSprite.GetBounds().size.y / 2 - 8, -0.3f);
        }
    }

    /// <summary>
    /// Picks the fairy portrait and the selected-weapon sprites, turns on unlocked weapon icons,
    /// and shows crystals on stage 4.
    /// </summary>
    private void UpdateWeaponsAndCrystals()
    {
        //HEAD AND WEAPON FAIRY
        if (_fairy != null)
        {
            _hudFairy.gameObject.SetActive(true);
            // The fairy sprite follows a priority: charged beats tired, and tired beats normal.
            // The charged look needs both the Charging state and ChargeShot above
            // SECONDS_WAIT_FOR_BOSS. The tired look appears once any continue has been used.
            if (_fairy.State == Fairy.StateFairy.Charging && _fairy.ChargeShot > SECONDS_WAIT_FOR_BOSS)
            {
                _hudFairy.SetSprite("hud_fay_charged");
            }
            else if (continuesUsed > 0)
            {
                _hudFairy.SetSprite("hud_fay_tired");
            }
            else
            {
                _hudFairy.SetSprite("hud_fay_normal");
            }
        }
        else if (_fairy == null)
        {
            _hudFairy.gameObject.SetActive(false);
        }
        //Weapon selected
        if (_player.AttackState == Player.AttackStates.Potion)
        {
            _hudWeaponSelected.SetSprite("hud_potion_selected_a");
            _hudHead.SetSprite("hud_potionmaster_a");
        }
        else if (_player.AttackState == Player.AttackStates.Lightning)
        {
            _hudWeaponSelected.SetSprite("hud_potion_selected_b");
            _hudHead.SetSprite("hud_potionmaster_b");
        }
        else if (_player.AttackState == Player.AttackStates.IceFire)
        {
            _hudWeaponSelected.SetSprite("hud_potion_selected_c");
            _hudHead.SetSprite("hud_potionmaster_c");
        }
        else if (_player.AttackState == Player.AttackStates.Dash)
        {
            _hudWeaponSelected.SetSprite("hud_potion_selected_d");
            _hudHead.SetSprite("hud_potionmaster_d");
        }
        // The thresholds stack: HaveWeapon 2 turns on both the lightning and fire/ice icons. This
        // method only ever turns them on, never off.
        if (_player.HaveWeapon >= 1)
        {
            _hudLightning.gameObject.SetActive(true);
        }
        if (_player.HaveWeapon >= 2)
        {
            _hudFireIce.gameObject.SetActive(true);
        }
        if (_player.HaveWeapon >= 3)
        {
            _hudBlood.gameObject.SetActive(true);
        }
        //Crystals
        if (_stageNumber == 4)
        {
            if (!_bossActive)
            {
                if (item1)
                {
                    _hudCrystal1.gameObject.SetActive(true);
                }
                if (item2)
                {
                    _hudCrystal2.gameObject.SetActive(true);
                }
                if (item3)
                {
                    _hudCrystal3.gameObject.SetActive(true);
                }
                if (item4)
                {
                    _hudCrystal4.gameObject.SetActive(true);
                }
                if (item1 || item2 || item3 || item4)
                {
                    _hudFrameCrystals.gameObject.SetActive(true);
                }
            }
            else
            {
                _hudCrystal1.gameObject.SetActive(false);
                _hudCrystal2.gameObject.SetActive(false);
                _hudCrystal3.gameObject.SetActive(false);
                _hudCrystal4.gameObject.SetActive(false);
                _hudFrameCrystals.gameObject.SetActive(false);
            }
        }
    }

}
