using System.Linq;
using Xunit;

public class NPCTests
{
    /// <summary>
    /// A session past the title with the pro interface's completionist window on, so that pausing
    /// shows the completion counts.
    /// </summary>
    private static Session WithCompletionist()
    {
        var session = new Session();
        session.Run("--frames 1");
        dynamic settings = session.Get("Assets.Scripts.SaveLoad.savedSettings");
        settings.completionist = 1;
        return session;
    }

    /// <summary>
    /// A map of the given height, 60 tiles wide, with a floor up to eleven rows deep whose top is
    /// row floorTop, and these marker lines.
    /// </summary>
    private static string[] Map(int height, int floorTop, params string[] markers)
    {
        return new[] { "60 " + height }.Concat(Enumerable.Range(floorTop - 10, 11).Select(row => "Platfs 0 " + row + " 1 60")).Concat(markers).ToArray();
    }

    [Fact]
    public void TheAngelShotFreeDropsInfiniteLivesAndCountsForCompletion()
    {
        using var session = WithCompletionist();
        session.Run("--level 5 --map " + session.Map(Map(200, 110, "Spawns 5 111 211", "LineForEnemies 0 0 -1", "WormBreaks 0 0 -1", "MakeUp 0 0 -1"))
            + " --frames 0");
        // Chained 70 above the spot where it lands, which is the player's height.
        Play.Place(session, "Angel", 200, 1869);
        // Under it, a shot straight up frees it; its reward falls 32 to its left.
        Play.On(session, 900, (20, 72, "RightArrow"), (80, 100, "UpArrow"), (85, 86, "D"), (700, 720, "LeftArrow"), (800, 801, "Return"));

        Assert.True((bool)session.Get("MainGameScript2.infinityLifes"));
        Assert.True(((bool[])session.Get("MainGameScript2.NPCObtained"))[12]);
        Assert.Equal("1/13", Play.Text(session, "TotalNPCSText"));
        Assert.Equal("1/1", Play.Text(session, "StageNPCSText"));
        Assert.True(((dynamic)session.Get("Assets.Scripts.SaveLoad.savedSettings")).ACH_NPC_STAGE5);
    }

    [Fact]
    public void TheAlchemistGivenTheFourItemsCastsTheSpellThatDropsTheHeartContainer()
    {
        using var session = WithCompletionist();
        foreach (int item in new[] { 1, 2, 3, 4 })
        {
            session.Set("MainGameScript2.item" + item, true);
        }
        // Stage 4's heart container comes to rest at that stage's floor height, 1592.
        session.Run("--level 4 --map " + session.Map(Map(180, 98, "Spawns 5 99 23", "HeartDoor 0 0 -1", "Artery1 0 0 -1", "Spawns2 0 0 -1"))
            + " --frames 0");
        Play.Place(session, "Alchemist", 200, 1592);
        Play.On(session, 800, (20, 40, "RightArrow"), (700, 718, "RightArrow"));

        Assert.True(((bool[])session.Get("MainGameScript2.NPCObtained"))[10]);
        Assert.True((bool)session.Get("MainGameScript2.heartObtained"));
        Assert.Equal(6, session.Get("Assets.Scripts.Player.MAX_LIFES"));
    }

    [Fact]
    public void EveryOneOfTheFirstStagesSevenNPCsCountsTowardItsStageAndItsAward()
    {
        using var session = WithCompletionist();
        // The scene's NPCs stand at its origin; a player beside them meets them all.
        session.Run("--level 1 --map " + session.Map(Map(4, 0, "Spawns 3 1 31")) + " --frames 600 --keys 100-130:LeftArrow,500-501:Return");

        Assert.Equal(new[] { true, true, true, true, true, true, true, false, false, false, false, false, false },
            (bool[])session.Get("MainGameScript2.NPCObtained"));
        Assert.Equal("7/7", Play.Text(session, "StageNPCSText"));
        Assert.True(((dynamic)session.Get("Assets.Scripts.SaveLoad.savedSettings")).ACH_NPC_STAGE1);
    }
}
