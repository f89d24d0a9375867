/*
 * Shows a story line on the start screen and waits for the narration audio to end or for Boost or
 * Fire, then starts the timer and music; the TimerRunning check makes that happen once. Lines come
 * from a text asset split on newlines, and saved game data picks the line.
 */
using UnityEngine;
using TMPro;
using Rewired;

public class StoryManagerBehaviour : MonoBehaviour {

	public TextAsset StoryTextAsset;
	public string[] StoryArray;
	public int[] NumberOfCyclesForNextStory;

	public AudioSource MySource;
	public TextMeshPro MyText;

  public static int NumberOfCyclesForInitialStory = 3;

	private GameTimeManager GTM;
	private SoundManager Sm;
	private Player player;
	private int numberStories;
	private GameManager gm;
	private void Awake() {
		player = ReInput.players.GetPlayer(0);
		StoryArray = StoryTextAsset.text.Split('\n');
		numberStories = StoryArray.Length;
	}
	void Start() {
		GTM = GameObject.Find("GameTimeManager").GetComponent<GameTimeManager>();
		Sm = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		InitialiseTextAndAudio();
	}

	void Update() {
		if (!MySource.isPlaying || CheckInput()) {//If the audio is no longer playing, or the player has inputted anything
			if (!GTM.TimerRunning) {
				StartGame();
			}
		}
	}

	private bool CheckInput() {//Check if the player has removed the startup screen
		if (player.GetButtonDown("Boost")) {
			return true;
		}

		if (player.GetButtonDown("Fire")) {
			return true;
		}

		return false;
	}

	private void StartGame() {
		GTM.StartTimer();
		Sm.StartMusic();
	}

	void InitialiseTextAndAudio() {
		// When the counter runs out, the index advances and wraps: with four lines, index 3
		// becomes 4, which exceeds 3, so it resets to 0.
		if (gm.GameData.NumberOfCyclesUntilNextStory <= 0) {
			gm.GameData.CurrentStoryNumber++;
			if (gm.GameData.CurrentStoryNumber > numberStories - 1) {
				gm.GameData.CurrentStoryNumber = 0;
			}
			gm.GameData.NumberOfCyclesUntilNextStory = NumberOfCyclesForNextStory[gm.GameData.CurrentStoryNumber];
		}
		MyText.text = StoryArray[gm.GameData.CurrentStoryNumber].Replace("\\n", "\n");
	}
}
