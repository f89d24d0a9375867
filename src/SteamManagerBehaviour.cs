/*
 * Reads and submits Steam leaderboard scores and achievements through the Facepunch.Steamworks
 * client, and skips that work when no client instance exists. Awake builds a monthly board name
 * from the current year and month and requests six board handles, three per board, for the top
 * entries, the entries around the user and friends. FixedUpdate waits until all six handles are
 * valid, then submits a zero score and starts the score downloads, once. The string getters turn
 * the downloaded results into TextMeshPro rich text and give empty text until results are
 * available.
 */
using Facepunch.Steamworks;
using UnityEngine;
using static Facepunch.Steamworks.Leaderboard;

public class SteamManagerBehaviour : MonoBehaviour {

  /// <summary>
  /// False when no Steam client existed at Awake; then no leaderboard handles are requested and
  /// they stay null.
  /// </summary>
  public bool APIExists;
  public string GlobalLeaderboardName;

  public bool LeaderboardsFetched;
  public Leaderboard GlobalLeaderboard;
  public Leaderboard GlobalLeaderboardAroundUser;
  public Leaderboard GlobalFriendsLeaderboard;

  public Leaderboard MonthlyLeaderboard;
  public Leaderboard MonthlyLeaderboardAroundUser;
  public Leaderboard MonthlyFriendsLeaderboard;

  private bool leaderboardSuccess;
  private string monthlyLeaderboardName;

  private void Awake() {
    if (Client.Instance == null) {
      APIExists = false;
      return;
    }

    APIExists = true;
    LeaderboardsFetched = false;
    
    GenerateMonthlyLeaderboardName();
    FetchLeaderboard();
  }

  private void GenerateMonthlyLeaderboardName() {
    // Uses local time: a four-digit year, an underscore and a two-digit month. It is built once in
    // Awake, so a session that runs past a month end keeps using the earlier month's board.
    monthlyLeaderboardName = System.DateTime.Now.Year.ToString() + "_" + System.DateTime.Now.ToString("MM");
  }

  public string GetGlobalLeaderboardString(LeaderboardType type) {
    switch (type) {
      case LeaderboardType.GLOBAL:
        if (GlobalLeaderboard.Results == null) {
          return string.Empty;
        }
        return LeaderboardToString(GlobalLeaderboard, "Global Leaderboard");
      case LeaderboardType.MONTHLY:
        if (GlobalLeaderboard.Results == null) {
          return string.Empty;
        }
        return LeaderboardToString(MonthlyLeaderboard, "Monthly Leaderboard");
      default:
        return string.Empty;
    }
  }

  public string GetGlobalLeaderboardAroundUserString(LeaderboardType type) {
    switch (type) {
      case LeaderboardType.GLOBAL:
        if (GlobalLeaderboard.Results == null) {
          return string.Empty;
        }
        return LeaderboardToString(GlobalLeaderboardAroundUser, "----------");
      case LeaderboardType.MONTHLY:
        if (GlobalLeaderboard.Results == null) {
          return string.Empty;
        }
        return LeaderboardToString(MonthlyLeaderboardAroundUser, "----------");
      default:
        return string.Empty;
    }
  }

  public string GetFriendsLeaderboardString(LeaderboardType type) {
    switch (type) {
      case LeaderboardType.GLOBAL:
        if (GlobalLeaderboard.Results == null) {
          return string.Empty;
        }
        return LeaderboardToString(GlobalFriendsLeaderboard, "Friends Leaderboard");
      case LeaderboardType.MONTHLY:
        if (GlobalLeaderboard.Results == null) {
          return string.Empty;
        }
        return LeaderboardToString(MonthlyFriendsLeaderboard, "Friends Leaderboard");
      default:
        return string.Empty;
    }
  }

  //Applies the tmp styling to the text (<nobr> = "no break" so new lines will break out of the tmp styling if not clamped in "<nobr>")
  private string LeaderboardToString(Leaderboard lb, string lbName) {
    // Returns empty while a download is still in flight or the handle is not valid, so repeated
    // calls give empty text until the download completes.
    if (lb.IsQuerying) {
      return string.Empty;
    }

    if (!lb.IsValid) {
      return string.Empty;
    }

    string lbString = lbName + "\n";
    foreach (var entry in lb.Results) {
      lbString += "<nobr>";//no break
      
      if (entry.SteamId == Client.Instance.SteamId) {
        lbString += "<i>";//italic
      }

      // Each row is the rank, then the name at a 15% indent, then the score left-aligned and
      // padded to ten characters at 75%, so a score of 1200 becomes 1200 followed by six spaces.
      lbString += entry.GlobalRank.ToString();
      lbString += "<indent=15%>" + entry.Name + "</indent>";
      lbString += "<indent=75%>" + string.Format("{0,-10}", entry.Score) + "</indent>";
      lbString += "\n";
      
      if (entry.SteamId == Client.Instance.SteamId) {
        lbString += "</i>";//italic
      }

      lbString += "</nobr>";//no break
    }

    return lbString;
  }

  private void DownloadLeaderboards() {
    DownloadGlobalLeaderboard();
    DownloadMonthlyLeaderboard();
  }

  private void DownloadGlobalLeaderboard() {
    if (GlobalLeaderboard.IsValid) {
      // The top board asks for entries 0 to 5, the around-user board for offsets 0 to 10 from the
      // user's own entry, and the friends board for 0 to 10. Each call only starts an asynchronous
      // request, and the results arrive later in Results.
      GlobalLeaderboard.FetchScores(RequestType.Global, 0, 5);
    }

    if (GlobalLeaderboardAroundUser.IsValid) {
      GlobalLeaderboardAroundUser.FetchScores(RequestType.GlobalAroundUser, 0, 10);
    }

    if (GlobalFriendsLeaderboard.IsValid) {
      GlobalFriendsLeaderboard.FetchScores(RequestType.Friends, 0, 10);
    }
  }

  private void DownloadMonthlyLeaderboard() {
    if (MonthlyLeaderboard.IsValid) {
      MonthlyLeaderboard.FetchScores(RequestType.Global, 0, 5);
    }

    if (MonthlyLeaderboardAroundUser.IsValid) {
      MonthlyLeaderboardAroundUser.FetchScores(RequestType.GlobalAroundUser, 0, 10);
    }

    if (MonthlyFriendsLeaderboard.IsValid) {
      MonthlyFriendsLeaderboard.FetchScores(RequestType.Friends, 0, 10);
    }
  }

  public void SubmitScoreToLeaderboard(int score) {
    if (Client.Instance == null) {
      return;
    }

    if (GlobalLeaderboard.IsValid) {
      // The first argument asks Steam to keep the stored score unless the new one beats it.
      leaderboardSuccess = GlobalLeaderboard.AddScore(true, score);
      if (!leaderboardSuccess) {
        Debug.Log("Score failed to upload even though leaderboard was fetched");
      }

      leaderboardSuccess = MonthlyLeaderboard.AddScore(true, score);
      if (!leaderboardSuccess) {
        Debug.Log("Score failed to upload even though leaderboard was fetched");
      }
    } else {
      Debug.Log("Score failed to upload because leaderboard was not fetched");
    }
  }

  public void FetchLeaderboard() {
    FetchGlobalLeaderboards();
    FetchMonthlyLeaderboards();
  }

  private void FetchGlobalLeaderboards() {
    // The global handles pass no sort or display settings, while the monthly handles below pass
    // descending sort and numeric display.
    GlobalLeaderboard = Client.Instance.GetLeaderboard(GlobalLeaderboardName, Client.LeaderboardSortMethod.None, Client.LeaderboardDisplayType.None);
    GlobalLeaderboardAroundUser = Client.Instance.GetLeaderboard(GlobalLeaderboardName, Client.LeaderboardSortMethod.None, Client.LeaderboardDisplayType.None);
    GlobalFriendsLeaderboard = Client.Instance.GetLeaderboard(GlobalLeaderboardName, Client.LeaderboardSortMethod.None, Client.LeaderboardDisplayType.None);
  }

  private void FetchMonthlyLeaderboards() {
    MonthlyLeaderboard = Client.Instance.GetLeaderboard(monthlyLeaderboardName, Client.LeaderboardSortMethod.Descending, Client.LeaderboardDisplayType.Numeric);
    MonthlyLeaderboardAroundUser = Client.Instance.GetLeaderboard(monthlyLeaderboardName, Client.LeaderboardSortMethod.Descending, Client.LeaderboardDisplayType.Numeric);
    MonthlyFriendsLeaderboard = Client.Instance.GetLeaderboard(monthlyLeaderboardName, Client.LeaderboardSortMethod.Descending, Client.LeaderboardDisplayType.Numeric);
  }

  private void FixedUpdate() {
    // APIExists is tested before any handle is touched because, without a client, the handles were
    // never assigned, and the short-circuit keeps those null handles from being read. Setting
    // LeaderboardsFetched afterwards makes the submit and the download happen only once.
    if (!LeaderboardsFetched && APIExists && GlobalLeaderboard.IsValid && GlobalLeaderboardAroundUser.IsValid && GlobalFriendsLeaderboard.IsValid && MonthlyLeaderboard.IsValid && MonthlyLeaderboardAroundUser.IsValid && MonthlyFriendsLeaderboard.IsValid) {
      // Submitting 0 with the keep-better flag leaves any better stored score in place.
      SubmitScoreToLeaderboard(0);
      DownloadLeaderboards();
      LeaderboardsFetched = true;
    }
  }

  public static void UnlockAchievement(string id) {
    if (Client.Instance == null) {
      // If Steam API doesn't exist on this platform, we don't do anything
      return;
    }

    Client.Instance.Achievements.Trigger(id);
  }

  public static string GetUserName() {
    if (Client.Instance == null) {
      return string.Empty;
    }

    return Client.Instance.Username;
  }

}
