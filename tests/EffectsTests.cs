/*
 * Runs stages through the session's start and reads positions from its printout or overlay alphas
 * from the engine's objects. On stage 1 it checks the camera's opening shake and how far each
 * backdrop layer moves with the camera. It also checks whether weather particles sit above or
 * below the view, that the brightness setting sets which overlay cube shows, and that the credits
 * stage plays in slow motion. Xs turns the printed positions of one object into a list of x values
 * in print order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Xunit;

/// <summary>
/// Parallax backgrounds and screen effects through the start.
/// </summary>
public class EffectsTests
{
    /// <summary>
    /// Escaping the name is needed because watched names such as Castle(Clone) contain parentheses.
    /// </summary>
    private static List<float> Xs(string output, string name)
    {
        return Regex.Matches(output, Regex.Escape(name) + @" at \((\S+),").Select(m => float.Parse(m.Groups[1].Value)).ToList();
    }

    [Fact]
    public void StageOneShakesAtTheStartAndItsBackdropFollowsTheCameraByDepth()
    {
        using var session = new Session();
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 31");
        // Printing every 10 frames gives 30 samples; the right arrow is held only from frame 150
        // on.
        string output = session.Run("--level 1 --map " + map + " --frames 300 --every 10 --keys 150-300:RightArrow --watch tk2dCamera,Castle(Clone),SkyStg1(Clone)");

        // Up to about frame 110 the shake moves the camera. Samples 13 to 15 hold the resting x of
        // 232, and walking right must carry it past 300.
        var camera = Xs(output, "tk2dCamera");
        Assert.Contains(camera.Take(11), x => x != 232);
        Assert.All(camera.Skip(12).Take(3), x => Assert.Equal(232, x));
        Assert.True(camera.Last() > 300);
        // With the camera at its start, every layer stands at the starting view's left edge.
        Assert.Equal(Xs(output, "SkyStg1(Clone)")[12], Xs(output, "Castle(Clone)")[12], 0.01f);
        // The castle moves 0.8 of the camera's move. For example, a camera step of 10 moves it 8,
        // so x minus 0.8 times the camera's x stays constant. The sky moves fully with the camera,
        // so its offset stays fixed.
        var castle = Xs(output, "Castle(Clone)").Select((x, i) => x - 0.8f * camera[i]).ToList();
        Assert.All(castle, x => Assert.Equal(castle[0], x, 0.01f));
        var sky = Xs(output, "SkyStg1(Clone)").Select((x, i) => x - camera[i]).ToList();
        Assert.All(sky, x => Assert.Equal(sky[0], x, 0.01f));
    }

    [Fact]
    public void TheWeatherParticlesFallFromTheTopInTheUpperWorldAndRiseFromTheBottomInTheLowerOne()
    {
        // Two cases: a floor at row 110 with the marker above it, where the weather must show more
        // than 100 above the camera's y; and a floor at row 50 with the marker at 48, where it
        // must show more than 100 below.
        foreach (var (floor, marker, above) in new[] { ("Platfs 0 110 1 60", "Spawns 5 112 296", true), ("Platfs 0 50 1 60", "Spawns 5 48 296", false) })
        {
            using var session = new Session();
            string output = session.Run("--level 2 --map " + session.Map("60 200", floor, marker) + " --frames 20 --every 20 --watch tk2dCamera,PixelEffect(Clone)(Clone)");

            float camera = float.Parse(Regex.Match(output, @"tk2dCamera at \(\S+, (\S+)\)").Groups[1].Value);
            // The particle emitter is found by its MeteorologicalRandom clip, whichever clone
            // prints it.
            float weather = float.Parse(Regex.Match(output, @"\(Clone\) at \(\S+, (\S+)\) active clip MeteorologicalRandom").Groups[1].Value);
            Assert.Equal(above, weather > camera + 100);
            Assert.Equal(!above, weather < camera - 100);
        }
    }

    /// <summary>
    /// The alpha of the two overlay cubes MainGameScript2 puts over the screen: brightness, darkness.
    /// </summary>
    private static float[] Overlays(Session session)
    {
        // The overlay cubes are found by name among every engine object, in the engine's own
        // order: the brightness cube first, then the darkness cube.
        var cubes = ((IEnumerable)session.Get("UnityEngine.Engine._objects")).Cast<object>().Where(o => ((dynamic)o).name == "Cube");
        return cubes.Select(cube =>
        {
            Type type = cube.GetType();
            dynamic renderer = type.GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type.Assembly.GetType("UnityEngine.MeshRenderer")).Invoke(cube, null);
            return (float)renderer.material.color.a;
        }).ToArray();
    }

    [Fact]
    public void TheBrightnessSettingLightsOrDarkensTheScreen()
    {
        foreach (int brightness in new[] { 50, -50 })
        {
            using var session = new Session();
            object settings = session.Get("Assets.Scripts.SaveLoad.savedSettings");
            settings.GetType().GetField("brightness").SetValue(settings, brightness);
            session.Run("--level 2 --map " + session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296") + " --frames 2");

            // A brightness of 50 gives alphas [0.1, 0], and -50 gives [0, 0.1].
            Assert.Equal(brightness > 0 ? new[] { 0.1f, 0 } : new[] { 0, 0.1f }, Overlays(session));
        }
    }

    [Fact]
    public void TheCreditsStageRunsInSlowMotion()
    {
        using var session = new Session();
        // Two rows high, with a floor on row 0; the right arrow is held for the whole run.
        string output = session.Run("--level 9 --map " + session.Map("60 2", "Platfs 0 0 1 60") + " --frames 30 --every 10 --keys 1-30:RightArrow --watch Player");

        var hero = Xs(output, "Player");
        // Compares the second and third samples, 10 frames (1/6 s) apart. The expected distance is
        // three quarters of normal walking speed over that time, within 1.5.
        Assert.Equal(0.75f * Player.MOVE_VELOCITY * 10 / 60, hero[2] - hero[1], 1.5f);
    }
}
