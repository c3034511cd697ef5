/*
 * Drives level 8, where the story texts play, through whole sessions: the new-game intro from the
 * title, a stage clear, the ending, and a continue after the last life. Where a test sets static
 * fields before Run, they choose the scene or state the run starts from. The checks read the
 * printed frame blocks and the static values left after the run.
 */
using Xunit;

public class TheaterTests
{
    [Fact]
    public void NewGameFromTheTitlePlaysThePotionMasterIntroThenStageOne()
    {
        using var session = new Session();
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 31");
        // The run starts at the title on level 0. Each Return is held for two frames, and the six
        // presses carry it through the intro to stage 1 by frame 650.
        string output = session.Run("--level 0 --map " + map + " --frames 650 --every 25 --watch Player"
            + " --keys 30-31:Return,80-81:Return,150-151:Return,250-251:Return,350-351:Return,600-601:Return");

        Assert.Contains("frame 375 level 8\n  text PotionMasterText:  |  |   The ground trembles under the village.", output);
        Assert.Contains("frame 650 level 1", output);
        Assert.EndsWith("Player at (96, 1791) active clip A Standing", output.TrimEnd());
        Assert.Equal(1, session.Get("Assets.Scripts.SaveLoad.selectedSlot"));
    }

    [Fact]
    public void AStageClearAwardsTheWeaponThenTheMapLeadsToTheNextStage()
    {
        using var session = new Session();
        // Scene 3, set before the run, makes level 8 open on the stage clear that awards the
        // lightning potion. By frame 425 the Map is active, and by 475 stage 3 has begun.
        session.Set("MainGameScript2._theaterScene", 3);
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 23");
        string output = session.Run("--level 8 --map " + map + " --frames 475 --every 25 --watch Map,Player"
            + " --keys 100-101:Return,200-201:Return,400-401:Return");

        Assert.Contains("text WeaponGotText: YOU GOT THE |  | LIGHTNING POTION! |  |  |  |  | Switch potions with these buttons. |  | Its bolts fly fast and far.", output);
        Assert.Contains("frame 425 level 8\n  Map at (0, 0) active", output);
        Assert.Contains("frame 475 level 3", output);
        Assert.EndsWith("Player at (96, 1791) active clip B Standing", output.TrimEnd());
    }

    [Fact]
    public void TheEndingGoesThroughTheCreditsAndTheirMapToTheScoreScreenThenTheTitle()
    {
        using var session = new Session();
        session.Set("MainGameScript2._theaterScene", 6);
        // The score screen prints 125.5 s as 02m 05s 500ms: 2 × 60 = 120 leaves 5 s, and the 0.5 s
        // becomes 500 ms.
        session.Set("MainGameScript2.secondsForTheCredits", 125.5f);
        string output = session.Run("--level 8 --map " + session.Map("60 200", "Platfs 0 110 1 60") + " --frames 3400 --every 100 --keys 3300-3301:Return");

        Assert.Contains("text PotionMasterText:  |   You never gave up, not even once.", output);
        Assert.Contains("frame 3200 level 8\n  text ScoreTextTime: 02m 05s 500ms\n  text ScoreTextScore: 000000", output);
        Assert.Contains("frame 3400 level 0", output);
    }

    [Fact]
    public void LosingTheLastLifeOffersAContinueThatRestartsAtTheCheckpoint()
    {
        using var session = new Session();
        // With one life and RightArrow held over frames 30–250, the continue screen comes up. The
        // Returns at 1100 and 1200 answer it and pick CONTINUE, so level 2 is running again at
        // frame 1250 and continuesUsed counts 1.
        session.Set("MainGameScript2._superLifesStatic", 1);
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296", "Spawns 10 111 286", "Spawns 14 111 319 8");
        string output = session.Run("--level 2 --map " + map + " --frames 1250 --every 50 --watch Player"
            + " --keys 30-250:RightArrow,1100-1101:Return,1200-1201:Return");

        Assert.Contains("text ContinueText: Don't give up now! |  | My magic can lift you once more. |  | Will you try again?", output);
        Assert.Contains("text PauseText: CONTINUE |  | QUIT TO TITLE", output);
        Assert.Contains("frame 1250 level 2", output);
        Assert.EndsWith("Player at (184, 1791) active clip A Standing", output.TrimEnd());
        Assert.Equal(1, session.Get("MainGameScript2.continuesUsed"));
    }
}
