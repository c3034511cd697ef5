// Stand-in for Steamworks.NET's user stats, app id and callbacks. No platform is talked to and
// nothing goes over the network: stats and achievements are kept in memory for this run, and each
// request is answered at once, through the registered callbacks, before the call returns.
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// The player's stats and achievements for this game.
    /// </summary>
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, float> _stats = new Dictionary<string, float>();
        private static readonly HashSet<string> _achieved = new HashSet<string>();
        private static readonly List<string> _achievedSinceStore = new List<string>();

        /// <summary>
        /// Answers with UserStatsReceived_t (this game's id, OK) before returning true.
        /// </summary>
        public static bool RequestCurrentStats()
        {
            Callback<UserStatsReceived_t>.Dispatch(new UserStatsReceived_t { m_nGameID = GameId(), m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>
        /// Answers with UserAchievementStored_t for every achievement set since the last store,
        /// then UserStatsStored_t (this game's id, OK), before returning true.
        /// </summary>
        public static bool StoreStats()
        {
            foreach (string name in _achievedSinceStore)
            {
                Callback<UserAchievementStored_t>.Dispatch(new UserAchievementStored_t { m_nGameID = GameId(), m_rgchAchievementName = name });
            }
            _achievedSinceStore.Clear();
            Callback<UserStatsStored_t>.Dispatch(new UserStatsStored_t { m_nGameID = GameId(), m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>
        /// A stat never set reads 0.
        /// </summary>
        public static bool GetStat(string name, out float data)
        {
            data = _stats.GetValueOrDefault(name);
            return true;
        }

        public static bool SetStat(string name, float data)
        {
            _stats[name] = data;
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = _achieved.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (_achieved.Add(name))
            {
                _achievedSinceStore.Add(name);
            }
            return true;
        }

        /// <summary>
        /// Clears every stat and, when achievementsToo, every achievement.
        /// </summary>
        public static bool ResetAllStats(bool achievementsToo)
        {
            _stats.Clear();
            if (achievementsToo)
            {
                _achieved.Clear();
                _achievedSinceStore.Clear();
            }
            return true;
        }

        /// <summary>
        /// The "name" attribute is the achievement's API name (no display texts are set up); any
        /// other attribute is empty.
        /// </summary>
        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            return key == "name" ? name : string.Empty;
        }

        private static ulong GameId()
        {
            return (ulong)new CGameID(SteamUtils.GetAppID());
        }
    }

    public static class SteamUtils
    {
        /// <summary>
        /// No app id comes with the game's scripts; this is Steamworks' shared test app id.
        /// </summary>
        public static AppId_t GetAppID()
        {
            return new AppId_t(480);
        }
    }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    /// <summary>
    /// A game's id; for an app it is the app id.
    /// </summary>
    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t appId)
        {
            m_GameID = appId.m_AppId;
        }

        public static explicit operator ulong(CGameID gameId)
        {
            return gameId.m_GameID;
        }
    }

    /// <summary>
    /// A handler for the answers of type T; Create registers it for as long as the run lasts.
    /// </summary>
    public sealed class Callback<T>
    {
        private static readonly List<Callback<T>> _registered = new List<Callback<T>>();
        private readonly DispatchDelegate _func;

        public delegate void DispatchDelegate(T param);

        private Callback(DispatchDelegate func)
        {
            _func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            _registered.Add(callback);
            return callback;
        }

        /// <summary>
        /// Hands answer to every registered handler (a handler may register another).
        /// </summary>
        internal static void Dispatch(T answer)
        {
            foreach (Callback<T> callback in _registered.ToArray())
            {
                callback._func(answer);
            }
        }
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>
    /// An achievement was stored; m_nMaxProgress 0 means it was unlocked (not a progress report).
    /// </summary>
    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    /// <summary>
    /// The overlay opened (m_bActive not 0) or closed; there is no overlay, so it is never sent.
    /// </summary>
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }
}
