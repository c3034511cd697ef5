// Stand-in for 2D Toolkit's tile map (tk2dTileMap, its data and flags, and tk2dRuntime.TileMap's
// Layer and LayerInfo). It holds real tiles that the game reads and edits; nothing is drawn.
using System;
using tk2dRuntime.TileMap;
using UnityEngine;

/// <summary>
/// A grid of width x height tiles in named layers. A tile is an id into the tile set; -1 is an
/// empty cell, and so is every cell outside the map.
/// </summary>
public class tk2dTileMap : MonoBehaviour
{
    public int width;
    public int height;

    public Layer[] Layers = new Layer[0];

    public tk2dTileMapData data = new tk2dTileMapData();

    /// <summary>
    /// Adds a layer of empty tiles named name (the name of its GameObject and of its LayerInfo)
    /// and returns its index. A scene's map is set up in the editor; here the start builds it.
    /// </summary>
    public int AddLayer(string name)
    {
        var layer = new Layer { gameObject = new GameObject(name), tiles = new int[width * height], flags = new tk2dTileFlags[width * height] };
        Array.Fill(layer.tiles, -1);
        Array.Resize(ref Layers, Layers.Length + 1);
        Layers[Layers.Length - 1] = layer;
        Array.Resize(ref data.Layers, data.Layers.Length + 1);
        data.Layers[data.Layers.Length - 1] = new LayerInfo { name = name };
        return Layers.Length - 1;
    }

    public int GetTile(int x, int y, int layer)
    {
        return Inside(x, y) ? Layers[layer].tiles[y * width + x] : -1;
    }

    public void SetTile(int x, int y, int layer, int tile)
    {
        if (Inside(x, y))
        {
            Layers[layer].tiles[y * width + x] = tile;
        }
    }

    public void ClearTile(int x, int y, int layer)
    {
        SetTile(x, y, layer, -1);
    }

    public tk2dTileFlags GetTileFlags(int x, int y, int layer)
    {
        return Inside(x, y) ? Layers[layer].flags[y * width + x] : 0;
    }

    public void SetTileFlags(int x, int y, int layer, tk2dTileFlags flags)
    {
        if (Inside(x, y))
        {
            Layers[layer].flags[y * width + x] = flags;
        }
    }

    /// <summary>
    /// Rebuilds the map's meshes after edits; there are none to rebuild.
    /// </summary>
    public void Build()
    {
    }

    private bool Inside(int x, int y)
    {
        return x >= 0 && x < width && y >= 0 && y < height;
    }
}

/// <summary>
/// The map's layer settings.
/// </summary>
public class tk2dTileMapData
{
    public LayerInfo[] Layers = new LayerInfo[0];
}

/// <summary>
/// How a tile is drawn: mirrored or turned a quarter.
/// </summary>
[Flags]
public enum tk2dTileFlags
{
    FlipX = 1,
    FlipY = 2,
    Rot90 = 4
}

namespace tk2dRuntime.TileMap
{
    /// <summary>
    /// A layer of the map: its GameObject (named after the layer) and its tiles.
    /// </summary>
    public class Layer
    {
        public GameObject gameObject;

        internal int[] tiles;
        internal tk2dTileFlags[] flags;
    }

    /// <summary>
    /// A layer's settings: its name and its depth.
    /// </summary>
    public class LayerInfo
    {
        public string name;
        public float z;
    }
}
