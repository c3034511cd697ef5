/*
 * Builds a tk2dTileMap in the process, puts tile markers on named layers and runs
 * TileMapLoader.LoadTileMap. The checks look at the spawns and stage objects it adds to the two
 * lists, and at what it records in MainGameScript2's static dictionaries. Positions come out as
 * tile coordinates times 16.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

/// <summary>
/// The level loader on a tile map built here, in the process: the stage-2 tile numbers of IDEnum.
/// </summary>
public class TileMapLoaderTests
{
    private readonly List<Spawn> _spawns = new List<Spawn>();
    private readonly List<StageObject> _objects = new List<StageObject>();
    private readonly tk2dTileMap _map = new GameObject("TileMap").AddComponent<tk2dTileMap>();

    /// <summary>
    /// xUnit builds a new instance for each test, so these statics and the 40 × 200 map are reset
    /// before every fact. Without that, one test's recorded enemies and rupees would carry into the
    /// next.
    /// </summary>
    public TileMapLoaderTests()
    {
        MainGameScript2._stageNumberStatic = 2;
        MainGameScript2.enemiesKilled = new Dictionary<MainGameScript2.StageAndPosition, bool>();
        MainGameScript2.cristalsObtained = new Dictionary<MainGameScript2.StageAndPosition, bool>();
        _map.width = 40;
        _map.height = 200;
    }

    [Fact]
    public void TheGivenColumnsTurnTheirMarkersIntoSpawnsAndObjects()
    {
        int platfs = _map.AddLayer("Platfs");
        int spawns = _map.AddLayer("Spawns");
        _map.SetTile(5, 110, platfs, 1);
        _map.SetTile(5, 112, spawns, 296);
        _map.SetTile(8, 112, spawns, 314);
        _map.SetTileFlags(8, 112, spawns, tk2dTileFlags.FlipX);
        _map.SetTile(9, 111, spawns, 250);
        _map.SetTile(10, 111, spawns, 286);
        _map.SetTile(12, 111, spawns, 299);
        _map.SetTile(30, 112, spawns, 314);

        // The last two arguments bound the columns that are read: the second Snake marker, at
        // column 30, lies past 20 and adds no spawn.
        TileMapLoader.LoadTileMap(_map, _spawns, _objects, null, 2, 0, 20);

        Assert.Equal(new[] { Character.Type.Player, Character.Type.Snake, Character.Type.Others }, _spawns.Select(s => s.type));
        // Tile (5, 112) times 16 gives (80, 1792).
        Assert.Equal(new Vector2(80, 1792), _spawns[0].startPosition);
        // The FlipX flag on the marker at (8, 112) turns this Snake to face left.
        Assert.False(_spawns[1].facingRight);
        Assert.Equal("bossDoor", _spawns[2].spawnStringType);
        // Only the Snake is recorded as an enemy, and it is recorded as not yet killed.
        Assert.Equal(new[] { false }, MainGameScript2.enemiesKilled.Values);
        Assert.Equal(new[] { StageObject.ObjectType.rupee, StageObject.ObjectType.checkpoint }, _objects.Select(o => o.ObjectTypeX));
        // A layer name the map lacks yields -1.
        Assert.Equal(-1, TileMapLoader.FindIntOfLayer(_map, "Spawns2"));
    }

    [Fact]
    public void SpawnsNowMarkersActAtOnceAndCastleDoorsArePairedByNumber()
    {
        int spawnsNow = _map.AddLayer("SpawnsNow");
        _map.SetTile(3, 112, spawnsNow, 30);
        _map.SetTile(4, 112, spawnsNow, 976);
        _map.SetTile(6, 112, spawnsNow, 976);

        // Passing the map's width as the bound reads every column.
        TileMapLoader.LoadTileMap(_map, _spawns, _objects, null, 1, 0, _map.width);

        Assert.Equal(Character.Type.Shadow, _spawns[0].type);
        Assert.All(_spawns, s => Assert.True(s.spawnNow));
        Assert.Equal(new[] { "castleDoor", "castleDoor" }, _spawns.Skip(1).Select(s => s.spawnStringType));
        // The two 976 doors get the same tag, 2, which pairs them.
        Assert.Equal(new[] { 2, 2 }, _spawns.Skip(1).Select(s => s.tag));
    }

    [Fact]
    public void ARupeeTakenInThisSaveIsNotPutBackButAFreshOneIsRecorded()
    {
        int spawns = _map.AddLayer("Spawns");
        _map.SetTile(9, 111, spawns, 250);
        _map.SetTile(11, 111, spawns, 250);
        // The key for the rupee at tile (9, 111) is its pixel corner (144, 1776). Storing it as
        // true marks that rupee as already taken in this save.
        var taken = new MainGameScript2.StageAndPosition(2, new MyVector2(new Vector2(9 * 16, 111 * 16)));
        MainGameScript2.cristalsObtained.Add(taken, true);

        TileMapLoader.LoadTileMap(_map, _spawns, _objects, null, 2, 0, _map.width);

        // Only the column-11 rupee is placed, at 11 × 16 + 8 = 184, the middle of its tile.
        Assert.Equal(new[] { 11 * 16 + 8f }, _objects.Select(o => o.PositionX));
        // The fresh rupee gets its own entry, which stays false until it is picked up.
        Assert.Equal(2, MainGameScript2.cristalsObtained.Count);
        Assert.False(MainGameScript2.cristalsObtained[_objects[0].ObjectStageAndPosition]);
    }
}
