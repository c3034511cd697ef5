/*
 * Places enemies through the start's map markers and checks the printout for their positions and
 * animation clips. It also reads the stage's kill record and score afterwards. One test walks a
 * snake through watching, lunging, being hit by the player and dying. Another puts the 34
 * challenge-stage markers on one floor and requires each to become a live enemy. Others check a
 * jumper, an invisible and a spike shield. Map builds the shared floor, to which each test adds
 * its own marker lines.
 */
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// A map 60 tiles wide, with a floor eleven rows deep under row 111 and these marker lines.
    /// </summary>
    private static string[] Map(params string[] markers)
    {
        // The map header, then one full-width floor line for each of rows 100 to 110.
        return new[] { "60 200" }.Concat(Enumerable.Range(100, 11).Select(row => "Platfs 0 " + row + " 1 60")).Concat(markers).ToArray();
    }

    [Fact]
    public void ASnakeFromItsMarkerWatchesLungesAtThePlayerAndDiesToAPotionAndTheKillIsCounted()
    {
        using var session = new Session();
        // The player starts at column 5 and the snake at column 12. The keys walk right, step back
        // left, tap right, then press D at frame 260.
        string output = session.Run("--level 2 --map " + session.Map(Map("Spawns 5 111 296", "Spawns 12 111 314"))
            + " --frames 340 --every 10 --keys 10-45:RightArrow,200-214:LeftArrow,240-241:RightArrow,260-261:D --watch Player,Snake(Clone)");

        // Exact printed positions and clips: the snake watching, lunging to x 163, the player's
        // hit clip, and the snake dying.
        Assert.Contains("Snake(Clone) at (208, 1788.5) active clip StandingDanger", output);
        Assert.Contains("Snake(Clone) at (163, 1788.5) active clip AttackB", output);
        Assert.Contains("clip A Being Hit", output);
        Assert.Contains("Snake(Clone) at (209.5, 1788.5) active clip Dying", output);
        // Once dead, the snake is gone from every printout from frame 330 on.
        Assert.DoesNotContain("Snake", output.Substring(output.IndexOf("frame 330")));
        Assert.Equal(100, session.Get("MainGameScript2._score"));
        // The kill record holds one entry, marked true, for the snake.
        var killed = (IDictionary)session.Get("MainGameScript2.enemiesKilled");
        Assert.Equal(true, Assert.Single(killed.Values.Cast<object>()));
    }

    [Fact]
    public void EveryEnemyMarkerOfTheChallengeStageBecomesItsEnemyAndKeepsUpdating()
    {
        // The challenge stage's tile numbers for the 34 enemy types; worms and fireflies follow
        // the line drawn from their cell.
        int[] markers = { 968, 969, 970, 971, 972, 973, 974, 975, 976, 977, 978, 979, 980, 992, 993, 994, 995, 997, 998, 999,
            1000, 1001, 1002, 1003, 1004, 1005, 1007, 1008, 1009, 1010, 1011, 1012, 1013, 1014 };
        // Twelve markers to a row, in columns 6 to 17, on rows 111, 114 and 117. For example, i =
        // 13 gives column 7, row 114. Each cell also gets a LineForEnemies line for enemies that
        // follow a line.
        var lines = markers.SelectMany((id, i) => new[] { $"Spawns {6 + i % 12} {111 + 3 * (i / 12)} {id}", $"LineForEnemies {6 + i % 12} {111 + 3 * (i / 12)} 1 3" });
        // Enemy names in marker order; Spider, Slime and Zombie repeat, so the watch list uses
        // Distinct.
        string[] clones = { "Jumper", "SpikeShield", "Turtle", "MirrorPlayer", "DarkDragon", "DarkHorse", "DarkCloud", "Worm", "Invisible",
            "ShadowFlier", "SwordShadow", "SpearShadow", "Nesyks", "Shadow", "Snake", "Spider", "Spider", "Crow", "FireSkull", "BadCloud",
            "FireGolem", "SnowWolf", "Yeti", "Bat", "BloodMonster", "Slime", "Zombie", "Zombie", "Zombie", "Slime", "HellHorse", "StoneEye",
            "Ghost", "Zombie" };
        // A wall four tiles high beside the player keeps the fire skull, which flies at the player
        // and bursts on touching it, on the markers' side.
        var player = new[] { "Spawns 2 111 960", "Platfs 4 111 1", "Platfs 4 112 1", "Platfs 4 113 1", "Platfs 4 114 1", "WormBreaks 0 0 -1", "MakeUp 0 0 -1" };
        using var session = new Session();
        string output = session.Run("--level 10 --map " + session.Map(Map(lines.Concat(player).ToArray()))
            + " --frames 300 --every 300 --watch " + string.Join(",", clones.Distinct().Select(c => c + "(Clone)")));

        // Every marker must have added its own entry to the kill record, so there are 34 entries.
        Assert.Equal(markers.Length, ((IDictionary)session.Get("MainGameScript2.enemiesKilled")).Count);
        // With a single printout at frame 300, the sorted names of active clones must match the
        // sorted list, repeats included. Each enemy must therefore still be alive and animating.
        var shown = Regex.Matches(output, @"(\w+)\(Clone\) at \(.*\) active clip \w").Select(m => m.Groups[1].Value).OrderBy(c => c);
        Assert.Equal(clones.OrderBy(c => c), shown);
    }

    [Fact]
    public void ASpawnedJumperHopsAtAPlayerInFrontAndASpawnedInvisibleDriftsThenCharges()
    {
        using var session = new Session();
        // The player is at column 18, a jumper at column 11 and an invisible at column 8 on row
        // 113.
        string output = session.Run("--level 10 --map " + session.Map(Map("Spawns 18 111 960", "Spawns 11 111 968", "Spawns 8 113 976"))
            + " --frames 300 --every 20 --watch Jumper(Clone),Invisible(Clone)");

        // The word boundary requires the clip to be exactly Jumping, not a longer name.
        Assert.Matches(@"Jumper\(Clone\) at .* clip Jumping\b", output);
        Assert.Matches(@"Invisible\(Clone\) at .* clip Preparing", output);
    }

    [Fact]
    public void ASpikeShieldStandsOnItsFloorTurnsToThePlayerAndThrowsAtHim()
    {
        // Stage 5: player 211, spike shield 207.
        using var session = new Session();
        // 300 frames printed every 20 give 15 samples.
        string output = session.Run("--level 5 --map " + session.Map(Map("Spawns 3 111 211", "Spawns 15 111 207")) + " --frames 300 --every 20 --watch SpikeShield(Clone),Player");

        // Every sample finds the spike shield at the same spot, so it never leaves its floor.
        Assert.Equal(15, Regex.Matches(output, @"SpikeShield\(Clone\) at \(250, 1791\) active").Count);
        Assert.Contains("SpikeShield(Clone) at (250, 1791) active clip Turning", output);
        Assert.Contains("SpikeShield(Clone) at (250, 1791) active clip Attack Throwing", output);
        // The player's hit clip shows that a throw landed.
        Assert.Contains("clip D Being Hit", output);
    }
}
