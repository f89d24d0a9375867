// Stand-in for the Facepunch.Steamworks Steam client: plain replacement, no network.
using System.Collections.Generic;
using System.Linq;

namespace Facepunch.Steamworks
{
    /// <summary>
    /// A handle onto a board kept in memory (a static table by name, so every handle of a name sees
    /// the same scores, one per SteamId). Valid at once, never querying; Results is null until
    /// FetchScores. Host API: ClearBoards() empties every board.
    /// </summary>
    public class Leaderboard
    {
        public enum RequestType { Global, GlobalAroundUser, Friends }

        public struct Entry
        {
            public ulong SteamId;
            public int GlobalRank;
            public string Name;
            public int Score;
        }

        private class Board
        {
            public bool Ascending;
            public List<Entry> Entries = new List<Entry>();
        }

        private static readonly Dictionary<string, Board> boards = new Dictionary<string, Board>();

        private readonly Client client;
        private readonly Board board;

        public bool IsValid { get; } = true;
        public bool IsQuerying { get; } = false;
        public Entry[] Results { get; private set; }

        internal Leaderboard(Client client, string name, Client.LeaderboardSortMethod sortMethod)
        {
            this.client = client;
            if (!boards.TryGetValue(name, out board))
            {
                // None is ranked like Descending: highest score first.
                board = new Board { Ascending = sortMethod == Client.LeaderboardSortMethod.Ascending };
                boards[name] = board;
            }
        }

        public static void ClearBoards()
        {
            boards.Clear();
        }

        /// <summary>
        /// Stores the score for the handle's user; with onlyIfBeatsOldScore a worse score keeps the
        /// old one (still a success).
        /// </summary>
        public bool AddScore(bool onlyIfBeatsOldScore, int score)
        {
            int index = board.Entries.FindIndex(e => e.SteamId == client.SteamId);
            Entry entry = new Entry { SteamId = client.SteamId, Name = client.Username, Score = score };
            if (index < 0)
            {
                board.Entries.Add(entry);
            }
            else if (!onlyIfBeatsOldScore || Beats(score, board.Entries[index].Score))
            {
                board.Entries[index] = entry;
            }
            return true;
        }

        /// <summary>
        /// Global: ranks start..end (1-based, so 0..5 is the top 5). GlobalAroundUser: the user's
        /// rank plus start..end (empty when the user has no score). Friends: the user's own entry.
        /// </summary>
        public bool FetchScores(RequestType request, int start, int end)
        {
            Entry[] ranked = Ranked();
            int userRank = System.Array.FindIndex(ranked, e => e.SteamId == client.SteamId) + 1;
            switch (request)
            {
                case RequestType.Global:
                    Results = ranked.Where(e => e.GlobalRank >= start && e.GlobalRank <= end).ToArray();
                    break;
                case RequestType.GlobalAroundUser:
                    Results = userRank == 0 ? new Entry[0] : ranked.Where(e => e.GlobalRank >= userRank + start && e.GlobalRank <= userRank + end).ToArray();
                    break;
                default:
                    Results = ranked.Where(e => e.SteamId == client.SteamId).ToArray();
                    break;
            }
            return true;
        }

        private bool Beats(int score, int oldScore)
        {
            return board.Ascending ? score < oldScore : score > oldScore;
        }

        private Entry[] Ranked()
        {
            // Stable sort: equal scores keep the order they were first submitted in.
            Entry[] ranked = (board.Ascending ? board.Entries.OrderBy(e => e.Score) : board.Entries.OrderByDescending(e => e.Score)).ToArray();
            for (int i = 0; i < ranked.Length; i++)
            {
                ranked[i].GlobalRank = i + 1;
            }
            return ranked;
        }
    }
}
