// Stand-in for the Facepunch.Steamworks Steam client: plain replacement, no network.
using System;

namespace Facepunch.Steamworks
{
    /// <summary>
    /// The signed-in Steam user. Host API: new Client(username, steamId) signs in and sets Instance;
    /// Dispose signs out.
    /// </summary>
    public class Client : IDisposable
    {
        public enum LeaderboardSortMethod { None, Ascending, Descending }

        public enum LeaderboardDisplayType { None, Numeric }

        public static Client Instance { get; private set; }

        public string Username { get; }
        public ulong SteamId { get; }
        public Achievements Achievements { get; }

        public Client(string username, ulong steamId)
        {
            Username = username;
            SteamId = steamId;
            Achievements = new Achievements();
            Instance = this;
        }

        /// <summary>
        /// A handle onto the board of that name, kept in memory and shared by every handle of the
        /// name; the board keeps the sort method it was first asked with.
        /// </summary>
        public Leaderboard GetLeaderboard(string name, LeaderboardSortMethod sortMethod = LeaderboardSortMethod.None, LeaderboardDisplayType displayType = LeaderboardDisplayType.None)
        {
            return new Leaderboard(this, name, sortMethod);
        }

        public void Dispose()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
