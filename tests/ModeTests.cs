/*
 * Drives the title menu and stage 10's screens with timed keys through Session.Run. Statics are
 * seeded with Session.Set beforehand, and printed texts, levels and static fields are checked
 * afterwards. Covered are challenge mode cleared and lost, New Game+ from an empty slot, boss
 * rush's game over, and its score screen. FinishedGame plays the Potion Master intro so slot 0
 * holds a save, then marks the game finished and returns to the title. Key timings are frame
 * numbers, so changing a menu's layout or delays shifts every test that uses it.
 */
using Xunit;

public class ModeTests
{
    [Fact]
    public void ChallengesFromTheTitleClearStageTenToTheirScoreScreen()
    {
        using var session = FinishedGame();
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 960", "Spawns 20 112 962");
        // Return, down twice, Return picks the mode by frame 350. Walking right 400 to 700 clears
        // the stage, and Return at 1300 leaves the score screen for level 0.
        string output = session.Run("--level 0 --map " + map + " --frames 1350 --every 50"
            + " --keys 100-101:Return,200-201:DownArrow,250-251:DownArrow,300-301:Return,400-700:RightArrow,1300-1301:Return");

        Assert.Contains("frame 350 level 10", output);
        Assert.Contains("text AdditionalText: CHALLENGE MODE - CLEARED! |  |  |  |     CONGRATULATIONS!", output);
        // The map has no enemy markers, so the count reads 0/0.
        Assert.Contains("text ScoreTextEnemies: 0/0", output);
        Assert.Contains("frame 1350 level 0", output);
        Assert.Contains("ACH_FINISH_CHALLENGE_MODE", (System.Collections.Generic.HashSet<string>)session.Get("Steamworks.SteamUserStats._achieved"));
    }

    [Fact]
    public void AChallengeGameOverShowsHowFarThePlayerGotAndRetriesTheChallenge()
    {
        using var session = new Session();
        // One super life and one normal life, so a single death at the marker on column 14 ends
        // the challenge.
        session.Set("MainGameScript2._superLifesStatic", 1);
        session.Set("MainGameScript2.normalLifesInCheckPoint", 1);
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 960", "Spawns 14 111 983 8", "Spawns 50 112 962");
        string output = session.Run("--level 10 --map " + map + " --frames 1250 --every 50 --keys 30-250:RightArrow,1200-1201:Return");

        Assert.Contains("text AdditionalText: CHALLENGE MODE - GAME OVER |  |  |  |       21% COMPLETED", output);
        // Return after game over retries the challenge on level 10, which restores three super
        // lives.
        Assert.Contains("frame 1250 level 10", output);
        Assert.Equal(true, session.Get("MainGameScript2.challengeModeActive"));
        Assert.Equal(3, session.Get("MainGameScript2._superLifesStatic"));
    }

    [Fact]
    public void NewGamePlusFromAnEmptySlotStartsStageOneOnItsOwnLevel()
    {
        using var session = FinishedGame();
        // Three Returns reach the mode prompt, and down then Return picks NEW GAME+, which runs on
        // level 11.
        string output = session.Run("--level 0 --map " + session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 31") + " --frames 500 --every 50"
            + " --keys 100-101:Return,200-201:Return,300-301:Return,370-371:DownArrow,420-421:Return");

        Assert.Contains("text ConfirmationText:  CHOOSE A MODE |  |    NEW GAME |  |    NEW GAME+", output);
        Assert.Contains("frame 500 level 11", output);
        Assert.Equal(true, session.Get("MainGameScript2.newGamePlusActive"));
    }

    [Fact]
    public void BossRushFromTheTitleStartsAtTheFirstBossWithOneLifeAndItsGameOverListsTheTimeAndHits()
    {
        using var session = FinishedGame();
        // A stored Prius time of 30 s is seeded; the game over line shows this run's 19.63 s
        // instead.
        session.Set("Assets.Scripts.TheaterScreens.ScoreScreen.timePrius", 30f);
        string map = session.Map("60 200", "Platfs 0 3 1 30", "Spawns 0 2 156 12", "Spawns 5 112 31");
        string output = session.Run("--level 0 --map " + map + " --frames 1550 --every 50 --watch Player"
            + " --keys 100-101:Return,200-201:DownArrow,300-301:Return,320-1550:RightArrow");

        Assert.Contains("frame 350 level 1", output);
        Assert.Contains("frame 1550 level 8", output);
        Assert.Contains("text AdditionalText:               BOSS RUSH - GAME OVER |  |  |         PRIUS --- 00m 19s 630ms --- HITS: 5", output);
        Assert.Equal(true, session.Get("MainGameScript2.bossRushActive"));
    }

    [Fact]
    public void TheBossRushScoreScreenListsEachBossTimeAndHitsAndTheirTotals()
    {
        using var session = new Session();
        // Seeds the boss rush results shown on the score screen. Prius has a time and no hits, so
        // it shows PERFECT!. Arcadio has 60.5 s and 2 hits, giving a total of 30 + 60.5 = 90.5 s,
        // shown as 01m 30s 500ms with 2 hits.
        session.Set("MainGameScript2.bossRushActive", true);
        session.Set("MainGameScript2._theaterScene", 8);
        session.Set("Assets.Scripts.TheaterScreens.ScoreScreen.timePrius", 30f);
        session.Set("Assets.Scripts.TheaterScreens.ScoreScreen.timeArcadio", 60.5f);
        session.Set("Assets.Scripts.TheaterScreens.ScoreScreen.heartsArcadio", 2);
        // No map is given, and Return at frame 200 leaves the score screen for the title.
        string output = session.Run("--level 8 --frames 250 --every 50 --keys 200-201:Return");

        Assert.Contains("        PRIUS --- 00m 30s 000ms --- PERFECT! |  |       ARCADIO --- 01m 00s 500ms --- HITS: 2", output);
        Assert.Contains("        TOTAL --- 01m 30s 500ms --- HITS: 2", output);
        Assert.Contains("frame 250 level 0", output);
    }

    /// <summary>
    /// A session whose slot 0 holds a game (saved by the new game that the Potion Master intro
    /// starts) and whose game counts as finished, back at the title as the way there leaves it.
    /// </summary>
    private static Session FinishedGame()
    {
        var session = new Session();
        // Theater scene 10 on level 8 plays the intro; Return at frame 10 starts the new game that
        // saves slot 0.
        session.Set("MainGameScript2._theaterScene", 10);
        session.Run("--level 8 --map " + session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 31") + " --frames 30 --keys 10-11:Return");
        // Set after the run so the title treats the game as finished, starting from stage 0.
        session.Set("MainGameScript2._finishTheGame", 1);
        session.Set("MainGameScript2._stageNumberStatic", 0);
        return session;
    }
}
