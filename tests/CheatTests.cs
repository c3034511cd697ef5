using System.Linq;
using Xunit;

/// <summary>
/// The codes typed during a stage: q w e r a s d f u i o p turns the debug mode on, and the
/// controls' up up down down left right left right fire jump unlock the fairy's super dash.
/// </summary>
public class CheatTests
{
    /// <summary>
    /// Each key held for two frames, four frames apart, from frame 30.
    /// </summary>
    private static string Typed(params string[] keys)
    {
        return string.Join(",", keys.Select((key, i) => (30 + 4 * i) + "-" + (31 + 4 * i) + ":" + key));
    }

    private static string Stage(Session session, string keys)
    {
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 3 112 296");
        return session.Run("--level 2 --map " + map + " --frames 120 --every 120 --keys " + keys);
    }

    [Fact]
    public void TheTwoCodesTurnOnTheDebugModeAndTheFairyCheat()
    {
        using var session = new Session();
        Stage(session, Typed("Q", "W", "E", "R", "A", "S", "D", "F", "U", "I", "O", "P",
            "UpArrow", "UpArrow", "DownArrow", "DownArrow", "LeftArrow", "RightArrow", "LeftArrow", "RightArrow", "D", "S"));

        Assert.Equal(true, session.Get("MainGameScript2.debugModeActivatedWithCheats"));
        object settings = session.Get("Assets.Scripts.SaveLoad.savedSettings");
        Assert.Equal(true, settings.GetType().GetField("fairyCheatCodeActive").GetValue(settings));
    }

    [Fact]
    public void AWrongKeyOfTheCodeStartsItOver()
    {
        using var session = new Session();
        Stage(session, Typed("Q", "W", "E", "Q", "R", "A", "S", "D", "F", "U", "I", "O", "P"));

        Assert.Equal(false, session.Get("MainGameScript2.debugModeActivatedWithCheats"));
    }
}
