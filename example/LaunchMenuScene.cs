/*
 * Builds the launch menu scene in code. It adds an event system and a Steam manager, then a canvas
 * holding one MenuBehaviour per menu page. Each page's GameObject is handed to the
 * MenuManagerBehaviour, and its buttons are wired to the manager's open and close methods. Each
 * menu's FirstSelected is set to one of its own buttons. Story buttons and panels are generated
 * from the menu story text file, and the controls and loading panels are deactivated only after
 * their children exist.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The "LaunchMenu" scene: the menus and their buttons, leaderboard, stories, options, upgrades and
/// the play button.
/// </summary>
internal static class LaunchMenuScene
{
    public static void Create()
    {
        Add<EventSystem>("EventSystem");
        // The leaderboard name comes from Scenes, as in the main game scene, so both scenes use
        // the same board name.
        Add<SteamManagerBehaviour>("SteamManager").GlobalLeaderboardName = Scenes.LeaderboardName;
        Transform canvas = Obj("Canvas").transform;

        MenuManagerBehaviour mm = Add<MenuManagerBehaviour>("MenuManager", canvas);
        // 0.2 is also used below as each story button's TransitionTime.
        mm.TransitionTime = 0.2f;

        //Main Menu
        MenuBehaviour main = Menu("MainMenu", canvas, "Main Menu");
        mm.MainMenu = main.gameObject;
        main.FirstSelected = Btn("PlayButton", main.transform, "Play").gameObject;
        // The Play button gets no onClick listener here. Its LoadSceneButton has the private
        // sceneToLoad field set to "MainGame" by reflection, the same way the game's death-screen
        // buttons are set.
        SetField(main.FirstSelected.AddComponent<LoadSceneButton>(), "sceneToLoad", "MainGame");
        Btn("UpgradesButton", main.transform, "Upgrades", mm.OpenUpgradesMenu);
        Btn("OptionsButton", main.transform, "Options", mm.OpenOptionsMenu);
        Btn("CreditsButton", main.transform, "Credits", mm.OpenCredits);
        // The controls panel is created before its button so that the button's lambda can capture
        // it. The button both calls the manager and activates the panel.
        GameObject controls = Obj("ControlsPanel", canvas);
        Btn("ControlsButton", main.transform, "Controls", mm.OpenControlsMenu, () => controls.SetActive(true));
        Btn("DiscordButton", main.transform, "Discord", mm.OpenDiscord);
        Btn("ExitButton", main.transform, "Exit", mm.ExitGame);

        //Controls View (Hides The Current Menu Until Closed)
        Text("ControlsText", controls.transform, "Turn Left / Turn Right: steer, Boost: engine, Fire: guns, Pause: pause menu");
        Btn("CloseControlsButton", controls.transform, "Back", mm.CloseControlsMenu, () => controls.SetActive(false));
        // The panel is deactivated only after its text and Back button exist, so they start hidden
        // with it.
        controls.SetActive(false);

        //Options, Graphics, Audio, Reset
        MenuBehaviour options = Menu("OptionsMenu", canvas, "Options");
        mm.OptionsMenu = options.gameObject;
        // FirstSelected takes the button's GameObject, since the menu stores a GameObject rather
        // than a Button.
        options.FirstSelected = Btn("GraphicsButton", options.transform, "Graphics", mm.OpenGraphicsMenu).gameObject;
        Btn("AudioButton", options.transform, "Audio", mm.OpenAudio);
        Btn("ResetDataButton", options.transform, "Reset Data", mm.OpenReset);
        Btn("OptionsBackButton", options.transform, "Back", mm.OpenMainMenu);

        MenuBehaviour graphics = Menu("GraphicsMenu", canvas, "Graphics");
        mm.GraphicsMenu = graphics.gameObject;
        ScreenResolutionDropdownBehaviour res = Add<ScreenResolutionDropdownBehaviour>("Resolution", graphics.transform);
        res.ResolutionDropdown = Dropdown("ResolutionDropdown", res.transform);
        FullScreenCheckBoxBehaviour full = Add<FullScreenCheckBoxBehaviour>("FullScreen", graphics.transform);
        full.FullScreenT = Add<Toggle>("FullScreenToggle", full.transform);
        // The full-screen toggle holds a reference to the resolution dropdown behaviour, so the
        // resolution object must be built first.
        full.ResDropDown = res;
        graphics.FirstSelected = Btn("GraphicsBackButton", graphics.transform, "Back", mm.OpenOptionsMenu).gameObject;

        MenuBehaviour audio = Menu("AudioMenu", canvas, "Audio");
        mm.AudioMenu = audio.gameObject;
        // The same volume panel builder fills the game scene's pause menu.
        Scenes.VolumePanel(audio.transform);
        audio.FirstSelected = Btn("AudioBackButton", audio.transform, "Back", mm.OpenOptionsMenu).gameObject;

        MenuBehaviour reset = Menu("ResetDataMenu", canvas, "Delete all saved progress?");
        mm.ResetDataMenu = reset.gameObject;
        // On the reset page, Cancel is the first selected button; only Delete calls
        // DeleteSaveData.
        reset.FirstSelected = Btn("CancelResetButton", reset.transform, "Cancel", mm.OpenOptionsMenu).gameObject;
        Btn("ConfirmResetButton", reset.transform, "Delete", mm.DeleteSaveData);

        //Upgrades, Credits, Beta Message
        MenuBehaviour upgrades = Menu("UpgradesMenu", canvas, "Upgrades");
        mm.UpgradesMenu = upgrades.gameObject;
        // Here the upgrades are built with no projectile, no drone and pool 0, whereas the game
        // scene passes its player shot, its player drone and their pool.
        Scenes.UpgradePanel(upgrades.transform, Scenes.Upgrades(null, null, 0));
        upgrades.FirstSelected = Btn("UpgradesBackButton", upgrades.transform, "Back", mm.OpenMainMenu).gameObject;

        MenuBehaviour credits = Menu("Credits", canvas, "Credits");
        mm.Credits = credits.gameObject;
        Text("CreditsText", credits.transform, "Made by a small team. Thanks for playing.");
        credits.FirstSelected = Btn("CreditsBackButton", credits.transform, "Back", mm.OpenMainMenu).gameObject;

        mm.BetaMessage = Obj("BetaMessage", canvas);

        //Leaderboard (Steam Boards, Else The Last Run)
        LeaderboardBehaviour lb = Add<LeaderboardBehaviour>("Leaderboard", canvas);
        lb.GlobalLeaderboardText = Text("GlobalLeaderboardText", lb.transform);
        lb.FriendsLeaderboardText = Text("FriendsLeaderboardText", lb.transform);
        // The switch button starts with an empty label. Its TextMeshProUGUI, which Btn adds to the
        // button itself, is handed to the leaderboard together with the Global and Monthly
        // strings.
        Button switchButton = Btn("LeaderboardButton", lb.transform, "", lb.SwitchLeaderboard);
        lb.LeaderboardButton = switchButton.gameObject;
        lb.LeaderboardButtonText = switchButton.GetComponent<TextMeshProUGUI>();
        lb.LeaderboardButtonStringGlobal = "Global";
        lb.LeaderboardButtonStringMonthly = "Monthly";

        //Stories: Two Pages Each, Unlocked One Per Cycle Played
        TextAsset menuStory = TextFile("MenuStoryText.txt");
        // The line count is halved with integer division: 5 lines give 2 stories and the odd line
        // is unused. A trailing newline adds an empty part, so 4 lines plus a final newline split
        // into 5 parts and still give 2 stories.
        int stories = menuStory.text.Split('\n').Length / 2;
        MenuStoryUnlockBehaviour unlock = Add<MenuStoryUnlockBehaviour>("StoryUnlock", canvas);
        unlock.NumberOfCyclesToUnlockStory = 1;
        unlock.StoryButtons = new GameObject[stories];
        for (int i = 0; i < stories; i++)
        {
            string n = (i + 1).ToString();
            Button open = Btn("StoryButton" + n, unlock.transform, "Story " + n);
            MenuScreenStoryButtonBehaviour story = open.gameObject.AddComponent<MenuScreenStoryButtonBehaviour>();
            // SwitchOn is added after the behaviour is attached, because at the Btn call there was
            // no instance whose method could be passed.
            open.onClick.AddListener(story.SwitchOn);
            unlock.StoryButtons[i] = story.gameObject;
            story.Leaderboard = lb.gameObject;
            story.MenuStoryTextAsset = menuStory;
            story.TransitionTime = 0.2f;
            story.MyStoryNumPage1 = 2 * i;
            story.MyStoryNumLastPage = 2 * i + 1;
            story.MyStoryPanel = Obj("StoryPanel" + n, canvas);
            // A zero x scale hides the panel while keeping it active, and Commands.Visible also
            // treats it as hidden.
            story.MyStoryPanel.transform.localScale = new Vector3(0, 1, 1);
            story.StoryTextBox = Text("StoryText" + n, story.MyStoryPanel.transform);
            Btn("NextPage" + n, story.MyStoryPanel.transform, "Next", story.AdvancePage);
            Btn("CloseStory" + n, story.MyStoryPanel.transform, "Close", story.SwitchOff);
        }

        //Loading Panel
        ProgressSceneLoader loader = Add<ProgressSceneLoader>("SceneLoader", canvas);
        loader.LoadingPanel = Obj("LoadingPanel", canvas);
        Text("LoadingText", loader.LoadingPanel.transform, "Loading...");
        loader.ProgressSlider = Slider("LoadingProgress", loader.LoadingPanel.transform);
        // The loading panel is deactivated after its text and slider exist, so they start hidden
        // with it.
        loader.LoadingPanel.SetActive(false);
    }

    /// <summary>A menu (MenuBehaviour) with its title; its FirstSelected button is set by the caller.</summary>
    private static MenuBehaviour Menu(string name, Transform canvas, string title)
    {
        // Every menu gets a title text named after the menu plus "Title".
        MenuBehaviour m = Add<MenuBehaviour>(name, canvas);
        Text(name + "Title", m.transform, title);
        return m;
    }
}
