/*
 * Loads music clips and sound effects from Resources into shared static fields and plays them,
 * with volumes scaled by the saved volume settings. LoadMusicAndSound must run first: it picks the
 * music clips for a stage number, adds the AudioSource components that every other method uses,
 * and fills the effect and sound-test tables the first time it runs. PlaySound and
 * UpdateDeltaForSounds share a counter and a timer that limit how many one-shot effects can pile
 * up in a short span. The fairy source plays one clip at a time, apart from that limit.
 */
namespace Assets.Scripts.SoundAssets
{
    using UnityEngine;
    using System.Collections.Generic;

    public class SoundAssets
    {
        /// <summary>
        /// Maps sound-test codes to resource base names: "M00" to "M25" are music names and "S00"
        /// to "S99" are effect names. It is filled only on the first LoadMusicAndSound call,
        /// because Dictionary.Add throws on a key that is already present.
        /// </summary>
        public static Dictionary<string, string> soundTestDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Becomes true after the first LoadMusicAndSound call and stays true. From then on, the
        /// tables in the static dictionaries are not filled again on later stage loads.
        /// </summary>
        public static bool _alreadyLoaded = false;

        /// <summary>
        /// audioSource is reassigned by each music branch of LoadMusicAndSound. audioSource2 is
        /// assigned only for stages 0 and 1; after other stages it keeps whatever it held before.
        /// </summary>
        public static AudioSource audioSource;
        public static AudioSource audioSource2;
        public static AudioSource audioSourceSoundTest;
        public static AudioSource audioSourceSounds;
        public static AudioSource audioSourceSoundsFairy;

        /// <summary>
        /// Each stage branch assigns only some of these clips. Any clip it does not touch keeps the
        /// value from an earlier load, so callers that read these fields get whatever the latest
        /// branch to set them loaded.
        /// </summary>
        public static AudioClip veryBigFire;
        public static AudioClip veryBigFireLoop;
        public static AudioClip boss;
        public static AudioClip boss2;
        public static AudioClip boss3;
        public static AudioClip musicClip;
        public static AudioClip musicClip2;
        public static AudioClip musicClip3;
        public static AudioClip musicClip4;
        public static AudioClip musicClip5;
        public static AudioClip musicClip6;
        public static AudioClip ending1;
        public static AudioClip ending2;
        public static AudioClip ending3;
        public static AudioClip introCreation;
        public static AudioClip introPotionMaster;
        public static AudioClip continueScreen;

        /// <summary>
        /// Maps effect names to clips loaded from "Sounds/&lt;name&gt;". The keys are exactly the
        /// names passed to AddSound. A lookup with any other name throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Time gathered since the effect counter was last lowered. It only goes back to zero when
        /// a decrement happens.
        /// </summary>
        private static float _deltaTimeForMusic = 0;
        /// <summary>
        /// Number of recent one-shot effects. PlaySound raises it, UpdateDeltaForSounds lowers it
        /// by one per elapsed 0.1 s, and reaching 9 triggers a stop-all.
        /// </summary>
        private static int _soundsBeingPlayed = 0;

        /// <summary>
        /// Every call adds new AudioSource components to gameObject. Calling it twice on the same
        /// object leaves the earlier components attached, but the static fields point only at the
        /// newest ones. Music is set up but not started here; callers must play audioSource or
        /// audioSource2 themselves.
        /// </summary>
        public static void LoadMusicAndSound(GameObject gameObject, int stageNumber)
        {
            // Numbers 11 to 20 share the setup of 1 to 10. For example, 13 becomes 3 and gets the
            // snow theme. A value such as 25 becomes 15, matches no branch, and only the effect
            // sources are created.
            if (stageNumber > 10) {
                stageNumber -= 10;
            }
            // Stage 0 prepares two looping sources, one with the title clip and one with its loop
            // clip, so the caller can choose which one to play.
            if (stageNumber == 0) {
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource2 = gameObject.AddComponent<AudioSource>();
                musicClip = LoadMusicFromResources("Music/TitleScreen");
                musicClip2 = LoadMusicFromResources("Music/TitleScreenLoop");
                audioSource.clip = musicClip;
                // Music volume is half of the product of the music and global percentages. For
                // example, music 80 and global 50 give 0.5 * 0.8 * 0.5 = 0.2.
                audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource.loop = true;
                audioSource2.clip = musicClip2;
                audioSource2.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource2.loop = true;
            } else if (stageNumber == 1) {
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource2 = gameObject.AddComponent<AudioSource>();
                // Stage 1 puts the fire clips on the two sources. The boss clip and musicClip2 are
                // only stored in their fields, for callers to put on a source later.
                veryBigFire = LoadMusicFromResources("Music/veryBigFire4");
                veryBigFireLoop = LoadMusicFromResources("Music/veryBigFire4Loop");
                boss = LoadMusicFromResources("Music/finalBoss");
                musicClip2 = LoadMusicFromResources("Music/bossIntro");
                audioSource.clip = veryBigFire;
                audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource.loop = true;
                audioSource2.clip = veryBigFireLoop;
                audioSource2.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource2.loop = true;
            } else if (stageNumber == 2) {
                audioSource = gameObject.AddComponent<AudioSource>();
                musicClip = LoadMusicFromResources("Music/forestTheme");
                boss = LoadMusicFromResources("Music/finalBoss");
                audioSource.clip = musicClip;
                audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource.loop = true;
            } else if (stageNumber == 3) {
                audioSource = gameObject.AddComponent<AudioSource>();
                musicClip = LoadMusicFromResources("Music/snow");
                boss = LoadMusicFromResources("Music/finalBoss");
                audioSource.clip = musicClip;
                audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource.loop = true;
            } else if (stageNumber == 4) {
                audioSource = gameObject.AddComponent<AudioSource>();
                musicClip = LoadMusicFromResources("Music/caveTheme");
                boss = LoadMusicFromResources("Music/finalBoss");
                boss2 = LoadMusicFromResources("Music/midBoss");
                audioSource.clip = musicClip;
                audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource.loop = true;
            } else if (stageNumber == 5) {
                audioSource = gameObject.AddComponent<AudioSource>();
                musicClip = LoadMusicFromResources("Music/samuraiTheme");
                boss = LoadMusicFromResources("Music/finalBoss");
                boss2 = LoadMusicFromResources("Music/midBoss");
                audioSource.clip = musicClip;
                audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource.loop = true;
            } else if (stageNumber == 7) {
                audioSource = gameObject.AddComponent<AudioSource>();
                musicClip = LoadMusicFromResources("Music/priusCastle");
                boss = LoadMusicFromResources("Music/priusBattle");
                boss2 = LoadMusicFromResources("Music/LastStage9");
                boss3 = LoadMusicFromResources("Music/superBossGood");
                audioSource.clip = musicClip;
                audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource.loop = true;
            } else if (stageNumber == 8) {
                // Stages 8 to 10 do not loop the main clip. They also load the map and fanfare
                // tracks into musicClip2 to musicClip6 so callers can swap clips on the same
                // source.
                audioSource = gameObject.AddComponent<AudioSource>();
                musicClip = LoadMusicFromResources("Music/villageMap");
                musicClip2 = LoadMusicFromResources("Music/forestMap");
                musicClip3 = LoadMusicFromResources("Music/snowMap");
                musicClip4 = LoadMusicFromResources("Music/caveMap");
                musicClip5 = LoadMusicFromResources("Music/underworldMap");
                musicClip6 = LoadMusicFromResources("Music/weaponObtained");
                ending1 = LoadMusicFromResources("Music/unkownFinalEndingNormal");
                continueScreen = LoadMusicFromResources("Music/continueScreenVersion2");
                introPotionMaster = LoadMusicFromResources("Music/introHero");
                introCreation = LoadMusicFromResources("Music/introGoddess");
                audioSource.clip = musicClip;
                audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource.loop = false;
            } else if (stageNumber == 9) {
                audioSource = gameObject.AddComponent<AudioSource>();
                musicClip = LoadMusicFromResources("Music/creditsHero");
                musicClip2 = LoadMusicFromResources("Music/forestMap");
                musicClip3 = LoadMusicFromResources("Music/snowMap");
                musicClip4 = LoadMusicFromResources("Music/caveMap");
                musicClip5 = LoadMusicFromResources("Music/underworldMap");
                musicClip6 = LoadMusicFromResources("Music/weaponObtained");
                audioSource.clip = musicClip;
                audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource.loop = false;
            } else if (stageNumber == 10) {
                audioSource = gameObject.AddComponent<AudioSource>();
                musicClip = LoadMusicFromResources("Music/superBossGood");
                musicClip2 = LoadMusicFromResources("Music/forestMap");
                musicClip3 = LoadMusicFromResources("Music/snowMap");
                musicClip4 = LoadMusicFromResources("Music/caveMap");
                musicClip5 = LoadMusicFromResources("Music/underworldMap");
                musicClip6 = LoadMusicFromResources("Music/weaponObtained");
                audioSource.clip = musicClip;
                audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                audioSource.loop = false;
            }
            // Both throttle values are cleared on every stage load, so a new stage starts with
            // room for nine quick effects.
            _deltaTimeForMusic = 0;
            _soundsBeingPlayed = 0;

            // These three sources are created for every stage number, including numbers that match
            // no music branch.
            audioSourceSounds = gameObject.AddComponent<AudioSource>();
            audioSourceSoundsFairy = gameObject.AddComponent<AudioSource>();
            audioSourceSoundTest = gameObject.AddComponent<AudioSource>();
            // The sound-test source uses the music and global volume percentages, not the sound
            // percentage, and loops its clip.
            audioSourceSoundTest.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
            audioSourceSoundTest.loop = true;
            // The effect clips are loaded only once per run; later stage loads reuse the same
            // clips. Every name must be unique, because AddSound uses Dictionary.Add.
            if (_alreadyLoaded == false) {
                CreateDictionaryForSoundTest();
                // The order of these calls does not matter, since each name is only a key. A name
                // with no matching file under Resources/Sounds is still added, with a null clip.
                AddSound("dragonMouthCloses");
                AddSound("1up");
                AddSound("checkpoint");
                AddSound("enemyAttack");
                AddSound("enemyDead");
                AddSound("gainLifeBoss");
                AddSound("gainLifePlayer");
                AddSound("playerAttack");
                AddSound("playerDead");
                AddSound("playerHurt");
                AddSound("playerJump");
                AddSound("playerShot");
                AddSound("holyWaterBroken");
                AddSound("rupee");
                AddSound("bossHurt");
                AddSound("finishStage");
                AddSound("charge");
                AddSound("fairyShot");
                AddSound("priusDefeat");
                AddSound("fairyIsComing");
                AddSound("littleDoor");
                AddSound("laughMonk");
                AddSound("monkBall");
                AddSound("monkThunder");
                AddSound("bubbling");
                AddSound("bastonazo");
                AddSound("staticElectricity");
                AddSound("teleport");
                AddSound("waterExplosion");
                AddSound("snake");
                AddSound("spider");
                AddSound("lightning");
                AddSound("wolfAU");
                AddSound("yetiSleeps");
                AddSound("yetiSpite");
                AddSound("fireSkullDies");
                AddSound("badCloud");
                AddSound("golemPunch");
                AddSound("golemAgainstWall");
                AddSound("shield");
                AddSound("evilCloudAngry");
                AddSound("evilCloudChargeIceFire");
                AddSound("evilCloudDie");
                AddSound("evilCloudExplosionElement");
                AddSound("evilCloudFlameThrower");
                AddSound("evilCloudIceThrower");
                AddSound("evilCloudRebound");
                AddSound("evilCloudSpite");
                AddSound("evilCloudSwallow");
                AddSound("slimeJumping");
                AddSound("iceReboundPotion");
                AddSound("fireReboundPotion");
                AddSound("zombie");
                AddSound("zombieFire");
                AddSound("zombieVomit");
                AddSound("ballDraco");
                AddSound("laserDraco");
                AddSound("rain");
                AddSound("eyeWallShot");
                AddSound("bloodMonsterArrow");
                AddSound("hellHorseBloodAndBones");
                AddSound("hellHorseGreenCloud");
                AddSound("activateSwitch");
                AddSound("heartExploding");
                AddSound("dodge");
                AddSound("dash");
                AddSound("dive");
                AddSound("activateShield");
                AddSound("sonicBoom");
                AddSound("blockVibrates");
                AddSound("doubleJump");
                AddSound("dashPlayer");
                AddSound("dashRebound");
                AddSound("sonicBoomPlayer");
                AddSound("laughNesyks");
                AddSound("fatality");
                AddSound("lightningBall");
                AddSound("lightningBallExplode");
                AddSound("shoryuken");
                AddSound("shippuken");
                AddSound("stompLong");
                AddSound("stompShort");
                AddSound("teleportBaduk");
                AddSound("chargingSuperLaser");
                AddSound("superLaser");
                AddSound("acceptOption");
                AddSound("exitOptions");
                AddSound("goToOptions");
                AddSound("selectOption");
                AddSound("wrongOption");
                AddSound("faySpeaks");
                AddSound("healingLong");
                AddSound("atchisKawet");
                AddSound("worm");
                AddSound("bossExploding");
                AddSound("earthquake");
                AddSound("badukDiesShort");
                AddSound("badukDies");
                AddSound("superBadukTransforms");
                AddSound("priusWall");
                // These last four names have no sound-test code, so they can be played by name but
                // are not listed in soundTestDictionary.
                AddSound("finishStageSuper");
                AddSound("fairyIsComingSuper");
                AddSound("playerDeadSuper");
                AddSound("spikesOutGuillotineOut");
            }
            // Set after the guarded block, so a failure inside it (for example a duplicate key)
            // leaves the flag false.
            _alreadyLoaded = true;
        }

        /// <summary>
        /// Stores bare base names with no folder and no "Super" suffix. Whoever uses these values
        /// has to add the right prefix, and for music the suffix comes from LoadMusicFromResources
        /// when the path is routed through it.
        /// </summary>
        private static void CreateDictionaryForSoundTest()
        {
            // Music codes: the base names match the "Music/..." paths used in LoadMusicAndSound.
            soundTestDictionary.Add("M00", "introGoddess");
            soundTestDictionary.Add("M01", "TitleScreen");
            soundTestDictionary.Add("M02", "TitleScreenLoop");
            soundTestDictionary.Add("M03", "introHero");
            soundTestDictionary.Add("M04", "veryBigFire4");
            soundTestDictionary.Add("M05", "veryBigFire4Loop");
            soundTestDictionary.Add("M06", "bossIntro");
            soundTestDictionary.Add("M07", "finalBoss");
            soundTestDictionary.Add("M08", "forestTheme");
            soundTestDictionary.Add("M09", "snow");
            soundTestDictionary.Add("M10", "caveTheme");
            soundTestDictionary.Add("M11", "midBoss");
            soundTestDictionary.Add("M12", "samuraiTheme");
            soundTestDictionary.Add("M13", "priusCastle");
            soundTestDictionary.Add("M14", "priusBattle");
            soundTestDictionary.Add("M15", "LastStage9");
            soundTestDictionary.Add("M16", "superBossGood");
            soundTestDictionary.Add("M17", "unkownFinalEndingNormal");
            soundTestDictionary.Add("M18", "creditsHero");
            soundTestDictionary.Add("M19", "villageMap");
            soundTestDictionary.Add("M20", "forestMap");
            soundTestDictionary.Add("M21", "snowMap");
            soundTestDictionary.Add("M22", "caveMap");
            soundTestDictionary.Add("M23", "underworldMap");
            soundTestDictionary.Add("M24", "weaponObtained");
            soundTestDictionary.Add("M25", "continueScreenVersion2");
            // Effect codes: the names match the AddSound keys, so an "S" entry's value can be
            // passed straight to PlaySound.
            soundTestDictionary.Add("S00", "dragonMouthCloses");
            soundTestDictionary.Add("S01", "1up");
            soundTestDictionary.Add("S02", "checkpoint");
            soundTestDictionary.Add("S03", "enemyAttack");
            soundTestDictionary.Add("S04", "enemyDead");
            soundTestDictionary.Add("S05", "gainLifeBoss");
            soundTestDictionary.Add("S06", "gainLifePlayer");
            soundTestDictionary.Add("S07", "playerAttack");
            soundTestDictionary.Add("S08", "playerDead");
            soundTestDictionary.Add("S09", "playerHurt");
            soundTestDictionary.Add("S10", "playerJump");
            soundTestDictionary.Add("S11", "playerShot");
            soundTestDictionary.Add("S12", "holyWaterBroken");
            soundTestDictionary.Add("S13", "rupee");
            soundTestDictionary.Add("S14", "bossHurt");
            soundTestDictionary.Add("S15", "finishStage");
            soundTestDictionary.Add("S16", "charge");
            soundTestDictionary.Add("S17", "fairyShot");
            soundTestDictionary.Add("S18", "priusDefeat");
            soundTestDictionary.Add("S19", "fairyIsComing");
            soundTestDictionary.Add("S20", "littleDoor");
            soundTestDictionary.Add("S21", "laughMonk");
            soundTestDictionary.Add("S22", "monkBall");
            soundTestDictionary.Add("S23", "monkThunder");
            soundTestDictionary.Add("S24", "bubbling");
            soundTestDictionary.Add("S25", "bastonazo");
            soundTestDictionary.Add("S26", "staticElectricity");
            soundTestDictionary.Add("S27", "teleport");
            soundTestDictionary.Add("S28", "waterExplosion");
            soundTestDictionary.Add("S29", "snake");
            soundTestDictionary.Add("S30", "spider");
            soundTestDictionary.Add("S31", "lightning");
            soundTestDictionary.Add("S32", "wolfAU");
            soundTestDictionary.Add("S33", "yetiSleeps");
            soundTestDictionary.Add("S34", "yetiSpite");
            soundTestDictionary.Add("S35", "fireSkullDies");
            soundTestDictionary.Add("S36", "badCloud");
            soundTestDictionary.Add("S37", "golemPunch");
            soundTestDictionary.Add("S38", "golemAgainstWall");
            soundTestDictionary.Add("S39", "shield");
            soundTestDictionary.Add("S40", "evilCloudAngry");
            soundTestDictionary.Add("S41", "evilCloudChargeIceFire");
            soundTestDictionary.Add("S42", "evilCloudDie");
            soundTestDictionary.Add("S43", "evilCloudExplosionElement");
            soundTestDictionary.Add("S44", "evilCloudFlameThrower");
            soundTestDictionary.Add("S45", "evilCloudIceThrower");
            soundTestDictionary.Add("S46", "evilCloudRebound");
            soundTestDictionary.Add("S47", "evilCloudSpite");
            soundTestDictionary.Add("S48", "evilCloudSwallow");
            soundTestDictionary.Add("S49", "slimeJumping");
            soundTestDictionary.Add("S50", "iceReboundPotion");
            soundTestDictionary.Add("S51", "fireReboundPotion");
            soundTestDictionary.Add("S52", "zombie");
            soundTestDictionary.Add("S53", "zombieFire");
            soundTestDictionary.Add("S54", "zombieVomit");
            soundTestDictionary.Add("S55", "ballDraco");
            soundTestDictionary.Add("S56", "laserDraco");
            soundTestDictionary.Add("S57", "rain");
            soundTestDictionary.Add("S58", "eyeWallShot");
            soundTestDictionary.Add("S59", "bloodMonsterArrow");
            soundTestDictionary.Add("S60", "hellHorseBloodAndBones");
            soundTestDictionary.Add("S61", "hellHorseGreenCloud");
            soundTestDictionary.Add("S62", "activateSwitch");
            soundTestDictionary.Add("S63", "heartExploding");
            soundTestDictionary.Add("S64", "dodge");
            soundTestDictionary.Add("S65", "dash");
            soundTestDictionary.Add("S66", "dive");
            soundTestDictionary.Add("S67", "activateShield");
            soundTestDictionary.Add("S68", "sonicBoom");
            soundTestDictionary.Add("S69", "blockVibrates");
            soundTestDictionary.Add("S70", "doubleJump");
            soundTestDictionary.Add("S71", "dashPlayer");
            soundTestDictionary.Add("S72", "dashRebound");
            soundTestDictionary.Add("S73", "sonicBoomPlayer");
            soundTestDictionary.Add("S74", "laughNesyks");
            soundTestDictionary.Add("S75", "fatality");
            soundTestDictionary.Add("S76", "lightningBall");
            soundTestDictionary.Add("S77", "lightningBallExplode");
            soundTestDictionary.Add("S78", "shoryuken");
            soundTestDictionary.Add("S79", "shippuken");
            soundTestDictionary.Add("S80", "stompLong");
            soundTestDictionary.Add("S81", "stompShort");
            soundTestDictionary.Add("S82", "teleportBaduk");
            soundTestDictionary.Add("S83", "chargingSuperLaser");
            soundTestDictionary.Add("S84", "superLaser");
            soundTestDictionary.Add("S85", "acceptOption");
            soundTestDictionary.Add("S86", "exitOptions");
            soundTestDictionary.Add("S87", "goToOptions");
            soundTestDictionary.Add("S88", "selectOption");
            soundTestDictionary.Add("S89", "wrongOption");
            soundTestDictionary.Add("S90", "faySpeaks");
            soundTestDictionary.Add("S91", "healingLong");
            soundTestDictionary.Add("S92", "atchisKawet");
            soundTestDictionary.Add("S93", "worm");
            soundTestDictionary.Add("S94", "bossExploding");
            soundTestDictionary.Add("S95", "earthquake");
            soundTestDictionary.Add("S96", "badukDies");
            soundTestDictionary.Add("S97", "badukDiesShort");
            soundTestDictionary.Add("S98", "superBadukTransforms");
            soundTestDictionary.Add("S99", "priusWall");
        }

        /// <summary>
        /// When the saved music type is 1, "Super" is appended to the path. For example,
        /// "Music/snow" becomes "Music/snowSuper"; any other music type keeps "Music/snow".
        /// Resources.Load returns null when nothing exists at that path, so the clip field ends up
        /// null rather than throwing.
        /// </summary>
        public static AudioClip LoadMusicFromResources(string path)
        {
            var fullName = path + (SaveLoad.savedSettings.musicType == 1 ? "Super" : string.Empty);
            return (AudioClip)Resources.Load(fullName);
        }

        /// <summary>
        /// Requires LoadMusicAndSound to have run, because audioSource is used without a null
        /// check. audioSource2 is stopped only if it is set, since only stages 0 and 1 create it.
        /// </summary>
        public static void StopMusic()
        {
            audioSource.Stop();
            if (audioSource2 != null)
                audioSource2.Stop();
        }

        /// <summary>
        /// Effects always load from "Sounds/" with no music-type suffix; the alternate versions are
        /// separate names such as "finishStageSuper". Adding the same name twice throws
        /// ArgumentException.
        /// </summary>
        private static void AddSound(string name)
        {
            sounds.Add(name, (AudioClip)Resources.Load("Sounds/" + name));
        }

        /// <summary>
        /// Plays at full base volume; the saved sound and global percentages still scale it inside
        /// the two-argument overload.
        /// </summary>
        public static void PlaySound(string name)
        {
            PlaySound(name, 1);
        }

        /// <summary>
        /// Cuts off every effect playing on the shared effect source, including overlapping
        /// one-shots. The fairy source is not affected.
        /// </summary>
        public static void StopSounds()
        {
            audioSourceSounds.Stop();
        }

        /// <summary>
        /// Meant to be called with each frame's delta time. At 0.016 s per frame, after seven calls
        /// the timer is 0.112, which exceeds 0.1, so the counter drops by one and the timer resets.
        /// If the counter is already zero, the timer keeps growing, so the next update after an
        /// effect plays lowers the count at once.
        /// </summary>
        public static void UpdateDeltaForSounds(float deltaTime)
        {
            _deltaTimeForMusic += deltaTime;
            if (_deltaTimeForMusic > 0.1f) {
                if (_soundsBeingPlayed > 0) {
                    _soundsBeingPlayed -= 1;
                    _deltaTimeForMusic = 0;
                }
            }
        }

        /// <summary>
        /// Plays nothing on the call that finds nine effects counted. That call stops all effects
        /// and resets the count instead. For example, nine effects within 0.1 s leave the count at
        /// 9, the tenth call is dropped with a stop-all, and the eleventh plays normally.
        /// </summary>
        public static void PlaySound(string name, float volume)
        {
            if (_soundsBeingPlayed < 9) {
                // For example, volume 1 with sound 60 and global 100 gives 1 * 0.6 * 1.0 = 0.6.
                float vol = volume * ((float)SaveLoad.savedSettings.soundVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
                // PlayOneShot lets the clips overlap on a single source, which is why one
                // StopSounds call can silence them all. An unknown name throws before the counter
                // is raised.
                audioSourceSounds.PlayOneShot(sounds[name], vol);
                _soundsBeingPlayed += 1;
            } else {
                StopSounds();
                _soundsBeingPlayed = 0;
            }
        }

        /// <summary>
        /// Uses a dedicated source that plays one clip at a time: setting clip and calling Play
        /// cuts off any fairy sound already playing. These calls do not touch the effect counter.
        /// An unknown name throws KeyNotFoundException.
        /// </summary>
        public static void PlaySoundFairy(string name, float volume)
        {
            audioSourceSoundsFairy.clip = sounds[name];
            audioSourceSoundsFairy.volume = volume * ((float)SaveLoad.savedSettings.soundVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
            audioSourceSoundsFairy.Play();
        }

        /// <summary>
        /// Stops whatever the fairy source is playing, whatever name is passed.
        /// </summary>
        public static void StopSoundFairy(string name)
        {
            audioSourceSoundsFairy.Stop();
        }

        /// <summary>
        /// Clears only the counter. Effects already playing keep playing, and the timer keeps its
        /// gathered time.
        /// </summary>
        public static void ResetSoundsPlayed()
        {
            _soundsBeingPlayed = 0;
        }
    }
}
