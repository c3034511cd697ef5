using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// The level loader. For the columns it is given, it reads the marker and animated tiles of the
    /// map and turns each into a Spawn (enemies, the player start and the level markers that
    /// SpawnOthers applies) or a StageObject (items, hazards, animated and breakable tiles, falling
    /// blocks, switches, dragon heads, torches, trees and houses). Tile numbers are looked up in
    /// IDEnum for the stage. Tile (x, y) stands at world (x * TILE_SIZE, y * TILE_SIZE), its lower
    /// left corner, the same conversion as Collisions and SetTileRange.
    /// </summary>
    public static class TileMapLoader
    {
        /// <summary>
        /// The layers read. Tiles on "SpawnsNow" spawn at once, whatever the camera. An "ArteryN"
        /// layer gives its tiles TileLayer N, the switch that makes them explode.
        /// </summary>
        private static readonly string[] _layersToLoad = { "Spawns", "Spawns2", "Spawns7", "SpawnsNow", "Platfs", "Anims",
            "Artery1", "Artery2", "Artery3", "Artery4", "Artery5" };

        private static readonly Dictionary<IDEnum.ID, Character.Type> _characterMarkers = new Dictionary<IDEnum.ID, Character.Type>
        {
            { IDEnum.ID.player, Character.Type.Player },
            { IDEnum.ID.shadow, Character.Type.Shadow },
            { IDEnum.ID.crow, Character.Type.FlyingCrow },
            { IDEnum.ID.snake, Character.Type.Snake },
            { IDEnum.ID.spider, Character.Type.Spider },
            { IDEnum.ID.climbingSpider, Character.Type.ClimbingSpider },
            { IDEnum.ID.snowWolf, Character.Type.SnowWolf },
            { IDEnum.ID.yeti, Character.Type.Yeti },
            { IDEnum.ID.fireHead, Character.Type.FireHead },
            { IDEnum.ID.littleCloud, Character.Type.LittleCloud },
            { IDEnum.ID.darkCloud, Character.Type.DarkCloud },
            { IDEnum.ID.fireGolem, Character.Type.FireGolem },
            { IDEnum.ID.slime, Character.Type.Slime },
            { IDEnum.ID.slimeNoJump, Character.Type.SlimeNoJump },
            { IDEnum.ID.bat, Character.Type.Bat },
            { IDEnum.ID.zombieHard, Character.Type.ZombieHard },
            { IDEnum.ID.zombieRun, Character.Type.ZombieRun },
            { IDEnum.ID.zombieVomit, Character.Type.ZombieVomit },
            { IDEnum.ID.zombieFire, Character.Type.ZombieFire },
            { IDEnum.ID.eyeWall, Character.Type.EyeWall },
            { IDEnum.ID.bloodMonster, Character.Type.BloodMonster },
            { IDEnum.ID.ghost, Character.Type.Ghost },
            { IDEnum.ID.hellHorse, Character.Type.HellHorse },
            { IDEnum.ID.hellDarkHorse, Character.Type.HellDarkHorse },
            { IDEnum.ID.worm, Character.Type.Worm },
            { IDEnum.ID.turtle, Character.Type.Turtle },
            { IDEnum.ID.darkDragon, Character.Type.DarkDragon },
            { IDEnum.ID.spikeShield, Character.Type.SpikeShield },
            { IDEnum.ID.fireFly, Character.Type.FireFly },
            { IDEnum.ID.swordShadow, Character.Type.SwordShadow },
            { IDEnum.ID.spearShadow, Character.Type.SpearShadow },
            { IDEnum.ID.invisible, Character.Type.Invisible },
            { IDEnum.ID.jumper, Character.Type.Jumper },
            { IDEnum.ID.mirrorPlayer, Character.Type.MirrorPlayer },
            { IDEnum.ID.nesyks, Character.Type.Nesyks }
        };

        /// <summary>
        /// Level markers. Each becomes a spawn of type Others whose spawnStringType is the
        /// marker's name, the string SpawnOthers compares.
        /// </summary>
        private static readonly IDEnum.ID[] _levelMarkers = { IDEnum.ID.bossDoor, IDEnum.ID.boss, IDEnum.ID.middleBossRoom,
            IDEnum.ID.endOfStage, IDEnum.ID.changeBackgrounds, IDEnum.ID.cameraBossUpLeft, IDEnum.ID.cameraBossDownRight,
            IDEnum.ID.lavaStarts, IDEnum.ID.lavaFinishes, IDEnum.ID.midBossDoorPosition, IDEnum.ID.midBoss,
            IDEnum.ID.youShallNotPass };

        /// <summary>
        /// The castle doors, paired by SpawnOthers through the tag: castleDoor1 gives tag 1.
        /// </summary>
        private static readonly IDEnum.ID[] _castleDoors = { IDEnum.ID.castleDoor1, IDEnum.ID.castleDoor2, IDEnum.ID.castleDoor3,
            IDEnum.ID.castleDoor4, IDEnum.ID.castleDoor5, IDEnum.ID.castleDoor6, IDEnum.ID.castleDoor7 };

        /// <summary>
        /// Tiles drawn by an animation (GetAnimatorForTile picks it by the tile's ID). Breakable
        /// blocks are named after what breaks them: rock and lightning blocks by the lightning
        /// potion, ice blocks by the ice one, fire blocks by the fire one.
        /// </summary>
        private static readonly Dictionary<IDEnum.ID, StageObject.ObjectType> _animatedTiles = new Dictionary<IDEnum.ID, StageObject.ObjectType>
        {
            { IDEnum.ID.TABreakableRock, StageObject.ObjectType.breakableLightning },
            { IDEnum.ID.TAUWBreakableRock, StageObject.ObjectType.breakableLightning },
            { IDEnum.ID.TABreakableLightning, StageObject.ObjectType.breakableLightning },
            { IDEnum.ID.TAUWBreakableLightning, StageObject.ObjectType.breakableLightning },
            { IDEnum.ID.TABreakableIce, StageObject.ObjectType.breakableIce },
            { IDEnum.ID.TAUWBreakableIce, StageObject.ObjectType.breakableIce },
            { IDEnum.ID.TABreakableIce2, StageObject.ObjectType.breakableIce },
            { IDEnum.ID.TAUWBreakableIce2, StageObject.ObjectType.breakableIce },
            { IDEnum.ID.TABreakableFire, StageObject.ObjectType.breakableFire },
            { IDEnum.ID.TAUWBreakableFire, StageObject.ObjectType.breakableFire },
            { IDEnum.ID.blockStage3, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TALavaL, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TALavaR, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAUWLavaCenter, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAUWLavaL, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAUWLavaR, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAWallA, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAWallB, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAWallC, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAUWWallA, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAUWWallB, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAUWWallC, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAArtery3Ways, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAArtery4Ways, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAArteryCurve, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAArteryDiagonalA, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAArteryDiagonalB, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAArteryDiagonalC, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAArteryDiagonalD, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAArteryVerticalA, StageObject.ObjectType.tileAnimation },
            { IDEnum.ID.TAArteryVerticalEnd, StageObject.ObjectType.tileAnimation }
        };

        /// <summary>
        /// Items, hazards and the other objects placed at their tile. The smoke, castle and bush
        /// markers of stage 1 are left out: LoadParallaxElements lays those layers out itself.
        /// </summary>
        private static readonly Dictionary<IDEnum.ID, StageObject.ObjectType> _objectMarkers = new Dictionary<IDEnum.ID, StageObject.ObjectType>
        {
            { IDEnum.ID.checkpoint, StageObject.ObjectType.checkpoint },
            { IDEnum.ID.chicken, StageObject.ObjectType.item_chicken },
            { IDEnum.ID.rupee, StageObject.ObjectType.rupee },
            { IDEnum.ID.oneUp, StageObject.ObjectType.extra_life },
            { IDEnum.ID.spikes1, StageObject.ObjectType.spikes },
            { IDEnum.ID.ice, StageObject.ObjectType.ice },
            { IDEnum.ID.ice2, StageObject.ObjectType.ice },
            { IDEnum.ID.ice3, StageObject.ObjectType.ice },
            { IDEnum.ID.ice4, StageObject.ObjectType.ice },
            { IDEnum.ID.snow, StageObject.ObjectType.snowUp },
            { IDEnum.ID.snow2, StageObject.ObjectType.snowDown },
            { IDEnum.ID.bloodUp, StageObject.ObjectType.bloodUp },
            { IDEnum.ID.bloodDown, StageObject.ObjectType.bloodDown },
            { IDEnum.ID.stg4Item1, StageObject.ObjectType.stg4Item1 },
            { IDEnum.ID.stg4Item2, StageObject.ObjectType.stg4Item2 },
            { IDEnum.ID.stg4Item3, StageObject.ObjectType.stg4Item3 },
            { IDEnum.ID.stg4Item4, StageObject.ObjectType.stg4Item4 },
            { IDEnum.ID.slipperyTerrain, StageObject.ObjectType.slipperyTerrain },
            { IDEnum.ID.guillotineDoor, StageObject.ObjectType.guillotineDoor },
            { IDEnum.ID.spikeTrap, StageObject.ObjectType.spikeTrap },
            { IDEnum.ID.torch, StageObject.ObjectType.torch },
            { IDEnum.ID.torchOn, StageObject.ObjectType.torch },
            { IDEnum.ID.fallingTile1, StageObject.ObjectType.falling },
            { IDEnum.ID.fallingTile2, StageObject.ObjectType.falling },
            { IDEnum.ID.switch1, StageObject.ObjectType.switchItem },
            { IDEnum.ID.switch2, StageObject.ObjectType.switchItem },
            { IDEnum.ID.switch3, StageObject.ObjectType.switchItem },
            { IDEnum.ID.switch4, StageObject.ObjectType.switchItem },
            { IDEnum.ID.dragonHead, StageObject.ObjectType.dragonsDoor },
            { IDEnum.ID.treeFar, StageObject.ObjectType.treeFar },
            { IDEnum.ID.treeClose, StageObject.ObjectType.treeClose },
            { IDEnum.ID.houseFireFar, StageObject.ObjectType.houseFireFar },
            { IDEnum.ID.houseFireClose, StageObject.ObjectType.houseFireClose }
        };

        private static readonly IDEnum.ID[] _markers = _characterMarkers.Keys.Concat(_levelMarkers).Concat(_castleDoors)
            .Concat(_animatedTiles.Keys).Concat(_objectMarkers.Keys).ToArray();

        /// <summary>
        /// Loads the columns startX to startX + numberOfColumns - 1 (those inside the map) of every
        /// layer in _layersToLoad that the map has. Each call adds what it finds, so a column must
        /// be loaded once per stage start.
        /// </summary>
        public static void LoadTileMap(tk2dTileMap tileMap, List<Spawn> spawns, List<StageObject> objectList, tk2dCamera camera,
            int stageNumber, int startX, int numberOfColumns)
        {
            IDEnum.GenerateDictionaryStage(stageNumber);
            int finalX = Math.Min(startX + numberOfColumns, tileMap.width);

            for (int i = 0; i < _layersToLoad.Length; i++)
            {
                int layer = FindIntOfLayer(tileMap, _layersToLoad[i]);
                if (layer == -1)
                {
                    continue;
                }
                bool spawnNow = _layersToLoad[i] == "SpawnsNow";
                int tileLayer = 0;
                if (_layersToLoad[i].StartsWith("Artery"))
                {
                    tileLayer = int.Parse(_layersToLoad[i].Substring("Artery".Length));
                }

                for (int x = startX; x < finalX; x++)
                {
                    for (int y = 0; y < tileMap.height; y++)
                    {
                        int tile = tileMap.GetTile(x, y, layer);
                        // -1 marks an empty cell.
                        if (tile != -1)
                        {
                            LoadTile(tileMap, spawns, objectList, stageNumber, x, y, layer, tile, spawnNow, tileLayer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Index of the layer whose GameObject has this name, or -1 when the map has no such layer.
        /// </summary>
        public static int FindIntOfLayer(tk2dTileMap tileMap, string layerName)
        {
            return tileMap.Layers.Select((x, i) => new { i, x })
                .Where(t => t.x.gameObject.name == layerName)
                .Select(t => t.i)
                .DefaultIfEmpty(-1)
                .First();
        }

        /// <summary>
        /// Adds a chicken, or any item taken once per save (a rupee counts in cristalsObtained,
        /// every other type in chickenObtained). The item is recorded by stage and position the
        /// first time it is added, and picking it up marks that record. With onlyIfNotObtained an
        /// item already taken is not added again.
        /// </summary>
        public static void AddChickenToSpawns(Vector2 position, StageObject.ObjectType type, bool normalGravity, bool onlyIfNotObtained,
            List<StageObject> objectList)
        {
            var stageAndPosition = new MainGameScript2.StageAndPosition(MainGameScript2._stageNumberStatic, new MyVector2(position));
            var obtained = type == StageObject.ObjectType.rupee ? MainGameScript2.cristalsObtained : MainGameScript2.chickenObtained;

            if (!obtained.ContainsKey(stageAndPosition))
            {
                obtained.Add(stageAndPosition, false);
            }
            else if (onlyIfNotObtained && obtained[stageAndPosition])
            {
                return;
            }

            var item = new StageObject(position, type);
            item.NormalGravityInTheFuture = normalGravity;
            item.ObjectStageAndPosition = stageAndPosition;
            objectList.Add(item);
        }

        private static void LoadTile(tk2dTileMap tileMap, List<Spawn> spawns, List<StageObject> objectList, int stageNumber,
            int x, int y, int layer, int tile, bool spawnNow, int tileLayer)
        {
            var position = new Vector2(x * MainGameScript2.TILE_SIZE, y * MainGameScript2.TILE_SIZE);
            tk2dTileFlags flags = tileMap.GetTileFlags(x, y, layer);
            bool flippedX = (flags & tk2dTileFlags.FlipX) != 0;
            bool flippedY = (flags & tk2dTileFlags.FlipY) != 0;
            bool rotated90 = (flags & tk2dTileFlags.Rot90) != 0;

            for (int i = 0; i < _markers.Length; i++)
            {
                var id = _markers[i];
                if (!IDEnum.CheckID(stageNumber, id, tile))
                {
                    continue;
                }

                Character.Type characterType;
                StageObject.ObjectType objectType;
                if (_characterMarkers.TryGetValue(id, out characterType))
                {
                    // A marker mirrored in x faces left, as a sprite does (FacesRight is !FlipX).
                    var spawn = new Spawn(position, characterType, !flippedX, spawnNow);
                    spawn.flippedY = flippedY;
                    spawn.rotated90 = rotated90;
                    spawns.Add(spawn);
                    if (characterType != Character.Type.Player)
                    {
                        // Spawns gives the enemy this same stage and position, and the enemy is
                        // counted as killed only if it is already listed here.
                        var stageAndPosition = new MainGameScript2.StageAndPosition(stageNumber, new MyVector2(position));
                        if (!MainGameScript2.enemiesKilled.ContainsKey(stageAndPosition))
                        {
                            MainGameScript2.enemiesKilled.Add(stageAndPosition, false);
                        }
                    }
                }
                else if (_levelMarkers.Contains(id) || _castleDoors.Contains(id))
                {
                    var spawn = new Spawn(position, Character.Type.Others, !flippedX, spawnNow);
                    spawn.spawnStringType = id.ToString();
                    if (_castleDoors.Contains(id))
                    {
                        spawn.spawnStringType = "castleDoor";
                        spawn.tag = id - IDEnum.ID.castleDoor1 + 1;
                    }
                    spawns.Add(spawn);
                }
                else if (_animatedTiles.TryGetValue(id, out objectType))
                {
                    // Lava centres also burn, like the lava tiles AddLavaOrIceTiles adds.
                    if (id == IDEnum.ID.blockStage3 || id == IDEnum.ID.TAUWLavaCenter)
                    {
                        objectList.Add(new StageObject(position, StageObject.ObjectType.lavaElemental));
                    }
                    var animatedTile = new StageObject(position, objectType);
                    animatedTile.IsTileWithAnimation = true;
                    animatedTile.AnimationTileID = id;
                    animatedTile.FlippedX = flippedX;
                    animatedTile.FlippedY = flippedY;
                    animatedTile.Rotated90 = rotated90;
                    animatedTile.TileLayer = tileLayer;
                    // The artery wave walks the explosion numbers one by one, so the arteries
                    // burst column after column.
                    animatedTile.ExplosionNumber = x;
                    objectList.Add(animatedTile);
                }
                else if (_objectMarkers.TryGetValue(id, out objectType))
                {
                    LoadObject(objectList, id, objectType, position, flippedX, flippedY);
                }
                return;
            }
        }

        private static void LoadObject(List<StageObject> objectList, IDEnum.ID id, StageObject.ObjectType type, Vector2 position,
            bool flippedX, bool flippedY)
        {
            // Below the map's middle row gravity is inverted, as for the enemies Spawns places.
            bool normalGravity = position.y >= MainGameScript2.POS_LOWER_WORLD;
            if (type == StageObject.ObjectType.item_chicken || type == StageObject.ObjectType.rupee)
            {
                AddChickenToSpawns(position, type, normalGravity, true, objectList);
                return;
            }

            var stageObject = new StageObject(position, type);
            stageObject.NormalGravityInTheFuture = normalGravity;
            if (type == StageObject.ObjectType.falling)
            {
                // The landed block is put back as this same tile.
                stageObject.AnimationTileID = id;
            }
            else if (type == StageObject.ObjectType.switchItem)
            {
                stageObject.SwitchNumber = id - IDEnum.ID.switch1 + 1;
            }
            else if (type == StageObject.ObjectType.dragonsDoor)
            {
                // Heads 1 and 2 face right and heads 3 and 4 left; a head mirrored in y is the
                // second of its side.
                stageObject.HeadNumber = (flippedX ? 3 : 1) + (flippedY ? 1 : 0);
            }
            else if (id == IDEnum.ID.torchOn)
            {
                stageObject.LightsOn = true;
                stageObject.LightsOnMethod(stageObject.PositionX, stageObject.PositionY);
            }
            else if (type == StageObject.ObjectType.treeFar)
            {
                SetParallax(stageObject, LoadParallaxElements.treesFarPFX, LoadParallaxElements.treesFarPFY);
            }
            else if (type == StageObject.ObjectType.treeClose)
            {
                SetParallax(stageObject, LoadParallaxElements.treesClosePFX, LoadParallaxElements.treesClosePFY);
            }
            else if (type == StageObject.ObjectType.houseFireFar)
            {
                SetParallax(stageObject, LoadParallaxElements.housesFireFarPFX, LoadParallaxElements.housesFireFarPFY);
            }
            else if (type == StageObject.ObjectType.houseFireClose)
            {
                SetParallax(stageObject, LoadParallaxElements.housesFireClosePFX, LoadParallaxElements.housesFireClosePFY);
            }
            objectList.Add(stageObject);
        }

        /// <summary>
        /// Trees and houses belong to the normal world's layers, which New Game+ moves to the
        /// bottom and turns over, as LoadParallaxForStage1 does with the others.
        /// </summary>
        private static void SetParallax(StageObject stageObject, float parallaxXFactor, float parallaxYFactor)
        {
            stageObject.ParallaxXFactor = parallaxXFactor;
            stageObject.ParallaxYFactor = parallaxYFactor;
            stageObject.ParallaxInNormalWorld = !MainGameScript2.newGamePlusActive;
            stageObject.NormalGravityInTheFuture = !MainGameScript2.newGamePlusActive;
        }
    }
}
