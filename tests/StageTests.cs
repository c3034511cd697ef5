/*
 * Plays small hand-written maps and checks the world through watched objects' printouts and
 * through statics read from the session after the run. Positions follow 16-unit tiles: column c's
 * centre is c × 16 + 8, and a hero standing on a floor at row 110 sits at y 1791.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Playing a stage through the start, on small stage-2 maps (IDEnum's stage-2 tile numbers: player
/// 296, rupee 250, chicken 232, 1up 284, checkpoint 286, spikes 319, snake 314).
/// </summary>
public class StageTests
{
    /// <summary>
    /// One row of 60 tiles at row 110; marker rows 111 and 112 sit just above it.
    /// </summary>
    private const string Floor = "Platfs 0 110 1 60";

    [Fact]
    public void TheMarkersBecomeThePlayerItemsAndAnEnemyAndTheCheckpointSavesWhatWasTaken()
    {
        using var session = new Session();
        // Two tiles at column 20 wall off the snake at column 39. The hero starts at column 3 and
        // passes the rupee, chicken, 1up and checkpoint markers on its way right.
        string map = session.Map("60 200", Floor, "Platfs 20 111 1", "Platfs 20 112 1", "Spawns 3 112 296",
            "Spawns 6 111 250", "Spawns 8 111 232", "Spawns 10 111 284", "Spawns 13 111 286", "Spawns 39 112 314");
        string output = session.Run("--level 2 --map " + map + " --frames 240 --every 240 --keys 1-200:RightArrow --watch Player,Snake(Clone)");

        // The hero stops at x 306.5 against the wall, whose left edge is at 20 × 16 = 320.
        Assert.Contains("Player at (306.5, 1791) active clip A Standing", output);
        Assert.Contains("Snake(Clone) at", output);
        // Score and lives are static fields of this session's game, read after the run.
        Assert.Equal(1000 + 200, session.Get("MainGameScript2._score"));
        Assert.Equal(3 + 1, session.Get("MainGameScript2._superLifesStatic"));
        dynamic checkpoint = session.Get("MainGameScript2._checkpoint");
        // (13 × 16 + 8, 111 × 16 + 27) = (216, 1803): the checkpoint column's centre, 27 above the
        // start of row 111.
        Assert.Equal((13 * 16 + 8f, 111 * 16 + 27f), ((float)checkpoint.x, (float)checkpoint.y));
        // The checkpoint's save must have written the slot file into the session's folder.
        Assert.True(File.Exists(Path.Combine(session.DataPath, "saveGamesSlots.ahnw")));
    }

    [Fact]
    public void EachDeathIsSleptOffUntilTheLastLifeThenTheContinueRestartsAtTheCheckpoint()
    {
        using var session = new Session();
        string map = session.Map("60 200", Floor, "Platfs 12 111 1", "Platfs 12 112 1", "Spawns 5 112 296", "Spawns 5 111 286",
            "Spawns 8 111 319 4");
        // Right is held long enough for the hero to keep reaching the spikes at column 8; Return
        // at 4900 picks CONTINUE.
        string output = session.Run("--level 2 --map " + map + " --frames 5000 --every 20 --keys 1-3500:RightArrow,4900-4901:Return --watch Player");

        var clips = Regex.Matches(output, "Player at .* clip (.*)").Select(m => m.Groups[1].Value.Trim()).ToList();
        // A waking counts only where the clip changes to A Waking, so a run of samples showing it
        // counts once; two wakings must precede the continue screen.
        Assert.Equal(2, clips.Where((clip, i) => clip == "A Waking" && clips[i - 1] != clip).Count());
        Assert.Contains("text PauseText: CONTINUE |  | QUIT TO TITLE", output);
        // [^f]* keeps the match inside the last block, frame 5000, where the hero stands at x 104
        // after the continue.
        Assert.Matches(@"frame 5000 level 2\s[^f]*Player at \(104, 1791\) active clip A Standing\s*$", output);
        Assert.Equal(1, session.Get("MainGameScript2.continuesUsed"));
        // One continue was used, and the lives are back to 3.
        Assert.Equal(3, session.Get("MainGameScript2._superLifesStatic"));
    }

    [Fact]
    public void AStageStartedDirectlyGivesTheHeroFullHearts()
    {
        using var session = new Session();
        string output = session.Run("--level 3 --map " + session.Map("60 200", Floor, "Spawns 3 112 23") + " --frames 2 --every 2 --watch HudLifeCounterPlayer,HudLifeCounterPlayer(Clone)");

        // The optional (Clone) suffix counts the original counter and its clones together; five
        // active counters make full hearts.
        Assert.Equal(5, Regex.Matches(output, @"HudLifeCounterPlayer(\(Clone\))? at \S+ \S+ active").Count);
    }

    [Fact]
    public void TheCreditsStageLoadsEachRupeeOnce()
    {
        using var session = new Session();
        string output = session.Run("--level 9 --map " + session.Map("60 2", "Platfs 0 0 1 60", "Spawns 21 1 974") + " --frames 10 --every 10 --watch ItemCrystal(Clone)");

        // Exactly one ItemCrystal line may appear in the single printout at frame 10.
        Assert.Single(Regex.Matches(output, "ItemCrystal"));
    }

    [Fact]
    public void StageFiveIsClearedAtTheMidBossDoorAndSavedForStageSeven()
    {
        using var session = new Session();
        string output = session.Run("--level 5 --map " + session.Map("80 200", "Platfs 0 110 1 80", "Spawns 3 112 211", "Spawns 15 111 374")
            + " --frames 60 --every 60 --keys 1-50:RightArrow");

        // The first printed frame, 60, is already level 7, so running right to marker 374 at
        // column 15 switched stages within the run.
        Assert.StartsWith("frame 60 level 7", output.Substring(output.IndexOf("frame")));
        Assert.Equal(7, session.Get("MainGameScript2._stageNumberStatic"));
        Assert.True(File.Exists(Path.Combine(session.DataPath, "saveGamesSlots.ahnw")));
    }

    [Fact]
    public void AFallingBlockTremblesUnderTheHeroThenFallsAwayAndLandsAsATile()
    {
        // Stage 4: the hero (23) starts on two falling blocks (205) of the floor, ten rows above a
        // lower floor.
        using var session = new Session();
        string map = session.Map("60 200", Floor, "Platfs 10 110 205 2", "Platfs 0 100 1 60", "Spawns 10 112 23");
        string output = session.Run("--level 4 --map " + map + " --frames 90 --every 10 --watch Player,FallingTile1(Clone)");

        // At frame 20 the hero still stands at x 176 on the blocks, while the falling block prints
        // at y 1768.
        Assert.Matches(@"Player at \(176, 1791\) active clip C Standing\s+FallingTile1\(Clone\) at \(\d+, 1768\) active", Printout.At(output, 20));
        // The hero ends at 1647 = 102 × 16 + 15. That is one row above the standing height on the
        // lower floor (101 × 16 + 15 = 1631), so it rests on the landed tile.
        Assert.EndsWith("Player at (176, 1647) active clip C Standing", output.TrimEnd());
        // By frame 90 the falling block's object no longer prints.
        Assert.DoesNotContain("FallingTile1", Printout.At(output, 90));
    }

    [Fact]
    public void CrouchingAtTheGoddessSpotOfStageOneForASecondAndAHalfBringsAChicken()
    {
        // The spot: x 8840 to 8890, crouching on a floor whose top is at y 2704 (row 168).
        using var session = new Session();
        string map = session.Map("600 200", "Platfs 530 168 1 60", "Spawns 550 170 31");
        string output = session.Run("--level 1 --map " + map + " --frames 160 --every 10 --keys 30-45:RightArrow,60-160:DownArrow --watch Player,ItemChicken(Clone)");

        // y 2719 = 2704 + 15, the standing offset above the floor top, and x 8848.405 lies inside
        // the spot.
        Assert.Contains("Player at (8848.405, 2719) active clip A Crouching", Printout.At(output, 140));
        Assert.DoesNotContain("ItemChicken", Printout.At(output, 140));
        // No chicken prints at frame 140; by frame 160 one has appeared at (8892, 2801).
        Assert.Contains("ItemChicken(Clone) at (8892, 2801) active", Printout.At(output, 160));
    }
}
