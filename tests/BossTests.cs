using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Reaches into the program a session has run, where the start gives no option for it: the scene
/// objects a level's scene would place, the running stage, and its frame loop, played on from the
/// frame where the last run stopped.
/// </summary>
internal static class Play
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// The session's stand-ins, reached through the game's MainGameScript2 (a MonoBehaviour).
    /// </summary>
    private static Assembly Stubs(Session session)
    {
        return session.Get("MainGameScript2.enemiesKilled").GetType().GenericTypeArguments[0].DeclaringType.BaseType.Assembly;
    }

    /// <summary>
    /// The running stage's MainGameScript2.
    /// </summary>
    private static object Stage(Session session)
    {
        var objects = (IEnumerable)Stubs(session).GetType("UnityEngine.Engine").GetProperty("Objects").GetValue(null);
        return objects.Cast<object>().SelectMany(o => ((IEnumerable)o.GetType().GetProperty("Components", Members).GetValue(o)).Cast<object>())
            .First(c => c.GetType().Name == "MainGameScript2");
    }

    /// <summary>
    /// The running stage's boss.
    /// </summary>
    private static object Boss(Session session)
    {
        object stage = Stage(session);
        return stage.GetType().GetField("_boss", Members).GetValue(stage);
    }

    private static object Find(Session session, string name)
    {
        return Stubs(session).GetType("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { name });
    }

    /// <summary>
    /// Puts the scene object of that name at (x, y), as the level's scene would have placed it.
    /// </summary>
    public static void Place(Session session, string name, float x, float y)
    {
        object gameObject = Find(session, name);
        object transform = gameObject.GetType().GetProperty("transform").GetValue(gameObject);
        transform.GetType().GetProperty("position").SetValue(transform, Activator.CreateInstance(Stubs(session).GetType("UnityEngine.Vector3"), x, y, 0f));
    }

    /// <summary>
    /// The text the scene object of that name shows.
    /// </summary>
    public static string Text(Session session, string name)
    {
        object gameObject = Find(session, name);
        object text = gameObject.GetType().GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(Stubs(session).GetType("tk2dTextMesh")).Invoke(gameObject, null);
        return (string)text.GetType().GetProperty("text").GetValue(text);
    }

    /// <summary>
    /// Runs the frames given, holding each key over its range, until the level is left.
    /// </summary>
    public static void On(Session session, int frames, params (int From, int To, string Key)[] keys)
    {
        Assembly stubs = Stubs(session);
        Type keyCode = stubs.GetType("UnityEngine.KeyCode");
        MethodInfo step = stubs.GetType("UnityEngine.Engine").GetMethod("Step");
        PropertyInfo level = stubs.GetType("UnityEngine.Application").GetProperty("loadedLevel");
        object stageLevel = level.GetValue(null);
        for (int frame = 1; frame <= frames && level.GetValue(null).Equals(stageLevel); frame++)
        {
            var held = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(keyCode));
            foreach (var key in keys.Where(k => frame >= k.From && frame <= k.To))
            {
                held.Add(Enum.Parse(keyCode, key.Key));
            }
            step.Invoke(null, new object[] { 1f / 60f, held });
        }
    }

    /// <summary>
    /// A map of a boss room with a stage's markers, on a floor of rows 100 to 110: the player's
    /// start at column 5, the checkpoint at 7, the boss door at 12, the room's middle at 22, the
    /// boss at 24, and a wall on column 27.
    /// </summary>
    public static string BossRoom(Session session, int start, int checkpoint, int door, int middle, int boss)
    {
        return session.Map(new[] { "60 200" }.Concat(Enumerable.Range(100, 11).Select(row => "Platfs 0 " + row + " 1 60"))
            .Concat(new[] { "Spawns 5 111 " + start, "Spawns 7 111 " + checkpoint, "Spawns 12 110 " + door, "Spawns 22 111 " + middle, "Spawns 24 111 " + boss })
            .Concat(Enumerable.Range(111, 10).Select(row => "Platfs 27 " + row + " 1")).ToArray());
    }

    /// <summary>
    /// Where the scene object of that name is.
    /// </summary>
    public static (float X, float Y) Position(Session session, string name)
    {
        object gameObject = Find(session, name);
        object transform = gameObject.GetType().GetProperty("transform").GetValue(gameObject);
        dynamic position = transform.GetType().GetProperty("position").GetValue(transform);
        return ((float)position.x, (float)position.y);
    }

    /// <summary>
    /// Starts the boss's attack of that name (a Boss.FlowStates), as its own random pick would.
    /// </summary>
    public static void Attack(Session session, string flow)
    {
        object boss = Boss(session);
        PropertyInfo flowState = boss.GetType().GetProperty("FlowState");
        flowState.SetValue(boss, Enum.Parse(flowState.PropertyType, flow));
    }

    /// <summary>
    /// The boss's flow state (a Boss.FlowStates), e.g. "PrepareAttackFire".
    /// </summary>
    public static string Flow(Session session)
    {
        object boss = Boss(session);
        return boss.GetType().GetProperty("FlowState").GetValue(boss).ToString();
    }

    /// <summary>
    /// Ends the fight as the player's final hit would: the boss's own Die.
    /// </summary>
    public static void DefeatTheBoss(Session session)
    {
        object boss = Boss(session);
        boss.GetType().GetMethod("Die", Members, null, Type.EmptyTypes, null).Invoke(boss, null);
    }
}

public class BossTests
{
    [Fact]
    public void TheMonksDoorClosesBehindThePlayerItsSkullsFillTheHudAndItsCoreClearsTheStage()
    {
        using var session = new Session();
        // Stage 2's markers; the wall keeps the player under the spot where the core comes to rest.
        string map = Play.BossRoom(session, 296, 286, 299, 298, 297);
        string output = session.Run("--level 2 --map " + map + " --frames 400 --every 50 --keys 30-160:RightArrow"
            + " --watch CorruptMonk,HudLifeCounterEnemy(Clone),HudLifeCounterEnemy(Clone)(Clone)");

        dynamic tiles = session.Get("MainGameScript2.TileMap");
        Assert.Equal(94, (int)tiles.GetTile(12, 111, 0));
        Assert.Equal(94, (int)tiles.GetTile(13, 114, 0));
        string lastFrame = output.Substring(output.IndexOf("frame 400"));
        Assert.Equal(18, Regex.Matches(lastFrame, @"HudLifeCounterEnemy.* active").Count);
        Assert.Matches(@"CorruptMonk at .* active clip Laughing", output);

        Play.DefeatTheBoss(session);
        Play.On(session, 1200, Enumerable.Range(1, 9).Select(i => (i * 100 + 100, i * 100 + 130, "S")).Append((1, 1100, "RightArrow")).ToArray());

        Assert.Equal(1000, session.Get("MainGameScript2._score"));
        Assert.Equal(3, session.Get("MainGameScript2._theaterScene"));
        Assert.Equal(3, session.Get("MainGameScript2._stageNumberStatic"));
    }

    [Fact]
    public void TheShadowPrinceEscapesWhenDefeatedAndStageOnesDoorsOpenForThePlayer()
    {
        using var session = new Session();
        string map = Play.BossRoom(session, 31, 255, 124, 123, 122);
        session.Run("--level 1 --map " + map + " --frames 400 --keys 30-160:RightArrow");
        dynamic tiles = session.Get("MainGameScript2.TileMap");
        Assert.NotEqual(-1, (int)tiles.GetTile(12, 111, 0));

        Play.DefeatTheBoss(session);
        Play.On(session, 600);

        Assert.True((bool)session.Get("MainGameScript2._priusDead"));
        Assert.Equal(-1, (int)tiles.GetTile(12, 111, 0));
        var beaten = Play.Position(session, "Player");
        Play.On(session, 60, (1, 60, "LeftArrow"));
        Assert.True(Play.Position(session, "Player").X < beaten.X - 50);
    }

    [Fact]
    public void LordBaduksGrabHoldsTheHeroInFrontOfAndAboveHim()
    {
        using var session = new Session();
        // Stage 7's player (31) and end of stage (95): Lord Baduk comes 100 past the end when the
        // player nears it. His grab jump is one of his random picks, so it is started here.
        string map = session.Map(new[] { "60 200", "Spawns 5 111 31", "Spawns 30 110 95" }.Concat(Enumerable.Range(100, 11).Select(row => "Platfs 0 " + row + " 1 60")).ToArray());
        session.Run("--level 7 --map " + map + " --frames 300 --keys 30-200:RightArrow");
        Play.Attack(session, "Guillotine");
        Play.On(session, 120, (1, 85, "RightArrow"));

        var boss = Play.Position(session, "LordBaduk");
        Assert.Equal((boss.X - 30, boss.Y + 30), Play.Position(session, "Player"));
    }

    [Fact]
    public void TheEvilCloudWindsUpBeforeEachOfItsFireAttacks()
    {
        using var session = new Session();
        // Stage 3's markers.
        string map = Play.BossRoom(session, 23, 191, 565, 564, 563);
        session.Run("--level 3 --map " + map + " --frames 700 --keys 30-160:RightArrow");
        for (int attack = 1; attack <= 2; attack++)
        {
            // The cloud's own pick may be mid wind-up; standing for a frame starts each one anew.
            Play.Attack(session, "Standing");
            Play.On(session, 1);
            Play.Attack(session, "PrepareAttackFire");
            Play.On(session, 20);
            Assert.Equal("PrepareAttackFire", Play.Flow(session));
            Play.On(session, 60);
            Assert.NotEqual("PrepareAttackFire", Play.Flow(session));
        }
    }
}
