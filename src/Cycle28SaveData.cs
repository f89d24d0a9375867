/*
 * Holds the saved progress for a Cycle28 run, including high score, two best splits, upgrade
 * unlocks, last run text, the cycle total and story progress, and the constructor gives a fresh
 * save its starting values.
 */
using UnityEngine;

[System.Serializable]
public class Cycle28SaveData : SaveGame
{

    public Cycle28SaveData()
    {
        HighScore = 0;
        BestSplit1 = 0;
        BestSplit2 = 0;
        NumberOfUpgradesUnlocked = 0;
        Upgrade1 = 0;
        Upgrade2 = 0;
        LastRunString = string.Empty;
        TotalNumberCycles = 0;

        // The story countdown starts at the initial story threshold instead of zero, unlike every
        // other field.
        NumberOfCyclesUntilNextStory = StoryManagerBehaviour.NumberOfCyclesForInitialStory;
        CurrentStoryNumber = 0;
    }
    public int HighScore { get; set; }
    public int BestSplit1 { get; set; }
    public int BestSplit2 { get; set; }
    public int NumberOfUpgradesUnlocked { get; set; }
    public int Upgrade1 { get; set; }
    public int Upgrade2 { get; set; }
    public string LastRunString { get; set; }
    public int TotalNumberCycles { get; set; }

    public int NumberOfCyclesUntilNextStory { get; set; }
    public int CurrentStoryNumber { get; set; }
}
