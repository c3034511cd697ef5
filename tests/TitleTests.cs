/*
 * Drives the title screen from the start of a session, with key presses timed after the opening
 * intro. The tests cover starting on an empty slot, copying and deleting save slots, the
 * finished-game menu's NEW GAME+, BOSS RUSH and CHALLENGES, and leaving the title idle or choosing
 * EXIT. Keys.Steps builds the --keys option, and Printout.At cuts one frame's block out of the
 * printout. Save files are written to the session's data path before a run and read back from it
 * afterwards.
 */
using System.Linq;
using Assets.Scripts;
using Xunit;

/// <summary>
/// The start's --keys option for single presses, one every 20 frames (a third of a second, past
/// the menus' 0.2 s wait), each held for two frames.
/// </summary>
internal static class Keys
{
    public static string Steps(int from, params string[] keys)
    {
        // Key i is held from from + 20i to one frame later. For example, Steps(4300, "Return",
        // "Return") gives 4300-4301:Return,4320-4321:Return.
        return string.Join(",", keys.Select((key, i) => (from + 20 * i) + "-" + (from + 20 * i + 1) + ":" + key));
    }
}

/// <summary>
/// What the start printed for one frame: the line "frame N level L" and the lines under it.
/// </summary>
internal static class Printout
{
    public static string At(string output, int frame)
    {
        int start = output.IndexOf("frame " + frame + " level ");
        // Searching from start + 1 skips this block's own heading and stops at the next frame's
        // line. When no later frame follows, the block runs to the end of the output.
        int end = output.IndexOf("\nframe ", start + 1);
        return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
    }
}

public class TitleTests
{
    // The title's "PRESS START" blinks from about frame 4200, after the opening intro.
    private const int TITLE = 4300;

    [Fact]
    public void StartGameOnAnEmptySlotPlaysTheIntroAndStartsStageOne()
    {
        using var session = new Session();
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296");

        // Returns at 4300, 4320 and 4340 lead from PRESS START through START GAME to the empty
        // slot 1. The intro, scene 10, then leads into level 1 by frame 6400.
        string output = session.Run("--map " + map + " --frames 6400 --every 20 --keys " + Keys.Steps(TITLE, "Return", "Return", "Return"));

        Assert.Contains("text MenuText3: START GAME |  | OPTIONS |  | EXIT", output);
        Assert.Contains("text EmptyFileText: - EMPTY FILE -", output);
        Assert.Contains("text ProfileSelectText: - SELECT FILE -", output);
        Assert.Contains("text PotionMasterText:  |  |   The ground trembles under the village.", output);
        Assert.Equal(10, session.Get("MainGameScript2._theaterScene"));
        Assert.Equal(1, session.Get("Assets.Scripts.SaveLoad.selectedSlot"));
        Assert.Contains("frame 6400 level 1", output);
    }

    [Fact]
    public void TheProfileSelectorCopiesASlotToAnEmptyOneAndDeletesASlotOnceConfirmed()
    {
        using var session = new Session();
        SaveFiles.Write(session.DataPath, null, (0, 0), (1, 3));

        // Left from slot 1 wraps to DELETE (12), then COPY (11); right from DELETE wraps to slot 1.
        string output = session.Run("--frames 4700 --every 20 --keys " + Keys.Steps(TITLE, "Return", "Return",
            "LeftArrow", "LeftArrow", "Return", "RightArrow", "RightArrow", "Return", "RightArrow", "Return",
            "LeftArrow", "LeftArrow", "Return", "RightArrow", "Return", "Return"));

        Assert.Contains("text CopyOrDeleteText:             COPY FILE 1 TO...", output);
        Assert.Contains("text ConfirmationText: DELETE THIS FILE? |  |      YES |  |      NO", output);
        // Reading the saves back after the run shows index 1 deleted and index 2 holding the
        // stage-3 game copied into it.
        SaveFiles.Use(session.DataPath);
        SaveLoad.Load(0);
        Assert.Null(SaveLoad.savedGames[1]);
        Assert.Equal(3, SaveLoad.savedGames[2].stageNumber);
    }

    [Fact]
    public void AFinishedGameOffersNewGamePlusOnAnEmptySlot()
    {
        using var session = new Session();
        SaveFiles.Write(session.DataPath, new SaveSettings { gameCompleted = 1 }, (0, 0));
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296");

        // The five presses end at frame 4380. The third Return, on the empty slot, raises the mode
        // question, and DownArrow then Return picks NEW GAME+, which starts level 11 by frame
        // 4440.
        string output = session.Run("--map " + map + " --frames 4440 --every 20 --keys " + Keys.Steps(TITLE, "Return", "Return", "Return", "DownArrow", "Return"));

        Assert.Contains("text MenuText5: STORY MODE |  | BOSS RUSH |  | CHALLENGES |  | OPTIONS |  | EXIT", output);
        Assert.Contains("text ConfirmationText:  CHOOSE A MODE |  |    NEW GAME |  |    NEW GAME+", output);
        Assert.Contains("frame 4440 level 11", output);
        Assert.Equal(true, session.Get("MainGameScript2.newGamePlusActive"));
    }

    [Fact]
    public void AFinishedGamesMenuStartsBossRushAndChallenges()
    {
        // Each pair gives the presses and the level expected at frame 4440. One DownArrow picks
        // BOSS RUSH (level 1, with bossRushActive set); two pick CHALLENGES (level 10).
        foreach ((string[] keys, int level) in new[] { (new[] { "Return", "DownArrow", "Return" }, 1), (new[] { "Return", "DownArrow", "DownArrow", "Return" }, 10) })
        {
            // Each pass makes a new session and disposes of it at the end of that pass, so the two
            // runs share no session.
            using var session = new Session();
            SaveFiles.Write(session.DataPath, new SaveSettings { gameCompleted = 1 }, (0, 0));
            string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296");

            string output = session.Run("--map " + map + " --frames 4440 --every 20 --keys " + Keys.Steps(TITLE, keys));

            Assert.Contains("frame 4440 level " + level, output);
            Assert.Equal(level == 1, session.Get("MainGameScript2.bossRushActive"));
        }
    }

    [Fact]
    public void LeftAloneTheTitlePlaysTheGoddessIntroAndExitQuits()
    {
        using (var session = new Session())
        {
            // With no keys, the title is still up at frame 5900 and, left idle, plays scene 11 on
            // level 8 by frame 6100.
            string output = session.Run("--frames 6100 --every 100");

            Assert.Contains("frame 5900 level 0", output);
            Assert.Contains("frame 6100 level 8", output);
            Assert.Equal(11, session.Get("MainGameScript2._theaterScene"));
        }
        using (var session = new Session())
        {
            // The fourth press, at 4360, confirms EXIT. The output holds frame 4300 but stops
            // before 4400 is printed, so the game has quit.
            string output = session.Run("--frames 5000 --every 100 --keys " + Keys.Steps(TITLE, "Return", "DownArrow", "DownArrow", "Return"));

            Assert.Contains("frame 4300 level 0", output);
            Assert.DoesNotContain("frame 4400", output);
        }
    }
}
