/*
 * Unlocks Steam achievements from boolean flags that game code sets, and keeps a local copy of
 * each achievement's unlocked state, its display text and a seconds-in-game stat.
 * InitializeStatsAndAchievements registers three Steam callbacks. Update is then called
 * repeatedly: it first asks Steam for the current stats, then waits until OnUserStatsReceived
 * marks them valid. After that, each Update pass checks every achievement not yet unlocked against
 * its flag property, unlocks matches through UnlockAchievement and, if anything changed, stores
 * stats once at the end of the pass. Render draws the cached state with Unity's immediate-mode
 * GUI.
 */
using UnityEngine;
using Steamworks;

public class SteamStatsAndAchievements {

	/// <summary>
	/// Local record for one achievement: its enum ID, whose ToString name is the key passed to
	/// Steam, its display text, and whether it is already unlocked. Name and description start as
	/// the values given in the array and are replaced from Steam once stats arrive.
	/// </summary>
	private class Achievement_t {
		public Achievement m_eAchievementID;
		public string m_strName;
		public string m_strDescription;
		/// <summary>
		/// Set from Steam in OnUserStatsReceived and by UnlockAchievement; Update skips any entry
		/// where this is true, so an unlocked entry is not sent to Steam again.
		/// </summary>
		public bool m_bAchieved;

		/// <summary>
		/// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
		/// </summary>
		/// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
		/// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
		/// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
		public Achievement_t(Achievement achievementID, string name, string desc) {
			m_eAchievementID = achievementID;
			m_strName = name;
			m_strDescription = desc;
			// Starts locked; the real state is only known after Steam returns stats.
			m_bAchieved = false;
		}
	};

	// Defining our achievements
	private enum Achievement : int {
		/// <summary>
		/// Member names are the API names sent to Steam through ToString. Renaming a member changes
		/// which Steam achievement it targets, and GetAchievement fails for a name that Steam does
		/// not have.
		/// </summary>
		ACH_A_HOLE_NEW_WORLD,
		ACH_FAY,
		ACH_LIGHTNING_CORE,
		ACH_FIRE_ICE_CORE,
		ACH_BLOOD_CORE,
		ACH_INFERNO_TOWER,
		ACH_PRIUS_DEAD,
		ACH_DARK_CORE,

		ACH_NPC_STAGE1,
		ACH_NPC_STAGE2,
		ACH_NPC_STAGE3,
		ACH_NPC_STAGE4,
		ACH_NPC_STAGE5,

		ACH_1UP,

		ACH_PEACE_ANY_STAGE,
		ACH_EXTERMINATE_ANY_STAGE,

		ACH_PERFECT_PRIUS,
		ACH_PERFECT_MONK,
		ACH_PERFECT_CLOUD,
		ACH_PERFECT_DRAGON,
		ACH_PERFECT_DHRAZA,
		ACH_PERFECT_PRIUS2,
		ACH_PERFECT_BADUK,
		ACH_PERFECT_SUPER_BADUK,

		ACH_FINISH_PRIUS_ENDING,
		ACH_FINISH_BOSS_RUSH,
		ACH_FINISH_CHALLENGE_MODE,

		ACH_FIND_BANANA,
		ACH_FIND_HEART,
		ACH_FIND_LIFES,

		ACH_FINISH_LESS_THAN_X,
		ACH_FINISH_GAME_PLUS,
		ACH_FINISH_ANY,
		ACH_FINISH_GOOD,
		ACH_FINISH_ALL_NPC_ITEMS_GEMS,


		ACH_FINISH_PACIFIST,
		ACH_FINISH_EXTERMINATE,

		ACH_FINISH_ALL_ACHIEVEMENTS
	};

	// Our GameID
	private CGameID m_GameID;
	/// <summary>
	/// Game code sets these flags to true when a condition is met; nothing here clears them. Update
	/// reads each flag only for its matching achievement, and only after stats have loaded, so a
	/// flag set earlier takes effect on the first valid pass.
	/// </summary>
	public bool Ach_a_hole_new_world { get; set; }
	public bool Ach_fay { get; set; }
	public bool Ach_lightning_core { get; set; }
	public bool Ach_fire_ice_core { get; set; }
	public bool Ach_blood_core { get; set; }
	public bool Ach_inferno_tower { get; set; }
	public bool Ach_prius_dead { get; set; }
	public bool Ach_dark_core { get; set; }

	
	public bool Ach_npc_stage1 { get; set; }
	public bool Ach_npc_stage2 { get; set; }
	public bool Ach_npc_stage3 { get; set; }
	public bool Ach_npc_stage4 { get; set; }
	public bool Ach_npc_stage5 { get; set; }


	public bool Ach_1up { get; set; }

	
	public bool Ach_peace_any_stage { get; set; }
	public bool Ach_exterminate_any_stage { get; set; }
	
	public bool Ach_perfect_prius { get; set; }
	public bool Ach_perfect_monk { get; set; }
	public bool Ach_perfect_cloud { get; set; }
	public bool Ach_perfect_dragon { get; set; }
	public bool Ach_perfect_dhraza { get; set; }
	public bool Ach_perfect_prius2 { get; set; }
	public bool Ach_perfect_baduk { get; set; }
	public bool Ach_perfect_super_baduk { get; set; }

	public bool Ach_finish_prius_ending { get; set; }
	public bool Ach_finish_boss_rush { get; set; }
	public bool Ach_finish_challenge_mode { get; set; }

	public bool Ach_find_banana { get; set; }
	public bool Ach_find_heart { get; set; }
	public bool Ach_find_lifes { get; set; }

	public bool Ach_finish_less_than_x { get; set; }
	public bool Ach_finish_game_plus { get; set; }
	public bool Ach_finish_any { get; set; }
	public bool Ach_finish_good { get; set; }
	public bool Ach_finish_all_npc_items_gems { get; set; }


	public bool Ach_finish_pacifist { get; set; }
	public bool Ach_finish_exterminate { get; set; }
	
	public bool Ach_finish_all_achievements { get; set; }

	// Did we get the stats from Steam?
	private bool m_bRequestedStats;
	/// <summary>
	/// Set only when a successful stats callback for this game arrives; until then Update neither
	/// unlocks nor stores anything.
	/// </summary>
	private bool m_bStatsValid;
	
	// Should we store stats this frame?
	private bool m_bStoreStats;

	/// <summary>
	/// Entries are matched by their enum ID, not by position, so the order here affects only the
	/// order of unlocking and rendering. Adding an achievement needs an enum member, an entry here
	/// and a case in Update's switch; an enum member without an entry here is never checked.
	/// </summary>
	private Achievement_t[] m_Achievements = new Achievement_t[] {
		new Achievement_t(Achievement.ACH_A_HOLE_NEW_WORLD, "A HOLE New World", string.Empty),
		new Achievement_t(Achievement.ACH_FAY, "ACH_FAY", string.Empty),
		new Achievement_t(Achievement.ACH_LIGHTNING_CORE, "ACH_LIGHTNING_CORE", string.Empty),
		new Achievement_t(Achievement.ACH_FIRE_ICE_CORE, "ACH_FIRE_ICE_CORE", string.Empty),
		new Achievement_t(Achievement.ACH_BLOOD_CORE, "ACH_BLOOD_CORE", string.Empty),
		new Achievement_t(Achievement.ACH_INFERNO_TOWER, "ACH_INFERNO_TOWER", string.Empty),
		new Achievement_t(Achievement.ACH_PRIUS_DEAD, "ACH_PRIUS_DEAD", string.Empty),
		new Achievement_t(Achievement.ACH_DARK_CORE, "ACH_DARK_CORE", string.Empty),

		new Achievement_t(Achievement.ACH_NPC_STAGE1, "ACH_NPC_STAGE1", string.Empty),
		new Achievement_t(Achievement.ACH_NPC_STAGE2, "ACH_NPC_STAGE2", string.Empty),
		new Achievement_t(Achievement.ACH_NPC_STAGE3, "ACH_NPC_STAGE3", string.Empty),
		new Achievement_t(Achievement.ACH_NPC_STAGE4, "ACH_NPC_STAGE4", string.Empty),
		new Achievement_t(Achievement.ACH_NPC_STAGE5, "ACH_NPC_STAGE5", string.Empty),

		new Achievement_t(Achievement.ACH_1UP, "ACH_1UP", string.Empty),

		new Achievement_t(Achievement.ACH_PEACE_ANY_STAGE, "ACH_PEACE_ANY_STAGE1", string.Empty),
		new Achievement_t(Achievement.ACH_EXTERMINATE_ANY_STAGE, "ACH_EXTERMINATE_ANY_STAGE", string.Empty),

		new Achievement_t(Achievement.ACH_PERFECT_PRIUS, "ACH_PERFECT_PRIUS", string.Empty),
		new Achievement_t(Achievement.ACH_PERFECT_MONK, "ACH_PERFECT_MONK", string.Empty),
		new Achievement_t(Achievement.ACH_PERFECT_CLOUD, "ACH_PERFECT_CLOUD", string.Empty),
		new Achievement_t(Achievement.ACH_PERFECT_DRAGON, "ACH_PERFECT_DRAGON", string.Empty),
		new Achievement_t(Achievement.ACH_PERFECT_DHRAZA, "ACH_PERFECT_DHRAZA", string.Empty),
		new Achievement_t(Achievement.ACH_PERFECT_PRIUS2, "ACH_PERFECT_PRIUS2", string.Empty),
		new Achievement_t(Achievement.ACH_PERFECT_BADUK, "ACH_PERFECT_BADUK", string.Empty),
		new Achievement_t(Achievement.ACH_PERFECT_SUPER_BADUK, "ACH_PERFECT_SUPER_BADUK", string.Empty),

		new Achievement_t(Achievement.ACH_FINISH_PRIUS_ENDING, "ACH_FINISH_PRIUS_ENDING", string.Empty),
		new Achievement_t(Achievement.ACH_FINISH_BOSS_RUSH, "ACH_FINISH_BOSS_RUSH", string.Empty),
		new Achievement_t(Achievement.ACH_FINISH_CHALLENGE_MODE, "ACH_FINISH_CHALLENGE_MODE", string.Empty),

		new Achievement_t(Achievement.ACH_FIND_BANANA, "ACH_FIND_BANANA", string.Empty),
		new Achievement_t(Achievement.ACH_FIND_HEART, "ACH_FIND_HEART", string.Empty),
		new Achievement_t(Achievement.ACH_FIND_LIFES, "ACH_FIND_LIFES", string.Empty),

		new Achievement_t(Achievement.ACH_FINISH_LESS_THAN_X, "ACH_FINISH_LESS_THAN_X", string.Empty),
		new Achievement_t(Achievement.ACH_FINISH_GAME_PLUS, "ACH_FINISH_GAME_PLUS", string.Empty),
		new Achievement_t(Achievement.ACH_FINISH_ANY, "ACH_FINISH_ANY", string.Empty),
		new Achievement_t(Achievement.ACH_FINISH_GOOD, "ACH_FINISH_GOOD", string.Empty),
		new Achievement_t(Achievement.ACH_FINISH_ALL_NPC_ITEMS_GEMS, "ACH_FINISH_ALL_NPC_ITEMS_GEMS", string.Empty),


		new Achievement_t(Achievement.ACH_FINISH_PACIFIST, "ACH_FINISH_PACIFIST", string.Empty),
		new Achievement_t(Achievement.ACH_FINISH_EXTERMINATE, "ACH_FINISH_EXTERMINATE", string.Empty),

		new Achievement_t(Achievement.ACH_FINISH_ALL_ACHIEVEMENTS, "ACH_FINISH_ALL_ACHIEVEMENTS", string.Empty)
	};


	// Steam Callbacks
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	/// <summary>
	/// Local copy of the SecondsInGame stat: filled from Steam on each successful load and written
	/// back whenever stats are stored.
	/// </summary>
	private float _secondsInGame = 0;

	/// <summary>
	/// Must run before Update can make progress, because it records this app's ID, which every
	/// callback compares against, and registers the handlers that set m_bStatsValid. If Steam is
	/// not initialized it returns at once and registers no callbacks.
	/// </summary>
	public void InitializeStatsAndAchievements() {
		if (!SteamManager.Initialized)
			return;

		// Cache the GameID for use in the Callbacks
		m_GameID = new CGameID(SteamUtils.GetAppID());

		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
		
		// Clearing both flags makes the next Update send a fresh stats request and hold back
		// unlocks until the reply arrives.
		m_bRequestedStats = false;
		m_bStatsValid = false;

	}

	//-----------------------------------------------------------------------------
	// Purpose: Update the data to be displayed in our scene, and store any 
	//			changes if our state changed
	//-----------------------------------------------------------------------------
	public void Update()
	{
		// Every Steam call below needs the client running; without it Update returns immediately
		// on each call.
		if (!SteamManager.Initialized)
			return;

		// Runs on each call until a request has gone out; the stats themselves arrive later
		// through OnUserStatsReceived, not from this call.
		if (!m_bRequestedStats)
		{
			// Is Steam Loaded? if no, can't get stats, done
			if (!SteamManager.Initialized)
			{
				m_bRequestedStats = true;
				return;
			}
			
			// If yes, request our stats
			bool bSuccess = SteamUserStats.RequestCurrentStats();

			// This function should only return false if we weren't logged in, and we already checked that.
			// But handle it being false again anyway, just ask again later.
			m_bRequestedStats = bSuccess;
		}

		// Returns here on every call until OnUserStatsReceived has succeeded, so flags set before
		// then wait rather than being lost.
		if (!m_bStatsValid)
			return;

		for (int iAchievement = 0; iAchievement < m_Achievements.Length; ++iAchievement)
		{
			Achievement_t achievement = m_Achievements[iAchievement];

			// Entries already unlocked, whether loaded from Steam or unlocked in an earlier pass,
			// are skipped, so SetAchievement is not repeated for them.
			if( achievement.m_bAchieved )
				continue;
			// Each case maps one enum ID to its flag property; an ID with no case drops through
			// the switch and is never unlocked. Example: once Ach_fay is true, the next valid pass
			// reaches the ACH_FAY entry, calls UnlockAchievement, and the store at the end of that
			// pass sends it.
			switch (achievement.m_eAchievementID){
				case Achievement.ACH_A_HOLE_NEW_WORLD:
					if (Ach_a_hole_new_world) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FAY:
					if (Ach_fay) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_1UP:
					if (Ach_1up) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_LIGHTNING_CORE:
					if (Ach_lightning_core) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FIRE_ICE_CORE:
					if (Ach_fire_ice_core) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_BLOOD_CORE:
					if (Ach_blood_core) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_INFERNO_TOWER:
					if (Ach_inferno_tower) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_PRIUS_DEAD:
					if (Ach_prius_dead) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_DARK_CORE:
					if (Ach_dark_core) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_ANY:
					if (Ach_finish_any) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_NPC_STAGE1:
					if (Ach_npc_stage1) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_NPC_STAGE2:
					if (Ach_npc_stage2) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_NPC_STAGE3:
					if (Ach_npc_stage3) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_NPC_STAGE4:
					if (Ach_npc_stage4) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_NPC_STAGE5:
					if (Ach_npc_stage5) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_PEACE_ANY_STAGE:
					if (Ach_peace_any_stage) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_EXTERMINATE_ANY_STAGE:
					if (Ach_exterminate_any_stage) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_PERFECT_PRIUS:
					if (Ach_perfect_prius) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_PERFECT_MONK:
					if (Ach_perfect_monk) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_PERFECT_CLOUD:
					if (Ach_perfect_cloud) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_PERFECT_DRAGON:
					if (Ach_perfect_dragon) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_PERFECT_DHRAZA:
					if (Ach_perfect_dhraza) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_PERFECT_PRIUS2:
					if (Ach_perfect_prius2) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_PERFECT_BADUK:
					if (Ach_perfect_baduk) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_GOOD:
					if (Ach_finish_good) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_ALL_NPC_ITEMS_GEMS:
					if (Ach_finish_all_npc_items_gems) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_LESS_THAN_X:
					if (Ach_finish_less_than_x) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_PRIUS_ENDING:
					if (Ach_finish_prius_ending) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_GAME_PLUS:
					if (Ach_finish_game_plus) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_PACIFIST:
					if (Ach_finish_pacifist) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_EXTERMINATE:
					if (Ach_finish_exterminate) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_BOSS_RUSH:
					if (Ach_finish_boss_rush) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_CHALLENGE_MODE:
					if (Ach_finish_challenge_mode) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_PERFECT_SUPER_BADUK:
					if (Ach_perfect_super_baduk) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FIND_BANANA:
					if (Ach_find_banana) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FIND_HEART:
					if (Ach_find_heart) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FIND_LIFES:
					if (Ach_find_lifes) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_FINISH_ALL_ACHIEVEMENTS:
					if (Ach_finish_all_achievements) {
						UnlockAchievement(achievement);
					}
					break;
			}
		}
		// Several unlocks in one pass share this single StoreStats call. SecondsInGame is written
		// with every store, so whatever the local field holds at that moment goes to Steam.
		if (m_bStoreStats) {
			// set stats
			SteamUserStats.SetStat("SecondsInGame", _secondsInGame);
			bool bSuccess = SteamUserStats.StoreStats();
			// If this failed, we never sent anything to the server, try
			// again later.
			m_bStoreStats = !bSuccess;
		}
	}

	public void OnGameStateChange() {
		if (!m_bStatsValid)
			return;
	}

	//-----------------------------------------------------------------------------
	// Purpose: Unlock this achievement
	//-----------------------------------------------------------------------------
	private void UnlockAchievement(Achievement_t achievement) {
		// The local copy is marked first so later passes skip this entry. SetAchievement only
		// changes the client-side state, which reaches the server when Update next calls
		// StoreStats.
		achievement.m_bAchieved = true;

		// mark it down
		SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

		// Store stats end of frame
		m_bStoreStats = true;
	}

	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from Steam. It is authoritative, so update
	//			our data with those results now.
	//-----------------------------------------------------------------------------
	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized)
			return;

		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			if (pCallback.m_eResult == EResult.k_EResultOK) {
				Debug.Log("Received stats and achievements from Steam\n");
				// From this point Update starts unlocking on its next call.
				m_bStatsValid = true;

				// load achievements
				foreach (Achievement_t ach in m_Achievements) {
					// The out argument writes straight into the record's flag, so the local
					// unlocked state is replaced by Steam's for every entry.
					bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
					// A false return means Steam does not know this API name; the entry's text is
					// then left as it was.
					if (ret) {
						// Display name and description come from the attributes registered with
						// Steam, replacing the values given in the array.
						ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
						ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
					} else {
						Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
					}
				}
				// Loads the saved play time into the local field, so the next store writes back
				// the server's value rather than zero.
				SteamUserStats.GetStat("SecondsInGame", out _secondsInGame);
			} else {
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Our stats data was stored!
	//-----------------------------------------------------------------------------
	private void OnUserStatsStored(UserStatsStored_t pCallback) {
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			if (pCallback.m_eResult == EResult.k_EResultOK) {
				Debug.Log("StoreStats - success");
			} else if (pCallback.m_eResult == EResult.k_EResultInvalidParam) {
				// One or more stats we set broke a constraint. They've been reverted,
				// and we should re-iterate the values now to keep in sync.
				Debug.Log("StoreStats - some failed to validate");
				// Fake up a callback here so that we re-load the values.
				UserStatsReceived_t callback = new UserStatsReceived_t();
				// The built callback goes through the same handler as a real one, reloading every
				// achievement flag and SecondsInGame from the values Steam reverted to.
				callback.m_eResult = EResult.k_EResultOK;
				// Uses this app's ID so that the handler's game filter accepts the callback.
				callback.m_nGameID = (ulong)m_GameID;
				OnUserStatsReceived(callback);
			} else {
				Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: An achievement was stored
	//-----------------------------------------------------------------------------
	private void OnAchievementStored(UserAchievementStored_t pCallback) {
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			// Zero max progress marks a full unlock; otherwise the callback reports progress, for
			// example (3,10) for three of ten.
			if (pCallback.m_nMaxProgress == 0) {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			} else {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Display the user's stats and achievements
	//-----------------------------------------------------------------------------
	public void Render()
	{
		// Render uses GUILayout, so it must be called from a Unity OnGUI pass.
		if (!SteamManager.Initialized) {
			GUILayout.Label("Steamworks not Initialized");
			return;
		}


		// Our display point for the headers
		GUILayout.Space(10.0f);
		GUILayout.Label("Seconds In Game: " + _secondsInGame);

	
		// The achievement list is drawn in a 300-pixel-wide, 800-pixel-tall area at the right
		// edge: with a Screen.width of 1920 it starts at x 1620.
		GUILayout.BeginArea(new Rect(Screen.width - 300, 0, 300, 800));
		foreach (Achievement_t ach in m_Achievements) {
			GUILayout.Label(ach.m_eAchievementID.ToString());
			GUILayout.Label(ach.m_strName + " - " + ach.m_strDescription);
			GUILayout.Label("Achieved: " + ach.m_bAchieved);
			GUILayout.Space(20);
		}

		// FOR DEBUGGING PURPOSES ONLY
		if (GUILayout.Button("RESET STATS AND ACHIEVEMENTS")) {
			// The reset happens as soon as the button is clicked, with no confirmation step.
			DeleteAchievements();			
		}
		GUILayout.EndArea();
	}
	/// <summary>
	/// Resets every stat and, because of the true argument, every achievement for the user, then
	/// asks for fresh stats; when they arrive, OnUserStatsReceived overwrites the local unlocked
	/// flags with the cleared values. Being static, it touches no instance fields, and the public
	/// flag properties keep their values, so any flag still true unlocks its achievement again on
	/// the next Update.
	/// </summary>
	public static void DeleteAchievements() {
		SteamUserStats.ResetAllStats(true);
		SteamUserStats.RequestCurrentStats();
	}
}
