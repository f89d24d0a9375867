/*
 * Manages two upgrade slots chosen from UpgradeOptions, where index 0 is the empty choice. Start
 * loads the save data first, then fills each dropdown with the empty entry plus the unlocked
 * upgrades, and then applies the saved picks. Changing a slot stores the chosen prefab in the
 * static Upgrades array, updates the slot's sprite and description, clears the other slot if it
 * holds the same upgrade, and writes the save. The arrow buttons step a slot's dropdown value,
 * skipping the value held by the other slot, and apply the change directly only while time is
 * paused.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UpgradeManagerBehaviour : MonoBehaviour
{
    public float TransitionTime;
    /// <summary>
    /// This is static and sized for two slots, so it is shared by every instance and indexed by
    /// slot number 0 or 1.
    /// </summary>
    public static GameObject[] Upgrades = new GameObject[2];
    public static int TotalNumberOfUpgrades;
    public GameObject EmptyUpgrade;
    public GameObject[] UpgradeOptions;
    public TMP_Dropdown[] UpgradeDropDowns;
    public Image[] UpgradeUIImages;
    public TextMeshProUGUI[] UpgradeDescriptions;
    public TextMeshProUGUI UnlockDescription;

    public Cycle28SaveData GameData;

    // Use this for initialization
    void Start()
    {
        //get gameData

        TotalNumberOfUpgrades = UpgradeOptions.Length - 1;

        // The order matters here: the dropdown options depend on the loaded unlock count, and the
        // initial values depend on those options existing.
        LoadGameData();

        SetDropDownOptions();
        SetInitialUpgrades();
    }

    void SetInitialUpgrades()
    {
        SetUpgrade(0, GameData.Upgrade1);
        UpgradeDropDowns[0].value = GameData.Upgrade1;

        SetUpgrade(1, GameData.Upgrade2);
        UpgradeDropDowns[1].value = GameData.Upgrade2;
    }
    public void SetSlot1ToEmpty()
    {
        SetUpgrade(0, 0);
        GameData.Upgrade1 = 0;
        UpgradeDropDowns[0].value = GameData.Upgrade1;
    }

    public void SetSlot2ToEmpty()
    {
        SetUpgrade(1, 0);
        GameData.Upgrade2 = 0;
        UpgradeDropDowns[1].value = GameData.Upgrade2;
    }

    /// <summary>
    /// If both slots would hold the same upgrade, the other slot is reset to empty before saving,
    /// so a duplicate is never written to the save.
    /// </summary>
    public void OnSlot1Change(int value)
    {
        SetUpgrade(0, value);
        GameData.Upgrade1 = value;

        if(value == GameData.Upgrade2)
        {
            SetSlot2ToEmpty();
        }

        SaveGameData();
    }

    public void OnSlot2Change(int value)
    {
        SetUpgrade(1, value);
        GameData.Upgrade2 = value;

        if(value == GameData.Upgrade1)
        {
            SetSlot1ToEmpty();
        }

        SaveGameData();
    }

    

    

    /// <summary>
    /// The value steps up by one, or by two when the next value is held by the other slot. Past the
    /// end it wraps to 0. With 4 options, value 1 and the other slot at 2, the result is 3. With
    /// value 2 and the other slot at 3, it wraps to 0.
    /// </summary>
    public void SlotRight(int slotNumber)
    {
        int otherSlotNumber = 0;
        switch(slotNumber)
        {
            case 0:
                otherSlotNumber = 1;
                break;
            case 1:
                otherSlotNumber = 0;
                break;
        }

        int step = 1;

        //check to see if other slot on right
        if(UpgradeDropDowns[otherSlotNumber].value == UpgradeDropDowns[slotNumber].value + 1)
        {
            step = 2;
        }

        //check to see if at max
        if (UpgradeDropDowns[slotNumber].value == UpgradeDropDowns[slotNumber].options.Count - step)
        {
            UpgradeDropDowns[slotNumber].value = 0;
        }
        else
        {
            UpgradeDropDowns[slotNumber].value += step;
        }

        // While paused, the change is applied and saved here. Otherwise only the dropdown value is
        // set.
        if(Time.timeScale == 0)
        {
            switch (slotNumber)
            {
                case 0:
                    OnSlot1Change(UpgradeDropDowns[slotNumber].value);
                    break;
                case 1:
                    OnSlot2Change(UpgradeDropDowns[slotNumber].value);
                    break;
                    
            }
        }
    }

    /// <summary>
    /// Mirrors SlotRight going downward. At 0 the wrap target is the last option, and that last
    /// option counts as the neighbour. With 4 options, value 0 and the other slot at 3, the result
    /// is 2.
    /// </summary>
    public void SlotLeft(int slotNumber)
    {
        int otherSlotNumber = 0;
        switch (slotNumber)
        {
            case 0:
                otherSlotNumber = 1;
                break;
            case 1:
                otherSlotNumber = 0;
                break;
        }

        int step = 1;

        //check to see if other slot on left
        if (UpgradeDropDowns[otherSlotNumber].value == (UpgradeDropDowns[slotNumber].value == 0 ? UpgradeDropDowns[slotNumber].options.Count : UpgradeDropDowns[slotNumber].value) - 1)
        {
            step = 2;
        }

        //check to see if at min
        if (UpgradeDropDowns[slotNumber].value == 0)
        {
            UpgradeDropDowns[slotNumber].value = UpgradeDropDowns[slotNumber].options.Count - step;
        }
        else
        {
            UpgradeDropDowns[slotNumber].value -= step;
        }


        if (Time.timeScale == 0)
        {
            switch (slotNumber)
            {
                case 0:
                    OnSlot1Change(UpgradeDropDowns[slotNumber].value);
                    break;
                case 1:
                    OnSlot2Change(UpgradeDropDowns[slotNumber].value);
                    break;

            }
        }

    }


    void SetDropDownOptions()
    {
        //unlocked upgrades are the same for every slot so we only need to check against numberOfUpgrades unlocked
        for (int i = 0; i < UpgradeDropDowns.Length; ++i)
        {
            // Each dropdown gets NumberOfUpgradesUnlocked + 1 entries, the empty one plus the
            // unlocked ones. The entries are added to any options the dropdown already has.
            for (int j = 0; j < GameData.NumberOfUpgradesUnlocked + 1; ++j)
            {
                UpgradeDropDowns[i].options.Add(new TMP_Dropdown.OptionData(UpgradeOptions[j].GetComponent<UpgradeDetails>().UpgradeName));
            }
        }

        SetUpgradeMessage();
    }

    void SetUpgradeMessage()
    {
        // With 5 total upgrades and 2 unlocked, this shows 3 left to unlock.
        int numberOfUpgradesToUnlock = TotalNumberOfUpgrades - GameData.NumberOfUpgradesUnlocked;

        if (numberOfUpgradesToUnlock == 0)
        {
            UnlockDescription.text = "All Upgrades Unlocked";
        }
        else
        {
            UnlockDescription.text = "" + numberOfUpgradesToUnlock + " Upgrades to Unlock\nNew Personal Best = New Upgrade Unlock";
        }
    }


    void SetUpgrade(int slotNumber, int upgradeNumber)
    {
        // The sprite and description are replaced before the animation starts, so the new content
        // is revealed as it scales back up.
        Upgrades[slotNumber] = UpgradeOptions[upgradeNumber];

        //update sprite
        if(UpgradeUIImages.Length > 0)
        {
            UpgradeUIImages[slotNumber].sprite = UpgradeOptions[upgradeNumber].GetComponent<UpgradeDetails>().UpgradeSprite;
        }

        UpgradeDescriptions[slotNumber].text = UpgradeOptions[upgradeNumber].GetComponent<UpgradeDetails>().UpgradeDescription;


        // The shrink-and-grow animation is skipped when the time scale is 0, so changes made while
        // paused apply without it.
        if(Time.timeScale > 0)
        {
            Sequence m_Sequence = DOTween.Sequence();
            m_Sequence.Append(UpgradeDescriptions[slotNumber].transform.DOScaleX(0, TransitionTime).SetEase(Ease.OutExpo));
            m_Sequence.Append(UpgradeDescriptions[slotNumber].transform.DOScaleX(1, TransitionTime).SetEase(Ease.InExpo));

            if(UpgradeUIImages.Length > 0)
            {
                Sequence m_Sequence2 = DOTween.Sequence();
                m_Sequence2.Append(UpgradeUIImages[slotNumber].transform.DOScale(Vector3.zero, TransitionTime).SetEase(Ease.OutExpo));
                m_Sequence2.Append(UpgradeUIImages[slotNumber].transform.DOScale(Vector3.one, TransitionTime).SetEase(Ease.InExpo));
            }
            
        }
    }
    void LoadGameData()
    {
        if (SaveGameSystem.DoesSaveGameExist("saveData"))
        {
            // The "as" cast gives null if the stored object is not a Cycle28SaveData.
            GameData = SaveGameSystem.LoadGame("saveData") as Cycle28SaveData;
        }
        else
        {
            GameData = new Cycle28SaveData();
        }
    }
    void SaveGameData()
    {
       
        SaveGameSystem.SaveGame(GameData, "saveData");
    }
}
