/*
 * Shows Steam leaderboard text for the current board type or, when the Steam API is absent, the
 * last run summary from the save data. Start finds the scene's SteamManager and loads save data,
 * then either hides the switch button or turns on polling. FixedUpdate refetches each of three
 * cached strings while it is empty, so SwitchLeaderboard only has to empty them to get fresh text
 * for the new type. The global box shows the top entries followed by the entries around the user.
 */
using UnityEngine;
using TMPro;

public class LeaderboardBehaviour : MonoBehaviour
{
    public bool SteamAPIEnabled;

    public GameObject LeaderboardButton;
    public TextMeshProUGUI GlobalLeaderboardText;
    public TextMeshProUGUI FriendsLeaderboardText;
    public TextMeshProUGUI LeaderboardButtonText;


    public SteamManagerBehaviour SMB;

    public Cycle28SaveData GameData;

    public LeaderboardType CurrentLeaderboardType;

    public string LeaderboardButtonStringGlobal;
    public string LeaderboardButtonStringMonthly;

    private string globalText;
    private string globalAroundUserText;
    private string friendsText;

    // Use this for initialization
    void Start()
    {
        // Needs an object named "SteamManager" carrying a SteamManagerBehaviour in the scene,
        // since the result is used without a null check.
        SMB = GameObject.Find("SteamManager").GetComponent<SteamManagerBehaviour>();
        LoadGameData();

        // On this path SteamAPIEnabled is set false, so FixedUpdate never queries the manager and
        // the caches are never filled.
        if (!SMB.APIExists)
        {
            GlobalLeaderboardText.text = GameData.LastRunString;
            SteamAPIEnabled = false;
            LeaderboardButton.SetActive(false);
            return;
        }

        CurrentLeaderboardType = LeaderboardType.GLOBAL;
        LeaderboardButtonText.text = LeaderboardButtonStringGlobal;
        SteamAPIEnabled = true;
        // An empty string marks a board as not yet fetched; FixedUpdate keeps asking until it gets
        // a non-empty result.
        globalText = string.Empty;
        globalAroundUserText = string.Empty;
        friendsText = string.Empty;
    }

    /// <summary>
    /// Any type other than GLOBAL switches back to GLOBAL, so the button cycles between GLOBAL and
    /// MONTHLY.
    /// </summary>
    public void SwitchLeaderboard()
    {
        if(CurrentLeaderboardType == LeaderboardType.GLOBAL)
        {
            CurrentLeaderboardType = LeaderboardType.MONTHLY;
            LeaderboardButtonText.text = LeaderboardButtonStringMonthly;
        }
        else
        {
            CurrentLeaderboardType = LeaderboardType.GLOBAL;
            LeaderboardButtonText.text = LeaderboardButtonStringGlobal;
        }
        // Clearing all three makes the next FixedUpdate refetch every board for the new type.
        globalText = string.Empty;
        globalAroundUserText = string.Empty;
        friendsText = string.Empty;
    }

    void FixedUpdate()
    {
        if (SteamAPIEnabled)
        {
            // If the manager hands back an empty string, the request simply repeats on the next
            // physics step.
            if (globalText.Length == 0)
            {
                globalText = SMB.GetGlobalLeaderboardString(CurrentLeaderboardType);
                // The box is rewritten whenever either half arrives, so it shows whatever has
                // loaded so far.
                GlobalLeaderboardText.text = globalText + globalAroundUserText;
            }
            if (globalAroundUserText.Length == 0)
            {
                globalAroundUserText = SMB.GetGlobalLeaderboardAroundUserString(CurrentLeaderboardType);
                GlobalLeaderboardText.text = globalText + globalAroundUserText;
            }
            if (friendsText.Length == 0)
            {
                friendsText = SMB.GetFriendsLeaderboardString(CurrentLeaderboardType);
                FriendsLeaderboardText.text = friendsText;
            }
        }
    }

    private void LoadGameData()
    {
        if (SaveGameSystem.DoesSaveGameExist("saveData"))
        {
            GameData = SaveGameSystem.LoadGame("saveData") as Cycle28SaveData;
        }
        else
        {
            GameData = new Cycle28SaveData();
        }
    }
}
