// Stand-in for Steamworks.NET's SteamUserStats: achievements and leaderboards of the local user,
// kept in memory for the run; written for this project, not the library's code.
using System.Collections.Generic;

namespace Steamworks
{
    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodNone = 0,
        /// <summary>The board keeps the user's higher score.</summary>
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        /// <summary>The board takes the uploaded score even when it is lower.</summary>
        k_ELeaderboardUploadScoreMethodForceUpdate = 2
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }
    }

    public static class SteamUserStats
    {
        /// <summary>A board of the local platform: the local user's entry, if one was uploaded.</summary>
        private class Leaderboard
        {
            public string name;
            public bool hasScore;
            public int score;
        }

        private static readonly HashSet<string> achieved = new HashSet<string>();
        /// <summary>Handle n is the board at index n - 1, so 0 is no board.</summary>
        private static readonly List<Leaderboard> leaderboards = new List<Leaderboard>();

        /// <summary>Asks for the user's stats; UserStatsReceived_t comes at the next RunCallbacks.</summary>
        public static bool RequestCurrentStats()
        {
            CallbackDispatcher.Post(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        /// <summary>Unlocks locally; StoreStats stores the change.</summary>
        public static bool SetAchievement(string pchName)
        {
            achieved.Add(pchName);
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            achieved.Remove(pchName);
            return true;
        }

        /// <summary>Stores the achievements; UserStatsStored_t comes at the next RunCallbacks.</summary>
        public static bool StoreStats()
        {
            CallbackDispatcher.Post(new UserStatsStored_t { m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>
        /// Looks a board up by name; the local platform holds every board the game asks for, empty
        /// until a score is uploaded. The LeaderboardFindResult_t comes at the next RunCallbacks.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            int index = leaderboards.FindIndex(b => b.name == pchLeaderboardName);
            if (index < 0)
            {
                leaderboards.Add(new Leaderboard { name = pchLeaderboardName });
                index = leaderboards.Count - 1;
            }
            return CallbackDispatcher.Complete(new LeaderboardFindResult_t
            {
                m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1),
                m_bLeaderboardFound = 1
            });
        }

        /// <summary>
        /// Uploads the user's score (the details are not kept). An unknown board handle gives m_bSuccess 0. The local user is the
        /// board's only entry, so a board with a score ranks it first.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t
            {
                m_hSteamLeaderboard = hSteamLeaderboard,
                m_nScore = nScore
            };
            ulong handle = hSteamLeaderboard.m_SteamLeaderboard;
            if (handle >= 1 && handle <= (ulong)leaderboards.Count)
            {
                Leaderboard board = leaderboards[(int)(handle - 1)];
                bool replace = !board.hasScore
                    || eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate
                    || nScore > board.score;
                if (replace)
                {
                    result.m_bScoreChanged = (byte)(!board.hasScore || board.score != nScore ? 1 : 0);
                    board.hasScore = true;
                    board.score = nScore;
                }
                result.m_bSuccess = 1;
                result.m_nGlobalRankNew = 1;
            }
            return CallbackDispatcher.Complete(result);
        }
    }
}
