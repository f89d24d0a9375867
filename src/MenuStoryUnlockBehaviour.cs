/*
 * Shows story buttons by saved cycle count. Button i appears once TotalNumberCycles reaches (i +
 * 1) × NumberOfCyclesToUnlockStory and is hidden otherwise, so with a threshold of 5, 12 cycles
 * show the first two buttons. A new Cycle28SaveData is used when no save exists.
 */
using UnityEngine;

public class MenuStoryUnlockBehaviour : MonoBehaviour
{
    public int NumberOfCyclesToUnlockStory;
    public GameObject[] StoryButtons;
    public Cycle28SaveData GameData;

    // Use this for initialization
    void Start ()
    {
        LoadGameData();
        for (int i = 0; i < StoryButtons.Length; i++)
        {
            if (GameData.TotalNumberCycles >= (i + 1) * NumberOfCyclesToUnlockStory)
            {
                StoryButtons[i].SetActive(true);
            }
            else
            {
                StoryButtons[i].SetActive(false);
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
