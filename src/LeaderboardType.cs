/// <summary>
/// Which Steam board the leaderboard panel shows: the all-time one or this month's.
/// </summary>
public enum LeaderboardType
{
    GLOBAL,
    MONTHLY
}
