/*
 * Turns each award into a one-line call: every public method passes one ACH_ flag of the shared
 * SaveLoad.savedSettings by reference to Obtained, which holds the only logic. Obtained sets the
 * flag, saves the settings only when that changes it, and then hands the settings to Steam on
 * every call. The class keeps no state of its own; the steam argument is only passed on to the
 * Steam call.
 */
namespace Assets.Scripts
{
    /// <summary>
    /// One method per award, named after what earns it. Each records its ACH_ flag in the saved
    /// settings and mirrors the settings into Steam, whose Update then unlocks the award. The game
    /// calls them on every frame their condition holds, so the settings file is written only the
    /// first time.
    /// </summary>
    public static class AchievementsMethods
    {
        public static void OtherWorldAchievementObtained(SteamStatsAndAchievements steam)
        {
            // The flag goes by ref, which C# allows only for fields, so each ACH_ member must stay
            // a field; a new award needs a new field and a method like this one. Flag and method
            // names need not match: this one writes ACH_A_HOLE_NEW_WORLD.
            Obtained(ref SaveLoad.savedSettings.ACH_A_HOLE_NEW_WORLD, steam);
        }

        public static void FairyAchievementObtained(SteamStatsAndAchievements steam)
        {
            // Writes ACH_FAY; when tracing where an award is set, search by the flag's name rather
            // than the method's.
            Obtained(ref SaveLoad.savedSettings.ACH_FAY, steam);
        }

        public static void LightningCoreAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_LIGHTNING_CORE, steam);
        }

        public static void FireIceAchievementObtained(SteamStatsAndAchievements steam)
        {
            // Both elements share the single flag ACH_FIRE_ICE_CORE.
            Obtained(ref SaveLoad.savedSettings.ACH_FIRE_ICE_CORE, steam);
        }

        public static void BloodCoreAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_BLOOD_CORE, steam);
        }

        public static void InfernoTowerAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_INFERNO_TOWER, steam);
        }

        public static void PriusDeadAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_PRIUS_DEAD, steam);
        }

        public static void DarkCoreAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_DARK_CORE, steam);
        }

        public static void NPCStage1AchievementObtained(SteamStatsAndAchievements steam)
        {
            // Each NPC stage has its own flag, so stages 1 to 5 are five awards and one call never
            // sets another stage's flag.
            Obtained(ref SaveLoad.savedSettings.ACH_NPC_STAGE1, steam);
        }

        public static void NPCStage2AchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_NPC_STAGE2, steam);
        }

        public static void NPCStage3AchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_NPC_STAGE3, steam);
        }

        public static void NPCStage4AchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_NPC_STAGE4, steam);
        }

        public static void NPCStage5AchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_NPC_STAGE5, steam);
        }

        public static void OneupAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_1UP, steam);
        }

        public static void AnyPacifistAchievementObtained(SteamStatsAndAchievements steam)
        {
            // The Any methods write the single-stage PEACE and EXTERMINATE flags; the whole-game
            // ones are FinishPacifist and FinishExterminate below, with their own flags.
            Obtained(ref SaveLoad.savedSettings.ACH_PEACE_ANY_STAGE, steam);
        }

        public static void AnyExterminationAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_EXTERMINATE_ANY_STAGE, steam);
        }

        public static void PerfectPriusAchievementObtained(SteamStatsAndAchievements steam)
        {
            // The Perfect methods check no condition themselves; whatever makes a fight perfect is
            // decided before the call.
            Obtained(ref SaveLoad.savedSettings.ACH_PERFECT_PRIUS, steam);
        }

        public static void PerfectMonkAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_PERFECT_MONK, steam);
        }

        public static void PerfectCloudAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_PERFECT_CLOUD, steam);
        }

        public static void PerfectDragonAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_PERFECT_DRAGON, steam);
        }

        public static void PerfectDhrazaAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_PERFECT_DHRAZA, steam);
        }

        public static void PerfectPrius2AchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_PERFECT_PRIUS2, steam);
        }

        public static void PerfectBadukAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_PERFECT_BADUK, steam);
        }

        public static void PerfectSuperBadukAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_PERFECT_SUPER_BADUK, steam);
        }

        public static void FinishPriusEndingAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_PRIUS_ENDING, steam);
        }

        public static void FinishBossRushAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_BOSS_RUSH, steam);
        }

        public static void FinishChallengeModeAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_CHALLENGE_MODE, steam);
        }

        public static void FindBananaAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FIND_BANANA, steam);
        }

        public static void FindHeartAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FIND_HEART, steam);
        }

        public static void FindLifesAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FIND_LIFES, steam);
        }

        public static void FinishLessThanXAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_LESS_THAN_X, steam);
        }

        public static void FinishGamePlusAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_GAME_PLUS, steam);
        }

        public static void FinishGameAnyAchievementObtained(SteamStatsAndAchievements steam)
        {
            // ACH_FINISH_ANY is separate from ACH_FINISH_GOOD, so a good finish sets both only if
            // the caller makes both calls.
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_ANY, steam);
        }

        public static void FinishGoodAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_GOOD, steam);
        }

        public static void FinishAllNPCItemsAndGemsAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_ALL_NPC_ITEMS_GEMS, steam);
        }

        public static void FinishPacifistAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_PACIFIST, steam);
        }

        public static void FinishExterminateAchievementObtained(SteamStatsAndAchievements steam)
        {
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_EXTERMINATE, steam);
        }

        public static void FinishAllAchievementsAchievementObtained(SteamStatsAndAchievements steam)
        {
            // Set without checking the other ACH_ flags, so deciding that every award is held is
            // left to the caller.
            Obtained(ref SaveLoad.savedSettings.ACH_FINISH_ALL_ACHIEVEMENTS, steam);
        }

        /// <summary>
        /// Awards already in the settings from an earlier session are mirrored again too, so Steam
        /// gets any it missed.
        /// </summary>
        private static void Obtained(ref bool achievement, SteamStatsAndAchievements steam)
        {
            // Example: the first call finds the flag false, sets it, saves and mirrors; every
            // later call finds it true and only mirrors.
            if (!achievement)
            {
                // The flag is set before saving so the written file holds true; in the other order
                // the file would keep false until the next save.
                achievement = true;
                // The whole settings object is written, so any other changed setting is saved at
                // this point too.
                SaveLoad.SaveSettings(SaveLoad.savedSettings);
            }
            // This call takes the settings object rather than the flag, so what reaches Steam
            // depends on the settings, not on which award called.
            SaveLoad.savedSettings.SaveSettingsAndAchievementsIntoSteam(steam);
        }
    }
}
