/*
 * Drives the title's options menus with key sequences that Keys.Steps builds from the frame TITLE.
 * Each test then checks the printed menu text and what SaveLoad reads back once SaveFiles.Use
 * points it at the session's folder. Some tests seed the settings first with SaveFiles.Write. One
 * copies the first session's saved settings file into a second session's folder, so that run
 * starts with the remapped keys.
 */
using System.IO;
using Assets.Scripts;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// Every key sequence in these tests starts at this frame, and each run's --frames count (4320
    /// to 4900) lies beyond it.
    /// </summary>
    private const int TITLE = 4300;

    [Fact]
    public void TheTitlesOptionsChangeEachMenusSettingsAndSaveThem()
    {
        using var session = new Session();

        // OPTIONS; AUDIO: master volume down; VIDEO > BRIGHTNESS: up; CONTROLS: invert Y; PRO
        // INTERFACE: all three switched; back out to the title.
        string output = session.Run("--frames 4900 --every 20 --keys " + Keys.Steps(TITLE, "Return", "DownArrow", "Return",
            "Return", "LeftArrow", "Escape",
            "DownArrow", "Return", "DownArrow", "DownArrow", "Return", "RightArrow", "Escape", "Escape",
            "DownArrow", "Return", "RightArrow", "Escape",
            "DownArrow", "Return", "RightArrow", "DownArrow", "RightArrow", "DownArrow", "RightArrow", "Escape", "Escape"));

        // The whole printout is searched as one string, so these lines pass if the text appeared
        // at any sampled frame, not only at the last.
        Assert.Contains("MASTER VOLUME < 90% >", output);
        Assert.Contains("text OptionsTextMesh(Clone): ADJUST THE BRIGHTNESS |  |  |  |           BRIGHTNESS < 10% >", output);
        Assert.Contains("INVERT Y AXIS < On >", output);
        Assert.Contains("SPEEDRUN TIMER < On > |  |  | COMPLETIONIST < On > |  |  | NO FOCUS PAUSE < Off >", output);
        // TrimEnd drops trailing whitespace so the last printed line can be matched: the final two
        // Escapes must leave the title menu as the last text.
        Assert.EndsWith("text MenuText3: START GAME |  | OPTIONS |  | EXIT", output.TrimEnd());
        // Use replaces SaveLoad's in-memory settings with fresh ones, so LoadSettings below reads
        // the file the run wrote.
        SaveFiles.Use(session.DataPath);
        SaveSettings settings = SaveLoad.LoadSettings();
        // The order matches the fields read: volume 90 after one LeftArrow, brightness 10 after
        // one RightArrow, invert Y on, speedrun timer and completionist on, and the no-focus pause
        // switched to 0, as its Off line shows.
        Assert.Equal(new[] { 90, 10, 1, 1, 1, 0 }, new[] { settings.globalVolume, settings.brightness, settings.invertYAxis,
            settings.speedRunTimer, settings.completionist, settings.noFocusAutoPause });
    }

    [Fact]
    public void AnotherLanguageShowsInTheTitleTheOptionsAndTheIntro()
    {
        using var session = new Session();
        // A floor at row 110 with spawn marker 296, passed with --map for the game started from
        // slot 1 after the language change.
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296");

        // OPTIONS; up to LANGUAGE, right to Spanish; close; up to START GAME; slot 1.
        string output = session.Run("--map " + map + " --frames 4560 --every 20 --keys " + Keys.Steps(TITLE, "Return", "DownArrow", "Return",
            "UpArrow", "RightArrow", "Escape", "UpArrow", "Return", "Return"));

        // The options header, the title menu and the intro text must all print in Spanish.
        Assert.Contains("text OptionsTextMesh:         OPCIONES |  |  |  | AUDIO |  |  | VÍDEO", output);
        Assert.Contains("text MenuText3: EMPEZAR |  | OPCIONES |  | SALIR", output);
        Assert.Contains("text PotionMasterText:  |  |   La tierra tiembla bajo la aldea.", output);
        SaveFiles.Use(session.DataPath);
        // Spanish is stored as language 1.
        Assert.Equal(1, SaveLoad.LoadSettings().language);
    }

    [Fact]
    public void TheSavedLanguageIsReadAtTheStart()
    {
        using var session = new Session();
        // Only the settings file is written; its language 4 is read at start, so the creation text
        // and the title menu print in German.
        SaveFiles.Write(session.DataPath, new SaveSettings { language = 4 });

        string output = session.Run("--frames 4320 --every 20 --keys " + Keys.Steps(TITLE, "Return"));

        Assert.Contains("text CreationText:  |   Vor langer Zeit schuf eine Göttin eine Welt", output);
        Assert.Contains("text MenuText3: SPIEL STARTEN |  | OPTIONEN |  | BEENDEN", output);
    }

    [Fact]
    public void RemappedKeysAreSavedAndTheNextStartPlaysWithThem()
    {
        using var session = new Session();

        // OPTIONS > CONTROLS > CONFIGURE KEYS: left, right, up, down, fire, jump, weapon left and
        // right, pause.
        string output = session.Run("--frames 4700 --every 20 --keys " + Keys.Steps(TITLE, "Return", "DownArrow", "Return",
            "DownArrow", "DownArrow", "Return", "DownArrow", "Return", "A", "Z", "I", "K", "J", "L", "Q", "R", "P", "Escape", "Escape"));

        Assert.Contains("KEY FOR: Change Weapon Right", output);
        SaveFiles.Use(session.DataPath);
        // Each value is the lowercase character code of a pressed key in pressing order (97 for A,
        // 122 for Z, through 112 for P), one for each of the nine actions listed above.
        Assert.Equal(new[] { 97, 122, 105, 107, 106, 108, 113, 114, 112 }, SaveLoad.LoadSettings().controllerMap);

        // SAVE_PATH_SETTINGS still points at the first session's folder from the Use call above,
        // so the copy carries the remapped keys into the second session.
        using var next = new Session();
        Directory.CreateDirectory(next.DataPath);
        File.Copy(SaveLoad.SAVE_PATH_SETTINGS, Path.Combine(next.DataPath, "savvSettings.ahnw"));
        string map = next.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296");

        // With the new keys, RightArrow held to frame 60 leaves the hero at x 96, and Return at 80
        // opens no pause. Z, now right, moves the hero to 177.5998 by frame 140, and P, now pause,
        // opens the pause menu by frame 160.
        string stage = next.Run("--level 2 --map " + map + " --frames 160 --every 20 --keys 20-60:RightArrow,80-81:Return,100-140:Z,150-151:P --watch Player");

        Assert.Contains("Player at (96, 1791)", Printout.At(stage, 60));
        Assert.DoesNotContain("PauseText", Printout.At(stage, 100));
        Assert.Contains("Player at (177.5998, 1791)", Printout.At(stage, 140));
        Assert.Contains("text PauseText(Clone): CONTINUE", Printout.At(stage, 160));
    }

    [Fact]
    public void LeavingTheKeyConfigurationBetweenTheKeysOfAnAxisKeepsTheSavedKeys()
    {
        using var session = new Session();

        // CONFIGURE KEYS: the key for Left only, then back out of the options and EXIT the game.
        string output = session.Run("--frames 4700 --every 20 --keys " + Keys.Steps(TITLE, "Return", "DownArrow", "Return",
            "DownArrow", "DownArrow", "Return", "DownArrow", "Return", "A", "Escape", "Escape", "Escape", "DownArrow", "Return"));

        // After A is taken for Left, the prompt has moved on to Right, the other key of that axis,
        // when the Escapes leave it.
        Assert.Contains("KEY FOR: Right", output);
        // EXIT ends the run early: the last printout is frame 4560 on the title (level 0), not
        // frame 4700.
        Assert.StartsWith("frame 4560 level 0", output.Substring(output.LastIndexOf("frame ")));
    }

    [Fact]
    public void TheSpeedrunTimerAndTheCompletionistWindowShowInAStageAsSaved()
    {
        using var session = new Session();
        // Writing these settings before the run makes the stage start with the timer and the
        // completionist window on.
        SaveFiles.Write(session.DataPath, new SaveSettings { speedRunTimer = 1, completionist = 1 });
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296");

        string output = session.Run("--level 2 --map " + map + " --frames 80 --every 40 --keys 60-61:Return");

        // At frame 40 only the timer shows. The completion counts appear by frame 80, after Return
        // at 60, and read 0/0 because this map places no enemy.
        Assert.Contains("text SpeedrunTimerText: 00m 00s 659ms", Printout.At(output, 40));
        Assert.DoesNotContain("TotalEnemiesText", Printout.At(output, 40));
        Assert.Contains("text TotalEnemiesText: 0/0", Printout.At(output, 80));
    }
}
