// The start: does the engine's part and no more. It loads a level as a scene holding one GameObject
// with MainGameScript2 (its inspector fields set to the scene's objects), runs frames of 1/60 s
// through the stand-in's frame loop, holds the keys it is told to, follows every level change and
// prints what would be on screen, and what the game threw (as Unity's console would show it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public const float FRAME_TIME = 1f / 60f;

    public static int Main(string[] args)
    {
        return Run(args, Console.Out);
    }

    /// <summary>
    /// Options: --level N --frames F --keys "from-to:Key,..." --map FILE --every N --watch NAME,...
    /// --unfocus F. Returns 0, or 2 on a bad option.
    /// </summary>
    public static int Run(string[] args, TextWriter output)
    {
        int level = 0, frames = 600, every = 60, unfocus = -1;
        string map = null;
        var keys = new List<(int From, int To, KeyCode Key)>();
        var watch = new List<string>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            switch (args[i])
            {
                case "--level": level = int.Parse(value); break;
                case "--frames": frames = int.Parse(value); break;
                case "--every": every = int.Parse(value); break;
                case "--unfocus": unfocus = int.Parse(value); break;
                case "--map": map = value; break;
                case "--watch": watch.AddRange(value.Split(',')); break;
                case "--keys":
                    foreach (string part in value.Split(','))
                    {
                        string[] rangeAndKey = part.Split(':');
                        string[] range = rangeAndKey[0].Split('-');
                        keys.Add((int.Parse(range[0]), int.Parse(range[range.Length - 1]), Enum.Parse<KeyCode>(rangeAndKey[1])));
                    }
                    break;
                default:
                    output.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }

        Engine.SceneLoader = n => LoadScene(map);
        Engine.LoadLevel(level);
        for (int frame = 1; frame <= frames && !Engine.QuitRequested; frame++)
        {
            if (frame == unfocus)
            {
                Engine.Focus(false);
            }
            int logged = Engine.Exceptions.Count;
            Engine.Step(FRAME_TIME, keys.Where(k => frame >= k.From && frame <= k.To).Select(k => k.Key).ToList());
            foreach (Exception exception in Engine.Exceptions.Skip(logged))
            {
                output.WriteLine("frame " + frame + " exception " + exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace.Split('\n')[0].Trim());
            }
            if (frame % every == 0 || frame == frames || Engine.QuitRequested)
            {
                Print(output, frame, watch);
            }
        }
        return 0;
    }

    /// <summary>
    /// Builds the scene of a level: the camera, the player's animator, the tile map (read from the
    /// map file, blank without one) and the object that holds MainGameScript2.
    /// </summary>
    public static void LoadScene(string mapFile)
    {
        var tileMap = GameObject.Find("TileMap").GetComponent<tk2dTileMap>();
        if (mapFile != null)
        {
            ReadMap(mapFile, tileMap);
        }
        var main = new GameObject("MainGameScript2").AddComponent<MainGameScript2>();
        main._gameCam = GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>();
        main._playerAnimator = GameObject.Find("Player").GetComponent<tk2dSpriteAnimator>();
        main._tileMap = tileMap;
    }

    /// <summary>
    /// Map file: the first line holds the width and height in tiles; every other line is a run of
    /// tiles "Layer x y tileId count" (count tiles from (x, y) to the right). A layer is made the
    /// first time it is named. Empty lines and lines starting with '#' are skipped.
    /// </summary>
    public static void ReadMap(string mapFile, tk2dTileMap tileMap)
    {
        var lines = File.ReadAllLines(mapFile).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToList();
        string[] size = lines[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        tileMap.width = int.Parse(size[0]);
        tileMap.height = int.Parse(size[1]);
        var layers = new Dictionary<string, int>();
        foreach (string line in lines.Skip(1))
        {
            string[] run = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (!layers.TryGetValue(run[0], out int layer))
            {
                layer = layers[run[0]] = tileMap.AddLayer(run[0]);
            }
            int x = int.Parse(run[1]), y = int.Parse(run[2]), tile = int.Parse(run[3]), count = run.Length > 4 ? int.Parse(run[4]) : 1;
            for (int i = 0; i < count; i++)
            {
                tileMap.SetTile(x + i, y, layer, tile);
            }
        }
    }

    private static void Print(TextWriter output, int frame, List<string> watch)
    {
        output.WriteLine("frame " + frame + " level " + Application.loadedLevel);
        foreach (GameObject shown in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            if (shown.TryGetComponent(out tk2dTextMesh text) && !string.IsNullOrEmpty(text.text))
            {
                output.WriteLine("  text " + text.gameObject.name + ": " + text.text.TrimEnd().Replace("\n", " | "));
            }
        }
        foreach (string name in watch)
        {
            foreach (var watched in Engine.Objects.Where(o => o.name == name))
            {
                Vector3 position = watched.transform.position;
                output.WriteLine("  " + name + " at (" + position.x + ", " + position.y + ") " + (watched.activeInHierarchy ? "active" : "inactive")
                    + (watched.TryGetComponent(out tk2dSpriteAnimator animator) && animator.CurrentClip != null ? " clip " + animator.CurrentClip.name : ""));
            }
        }
    }
}
