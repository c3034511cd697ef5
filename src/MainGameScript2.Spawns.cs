/*
 * Turns pending spawn records into live enemies and level markers once the camera is close enough,
 * and removes each record as it is used. Spawns walks _spawns from the end, skips ordinary enemies
 * while a boss or mid-boss is active, builds an Enemy for the record's type, adjusts it, and adds
 * it to _enemyList. Records of type Others go to SpawnOthers, which saves positions into fields,
 * the player or the door table, or changes tiles. The Slime, EyeWall and BloodMonster helpers
 * place those enemies from the record's flags. Worm and FireFly get a tile path from
 * CheckLinesToFollow and CheckForNeighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.enemies;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class MainGameScript2 : MonoBehaviour
{
    /// <summary>
    /// Handles each pending record once per call. Records that are out of range or held back by a
    /// boss stay in _spawns and are checked again on a later call.
    /// </summary>
    private void Spawns()
    {
        if (_spawns.Count > 0)
        {
            // The loop walks backwards, so removing the current record at the end of the body
            // leaves the lower, unvisited indices where they are. Several records that are all in
            // range therefore fire in reverse list order.
            for (var i = _spawns.Count - 1; i >= 0; i--)
            {
                
                var actualSpawn = _spawns[i];
                var spawnPosition = _spawns[i].startPosition;
                    // While either boss flag is set, only Others records and records flagged
                    // spawnNow get through. Every other enemy waits in the list until both flags
                    // are false.
                    if ((_midBossActive || _bossActive) && actualSpawn.type != Character.Type.Others && !actualSpawn.spawnNow)
                {
                    continue;
                }
                        // Others and spawnNow records fire at once. Any other record needs both
                        // axes within 330 units of the camera. Example: with the camera at (1000,
                        // 500), a record at (1250, 600) gives dx 250 and dy 100, so it spawns. A
                        // record at (1400, 500) gives dx 400, so it waits.
                        if (actualSpawn.type == Character.Type.Others || actualSpawn.spawnNow || (Math.Abs(actualCameraX - spawnPosition.x) < 330f && Math.Abs(actualCameraY - spawnPosition.y) < 330f))
                {
                    var type = actualSpawn.type;
                    var facingRight = actualSpawn.facingRight;
                    // auxEnemy stays null for Others and for any type with no case here. The build
                    // block is then skipped, but the record is still removed below.
                    Enemy auxEnemy = null;
                    switch (type)
                    {
                        case Character.Type.Others:
                            SpawnOthers(actualSpawn);
                            break;

                        case Character.Type.Shadow:
                            auxEnemy = new Shadow(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.SpawnNow = actualSpawn.spawnNow;
                            // This Climbing state is replaced by BeingInvoked after the switch and
                            // then set back to Climbing by the same string check.
                            if (actualSpawn.spawnStringType == "stupidShadow")
                            {
                                ((Shadow)auxEnemy).StupidShadow = true;
                                auxEnemy.EnemyState = Enemy.State.Climbing;
                            }
                            break;

                        case Character.Type.FlyingCrow:
                            auxEnemy = new Crow(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.SpawnNow = actualSpawn.spawnNow;
                            break;

                        case Character.Type.Snake:
                            auxEnemy = new Snake(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.SpawnNow = actualSpawn.spawnNow;
                            break;

                        // Spider and ClimbingSpider both build a Spider. The two types differ only
                        // through CharacterType, which is set after the switch.
                        case Character.Type.Spider:
                            auxEnemy = new Spider(spawnPosition.x, spawnPosition.y, facingRight, true);
                            break;

                        case Character.Type.ClimbingSpider:
                            auxEnemy = new Spider(spawnPosition.x, spawnPosition.y, facingRight, true);
                            break;

                        case Character.Type.SnowWolf:
                            auxEnemy = new SnowWolf(spawnPosition.x, spawnPosition.y, facingRight, true);
                            break;

                        case Character.Type.Yeti:
                            auxEnemy = new Yeti(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 2;
                            break;

                        case Character.Type.FireHead:
                            auxEnemy = new FireHead(spawnPosition.x, spawnPosition.y, facingRight, true);
                            break;

                        case Character.Type.LittleCloud:
                            // The last constructor argument is false here and true for DarkCloud,
                            // which also sets HardVersion.
                            auxEnemy = new LittleCloud(spawnPosition.x, spawnPosition.y, facingRight, true, false);
                            break;

                        case Character.Type.DarkCloud:
                            auxEnemy = new LittleCloud(spawnPosition.x, spawnPosition.y, facingRight, true, true);
                            auxEnemy.HardVersion = true;
                            break;

                        case Character.Type.FireGolem:
                            auxEnemy = new FireGolem(spawnPosition.x, spawnPosition.y, facingRight, true);
                            break;

                        case Character.Type.Slime:
                            auxEnemy = new Slime(spawnPosition.x, spawnPosition.y, facingRight, true);
                            // SetSlimeProperties runs before CharacterType is set. It reads only
                            // the record's flags and the enemy's position and facing.
                            SetSlimeProperties(auxEnemy, actualSpawn);
                            auxEnemy.EnemyCanBeFrozen = true;
                            break;
                        case Character.Type.SlimeNoJump:
                            auxEnemy = new Slime(spawnPosition.x, spawnPosition.y, facingRight, true);
                            SetSlimeProperties(auxEnemy, actualSpawn);
                            auxEnemy.EnemyCanBeFrozen = true;
                            // SlimeNoJump is built the same way as Slime, with EasyVersion added.
                            auxEnemy.EasyVersion = true;
                            break;
                        case Character.Type.Bat:
                            auxEnemy = new Bat(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.EnemyCanBeFrozen = true;
                            break;

                        case Character.Type.ZombieRun:
                            auxEnemy = new Zombie(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.EnemyCanBeFrozen = true;
                            break;

                        case Character.Type.ZombieHard:
                            auxEnemy = new Zombie(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 2;
                            auxEnemy.EnemyCanBeFrozen = true;
                            break;

                        case Character.Type.ZombieVomit:
                            auxEnemy = new Zombie(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.EnemyCanBeFrozen = true;
                            break;
                        case Character.Type.ZombieFire:
                            auxEnemy = new Zombie(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.EnemyCanBeFrozen = true;
                            break;
                        case Character.Type.EyeWall:
                            auxEnemy = new EyeWall(spawnPosition.x, spawnPosition.y, facingRight, true);
                            // SetEyeWallProperties moves the enemy by a few units from its
                            // constructed position, based on the record's flip and rotation flags.
                            SetEyeWallProperties(auxEnemy, actualSpawn);
                            auxEnemy.EnemyCanBeFrozen = true;
                            auxEnemy.HitsToDie = 2;
                            break;

                        case Character.Type.BloodMonster:
                            auxEnemy = new BloodMonster(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.EnemyCanBeFrozen = true;
                            auxEnemy.HitsToDie = 3;
                            // This call replaces the constructed position with offsets from the
                            // record's start position, so it must come after construction.
                            SetBloodMonsterProperties(auxEnemy, actualSpawn);
                            break;

                        case Character.Type.Ghost:
                            // IDoSines is the inverse of the record's flippedY flag, so a record
                            // flipped on Y gives a Ghost without IDoSines.
                            auxEnemy = new Ghost(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 3;
                            auxEnemy.EnemyCanBeFrozen = true;
                            ((Ghost)auxEnemy).IDoSines = !actualSpawn.flippedY;
                            break;
                        case Character.Type.HellHorse:
                            auxEnemy = new HellHorse(spawnPosition.x, spawnPosition.y, facingRight, true, false);
                            auxEnemy.HitsToDie = 5;
                            break;
                        case Character.Type.HellDarkHorse:
                            auxEnemy = new HellHorse(spawnPosition.x, spawnPosition.y, facingRight, true, true);
                            auxEnemy.HardVersion = true;
                            auxEnemy.HitsToDie = 5;
                            break;
                        case Character.Type.Worm:
                            auxEnemy = new Worm(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 2;
                            auxEnemy.SpawnNow = actualSpawn.spawnNow;
                            break;
                        case Character.Type.Turtle:
                            auxEnemy = new Turtle(spawnPosition.x, spawnPosition.y, facingRight, true);
                            break;
                        case Character.Type.DarkDragon:
                            auxEnemy = new DragonHead(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 5;
                            // SpawnNow is forced true here whatever the record says. Further
                            // DarkDragon setup runs after the switch.
                            auxEnemy.SpawnNow = true;
                            break;
                        case Character.Type.SpikeShield:
                            auxEnemy = new SpikeShield(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 2;
                            break;
                        case Character.Type.SpearShadow:
                            auxEnemy = new SpearShadow(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 2;
                            break;
                        case Character.Type.SwordShadow:
                            auxEnemy = new SwordShadow(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 2;
                            break;
                        case Character.Type.Jumper:
                            auxEnemy = new Jumper(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 2;
                            break;
                        case Character.Type.MirrorPlayer:
                            auxEnemy = new MirrorPlayer(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 2;
                            break;
                        case Character.Type.FireFly:
                            auxEnemy = new FireFly(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 2;
                            // FireFly also forces SpawnNow and gets its tile path after the
                            // switch, as Worm does.
                            auxEnemy.SpawnNow = true;
                            break;
                        case Character.Type.Invisible:
                            auxEnemy = new Invisible(spawnPosition.x, spawnPosition.y, facingRight, true);
                            break;
                        case Character.Type.Nesyks:
                            auxEnemy = new Nesyks(spawnPosition.x, spawnPosition.y, facingRight, true);
                            auxEnemy.HitsToDie = 3;
                            break;
                    }

                    if (auxEnemy != null)
                    {
                        auxEnemy.CharacterType = type;
                        // Stores the stage number with the record's original start position, not
                        // the position the property helpers may have moved.
                        auxEnemy.EnemyStageAndPosition = new StageAndPosition(_stageNumberStatic, new MyVector2(actualSpawn.startPosition));
                        // Every built enemy starts as BeingInvoked. This also overwrites states
                        // set inside the switch, and the string checks below restore Climbing for
                        // the two shadow variants.
                        auxEnemy.EnemyState = Enemy.State.BeingInvoked;
                        if (actualSpawn.spawnStringType == "stupidShadow")
                        {
                            auxEnemy.EnemyState = Enemy.State.Climbing;
                        }
                        else if (actualSpawn.spawnStringType == "priusShadow")
                        {
                            auxEnemy.EnemyState = Enemy.State.Climbing;
                        }

                        // StateTime restarts at zero along with the state just assigned.
                        auxEnemy.StateTime = 0;
                        // Slime, SlimeNoJump and EyeWall are left out because their orientation
                        // comes from their own gravity setting. Every other enemy gets
                        // NormalGravity false when its Y is below POS_LOWER_WORLD, and true
                        // otherwise.
                        if (auxEnemy.CharacterType != Character.Type.Slime && auxEnemy.CharacterType != Character.Type.SlimeNoJump && auxEnemy.CharacterType != Character.Type.EyeWall)
                        {
                                        
                            if (auxEnemy.PositionY < POS_LOWER_WORLD )
                            {
                                auxEnemy.NormalGravity = false;
                            }
                            else
                            {
                                auxEnemy.NormalGravity = true;
                            }
                        }
                        if (auxEnemy.CharacterType == Character.Type.Worm || auxEnemy.CharacterType == Character.Type.FireFly)
                        {
                            // Only a Worm whose record tag is 9 gets InstantDeath, and SpawnNow is
                            // forced on as well.
                            if (auxEnemy.CharacterType == Character.Type.Worm && actualSpawn.tag == 9)
                            {
                                ((Worm) auxEnemy).InstantDeath = true;
                                auxEnemy.SpawnNow = true;                                
                            }
                            // The path is traced from the record's start position, not from the
                            // enemy's current position.
                            var lineToFollow = CheckLinesToFollow(spawnPosition);
                            if (auxEnemy is Worm)
                            {
                                ((Worm)auxEnemy).LinesToFollow = lineToFollow;
                            }
                            else
                            {
                                ((FireFly)auxEnemy).LinesToFollow = lineToFollow; 
                            }
                            
                        }
                        // The dragon origin is set from the enemy's position. Below
                        // POS_LOWER_WORLD, gravity is turned off and the Y origin is set again 48
                        // lower, so a PositionY of 100 ends as SetOrigY(52, 4). Standing then
                        // replaces BeingInvoked.
                        if (auxEnemy.CharacterType == Character.Type.DarkDragon)
                        {
                            ((DragonHead) auxEnemy).DragonHeadEnemy.SetOrigXForEnemy(auxEnemy.PositionX, 4);
                            ((DragonHead)auxEnemy).DragonHeadEnemy.SetOrigY(auxEnemy.PositionY, 4);
                            auxEnemy.NormalGravity = true;
                            if (auxEnemy.PositionY < POS_LOWER_WORLD)
                            {
                                auxEnemy.NormalGravity = false;
                                ((DragonHead)auxEnemy).DragonHeadEnemy.SetOrigY(auxEnemy.PositionY - 48, 4);
                            }
                            ((DragonHead)auxEnemy).DragonHeadEnemy.ImAnEnemy = true;
                            auxEnemy.EnemyState = Enemy.State.Standing;
                        }

                        // Because of the gate at the top of the loop, only records flagged
                        // spawnNow build enemies during a boss fight. Those enemies are made
                        // movable and easy.
                        if (_bossActive)
                        {
                            auxEnemy.CanMove = true;
                            auxEnemy.EasyVersion = true;
                        }
                        _enemyList.Add(auxEnemy);
                    }
                    // The record is removed whether or not an enemy was built, so each record
                    // fires at most once, including Others markers.
                    _spawns.Remove(actualSpawn);
                }
            }
        }
    }

    /// <summary>
    /// Returns an ordered chain of tile cells on layer lineForEnemiesInt, starting at the tile
    /// under the given world position. The int casts truncate toward zero. For example, with a
    /// TILE_SIZE of 16, (40, 70) maps to tile (2, 4).
    /// </summary>
    private List<int[]> CheckLinesToFollow(Vector2 auxNextSpawn)
    {
        var linesToFollow = new List<int[]>();
        var xTile = (int)(auxNextSpawn.x / TILE_SIZE);
        var yTile = (int)(auxNextSpawn.y / TILE_SIZE);
        var checkStart = TileMap.GetTile(xTile, yTile, lineForEnemiesInt);
        // A value of -1 means there is no tile at the start cell on that layer. The list then
        // comes back empty and no neighbours are searched.
        if (checkStart != -1)
        {
            linesToFollow.Add(new int[2] {xTile, yTile});
            CheckForNeighbours(TileMap, xTile, yTile, linesToFollow);
        }
        return linesToFollow;
    }

    /// <summary>
    /// Scans the 3x3 block around the cell, x column by column and y inner, including the cell
    /// itself, which is already listed. It adds the first unlisted tile, recurses from it, and
    /// returns, so each call extends one chain and does not branch. Example: from (5,5) with tiles
    /// at (6,5) and (7,5), it adds (6,5), then (7,5). At (7,5) only (6,5) is a tile, and it is
    /// already listed, so the search stops. Recursion depth grows with the chain length.
    /// </summary>
    private void CheckForNeighbours(tk2dTileMap layerSpawn, int startX, int startY, List<int[]> linesToFollow)
    {
        for (int x = startX - 1; x <= startX + 1; x++)
        {
            for (int y = startY - 1; y <= startY + 1; y++)
            {

                var newTile = layerSpawn.GetTile(x, y, lineForEnemiesInt);
                var posibleCell = new int[2] { x, y };
                if (newTile != -1 && !ArrayContainsArray(linesToFollow, posibleCell))
                {
                    linesToFollow.Add(new int[2] { x, y });
                    CheckForNeighbours(layerSpawn, x, y, linesToFollow);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Compares both coordinates by value, because List.Contains would compare int[] references.
    /// The scan is linear, so tracing a chain costs time roughly quadratic in its length.
    /// </summary>
    private bool ArrayContainsArray(List<int[]> linesToFollow, int[] posibleCell)
    {
        var contains = false;
        for (int i = 0; i < linesToFollow.Count; i++)
        {
            var auxArray = linesToFollow[i];
            if (auxArray[0] == posibleCell[0] && auxArray[1] == posibleCell[1])

            {
                return true;
            }
        }
        return contains;
    }


    /// <summary>
    /// Sets X to start + 12 when facing left or start + 5 when facing right. Sets Y to start - 11
    /// at or above POS_LOWER_WORLD, or start + 24 below it. Example: a left-facing record at (100,
    /// 200) that is not below the limit ends at (112, 189). Facing comes from the constructor.
    /// </summary>
    private void SetBloodMonsterProperties(Enemy enemy, Spawn spawn)
    {
        if (spawn.startPosition.y >= POS_LOWER_WORLD)
        {
            if (!enemy.FacesRight)
            {
                enemy.PositionX = spawn.startPosition.x + 12;
                enemy.PositionY = spawn.startPosition.y - 11;
            }
            else
            {
                enemy.PositionX = spawn.startPosition.x + 5;
                enemy.PositionY = spawn.startPosition.y - 11; ;
            }
           
        }
        else
        {
            if (!enemy.FacesRight)
            {
                enemy.PositionX = spawn.startPosition.x + 12;
                enemy.PositionY = spawn.startPosition.y + 24;
            }
            else
            {
                enemy.PositionX = spawn.startPosition.x + 5;
                enemy.PositionY = spawn.startPosition.y + 24;
            }
        }
        // Moves the animator right away so the sprite matches the new position, keeping its
        // existing z.
        enemy.Animator.transform.position = new Vector3(enemy.PositionX, enemy.PositionY, enemy.Animator.transform.position.z);
    }

    /// <summary>
    /// Handles all eight flag combinations. Without rotation, gravity is Normal and flippedY
    /// changes nothing: facing left shifts Y by -5, facing right sets FacesRight and shifts X by -3
    /// and Y by -4. With rotation, facingRight changes nothing and FacesRight is false: unflipped
    /// gives TowardsLeft with X -1 and Y -6, flipped gives TowardsRight with X -1 and Y -3.
    /// </summary>
    private void SetEyeWallProperties(Enemy enemy, Spawn spawn)
    {
        var facingRight = spawn.facingRight;
        var flippedY = spawn.flippedY;
        var rotated90 = spawn.rotated90;
        // Every combination is covered below, so this default is always replaced.
        Enemy.Gravity eyeGravity = Enemy.Gravity.Normal;
        if (!facingRight && !flippedY && !rotated90)
        {
            eyeGravity = Enemy.Gravity.Normal;
            enemy.FacesRight = false;
            enemy.PositionY -= 5;
        }
        else if (!facingRight && !flippedY && rotated90)
        {
            eyeGravity = Enemy.Gravity.TowardsLeft;
            enemy.FacesRight = false;
            enemy.PositionY -= 6;
            enemy.PositionX -=1;
        }
        else if (!facingRight && flippedY && !rotated90)
        {
            eyeGravity = Enemy.Gravity.Normal;
            enemy.FacesRight = false;
            enemy.PositionY -= 5;
        }
        else if (!facingRight && flippedY && rotated90)
        {
            eyeGravity = Enemy.Gravity.TowardsRight;
            enemy.FacesRight = false;
            enemy.PositionX -= 1;
            enemy.PositionY -= 3;
        }
        else if (facingRight && !flippedY && !rotated90)
        {
            eyeGravity = Enemy.Gravity.Normal;
            enemy.FacesRight = true;
            enemy.PositionX -= 3;
            enemy.PositionY -= 4;
        }
        else if (facingRight && !flippedY && rotated90)
        {
            eyeGravity = Enemy.Gravity.TowardsLeft;
            enemy.FacesRight = false;
            enemy.PositionY -= 6;
            enemy.PositionX -= 1;
        }
        else if (facingRight && flippedY && !rotated90)
        {
            eyeGravity = Enemy.Gravity.Normal;
            enemy.FacesRight = true;
            enemy.PositionX -= 3;
            enemy.PositionY -= 4;
        }
        else if (facingRight && flippedY && rotated90)
        {
            eyeGravity = Enemy.Gravity.TowardsRight;
            enemy.FacesRight = false;
            enemy.PositionX -= 1;
            enemy.PositionY -= 3;
        }
        ((EyeWall)enemy).EyeGravity = eyeGravity;
        enemy.Animator.transform.position = new Vector3(enemy.PositionX, enemy.PositionY, enemy.Animator.transform.position.z);
    }

    /// <summary>
    /// Without rotation, an unflipped record keeps its facing with Normal gravity. A flipped one
    /// gets Inverse gravity, reversed facing and Y + 7. With rotation, facingRight chooses
    /// TowardsRight or TowardsLeft, and flippedY reverses FacesRight. Example: facing right,
    /// flipped and rotated gives TowardsRight with FacesRight false.
    /// </summary>
    private void SetSlimeProperties(Enemy enemy, Spawn spawn)
    {
        var facingRight = spawn.facingRight;
        var flippedY = spawn.flippedY;
        var rotated90 = spawn.rotated90;
        Enemy.Gravity slimeGravity = Enemy.Gravity.Normal;
        if (!facingRight && !flippedY && !rotated90)
        {
            slimeGravity = Enemy.Gravity.Normal;
            enemy.FacesRight = false;
        }
        else if (!facingRight && !flippedY && rotated90)
        {
            slimeGravity = Enemy.Gravity.TowardsLeft;
            enemy.FacesRight = false;
        }
        else if (!facingRight && flippedY && !rotated90)
        {
            slimeGravity = Enemy.Gravity.Inverse;
            enemy.FacesRight = true;
            enemy.PositionY += 7;
        }
        else if (!facingRight && flippedY && rotated90)
        {
            slimeGravity = Enemy.Gravity.TowardsLeft;
            enemy.FacesRight = true;
        }
        else if (facingRight && !flippedY && !rotated90)
        {
            slimeGravity = Enemy.Gravity.Normal;
            enemy.FacesRight = true;
        }
        else if (facingRight && !flippedY && rotated90)
        {
            slimeGravity = Enemy.Gravity.TowardsRight;
            enemy.FacesRight = true;
        }
        else if (facingRight && flippedY && !rotated90)
        {
            slimeGravity = Enemy.Gravity.Inverse;
            enemy.FacesRight = false;
            enemy.PositionY += 7;
        }
        else if (facingRight && flippedY && rotated90)
        {
            slimeGravity = Enemy.Gravity.TowardsRight;
            enemy.FacesRight = false;
        }
        // Both slime cases build a Slime, so this check passes for every current caller.
        if (enemy is Slime)
        {
            ((Slime)enemy).SlimeGravity = slimeGravity;
        }
        // Keeps the sprite in step with any Y shift made above.
        enemy.Animator.transform.position = new Vector3(enemy.PositionX, enemy.PositionY, enemy.Animator.transform.position.z);
    }

    /// <summary>
    /// Chooses an action by exact, case-sensitive match on spawnStringType, and an unmatched string
    /// does nothing. spawnStringType must not be null here, because Equals is called on it.
    /// </summary>
    private void SpawnOthers(Spawn spawn)
    {
        if (spawn.spawnStringType.Equals("bossDoor"))
        {
            _bossDoorPosition = spawn.startPosition;
        }
        else if (spawn.spawnStringType.Equals("midBossDoorPosition"))
        {
            _midBossDoorPosition = spawn.startPosition;
        }
        else if (spawn.spawnStringType.Equals("boss"))
        {
            _bossStart = spawn.startPosition;
        }
        else if (spawn.spawnStringType.Equals("midBoss"))
        {
            _midBossStart = spawn.startPosition;
        }
        else if (spawn.spawnStringType.Equals("middleBossRoom"))
        {
            _middleBossRoom = spawn.startPosition;
            // For stages 1, 2 and 7, the walls are 200 right and 190 left of the room. A room at x
            // 1000 gives walls at 1200 and 810. Other stages set only the camera point, or nothing
            // beyond _middleBossRoom.
            if (_stageNumber == 1 || _stageNumber == 2 || _stageNumber == 7)
            {
                _xRightBossWall = _middleBossRoom.x + 200f;
                _xLeftBossWall = _middleBossRoom.x - 190f;
                _yMid = _middleBossRoom.y;
                _cameraMiddleBossRoom =  spawn.startPosition;
            }
            else if (_stageNumber == 3)
            {
                _cameraMiddleBossRoom =  spawn.startPosition;
                // Vector2 is a struct, so changing x here shifts only the stored copy by -108. The
                // record's own startPosition does not change.
                _cameraMiddleBossRoom.x = _cameraMiddleBossRoom.x - 108;
            }
            else if (_stageNumber == 4)
            {
                _cameraMiddleBossRoom = spawn.startPosition;

            }
            else if (_stageNumber == 5)
            {
                _cameraMiddleBossRoom = spawn.startPosition;
            }
        }
        else if (spawn.spawnStringType.Equals("endOfStage"))
        {
            _endOfStage = spawn.startPosition;
        }
        else if (spawn.spawnStringType.Equals("changeBackgrounds"))
        {
            _player.ChangeBackgrounds = spawn.startPosition;
        }
        else if (spawn.spawnStringType.Equals("lavaStarts"))
        {
            _player.LavaStarts = spawn.startPosition;
        }
        else if (spawn.spawnStringType.Equals("lavaFinishes"))
        {
            _player.LavaFinishes = spawn.startPosition;
        }
        else if (spawn.spawnStringType.Equals("cameraBossDownRight"))
        {
            _cameraBossDownRight =
                    spawn.startPosition;
        }
        else if (spawn.spawnStringType.Equals("cameraBossUpLeft"))
        {
            _cameraBossUpLeft = spawn.startPosition;

        }
        else if (spawn.spawnStringType.Equals("youShallNotPass"))
        {
            // The tile range starts 16 above the marker in a normal game and 192 below it in new
            // game plus. The other SetTileRange arguments are the same in both cases.
            if (!newGamePlusActive)
            {
                SetTileRange(spawn.startPosition.x, spawn.startPosition.y + 16, 1, 12, "Platfs",
                48);                
            }
            else
            {
                SetTileRange(spawn.startPosition.x, spawn.startPosition.y -192, 1, 12, "Platfs",
                48);
            }
        }
        else if (spawn.spawnStringType.Equals("castleDoor"))
        {
            // Records sharing a tag make up a door pair, each stored 16 right and 8 up from its
            // marker. The first record creates the entry with Door2 at (0,0), and a later one sets
            // Door2. Others records fire on the first call and in reverse list order, so the last
            // record in the list becomes the first door.
            if (doorsDictionary.Keys.Contains(spawn.tag))
            {
                doorsDictionary[spawn.tag].Door2 = new Vector2(spawn.startPosition.x + 16, spawn.startPosition.y + 8);
            }
            else
            {
                doorsDictionary.Add(spawn.tag, new DoorTuple((new Vector2(spawn.startPosition.x + 16, spawn.startPosition.y + 8)),new Vector2(0,0) ));
            }
        }
    }

    /// <summary>
    /// Switches from the game camera to the black screen camera before the level load starts.
    /// </summary>
    private void LoadStage(int stageNumber)
    {
        _gameCam.gameObject.SetActive(false);
        _blackScreenCamera.gameObject.SetActive(true);

        ApplicationLoadLevel(stageNumber);
    }

}
