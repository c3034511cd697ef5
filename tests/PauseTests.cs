/*
 * Pauses a small stage-2 run and checks, from the printout at chosen frames, the pause menu, its
 * options screen, the confirmation prompts and the pause on losing focus. PAUSE_MENU holds the
 * four menu lines as they print one after another. PlayerAt pulls the hero's position line from
 * one frame's printout so that two frames can be compared.
 */
using System.Linq;
using Assets.Scripts;
using Xunit;

public class PauseTests
{
    /// <summary>
    /// Lines of one frame's printout are joined by a newline and a two-space indent, so this
    /// matches only when the four entries print consecutively.
    /// </summary>
    private const string PAUSE_MENU = "text PauseText(Clone): CONTINUE\n  text PauseText(Clone): OPTIONS\n  text PauseText(Clone): QUIT TO TITLE\n  text PauseText(Clone): EXIT GAME";

    [Fact]
    public void PauseStopsTheStageOpensTheOptionsOverItAndContinueResumes()
    {
        using var session = new Session();

        // Right is held until the options open and after CONTINUE. Pause; OPTIONS, AUDIO, back and
        // close; CONTINUE.
        string output = session.Run("--level 2 --map " + Map(session) + " --frames 260 --every 20 --watch Player --keys 30-100:RightArrow,200-260:RightArrow,"
            + Keys.Steps(60, "Return", "DownArrow", "Return", "Return", "Escape", "Escape", "UpArrow", "Return"));

        Assert.Contains(PAUSE_MENU, Printout.At(output, 60));
        Assert.Contains("text OptionsTextMesh(Clone):         AUDIO", Printout.At(output, 140));
        Assert.Contains(PAUSE_MENU, Printout.At(output, 180));
        // Right is held from 30 to 100, so equal positions at 60 and 100 show that the pause stops
        // the hero. Differing positions at 220 and 260 show that it moves again after CONTINUE.
        Assert.Equal(PlayerAt(output, 60), PlayerAt(output, 100));
        Assert.DoesNotContain("PauseText", Printout.At(output, 220));
        Assert.NotEqual(PlayerAt(output, 220), PlayerAt(output, 260));
    }

    [Fact]
    public void QuittingToTheTitleOrExitingTheGameAsksFirst()
    {
        using (var session = new Session())
        {
            // QUIT TO TITLE opens on YES: down to NO keeps the pause; again, YES goes to the title.
            string output = session.Run("--level 2 --map " + Map(session) + " --frames 220 --every 20 --keys "
                + Keys.Steps(60, "Return", "DownArrow", "DownArrow", "Return", "DownArrow", "Return", "Return", "Return"));

            Assert.Contains("text ConfirmationText: QUIT TO TITLE? |  |      YES |  |      NO", Printout.At(output, 120));
            Assert.Contains(PAUSE_MENU, Printout.At(output, 160));
            Assert.DoesNotContain("ConfirmationText", Printout.At(output, 160));
            // Level 0 at frame 200 is the title, reached after the second YES.
            Assert.StartsWith("frame 200 level 0", Printout.At(output, 200));
        }
        using (var session = new Session())
        {
            string output = session.Run("--level 2 --map " + Map(session) + " --frames 300 --every 20 --keys "
                + Keys.Steps(60, "Return", "UpArrow", "Return", "Return"));

            Assert.Contains("text ConfirmationText: EXIT GAME? |  |      YES |  |      NO", Printout.At(output, 100));
            // Confirming EXIT GAME ends the run: the last printout is frame 120, short of the 300
            // frames asked for.
            Assert.StartsWith("frame 120 level 2", output.Substring(output.LastIndexOf("frame ")));
        }
    }

    [Fact]
    public void LosingFocusPausesTheStageUnlessTheSettingIsOff()
    {
        using (var session = new Session())
        {
            // --unfocus 50 drops focus between the samples at 40 and 60.
            string output = session.Run("--level 2 --map " + Map(session) + " --frames 100 --every 20 --unfocus 50");

            Assert.DoesNotContain("PauseText", Printout.At(output, 40));
            Assert.Contains(PAUSE_MENU, Printout.At(output, 60));
        }
        using (var session = new Session())
        {
            // Writing noFocusAutoPause 0 before the run turns the automatic pause off, so no frame
            // shows PauseText.
            SaveFiles.Write(session.DataPath, new SaveSettings { noFocusAutoPause = 0 });

            string output = session.Run("--level 2 --map " + Map(session) + " --frames 100 --every 20 --unfocus 50");

            Assert.DoesNotContain("PauseText", output);
        }
    }

    private static string Map(Session session)
    {
        return session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296");
    }

    private static string PlayerAt(string output, int frame)
    {
        // Single throws unless the frame's printout has exactly one hero position line.
        return Printout.At(output, frame).Split('\n').Single(line => line.StartsWith("  Player at "));
    }
}
