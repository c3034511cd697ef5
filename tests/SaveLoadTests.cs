/*
 * SaveFiles points the game's static SaveLoad at a session's folder and seeds it with slots and
 * settings. The tests use it to check loading a slot from the title, falling back to backups, and
 * the keys of a slot's dictionaries. Use must come before any direct SaveLoad call, because the
 * paths and the loaded slots and settings are static fields shared by every test here.
 */
using System.IO;
using Assets.Scripts;
using UnityEngine;
using Xunit;

/// <summary>
/// Save slots and settings in a session's folder, written and read through the game's SaveLoad.
/// </summary>
internal static class SaveFiles
{
    /// <summary>
    /// Points SaveLoad at the folder and writes these slots (slot number, stage) and settings.
    /// </summary>
    public static void Write(string folder, SaveSettings settings, params (int Slot, int Stage)[] slots)
    {
        // The paths are set first so that each slot and the settings are written into this folder.
        Use(folder);
        foreach ((int slot, int stage) in slots)
        {
            SaveLoad.Save(new SaveGame(true) { stageNumber = stage }, slot);
        }
        // A null settings argument writes default settings, so a settings file exists afterward in
        // either case.
        SaveLoad.SaveSettings(settings ?? new SaveSettings());
    }

    /// <summary>
    /// Points SaveLoad at the folder, with nothing loaded yet.
    /// </summary>
    public static void Use(string folder)
    {
        Directory.CreateDirectory(folder);
        SaveLoad.SAVE_PATH = Path.Combine(folder, "saveGamesSlots.ahnw");
        SaveLoad.SAVE_PATH_BACKUP = Path.Combine(folder, "saveGamesSlots_Backup.ahnw");
        SaveLoad.SAVE_PATH_SETTINGS = Path.Combine(folder, "savvSettings.ahnw");
        SaveLoad.SAVE_PATH_SETTINGS_BACKUP = Path.Combine(folder, "savvSettings_Backup.ahnw");
        // Ten empty slots and fresh settings drop anything loaded earlier, so the next Load or
        // LoadSettings reads the files.
        SaveLoad.savedGames = new SaveGame[10];
        SaveLoad.savedSettings = new SaveSettings();
    }
}

public class SaveLoadTests
{
    [Fact]
    public void ContinuingASlotFromTheTitleLoadsItsStageAndBacksUpTheSlotsAndSettings()
    {
        using var session = new Session();
        // Slot 0 holds stage 0 and slot 2 holds stage 3; the settings are the defaults.
        SaveFiles.Write(session.DataPath, null, (0, 0), (2, 3));
        string map = session.Map("60 200", "Platfs 0 110 1 60", "Spawns 5 112 296");

        string output = session.Run("--map " + map + " --frames 4400 --every 20 --keys " + Keys.Steps(4300, "Return", "Return", "RightArrow", "Return"));

        Assert.Contains("text StageText: STAGE 3", output);
        Assert.Contains("frame 4400 level 3", output);
        // The chosen slot is read from this session's own copy of SaveLoad, not from the one these
        // tests call directly.
        Assert.Equal(2, session.Get("Assets.Scripts.SaveLoad.selectedSlot"));
        // Both backup files must be present after the title has loaded the slot.
        Assert.True(File.Exists(Path.Combine(session.DataPath, "saveGamesSlots_Backup.ahnw")));
        Assert.True(File.Exists(Path.Combine(session.DataPath, "savvSettings_Backup.ahnw")));
    }

    [Fact]
    public void ADamagedFileIsReadFromTheBackupThatTheLastLoadLeftAndWithNeitherNothingLoads()
    {
        using var session = new Session();
        SaveFiles.Write(session.DataPath, new SaveSettings { language = 4 }, (1, 5));
        // These loads leave the backup files that the reads after the damage fall back to.
        SaveLoad.Load(1);
        SaveLoad.LoadSettings();
        File.WriteAllText(SaveLoad.SAVE_PATH, "damaged");
        File.WriteAllText(SaveLoad.SAVE_PATH_SETTINGS, "damaged");

        // Use clears what the loads above cached, so the next reads meet the damaged files and
        // must take their data from the backups.
        SaveFiles.Use(session.DataPath);
        Assert.Equal(5, SaveLoad.Load(1).stageNumber);
        Assert.Equal(4, SaveLoad.LoadSettings().language);

        File.Delete(SaveLoad.SAVE_PATH_BACKUP);
        File.Delete(SaveLoad.SAVE_PATH_SETTINGS_BACKUP);
        // With the main files damaged and the backups deleted, both loads return null.
        Assert.Null(SaveLoad.Load(1));
        Assert.Null(SaveLoad.LoadSettings());
    }

    [Fact]
    public void ALoadedSlotFindsItsKillsGemsAndChickensByStageAndPosition()
    {
        using var session = new Session();
        SaveFiles.Use(session.DataPath);
        var save = new SaveGame(true);
        save.enemiesKilled[Key(2, 40, 112)] = true;
        save.cristalsObtained[Key(3, 40, 112)] = true;
        save.chickenObtained[Key(2, 8, 96)] = false;
        SaveLoad.Save(save, 4);

        SaveGame loaded = SaveLoad.Load(4);

        Assert.True(loaded.enemiesKilled[Key(2, 40, 112)]);
        // Keys compare by stage as well as by position: the kill at stage 2 is not found under
        // stage 3 at the same spot.
        Assert.False(loaded.enemiesKilled.ContainsKey(Key(3, 40, 112)));
        Assert.True(loaded.cristalsObtained[Key(3, 40, 112)]);
        // The indexer finds the entry, so a false value survives the round trip as a stored false
        // rather than a missing key.
        Assert.False(loaded.chickenObtained[Key(2, 8, 96)]);
    }

    private static MainGameScript2.StageAndPosition Key(int stage, float x, float y)
    {
        return new MainGameScript2.StageAndPosition(stage, new MyVector2(new Vector2(x, y)));
    }
}
