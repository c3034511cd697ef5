/*
 * Keeps the game-wide options and the achievement flags that SaveLoad writes to and reads from a
 * settings file kept apart from the save slots. The constructor sets default option values and
 * carries over the completion count from MainGameScript2. Objects loaded through BinaryFormatter
 * skip the constructor and take their values from the file instead.
 * SaveSettingsAndAchievementsIntoSteam pushes the achievement flags into a
 * SteamStatsAndAchievements object, and AllAchievementsUnlocked tests whether every achievement
 * other than the final one is set.
 */
using UnityEngine;

namespace Assets.Scripts {
    /// <summary>
    /// Required by SaveLoad's BinaryFormatter. Fields may only be primitives, arrays of primitives
    /// or types listed in SaveLoad's binder; otherwise a settings file holding them is refused on
    /// load.
    /// </summary>
    [System.Serializable]
    public class SaveSettings {

        //Variables A 
        public int gameCompleted;
        public bool fairyCheatCodeActive;
        public int resolution;
        public int brightness;
        public int globalVolume;
        public int musicVolume;
        public int soundVolume;
        public int fullScreen;
        public int filter;
        public int verticalSync;
        public int noFocusAutoPause;
        public int musicType;
        public int invertYAxis;
        public int speedRunTimer;
        public int completionist;
        public int language;
        /// <summary>
        /// The constructor never sets this, so a new object holds null here until a map is
        /// assigned.
        /// </summary>
        public int[] controllerMap;

        //Variables B - Achievements
        public bool ACH_A_HOLE_NEW_WORLD;
        public bool ACH_FAY;
        public bool ACH_LIGHTNING_CORE;
        public bool ACH_FIRE_ICE_CORE;
        public bool ACH_BLOOD_CORE;
        public bool ACH_INFERNO_TOWER;
        public bool ACH_PRIUS_DEAD;
        public bool ACH_DARK_CORE;
        public bool ACH_NPC_STAGE1;
        public bool ACH_NPC_STAGE2;
        public bool ACH_NPC_STAGE3;
        public bool ACH_NPC_STAGE4;
        public bool ACH_NPC_STAGE5;
        public bool ACH_1UP;
        public bool ACH_PEACE_ANY_STAGE;
        public bool ACH_EXTERMINATE_ANY_STAGE;
        public bool ACH_PERFECT_PRIUS;
        public bool ACH_PERFECT_MONK;
        public bool ACH_PERFECT_CLOUD;
        public bool ACH_PERFECT_DRAGON;
        public bool ACH_PERFECT_DHRAZA;
        public bool ACH_PERFECT_PRIUS2;
        public bool ACH_PERFECT_BADUK;
        public bool ACH_PERFECT_SUPER_BADUK;
        public bool ACH_FINISH_PRIUS_ENDING;
        public bool ACH_FINISH_BOSS_RUSH;
        public bool ACH_FINISH_CHALLENGE_MODE;
        public bool ACH_FIND_BANANA;
        public bool ACH_FIND_HEART;
        public bool ACH_FIND_LIFES;
        public bool ACH_FINISH_LESS_THAN_X;
        public bool ACH_FINISH_GAME_PLUS;
        public bool ACH_FINISH_ANY;
        public bool ACH_FINISH_GOOD;
        public bool ACH_FINISH_ALL_NPC_ITEMS_GEMS;
        public bool ACH_FINISH_PACIFIST;
        public bool ACH_FINISH_EXTERMINATE;
        public bool ACH_FINISH_ALL_ACHIEVEMENTS;                
                        

        /// <summary>
        /// These defaults apply only to a newly built object: resolution index 1, the three volumes
        /// at 100 and auto-pause on. Brightness, language and the other ints start at 0, and every
        /// achievement flag starts false.
        /// </summary>
        public SaveSettings () {
            this.resolution = 1;
            this.globalVolume = 100;
            this.musicVolume = 100;
            this.soundVolume = 100;
            this.noFocusAutoPause = 1; //True by default the windows don't work by default on background.

            //If this is true
            if (MainGameScript2._finishTheGame > this.gameCompleted) {
                this.gameCompleted = MainGameScript2._finishTheGame;
            }
        }

        /// <summary>
        /// Copies one way, from this object into steam, and only the achievement flags; no option
        /// field such as volume or resolution is passed. All 38 flags are assigned,
        /// ACH_FINISH_ALL_ACHIEVEMENTS included, so any new flag needs its own line here.
        /// </summary>
        public void SaveSettingsAndAchievementsIntoSteam(SteamStatsAndAchievements steam) {
            
            //Achievements Section
            steam.Ach_a_hole_new_world = this.ACH_A_HOLE_NEW_WORLD;
            steam.Ach_fay = this.ACH_FAY;
            steam.Ach_lightning_core = this.ACH_LIGHTNING_CORE;
            steam.Ach_fire_ice_core = this.ACH_FIRE_ICE_CORE;
            steam.Ach_blood_core = this.ACH_BLOOD_CORE;
            steam.Ach_inferno_tower = this.ACH_INFERNO_TOWER;
            steam.Ach_prius_dead = this.ACH_PRIUS_DEAD;
            steam.Ach_dark_core = this.ACH_DARK_CORE;
            steam.Ach_finish_any = this.ACH_FINISH_ANY;
            steam.Ach_npc_stage1 = this.ACH_NPC_STAGE1;
            steam.Ach_npc_stage2 = this.ACH_NPC_STAGE2;
            steam.Ach_npc_stage3 = this.ACH_NPC_STAGE3;
            steam.Ach_npc_stage4 = this.ACH_NPC_STAGE4;
            steam.Ach_npc_stage5 = this.ACH_NPC_STAGE5;
            steam.Ach_1up = this.ACH_1UP;
            steam.Ach_perfect_prius = this.ACH_PERFECT_PRIUS;
            steam.Ach_perfect_monk = this.ACH_PERFECT_MONK;
            steam.Ach_perfect_cloud = this.ACH_PERFECT_CLOUD;
            steam.Ach_perfect_dragon = this.ACH_PERFECT_DRAGON;
            steam.Ach_perfect_dhraza = this.ACH_PERFECT_DHRAZA;
            steam.Ach_perfect_prius2 = this.ACH_PERFECT_PRIUS2;
            steam.Ach_perfect_baduk = this.ACH_PERFECT_BADUK;
            steam.Ach_peace_any_stage = this.ACH_PEACE_ANY_STAGE;
            steam.Ach_exterminate_any_stage = this.ACH_EXTERMINATE_ANY_STAGE;
            steam.Ach_finish_good = this.ACH_FINISH_GOOD;
            steam.Ach_finish_less_than_x = this.ACH_FINISH_LESS_THAN_X;
            steam.Ach_finish_prius_ending = this.ACH_FINISH_PRIUS_ENDING;
            steam.Ach_finish_game_plus = this.ACH_FINISH_GAME_PLUS;
            steam.Ach_finish_pacifist = this.ACH_FINISH_PACIFIST;
            steam.Ach_finish_exterminate = this.ACH_FINISH_EXTERMINATE;
            steam.Ach_finish_boss_rush = this.ACH_FINISH_BOSS_RUSH;
            steam.Ach_finish_challenge_mode = this.ACH_FINISH_CHALLENGE_MODE;
            steam.Ach_perfect_super_baduk = this.ACH_PERFECT_SUPER_BADUK;
            steam.Ach_find_banana = this.ACH_FIND_BANANA;
            steam.Ach_find_heart = this.ACH_FIND_HEART;
            steam.Ach_find_lifes = this.ACH_FIND_LIFES;

            steam.Ach_finish_all_npc_items_gems = this.ACH_FINISH_ALL_NPC_ITEMS_GEMS;
            steam.Ach_finish_all_achievements = this.ACH_FINISH_ALL_ACHIEVEMENTS;            
            //END Achievements Section
        }

        /// <summary>
        /// Combines every achievement flag with &amp;&amp; except ACH_FINISH_ALL_ACHIEVEMENTS, so
        /// the result depends only on the other 37 flags. The chain stops at the first unset flag.
        /// A new achievement flag must be added to this condition, or it will not count toward the
        /// result.
        /// </summary>
        public bool AllAchievementsUnlocked() {
            bool allUnlocked = false;
            if (this.ACH_A_HOLE_NEW_WORLD && this.ACH_FAY && this.ACH_LIGHTNING_CORE && this.ACH_FIRE_ICE_CORE &&
                this.ACH_BLOOD_CORE && this.ACH_INFERNO_TOWER && this.ACH_PRIUS_DEAD && this.ACH_DARK_CORE &&
                this.ACH_NPC_STAGE1 && this.ACH_NPC_STAGE2 && this.ACH_NPC_STAGE3 && this.ACH_NPC_STAGE4 && this.ACH_NPC_STAGE5 &&
                this.ACH_1UP && this.ACH_PEACE_ANY_STAGE && this.ACH_EXTERMINATE_ANY_STAGE && this.ACH_PERFECT_PRIUS &&
                this.ACH_PERFECT_MONK && this.ACH_PERFECT_CLOUD && this.ACH_PERFECT_DRAGON && this.ACH_PERFECT_DHRAZA &&
                this.ACH_PERFECT_PRIUS2 && this.ACH_PERFECT_BADUK && this.ACH_PERFECT_SUPER_BADUK && this.ACH_FINISH_PRIUS_ENDING &&
                this.ACH_FINISH_BOSS_RUSH && this.ACH_FINISH_CHALLENGE_MODE && this.ACH_FIND_BANANA && this.ACH_FIND_HEART &&
                this.ACH_FIND_LIFES && this.ACH_FINISH_LESS_THAN_X && this.ACH_FINISH_GAME_PLUS && this.ACH_FINISH_ANY && 
                this.ACH_FINISH_GOOD && this.ACH_FINISH_ALL_NPC_ITEMS_GEMS && this.ACH_FINISH_PACIFIST && this.ACH_FINISH_EXTERMINATE) {
                allUnlocked = true;
            }
            return allUnlocked;
        }
    }
}
