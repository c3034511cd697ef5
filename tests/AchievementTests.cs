/*
 * Checks that awards kept as boolean ACH_ fields of SaveSettings reach the platform's stats. An
 * award earned in play is sent at once, and a later session with the saved settings files copied
 * in sends it again. Each field, set alone, is pushed through SaveSettingsAndAchievementsIntoSteam
 * and then Update and must mark only the award of the same name. AllAchievementsUnlocked must fail
 * whenever any other award is missing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Steamworks;
using Xunit;

public class AchievementTests
{
    /// <summary>
    /// Reflection over the public fields whose names start with ACH_, so the tests follow the award
    /// list as fields are added; the SetValue(true) calls below need each of them to hold a bool.
    /// </summary>
    private static readonly FieldInfo[] Awards = typeof(SaveSettings).GetFields().Where(f => f.Name.StartsWith("ACH_")).ToArray();

    [Fact]
    public void AnAwardEarnedInPlayReachesThePlatformAndTheNextRunSendsItAgainFromTheSettings()
    {
        using var first = new Session();
        // This floor lies at row 48; the second run's floor is at row 110, where the award is not
        // earned in play.
        first.Run("--level 2 --map " + first.Map("60 200", "Platfs 0 48 1 60", "Spawns 5 50 296") + " --frames 60");
        Assert.Equal(new[] { "ACH_A_HOLE_NEW_WORLD" }, (HashSet<string>)first.Get("Steamworks.SteamUserStats._achieved"));

        using var next = new Session();
        string map = next.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296");
        // The settings files the first session saved are copied in, so the second run's award can
        // only come from them.
        foreach (string file in Directory.GetFiles(first.DataPath, "savvSettings*"))
        {
            File.Copy(file, Path.Combine(next.DataPath, Path.GetFileName(file)));
        }
        next.Run("--level 2 --map " + map + " --frames 60");
        Assert.Equal(new[] { "ACH_A_HOLE_NEW_WORLD" }, (HashSet<string>)next.Get("Steamworks.SteamUserStats._achieved"));
    }

    [Fact]
    public void EveryAwardInTheSettingsReachesThePlatformUnderItsOwnName()
    {
        foreach (FieldInfo award in Awards)
        {
            // Cleared on each pass so an award set in an earlier pass cannot count here.
            SteamUserStats.ResetAllStats(true);
            var steam = new SteamStatsAndAchievements();
            steam.InitializeStatsAndAchievements();
            var settings = new SaveSettings();
            award.SetValue(settings, true);

            settings.SaveSettingsAndAchievementsIntoSteam(steam);
            steam.Update();

            // Keeps the award names the platform reports as achieved; the list must hold only the
            // field set in this pass.
            Assert.Equal(new[] { award.Name }, Awards.Select(a => a.Name).Where(name => SteamUserStats.GetAchievement(name, out bool achieved) && achieved));
        }
    }

    [Fact]
    public void TheAllAwardsAwardNeedsEveryOtherAward()
    {
        var settings = new SaveSettings();
        FieldInfo[] others = Awards.Where(a => a.Name != "ACH_FINISH_ALL_ACHIEVEMENTS").ToArray();
        foreach (FieldInfo award in others)
        {
            award.SetValue(settings, true);
        }
        Assert.True(settings.AllAchievementsUnlocked());

        foreach (FieldInfo award in others)
        {
            // Each award is cleared in turn and then restored, so every failure isolates exactly
            // one missing award.
            award.SetValue(settings, false);
            Assert.False(settings.AllAchievementsUnlocked(), award.Name);
            award.SetValue(settings, true);
        }
    }
}
