/*
 * Keeps a door closed unless a player name hashes to one of the KeyWordsHashed entries. The name
 * is the lowercase Steam user name or, if that is empty, the lowercase text typed into NameInput.
 * It is MD5-hashed to lowercase hex and compared with each entry. After a match, CheckDoorState
 * runs every CheckRate seconds. It opens the door while InputManager.PlayerHasFired is false and
 * closes it once that turns true, and the static DoorOpen mirrors the state.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MazeDoorBehaviour : MonoBehaviour
{
    public TMP_InputField NameInput;
    public GameObject Door;

    public String[] KeyWordsHashed;
    
    private string steamNameLowerCase;
    private string steamNameHash;
    private MD5 md5Hash;

    private bool KeyWordCorrect;

    public float CheckRate;

    public static bool DoorOpen = false;

    // Use this for initialization
    void Start ()
    {
        CloseDoor();
        md5Hash = MD5.Create();
        // Checked here, then again each time the player ends editing NameInput.
        CheckSteamNameAgainstKeyWords();
        InvokeRepeating("CheckDoorState", 0.0f, CheckRate);
    }
	
	void CheckDoorState ()
    {
        if(!KeyWordCorrect)
        {
            return;
        }

		if(InputManager.PlayerHasFired)
        {
            // The door counts as closed while its object is active; both checks act only on a
            // change of state.
            if(!Door.activeSelf)
            {
                CloseDoor();
            }
        }
        else
        {
            if(Door.activeSelf)
            {
                OpenDoor();
            }
        }
	}

    public void CheckSteamNameAgainstKeyWords()
    {
        CalculateSteamNameHash();

        // Comparison is exact string equality, so entries must be 32-character lowercase hex
        // strings to ever match.
        for(int i=0; i<KeyWordsHashed.Length;i++)
        {
            if (KeyWordsHashed[i] == steamNameHash)
            {
                //I'm in!
                KeyWordCorrect = true;
                return;
            }
        }
        //I'm out. Weak.
        KeyWordCorrect = false;
    }

    private void CalculateSteamNameHash()
    {
        steamNameLowerCase = SteamManagerBehaviour.GetUserName().ToLower();

        // A non-empty Steam name is shown in its original case and the field is locked; otherwise
        // the field stays editable and its text is hashed.
        if (steamNameLowerCase != string.Empty)
        {
            NameInput.text = SteamManagerBehaviour.GetUserName();
            NameInput.interactable = false;
        }
        else
        {
            steamNameLowerCase = NameInput.text.ToLower();
            NameInput.interactable = true;
        }
        steamNameHash = GetMd5Hash(steamNameLowerCase);
    }

    private void OpenDoor()
    {
        Door.SetActive(false);
        DoorOpen = true;
    }
    private void CloseDoor()
    {
        Door.SetActive(true);
        DoorOpen = false;
    }

    private string GetMd5Hash(string input)
    {
        byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
        StringBuilder sBuilder = new StringBuilder();

        // Each byte becomes two lowercase hex digits, e.g. 0x0A gives "0a", so MD5's 16 bytes
        // yield 32 characters.
        for (int i = 0; i < data.Length; i++)
        {
            sBuilder.Append(data[i].ToString("x2"));
        }

        return sBuilder.ToString();
    }
}
