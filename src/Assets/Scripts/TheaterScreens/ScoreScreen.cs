/*
 * Runs the end-of-game results screen and holds static helpers that format times, scores and
 * "obtained/total" tallies from MainGameScript2's static state. For scene 8 the constructor finds
 * objects already in the scene and places them for one of three layouts (boss rush, challenge mode
 * or normal), and in the normal layout it clones locked NPC and item sprites from a template
 * animator. Update assigns a music clip once and then, for scene 8, hands off to UpdateScore.
 * UpdateScore is a two-section state machine: section 0 writes the results and may wait for a
 * confirmation press, and section 1 returns 8 to the caller after a delay and an accept press.
 * Public static per-boss time and hit fields are summed by the GetTotal methods and zeroed by
 * ResetScoreBossRush.
 */
using Assets.Scripts.SoundAssets;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.TheaterScreens
{
    public class ScoreScreen : TheaterScreen
    {
        private const float WAIT_TIME = 0.2f;

        /// <summary>
        /// Counts the sections of the results flow: 0 fills in the results and may wait on the
        /// confirmation menu, 1 waits for the final accept press.
        /// </summary>
        private bool _animationFinished;

        private int _scene;
        private tk2dSpriteAnimator _bg;
        private tk2dSpriteAnimator _bgSecrets;
        private tk2dSpriteAnimator _bgUpperText;
        private tk2dSpriteAnimator _confirmationMenu;

        private tk2dTextMesh _confirmationText;
        private tk2dTextMesh _textTime;
        private tk2dTextMesh _textScore;
        private tk2dTextMesh _textEnemies;
        private tk2dTextMesh _textRupees;
        private tk2dTextMesh _bossRushText;

        private tk2dSprite _black;

        private int _section;
        /// <summary>
        /// Seconds spent in the current section, built from the deltaTime values passed to
        /// UpdateScore and reset to 0 whenever _section advances, so each section's input delay is
        /// measured from its own start.
        /// </summary>
        private float _sectionTime;
        /// <summary>
        /// Guards the one-time audio setup in Update so the clip and volume are assigned on the
        /// first call only.
        /// </summary>
        private bool _startedPlayingMusic;
        private float _sineTime;

        /// <summary>
        /// Per-boss clear times in seconds for the boss rush layout, public and static so they
        /// outlive any one screen instance; GetTotalTimeBossRush sums them and ResetScoreBossRush
        /// sets them back to 0.
        /// </summary>
        public static float timePrius = 0;
        public static float timeArcadio = 0;
        public static float timeFirhaz = 0;
        public static float timeDragons = 0;
        public static float timeDhraza = 0;
        public static float timePrius2 = 0;
        public static float timeBaduk = 0;
        public static float timeSuperBaduk = 0;

        /// <summary>
        /// Per-boss hit counts for the boss rush summary; a count of 0 prints "PERFECT!" in place
        /// of "HITS: n".
        /// </summary>
        public static int heartsPrius = 0;
        public static int heartsArcadio = 0;
        public static int heartsFirhaz = 0;
        public static int heartsDragons = 0;
        public static int heartsDhraza = 0;
        public static int heartsPrius2 = 0;
        public static int heartsBaduk = 0;
        public static int heartsSuperBaduk = 0;

        /// <summary>
        /// Clones of the NPCAndItems template, one per NPC and item, created only in the normal
        /// layout of scene 8 and switched from their Locked to Unlocked animation by UpdateScore.
        /// </summary>
        private tk2dSpriteAnimator _amor;
        private tk2dSpriteAnimator _miguel;
        private tk2dSpriteAnimator _kylem;
        private tk2dSpriteAnimator _prometheus;
        private tk2dSpriteAnimator _tann;
        private tk2dSpriteAnimator _selaik;
        private tk2dSpriteAnimator _brian;
        private tk2dSpriteAnimator _kawet;
        private tk2dSpriteAnimator _socksie;
        private tk2dSpriteAnimator _tony;
        private tk2dSpriteAnimator _joan;
        private tk2dSpriteAnimator _jorge;
        private tk2dSpriteAnimator _gazardiel;
        private tk2dSpriteAnimator _indy;

        private tk2dSpriteAnimator _banana;
        private tk2dSpriteAnimator _heart;
        private tk2dSpriteAnimator _infinityLifes;
        private tk2dSpriteAnimator _rupee;

        public ScoreScreen(int scene)
            : base(scene)
        {
            _scene = scene;

            // Only scene 8 builds the results layout; other scene numbers leave every object field
            // null, and Update never calls UpdateScore for them.
            if(_scene == 8)
            {
                GameObject go;

                // Boss rush needs only the black backdrop and one text mesh, because UpdateScore
                // writes the whole summary into AdditionalText.
                if(MainGameScript2.bossRushActive)
                {
                    go = GameObject.Find("Black");
                    _black = go.GetComponent<tk2dSprite>();
                    // Each object keeps its x and y from the scene and gets only a new z, which
                    // sets its depth against the other results elements: backgrounds at -7 or
                    // -7.1, the menu at -8 and text at -8.1.
                    _black.transform.position = new Vector3(_black.transform.position.x, _black.transform.position.y, -7f);
                    _black.gameObject.SetActive(true);

                    go = GameObject.Find("AdditionalText");
                    _bossRushText = go.GetComponent<tk2dTextMesh>();
                    _bossRushText.transform.position = new Vector3(-200f, -116f, -8.1f);
                    _bossRushText.gameObject.SetActive(true);
                }
                else if(MainGameScript2.challengeModeActive)
                {
                    go = GameObject.Find("Black");
                    _black = go.GetComponent<tk2dSprite>();
                    _black.transform.position = new Vector3(_black.transform.position.x, _black.transform.position.y, -7f);
                    _black.gameObject.SetActive(true);

                    // Challenge mode puts the time and enemy values into their own meshes at fixed
                    // coordinates, while the labels in AdditionalText are spaced out with blank
                    // lines around them.
                    go = GameObject.Find("ScoreTextTime");
                    _textTime = go.GetComponent<tk2dTextMesh>();
                    _textTime.transform.position = new Vector3(-60f, 0f, -8.1f);
                    _textTime.gameObject.SetActive(true);

                    go = GameObject.Find("AdditionalText");
                    _bossRushText = go.GetComponent<tk2dTextMesh>();
                    _bossRushText.transform.position = new Vector3(_bossRushText.transform.position.x, _bossRushText.transform.position.y, -8.1f);
                    _bossRushText.gameObject.SetActive(true);
                    _bossRushText.text = "CHALLENGE MODE - CLEARED!\n\n\n\n    CONGRATULATIONS!\n\n\n\n         TIME:\n\n\n\n\n\n    DEFEATED ENEMIES:";

                    go = GameObject.Find("ScoreTextEnemies");
                    _textEnemies = go.GetComponent<tk2dTextMesh>();
                    _textEnemies.transform.position = new Vector3(-20f, -50f, -8.1f);
                    _textEnemies.gameObject.SetActive(true);
                }
                else
                {
                    // In the normal layout the confirmation menu and text are found but switched
                    // off; UpdateScore turns them on when the confirmation step is needed or when
                    // New Game + is cleared.
                    go = GameObject.Find("ConfirmMenu");
                    _confirmationMenu = go.GetComponent<tk2dSpriteAnimator>();
                    _confirmationMenu.transform.position = new Vector3(_confirmationMenu.transform.position.x, _confirmationMenu.transform.position.y, -8f);
                    _confirmationMenu.gameObject.SetActive(false);

                    go = GameObject.Find("ConfirmationText");
                    _confirmationText = go.GetComponent<tk2dTextMesh>();
                    _confirmationText.transform.position = new Vector3(_confirmationText.transform.position.x, _confirmationText.transform.position.y, -8.1f);
                    _confirmationText.gameObject.SetActive(false);

                    go = GameObject.Find("ScoreBackground");
                    _bg = go.GetComponent<tk2dSpriteAnimator>();
                    _bg.transform.position = new Vector3(_bg.transform.position.x, _bg.transform.position.y, -7f);
                    _bg.gameObject.SetActive(true);

                    go = GameObject.Find("ScoreBackgroundSecrets");
                    _bgSecrets = go.GetComponent<tk2dSpriteAnimator>();
                    _bgSecrets.transform.position = new Vector3(_bgSecrets.transform.position.x, _bgSecrets.transform.position.y, -7.1f);
                    _bgSecrets.gameObject.SetActive(true);

                    go = GameObject.Find("ScoreBackgroundUpperText");
                    _bgUpperText = go.GetComponent<tk2dSpriteAnimator>();
                    _bgUpperText.transform.position = new Vector3(_bgUpperText.transform.position.x, _bgUpperText.transform.position.y, -7.1f);
                    _bgUpperText.gameObject.SetActive(true);

                    go = GameObject.Find("ScoreTextTime");
                    _textTime = go.GetComponent<tk2dTextMesh>();
                    _textTime.transform.position = new Vector3(_textTime.transform.position.x, _textTime.transform.position.y, -8.1f);
                    _textTime.gameObject.SetActive(true);

                    go = GameObject.Find("ScoreTextScore");
                    _textScore = go.GetComponent<tk2dTextMesh>();
                    _textScore.transform.position = new Vector3(_textScore.transform.position.x, _textScore.transform.position.y, -8.1f);
                    _textScore.gameObject.SetActive(true);

                    // The NPCAndItems animator serves as the template for every clone below; it is
                    // switched on so the clones made from it are active copies, and its position
                    // is set back to the same values it already had.
                    GameObject go2 = GameObject.Find("NPCAndItems");
                    var npc = go2.GetComponent<tk2dSpriteAnimator>();
                    npc.transform.position = new Vector3(npc.transform.position.x, npc.transform.position.y, npc.transform.position.z);
                    npc.gameObject.SetActive(true);

                    go = GameObject.Find("ScoreTextEnemies");
                    _textEnemies = go.GetComponent<tk2dTextMesh>();
                    _textEnemies.transform.position = new Vector3(_textEnemies.transform.position.x, _textEnemies.transform.position.y, -8.1f);
                    _textEnemies.gameObject.SetActive(true);

                    go = GameObject.Find("ScoreTextRupees");
                    _textRupees = go.GetComponent<tk2dTextMesh>();
                    _textRupees.transform.position = new Vector3(_textRupees.transform.position.x, _textRupees.transform.position.y, -8.1f);
                    _textRupees.gameObject.SetActive(true);

                    // Each call clones the template at its x and y with z -7.1, starts the clone
                    // on its Locked animation and stores it in the named field through the ref
                    // parameter.
                    InstantiateAnimator(ref _amor, npc, "AmorLocked", -7.1f);
                    InstantiateAnimator(ref _miguel, npc, "MiguelLocked", -7.1f);
                    InstantiateAnimator(ref _kylem, npc, "KylemLocked", -7.1f);
                    InstantiateAnimator(ref _prometheus, npc, "PrometheusLocked", -7.1f);
                    InstantiateAnimator(ref _tann, npc, "TannLocked", -7.1f);
                    InstantiateAnimator(ref _selaik, npc, "SelaikLocked", -7.1f);
                    InstantiateAnimator(ref _brian, npc, "BrianLocked", -7.1f);
                    InstantiateAnimator(ref _kawet, npc, "KawetLocked", -7.1f);
                    InstantiateAnimator(ref _socksie, npc, "SocksieLocked", -7.1f);
                    InstantiateAnimator(ref _joan, npc, "JoanLocked", -7.1f);
                    InstantiateAnimator(ref _tony, npc, "TonyLocked", -7.1f);
                    InstantiateAnimator(ref _jorge, npc, "JorgeLocked", -7.1f);
                    InstantiateAnimator(ref _gazardiel, npc, "GazardielLocked", -7.1f);
                    InstantiateAnimator(ref _indy, npc, "IndyLocked", -7.1f);

                    InstantiateAnimator(ref _banana, npc, "BananaLocked", -7.1f);
                    InstantiateAnimator(ref _heart, npc, "HeartLocked", -7.1f);
                    InstantiateAnimator(ref _infinityLifes, npc, "InfinityLivesLocked", -7.1f);
                    // The rupee clone plays "Rupee" and never gets an Unlocked animation in
                    // UpdateScore.
                    InstantiateAnimator(ref _rupee, npc, "Rupee", -7.1f);
                }
            }
        }

        /// <summary>
        /// Returns 0 while the screen stays up; for scene 8 it passes on UpdateScore's result,
        /// which is 8 once the player confirms leaving.
        /// </summary>
        public override int Update(float deltaTime)
        {
            int change = 0;

            if(!_startedPlayingMusic)
            {
                // Scenes 2 to 5 each get their own clip; any other scene number keeps whatever
                // clip the shared audio source already holds, but still gets the volume and loop
                // settings below.
                switch(_scene)
                {
                    case 2:
                    {
                        SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip2;
                        break;
                    }

                    case 3:
                    {
                        SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip3;
                        break;
                    }

                    case 4:
                    {
                        SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip4;
                        break;
                    }

                    case 5:
                    {
                        SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip5;
                        break;
                    }
                }

                // Both saved settings are percentages, so they are scaled by 0.01 and multiplied
                // with a base of 0.5; for example music 80 and global 50 give 0.5 * 0.8 * 0.5 =
                // 0.2.
                SoundAssets.SoundAssets.audioSource.volume = 0.5f * ((SaveLoad.savedSettings.musicVolume * 0.01f)) * (SaveLoad.savedSettings.globalVolume * 0.01f);
                SoundAssets.SoundAssets.audioSource.loop = false;
                _startedPlayingMusic = true;
            }

            if(_scene == 8)
                change = UpdateScore(deltaTime);

            return change;
        }

        private int UpdateScore(float deltaTime)
        {
            int change = 0;

            // Time builds up before the section checks, so the delays below include the current
            // frame.
            _sectionTime += deltaTime;

            // Section 0 runs on every frame until it advances, so all the text and animations
            // below are set again on each frame while the confirmation menu waits.
            if(_section == 0)
            {
                if(MainGameScript2.bossRushActive)
                {
                    // Builds the boss rush table from scratch each time: the title, then one
                    // padded line per boss in the form "NAME --- time --- hits", then a total line
                    // from the summing helpers.
                    _bossRushText.text = "              BOSS RUSH - CLEARED!\n\n                CONGRATULATIONS!\n\n\n\n";
                    _bossRushText.text += string.Format("        PRIUS --- {0} --- {1}\n\n", GetSecondsAndMinutes(timePrius, true), heartsPrius == 0 ? "PERFECT!" : "HITS: " + heartsPrius.ToString());
                    _bossRushText.text += string.Format("      ARCADIO --- {0} --- {1}\n\n", GetSecondsAndMinutes(timeArcadio, true), heartsArcadio == 0 ? "PERFECT!" : "HITS: " + heartsArcadio.ToString());
                    _bossRushText.text += string.Format("       FIRHAZ --- {0} --- {1}\n\n", GetSecondsAndMinutes(timeFirhaz, true), heartsFirhaz == 0 ? "PERFECT!" : "HITS: " + heartsFirhaz.ToString());
                    _bossRushText.text += string.Format("DRAGON SKULLS --- {0} --- {1}\n\n", GetSecondsAndMinutes(timeDragons, true), heartsDragons == 0 ? "PERFECT!" : "HITS: " + heartsDragons.ToString());
                    _bossRushText.text += string.Format("      DH'RAZA --- {0} --- {1}\n\n", GetSecondsAndMinutes(timeDhraza, true), heartsDhraza == 0 ? "PERFECT!" : "HITS: " + heartsDhraza.ToString());
                    _bossRushText.text += string.Format("   PRIUS (II) --- {0} --- {1}\n\n", GetSecondsAndMinutes(timePrius2, true), heartsPrius2 == 0 ? "PERFECT!" : "HITS: " + heartsPrius2.ToString());
                    _bossRushText.text += string.Format("   LORD BADUK --- {0} --- {1}\n\n", GetSecondsAndMinutes(timeBaduk, true), heartsBaduk == 0 ? "PERFECT!" : "HITS: " + heartsBaduk.ToString());
                    _bossRushText.text += string.Format("  SUPER BADUK --- {0} --- {1}\n\n\n\n", GetSecondsAndMinutes(timeSuperBaduk, true), heartsSuperBaduk == 0 ? "PERFECT!" : "HITS: " + heartsSuperBaduk.ToString());
                    _bossRushText.text += string.Format("        TOTAL --- {0} --- {1}\n\n", GetSecondsAndMinutes(GetTotalTimeBossRush(), true), GetTotalHeartsBossRush() == 0 ? "PERFECT!" : "HITS: " + GetTotalHeartsBossRush().ToString());
                }
                else if(MainGameScript2.challengeModeActive)
                {
                    // Challenge mode shows the in-game clock and the kills-out-of-total count,
                    // with no score, gems or secrets.
                    _textTime.text = GetSecondsAndMinutes(MainGameScript2.secondsInGame, true);
                    _textEnemies.text = GetEnemiesKilledAndTotal(MainGameScript2.enemiesKilled);
                }
                else
                {
                    // The score is padded to six digits, the time comes from secondsForTheCredits,
                    // and the enemy and gem tallies count true entries against all entries.
                    _textScore.text = GetScoreRight(MainGameScript2._score, false);
                    _textTime.text = GetSecondsAndMinutes(MainGameScript2.secondsForTheCredits, true);
                    _textEnemies.text = GetEnemiesKilledAndTotal(MainGameScript2.enemiesKilled);
                    _textRupees.text = GetCristalsObtainedAndTotal(MainGameScript2.cristalsObtained);

                    // Outside New Game +, each clone whose unlock flag is set switches to its
                    // Unlocked animation, and the rest keep the Locked animation they got in the
                    // constructor.
                    if(!MainGameScript2.newGamePlusActive)
                    {
                        if(MainGameScript2.bananaObtained)
                            _banana.Play("BananaUnlocked");
                        if(MainGameScript2.infinityLifes)
                            _infinityLifes.Play("InfinityLivesUnlocked");
                        if(MainGameScript2.heartObtained)
                            _heart.Play("HeartUnlocked");
                        // Each NPCObtained index maps to a fixed clone here, and index 3 drives
                        // both the Tony and Joan sprites.
                        if(MainGameScript2.NPCObtained[0])
                            _indy.Play("IndyUnlocked");
                        if(MainGameScript2.NPCObtained[1])
                            _jorge.Play("JorgeUnlocked");
                        if(MainGameScript2.NPCObtained[2])
                            _socksie.Play("SocksieUnlocked");
                        if(MainGameScript2.NPCObtained[3])
                            _tony.Play("TonyUnlocked");
                        if(MainGameScript2.NPCObtained[3])
                            _joan.Play("JoanUnlocked");
                        if(MainGameScript2.NPCObtained[4])
                            _kawet.Play("KawetUnlocked");
                        if(MainGameScript2.NPCObtained[5])
                            _miguel.Play("MiguelUnlocked");
                        if(MainGameScript2.NPCObtained[6])
                            _amor.Play("AmorUnlocked");
                        if(MainGameScript2.NPCObtained[7])
                            _kylem.Play("KylemUnlocked");
                        if(MainGameScript2.NPCObtained[8])
                            _selaik.Play("SelaikUnlocked");
                        if(MainGameScript2.NPCObtained[9])
                            _tann.Play("TannUnlocked");
                        if(MainGameScript2.NPCObtained[10])
                            _prometheus.Play("PrometheusUnlocked");
                        if(MainGameScript2.NPCObtained[11])
                            _brian.Play("BrianUnlocked");
                        if(MainGameScript2.NPCObtained[12])
                            _gazardiel.Play("GazardielUnlocked");
                    }
                    else
                    {
                        _banana.gameObject.SetActive(false);
                        _infinityLifes.gameObject.SetActive(false);
                        _heart.gameObject.SetActive(false);
                        _indy.gameObject.SetActive(false);
                        _jorge.gameObject.SetActive(false);
                        _socksie.gameObject.SetActive(false);
                        _tony.gameObject.SetActive(false);
                        _joan.gameObject.SetActive(false);
                        _kawet.gameObject.SetActive(false);
                        _miguel.gameObject.SetActive(false);
                        _amor.gameObject.SetActive(false);
                        _kylem.gameObject.SetActive(false);
                        _selaik.gameObject.SetActive(false);
                        _tann.gameObject.SetActive(false);
                        _prometheus.gameObject.SetActive(false);
                        _brian.gameObject.SetActive(false);
                        _gazardiel.gameObject.SetActive(false);

                        _bgSecrets.gameObject.SetActive(false);

                        _confirmationText.gameObject.SetActive(true);
                        _confirmationText.text = "\nNEW GAME + CLEARED!\n\n\n CONGRATULATIONS!";
                    }
                }

                // When firstTimeFinished is set, the confirmation menu stays on screen and the
                // section advances only after an accept press that comes more than 1 second into
                // it; otherwise the section advances on the first frame.
                if(MainGameScript2.firstTimeFinished)
                {
                    _confirmationMenu.gameObject.SetActive(true);
                    _confirmationText.gameObject.SetActive(true);

                    if(Controls.IsAcceptButtonPressed() && _sectionTime > 1f)
                    {
                        SoundAssets.SoundAssets.PlaySound("acceptOption");
                        _confirmationMenu.gameObject.SetActive(false);
                        _confirmationText.gameObject.SetActive(false);
                        _section++;
                        _sectionTime = 0f;
                    }
                }
                else
                {
                    _section++;
                    _sectionTime = 0f;
                }
            }
            else if(_section == 1)
            {
                // The screen ends only after more than 2 seconds in section 1 and an accept press;
                // 8 is handed back through Update to its caller.
                if(_sectionTime > 2f && Controls.IsAcceptButtonPressed())
                {
                    change = 8;
                }
            }

            return change;
        }

        /// <summary>
        /// Adds up the eight per-boss times; with all fields at 0 after ResetScoreBossRush the
        /// total shows as "00m 00s 000ms".
        /// </summary>
        public static float GetTotalTimeBossRush()
        {
            return timePrius + timeArcadio + timeFirhaz + timeDragons + timeDhraza + timePrius2 + timeBaduk + timeSuperBaduk;
        }

        /// <summary>
        /// Sums the eight int hit counts, and the result is returned as a float; a sum of 0 makes
        /// the total line print "PERFECT!".
        /// </summary>
        public static float GetTotalHeartsBossRush()
        {
            return heartsPrius + heartsArcadio + heartsFirhaz + heartsDragons + heartsDhraza + heartsPrius2 + heartsBaduk + heartsSuperBaduk;
        }

        /// <summary>
        /// Sets every per-boss time and hit count back to 0 so the next boss rush starts its
        /// tallies fresh.
        /// </summary>
        public static void ResetScoreBossRush()
        {
            timePrius = 0f;
            timeArcadio = 0f;
            timeFirhaz = 0f;
            timeDragons = 0f;
            timeDhraza = 0f;
            timePrius2 = 0f;
            timeBaduk = 0f;
            timeSuperBaduk = 0f;

            heartsPrius = 0;
            heartsArcadio = 0;
            heartsFirhaz = 0;
            heartsDragons = 0;
            heartsDhraza = 0;
            heartsPrius2 = 0;
            heartsBaduk = 0;
            heartsSuperBaduk = 0;
        }

        /// <summary>
        /// Every entry in the dictionary counts toward the total, and only entries whose value is
        /// true count as killed; for example three entries with two true give "2/3", and an empty
        /// dictionary gives "0/0".
        /// </summary>
        public static string GetEnemiesKilledAndTotal(Dictionary<MainGameScript2.StageAndPosition, bool> enemiesKilled)
        {
            string total = enemiesKilled.Count().ToString();
            string killed = enemiesKilled.Where(e => e.Value).Count().ToString();

            return string.Format("{0}/{1}", killed, total);
        }

        /// <summary>
        /// Works the same way as the enemy tally: entries with a true value over all entries, so
        /// four gems with one collected give "1/4".
        /// </summary>
        public static string GetCristalsObtainedAndTotal(Dictionary<MainGameScript2.StageAndPosition, bool> cristalsObtained)
        {
            string total = cristalsObtained.Count().ToString();
            string obtained = cristalsObtained.Where(e => e.Value).Count().ToString();

            return string.Format("{0}/{1}", obtained, total);
        }

        /// <summary>
        /// Splits seconds into whole minutes, whole seconds and truncated milliseconds, then
        /// zero-pads them to two, two and three digits; for example 125.4567 gives 2 minutes, 5
        /// seconds and 456 ms, so "02m 05s 456ms".
        /// </summary>
        public static string GetSecondsAndMinutes(float timeInSeconds, bool miliSecondsCount)
        {
            // Each part is truncated through an int cast before it is stored as a float, so the
            // parts print as whole numbers and the remainders below start from whole values.
            float minutes = (int)(timeInSeconds / 60f);
            float seconds = (int)(timeInSeconds - minutes * 60);
            // Float precision can shift this last digit, because the leftover fraction is
            // multiplied by 1000 and then truncated instead of rounded.
            float miliseconds = (int)((timeInSeconds - minutes * 60 - seconds) * 1000);
            string secondsS = "00";
            string minutesS = "00";
            string milisecondsS = "000";

            if(seconds < 10)
                secondsS = "0" + seconds.ToString();
            else
                secondsS = seconds.ToString();

            // Padding only adds a zero below 10, so 100 minutes or more simply prints three or
            // more digits.
            if(minutes < 10)
                minutesS = "0" + minutes.ToString();
            else
                minutesS = minutes.ToString();

            if(miliSecondsCount)
            {
                if(miliseconds < 10)
                    milisecondsS = "00" + miliseconds.ToString();
                else if(miliseconds < 100)
                    milisecondsS = "0" + miliseconds.ToString();
                else
                    milisecondsS = miliseconds.ToString();
            }

            string time = string.Empty;

            if(miliSecondsCount)
                time = string.Format("{0}m {1}s {2}ms", minutesS, secondsS, milisecondsS);
            else
                time = string.Format("{0}m {1}s ", minutesS, secondsS);

            return time;
        }

        /// <summary>
        /// Left-pads the score to six characters; for example 2350 gives "00" + "2350" = "002350",
        /// and addOneZero adds one more zero to give "0002350".
        /// </summary>
        public static string GetScoreRight(float score, bool addOneZero)
        {
            string auxScore = "000000";

            // Any score below 100, negatives included, falls through to the fixed "000000", and
            // scores of 100000 or more print with no padding.
            if(score >= 100)
            {
                if(score < 1000)
                    auxScore = "000" + score.ToString();
                else if(score < 10000)
                    auxScore = "00" + score.ToString();
                else if(score < 100000)
                    auxScore = "0" + score.ToString();
                else
                    auxScore = score.ToString();
            }

            if(addOneZero)
                auxScore = "0" + auxScore;

            return auxScore;
        }

        /// <summary>
        /// The total is the array length and the obtained count is the number of true elements, so
        /// {true, false, true} gives "2/3".
        /// </summary>
        public static string GetNPCSAndTotal(bool[] npcs)
        {
            string total = npcs.Length.ToString();
            string obtained = npcs.Where(n => n == true).Count().ToString();

            return string.Format("{0}/{1}", obtained, total);
        }

        /// <summary>
        /// Splits the global NPCObtained flags by the current stage number: stage 1 covers indices
        /// 0 to 6 of 7, stage 2 index 7, stage 3 indices 8 and 9, stage 4 indices 10 and 11, and
        /// stage 5 index 12; any other stage gives "0/0".
        /// </summary>
        public static string GetNPCSPerStage(bool[] npcs)
        {
            string total = string.Empty;
            int obtained = 0;

            if(MainGameScript2._stageNumberStatic == 1)
            {
                total = "7";

                if(MainGameScript2.NPCObtained[0])
                    obtained++;
                if(MainGameScript2.NPCObtained[1])
                    obtained++;
                if(MainGameScript2.NPCObtained[2])
                    obtained++;
                if(MainGameScript2.NPCObtained[3])
                    obtained++;
                if(MainGameScript2.NPCObtained[4])
                    obtained++;
                if(MainGameScript2.NPCObtained[5])
                    obtained++;
                if(MainGameScript2.NPCObtained[6])
                    obtained++;
            }
            else if(MainGameScript2._stageNumberStatic == 2)
            {
                total = "1";
                obtained = 0;

                if(MainGameScript2.NPCObtained[7])
                    obtained++;
            }
            else if(MainGameScript2._stageNumberStatic == 3)
            {
                total = "2";
                obtained = 0;

                if(MainGameScript2.NPCObtained[8])
                    obtained++;
                if(MainGameScript2.NPCObtained[9])
                    obtained++;
            }
            else if(MainGameScript2._stageNumberStatic == 4)
            {
                total = "2";
                obtained = 0;

                if(MainGameScript2.NPCObtained[10])
                    obtained++;
                if(MainGameScript2.NPCObtained[11])
                    obtained++;
            }
            else if(MainGameScript2._stageNumberStatic == 5)
            {
                total = "1";

                if(MainGameScript2.NPCObtained[12])
                    obtained++;
            }
            else
            {
                total = "0";
                obtained = 0;
            }

            return string.Format("{0}/{1}", obtained, total);
        }

        /// <summary>
        /// The three unlockable items are counted from their own flags against a fixed total of 3,
        /// so having only the banana gives "1/3".
        /// </summary>
        public static string GetItemsAndTotal()
        {
            string total = "3"; //Banana, Heart and 9 lifes
            int obtained = 0;

            if(MainGameScript2.bananaObtained)
                obtained++;
            if(MainGameScript2.heartObtained)
                obtained++;
            if(MainGameScript2.infinityLifes)
                obtained++;

            return string.Format("{0}/{1}", obtained, total);
        }

        /// <summary>
        /// Only stages 2, 4 and 5 each hold one item (banana, heart and infinite lives, in that
        /// order), so those stages give "0/1" or "1/1" and every other stage gives "0/0".
        /// </summary>
        public static string GetItemsPerStage()
        {
            string total = string.Empty;
            int obtained = 0;

            if(MainGameScript2._stageNumberStatic == 2) //Banana
            {
                total = "1";

                if(MainGameScript2.bananaObtained)
                    obtained++;
            }
            else if(MainGameScript2._stageNumberStatic == 4) //Heart
            {
                total = "1";

                if(MainGameScript2.heartObtained)
                    obtained++;
            }
            else if(MainGameScript2._stageNumberStatic == 5) //9 lifes
            {
                total = "1";

                if(MainGameScript2.infinityLifes)
                    obtained++;
            }
            else
            {
                total = "0";
                obtained = 0;
            }

            return string.Format("{0}/{1}", obtained, total);
        }

        /// <summary>
        /// Skips the first _totalEnemiesUntilNow entries in the dictionary's enumeration order
        /// (index &gt; n - 1 means index &gt;= n) and counts the rest as this stage's enemies; for
        /// example with n = 10 and 25 entries, indices 10 to 24 give a total of 15.
        /// </summary>
        public static string GetEnemiesPerStage()
        {
            int killed = MainGameScript2.enemiesKilled.Where((s, i) => i > MainGameScript2._totalEnemiesUntilNow - 1).Where(b => b.Value == true).Count();
            int total = MainGameScript2.enemiesKilled.Where((s, i) => i > MainGameScript2._totalEnemiesUntilNow - 1).Count();

            return string.Format("{0}/{1}", killed, total);
        }

        /// <summary>
        /// Uses the same index window as GetEnemiesPerStage, with _gemsAlreadyObtained as the
        /// number of leading gem entries to skip before counting this stage's obtained and total
        /// gems.
        /// </summary>
        public static string GetGemsPerStage()
        {
            int obtained = MainGameScript2.cristalsObtained.Where((s, i) => i > MainGameScript2._gemsAlreadyObtained - 1).Where(b => b.Value == true).Count();
            int total = MainGameScript2.cristalsObtained.Where((s, i) => i > MainGameScript2._gemsAlreadyObtained - 1).Count();

            return string.Format("{0}/{1}", obtained, total);
        }

        /// <summary>
        /// Clones the template at its x and y, with the given z and the template's rotation, then
        /// activates the clone, starts the named animation and writes the clone back through the
        /// ref argument so the caller's field holds it.
        /// </summary>
        private void InstantiateAnimator(ref tk2dSpriteAnimator newAnimator, tk2dSpriteAnimator animator, string animation, float zPosition)
        {
            newAnimator = Object.Instantiate(animator, new Vector3(animator.transform.position.x, animator.transform.position.y, zPosition), animator.transform.rotation) as tk2dSpriteAnimator;
            newAnimator.gameObject.SetActive(true);
            newAnimator.Play(animation);
        }
    }
}
