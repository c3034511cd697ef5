/*
 * Runs short stages with the hero watched and turns the printout into lists for the assertions.
 * Clips collects each active clip name of one watched object in printing order, and Heights
 * collects each y of the hero. Moves are checked by which clips appear and by how the heights rise
 * and fall around 1791, the hero's standing height on a floor at row 110.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The hero's moves through the start: stage 5 owns all four potions (player marker 211), stage 3
/// only the first two (marker 23). Keys: arrows, S jumps, D throws, W and E change the potion.
/// </summary>
public class PlayerTests
{
    private static List<string> Clips(string output, string name)
    {
        // Escape keeps the parentheses of "Player(Clone)" literal. Because " at" must follow the
        // name directly, "Player" does not match the clone's lines.
        return Regex.Matches(output, Regex.Escape(name) + @" at \(.*\) active clip (.*)").Select(m => m.Groups[1].Value.Trim()).ToList();
    }

    private static List<float> Heights(string output)
    {
        // Only the y after the comma is captured and parsed, one value per printed hero line.
        return Regex.Matches(output, @"Player at \(\S+, (\S+)\)").Select(m => float.Parse(m.Groups[1].Value)).ToList();
    }

    [Fact]
    public void TheHeroRunsJumpsTwiceCrouchesThrowsEachPotionAndDashes()
    {
        using var session = new Session();
        string map = session.Map("80 200", "Platfs 0 110 1 80", "Spawns 3 112 211");
        // S twice gives a jump and then a double jump, and D while holding down throws. E three
        // times changes the potion, with a D throw after each change. Down with S at 285 dashes,
        // then left walks.
        string output = session.Run("--level 5 --map " + map + " --frames 330 --every 10 --watch Player,Player(Clone) --keys "
            + "30-31:S,40-41:S,90-120:DownArrow,100-101:D,130-131:E,140-141:D,180-181:E,190-191:D,230-231:E,240-241:D,"
            + "280-300:DownArrow,285-286:S,310-330:LeftArrow");

        var hero = Clips(output, "Player");
        foreach (string clip in new[] { "D Jumping", "D Double Jumping", "D Crouching Attack", "A Attack", "B Attack", "C Attack", "C Slide Dash", "C Walking" })
        {
            Assert.Contains(clip, hero);
        }
        var potions = Clips(output, "Player(Clone)");
        Assert.Contains("D Projectile Loop", potions);
        Assert.Contains("A Attacking Potion", potions);
        Assert.Contains("B Lightning", potions);
        Assert.Contains("C Attack Ice Big", potions);
        // 1791 is the standing height on this floor, so the jump must lift the hero more than 100
        // above it.
        Assert.True(Heights(output).Max() > 1791 + 100);
    }

    [Fact]
    public void WithoutTheFourthPotionTheChangeKeysStepThroughTheOwnedOnesAndDownWithJumpIsAJump()
    {
        using var session = new Session();
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 3 112 23");
        string output = session.Run("--level 3 --map " + map + " --frames 100 --every 20 --watch Player --keys 20-21:E,40-41:E,60-61:W,70-100:DownArrow,85-86:S");

        // One clip is sampled every 20 frames from 20 to 100, and its prefix letter follows the
        // held potion. With two potions owned only A and B appear, and down with S at 85 gives A
        // Jumping rather than the slide dash seen when all four are owned.
        Assert.Equal(new[] { "A Standing", "B Standing", "A Standing", "A Crouching", "A Jumping" }, Clips(output, "Player"));
    }

    [Fact]
    public void OnlyOneDoubleJumpIsGivenBeforeTheHeroLandsAgain()
    {
        using var session = new Session();
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 3 112 23");
        string output = session.Run("--level 3 --map " + map + " --frames 150 --every 5 --watch Player --keys 30-31:S,45-46:S,80-81:S,95-96:S");

        var heights = Heights(output);
        // Sample i is frame (i + 1) × 5, so the peak must come before the third S at frame 80.
        int top = heights.IndexOf(heights.Max());
        Assert.True((top + 1) * 5 < 80);
        // From the peak until landing the heights may only fall, so the presses at 80 and 95 add
        // no lift.
        var landing = heights.Skip(top).TakeWhile(y => y > 1791).ToList();
        Assert.Equal(landing.OrderByDescending(y => y), landing);
        // The run must end back on the floor at 1791.
        Assert.Equal(1791, heights.Last());
    }

    [Fact]
    public void AHitCostsOneHeartAndTheHeroCannotBeHurtAgainForTwoSeconds()
    {
        using var session = new Session();
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296", "Spawns 3 111 319 5");
        string output = session.Run("--level 2 --map " + map + " --frames 130 --every 10 --watch HudLifeCounterPlayer,HudLifeCounterPlayer(Clone)");

        // Splitting at "frame " gives one block per sample after the leading text; each block
        // counts its active heart counters.
        var hearts = output.Split("frame ").Skip(1).Select(f => Regex.Matches(f, "HudLifeCounterPlayer.* active").Count).ToList();
        // The samples at frames 10 to 120 show four hearts and the one at 130 shows three.
        Assert.Equal(Enumerable.Repeat(4, 12).Append(3), hearts);
    }

    [Fact]
    public void BelowTheMiddleRowGravityIsTurnedOverAndTheHeroJumpsDownFromTheCeiling()
    {
        using var session = new Session();
        string map = session.Map("60 200", "Platfs 0 50 1 60", "Platfs 12 49 1", "Spawns 5 48 296");
        string output = session.Run("--level 2 --map " + map + " --frames 200 --every 10 --watch Player --keys 20-80:RightArrow,100-101:S");

        var heights = Heights(output);
        // With 16-unit rows, the floor at row 50 spans y 800 to 816. The hero hangs 15 below it at
        // 785, just as it stands 15 above a floor top when upright (1776 + 15 = 1791).
        Assert.Equal(800 - 15, heights[1]);
        // The jump goes downward: the lowest height must be more than 50 below 785.
        Assert.True(heights.Min() < 800 - 15 - 50);
        Assert.Equal(800 - 15, heights.Last());
        // Running right stops at x 178.5, short of the block at column 12, whose left edge is at x
        // 192.
        Assert.Contains("Player at (178.5, 785)", output);
    }

    [Fact]
    public void BelowTheMiddleRowUpStillLooksUpWithTheInvertYSettingOff()
    {
        using var session = new Session();
        string map = session.Map("60 200", "Platfs 0 50 1 60", "Spawns 5 48 296");
        string output = session.Run("--level 2 --map " + map + " --frames 60 --every 10 --watch Player --keys 20-60:UpArrow");

        // Only the last sample's clip is checked: holding UpArrow below the middle row still gives
        // the looking-up clip.
        Assert.Equal("A Looking Up", Clips(output, "Player").Last());
    }
}
