/*
 * With no level given, a session opens on level 8 with the creation text and scene 11. It reaches
 * the title's PRESS START, and Return held on frames 5800–5801 shows the three-entry menu by frame
 * 5900.
 */
using Xunit;

public class StartUpTests
{
    [Fact]
    public void LevelZeroPlaysTheOpeningIntroThenTheTitleShowsItsMenu()
    {
        using var session = new Session();
        string output = session.Run("--frames 5900 --every 100 --keys 5800-5801:Return");

        Assert.StartsWith("frame 100 level 8", output);
        Assert.Contains("text CreationText:", output);
        Assert.Equal(11, session.Get("MainGameScript2._theaterScene"));
        Assert.Contains("text PushStart: PRESS START", output);
        Assert.Contains("frame 5900 level 0", output);
        Assert.EndsWith("text MenuText3: START GAME |  | OPTIONS |  | EXIT", output.TrimEnd());
    }
}
